// Stand-in for the maker's message contracts (not available): the work-session queries of Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;

/// <summary>Warnings of the work-session query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosSessaoDeTrabalho { Nenhum, SemConexao }

/// <summary>
/// Lists the work sessions of the job per application <paramref name="TrabalhoPorAplicacao"/> from offset <paramref name="Inicio"/>,
/// at most <paramref name="Quantidade"/>. <paramref name="Online"/> asks the server itself (fails while it is disconnected).
/// </summary>
public sealed record ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(IdentidadeDispositivo Solicitante, IdentidadeTrabalhoPorAplicacao TrabalhoPorAplicacao,
    int Inicio, int Quantidade, bool Online) : IRequest<Result<PaginaResultado<SessaoDeTrabalho>, AvisosSessaoDeTrabalho>>;

/// <summary>
/// A query for the records of one work session (telemetry or alarm records): those of <see cref="Sessao"/> from offset
/// <see cref="Inicio"/>, at most <see cref="Quantidade"/>; <see cref="Online"/> asks the server itself.
/// </summary>
public interface IConsultaPorSessaoDeTrabalho
{
    IdentidadeSessaoDeTrabalho Sessao { get; }
    int Inicio { get; }
    int Quantidade { get; }
    bool Online { get; }
}
