using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.Indicadores;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

internal sealed class CalculadorIndicadorPulverizacao : ICalculadoraIndicadores
{
    public Task CalculadorIndicator(
        IdentidadeDispositivo identidade,
        List<SessaoDeTrabalho> sessoesDeTrabalho,
        ObservableCollection<IndicadorItem> indicadoresObservable
    )
    {
        ArgumentNullException.ThrowIfNull(identidade);
        ArgumentNullException.ThrowIfNull(sessoesDeTrabalho);
        ArgumentNullException.ThrowIfNull(indicadoresObservable);
        
        // Null when the list is empty; only the first session's sections are summed. The
        // null-forgiving Largura!.Value still throws when any section has no width.
        var summarySeasonTime = sessoesDeTrabalho.FirstOrDefault()?.Secoes.Sum(s => s.Largura!.Value);
        // Cleared before the summaries are built, so an exception in Criar leaves the view with no
        // indicators.
        indicadoresObservable.Clear();
        
        // One summary per session, in session order; an empty list yields an empty list.
        var pulverizacaoIndicatorsSummary = sessoesDeTrabalho
            .Select(sessaoDeTrabalho => IndicadoresPulverizacao.Criar(sessaoDeTrabalho.ColecaoValorIndicador!)).ToList();            

        if (pulverizacaoIndicatorsSummary is null)
            return Task.CompletedTask;

        return Task.CompletedTask;
    }
}
