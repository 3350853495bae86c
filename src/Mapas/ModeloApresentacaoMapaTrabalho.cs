/*
 * Holds the state of a disposable presentation model that takes GeradorMapaParametros as input and
 * yields Void. That state is dialog, navigation, configuration and monitoring services fixed at
 * construction, several commands, observable lists of alarm records, sensors and legend types, the
 * current selections, and flags and texts about loading, progress and device status.
 */
using Avalonia.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoLogin.Services;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinuaResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitente.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas
{
    using Mathematics.Model.Drawing;
    using System.Collections.Generic;
    using System.Threading;
    using ValueTuple = System.ValueTuple;

    public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
    {
        int            corAlarmeIndice;
        InformacoesDispositivo informacaoDispositivo;
        /// <summary>
        /// The four readonly service references can only be assigned in a constructor or
        /// initializer, so they stay the same for the object's whole lifetime.
        /// </summary>
        readonly MessageDialog messageDialog;
        readonly NavigationController navigationController;
        readonly ModeloApresentacaoConfiguration modeloApresentacaoConfig;
        readonly ServicoMonitoramento servicoMonitoramento;
        /// <summary>
        /// Two flags share one declaration; like every bool field here, both start false until set.
        /// </summary>
        bool isCarregado,
             inDeviceUpdate;
        /// <summary>
        /// Command fields hold null until something assigns them.
        /// </summary>
        ICommand              imprimirCommand;
        ICommand              carregarDadosCommand;
        ICommand              carregarDadosResumidosCommand;
        /// <summary>
        /// ObservableCollection raises change notifications when items are added or removed, so
        /// bound views update without the list object being replaced.
        /// </summary>
        ObservableCollection<ApontamentoAlarme>         listaAlarmes;
        ObservableCollection<ApontamentoAlarmeResumido> listaAlarmesResumidos;
        ObservableCollection<Sensor>                    listaSensoresEscala;
        /// <summary>
        /// The type is written with its full namespace, which names it exactly even if another
        /// imported namespace has a type with the same short name.
        /// </summary>
        Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados.IdentidadeTipoAplicacao selecionarIdentidadeTipoAplicacao;
        Sensor              selecionarSensorEscala;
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
        /// Declared as int rather than bool, so it starts at zero and can hold values other than 0
        /// and 1.
        /// </summary>
        int         temPosicaoInvalida;
        /// <summary>
        /// Has the same type as the base class's input parameter.
        /// </summary>
        GeradorMapaParametros parametros;
    }
}
