/*
 * Implements one part of the worksheet: outline summary placement and level display, row and
 * column insertion, checks that relate a sheet to its header and footer sub-worksheets, sheet
 * navigation, default row and column sizes, protection flags, the calc-engine interfaces,
 * construction, and clipboard paste. Most members read or change shared state held in
 * `_layoutManager`, `_dataStorage`, `_styleStorage` and `_workbook`. Layout changes then call
 * `RefreshUI` or `NotifyUIManager`. `GetDimension` is the central computation: it builds the used
 * range by widening a bounding box over every kind of stored content. The constructor must create
 * the storages and set `worksheetKind` before the virtual `Initialize` creates the sub-worksheets.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Storages;
using GrapeCity.Spreadsheet.IO.OpenXml;

#pragma warning disable 0618
namespace GrapeCity.Spreadsheet
{
  public partial class Worksheet : WorksheetBase, Charts.IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, GrapeCity.CalcEngine.ICalcWorksheet, GrapeCity.CalcEngine.IReferenceSource, IComparable, GrapeCity.CalcEngine.IStructuredObject, IEquatable<GrapeCity.CalcEngine.IStructuredObject>, IWorksheet, IO.Exchangeable.IExtensibleObject<Worksheet>, IO.Exchangeable.IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
  {
    #region Worksheet

    /// <summary>
    /// The summary-column side is stored as one flag bit in the layout manager's shared outline
    /// options. Setting any value other than `Right` clears the bit. Every set then requests a
    /// layout refresh, with all four coordinates passed as -1.
    /// </summary>
    SummaryColumn IOutline.SummaryColumn
    {
      get
      {
        if ((_layoutManager._outline & OutlineOptions.SummaryRight) != OutlineOptions.None)
          return SummaryColumn.Right;

        return SummaryColumn.Left;
      }
      set
      {
        if (value == SummaryColumn.Right)
          _layoutManager._outline |= OutlineOptions.SummaryRight;
        else
          _layoutManager._outline &= ~OutlineOptions.SummaryRight;

        RefreshUI(-1, -1, -1, -1, ActionCategory.Layout);
      }
    }

    /// <summary>
    /// Works like `SummaryColumn`, but uses the `SummaryBelow` bit. Setting any value other than
    /// `Below` means `Above`.
    /// </summary>
    SummaryRow IOutline.SummaryRow
    {
      get
      {
        if ((_layoutManager._outline & OutlineOptions.SummaryBelow) != OutlineOptions.None)
          return SummaryRow.Below;

        return SummaryRow.Above;
      }
      set
      {
        if (value == SummaryRow.Below)
          _layoutManager._outline |= OutlineOptions.SummaryBelow;
        else
          _layoutManager._outline &= ~OutlineOptions.SummaryBelow;

        RefreshUI(-1, -1, -1, -1, ActionCategory.Layout);
      }
    }

    /// <summary>
    /// A level of zero or less leaves that axis unchanged, and so does an axis with no outline
    /// object. The refresh runs only if at least one outline actually changed. For example,
    /// `ShowLevels(2, 0)` on a sheet with only a row outline shows row level 2, leaves columns
    /// alone, and refreshes once.
    /// </summary>
    void IOutline.ShowLevels(int rowLevel, int columnLevel)
    {
      bool updateUI = false;
      if (rowLevel > 0)
      {
        var outline = _layoutManager._rowOutline;
        if (outline != null)
        {
          outline.ShowLevels(rowLevel);
          updateUI = true;
        }
      }

      if (columnLevel > 0)
      {
        var outline = _layoutManager._columnOutline;
        if (outline != null)
        {
          outline.ShowLevels(columnLevel);
          updateUI = true;
        }
      }

      if (updateUI)
        RefreshUI(-1, -1, -1, -1, ActionCategory.Layout);
    }

    /// <summary>
    /// The `AdjustExpressionData` filled by the internal routine is thrown away. Callers get only
    /// the `ActionResult`, and the flag arguments are fixed here.
    /// </summary>
    ActionResult<object> IWorksheet.InsertColumns(int column, int columnCount)
    {
      var dummy = new GrapeCity.CalcEngine.AdjustExpressionData();
      var result = InsertColumnsInternal(column, columnCount, ref dummy, false, true, true);
      return result;
    }

    /// <summary>
    /// The argument order differs from `InsertColumnsInternal`: the `ref` data comes in fourth
    /// position here. The two calls' flag positions therefore cannot be swapped mechanically.
    /// </summary>
    ActionResult<object> IWorksheet.InsertRows(int row, int rowCount)
    {
      var dummy = new GrapeCity.CalcEngine.AdjustExpressionData();
      var result = InsertRowsInternal(row, rowCount, false, false, ref dummy, true, true);
      return result;
    }

    /// <summary>
    /// Public entry point that only forwards to the internal `Contains`.
    /// </summary>
    public bool Contains_ReCheck(Worksheet worksheet)
    {
      return this.Contains(worksheet);
    }

    /// <summary>
    /// Returns true for this same instance, or for a `SubWorksheet` whose `Owner` is this sheet.
    /// For example, this sheet's column header returns true, while another sheet's header or a
    /// sibling main sheet returns false.
    /// </summary>
    internal bool Contains(Worksheet worksheet)
    {
      if (worksheet == this)
        return true;

      // Only the `SubWorksheet` case can add a match; every other sheet type falls through to
      // false.
      switch (worksheet.Type)
      {
        case _WorksheetType.SubWorksheet:
          if (((SubWorksheet)worksheet).Owner == this)
            return true;
          break;
      }

      return false;
    }

    /// <summary>
    /// Two sheets are linked when they are the same sheet, when one is a sub-worksheet of the
    /// other, or when both are sub-worksheets of one owner. For example, the row header and the
    /// column header of the same sheet are linked.
    /// </summary>
    internal bool IsLinkedWith(Worksheet worksheet)
    {
      if (worksheet == this)
        return true;

      switch (worksheet.Type)
      {
        case _WorksheetType.Worksheet:
          // The argument is a main sheet, so a link needs this sheet to be one of its
          // sub-worksheets.
          if (this.Type == _WorksheetType.SubWorksheet && this.Owner == worksheet)
            return true;
          break;

        case _WorksheetType.SubWorksheet:
          // The argument is a sub-worksheet. A sub-worksheet on this side matches when both share
          // an owner; otherwise this sheet must be the argument's owner.
          if (this.Type == _WorksheetType.SubWorksheet)
            return ((SubWorksheet)worksheet).Owner == ((SubWorksheet)this).Owner;

          return ((SubWorksheet)worksheet).Owner == this;
      }
      return false;
    }

    /// <summary>
    /// The explicit cast means any non-`Worksheet` implementation of `ICalcWorksheet` raises
    /// `InvalidCastException` here.
    /// </summary>
    bool GrapeCity.CalcEngine.ICalcWorksheet.IsLinkedWith(GrapeCity.CalcEngine.ICalcWorksheet a) => this.IsLinkedWith((Worksheet)a);

    /// <summary>
    /// True when this sheet is the workbook's active sheet, or when it is a sub-worksheet of the
    /// active sheet. Headers and footers therefore count as displayed along with their owner.
    /// </summary>
    internal bool IsDisplaying()
    {
      var activeSheet = _workbook.ActiveSheet;
      if (activeSheet == this)
        return true;

      if (Type == _WorksheetType.SubWorksheet && activeSheet == ((SubWorksheet)this)._ownerWorksheet)
        return true;

      return false;
    }

    #endregion

    #region ISheet

    Color ISheet.TabColor
    {
      get { return _tabColor; }

      // There is no equality check, so assigning the current colour still notifies the tab strip.
      set
      {
        _tabColor = value;

        NotifyUIManager(ActionCategory.TabStrip);
      }
    }

    public WorksheetOptions Options
    {
      // The options object is created on first read and cached in `_options`. Later reads return
      // the same instance.
      get
      {
        var options = _options;
        if (options == null)
          return _options = new WorksheetOptions(this);

        return options;
      }
    }

    ISheet ISheet.Next
    {
      // Returns null past the end. For example, on the third of three sheets the index is 2, so 2
      // + 1 = 3 >= 3 gives null.
      get
      {
        var index = this.Index + 1;
        if (index >= _workbook._worksheets.Count)
          return null;

        return _workbook._worksheets[index];
      }
    }

    ISheet ISheet.Previous
    {
      // Returns null for the first sheet, where the index is 0.
      get
      {
        var index = this.Index;
        if (index <= 0)
          return null;

        return _workbook._worksheets[index - 1];
      }
    }

    /// <summary>
    /// Reads and writes the width stored under column index -1 in the layout manager. A value of
    /// zero or less marks that entry hidden instead of storing a width, and that branch sends no UI
    /// notification.
    /// </summary>
    int IWorksheet.StandardWidth
    {
      get { return _layoutManager.GetColumnWidth(-1); }
      set
      {
        if (value > 0)
        {
          _layoutManager.SetColumnWidth(-1, value);
          NotifyUIManager(ActionCategory.Layout);
        }
        else
        {
          _layoutManager.SetColumnHidden(-1, true);
        }
      }
    }

    /// <summary>
    /// Same pattern as `StandardWidth`, applied to row index -1 and row heights.
    /// </summary>
    int IWorksheet.StandardHeight
    {
      get { return _layoutManager.GetRowHeight(-1); }
      set
      {
        if (value > 0)
        {
          _layoutManager.SetRowHeight(-1, value);
          NotifyUIManager(ActionCategory.Layout);
        }
        else
        {
          _layoutManager.SetRowHidden(-1, true);
        }
      }
    }

    internal bool IsActive { get { return _workbook.ActiveSheet == this; } }

    /// <summary>
    /// Asks `GetDimension` for the content box, limited to this sheet's row and column counts. An
    /// axis that reports no content (end index below 0) collapses to index 0. An empty sheet
    /// therefore yields the single cell at row 0, column 0.
    /// </summary>
    IRange IWorksheet.UsedRange
    {
      get
      {
        GetDimension(out var row1, out var column1, out var row2, out var column2, out _, out _, _rowCount, _columnCount);
        if (row2 < 0) { row1 = row2 = 0; }
        if (column2 < 0) { column1 = column2 = 0; }

        var range = new GrapeCity.Spreadsheet.API.Range(this,
          row1, column1, row2, column2, true);
        return range;
      }
    }

    /// <summary>
    /// Each `Allow*` property is true exactly when its lock bit is clear in `_protection.Locks`.
    /// None of them check whether protection is switched on.
    /// </summary>
    bool IProtection.AllowDeletingColumns => (this._protection.Locks & WorksheetLocks.DeleteColumns) == WorksheetLocks.None;
    bool IProtection.AllowDeletingRows => (this._protection.Locks & WorksheetLocks.DeleteRows) == WorksheetLocks.None;
    bool IProtection.AllowFiltering => (this._protection.Locks & WorksheetLocks.AutoFilter) == WorksheetLocks.None;
    bool IProtection.AllowFormattingCells => (this._protection.Locks & WorksheetLocks.FormatCells) == WorksheetLocks.None;
    bool IProtection.AllowFormattingColumns => (this._protection.Locks & WorksheetLocks.FormatColumns) == WorksheetLocks.None;
    bool IProtection.AllowFormattingRows => (this._protection.Locks & WorksheetLocks.FormatRows) == WorksheetLocks.None;
    bool IProtection.AllowInsertingColumns => (this._protection.Locks & WorksheetLocks.InsertColumns) == WorksheetLocks.None;
    bool IProtection.AllowInsertingRows => (this._protection.Locks & WorksheetLocks.InsertRows) == WorksheetLocks.None;
    bool IProtection.AllowInsertingHyperlinks => (this._protection.Locks & WorksheetLocks.InsertHyperlinks) == WorksheetLocks.None;
    bool IProtection.AllowSorting => (this._protection.Locks & WorksheetLocks.Sort) == WorksheetLocks.None;
    bool IProtection.AllowUsingPivotTables => (this._protection.Locks & WorksheetLocks.PivotTables) == WorksheetLocks.None;

    /// <summary>
    /// Computes the bounding box of everything that occupies cells: data, styles, row-axis
    /// settings, auto filter, merged cells, outlines, comments, conditional formats and
    /// validations, plus sparklines when printing. Each source can only widen the box. An index of
    /// -1 means that axis is empty. `cellDataColumn` and `cellDataColumn2` keep the column span
    /// found before outline widening. When `isPrinting` is set, the row axis, outlines, filter,
    /// formats and validations are skipped, and hidden edge rows and columns are trimmed.
    /// </summary>
    protected internal virtual void GetDimension(out int row, out int column, out int row2, out int column2, out int cellDataColumn, out int cellDataColumn2, int maxRowCount=1048576, int maxColumnCount=16384, bool isPrinting=false, bool includeComment=true)
    {
      // These are the last allowed indexes: the smaller of the sheet size and the caller's limit,
      // minus one. For example, 1048576 rows with a `maxRowCount` of 100 gives `maxRow` = 99.
      int maxRow = Math.Min(this.RowCount, maxRowCount) - 1;
      int maxColumn = Math.Min(this.ColumnCount, maxColumnCount) - 1;
      var dataStorage = _dataStorage;
      var styleStorage = _styleStorage;
      var rowAxis = _layoutManager._rowAxis;
      var mergedStorage = _layoutManager._mergedCells;
      // An empty merged-cell storage is treated as absent, so the merged-cell checks below skip it
      // entirely.
      if (mergedStorage != null && mergedStorage.IsEmpty())
        mergedStorage = null;
      DataManager dataManager = null;
      AutoFilter autoFilter;
      Reference cachedBoundRange = Reference.Empty;

      // A column-header sub-worksheet whose owner holds bound data uses the owner's `DataManager`.
      // Bound rows and columns then count as content even without stored cells.
      if (worksheetKind == _WorksheetType.SubWorksheet)
      {
        var subSheet = (SubWorksheet)this;
        if (subSheet.SubType == WorksheetSubType.ColumnHeader)
        {
          var ownerSheet = subSheet._ownerWorksheet;
          if (ownerSheet._dataStorage.IsBindingData())
            dataManager = ownerSheet.DataManager;
        }
      }

      // Printing ignores the filter. Otherwise the filter counts only when it is a range filter
      // with filter mode on.
      if (isPrinting)
      {
        autoFilter = null;
      }
      else
      {
        autoFilter = _layoutManager._autoFilter;
        if (autoFilter != null)
        {
          if ((!autoFilter.IsRangeFilter()) || (!autoFilter.FilterMode))
            autoFilter = null;
        }
      }

      // `int.MinValue` marks that outline widening has not saved a data span. The marker is
      // resolved after the `LargeRangeImage` label.
      cellDataColumn2 = cellDataColumn = int.MinValue;

      // The search for the first column starts from data. Once the column is 0 it cannot get
      // lower, so the style checks are skipped. With data from column 5 and formatting from column
      // 3, the result is column 3.
      column = dataStorage.FirstNonEmptyColumn();
      if (dataManager != null)
        column = 0;

      if (column != 0)
      {
        var columnStyleStorage = styleStorage.FirstNonEmptyColumn(out var firstColumnHasFormat);
        if (firstColumnHasFormat != -1 && firstColumnHasFormat < column)
          column = firstColumnHasFormat;

        if (columnStyleStorage >= 0)
        {
          if (column > columnStyleStorage || column < 0)
            column = columnStyleStorage;
        }
      }

      // All content lies beyond the column limit, so the box is reported empty. On this early
      // return the `cellDataColumn` pair is left at `int.MinValue`.
      if (column > maxColumn)
      {
        row2 = row = column2 = -1;
        return;
      }

      // The visibility bitmaps are fetched once and reused, both for merged-cell bounds and for
      // trimming hidden edges when printing.
      var hiddenRowIndexes = _layoutManager.GetRowAxisVisibility();
      var hiddenColumnIndexes = _layoutManager.GetColumnAxisVisibility();

      // Bound data extends the last column to `dataManager.ColumnCount - 1`, even where no cell is
      // stored.
      column2 = dataStorage.LastNonEmptyColumn();
      if (dataManager != null)
        column2 = Math.Max(column2, dataManager.ColumnCount - 1);

      // This whole widening block is skipped once the last column already reaches the limit.
      if (column2 < maxColumn)
      {
        var columnStyleStorage = styleStorage.LastNonEmptyColumn(out var lastColumnHasFormat);
        if (isPrinting)
        {
          columnStyleStorage = lastColumnHasFormat;
        }
        else
        {
          // When the last styled column equals `maxColumn` and `PreviousNonEmptyBlockByIndex`
          // reports `lb` one below it, the candidate is replaced by an earlier block end:
          // `_endIndexes[cbi - 1]`, or `blockIndex - 1` when `cbi` is 0. The candidate never drops
          // below `lastColumnHasFormat`.
          if (columnStyleStorage == maxColumn)
          {
            var cbi = styleStorage._columnStyles.PreviousNonEmptyBlockByIndex(columnStyleStorage, out var blockIndex, out var lb, out _);
            if (lb == (columnStyleStorage - 1))
            {
              //Bring the previous styled column.
              if (cbi > 0)
                columnStyleStorage = Math.Max(lastColumnHasFormat, styleStorage._columnStyles._endIndexes[cbi - 1]);
              else
                columnStyleStorage = Math.Max(lastColumnHasFormat, blockIndex - 1);
            }
          }
        }

        // Reaching `maxColumn` jumps straight to the label, because no later source could widen
        // the box further.
        if (columnStyleStorage >= 0)
        {
          if (column2 < columnStyleStorage || column2 < 0)
          {
            column2 = columnStyleStorage;
            if (column2 >= maxColumn)
              goto LargeRangeImage;
          }
        }

        if (autoFilter != null)
        {
          if (column2 < autoFilter._rangeRef.Column2)
          {
            column2 = autoFilter._rangeRef.Column2;
            if (column2 >= maxColumn)
              goto LargeRangeImage;
          }
        }

        // The merged bound range is cached in `cachedBoundRange` so the row pass can reuse it.
        // Here the limit check runs whether or not this step widened the box.
        if (mergedStorage != null)
        {
          cachedBoundRange = mergedStorage.GetBoundRange(hiddenRowIndexes, hiddenColumnIndexes, true, _rowCount, _columnCount);
          if (column2 < cachedBoundRange.Column2)
          {
            column2 = cachedBoundRange.Column2;
          }
          if (column2 >= maxColumn)
            goto LargeRangeImage;
        }

        // Outline groups widen the box to start at column 0 and to end at the last grouped column.
        // The span found before that is saved in the `cellDataColumn` pair. For example, data in
        // columns 3..5 with groups up to 8 gives `column` 0, `column2` 8, and a saved data span of
        // 3..5.
        if (!isPrinting && _layoutManager._columnOutline != null)
        {
          var columnLevelIndex = _layoutManager._columnOutline._groups.LastNonEmptyIndex();
          if (columnLevelIndex >= 0)
          {
            if (column < 0 || column > columnLevelIndex)
            {
              cellDataColumn = column;
              column = 0;
            }
            if (column2 < columnLevelIndex || column2 < 0)
            {
              cellDataColumn2 = column2;
              column2 = columnLevelIndex;
            }
          }
        }

        // `columnStyleStorage` is reused here for comment columns. A result that is negative or
        // `int.MaxValue` adds nothing.
        if (includeComment && IsCommentStorageAvailable())
        {
          columnStyleStorage = comments.FirstNonEmptyCommentColumn();
          if (columnStyleStorage >= 0 && columnStyleStorage != int.MaxValue)
          {
            if (column < 0 || column > columnStyleStorage)
              column = columnStyleStorage;

            columnStyleStorage = comments.LastNonEmptyCommentColumn();
            if (column2 < columnStyleStorage || column2 < 0)
              column2 = columnStyleStorage;
          }
        }
      }

// This label is reached normally or by the jumps above. A last column below the first is raised to
// it; for example, `column` 3 with `column2` -1 gives 3..3. Otherwise the last column is capped at
// `maxColumn`.
LargeRangeImage:

      if (column2 < column)
        column2 = column;
      else if (column2 > maxColumn)
        column2 = maxColumn;

      // When no outline saved a data span, the data span mirrors the final column span.
      if (cellDataColumn == int.MinValue)
      {
        cellDataColumn = column;
        cellDataColumn2 = column2;
      }
      else if (cellDataColumn2 > maxColumn)
      {
        cellDataColumn2 = maxColumn;
      }

      // Row-axis settings are skipped when printing. `axisDataArray` is then null, and every later
      // use of it is guarded by `isPrinting`.
      var axisDataArray = isPrinting ? null : rowAxis.GetInternalAxisDataArray();

      // The first row is found from row-axis settings, then data, then styles. Each check runs
      // only while the row is still above 0. Bound data forces row 0.
      row = isPrinting ? -1 : axisDataArray.FirstNonEmptyIndex();
      if (row != 0)
      {
        var index = dataStorage.FirstNonEmptyRow();
        if (index >= 0)
        {
          if (row > index || row < 0)
            row = index;
        }

        if (row != 0)
        {
          index = styleStorage.FirstNonEmptyRow();
          if (index >= 0)
          {
            if (row > index || row < 0)
              row = index;
          }
        }

        if (row != 0 && dataManager != null)
          row = 0;
      }

      // When rows start beyond the limit, only the row axis becomes -1; the column results are
      // kept.
      if (row > maxRow)
      {
        row = row2 = -1;
      }
      else
      {
        // The last row is widened in turn by axis settings, data, bound rows, styles, filter,
        // merged cells, outline and comments. Each step is guarded by `row2 < maxRow`, so widening
        // stops once the limit is hit.
        row2 = isPrinting ? -1 : axisDataArray.LastNonEmptyIndex();
        if (row2 < maxRow)
        {
          var rowIndex = dataStorage.LastNonEmptyRow();
          if (dataManager != null)
            rowIndex = Math.Max(rowIndex, dataManager.RowCount - 1);

          if (rowIndex >= 0)
          {
            if (row2 < rowIndex || row2 < 0)
              row2 = rowIndex;
          }

          if (row2 < maxRow)
          {
            rowIndex = styleStorage.LastNonEmptyRow();
            if (rowIndex >= 0)
            {
              if (row2 < rowIndex || row2 < 0)
                row2 = rowIndex;
            }

            if (row2 < maxRow && autoFilter != null)
            {
              rowIndex = autoFilter._rangeRef.Row2;
              if (row2 < rowIndex || row2 < 0)
                row2 = rowIndex;
            }

            if (row2 < maxRow && mergedStorage != null)
            {
              // The merged bound range is computed here only when the column pass left it empty.
              if (cachedBoundRange.IsEmpty())
                cachedBoundRange = mergedStorage.GetBoundRange(hiddenRowIndexes, hiddenColumnIndexes, true, _rowCount, _columnCount);

              rowIndex = cachedBoundRange.Row2;
              if (row2 < rowIndex || row2 < 0)
                row2 = rowIndex;
            }

            // Unlike columns, the row outline resets the start to 0 without saving the earlier
            // data rows.
            if (!isPrinting && row2 < maxRow && _layoutManager._rowOutline != null)
            {
              rowIndex = _layoutManager._rowOutline._groups.LastNonEmptyIndex();
              if (rowIndex >= 0)
              {
                if (row < 0 || row > rowIndex)
                  row = 0;

                if (row2 < rowIndex || row2 < 0)
                  row2 = rowIndex;
              }
            }

            if (includeComment && IsCommentStorageAvailable())
            {
              rowIndex = comments.FirstNonEmptyCommentRow();
              if (rowIndex >= 0)
              {
                if (row < 0 || row > rowIndex)
                  row = rowIndex;

                rowIndex = comments.LastNonEmptyCommentRow();
                if (row2 < rowIndex || row2 < 0)
                  row2 = rowIndex;
              }
            }
          }
        }

        if (row2 > maxRow)
          row2 = maxRow;
      }

      // Conditional formats and validations are merged only when not printing, and only while the
      // box has not already reached both limits.
      if ((!isPrinting) && (column2 < maxColumn || row2 < maxRow))
      {
        if (_formatConditions != null && _formatConditions.IsAvailable(true))
          ClampToTreeBounds(_formatConditions._rTree, ref row, ref column, ref row2, ref column2);

        if (_dataValidations != null && _dataValidations.IsAvailable(true))
          ClampToTreeBounds(_dataValidations._rTree, ref row, ref column, ref row2, ref column2);
      }

      // When printing, each range of every sparkline group is merged into the box.
      if (isPrinting && IsSparklineAvailable())
      {
        var storage = sparklines;
        for (int i = 0; i < storage.SparklineGroupCount; i++)
        {
          var group = storage.GetSparklineGroup(i);
          var refs = group.GetRanges();
          foreach (var r in refs)
          {
            row = Math.Min(r.Row, row);
            column = Math.Min(r.Column, column);
            row2 = Math.Max(r.Row2, row2);
            column2 = Math.Max(r.Column2, column2);
          }
        }
      }

      // When printing, a hidden first or last column or row is moved inward to the nearest visible
      // one. If none remains, both ends of that axis become -1. For example, columns 2..6 with
      // column 2 hidden start at `NextVisibleColumn(2)`.
      if (isPrinting)
      {
        if (column != -1)
        {
          if (column <= _columnCount - 1 && hiddenColumnIndexes.Get(column))
          {
            // A hidden first column that is also the sheet's last column has no visible column
            // after it, so the axis is emptied.
            if (column == _columnCount - 1)
              column = column2 = -1;
            else
              column = _layoutManager.NextVisibleColumn(column);
          }

          if (column2 >= 0 && hiddenColumnIndexes.Get(column2))
          {
            // A hidden last column at index 0 has no visible column before it.
            if (column2 == 0)
              column = column2 = -1;
            else
            {
              column2 = _layoutManager.PreviousVisibleColumn(column2);
              if (column2 == -1)
                column = column2 = -1;
            }
          }
        }

        if (row != -1)
        {
          // Row trimming mirrors the column trimming above, using `NextVisibleRow` and
          // `PreviousVisibleRow`.
          if (row <= _rowCount - 1 && hiddenRowIndexes.Get(row))
          {
            if (row == _rowCount - 1)
              row = row2 = -1;
            else
              row = _layoutManager.NextVisibleRow(row);
          }

          if (row2 >= 0 && hiddenRowIndexes.Get(row2))
          {
            if (row2 == 0)
              row = row2 = -1;
            else
            {
              row2 = _layoutManager.PreviousVisibleRow(row2);
              if (row2 == -1)
                row = row2 = -1;
            }
          }
        }
      }
    }
    #endregion Methods

    #region class MaxColsMaxRow

    /// <summary>
    /// Seeds wide bounds and lets `ShrinkBoundary` narrow them, taking column-first arguments. The
    /// resulting first and last row and column are then used to widen the caller's box; negative
    /// caller entries are replaced outright. For example, a box of rows 2..10 with a tree spanning
    /// rows 0..4 becomes rows 0..10.
    /// </summary>
    private void ClampToTreeBounds(RTree<long> rTree, ref int row, ref int column, ref int row2, ref int column2)
    {
      int rowf = 0;
      int colf = 0;
      int rowl = Int32.MaxValue;
      int coll = Int32.MaxValue;

      rTree.ShrinkBoundary(ref colf, ref rowf, ref coll, ref rowl);
      if (column < 0 || column > colf)
        column = colf;

      if (column2 < coll || column2 < 0)
        column2 = coll;

      if (row < 0 || row > rowf)
        row = rowf;

      if (row2 < rowl || row2 < 0)
        row2 = rowl;
    }


    #endregion

    #region IDrawingSheet

    /// <summary>
    /// Every form-control collection is served by the same `Drawing` object, which is created on
    /// first access.
    /// </summary>
    GrapeCity.Spreadsheet.FormControls.IButtons ISheet.Buttons => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.IDropDowns ISheet.DropDowns => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.ICheckBoxes ISheet.CheckBoxes => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.ISpinners ISheet.Spinners => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.IListBoxes ISheet.ListBoxes => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.IOptionButtons ISheet.OptionButtons => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.IGroupBoxes ISheet.GroupBoxes => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.ILabels ISheet.Labels => this.Drawing;
    GrapeCity.Spreadsheet.FormControls.IScrollBars ISheet.ScrollBars => this.Drawing;
    GrapeCity.Spreadsheet.PivotTables.IPivotTables IWorksheet.PivotTables => this.PivotTables;

    #endregion

    #region CalcEngine functions
    /// <summary>
    /// To the calc engine, the sheet acts as a structured object with no named columns. Name and id
    /// lookups return -1 or null. Header rows come from the column-header sub-worksheet, or 0 when
    /// there is none.
    /// </summary>
    bool GrapeCity.CalcEngine.IStructuredObject.IsUndefined() => false;
    void GrapeCity.CalcEngine.IStructuredObject.SetColumnName(int index, string value) { }
    GrapeCity.CalcEngine.RangeReference GrapeCity.CalcEngine.IStructuredObject.Range => GrapeCity.CalcEngine.RangeReference.EmptyInternal;
    int GrapeCity.CalcEngine.IStructuredObject.HeaderRowCount => this._columnHeader?.RowCount ?? 0;
    int GrapeCity.CalcEngine.IStructuredObject.TotalsRowCount => 0;
    GrapeCity.CalcEngine.IReferenceSource GrapeCity.CalcEngine.IStructuredObject.ReferenceSource => this;
    GrapeCity.CalcEngine.IStructuredObject GrapeCity.CalcEngine.IStructuredObject.GetReplacedStructuredObj() => null;
    int GrapeCity.CalcEngine.IStructuredObject.GetColumnId(string name) => -1;
    int GrapeCity.CalcEngine.IStructuredObject.GetColumnIndex(int id) => -1;
    string GrapeCity.CalcEngine.IStructuredObject.GetColumnName(int id) => null;
    /// <summary>
    /// The evaluation context is ignored; the text comes from `GetText` with its third argument
    /// false.
    /// </summary>
    string GrapeCity.CalcEngine.IReferenceSource.GetText(GrapeCity.CalcEngine.IEvaluationContext context, int row, int column) => this.GetText(row, column, false);
    GrapeCity.CalcEngine.ICalcWorksheet GrapeCity.CalcEngine.ICalcWorksheet.ColumnHeader => _columnHeader;
    GrapeCity.CalcEngine.ICalcWorksheet GrapeCity.CalcEngine.ICalcWorksheet.RowHeader => _rowHeader;
    GrapeCity.CalcEngine.ICalcWorksheet GrapeCity.CalcEngine.ICalcWorksheet.ColumnFooter => _columnFooter;
    GrapeCity.CalcEngine.ICalcWorksheet GrapeCity.CalcEngine.ICalcWorksheet.OwnerWorksheet => this;
    /// <summary>
    /// Compares references, so only this same instance is equal.
    /// </summary>
    bool IEquatable<GrapeCity.CalcEngine.IStructuredObject>.Equals(GrapeCity.CalcEngine.IStructuredObject other) => this == other;
    GrapeCity.CalcEngine.ICalcWorkbook GrapeCity.CalcEngine.ICalcWorksheet.Workbook => _workbook;
    bool GrapeCity.CalcEngine.ICalcWorksheet.IsReferredTo(GrapeCity.CalcEngine.ICalcWorksheet precedent) => precedent == this;
    bool GrapeCity.CalcEngine.ICalcWorksheet.IsExternal() => false;
    GrapeCity.CalcEngine.ICalcWorksheet GrapeCity.CalcEngine.ICalcWorksheet.AssociatedWorksheet => this;
    bool GrapeCity.CalcEngine.ICalcWorksheet.Visible => _visible == SheetVisibility.Visible;
    bool GrapeCity.CalcEngine.IReferenceSource.Date1904 => _workbook._date1904;
    /// <summary>
    /// Forwards to the sheet's own `TrimDataRange` overload and casts the result to the calc-engine
    /// range type.
    /// </summary>
    GrapeCity.CalcEngine.RangeReference GrapeCity.CalcEngine.ICalcWorksheet.TrimDataRange(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.RangeReference range)
    {
      return (GrapeCity.CalcEngine.RangeReference)this.TrimDataRange(context, range);
    }

    /// <summary>
    /// When the two sheets use different calc engines, the expression is deep-cloned with the
    /// target's formula engine. During the clone, that engine's reference source temporarily points
    /// at the target sheet and is restored afterwards. With a shared engine, the same instance
    /// passes through unchanged.
    /// </summary>
    internal GrapeCity.CalcEngine.Expression CloneExpression(Worksheet targetWorksheet, GrapeCity.CalcEngine.Expression expression)
    {
      if(_workbookSet._calcEngine != targetWorksheet._workbookSet._calcEngine)
      {
        var fe = targetWorksheet._workbook._formulaEngine;
        var oldRefSource = fe.ReferenceSource;
        fe.ReferenceSource = targetWorksheet;
        expression = expression.CloneDeeply(fe);
        fe.ReferenceSource = oldRefSource;
      }

      // Expressions marked as defined names also copy the specific name to the target, then are
      // retargeted so they refer to the target sheet instead of this one.
      if((expression._exprFlags & GrapeCity.CalcEngine.ExpressionFlags.Defined) == GrapeCity.CalcEngine.ExpressionFlags.Defined)
      {
        //Copy Specific defined name.
        var fe = targetWorksheet._workbook._formulaEngine;
        CalculationEngine.CopyDefinedName(expression, this, targetWorksheet, fe);

        //retarget expression origin worksheet.
        return CalculationEngine.RetargetDefinedNameExpression(expression, this, targetWorksheet, fe, false, false, false);
      }
      else
        return expression;

    }


    #endregion CalcEngine functions

    #region internal methods
    /// <summary>
    /// Returns false only when data, styles, merged cells, auto filter, sort, conditional formats,
    /// validations and list tables are all absent or empty. Drawings and comments are not
    /// considered.
    /// </summary>
    internal bool ContainsImportantData()
    {
      if (_dataStorage.IsEmpty() && _styleStorage.IsEmpty() && !_layoutManager.IsMergedCellAvailable() &&
        _layoutManager._autoFilter == null && _sort == null)
      {
        if (_formatConditions == null || !_formatConditions.IsAvailable(true))
        {
          if (_dataValidations == null || !_dataValidations.IsAvailable(true))
          {
            if (_listTables == null || _listTables.Count == 0)
              return false;
          }
        }
      }

      return true;
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Maps the public sheet-type enum onto the internal one by cast and delegates to the internal
    /// constructor.
    /// </summary>
    protected internal Worksheet(string name, WorksheetType sheetType, Factory factory) : this(name, (_WorksheetType)sheetType, factory) { }

    /// <summary>
    /// Passes a null name to the base and skips all storage setup done by the main constructor.
    /// </summary>
    private Worksheet() : base(null, false) { }

    /// <summary>
    /// The range is refined first. Filters of tables in the range are updated with column offsets
    /// relative to each table's first column; for example, editing columns 4..5 in a table starting
    /// at column 2 passes 2 and 3. The sheet's own filter is updated too if it intersects the
    /// range.
    /// </summary>
    public void UpdateFilter(int row, int column, int row2, int column2)
    {
      RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
      var objs = _actionManager.QueryObjects<Table>(row, column, row2, column2, true, ActionObserverType.Table, out var count);
      if (count != 0)
      {
        for (int i = 0; i < count; i++)
        {
          var tab = objs[i];
          var autoFilter = tab._autoFilter;
          autoFilter?.AutoUpdateFilter(column - tab.Range.Column, column2 - tab.Range.Column);
        }
      }
      var tmpAutoFilter = AutoFilter;
      if (tmpAutoFilter != null)
      {
        if (tmpAutoFilter.Range.IsIntersected(row, column, row2, column2))
        {
          tmpAutoFilter.AutoUpdateFilter(column - tmpAutoFilter.Range.Column, column2 - tmpAutoFilter.Range.Column);
        }
      }
    }
    #endregion

    #region Tag
    internal object GetTag(int row, int column)
    {
      return _tagStorage.GetTag(row, column);
    }
    /// <summary>
    /// Inclusive corners are converted into counts. For example, rows 3..5 and column 1..1 become
    /// three rows and one column.
    /// </summary>
    internal void SetTag(int row, int column, int row2, int column2, object tag)
    {
      _tagStorage.SetTag(row, column, row2 - row + 1, column2 - column + 1, tag);
    }

    #endregion

    #region Construct
    /// <summary>
    /// Only main, fake and temp sheets get the 1048576 × 16384 grid; other kinds keep the counts
    /// they already had. Chart sheets lock only `Objects`, while every other kind locks `All`.
    /// </summary>
    internal Worksheet(string name, _WorksheetType sheetType, Factory factory) : base(name, false)
    {
      switch(sheetType)
      {
        case _WorksheetType.Worksheet:
        case _WorksheetType.FakeWorksheet:
        case _WorksheetType.TempWorksheet:
          _rowCount = 1048576;
          _columnCount = 16384;
          break;
      }

      _tagStorage = new TagStorage(this);
      _styleStorage = factory.GetWorksheetStyleStorage(this, int.MinValue);
      _layoutManager = factory.CreateLayoutManager(this);
      _actionManager = new ActionManager(this);
      _styles = new WorksheetStyles(this);
      _protection.Locks = sheetType == _WorksheetType.Chart ? WorksheetLocks.Objects : WorksheetLocks.All;
      // `worksheetKind` must be set before `Initialize`, because `Initialize` switches on it to
      // decide whether to create sub-worksheets.
      worksheetKind = sheetType;
      WorksheetView.Create(this);
      behaviors = Behaviors.Default;

      // Starts with an empty collection of external worksheets.
      _externalWorksheets = new GrapeCity.CalcEngine.DynamicArray<ExternalWorksheet>(0);

      Initialize(factory);

      ((IO.Exchangeable.IExtensibleObject<Worksheet>)this).Extensions.Add( GrapeCity.Spreadsheet.IO.Exchangeable.Signatures.SpreadDesktopExtension, this );
    }

    /// <summary>
    /// Virtual, so derived sheets can change setup. Only main, fake and temp sheets get row-header,
    /// column-header and column-footer sub-worksheets, with the footer hidden by default. For chart
    /// sheets, setting the orientation creates the page setup on first access.
    /// </summary>
    internal virtual void Initialize(Factory factory)
    {
      switch (worksheetKind)
      {
        default:
          break;

        case _WorksheetType.Worksheet:
        case _WorksheetType.FakeWorksheet:
        case _WorksheetType.TempWorksheet:
          _rowHeader = factory.GetSubWorksheet(this, WorksheetSubType.RowHeader);
          _columnHeader = factory.GetSubWorksheet(this, WorksheetSubType.ColumnHeader);
          _columnFooter = factory.GetSubWorksheet(this, WorksheetSubType.ColumnFooter);
          _columnFooter._visible = SheetVisibility.Hidden;
          break;

        case _WorksheetType.Chart:
          PageSetup.Orientation = PageOrientation.Auto;
          break;
      }
    }
    #endregion

    #region Auto shape manage
    /// <summary>
    /// The drawing container is created through the workbook set's factory on first read, then
    /// cached.
    /// </summary>
    public WorksheetDrawing Drawing
    {
      get
      {
        var drawing = _drawing;
        if (drawing == null)
          _drawing = drawing = _workbookSet._factory.CreateWorksheetDrawing(this);

        return drawing;
      }
    }

    /// <summary>
    /// Reads `_drawing` directly rather than through `Drawing`, so testing for objects never
    /// creates the container.
    /// </summary>
    public bool IsDrawingObjectAvailable()
    {
      return _drawing != null && _drawing._drawingObjects._size != 0;
    }

    internal bool IsControlShapeAvailable()
    {
      return _drawing != null && _drawing._controlShapes._size != 0;
    }

    /// <summary>
    /// Returns 0 when no drawing container exists yet.
    /// </summary>
    internal uint GetLastestDrawingObjectId()
    {
      if (_drawing == null)
        return 0;
      return _drawing._lastestDrawingObjectId;
    }
    #endregion

    #region OpenXml
    /// <summary>
    /// Drawing objects are exported only if some exist and not all of them are cell notes. Equal
    /// counts mean every drawing object is a note.
    /// </summary>
    internal virtual bool ShouldExportDrawingObjects(IO.OpenXml.ExportContext context)
    {
      return IsDrawingObjectAvailable() &&
        // Whether some pictures are cached notes.
        (!(_drawing._drawingObjects._size == _drawing._cellNotes._size));
    }
  
    #endregion Export MSOoxml

    GrapeCity.Spreadsheet.Drawing.IShapes IWorksheet.Shapes => this.Drawing;
    GrapeCity.Spreadsheet.Drawing.IPictures IWorksheet.Pictures => this.Drawing;

    /// <summary>
    /// Reads the `ExcelDateTimeCompatible` setting from the calc engine's evaluation context.
    /// </summary>
    internal bool LotusCompatible { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible; }
    internal bool Date1904 { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _workbook._date1904; }

    public Behaviors Behaviors
    {
      get { return behaviors; }
      set { behaviors = value; }
    }

    #region Print
    GrapeCity.Spreadsheet.Printing.IPageSetup ISheet.PageSetup => this.PageSetup;

    /// <summary>
    /// Gets the <see cref="GrapeCity.Spreadsheet.Printing.PageSetup"/> object for the worksheet containing all the page setup settings. 
    /// </summary>
    public GrapeCity.Spreadsheet.Printing.PageSetup PageSetup
    {
      // Created on first access with this sheet and a null second argument, then cached.
      get
      {
        if (_pageSetup == null)
        {
          _pageSetup = new GrapeCity.Spreadsheet.Printing.PageSetup(this, null);
        }

        return _pageSetup;
      }
    }

    /// <summary>
    /// Gets the number of bottom rows that are frozen.
    /// This returns zero if all rows are unfrozen.
    /// </summary>
    public virtual int FrozenTrailingRowCount => 0;
    #endregion

    #region View
    /// <summary>
    /// Gets a <see cref="GrapeCity.Spreadsheet.WorksheetView"/> instance that represents a view for this worksheet.
    /// </summary>
    public WorksheetView View => _view;
    IWorksheetView IWorksheet.View => _view;
    ISheetView ISheet.View => _view;
    #endregion

    #region Clipboard Paste Related
    /// <summary>
    /// Prefers the copy buffer kept in the workbook set. It collects the source ranges, takes the
    /// source sheet from the first copied range, and runs a paste command with all manipulation
    /// options and the cut flag. This path assumes at least one copied range.
    /// </summary>
    private void PasteRanges(params Reference[] destRanges)
    {
      // Copy/paste 
      var copyingWokrbook = _workbookSet.CopyingWorkbook;
      if (copyingWokrbook != null)
      {
        var count = copyingWokrbook.CopyingRanges.Length;
        var srcRanges = new Reference[count];
        for (int i = 0; i < count; i++)
          srcRanges[i] = copyingWokrbook.CopyingRanges[i].Range;

        var command = new ClipboardPasteCommand(copyingWokrbook.CopyingRanges[0].WorksheetInternal,
          srcRanges, this, destRanges, ManipulationOptions.All, copyingWokrbook.IsClipboardCutting);
        command.Execute(copyingWokrbook);
        return;
      }

      // Clipboard paste
      CommandResult dummy = default;
      ClipboardPasteCommand.Paste(this, destRanges,
        _workbook._featuresData.PasteSkipInvisibleRange, true, null, ref dummy, false);
    }

    #endregion
  }
}
