/*
 * Base for legend factories: subclasses pick the calculator through FactoryMethod. Calcular builds
 * a new one per call, awaits its legend dictionary, then copies the calculator's three titles onto
 * this factory.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;
internal abstract class FabricaCalculadoraLegendas
{
    /// <summary>
    /// The three titles keep these defaults until the first Calcular completes.
    /// </summary>
    public string LegendaTitulo01
    {
        get; set;
    } = "Km/ha";
    public string LegendaTitulo02
    {
        get; set;
    } = "ha";
    public string LegendaTitulo03
    {
        get; set;
    } = "%";
    public abstract ICalculadoraLegendas FactoryMethod();

    public async Task<Dictionary<string, LegendaFixaMapa>> Calcular(Sensor sensorAtual,
        IList<SensorValores> listaSensores, double tipoDesvio, TypeLegend typeLegend)
    {
        // A fresh calculator per call, so titles from an earlier calculation cannot leak in.
        var calculadoraLegenda = FactoryMethod();
        var listaLegendaPontos = await calculadoraLegenda.CalculadoraLegenda(sensorAtual, listaSensores, tipoDesvio, typeLegend).WithSync();

        // Titles are copied only after the calculation finishes, so they reflect whatever the
        // calculator set while computing. Read them only after awaiting Calcular.
        LegendaTitulo01 = calculadoraLegenda.LegendaTitulo01;
        LegendaTitulo02 = calculadoraLegenda.LegendaTitulo02;
        LegendaTitulo03 = calculadoraLegenda.LegendaTitulo03;

        return listaLegendaPontos;
    }
}
