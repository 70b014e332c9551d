namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents the worksheet protection options.
/// </summary>
public interface IProtectionSettings
{
    /// <summary>
    /// True if deleting of columns is allowed.
    /// </summary>
    bool AllowDeletingColumns { get; set; }

    /// <summary>
    /// True if deleting of rows is allowed.
    /// </summary>
    bool AllowDeletingRows { get; set; }

    /// <summary>
    /// True if filtering is allowed.
    /// </summary>
    bool AllowFiltering { get; set; }

    /// <summary>
    /// True if formatting of cells is allowed.
    /// </summary>
    bool AllowFormattingCells { get; set; }

    /// <summary>
    /// True if formatting of columns is allowed.
    /// </summary>
    bool AllowFormattingColumns { get; set; }

    /// <summary>
    /// True if formatting of rows is allowed.
    /// </summary>
    bool AllowFormattingRows { get; set; }

    /// <summary>
    /// True if inserting of columns is allowed.
    /// </summary>
    bool AllowInsertingColumns { get; set; }

    /// <summary>
    /// True if inserting of rows is allowed.
    /// </summary>
    bool AllowInsertingRows { get; set; }

    /// <summary>
    /// True if inserting of hyperlinks is allowed.
    /// </summary>
    bool AllowInsertingHyperlinks { get; set; }

    /// <summary>
    /// True if sorting is allowed.
    /// </summary>
    bool AllowSorting { get; set; }

    /// <summary>
    /// True if usage of Pivot tables is allowed.
    /// </summary>
    bool AllowUsingPivotTables { get; set; }

    /// <summary>
    /// True if usage of objects is allowed (in .NET this flag has no effect).
    /// </summary>
    bool AllowUsingObjects { get; set; }

    /// <summary>
    /// Load settings from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save settings to JSON data.
    /// </summary>
    string ToJson();
}
