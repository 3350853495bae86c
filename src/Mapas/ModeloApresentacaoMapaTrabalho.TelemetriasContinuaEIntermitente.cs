/*
 * Loads one work session's continuous, summarized continuous and intermittent telemetry by paging
 * bus queries 100 records at a time. Each page feeds its sensor values into AddSensor, together
 * with the area covered where geometry exists. The page is then stored in one of two places: the
 * collection of the applying device found in DispositivosTrabalhandoPorAplicacao, or a per-session
 * dictionary when no device matches. The methods share the bus, isOnline, synchronizationContext,
 * the legend fields and the three dictionaries keyed by session identity. Any error or warning
 * stops that method's loading, but pages already processed stay applied.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;

using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
{
     /// <summary>
     /// Requests pages until one comes back short or empty, or until any step reports a warning;
     /// there is no other exit from the loop.
     /// </summary>
     private async Task BuscarTelemetriasContinua(
        IdentidadeDispositivo identidade, 
        Trabalho trabalho, 
        TrabalhoPorAplicacao trabalhoPorAplicacao,
        SessaoDeTrabalho sessaoDeTrabalho)
    {

        // The page number times pageSize gives the skip offset sent to the query, so page 0 starts
        // at record 0 and page 2 starts at record 200.
        int currentPage = 0;
        const int pageSize = 100;

        while (true)
        {
            var consultaTelemetriaContinua = await bus.Send(new ObterTodasTelemetriasContinuaGeometriaPorSessaoDeTrabalho(
                identidade, 
                sessaoDeTrabalho.Identidade,
                currentPage * pageSize,
                pageSize,
                isOnline,
                false)).WithSync();

            // When TryGetValue returns false, the query failed, and avs carries the warning whose
            // enum name is logged.
            if (!consultaTelemetriaContinua.TryGetValue(
                out PaginaResultado<TelemetriaContinuaGeometria> telemetrias,
                out AvisosTelemetriaContinua avs))
            {
                await Log($"Erro ao carregar telemetrias continua: {Enum.GetName(typeof(AvisosTelemetriaContinua), avs)}").WithSync();
                return;
            }

            // A query that succeeds but reports a warning also ends the method, so later pages are
            // never requested.
            if (avs != AvisosTelemetriaContinua.Nenhum)
            {
                 await Log($"Não foi possivel obter todas as telemetrias continua para a itemSessao de trabalho: {trabalho.Nome}").WithSync();
                return;
            }

            // An empty page also ends loading after a full page. With 200 records, for example,
            // page 2 comes back empty and this message is logged after 200 records were already
            // loaded.
            if (telemetrias.Itens.Length == 0)
            {
                await Log($"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio} não possui telemetrias continua").WithSync();
                return;
            }

            // The device is matched only against the first item's applying-device identity, so the
            // whole page is assigned to that one device. If nothing matches, dispositivoEncontrado
            // is null and the page goes to the dictionary.
            var dispositivoEncontrado = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(dispositivo => dispositivo.Identidade == telemetrias.Itens.ToArray()[0].IdentidadeSessao.IdentidadeDispositivoAplicando);

            // Everything after this point, including AddSensor and the collection updates, runs on
            // the class's synchronizationContext.
            await synchronizationContext.SwitchTo();

            foreach (var telemetriaItem in telemetrias.Itens)
            {
                // The area is computed once per telemetry item and passed to every one of its
                // sections. Each section's sensor collection therefore receives the item's full
                // hectares.
                var hectares = CalculaTotalHectares(telemetriaItem.Geometria);

                foreach (var valoresSensor in telemetriaItem.Secoes.Select(s => s.ColecaoValorSensor).ToList())
                    await AddSensor(identidade, valoresSensor, hectares).WithSync();
            }

            if (dispositivoEncontrado != null)
            {
                var avisosAdicionarArquivoTelemetria =
                    dispositivoEncontrado.ColecaoTelemetriaContinua.AdicionarTelemetrias(telemetrias.Itens.ToEnumerable());

                // The legend is assigned before the warning check, so it is set even when adding
                // the telemetries reported a problem.
                dispositivoEncontrado.ColecaoTelemetriaContinua.Legenda = legendTelemetriaContinua;

                // A warning from the device collection stops the loop, and the completion message
                // below is not logged for this page.
                if (avisosAdicionarArquivoTelemetria != AvisosTelemetriaContinua.Nenhum)
                {
                    await Log($"Não foi possivel adicionar telemetrias continua ao dispositivo: {trabalho.Nome}").WithSync();
                    return;
                }
            }
            else
            {
                // When the session has no entry yet, an empty list is stored under its identity
                // before this page is appended.
                if (!telemetriasContinuas.TryGetValue(sessaoDeTrabalho.Identidade, out var listaTelemetriasContinuas))
                {
                    listaTelemetriasContinuas = [];
                    telemetriasContinuas[sessaoDeTrabalho.Identidade] = listaTelemetriasContinuas;
                }

                // A null value stored under the key is left as it is, and the page is not recorded
                // in the dictionary.
                if (listaTelemetriasContinuas != null)
                {
                    // The stored sequence is copied into a new list, extended with this page and
                    // written back. Across pages the dictionary therefore holds every item
                    // received, in arrival order.
                    var listaTelemetrias = listaTelemetriasContinuas.ToList();
                    listaTelemetrias.AddRange(telemetrias.Itens.ToArray());
                    telemetriasContinuas[sessaoDeTrabalho.Identidade] = listaTelemetrias;
                }
            }

            await Log($"{telemetrias.Itens.Length} telemetrias continua carregadas para itemSessao de trabalho {trabalho.Nome}").WithSync();

            // Only a page of exactly pageSize items leads to another request. A page of 37 items,
            // for example, is treated as the last one.
            if (telemetrias.Itens.Length < pageSize)
            {
                return;
            }

            currentPage++;


        }
    }

     /// <summary>
     /// Follows the same paging and storage flow as the continuous method for summarized telemetry.
     /// The query takes one argument fewer, and the results go to telemetriasResumidas and
     /// ColecaoTelemetriaContinuaResumida.
     /// </summary>
     private async Task BuscarTelemetriasResumida(
        IdentidadeDispositivo identidade, 
        Trabalho trabalho, 
        TrabalhoPorAplicacao trabalhoPorAplicacao,
        SessaoDeTrabalho sessaoDeTrabalho)
    {

        int currentPage = 0;
        const int pageSize = 100;

        while (true)
        {
            var consultaTelemetriaContinuaResumida = await bus.Send(new ObterTodasTelemetriasContinuaResumidaGeometriaPorSessaoDeTrabalho(
                identidade, 
                sessaoDeTrabalho.Identidade,
                currentPage * pageSize,
                pageSize,
                isOnline)).WithSync();

            // On failure, the returned warning is logged by its enum name and no more pages are
            // requested.
            if (!consultaTelemetriaContinuaResumida.TryGetValue(
                out PaginaResultado<TelemetriaContinuaResumidaGeometria> telemetrias,
                out AvisosTelemetriaContinuaResumida avs))
            {
                await Log($"Erro ao carregar telemetriasResumidas: {Enum.GetName(typeof(AvisosTelemetriaContinuaResumida), avs)}").WithSync();
                return;
            }

            if (avs != AvisosTelemetriaContinuaResumida.Nenhum)
            {
                await Log($"Não foi possivel obter todas as telemetrias continua resumida para a itemSessao de trabalho: {trabalho.Nome}").WithSync();
                return;
            }

            // The empty-page message names the work (trabalho.Nome), unlike the other two methods,
            // which log the session start date.
            if (telemetrias.Itens.Length == 0)
            {
                await Log($"Sessao de trabalho {trabalho.Nome} não possui telemetrias continua resumida").WithSync();
                return;
            }

            // The device is chosen from the first summarized item only, as in the continuous
            // method.
            var dispositivoEncontrado = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(dispositivo => dispositivo.Identidade == telemetrias.Itens.ToArray()[0].IdentidadeSessao.IdentidadeDispositivoAplicando);

            await synchronizationContext.SwitchTo();

            foreach (var telemetria in telemetrias.Itens)
            {
                var hectares = CalculaTotalHectares(telemetria.Geometria);

                // Each summarized item produces a single AddSensor call with its section averages,
                // instead of one call per section.
                await AddSensor(identidade, telemetria.MediaSensoresSecao, hectares).WithSync();
            }


            if (dispositivoEncontrado != null)
            {
                var avisosAdicionarArquivoTelemetriaResumida =
                    dispositivoEncontrado.ColecaoTelemetriaContinuaResumida.AdicionarTelemetrias(telemetrias.Itens.ToEnumerable());

                 // The legend is set before the warning check below, so it applies even if adding
                 // failed.
                 dispositivoEncontrado.ColecaoTelemetriaContinuaResumida.Legenda = legendTelemetriaContinuaResumida;

                if (avisosAdicionarArquivoTelemetriaResumida != AvisosTelemetriaContinuaResumida.Nenhum)
                {
                    await Log($"Não foi possivel adicionar telemetrias continua resumida ao dispositivo: {trabalho.Nome}").WithSync();
                    return;
                }
            }
            else
            {
                // Summarized items of a session with no matching device accumulate here, one list
                // per session identity.
                if (!telemetriasResumidas.TryGetValue(sessaoDeTrabalho.Identidade, out var listaTelemetriasResumidas))
                {
                    listaTelemetriasResumidas = [];
                    telemetriasResumidas[sessaoDeTrabalho.Identidade] = listaTelemetriasResumidas;
                }

                if (listaTelemetriasResumidas != null)
                {
                    // The stored list is copied and extended with this page, then replaces the
                    // previous value under the same key.
                    var listaTelemetrias = listaTelemetriasResumidas.ToList();
                    listaTelemetrias.AddRange(telemetrias.Itens.ToArray());
                    telemetriasResumidas[sessaoDeTrabalho.Identidade] = listaTelemetrias;
                }
            }

            await Log($"{telemetrias.Itens.Length} telemetrias continua resumida carregadas para itemSessao de trabalho {trabalho.Nome}").WithSync();


            // A short page is the last one. Otherwise the offset advances by another 100 records.
            if (telemetrias.Itens.Length < pageSize)
            {
                return;
            }

            currentPage++;

        }
    }

    /// <summary>
    /// Loads intermittent telemetry with the same paging, stop conditions and device-or-dictionary
    /// storage as the other two methods. These items have no geometry, so no area is computed.
    /// </summary>
    private async Task BuscarTelemetriasIntermitente(IdentidadeDispositivo identidade,
        Trabalho trabalho,
        TrabalhoPorAplicacao trabalhoPorAplicacao,
        SessaoDeTrabalho sessaoDeTrabalho)
    {

        int currentPage = 0;
        const int pageSize = 100;

        while (true)
        {
            var consultaTelemetria = await bus.Send(new ObterTodasTelemetriasIntermitentePorSessaoDeTrabalho(
                identidade, 
                sessaoDeTrabalho.Identidade,
                currentPage * pageSize,
                pageSize,
                isOnline)).WithSync();

            // On failure, the warning's enum name is logged and loading ends.
            if (!consultaTelemetria.TryGetValue(
                out PaginaResultado<TelemetriaIntermitente>telemetrias,
                out AvisosTelemetriaIntermitente avs))
            {
                await Log($"Erro ao carregar telemetrias intermitente: {Enum.GetName(typeof(AvisosTelemetriaIntermitente), avs)}").WithSync();
                return;
            }

            // A reported warning stops loading even when the query returned a page.
            if (avs != AvisosTelemetriaIntermitente.Nenhum)
            {
                await Log($"Não foi possivel obter todas as telemetrias intermitente para a itemSessao de trabalho: {trabalho.Nome}").WithSync();
                return;
            }

            // An empty page ends the loop; the log names the session start date.
            if (telemetrias.Itens.Length == 0)
            {
                await Log($"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio} não possui telemetrias intermitente").WithSync();
                return;
            }

            // The device is looked up from the first intermittent item's applying-device identity
            // and is used for the whole page.
            var dispositivoEncontrado = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(dispositivo => dispositivo.Identidade == telemetrias.Itens.ToArray()[0].IdentidadeSessao.IdentidadeDispositivoAplicando);
            
            // The sensor and collection updates that follow run on synchronizationContext.
            await synchronizationContext.SwitchTo();

            // Every item's sensor values are added with an area of zero hectares.
            foreach (var telemetria in telemetrias.Itens)
                await AddSensor(identidade, telemetria.ColecaoValorSensor, new Hectare(0)).WithSync();
            
            if (dispositivoEncontrado != null)
            {
                var avisosAdicionarArquivoTelemetria =
                    dispositivoEncontrado.ColecaoTelemetriaIntermitente.AdicionarTelemetrias(telemetrias.Itens.ToEnumerable());

                // The intermittent legend is assigned whether or not AdicionarTelemetrias reports
                // a warning.
                dispositivoEncontrado.ColecaoTelemetriaIntermitente.Legenda =  legendTelemetriaIntermitente;

                if (avisosAdicionarArquivoTelemetria != AvisosTelemetriaIntermitente.Nenhum)
                {
                    await Log($"Não foi possivel adicionar telemetrias intermitente ao dispositivo: {trabalho.Nome}").WithSync();
                    return;
                }
            }
            else
            {
                // Intermittent items of a session with no matching device are collected under that
                // session's identity, starting from an empty list.
                if (!telemetriasIntermitente.TryGetValue(sessaoDeTrabalho.Identidade, out var listaTelemetriasIntermitente))
                {
                    listaTelemetriasIntermitente = [];
                    telemetriasIntermitente[sessaoDeTrabalho.Identidade] = listaTelemetriasIntermitente;
                }

                if (listaTelemetriasIntermitente != null)
                {
                    // Each page is appended to a copy of the stored list, and the copy replaces
                    // the stored value.
                    var listaTelemetrias = listaTelemetriasIntermitente.ToList();
                    listaTelemetrias.AddRange(telemetrias.Itens.ToArray());
                    telemetriasIntermitente[sessaoDeTrabalho.Identidade] = listaTelemetrias;
                }
            }

            await Log($"{telemetrias.Itens.Length} telemetrias intermitente carregadas para itemSessao de trabalho {trabalho.Nome}").WithSync();


            // Loading continues only while pages are full at 100 items.
            if (telemetrias.Itens.Length < pageSize)
            {
                return;
            }

            currentPage++;

        }
    }
}
