// Stand-in for the maker's Solribex core library (not available): the no-value type and the
// extension methods src calls on tasks and sequences.
using System.Diagnostics.CodeAnalysis;

namespace Solribex;

/// <summary>The "no value" type argument (a use case without input or output).</summary>
public readonly struct Void;

public static class SolribexExtensions
{
    /// <summary>Returns the task itself: awaiting it resumes on the captured context (ConfigureAwait(true)).</summary>
    public static Task WithSync(this Task task) => task;

    /// <inheritdoc cref="WithSync(Task)"/>
    public static Task<T> WithSync<T>(this Task<T> task) => task;

    /// <summary>Gives the first element of <paramref name="source"/>; false when it is empty.</summary>
    public static bool TryGetFirst<T>(this IEnumerable<T> source, [MaybeNullWhen(false)] out T first)
    {
        using var enumerator = source.GetEnumerator();
        if (enumerator.MoveNext())
        {
            first = enumerator.Current;
            return true;
        }
        first = default;
        return false;
    }

    /// <summary>A read-only view of <paramref name="source"/> that hides its collection type.</summary>
    public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> source)
    {
        foreach (var item in source)
            yield return item;
    }
}
