/*
 * Writes formulas and expressions into worksheet cells, parses and unparses formula text, and
 * reads values, styles and display text back out. Formula text goes through the workbook's shared
 * formula engine. Each Parse or Unparse is bracketed by EnterContext and ExitContext, which fixes
 * the sheet and cell that references are relative to. A parsed expression reaches
 * SetExpressionInternal, which lets the action manager veto or take over the write. Otherwise it
 * interns the expression, stores it in column storage, registers array and data-table formulas and
 * raises change notifications. The style helpers turn StyleFormat values into interned style ids
 * in the sheet's style storage and merge automatic table styles into existing cell styles.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;


namespace GrapeCity.Spreadsheet
{
    
    public partial class Worksheet : 
    #nullable disable
    WorksheetBase, IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, ICalcWorksheet, IReferenceSource, IComparable, IStructuredObject, IEquatable<IStructuredObject>, IWorksheet, IExtensibleObject<Worksheet>, IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
    {
      /// <summary>
      /// Clears the range when expression is null and otherwise stores it in every cell of the
      /// range. Because expression is passed by ref, the caller receives the interned instance. The
      /// result carries ActionCategory.NumberFormats only when an automatic number format was
      /// applied. If the action manager stops processing, or a table header cell is rewritten, its
      /// result is returned instead.
      /// </summary>
      internal ActionResult<object> SetExpressionInternal(
        int row,
        int column,
        int row2,
        int column2,
        ref Expression expression,
        bool autoFormatting,
        bool notify,
        bool appendDataChange = false)
      {
        WorkbookSet setData = this._workbookSet;
        CalculationEngine calcEngine = setData._calcEngine;
        // At most one tracking mode starts here. With on-demand calculation disabled, dirty cells
        // are tracked; otherwise value-changed cells are tracked if that event is available. No
        // branch returns early, so the matching stop at the end always runs.
        bool flag2 = calcEngine.IsCalculationOnDemandDisabled();
        bool flag3 = setData.IsCellValueChangedEventAvailable();
        // Becomes true only when an automatic number format is written, which changes the category
        // of the result.
        bool flag1 = false;
        if (flag2)
          calcEngine.StartTrackingDirtyCells();
        else if (flag3)
          setData.StartTrackingValueChangedCells();
        ActionResult<object> actionResult1 = default(ActionResult<object>);
        // Set when the result already comes from the action manager or the table-header branch, so
        // the default result is not built over it.
        bool completed = false;
        if ((object) expression == null)
        {
          ActionData data = setData._commandManager.CreateActionData(this, row, column, row2, column2, (Expression) null);
          // An observer may handle or veto the action; its result is passed back unchanged and
          // nothing is cleared.
          if (this._actionManager.ShouldStopProcessing(ref data))
          {
            actionResult1 = data.Result;
            completed = true;
          }
          else
          {
            if (this._workbookSet.ShouldNotifiedAllCellValueChanges())
              this._workbookSet.TrackCalculatedCell(this, row, column, row2, column2);
            if (row == row2 && column == column2)
            {
              // A null column has no stored data, so there is nothing to clear and no notification
              // is raised.
              ColumnData column1 = this._dataStorage[column];
              if (column1 != null)
              {
                column1.Clear(row, 1, true);
                ColumnData result;
                // Once a cleared column holds nothing, it is returned to the workbook and its slot
                // in the storage is reset so empty columns keep no storage.
                if (column1.IsCollectable())
                {
                  this._workbook.Return(column1);
                  this._dataStorage.ResetColumn(this._dataStorage.GetQuickAccessKey(column, out result));
                }
                if (data.SyncRequiredColumnTables != null)
                  Tables.SynchronizeTableColumns(ref data, false, false, false, false);
                this.NotifyCellsChanged(row, column, notify, appendDataChange, true);
              }
            }
            else
            {
              // Number of rows to clear in each column; rows 2 to 5 give 4.
              int num1 = row2 - row + 1;
              // Records whether any column in the range had storage; the range notification is
              // raised only then.
              bool flag = false;
              int num2 = column;
              // A do-while, so the first column is processed even when column2 is less than
              // column.
              do
              {
                ColumnData column1 = this._dataStorage[num2];
                if (column1 != null)
                {
                  column1.Clear(row, num1, true);
                  ColumnData result;
                  if (column1.IsCollectable())
                  {
                    this._workbook.Return(column1);
                    this._dataStorage.ResetColumn(this._dataStorage.GetQuickAccessKey(num2, out result));
                  }
                  flag = true;
                }
                int num3 = num2 + 1;
                int num4 = num3;
                num2 = num3;
              }
              while (num2 <= column2);
              if (data.SyncRequiredColumnTables != null)
                Tables.SynchronizeTableColumns(ref data, false, false, false, false);
              if (flag)
                this.NotifyDataChanged(row, column, row2, column2, notify, ActionCategory.Data, appendDataChange, true);
            }
          }
        }
        else
        {
          ActionData data = setData._commandManager.CreateActionData(this, row, column, row2, column2, expression);
          if (this._actionManager.ShouldStopProcessing(ref data))
          {
            actionResult1 = data.Result;
            completed = true;
          }
          else if (row == row2 && column == column2)
          {
            // Only the first changing table is checked for a single-cell write.
            Table changingTable = null;
            if (data.IsRequiredChangeValue && data.ChangingTables != null)
              changingTable = data.ChangingTables[0];
            // Writing into the header row of a table that shows headers regenerates that table
            // column from the formula instead of storing the expression in the cell.
            if (changingTable != null && changingTable.ShowHeaders && row == changingTable._rangeRef.Row)
            {
              changingTable.AutoGenerateTableColumnsFromFormula(column, column);
              this.NotifyCellsChanged(row, column, notify, appendDataChange, true);
              actionResult1 = new ActionResult<object>((object) this);
              completed = true;
            }
            else
            {
              if (flag2)
                calcEngine.TrackDirtyCell(this, row, column);
              // Interning replaces the expression with the engine's shared instance. The reference
              // count is read before storing so the comparison below can detect whether storing
              // added a reference.
              expression = setData._calcEngine.Intern(expression);
              int refCount = expression._refCount;
              this._dataStorage.GetColumn(column).SetExpression(row, expression);
              ExpressionTypes exprType = expression._exprType;
              if (exprType == ExpressionTypes.ArrayFormula || exprType == ExpressionTypes.TableFormula)
              {
                ArrayFormulaExpression expr = (ArrayFormulaExpression) expression;
                // The formula is registered with the action manager when storing changed its
                // reference count, or when no array-formula observer exists yet at the range.
                if (expression._refCount != refCount || (object) this._actionManager.QueryObject<ArrayFormulaExpression>(row, column, row2, column2, ActionObserverType.ArrayFormula) == null)
                {
                  this._actionManager.AddRange(expr.Range, new ActionNode(expr));
                  if (exprType == ExpressionTypes.TableFormula)
                  {
                    TableFormulaExpression formulaExpression = (TableFormulaExpression) expression;
                    // The data-table reference starts one row above and one column left of the
                    // cell, which covers the input header row and column; FindDataTable undoes
                    // this offset.
                    Reference range = new Reference(row - 1, column - 1, row, column);
                    FormulaFlags formulaFlags = TableFormulaExpression.GetFormulaFlags(formulaExpression._tableFuncExpr);
                    // Output cells are reinitialised when either input of the table function has
                    // been deleted.
                    bool reinitializeOutputCells = (formulaFlags & (FormulaFlags.Input1Deleted | FormulaFlags.Input2Deleted)) != 0;
                    this.MarkTableCalculationFormulaCells(ref range, formulaFlags, null, reinitializeOutputCells, -1);
                  }
                }
              }
              if (this._workbook.ShouldAutoApplyHyperlinkStyle(expression))
                GrapeCity.Spreadsheet.UI.UIHelper.SetNamedStyle((ISheet) this, row, column, row, column, BuiltInStyle.Hyperlink, true);
              if (autoFormatting)
              {
                bool addIndent;
                // Only a positive id that the workbook's number-format table accepts is applied;
                // any other value leaves the cell's format alone.
                int autoFormatting1 = expression.GetAutoFormatting((ICalcWorksheet) this, row, column, out addIndent);
                if (autoFormatting1 > 0 && this._workbook._styles._workbookStyleStorage._numberFormats.IsValidId(autoFormatting1))
                {
                  this._styleStorage.SetAutoNumberFormat(row, column, autoFormatting1);
                  flag1 = true;
                }
              }
              // Gives the changing tables the formula for their totals cells in this column.
              if (data.IsRequiredChangeValue && data.ChangingTables != null)
                this._listTables.SetTotalsFormula(data.ChangingTables, column, column, expression);
              this.NotifyCellsChanged(row, column, notify, appendDataChange, true);
            }
          }
          else
          {
            if (flag2)
              calcEngine.TrackDirtyCell(this, row, column, row2, column2);
            // One interned instance is shared by every cell of the range.
            expression = setData._calcEngine.Intern(expression);
            int refCount = expression._refCount;
            int num5 = column;
            int num6;
            do
            {
              // The same expression is written into rows row to row2 of each column; like the
              // clear loop, the first column always runs.
              this._dataStorage.GetColumn(num5).SetExpression(row, row2, expression);
              num6 = num5 + 1;
              num5 = num6;
            }
            while (num6 <= column2);
            ExpressionTypes exprType = expression._exprType;
            if (exprType == ExpressionTypes.ArrayFormula || exprType == ExpressionTypes.TableFormula)
            {
              ArrayFormulaExpression expr = (ArrayFormulaExpression) expression;
              // The lookup uses the array formula's own range, which may differ from the range
              // being written.
              if (expression._refCount != refCount || (object) this._actionManager.QueryObject<ArrayFormulaExpression>(expr.Range.Row, expr.Range.Column, expr.Range.Row2, expr.Range.Column2, ActionObserverType.ArrayFormula) == null)
              {
                this._actionManager.AddRange(expr.Range, new ActionNode(expr));
                if (exprType == ExpressionTypes.TableFormula)
                {
                  TableFormulaExpression formulaExpression = (TableFormulaExpression) expression;
                  // Covers the written range plus the row above and the column to the left, so the
                  // data table's input headers are included.
                  Reference range = new Reference(row - 1, column - 1, row2, column2);
                  FormulaFlags formulaFlags = TableFormulaExpression.GetFormulaFlags(formulaExpression._tableFuncExpr);
                  bool reinitializeOutputCells = (formulaFlags & (FormulaFlags.Input1Deleted | FormulaFlags.Input2Deleted)) != 0;
                  this.MarkTableCalculationFormulaCells(ref range, formulaFlags, null, reinitializeOutputCells, -1);
                }
              }
            }
            if (this._workbook.ShouldAutoApplyHyperlinkStyle(expression))
              GrapeCity.Spreadsheet.UI.UIHelper.SetNamedStyle((ISheet) this, row, column, row2, column2, BuiltInStyle.Hyperlink, true);
            if (autoFormatting)
            {
              bool addIndent;
              int autoFormatting2 = expression.GetAutoFormatting((ICalcWorksheet) this, row, column, out addIndent);
              if (autoFormatting2 > 0 && this._workbook._styles._workbookStyleStorage._numberFormats.IsValidId(autoFormatting2))
              {
                this._styleStorage.SetAutoNumberFormat(row, column, row2, column2, autoFormatting2);
                flag1 = true;
              }
            }
            if (data.IsRequiredChangeValue && data.ChangingTables != null)
            {
              // Walks the changing tables from last to first.
              for (int index = data.ChangingTables.Count - 1; index >= 0; --index)
              {
                Table changingTable = data.ChangingTables[index];
                // When the written rows start at or above a table's header row, only the table
                // columns that overlap the written columns are regenerated. For example, a table
                // spanning columns 3 to 8 written over columns 5 to 10 regenerates columns 5 to 8.
                if (changingTable.ShowHeaders && row <= changingTable._rangeRef.Row)
                {
                  int start = Math.Max(changingTable._rangeRef.Column, column);
                  int end = Math.Min(changingTable._rangeRef.Column2, column2);
                  changingTable.AutoGenerateTableColumnsFromFormula(start, end);
                }
                // The totals formula is set only when the written rows include the table's last
                // row.
                if (changingTable.ShowTotals && row <= changingTable._rangeRef.Row2 && row2 >= changingTable._rangeRef.Row2)
                  this._listTables.SetTotalsFormula(changingTable, column, column2, expression);
              }
            }
            // Unlike the clear path, the range write always notifies, whether or not the columns
            // already existed.
            this.NotifyDataChanged(row, column, row2, column2, notify, ActionCategory.Data, appendDataChange, true);
          }
        }
        if (!completed)
          actionResult1 = new ActionResult<object>((object) this, flag1 ? ActionCategory.NumberFormats : ActionCategory.None);
        // Stops whichever tracking mode was started at the top.
        if (flag2)
          calcEngine.StopTrackingDirtyCells();
        else if (flag3)
          setData.StopTrackingValueChangedCells();
        return actionResult1;
      }
      
      /// <summary>
      /// Dirty dynamic-array cells over the range are invalidated first; with rows 1 to 3, 3 rows
      /// are passed. Empty text clears the range. Otherwise the parsed formula is wrapped in an
      /// ArrayFormulaExpression covering the whole range, so all the cells share one array formula.
      /// The parse context is the top-left cell, and the engine context is exited on both the
      /// success and the failure path. If the parse fails, Failed is returned and no cell is
      /// changed.
      /// </summary>
      public ActionResult<object> SetFormulaArray(
        int row,
        int column,
        int row2,
        int column2,
        string formula,
        bool autoFormatting = false)
      {
        this.InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);
        if (string.IsNullOrEmpty(formula))
          return this.SetExpression(row, column, row2, column2, (Expression) null, false, true);
        GrapeCity.CalcEngine.FormulaEngine formulaEngine = this._workbook._formulaEngine;
        formulaEngine.EnterContext((IReferenceSource) this, row, column);
        Expression expression;
        if (formulaEngine.Parse(formula, out expression, true))
        {
          expression = (Expression) new ArrayFormulaExpression(this, new Reference(row, column, row2, column2), expression);
          formulaEngine.ExitContext();
          return this.SetExpression(row, column, row2, column2, expression, autoFormatting, true);
        }
        formulaEngine.ExitContext();
        return ActionResult<object>.Failed;
      }

      /// <summary>
      /// Public entry that never appends to an existing data change; all the work is done in
      /// SetFormulaInternal.
      /// </summary>
      public ActionResult<object> SetFormula(
        int row,
        int column,
        int row2,
        int column2,
        string formula,
        bool autoFormatting = false,
        bool notify = true)
      {
        return this.SetFormulaInternal(row, column, row2, column2, formula, autoFormatting, notify);
      }

      /// <summary>
      /// Parses text relative to the top-left cell and writes the same expression across the range.
      /// Dynamic-array cells are invalidated only when notify is set. Empty text clears the range
      /// through SetExpression with notify forced to true, whatever the caller passed. The context
      /// is exited before writing, so the engine is not held in this sheet's context while the
      /// write runs. A failed parse returns Failed and changes no cell.
      /// </summary>
      internal ActionResult<object> SetFormulaInternal(
        int row,
        int column,
        int row2,
        int column2,
        string formula,
        bool autoFormatting = false,
        bool notify = true,
        bool appendDataChange = false)
      {
        if (notify)
          this.InvalidateDynamicArrayCell(row, column, row2 - row + 1, column2 - column + 1);
        if (string.IsNullOrEmpty(formula))
          return this.SetExpression(row, column, row2, column2, (Expression) null, false, true);
        GrapeCity.CalcEngine.FormulaEngine formulaEngine = this._workbook._formulaEngine;
        formulaEngine.EnterContext((IReferenceSource) this, row, column);
        Expression expression;
        if (formulaEngine.Parse(formula, out expression, false))
        {
          formulaEngine.ExitContext();
          return this.SetExpressionInternal(row, column, row2, column2, ref expression, autoFormatting, notify, appendDataChange);
        }
        formulaEngine.ExitContext();
        return ActionResult<object>.Failed;
      }
      
      /// <summary>
      /// Public parsing never allows table functions; only the internal overload can turn them on.
      /// </summary>
      public Expression ParseFormula(
        string formula,
        int contextRow = 0,
        int contextColumn = 0,
        bool? isA1Reference = null,
        bool detectFormulaSymbol = false)
      {
        return this.ParseFormula(formula, contextRow, contextColumn, isA1Reference, false, detectFormulaSymbol);
      }
      
      /// <summary>
      /// Returns null for null or empty text. Otherwise returns whatever Parse places in its out
      /// value; the success flag is not checked. When isA1Reference has a value, it overrides the
      /// reference style for this parse. The engine's table-function switch is saved and restored
      /// around Parse, so the setting does not carry over to later parses.
      /// </summary>
      internal Expression ParseFormula(
        string formula,
        int contextRow,
        int contextColumn,
        bool? isA1Reference,
        bool allowTableFunction,
        bool detectFormulaSymbol)
      {
        if (string.IsNullOrEmpty(formula))
          return (Expression) null;
        GrapeCity.CalcEngine.FormulaEngine formulaEngine = this._workbook._formulaEngine;
        if (isA1Reference.HasValue)
          formulaEngine.EnterContext((IReferenceSource) this, contextRow, contextColumn, isA1Reference.Value);
        else
          formulaEngine.EnterContext((IReferenceSource) this, contextRow, contextColumn);
        bool allowTableFunction1 = formulaEngine._allowTableFunction;
        formulaEngine._allowTableFunction = allowTableFunction;
        Expression expression;
        formulaEngine.Parse(formula, out expression, detectFormulaSymbol);
        formulaEngine._allowTableFunction = allowTableFunction1;
        formulaEngine.ExitContext();
        return expression;
      }
      
      /// <summary>
      /// Renders an expression as formula text relative to the given context cell. A null
      /// isA1Reference keeps the engine's default reference style. The context is entered and
      /// exited around the single Unparse call.
      /// </summary>
      public string UnparseFormula(
        Expression expression,
        int contextRow = 0,
        int contextColumn = 0,
        bool? isA1Reference = null)
      {
        GrapeCity.CalcEngine.FormulaEngine formulaEngine = this._workbook._formulaEngine;
        if (isA1Reference.HasValue)
          formulaEngine.EnterContext((IReferenceSource) this, contextRow, contextColumn, isA1Reference.Value);
        else
          formulaEngine.EnterContext((IReferenceSource) this, contextRow, contextColumn);
        string str = formulaEngine.Unparse(expression);
        formulaEngine.ExitContext();
        return str;
      }

      /// <summary>
      /// Returns the data-table range including its input header row and column, or Reference.Empty
      /// when no data table is found. For example, a table formula over (5,3)-(10,6) yields
      /// (4,2)-(10,6).
      /// </summary>
      internal override Reference FindDataTable(int row, int column, bool isHeaderCell)
      {
        if (isHeaderCell)
        {
          int count;
          // A header cell lies one row above or one column left of the output, so the query covers
          // the 2×2 block from the cell down and to the right.
          ArrayFormulaExpression[] arrayFormulaExpressions = this._actionManager.QueryObjects<ArrayFormulaExpression>(row, column, row + 1, column + 1, true, ActionObserverType.ArrayFormula, out count);
          ArrayFormulaExpression arrayFormulaExpression1 = null;
          // With a single hit, the entry is null-checked before its type is tested. With several
          // hits, the first table formula wins.
          if (count == 1)
          {
            if ((object) arrayFormulaExpressions[0] != null && arrayFormulaExpressions[0]._exprType == ExpressionTypes.TableFormula)
              arrayFormulaExpression1 = arrayFormulaExpressions[0];
          }
          else
          {
            for (int index = 0; index < count; ++index)
            {
              if (arrayFormulaExpressions[index]._exprType == ExpressionTypes.TableFormula)
              {
                arrayFormulaExpression1 = arrayFormulaExpressions[index];
                break;
              }
            }
          }
          if ((object) arrayFormulaExpression1 == null)
            return Reference.Empty;
          Reference range = ((TableFormulaExpression) arrayFormulaExpression1).Range;
          --range.Row;
          --range.Column;
          return range;
        }
        // A non-header cell must itself hold a TableFormulaExpression.
        if (!(this.GetExpression(row, column) is TableFormulaExpression expression))
          return Reference.Empty;
        Reference range1 = expression.Range;
        --range1.Row;
        --range1.Column;
        return range1;
      }

      internal void GetPrimitiveValue(
        SpreadEvaluationContext context,
        int row,
        int column,
        PrimitiveValue value)
      {
        ColumnData column1 = this._dataStorage[column];
        // A missing column reads as an empty value through Reset.
        if (column1 == null)
          value.Reset();
        else
          column1.GetValue(context, row, value, false);
      }

      internal void GetDataBindingPrimitiveValue(
        SpreadEvaluationContext context,
        int row,
        int column,
        PrimitiveValue value)
      {
        // Reads the value through the data-binding column for this row. When no such column
        // exists, the value is reset to empty.
        ColumnData dataBindingColumnData = this._dataStorage.GetDataBindingColumnData(column, row, row, false, null, false);
        if (dataBindingColumnData == null)
        {
          value.Reset();
        }
        else
        {
          dataBindingColumnData.GetValue(context, row, value, false);
          // Interned strings are released only after a text value has been read.
          if (value._valueType != GrapeCity.CalcEngine.ValueType.Text)
            return;
          dataBindingColumnData.ReleaseInternedStrings();
        }
      }

      /// <summary>
      /// Turns Locked off for every cell in the range with the fewest style writes, taking into
      /// account explicit Locked settings at sheet, row and column level. A range covering every
      /// row, with no row setting Locked, is handled per column. A range covering every column,
      /// with no column setting Locked, is handled per row. Anything else is handled cell by cell.
      /// An explicit Unlocked at row or column level needs no write, and an unset level falls back
      /// to the sheet-wide setting.
      /// </summary>
      private void ApplyRangeLockedProtection(int row, int column, int row2, int column2)
      {
        // Position (-1, -1) addresses the sheet-wide style. Later (r, -1) addresses a row style
        // and (-1, c) a column style.
        StyleData sheetStyle = this._styleStorage.GetDirectStyleInfo(-1, -1);
        // This style sets only the protection flag, so the other attributes of the cells it is
        // written to are untouched.
        StyleData nonLockedStyle = StyleData.Empty;
        nonLockedStyle._protection.Locked = false;
        bool?[] columnsLocked = (bool?[]) null;
        bool?[] rowsLocked = (bool?[]) null;
        // Indexed by offset from row or column; null means that header does not set Locked
        // explicitly.
        rowsLocked = new bool?[row2 - row + 1];
        columnsLocked = new bool?[column2 - column + 1];
        bool flag1 = false;
        bool flag2 = false;
        for (int index1 = row; index1 <= row2; ++index1)
        {
          StyleData directStyleInfo2 = this._styleStorage.GetDirectStyleInfo(index1, -1);
          if (directStyleInfo2._protection.IsSet(CellProtectionAttributes.Locked))
          {
            rowsLocked[index1 - row] = directStyleInfo2._protection.Locked;
            flag1 = true;
          }
          else
            rowsLocked[index1 - row] = null;
        }
        for (int index2 = column; index2 <= column2; ++index2)
        {
          StyleData directStyleInfo3 = this._styleStorage.GetDirectStyleInfo(-1, index2);
          if (directStyleInfo3._protection.IsSet(CellProtectionAttributes.Locked))
          {
            columnsLocked[index2 - column] = directStyleInfo3._protection.Locked;
            flag2 = true;
          }
          else
            columnsLocked[index2 - column] = null;
        }
        // Whole-column case: a column that is explicitly locked has its cells filled with the
        // unlocked style. It then gets an unlocked column style, as does an unset column on a
        // locked sheet.
        if (!flag1 && row == 0 && row2 == this.RowCount - 1)
        {
          for (int index = column; index <= column2; ++index)
          {
            bool? columnLocked = columnsLocked[index - column];
            if (columnLocked.HasValue)
            {
              if (!columnLocked.Value)
                continue;
              if (row == row2)
              {
                this._styleStorage.SetStyle(row, index, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
              }
              else
              {
                int style = this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 0L);
                this._styleStorage.Fill(row, index, row2 - row + 1, 1, style, false);
              }
            }
            else if (!sheetStyle._protection.Locked)
              continue;
            this._styleStorage.SetStyle(-1, index, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
          }
        }
        else if (!flag2 && column == 0 && column2 == this.ColumnCount - 1)
        {
          for (int index = row; index <= row2; ++index)
          {
            bool? rowLocked = rowsLocked[index - row];
            if (rowLocked.HasValue)
            {
              if (!rowLocked.Value)
                continue;
              if (column == column2)
              {
                this._styleStorage.SetStyle(index, column, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
              }
              else
              {
                int style = this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 0L);
                this._styleStorage.Fill(index, column, 1, column2 - column + 1, style, false);
              }
            }
            else if (!sheetStyle._protection.Locked)
              continue;
            for (int column1 = column; column1 <= column2; ++column1)
              this._styleStorage.SetStyle(index, column1, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
          }
        }
        else
        {
          // Cell-by-cell case: a row with an explicit setting decides for all of its cells, and
          // only a locked row is overwritten. Otherwise each column's setting is used, falling
          // back to the sheet setting.
          for (int index3 = row; index3 <= row2; ++index3)
          {
            StyleData directStyleInfo4 = this._styleStorage.GetDirectStyleInfo(index3, -1);
            if (rowsLocked[index3 - row].HasValue)
            {
              if (directStyleInfo4._protection.Locked)
              {
                if (column == column2)
                {
                  this._styleStorage.SetStyle(index3, column, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
                }
                else
                {
                  int style = this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 0L);
                  this._styleStorage.Fill(index3, column, 1, column2 - column + 1, style, false);
                }
              }
            }
            else
            {
              for (int column1 = column; column1 <= column2; ++column1)
              {
                bool? columnLocked = columnsLocked[column1 - column];
                if (columnLocked.HasValue)
                {
                  if (!columnLocked.Value)
                    continue;
                  this._styleStorage.SetStyle(index3, column1, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
                }
                else if (!sheetStyle._protection.Locked)
                  continue;
                this._styleStorage.SetStyle(index3, column1, this._workbook._styles._workbookStyleStorage._styleDatas.Intern(nonLockedStyle, 1L));
              }
            }
          }
        }
      }

      internal ColumnData.DataType GetDataType(int row, int column)
      {
        ColumnData column1 = this._dataStorage[column];
        // A column without storage reports Empty for every row.
        return column1 != null ? column1.GetDataType(row) : ColumnData.DataType.Empty;
      }
      
      /// <summary>
      /// Returns the cell style composed from all of the workbook's compositors. An empty result
      /// gives the normal style when normalize is set and an empty format otherwise. With
      /// normalize, attributes the cell lacks are filled in from the normal style.
      /// </summary>
      public StyleFormat GetStyleFormat(int row, int column, bool normalize = false)
      {
        StyleData composite = StyleData.Empty;
        this._styleStorage.GetCompositeInfo(this._workbook._styles._compositors, row, column, ref composite, false);
        if (composite.IsEmpty())
          return normalize ? this._workbook._styles.NormalStyle : StyleFormat.EmptyInternal;
        StyleFormat format = new StyleFormat(this._workbook._styles._workbookStyleStorage, ref composite);
        if (normalize)
          format.NormalizeFrom(ref this._workbook._styles.GetNormalStyleRef());
        return format;
      }

      /// <summary>
      /// Reads only the style stored directly at the position, with no compositing.
      /// </summary>
      internal StyleFormat GetDirectStyleFormat(int row, int column)
      {
        StyleData directStyleInfo = this._styleStorage.GetDirectStyleInfo(row, column);
        return !directStyleInfo.IsEmpty() ? new StyleFormat(this._workbook._styles._workbookStyleStorage, ref directStyleInfo) : StyleFormat.EmptyInternal;
      }

      /// <summary>
      /// Same as the public overload but with caller-supplied compositors and no normalisation.
      /// </summary>
      internal StyleFormat GetStyleFormat(int row, int column, IStyleCompositor[] compositors)
      {
        StyleData composite = StyleData.Empty;
        this._styleStorage.GetCompositeInfo(compositors, row, column, ref composite, false);
        return !composite.IsEmpty() ? new StyleFormat(this._workbook._styles._workbookStyleStorage, ref composite) : StyleFormat.EmptyInternal;
      }
      
      public void SetStyleFormat(int row, int column, StyleFormat styleFormat)
      {
        this.SetStyleFormat(row, column, ref styleFormat);
      }

      /// <summary>
      /// A style with no xf id and no applyment flags is removed rather than stored. A plain cell
      /// uses the single-cell Clear, while row or column positions (-1) use the counted Clear with
      /// a size of 1×1.
      /// </summary>
      internal void SetStyleFormat(int row, int column, ref StyleFormat styleFormat)
      {
        WorkbookStyleStorage styles = this._workbook._styles._workbookStyleStorage;
        StyleData style1 = styles.CreateStyleData(ref styleFormat);
        if (style1._xfId == (ushort) 0 && (byte) style1._applyment == (byte) 0)
        {
          if (row != -1 && column != -1)
            this._styleStorage.Clear(row, column);
          else
            this._styleStorage.Clear(row, column, 1, 1);
        }
        else
        {
          int style2 = styles._styleDatas.Intern(ref style1, 1L);
          this._styleStorage.SetStyle(row, column, style2);
        }
      }

      /// <summary>
      /// Composes the cell's current style, merges the table's automatic style into it, and stores
      /// the interned result back in the cell.
      /// </summary>
      internal void MergeTableAutomatedStyleOnResize(
        int row,
        int column,
        ref StyleData styleData)
      {
        StyleData bases = StyleData.Empty;
        this._styleStorage.GetCompositeInfo(this._workbook._styles._compositors, row, column, ref bases, true);
        this.MergeAutomatedTableStyle(ref styleData, ref bases);
        int style = this._workbook._styles._workbookStyleStorage._styleDatas.Intern(ref bases, 1L);
        this._styleStorage.SetStyle(row, column, style);
      }

      /// <summary>
      /// Composites the automatic table style into styleData and inherits the table's xf id when
      /// the cell has none. fontID1 is read before compositing, so it is the cell's own font. If
      /// either font id is int.MinValue, or both ids match, the font is left as composited.
      /// </summary>
      private void MergeAutomatedTableStyle(ref StyleData tableStyle, ref StyleData styleData)
      {
        int fontID1 = styleData._fontID;
        styleData.CompositeAutoTableStyle(ref tableStyle);
        if (styleData._xfId <= 0)
          styleData._xfId = tableStyle._xfId;
        int fontID2 = tableStyle._fontID;
        if (fontID1 == int.MinValue || fontID2 == int.MinValue || fontID1 == fontID2)
          return;
        FontStorage fonts = this._workbook._styles._workbookStyleStorage._fonts;
        Font font1 = fonts.Get(fontID1);
        Font font2 = fonts.Get(fontID2);
        FontStyle fontStyle = font2._fontStyle & (FontStyle.Bold | FontStyle.Italic);
        // With flattened styles and a bold or italic table font, the cell's bold and italic bits
        // are carried into the table font and both attributes are marked as set. For example, an
        // italic cell and a bold table give bold and italic.
        if (fontStyle != FontStyle.Regular && this._workbook._styles.IsFlattenStyles)
        {
          font2._fontStyle |= font1._fontStyle & (FontStyle.Bold | FontStyle.Italic);
          font2._attributes |= FontAttributes.Bold | FontAttributes.Italic;
        }
        font1.Composite(ref font2, false, false);
        // When the composited font equals the table font, the table's font id is reused instead of
        // interning a duplicate.
        if (font1.Equals(ref font2))
          styleData._fontID = fontID2;
        else
          styleData._fontID = fonts.Intern(font1, 0L);
      }

      /// <summary>
      /// Rewrites every cell in the range, column by column, with its base style merged with the
      /// table style. Under flattened styles, the base is the cell's manual flatten style if it has
      /// one. Otherwise it is the normal style, marked as applying borders, when that style has a
      /// border, and empty in every other case. Without flattening, the base is the full composite
      /// style of the cell.
      /// </summary>
      internal void MergeTableAutomatedStyleOnResize(
        int row,
        int column,
        int row2,
        int column2,
        ref StyleData tableStyle)
      {
        WorkbookStyleStorage styles = this._workbook._styles._workbookStyleStorage;
        StyleDataStorage styleDatas = styles._styleDatas;
        WorksheetStyleStorage styleStorage = this._styleStorage;
        bool isFlattenStyles = this._workbook._styles.IsFlattenStyles;
        for (int column1 = column; column1 <= column2; ++column1)
        {
          for (int row3 = row; row3 <= row2; ++row3)
          {
            StyleData composite;
            if (isFlattenStyles)
            {
              int flattenStyleDataId = this._styleStorage.GetManualFlattenStyleDataId(row3, column1);
              if (flattenStyleDataId != int.MinValue)
              {
                composite = styleDatas.Get(flattenStyleDataId);
              }
              else
              {
                if (styles._normalStyleData._borderID > (ushort) 0)
                {
                  composite = styles._normalStyleData;
                  composite._applyment |= StyleFormatApplyment.Border;
                }
                else
                  composite = StyleData.Empty;
              }
            }
            else
            {
              composite = StyleData.Empty;
              this._styleStorage.GetCompositeInfo(this._workbook._styles._compositors, row3, column1, ref composite, true);
            }
            this.MergeAutomatedTableStyle(ref tableStyle, ref composite);
            int style = styleDatas.Intern(ref composite, 1L);
            styleStorage.SetStyle(row3, column1, style);
          }
        }
      }

      /// <summary>
      /// For each column of a single row, merges the table style format into the cell's style
      /// through Styles and writes it with SetStyleFormat, so an empty result clears the cell.
      /// </summary>
      internal void MergeInsideHeaderTotalTableCells(
        int row,
        int column,
        int column2,
        ref StyleFormat tableStyleFormat)
      {
        Styles styles = this._workbook._styles;
        for (int column1 = column; column1 <= column2; ++column1)
        {
          StyleFormat result = styles.MergeTableStyleFormat(this, row, column1, ref tableStyleFormat);
          this.SetStyleFormat(row, column1, ref result);
        }
      }
      
      /// <summary>
      /// A single cell is delegated to the single-cell overload. For a range, a negative row or
      /// column start stands for a header-level entry and counts as 1. For example, row -1 with
      /// columns 2 to 4 gives a count of 1 by 3. An empty style clears the area, and anything else
      /// fills it with one interned id.
      /// </summary>
      public void SetStyleFormat(
        int row,
        int column,
        int row2,
        int column2,
        StyleFormat styleFormat)
      {
        if (row == row2 && column == column2)
        {
          this.SetStyleFormat(row, column, ref styleFormat);
        }
        else
        {
          int count_row = row < 0 ? 1 : row2 - row + 1;
          int count_column = column < 0 ? 1 : column2 - column + 1;
          StyleData style = this._workbook._styles._workbookStyleStorage.CreateStyleData(ref styleFormat);
          if (style._xfId == (ushort) 0 && (byte) style._applyment == (byte) 0)
          {
            this._styleStorage.Clear(row, column, count_row, count_column);
          }
          else
          {
            int style1 = this._workbook._styles._workbookStyleStorage._styleDatas.Intern(style, 0L);
            this._styleStorage.Fill(row, column, count_row, count_column, style1, true);
          }
        }
      }
      
      /// <summary>
      /// Formats an arbitrary value with the cell's display number format, ignoring the cell's
      /// stored content. An id of int.MinValue or 0 selects the culture's General formatter. A
      /// failed format gives an empty string.
      /// </summary>
      public string GetText(int row, int column, object value)
      {
        int displayNumberFormatId = this._workbook._styles.GetDisplayNumberFormatId(this, row, column);
        IFormatter formatter;
        if (displayNumberFormatId == int.MinValue || displayNumberFormatId == 0)
          formatter = Formatter.GetGeneral(this._workbookSet.Culture, this._workbookSet.LanguagePackage, this._workbookSet);
        else
          formatter = this._workbook._styles.GetFormatter(displayNumberFormatId, this._workbookSet.Culture);
        FormatResult formatResult = formatter.Format(value, this.Workbook.FormatOptions);
        return formatResult._success ? formatResult.Text : "";
      }
      
      /// <summary>
      /// Display text with conditional formatting taken into account.
      /// </summary>
      public string GetText(int row, int column) => this.GetText(row, column, true);

      /// <summary>
      /// Core text without conditional formatting.
      /// </summary>
      internal override string GetTextCore(int row, int column) => this.GetText(row, column, false);
      
      /// <summary>
      /// A data bar that hides its value, or an icon set showing only icons, yields an empty
      /// string. A number format from conditional formatting replaces the cell's formatter. Bound
      /// data is formatted by the data manager, and a column without storage returns null.
      /// </summary>
      internal string GetText(int row, int column, bool includeCF)
      {
        IFormatter formatter = null;
        if (includeCF)
        {
          FormatConditions formatConditions = this._formatConditions;
          if (formatConditions != null && formatConditions.IsAvailable(true))
          {
            CfExecutedResult cfExecutedResult = formatConditions.Execute(row, column, null);
            if (cfExecutedResult._databarResult.Rule is DatabarCfRule rule && !rule.ShowValue)
              return "";
            if (cfExecutedResult._iconSetResult.Rule is IconSetCfRule rule1 && rule1.ShowIconOnly)
              return "";
            if (!cfExecutedResult.Format._numFmt.IsEmpty())
              formatter = this._workbook._styles.GetFormatter(ref cfExecutedResult.Format._numFmt, this._workbookSet.Culture);
          }
        }
        if (formatter == null)
          formatter = this.GetCellFormatter(row, column);
        if (this._dataStorage.IsBindingData() && this._dataStorage._dataManager != null)
          return this._dataStorage._dataManager.GetText(row, column, formatter);
        return this._dataStorage[column] == null ? (string) null : this._dataStorage[column].GetText(row, formatter);
      }
    }
}
