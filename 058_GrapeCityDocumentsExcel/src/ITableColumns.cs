namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of ITableColumn.
/// </summary>
public interface ITableColumns
{
    /// <summary>
    /// Returns the number of columns.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns the column at the specified position.
    /// </summary>
    ITableColumn this[int index] { get; }

    /// <summary>
    /// Returns the column with the specified name.
    /// </summary>
    ITableColumn this[string name] { get; }

    /// <summary>
    /// Add a new column.
    /// </summary>
    /// <param name="position">
    /// Position of the new column. Position of -1 represents the end of the collection.
    /// </param>
    ITableColumn Add(int position = -1);

    /// <summary>
    /// Adds a new column.
    /// </summary>
    /// <param name="position">
    /// Position of the new column. Position of -1 represents the end of the collection.
    /// </param>
    /// <param name="count">
    /// The number of columns to be added.
    /// </param>
    void Add(int position, int count);

    /// <summary>
    /// Delete the column at the specified position.
    /// </summary>
    void Delete(int position, int count);
}
