using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of TableRow. 
/// </summary>
public interface ITableRows : IEnumerable
{
    /// <summary>
    /// Returns the row at the specified position.
    /// </summary>
    ITableRow this[int index] { get; }

    /// <summary>
    /// Returns the number of rows.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Add a new row.
    /// </summary>
    /// <param name="position">
    /// Position of the new row. Position of -1 represents the end of the collection.
    /// </param>
    ITableRow Add(int position = -1);

    /// <summary>
    /// Create new rows.
    /// if the specified position to start adding new rows contains an existing row,
    /// then rows toward the bottom are shifted down to accommodate the new ones.
    /// </summary>
    /// <param name="position">
    /// Position of the new row. Position of -1 represents the end of the collection.
    /// </param>
    void Add(int position, int count);

    /// <summary>
    /// Delete the row at the specified position.
    /// </summary>
    void Delete(int position, int count);
}
