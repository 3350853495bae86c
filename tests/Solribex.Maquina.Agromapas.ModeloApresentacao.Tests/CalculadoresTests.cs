/*
 * Runs each work type's indicator calculator over sessions built from name and value pairs and
 * compares the rows it writes with the expected pt-BR rows, which pins how each indicator is
 * summed, averaged, weighted or picked across sessions and how it is formatted. The last test does
 * the same for the legend calculator factories through the upper edge of the first class. The
 * culture is switched in the constructor and restored in Dispose, so every test sees comma
 * decimals.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The rules the map's indicators and legends rest on, in pt-BR as the map shows them.</summary>
public sealed class CalculadoresTests : IDisposable
{
    /// <summary>
    /// A field initializer runs before the constructor body, so this holds the culture in force
    /// before the switch to pt-BR.
    /// </summary>
    private readonly CultureInfo culturaAnterior = CultureInfo.CurrentCulture;

    public CalculadoresTests() => CultureInfo.CurrentCulture = new CultureInfo("pt-BR");

    public void Dispose() => CultureInfo.CurrentCulture = culturaAnterior;

    /// <summary>
    /// Every session gets the same identity and job, so only the indicator values tell them apart;
    /// a name left out is absent from the session, not set to zero.
    /// </summary>
    private static SessaoDeTrabalho Sessao(params (string Nome, float Valor)[] valores) => new()
    {
        Identidade = new(new(new IdentidadeDispositivo(2)), CoarseSolribexEpochDateTime.FromDateTime(new DateTime(2025, 9, 16))),
        IdentidadeTrabalhoPorAplicacao = new(new(new(new(0)), 1), new(1)),
        // The second section's width is not set.
        Secoes = [new() { Largura = 6 }, new()],
        ColecaoValorIndicador = [.. valores.Select(v => new ValorIndicador { Nome = v.Nome, Valor = v.Valor })],
    };

    /// <summary>Runs the calculator twice on the same collection (each run must replace the rows) and gives the rows.</summary>
    private static IEnumerable<(string, string)> Calcular(ICalculadoraIndicadores calculador, params SessaoDeTrabalho[] sessoes)
    {
        ObservableCollection<IndicadorItem> indicadores = [];
        calculador.CalculadorIndicator(new IdentidadeDispositivo(1), [.. sessoes], indicadores);
        calculador.CalculadorIndicator(new IdentidadeDispositivo(1), [.. sessoes], indicadores);
        // The projection is lazy, but the assertion reads it only after both runs have filled the
        // collection.
        return indicadores.Select(i => (i.Nome, i.Valor));
    }

    [Fact]
    public void Veiculo_soma_ausentes_como_zero_e_pondera_sobreaplicada_sem_aplicar_e_velocidade_media()
    {
        var a = Sessao(("AreaTrabalhada", 8), ("AreaSobreaplicada", 50), ("AreaContorno", 4), ("AreaSemAplicar", 25), ("DistanciaPercorrida", 5.5f),
            ("TempoParado", 600), ("TempoTrabalhando", 2400), ("TempoTranslado", 600), ("VelocidadeMaxima", 12), ("VelocidadeMedia", 10));
        // b gives no stopped time, distance or peak speed, so those rows come from a alone.
        // Worked: 1000 / 32 = 31.25 %, 100 / 16 = 6.25 %, worked time 2400 + 3600 = 6000 s =
        // 1h:40m:0s; each session totals 3600 s, so the mean speed is (10·3600 + 6·3600) / 7200 =
        // 8.
        var b = Sessao(("AreaTrabalhada", 24), ("AreaSobreaplicada", 25), ("AreaContorno", 12), ("TempoTrabalhando", 3600), ("VelocidadeMedia", 6));

        // Over-applied: (8·50 + 24·25) / 32 ha; unapplied: 4·25 / 16 ha; mean speed weighted by each session's total time.
        Assert.Equal([("Area Trabalhada: ", "32 ha"), ("Area Sobreaplicada: ", "31,25 %"), ("Area Contorno: ", "16 ha"), ("Area Sem Aplicar: ", "6,25 %"),
            ("Distancia Percorrida: ", "5,5 km"), ("Tempo Parado: ", "0h:10m:0s"), ("Tempo Trabalhando: ", "1h:40m:0s"), ("Tempo Translado: ", "0h:10m:0s"),
            ("Velocidade Maxima: ", "12 km/h"), ("Velocidade Media: ", "8 km/h")], Calcular(new CalculadorIndicadorVeiculo(), a, b));
    }

    [Fact]
    public void Fertil_soma_doses_e_rendimento_positivos_e_toma_picos_media_e_minimo_das_sessoes_que_informam()
    {
        var a = Sessao(("AreaTrabalhada", 2.5f), ("AreaPecorrida", 3), ("AmperMaximo", 12), ("QuantidadeProduto1", 0), ("QuantidadeProduto2", 0), ("Rendimento", 3),
            ("TempoProdutivo", 3600), ("VelocidadeMaxima", 10), ("VelocidadeMedia", 6), ("VelocidadeMinima", 4));
        var b = Sessao(("AmperMaximo", 15), ("QuantidadeProduto1", 200), ("Rendimento", 0), ("TempoProdutivo", 1800), ("VelocidadeMaxima", 14), ("VelocidadeMedia", 9));
        // Sums: 2.5 + 1 = 3.5 ha, 0 + 200 = 200 kg, 3600 + 1800 s = 1h:30m:0s; peaks 15 and 14.
        // The mean (6 + 9) / 2 = 7.5 and the minimum 4 count only the sessions that give them:
        // with c's missing mean as 0 it would be 5, and b's missing minimum as 0 would give 0.
        var c = Sessao(("AreaTrabalhada", 1), ("VelocidadeMinima", 7));

        Assert.Equal([("Área Trabalhada: ", "3,5 ha"), ("Area Percorrida: ", "3 ha"), ("Ampere Máx.: ", "15"), ("Dose Real 1: ", "200 kg"), ("Dose Real 2: ", "0 kg"),
            ("Rendimento: ", "3"), ("Tempo Em Produtivo: ", "1h:30m:0s"), ("Velocidade Máxima: ", "14 km/h"), ("Velocidade Média: ", "7,5 km/h"),
            ("Velocidade Mínima: ", "4 km/h")], Calcular(new CalculadorIndicadorFertil(), a, b, c));
    }

    [Fact]
    public void Silvicultura_soma_totais_e_acionamentos_faz_a_media_das_taxas_e_velocidades_e_toma_o_maior_rendimento()
    {
        var a = Sessao(("AreaTrabalhada", 1), ("AreaPercorrida", 2), ("HectarePorHora", 0.5f), ("MotorOcioso", 60), ("QtdPontos", 3), ("QtdVezesIrrigacaoAcionada", 3),
            ("Rendimento", 2), ("VelocidadeMedia", 6), ("VelocidadeMinima", 4));
        var b = Sessao(("AreaTrabalhada", 2), ("HectarePorHora", 0.25f), ("QtdPontos", 4), ("QtdVezesIrrigacaoAcionada", 5), ("Rendimento", 1), ("VelocidadeMedia", 9));

        // The empty third session is left out of the means: hectares per hour (0.5 + 0.25) / 2 =
        // 0.375, not 0.25, and speed (6 + 9) / 2 = 7.5. Points 3 + 4 = 7 and irrigation runs 3 + 5
        // = 8 are summed, the yield takes the larger 2, and 60 s idle shows as 0h:1m:0s.
        Assert.Equal([("Area Trabalhada: ", "3 ha"), ("Area Percorrida: ", "2 km"), ("Ha Por Hora: ", "0,375 ha"), ("Motor Ocioso: ", "0h:1m:0s"), ("Qtd. Pontos: ", "7"),
            ("Vezes Irrigação Acionada: ", "8"), ("Rendimento: ", "2"), ("Velocidade Média: ", "7,5 km/h"), ("Velocidade Mínima: ", "4 km/h")],
            Calcular(new CalculadorIndicadorSilvicultura(), a, b, Sessao()));
    }

    [Fact]
    public void Pulverizacao_mostra_os_indicadores_com_as_regras_do_fertil()
    {
        var a = Sessao(("AreaTrabalhada", 1.5f), ("DistanciaTrabalhada", 2), ("Rendimento", 0), ("TempoEmTranslado", 600), ("VelocidadeMaxima", 12),
            ("VelocidadeMedia", 7), ("VelocidadeMinima", 3));
        // Same labels and rules as the Fertil test: area 1.5 + 2 = 3.5 ha, yield 4 where a gives
        // 0, 600 s and 7200 s as h:m:s, maximum 15, mean (7 + 9) / 2 = 8, minimum 3.
        var b = Sessao(("AreaTrabalhada", 2), ("Rendimento", 4), ("TempoProdutivo", 7200), ("VelocidadeMaxima", 15), ("VelocidadeMedia", 9), ("VelocidadeMinima", 5));

        Assert.Equal([("Área Trabalhada: ", "3,5 ha"), ("Distancia Trabalhada: ", "2 km"), ("Rendimento: ", "4"), ("Tempo Em Translado: ", "0h:10m:0s"),
            ("Tempo Em Produtivo: ", "2h:0m:0s"), ("Velocidade Máxima: ", "15 km/h"), ("Velocidade Média: ", "8 km/h"), ("Velocidade Mínima: ", "3 km/h")],
            Calcular(new CalculadorIndicadorPulverizacao(), a, b));
    }

    [Fact]
    public void ColheitaFlorestal_soma_arvores_tempos_e_distancias_e_faz_a_media_das_taxas()
    {
        var a = Sessao(("AreaTrabalhada", 2), ("TempoParado", 120), ("ArvoresCortadas", 100), ("ArvoresCortadasPorHora", 40), ("TempoTrabalhado", 3600),
            ("TempoViagemCheio", 30), ("DistanciaViagemCheio", 4.5f));
        // Here times are plain numbers with s or min, not h:m:s. Trees cut 100 + 50 = 150; trees
        // per hour is the mean (40 + 60) / 2 = 50.
        var b = Sessao(("ArvoresCortadas", 50), ("ArvoresCortadasPorHora", 60), ("TempoTranslado", 300), ("TempoViagemVazio", 20));

        Assert.Equal([("Area Trabalhada: ", "2 ha"), ("Tempo Parado: ", "120 s"), ("Arvores Cortadas: ", "150"), ("Arvores Cortadas Por Hora: ", "50"),
            ("Tempo Trabalhado: ", "3600 s"), ("Tempo Translado: ", "300 s"), ("Tempo Viagem Cheio: ", "30 min"), ("Tempo Viagem Vazio: ", "20 min"),
            ("Distancia Viagem Cheio: ", "4,5 km")], Calcular(new CalculadorIndicadorColheitaFlorestal(), a, b));
    }

    [Fact]
    public async Task Legendas_so_o_fertil_aplica_o_desvio_e_sem_leituras_nao_ha_classes()
    {
        var leituras = CalculoLegendaTests.Leituras([100f, 200f]);
        var sensor = leituras[0].Sensor;
        // Legend classes are keyed by their index as text; this reads the upper edge of class "0".
        async Task<float> PrimeiroLimite(FabricaCalculadoraLegendas fabrica, double desvio) =>
            (await fabrica.Calcular(sensor, leituras, desvio, TypeLegend.SameRange))["0"].ValorAte;

        // Two readings give two classes; the plain step is 50, and the Fertil step is (50 − 50·desvio/100)·2.
        Assert.Equal(new[] { 150f, 150f }, new[] { await PrimeiroLimite(new FabricaCalculadoraLegendasVeiculos(), 33.33), await PrimeiroLimite(new FabricaCalculadoraLegendasVeiculos(), 5) });
        Assert.Equal(new[] { 150f, 150f }, new[] { await PrimeiroLimite(new FabricaCalculadoraLegendasColheitaFlorestal(), 33.33), await PrimeiroLimite(new FabricaCalculadoraLegendasColheitaFlorestal(), 5) });
        // Worked: desvio 33.33 gives (50 − 16.665)·2 = 66.67, so 100 + 66.67 = 166.67; desvio 5
        // gives 95, so 195; desvio 10 gives 90, so 190. The other factories give 150 whatever the
        // desvio.
        Assert.Equal(new[] { 166.67f, 195f, 190f }, new[] { MathF.Round(await PrimeiroLimite(new FabricaCalculadoraLegendasFertil(), 33.33), 2),
            await PrimeiroLimite(new FabricaCalculadoraLegendasFertil(), 5), await PrimeiroLimite(new FabricaCalculadoraLegendasFertil(), 10) });

        var fabrica = new FabricaCalculadoraLegendasFertil();
        // With no readings the factory returns no classes.
        Assert.Empty(await fabrica.Calcular(sensor, [], 5, TypeLegend.SameRange));
        Assert.Equal(("Km/ha", "ha", "%"), (fabrica.LegendaTitulo01, fabrica.LegendaTitulo02, fabrica.LegendaTitulo03));
    }
}
