// Stand-in for the maker's message contracts (not available): the vehicle indicators of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores.
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;

/// <summary>The vehicle indicators of one work session; an indicator the session does not report is null.</summary>
public sealed class IndicadoresVeiculo
{
    /// <summary>Reads the session's values by name (see <see cref="LeitorIndicadores.Ler{T}"/>).</summary>
    public static IndicadoresVeiculo Criar(IEnumerable<ValorIndicador>? colecaoValorIndicador) => LeitorIndicadores.Ler<IndicadoresVeiculo>(colecaoValorIndicador);

    public Hectare? AreaTrabalhada { get; init; }
    public Percent? AreaSobreaplicada { get; init; }
    public Hectare? AreaContorno { get; init; }
    public Percent? AreaSemAplicar { get; init; }
    public Kilometre? DistanciaAplicada { get; init; }
    public Kilometre? DistanciaPercorrida { get; init; }
    public Second? TempoParado { get; init; }
    public Second? TempoTrabalhando { get; init; }
    public Second? TempoTranslado { get; init; }
    public KilometrePerHour? VelocidadeMaxima { get; init; }
    public KilometrePerHour? VelocidadeMedia { get; init; }
}
