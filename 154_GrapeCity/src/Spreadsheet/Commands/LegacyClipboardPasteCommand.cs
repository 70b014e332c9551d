/*
 * Pastes clipboard data, held as a serialized workbook in a MemoryStream, into one or more target
 * ranges of a worksheet, and supports undo. ExecuteCoreInternal hands the stream to ProcessStream.
 * ProcessStream loads the stream into a temporary workbook, takes the selection of its active
 * sheet as the source area, and copies cells, header and footer areas, shapes and the autofilter
 * into each target reference. The temporary workbook is closed afterward. SaveUndoStateCore
 * serializes the current contents of the same references into _undoStream and records the drawing
 * counters. Undo restores those counters and replays _undoStream through ProcessStream with isUndo
 * set, which first deletes the shapes whose names the paste recorded in _newShapes.
 */
namespace GrapeCity.Spreadsheet.Commands
{
    using System;
    using GrapeCity.CalcEngine;
    using System.ComponentModel;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.PivotTables;
    using GrapeCity.Spreadsheet.CalcEngine;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using System.IO;
    using System.Collections.Generic;

    /// <summary>
    /// Paste command that replays a clipboard stream into the command's references; every execution
    /// and undo goes through the static ProcessStream, which other callers can also use with an
    /// already loaded formatting worksheet.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LegacyClipboardPasteCommand : MultiRangeCommand
    {
        /// <summary>
        /// Passed to ProcessStream on execute; Undo and SaveUndoStateCore pass it with the extra
        /// 0x40000000 flag OR-ed in.
        /// </summary>
        private ManipulationOptions _manipulationOptions;
        /// <summary>
        /// Serialized source workbook; when null, ExecuteCoreInternal does nothing. ProcessStream
        /// rewinds it before each read, so a redo can read it again from the start.
        /// </summary>
        private MemoryStream _pasteStream;
        /// <summary>
        /// Snapshot of the target references before the paste, created once by SaveUndoStateCore;
        /// while it is null, Undo does nothing and still reports success.
        /// </summary>
        private MemoryStream _undoStream;
        /// <summary>
        /// Set to true by ProcessStream during a paste whose source carries an autofilter with a
        /// real range. During undo, when the snapshot has no autofilter, a true value makes
        /// ProcessStream delete the autofilter that the paste put on the target.
        /// </summary>
        private bool _isReplaceAutoFilter;
        /// <summary>
        /// One slot per target reference, indexed like GetReferences(). Each slot holds the names
        /// of shapes the paste created, including children of group shapes, so that undo can find
        /// and delete them by name.
        /// </summary>
        private DynamicArray<string>[] _newShapes;
        /// <summary>
        /// Drawing id and name counters captured in SaveUndoStateCore and written back in Undo, so
        /// objects created after an undo continue numbering from the values they had before the
        /// paste.
        /// </summary>
        private uint _lastDrawingObjectId;
        private uint _lastDrawingObjectNameIndex;
        private uint _lastLegacyObjectNameIndex;

        /// <summary>
        /// Targets the single rectangle row..row2 by column..column2; the stream is kept as given
        /// and is only read when the command executes.
        /// </summary>
        public LegacyClipboardPasteCommand(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions manipulationOptions, MemoryStream pasteStream)
            : base(worksheet, row, column, row2, column2)
        {
            this._manipulationOptions = manipulationOptions;
            _pasteStream = pasteStream;
        }

        /// <summary>
        /// Targets several references at once; ProcessStream pastes the same source area into each
        /// of them in turn.
        /// </summary>
        public LegacyClipboardPasteCommand(Worksheet worksheet, Reference[] references, ManipulationOptions manipulationOptions, MemoryStream pasteStream)
            : base(worksheet, references)
        {
            this._manipulationOptions = manipulationOptions;
            _pasteStream = pasteStream;
        }

        public ManipulationOptions ManipulationOptions
        {
            get { return this._manipulationOptions; }
        }

        /// <summary>
        /// Undo is always offered; the state it needs is the stream built by SaveUndoStateCore.
        /// </summary>
        public override UndoSupport UndoSupport
        {
            get { return UndoSupport.Supported; }
        }

        #region LegacyClipboardPasteCommand prviate methods
        /// <summary>
        /// Runs the paste and then closes the temporary workbook that ProcessStream opened from the
        /// stream. When the source workbook's codename is CODENAME_CLIPBOARD_CUT, it also maps
        /// source table names to the tables now found at the same relative position on the target,
        /// and returns that map in the command result.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            if (_pasteStream != null)
            {
                Reference[] _references = GetReferences();
                // A new array is allocated on every execution, so shape names recorded by an
                // earlier run are replaced rather than merged.
                _newShapes = new DynamicArray<string>[_references.Length];
                // Because no formatting worksheet is passed, the returned sheet is always the
                // active sheet of the workbook just opened from _pasteStream, not the target.
                Worksheet worksheet = ProcessStream(((Worksheet)Worksheet), _references, this._manipulationOptions, _pasteStream, null, ref _isReplaceAutoFilter, ref _newShapes);

                Workbook workbook = worksheet._workbook;
                if (workbook._fileVersion.CodeName == GrapeCity.Spreadsheet.Workbook.CODENAME_CLIPBOARD_CUT)
                {
                    int iActivePane = worksheet._view._activePane;

                    // Uses the first range of the source sheet's selection in its active pane; an
                    // empty or null selection falls back to the whole source sheet.
                    Reference[] sqrefs = worksheet._view._selections[iActivePane]._sqref;
                    Reference selectionRange;

                    if (sqrefs != null && sqrefs.Length != 0)
                        selectionRange = worksheet._view._selections[iActivePane]._sqref[0];
                    else
                        selectionRange = new Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1);

                    Table[] tables = worksheet.Tables.Query(selectionRange.Row, selectionRange.Column, selectionRange.Row2, selectionRange.Column2, false);

                    // Offset from the source selection to the first target reference. For example,
                    // a selection starting at row 2 pasted at row 10 gives rowOffset 8, so a
                    // source table whose top-left cell is row 3 is looked up on the target at row
                    // 11.
                    int rowOffset = _references[0].Row - selectionRange.Row;
                    int colOffset = _references[0].Column - selectionRange.Column;

                    Worksheet mWs = (Worksheet)Worksheet;
                    Dictionary<string, Table> originalTableName = new Dictionary<string, Table>();
                    for (int index = 0, length= tables.Length;index < length; index++) {
                        // Tables are matched only by the translated top-left cell of the source
                        // table; a source table with no table at that target cell is left out of
                        // the map.
                        Table table = mWs.Tables.Find(tables[index]._rangeRef.Row + rowOffset, tables[index]._rangeRef.Column + colOffset);
                        if (table != null) originalTableName.Add(tables[index].Name, table);
                    }
                    // The result carries custom data only when at least one table matched;
                    // otherwise it is left unset.
                    if (originalTableName.Count > 0) commandResult._customData = originalTableName;
                }
                // Closed only after the table scan, because the scan still reads the source
                // sheet's view and tables.
                workbook.Close(false, null, true);
            }
        }

        /// <summary>
        /// Process the stream. if the formattingWorksheet is not null, use it instead of the stream data.
        /// </summary>
        internal static Worksheet ProcessStream(Worksheet worksheet, Reference[] references, ManipulationOptions manipulationOptions, MemoryStream memoryStream, Worksheet formattingWorksheet, ref bool isReplaceAutoFilter, ref DynamicArray<string>[] newShapes, bool isUndo = false, bool isPasteSheetAction = false)
        {
            // The source sheet and workbook come either from a freshly opened copy of the stream
            // or, when formattingWorksheet is given, directly from that sheet, in which case the
            // stream is not read.
            Worksheet sourceWs;
            IWorkbook sourceWb;
            if (formattingWorksheet == null)
            {
                // Rewinds the stream so that repeated replays, such as redo or a second undo, read
                // the workbook from its start.
                memoryStream.Seek(0, SeekOrigin.Begin);
                // The temporary workbook is created by the target's workbook-set factory and
                // belongs to that factory's workbook set, not to the target workbook.
                Workbook workbook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook, null);
                WorkbookSet workbookSet = workbook._workbookSet;

                ImportContext ctx = workbookSet._factory.GetImportContext(workbook);
                // The import context is flagged Exchangeable and as a legacy clipboard import
                // before the stream is opened.
                ctx.Options |= ImportOptions.Exchangeable;
                ctx.IsLegacyClipboard = true;

                workbookSet.BeginUpdate();
                sourceWb = workbookSet.Workbooks.Open(memoryStream, ctx, false);
                workbookSet.EndUpdate();
                // The active sheet of the loaded workbook is treated as the copied sheet, and its
                // selection as the copied area.
                sourceWs = (Worksheet)sourceWb.ActiveSheet;
            }
            else
            {
                sourceWs = formattingWorksheet;
                sourceWb = formattingWorksheet._workbook;
            }

            // When a whole sheet is pasted and its source holds a slicer, the source is resized to
            // the target's dimensions and copied in one call from -1,-1 to 0,0 with all options.
            // This path skips protection, header, shape and autofilter handling and returns at
            // once.
            if (isPasteSheetAction && SpreadsheetHelper.ContainsSlicer(sourceWs, -1, -1, -1, -1))
            {
                sourceWs.RowCount = worksheet.RowCount;
                sourceWs.ColumnCount = worksheet.ColumnCount;
                sourceWs.CopyInternal(-1, -1, 0, 0, -1, -1, ManipulationOptions.All, worksheet, true, GrapeCity.Spreadsheet.Worksheet.CopyType.LegacyClipboardPaste, PasteType.All);
                return sourceWs;
            }


            int iActivePane = sourceWs._view._activePane;

            Reference[] selectionRanges = sourceWs._view._selections[iActivePane]._sqref;
            bool isWholeSelected = false;
            Reference selectionRange;

            // A whole-sheet paste, or a source with no selection, treats the entire source sheet
            // as selected; isWholeSelected then lets header copying below happen unconditionally.
            if (!isPasteSheetAction && selectionRanges != null && selectionRanges.Length != 0)
                selectionRange = sourceWs._view._selections[iActivePane]._sqref[0];
            else
            {
                selectionRange = new Reference(0, 0, sourceWs.RowCount - 1, sourceWs.ColumnCount - 1);
                isWholeSelected = true;
            }

            // Counts the target references; each one gets a full copy of the same source area in
            // the loop below.
            int nSourceRange = references.Length;
            // Lets autofilter transfer happen for at most one reference per call. After the first
            // reference that creates or deletes a filter, later references skip the autofilter
            // step.
            bool hasHideAutoFilter = false;

            bool sourceIsLocked;
            // Only a normal paste into a protected sheet can set this flag, and its value is the
            // Locked setting of the target workbook's normal style. When it is true, every area
            // written below is explicitly marked unlocked afterward, so that the pasted cells do
            // not inherit the default lock.
            if ((isUndo == false) && (isPasteSheetAction == false) && worksheet._protection._enabled)
            {
                StyleFormat normalStyle = worksheet._workbook._styles.NormalStyle;
                sourceIsLocked = normalStyle._protection.Locked;
            }
            else
            {
                sourceIsLocked = false;
            }

            // Kept before the by-ref call below; undo uses it to place a restored autofilter at
            // the start of the copied area.
            Reference originalSelectionRange = selectionRange;
            RangeReference[] arrayRangeCellLocked = null, arrayRangeColumnHeaderLocked = null, arrayRangeRowHeaderLocked = null, arrayRangeColumnFooterLocked = null;

            // Set when the source workbook's codename is CODENAME_CLIPBOARD_CUT; it also drives
            // the table mapping in ExecuteCoreInternal.
            bool isPivotTableCopied = ((Workbook)sourceWb)._fileVersion.CodeName == GrapeCity.Spreadsheet.Workbook.CODENAME_CLIPBOARD_CUT;
            if (isUndo == false && worksheet._protection._enabled)
            {
                // On a protected target, collects the array formula ranges inside the source area,
                // and inside the header and footer areas when whole rows or columns are selected.
                // LoopCopy skips these cells and later refills them with formulas through
                // FillOpQueueCells.
                GetOpQueuedArrayAreaOnSheet(sourceWs, ref selectionRange, out arrayRangeCellLocked, out arrayRangeColumnHeaderLocked, out arrayRangeRowHeaderLocked, out arrayRangeColumnFooterLocked);
            }
            if (isPivotTableCopied)
            {
                // Clears NoConvertFormulaToValue and turns stored expressions in conditional
                // formats, data validations and sparklines into formulas before they are copied.
                // The target reloads them after each copy further down.
                manipulationOptions &= ~ManipulationOptions.NoConvertFormulaToValue;
                sourceWs._formatConditions?.ConvertExpressionsToFormulas();
                sourceWs._dataValidations?.ConvertExpressionsToFormulas();
                if (sourceWs.IsSparklineAvailable())
                    sourceWs.Sparklines.ConvertExpressionsToFormulas();
            }
            for (int i = 0; i < nSourceRange; i++)
            {
                Reference sourceRange = references[i];
                bool columnHeadCopy = false;
                bool rowHeadCopy = false;

                // Set only when the source area spans every source row and the target reference
                // has Row -1, meaning whole columns. Despite its name, this flag drives copying of
                // the column header and footer below.
                if (isWholeSelected || (selectionRange.Row == 0 && selectionRange.Row2 == sourceWs.RowCount - 1) || (selectionRange.Row == -1))
                {
                    if (sourceRange.Row == -1)
                        rowHeadCopy = true;
                }

                // Set only when the source area spans every source column and the target reference
                // has Column -1, meaning whole rows. This flag drives copying of the row header.
                if (isWholeSelected || (selectionRange.Column == 0 && selectionRange.Column2 == sourceWs.ColumnCount - 1) || (selectionRange.Column == -1))
                {
                    if (sourceRange.Column == -1)
                        columnHeadCopy = true;
                }

                int curSelectedRow = selectionRange.Row;
                int curSelectedColumn = selectionRange.Column;

                // Whole sheet onto whole sheet: the source sheet and its header and footer areas
                // are first resized to the target's sizes, and then each header area is copied in
                // full.
                if (rowHeadCopy && columnHeadCopy)
                {
                    sourceWs.RowCount = worksheet._rowCount;
                    sourceWs.ColumnHeader.RowCount = worksheet.ColumnHeader.RowCount;
                    sourceWs.ColumnFooter.RowCount = worksheet.ColumnFooter.RowCount;

                    sourceWs.ColumnCount = worksheet._columnCount;
                    sourceWs.RowHeader.ColumnCount = worksheet.RowHeader.ColumnCount;
                    Worksheet wsColumnHeader = worksheet._columnHeader;


                    // When any target column-header cell is locked, copying falls back to
                    // LoopCopy, which skips locked cells one by one. Otherwise the header is
                    // copied in bulk and optionally unlocked. The footer and row header follow the
                    // same pattern.
                    if ((isUndo == false) && (worksheet._protection._enabled) && wsColumnHeader._styleStorage.ContainsLockedCell(0, 0, wsColumnHeader._rowCount - 1, worksheet._columnCount - 1, true))
                    {
                        LoopCopy(sourceWs._columnHeader, 0, 0, 0, 0, wsColumnHeader._rowCount, worksheet._columnCount, wsColumnHeader, sourceIsLocked, manipulationOptions, ref arrayRangeColumnHeaderLocked);
                    }
                    else
                    {
                        sourceWs._columnHeader.Copy(0, 0, 0, 0, wsColumnHeader._rowCount, worksheet._columnCount, manipulationOptions, wsColumnHeader);
                        if (sourceIsLocked)
                        {
                            wsColumnHeader.Cells[0, 0, wsColumnHeader._rowCount - 1, wsColumnHeader._columnCount - 1].Locked = false;
                        }
                    }

                    wsColumnHeader = worksheet._columnFooter;


                    if ((isUndo == false) && (worksheet._protection._enabled) && (wsColumnHeader._styleStorage.ContainsLockedCell(0, 0, wsColumnHeader._rowCount - 1, worksheet._columnCount - 1, true)))
                    {
                        LoopCopy(sourceWs._columnFooter, 0, 0, 0, 0, wsColumnHeader._rowCount, worksheet._columnCount, wsColumnHeader, sourceIsLocked, manipulationOptions, ref arrayRangeColumnFooterLocked);
                    }
                    else
                    {
                        sourceWs._columnFooter.Copy(0, 0, 0, 0, wsColumnHeader._rowCount, worksheet._columnCount, manipulationOptions, wsColumnHeader);
                        if (sourceIsLocked)
                        {
                            wsColumnHeader.Cells[0, 0, wsColumnHeader._rowCount - 1, wsColumnHeader._columnCount - 1].Locked = false;
                        }
                    }


                    Worksheet wsRowHeader = worksheet._rowHeader;

                    if ((isUndo == false) && (worksheet._protection._enabled) && (wsRowHeader._styleStorage.ContainsLockedCell(0, 0, worksheet._rowCount - 1, wsRowHeader._columnCount - 1, true)))
                    {
                        LoopCopy(sourceWs._rowHeader, 0, 0, 0, 0, worksheet._rowCount, wsRowHeader._columnCount, wsRowHeader, sourceIsLocked, manipulationOptions, ref arrayRangeRowHeaderLocked);
                    }
                    else
                    {
                        sourceWs._rowHeader.Copy(0, 0, 0, 0, worksheet._rowCount, wsRowHeader._columnCount, manipulationOptions, wsRowHeader);
                        if (sourceIsLocked)
                        {
                            wsRowHeader.Cells[0, 0, wsRowHeader._rowCount - 1, wsRowHeader._columnCount - 1].Locked = false;
                        }
                    }
                }
                else
                {
                    // Whole columns only. The column header and footer are copied for the selected
                    // source columns into the target columns starting at sourceRange.Column, and
                    // -1 for the rows means all header rows.
                    if (rowHeadCopy)
                    {
                        sourceWs.RowCount = worksheet._rowCount;
                        sourceWs.ColumnHeader.RowCount = worksheet.ColumnHeader.RowCount;
                        sourceWs.ColumnFooter.RowCount = worksheet.ColumnFooter.RowCount;

                        Worksheet wsColumnHeader = worksheet._columnHeader;

                        if ((isUndo == false) && (worksheet._protection._enabled) && (wsColumnHeader._styleStorage.ContainsLockedCell(0, sourceRange.Column, wsColumnHeader._rowCount - 1, sourceRange.Column2, true)))
                        {
                            LoopCopy(sourceWs._columnHeader, 0, curSelectedColumn, 0, sourceRange.Column, wsColumnHeader._rowCount, selectionRange.ColumnCount, wsColumnHeader, sourceIsLocked, manipulationOptions, ref arrayRangeColumnHeaderLocked);
                        }
                        else
                        {
                            sourceWs._columnHeader.Copy(-1, curSelectedColumn, -1, sourceRange.Column, -1, selectionRange.ColumnCount, manipulationOptions, wsColumnHeader);

                            if (sourceIsLocked)
                            {
                                wsColumnHeader.Cells[0, sourceRange.Column, wsColumnHeader._rowCount - 1, sourceRange.Column2].Locked = false;
                            }
                        }
                        wsColumnHeader = worksheet._columnFooter;

                        if ((isUndo == false) && (worksheet._protection._enabled) && (wsColumnHeader._styleStorage.ContainsLockedCell(0, sourceRange.Column, wsColumnHeader._rowCount - 1, sourceRange.Column2, true)))
                        {
                            LoopCopy(sourceWs._columnFooter, 0, curSelectedColumn, 0, sourceRange.Column, wsColumnHeader._rowCount, selectionRange.ColumnCount, wsColumnHeader, sourceIsLocked, manipulationOptions, ref arrayRangeColumnFooterLocked);
                        }
                        else
                        {
                            sourceWs._columnFooter.Copy(-1, curSelectedColumn, -1, sourceRange.Column, -1, selectionRange.ColumnCount, manipulationOptions, wsColumnHeader);
                            if (sourceIsLocked)
                            {
                                wsColumnHeader.Cells[0, sourceRange.Column, wsColumnHeader._rowCount - 1, sourceRange.Column2].Locked = false;
                            }
                        }
                    }
                    else
                    {
                        // Whole rows only. The row header is copied for the selected source rows
                        // into the target rows starting at sourceRange.Row, and -1 for the columns
                        // means all row-header columns.
                        if (columnHeadCopy)
                        {
                            sourceWs.ColumnCount = worksheet._columnCount;
                            sourceWs.RowHeader.ColumnCount = worksheet.RowHeader.ColumnCount;

                            Worksheet wsRowHeader = worksheet._rowHeader;

                            if ((isUndo == false) && (worksheet._protection._enabled) && (wsRowHeader._styleStorage.ContainsLockedCell(sourceRange.Row, 0, sourceRange.Row2, wsRowHeader._columnCount - 1, true)))
                            {
                                LoopCopy(sourceWs._rowHeader, curSelectedRow, 0, sourceRange.Row, 0, selectionRange.RowCount, wsRowHeader._columnCount, wsRowHeader, sourceIsLocked, manipulationOptions, ref arrayRangeRowHeaderLocked);
                            }
                            else
                            {
                                sourceWs._rowHeader.Copy(curSelectedRow, -1, sourceRange.Row, -1, selectionRange.RowCount, -1, manipulationOptions, wsRowHeader);
                                if (sourceIsLocked)
                                {
                                    wsRowHeader.Cells[sourceRange.Row, 0, sourceRange.Row2, wsRowHeader._columnCount - 1].Locked = false;
                                }
                            }
                        }
                    }
                }

                // A target of -1 (whole rows or columns) starts the cell copy at index 0.
                int targetSelectedRow = (sourceRange.Row == -1) ? 0 : sourceRange.Row;
                int targetSelectedColumn = (sourceRange.Column == -1) ? 0 : sourceRange.Column;

                // A source selection of -1 on an axis means the full source extent on that axis.
                int rowCount = (selectionRange.Row == -1) ? sourceWs.RowCount : selectionRange.RowCount;
                int colCount = (selectionRange.Column == -1) ? sourceWs.ColumnCount : selectionRange.ColumnCount;

                // The count is capped by what remains on the source and then by what remains on
                // the target. Example: source RowCount 100, curSelectedRow 95, rowCount 10 gives
                // 5; with target RowCount 1000 and sourceRange.Row 998, the cap is min(5, 2) = 2.
                int rowHeadRowCount = Math.Min(sourceWs.RowCount - curSelectedRow, rowCount);
                int colHeadColCount = Math.Min(sourceWs.ColumnCount - curSelectedColumn, colCount);

                rowHeadRowCount = Math.Min(rowHeadRowCount, (sourceRange.Row < 0) ? worksheet.RowCount : (worksheet.RowCount - sourceRange.Row));
                colHeadColCount = Math.Min(colHeadColCount, (sourceRange.Column < 0) ? worksheet.ColumnCount : (worksheet.ColumnCount - sourceRange.Column));

                // When the target would overflow, the count is reset to the target's remaining
                // extent; for example, target RowCount 50, start 45 and rowCount 10 give 5. A -1
                // source start is clamped to 0 here.
                if (targetSelectedRow + rowCount > worksheet.RowCount)
                {
                    rowHeadRowCount = (worksheet.RowCount - targetSelectedRow);
                    if (curSelectedRow < 0)
                        curSelectedRow = 0;
                }
                if (targetSelectedColumn + colCount > worksheet.ColumnCount)
                {
                    colHeadColCount = (worksheet.ColumnCount - targetSelectedColumn);
                    if (curSelectedColumn < 0)
                        curSelectedColumn = 0;
                }

                // A protected target with any locked cell in the destination block is filled cell
                // by cell; -1 source starts are mapped to 0 for that path.
                if ((isUndo == false) && (worksheet._protection._enabled) && worksheet._styleStorage.ContainsLockedCell(targetSelectedRow, targetSelectedColumn, targetSelectedRow + rowHeadRowCount - 1, targetSelectedColumn + colHeadColCount - 1, worksheet._workbook._styles.GetNormalStyleRef()._protection.Locked))
                {
                    LoopCopy(sourceWs, (curSelectedRow == -1) ? 0 : curSelectedRow, (curSelectedColumn == -1) ? 0 : curSelectedColumn, targetSelectedRow, targetSelectedColumn, rowHeadRowCount, colHeadColCount, worksheet, sourceIsLocked, manipulationOptions,ref arrayRangeCellLocked);
                }
                else
                {
                    if ((manipulationOptions & ManipulationOptions.Shapes) != 0)
                    {
                        // Undo of a paste that created shapes: the shapes recorded for this
                        // reference are looked up by name and deleted before the snapshot is
                        // copied back. Names that are no longer found are skipped.
                        if (isUndo && newShapes != null && newShapes[i]._size > 0)
                        {
                            DynamicArray<Drawing.DrawingObject> deleteShapes = new DynamicArray<Drawing.DrawingObject>(0);

                            WorksheetDrawing currentDrawing = worksheet.Drawing;
                            string[] inners = newShapes[i]._innerArray;
                            for (int j = 0; j != newShapes[i]._size; j++)
                            {
                                DrawingObject drawObject = currentDrawing.FindDrawingObject(inners[j]);
                                if (drawObject != null)
                                {
                                    deleteShapes.Add(drawObject);
                                    drawObject.Delete(true, false, true, true);
                                }
                            }
                            // The recorded names for this slot are cleared once handled, so a
                            // repeated undo does not look for them again.
                            newShapes[i].Clear();

                            // The UI manager is notified about the deleted shapes only when it is
                            // attached and at least one shape was actually removed.
                            if (deleteShapes._size > 0 && worksheet.WorkbookSet._isUIManagerAttached)
                            {
                                worksheet.WorkbookSet._uiManager.OnShapeChanged(currentDrawing.Worksheet, new ShapeEventArgs(deleteShapes._innerArray, deleteShapes._size, ShapeChangeType.Delete));
                            }
                        }
                    }
                    // The copy type tells undo replays apart from real pastes; the returned action
                    // data is read below for the copied drawing objects.
                    ActionData data = sourceWs.CopyInternal(curSelectedRow, curSelectedColumn, targetSelectedRow, targetSelectedColumn, rowHeadRowCount, colHeadColCount, manipulationOptions, worksheet, true, isUndo ? GrapeCity.Spreadsheet.Worksheet.CopyType.Undoing : GrapeCity.Spreadsheet.Worksheet.CopyType.LegacyClipboardPaste, PasteType.All);
                    // After an undo copy, pivot tables overlapping the restored block are removed
                    // from the target's pivot collection and from the action manager's ranges.
                    if (isUndo)
                    {
                        int count;
                        PivotTable[] pivotTables;
                        pivotTables = worksheet._actionManager.QueryObjects<PivotTable>(targetSelectedRow, targetSelectedColumn, targetSelectedRow + rowHeadRowCount - 1, targetSelectedColumn + colHeadColCount - 1, true, ActionObserverType.PivotTable, out count);
                        if (count > 0)
                        {
                            for (int index = 0; index < count; index++)
                            {
                                SpreadsheetPivotTable pivotTable = pivotTables[index] as SpreadsheetPivotTable;
                                Reference tableRange = pivotTable.GetTableRange();
                                worksheet.PivotTables.RemovePrivateTable(pivotTable._name);
                                worksheet._actionManager.RemoveRange(ref tableRange, pivotTable);
                            }
                        }
                    }
                    // Reloads the conditional formats and validations that were converted to
                    // formulas on the source earlier.
                    if (isPivotTableCopied)
                    {
                        worksheet._formatConditions?.LoadAfterImport();
                        worksheet._dataValidations?.LoadAfterImport(null, false);
                    }
                    // After a successful paste with shapes enabled, the names of the copied
                    // drawing objects, including all group children, are stored for this reference
                    // so that Undo can delete them.
                    if (isUndo == false && (manipulationOptions & ManipulationOptions.Shapes) != 0 && data.Result.Success)
                    {
                        var shapes = data._moveOrCopyDrawingObjects;
                        if (shapes != null)
                        {
                            int shapeCount = shapes.Count;
                            if (shapeCount > 0)
                            {
                                DynamicArray<string> curNewShapes = new DynamicArray<string>(0);

                                for (int index = 0; index != shapeCount; index++)
                                {
                                    GetRecursiveShapeNames(ref curNewShapes, shapes[index]);
                                }
                                newShapes[i] = curNewShapes;
                            }
                        }
                    }

                    // Marks the entire pasted block as unlocked when the normal style is locked on
                    // a protected target.
                    if (sourceIsLocked)
                    {
                        worksheet.Cells[targetSelectedRow, targetSelectedColumn, targetSelectedRow + rowHeadRowCount - 1, targetSelectedColumn + colHeadColCount - 1].Locked = false;
                    }
                }

                if (hasHideAutoFilter == false)
                {
                    AutoFilter sourceAutoFilter = sourceWs.AutoFilter;
                    if (isUndo)
                    {
                        // On undo, the snapshot's autofilter is moved so that its range starts at
                        // the snapshot area's top-left cell, with -1 clamped to 0.
                        int startRow = originalSelectionRange.Row;
                        if (startRow == -1) startRow = 0;

                        int startColumn = originalSelectionRange.Column;
                        if (startColumn == -1) startColumn = 0;

                        if (sourceAutoFilter != null)
                        {
                            if (sourceAutoFilter.Range.Row != -1)
                            {
                                var sourceAutoFilterRange = sourceAutoFilter.Range;
                                sourceAutoFilterRange.TranslateTo(startRow, startColumn);
                                sourceAutoFilter.CopyTo(worksheet.CreateAutoFilter(sourceAutoFilterRange.Row, sourceAutoFilterRange.Column, sourceAutoFilterRange.Row2, sourceAutoFilterRange.Column2));
                                // After the filter is recreated, row visibility over its rows is
                                // refreshed. The continue only skips the remaining autofilter
                                // checks, because nothing else follows in this iteration.
                                worksheet._layoutManager.NotifyRowVisibilityChanged(sourceAutoFilterRange.Row, sourceAutoFilterRange.Row2, false, true);
                                hasHideAutoFilter = true;
                                continue;
                            }
                        }

                        // The snapshot had no filter, but the paste replaced one, so the filter
                        // created by the paste is removed.
                        if (sourceAutoFilter == null && worksheet.AutoFilter != null &&
                            worksheet.AutoFilter.Range.Row != -1 && isReplaceAutoFilter)
                        {
                            //delete current autofilter and to remove the filtered rows
                            worksheet.AutoFilter.Delete();
                            hasHideAutoFilter = true;
                        }
                    }
                    else
                    {
                        if (sourceAutoFilter != null)
                        {
                            if (sourceAutoFilter.Range.Row != -1)
                            {
                                // Records that this paste put its own autofilter on the target; a
                                // later undo uses this record. Any existing target filter with a
                                // real range is deleted first.
                                isReplaceAutoFilter = true;
                                hasHideAutoFilter = true;

                                if (worksheet.AutoFilter != null)
                                {
                                    if (worksheet.AutoFilter.Range.Row != -1)
                                    {
                                        worksheet.AutoFilter.Delete();
                                    }
                                }
                                //hasHideAutoFilter is true need to copy the autofilter to the dest area
                                var sourceAutoFilterRange = sourceAutoFilter.Range;
                                // The source filter is moved to the top-left cell of the current
                                // target reference, with -1 clamped to 0, and its settings are
                                // copied into a newly created target filter.
                                int newRowIndex = sourceRange.Row;
                                int newColumnIndex = sourceRange.Column;

                                if (newRowIndex == -1) newRowIndex = 0;
                                if (newColumnIndex == -1) newColumnIndex = 0;

                                sourceAutoFilterRange.TranslateTo(newRowIndex, newColumnIndex);

                                sourceAutoFilter.CopyTo(worksheet.CreateAutoFilter(sourceAutoFilterRange.Row, sourceAutoFilterRange.Column, sourceAutoFilterRange.Row2, sourceAutoFilterRange.Column2));
                                worksheet.AutoFilter.ClearInternal(true, false);
                            }
                        }
                    }
                }
            }
            // Returns the source sheet, not the target; callers close its workbook once they are
            // done with it.
            return sourceWs;
        }
        /// <summary>
        /// value in range is a danamic array formula operation
        /// </summary>
        private static void GetOpQueuedArrayAreaOnSheet(Worksheet worksheet, ref Reference range,
            out RangeReference[] opQueueCells,
            out RangeReference[] columnHeaderCells, out RangeReference[] rowHeaderCells, out RangeReference[] columnFooterCells)
        {
            // Clamps -1 starts to 0 and caps the counts by the sheet's size. Example: Row -1 on a
            // 100-row sheet gives rowIndex 0 and rowCount 100, while Row 90 with RowCount 20 gives
            // min(10, 20) = 10. The range itself is not changed, despite being passed by ref.
            int rowIndex = (range.Row == -1) ? 0 : range.Row;
            int columnIndex = (range.Column == -1) ? 0 : range.Column;
            int rowCount = Math.Min(worksheet.RowCount - rowIndex, (range.Row == -1) ? worksheet.RowCount : range.RowCount);
            int colCount = Math.Min(worksheet.ColumnCount - columnIndex, (range.Column== -1) ? worksheet.ColumnCount : range.ColumnCount);
            opQueueCells = GetArrayFormulaOperationsOnSheet(worksheet, rowIndex, columnIndex, rowCount, colCount);
            // The header and footer results stay null unless the range covers full rows or full
            // columns.
            columnFooterCells = columnHeaderCells = rowHeaderCells = null;

            // Full rows selected: array formula areas are collected in the column header and
            // footer, over all of their rows and the same columns.
            if ((range.Row == 0 && range.Row2 == worksheet.RowCount - 1) || range.Row == -1)
            {
                columnHeaderCells = GetArrayFormulaOperationsOnSheet((Worksheet)worksheet.ColumnHeader, 0, columnIndex, worksheet.ColumnHeader.RowCount, colCount);
                columnFooterCells = GetArrayFormulaOperationsOnSheet((Worksheet)worksheet.ColumnFooter, 0, columnIndex, worksheet.ColumnFooter.RowCount, colCount);
            }

            // Full columns selected: array formula areas are collected in the row header, over all
            // of its columns and the same rows.
            if ((range.Column == 0 && range.Column2 == worksheet.ColumnCount - 1) || range.Column == -1)
            {
                rowHeaderCells = GetArrayFormulaOperationsOnSheet((Worksheet)worksheet.RowHeader, rowIndex, 0, rowCount, worksheet.RowHeader.ColumnCount);
            }
        }

        /// <summary>
        /// Adds names depth-first: each shape's own name comes before the names of its children,
        /// and nested groups are handled recursively.
        /// </summary>
        private static void GetRecursiveShapeNames(ref DynamicArray<string> names, DrawingObject drawing)
        {
            names.Add(drawing._cNvPr._name);
            GroupShape gShape = drawing as GroupShape;
            if (gShape != null)
            {
                int childShapeCount = gShape._childShapes.Length;
                Shape[] childShapes = gShape._childShapes._innerArray;
                for (int i = 0; i < childShapeCount; i++)
                {
                    GetRecursiveShapeNames(ref names, childShapes[i]);
                }
            }
        }
        /// <summary>
        /// Try copy the enable edit range and exclude the locked
        /// </summary>
        private static void LoopCopy(Worksheet source, int sourceSelectedRow, int sourceSelectedColumn, int targetSelectedRow,
            int targetSelectedColumn, int rowHeadRowCount, int colHeadColCount,
            Worksheet sourceWsForGetFormatting, bool sourceIsLocked, ManipulationOptions manipulationOptions,ref RangeReference[] opQueueCells)
        {
            // The target workbook's normal-style Locked value is the default for cells that have
            // no explicit protection setting. Here sourceWsForGetFormatting is the destination
            // sheet.
            bool normalStyleProtectionIsLocked = sourceWsForGetFormatting._workbook._styles.GetNormalStyleRef()._protection.Locked;

            for (int col = 0; col < colHeadColCount; col++)
            {
                for (int row = 0; row < rowHeadRowCount; row++)
                {
                    // Copies each cell 1x1, column by column. A cell is skipped when its
                    // destination is locked or its source lies inside an array formula area; those
                    // areas are handled by FillOpQueueCells after the loop.
                    if (!sourceWsForGetFormatting._styleStorage.ContainsLockedCell(targetSelectedRow + row, targetSelectedColumn + col, targetSelectedRow + row, targetSelectedColumn + col, normalStyleProtectionIsLocked)
                        && !HasCell(sourceSelectedRow + row, sourceSelectedColumn + col, ref opQueueCells))
                    {
                        source.Copy(sourceSelectedRow + row, sourceSelectedColumn + col, targetSelectedRow + row, targetSelectedColumn + col, 1, 1, manipulationOptions, sourceWsForGetFormatting);

                        if (sourceIsLocked)
                        {
                            sourceWsForGetFormatting.Cells[targetSelectedRow + row, targetSelectedColumn + col, targetSelectedRow + row, targetSelectedColumn + col].Locked = false;
                        }
                    }
                }
            }

            // Array formula areas skipped above are copied as formulas in one pass, but only where
            // their destination is fully unlocked.
            if (opQueueCells != null && opQueueCells.Length != 0)
                FillOpQueueCells(source, sourceSelectedRow, sourceSelectedColumn, targetSelectedRow, targetSelectedColumn, rowHeadRowCount, colHeadColCount, ref opQueueCells, sourceWsForGetFormatting);
        }
        /// <summary>
        /// Checked if the source worksheet has the orignal formula opqueue cell.
        /// When source sheet has a orignal formula on this cell and leading to copy formulas to destination sheet, we should copy values instend of formulas.
        /// </summary>
        private static bool HasCell(int row, int column, ref RangeReference[] arrayRange)
        {
            // A linear scan over the ranges; a null or empty list never contains the cell.
            if (arrayRange == null || arrayRange.Length == 0)
                return false;

            for (int index = 0, length = arrayRange.Length; index < length; index++)
            {
                if (arrayRange[index].Contains(row, column))
                    return true;
            }
            return false;
        }

        private static RangeReference[] GetArrayFormulaOperationsOnSheet(Worksheet sheet, int rowIndex, int colIndex, int rows, int columns)
        {
            int count = -1;
            // Queries the action manager for array formulas in the inclusive block starting at
            // rowIndex, colIndex and spanning rows by columns; count is set by the query.
            var operations = sheet._actionManager.QueryObjects<ArrayFormulaExpression>(rowIndex, colIndex, rowIndex + rows - 1, colIndex + columns - 1, true, ActionObserverType.ArrayFormula, out count);

            // Returns null rather than an empty array when nothing is found; callers test both
            // cases.
            if (count <= 0)
                return null;

            RangeReference[] arrayRange = new RangeReference[count];
            for (int index = 0; index < count; index++)
            {
                ArrayFormulaExpression item = operations[index];
                arrayRange[index] = (RangeReference)item.Range;
            }

            return arrayRange;
        }

        /// <summary>
        /// Fill the OpQueue Cells and it's formulas to destination sheet.nothing changed when the origin cell is protected.
        /// </summary>
        /// <param name="source">Source worksheet</param>
        /// <param name="sourceSelectedRow">Source start row when copy</param>
        /// <param name="sourceSelectedColumn">Source start column when copy</param>
        /// <param name="targetSelectedRow">Target start row when copy</param>
        /// <param name="targetSelectedColumn">Target start column when copy</param>
        /// <param name="rows">copy rows</param>
        /// <param name="columns">copy columns</param>
        /// <param name="opQueueCells">opQueueCell Ranges</param>
        /// <param name="destWorksheet">Destination worksheet</param>
        private static void FillOpQueueCells(Worksheet source, int sourceSelectedRow, int sourceSelectedColumn, int targetSelectedRow,
            int targetSelectedColumn, int rows, int columns,
            ref RangeReference[] opQueueCells, Worksheet destWorksheet)
        {
            int length = opQueueCells.Length;
            // Shifts each array formula area by the source-to-target offset. Example: source start
            // (2,3) and target start (10,3) give rowOffset 8, so an area in rows 4..5 maps to rows
            // 12..13.
            int rowOffset = targetSelectedRow - sourceSelectedRow;
            int columnOffset = targetSelectedColumn - sourceSelectedColumn;
            RangeReference checkedRange = new RangeReference(sourceSelectedRow, sourceSelectedColumn, sourceSelectedRow + rows - 1, sourceSelectedColumn + columns - 1);
            for (int index = 0; index < length; index++)
            {
                RangeReference range = opQueueCells[index];
                RangeReference rangeDest = range.Translate(rowOffset, columnOffset);

                // Only areas that overlap the copied source window are considered. Each such area
                // is copied whole, with Formulas only, even the parts that lie outside the window,
                // and it is skipped when any destination cell is locked.
                if (range.IsOverlapped(ref checkedRange))
                {
                    if (!destWorksheet.ContainsLockedCell(rangeDest.Row, rangeDest.Column, rangeDest.Row2, rangeDest.Column2))
                        source.Copy(range.Row, range.Column, rangeDest.Row, rangeDest.Column,
                                range.RowCount, range.ColumnCount, ManipulationOptions.Formulas, destWorksheet);
                }
            }
        }
        #endregion

        #region ICommand members
        /// <summary>
        /// Puts the drawing counters back to their values before the paste, so the ids and names
        /// freed by deleting pasted shapes are issued again. It then replays the snapshot with
        /// isUndo set and closes the temporary workbook created from it.
        /// </summary>
        public override CommandResult Undo(bool fireEvent)
        {
            if (_undoStream != null)
            {
                Worksheet ws = (Worksheet)Worksheet;
                ws.Drawing._lastestDrawingObjectId = _lastDrawingObjectId;
                ws.Drawing._latestDrawingObjectNameIndex = _lastDrawingObjectNameIndex;
                ws.Drawing._latestLegacyObjectNameIndex = _lastLegacyObjectNameIndex;
                var workbook = ProcessStream(ws, GetReferences(), _manipulationOptions | (ManipulationOptions)(0x40000000), _undoStream, null, ref _isReplaceAutoFilter, ref this._newShapes,true)._workbook;
                workbook.Close(false, null, true);
            }
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Drawing counters are refreshed on every call, but the snapshot stream is built only once
        /// and reused by later undos.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            Worksheet ws = (Worksheet)Worksheet;
            _lastDrawingObjectId = ws.Drawing._lastestDrawingObjectId;
            _lastDrawingObjectNameIndex = ws.Drawing._latestDrawingObjectNameIndex;
            _lastLegacyObjectNameIndex = ws.Drawing._latestLegacyObjectNameIndex;

            if (_undoStream == null)
            {
                // The snapshot is made by running a copy command over the same references. Its
                // custom data is taken as the MemoryStream, and the command is disposed right
                // after.
                LegacyClipboardCopyCommand command = new LegacyClipboardCopyCommand(ws, GetReferences(), _manipulationOptions | (ManipulationOptions)(0x40000000), false);
                _undoStream = command.ExecuteInternal(false).CustomData as MemoryStream;
                command.Dispose();
            }
        }
        #endregion
    }
}
