/*
 * Wraps a Dispositivo with a checked flag and a display name, both bindable. Each setter raises
 * PropertyChanged only when the value really changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;


public class DispositivoItem : INotifyPropertyChanged
{
    /// <summary>
    /// Starts checked, so every new device is selected by default.
    /// </summary>
    private bool isChecked = true;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? nome = string.Empty;

    public DispositivoItem(Dispositivo dispositivo)
    {
        Dispositivo = dispositivo;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public Dispositivo Dispositivo { get; }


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

    public string? Nome
    {
        get => nome;
        set
        {
            // The ordinal comparison treats names that differ only in case as a change.
            if (string.Equals(nome, value, StringComparison.Ordinal)) return;
            nome = value;
            OnPropertyChanged("Nome");
        }
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
