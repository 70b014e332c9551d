/*
 * Pastes drawing objects from the clipboard into a worksheet as an undoable command, either as
 * shapes (optionally inside a container such as a chart) or as form controls. OnRefineInputData
 * records the selected and processing object names and the active cell, SaveUndoStateCore
 * snapshots the drawing's id and name counters plus the chart container's state, and
 * ExecuteCoreInternal reads and caches the clipboard bytes, works out an anchor and hands off to
 * ClipboardPasteCommand, passing itself. Undo reads the pasted names and container name back
 * through the IClipboardPasteShapeCommand properties, deletes those objects via PerformUndo,
 * reselects the earlier objects and restores the counters.
 */
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using StateData = GrapeCity.Spreadsheet.Drawing.Shape.StateData;


namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// 执行粘贴 Shape 的命令。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ClipboardPasteShapeCommand : Command, IClipboardPasteShapeCommand
    {
        /// <summary>
        /// Distance passed to MoveBy in both directions, so a paste over a selection lands offset
        /// from the selection's top-left corner rather than exactly on it.
        /// </summary>
        private const int PasteOffset = 16;
        private string[] _selectedNames;
        private string _selectedContainerName;
        private string[] _processingShapeNames;
        private int _activeCell_column;
        private int _activeCell_row;
        /// <summary>
        /// Cached on first execution so that a redo pastes the same bytes even if the clipboard has
        /// changed since.
        /// </summary>
        private byte[] _clipboardData;
        private bool _isFormControl;
        /// <summary>
        /// These three counters are captured before the paste and written back on undo, so ids and
        /// name indexes used by the pasted objects can be issued again.
        /// </summary>
        private uint _lastestDrawingObjectId;
        private uint _latestDrawingObjectNameIndex;
        private uint _latestLegacyObjectNameIndex;
        /// <summary>
        /// Backups keyed by the drawing object's _cNvPr._id; passed to PasteShape and later read by
        /// UndoShape to restore linked cell values of form controls.
        /// </summary>
        private Dictionary<uint, StateData> _backupShapeDatas;
        private StateData _containerStateData;
        private string _targetContainer;
        private string _shapeContainerName;
        private string[] _pastedShapeNames;
        private DrawingObject[] _pastedShapes;

        /// <summary>
        /// Defaults the target container to the sheet's chart container, or null when there is
        /// none, which means pasting at sheet level.
        /// </summary>
        public ClipboardPasteShapeCommand(Worksheet worksheet) : this(worksheet, worksheet.Drawing.GetChartContainer()?.Name) { }
        public ClipboardPasteShapeCommand(Worksheet worksheet, string targetContainer) : base(worksheet) 
        {
            _backupShapeDatas = new Dictionary<uint, StateData>();
            _targetContainer = targetContainer;
        }

        /// <summary>
        /// Returns the same instance, so any clone shares the cached clipboard bytes, backups and
        /// recorded names.
        /// </summary>
        public override Command Clone()
        {
            return this;
        }

        string IClipboardPasteShapeCommand.ShapeContainerName
        {
            get { return _shapeContainerName; }
            set { _shapeContainerName = value; }
        }

        string[] IClipboardPasteShapeCommand.PastedShapeNames
        {
            get { return _pastedShapeNames; }
            set { _pastedShapeNames = value; }
        }

        DrawingObject[] IClipboardPasteShapeCommand.PastedShapes
        {
            get { return _pastedShapes; }
            set { _pastedShapes = value; }
        }

        public override UndoSupport UndoSupport
        {
            get { return UndoSupport.Supported; }
            // The setter ignores its value; undo support cannot be switched off.
            set { }
        }


        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // A UI-triggered paste on a sheet whose lock forbids drawing-object edits fails before
            // the clipboard is touched.
            if (IsUIAction && !(targetWorksheet.Allows(WorksheetLocks.DrawingObjects)))
            {
                commandResult.Success = false;
                return;
            }

            bool isFormControl = _isFormControl;

            var buffer = _clipboardData;

            // The clipboard is consulted only on a first run; a redo relies on _clipboardData and
            // _isFormControl from that run, and fails if nothing was cached.
            if (!redo)
            {
                if (buffer == null)
                {
                    _clipboardData = buffer = Clipboard.GetData("Excel 2007 Internal Shape");
                }

                // The second format is tried only when the first gave nothing, and data found in
                // it is treated as a form control.
                if (buffer == null)
                {
                    _clipboardData = buffer = Clipboard.GetData("Office Drawing Shape Format");
                    // isFormControl is kept with the cached buffer, so a redo of a form-control
                    // paste goes through PasteFormControl again.
                    _isFormControl = isFormControl = buffer != null;
                }
            }

            if (buffer != null)
            {
                var drawing = targetWorksheet.Drawing;
                Drawing.AnchorPoint pasteAnchorPoint;
                var selectedNames = _selectedNames;
                // The anchor takes the smallest row position and the smallest column position
                // independently. Example: anchors (row 2, offset 5, column 4, offset 0) and (row
                // 3, offset 0, column 1, offset 10) give row 2 offset 5, column 1 offset 10, a
                // corner that need not belong to any single shape.
                if (selectedNames?.Length > 0)
                {
                    var selectedName = selectedNames[0];
                    var shape = drawing.FindShape(selectedName, false);
                    pasteAnchorPoint = shape._startAnchorPoint;
                    for (int i = 1, num = selectedNames.Length; i < num; i++)
                    {
                        var selectedShape = drawing.FindShape(selectedNames[i], false);
                        var anchor = selectedShape._startAnchorPoint;
                        if (anchor.Row < pasteAnchorPoint.Row || (anchor.Row == pasteAnchorPoint.Row && anchor.RowOffset < pasteAnchorPoint.RowOffset))
                        {
                            pasteAnchorPoint.Row = anchor.Row;
                            pasteAnchorPoint.RowOffset = anchor.RowOffset;
                        }
                        if (anchor.Column < pasteAnchorPoint.Column || (anchor.Column == pasteAnchorPoint.Column && anchor.ColumnOffset < pasteAnchorPoint.ColumnOffset))
                        {
                            pasteAnchorPoint.Column = anchor.Column;
                            pasteAnchorPoint.ColumnOffset = anchor.ColumnOffset;
                        }
                    }
                    drawing.MoveBy(ref pasteAnchorPoint, PasteOffset, PasteOffset, 1, false);
                }
                else
                {
                    // With no selection the paste goes to the top-left of the active cell recorded
                    // in OnRefineInputData, with zero offsets and no extra shift.
                    pasteAnchorPoint = new Drawing.AnchorPoint(_activeCell_column, 0, _activeCell_row, 0);
                }

                if (isFormControl)
                {
                    ClipboardPasteCommand.PasteFormControl(targetWorksheet, pasteAnchorPoint, buffer, this, true);
                    commandResult.Success = true;
                }
                else
                {
                    GraphicFrame container;
                    // An empty or null container name pastes onto the sheet itself; otherwise the
                    // named object is looked up and used as the GraphicFrame to paste into.
                    if (string.IsNullOrEmpty(_targetContainer)) container = null;
                    else container = (GraphicFrame)drawing.FindDrawingObject(_targetContainer);

                    // The redo flag and the backup dictionary are handed on so the helper can tell
                    // a first paste from a repeat.
                    commandResult.Success = ClipboardPasteCommand.PasteShape(targetWorksheet, pasteAnchorPoint, container, buffer, this, true, _backupShapeDatas, redo);
                }
                return;
            }

            commandResult.Success = false;
        }

        /// <summary>
        /// Names rather than object references are stored, so Undo can find the objects again after
        /// the drawing has changed.
        /// </summary>
        protected override void OnRefineInputData()
        {
            var worksheet = targetWorksheet;
            var selectedShapes = worksheet.Drawing.SelectedDrawingObjects;
            if (selectedShapes != null)
            {
                var shapeCount = selectedShapes.Length;
                var names = new string[shapeCount];
                for (int i = 0; i < shapeCount; i++)
                {
                    names[i] = selectedShapes[i].Name;
                }
                _selectedNames = names;

                if (shapeCount > 0)
                {
                    // The target container is remembered as the selection's container unless this
                    // is a chart sheet whose first selected object is not a GraphicFrame.
                    if (worksheet.Type != _WorksheetType.Chart ||
                        selectedShapes[0] is GraphicFrame)
                    {
                        _selectedContainerName = _targetContainer;
                    }
                }
            }

            worksheet._view.GetActiveCell(out _activeCell_column, out _activeCell_row);

            var processingShapes = worksheet.Drawing.GetProcessingDrawingObjects();

            if (processingShapes != null)
            {
                var shapeCount = processingShapes.Length;
                _processingShapeNames = new string[shapeCount];
                for (int i = 0; i < shapeCount; i++)
                {
                    _processingShapeNames[i] = processingShapes[i].Name;
                }
                // If the first processing object is the container itself, the container name is
                // cleared so Undo reselects it at top level instead of inside itself.
                if (shapeCount > 0)
                {
                    if (_selectedContainerName == _processingShapeNames[0])
                        _selectedContainerName = null;
                }
            }

            base.OnRefineInputData();
        }

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            // Any crop in progress is ended before the paste.
            targetWorksheet._drawing.StopCropping(true);

            return base.BeforeExecute(redo);
        }

        protected internal override void SaveUndoStateCore()
        {
            var drawing = targetWorksheet._drawing;
            _lastestDrawingObjectId = drawing._lastestDrawingObjectId;
            _latestDrawingObjectNameIndex = drawing._latestDrawingObjectNameIndex;
            _latestLegacyObjectNameIndex = drawing._latestLegacyObjectNameIndex;

            // Only a chart GraphicFrame container gets a state snapshot; Undo and PerformUndo use
            // it to roll the chart back.
            if (drawing.GetChartContainer() is GraphicFrame graphicFrame && graphicFrame.Type == Drawing.ShapeType.Chart)
            {
                var chartObject = graphicFrame.GraphicObject as ChartObject;
                _containerStateData = new ChartObject.ChartStateData(chartObject, false, false);
            }
        }

        /// <summary>
        /// Order matters: pasted objects are removed first, then the repaint request, then the
        /// earlier selection is restored, and the counters are reset last.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var worksheet = targetWorksheet;
            var shapeContainerName = ((IClipboardPasteShapeCommand)this).ShapeContainerName;
            PerformUndo(worksheet, this, _backupShapeDatas, shapeContainerName, _containerStateData);

            var workbookSet = worksheet._workbookSet;
            if (workbookSet._isUIManagerAttached)
            {
                // Requests a selection repaint for the sheet, only when a UI manager is attached.
                workbookSet._uiManager.Invalidate(worksheet, -1, -1, -2, -2, ActionCategory.Selection, null);
            }

            if (_processingShapeNames != null)
                worksheet.Drawing.Select(_processingShapeNames, true, _selectedContainerName);

            if (shapeContainerName != null)
            {
                var shape = worksheet.Drawing.FindShape(shapeContainerName, false);
                if (shape is GraphicFrame graphicFrame && graphicFrame.Type == Drawing.ShapeType.Chart)
                {
                    // The cast depends on SaveUndoStateCore having stored ChartStateData, which it
                    // does only for a chart container.
                    var stateData = (ChartObject.ChartStateData)_containerStateData;
                    if (stateData.SelectedUsersShapes != null)
                    {
                        var compositeShape = (ICompositeShape)graphicFrame;
                        int snum = stateData.SelectedUsersShapes.Length;
                        var targetShapes = new Shape[snum];
                        for (int j = 0; j < snum; j++)
                            targetShapes[j] = WorksheetDrawing.FindShapeInsideCompositeShape(compositeShape, stateData.SelectedUsersShapes[j]);

                        // Reselects the objects that were selected inside the chart, found by name
                        // within the composite.
                        worksheet.Drawing.Select(targetShapes, fireEvent, false);
                    }

                    ((ChartObject)graphicFrame.GraphicObject).AssociatedObject.NotifyUI();
                }
            }

            worksheet.Drawing._lastestDrawingObjectId = _lastestDrawingObjectId;
            worksheet.Drawing._latestDrawingObjectNameIndex = _latestDrawingObjectNameIndex;
            worksheet.Drawing._latestLegacyObjectNameIndex = _latestLegacyObjectNameIndex;

            return CommandResult.Succeed;
        }
        /// <summary>
        /// Static so other paste commands can reuse it through the interface. A null container name
        /// deletes pasted objects from the sheet; otherwise they are searched among the container's
        /// children and the container's saved state is then restored.
        /// </summary>
        internal static void PerformUndo(Worksheet worksheet, IClipboardPasteShapeCommand clipboardPasteShapeCommand, Dictionary<uint, StateData> _backupShapeDatas,
            string _shapeContainerName = null, StateData containerStateData = null)
        {
            var pastedShapeNames = clipboardPasteShapeCommand.PastedShapeNames;

            var drawing = worksheet.Drawing;
            if (_shapeContainerName == null)
            {
                if (pastedShapeNames != null)
                {
                    for (int i = 0; i < pastedShapeNames.Length; i++)
                    {
                        var shape = drawing.FindShape(pastedShapeNames[i], false);
                        if (shape != null)
                        {
                            // Linked cell values are restored while the control still exists,
                            // before it is deleted.
                            UndoShape(shape, _backupShapeDatas);
                            shape.DeleteByUser(true, true, true, true, false);
                        }
                    }
                }
            }
            else
            {
                var containerShape = drawing.FindShape(_shapeContainerName, false);
                if (containerShape is ICompositeShape compositedShape)
                {
                    if (pastedShapeNames != null)
                    {
                        foreach (var shapeName in pastedShapeNames)
                        {
                            bool noShape = true;
                            // Linear search by name; only the first child with that name is
                            // removed.
                            for (int i = 0; i < compositedShape.Count; i++)
                            {
                                if (compositedShape[i].Name == shapeName)
                                {
                                    Shape childShape = (Shape)compositedShape[i];
                                    if (childShape != null)
                                    {
                                        UndoShape(childShape, _backupShapeDatas);
                                        childShape.DeleteByUser(true, true, true, true, false);
                                    }
                                    noShape = false;
                                    break;
                                }
                            }

                            //如果是chart并且是粘贴进去的shape在drawingobjects里面时，做处理。
                            if (noShape && worksheet.Type == _WorksheetType.Chart && drawing.FindShape(shapeName, false) is Shape legacy
                                && legacy.IsLegacy)
                            {
                                // On a chart sheet, a pasted legacy object not found among the
                                // container's children is looked up on the sheet and removed from
                                // there.
                                UndoShape(legacy, _backupShapeDatas);
                                legacy.DeleteByUser(true, true, true, true, false);
                            }
                        }
                    }

                    // The container's own state is rolled back after its pasted children have been
                    // deleted.
                    if (containerStateData != null)
                    {
                        compositedShape.Undo(containerStateData);
                    }
                }
            }
        }

        #region Undo FormControl
        /// <summary>
        /// Acts only on form-control shapes that have both a backup entry under their id and a
        /// control backup; everything else is left as is.
        /// </summary>
        internal static void UndoShape(DrawingObject drawingObject, Dictionary<uint, StateData> shapeDatas)
        {
            StateData contorlData;
            if (shapeDatas != null &&
                shapeDatas.TryGetValue(drawingObject._cNvPr._id, out contorlData) &&
                drawingObject is Shape shape &&
                shape.Type == ShapeType.FormControl && contorlData._control != null)
            {
                UndoControlData(shape, contorlData._control);
            }
        }

        /// <summary>
        /// Overload for callers that keep control backups in their own dictionary keyed by object
        /// id; missing entries are ignored.
        /// </summary>
        internal static void UndoControlData(GrapeCity.Spreadsheet.Drawing.DrawingObject shape, Dictionary<uint, ControlData> backupControlDatas)
        {
            ControlData contorlData;
            if (backupControlDatas != null &&
                backupControlDatas.TryGetValue(shape._cNvPr._id, out contorlData))
            {
                UndoControlData(shape, contorlData);
            }
        }

        /// <summary>
        /// Writes the backed-up value or formula back into the control's linked cell. A reference
        /// without its own worksheet is taken to mean the control's sheet.
        /// </summary>
        private static void UndoControlData(DrawingObject shape, ControlData controlData)
        {
            var control = ((ControlShape)shape).Control;
            if (!control._linkedValueRef.IsEmpty)
            {
                var linkedReference = control._linkedValueRef;
                CellEditCommand.UndoBackupValue(linkedReference.WorksheetInternal ??
                        control.WorksheetDrawing.Worksheet, linkedReference.Row, linkedReference.Column, controlData._backupValue, controlData._isBackupFormula);
            }
        }
        #endregion

        #region IClipboardPasteShapeCommand 成员

        /// <summary>
        /// No-op; this command stores its undo state in SaveUndoStateCore instead.
        /// </summary>
        void IClipboardPasteShapeCommand.SaveUndoState(int row, int column)
        {
        }

        /// <summary>
        /// Undoes only when fireEvent is true, and any exception from Undo is swallowed.
        /// </summary>
        void IClipboardPasteShapeCommand.ResetUndoState(bool fireEvent)
        {
            if (fireEvent)
            {
                try { Undo(); }
                catch { }
            }
        }

        #endregion
    }
}
