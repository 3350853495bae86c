using Avalonia.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Diagnostics;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.Services;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Mensagens.StatusDispositivo;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Mensagens.ListaAlarmes;
using Solribex.Maquina.Mensagens.ModuloControlador.Localizacoes.Mensagens.ListaLocais;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Mensagens.ListaSensores;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Mensagens.CadastroTiposAplicacao.EditionDados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Mensagens.ListaTiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Mensagens.DownloadAlarmesPeriodo;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Mensagens.DownloadAlarmesPeriodoResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Mensagens.StatusSessaoTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Mensagens.DownloadDadosPeriodo;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Mensagens.DownloadDadosPeriodoResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Mensagens.DownloadDadosPeriodo;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Mensagens.DownloadDadosPeriodoResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Mensagens.DownloadDadosPeriodo;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Mensagens.DownloadDadosPeriodoResumido;
using Solribex.Presentation.View;
using Solribex.Presentation.View.Executions;
using Solribex.Presentation.View.Executions.Tasks;
using Solribex.Presentation.View.Messaging;
using Solribex.Presentation.View.MessagingContracts;
using Solribex.Presentation.View.UseCase;
using Solribex.Presentation.View.Utility;
using Solribex.Maquina.Mensagens.ModuloControlador.Localizacoes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Mensagens.StatusSensor;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Conventers.AlarmCounters;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Mapas.Appers.GeradorMapa;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Mapas.Process.Mensagens.Atualizar;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Mapas.Process.Mensagens.Gerar;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Mapas.Process.Mensagens.Solicitar;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Sffs.Appers.GeradorSff;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Sffs.Process.Mensagens.Atualizar;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Sffs.Process.Mensagens.Gerar;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models.Sffs.Process.Mensagens.Solicitar;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Services;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Utils;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Utils.Exceptions;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.CadastroDispositivo.EditionDados;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ListaDispositivos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Servicos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.CadastroAlarmeSensoriamento.EditionDados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.CadastroTipoAplicacao.Consultasl;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.CadatroOperacao.Consultas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Mensagens.ControleTransmissaoDispositivo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Mensagens.GerenciamentoSessoesServidor;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Localizacoes.Mensagens.CadastroLocalizacao.EditionDados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Mensagens.CadastroSensor.EditionDados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Mensagens.AtualizarListaAlarmes;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Mensagens.AtualizarListaAlarmes;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Mensagens.AtualizarTelemetriaContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Mensagens.AtualizarListaTelemetriasContinuaResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Mensagens.AtualizarListaTelemetriasIntermitente;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Mensagens.AtualizarListaTelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Mensagens.AtualizarListaTelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.RepresentacoesGraficas;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Mensagens.AtualizarListaTelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.RepresentacoesGraficas;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas
{
    using Mathematics.Model.Drawing;
    using System.Collections.Generic;
    using System.Threading;
    using Utility;
    using ValueTuple = System.ValueTuple;

    public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
    {
        int            corAlarmeIndice;
        DateTime       dataInicial;
        DateTime       dataFinal;
        InformacoesDispositivo informacaoDispositivo;
        readonly SynchronizationContext synchronizationContext;
        readonly Bus bus;
        readonly DisposableContainer disposable;
        readonly MessageDialog messageDialog;
        readonly NavigationController navigationController;
        readonly ModeloApresentacaoConfiguration modeloApresentacaoConfig;
        readonly ServicoMonitoramento servicoMonitoramento;
        DateTime lastProcessTime;
        bool isOnline,
             isCarregado,
             inDeviceUpdate;
        /// <summary>
        /// The six legends are readonly, so their references stay fixed for the lifetime of this
        /// object; only currentLegend is reassigned.
        /// </summary>
        readonly LegendaFixa legendTelemetriaContinua,
                             legendTelemetriaContinuaResumida,
                             legendTelemetriaIntermitente,
                             legendTelemetriaIntermitenteResumida,
                             legendTelemetriaPontual,
                             legendTelemetriaPontualResumida;
        /// <summary>
        /// Holds one of the readonly legends above or another legend instance; it is not readonly,
        /// so it can be switched without rebuilding the others.
        /// </summary>
        LegendaFixa                   currentLegend;
        readonly List<Color>          alarmColors;
        /// <summary>
        /// The key pairs an alarm identity with a string, so one alarm identity can map to several
        /// colours, one for each distinct string value. Tuple equality compares both parts, so the
        /// string has to match exactly when looking a colour up.
        /// </summary>
        readonly Dictionary<(IdentidadeAlarme Identidade, string Transient), Color>   colorsElements;
        /// <summary>
        /// Each telemetry and alarm dictionary below is keyed by work session. That keeps the data
        /// of each selected session apart, so adding or dropping one session does not touch the
        /// others. A session has at most one entry per dictionary.
        /// </summary>
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaContinuaResumidaGeometria>>      telemetriasResumidas;
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaContinuaGeometria>>              telemetriasContinuas;
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaIntermitente>>   telemetriasIntermitente;
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaIntermitenteResumida>>        telemetriasIntermitenteResumida;
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaPontual>>         telemetriasPontual;
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<TelemetriaPontualResumida>> telemetriasPontualResumida;
        /// <summary>
        /// Full alarm records are kept here, separate from the summarized ones in alarmesResumidos.
        /// The two shapes use different types and are never mixed in one dictionary.
        /// </summary>
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<ApontamentoAlarme>>         alarmesContinuo;
        readonly Dictionary<IdentidadeSessaoDeTrabalho, IEnumerable<ApontamentoAlarmeResumido>> alarmesResumidos;
        /// <summary>
        /// Keyed by sensor identity, with a list of values per sensor, so readings for one sensor
        /// accumulate in a single list instead of spreading across entries.
        /// </summary>
        readonly Dictionary<IdentidadeSensor, IList<SensorValores>> listaSensores;
        /// <summary>
        /// Only the reference is readonly; the list of selected sessions can still be filled and
        /// cleared in place.
        /// </summary>
        readonly List<SessaoDeTrabalho> sessoesDeTrabalhoSelecionadas;
        ICommand              imprimirCommand;
        ICommand              carregarDadosCommand;
        ICommand              carregarDadosResumidosCommand;
        /// <summary>
        /// The alarm and sensor scale lists use ObservableCollection, so changes to their contents
        /// notify bound views. Replacing the whole field only reaches a view if the property that
        /// exposes it raises its own change notification.
        /// </summary>
        ObservableCollection<ApontamentoAlarme>         listaAlarmes;
        ObservableCollection<ApontamentoAlarmeResumido> listaAlarmesResumidos;
        ObservableCollection<Sensor>                    listaSensoresEscala;
        /// <summary>
        /// Written with the fully qualified name, which picks this IdentidadeTipoAplicacao out of
        /// the many namespaces imported above.
        /// </summary>
        Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados.IdentidadeTipoAplicacao selecionarIdentidadeTipoAplicacao;
        Sensor              selecionarSensorEscala;
        /// <summary>
        /// These flags track the progress display and the alarm load state. temAlarmeSendoCarregado
        /// and temAlarmesCarregados are separate fields, so both can be true or both false at the
        /// same moment.
        /// </summary>
        bool                mostrarProgresso;
        bool                temAlarmeSendoCarregado;
        bool                temAlarmesCarregados;
        string              situacaoDispositivo;
        string              telemetriaIntervaloTempo;
        string              telemetrias;
        ObservableCollection<TypeLegend>  listaTiposLegendas;
        TypeLegend  tipoLegendaSelecionada;
        bool        carregarEscalas;
        /// <summary>
        /// Declared as int, not bool, so it can hold values other than zero and one.
        /// </summary>
        int         temPosicaoInvalida;
        string              tipoDesvio;
        /// <summary>
        /// Holds the parameters this screen works with; its type matches the first generic argument
        /// of the base class.
        /// </summary>
        GeradorMapaParametros parametros;
    }
}
