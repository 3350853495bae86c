using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Color = Solribex.Mathematics.Model.Drawing.Color;
using Paint = Solribex.Mathematics.Model.Drawing.Paint;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

/// <summary>
/// Define uma estratégia de legenda personalizada usada para definir a forma como as legendas do mapa interno
/// são exibidas. Essa classe é responsável por gerenciar a interpolação de cores e os intervalos de legenda.
/// </summary>
public class LegendaCustomStrategyMapa : LegendWithPaintAndRanges
{
    /// <summary>
    /// Passed to every Paint returned by GetPaint, together with paintSize.
    /// </summary>
    private readonly bool fill;
    private readonly int levels;
    private readonly float paintSize;
    /// <summary>
    /// An IEnumerable that may be lazy: Any, ToArray and GetRanges each enumerate it again.
    /// </summary>
    private readonly IEnumerable<LegendaFixaMapa> listaLegenda = [];
    /// <summary>
    /// A snapshot taken in the constructor. GetColor and GetPaint read only this, so they are not
    /// affected by later changes to the source sequence.
    /// </summary>
    private readonly Collection<Legenda> legendas = [];

    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="LegendaCustomStrategyMapa"/> usando as legendas fornecidas e outros parâmetros.
    /// </summary>
    /// <param name="listaLegenda">Coleção de legendas fixas para o mapa.</param>
    /// <param name="paintSize">Tamanho do preenchimento.</param>
    /// <param name="levels">Número de níveis de interpolação.</param>
    /// <param name="fill">Indica se a área deve ser preenchida.</param>
    public LegendaCustomStrategyMapa(IEnumerable<LegendaFixaMapa> listaLegenda, float paintSize,
        int levels, bool fill)
    {
        this.listaLegenda = listaLegenda;
        this.paintSize = paintSize;
        this.levels = levels;
        this.fill = fill;
        // A null sequence makes this throw, even though the Get…Data and Get…Color methods check
        // for null.
        CreateColorLegends();
    }

    /// <summary>
    /// Número de níveis da legenda
    /// </summary>
    public int GetLevels => levels;

    /// <summary>
    /// Tamanho do preenchimento
    /// </summary>
    public float GetPaintSize => paintSize;

    /// <summary>
    /// Diz se a área deve ser preenchida ou não
    /// </summary>
    public bool GetFill => fill;

    /// <summary>
    /// Recupera a cor inicial do mapa 
    /// </summary>
    /// <returns>Color</returns>
    public Color GetInitialColor()
    {
        // Define a cor inicial do mapa como a cor da primeira legenda
        return listaLegenda != null && listaLegenda.Any()
            ? listaLegenda.ToArray()[0].Cor
            : new Color(255, 0, 0, 255);
    }

    /// <summary>
    /// Recupera a cor final do mapa 
    /// </summary>
    /// <returns>Color</returns>
    public Color GetEndColor()
    {
        // Define a cor final do mapa como a cor da última legenda
        return listaLegenda != null && listaLegenda.Any()
            ? listaLegenda.ToArray()[^1].Cor
            : new Color(255, 255, 0, 0);
    }

    /// <summary>
    /// Recupera o valor inicial do mapa 
    /// </summary>
    /// <returns>float</returns>
    public float GetInitialData()
    {
        // Define o valor inicial do mapa como o valor mínimo da primeira legenda
        return listaLegenda != null && listaLegenda.Any()
            ? listaLegenda.ToArray()[0].ValorDe
            : float.MinValue;
    }

    /// <summary>
    /// Recupera o valor final do mapa 
    /// </summary>
    /// <returns>float</returns>
    public float GetEndData()
    {
        float endData;
        // Define o valor final do mapa como o valor mínimo da última legenda
        if (listaLegenda != null && listaLegenda.Any())
        {
            // Takes the last legend's lower bound (ValorDe), matching GetInitialData.
            endData = listaLegenda.ToArray()[^1].ValorDe;
        }
        else
        {
            endData = float.MinValue;
        }

        return endData;
    }

    /// <summary>
    /// Obtém a cor correspondente com base no valor dado.
    /// </summary>
    /// <param name="value">O valor para o qual obter a cor.</param>
    /// <returns>A cor correspondente.</returns>
    public Color GetColor(float value)
    {
        // Upper bounds are exclusive. With MaxValue 10, 20, 30 and levels 3, the value 20 gets the
        // third colour. Needs at least levels - 1 snapshot entries.
        for (var i = 0; i < levels - 1; i++)
        {
            if (!(value < legendas[i].MaxValue)) continue;

            return legendas[i].Color;
        }

        // This is the fallback for values at or above the earlier bounds. It throws when the
        // snapshot is empty.
        return legendas.Last().Color;
    }

    /// <summary>
    /// Obtém o pincel correspondente com base no valor dado.
    /// </summary>
    /// <param name="value">O valor para o qual obter o pincel.</param>
    /// <returns>O pincel correspondente.</returns>
    public Paint GetPaint(float value)
    {
        for (var i = 0; i < levels - 1; i++)
        {
            if (!(value < legendas[i].MaxValue)) continue;

            return new Paint(paintSize, legendas[i].Color, fill);
        }

        return new Paint(paintSize, legendas.Last().Color, fill);
    }

    /// <summary>
    /// Obtém os intervalos de cores para a legenda.
    /// </summary>
    /// <returns>Uma coleção de intervalos de cores.</returns>
    public IEnumerable<ColorRange> GetRanges()
    {
        var collection = new List<ColorRange>();
        foreach (var item in listaLegenda)
        {
            // Rebuilt from RGB only, so the legend's alpha is dropped.
            var cor = Color.FromArgb(item.Cor.Red, item.Cor.Green, item.Cor.Blue);
            var paint = new Paint(cor);
            collection.Add(new ColorRange(cor, paint, item.ValorDe, item.ValorAte));
        }

        return collection;
    }

    /// <summary>
    /// Cria as legendas de cores a partir da lista de legendas fixas.
    /// </summary>
    private void CreateColorLegends()
    {
        foreach (var legenda in listaLegenda)
        {
            legendas.Add(new Legenda(legenda.Cor, legenda.ValorDe, legenda.ValorAte));
        }
    }
}
