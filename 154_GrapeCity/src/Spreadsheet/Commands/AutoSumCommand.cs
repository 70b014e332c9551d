/*
 * Builds aggregate formulas (SUM by default, or another built-in function, sometimes wrapped in
 * SUBTOTAL) for the active cell or for each selected range. It scans the cells next to each target
 * for a run of numbers and writes relative references to that run. ExecuteCoreInternal first calls
 * DoPreExecute, which runs only once per instance. DoPreExecute uses ExtendRanges, FindColumnRange
 * and FindRowRange (helped by IsSumFormula, CalculateRangeReference and ReviseEndRange) to find
 * each source range, and CreateRanges to turn it into an expression. The results go to _exprs (one
 * expression per cell, column by column) or to _splittedExprs (one formula for a selection's
 * top-left cell). Execution then either returns formula text for in-cell editing (Edit action) or
 * writes the expressions while keeping the previous ones (Select action), which Undo puts back in
 * reverse selection order.
 */
namespace GrapeCity.Spreadsheet.Commands
{
  using GrapeCity.CalcEngine;
  using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
  using System;

  /// <summary>
  /// Instances come only from Create. Because Clone hands back the same object, the arrays filled
  /// on the first execution are reused by redo and undo.
  /// </summary>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public sealed class AutoSumCommand : MultiRangeCommand
  {
    /// <summary>
    /// One expression array per selection, laid out column by column: index = columnOffset *
    /// rowCount + rowOffset over the selection as finally adjusted. A null entry leaves that cell
    /// untouched. The slot stays null when the selection got a single top-left formula instead.
    /// </summary>
    private Expression[][] _exprs;
    /// <summary>
    /// One formula per selection, meant for the selection's top-left cell; it is either written
    /// there or unparsed for the editor. Null when that selection got per-cell expressions or no
    /// formula at all.
    /// </summary>
    private Expression[] _splittedExprs;
    /// <summary>
    /// Per selection, the reference as it was before analysis moved its bounds; Undo restores these
    /// as the selection.
    /// </summary>
    private Reference[] _resultRanges;
    /// <summary>
    /// Set once analysis has produced a formula for some selection. DoPreExecute skips all analysis
    /// while it is true, so a redo reuses the stored expressions instead of scanning the sheet
    /// again.
    /// </summary>
    private bool _hasFormula;
    /// <summary>
    /// Selection to show after execution. It starts with the same references as the selections but
    /// is a separate array, so widening it by a row or column for a new total cell, or collapsing
    /// it to one cell, leaves the base selections unchanged.
    /// </summary>
    private Reference[] _newSelections;
    /// <summary>
    /// Expressions the cells held before _exprs were written, using the same per-selection
    /// indexing; arrays are created the first time a selection writes.
    /// </summary>
    private Expression[][] _oldExprs;
    /// <summary>
    /// The expression each selection's top-left cell held before a _splittedExprs formula replaced
    /// it, filled only by the Select action.
    /// </summary>
    private Expression[] _oldSplittedExprs;
    /// <summary>
    /// True after an execution that wrote formulas; any Edit outcome clears it, and Undo restores
    /// cells only while it is true.
    /// </summary>
    private bool _succeed;
    /// <summary>
    /// Set true at the start of analysis and cleared whenever the outcome must be written directly
    /// (several cells, table totals, locked cells and so on). With one selection still true, the
    /// result action becomes Edit.
    /// </summary>
    private bool _editMode;
    /// <summary>
    /// Function placed in every generated formula; GetSubTotalFunctionCode also maps it to the
    /// SUBTOTAL code when a SUBTOTAL wrapper is used.
    /// </summary>
    private BuiltinFunction _function;
    /// <summary>
    /// When false, ranges under an active filter or inside a table get the plain function rather
    /// than SUBTOTAL, except on a table's totals row, which always uses SUBTOTAL.
    /// </summary>
    private bool _shouldUseSubtotalFunction;

    /// <summary>
    /// Takes the current selections, or the active cell alone as a one-cell range when nothing is
    /// selected. The active cell is kept in Row and Column so Undo can restore it.
    /// </summary>
    public static AutoSumCommand Create(IWorksheet worksheet, BuiltinFunction function = BuiltinFunction.COMMON_FUNC_SUM, bool shouldUseSubtotalFunction = true)
    {
      // The interface must be a Worksheet; any other implementation makes this cast throw
      // InvalidCastException.
      Worksheet worksheet1 = (Worksheet) worksheet;
      int row;
      int column;
      worksheet1._view.GetActiveCell(out row, out column);
      AutoSumCommand autoSumCommand = new AutoSumCommand(worksheet1, worksheet1._view.SelectionCount == 0 ? new Reference[1]
      {
        new Reference(row, column, row, column)
      } : worksheet1._view.GetSelections(true), function, shouldUseSubtotalFunction);
      autoSumCommand.Row = row;
      autoSumCommand.Column = column;
      return autoSumCommand;
    }

    /// <summary>
    /// Sizes every per-selection array to the selection count, so all later loops can index them by
    /// the same selection position.
    /// </summary>
    private AutoSumCommand(Worksheet worksheet, Reference[] selections, BuiltinFunction function = BuiltinFunction.COMMON_FUNC_SUM, bool shouldUseSubtotalFunction = true)
      : base(worksheet, selections)
    {
      int length = selections.Length;
      this._exprs = new Expression[length][];
      this._splittedExprs = new Expression[length];
      this._resultRanges = new Reference[length];
      this._newSelections = new Reference[length];
      Array.Copy((Array) selections, (Array) this._newSelections, selections.Length);
      this._function = function;
      this._shouldUseSubtotalFunction = shouldUseSubtotalFunction;
    }

    /// <summary>
    /// Returns this instance rather than a copy, so every clone shares the computed expressions and
    /// the saved previous values.
    /// </summary>
    public override Command Clone() => (Command) this;

    /// <summary>
    /// Describes the first selection's formula after a successful execution. It finds the first
    /// non-null expression, turns its array index back into a cell, and unparses the expression
    /// relative to that cell. In any other case the base text is used.
    /// </summary>
    public override string ToString()
    {
      if (this._succeed && this.SelectionCount > 0)
      {
        Worksheet worksheet = (Worksheet) this.Worksheet;
        Reference range = this[0];
        Expression[] expressionArray = this._exprs[0];
        // When the first selection has no per-cell array, the whole _splittedExprs array is
        // scanned instead, so the first single formula of any selection is shown.
        if (expressionArray == null && this._splittedExprs != null && this._splittedExprs.Length != 0)
          expressionArray = this._splittedExprs;
        int column = range.Row;
        int row = range.Column;
        if (expressionArray != null)
        {
          int length = expressionArray.Length;
          Expression expr = (Expression) null;
          for (int index = 0; index < length; ++index)
          {
            expr = expressionArray[index];
            if ((object) expr != null)
            {
              // Converts the column-major index back into a cell. For example, with range.RowCount
              // = 3, index 4 gives column offset 1 and row offset 1.
              int num1 = index / range.RowCount;
              int num2 = index % range.RowCount;
              column = range.Column + num1;
              row = range.Row + num2;
              break;
            }
          }
          string text = "";
          if ((object) expr != null)
          {
            FormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
            // Stored expressions hold offsets relative to their target cell, so the engine must
            // enter that cell's context before Unparse and leave it afterwards. The calc engine's
            // reference style chooses A1 or R1C1 text.
            formulaEngine.EnterContext((IReferenceSource) worksheet, row, column, worksheet._workbookSet._calcEngine.ReferenceStyle == ReferenceStyle.A1);
            text = formulaEngine.Unparse(expr);
            formulaEngine.ExitContext();
          }
          // Fills the localized typing description with the formula text prefixed by "=" and the
          // first selection's address.
          return string.Format(GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Cell.Typing", (string) null), (object) ("=" + text), (object) range.ToString());
        }
      }
      return base.ToString();
    }

    public override UndoSupport UndoSupport => UndoSupport.Supported;

    /// <summary>
    /// Runs the analysis first and then handles each selection according to the action DoPreExecute
    /// chose. Edit returns text through commandResult and writes nothing; Select and other actions
    /// write the stored expressions and notify.
    /// </summary>
    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
      this.DoPreExecute(ref commandResult);
      Worksheet worksheet = (Worksheet) this.Worksheet;
      int selectionCount = this.SelectionCount;
      // Starts true for the whole run; any Edit outcome clears it, which also makes Undo skip
      // restoring cells.
      this._succeed = true;
      for (int index1 = 0; index1 < selectionCount; ++index1)
      {
        Reference reference = this[index1];
        int row1 = reference.Row;
        int column1 = reference.Column;
        int row2 = reference.Row2;
        int column2 = reference.Column2;
        Expression splittedExpr = this._splittedExprs[index1];
        Expression[] expr = this._exprs[index1];
        switch (commandResult.CommandAction)
        {
          // A single formula is unparsed relative to the selection's top-left cell and returned as
          // the cell value, with Success false, so the sheet is left unchanged here.
          case CommandActions.Edit:
            if (splittedExpr != null)
            {
              FormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
              formulaEngine.EnterContext((IReferenceSource) worksheet, reference.Row, reference.Column, worksheet._workbookSet._calcEngine.ReferenceStyle == ReferenceStyle.A1);
              commandResult._cellValue.SetValue(formulaEngine.Unparse(splittedExpr));
              formulaEngine.ExitContext();
              this._succeed = false;
              commandResult.Success = false;
              continue;
            }
            // No formula was found: the returned text is the function's name followed by "()".
            if (expr == null)
            {
              commandResult._cellValue.SetValue(BuiltInDatas.GetFunction(this._function).Name + "()");
              this._succeed = false;
              commandResult.Success = false;
              continue;
            }
            // Per-cell expressions under an Edit action fall through to the writing step below.
            break;
          case CommandActions.Select:
            // The top-left cell's previous expression is saved before the single formula is
            // written to that cell alone; the per-cell writing below is skipped.
            if (splittedExpr != null)
            {
              if (this._oldSplittedExprs == null)
                this._oldSplittedExprs = new Expression[selectionCount];
              this._oldSplittedExprs[index1] = worksheet.GetExpression(row1, column1);
              worksheet.SetExpressionInternal(row1, column1, row1, column1, ref splittedExpr, false, false, false);
              continue;
            }
            break;
        }
        // Writes each non-null expression, walking columns outer and rows inner so index2 follows
        // the same column-major order used to build expr. Each cell's old expression is saved
        // first so Undo can put it back.
        if (expr != null)
        {
          // The outer undo array is created on the first selection that writes; each selection's
          // inner array matches its expr length so positions line up.
          if (this._oldExprs == null)
          {
            this._oldExprs = new Expression[selectionCount][];
            this._oldExprs[index1] = new Expression[expr.Length];
          }
          else if (this._oldExprs[index1] == null)
            this._oldExprs[index1] = new Expression[expr.Length];
          int index2 = 0;
          for (int index3 = column1; index3 <= column2; ++index3)
          {
            for (int index4 = row1; index4 <= row2; ++index4)
            {
              Expression expression = expr[index2];
              if (expression != null)
              {
                this._oldExprs[index1][index2] = worksheet.GetExpression(index4, index3);
                worksheet.SetExpressionInternal(index4, index3, index4, index3, ref expression, false, false, false);
              }
              ++index2;
            }
          }
          // One change notification covers the whole selection, even when only some of its cells
          // received a formula.
          worksheet.NotifyDataChanged(row1, column1, row2, column2, true, GrapeCity.Spreadsheet.UI.ActionCategory.Data, false, true);
        }
      }
    }

    /// <summary>
    /// Reports the planned selections with action None; DoPreExecute sets the real action on the
    /// result passed to ExecuteCoreInternal.
    /// </summary>
    protected internal override CommandResult BeforeExecute(bool redo) => new CommandResult(true, CommandActions.None, targetWorksheet, this._newSelections);

    /// <summary>
    /// Analyses every selection once, guarded by _hasFormula. For each selection it chooses a
    /// single top-left formula or per-cell formulas, records the source, and adjusts
    /// _newSelections. A whole-sheet selection, a locked cell under protection, a pivot table, or a
    /// block with no room for totals ends the loop with break, so later selections stay unanalysed.
    /// The last step picks the Edit or Select action.
    /// </summary>
    private void DoPreExecute(ref CommandResult commandResult)
    {
      Worksheet worksheet = targetWorksheet;
      FormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
      int selectionCount = this.SelectionCount;
      if (!this._hasFormula)
      {
        this._editMode = true;
        LayoutManager layoutManager = worksheet._layoutManager;
        bool hasMergedCell = layoutManager.IsMergedCellAvailable();
        Reference[] cells = (Reference[]) null;
        bool hasProtection = worksheet._protection._enabled;
        // Used only when protection is on; it passes the Normal style's Locked flag to
        // ContainsLockedCell as the default for cells without their own setting.
        bool checkIsLocked = hasProtection && worksheet._workbook._styles.GetNormalStyleRef()._protection.Locked;
        WorksheetStyleStorage styleStorage = worksheet._styleStorage;
        for (int index = 0; index < selectionCount; ++index)
        {
          Reference range;
          Reference reference = range = this[index];
          int row1 = range.Row;
          int firstRow = row1;
          int column1 = range.Column;
          int row2 = range.Row2;
          int column2 = range.Column2;
          // A selection covering the whole sheet stops analysis for it and for every selection
          // after it.
          if (row1 == 0 && column1 == 0 && row2 == worksheet._rowCount - 1 && column2 == worksheet._columnCount - 1)
            break;
          Table table = (Table) null;
          int dataRow = -1;
          int totalRow = -1;
          // dataRow becomes the table's first data row (one below the header when headers show).
          // If the start cell is outside every table, the table just above is used only when it
          // has no totals row, so a cell right under a table can total its column.
          if (worksheet._listTables != null && worksheet._listTables.Count > 0)
          {
            table = worksheet._listTables.Find(row1, column1);
            dataRow = table == null ? -1 : (table.ShowHeaders ? table._rangeRef.Row + 1 : table._rangeRef.Row);
            if (table == null)
            {
              table = worksheet._listTables.Find(row1 - 1, column1);
              if (table != null && table.ShowTotals)
                table = (Table) null;
            }
            if (table != null)
            {
              // totalRow is the totals row, or the row just past the table when totals are hidden.
              // A start on that row or the next one sets dataRow again. Example: a table on rows
              // 3..10 with headers and totals gives dataRow 4 and totalRow 10, and a start on row
              // 11 matches totalRow + 1.
              totalRow = table.ShowTotals ? table._rangeRef.Row2 : table._rangeRef.Row2 + 1;
              if (row1 == totalRow || row1 == totalRow + 1)
                dataRow = table.ShowHeaders ? table._rangeRef.Row + 1 : table._rangeRef.Row;
            }
          }
          bool isHorizontal = false;
          bool foundSumFormula = false;
          // A multi-cell selection lying entirely inside one merged cell is treated as that cell's
          // top-left only, and the shown selection collapses to it.
          if (hasMergedCell && (row1 != row2 || column1 != column2))
          {
            layoutManager.FindMergedCell(row1, column1, row2, column2, ref cells);
            if (cells.Length == 1)
            {
              Reference merged = cells[0];
              if (merged.Row <= row1 && row2 <= merged.Row2 && merged.Column <= column1 && column2 <= merged.Column2)
              {
                row2 = row1;
                column2 = column1;
                this._newSelections[index] = new Reference(row1, column1, row2, column2);
              }
            }
          }
          GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext evaluationContext = worksheet._workbook.EvaluationContext;
          // Calculates everything from the sheet's top-left through the selection's bottom-right,
          // because the scans below classify formula cells by their cached value types.
          worksheet._dataStorage.EnsureCalculated(evaluationContext, 0, 0, row2, column2, evaluationContext._enableSpilledArray, true, true, false);
          // For a multi-cell selection, FixInvalidRange can move the start to the first numeric
          // data; the working range and _newSelections then both use the moved start.
          if ((row1 != row2 || column1 != column2) && this.FixInvalidRange(worksheet, ref row1, ref column1, ref row2, ref column2))
            range = this._newSelections[index] = new Reference(row1, column1, row2, column2);
          // Single cell, single row or single column.
          if (row1 == row2 || column1 == column2)
          {
            int refRow1;
            int refColumn1;
            int refRow2;
            int refColumn2;
            // ExtendRanges returns the source bounds and may move row1..column2 onto the cell that
            // receives the result. Both source values at -1 mean nothing to sum: the original
            // reference is kept and _hasFormula is not set for this selection.
            this.ExtendRanges(ref row1, ref column1, ref row2, ref column2, ref dataRow, ref this._editMode, totalRow, index, out refRow1, out refColumn1, out refRow2, out refColumn2, out isHorizontal, out foundSumFormula, out _, false, true);
            if (refRow1 == -1 && refColumn1 == -1)
            {
              this._resultRanges[index] = reference;
              continue;
            }
            // A locked cell under protection, or a pivot table, in the target range stops the
            // whole analysis and rules out editing.
            if ((hasProtection && styleStorage.ContainsLockedCell(row1, column1, row2, column2, checkIsLocked)) || worksheet.FindPivotTable(row1, column1, row2, column2) != null)
            {
              this._editMode = false;
              break;
            }
            // Refreshes cells with the merged ranges overlapping the source, for the IsMergedRange
            // checks below.
            if (hasMergedCell)
              layoutManager.FindMergedCell(refRow1, refColumn1, refRow2, refColumn2, ref cells);
            if (row1 == row2)
            {
              if (column1 == column2)
              {
                // tableFound marks that the table was looked up here rather than at the
                // selection's start, even when the lookup finds none; later it lets dataRow be
                // cleared instead of ruling out editing.
                bool tableFound = false;
                if (table == null)
                {
                  table = worksheet._listTables == null ? (Table) null : worksheet._listTables.Find(refRow1, refColumn1);
                  dataRow = table == null ? -1 : (table.ShowHeaders ? table._rangeRef.Row + 1 : table._rangeRef.Row);
                  totalRow = table == null || !table.ShowTotals ? -1 : table._rangeRef.Row2;
                  tableFound = true;
                }
                RangeReference tableRange;
                // A horizontal source inside the table's columns becomes a structured reference to
                // the current row, or to the totals row when the target sits on it. Columns are
                // chosen by their offset from the table's first column.
                if (isHorizontal && table != null && (tableRange = (RangeReference) table._rangeRef).Column <= refColumn1 && refColumn2 <= tableRange.Column2)
                {
                  StructuredItemSpecifiers specifiers;
                  if (firstRow == totalRow)
                    specifiers = StructuredItemSpecifiers.Totals;
                  else
                    specifiers = StructuredItemSpecifiers.ThisRow;
                  // The table counts as filtered when any filter column has an active filter
                  // index. Only then, and only when allowed, is SUBTOTAL used, with the code that
                  // has no 100 added.
                  bool isFiltered = false;
                  AutoFilter autoFilter = table.AutoFilter;
                  if (autoFilter != null)
                  {
                    AutoFilterColumn[] filterColumns = autoFilter._filterColumns;
                    for (int filterIndex = 0; filterIndex < autoFilter._filterColumnsLength; ++filterIndex)
                    {
                      if (filterColumns[filterIndex].ActiveFilterIndex != -1)
                      {
                        isFiltered = true;
                        break;
                      }
                    }
                  }
                  TableColumn[] tableColumns = table._tableColumns;
                  if (refColumn1 == refColumn2)
                  {
                    if (isFiltered && this._shouldUseSubtotalFunction)
                      this._splittedExprs[index] = (Expression) new AggregateFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction.COMMON_FUNC_SUBTOTAL), new Expression[] { (Expression) IntegerExpression.Create(this.GetSubTotalFunctionCode(this._function, true)), (Expression) new StructuredReferenceExpression((IStructuredObject) table, specifiers, (int) tableColumns[refColumn1 - tableRange.Column]._id) });
                    else
                      this._splittedExprs[index] = formulaEngine.CreateFunction(BuiltInDatas.GetFunction(this._function), new Expression[] { (Expression) new StructuredReferenceExpression((IStructuredObject) table, specifiers, (int) tableColumns[refColumn1 - tableRange.Column]._id) }, false);
                  }
                  else if (isFiltered && this._shouldUseSubtotalFunction)
                    this._splittedExprs[index] = (Expression) new AggregateFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction.COMMON_FUNC_SUBTOTAL), new Expression[] { (Expression) IntegerExpression.Create(this.GetSubTotalFunctionCode(this._function, true)), (Expression) new StructuredReferenceExpression((IStructuredObject) table, specifiers, (int) tableColumns[refColumn1 - tableRange.Column]._id, (int) tableColumns[refColumn2 - tableRange.Column]._id) });
                  else
                    this._splittedExprs[index] = formulaEngine.CreateFunction(BuiltInDatas.GetFunction(this._function), new Expression[] { (Expression) new StructuredReferenceExpression((IStructuredObject) table, specifiers, (int) tableColumns[refColumn1 - tableRange.Column]._id, (int) tableColumns[refColumn2 - tableRange.Column]._id) }, false);
                  // These branches end in continue, which skips the common _hasFormula assignment
                  // at the end of the loop, so it is set here.
                  this._resultRanges[index] = reference;
                  this._hasFormula = true;
                  continue;
                }
                if (!isHorizontal && table != null)
                {
                  TableColumn[] tableColumns = table._tableColumns;
                  tableRange = (RangeReference) table._rangeRef;
                  // A target on the totals row always gets SUBTOTAL with the code plus 100 over
                  // the table column, whatever _shouldUseSubtotalFunction says. Editing is turned
                  // off so the formula is written directly.
                  if (firstRow == totalRow)
                  {
                    this._splittedExprs[index] = (Expression) new AggregateFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction.COMMON_FUNC_SUBTOTAL), new Expression[] { (Expression) IntegerExpression.Create(this.GetSubTotalFunctionCode(this._function, false)), (Expression) new StructuredReferenceExpression((IStructuredObject) table, default(StructuredItemSpecifiers), (int) tableColumns[refColumn1 - tableRange.Column]._id) });
                    this._resultRanges[index] = reference;
                    this._hasFormula = true;
                    this._editMode = false;
                    continue;
                  }
                  // A source ending on the totals row is either the whole data-plus-totals column
                  // (when it starts at the first data row) or the totals cell alone (when the
                  // target sits just below a shown totals row).
                  if (refRow2 == totalRow)
                  {
                    if (refRow1 == dataRow)
                    {
                      this._resultRanges[index] = reference;
                      this._splittedExprs[index] = formulaEngine.CreateFunction(BuiltInDatas.GetFunction(this._function), new Expression[] { (Expression) new StructuredReferenceExpression((IStructuredObject) table, StructuredItemSpecifiers.Data | StructuredItemSpecifiers.Totals, (int) tableColumns[refColumn1 - tableRange.Column]._id) }, false);
                      this._hasFormula = true;
                      continue;
                    }
                    if (refRow1 == totalRow && table.ShowTotals && row1 == totalRow + 1)
                    {
                      this._resultRanges[index] = reference;
                      this._splittedExprs[index] = formulaEngine.CreateFunction(BuiltInDatas.GetFunction(this._function), new Expression[] { (Expression) new StructuredReferenceExpression((IStructuredObject) table, StructuredItemSpecifiers.Totals, (int) tableColumns[refColumn1 - tableRange.Column]._id) }, false);
                      this._hasFormula = true;
                      continue;
                    }
                  }
                  // Otherwise the table context is dropped. dataRow is cleared when the table was
                  // looked up here or the target is just below the totals row; in any other case
                  // editing is ruled out.
                  if (tableFound || table.ShowTotals && firstRow == totalRow + 1)
                    dataRow = -1;
                  else
                    this._editMode = false;
                }
                // A source inside a merged cell references only the merged cell's top-left.
                if (hasMergedCell && this.IsMergedRange(cells, ref refRow1, ref refColumn1, ref refRow2, ref refColumn2, true, false, false))
                {
                  this._splittedExprs[index] = this.CreateRanges(refRow1, refColumn1, refRow1, refColumn1, row1, column1, dataRow, false);
                }
                else
                {
                  // When the source ends exactly where the dynamic array at its top-left ends, the
                  // spill-anchor form of that top-left cell is used instead of a fixed range.
                  Reference dynamicArrayRange = worksheet.GetDynamicArrayRange(refRow1, refColumn1, true, false);
                  this._splittedExprs[index] = this.CreateRanges(refRow1, refColumn1, refRow2, refColumn2, row1, column1, dataRow, !dynamicArrayRange.IsEmpty() && dynamicArrayRange.Row2 == refRow2 && dynamicArrayRange.Column2 == refColumn2);
                }
              }
              else
              {
                // Several target cells in one row are written directly, so editing is off.
                // CreateRanges stores offsets relative to each target, so the expression built for
                // the first column is correct for every column and is reused. Example: targets
                // B10:D10 with source B2:B9 give C2:C9 for C10 and D2:D9 for D10.
                this._editMode = false;
                int count = column2 - column1 + 1;
                Expression[] exprs = new Expression[count];
                bool hasReference = refColumn1 != -1;
                Expression expression = (Expression) null;
                for (int column = column1; column <= column2; ++column)
                {
                  int sumRow1 = refRow1;
                  int sumColumn1 = hasReference ? refColumn1 + column - column1 : column;
                  int sumRow2 = refRow2;
                  int sumColumn2 = hasReference ? refColumn2 + column - column1 : column;
                  if ((object) expression == null)
                  {
                    if (hasMergedCell && this.IsMergedRange(cells, ref sumRow1, ref sumColumn1, ref sumRow2, ref sumColumn2, true, false, false))
                      expression = this.CreateRanges(sumRow1, sumColumn1, sumRow1, sumColumn1, row1, column, dataRow, false);
                    else
                      expression = this.CreateRanges(sumRow1, sumColumn1, sumRow2, sumColumn2, row1, column, dataRow, false);
                  }
                  exprs[column - column1] = expression;
                }
                this._exprs[index] = exprs;
              }
            }
            else
            {
              // Several target cells in one column: the source columns stay fixed while the rows
              // shift with each target, and the first expression is reused for the same reason as
              // above.
              this._editMode = false;
              int count = row2 - row1 + 1;
              Expression[] exprs = new Expression[count];
              bool hasReference = refRow1 != -1;
              Expression expression = (Expression) null;
              AutoFilter autoFilter = worksheet.GetAutoFilter(row1, column1, row2, column2, false, out _);
              bool isFiltered = false;
              if (autoFilter != null)
              {
                AutoFilterColumn[] filterColumns = autoFilter._filterColumns;
                for (int filterIndex = 0; filterIndex < autoFilter._filterColumnsLength; ++filterIndex)
                {
                  if (filterColumns[filterIndex].ActiveFilterIndex != -1)
                  {
                    isFiltered = true;
                    break;
                  }
                }
              }
              // Under an active filter, rows whose bit is set in the row-axis visibility bitmap
              // receive no formula; their slots stay null and are not written.
              IndexBitmap hiddenRows = isFiltered ? worksheet._layoutManager.GetRowAxisVisibility() : (IndexBitmap) null;
              for (int row = row1; row <= row2; ++row)
              {
                int sumRow1 = hasReference ? refRow1 + row - row1 : row;
                int sumColumn1 = refColumn1;
                int sumRow2 = hasReference ? refRow2 + row - row1 : row;
                int sumColumn2 = refColumn2;
                if ((object) expression == null)
                {
                  if (hasMergedCell && this.IsMergedRange(cells, ref sumRow1, ref sumColumn1, ref sumRow2, ref sumColumn2, true, false, false))
                    expression = this.CreateRanges(sumRow1, sumColumn1, sumRow1, sumColumn1, row, column1, dataRow, false);
                  else
                    expression = this.CreateRanges(sumRow1, sumColumn1, sumRow2, sumColumn2, row, column1, dataRow, false);
                }
                if (!isFiltered || !hiddenRows.Get(row))
                  exprs[row - row1] = expression;
              }
              this._exprs[index] = exprs;
            }
            // The recorded result is the original reference, while the working range takes the
            // bounds ExtendRanges may have moved or collapsed.
            this._resultRanges[index] = reference;
            range.Row = row1;
            range.Column = column1;
            range.Row2 = row2;
            range.Column2 = column2;
            this[index] = range;
          }
          else
          {
            // A block spanning several rows and several columns.
            if (row1 == 0 && row2 == worksheet._rowCount - 1 && column1 == 0 && column2 == worksheet._columnCount - 1)
            {
              this._newSelections[index] = new Reference(row1, column1, row1, column1);
              break;
            }
            Expression[] exprs = (Expression[]) null;
            bool hasResult = false;
            bool lastColumnEmpty = false;
            bool lastRowEmpty = false;
            bool? allSumFound = new bool?();
            bool? allCovered = new bool?();
            // Totals are placed only outside a table's data area or at or above its first data
            // row. Otherwise both edge flags stay false and the fill path further down is used.
            if (dataRow == -1 || row1 <= dataRow)
            {
              bool hasText;
              // IsEmptyRow tests the block's last column and IsEmptyColumn its last row. "Empty"
              // allows blanks, text, empty text and SUM or SUBTOTAL formulas. If an empty edge
              // holds text, the block grows by one column or row, when the sheet has room, so
              // totals go into a fresh edge.
              lastColumnEmpty = this.IsEmptyRow(worksheet, column2, row1, row2, out hasText);
              if (lastColumnEmpty & hasText && column2 < worksheet.ColumnCount - 1)
                ++column2;
              lastRowEmpty = this.IsEmptyColumn(worksheet, row2, column1, column2, out hasText);
              if (lastRowEmpty & hasText && row2 < worksheet.RowCount - 1)
                ++row2;
              // Neither edge is free and the block already reaches the last sheet row, so there is
              // no room for a totals row; the selection collapses to its top-left and analysis
              // stops.
              if (!lastRowEmpty && !lastColumnEmpty && row2 == worksheet.RowCount - 1)
              {
                this._newSelections[index] = new Reference(row1, column1, row1, column1);
                break;
              }
              int rowCount = row2 - row1 + 1;
              int columnCount = column2 - column1 + 1;
              bool hasColumnSums = false;
              // Column totals are built unless the last column is the free edge while the last row
              // is not, in which case only row totals follow.
              if (!lastColumnEmpty || lastRowEmpty)
              {
                int maxRow2 = row2;
                int minRow1 = row2;
                // maxEnd is the last row a column total may include: one above row2 when row2
                // itself is the free totals row.
                int maxEnd = lastRowEmpty ? row2 - 1 : row2;
                bool[] found = new bool[columnCount];
                Tuple<int, int>[] sumRanges = new Tuple<int, int>[columnCount];
                // useFirstRow is passed to ExtendRanges as checkMerged. Once the first column
                // yields a source and the last row is not free, later columns skip the merged-cell
                // test.
                bool useFirstRow = true;
                for (int column = column1, lastColumn = column2 - (lastColumnEmpty ? 1 : 0); column <= lastColumn; ++column)
                {
                  int scanRow1 = row1;
                  int scanRow2 = Math.Max(maxRow2, row2);
                  int scanColumn1;
                  int scanColumn2;
                  scanColumn1 = scanColumn2 = column;
                  int sumRow1;
                  int sumColumn1;
                  int sumRow2;
                  bool isCovered;
                  // With isPartOfSelection true, ExtendRanges scans this column inside the block
                  // and moves scanRow1 and scanRow2 onto the row that should receive the total.
                  this.ExtendRanges(ref scanRow1, ref scanColumn1, ref scanRow2, ref scanColumn2, ref dataRow, ref this._editMode, totalRow, index, out sumRow1, out sumColumn1, out sumRow2, out _, out isHorizontal, out foundSumFormula, out isCovered, true, useFirstRow);
                  if (sumRow1 == -1 && sumColumn1 == -1)
                  {
                    // Columns without a source record, in the nullable flags, whether each already
                    // had a sum formula and whether each was already covered; the flags stay null
                    // when every column found a source.
                    if (!allSumFound.HasValue)
                      allSumFound = new bool?(foundSumFormula);
                    else
                      allSumFound = foundSumFormula ? allSumFound : new bool?(false);
                    if (!allCovered.HasValue)
                      allCovered = new bool?(isCovered);
                    else
                      allCovered = isCovered ? allCovered : new bool?(false);
                  }
                  else
                  {
                    // minRow1 becomes the shared start for columns without their own sum formula,
                    // and maxRow2 tracks the lowest total row so that all column totals land on
                    // one row.
                    if (minRow1 > sumRow1)
                      minRow1 = sumRow1;
                    if (scanRow2 > maxRow2)
                      maxRow2 = scanRow2;
                    if (sumRow2 > maxEnd)
                      sumRow2 = maxEnd;
                    if (column == column1 && !lastRowEmpty)
                      useFirstRow = false;
                    hasColumnSums = true;
                    found[column - column1] = true;
                    // A column with a sum formula keeps that formula's rows. Otherwise -1 marks
                    // "use minRow1 later" and the end is maxEnd.
                    sumRanges[column - column1] = new Tuple<int, int>(foundSumFormula ? sumRow1 : -1, foundSumFormula ? sumRow2 : maxEnd);
                    hasResult = true;
                  }
                }
                // The totals row becomes the block's last row, and exprs is sized for the grown
                // block.
                row2 = maxRow2;
                rowCount = row2 - row1 + 1;
                exprs = new Expression[rowCount * columnCount];
                // Only the totals row is checked for locked cells; a hit, or a pivot table
                // anywhere in the block, stops analysis with editing off.
                if ((hasProtection && styleStorage.ContainsLockedCell(row2, column1, row2, column2, checkIsLocked)) || worksheet.FindPivotTable(row1, column1, row2, column2) != null)
                {
                  this._editMode = false;
                  break;
                }
                for (int column = column1, lastColumn = column2 - (lastColumnEmpty ? 1 : 0); column <= lastColumn; ++column)
                {
                  if (found[column - column1])
                  {
                    // Slot of this column's last row in column-major order. Example: rowCount 5
                    // and the third column (offset 2) give 5 * 3 - 1 = 14, which is offset 2 * 5 +
                    // 4.
                    int position = rowCount * (column - column1 + 1) - 1;
                    Tuple<int, int> sumRange = sumRanges[column - column1];
                    int startRow = sumRange.Item1 == -1 ? minRow1 : sumRange.Item1;
                    int endRow = sumRange.Item2;
                    // When the source sits inside a single-column merged range in this column,
                    // only its start cell is referenced.
                    if (hasMergedCell && this.IsMergedRange(cells, ref startRow, ref column, ref endRow, ref column, false, true, false))
                      exprs[position] = this.CreateRanges(startRow, column, startRow, column, row2, column, dataRow, false);
                    else
                      exprs[position] = this.CreateRanges(startRow, column, endRow, column, row2, column, dataRow, false);
                  }
                }
              }
              else
              {
                exprs = new Expression[rowCount * columnCount];
              }
              if (lastColumnEmpty)
              {
                bool[] found = new bool[rowCount];
                Tuple<int, int>[] sumRanges = new Tuple<int, int>[rowCount];
                // minColumn1 and maxEnd start just left of the totals column; minColumn1 moves
                // left as rows report earlier sources.
                int minColumn1 = column2 - 1;
                int maxEnd = column2 - 1;
                for (int row = row1; row <= row2; ++row)
                {
                  int scanRow1;
                  int scanRow2;
                  scanRow1 = scanRow2 = row;
                  int scanColumn1 = column1;
                  int scanColumn2 = column2;
                  int sumRow1;
                  int sumColumn1;
                  int sumColumn2;
                  this.ExtendRanges(ref scanRow1, ref scanColumn1, ref scanRow2, ref scanColumn2, ref dataRow, ref this._editMode, totalRow, index, out sumRow1, out sumColumn1, out _, out sumColumn2, out isHorizontal, out foundSumFormula, out _, true, true);
                  if (sumRow1 == -1 && sumColumn1 == -1)
                  {
                    // The totals row itself has no source, but column totals exist, so it gets a
                    // grand total across that row from minColumn1 to the column before the totals
                    // column.
                    if (row == row2 & hasColumnSums)
                    {
                      found[row - row1] = true;
                      sumRanges[row - row1] = new Tuple<int, int>(minColumn1, maxEnd);
                    }
                  }
                  else
                  {
                    if (minColumn1 > sumColumn1)
                      minColumn1 = sumColumn1;
                    found[row - row1] = true;
                    // Same scheme as the column totals: a sum formula keeps its columns, otherwise
                    // -1 means "use minColumn1".
                    sumRanges[row - row1] = new Tuple<int, int>(foundSumFormula ? sumColumn1 : -1, foundSumFormula ? sumColumn2 : maxEnd);
                    hasResult = true;
                  }
                }
                // Only the totals column is checked for locked cells before anything is stored.
                if ((hasProtection && styleStorage.ContainsLockedCell(row1, column2, row2, column2, checkIsLocked)) || worksheet.FindPivotTable(row1, column1, row2, column2) != null)
                {
                  this._editMode = false;
                  break;
                }
                for (int row = row1; row <= row2; ++row)
                {
                  if (found[row - row1])
                  {
                    // Slot of this row in the last column. Example: columnCount 4, rowCount 5 and
                    // row offset 2 give 3 * 5 + 2 = 17.
                    int position = (columnCount - 1) * rowCount + row - row1;
                    Tuple<int, int> sumRange = sumRanges[row - row1];
                    int startColumn = sumRange.Item1 == -1 ? minColumn1 : sumRange.Item1;
                    int endColumn = sumRange.Item2;
                    if (hasMergedCell && this.IsMergedRange(cells, ref row, ref startColumn, ref row, ref endColumn, false, false, true))
                      exprs[position] = this.CreateRanges(row, startColumn, row, startColumn, row, column2, dataRow, false);
                    else
                      exprs[position] = this.CreateRanges(row, startColumn, row, endColumn, row, column2, dataRow, false);
                  }
                }
              }
            }
            // When any total was produced, the per-cell array is stored. If neither edge was free,
            // the totals went below the block, so the shown selection grows by one row.
            if (hasResult)
            {
              this._editMode = false;
              this._exprs[index] = exprs;
              if (!lastColumnEmpty && !lastRowEmpty)
                this._newSelections[index] = new Reference(range.Row, range.Column, range.Row2 + 1, range.Column2);
              this._resultRanges[index] = reference;
            }
            else
            {
              int refRow1;
              int refColumn1;
              int refRow2;
              int refColumn2;
              // When not every column scan reported its total as already covered, the block's
              // top-left is retried as a single cell.
              if (!allCovered.HasValue || !allCovered.Value)
              {
                this.ExtendRanges(ref row1, ref column1, ref row1, ref column1, ref dataRow, ref this._editMode, totalRow, index, out refRow1, out refColumn1, out refRow2, out refColumn2, out isHorizontal, out foundSumFormula, out _, false, true);
              }
              else
              {
                refRow1 = refColumn1 = refRow2 = refColumn2 = -1;
              }
              // Unlike the totals paths, this check covers the whole block.
              if ((hasProtection && styleStorage.ContainsLockedCell(row1, column1, row2, column2, checkIsLocked)) || worksheet.FindPivotTable(row1, column1, row2, column2) != null)
              {
                this._editMode = false;
                break;
              }
              bool fillCells;
              if (refRow1 == -1 && refColumn1 == -1)
              {
                // No source and no table: when the column-total scan ran and every column already
                // held a sum formula, the shown selection grows to include that totals row. No
                // formula is stored.
                if (dataRow == -1)
                {
                  if (!lastColumnEmpty || lastRowEmpty)
                  {
                    if (allSumFound.HasValue && allSumFound.Value)
                    {
                      Reference selection = this._newSelections[index];
                      this._newSelections[index] = new Reference(selection.Row, selection.Column, selection.Row2 + 1, selection.Column2);
                    }
                  }
                  this._resultRanges[index] = reference;
                  continue;
                }
                // No source, but a table data row is known: the cells are filled from the table's
                // data rows.
                fillCells = true;
              }
              else
                fillCells = !((dataRow == -1 || row1 <= dataRow) | isHorizontal);
              if (fillCells)
              {
                // Each cell gets the function over a window that starts at dataRow and ends just
                // above the block, both shifted by the cell's row offset. Example: dataRow 3 and
                // row1 8 give rows 3..7 for row 8 and rows 4..8 for row 9.
                int position = 0;
                int startRow = dataRow;
                int endRow = row1 - 1;
                int rowCount = row2 - row1 + 1;
                int columnCount = column2 - column1 + 1;
                exprs = new Expression[rowCount * columnCount];
                for (int row = row1; row <= row2; ++row)
                {
                  for (int column = column1; column <= column2; ++column)
                    exprs[position++] = this.CreateRanges(startRow + row - row1, column, endRow + row - row1, column, row, column, dataRow, false);
                }
                this._exprs[index] = exprs;
                this._editMode = false;
              }
              else
              {
                // Otherwise one formula for the block's top-left cell, built from the source
                // ExtendRanges found.
                this._splittedExprs[index] = this.CreateRanges(refRow1, refColumn1, refRow2, refColumn2, row1, column1, dataRow, false);
              }
              this._resultRanges[index] = reference;
            }
            range.Row = row1;
            range.Column = column1;
            range.Row2 = row2;
            range.Column2 = column2;
            this[index] = range;
          }
          // Reached only by paths that did not continue or break; it marks that a formula exists
          // and makes later runs skip the analysis.
          this._hasFormula = true;
        }
      }
      // Success reflects whether any formula exists, so a redo reports the same outcome without
      // analysing again.
      commandResult.Success = this._hasFormula;
      // Editing is offered only for exactly one selection that was never ruled out; the active
      // cell moves to the top-left of its adjusted selection. All other outcomes select
      // _newSelections.
      if (selectionCount == 1 && this._editMode)
      {
        commandResult.CommandAction = CommandActions.Edit;
        if (this._newSelections != null && this._newSelections.Length != 0)
        {
          commandResult.ActiveCell = new GrapeCity.Spreadsheet.CellReference(this._newSelections[0].Row, this._newSelections[0].Column);
        }
      }
      else
      {
        commandResult.CommandAction = CommandActions.Select;
        if (this._newSelections == null || this._newSelections.Length == 0)
          return;
        commandResult.SetSelection(targetWorksheet, this._newSelections);
      }
    }

    /// <summary>
    /// Returns the SUBTOTAL code for the function: MAX 5, MIN 4, AVERAGE 2, COUNT 1, and 9 for
    /// every other function. 100 is added when hiddenByFilter is false; for example, MIN with false
    /// gives 104.
    /// </summary>
    private int GetSubTotalFunctionCode(BuiltinFunction function, bool hiddenByFilter)
    {
      int functionCode = 9;
      switch (function)
      {
        case BuiltinFunction.COMMON_FUNC_MAX:
          functionCode = 5;
          break;
        case BuiltinFunction.COMMON_FUNC_MIN:
          functionCode = 4;
          break;
        case BuiltinFunction.COMMON_FUNC_AVERAGE:
          functionCode = 2;
          break;
        case BuiltinFunction.COMMON_FUNC_COUNT:
          functionCode = 1;
          break;
      }
      if (!hiddenByFilter)
        functionCode += 100;
      return functionCode;
    }

    /// <summary>
    /// Moves the start of a multi-cell selection forward to the first column holding numeric data
    /// and the smallest row of such data. Returns whether either bound moved.
    /// </summary>
    private bool FixInvalidRange(Worksheet worksheet, ref int refRow1, ref int refColumn1, ref int refRow2, ref int refColumn2)
    {
      // For a selection that is one row or one column, a blank met in a column before any text or
      // number ends the method with no change.
      bool isLine = refRow1 == refRow2 || refColumn1 == refColumn2;
      ColumnDataJumper columnDataJumper = new ColumnDataJumper();
      ColumnData columnData = (ColumnData) null;
      bool? isText = new bool?();
      int firstRow = -1;
      int firstColumn = -1;
      for (int column = refColumn1; column <= refColumn2; ++column)
      {
        // isText is reset for each column: null means nothing has been seen yet in that column.
        isText = new bool?();
        columnData = columnDataJumper.Init((WorksheetBase) worksheet, column, column, refRow1, refRow2, false, true);
        if (columnData != null)
        {
          while (columnDataJumper.MoveNextBlock())
          {
            switch (columnDataJumper.DataType)
            {
              case ColumnData.DataType.Empty:
                if (!isText.HasValue & isLine)
                  return false;
                continue;
              case ColumnData.DataType.TimeSpan:
              case ColumnData.DataType.DateTime:
              case ColumnData.DataType.Char:
              case ColumnData.DataType.String:
                if (!isText.HasValue)
                  isText = new bool?(true);
                continue;
              // Formula blocks are walked row by row using cached value types. Text, date and
              // time-span results count as text, empty text counts as blank, and anything else is
              // numeric data. It is recorded, and the rest of that block is skipped.
              case ColumnData.DataType.Formula:
                FormulaData[] values = columnData._formulaDataHeap.Values;
                columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
                int end = columnDataJumper.ArrayIndex + columnDataJumper.Length;
                for (int arrayIndex = columnDataJumper.ArrayIndex, row = columnDataJumper.RowIndex; arrayIndex < end && row <= refRow2; ++arrayIndex, ++row)
                {
                  FormulaData.ValueType valueType = values[arrayIndex]._valueType;
                  if (valueType == FormulaData.ValueType.Text || valueType == FormulaData.ValueType.Date || valueType == FormulaData.ValueType.TimeSpan)
                  {
                    if (!isText.HasValue)
                      isText = new bool?(true);
                  }
                  else if (valueType == FormulaData.ValueType.EmptyText)
                  {
                    if (!isText.HasValue & isLine)
                      return false;
                  }
                  else
                  {
                    isText = new bool?(false);
                    if (firstColumn == -1)
                      firstColumn = column;
                    if (firstRow == -1 || firstRow > row)
                      firstRow = row;
                    break;
                  }
                }
                continue;
              // Every other block type counts as numeric data. firstRow keeps the smallest block
              // start across columns and firstColumn the first column with such data.
              default:
                isText = new bool?(false);
                if (firstColumn == -1)
                  firstColumn = column;
                if (firstRow == -1 || firstRow > columnDataJumper.RowIndex)
                  firstRow = columnDataJumper.RowIndex;
                continue;
            }
          }
        }
        else if (!isText.HasValue & isLine)
          return false;
      }
      // Bounds only move forward, and changed accumulates both tests. Example: B2:D6 where column
      // B holds only text and the numbers in C and D start at row 3 or later becomes C3:D6.
      bool changed = false;
      if (changed |= firstRow > refRow1)
        refRow1 = firstRow;
      if (changed |= firstColumn > refColumn1)
        refColumn1 = firstColumn;
      return changed;
    }

    /// <summary>
    /// Returns true when a merged range contains the given range under the chosen mode. colChanged
    /// needs a one-column merge in refColumn1 spanning the rows, isRow a one-row merge on refRow1
    /// spanning the columns, and neither flag full containment. With rowChanged, an overlapping
    /// merge widens the bounds in place and later merges are tested against the widened bounds, so
    /// callers can get enlarged bounds even when false is returned.
    /// </summary>
    private bool IsMergedRange(
      Reference[] rangeRefs,
      ref int refRow1,
      ref int refColumn1,
      ref int refRow2,
      ref int refColumn2,
      bool rowChanged = true,
      bool colChanged = false,
      bool isRow = false)
    {
      int length = rangeRefs.Length;
      for (int index = 0; index < length; ++index)
      {
        Reference rangeRef = rangeRefs[index];
        if (colChanged && rangeRef.Column == refColumn1 && rangeRef.Column2 == refColumn1 && rangeRef.Row <= refRow1 && refRow2 <= rangeRef.Row2)
          return true;
        if (isRow && rangeRef.Row == refRow1 && rangeRef.Row2 == refRow1 && rangeRef.Column <= refColumn1 && refColumn2 <= rangeRef.Column2)
          return true;
        if (!colChanged && !isRow && rangeRef.Row <= refRow1 && refRow2 <= rangeRef.Row2 && rangeRef.Column <= refColumn1 && refColumn2 <= rangeRef.Column2)
          return true;
        if (rowChanged && rangeRef.Row <= refRow2 && rangeRef.Row2 >= refRow1 && rangeRef.Column <= refColumn2 && rangeRef.Column2 >= refColumn1)
        {
          if (refRow1 > rangeRef.Row)
            refRow1 = rangeRef.Row;
          if (refColumn1 > rangeRef.Column)
            refColumn1 = rangeRef.Column;
          if (refRow2 < rangeRef.Row2)
            refRow2 = rangeRef.Row2;
          if (refColumn2 < rangeRef.Column2)
            refColumn2 = rangeRef.Column2;
        }
      }
      return false;
    }

    /// <summary>
    /// Tests the cells of column refColumn from refRowStart to refRowEnd. Returns true when every
    /// cell is blank, a character or string, a formula with text or empty-text result, or a SUM or
    /// SUBTOTAL formula. Any other content returns false at once. hasText reports strings,
    /// characters and text formula results; a column with no data returns true.
    /// </summary>
    private bool IsEmptyRow(Worksheet worksheet, int refColumn, int refRowStart, int refRowEnd, out bool hasText)
    {
      hasText = false;
      ColumnDataJumper columnDataJumper = new ColumnDataJumper();
      ColumnData columnData = columnDataJumper.Init((WorksheetBase) worksheet, refColumn, refColumn, refRowStart, refRowEnd, false, true);
      if (columnData != null)
      {
        while (columnDataJumper.MoveNextBlock())
        {
          switch (columnDataJumper.DataType)
          {
            case ColumnData.DataType.Empty:
              continue;
            case ColumnData.DataType.Char:
            case ColumnData.DataType.String:
              hasText = true;
              continue;
            case ColumnData.DataType.Formula:
              FormulaData[] values = columnData._formulaDataHeap.Values;
              ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
              columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
              int end = columnDataJumper.ArrayIndex + columnDataJumper.Length;
              // Blocks may run past refRowEnd, so the walk stops at the requested end.
              for (int arrayIndex = columnDataJumper.ArrayIndex, row = columnDataJumper.RowIndex; arrayIndex < end && row <= refRowEnd; ++arrayIndex, ++row)
              {
                FormulaData.ValueType valueType = values[arrayIndex]._valueType;
                if (valueType == FormulaData.ValueType.Text)
                  hasText = true;
                else if (valueType != FormulaData.ValueType.EmptyText && !this.IsSumFormula(expressionRanges[values[arrayIndex]._exprRangeIndex].Expression, out _, out _, out _))
                  return false;
              }
              continue;
            default:
              return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Same test along row refRow for each column from refColumnStart to refColumnEnd, reading the
    /// data entry that holds that row. An entry whose BottomRow does not lie past refRow means the
    /// cell holds no data.
    /// </summary>
    private bool IsEmptyColumn(Worksheet worksheet, int refRow, int refColumnStart, int refColumnEnd, out bool hasText)
    {
      hasText = false;
      GrapeCity.CalcEngine.PrimitiveValue value = GrapeCity.CalcEngine.PrimitiveValue.EMPTY;
      GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context = worksheet._workbook.EvaluationContext;
      WorksheetDataStorage dataStorage = worksheet._dataStorage;
      for (int column = refColumnStart; column <= refColumnEnd; ++column)
      {
        ColumnData columnData = dataStorage[column];
        if (columnData != null)
        {
          ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(refRow)];
          if (dataEntry.BottomRow > refRow)
          {
            if (dataEntry.DataType == ColumnData.DataType.Formula)
            {
              FormulaData[] values = columnData._formulaDataHeap.Values;
              ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
              // The formula slot for refRow is the entry's first slot plus the row's offset inside
              // the entry.
              int arrayIndex = dataEntry.ArrayIndex + (refRow - dataEntry.RowIndex);
              columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
              switch (values[arrayIndex]._valueType)
              {
                case FormulaData.ValueType.EmptyText:
                  continue;
                case FormulaData.ValueType.Text:
                  hasText = true;
                  continue;
                default:
                  if (this.IsSumFormula(expressionRanges[values[arrayIndex]._exprRangeIndex].Expression, out _, out _, out _))
                    continue;
                  return false;
              }
            }
            // Non-formula cells are read through the evaluation context: empty values are skipped,
            // text sets hasText, and any other value type returns false.
            dataEntry.GetValue(context, columnData, refRow, value, false);
            GrapeCity.CalcEngine.ValueType valueType = value._valueType;
            if (valueType != GrapeCity.CalcEngine.ValueType.Empty)
            {
              if (valueType == GrapeCity.CalcEngine.ValueType.Text)
                hasText = true;
              else
                return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Restores previous cell expressions in reverse selection order, but only when the last
    /// execution wrote formulas. A single formula is undone with the saved top-left expression set
    /// over the selection's range; per-cell formulas are undone only at positions whose new
    /// expression was non-null, in the same column-major order. It always returns success,
    /// selecting _resultRanges and restoring the active cell saved by Create.
    /// </summary>
    public override CommandResult Undo(bool fireEvent = true)
    {
      if (this._succeed)
      {
        Worksheet worksheet = (Worksheet) this.Worksheet;
        int selectionCount = this.SelectionCount;
        for (int index = selectionCount - 1; index >= 0; --index)
        {
          Reference reference = this[index];
          int row1 = reference.Row;
          int column1 = reference.Column;
          int row2 = reference.Row2;
          int column2 = reference.Column2;
          Expression splittedExpr = this._splittedExprs[index];
          Expression[] expr = this._exprs[index];
          if ((object) splittedExpr != null)
          {
            Expression oldExpr = this._oldSplittedExprs[index];
            worksheet.SetExpressionInternal(reference.Row, reference.Column, reference.Row2, reference.Column2, ref oldExpr, false, false, false);
          }
          else
          {
            if (expr == null)
              continue;
            int position = 0;
            for (int column = column1; column <= column2; ++column)
            {
              for (int row = row1; row <= row2; ++row)
              {
                if ((object) expr[position] != null)
                {
                  Expression oldExpr = this._oldExprs[index][position];
                  worksheet.SetExpressionInternal(row, column, row, column, ref oldExpr, false, false, false);
                }
                ++position;
              }
            }
          }
          worksheet.NotifyDataChanged(row1, column1, row2, column2, true, GrapeCity.Spreadsheet.UI.ActionCategory.Data, false, true);
        }
      }
      CommandResult commandResult = CommandResult.Succeed;
      commandResult.SetSelection((Worksheet) this.Worksheet, this._resultRanges);
      commandResult.ActiveCell = new GrapeCity.Spreadsheet.CellReference(this.Row, this.Column);
      commandResult.CommandAction |= CommandActions.SelectScroll;
      return commandResult;
    }

    /// <summary>
    /// Nothing to capture here: previous expressions are saved while formulas are written in
    /// ExecuteCoreInternal.
    /// </summary>
    protected internal override void SaveUndoStateCore()
    {
    }

    /// <summary>
    /// Drops the computed arrays once; the saved previous expressions and _newSelections are not
    /// cleared here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!this.IsDisposed)
      {
        this._exprs = null;
        this._splittedExprs = null;
        this._resultRanges = null;
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Finds the source range for a target given by row1..column2. Results go to
    /// refRow1..refColumn2, or all -1 when there is no source. It may also move the target bounds,
    /// clear dataRow, rule out editing, or widen _newSelections[selectionIndex]. A single cell
    /// compares the column above with the row to its left. A row or column of cells scans along
    /// itself (isPartOfSelection means the range is one strip inside a larger block) and, if that
    /// fails, retries from its first cell.
    /// </summary>
    private void ExtendRanges(
      ref int row1,
      ref int column1,
      ref int row2,
      ref int column2,
      ref int dataRow,
      ref bool editMode,
      int totalRow,
      int selectionIndex,
      out int refRow1,
      out int refColumn1,
      out int refRow2,
      out int refColumn2,
      out bool isHorizontal,
      out bool foundSumFormula,
      out bool isCovered,
      bool isPartOfSelection = false,
      bool checkMerged = true)
    {
      Worksheet worksheet = (Worksheet) this.Worksheet;
      GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context = worksheet._workbook.EvaluationContext;
      int verticalStart = -1;
      int verticalEnd = -1;
      int lastRow;
      int horizontalStart = -1;
      int horizontalEnd = -1;
      isHorizontal = false;
      foundSumFormula = false;
      int lastColumn;
      bool isAdjacent = false;
      isCovered = false;
      bool? numberFirst;
      bool? textOnly;
      if (row1 == row2)
      {
        if (column1 == column2)
        {
          int searchStart;
          bool rowHasSum;
          if (row2 != 0)
          {
            // Scans the cell's column from row 0 to the row just above, which is skipped on row 0.
            // Inside a table below the first data row with nothing found, it uses dataRow through
            // the row above, unless the cell is past the totals row.
            this.FindColumnRange(worksheet, column1, 0, row2 - 1, true, false, checkMerged, dataRow, totalRow, out verticalStart, out verticalEnd, out lastRow, out isAdjacent, out foundSumFormula, out numberFirst, out textOnly, out _, out isCovered);
            if (verticalStart == -1 && dataRow != -1 && row1 > dataRow)
            {
              if (totalRow == -1 || row2 <= totalRow)
              {
                verticalStart = dataRow;
                verticalEnd = row1 - 1;
              }
            }
          }
          // When the column gave plain numbers, the row search covers only the cell immediately to
          // the left; otherwise it starts at column 0.
          if (verticalStart != -1 && !foundSumFormula)
            searchStart = Math.Max(0, column1 - 1);
          else
            searchStart = 0;
          rowHasSum = false;
          // The row is not searched on a table's totals row. Elsewhere it is searched only when
          // the column's numbers do not reach the cell directly above, or the column ended in a
          // sum formula.
          if (totalRow == -1 || totalRow != row1)
          {
            if (!isAdjacent | foundSumFormula)
              this.FindRowRange(worksheet, context, row1, searchStart, column2 - 1, true, false, checkMerged, dataRow, totalRow, out horizontalStart, out horizontalEnd, out lastColumn, out rowHasSum, out numberFirst, out textOnly, out _, out isCovered);
          }
          if (horizontalStart != -1)
          {
            // The row wins when there is no column source, or when both sides have the same sum
            // status and the row is closer. Example: E5 with numbers in E2:E3, E4 blank and D5
            // numeric. The column is not adjacent, so D5 is checked, and 1 column versus 3 rows
            // favours the row. The row also wins when only the column held a sum formula.
            if (verticalStart == -1 || (rowHasSum == foundSumFormula && ((!rowHasSum || rowHasSum && !isAdjacent) && column1 - horizontalStart < row1 - verticalStart)) || (!rowHasSum & foundSumFormula))
            {
              // After a narrowed search, the row is rescanned from column 0 to extend the source
              // further left; this call also overwrites foundSumFormula.
              if (column1 > 1 && searchStart > 0)
              {
                int start;
                this.FindRowRange(worksheet, context, row1, 0, searchStart, true, false, checkMerged, dataRow, totalRow, out start, out _, out lastColumn, out foundSumFormula, out numberFirst, out textOnly, out _, out isCovered);
                if (start != -1)
                  horizontalStart = start;
              }
              refColumn1 = horizontalStart;
              refColumn2 = horizontalEnd;
              refRow1 = refRow2 = row1;
              // Horizontal sums do not use table data rows, so dataRow is cleared for the caller.
              dataRow = -1;
              isHorizontal = true;
              return;
            }
          }
          if (verticalStart != -1)
          {
            refRow1 = verticalStart;
            refRow2 = verticalEnd;
            refColumn1 = refColumn2 = column1;
            return;
          }
        }
        else
        {
          // Several cells in one row: the row itself is scanned, treating its last cell as the
          // target.
          bool isBoundary;
          if (!this.FindRowRange(worksheet, context, row1, column1, column2, false, true, checkMerged, dataRow, totalRow, out horizontalStart, out horizontalEnd, out lastColumn, out foundSumFormula, out numberFirst, out textOnly, out isBoundary, out isCovered))
          {
            // Inside a block, or when an existing formula already totals the row, the branch adds
            // nothing. A covered row outside a block rules out editing and, when its data ends
            // past the strip, widens the shown selection by one column.
            if (isPartOfSelection | isCovered)
            {
              if (isCovered)
              {
                editMode = false;
                if (!isPartOfSelection && lastColumn != column2)
                {
                  Reference selection = this._newSelections[selectionIndex];
                  this._newSelections[selectionIndex] = new Reference(selection.Row, selection.Column, selection.Row2, selection.Column2 + 1);
                }
              }
            }
            else
            {
              // At the sheet edge, or with only text, the strip is cut to its first cell. In every
              // case the first cell is retried as a single cell, and its result is returned.
              if (isBoundary || textOnly.HasValue && textOnly.Value)
                column2 = column1;
              this.ExtendRanges(ref row1, ref column1, ref row1, ref column1, ref dataRow, ref editMode, totalRow, selectionIndex, out refRow1, out refColumn1, out refRow2, out refColumn2, out isHorizontal, out foundSumFormula, out isCovered, false, true);
              return;
            }
          }
          else
          {
            // A strip below a table's first data row sums the column from dataRow to the row
            // above, starting at the strip's first cell.
            if (dataRow != -1 && row1 > dataRow)
            {
              refRow1 = dataRow;
              refRow2 = row1 - 1;
              refColumn1 = refColumn2 = column1;
              return;
            }
            // A text-only scan whose source begins at the strip's last cell is rejected here and
            // ends with no source.
            if (!textOnly.HasValue || !textOnly.Value || isPartOfSelection || horizontalStart != column2)
            {
              // When the scan met numbers before anything else and found no sum formula, the
              // source starts at the strip's first cell.
              if (numberFirst.HasValue && numberFirst.Value && !isPartOfSelection && !foundSumFormula)
                horizontalStart = column1;
              refColumn1 = horizontalStart;
              refColumn2 = horizontalEnd;
              refRow1 = refRow2 = row1;
              // The target is the cell after the data (lastColumn); when that lies past the strip,
              // the shown selection grows by one column to include it.
              if (lastColumn != column2)
              {
                Reference selection = this._newSelections[selectionIndex];
                this._newSelections[selectionIndex] = new Reference(selection.Row, selection.Column, selection.Row2, selection.Column2 + 1);
              }
              column1 = column2 = lastColumn;
              editMode = false;
              return;
            }
          }
        }
      }
      else
      {
        // Vertical counterpart for cells in one column, also used per column by the block
        // analysis. A success also clears dataRow.
        bool isBoundary;
        if (!this.FindColumnRange(worksheet, column1, row1, row2, false, true, checkMerged, dataRow, totalRow, out verticalStart, out verticalEnd, out lastRow, out isAdjacent, out foundSumFormula, out numberFirst, out textOnly, out isBoundary, out isCovered))
        {
          if (isPartOfSelection | isCovered)
          {
            if (isCovered)
            {
              editMode = false;
              if (!isPartOfSelection && lastRow != row2)
              {
                Reference selection = this._newSelections[selectionIndex];
                this._newSelections[selectionIndex] = new Reference(selection.Row, selection.Column, selection.Row2 + 1, selection.Column2);
              }
            }
          }
          else
          {
            if (isBoundary || textOnly.HasValue && textOnly.Value)
              row2 = row1;
            this.ExtendRanges(ref row1, ref column1, ref row1, ref column1, ref dataRow, ref editMode, totalRow, selectionIndex, out refRow1, out refColumn1, out refRow2, out refColumn2, out isHorizontal, out foundSumFormula, out isCovered, false, true);
            return;
          }
        }
        else
        {
          if (dataRow != -1 && row1 > dataRow)
          {
            refRow1 = dataRow;
            refRow2 = row1 - 1;
            refColumn1 = refColumn2 = column1;
            return;
          }
          if (!textOnly.HasValue || !textOnly.Value || isPartOfSelection || verticalStart != row2)
          {
            if (numberFirst.HasValue && numberFirst.Value && !isPartOfSelection && !foundSumFormula)
              verticalStart = row1;
            refRow1 = verticalStart;
            refRow2 = verticalEnd;
            refColumn1 = refColumn2 = column1;
            if (lastRow != row2)
            {
              Reference selection = this._newSelections[selectionIndex];
              this._newSelections[selectionIndex] = new Reference(selection.Row, selection.Column, selection.Row2 + 1, selection.Column2);
            }
            row1 = row2 = lastRow;
            dataRow = -1;
            editMode = false;
            return;
          }
        }
      }
      // No source: the target collapses to its first cell and every result is -1.
      column2 = column1;
      row2 = row1;
      refRow1 = refRow2 = refColumn1 = refColumn2 = -1;
    }

    /// <summary>
    /// Scans one column from rowStart to rowEnd for the numbers to total. It returns the run in
    /// resultStart..resultEnd, lastRow (the row for the total when isSelection is set), and flags
    /// describing what was met. fromActiveCell makes logical, error, date and similar values
    /// discard the run found so far. A trailing SUM or SUBTOTAL formula can replace the run with
    /// its own range or mark the total as already present (isCovered). Returns false when there is
    /// no usable run.
    /// </summary>
    private bool FindColumnRange(
      Worksheet worksheet,
      int column,
      int rowStart,
      int rowEnd,
      bool fromActiveCell,
      bool isSelection,
      bool checkMerged,
      int dataRow,
      int totalRow,
      out int resultStart,
      out int resultEnd,
      out int lastRow,
      out bool isAdjacent,
      out bool foundSumFormula,
      out bool? numberFirst,
      out bool? textOnly,
      out bool isBoundary,
      out bool isCovered)
    {
      isCovered = false;
      isBoundary = false;
      textOnly = new bool?();
      numberFirst = new bool?();
      foundSumFormula = false;
      isAdjacent = false;
      resultStart = lastRow = -1;
      // With isSelection the last row is the target, so the source ends one row above it.
      resultEnd = isSelection ? rowEnd - 1 : rowEnd;
      bool isArray = false;
      bool hasMergedArgument;
      bool noReferenceArguments = false;
      // If merged cells together span the whole scanned segment, there is nothing separate to sum.
      if (checkMerged)
      {
        LayoutManager layoutManager = worksheet._layoutManager;
        if (layoutManager.IsMergedCellAvailable())
        {
          Reference[] cells = (Reference[]) null;
          if (layoutManager.FindMergedCell(rowStart, column, rowEnd, column, ref cells))
          {
            Reference merged = cells[0];
            for (int index = 1, length = cells.Length; index < length; ++index)
              merged.Union(ref cells[index]);
            if (merged.Row <= rowStart && rowEnd <= merged.Row2 && merged.Column <= column && column <= merged.Column2)
              return false;
          }
        }
      }
      ColumnDataJumper columnDataJumper = new ColumnDataJumper();
      ColumnData columnData = columnDataJumper.Init((WorksheetBase) worksheet, column, column, rowStart, rowEnd, false, true);
      bool coveredToEnd = false;
      if (columnData != null)
      {
        bool afterGap = false;
        Expression sumExpr = (Expression) null;
        int sumRow = -1;
        bool isCircular = false;
        RangeReference sumRange;
        bool useSumRow = true;
        while (columnDataJumper.MoveNextBlock())
        {
          switch (columnDataJumper.DataType)
          {
            case ColumnData.DataType.Formula:
              FormulaData[] values = columnData._formulaDataHeap.Values;
              ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
              columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
              int end = columnDataJumper.ArrayIndex + columnDataJumper.Length;
              for (int arrayIndex = columnDataJumper.ArrayIndex, row = columnDataJumper.RowIndex; arrayIndex < end && row <= rowEnd; ++arrayIndex, ++row)
              {
                bool isNumber = false;
                bool isOther = false;
                // isCircular keeps the flag of the latest formula row examined, and that value is
                // later passed to CalculateRangeReference.
                isCircular = (values[arrayIndex]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0;
                FormulaData.ValueType valueType = values[arrayIndex]._valueType;
                switch (valueType)
                {
                  case FormulaData.ValueType.Zero:
                  case FormulaData.ValueType.Number:
                    isNumber = true;
                    break;
                  case FormulaData.ValueType.Logical:
                  case FormulaData.ValueType.Error:
                  case FormulaData.ValueType.Text:
                  case FormulaData.ValueType.Date:
                  case FormulaData.ValueType.TimeSpan:
                  case FormulaData.ValueType.Object:
                  case FormulaData.ValueType.SpilledArrayError:
                    isOther = true;
                    break;
                  // A calculated spilled array is classed by its first value. An uncalculated one
                  // is neither number nor other, so it is handled like a number without a restart.
                  case FormulaData.ValueType.SpilledArray:
                    if ((values[arrayIndex]._flags & FormulaData.FormulaDataFlags.Calculated) != 0)
                    {
                      global::CellRange arrayReference = values[arrayIndex].ArrayReference;
                      switch (arrayReference.FirstValue._valueType)
                      {
                        case GrapeCity.CalcEngine.ValueType.Empty:
                        case GrapeCity.CalcEngine.ValueType.Number:
                          isNumber = true;
                          break;
                        case GrapeCity.CalcEngine.ValueType.Logical:
                        case GrapeCity.CalcEngine.ValueType.Error:
                        case GrapeCity.CalcEngine.ValueType.Text:
                        case GrapeCity.CalcEngine.ValueType.Date:
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        case GrapeCity.CalcEngine.ValueType.Object:
                          isOther = true;
                          break;
                      }
                    }
                    break;
                }
                if (isOther)
                {
                  // From the active cell, any non-number other than text discards the run and any
                  // pending sum, so only numbers after it count.
                  if (fromActiveCell && valueType != FormulaData.ValueType.Text)
                  {
                    resultStart = -1;
                    sumExpr = (Expression) null;
                    sumRow = -1;
                  }
                  lastRow = columnDataJumper.RowIndex2;
                  // Text, date, time-span and other values make the scan text-first and text-only,
                  // unless something earlier set these flags. A logical or error value clears
                  // textOnly and, in a selection, can start the run.
                  if (valueType != FormulaData.ValueType.Logical && valueType != FormulaData.ValueType.Error)
                  {
                    if (!numberFirst.HasValue)
                      numberFirst = new bool?(false);
                    if (!textOnly.HasValue)
                      textOnly = new bool?(true);
                    continue;
                  }
                  textOnly = new bool?(false);
                  if (isSelection && resultStart == -1)
                    resultStart = row;
                  continue;
                }
                // A number on the last scanned row means the run touches the target directly
                // (isAdjacent).
                if (isNumber && row == rowEnd)
                  isAdjacent = true;
                if (!numberFirst.HasValue)
                  numberFirst = new bool?(true);
                Expression expression = expressionRanges[values[arrayIndex]._exprRangeIndex].Expression;
                if (!this.IsSumFormula(expression, out isArray, out hasMergedArgument, out noReferenceArguments))
                {
                  if (isNumber)
                  {
                    // Plain numeric formulas start the run, or restart it after a gap when not
                    // scanning a selection.
                    if (resultStart == -1 || afterGap && !isSelection)
                      resultStart = row;
                  }
                  afterGap = !isNumber;
                }
                else
                {
                  if (isNumber)
                  {
                    // A numeric sum formula starts the run like a number; after a gap it restarts
                    // the run only when it has reference arguments.
                    if (resultStart == -1 || !noReferenceArguments & afterGap && !isSelection)
                    {
                      resultStart = row;
                      afterGap = false;
                    }
                  }
                  // Sum formulas without merged-cell arguments become the pending sum; for an
                  // array formula its inner expression is kept, and a later sum replaces an
                  // earlier one.
                  if (!hasMergedArgument)
                  {
                    sumExpr = isArray ? expression.GetExpression(0) : expression;
                    sumRow = row;
                  }
                }
              }
              lastRow = columnDataJumper.RowIndex2;
              break;
            case ColumnData.DataType.Object:
            case ColumnData.DataType.Boolean:
            case ColumnData.DataType.Error:
            case ColumnData.DataType.TimeSpan:
            case ColumnData.DataType.DateTime:
            case ColumnData.DataType.Char:
            case ColumnData.DataType.String:
              // Constant non-numbers follow the same rules as the formula results above, and also
              // open a gap.
              if (fromActiveCell && columnDataJumper.DataType != ColumnData.DataType.String && columnDataJumper.DataType != ColumnData.DataType.Char)
              {
                resultStart = -1;
                sumExpr = (Expression) null;
                sumRow = -1;
              }
              lastRow = columnDataJumper.RowIndex2;
              afterGap = true;
              if (columnDataJumper.DataType != ColumnData.DataType.Error && columnDataJumper.DataType != ColumnData.DataType.Boolean)
              {
                if (!numberFirst.HasValue)
                  numberFirst = new bool?(false);
                if (!textOnly.HasValue)
                  textOnly = new bool?(true);
              }
              else
              {
                textOnly = new bool?(false);
                if (isSelection && resultStart == -1)
                  resultStart = columnDataJumper.RowIndex;
              }
              break;
            // A blank block opens a gap and, if nothing came first, makes the scan number-first.
            case ColumnData.DataType.Empty:
              if (!numberFirst.HasValue)
                numberFirst = new bool?(true);
              afterGap = true;
              break;
            // Any other block type is numeric data. It starts or restarts the run and drops a
            // pending sum that came before it.
            default:
              if (resultStart == -1 || afterGap && !isSelection)
              {
                resultStart = columnDataJumper.RowIndex;
                if (sumRow != -1)
                  numberFirst = new bool?(false);
                sumExpr = (Expression) null;
                sumRow = -1;
              }
              else if (sumRow != -1)
              {
                if (!noReferenceArguments)
                {
                  resultStart = columnDataJumper.RowIndex;
                  sumRange = this.CalculateRangeReference(sumExpr, sumRow, column, isCircular, out useSumRow, out noReferenceArguments);
                  if (sumRange.Row2 < columnDataJumper.RowIndex)
                    numberFirst = new bool?(false);
                }
                sumExpr = (Expression) null;
                sumRow = -1;
              }
              // Numbers reaching the last scanned row are adjacent to the target; otherwise the
              // scan is no longer text-only.
              if (columnDataJumper.RowIndex2 == rowEnd)
                isAdjacent = true;
              else
                textOnly = new bool?(false);
              afterGap = false;
              lastRow = columnDataJumper.RowIndex2;
              if (!numberFirst.HasValue)
                numberFirst = new bool?(true);
              break;
          }
        }
        // A sum still pending after the scan decides how its range relates to the run.
        if (sumRow != -1)
        {
          sumRange = this.CalculateRangeReference(sumExpr, sumRow, column, isCircular, out _, out noReferenceArguments);
          if (isSelection && sumRow == rowEnd)
          {
            // A sum in the selection's last row whose range stops one row short is treated as
            // reaching that row. Example: B2:B10 selected with B10 summing rows 2..9 gives 2..10.
            // It then counts as covered when it starts where the run starts.
            if (sumRange.Row2 == rowEnd - 1)
              sumRange._bottomRight._row = rowEnd;
            coveredToEnd = true;
            if (!noReferenceArguments && sumRange.Row == resultStart && sumRange.Row2 == rowEnd && sumRange.Column <= column && sumRange.Column2 >= column)
            {
              isCovered = true;
              return false;
            }
            // An array sum formula in the last row also counts as covered.
            if (isArray)
            {
              isCovered = true;
              return false;
            }
            // Outside tables, a sum whose range starts at the last row marks a boundary.
            if (!noReferenceArguments && dataRow == -1 && totalRow == -1 && sumRange.Row == rowEnd)
            {
              isBoundary = true;
              return false;
            }
          }
          if (!noReferenceArguments)
          {
            // Skipped when the sum's range is a single row of several columns that starts at or
            // below the sum's row.
            if (sumRange.RowCount != 1 || sumRange.ColumnCount <= 1 || sumRange.Row < sumRow)
            {
              // When the sum's range reaches back to the run's start, the sum replaces the run. In
              // a selection whose last row holds it, everything above that row is used. Otherwise
              // the source becomes the sum cell alone (useSumRow), or starts at the sum's row.
              if (sumRange.Row <= resultStart)
              {
                if (isSelection && sumRow == rowEnd)
                {
                  resultStart = rowStart;
                  resultEnd = rowEnd - 1;
                }
                else if (useSumRow)
                {
                  resultStart = sumRow;
                  resultEnd = sumRow;
                }
                else
                  resultStart = sumRow;
              }
            }
          }
          if (!noReferenceArguments)
            foundSumFormula = true;
        }
      }
      if (resultStart == -1)
        return false;
      // ReviseEndRange moves the start past date-formatted cells, and a run made only of such
      // cells is dropped.
      this.ReviseEndRange(worksheet, ref resultStart, ref column, rowEnd, column, true, !isSelection);
      if (resultStart == -1)
        return false;
      if (isSelection)
      {
        // When the data stops before the selection's last row, or a sum already ends there, the
        // last row receives the total.
        if (lastRow < rowEnd | coveredToEnd)
        {
          lastRow = rowEnd;
        }
        else
        {
          // The data fills the last row, so the rows below are searched for the first blank, or
          // the first sum formula, to place the total.
          int lastIndex = worksheet.RowCount - 1;
          lastRow = lastIndex;
          columnData = columnDataJumper.Init((WorksheetBase) worksheet, column, column, rowEnd + 1, lastIndex, false, true);
          if (columnData == null)
          {
            lastRow = rowEnd + 1;
          }
          else
          {
            while (columnDataJumper.MoveNextBlock())
            {
              bool stop = false;
              switch (columnDataJumper.DataType)
              {
                case ColumnData.DataType.Empty:
                  stop = true;
                  lastRow = columnDataJumper.RowIndex;
                  break;
                case ColumnData.DataType.Formula:
                  FormulaData[] values = columnData._formulaDataHeap.Values;
                  ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
                  columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
                  int end = columnDataJumper.ArrayIndex + columnDataJumper.Length;
                  for (int arrayIndex = columnDataJumper.ArrayIndex, row = columnDataJumper.RowIndex; arrayIndex < end && row <= lastIndex; ++arrayIndex, ++row)
                  {
                    Expression expression;
                    if (this.IsSumFormula(expression = expressionRanges[values[arrayIndex]._exprRangeIndex].Expression, out isArray, out hasMergedArgument, out noReferenceArguments))
                    {
                      lastRow = row;
                      stop = true;
                      RangeReference rangeReference = this.CalculateRangeReference(expression, row, column, (values[arrayIndex]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0, out _, out noReferenceArguments);
                      // A sum formula below that covers the run through rowEnd means the total
                      // exists already, as does an array sum; both return false with isCovered.
                      if (rangeReference.Row <= resultStart && rangeReference.Row2 >= rowEnd && rangeReference.Column <= column && rangeReference.Column2 >= column)
                      {
                        foundSumFormula = true;
                        isCovered = true;
                        return false;
                      }
                      if (!isArray)
                        break;
                      isCovered = true;
                      return false;
                    }
                  }
                  break;
              }
              if (stop)
              {
                // When the search stops, the source extends at least to the selection's last row,
                // since that row is now data rather than target.
                if (resultEnd < rowEnd)
                  resultEnd = rowEnd;
                break;
              }
            }
          }
          // Reaching the last sheet row leaves no room for a total, so there is no result and
          // isBoundary is set.
          if (lastRow >= lastIndex)
          {
            resultStart = lastRow = -1;
            isBoundary = true;
          }
        }
      }
      return resultStart != -1;
    }

    /// <summary>
    /// Horizontal counterpart of FindColumnRange for one row from columnStart to columnEnd. It
    /// reads each column's data entry for the row instead of walking blocks, and reports lastColumn
    /// for the total. It has no adjacency output: a number before the last column clears textOnly
    /// instead.
    /// </summary>
    private bool FindRowRange(
      Worksheet worksheet,
      GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context,
      int row,
      int columnStart,
      int columnEnd,
      bool fromActiveCell,
      bool isSelection,
      bool checkMerged,
      int dataRow,
      int totalRow,
      out int resultStart,
      out int resultEnd,
      out int lastColumn,
      out bool foundSumFormula,
      out bool? numberFirst,
      out bool? textOnly,
      out bool isBoundary,
      out bool isCovered)
    {
      isCovered = false;
      isBoundary = false;
      textOnly = new bool?();
      numberFirst = new bool?();
      foundSumFormula = false;
      resultStart = lastColumn = -1;
      resultEnd = isSelection ? columnEnd - 1 : columnEnd;
      Expression sumExpr = (Expression) null;
      int sumColumn = -1;
      GrapeCity.CalcEngine.PrimitiveValue value = GrapeCity.CalcEngine.PrimitiveValue.EMPTY;
      WorksheetDataStorage dataStorage = worksheet._dataStorage;
      bool afterGap = false;
      bool coveredToEnd = false;
      bool isArray = false;
      bool hasMergedArgument = false;
      bool noReferenceArguments = false;
      bool useSumColumn;
      RangeReference sumRange;
      bool isCircular;
      if (checkMerged)
      {
        LayoutManager layoutManager = worksheet._layoutManager;
        if (layoutManager.IsMergedCellAvailable())
        {
          Reference[] cells = (Reference[]) null;
          if (layoutManager.FindMergedCell(row, columnStart, row, columnEnd, ref cells))
          {
            Reference merged = cells[0];
            for (int index = 1, length = cells.Length; index < length; ++index)
              merged.Union(ref cells[index]);
            if (merged.Row <= row && row <= merged.Row2 && merged.Column <= columnStart && columnEnd <= merged.Column2)
              return false;
          }
        }
      }
      useSumColumn = true;
      isCircular = false;
      for (int column = columnStart; column <= columnEnd; ++column)
      {
        ColumnData columnData = dataStorage[column];
        if (columnData != null)
        {
          ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(row)];
          // A data entry whose BottomRow is not past the row means this cell is empty, which opens
          // a gap.
          if (dataEntry.BottomRow <= row)
          {
            afterGap = true;
          }
          else if (dataEntry.DataType == ColumnData.DataType.Formula)
          {
            FormulaData[] values = columnData._formulaDataHeap.Values;
            ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
            int arrayIndex = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
            columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
            bool isNumber = false;
            bool isOther = false;
            isCircular = (values[arrayIndex]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0;
            FormulaData.ValueType valueType = values[arrayIndex]._valueType;
            switch (valueType)
            {
              case FormulaData.ValueType.Zero:
              case FormulaData.ValueType.Number:
                isNumber = true;
                break;
              case FormulaData.ValueType.Logical:
              case FormulaData.ValueType.Error:
              case FormulaData.ValueType.Text:
              case FormulaData.ValueType.Date:
              case FormulaData.ValueType.TimeSpan:
              case FormulaData.ValueType.Object:
              case FormulaData.ValueType.SpilledArrayError:
                isOther = true;
                break;
              case FormulaData.ValueType.SpilledArray:
                if ((values[arrayIndex]._flags & FormulaData.FormulaDataFlags.Calculated) != 0)
                {
                  global::CellRange arrayReference = values[arrayIndex].ArrayReference;
                  switch (arrayReference.FirstValue._valueType)
                  {
                    case GrapeCity.CalcEngine.ValueType.Empty:
                    case GrapeCity.CalcEngine.ValueType.Number:
                      isNumber = true;
                      break;
                    case GrapeCity.CalcEngine.ValueType.Logical:
                    case GrapeCity.CalcEngine.ValueType.Error:
                    case GrapeCity.CalcEngine.ValueType.Text:
                    case GrapeCity.CalcEngine.ValueType.Date:
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    case GrapeCity.CalcEngine.ValueType.Object:
                      isOther = true;
                      break;
                  }
                }
                break;
            }
            if (isOther)
            {
              if (fromActiveCell && valueType != FormulaData.ValueType.Text)
              {
                resultStart = -1;
                sumExpr = (Expression) null;
                sumColumn = -1;
              }
              lastColumn = column;
              if (valueType != FormulaData.ValueType.Logical && valueType != FormulaData.ValueType.Error)
              {
                if (!numberFirst.HasValue)
                  numberFirst = new bool?(false);
                if (!textOnly.HasValue)
                  textOnly = new bool?(true);
                continue;
              }
              textOnly = new bool?(false);
              if (isSelection && resultStart == -1)
                resultStart = column;
              continue;
            }
            if (!numberFirst.HasValue)
              numberFirst = new bool?(true);
            Expression expression = expressionRanges[values[arrayIndex]._exprRangeIndex].Expression;
            if (!this.IsSumFormula(expression, out isArray, out hasMergedArgument, out noReferenceArguments))
            {
              if (isNumber)
              {
                if (resultStart == -1 || afterGap && !isSelection)
                  resultStart = column;
              }
              afterGap = !isNumber;
            }
            else
            {
              if (isNumber)
              {
                if (resultStart == -1 || !noReferenceArguments & afterGap && !isSelection)
                {
                  resultStart = column;
                  afterGap = false;
                }
              }
              if (!hasMergedArgument)
              {
                sumExpr = isArray ? expression.GetExpression(0) : expression;
                sumColumn = column;
              }
            }
            lastColumn = column;
          }
          else
          {
            dataEntry.GetValue(context, columnData, row, value, false);
            GrapeCity.CalcEngine.ValueType valueType = value._valueType;
            if (valueType == GrapeCity.CalcEngine.ValueType.Empty)
            {
              afterGap = true;
              if (!numberFirst.HasValue)
                numberFirst = new bool?(true);
              continue;
            }
            if (valueType == GrapeCity.CalcEngine.ValueType.Number)
            {
              if (resultStart == -1 || afterGap && !isSelection)
              {
                resultStart = column;
                if (sumColumn != -1)
                  numberFirst = new bool?(false);
                sumExpr = (Expression) null;
                sumColumn = -1;
              }
              else if (sumColumn != -1)
              {
                if (!noReferenceArguments)
                {
                  resultStart = column;
                  sumRange = this.CalculateRangeReference(sumExpr, row, sumColumn, isCircular, out useSumColumn, out noReferenceArguments);
                  if (sumRange.Column2 < column)
                    numberFirst = new bool?(false);
                }
                sumExpr = (Expression) null;
                sumColumn = -1;
              }
              afterGap = false;
              lastColumn = column;
              // Only a number in the last column keeps textOnly untouched; numbers elsewhere clear
              // it.
              if (column != columnEnd)
                textOnly = new bool?(false);
              if (!numberFirst.HasValue)
                numberFirst = new bool?(true);
              continue;
            }
            if (fromActiveCell && valueType != GrapeCity.CalcEngine.ValueType.Text)
            {
              resultStart = -1;
              sumExpr = (Expression) null;
              sumColumn = -1;
            }
            lastColumn = column;
            afterGap = true;
            if (valueType != GrapeCity.CalcEngine.ValueType.Error && valueType != GrapeCity.CalcEngine.ValueType.Logical)
            {
              if (!textOnly.HasValue)
                textOnly = new bool?(true);
              if (!numberFirst.HasValue)
                numberFirst = new bool?(false);
            }
            else
            {
              textOnly = new bool?(false);
              if (isSelection && resultStart == -1)
                resultStart = column;
            }
          }
        }
        else
        {
          // A column with no data opens a gap; on the first column it also makes the scan
          // number-first.
          afterGap = true;
          if (column == columnStart)
            numberFirst = new bool?(true);
        }
      }
      if (sumColumn != -1)
      {
        sumRange = this.CalculateRangeReference(sumExpr, row, sumColumn, isCircular, out _, out noReferenceArguments);
        if (isSelection && sumColumn == columnEnd)
        {
          if (sumRange.Column2 == columnEnd - 1)
            sumRange._bottomRight._column = columnEnd;
          coveredToEnd = true;
          if (!noReferenceArguments && sumRange.Row <= row && sumRange.Row2 >= row && sumRange.Column == resultStart && sumRange.Column2 == columnEnd)
          {
            isCovered = true;
            return false;
          }
          if (isArray)
          {
            isCovered = true;
            return false;
          }
          if (!noReferenceArguments && dataRow == -1 && totalRow == -1 && sumRange.Column == columnEnd)
          {
            isBoundary = true;
            return false;
          }
        }
        if (!noReferenceArguments)
        {
          if (sumRange.ColumnCount != 1 || sumRange.RowCount <= 1 || sumRange.Column < sumColumn)
          {
            if (sumRange.Column <= resultStart)
            {
              if (isSelection && sumColumn == columnEnd)
              {
                resultStart = columnStart;
                resultEnd = columnEnd - 1;
              }
              else if (useSumColumn)
              {
                resultStart = sumColumn;
                resultEnd = sumColumn;
              }
              else
                resultStart = sumColumn;
            }
          }
        }
        if (!noReferenceArguments)
          foundSumFormula = true;
      }
      if (resultStart == -1)
        return false;
      // resultEnd can fall below the start (for example when the run begins at the last column),
      // so it is raised to the start before trimming.
      if (resultEnd < resultStart)
        resultEnd = resultStart;
      this.ReviseEndRange(worksheet, ref row, ref resultStart, row, resultEnd, false, !isSelection);
      if (resultStart == -1)
        return false;
      if (isSelection)
      {
        if (lastColumn < columnEnd | coveredToEnd)
        {
          lastColumn = columnEnd;
        }
        else
        {
          int lastIndex = worksheet.ColumnCount - 1;
          // Searches right from the column after the data for the first empty cell or sum formula
          // to place the total. A cell outside its column's data entry ends the search without
          // stretching resultEnd.
          lastColumn = lastColumn + 1;
          while (lastColumn <= lastIndex)
          {
            bool stop = false;
            ColumnData columnData = dataStorage[lastColumn];
            if (columnData != null)
            {
              ColumnData.DataEntry dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(row)];
              if (dataEntry.BottomRow <= row)
                break;
              if (dataEntry.DataType == ColumnData.DataType.Formula)
              {
                FormulaData[] values = columnData._formulaDataHeap.Values;
                ExpressionRange[] expressionRanges = worksheet._workbookSet._calcEngine._expressionRanges;
                int arrayIndex = dataEntry.ArrayIndex + (row - dataEntry.RowIndex);
                columnData._worksheet._workbookSet._calcEngine.StartGettingFormulaValues(true, true, false);
                isCircular = (values[arrayIndex]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0;
                Expression expression;
                if (this.IsSumFormula(expression = expressionRanges[values[arrayIndex]._exprRangeIndex].Expression, out isArray, out hasMergedArgument, out noReferenceArguments))
                {
                  stop = true;
                  if (resultEnd < columnEnd)
                    resultEnd = columnEnd;
                  RangeReference rangeReference = this.CalculateRangeReference(expression, row, lastColumn, isCircular, out _, out noReferenceArguments);
                  if (rangeReference.Row <= row && rangeReference.Row2 >= row && rangeReference.Column <= resultStart && rangeReference.Column2 >= columnEnd)
                  {
                    foundSumFormula = true;
                    isCovered = true;
                    return false;
                  }
                  if (!isArray)
                    break;
                  isCovered = true;
                  return false;
                }
              }
              else
              {
                dataEntry.GetValue(context, columnData, row, value, false);
                if (value._valueType == GrapeCity.CalcEngine.ValueType.Empty)
                  stop = true;
              }
            }
            else
              stop = true;
            if (stop)
            {
              if (resultEnd < columnEnd)
                resultEnd = columnEnd;
              break;
            }
            lastColumn = lastColumn + 1;
          }
          // Reaching the last sheet column leaves no room for a total, so there is no result and
          // isBoundary is set.
          if (lastColumn >= lastIndex)
          {
            resultStart = lastColumn = -1;
            isBoundary = true;
          }
        }
      }
      return resultStart != -1;
    }

    /// <summary>
    /// Returns the union of cells referenced by the direct arguments of expr, with relative
    /// references resolved against the formula's own cell (row, column). Nested expressions are
    /// searched recursively. A referenced cell holding a SUM or SUBTOTAL formula adds that
    /// formula's range too, unless the reference points at the formula's own cell or isCircular is
    /// set. shouldCheckAutoFilter is cleared when references do not line up by the comparisons
    /// below. hideMerge is set by calculated non-reference arguments of functions other than
    /// SUBTOTAL; callers read it as their noReferenceArguments.
    /// </summary>
    private RangeReference CalculateRangeReference(
      Expression expr,
      int row,
      int column,
      bool isCircular,
      out bool shouldCheckAutoFilter,
      out bool hideMerge)
    {
      hideMerge = false;
      shouldCheckAutoFilter = true;
      RangeReference rangeReference = RangeReference.EmptyInternal;
      int expressionCount = expr.ExpressionCount;
      for (int index1 = 0; index1 < expressionCount; ++index1)
      {
        Expression expression = expr.GetExpression(index1);
        if (expression.ContainsReference())
        {
          int num1;
          int num2;
          switch (expression._exprType)
          {
            case ExpressionTypes.CellReference:
              CellReferenceExpression referenceExpression1 = (CellReferenceExpression) expression;
              GrapeCity.Spreadsheet.CellReference constantValue1 = (GrapeCity.Spreadsheet.CellReference) ((ConstantExpression<GrapeCity.CalcEngine.CellReference>) referenceExpression1).ConstantValue;
              if (((Expression) referenceExpression1).ContainsRelativeReference())
                constantValue1.Offset(row, column);
              if (rangeReference.IsEmpty())
              {
                rangeReference = new RangeReference((GrapeCity.CalcEngine.CellReference) constantValue1, (GrapeCity.CalcEngine.CellReference) constantValue1);
              }
              else
              {
                // Cleared unless the new cell lies on the union's first row right beside its
                // column edges, or in its first column right beside its row edges.
                if (shouldCheckAutoFilter && (rangeReference.Row != constantValue1.Row || rangeReference.Column2 != constantValue1.Column - 1 && rangeReference.Column != constantValue1.Column + 1) && (rangeReference.Column != constantValue1.Column || rangeReference.Row2 != constantValue1.Row - 1 && rangeReference.Row != constantValue1.Row + 1))
                  shouldCheckAutoFilter = false;
                rangeReference.Union(new RangeReference((GrapeCity.CalcEngine.CellReference) constantValue1, (GrapeCity.CalcEngine.CellReference) constantValue1));
              }
              num1 = constantValue1.Row;
              num2 = constantValue1.Column;
              break;
            case ExpressionTypes.RangeReference:
              RangeReferenceExpression referenceExpression2 = (RangeReferenceExpression) expression;
              RangeReference constantValue2 = ((ConstantExpression<RangeReference>) referenceExpression2).ConstantValue;
              if (((Expression) referenceExpression2).ContainsRelativeReference())
                constantValue2 = constantValue2.ToRelative(row, column);
              if (rangeReference.IsEmpty())
              {
                rangeReference = constantValue2;
              }
              else
              {
                if (shouldCheckAutoFilter && (rangeReference.Row != constantValue2.Row || rangeReference.Row2 != constantValue2.Row2 || rangeReference.Column2 < constantValue2.Column - 1 && rangeReference.Column > constantValue2.Column2 + 1) && (rangeReference.Column != constantValue2.Column || rangeReference.Column2 != constantValue2.Column2 || rangeReference.Row2 < constantValue2.Row - 1 && rangeReference.Row > constantValue2.Row2 + 1))
                  shouldCheckAutoFilter = false;
                rangeReference.Union(ref constantValue2);
              }
              num1 = constantValue2.Row;
              num2 = constantValue2.Column;
              break;
            default:
              // A nested expression's range is merged in; its out values overwrite the ones
              // gathered so far.
              RangeReference other1 = this.CalculateRangeReference(expression, row, column, isCircular, out shouldCheckAutoFilter, out hideMerge);
              if (rangeReference.IsEmpty())
              {
                rangeReference = new RangeReference(other1.Row, other1.Column, other1.Row2, other1.Column2);
                continue;
              }
              rangeReference.Union(ref other1);
              continue;
          }
          // The nested sum's range is merged in, and its outputs overwrite shouldCheckAutoFilter
          // and hideMerge.
          if (!isCircular && (num1 != row || num2 != column))
          {
            Expression expression1 = ((Worksheet) this.Worksheet).GetExpression(num1, num2);
            bool flag;
            bool hideMerge1;
            if ((object) expression1 != null && this.IsSumFormula(expression1, out flag, out hideMerge1, out hideMerge))
              rangeReference.Union(this.CalculateRangeReference(flag ? expression1.GetExpression(0) : expression1, num1, num2, isCircular, out shouldCheckAutoFilter, out hideMerge));
          }
        }
        else
        {
          // A calculated argument inside a non-SUBTOTAL function, or a table reference,
          // contributes the formula's own cell.
          if ((expression._exprFlags & ExpressionFlags.CalculationFlag) != 0 && expr._exprType == ExpressionTypes.Function && ((FunctionExpression) expr)._function._functionId != BuiltinFunction.COMMON_FUNC_SUBTOTAL)
            hideMerge = true;
          else if (expression._exprType != ExpressionTypes.TableReference)
            continue;
          if (rangeReference.IsEmpty())
          {
            rangeReference = new RangeReference(row, column, row, column);
          }
          else
          {
            RangeReference other2 = new RangeReference(row, column, row, column);
            rangeReference.Union(ref other2);
          }
        }
      }
      return rangeReference;
    }

    /// <summary>
    /// Returns true when the expression, or the inner expression of an array formula, is a SUM or
    /// SUBTOTAL call. isArray is set for array formulas spanning more than one cell.
    /// hasMergedArgument is set when any argument carries the merged-cell flag.
    /// noReferenceArguments stays true only when every argument has no reference and carries the
    /// calculation flag; it is also true for non-function expressions. The argument scan stops once
    /// both flags have been decided.
    /// </summary>
    private bool IsSumFormula(Expression fullExpr, out bool isArray, out bool hasMergedArgument, out bool noReferenceArguments)
    {
      isArray = false;
      hasMergedArgument = false;
      noReferenceArguments = true;
      Expression expr = fullExpr;
      if (expr.IsArrayFormula())
      {
        isArray = !((GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression) expr).Range.IsOneCell();
        expr = expr.GetExpression(0);
      }
      if ((object) expr != null && expr._exprType == ExpressionTypes.Function)
      {
        bool flag1 = false;
        bool flag2 = false;
        FunctionExpression functionExpression = (FunctionExpression) expr;
        int expressionCount = functionExpression.ExpressionCount;
        for (int index = 0; index < expressionCount; ++index)
        {
          fullExpr = functionExpression.GetExpression(index);
          if (!flag1 && (fullExpr._exprFlags & ExpressionFlags.MergedCell) != 0)
          {
            hasMergedArgument = true;
            flag1 = true;
            if (flag2)
              break;
          }
          if (!flag2 && (fullExpr.ContainsReference() || (fullExpr._exprFlags & ExpressionFlags.CalculationFlag) == 0))
          {
            noReferenceArguments = false;
            if (flag1)
              break;
          }
        }
        return functionExpression._function._functionId == BuiltinFunction.COMMON_FUNC_SUM || functionExpression._function._functionId == BuiltinFunction.COMMON_FUNC_SUBTOTAL;
      }
      return false;
    }

    /// <summary>
    /// Moves the start of a run past date-formatted cells, scanning from the end back toward the
    /// start in column refColumn2 (vertical) or row refRow2 (horizontal). With hasValue, the scan
    /// stops at the first date-formatted cell: rows 2..8 with row 4 formatted as a date give start
    /// 5. Without it, such cells are skipped: only row 2 formatted gives start 3. When no cell
    /// qualifies, the start becomes -1.
    /// </summary>
    private void ReviseEndRange(
      Worksheet worksheet,
      ref int refRow1,
      ref int refColumn1,
      int refRow2,
      int refColumn2,
      bool isFillRowFormula,
      bool hasValue)
    {
      if (isFillRowFormula)
      {
        int num1 = -1;
        for (int index = refRow2; index >= refRow1; --index)
        {
          IFormatter formatStyle = worksheet.GetCellFormatter(index, refColumn2);
          if (formatStyle.ContainsDateFormat() || formatStyle.ContainsDateTimeFormat())
          {
            if (!hasValue)
              continue;
            break;
          }
          num1 = index;
        }
        if (refRow1 == num1)
          return;
        if (num1 < refRow1)
          refRow1 = -1;
        else
          refRow1 = num1;
      }
      else
      {
        int num2 = -1;
        for (int index = refColumn2; index >= refColumn1; --index)
        {
          IFormatter formatStyle = worksheet.GetCellFormatter(refRow2, index);
          if (formatStyle.ContainsDateFormat() || formatStyle.ContainsDateTimeFormat())
          {
            if (!hasValue)
              continue;
            break;
          }
          num2 = index;
        }
        if (refColumn1 == num2)
          return;
        if (num2 < refColumn1)
        {
          refColumn1 = -1;
        }
        else
        {
          refColumn1 = num2;
        }
      }
    }

    /// <summary>
    /// Builds the formula for one target cell (rowStart, columnStart) over a source range. It
    /// stores relative offsets so the expression can be reused for parallel targets, and uses the
    /// spill-anchor form when requested. Example: target row 9 with source rows 1..8 in the same
    /// column gives row offsets -8..-1 and column offset 0. SUBTOTAL is chosen for table data
    /// columns and for sources whose rows may be hidden by an active filter.
    /// </summary>
    private Expression CreateRanges(
      int refRow1,
      int refColumn1,
      int refRow2,
      int refColumn2,
      int rowStart,
      int columnStart,
      int dataRow,
      bool hasSpilledAnchorOperator = false)
    {
      Expression expression = refColumn1 == refColumn2 && refRow1 == refRow2
        ? (Expression) new CellReferenceExpression(new GrapeCity.CalcEngine.CellReference(refRow1 - rowStart, refColumn1 - columnStart, CellRelation.RowRelative | CellRelation.ColumnRelative))
        : (hasSpilledAnchorOperator
          ? (Expression) SpilledAnchorOperatorExpression.Create((Expression) new CellReferenceExpression(new GrapeCity.CalcEngine.CellReference(refRow1 - rowStart, refColumn1 - columnStart, CellRelation.RowRelative | CellRelation.ColumnRelative)))
          : (Expression) RangeReferenceExpression.Create(new RangeReference(refRow1 - rowStart, refColumn1 - columnStart, CellRelation.RowRelative | CellRelation.ColumnRelative, refRow2 - rowStart, refColumn2 - columnStart, CellRelation.RowRelative | CellRelation.ColumnRelative), (Expression) null));
      Worksheet worksheet = (Worksheet) this.Worksheet;
      FormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
      // A single-column source in a table, for a target off the first data row, uses SUBTOTAL with
      // the code plus 100 when allowed, otherwise the plain function.
      if (dataRow != -1 && rowStart != dataRow && refColumn1 == refColumn2)
      {
        if (this._shouldUseSubtotalFunction)
          return (Expression) new AggregateFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction.COMMON_FUNC_SUBTOTAL), new Expression[] { (Expression) IntegerExpression.Create(this.GetSubTotalFunctionCode(this._function, false)), expression });
        return formulaEngine.CreateFunction(BuiltInDatas.GetFunction(this._function), new Expression[] { expression }, false);
      }
      bool hidesRows = false;
      bool fromOwner = false;
      IAutoFilterOwner owner = (IAutoFilterOwner) null;
      AutoFilter autoFilter = worksheet._layoutManager._autoFilter;
      // At most two passes: first the sheet's own autofilter, then the filter of the owner found
      // for the source range. A sheet-level active filter always counts as hiding rows.
      while (true)
      {
        if (autoFilter == null)
        {
          owner = worksheet.FinAutoFilterOwner(refRow1, refColumn1, refRow2, refColumn2);
          if (owner == null || (object) owner == (object) worksheet)
            break;
          autoFilter = owner.AutoFilter;
          fromOwner = true;
        }
        if (autoFilter == null)
          break;
        bool isFiltered = false;
        AutoFilterColumn[] filterColumns = autoFilter._filterColumns;
        for (int index = 0; index < autoFilter._filterColumnsLength; ++index)
        {
          if (filterColumns[index].ActiveFilterIndex != -1)
          {
            isFiltered = true;
            break;
          }
        }
        if (isFiltered)
        {
          if (!fromOwner)
          {
            hidesRows = true;
          }
          else
          {
            Table table = owner as Table;
            // An owner's filter matters only when the target lies inside that table. It counts
            // when any source row is hidden, or when the target lies outside the source rows and
            // is itself hidden.
            if (table._rangeRef.Contains(rowStart, columnStart))
            {
              IndexBitmap hiddenRows = worksheet._layoutManager.GetRowAxisVisibility();
              if (!hiddenRows.IsEmpty(refRow1, refRow2) || (rowStart > refRow2 || rowStart < refRow1) && hiddenRows.Get(rowStart))
                hidesRows = true;
            }
          }
          break;
        }
        if (fromOwner)
          break;
        autoFilter = (AutoFilter) null;
        fromOwner = true;
      }
      // Hidden rows lead to SUBTOTAL with the code that has no 100 added, when allowed; otherwise
      // the plain function is used.
      if (hidesRows && this._shouldUseSubtotalFunction)
        return (Expression) new AggregateFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction.COMMON_FUNC_SUBTOTAL), new Expression[] { (Expression) IntegerExpression.Create(this.GetSubTotalFunctionCode(this._function, true)), expression });
      return formulaEngine.CreateFunction(BuiltInDatas.GetFunction(this._function), new Expression[] { expression }, false);
    }
  }
}
