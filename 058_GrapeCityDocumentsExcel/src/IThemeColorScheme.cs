namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a theme color scheme.
/// </summary>
public interface IThemeColorScheme
{
    /// <summary>
    /// Returns a theme color with the specified index.
    /// </summary>
    IThemeColor this[ThemeColor index] { get; }

    /// <summary>
    /// Returns the number of elements in a theme color scheme.
    /// </summary>
    int Count { get; }
}
