using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents all the PivotTable reports on a worksheet.
/// </summary>
public interface IPivotTables : IEnumerable<IPivotTable>
{
    /// <summary>
    /// Creates an empty PivotTable report.
    /// </summary>
    IPivotTable Add(
        IPivotCache PivotCache,
        IRange TableDestination,
        string TableName = null);

    /// <summary>
    /// Returns the number of objects in the collection.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns a single PivotTable object from a collection.
    /// </summary>
    IPivotTable this[int index] { get; }

    /// <summary>
    /// Returns a single PivotTable object from a collection.
    /// </summary>
    IPivotTable this[string name] { get; }
}
