// Stand-in for the maker's message contracts (not available): the intermittent telemetry records of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;

/// <summary>A session's readings taken now and then.</summary>
public sealed class TelemetriaIntermitente : RegistroDaSessao
{
    public ValorSensor[] ColecaoValorSensor { get; init; } = [];
}
