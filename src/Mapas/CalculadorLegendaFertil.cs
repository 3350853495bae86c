/*
 * Builds a map legend from a sensor series by giving CalculoLegenda the readings, a fixed label,
 * the legend type and the percentual argument, and returns its Legendas in an already completed
 * task. A null or empty series gives an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

internal sealed class CalculadorLegendaFertil : ICalculadoraLegendas
{
    private IList<SensorValores> listaSensores = new List<SensorValores>();

    private TypeLegend typeLegend;

    public string LegendaTitulo01 { get; set; } = "Km/ha";

    public string LegendaTitulo02 { get; set; } = "ha";

    public string LegendaTitulo03 { get; set; } = "%";

    public Task<Dictionary<string, LegendaFixaMapa>> CalculadoraLegenda(Sensor sensorAtual,
        IList<SensorValores> listaSensores, double percentual, TypeLegend typeLegend)
    {
        // Exits before the stored list and legend type change, so they keep their values from the
        // last accepted call.
        if (listaSensores == null || !listaSensores.Any())
            return Task.FromResult(new Dictionary<string, LegendaFixaMapa>());
        this.listaSensores = listaSensores;
        this.typeLegend = typeLegend;

        LegendaTitulo01 = "Km/ha";
        LegendaTitulo02 = "Ha";
        // Only this calculator forwards a caller-supplied number to CalculoLegenda; the other two
        // use the overload without it.
        var calculoLegenda =
            new CalculoLegenda(listaSensores, "Fertil", typeLegend, percentual);
        return Task.FromResult(calculoLegenda.Legendas);
    }
}
