using GrapeCity.CalcEngine;
using static GrapeCity.CalcEngine.ArrayHelper;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using SpreadsheetPivotTable = GrapeCity.Spreadsheet.SpreadsheetPivotTable;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal abstract class PivotTable
    {
        internal const int TOTAL_SUM_VALUES_COLUMN_FIELD = -2;

        internal const PivotTableOptions DEFAULT_OPTIONS = PivotTableOptions.ShowMissing
                                                           | PivotTableOptions.ShowItems
                                                           | PivotTableOptions.ShowCalcMbrs
                                                           | PivotTableOptions.VisualTotals
                                                           | PivotTableOptions.ShowMultipleLabel
                                                           | PivotTableOptions.ShowDataDropDown
                                                           | PivotTableOptions.ShowDrill
                                                           | PivotTableOptions.ShowMemberPropertyTips
                                                           | PivotTableOptions.ShowDataTips
                                                           | PivotTableOptions.EnableWizard
                                                           | PivotTableOptions.EnableDrill
                                                           | PivotTableOptions.EnableFieldProperties
                                                           | PivotTableOptions.PreserveFormatting
                                                           | PivotTableOptions.RowGrandTotals
                                                           | PivotTableOptions.ColGrandTotals
                                                           | PivotTableOptions.ShowDropZones
                                                           | PivotTableOptions.ShowHeaders
                                                           | PivotTableOptions.Compact
                                                           | PivotTableOptions.CompactData
                                                           | PivotTableOptions.Immersive
                                                           | PivotTableOptions.MultipleFieldFilters
                                                           | PivotTableOptions.CustomListSort
                                                           | PivotTableOptions.EnabledSubtotalsDefault
                                                           | PivotTableOptions.SubtotalsOnTopDefault;

        internal sealed class PivotTableActionObserver : ActionObserver
        {
            internal override bool ShouldStopProcessingInternal(Worksheet worksheet, ref RTree<ActionNode>.RTreeNode rTreeNode, ref ActionNode dataNode, ref ActionData actionData)
            {
                if ((actionData._options & BaseManipulationOptions.ExcludePivotTables) == BaseManipulationOptions.ExcludePivotTables)
                    return false;
                int pos = actionData._actionDetails;
                SpreadsheetPivotTable pivotTable = (SpreadsheetPivotTable)dataNode.AssociatedObject;
                int row = actionData._row;
                int column = actionData._column;
                int row2 = actionData._row2;
                int column2 = actionData._column2;
                RefineAccessibleRangeReference(worksheet, ref row, ref column, ref row2, ref column2);

                int toRow = actionData._toRow;
                int toColumn = actionData._toColumn;
                int toRow2 = actionData._toRow2;
                int toColumn2 = actionData._toColumn2;
                RefineAccessibleRangeReference(worksheet, ref toRow, ref toColumn, ref toRow2, ref toColumn2);

                switch (actionData._action)
                {
                    case Actions.Worksheet:
                        if (pivotTable.Layout != null)
                        {
                            var pivotTableRange = pivotTable.GetTableRange();
                            var undoing = actionData._copyType == Worksheet.CopyType.Undoing;
                            var saveState = actionData._copyType == Worksheet.CopyType.SaveState || actionData._copyType == Worksheet.CopyType.SaveStateMoving;
                            switch (pos)
                            {
                                case 65538:
                                    if (column <= pivotTableRange.Column2 && column > pivotTableRange.Column)
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }

                                    if (column <= pivotTableRange.Column)
                                    {
                                        // The PivotTable's range moves.
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }
                                    break;
                                case 65540:
                                    if (column2 < pivotTableRange.Column || (pivotTableRange.Column >= column && pivotTableRange.Column2 <= column2))
                                    {
                                        // The PivotTable's range is removed or moves.
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }
                                    else if (pivotTableRange.IsColumnIntersected(column, column2))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }
                                    break;
                                case 65537:
                                    if (row <= pivotTableRange.Row2 && row > pivotTableRange.Row)
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }

                                    if (row <= pivotTableRange.Row)
                                    {
                                        // The PivotTable's range moves.
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }

                                    break;
                                case 65539:
                                    if (row2 < pivotTableRange.Row || (pivotTableRange.Row >= row && pivotTableRange.Row2 <= row2))
                                    {
                                        // The PivotTable's range is removed or moves.
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }
                                    else if (pivotTableRange.IsRowIntersected(row, row2))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }
                                    break;
                                case 65545:
                                    {
                                        Reference reference = new Reference(row, column, row2, column2);
                                        if (reference.IsIntersected(ref pivotTableRange))
                                        {
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                            return true;
                                        }
                                    }
                                    break;
                                case 65542:
                                    Reference sourceReference = new Reference(row, column, row2, column2);
                                    if (actionData._isSource)
                                    {
                                        if (actionData._targetWorksheet.IsBindingData())
                                            return true;

                                        if (pivotTableRange.IsOverlapped(ref sourceReference))
                                        {
                                            /*
                                            * We'll copy PivotTable to new place.
                                            * It will change PivotTable's Reference to the copied place.
                                            */
                                            var targetWorksheet = actionData._targetWorksheet;
                                            var copiedPivotTable = pivotTableRange.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                                            if (copiedPivotTable.Row2 >= targetWorksheet.RowCount || copiedPivotTable.Column2 >= targetWorksheet.ColumnCount)
                                                return true;

                                            if (!ValidateNewTableRange(ref actionData, pivotTable, copiedPivotTable, false))
                                                return true;

                                            AddProcessingPivotTable(ref actionData, pivotTable);
                                        }
                                        else if (IsIntersectedByFilterRange(pivotTable, sourceReference) || pivotTable.Layout.Range.IsIntersected(ref sourceReference))
                                        {
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        if (!CanProcessTableAtTargetRange(ref actionData, toRow, toColumn, toRow2, toColumn2, true))
                                        {
                                            // We cannot overlap with Table.
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.OverlappedTable"));
                                            return true;
                                        }

                                        /*
                                        * We have already copied pivot table.(at source worksheet)
                                        * We'll process pivot table at here.
                                        */
                                        if (actionData.ChangingPivotTables == null || actionData.ChangingPivotTables.IndexOf(pivotTable) < 0)
                                        {
                                            Reference targetReference = new Reference(toRow, toColumn, toRow2, toColumn2);
                                            if (pivotTableRange.IsOverlapped(ref targetReference))
                                            {
                                                AddProcessingPivotTable(ref actionData, pivotTable);
                                            }
                                            else if (IsIntersectedByFilterRange(pivotTable, targetReference) || pivotTable.Layout.Range.IsIntersected(ref targetReference))
                                            {
                                                // The range is overlapped with other PivotTable's range or excel table's range.
                                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                return true;
                                            }
                                        }
                                    }
                                    break;
                                case 65541:
                                    if (actionData._isSource)
                                    {
                                        bool movePivotTableInSourceWorksheet = (actionData._options & BaseManipulationOptions.Contents) == BaseManipulationOptions.Contents;

                                        if (movePivotTableInSourceWorksheet)
                                        {
                                            {
                                                if (actionData._targetWorksheet.IsBindingData())
                                                    return true;

                                                Reference movingReference = new Reference(row, column, row2, column2);
                                                if (pivotTableRange.IsOverlapped(ref movingReference))
                                                {
                                                    /*
                                                     * This scenario can happen in MoveCellsOptions.Contents with IsMoving == true, IsCutMove == false because in this case
                                                     * worksheet.Move(rangeToMove, dstRange, null, opt, set);
                                                     * must be called from SpreadsheetRangeEx.MoveContents_(IRangeEx destinationRange).
                                                     *
                                                     * We'll copy PivotTable to new place.
                                                     * It will change PivotTable's Reference to the copied place.
                                                     */
                                                    var targetWorksheet = actionData._targetWorksheet;
                                                    var copiedPivotTable = pivotTableRange.Translate(actionData.TranslatedRows, actionData.TranslatedColumns);
                                                    if (copiedPivotTable.Row2 >= targetWorksheet.RowCount || copiedPivotTable.Column2 >= targetWorksheet.ColumnCount)
                                                        return true;

                                                    if (!ValidateNewTableRange(ref actionData, pivotTable, copiedPivotTable, movePivotTableInSourceWorksheet))
                                                        return true;

                                                    AddProcessingPivotTable(ref actionData, pivotTable);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!CanProcessTableAtTargetRange(ref actionData, toRow, toColumn, toRow2, toColumn2, false))
                                        {
                                            // We cannot overlap with Table.
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.OverlappedTable"));
                                            return true;
                                        }

                                        Reference targetReference = new Reference(toRow, toColumn, toRow2, toColumn2);
                                        if (pivotTableRange.IsOverlapped(ref targetReference))
                                        {
                                            Reference movingReference = new Reference(row, column, row2, column2);
                                            if (actionData._worksheet != actionData.TargetWorksheet || !pivotTableRange.IsOverlapped(row, column, row2, column2))
                                            {
                                                /*
                                                 * We have already moved table.(at source worksheet)
                                                 * We'll process table at here.
                                                 */
                                                AddProcessingPivotTable(ref actionData, pivotTable);
                                            }
                                        }
                                        else if (actionData.ChangingPivotTables == null || !targetReference.IsIntersected(ref pivotTableRange))
                                        {
                                            if (IsIntersectedByFilterRange(pivotTable, targetReference) || pivotTable.Layout.Range.IsIntersected(ref targetReference))
                                            {
                                                // The range is overlapped with other PivotTable's range or excel table's range.
                                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                return true;
                                            }
                                        }
                                        else
                                        {
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                            return true;
                                        }
                                    }
                                    break;
                                case 65544:
                                case 65547:
                                    var movingReference1 = new Reference(row, column, row2, column2);
                                    var filterRanges = pivotTable.Layout.GetFilterRanges();
                                    if (pivotTableRange.IsOverlapped(ref movingReference1))
                                    {
                                        // The PivotTable's range is removed or moves.
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }
                                    else if (IsIntersectedByFilterRange(pivotTable, movingReference1) || pivotTable.Layout.Range.IsIntersected(ref movingReference1))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }
                                    break;
                                case 65550:
                                    if (actionData._isSource)
                                    {
                                        // The range moves.
                                        if (column <= pivotTableRange.Column && column2 >= pivotTableRange.Column2
                                            && row <= pivotTableRange.Row && row2 >= pivotTableRange.Row2
                                            )
                                        {
                                            AddProcessingPivotTable(ref actionData, pivotTable);
                                        }
                                        else
                                        {
                                            var pivotLayout = pivotTable.Layout;
                                            filterRanges = pivotLayout.GetFilterRanges();

                                            // Can occur if row field is drag and drop to widen order column
                                            if (pivotLayout.Range.Column >= column2 && pivotLayout.Range.IsRowIntersected(row, row2))
                                            {
                                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                return true;
                                            }

                                            if (filterRanges != null)
                                            {
                                                for (int i = 0; i < filterRanges.Length; i++)
                                                {
                                                    if (filterRanges[i].IsRowIntersected(row, row2))
                                                    {
                                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        column = actionData._toColumn;
                                        column2 = actionData._column - 1;
                                        if (column <= pivotTableRange.Column && column2 >= pivotTableRange.Column2
                                            && row <= pivotTableRange.Row && row2 >= pivotTableRange.Row2
                                            )
                                        {
                                            AddProcessingPivotTable(ref actionData, pivotTable);
                                        }
                                        else
                                        {
                                            var pivotLayout = pivotTable.Layout;
                                            filterRanges = pivotLayout.GetFilterRanges();

                                            // Can occur if row field is inserted to widen order column
                                            if (pivotLayout.Range.Column >= column2 && pivotLayout.Range.IsRowIntersected(row, row2))
                                            {
                                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                return true;
                                            }
                                            if (filterRanges != null)
                                            {
                                                for (int i = 0; i < filterRanges.Length; i++)
                                                {
                                                    if (filterRanges[i].IsRowIntersected(row, row2))
                                                    {
                                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                        return true;
                                                    }
                                                }
                                            }
                                            else if (pivotTableRange.IsColumnIntersected(column, column2))
                                            {
                                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                return true;
                                            }
                                        }
                                    }
                                    break;
                                case 65551:
                                    row = actionData._toRow;
                                    row2 = actionData._row - 1;
                                    if (row2 < pivotTableRange.Row && column <= pivotTableRange.Column && column2 >= pivotTableRange.Column2)
                                    {
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }
                                    else if (pivotTableRange.IsOverlapped(row, column, row2, column2))
                                    {
                                        AddProcessingPivotTable(ref actionData, pivotTable);
                                    }
                                    else
                                    {
                                        var pivotLayout = pivotTable.Layout;
                                        filterRanges = pivotLayout.GetFilterRanges();

                                        // Can occur if row field is inserted to widen order row
                                        if (pivotLayout.Range.Row >= row2 && pivotLayout.Range.IsColumnIntersected(column, column2))
                                        {
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                            return true;
                                        }
                                        if (filterRanges != null)
                                        {
                                            for (int i = 0; i < filterRanges.Length; i++)
                                            {
                                                if (filterRanges[i].Row2 > row)
                                                {
                                                    actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                                    return true;
                                                }
                                            }
                                        }
                                        else if (pivotTableRange.IsRowIntersected(row, row2))
                                        {
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                            return true;
                                        }
                                    }
                                    break;
                                case 65546:
                                    if (IsIntersectedByFilterRange(pivotTable, row, column, row2, column2) || pivotTable.Layout.Range.IsIntersected(row, column, row2, column2))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }
                                    break;
                            }
                        }
                        break;
                    case Actions.Table:
                        switch (pos)
                        {
                            case 196609:
                            case 196610:
                            case 196612:
                            case 196614:
                                Reference reference = new Reference(row, column, row2, column2);
                                if (pivotTable.GetTableRange().IsIntersected(ref reference))
                                {
                                    // When we load the worksheet for Excel.
                                    return true;
                                }
                                break;
                        }
                        break;
                    case Actions.Cell:
                        {
                            switch (actionData._actionDetails)
                            {
                                case 131072:
                                    var targetCell = worksheet.Cells[row, column];
                                    var pivotCell = targetCell.PivotCell;
                                    if (!PivotTableHelper.IsEditable(pivotCell))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.EditPivotCell"));
                                        return true;
                                    }
                                    break;
                                case 131073:
                                    Reference pivotTableRange = pivotTable.Layout.Range;
                                    if (pivotTableRange.Contains(row, column))
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                        return true;
                                    }
                                    if (pivotTable.Layout.GetPageFieldIndex(row, column, out _) >= 0)
                                    {
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.CannotSetFormula"));
                                        return true;
                                    }
                                    break;
                            }
                        }
                        break;
                    case Actions.Sort:
                        {
                            var pivotTableRange = pivotTable.GetTableRange();
                            if (pivotTableRange.IsIntersected(actionData._row, actionData._column, actionData._row2, actionData._column2))
                            {
                                actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                return true;
                            }
                        }
                        break;
                }
                return false;
            }

            /// <summary>
            /// Check that table can be created at target range
            /// </summary>
            private bool ValidateNewTableRange(ref ActionData actionData, SpreadsheetPivotTable table, Reference newTableRange, bool copy)
            {
                ActionManager actionManager = actionData._targetWorksheet._actionManager;
                RTree<ActionNode>.RTreeNode[] rangeNodes;
                int rangeCount;
                rangeNodes = actionManager.QueryObjectRanges(newTableRange.Row, newTableRange.Column, newTableRange.Row2, newTableRange.Column2, true, ActionObserverType.Any, out rangeCount);
                if (rangeCount != 0)
                {
                    for (int i = 0; i != rangeCount; i++)
                    {
                        ActionNode dataNode = actionManager.GetActionNode(rangeNodes[i].Index);
                        if (copy || actionData._targetWorksheet != actionData._worksheet || !actionData.IsSourceOverlap(ref rangeNodes[i]))
                        {
                            if (!actionData.IsTargetOverlap(ref rangeNodes[i]))
                            {
                                switch (dataNode.Type)
                                {
                                    case ActionObserverType.Table:
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.OverlappedTable"));
                                        return false;
                                    case ActionObserverType.ArrayFormula:
                                        actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("AF.ChangePart"));
                                        return false;
                                    case ActionObserverType.PivotTable:
                                        var otherTable = (PivotTable)dataNode.AssociatedObject;
                                        if (otherTable != table || copy)
                                        {
                                            actionData.Result = new ActionResult<object>(Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange"));
                                            return false;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                return true;
            }

            private bool CanProcessTableAtTargetRange(ref ActionData actionData, int targetRow, int targetColumn, int targetRow2, int targetColumn2, bool isMoving)
            {
                if (actionData.ChangingPivotTables == null || actionData.ChangingPivotTables.Count == 0)
                    return true;

                bool transferContents = (actionData._options & BaseManipulationOptions.Contents) == BaseManipulationOptions.Contents;
                if (transferContents && actionData._copyType != Worksheet.CopyType.SaveState && actionData._copyType != Worksheet.CopyType.SaveStateMoving && actionData._copyType != Worksheet.CopyType.Undoing)
                {
                    var tables = actionData.TargetWorksheet._actionManager.QueryObjects<Table>(targetRow, targetColumn, targetRow2, targetColumn2, true, ActionObserverType.Table, out var tableCount);

                    if (!isMoving)
                    {
                        return tableCount == 0;
                    }
                    else
                    {
                        for (int j = 0; j < tableCount; j++)
                        {
                            Reference tableRange = tables[j].Range;
                            if (targetRow > tableRange.Row && targetRow <= tableRange.Row2 && targetColumn > tableRange.Column && targetColumn <= tableRange.Column2)
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }

            private bool IsIntersectedByFilterRange(PivotTable pivotTable, Reference reference)
            {
                return IsIntersectedByFilterRange(pivotTable, reference.Row, reference.Column, reference.Row2, reference.Column2);
            }

            private bool IsIntersectedByFilterRange(PivotTable pivotTable, int row, int column, int row2, int column2)
            {
                var filterRanges = pivotTable.Layout.GetFilterRanges();
                if (filterRanges != null)
                {
                    for (int i = 0; i < filterRanges.Length; i++)
                    {
                        if (filterRanges[i].IsIntersected(row, column, row2, column2))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            private void RefineAccessibleRangeReference(Worksheet worksheet, ref int row, ref int column, ref int row2, ref int column2)
            {
                worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

                if (row2 >= worksheet.RowCount)
                {
                    row2 = worksheet.RowCount - 1;
                }

                if (column2 >= worksheet.ColumnCount)
                {
                    column2 = worksheet.ColumnCount - 1;
                }
            }

            private void AddProcessingPivotTable(ref ActionData actionData, PivotTable table)
            {
                if (actionData._copyType != Worksheet.CopyType.SaveState && actionData._copyType != Worksheet.CopyType.SaveStateMoving && actionData._copyType != Worksheet.CopyType.Undoing)
                {
                    actionData.AddChangingPivotTable(table);
                }
            }

            protected internal override bool ShouldStopProcessing(Worksheet worksheet, ref ActionData rangeActionData)
            {
                return false;
            }
        }

        private PivotCacheDefinition _pivotCache;

        private protected PivotFieldCollection _pivotFields;

        private DynamicArray<int> _rowFields;
        private DynamicArray<int> _colFields;
        private DynamicArray<PivotDataField> _dataFields;
        private DynamicArray<PivotPageField> _pageFields;

        private RowColumnItems _colItems;
        private RowColumnItems _rowItems;

        // Maintains the default options
        private PivotTableOptions _options = PivotTableOptions.ShowMissing
                                             | PivotTableOptions.ShowItems
                                             | PivotTableOptions.ShowCalcMbrs
                                             | PivotTableOptions.VisualTotals
                                             | PivotTableOptions.ShowMultipleLabel
                                             | PivotTableOptions.ShowDataDropDown
                                             | PivotTableOptions.ShowDrill
                                             | PivotTableOptions.ShowMemberPropertyTips
                                             | PivotTableOptions.ShowDataTips
                                             | PivotTableOptions.EnableWizard
                                             | PivotTableOptions.EnableDrill
                                             | PivotTableOptions.EnableFieldProperties
                                             | PivotTableOptions.PreserveFormatting
                                             | PivotTableOptions.RowGrandTotals
                                             | PivotTableOptions.ColGrandTotals
                                             | PivotTableOptions.ShowDropZones
                                             | PivotTableOptions.ShowHeaders
                                             | PivotTableOptions.Compact
                                             | PivotTableOptions.CompactData
                                             | PivotTableOptions.Immersive
                                             | PivotTableOptions.MultipleFieldFilters
                                             | PivotTableOptions.CustomListSort
                                             | PivotTableOptions.EnabledSubtotalsDefault
                                             | PivotTableOptions.SubtotalsOnTopDefault;

        private int _pageWrap;
        private int _indentCharacters = 1;
        private SummationValuesPivotField _summationValuesField;
        private PivotLayout _pivotLayout;
        private string _missingCaption;
        private string _errorCaption;
        private PivotValue _emptyCellValue;
        private PivotValue _errorCellValue;

        private DynamicArray<PivotFilter> _filters;

        // _columnFilterIndexBitmap is the column fields' index bitmap.
        // _rowFilterIndexBitmap is the row fields' index bitmap.
        private DynamicArray<int> _columnFilterIndexBitmap;
        private DynamicArray<int> _rowFilterIndexBitmap;
        private DynamicArray<int> _filterIndexBitmap;

        // The page field's index bitmap.
        private DynamicArray<int> _pageFilterIndexBitmap;

        // _valueFilterIndexBitmap is the filtered index bitmap of intersection of row/column fields which is applyed by value filter.
        // _columnValueFilterIndexBitmap is the filtered index bitmap of column fields which is applyed by value filter.
        // _rowValueFilterIndexBitmap is the filtered index bitmap of row fields which is applyed by value filter.
        private DynamicArray<int> _valueFilterIndexBitmap;
        private DynamicArray<int> _columnValueFilterIndexBitmap;
        private DynamicArray<int> _rowValueFilterIndexBitmap;
        private DynamicArray<int>[] _valueFilterIndexBitmaps;
        private bool _rowContainsCalculatedItem;
        private bool _columnContainsCalculatedItem;
        private bool _containsCalculatedItem;
        private bool? _hasCalculatedItems;

        protected abstract bool Generate(PivotLayout pivotLayout, PivotLayout oldLayout, bool update, out string errorMessage);

        protected internal abstract void RemoveNumFmt(int numberFormatId);

        protected internal abstract void IncreaseNumFmtRefCount(int numberFormatId);

        protected internal abstract void SetNumberFormat(PivotDataField pivotDataField, NumberFormat numberFormat);

        protected internal abstract PivotDataField AddDataField(PivotField pivotField, ConsolidationFunction consolidationFunction, string name, int pos = -1);

        internal PivotTable()
        {
            _pivotFields = new PivotFieldCollection(this);
            _rowFields = new DynamicArray<int>(0);
            _colFields = new DynamicArray<int>(0);
            _dataFields = new DynamicArray<PivotDataField>(0);
            _pageFields = new DynamicArray<PivotPageField>(0);
            _filters = new DynamicArray<PivotFilter>(0);
            _rowItems = new RowColumnItems();
            _colItems = new RowColumnItems();
            _filterIndexBitmap._size = _columnFilterIndexBitmap._size = _rowFilterIndexBitmap._size = _pageFilterIndexBitmap._size = -1;
        }

        private protected virtual void BackupGeneratedPivotTable(PivotTable sourcePivotTable, PivotTable targetPivotTable) { }

        internal virtual void CopyTo(PivotTable other)
        {
            CopyFieldDataTo(other);
            other._pageWrap = _pageWrap;
            other.Indent = Indent;
            other._errorCaption = _errorCaption;
            other._missingCaption = _missingCaption;
            other._options = _options;
        }

        private void CopyFilterTo(PivotTable other)
        {
            if (_filters._size > 0)
            {
                other._filters = new DynamicArray<PivotFilter>(_filters._size);

                for (int i = 0; i < _filters._size; i++)
                {
                    var filter = _filters._innerArray[i].Clone(other);
                    other.AddFilterCore(ref filter);
                }
            }
        }

        internal void CopyFieldDataTo(PivotTable other)
        {
            if (_pivotFields != null)
            {
                other._pivotFields = new PivotFieldCollection(other);
                for (var i = 0; i < _pivotFields.Count; i++)
                {
                    var field = _pivotFields[i];
                    var cacheField = field.CacheField;
                    other.AddPivotField(_pivotFields[i].CloneInternal(other._pivotCache[i]));
                }
            }
            other._rowFields = _rowFields.Clone();
            other._colFields = _colFields.Clone();
            other._summationValuesField = _summationValuesField == null ? null : _summationValuesField.Clone(other);

            if (_dataFields._size > 0)
            {
                other._dataFields = new DynamicArray<PivotDataField>(_dataFields._size);

                for (int i = 0; i < _dataFields._size; i++)
                {
                    var dataField = _dataFields._innerArray[i].Clone();
                    other.AddDataFieldCore(dataField);
                }
            }

            if (_pageFields._size > 0)
            {
                other._pageFields = new DynamicArray<PivotPageField>(_pageFields._size);

                for (int i = 0; i < _pageFields._size; i++)
                {
                    var pivotField = _pageFields._innerArray[i].Clone();
                    other.AddPageFieldCore(pivotField);
                }
            }

            CopyFilterTo(other);
        }

        internal virtual void MoveTo(Worksheet targetWorksheet, int row, int column)
        {
        }

        internal RowColumnItems RowItems
        {
            get { return _rowItems; }
            set { _rowItems = value; }
        }

        internal RowColumnItems ColumnItems
        {
            get { return _colItems; }
            set { _colItems = value; }
        }

        internal string MissingCaption
        {
            get { return _missingCaption; }
            set
            {
                if (_missingCaption != value)
                {
                    _missingCaption = value;
                    _emptyCellValue = default;
                }
            }
        }

        public int PageFieldWrapCount
        {
            get { return _pageWrap; }
            set { _pageWrap = value; }
        }

        internal string ErrorCaption
        {
            get { return _errorCaption; }
            set
            {
                if (_errorCaption != value)
                {
                    _errorCaption = value;
                    _errorCellValue = default;
                }
            }
        }

        internal PivotTableOptions Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
                if (_summationValuesField != null)
                    _summationValuesField.Options = 0;
            }
        }

        internal int Indent
        {
            get { return _indentCharacters == 0 ? 127 : _indentCharacters - 1; }
            set { _indentCharacters = value == 127 ? 0 : value + 1; }
        }

        internal int IndentCharacters
        {
            get { return _indentCharacters; }
            set
            {
                _indentCharacters = value;
            }
        }

        internal bool DisplayFieldCaptions
        {
            get
            {
                return (_options & PivotTableOptions.ShowHeaders) != 0;
            }
        }

        internal bool ShowGrandTotalForRows
        {
            get
            {
                return (_options & PivotTableOptions.ColGrandTotals) != 0;
            }
        }

        internal bool ShowGrandTotalForColumns
        {
            get
            {
                return (_options & PivotTableOptions.RowGrandTotals) != 0;
            }
        }

        internal bool UseCustomListSorting
        {
            get
            {
                return (_options & PivotTableOptions.CustomListSort) != 0;
            }
        }

        internal bool ShowErrorValueAs
        {
            get
            {
                return (_options & PivotTableOptions.ShowError) != 0;
            }
        }

        internal bool ShowEmptyValueAs
        {
            get
            {
                return (_options & PivotTableOptions.ShowMissing) != 0;
            }
        }

        internal bool DataOnRows
        {
            get
            {
                return (_options & PivotTableOptions.DataOnRows) != 0;
            }
            set
            {
                if (value)
                {
                    _options |= PivotTableOptions.DataOnRows;
                }
                else
                {
                    _options &= ~PivotTableOptions.DataOnRows;
                }
            }
        }

        internal PivotField AddCalculatedField(PivotCacheField field)
        {
            _pivotCache.Add(field);
            return _pivotFields[_pivotFields.Count - 1];
        }

        internal void RemoveCalculatedField(PivotField calculatedField)
        {
            var fieldIndex = calculatedField.FieldIndex;
            _pivotCache.RemoveCacheField(calculatedField.CacheField.FieldIndex, -1);
            for (int i = _dataFields._size - 1; i >= 0; i--)
            {
                var pdf = _dataFields._innerArray[i];
                if (pdf.DataFieldIndex == fieldIndex)
                {
                    RemoveDataField(pdf);
                }
            }
        }

        internal PivotValue EmptyCellValue
        {
            get
            {
                if (_emptyCellValue.Type == PivotValueType.Empty)
                {
                    if ((_options & PivotTableOptions.ShowMissing) != 0)
                    {
                        _emptyCellValue = ShowEmptyValueAs
                        ? PivotValue.FromText(MissingCaption)
                        : PivotValue.Zero;
                    }
                    else
                    {
                        return _emptyCellValue = new PivotValue(0.0);
                    }
                }
                return _emptyCellValue;
            }
        }

        internal DynamicArray<PivotFilter> Filters => _filters;

        internal void ClearFilters()
        {
            for (int i = 0, j = FieldCount; i < j; i++)
            {
                var field = _pivotFields[i];
                field.ClearFilters(true);
            }
        }

        internal PivotFilter GetItemFilter(int field)
        {
            return GetItemFilter(field, true);
        }

        internal PivotFilter GetValueFilter(int field)
        {
            return GetItemFilter(field, false);
        }

        private PivotFilter GetItemFilter(int field, bool isItemFilter)
        {
            for (int i = 0; i < _filters._size; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                if (pivotFilter.Field == field && isItemFilter ^ pivotFilter._measureField >= 0)
                {
                    return pivotFilter;
                }
            }
            return null;
        }

        internal int GetFiltersCount(PivotField pivotField)
        {
            if (_filters._size == 0)
            {
                return 0;
            }

            int filterCount = 0;
            var fieldIndex = pivotField.FieldIndex;
            for (int i = 0; i < _filters._size; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                if (pivotFilter.Field == fieldIndex)
                {
                    filterCount++;
                }
            }
            return filterCount;
        }

        private object GetFilterValue(Worksheet worksheet, object value)
        {
            string strValue = value as string;
            if (strValue != null && !string.IsNullOrEmpty(strValue))
            {
                PrimitiveValue primitiveValue = null;
                Expression expression;
                int pos;
                if (UIHelper.ParseInput(worksheet, strValue, null, 0, 0, ref primitiveValue, out expression, out pos, ParseInputMode.Value))
                {
                    return primitiveValue.GetValue();
                }
            }
            return value;
        }

        internal PivotFilter AddFilter(Worksheet worksheet, int fieldIndex, PivotFilterType type, int dataFieldIndex = -1, object value1 = null, object value2 = null, bool? wholeDayFilter = null)
        {
            BasePivotFilterType basePivotFilterType = BasePivotFilterType.CaptionEqual;
            PivotFilter filter = new PivotFilter(this);
            var pivotField = GetField(fieldIndex);
            bool hasCachedItems = !pivotField.CacheField.GetPivotSharedItemsAttributes(_pivotCache, PivotSharedItemsAttributes.ContainsSemiMixedTypes);
            CustomFilterOperator filterOperator = CustomFilterOperator.None;
            CustomFilterOperator secondFilterOperator = CustomFilterOperator.None;

            var autoFilter = filter._autoFilter = (PivotTableAutoFilter)((IAutoFilterOwner)filter).CreateAutoFilter(worksheet, -1, -1, -1, -1);
            bool filterByAnd = true;
            switch (type)
            {
                case PivotFilterType.TopCount:
                case PivotFilterType.BottomCount:
                    {
                        basePivotFilterType = BasePivotFilterType.Count;
                        var pivotTableTop10Filter = ((IFilterCreator)autoFilter).CreateTop10Filter();
                        var topOrder = pivotTableTop10Filter._topOrder = type == PivotFilterType.TopCount;

                        var value = Convert.ToInt32(value1, SpreadsheetHelper.InvariantCultureInfo);
                        pivotTableTop10Filter._value = value;
                        pivotTableTop10Filter._filterByPercent = type == PivotFilterType.BottomPercent || type == PivotFilterType.TopPercent;
                        autoFilter.AddFilter(0, pivotTableTop10Filter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.TopPercent:
                case PivotFilterType.BottomPercent:
                    {
                        basePivotFilterType = BasePivotFilterType.Percent;
                        var pivotTableTop10Filter = ((IFilterCreator)autoFilter).CreateTop10Filter();
                        var topOrder = pivotTableTop10Filter._topOrder = type == PivotFilterType.TopPercent;

                        var value = Convert.ToInt32(value1, SpreadsheetHelper.InvariantCultureInfo);
                        pivotTableTop10Filter._value = value;
                        pivotTableTop10Filter._filterByPercent = type == PivotFilterType.BottomPercent || type == PivotFilterType.TopPercent;
                        autoFilter.AddFilter(0, pivotTableTop10Filter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.TopSum:
                case PivotFilterType.BottomSum:
                    {
                        basePivotFilterType = BasePivotFilterType.Sum;
                        var pivotTableTop10Filter = ((IFilterCreator)autoFilter).CreateTop10Filter();
                        var topOrder = pivotTableTop10Filter._topOrder = type == PivotFilterType.TopSum;
                        var value = Convert.ToInt32(value1, SpreadsheetHelper.InvariantCultureInfo);
                        pivotTableTop10Filter._value = value;
                        pivotTableTop10Filter._filterByPercent = type == PivotFilterType.BottomPercent || type == PivotFilterType.TopPercent;
                        autoFilter.AddFilter(0, pivotTableTop10Filter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.CaptionEquals:
                    {
                        filter._label = value1?.ToString() ?? string.Empty;
                        basePivotFilterType = BasePivotFilterType.CaptionEqual;
                        var multiValuesFilter = ((IFilterCreator)autoFilter).CreateMultiValuesFilter();
                        value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                        var multiStr = value1?.ToString() ?? string.Empty;
                        if (string.IsNullOrEmpty(multiStr))
                            multiValuesFilter.FilterByBlank = true;
                        else
                            multiValuesFilter.Add(multiStr);

                        autoFilter.AddFilter(0, multiValuesFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.CaptionDoesNotEqual:
                    {
                        var label = value1?.ToString() ?? string.Empty;
                        filter._label = label;
                        basePivotFilterType = BasePivotFilterType.CaptionNotEqual;
                        filterOperator = CustomFilterOperator.DoesNotEquals;
                        value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : string.IsNullOrEmpty(label) ? " " : value1;
                    }
                    break;
                case PivotFilterType.CaptionBeginsWith:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionBeginsWith;
                    filterOperator = CustomFilterOperator.Equals;
                    value1 = string.Format("{0}*", value1);
                    break;
                case PivotFilterType.CaptionDoesNotBeginWith:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionNotBeginsWith;
                    filterOperator = CustomFilterOperator.DoesNotEquals;
                    value1 = string.Format("{0}*", value1);
                    break;
                case PivotFilterType.CaptionEndsWith:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionEndsWith;
                    filterOperator = CustomFilterOperator.Equals;
                    value1 = string.Format("*{0}", value1);
                    break;
                case PivotFilterType.CaptionDoesNotEndWith:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionNotEndsWith;
                    filterOperator = CustomFilterOperator.DoesNotEquals;
                    value1 = string.Format("*{0}", value1);
                    break;
                case PivotFilterType.CaptionContains:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionContains;
                    filterOperator = CustomFilterOperator.Equals;
                    value1 = string.Format("*{0}*", value1);
                    break;
                case PivotFilterType.CaptionDoesNotContain:
                    filter._label = value1?.ToString() ?? string.Empty;
                    filterOperator = CustomFilterOperator.DoesNotEquals;
                    basePivotFilterType = BasePivotFilterType.CaptionNotContains;
                    value1 = string.Format("*{0}*", value1);
                    break;
                case PivotFilterType.CaptionIsGreaterThan:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionGreaterThan;
                    filterOperator = CustomFilterOperator.GreaterThan;
                    value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                    break;
                case PivotFilterType.CaptionIsGreaterThanOrEqualTo:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionGreaterThanOrEqual;
                    filterOperator = CustomFilterOperator.GreaterThanOrEqual;
                    value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                    break;
                case PivotFilterType.CaptionIsLessThan:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionLessThan;
                    filterOperator = CustomFilterOperator.LessThan;
                    value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                    break;
                case PivotFilterType.CaptionIsLessThanOrEqualTo:
                    filter._label = value1?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionLessThanOrEqual;
                    filterOperator = CustomFilterOperator.LessThanOrEqual;
                    value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                    break;
                case PivotFilterType.CaptionIsBetween:
                    {
                        filter._label = value1?.ToString() ?? string.Empty;
                        filter._label2 = value2?.ToString() ?? string.Empty;
                        basePivotFilterType = BasePivotFilterType.CaptionBetween;
                        filterOperator = CustomFilterOperator.GreaterThanOrEqual;
                        secondFilterOperator = CustomFilterOperator.LessThanOrEqual;
                        value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                        value2 = hasCachedItems ? this.GetFilterValue(worksheet, value2) : value2;
                    }
                    break;
                case PivotFilterType.CaptionIsNotBetween:
                    filter._label = value1?.ToString() ?? string.Empty;
                    filter._label2 = value2?.ToString() ?? string.Empty;
                    basePivotFilterType = BasePivotFilterType.CaptionNotBetween;
                    filterOperator = CustomFilterOperator.LessThan;
                    secondFilterOperator = CustomFilterOperator.GreaterThan;
                    value1 = hasCachedItems ? this.GetFilterValue(worksheet, value1) : value1;
                    value2 = hasCachedItems ? this.GetFilterValue(worksheet, value2) : value2;
                    filterByAnd = false;
                    break;
                case PivotFilterType.ValueEquals:
                    basePivotFilterType = BasePivotFilterType.ValueEqual;
                    filterOperator = CustomFilterOperator.Equals;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.ValueDoesNotEqual:
                    basePivotFilterType = BasePivotFilterType.ValueNotEqual;
                    filterOperator = CustomFilterOperator.DoesNotEquals;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.ValueIsGreaterThan:
                    basePivotFilterType = BasePivotFilterType.ValueGreaterThan;
                    filterOperator = CustomFilterOperator.GreaterThan;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.ValueIsGreaterThanOrEqualTo:
                    basePivotFilterType = BasePivotFilterType.ValueGreaterThanOrEqual;
                    filterOperator = CustomFilterOperator.GreaterThanOrEqual;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.ValueIsLessThan:
                    basePivotFilterType = BasePivotFilterType.ValueLessThan;
                    filterOperator = CustomFilterOperator.LessThan;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.ValueIsLessThanOrEqualTo:
                    basePivotFilterType = BasePivotFilterType.ValueLessThanOrEqual;
                    filterOperator = CustomFilterOperator.LessThanOrEqual;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.ValueIsBetween:
                    basePivotFilterType = BasePivotFilterType.ValueBetween;
                    filterOperator = CustomFilterOperator.GreaterThanOrEqual;
                    secondFilterOperator = CustomFilterOperator.LessThanOrEqual;
                    value1 = this.GetFilterValue(worksheet, value1);
                    value2 = this.GetFilterValue(worksheet, value2);
                    break;
                case PivotFilterType.ValueIsNotBetween:
                    basePivotFilterType = BasePivotFilterType.ValueNotBetween;
                    filterOperator = CustomFilterOperator.LessThan;
                    secondFilterOperator = CustomFilterOperator.GreaterThan;
                    value1 = this.GetFilterValue(worksheet, value1);
                    value2 = this.GetFilterValue(worksheet, value2);
                    filterByAnd = false;
                    break;
                case PivotFilterType.SpecificDate:
                    basePivotFilterType = BasePivotFilterType.DateEqual;
                    filterOperator = CustomFilterOperator.Equals;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.NotSpecificDate:
                    basePivotFilterType = BasePivotFilterType.DateNotEqual;
                    filterOperator = CustomFilterOperator.DoesNotEquals;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.Before:
                    basePivotFilterType = BasePivotFilterType.DateOlderThan;
                    filterOperator = CustomFilterOperator.LessThan;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.After:
                    basePivotFilterType = BasePivotFilterType.DateNewerThan;
                    filterOperator = CustomFilterOperator.GreaterThan;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.DateBetween:
                    basePivotFilterType = BasePivotFilterType.DateBetween;
                    filterOperator = CustomFilterOperator.GreaterThanOrEqual;
                    secondFilterOperator = CustomFilterOperator.LessThanOrEqual;
                    value1 = this.GetFilterValue(worksheet, value1);
                    value2 = this.GetFilterValue(worksheet, value2);
                    break;
                case PivotFilterType.DateNotBetween:
                    basePivotFilterType = BasePivotFilterType.DateNotBetween;
                    filterOperator = CustomFilterOperator.LessThan;
                    secondFilterOperator = CustomFilterOperator.GreaterThan;
                    value1 = this.GetFilterValue(worksheet, value1);
                    value2 = this.GetFilterValue(worksheet, value2);
                    filterByAnd = false;
                    break;
                case PivotFilterType.BeforeOrEqualTo:
                    basePivotFilterType = BasePivotFilterType.DateOlderThanOrEqual;
                    filterOperator = CustomFilterOperator.LessThanOrEqual;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.AfterOrEqualTo:
                    basePivotFilterType = BasePivotFilterType.DateNewerThanOrEqual;
                    filterOperator = CustomFilterOperator.GreaterThanOrEqual;
                    value1 = this.GetFilterValue(worksheet, value1);
                    break;
                case PivotFilterType.DateTomorrow:
                    basePivotFilterType = BasePivotFilterType.Tomorrow;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Tomorrow;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateToday:
                    basePivotFilterType = BasePivotFilterType.Today;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Today;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateYesterday:
                    basePivotFilterType = BasePivotFilterType.Yesterday;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Yesterday;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateNextWeek:
                    basePivotFilterType = BasePivotFilterType.NextWeek;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.NextWeek;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateThisWeek:
                    basePivotFilterType = BasePivotFilterType.ThisWeek;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.ThisWeek;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateLastWeek:
                    basePivotFilterType = BasePivotFilterType.LastWeek;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.LastWeek;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateNextMonth:
                    basePivotFilterType = BasePivotFilterType.NextMonth;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.NextMonth;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateThisMonth:
                    basePivotFilterType = BasePivotFilterType.ThisMonth;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.ThisMonth;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateLastMonth:
                    basePivotFilterType = BasePivotFilterType.LastMonth;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.LastMonth;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateNextQuarter:
                    basePivotFilterType = BasePivotFilterType.NextQuarter;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.NextQuarter;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateThisQuarter:
                    basePivotFilterType = BasePivotFilterType.ThisQuarter;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.ThisQuarter;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateLastQuarter:
                    basePivotFilterType = BasePivotFilterType.LastQuarter;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.LastQuarter;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateNextYear:
                    basePivotFilterType = BasePivotFilterType.NextYear;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.NextYear;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateThisYear:
                    basePivotFilterType = BasePivotFilterType.ThisYear;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.ThisYear;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.DateLastYear:
                    basePivotFilterType = BasePivotFilterType.LastYear;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.LastYear;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodJanuary:
                    basePivotFilterType = BasePivotFilterType.M1;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.January;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodFebruary:
                    basePivotFilterType = BasePivotFilterType.M2;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.February;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodMarch:
                    basePivotFilterType = BasePivotFilterType.M3;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.March;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodApril:
                    basePivotFilterType = BasePivotFilterType.M4;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.April;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodMay:
                    basePivotFilterType = BasePivotFilterType.M5;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.May;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodJune:
                    basePivotFilterType = BasePivotFilterType.M6;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.June;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodJuly:
                    basePivotFilterType = BasePivotFilterType.M7;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.July;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodAugust:
                    basePivotFilterType = BasePivotFilterType.M8;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.August;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodSeptember:
                    basePivotFilterType = BasePivotFilterType.M9;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.September;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodOctober:
                    basePivotFilterType = BasePivotFilterType.M10;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.October;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodNovember:
                    basePivotFilterType = BasePivotFilterType.M11;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.November;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodDecember:
                    basePivotFilterType = BasePivotFilterType.M12;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.December;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.YearToDate:
                    basePivotFilterType = BasePivotFilterType.YearToDate;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.YearToDate;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodQuarter1:
                    basePivotFilterType = BasePivotFilterType.Q1;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Quarter1;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodQuarter2:
                    basePivotFilterType = BasePivotFilterType.Q2;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Quarter2;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodQuarter3:
                    basePivotFilterType = BasePivotFilterType.Q3;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Quarter3;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                case PivotFilterType.AllDatesInPeriodQuarter4:
                    basePivotFilterType = BasePivotFilterType.Q4;
                    {
                        var dynamicFilter = ((IFilterCreator)autoFilter).CreateDynamicFilter();
                        dynamicFilter._type = DynamicFilterType.Quarter4;
                        autoFilter.AddFilter(0, dynamicFilter, false, true, true, false);
                    }
                    break;
                default:
                    break;
            }

            if (filterOperator != CustomFilterOperator.None)
            {
                CustomFilterCriteria filterCriteria;
                if (!TryGetCustomFilterCriteria(filterOperator, value1, out filterCriteria))
                    return null;

                CustomFilterCriteria filterCriteria2 = default;
                bool hasSecondCriteria = secondFilterOperator != CustomFilterOperator.None && value2 != null;
                if (hasSecondCriteria && !TryGetCustomFilterCriteria(secondFilterOperator, value2, out filterCriteria2))
                    return null;

                var customfilter = ((IFilterCreator)autoFilter).CreateCustomFilter();
                customfilter._firstCriteria = filterCriteria;
                if (hasSecondCriteria)
                {
                    customfilter._secondCriteria = filterCriteria2;
                    customfilter._isAndRelationship = filterByAnd;
                }
                autoFilter.AddFilter(0, customfilter, false, true, true, false);
            }

            filter._type = basePivotFilterType;
            filter.Field = fieldIndex;
            filter._measureField = dataFieldIndex;
            this.AddFilterCore(ref filter);

            if (wholeDayFilter != null)
                filter._useWholeDay = wholeDayFilter.Value;

            return filter;
        }

        private bool TryGetCustomFilterCriteria(CustomFilterOperator customFilter, object criteria1, out CustomFilterCriteria customFilterCriteria)
        {
            var stringValue = criteria1 as string;
            if (stringValue != null)
            {
                customFilterCriteria = CustomFilterCriteria.CreateCustomPivotFilterCriteria(customFilter, stringValue);
                return true;
            }
            else
            {
                var primitiveValue = new PrimitiveValue();
                primitiveValue.SetValue(criteria1, false);
                var valueType = primitiveValue._valueType;
                if (valueType == ValueType.Error ||
                    valueType == ValueType.Logical ||
                    valueType == ValueType.Number ||
                    valueType == ValueType.DateTime ||
                    valueType == ValueType.Text)
                {
                    customFilterCriteria = new CustomFilterCriteria(customFilter, primitiveValue);
                    return true;
                }
                customFilterCriteria = new CustomFilterCriteria();
                return false;
            }
        }

        internal IPivotFilter GetPivotFilters(PivotField pivotField, int index)
        {
            List<IPivotFilter> pivotFilterList = new List<IPivotFilter>();
            int count = -1;
            var fieldIndex = pivotField.FieldIndex;
            for (int i = 0; i < _filters._size; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                if (pivotFilter.Field == fieldIndex)
                {
                    count++;
                    if (count == index)
                    {
                        return pivotFilter;
                    }
                }
            }
            return null;
        }

        internal PivotValue ErrorCellValue
        {
            get
            {
                if (_errorCellValue.Type == PivotValueType.Empty)
                {
                    _errorCellValue = ShowErrorValueAs ? PivotValue.FromText(ErrorCaption) : PivotValue.Zero;
                }

                return _errorCellValue;
            }
        }

        internal bool ShowErrorValues
        {
            get
            {
                return (_options & PivotTableOptions.ShowError) != 0;
            }
        }

        internal PivotLayout Layout
        {
            get => _pivotLayout;
            private protected set
            {
                value.ClearCacheData();
                _pivotLayout = value;
            }
        }

        internal int DataFieldCount => _dataFields._size;

        internal int PageFieldCount => _pageFields._size;

        internal int ColumnFieldCount => _colFields._size;

        internal int RowFieldCount => _rowFields._size;

        internal int FilterCount => _filters._size;

        internal virtual string GetSummationCaption()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.SummationValuesCaption");
        }

        internal SummationValuesPivotField SummationValuesPivotField
        {
            get
            {
                var @field = _summationValuesField;
                if (@field == null)
                {
                    return _summationValuesField = new SummationValuesPivotField(this);
                }

                return @field;
            }
        }

        internal virtual void Attach(PivotCacheDefinition pivotCache)
        {
            _pivotCache = pivotCache;
        }

        internal PivotCacheDefinition PivotCache => _pivotCache;

        internal PivotFieldCollection PivotFields => _pivotFields ?? (_pivotFields = new PivotFieldCollection(this));

        public bool IsCompactLayout
        {
            get
            {
                return (_options & (PivotTableOptions.Compact | PivotTableOptions.Outline)) == (PivotTableOptions.Compact | PivotTableOptions.Outline);
            }
        }

        internal void AddPivotField(PivotField field)
        {
            field.PivotTable = this;
            var pivotFields = PivotFields;
            field.FieldIndex = pivotFields.Count;
            pivotFields.TryAdd(field);
            _hasCalculatedItems = null;
        }

        internal void RemoveRowField(int fieldIndex)
        {
            _rowFields.Remove(fieldIndex);
            var pivotField = GetField(fieldIndex);
            if (pivotField != null)
            {
                OnFieldHidden(pivotField);
                pivotField.Orientation = PivotFieldOrientation.Hidden;
                this.UpdateRowPositions(pivotField.Position);
            }
        }

        private void OnFieldHidden(PivotField field)
        {
            if (field != _summationValuesField)
            {
                bool isFiltered = field.IsFiltered();
                if (!isFiltered)
                {
                    var cacheField = field.CacheField;
                    if (cacheField != null && cacheField.IsGroupField && cacheField.GetMappingIndexes() == null)
                    {
                        var baseField = this.GetFieldCore(cacheField.BaseField);
                        if (baseField != null && baseField.IsFiltered())
                            isFiltered = true;
                    }
                }

                if (isFiltered)
                {
                    this.ClearFilterIndexBitmapCacheData(field.Orientation);
                }
            }
        }

        internal void RemoveColumnField(int fieldIndex)
        {
            _colFields.Remove(fieldIndex);
            var pivotField = GetField(fieldIndex);
            if (pivotField != null)
            {
                OnFieldHidden(pivotField);
                pivotField.Orientation = PivotFieldOrientation.Hidden;
                this.UpdateColumnPositions(pivotField.Position);
            }
        }

        internal void RemoveDataField(PivotDataField pivotDataField)
        {
            int pos = pivotDataField.Position;
            RemoveSortValues(pos);
            RemoveValueFilters(pos);
            RemoveDataFieldCore(pivotDataField);
            OnRemovedDataField(pivotDataField);
            var dataFieldPivotFieldIndex = pivotDataField.DataFieldIndex;
            int count = _dataFields._size;
            for (int index = 0; index < count; index++)
            {
                if (_dataFields._innerArray[index].DataFieldIndex == dataFieldPivotFieldIndex)
                {
                    return;
                }
            }
            var field = this.GetField(dataFieldPivotFieldIndex);
            field.Options &= ~PivotFieldOptions.DataField;
        }

        private void RemoveDataFieldCore(PivotDataField pivotDataField)
        {
            _dataFields.Remove(pivotDataField);
        }

        internal void UpdateDataFieldPosition(PivotDataField pivotDataField, int newPosition)
        {
            int oldPosition = pivotDataField.Position;
            if (oldPosition != newPosition)
            {
                RemoveDataFieldCore(pivotDataField);
                this.AddDataFieldCore(pivotDataField, newPosition);
                UpdateDataPositions(Math.Min(oldPosition, newPosition));

                int start, end, step;
                if (oldPosition < newPosition)
                {
                    start = oldPosition + 1;
                    end = newPosition;
                    step = -1;
                }
                else
                {
                    start = newPosition;
                    end = oldPosition - 1;
                    step = 1;
                }

                int[] indexMap = ArrayHelper.Generate(_dataFields._size);
                indexMap[oldPosition] = newPosition;
                for (int i = start; i <= end; i++)
                {
                    indexMap[i] = i + step;
                }

                var count = _pivotFields.Count;
                for (var i = 0; i < count; i++)
                {
                    var field = _pivotFields[i];
                    field.UpdateSortDataFieldIndex(indexMap);
                }

                for (var i = 0; i < _filters._size; i++)
                {
                    var pivotFilter = _filters._innerArray[i];
                    var measureField = pivotFilter._measureField;
                    if (measureField == oldPosition)
                        pivotFilter._measureField = newPosition;
                    else if (measureField >= start && measureField <= end)
                        pivotFilter._measureField += step;
                }
            }
        }

        private void OnRemovedDataField(PivotDataField pivotDataField)
        {
            int pos = pivotDataField.Position;
            UpdateDataPositions(pos);
            RemoveSortValues(pos);
            RemoveValueFilters(pos);
            UpdateFilterMeasureFields(pos, -1);
            UpdateSortValueMeasureFields(pos, -1);
            RemoveNumFmt(pivotDataField.NumberFormatId);
            pivotDataField.DetachNumberFormat();

            int p = _dataFields._size;
            if (p == 1)
            {
                switch (SummationValuesPivotField.Orientation)
                {
                    case PivotFieldOrientation.Row:
                        RemoveRowField(PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD);
                        _summationValuesField = null;
                        break;
                    case PivotFieldOrientation.Column:
                        RemoveColumnField(PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD);
                        _summationValuesField = null;
                        break;
                }
            }
        }

        internal void RemovePageField(int position)
        {
            var field = _pageFields._innerArray[position].Field;
            _pageFields.RemoveAt(position);
            PivotField pivotField = field == PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD ? SummationValuesPivotField : GetFieldCore(field);
            OnFieldHidden(pivotField);
            pivotField.Orientation = PivotFieldOrientation.Hidden;
            UpdatePagePositions(position);
        }

        internal void RemovePageField(PivotPageField pivotPageField)
        {
            RemovePageField(pivotPageField.Position);
        }

        internal void AddRowField(int fieldIndex, int pos = -1)
        {
            var pivotField = GetField(fieldIndex);
            switch (pivotField.Orientation)
            {
                case PivotFieldOrientation.Page:
                    RemovePageField(GetPageField(pivotField.Position));
                    break;
                case PivotFieldOrientation.Column:
                    RemoveColumnField(fieldIndex);
                    break;
                case PivotFieldOrientation.Row:
                    var prevPos = pivotField.Position;
                    if (prevPos >= 0)
                    {
                        int updatedPos = Math.Min(prevPos, pos < 0 ? _rowFields._size : pos);
                        _rowFields.RemoveAt(pivotField.Position);
                        AddRowFieldCore(fieldIndex, pos);
                        this.UpdateRowPositions(updatedPos);
                        return;
                    }
                    break;
                default:
                    if (pos >= 0)
                    {
                        pivotField.Position = pos;
                        AddRowFieldCore(fieldIndex, pos);
                        this.UpdateRowPositions(pos + 1);
                        return;
                    }
                    else
                    {
                        pivotField.Position = _rowFields._size;
                        AddRowFieldCore(fieldIndex, pos);
                        return;
                    }

            }

            if (pos >= 0)
            {
                pivotField.Position = pos;
                AddRowFieldCore(fieldIndex, pos);
                this.UpdateRowPositions(pos + 1);
            }
            else
            {
                pivotField.Position = _rowFields._size;
                AddRowFieldCore(fieldIndex, pos);
            }
        }

        internal void AddColumnField(int fieldIndex, int pos = -1)
        {
            var pivotField = GetField(fieldIndex);
            switch (pivotField.Orientation)
            {
                case PivotFieldOrientation.Page:
                    RemovePageField(GetPageField(pivotField.Position));
                    break;
                case PivotFieldOrientation.Row:
                    RemoveRowField(fieldIndex);
                    break;
                case PivotFieldOrientation.Column:
                    var prevPos = pivotField.Position;
                    if (prevPos >= 0)
                    {
                        int updatedPos = Math.Min(prevPos, pos < 0 ? _colFields._size : pos);
                        _colFields.RemoveAt(pivotField.Position);
                        AddColumnFieldCore(fieldIndex, pos);
                        this.UpdateColumnPositions(updatedPos);
                        return;
                    }
                    break;
                default:
                    if (pos >= 0)
                    {
                        pivotField.Position = pos;
                        AddColumnFieldCore(fieldIndex, pos);
                        this.UpdateColumnPositions(pos + 1);
                        return;
                    }
                    else
                    {
                        pivotField.Position = _colFields._size;
                        AddColumnFieldCore(fieldIndex, pos);
                        return;
                    }
            }

            if (pos >= 0)
            {
                pivotField.Position = pos;
                AddColumnFieldCore(fieldIndex, pos);
                this.UpdateColumnPositions(pos + 1);
            }
            else
            {
                pivotField.Position = _colFields._size;
                AddColumnFieldCore(fieldIndex, pos);
            }
        }

        private void AddRowFieldCore(int fieldIndex, int pos = -1)
        {
            var pivotField = GetField(fieldIndex);
            pivotField.Orientation = PivotFieldOrientation.Row;
            if (fieldIndex == TOTAL_SUM_VALUES_COLUMN_FIELD)
                DataOnRows = true;

            if (pos < 0)
            {
                _rowFields.Add(fieldIndex);
            }
            else
            {
                _rowFields.Insert(pos, fieldIndex);
            }
        }

        private void AddColumnFieldCore(int fieldIndex, int pos = -1)
        {
            var pivotField = GetField(fieldIndex);
            pivotField.Orientation = PivotFieldOrientation.Column;
            if (fieldIndex == TOTAL_SUM_VALUES_COLUMN_FIELD)
                DataOnRows = false;

            if (pos < 0)
            {
                pivotField.Position = _colFields._size;
                _colFields.Add(fieldIndex);
            }
            else
            {
                _colFields.Insert(pos, fieldIndex);
            }
        }

        internal void AddPageFieldCore(PivotPageField pivotPageField)
        {
            var field = _pivotFields[pivotPageField.Field];
            field.Orientation = PivotFieldOrientation.Page;
            field.Position = pivotPageField.Position;
            _pageFields.Add(ref pivotPageField);
        }

        internal void AddPageField(PivotPageField pivotPageField, int pos = -1)
        {
            var field = _pivotFields[pivotPageField.Field];
            switch (field.Orientation)
            {
                case PivotFieldOrientation.Row:
                    RemoveRowField(field.FieldIndex);
                    break;
                case PivotFieldOrientation.Column:
                    RemoveColumnField(field.FieldIndex);
                    break;
                case PivotFieldOrientation.Page:
                    RemovePageField(GetPageField(field.Position));
                    break;
            }

            if (pos < 0)
            {
                pivotPageField.Position = _pageFields._size;
                AddPageFieldCore(pivotPageField);
            }
            else
            {
                _pageFields.Insert(pos, pivotPageField);
                UpdatePagePositions(pos);
            }

            RemoveFilters(field.FieldIndex, null);
            field.ResetFilterIndexBitmapCache();

            var cacheField = field.CacheField;
            if (cacheField.IsGroupField && cacheField.GetMappingIndexes() == null)
            {
                var baseField = cacheField.BaseField;
                if (baseField != -1 && field.FieldIndex != baseField)
                {
                    var dataField = GetFieldCore(baseField);
                    if (dataField != null)
                    {
                        this.RemoveFilters(dataField.FieldIndex, false);
                        dataField.ResetFilterIndexBitmapCache();
                    }
                }
            }

            field.Orientation = PivotFieldOrientation.Page;
            field.Position = pivotPageField.Position;
        }

        private void AddDataFieldCore(PivotDataField dataField, int position = -1)
        {
            dataField.PivotTable = this;
            _pivotFields[dataField.DataFieldIndex].Options |= PivotFieldOptions.DataField;

            if (position < 0)
            {
                _dataFields.Add(ref dataField);
            }
            else
            {
                _dataFields.Insert(position, dataField);
            }
        }

        internal void AddDataField(PivotDataField pivotDataField, int pos = -1, int summationPos = -1, PivotFieldOrientation? pivotFieldOrientation = null)
        {
            // "TotalSumValue" field
            if (_dataFields._size > 0)
            {
                if (SummationValuesPivotField.Orientation == PivotFieldOrientation.Hidden)
                {
                    if (pivotFieldOrientation == PivotFieldOrientation.Column)
                    {
                        AddColumnField(PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD, summationPos);
                    }
                    else if (pivotFieldOrientation != null)
                    {
                        AddRowField(PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD, summationPos);
                    }
                    else
                    {
                        if ((_options & PivotTableOptions.DataOnRows) == 0)
                            AddColumnField(PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD, summationPos);
                        else
                            AddRowField(PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD, summationPos);
                    }
                }
            }

            pivotDataField.Position = pos < 0 ? _dataFields._size : pos;
            _pivotFields[pivotDataField.DataFieldIndex].Options |= PivotFieldOptions.DataField;
            pivotDataField.PivotTable = this;

            AddDataFieldCore(pivotDataField, pos);
            SetNumberFormat(pivotDataField, pivotDataField.NumberFormat);

            if (pos >= 0)
            {
                this.UpdateDataPositions(pos);
                this.UpdateFilterMeasureFields(pos, 1);
                this.UpdateSortValueMeasureFields(pos, 1);
            }
        }

        private void UpdateDataPositions(int index)
        {
            var innerArray = _dataFields._innerArray;
            int count = _dataFields._size;
            for (; index < count; index++)
            {
                innerArray[index].Position = index;
            }
        }

        private void UpdateRowPositions(int index)
        {
            for (int i = 0; i < index; i++)
            {
                var field = GetRowField(i);
                field.ResetChildrenLabelsFilterIndexBitmap();
            }
            for (int i = RowFieldCount; index < i; index++)
            {
                var field = GetRowField(index);
                field.Position = index;
                field.ResetChildrenLabelsFilterIndexBitmap();
            }
        }

        private void UpdateColumnPositions(int index)
        {
            for (int j = 0; j < index; j++)
            {
                var field = GetColumnField(j);
                field.ResetChildrenLabelsFilterIndexBitmap();
            }
            for (int j = ColumnFieldCount; index < j; index++)
            {
                var field = GetColumnField(index);
                field.Position = index;
                field.ResetChildrenLabelsFilterIndexBitmap();
            }
        }

        private void UpdatePagePositions(int index)
        {
            for (int i = PageFieldCount; index < i; index++)
            {
                var pivotPageField = GetPageField(index);
                pivotPageField.Position = _pivotFields[pivotPageField.Field].Position = index;
            }
        }

        private void UpdateFilterMeasureFields(int index, int offset)
        {
            for (var i = 0; i < _filters._size; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                if (pivotFilter._measureField >= index)
                {
                    pivotFilter._measureField += offset;
                }
            }
        }

        private void UpdateSortValueMeasureFields(int dataFieldIndex, int offset)
        {
            var count = _pivotFields.Count;
            for (var i = 0; i < count; i++)
            {
                var field = _pivotFields[i];
                field.UpdateSortValueMeasureField(dataFieldIndex, offset);
            }
        }

        internal void RemoveFilters(int fieldIndex, bool? isValueFilter)
        {
            var filterList = new List<int>();
            for (int i = 0; i < _filters._size; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                var field = GetFieldCore(pivotFilter.Field);
                if (field.FieldIndex == fieldIndex)
                    if (isValueFilter == null || (isValueFilter.Value && pivotFilter._measureField != -1) || (!isValueFilter.Value && pivotFilter._measureField == -1))
                        filterList.Add(i);
            }

            for (int i = filterList.Count - 1; i >= 0; i--)
            {
                _filters.RemoveAt(filterList[i]);
            }
        }

        internal void RemoveValueFilters(int measureField)
        {
            for (int i = _filters.Length - 1; i >= 0; i--)
            {
                var pivotFilter = _filters._innerArray[i];
                var measureFieldForFilter = pivotFilter._measureField;
                if (measureFieldForFilter >= 0)
                {
                    if (measureField == -1 || measureFieldForFilter == measureField)
                    {
                        _filters.RemoveAt(i);
                        var field = GetFieldCore(pivotFilter.Field);
                        field.ResetFilterIndexBitmapCache();
                    }
                }
            }
        }

        internal void RemoveSortValues(int measureField)
        {
            var count = _pivotFields.Count;
            for (int i = 0; i < count; i++)
            {
                var pivotField = _pivotFields[i];
                var dataFieldIndex = pivotField.SortingFieldIndex();
                if (dataFieldIndex > -1)
                {
                    if (measureField == -1 || dataFieldIndex == measureField)
                    {
                        pivotField.AutoSort(FieldSortType.Manual, -1);
                    }
                }
            }
        }

        internal void AddFilterCore(ref PivotFilter filter, int index = -1)
        {
            if (index == -1)
            {
                _filters.Add(ref filter);
            }
            else
            {
                _filters.Insert(index, filter);
            }
        }

        internal void ReplaceFilters(PivotFilter[] filters)
        {
            _filters = new DynamicArray<PivotFilter>(filters);
            this.ClearFilterIndexBitmapCacheData(null);
        }


        internal void RemoveFilterCore(PivotFilter filter)
        {
            _filters.Remove(filter);
        }

        internal PivotField GetColumnField(int index)
        {
            var fieldIndex = _colFields._innerArray[index];
            if (TOTAL_SUM_VALUES_COLUMN_FIELD != fieldIndex)
            {
                return _pivotFields[fieldIndex];
            }
            else
            {
                return SummationValuesPivotField; // TOTAL_SUM_VALUES_COLUMN_FIELD = -2
            }
        }

        internal PivotCacheField GetColumnCacheField(int index)
        {
            return _pivotCache[_colFields._innerArray[index]];
        }

        internal PivotField GetRowField(int index)
        {
            var fieldIndex = _rowFields._innerArray[index];
            if (TOTAL_SUM_VALUES_COLUMN_FIELD != fieldIndex)
            {
                return _pivotFields[fieldIndex];
            }
            else
            {
                return SummationValuesPivotField; // TOTAL_SUM_VALUES_COLUMN_FIELD = -2
            }
        }

        internal PivotPageField GetPageField(int index)
        {
            return _pageFields._innerArray[index];
        }

        internal PivotCacheField GetRowCacheField(int index)
        {
            return _pivotCache[_rowFields._innerArray[index]];
        }

        internal int FieldCount => _pivotFields.Count;

        internal PivotField GetFieldCore(int index)
        {
            return _pivotFields[index];
        }

        internal PivotDataField GetDataFieldFromSourceField(int sourceField)
        {
            for (int i = 0, j = DataFieldCount; i < j; i++)
            {
                PivotDataField dataField = this.GetDataField(i);
                if (dataField.DataFieldIndex == sourceField)
                {
                    return dataField;
                }
            }
            return null;
        }

        internal PivotField GetField(int fieldIndex)
        {
            if (fieldIndex != PivotTable.TOTAL_SUM_VALUES_COLUMN_FIELD)
            {
                return _pivotFields[fieldIndex];
            }
            else
            {
                return SummationValuesPivotField; // TOTAL_SUM_VALUES_COLUMN_FIELD = -2
            }
        }

        internal PivotDataField GetDataField(int index)
        {
            return _dataFields._innerArray[index];
        }

        internal PivotDataField GetDataField(string name)
        {
            for (int i = 0, j = DataFieldCount; i < j; i++)
            {
                PivotDataField dataField = this.GetDataField(i);
                if (string.Equals(dataField.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return dataField;
                }
                PivotField pivotField = this.GetField(dataField.DataFieldIndex);
                if (string.Equals(pivotField.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return dataField;
                }
            }
            return null;
        }

        internal PivotFilter GetFilter(int index)
        {
            return _filters._innerArray[index];
        }

        public void Refresh(bool update)
        {
            RefreshUI(update);
        }

        internal bool RefreshUI(bool update, bool autoFormat = true)
        {
            return RefreshUI(update, out _, autoFormat);
        }

        internal virtual bool RefreshUI(bool update, out string errorMessage, bool autoFormat = true)
        {
            errorMessage = null;
            var oldPivotLayout = _pivotLayout;
            _pivotLayout = null;

            if (PivotCache.IsAvailable())
            {
                if (update)
                    ResetFilterData();
                SortFieldItems();
                ApplyFilter();
            }
            else
            {
                update = false;
            }

            if (Generate(oldPivotLayout, update, out errorMessage))
                return true;

            _pivotLayout = oldPivotLayout;

            return false;
        }

        private void ResetFilterData()
        {
            for (int i = 0, j = _filters._size; i < j; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                pivotFilter._autoFilter?.ResetData();
            }
        }

        internal bool Generate(bool update)
        {
            return Generate(_pivotLayout, update, out _);
        }

        internal virtual bool Generate(PivotLayout oldLayout, bool update, out string errorMessage)
        {
            errorMessage = null;
            PivotLayout pivotLayout = new PivotLayout(this);
            pivotLayout.Refresh();

            try
            {
                if (this.Generate(pivotLayout, oldLayout, update, out errorMessage))
                    return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Pivottable Generate error: " + e.Message + "\r\nStack Trace:\r\n" + e.StackTrace);
#if DEBUG
                throw;
#endif
            }

            return false;
        }

        private void ApplyFilter()
        {
            int count = _rowFields._size;
            for (int i = 0; i < count; i++)
            {
                var field = GetRowField(i);
                field.Filter(new DynamicArray<int>());
            }

            count = _colFields._size;
            for (int i = 0; i < count; i++)
            {
                var field = GetColumnField(i);
                field.Filter(new DynamicArray<int>());
            }

            count = _pageFields._size;
            for (int i = 0; i < count; i++)
            {
                var pivotPageField = GetPageField(i);
                pivotPageField.ApplyFilter(this);
            }

            count = _filters._size;
            for (int i = 0; i < count; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                if (!pivotFilter.IsValueFilter(this))
                {
                    var field = this.GetFieldCore(pivotFilter.Field);
                    pivotFilter.Apply(field);
                }
            }
        }

        private void SortFieldItems()
        {
            int count = _rowFields._size;
            for (int i = 0; i < count; i++)
            {
                var field = GetRowField(i);
                field.SortItems();
            }

            count = _colFields._size;
            for (int i = 0; i < count; i++)
            {
                var field = GetColumnField(i);
                field.SortItems();
            }
        }

        internal List<PivotFilter> GetValueFilters()
        {
            List<PivotFilter> pivotFilterList = new List<PivotFilter>();
            int count = _filters._size;
            for (int i = 0; i < count; i++)
            {
                var pivotFilter = _filters._innerArray[i];
                if (pivotFilter.IsValueFilter(this))
                {
                    pivotFilterList.Add(pivotFilter);
                }
            }
            return pivotFilterList;
        }

        internal virtual FormatResult FormatValue(PivotValue value, IFormatter formatter)
        {
            switch (value.Type)
            {
                case PivotValueType.Error:
                    return FormatResult.Create(GrapeCity.CalcEngine.FormulaEngine.UnparseError(value.Error), DisplayValueStyle.Text);
                case PivotValueType.Logical:
                    return FormatResult.Create(value.Logical ? "TRUE" : "FALSE", DisplayValueStyle.Text);
                case PivotValueType.Text:
                    {
                        var str = value.Text;
                        if (!string.IsNullOrEmpty(str))
                        {
                            return FormatResult.Create(str, DisplayValueStyle.Text);
                        }
                        goto case PivotValueType.Empty;
                    }
                case PivotValueType.Empty:
                    return FormatResult.Create(PivotTableCustomFilter.EMPTY_VALUE_STRING, DisplayValueStyle.Text);
                case PivotValueType.Number:
                    return formatter.Format(value.Number);
                case PivotValueType.DateTime:
                    return formatter.Format(value.DateTime);
                default:
                    return FormatResult.Failed;
            }
        }

        internal virtual IFormatter GetFormatter(int numFmtId)
        {
            return NumberFormat.GeneralInternal.GetFormatterInternal();
        }

        internal void ExportRowFields(XmlWriter writer)
        {
            var count = _rowFields.Length;
            if (count > 0)
            {
                var ci = SpreadsheetHelper.InvariantCultureInfo;
                writer.WriteStartElement("rowFields");
                writer.WriteAttributeString("count", count.ToString(ci));
                for (int i = 0; i < count; i++)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("x", _rowFields._innerArray[i].ToString(ci));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        internal void ExportColFields(XmlWriter writer)
        {
            int count = _colFields.Length;
            if (count > 0)
            {
                var ci = SpreadsheetHelper.InvariantCultureInfo;
                writer.WriteStartElement("colFields");
                writer.WriteAttributeString("count", count.ToString(ci));
                for (int i = 0; i < count; i++)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("x", _colFields._innerArray[i].ToString(ci));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        internal void ExportPageFields(XmlWriter writer)
        {
            int count = _pageFields.Length;
            if (count > 0)
            {
                var ci = SpreadsheetHelper.InvariantCultureInfo;
                writer.WriteStartElement("pageFields");
                writer.WriteAttributeString("count", count.ToString(ci));
                for (int i = 0; i < count; i++)
                {
                    _pageFields._innerArray[i].Export(writer);
                }
                writer.WriteEndElement();
            }
        }

        internal virtual StyleFormat GetStyleFormatInternal(int row, int column, bool ignoreBorder, out TabularStyleElementType[] tabularStyleElementTypes)
        {
            tabularStyleElementTypes = null;
            return StyleFormat.EmptyInternal;
        }

        internal virtual GrapeCity.CalcEngine.FormulaEngine GetBuiltInFunctionResolver()
        {
            return null;
        }

        internal bool NotifyUI(bool notifyCalcEngine = false)
        {
            return NotifyUI(out _, notifyCalcEngine);
        }

        internal virtual bool NotifyUI(out string errorMessage, bool notifyCalcEngine = false)
        {
            return RefreshUI(true, out errorMessage);
        }

        internal (int[], int) GetRowFieldIndexes()
        {
            return (_rowFields._innerArray, _rowFields._size);
        }

        internal (int[], int) GetColumnFieldIndexes()
        {
            return (_colFields._innerArray, _colFields._size);
        }

        internal void ClearFields()
        {
            _rowFields.Clear();
            _colFields.Clear();
            _pageFields.Clear();
            ClearDataFields();
            for (int i = 0, j = _pivotFields.Count; i < j; i++)
            {
                _pivotFields[i].Orientation = PivotFieldOrientation.Hidden;
            }

            if (_summationValuesField != null)
            {
                if (_summationValuesField.Orientation != PivotFieldOrientation.Hidden)
                {
                    _summationValuesField.Orientation = PivotFieldOrientation.Hidden;
                }
            }
        }

        internal void ClearDataFields()
        {
            RemoveSortValues(-1);
            RemoveValueFilters(-1);
            for (int i = _dataFields.Length - 1; i >= 0; i--)
            {
                var dataField = _dataFields._innerArray[i];
                if (dataField.NumberFormatId >= 0)
                    this.RemoveNumFmt(dataField.NumberFormatId);
                var field = this.GetField(dataField.DataFieldIndex);
                field.Options &= ~PivotFieldOptions.DataField;
            }
            _dataFields.Clear();
        }


        public bool MergeLabels
        {
            get
            {
                return (this.Options & PivotTableOptions.MergeItem) != 0;
            }
            set
            {
                if (value)
                {
                    this.Options |= PivotTableOptions.MergeItem;
                }
                else
                {
                    this.Options &= ~PivotTableOptions.MergeItem;
                }
            }
        }

        public bool ShowValuesRow
        {
            get { return (_options & PivotTableOptions.HideValuesRow) == 0; }
            set
            {
                if (value ^ this.ShowValuesRow)
                {
                    if (value)
                    {
                        _options &= ~PivotTableOptions.HideValuesRow;
                    }
                    else
                    {
                        _options |= PivotTableOptions.HideValuesRow;
                    }
                    NotifyUI(true);
                }
            }
        }

        internal bool IsUsingCalculatedField()
        {
            int count = _dataFields._size;
            for (int i = 0; i < count; i++)
            {
                var dataField = _dataFields._innerArray[i];
                var field = GetField(dataField.DataFieldIndex);
                if (field.CacheField.IsCalculatedField)
                    return true;
            }

            return false;
        }

        internal bool ContainsCalculatedItems()
        {
            if (_hasCalculatedItems != null)
                return _hasCalculatedItems.Value;

            var fieldCount = _pivotFields.Count;
            for (var i = 0; i < fieldCount; i++)
            {
                if (_pivotFields[i].ContainsCalculatedItem())
                {
                    _hasCalculatedItems = true;
                    return true;
                }
            }

            // all pivot items are proved to be non-calc member
            _hasCalculatedItems = false;
            return false;
        }

        internal (PivotFieldOrientation, int) RemovePivotField(int index)
        {
            var pivotField = _pivotFields[index];
            // for recover
            int position = -1;
            var orientation = pivotField.Orientation;
            switch (orientation)
            {
                case PivotFieldOrientation.Row:
                    position = pivotField.Position;
                    RemoveRowField(pivotField.FieldIndex);
                    break;
                case PivotFieldOrientation.Column:
                    position = pivotField.Position;
                    RemoveColumnField(pivotField.FieldIndex);
                    break;
                case PivotFieldOrientation.Page:
                    position = pivotField.Position;
                    RemovePageField(GetPageField(position));
                    break;
            }


            // RemoveFromDataField
            for (int i = DataFieldCount - 1; i >= 0; i--)
            {
                var dataField = GetDataField(i);
                if (dataField.DataFieldIndex == index)
                {
                    RemoveDataField(dataField);
                }
                else if (dataField.DataFieldIndex > index)
                {
                    dataField.DataFieldIndex--;
                }

                if (dataField.HasBaseFieldSetting && dataField.BaseField == index)
                    this.ClearDataFieldCalculation(dataField);
            }

            RemoveFilters(pivotField.FieldIndex, null);

            if (_hasCalculatedItems == true && pivotField.ContainsCalculatedItem())
            {
                _hasCalculatedItems = null;
            }

            _pivotFields.RemoveAt(index);
            UpdateFieldIndex(index);

            return (orientation, position);
        }

        private void UpdateFieldIndex(int index)
        {
            var fieldCount = _pivotFields.Count;
            for (int i = index; i < fieldCount; i++)
            {
                var pivotField = _pivotFields[i];
                pivotField.FieldIndex = i;
                switch (pivotField.Orientation)
                {
                    case PivotFieldOrientation.Row:
                        _rowFields._innerArray[pivotField.Position] = i;
                        break;
                    case PivotFieldOrientation.Column:
                        _colFields._innerArray[pivotField.Position] = i;
                        break;
                    case PivotFieldOrientation.Page:
                        _pageFields._innerArray[pivotField.Position].Field = i;
                        break;
                }
            }
        }

        internal DynamicArray<int> GetPageFilterIndexBitmap()
        {
            if (_pageFilterIndexBitmap._size >= 0)
                return _pageFilterIndexBitmap;

            int[] pageFilterIndexBitmap = null;
            int filterCount = 0;
            var pageFields = _pageFields._innerArray;
            for (int pageFieldIndex = 0, count = _pageFields._size; pageFieldIndex < count; pageFieldIndex++)
            {
                var pageField = pageFields[pageFieldIndex];
                var filterBitmap = pageField.GetFilterIndexBitmap(this);
                pageFilterIndexBitmap = Intersect(pageFilterIndexBitmap, filterCount, filterBitmap, filterBitmap == null ? 0 : filterBitmap.Length, out filterCount);
            }

            return new DynamicArray<int>(pageFilterIndexBitmap, filterCount);
        }

        // filter column fields recursively
        internal (DynamicArray<int>, bool) GetLabelsFilterIndexBitmap()
        {
            if (_filterIndexBitmap._size >= 0)
                return (_filterIndexBitmap, _containsCalculatedItem);
            // _filterIndexBitmap._size will change after the following operations
            var (rowFilterIndexBitmap, rowContainsCalculatedItem) = this.GetLabelsFilterIndexBitmap(true);
            var (colFilterIndexBitmap, colContainsCalculatedItem) = this.GetLabelsFilterIndexBitmap(false);
            _filterIndexBitmap = Intersect(rowFilterIndexBitmap, colFilterIndexBitmap);
            return (_filterIndexBitmap, _containsCalculatedItem = rowContainsCalculatedItem || colContainsCalculatedItem);
        }

        internal (DynamicArray<int>, bool) GetLabelsFilterIndexBitmap(bool isRowField)
        {
            var filterBitmap = isRowField ? _rowFilterIndexBitmap : _columnFilterIndexBitmap;
            if (filterBitmap._size >= 0)
                return (filterBitmap, isRowField ? _rowContainsCalculatedItem : _columnContainsCalculatedItem);

            var (bitmap, containsCalculatedItem) = this.GetLabelsFilterIndexBitmapCore(isRowField, 0);
            return isRowField ? (_rowFilterIndexBitmap = bitmap, _rowContainsCalculatedItem = containsCalculatedItem) : (_columnFilterIndexBitmap = bitmap, _columnContainsCalculatedItem = containsCalculatedItem);
        }

        internal (DynamicArray<int>, bool) GetLabelsFilterIndexBitmapCore(bool isRowField, int startField)
        {
            // row and column are Equivalence by index
            bool containsCalculatedItem = false;
            int intersectCount = 0;
            int[] intersectBitmap = null;
            var rowcolFields = isRowField ? _rowFields : _colFields;
            var fields = rowcolFields._innerArray;
            for (int i = startField, count = rowcolFields._size; i < count; i++)
            {
                var fieldIndex = fields[i];
                var field = GetField(fieldIndex);
                var bitmap = field.GetFilterIndexBitmap();
                intersectBitmap = Intersect(intersectBitmap, intersectCount, bitmap, bitmap == null ? 0 : bitmap.Length, out intersectCount);
                if (!containsCalculatedItem)
                    containsCalculatedItem = field.ContainsVisibleCalculatedItem();

                var cacheField = field.CacheField;
                if (cacheField != null && cacheField.IsGroupFieldFilteredByValue() && cacheField.BaseField != field.FieldIndex)
                {
                    var baseField = this.GetFieldCore(cacheField.BaseField);
                    if (baseField != null)
                    {
                        bitmap = baseField.GetFilterIndexBitmap();
                        intersectBitmap = Intersect(intersectBitmap, intersectCount, bitmap, bitmap == null ? 0 : bitmap.Length, out intersectCount);
                    }
                }
            }

            DynamicArray<int> pageFilterIndexBitmap = this.GetPageFilterIndexBitmap();
            if (pageFilterIndexBitmap._innerArray != null)
                intersectBitmap = Intersect(intersectBitmap, intersectCount, pageFilterIndexBitmap._innerArray, pageFilterIndexBitmap._size, out intersectCount);
            return (new DynamicArray<int>(intersectBitmap, intersectCount), containsCalculatedItem);
        }

        internal void SetValueFilter(int fieldIndex, int dataFieldPos, DynamicArray<int> valueFilterIndexBitmap)
        {
            if (fieldIndex >= 0)
            {
                _valueFilterIndexBitmap = Intersect(_valueFilterIndexBitmap, valueFilterIndexBitmap);
                var field = GetField(fieldIndex);
                if (field.Orientation == PivotFieldOrientation.Row)
                    _rowValueFilterIndexBitmap = Intersect(_rowValueFilterIndexBitmap, valueFilterIndexBitmap);
                else
                    _columnValueFilterIndexBitmap = Intersect(_columnValueFilterIndexBitmap, valueFilterIndexBitmap);

                if (DataFieldCount > 1 && SummationValuesPivotField.Position == 0)
                {
                    if (_valueFilterIndexBitmaps == null)
                        _valueFilterIndexBitmaps = new DynamicArray<int>[DataFieldCount];
                    _valueFilterIndexBitmaps[dataFieldPos] = valueFilterIndexBitmap;
                }
            }
        }

        internal DynamicArray<int> GetValueFilterIndexBitmap(int dataFieldPos)
        {
            if (_valueFilterIndexBitmaps != null)
            {
                return _valueFilterIndexBitmaps[dataFieldPos];
            }
            else
            {
                return _valueFilterIndexBitmap;
            }
        }

        internal DynamicArray<int> GetValueFilterIndexBitmap(bool? isRowField)
        {
            if (isRowField == null)
                return _valueFilterIndexBitmap;

            if (isRowField == false)
                return _columnValueFilterIndexBitmap;
            return _rowValueFilterIndexBitmap;
        }

        internal void ClearFilterIndexBitmapCacheData(PivotFieldOrientation? orientation)
        {
            if (orientation != null)
            {
                switch (orientation.Value)
                {
                    case PivotFieldOrientation.Row:
                        _rowFilterIndexBitmap = new DynamicArray<int>(null, -1);
                        _rowContainsCalculatedItem = false;
                        _rowValueFilterIndexBitmap = default;
                        break;
                    case PivotFieldOrientation.Column:
                        _columnFilterIndexBitmap = new DynamicArray<int>(null, -1);
                        _columnContainsCalculatedItem = false;
                        _columnValueFilterIndexBitmap = default;
                        break;
                    case PivotFieldOrientation.Page:
                        _rowFilterIndexBitmap = _columnFilterIndexBitmap = _pageFilterIndexBitmap = new DynamicArray<int>(null, -1);
                        break;
                }
            }
            else
            {
                _rowFilterIndexBitmap = new DynamicArray<int>(null, -1);
                _rowContainsCalculatedItem = false;

                _columnFilterIndexBitmap = new DynamicArray<int>(null, -1);
                _columnContainsCalculatedItem = false;

                _pageFilterIndexBitmap = new DynamicArray<int>(null, -1);

                _rowValueFilterIndexBitmap = _columnValueFilterIndexBitmap = default;
            }
            _valueFilterIndexBitmaps = null;
            _valueFilterIndexBitmap = default;
            _filterIndexBitmap = new DynamicArray<int>(null, -1);
            _containsCalculatedItem = false;
        }

        internal void Sort(Reference reference, SortOrder order, SortType sortType, string key)
        {
            PivotLayout layout = Layout;

            var column2Index = layout.ColumnFieldsRange.Column;
            var node = column2Index > reference.Column ? layout.GetRowLayoutNode(reference.Row) : layout.GetColumnLayoutNode(reference.Column);
            RangeReference r2 = default(RangeReference);
            if (node != null)
            {
                PivotField pivotField = node.Field;

                if (sortType == SortType.SortLabels)
                {
                    if (pivotField.FieldIndex == TOTAL_SUM_VALUES_COLUMN_FIELD) // Summation Values
                    {
                        SortLabelsDataFields(order == SortOrder.Ascending);
                    }
                    else
                    {
                        PivotFieldItemComparer pivotFieldItemComparer = new PivotFieldItemComparer(this, pivotField, pivotField.CacheField, null, order, null);
                        pivotField.SortItems(pivotFieldItemComparer);
                    }

                    RefreshUI(true);
                }
                else
                {
                    if (key != null && GrapeCity.CalcEngine.FormulaEngine.TryParseR1C1Reference(key, ref r2))
                    {
                        PivotLayoutNode keyNode = layout.GetRowLayoutNode(r2.Row);
                        if (keyNode != null)
                        {
                            var pivotTable = layout.PivotTable;
                            var dataFieldCount = pivotTable.DataFieldCount;
                            PivotArea scope = null;
                            PivotFieldItemComparer comparer = null;
                            PivotField keyField = keyNode.Field;
                            int dataFieldIndex = dataFieldCount - (layout.ColumnHeaderRowRange.Column2 - r2.Column + 1);
                            if (dataFieldIndex < 0)
                            {
                                PivotLayoutNode dataFieldNode = layout.GetColumnLayoutNode(r2.Column);
                                PivotDataField dataField = dataFieldNode.DataField;
                                if (dataField != null)
                                    dataFieldIndex = dataField.Position;
                                else if (dataFieldCount == 1)
                                    dataFieldIndex = 0;

                                if (dataFieldIndex >= 0)
                                {
                                    keyField = dataFieldNode.Field;
                                    scope = CreateAutoSortScope(pivotField, dataFieldIndex, keyField, keyNode.CacheItemIndex); // DataFields
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else if (keyNode == node)
                            {
                                if (pivotField.IsSummationValuesField)
                                {
                                    switch (pivotField.Orientation)
                                    {
                                        case PivotFieldOrientation.Row:
                                            if (pivotTable.RowFieldCount == 1)
                                            {
                                                SortDataFieldsByValue(layout, layout.RowLayoutLeafNodes, layout.GetColumnLayoutNode(r2.Column), true, order == SortOrder.Ascending);
                                                RefreshUI(true);
                                                return;
                                            }
                                            break;
                                        case PivotFieldOrientation.Column:
                                            if (pivotTable.ColumnFieldCount == 1)
                                            {
                                                SortDataFieldsByValue(layout, layout.ColumnLayoutLeafNodes, layout.GetRowLayoutNode(r2.Row), false, order == SortOrder.Ascending);
                                                RefreshUI(true);
                                                return;
                                            }
                                            break;
                                    }
                                }

                                var subtotalRange = node.SubtotalRange;
                                if (r2.IsOneCell() && r2.Row >= subtotalRange.Row && r2.Row <= subtotalRange.Row2)
                                {
                                    int row = pivotField.GetDataFieldItemCount() + (r2.Row - subtotalRange.Row);
                                    scope = CreateAutoSortScope(pivotField, dataFieldIndex, pivotField, -1, row); // Subtotal
                                }
                                else
                                {
                                    comparer = new PivotFieldItemComparer(this, pivotField, pivotField.CacheField, pivotField.PivotTable.GetDataField(dataFieldIndex), order, node.Parent);
                                }
                            }
                            else
                            {
                                var keyOrder = keyField.Position;
                                if (keyOrder > pivotField.Position)
                                {
                                    scope = CreateAutoSortScope(pivotField, dataFieldIndex, keyField, keyNode.CacheItemIndex); // OrderField
                                }
                            }

                            if (comparer != null)
                            {
                                pivotField.SortItems(comparer);
                                RefreshUI(true);
                            }
                            else if (scope != null)
                            {
                                pivotField.AutoSortScope = scope;
                                pivotField.SortType = order == SortOrder.Ascending ? FieldSortType.Ascending : FieldSortType.Descending;
                                RefreshUI(true);
                            }

                            pivotField.AutoSortScope = null;
                            pivotField.SortType = FieldSortType.Manual;
                        }
                    }
                }
            }
        }

        internal void SortLabelsDataFields(bool isAsc)
        {
            var count = this.DataFieldCount;
            if (count > 1)
            {
                var items = new PivotValue[count];
                for (var i = 0; i < count; i++)
                {
                    var dataField = GetDataField(i);
                    items[i] = new PivotValue(dataField.Name);
                }

                var indexes = ArrayHelper.Generate(count);
                Array.Sort(indexes, new PivotFieldItemValueComparer(items, isAsc));
                ApplySortDataFields(count, indexes);
            }
        }

        private void ApplySortDataFields(int count, int[] indexes)
        {
            var inners = _dataFields._innerArray;
            var dataFields = new PivotDataField[count];
            var newIndexes = ArrayHelper.Generate(count);
            for (var i = 0; i < count; i++)
            {
                dataFields[i] = inners[indexes[i]];
                dataFields[i].Position = i;
                newIndexes[indexes[i]] = i;
            }

            _dataFields = new DynamicArray<PivotDataField>(dataFields);

            if (_filters._size != 0)
            {
                for (var i = 0; i < _filters._size; i++)
                {
                    var filter = _filters._innerArray[i];
                    if (filter._measureField >= 0)
                        filter._measureField = newIndexes[filter._measureField];
                }
            }

            var fieldCount = _pivotFields.Count;
            for (var i = 0; i < fieldCount; i++)
            {
                var pivotField = _pivotFields[i];
                pivotField.UpdateSortDataFieldIndex(newIndexes);
            }
        }

        internal void ReplaceDataFields(PivotDataField[] dataFields)
        {
            _dataFields = new DynamicArray<PivotDataField>(dataFields);
        }

        internal void SortDataFieldsByValue(PivotLayout pivotLayout, DynamicArray<PivotLayoutNode> keyNodes, PivotLayoutNode intersectNode, bool isRowDirection, bool isAsc)
        {
            var count = keyNodes.Length;
            var items = new PivotValue[count];
            for (var i = 0; i < count; i++)
            {
                PivotDataField dataField = GetDataField(i);
                items[i] = isRowDirection ? PivotTableGenerator.CalculateValue(this.PivotCache, pivotLayout, keyNodes._innerArray[i], intersectNode, dataField, dataField.Function, default, true)
                                           : PivotTableGenerator.CalculateValue(this.PivotCache, pivotLayout, intersectNode, keyNodes._innerArray[i], dataField, dataField.Function, default, true);
            }

            var indexes = ArrayHelper.Generate(count);
            Array.Sort(indexes, new PivotFieldItemValueComparer(items, isAsc));
            ApplySortDataFields(count, indexes);
        }

        private PivotArea CreateAutoSortScope(PivotField pivotField, int dataFieldIndex, PivotField keyField, int keyItemFieldIndex, int subTotalIndex = -1)
        {
            var refs = new DynamicArray<PivotAreaReference>(0);
            if (dataFieldIndex >= 0) // Data Fields
            {
                PivotAreaReference labelRef = default;
                labelRef._field = TOTAL_SUM_VALUES_COLUMN_FIELD;
                labelRef._itemIndexes = new DynamicArray<int>(new[] { dataFieldIndex });
                refs.Add(ref labelRef);
            }

            if (keyItemFieldIndex >= 0)
            {
                PivotAreaReference orderRef = default;
                orderRef._field = keyField.FieldIndex;
                orderRef._itemIndexes = new DynamicArray<int>(new[] { keyItemFieldIndex });
                refs.Add(ref orderRef);
            }

            if (subTotalIndex >= 0)
            {
                var pivotFieldItem = pivotField.GetFieldItem(subTotalIndex);
                PivotAreaReference subtotalRef = default;
                subtotalRef._field = keyField.FieldIndex;
                subtotalRef._options = PivotTableHelper.ToPivotAreaReferenceOptions(pivotFieldItem.Type);
                refs.Add(ref subtotalRef);
            }

            return refs.Length == 0 ? null : new PivotArea(options: PivotAreaOptions.Column, references: refs.ToArray()) { _fieldPosition = pivotField.Position };
        }

        internal void SetOptionsInternal(PivotTableOptions opt, bool value)
        {
            if (value)
                Options |= opt;
            else
                Options &= ~opt;
        }

        internal bool IsCollapsed(PivotField field, int itemIndex)
        {
            var fieldItem = field.GetFieldItem(itemIndex);
            return fieldItem.HideDetail;
        }

        internal bool ShowHeaders
        {
            get => (Options & PivotTableOptions.ShowHeaders) != 0;
            set
            {
                SetOptionsInternal(PivotTableOptions.ShowHeaders, value);
            }
        }

        internal bool GetRepeatLabels()
        {
            var fieldCount = FieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
                var pivotField = PivotFields[i];
                if (!pivotField.RepeatItemLabels)
                {
                    return false;
                }
            }

            return true;
        }

        internal void SetRepeatLabels(bool value)
        {
            var fieldCount = FieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
                var pivotField = PivotFields[i];
                pivotField.RepeatItemLabels = value;
            }
        }

        internal void ShowField(int fieldIndex, PivotFieldOrientation orientation, int position)
        {
            switch (orientation)
            {
                case PivotFieldOrientation.Row:
                    AddRowField(fieldIndex, position);
                    break;
                case PivotFieldOrientation.Column:
                    AddColumnField(fieldIndex, position);
                    break;
            }
        }

        internal void OnUpdateCacheFieldIndex(List<PivotCacheField> newCacheFields, int[] newFieldIndexes)
        {
            PivotFieldCollection pivotFields = new PivotFieldCollection(this);
            var pivotFieldsCount = _pivotFields.Count;
            PivotFieldCollection oldPivotFields = _pivotFields;
            var newPivotFieldsCount = newCacheFields.Count;
            Dictionary<int, PivotField> fieldIndexDictionary = new Dictionary<int, PivotField>();
            for (int i = 0; i < pivotFieldsCount; i++)
            {
                var fieldIndex = newFieldIndexes[i];
                if (fieldIndex >= 0)
                    fieldIndexDictionary.Add(newFieldIndexes[i], oldPivotFields[i]);
            }

            for (int i = 0; i < newPivotFieldsCount; i++)
            {
                if (!fieldIndexDictionary.TryGetValue(i, out PivotField field))
                {
                    field = new PivotField(newCacheFields[i]);
                    field.PivotTable = this;
                }

                field.FieldIndex = i;
                pivotFields.TryAdd(field);
            }
            _pivotFields = pivotFields;

            this.UpdateRowFieldIndex(newFieldIndexes);
            this.UpdateColumnFieldIndex(newFieldIndexes);
            this.UpdateDataFieldIndex(newFieldIndexes);
            this.UpdatePageFieldIndex(newFieldIndexes);

            UpdateFilters(newFieldIndexes);
        }

        private void UpdateFilters(int[] newFieldIndexes)
        {
            for (int i = _filters.Length - 1; i >= 0; i--)
            {
                var filter = _filters._innerArray[i];
                var fieldIndex = filter.Field;
                var newFieldIndex = newFieldIndexes[fieldIndex];
                if (newFieldIndex < 0)
                {
                    _filters.Remove(filter);
                }
                else
                {
                    filter.Field = newFieldIndex;
                }
            }
        }

        private void UpdateRowFieldIndex(int[] newFieldIndexes)
        {
            for (int i = RowFieldCount - 1; i >= 0; i--)
            {
                var index = _rowFields._innerArray[i];
                if (index >= 0)
                {
                    int newIndex = newFieldIndexes[index];
                    if (newIndex < 0)
                    {
                        _rowFields.Remove(index);
                    }
                    else
                    {
                        _rowFields._innerArray[i] = newFieldIndexes[index];
                    }
                }
            }
            this.UpdateRowPositions(0);
        }

        private void UpdateColumnFieldIndex(int[] newFieldIndexes)
        {
            for (int i = ColumnFieldCount - 1; i >= 0; i--)
            {
                var index = _colFields._innerArray[i];
                if (index >= 0)
                {
                    int newIndex = newFieldIndexes[index];
                    if (newIndex < 0)
                    {
                        _colFields.Remove(index);
                    }
                    else
                    {
                        _colFields._innerArray[i] = newFieldIndexes[index];
                    }
                }
            }
            this.UpdateColumnPositions(0);
        }

        private void UpdateDataFieldIndex(int[] newFieldIndexes)
        {
            for (int i = DataFieldCount - 1; i >= 0; i--)
            {
                var dataField = _dataFields._innerArray[i];
                int newIndex = newFieldIndexes[dataField.DataFieldIndex];
                if (newIndex < 0)
                {
                    this.RemoveDataFieldCore(dataField);
                    this.OnRemovedDataField(dataField);
                }
                else
                {
                    dataField.DataFieldIndex = newFieldIndexes[dataField.DataFieldIndex];
                }
            }
        }

        private void UpdatePageFieldIndex(int[] newFieldIndexes)
        {
            for (int i = _pageFields.Length - 1; i >= 0; i--)
            {
                var pageField = _pageFields._innerArray[i];
                int newIndex = newFieldIndexes[pageField.Field];
                if (newIndex < 0)
                {
                    _pageFields.Remove(pageField);
                }
                else
                {
                    pageField.Field = newFieldIndexes[pageField.Field];
                }
            }

            this.UpdatePagePositions(0);
        }

        internal virtual void ClearDataFieldCalculation(PivotDataField dataField)
        {
            dataField.Calculation = PivotFieldCalculation.NoCalculation;
            dataField.BaseField = 0;
            dataField.BaseItem = 0;
        }
    }
}
