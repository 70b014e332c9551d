using System.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a theme color.
/// </summary>
public interface IThemeColor
{
    /// <summary>
    /// Returns or sets the color.
    /// </summary>
    Color RGB { get; set; }

    /// <summary>
    /// Returns an index indicating the appearance of the color in the color scheme.
    /// </summary>
    ThemeColor ThemeColorSchemeIndex { get; }
}
