// Stand-in for the maker's message contracts (not available): the point telemetry query of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;

/// <summary>Warnings of the point telemetry query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTelemetriaPontual { Nenhum, SemConexao }

/// <summary>Lists the point telemetry of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasTelemetriasPontualPorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<TelemetriaPontual>, AvisosTelemetriaPontual>>, IConsultaPorSessaoDeTrabalho;
