// Stand-in for the maker's Solribex.Framework messaging (not available): request/response bus with
// per-type request handlers and transient event subscriptions, and the result type of its queries.
using System.Diagnostics.CodeAnalysis;

namespace Solribex.Framework.Aplicacao.Messaging;

/// <summary>Marks a request whose handler answers a <typeparamref name="TResponse"/>.</summary>
public interface IRequest<TResponse>;

/// <summary>An event handler that stays registered until its subscription is disposed.</summary>
public delegate Task TransientEventMessageHandler<TEvent>(TEvent notification, CancellationToken ct);

/// <summary>A query answer: a value (or none) and a warning.</summary>
public sealed class Result<TValue, TWarning>
{
    private readonly TValue? value;
    private readonly TWarning warning;

    public Result(TValue value, TWarning warning)
    {
        this.value = value;
        this.warning = warning;
        IsSuccess = value is not null;
    }

    public Result(TWarning warning) => this.warning = warning;

    /// <summary>True when a value is held.</summary>
    public bool IsSuccess { get; }

    public TValue Value => IsSuccess ? value! : throw new InvalidOperationException($"The result holds no value (warning: {warning}).");

    public bool TryGetValue([MaybeNullWhen(false)] out TValue value, out TWarning warning)
    {
        value = this.value;
        warning = this.warning;
        return IsSuccess;
    }
}

public sealed class Bus
{
    private readonly Lock gate = new();
    private readonly Dictionary<Type, Delegate> requestHandlers = [];
    private readonly Dictionary<Type, List<Delegate>> eventHandlers = [];

    /// <summary>Hands <paramref name="request"/> to the handler registered for its runtime type.</summary>
    public Task<TResponse> Send<TResponse>(IRequest<TResponse> request)
    {
        ArgumentNullException.ThrowIfNull(request);
        Delegate? handler;
        lock (gate)
            requestHandlers.TryGetValue(request.GetType(), out handler);
        return handler is Func<IRequest<TResponse>, TResponse> answer
            ? Task.FromResult(answer(request))
            : throw new InvalidOperationException($"No handler answers {request.GetType().Name} with {typeof(TResponse).Name}.");
    }

    /// <summary>Registers (or replaces) the handler of <typeparamref name="TRequest"/>; its answers complete synchronously.</summary>
    public void RegisterRequestHandler<TRequest, TResponse>(Func<TRequest, TResponse> handler) where TRequest : IRequest<TResponse>
    {
        ArgumentNullException.ThrowIfNull(handler);
        Func<IRequest<TResponse>, TResponse> answer = request => handler((TRequest)request);
        lock (gate)
            requestHandlers[typeof(TRequest)] = answer;
    }

    /// <summary>Keeps <paramref name="handler"/> for <typeparamref name="TEvent"/> until the returned subscription is disposed.</summary>
    public IDisposable RegisterEventHandler<TEvent>(TransientEventMessageHandler<TEvent> handler)
    {
        ArgumentNullException.ThrowIfNull(handler);
        lock (gate)
        {
            if (!eventHandlers.TryGetValue(typeof(TEvent), out var handlers))
                eventHandlers[typeof(TEvent)] = handlers = [];
            handlers.Add(handler);
        }
        return new Subscription(() =>
        {
            lock (gate)
                eventHandlers[typeof(TEvent)].Remove(handler);
        });
    }

    /// <summary>Awaits, one after another, every handler registered for <typeparamref name="TEvent"/> when called.</summary>
    public async Task Publish<TEvent>(TEvent evento)
    {
        Delegate[] snapshot;
        lock (gate)
            snapshot = eventHandlers.TryGetValue(typeof(TEvent), out var handlers) ? [.. handlers] : [];
        foreach (TransientEventMessageHandler<TEvent> handler in snapshot)
            await handler(evento, CancellationToken.None);
    }

    private sealed class Subscription(Action unsubscribe) : IDisposable
    {
        private Action? unsubscribe = unsubscribe;

        public void Dispose() => Interlocked.Exchange(ref unsubscribe, null)?.Invoke();
    }
}
