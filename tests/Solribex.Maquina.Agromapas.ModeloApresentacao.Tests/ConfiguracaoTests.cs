/*
 * Resolves the presentation configuration from the test host's service provider and checks two
 * behaviours. The first is the resource base name chosen from the current culture. The second is
 * the device-information lookup, which reads the local device and then, when a serial number
 * exists, the client key. The helpers load JSON into a session, start the asynchronous call,
 * settle the session's pending work and only then read the result.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The configuration through the host's wiring.</summary>
public class ConfiguracaoTests
{
    private static ModeloApresentacaoConfiguration Configuracao(SessaoDeTeste sessao) =>
        sessao.Hospedagem.Provedor.GetRequiredService<ModeloApresentacaoConfiguration>();

    /// <summary>
    /// CurrentCulture is set after the session is created and before the configuration is resolved,
    /// so the culture in effect at resolution decides the base name. Only the returned string
    /// outlives the disposed session.
    /// </summary>
    private static string Recurso(string cultura)
    {
        using var sessao = new SessaoDeTeste("{}");
        CultureInfo.CurrentCulture = new CultureInfo(cultura);
        return Configuracao(sessao).Resources.BaseName;
    }

    /// <summary>
    /// The call is started first, the session is then settled, and Result is read last. That way
    /// the session runs the call's pending work before the value is read.
    /// </summary>
    private static InformacoesDispositivo? Informacoes(SessaoDeTeste sessao, string json)
    {
        sessao.Carregar(json);
        var tarefa = Configuracao(sessao).InformacoesDispositivo();
        sessao.Assentar();
        return tarefa.Result;
    }

    [Fact]
    public void Configuracao_escolhe_o_recurso_pela_cultura_e_pt_BR_para_cultura_desconhecida()
    {
        Assert.Equal("Solribex.Maquina.ModeloApresentacao.Resources.en-US", Recurso("en-US"));
        Assert.Equal("Solribex.Maquina.ModeloApresentacao.Resources.fr", Recurso("fr"));
        // "fr" has its own resource while "fr-FR" gets pt-BR, so the match is on the whole culture
        // name and does not fall back to the parent language.
        Assert.Equal("Solribex.Maquina.ModeloApresentacao.Resources.pt-BR", Recurso("fr-FR"));
    }

    [Fact]
    public void InformacoesDispositivo_segue_numero_de_serie_informacoes_e_chave_do_cliente_e_para_no_passo_que_falha()
    {
        using var sessao = new SessaoDeTeste("{}");

        // With no DispositivoLocal in the data, the lookup stops at its first step and returns
        // null.
        Assert.Null(Informacoes(sessao, "{}"));

        // Client 7 is not loaded yet, so serial number and identity are filled while ClienteChave
        // stays null.
        var semCliente = Informacoes(sessao, """{"DispositivoLocal":{"Identidade":{"Valor":1},"IdentidadeCliente":{"Valor":7},"NumeroSerie":"S1"}}""");
        Assert.Equal(("S1", 1, null), (semCliente!.NumeroSerie, semCliente.Identidade.Valor, semCliente.ClienteChave));

        // Only clients are loaded here, yet serial S1 still comes back: data loaded earlier stays
        // in the session, and client 7's key now resolves.
        var completo = Informacoes(sessao, """{"Clientes":[{"Identidade":{"Valor":7},"Chave":"chave-7"}]}""");
        Assert.Equal(("S1", "chave-7"), (completo!.NumeroSerie, completo.ClienteChave));

        // A device without a serial number asks nothing about its client.
        var semSerie = Informacoes(sessao, """{"DispositivoLocal":{"Identidade":{"Valor":1},"IdentidadeCliente":{"Valor":7},"NumeroSerie":""}}""");
        Assert.Equal(("", null), (semSerie!.NumeroSerie, semSerie.ClienteChave));
    }
}
