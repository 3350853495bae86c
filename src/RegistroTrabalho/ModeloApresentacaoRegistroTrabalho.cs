/*
 * Builds a paged, sortable grid of the client's jobs for one application type, filtered by
 * planning, date range, name and optionally by the device that applied a session. OnRunStarting
 * starts PreencheListas, which loads the eight planning names and the device list and then resets
 * the filters through ExecuteLimparFilter. That reset calls AtualizarTrabalhos, which gathers job
 * identities into idTodosTrabalhos and hands over to CarregarTrabalhos. CarregarTrabalhos fetches
 * each job, filters, tags, sorts and pages the rows into ListaTrabalho. Bus notifications and the
 * commands re-enter AtualizarTrabalhos. The shared EstaAtualizandoTrabalho flag makes
 * notifications that arrive during a reload be skipped.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.Json;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Dependency.Scope;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Mathematics.Model.TimeDate;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Servicos;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.Services;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Eventos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Eventos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.RegistroTrabalho;

#pragma warning disable CA1001 // Dispor de objetos que possuem campos descartáveis
/// <summary>
/// IDisposable is implemented directly, and Dispose(bool) also releases the bus registrations, so
/// either path stops the handlers below from being called.
/// </summary>
public class ModeloApresentacaoRegistroTrabalho : PresentationModelBase<Void, ActionModeloApresentacao>, IDisposable
#pragma warning restore CA1001 // Dispor de objetos que possuem campos descartáveis
{
	/// <summary>
	/// The empty initializer is replaced in the constructor by a container that holds the three bus
	/// registrations. Disposing it is what detaches this model from the bus.
	/// </summary>
	private readonly DisposableContainer disposable = [];

	private readonly Bus bus;
	private readonly NavigationController navigationController;
	private readonly MessageDialog messageDialog;
	private readonly SynchronizationContext synchronizationContext;
	private readonly ServicoMonitoramento servicoMonitoramento;
	private readonly ModeloApresentacaoConfiguration modeloApresentacaoConfig;
	/// <summary>
	/// Used by AbreMapa to create a fresh map presenter for each navigation, so no map presenter is
	/// reused between openings.
	/// </summary>
	private readonly Solribex.Framework.Dependency.Scope.Factory<PresenterBase<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros, Void>> fabricaMapaTrabalho;
	/// <summary>
	/// Holds a presenter only while AbreMapa awaits its navigation. Outside that window it is reset
	/// to null.
	/// </summary>
	private PresenterBase<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros, Void> apresentacaoMapaTrabalho = null!;

	/// <summary>
	/// Starts empty with ten rows per page. CarregarTrabalhos replaces it on every load, using the
	/// RegistrosPorPagina value current at that moment. Until the first load, the paging commands
	/// act on this empty instance.
	/// </summary>
	private ServicoPaginacao<TrabalhoDadosGrid> servicoPaginacao = new([], 10);

	/// <summary>
	/// Raised only at the end of a completed AtualizarTrabalhos, with a null sender. Early returns
	/// (no device information) do not raise it.
	/// </summary>
	public event EventHandler? FinalizouProcesso;

	/// <summary>
	/// Holds the client's eight planning names in fixed order, Planejamento1 at index 0.
	/// CarregarTrabalhos compares a job's Planejamento.Valor with the index in this list, so the
	/// order must not change. With duplicate names, IndexOf finds only the first one.
	/// </summary>
	public ObservableCollection<string> Planejamentos { get; } = [];

	/// <summary>
	/// Loaded lazily by whichever method runs first and then reused. A null result is not cached,
	/// so the next call asks the configuration again.
	/// </summary>
	private InformacoesDispositivo? informacaoDispositivo = null;

	/// <summary>
	/// The job identities that CarregarTrabalhos will fetch. AtualizarTrabalhos rebuilds it, and
	/// CarregarTrabalhos does nothing while it is null, which is why the constructor sets it to an
	/// empty set.
	/// </summary>
	private HashSet<IdentidadeTrabalho>? idTodosTrabalhos = null;

	/// <summary>
	/// Sort direction used by SortList, true for ascending. Only SortColumn changes it, so a reload
	/// keeps the order.
	/// </summary>
	private bool lastSortedDirection = true;

	/// <summary>
	/// Column number read by SortList. The value 2 selects ordering by job name, so the first load
	/// is sorted by name ascending.
	/// </summary>
	private int lastColumnSorted = 2;

	/// <summary>
	/// The commands and bus handlers are created here. A handler can therefore be invoked as soon
	/// as its registration below completes, before the view has run this model.
	/// </summary>
	public ModeloApresentacaoRegistroTrabalho(Bus bus, NavigationController navigationController, MessageDialog messageDialog, SynchronizationContext synchronizationContext, ModeloApresentacaoConfiguration modeloApresentacaoConfig, 	ServicoMonitoramento servicoMonitoramento, Solribex.Framework.Dependency.Scope.Factory<PresenterBase<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros, Void>> fabricaMapaTrabalho)
	{
		this.bus = bus;
		this.navigationController = navigationController;
		this.messageDialog = messageDialog;
		this.synchronizationContext = synchronizationContext;
		this.servicoMonitoramento = servicoMonitoramento;

		this.fabricaMapaTrabalho = fabricaMapaTrabalho;

		// Each command wraps a private method. The async void methods among them return to the
		// command at their first await, so a command does not wait for the reload it starts.
		ComandoBuscarTrabalhos = new SynchronizedCommand(() => BuscarTrabalhos(), SynchronizationBehavior.Synchronous, true);
		ComandoAbrirMapa = new SynchronizedCommand(() => AbreMapa(), SynchronizationBehavior.Synchronous, true);
		ComandoLimparFilter = new SynchronizedCommand(() => ExecuteLimparFilter(), SynchronizationBehavior.Synchronous, true);

		ComandoPaginaAnterior = new SynchronizedCommand(() => ExecutePaginaAnterior(), SynchronizationBehavior.Synchronous, true);
		ComandoProximaPagina = new SynchronizedCommand(() => ExecuteProximaPagina(), SynchronizationBehavior.Synchronous, true);
		ComandoPrimeiraPagina = new SynchronizedCommand(() => ExecutePrimeiraPagina(), SynchronizationBehavior.Synchronous, true);
		ComandoUltimaPagina = new SynchronizedCommand(() => ExecuteUltimaPagina(), SynchronizationBehavior.Synchronous, true);

		ComandoVoltar = new SynchronizedCommand(() => ExecuteVoltar(), SynchronizationBehavior.Synchronous, true);

		this.modeloApresentacaoConfig = modeloApresentacaoConfig;

		// Registers for new-job, changed-job and available-services notifications. Each
		// registration is kept so Dispose can remove it.
		disposable = new
		(
			bus.RegisterEventHandler<ServicosDisponiveisInformado>(new TransientEventMessageHandler<ServicosDisponiveisInformado>(OnCapturarServicosDisponiveisInformado)),
			bus.RegisterEventHandler<TrabalhoCadastrado>(new TransientEventMessageHandler<TrabalhoCadastrado>(OnCapturarTrabalhoCadastrado)),
			bus.RegisterEventHandler<TrabalhoAlterado>(new TransientEventMessageHandler<TrabalhoAlterado>(OnCapturarTrabalhoAlterado))
		);

		// ^1 picks the last entry, "Veiculo", which equals the field's initial value. The setter
		// therefore returns early and raises no change notification.
		IdentidadeTipoAplicativoSelecionado = ListaTiposAplicacoes[^1];

		idTodosTrabalhos = [];
	}

	#region Propriedades

	#region ComandoBuscarTrabalhos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoBuscarTrabalhos = default!;

	/// <summary>
	/// Like the other command properties, it is assigned once in the constructor. The setter raises
	/// PropertyChanged only when a different instance is set.
	/// </summary>
	public ICommand ComandoBuscarTrabalhos
	{
		get => this.comandoBuscarTrabalhos;
		private set
		{
			if (Equals(this.comandoBuscarTrabalhos, value))
				return;

			this.comandoBuscarTrabalhos = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoBuscarTrabalhos

	#region ComandoAbrirMapa

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoAbrirMapa = default!;

	public ICommand ComandoAbrirMapa
	{
		get => this.comandoAbrirMapa;
		private set
		{
			if (Equals(this.comandoAbrirMapa, value))
				return;

			this.comandoAbrirMapa = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoAbrirMapa

	#region ComandoPaginaAnterior

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoPaginaAnterior = default!;

	public ICommand ComandoPaginaAnterior
	{
		get => this.comandoPaginaAnterior;
		private set
		{
			if (Equals(this.comandoPaginaAnterior, value))
				return;

			this.comandoPaginaAnterior = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoPaginaAnterior

	#region ComandoProximaPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoProximaPagina = default!;

	public ICommand ComandoProximaPagina
	{
		get => this.comandoProximaPagina;
		private set
		{
			if (Equals(this.comandoProximaPagina, value))
				return;

			this.comandoProximaPagina = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoProximaPagina

	#region ComandoPrimeiraPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoPrimeiraPagina = default!;

	public ICommand ComandoPrimeiraPagina
	{
		get => this.comandoPrimeiraPagina;
		private set
		{
			if (Equals(this.comandoPrimeiraPagina, value))
				return;

			this.comandoPrimeiraPagina = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoPrimeiraPagina

	#region ComandoUltimaPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoUltimaPagina = default!;

	public ICommand ComandoUltimaPagina
	{
		get => this.comandoUltimaPagina;
		private set
		{
			if (Equals(this.comandoUltimaPagina, value))
				return;

			this.comandoUltimaPagina = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoUltimaPagina

	#region ComandoVoltar

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoVoltar = default!;

	public ICommand ComandoVoltar
	{
		get => this.comandoVoltar;
		private set
		{
			if (Equals(this.comandoVoltar, value))
				return;

			this.comandoVoltar = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoVoltar

	#region ComandoLimparFilter

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand comandoLimparFilter = default!;

	public ICommand ComandoLimparFilter
	{
		get => this.comandoLimparFilter;
		private set
		{
			if (Equals(this.comandoLimparFilter, value))
				return;

			this.comandoLimparFilter = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoLimparFilter

	#region ListaTiposAplicacoesObjects

	/// <summary>
	/// Maps each display text to its application identity. AtualizarTrabalhos and AbreMapa look up
	/// IdentidadeTipoAplicativoSelecionado by Value here. A text with no match yields a default
	/// pair whose null Key falls back to Veiculo, so texts must match ListaTiposAplicacoes exactly.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObservableCollection<KeyValuePair<IdentidadeTipoAplicacao, String>> listaTiposAplicacoesObjects = [
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.ColheitaFlorestal, "ColheitaFlorestal"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.Fertil, "Fertil"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.Formiga, "Formiga"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.IrrigacaoDeMudas, "Irrigacao De Mudas"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.PlantioDeMudas, "Plantio De Mudas"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.PlantioDeSementes, "Plantio De Sementes"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.Pulverizacao, "Pulverizacao"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.Silvicultura, "Silvicultura"),
	KeyValuePair.Create(FabricaIdentidadeTipoAplicacao.Veiculo, "Veiculo"),];

	public ObservableCollection<KeyValuePair<IdentidadeTipoAplicacao, String>> ListaTiposAplicacoesObjects
	{
		get => this.listaTiposAplicacoesObjects;
		private set
		{
			if (Equals(this.listaTiposAplicacoesObjects, value))
				return;

			this.listaTiposAplicacoesObjects = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaTiposAplicacoesObjects

	#region ListaTiposAplicacoes

	/// <summary>
	/// The same display texts, in the same order, that key listaTiposAplicacoesObjects. The view
	/// binds the selection to IdentidadeTipoAplicativoSelecionado, which is then resolved through
	/// the pair list.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObservableCollection<String> listaTiposAplicacoes = [
	"ColheitaFlorestal",
	"Fertil",
	"Formiga",
	"Irrigacao De Mudas",
	"Plantio De Mudas",
	"Plantio De Sementes",
	"Pulverizacao",
	"Silvicultura",
	"Veiculo"];

	public ObservableCollection<String> ListaTiposAplicacoes
	{
		get => this.listaTiposAplicacoes;
		private set
		{
			if (Equals(this.listaTiposAplicacoes, value))
				return;

			this.listaTiposAplicacoes = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaTiposAplicacoes

	#region Dispositivos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Dispositivo> dispositivos = default!;

	public ReadOnlyCollection<Dispositivo> Dispositivos
	{
		get => this.dispositivos;
		private set
		{
			if (Equals(this.dispositivos, value))
				return;

			this.dispositivos = value;
			this.OnPropertyChanged();
		}
	}

	#endregion Dispositivos

	#region Trabalhos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Trabalho> trabalhos = default!;

	public ReadOnlyCollection<Trabalho> Trabalhos
	{
		get => this.trabalhos;
		private set
		{
			if (Equals(this.trabalhos, value))
				return;

			this.trabalhos = value;
			this.OnPropertyChanged();
		}
	}

	#endregion Trabalhos

	#region DataInicial

	/// <summary>
	/// Defaults to the first day of the previous year on the local clock. ExecuteLimparFilter
	/// restores the same value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DateTime dataInicial = new(DateTime.Now.Year - 1, 1, 1);

	public DateTime DataInicial
	{
		get => this.dataInicial;
		set
		{
			if (object.Equals(this.dataInicial, value))
				return;

			this.dataInicial = value;
			this.OnPropertyChanged();
		}
	}

	#endregion DataInicial

	#region DataFinal

	/// <summary>
	/// Defaults to the latest date the coarse epoch type can represent. CarregarTrabalhos then
	/// skips its one-day widening, because adding a day would pass that maximum.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DateTime dataFinal = CoarseSolribexEpochDateTime.MaxDate.ToDateTime();

	public DateTime DataFinal
	{
		get => this.dataFinal;
		set
		{
			if (object.Equals(this.dataFinal, value))
				return;

			this.dataFinal = value;
			this.OnPropertyChanged();
		}
	}

	#endregion DataFinal

	#region IdentidadeTipoAplicativoSelecionado

	/// <summary>
	/// A display text, not an identity. It is resolved through ListaTiposAplicacoesObjects whenever
	/// jobs are gathered or the map is opened.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private String identidadeTipoAplicativoSelecionado = "Veiculo";

	public String IdentidadeTipoAplicativoSelecionado
	{
		get => this.identidadeTipoAplicativoSelecionado;
		set
		{
			if (string.Equals(this.identidadeTipoAplicativoSelecionado, value))
				return;

			this.identidadeTipoAplicativoSelecionado = value;
			this.OnPropertyChanged();
		}
	}

	#endregion IdentidadeTipoAplicativoSelecionado

	#region TrabalhoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Trabalho trabalhoSelecionado = default!;

	public Trabalho TrabalhoSelecionado
	{
		get => this.trabalhoSelecionado;
		set
		{
			if (Equals(this.trabalhoSelecionado, value))
				return;

			this.trabalhoSelecionado = value;
			this.OnPropertyChanged();
		}
	}

	#endregion TrabalhoSelecionado

	#region ListaTrabalho

	/// <summary>
	/// Holds only the rows of the current page, as a new read-only copy on each load or page
	/// change. The view's check marks live on these row objects.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<TrabalhoDadosGrid> listaTrabalho = default!;

	public ReadOnlyCollection<TrabalhoDadosGrid> ListaTrabalho
	{
		get => this.listaTrabalho;
		set
		{
			if (Equals(this.listaTrabalho, value))
				return;

			this.listaTrabalho = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaTrabalho

	#region ListaAnos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Int32> listaAnos = default!;

	public ReadOnlyCollection<Int32> ListaAnos
	{
		get => this.listaAnos;
		private set
		{
			if (Equals(this.listaAnos, value))
				return;

			this.listaAnos = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaAnos

	#region ListaPlanejamentos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<string> listaPlanejamentos = default!;

	public ReadOnlyCollection<string> ListaPlanejamentos
	{
		get => this.listaPlanejamentos;
		set
		{
			if (Equals(this.listaPlanejamentos, value))
				return;

			this.listaPlanejamentos = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaPlanejamentos

	#region ListaDispositivos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Dispositivo> listaDispositivos = default!;

	public ReadOnlyCollection<Dispositivo> ListaDispositivos
	{
		get => this.listaDispositivos;
		set
		{
			if (Equals(this.listaDispositivos, value))
				return;

			this.listaDispositivos = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaDispositivos

	#region AnoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Int32 anoSelecionado;

	public System.Int32 AnoSelecionado
	{
		get => this.anoSelecionado;
		set
		{
			if (this.anoSelecionado.Equals(value))
				return;

			this.anoSelecionado = value;
			this.OnPropertyChanged();
		}
	}

	#endregion AnoSelecionado

	#region PlanejamentoSelecionado

	/// <summary>
	/// An empty value means no planning filter. Any other value is turned into its index in
	/// Planejamentos.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private String planejamentoSelecionado = string.Empty;

	public String PlanejamentoSelecionado
	{
		get => this.planejamentoSelecionado;
		set
		{
			if (string.Equals(this.planejamentoSelecionado, value))
				return;

			this.planejamentoSelecionado = value;
			this.OnPropertyChanged();
		}
	}

	#endregion PlanejamentoSelecionado

	#region DispositivoSelecionado

	/// <summary>
	/// Null means every job of the selected application type is listed. A device makes
	/// AtualizarTrabalhos query the sessions of each job.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dispositivo dispositivoSelecionado = default!;

	public Dispositivo DispositivoSelecionado
	{
		get => this.dispositivoSelecionado;
		set
		{
			if (Equals(this.dispositivoSelecionado, value))
				return;

			this.dispositivoSelecionado = value;
			this.OnPropertyChanged();
		}
	}

	#endregion DispositivoSelecionado

	#region NomeTrabalhoProcurar

	/// <summary>
	/// Applied as a case-insensitive substring match on the job name, after the date and planning
	/// filters.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.String nomeTrabalhoProcurar = string.Empty;

	public System.String NomeTrabalhoProcurar
	{
		get => this.nomeTrabalhoProcurar;
		set
		{
			if (string.Equals(this.nomeTrabalhoProcurar, value))
				return;

			this.nomeTrabalhoProcurar = value;
			this.OnPropertyChanged();
		}
	}

	#endregion NomeTrabalhoProcurar

	#region TotalRegistros

	/// <summary>
	/// The number of rows after all filters and before paging.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Int32 totalRegistros;

	public Int32 TotalRegistros
	{
		get => this.totalRegistros;
		private set
		{
			if (this.totalRegistros.Equals(value))
				return;

			this.totalRegistros = value;
			this.OnPropertyChanged();
		}
	}

	#endregion TotalRegistros

	#region PaginaAtual

	/// <summary>
	/// Mirrors the paging service after each load or page change. CarregarTrabalhos reads it to
	/// stay on the same page across reloads.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Int32 paginaAtual;

	public Int32 PaginaAtual
	{
		get => this.paginaAtual;
		private set
		{
			if (this.paginaAtual.Equals(value))
				return;

			this.paginaAtual = value;
			this.OnPropertyChanged();
		}
	}

	#endregion PaginaAtual

	#region RegistrosPorPagina

	/// <summary>
	/// Read only when CarregarTrabalhos rebuilds the paging service. Changing it alone does not
	/// repage the grid.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Int32 registrosPorPagina = 10;

	public Int32 RegistrosPorPagina
	{
		get => this.registrosPorPagina;
		set
		{
			if (this.registrosPorPagina.Equals(value))
				return;

			this.registrosPorPagina = value;
			this.OnPropertyChanged();
		}
	}

	#endregion RegistrosPorPagina

	#region QuantidadeRegistros

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObservableCollection<int> quantidadeRegistros = [5, 6, 7, 8, 9, 10, 50, 100, 500];

	public ObservableCollection<int> QuantidadeRegistros
	{
		get => this.quantidadeRegistros;
		private set
		{
			if (Equals(this.quantidadeRegistros, value))
				return;

			this.quantidadeRegistros = value;
			this.OnPropertyChanged();
		}
	}

	#endregion QuantidadeRegistros

	#region PrimeiraPagina

	/// <summary>
	/// Mirrors the paging service. ExecutePaginaAnterior and ExecutePrimeiraPagina return early
	/// while it is true.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Boolean primeiraPagina;

	public System.Boolean PrimeiraPagina
	{
		get => this.primeiraPagina;
		private set
		{
			if (this.primeiraPagina.Equals(value))
				return;

			this.primeiraPagina = value;
			this.OnPropertyChanged();
		}
	}

	#endregion PrimeiraPagina

	#region UltimaPagina

	/// <summary>
	/// Mirrors the paging service. ExecuteProximaPagina and ExecuteUltimaPagina return early while
	/// it is true.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Boolean ultimaPagina;

	public System.Boolean UltimaPagina
	{
		get => this.ultimaPagina;
		private set
		{
			if (this.ultimaPagina.Equals(value))
				return;

			this.ultimaPagina = value;
			this.OnPropertyChanged();
		}
	}

	#endregion UltimaPagina

	#region EstaAtualizandoTrabalho

	/// <summary>
	/// True while a reload is in progress. The three bus handlers return at once while it is set,
	/// so notifications that arrive during a reload are dropped rather than queued.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Boolean estaAtualizandoTrabalho;

	public System.Boolean EstaAtualizandoTrabalho
	{
		get => this.estaAtualizandoTrabalho;
		set
		{
			if (this.estaAtualizandoTrabalho.Equals(value))
				return;

			this.estaAtualizandoTrabalho = value;
			this.OnPropertyChanged();
		}
	}

	#endregion EstaAtualizandoTrabalho

	#endregion Propriedades

	#region Métodos Públicos

	/// <summary>
	/// Releases the bus registrations. The null-conditional call tolerates a container that was
	/// never assigned.
	/// </summary>
	public void Dispose()
	{
		this.disposable?.Dispose();
	}

	/// <summary>
	/// Gathers the identities of the jobs that belong to the selected application type, and to the
	/// selected device if there is one. CarregarTrabalhos then turns them into grid rows.
	/// </summary>
	public async Task AtualizarTrabalhos()
	{
		// Set before the first await so that notifications handled during the awaits below see a
		// reload in progress and skip it.
		EstaAtualizandoTrabalho = true;
			 
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo is null)
		{
			EstaAtualizandoTrabalho = false;
			return;
		}

		// Starting from an empty set means the result reflects only the current filters.
		idTodosTrabalhos = [];

		// Example: "Plantio De Mudas" resolves to FabricaIdentidadeTipoAplicacao.PlantioDeMudas.
		// An unknown text resolves to Veiculo.
		IdentidadeTipoAplicacao tipoAplicacao = ListaTiposAplicacoesObjects.FirstOrDefault(x => x.Value == IdentidadeTipoAplicativoSelecionado).Key ?? FabricaIdentidadeTipoAplicacao.Veiculo;

		// Page 0 with int.MaxValue as the size asks for every job-by-application record in one
		// page.
		var resultTrabalhoPorTipoAplicacao = await this.bus.Send(new ObterTodosTrabalhosPorAplicacao(informacaoDispositivo.Identidade, 0, int.MaxValue)).WithSync();
		// A failed query or any warning skips the block. The set then stays empty and the grid
		// loads no rows.
		if (resultTrabalhoPorTipoAplicacao.TryGetValue(out PaginaResultado<TrabalhoPorAplicacao>? paginaTrabalhoPorTipoAplicacao, out AvisosTrabalhoPorAplicacao avisoTrabalhoPorAplicacao) && avisoTrabalhoPorAplicacao == AvisosTrabalhoPorAplicacao.Nenhum)
		{
			List<IdentidadeTrabalho>? trabalhos = null;

			// Only records of the resolved application type are considered. A job tied to several
			// types appears once per type, but only the selected type passes here.
			foreach (TrabalhoPorAplicacao trabalhoPorAplicacao in paginaTrabalhoPorTipoAplicacao.Itens.Where(ttp => ttp.Identidade.IdentidadeTipoAplicacao == tipoAplicacao))
			{
				// Created on the first matching record. It stays null when no record matches,
				// which selects the else branch below.
				if (trabalhos is null)
					trabalhos = [];

				if (idTodosTrabalhos.Count > 0)
				{
					if (idTodosTrabalhos.Any(t => t == trabalhoPorAplicacao.Identidade.IdentidadeTrabalho))
						trabalhos?.Add(trabalhoPorAplicacao.Identidade.IdentidadeTrabalho);
				}
				else if (DispositivoSelecionado is null)
					trabalhos?.Add(trabalhoPorAplicacao.Identidade.IdentidadeTrabalho);
				// With a device selected, a job is listed when one of its sessions was applied by that device.
				else if ((await bus.Send(new ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(informacaoDispositivo.Identidade, trabalhoPorAplicacao.Identidade, 0, int.MaxValue, false)).WithSync())
					.TryGetValue(out PaginaResultado<SessaoDeTrabalho>? paginaSessoes, out _)
					&& paginaSessoes.Itens.Any(s => s.Identidade.IdentidadeDispositivoAplicando.IdentidadeDispositivo == DispositivoSelecionado.Identidade))
					trabalhos?.Add(trabalhoPorAplicacao.Identidade.IdentidadeTrabalho);
			}

			// The set was emptied above, so this intersection leaves it empty. Together with the
			// loop that follows, the set ends up holding exactly the identities collected in the
			// loop.
			if (trabalhos is not null)
				idTodosTrabalhos = [.. idTodosTrabalhos.Where((t) => trabalhos.Contains(t))];
			else
				idTodosTrabalhos = [];

			if (trabalhos != null)
				foreach (IdentidadeTrabalho idTrabalho in trabalhos)
					idTodosTrabalhos.Add(idTrabalho);
		}

		// Rebuilding the set from Distinct keeps each identity once before the per-job queries.
		idTodosTrabalhos = [.. idTodosTrabalhos.Distinct()];

		// Awaited so the flag is cleared and FinalizouProcesso raised only after the grid has been
		// rebuilt.
		await CarregarTrabalhos().WithSync();

		EstaAtualizandoTrabalho = false;

		FinalizouProcesso?.Invoke(null, new EventArgs());
	}

	#endregion Métodos Públicos

	/// <summary>
	/// Fills the planning names and the device list, then resets the filters, which triggers the
	/// job reload. The flag set here is cleared by that reload, or directly when device information
	/// is missing.
	/// </summary>
	private async Task PreencheListas()
	{
		EstaAtualizandoTrabalho = true;
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo != null)
		{
			Result<Cliente, AvisosCliente> obterCliente = await bus.Send(new ObterCliente(informacaoDispositivo.Identidade, informacaoDispositivo.IdentidadeCliente)).WithSync();
			// A failed client query ends the load here; the flag is cleared so later notifications
			// still reload.
			if (!obterCliente.TryGetValue(out Cliente? cliente, out AvisosCliente _))
			{
				EstaAtualizandoTrabalho = false;
				return;
			}

			// Cleared first because this method runs again on server-offline notifications.
			// Without it, each run would append another eight names and shift the indexes used for
			// planning lookups.
			Planejamentos.Clear();

			// Fixed order: Planejamento1 becomes index 0, through Planejamento8 at index 7. This
			// is the index matched against Planejamento.Valor.
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento1);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento2);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento3);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento4);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento5);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento6);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento7);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento8);

			// Asks for every device in one page. On failure or a warning, ListaDispositivos keeps
			// its previous value.
			Result<PaginaResultado<Dispositivo>, AvisosDispositivo> resultadoObterTodosDispositivos = await bus.Send(new ObterTodosDispositivos(informacaoDispositivo.Identidade, 0, int.MaxValue, false, false)).WithSync();

			if (resultadoObterTodosDispositivos.TryGetValue(out PaginaResultado<Dispositivo>? paginaDispositivos, out AvisosDispositivo avisoDispositivo)
			&& avisoDispositivo == AvisosDispositivo.Nenhum)
			{
				List<Dispositivo> listaDispositivos = [];
				foreach (Dispositivo dispositivo in paginaDispositivos.Itens)
					listaDispositivos.Add(dispositivo);

				ListaDispositivos = listaDispositivos.ToList().AsReadOnly();
			}
			// Clears the loaded jobs so AbreMapa returns early until the reload started below
			// assigns them again.
			Trabalhos = null;
			// ExecuteLimparFilter is async void. This method returns once the reset's first await
			// is reached, while the reload continues on its own.
			ExecuteLimparFilter();
		}
		else
		{
			EstaAtualizandoTrabalho = false;
		}
	}

	/// <summary>
	/// Turns the gathered identities into grid rows. It fetches each job, filters by dates,
	/// planning and name, tags the application types, sorts, and rebuilds the paging. It does not
	/// touch EstaAtualizandoTrabalho; its caller owns the flag.
	/// </summary>
	private async Task CarregarTrabalhos()
	{
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo is null || idTodosTrabalhos is null)
			return;

		List<Trabalho> trabalhos = [];
		foreach (IdentidadeTrabalho idTrabalho in idTodosTrabalhos)
		{
			// One query per identity. A job whose query fails or returns a warning is left out
			// without any message.
			Result<Trabalho, AvisosTrabalho> consultaTrabalho = await bus.Send(new ObterTrabalho(informacaoDispositivo.Identidade, idTrabalho)).WithSync();

			if (consultaTrabalho.TryGetValue(out Trabalho? trabalho, out AvisosTrabalho avisoTrabalho) && avisoTrabalho == AvisosTrabalho.Nenhum)
			{
				trabalhos.Add(trabalho!);
			}
		}

		// Fills the planning names when PreencheListas has not done so. If the client query fails,
		// the method returns before Trabalhos and the grid are updated.
		if (Planejamentos.Count == 0)
		{
			Result<Cliente, AvisosCliente> obterCliente = await bus.Send(new ObterCliente(informacaoDispositivo.Identidade, informacaoDispositivo.IdentidadeCliente)).WithSync();
			if (!obterCliente.TryGetValue(out Cliente? cliente, out AvisosCliente _))
				return;

			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento1);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento2);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento3);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento4);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento5);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento6);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento7);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento8);
		}

		// Assigned before the date check. An invalid start year therefore updates Trabalhos but
		// leaves the grid and paging from the previous load.
		Trabalhos = trabalhos.AsReadOnly();

		// Start dates before 2001 show an error and stop here. AbreMapa applies the same rule.
		if (DataInicial.Year < 2001)
		{
			await messageDialog.ShowAsync("A data não pode ser menor do que 01/01/2001.", "Validação de dados.", Solribex.Presentation.View.EventLevel.Error).WithSync();
			return;
		}

		#region Parametrização

		CoarseSolribexEpochDateTime datainicial = CoarseSolribexEpochDateTime.FromDateTime(DataInicial.ToLocalTime());
		DateTime dataFinalAjustada;
		// A final date is widened by one day so that jobs last accessed during that day still pass
		// the <= test. Example: an end date at midnight becomes the next midnight, which includes
		// a job accessed at noon. Dates within a day of the maximum are kept as they are.
		if (CoarseSolribexEpochDateTime.MaxDate.ToDateTime().AddDays(-1).CompareTo(DataFinal) <= 0)
			dataFinalAjustada = DataFinal;
		else
			dataFinalAjustada = DataFinal.AddDays(1);

		CoarseSolribexEpochDateTime dataFinal = CoarseSolribexEpochDateTime.FromDateTime(dataFinalAjustada.ToLocalTime());
		// Yields -1 when the selected name is not in the list. The filter below lets every job
		// through when the selection is empty.
		int planejamento = Planejamentos.IndexOf(PlanejamentoSelecionado);

		// Keeps jobs created on or after the start and last accessed on or before the widened end.
		// Each kept job is projected into a row with its planning name, where "Desconhecida" is
		// used when Valor is not an index of Planejamentos, and with dates formatted as
		// dd/MM/yyyy.
		ReadOnlyCollection<TrabalhoDadosGrid> listaTrabalho = Trabalhos
			.Where(t =>
				t.DataCriacao >= datainicial
				&& t.DataUltimoAcesso <= dataFinal
				&& ((t.Identidade.IdentidadeDiaTrabalho.Planejamento.Valor == planejamento) || string.IsNullOrEmpty(PlanejamentoSelecionado))
			)
			.Select(x => new TrabalhoDadosGrid(x.Identidade,
				Planejamentos?.FirstOrDefault(s => Planejamentos.IndexOf(s).Equals(x.Identidade.IdentidadeDiaTrabalho.Planejamento.Valor)) ?? "Desconhecida", x.Nome,
				x.DataCriacao.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture), x.DataUltimoAcesso.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture)))
			.ToList()
			.AsReadOnly();

		// Queried again, separately from AtualizarTrabalhos, so each row can list every
		// application type its job has, not just the selected one.
		Result<PaginaResultado<TrabalhoPorAplicacao>, AvisosTrabalhoPorAplicacao> resultTrabalhoPorAplicativo = await bus.Send(new ObterTodosTrabalhosPorAplicacao(informacaoDispositivo.Identidade, 0, int.MaxValue)).WithSync();

		foreach (TrabalhoDadosGrid t in listaTrabalho)
		{
			// On a failed query or a warning, rows keep the TiposAplicacao value they were
			// constructed with.
			if (resultTrabalhoPorAplicativo.TryGetValue(out PaginaResultado<TrabalhoPorAplicacao>? pageTrabalhoPorAplicativo, out AvisosTrabalhoPorAplicacao avisoTrabalhoPorAplicacao)
			&& avisoTrabalhoPorAplicacao == AvisosTrabalhoPorAplicacao.Nenhum)
				t.TiposAplicacao = [.. pageTrabalhoPorAplicativo.Itens
				.Where(qt => qt.Identidade.IdentidadeTrabalho.Equals(t.IdTrabalho))
				.Select(qt => qt.Identidade.IdentidadeTipoAplicacao)
				.Distinct()];
		}

		if (listaTrabalho is null)
			listaTrabalho = new List<TrabalhoDadosGrid>().AsReadOnly();

		// Applied after projection, so the match runs on the row's job name.
		if (NomeTrabalhoProcurar != null && NomeTrabalhoProcurar.Length > 0)
		{
			listaTrabalho = listaTrabalho
				.Where(t => t.NomeTrabalho.Contains(NomeTrabalhoProcurar, StringComparison.InvariantCultureIgnoreCase))
				.ToList()
				.AsReadOnly();
		}

		// Uses the column and direction kept from the last SortColumn call, so a reload preserves
		// the user's ordering.
		listaTrabalho = await SortList(listaTrabalho).WithSync();

		// Rebuilt from the filtered, sorted rows with the current page size.
		servicoPaginacao = new(listaTrabalho.ToEnumerable(), RegistrosPorPagina);
		TotalRegistros = listaTrabalho.Count;

		// Keeps the user's page, clamped to the new page count. Example: page 4 with 25 rows at 10
		// per page gives 3 pages, so page 3 is shown.
		int paginaCorrente = Math.Min(PaginaAtual, servicoPaginacao.TotalPaginas);
		servicoPaginacao.DefinePaginaCorrente(paginaCorrente);

		// Copied, so the grid's collection does not change if the paging service later moves to
		// another page.
		ListaTrabalho = servicoPaginacao.ListaPaginaAtual.ToList().AsReadOnly();

		// Copies the service's page number and end flags into the bound properties used by the
		// paging commands.
		AtualizaPagina();

		#endregion Parametrização
	}

	/// <summary>
	/// Orders the grid rows by lastColumnSorted in lastSortedDirection. Unknown column numbers
	/// return the list as it was.
	/// </summary>
	private Task<ReadOnlyCollection<TrabalhoDadosGrid>> SortList(ReadOnlyCollection<TrabalhoDadosGrid> listaTrabalho)
	{
		// 1 is planning name, 2 is job name, 3 is creation date and 4 is last-access date. The
		// names are compared with the default culture-sensitive string comparer. The dates are
		// parsed back from the dd/MM/yyyy text that CarregarTrabalhos produced, so they order
		// chronologically rather than as text. The result is wrapped in a completed task.
		switch (lastColumnSorted)
		{
			case 1:
				return Task.FromResult(lastSortedDirection ? listaTrabalho.OrderBy(t => t.Planejamento).ToList().AsReadOnly() : listaTrabalho.OrderByDescending(t => t.Planejamento).ToList().AsReadOnly());
			case 2:
				return Task.FromResult(lastSortedDirection ? listaTrabalho.OrderBy(t => t.NomeTrabalho).ToList().AsReadOnly() : listaTrabalho.OrderByDescending(t => t.NomeTrabalho).ToList().AsReadOnly());
			case 3:
				return Task.FromResult(lastSortedDirection ? listaTrabalho.OrderBy(t => DateTime.ParseExact(t.DataInicio, "dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList().AsReadOnly() : listaTrabalho.OrderByDescending(t => DateTime.ParseExact(t.DataInicio, "dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList().AsReadOnly());
			case 4:
				return Task.FromResult(lastSortedDirection ? listaTrabalho.OrderBy(t => DateTime.ParseExact(t.DataFim, "dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList().AsReadOnly() : listaTrabalho.OrderByDescending(t => DateTime.ParseExact(t.DataFim, "dd/MM/yyyy", CultureInfo.CurrentCulture)).ToList().AsReadOnly());


			default:
				break;
		}

		return Task.FromResult(listaTrabalho);
	}

	/// <summary>
	/// Lets the view raise a change notification for any property name on demand.
	/// </summary>
	public Task TriggerPropertyChanged(string? propriedade)
	{
		OnPropertyChanged(propriedade);
		return Task.CompletedTask;
	}
	/// <summary>
	/// Keeps at most one checked row on the current page. It unchecks all rows, then checks the row
	/// with the same job identity. First throws InvalidOperationException when no row on the
	/// current page has that identity.
	/// </summary>
	public Task SelecionaTrabalho(TrabalhoDadosGrid item)
	{
		if (ListaTrabalho is null || item is null)
			return Task.CompletedTask;

		foreach (TrabalhoDadosGrid t in ListaTrabalho)
			t.IsChecked = false;

		var itemSelecionado = ListaTrabalho.First(a => a.IdTrabalho == item.IdTrabalho);

		if (itemSelecionado is not null)
			itemSelecionado.IsChecked = true;

		return Task.CompletedTask;
	}
	/// <summary>
	/// Changes the sort column and reloads: the column already sorted reverses its direction,
	/// another column sorts ascending. Being async void, any exception is raised on the
	/// synchronization context instead of to the caller.
	/// </summary>
	public async void SortColumn(int columnId)
	{
		// Example: sorted by column 2 ascending, clicking 2 gives false || !true = false, which is
		// descending. Clicking 3 gives true, which is ascending.
		lastSortedDirection = columnId != lastColumnSorted || !lastSortedDirection;
		lastColumnSorted = columnId;

		// Reloads through the bus rather than only resorting the current rows.
		await AtualizarTrabalhos().WithSync();
	}

	#region Override

	/// <summary>
	/// The load is started and not awaited, so the run start completes while the lists are still
	/// loading.
	/// </summary>
	protected override Task OnRunStarting(Void input)
	{
		PreencheListas().WithSync();

		return Task.CompletedTask;
	}

	protected override Task OnRunFinishing()
	{
		return Task.CompletedTask;
	}

	/// <summary>
	/// Base cleanup runs first, then the bus registrations are released.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		this.disposable?.Dispose();
	}

	#endregion

	#region PaginacaoComandos

	/// <summary>
	/// Keeps the bound page number and end flags in step with the paging service. Every page change
	/// and load must call it, because the commands read these flags to decide whether to move.
	/// </summary>
	private void AtualizaPagina()
	{
		PaginaAtual = servicoPaginacao.PaginaAtual;
		PrimeiraPagina = servicoPaginacao.PrimeiraPagina;
		UltimaPagina = servicoPaginacao.UltimaPagina;
	}

	/// <summary>
	/// Each paging command moves the service, copies the new page's rows and refreshes the flags.
	/// It does not reload or refilter.
	/// </summary>
	private void ExecutePaginaAnterior()
	{
		if (PrimeiraPagina) return;

		servicoPaginacao.DefinePaginaCorrente(servicoPaginacao.PaginaAtual - 1);
		ListaTrabalho = servicoPaginacao.ListaPaginaAtual.ToList().AsReadOnly();
		AtualizaPagina();
	}

	private void ExecuteProximaPagina()
	{
		if (UltimaPagina) return;

		servicoPaginacao.DefinePaginaCorrente(servicoPaginacao.PaginaAtual + 1);
		ListaTrabalho = servicoPaginacao.ListaPaginaAtual.ToList().AsReadOnly();
		AtualizaPagina();
	}

	private void ExecutePrimeiraPagina()
	{
		if (PrimeiraPagina) return;

		// Page numbering starts at 1 here.
		servicoPaginacao.DefinePaginaCorrente(1);
		ListaTrabalho = servicoPaginacao.ListaPaginaAtual.ToList().AsReadOnly();
		AtualizaPagina();
	}

	private void ExecuteUltimaPagina()
	{
		if (UltimaPagina) return;

		servicoPaginacao.DefinePaginaCorrente(servicoPaginacao.TotalPaginas);
		ListaTrabalho = servicoPaginacao.ListaPaginaAtual.ToList().AsReadOnly();
		AtualizaPagina();
	}

	/// <summary>
	/// Restores each filter to its initial value, then reloads. Being async void, its callers
	/// continue at its first await, and an exception from the reload is raised on the
	/// synchronization context.
	/// </summary>
	private async void ExecuteLimparFilter()
	{
		// Uses the UTC year, while the date defaults below use the local clock.
		AnoSelecionado = DateTime.UtcNow.Year;
		PlanejamentoSelecionado = string.Empty;
		// Null turns off the per-job session query in AtualizarTrabalhos.
		DispositivoSelecionado = null;
		DataInicial = new(DateTime.Now.Year - 1, 1, 1);
		DataFinal = CoarseSolribexEpochDateTime.MaxDate.ToDateTime();
		NomeTrabalhoProcurar = string.Empty;

		await AtualizarTrabalhos().WithSync();
	}

	#endregion

	/// <summary>
	/// Returns to the previous screen with the Pop action. The navigation result is discarded.
	/// </summary>
	private async void ExecuteVoltar()
	{
		_ = await navigationController.PopAsync(this, Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.ActionModeloApresentacao.Pop).WithSync();
	}

	/// <summary>
	/// Opens the map for the checked job. It validates the start year and the selection, builds the
	/// map parameters, pushes a new map presenter and awaits the navigation, then reloads the jobs
	/// when navigation completes.
	/// </summary>
	private async void AbreMapa()
	{
		if (ListaTrabalho is null || Trabalhos is null) return;

		if (DataInicial.Year < 2001)
		{
			await messageDialog.ShowAsync("A data não pode ser menor do que 01/01/2001.", "Validação de dados.", Solribex.Presentation.View.EventLevel.Error).WithSync();
			return;
		}

		if (!ListaTrabalho.Any(t => t.IsChecked))
		{
			await messageDialog.ShowAsync("Nenhum trabalho selecionado.", "Validação de dados.", Solribex.Presentation.View.EventLevel.Error).WithSync();
			return;
		}

		// At least one row is checked at this point, per the Any check above. TrabalhoSelecionado
		// is null if that row's job is no longer in Trabalhos.
		TrabalhoSelecionado = Trabalhos.FirstOrDefault(t => t.Identidade
			.Equals(ListaTrabalho.FirstOrDefault(v => v.IsChecked)
			.IdTrabalho));

		// The dates are built from year, month and day only, dropping the time of day. The
		// application type is resolved as in AtualizarTrabalhos, with Veiculo as the fallback.
		GeradorMapaParametros parametro = new()
		{
			DataInicial = new(DataInicial.Year, DataInicial.Month, DataInicial.Day),
			DataFinal = new(DataFinal.Year, DataFinal.Month, DataFinal.Day),
			IdentidadeTipoAplicativo = ListaTiposAplicacoesObjects.FirstOrDefault(x => x.Value == IdentidadeTipoAplicativoSelecionado).Key ?? FabricaIdentidadeTipoAplicacao.Veiculo,
			Trabalho = TrabalhoSelecionado,
		};

		apresentacaoMapaTrabalho = this.fabricaMapaTrabalho.Create();

		await navigationController.PushAsync<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros>(apresentacaoMapaTrabalho, parametro).WithSync();

		// Runs only after the awaited navigation completes. The presenter reference is dropped
		// before the reload.
		apresentacaoMapaTrabalho = null!;

		BuscarTrabalhos();
	}

	/// <summary>
	/// Ensures device information exists before reloading. Without it, the search command does
	/// nothing.
	/// </summary>
	private async void BuscarTrabalhos()
	{
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo is null)
			return;

		await AtualizarTrabalhos().WithSync();
	}

	/// <summary>
	/// Ignored while a reload is running. Otherwise the whole list is reloaded, regardless of which
	/// job changed.
	/// </summary>
	private async Task OnCapturarTrabalhoAlterado(TrabalhoAlterado notification, CancellationToken cancellationToken)
	{
		if (EstaAtualizandoTrabalho)
		{
			return;
		}

		await AtualizarTrabalhos().WithSync();
	}

	/// <summary>
	/// Same rule as the changed-job handler: skipped during a reload, otherwise a full reload.
	/// </summary>
	private async Task OnCapturarTrabalhoCadastrado(TrabalhoCadastrado notification, CancellationToken cancellationToken)
	{
		if (EstaAtualizandoTrabalho)
		{
			return;
		}

		await AtualizarTrabalhos().WithSync();
	}

	/// <summary>
	/// Refills the planning names and devices when the server is reported and the monitoring
	/// service says it is offline. Other devices' notifications change nothing.
	/// </summary>
	private async Task OnCapturarServicosDisponiveisInformado(ServicosDisponiveisInformado notification, CancellationToken cancellationToken)
	{
		if (EstaAtualizandoTrabalho)
		{
			return;
		}

		// Continues on the UI synchronization context before touching bound collections such as
		// Planejamentos.
		await synchronizationContext.SwitchTo();

		if (notification.IdentidadeDispositivo == Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo.Servidor)
		{
			if (servicoMonitoramento.IsOnline is false)
			{
				await PreencheListas().WithSync();
			}
		}
	}
}
