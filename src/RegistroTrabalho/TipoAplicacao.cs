/*
 * Pairs an application-type identity with a name; both are set on construction and can be replaced
 * later.
 */
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho
{
    public class TipoAplicacao
    {
        /// <summary>
        /// Stores both arguments as given, without checking them.
        /// </summary>
        public TipoAplicacao(IdentidadeTipoAplicacao identidadeTipoAplicacao, string nome)
        {
            IdTipoAplicacao = identidadeTipoAplicacao;
            Nome = nome;
        }

        public IdentidadeTipoAplicacao IdTipoAplicacao { get; set; }
        public string Nome { get; set; }
    }
}
