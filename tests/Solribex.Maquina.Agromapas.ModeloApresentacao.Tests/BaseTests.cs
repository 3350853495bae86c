/*
 * Checks small pieces of the presentation layer: how a duration is written, how the pager clamps
 * pages and resets on a new page size, texts read from resources, and which services the container
 * shares or builds anew.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Servicos;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

public class BaseTests
{
    [Fact]
    public void SecondsToString_formata_horas_minutos_segundos_e_NA_sem_valor()
    {
        // 3725.9 s is 3600 + 120 + 5.9, and the text shows 5s, so the fraction is cut, not
        // rounded.
        Assert.Equal("1h:2m:5s", Conversores.SecondsToString(new Second(3725.9f)));
        Assert.Equal("N/A", Conversores.SecondsToString(null));
    }

    [Fact]
    public void Paginacao_da_a_pagina_pedida_limitada_ao_intervalo()
    {
        // 11 items at 5 per page make three pages: 1–5, 6–10 and 11 alone.
        var paginacao = new ServicoPaginacao<int>(Enumerable.Range(1, 11), 5);

        paginacao.DefinePaginaCorrente(3);
        Assert.Equal([11], paginacao.ListaPaginaAtual);
        Assert.True(paginacao.UltimaPagina);

        // Pages out of range are clamped, 9 to the last page 3 and −1 to the first.
        paginacao.DefinePaginaCorrente(9);
        Assert.Equal(3, paginacao.PaginaAtual);
        paginacao.DefinePaginaCorrente(-1);
        Assert.Equal(1, paginacao.PaginaAtual);
        Assert.True(paginacao.PrimeiraPagina);
        Assert.Equal([1, 2, 3, 4, 5], paginacao.ListaPaginaAtual);

        // A new page size goes back to the first page, with its flags.
        paginacao.DefinePaginaCorrente(3);
        paginacao.DefineItensPorPagina(4);
        // At 4 per page the 11 items still make three pages, so page 1 is first but not last.
        Assert.Equal((1, true, false), (paginacao.PaginaAtual, paginacao.PrimeiraPagina, paginacao.UltimaPagina));
    }

    [Fact]
    public void Paginacao_com_tamanho_nao_positivo_usa_cinco_por_pagina()
    {
        // A size of 0 falls back to 5, so 11 items again make three pages.
        var paginacao = new ServicoPaginacao<int>(Enumerable.Range(1, 11), 0);

        Assert.Equal(5, paginacao.ItensPorPagina);
        Assert.Equal(3, paginacao.TotalPaginas);
    }

    [Fact]
    public void Strings_le_o_texto_do_recurso()
    {
        Assert.Equal("Área Trabalhada", Strings.AreaTrabalhada);
        Assert.Equal("Tipo aplicação", Strings.TipoAplicacao);
    }

    [Fact]
    public void Container_da_uma_configuracao_e_uma_tela_nova_por_resolucao()
    {
        using var sessao = new SessaoDeTeste("{}");
        var provedor = sessao.Hospedagem.Provedor;

        // The same instance twice means one configuration is shared; NotSame means each screen
        // model is built fresh on every resolution.
        Assert.Same(provedor.GetRequiredService<ModeloApresentacaoConfiguration>(), provedor.GetRequiredService<ModeloApresentacaoConfiguration>());
        Assert.NotSame(provedor.GetRequiredService<ModeloApresentacaoRegistroTrabalho>(), provedor.GetRequiredService<ModeloApresentacaoRegistroTrabalho>());
        Assert.NotSame(provedor.GetRequiredService<ModeloApresentacaoMapaTrabalho>(), provedor.GetRequiredService<ModeloApresentacaoMapaTrabalho>());
    }
}
