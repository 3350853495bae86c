// Stand-in for the maker's Solribex.Infraestrutura dependency container (not available): registration
// descriptions that are handed on to Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Infraestrutura.Dependency;

/// <summary>A service type, its implementation, its lifetime and the extra service types resolved to it.</summary>
public sealed class ContainerRegistration(Type serviceType, Type implementationType, ServiceLifetime lifetime, IEnumerable<Type>? extraServiceTypes = null)
{
    public Type ServiceType { get; } = serviceType;
    public Type ImplementationType { get; } = implementationType;
    public ServiceLifetime Lifetime { get; } = lifetime;
    public IReadOnlyList<Type> ExtraServiceTypes { get; } = [.. extraServiceTypes ?? []];

    /// <summary>The same registration, also resolved as <paramref name="serviceTypes"/>.</summary>
    internal ContainerRegistration WithServiceTypes(IEnumerable<Type> serviceTypes)
        => new(ServiceType, ImplementationType, Lifetime, ExtraServiceTypes.Concat(serviceTypes).Where(t => t != ServiceType).Distinct());

    /// <summary>Adds the service, and each extra type as a forward to it (a singleton gives the same instance).</summary>
    internal void Register(IServiceCollection services)
    {
        services.Add(new ServiceDescriptor(ServiceType, ImplementationType, Lifetime));
        foreach (var extra in ExtraServiceTypes)
            services.Add(new ServiceDescriptor(extra, provider => provider.GetRequiredService(ServiceType), Lifetime));
    }
}

public static class ContainerRegistrationExtensions
{
    /// <summary>Adds every interface each implementation implements as an extra service type.</summary>
    public static IEnumerable<ContainerRegistration> WithAbstractions(this IEnumerable<ContainerRegistration> registrations)
        => registrations.Select(r => r.WithServiceTypes(r.ImplementationType.GetInterfaces()));
}

public abstract class ContainerBuilder
{
    public static ContainerRegistration CreateSingleton<T>() where T : class => new(typeof(T), typeof(T), ServiceLifetime.Singleton);

    public static ContainerRegistration CreateTransient<T>() where T : class => new(typeof(T), typeof(T), ServiceLifetime.Transient);

    /// <summary>Adds this builder's registrations to <paramref name="services"/>.</summary>
    public abstract void Register(IServiceCollection services);
}

public class ImmutableContainerBuilder : ContainerBuilder
{
    private readonly ContainerBuilder[] builders = [];
    private readonly ContainerRegistration[] registrations = [];

    public ImmutableContainerBuilder(IEnumerable<ContainerBuilder> builders) => this.builders = [.. builders];

    public ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registrations) => this.registrations = [.. registrations];

    public override void Register(IServiceCollection services)
    {
        foreach (var builder in builders)
            builder.Register(services);
        foreach (var registration in registrations)
            registration.Register(services);
    }
}
