// Stand-in for the maker's message contracts (not available): the point telemetry records of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;

/// <summary>A session's readings taken at one moment.</summary>
public sealed class TelemetriaPontual : RegistroDaSessao
{
    public ValorSensor[] ColecaoValorSensor { get; init; } = [];
}
