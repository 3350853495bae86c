// Stand-in for the maker's message contracts (not available): the job-per-application queries of Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;

/// <summary>Warnings of the job-per-application queries; <see cref="Nenhum"/> and <see cref="Nulo"/> (the same value) are success.</summary>
public enum AvisosTrabalhoPorAplicacao { Nenhum = 0, Nulo = 0, NaoEncontrado }

/// <summary>Lists every job per application type from offset <paramref name="Inicio"/>, at most <paramref name="Quantidade"/>.</summary>
public sealed record ObterTodosTrabalhosPorAplicacao(IdentidadeDispositivo Solicitante, int Inicio, int Quantidade)
    : IRequest<Result<PaginaResultado<TrabalhoPorAplicacao>, AvisosTrabalhoPorAplicacao>>;

/// <summary>Gets the job per application <paramref name="Identidade"/>.</summary>
public sealed record ObterTrabalhoPorAplicacao(IdentidadeDispositivo Solicitante, IdentidadeTrabalhoPorAplicacao Identidade)
    : IRequest<Result<TrabalhoPorAplicacao, AvisosTrabalhoPorAplicacao>>;
