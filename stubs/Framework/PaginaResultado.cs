// Stand-in for the maker's Solribex.Framework query model (not available): one page of query results.
namespace Solribex.Framework.Modelo.Consulta;

public sealed class PaginaResultado<T>(T[] itens)
{
    public T[] Itens { get; } = itens;
}
