// Stand-in for the maker's message contracts (not available): the alarm record query of Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;

/// <summary>Warnings of the alarm record query; <see cref="Nada"/> and <see cref="Nenhum"/> (the same value) are success.</summary>
public enum AvisosApontamentoAlarme { Nada = 0, Nenhum = 0, SemConexao }

/// <summary>Lists the alarm records of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasApontamentosAlarmePorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<ApontamentoAlarme>, AvisosApontamentoAlarme>>, IConsultaPorSessaoDeTrabalho;
