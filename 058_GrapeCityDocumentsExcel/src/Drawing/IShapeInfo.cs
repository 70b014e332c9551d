/*
 * Shape metadata contract with theme color, font and host lookups.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IShapeInfo
    {
        Color2 CreateHandle(ExcelColor a);
        string GetThemeFontName(ThemeFont a);
        ActiveHost GetThemeInfo();
        bool IsLocked { get; }
        ShapeKind Kind { get; }
        /// <summary>
        /// Write-only, with no getter, so the hidden state cannot be read back through this
        /// interface.
        /// </summary>
        bool IsHidden { set; }
    }
}
