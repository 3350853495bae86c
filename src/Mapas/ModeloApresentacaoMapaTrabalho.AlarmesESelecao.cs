/*
 * Loads a work session's continuous and summarised alarm records from the message bus one page at
 * a time. Each page goes into a flat observable collection, and also into either the matching
 * device's alarm collection or a per-session dictionary. The file also hands out alarm colours,
 * keeps device and session checkboxes in step, and computes a polygon's area in hectares. Both
 * loaders switch to synchronizationContext before changing shared collections. The checkbox
 * handlers use EstaProcessando as a guard, so a change made by code while an update runs is not
 * echoed back.
 */
using Avalonia;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;

// ReSharper disable once CheckNamespace
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
{
    /// <summary>
    /// Requests continuous alarm records in pages of 100 at offset currentPage * pageSize, so the
    /// third request (currentPage 2) asks for items 200 to 299. Pages already added stay in place
    /// when a later page fails. The loop ends after a page shorter than pageSize, or at the first
    /// error, warning or empty page.
    /// </summary>
    private async Task BuscarApontamentoAlarmesContinuos(
        IdentidadeDispositivo identidade,
        Trabalho trabalho,
        SessaoDeTrabalho sessaoDeTrabalho
    )
    {
        int currentPage = 0; 
        int pageSize = 100;
        while (true)
        {
            Result<PaginaResultado<ApontamentoAlarme>, AvisosApontamentoAlarme> consultaAlarmesContinuos =
                await bus.Send(
                    new ObterTodasApontamentosAlarmePorSessaoDeTrabalho(
                        identidade,
                        sessaoDeTrabalho.Identidade,
                        currentPage * pageSize,
                        pageSize,
                        isOnline
                    )
                ).WithSync();

            // A failed result logs the warning's enum name and stops, leaving earlier pages
            // loaded.
            if (!consultaAlarmesContinuos.TryGetValue(
                    out PaginaResultado<ApontamentoAlarme>? paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho,
                    out AvisosApontamentoAlarme avisoApontamentoAlarmeContinuos
                ))
            {
                await Log(
                    $"Erro ao carregar item continuos: {Enum.GetName(typeof(AvisosApontamentoAlarme), avisoApontamentoAlarmeContinuos)}"
                ).WithSync();
                return;
            }
            
            // A successful result can still carry a warning, and any value other than Nada stops
            // further loading.
            if (avisoApontamentoAlarmeContinuos != AvisosApontamentoAlarme.Nada)
            {
                await Log(
                    $"Não foi possivel obter todas as item continuos para a itemSessao de trabalho: {trabalho.Nome}"
                ).WithSync();
                return;
            }

            // An empty page also ends the loop. With exactly 200 records, the third request lands
            // here and logs that the session has no continuous telemetry, although both earlier
            // pages were kept.
            if (paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens.Length == 0)
            {
                await Log(
                    $"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio.ToString()} não possui telemetrias continuas"
                ).WithSync();
                return;
            }

            // Picks the first working device whose identity equals the session's
            // IdentidadeDispositivoAplicando, or null if none matches, which decides the branch
            // below.
            DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao =
                DispositivosTrabalhandoPorAplicacao
                    .FirstOrDefault(
                        d => d.Identidade == sessaoDeTrabalho.Identidade.IdentidadeDispositivoAplicando
                    );

            // Shared collections and the dictionary are only changed after this switch to the
            // stored synchronization context.
            await ContextSwitcher.SwitchTo(synchronizationContext);
            
            await Log($"BuscarApontamentoAlarmesContinuos : sessaoDeTrabalho.Identidade=" +
                      $"{sessaoDeTrabalho.Identidade}; paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens.Length= " +
                      $"{paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens.Length}"
            ).WithSync();

            foreach (var apontamento in paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens)
            {
                // Every page is added to the flat collection, whether or not a device matched.
                ApontamentoAlarmesContinuos.Add(apontamento);
            }

            if (dispositivoTrabalhandoPorAplicacao is not null)
            {
                // With a matching device, the page is appended to its alarm collection, and any
                // warning other than Nada stops the remaining pages.
                AvisosApontamentoAlarme avs = dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarme
                    .AdicionarAlarmes(paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho
                        .Itens.ToArray());

                if (avs != AvisosApontamentoAlarme.Nada)
                {
                    await Log(
                        $"Não foi possivel adicionar apontamento de alarmesContinuo no dispositivo: {trabalho.Nome}"
                    ).WithSync();
                    return;
                }
            }
            else
            {
                IEnumerable<ApontamentoAlarme>? alarmeContinuo;
                // Without a device, records accumulate per session. The first page seeds an empty
                // array, and each page then replaces the entry with a new list of old plus new
                // items, so pages of 100 and 40 leave 140.
                if (!alarmesContinuo.TryGetValue(sessaoDeTrabalho.Identidade, out alarmeContinuo))
                {
                    alarmeContinuo = Array.Empty<ApontamentoAlarme>();
                    alarmesContinuo.Add(sessaoDeTrabalho.Identidade, alarmeContinuo);
                }

                if (alarmeContinuo is not null)
                {
                    List<ApontamentoAlarme> listaAlarmes = alarmeContinuo.ToList();

                    listaAlarmes.AddRange(paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens.ToArray());

                    alarmesContinuo[sessaoDeTrabalho.Identidade] = listaAlarmes;
                }

                alarmeContinuo = null;
            }

            await Log(
                $"{paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens.Length} item continuos carregadas para itemSessao de trabalho {trabalho.Nome}"
            ).WithSync();

            // A short page means the query is exhausted, so no further request is sent.
            if (paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho.Itens.Length < pageSize)
            {
                break;
            }

            currentPage++;
            paginaResultadoObterTodasApontamentosAlarmeContinuosPorSessaoDeTrabalho = null;
        }
    }
    
    /// <summary>
    /// Mirrors the continuous loader for summarised records, using ApontamentoAlarmesResumidos, the
    /// device's ColecaoApontamentoAlarmeResumido or the alarmesResumidos dictionary. The page size,
    /// offsets, early exits and short-page stop are the same.
    /// </summary>
    private async Task BuscarApontamentoAlarmesResumidos(
        IdentidadeDispositivo identidade,
        Trabalho trabalho,
        SessaoDeTrabalho sessaoDeTrabalho
        )
    {
        int currentPage = 0; 
        int pageSize = 100;
        while (true)
        {
            Result<PaginaResultado<ApontamentoAlarmeResumido>, AvisosApontamentoAlarmeResumido> consultaAlarmesResumidos =
                await bus.Send(
                    new ObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho(
                        identidade,
                        sessaoDeTrabalho.Identidade,
                        currentPage * pageSize,
                        pageSize,
                        isOnline
                    )
                ).WithSync();

            // A failed result logs the summarised warning's name and returns, keeping pages
            // already merged.
            if (!consultaAlarmesResumidos.TryGetValue(
                    out PaginaResultado<ApontamentoAlarmeResumido>? paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho,
                    out AvisosApontamentoAlarmeResumido avisoApontamentoAlarmeResumido
                ))
            {
                await Log(
                    $"Erro ao carregar item resumidos: {Enum.GetName(typeof(AvisosApontamentoAlarmeResumido), avisoApontamentoAlarmeResumido)}"
                ).WithSync();
                return;
            }
            
            if (avisoApontamentoAlarmeResumido != AvisosApontamentoAlarmeResumido.Nada)
            {
                await Log(
                    $"Não foi possivel obter todas as item resumidos para a itemSessao de trabalho: {trabalho.Nome}"
                ).WithSync();
                return;
            }

            // An empty page after full pages ends loading the same way as a session with no
            // summarised records.
            if (paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens.Length == 0)
            {
                await Log(
                    $"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio.ToString()} não possui telemetrias resumidas"
                ).WithSync();
                return;
            }

            DispositivoTrabalhandoPorAplicacao? dispositivoTrabalhandoPorAplicacao =
                DispositivosTrabalhandoPorAplicacao
                    .FirstOrDefault(
                        d => d.Identidade == sessaoDeTrabalho.Identidade.IdentidadeDispositivoAplicando
                    );

            // Moves to the stored context before the summarised collections and dictionary are
            // modified.
            await ContextSwitcher.SwitchTo(synchronizationContext);
            
            await Log($"BuscarApontamentoAlarmesResumidos: sessaoDeTrabalho.Identidade=" +
                      $"{sessaoDeTrabalho.Identidade}; paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens.Length= " +
                      $"{paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens.Length}"
            ).WithSync();

            foreach (var apontamento in paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens)
            {
                ApontamentoAlarmesResumidos.Add(apontamento);
            }

            if (dispositivoTrabalhandoPorAplicacao is not null)
            {
                // Appends the page to the matched device, and stops on any warning other than
                // Nada.
                AvisosApontamentoAlarmeResumido avs = dispositivoTrabalhandoPorAplicacao.ColecaoApontamentoAlarmeResumido
                    .AdicionarAlarmes(paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho
                        .Itens.ToArray());

                if (avs != AvisosApontamentoAlarmeResumido.Nada)
                {
                    await Log(
                        $"Não foi possivel adicionar apontamento de alarmesContinuo resumindos no dispositivo: {trabalho.Nome}"
                    ).WithSync();
                    return;
                }
            }
            else
            {
                IEnumerable<ApontamentoAlarmeResumido>? alarmeResumido;
                // Keyed by session identity, so pages of one session merge into a single growing
                // list.
                if (!alarmesResumidos.TryGetValue(sessaoDeTrabalho.Identidade, out alarmeResumido))
                {
                    alarmeResumido = Array.Empty<ApontamentoAlarmeResumido>();
                    alarmesResumidos.Add(sessaoDeTrabalho.Identidade, alarmeResumido);
                }

                if (alarmeResumido is not null)
                {
                    List<ApontamentoAlarmeResumido> listaAlarmesResumido = alarmeResumido.ToList();

                    listaAlarmesResumido.AddRange(paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens.ToArray());

                    alarmesResumidos[sessaoDeTrabalho.Identidade] = listaAlarmesResumido;
                }

                alarmeResumido = null;
            }

            await Log(
                $"{paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens.Length} item resumidos carregadas para itemSessao de trabalho {trabalho.Nome}"
            ).WithSync();

            // Stops after a page with fewer than 100 items; otherwise the offset advances by
            // another 100.
            if (paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho.Itens.Length < pageSize)
            {
                break;
            }

            currentPage++;
            paginaResultadoObterTodasApontamentosAlarmeResumidoPorSessaoDeTrabalho = null;
        }
    }
    
    /// <summary>
    /// Returns a colour for an alarm and item pair on the stored context. A pair seen before gets
    /// its cached colour. A new pair takes alarmColors at corAlarmeIndice, and the index then grows
    /// by one, so the third distinct pair receives alarmColors[2].
    /// </summary>
    private async Task<Color> SetColorAlarme(IdentidadeAlarme identidadeAlarme, string item)
    {
        await ContextSwitcher.SwitchTo(synchronizationContext);

        if (colorsElements.TryGetValue((identidadeAlarme, item), out Color cor))
        {
            return cor;
        }
        cor = alarmColors[corAlarmeIndice];
        corAlarmeIndice++;
        colorsElements[(identidadeAlarme, item)] = cor;
        return cor;
    }

    /// <summary>
    /// Runs on any property change of a device item and is ignored while EstaProcessando is set. It
    /// copies the device's IsChecked to all sessions applied by that device, then rebuilds the
    /// section works. Session checkboxes are written before EstaProcessando is raised.
    /// </summary>
    private async void DispositivoItem_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (EstaProcessando)
            return;
        
        // inDeviceUpdate stays true for the whole handler, including the await on
        // UpdateSectionWorks, and is cleared at the end.
        inDeviceUpdate = true;
        
        if (sender is DispositivoItem dispositivoItem)
        {
            (from s in SessoesDeTrabalho
                where s.SessaoDeTrabalho.Identidade.IdentidadeDispositivoAplicando.IdentidadeDispositivo ==
                      dispositivoItem.Dispositivo.Identidade
                select s).ToList().ForEach(s => s.IsChecked = dispositivoItem.IsChecked);
        }

        // Raised only around UpdateSectionWorks, so property changes made during that await return
        // early in both handlers.
        EstaProcessando = true;
        
        await UpdateSectionWorks().WithSync();
        
        EstaProcessando = false;

        inDeviceUpdate = false;
    }
    
    /// <summary>
    /// Ignored while another update runs. Otherwise it rebuilds the section works, then recomputes
    /// every device checkbox from its sessions while the guard is still raised.
    /// </summary>
    private async void SessaoDeTrabalhoItem_PropertyChanged(object? sender,
        System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (EstaProcessando)
            return;

        EstaProcessando = true;
        
        await UpdateSectionWorks().WithSync();

        // EstaProcessando is still true here, so device boxes changed by AutocheckDevice are not
        // pushed back to the sessions by DispositivoItem_PropertyChanged.
        for (var i = 0; i < ListaDispositivo.Count; i++)
        {
            AutocheckDevice(ListaDispositivo[i]);
        }

        EstaProcessando = false;
    }

    /// <summary>
    /// Derives a device checkbox from its sessions. All checked sets it, none checked clears it,
    /// and a mix leaves it unchanged. A device with no sessions passes both All tests, so it is set
    /// and then cleared and ends unchecked.
    /// </summary>
    private void AutocheckDevice(DispositivoItem dispositivoItem)
    {
        var sessoesDoDispositivo = (from s in SessoesDeTrabalho
            where s.SessaoDeTrabalho.Identidade.IdentidadeDispositivoAplicando.IdentidadeDispositivo ==
                  dispositivoItem.Dispositivo.Identidade
            select s);
        
        var checkAll = sessoesDoDispositivo.All(c => c.IsChecked);
        if (checkAll)
        {
            dispositivoItem.IsChecked = true;
        }

        var checkNone = sessoesDoDispositivo.All(c => !c.IsChecked);
        if (checkNone)
        {
            dispositivoItem.IsChecked = false;
        }
    }

    /// <summary>
    /// Computes the polygon's area in hectares. The loop body runs at most once, because it uses
    /// only the first position to choose a UTM zone and then breaks. An empty polygon returns the
    /// default-constructed Hectare.
    /// </summary>
    private Hectare CalculaTotalHectares(GeoPolygon2D geometria)
    {
        Hectare total = new Hectare();
        foreach (Position2D posicao in geometria)
        {
            Position2D         position2D      = posicao;
            // The UTM zone comes from the first position, and the polygon is projected into it
            // once before its area in square metres is taken.
            UtmZoneRelative    zone            = new UtmZoneRelative(ref position2D);
            GeoPolygonUtm2D    geoPolygonUtm2D = geometria.ToUtm(zone);
            SquareMetre squareMetre     = geoPolygonUtm2D.Area();
            // Square metres are converted to hectares at 10,000 m² per hectare, so 25,000 m² adds
            // 2.5 ha.
            total += squareMetre.ToHectare();
            break;
        }

        return total;
    }
    
    /// <summary>
    /// The explicit IDisposable implementation delegates to the base class Dispose.
    /// </summary>
    void IDisposable.Dispose() => base.Dispose();
}
