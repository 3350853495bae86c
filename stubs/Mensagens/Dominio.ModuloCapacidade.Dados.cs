// Stand-in for the maker's domain contracts (not available): the device identity of Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.
namespace Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

/// <summary>A device, by number. <see cref="Servidor"/> (0) is the server itself. In JSON: {"Valor":2}.</summary>
public sealed record IdentidadeDispositivo(int Valor)
{
    /// <summary>The server's own identity: the sender of its connection notifications.</summary>
    public static IdentidadeDispositivo Servidor { get; } = new(0);
}
