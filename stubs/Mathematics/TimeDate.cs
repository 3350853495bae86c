// Stand-in for the maker's maths library (not available): the coarse epoch date of Solribex.Mathematics.Model.TimeDate.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Solribex.Mathematics.Model.TimeDate;

/// <summary>
/// A date and time as whole seconds (a <see cref="uint"/>) since the epoch 2000-01-01T00:00:00. It keeps the clock
/// value: <see cref="FromDateTime"/> converts a <see cref="DateTimeKind.Local"/> value to UTC first, takes other kinds
/// as they are and drops the fraction of a second; <see cref="ToDateTime"/> gives it back with kind Unspecified.
/// Dates outside [epoch, <see cref="MaxDate"/>] are clamped to the nearest end. In JSON it is an ISO date-time string
/// such as "2025-03-14T08:30:00".
/// </summary>
[JsonConverter(typeof(CoarseSolribexEpochDateTimeJsonConverter))]
public readonly struct CoarseSolribexEpochDateTime : IEquatable<CoarseSolribexEpochDateTime>
{
    private static readonly DateTime Epoch = new(2000, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

    private readonly uint seconds;

    private CoarseSolribexEpochDateTime(uint seconds) => this.seconds = seconds;

    /// <summary>The latest date: <see cref="uint.MaxValue"/> seconds after the epoch (2136-02-07T06:28:15).</summary>
    public static CoarseSolribexEpochDateTime MaxDate => new(uint.MaxValue);

    public static CoarseSolribexEpochDateTime FromDateTime(DateTime dateTime)
    {
        long elapsed = ((dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime).Ticks - Epoch.Ticks) / TimeSpan.TicksPerSecond;
        return new((uint)Math.Clamp(elapsed, 0L, uint.MaxValue));
    }

    public DateTime ToDateTime() => Epoch.AddSeconds(seconds);

    /// <summary>Formats <see cref="ToDateTime"/> with <paramref name="format"/> and <paramref name="provider"/>.</summary>
    public string ToString(string format, IFormatProvider provider) => ToDateTime().ToString(format, provider);

    public override string ToString() => ToDateTime().ToString(System.Globalization.CultureInfo.CurrentCulture);

    public static bool operator >=(CoarseSolribexEpochDateTime left, CoarseSolribexEpochDateTime right) => left.seconds >= right.seconds;
    public static bool operator <=(CoarseSolribexEpochDateTime left, CoarseSolribexEpochDateTime right) => left.seconds <= right.seconds;
    public bool Equals(CoarseSolribexEpochDateTime other) => seconds == other.seconds;
    public override bool Equals(object? obj) => obj is CoarseSolribexEpochDateTime other && Equals(other);
    public override int GetHashCode() => seconds.GetHashCode();
}

/// <summary>Reads and writes <see cref="CoarseSolribexEpochDateTime"/> as an ISO date-time string ("2025-03-14T08:30:00").</summary>
internal sealed class CoarseSolribexEpochDateTimeJsonConverter : JsonConverter<CoarseSolribexEpochDateTime>
{
    public override CoarseSolribexEpochDateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        CoarseSolribexEpochDateTime.FromDateTime(reader.GetDateTime());

    public override void Write(Utf8JsonWriter writer, CoarseSolribexEpochDateTime value, JsonSerializerOptions options) =>
        writer.WriteStringValue(value.ToDateTime());
}
