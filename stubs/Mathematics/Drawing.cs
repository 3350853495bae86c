// Stand-in for the maker's maths library (not available): colours and paints of Solribex.Mathematics.Model.Drawing.
namespace Solribex.Mathematics.Model.Drawing;

/// <summary>An ARGB colour packed in a <see cref="uint"/> (0xAARRGGBB). Each int channel is cast to byte as C# does, unchecked.</summary>
public readonly struct Color : IEquatable<Color>
{
    private Color(uint argb) => Value = argb;

    /// <summary>An opaque colour (alpha 255).</summary>
    public Color(int red, int green, int blue) : this(255, red, green, blue) { }

    public Color(int alpha, int red, int green, int blue)
        : this(unchecked((uint)(byte)alpha << 24 | (uint)(byte)red << 16 | (uint)(byte)green << 8 | (byte)blue)) { }

    public static Color Create(int alpha, int red, int green, int blue) => new(alpha, red, green, blue);

    /// <summary>An opaque colour (alpha 255).</summary>
    public static Color FromArgb(int red, int green, int blue) => new(red, green, blue);

    public static Color FromArgb(uint argb) => new(argb);

    /// <summary>The packed 0xAARRGGBB value.</summary>
    public uint Value { get; }

    public int Alpha => (int)(Value >> 24);
    public int Red => (int)(Value >> 16 & 0xFF);
    public int Green => (int)(Value >> 8 & 0xFF);
    public int Blue => (int)(Value & 0xFF);

    public static bool operator ==(Color left, Color right) => left.Value == right.Value;
    public static bool operator !=(Color left, Color right) => left.Value != right.Value;
    public bool Equals(Color other) => Value == other.Value;
    public override bool Equals(object? obj) => obj is Color other && Equals(other);
    public override int GetHashCode() => Value.GetHashCode();
}

/// <summary>How a map item is drawn: stroke or point size, colour, and whether the shape is filled.</summary>
public class Paint
{
    /// <summary>Size 1, filled.</summary>
    public Paint(Color color) : this(1f, color) { }

    /// <summary>Filled.</summary>
    public Paint(float size, Color color) : this(size, color, true) { }

    public Paint(float size, Color color, bool fill) => (Size, Color, Fill) = (size, color, fill);

    public float Size { get; }
    public Color Color { get; }
    public bool Fill { get; }
}
