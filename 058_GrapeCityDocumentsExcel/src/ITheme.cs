namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a theme.
/// </summary>
public interface ITheme
{
    /// <summary>
    /// Returns the name of a theme.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns true when a theme is a built-in theme.
    /// </summary>
    bool IsBuiltIn { get; }

    /// <summary>
    /// Returns a container for the theme color scheme.
    /// </summary>
    IThemeColorScheme ThemeColorScheme { get; }

    /// <summary>
    /// Returns a container for the theme font scheme.
    /// </summary>
    IThemeFontScheme ThemeFontScheme { get; }
}
