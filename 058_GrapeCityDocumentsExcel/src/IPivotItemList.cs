using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a list of PivotItem objects.
/// </summary>
public interface IPivotItemList : IEnumerable<IPivotItem>
{
    /// <summary>
    /// Returns the number of objects in the collection or array.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns a single PivotItem object from a collection or array based on the element index.
    /// </summary>
    IPivotItem this[int field] { get; }
}
