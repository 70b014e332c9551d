/*
 * Read-only pivot cell details: row and column items and lines, field, item, data field, custom
 * subtotal function, cell type, owning table and range.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IPivotCell
  {
    IPivotItemList RowItems { get; }
    IPivotItemList ColumnItems { get; }
    ConsolidationFunction CustomSubtotalFunction { get; }
    IPivotField DataField { get; }
    PivotCellType PivotCellType { get; }
    IPivotLine PivotColumnLine { get; }
    IPivotField PivotField { get; }
    IPivotItem PivotItem { get; }
    IPivotLine PivotRowLine { get; }
    IPivotTable PivotTable { get; }
    IRange Range { get; }
  }
}
