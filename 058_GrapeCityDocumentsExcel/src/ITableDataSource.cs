namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the data source of ITable.
/// </summary>
public interface ITableDataSource
{
    /// <summary>
    /// Gets the value at the specified row and column index.
    /// </summary>
    object GetValue(int row, int column);

    /// <summary>
    /// Returns the number of rows.
    /// </summary>
    int GetRowCount();

    /// <summary>
    /// Returns the number of columns.
    /// </summary>
    int GetColumnCount();

    /// <summary>
    /// Gets the column name of the specified column index.
    /// </summary>
    string GetColumnName(int column);

    /// <summary>
    /// Gets the column index of the specified column name.
    /// </summary>
    int GetColumnIndex(string columnName);
}
