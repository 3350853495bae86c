/*
 * Contract produced by each indicator factory's FactoryMethod. The calculator writes its output
 * into the caller's observable collection instead of returning a value.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
internal interface ICalculadoraIndicadores
{
    /// <summary>
    /// The returned Task only signals completion. Results appear as changes to the indicadores
    /// collection passed in.
    /// </summary>
    Task CalculadorIndicator(IdentidadeDispositivo identidade,
                                                                        List<SessaoDeTrabalho> sessoesDeTrabalho,
                                                                        ObservableCollection<IndicadorItem> indicadores);

}
