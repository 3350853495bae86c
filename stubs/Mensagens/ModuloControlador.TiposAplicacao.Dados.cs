// Stand-in for the maker's message contracts (not available): the application-type identity of Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados.
namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

/// <summary>An application type, by number (FabricaIdentidadeTipoAplicacao names the ten). In JSON: {"Valor":1}.</summary>
public sealed record IdentidadeTipoAplicacao(int Valor);
