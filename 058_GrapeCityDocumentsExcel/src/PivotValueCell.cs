/*
 * Gives the value shown in one cell of a pivot table's value area, read from the workbook at the
 * table's start plus the label offsets, row and column. PivotCell wraps the same coordinates in a
 * new ValuePivotCell on each call.
 */
#nullable disable
namespace GrapeCity.Documents.Excel
{
  internal class PivotValueCell : IPivotValueCell
  {
    private readonly PivotTable3 table;
    private readonly int row;
    private readonly int column;

    public IPivotCell PivotCell => new ValuePivotCell(this.table, this.row, this.column);

    public object Value
    {
      get
      {
        int index1 = this.table.Data.StartCol + this.table.Data.RowLabelWidth + this.row;
        int index2 = this.table.Data.StartRow + this.table.Data.ColLabelHeight + this.column;
        return this.table.Workbook.Cells[index1, index2].Value;
      }
    }

    public PivotValueCell(PivotTable3 table, int row, int column)
    {
      this.table = table;
      this.row = row;
      this.column = column;
    }
  }
}
