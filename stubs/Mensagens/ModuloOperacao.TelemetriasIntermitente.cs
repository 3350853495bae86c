// Stand-in for the maker's message contracts (not available): the intermittent telemetry query of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;

/// <summary>Warnings of the intermittent telemetry query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTelemetriaIntermitente { Nenhum, SemConexao }

/// <summary>Lists the intermittent telemetry of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasTelemetriasIntermitentePorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<TelemetriaIntermitente>, AvisosTelemetriaIntermitente>>, IConsultaPorSessaoDeTrabalho;
