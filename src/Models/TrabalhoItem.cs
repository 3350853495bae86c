/*
 * Bindable pairing of a job with its job-per-application, plus a checked flag. The properties
 * raise PropertyChanged only on an actual change.
 */
using System.ComponentModel;
using System.Diagnostics;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public class TrabalhoItem : INotifyPropertyChanged
{
    /// <summary>
    /// Defaults to false, unlike DispositivoItem and SessaoDeTrabalhoItem, which start checked.
    /// </summary>
    private bool isChecked;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Trabalho trabalho;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TrabalhoPorAplicacao trabalhoPorAplicacao;

    public TrabalhoItem(Trabalho trabalho, TrabalhoPorAplicacao trabalhoPorAplicacao)
    {
        // Assigns the fields directly, bypassing the setters, so construction raises no
        // PropertyChanged.
        this.trabalho = trabalho;
        this.trabalhoPorAplicacao = trabalhoPorAplicacao;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public Trabalho Trabalho
    {
        get => trabalho;
        set
        {
            // Object.Equals handles null on either side and otherwise uses the type's own Equals,
            // so an equal replacement raises nothing.
            if (Equals(trabalho, value)) return;
            trabalho = value;
            OnPropertyChanged(nameof(Trabalho));
        }
    }

    public TrabalhoPorAplicacao TrabalhoPorAplicacao
    {
        get => trabalhoPorAplicacao;
        set
        {
            if (Equals(trabalhoPorAplicacao, value)) return;
            trabalhoPorAplicacao = value;
            OnPropertyChanged(nameof(TrabalhoPorAplicacao));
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

    /// <summary>
    /// Raises PropertyChanged only when a handler is attached.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
