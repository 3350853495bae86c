using System.Collections.Concurrent;

namespace Solribex.Maquina.Agromapas.Exemplo;

/// <summary>
/// A single-threaded SynchronizationContext, as a UI thread would have: every posted continuation
/// runs on the thread that calls <see cref="Assentar"/>.
/// </summary>
public sealed class ContextoUnico : SynchronizationContext
{
    private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> fila = [];

    public override void Post(SendOrPostCallback d, object? state) => fila.Add((d, state));

    /// <summary>
    /// Runs the posted work until nothing has been posted for <paramref name="silencio"/>: the
    /// screen's work has settled (the in-memory server answers at once, so only timers wait).
    /// </summary>
    public void Assentar(TimeSpan silencio)
    {
        while (fila.TryTake(out var item, silencio))
            item.Callback(item.State);
    }
}
