using System;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a PivotTable report on a worksheet.
/// </summary>
public interface IPivotTable
{
    /// <summary>
    /// Add PivotFields to the PivotTable report to display Values field buttons.
    /// </summary>
    IPivotField AddDataField(
        IPivotField field,
        string caption,
        ConsolidationFunction function);

    /// <summary>
    /// Collection of CalculatedField objects.
    /// </summary>
    ICalculatedFields CalculatedFields { get; }

    /// <summary>
    /// Clears all manual filters applied to the PivotTable report.
    /// </summary>
    void ClearAllFilters();

    /// <summary>
    /// Clears the PivotTable report.
    /// </summary>
    void ClearTable();

    /// <summary>
    /// Returns or sets whether the grand totals for columns display 
    /// for the PivotTable report (whether visible in Excel).
    /// </summary>
    bool ColumnGrand { get; set; }

    /// <summary>
    /// Returns a PivotFields collection that represents all the PivotTable column fields.
    /// </summary>
    IPivotFields ColumnFields { get; }

    /// <summary>
    /// Returns the upper-left cell range of the area occupied by the PivotTable.
    /// </summary>
    IRange ColumnRange { get; }

    /// <summary>
    /// Contains the indent level of the ROW axis of the PivotTable report.
    /// </summary>
    int CompactRowIndent { get; set; }

    /// <summary>
    /// Returns the worksheet area that contains the data of the PivotTable report.
    /// </summary>
    IRange DataBodyRange { get; }

    /// <summary>
    /// Collection of PivotFields that represents all the data item PivotTable fields.
    /// </summary>
    IPivotFields DataFields { get; }

    /// <summary>
    /// Returns or sets whether to update the PivotTable report's layout immediately.
    /// </summary>
    bool DeferLayoutUpdate { get; set; }

    /// <summary>
    /// Returns or sets whether to display cell context tooltips for the PivotTable.
    /// </summary>
    bool DisplayContextTooltips { get; set; }

    /// <summary>
    /// Returns or sets whether the value in a cell containing an error value 
    /// will be replaced by the content of the DisplayErrorString property.
    /// </summary>
    bool DisplayErrorString { get; set; }

    /// <summary>
    /// Returns or sets whether to display member property tooltips for the PivotTable.
    /// </summary>
    bool DisplayMemberPropertyTooltips { get; set; }

    /// <summary>
    /// Returns or sets whether the value in a cell containing nothing will be replaced by 
    /// the content of the NullString property.
    /// </summary>
    bool DisplayNullString { get; set; }

    /// <summary>
    /// Returns or sets the string to be displayed in cells containing error values.
    /// </summary>
    string ErrorString { get; set; }

    /// <summary>
    /// Returns or sets the string to be displayed for the grand total.
    /// </summary>
    string GrandTotalName { get; set; }

    /// <summary>
    /// Returns or sets a string value representing the layout of the PivotTable report's 
    /// row fields and their labels the next time the data in the PivotTable report is refreshed.
    /// </summary>
    LayoutRowType LayoutRowDefault { get; set; }

    /// <summary>
    /// Returns or sets whether cells with the same outer inner fields will be merged.
    /// </summary>
    bool MergeLabels { get; set; }

    /// <summary>
    /// Returns or sets the name of the object.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Returns or sets the string to be displayed in cells containing nothing.
    /// </summary>
    string NullString { get; set; }

    /// <summary>
    /// Returns or sets a string that indicates the order in which multiple page fields display.
    /// </summary>
    Order PageFieldOrder { get; set; }

    /// <summary>
    /// Returns a PivotFields collection that represents all the PivotTable page fields.
    /// </summary>
    IPivotFields PageFields { get; }

    /// <summary>
    /// Gets or sets the page field wrap count.
    /// </summary>
    int PageFieldWrapCount { get; set; }

    /// <summary>
    /// Returns the upper-left cell range of the page field area occupied by the PivotTable.
    /// </summary>
    IRange PageRange { get; }

    /// <summary>
    /// Returns the PivotLines collection that represents the column axis in the specified PivotTable report.
    /// </summary>
    IPivotAxis PivotColumnAxis { get; }

    /// <summary>
    /// Returns a PivotFormulas collection that represents all the PivotTable's calculated items.
    /// </summary>
    IPivotFormulas PivotFormulas { get; }

    /// <summary>
    /// Returns the PivotLines collection that represents the row axis in the specified PivotTable report.
    /// </summary>
    IPivotAxis PivotRowAxis { get; }

    /// <summary>
    /// Returns a PivotFields collection that represents all the PivotTable row fields.
    /// </summary>
    IPivotFields RowFields { get; }

    /// <summary>
    /// Returns or sets whether the grand totals for rows display for the specified PivotTable report 
    /// (whether visible in Excel).
    /// </summary>
    bool RowGrand { get; set; }

    /// <summary>
    /// Returns the upper-left cell range of the area occupied by the PivotTable.
    /// </summary>
    IRange RowRange { get; }

    /// <summary>
    /// Returns or sets whether the first column or last column row header will be highlighted.
    /// </summary>
    bool ShowTableStyleColumnHeaders { get; set; }

    /// <summary>
    /// Returns or sets whether there is a band of formatting on the column headers.
    /// </summary>
    bool ShowTableStyleColumnStripes { get; set; }

    /// <summary>
    /// Returns or sets whether the last column is formatted differently.
    /// </summary>
    bool ShowTableStyleLastColumn { get; set; }

    /// <summary>
    /// Returns or sets whether the first or last row includes row headers which should be formatted differently.
    /// </summary>
    bool ShowTableStyleRowHeaders { get; set; }

    /// <summary>
    /// Returns or sets whether there is a band of formatting on the row headers.
    /// </summary>
    bool ShowTableStyleRowStripes { get; set; }

    /// <summary>
    /// Returns a Range object that represents the worksheet area of the entire PivotTable report, 
    /// excluding page field heading columns.
    /// </summary>
    IRange TableRange1 { get; }

    /// <summary>
    /// Returns a Range object that represents the worksheet area of the entire PivotTable report.
    /// </summary>
    IRange TableRange2 { get; }

    /// <summary>
    /// Returns or sets the style for the PivotTable.
    /// </summary>
    string TableStyle { get; set; }

    /// <summary>
    /// Gets or sets arbitrary data that controls associate with the object.
    /// </summary>
    string Tag { get; set; }

    /// <summary>
    /// Returns a PivotCache object that represents the cache for a PivotTable report.
    /// </summary>
    IPivotCache PivotCache { get; }

    /// <summary>
    /// Returns a PivotFields collection that represents the PivotTable fields.
    /// </summary>
    IPivotFields PivotFields { get; }

    /// <summary>
    /// Returns a range in the PivotTable report. 
    /// </summary>
    IPivotValueCell PivotValueCell(int rowline, int columnline);

    /// <summary>
    /// Recalculates or updates the current PivotTable report.
    /// </summary>
    bool Refresh();

    /// <summary>
    /// Repeats all item labels for the specified row or column fields.
    /// </summary>
    void RepeatAllLabels(PivotFieldRepeatLabels repeat);

    /// <summary>
    /// Returns or sets the layout of the PivotTable report using row layout.
    /// </summary>
    void SetRowAxisLayout(LayoutRowType rowLayout);

    /// <summary>
    /// Returns or sets the location of subtotals in a PivotTable report (whether visible in Excel).
    /// </summary>
    void SubtotalLocation(SubtotalLocationType location);

    /// <summary>
    /// Updates the current PivotTable report.
    /// </summary>
    void Update();

    /// <summary>
    /// Returns or sets the table style.
    /// </summary>
    ITableStyle Style { get; set; }

    /// <summary>
    /// Gets or sets whether multiple filters can be applied over the fields of this PivotTable.
    /// In .NET implementation this flag value is true by default.
    /// </summary>
    bool AllowMultipleFilters { get; set; }
}
