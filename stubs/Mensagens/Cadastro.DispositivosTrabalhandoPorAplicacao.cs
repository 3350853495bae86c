// Stand-in for the maker's message contracts (not available): the map layer of one applying device, Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao.
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;

/// <summary>
/// One applying device's layer on the map of a job per application: a collection per kind of record, each drawn with its
/// own legend (coloured by the values of <c>IdentidadeSensor</c>) while <c>Visivel</c>.
/// </summary>
public sealed class DispositivoTrabalhandoPorAplicacao(IdentidadeDispositivoAplicando identidade, IdentidadeSensor[] colecaoMetaSensor,
    IdentidadeAlarme[] colecaoMetaAlarme, string[] colecaoMetaIndicador, TrabalhoPorAplicacao? trabalhoPorAplicacao,
    LegendWithPaintAndRanges? legenda = null, IdentidadeSensor? identidadeSensor = null)
{
    public IdentidadeDispositivoAplicando Identidade { get; } = identidade;

    /// <summary>The sensors, alarms and indicators (by name) the layer can show.</summary>
    public IEnumerable<IdentidadeSensor> ColecaoMetaSensor { get; } = colecaoMetaSensor;
    public IEnumerable<IdentidadeAlarme> ColecaoMetaAlarme { get; } = colecaoMetaAlarme;
    public IEnumerable<string> ColecaoMetaIndicador { get; } = colecaoMetaIndicador;

    public TrabalhoPorAplicacao? TrabalhoPorAplicacao { get; } = trabalhoPorAplicacao;

    /// <summary>The legend of the layer as a whole, and the sensor it colours by.</summary>
    public LegendWithPaintAndRanges? Legenda { get; set; } = legenda;
    public IdentidadeSensor? IdentidadeSensor { get; set; } = identidadeSensor;

    public ColecaoSessaoDeTrabalho ColecaoSessaoDeTrabalho { get; } = new();
    public ColecaoTelemetriaContinua ColecaoTelemetriaContinua { get; } = new();
    public ColecaoTelemetriaContinuaResumida ColecaoTelemetriaContinuaResumida { get; } = new();
    public ColecaoTelemetriaIntermitente ColecaoTelemetriaIntermitente { get; } = new();
    public ColecaoTelemetriaIntermitenteResumida ColecaoTelemetriaIntermitenteResumida { get; } = new();
    public ColecaoTelemetriaPontual ColecaoTelemetriaPontual { get; } = new();
    public ColecaoTelemetriaPontualResumida ColecaoTelemetriaPontualResumida { get; } = new();
    public ColecaoApontamentoAlarme ColecaoApontamentoAlarme { get; } = new();
    public ColecaoApontamentoAlarmeResumido ColecaoApontamentoAlarmeResumido { get; } = new();
}

/// <summary>Whether the layer's work sessions are shown.</summary>
public sealed class ColecaoSessaoDeTrabalho
{
    public bool Visivel { get; set; } = true;
}

/// <summary>The records of one kind on a layer, in the order added.</summary>
public abstract class ColecaoRegistros<T> where T : class
{
    private readonly List<T> registros = [];

    /// <summary>How the records are coloured, by the values of the sensor <see cref="IdentidadeSensor"/>.</summary>
    public LegendWithPaintAndRanges? Legenda { get; set; }
    public IdentidadeSensor? IdentidadeSensor { get; set; }
    public bool Visivel { get; set; } = true;

    protected IEnumerable<T> Registros => registros.AsReadOnly();

    /// <summary>
    /// As the host prints a layer: the number of records, whether they are shown and the legend (its one colour, or its ranges; those
    /// that hold a record's <see cref="Valores"/> where the kind gives them); empty while it holds none.
    /// </summary>
    public override string ToString()
    {
        if (registros.Count == 0)
            return "";
        ColorRange[] faixas = Legenda?.GetRanges().ToArray() ?? [];
        string legenda = faixas is [{ MinValue: float.MinValue } fixa] ? $"#{fixa.Color.Value:X8}"
            : $"[{string.Join(", ", faixas.Where(r => Valores?.Any(v => r.MinValue <= v && v < r.MaxValue) ?? true).Select(r => $"{r.MinValue}–{r.MaxValue} #{r.Color.Value:X8}"))}]";
        return $"{registros.Count} registro(s), {(Visivel ? "visível" : "oculta")}, legenda {legenda}";
    }

    /// <summary>The value the legend colours each record by, for the kinds that carry one per record (alarm points).</summary>
    protected virtual IEnumerable<float>? Valores => null;

    protected void Adicionar(IEnumerable<T> novos) => registros.AddRange(novos);
}

public sealed class ColecaoTelemetriaContinua : ColecaoRegistros<TelemetriaContinuaGeometria>
{
    public IEnumerable<TelemetriaContinuaGeometria> Telemetrias => Registros;

    public AvisosTelemetriaContinua AdicionarTelemetrias(IEnumerable<TelemetriaContinuaGeometria> telemetrias)
    {
        Adicionar(telemetrias);
        return AvisosTelemetriaContinua.Nenhum;
    }
}

public sealed class ColecaoTelemetriaContinuaResumida : ColecaoRegistros<TelemetriaContinuaResumidaGeometria>
{
    public IEnumerable<TelemetriaContinuaResumidaGeometria> Telemetrias => Registros;

    public AvisosTelemetriaContinuaResumida AdicionarTelemetrias(IEnumerable<TelemetriaContinuaResumidaGeometria> telemetrias)
    {
        Adicionar(telemetrias);
        return AvisosTelemetriaContinuaResumida.Nenhum;
    }
}

public sealed class ColecaoTelemetriaIntermitente : ColecaoRegistros<TelemetriaIntermitente>
{
    public AvisosTelemetriaIntermitente AdicionarTelemetrias(IEnumerable<TelemetriaIntermitente> telemetrias)
    {
        Adicionar(telemetrias);
        return AvisosTelemetriaIntermitente.Nenhum;
    }
}

public sealed class ColecaoTelemetriaIntermitenteResumida : ColecaoRegistros<TelemetriaIntermitenteResumida>
{
    public AvisosTelemetriaIntermitenteResumida AdicionarTelemetrias(IEnumerable<TelemetriaIntermitenteResumida> telemetrias)
    {
        Adicionar(telemetrias);
        return AvisosTelemetriaIntermitenteResumida.Nenhum;
    }
}

public sealed class ColecaoTelemetriaPontual : ColecaoRegistros<TelemetriaPontual>
{
    public AvisosTelemetriaPontual AdicionarTelemetrias(IEnumerable<TelemetriaPontual> telemetrias)
    {
        Adicionar(telemetrias);
        return AvisosTelemetriaPontual.Nenhum;
    }
}

public sealed class ColecaoTelemetriaPontualResumida : ColecaoRegistros<TelemetriaPontualResumida>
{
    public AvisosTelemetriaPontualResumida AdicionarTelemetrias(IEnumerable<TelemetriaPontualResumida> telemetrias)
    {
        Adicionar(telemetrias);
        return AvisosTelemetriaPontualResumida.Nenhum;
    }
}

public sealed class ColecaoApontamentoAlarme : ColecaoRegistros<ApontamentoAlarme>
{
    public IEnumerable<ApontamentoAlarme> Alarmes => Registros;

    protected override IEnumerable<float> Valores => Alarmes.SelectMany(alarme => alarme.ColecaoValorSensor.Select(valor => valor.Valor));

    /// <summary>The value the legend gives the alarm points.</summary>
    public float? LegendaValor { get; set; }

    public AvisosApontamentoAlarme AdicionarAlarmes(IEnumerable<ApontamentoAlarme> alarmes)
    {
        Adicionar(alarmes);
        return AvisosApontamentoAlarme.Nada;
    }
}

public sealed class ColecaoApontamentoAlarmeResumido : ColecaoRegistros<ApontamentoAlarmeResumido>
{
    public IEnumerable<ApontamentoAlarmeResumido> Alarmes => Registros;

    protected override IEnumerable<float> Valores => Alarmes.Select(alarme => alarme.Valor);

    /// <summary>The value the legend gives the alarm points.</summary>
    public float? LegendaValor { get; set; }

    public AvisosApontamentoAlarmeResumido AdicionarAlarmes(IEnumerable<ApontamentoAlarmeResumido> alarmes)
    {
        Adicionar(alarmes);
        return AvisosApontamentoAlarmeResumido.Nada;
    }
}
