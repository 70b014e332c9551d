namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The preset style (style matrix entry) a shape takes; Unspecified is a shape that follows no preset
    /// (notes, form controls and an empty shape range answer it).
    /// </summary>
    public enum ShapeStyle
    {
        Unspecified = 0,
    }
}
