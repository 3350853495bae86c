// Stand-in for the maker's message contracts (not available): the application types of Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao.
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;

/// <summary>The ten application types; their numbers are what data files write as {"Valor":n}.</summary>
public static class FabricaIdentidadeTipoAplicacao
{
    public static IdentidadeTipoAplicacao Veiculo { get; } = new(1);
    public static IdentidadeTipoAplicacao Fertil { get; } = new(2);
    public static IdentidadeTipoAplicacao Colheita { get; } = new(3);
    public static IdentidadeTipoAplicacao ColheitaFlorestal { get; } = new(4);
    public static IdentidadeTipoAplicacao Silvicultura { get; } = new(5);
    public static IdentidadeTipoAplicacao Pulverizacao { get; } = new(6);
    public static IdentidadeTipoAplicacao Formiga { get; } = new(7);
    public static IdentidadeTipoAplicacao IrrigacaoDeMudas { get; } = new(8);
    public static IdentidadeTipoAplicacao PlantioDeMudas { get; } = new(9);
    public static IdentidadeTipoAplicacao PlantioDeSementes { get; } = new(10);
}
