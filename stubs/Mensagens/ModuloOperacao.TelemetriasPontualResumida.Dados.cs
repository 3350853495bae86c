// Stand-in for the maker's message contracts (not available): the summarized point telemetry records of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;

/// <summary>A session's means of readings taken at single moments.</summary>
public sealed class TelemetriaPontualResumida : RegistroDaSessao
{
    public ValorSensor[] ColecaoValorSensor { get; init; } = [];
}
