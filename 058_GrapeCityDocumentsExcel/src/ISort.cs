namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents sorting a range of cells.
/// </summary>
public interface ISort
{
    /// <summary>
    /// Returns or sets the range to be sorted.
    /// </summary>
    IRange Range { get; set; }

    /// <summary>
    /// Returns or sets whether the sorting is case sensitive.
    /// </summary>
    bool MatchCase { get; set; }

    /// <summary>
    ///  Returns or sets the sorting orientation for this range.
    /// </summary>
    SortOrientation Orientation { get; set; }

    /// <summary>
    /// Returns the collection of columns/rows to sort on.
    /// </summary>
    ISortFields SortFields { get; }

    /// <summary>
    /// Sorts the Range.
    /// </summary>
    void Apply();

    /// <summary>
    /// Returns or sets whether there is a header row or column of fields or names in the sort.
    /// </summary>
    bool Header { get; set; }
}
