/*
 * Keeps the workbook's list of PivotCache2 entries and keeps each entry's Range in step with
 * structural edits on its sheet. AddTrackedRange builds and appends entries, RemoveTrackedRange
 * drops one only when no pivot table on any worksheet still uses it, and GetNextId derives a new
 * cacheId from the list. Each edit method walks every entry whose SheetName equals the edited
 * sheet's Name. It copies that entry's Range, moves or resizes the copy, and stores it in
 * cachedRange. Entries on other sheets, and entries the edit does not reach, are left unchanged.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  internal class TableRangeTracker : IPivotLayout
  {
    /// <summary>
    /// RemoveTrackedRange scans this workbook's Worksheets for pivot tables that are still bound to
    /// a cache.
    /// </summary>
    public Workbook2 Workbook;

    /// <summary>
    /// Returns the backing list itself, not a copy, so changes made through it affect the tracker
    /// directly.
    /// </summary>
    public IList<PivotCache2> TrackedRanges => _tables;

    readonly List<PivotCache2> _tables = new List<PivotCache2>();

    public TableRangeTracker(Workbook2 workbook) => Workbook = workbook;

    public PivotCache2 AddTrackedRange(PivotSourceType sourceType, CellRange4 range, Worksheet4 worksheet)
    {
      // A source range needs at least two rows; with fewer, this throws before anything is created
      // or added.
      if (range.RowCount < 2)
        throw new InvalidOperationException(ResourceStrings.ExceptionPivotInvalidRangeWhenAdd2);

      var ti = new PivotCache2(this, worksheet) { cacheState = sourceType, Range = range };
      // Every edit method compares SheetName against sheet.Name to decide whether this entry is
      // affected.
      ti.SheetName = worksheet.Name;
      TableStyleElements.UpdateColumns(worksheet, range, ti);

      // Stamps the creation time as a workbook date serial taken from the local clock.
      ti.LastRefreshTime = DateSerial.DateTimeToSerialRounded(DateTime.Now);

      _tables.Add(ti);

      return ti;
    }

    public void RemoveTrackedRange(PivotCache2 table)
    {
      bool found = false;

      WorksheetCollection2 sheets = Workbook.Worksheets;
      // Looks through every worksheet's pivot tables for one whose CacheDefinition is this entry;
      // the first match ends both loops.
      for (int i = 0; i < sheets.Count; i++)
      {
        foreach (PivotTable2 tb in ((IPivotTable2)sheets[i].DataTables).Tables)
        {
          if (tb.CacheDefinition == table)
          {
            found = true;
            break;
          }
        }
        if (found)
          break;
      }

      // An entry still referenced by a pivot table stays tracked, and the call then has no effect.
      if (!found)
        _tables.Remove(table);
    }

    /// <summary>
    /// Returns one more than the largest cacheId in the list, or 1 when the list is empty or no id
    /// is above zero. For ids 3 and 7 the result is 8, and ids 1 and 5 give 6, so gaps are not
    /// reused.
    /// </summary>
    public int GetNextId()
    {
      int id = 0;
      foreach (PivotCache2 ti in _tables)
      {
        if (ti.cacheId > id)
          id = ti.cacheId;
      }
      id++;
      return id;
    }

    public void InsertColumns(int row, int count, Worksheet4 sheet)
    {
      var sn = sheet.Name;
      foreach (PivotCache2 table in _tables)
      {
        if (table.SheetName == sn)
        {
          // An insertion at or before FirstRow moves the whole range, and one strictly inside it
          // grows RowCount by count; at or past EndRow the entry is skipped. For FirstRow 4 and
          // EndRow 10, row 6 with count 2 adds 2 rows.
          if (row <= table.Range.FirstRow)
          {
            var range = table.Range;
            range.Offset(0, count);
            table.cachedRange = range;
          }
          else if (row < table.Range.EndRow)
          {
            var range = table.Range;
            range.RowCount += count;
            table.cachedRange = range;
          }
        }
      }
    }

    public void DeleteColumns(int row, int count, Worksheet4 sheet)
    {
      // bottomRow is the first index after the deleted block: row 2 with count 3 gives 5.
      int bottomRow = row + count;
      var sn = sheet.Name;
      foreach (PivotCache2 table in _tables)
      {
        if (table.SheetName == sn)
        {
          // The deleted block ends at or before FirstRow, so the range only moves back by count.
          if (bottomRow <= table.Range.FirstRow)
          {
            var range = table.Range;
            range.Offset(0, -count);
            table.cachedRange = range;
          }
          else if (row <= table.Range.FirstRow)
          {
            // The block starts at or before FirstRow and ends after it; when rows remain, EndRow -
            // bottomRow of them stay and start at row. For example, FirstRow 4, EndRow 10, row 2
            // and count 3 leave 5 rows starting at row 2.
            if (bottomRow < table.Range.EndRow)
            {
              var range = table.Range;
              range.RowCount = table.Range.EndRow - bottomRow;
              range.Row = row;
              table.cachedRange = range;
            }
          }
          else if (row < table.Range.EndRow)
          {
            // The block starts inside the range, so only the overlap is removed: FirstRow 2,
            // EndRow 10, row 6 and count 6 give min(12, 10) - 6 = 4 fewer rows.
            int rowCount = Math.Min(bottomRow, table.Range.EndRow) - row;
            var range = table.Range;
            range.RowCount -= rowCount;
            table.cachedRange = range;
          }
        }
      }
    }

    /// <summary>
    /// Follows InsertColumns with the column bounds and ColumnCount in place of the row ones, and
    /// with count as Offset's first argument.
    /// </summary>
    public void InsertRows(int col, int count, Worksheet4 sheet)
    {
      var sn = sheet.Name;
      foreach (PivotCache2 table in _tables)
      {
        if (table.SheetName == sn)
        {
          if (col <= table.Range.FirstColumn)
          {
            var range = table.Range;
            range.Offset(count, 0);
            table.cachedRange = range;
          }
          else if (col < table.Range.EndColumn)
          {
            var range = table.Range;
            range.ColumnCount += count;
            table.cachedRange = range;
          }
        }
      }
    }

    /// <summary>
    /// Follows DeleteColumns on the column bounds, with rightCol taking the part of bottomRow.
    /// </summary>
    public void DeleteRows(int col, int count, Worksheet4 sheet)
    {
      int rightCol = col + count;
      var sn = sheet.Name;
      foreach (PivotCache2 table in _tables)
      {
        if (table.SheetName == sn)
        {
          if (rightCol <= table.Range.FirstColumn)
          {
            var range = table.Range;
            range.Offset(-count, 0);
            table.cachedRange = range;
          }
          else if (col <= table.Range.FirstColumn)
          {
            if (rightCol < table.Range.EndColumn)
            {
              var range = table.Range;
              range.ColumnCount = table.Range.EndColumn - rightCol;
              range.Column = col;
              table.cachedRange = range;
            }
          }
          else if (col < table.Range.EndColumn)
          {
            int colCount = Math.Min(rightCol, table.Range.EndColumn) - col;
            var range = table.Range;
            range.ColumnCount -= colCount;
            table.cachedRange = range;
          }
        }
      }
    }

    /// <summary>
    /// The inserted cells form cutRange. With cutToLeft, only entries whose rows lie wholly within
    /// cutRange's rows are touched, and the column test follows InsertRows using cutRange's
    /// ColumnCount. Otherwise only entries whose columns lie wholly within cutRange's columns are
    /// touched, and the row test follows InsertColumns using its RowCount. Entries that are only
    /// partly covered keep their range.
    /// </summary>
    public void ShiftRangesForCellInsert(int sheetRow, int sheetCol, int sheetRowCount, int sheetColCount, bool cutToLeft, Worksheet4 sheet)
    {
      CellRange4 cutRange = default(CellRange4);
      cutRange.Row = sheetRow;
      cutRange.Column = sheetCol;
      cutRange.RowCount = sheetRowCount;
      cutRange.ColumnCount = sheetColCount;
      var wsName = sheet.Name;
      foreach (PivotCache2 table in _tables)
      {
        if (table.SheetName != wsName)
          continue;

        if (cutToLeft)
        {
          if (cutRange.FirstRow <= table.Range.FirstRow &&
              cutRange.EndRow >= table.Range.EndRow)
          {
            if (cutRange.FirstColumn <= table.Range.FirstColumn)
            {
              CellRange4 range = table.Range;
              range.Offset(cutRange.ColumnCount, 0);
              table.cachedRange = range;
            }
            else if (cutRange.FirstColumn < table.Range.EndColumn)
            {
              CellRange4 range = table.Range;
              range.ColumnCount += cutRange.ColumnCount;
              table.cachedRange = range;
            }
          }
        }
        else
        {
          if (cutRange.FirstColumn <= table.Range.FirstColumn &&
              cutRange.EndColumn >= table.Range.EndColumn)
          {
            if (cutRange.FirstRow <= table.Range.FirstRow)
            {
              CellRange4 range = table.Range;
              range.Offset(0, cutRange.RowCount);
              table.cachedRange = range;
            }
            else if (cutRange.FirstRow < table.Range.EndRow)
            {
              CellRange4 range = table.Range;
              range.RowCount += cutRange.RowCount;
              table.cachedRange = range;
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies the same containment tests as ShiftRangesForCellInsert, then the deletion cases of
    /// DeleteRows when cutToLeft is set and of DeleteColumns otherwise. cutRange's first and end
    /// indices serve as the deleted block's bounds.
    /// </summary>
    public void ShiftRangesForCellDelete(int sheetRow, int sheetCol, int sheetRowCount, int sheetColCount, bool cutToLeft, Worksheet4 sheet)
    {
      CellRange4 cutRange = default(CellRange4);
      cutRange.Row = sheetRow;
      cutRange.Column = sheetCol;
      cutRange.RowCount = sheetRowCount;
      cutRange.ColumnCount = sheetColCount;
      var wsName = sheet.Name;
      foreach (PivotCache2 table in _tables)
      {
        if (table.SheetName != wsName)
          continue;

        if (cutToLeft)
        {
          if (cutRange.FirstRow <= table.Range.FirstRow &&
              cutRange.EndRow >= table.Range.EndRow)
          {
            // The cut ends at or before FirstColumn, so the range only moves back by the cut's
            // ColumnCount.
            if (cutRange.EndColumn <= table.Range.FirstColumn)
            {
              CellRange4 range = table.Range;
              range.Offset(-cutRange.ColumnCount, 0);
              table.cachedRange = range;
            }
            else if (cutRange.FirstColumn <= table.Range.FirstColumn)
            {
              if (cutRange.EndColumn < table.Range.EndColumn)
              {
                CellRange4 range = table.Range;
                range.ColumnCount = table.Range.EndColumn - cutRange.EndColumn;
                range.Column = cutRange.FirstColumn;
                table.cachedRange = range;
              }
            }
            else if (cutRange.FirstColumn < table.Range.EndColumn)
            {
              // For FirstColumn 2 and EndColumn 8, a cut from column 5 with EndColumn 11 removes
              // min(11, 8) - 5 = 3 columns.
              int colCount = Math.Min(cutRange.EndColumn, table.Range.EndColumn) - cutRange.FirstColumn;
              CellRange4 range = table.Range;
              range.ColumnCount -= colCount;
              table.cachedRange = range;
            }
          }
        }
        else
        {
          if (cutRange.FirstColumn <= table.Range.FirstColumn &&
              cutRange.EndColumn >= table.Range.EndColumn)
          {
            if (cutRange.EndRow <= table.Range.FirstRow)
            {
              CellRange4 range = table.Range;
              range.Offset(0, -cutRange.RowCount);
              table.cachedRange = range;
            }
            else if (cutRange.FirstRow <= table.Range.FirstRow)
            {
              if (cutRange.EndRow < table.Range.EndRow)
              {
                CellRange4 range = table.Range;
                // The part of the entry after the deleted block remains, and it now starts where
                // the block began.
                range.RowCount = table.Range.EndRow - cutRange.EndRow;
                range.Row = cutRange.FirstRow;
                table.cachedRange = range;
              }
            }
            else if (cutRange.FirstRow < table.Range.EndRow)
            {
              int rowCount = Math.Min(cutRange.EndRow, table.Range.EndRow) - cutRange.FirstRow;
              CellRange4 range = table.Range;
              range.RowCount -= rowCount;
              table.cachedRange = range;
            }
          }
        }
      }
    }

    public void ResetRange(CellRange4 range, CellRange4 newRange, Worksheet4 sheet)
    {
    }

    public void ResetRange(CellRange4 range, int row, int column, Worksheet4 sheet)
    {
    }

    public void ClearRange(CellRange4 range, int row, int column, Worksheet4 sheet)
    {
    }
  }
}
