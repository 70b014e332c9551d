/*
 * Turns a ThemeColor plus a double tint into a Color2, next to the settable ThemeSettings.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Drawing;

    internal interface IThemeColorProvider
    {
        ThemeDefinition ThemeSettings { get; set; }
        Color2 GetThemeColor(ThemeColor color, double tint);

        void ApplyCulture(InvariantFormats culture);
    }
}
