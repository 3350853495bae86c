/*
 * Immutable name/value pair for display. A null or empty value is stored as "N/A".
 */
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public class IndicadorItem
{
    public IndicadorItem(string nome, string valor)
    {
        Nome = nome;
        Valor = string.IsNullOrEmpty(valor) ? "N/A" : valor;
    }

    public string Nome { get; }
    public string Valor { get; }
}
