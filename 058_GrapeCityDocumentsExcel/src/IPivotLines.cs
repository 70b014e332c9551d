using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of PivotLine objects.
/// </summary>
public interface IPivotLines : IEnumerable<IPivotLine>
{
    /// <summary>
    /// Returns the number of objects in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns a single PivotLine object from a collection.
    /// </summary>
    IPivotLine this[int index] { get; }
}
