// Stand-in for the maker's message contracts (not available): the summarized intermittent telemetry query of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;

/// <summary>Warnings of the summarized intermittent telemetry query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTelemetriaIntermitenteResumida { Nenhum, SemConexao }

/// <summary>Lists the summarized intermittent telemetry of a work session (see <see cref="IConsultaPorSessaoDeTrabalho"/>).</summary>
public sealed record ObterTodasTelemetriasIntermitenteResumidaPorSessaoDeTrabalho(IdentidadeDispositivo Solicitante, IdentidadeSessaoDeTrabalho Sessao, int Inicio, int Quantidade, bool Online)
    : IRequest<Result<PaginaResultado<TelemetriaIntermitenteResumida>, AvisosTelemetriaIntermitenteResumida>>, IConsultaPorSessaoDeTrabalho;
