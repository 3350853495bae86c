// Stand-in for the maker's maths library (not available): the shapefile shapes of Solribex.Mathematics.Model.GeoMapping.
namespace Solribex.Mathematics.Model.GeoMapping;

/// <summary>Kind of a shapefile shape (the code uses only the type).</summary>
public enum ShapeType
{
}

/// <summary>One shape of a shapefile layer; src reads only its kind.</summary>
public class Shape
{
    public ShapeType Type { get; }
}
