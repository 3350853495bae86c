// Stand-in for the maker's message contracts (not available): the client queries of Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;

/// <summary>Warnings of the client queries; <see cref="Nenhum"/> is success.</summary>
public enum AvisosCliente { Nenhum, NaoEncontrado }

/// <summary>Gets the client <paramref name="Identidade"/>.</summary>
public sealed record ObterCliente(IdentidadeDispositivo Solicitante, IdentidadeCliente Identidade) : IRequest<Result<Cliente, AvisosCliente>>;

/// <summary>Gets the client of the device whose serial number is <paramref name="NumeroSerie"/>.</summary>
public sealed record ObterClientePorDispositivo(string NumeroSerie) : IRequest<Result<Cliente, AvisosCliente>>;
