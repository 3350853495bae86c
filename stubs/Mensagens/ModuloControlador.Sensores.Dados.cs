// Stand-in for the maker's message contracts (not available): the sensor records of Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;

/// <summary>Sensor number <paramref name="Numero"/> of an application type. In JSON: {"IdentidadeTipoAplicacao":{"Valor":1},"Numero":1}.</summary>
public sealed record IdentidadeSensor(IdentidadeTipoAplicacao IdentidadeTipoAplicacao, int Numero);

public sealed class Sensor
{
    public required IdentidadeSensor Identidade { get; init; }
    public string Nome { get; init; } = "";
}

/// <summary>A reading of one sensor.</summary>
public sealed class ValorSensor
{
    public required IdentidadeSensor IdentidadeSensor { get; init; }
    public float Valor { get; set; }
}
