/*
 * Drives the work-map screen's actions: a timed replay of each device's recorded telemetry, legend
 * and indicator calculation chosen by the current application type, a fixed legend colour, a
 * timestamped console log, and the model's start, dispose and back steps. OnRunStarting stores the
 * input parameters and application type that CalcularLegendas and CalcularIndicadores later branch
 * on, then fills the lists. The two server notification handlers update isOnline and refill those
 * lists. Several methods switch to the stored synchronizationContext before touching bound
 * collections.
 */
using Solribex.Maquina.Agromapas.ModeloApresentacao.Factory;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Eventos;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;
using TiposAplicacao = Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

public partial class ModeloApresentacaoMapaTrabalho
    : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
{
    public async Task ShowReplay()
    {
        // The loop below appends to DispositivosTrabalhandoPorAplicacao, so it walks a fixed copy
        // taken here rather than the live collection it is growing.
        var dispositivosIniciais = new List<DispositivoTrabalhandoPorAplicacao>(DispositivosTrabalhandoPorAplicacao);

        SessoesDeTrabalho.Clear();

        foreach (var dispositivoTrabalhandoPorAppl in dispositivosIniciais)
        {
            // Each original device gets a fresh copy built from its identity, metadata arrays and
            // work; its telemetry is not passed in here but fed in later, point by point.
            DispositivosTrabalhandoPorAplicacao.Add(
                new DispositivoTrabalhandoPorAplicacao(dispositivoTrabalhandoPorAppl.Identidade,
                    dispositivoTrabalhandoPorAppl.ColecaoMetaSensor.ToArray(),
                    dispositivoTrabalhandoPorAppl.ColecaoMetaAlarme.ToArray(),
                    dispositivoTrabalhandoPorAppl.ColecaoMetaIndicador.ToArray(),
                    dispositivoTrabalhandoPorAppl.TrabalhoPorAplicacao));

            // Count - 1 is the copy just appended. This holds only while nothing else appends to
            // the collection during the awaits further down.
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].Legenda =
                dispositivoTrabalhandoPorAppl.Legenda;

            // Alarm settings are copied one by one because the constructor takes none of them; the
            // alarms themselves are added in one batch, not replayed over time.
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarme.IdentidadeSensor = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarme.IdentidadeSensor;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarme.Legenda = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarme.Legenda;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarme.LegendaValor = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarme.LegendaValor;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarme.Visivel = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarme.Visivel;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarme.AdicionarAlarmes(dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarme.Alarmes);

            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarmeResumido.IdentidadeSensor = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarmeResumido.IdentidadeSensor;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarmeResumido.Legenda = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarmeResumido.Legenda;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarmeResumido.LegendaValor = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarmeResumido.LegendaValor;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarmeResumido.Visivel = dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarmeResumido.Visivel;
            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoApontamentoAlarmeResumido.AdicionarAlarmes(dispositivoTrabalhandoPorAppl.ColecaoApontamentoAlarmeResumido.Alarmes);

            DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoSessaoDeTrabalho.Visivel = dispositivoTrabalhandoPorAppl.ColecaoSessaoDeTrabalho.Visivel;

            // Replay adds the recorded points one at a time: every second the next point is
            // added to the copy. With 3 points the copy holds 1, 2, then 3 items, about 3 s in all.
            foreach (var telemetria in dispositivoTrabalhandoPorAppl.ColecaoTelemetriaContinua.Telemetrias)
            {
                await Task.Delay(1000).WithSync();

                DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoTelemetriaContinua.AdicionarTelemetrias([telemetria]);
                await Threading.ContextSwitcher.SwitchTo(synchronizationContext);
            }

            // Summarized points are replayed only after all continuous points of the same device,
            // also one per second. Devices run one after another: A with 3 and 2 points and B with
            // 4 and 0 take about 9 s in all.
            foreach (var telemetria in dispositivoTrabalhandoPorAppl.ColecaoTelemetriaContinuaResumida.Telemetrias)
            {
                await Task.Delay(1000).WithSync();

                DispositivosTrabalhandoPorAplicacao[DispositivosTrabalhandoPorAplicacao.Count - 1].ColecaoTelemetriaContinuaResumida.AdicionarTelemetrias([telemetria]);
                await Threading.ContextSwitcher.SwitchTo(synchronizationContext);
            }
        }

        // Runs once, after every device copy has been fully replayed.
        await UpdateSectionWorks().WithSync();
    }

    /// <summary>
    /// Raises the change notification synchronously and returns a completed task so callers that
    /// expect a Task can use it.
    /// </summary>
    public Task TriggerPropertyChanged(string propriedade)
    {
        OnPropertyChanged(propriedade);
        return Task.CompletedTask;
    }

    public async Task CalcularLegendas()
    {
        // Application types with no matching branch, such as Silvicultura here, leave this null.
        // The legend list is then neither cleared nor recomputed, and only the default titles
        // below are set.
        FabricaCalculadoraLegendas calculadoraLegendas = null;

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Veiculo)
        {
            calculadoraLegendas = new FabricaCalculadoraLegendasVeiculos();
        }

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Fertil)
        {
            calculadoraLegendas = new FabricaCalculadoraLegendasFertil();
        }

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Colheita ||
            IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.ColheitaFlorestal)
        {
            calculadoraLegendas = new FabricaCalculadoraLegendasColheitaFlorestal();
        }

        // Adds the sensor of the first value for each key, skipping keys with no values and
        // sensors whose Identidade is already listed.
        foreach (var sensorLista in valoresPorSensor)
        {
            var sensor = sensorLista.Value.FirstOrDefault();

            if (sensor != null)
            {
                if (!this.ListaSensores.Any(v => v.Identidade == sensor.Sensor.Identidade))
                {
                    this.ListaSensores.Add(sensor.Sensor);
                }
            }
        }

        // An existing selection is kept; only when none exists is the first listed sensor chosen.
        if (SensorSelecionado is null && ListaSensores.Count > 0)
            SensorSelecionado = ListaSensores[0];

        // Default titles, replaced only when a calculator runs successfully below.
        LegendaTitulo01 = "Km/ha";
        LegendaTitulo02 = "ha";
        LegendaTitulo03 = "%";

        CalcularValoresSensores();

        // The deviation control is shown for ListFix, ListPercent and SameRange legends, whether
        // or not a calculator exists.
        DesvioVisivel = TipoLegendaSelecionada == TypeLegend.ListFix ||
                        TipoLegendaSelecionada == TypeLegend.ListPercent ||
                        TipoLegendaSelecionada == TypeLegend.SameRange;

        if (calculadoraLegendas != null && SensorSelecionado is not null)
        {
            // Cleared before tipoDesvio is parsed, so a non-numeric tipoDesvio leaves the legend
            // list empty with the default titles.
            ListaLegenda.Clear();
            if (int.TryParse(this.tipoDesvio, out var codigoDesvio))
            {
                // Deviation code 1 gives 33.33, 2 gives 5, and any other integer gives 10; for
                // example "2" yields 5 and "7" yields 10.
                double percentual = codigoDesvio == 1 ? 33.33 : codigoDesvio == 2 ? 5 : 10;
                var legendasCalculadas = await calculadoraLegendas.Calcular(SensorSelecionado,
                    valoresPorSensor[SensorSelecionado.Identidade], percentual, TipoLegendaSelecionada).WithSync();
                foreach (var item in legendasCalculadas)
                {
                    // Only the Value of each calculated entry is kept, in the order the result
                    // enumerates.
                    ListaLegenda.Add(item.Value);
                }

                // Titles are read from the calculator after Calcular has finished.
                this.LegendaTitulo01 = calculadoraLegendas.LegendaTitulo01;
                this.LegendaTitulo02 = calculadoraLegendas.LegendaTitulo02;
                this.LegendaTitulo03 = calculadoraLegendas.LegendaTitulo03;
            }
        }
    }

    public async Task CalcularIndicadores()
    {
        // Unlike legends, indicators also have calculators for Silvicultura and Pulverizacao; any
        // other type leaves this null and Indicadores untouched.
        FabricaCalculadoraIndicadores calculadorIndicador = null;

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Veiculo)
        {
            calculadorIndicador = new FabricaCalculadoraIndicadoresVeiculos();
        }

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Fertil)
        {
            calculadorIndicador = new FabricaCalculadoraIndicadoresFertil();
        }

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Silvicultura)
        {
            calculadorIndicador = new FabricaCalculadoraIndicadoresSilvicultura();
        }

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Pulverizacao)
        {
            calculadorIndicador = new FabricaCalculadoraIndicadoresPulverizacao();
        }

        if (IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.ColheitaFlorestal ||
            IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Colheita)
        {
            calculadorIndicador = new FabricaCalculadoraIndicadoresColheitaFlorestal();
        }

        if (calculadorIndicador != null)
        {
            // The calculator receives the current device identity, the selected work sessions and
            // the Indicadores collection.
            await calculadorIndicador.Calcular(informacaoDispositivo.Identidade, sessoesDeTrabalhoSelecionadas,
                Indicadores).WithSync();
        }
    }

    public void SetLegendColor(Solribex.Mathematics.Model.Drawing.Color color)
    {
        // One LegendaFixa instance is kept in currentLegend and assigned to every device's
        // summarized telemetry; the continuous telemetry keeps its own legend.
        currentLegend = new LegendaFixa(color);
        foreach (var dispositivoTrabalhandoPorAppl in DispositivosTrabalhandoPorAplicacao)
        {
            dispositivoTrabalhandoPorAppl.ColecaoTelemetriaContinuaResumida.Legenda = currentLegend;
        }
    }

    public async Task Log(string message)
    {
        // The switch comes first so ConsoleMessages is changed on the stored context; entries read
        // like "[09:30:00] iniciado".
        await Threading.ContextSwitcher.SwitchTo(synchronizationContext);
        ConsoleMessages.Add(DateTime.Now.ToString("[HH:mm:ss]") + " " + message);
    }

    /// <summary>
    ///     Utilizada para finalizar modelo.
    /// </summary>
    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override async Task OnRunStarting(GeradorMapaParametros input)
    {
        // The dates, application type and IsVeiculo and IsFertil flags are all set before
        // PreencheListas runs.
        Parametros = input;
        dataInicial = input.DataInicial;
        dataFinal = input.DataFinal;
        IdentidadeTipoAplicacaoAtual = input.IdentidadeTipoAplicativo;
        IsVeiculo = IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Veiculo;
        IsFertil = IdentidadeTipoAplicacaoAtual == TiposAplicacao.FabricaIdentidadeTipoAplicacao.Fertil;
        await PreencheListas().WithSync();
    }

    protected override void Dispose(bool disposing)
    {
        // The base is disposed first, then the model's own disposable, which may be null.
        base.Dispose(disposing);
        disposable?.Dispose();
    }

    #region [ Private Methods ]

    private void ExecuteChangePerspective()
    {
    }

    /// <summary>
    /// Being async void, its caller does not wait for the page pop to finish.
    /// </summary>
    private async void ExecuteVoltar()
    {
        // Disposed before leaving the page; the null-conditional covers a disposable that was
        // never set.
        disposable?.Dispose();
        await navigationController.PopAsync(this).WithSync();
    }

    #region Notificacoes

    private async Task OnCapturarSincronizacaoInicializada(SincronizacaoInicializada notification,
        CancellationToken cancellationToken)
    {
        // Both handlers move to the stored context first, then act only on messages about the
        // server device and ignore all other devices.
        await Threading.ContextSwitcher.SwitchTo(synchronizationContext);

        if (notification.IdentidadeDispositivo == Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo.Servidor)
        {
            // The connection state is recorded before the lists are refilled.
            isOnline = notification.EstaConectado;
            await PreencheListas().WithSync();
            return;
        }
    }

    private async Task OnCapturarServicosDisponiveisInformado(ServicosDisponiveisInformado notification,
        CancellationToken cancellationToken)
    {
        await Threading.ContextSwitcher.SwitchTo(synchronizationContext);

        // Same handling as the synchronization notification: server status updates isOnline and
        // reloads the lists.
        if (notification.IdentidadeDispositivo == Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo.Servidor)
        {
            isOnline = notification.EstaConectado;
            await PreencheListas().WithSync();
            return;
        }
    }

    #endregion

    #endregion
}
