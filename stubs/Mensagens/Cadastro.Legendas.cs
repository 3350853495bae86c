// Stand-in for the maker's message contracts (not available): the map legends of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas.
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;

/// <summary>A legend that colours map values by ranges.</summary>
public interface LegendWithPaintAndRanges
{
    /// <summary>The ranges [<c>MinValue</c>, <c>MaxValue</c>) with the colour and paint of the values in each.</summary>
    IEnumerable<ColorRange> GetRanges();
}

/// <summary>Values in [<paramref name="MinValue"/>, <paramref name="MaxValue"/>) are drawn with <paramref name="Paint"/>.</summary>
public sealed record ColorRange(Color Color, Paint Paint, float MinValue, float MaxValue);

/// <summary>One entry of a legend: the colour of the values in [<paramref name="MinValue"/>, <paramref name="MaxValue"/>).</summary>
public sealed record Legenda(Color Color, float MinValue, float MaxValue);

/// <summary>One colour (and paint) for every value.</summary>
public sealed class LegendaFixa(Color color, Paint paint) : LegendWithPaintAndRanges
{
    /// <summary>Paints with <paramref name="color"/> at size 1, filled.</summary>
    public LegendaFixa(Color color) : this(color, new Paint(color)) { }

    public Color GetColor(float value) => color;

    public IEnumerable<ColorRange> GetRanges() => [new(color, paint, float.MinValue, float.MaxValue)];
}

/// <summary>
/// A colour per unit step: range i is [<c>inicio</c> + i, <c>inicio</c> + i + 1) and gets colour i, for the first <c>niveis</c>
/// colours, painted at size <c>tamanho</c> (filled with <c>preencher</c>). Alarm points carry 0.5, 1.5, … so alarm n gets colour n.
/// </summary>
public sealed class LegendaCustomColorStrategy(IEnumerable<Color> cores, float inicio, int niveis, float tamanho, bool preencher) : LegendWithPaintAndRanges
{
    private readonly ColorRange[] ranges = cores.Take(niveis)
        .Select((cor, i) => new ColorRange(cor, new Paint(tamanho, cor, preencher), inicio + i, inicio + i + 1))
        .ToArray();

    public IEnumerable<ColorRange> GetRanges() => ranges;
}
