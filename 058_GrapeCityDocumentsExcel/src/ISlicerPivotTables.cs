using System.Collections;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of PivotTables.
/// </summary>
public interface ISlicerPivotTables : IEnumerable
{
    /// <summary>
    /// Returns the PivotTable reports at the specified position.
    /// </summary>
    IPivotTable this[int index] { get; }

    /// <summary>
    /// Returns the number of PivotTable reports.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Adds a PivotTable report to this collection.
    /// </summary>
    void AddPivotTable(IPivotTable pivotTable);

    /// <summary>
    /// Removes a PivotTable report from this collection.
    /// </summary>
    void RemovePivotTable(IPivotTable pivotTable);
}
