namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a theme font collection.
/// </summary>
public interface IThemeFonts
{
    /// <summary>
    /// Returns a theme font that corresponds to the specified FontLanguageIndex.
    /// </summary>
    IThemeFont this[FontLanguageIndex index] { get; }

    /// <summary>
    /// Returns the number of elements in a theme font collection.
    /// </summary>
    int Count { get; }
}
