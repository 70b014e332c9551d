using System.Drawing;

/// <summary>
/// Defines the internal data structure that used by TextArt.
/// </summary>
internal struct ColorRange
{
    /// <summary>
    /// This is a character offset into the styled text. Length counts characters from Start.
    /// </summary>
    public int Start;

    public int Length;

    public Color Color;

    public ColorRange(
        int start,
        int length,
        Color color)
    {
        this.Start = start;
        this.Length = length;
        this.Color = color;
    }
}
