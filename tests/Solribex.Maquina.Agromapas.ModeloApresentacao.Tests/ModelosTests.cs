using System.ComponentModel;
using System.Globalization;
using Avalonia.Media;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.TimeDate;
using Color = Solribex.Mathematics.Model.Drawing.Color;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The configuration (issue 7, L7) through the host's wiring, and the item models (L9).</summary>
public class ModelosTests
{
    private static ModeloApresentacaoConfiguration Configuracao(SessaoDeTeste sessao) =>
        sessao.Hospedagem.Provedor.GetRequiredService<ModeloApresentacaoConfiguration>();

    private static string Recurso(string cultura)
    {
        using var sessao = new SessaoDeTeste("{}");
        CultureInfo.CurrentCulture = new CultureInfo(cultura);
        return Configuracao(sessao).Resources.BaseName;
    }

    private static InformacoesDispositivo? Informacoes(SessaoDeTeste sessao, string json)
    {
        sessao.Carregar(json);
        var tarefa = Configuracao(sessao).InformacoesDispositivo();
        sessao.Assentar();
        return tarefa.Result;
    }

    private static List<string?> Avisos(INotifyPropertyChanged item, Action mudar)
    {
        var nomes = new List<string?>();
        item.PropertyChanged += (_, e) => nomes.Add(e.PropertyName);
        mudar();
        return nomes;
    }

    private static DateTime Data(string texto) => DateTime.Parse(texto, CultureInfo.InvariantCulture);

    private static SessaoDeTrabalho Sessao(string inicio, string fim) => new()
    {
        Identidade = new(new(new IdentidadeDispositivo(2)), CoarseSolribexEpochDateTime.FromDateTime(Data(inicio))),
        IdentidadeTrabalhoPorAplicacao = PorAplicacao(1),
        DataFim = CoarseSolribexEpochDateTime.FromDateTime(Data(fim)),
    };

    private static IdentidadeTrabalho IdTrabalho(int numero) => new(new(new Planejamento(0)), numero);
    private static IdentidadeTrabalhoPorAplicacao PorAplicacao(int numero) => new(IdTrabalho(numero), new IdentidadeTipoAplicacao(1));
    private static Trabalho Trabalho(int numero) => new() { Identidade = IdTrabalho(numero) };
    private static TrabalhoPorAplicacao TrabalhoPorAplicacao(int numero) => new() { Identidade = PorAplicacao(numero) };

    [Fact]
    public void Configuracao_escolhe_o_recurso_pela_cultura_e_pt_BR_para_cultura_desconhecida()
    {
        Assert.Equal("Solribex.Maquina.ModeloApresentacao.Resources.en-US", Recurso("en-US"));
        Assert.Equal("Solribex.Maquina.ModeloApresentacao.Resources.fr", Recurso("fr"));
        Assert.Equal("Solribex.Maquina.ModeloApresentacao.Resources.pt-BR", Recurso("fr-FR"));
    }

    [Fact]
    public void InformacoesDispositivo_segue_numero_de_serie_informacoes_e_chave_do_cliente_e_para_no_passo_que_falha()
    {
        using var sessao = new SessaoDeTeste("{}");

        Assert.Null(Informacoes(sessao, "{}"));

        var semCliente = Informacoes(sessao, """{"DispositivoLocal":{"Identidade":{"Valor":1},"IdentidadeCliente":{"Valor":7},"NumeroSerie":"S1"}}""");
        Assert.Equal(("S1", 1, null), (semCliente!.NumeroSerie, semCliente.Identidade.Valor, semCliente.ClienteChave));

        var completo = Informacoes(sessao, """{"Clientes":[{"Identidade":{"Valor":7},"Chave":"chave-7"}]}""");
        Assert.Equal(("S1", "chave-7"), (completo!.NumeroSerie, completo.ClienteChave));

        // A device without a serial number asks nothing about its client.
        var semSerie = Informacoes(sessao, """{"DispositivoLocal":{"Identidade":{"Valor":1},"IdentidadeCliente":{"Valor":7},"NumeroSerie":""}}""");
        Assert.Equal(("", null), (semSerie!.NumeroSerie, semSerie.ClienteChave));
    }

    [Fact]
    public void Itens_notificam_so_quando_o_valor_muda()
    {
        var sessao = Sessao("2025-03-14T08:30:05", "2025-03-15T17:45:00");
        var corColor = new Color(255, 1, 2, 3);
        var alarme = new AlarmeItem(sessao.Identidade, TiposAlarme.AlarmeContinuo, new IdentidadeAlarme(1), "Alarme", 2, corColor, 1.5f);
        var cor = alarme.Cor;
        Assert.Equal(["IdentidadeSessaoTrabalho", "Identidade", "Quantidade", "Cor", "CorColor", "Valor", "IsChecked", "IsVisible", "isVisible"], Avisos(alarme, () =>
        {
            alarme.IdentidadeSessaoTrabalho = sessao.Identidade with { };
            alarme.IdentidadeSessaoTrabalho = Sessao("2025-03-16T08:00:00", "2025-03-16T09:00:00").Identidade;
            alarme.Identidade = new IdentidadeAlarme(1);
            alarme.Identidade = new IdentidadeAlarme(2);
            alarme.Quantidade = 2;
            alarme.Quantidade = 3;
            alarme.Cor = cor;
            alarme.Cor = new SolidColorBrush(0xFF102030);
            alarme.CorColor = new Color(255, 1, 2, 3);
            alarme.CorColor = new Color(255, 3, 2, 1);
            alarme.Valor = 1.5f;
            alarme.Valor = 2.5f;
            alarme.IsChecked = false;
            alarme.IsChecked = true;
            alarme.IsVisible = true;
            alarme.IsVisible = false;
        }));

        var dispositivo = new DispositivoItem(new Dispositivo { Identidade = new IdentidadeDispositivo(2) }) { Nome = "Trator" };
        Assert.Equal(["IsChecked", "Nome"], Avisos(dispositivo, () =>
        {
            dispositivo.IsChecked = true;
            dispositivo.IsChecked = false;
            dispositivo.Nome = "Trator";
            dispositivo.Nome = "trator";
        }));

        var trabalho = Trabalho(1);
        var porAplicacao = TrabalhoPorAplicacao(1);
        var item = new SessaoDeTrabalhoItem(trabalho, porAplicacao, sessao);
        var alarmes = item.AlarmeItens;
        Assert.Equal(["Trabalho", "AlarmeItens", "TrabalhoPorAplicacao", "SessaoDeTrabalho", "IsVisible", "IsChecked"], Avisos(item, () =>
        {
            item.Trabalho = trabalho;
            item.Trabalho = null;
            item.AlarmeItens = alarmes;
            item.AlarmeItens = [alarme];
            item.TrabalhoPorAplicacao = porAplicacao;
            item.TrabalhoPorAplicacao = TrabalhoPorAplicacao(2);
            item.SessaoDeTrabalho = sessao;
            item.SessaoDeTrabalho = Sessao("2025-03-16T08:00:00", "2025-03-16T09:00:00");
            item.IsVisible = false;
            item.IsVisible = true;
            item.IsChecked = true;
            item.IsChecked = false;
        }));

        var trabalhoItem = new TrabalhoItem(trabalho, porAplicacao);
        Assert.Equal(["Trabalho", "TrabalhoPorAplicacao", "IsChecked"], Avisos(trabalhoItem, () =>
        {
            trabalhoItem.Trabalho = trabalho;
            trabalhoItem.Trabalho = Trabalho(2);
            trabalhoItem.TrabalhoPorAplicacao = porAplicacao;
            trabalhoItem.TrabalhoPorAplicacao = TrabalhoPorAplicacao(2);
            trabalhoItem.IsChecked = false;
            trabalhoItem.IsChecked = true;
        }));
    }

    [Fact]
    public void SessaoDeTrabalhoItem_formata_datas_e_horas_de_inicio_e_fim()
    {
        using var emPtBr = new SessaoDeTeste("{}"); // the host's culture, which the formats' separators follow
        var item = new SessaoDeTrabalhoItem(null, null, Sessao("2025-03-04T08:30:05", "2025-03-15T17:45:00"));

        Assert.Equal(("04/03/2025", "08:30:05", "15/03/2025", "17:45:00"), (item.DataInicio, item.HoraInicio, item.DataFim, item.HoraFim));
    }

    [Fact]
    public void IndicadorItem_mostra_NA_sem_valor()
    {
        Assert.Equal(["N/A", "N/A", "3 ha"], new[] { "", null!, "3 ha" }.Select(v => new IndicadorItem("Área", v).Valor));
    }

    [Fact]
    public void LegendaFixaMapa_cria_o_pincel_na_primeira_cor_e_o_clone_usa_a_cor_atual()
    {
        var legenda = new LegendaFixaMapa("Faixa", 1f, 2f, 30f, 4f, 5, 6f, true, false);
        Assert.Null(legenda.CorLegenda);

        legenda.Cor = new Color(200, 10, 20, 30);
        var pincel = legenda.CorLegenda;
        legenda.Cor = new Color(255, 40, 50, 60);
        Assert.Same(pincel, legenda.CorLegenda);
        Assert.Equal(Avalonia.Media.Color.FromArgb(200, 10, 20, 30), Assert.IsType<SolidColorBrush>(pincel).Color);

        var clone = legenda.Clone();
        Assert.Equal(("Faixa", 1f, 2f, 30f, 4f, 5, 6f, true, false, new Color(255, 40, 50, 60)),
            (clone.Nome, clone.ValorDe, clone.ValorAte, clone.Percentual, clone.Total, clone.Quantidade, clone.TotalFaixa, clone.FirstItem, clone.LastItem, clone.Cor));
        Assert.Equal(Avalonia.Media.Color.FromArgb(255, 40, 50, 60), Assert.IsType<SolidColorBrush>(clone.CorLegenda).Color);
    }

    [Fact]
    public void GeradorMapaParametros_vai_de_1_de_janeiro_do_ano_passado_ate_a_data_maxima_em_veiculo()
    {
        var parametros = new GeradorMapaParametros();

        Assert.Equal((new DateTime(DateTime.Now.Year - 1, 1, 1), new DateTime(2136, 2, 7, 6, 28, 15), 1),
            (parametros.DataInicial, parametros.DataFinal, parametros.IdentidadeTipoAplicativo.Valor));
    }
}
