/*
 * Builds the spraying indicator rows shown for a device's work sessions, rebuilding the caller's
 * observable collection in place. It clears the collection, turns each session's indicator values
 * into a per-session summary, then folds each metric across sessions and appends one labelled text
 * row per metric. Area, distance, yield and both times are summed, top and bottom speed take the
 * extreme, and mean speed is a plain average. All work runs synchronously, and the returned task
 * is already complete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.Indicadores;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

/// <summary>
/// Holds no state between calls; each result lives only in the collection passed in.
/// </summary>
internal sealed class CalculadorIndicadorPulverizacao : ICalculadoraIndicadores
{
    /// <summary>
    /// Nothing runs after the method returns, so the null checks and any exception from building
    /// summaries reach the caller directly rather than through the returned task.
    /// </summary>
    public Task CalculadorIndicator(
        IdentidadeDispositivo identidade,
        List<SessaoDeTrabalho> sessoesDeTrabalho,
        ObservableCollection<IndicadorItem> indicadoresObservable
    )
    {
        ArgumentNullException.ThrowIfNull(identidade);
        ArgumentNullException.ThrowIfNull(sessoesDeTrabalho);
        ArgumentNullException.ThrowIfNull(indicadoresObservable);
        
        // Null when the list is empty; only the first session's sections are summed, and a
        // section with no width counts as zero.
        var larguraTotal = sessoesDeTrabalho.FirstOrDefault()?.Secoes.Sum(s => s.Largura ?? 0);
        // The collection is cleared before the summaries are built, so the old rows are gone even
        // if a session's conversion then throws, leaving the collection empty.
        indicadoresObservable.Clear();
        
        // Gives one summary per session, in list order. An empty session list gives an empty
        // summary list, every All check below is then true, and no rows are added.
        var pulverizacaoIndicatorsSummary = sessoesDeTrabalho
            .Select(sessaoDeTrabalho => IndicadoresPulverizacao.Criar(sessaoDeTrabalho.ColecaoValorIndicador!)).ToList();            

        if (pulverizacaoIndicatorsSummary is null)
            return Task.CompletedTask;

        // The rows follow CalculadorIndicadorFertil: a row appears only when at least one session
        // reports the value; sums count a missing value as zero, peaks use the reporting sessions.
        Hectare? areaTrabalhada = pulverizacaoIndicatorsSummary.All(indicador => indicador.AreaTrabalhada == null)
                                      ? null
                                      : new Hectare(pulverizacaoIndicatorsSummary.Sum(indicador => (indicador.AreaTrabalhada ?? Hectare.Zero).Value));

        if (areaTrabalhada != null)
        {
            // Labels carry their own colon and trailing space; the value text comes from the unit
            // type's ToString.
            indicadoresObservable.Add(new IndicadorItem("Área Trabalhada: ", areaTrabalhada.ToString()));
        }

        Kilometre? distanciaTrabalhada = pulverizacaoIndicatorsSummary.All(indicador => indicador.DistanciaTrabalhada == null)
                                             ? null
                                             : new Kilometre(pulverizacaoIndicatorsSummary.Where(i => i.DistanciaTrabalhada.HasValue).Select(indicador => indicador.DistanciaTrabalhada ?? Kilometre.Zero).Sum(km => km.Value));

        if (distanciaTrabalhada != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Distancia Trabalhada: ", distanciaTrabalhada.ToString()));
        }

        // Only values above zero are added, so sessions reporting 0 and -2 and nothing positive
        // give a row showing 0 rather than no row.
        float? rendimento = pulverizacaoIndicatorsSummary.All(indicador => indicador.Rendimento == null)
                                ? null
                                : pulverizacaoIndicatorsSummary.Where(i => i.Rendimento != null && i.Rendimento > 0).Select(indicador => indicador.Rendimento ?? 0).Sum(kg => kg);

        if (rendimento != null)
        {
            // Yield is a bare float formatted with the current thread's culture, so the decimal
            // separator follows that culture.
            indicadoresObservable.Add(new IndicadorItem("Rendimento: ", rendimento.Value.ToString(CultureInfo.CurrentCulture)));
        }

        // Both time rows add seconds into one Second before formatting, so sessions with 1800 s
        // and 2700 s give 4500 s.
        Second? tempoEmTranslado = pulverizacaoIndicatorsSummary.All(indicador => indicador.TempoEmTranslado == null)
                                       ? null
                                       : new Second(pulverizacaoIndicatorsSummary.Where(i => i.TempoEmTranslado.HasValue).Select(indicador => indicador.TempoEmTranslado ?? Second.Zero).Sum(time => time.Value));

        if (tempoEmTranslado != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Em Translado: ", Conversores.SecondsToString(tempoEmTranslado)));
        }

        Second? tempoEmProdutivo = pulverizacaoIndicatorsSummary.All(indicador => indicador.TempoProdutivo == null)
                                       ? null
                                       : new Second(pulverizacaoIndicatorsSummary.Where(i => i.TempoProdutivo.HasValue).Select(indicador => indicador.TempoProdutivo ?? Second.Zero).Sum(time => time.Value));

        if (tempoEmProdutivo != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Em Produtivo: ", Conversores.SecondsToString(tempoEmProdutivo)));
        }

        // The All check has already ruled out a metric missing from every session, so the HasValue
        // filter leaves at least one value and Max and Min never see an empty sequence.
        KilometrePerHour? velocidadeMaxima = pulverizacaoIndicatorsSummary.All(indicador => indicador.VelocidadeMaxima == null)
                                                 ? null
                                                 : new KilometrePerHour(pulverizacaoIndicatorsSummary.Where(i => i.VelocidadeMaxima.HasValue).Select(indicador => indicador.VelocidadeMaxima ?? KilometrePerHour.Zero).Max(kmPH => kmPH.Value));

        if (velocidadeMaxima != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Máxima: ", velocidadeMaxima.ToString()));
        }

        // Each reporting session weighs the same, so sessions at 8 km/h and 12 km/h give 10 km/h
        // however long each ran. A session without a value is skipped, not counted as zero.
        KilometrePerHour? velocidadeMedia = pulverizacaoIndicatorsSummary.All(indicador => indicador.VelocidadeMedia == null)
                                                ? null
                                                : new KilometrePerHour(pulverizacaoIndicatorsSummary.Where(i => i.VelocidadeMedia.HasValue).Select(indicador => indicador.VelocidadeMedia ?? KilometrePerHour.Zero).Average(kmPH => kmPH.Value));

        if (velocidadeMedia != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Média: ", velocidadeMedia.ToString()));
        }

        KilometrePerHour? velocidadeMinima = pulverizacaoIndicatorsSummary.All(indicador => indicador.VelocidadeMinima == null)
                                                 ? null
                                                 : new KilometrePerHour(pulverizacaoIndicatorsSummary.Where(i => i.VelocidadeMinima.HasValue).Select(indicador => indicador.VelocidadeMinima ?? KilometrePerHour.Zero).Min(kmPH => kmPH.Value));

        if (velocidadeMinima != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Mínima: ", velocidadeMinima.ToString()));
        }

        // Row order is fixed by the order of the checks above, not by which sessions reported
        // data.
        return Task.CompletedTask;
    }
}
