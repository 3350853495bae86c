// Stand-in for the maker's maths library (not available): the area units of Solribex.Mathematics.Model.Dimensions.Area.
namespace Solribex.Mathematics.Model.Dimensions.Area;

/// <summary>An area in hectares; <see cref="ToString"/> gives the value and "ha" in the current culture.</summary>
public readonly struct Hectare
{
    public Hectare(float value) => Value = value;

    public static Hectare Zero => default;

    public float Value { get; }

    public static Hectare operator +(Hectare left, Hectare right) => new(left.Value + right.Value);

    public override string ToString() => $"{Value} ha";
}

/// <summary>An area in square metres.</summary>
public readonly struct SquareMetre
{
    public SquareMetre(float value) => Value = value;

    public float Value { get; }

    /// <summary>1 ha = 10 000 m².</summary>
    public Hectare ToHectare() => new(Value / 10_000f);
}
