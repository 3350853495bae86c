// Stand-in for the maker's message contracts (not available): the alarm query of Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.Alarmes;

/// <summary>Warnings of the alarm query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosAlarme { Nenhum, NaoEncontrado }

/// <summary>Gets the alarm <paramref name="Identidade"/>.</summary>
public sealed record ObterAlarme(IdentidadeDispositivo Solicitante, IdentidadeAlarme Identidade) : IRequest<Result<Alarme, AvisosAlarme>>;
