/*
 * Bindable view of one work session, together with its optional job and job-per-application. Start
 * and end date and time strings are formatted once in the constructor from the session passed in.
 * They are get-only, so replacing SessaoDeTrabalho later leaves them unchanged. Every settable
 * property raises PropertyChanged only when the new value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public class SessaoDeTrabalhoItem : INotifyPropertyChanged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Trabalho? trabalho;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TrabalhoPorAplicacao? trabalhoPorAplicacao;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SessaoDeTrabalho sessaoDeTrabalho;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isVisible;
    /// <summary>
    /// Starts checked, unlike isVisible, which starts false.
    /// </summary>
    private bool isChecked = true;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IEnumerable<AlarmeItem> alarmeItens = Array.Empty<AlarmeItem>();

    public SessaoDeTrabalhoItem(
        Trabalho? trabalho, 
        TrabalhoPorAplicacao? trabalhoPorAplicacao, 
        SessaoDeTrabalho sessaoDeTrabalho
    )
    {
        // These go through the setters, but no handler can be attached yet, so no event is
        // observed.
        Trabalho = trabalho;
        TrabalhoPorAplicacao = trabalhoPorAplicacao;
        SessaoDeTrabalho = sessaoDeTrabalho;
        // In a custom format, "/" is replaced by the current culture's date separator, so the
        // output is not always slash-separated. "HH" gives 24-hour time.
        DataInicio = SessaoDeTrabalho.Identidade.DataInicio.ToDateTime().ToString("dd/MM/yyyy");
        DataFim = SessaoDeTrabalho.DataFim.ToDateTime().ToString("dd/MM/yyyy");
        HoraInicio = SessaoDeTrabalho.Identidade.DataInicio.ToDateTime().ToString("HH:mm:ss");
        HoraFim = SessaoDeTrabalho.DataFim.ToDateTime().ToString("HH:mm:ss");
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public Trabalho? Trabalho
    {
        get => trabalho;
        set
        {
            // Object.Equals handles null on either side and otherwise uses the type's own Equals.
            if (Equals(trabalho, value)) return;
            trabalho = value;
            OnPropertyChanged(nameof(Trabalho));
        }
    }

    public IEnumerable<AlarmeItem> AlarmeItens
    {
        get => alarmeItens;
        set
        {
            // For arrays and lists, Equals compares references, so a new sequence with the same
            // alarms still raises the event.
            if (Equals(alarmeItens, value)) return;
            alarmeItens = value;
            OnPropertyChanged(nameof(AlarmeItens));
        }
    }

    public TrabalhoPorAplicacao? TrabalhoPorAplicacao
    {
        get => trabalhoPorAplicacao;
        set
        {
            if (Equals(trabalhoPorAplicacao, value)) return;
            trabalhoPorAplicacao = value;
            OnPropertyChanged(nameof(TrabalhoPorAplicacao));
        }
    }

    public SessaoDeTrabalho SessaoDeTrabalho
    {
        get => sessaoDeTrabalho;
        set
        {
            if (Equals(sessaoDeTrabalho, value)) return;
            sessaoDeTrabalho = value;
            OnPropertyChanged(nameof(SessaoDeTrabalho));
        }
    }

    public string DataInicio { get; }

    public string HoraInicio { get; }

    public string DataFim { get; }

    public string HoraFim { get; }

    public bool IsVisible
    {
        get => isVisible;
        set
        {
            if (isVisible == value) return;
            isVisible = value;
            OnPropertyChanged(nameof(IsVisible));
        }
    }


    public bool IsChecked
    {
        get { return isChecked; }
        set
        {
            if (value != isChecked)
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
