/*
 * Turns a finished cell edit into an ordered list of commands, and picks the next active cell
 * after Enter or Tab. GetEditCommands settles the range a value or formula goes into, then pairs a
 * CellEditCommand with table commands that grow a table by rows or columns, add calculated columns
 * for formulas, or add a hyperlink. CanAutoExtendTable is the shared test for a table lying
 * directly above or left of a range; the picture overload of GetEditCommands uses it too.
 * GetNextActiveCellPosition moves over the whole sheet and hands a move inside a table to
 * GetNextActiveCellPositionInRange, which walks the selected areas and can return a command that
 * adds a table row.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.UI
{
    public static partial class UIHelper
    {
        public static Command[] GetEditCommands(
            IWorksheet worksheet, 
            int editingRow, 
            int editingColumn, 
            bool isSetMultipleCells,
            bool autoCreateCalculatedColumns, 
            bool autoExpandTable,
            CellValue cellValue, 
            bool isQuoted, 
            string formula, 
            bool isArrayFormula, 
            int numFmt,
            bool allowRichTextEdit = false,
            Direction activeCellLocation = default)
        {
            // The cast needs the concrete Worksheet; any other IWorksheet implementation throws
            // InvalidCastException here.
            var wsheet = (Worksheet)worksheet;
            // The whole selected area at the view's ActiveCellIndex is used only when several
            // cells are being set or an array formula is entered; otherwise the edit covers just
            // the editing cell.
            Reference range = wsheet.View.ActiveCellIndex >= 0 && (isSetMultipleCells || isArrayFormula) ? wsheet.View.GetSelection(wsheet.View.ActiveCellIndex) : new Reference(editingRow, editingColumn);
            // range is passed by reference, so every test and command below works on the range as
            // this call leaves it.
            wsheet.RefineAccessibleRangeReference(ref range);

            // Stays null until a formula is parsed for a calculated column, and is then reused
            // across tables.
            Expression formulaExpr = null;
            bool hasFormula = !string.IsNullOrEmpty(formula);
            bool autoHyperlink = !wsheet._workbook.CompatibleFeatures.AutoCreateHyperlink 
                             && wsheet.Allows(WorksheetLocks.InsertHyperlinks);

            // an array formula can't be entered into a range of several cells this way
            if (hasFormula && isArrayFormula && !range.IsOneCell())
                return null;

            // editing a single cell of an existing array formula edits the whole array range
            if (isArrayFormula && range.RowCount == 1 && range.ColumnCount == 1)
            {
                // range is a single cell here, so Column2 equals Column.
                var currentExpr = wsheet.GetExpression(range.Row, range.Column2);
                if (currentExpr is ArrayFormulaExpression arrayFormulaExpr)
                {
                    // From here on, every command built below uses the full range of the existing
                    // array formula.
                    range = arrayFormulaExpr.Range;
                }
            }

            CalculationEngine calcEngine = wsheet.Workbook.WorkbookSet.CalculationEngine;
            if (autoHyperlink)
            {
                // A formula never becomes a hyperlink; a plain value does only when
                // IsHyperlinkCandidate accepts it.
                autoHyperlink = !hasFormula && IsHyperlinkCandidate(cellValue);
            }
            var extendWholeColumn = true;
            // Holds the position of the cell edit inside commands, and -1 until it is added; the
            // hyperlink command is inserted just after this position.
            int cellEditIndex = -1;

            var commands = new DynamicArray<Command>(0);

            // Every table touching range; its count decides between the table branches below and
            // CanAutoExtendTable.
            var tables = wsheet.Tables.Query(range.Row, range.Column, range.Row2, range.Column2, true);
            bool boundCell = false;
            if (tables.Length > 0)
            {
                foreach (var t in tables)
                {
                    // One binding table with a bound cell available in range is enough; it
                    // disables the newline test and automatic table growth.
                    if (t.IsBinding() && t.IsBoundCellAvailable(range.Row, range.Column, range.Row2, range.Column2))
                    {
                        boundCell = true;
                        break;
                    }
                }
            }
           
            // null means no newline was found; the value is only ever set to true.
            bool? containsNewLineCell = null;

            CellEditCommand cellEditCommand;
            if (hasFormula)
            {
                // A formula edit ignores cellValue; cellEditIndex is still -1 at this point.
                cellEditCommand = new CellEditCommand(wsheet, range.Row, range.Column, range.Row2, range.Column2, formula, false, cellEditIndex, isArrayFormula, activeCellLocation);
            }
            else
            {
                if (boundCell == false)
                {
                    // Text, or rich text when allowRichTextEdit is set, that contains a line feed
                    // is flagged so the cell edit can treat it as multi-line; bound cells skip
                    // this test.
                    if ((cellValue.ValueType == ValueType.Text && cellValue.Text.LastIndexOf('\n') != -1)
                                    || (allowRichTextEdit && cellValue.ValueType == ValueType.Object && cellValue.Object is RichText richText && richText.Text.LastIndexOf('\n') != -1))
                    {
                        containsNewLineCell = true;
                    }
                }
                // numFmt > 0 tells the command whether a number format is applied along with the
                // value.
                cellEditCommand = new CellEditCommand(wsheet, range.Row, range.Column, range.Row2, range.Column2, cellValue, isQuoted, numFmt > 0, numFmt, containsNewLineCell, activeCellLocation: activeCellLocation);
            }

            if (tables.Length > 0)
            {
                if(boundCell == false && autoExpandTable && tables.Length == 1)
                {
                    var table = tables[0];
                    Reference tableRange = table.Range;
                    // When IsOverlapped reports that range and the table overlap, the method
                    // returns null and no edit takes place.
                    if (tableRange.IsOverlapped(ref range))
                    {
                        return null;
                    }
                    // The editing cell is inside the table, so the table may grow down or right to
                    // take in the rest of range.
                    if (tableRange.Contains(editingRow, editingColumn))
                    {
                        // range reaches below the table's last row.
                        if (tableRange.Row2 < range.Row2)
                        {
                            int editingEndRow = -1; 
                            Reference[] refs = null;
                            // A merged cell in the table's columns between the table's last row
                            // and range.Row2 stops the fill; its top row becomes editingEndRow.
                            bool foundEndRow = wsheet.LayoutManager.FindMergedCell(tableRange.Row2, tableRange.Column, range.Row2, tableRange.Column2, ref refs);
                            if (foundEndRow)
                            {
                                ArrayHelper.FindTopLeft(refs, out editingEndRow, out _);
                            }
                            else
                            {
                                // Otherwise the first non-empty row in that band stops the fill; a
                                // result of 0 or less counts as no stop row.
                                editingEndRow = wsheet._dataStorage.NextNonEmptyRow(tableRange.Column, tableRange.Column2, tableRange.Row2, range.Row2);
                                foundEndRow = editingEndRow > 0;
                            }

                            if (foundEndRow)
                            {
                                if (hasFormula)
                                {
                                    commands.Add(new ExtendTableAndFillSelectRangeCommand(wsheet, table, formula, range, editingEndRow));
                                }
                                else
                                {
                                    commands.Add(new ExtendTableAndFillSelectRangeCommand(wsheet, table, cellValue, range, editingEndRow, isQuoted, numFmt > 0, numFmt, containsNewLineCell));
                                }

                                if (tableRange.Column2 < range.Column2)
                                {
                                    // The row count runs from the table's first row to range.Row2;
                                    // a table on rows 2 to 5 with range.Row2 = 8 gets 8 - 2 + 1 =
                                    // 7 rows.
                                    commands.Add(new TableActionsCommand(table, tableRange.Column, range.Column2, range.Row2 - tableRange.Row + 1));
                                }
                                cellEditCommand = null;
                            }
                            else
                            {
                                // With no stop row, the cell edit runs first and the table is then
                                // resized to end at range.Row2 without changing its columns.
                                cellEditIndex = commands._size;
                                commands.Add(cellEditCommand);
                                commands.Add(new TableActionsCommand(table, tableRange.Column, tableRange.Column2, range.Row2 - tableRange.Row + 1));
                            }
                        }
                        else
                        {
                            // range stays within the table's rows; only a range running past the
                            // table's right edge can widen it.
                            if (tableRange.Column2 < range.Column2)
                            {
                                // A merged cell anywhere in the band between the table's last
                                // column and range.Column2 blocks widening.
                                if (wsheet.LayoutManager.FindMergedCell(tableRange.Row, tableRange.Column2, tableRange.Row2, range.Column2, out _))
                                {
                                    extendWholeColumn = false;
                                }
                                // The new columns must be empty, or hold only spilled array
                                // values, above range within the table's rows.
                                if (extendWholeColumn && range.Row > tableRange.Row)
                                {
                                    extendWholeColumn = wsheet._dataStorage.IsEmptyOrSpilledArray(tableRange.Row, tableRange.Column2 + 1, range.Row - 1, range.Column2);
                                }
                                // The same holds below range down to the table's last row.
                                if (extendWholeColumn && range.Row2 < tableRange.Row2)
                                {
                                    extendWholeColumn = wsheet._dataStorage.IsEmptyOrSpilledArray(range.Row2 + 1, tableRange.Column2 + 1, tableRange.Row2, range.Column2);
                                }
                                if (extendWholeColumn)
                                {
                                    cellEditIndex = commands._size;
                                    commands.Add(cellEditCommand);
                                    // The table keeps its row count and gains the columns up to
                                    // range.Column2.
                                    commands.Add(new TableActionsCommand(table, tableRange.Column, range.Column2, tableRange.RowCount));
                                }
                            }
                            else
                            {
                                extendWholeColumn = false;
                            }
                        }
                    }
                    else
                    {
                        // The editing cell is outside the table; growth is only tried when the
                        // table starts at or above and left of range.
                        if (tableRange.Row <= range.Row && tableRange.Column <= range.Column)
                        {
                            if (tableRange.Row2 < range.Row2)
                            {
                                // A table with a totals row is never grown downward here.
                                if (table.ShowTotals == false)
                                {
                                    if (wsheet.LayoutManager.FindMergedCell(tableRange.Row2, tableRange.Column, range.Row2, tableRange.Column2, out _))
                                    {
                                        extendWholeColumn = false;
                                    }
                                    if (extendWholeColumn && range.Column > tableRange.Column) 
                                    {
                                        // In the new rows, the cells left of range inside the
                                        // table's columns must be empty or spilled.
                                        extendWholeColumn = wsheet._dataStorage.IsEmptyOrSpilledArray(tableRange.Row2 + 1, tableRange.Column, range.Row2, range.Column - 1);
                                    }
                                    if (extendWholeColumn && range.Column2 < tableRange.Column2)
                                    {
                                        // The cells right of range, up to the table's last column,
                                        // must be empty or spilled as well.
                                        extendWholeColumn = wsheet._dataStorage.IsEmptyOrSpilledArray(tableRange.Row2 + 1, range.Column2 + 1, range.Row2, tableRange.Column2);
                                    }
                                    if (extendWholeColumn)
                                    {
                                        cellEditIndex = commands._size;
                                        commands.Add(cellEditCommand);
                                        commands.Add(new TableActionsCommand(table, tableRange.Column, tableRange.Column2, range.Row2 - tableRange.Row + 1));
                                    }
                                }
                            }
                            else
                            {
                                if (tableRange.Column2 < range.Column2)
                                {
                                    if (wsheet.LayoutManager.FindMergedCell(tableRange.Row, tableRange.Column2, tableRange.Row2, range.Column2, out _))
                                    {
                                        extendWholeColumn = false;
                                    }
                                    if (extendWholeColumn && range.Row > tableRange.Row) 
                                    {
                                        extendWholeColumn = wsheet._dataStorage.IsEmptyOrSpilledArray(tableRange.Row, tableRange.Column2 + 1, range.Row - 1, range.Column2);
                                    }
                                    if (extendWholeColumn && range.Row2 < tableRange.Row2)
                                    {
                                        extendWholeColumn = wsheet._dataStorage.IsEmptyOrSpilledArray(range.Row2 + 1, tableRange.Column2 + 1, tableRange.Row2, range.Column2);
                                    }
                                    if (extendWholeColumn)
                                    {
                                        cellEditIndex = commands._size;
                                        commands.Add(cellEditCommand);
                                        commands.Add(new TableActionsCommand(table, tableRange.Column, range.Column2, tableRange.RowCount));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With several tables, a bound cell or autoExpandTable off, calculated columns
                    // stop at each table's own edge.
                    extendWholeColumn = false;
                }

                // Calculated columns are created only for a formula entered into a single row.
                if (hasFormula && autoCreateCalculatedColumns && range.RowCount == 1)
                {
                    for (int i = 0; i < tables.Length; ++i)
                    {
                        var table = tables[i];
                        var tableRange = table.Range;
                        // Only tables whose data rows include the editing row take part.
                        if (table.DataRow <= editingRow && table.DataRow2 >= editingRow)
                        {
                            // The formula is parsed once, at the editing cell; a parse failure
                            // ends the loop for all tables.
                            if (formulaExpr == null && calcEngine.TryParseExpression(formula, wsheet, editingRow, editingColumn, out formulaExpr) == false)
                            {
                                break;
                            }

                            // A one-cell fill from the editing cell to (editingRow, range.Column)
                            // moves relative references to the range's first column; with
                            // editingColumn 5 and range.Column 3, a relative column reference
                            // shifts two columns left.
                            var adjustData = new AdjustExpressionData();
                            adjustData.SetParser(wsheet._workbook._formulaEngine, calcEngine._evaluationContext);
                            adjustData.ChangingSource = wsheet;
                            adjustData.ContextSource = wsheet;
                            adjustData.RowCount = 1;
                            adjustData.ColumnCount = 1;
                            adjustData.IsCopyingToOtherWorkbookSet = false;
                            adjustData.Type = AdjustType.Fill;
                            adjustData.AffectedExprFlags = ExpressionFlags.AdjustOnCopy;
                            adjustData.ContextRow = editingRow;
                            adjustData.ContextColumn = range.Column;
                            adjustData.Row = editingRow;
                            adjustData.Column = editingColumn;
                            adjustData.ToRow = editingRow;
                            adjustData.ToColumn = range.Column;

                            formulaExpr = formulaExpr.Translate(ref adjustData);

                            // A second fill, from the editing row to the table's first data row,
                            // tests whether the expression changes when moved between rows.
                            adjustData.ContextRow = table.DataRow;
                            adjustData.ContextColumn = editingColumn;
                            adjustData.Row = editingRow;
                            adjustData.Column = editingColumn;
                            adjustData.ToRow = table.DataRow;
                            adjustData.ToColumn = editingColumn;

                            // Only an expression left equal by that row move becomes a calculated
                            // column; the translated copy is used only for this comparison.
                            if (formulaExpr.Translate(ref adjustData).Equals(formulaExpr))
                            {
                                if (i == 0 && cellEditIndex == -1)
                                {
                                    cellEditIndex = commands._size;
                                    commands.Add(cellEditCommand);
                                }
                                // Each table's calculated column covers only the part of range
                                // that overlaps it.
                                var intersection = range.IntersectWith(ref tableRange);
                                commands.Add(new TableActionsCommand(table, intersection.Row, intersection.Column, intersection.Row2, extendWholeColumn ? range.Column2 : intersection.Column2, formulaExpr));
                            }
                        }

                    }
                }
            }
            else if (boundCell == false && autoExpandTable 
                  && CanAutoExtendTable(range, wsheet, out extendWholeColumn, out var xtable))
            {
                // CanAutoExtendTable has overwritten extendWholeColumn: true here means the table
                // just above range grows by rows, false means the table on the left grows by
                // columns.
                if (extendWholeColumn)
                {
                    cellEditIndex = commands._size;
                    commands.Add(cellEditCommand);

                    if (hasFormula && range.RowCount == 1)
                    {
                        commands.Add(new TableActionsCommand(xtable, range.Column, range.Column2, formulaExpr)); 
                    }
                    else
                    {
                        // The new row count is how far range reaches below the table: a table
                        // ending on row 10 and range.Row2 = 11 adds 1 row.
                        commands.Add(TableActionsCommand.CreateAutoExtendRow(xtable, range.Row2 - xtable.Range.Row2));
                    }
                }
                else
                {
                    // The table on the left keeps its row count and is widened to range.Column2.
                    cellEditIndex = commands._size;
                    commands.Add(cellEditCommand);

                    Reference xtableRange = xtable.Range;
                    if (hasFormula)
                    {
                        commands.Add(new TableActionsCommand(xtable, xtableRange.Column, range.Column2, xtableRange.RowCount, range, formula));
                    }
                    else
                    {
                        commands.Add(new TableActionsCommand(xtable, xtableRange.Column, range.Column2, xtableRange.RowCount)); 
                    }
                    if (autoCreateCalculatedColumns && hasFormula)
                    {
                        // A calculated column is tried for a single row inside the data rows, or,
                        // with a totals row, for a two-row range starting on the last data row.
                        if ((range.RowCount == 1 && (xtable.DataRow <= range.Row && range.Row <= xtable.DataRow2))
                            || (xtable.ShowTotals && range.RowCount == 2 && range.Row == xtable.DataRow2))
                        {
                            if (calcEngine.TryParseExpression(formula, wsheet, editingRow, editingColumn, out formulaExpr))
                            {
                                editingRow = wsheet.ActiveCell.Row;
                                editingColumn = wsheet.ActiveCell.Column;

                                var adjustData = new AdjustExpressionData();
                                adjustData.SetParser(wsheet._workbook._formulaEngine, calcEngine._evaluationContext);
                                adjustData.ChangingSource = wsheet;
                                adjustData.ContextSource = wsheet;
                                adjustData.RowCount = 1;
                                adjustData.ColumnCount = 1;
                                adjustData.IsCopyingToOtherWorkbookSet = false;
                                adjustData.Type = AdjustType.Fill;
                                adjustData.AffectedExprFlags = ExpressionFlags.AdjustOnCopy;
                                adjustData.ContextRow = editingRow;
                                adjustData.ContextColumn = range.Column;
                                adjustData.Row = editingRow;
                                adjustData.Column = editingColumn;
                                adjustData.ToRow = editingRow;
                                adjustData.ToColumn = range.Column;

                                formulaExpr = formulaExpr.Translate(ref adjustData);

                                adjustData.ContextRow = xtable.DataRow;
                                adjustData.ContextColumn = editingColumn;
                                adjustData.Row = editingRow;
                                adjustData.Column = editingColumn;
                                adjustData.ToRow = xtable.DataRow;
                                adjustData.ToColumn = editingColumn;

                                if (formulaExpr.Translate(ref adjustData).Equals(formulaExpr))
                                {
                                    commands.Add(new TableActionsCommand(xtable, range.Row, range.Column, range.Row2, extendWholeColumn ? range.Column2 : range.Column2, formulaExpr));
                                }
                            }
                        }
                    }
                }
            }

            // Any path that has not placed the cell edit adds it last, so it comes after no table
            // command and before none.
            if (cellEditCommand != null && cellEditIndex == -1)
            {
                cellEditIndex = commands._size;
                commands.Add(cellEditCommand);
            }

            if (autoHyperlink)
            {
                // The hyperlink is inserted right after the cell edit; if the edit was replaced by
                // the fill command (cellEditIndex still -1), it goes first, at index 0.
                commands.Insert(cellEditIndex + 1, new CreateHyperlinkCommand(wsheet, editingRow, editingColumn, editingRow, editingColumn, HyperLinkAction.Add));
            }

            // Callers get null rather than an empty array when nothing was built.
            return commands.Length > 0 ? commands.ToArray() : null;
        }

        /// <summary>
        /// Checks whether the range lies directly below or to the right of a single table that can be extended to cover it.
        /// <paramref name="autoextend"/> is true when the table grows by rows, false when it grows by columns.
        /// </summary>
        private static bool CanAutoExtendTable(Reference selectedRange, Worksheet worksheet, out bool autoextend, out Table table)
        {
            // ret is true only after a successful row check (which also sets autoextend) or a
            // successful column check.
            bool ret = false;
            autoextend = false;
            table = null;
            // Row 0 has no row above it, so only the column test can succeed there.
            if (selectedRange.Row > 0)
            {
                // Tables that touch the single row directly above range, across range's columns.
                var tables = worksheet.Tables.Query(selectedRange.Row - 1, selectedRange.Column, selectedRange.Row - 1, selectedRange.Column2, true);
                if (tables != null && tables.Length == 1)
                {
                    table = tables[0];
                    var tableRange = table.Range;
                    // The table must have no totals row, and range's columns must lie within the
                    // table's columns.
                    if (table.ShowTotals == false && tableRange.Column <= selectedRange.Column && selectedRange.Column2 <= tableRange.Column2)
                    {
                        // The action covers range's rows across the table's full width, and
                        // ShouldStopProcessing can veto the growth.
                        var actionData = worksheet._workbookSet._commandManager.CreateActionData(worksheet, selectedRange.Row, tableRange.Column, selectedRange.Row2, tableRange.Column2, Actions.Table, ActionProperties.SelectionChanged | ActionProperties.TableAction, table);
                        actionData.ProcessingTable = table;
                        ret = !worksheet._actionManager.ShouldStopProcessing(ref actionData);
                        if (ret)
                        {
                            // In the new rows, the cells left of range inside the table must be
                            // empty or spilled.
                            if (selectedRange.Column > table.Range.Column)
                            {
                                ret = worksheet._dataStorage.IsEmptyOrSpilledArray(selectedRange.Row, table.Range.Column, selectedRange.Row2, selectedRange.Column - 1);
                            }
                        }
                        if (ret)
                        {
                            // The cells right of range inside the table must pass the same test.
                            if (selectedRange.Column2 < table.Range.Column2)
                            {
                                ret = worksheet._dataStorage.IsEmptyOrSpilledArray(selectedRange.Row, selectedRange.Column2 + 1, selectedRange.Row2, table.Range.Column2);
                            }
                        }
                        if (ret)
                        {
                            autoextend = true;
                        }
                    }
                }
            }
            // Only when growing by rows fails is the column test tried; table may still hold the
            // table from the row test.
            if (autoextend == false)
            {
                // The queried area is range plus the one column to its left, across range's rows.
                var tables = worksheet.Tables.Query(selectedRange.Row, selectedRange.Column - 1, selectedRange.Row2, selectedRange.Column2, true);
                if (tables != null && tables.Length == 1)
                {
                    table = tables[0];
                    var tableRange = table.Range;
                    // range's rows must lie within the table's rows.
                    if (tableRange.Row <= selectedRange.Row && selectedRange.Row2 <= tableRange.Row2)
                    {
                        // The action covers the table's full height across range's columns.
                        var actionData = worksheet._workbookSet._commandManager.CreateActionData(worksheet, tableRange.Row, selectedRange.Column, tableRange.Row2, selectedRange.Column2, Actions.Table, ActionProperties.SelectionChanged | ActionProperties.TableAction, table);
                        actionData.ProcessingTable = table;
                        ret = !worksheet._actionManager.ShouldStopProcessing(ref actionData);
                        if (ret)
                        {
                            if (selectedRange.Row > table.Range.Row)
                            {
                                // In the new columns, the cells above range within the table's
                                // rows must be empty or spilled.
                                ret = worksheet._dataStorage.IsEmptyOrSpilledArray(tableRange.Row, selectedRange.Column, selectedRange.Row - 1, selectedRange.Column2);
                            }
                        }
                        if (ret)
                        {
                            if (selectedRange.Row2 < tableRange.Row2)
                            {
                                // So must the cells below range down to the table's last row.
                                ret = worksheet._dataStorage.IsEmptyOrSpilledArray(selectedRange.Row2 + 1, selectedRange.Column, tableRange.Row2, selectedRange.Column2);
                            }
                        }
                    }
                }
            }
            // true with autoextend false means grow by columns; when false, table may still be
            // non-null, so callers must check the return value first.
            return ret;
        }
        
        public static Command[] GetEditCommands(IWorksheet worksheet, string cellImagePath)
        {
            var wsheet = (Worksheet)worksheet;
            // The picture always goes into the view's active cell.
            wsheet.View.GetActiveCell(out int editingRow, out int activeColumn);
            var commands = new DynamicArray<Command>(2);
            commands.Add(CellEditCommand.InsertPicture(wsheet, cellImagePath));
            // A cell already inside a table never grows one; otherwise a table directly above or
            // on the left may take it in.
            if (wsheet.Tables.Find(editingRow, activeColumn) == null 
                && CanAutoExtendTable(new Reference(editingRow, activeColumn), wsheet, out var autoextend, out var table))
            {
                var tableRange = table.Range;
                // The cell sits directly below the table, so editingRow - Row2 is 1: a table
                // ending on row 7 with the picture on row 8 gains one row.
                commands.Add(autoextend 
                    ? TableActionsCommand.CreateAutoExtendRow(table, editingRow - table.Range.Row2)
                    : new TableActionsCommand(table, tableRange.Column, activeColumn, tableRange.RowCount));
            }
            
            // The result always holds the picture command, plus at most one table command.
            return commands.ToArray();
        }

        /// <summary>
        /// The next active cell inside range for Enter (direction 1, down), Shift+Enter (2, up),
        /// Shift+Tab (3, left) and Tab (4, right): the move runs along the column (1, 2) or the
        /// row (3, 4), goes on to the next column or row at the range's edge, and past the last
        /// cell to the next selected range (the first after the last; range and the view's
        /// ActiveCellIndex follow), or round to the range's first cell. Hidden rows and columns,
        /// the inner cells of a merged area and, as GetNextActiveCellPosition, locked cells of a
        /// protected sheet on a UI move are stepped over. A single cell steps out of itself. With
        /// detectTable, Tab from the last cell of a table without totals gives in command the
        /// table command that adds a row (activeNextCell: the command then finds the next cell).
        /// notifyUI is not read here: the caller repaints.
        /// </summary>
        internal static CellReference GetNextActiveCellPositionInRange(Worksheet worksheet, ref Reference range, int selectionCount, int direction, out Command command,
            bool detectTable = false, bool isShownInvalidCells = false, bool notifyUI = true, bool activeNextCell = false, bool isUIAction = false)
        {
            command = null;
            var view = worksheet.View;
            var layoutMgr = worksheet.LayoutManager;
            view.GetActiveCell(out int row, out int col);
            // Directions 1 and 2 move along a column, 3 and 4 along a row; 1 and 4 move forward.
            bool vertical = direction == 1 || direction == 2;
            bool forward = direction == 1 || direction == 4;
            // Locked cells are stepped over only for a UI move on a protected sheet whose locks
            // include SelectLockedCells.
            bool skipLocked = isUIAction && worksheet.ProtectionMode != ProtectionMode.None && ((worksheet.Locks & WorksheetLocks.SelectLockedCells) != 0);

            if (detectTable && direction == 4)
            {
                var table = worksheet.Tables.Find(row, col);
                // Tab from the last data row and last column of a table without totals yields the
                // add-row command; the search below still runs and gives the next cell.
                if (table != null && !table.ShowTotals && row == table.DataRow2 && col == table._rangeRef.Column2)
                {
                    command = new TableActionsCommand(table, isShownInvalidCells) { _activeNextCell = activeNextCell };
                }
            }

            int areaIndex = view.ActiveCellIndex;
            var area = range;
            // A selection that is exactly one merged area, starting at range's top-left, counts as
            // a single cell.
            bool singleCell = range.RowCount == 1 && range.ColumnCount == 1
                || layoutMgr.FindMergedCell(range.Row, range.Column, out var rangeMerge) && rangeMerge.Row2 == range.Row2 && rangeMerge.Column2 == range.Column2;
            if (singleCell && selectionCount <= 1)
            {
                // One cell: the move leaves it, as Enter or Tab on an unselected cell does.
                if (layoutMgr.FindMergedCell(row, col, out var m))
                {
                    // Starting from the merged area's far edge (forward) or near edge (backward)
                    // makes the step leave the area.
                    row = forward ? m.Row2 : m.Row;
                    col = forward ? m.Column2 : m.Column;
                }
                if (vertical)
                    row = forward ? layoutMgr.NextVisibleRow(row) : layoutMgr.PreviousVisibleRow(row);
                else
                    col = forward ? layoutMgr.NextVisibleColumn(col) : layoutMgr.PreviousVisibleColumn(col);
                // A step that lands outside the sheet gives Empty.
                return row >= 0 && row < worksheet.RowCount && col >= 0 && col < worksheet.ColumnCount ? new CellReference(row, col) : CellReference.Empty;
            }

            // Coming back to this cell means every candidate was rejected.
            int startRow = row, startColumn = col;
            // Each cell of each area is passed at most once before the search gives up.
            long limit = 0;
            // Whole-row or whole-column areas (negative Row or Column) count the full sheet along
            // that axis; areas of 3x2 and 1x4 give a limit of 10.
            for (int i = 0; i < System.Math.Max(selectionCount, 1); i++)
            {
                var a = selectionCount > 1 ? view.GetSelection(i) : range;
                limit += (long)(a.Row < 0 ? worksheet.RowCount : a.RowCount) * (a.Column < 0 ? worksheet.ColumnCount : a.ColumnCount);
            }
            while (limit-- > 0)
            {
                // A negative start index means the area spans the whole axis.
                int r1 = area.Row < 0 ? 0 : area.Row, r2 = area.Row < 0 ? worksheet.RowCount - 1 : area.Row2;
                int c1 = area.Column < 0 ? 0 : area.Column, c2 = area.Column < 0 ? worksheet.ColumnCount - 1 : area.Column2;
                bool wrapped;
                if (vertical)
                    row = Step(row, r1, r2, forward, true, out wrapped);
                else
                    col = Step(col, c1, c2, forward, false, out wrapped);
                // Passing the end of a column (or row) moves on to the next column (or row) of the
                // area.
                if (wrapped)
                {
                    if (vertical)
                        col = Step(col, c1, c2, forward, false, out wrapped);
                    else
                        row = Step(row, r1, r2, forward, true, out wrapped);
                    // Passing the last cell of the area moves to another area only when several
                    // are selected; a single area starts again at its first cell.
                    if (wrapped && selectionCount > 1)
                    {
                        // Past the area's last cell: the next selected area, from its first cell.
                        areaIndex = forward ? (areaIndex + 1) % selectionCount : (areaIndex + selectionCount - 1) % selectionCount;
                        area = view.GetSelection(areaIndex);
                        r1 = area.Row < 0 ? 0 : area.Row; r2 = area.Row < 0 ? worksheet.RowCount - 1 : area.Row2;
                        c1 = area.Column < 0 ? 0 : area.Column; c2 = area.Column < 0 ? worksheet.ColumnCount - 1 : area.Column2;
                        // Forward starts at the new area's first visible row and column, backward
                        // at its last.
                        row = forward ? layoutMgr.NextVisibleRow(r1 - 1) : layoutMgr.PreviousVisibleRow(r2 + 1);
                        col = forward ? layoutMgr.NextVisibleColumn(c1 - 1) : layoutMgr.PreviousVisibleColumn(c2 + 1);
                    }
                }
                // A position outside the area, such as when every row or column in it is hidden,
                // is skipped.
                if (row < r1 || row > r2 || col < c1 || col > c2)
                    continue;
                if (row == startRow && col == startColumn)
                    break;
                // Only a merged area's first cell takes the active cell.
                if (layoutMgr.FindMergedCell(row, col, out var merged) && (merged.Row != row || merged.Column != col))
                    continue;
                if (skipLocked && worksheet.ContainsLockedCell(row, col, row, col))
                    continue;
                // Landing in another area makes it the view's active area and hands it back
                // through range.
                if (selectionCount > 1 && areaIndex != view.ActiveCellIndex)
                {
                    view.ActiveCellIndex = areaIndex;
                    range = area;
                }
                return new CellReference(row, col);
            }
            return CellReference.Empty;

            // One visible step along an axis inside first..last; past the end it starts again at
            // the first visible index (wrapped).
            int Step(int index, int first, int last, bool fwd, bool isRow, out bool wrap)
            {
                int next = fwd ? (isRow ? layoutMgr.NextVisibleRow(index) : layoutMgr.NextVisibleColumn(index))
                    : (isRow ? layoutMgr.PreviousVisibleRow(index) : layoutMgr.PreviousVisibleColumn(index));
                wrap = next < first || next > last;
                if (!wrap)
                    return next;
                return fwd ? (isRow ? layoutMgr.NextVisibleRow(first - 1) : layoutMgr.NextVisibleColumn(first - 1))
                    : (isRow ? layoutMgr.PreviousVisibleRow(last + 1) : layoutMgr.PreviousVisibleColumn(last + 1));
            }
        }

        public static CellReference GetNextActiveCellPosition(IWorksheet worksheet, bool foward, out Command command, Direction direction = Direction.Down, bool isUIAction = false)
        {
            var wsheet = (Worksheet)worksheet;
            wsheet.View.GetActiveCell(out int row, out int col);
            CellReference activeCell = CellReference.Empty;
            var layoutMgr = wsheet.LayoutManager;
            command = null;
            // Same rule as skipLocked in GetNextActiveCellPositionInRange: only a UI move on a
            // protected sheet with SelectLockedCells in its locks avoids locked cells.
            bool hasLockedCell = isUIAction && wsheet.ProtectionMode != ProtectionMode.None && ((wsheet.Locks & WorksheetLocks.SelectLockedCells) != 0);
            var rowAxisVisibility = layoutMgr.GetRowAxisVisibility();
            Table[] tables = null;
            // Table handling needs a single selected cell and no locked-cell avoidance; Left and
            // Right always qualify, Down only from the sheet's last row or with a hidden row just
            // below, and Up never.
            if (wsheet.View.IsSelectSingleCell() && !hasLockedCell && ((direction == Direction.Right || direction == Direction.Left) || (direction == Direction.Down && (row == wsheet.RowCount - 1 || rowAxisVisibility.Get(row + 1)))))
            {
                tables = wsheet.Tables.Query(row, col, row, col, true);
            }
            if (tables != null && tables.Length == 1)
            {
                var table = tables[0];
                // A cell below the last data row, such as in a totals row, falls through to the
                // plain sheet move.
                if (row <= table.DataRow2)
                {
                    Reference newSelection;
                    if (row < table.DataRow)
                    {
                        // From a header row the move runs over the header and data rows together;
                        // the direction number depends on foward alone, so Left with foward true
                        // moves right (4).
                        newSelection = new Reference(row, table.Range.Column, table.DataRow2, table.Range.Column2);
                        activeCell = GetNextActiveCellPositionInRange(
                            wsheet, ref newSelection, wsheet.View.SelectionCount, direction == Direction.Down ? (foward ? 1 : 2) : (foward ? 4 : 3), out command, true, false, true, true, isUIAction);
                    }
                    else if (table.DataRow <= row && row <= table.DataRow2)
                    {
                        // From a data row the move stays within the data rows, with the add-row
                        // command enabled on Tab from the last cell.
                        newSelection = new Reference(table.DataRow, table.Range.Column, table.DataRow2, table.Range.Column2);
                        activeCell = GetNextActiveCellPositionInRange(
                            wsheet, ref newSelection, wsheet.View.SelectionCount, direction == Direction.Down ? (foward ? 1 : 2) : (foward ? 4 : 3), out command, true, false, true, true, isUIAction);
                    }
                    // The table result is returned as it is, even when Empty.
                    return activeCell;
                }
            }

            // If every row is hidden there is nowhere to move and Empty is returned; the same
            // holds for columns.
            bool exist = rowAxisVisibility.ContainsUnset(0, wsheet.RowCount - 1);
            if (!exist)
                return activeCell;
            var columnAxisVisibility = layoutMgr.GetColumnAxisVisibility();
            exist = columnAxisVisibility.ContainsUnset(0, wsheet.ColumnCount - 1);
            if (!exist)
                return activeCell;
            int lastCol = wsheet.ColumnCount - 1;
            int lastRow = wsheet.RowCount - 1;
            // The last visible column and row mark where Down and Right stop or wrap.
            int prevColIndex = columnAxisVisibility.Get(lastCol) ? layoutMgr.PreviousVisibleColumn(wsheet.ColumnCount) : lastCol;
            int prevRowIndex = rowAxisVisibility.Get(lastRow) ? layoutMgr.PreviousVisibleRow(wsheet.RowCount - 1) : lastRow;
            // -1 means not yet set; the first pass starts from the active cell.
            int newRow = -1;
            int newCol = -1;
            while (true)
            {
                // A later pass (after a continue) that is back on the active cell ends the search
                // with Empty.
                if (newRow == row && newCol == col)
                {
                    return activeCell;
                }
                if (newRow == -1)
                {
                    newRow = row;
                }
                if (newCol == -1)
                {
                    newCol = col;
                }
                switch (direction)
                {
                    case Direction.Down:
                        // Down leaves a merged area from its bottom row.
                        if (wsheet.LayoutManager.FindMergedCell(newRow, newCol, out var refs))
                        {
                            newRow = refs.Row2;
                        }
                        // Before the last visible row the move takes one visible row down; at the
                        // bottom without lock avoidance, activeCell stays Empty.
                        if (newRow < prevRowIndex)
                        {
                            newRow = layoutMgr.NextVisibleRow(newRow);
                            // A locked target repeats the loop from that cell, so the search moves
                            // on past it.
                            if (hasLockedCell)
                            {
                                // Locked 체크
                                if (wsheet.ContainsLockedCell(newRow, newCol, newRow, newCol))
                                    continue;
                            }

                            activeCell = new CellReference(newRow, newCol);
                        }
                        else if (hasLockedCell) 
                        {
                            // At the bottom with lock avoidance, the move wraps to the first
                            // visible row of the next visible column, or of the first column after
                            // the last.
                            newRow = layoutMgr.NextVisibleRow(-1);
                            if (newCol < prevColIndex)
                            {
                                newCol = layoutMgr.NextVisibleColumn(newCol);
                            }
                            else
                            {
                                newCol = layoutMgr.NextVisibleColumn(-1);
                            }
                            if (!wsheet.ContainsLockedCell(newRow, newCol, newRow, newCol))
                            {
                                activeCell = new CellReference(newRow, newCol);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                    case Direction.Up:
                        // Up moves one visible row from the active row itself and does not test
                        // merges or locks; on row 0 the result is Empty.
                        if (row > 0)
                        {
                            newRow = layoutMgr.PreviousVisibleRow(row);
                            activeCell = new CellReference(newRow, col);
                        }
                        break;
                    case Direction.Left:
                        // Left takes one visible column back; on column 0 without lock avoidance
                        // the result is Empty.
                        if (newCol > 0)
                        {
                            newCol = layoutMgr.PreviousVisibleColumn(newCol);
                            if (hasLockedCell)
                            {
                                // Locked 체크
                                if (wsheet.ContainsLockedCell(newRow, newCol, newRow, newCol))
                                    continue;
                            }
                            activeCell = new CellReference(newRow, newCol);
                        }
                        else if (hasLockedCell)
                        {
                            // With lock avoidance, column 0 wraps to the last visible column of
                            // the row above, or of the last row when already on row 0.
                            newCol = prevColIndex;
                            if (newRow > 0)
                            {
                                newRow = layoutMgr.PreviousVisibleRow(newRow);
                            }
                            else
                            {
                                newRow = prevRowIndex;
                            }
                            if (!wsheet.ContainsLockedCell(newRow, newCol, newRow, newCol))
                            {
                                activeCell = new CellReference(newRow, newCol);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                    case Direction.Right:
                        // Right leaves a merged area from its rightmost column.
                        if (wsheet.LayoutManager.FindMergedCell(newRow, newCol, out refs))
                        {
                            newCol = refs.Column2;
                        }
                        if (newCol < prevColIndex)
                        {
                            newCol = layoutMgr.NextVisibleColumn(newCol);
                            if (hasLockedCell)
                            {
                                // Locked 체크
                                if (wsheet.ContainsLockedCell(newRow, newCol, newRow, newCol))
                                    continue;
                            }
                            activeCell = new CellReference(newRow, newCol);
                        }
                        else if (hasLockedCell)
                        {
                            // Past the last visible column with lock avoidance, the move wraps to
                            // the first visible column of the next row, or of the first row after
                            // the last.
                            newCol = layoutMgr.NextVisibleColumn(-1);
                            if (newRow < prevRowIndex)
                            {
                                newRow = layoutMgr.NextVisibleRow(newRow);
                            }
                            else
                            {
                                newRow = layoutMgr.NextVisibleRow(-1);
                            }
                            if (!wsheet.ContainsLockedCell(newRow, newCol, newRow, newCol))
                            {
                                activeCell = new CellReference(newRow, newCol);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                }
                // Only a continue repeats the loop; every other path leaves it after one pass.
                break;
            }
            return activeCell;
        }
    }
}
