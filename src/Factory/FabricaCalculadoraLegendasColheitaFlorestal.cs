/*
 * Legend factory for forest harvest. Its calculator supplies both the legend dictionary and the
 * titles that Calcular copies.
 */
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;
internal sealed class FabricaCalculadoraLegendasColheitaFlorestal : FabricaCalculadoraLegendas
{
    /// <summary>
    /// Returns a new calculator each time Calcular runs.
    /// </summary>
    public override ICalculadoraLegendas FactoryMethod()
        => new CalculadorLegendaColheitaFlorestal();
}
