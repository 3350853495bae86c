// Stand-in for the maker's maths library (not available): the time units of Solribex.Mathematics.Model.Dimensions.Time.
namespace Solribex.Mathematics.Model.Dimensions.Time;

/// <summary>A duration in seconds; <see cref="ToString"/> gives the value and "s" in the current culture.</summary>
public readonly struct Second
{
    public Second(float value) => Value = value;

    public static Second Zero => default;

    public float Value { get; }

    public static Second operator +(Second left, Second right) => new(left.Value + right.Value);

    public override string ToString() => $"{Value} s";
}

/// <summary>A duration in minutes; <see cref="ToString"/> gives the value and "min" in the current culture.</summary>
public readonly struct Minute
{
    public Minute(float value) => Value = value;

    public static Minute Zero => default;

    public float Value { get; }

    public override string ToString() => $"{Value} min";
}
