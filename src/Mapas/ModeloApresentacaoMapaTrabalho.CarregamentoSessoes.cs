/*
 * Loads the map data for the job in Parametros. It resolves the device info and the
 * job-per-application record, then pages through that record's work sessions 100 at a time. For
 * each session it starts eight concurrent fetches for telemetry and alarm records, then marks the
 * session visible and checked if any result is non-empty. PreencheListas toggles EstaProcessando,
 * raises IniciaProcesso, and finishes with UpdateSectionWorks and ComandoChangePerspective.
 * BuscarDispositivos builds ListaDispositivo from the distinct devices across sessions. AddSensor
 * accumulates readings per sensor in valoresPorSensor, which CalcularValoresSensores reads for the
 * selected sensor.
 */
using Avalonia.Platform.Storage;
using System.Diagnostics.CodeAnalysis;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores;
using System.Collections.Concurrent;
using Solribex.Maquina.Mensagens;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;
using Solribex.Mathematics.Model.Dimensions.Area;
using System.Reflection.Metadata;
using Solribex.Dominio.Mensagens;



namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros,
    Void>, IDisposable
{



    private async Task PreencheListas()
    {
        // Runs only when online, not yet loaded and with Parametros set, and only if the last run
        // began more than 30 minutes ago. For example, a run started 10 minutes earlier makes
        // lastProcessTime newer than now minus 30 minutes, so this returns. The log text reports
        // only isOnline, whatever condition caused the return.
        if (!(isOnline && !isCarregado && Parametros != null) || lastProcessTime >= DateTime.Now.AddMinutes(-30))
        {
            await Log($"Tentei passar pelo PreencherListas mas IsOnline é = {isOnline}");
            return;
        }

        // Stamped before any work, so a run that fails later still blocks the next attempt for 30
        // minutes.
        lastProcessTime = DateTime.Now;

        EstaProcessando = true;
        IniciaProcesso?.Invoke(this, EventArgs.Empty);
        // Set before any fetch, so the early returns below do not clear it.
        isCarregado = true;

        // Queried only while the cached value is null; later runs reuse it.
        informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo();

        corAlarmeIndice = 0;
        // Tells an empty first page (the job has no sessions, so the user is told) apart from an
        // empty later page (normal end of paging).
        bool isFirstTime = true;
        if (informacaoDispositivo != null)
        {

            if (Parametros.Trabalho == null)
            {
                await Log("Trabalho é nulo");

                EstaProcessando = false;
                return;
            }

            await bus.Send(new ObterCliente(informacaoDispositivo.Identidade, informacaoDispositivo.IdentidadeCliente));

            var trabalho = Parametros.Trabalho;

            // The job-per-application identity pairs the job's identity with
            // IdentidadeTipoAplicacaoAtual.
            var consultaTrabalhoPorAplicacao = await bus.Send(new ObterTrabalhoPorAplicacao(informacaoDispositivo.Identidade, new IdentidadeTrabalhoPorAplicacao(trabalho.Identidade, IdentidadeTipoAplicacaoAtual)));

            // A failed query and a successful query carrying a non-Nulo warning or a null value
            // both end the load. Each path logs the warning name and clears EstaProcessando.
            if (!consultaTrabalhoPorAplicacao.TryGetValue(out var trabalhoPorAplicacao, out var avisosTrabalhoPorAplicacao))
            {
                await Log("Erro ao obter trabalho por aplicacao: " + Enum.GetName(avisosTrabalhoPorAplicacao));
                EstaProcessando = false;
                return;
            }

            if (avisosTrabalhoPorAplicacao != AvisosTrabalhoPorAplicacao.Nulo || trabalhoPorAplicacao == null)
            {
                await Log("Erro ao obter trabalho por aplicacao: " + Enum.GetName(avisosTrabalhoPorAplicacao));
                EstaProcessando = false;
                   return;
            }

            ListaDeTrabalhos.Add(new TrabalhoItem(trabalho, trabalhoPorAplicacao));

            // Declared outside the page loop, so the five retries are a budget shared by all
            // pages. For example, three failures on page 0 and two on page 2 use it up, and the
            // next failure shows the error dialog.
            int tentativas = 0;

            int currentPage = 0;
            // The query skips currentPage * pageSize items, so page 3 requests items 300 to 399.
            int pageSize = 100;
            colorsElements.Clear();
            while (true)
            {
                var consultaSessoesDeTrabalho = await bus.Send(new ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(informacaoDispositivo.Identidade, trabalhoPorAplicacao.Identidade, currentPage * pageSize, pageSize, isOnline));
              
                // On failure, continue repeats the same page because currentPage is only
                // incremented at the end of a successful pass, after a one-second wait.
                if (!consultaSessoesDeTrabalho.TryGetValue(out var sessoesDeTrabalho, out var avisosSessaoDeTrabalho))
                {
                    await Log("Erro ao obter sessoes de trabalho: " + Enum.GetName(avisosSessaoDeTrabalho));

                    if (tentativas < 5)
                    {
                        await Log("Está Online? " + isOnline.ToString());
                        await Task.Delay(1000);
                        tentativas++;
                        continue;
                    }
                    EstaProcessando = false;
                    await messageDialog.ShowAsync("Não foi possível obter os dados online, tente novamente. Se persistir, contacte o suporte técnico..", "Erro de Conexão.", EventLevel.Error, MessageDialogResult.Ok);

                    return;
                }

                // An empty page is the only normal exit from this loop.
                if (sessoesDeTrabalho.Itens.Length == 0)
                {
                    if (!isFirstTime)
                    {
                        break;
                    }
                    await Log("Não há dados de Sessão de Trabalho");
                    await messageDialog.ShowAsync("Não há dados de Sessão de Trabalho","Não há dados de Sessão de Trabalho",EventLevel.Error,MessageDialogResult.Ok);

                    break; 
                }
                isFirstTime = false;

                // Eight tasks per session are collected, so a full page of 100 sessions waits on
                // 800 fetches at once.
                var tasks = new ConcurrentBag<Task>();

                foreach (var sessaoDeTrabalho in sessoesDeTrabalho.Itens)
                {
                    var sessaoDeTrabalhoItem = new SessaoDeTrabalhoItem(trabalho, trabalhoPorAplicacao, sessaoDeTrabalho);
                    // Each item is subscribed and added to SessoesDeTrabalho before its data is
                    // fetched. Its visibility is set only after the whole page completes.
                    sessaoDeTrabalhoItem.PropertyChanged += SessaoDeTrabalhoItem_PropertyChanged;
                    SessoesDeTrabalho.Add(sessaoDeTrabalhoItem);

                    tasks.Add(BuscarTelemetriasResumida(informacaoDispositivo.Identidade, trabalho, trabalhoPorAplicacao, sessaoDeTrabalho));
                    tasks.Add(BuscarTelemetriasContinua(informacaoDispositivo.Identidade, trabalho, trabalhoPorAplicacao, sessaoDeTrabalho));
                    tasks.Add(BuscarTelemetriasIntermitente(informacaoDispositivo.Identidade, trabalho, trabalhoPorAplicacao, sessaoDeTrabalho));
                    tasks.Add(BuscarTelemetriasIntermitenteResumida(informacaoDispositivo.Identidade, trabalho, trabalhoPorAplicacao, sessaoDeTrabalho));
                    tasks.Add(BuscarTelemetriasPontual(informacaoDispositivo.Identidade, trabalho, trabalhoPorAplicacao, sessaoDeTrabalho));
                    tasks.Add(BuscarTelemetriasPontualResumida(informacaoDispositivo.Identidade, trabalho, trabalhoPorAplicacao, sessaoDeTrabalho));
                    tasks.Add(BuscarApontamentoAlarmesContinuos(informacaoDispositivo.Identidade, trabalho, sessaoDeTrabalho));
                    tasks.Add(BuscarApontamentoAlarmesResumidos(informacaoDispositivo.Identidade, trabalho, sessaoDeTrabalho));
                    
                }

                // After every fetch on the page has finished, each session's results are read from
                // dictionaries keyed by the session's identity.
                await Task.WhenAll(tasks);
                // Iterates the whole SessoesDeTrabalho collection, so sessions from earlier pages
                // are evaluated again on each page.
                foreach (var itemSessao in SessoesDeTrabalho)
                {

                    var identidadeSessaoTrabalho = itemSessao.SessaoDeTrabalho.Identidade;


                    telemetriasContinuas.TryGetValue(identidadeSessaoTrabalho, out var telemetriaContinua);

                    telemetriasResumidas.TryGetValue(identidadeSessaoTrabalho, out var telemetriaContinuaResumida);


                    telemetriasIntermitente.TryGetValue(identidadeSessaoTrabalho, out var telemetriaIntermitente);

                    telemetriasIntermitenteResumida.TryGetValue(identidadeSessaoTrabalho, out var telemetriaIntermitenteResumida);


                    telemetriasPontual.TryGetValue(identidadeSessaoTrabalho, out var telemetriaPontual);


                    telemetriasPontualResumida.TryGetValue(identidadeSessaoTrabalho, out var telemetriaPontualResumida);


                    alarmesContinuo.TryGetValue(identidadeSessaoTrabalho, out var apontamentoAlarmeContinua);


                    alarmesResumidos.TryGetValue(identidadeSessaoTrabalho, out var apontamentoAlarmeResumido);


                    // A missing key or a null value becomes an empty array, so the Any checks
                    // below never see null.
                    telemetriaContinua ??= Array.Empty<TelemetriaContinuaGeometria>();
                    telemetriaContinuaResumida ??= Array.Empty<TelemetriaContinuaResumidaGeometria>();
                    telemetriaIntermitente ??= Array.Empty<TelemetriaIntermitente>();
                    telemetriaIntermitenteResumida ??= Array.Empty<TelemetriaIntermitenteResumida>();
                    telemetriaPontual ??= Array.Empty<TelemetriaPontual>();
                    telemetriaPontualResumida ??= Array.Empty<TelemetriaPontualResumida>();
                    apontamentoAlarmeContinua ??= Array.Empty<ApontamentoAlarme>();
                    apontamentoAlarmeResumido ??= Array.Empty<ApontamentoAlarmeResumido>();

                    // A session is visible when at least one of its eight collections has an
                    // element. A session with no data at all stays hidden.
                    itemSessao.IsVisible = telemetriaContinua.Any() ||
                                           telemetriaContinuaResumida.Any() ||
                                           telemetriaIntermitente.Any() ||
                                           telemetriaIntermitenteResumida.Any() ||
                                           telemetriaPontual.Any() ||
                                           telemetriaPontualResumida.Any() ||
                                           apontamentoAlarmeContinua.Any() ||
                                           apontamentoAlarmeResumido.Any();
                    
                    // Checked starts equal to visible, so sessions with no data begin unchecked.
                    itemSessao.IsChecked = itemSessao.IsVisible;
                }
                currentPage++;
            }

            // Reached only after paging ends through an empty page. Error returns inside the loop
            // skip it.
            await UpdateSectionWorks();

        }
        else
        {
            // Without device info nothing is loaded, but execution still falls through to clear
            // EstaProcessando and run ComandoChangePerspective.
            await Log($"informacaoDispositivo is {informacaoDispositivo}");
        }

 
        EstaProcessando = false;
        // Executed with a null parameter, and only when the command is set.
        ComandoChangePerspective?.Execute(null);
    }

    /// <summary>
    /// Returns without doing anything when there is no selected sensor, the selected sensor has no
    /// identity, or valoresPorSensor is null.
    /// </summary>
    private void CalcularValoresSensores()
    {

        if (SensorSelecionado is null)
        {
            return;
        }
        if (SensorSelecionado.Identidade == null)
        {
            return;
        }



        if (valoresPorSensor is null)
        {
            return;
        }
        // Finds the entry whose key equals the selected sensor's identity and copies its readings
        // to a list. Min and max are then taken over Valor.Valor of those readings.
        var valoresSensorSelecionado = valoresPorSensor.FirstOrDefault(s => s.Key == SensorSelecionado.Identidade).Value.ToList();

        var valorMinimo = valoresSensorSelecionado.Min(s => s.Valor.Valor);
        var valorMaximo = valoresSensorSelecionado.Max(s => s.Valor.Valor);

    }

    /// <summary>
    /// Declared async void, so the caller continues before any device is added and cannot await
    /// completion. It reads the informacaoDispositivo field, which PreencheListas sets.
    /// </summary>
    private async void BuscarDispositivos(List<SessaoDeTrabalho> sessoesDeTrabalho)
    {

        // Several sessions run by the same device produce a single request for that device.
        var identidades = sessoesDeTrabalho.Select(s => s.Identidade.IdentidadeDispositivoAplicando.IdentidadeDispositivo).Distinct();

        foreach (var identidade in identidades)
        {
            // Devices are requested one at a time, in the order Distinct yields them.
            var consultaDispositivo = await bus.Send(new ObterDispositivo(informacaoDispositivo.Identidade, identidade));
            if (consultaDispositivo.TryGetValue(out var dispositivo, out var avisosDispositivo))
            {
                // Only a Nulo warning counts as success. Any other warning, and a failed query,
                // log the same message and skip that device.
                if (avisosDispositivo == AvisosDispositivo.Nulo)
                {
                    // Nome is copied from the device at creation. The item is subscribed before
                    // being added to ListaDispositivo.
                    var dispositivoItem = new DispositivoItem(dispositivo) { Nome = dispositivo.Nome };

                    dispositivoItem.PropertyChanged += DispositivoItem_PropertyChanged;
                    ListaDispositivo.Add(dispositivoItem);
                }
                else
                {
                    await Log("Não foi possivel obter dispositivo da sessão de trabalho");
                }
            }
            else
            {
                await Log("Não foi possivel obter dispositivo da sessão de trabalho");
            }
        }
    }

    /// <summary>
    /// valoresPorSensor must already exist, since it is read and written here without a null check.
    /// Readings that are null, or whose sensor query fails or returns a non-Nulo warning, are
    /// skipped without logging.
    /// </summary>
    private async Task AddSensor(IdentidadeDispositivo identidade, IEnumerable<ValorSensor> valoresSensor,
        Hectare hectareTotal)
    {
        foreach (var dadosSensor in valoresSensor)
        {

            if (dadosSensor is not null)
            {
                // One sensor request is made per reading, even when several readings share a
                // sensor.
                var obterSensorResultado = await bus.Send(new ObterSensor(identidade, dadosSensor.IdentidadeSensor));

                if (obterSensorResultado.TryGetValue(out var sensor, out var avisosSensor))
                {

                    if (avisosSensor == AvisosSensor.Nulo)
                    {
                        // An existing non-null list is copied, extended and stored back under the
                        // same key. For example, a sensor holding two readings ends up with three.
                        // A stored null value falls through to Add.
                        if (valoresPorSensor.TryGetValue(sensor.Identidade, out var sensorValores) &&
                            sensorValores is not null)
                        {
                            var lista = sensorValores.ToList();
                            lista.Add(new SensorValores(sensor.Identidade, sensor, dadosSensor, hectareTotal));

                            valoresPorSensor[sensor.Identidade] = lista;
                        }
                        else
                        {
                            // The first reading for a sensor creates a list with capacity 1
                            // holding that reading and the hectare total passed in.
                            valoresPorSensor.Add(sensor.Identidade, new List<SensorValores>(1)
                            {
                                new SensorValores(sensor.Identidade, sensor, dadosSensor, hectareTotal)
                            });
                        }
                    }
                }
            }
        }
    }
}
