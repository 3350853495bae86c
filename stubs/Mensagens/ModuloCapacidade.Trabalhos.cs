// Stand-in for the maker's message contracts (not available): the job query of Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;

/// <summary>Warnings of the job query; <see cref="Nenhum"/> is success.</summary>
public enum AvisosTrabalho { Nenhum, NaoEncontrado }

/// <summary>Gets the job <paramref name="Identidade"/>.</summary>
public sealed record ObterTrabalho(IdentidadeDispositivo Solicitante, IdentidadeTrabalho Identidade) : IRequest<Result<Trabalho, AvisosTrabalho>>;
