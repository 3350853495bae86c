/*
 * Holds the map settings of a partial presentation model as bindable properties. Each setter
 * returns early on an unchanged value, otherwise stores it and raises OnPropertyChanged. Two
 * setters also start work: a new end date reruns UpdateSectionWorks unless EstaProcessando is
 * already set, and a new deviation unit clears ListaLegenda and reruns CalcularLegendas.
 */
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas
{
    using Models;
    using Presentation.View.UseCase;
    using System.Collections.ObjectModel;

    /// <inheritdoc />
    public partial class ModeloApresentacaoMapaTrabalho : PresentationModelBase<GeradorMapaParametros, Void>, IDisposable
    {
        /// <summary>
        ///     Data final do mapa
        /// </summary>
        public DateTime DataFinal
        {
            get => dataFinal;
            set
            {
                if (dataFinal == value)
                {
                    return;
                }

                dataFinal = value;

                // While EstaProcessando is true, the new date is stored and announced but no
                // update runs. Setting the flag before the call and clearing it after means a date
                // change made during the update does not start another one.
                if (!EstaProcessando)
                {
                    EstaProcessando = true;
                    UpdateSectionWorks().WithSync();
                    EstaProcessando = false;
                }

                // This is raised only after the section works are updated, so listeners see the
                // new date together with results that match it.
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Tipos de legenda apresentados no mapa
        /// </summary>
        public ObservableCollection<TypeLegend> ListaTiposLegenda { get => tiposLegenda; private set { if (Equals(tiposLegenda, value)) return; tiposLegenda = value; OnPropertyChanged(); } }

        /// <summary>
        ///     Tipo da legenda selecionado
        /// </summary>
        public TypeLegend TipoLegendaSelecionada
        {
            get => currentTypeLegend;
            set
            {
                if (currentTypeLegend == value)
                {
                    return;
                }

                currentTypeLegend = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Tipo de unidade no desvio
        /// </summary>
        public string TipoDesvioLegenda
        {
            get => tipoDesvio;
            set
            {
                // The static string.Equals counts two nulls as equal, so setting null again does
                // nothing.
                if (string.Equals(tipoDesvio, value))
                {
                    return;
                }

                tipoDesvio = value;

                // The list is cleared first so the recalculated legends for the new unit are not
                // added to the old entries.
                ListaLegenda.Clear();
                CalcularLegendas().WithSync();

                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Descreve se o desvio pode ser visivel
        /// </summary>
        public bool DesvioVisivel
        {
            get => desvioVisivel;
            set
            {
                if (desvioVisivel == value)
                {
                    return;
                }

                desvioVisivel = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Escala do mapa
        /// </summary>
        public int EscalaMapa
        {
            get => escalaMapa;
            set
            {
                if (escalaMapa == value)
                {
                    return;
                }

                escalaMapa = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These back DesvioVisivel and EscalaMapa and start as false and 0.
        /// </summary>
        bool desvioVisivel;
        int escalaMapa;

        private GeradorMapaParametros Parametros
        {
            get => parametros;
            set { if (Equals(parametros, value)) return; parametros = value; OnPropertyChanged(); }
        }
    }
}
