// Stand-in for the maker's maths library (not available): the length unit of Solribex.Mathematics.Model.Dimensions.Length.
namespace Solribex.Mathematics.Model.Dimensions.Length;

/// <summary>A length in kilometres; <see cref="ToString"/> gives the value and "km" in the current culture.</summary>
public readonly struct Kilometre
{
    public Kilometre(float value) => Value = value;

    public static Kilometre Zero => default;

    public float Value { get; }

    public override string ToString() => $"{Value} km";
}
