using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

/// <summary>
/// Classe base abstrata para a implementação do padrão de projeto Factory Method
/// responsável pela criação de objetos do tipo ICalculadoraIndicadores.
/// </summary>
internal abstract class FabricaCalculadoraIndicadores
{

    /// <summary>
    /// Cria e retorna uma instância de <see cref="ICalculadoraIndicadores"/>.
    /// </summary>
    /// <returns>Uma instância de <see cref="ICalculadoraIndicadores"/>.</returns>
    public abstract ICalculadoraIndicadores FactoryMethod();

    /// <summary>
    /// Executa o cálculo dos indicadores com base nos dados fornecidos.
    /// </summary>
    /// <param name="identidade">
    /// A instância de <see cref="IdentidadeDispositivo"/> que identifica o dispositivo
    /// utilizado durante o cálculo.
    /// </param>
    /// <param name="sessoesDeTrabalho">
    /// Uma lista contendo as sessões de trabalho que serão utilizadas
    /// como fonte de dados para o cálculo dos indicadores.
    /// </param>
    /// <param name="indicadoresObservable">
    /// Uma coleção observável onde os indicadores calculados serão armazenados.
    /// </param>

    public async Task Calcular(IdentidadeDispositivo identidade, List<SessaoDeTrabalho> sessoesDeTrabalho, ObservableCollection<IndicadorItem> indicadoresObservable)
    {
        // A new calculator comes from the subclass on every call, so no calculator state carries
        // over between runs.
        var product = FactoryMethod();
        // The calculator fills the given observable collection directly, and this task completes
        // only after WithSync on the calculation does, so callers awaiting Calcular see the list
        // filled.
        await product.CalculadorIndicator(identidade, sessoesDeTrabalho, indicadoresObservable).WithSync();
    }
}
