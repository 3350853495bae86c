// Stand-in for the maker's message contracts (not available): the summarized alarm record query of Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;

/// <summary>Warnings of the summarized alarm record query; <see cref="Nada"/> and <see cref="Nenhum"/> (the same value) are success.</summary>
public enum AvisosApontamentoAlarmeResumido { Nada = 0, Nenhum = 0, SemConexao }

/// <summary>Lists the summarized alarm records of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<ApontamentoAlarmeResumido>, AvisosApontamentoAlarmeResumido>>, IConsultaPorSessaoDeTrabalho;
