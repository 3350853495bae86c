// Stand-in for the maker's maths library (not available): the mass unit of Solribex.Mathematics.Model.Dimensions.Mass.
namespace Solribex.Mathematics.Model.Dimensions.Mass;

/// <summary>A mass in kilograms; <see cref="ToString"/> gives the value and "kg" in the current culture.</summary>
public readonly struct Kilogram
{
    public Kilogram(float value) => Value = value;

    public float Value { get; }

    public override string ToString() => $"{Value} kg";
}
