/*
 * Rebuilds the map's per-device drawing data from telemetry and alarm records held per work
 * session in eight dictionaries keyed by session identity. UpdateSectionWorks runs only while
 * EstaProcessando is set and moves onto synchronizationContext. It then recomputes legends,
 * decides each session's visibility from the dataInicial to dataFinal range and from whether the
 * session has any records, and refreshes the device list while keeping each device's check state.
 * For every visible session it adds each telemetry kind, and each checked alarm, to a
 * DispositivoTrabalhandoPorAplicacao entry found or created by the applying device identity, with
 * dimmed colours for unchecked sessions. Alarms not yet in ListaAlarmes are fetched over the bus,
 * registered with a colour and a fractional value, and stamped onto their points. A warning from
 * any add logs and ends the update early; otherwise indicators are recalculated and
 * FinalizouProcesso is raised.
 */
using System.Drawing;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Color = Solribex.Mathematics.Model.Drawing.Color;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes;
using Solribex.Maquina.Mensagens.ModuloOperacao;
using System.Globalization;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Threading;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas
{
    public partial class ModeloApresentacaoMapaTrabalho
    {
        public async Task UpdateSectionWorks()
        {
            // Nothing is rebuilt unless EstaProcessando is set, and in that case FinalizouProcesso
            // is not raised either.
            if (!EstaProcessando) return;

            // Every later step, including the clears and the awaited helpers, continues on
            // synchronizationContext, so the shared collections below are changed on that context.
            await ContextSwitcher.SwitchTo(synchronizationContext);

            // The per-device drawing data is rebuilt from scratch on each call; every entry is
            // found in or added to this list during the session loop below.
            DispositivosTrabalhandoPorAplicacao.Clear();

            // Awaited to completion before any legend is read below.
            await CalcularLegendas().WithSync();

            // Refilled in the session loop with each session that is both visible and checked.
            sessoesDeTrabalhoSelecionadas.Clear();

            // Point size given to every alarm legend built below.
            int tamanhoDoPontoDoAlarme = 5;

            // Resets each legend alarm's total, which the session loop rebuilds by adding each
            // session's count. It also pushes the legend's check state down to every session item
            // with the same identity, so unchecking an alarm in the legend keeps it out of every
            // session's device data below.
            foreach (AlarmeItem item in ListaAlarmes)
            {
                // Example: an alarm counted 3 in one visible session and 4 in another ends the
                // call at 7, not at the previous total plus 7.
                item.Quantidade = 0;

                foreach (var sessaoTrabalho in SessoesDeTrabalho)
                {
                    foreach (var itemAlarme in sessaoTrabalho.AlarmeItens)
                    {
                        if (itemAlarme.Identidade == item.Identidade)
                        {
                            itemAlarme.IsChecked = item.IsChecked;
                        }
                    }
                }
            }

            // Sessions outside the range are unchecked and hidden. The dates are strings parsed
            // with the current culture, so they must be written in that culture's format;
            // otherwise DateTime.Parse throws FormatException. A session ending exactly at
            // dataFinal is in range and keeps its state.
            foreach (SessaoDeTrabalhoItem itemSessao in SessoesDeTrabalho.Where(s =>
                         DateTime.Parse(s.DataInicio, CultureInfo.CurrentCulture) < dataInicial ||
                         DateTime.Parse(s.DataFim, CultureInfo.CurrentCulture) > dataFinal))
            {
                itemSessao.IsChecked = false;
                itemSessao.IsVisible = false;
            }

            // Collects the sessions that end up visible; only these are passed on to
            // BuscarDispositivos.
            List<SessaoDeTrabalho> sessoesVisiveis = new();

            // This filter is the inclusive complement of the one above, so each session falls into
            // exactly one of the two loops.
            foreach (SessaoDeTrabalhoItem itemSessao in SessoesDeTrabalho.Where(s =>
                         DateTime.Parse(s.DataInicio, CultureInfo.CurrentCulture) >= dataInicial &&
                         DateTime.Parse(s.DataFim, CultureInfo.CurrentCulture) <= dataFinal))
            {
                IdentidadeSessaoDeTrabalho identidadeSessao = itemSessao.SessaoDeTrabalho.Identidade;

                // A session missing from a dictionary has no records of that kind; TryGetValue
                // leaves the variable null, and the lines below turn that into an empty collection
                // so the Any checks need no null tests.
                telemetriasContinuas.TryGetValue(identidadeSessao, out var telemetriaContinua);
                telemetriasResumidas.TryGetValue(identidadeSessao, out var telemetriaContinuaResumida);
                telemetriasIntermitente.TryGetValue(identidadeSessao, out var telemetriaIntermitente);
                telemetriasIntermitenteResumida.TryGetValue(identidadeSessao, out var telemetriaIntermitenteResumida);
                telemetriasPontual.TryGetValue(identidadeSessao, out var telemetriaPontual);
                telemetriasPontualResumida.TryGetValue(identidadeSessao, out var telemetriaPontualResumida);
                alarmesContinuo.TryGetValue(identidadeSessao, out var apontamentoAlarmeContinua);
                alarmesResumidos.TryGetValue(identidadeSessao, out var apontamentoAlarmeResumido);

                telemetriaContinua ??= [];
                telemetriaContinuaResumida ??= [];
                telemetriaIntermitente ??= [];
                telemetriaIntermitenteResumida ??= [];
                telemetriaPontual ??= [];
                telemetriaPontualResumida ??= [];
                apontamentoAlarmeContinua ??= [];
                apontamentoAlarmeResumido ??= [];

                // A hidden session that has any telemetry or alarm record is shown and checked
                // again. A session already visible keeps its current check state, and one with no
                // records stays hidden. Example: a session hidden by an earlier, narrower range
                // comes back checked once the range covers it, if it has records.
                if (!itemSessao.IsVisible &&
                    (
                        telemetriaContinua.Any() ||
                        telemetriaContinuaResumida.Any() ||
                        telemetriaIntermitente.Any() ||
                        telemetriaIntermitenteResumida.Any() ||
                        telemetriaPontual.Any() ||
                        telemetriaPontualResumida.Any() ||
                        apontamentoAlarmeContinua.Any() ||
                        apontamentoAlarmeResumido.Any()))
                {
                    itemSessao.IsChecked = true;
                    itemSessao.IsVisible = true;
                }

                // An already visible session is included even when it has no records.
                if (itemSessao.IsVisible)
                    sessoesVisiveis.Add(itemSessao.SessaoDeTrabalho);
            }

            // Snapshot of the current devices taken before the list is cleared, so their check
            // states can be copied onto the rebuilt entries below.
            List<DispositivoItem> dispositivosCorrentes = [.. ListaDispositivo];

            ListaDispositivo.Clear();

            // BuscarDispositivos receives a separate list holding the same visible sessions, not
            // sessoesVisiveis itself.
            List<SessaoDeTrabalho> sessoesParaBuscarDispositivos = new List<SessaoDeTrabalho>(sessoesVisiveis.Count);

            sessoesParaBuscarDispositivos.AddRange(sessoesVisiveis);

            BuscarDispositivos(sessoesParaBuscarDispositivos);

            // Rebuilt entries are matched to the snapshot by device identity. A device found only
            // in the new list keeps the check state it was given when added, and a device no
            // longer listed is dropped.
            foreach (DispositivoItem disp in ListaDispositivo)
            {
                DispositivoItem? dispositivo = dispositivosCorrentes.Where(d => d.Dispositivo.Identidade == disp.Dispositivo.Identidade).FirstOrDefault();
                if (dispositivo != null)
                {
                    disp.IsChecked = dispositivo.IsChecked;
                }
            }

            // Identity of the visible session being processed; it keys every dictionary lookup
            // below and is stored on each alarm item and legend entry created for the session.
            IdentidadeSessaoDeTrabalho? identidadeSessaoTrabalho = null;

            // Value stamped onto the points of each alarm newly registered in ListaAlarmes. It
            // goes up by one per new alarm, after those already listed: the first gets 0.5, the
            // second 1.5, the third 2.5. Alarms already in the list keep the value they got when
            // first registered.
            float valorAlarme = ListaAlarmes.Count + 0.5f;

            // Scratch colours reused by each telemetry kind when ListaLegenda is empty; they start
            // as fully transparent black.
            Color corObtida = new(0, 0, 0, 0);
            Color corReal = new(0, 0, 0, 0);

            // Sessions are walked by index, and SessoesDeTrabalho[i] is reread throughout,
            // including after its AlarmeItens property is replaced with a new list in the alarm
            // discovery steps.
            for (int i = 0; i < SessoesDeTrabalho.Count; i++)
            {
                // For an unchecked session, each alarm that no other session lists is hidden in
                // the legend; an alarm shared with another session keeps its legend visibility
                // here.
                if (!SessoesDeTrabalho[i].IsChecked)
                {
                    foreach (var alarmItem in SessoesDeTrabalho[i].AlarmeItens)
                    {
                        if (!SessoesDeTrabalho.Any(st => st.SessaoDeTrabalho.Identidade != SessoesDeTrabalho[i].SessaoDeTrabalho.Identidade && st.AlarmeItens.Any(ai => ai.Identidade == alarmItem.Identidade)))
                        {
                            var alarmLegendaItem = ListaAlarmes.Where(a => a.Identidade == alarmItem.Identidade).FirstOrDefault();
                            if (alarmLegendaItem != null)
                                alarmLegendaItem.IsVisible = false;
                        }
                    }
                }

                // Starting legend for the session, a fixed colour taken from the first entry of
                // the point telemetry legend. Below it is replaced either by the dimmed copy of
                // ListaLegenda or by each kind's own colour.
                LegendWithPaintAndRanges legendaCor = new LegendaFixa(legendTelemetriaPontual.GetColor(0), new(2, legendTelemetriaPontual.GetColor(0)));
                IList<LegendaFixaMapa> legendaCorAlternavel = [];
                // Hidden sessions contribute nothing to the device data, the selected list or the
                // legend totals; only the alarm hiding above applies to them.
                if (SessoesDeTrabalho[i].IsVisible)
                {
                    if (ListaLegenda.Any())
                    {
                        // Works on clones of the ListaLegenda entries, and the colours below are
                        // set on those clones.
                        foreach (var legenda in ListaLegenda)
                        {
                            legendaCorAlternavel.Add(legenda.Clone());
                        }
                        foreach (var legendaFixa in legendaCorAlternavel)
                        {
                            // Checked sessions keep each entry's colour at full alpha 255;
                            // unchecked ones become grey 125,125,125 at alpha 90. Example: an
                            // entry coloured (alpha 200, 0, 128, 0) becomes (255, 0, 128, 0) when
                            // checked and (90, 125, 125, 125) when not.
                            legendaFixa.Cor = new(SessoesDeTrabalho[i].IsChecked ? 255 : 90, SessoesDeTrabalho[i].IsChecked ? legendaFixa.Cor.Red : 125,
                                SessoesDeTrabalho[i].IsChecked ? legendaFixa.Cor.Green : 125, SessoesDeTrabalho[i].IsChecked ? legendaFixa.Cor.Blue : 125);
                        }
                        // When ListaLegenda has entries, this one legend object is assigned to
                        // every telemetry kind of the session below.
                        legendaCor = new LegendaCustomStrategyMapa(legendaCorAlternavel, 2, legendaCorAlternavel.Count, true);
                    }

                    // Leaves identidadeSessaoTrabalho equal to this session's identity before any
                    // lookup below.
                    if (identidadeSessaoTrabalho == null || identidadeSessaoTrabalho != SessoesDeTrabalho[i].SessaoDeTrabalho.Identidade)
                    {
                        identidadeSessaoTrabalho = SessoesDeTrabalho[i].SessaoDeTrabalho.Identidade;
                    }

                    // Shows in the legend each alarm this session lists. For a visible but
                    // unchecked session this undoes the hiding done above, so a session's own
                    // alarms stay hidden only when it is both unchecked and not visible.
                    foreach (var alarmItem in SessoesDeTrabalho[i].AlarmeItens)
                    {
                        if (SessoesDeTrabalho.Any(st => st.SessaoDeTrabalho.Identidade == SessoesDeTrabalho[i].SessaoDeTrabalho.Identidade))
                        {
                            var alarmLegendaItem = ListaAlarmes.Where(a => a.Identidade == alarmItem.Identidade).FirstOrDefault();
                            if (alarmLegendaItem != null)
                                alarmLegendaItem.IsVisible = true;
                        }
                    }

                    if (SessoesDeTrabalho[i].IsChecked)
                        sessoesDeTrabalhoSelecionadas.Add(SessoesDeTrabalho[i].SessaoDeTrabalho);

                    // Each of the six telemetry blocks follows one pattern: take the session's
                    // records of that kind, find the device entry by the first record's applying
                    // device or create it, add the records, set the legend and sensor, then list
                    // the entry if it is new. Several sessions and kinds can land in one entry.
                    telemetriasContinuas.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<TelemetriaContinuaGeometria>? telemetriaContinua);

                    // The records are used when no sensor is selected, or when at least one
                    // section of one record carries a value for the selected sensor; otherwise
                    // this kind is skipped for the session. Example: with sensor S selected, 100
                    // records of which only one has a value for S are all added.
                    if (telemetriaContinua is not null && (SensorSelecionado is null? true : telemetriaContinua.Any(t => t.Secoes.Any(s => s.ColecaoValorSensor.Any(vs => vs.IdentidadeSensor == SensorSelecionado.Identidade)))))
                    {
                        // Only the first record's applying device is read, so all records of one
                        // kind for a session go to a single device entry.
                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == telemetriaContinua.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                        // A new entry starts with empty collections and this session's
                        // TrabalhoPorAplicacao; an entry found by identity keeps the
                        // TrabalhoPorAplicacao of the session that created it.
                        dispositivoTrabalhandoPorAplicacao ??= new(telemetriaContinua.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                        // The returned warning is checked only after the legend and sensor have
                        // been assigned.
                        AvisosTelemetriaContinua av = dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaContinua.AdicionarTelemetrias(telemetriaContinua);

                        // Only when ListaLegenda is empty does each telemetry kind get its own
                        // fixed colour, at its own alpha for a checked session and 90 less for an
                        // unchecked one. Otherwise the session's dimmed legend built above is used
                        // for every kind.
                        if (!ListaLegenda.Any())
                        {
                            corObtida = legendTelemetriaContinua.GetColor(0);
                            // Example: a legend colour with alpha 200 stays at 200 for a checked
                            // session and drops to 110 for an unchecked one; red, green and blue
                            // are unchanged.
                            corReal = new Color(corObtida.Alpha - (SessoesDeTrabalho[i].IsChecked ? 0 : 90), corObtida.Red, corObtida.Green, corObtida.Blue);
                            legendaCor = new LegendaFixa(corReal, new(2, corReal));
                        }

                        // When several sessions feed the same device entry, the last session
                        // processed sets this collection's legend.
                        dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaContinua.Legenda = legendaCor;

                        // With no sensor selected, the collection's sensor identity is left
                        // unchanged.
                        if (SensorSelecionado is not null)
                        {
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaContinua.IdentidadeSensor = SensorSelecionado.Identidade;
                        }

                        // Any warning other than Nenhum logs the work name and ends the whole
                        // update. Later sessions are not processed, the alarm shapes are not
                        // cleared, indicators are not recalculated and FinalizouProcesso is not
                        // raised; an entry created in this block is not added to
                        // DispositivosTrabalhandoPorAplicacao.
                        if (av != AvisosTelemetriaContinua.Nenhum)
                        {
                            await Log("Não foi possivel adicionar telemetriasResumidas Continua ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                            return;
                        }

                        // Contains stops an entry found by the lookup above from being added a
                        // second time.
                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                        {
                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                        }
                    }

                    // Summarised continuous telemetry takes the same path, with the sensor test
                    // run against each record's MediaSensoresSecao instead of section values.
                    telemetriasResumidas.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<TelemetriaContinuaResumidaGeometria>? telemetriaContinuaResumida);

                    if (telemetriaContinuaResumida is not null && (SensorSelecionado is null ? true : telemetriaContinuaResumida.Any(t => t.MediaSensoresSecao.Any(vs => vs.IdentidadeSensor == SensorSelecionado.Identidade))))
                    {
                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == telemetriaContinuaResumida.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                        dispositivoTrabalhandoPorAplicacao ??= new(telemetriaContinuaResumida.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                        Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.AvisosTelemetriaContinuaResumida av =
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaContinuaResumida.AdicionarTelemetrias(telemetriaContinuaResumida);

                        // Each kind reads its own legend field, so when ListaLegenda is empty the
                        // summarised records get a colour separate from the continuous ones.
                        if (!ListaLegenda.Any())
                        {
                            corObtida = legendTelemetriaContinuaResumida.GetColor(0);
                            corReal = new Color(corObtida.Alpha - (SessoesDeTrabalho[i].IsChecked ? 0 : 90), corObtida.Red, corObtida.Green, corObtida.Blue);
                            legendaCor = new LegendaFixa(corReal, new(2, corReal));
                        }

                        dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaContinuaResumida.Legenda = legendaCor;

                        if (SensorSelecionado is not null)
                        {
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaContinuaResumida.IdentidadeSensor = SensorSelecionado.Identidade;
                        }

                        // Same early exit as above: a warning here stops the update with only the
                        // device entries gathered so far.
                        if (av != AvisosTelemetriaContinuaResumida.Nenhum)
                        {
                            await Log("Não foi possivel adicionar telemetriasResumidas ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                            return;
                        }

                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                        {
                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                        }
                    }

                    // Intermittent records are matched to the sensor directly through each
                    // record's ColecaoValorSensor, with no section level.
                    telemetriasIntermitente.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<TelemetriaIntermitente>? telemetriaIntermitente);

                    if (telemetriaIntermitente is not null && (SensorSelecionado is null ? true : telemetriaIntermitente.Any(t => t.ColecaoValorSensor.Any(vs => vs.IdentidadeSensor == SensorSelecionado.Identidade))))
                    {
                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == telemetriaIntermitente.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                        dispositivoTrabalhandoPorAplicacao ??= new(telemetriaIntermitente.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                        AvisosTelemetriaIntermitente av = dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaIntermitente.AdicionarTelemetrias(telemetriaIntermitente);

                        if (!ListaLegenda.Any())
                        {
                            corObtida = legendTelemetriaIntermitente.GetColor(0);
                            corReal = new Color(corObtida.Alpha - (SessoesDeTrabalho[i].IsChecked ? 0 : 90), corObtida.Red, corObtida.Green, corObtida.Blue);
                            legendaCor = new LegendaFixa(corReal, new(2, corReal));
                        }

                        dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaIntermitente.Legenda = legendaCor;

                        if (SensorSelecionado is not null)
                        {
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaIntermitente.IdentidadeSensor = SensorSelecionado.Identidade;
                        }

                        if (av != AvisosTelemetriaIntermitente.Nenhum)
                        {
                            await Log("Não foi possivel adicionar telemetrias intermitente ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                            return;
                        }

                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                        {
                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                        }
                    }

                    // Summarised intermittent records follow the same steps, with their own legend
                    // field and their own collection on the device entry.
                    telemetriasIntermitenteResumida.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<TelemetriaIntermitenteResumida>? telemetriaIntermitenteResumida);

                    if (telemetriaIntermitenteResumida is not null && (SensorSelecionado is null ? true : telemetriaIntermitenteResumida.Any(t => t.ColecaoValorSensor.Any(vs => vs.IdentidadeSensor == SensorSelecionado.Identidade))))
                    {
                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == telemetriaIntermitenteResumida.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                        dispositivoTrabalhandoPorAplicacao ??= new(telemetriaIntermitenteResumida.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                        AvisosTelemetriaIntermitenteResumida av =
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaIntermitenteResumida.AdicionarTelemetrias(telemetriaIntermitenteResumida);

                        if (!ListaLegenda.Any())
                        {
                            corObtida = legendTelemetriaIntermitenteResumida.GetColor(0);
                            corReal = new Color(corObtida.Alpha - (SessoesDeTrabalho[i].IsChecked ? 0 : 90), corObtida.Red, corObtida.Green, corObtida.Blue);
                            legendaCor = new LegendaFixa(corReal, new(2, corReal));
                        }
                        dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaIntermitenteResumida.Legenda = legendaCor;

                        if (SensorSelecionado is not null)
                        {
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaIntermitenteResumida.IdentidadeSensor = SensorSelecionado.Identidade;
                        }

                        if (av != AvisosTelemetriaIntermitenteResumida.Nenhum)
                        {
                            await Log("Não foi possivel adicionar telemetrias intermitente resumida ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                            return;
                        }

                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                        {
                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                        }
                    }

                    // Point records; their legend field is also the source of the session's
                    // starting legend built before these blocks.
                    telemetriasPontual.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<TelemetriaPontual>? telemetriaPontual);

                    if (telemetriaPontual is not null && (SensorSelecionado is null ? true : telemetriaPontual.Any(t => t.ColecaoValorSensor.Any(vs => vs.IdentidadeSensor == SensorSelecionado.Identidade))))
                    {
                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == telemetriaPontual.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                        dispositivoTrabalhandoPorAplicacao ??= new(telemetriaPontual.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                        AvisosTelemetriaPontual av = dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaPontual.AdicionarTelemetrias(telemetriaPontual);

                        if (!ListaLegenda.Any())
                        {
                            corObtida = legendTelemetriaPontual.GetColor(0);
                            corReal = new Color(corObtida.Alpha - (SessoesDeTrabalho[i].IsChecked ? 0 : 90), corObtida.Red, corObtida.Green, corObtida.Blue);
                            legendaCor = new LegendaFixa(corReal, new(2, corReal));
                        }

                        dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaPontual.Legenda = legendaCor;

                        if (SensorSelecionado is not null)
                        {
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaPontual.IdentidadeSensor = SensorSelecionado.Identidade;
                        }

                        if (av != AvisosTelemetriaPontual.Nenhum)
                        {
                            await Log("Não foi possivel adicionar telemetrias pontual ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                            return;
                        }

                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                        {
                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                        }
                    }

                    // Summarised point records, the last telemetry kind; its legend colour is used
                    // only when ListaLegenda is empty.
                    telemetriasPontualResumida.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<TelemetriaPontualResumida>? telemetriaPontualResumida);

                    if (telemetriaPontualResumida is not null && (SensorSelecionado is null ? true : telemetriaPontualResumida.Any(t => t.ColecaoValorSensor.Any(vs => vs.IdentidadeSensor == SensorSelecionado.Identidade))))
                    {
                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == telemetriaPontualResumida.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                        dispositivoTrabalhandoPorAplicacao ??= new(telemetriaPontualResumida.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                        AvisosTelemetriaPontualResumida av = dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaPontualResumida.AdicionarTelemetrias(telemetriaPontualResumida);

                        if (!ListaLegenda.Any())
                        {
                            corObtida = legendTelemetriaPontualResumida.GetColor(0);
                            corReal = new Color(corObtida.Alpha - (SessoesDeTrabalho[i].IsChecked ? 0 : 90), corObtida.Red, corObtida.Green, corObtida.Blue);
                            legendaCor = new LegendaFixa(corReal, new(2, corReal));
                        }

                        dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaPontualResumida.Legenda = legendaCor;

                        if (SensorSelecionado is not null)
                        {
                            dispositivoTrabalhandoPorAplicacao.ColecaoTelemetriaPontualResumida.IdentidadeSensor = SensorSelecionado.Identidade;
                        }

                        // A warning from this last telemetry add also ends the update before any
                        // alarm of the session is handled.
                        if (av != AvisosTelemetriaPontualResumida.Nenhum)
                        {
                            await Log("Não foi possivel adicionar telemetrias pontual resumida ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                            return;
                        }

                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                        {
                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                        }
                    }

                    // Continuous alarms take one of two paths. Items the session already lists are
                    // counted and drawn through the legend; only a session with no continuous item
                    // yet has its alarm identities discovered from the records and registered.
                    // Alarm blocks run whether or not a sensor is selected.
                    alarmesContinuo.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<ApontamentoAlarme>? alarmesContinuoPorSessao);

                    // A session with no continuous alarm records skips both paths, and its
                    // existing continuous items add nothing to the legend totals.
                    if (alarmesContinuoPorSessao is not null && alarmesContinuoPorSessao.Any())
                    {
                        // Taken before discovery, so a session that gains items in the discovery
                        // below takes this first path on the next call and stops looking for new
                        // alarm identities.
                        List<AlarmeItem> listaItemAlarmes =
                            SessoesDeTrabalho[i].AlarmeItens.Where(a => a.TipoAlarme == TiposAlarme.AlarmeContinuo).ToList();

                        foreach (AlarmeItem alarmeItem in listaItemAlarmes)
                        {
                            if (alarmeItem != null)
                            {
                                IdentidadeAlarme identidadeAlarme = alarmeItem.Identidade;

                                await SetColorAlarme(identidadeAlarme, "AlarmeContinua").WithSync();

                                // Narrows the session's records to those of this alarm; being a
                                // LINQ Where, the filter runs again each time it is enumerated.
                                IEnumerable<ApontamentoAlarme> alarmesContinuosItems = alarmesContinuoPorSessao.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme);

                                // An item whose alarm is not in ListaAlarmes is neither counted
                                // nor drawn on this path.
                                if (ListaAlarmes.Where(a => a.Identidade == identidadeAlarme).TryGetFirst(out var alarmeDaLista))
                                {
                                    // Adds this session's count to the total reset at the start of
                                    // the call.
                                    alarmeDaLista.Quantidade += alarmeItem.Quantidade;

                                    // Only checked items, after the legend state copied down at
                                    // the start, are added to the device data; unchecked ones
                                    // still count in the legend total.
                                    if (alarmeItem.IsChecked)
                                    {
                                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == alarmesContinuosItems.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                                        dispositivoTrabalhandoPorAplicacao ??= new(alarmesContinuoPorSessao.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);
                                        // Adds only this alarm's records for the session; each
                                        // other checked alarm adds its own records to the same
                                        // collection.
                                        AvisosApontamentoAlarme av = dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme.AdicionarAlarmes(alarmesContinuosItems);
                                        // Every alarm collection in this method gets the same
                                        // sensor identity built from IdentidadeTipoAplicacaoAtual.
                                        dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme.IdentidadeSensor = new(IdentidadeTipoAplicacaoAtual, 1);
                                        // The legend is built from a new list holding the colours
                                        // in alarmColors at this moment, with points of size
                                        // tamanhoDoPontoDoAlarme; it replaces the legend set by
                                        // any earlier alarm on the same entry.
                                        dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme.Legenda = new LegendaCustomColorStrategy(
                                            [.. alarmColors],
                                            0,
                                            alarmColors.Count,
                                            tamanhoDoPontoDoAlarme,
                                            true);

                                        if (av != AvisosApontamentoAlarme.Nenhum)
                                        {
                                            await Log("Não foi possivel adicionar alarmesContinuoPorSessao ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                                            return;
                                        }

                                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                                        {
                                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                                        }
                                    }
                                }
                            }
                        }
                        // Discovery path: grouping yields each distinct alarm identity once,
                        // however many records it has. Example: records for alarms A, A, B give
                        // two groups, A and B.
                        if (listaItemAlarmes.Count == 0)
                        {
                            IEnumerable<IGrouping<IdentidadeAlarme, IdentidadeAlarme>> listaIdentidadeAlarmes = alarmesContinuoPorSessao.Select(a => a.Identidade.IdentidadeAlarme).GroupBy(a => a);

                            foreach (IGrouping<IdentidadeAlarme, IdentidadeAlarme> identidadeAlarmPorIdentidade in listaIdentidadeAlarmes)
                            {
                                if (identidadeAlarmPorIdentidade.TryGetFirst(out var identidadeAlarme))
                                {
                                    // Fetches the alarm definition for the current device over the
                                    // bus; a missing value or any warning skips that identity with
                                    // no log and no item.
                                    Result<Alarme, AvisosAlarme> resultObterAlarme = await bus.Send(new Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.ObterAlarme(informacaoDispositivo.Identidade, identidadeAlarme)).WithSync();

                                    if (resultObterAlarme.TryGetValue(out Alarme? alarme, out AvisosAlarme avisoAlarme) && avisoAlarme == AvisosAlarme.Nenhum)
                                    {
                                        // Colour for this alarm, used only if a new session item
                                        // is created below.
                                        Color cor = await SetColorAlarme(identidadeAlarme, "AlarmeContinua").WithSync();
                                        // Matched by identity alone, so an existing item of
                                        // another alarm type with the same identity is reused
                                        // instead of a new continuous one being created.
                                        AlarmeItem? alarmeItem = SessoesDeTrabalho[i].AlarmeItens.FirstOrDefault(a => a.Identidade == identidadeAlarme);

                                        if (alarmeItem == null)
                                        {
                                            // A new list holding the session's items plus one for
                                            // this alarm replaces AlarmeItens. The new item takes
                                            // NomePortugues from the alarm's translations, the
                                            // number of records for this alarm as its count, the
                                            // colour above and the current valorAlarme; it is then
                                            // read back from the replaced list.
                                            List<AlarmeItem> alarmeItems = new(SessoesDeTrabalho[i].AlarmeItens)
                                            {new(identidadeSessaoTrabalho, TiposAlarme.AlarmeContinuo, alarme.Identidade, alarme.TraducoesNome.NomePortugues, alarmesContinuoPorSessao.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme).Count(), cor, valorAlarme)};
                                            SessoesDeTrabalho[i].AlarmeItens = alarmeItems;
                                            alarmeItem = SessoesDeTrabalho[i].AlarmeItens.FirstOrDefault(a => a.Identidade == identidadeAlarme);

                                        }

                                        if (alarmeItem != null)
                                        {
                                            // If another session already registered the alarm, its
                                            // total grows and this item takes the legend entry's
                                            // colours and value, so one alarm gets the same colour
                                            // and value in every session.
                                            if (ListaAlarmes.Where(a => a.Identidade == alarmeItem.Identidade).TryGetFirst(out var alarmeDaLista))
                                            {
                                                alarmeDaLista.Quantidade += alarmeItem.Quantidade;
                                                alarmeItem.CorColor = alarmeDaLista.CorColor;
                                                alarmeItem.Cor = alarmeDaLista.Cor;
                                                alarmeItem.Valor = alarmeDaLista.Valor;
                                            }
                                            else
                                            {
                                                // Otherwise a legend entry is created with this
                                                // item's count and colour and the current
                                                // valorAlarme, and the counter moves up by one.
                                                // Example: with two alarms listed at the start, the
                                                // first new one gets 2.5 and the next 3.5.
                                                alarmeDaLista = new AlarmeItem(identidadeSessaoTrabalho, alarmeItem.TipoAlarme, alarmeItem.Identidade, alarmeItem.Nome, alarmeItem.Quantidade, alarmeItem.CorColor, valorAlarme);

                                                ListaAlarmes.Add(alarmeDaLista);
                                                valorAlarme++;
                                            }

                                            // Each sensor value in this alarm's records is
                                            // overwritten with the legend entry's value, so all
                                            // points of one alarm carry the same number, for
                                            // example 2.5 for the third alarm registered into an
                                            // empty list.
                                            IEnumerable<ApontamentoAlarme> listaApontamento = alarmesContinuoPorSessao.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme);

                                            foreach (ApontamentoAlarme item in listaApontamento)
                                            {
                                                foreach (ValorSensor valorSensor in item.ColecaoValorSensor)
                                                    valorSensor.Valor = alarmeDaLista.Valor;
                                            }

                                            // As on the first path, only a checked item is added
                                            // to the device data; its records are the ones just
                                            // stamped.
                                            if (alarmeItem.IsChecked)
                                            {
                                                // The device entry is found by the first of all the
                                                // session's continuous alarm records, not only this
                                                // alarm's records.
                                                DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == alarmesContinuoPorSessao.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                                                dispositivoTrabalhandoPorAplicacao ??= new(alarmesContinuoPorSessao.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                                                AvisosApontamentoAlarme av = dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme.AdicionarAlarmes(listaApontamento);
                                                dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme.IdentidadeSensor = new(IdentidadeTipoAplicacaoAtual, 1);
                                                dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme.Legenda = new LegendaCustomColorStrategy(
                                                    [.. alarmColors],
                                                    0,
                                                    alarmColors.Count,
                                                    tamanhoDoPontoDoAlarme,
                                                    true);

                                                // Alarm add warnings end the update like the
                                                // telemetry ones, after the legend entry and the
                                                // record values above have already been changed.
                                                if (av != AvisosApontamentoAlarme.Nenhum)
                                                {
                                                    await Log("Não foi possivel adicionar alarmesContinuoPorSessao ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                                                    return;
                                                }

                                                if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                                                {
                                                    DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Summarised alarms follow the same two paths as continuous ones, with the
                    // differences noted below.
                    alarmesResumidos.TryGetValue(identidadeSessaoTrabalho, out IEnumerable<ApontamentoAlarmeResumido>? alarmesResumidoPorSessao);

                    if (alarmesResumidoPorSessao is not null && alarmesResumidoPorSessao.Any())
                    {
                        // Taken before discovery, as above, so discovery runs only while the
                        // session has no summarised item.
                        List<AlarmeItem> listaItemAlarmes = new(SessoesDeTrabalho[i].AlarmeItens.Where(a => a.TipoAlarme == TiposAlarme.AlarmeResumido));

                        foreach (AlarmeItem alarmeItem in listaItemAlarmes)
                        {
                            if (alarmeItem != null)
                            {
                                IdentidadeAlarme identidadeAlarme = alarmeItem.Identidade;

                                // Materialised once into a list, unlike the lazy filter on the
                                // continuous path.
                                List<ApontamentoAlarmeResumido> alarmesResumidoItems = new(alarmesResumidoPorSessao.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme));

                                // On this path an existing legend entry only adds to its total;
                                // the item's colour and value are not copied from it.
                                if (ListaAlarmes.Where(a => a.Identidade == alarmeItem.Identidade).TryGetFirst(out var alarmeDaLista))
                                {
                                    alarmeDaLista.Quantidade += alarmeItem.Quantidade;

                                    if (alarmeItem.IsChecked)
                                    {
                                        DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == alarmesResumidoItems.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                                        dispositivoTrabalhandoPorAplicacao ??= new(alarmesResumidoPorSessao.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);


                                        AvisosApontamentoAlarmeResumido av = dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido.AdicionarAlarmes(alarmesResumidoItems);

                                        dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido.IdentidadeSensor = new(IdentidadeTipoAplicacaoAtual, 1);

                                        dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido.Legenda = new LegendaCustomColorStrategy(
                                            [.. alarmColors],
                                            0,
                                            alarmColors.Count,
                                            tamanhoDoPontoDoAlarme,
                                            true);

                                        if (av != AvisosApontamentoAlarmeResumido.Nenhum)
                                        {
                                            await Log("Não foi possivel adicionar alarmesResumidoPorSessao ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                                            return;
                                        }

                                        if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                                        {
                                            DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                                        }
                                    }
                                }
                            }
                        }
                        // Discovery for summarised alarms runs only when the session has no
                        // summarised item; grouping gives each alarm identity once.
                        if (listaItemAlarmes.Count == 0)
                        {
                            IEnumerable<IGrouping<IdentidadeAlarme, IdentidadeAlarme>> listaIdentidadeAlarmes = alarmesResumidoPorSessao.Select(a => a.Identidade.IdentidadeAlarme).GroupBy(a => a);

                            foreach (IGrouping<IdentidadeAlarme, IdentidadeAlarme> identidadeAlarmPorIdentidade in listaIdentidadeAlarmes)
                            {
                                if (identidadeAlarmPorIdentidade.TryGetFirst(out var identidadeAlarme))
                                {
                                    List<ApontamentoAlarmeResumido> alarmesResumidoItems = new(alarmesResumidoPorSessao.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme));

                                    // Same bus query as on the continuous path; a failed or warned
                                    // result skips the identity silently.
                                    Result<Alarme, AvisosAlarme> resultObterAlarme = await bus.Send(new Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.ObterAlarme(informacaoDispositivo.Identidade, identidadeAlarme)).WithSync();

                                    if (resultObterAlarme.TryGetValue(out Alarme? alarme, out AvisosAlarme avisoAlarme) && avisoAlarme == AvisosAlarme.Nenhum)
                                    {
                                        Color cor = await SetColorAlarme(identidadeAlarme, "AlarmeContinua").WithSync();
                                        // Unlike the continuous path, this match also requires the
                                        // summarised type, so an existing continuous item with the
                                        // same identity does not stop a summarised one from being
                                        // created.
                                        AlarmeItem? alarmeItem = SessoesDeTrabalho[i].AlarmeItens.FirstOrDefault(a => a.Identidade == identidadeAlarme && a.TipoAlarme == TiposAlarme.AlarmeResumido);

                                        if (alarmeItem == null)
                                        {
                                            // The new item's count is the number of summarised
                                            // records for this alarm.
                                            List<AlarmeItem> alarmeItems = new(SessoesDeTrabalho[i].AlarmeItens)
                                            {new(identidadeSessaoTrabalho, TiposAlarme.AlarmeResumido, alarme.Identidade, alarme.TraducoesNome.NomePortugues, alarmesResumidoPorSessao.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme).Count(), cor, valorAlarme)};
                                            SessoesDeTrabalho[i].AlarmeItens = alarmeItems;
                                            alarmeItem = SessoesDeTrabalho[i].AlarmeItens.FirstOrDefault(a => a.Identidade == identidadeAlarme && a.TipoAlarme == TiposAlarme.AlarmeResumido);
                                        }

                                        if (alarmeItem != null)
                                        {
                                            // The legend lookup matches by identity only, so a
                                            // summarised alarm whose identity is already listed
                                            // from the continuous path adds to that entry instead
                                            // of creating a new one.
                                            if (ListaAlarmes.Where(a => a.Identidade == alarmeItem.Identidade).TryGetFirst(out var alarmeDaLista))
                                            {
                                                // Unlike the continuous path, the session item keeps
                                                // its own colour and value here.
                                                alarmeDaLista.Quantidade += alarmeItem.Quantidade;
                                            }
                                            else
                                            {
                                                // New entries take the next value from the same
                                                // counter as continuous ones, so both alarm kinds
                                                // share one sequence of values.
                                                alarmeDaLista = new AlarmeItem(identidadeSessaoTrabalho, alarmeItem.TipoAlarme, alarmeItem.Identidade, alarmeItem.Nome, alarmeItem.Quantidade, alarmeItem.CorColor, valorAlarme);

                                                ListaAlarmes.Add(alarmeDaLista);
                                                valorAlarme++;
                                            }

                                            // Summarised records carry the value directly on each
                                            // record rather than on their sensor values.
                                            IEnumerable<ApontamentoAlarmeResumido> listaAlarme = alarmesResumidoItems.Where(a => a.Identidade.IdentidadeAlarme == identidadeAlarme);

                                            foreach (ApontamentoAlarmeResumido item in listaAlarme)
                                            {
                                                item.Valor = alarmeDaLista.Valor;
                                            }

                                            // Only checked items are added; the device entry is
                                            // looked up by the first of all the session's
                                            // summarised records.
                                            if (alarmeItem.IsChecked)
                                            {
                                                DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(d => d.Identidade == alarmesResumidoPorSessao.First().IdentidadeSessao.IdentidadeDispositivoAplicando);

                                                dispositivoTrabalhandoPorAplicacao ??= new(alarmesResumidoPorSessao.First().IdentidadeSessao.IdentidadeDispositivoAplicando, [], [], [], SessoesDeTrabalho[i].TrabalhoPorAplicacao, null, null);

                                                AvisosApontamentoAlarmeResumido av = dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido.AdicionarAlarmes(listaAlarme);
                                                dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido.IdentidadeSensor = new(IdentidadeTipoAplicacaoAtual, 1);
                                                dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido.Legenda = new LegendaCustomColorStrategy(
                                                    [.. alarmColors],
                                                    0,
                                                    alarmColors.Count,
                                                    tamanhoDoPontoDoAlarme,
                                                    true);

                                                if (av != AvisosApontamentoAlarmeResumido.Nenhum)
                                                {
                                                    await Log("Não foi possivel adicionar alarmesContinuo resumidos ao dispositivo: " + SessoesDeTrabalho[i].Trabalho.Nome).WithSync();
                                                    return;
                                                }

                                                if (!DispositivosTrabalhandoPorAplicacao.Contains(dispositivoTrabalhandoPorAplicacao))
                                                {
                                                    DispositivosTrabalhandoPorAplicacao.Add(dispositivoTrabalhandoPorAplicacao);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Cleared only after every session has been processed, which happens only when no add
            // reported a warning.
            InformacaoShapePontoAlarmes.Clear();

            // Indicators are recalculated from the state built above before FinalizouProcesso is
            // raised.
            await CalcularIndicadores().WithSync();

            // Raised only on this full path; a false EstaProcessando or any early return after a
            // warning leaves it unraised.
            FinalizouProcesso?.Invoke(this, new());
        }

    }
}
