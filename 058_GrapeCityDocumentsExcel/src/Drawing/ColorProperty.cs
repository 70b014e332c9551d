namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Colour format properties a node sets itself (bit flags).
    /// </summary>
    [System.Flags]
    public enum ColorProperty
    {
        Transparency = 1,
        Brightness = 2,
        ObjectThemeColor = 4,
        RGB = 8,
        TintAndShade = 16,
        ColorType = 32,
    }
}
