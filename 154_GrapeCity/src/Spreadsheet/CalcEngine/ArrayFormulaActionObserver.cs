/*
 * Decides, for each array formula touched by a content-changing spreadsheet action, whether the
 * action must be refused because it would split the formula or put a multi-cell array formula into
 * a table. ShouldStopProcessingInternal receives the formula's rectangle (rTreeNode) and its node
 * (dataNode, whose AssociatedObject is the ArrayFormulaExpression). It branches on the action kind
 * and structured-object detail, and tests source and destination rectangles with four helpers that
 * widen whole-row or whole-column selections. Copy-like table actions go to CanCopyArrayFormula,
 * whose three result codes map to two stop labels. Stopping writes a localized message into
 * actionData.Result and returns true, while false lets the action go on; the range-level
 * ShouldStopProcessing always returns false.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal sealed class ArrayFormulaActionObserver : ActionObserver
    {
        #region Constant definition.
        /// <summary>
        /// Result codes of CanCopyArrayFormula: OK lets the action continue, and the other two
        /// select the STOP_THE_ACTION and STOP_THE_TABLE_ACTION messages respectively.
        /// </summary>
        const int OK = 0;
        const int CANNOT_CHANGE_PART_OF_ARRAY_FORMULA = 1;
        const int MULTI_CELL_ARENOT_ALLOWED_IN_TABLE = 2;
        #endregion

        /// <summary>
        /// Tests the action's source range against the formula's rectangle. A -1 column marks a
        /// whole-row selection, so columns widen to 0..columnCount-1, and a -1 row marks a
        /// whole-column selection and widens the rows. Example: rows 3..5 selected entirely on a
        /// 100-column sheet become (3,0)-(5,99). In this class IsOverlapped serves as the
        /// permitting test (the range holds the whole formula) and IntersectWith as the blocking
        /// one (any shared cell).
        /// </summary>
        private bool IsOverlappedSource(ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionData rangeActionData)
        {
            int column = rangeActionData._column, row = rangeActionData._row, column2 = rangeActionData._column2, row2 = rangeActionData._row2;
            if (column == -1)
            {
                column = 0;
                column2 = rangeActionData._targetWorksheet._columnCount - 1;
            }
            else if (row == -1)
            {
                row = 0;
                row2 = rangeActionData._targetWorksheet._rowCount - 1;
            }
            // IsOverlapped takes row-first arguments, while IntersectWith in the helpers below
            // takes column-first ones; keep each order when editing.
            return rTreeNode.IsOverlapped(row, column, row2, column2);
        }

        /// <summary>
        /// Applies the same widening as IsOverlappedSource to the destination rectangle, from
        /// _toRow/_toColumn to ToRow2/ToColumn2; the source row and column are read only to detect
        /// the -1 markers.
        /// </summary>
        private bool IsOverlappedTarget(ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionData rangeActionData)
        {
            int column = rangeActionData._column, row = rangeActionData._row,
                toColumn = rangeActionData._toColumn, toRow = rangeActionData._toRow,
                toColumn2 = rangeActionData.ToColumn2, toRow2 = rangeActionData.ToRow2;
            if (column == -1)
            {
                column = toColumn = 0;
                toColumn2 = rangeActionData._targetWorksheet._columnCount - 1;
            }
            else if (row == -1)
            {
                row = toRow = 0;
                toRow2 = rangeActionData._targetWorksheet._rowCount - 1;
            }
            return rTreeNode.IsOverlapped(toRow, toColumn, toRow2, toColumn2);
        }

        /// <summary>
        /// Unlike IsOverlappedSource, this is true on any partial overlap, which callers turn into
        /// a stop once the full-coverage test has failed.
        /// </summary>
        private bool IntersectWithSource(ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionData rangeActionData)
        {
            int column = rangeActionData._column, row = rangeActionData._row, column2 = rangeActionData._column2, row2 = rangeActionData._row2;
            if (column == -1)
            {
                column = 0;
                column2 = rangeActionData._targetWorksheet._columnCount - 1;
            }
            else if (row == -1)
            {
                row = 0;
                row2 = rangeActionData._targetWorksheet._rowCount - 1;
            }
            return rTreeNode.IntersectWith(column, row, column2, row2);
        }

        /// <summary>
        /// Destination-side counterpart of IntersectWithSource, with the same -1 widening as
        /// IsOverlappedTarget.
        /// </summary>
        private bool IntersectWithTarget(ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionData rangeActionData)
        {
            int column = rangeActionData._column, row = rangeActionData._row,
                toColumn = rangeActionData._toColumn, toRow = rangeActionData._toRow,
                toColumn2 = rangeActionData.ToColumn2, toRow2 = rangeActionData.ToRow2;
            if (column == -1)
            {
                column = toColumn = 0;
                toColumn2 = rangeActionData._targetWorksheet._columnCount - 1;
            }
            else if (row == -1)
            {
                row = toRow = 0;
                toRow2 = rangeActionData._targetWorksheet._rowCount - 1;
            }
            return rTreeNode.IntersectWith(toColumn, toRow, toColumn2, toRow2);
        }

        /// <summary>
        /// Returns true to stop the action after setting actionData.Result; false lets it continue
        /// for this formula. Only actions carrying the Contents option are checked, so any other
        /// action passes. Worksheet details whose checks break out of the inner switch reach the
        /// generic default check through goto default.
        /// </summary>
        internal sealed override bool ShouldStopProcessingInternal(Worksheet worksheet,
            ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionNode dataNode, ref ActionData actionData)
        {
            if ((actionData._options & BaseManipulationOptions.Contents) != 0)
            {
                switch (actionData._action)
                {
                    case Actions.Worksheet:
                        var actionDetails = (StructuredObjectAction)actionData._actionDetails;
                        switch (actionDetails)
                        {
                            // A paste by single-cell range is blocked for any formula covering
                            // more than one cell, wherever it lies.
                            case StructuredObjectAction.TableHeader_SingleCellRange_CanPasteByRange:
                                if (rTreeNode.Top != rTreeNode.Bottom || rTreeNode.Left != rTreeNode.Right)
                                {
                                    goto STOP_THE_ACTION;
                                }

                                break;
                            // A repositioned header range may carry the whole formula along, but
                            // must not cut through it.
                            case StructuredObjectAction.TableHeader_SingleCellRangePosChanged:
                                if (IsOverlappedSource(ref rTreeNode, ref actionData))
                                {
                                    return false;
                                }

                                if (IntersectWithSource(ref rTreeNode, ref actionData))
                                {
                                    goto STOP_THE_ACTION;
                                }

                                break;
                            case StructuredObjectAction.TableHeader_SingleCellMoveBeforeValues:
                            case StructuredObjectAction.TableHeader_SingleCellMoveBeforeConvertItemValue:
                                // Only the source pass is judged here; the target pass breaks out
                                // to the default check, where _isSource is false.
                                if (actionData._isSource)
                                {
                                    var reason = CanCopyArrayFormula(worksheet, rTreeNode.Top, rTreeNode.Left, ref actionData, dataNode);
                                    switch (reason)
                                    {
                                        case OK:
                                            return false;
                                        case CANNOT_CHANGE_PART_OF_ARRAY_FORMULA:
                                            goto STOP_THE_ACTION;
                                        case MULTI_CELL_ARENOT_ALLOWED_IN_TABLE:
                                            goto STOP_THE_TABLE_ACTION;
                                    }
                                }

                                break;
                            case StructuredObjectAction.TableCellBindingRangeOverlap:
                            case StructuredObjectAction.TableDrag_Fill:
                            case StructuredObjectAction.TableColumn_Delete:
                            case StructuredObjectAction.TableColumn_Add:
                            case StructuredObjectAction.TableHide:
                                // When the source holds the whole formula, CanCopyArrayFormula
                                // decides whether the copied block fits at the destination. A
                                // partial source overlap always stops, and otherwise only a
                                // partial destination overlap stops.
                                if (IsOverlappedSource(ref rTreeNode, ref actionData))
                                {
                                    var reason = CanCopyArrayFormula(worksheet, rTreeNode.Top, rTreeNode.Left, ref actionData, dataNode);
                                    switch (reason)
                                    {
                                        case OK:
                                            return false;
                                        case CANNOT_CHANGE_PART_OF_ARRAY_FORMULA:
                                            goto STOP_THE_ACTION;
                                        case MULTI_CELL_ARENOT_ALLOWED_IN_TABLE:
                                            goto STOP_THE_TABLE_ACTION;
                                    }
                                }
                                else if (IntersectWithSource(ref rTreeNode, ref actionData))
                                {
                                    Table table = actionData.ProcessingTable;
                                    if (table != null)
                                    {
                                        var processingAction = table._processingAction;

                                        // During a table drag-fill, records whether the totals row
                                        // can be toggled without moving cells. This is true if the
                                        // table already shows a totals row, or if the top row of
                                        // the action range is empty from column to column2 and
                                        // nothing depends on that row. Once the flag is true,
                                        // later formulas skip this computation; the action still
                                        // stops below.
                                        if (processingAction == GrapeCity.CalcEngine.StructuredObjectAction.TableDrag_Fill &&
                                            !actionData.ToggleTableTotalsRowWithoutMoving)
                                        {
                                            int column = actionData._column, row = actionData._row, column2 = actionData._column2,
                                                row2 = actionData._row2;
                                            if (column == -1)
                                            {
                                                column = 0;
                                                column2 = actionData._targetWorksheet._columnCount - 1;
                                            }
                                            else if (row == -1)
                                            {
                                                row = 0;
                                                row2 = actionData._targetWorksheet._rowCount - 1;
                                            }

                                            actionData.ToggleTableTotalsRowWithoutMoving = table._totalsRowCount != 0 // The processing table has showing totals row.
                                                                                           ||
                                                                                           (worksheet._dataStorage.IsEmpty(row, column, column2) && // the toggle action leaves empty cells.
                                                                                            !worksheet._dependencyTree.HasDependencies(row, column, row, column2)); // no part of a spanning array formula affected.
                                        }
                                    }

                                    goto STOP_THE_ACTION;
                                }
                                else if (IntersectWithTarget(ref rTreeNode, ref actionData))
                                {
                                    // A destination that holds the whole formula is allowed; one
                                    // that cuts through it stops.
                                    if (IsOverlappedTarget(ref rTreeNode, ref actionData))
                                    {
                                        return false;
                                    }

                                    goto STOP_THE_ACTION;
                                }

                                return false;
                            // A formula held entirely by the source continues if the destination
                            // holds it entirely or misses it, and stops if the destination cuts
                            // it. A formula not held by the source stops when the source cuts it,
                            // or when the destination cuts it without holding it.
                            case StructuredObjectAction.TableCell_Move:
                                if (IsOverlappedSource(ref rTreeNode, ref actionData))
                                {
                                    if (IsOverlappedTarget(ref rTreeNode, ref actionData))
                                    {
                                        return false;
                                    }

                                    if (IntersectWithTarget(ref rTreeNode, ref actionData))
                                    {
                                        goto STOP_THE_ACTION;
                                    }
                                }
                                else if (IntersectWithSource(ref rTreeNode, ref actionData) ||
                                         (IntersectWithTarget(ref rTreeNode, ref actionData) && !IsOverlappedTarget(ref rTreeNode, ref actionData)))
                                {
                                    goto STOP_THE_ACTION;
                                }
                                
                                return false;
                            case StructuredObjectAction.TableDrag_Append:
                                // Appending at _column splits the formula when that column lies
                                // inside it past its left edge; the left edge itself counts only
                                // for the ArrayFormulaLegacyDynamicArray type. Example: for a
                                // formula in columns 3..6, _column 5 stops, _column 3 stops only
                                // for that type, and _column 7 continues.
                                if (actionData._column <= rTreeNode.Right &&
                                    (actionData._column > rTreeNode.Left ||
                                     (actionData._column == rTreeNode.Left && ((ArrayFormulaExpression)dataNode.AssociatedObject)._exprType == ExpressionTypes.ArrayFormulaLegacyDynamicArray)))
                                {
                                    goto STOP_THE_ACTION;
                                }

                                return false;
                            case StructuredObjectAction.TableDrag_Append_vertical:
                                // Vertical counterpart of the horizontal append test, comparing
                                // _row with Top and Bottom.
                                if (actionData._row <= rTreeNode.Bottom &&
                                    (actionData._row > rTreeNode.Top ||
                                     (actionData._row == rTreeNode.Top && ((ArrayFormulaExpression)dataNode.AssociatedObject)._exprType == ExpressionTypes.ArrayFormulaLegacyDynamicArray)))
                                {
                                    goto STOP_THE_ACTION;
                                }

                                return false;
                            case StructuredObjectAction.TableHeader_InsertColumnsAtEdge:
                            case StructuredObjectAction.TableHeader_InsertRowsAtEdge:
                                // Raw coordinates are used here without -1 widening; only a
                                // partial cut of the formula stops.
                                if (rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2) &&
                                    !rTreeNode.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                                {
                                    goto STOP_THE_ACTION;
                                }

                                return false;
                            case StructuredObjectAction.InsertColumns:
                            case StructuredObjectAction.InsertRows:
                                // Ignore if the array formula is completely contained by the source.
                                if (!rTreeNode.IsOverlapped(actionData._row, actionData._column,
                                    actionData._row2, actionData._column2))
                                {
                                    goto STOP_THE_ACTION;
                                }

                                return false;
                        }

                        // Reached by the header details whose checks broke out and by details not
                        // listed above; the generic destination test applies to them.
                        goto default;

                    // AutoFilter never blocks an array formula.
                    case Actions.AutoFilter:
                        return false;
                    case Actions.Sort:
                        // Sorting any range that shares a cell with the formula stops, including
                        // when the formula lies wholly inside that range.
                        if (rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2))
                        {
                            goto STOP_THE_ACTION;
                        }

                        break;
                    case Actions.Table:
                        var tableActionDetails = (StructuredObjectAction)actionData._actionDetails;
                        switch (tableActionDetails)
                        {
                            case StructuredObjectAction.TableShowRows:
                                // Showing table rows is refused for any multi-cell formula met
                                // here; its position is not checked.
                                var expr = (ArrayFormulaExpression)dataNode.AssociatedObject;
                                if (!expr.Range.IsOneCell())
                                {
                                    goto STOP_THE_TABLE_ACTION;
                                }

                                break;
                            case StructuredObjectAction.TableShowColumns:
                                // Showing columns is refused only for multi-cell formulas that
                                // share a cell with the action range.
                                if (rTreeNode.Top != rTreeNode.Bottom || rTreeNode.Left != rTreeNode.Right)
                                {
                                    if (rTreeNode.IntersectWith(actionData._column, actionData._row, actionData._column2, actionData._row2))
                                    {
                                        goto STOP_THE_TABLE_ACTION;
                                    }
                                }

                                break;
                            default:
                                // Other table details require the destination to hold the whole
                                // formula.
                                if (!rTreeNode.IsOverlapped(actionData._toRow, actionData._toColumn, actionData.ToRow2,
                                    actionData.ToColumn2))
                                {
                                    goto STOP_THE_TABLE_ACTION;
                                }

                                break;
                        }

                        break;
                    case Actions.Cell:
                        // A cell action holding the whole formula passes. Otherwise every type
                        // except ArrayFormulaLegacyDynamicArray stops at once, and that type stops
                        // only when its Range meets the action range.
                        if (rTreeNode.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                        {
                            return false;
                        }

                        var arrayFormula = (ArrayFormulaExpression)dataNode.AssociatedObject;
                        if (arrayFormula._exprType != ExpressionTypes.ArrayFormulaLegacyDynamicArray)
                        {
                            goto STOP_THE_ACTION;
                        }

                        if (arrayFormula.Range.IsIntersected(actionData._row, actionData._column,
                            actionData._row2, actionData._column2))
                        {
                            goto STOP_THE_ACTION;
                        }

                        break;
                    default:
                        // Generic check: on the destination pass, a destination that does not hold
                        // the whole formula stops; the source pass always continues here.
                        if (!actionData._isSource && !rTreeNode.IsOverlapped(
                            actionData._toRow, actionData._toColumn, actionData.ToRow2, actionData.ToColumn2))
                        {
                            goto STOP_THE_ACTION;
                        }

                        break;
                }
            }
            
            return false;

        STOP_THE_ACTION:
            var expr1 = (ArrayFormulaExpression)dataNode.AssociatedObject;
            // The message key depends on the formula type: DataTableF.ChangePart for
            // ArrayFormulaLegacyDynamicArray, AF.ChangePart otherwise.
            actionData.Result = new ActionResult<object>(
                Localizer.Exceptions.GetLocalizedText(expr1._exprType == ExpressionTypes.ArrayFormulaLegacyDynamicArray ? "DataTableF.ChangePart" : "AF.ChangePart"));
            return true;

        // Used when a multi-cell array formula would end up inside a table.
        STOP_THE_TABLE_ACTION:
            actionData.Result = new ActionResult<object>(
                Localizer.Exceptions.GetLocalizedText("Table.MultiCellArrayFormulaInTable"));
            return true;
        }

        /// <summary>
        /// Works out where the part of the formula inside the source range would land, then checks
        /// that block against the sheet bounds and against tables and other array formulas already
        /// there.
        /// </summary>
        int CanCopyArrayFormula(Worksheet worksheet, int row, int column, ref ActionData actionData, ActionNode dataNode)
        {
            var arrayFormula = (ArrayFormulaExpression)dataNode.AssociatedObject;
            Reference afRef = arrayFormula.Range;
            bool isSpillArrayFormula = arrayFormula._exprType == ExpressionTypes.ArrayFormulaLegacyDynamicArray;
            if (isSpillArrayFormula)
            {
                switch ((StructuredObjectAction)actionData._actionDetails)
                {
                    case StructuredObjectAction.TableColumn_Delete:
                    case StructuredObjectAction.TableCellBindingRangeOverlap:
                    case StructuredObjectAction.TableDrag_Fill:
                    case StructuredObjectAction.TableColumn_Add:
                    case StructuredObjectAction.TableHide:
                        // For this type under the listed table actions, the source must also hold
                        // the row above and the column left of the formula. Example: a formula at
                        // rows 5..7, columns 2..3 needs a source covering rows 4..7, columns 1..3.
                        if (!actionData.IsSourceOverlap(afRef.Row - 1, afRef.Column - 1, afRef.Row2, afRef.Column2)) // Include source dependent cells.
                            return CANNOT_CHANGE_PART_OF_ARRAY_FORMULA;
                        break;
                }
            }

            // Clips the formula to the source range, then maps the clipped block to the
            // destination. Example: a formula at rows 2..4 inside source rows 3..10 clips to rows
            // 3..4, and with TranslatedRows 5 it lands on rows 8..9.
            var sourceRange = new Reference(actionData.Row, actionData.Column, actionData.Row2, actionData.Column2);
            afRef = afRef.IntersectWith(sourceRange);
            if ((actionData._pasteOperation & PasteSpecialOperation.Transpose) != 0)
            {
                // A transposing paste maps the block with Reference.Transpose from the source
                // corner to the destination corner instead of shifting it.
                afRef = afRef.Transpose(actionData.Row, actionData.Column, actionData.ToRow, actionData.ToColumn);
            }
            else
            {
                afRef.TranslateTo(actionData.TranslatedRows, actionData.TranslatedColumns);
            }

            if (isSpillArrayFormula) // Source dependent cells.
            {
                // Matches the margin required above: the landed block must start at row 1 and
                // column 1 or later, leaving a row and column before it.
                if (afRef.Row <= 0 || afRef.Column <= 0)
                    return CANNOT_CHANGE_PART_OF_ARRAY_FORMULA;
            }

            // A block that would run past the destination sheet's last row or column cannot be
            // copied.
            if (afRef.Row2 >= actionData._targetWorksheet.RowCount ||
                afRef.Column2 >= actionData._targetWorksheet.ColumnCount)
                return CANNOT_CHANGE_PART_OF_ARRAY_FORMULA;

            ActionManager actionManager = actionData._targetWorksheet._actionManager;
            // Finds the observed objects overlapping the landed block. Only Table and ArrayFormula
            // entries are examined, and the first table met decides the result by itself.
            RTree<ActionNode>.RTreeNode[] tableObjects = actionManager.QueryObjectRanges(afRef.Row, afRef.Column,
                afRef.Row2, afRef.Column2, true, ActionObserverType.Any, out int tableObjectCount);
            if (tableObjectCount != 0)
            {
                for (int i = 0; i != tableObjectCount; ++i)
                {
                    var actionNode = actionManager.GetActionNode(tableObjects[i].Index);
                    switch (actionNode.Type)
                    {
                        case ActionObserverType.Table:
                            // A single-cell result is allowed, and so is a clipboard paste for
                            // which IsTargetOverlap holds against the table.
                            if (afRef.IsOneCell() || ((actionData._options & BaseManipulationOptions.Clipboard) != 0 && actionData.IsTargetOverlap(ref tableObjects[i])))
                            {
                                return OK;
                            }

                            switch ((StructuredObjectAction)actionData._actionDetails)
                            {
                                case StructuredObjectAction.TableColumn_Delete:
                                    if (actionData.IsSourceOverlap(ref tableObjects[i]) || actionData.IsTargetOverlap(ref tableObjects[i]))
                                    {
                                        return OK;
                                    }

                                    // The table's bottom and right edges are shifted by the
                                    // translation before the comparison. If the shifted rectangle
                                    // no longer meets the block, OK is returned; otherwise the
                                    // check falls through to the refusal.
                                    if (actionData.ProcessingTable != null)
                                    {
                                        var processingAction = actionData.ProcessingTable._processingAction;
                                        if (processingAction == GrapeCity.CalcEngine.StructuredObjectAction.TableColumn_Delete ||
                                            processingAction == GrapeCity.CalcEngine.StructuredObjectAction.TableColumn_Delete_PasteSpecial)
                                        {
                                            // Here the table object has not been formally updated to reflect the shift dependents.
                                            var tableResultantRef = new Reference(tableObjects[i].Top,
                                                tableObjects[i].Left,
                                                tableObjects[i].Bottom + actionData.TranslatedRows,
                                                tableObjects[i].Right + actionData.TranslatedColumns);
                                            if (!tableResultantRef.IsIntersected(ref afRef)) // there are no columns excluded
                                                return OK;
                                        }
                                    }

                                    break;
                                case StructuredObjectAction.TableHeader_SingleCellMoveBeforeValues:
                                case StructuredObjectAction.TableCellBindingRangeOverlap:
                                case StructuredObjectAction.TableDrag_Fill:
                                case StructuredObjectAction.TableColumn_Add:
                                case StructuredObjectAction.TableHide:
                                    if (actionData.IsSourceOverlap(ref tableObjects[i]) || actionData.IsTargetOverlap(ref tableObjects[i]))
                                    {
                                        return OK;
                                    }

                                    break;
                            }

                            // Any table not excused above refuses the multi-cell block.
                            return MULTI_CELL_ARENOT_ALLOWED_IN_TABLE;
                        
                        case ActionObserverType.ArrayFormula:
                            // Existing array formulas that a move, or a single-cell header move,
                            // carries along with its source or destination are skipped.
                            if ((ActionData.IsMoveAction(actionData._actionDetails) ||
                                (StructuredObjectAction)actionData._actionDetails == StructuredObjectAction.TableHeader_SingleCellMoveBeforeValues) && // Such actions against a larger range.
                               (actionData.IsSourceOverlap(ref tableObjects[i]) || actionData.IsTargetOverlap(ref tableObjects[i])))
                            {
                                continue;
                            }

                            // Otherwise a formula that the source does not hold, and that the
                            // landed block covers only in part, would be split.
                            if (((StructuredObjectAction)actionData._actionDetails != StructuredObjectAction.TableHeader_SingleCellMoveBeforeValues
                                && !actionData.IsSourceOverlap(ref tableObjects[i]))
                                && !tableObjects[i].IsOverlapped(afRef.Row, afRef.Column, afRef.Row2, afRef.Column2))
                                return CANNOT_CHANGE_PART_OF_ARRAY_FORMULA;
                                
                            break;
                    }
                }
            }

            // Reached when no object was found or none refused the block.
            return OK;
        }

        /// <summary>
        /// Always continues; decisions are made per formula in ShouldStopProcessingInternal.
        /// </summary>
        protected internal sealed override bool ShouldStopProcessing(Worksheet worksheet, ref ActionData rangeActionData)
        {
            return false;
        }
    }
}
