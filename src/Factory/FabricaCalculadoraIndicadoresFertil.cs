/*
 * Indicator factory variant whose factory method returns a new CalculadorIndicadorFertil on each
 * call.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;
internal sealed class FabricaCalculadoraIndicadoresFertil : FabricaCalculadoraIndicadores
{
    /// <summary>
    /// Returns a new instance per call, so calculators never share state.
    /// </summary>
    public override ICalculadoraIndicadores FactoryMethod()
        => new CalculadorIndicadorFertil();
}
