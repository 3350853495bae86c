// Stand-in for the maker's maths library (not available): the speed unit of Solribex.Mathematics.Model.Dimensions.Speed.
namespace Solribex.Mathematics.Model.Dimensions.Speed;

/// <summary>A speed in kilometres per hour; <see cref="ToString"/> gives the value and "km/h" in the current culture.</summary>
public readonly struct KilometrePerHour
{
    public KilometrePerHour(float value) => Value = value;

    public static KilometrePerHour Zero => default;

    public float Value { get; }

    public static KilometrePerHour operator +(KilometrePerHour left, KilometrePerHour right) => new(left.Value + right.Value);

    public override string ToString() => $"{Value} km/h";
}
