/*
 * Holds a shape type, a list of shapes and the names of the numeric columns (Products), from which
 * one can be selected. Constructors start Products either empty or with only "FID". Open derives
 * the .shp, .shx and .dbf paths from one name and succeeds only when all three files exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;
using System.IO;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public class MapaShapeFile
{
    public ShapeType Type { get; set; } = default;
    public string FileName { get; set; } = string.Empty;
    public IList<Shape> Shapes { get; private set; } = new List<Shape>();
    public IList<string> Products { get; private set; } = new List<string>();
    public IList<int> ListProduct { get; private set; } = new List<int>();
    public IList<float> LegendFix { get; private set; } = new List<float>();
    public IList<string> LegendFixName { get; private set; } = new List<string>();
    public IList<float> LegendFixAuxValue { get; private set; } = new List<float>();
    public string LegendFixAuxValueName { get; private set; } = string.Empty;

    /// <summary>
    /// Written only through ProductSelected, which keeps it either empty or equal to an entry of
    /// Products.
    /// </summary>
    private string Selected { get; set; } = string.Empty;

    public MapaShapeFile(ShapeType type)
    {
        Type = type;
        Products.Clear();
        Shapes.Clear();
        Products.Add("FID");
    }

    /// <summary>
    /// NewRow yields a row carrying the table's columns, so the table's column count decides which
    /// Products setup follows.
    /// </summary>
    public MapaShapeFile(ShapeType type, DataTable records)
        : this(type, records.NewRow())
    {
    }

    public MapaShapeFile(ShapeType type, DataRow rowDefault)
    {
        Type = type;
        // A null row, or a table with no columns, falls back to "FID" as the only product;
        // otherwise Products starts empty.
        if ((rowDefault == null) || !(rowDefault.Table.Columns.Count > 0))
        {
            Products.Clear();
            Shapes.Clear();
            Products.Add("FID");
        }
        else
        {
            Products.Clear();
            Shapes.Clear();
        }
    }

    public MapaShapeFile(string fileName)
    {
        Open(fileName);
    }

    public MapaShapeFile(string fileName, bool autoInt)
    {
        Open(fileName, autoInt);
    }

    /// <summary>
    /// Copies the type and the product names, not the shapes. The selection goes through the
    /// setter, so it is checked again against the copied names.
    /// </summary>
    public MapaShapeFile(MapaShapeFile shp)
    {
        Type = shp.Type;
        Products.Clear();
        Shapes.Clear();
        foreach (string s in shp.Products)
        {
            Products.Add(s);
        }

        if (Products.Count > 0)
            ProductSelected = shp.ProductSelected;
    }

    public Rectangle Corners { get; set; }

    public string ProductSelected
    {
        get => Selected;
        set
        {
            if (Products.IndexOf(value) < 0)
                Selected = string.Empty;
            else
                Selected = value;
        }
    }

    public string AddColumn(string columnName, Type type)
    {
        return AddColumn(columnName, type, 0);
    }

    /// <summary>
    /// Names longer than 10 characters are cut to 10, the dBase field-name limit:
    /// "ProductivityRate" becomes "Productivi". Only int, float and double columns join Products,
    /// and the returned name is the shortened one.
    /// </summary>
    public string AddColumn(string columnName, Type type, object defaultValue)
    {
        if (columnName.Length > 10)
            columnName = columnName.Remove(10, columnName.Length - 10);
        if (type == typeof(int) || type == typeof(float) || type == typeof(double))
        {
            Products.Add(columnName);
        }
        else if (type == typeof(DateTime))
        {
            defaultValue = new DateTime(2000, 1, 1, 0, 0, 1, DateTimeKind.Local);
        }
        else if (type == typeof(bool))
        {
            defaultValue = false;
        }
        else if (type == typeof(string))
        {
            defaultValue = string.Empty;
        }
        else if (type == typeof(char))
        {
            defaultValue = ' ';
        }

        return columnName;
    }

    /// <summary>
    /// Returns false when the types differ or the other file has no shapes.
    /// </summary>
    public bool Add(MapaShapeFile shp)
    {
        if ((Type != shp.Type) || (shp.Shapes.Count == 0))
            return false;
        else
            return true;
    }

    public bool Open(string fileName)
    {
        return Open(fileName, false);
    }

    /// <summary>
    /// FileName is set before the existence checks, so it changes even when the call returns false.
    /// </summary>
    public bool Open(string fileName, bool autoInt)
    {
        if (fileName == null) return false;
        if (fileName.Length <=0) return false;

        FileName = Path.ChangeExtension(fileName, "shp");
        string shapeFile = Path.ChangeExtension(fileName, "shp");
        string indexShapeFile = Path.ChangeExtension(fileName, "shx");
        string dbfFile = Path.ChangeExtension(fileName, "dbf");

        if (!File.Exists(shapeFile)) return false;
        if (!File.Exists(indexShapeFile)) return false;
        if (!File.Exists(dbfFile)) return false;
        return true;
    }

    /// <summary>
    /// A shape of another type returns -1 without scanning. Matching is by reference, so an equal
    /// but separate shape is not found.
    /// </summary>
    public int IndexOf(Shape shape)
    {
        if (Type != shape.Type) return -1;
        for (int shpI = 0; shpI < Shapes.Count; shpI++)
        {
            if (ReferenceEquals(Shapes[shpI], shape)) return shpI;
        }

        return -1;
    }

    public bool InsertShape(int index, Shape shape)
    {
        return false;

    }

    public bool InsertShape(int index, Shape shape, DataRow row)
    {
        // A shape whose type differs from the file's type is rejected.
        if (shape.Type != Type)
            return false;
        
        return true;
    }
}
