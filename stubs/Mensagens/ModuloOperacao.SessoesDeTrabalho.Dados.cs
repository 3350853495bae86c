// Stand-in for the maker's message contracts (not available): the work-session records of Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

/// <summary>The device that applies in a work session (one map layer per applying device).</summary>
public sealed record IdentidadeDispositivoAplicando(IdentidadeDispositivo IdentidadeDispositivo);

/// <summary>A work session: the applying device and the moment it started.</summary>
public sealed record IdentidadeSessaoDeTrabalho(IdentidadeDispositivoAplicando IdentidadeDispositivoAplicando, CoarseSolribexEpochDateTime DataInicio);

/// <summary>One device's work on a job per application, from <c>Identidade.DataInicio</c> to <see cref="DataFim"/>.</summary>
public sealed class SessaoDeTrabalho
{
    public required IdentidadeSessaoDeTrabalho Identidade { get; init; }

    /// <summary>The job per application the session worked on: the key the server lists sessions by.</summary>
    public required IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao { get; init; }

    public CoarseSolribexEpochDateTime DataFim { get; init; }

    /// <summary>The implement's sections, left to right.</summary>
    public SecaoSessaoDeTrabalho[] Secoes { get; init; } = [];

    /// <summary>The session's indicators (name and value); Indicadores&lt;Tipo&gt;.Criar reads them.</summary>
    public ValorIndicador[] ColecaoValorIndicador { get; init; } = [];
}

public sealed class SecaoSessaoDeTrabalho
{
    /// <summary>Width in metres.</summary>
    public float? Largura { get; init; }
}

/// <summary>One indicator of a session, e.g. {"Nome":"AreaTrabalhada","Valor":2.5} (hectares).</summary>
public sealed class ValorIndicador
{
    public string Nome { get; init; } = "";
    public float Valor { get; init; }
}

/// <summary>A record of one work session (telemetry or alarm record); the server lists them by <see cref="IdentidadeSessao"/>.</summary>
public abstract class RegistroDaSessao
{
    public required IdentidadeSessaoDeTrabalho IdentidadeSessao { get; init; }
}
