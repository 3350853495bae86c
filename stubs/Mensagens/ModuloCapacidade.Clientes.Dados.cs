// Stand-in for the maker's message contracts (not available): the client records of Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados.
namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

/// <summary>A client, by number. In JSON: {"Valor":1}.</summary>
public sealed record IdentidadeCliente(int Valor);

public sealed class Cliente
{
    public required IdentidadeCliente Identidade { get; init; }

    /// <summary>The client's key, which the configuration copies into the device information.</summary>
    public string? Chave { get; init; }

    public NomeDosPlanejamentos NomeDosPlanejamentos { get; init; } = new();
}

/// <summary>The names a client gives its eight plannings; a job's <c>Planejamento.Valor</c> is the 0-based position.</summary>
public sealed class NomeDosPlanejamentos
{
    public string Planejamento1 { get; init; } = "";
    public string Planejamento2 { get; init; } = "";
    public string Planejamento3 { get; init; } = "";
    public string Planejamento4 { get; init; } = "";
    public string Planejamento5 { get; init; } = "";
    public string Planejamento6 { get; init; } = "";
    public string Planejamento7 { get; init; } = "";
    public string Planejamento8 { get; init; } = "";
}
