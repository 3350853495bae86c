// Stand-in for the maker's login presentation module (not available): the result a screen gives
// when it leaves.
namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin;

public enum ActionModeloApresentacao
{
    Pop,
}
