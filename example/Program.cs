/*
 * Loads the data file named on the command line, opens the job registry and then applies each line
 * of standard input, through reflection, to the screen on top of the navigation stack. After every
 * step the single-threaded context is drained until quiet and the top screen's properties are
 * printed. A line is either a host command ("servidor", "carregar"), an assignment "path = value",
 * the name of a command property, or a public method name followed by space-separated arguments.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Solribex.Maquina.Agromapas.Exemplo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Color = Solribex.Mathematics.Model.Drawing.Color;

// The start: loads the data file into the server stand-in, opens the job registry and applies each
// line of standard input to the screen on top, as a bound view would (README: "Exemplo").
if (args.Length < 1)
{
    Console.Error.WriteLine("uso: dotnet run --project example -- <dados.json>");
    return 2;
}

using var hospedagem = new Hospedagem(Console.Out);
// Assentar returns only after this long with nothing posted, so each step takes at least 1.1 s.
var silencio = TimeSpan.FromMilliseconds(1100);
Executar(() => hospedagem.Servidor.CarregarAsync(args[0]));
hospedagem.AbrirRegistro();
hospedagem.Contexto.Assentar(silencio);
Imprimir();

while (Console.ReadLine() is { } linha)
{
    linha = linha.Trim();
    if (linha.Length == 0 || linha.StartsWith('#')) continue;
    if (linha == "sair") break;
    Console.WriteLine($"> {linha}");
    // A failing line is reported with "!" and the loop goes on; reflection wraps a method's
    // exception in TargetInvocationException, so its inner message is shown.
    try { Aplicar(linha); }
    catch (Exception e) { Console.WriteLine($"! {(e is TargetInvocationException { InnerException: { } i } ? i.Message : e.Message)}"); }
    hospedagem.Contexto.Assentar(silencio);
    Imprimir();
}
return 0;

void Executar(Func<Task> acao)
{
    // The task is started, the context drained, and its exception rethrown only if it has finished
    // by then; a task still pending is left running unreported.
    var tarefa = acao();
    hospedagem.Contexto.Assentar(silencio);
    if (tarefa.IsCompleted) tarefa.GetAwaiter().GetResult();
}

void Aplicar(string linha)
{
    var tela = hospedagem.Navegacao.Top ?? throw new InvalidOperationException("nenhuma tela aberta");
    // At most two trimmed parts, split at the first space: "servidor conectado" gives ["servidor",
    // "conectado"].
    var partes = linha.Split(' ', 2, StringSplitOptions.TrimEntries);
    if (partes[0] == "servidor") { Executar(() => hospedagem.DefinirConexao(partes[1] == "conectado")); return; }
    if (partes[0] == "carregar") { Executar(() => hospedagem.Servidor.CarregarAsync(partes[1])); return; }

    var igual = linha.IndexOf('=');
    // A line starting with '=' is not an assignment. Example "Lista[2].Nome = x": the last dot
    // gives target Resolver(tela, "Lista[2]") and property "Nome".
    if (igual > 0)
    {
        var caminho = linha[..igual].Trim();
        var alvo = tela;
        var ponto = caminho.LastIndexOf('.');
        if (ponto > 0) { alvo = Resolver(tela, caminho[..ponto]); caminho = caminho[(ponto + 1)..]; }
        var propriedade = alvo.GetType().GetProperty(caminho) ?? throw new InvalidOperationException($"propriedade desconhecida: {caminho}");
        propriedade.SetValue(alvo, Converter(tela, linha[(igual + 1)..].Trim(), propriedade.PropertyType));
        return;
    }

    // The command runs with a null parameter; its work lands on the context and runs in the drain
    // that follows.
    if (tela.GetType().GetProperty(partes[0])?.GetValue(tela) is ICommand comando)
    {
        comando.Execute(null);
        return;
    }

    var argumentos = partes.Length > 1 ? partes[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : [];
    // The first public method with that name and argument count wins; since arguments split on
    // spaces, none may contain one.
    var metodo = tela.GetType().GetMethods().FirstOrDefault(m => m.Name == partes[0] && m.GetParameters().Length == argumentos.Length)
        ?? throw new InvalidOperationException($"comando desconhecido: {partes[0]}");
    var valores = metodo.GetParameters().Select((p, i) => Converter(tela, argumentos[i], p.ParameterType)).ToArray();
    // A non-Task return counts as already done, so Executar only drains.
    Executar(() => metodo.Invoke(tela, valores) as Task ?? Task.CompletedTask);
}

// "Lista[i]" is item i of a collection property; a plain name is that property.
object Resolver(object tela, string caminho)
{
    // "Lista[2]" gives nome "Lista" and indice 2; ElementAt walks the collection to that item.
    var colchete = caminho.IndexOf('[');
    var nome = colchete < 0 ? caminho : caminho[..colchete];
    var valor = tela.GetType().GetProperty(nome)?.GetValue(tela) ?? throw new InvalidOperationException($"propriedade desconhecida: {nome}");
    if (colchete < 0) return valor;
    var indice = int.Parse(caminho[(colchete + 1)..caminho.IndexOf(']')]);
    return ((IEnumerable)valor).Cast<object>().ElementAt(indice);
}

object? Converter(object tela, string texto, Type tipo)
{
    // Checked first, so a value such as "Lista[0]" assigns an existing item of the screen rather
    // than parsed text.
    if (texto.EndsWith(']') && texto.Contains('[')) return Resolver(tela, texto);
    var destino = Nullable.GetUnderlyingType(tipo) ?? tipo;
    if (texto == "null") return null;
    if (destino.IsEnum) return Enum.Parse(destino, texto, true);
    // The '#' is optional; the hex digits are read as one uint for Color.FromArgb, the form Texto
    // prints.
    if (destino == typeof(Color)) return Color.FromArgb(uint.Parse(texto.TrimStart('#'), NumberStyles.HexNumber));
    // Parsed in the current culture, so decimal separators follow the machine's settings.
    return TypeDescriptor.GetConverter(destino).ConvertFromString(null, CultureInfo.CurrentCulture, texto);
}

void Imprimir()
{
    // Scalar properties print in name order; collections follow, one line per item from a snapshot
    // list; other properties are left out.
    var tela = hospedagem.Navegacao.Top;
    if (tela is null) { Console.WriteLine("(nenhuma tela)"); return; }
    Console.WriteLine($"== {tela.GetType().Name}");
    var colecoes = new List<(string Nome, IEnumerable Itens)>();
    foreach (var propriedade in tela.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(p => p.Name))
    {
        var valor = Ler(tela, propriedade);
        if (valor is IEnumerable itens and not string) colecoes.Add((propriedade.Name, itens));
        else if (Escalar(propriedade.PropertyType)) Console.WriteLine($"{propriedade.Name} = {Texto(valor)}");
    }
    foreach (var (nome, itens) in colecoes)
    {
        var i = 0;
        foreach (var item in itens.Cast<object>().ToList())
            Console.WriteLine($"{nome}[{i++}]: {Descrever(item)}");
    }
}

string Descrever(object? item)
{
    // Lists public non-indexer scalar properties joined by "; ", dropping non-string ones whose
    // text is empty.
    if (item is null || Escalar(item.GetType())) return Texto(item);
    return string.Join("; ", item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
        .Where(p => Escalar(p.PropertyType) && p.GetIndexParameters().Length == 0)
        .Where(p => p.PropertyType == typeof(string) || Texto(Ler(item, p)) != "")
        .Select(p => $"{p.Name}={Texto(Ler(item, p))}"));
}

static object? Ler(object alvo, PropertyInfo propriedade)
{
    // Indexers have no single value; a getter's exception becomes "<message>" text so printing
    // continues.
    if (propriedade.GetIndexParameters().Length > 0) return null;
    try { return propriedade.GetValue(alvo); }
    catch (TargetInvocationException e) { return $"<{e.InnerException?.Message}>"; }
}

static string? Texto(object? valor) => valor is Color cor ? $"#{cor.Value:X8}" : valor?.ToString();

// Values a view shows as text: numbers, text, dates, enums, the maths library's values, records
// (identities), whose text lists their parts, and a map layer's record collections (left out while empty).
static bool Escalar(Type tipo)
{
    // Beyond plain values: value types from Solribex.Mathematics namespaces, record types (found
    // by their "<Clone>$" method) and types whose direct base is a closed ColecaoRegistros<>.
    tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
    return tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime)
        || (tipo.IsValueType && tipo.Namespace?.StartsWith("Solribex.Mathematics") == true)
        || tipo.GetMethod("<Clone>$") is not null
        || tipo.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(ColecaoRegistros<>);
}
