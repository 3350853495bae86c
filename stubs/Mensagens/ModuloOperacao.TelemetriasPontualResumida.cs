// Stand-in for the maker's message contracts (not available): the summarized point telemetry query of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;

/// <summary>Warnings of the summarized point telemetry query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTelemetriaPontualResumida { Nenhum, SemConexao }

/// <summary>Lists the summarized point telemetry of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasTelemetriasPontualResumidaPorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<TelemetriaPontualResumida>, AvisosTelemetriaPontualResumida>>, IConsultaPorSessaoDeTrabalho;
