using System.Text.Json.Serialization;
using Avalonia.Media;
using Solribex.Mathematics.Model.Drawing;
using Color = Solribex.Mathematics.Model.Drawing.Color;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

public class LegendaFixaMapa
{
    /// <summary>
    /// Set on the field, not through the property, so CorLegenda stays null until Cor is assigned.
    /// </summary>
    private Color cor = new(255, 255, 255, 0);

    public LegendaFixaMapa()
    {
    }

    public LegendaFixaMapa(string nome, float valorDe, float valorAte, float percentual,
        float total, int quantidade, float totalFaixa, bool firstItem, bool lastItem)
    {
        Nome = nome;
        ValorDe = valorDe;
        ValorAte = valorAte;
        Percentual = percentual;
        Total = total;
        Quantidade = quantidade;
        TotalFaixa = totalFaixa;
        FirstItem = firstItem;
        LastItem = lastItem;
    }

    public string Nome { get; set; }

    public bool FirstItem { get; set; }

    public bool LastItem { get; set; }

    public float ValorDe { get; set; }

    public float ValorAte { get; set; }

    public float Percentual { get; set; }

    public float Total { get; set; }

    public int Quantidade { get; set; }

    public float TotalFaixa { get; set; }

    /// <summary>
    /// Cor no Mapas será a cor da legenda quando estiver na legenda
    /// </summary>
    public Color Cor
    {
        get => cor;
        set
        {
            cor = value;

            // The brush follows every assignment of Cor. Avalonia's Color takes alpha first.
            CorLegenda = new SolidColorBrush(new Avalonia.Media.Color((byte)cor.Alpha, (byte)cor.Red, (byte)cor.Green,
                (byte)cor.Blue), 1);
        }
    }

    /// <summary>
    /// A cor do mapa será a cor da legenda quando estiver na legenda
    /// </summary>
    [JsonIgnore]
    public Brush CorLegenda { get; set; }

    public LegendaFixaMapa Clone()
    {
        // Cor is assigned through the setter, so the clone builds its own brush from the current
        // colour instead of sharing CorLegenda.
        var clone = new LegendaFixaMapa(Nome, ValorDe, ValorAte, Percentual, Total, Quantidade, TotalFaixa, FirstItem,
            LastItem)
        {
            Cor = Cor
        };
        return clone;
    }
}
