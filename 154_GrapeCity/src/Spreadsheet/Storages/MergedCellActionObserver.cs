using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Drawing;
#if WPF || MAUI
using FontWeight = System.Windows.FontWeight;
#endif

namespace GrapeCity.Spreadsheet.Storages
{
    internal sealed class MergedCellActionObserver
    {
        /// <summary>
        /// Range data source작업과 관련없이 머지셀과 겹쳐있는지 확인
        /// </summary>
        /// <param name="mergeCell">머지셀 정보</param>
        /// <param name="actionData">액션정보</param>
        /// <returns>Range data source작업과 관련없이 머지셀과 겹쳐있는지</returns>
        private static bool IsOverlappedSource(ref Reference mergeCell, ref ActionData actionData)
        {
            int column = actionData._column;
            int row = actionData._row;
            int column2 = actionData._column2;
            int row2 = actionData._row2;

            if (column == -1)
            {
                column = 0;
                column2 = int.MaxValue;
            }
            else if (row == -1)
            {
                row = 0;
                row2 = int.MaxValue;
            }

            // 머지셀이 source에서 모두에서 포함되는지 확인
            if ((actionData._action == Actions.Worksheet)
                && (actionData._actionDetails == SpreadsheetApi.ActionDetails.RemoveCell)
                && row == row2 && column == column2
                && mergeCell.Row == row && mergeCell.Column == column)
            {
                return true;
            }

            return mergeCell.IsOverlapped(row, column, row2, column2);
        }
        private static bool IsOverlappedTarget(ref Reference mergeCell, ref ActionData actionData)
        {
            int column = actionData._column;
            int row = actionData._row;
            int toColumn = actionData._toColumn;
            int toRow = actionData._toRow;
            int toColumn2 = actionData.ToColumn2, toRow2 = actionData.ToRow2;

            if (column == -1)
            {
                toColumn = 0;
                toColumn2 = int.MaxValue;
            }
            else if (row == -1)
            {
                toRow = 0;
                toRow2 = int.MaxValue;
            }

            // 머지셀이 target에서 모두에서 포함되는지 확인
            if (toColumn == toColumn2 && toRow == toRow2
                && mergeCell.Row == toRow && mergeCell.Column == toColumn)
            {
                return true;
            }
            return mergeCell.IsOverlapped(toRow, toColumn, toRow2, toColumn2);
        }
        private static bool IntersectWithSource(ref Reference mergeCell, ref ActionData actionData)
        {
            int column = actionData._column;
            int row = actionData._row;
            int column2 = actionData._column2;
            int row2 = actionData._row2;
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
            return mergeCell.IsIntersected(row, column, row2, column2);
        }

        private static bool IntersectWithTarget(ref Reference mergeCell, ref ActionData actionData)
        {
            int column = actionData._column;
            int row = actionData._row;
            int toColumn = actionData._toColumn;
            int toRow = actionData._toRow;
            int toColumn2 = actionData.ToColumn2, toRow2 = actionData.ToRow2;
            if (column == -1)
            {
                column = toColumn = 0;
                toColumn2 = actionData._targetWorksheet._columnCount - 1;
            }
            else if (row == -1)
            {
                row = toRow = 0;
                toRow2 = actionData._targetWorksheet._rowCount - 1;

            }
            return mergeCell.IsIntersected(toRow, toColumn, toRow2, toColumn2);
        }

        // This checking is about from where A to B. (Copy From A to B OR Move A to B)
        internal static bool ShouldStopProcessingInternal(Worksheet worksheet, Reference[] mergedCells, int mergedCellsLength, Reference[]? targetMergedCells, int targetMergedCellsLength, ref ActionData actionData)
        {
            // Source: A의 머지셀
            // Target: B의 머지셀
            Worksheet targetWorksheet = actionData._targetWorksheet;
            bool sourceEqualsToTargetWorksheet = worksheet == targetWorksheet;

            bool skipIntersectedSpan = (actionData._options & BaseManipulationOptions.SkipIntersectedSpan) == 0; // SkipIntersectedSpan 체크 되어있지 않으면 true

            bool oneCellRange = actionData._row == actionData._row2 && actionData._column == actionData._column2; // 단일 셀이 이동 하는지 여부

            //target 머지셀의 변경 필요 여부
            bool tagetMergedCellsChanged = false;
            for (int i = 0; i < mergedCellsLength; i++)
            {
                Reference mergeCell = mergedCells[i];
                Table processingTable = null;

                switch (actionData._action)
                {
                    case Actions.Worksheet:
                        switch (actionData._actionDetails)
                        {
                            case SpreadsheetApi.ActionDetails.RemoveCell:
                            case ActionData.WORKSHEET_ACTION_TRANSPOSE:
                            case ActionData.WORKSHEET_ACTION_COPY:
                            case ActionData.WORKSHEET_ACTION_MOVE:
                            case ActionData.WORKSHEET_ACTION_SHIFT_TOLEFT:
                            case ActionData.WORKSHEET_ACTION_SHIFT_TORIGHT:
                            case ActionData.WORKSHEET_ACTION_SHIFT_UP:
                            case ActionData.WORKSHEET_ACTION_SHIFT_DOWN:
                            case SpreadsheetApi.ActionDetails.MoveCellDefaultIgnore:
                                // range.MoveTo(..)
                                // range.CopyTo(..)
                                if (actionData._actionDetails == SpreadsheetApi.ActionDetails.RemoveCell || actionData._actionDetails == ActionData.WORKSHEET_ACTION_TRANSPOSE)
                                    tagetMergedCellsChanged = true;
                                if (ActionData.IsMoveAction(actionData._actionDetails))
                                {
                                    // For LeftIgnor, RightIgnor, TopIgnor, BottomIgnor, DefaultIgnore shift
                                    // Table should not move.
                                    processingTable = actionData.ProcessingTable;
                                    if (processingTable != null)
                                        break;
                                }
                                if (oneCellRange && actionData._actionDetails == ActionData.WORKSHEET_ACTION_MOVE)
                                    continue;

                                // 단독으로 선택된 경우는 예외사항으로 진행 가능해야 함.
                                if (IsOverlappedSource(ref mergeCell, ref actionData))
                                {
                                    if (((actionData._copyType != Worksheet.CopyType.ClipboardInsert) && (skipIntersectedSpan || tagetMergedCellsChanged)) && sourceEqualsToTargetWorksheet)
                                    {
                                        if (IntersectWithTarget(ref mergeCell, ref actionData) && !IsOverlappedTarget(ref mergeCell, ref actionData))
                                            // for removecell, movecell, copycell
                                            goto Error;
                                    }
                                    //source를 기준으로 target의 이동을 미리 계산
                                    Reference changedRange;
                                    if (actionData._actionDetails == ActionData.WORKSHEET_ACTION_TRANSPOSE)
                                    {
                                        // transposed
                                        changedRange = new Reference(actionData.ToRow + (mergeCell.Column - actionData.Column), actionData.ToColumn + (mergeCell.Row - actionData.Row), actionData.ToRow2 + (mergeCell.Column2 - actionData.Column2), actionData.ToColumn2 + (mergeCell.Row2 - actionData.Row2));
                                    }
                                    else
                                    {
                                        changedRange = new Reference(mergeCell.Row + actionData.TranslatedRows, mergeCell.Column + actionData.TranslatedColumns, mergeCell.Row2 + actionData.TranslatedRows, mergeCell.Column2 + actionData.TranslatedColumns);
                                    }
                                    if (targetWorksheet._listTables != null)
                                    {
                                        Table[] tables;
                                        if ((tables = targetWorksheet._listTables.Query(changedRange.Row, changedRange.Column, changedRange.Row2, changedRange.Column2, true)).Length != 0)
                                        {
                                            for (int j = tables.Length, k = 0; k < j; k++)
                                            {
                                                if (!actionData.IsTargetOverlap(ref tables[k]._rangeRef))
                                                    goto Overlap;
                                            }
                                        }
                                    }
                                    if (!targetWorksheet.ContainsPinned(changedRange.Row, changedRange.Column, changedRange.Row2, changedRange.Column2))
                                        continue;
                                    else
                                        return true;
                                }
                                else
                                {
                                    // 겹치지 않는 경우는  겹침여부만 확인
                                    if (skipIntersectedSpan)
                                    {
                                        if (IntersectWithSource(ref mergeCell, ref actionData))
                                            // for clipboardInsert, SkipIntersectedSpan
                                            goto Error;

                                        if (sourceEqualsToTargetWorksheet && IntersectWithTarget(ref mergeCell, ref actionData) && !IsOverlappedTarget(ref mergeCell, ref actionData))
                                            goto Error;
                                    }
                                    else if (!sourceEqualsToTargetWorksheet)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (!(skipIntersectedSpan || tagetMergedCellsChanged))
                                            goto Error;

                                        // 타겟에 대해 검증
                                        if (actionData._row != -1 && actionData._column != -1 &&
                                            IntersectWithTarget(ref mergeCell, ref actionData) && !IsOverlappedTarget(ref mergeCell, ref actionData))
                                            // for clipboardInsert, SkipIntersectedSpan
                                            goto Error;
                                    }
                                }
                                continue;

                            case SpreadsheetApi.ActionDetails.Insert:
                                // 겹침 확인                            
                                if (IsOverlappedSource(ref mergeCell, ref actionData))
                                {
                                    if (!IsOverlappedTarget(ref mergeCell, ref actionData) && IntersectWithTarget(ref mergeCell, ref actionData))
                                        // for insert
                                        goto Error;
                                }
                                else if (IntersectWithSource(ref mergeCell, ref actionData)
                                    || (IntersectWithTarget(ref mergeCell, ref actionData) && !IsOverlappedTarget(ref mergeCell, ref actionData)))
                                {
                                    goto Error;
                                }
                                continue;
                            case SpreadsheetApi.ActionDetails.Delete:
                                // 겹침 확인                            

                                if (!IsOverlappedSource(ref mergeCell, ref actionData) && IntersectWithSource(ref mergeCell, ref actionData))
                                    // for delete
                                    goto Error;

                                continue;
                            default:
                                continue;
                        }
                        break;
                    case Actions.Table:
                        //겹침 체크
                        switch (actionData._actionDetails)
                        {
                            case SpreadsheetApi.ActionDetails.InsertCell:                   //그런데. 이 부분에서 겹쳐 있는것만 체크.
                                if (!mergeCell.IsIntersected(actionData._row, actionData._column, actionData._row2, actionData._column2))
                                    continue;
                                else
                                    goto Overlap;
                            case SpreadsheetApi.ActionDetails.FillAndClearContentFormat:
                                if (mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                                    continue;
                                else
                                    goto Overlap;
                            case SpreadsheetApi.ActionDetails.ClearFormat:
                                if (mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                                    continue;
                                else
                                    goto Overlap;

                            case ActionData.TABLE_ACTION_INSERT_COLUMN:            // target에서.. 테이블 끝으로 [columnstart-1,1] ~ [..,columncount]
                                if (mergeCell.Column2 + actionData.TranslatedColumns >= worksheet._columnCount)
                                    return true;
                                continue;

                            case ActionData.TABLE_ACTION_INSERT_ROW:              // target에서.. 테이블 아래 [rowstart-1,1] ~ [..,rowcount]
                                if (mergeCell.Row2 + actionData.TranslatedRows >= worksheet._rowCount)
                                    return true;
                                continue;
                            default:
                                processingTable = actionData.ProcessingTable;
                                if (processingTable == null)
                                    continue;
                                break;
                        }
                        break;

                    case Actions.Cell:
                        switch (actionData._actionDetails)
                        {
                            case ActionData.CELL_ACTION_SET_FORMULA:
                                List<Expression> oldExps = actionData._expressions;
                                if (oldExps == null || oldExps.Count <= 0)
                                    continue;
                                for (int j = 0, size = oldExps.Count; j < size; j++)
                                    if ((oldExps[j].IsArrayFormula()) && !((ArrayFormulaExpression)oldExps[j]).Range.IsOneCell())
                                        goto MergeCellError;
                                continue;
                        }
                        continue;

                    case Actions.PivotTable:
                        //겹침 체크
                        switch (actionData._actionDetails)
                        {
                            case ActionData.PIVOT_TABLE_ADD_PAGE_FIELD:
                                if (actionData.ChangingPivotTables == null || actionData.ChangingPivotTables.Count != 1 || (!(actionData.ChangingPivotTables[0] is SpreadsheetPivotTable PT)))
                                    continue;
                                if (mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                                    continue;
                                else
                                {
                                    if (PT.PageFieldCount == 0)
                                        actionData.Result = new ActionResult<object>(string.Format(Localizer.Exceptions.GetLocalizedText("PivotTable.InsertLocationOverwriteMergeCell"), worksheet.Name));
                                    else
                                        actionData.Result = new ActionResult<object>(string.Format(Localizer.Exceptions.GetLocalizedText("PivotTable.ActionOverwriteMergeCell"), PT._name, worksheet.Name));

                                    return true;
                                }
                        }
                        continue;
                    default:
                        continue;
                }
                switch (processingTable._processingAction)
                {
                    case StructuredObjectAction.DeleteRow:
                        if (mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                            continue;
                        else
                            goto Overlap;
                    case StructuredObjectAction.ToggleTotals:
                        if (processingTable._totalsRowCount == 0)
                        {
                            if (mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                                continue;
                            if (processingTable.Worksheet.Tables.IsEmptyRow(actionData._row, actionData._column, actionData._column2))
                            {
                                actionData.ToggleTableTotalsRowWithoutMoving = true;
                                return true;
                            }
                            goto Overlap;
                        }
                        actionData.ToggleTableTotalsRowWithoutMoving = !mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2);
                        return actionData.ToggleTableTotalsRowWithoutMoving;

                    case StructuredObjectAction.UnclosedColumns:
                    case StructuredObjectAction.ConvertToRange:
                    case StructuredObjectAction.ApplyTableAutoFilter:
                    case StructuredObjectAction.DisableAutoFilter:
                        if (mergeCell.IsOverlapped(actionData._row, actionData._column, actionData._row2, actionData._column2))
                            continue;
                        else
                            goto Overlap;
                    default:
                        continue;
                }
            }
            if (!sourceEqualsToTargetWorksheet)
            {
                for (int i = 0; i < targetMergedCellsLength; i++)
                {
                    if (skipIntersectedSpan || tagetMergedCellsChanged)
                    {
                        if (IntersectWithTarget(ref targetMergedCells[i], ref actionData) && !IsOverlappedTarget(ref targetMergedCells[i], ref actionData))
                            goto Error;
                    }
                    else if (!IsOverlappedTarget(ref targetMergedCells[i], ref actionData))
                        goto Error;
                }
            }
            else
            {
                for (int i = 0; i < targetMergedCellsLength; i++)
                {
                    if ((skipIntersectedSpan || (actionData._row != -1 && actionData._column != -1)) && (!IsOverlappedTarget(ref targetMergedCells[i], ref actionData) && !IsOverlappedSource(ref targetMergedCells[i], ref actionData)))
                        goto Error;
                }
            }
            return false;

            Error:
            actionData.ClearChangingTablesProcessingAction();
            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("MergedCell.CannotDo"));
            return true;
            MergeCellError:
            actionData.ClearChangingTablesProcessingAction();
            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("AF.OverMergedCell"));
            return true;
            Overlap:
            actionData.ClearChangingTablesProcessingAction();
            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("Table.CrossOverSpan"));
            return true;
        }

    }
}
