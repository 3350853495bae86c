/*
 * Holds the state and bindable properties of a presentation model for a work map: per-session
 * telemetry and alarm data, legend styles, an alarm color palette, the date range and display
 * flags. The constructor stores its dependencies, wraps three handlers in synchronized commands
 * and subscribes to two bus events, keeping both subscriptions in one disposable container. Most
 * properties share one pattern: compare the new value with the stored one, return if they match,
 * otherwise store it and raise a change notification. DataInicial also reruns UpdateSectionWorks
 * when it changes, but only while EstaProcessando is false, and that flag starts out true.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.Services;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Mathematics.Model;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Color = Solribex.Mathematics.Model.Drawing.Color;

using TiposAplicacao = Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Paint = Solribex.Mathematics.Model.Drawing.Paint;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Eventos;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using static Solribex.Mathematics.Model.TimeDate.CoarseSolribexEpochDateTime;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;

public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
{
    #region Fields

    /// <summary>
    /// Message bus kept for the model's lifetime; the constructor uses it to subscribe to two
    /// events.
    /// </summary>
    private readonly Bus bus;
    private readonly SynchronizationContext synchronizationContext;
    /// <summary>
    /// Holds the subscription handles returned by RegisterEventHandler so they can be released
    /// together; it is not readonly, so it can be reassigned after construction.
    /// </summary>
    private DisposableContainer disposable;
    /// <summary>
    /// One fixed legend for each telemetry kind and its summarized form. Each passes the same color
    /// to the fill and to a Paint of width 2, so outline and fill always match, and the six legends
    /// differ only in color.
    /// </summary>
    private readonly LegendaFixa legendTelemetriaContinua = new(new Color(128, 66, 111, 245), new Paint(2f, new Color(128, 66, 111, 245)));
    private readonly LegendaFixa legendTelemetriaContinuaResumida = new(new Color(128, 190, 28, 28), new Paint(2f, new Color(128, 190, 28, 28)));
    private readonly LegendaFixa legendTelemetriaIntermitente = new(new Color(128, 90, 200, 28), new Paint(2f, new Color(128, 90, 200, 28)));
    private readonly LegendaFixa legendTelemetriaIntermitenteResumida = new(new Color(128, 130, 130, 20), new Paint(2f, new Color(128, 130, 130, 20)));
    private readonly LegendaFixa legendTelemetriaPontual = new(new Color(128, 40, 130, 130), new Paint(2f, new Color(128, 40, 130, 130)));
    private readonly LegendaFixa legendTelemetriaPontualResumida = new(new Color(128, 130, 130, 220), new Paint(2f, new Color(128, 130, 130, 220)));

    /// <summary>
    /// Ordered palette of fixed colors; the inline names describe each RGB value. Some colors
    /// appear more than once (PaleGreen, DeepSkyBlue, SpringGreen, RoyalBlue and others), so
    /// entries are told apart by position, not by value.
    /// </summary>
    private readonly List<Color> alarmColors = new()
    {
        new Color(255, 255, 0), //Amarelo
        new Color(220, 20, 60), //Red
        new Color(255, 165, 0), //Laranja
        new Color(173, 216, 230), //Azul claro
        new Color(0, 0, 255), //Azul escuro - puro:0000FF
        new Color(255, 192, 203), //Pink
        new Color(128, 0, 128), //Roxo - puro:800080
        new Color(0, 255, 127), //SpringGreen
        new Color(255, 20, 147), //Pink Forte
        new Color(0, 128, 128), //Teal
        new Color(128, 128, 0), //Olive
        new Color(165, 42, 42), //Brown
        new Color(255, 69, 0), //OrangeRed
        new Color(75, 0, 130), //indigo
        new Color(70, 130, 180), //SteelBlue
        new Color(152, 251, 152), //PaleGreen
        new Color(255, 105, 180), //HotPink
        new Color(210, 105, 30), //Chocolate
        new Color(0, 191, 255), //DeepSkyBlue
        new Color(255, 255, 255), //White
        new Color(0, 255, 0), //Lime
        new Color(0, 100, 0), //DarkGreen
        new Color(176, 196, 222), //LightSteelBlue
        new Color(46, 139, 87), //SeaGreen
        new Color(255, 228, 196), //Bisque
        new Color(255, 215, 0), //Gold
        new Color(60, 179, 113), //MediumSeaGreen
        new Color(123, 104, 238), //MediumSlateBlue
        new Color(255, 182, 193), //LightPink
        new Color(0, 250, 154), //MediumSpringGreen
        new Color(255, 140, 0), //DarkOrange
        new Color(139, 69, 19), //SaddleBrown
        new Color(218, 112, 214), //Orchid
        new Color(124, 252, 0), //LawnGreen
        new Color(95, 158, 160), //CadetBlue
        new Color(240, 230, 140), //Khaki
        new Color(0, 206, 209), //DarkTurquoise
        new Color(233, 150, 122), //DarkSalmon
        new Color(127, 255, 212), //Aquamarine
        new Color(240, 128, 128), //LightCoral
        new Color(100, 149, 237), //CornflowerBlue
        new Color(255, 248, 220), //Cornsilk
        new Color(0, 0, 128), //Navy
        new Color(192, 192, 192), //Silver
        new Color(250, 128, 114), //Salmon
        new Color(65, 105, 225), //RoyalBlue
        new Color(240, 255, 240), //Honeydew
        new Color(47, 79, 79), //DarkSlateGray
        new Color(255, 99, 71), //Tomato
        new Color(139, 0, 139), //DarkMagenta
        new Color(255, 239, 213), //PapayaWhip
        new Color(255, 228, 181), //Moccasin
        new Color(127, 255, 0), //Chartreuse
        new Color(255, 250, 205), //LemonChiffon
        new Color(32, 178, 170), //LightSeaGreen
        new Color(245, 222, 179), //Wheat
        new Color(105, 105, 105), //DimGray
        new Color(173, 255, 47), //GreenYellow
        new Color(238, 130, 238), //Violet
        new Color(72, 61, 139), //DarkSlateBlue
        new Color(255, 160, 122), //LightSalmon
        new Color(199, 21, 133), //MediumVioletRed
        new Color(244, 164, 96), //SandyBrown
        new Color(154, 205, 50), //YellowGreen
        new Color(250, 250, 210), //LightGoldenrodYellow
        new Color(255, 127, 80), //Coral
        new Color(128, 128, 128), //Gray
        new Color(216, 191, 216), //Thistle
        new Color(0, 0, 139), //DarkBlue
        new Color(0, 139, 139), //DarkCyan
        new Color(238, 232, 170), //PaleGoldenrod
        new Color(64, 224, 208), //Turquoise
        new Color(25, 25, 112), //MidnightBlue
        new Color(152, 251, 152), //PaleGreen
        new Color(245, 245, 220), //Beige
        new Color(221, 160, 221), //Plum
        new Color(50, 205, 50), //LimeGreen
        new Color(30, 144, 255), //DodgerBlue
        new Color(0, 191, 255), //DeepSkyBlue
        new Color(0, 255, 127), //SpringGreen
        new Color(189, 183, 107), //DarkKhaki
        new Color(128, 0, 0), //Maroon
        new Color(176, 224, 230), //PowderBlue
        new Color(255, 250, 250), //Snow
        new Color(65, 105, 225), //RoyalBlue
        new Color(210, 180, 140), //Tan
        new Color(244, 164, 96), //SandyBrown
        new Color(32, 178, 170), //LightSeaGreen
        new Color(0, 128, 0), //Green
        new Color(70, 130, 180), //SteelBlue
        new Color(210, 105, 30), //Chocolate
        new Color(119, 136, 153), //LightSlateGray
        new Color(135, 206, 235), //SkyBlue
        new Color(0, 0, 0), //Black
        new Color(255, 228, 225), //MistyRose
        new Color(34, 139, 34), //ForestGreen
        new Color(250, 240, 230), //Linen
        new Color(184, 134, 11), //DarkGoldenrod
        new Color(0, 255, 255), //Aqua
        new Color(105, 89, 205) //SlateBlue
    };

    /// <summary>
    /// Colors keyed by an alarm identity paired with a string, so the same alarm gets a separate
    /// entry for each distinct string.
    /// </summary>
    private readonly Dictionary<(IdentidadeAlarme, string), Color> colorsElements = new();

    /// <summary>
    /// Per-session stores, one dictionary per data kind, each mapping a work session identity to
    /// its sequence of items. A session therefore has at most one sequence per kind; writing
    /// through the indexer replaces an existing sequence, while Add with an existing key throws.
    /// </summary>
    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaContinuaResumidaGeometria>>
        telemetriasResumidas = new();

    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaContinuaGeometria>>
        telemetriasContinuas = new();

    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaIntermitente>>
        telemetriasIntermitente = new();

    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaIntermitenteResumida>>
        telemetriasIntermitenteResumida = new();

    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaPontual>>
        telemetriasPontual = new();

    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaPontualResumida>>
        telemetriasPontualResumida = new();

    /// <summary>
    /// Alarm records follow the same per-session keying, with continuous and summarized records
    /// kept apart.
    /// </summary>
    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<ApontamentoAlarme>>
        alarmesContinuo = new();

    private readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<ApontamentoAlarmeResumido>>
        alarmesResumidos = new();

    /// <summary>
    /// Sensor values keyed by sensor identity.
    /// </summary>
    private readonly Dictionary<IdentidadeSensor, IList<SensorValores>> valoresPorSensor = new();
    /// <summary>
    /// Sessions currently selected, in the order they were added; a List does not reject
    /// duplicates.
    /// </summary>
    private readonly List<SessaoDeTrabalho> sessoesDeTrabalhoSelecionadas = new();
    /// <summary>
    /// Computed once from the local clock when the instance is created; for example, an instance
    /// created in 2025 starts with 2024-01-01 00:00.
    /// </summary>
    private DateTime dataInicial = new(DateTime.Now.Year - 1, 1, 1);
    /// <summary>
    /// Takes only the year, month and day of MaxDate, so the time of day is dropped and the end of
    /// the range falls at midnight of that day.
    /// </summary>
    private DateTime dataFinal = new(MaxDate.ToDateTime().Year, MaxDate.ToDateTime().Month, MaxDate.ToDateTime().Day);
    /// <summary>
    /// Starts 40 minutes before construction; for example, an instance created at 10:00 holds
    /// 09:20.
    /// </summary>
    private DateTime lastProcessTime = DateTime.Now.AddMinutes(-40d);
    /// <summary>
    /// Starts as online until something changes it.
    /// </summary>
    private bool isOnline = true;
    private ICommand comandoVoltar;
    private ICommand comandoChangePerspective;
    private ICommand comandoReplay;
    /// <summary>
    /// Backing collection for ApontamentoAlarmesContinuos. Replacing the instance raises a property
    /// notification; adding or removing items raises only the collection's own notifications.
    /// </summary>
    private ObservableCollection<ApontamentoAlarme> apontamentoAlarmesContinuos = new();

    private ObservableCollection<ApontamentoAlarmeResumido> apontamentoAlarmesResumidos =
        new();

    private bool isVeiculo;
    private bool isFertil;

    /// <summary>
    /// Starting legend built from a color alone, unlike the telemetry legends, which also take a
    /// Paint.
    /// </summary>
    private LegendaFixa currentLegend = new(new Color(128, 255, 0, 0));

    private ObservableCollection<Sensor> sensores = new();
    /// <summary>
    /// Kept as the string "1", not a number, so any comparison against it must use string values.
    /// </summary>
    private string tipoDesvio = "1";
    /// <summary>
    /// Starts true, so a DataInicial change made before the flag is cleared only stores the date
    /// and does not rerun UpdateSectionWorks.
    /// </summary>
    private bool estaProcessando = true;
    private bool existeNoSuite;

    /// <summary>
    /// Titles start empty rather than null, so bindings read an empty text until a setter changes
    /// it.
    /// </summary>
    private string legendaTitulo01 = string.Empty;
    private string legendaTitulo02 = string.Empty;
    private string legendaTitulo03 = string.Empty;

    private Sensor sensorSelecionado;
    /// <summary>
    /// Starts as the vehicle application type taken from the factory in TiposAplicacao.
    /// </summary>
    private IdentidadeTipoAplicacao identidadeTipoAplicacao = TiposAplicacao.FabricaIdentidadeTipoAplicacao.Veiculo;

    #endregion

    #region Construtores

    /// <summary>
    /// Stores the dependencies, creates the commands and registers the event subscriptions; the
    /// handlers become active as soon as this constructor returns.
    /// </summary>
    public ModeloApresentacaoMapaTrabalho(
        Bus bus,
        ModeloApresentacaoConfiguration modeloApresentacaoConfig,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SynchronizationContext synchronizationContext,
        ServicoMonitoramento servicoMonitoramento)
    {
        this.bus = bus;
        this.modeloApresentacaoConfig = modeloApresentacaoConfig;
        this.messageDialog = messageDialog;
        this.synchronizationContext = synchronizationContext;
        this.navigationController = navigationController;
        this.servicoMonitoramento = servicoMonitoramento;

        // Each command wraps a method of this class in a SynchronizedCommand. ComandoVoltar has a
        // private setter, so only this class can replace it; the other two commands can be
        // reassigned from outside.
        this.ComandoVoltar = new SynchronizedCommand(this.ExecuteVoltar);
        this.ComandoChangePerspective = new SynchronizedCommand(this.ExecuteChangePerspective);
        this.ComandoReplay = new SynchronizedCommand(this.ShowReplay);

        // Both handles are stored in one container so the two subscriptions can be released as a
        // unit.
        this.disposable = new DisposableContainer(
            bus.RegisterEventHandler<ServicosDisponiveisInformado>(this.OnCapturarServicosDisponiveisInformado),
            bus.RegisterEventHandler<SincronizacaoInicializada>(this.OnCapturarSincronizacaoInicializada));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Two events with no arguments, raised elsewhere in the class, that let listeners react when a
    /// process starts and when it finishes.
    /// </summary>
    public event EventHandler IniciaProcesso;
    public event EventHandler FinalizouProcesso;

    #endregion

    #region Properties

    public ICommand ComandoVoltar
    {
        get => this.comandoVoltar;
        private set
        {
            // The static Equals accepts null on either side, so assigning null to a null command
            // returns without raising a notification.
            if (Equals(this.comandoVoltar, value))
            {
                return;
            }

            this.comandoVoltar = value;
            this.OnPropertyChanged(nameof(this.ComandoVoltar));
        }
    }

    public ICommand ComandoChangePerspective
    {
        get => this.comandoChangePerspective;
        set
        {
            if (Equals(this.comandoChangePerspective, value))
            {
                return;
            }

            this.comandoChangePerspective = value;
            this.OnPropertyChanged(nameof(this.ComandoChangePerspective));
        }
    }

    public ICommand ComandoReplay
    {
        get => this.comandoReplay;
        set
        {
            if (Equals(this.comandoReplay, value))
            {
                return;
            }

            this.comandoReplay = value;
            this.OnPropertyChanged(nameof(this.ComandoReplay));
        }
    }

    /// <summary>
    /// Get-only collections: the instance never changes, so bindings stay attached, and callers
    /// change only the contents.
    /// </summary>
    public ObservableCollection<string> ConsoleMessages { get; } = new();

    public ObservableCollection<TrabalhoItem> ListaDeTrabalhos { get; } = new();

    public ObservableCollection<SessaoDeTrabalhoItem> SessoesDeTrabalho { get; } = new();

    public ObservableCollection<IndicadorItem> Indicadores { get; } = new();

    public ObservableCollection<DispositivoItem> ListaDispositivo { get; } = new();

    /// <summary>
    /// Two separate collections share the same element type; adding to one does not affect the
    /// other.
    /// </summary>
    public ObservableCollection<DispositivoTrabalhandoPorAplicacao> DispositivosTrabalhandoPorAplicacao { get; } =
        new();

    public ObservableCollection<DispositivoTrabalhandoPorAplicacao> DispositivoTrabalhandoPorAplicacaoLista { get; } =
        new();

    public ObservableCollection<ApontamentoAlarme> ApontamentoAlarmesContinuos
    {
        get => this.apontamentoAlarmesContinuos;
        private set
        {
            if (Equals(this.apontamentoAlarmesContinuos, value))
            {
                return;
            }

            this.apontamentoAlarmesContinuos = value;
            this.OnPropertyChanged(nameof(this.ApontamentoAlarmesContinuos));
        }
    }

    public ObservableCollection<ApontamentoAlarmeResumido> ApontamentoAlarmesResumidos
    {
        get => this.apontamentoAlarmesResumidos;
        private set
        {
            if (Equals(this.apontamentoAlarmesResumidos, value))
            {
                return;
            }

            this.apontamentoAlarmesResumidos = value;
            this.OnPropertyChanged(nameof(this.ApontamentoAlarmesResumidos));
        }
    }

    public ObservableCollection<Sensor> ListaSensores
    {
        get => this.sensores;
        private set
        {
            if (Equals(this.sensores, value))
            {
                return;
            }

            this.sensores = value;
            this.OnPropertyChanged(nameof(this.ListaSensores));
        }
    }

    public IdentidadeTipoAplicacao IdentidadeTipoAplicacaoAtual
    {
        get => this.identidadeTipoAplicacao;
        set
        {
            // Compares with ==, so the type's equality operator decides whether a notification is
            // raised.
            if (this.identidadeTipoAplicacao == value)
            {
                return;
            }

            this.identidadeTipoAplicacao = value;
            this.OnPropertyChanged(nameof(this.IdentidadeTipoAplicacaoAtual));
        }
    }

    public Sensor SensorSelecionado
    {
        get => this.sensorSelecionado;
        set
        {
            if (Equals(this.sensorSelecionado, value))
            {
                return;
            }

            this.sensorSelecionado = value;
            this.OnPropertyChanged(nameof(this.SensorSelecionado));
        }
    }

    /// <summary>
    /// Public flag that also gates DataInicial: while it is true, a date change does not trigger an
    /// update.
    /// </summary>
    public bool EstaProcessando
    {
        get => this.estaProcessando;
        set
        {
            if (this.estaProcessando == value)
            {
                return;
            }

            this.estaProcessando = value;
            this.OnPropertyChanged(nameof(this.EstaProcessando));
        }
    }

    public bool IsVeiculo
    {
        get => this.isVeiculo;
        private set
        {
            if (this.isVeiculo == value)
            {
                return;
            }

            this.isVeiculo = value;
            this.OnPropertyChanged(nameof(this.IsVeiculo));
        }
    }

    public bool IsFertil
    {
        get => this.isFertil;
        private set
        {
            if (this.isFertil == value)
            {
                return;
            }

            this.isFertil = value;
            this.OnPropertyChanged(nameof(this.IsFertil));
        }
    }

    public string LegendaTitulo01
    {
        get => this.legendaTitulo01;
        set
        {
            // Ordinal comparison is case-sensitive, so changing "Area" to "area" counts as a
            // change and raises a notification.
            if (string.Equals(this.legendaTitulo01, value, StringComparison.Ordinal))
            {
                return;
            }

            this.legendaTitulo01 = value;
            this.OnPropertyChanged(nameof(this.LegendaTitulo01));
        }
    }

    public string LegendaTitulo02
    {
        get => this.legendaTitulo02;
        set
        {
            if (string.Equals(this.legendaTitulo02, value, StringComparison.Ordinal))
            {
                return;
            }

            this.legendaTitulo02 = value;
            this.OnPropertyChanged(nameof(this.LegendaTitulo02));
        }
    }

    public string LegendaTitulo03
    {
        get => this.legendaTitulo03;
        set
        {
            if (string.Equals(this.legendaTitulo03, value, StringComparison.Ordinal))
            {
                return;
            }

            this.legendaTitulo03 = value;
            this.OnPropertyChanged(nameof(this.LegendaTitulo03));
        }
    }

    public ObservableCollection<LegendaFixaMapa> ListaLegenda { get; } = new();

    public ObservableCollection<AlarmeItem> ListaAlarmes { get; } = new();

    public ObservableCollection<InformacaoShapePonto> InformacaoShapePontoAlarmes { get; } = new();

    /// <summary>
    /// Setting a new start date may reload session data before subscribers are notified of the date
    /// change.
    /// </summary>
    public DateTime DataInicial
    {
        get => this.dataInicial;
        set
        {
            if (Equals(this.dataInicial, value))
            {
                return;
            }

            this.dataInicial = value;
            // Example: with EstaProcessando false, setting a new date raises it to true, calls
            // UpdateSectionWorks, then sets it back to false; with EstaProcessando true, the
            // update is skipped entirely.
            if (!this.EstaProcessando)
            {
                this.EstaProcessando = true;
                // The result of WithSync is discarded, and EstaProcessando is cleared as soon as
                // this call returns.
                _ = this.UpdateSectionWorks().WithSync();
                this.EstaProcessando = false;
            }

            // Raised after the update step, so listeners see the new date only once
            // UpdateSectionWorks has been called or skipped.
            this.OnPropertyChanged(nameof(this.DataInicial));
        }
    }

    /// <summary>
    /// Available legend kinds, kept privately.
    /// </summary>
    private ObservableCollection<TypeLegend> tiposLegenda =
    [
        TypeLegend.ListFix,
        TypeLegend.ListPercent,
        TypeLegend.ListValues,
        TypeLegend.NaturalJenkBreaks,
        TypeLegend.Quantil,
        TypeLegend.SameRange,
        TypeLegend.SameRangeQuantil,
        TypeLegend.StandardDeviation,
        TypeLegend.StandardDeviationQuantil
    ];

    /// <summary>
    /// Defaults to ListPercent, the second entry of tiposLegenda.
    /// </summary>
    private TypeLegend currentTypeLegend = TypeLegend.ListPercent;

    #endregion
}
