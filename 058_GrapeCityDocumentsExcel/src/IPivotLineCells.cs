using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of PivotCell objects.
/// </summary>
public interface IPivotLineCells : IEnumerable<IPivotCell>
{
    /// <summary>
    /// Returns the number of objects in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns a single PivotCell object from a collection.
    /// </summary>
    IPivotCell this[int index] { get; }
}
