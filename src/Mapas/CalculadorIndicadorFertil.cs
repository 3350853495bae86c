/*
 * Aggregates indicator values from a list of work sessions into labelled text rows for display.
 * Each session's ColecaoValorIndicador is turned into an IndicadoresFertil through
 * IndicadoresFertil.Criar. Each metric is then combined across sessions by sum, maximum, minimum
 * or average. A metric is added as a row only when at least one session reports it. The caller's
 * observable collection is cleared and refilled in a fixed order, so any UI bound to it sees one
 * reset followed by a series of additions.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloFertil.Indicadores;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Mass;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

internal sealed class CalculadorIndicadorFertil : ICalculadoraIndicadores
{
    /// <summary>
    /// All work runs synchronously on the calling thread, and a completed task is returned, so
    /// awaiting it adds no asynchrony. The collection is changed in place; this is the method's
    /// only output.
    /// </summary>
    public Task CalculadorIndicator(IdentidadeDispositivo identidade, List<SessaoDeTrabalho> sessoesDeTrabalho, ObservableCollection<IndicadorItem> indicadoresObservable)
    {
        ArgumentNullException.ThrowIfNull(identidade);
        ArgumentNullException.ThrowIfNull(sessoesDeTrabalho);
        ArgumentNullException.ThrowIfNull(indicadoresObservable);

        SessaoDeTrabalho? sessao = sessoesDeTrabalho.FirstOrDefault();

        double? largura = sessao?.Secoes.Sum(s => s.Largura ?? 0);

        // Clearing before any row is built means a call with an empty session list leaves the
        // collection empty rather than showing stale rows. Every All(...) check below returns true
        // for an empty list, so no row is added.
        indicadoresObservable.Clear();

        // One IndicadoresFertil is built per session, so index i here matches
        // sessoesDeTrabalho[i]. Every aggregate below reads from this list.
        List<IndicadoresFertil>? indicators = sessoesDeTrabalho
            .Select(sessaoDeTrabalho => IndicadoresFertil.Criar(sessaoDeTrabalho.ColecaoValorIndicador)).ToList();

        if (indicators is null)
        {
            return Task.CompletedTask;
        }

        // The All(...== null) guard separates "no session reported it" from "reported as zero". If
        // every session's value is null, there is no row; if any session has a value, nulls count
        // as zero. For example, 3 ha, null and 2 ha give 5 ha.
        Hectare? areaTrabalhada = indicators.All(indicador => indicador.AreaTrabalhada == null)
                                      ? null
                                      : new Hectare(indicators.Sum(indicador => (indicador.AreaTrabalhada ?? Hectare.Zero).Value));

        if (areaTrabalhada != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Área Trabalhada: ", areaTrabalhada.ToString()));
        }

        // Only sessions with a value are summed; skipping nulls gives the same total as treating
        // them as zero.
        Hectare? areaPecorrida = indicators.All(indicador => indicador.AreaPecorrida == null)
                                     ? null
                                     : new Hectare(indicators.Where(i => i.AreaPecorrida.HasValue).Select(indicador => indicador.AreaPecorrida!.Value).Sum(ha => ha.Value));

        if (areaPecorrida != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Area Percorrida: ", areaPecorrida.ToString()));
        }

        Kilometre? distanciaTrabalhada = indicators.All(indicador => indicador.DistanciaTrabalhada == null)
                                             ? null
                                             : new Kilometre(indicators.Where(i => i.DistanciaTrabalhada.HasValue).Select(indicador => indicador.DistanciaTrabalhada ?? Kilometre.Zero).Sum(km => km.Value));
        if (distanciaTrabalhada != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Distancia Trabalhada: ", distanciaTrabalhada.ToString()));
        }

        // The raw float is shown with the current culture's number format, so the decimal
        // separator follows the device locale.
        float? produto1 = indicators.All(indicador => indicador.QuantidadeProduto1Total == null)
                              ? null
                              : indicators.Where(i => i.QuantidadeProduto1Total.HasValue).Select(indicador => indicador.QuantidadeProduto1Total ?? 0).Sum(qt => qt);

        if (produto1 != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Quantidade Produto 1: ", produto1.Value.ToString(CultureInfo.CurrentCulture)));
        }

        Hectare areaTotal = Hectare.Zero;

        Hectare areaPercorridaTotal = Hectare.Zero;

        // Each session contributes trabalhada × percorrida / 100, with missing values treated as
        // zero. For example, 10 ha with 40 gives 4 ha, while areaTotal grows by 10 ha.
        for (int i = 0; i < indicators.Count; i++)
        {
            IndicadoresFertil indicador = indicators[i];

            Hectare trabalhada = indicador.AreaTrabalhada ?? Hectare.Zero;
            Hectare percorrida = indicador.AreaPecorrida ?? Hectare.Zero;

            areaPercorridaTotal += new Hectare(
                                                  (trabalhada.Value * percorrida.Value) / 100);
            areaTotal += trabalhada;
        }

        // This is the largest value across sessions, not a sum. Because the guard proves at least
        // one non-null exists, the filtered sequence is never empty, so Max cannot throw
        // InvalidOperationException. The same reasoning protects the speed Max, Average and Min
        // below.
        float? amperMaximo = indicators.All(indicador => indicador.AmperMaximo == null)
                                  ? null
                                  : indicators.Where(i => i.AmperMaximo.HasValue).Select(indicador => indicador.AmperMaximo ?? 0).Max(qt => qt);

        if (amperMaximo != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Ampere Máx.: ", amperMaximo.Value.ToString(CultureInfo.CurrentCulture)));
        }

        Hectare? areaSemPecorrer = indicators.All(indicador => indicador.AreaSemPecorrer == null)
                                       ? null
                                       : new Hectare(indicators.Where(i => i.AreaSemPecorrer.HasValue).Select(indicador => indicador.AreaSemPecorrer ?? Hectare.Zero).Sum(ha => ha.Value));

        if (areaSemPecorrer != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Area Sem Pecorrer: ", areaSemPecorrer.ToString()));
        }

        // The filter keeps only values greater than zero. If every reported value is zero, the sum
        // is over an empty sequence and the row still appears as 0 kg. For example, null, 0 and
        // 12.5 give 12.5 kg. Doses 2 and 3 follow the same rule.
        Kilogram? dose1 = indicators.All(indicador => indicador.QuantidadeProduto1 == null)
                              ? null
                              : new Kilogram(indicators.Where(i => i.QuantidadeProduto1 != null && i.QuantidadeProduto1 > 0).Select(indicador => new Kilogram(indicador.QuantidadeProduto1!.Value)).Sum(kg => kg.Value));

        if (dose1 != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Dose Real 1: ", dose1.ToString()));
        }

        Kilogram? dose2 = indicators.All(indicador => indicador.QuantidadeProduto2 == null)
                              ? null
                              : new Kilogram(indicators.Where(i => i.QuantidadeProduto2 != null && i.QuantidadeProduto2 > 0).Select(indicador => new Kilogram(indicador.QuantidadeProduto2!.Value)).Sum(kg => kg.Value));

        if (dose2 != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Dose Real 2: ", dose2.ToString()));
        }

        Kilogram? dose3 = indicators.All(indicador => indicador.QuantidadeProduto3 == null)
                              ? null
                              : new Kilogram(indicators.Where(i => i.QuantidadeProduto3 != null && i.QuantidadeProduto3 > 0).Select(indicador => new Kilogram(indicador.QuantidadeProduto3!.Value)).Sum(kg => kg.Value));

        if (dose3 != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Dose Real 3: ", dose3.ToString()));
        }

        // This uses the same positive-only rule as the doses, so reported values of zero or below
        // still produce a row, showing the sum of the positive values.
        float? rendimento = indicators.All(indicador => indicador.Rendimento == null)
                                ? null
                                : indicators.Where(i => i.Rendimento != null && i.Rendimento > 0).Select(indicador => indicador.Rendimento ?? 0).Sum(kg => kg);

        if (rendimento != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Rendimento: ", rendimento.Value.ToString(CultureInfo.CurrentCulture)));
        }

        // The total seconds across sessions are formatted by Conversores.SecondsToString rather
        // than by the Second type's own ToString. Productive time below is handled the same way.
        Second? tempoEmTranslado = indicators.All(indicador => indicador.TempoEmTranslado == null)
                                       ? null
                                       : new Second(indicators.Where(i => i.TempoEmTranslado.HasValue).Select(indicador => indicador.TempoEmTranslado ?? Second.Zero).Sum(time => time.Value));

        if (tempoEmTranslado != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Em Translado: ", Conversores.SecondsToString(tempoEmTranslado)));
        }

        Second? tempoEmProdutivo = indicators.All(indicador => indicador.TempoProdutivo == null)
                                       ? null
                                       : new Second(indicators.Where(i => i.TempoProdutivo.HasValue).Select(indicador => indicador.TempoProdutivo ?? Second.Zero).Sum(time => time.Value));

        if (tempoEmProdutivo != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Tempo Em Produtivo: ", Conversores.SecondsToString(tempoEmProdutivo)));
        }

        // This is the highest of the per-session maximum speeds.
        KilometrePerHour? velocidadeMaxima = indicators.All(indicador => indicador.VelocidadeMaxima == null)
                                                  ? null
                                                  : new KilometrePerHour(indicators.Where(i => i.VelocidadeMaxima.HasValue).Select(indicador => indicador.VelocidadeMaxima ?? KilometrePerHour.Zero).Max(kmPH => kmPH.Value));

        if (velocidadeMaxima != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Máxima: ", velocidadeMaxima.ToString()));
        }

        // This is a plain mean of the per-session averages, with no weighting by time or distance.
        // For example, sessions at 8 and 12 km/h give 10 km/h even if one session lasted far
        // longer.
        KilometrePerHour? velocidadeMedia = indicators.All(indicador => indicador.VelocidadeMedia == null)
                                                ? null
                                                : new KilometrePerHour(indicators.Where(i => i.VelocidadeMedia.HasValue).Select(indicador => indicador.VelocidadeMedia ?? KilometrePerHour.Zero).Average(kmPH => kmPH.Value));

        if (!(velocidadeMedia is null))
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Média: ", velocidadeMedia.ToString()));
        }

        // This is the lowest of the reported per-session minimum speeds. Sessions with no value
        // are excluded, so they cannot pull the minimum down to zero.
        KilometrePerHour? velocidadeMinima = indicators.All(indicador => indicador.VelocidadeMinima == null)
                                                 ? null
                                                 : new KilometrePerHour(indicators.Where(i => i.VelocidadeMinima.HasValue).Select(indicador => indicador.VelocidadeMinima ?? KilometrePerHour.Zero).Min(kmPH => kmPH.Value));

        if (velocidadeMinima != null)
        {
            indicadoresObservable.Add(new IndicadorItem("Velocidade Mínima: ", velocidadeMinima.ToString()));
        }

        // The returned task is already complete, and the collection already holds every row that
        // was produced.
        return Task.CompletedTask;
    }
}
