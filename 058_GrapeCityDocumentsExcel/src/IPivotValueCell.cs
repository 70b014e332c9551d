namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a range in the PivotTable report.
/// </summary>
public interface IPivotValueCell
{
    /// <summary>
    /// Returns a single cell from a pivot table.
    /// </summary>
    IPivotCell PivotCell { get; }

    /// <summary>
    /// Returns the value of the cell.
    /// </summary>
    object Value { get; }
}
