/*
 * Indicator factory for vehicles. It returns a new CalculadorIndicadorVeiculo whenever its factory
 * method is invoked.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;

internal sealed class FabricaCalculadoraIndicadoresVeiculos : FabricaCalculadoraIndicadores
{
    /// <summary>
    /// Each call creates a new calculator, so results never leak between calculations.
    /// </summary>
    public override ICalculadoraIndicadores FactoryMethod()
        => new CalculadorIndicadorVeiculo();
}
