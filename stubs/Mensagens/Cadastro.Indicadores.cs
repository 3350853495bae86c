// Stand-in for the maker's message contracts (not available): what the indicator sets of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Modulo*.Indicadores share.
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using System.Reflection;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens;

/// <summary>Reads a session's indicator values into the typed properties of an indicator set.</summary>
internal static class LeitorIndicadores
{
    /// <summary>
    /// Each value goes to the property of its name (case ignored), converted to the property's type: a float as it is, an
    /// integer rounded, a unit (Hectare, Second, …) through its constructor from float. Names with no property are ignored;
    /// properties with no value stay null.
    /// </summary>
    public static T Ler<T>(IEnumerable<ValorIndicador>? valores) where T : new()
    {
        T indicadores = new();
        foreach (ValorIndicador valor in valores ?? [])
        {
            if (typeof(T).GetProperty(valor.Nome, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) is not { CanWrite: true } propriedade)
                continue;
            Type tipo = Nullable.GetUnderlyingType(propriedade.PropertyType) ?? propriedade.PropertyType;
            propriedade.SetValue(indicadores, tipo.IsPrimitive ? Convert.ChangeType(valor.Valor, tipo) : Activator.CreateInstance(tipo, valor.Valor));
        }
        return indicadores;
    }
}
