// Stand-in for the maker's message contracts (not available): the summarized continuous telemetry query of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;

/// <summary>Warnings of the summarized continuous telemetry query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTelemetriaContinuaResumida { Nenhum, SemConexao }

/// <summary>Lists the summarized continuous telemetry of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasTelemetriasContinuaResumidaGeometriaPorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<TelemetriaContinuaResumidaGeometria>, AvisosTelemetriaContinuaResumida>>, IConsultaPorSessaoDeTrabalho;
