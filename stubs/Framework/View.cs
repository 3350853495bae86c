// Stand-in for the maker's Solribex.Presentation.View (not available): disposable bag, message
// dialog written to a TextWriter, commands and the navigation stack of presentation models.
using System.Collections;
using System.Windows.Input;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Presentation.View;

/// <summary>Holds disposables and disposes them all (once) when it is disposed.</summary>
public sealed class DisposableContainer(params IDisposable[] disposables) : IDisposable, IEnumerable<IDisposable>
{
    private readonly Lock gate = new();
    private readonly List<IDisposable> items = [.. disposables];

    public void Dispose()
    {
        IDisposable[] toDispose;
        lock (gate)
        {
            toDispose = [.. items];
            items.Clear();
        }
        foreach (var disposable in toDispose)
            disposable.Dispose();
    }

    public IEnumerator<IDisposable> GetEnumerator()
    {
        lock (gate)
            return ((IEnumerable<IDisposable>)[.. items]).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public enum EventLevel
{
    Error,
}

public enum MessageDialogResult
{
    Ok,
}

/// <summary>Shows messages as lines written to a <see cref="TextWriter"/>; every answer is Ok.</summary>
public sealed class MessageDialog(TextWriter writer)
{
    public async Task<MessageDialogResult> ShowAsync(string message, string title, EventLevel level, MessageDialogResult buttons = MessageDialogResult.Ok)
    {
        await writer.WriteLineAsync($"[{level}] {title}: {message}");
        return MessageDialogResult.Ok;
    }
}

public enum SynchronizationBehavior
{
    /// <summary>The action runs on the thread that executes the command.</summary>
    Synchronous,
}

/// <summary>A command that runs its action (or starts its task) when executed; it can always execute.</summary>
public sealed class SynchronizedCommand : ICommand
{
    private readonly Func<Task> execute;

    public SynchronizedCommand(Action execute)
        : this(() => { execute(); return Task.CompletedTask; })
    { }

    public SynchronizedCommand(Func<Task> execute) => this.execute = execute;

    /// <summary>Only <see cref="SynchronizationBehavior.Synchronous"/> exists; the flag's meaning is not visible from the callers.</summary>
    public SynchronizedCommand(Action execute, SynchronizationBehavior behavior, bool flag)
        : this(execute)
    { }

    public event EventHandler? CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object? parameter) => true;

    public void Execute(object? parameter) => _ = execute();
}

/// <summary>The stack of running presentation models; a push completes when its model is popped.</summary>
public sealed class NavigationController
{
    private readonly Lock gate = new();
    private readonly List<(object Model, object Completion)> stack = [];

    /// <summary>The model on top of the stack, or null when it is empty.</summary>
    public object? Top
    {
        get
        {
            lock (gate)
                return stack.Count == 0 ? null : stack[^1].Model;
        }
    }

    /// <summary>Pushes the presenter's model, runs it with <paramref name="input"/> and gives its result when it is popped.</summary>
    public async Task<TOut?> PushAsync<TModel, TIn, TOut>(PresenterBase<TModel, TIn, TOut> presenter, TIn input)
        where TModel : PresentationModelBase<TIn, TOut>
    {
        var model = presenter.Model;
        var popped = new TaskCompletionSource<TOut?>();
        lock (gate)
            stack.Add((model, popped));
        try
        {
            await model.RunAsync(input);
        }
        catch
        {
            lock (gate)
                stack.RemoveAll(entry => ReferenceEquals(entry.Model, model));
            throw;
        }
        return await popped.Task;
    }

    /// <inheritdoc cref="PushAsync{TModel, TIn, TOut}(PresenterBase{TModel, TIn, TOut}, TIn)"/>
    public Task PushAsync<TModel, TIn>(PresenterBase<TModel, TIn, Void> presenter, TIn input)
        where TModel : PresentationModelBase<TIn, Void>
        => PushAsync<TModel, TIn, Void>(presenter, input);

    /// <summary>Pops <paramref name="model"/> with no result; false when it was not on the stack.</summary>
    public Task<bool> PopAsync<TIn, TOut>(PresentationModelBase<TIn, TOut> model) => PopAsync(model, default(TOut)!);

    /// <summary>Pops <paramref name="model"/>, finishes it and completes its push with <paramref name="result"/>; false when it was not on the stack.</summary>
    public async Task<bool> PopAsync<TIn, TOut>(PresentationModelBase<TIn, TOut> model, TOut result)
    {
        object? completion = null;
        lock (gate)
        {
            var index = stack.FindLastIndex(entry => ReferenceEquals(entry.Model, model));
            if (index < 0)
                return false;
            completion = stack[index].Completion;
            stack.RemoveAt(index);
        }
        await model.FinishAsync();
        ((TaskCompletionSource<TOut?>)completion).TrySetResult(result);
        return true;
    }
}
