using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of ITable.
/// </summary>
public interface ITables 
    : IEnumerable
{
    /// <summary>
    /// Returns the table with the specified name.
    /// </summary>
    ITable this[string name] { get; }

    /// <summary>
    /// Returns the table with the specified position.
    /// </summary>
    ITable this[int index] { get; }

    /// <summary>
    /// Returns the number of tables.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Adds a new table.
    /// </summary>
    /// <param name="range">Table range.</param>
    ITable Add(IRange range, bool containsHeader = false);

    /// <summary>
    /// Load table properties from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save table data to JSON data.
    /// </summary>
    string ToJson();
}
