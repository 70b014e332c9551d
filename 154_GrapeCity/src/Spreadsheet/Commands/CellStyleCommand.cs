using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.Spreadsheet.Commands
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class CellStyleCommand : Command
    {
        Reference[] _ranges;
        Reference[] _savedRanges;
        BuiltInStyle _builtInStyle;
        string _styleName;
        string _newStyleName;
        StyleFormat _styleFormat;
        StyleFormat _oldStyleFormat;
        StyleAction _action;
        Worksheet _backupSheet;
        IncludeStyle _includeStyle;
        IncludeStyle _oldIncludeStyle;
        CellStyleCommand(IWorksheet worksheet, Reference[] ranges) : base(worksheet)
        {
            _ranges = ranges;
            _action = StyleAction.Apply2;
        }
        public static CellStyleCommand Apply(IWorksheet worksheet, Reference[] ranges, string styleName)
        {
            return new CellStyleCommand(worksheet, ranges) { _styleName = styleName };
        }
        public static CellStyleCommand Apply(IWorksheet worksheet, Reference[] ranges, BuiltInStyle style)
        {
            return new CellStyleCommand(worksheet, ranges) { _builtInStyle = style };
        }

        public CellStyleCommand(IWorkbook workbook, string styleName, StyleFormat styleFormat, string newStyleName, IncludeStyle includeStyle) : base(workbook)
        {
            _styleName = styleName;
            _newStyleName = newStyleName;
            _styleFormat = styleFormat;
            _includeStyle = includeStyle;
            // A null or empty style name means a new style is created under newStyleName;
            // otherwise the named style is modified and may be renamed.
            _action = String.IsNullOrEmpty(_styleName) ? StyleAction.Add : StyleAction.Modify;
        }
        CellStyleCommand(IWorkbook workbook) : base(workbook) { }

        public static CellStyleCommand Delete(IWorkbook workbook, string styleName)
        {
            var command = new CellStyleCommand(workbook);
            command._styleName = styleName;
            command._action = StyleAction.Delete2;
            return command;
        }
        public static CellStyleCommand Delete(IWorkbook workbook, BuiltInStyle style)
        {
            var command = new CellStyleCommand(workbook);
            command._builtInStyle = style;
            command._action = StyleAction.Delete2;
            return command;
        }

        public override Command Clone()
        {
            return this;
        }
        /// <summary>
        /// Every include flag is written, so any bit left clear in includeStyle turns that part
        /// off.
        /// </summary>
        void ApplyIncludeStyle(IncludeStyle includeStyle, IStyle style)
        {
            style.IncludeNumber = ((includeStyle & IncludeStyle.Number) != 0);
            style.IncludeAlignment = ((includeStyle & IncludeStyle.Alignment) != 0);
            style.IncludeFont = ((includeStyle & IncludeStyle.Font) != 0);
            style.IncludeBorder = ((includeStyle & IncludeStyle.Border) != 0);
            style.IncludePatterns = ((includeStyle & IncludeStyle.Patterns) != 0);
            style.IncludeProtection = ((includeStyle & IncludeStyle.Protection) != 0);
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Style", null);
        }
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            bool allActions = false;
            bool allowFireEvent = true;
            switch (_action)
            {
                case StyleAction.Apply2:
                    allActions = true;
                    var range = targetWorksheet.Range(_ranges);
                    if (range != null)
                    {
                        if (string.IsNullOrEmpty(_styleName))
                            range.ApplyStyle(_builtInStyle);
                        else
                            range.ApplyStyle(_styleName);

                        if (!targetWorksheet.Workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            for (var i = 0; i < _ranges.Length; i++)
                            {
                                var reference = _ranges[i];
                                targetWorksheet.AutoFitRow(reference.Row, reference.Column, reference.Row2, reference.Column2, false, false);
                            }
                        }
                    }
                    else
                    {
                        commandResult = CommandResult.Failed;
                        return;
                    }
                    break;
                case StyleAction.Modify:
                    allActions = true;
                    _workbook.Styles.Modify(_styleName, _styleFormat, false);
                    ApplyIncludeStyle(_includeStyle, _workbook._styles.GetStyle(_styleName, false));
                    if (_styleName != _newStyleName)
                    {
                        _workbook.Styles._workbookStyleStorage.UpdateStyleName(_styleName, _newStyleName);
                    }
                    _workbook.NotifyVisualChanged();
                    break;
                case StyleAction.Add:
                    allActions = true;
                    // If Add returns null, the style is treated as not yet existing, and Modify is
                    // asked to create it.
                    var createNew = _workbook.Styles.Add(_newStyleName, null) == null;
                    _workbook.Styles.Modify(_newStyleName, _styleFormat, createNew);
                    break;
                case StyleAction.Delete2:
                    allActions = true;
                    var style = (String.IsNullOrEmpty(_styleName) ? _workbook._styles.GetStyle(_builtInStyle) : _workbook._styles.GetStyle(_styleName, false));
                    if (style != null)
                    {
                        style.Delete();
                        _workbook.NotifyVisualChanged();
                    }
                    break;
            }

            var workbookSet = targetWorksheet._workbookSet;
            var uiManager = workbookSet._uiManager;
            if (workbookSet._isUIManagerAttached && uiManager != null)
            {
                if (allowFireEvent)
                {
                    var category = ActionCategory.DefaultStyle;
                    if (_action != StyleAction.Apply2)
                        category = ActionCategory.NamedStyle;
                    // Without automatic row height, or when the Normal style changes, row heights
                    // may change, so layout is invalidated too.
                    if (!targetWorksheet.Workbook.CompatibleFeatures.AutoRowHeight || string.Equals(_styleName, _workbook._styles.NormalStyle._name, StringComparison.OrdinalIgnoreCase))
                        category |= ActionCategory.Layout;
                    uiManager.Invalidate(targetWorksheet.Workbook, category);
                }
                if (allActions)
                    NotifyStateChanged();
            }
        }


        void NotifyStateChanged()
        {
            var uiManager = targetWorksheet._workbookSet._uiManager;
            if (uiManager.ShouldFireStateChanged())
            {
                switch (_action)
                {
                    case StyleAction.Apply2:
                        uiManager.OnStateChanged(new CellStateEventArgs
                        {
                            Font = FontAttributes.All,
                            Fill = true,
                            Alignment = AlignmentAttributes.All,
                            NumberFormat = true,
                            Style = true,
                            Axis = targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight ? false : true
                        });
                        break;
                    case StyleAction.Modify:
                        uiManager.OnStateChanged(new WorkbookStateEventArgs
                        {
                            Style = true
                        });
                        break;
                    case StyleAction.Add:
                    case StyleAction.Delete2:
                        uiManager.OnStateChanged(new WorkbookStateEventArgs
                        {
                            Styles = true,
                            Style = _action == StyleAction.Delete2 ? true : false
                        });
                        break;
                }
            }
        }
        public override CommandResult Undo(bool fireEvent)
        {
            bool allActions = false;
            Reference reference;
            switch (_action)
            {
                case StyleAction.Apply2:
                    // note: Only restore cells range that we changed.
                    for (var i = 0; i < _savedRanges.Length; i++)
                    {
                        reference = _savedRanges[i];
                        var row = reference.Row;
                        var column = reference.Column;
                        _backupSheet.Copy(row, column, row, column, reference.RowCount, reference.ColumnCount, ManipulationOptions.Pastes, targetWorksheet);
                        if (!targetWorksheet._workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            row = reference.Row;
                            // Row -1 marks a whole-column range, so row heights are copied back
                            // from row 0 for the full sheet row count instead of from row -1.
                            CopyRows(_backupSheet, row == -1 ? 0 : row, row == -1 ? targetWorksheet.RowCount : reference.RowCount, targetWorksheet, false);
                        }
                    }
                    allActions = true;
                    break;
                case StyleAction.Modify:
                    // Rename back first, so that RestoreStyleState finds the style under its old
                    // name.
                    if (_styleName != _newStyleName)
                    {
                        _workbook.Styles._workbookStyleStorage.UpdateStyleName(_newStyleName, _styleName);
                    }
                    RestoreStyleState(_styleName);
                    allActions = true;
                    break;
                case StyleAction.Add:
                    _workbook._styles.GetStyle(_newStyleName, false).Delete();
                    allActions = true;
                    break;
                case StyleAction.Delete2:
                    // A deleted style is added again under its name and its saved format and
                    // include flags are restored. Only a name-based delete is restored here; the
                    // saved state is likewise read by name.
                    _workbook._styles.Add(_styleName, null);
                    RestoreStyleState(_styleName);
                    allActions = true;
                    break;
            }
            switch (_action)
            {
                case StyleAction.Modify:
                case StyleAction.Add:
                case StyleAction.Delete2:
                    var workbookSet = targetWorksheet._workbookSet;
                    if (workbookSet._isUIManagerAttached) workbookSet._uiManager.Invalidate(targetWorksheet.Workbook, ActionCategory.NamedStyle);
                    break;
                default:
                    break;
            }
            if (allActions) NotifyStateChanged();
            return CommandResult.Succeed;
        }

        protected internal override void SaveUndoStateCore()
        {
            switch (_action)
            {
                case StyleAction.Apply2:
                    var sheet = targetWorksheet;
                    var managerFactory = sheet._workbookSet._factory;
                    var workbookSet = managerFactory.GetWorkbookSet(sheet._workbookSet.Culture);
                    // The backup sheet lives in a separate workbook set from the factory, so the
                    // snapshot is not part of the edited workbook; its size is matched below so
                    // every saved range fits.
                    _backupSheet = workbookSet._workbooks.Add(sheet._workbook.Name)._worksheets.Add(sheet.Name, -1, WorksheetType.Worksheet);
                    _backupSheet.RowCount = sheet.RowCount;
                    _backupSheet.ColumnCount = sheet.ColumnCount;
                    int num = (int)_ranges.Length;
                    _savedRanges = new Reference[num];
                    for (var i = 0; i < num; i++)
                    {
                        var reference = _ranges[i];
                        // A range spanning every row is recorded with Row -1 so the copy and
                        // restore treat it as whole columns; Column -1 below does the same for
                        // whole rows.
                        if (reference.Row == 0 && reference.RowCount == sheet.RowCount) { // whole row or column
                            reference.Row = -1;
                        }
                        if (reference.Column == 0 && reference.ColumnCount == sheet.ColumnCount)
                        {
                            reference.Column = -1;
                        }
                        _savedRanges[i] = reference;
                        // Only the listed ranges are snapshot, with Pastes options, so Undo can
                        // copy exactly these cells back and nothing else.
                        sheet.Copy(reference.Row, reference.Column, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, ManipulationOptions.Pastes, _backupSheet);
                        // Without automatic row height, applying a style refits rows, so the row
                        // heights must be saved too and restored on Undo.
                        if (!sheet._workbook.CompatibleFeatures.AutoRowHeight)
                        {
                            var row = reference.Row;
                            CopyRows(sheet, row == -1 ? 0 : row, row == -1 ? sheet.RowCount : reference.RowCount, _backupSheet, false);
                        }
                    }
                    return;
                case StyleAction.Modify:
                case StyleAction.Delete2:
                    SaveStyleState(_styleName);
                    break;
            }
        }

        void SaveStyleState(string styleName)
        {
            // Runs before Modify or Delete changes anything, so it keeps the format and include
            // flags as they were before the edit.
            var namedStyleDataID = _workbook._styles.GetNamedStyleDataID(styleName, false);
            var workbookStyleStorage = _workbook._styles._workbookStyleStorage;
            _oldStyleFormat = new StyleFormat(workbookStyleStorage, ref workbookStyleStorage._namedStyleDatas._valueLookup[namedStyleDataID]._styleData);
            var style = _workbook._styles.GetStyle(_styleName, false);
            _oldIncludeStyle = IncludeStyle.None;
            if (style.IncludeAlignment) _oldIncludeStyle |= IncludeStyle.Alignment;
            if (style.IncludeBorder) _oldIncludeStyle |= IncludeStyle.Border;
            if (style.IncludeFont) _oldIncludeStyle |= IncludeStyle.Font;
            if (style.IncludeNumber) _oldIncludeStyle |= IncludeStyle.Number;
            if (style.IncludePatterns) _oldIncludeStyle |= IncludeStyle.Patterns;
            if (style.IncludeProtection) _oldIncludeStyle |= IncludeStyle.Protection;
        }
        void RestoreStyleState(string styleName)
        {
            _workbook.Styles.Modify(styleName, _oldStyleFormat, false);
            ApplyIncludeStyle(_oldIncludeStyle, _workbook.Styles.GetStyle(styleName, false));
            var namedStyleDataID = _workbook._styles.GetNamedStyleDataID(styleName, false);
            // The font flag is passed only for style id 0 when the saved format applies a font.
            _workbook.Styles._workbookStyleStorage.NotifyToChild(namedStyleDataID, ((namedStyleDataID == 0) && ((_oldStyleFormat.Applyment & StyleFormatApplyment.Font) != 0)));
        }
        public enum IncludeStyle
        {
            None = 0,
            Number = 1,
            Alignment = 2,
            Font = 4,
            Border = 8,
            Patterns = 16,
            Protection = 32,
            /// <summary>
            /// All is the OR of the six flags: 1+2+4+8+16+32 = 63.
            /// </summary>
            All = 63
        }
        enum StyleAction
        {
            Apply2,
            Modify,
            Add,
            Delete2
        }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ChartActionsCommand : Command
    {
        Actions _action;
        GrapeCity.Spreadsheet.Charts.ChartObject _chart;
        string _targetSheet;
        bool _isNewSheet;
        GrapeCity.Drawing.Size _movedDistance;
        GrapeCity.Drawing.Size _resizeRatio;
        ResizeAnchor _resizeAnchor;
        Charts.Drawing.ChartElementShape _elementShape;
        ChartActionsCommand(IWorksheet worksheet, Charts.IChartObject chart, Actions type) : base(worksheet)
        {
            _action = type;
            _chart = (Charts.ChartObject)chart;
        }
        public ChartActionsCommand(IWorksheet worksheet, Charts.IChartObject chart, string targetSheet, bool isNewSheet) : this(worksheet, chart,Actions.MoveChart)
        {
            _targetSheet = targetSheet;
            _isNewSheet = isNewSheet;
        }

        public static ChartActionsCommand MoveChart(Charts.IChartObject chartObject, string targetSheet)
        {
            var worksheet = ((Charts.ChartObject)chartObject).WorksheetDrawing.Worksheet;
            return new ChartActionsCommand((IWorksheet)worksheet, chartObject, Actions.MoveChart) { 
                _targetSheet = targetSheet,
                _isNewSheet = worksheet._workbook._worksheets[targetSheet] == null };
        }

        public static ChartActionsCommand MoveElement(IShape chartElementShape, GrapeCity.Drawing.Size movedDistance)
        {
            Charts.Drawing.ChartElementShape elementShape = (Charts.Drawing.ChartElementShape)chartElementShape;
            GraphicFrame frame = elementShape.Root as GraphicFrame;
            Charts.ChartObject chart = frame.GraphicObject as Charts.ChartObject;
            return new ChartActionsCommand((IWorksheet)chart.WorksheetDrawing.Worksheet, chart, Actions.MoveElement) { _movedDistance = movedDistance, _elementShape = elementShape };
        }

        public static ChartActionsCommand ResizeElement(IShape chartElementShape, ResizeAnchor resizeAnchor, GrapeCity.Drawing.Size resizeRatio)
        {
            Charts.Drawing.ChartElementShape elementShape = (Charts.Drawing.ChartElementShape)chartElementShape;
            GraphicFrame frame = elementShape.Root as GraphicFrame;
            var chart = frame.GraphicObject as Charts.ChartObject;
            return new ChartActionsCommand((IWorksheet)chart.WorksheetDrawing.Worksheet, chart, Actions.ResizeElement) { 
                _resizeAnchor = resizeAnchor,
                _resizeRatio = resizeRatio ,
                _elementShape = elementShape
            };
        }

        public override UndoSupport UndoSupport => UndoSupport.Supported;

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            switch (_action)
            {
                case Actions.MoveChart:
                    var toMoveSheet = targetWorksheet._workbook._worksheets[_targetSheet];
                    // Moving into a worksheet with no rows or no columns fails. Chart sheets and
                    // unknown names are left for Location to handle.
                    if (toMoveSheet != null && toMoveSheet.Type != _WorksheetType.Chart)
                        if (toMoveSheet.RowCount == 0 || toMoveSheet.ColumnCount == 0) return CommandResult.Failed;
                    break;
                case Actions.MoveElement:
                    switch (_elementShape.ChartElement)
                    {
                        case Charts.ChartElement.PlotArea:
                        case Charts.ChartElement.ChartArea:
                            break;
                        case Charts.ChartElement.Title:
                            // TitleEx titles cannot be moved. Only the plot area, the chart area
                            // and other titles may be moved, and resizing is allowed for the plot
                            // and chart areas only.
                            if ((_chart.Title) is Charts.TitleEx)
                                return CommandResult.Failed;
                            break;
                        default:
                            return CommandResult.Failed;
                    }
                    break;
                case Actions.ResizeElement:
                    switch (_elementShape.ChartElement)
                    {
                        case Charts.ChartElement.PlotArea:
                        case Charts.ChartElement.ChartArea:
                            break;
                        default:
                            return CommandResult.Failed;
                    }
                    break;
            }
            return base.BeforeExecute(redo);
        }
        protected internal override void SaveUndoStateCore()
        {
            base.SaveUndoStateCore();
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            switch (_action)
            {
                case Actions.MoveChart:
                    var chartObject = _chart;
                    var chartShape = chartObject._parent as Shape;
                    var worksheet = targetWorksheet;
                    if (chartShape == null || (IsUIAction && !worksheet.Drawing.CanProcessShape(new Shape[] { chartShape }, true, ShapeActionsCommand.Actions.Unspecified)))
                    {
                        commandResult.Success = false;
                        return;
                    }
                    // The first chart on a chart sheet is moved through the sheet itself rather
                    // than through the chart object.
                    var isLockedChart = worksheet.Type == _WorksheetType.Chart && chartObject == worksheet.Drawing._chartObjects._innerArray[0];
                    ((isLockedChart ? (Charts.IChart)worksheet : (Charts.IChart)chartObject))
                        .Location(_isNewSheet ? Charts.ChartLocation.NewSheet : Charts.ChartLocation.Object, _targetSheet);
                    commandResult.Success = true;
                    break;
                default:
                    break;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public enum Actions
        {
            MoveChart,
            MoveElement,
            ResizeElement
        }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ClipboardCopyCommand : MultiRangeCommand
    {
        const int NoError = 0;
        const int MultiRangeError = 1;
        ManipulationOptions _manipulationOptions;
        bool _cutting;
        public ClipboardCopyCommand(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions manipulationOptions, bool cutting) : base(worksheet, row, column, row2, column2)
        {
            _manipulationOptions = manipulationOptions;
            _cutting = cutting;
        }
        public ClipboardCopyCommand(Worksheet worksheet, Reference[] references, ManipulationOptions manipulationOptions, bool fromCutting) : 
            base(worksheet, references)
        {
            _manipulationOptions = manipulationOptions;
            _cutting = fromCutting;
        }

        public override Command Clone()
        {
            return this;
        }

        public override UndoSupport UndoSupport => UndoSupport.Ignore;

        internal static void ExecuteClipboardCopy(ref CommandResult commandResult, Reference[] references, Worksheet worksheet, bool cutting, bool copySkipHiddenRange)
        {
            int errorCode;
            if (!ValidateMultiRange(out errorCode, references))
            {
                commandResult.Success = false;
                if (errorCode == MultiRangeError)
                {
                    commandResult._customData = Localizer.Exceptions.GetLocalizedText("Copy.CannotProcessOnMultiRange", null);
                }
                return;
            }
            int column;
            int row;
            int column2;
            int row2;
            WorksheetDataStorage dataStorage;
            System.Text.StringBuilder stringBuilder;
            System.IO.StringWriter writer;
            GrapeCity.Spreadsheet.IO.Csv.CsvTransformer csvTransformer;
            string stringAndRelease;
            // Hidden rows and columns are skipped only for copy. A cut keeps its references
            // unchanged.
            if (!cutting && copySkipHiddenRange)
            {
                var referenceList = new List<Reference> ( );
                var currentSheet = worksheet;
                var layoutManager = currentSheet._layoutManager;
                var count = (int)references.Length;
                for (var i = 0; i < count; i++)
                {
                    var reference = references[i];
                    if (!cutting && copySkipHiddenRange)
                    {
                        column = reference.Column;
                        row = reference.Row;
                        if (column < 0)
                        {
                            column = 0;
                            column2 = worksheet.ColumnCount - 1;
                        }
                        else
                        {
                            column2 = reference.Column2;
                        }
                        if (row < 0)
                        {
                            row = 0;
                            row2 = worksheet.RowCount - 1;
                        }
                        else
                        {
                            row2 = reference.Row2;
                        }
                        var rowAxisVisibilityAsIntervalBitmap = layoutManager.GetRowAxisVisibilityAsIntervalBitmap(row, currentSheet.RowCount, false);
                        GrapeCity.CalcEngine.DynamicArray<Chunk> rowBlocks;
                        if (!SpreadsheetHelper.GetVisibleBlocks(currentSheet, row, row2, rowAxisVisibilityAsIntervalBitmap, out rowBlocks))
                        {
                            commandResult.Success = false;
                            return;
                        }
                        var columnCount = currentSheet.ColumnCount;
                        var columnAxisVisibilityAsIntervalBitmap = layoutManager.GetColumnAxisVisibilityAsIntervalBitmap(column, columnCount);
                        GrapeCity.CalcEngine.DynamicArray<Chunk> columnBlocks;
                        if (!SpreadsheetHelper.GetVisibleBlocks(currentSheet, column, column2, columnAxisVisibilityAsIntervalBitmap, out columnBlocks))
                        {
                            commandResult.Success = false;
                            return;
                        }
                        var columnBlockCount = columnBlocks._size;
                        var rowBlockCount = rowBlocks._size;
                        // Each visible column block is crossed with each visible row block, so one
                        // reference becomes up to columnBlockCount x rowBlockCount references that
                        // skip hidden lines. If either axis yields no block, the original
                        // reference is kept.
                        if (rowBlockCount > 0 && columnBlockCount > 0)
                        {
                            var references2 = new List<Reference> ( );
                            var rowChunks = rowBlocks._innerArray;
                            var columnChunks = columnBlocks._innerArray;
                            for (var j = 0; j < columnBlockCount; j++)
                            {
                                var chunk = columnChunks[j];
                                var startColumn = chunk.Index;
                                var endColumn = chunk.Index2;
                                for (var k = 0; k < rowBlockCount; k++)
                                {
                                    chunk = rowChunks[k];
                                    references2.Add (new Reference (chunk.Index, startColumn, chunk.Index2, endColumn ) );
                                }
                            }
                            foreach (var item in references2)
                            {
                                referenceList.Add(item);
                            }
                        }
                        else
                        {
                            referenceList.Add(reference);
                        }
                    }
                    else
                    {
                        referenceList.Add(reference);
                    }
                }
                references = referenceList.ToArray();
            }
            // Only the first reference is written as text. Open rows and columns (-1) are widened
            // to the whole sheet, then clipped to the last non-empty cell but never below the
            // start, so the text never has zero size.
            column = references[0].Column;
            row = references[0].Row;
            if (column < 0)
            {
                column = 0;
                column2 = worksheet.ColumnCount - 1;
            }
            else
            {
                column2 = references[0].Column2;
            }
            if (row < 0)
            {
                row = 0;
                row2 = worksheet.RowCount - 1;
            }
            else
            {
                row2 = references[0].Row2;
            }
            dataStorage = worksheet._dataStorage;
            column2 = Math.Min(column2, dataStorage.LastNonEmptyColumn());
            if (column2 < column)
            {
                column2 = column;
            }
            row2 = Math.Min(row2, dataStorage.LastNonEmptyRow());
            if (row2 < row)
            {
                row2 = row;
            }
            stringBuilder = GrapeCity.StringBuilderCache.Acquire(16);
            writer = new StringWriter(stringBuilder);
            csvTransformer = new GrapeCity.Spreadsheet.IO.Csv.CsvTransformer('\t');
            csvTransformer.Save(worksheet, row, column, row2, column2, writer);
            stringAndRelease = GrapeCity.StringBuilderCache.GetStringAndRelease(stringBuilder);
            // The clipboard is always closed in finally, even if emptying or pushing the text
            // throws. Success and the copied ranges are reported only when the text was pushed.
            if (Clipboard.OpenClipboard(IntPtr.Zero))
            {
                try
                {
                    Clipboard.EmptyClipboard();
                    if (Clipboard.PushUnicodeText(stringAndRelease))
                    {
                        commandResult.IsCutting = cutting;
                        var count2 = (int)references.Length;
                        var referenceList2 = new List<WorksheetReference>();
                        for (var i = 0; i < count2; i++)
                        {
                            var reference = references[i];
                            referenceList2.Add(new WorksheetReference(worksheet, reference));
                        }
                        // Every reference, including the split visible blocks, is returned so
                        // callers can mark the copied area, while the text holds the first block
                        // only.
                        commandResult.CopyingRanges = referenceList2.ToArray();
                        commandResult.Success = true;
                        return;
                    }
                }
                finally
                {
                    Clipboard.CloseClipboard();
                }
            }
            commandResult.Success = false;
        }
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            ExecuteClipboardCopy(ref commandResult, GetReferences(), targetWorksheet, _cutting, targetWorksheet.Workbook._featuresData.CopySkipInvisibleRange);
        }
        protected internal override void SaveUndoStateCore()
        {
        }
        static bool ValidateMultiRange(out int errorCode, Reference[] references)
        {
            errorCode = NoError;
            var num = (int)references.Length;
            if (num > 1)
            {
                // Any overlap between two ranges rejects the selection before the grid-shape check
                // runs.
                for (var i = 0; i < num; i++)
                {
                    for (var j = i + 1; j < num; j++)
                    {
                        var reference = references[j];
                        if (references[i].IsIntersected(ref reference))
                        {
                            errorCode = MultiRangeError;
                            return false;
                        }
                    }
                }
                var list = new List<Reference>();
                var list2 = new List<Reference>();
                for (var k = 0; k < num; k++)
                {
                    var reference = references[k];
                    // Row bands and column bands are keyed with int.MinValue in the other axis, so
                    // that two references compare equal exactly when they cover the same band.
                    var item = new Reference(reference.Row, int.MinValue, reference.Row2, int.MinValue);
                    var item2 = new Reference(int.MinValue, reference.Column, int.MinValue, reference.Column2);
                    if (!list.Contains(item2))
                    {
                        list.Add(item2);
                    }
                    if (!list2.Contains(item))
                    {
                        list2.Add(item);
                    }
                }
                // A valid multi-selection forms a full grid: distinct column bands times distinct
                // row bands must equal the range count. For example, rows 1-2 and 5-6 each crossed
                // with columns A-B and D-E gives 2 x 2 = 4 ranges; three such ranges that leave
                // out one cell of the grid give 2 x 2 != 3 and are rejected.
                if (list.Count * list2.Count != num)
                {
                    errorCode = MultiRangeError;
                    return false;
                }
            }
            return true;
        }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ClipboardCopyShapeCommand : Command
    {
        public override UndoSupport UndoSupport
        {
            get
            {
                return UndoSupport.Ignore;
            }
            set
            {
            }
        }
        public ClipboardCopyShapeCommand(Worksheet worksheet) : base(worksheet)
        {
        }
        public ClipboardCopyShapeCommand() : base()
        {
        }
        public override Command Clone()
        {
            return new ClipboardCopyShapeCommand();
        }
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            Drawing.DrawingObject[] array = targetWorksheet.Drawing.GetProcessingDrawingObjects(true, false);
            // Nothing is copied when there is no drawing object to process, and the result is left
            // unchanged.
            if (array != null)
            {
                CopyDrawingObjects2Clipboard(targetWorksheet, array);
            }
        }
        internal static void CopyDrawingObjects2Clipboard(Worksheet worksheet, Drawing.DrawingObject[] drawingObjects)
        {
            MemoryStream memoryStream = new MemoryStream(8192);
            GrapeCity.IO.Packaging.Package package = GrapeCity.IO.Packaging.Package.Open(memoryStream, FileMode.Create, FileAccess.ReadWrite);
            GrapeCity.IO.Packaging.PackagePart packagePart = package.CreatePart(new Uri("/clipboard/theme/theme1.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.theme+xml", GrapeCity.IO.Packaging.CompressionOption.Normal);
            IO.OpenXml.ExportContext exportContext = new IO.OpenXml.ExportContext(null, null);
            exportContext._package = package;
            exportContext._worksheet = worksheet;
            exportContext.Workbook = worksheet._workbook;
            IO.OpenXml.Writers.ThemeWriter themeWriter = new IO.OpenXml.Writers.ThemeWriter();
            themeWriter.Save(worksheet._workbook.Theme, packagePart, exportContext);
            GrapeCity.IO.Packaging.PackagePart packagePart2 = package.CreatePart(new Uri("/clipboard/drawings/drawing1.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.drawing+xml", GrapeCity.IO.Packaging.CompressionOption.Normal);
            package.CreateRelationship("/clipboard/drawings/drawing1.xml", GrapeCity.IO.Packaging.TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "rId1");
            exportContext.RequestExportedDrawingID();
            packagePart2.CreateRelationship("../theme/theme1.xml", GrapeCity.IO.Packaging.TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", "rId1");
            using (System.Xml.XmlWriter writer = IO.OpenXml.Writers.PackagePartWriterBase.GetWriter(packagePart2))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("a", "graphic", "http://schemas.openxmlformats.org/drawingml/2006/main");
                writer.WriteStartElement("a", "graphicData", null);
                writer.WriteAttributeString("uri", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
                // Set before SaveWsDr so the drawing is written in clipboard form.
                exportContext._clipboard = true;

                exportContext.ExcelPackageWriter = new IO.ExcelPackageWriter();

                IO.OpenXml.Writers.DrawingWriter.SaveWsDr(writer, packagePart2, exportContext, worksheet, drawingObjects, drawingObjects.Length, 2);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            package.Close();
            // GetBuffer may be longer than the data, so only Length bytes are passed. The package
            // is closed first so its contents are fully written to the stream.
            Clipboard.SetData("Excel 2007 Internal Shape", memoryStream.GetBuffer(), (int)memoryStream.Length);
        }
        protected internal override void SaveUndoStateCore()
        {
        }
    }
}
