// Stand-in for the maker's message contracts (not available): the fertilizing indicators of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloFertil.Indicadores.
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloFertil.Indicadores;

/// <summary>The fertilizing indicators of one work session; an indicator the session does not report is null.</summary>
public sealed class IndicadoresFertil
{
    /// <summary>Reads the session's values by name (see <see cref="LeitorIndicadores.Ler{T}"/>).</summary>
    public static IndicadoresFertil Criar(IEnumerable<ValorIndicador>? colecaoValorIndicador) => LeitorIndicadores.Ler<IndicadoresFertil>(colecaoValorIndicador);

    public Hectare? AreaTrabalhada { get; init; }
    public Hectare? AreaPecorrida { get; init; }
    public Hectare? AreaSemPecorrer { get; init; }
    public Kilometre? DistanciaTrabalhada { get; init; }
    public float? QuantidadeProduto1Total { get; init; }
    public float? QuantidadeProduto1 { get; init; }
    public float? QuantidadeProduto2 { get; init; }
    public float? QuantidadeProduto3 { get; init; }
    public float? AmperMaximo { get; init; }
    public float? Rendimento { get; init; }
    public Second? TempoEmTranslado { get; init; }
    public Second? TempoProdutivo { get; init; }
    public KilometrePerHour? VelocidadeMaxima { get; init; }
    public KilometrePerHour? VelocidadeMedia { get; init; }
    public KilometrePerHour? VelocidadeMinima { get; init; }
}
