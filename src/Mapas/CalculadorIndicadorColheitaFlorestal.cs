/*
 * Turns a device's work sessions into forestry-harvest indicator lines in an observable list, one
 * line per metric and in a fixed order: worked area, stopped time, trees cut, trees per hour,
 * worked time, transfer time, loaded and empty trip time, and loaded and empty trip distance. Each
 * session's raw indicator values are first mapped to a typed record. Then each metric is reduced
 * across all sessions, mostly by summing. A line is added only when at least one session reports
 * that metric, so a metric with no data is left out rather than shown as zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloColheitaFlorestal.Indicadores;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas
{
   
    /// <summary>
    /// Stateless: each call works only from its arguments, so one instance can serve many maps.
    /// </summary>
    sealed class CalculadorIndicadorColheitaFlorestal : ICalculadoraIndicadores
    {
        /// <summary>
        /// Runs wholly synchronously and fills the caller's collection in place. The returned task
        /// is already complete, so awaiting it adds no delay.
        /// </summary>
        public Task CalculadorIndicator(  IdentidadeDispositivo identidade,  List<SessaoDeTrabalho> sessoesDeTrabalho,   ObservableCollection<IndicadorItem> indicadoresObservable) {
            
            ArgumentNullException.ThrowIfNull(identidade);
            ArgumentNullException.ThrowIfNull(sessoesDeTrabalho);
            ArgumentNullException.ThrowIfNull(indicadoresObservable);
            
            // Cleared before any calculation, so a repeated call replaces the earlier lines rather
            // than appending to them. With an empty session list the collection simply ends up
            // empty.
            indicadoresObservable.Clear();
        
            // ToList builds the records once. Without it, every All and Select below would run the
            // lazy projection again and call Criar again for each metric.
            var indicadoresCalculados = sessoesDeTrabalho
                .Select(sessaoDeTrabalho =>
                    ( IndicadoresColheitaFlorestal.Criar( sessaoDeTrabalho.ColecaoValorIndicador)))
                .ToList();

            if(indicadoresCalculados == null)  return  Task.CompletedTask;
            
            // All is true for an empty list, so with no sessions every metric is skipped. The same
            // test-then-reduce pattern repeats for each metric below.
            var isAreaTrabalhadaNull = indicadoresCalculados.All(indicador => indicador.AreaTrabalhada == null);
            
            // Sessions that lack a value count as zero once any other session reports one. For
            // example, 2.5 ha in one session and nothing in another gives a 2.5 ha line.
            Hectare? areaTrabalhada =isAreaTrabalhadaNull
                ? null
                : 
                    new Hectare(indicadoresCalculados.Select(indicador => 
                        indicador.AreaTrabalhada ?? Hectare.Zero).Sum(hectare => hectare.Value));
            
            if (areaTrabalhada is not null)
            {
                // The displayed text, including any unit, comes from Hectare's own ToString.
                indicadoresObservable.Add(new IndicadorItem("Area Trabalhada: ", areaTrabalhada.ToString()));
            }

     
            var isTempoParadoNull = indicadoresCalculados.All(indicador => indicador.TempoParado == null);
            
            // Stopped times are summed in seconds. For example, 120 s and 300 s give a single 420
            // s line.
            Second? tempoParado =isTempoParadoNull
                ? null
                : 
                    new Second(indicadoresCalculados.Select(indicador =>
                        indicador.TempoParado ?? Second.Zero).Sum(second => second.Value));
            
            if (tempoParado is not null)
            {
               indicadoresObservable.Add(new IndicadorItem("Tempo Parado: ", tempoParado.ToString()));
            }
            
            var isArvoresCortadasNull = indicadoresCalculados.All(indicador => indicador.ArvoresCortadas == null);
            
            // Sum over ushort values returns int, which holds totals above 65535.
            int? arvoresCortadas =isArvoresCortadasNull
                ? null
                : 
                    indicadoresCalculados.Select(indicador => 
                        indicador.ArvoresCortadas ?? 0).Sum(valor => valor);
            
           
            // Formatted with the current culture, unlike the unit types above, which format
            // themselves.
            if(arvoresCortadas is not null)
            indicadoresObservable.Add(new IndicadorItem("Arvores Cortadas: ",arvoresCortadas.Value.ToString(CultureInfo.CurrentCulture)));
            
            var isArvoresCortadasPorHoraNull = indicadoresCalculados.All(indicador => indicador.ArvoresCortadasPorHora == null);
            
            // The mean of the trees-per-hour rates of the sessions that report one, so with two
            // sessions at 40 and 60 the line shows 50.
            ushort? arvoresCortadasPorHora =isArvoresCortadasPorHoraNull
                ? null
                : 
                    (ushort)indicadoresCalculados.Where(i => i.ArvoresCortadasPorHora.HasValue).Select(indicador => 
                        indicador.ArvoresCortadasPorHora ?? 0).Average(valor => valor);
            if(arvoresCortadasPorHora is not null)
            indicadoresObservable.Add(new IndicadorItem("Arvores Cortadas Por Hora: ",arvoresCortadasPorHora.Value.ToString(CultureInfo.CurrentCulture)));
            
           
            var isTempoTrabalhadoNull = indicadoresCalculados.All(indicador => indicador.TempoTrabalhado == null);
            
            // Summed in seconds like stopped time, so worked and stopped totals share a unit and
            // can be compared directly.
            Second? tempoTrabalhado =isTempoTrabalhadoNull
                ? null
                : 
                    new Second(indicadoresCalculados.Select(indicador =>
                        indicador.TempoTrabalhado ?? Second.Zero).Sum(second => second.Value));
            
            if (tempoTrabalhado is not null)
            {
                indicadoresObservable.Add(new IndicadorItem("Tempo Trabalhado: ", tempoTrabalhado.ToString()));
            }
            
            var isTempoTransladoNull = indicadoresCalculados.All(indicador => indicador.TempoTranslado == null);
            
            // Transfer time uses the same seconds-based sum. A session that reports only worked
            // time adds zero here.
            Second? tempoTranslado =isTempoTransladoNull
                ? null
                : 
                    new Second(indicadoresCalculados.Select(indicador =>
                        indicador.TempoTranslado ?? Second.Zero).Sum(second => second.Value));
            
            if (tempoTranslado is not null)
            {
                indicadoresObservable.Add(new IndicadorItem("Tempo Translado: ", tempoTranslado.ToString()));
            }
            
            var isTempoViagemCheioNull = indicadoresCalculados.All(indicador => indicador.TempoViagemCheio == null);
            
            // Trip times are kept in minutes, not seconds. Each total stays in the unit its source
            // property already has, and no conversion takes place.
            Minute? tempoViagemCheio =isTempoViagemCheioNull
                ? null
                : 
                    new Minute(indicadoresCalculados.Select(indicador =>
                        indicador.TempoViagemCheio ?? Minute.Zero).Sum(minute => minute.Value));
            
            if (tempoViagemCheio is not null)
            {
                indicadoresObservable.Add(new IndicadorItem("Tempo Viagem Cheio: ", tempoViagemCheio.ToString()));
            }
            
            var isTempoViagemVazioNull = indicadoresCalculados.All(indicador => indicador.TempoViagemVazio == null);
            
            // The empty-trip total is computed independently of the loaded one, so either line can
            // appear without the other.
            Minute? tempoViagemVazio =isTempoViagemVazioNull
                ? null
                : 
                    new Minute(indicadoresCalculados.Select(indicador =>
                        indicador.TempoViagemVazio ?? Minute.Zero).Sum(minute => minute.Value));
            
            if (tempoViagemVazio is not null)
            {
                indicadoresObservable.Add(new IndicadorItem("Tempo Viagem Vazio: ", tempoViagemVazio.ToString()));
            }
            
            var isDistanciaViagemCheioNull = indicadoresCalculados.All(indicador => indicador.DistanciaViagemCheio == null);
            
            // Loaded-trip distances are summed in kilometres, so 12.5 km and 7.5 km give a 20 km
            // line.
            Kilometre? distanciaViagemCheio =isDistanciaViagemCheioNull
                ? null
                : 
                    new Kilometre(indicadoresCalculados.Select(indicador =>
                        indicador.DistanciaViagemCheio ?? Kilometre.Zero).Sum(kilometre => kilometre.Value));
            
            if (distanciaViagemCheio is not null)
            {
                indicadoresObservable.Add(new IndicadorItem("Distancia Viagem Cheio: ", distanciaViagemCheio.ToString()));
            }
            
            var isDistanciaViagemVazioNull = indicadoresCalculados.All(indicador => indicador.DistanciaViagemVazio == null);
            
            // Empty-trip distance is the last line added, so it always appears at the end of the
            // list when present.
            Kilometre? distanciaViagemVazio =isDistanciaViagemVazioNull
                ? null
                : 
                    new Kilometre(indicadoresCalculados.Select(indicador =>
                        indicador.DistanciaViagemVazio ?? Kilometre.Zero).Sum(kilometre => kilometre.Value));
            
            if (distanciaViagemVazio is not null)
            {
                indicadoresObservable.Add(new IndicadorItem("Distancia Viagem Vazio: ", distanciaViagemVazio.ToString()));
            }
            
            // By this point the collection holds only the lines whose metrics had data, in the
            // order computed above.
            return Task.CompletedTask;
        }
    }
}
