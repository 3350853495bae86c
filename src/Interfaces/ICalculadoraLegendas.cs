/*
 * Contract for legend calculators. FabricaCalculadoraLegendas.Calcular awaits CalculadoraLegenda
 * and then reads the three title properties, so an implementation must set them by the time its
 * task completes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
internal interface ICalculadoraLegendas
{
    string LegendaTitulo01 { get; set; }
    string LegendaTitulo02 { get; set; }
    string LegendaTitulo03 { get; set; }

    Task<Dictionary<string, LegendaFixaMapa>> CalculadoraLegenda(Sensor sensorAtual,
        IList<SensorValores> listaSensores, double tipoDesvio, TypeLegend typeLegend);
}
