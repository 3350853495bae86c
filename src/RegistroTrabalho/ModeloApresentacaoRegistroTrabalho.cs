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
/// Presentation model for the job-record screen. It loads the client's jobs for the selected
/// application type, filters them by date, planning and name, sorts and pages them for the grid,
/// and opens the map of the checked job. Bus handlers registered in the constructor refresh the
/// list when jobs are created or changed, or when the server reports its services.
/// </summary>
public class ModeloApresentacaoRegistroTrabalho : PresentationModelBase<Void, ActionModeloApresentacao>, IDisposable
#pragma warning restore CA1001 // Dispor de objetos que possuem campos descartáveis
{
	/// <summary>
	/// Holds the bus handler registrations. Disposing it unregisters them, so after disposal no
	/// notification reaches this instance.
	/// </summary>
	private readonly DisposableContainer disposable = [];

	private readonly Bus bus;
	private readonly NavigationController navigationController;
	private readonly MessageDialog messageDialog;
	private readonly SynchronizationContext synchronizationContext;
	private readonly ServicoMonitoramento servicoMonitoramento;
	private readonly ModeloApresentacaoConfiguration modeloApresentacaoConfig;
	private readonly Solribex.Framework.Dependency.Scope.Factory<PresenterBase<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros, Void>> modeloApresentacaoMapaTrabalho;
	private PresenterBase<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros, Void> apresentacaoMapaTrabalho = null!;

	/// <summary>
	/// Starts empty with 10 rows per page. Every load in CarregarTrabalhos replaces it, so paging
	/// commands always act on the latest filtered and sorted list.
	/// </summary>
	private ServicoPaginacao<TrabalhoDadosGrid> servicoPaginacao = new([], 10);

	public event EventHandler? FinalizouProcesso;

	public ObservableCollection<string> Planejamentos { get; } = [];

	private InformacoesDispositivo? informacaoDispositivo = null;

	/// <summary>
	/// The set of job identities for the selected application type, rebuilt on every refresh.
	/// CarregarTrabalhos stops early while this is null.
	/// </summary>
	private HashSet<IdentidadeTrabalho>? idTodosTrabalhos = null;

	/// <summary>
	/// Sort direction used by SortList, true for ascending. Only SortColumn changes it, so a reload
	/// keeps the order.
	/// </summary>
	private bool lastSortedDirection = true;

	/// <summary>
	/// Column used by SortList: 1 planning, 2 name, 3 start date, 4 end date. Any other value
	/// leaves the order unchanged. The default of 2 sorts by name.
	/// </summary>
	private int lastColumnSorted = 2;

	public ModeloApresentacaoRegistroTrabalho(Bus bus, NavigationController navigationController, MessageDialog messageDialog, SynchronizationContext synchronizationContext, ModeloApresentacaoConfiguration modeloApresentacaoConfig, 	ServicoMonitoramento servicoMonitoramento, Solribex.Framework.Dependency.Scope.Factory<PresenterBase<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros, Void>> modeloApresentacaoMapaTrabalho)
	{
		this.bus = bus;
		this.navigationController = navigationController;
		this.messageDialog = messageDialog;
		this.synchronizationContext = synchronizationContext;
		this.servicoMonitoramento = servicoMonitoramento;

		this.modeloApresentacaoMapaTrabalho = modeloApresentacaoMapaTrabalho;

		ComandoBuscarTrabalhos = new SynchronizedCommand(() => BuscarTrabalhos(), SynchronizationBehavior.Synchronous, true);
		ComandoAbrirMapa = new SynchronizedCommand(() => AbreMapa(), SynchronizationBehavior.Synchronous, true);
		ComandoLimparFilter = new SynchronizedCommand(() => ExecuteLimparFilter(), SynchronizationBehavior.Synchronous, true);

		ComandoPaginaAnterior = new SynchronizedCommand(() => ExecutePaginaAnterior(), SynchronizationBehavior.Synchronous, true);
		ComandoProximaPagina = new SynchronizedCommand(() => ExecuteProximaPagina(), SynchronizationBehavior.Synchronous, true);
		ComandoPrimeiraPagina = new SynchronizedCommand(() => ExecutePrimeiraPagina(), SynchronizationBehavior.Synchronous, true);
		ComandoUltimaPagina = new SynchronizedCommand(() => ExecuteUltimaPagina(), SynchronizationBehavior.Synchronous, true);

		ComandoVoltar = new SynchronizedCommand(() => ExecuteVoltar(), SynchronizationBehavior.Synchronous, true);

		this.modeloApresentacaoConfig = modeloApresentacaoConfig;

		// Registrations are created here and released together through the container in Dispose.
		disposable = new
		(
			bus.RegisterEventHandler<ServicosDisponiveisInformado>(new TransientEventMessageHandler<ServicosDisponiveisInformado>(OnCapturarServicosDisponiveisInformado)),
			bus.RegisterEventHandler<TrabalhoCadastrado>(new TransientEventMessageHandler<TrabalhoCadastrado>(OnCapturarTrabalhoCadastrado)),
			bus.RegisterEventHandler<TrabalhoAlterado>(new TransientEventMessageHandler<TrabalhoAlterado>(OnCapturarTrabalhoAlterado))
		);

		// The selection is kept as a display string and is later matched against the Value of
		// ListaTiposAplicacoesObjects. Entries in ListaTiposAplicacoes must therefore be spelled
		// exactly like those Values. Index ^1 picks the last entry, "Veiculo".
		IdentidadeTipoAplicativoSelecionado = ListaTiposAplicacoes[^1];

		idTodosTrabalhos = [];
	}

	#region Propriedades

	#region ComandoBuscarTrabalhos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand cx = default!;

	public ICommand ComandoBuscarTrabalhos
	{
		get => this.cx;
		private set
		{
			if (Equals(this.cx, value))
				return;

			this.cx = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoBuscarTrabalhos

	#region ComandoAbrirMapa

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand cy = default!;

	public ICommand ComandoAbrirMapa
	{
		get => this.cy;
		private set
		{
			if (Equals(this.cy, value))
				return;

			this.cy = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoAbrirMapa

	#region ComandoPaginaAnterior

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand cz = default!;

	public ICommand ComandoPaginaAnterior
	{
		get => this.cz;
		private set
		{
			if (Equals(this.cz, value))
				return;

			this.cz = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoPaginaAnterior

	#region ComandoProximaPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand da = default!;

	public ICommand ComandoProximaPagina
	{
		get => this.da;
		private set
		{
			if (Equals(this.da, value))
				return;

			this.da = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoProximaPagina

	#region ComandoPrimeiraPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand db = default!;

	public ICommand ComandoPrimeiraPagina
	{
		get => this.db;
		private set
		{
			if (Equals(this.db, value))
				return;

			this.db = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoPrimeiraPagina

	#region ComandoUltimaPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand dc = default!;

	public ICommand ComandoUltimaPagina
	{
		get => this.dc;
		private set
		{
			if (Equals(this.dc, value))
				return;

			this.dc = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoUltimaPagina

	#region ComandoVoltar

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand dd = default!;

	public ICommand ComandoVoltar
	{
		get => this.dd;
		private set
		{
			if (Equals(this.dd, value))
				return;

			this.dd = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoVoltar

	#region ComandoLimparFilter

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ICommand de = default!;

	public ICommand ComandoLimparFilter
	{
		get => this.de;
		private set
		{
			if (Equals(this.de, value))
				return;

			this.de = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ComandoLimparFilter

	#region ListaTiposAplicacoesObjects

	/// <summary>
	/// Maps each application identity to the display string used for selection. The strings must
	/// stay identical to ListaTiposAplicacoes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObservableCollection<KeyValuePair<IdentidadeTipoAplicacao, String>> df = [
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
		get => this.df;
		private set
		{
			if (Equals(this.df, value))
				return;

			this.df = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaTiposAplicacoesObjects

	#region ListaTiposAplicacoes

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObservableCollection<String> dg = [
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
		get => this.dg;
		private set
		{
			if (Equals(this.dg, value))
				return;

			this.dg = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaTiposAplicacoes

	#region Dispositivos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Dispositivo> dh = default!;

	public ReadOnlyCollection<Dispositivo> Dispositivos
	{
		get => this.dh;
		private set
		{
			if (Equals(this.dh, value))
				return;

			this.dh = value;
			this.OnPropertyChanged();
		}
	}

	#endregion Dispositivos

	#region Trabalhos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Trabalho> di = default!;

	public ReadOnlyCollection<Trabalho> Trabalhos
	{
		get => this.di;
		private set
		{
			if (Equals(this.di, value))
				return;

			this.di = value;
			this.OnPropertyChanged();
		}
	}

	#endregion Trabalhos

	#region DataInicial

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DateTime dj = new(DateTime.Now.Year - 1, 1, 1);

	public DateTime DataInicial
	{
		get => this.dj;
		set
		{
			if (object.Equals(this.dj, value))
				return;

			this.dj = value;
			this.OnPropertyChanged();
		}
	}

	#endregion DataInicial

	#region DataFinal

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DateTime dk = CoarseSolribexEpochDateTime.MaxDate.ToDateTime();

	public DateTime DataFinal
	{
		get => this.dk;
		set
		{
			if (object.Equals(this.dk, value))
				return;

			this.dk = value;
			this.OnPropertyChanged();
		}
	}

	#endregion DataFinal

	#region IdentidadeTipoAplicativoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private String dl = "Veiculo";

	public String IdentidadeTipoAplicativoSelecionado
	{
		get => this.dl;
		set
		{
			if (string.Equals(this.dl, value))
				return;

			this.dl = value;
			this.OnPropertyChanged();
		}
	}

	#endregion IdentidadeTipoAplicativoSelecionado

	#region TrabalhoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Trabalho dm = default!;

	public Trabalho TrabalhoSelecionado
	{
		get => this.dm;
		set
		{
			if (Equals(this.dm, value))
				return;

			this.dm = value;
			this.OnPropertyChanged();
		}
	}

	#endregion TrabalhoSelecionado

	#region ListaTrabalho

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<TrabalhoDadosGrid> dn = default!;

	public ReadOnlyCollection<TrabalhoDadosGrid> ListaTrabalho
	{
		get => this.dn;
		set
		{
			if (Equals(this.dn, value))
				return;

			this.dn = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaTrabalho

	#region ListaAnos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Int32> dp = default!;

	public ReadOnlyCollection<Int32> ListaAnos
	{
		get => this.dp;
		private set
		{
			if (Equals(this.dp, value))
				return;

			this.dp = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaAnos

	#region ListaPlanejamentos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<string> dq = default!;

	public ReadOnlyCollection<string> ListaPlanejamentos
	{
		get => this.dq;
		set
		{
			if (Equals(this.dq, value))
				return;

			this.dq = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaPlanejamentos

	#region ListaDispositivos

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Dispositivo> dr = default!;

	public ReadOnlyCollection<Dispositivo> ListaDispositivos
	{
		get => this.dr;
		set
		{
			if (Equals(this.dr, value))
				return;

			this.dr = value;
			this.OnPropertyChanged();
		}
	}

	#endregion ListaDispositivos

	#region AnoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Int32 ds;

	public System.Int32 AnoSelecionado
	{
		get => this.ds;
		set
		{
			if (this.ds.Equals(value))
				return;

			this.ds = value;
			this.OnPropertyChanged();
		}
	}

	#endregion AnoSelecionado

	#region PlanejamentoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private String dt = string.Empty;

	public String PlanejamentoSelecionado
	{
		get => this.dt;
		set
		{
			if (string.Equals(this.dt, value))
				return;

			this.dt = value;
			this.OnPropertyChanged();
		}
	}

	#endregion PlanejamentoSelecionado

	#region DispositivoSelecionado

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dispositivo du = default!;

	public Dispositivo DispositivoSelecionado
	{
		get => this.du;
		set
		{
			if (Equals(this.du, value))
				return;

			this.du = value;
			this.OnPropertyChanged();
		}
	}

	#endregion DispositivoSelecionado

	#region NomeTrabalhoProcurar

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.String dv = string.Empty;

	public System.String NomeTrabalhoProcurar
	{
		get => this.dv;
		set
		{
			if (string.Equals(this.dv, value))
				return;

			this.dv = value;
			this.OnPropertyChanged();
		}
	}

	#endregion NomeTrabalhoProcurar

	#region TotalRegistros

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Int32 dw;

	public Int32 TotalRegistros
	{
		get => this.dw;
		private set
		{
			if (this.dw.Equals(value))
				return;

			this.dw = value;
			this.OnPropertyChanged();
		}
	}

	#endregion TotalRegistros

	#region PaginaAtual

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Int32 dx;

	public Int32 PaginaAtual
	{
		get => this.dx;
		private set
		{
			if (this.dx.Equals(value))
				return;

			this.dx = value;
			this.OnPropertyChanged();
		}
	}

	#endregion PaginaAtual

	#region RegistrosPorPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Int32 dy = 10;

	public Int32 RegistrosPorPagina
	{
		get => this.dy;
		set
		{
			if (this.dy.Equals(value))
				return;

			this.dy = value;
			this.OnPropertyChanged();
		}
	}

	#endregion RegistrosPorPagina

	#region QuantidadeRegistros

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObservableCollection<int> dz = [5, 6, 7, 8, 9, 10, 50, 100, 500];

	public ObservableCollection<int> QuantidadeRegistros
	{
		get => this.dz;
		private set
		{
			if (Equals(this.dz, value))
				return;

			this.dz = value;
			this.OnPropertyChanged();
		}
	}

	#endregion QuantidadeRegistros

	#region PrimeiraPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Boolean ea;

	public System.Boolean PrimeiraPagina
	{
		get => this.ea;
		private set
		{
			if (this.ea.Equals(value))
				return;

			this.ea = value;
			this.OnPropertyChanged();
		}
	}

	#endregion PrimeiraPagina

	#region UltimaPagina

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Boolean eb;

	public System.Boolean UltimaPagina
	{
		get => this.eb;
		private set
		{
			if (this.eb.Equals(value))
				return;

			this.eb = value;
			this.OnPropertyChanged();
		}
	}

	#endregion UltimaPagina

	#region EstaAtualizandoTrabalho

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private System.Boolean ec;

	public System.Boolean EstaAtualizandoTrabalho
	{
		get => this.ec;
		set
		{
			if (this.ec.Equals(value))
				return;

			this.ec = value;
			this.OnPropertyChanged();
		}
	}

	#endregion EstaAtualizandoTrabalho

	#endregion Propriedades

	#region Métodos Públicos

	public void Dispose()
	{
		this.disposable?.Dispose();
	}

	/// <summary>
	/// Rebuilds the identity set for the selected application type, reloads the jobs, and raises
	/// FinalizouProcesso. The notification handlers read EstaAtualizandoTrabalho and skip their
	/// refresh while it is true.
	/// </summary>
	public async Task AtualizarTrabalhos()
	{
		EstaAtualizandoTrabalho = true;
			 
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo is null)
		{
			EstaAtualizandoTrabalho = false;
			return;
		}

		idTodosTrabalhos = [];

		// Resolves the selected display string to an identity. When no Value matches, the lookup
		// yields a default pair with a null Key, and the code falls back to Veiculo.
		IdentidadeTipoAplicacao tipoAplicacao = ListaTiposAplicacoesObjects.FirstOrDefault(x => x.Value == IdentidadeTipoAplicativoSelecionado).Key ?? FabricaIdentidadeTipoAplicacao.Veiculo;

		// Page size int.MaxValue asks for every job-per-application entry in a single page.
		var resultTrabalhoPorTipoAplicacao = await this.bus.Send(new ObterTodosTrabalhosPorAplicacao(informacaoDispositivo.Identidade, 0, int.MaxValue)).WithSync();
		// The identity set is filled only on a successful result that carries no warning.
		// Otherwise it stays empty and the grid is loaded with no jobs.
		if (resultTrabalhoPorTipoAplicacao.TryGetValue(out PaginaResultado<TrabalhoPorAplicacao>? paginaTrabalhoPorTipoAplicacao, out AvisosTrabalhoPorAplicacao avisoTrabalhoPorAplicacao) && avisoTrabalhoPorAplicacao == AvisosTrabalhoPorAplicacao.Nenhum)
		{
			List<IdentidadeTrabalho>? trabalhos = null;

			foreach (TrabalhoPorAplicacao trabalhoPorAplicacao in paginaTrabalhoPorTipoAplicacao.Itens.Where(ttp => ttp.Identidade.IdentidadeTipoAplicacao == tipoAplicacao))
			{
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

			if (trabalhos is not null)
				idTodosTrabalhos = [.. idTodosTrabalhos.Where((t) => trabalhos.Contains(t))];
			else
				idTodosTrabalhos = [];

			if (trabalhos != null)
				foreach (IdentidadeTrabalho idtrab in trabalhos)
					idTodosTrabalhos.Add(idtrab);
		}

		// A job can be listed under several application entries, so identities are deduplicated
		// before one request is sent per job.
		idTodosTrabalhos = [.. idTodosTrabalhos.Distinct()];

		await CarregarTrabalhos().WithSync();

		EstaAtualizandoTrabalho = false;

		FinalizouProcesso?.Invoke(null, new EventArgs());
	}

	#endregion Métodos Públicos

	/// <summary>
	/// Fills the planning names and the device list, then resets the filters. Resetting the filters
	/// triggers a full refresh through ExecuteLimparFilter.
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

			// Order matters. A planning's position in this list is compared with the job's stored
			// planning value when filtering and when the planning name is shown.
			Planejamentos.Clear();

			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento1);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento2);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento3);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento4);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento5);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento6);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento7);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento8);

			Result<PaginaResultado<Dispositivo>, AvisosDispositivo> resultadoObterTodosDispositivos = await bus.Send(new ObterTodosDispositivos(informacaoDispositivo.Identidade, 0, int.MaxValue, false, false)).WithSync();

			if (resultadoObterTodosDispositivos.TryGetValue(out PaginaResultado<Dispositivo>? paginaDispositivos, out AvisosDispositivo avisoDispositivo)
			&& avisoDispositivo == AvisosDispositivo.Nenhum)
			{
				List<Dispositivo> listaDispositivos = [];
				foreach (Dispositivo veiculo in paginaDispositivos.Itens)
					listaDispositivos.Add(veiculo);

				ListaDispositivos = listaDispositivos.ToList().AsReadOnly();
			}
			// Clears the loaded jobs before the filter reset reloads them.
			Trabalhos = null;
			ExecuteLimparFilter();
		}
		else
		{
			EstaAtualizandoTrabalho = false;
		}
	}

	/// <summary>
	/// Fetches each job by identity, applies the date, planning and name filters, sorts the result,
	/// and publishes the current page.
	/// </summary>
	private async Task CarregarTrabalhos()
	{
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo is null || idTodosTrabalhos is null)
			return;

		List<Trabalho> trabalhos = [];
		foreach (IdentidadeTrabalho idTrabalho in idTodosTrabalhos)
		{
			// Sends one request per identity. Jobs whose query fails or returns a warning are left
			// out without any notice.
			Result<Trabalho, AvisosTrabalho> consultaTrabalhos = await bus.Send(new ObterTrabalho(informacaoDispositivo.Identidade, idTrabalho)).WithSync();

			if (consultaTrabalhos.TryGetValue(out Trabalho? trabalho, out AvisosTrabalho avisoTrabalho) && avisoTrabalho == AvisosTrabalho.Nenhum)
			{
				trabalhos.Add(trabalho!);
			}
		}

		// Planning names are loaded here only when PreencheListas has not already filled them.
		if (Planejamentos.Count == 0)
		{
			Result<Cliente, AvisosCliente> obterCliente = await bus.Send(new ObterCliente(informacaoDispositivo.Identidade, informacaoDispositivo.IdentidadeCliente)).WithSync();
			if (!obterCliente.TryGetValue(out Cliente? cliente, out AvisosCliente _))
				return; ;

			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento1);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento2);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento3);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento4);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento5);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento6);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento7);
			Planejamentos.Add(cliente.NomeDosPlanejamentos.Planejamento8);
		}

		Trabalhos = trabalhos.AsReadOnly();

		// Dates before 2001 are rejected. The error is shown after Trabalhos has already been
		// replaced, so the grid keeps its previous page.
		if (DataInicial.Year < 2001)
		{
			await messageDialog.ShowAsync("A data não pode ser menor do que 01/01/2001.", "Validação de dados.", Solribex.Presentation.View.EventLevel.Error).WithSync();
			return;
		}

		#region Parametrização

		CoarseSolribexEpochDateTime datainicial = CoarseSolribexEpochDateTime.FromDateTime(DataInicial.ToLocalTime());
		DateTime dataFinal1;
		// One day is added to the end date so the whole final day is included. For example, an end
		// of 10/03 00:00 admits jobs last accessed up to 11/03 00:00. When adding the day would
		// reach the type's maximum date, the end date is used unchanged so it stays within range.
		if (CoarseSolribexEpochDateTime.MaxDate.ToDateTime().AddDays(-1).CompareTo(DataFinal) <= 0)
			dataFinal1 = DataFinal;
		else
			dataFinal1 = DataFinal.AddDays(1);

		CoarseSolribexEpochDateTime dataFinal = CoarseSolribexEpochDateTime.FromDateTime(dataFinal1.ToLocalTime());
		// Gives -1 when the selected planning is empty or not in the list. An empty selection
		// disables the planning filter in the Where below.
		int planejamento = Planejamentos.IndexOf(PlanejamentoSelecionado);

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

		Result<PaginaResultado<TrabalhoPorAplicacao>, AvisosTrabalhoPorAplicacao> resultTrabalhoPorAplicativo = await bus.Send(new ObterTodosTrabalhosPorAplicacao(informacaoDispositivo.Identidade, 0, int.MaxValue)).WithSync();

		// Each grid row lists every distinct application type recorded for its job, taken from a
		// second query over all entries.
		foreach (TrabalhoDadosGrid t in listaTrabalho)
		{
			if (resultTrabalhoPorAplicativo.TryGetValue(out PaginaResultado<TrabalhoPorAplicacao>? pageTrabalhoPorAplicativo, out AvisosTrabalhoPorAplicacao avisoTrabalhoPorAplicacao)
			&& avisoTrabalhoPorAplicacao == AvisosTrabalhoPorAplicacao.Nenhum)
				t.TiposAplicacao = [.. pageTrabalhoPorAplicativo.Itens
				.Where(qt => qt.Identidade.IdentidadeTrabalho.Equals(t.IdTrabalho))
				.Select(qt => qt.Identidade.IdentidadeTipoAplicacao)
				.Distinct()];
		}

		if (listaTrabalho is null)
			listaTrabalho = new List<TrabalhoDadosGrid>().AsReadOnly();

		// Name search is a case-insensitive substring match and applies only when the text is not
		// empty.
		if (NomeTrabalhoProcurar != null && NomeTrabalhoProcurar.Length > 0)
		{
			listaTrabalho = listaTrabalho
				.Where(t => t.NomeTrabalho.Contains(NomeTrabalhoProcurar, StringComparison.InvariantCultureIgnoreCase))
				.ToList()
				.AsReadOnly();
		}

		listaTrabalho = await SortList(listaTrabalho).WithSync();

		servicoPaginacao = new(listaTrabalho.ToEnumerable(), RegistrosPorPagina);
		TotalRegistros = listaTrabalho.Count;

		// Keeps the page number within the new page count, so a shorter list does not point past
		// its last page.
		int paginaCorrente = Math.Min(PaginaAtual, servicoPaginacao.TotalPaginas);
		servicoPaginacao.DefinePaginaCorrente(paginaCorrente);

		ListaTrabalho = servicoPaginacao.ListaPaginaAtual.ToList().AsReadOnly();

		AtualizaPagina();

		#endregion Parametrização
	}

	/// <summary>
	/// Orders the grid rows by lastColumnSorted in lastSortedDirection. Unknown column numbers
	/// return the list as it was.
	/// </summary>
	private Task<ReadOnlyCollection<TrabalhoDadosGrid>> SortList(ReadOnlyCollection<TrabalhoDadosGrid> listaTrabalho)
	{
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

	public Task TriggerPropertyChanged(string? propriedade)
	{
		OnPropertyChanged(propriedade);
		return Task.CompletedTask;
	}
	/// <summary>
	/// Marks only the given row as checked. The row must be on the current page, because First
	/// throws when no row has its identity.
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
		lastSortedDirection = columnId != lastColumnSorted || !lastSortedDirection;
		lastColumnSorted = columnId;

		await AtualizarTrabalhos().WithSync();
	}

	#region Override

	protected override Task OnRunStarting(Void input)
	{
		// The load is started without being awaited, so the run continues before the lists are
		// filled.
		PreencheListas().WithSync();

		return Task.CompletedTask;
	}

	protected override Task OnRunFinishing()
	{
		return Task.CompletedTask;
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		this.disposable?.Dispose();
	}

	#endregion

	#region PaginacaoComandos

	private void AtualizaPagina()
	{
		PaginaAtual = servicoPaginacao.PaginaAtual;
		PrimeiraPagina = servicoPaginacao.PrimeiraPagina;
		UltimaPagina = servicoPaginacao.UltimaPagina;
	}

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
	/// Restores the default filters and reloads. Every filter property is set before the single
	/// refresh runs.
	/// </summary>
	private async void ExecuteLimparFilter()
	{
		AnoSelecionado = DateTime.UtcNow.Year;
		PlanejamentoSelecionado = string.Empty;
		DispositivoSelecionado = null;
		DataInicial = new(DateTime.Now.Year - 1, 1, 1);
		DataFinal = CoarseSolribexEpochDateTime.MaxDate.ToDateTime();
		NomeTrabalhoProcurar = string.Empty;

		await AtualizarTrabalhos().WithSync();
	}

	#endregion

	private async void ExecuteVoltar()
	{
		_ = await navigationController.PopAsync(this, Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.ActionModeloApresentacao.Pop).WithSync();
	}

	/// <summary>
	/// Opens the map for the checked row, then reloads the list once the map screen is closed.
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

		// Maps the checked grid row back to its full job by identity.
		TrabalhoSelecionado = Trabalhos.FirstOrDefault(t => t.Identidade
			.Equals(ListaTrabalho.FirstOrDefault(v => v.IsChecked)
			.IdTrabalho));

		GeradorMapaParametros parametro = new()
		{
			DataInicial = new(DataInicial.Year, DataInicial.Month, DataInicial.Day),
			DataFinal = new(DataFinal.Year, DataFinal.Month, DataFinal.Day),
			IdentidadeTipoAplicativo = ListaTiposAplicacoesObjects.FirstOrDefault(x => x.Value == IdentidadeTipoAplicativoSelecionado).Key ?? FabricaIdentidadeTipoAplicacao.Veiculo,
			Trabalho = TrabalhoSelecionado,
		};

		apresentacaoMapaTrabalho = this.modeloApresentacaoMapaTrabalho.Create();

		await navigationController.PushAsync<ModeloApresentacaoMapaTrabalho, GeradorMapaParametros>(apresentacaoMapaTrabalho, parametro).WithSync();

		// The presenter is created fresh for each opening, and the reference is dropped once
		// navigation returns.
		apresentacaoMapaTrabalho = null!;

		BuscarTrabalhos();
	}

	private async void BuscarTrabalhos()
	{
		informacaoDispositivo ??= await modeloApresentacaoConfig.InformacoesDispositivo().WithSync();
		if (informacaoDispositivo is null)
			return;

		await AtualizarTrabalhos().WithSync();
	}

	private async Task OnCapturarTrabalhoAlterado(TrabalhoAlterado notification, CancellationToken cancellationToken)
	{
		// Notifications that arrive during a refresh are ignored, not queued, so refreshes do not
		// overlap.
		if (EstaAtualizandoTrabalho)
		{
			return;
		}

		await AtualizarTrabalhos().WithSync();
	}

	private async Task OnCapturarTrabalhoCadastrado(TrabalhoCadastrado notification, CancellationToken cancellationToken)
	{
		if (EstaAtualizandoTrabalho)
		{
			return;
		}

		await AtualizarTrabalhos().WithSync();
	}

	private async Task OnCapturarServicosDisponiveisInformado(ServicosDisponiveisInformado notification, CancellationToken cancellationToken)
	{
		if (EstaAtualizandoTrabalho)
		{
			return;
		}

		// Moves onto the UI context before the observable collections are changed.
		await synchronizationContext.SwitchTo();

		// Only the server's notification reloads the lists, and only while the monitoring service
		// reports the device as offline.
		if (notification.IdentidadeDispositivo == Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo.Servidor)
		{
			if (servicoMonitoramento.IsOnline is false)
			{
				await PreencheListas().WithSync();
			}
		}
	}
}
