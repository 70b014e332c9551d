namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The preset style (style matrix entry) a shape takes; Unspecified is a shape that follows no preset
    /// (notes, form controls and an empty shape range answer it).
    /// </summary>
    public enum ShapeStyle
    {
        Unspecified = 0,
        // The Office numbering: 42 theme styles (six rows of seven colours), then 35 presets, 1..77.
        ThemeStyle1 = 1,
        Style1 = 43,
        Style35 = 77,
        Preset1 = Style1,
        Preset15 = 57,
        /// <summary>The value past the last style.</summary>
        Max = 78,
    }
}
