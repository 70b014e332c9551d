namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a table.
/// </summary>
public interface ITable
{
    /// <summary>
    /// Returns or sets the name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Returns or sets the display name.
    /// </summary>
    string DisplayName { get; set; }

    /// <summary>
    /// Returns or sets the comment.
    /// </summary>
    string Comment { get; set; }

    /// <summary>
    /// Returns the sort condition.
    /// </summary>
    ISort Sort { get; }

    /// <summary>
    /// Returns autofilter.
    /// </summary>
    IAutoFilter AutoFilter { get; }

    /// <summary>
    /// Returns the table range.
    /// </summary>
    IRange Range { get; }

    /// <summary>
    /// Returns the data range.
    /// </summary>
    IRange DataRange { get; }

    /// <summary>
    /// Returns the header range.
    /// </summary>
    IRange HeaderRange { get; }

    /// <summary>
    /// Returns the totals range.
    /// </summary>
    IRange TotalsRange { get; }

    /// <summary>
    /// Returns or sets whether to show the autofilter.
    /// </summary>
    bool ShowAutoFilter { get; set; }

    /// <summary>
    /// Returns or sets whether to show the autofilter drop-down button.
    /// </summary>
    bool ShowAutoFilterDropDown { get; set; }

    /// <summary>
    /// Returns or sets whether to show the header.
    /// </summary>
    bool ShowHeaders { get; set; }

    /// <summary>
    /// Returns or sets whether to show the Column Stripes.
    /// </summary>
    bool ShowTableStyleColumnStripes { get; set; }

    /// <summary>
    /// Returns or sets whether to show the first column.
    /// </summary>
    bool ShowTableStyleFirstColumn { get; set; }

    /// <summary>
    /// Returns or sets whether to show the last column.
    /// </summary>
    bool ShowTableStyleLastColumn { get; set; }

    /// <summary>
    /// Returns or sets whether to show the Row Stripes.
    /// </summary>
    bool ShowTableStyleRowStripes { get; set; }

    /// <summary>
    /// Returns or sets whether to show the total row.
    /// </summary>
    bool ShowTotals { get; set; }

    /// <summary>
    /// Returns columns.
    /// </summary>
    ITableColumns Columns { get; }

    /// <summary>
    /// Return rows.
    /// </summary>
    ITableRows Rows { get; }

    /// <summary>
    /// Returns or sets the table style.
    /// </summary>
    ITableStyle TableStyle { get; set; }

    /// <summary>
    /// Resize the table.
    /// </summary>
    void Resize(IRange range);

    /// <summary>
    /// Delete the table. This does not remove the table range.
    /// </summary>
    void Delete();

    /// <summary>
    /// Returns or sets binding path.
    /// </summary>
    string BindingPath { get; set; }

    /// <summary>
    /// Returns or sets whether to auto generate columns 
    /// when BindingPath is set.
    /// </summary>
    bool AutoGenerateColumns { get; set; }

    /// <summary>
    /// Load table from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Saves the table to JSON data.
    /// </summary>
    string ToJson();

    /// <summary>
    /// Converts the table to the normal range.
    /// </summary>
    void ConvertToRange();

    /// <summary>
    /// Returns or sets whether to expand bound rows.
    /// </summary>
    bool ExpandBoundRows { get; set; }
}
