/*
 * A mutable holder for one name, which defaults to an empty string.
 */
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho
{
    public class PlanejamentoItem
    {
        public PlanejamentoItem(string nome = "")
            => Nome = nome;

        public string Nome { get; set; }
    }
}
