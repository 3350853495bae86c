// Stand-in for the maker's message contracts (not available): the device queries of Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;

/// <summary>Warnings of the device queries; <see cref="Nenhum"/> and <see cref="Nulo"/> (the same value) are success.</summary>
public enum AvisosDispositivo { Nenhum = 0, Nulo = 0, NaoEncontrado, SemConexao }

/// <summary>Gets the device <paramref name="Identidade"/>.</summary>
public sealed record ObterDispositivo(IdentidadeDispositivo Solicitante, IdentidadeDispositivo Identidade) : IRequest<Result<Dispositivo, AvisosDispositivo>>;

/// <summary>Gets the information of the device with serial number <paramref name="NumeroSerie"/>.</summary>
public sealed record ObterInformacoesDispositivo(NumeroSerieDoDispositivo NumeroSerie) : IRequest<Result<InformacoesDispositivo, AvisosDispositivo>>;

/// <summary>Gets the serial number of the device the application runs on.</summary>
public sealed record ObterNumeroSerieDoDispositivo : IRequest<Result<NumeroSerieDoDispositivo, AvisosDispositivo>>;

/// <summary>
/// Lists the devices from offset <paramref name="Inicio"/>, at most <paramref name="Quantidade"/>. <paramref name="Online"/> asks the
/// server itself (fails while it is disconnected); without <paramref name="IncluirSolicitante"/> the asking device is left out.
/// </summary>
public sealed record ObterTodosDispositivos(IdentidadeDispositivo Solicitante, int Inicio, int Quantidade, bool Online, bool IncluirSolicitante)
    : IRequest<Result<PaginaResultado<Dispositivo>, AvisosDispositivo>>;
