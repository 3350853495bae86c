/*
 * Drives the map and alarm legend strategies over the same three fixed ranges. It checks colour
 * lookup, brushes, the range list, the first and last colour and value, the empty case, and how
 * each strategy relates to the list given to its constructor. Faixa gives each legend a
 * translucent colour by index, so the ranges, which come back opaque, can be told apart from the
 * raw legend colours.
 */
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The custom legends of the map and of the alarms: ranges [ValorDe, ValorAte) coloured by the first upper bound above the value.</summary>
public class LegendasEstrategiaTests
{
    // Translucent on purpose, so that the ranges' dropped alpha shows.
    private static readonly Color[] Cores = [new(128, 200, 30, 30), new(128, 30, 200, 30), new(128, 30, 30, 200), new(128, 250, 250, 0)];

    /// <summary>
    /// Cor is taken from Cores by index, so i must be 0 to 3. The name is "F" plus the index, and
    /// only index 0 passes true as the eighth argument.
    /// </summary>
    private static LegendaFixaMapa Faixa(int i, float de, float ate) => new("F" + i, de, ate, 0, 0, 0, 0, i == 0, false) { Cor = Cores[i] };

    /// <summary>[0, 10), [10, 20), [20, 30).</summary>
    private static List<LegendaFixaMapa> Legendas() => [Faixa(0, 0, 10), Faixa(1, 10, 20), Faixa(2, 20, 30)];

    private static void AssertPaint(Paint paint, float tamanho, Color cor, bool preencher)
    {
        Assert.Equal(tamanho, paint.Size);
        Assert.Equal(cor, paint.Color);
        Assert.Equal(preencher, paint.Fill);
    }

    /// <summary>
    /// Worked cases: −5 is below the first upper bound 10, so it takes range 0. 10 is not below 10
    /// but is below 20, so it takes range 1 (the upper bound is exclusive). 19.99 stays in range 1.
    /// 99 is above every bound and takes the last range, 2.
    /// </summary>
    [Theory]
    [InlineData(-5f, 0)]
    [InlineData(10f, 1)]
    [InlineData(19.99f, 1)]
    [InlineData(99f, 2)]
    public void GetColor_e_GetPaint_dao_a_faixa_do_primeiro_limite_superior_acima_do_valor_e_a_ultima_depois(float valor, int faixa)
    {
        // The second constructor argument comes back as the paint's Size and the last one as its
        // Fill, as the AssertPaint calls below check.
        var mapa = new LegendaCustomStrategyMapa(Legendas(), 2, 3, false);
        var alarme = new LegendaCustomStrategyAlarme(Legendas(), 5, 3, true);

        Assert.Equal(Cores[faixa], mapa.GetColor(valor));
        Assert.Equal(Cores[faixa], alarme.GetColor(valor));
        AssertPaint(mapa.GetPaint(valor), 2, Cores[faixa], false);
        AssertPaint(alarme.GetPaint(valor), 5, Cores[faixa], true);
    }

    [Fact]
    public void GetRanges_da_uma_faixa_opaca_por_legenda_com_pincel_padrao()
    {
        AssertFaixas(new LegendaCustomStrategyMapa(Legendas(), 2, 3, false).GetRanges());
        AssertFaixas(new LegendaCustomStrategyAlarme(Legendas(), 5, 3, true).GetRanges());

        static void AssertFaixas(IEnumerable<ColorRange> faixas)
        {
            // Expected range colours keep red, green and blue of the first three Cores and drop
            // their alpha. Each range's own paint has size 1 and fill true, whatever the
            // strategy's size and fill.
            var opacas = Cores.Take(3).Select(c => new Color(c.Red, c.Green, c.Blue)).ToArray();
            Assert.Equal([(opacas[0], 0f, 10f), (opacas[1], 10f, 20f), (opacas[2], 20f, 30f)], faixas.Select(f => (f.Color, f.MinValue, f.MaxValue)));
            Assert.All(faixas.Zip(opacas), f => AssertPaint(f.First.Paint, 1, f.Second, true));
        }
    }

    [Fact]
    public void Inicio_e_fim_sao_a_cor_e_o_valor_de_da_primeira_e_da_ultima_legenda()
    {
        var mapa = new LegendaCustomStrategyMapa(Legendas(), 2, 3, false);
        var alarme = new LegendaCustomStrategyAlarme(Legendas(), 5, 3, true);

        // The end value is 20, the ValorDe of the last legend, not its ValorAte of 30.
        Assert.Equal((Cores[0], Cores[2], 0f, 20f), (mapa.GetInitialColor(), mapa.GetEndColor(), mapa.GetInitialData(), mapa.GetEndData()));
        Assert.Equal((Cores[0], Cores[2], 0f, 20f), (alarme.GetInitialColor(), alarme.GetEndColor(), alarme.GetInitialData(), alarme.GetEndData()));
    }

    [Fact]
    public void Sem_legendas_inicio_e_azul_e_fim_e_vermelho_com_valor_minimo()
    {
        // With empty lists the third argument is 0, and the initial and end values both fall to
        // float.MinValue.
        var mapa = new LegendaCustomStrategyMapa([], 2, 0, false);
        var alarme = new LegendaCustomStrategyAlarme([], 5, 0, true);
        var azul = new Color(0, 0, 255);
        var vermelho = new Color(255, 0, 0);

        Assert.Equal((azul, vermelho, float.MinValue, float.MinValue), (mapa.GetInitialColor(), mapa.GetEndColor(), mapa.GetInitialData(), mapa.GetEndData()));
        Assert.Equal((azul, vermelho, float.MinValue, float.MinValue), (alarme.GetInitialColor(), alarme.GetEndColor(), alarme.GetInitialData(), alarme.GetEndData()));
        Assert.Empty(mapa.GetRanges());
        Assert.Empty(alarme.GetRanges());
    }

    [Fact]
    public void Mapa_colore_pelas_legendas_do_construtor_e_da_as_faixas_da_lista_atual()
    {
        var legendas = Legendas();
        var mapa = new LegendaCustomStrategyMapa(legendas, 2, 3, false);

        // These changes happen after the map strategy is built. They show which of its members
        // read the list at construction and which read it on each call.
        legendas[1].Cor = Cores[3];
        legendas.Add(Faixa(3, 30, 40));

        // GetColor still uses the constructor's legends: 15 gives the old Cores[1], and 35 falls
        // past every original bound into the last original range, 2.
        Assert.Equal(Cores[1], mapa.GetColor(15));
        Assert.Equal(Cores[2], mapa.GetColor(35));
        // GetRanges and the end members read the current list. Red values 200, 250, 30, 250 show
        // legend 1's new colour and the added fourth range, and the end becomes Cores[3] at 30.
        Assert.Equal([200, 250, 30, 250], mapa.GetRanges().Select(f => f.Color.Red));
        Assert.Equal((Cores[3], 30f), (mapa.GetEndColor(), mapa.GetEndData()));
    }

    [Fact]
    public void Alarme_SetListaLegenda_acrescenta_a_lista_do_chamador_e_AddLevel_alcanca_a_nova_faixa()
    {
        // The alarm strategy shares the caller's list: each SetListaLegenda appends to it, which
        // is why legendas holds two entries at the end.
        List<LegendaFixaMapa> legendas = [];
        var alarme = new LegendaCustomStrategyAlarme(legendas, 5, 0, true);

        alarme.SetListaLegenda(Faixa(0, 0, 1));
        alarme.AddLevel();
        Assert.Equal(Cores[0], alarme.GetColor(0.5f));

        alarme.SetListaLegenda(Faixa(1, 1, 2));
        // Before AddLevel the newest legend is the fallback for every value.
        Assert.Equal(Cores[1], alarme.GetColor(0.5f));
        // After AddLevel the new range joins the lookup. 0.5 is below bound 1 and gets Cores[0],
        // while 1 and 1.5 fall in [1, 2) and get Cores[1].
        alarme.AddLevel();

        Assert.Equal(2, legendas.Count);
        Assert.Equal([Cores[0], Cores[1], Cores[1]], new[] { 0.5f, 1f, 1.5f }.Select(alarme.GetColor));
        AssertPaint(alarme.GetPaint(0.5f), 5, Cores[0], true);
        Assert.Equal((Cores[0], Cores[1], 0f, 1f), (alarme.GetInitialColor(), alarme.GetEndColor(), alarme.GetInitialData(), alarme.GetEndData()));
        Assert.Equal([(0f, 1f), (1f, 2f)], alarme.GetRanges().Select(f => (f.MinValue, f.MaxValue)));
    }
}
