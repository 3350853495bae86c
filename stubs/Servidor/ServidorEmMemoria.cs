// Stand-in for the maker's server (not available): an in-memory server that answers every bus request of the screens
// from JSON data files, holds a connection state and announces it, and announces the jobs a further file adds or changes.
using System.Text.Json;
using System.Text.Json.Serialization;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Eventos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Eventos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;

namespace Solribex.Servidor;

/// <summary>
/// Answers the screens' requests on the bus from the data it has loaded, synchronously. A get by identity answers the record
/// and the warning 0 (success), or no value and <c>NaoEncontrado</c>; a list answers the records of its key from offset
/// <c>Inicio</c>, at most <c>Quantidade</c> (an empty page past the end). While disconnected, a request sent with
/// <c>Online</c> answers no value and <c>SemConexao</c>. Every answer is a copy, as if it had come over the wire.
/// </summary>
public sealed class ServidorEmMemoria
{
    private static readonly JsonSerializerOptions Opcoes = new()
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
        RespectNullableAnnotations = true,
        RespectRequiredConstructorParameters = true,
    };

    private readonly Bus bus;
    private readonly DadosServidor dados = new();

    /// <summary>Registers a handler on <paramref name="bus"/> for every request of the screens. The server starts connected, with no data.</summary>
    public ServidorEmMemoria(Bus bus)
    {
        this.bus = bus;

        Responder<ObterNumeroSerieDoDispositivo, NumeroSerieDoDispositivo, AvisosDispositivo>(_ =>
            dados.DispositivoLocal?.NumeroSerie is { } numero ? new(numero) : null, AvisosDispositivo.NaoEncontrado);
        Responder<ObterInformacoesDispositivo, InformacoesDispositivo, AvisosDispositivo>(p => Local(p.NumeroSerie.Valor), AvisosDispositivo.NaoEncontrado);
        Responder<ObterClientePorDispositivo, Cliente, AvisosCliente>(p => Local(p.NumeroSerie) is { } local ? Cliente(local.IdentidadeCliente) : null, AvisosCliente.NaoEncontrado);
        Responder<ObterCliente, Cliente, AvisosCliente>(p => Cliente(p.Identidade), AvisosCliente.NaoEncontrado);
        Responder<ObterDispositivo, Dispositivo, AvisosDispositivo>(p => dados.Dispositivos.Find(d => d.Identidade == p.Identidade), AvisosDispositivo.NaoEncontrado);
        Responder<ObterTrabalho, Trabalho, AvisosTrabalho>(p => dados.Trabalhos.Find(t => t.Identidade == p.Identidade), AvisosTrabalho.NaoEncontrado);
        Responder<ObterTrabalhoPorAplicacao, TrabalhoPorAplicacao, AvisosTrabalhoPorAplicacao>(p =>
            dados.TrabalhosPorAplicacao.Find(t => t.Identidade == p.Identidade), AvisosTrabalhoPorAplicacao.NaoEncontrado);
        Responder<ObterSensor, Sensor, AvisosSensor>(p => dados.Sensores.Find(s => s.Identidade == p.Identidade), AvisosSensor.NaoEncontrado);
        Responder<ObterAlarme, Alarme, AvisosAlarme>(p => dados.Alarmes.Find(a => a.Identidade == p.Identidade), AvisosAlarme.NaoEncontrado);

        bus.RegisterRequestHandler<ObterTodosDispositivos, Result<PaginaResultado<Dispositivo>, AvisosDispositivo>>(p =>
            Listar(p.Online, dados.Dispositivos.Where(d => p.IncluirSolicitante || d.Identidade != p.Solicitante), p.Inicio, p.Quantidade, AvisosDispositivo.SemConexao));
        bus.RegisterRequestHandler<ObterTodosTrabalhosPorAplicacao, Result<PaginaResultado<TrabalhoPorAplicacao>, AvisosTrabalhoPorAplicacao>>(p =>
            new(Pagina(dados.TrabalhosPorAplicacao, p.Inicio, p.Quantidade), AvisosTrabalhoPorAplicacao.Nenhum));
        bus.RegisterRequestHandler<ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao, Result<PaginaResultado<SessaoDeTrabalho>, AvisosSessaoDeTrabalho>>(p =>
            Listar(p.Online, dados.SessoesDeTrabalho.Where(s => s.IdentidadeTrabalhoPorAplicacao == p.TrabalhoPorAplicacao), p.Inicio, p.Quantidade, AvisosSessaoDeTrabalho.SemConexao));
        ListarPorSessao<ObterTodasTelemetriasContinuaGeometriaPorSessaoDeTrabalho, TelemetriaContinuaGeometria, AvisosTelemetriaContinua>(
            dados.TelemetriasContinuas, AvisosTelemetriaContinua.SemConexao);
        ListarPorSessao<ObterTodasTelemetriasContinuaResumidaGeometriaPorSessaoDeTrabalho, TelemetriaContinuaResumidaGeometria, AvisosTelemetriaContinuaResumida>(
            dados.TelemetriasContinuasResumidas, AvisosTelemetriaContinuaResumida.SemConexao);
        ListarPorSessao<ObterTodasTelemetriasIntermitentePorSessaoDeTrabalho, TelemetriaIntermitente, AvisosTelemetriaIntermitente>(
            dados.TelemetriasIntermitentes, AvisosTelemetriaIntermitente.SemConexao);
        ListarPorSessao<ObterTodasTelemetriasIntermitenteResumidaPorSessaoDeTrabalho, TelemetriaIntermitenteResumida, AvisosTelemetriaIntermitenteResumida>(
            dados.TelemetriasIntermitentesResumidas, AvisosTelemetriaIntermitenteResumida.SemConexao);
        ListarPorSessao<ObterTodasTelemetriasPontualPorSessaoDeTrabalho, TelemetriaPontual, AvisosTelemetriaPontual>(
            dados.TelemetriasPontuais, AvisosTelemetriaPontual.SemConexao);
        ListarPorSessao<ObterTodasTelemetriasPontualResumidaPorSessaoDeTrabalho, TelemetriaPontualResumida, AvisosTelemetriaPontualResumida>(
            dados.TelemetriasPontuaisResumidas, AvisosTelemetriaPontualResumida.SemConexao);
        ListarPorSessao<ObterTodasApontamentosAlarmePorSessaoDeTrabalho, ApontamentoAlarme, AvisosApontamentoAlarme>(
            dados.ApontamentosAlarme, AvisosApontamentoAlarme.SemConexao);
        ListarPorSessao<ObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho, ApontamentoAlarmeResumido, AvisosApontamentoAlarmeResumido>(
            dados.ApontamentosAlarmeResumidos, AvisosApontamentoAlarmeResumido.SemConexao);
    }

    /// <summary>Whether the server is reachable; requests sent with <c>Online</c> fail while it is not.</summary>
    public bool Conectado { get; private set; } = true;

    /// <summary>
    /// Loads the JSON data file <paramref name="arquivo"/> (format in README) and merges it into the data held (see
    /// <see cref="DadosServidor.Juntar"/>), then publishes <see cref="TrabalhoCadastrado"/> for each job it adds and
    /// <see cref="TrabalhoAlterado"/> for each held job it changes (its record, or a new application type for it).
    /// </summary>
    public async Task CarregarAsync(string arquivo)
    {
        DadosServidor novos = JsonSerializer.Deserialize<DadosServidor>(File.ReadAllBytes(arquivo), Opcoes)
            ?? throw new InvalidDataException($"{arquivo} holds no data.");
        Dictionary<IdentidadeTrabalho, string> anteriores = dados.Trabalhos.ToDictionary(t => t.Identidade, t => JsonSerializer.Serialize(t, Opcoes));
        HashSet<IdentidadeTrabalhoPorAplicacao> tiposAnteriores = [.. dados.TrabalhosPorAplicacao.Select(t => t.Identidade)];
        dados.Juntar(novos);

        IEnumerable<IdentidadeTrabalho> cadastrados = novos.Trabalhos.Select(t => t.Identidade).Where(t => !anteriores.ContainsKey(t));
        IEnumerable<IdentidadeTrabalho> alterados = novos.Trabalhos
            .Where(t => anteriores.TryGetValue(t.Identidade, out string? anterior) && anterior != JsonSerializer.Serialize(t, Opcoes))
            .Select(t => t.Identidade)
            .Concat(novos.TrabalhosPorAplicacao.Select(t => t.Identidade).Where(t => !tiposAnteriores.Contains(t)).Select(t => t.IdentidadeTrabalho).Where(anteriores.ContainsKey));
        foreach (IdentidadeTrabalho trabalho in cadastrados.Distinct().ToArray())
            await bus.Publish(new TrabalhoCadastrado(trabalho));
        foreach (IdentidadeTrabalho trabalho in alterados.Distinct().ToArray())
            await bus.Publish(new TrabalhoAlterado(trabalho));
    }

    /// <summary>
    /// Sets the connection state; a change is published from <see cref="IdentidadeDispositivo.Servidor"/> as
    /// <see cref="ServicosDisponiveisInformado"/>, then <see cref="SincronizacaoInicializada"/>, with the new state.
    /// </summary>
    public async Task DefinirConectadoAsync(bool conectado)
    {
        if (Conectado == conectado)
            return;
        Conectado = conectado;
        await bus.Publish(new ServicosDisponiveisInformado(IdentidadeDispositivo.Servidor, conectado));
        await bus.Publish(new SincronizacaoInicializada(IdentidadeDispositivo.Servidor, conectado));
    }

    private InformacoesDispositivo? Local(string numeroSerie) => dados.DispositivoLocal is { } local && local.NumeroSerie == numeroSerie ? local : null;

    private Cliente? Cliente(IdentidadeCliente identidade) => dados.Clientes.Find(c => c.Identidade == identidade);

    /// <summary>Answers <typeparamref name="TPedido"/> with a copy of what <paramref name="obter"/> finds, or <paramref name="naoEncontrado"/>.</summary>
    private void Responder<TPedido, TValor, TAviso>(Func<TPedido, TValor?> obter, TAviso naoEncontrado)
        where TPedido : IRequest<Result<TValor, TAviso>> where TValor : class where TAviso : struct, Enum =>
        bus.RegisterRequestHandler<TPedido, Result<TValor, TAviso>>(p => obter(p) is { } valor ? new(Copia(valor), default) : new(naoEncontrado));

    /// <summary>Answers <typeparamref name="TPedido"/> with the page of <paramref name="registros"/> of its session.</summary>
    private void ListarPorSessao<TPedido, T, TAviso>(List<T> registros, TAviso semConexao)
        where TPedido : IConsultaPorSessaoDeTrabalho, IRequest<Result<PaginaResultado<T>, TAviso>> where T : RegistroDaSessao where TAviso : struct, Enum =>
        bus.RegisterRequestHandler<TPedido, Result<PaginaResultado<T>, TAviso>>(p =>
            Listar(p.Online, registros.Where(r => r.IdentidadeSessao == p.Sessao), p.Inicio, p.Quantidade, semConexao));

    private Result<PaginaResultado<T>, TAviso> Listar<T, TAviso>(bool online, IEnumerable<T> itens, int inicio, int quantidade, TAviso semConexao)
        where TAviso : struct, Enum =>
        online && !Conectado ? new(semConexao) : new(Pagina(itens, inicio, quantidade), default);

    private static PaginaResultado<T> Pagina<T>(IEnumerable<T> itens, int inicio, int quantidade) => new([.. itens.Skip(inicio).Take(quantidade).Select(Copia)]);

    private static T Copia<T>(T valor) => JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(valor, Opcoes), Opcoes)!;
}
