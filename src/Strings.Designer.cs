namespace Solribex.Maquina.Agromapas.ModeloApresentacao {
    using System;
    
    
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizada etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solribex.Maquina.Agromapas.ModeloApresentacao.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Add.
        /// </summary>
        public static string Adicionar {
            get {
                return ResourceManager.GetString("Adicionar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Apagar X.
        /// </summary>
        public static string ApagarX {
            get {
                return ResourceManager.GetString("ApagarX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Área Trabalhada.
        /// </summary>
        public static string AreaTrabalhada {
            get {
                return ResourceManager.GetString("AreaTrabalhada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Automático.
        /// </summary>
        public static string Automatico {
            get {
                return ResourceManager.GetString("Automatico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a ⯈ Avançar seções.
        /// </summary>
        public static string AvancarSecoes {
            get {
                return ResourceManager.GetString("AvancarSecoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Bandeira.
        /// </summary>
        public static string Bandeira {
            get {
                return ResourceManager.GetString("Bandeira", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Barra de luz.
        /// </summary>
        public static string BarraDeLuz {
            get {
                return ResourceManager.GetString("BarraDeLuz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Bem vindo ao Piloto Guia!.
        /// </summary>
        public static string BemVindoPilotoGuia {
            get {
                return ResourceManager.GetString("BemVindoPilotoGuia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Bordadura.
        /// </summary>
        public static string Bordadura {
            get {
                return ResourceManager.GetString("Bordadura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Buffer.
        /// </summary>
        public static string Buffer {
            get {
                return ResourceManager.GetString("Buffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Cancelar.
        /// </summary>
        public static string Cancelar {
            get {
                return ResourceManager.GetString("Cancelar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Carregar.
        /// </summary>
        public static string Carregar {
            get {
                return ResourceManager.GetString("Carregar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Configurações.
        /// </summary>
        public static string Configuracoes {
            get {
                return ResourceManager.GetString("Configuracoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a ⯀ Corte automático ativo.
        /// </summary>
        public static string CorteAutomaticoAtivo {
            get {
                return ResourceManager.GetString("CorteAutomaticoAtivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Corte de seção.
        /// </summary>
        public static string CorteDeSecao {
            get {
                return ResourceManager.GetString("CorteDeSecao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a ⯀ Corte manual ativo.
        /// </summary>
        public static string CorteManualAtivo {
            get {
                return ResourceManager.GetString("CorteManualAtivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Criar.
        /// </summary>
        public static string Criar {
            get {
                return ResourceManager.GetString("Criar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Curva AB.
        /// </summary>
        public static string CurvaAB {
            get {
                return ResourceManager.GetString("CurvaAB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Curva livre.
        /// </summary>
        public static string CurvaLivre {
            get {
                return ResourceManager.GetString("CurvaLivre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Dados.
        /// </summary>
        public static string Dados {
            get {
                return ResourceManager.GetString("Dados", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Deslocamento antena.
        /// </summary>
        public static string DeslocamentoAntena {
            get {
                return ResourceManager.GetString("DeslocamentoAntena", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Deslocamento implemento.
        /// </summary>
        public static string DeslocamentoImplemento {
            get {
                return ResourceManager.GetString("DeslocamentoImplemento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Distância trabalhada.
        /// </summary>
        public static string DistanciaTrabalhada {
            get {
                return ResourceManager.GetString("DistanciaTrabalhada", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Escolha uma das opções:.
        /// </summary>
        public static string EscolhaOpcao {
            get {
                return ResourceManager.GetString("EscolhaOpcao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Gerenciar AB.
        /// </summary>
        public static string GerenciarAB {
            get {
                return ResourceManager.GetString("GerenciarAB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Gravar.
        /// </summary>
        public static string Gravar {
            get {
                return ResourceManager.GetString("Gravar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Salvar =&gt;.
        /// </summary>
        public static string Guia2 {
            get {
                return ResourceManager.GetString("Guia2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Voltar =&gt;.
        /// </summary>
        public static string Guia3 {
            get {
                return ResourceManager.GetString("Guia3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Idioma.
        /// </summary>
        public static string Idioma {
            get {
                return ResourceManager.GetString("Idioma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Importar.
        /// </summary>
        public static string Importar {
            get {
                return ResourceManager.GetString("Importar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Importar AB.
        /// </summary>
        public static string ImportarAB {
            get {
                return ResourceManager.GetString("ImportarAB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Importar bordadura.
        /// </summary>
        public static string ImportarBordadura {
            get {
                return ResourceManager.GetString("ImportarBordadura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Importar linhas.
        /// </summary>
        public static string ImportarLinhas {
            get {
                return ResourceManager.GetString("ImportarLinhas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Informação da aplicação.
        /// </summary>
        public static string InformacaoDaAplicacao {
            get {
                return ResourceManager.GetString("InformacaoDaAplicacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Informação do sistema.
        /// </summary>
        public static string InformacaoDoSistema {
            get {
                return ResourceManager.GetString("InformacaoDoSistema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Informações.
        /// </summary>
        public static string Informacoes {
            get {
                return ResourceManager.GetString("Informacoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Interno.
        /// </summary>
        public static string Interno {
            get {
                return ResourceManager.GetString("Interno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Linha.
        /// </summary>
        public static string Linha {
            get {
                return ResourceManager.GetString("Linha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a ⯈⯈.
        /// </summary>
        public static string Mais {
            get {
                return ResourceManager.GetString("Mais", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Manobra.
        /// </summary>
        public static string Manobra {
            get {
                return ResourceManager.GetString("Manobra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Manual.
        /// </summary>
        public static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a ⯇⯇.
        /// </summary>
        public static string Menos {
            get {
                return ResourceManager.GetString("Menos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Menu.
        /// </summary>
        public static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Meu aplicativo.
        /// </summary>
        public static string MeuAplicativo {
            get {
                return ResourceManager.GetString("MeuAplicativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Ocultar.
        /// </summary>
        public static string Ocultar {
            get {
                return ResourceManager.GetString("Ocultar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Piloto.
        /// </summary>
        public static string Piloto {
            get {
                return ResourceManager.GetString("Piloto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Ponto A.
        /// </summary>
        public static string PontoA {
            get {
                return ResourceManager.GetString("PontoA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Ponto B.
        /// </summary>
        public static string PontoB {
            get {
                return ResourceManager.GetString("PontoB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Quantidade de seções.
        /// </summary>
        public static string QuantidadeSecoes {
            get {
                return ResourceManager.GetString("QuantidadeSecoes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Realinhar.
        /// </summary>
        public static string Realinhar {
            get {
                return ResourceManager.GetString("Realinhar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Reta AB.
        /// </summary>
        public static string RetaAB {
            get {
                return ResourceManager.GetString("RetaAB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Seção.
        /// </summary>
        public static string Secao {
            get {
                return ResourceManager.GetString("Secao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Selecionar linha.
        /// </summary>
        public static string SelecionarLinha {
            get {
                return ResourceManager.GetString("SelecionarLinha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Selecionar SHP.
        /// </summary>
        public static string SelecionarSHP {
            get {
                return ResourceManager.GetString("SelecionarSHP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Selecione o Arquivo DBF.
        /// </summary>
        public static string SelecioneDBF {
            get {
                return ResourceManager.GetString("SelecioneDBF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Indicadores.
        /// </summary>
        public static string TelaIndicadores {
            get {
                return ResourceManager.GetString("TelaIndicadores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Mapa.
        /// </summary>
        public static string TelaMapaDoTrabalho {
            get {
                return ResourceManager.GetString("TelaMapaDoTrabalho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Relatório.
        /// </summary>
        public static string TelaRelatorio {
            get {
                return ResourceManager.GetString("TelaRelatorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Tempo trabalhado.
        /// </summary>
        public static string TempoTrabalhado {
            get {
                return ResourceManager.GetString("TempoTrabalhado", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Tipo aplicação.
        /// </summary>
        public static string TipoAplicacao {
            get {
                return ResourceManager.GetString("TipoAplicacao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Tipos de linhas.
        /// </summary>
        public static string TipoDeLinhas {
            get {
                return ResourceManager.GetString("TipoDeLinhas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Informações do trabalho.
        /// </summary>
        public static string Trabalho {
            get {
                return ResourceManager.GetString("Trabalho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Informações do veículo.
        /// </summary>
        public static string Veiculo {
            get {
                return ResourceManager.GetString("Veiculo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a Voltar.
        /// </summary>
        public static string Voltar {
            get {
                return ResourceManager.GetString("Voltar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Localiza uma cadeia de caracteres localizada semelhante a ⯇ Voltar seções.
        /// </summary>
        public static string VoltarSecoes {
            get {
                return ResourceManager.GetString("VoltarSecoes", resourceCulture);
            }
        }
    }
}
