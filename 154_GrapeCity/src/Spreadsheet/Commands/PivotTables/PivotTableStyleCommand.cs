/*
 * Adds, removes, modifies, applies or replaces pivot table styles as one undoable command, with
 * the behaviour chosen by a TableStyleAction. SaveUndoStateCore records what the chosen action
 * will lose. For Remove, that is the default-style flag and the sheet index and name of each pivot
 * table using the style. For Remove and Modify, it is a copy of the style's elements. For Apply
 * and Replace, it is the table's current style name. ExecuteCore performs the action, Undo
 * reverses it from the saved state, and ApplyPivotStyles copies element formats and stripe sizes
 * into a style for Add, Modify and the undo of Remove and Modify. Both ExecuteCore and Undo finish
 * by raising a state change through FireStateChanged.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class PivotTableStyleCommand : PivotTableCommand
    {
        /// <summary>
        /// Selects the branch taken in ExecuteCore, SaveUndoStateCore, Undo, FireStateChanged and
        /// ToString.
        /// </summary>
        TableStyleAction _action;
        string _styleName;
        /// <summary>
        /// Target name for a rename during ApplyPivotStyles; null means no rename, which includes
        /// the case where it equals _styleName.
        /// </summary>
        string _newStyleName;

        string _bkApplyStyleName;
        string _bkDefaultPivotStyle;
        bool _isDefaultPivotStyle;
        bool _isDuplicated;
        /// <summary>
        /// For each element, the format to copy and the stripe size to set.
        /// </summary>
        Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> _tableStyleElements;
        /// <summary>
        /// The style's elements as they were before Modify or Remove; Undo passes them back to
        /// ApplyPivotStyles.
        /// </summary>
        Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> _oldTableStyleElements;
        /// <summary>
        /// Filled only for Remove, so Undo can reattach the re-created style to each table that
        /// used it.
        /// </summary>
        DynamicArray<Tuple<int, string>> _bkPivotTableDatas;//SheetIndex, TableName

        /// <summary>
        /// Stores only the name and the action, so _tableStyleElements stays null; Remove, Apply
        /// and Replace do not read it during execution.
        /// </summary>
        internal PivotTableStyleCommand(IWorkbook workbook, string styleName, TableStyleAction action) : base(workbook)
        {
            _styleName = styleName;
            _action = action;
        }


        internal PivotTableStyleCommand(IPivotTable pivotTable, string styleName, TableStyleAction action) : base(pivotTable)
        {
            _styleName = styleName;
            _action = action;
        }

        /// <summary>
        /// Form used when editing a style's contents. The add flag chooses Add over Modify, and
        /// isDefaultTableStyle makes the style the workbook's default pivot style after execution.
        /// </summary>
        internal PivotTableStyleCommand(IPivotTable pivotTable, string styleName,
            Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements, bool add,
            bool isDefaultTableStyle = false, string newStyleName = null, bool isDuplicated = false) : base(pivotTable)
        {
            _styleName = styleName;
            _tableStyleElements = tableStyleElements;
            _action = add ? TableStyleAction.Add : TableStyleAction.Modify;
            _isDefaultPivotStyle = isDefaultTableStyle;
            // A new name equal to the current one is dropped, so ApplyPivotStyles skips the
            // rename.
            _newStyleName = styleName == newStyleName ? null : newStyleName;
            _isDuplicated = isDuplicated;
        }

        public override string ToString()
        {
            switch (_action)
            {
                case TableStyleAction.Add:
                    return _isDuplicated ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.DuplicateStyle") :
                        Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.AddStyle");
                case TableStyleAction.Remove:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.RemoveStyle");
                case TableStyleAction.Modify:
                    return Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.ModifyStyle");
                case TableStyleAction.Apply:
                default:
                    // Under Apply, a null style name is described as clearing the style.
                    return _styleName == null ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.ClearStyle") : Localizer.ResourceStrings.GetLocalizedText("Action.Description.PivotTable.ApplyStyle");
             }
        }

        internal protected override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var tableStyles = _workbook.TableStyles as TableStyleCollection;
            switch (_action)
            {
                case TableStyleAction.Add:
                    // The style is created empty and then filled from the supplied elements.
                    tableStyles.AddInternal( _styleName, TableStyleKind.Pivot);
                    ApplyPivotStyles(_tableStyleElements);
                    break;
                case TableStyleAction.Remove:
                    _workbook.TableStyles[_styleName].Delete();
                    break;
                case TableStyleAction.Modify:
                    ApplyPivotStyles(_tableStyleElements);
                    PivotTable?.NotifyUI(false);
                    break;
                case TableStyleAction.Apply:
                    var sPivotTable = (SpreadsheetPivotTable)PivotTable;
                    // Skipped when the table already has this style, but the table is still
                    // repainted.
                    if (sPivotTable.TableStyle?.Name != _styleName)
                    {
                        Reference range = sPivotTable.GetTableRange();
                        Worksheet worksheet = sPivotTable.Worksheet;

                        // Direct cell formatting in the table's range is cleared so that the new
                        // style shows through. Indent and number format are kept, as the options
                        // ask. An empty pivot table is not cleared.
                        if (!sPivotTable.IsEmptyPivotTable())
                            new ClearStyleModifier(worksheet._styleStorage, BaseManipulationOptions.Formatting | BaseManipulationOptions.ExcludeIndentNumFmt).Apply(range.Row, range.Column, range.Row2, range.Column2);

                        sPivotTable.TableStyleInternal = (TableStyle)_workbook.TableStyles[_styleName];
                    }
                    sPivotTable.Repaint();
                    break;
                case TableStyleAction.Replace:
                    var newPivotTable = (SpreadsheetPivotTable)PivotTable;
                    if (!newPivotTable.IsEmptyPivotTable())
                    {

                        Reference range = newPivotTable.GetTableRange();
                        Worksheet worksheet = newPivotTable.Worksheet;

                        new ClearStyleModifier(worksheet._styleStorage, BaseManipulationOptions.Formatting | BaseManipulationOptions.ExcludeIndentNumFmt).Apply(range.Row, range.Column, range.Row2, range.Column2);

                    }
                    // Replace clears formatting even when the style is already applied, then
                    // continues into Apply.
                    goto case TableStyleAction.Apply;
                    
            }
            // When a rename is set, the default pivot style follows the new name; Remove never
            // sets the default here.
            if (_isDefaultPivotStyle && _action != TableStyleAction.Remove)
                _workbook.DefaultPivotTableStyle = _workbook.TableStyles[_newStyleName ?? _styleName];

            FireStateChanged();
            commandResult.Success = true;
        }

        private void FireStateChanged()
        {
            // Events are raised only when a UI manager exists and reports that it should fire.
            var uiManager = targetWorksheet.WorkbookSet._uiManager;
            if (uiManager != null && uiManager.ShouldFireStateChanged())
            {
                switch (_action)
                {
                    // Changes to the style collection report a workbook Styles state, while
                    // applying a style reports a pivot table cell state.
                    case TableStyleAction.Add:
                    case TableStyleAction.Remove:
                    case TableStyleAction.Modify:
                        {
                            var stateArgs = new WorkbookStateEventArgs();
                            stateArgs.Styles = true;
                            uiManager.OnStateChanged(stateArgs);
                            break;
                        }
                    case TableStyleAction.Apply:
                    case TableStyleAction.Replace:
                        {
                            var stateArgs = new CellStateEventArgs();
                            stateArgs.PivotTable = true;
                            uiManager.OnStateChanged(stateArgs);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        internal protected override void SaveUndoStateCore()
        {
            var tableStyles = _workbook.TableStyles as TableStyleCollection;

            switch (_action)
            {
                case TableStyleAction.Remove:
                    // Removing the current default style sets the flag, so Undo also restores the
                    // default.
                    if (_styleName.Equals(_workbook.DefaultPivotTableStyle.Name))
                        _isDefaultPivotStyle = true;

                    _bkPivotTableDatas = new DynamicArray<Tuple<int, string>>(0);

                    var worksheets = _workbook._worksheets;
                    // Visits every pivot table on every worksheet and records those whose style
                    // has this name.
                    for (int i = 0, count = worksheets.Count; i < count; i++)
                    {
                        var pivotCollection = worksheets[i].PivotTables;
                        for (int j = 0, pivotCount = pivotCollection.Count; j < pivotCount; j++)
                        {
                            var tempPivotTable = pivotCollection[j];
                            if (tempPivotTable.TableStyle?.Name == _styleName)
                                _bkPivotTableDatas.Add(Tuple.Create(worksheets[i].Index, tempPivotTable._name));
                        }
                    }

                    // Remove also needs the element snapshot that Modify takes, so it continues
                    // into the Modify case.
                    goto case TableStyleAction.Modify;

                case TableStyleAction.Modify:
                    var curStyle = tableStyles[_styleName];
                    _oldTableStyleElements = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();
                    TableStyleCommand.CopyTableStyleElements(curStyle, ref _oldTableStyleElements);
                    break;

                case TableStyleAction.Apply:
                case TableStyleAction.Replace:
                    var pivot = (IPivotTable)PivotTable;
                    // Null when the table had no style.
                    _bkApplyStyleName = pivot.TableStyle?.Name;
                    break;
                default:
                    break;
            }

            // Read after the switch so that a flag set by the Remove branch is included.
            if (_isDefaultPivotStyle)
                _bkDefaultPivotStyle = _workbook.DefaultPivotTableStyle.Name;
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var tableStyles = _workbook.TableStyles as TableStyleCollection;
            switch (_action)
            {
                case TableStyleAction.Add:
                    // Undoing Add deletes the style that ExecuteCore created.
                    _workbook.TableStyles[_styleName].Delete();
                    break;
                case TableStyleAction.Remove:
                    // Remove is undone by re-creating the style, restoring its elements, and
                    // reassigning it to each recorded table by sheet index and table name.
                    tableStyles.AddInternal(_styleName, TableStyleKind.Pivot);
                    ApplyPivotStyles(_oldTableStyleElements, true);
                    for (int i = 0, count = _bkPivotTableDatas.Length; i < count; i++)
                    {
                        var tuple = _bkPivotTableDatas._innerArray[i];
                        int sheetIndex = tuple.Item1;
                        var tableName = tuple.Item2;
                        _workbook._worksheets[sheetIndex].PivotTables[tableName].TableStyle = tableStyles[_styleName];
                    }
                    break;
                case TableStyleAction.Modify:
                    ApplyPivotStyles(_oldTableStyleElements, true);
                    PivotTable?.NotifyUI(false);
                    break;
                case TableStyleAction.Apply:
                case TableStyleAction.Replace:
                    var pivot = (IPivotTable)PivotTable;
                    // The style saved before execution is assigned back through the TableStyle
                    // setter.
                    pivot.TableStyle = tableStyles[_bkApplyStyleName];
                    PivotTable?.NotifyUI(false);
                    break;
            }

            // The old default pivot style is restored by the name captured in SaveUndoStateCore.
            if (_isDefaultPivotStyle)
                _workbook.DefaultPivotTableStyle = _workbook.TableStyles[_bkDefaultPivotStyle];

            FireStateChanged();
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Writes each element's format and stripe size into the target style between BeginUpdate
        /// and EndUpdate. When a rename is pending, the style is first renamed from _styleName to
        /// _newStyleName, or back again when isUndo. The lookup then uses the name the style holds
        /// after that rename.
        /// </summary>
        void ApplyPivotStyles(Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> styles, bool isUndo = false)
        {
            targetWorksheet.WorkbookSet.BeginUpdate();
            TableStyle curTableStyle;
            if (_newStyleName != null)
            {
                if (isUndo)
                {
                    _workbook.Styles._workbookStyleStorage._tableStyles.UpdateTableStyleName(_newStyleName, _styleName);
                    curTableStyle = _workbook.Styles._workbookStyleStorage._tableStyles[_styleName];
                }
                else
                {
                    _workbook.Styles._workbookStyleStorage._tableStyles.UpdateTableStyleName(_styleName, _newStyleName);
                    curTableStyle = _workbook.Styles._workbookStyleStorage._tableStyles[_newStyleName];
                }
            }
            else curTableStyle = _workbook.Styles._workbookStyleStorage._tableStyles[_styleName];

            for (int i = 0, count = styles.Count; i < count; i++)
            {
                // Keys are taken by position, so the TryGetValue below always finds its key.
                var tableStyleElement = styles.Keys.ElementAt(i);
                var ele = curTableStyle[tableStyleElement];
                Tuple<StyleFormat, int> tupleStyle;
                if (styles.TryGetValue(tableStyleElement, out tupleStyle))
                {
                    // An element that is empty in the style, and is asked to stay empty with
                    // stripe size 1, is left untouched.
                    if (ele.Equals(TableStyleElement.EmptyInternal) && tupleStyle.Item1.IsEmpty() && tupleStyle.Item2 == 1)
                        continue;
                    // An empty format resets the element's border, font and fill to their empty
                    // values.
                    if (tupleStyle.Item1.IsEmpty())
                    {
                        var formatting = curTableStyle[tableStyleElement].Formatting;
                        formatting.Border = Border.Empty;
                        formatting.Font = Font.Empty;
                        formatting.Fill = Fill.Empty;
                    }
                    else
                    {
                        var format = tupleStyle.Item1;
                        var formatting = curTableStyle[tableStyleElement].Formatting;
                        formatting.Border = format.Border;
                        formatting.Font = format.Font;
                        formatting.Fill = format.Fill;
                    }
                    // The stripe size is written whether the format was empty or not.
                    ele.StripeSize = tupleStyle.Item2;
                }
            }

            targetWorksheet.WorkbookSet.EndUpdate();
        }
    }
}
