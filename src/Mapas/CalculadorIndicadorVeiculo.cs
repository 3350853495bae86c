/*
 * Combines per-session vehicle indicators from a list of work sessions into labelled display rows
 * in an observable collection. Each session's indicator values are built with
 * IndicadoresVeiculo.Criar, and then each metric is merged in turn: areas, distances and times are
 * summed, maximum speed takes the largest value, the two percentages are area-weighted means, and
 * mean speed is weighted by each session's total time. A row is added only when at least one
 * session reports that metric, and a session's missing value counts as zero. The collection is
 * cleared first, and rows are appended in a fixed order. All work runs synchronously, and the
 * method returns an already completed task.
 */
using System.Collections.ObjectModel;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

internal sealed class CalculadorIndicadorVeiculo
    : ICalculadoraIndicadores
{
    /// <summary>
    /// With an empty session list the loops do not run and every All check is true, so every metric
    /// is null and the collection is left empty.
    /// </summary>
    public Task CalculadorIndicator(IdentidadeDispositivo identidade, List<SessaoDeTrabalho> sessoesDeTrabalho,
        ObservableCollection<IndicadorItem> indicadoresObservable)
    {
        // The arguments are checked before anything is cleared, so a null argument leaves the
        // existing rows untouched.
        ArgumentNullException.ThrowIfNull(identidade);
        ArgumentNullException.ThrowIfNull(sessoesDeTrabalho);
        ArgumentNullException.ThrowIfNull(indicadoresObservable);

        // Clearing first drops rows from a previous call, because the code below only appends.
        indicadoresObservable.Clear();
        // This holds one indicator set per session, in session order, and the loops below index
        // into it.
        List<IndicadoresVeiculo>? indicadores = sessoesDeTrabalho
            .Select(sessaoDeTrabalho => IndicadoresVeiculo.Criar(sessaoDeTrabalho.ColecaoValorIndicador))
            .ToList();

        if (indicadores == null)
            return Task.CompletedTask;

        // The result is null only when no session has a worked area; otherwise missing areas add
        // zero, so 12.5 ha and a missing value give 12.5 ha.
        Mathematics.Model.Dimensions.Area.Hectare? areaTrabalhada = indicadores.All(indicador => !indicador.AreaTrabalhada.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Area.Hectare(indicadores.Select(indicador => indicador.AreaTrabalhada ?? Mathematics.Model.Dimensions.Area.Hectare.Zero).Sum(hectare => hectare.Value));
        if (areaTrabalhada.HasValue)
        {
            // The displayed text comes from the hectare value's own ToString.
            indicadoresObservable.Add(new IndicadorItem("Area Trabalhada: ", areaTrabalhada.ToString()));
        }

        Mathematics.Model.Dimensions.Area.Hectare somaPonderada = Mathematics.Model.Dimensions.Area.Hectare.Zero;
        Mathematics.Model.Dimensions.Area.Hectare areaTrabalhadaTotal = Mathematics.Model.Dimensions.Area.Hectare.Zero;

        // Each session's over-applied percentage is weighted by its worked area. For example, 10
        // ha at 5% and 30 ha at 1% give 50 + 30 = 80 over 40 ha.
        for (int i = 0; i < indicadores.Count; i++)
        {
            var indicador = indicadores[i];
            var areaTrabalhadaIndicador = indicador.AreaTrabalhada ?? Mathematics.Model.Dimensions.Area.Hectare.Zero;
            // A session without a percentage still adds its area to the denominator as 0%, so 10
            // ha at 5% and 10 ha with no value give 50 / 20 = 2.5%.
            var areaSobreaplicadaIndicador = indicador.AreaSobreaplicada ?? Mathematics.Model.Dimensions.Percent.Zero;

            // The Hectare type holds the product of hectares and percent here, so the running sum
            // can be divided by total area afterwards.
            somaPonderada += new Mathematics.Model.Dimensions.Area.Hectare(areaTrabalhadaIndicador.Value * areaSobreaplicadaIndicador.Value);
            areaTrabalhadaTotal += areaTrabalhadaIndicador;
        }

        // The result is the weighted sum divided by the total worked area. With the example above
        // this gives 80 / 40 = 2 %.
        Mathematics.Model.Dimensions.Percent? areaSobreaplicada = indicadores.All(indicador => !indicador.AreaSobreaplicada.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Percent(somaPonderada.Value / areaTrabalhadaTotal.Value);
        if (areaSobreaplicada.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Area Sobreaplicada: ", areaSobreaplicada.ToString()));
        }

        // Contour areas are summed the same way as worked areas, with missing values adding zero.
        Mathematics.Model.Dimensions.Area.Hectare? areaContorno = indicadores.All(indicador => !indicador.AreaContorno.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Area.Hectare(indicadores.Select(indicador => indicador.AreaContorno ?? Mathematics.Model.Dimensions.Area.Hectare.Zero).Sum(hectare => hectare.Value));
        if (areaContorno.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Area Contorno: ", areaContorno.ToString()));
        }

        // The running total is reset here because it was reused from the over-applied loop above.
        // Without the reset, the unapplied ratio would include those weighted areas.
        Mathematics.Model.Dimensions.Area.Hectare areaContornoTotal = Mathematics.Model.Dimensions.Area.Hectare.Zero;
        somaPonderada = Mathematics.Model.Dimensions.Area.Hectare.Zero;

        // The unapplied percentage is weighted by contour area in the same way as above. For
        // example, 20 ha at 10% and 20 ha at 0% give 200 over 40 ha, 5 %.
        for (int i = 0; i < indicadores.Count; i++)
        {
            var indicador = indicadores[i];
            // A session without a contour area adds zero weight, so its unapplied percentage does
            // not affect the result.
            var areaContornoIndicador = indicador.AreaContorno ?? Mathematics.Model.Dimensions.Area.Hectare.Zero;
            var areaSemAplicarIndicador = indicador.AreaSemAplicar ?? Mathematics.Model.Dimensions.Percent.Zero;

            somaPonderada += new Mathematics.Model.Dimensions.Area.Hectare(areaContornoIndicador.Value * areaSemAplicarIndicador.Value);
            areaContornoTotal += areaContornoIndicador;
        }

        Mathematics.Model.Dimensions.Percent? areaSemAplicar = indicadores.All(indicador => !indicador.AreaSemAplicar.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Percent(somaPonderada.Value / areaContornoTotal.Value);
        if (areaSemAplicar.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Area Sem Aplicar: ", areaSemAplicar.ToString()));
        }

        // Applied distances are summed in kilometres, and missing values add zero.
        Mathematics.Model.Dimensions.Length.Kilometre? distanciaAplicada = indicadores.All(indicador => !indicador.DistanciaAplicada.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Length.Kilometre(indicadores.Select(indicador => indicador.DistanciaAplicada ?? Mathematics.Model.Dimensions.Length.Kilometre.Zero).Sum(kilometre => kilometre.Value));
        if (distanciaAplicada.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Distancia Aplicada: ", distanciaAplicada.ToString()));
        }

        // Travelled distance is summed independently of applied distance, so the two rows need not
        // agree.
        Mathematics.Model.Dimensions.Length.Kilometre? distanciaPercorrida = indicadores.All(indicador => !indicador.DistanciaPercorrida.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Length.Kilometre(indicadores.Select(indicador => indicador.DistanciaPercorrida ?? Mathematics.Model.Dimensions.Length.Kilometre.Zero).Sum(kilometre => kilometre.Value));
        if (distanciaPercorrida.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Distancia Percorrida: ", distanciaPercorrida.ToString()));
        }

        // The three time rows are formatted with Conversores.SecondsToString instead of the
        // value's ToString.
        Mathematics.Model.Dimensions.Time.Second? tempoParado = indicadores.All(indicador => !indicador.TempoParado.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Time.Second(indicadores.Select(indicador => indicador.TempoParado ?? Mathematics.Model.Dimensions.Time.Second.Zero).Sum(second => second.Value));
        if (tempoParado.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Parado: ", Conversores.SecondsToString(tempoParado)));
        }

        Mathematics.Model.Dimensions.Time.Second? tempoTrabalhando = indicadores.All(indicador => !indicador.TempoTrabalhando.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Time.Second(indicadores.Select(indicador => indicador.TempoTrabalhando ?? Mathematics.Model.Dimensions.Time.Second.Zero).Sum(second => second.Value));
        if (tempoTrabalhando.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Trabalhando: ", Conversores.SecondsToString(tempoTrabalhando)));
        }

        Mathematics.Model.Dimensions.Time.Second? tempoTranslado = indicadores.All(indicador => !indicador.TempoTranslado.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Time.Second(indicadores.Select(indicador => indicador.TempoTranslado ?? Mathematics.Model.Dimensions.Time.Second.Zero).Sum(second => second.Value));
        if (tempoTranslado.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Translado: ", Conversores.SecondsToString(tempoTranslado)));
        }

        // Missing speeds are taken as zero before Max, so 12, a missing value and 18 km/h give 18
        // km/h.
        Mathematics.Model.Dimensions.Speed.KilometrePerHour? velocidadeMax = indicadores.All(indicador => !indicador.VelocidadeMaxima.HasValue)
            ? null
            : new Mathematics.Model.Dimensions.Speed.KilometrePerHour(indicadores.Select(indicador => indicador.VelocidadeMaxima ?? Mathematics.Model.Dimensions.Speed.KilometrePerHour.Zero).Max(kilometrePerHour => kilometrePerHour.Value));
        if (velocidadeMax.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Maxima: ", velocidadeMax.ToString()));
        }

        // As a worked example, 1000 s at 4 km/h plus 3000 s at 8 km/h give a weighted sum of 4000
        // + 24000 = 28000 over 4000 s.
        Mathematics.Model.Dimensions.Time.Second tempoTotal = Mathematics.Model.Dimensions.Time.Second.Zero;
        Mathematics.Model.Dimensions.Speed.KilometrePerHour velocidadeMediaTotal = Mathematics.Model.Dimensions.Speed.KilometrePerHour.Zero;

        for (int i = 0; i < indicadores.Count; i++)
        {
            var indicador = indicadores[i];
            // A session's weight is its stopped, working and transit time together, so stopped
            // time also pulls the mean speed.
            var tempoIndicador = (indicador.TempoParado ?? Mathematics.Model.Dimensions.Time.Second.Zero)
                + (indicador.TempoTrabalhando ?? Mathematics.Model.Dimensions.Time.Second.Zero)
                + (indicador.TempoTranslado ?? Mathematics.Model.Dimensions.Time.Second.Zero);
            // A session with time but no mean speed counts as 0 km/h, so 1000 s without a speed
            // and 1000 s at 8 km/h give 4 km/h.
            var velocidadeMediaIndicador = indicador.VelocidadeMedia ?? Mathematics.Model.Dimensions.Speed.KilometrePerHour.Zero;

            // The KilometrePerHour type carries seconds multiplied by km/h here, and it is divided
            // by tempoTotal below.
            velocidadeMediaTotal += new Mathematics.Model.Dimensions.Speed.KilometrePerHour(tempoIndicador.Value * velocidadeMediaIndicador.Value);
            tempoTotal += tempoIndicador;
        }

        // Dividing by the total seconds gives the time-weighted mean. With the example above this
        // is 28000 / 4000 = 7 km/h. With no time at all there is no weight, and no row.
        Mathematics.Model.Dimensions.Speed.KilometrePerHour? velocidadeMedia = indicadores.All(indicador => !indicador.VelocidadeMedia.HasValue) || tempoTotal.Value == 0
            ? null
            : new Mathematics.Model.Dimensions.Speed.KilometrePerHour(velocidadeMediaTotal.Value / tempoTotal.Value);
        if (velocidadeMedia.HasValue)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Media: ", velocidadeMedia.ToString()));
        }

        // All the work above has already finished, so the caller gets a task that is already
        // complete.
        return Task.CompletedTask;
    }
}
