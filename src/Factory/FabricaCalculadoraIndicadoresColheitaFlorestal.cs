/*
 * Indicator factory for forest harvest. Each call to its factory method returns a new calculator
 * instance.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;

internal sealed class FabricaCalculadoraIndicadoresColheitaFlorestal : FabricaCalculadoraIndicadores
{
    /// <summary>
    /// A new calculator on every call, so no state carries over between uses.
    /// </summary>
    public override ICalculadoraIndicadores FactoryMethod()
        => new CalculadorIndicadorColheitaFlorestal();
}
