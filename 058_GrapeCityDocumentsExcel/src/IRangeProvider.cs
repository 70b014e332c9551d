namespace GrapeCity.Documents.Excel;

/// <summary>
/// Interface for getting ranges from a worksheet.
/// </summary>
public interface IRangeProvider
{
    /// <summary>
    /// Returns the range object with the specified reference. 
    /// For example, this.[“A1:D5”]
    /// </summary>
    IRange this[string reference] { get; }

    /// <summary>
    /// Gets a single-cell range.
    /// </summary>
    IRange this[int row, int column] { get; }

    /// <summary>
    /// Gets a multiple-cell range.
    /// </summary>
    IRange this[int row, int column, int rowCount, int columnCount] { get; }
}
