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
public class LegendaCustomStrategyAlarme : LegendWithPaintAndRanges
{
    /// <summary>
    /// Passed to every Paint returned by GetPaint, together with paintSize.
    /// </summary>
    private readonly bool fill;
    private readonly float paintSize;
    private int levels;
    private readonly Collection<Legenda> legendas = new();
    
    /// <summary>
    /// Holds the caller's own list, not a copy, so SetListaLegenda also adds to the list the caller
    /// passed in.
    /// </summary>
    private IList<LegendaFixaMapa> listaLegenda = new List<LegendaFixaMapa>();

    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="LegendaCustomStrategyAlarme"/> usando as legendas fornecidas e outros parâmetros.
    /// </summary>
    /// <param name="listaLegenda">Coleção de legendas fixas para o mapa.</param>
    /// <param name="paintSize">Tamanho do preenchimento.</param>
    /// <param name="levels">Número de níveis de interpolação.</param>
    /// <param name="fill">Indica se a área deve ser preenchida.</param>
    public LegendaCustomStrategyAlarme(IList<LegendaFixaMapa> listaLegenda, float paintSize,
        int levels, bool fill)
    {
        // A null list makes the constructor's loop throw, even though the Get…Data and Get…Color
        // methods check for null.
        this.listaLegenda = listaLegenda;
        this.paintSize = paintSize;
        this.levels = levels;
        this.fill = fill;
        // legendas is filled only here, so legends added later through SetListaLegenda never reach
        // it; GetColor and GetPaint read listaLegenda directly and do see them.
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
    /// Metodo de atribilar nova legenda
    /// </summary>
    /// <param name="legenda">Legenda a ser adicionada.</param>
    public void SetListaLegenda(LegendaFixaMapa legenda)
    {
        // The new legend is reachable from GetColor and GetPaint only once levels also grows, for
        // example through AddLevel.
        listaLegenda.Add(legenda);
    }

    /// <summary>
    /// Adiciona nível de legenda
    /// </summary>
    public void AddLevel()
    {
        // Call this once per legend added with SetListaLegenda, so the lookup loops can reach the
        // extra range.
        levels++;
    }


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
        // Takes the last legend's lower bound (ValorDe), matching GetInitialData, which also reads
        // ValorDe.
        float endData;
        // Define o valor final do mapa como o valor mínimo da última legenda
        if (listaLegenda != null && listaLegenda.Any())
        {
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
        // Upper bounds are exclusive and legends are assumed ascending. With ValorAte 10, 20, 30
        // and levels 3, the value 10 gets the second colour and 25 falls through to the last.
        // Needs at least levels - 1 legends or the index throws.
        for (int i = 0; i < levels - 1; i++)
        {
            if (value < listaLegenda[i].ValorAte)
            {
                return listaLegenda[i].Cor;
            }
        }

        // Anything not below an earlier bound gets the last colour, even a value above its
        // ValorAte. An empty list makes Last() throw.
        return listaLegenda.Last().Cor;
    }

    /// <summary>
    /// Obtém o pincel correspondente com base no valor dado.
    /// </summary>
    /// <param name="value">O valor para o qual obter o pincel.</param>
    /// <returns>O pincel correspondente.</returns>
    public Paint GetPaint(float value)
    {
        // Uses the same range rule as GetColor, so a colour and its paint always agree for the
        // same value.
        for (int i = 0; i < levels - 1; i++)
        {
            if (value < listaLegenda[i].ValorAte)
            {
                return new Paint(paintSize, listaLegenda[i].Cor, fill);
            }
        }

        return new Paint(paintSize, listaLegenda.Last().Cor, fill);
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
            // Rebuilt from RGB only, so the legend's alpha is not carried into the range.
            var cor = Color.FromArgb(item.Cor.Red, item.Cor.Green,item.Cor.Blue);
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
