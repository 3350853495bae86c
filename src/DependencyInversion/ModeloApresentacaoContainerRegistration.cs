/*
 * Builds the dependency container for the presentation-model layer. GetRegistry lists the
 * registrations, which are passed through WithAbstractions and wrapped in a single
 * ImmutableContainerBuilder handed to the base constructor.
 */
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho;

using System.Collections.Generic;
using Solribex.Infraestrutura.Dependency;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.DependencyInversion;

public sealed class ModeloApresentacaoContainerRegistration : ImmutableContainerBuilder
{
    public ModeloApresentacaoContainerRegistration()
        : base(GetBuilders())
    { }

    private static IEnumerable<ContainerBuilder> GetBuilders()
    {
        yield return new ImmutableContainerBuilder(GetRegistry().WithAbstractions());
    }

    private static IEnumerable<ContainerRegistration> GetRegistry()
    {
        // As a singleton, one configuration instance is shared, so its culture choice and stored
        // serial number are shared by every consumer. The two models below are created anew on
        // each resolution.
        yield return CreateSingleton<ModeloApresentacaoConfiguration>();
        yield return CreateTransient<ModeloApresentacaoRegistroTrabalho>();
        yield return CreateTransient<ModeloApresentacaoMapaTrabalho>();
    }
}
