namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of table styles.
/// </summary>
public interface ITableStyleCollection
{
    /// <summary>
    ///  Returns the table style with the specified name.
    /// </summary>
    ITableStyle this[string name] { get; }

    /// <summary>
    /// Returns the table style with the specified position.
    /// </summary>
    ITableStyle this[int index] { get; }

    /// <summary>
    /// Returns the number of table styles.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Adds a new table style.
    /// </summary>
    ITableStyle Add(string name);

    /// <summary>
    /// Checks whether the collection contains the specified table style.
    /// </summary>
    bool Contains(string name);
}
