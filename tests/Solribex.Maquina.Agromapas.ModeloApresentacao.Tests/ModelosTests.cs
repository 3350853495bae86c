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

/// <summary>The configuration (L7) through the host's wiring, and the item models (L9).</summary>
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
}
