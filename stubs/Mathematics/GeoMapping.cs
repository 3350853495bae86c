// Stand-in for the maker's maths library (not available): the shapefile shapes of Solribex.Mathematics.Model.GeoMapping.
namespace Solribex.Mathematics.Model.GeoMapping;

/// <summary>Kind of a shapefile shape (values as in the ESRI shapefile format).</summary>
public enum ShapeType
{
    Null = 0,
    Point = 1,
    Polyline = 3,
    Polygon = 5,
}

/// <summary>One shape of a shapefile layer; src reads only its kind.</summary>
public class Shape
{
    public Shape(ShapeType type) => Type = type;

    public ShapeType Type { get; }
}
