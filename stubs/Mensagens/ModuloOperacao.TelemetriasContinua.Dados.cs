// Stand-in for the maker's message contracts (not available): the continuous telemetry records of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;

/// <summary>The ground one stretch of work covered, with the readings of each section.</summary>
public sealed class TelemetriaContinuaGeometria : RegistroDaSessao
{
    public required GeoPolygon2D Geometria { get; init; }
    public SecaoTelemetria[] Secoes { get; init; } = [];
}

/// <summary>The readings of one section of the implement.</summary>
public sealed class SecaoTelemetria
{
    public ValorSensor[] ColecaoValorSensor { get; init; } = [];
}
