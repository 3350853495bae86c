// Stand-in for the maker's message contracts (not available): the job records of Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados.
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

/// <summary>One of the client's eight plannings, by 0-based position. In JSON: {"Valor":0}.</summary>
public sealed record Planejamento(int Valor);

/// <summary>The planning a job is done under.</summary>
public sealed record IdentidadeDiaTrabalho(Planejamento Planejamento);

/// <summary>Job number <paramref name="Numero"/> of a planning. In JSON: {"IdentidadeDiaTrabalho":{"Planejamento":{"Valor":0}},"Numero":1}.</summary>
public sealed record IdentidadeTrabalho(IdentidadeDiaTrabalho IdentidadeDiaTrabalho, int Numero);

public sealed class Trabalho
{
    public required IdentidadeTrabalho Identidade { get; init; }
    public string Nome { get; init; } = "";
    public CoarseSolribexEpochDateTime DataCriacao { get; init; }
    public CoarseSolribexEpochDateTime DataUltimoAcesso { get; init; }
}
