namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a single item in the field's heading area in a PivotTable report.
/// </summary>
public interface IPivotItem
{
    /// <summary>
    /// Returns or sets the formula for the PivotTable item.
    /// </summary>
    string Formula { get; set; }

    /// <summary>
    /// Returns or sets the name of the object.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Returns or sets the position of the pivot item.
    /// </summary>
    int Position { get; set; }

    /// <summary>
    /// Returns or sets whether fields display if Data detail is available.
    /// </summary>
    bool ShowDetail { get; set; }

    /// <summary>
    /// Source name.
    /// </summary>
    string SourceName { get; }

    /// <summary>
    /// Returns or sets whether the pivot item is visible.
    /// </summary>
    bool Visible { get; set; }
}
