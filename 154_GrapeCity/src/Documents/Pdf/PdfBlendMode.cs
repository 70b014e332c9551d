namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Blend modes of the BM entry of a graphics state.
    /// </summary>
    internal enum PdfBlendMode
    {
        Normal,
        Compatible,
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
