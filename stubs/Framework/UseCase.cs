// Stand-in for the maker's Solribex.Presentation.View use cases (not available): the base of the
// presentation models and the presenter that holds one.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Solribex.Presentation.View.UseCase;

/// <summary>A presentation model run with a <typeparamref name="TIn"/> that gives a <typeparamref name="TOut"/> when it leaves.</summary>
public abstract class PresentationModelBase<TIn, TOut> : INotifyPropertyChanged, IDisposable
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>Starts the model (called by the navigation when it is pushed).</summary>
    public Task RunAsync(TIn input) => OnRunStarting(input);

    /// <summary>Finishes the model (called by the navigation when it is popped).</summary>
    public Task FinishAsync() => OnRunFinishing();

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected virtual Task OnRunStarting(TIn input) => Task.CompletedTask;

    protected virtual Task OnRunFinishing() => Task.CompletedTask;

    protected virtual void Dispose(bool disposing)
    { }
}

/// <summary>Holds the model of a screen.</summary>
public class PresenterBase<TModel, TIn, TOut>(TModel model) where TModel : PresentationModelBase<TIn, TOut>
{
    public TModel Model { get; } = model;
}
