/*
 * Holds one alarm's data for display in a UI list: its work-session identity, alarm type, alarm
 * identity, name, event count, color and numeric value, plus checkbox and visibility flags. Each
 * settable property stores the new value and raises PropertyChanged only when the value actually
 * changes, so bound views refresh without redundant notifications. The color is kept twice, as an
 * Avalonia brush for drawing and as the model Color. Setting one does not update the other.
 */
using System.ComponentModel;
using System.Diagnostics;
using Avalonia.Media;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Mathematics.Model.Drawing;
using Color = Solribex.Mathematics.Model.Drawing.Color;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models
{
    public class AlarmeItem : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// New items start unchecked and visible.
        /// </summary>
        private bool isChecked = false;
        private bool isVisible = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados.IdentidadeSessaoDeTrabalho identidadeSessaoTrabalho;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TiposAlarme tipoAlarme;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados.IdentidadeAlarme identidade;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int quantidadeEventos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Brush cor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Color corColor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float valor;
        #endregion
        #region Builders
        public AlarmeItem(Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados.IdentidadeSessaoDeTrabalho identidadeSessaoTrabalho, TiposAlarme tipoAlarme, Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados.IdentidadeAlarme identidade, string nome, int quantidade, Color cor, float valor)
        {
            this.identidadeSessaoTrabalho = identidadeSessaoTrabalho;
            this.tipoAlarme = tipoAlarme;
            this.identidade = identidade;
            this.Nome = nome;
            this.quantidadeEventos = quantidade;
            // The brush is built once from the color's Value. Later changes to CorColor do not
            // rebuild it, so a caller changing the color must set Cor as well.
            this.cor = new SolidColorBrush(cor.Value);
            this.corColor = cor;
            this.valor = valor;
        }
        #endregion
        #region Properties
        public Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados.IdentidadeSessaoDeTrabalho IdentidadeSessaoTrabalho
        {
            get => this.identidadeSessaoTrabalho;
            set {
                // The equality check skips the event when the same value is assigned again.
                if (this.identidadeSessaoTrabalho == value) return;
                this.identidadeSessaoTrabalho = value;
                OnPropertyChanged(nameof(IdentidadeSessaoTrabalho));
            }
        }
        public TiposAlarme TipoAlarme
        {
            get => this.tipoAlarme;
            // The setter is private, so outside code can only read the alarm type set by the
            // constructor.
            private set {
                if (this.tipoAlarme == value) return;
                this.tipoAlarme = value;
                OnPropertyChanged(nameof(TipoAlarme));
            }
        }
        public Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados.IdentidadeAlarme Identidade
        {
            get => this.identidade;
            set {
                if (this.identidade == value) return;
                this.identidade = value;
                OnPropertyChanged(nameof(Identidade));
            }
        }
        /// <summary>
        /// Nome is getter-only and set only in the constructor, so it raises no change
        /// notification.
        /// </summary>
        public string Nome { get; }
        public int Quantidade
        {
            get => this.quantidadeEventos;
            set {
                if (this.quantidadeEventos == value) return;
                this.quantidadeEventos = value;
                OnPropertyChanged(nameof(Quantidade));
            }
        }
        public Brush Cor
        {
            get => this.cor;
            set {
                // Static object.Equals is used so a null current or new brush is compared without
                // throwing.
                if (Equals(this.cor, value)) return;
                this.cor = value;
                OnPropertyChanged(nameof(Cor));
            }
        }
        public Color CorColor
        {
            get => this.corColor;
            set {
                if (this.corColor == value) return;
                this.corColor = value;
                OnPropertyChanged(nameof(CorColor));
            }
        }
        public float Valor
        {
            get { return this.valor;}
            set {
                // Exact float comparison: a NaN value never equals itself, so assigning NaN always
                // raises the event.
                if (this.valor == value) return;
                this.valor = value;
                OnPropertyChanged(nameof(Valor));
            }
        }
        
        /// <summary>
        /// Propriedade para o binding do checkbox no DataGrid
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set {
                if (this.isChecked == value) 
                    return;
                this.isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }
        public bool IsVisible
        {
            get { return this.isVisible; }
            set {
                if (this.isVisible == value)
                    return;
                this.isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
                // A second notification is raised under the lowercase field name, so listeners
                // matching on that exact string are also told the visibility changed.
                OnPropertyChanged("isVisible");
            }
        }
        
        #endregion
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers this does nothing. Otherwise the item itself is passed as sender
            // with the changed property's name.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
