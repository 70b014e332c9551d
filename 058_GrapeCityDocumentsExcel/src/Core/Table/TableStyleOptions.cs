/*
 * Holds a table style name and the flags for which table parts are shown: header, totals, row and
 * column stripes, first and last column, auto filter and spaced rows.
 */
namespace GrapeCity.Documents.Excel.Core.Table
{
  internal class TableStyleOptions
  {
    public string Name { get; set; }

    public bool ShowHeaderRow { get; set; }

    public bool ShowTotalsRow { get; set; }

    public bool ShowRowStripes { get; set; }

    public bool ShowColumnStripes { get; set; }

    public bool ShowFirstColumn { get; set; }

    public bool ShowLastColumn { get; set; }

    public bool ShowAutoFilter { get; set; }

    public bool ShowSpacedRows { get; set; }

    /// <summary>
    /// Field-by-field copy, so changing the copy leaves the source unchanged.
    /// </summary>
    public TableStyleOptions Clone() =>
      new TableStyleOptions()
      {
        Name = this.Name,
        ShowHeaderRow = this.ShowHeaderRow,
        ShowTotalsRow = this.ShowTotalsRow,
        ShowRowStripes = this.ShowRowStripes,
        ShowColumnStripes = this.ShowColumnStripes,
        ShowFirstColumn = this.ShowFirstColumn,
        ShowLastColumn = this.ShowLastColumn,
        ShowAutoFilter = this.ShowAutoFilter,
        ShowSpacedRows = this.ShowSpacedRows
      };
  }
}
