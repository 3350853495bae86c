/*
 * Runs MapaShapeFile against a throwaway temporary folder. Open needs the .shp, .shx and .dbf
 * files side by side, whatever extension the given name carries. The column, product, selection
 * and shape-list members are checked without any file. Each test instance creates its own folder
 * and Dispose deletes it recursively, so files written in one case never reach another.
 */
using System.Data;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
using Solribex.Mathematics.Model.GeoMapping;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Tests;

/// <summary>The shapefile layer: opening the file trio, columns as products, selection and shapes.</summary>
public sealed class MapaShapeFileTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh directory.
    /// </summary>
    private readonly DirectoryInfo pasta = Directory.CreateTempSubdirectory();

    public void Dispose() => pasta.Delete(true);

    /// <summary>
    /// Writes an empty talhao file for each requested extension. It returns a .txt name that none
    /// of them has, so a successful Open must derive the three names from the base name; empty
    /// files are enough for it to succeed.
    /// </summary>
    private string Arquivos(params string[] extensoes)
    {
        foreach (var extensao in extensoes)
            File.WriteAllBytes(Path.Combine(pasta.FullName, "talhao." + extensao), []);
        return Path.Combine(pasta.FullName, "talhao.txt");
    }

    /// <summary>
    /// Each case leaves one file out: the first misses .shp, the second .shx and the third .dbf.
    /// </summary>
    [Theory]
    [InlineData("shx", "dbf")]
    [InlineData("shp", "dbf")]
    [InlineData("shp", "shx")]
    public void Open_recusa_quando_falta_um_dos_tres_arquivos(string primeiro, string segundo)
    {
        Assert.False(new MapaShapeFile(default(ShapeType)).Open(Arquivos(primeiro, segundo)));
    }

    [Fact]
    public void Open_aceita_o_trio_lado_a_lado_trocando_a_extensao_dada_por_shp()
    {
        var nome = Arquivos("shp", "shx", "dbf");
        var mapa = new MapaShapeFile(default(ShapeType));

        Assert.True(mapa.Open(nome));
        // FileName carries the .shp extension even though the name passed ended in .txt.
        Assert.Equal(Path.Combine(pasta.FullName, "talhao.shp"), mapa.FileName);
        // The same instance opens again from the .dbf name when the extra argument is true.
        Assert.True(mapa.Open(Path.ChangeExtension(nome, "dbf"), true));
    }

    [Fact]
    public void Open_recusa_nome_nulo_ou_vazio()
    {
        var mapa = new MapaShapeFile(default(ShapeType));

        Assert.False(mapa.Open(null!));
        Assert.False(mapa.Open(string.Empty));
    }

    [Fact]
    public void AddColumn_corta_o_nome_em_dez_caracteres_e_devolve_o_nome_curto()
    {
        var mapa = new MapaShapeFile(default(ShapeType));

        // Names longer than ten characters keep their first ten, so "Produtividade" becomes
        // "Produtivid". "Velocidade" is exactly ten and stays whole, and the third argument does
        // not affect the returned name.
        Assert.Equal("Produtivid", mapa.AddColumn("Produtividade", typeof(double)));
        Assert.Equal("Velocidade", mapa.AddColumn("Velocidade", typeof(float)));
        Assert.Equal("Taxa", mapa.AddColumn("Taxa", typeof(int), 5));
    }

    [Fact]
    public void AddColumn_so_torna_produto_colunas_int_float_e_double()
    {
        var mapa = new MapaShapeFile(default(ShapeType));

        mapa.AddColumn("Inteiro", typeof(int));
        mapa.AddColumn("Data", typeof(DateTime));
        mapa.AddColumn("Ligado", typeof(bool));
        mapa.AddColumn("Nome", typeof(string));
        mapa.AddColumn("Letra", typeof(char));
        mapa.AddColumn("Longo", typeof(long));
        mapa.AddColumn("Real", typeof(float));
        mapa.AddColumn("Duplo", typeof(double));

        // Products starts with FID, which was never added. Of the eight columns only the int,
        // float and double ones follow, in insertion order; long, char, string, bool and DateTime
        // are left out.
        Assert.Equal(["FID", "Inteiro", "Real", "Duplo"], mapa.Products);
    }

    [Fact]
    public void ProductSelected_guarda_so_um_produto_existente_e_senao_fica_vazio()
    {
        var mapa = new MapaShapeFile(default(ShapeType));
        mapa.AddColumn("Dose", typeof(double));

        mapa.ProductSelected = "Dose";
        Assert.Equal("Dose", mapa.ProductSelected);

        // An unknown product clears the selection to an empty string rather than keeping the
        // earlier "Dose".
        mapa.ProductSelected = "Umidade";
        Assert.Equal(string.Empty, mapa.ProductSelected);
    }

    [Fact]
    public void Add_aceita_so_camada_do_mesmo_tipo_com_ao_menos_uma_forma()
    {
        var mapa = new MapaShapeFile(default(ShapeType));
        var mesmoTipo = new MapaShapeFile(default(ShapeType));
        var outroTipo = new MapaShapeFile((ShapeType)1);

        // An empty layer is refused even when its type matches. Once each holds one shape, only
        // the same-typed layer is accepted.
        Assert.False(mapa.Add(mesmoTipo));
        mesmoTipo.Shapes.Add(new Shape());
        outroTipo.Shapes.Add(new Shape());

        Assert.True(mapa.Add(mesmoTipo));
        Assert.False(mapa.Add(outroTipo));
    }

    [Fact]
    public void IndexOf_acha_a_forma_pela_referencia()
    {
        var mapa = new MapaShapeFile(default(ShapeType));
        var primeira = new Shape();
        var segunda = new Shape();
        mapa.Shapes.Add(primeira);
        mapa.Shapes.Add(segunda);

        Assert.Equal(0, mapa.IndexOf(primeira));
        Assert.Equal(1, mapa.IndexOf(segunda));
        // Matching is by reference: a new Shape with the same default content is not found.
        Assert.Equal(-1, mapa.IndexOf(new Shape()));
    }

    [Fact]
    public void IndexOf_devolve_menos_um_para_forma_de_outro_tipo_mesmo_na_lista()
    {
        var mapa = new MapaShapeFile((ShapeType)1);
        var forma = new Shape();
        mapa.Shapes.Add(forma);

        // The shape is in the list but the layer's type is (ShapeType)1 while the shape has no
        // type set, so IndexOf reports −1.
        Assert.Equal(-1, mapa.IndexOf(forma));
    }

    [Fact]
    public void InsertShape_com_linha_aceita_so_o_tipo_da_camada()
    {
        // The row comes from a fresh DataTable with no columns, so acceptance here turns only on
        // the layer type.
        var linha = new DataTable().NewRow();

        Assert.True(new MapaShapeFile(default(ShapeType)).InsertShape(0, new Shape(), linha));
        Assert.False(new MapaShapeFile((ShapeType)1).InsertShape(0, new Shape(), linha));
    }
}
