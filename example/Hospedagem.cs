/*
 * Builds the example's host: a single-threaded context installed as current, a bus with an
 * in-memory server built on it, and a service provider holding the presentation container plus the
 * host's own services. A caller opens the first screen with AbrirRegistro and must then drive
 * Contexto (Assentar) so the posted continuations run. Dispose restores the context that was
 * current before.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Dependency.Scope;
using Solribex.Maquina.Agromapas.ModeloApresentacao.DependencyInversion;
using Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.Services;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Servidor;

namespace Solribex.Maquina.Agromapas.Exemplo;

/// <summary>
/// The app shell's part: the container from ModeloApresentacaoContainerRegistration plus the host
/// services, the bus wired to the in-memory server, on one single-threaded context.
/// </summary>
public sealed class Hospedagem : IDisposable
{
    /// <summary>
    /// Read in the field initializer, before the constructor body replaces the current context, so
    /// Dispose can put it back.
    /// </summary>
    private readonly SynchronizationContext? anterior = SynchronizationContext.Current;

    public Hospedagem(TextWriter saida)
    {
        // Property initializers have already run here, so Contexto, Bus, Navegacao and
        // Monitoramento exist; setting the context first makes later awaits on this thread capture
        // it.
        SynchronizationContext.SetSynchronizationContext(Contexto);
        Servidor = new ServidorEmMemoria(Bus);

        var servicos = new ServiceCollection();
        new ModeloApresentacaoContainerRegistration().Register(servicos);
        // The host's own instances go in as singletons, so screens resolved from the provider
        // share the very bus, navigation, dialog, context and monitoring the host drives.
        servicos.AddSingleton(Bus);
        servicos.AddSingleton(Navegacao);
        servicos.AddSingleton(new MessageDialog(saida));
        servicos.AddSingleton<SynchronizationContext>(Contexto);
        servicos.AddSingleton(Monitoramento);
        // Open generic registrations let any Factory<T> or PresenterBase<,,> close on demand; the
        // presenter gets its model through its constructor.
        servicos.AddTransient(typeof(Factory<>));
        servicos.AddTransient(typeof(PresenterBase<,,>));
        Provedor = servicos.BuildServiceProvider();
    }

    public ContextoUnico Contexto { get; } = new();
    public Bus Bus { get; } = new();
    public ServidorEmMemoria Servidor { get; }
    public NavigationController Navegacao { get; } = new();
    public ServicoMonitoramento Monitoramento { get; } = new() { IsOnline = true };
    public ServiceProvider Provedor { get; }

    /// <summary>Pushes the job registry, the first screen.</summary>
    public void AbrirRegistro() =>
        _ = Navegacao.PushAsync(Provedor.GetRequiredService<PresenterBase<ModeloApresentacaoRegistroTrabalho, Void, ActionModeloApresentacao>>(), default);

    /// <summary>Changes the server's connection state; the monitoring service follows it.</summary>
    public async Task DefinirConexao(bool conectado)
    {
        // The server changes first; IsOnline follows only once that await completes, and not at
        // all if it throws.
        await Servidor.DefinirConectadoAsync(conectado);
        Monitoramento.IsOnline = conectado;
    }

    public void Dispose()
    {
        Provedor.Dispose();
        SynchronizationContext.SetSynchronizationContext(anterior);
    }
}
