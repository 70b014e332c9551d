namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a row.
/// </summary>
public interface ITableRow
{
    /// <summary>
    /// Returns the index.
    /// </summary>
    int Index { get; }

    /// <summary>
    /// Returns the range containing this row.
    /// </summary>
    IRange Range { get; }

    /// <summary>
    /// Deletes this row.
    /// </summary>
    void Delete();
}
