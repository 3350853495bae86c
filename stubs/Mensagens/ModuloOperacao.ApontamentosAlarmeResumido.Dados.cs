// Stand-in for the maker's message contracts (not available): the summarized alarm records of Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;

/// <summary>Summary <paramref name="Numero"/> of an alarm. In JSON: {"IdentidadeAlarme":{"Valor":1},"Numero":1}.</summary>
public sealed record IdentidadeApontamentoAlarmeResumido(IdentidadeAlarme IdentidadeAlarme, int Numero);

/// <summary>An alarm summarized over a stretch of a work session, with one value.</summary>
public sealed class ApontamentoAlarmeResumido : RegistroDaSessao
{
    public required IdentidadeApontamentoAlarmeResumido Identidade { get; init; }
    public float Valor { get; set; }
}
