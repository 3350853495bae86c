// Stand-in for the maker's Solribex.Framework dependency scope (not available): a factory that
// resolves a new instance from the service provider on each call.
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Framework.Dependency.Scope;

public sealed class Factory<T>(IServiceProvider provider) where T : notnull
{
    /// <summary>Resolves a <typeparamref name="T"/>; a transient registration gives a new one each call.</summary>
    public T Create() => provider.GetRequiredService<T>();
}
