using System.Globalization;
using Solribex.Maquina.Agromapas.Exemplo;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>
/// Runs the screens as the program joins them: the host's wiring, loaded with a data file made for
/// the test, on the host's single-threaded context, in pt-BR as the host runs.
/// </summary>
internal sealed class SessaoDeTeste : IDisposable
{
    private readonly string arquivo = Path.GetTempFileName();
    private readonly CultureInfo culturaAnterior = CultureInfo.CurrentCulture;

    public SessaoDeTeste(string json)
    {
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
        Hospedagem = new Hospedagem(Saida);
        Carregar(json);
    }

    public StringWriter Saida { get; } = new();
    public Hospedagem Hospedagem { get; }

    /// <summary>The screen on top of the navigation stack.</summary>
    public T Tela<T>() => Assert.IsType<T>(Hospedagem.Navegacao.Top);

    /// <summary>Runs the posted work until it has settled; timers in the screens wait one second.</summary>
    public void Assentar(int silencioMs = 50) => Hospedagem.Contexto.Assentar(TimeSpan.FromMilliseconds(silencioMs));

    public void Carregar(string json)
    {
        File.WriteAllText(arquivo, json);
        _ = Hospedagem.Servidor.CarregarAsync(arquivo);
        Assentar();
    }

    public T AbrirRegistro<T>()
    {
        Hospedagem.AbrirRegistro();
        Assentar();
        return Tela<T>();
    }

    public void Dispose()
    {
        Hospedagem.Dispose();
        CultureInfo.CurrentCulture = culturaAnterior;
        File.Delete(arquivo);
    }
}
