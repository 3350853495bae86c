// Stand-in for the maker's message contracts (not available): the spraying indicators of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.Indicadores.
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.Indicadores;

/// <summary>The spraying indicators of one work session; an indicator the session does not report is null.</summary>
public sealed class IndicadoresPulverizacao
{
    /// <summary>Reads the session's values by name (see <see cref="LeitorIndicadores.Ler{T}"/>).</summary>
    public static IndicadoresPulverizacao Criar(IEnumerable<ValorIndicador>? colecaoValorIndicador) => LeitorIndicadores.Ler<IndicadoresPulverizacao>(colecaoValorIndicador);

    public Hectare? AreaTrabalhada { get; init; }
    public Kilometre? DistanciaTrabalhada { get; init; }
    public float? Rendimento { get; init; }
    public Second? TempoEmTranslado { get; init; }
    public Second? TempoProdutivo { get; init; }
    public KilometrePerHour? VelocidadeMaxima { get; init; }
    public KilometrePerHour? VelocidadeMedia { get; init; }
    public KilometrePerHour? VelocidadeMinima { get; init; }
}
