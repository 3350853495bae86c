// Stand-in for the maker's message contracts (not available): the summarized intermittent telemetry records of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;

/// <summary>A session's means of readings taken now and then.</summary>
public sealed class TelemetriaIntermitenteResumida : RegistroDaSessao
{
    public ValorSensor[] ColecaoValorSensor { get; init; } = [];
}
