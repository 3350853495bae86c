// Stand-in for the maker's maths library (not available): the rectangle of Solribex.Mathematics.Model.Geometry.DoublePrecision.
namespace Solribex.Mathematics.Model.Geometry.DoublePrecision;

/// <summary>An axis-aligned rectangle: corner (X, Y), Width and Height.</summary>
public readonly struct Rectangle
{
    public Rectangle(double x, double y, double width, double height) => (X, Y, Width, Height) = (x, y, width, height);

    public double X { get; }
    public double Y { get; }
    public double Width { get; }
    public double Height { get; }
}
