namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a container for the major and minor attributes of a theme.
/// </summary>
public interface IThemeFontScheme
{
    /// <summary>
    /// Returns a container for the major font of the theme.
    /// </summary>
    IThemeFonts Major { get; }

    /// <summary>
    /// Returns a container for the minor font of the theme.
    /// </summary>
    IThemeFonts Minor { get; }
}
