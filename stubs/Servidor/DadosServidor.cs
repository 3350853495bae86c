// Stand-in for the maker's server (not available): the records the in-memory server holds, as its JSON data file gives them.
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;

namespace Solribex.Servidor;

/// <summary>The content of a data file (every part optional), and the server's data once files are merged.</summary>
internal sealed class DadosServidor
{
    /// <summary>The device the application runs on: its serial number, identity and client.</summary>
    public InformacoesDispositivo? DispositivoLocal { get; set; }

    public List<Cliente> Clientes { get; init; } = [];
    public List<Dispositivo> Dispositivos { get; init; } = [];
    public List<Trabalho> Trabalhos { get; init; } = [];
    public List<TrabalhoPorAplicacao> TrabalhosPorAplicacao { get; init; } = [];
    public List<SessaoDeTrabalho> SessoesDeTrabalho { get; init; } = [];
    public List<Sensor> Sensores { get; init; } = [];
    public List<Alarme> Alarmes { get; init; } = [];
    public List<TelemetriaContinuaGeometria> TelemetriasContinuas { get; init; } = [];
    public List<TelemetriaContinuaResumidaGeometria> TelemetriasContinuasResumidas { get; init; } = [];
    public List<TelemetriaIntermitente> TelemetriasIntermitentes { get; init; } = [];
    public List<TelemetriaIntermitenteResumida> TelemetriasIntermitentesResumidas { get; init; } = [];
    public List<TelemetriaPontual> TelemetriasPontuais { get; init; } = [];
    public List<TelemetriaPontualResumida> TelemetriasPontuaisResumidas { get; init; } = [];
    public List<ApontamentoAlarme> ApontamentosAlarme { get; init; } = [];
    public List<ApontamentoAlarmeResumido> ApontamentosAlarmeResumidos { get; init; } = [];

    /// <summary>
    /// Merges <paramref name="novos"/> in: a record whose identity is already held replaces it, others are added; the records
    /// of a session that <paramref name="novos"/> gives (per kind) replace those held for that session; a given local device
    /// replaces the held one.
    /// </summary>
    public void Juntar(DadosServidor novos)
    {
        DispositivoLocal = novos.DispositivoLocal ?? DispositivoLocal;
        Substituir(Clientes, novos.Clientes, c => c.Identidade);
        Substituir(Dispositivos, novos.Dispositivos, d => d.Identidade);
        Substituir(Trabalhos, novos.Trabalhos, t => t.Identidade);
        Substituir(TrabalhosPorAplicacao, novos.TrabalhosPorAplicacao, t => t.Identidade);
        Substituir(SessoesDeTrabalho, novos.SessoesDeTrabalho, s => s.Identidade);
        Substituir(Sensores, novos.Sensores, s => s.Identidade);
        Substituir(Alarmes, novos.Alarmes, a => a.Identidade);
        SubstituirPorSessao(TelemetriasContinuas, novos.TelemetriasContinuas);
        SubstituirPorSessao(TelemetriasContinuasResumidas, novos.TelemetriasContinuasResumidas);
        SubstituirPorSessao(TelemetriasIntermitentes, novos.TelemetriasIntermitentes);
        SubstituirPorSessao(TelemetriasIntermitentesResumidas, novos.TelemetriasIntermitentesResumidas);
        SubstituirPorSessao(TelemetriasPontuais, novos.TelemetriasPontuais);
        SubstituirPorSessao(TelemetriasPontuaisResumidas, novos.TelemetriasPontuaisResumidas);
        SubstituirPorSessao(ApontamentosAlarme, novos.ApontamentosAlarme);
        SubstituirPorSessao(ApontamentosAlarmeResumidos, novos.ApontamentosAlarmeResumidos);
    }

    private static void Substituir<T, TIdentidade>(List<T> atuais, List<T> novos, Func<T, TIdentidade> identidade)
    {
        foreach (T novo in novos)
        {
            int posicao = atuais.FindIndex(atual => EqualityComparer<TIdentidade>.Default.Equals(identidade(atual), identidade(novo)));
            if (posicao >= 0)
                atuais[posicao] = novo;
            else
                atuais.Add(novo);
        }
    }

    private static void SubstituirPorSessao<T>(List<T> atuais, List<T> novos) where T : RegistroDaSessao
    {
        HashSet<IdentidadeSessaoDeTrabalho> sessoes = [.. novos.Select(n => n.IdentidadeSessao)];
        atuais.RemoveAll(atual => sessoes.Contains(atual.IdentidadeSessao));
        atuais.AddRange(novos);
    }
}
