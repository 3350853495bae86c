/*
 * Builds readings of one sensor and checks how CalculoLegenda splits them into legend classes for
 * each legend type, around a target value and with no type, which colour each class gets, and
 * which colour GetLegend gives a value; the last tests cover ColorLegend's linked edges, inclusive
 * range and text. The helpers read the classes by their keys "0", "1" and so on, so every
 * assertion sees them in key order. Each test runs in pt-BR and restores the culture after it.
 */
using System.Globalization;
using Avalonia.Media;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Color = Solribex.Mathematics.Model.Drawing.Color;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The legend classes and colours that the map's legend calculators and the colour lookup rest on.</summary>
public sealed class CalculoLegendaTests : IDisposable
{
    private readonly CultureInfo culturaAnterior = CultureInfo.CurrentCulture;

    public CalculoLegendaTests() => CultureInfo.CurrentCulture = new CultureInfo("pt-BR");

    public void Dispose() => CultureInfo.CurrentCulture = culturaAnterior;

    /// <summary>
    /// Every reading shares one sensor named Dose and covers one hectare; CalculadoresTests uses it
    /// too, hence internal.
    /// </summary>
    internal static List<SensorValores> Leituras(IEnumerable<float> valores)
    {
        var sensor = new Sensor { Identidade = new(new IdentidadeTipoAplicacao(1), 1), Nome = "Dose" };
        return [.. valores.Select(v => new SensorValores(sensor.Identidade, sensor, new ValorSensor { IdentidadeSensor = sensor.Identidade, Valor = v }, new Hectare(1)))];
    }

    /// <summary>
    /// 1 to 10: sum 55, mean 5.5, the base of most worked numbers below.
    /// </summary>
    private static readonly float[] Pequeno = [1, 2, 3, 4, 5, 6, 7, 8, 9, 10];

    /// <summary>1000…1099 with one low and one high outlier, both beyond three standard deviations.</summary>
    private static readonly float[] Grande = [.. Enumerable.Range(1000, 100), 10, 2000];

    private static LegendaFixaMapa[] Classes(CalculoLegenda calculo) =>
        [.. Enumerable.Range(0, calculo.Legendas.Count).Select(i => calculo.Legendas[i.ToString(CultureInfo.CurrentCulture)])];

    private static (float, float, int)[] Faixas(CalculoLegenda calculo) => [.. Classes(calculo).Select(c => (c.ValorDe, c.ValorAte, c.Quantidade))];

    private static uint[] Cores(CalculoLegenda calculo) => [.. Classes(calculo).Select(c => c.Cor.Value)];

    [Theory]
    [InlineData(TypeLegend.SameRange, 2, 4, 7)]
    [InlineData(TypeLegend.Quantil, 6, 6, 6)]
    [InlineData(TypeLegend.StandardDeviation, 13, 13, 13)]
    [InlineData(TypeLegend.StandardDeviationQuantil, 13, 13, 13)]
    [InlineData(TypeLegend.NaturalJenkBreaks, 2, 4, 7)]
    [InlineData(TypeLegend.SameRangeQuantil, 2, 4, 7)]
    [InlineData(TypeLegend.ListFix, 2, 4, 7)]
    [InlineData(TypeLegend.ListPercent, 2, 4, 7)]
    [InlineData(TypeLegend.ListValues, 7, 7, 7)]
    public void Cada_tipo_reparte_todas_as_leituras_em_classes_contiguas_do_minimo_ao_maximo(TypeLegend tipo, int classes4, int classes10, int classes102)
    {
        // Pequeno[..4] takes the first four readings, 1 to 4.
        foreach (var (valores, classes) in new[] { (Pequeno[..4], classes4), (Pequeno, classes10), (Grande, classes102) })
        {
            // The class count, unless the type fixes it, follows Sturges' rule: 4 readings give 2, 10 give 4, 102 give 7.
            var legendas = Classes(new CalculoLegenda(Leituras(valores), "Fertil", tipo));

            Assert.Equal(classes, legendas.Length);
            // With Grande this includes the outliers 10 and 2000, so the outer classes must reach
            // them, as the next line checks.
            Assert.Equal(valores.Length, legendas.Sum(l => l.Quantidade));
            Assert.True(legendas[0].ValorDe <= valores.Min() && legendas[^1].ValorAte >= valores.Max());
            Assert.True(legendas[0].FirstItem && legendas[^1].LastItem);
            Assert.All(legendas.Zip(legendas.Skip(1)), par => Assert.Equal(par.First.ValorAte, par.Second.ValorDe, 0.001f));
        }
    }

    [Fact]
    public void SameRange_da_passos_iguais_do_verde_ao_vermelho_com_a_parte_da_soma_e_o_percentual_alarga_o_passo()
    {
        var calculo = new CalculoLegenda(Leituras(Pequeno), "Fertil", TypeLegend.SameRange);

        // The range 1–10 in 4 classes gives a step of 9 / 4 = 2.25; a shared edge counts in the
        // lower class, so 1–3, 4–5, 6–7 and 8–10 give 3, 2, 2 and 3.
        Assert.Equal([(1f, 3.25f, 3), (3.25f, 5.5f, 2), (5.5f, 7.75f, 2), (7.75f, 10f, 3)], Faixas(calculo));
        // Red rises and green falls by 0x55 from one class to the next.
        Assert.Equal([0xFF00FF00, 0xFF55AA00, 0xFFAA5500, 0xFFFF0000], Cores(calculo));
        // Share of the summed values: 1 + 2 + 3 of 55.
        Assert.Equal([10.91f, 16.36f, 23.64f, 49.09f], Classes(calculo).Select(c => c.Percentual));
        Assert.Equal("Fertil: Min1", calculo.ToString());

        // A percentual of 10 makes the step (2.25 − 10 %)·2 = 4.05; the last class still takes every reading above its edge.
        var ajustado = new CalculoLegenda(Leituras(Pequeno), "Fertil", TypeLegend.SameRange, 10.0);
        // Counting from 1 by 4.05: 1–5 give 5, 6–9 give 4, 10 gives 1, and the top class, beyond
        // the largest reading, none.
        Assert.Equal([(1f, 5.05f, 5), (5.05f, 9.1f, 4), (9.1f, 13.15f, 1), (13.15f, 17.2f, 0)], Faixas(ajustado));
    }

    [Fact]
    public void Quantil_corta_nos_percentis_e_a_primeira_classe_comeca_na_menor_leitura()
    {
        // Sorted, Grande is 10, then 1000 to 1099 at indexes 1 to 100, then 2000, so index 5 holds
        // 1004 and index 95 holds 1094; each outer class takes six readings, 10 and 1000–1004
        // below, 1095–1099 and 2000 above.
        var calculo = new CalculoLegenda(Leituras(Grande), "Fertil", TypeLegend.Quantil);

        // Sorted indexes 5, 25, 50, 75 and 95 of 102 readings.
        Assert.Equal([(10f, 1004f, 6), (1004f, 1024f, 20), (1024f, 1049f, 25), (1049f, 1074f, 25), (1074f, 1094f, 20), (1094f, 2000f, 6)], Faixas(calculo));
        // The smallest reading lies in the first class, which starts at it, so it gets that
        // class's green.
        Assert.Equal(0xFF00FF00, calculo.GetLegend(10).Value);

        // Fewer than 20 readings put every inner cut on the smallest reading; the top class keeps the largest reading, 12.7.
        Assert.Equal([(1f, 1f, 1), (1f, 1f, 0), (1f, 1f, 0), (1f, 1f, 0), (1f, 1f, 0), (1f, 12.7f, 9)],
            Faixas(new CalculoLegenda(Leituras([.. Pequeno[..9], 12.7f]), "Fertil", TypeLegend.Quantil)));
    }

    [Fact]
    public void Desvio_padrao_conta_cada_extremo_uma_vez_nas_classes_de_fora()
    {
        var classes = Classes(new CalculoLegenda(Leituras(Grande), "Fertil", TypeLegend.StandardDeviation));
        var media = Grande.Average();
        // A population deviation: the squared differences are divided by the count, not by one
        // less.
        var desvio = Math.Sqrt(Grande.Average(v => Math.Pow(v - media, 2)));

        Assert.Equal(media - 0.5 * desvio, classes[6].ValorDe, 0.01);
        Assert.Equal(media + 0.5 * desvio, classes[6].ValorAte, 0.01);
        // Each outlier lands once, 10 in class 0 and 2000 in class 12, while class 1 next to the
        // low one stays empty.
        Assert.Equal([1, 0, 1], new[] { classes[0].Quantidade, classes[1].Quantidade, classes[12].Quantidade });
        Assert.Equal((10f, 2000f), (classes[0].ValorDe, classes[12].ValorAte));
    }

    [Fact]
    public void Jenks_separa_grupos_naturais_tambem_com_duas_classes()
    {
        var tres = new CalculoLegenda(Leituras([1, 2, 3, 10, 11, 12, 30, 31, 32]), "Fertil", TypeLegend.NaturalJenkBreaks, 3);
        // Three groups of three readings; each break falls on the top of a group, 3 and 12.
        Assert.Equal([(1f, 3f, 3), (3f, 12f, 3), (12f, 32f, 3)], Faixas(tres));

        var duas = new CalculoLegenda(Leituras([1, 2, 10, 11]), "Fertil", TypeLegend.NaturalJenkBreaks);
        Assert.Equal([(1f, 2f, 2), (2f, 11f, 2)], Faixas(duas));
        // The two classes take the first two colours that ListPercent gives for four.
        Assert.Equal([0xFF0000FF, 0xFF007F80], Cores(duas));
    }

    [Fact]
    public void SameRangeQuantil_tem_passos_iguais_entre_os_percentis_5_e_95()
    {
        // The cuts at 1004 and 1094 are Quantil's 5th and 95th percentiles; the 90 between them
        // split into five steps of 18 holding 18 readings each, for seven classes in all.
        Assert.Equal([(10f, 1004f, 6), (1004f, 1022f, 18), (1022f, 1040f, 18), (1040f, 1058f, 18), (1058f, 1076f, 18), (1076f, 1094f, 18), (1094f, 2000f, 6)],
            Faixas(new CalculoLegenda(Leituras(Grande), "Fertil", TypeLegend.SameRangeQuantil)));
    }

    [Fact]
    public void ListFix_usa_a_tabela_opaca_ate_tres_classes_e_a_translucida_acima_com_pincel_opaco()
    {
        Assert.Equal([0xFF0000FF, 0xFF00FF00], Cores(new CalculoLegenda(Leituras(Pequeno[..4]), "Fertil", TypeLegend.ListFix)));

        var quatro = new CalculoLegenda(Leituras(Pequeno), "Fertil", TypeLegend.ListFix);
        // Ten readings make four classes, so the table with alpha 0x55 is used.
        Assert.Equal([0x559999FF, 0x55993366, 0x55003300, 0x55333300], Cores(quatro));
        // The brush still has alpha 255, so the class is drawn opaque though its colour value is
        // translucent.
        Assert.Equal(255, ((SolidColorBrush)Classes(quatro)[0].CorLegenda).Color.A);
    }

    [Fact]
    public void ListPercent_vai_do_azul_ao_verde_e_ao_vermelho()
    {
        Assert.Equal([0xFF0000FF, 0xFF007F80, 0xFF00FE01, 0xFFFF0000], Cores(new CalculoLegenda(Leituras(Pequeno), "Fertil", TypeLegend.ListPercent)));
    }

    [Fact]
    public void ListValues_faz_faixas_em_torno_da_media_com_o_percentual()
    {
        // The mean of 1…10 is 5.5; ±10, ±30 and ±50 % of it, with 0 and three times it at the ends.
        var calculo = new CalculoLegenda(Leituras(Pequeno), "Fertil", TypeLegend.ListValues, 10.0);

        Assert.Equal([0f, 2.75f, 3.85f, 4.95f, 6.05f, 7.15f, 8.25f, 16.5f], [Classes(calculo)[0].ValorDe, .. Classes(calculo).Select(c => c.ValorAte)]);
        // 1 and 2 fall at or below 2.75, 3 and 4 one each, 5 and 6 in 4.95–6.05, 7 and 8 one each,
        // and 9 and 10 above 8.25.
        Assert.Equal([2, 1, 1, 2, 1, 1, 2], Classes(calculo).Select(c => c.Quantidade));
    }

    [Fact]
    public void Faixas_de_valor_ficam_em_torno_do_alvo_e_centralizar_poe_o_alvo_no_meio_da_classe()
    {
        var leituras = Leituras([50, 95, 100, 105, 125, 200]);

        // Target 100 at 10 %: breaks at ±10, ±30, ±50 %, with 0 (clamped) and 300 at the ends.
        var bordas = new CalculoLegenda(leituras, "Fertil", 100, 10, false);
        // 50 sits on the first upper edge and stays in that class, 95, 100 and 105 fall in 90–110,
        // 125 in 110–130 and 200 in the top class.
        Assert.Equal([(0f, 50f, 1), (50f, 70f, 0), (70f, 90f, 0), (90f, 110f, 3), (110f, 130f, 1), (130f, 150f, 0), (150f, 300f, 1)], Faixas(bordas));
        Assert.All(Classes(bordas), c => Assert.Equal("ListValues", c.Nome));

        var centro = new CalculoLegenda(leituras, "Fertil", 100, 10, true);
        // 50 now falls in 25–60, 95 and 100 in 80–100, and 105, 125 and 200 one each in the upper
        // three classes; nothing lies below 25.
        Assert.Equal([(0f, 25f, 0), (25f, 60f, 1), (60f, 80f, 0), (80f, 100f, 2), (100f, 120f, 1), (120f, 140f, 1), (140f, 225f, 1)], Faixas(centro));
    }

    [Fact]
    public void Sem_tipo_faz_classes_de_Sturges_em_passos_iguais_do_verde_ao_vermelho()
    {
        // 10 readings give 4 classes of 2.25 from 1: edges 3.25, 5.5 and 7.75.
        var calculo = new CalculoLegenda(Leituras(Pequeno), "Fertil");

        // One value is taken from each class: 2 ≤ 3.25, 4 ≤ 5.5, 6 ≤ 7.75 and 9 ≤ 10.
        Assert.Equal([0xFF00FF00, 0xFF55AA00, 0xFFAA5500, 0xFFFF0000], new[] { 2, 4, 6, 9 }.Select(v => calculo.GetLegend(v).Value));
    }

    [Fact]
    public void GetLegend_da_a_cor_da_primeira_classe_que_contem_o_valor_e_a_padrao_fora_delas()
    {
        var calculo = new CalculoLegenda(Leituras(Pequeno), "Fertil", TypeLegend.SameRange);
        // The colour given outside every class. Below, 1 is the first lower edge and counts in it,
        // 3.25 is shared and goes low, while 0.5, 10.5 and NaN, which compares false with any
        // edge, get this colour.
        var padrao = Color.Create(255, 0, 0, 255).Value;

        // A shared edge belongs to the lower class.
        Assert.Equal([0xFF00FF00, 0xFF00FF00, 0xFF55AA00, 0xFFFF0000, padrao, padrao, padrao],
            new[] { 1, 3.25, 3.26, 10, 0.5, 10.5, double.NaN }.Select(v => calculo.GetLegend(v).Value));
    }

    [Fact]
    public void ColorLegend_encadeada_leva_cada_limite_ao_vizinho()
    {
        var cor = Color.FromArgb(0, 255, 0);
        var (a, b, c) = (new ColorLegend(cor, 0, 10, 0), new ColorLegend(cor, 10, 20, 0), new ColorLegend(cor, 20, 30, 0));
        (a.Proximo, b.Anterior, b.Proximo, c.Anterior) = (b, a, c, b);

        b.PMax = 25;
        b.PMin = 5;
        // Raising b's upper edge to 25 moves c's lower edge to 25, and lowering b's lower edge to
        // 5 moves a's upper edge to 5; the far ends, 0 and 30, stay.
        Assert.Equal([0, 5, 5, 25, 25, 30], new[] { a.PMin, a.PMax, b.PMin, b.PMax, c.PMin, c.PMax });

        // A lower edge above the upper one drags the upper edge, and both neighbours, along.
        b.PMin = 40;
        // c's lower edge, pushed to 40, passes its upper 30 and drags it too, so the rule carries
        // on along the chain.
        Assert.Equal([0, 40, 40, 40, 40, 40], new[] { a.PMin, a.PMax, b.PMin, b.PMax, c.PMin, c.PMax });
    }

    [Fact]
    public void ColorLegend_conta_os_valores_dentro_com_as_duas_pontas_e_se_mostra_pela_descricao_ou_pelo_meio()
    {
        var faixa = new ColorLegend(Color.FromArgb(0, 255, 0), 10, 20, 5);

        Assert.Equal([false, true, true, true, false], new[] { 9.99, 10, 15, 20, 20.01 }.Select(faixa.IsAt));
        // The count of 3 matches the three values inside, so it rests on Assert.Equal having
        // enumerated the lazy Select exactly once.
        Assert.Equal(3, faixa.Cont);
        // With no description the text is the middle of the range, (10 + 20) / 2 = 15, with one
        // decimal and a pt-BR comma.
        Assert.Equal("15,0", faixa.ToString());
        Assert.Equal("Válvula suja", new ColorLegend(Color.FromArgb(0, 255, 0), 10, 20, 5, "Válvula suja").ToString());
    }
}
