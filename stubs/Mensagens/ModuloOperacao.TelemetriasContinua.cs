// Stand-in for the maker's message contracts (not available): the continuous telemetry query of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;

/// <summary>Warnings of the continuous telemetry query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTelemetriaContinua { Nenhum, SemConexao }

/// <summary>Lists the continuous telemetry of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasTelemetriasContinuaGeometriaPorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online, bool SomenteGeometria)
    : IRequest<Result<PaginaResultado<TelemetriaContinuaGeometria>, AvisosTelemetriaContinua>>, IConsultaPorSessaoDeTrabalho;
