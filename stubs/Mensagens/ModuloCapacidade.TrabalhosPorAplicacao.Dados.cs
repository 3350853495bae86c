// Stand-in for the maker's message contracts (not available): the job-per-application records of Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados.
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;

/// <summary>A job done with one application type.</summary>
public sealed record IdentidadeTrabalhoPorAplicacao(IdentidadeTrabalho IdentidadeTrabalho, IdentidadeTipoAplicacao IdentidadeTipoAplicacao);

public sealed class TrabalhoPorAplicacao
{
    public required IdentidadeTrabalhoPorAplicacao Identidade { get; init; }
}
