/*
 * Opens the job map screen through the job registry, as a user does, over one JSON dataset built
 * by the string helpers below. It checks session loading, legends, indicators, alarms, date
 * filtering, check-box propagation, replay, legend colour, console log, navigation and connection
 * changes. Changes reach the screen through posted work, so assertions follow an Assentar call, or
 * Esperar for timer-driven steps. Each test uses its own SessaoDeTeste, so no state crosses tests.
 */
using System.Globalization;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Color = Solribex.Mathematics.Model.Drawing.Color;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The job map screen, opened from the registry as a user opens it.</summary>
public class MapaTrabalhoTests
{
    /// <summary>
    /// With $$$ raw strings only triple braces interpolate, so single and double braces stay
    /// literal JSON. The session string is reused wherever a record must point at its session.
    /// </summary>
    private static string Sessao(int dispositivo, string inicio) =>
        $$$"""{"IdentidadeDispositivoAplicando":{"IdentidadeDispositivo":{"Valor":{{{dispositivo}}}}},"DataInicio":"2025-{{{inicio}}}"}""";

    private static string Trabalho(int numero) => $$$"""{"IdentidadeDiaTrabalho":{"Planejamento":{"Valor":0}},"Numero":{{{numero}}}}""";

    /// <summary>
    /// The second number is the application kind. The pairs in TrabalhosPorAplicacao decide under
    /// which kind a job is listed.
    /// </summary>
    private static string PorAplicacao(int numero, int tipo) =>
        $$$"""{"IdentidadeTrabalho":{{{Trabalho(numero)}}},"IdentidadeTipoAplicacao":{"Valor":{{{tipo}}}}}""";

    /// <summary>
    /// The invariant culture keeps a decimal point in values such as 6.5 whatever the current
    /// culture is.
    /// </summary>
    private static string Valor(int tipo, int sensor, float valor) =>
        $$$"""{"IdentidadeSensor":{"IdentidadeTipoAplicacao":{"Valor":{{{tipo}}}},"Numero":{{{sensor}}}},"Valor":{{{valor.ToString(CultureInfo.InvariantCulture)}}}}""";

    // A square of 0.0001° by 0.0001° (about 0.012 ha).
    private static string Quadrado(double lat) => string.Format(CultureInfo.InvariantCulture,
        """[{{"Latitude":{0},"Longitude":-50.9192}},{{"Latitude":{0},"Longitude":-50.9191}},{{"Latitude":{1},"Longitude":-50.9191}},{{"Latitude":{1},"Longitude":-50.9192}}]""",
        lat, lat + 0.0001);

    /// <summary>
    /// Each session gets one section of width 6 and one AreaTrabalhada indicator, which the
    /// indicator assertions add up. For job 1, S1's 4 plus S2's 2 give 6, while S8 contributes 1
    /// only when checked.
    /// </summary>
    private static string SessaoDeTrabalho(int trabalho, int tipo, string sessao, string fim, float area) =>
        $$$"""{"Identidade":{{{sessao}}},"IdentidadeTrabalhoPorAplicacao":{{{PorAplicacao(trabalho, tipo)}}},"DataFim":"2025-{{{fim}}}","Secoes":[{"Largura":6}],"ColecaoValorIndicador":[{"Nome":"AreaTrabalhada","Valor":{{{area.ToString(CultureInfo.InvariantCulture)}}}}]}""";

    private static string Registro(string sessao, string valores) => $$$"""{"IdentidadeSessao":{{{sessao}}},"ColecaoValorSensor":[{{{valores}}}]}""";

    /// <summary>
    /// The alarm identity pairs an alarm number with a sequence number within that alarm, and its
    /// single sensor value is kind 1, sensor 1. AlarmeResumido always uses sequence 1 and value 1.
    /// </summary>
    private static string Alarme(int alarme, int numero, string sessao, float valor) =>
        $$$"""{"Identidade":{"IdentidadeAlarme":{"Valor":{{{alarme}}}},"Numero":{{{numero}}}},"IdentidadeSessao":{{{sessao}}},"ColecaoValorSensor":[{{{Valor(1, 1, valor)}}}]}""";

    private static string AlarmeResumido(int alarme, string sessao) =>
        $$$"""{"Identidade":{"IdentidadeAlarme":{"Valor":{{{alarme}}}},"Numero":1},"IdentidadeSessao":{{{sessao}}},"Valor":1}""";

    // Job 1 (Veiculo): S1 (Trator A) with every kind of record, S2 (Trator B) with a continuous record and alarms, S8 (Trator A)
    // with none. Job 2 (Fertil): S3 with two continuous records (the second without Dose) and one summarized. Jobs 3–5: one
    // session each, for the other calculators; S5 (Pulverizacao, no legend classes) with a continuous record. Job 7 (Veiculo)
    // has no sessions.
    private static readonly string S1 = Sessao(2, "09-16T07:30:00"), S2 = Sessao(3, "09-17T13:10:00"), S8 = Sessao(2, "09-18T08:00:00"),
        S3 = Sessao(3, "10-01T08:00:00"), S4 = Sessao(2, "10-02T08:00:00"), S5 = Sessao(2, "10-03T08:00:00"), S6 = Sessao(2, "10-04T08:00:00");

    /// <summary>
    /// Jobs are numbered 1 to 5 and 7, and AbrirMapa matches them by these names.
    /// </summary>
    private static readonly string Trabalhos = string.Join(",", new[] { (1, "Aplicar talhão 1"), (2, "Adubar talhão 2"), (3, "Plantar talhão 3"),
        (4, "Pulverizar talhão 4"), (5, "Colher talhão 5"), (7, "Talhão vazio") }
        .Select(t => $$$"""{"Identidade":{{{Trabalho(t.Item1)}}},"Nome":"{{{t.Item2}}}","DataCriacao":"2025-09-01T00:00:00","DataUltimoAcesso":"2025-10-10T00:00:00"}"""));

    /// <summary>
    /// The tests pair kind 1 with Veiculo, 2 with Fertil, 5 with Silvicultura, 6 with Pulverizacao
    /// and 4 with ColheitaFlorestal. Job 7 shares kind 1 with job 1, which is how it shows under
    /// Veiculo.
    /// </summary>
    private static readonly string TrabalhosPorAplicacao = string.Join(",", new[] { (1, 1), (2, 2), (3, 5), (4, 6), (5, 4), (7, 1) }
        .Select(t => $$$"""{"Identidade":{{{PorAplicacao(t.Item1, t.Item2)}}}}"""));

    /// <summary>
    /// Sensors exist only for kinds 1 and 2. S3's continuous records give Dose only the reading 100
    /// and Rotação two readings of 600, while its summarized record adds 200 and 700.
    /// </summary>
    private static readonly string Dados = $$$"""
        {
          "DispositivoLocal": {"Identidade":{"Valor":1},"IdentidadeCliente":{"Valor":1},"NumeroSerie":"T-1"},
          "Clientes": [{"Identidade":{"Valor":1},"Chave":"c","NomeDosPlanejamentos":{"Planejamento1":"P1","Planejamento2":"P2","Planejamento3":"P3","Planejamento4":"P4","Planejamento5":"P5","Planejamento6":"P6","Planejamento7":"P7","Planejamento8":"P8"}}],
          "Dispositivos": [{"Identidade":{"Valor":2},"Nome":"Trator A"},{"Identidade":{"Valor":3},"Nome":"Trator B"}],
          "Sensores": [{"Identidade":{"IdentidadeTipoAplicacao":{"Valor":1},"Numero":1},"Nome":"Velocidade"},
                       {"Identidade":{"IdentidadeTipoAplicacao":{"Valor":2},"Numero":1},"Nome":"Dose"},
                       {"Identidade":{"IdentidadeTipoAplicacao":{"Valor":2},"Numero":2},"Nome":"Rotação"}],
          "Alarmes": [{"Identidade":{"Valor":1},"TraducoesNome":{"NomePortugues":"Velocidade alta"}},{"Identidade":{"Valor":2},"TraducoesNome":{"NomePortugues":"Nível baixo"}},
                      {"Identidade":{"Valor":3},"TraducoesNome":{"NomePortugues":"Entupimento"}}],
          "Trabalhos": [{{{Trabalhos}}}],
          "TrabalhosPorAplicacao": [{{{TrabalhosPorAplicacao}}}],
          "SessoesDeTrabalho": [{{{SessaoDeTrabalho(1, 1, S1, "09-16T11:45:00", 4)}}}, {{{SessaoDeTrabalho(1, 1, S2, "09-17T16:20:00", 2)}}}, {{{SessaoDeTrabalho(1, 1, S8, "09-18T09:00:00", 1)}}},
                                {{{SessaoDeTrabalho(2, 2, S3, "10-01T10:30:00", 6.5f)}}}, {{{SessaoDeTrabalho(3, 5, S4, "10-02T10:00:00", 1.5f)}}},
                                {{{SessaoDeTrabalho(4, 6, S5, "10-03T10:00:00", 2.5f)}}}, {{{SessaoDeTrabalho(5, 4, S6, "10-04T10:00:00", 3.5f)}}}],
          "TelemetriasContinuas": [{"IdentidadeSessao":{{{S1}}},"Geometria":{{{Quadrado(-17.7923)}}},"Secoes":[{"ColecaoValorSensor":[{{{Valor(1, 1, 6)}}}]},{"ColecaoValorSensor":[{{{Valor(1, 1, 7)}}}]}]},
                                   {"IdentidadeSessao":{{{S2}}},"Geometria":{{{Quadrado(-17.7921)}}},"Secoes":[{"ColecaoValorSensor":[{{{Valor(1, 1, 9)}}}]}]},
                                   {"IdentidadeSessao":{{{S3}}},"Geometria":{{{Quadrado(-17.8015)}}},"Secoes":[{"ColecaoValorSensor":[{{{Valor(2, 1, 100)}}},{{{Valor(2, 2, 600)}}}]}]},
                                   {"IdentidadeSessao":{{{S3}}},"Geometria":{{{Quadrado(-17.8017)}}},"Secoes":[{"ColecaoValorSensor":[{{{Valor(2, 2, 600)}}}]}]},
                                   {"IdentidadeSessao":{{{S5}}},"Geometria":{{{Quadrado(-17.8019)}}},"Secoes":[]}],
          "TelemetriasContinuasResumidas": [{"IdentidadeSessao":{{{S1}}},"Geometria":{{{Quadrado(-17.7925)}}},"MediaSensoresSecao":[{{{Valor(1, 1, 6.5f)}}}]},
                                            {"IdentidadeSessao":{{{S3}}},"Geometria":{{{Quadrado(-17.8013)}}},"MediaSensoresSecao":[{{{Valor(2, 1, 200)}}},{{{Valor(2, 2, 700)}}}]}],
          "TelemetriasIntermitentes": [{{{Registro(S1, Valor(1, 1, 8))}}}],
          "TelemetriasIntermitentesResumidas": [{{{Registro(S1, Valor(1, 1, 8))}}}],
          "TelemetriasPontuais": [{{{Registro(S1, Valor(1, 1, 5))}}}, {{{Registro(S4, "")}}}, {{{Registro(S5, "")}}}, {{{Registro(S6, "")}}}],
          "TelemetriasPontuaisResumidas": [{{{Registro(S1, Valor(1, 1, 5))}}}],
          "ApontamentosAlarme": [{{{Alarme(1, 1, S1, 12)}}}, {{{Alarme(1, 2, S1, 13)}}}, {{{Alarme(1, 3, S2, 12)}}}, {{{Alarme(3, 1, S2, 2)}}}],
          "ApontamentosAlarmeResumidos": [{{{AlarmeResumido(1, S1)}}}, {{{AlarmeResumido(2, S1)}}}]
        }
        """;

    /// <summary>
    /// Opens the registry, lists the jobs of <paramref name="tipo"/> since 1 January 2025 and opens the map of the job named
    /// <paramref name="trabalho"/>, with the registry's start date set to <paramref name="desde"/> when given.
    /// </summary>
    private static ModeloApresentacaoMapaTrabalho AbrirMapa(SessaoDeTeste sessao, string tipo, string trabalho, DateTime? desde = null)
    {
        // The start date is set before the search so the dataset's jobs fall inside the range. The
        // search runs as posted work, which Assentar completes before ListaTrabalho is read.
        var registro = sessao.AbrirRegistro<ModeloApresentacaoRegistroTrabalho>();
        registro.DataInicial = new DateTime(2025, 1, 1);
        registro.IdentidadeTipoAplicativoSelecionado = tipo;
        registro.ComandoBuscarTrabalhos.Execute(null);
        sessao.Assentar();
        // The optional date is applied after the search and before opening, so the job list is
        // unaffected and the map starts with that date.
        registro.DataInicial = desde ?? registro.DataInicial;
        // Single fails the test at once when the name is missing or repeated.
        registro.SelecionaTrabalho(registro.ListaTrabalho.Single(t => t.NomeTrabalho == trabalho));
        registro.ComandoAbrirMapa.Execute(null);
        sessao.Assentar();
        return sessao.Tela<ModeloApresentacaoMapaTrabalho>();
    }

    /// <summary>Runs the screen's posted work until <paramref name="condicao"/> holds (timers wait one second each), at most <paramref name="segundos"/> s.</summary>
    private static void Esperar(SessaoDeTeste sessao, Func<bool> condicao, int segundos = 5)
    {
        // The condition is checked before the deadline, so a condition that already holds ends the
        // loop without another settle. When time runs out the loop just ends and the caller's
        // assertions report the failure.
        for (var limite = DateTime.Now.AddSeconds(segundos); !condicao() && DateTime.Now < limite;)
            sessao.Assentar(10);
    }

    /// <summary>
    /// Single fails when the device has no layer or more than one.
    /// </summary>
    private static DispositivoTrabalhandoPorAplicacao Camada(ModeloApresentacaoMapaTrabalho mapa, int dispositivo) =>
        mapa.DispositivosTrabalhandoPorAplicacao.Single(d => d.Identidade.IdentidadeDispositivo.Valor == dispositivo);

    /// <summary>
    /// Values are formatted by the screen for the current culture, such as "6,5 ha".
    /// </summary>
    private static IEnumerable<(string, string)> Linhas(ModeloApresentacaoMapaTrabalho mapa) => mapa.Indicadores.Select(i => (i.Nome, i.Valor));

    [Fact]
    public void Abrir_carrega_sessoes_com_dados_uma_camada_por_dispositivo_e_avisa_trabalho_sem_sessoes()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");

        // Only the opened job appears in ListaDeTrabalhos.
        Assert.Single(mapa.ListaDeTrabalhos);
        // S8 has no records, so it loads hidden and unchecked, while S1 and S2 load visible and
        // checked.
        Assert.Equal([(true, true), (true, true), (false, false)], mapa.SessoesDeTrabalho.Select(s => (s.IsVisible, s.IsChecked)));
        var primeira = mapa.SessoesDeTrabalho[0];
        // Dates come as day/month/year and times as hours:minutes:seconds.
        Assert.Equal(("16/09/2025", "07:30:00", "16/09/2025", "11:45:00"), (primeira.DataInicio, primeira.HoraInicio, primeira.DataFim, primeira.HoraFim));
        // There is one layer per device with data, in the order 2, 3; device 2 is not repeated for
        // its second session S8.
        Assert.Equal([2, 3], mapa.DispositivosTrabalhandoPorAplicacao.Select(d => d.Identidade.IdentidadeDispositivo.Valor));
        var trator = Camada(mapa, 2);
        // Each of Trator A's six telemetry collections holds exactly one record, as the count at
        // the start of its text shows.
        Assert.All(new object[]
        {
            trator.ColecaoTelemetriaContinua, trator.ColecaoTelemetriaContinuaResumida,
            trator.ColecaoTelemetriaIntermitente, trator.ColecaoTelemetriaIntermitenteResumida,
            trator.ColecaoTelemetriaPontual, trator.ColecaoTelemetriaPontualResumida,
        }, colecao => Assert.StartsWith("1 registro(s),", colecao.ToString()));
        // S1 and S2 hold four continuous alarm records between them, and S1 holds the two
        // summarized ones.
        Assert.Equal((4, 2), (mapa.ApontamentoAlarmesContinuos.Count, mapa.ApontamentoAlarmesResumidos.Count));
        Assert.Equal([("Trator A", true), ("Trator B", true)], mapa.ListaDispositivo.Select(d => (d.Nome, d.IsChecked)));

        using var outra = new SessaoDeTeste(Dados);
        // Job 7 has no sessions; the error goes to the session output rather than being thrown.
        AbrirMapa(outra, "Veiculo", "Talhão vazio");
        Assert.Contains("[Error] Não há dados de Sessão de Trabalho", outra.Saida.ToString());
    }

    [Fact]
    public void Servidor_desconectado_tenta_cinco_vezes_e_mostra_erro_de_conexao()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var registro = sessao.AbrirRegistro<ModeloApresentacaoRegistroTrabalho>();
        registro.DataInicial = new DateTime(2025, 1, 1);
        registro.ComandoBuscarTrabalhos.Execute(null);
        sessao.Assentar();
        // The connection drops after the job search and before the map opens, so only the map's
        // session request meets it.
        _ = sessao.Hospedagem.DefinirConexao(false);
        sessao.Assentar();
        registro.SelecionaTrabalho(registro.ListaTrabalho.Single(t => t.NomeTrabalho == "Aplicar talhão 1"));
        registro.ComandoAbrirMapa.Execute(null);
        // The wait is raised to 15 s for this case.
        Esperar(sessao, () => sessao.Saida.ToString().Contains("Erro de Conexão."), 15);

        var mapa = sessao.Tela<ModeloApresentacaoMapaTrabalho>();
        // The session request failure is logged six times before the connection error is shown,
        // and no session is loaded.
        Assert.Equal(6, mapa.ConsoleMessages.Count(m => m.Contains("Erro ao obter sessoes de trabalho: SemConexao")));
        Assert.Contains("[Error] Erro de Conexão.", sessao.Saida.ToString());
        Assert.Empty(mapa.SessoesDeTrabalho);
    }

    [Fact]
    public void Legendas_por_sensor_tipo_e_desvio()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Fertil", "Adubar talhão 2");

        // Only the sensors of the job's kind 2 are listed, and the first one is selected.
        Assert.Equal(["Dose", "Rotação"], mapa.ListaSensores.Select(s => s.Nome));
        Assert.Same(mapa.ListaSensores[0], mapa.SensorSelecionado);
        Assert.Equal(9, mapa.ListaTiposLegenda.Count);
        Assert.Equal(TypeLegend.ListPercent, mapa.TipoLegendaSelecionada);
        Assert.True(mapa.DesvioVisivel);
        Assert.Equal(("Km/ha", "Ha", "%"), (mapa.LegendaTitulo01, mapa.LegendaTitulo02, mapa.LegendaTitulo03));
        // Readings 100 and 200 in two classes; the deviation (1: 33.33 %) narrows the step 50 to (50 − 16.665) · 2.
        Assert.Equal([(100f, 166.67f, 33.33f, 1), (166.67f, 233.34f, 66.67f, 1)],
            mapa.ListaLegenda.Select(l => (l.ValorDe, MathF.Round(l.ValorAte, 2), l.Percentual, l.Quantidade)));
        // Each Total stays in a narrow band around one test square's area, one record per class.
        Assert.All(mapa.ListaLegenda, l => Assert.InRange(l.Total, 0.011f, 0.013f));
        Assert.Equal([0xFF0000FFu, 0xFFFF0000u], mapa.ListaLegenda.Select(l => l.Cor.Value));
        // A colour set again reaches the legend's brush.
        mapa.ListaLegenda[0].Cor = Color.Create(255, 17, 34, 51);
        // Setting Cor also rebuilds CorLegenda's brush with the same ARGB components.
        Assert.Equal(Avalonia.Media.Color.FromArgb(255, 17, 34, 51), ((Avalonia.Media.SolidColorBrush)mapa.ListaLegenda[0].CorLegenda).Color);

        // Against 166.67 for deviation "1", the first upper bound becomes 195 for "2" and 190 for
        // "3". These fit the step rule above as 100 + (50 − 2.5) · 2 and 100 + (50 − 5) · 2.
        mapa.TipoDesvioLegenda = "2";
        Assert.Equal(195f, mapa.ListaLegenda[0].ValorAte);
        mapa.TipoDesvioLegenda = "3";
        Assert.Equal(190f, mapa.ListaLegenda[0].ValorAte);
        // A non-numeric deviation empties the list, and the second title switches to lowercase
        // "ha".
        mapa.TipoDesvioLegenda = "x";
        Assert.Empty(mapa.ListaLegenda);
        Assert.Equal("ha", mapa.LegendaTitulo02);

        // The deviation is reset before the sensor and type change. CalcularLegendas is then run
        // and settled so the new choices are applied before they are read.
        mapa.TipoDesvioLegenda = "1";
        mapa.SensorSelecionado = mapa.ListaSensores[1];
        mapa.TipoLegendaSelecionada = TypeLegend.Quantil;
        _ = mapa.CalcularLegendas();
        sessao.Assentar();
        // Quantil hides the deviation. Rotação's readings of 600, 600 and 700 make the classes
        // span 600 to 700.
        Assert.False(mapa.DesvioVisivel);
        Assert.All(mapa.ListaLegenda, l => Assert.Equal("Quantil", l.Nome));
        Assert.Equal((600f, 700f), (mapa.ListaLegenda[0].ValorDe, mapa.ListaLegenda[^1].ValorAte));
    }

    [Theory]
    [InlineData("Veiculo", "Aplicar talhão 1", "Area Trabalhada: ", "6 ha")]
    [InlineData("Fertil", "Adubar talhão 2", "Área Trabalhada: ", "6,5 ha")]
    [InlineData("Silvicultura", "Plantar talhão 3", "Area Trabalhada: ", "1,5 ha")]
    [InlineData("Pulverizacao", "Pulverizar talhão 4", "Área Trabalhada: ", "2,5 ha")]
    [InlineData("ColheitaFlorestal", "Colher talhão 5", "Area Trabalhada: ", "3,5 ha")]
    public void Indicadores_do_tipo_de_aplicacao(string tipo, string trabalho, string nome, string valor)
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, tipo, trabalho);

        // Some kinds label the line "Area" and others "Área". The value is the area of the
        // sessions loaded as checked, so job 1 shows 6 without S8's 1.
        Assert.Equal([(nome, valor)], Linhas(mapa));
    }

    [Fact]
    public void Alarmes_contados_e_desenhados_quando_marcados()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");

        // Alarm 1: two continuous records and one summarized in S1, one continuous in S2; alarm 2: one summarized in S1, seen
        // before alarm 3: one continuous in S2. Alarm n gets the value n − 0.5 and colour n of the palette.
        var esperado = new[] { ("Velocidade alta", 4, Color.Create(255, 255, 255, 0), 0.5f), ("Nível baixo", 1, Color.Create(255, 220, 20, 60), 1.5f),
            ("Entupimento", 1, Color.Create(255, 255, 165, 0), 2.5f) };
        Assert.Equal(esperado, mapa.ListaAlarmes.Select(a => (a.Nome, a.Quantidade, a.CorColor, a.Valor)));
        // No alarm is checked yet, so no continuous alarm is drawn on Trator A.
        Assert.Empty(Camada(mapa, 2).ColecaoApontamentoAlarme.Alarmes);

        mapa.ListaAlarmes[1].IsChecked = true;
        mapa.ListaAlarmes[2].IsChecked = true;
        // Unchecking and rechecking S2 makes the screen rebuild its layers with the new alarm
        // selection.
        mapa.SessoesDeTrabalho[1].IsChecked = false;
        mapa.SessoesDeTrabalho[1].IsChecked = true;
        sessao.Assentar();

        // A refresh counts the same records, checked or not; only checked alarms are drawn, each point in its alarm's colour.
        Assert.Equal(esperado, mapa.ListaAlarmes.Select(a => (a.Nome, a.Quantidade, a.CorColor, a.Valor)));
        // Alarm 1 stays unchecked and S1's continuous records are all alarm 1, so Trator A still
        // draws none. Its summarized collection shows alarm 2 at 1.5, and Trator B shows S2's
        // alarm 3 at 2.5.
        Assert.Empty(Camada(mapa, 2).ColecaoApontamentoAlarme.Alarmes);
        var resumido = Camada(mapa, 2).ColecaoApontamentoAlarmeResumido;
        var continuo = Camada(mapa, 3).ColecaoApontamentoAlarme;
        Assert.Equal([1.5f], resumido.Alarmes.Select(a => a.Valor));
        Assert.Equal([2.5f], continuo.Alarmes.Select(a => a.ColecaoValorSensor.Single().Valor));
        // The range that contains each drawn value carries that alarm's colour.
        Assert.Equal(esperado[1].Item3, resumido.Legenda!.GetRanges().First(r => r.MinValue <= 1.5f && 1.5f < r.MaxValue).Color);
        Assert.Equal(esperado[2].Item3, continuo.Legenda!.GetRanges().First(r => r.MinValue <= 2.5f && 2.5f < r.MaxValue).Color);
    }

    [Fact]
    public void Datas_refiltram_as_sessoes_pelo_dia()
    {
        using var sessao = new SessaoDeTeste(Dados);
        // The map starts with the registry's dates: S1 (16/09) starts before the 17th.
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1", desde: new DateTime(2025, 9, 17));

        // The map copies the date set on the registry.
        Assert.Equal(new DateTime(2025, 9, 17), mapa.DataInicial);
        // Only S2 stays visible, so the area is S2's 2 ha and only Trator B is listed.
        Assert.Equal([(false, false), (true, true), (false, false)], mapa.SessoesDeTrabalho.Select(s => (s.IsVisible, s.IsChecked)));
        Assert.Equal([("Area Trabalhada: ", "2 ha")], Linhas(mapa));
        Assert.Equal(["Trator B"], mapa.ListaDispositivo.Select(d => d.Nome));

        // Back in range, a session with records returns checked; a session ending on DataFinal's day stays.
        mapa.DataInicial = new DateTime(2025, 1, 1);
        mapa.DataFinal = new DateTime(2025, 9, 16);
        // S2 and S8 both start after the DataFinal day and drop out, and S8 would stay hidden
        // anyway because it has no records.
        Assert.Equal([(true, true), (false, false), (false, false)], mapa.SessoesDeTrabalho.Select(s => (s.IsVisible, s.IsChecked)));
        Assert.Equal([("Area Trabalhada: ", "4 ha")], Linhas(mapa));
        // S2 listed alarms 1 and 3; alarm 2, first listed when S1 came back, takes the next value and colour.
        Assert.Equal([(1, 0.5f), (3, 1.5f), (2, 2.5f)], mapa.ListaAlarmes.Select(a => (a.Identidade.Valor, a.Valor)));
        // Alarm 2 now sits third and takes the third palette colour, which earlier went to
        // Entupimento, so colour follows list position.
        Assert.Equal(Color.Create(255, 255, 165, 0), mapa.ListaAlarmes[2].CorColor);
    }

    [Fact]
    public void Marcar_sessoes_e_dispositivos_refaz_as_camadas_e_o_dispositivo_segue_as_sessoes()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");
        // Grey is the colour every range of a layer takes while none of its device's sessions is
        // checked.
        var cinza = Color.FromArgb(125, 125, 125);

        mapa.SessoesDeTrabalho[1].IsChecked = false;
        sessao.Assentar();
        // Trator B has no checked session left; Trator A (S1 checked, S8 not) keeps its state.
        Assert.Equal([("Trator A", true), ("Trator B", false)], mapa.ListaDispositivo.Select(d => (d.Nome, d.IsChecked)));
        // Trator B's layer turns grey in every range, and the area drops to S1's 4 ha.
        Assert.All(Camada(mapa, 3).ColecaoTelemetriaContinua.Legenda!.GetRanges(), r => Assert.Equal(cinza, r.Color));
        Assert.Equal([("Area Trabalhada: ", "4 ha")], Linhas(mapa));

        // Checking the device rechecks its session, and its ranges take the legend colours again.
        mapa.ListaDispositivo.Single(d => d.Nome == "Trator B").IsChecked = true;
        sessao.Assentar();
        Assert.True(mapa.SessoesDeTrabalho[1].IsChecked);
        Assert.Equal(mapa.ListaLegenda.Select(l => l.Cor), Camada(mapa, 3).ColecaoTelemetriaContinua.Legenda!.GetRanges().Select(r => r.Color));
        Assert.Equal([("Area Trabalhada: ", "6 ha")], Linhas(mapa));

        // Unchecking Trator A unchecks S1, leaving S2's 2 ha.
        mapa.ListaDispositivo.Single(d => d.Nome == "Trator A").IsChecked = false;
        sessao.Assentar();
        Assert.False(mapa.SessoesDeTrabalho[0].IsChecked);
        Assert.Equal([("Area Trabalhada: ", "2 ha")], Linhas(mapa));

        // Without legend classes a kind keeps its own colour: at its alpha, 128, while checked, and 90 less when not.
        using var outra = new SessaoDeTeste(Dados);
        var pulverizacao = AbrirMapa(outra, "Pulverizacao", "Pulverizar talhão 4");
        Assert.Equal(128, Camada(pulverizacao, 2).ColecaoTelemetriaContinua.Legenda!.GetRanges().Single().Color.Alpha);
        pulverizacao.SessoesDeTrabalho[0].IsChecked = false;
        outra.Assentar();
        Assert.Equal(38, Camada(pulverizacao, 2).ColecaoTelemetriaContinua.Legenda!.GetRanges().Single().Color.Alpha);
    }

    [Fact]
    public void Replay_redesenha_cada_dispositivo_ponto_a_ponto()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Fertil", "Adubar talhão 2");
        // Job 2 has a single device, so there is one layer before replay.
        Assert.Single(mapa.DispositivosTrabalhandoPorAplicacao);

        mapa.ComandoReplay.Execute(null);
        // Replay appends a second layer, empty at first, that timers fill one point at a time.
        var copia = mapa.DispositivosTrabalhandoPorAplicacao[1];
        Assert.Empty(copia.ColecaoTelemetriaContinua.Telemetrias);
        // One point a second, each added once: the continuous points come first, the summarized one a second later.
        Esperar(sessao, () => copia.ColecaoTelemetriaContinua.Telemetrias.Any());
        // When the first continuous point appears, the summarized collection is still empty.
        Assert.Empty(copia.ColecaoTelemetriaContinuaResumida.Telemetrias);

        Esperar(sessao, () => copia.ColecaoTelemetriaContinuaResumida.Telemetrias.Any());
        Assert.Equal(2, mapa.DispositivosTrabalhandoPorAplicacao.Count);
        // At the end the copy holds S3's two continuous records and its one summarized record, and
        // it has the original layer's identity.
        Assert.Equal((2, 1), (copia.ColecaoTelemetriaContinua.Telemetrias.Count(), copia.ColecaoTelemetriaContinuaResumida.Telemetrias.Count()));
        Assert.Equal(mapa.DispositivosTrabalhandoPorAplicacao[0].Identidade, copia.Identidade);
    }

    [Fact]
    public void Cor_da_legenda_vai_para_a_telemetria_resumida()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");
        var cor = Color.Create(255, 17, 34, 51);
        var continua = Camada(mapa, 2).ColecaoTelemetriaContinua.Legenda;

        mapa.SetLegendColor(cor);

        // Every layer's summarized legend is reduced to one range with the new colour.
        Assert.All(mapa.DispositivosTrabalhandoPorAplicacao, d => Assert.Equal(cor, d.ColecaoTelemetriaContinuaResumida.Legenda!.GetRanges().Single().Color));
        // The continuous legend object is left as the same reference.
        Assert.Same(continua, Camada(mapa, 2).ColecaoTelemetriaContinua.Legenda);
    }

    [Fact]
    public void Mensagens_do_console_levam_a_hora()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");

        // Log is started and the session settled before the check.
        _ = mapa.Log("olá");
        sessao.Assentar();

        // Every message, including those written while opening, starts with a bracketed time.
        Assert.All(mapa.ConsoleMessages, m => Assert.Matches(@"^\[\d\d:\d\d:\d\d\] ", m));
        Assert.EndsWith("] olá", mapa.ConsoleMessages[^1]);
    }

    [Fact]
    public void Voltar_retorna_ao_registro_e_solta_as_notificacoes()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");
        var mensagens = mapa.ConsoleMessages.Count;

        mapa.ComandoVoltar.Execute(null);
        sessao.Assentar();
        // A connection change after Voltar adds no message to the map, so it no longer receives
        // the notifications.
        _ = sessao.Hospedagem.DefinirConexao(false);
        sessao.Assentar();

        // Tela is asked for the registry type, which the test relies on to show that the registry
        // is the current screen.
        sessao.Tela<ModeloApresentacaoRegistroTrabalho>();
        Assert.Equal(mensagens, mapa.ConsoleMessages.Count);
    }

    [Fact]
    public void Conexao_segue_o_servidor_sem_recarregar_as_listas()
    {
        using var sessao = new SessaoDeTeste(Dados);
        var mapa = AbrirMapa(sessao, "Veiculo", "Aplicar talhão 1");

        _ = sessao.Hospedagem.DefinirConexao(false);
        sessao.Assentar();
        _ = sessao.Hospedagem.DefinirConexao(true);
        sessao.Assentar();

        // Each change is logged twice. The last five characters, trimmed, give "False" or "True"
        // (" True" loses its space).
        Assert.Equal(["False", "False", "True", "True"], mapa.ConsoleMessages.Where(m => m.Contains("IsOnline é = ")).Select(m => m[^5..].Trim()));
        // The session and job lists keep their content, so a change in connection does not reload
        // them.
        Assert.Equal(3, mapa.SessoesDeTrabalho.Count);
        Assert.Single(mapa.ListaDeTrabalhos);
    }
}
