using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a slicer cache.
/// </summary>
public interface ISlicerCache
{
    /// <summary>
    /// Returns whether filter is cleared.
    /// </summary>
    bool FilterCleared { get; }

    /// <summary>
    /// Returns whether the list is created from a table.
    /// </summary>
    bool List { get; }

    /// <summary>
    /// Returns the table.
    /// </summary>
    ITable Table { get; }

    /// <summary>
    /// Gets or sets the name of this slicer cache.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Returns the source name.
    /// </summary>
    string SourceName { get; }

    /// <summary>
    /// Returns the list of PivotTable reports which are connected with this slicer cache.
    /// </summary>
    ISlicerPivotTables PivotTables { get; }

    /// <summary>
    /// Returns the slicer items.
    /// </summary>
    ISlicerItems SlicerItems { get; }

    /// <summary>
    /// Returns the list of slicers which are created from this slicer cache.
    /// </summary>
    ISlicers Slicers { get; }

    /// <summary>
    /// Gets or sets the sort order for data items in this slicer.
    /// </summary>
    SlicerSortOrder SortItems { get; set; }

    /// <summary>
    /// Clears all filters.
    /// </summary>
    void ClearAllFilters();

    /// <summary>
    /// Deletes this slicer cache.
    /// </summary>
    void Delete();
}
