namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// Blend modes that graphics apply when painting over a backdrop.
    /// </summary>
    internal enum BlendMode
    {
        Normal,
        Multiply,
        Screen,
        Overlay,
        Darken,
        Lighten,
        ColorDodge,
        ColorBurn,
        HardLight,
        SoftLight,
        Difference,
        Exclusion,
        Hue,
        Saturation,
        Color,
        Luminosity
    }
}
