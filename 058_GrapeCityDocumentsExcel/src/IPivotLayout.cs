/*
 * Declares the contract for keeping a list of PivotCache2 entries and for moving or resizing their
 * cell ranges when rows, columns or cells are inserted, deleted, reset or cleared. Each edit
 * method takes the Worksheet4 it applies to. AddTrackedRange returns the entry it creates.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  internal interface IPivotLayout
  {
    IList<PivotCache2> TrackedRanges { get; }
    PivotCache2 AddTrackedRange(PivotSourceType sourceType, CellRange4 range, Worksheet4 worksheet);
    void RemoveTrackedRange(PivotCache2 table);

    void InsertColumns(int row, int count, Worksheet4 sheet);
    void DeleteColumns(int row, int count, Worksheet4 sheet);
    void InsertRows(int col, int count, Worksheet4 sheet);
    void DeleteRows(int col, int count, Worksheet4 sheet);
    void ShiftRangesForCellInsert(int sheetRow, int sheetCol, int sheetRowCount, int sheetColCount, bool cutToLeft, Worksheet4 sheet);
    void ShiftRangesForCellDelete(int sheetRow, int sheetCol, int sheetRowCount, int sheetColCount, bool cutToLeft, Worksheet4 sheet);
    void ResetRange(CellRange4 range, CellRange4 newRange, Worksheet4 sheet);
    void ResetRange(CellRange4 range, int row, int column, Worksheet4 sheet);
    void ClearRange(CellRange4 range, int row, int column, Worksheet4 sheet);
  }
}
