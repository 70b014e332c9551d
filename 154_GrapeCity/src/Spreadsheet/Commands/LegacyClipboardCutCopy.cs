/*
 * Builds a clipboard snapshot of selected ranges by copying them into a separate workbook, saving
 * it as an Open XML workbook in a memory stream, and returning that stream as the command result's
 * CustomData. CreateWorkbook either reuses the undo backup of a whole-sheet copy or builds a new
 * one-sheet workbook. In that new workbook it copies rows, runs one ClipboardPasteCommand per
 * selection, copies header areas and adds matching selections. When cutting, it also recreates an
 * overlapping auto filter. The cut subclass takes the snapshot first, then clears each selected
 * source range, and undoes by undoing the stored paste commands in reverse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Copy command that reports UndoSupport.Ignore and caches its stream, so repeated executions
    /// return the same snapshot.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LegacyClipboardCopyCommand : MultiRangeCommand
    {
        /// <summary>
        /// CreateWorkbook ORs SheetMoveOrCopy into this field on the whole-sheet path, and the
        /// change persists for later calls.
        /// </summary>
        private ManipulationOptions _manipulationOptions;
        /// <summary>
        /// Created on the first execution only, so a redo returns the snapshot taken at that time.
        /// </summary>
        private MemoryStream _stream;
        /// <summary>
        /// When set, the clipboard workbook gets the cut code name and an overlapping auto filter
        /// is recreated on the target sheet.
        /// </summary>
        private bool _fromCuting;
        private bool _copyWholeSheet;
        /// <summary>
        /// Only invoked on the range path, once per selection after that selection has been copied.
        /// </summary>
        private FinalyClipboardCopy _finalyCopy;
        /// <summary>
        /// Holds one paste command per selection on the range path and stays null on the
        /// whole-sheet path, where the cut command's Undo then does nothing.
        /// </summary>
        private protected ClipboardPasteCommand[] _commands;
        public LegacyClipboardCopyCommand(Worksheet worksheet, int row, int column, int row2, int column2,
            ManipulationOptions manipulationOptions, bool fromCuting = false, bool copyWholeSheet = false, FinalyClipboardCopy finalyCopy = null)
            : base(worksheet, row, column, row2, column2)
        {
            _manipulationOptions = manipulationOptions;
            _fromCuting = fromCuting;
            _copyWholeSheet = copyWholeSheet;
            _finalyCopy = finalyCopy;
        }

        /// <summary>
        /// Leaves _copyWholeSheet false and _finalyCopy null, so this constructor always takes the
        /// range path.
        /// </summary>
        public LegacyClipboardCopyCommand(Worksheet worksheet, Reference[] references, ManipulationOptions manipulationOptions, bool fromCutting = false)
            : base(worksheet, references)
        {
            _manipulationOptions = manipulationOptions;
            _fromCuting = fromCutting;
        }

        public override UndoSupport UndoSupport => UndoSupport.Ignore;

        #region IRangeCommand Members

        /// <summary>
        /// The redo flag is not consulted, and the stream is built only while _stream is still
        /// null.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            if (_stream is null)
            {
                _stream = CreateStream();
            }

            commandResult.CustomData = _stream;
        }

        /// <summary>
        /// Returns the target workbook plus an export context; clearSource is forwarded unchanged
        /// to every paste command.
        /// </summary>
        protected virtual Workbook CreateWorkbook(out ExportContext exportContext, bool clearSource = false)
        {
            var worksheet = (Worksheet)Worksheet;
            Worksheet targetSheet;
            Workbook targetWorkbook;
            if (_copyWholeSheet)
            {
                _manipulationOptions |= ManipulationOptions.SheetMoveOrCopy;
                // Only SaveUndoState runs, not Execute; the worksheet it backs up becomes the
                // clipboard sheet, so the selections are not used on this path.
                var command = new RangeActionsCommand(worksheet, new[] { new Reference(-1, -1, -1, -1) }, _manipulationOptions);
                command.Action = RangeActionsCommand.COPY_SHEET_ACTION;
                command.SaveUndoState();
                targetSheet = command._backupTargetWorksheet;
                targetWorkbook = targetSheet._workbook;
            }
            else
            {
                targetWorkbook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook, null);
                targetWorkbook.Name = worksheet.Workbook.Name;
                targetSheet = targetWorkbook._worksheets.Add(worksheet.Name);
                // Selections are cleared so that only the selections added below describe the
                // copied areas.
                targetSheet._view.ClearSelections(false);
                targetWorkbook._fileVersion.SetClipboardWorkbook();
                if (_fromCuting)
                {
                    targetWorkbook._fileVersion.CodeName = GrapeCity.Spreadsheet.Workbook.CODENAME_CLIPBOARD_CUT;
                }
                // Matching dimensions let each paste command write to the same row and column it
                // read from.
                targetSheet.RowCount = worksheet.RowCount;
                targetSheet.ColumnCount = worksheet.ColumnCount;
                targetSheet.ColumnHeader.RowCount = worksheet.ColumnHeader.RowCount;
                targetSheet.ColumnFooter.RowCount = worksheet.ColumnFooter.RowCount;
                targetSheet.RowHeader.ColumnCount = worksheet.RowHeader.ColumnCount;
                CopyRows(worksheet, 0, worksheet._rowCount, targetSheet, false);
                if ((_manipulationOptions & ManipulationOptions.ColumnWidth) != 0
                    && worksheet.IsDrawingObjectAvailable())
                {
                    // Column widths are copied through the layout manager only when ColumnWidth is
                    // requested and drawing objects are available.
                    worksheet._layoutManager.CopyEntireAxis(-1, 0, targetSheet._layoutManager, 0, 0, 0, targetSheet.ColumnCount);
                }

                var selectionCount = SelectionCount;
                Reference reference;
                bool isResetActiveCell = false;
                _commands = new ClipboardPasteCommand[selectionCount];
                for (var i = 0; i < selectionCount; i++)
                {
                    reference = this[i];
                    // The target cell is reference.Row and reference.Column on targetSheet;
                    // SaveUndoState runs before Execute so each command can later be undone by the
                    // cut command.
                    _commands[i] = new ClipboardPasteCommand(
                        worksheet, int.MinValue, reference.Column, reference.RowCount, reference.ColumnCount,
                        targetSheet, reference.Row, reference.Column, _manipulationOptions, clearSource, true);
                    _commands[i].IsUIAction = false;
                    // The UndoRedoManagement flag is removed from each inner paste command's
                    // options.
                    _commands[i].ManipulationOptions &= ~ManipulationOptions.UndoRedoManagement;
                    _commands[i].SaveUndoState();
                    _commands[i].Execute();
                    // Row and Column both -1 means the whole sheet is selected, so all three
                    // header areas are copied in full and the active cell is left as the paste
                    // produced it.
                    if (reference.Row == -1 && reference.Column == -1)
                    {
                        targetSheet.ColumnHeader.RowCount = worksheet.ColumnHeader.RowCount;
                        targetSheet.ColumnFooter.RowCount = worksheet.ColumnFooter.RowCount;
                        targetSheet.RowHeader.ColumnCount = worksheet.RowHeader.ColumnCount;
                        var header = worksheet._columnHeader;
                        header.CopyInternal(0, 0, 0, 0, header._rowCount, worksheet._columnCount, _manipulationOptions, targetSheet._columnHeader);
                        header = worksheet._columnFooter;
                        header.CopyInternal(0, 0, 0, 0, header._rowCount, worksheet._columnCount, _manipulationOptions, targetSheet._columnFooter);
                        header = worksheet._rowHeader;
                        header.CopyInternal(0, 0, 0, 0, worksheet._rowCount, header._columnCount, _manipulationOptions, targetSheet._rowHeader);
                        isResetActiveCell = true;
                    }
                    else
                    {
                        bool isSelected = false;
                        // A column of -1 marks whole rows, so only the row header rows of that
                        // range are copied and the selection spans full rows.
                        if (reference.Column == -1)
                        {
                            targetSheet.RowHeader.ColumnCount = worksheet.RowHeader.ColumnCount;
                            var header = worksheet._rowHeader;
                            header.CopyInternal(reference.Row, -1, reference.Row, -1, reference.RowCount, -1, _manipulationOptions, targetSheet._rowHeader);
                            targetSheet._view.AddSelection(reference.Row, -1, reference.Row2, -1, false, false);
                            isSelected = true;
                        }
                        else if (reference.Row == -1)
                        {
                            // A row of -1 marks whole columns, so both column header and footer
                            // columns are copied and the selection spans full columns.
                            targetSheet.ColumnHeader.RowCount = worksheet.ColumnHeader.RowCount;
                            targetSheet.ColumnFooter.RowCount = worksheet.ColumnFooter.RowCount;
                            var header = worksheet._columnHeader;
                            header.CopyInternal(-1, reference.Column, -1, reference.Column, -1, reference.ColumnCount, _manipulationOptions, targetSheet._columnHeader);
                            header = worksheet._columnFooter;
                            header.CopyInternal(-1, reference.Column, -1, reference.Column, -1, reference.ColumnCount, _manipulationOptions, targetSheet._columnFooter);
                            targetSheet._view.AddSelection(-1, reference.Column, -1, reference.Column2, false, false);
                            isSelected = true;
                        }

                        if (!isSelected)
                        {
                            // For an ordinary range such as B2:C3, the selection added is rows 1
                            // to 2 and columns 1 to 2, unchanged.
                            targetSheet._view.AddSelection(reference.Row == -1 ? 0 : reference.Row, reference.Column == -1 ? 0 : reference.Column,
                                reference.Row == -1 ? worksheet._rowCount - 1 : reference.Row2, reference.Column == -1 ? worksheet._columnCount - 1 : reference.Column2, false, false);
                        }
                    }

                    if (_finalyCopy != null)
                        _finalyCopy(targetSheet, reference);
                }

                // The active cell goes to the first selection's top-left, clamped to zero; for
                // whole columns C:D (row -1, column 2) it becomes (0, 2).
                if (!isResetActiveCell)
                {
                    reference = this[0];
                    targetSheet._view.SetActiveCell(Math.Max(reference.Row, 0), Math.Max(reference.Column, 0), false, false);
                }

                // Comments are cleared from the whole target sheet, so the snapshot carries none.
                if (targetSheet.IsCommentStorageAvailable())
                    targetSheet.Clear(0, 0, targetSheet._rowCount, targetSheet._columnCount, ManipulationOptions.Comments);

                if (_fromCuting)
                {
                    // 잘라내기로 동작할 경우에는
                    // a1:a2에 필터가 걸려 있는데, a2에만 마케팅을 할 경우
                    // 잘라낸 시트 쪽에도 필터가 존재해야하기 때문에 이런 식의 코드가 추가됨
                    var autoFilter = worksheet.AutoFilter;

                    // Only the first selection that overlaps a row-bounded source filter is used,
                    // and only while the target has no filter.
                    for (var i = 0; i < selectionCount; i++)
                    {
                        reference = this[i];
                        if (autoFilter != null && targetSheet.AutoFilter == null)
                        {
                            var filterRange = autoFilter.Range;
                            if (filterRange.Row != -1 && filterRange.IsOverlapped(ref reference))
                            {
                                int row = reference.Row;
                                int column = reference.Column;
                                if (row == -1) row = 0;
                                if (column == -1) column = 0;

                                // The filter range is shifted by the selection's top-left; a
                                // filter at rows 4..9, columns 2..4 with a selection starting at
                                // row 2, column 1 becomes rows 2..7, columns 1..3.
                                targetSheet.CreateAutoFilter(filterRange.Row - row, filterRange.Column - column,
                                    filterRange.Row2 - row, filterRange.Column2 - column);
                                autoFilter.CopyTo(targetSheet.AutoFilter);
                                break;
                            }
                        }
                    }
                }
            }

            // Exchangeable and Lossless are added to whatever options the factory's context
            // already holds.
            exportContext = worksheet._workbookSet._factory.GetExportContext(targetWorkbook);
            exportContext.Options |= ExportOptions.Exchangeable | ExportOptions.Lossless;
            return targetWorkbook;
        }

        /// <summary>
        /// The stream is rewound to position 0 so a reader starts at the beginning, and the
        /// temporary workbook is closed without saving; the caller owns the returned stream.
        /// </summary>
        protected MemoryStream CreateStream(bool clearSource = false)
        {
            var wb = CreateWorkbook(out var exportContext, clearSource);
            var ms = new MemoryStream();
            wb.SaveAs(ms, FileFormat.OpenXMLWorkbook, null, exportContext);
            ms.Seek(0, SeekOrigin.Begin);
            wb.Close(false);
            return ms;
        }

        /// <summary>
        /// Intentionally records nothing; the inner paste commands save their own state inside
        /// CreateWorkbook.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
        }
        #endregion

        public delegate void FinalyClipboardCopy(Worksheet worksheet, Reference reference);
    }

    /// <summary>
    /// Cut command that snapshots the selections like a copy, then clears them on the source sheet,
    /// and reports undo as supported.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LegacyClipboardCutCommand : LegacyClipboardCopyCommand
    {
        /// <summary>
        /// A separate field from the base's; it adds FromCut and is used only for the Clear calls,
        /// while the paste commands get the base options without it.
        /// </summary>
        private BaseManipulationOptions _manipulationOptions;
        /// <summary>
        /// Hides the base class's _stream, so the cut command caches its own snapshot.
        /// </summary>
        private MemoryStream _stream;
        public LegacyClipboardCutCommand(Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions manipulationOptions)
            : base(worksheet, row, column, row2, column2, manipulationOptions, true)
        {
            _manipulationOptions = (BaseManipulationOptions)manipulationOptions | BaseManipulationOptions.FromCut;
        }

        public LegacyClipboardCutCommand(Worksheet worksheet, Reference[] references, ManipulationOptions manipulationOptions)
            : base(worksheet, references, manipulationOptions, true)
        {
            _manipulationOptions = (BaseManipulationOptions)manipulationOptions | BaseManipulationOptions.FromCut;
        }

        public override UndoSupport UndoSupport => UndoSupport.Supported;

        #region IRangeCommand Members

        /// <summary>
        /// The snapshot must be taken before clearing, otherwise the clipboard workbook would hold
        /// the already emptied cells.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            if (_stream is null)
            {
                _stream = CreateStream();
            }

            commandResult.CustomData = _stream;

            Worksheet worksheet = (Worksheet)Worksheet;
            Reference reference;
            for (int i = 0, selectionCount = SelectionCount; i < selectionCount; i++)
            {
                reference = this[i];
                // Each selection is cleared with the same coordinates it was copied from, using
                // the options that include FromCut.
                worksheet.Clear(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, (ManipulationOptions)_manipulationOptions);
            }
        }

        /// <summary>
        /// Undoes the stored paste commands from last to first and always returns Succeed, even
        /// when _commands is null and nothing runs.
        /// </summary>
        public override CommandResult Undo(bool fireEvent)
        {
            int num = _commands == null ? 0 : _commands.Length;
            for (int num2 = num - 1; num2 >= 0; num2--)
            {
                _commands[num2].Undo(fireEvent);
            }
            return CommandResult.Succeed;
        }
        #endregion
    }
}
