using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents all the PivotItem objects within a field in a PivotTable report.
/// </summary>
public interface IPivotItems : IEnumerable<IPivotItem>
{
    /// <summary>
    /// Returns the number of objects in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns a specific PivotItem in the specified collection, by index number.
    /// </summary>
    IPivotItem this[int index] { get; }

    /// <summary>
    /// Returns a specific PivotItem in the specified collection, by name.
    /// </summary>
    IPivotItem this[string name] { get; }
}
