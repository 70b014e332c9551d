namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a row or column in a PivotTable report.
/// </summary>
public interface IPivotLine
{
    /// <summary>
    /// Returns the row type.
    /// </summary>
    PivotLineType LineType { get; }

    /// <summary>
    /// Collection of PivotCell objects.
    /// </summary>
    IPivotLineCells PivotLineCells { get; }

    /// <summary>
    /// Returns a Long value indicating the index location relative to the rows or columns in the source worksheet.
    /// </summary>
    int Position { get; }
}
