// Stand-in for the maker's message contracts (not available): the summarized continuous telemetry records of Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;

/// <summary>The ground a longer stretch of work covered, with the mean reading of each sensor over the sections.</summary>
public sealed class TelemetriaContinuaResumidaGeometria : RegistroDaSessao
{
    public required GeoPolygon2D Geometria { get; init; }
    public ValorSensor[] MediaSensoresSecao { get; init; } = [];
}
