// Stand-in for the maker's maths library (not available): geographic positions, polygons and UTM projection of Solribex.Mathematics.Model.Geographic.
using System.Collections;
using System.Text.Json;
using System.Text.Json.Serialization;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Solribex.Mathematics.Model.Dimensions.Area;

namespace Solribex.Mathematics.Model.Geographic;

/// <summary>A WGS84 position in degrees. In JSON: {"Latitude":-22.9,"Longitude":-47.06}.</summary>
public readonly struct Position2D
{
    public double Latitude { get; init; }
    public double Longitude { get; init; }
}

/// <summary>A polygon of WGS84 positions (its vertices, in order). In JSON: an array of positions.</summary>
[JsonConverter(typeof(GeoPolygon2DJsonConverter))]
public class GeoPolygon2D : IEnumerable<Position2D>
{
    private readonly Position2D[] positions;

    public GeoPolygon2D(IEnumerable<Position2D> positions) => this.positions = positions.ToArray();

    /// <summary>Projects every position into <paramref name="zone"/> with ProjNET (WGS84 → WGS84 / UTM).</summary>
    public GeoPolygonUtm2D ToUtm(UtmZoneRelative zone)
    {
        MathTransform transform = new CoordinateTransformationFactory()
            .CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, ProjectedCoordinateSystem.WGS84_UTM(zone.Zone, zone.North))
            .MathTransform;
        return new(positions.Select(p => transform.Transform(p.Longitude, p.Latitude)).ToArray());
    }

    public IEnumerator<Position2D> GetEnumerator() => ((IEnumerable<Position2D>)positions).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>A polygon projected into one UTM zone: easting/northing in metres.</summary>
public class GeoPolygonUtm2D
{
    private readonly (double X, double Y)[] points;

    internal GeoPolygonUtm2D((double X, double Y)[] points) => this.points = points;

    /// <summary>The shoelace area of the (implicitly closed) polygon, whatever its winding.</summary>
    public SquareMetre Area()
    {
        double twice = 0;
        for (int i = 0; i < points.Length; i++)
        {
            (double x1, double y1) = points[i];
            (double x2, double y2) = points[(i + 1) % points.Length];
            twice += x1 * y2 - x2 * y1;
        }

        return new((float)(Math.Abs(twice) / 2));
    }
}

/// <summary>The UTM zone (1–60, from the longitude; the Norway/Svalbard exceptions are not applied) and hemisphere of a position.</summary>
public class UtmZoneRelative
{
    public UtmZoneRelative(ref Position2D position)
    {
        Zone = Math.Clamp((int)Math.Floor((position.Longitude + 180) / 6) + 1, 1, 60);
        North = position.Latitude >= 0;
    }

    internal int Zone { get; }
    internal bool North { get; }
}

/// <summary>Reads and writes <see cref="GeoPolygon2D"/> as a JSON array of <see cref="Position2D"/>.</summary>
internal sealed class GeoPolygon2DJsonConverter : JsonConverter<GeoPolygon2D>
{
    public override GeoPolygon2D Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        new(JsonSerializer.Deserialize<Position2D[]>(ref reader, options) ?? throw new JsonException("A GeoPolygon2D cannot be null."));

    public override void Write(Utf8JsonWriter writer, GeoPolygon2D value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value.ToArray(), options);
}
