// Stand-in for the maker's maths library (not available): the percentage unit of Solribex.Mathematics.Model.Dimensions.
namespace Solribex.Mathematics.Model.Dimensions;

/// <summary>A percentage; <see cref="ToString"/> gives the value and "%" in the current culture.</summary>
public readonly struct Percent
{
    public Percent(float value) => Value = value;

    public static Percent Zero => default;

    public float Value { get; }

    public override string ToString() => $"{Value} %";
}
