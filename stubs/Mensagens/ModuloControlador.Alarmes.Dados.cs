// Stand-in for the maker's message contracts (not available): the alarm records of Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados.
namespace Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;

/// <summary>An alarm, by number. In JSON: {"Valor":1}.</summary>
public sealed record IdentidadeAlarme(int Valor);

public sealed class Alarme
{
    public required IdentidadeAlarme Identidade { get; init; }
    public TraducoesNome TraducoesNome { get; init; } = new();
}

/// <summary>The alarm's name as shown to the user.</summary>
public sealed class TraducoesNome
{
    public string NomePortugues { get; init; } = "";
}
