// Stand-in for the maker's message contracts (not available): the device events of Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Eventos.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Eventos;

/// <summary>A device (the server: <see cref="IdentidadeDispositivo.Servidor"/>) tells whether its services are reachable.</summary>
public sealed record ServicosDisponiveisInformado(IdentidadeDispositivo IdentidadeDispositivo, bool EstaConectado);

/// <summary>A device (the server: <see cref="IdentidadeDispositivo.Servidor"/>) starts synchronizing with the given connection state.</summary>
public sealed record SincronizacaoInicializada(IdentidadeDispositivo IdentidadeDispositivo, bool EstaConectado);
