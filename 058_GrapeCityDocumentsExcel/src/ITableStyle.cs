namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a table style.
/// </summary>
public interface ITableStyle
{
    /// <summary>
    /// Returns true when a style is a built-in style.
    /// </summary>
    bool BuiltIn { get; }

    /// <summary>
    /// Returns the name of the style.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns a container for the table style elements.
    /// </summary>
    ITableStyleElements TableStyleElements { get; }

    /// <summary>
    /// Deletes the style.
    /// </summary>
    void Delete();

    /// <summary>
    /// Duplicates the style.
    /// </summary>
    /// <param name="newName">The name of the style duplicated.</param>
    ITableStyle Duplicate(string newName = null);

    /// <summary>
    /// Returns or sets whether the style applies as an Slicer style in the user interface.
    /// </summary>
    bool ShowAsAvailableSlicerStyle { get; set; }

    /// <summary>
    /// Returns or sets whether the style applies as an PivotTable style in the user interface.
    /// </summary>
    bool ShowAsAvailablePivotStyle { get; set; }

    /// <summary>
    /// Returns or sets whether the style applies as an Table style in the user interface.
    /// </summary>
    bool ShowAsAvailableTableStyle { get; set; }
}
