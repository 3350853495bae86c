// Stand-in for the maker's maths library (not available): the rectangle of Solribex.Mathematics.Model.Geometry.DoublePrecision.
namespace Solribex.Mathematics.Model.Geometry.DoublePrecision;

/// <summary>An axis-aligned rectangle (the code uses only the type).</summary>
public readonly struct Rectangle
{
}
