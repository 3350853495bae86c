/*
 * Each test builds a JSON data file with one client, two devices and a set of jobs, loads it into
 * the host through SessaoDeTeste, and opens the job registry screen. It then drives the screen's
 * commands and checks the listed jobs, the paging state and the messages written to the session
 * output. Every command goes through Executar, which settles the host context so posted work has
 * finished before the asserts. Job dates sit in the current year, so they fall inside the screen's
 * default date range.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows.Input;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho;
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The job registry screen, run through the host's wiring.</summary>
public class RegistroTrabalhoTests
{
    /// <summary>
    /// The default start date is 1 January of the previous year, so jobs dated in this year always
    /// lie inside the range that Limpar restores.
    /// </summary>
    private static readonly int Ano = DateTime.Now.Year;

    // Noon, so a job lies well inside its day and no date bound falls on it.
    private static string D(string mesDia) => $"{Ano}-{mesDia}T12:00:00";

    // Veiculo (1) jobs ordered differently by each column; textual date order is the reverse of date order.
    private static readonly (int Plan, int Num, string Nome, string Criacao, string Acesso, int[] Tipos)[] Padrao =
    [
        (0, 1, "Talhão C", D("02-10"), D("03-20"), [1, 2]),
        (2, 1, "Talhão A", D("03-05"), D("04-12"), [1]),
        (1, 1, "Talhão B", D("01-20"), D("05-01"), [1]),
        (1, 2, "Campo D", D("01-15"), D("01-16"), [2]),
    ];

    /// <summary>
    /// Builds the nested job identity (planning value and number), so job rows, their
    /// application-type rows and work sessions all point to the same job.
    /// </summary>
    private static object Id((int Plan, int Num, string, string, string, int[]) t) =>
        new { IdentidadeDiaTrabalho = new { Planejamento = new { Valor = t.Plan } }, Numero = t.Num };

    /// <summary>
    /// The client's eight planning names are matched by position, so planning value 0 is "Safra".
    /// Each job gets one TrabalhosPorAplicacao row per type: Talhão C, with [1, 2], yields two
    /// rows. Device 1 is the local device.
    /// </summary>
    private static string Dados(params (int Plan, int Num, string Nome, string Criacao, string Acesso, int[] Tipos)[] trabalhos) => JsonSerializer.Serialize(new
    {
        DispositivoLocal = new { Identidade = new { Valor = 1 }, IdentidadeCliente = new { Valor = 1 }, NumeroSerie = "S1" },
        Clientes = new[] { new { Identidade = new { Valor = 1 }, Chave = "c", NomeDosPlanejamentos = new { Planejamento1 = "Safra", Planejamento2 = "Safrinha",
            Planejamento3 = "Cobertura", Planejamento4 = "Solo", Planejamento5 = "Pulverização", Planejamento6 = "Plantio", Planejamento7 = "Colheita", Planejamento8 = "Manutenção" } } },
        Dispositivos = new[] { new { Identidade = new { Valor = 1 }, Nome = "Terminal" }, new { Identidade = new { Valor = 2 }, Nome = "Trator A" } },
        Trabalhos = trabalhos.Select(t => new { Identidade = Id(t), t.Nome, DataCriacao = t.Criacao, DataUltimoAcesso = t.Acesso }),
        TrabalhosPorAplicacao = trabalhos.SelectMany(t => t.Tipos.Select(tipo =>
            new { Identidade = new { IdentidadeTrabalho = Id(t), IdentidadeTipoAplicacao = new { Valor = tipo } } })),
    });

    /// <summary>
    /// An empty job list falls back to Padrao, so Abrir can't open an empty set; call Dados()
    /// directly for that.
    /// </summary>
    private static SessaoDeTeste Abrir(out ModeloApresentacaoRegistroTrabalho registro, params (int, int, string, string, string, int[])[] trabalhos)
    {
        var sessao = new SessaoDeTeste(Dados(trabalhos.Length > 0 ? trabalhos : Padrao));
        registro = sessao.AbrirRegistro<ModeloApresentacaoRegistroTrabalho>();
        return sessao;
    }

    /// <summary>
    /// Without the settle step, the asserts would see the list from before the command's posted
    /// work ran.
    /// </summary>
    private static void Executar(SessaoDeTeste sessao, ICommand comando)
    {
        comando.Execute(null);
        sessao.Assentar();
    }

    /// <summary>
    /// Reads only the rows of the current page, in their displayed order.
    /// </summary>
    private static string[] Nomes(ModeloApresentacaoRegistroTrabalho registro) => [.. registro.ListaTrabalho.Select(t => t.NomeTrabalho)];

    [Fact]
    public void Abrir_mostra_planejamentos_dispositivos_e_os_trabalhos_de_veiculo()
    {
        using var sessao = Abrir(out var registro);

        Assert.Equal(["Safra", "Safrinha", "Cobertura", "Solo", "Pulverização", "Plantio", "Colheita", "Manutenção"], registro.Planejamentos);
        // Only device 2 is expected, which leaves out the local device with identity 1.
        Assert.Equal(["Trator A"], registro.ListaDispositivos.Select(d => d.Nome));
        // Campo D has only type 2, so it is absent under the default Veiculo type.
        Assert.Equal(["Talhão A", "Talhão B", "Talhão C"], Nomes(registro));
        var linha = registro.ListaTrabalho[2];
        // Row 2 is Talhão C. Plan 0 maps to the first client name. Creation and last access are
        // shown in pt-BR dd/MM/yyyy format.
        Assert.Equal(("Safra", $"10/02/{Ano}", $"20/03/{Ano}"), (linha.Planejamento, linha.DataInicio, linha.DataFim));
        // The order of the two type rows isn't relied on, so it is sorted first.
        Assert.Equal([1, 2], linha.TiposAplicacao!.Select(t => t.Valor).Order());
    }

    [Fact]
    public void Buscar_lista_os_trabalhos_do_tipo_escolhido()
    {
        using var sessao = Abrir(out var registro);

        // Type 2 matches Campo D and Talhão C, the jobs with a type-2 row; the order is sorted
        // because it isn't asserted.
        registro.IdentidadeTipoAplicativoSelecionado = "Fertil";
        Executar(sessao, registro.ComandoBuscarTrabalhos);

        Assert.Equal(["Campo D", "Talhão C"], Nomes(registro).Order());

        // A device lists the jobs of the type with a session it applied.
        sessao.Carregar(JsonSerializer.Serialize(new { SessoesDeTrabalho = new[] { new {
            // This session links device 2 to Talhão B's type-1 row (Padrao[2] is Talhão B).
            Identidade = new { IdentidadeDispositivoAplicando = new { IdentidadeDispositivo = new { Valor = 2 } }, DataInicio = D("01-21") },
            IdentidadeTrabalhoPorAplicacao = new { IdentidadeTrabalho = Id(Padrao[2]), IdentidadeTipoAplicacao = new { Valor = 1 } } } } }));
        registro.IdentidadeTipoAplicativoSelecionado = "Veiculo";
        // The list's first entry is Trator A, the only device listed.
        registro.DispositivoSelecionado = registro.ListaDispositivos[0];
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Equal(["Talhão B"], Nomes(registro));
    }

    [Fact]
    public void Nome_procurado_sem_caixa_e_data_antes_de_2001_avisa()
    {
        using var sessao = Abrir(out var registro);

        // Matches a substring from the middle of "Talhão B" regardless of letter case; no other
        // name holds "lhão b".
        registro.NomeTrabalhoProcurar = "LHÃO b";
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Equal(["Talhão B"], Nomes(registro));

        // One day below the 2001 floor is enough to get the warning.
        registro.DataInicial = new DateTime(2000, 12, 31);
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Contains("A data não pode ser menor do que 01/01/2001.", sessao.Saida.ToString());
    }

    [Fact]
    public void Limpar_filtro_restaura_os_padroes_e_recarrega()
    {
        using var sessao = Abrir(out var registro);
        registro.PlanejamentoSelecionado = "Solo";
        registro.NomeTrabalhoProcurar = "x";
        registro.DataInicial = new DateTime(Ano, 12, 1);
        registro.DataFinal = new DateTime(Ano, 12, 2);
        // Filters combine; the type Solo (plan 3) and the name "x" match nothing.
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Empty(registro.ListaTrabalho);

        Executar(sessao, registro.ComandoLimparFilter);

        // Defaults: 1 January of the previous year, the max date of CoarseSolribexEpochDateTime,
        // and empty planning and name.
        Assert.Equal((new DateTime(Ano - 1, 1, 1), CoarseSolribexEpochDateTime.MaxDate.ToDateTime(), "", ""),
            (registro.DataInicial, registro.DataFinal, registro.PlanejamentoSelecionado, registro.NomeTrabalhoProcurar));
        // Three rows, the Veiculo jobs; the type filter isn't cleared, so Campo D stays out.
        Assert.Equal(3, registro.ListaTrabalho.Count);
    }

    [Fact]
    public void Ordena_por_planejamento_nome_inicio_e_fim()
    {
        using var sessao = Abrir(out var registro);
        var ordens = new List<string[]>();

        // Another column sorts ascending, the same column again descending; a search keeps the order.
        foreach (var coluna in new[] { 1, 2, 3, 4, 4 })
        {
            registro.SortColumn(coluna);
            sessao.Assentar();
            ordens.Add(Nomes(registro));
        }
        // The search must keep the last order, the descending last-access order.
        Executar(sessao, registro.ComandoBuscarTrabalhos);

        Assert.Equal(["Talhão A", "Talhão C", "Talhão B"], ordens[0]);
        Assert.Equal(["Talhão A", "Talhão B", "Talhão C"], ordens[1]);
        Assert.Equal(["Talhão B", "Talhão C", "Talhão A"], ordens[2]);
        Assert.Equal(["Talhão C", "Talhão A", "Talhão B"], ordens[3]);
        Assert.Equal(["Talhão B", "Talhão A", "Talhão C"], ordens[4]);
        Assert.Equal(ordens[4], Nomes(registro));
    }

    [Fact]
    public void Pagina_dez_por_pagina_e_navega()
    {
        // Eleven jobs, T01 to T11, all type 1 and plan 0.
        using var sessao = Abrir(out var registro, [.. Enumerable.Range(1, 11).Select(n => (0, n, $"T{n:00}", D("02-01"), D("02-02"), new[] { 1 }))]);
        (int, bool, bool, int, int) Pagina() => (registro.PaginaAtual, registro.PrimeiraPagina, registro.UltimaPagina, registro.TotalRegistros, registro.ListaTrabalho.Count);

        // With 10 per page, 11 rows make two pages, and the second holds 1 row.
        Assert.Equal((1, true, false, 11, 10), Pagina());
        Executar(sessao, registro.ComandoProximaPagina);
        Assert.Equal((2, false, true, 11, 1), Pagina());
        Executar(sessao, registro.ComandoPaginaAnterior);
        Assert.Equal((1, true, false, 11, 10), Pagina());

        registro.RegistrosPorPagina = 5;
        // The new page size is applied by a search. With 5 per page, the pages hold 5, 5 and 1
        // rows.
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Executar(sessao, registro.ComandoUltimaPagina);
        Assert.Equal((3, false, true, 11, 1), Pagina());
        Executar(sessao, registro.ComandoPrimeiraPagina);
        Assert.Equal((1, true, false, 11, 5), Pagina());

        // "t0" matches T01 to T09 regardless of case, giving 9 rows; T10 and T11 don't match.
        registro.NomeTrabalhoProcurar = "t0";
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Equal((1, true, false, 9, 5), Pagina());
    }

    [Fact]
    public void Abrir_mapa_pede_selecao_abre_o_trabalho_e_ao_voltar_recarrega()
    {
        using var sessao = Abrir(out var registro);
        Executar(sessao, registro.ComandoAbrirMapa);
        Assert.Contains("Nenhum trabalho selecionado.", sessao.Saida.ToString());

        registro.DataInicial = new DateTime(Ano, 1, 2);
        // In the default name order, row 1 is Talhão B.
        registro.SelecionaTrabalho(registro.ListaTrabalho[1]);
        Executar(sessao, registro.ComandoAbrirMapa);

        var mapa = sessao.Tela<ModeloApresentacaoMapaTrabalho>();
        Assert.Equal("Talhão B", mapa.ListaDeTrabalhos.Single().Trabalho.Nome);
        // The map receives the registry's start date, the max date cut to its day, and type 1.
        Assert.Equal((new DateTime(Ano, 1, 2), CoarseSolribexEpochDateTime.MaxDate.ToDateTime().Date, 1),
            (mapa.DataInicial, mapa.DataFinal, mapa.IdentidadeTipoAplicacaoAtual.Valor));

        var antes = registro.ListaTrabalho;
        Executar(sessao, mapa.ComandoVoltar);
        Assert.Same(registro, sessao.Tela<ModeloApresentacaoRegistroTrabalho>());
        // Coming back reloads into a new list with no row checked, and the same registry instance
        // is again on top.
        Assert.NotSame(antes, registro.ListaTrabalho);
        Assert.DoesNotContain(registro.ListaTrabalho, t => t.IsChecked);
    }

    [Fact]
    public void Voltar_tira_a_tela()
    {
        using var sessao = Abrir(out var registro);

        Executar(sessao, registro.ComandoVoltar);

        // The registry was the only screen, so going back leaves the navigation stack empty.
        Assert.Null(sessao.Hospedagem.Navegacao.Top);
    }

    [Fact]
    public void Eventos_do_barramento_recarregam()
    {
        using var sessao = Abrir(out var registro);

        // Talhão A2 has Talhão A's identity (2, 1) and replaces it. Talhão B and C from the first
        // load stay listed.
        sessao.Carregar(Dados((3, 1, "Novo", D("06-01"), D("06-02"), [1]), (2, 1, "Talhão A2", D("03-05"), D("04-12"), [1])));
        Assert.Equal(["Novo", "Talhão A2", "Talhão B", "Talhão C"], Nomes(registro).Order());

        // The client's names change with no event; the server's notification reloads them only while offline.
        sessao.Carregar(Dados().Replace("\"Solo\"", "\"Solo arado\""));
        // With the connection set to false the renamed planning doesn't reach the screen; setting
        // it to true does reload it.
        _ = sessao.Hospedagem.DefinirConexao(false);
        sessao.Assentar();
        Assert.Equal("Solo", registro.Planejamentos[3]);
        _ = sessao.Hospedagem.DefinirConexao(true);
        sessao.Assentar();
        Assert.Equal("Solo arado", registro.Planejamentos[3]);

        // Opened without the client, the screen pages nothing and still reloads on the next job event.
        var semCliente = JsonNode.Parse(Dados())!.AsObject();
        // With no client, the next-page command must do nothing and throw nothing.
        semCliente.Remove("Clientes");
        using var outra = new SessaoDeTeste(semCliente.ToJsonString());
        var vazio = outra.AbrirRegistro<ModeloApresentacaoRegistroTrabalho>();
        Executar(outra, vazio.ComandoProximaPagina);
        // The job load reloads the screen even though it opened with no client.
        outra.Carregar(Dados([.. Padrao, (3, 1, "Novo", D("06-01"), D("06-02"), [1])]));
        Assert.Equal(["Novo", "Talhão A", "Talhão B", "Talhão C"], Nomes(vazio));
    }

    [Fact]
    public void Datas_limitam_criacao_e_ultimo_acesso_com_um_dia_a_mais_no_fim_e_a_data_maxima()
    {
        using var sessao = Abrir(out var registro, (0, 1, "J", D("02-10"), D("03-20"), [1]), (0, 2, "M", D("02-10"), "2136-02-06T12:00:00", [1]));
        string[] Buscar(DateTime inicial, DateTime final)
        {
            (registro.DataInicial, registro.DataFinal) = (inicial, final);
            Executar(sessao, registro.ComandoBuscarTrabalhos);
            return [.. Nomes(registro).Order()];
        }

        // A final bound of 9999-12-31 still lists M, whose last access lies far past this year.
        Assert.Equal(["J", "M"], Buscar(new DateTime(Ano, 2, 10), new DateTime(9999, 12, 31)));
        // A start one day after both creation dates drops both jobs, even with the max final date.
        Assert.Empty(Buscar(new DateTime(Ano, 2, 11), CoarseSolribexEpochDateTime.MaxDate.ToDateTime()));
        // One day is added to the final bound: 20 March becomes 21 March 00:00, which takes in J's
        // last access at noon on 20 March. M's later access falls outside.
        Assert.Equal(["J"], Buscar(new DateTime(Ano, 2, 10), new DateTime(Ano, 3, 20)));
        // 19 March plus a day is 20 March 00:00, which is before J's noon access, so J drops out.
        Assert.Empty(Buscar(new DateTime(Ano, 2, 10), new DateTime(Ano, 3, 19)));
    }

    [Fact]
    public void Planejamento_casa_pela_posicao_na_lista_do_cliente()
    {
        using var sessao = Abrir(out var registro);

        // "Safrinha" is the second name, so it matches plan value 1: Talhão B. Campo D also has
        // plan 1 but lacks type 1.
        registro.PlanejamentoSelecionado = "Safrinha";
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Equal([("Safrinha", "Talhão B")], registro.ListaTrabalho.Select(t => (t.Planejamento, t.NomeTrabalho)));

        // A name that isn't in the client's list matches no plan.
        registro.PlanejamentoSelecionado = "Outro";
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Empty(registro.ListaTrabalho);
    }

    [Fact]
    public void Recarga_mais_curta_traz_a_pagina_para_a_ultima()
    {
        using var sessao = Abrir(out var registro);
        // With one row per page, three rows make three pages.
        registro.RegistrosPorPagina = 1;
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Executar(sessao, registro.ComandoUltimaPagina);
        Assert.Equal(3, registro.PaginaAtual);

        // "lhão" still matches all three rows, so the page stays at 3.
        registro.NomeTrabalhoProcurar = "lhão";
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Equal(3, registro.PaginaAtual);

        // Talhão B's last access on 1 May falls after the bound, leaving two pages. Page 3 no
        // longer exists, so the page falls back to 2, the last page, with one row.
        registro.DataFinal = new DateTime(Ano, 4, 12);
        Executar(sessao, registro.ComandoBuscarTrabalhos);
        Assert.Equal((2, true, 1), (registro.PaginaAtual, registro.UltimaPagina, registro.ListaTrabalho.Count));
    }
}
