/*
 * Holds one colour band of a map legend: a closed range from min to max, a colour, a hit counter
 * and links to the neighbouring bands. Editing an edge through PMin or PMax also moves the
 * matching edge of the linked neighbour, so linked bands keep sharing their boundaries.
 */
using System.Globalization;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public class ColorLegend
{
    private double min;
    private double max;
    private string fDescription;

    public ColorLegend(Color color, double min, double max, int contTotal)
    {
        this.min = min;
        this.max = max;
        fDescription = string.Empty;
        ContTotal = contTotal;
        Cor = color;
    }

    /// <summary>
    /// Sets Description after the chained constructor has set it to empty.
    /// </summary>
    public ColorLegend(Color color, double min, double max, int contTotal, string name)
        : this(color, min, max, contTotal)
    {
        Description = name;
    }

    public ColorLegend Actual
    {
        get { return this; }
    }

    public int Cont { get; set; }
    public int ContTotal { get; set; }
    public ColorLegend? Anterior { get; set; }
    public ColorLegend? Proximo { get; set; }
    public Color Cor { get; set; }

    /// <summary>
    /// Raising min above max pulls max up to the same value. The new min is then copied to the
    /// previous band's PMax. When that band's Proximo points back here, the inequality check there
    /// stops the chain: for bands 0–10 and 10–20, setting 12 here makes the previous band 0–12 and
    /// ends.
    /// </summary>
    public double PMin
    {
        get => min;
        set
        {
            min = value;
            if (min > max) PMax = min;
            if (Anterior != null && Anterior.PMax != min) Anterior.PMax = min;
        }
    }

    public double PMax
    {
        get => max;
        set
        {
            max = value;
            if (max < min) PMin = max;
            if (Proximo != null && Proximo.PMin != max) Proximo.PMin = max;
        }
    }

    public string Description
    {
        get => fDescription;
        set
        {
            fDescription = value;
        }
    }

    /// <summary>
    /// Without a description, the label is the midpoint with one decimal in the current culture:
    /// min 10 and max 20 give 15.0.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(Description))
            return Description;
        else
            return ((max + min) / 2).ToString("N1", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Both bounds are inclusive, so a value on a shared edge counts in both neighbours. Cont rises
    /// on every hit.
    /// </summary>
    public bool IsAt(double value)
    {
        if (min <= value && value <= max)
        {
            Cont++;
            return true;
        }
        else return false;
    }

    public void SetColor(Color color)
    {
        Cor = color;
    }
}
