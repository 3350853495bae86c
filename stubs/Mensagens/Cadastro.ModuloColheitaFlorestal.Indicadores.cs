// Stand-in for the maker's message contracts (not available): the forest harvest indicators of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloColheitaFlorestal.Indicadores.
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloColheitaFlorestal.Indicadores;

/// <summary>The forest harvest indicators of one work session; an indicator the session does not report is null.</summary>
public sealed class IndicadoresColheitaFlorestal
{
    /// <summary>Reads the session's values by name (see <see cref="LeitorIndicadores.Ler{T}"/>).</summary>
    public static IndicadoresColheitaFlorestal Criar(IEnumerable<ValorIndicador>? colecaoValorIndicador) => LeitorIndicadores.Ler<IndicadoresColheitaFlorestal>(colecaoValorIndicador);

    public Hectare? AreaTrabalhada { get; init; }
    public ushort? ArvoresCortadas { get; init; }
    public ushort? ArvoresCortadasPorHora { get; init; }
    public Kilometre? DistanciaViagemCheio { get; init; }
    public Kilometre? DistanciaViagemVazio { get; init; }
    public Second? TempoParado { get; init; }
    public Second? TempoTrabalhado { get; init; }
    public Second? TempoTranslado { get; init; }
    public Minute? TempoViagemCheio { get; init; }
    public Minute? TempoViagemVazio { get; init; }
}
