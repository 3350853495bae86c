// Stand-in for the maker's login presentation services (not available): the connection state,
// set by the host.
namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.Services;

public sealed class ServicoMonitoramento
{
    public bool IsOnline { get; set; }
}
