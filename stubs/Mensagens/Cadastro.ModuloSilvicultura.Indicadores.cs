// Stand-in for the maker's message contracts (not available): the silviculture indicators of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloSilvicultura.Indicadores.
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloSilvicultura.Indicadores;

/// <summary>The silviculture indicators of one work session; an indicator the session does not report is null.</summary>
public sealed class IndicadoresSilvicultura
{
    /// <summary>Reads the session's values by name (see <see cref="LeitorIndicadores.Ler{T}"/>).</summary>
    public static IndicadoresSilvicultura Criar(IEnumerable<ValorIndicador>? colecaoValorIndicador) => LeitorIndicadores.Ler<IndicadoresSilvicultura>(colecaoValorIndicador);

    public Hectare? AreaTrabalhada { get; init; }
    public Kilometre? AreaPercorrida { get; init; }
    public Kilometre? AreaSemPercorrer { get; init; }
    public Kilometre? DistanciaTrabalhada { get; init; }
    public Hectare? HectarePorHora { get; init; }
    public Second? MotorOcioso { get; init; }
    public float? QtdLitrosGastosIrrigacao { get; init; }
    public int? QtdPontos { get; init; }
    public float? QtdProdutoAtual { get; init; }
    public float? QtdProdutoGasto { get; init; }
    public int? QtdVezesIrrigacaoAcionada { get; init; }
    public float? Rendimento { get; init; }
    public Second? TempoEmTranslado { get; init; }
    public Second? TempoProdutivo { get; init; }
    public KilometrePerHour? VelocidadeMaxima { get; init; }
    public KilometrePerHour? VelocidadeMedia { get; init; }
    public KilometrePerHour? VelocidadeMinima { get; init; }
}
