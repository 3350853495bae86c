/*
 * Builds the list of silviculture indicators shown for a set of work sessions. Each session's
 * indicator values become one IndicadoresSilvicultura record, and then each indicator is combined
 * across sessions into a single value. If any session reported that indicator, the value is
 * appended to the observable collection as a label and formatted text. Totals such as areas,
 * distances, counts and times are summed. Hectares per hour and mean speed are averaged over
 * reporting sessions, and maximum and minimum speed take the extreme. The collection is cleared
 * first, so it ends up holding only the current result; the device identity is null-checked but
 * not otherwise read.
 */
using System.Collections.ObjectModel;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloSilvicultura.Indicadores;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

/// <summary>
/// Implements ICalculadoraIndicadores and holds no fields, so one instance can be reused across
/// calls without carrying anything from one call to the next.
/// </summary>
internal sealed class CalculadorIndicadorSilvicultura : ICalculadoraIndicadores
{
    /// <summary>
    /// Replaces the items with one labelled item per indicator that at least one session reports,
    /// in the fixed order below. All work runs synchronously and the returned task is already
    /// completed.
    /// </summary>
    public Task CalculadorIndicator(IdentidadeDispositivo identidade, List<SessaoDeTrabalho> sessoesDeTrabalho, ObservableCollection<IndicadorItem> indicadoresObservable)
    {
        // All three checks run before the collection is touched, so a null argument throws
        // ArgumentNullException and leaves the existing items as they were.
        ArgumentNullException.ThrowIfNull(identidade);
        ArgumentNullException.ThrowIfNull(sessoesDeTrabalho);
        ArgumentNullException.ThrowIfNull(indicadoresObservable);

        // Produces one record per session, in session order. An empty session list yields an empty
        // list, which adds no rows after the clear, so the collection ends up empty.
        List<IndicadoresSilvicultura>? indicadores = sessoesDeTrabalho
            .Select(sessaoDeTrabalho => IndicadoresSilvicultura.Criar(sessaoDeTrabalho.ColecaoValorIndicador))
            .ToList();

        if (indicadores == null)
            return Task.CompletedTask;

        // Clearing happens only after all records are built, so if building them throws, the old
        // items stay on screen. ObservableCollection raises one Reset notification here, and then
        // one notification per Add below.
        indicadoresObservable.Clear();

        // Every block below uses the same Any gate, which decides whether a row appears at all.
        // Sessions without the value count as zero in the sum. For example, 2.5 ha, none and 1.5
        // ha give 4 ha, while all sessions missing gives no row.
        var areaTrabalhada = indicadores.Any(indicador => indicador.AreaTrabalhada.HasValue) ? new Mathematics.Model.Dimensions.Area.Hectare(indicadores.Select(indicador => indicador.AreaTrabalhada ?? Mathematics.Model.Dimensions.Area.Hectare.Zero).Sum(ha => ha.Value)) : default(Mathematics.Model.Dimensions.Area.Hectare?);
        if (areaTrabalhada.HasValue)
        {
            indicadoresObservable.Add(new("Area Trabalhada: ", areaTrabalhada.ToString()));
        }
        // The same summing pattern applies in kilometres, so values none, 3 km and 2 km give a 5
        // km row.
        var areaPercorrida = indicadores.Any(indicador => indicador.AreaPercorrida.HasValue) ? new Mathematics.Model.Dimensions.Length.Kilometre(indicadores.Select(indicador => indicador.AreaPercorrida ?? Mathematics.Model.Dimensions.Length.Kilometre.Zero).Sum(km => km.Value)) : default(Mathematics.Model.Dimensions.Length.Kilometre?);
        if (areaPercorrida.HasValue)
        {
            indicadoresObservable.Add(new("Area Percorrida: ", areaPercorrida.ToString()));
        }
        var areaSemPercorrer = indicadores.Any(indicador => indicador.AreaSemPercorrer.HasValue) ? new Mathematics.Model.Dimensions.Length.Kilometre(indicadores.Select(indicador => indicador.AreaSemPercorrer ?? Mathematics.Model.Dimensions.Length.Kilometre.Zero).Sum(km => km.Value)) : default(Mathematics.Model.Dimensions.Length.Kilometre?);
        if (areaSemPercorrer.HasValue)
        {
            indicadoresObservable.Add(new("Area Sem Percorrida: ", areaSemPercorrer.ToString()));
        }
        // The worked distance is summed like the areas above, so a single reporting session shows
        // its own value unchanged.
        var distanciaTrabalhada = indicadores.Any(indicador => indicador.DistanciaTrabalhada.HasValue) ? new Mathematics.Model.Dimensions.Length.Kilometre(indicadores.Select(indicador => indicador.DistanciaTrabalhada ?? Mathematics.Model.Dimensions.Length.Kilometre.Zero).Sum(km => km.Value)) : default(Mathematics.Model.Dimensions.Length.Kilometre?);
        if (distanciaTrabalhada.HasValue)
        {
            indicadoresObservable.Add(new("Distância Trabalhada: ", distanciaTrabalhada.ToString()));
        }
        // The Where keeps sessions without a value out of the mean, so 10, none and 20 give 15
        // rather than 10. Because Any already passed, the filtered sequence is never empty and
        // Average cannot throw.
        var hectarePorHora = indicadores.Any(indicador => indicador.HectarePorHora.HasValue) ? new Mathematics.Model.Dimensions.Area.Hectare(indicadores.Where(i => i.HectarePorHora.HasValue).Select(indicador => indicador.HectarePorHora ?? Mathematics.Model.Dimensions.Area.Hectare.Zero).Average(hectare => hectare.Value)) : default(Mathematics.Model.Dimensions.Area.Hectare?);
        if (hectarePorHora.HasValue)
        {
            indicadoresObservable.Add(new("Ha Por Hora: ", hectarePorHora.ToString()));
        }
        // Idle engine seconds are summed and then formatted by Conversores.SecondsToString instead
        // of the unit's own ToString.
        var motorOcioso = indicadores.Any(indicador => indicador.MotorOcioso.HasValue) ? new Mathematics.Model.Dimensions.Time.Second(indicadores.Select(indicador => indicador.MotorOcioso ?? Mathematics.Model.Dimensions.Time.Second.Zero).Sum(sec => sec.Value)) : default(Mathematics.Model.Dimensions.Time.Second?);
        if (motorOcioso.HasValue)
        {
            indicadoresObservable.Add(new("Motor Ocioso: ", Conversores.SecondsToString(motorOcioso)));
        }
        // GetValueOrDefault turns a missing value into 0 before the float sum. The text uses the
        // current culture, so the decimal separator follows the user's locale.
        var qtdLitrosGastosIrrigacao = indicadores.Any(indicador => indicador.QtdLitrosGastosIrrigacao.HasValue) ? indicadores.Select(indicador => indicador.QtdLitrosGastosIrrigacao.GetValueOrDefault()).Sum(valor => valor) : default(float?);
        if (qtdLitrosGastosIrrigacao.HasValue)
        {
            indicadoresObservable.Add(new("Lt Gastos Irrigação: ", qtdLitrosGastosIrrigacao.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)));
        }
        // Enumerable.Sum over int uses checked arithmetic, so a total above int.MaxValue throws
        // OverflowException instead of wrapping.
        var qtdPontos = indicadores.Any(indicador => indicador.QtdPontos.HasValue) ? indicadores.Select(indicador => indicador.QtdPontos.GetValueOrDefault()).Sum(i => i) : default(int?);
        if (qtdPontos.HasValue)
        {
            indicadoresObservable.Add(new("Qtd. Pontos: ", qtdPontos.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)));
        }
        var qtdProdutoAtual = indicadores.Any(indicador => indicador.QtdProdutoAtual.HasValue) ? indicadores.Select(indicador => indicador.QtdProdutoAtual.GetValueOrDefault()).Sum(valor => valor) : default(float?);
        if (qtdProdutoAtual.HasValue)
        {
            indicadoresObservable.Add(new("Qtd.Produto Atual: ", qtdProdutoAtual.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)));
        }
        var qtdProdutoGasto = indicadores.Any(indicador => indicador.QtdProdutoGasto.HasValue) ? indicadores.Select(indicador => indicador.QtdProdutoGasto.GetValueOrDefault()).Sum(valor => valor) : default(float?);
        if (qtdProdutoGasto.HasValue)
        {
            indicadoresObservable.Add(new("Qtd.Produto Gasto: ", qtdProdutoGasto.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)));
        }
        // Activation counts are summed as int, in the same checked way as the point count above.
        var qtdVezesIrrigacaoAcionada = indicadores.Any(indicador => indicador.QtdVezesIrrigacaoAcionada.HasValue) ? indicadores.Select(indicador => indicador.QtdVezesIrrigacaoAcionada.GetValueOrDefault()).Sum(valor => valor) : default(int?);
        if (qtdVezesIrrigacaoAcionada.HasValue)
        {
            indicadoresObservable.Add(new("Vezes Irrigação Acionada: ", qtdVezesIrrigacaoAcionada.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)));
        }
        // Yield takes the highest session value, with missing values counted as 0.
        var rendimento = indicadores.Any(indicador => indicador.Rendimento.HasValue) ? indicadores.Select(indicador => indicador.Rendimento.GetValueOrDefault()).Max(valor => valor) : default(float?);
        if (rendimento.HasValue)
        {
            indicadoresObservable.Add(new("Rendimento: ", rendimento.Value.ToString(System.Globalization.CultureInfo.CurrentCulture)));
        }
        // Only sessions with a transit time enter the sum, so 120 s, none and 60 s give 180 s,
        // which is then formatted as time text.
        var tempoEmTranslado = indicadores.Any(indicador => indicador.TempoEmTranslado.HasValue) ? new Mathematics.Model.Dimensions.Time.Second(indicadores.Where(x => x.TempoEmTranslado.HasValue).Select(indicador => indicador.TempoEmTranslado ?? Mathematics.Model.Dimensions.Time.Second.Zero).Sum(time => time.Value)) : default(Mathematics.Model.Dimensions.Time.Second?);
        if (tempoEmTranslado.HasValue)
        {
            indicadoresObservable.Add(new("Tempo Em Translado: ", Conversores.SecondsToString(tempoEmTranslado)));
        }
        // Productive time follows the transit-time pattern: reporting sessions are summed and the
        // seconds are formatted by Conversores.
        var tempoProdutivo = indicadores.Any(indicador => indicador.TempoProdutivo.HasValue) ? new Mathematics.Model.Dimensions.Time.Second(indicadores.Where(x => x.TempoProdutivo.HasValue).Select(indicador => indicador.TempoProdutivo ?? Mathematics.Model.Dimensions.Time.Second.Zero).Sum(time => time.Value)) : default(Mathematics.Model.Dimensions.Time.Second?);
        if (tempoProdutivo.HasValue)
        {
            indicadoresObservable.Add(new("Tempo Em Produtivo: ", Conversores.SecondsToString(tempoProdutivo)));
        }
        // Taking the Max over reporting sessions only means a session with no data cannot appear
        // as 0 km/h. The Any check guarantees that the filtered sequence is non-empty, so Max does
        // not throw.
        var velocidadeMaxima = indicadores.Any(indicador => indicador.VelocidadeMaxima.HasValue) ? new Mathematics.Model.Dimensions.Speed.KilometrePerHour(indicadores.Where(i=>i.VelocidadeMaxima.HasValue).Select(indicador => indicador.VelocidadeMaxima ?? Mathematics.Model.Dimensions.Speed.KilometrePerHour.Zero).Max(kmPH => kmPH.Value)) : default(Mathematics.Model.Dimensions.Speed.KilometrePerHour?);
        if (velocidadeMaxima.HasValue)
        {
            indicadoresObservable.Add(new("Velocidade Máxima: ", velocidadeMaxima.ToString()));
        }
        // This shows the mean of the per-session averages, over reporting sessions only. For
        // example, averages 6, none and 9 km/h give 7.5 km/h.
        var velocidadeMedia = indicadores.Any(indicador => indicador.VelocidadeMedia.HasValue) ? new Mathematics.Model.Dimensions.Speed.KilometrePerHour(indicadores.Where(i => i.VelocidadeMedia.HasValue).Select(indicador => indicador.VelocidadeMedia ?? Mathematics.Model.Dimensions.Speed.KilometrePerHour.Zero).Average(kmPH => kmPH.Value)) : default(Mathematics.Model.Dimensions.Speed.KilometrePerHour?);
        if (velocidadeMedia.HasValue)
        {
            indicadoresObservable.Add(new("Velocidade Média: ", velocidadeMedia.ToString()));
        }
        // The filter matters most here: counting a missing session as 0 would always hide the real
        // minimum. For example, 4, none and 7 km/h give 4 km/h. This is the last row, so the rows
        // always appear in the order of these blocks.
        var velocidadeMinima = indicadores.Any(indicador => indicador.VelocidadeMinima.HasValue) ? new Mathematics.Model.Dimensions.Speed.KilometrePerHour(indicadores.Where(i => i.VelocidadeMinima.HasValue).Select(indicador => indicador.VelocidadeMinima ?? Mathematics.Model.Dimensions.Speed.KilometrePerHour.Zero).Min(kmPH => kmPH.Value)) : default(Mathematics.Model.Dimensions.Speed.KilometrePerHour?);
        if (velocidadeMinima.HasValue)
        {
            indicadoresObservable.Add(new("Velocidade Mínima: ", velocidadeMinima.ToString()));
        }
        return Task.CompletedTask;

    }
}
