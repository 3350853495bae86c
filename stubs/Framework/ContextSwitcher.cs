// Stand-in for the maker's Solribex.Threading (not available): switching an async method onto a
// synchronization context.
using System.Runtime.CompilerServices;

namespace Solribex.Threading;

public static class ContextSwitcher
{
    /// <summary>
    /// Awaiting it goes on at once when already on <paramref name="context"/>; otherwise the rest of
    /// the method is posted to <paramref name="context"/>, so it runs there and later awaits capture it.
    /// </summary>
    public static ContextSwitch SwitchTo(this SynchronizationContext context)
    {
        ArgumentNullException.ThrowIfNull(context);
        return new(context);
    }
}

/// <summary>
/// The awaitable of <see cref="ContextSwitcher.SwitchTo"/>. Not a Task: the runtime never runs a
/// Task continuation inline on a thread whose context is a derived SynchronizationContext (it
/// queues it to the thread pool), so only posting the continuation itself lands it on the context.
/// </summary>
public readonly struct ContextSwitch(SynchronizationContext context) : INotifyCompletion
{
    public ContextSwitch GetAwaiter() => this;

    public bool IsCompleted => ReferenceEquals(SynchronizationContext.Current, context);

    public void OnCompleted(Action continuation) => context.Post(static state => ((Action)state!)(), continuation);

    public void GetResult() { }
}
