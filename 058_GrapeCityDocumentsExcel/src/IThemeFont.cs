namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a theme font.
/// </summary>
public interface IThemeFont
{
    /// <summary>
    /// Returns or sets the name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Returns an index used to get to the specific language font 
    /// in a major or minor theme font collection.
    /// </summary>
    FontLanguageIndex FontLanguageIndex { get; }
}
