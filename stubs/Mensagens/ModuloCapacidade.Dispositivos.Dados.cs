// Stand-in for the maker's message contracts (not available): the device records of Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

/// <summary>A device's serial number.</summary>
public sealed record NumeroSerieDoDispositivo(string Valor);

public sealed class Dispositivo
{
    public required IdentidadeDispositivo Identidade { get; init; }
    public string Nome { get; init; } = "";
}

/// <summary>What the application knows of the device it runs on: its identity, its client and serial number.</summary>
public sealed class InformacoesDispositivo
{
    public required IdentidadeDispositivo Identidade { get; init; }
    public required IdentidadeCliente IdentidadeCliente { get; init; }
    public string? NumeroSerie { get; init; }

    /// <summary>The client's key, filled in by the configuration after the client lookup.</summary>
    public string? ClienteChave { get; set; }
}
