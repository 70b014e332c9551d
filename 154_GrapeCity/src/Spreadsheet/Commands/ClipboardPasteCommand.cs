/*
 * Builds and runs paste commands for a worksheet. The source can be a range from the workbook
 * set's own copy buffer, a range read from the system clipboard's spreadsheet formats,
 * tab-delimited text, drawing shapes, form controls, images or camera pictures. The static factory
 * methods turn the active cell, the selections and the copy state into a command. BeforeExecute
 * then picks the clipboard source, and ExecuteCoreInternal sends the work to PasteWorksheet,
 * PasteObjects or the base range paste; Undo reverses each of these kinds. Validation helpers
 * check sizes, locks and array formulas before any cell changes, and SaveUndoStateCore stores the
 * drawing-id counters that Undo puts back.
 */
namespace GrapeCity.Spreadsheet.Commands
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using GrapeCity.CalcEngine;
	using GrapeCity.Spreadsheet.CalcEngine;
	using GrapeCity.Spreadsheet.Charts;
	using GrapeCity.Spreadsheet.Drawing;
	using GrapeCity.Spreadsheet.FormControls;
	using GrapeCity.Spreadsheet.IO;
	using GrapeCity.Spreadsheet.IO.Biff8;
	using GrapeCity.Spreadsheet.IO.Csv;
	using GrapeCity.Spreadsheet.IO.OpenXml;
	using GrapeCity.Spreadsheet.Localization;
	using GrapeCity.Spreadsheet.UI;

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ClipboardPasteCommand : RangeActionsCommand, IClipboardPasteShapeCommand
	{
		/// <summary>
		/// Private PasteType markers for camera-picture pastes, plain or linked. They differ from
		/// int.MaxValue, which PasteLink uses as its own marker, so each of these cases can be told
		/// apart by equality tests and by the `is ... or ...` patterns used throughout the class.
		/// </summary>
		private const PasteType PASTE_PICTURE = (PasteType)2147483646;
		private const PasteType PASTE_PICTURE_LINK = (PasteType)2147483645;

		/// <summary>
		/// Marker passed by KeepSourceColumnWidths. GetManipulationOptions has no case for it, so
		/// it falls to the default branch and pastes with ManipulationOptions.All.
		/// </summary>
		internal const PasteType PASTE_KEEP_SOURCE_COLUMN_WIDTHS = (PasteType)2147483644;

		/// <summary>
		/// High flag bits for skip-blanks and transpose, kept in the same value space as
		/// PasteSpecialOperation so they can travel alongside an arithmetic operation.
		/// </summary>
		internal const PasteSpecialOperation SKIP_BLANKS = (PasteSpecialOperation)0x40000000;
		internal const PasteSpecialOperation TRANSPOSE = (PasteSpecialOperation)0x20000000;

		/// <summary>
		/// Clears the skip-blanks and transpose bits so that only the operation part is left; for
		/// example, an operation combined with SKIP_BLANKS, ANDed with this mask, gives back the
		/// bare operation.
		/// </summary>
		internal const PasteSpecialOperation PASTE_OPERATION_MASK = (PasteSpecialOperation)(~(SKIP_BLANKS | TRANSPOSE));
		/// <summary>
		/// Records which raw clipboard payload _clipboardBuffer holds. PasteObjects switches on
		/// this value to decide whether to parse a shape package, read form controls, or decode the
		/// buffer as text.
		/// </summary>
		internal enum ClipboardFromType
		{
			Excel2007InternalShape = 0,
			Text = 1,
			OfficeDrawingShapeFormat = 2,
		}

		/// <summary>
		/// Routes ExecuteCoreInternal. When true, the command pastes a worksheet range: either from
		/// the internal copy buffer (set by the range constructors) or from a clipboard workbook
		/// found in BeforeExecute. When false, it goes down the drawing, text or image path.
		/// </summary>
		private bool _pasteFromExternal;
		private bool _isCommentPasting;
		private DynamicArray<DrawingObject> _copiedObjects;
		/// <summary>
		/// Drawing-id and name-index counters captured in SaveUndoStateCore and written back by
		/// Undo, so that shapes created by the paste do not move the sheet's counters for good.
		/// </summary>
		private uint _latestDrawingObjectId;
		private uint _latestDrawingObjectNameIndex;
		private uint _latestLegacyObjectNameIndex;
		/// <summary>
		/// Raw clipboard bytes read in BeforeExecute on the first run. ExecuteCoreInternal and
		/// PasteObjects reuse them on redo instead of reading the clipboard again, which may have
		/// changed by then.
		/// </summary>
		private byte[] _clipboardBuffer;
		private ClipboardFromType _type;
		private Stream _imageStream;
		private string _contentType;
		/// <summary>
		/// Sorted copy of the source ranges, set through SetSourceReferences. Its presence,
		/// together with _references, switches on the multi-range paths in ExecuteCoreInternal,
		/// GetTargetReferences and BackupTargeRefenrece.
		/// </summary>
		private Reference[] _sourceReferences;
		/// <summary>
		/// Snapshot of the workbook's copying ranges taken in OnRefineInputData and passed to each
		/// RangeActionsCommand.PasteWorksheet call.
		/// </summary>
		internal WorksheetReference[] _copyingRanges;
		/// <summary>
		/// Re-entry guard for BackupTargeRefenrece. The multi-target branch calls the same method
		/// once per target, and this flag makes those inner calls take the single-range branch
		/// instead of recursing again.
		/// </summary>
		private bool _isSourceReferenceAdjusting;
		/// <summary>
		/// Shape state from before the paste, keyed by shape id. PasteWorksheet and PasteShape fill
		/// it, and Undo hands it to ClipboardPasteShapeCommand.PerformUndo.
		/// </summary>
		private Dictionary<uint, Shape.StateData> _pastedShapeBackups;
		/// <summary>
		/// Name of the chart container on the target sheet, captured in BeforeExecute so that
		/// PasteShape can find the chart to paste into by name at execute time.
		/// </summary>
		private string _targetContainerName;
		/// <summary>
		/// Clone of the comment's rich text taken before text is appended to it; Undo writes this
		/// clone back, and null means the comment had no text.
		/// </summary>
		private RichText _pasteSheetNotes;
		private bool _acceptEqualAsFormulaOnly;
		/// <summary>
		/// Id of the camera shape created by a picture paste; Undo finds and deletes the shape by
		/// this id.
		/// </summary>
		private uint _pastedPictureId;
		private string _shapeContainerName;
		private string[] _pastedShapeNames;
		private DrawingObject[] _pastedShapes;

		/// <summary>
		/// Base constructor for clipboard-only pastes; it has no source sheet, only a target cell.
		/// </summary>
		private ClipboardPasteCommand(int row, int column, ManipulationOptions manipulationOptions)
			: base(row, column, manipulationOptions)
		{
			this.InitialPasteData();
		}

		/// <summary>
		/// Called by every constructor, so _copiedObjects and _pastedShapeBackups start non-null
		/// before any execute or undo touches them.
		/// </summary>
		private void InitialPasteData()
		{
			_copiedObjects = new DynamicArray<DrawingObject>(0);
			_pastedShapeBackups = new Dictionary<uint, Shape.StateData>();
		}

		/// <summary>
		/// Pastes from the system clipboard into a single sheet: the same worksheet is stored both
		/// as Worksheet and as _targetWorksheet because there is no separate source sheet.
		/// </summary>
		private ClipboardPasteCommand(Worksheet worksheet, int row, int column, ManipulationOptions manipulationOptions, bool acceptEqualAsFormulaOnly = false)
			: this(row, column, manipulationOptions)
		{
			_acceptEqualAsFormulaOnly = acceptEqualAsFormulaOnly;
			this.Worksheet = worksheet;
			_targetWorksheet = worksheet;
		}

		/// <summary>
		/// Constructor for multi-range copy or move. The base only receives the first source and
		/// first target, so the full arrays are kept in _sourceReferences and _references, and the
		/// multi-range code paths later read them back from there.
		/// </summary>
		internal ClipboardPasteCommand(
			Worksheet sourceWorksheet, Reference[] sourceReferences,
			Worksheet targetWorksheet, Reference[] targetReferences,
			ManipulationOptions manipulationOptions,
			bool clearSource) :
			base(
				sourceWorksheet,
				sourceReferences[0].Row, sourceReferences[0].Column, sourceReferences[0].RowCount, sourceReferences[0].ColumnCount,
				targetWorksheet,
				targetReferences[0].Row, targetReferences[0].Column,
				manipulationOptions,
				clearSource ? Actions.Move : Actions.Copy,
				true)
		{
			InitialPasteData();
			// Sorting here is relied on by SizeSources, which lays out the sources band by band in
			// the order they appear.
			this.SetSourceReferences(sourceReferences);
			_references = targetReferences;
			_pasteFromExternal = true;
		}

		/// <summary>
		/// Clones the array before sorting it, so the caller's array is left in its original order.
		/// </summary>
		internal void SetSourceReferences(Reference[] sourceReferences)
		{
			_sourceReferences = ArrayHelper.Clone(sourceReferences);
			Array.Sort(_sourceReferences);
		}

		/// <summary>
		/// Constructor for a single rectangular copy or move. clearSource chooses Move over Copy,
		/// and addSelection is passed to the base unchanged.
		/// </summary>
		internal ClipboardPasteCommand(
			Worksheet sourceWorksheet, int row, int column, int rowCount, int columnCount,
			Worksheet targetWorksheet, int targetRow, int targetColumn,
			ManipulationOptions manipulationOptions, bool clearSource,
			bool addSelection = true)
				: base(
					sourceWorksheet, row, column, rowCount, columnCount,
					targetWorksheet, targetRow, targetColumn,
					manipulationOptions,
					clearSource ? Actions.Move : Actions.Copy,
					addSelection)
		{
			InitialPasteData();
			if (!clearSource)
			{
				// The merge check runs only for copies with at least one option bit inside All and
				// a real start cell; a row of NOBACKUPTARGETSHEET or any negative coordinate skips
				// it.
				if (row != NOBACKUPTARGETSHEET && row >= 0 && column >= 0 && (manipulationOptions & ManipulationOptions.All) != 0)
				{
					// When a whole merged source cell lands on a merged target of a different
					// size, the paste shrinks to one cell and values only. For example, a 2x2
					// merged source pasted onto a 3x3 merged target copies just the top-left
					// value.
					if (PasteToDifferentMergeCell(sourceWorksheet, targetWorksheet, row, column, targetRow, targetColumn, rowCount, columnCount))
					{
						//Ctrl+C Pasting ohe cell to CelRange that cover only part of source mergedcell Regular numnber/formula case
						_rowCount = _columnCount = 1;
						this.ManipulationOptions = ManipulationOptions.Values;
					}
				}
			}
			// Marks the command as a range paste, so ExecuteCoreInternal takes the worksheet
			// branch rather than the drawing branch.
			_pasteFromExternal = true;
		}

		/// <summary>
		/// Entry point for an ordinary paste. With no internal copy it falls back to the system
		/// clipboard at the active cell; otherwise it builds a range command from the copying
		/// workbook's ranges and the target sheet's selections.
		/// </summary>
		public static ClipboardPasteCommand Paste(
			IWorksheet targetWorksheet,
			ManipulationOptions manipulationOptions = ManipulationOptions.All)
		{
			Worksheet worksheet = (Worksheet)targetWorksheet;
			var workbook = worksheet.WorkbookSet.CopyingWorkbook;
			// No copy is pending inside the workbook set. The command uses ManipulationOptions.All
			// here rather than the caller's manipulationOptions, and BeforeExecute later decides
			// what the clipboard holds.
			if (workbook == null)
			{
				worksheet._view.GetActiveCell(out int row, out int column);
				var command = new ClipboardPasteCommand(worksheet, row, column, ManipulationOptions.All);
				// Skipping hidden rows and columns follows the workbook feature setting on this
				// path, whether or not the clipboard content turns out to be a cut.
				command._pasteSkipHidden = worksheet._workbook._featuresData.PasteSkipInvisibleRange;
				return command;
			}
			else
			{
				WorksheetReference[] sourceReferences = workbook.CopyingRanges;
				Worksheet sourceWorksheet = (Worksheet)sourceReferences[0].Worksheet;
				// A cut counts as a move only when source and target are in the same workbook; a
				// cut pasted into another workbook becomes a copy.
				bool clearSource = (object)workbook == worksheet.Workbook
					&& workbook.IsClipboardCutting;
				int sourceCount = sourceReferences.Length;

				Reference[] targetReferences = worksheet.View.GetSelections(false);
				ClipboardPasteCommand command;
				// More than one source range, or more than one selected target area, needs the
				// array-based constructor so that every range is kept.
				if (sourceCount > 1 || (targetReferences != null && targetReferences.Length > 1))
				{
					var sources = new Reference[sourceCount];
					for (int i = 0; i < sourceCount; i++)
						sources[i] = sourceReferences[i].Range;

					command = new ClipboardPasteCommand(
						sourceWorksheet, sources,
						worksheet, targetReferences,
						manipulationOptions,
						clearSource);
				}
				else
				{
					// Single source and single target: the paste starts at the top-left of the
					// first selection.
					int targetRow = targetReferences[0].Row;
					int targetColumn = targetReferences[0].Column;
					Reference source = sourceReferences[0].Range;
					// If the only selected drawing object is a comment, the paste is redirected to
					// that comment's anchor cell, and a cut is downgraded to a copy so the source
					// is not cleared.
					bool isCommentTarget = worksheet.IsDrawingObjectAvailable() &&
						worksheet.Drawing.SelectedDrawingObjectCount == 1 &&
						worksheet.Drawing.SelectedDrawingObjects[0].Type == ShapeType.Comment;
					if (isCommentTarget)
					{
						clearSource = false;
						Comment comment = ((CellNote)worksheet.Drawing.SelectedDrawingObjects[0]).Comment;
						targetRow = comment.Row;
						targetColumn = comment.Column;
					}
					command =
						new ClipboardPasteCommand(
							sourceWorksheet,
							source.Row, source.Column, source.RowCount, source.ColumnCount,
							worksheet,
							targetRow, targetColumn,
							manipulationOptions, clearSource);
					// Assigns and tests in one step. Comment pastes also keep the source ranges so
					// that Undo can mark them as the copy range again.
					if (command._isCommentPasting = isCommentTarget)
					{
						var backupSourceReferences = new Reference[sourceCount];
						for (int i = 0; i < sourceCount; i++)
							backupSourceReferences[i] = sourceReferences[i].Range;
						command.SetSourceReferences(backupSourceReferences);
					}
				}
				// Skip-hidden is turned off for a move: only copies honour the workbook's
				// PasteSkipInvisibleRange setting.
				command._pasteSkipHidden = !clearSource && worksheet._workbook._featuresData.PasteSkipInvisibleRange;
				return command;
			}
		}

		public override bool StopClipboardCopying
		{
			get { return false; }
		}

		/// <summary>
		/// Paste copied/cut content from Clipboard content to current worksheet.
		/// </summary>
		/// <returns>ClipboardPasteCommand object</returns>
		public static ClipboardPasteCommand PasteText(
			IWorksheet target)
		{
			// Builds a contents-only paste at the active cell with no source sheet.
			// acceptEqualAsFormulaOnly is set, and the command starts with its clipboard type set
			// to Text.
			Worksheet worksheet = (Worksheet)target;
			worksheet._view.GetActiveCell(out int row, out int column);
			var command = new ClipboardPasteCommand(worksheet, row, column, ManipulationOptions.Contents, true);
			command._type = ClipboardFromType.Text;
			return command;
		}

		/// <summary>
		/// Same as PasteSpecial with the private keep-column-widths marker and no arithmetic
		/// operation.
		/// </summary>
		public static ClipboardPasteCommand KeepSourceColumnWidths(IWorksheet target)
		{
			return PasteSpecial(target, PASTE_KEEP_SOURCE_COLUMN_WIDTHS, PasteSpecialOperation.None);
		}

		/// <summary>
		/// Paste copied/cut content(only cell references) from Clipboard content to current worksheet.
		/// </summary>
		/// <returns>ClipboardPasteCommand object</returns>
		public static ClipboardPasteCommand PasteLink(
			IWorksheet target)
		{
			// A link paste reuses the copy-buffer command and marks it with int.MaxValue as its
			// paste type. It returns null when GetCopyingCommand does, which happens for a target
			// that is not a plain worksheet.
			ClipboardPasteCommand command = GetCopyingCommand(target);
			if (command != null)
				command._pasteType = (PasteType)int.MaxValue;
			return command;
		}

		/// <summary>
		/// Builds a multi-range command from the copying workbook's ranges and the target sheet's
		/// selections, with ManipulationOptions.All; PasteSpecial then narrows the options.
		/// </summary>
		private static ClipboardPasteCommand GetCopyingCommand(IWorksheet target)
		{
			Worksheet targetWorksheet = (Worksheet)target;
			if (targetWorksheet.Type != _WorksheetType.Worksheet)
				return null;
			WorkbookSet workbookSet = targetWorksheet.WorkbookSet;
			WorksheetReference[] copyingRanges = workbookSet.CopyingWorkbook.CopyingRanges;
			int count = copyingRanges.Length;
			Reference[] sourceReferences = new Reference[count];
			for (int i = 0; i < count; i++)
			{
				WorksheetReference copyingRange = copyingRanges[i];
				// A range that covers every column from column 0 is turned into the whole-row form
				// with column -1. The same happens for rows below, so that later code can spot
				// full rows or columns by the -1 sentinel.
				if (copyingRange._range.Column == 0 && copyingRange._range.ColumnCount == copyingRange.WorksheetInternal.ColumnCount)
				{
					copyingRange._range.Column = -1;
					copyingRange._range.Column2 = -1;
				}
				if (copyingRange._range.Row == 0 && copyingRange._range.RowCount == copyingRange.WorksheetInternal.RowCount)
				{
					copyingRange._range.Row = -1;
					copyingRange._range.Row2 = -1;
				}
				sourceReferences[i] = copyingRange._range;
			}
			Reference[] targetReferences = targetWorksheet._view.GetSelections(false);
			// A cut is treated as a move only when the target sheet has no selected drawing
			// objects; with shapes selected it is handled as a copy.
			bool clearSource = workbookSet.CopyingWorkbook.IsClipboardCutting &&
				(targetWorksheet._drawing == null || !targetWorksheet._drawing.ContainsSelectedDrawingObjects);
			var command = new ClipboardPasteCommand(copyingRanges[0].WorksheetInternal, sourceReferences,
				targetWorksheet, targetReferences,
				ManipulationOptions.All, clearSource);
			// As in Paste, skip-hidden applies only to copies.
			command._pasteSkipHidden = !clearSource &&
				targetWorksheet.Workbook._featuresData.PasteSkipInvisibleRange;
			return command;
		}

		/// <summary>
		/// Maps a PasteType to the option mask the range paste should use. Types with no case here,
		/// including the private picture and column-width markers and int.MaxValue for links, get
		/// ManipulationOptions.All.
		/// </summary>
		internal static ManipulationOptions GetManipulationOptions(PasteType paste)
		{
			switch (paste)
			{
			case PasteType.Comments:
				return ManipulationOptions.Comments;
			case PasteType.Formats:
				return ManipulationOptions.Formats;
			case PasteType.Formulas:
				return (ManipulationOptions)0x400003;
			case PasteType.FormulasAndNumberFormats:
				return (ManipulationOptions)0x400023;
			case PasteType.Validation:
				return (ManipulationOptions)0x200;
			case PasteType.Values:
				return (ManipulationOptions)0x400001;
			case PasteType.ValuesAndNumberFormats:
				return (ManipulationOptions)0x400021;
			case PasteType.ValuesAndSourceFormats:
				return (ManipulationOptions)0x4007F5;
			default:
				return ManipulationOptions.All;
			}
		}

		/// <summary>
		/// Paste copied/cut content from Clipboard content to current worksheet.
		/// </summary>
		/// <returns>ClipboardPasteCommand object</returns>
		public static ClipboardPasteCommand PastePicture(
			IWorksheet target, bool link)
		{
			// Builds a camera-picture paste through PasteSpecial; link selects the linked marker,
			// which Execute later passes as the link flag of CreateCameraShape.
			return PasteSpecial(target, link ? PASTE_PICTURE_LINK : PASTE_PICTURE, PasteSpecialOperation.None);
		}
		/// <summary>
		/// Paste copied/cut content from Clipboard content to current worksheet.
		/// </summary>
		/// <returns>ClipboardPasteCommand object</returns>
		public static ClipboardPasteCommand PasteSpecial(
			IWorksheet target,
			PasteType paste,
			PasteSpecialOperation operation,
			bool skipBlanks = false,
			bool transpose = false)
		{
			// Builds a paste-special command. It narrows the options to the requested PasteType,
			// stores the operation together with the skip-blanks and transpose flags, and
			// collapses merged-cell pastes the same way the constructors do.
			ClipboardPasteCommand command;
			Worksheet targetWorksheet = (Worksheet)target;
			WorkbookSet wbs = targetWorksheet.WorkbookSet;

			// Some cut or copy is pending, so the command is built from the internal copy buffer.
			// Otherwise the command pastes the system clipboard at the active cell.
			if (wbs.CutCopyMode != CutCopyMode.None)
			{
				if ((command = GetCopyingCommand(target)) == null)
					return null;
				switch (paste)
				{
				// Despite its name, backupSourceReferences is the target array. A target narrower
				// than the source, or a single target whose width is not a whole multiple of the
				// source width, is set to exactly the source width. For example, with 3 source
				// columns, targets of 2 or 4 columns become 3, while a target of 6 columns stays
				// 6.
				case PasteType.ColumnWidths:
					Reference[] backupSourceReferences = command._references;
					var sourceLength = transpose ? command._rowCount : command._columnCount;
					var isPastingToMerged = sourceLength > 1 && backupSourceReferences.Length == 1;
					for (int i = 0; i < backupSourceReferences.Length; i++)
					{
						Reference backupSourceRef = backupSourceReferences[i];
						if (backupSourceRef.ColumnCount < sourceLength ||
							isPastingToMerged && backupSourceRef.ColumnCount % sourceLength != 0)
						{
							//Ctrl+C Pasting ohe cell to CelRange that cover only part of source mergedcell Column Width case
							command._references[i].ColumnCount = sourceLength;
						}
					}
					break;
				// In the internal copy buffer, a whole sheet is recorded as row -1 and column -1.
				// For a picture, this is replaced with an explicit row span from 0 to the last row
				// of the source sheet, so that the camera shape gets concrete rows.
				case PASTE_PICTURE:
				case PASTE_PICTURE_LINK:
					if (command._sourceReferences[0].Column == -1 && command._sourceReferences[0].Row == -1)
					{
						// The entire sheet copied
						command._sourceReferences[0] = new Reference(0, -1, command.targetWorksheet._rowCount - 1, -1);
					}
					break;
				}
			}
			else
			{
				// With nothing copied internally, a link or a linked picture cannot be built for
				// several selected areas, so null is returned.
				if ((paste == (PasteType)int.MaxValue || paste == PASTE_PICTURE_LINK) &&
					targetWorksheet._view.SelectionCount > 1)
					return null;
				targetWorksheet._view.GetActiveCell(out var row, out var column);
				command = new ClipboardPasteCommand(targetWorksheet, row, column, ManipulationOptions.All);
			}

			// GetManipulationOptions overwrites the whole mask, so the 0x2000000 bit is read first
			// and put back afterwards. For a copy, NOBACKUPTARGETSHEET is also set again alongside
			// it.
			bool cloneHyperlink = false;
			if ((command.ManipulationOptions & (ManipulationOptions)0x2000000) != 0)
				cloneHyperlink = true;
			command.ManipulationOptions = GetManipulationOptions(paste);
			if (cloneHyperlink)
			{
				command.ManipulationOptions |= (ManipulationOptions)0x2000000;
				if (command.Action == Actions.Copy)
					command.ManipulationOptions |= (ManipulationOptions)unchecked((uint)NOBACKUPTARGETSHEET);
			}
			command._pasteType = paste;
			// A column-width paste replaces the options with the SKIP_BLANKS bit value alone. Any
			// other paste records the operation, and a non-default operation clears the 0x100 bit.
			if (paste == PasteType.ColumnWidths)
			{
				command.ManipulationOptions = (ManipulationOptions)SKIP_BLANKS;
			}
			else if ((command._pasteOperation = operation) != default)
			{
				command.ManipulationOptions &= ~(ManipulationOptions)0x100;
			}
			command._skipBlanks = skipBlanks;
			command._transpose = transpose;

			// After the options have been narrowed, a copy whose options still overlap All gets
			// the same merged-cell check as the constructors. Here only the size is shrunk to one
			// cell, and the options are left as chosen above.
			if (wbs.CutCopyMode == CutCopyMode.Copy &&
				(command.ManipulationOptions & ManipulationOptions.All) != 0)
			{
				if (PasteToDifferentMergeCell(
					command.targetWorksheet, command._targetWorksheet,
					command._row, command._column,
					command._targetRow, command._targetColumn,
					command._rowCount, command._columnCount))
				{
					command._rowCount = command._columnCount = 1;
				}
			}
			// Setting IsUIAction also sets the NOBACKUPTARGETSHEET bit through the overridden
			// setter.
			command.IsUIAction = true;
			return command;
		}

		/// <inheritdoc/>
		public override Command Clone()
		{
			// Returns this same instance rather than a copy, so anything that holds the result
			// shares every field with the original command.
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

		/// <summary>
		/// Get ballooned source reference.
		/// </summary>
		public Reference From
		{
			// Inclusive corners are derived from the start cell and the counts. For example, _row
			// 2, _column 3, 4 rows and 2 columns give rows 2 to 5 and columns 3 to 4.
			get { return new Reference(_row, _column, _row + _rowCount - 1, _column + _columnCount - 1); }
		}

		/// <summary>
		/// Target reference.
		/// </summary>
		public Reference To
		{
			// Same size as From, but anchored at the target cell; both properties read the current
			// counts, which the merged-cell collapse may have changed to 1.
			get { return new Reference(_targetRow, _targetColumn, _targetRow + _rowCount - 1, _targetColumn + _columnCount - 1); }
		}

		public override bool IsUIAction
		{
			get
			{
				return base.IsUIAction;
			}
			set
			{
				// This assigns and tests in one step. A UI action sets the NOBACKUPTARGETSHEET
				// bit (bit 31, as a uint so it doesn't sign-extend), and clearing masks off that bit.
				if ((base.IsUIAction = value))
					ManipulationOptions |= (ManipulationOptions)unchecked((uint)NOBACKUPTARGETSHEET);
				else
					ManipulationOptions &= ~(ManipulationOptions)0x80000000;
			}
		}
		/// <summary>
		/// A paste whose source and target start at the same cell becomes SkipPaste. The exception
		/// is when skip-hidden is on and either axis visibility over the range is non-empty; then
		/// the paste still runs, so that hidden rows and columns can be handled.
		/// </summary>
		private protected virtual Actions OnRefineCopyingComplete(Actions action, Worksheet worksheet, int backupRow, int backupColumn, int row, int column, int rowCount, int columnCount)
		{
			if (backupRow == row && backupColumn == column)
			{
				if (!_pasteSkipHidden || worksheet.LayoutManager.GetRowAxisVisibility().IsEmpty(row, row + rowCount - 1) &&
						worksheet.LayoutManager.GetColumnAxisVisibility().IsEmpty(column, column + columnCount - 1))
					return Actions.SkipPaste;
			}
			return action;
		}
		public override UndoSupport UndoSupport
		{
			get
			{
				// A skipped paste reports Ignore, so it adds no entry to the undo history.
				return this.Action == Actions.SkipPaste ? UndoSupport.Ignore : base.UndoSupport;
			}
			set
			{
				base.UndoSupport = value;
			}
		}
		protected internal override CommandResult BeforeExecute(bool redo)
		{
			// Pasting onto a chart sheet needs a selected drawing object to receive the content;
			// with nothing selected the command fails before any state is read.
			if (_targetWorksheet.Type == _WorksheetType.Chart && _targetWorksheet.Drawing.SelectedDrawingObjectCount == 0)
			{
				return CommandResult.Failed;
			}
			CommandResult commandResult;
			if (!redo)
			{
				// On the first run of a comment paste, clipboard format 13 is read as the comment
				// text and the action switches to PasteText. A redo keeps the buffer read the
				// first time.
				if (_isCommentPasting)
				{
					if ((_clipboardBuffer = Clipboard.GetData(13u)) != null)
					{
						_type = ClipboardFromType.Text;
						this.Action = Actions.PasteText;
					}
				}
				else
				{
					// An internal range paste onto the same sheet it was copied from is checked
					// for a no-op paste at the same position. With the arrays, this happens only
					// for a single non-picture source and target.
					if (_pasteFromExternal)
					{
						if ((object)targetWorksheet == _targetWorksheet)
						{
							if (_references != null && this._sourceReferences != null)
							{
								if (this._pasteType is not (PASTE_PICTURE_LINK or PASTE_PICTURE) &&
									_references.Length == 1 && this._sourceReferences.Length == 1)
								{
									var target = this._sourceReferences[0];
									int sourceRow = target.Row;
									int sourceColumn = target.Column;
									int targetRow = _references[0].Row;
									int targetColumn = _references[0].Column;
									this.Action = OnRefineCopyingComplete(this.Action, targetWorksheet, sourceRow, sourceColumn, targetRow, targetColumn, target.RowCount, target.ColumnCount);
								}
							}
							else
							{
								this.Action = OnRefineCopyingComplete(this.Action, targetWorksheet, _row, _column, _targetRow, _targetColumn, _rowCount, _columnCount);
							}
						}
					}
					else
					{
						// No internal source, so the clipboard is probed in a fixed order: a
						// spreadsheet range (descriptor plus workbook package), then an internal
						// shape package, an office drawing shape, text, a metafile, and finally a
						// bitmap. The first match wins.
						var worksheet = TargetWorksheet;
						var clipboardWorksheet = PasteGetClipboardWorksheet(worksheet,
							out var row,
							out var column,
							out var rowCount,
							out var columnCount);
						// A range was found on the clipboard. Its temporary worksheet becomes the
						// source sheet, and the command switches to the range-paste path.
						if (clipboardWorksheet != null)
						{
							targetWorksheet = clipboardWorksheet;
							_row = row;
							_column = column;
							_rowCount = rowCount;
							_columnCount = columnCount;
							_pasteFromExternal = true;
						}
						else
						{
							if ((_clipboardBuffer = Clipboard.GetData("Excel 2007 Internal Shape")) is not null)
							{
								_type = ClipboardFromType.Excel2007InternalShape;
							}
							else if ((_clipboardBuffer = Clipboard.GetData("Office Drawing Shape Format")) is not null)
							{
								_type = ClipboardFromType.OfficeDrawingShapeFormat;
							}
							else if ((_clipboardBuffer = Clipboard.GetData(13u)) is not null)
							{
								_type = ClipboardFromType.Text;
								this.Action = Actions.PasteText;
							}
							else if ((_imageStream = Clipboard.GetMetafile()) is not null)
							{
								_contentType = "image/x-emf";
							}
							else
							{
								_imageStream = Clipboard.GetBitmap(worksheet);
							}
							// The chart container name is stored now; PasteShape uses it at
							// execute time to paste into that chart.
							_targetContainerName = _targetWorksheet.Drawing.GetChartContainer()?.Name;
						}
					}
				}
			}
			// The base runs after the source has been chosen, so it sees the final Action, source
			// sheet and counts; a redo also reactivates the target sheet.
			commandResult = base.BeforeExecute(redo);
			if (redo)
			{
				((ISheet)TargetWorksheet).Activate();
			}
			return commandResult;
		}
		/// <summary>
		/// Returns true only when the source is exactly one whole merged cell and the target cell
		/// is the top-left of a merged area that overlaps the target span and has a different row
		/// or column count. Every other case, including an unmerged source, returns false.
		/// </summary>
		internal static bool PasteToDifferentMergeCell(Worksheet sourceWorksheet, Worksheet targetWorksheet, int row, int column, int targetRow, int targetColumn, int sourceRowCount, int sourceColumnCount, int targeRowCount = 1, int targetColumnCount = 1)
		{
			var sourceLayoutManager = sourceWorksheet._layoutManager;
			if (sourceLayoutManager.IsMergedCellAvailable() &&
				sourceLayoutManager.FindMergedCell(row, column, out var sourceMergedCellRange) &&
				row == sourceMergedCellRange.Row && column == sourceMergedCellRange.Column &&
				sourceRowCount == sourceMergedCellRange.RowCount && sourceColumnCount == sourceMergedCellRange.ColumnCount)
			{//selected source is a mergedcell
				var targetLayoutManager = targetWorksheet._layoutManager;
				if (targetLayoutManager.FindMergedCell(targetRow, targetColumn, out var targetMergeCellRange) &&
					targetMergeCellRange.Overlaps(targetRow, targetColumn, targetRow + targeRowCount - 1, targetColumn + targetColumnCount - 1) &&
					targetRow == targetMergeCellRange.Row && targetColumn == targetMergeCellRange.Column)
				{//the target is a merged but sizes differ
					if (sourceRowCount != targetMergeCellRange.RowCount ||
						sourceColumnCount != targetMergeCellRange.ColumnCount)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Counts the visible rows and columns of a reference by summing the lengths of its visible
		/// blocks. If either axis yields no blocks, both counts stay 0.
		/// </summary>
		private static void CountVisibleLength(Worksheet worksheet, Reference reference, out int rowCount, out int columnCount)
		{
			rowCount = 0;
			columnCount = 0;
			IntervalBitmap columnVisibility = worksheet.LayoutManager.GetColumnAxisVisibilityAsIntervalBitmap(reference.Column, worksheet.ColumnCount - 1);
			IntervalBitmap rowVisibility = worksheet.LayoutManager.GetRowAxisVisibilityAsIntervalBitmap(reference.Row, worksheet.RowCount - 1, false);
			// Visibility is fetched from the reference start to the end of the sheet, but only the
			// blocks between Row and Row2 (or Column and Column2) are summed.
			if (!SpreadsheetHelper.GetVisibleBlocks(worksheet, reference.Row, reference.Row2, rowVisibility, out var rowBlocks))
			{
				return;
			}
			if (!SpreadsheetHelper.GetVisibleBlocks(worksheet, reference.Column, reference.Column2, columnVisibility, out var columnBlocks))
			{
				return;
			}
			for (int i = 0; i < rowBlocks._size; i++)
			{
				rowCount += rowBlocks._innerArray[i].Length;
			}
			for (int i = 0; i < columnBlocks._size; i++)
			{
				columnCount += columnBlocks._innerArray[i].Length;
			}
		}

		public override string ToString()
		{
			return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Paste", null);
		}

		/// <summary>
		/// Performs the paste in one of three ways: appending clipboard text to a comment, pasting
		/// worksheet ranges (multi-range, picture, single-range or through the base), or pasting
		/// drawing objects and text through PasteObjects.
		/// </summary>
		internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
		{
			Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups;
			Reference[] sourceReferences = this._sourceReferences;
			var marks = new List<Reference>();
			if (_isCommentPasting)
			{
				// On redo the text stored on the first run is reused, so the comment gets the same
				// text even if the clipboard has changed since.
				var buffer = redo ? this._clipboardBuffer : Clipboard.GetData(13u);
				if (buffer is not null)
				{
					// Drops the last byte and rounds down to an even length so that only whole
					// UTF-16 code units are decoded. For example, a 12-byte buffer becomes 11 & ~1
					// = 10 bytes, which leaves out its final two-byte character.
					var newBuffer = RichText.Normalize(Encoding.Unicode.GetString(buffer, 0, (buffer.Length - 1) & ~1));
					var ws = TargetWorksheet;
					// The comment is looked up at the target cell, which the Paste factory set to
					// the selected comment's anchor.
					var comment = (Comment)ws.GetCommentStorage()[_targetRow, _targetColumn];
					if (comment._richText is null)
						comment._richText = new RichText(newBuffer);
					else
						comment._richText.Append(newBuffer);
					comment._cellNote.NotifyUI(false, true, true);
					return;
				}
			}
			else if (_pasteFromExternal)
			{
				// paste worksheet range
				var manipulationOptions = ManipulationOptions;
				bool isPicture = _pasteType == PASTE_PICTURE || _pasteType == PASTE_PICTURE_LINK;
				// A skipped paste only restores the selection: it selects the source ranges, or
				// the single source rectangle, and keeps the current active cell.
				if (this.Action == Actions.SkipPaste)
				{
					if (sourceReferences != null)
						commandResult.SetSelection(targetWorksheet, sourceReferences);
					else
						commandResult.SetSelection(targetWorksheet, _row, _column, _rowCount, _columnCount);
					targetWorksheet._view.GetActiveCell(out var actRow, out var actCol);
					commandResult.ActiveCell = new CellReference(actRow, actCol);
					commandResult.CommandAction = CommandActions.Select;
				}
				else if (_references != null && sourceReferences != null && this.Action == Actions.Copy)
				{
					// Both sheets are passed to the helpers in the order (source sheet, target
					// sheet); targetWorksheet holds the source and _targetWorksheet holds the
					// destination.
					Worksheet worksheet = targetWorksheet;
					if (sourceReferences.Length == 1 && _references.Length == 1)
					{
						int fromRow = sourceReferences[0].Row;
						int fromColumn = sourceReferences[0].Column;
						int toRow = _references[0].Row;
						int toColumn = _references[0].Column;
						// For a single source and target, the merged-cell check runs again with
						// the target's real size. If it matches, the source shrinks to one cell,
						// and the low eleven option bits are replaced by 0x1.
						if (!ClearSource && (manipulationOptions & ManipulationOptions.All) != 0)
						{
							if (PasteToDifferentMergeCell(worksheet, _targetWorksheet, fromRow, fromColumn, toRow, toColumn,
								sourceReferences[0].RowCount, sourceReferences[0].ColumnCount,
								_references[0].RowCount, _references[0].ColumnCount))
							{
								//Ctrl+C Pasting ohe cell to CelRange that cover only part of source mergedcell
								sourceReferences[0].RowCount = sourceReferences[0].ColumnCount = 1;
								manipulationOptions = (manipulationOptions & ~(ManipulationOptions)0x7FF) | (ManipulationOptions)0x1;
								this.ManipulationOptions = manipulationOptions;
							}
						}
					}
					// Validation comes before any change. On failure, customData carries the
					// localized message and nothing is pasted.
					if (!RefineTableSelections(worksheet, sourceReferences, _targetWorksheet, _references, _pasteType,
						!ClearSource, IsUIAction, _transpose, out var customData))
					{
						commandResult.Success = false;
						commandResult._customData = customData;
						return;
					}
					var uiManager = _targetWorksheet._workbookSet._uiManager;
					// Several source ranges are pasted as one block laid out to fit the first
					// target. UI processing is suspended around the paste, and rows inside the
					// pasted areas are auto-fitted afterwards.
					if (sourceReferences.Length > 1 && !isPicture)
					{
						if (!RefineMultiSelectionAsTargetSize(worksheet, sourceReferences, _targetWorksheet, _references,
								IsUIAction, _transpose, _pasteType, out customData))
						{
							commandResult.Success = false;
							commandResult._customData = customData;
							return;
						}
						copiedSparklineGroups = new Dictionary<SparklineGroup, SparklineGroup>();
						if (uiManager != null)
							uiManager.EnterProcessing();
						this._selection.ClearSelections();
						{
							// support multi selection for copy/move
							PasteWorksheet(worksheet, sourceReferences, _targetWorksheet, _references[0],
								true, ref this._selection, manipulationOptions, ref commandResult, ref copiedSparklineGroups, marks);
						}

						if (uiManager != null)
						{
							uiManager.ExitProcessing();
							uiManager.ResumeDataChanged(false, true, false);
						}
						foreach (var markRange in marks)
						{
							_targetWorksheet.AutoFitRow(markRange.Row, markRange.Column, markRange.Row2, markRange.Column2, false, false);
						}
					}
					else
					{
						// Several source ranges taken down this branch only happen for a picture,
						// and are merged into one bounding reference, so that a single camera
						// shape covers them all.
						if (sourceReferences.Length > 1)
						{
							sourceReferences = new[] { Reference.Union(sourceReferences, sourceReferences.Length) };
						}
						// A picture paste creates a camera shape showing the source range,
						// anchored at the top-left of the first target. Its id is kept for Undo,
						// and the command returns without touching cells.
						if (isPicture)
						{
							Reference referenceToImport = sourceReferences[0];
							worksheet.RefineAccessibleRangeReference(ref referenceToImport);
							Reference platTargetRef = _references[0];
							TargetWorksheet.RefineAccessibleRangeReference(ref platTargetRef);
							var drawingObject = TargetWorksheet.Drawing.CreateCameraShape(
								new WorksheetReference(worksheet, referenceToImport),
								new AnchorPoint(platTargetRef.Row, 0, platTargetRef.Column, 0),
								this._pasteType == PASTE_PICTURE_LINK, false);
							if (drawingObject != null)
							{
								this._pastedPictureId = drawingObject._cNvPr._id;
								TargetWorksheet.Drawing.Select((Shape)drawingObject, true, true, false, true, true);
							}
							else
							{
								commandResult.Success = false;
							}
							return;
						}
						// A single source can repeat over several targets; this check sizes each
						// target against the source and rejects targets that cannot hold it.
						if (!RefineMultiSelectionAsSourceSize(worksheet, sourceReferences, _targetWorksheet, _references, IsUIAction, _transpose, _pasteType, out customData))
						{
							commandResult.Success = false;
							commandResult._customData = customData;
							return;
						}
						copiedSparklineGroups = new Dictionary<SparklineGroup, SparklineGroup>();
						// check cut range contains a array formula or not
						if (this._pasteType != PasteType.ColumnWidths)
						{
							// Before contents are pasted, each array formula that meets a selected
							// range on the target sheet is cleared as a whole, because the paste
							// may cover only part of its range.
							for (int i = 0, count = this._selection._selectionLength; i < count; i++)
							{
								var selection = this._selection.GetSelection(i);
								int selRow = selection.Row;
								int selColumn = selection.Column;
								int selRow2 = selection.Row2;
								int selColumn2 = selection.Column2;
								worksheet.RefineAccessibleRangeReference(ref selRow, ref selColumn, ref selRow2, ref selColumn2);
								if ((manipulationOptions & ManipulationOptions.Contents) != 0)
								{
									ArrayFormulaExpression[] arrayFormulaExps =
										TargetWorksheet._actionManager.QueryObjects<ArrayFormulaExpression>(
										selRow, selColumn, selRow2, selColumn2, true, ActionObserverType.ArrayFormula, out int arrayFormulaCount);
									if (arrayFormulaCount > 0)
									{
										for (int j = 0; j < arrayFormulaCount; j++)
										{
											var arrayRange = arrayFormulaExps[j].Range;
											TargetWorksheet.Clear(
												arrayRange.Row, arrayRange.Column,
												arrayRange.RowCount, arrayRange.ColumnCount,
												ManipulationOptions.Contents);
										}
									}
								}
							}
						}
						// The source is pasted once for each target reference. The selections
						// collected during these pastes become the command's resulting selection.
						int targetCount = _references.Length;
						this._selection.ClearSelections();
						if (uiManager != null)
							uiManager.EnterProcessing();

						for (int i = 0; i < targetCount; i++)
						{
							this.PasteWorksheet(worksheet, sourceReferences, _targetWorksheet, _references[i],
								true, ref _selection, manipulationOptions, ref commandResult, ref copiedSparklineGroups, marks);
						}
						if (uiManager != null)
						{
							uiManager.ExitProcessing();
							uiManager.ResumeDataChanged(false, true, false);
						}
						foreach (var markRange in marks)
						{
							_targetWorksheet.AutoFitRow(markRange.Row, markRange.Column, markRange.Row2, markRange.Column2, false, false);
						}
						// The resulting selection is set from what the pastes recorded. The active
						// cell is read from the view only on the first run; a redo leaves it as
						// the result already holds it.
						commandResult.SetSelection(_targetWorksheet, this._selection.ExtractSelections());
						if (!redo)
						{
							_targetWorksheet._view.GetActiveCell(out var actRow, out var actCol);
							commandResult.ActiveCell = new CellReference(actRow, actCol);
						}
						commandResult.CommandAction = CommandActions.SelectScroll;
					}
				}
				else
				{
					// The remaining range cases use the base paste. Afterwards, the pasted area is
					// recorded for filter updates: the target references if there are any,
					// otherwise the target rectangle.
					base.ExecuteCoreInternal(ref commandResult, redo);
					// Set pasted range as backuped target refs if don't backup
					if (_references != null)
					{
						marks.AddRange(_references);
					}
					else
					{
						// With skip-hidden, the areas actually pasted may be split around hidden
						// rows and columns, so the command's selection is rebuilt from the
						// result's selections instead of using one rectangle.
						if (commandResult.Success && commandResult.SelectionLength > 0 && _pasteSkipHidden)
						{
							_selection.ClearSelections();
							int len = commandResult.SelectionLength;
							List<Reference> tmp = new List<Reference>();
							for (int i = 0; i < len; i++)
							{
								tmp.Add(commandResult.GetSelection(i));
							}
							_selection.SetSelection(tmp.ToArray());
						}
						else
						{
							marks.Add(new Reference(_targetRow, _targetColumn, _targetRow + _rowCount - 1, _targetColumn + _columnCount - 1));
						}
					}
				}
				// After a successful UI paste of a cut, the cut marquee stops and the clipboard is
				// cleared, so the same cut cannot be pasted twice.
				if (commandResult.Success && IsUIAction)
				{
					if (_workbook.WorkbookSet.CutCopyMode == CutCopyMode.Cut)
					{
						_workbook.WorkbookSet.StopClipboardUI();
						Clipboard.Clear();
					}
					// Filters over every pasted area are reapplied only when cell contents were
					// pasted.
					if ((manipulationOptions & ManipulationOptions.Contents) != 0)
					{
						foreach (var markRange in marks)
							TargetWorksheet.UpdateFilter(markRange.Row, markRange.Column, markRange.Row2, markRange.Column2);
					}
				}
			}
			else
			{
				// paste drawing object
				PasteObjects(TargetWorksheet, new AnchorPoint(_targetRow, 0, _targetColumn, 0),
					true, true, TargetWorksheet._workbook.Features.PasteSkipInvisibleRange, this, ref commandResult, IsUIAction, this._pastedShapeBackups,
					redo, this._clipboardBuffer, _type, this._imageStream, this._contentType,
					_acceptEqualAsFormulaOnly, null, this._targetContainerName);
			}
		}

		/// <summary>
		/// Pastes every source range into one target area, repeating the whole source block when
		/// the target is a whole multiple of it. It tracks how far each actual paste overran its
		/// planned area (for example across hidden rows) and shifts later pieces by that amount. It
		/// then builds the final selection and adds the covered area to marks.
		/// </summary>
		private void PasteWorksheet(Worksheet worksheet, Reference[] sources,
			Worksheet targetWorksheet, Reference targetRef, bool allowPasteDataTable, ref Selection selection,
			ManipulationOptions manipulationOptions, ref CommandResult commandResult, ref Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups, List<Reference> marks)
		{
			// The returned sizes are per-source offsets within the combined block, with Width as
			// the column offset and Height as the row offset. The out values give the block's
			// total rows and columns.
			var manipulationSizes = SizeSources(worksheet, sources,
				out var maxManipulationRow, out var maxManipulationColumn);
			// When transposing, the block's height and width swap, so repetition and stepping use
			// the transposed size.
			if (this._transpose)
			{
				Utils.Swap(ref maxManipulationRow, ref maxManipulationColumn);
			}
			Dictionary<ConditionalFormatting, ConditionalFormatting> copiedConditionalFormattings = new Dictionary<ConditionalFormatting, ConditionalFormatting>();
			_targetWorksheet.RefineAccessibleRangeReference(ref targetRef);
			int targetRow = targetRef.Row;
			int targetColumn = targetRef.Column;
			int targetRowCount = targetRef.RowCount;
			int targetColumnCount = targetRef.ColumnCount;

			// With skip-hidden, repetition is counted over visible rows and columns only.
			if (_targetWorksheet.Workbook._featuresData.PasteSkipInvisibleRange)
			{
				CountVisibleLength(_targetWorksheet, targetRef, out var visibleRow, out var visibleColumn);
				targetRowCount = visibleRow;
				targetColumnCount = visibleColumn;
			}
			int targetRepeatRowCount;
			int targetRepeatColumnCount;
			// The block repeats only when each axis is 1 or a whole multiple; otherwise it is
			// pasted once. For example, a 6-row, 4-column target with a 2x2 block repeats 3 by 2.
			// A 5-row target pastes once in both directions.
			if ((targetRowCount == 1 || targetRowCount % maxManipulationRow == 0) &&
				(targetColumnCount == 1 || targetColumnCount % maxManipulationColumn == 0))
			{
				targetRepeatRowCount = targetRowCount > maxManipulationRow ? targetRowCount / maxManipulationRow : 1;
				targetRepeatColumnCount = targetColumnCount > maxManipulationColumn ? targetColumnCount / maxManipulationColumn : 1;
			}
			else
			{
				targetRepeatRowCount = targetRepeatColumnCount = 1;
			}

			// manipRowIndex and manipColumnIndex give the top-left of the current repetition. The
			// accumulated intervals hold the extra rows or columns that earlier pieces used beyond
			// their planned size.
			int manipRowIndex = targetRow;
			bool transposed = _transpose;
			int accumulatedRowInterval = 0, accumulatedColumnInterval = 0;
			int lastPastedRow = -1, lastPastedColumn = -1;
			bool isReferencesAdjusted = false;
			bool isSkipHidden = _targetWorksheet.Workbook._featuresData.PasteSkipInvisibleRange;
			List<ValueTuple<int, int>> markedSelectedRows = new List<ValueTuple<int, int>>(), markedSelectedColumns = new List<ValueTuple<int, int>>();
			for (int r = 0; r < targetRepeatRowCount; r++)
			{
				accumulatedColumnInterval = 0;
				int manipColumnIndex = targetColumn;
				int repeatRowInterval = 0;
				int columnOffset = 0;
				int lastSourceColumn = -1;

				for (int c = 0; c < targetRepeatColumnCount; c++)
				{
					accumulatedRowInterval = 0;
					int rowOffset = 0;
					int lastSourceRow = -1;
					for (int m = 0; m < sources.Length; m++)
					{
						Reference source = sources[m];
						Reference backupSource = source;
						this.targetWorksheet.RefineAccessibleRangeReference(ref source);
						int endRow, endColumn;

						// When transposing, a source's row offset moves the target column and its
						// column offset moves the target row. A source that starts above the
						// previous one begins a new layout pass, and the offsets and counters
						// reset.
						if (transposed)
						{
							endRow = manipRowIndex + manipulationSizes[m].Width;
							endColumn = manipColumnIndex + manipulationSizes[m].Height;
							if (source.Row > lastSourceRow)
							{
								columnOffset = accumulatedColumnInterval;
							}
							else if (source.Row < lastSourceRow)
							{
								columnOffset = 0;
								accumulatedColumnInterval = 0;
								lastSourceColumn = -1;
							}
							if (source.Column > lastSourceColumn)
							{
								rowOffset = accumulatedRowInterval;
							}
							else if (source.Column < lastSourceColumn)
							{
								rowOffset = 0;
								accumulatedRowInterval = 0;
								lastSourceRow = -1;
							}
						}
						else
						{
							endRow = manipRowIndex + manipulationSizes[m].Height;
							endColumn = manipColumnIndex + manipulationSizes[m].Width;
							// A source on a later row than the previous one picks up the rows
							// gained so far, and a source further right picks up the columns
							// gained. A source that starts earlier resets that axis.
							if (source.Row > lastSourceRow)
							{
								rowOffset = accumulatedRowInterval;
							}
							else if (source.Row < lastSourceRow)
							{
								rowOffset = 0;
								accumulatedRowInterval = 0;
								lastSourceRow = -1;
							}
							if (source.Column > lastSourceColumn)
							{
								columnOffset = accumulatedColumnInterval;
							}
							else if (source.Column < lastSourceColumn)
							{
								columnOffset = 0;
								accumulatedColumnInterval = 0;
								lastSourceColumn = -1;
							}
						}
						// Adding the overrun from earlier pieces keeps later pieces from landing
						// on cells that an expanded earlier piece already filled.
						endRow += rowOffset;
						endColumn += columnOffset;
						// With PastingExceededValues enabled, a piece whose start would fall past
						// the sheet's last row or column is skipped. The last-source markers still
						// advance, so the layout of later pieces stays consistent.
						if (TargetWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
						{
							if (endRow >= TargetWorksheet.RowCount || endColumn >= TargetWorksheet.ColumnCount)
							{
								lastSourceColumn = source.Column;
								lastSourceRow = source.Row;
								continue;
							}
						}

						// backupSource is the unrefined source, so whole-row and whole-column
						// sentinels reach the range paste unchanged. The planned start is endRow
						// and endColumn.
						RangeActionsCommand.PasteWorksheet(
							this.targetWorksheet, backupSource.Row, backupSource.Column,
							TargetWorksheet, endRow, endColumn,
							backupSource.RowCount, backupSource.ColumnCount,
							manipulationOptions,
							isSkipHidden,
							ref commandResult,
							out var drawingObjects,
							out _,
							out var backupShapeDatas,
							true,
							copiedSparklineGroups, copiedConditionalFormattings,
							this._pasteType, this.EffectivePasteOperation,
							this._copyingRanges);

						// Names of any shapes created by this piece are added to _newShapes.
						RecordNewDrawingObjects(drawingObjects);
						if (commandResult.Success)
						{
							object backupObj = commandResult._customData;
							// The range paste returns the area it actually filled as a Reference
							// in _customData. Its difference from the planned end becomes the
							// overrun for the following pieces.
							if (backupObj is Reference backupTargetRef)
							{
								this.targetWorksheet.RefineAccessibleRangeReference(ref source);

								if (transposed)
								{
									if (source.Row > lastSourceRow)
									{
										accumulatedColumnInterval += (backupTargetRef.Column2 - (endColumn + source.RowCount - 1));
									}
									if (source.Column > lastSourceColumn)
									{
										accumulatedRowInterval += (backupTargetRef.Row2 - (endRow + source.ColumnCount - 1));
									}
								}
								else
								{
									// For example, a 3-row piece planned at row 10 would end at
									// row 12; if it actually ends at row 13 because a hidden row
									// was skipped, 1 row is added to the interval and the next
									// band starts one row lower.
									if (source.Row > lastSourceRow)
									{
										accumulatedRowInterval += (backupTargetRef.Row2 - (endRow + source.RowCount - 1));
									}
									if (source.Column > lastSourceColumn)
									{
										accumulatedColumnInterval += (backupTargetRef.Column2 - (endColumn + source.ColumnCount - 1));
									}
								}
								if (isSkipHidden)
								{
									if (!isReferencesAdjusted)
									{
										// Becomes true as soon as any piece lands at a different
										// start or size than planned, with rows and columns
										// swapped when transposing. The final selection is then
										// built from the marked row and column spans instead of
										// one rectangle.
										isReferencesAdjusted = transposed
											? backupTargetRef.Row != endRow || backupTargetRef.Column != endColumn ||
												  backupTargetRef.RowCount != backupSource.ColumnCount || backupTargetRef.ColumnCount != backupSource.RowCount
											: backupTargetRef.Row != endRow || backupTargetRef.Column != endColumn ||
												  backupTargetRef.RowCount != backupSource.RowCount || backupTargetRef.ColumnCount != backupSource.ColumnCount;
									}

									// Only spans beyond the furthest row or column already pasted
									// are marked, so repetitions are not recorded twice.
									for (int i = 0, count = commandResult.SelectionLength; i < count; i++)
									{
										Reference target = commandResult.GetSelection(i);
										if (target.Row > lastPastedRow)
											MarkContinuousArea(markedSelectedRows, target.Row, target.Row2);
										if (target.Column > lastPastedColumn)
											MarkContinuousArea(markedSelectedColumns, target.Column, target.Column2);
									}
								}
								// The next row of repetitions starts below the rows used by the
								// last column pass, including its overrun.
								repeatRowInterval = accumulatedRowInterval;
								lastPastedRow = Math.Max(backupTargetRef.Row2, lastPastedRow);
								lastPastedColumn = Math.Max(backupTargetRef.Column2, lastPastedColumn);
							}
						}
						lastSourceColumn = source.Column;
						lastSourceRow = source.Row;

						// Shape states from every piece are merged into one dictionary for Undo. A
						// shape id seen twice would make Dictionary.Add throw.
						if (backupShapeDatas != null)
						{
							var shapeDatas = this._pastedShapeBackups;
							if (shapeDatas == null)
								this._pastedShapeBackups = shapeDatas = new Dictionary<uint, Shape.StateData>();
							foreach (var kv in backupShapeDatas)
								shapeDatas.Add(kv.Key, kv.Value);
						}
					}
					// Steps to the next repetition to the right, past the block width plus the
					// columns gained in this pass.
					manipColumnIndex += maxManipulationColumn + accumulatedColumnInterval;
				}
				manipRowIndex += maxManipulationRow + repeatRowInterval;
			}

			// Every combination of marked row span and column span becomes one selected area. For
			// example, row spans (2,4) and (7,8) with one column span give two areas.
			if (isReferencesAdjusted)
			{
				List<Reference> markReferences = new List<Reference>();
				for (int i = 0; i < markedSelectedRows.Count; i++)
				{
					for (int j = 0; j < markedSelectedColumns.Count; j++)
					{
						Reference r = new Reference(markedSelectedRows[i].Item1, markedSelectedColumns[j].Item1, markedSelectedRows[i].Item2, markedSelectedColumns[j].Item2);
						selection.AddSelection(r.Row, r.Column, r.Row2, r.Column2);
						markReferences.Add(r);
					}
				}
				commandResult.SetSelection(TargetWorksheet, markReferences.ToArray());
				commandResult.ActiveCell = new CellReference(targetRow, targetColumn);
			}
			else
			{
				// Without adjustment, the selection is one rectangle from the target start to the
				// furthest row and column pasted.
				selection.AddSelection(targetRow, targetColumn, lastPastedRow, lastPastedColumn);
				SetSelection(ref commandResult, targetRow, targetColumn, lastPastedRow - targetRow + 1, lastPastedColumn - targetColumn + 1);
			}
			commandResult.CommandAction = CommandActions.SelectScroll;
			commandResult.ActionCategory = ActionCategory.Data;
			// The covered rectangle is added for the caller's auto-fit and filter updates.
			marks.Add(new Reference(targetRow, targetColumn, lastPastedRow, lastPastedColumn));
		}

		/// <summary>
		/// Adds a span to the list, merging it into the last span when it starts right after that
		/// span ends. For example, (2,4) followed by (5,7) becomes (2,7), while a following (9,9)
		/// is added as a new entry.
		/// </summary>
		private static void MarkContinuousArea(List<ValueTuple<int, int>> areaCollection, int start, int end)
		{
			if (areaCollection.Count > 0)
			{
				var lastArea = areaCollection[areaCollection.Count - 1];
				if (start == lastArea.Item2 + 1)
				{
					areaCollection[areaCollection.Count - 1] = new ValueTuple<int, int>(Math.Min(lastArea.Item1, start), Math.Max(lastArea.Item2, end));
					return;
				}
			}
			areaCollection.Add(new ValueTuple<int, int>(start, end));

		}
		/// <summary>
		/// Takes a copy of the copying ranges before the base refines its input, so later changes
		/// to the workbook's copy state do not affect this command.
		/// </summary>
		protected override void OnRefineInputData()
		{
			this._copyingRanges = ArrayHelper.Clone(targetWorksheet.Workbook.CopyingRanges);
			base.OnRefineInputData();
		}

		/// <summary>
		/// Adds the name of each created drawing object to _newShapes; a null list adds nothing.
		/// </summary>
		private void RecordNewDrawingObjects(List<DrawingObject> drawingObjects)
		{
			if (drawingObjects != null)
			{
				for (int i = 0, count = drawingObjects.Count; i < count; i++)
				{
					_newShapes.Add(drawingObjects[i]._cNvPr._name);
				}
			}
		}

		/// <summary>
		/// True when the range meets the range of any of the first length array formulas; only that
		/// prefix of the array is checked.
		/// </summary>
		private static bool IsIntersectedWithAnyArrayFormulaRange(ArrayFormulaExpression[] arrayFormulaExps, ref Reference range, int length)
		{
			for (int i = 0; i < length; i++)
			{
				ref Reference arrayRange = ref arrayFormulaExps[i].Range;
				if (range.IsIntersected(ref arrayRange))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks one destination rectangle before pasting. A -1 start means a whole row or column
		/// span and is expanded to the sheet's edge. A UI paste into locked cells of a protected
		/// sheet fails. The action manager may then veto the change, in which case its details
		/// become the message.
		/// </summary>
		private static bool RefineTargetRange(Worksheet sourceWorksheet, int copyToRow, int copyToColumn, int copyToRowEnd, int copyToColumnEnd, bool uiAction, PasteType paste, out string customData)
		{
			if (copyToRow == -1)
			{
				copyToRow = 0;
				copyToRowEnd = sourceWorksheet.RowCount - 1;
			}
			if (copyToColumn == -1)
			{
				copyToColumn = 0;
				copyToColumnEnd = sourceWorksheet.ColumnCount - 1;
			}
			WorkbookSet wbs = sourceWorksheet.WorkbookSet;
			customData = null;
			// The lock check applies only to UI actions; programmatic pastes skip it.
			if (uiAction && sourceWorksheet._protection._enabled &&
				sourceWorksheet.ContainsLockedCell(copyToRow, copyToColumn, copyToRowEnd, copyToColumnEnd))
			{
				return false;
			}
			var data = wbs._commandManager.CreateActionData(sourceWorksheet, copyToRow, copyToColumn, copyToRowEnd, copyToColumnEnd,
				GrapeCity.Spreadsheet.Actions.Worksheet,
				65544, null);
			data._options = (BaseManipulationOptions)ClipboardPasteCommand.GetManipulationOptions(paste);

			// Skip invalid operations (spans)
			if (copyToRow == 0 && copyToRowEnd == sourceWorksheet._rowCount - 1 ||
				copyToColumn == 0 && copyToColumnEnd == sourceWorksheet._columnCount - 1)
				data._options |= BaseManipulationOptions.SkipSpans;
			// Spans over full rows or full columns get SkipSpans added before this check; a veto
			// reports failure and returns the action result's details.
			if (sourceWorksheet._actionManager.ShouldStopProcessing(ref data))
			{
				customData = data.Result.Details;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validates a multi-range paste against the first target. It sizes the combined source
		/// block, clamps or rejects it at the sheet edge, works out how many whole repetitions fit
		/// the target, and checks the resulting rectangle through RefineTargetRange.
		/// </summary>
		private static bool RefineMultiSelectionAsTargetSize(Worksheet sourceWorksheet, Reference[] source, Worksheet copyToWorksheet, Reference[] target, bool uiAction, bool transpose, PasteType paste, out string customData)
		{
			customData = null;
			SizeSources(sourceWorksheet, source,
				out var maxSourceRow, out var maxSourceColumn);
			// An empty source block cannot be pasted.
			if (maxSourceRow == 0 || maxSourceColumn == 0)
				return false;

			if (transpose)
			{
				Utils.Swap(ref maxSourceRow, ref maxSourceColumn);
			}
			var copyToArea = target[0];
			// With exceeded values allowed, a non-transposed block is trimmed at the sheet edge.
			// For example, a 10-row block starting 4 rows from the bottom keeps 4 rows. A
			// transposed block that overruns fails instead. Without the feature, any overrun
			// fails.
			if (copyToWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
			{
				if (copyToArea.Row + maxSourceRow > copyToWorksheet.RowCount)
				{
					if (transpose)
					{
						// By Excel, unable to get enough source data
						return false;
					}
					maxSourceRow = copyToWorksheet.RowCount - copyToArea.Row;
				}
				if (copyToArea.Column + maxSourceColumn > copyToWorksheet.ColumnCount)
				{
					if (transpose)
					{
						// By Excel, unable to get enough source data
						return false;
					}
					maxSourceColumn = copyToWorksheet.ColumnCount - copyToArea.Column;
				}
			}
			else
			{
				if (copyToArea.Row + maxSourceRow > copyToWorksheet.RowCount ||
					copyToArea.Column + maxSourceColumn > copyToWorksheet.ColumnCount)
				{
					return false;
				}
			}
			copyToWorksheet.RefineAccessibleRangeReference(ref copyToArea);
			var rowCount = copyToArea.RowCount;
			var columnCount = copyToArea.ColumnCount;
			// With skip-hidden, repetitions are counted over visible cells, and a target with no
			// visible row or column fails.
			if (copyToWorksheet.Workbook._featuresData.PasteSkipInvisibleRange)
			{
				CountVisibleLength(copyToWorksheet, copyToArea, out var visibleRow, out var visibleColumn);
				if (visibleRow == 0 || visibleColumn == 0)
					return false;
				rowCount = visibleRow;
				columnCount = visibleColumn;
			}
			int numberOfRepetitionsRow, numberOfRepetitionsColumn;
			// Repeats only by whole multiples larger than the block. For example, 9 target rows
			// over a 3-row block give 3 repetitions, while 8 rows give 1.
			if (rowCount > maxSourceRow && rowCount % maxSourceRow == 0)
				numberOfRepetitionsRow = rowCount / maxSourceRow;
			else
				numberOfRepetitionsRow = 1;
			if (columnCount > maxSourceColumn && columnCount % maxSourceColumn == 0)
				numberOfRepetitionsColumn = columnCount / maxSourceColumn;
			else
				numberOfRepetitionsColumn = 1;

			// A negative block size stands for a whole-sheet axis and is replaced by the full row
			// or column count.
			int multiRows = maxSourceRow < 0 ? copyToWorksheet.RowCount : numberOfRepetitionsRow * maxSourceRow;
			int multiColumns = maxSourceColumn < 0 ? copyToWorksheet.ColumnCount : numberOfRepetitionsColumn * maxSourceColumn;

			if (!RefineTargetRange(copyToWorksheet, copyToArea.Row, copyToArea.Column, copyToArea.Row + multiRows - 1, copyToArea.Column + multiColumns - 1, uiAction, paste, out customData))
				return false;
			return true;
		}

		/// <summary>
		/// Rejects pastes the sheet cannot take. Multiple targets are refused for a move, and also
		/// when there are several sources. Transposed pastes must fit inside the sheet. When source
		/// and target share a sheet, a transposed source may not overlap its targets, and an
		/// overlap with array formulas is refused. Note the naming: targetWS holds the source sheet
		/// and sourceWS the destination.
		/// </summary>
		private static bool RefineTableSelections(Worksheet sourceWorksheet,
			Reference[] sources,
			Worksheet copyToWorksheet,
			Reference[] targets,
			PasteType paste,
			bool isCopying,
			bool uiAction,
			bool transpose,
			out string customData)
		{
			customData = null;
			// Camera pictures copy no cells, so none of these checks apply to them.
			if (paste is PASTE_PICTURE or PASTE_PICTURE_LINK)
				return true;

			if (targets.Length > 1)
			{
				if (!isCopying)
				{
					customData = Localizer.Exceptions.GetLocalizedText("MultiSelectionWarningMessage", null);
					return false;
				}
				else if (sources.Length > 1)
				{
					customData = Localizer.Exceptions.GetLocalizedText("Copy.CannotProcessOnMultiRange", null);
					return false;
				}
			}
			Worksheet targetWS = sourceWorksheet;
			Worksheet sourceWS = copyToWorksheet;
			// With exceeded values enabled, transposed pastes are not trimmed later, so each
			// transposed source size is checked here against every target's room on the sheet.
			if (transpose && sourceWS.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled)
			{
				//Check every paste area
				for (int i = 0; i < sources.Length; i++)
				{
					var source = sources[i];
					int primSourceRow = source.RowCount;
					int primSourceColumn = source.ColumnCount;
					Utils.Swap(ref primSourceRow, ref primSourceColumn);
					//Check Every selections
					for (int j = 0; j < targets.Length; j++)
					{
						Reference target = targets[j];
						if (target.Row + primSourceRow > sourceWS.RowCount)
						{
							return false;
						}
						if (target.Column + primSourceColumn > sourceWS.ColumnCount)
						{
							return false;
						}
					}

				}
			}
			// The array-formula checks apply only within one sheet and only to pastes that write
			// cells; column widths, formats and pictures skip them.
			if ((object)targetWS == sourceWS && paste != PasteType.ColumnWidths && paste != PasteType.Formats &&
				paste is not (PASTE_PICTURE_LINK or PASTE_PICTURE))
			{
				for (int i = 0, length = sources.Length; i < length; i++)
				{
					Reference source = sources[i];
					if (transpose && source.IsIntersectedWith(targets))
					{
						customData = Localizer.Exceptions.GetLocalizedText("CopyPaste.OverlapSelection", null);
						return false;
					}
					int sourceRow, sourceColumn, sourceRow2, sourceColumn2;
					sourceRow = source.Row;
					sourceColumn = source.Column;
					sourceRow2 = source.Row2;
					sourceColumn2 = source.Column2;
					targetWS.RefineAccessibleRangeReference(ref sourceRow, ref sourceColumn, ref sourceRow2, ref sourceColumn2);
					// Only sources that contain array formulas need the target checks below.
					ArrayFormulaExpression[] arrayFormulaExps = targetWS._actionManager.QueryObjects<ArrayFormulaExpression>(sourceRow, sourceColumn, sourceRow2, sourceColumn2, true, ActionObserverType.ArrayFormula, out int arrayFormulaCount);
					if (arrayFormulaCount > 0)
					{
						for (int k = 0, n = targets.Length; k < n; k++)
						{
							int arrayFormulaCount2 = -1;
							Reference target = targets[k];
							// With several targets, each must be a whole multiple of the source in
							// both directions; otherwise the paste fails with the not-same-size
							// message.
							if (targets.Length>1)
							{
								if(target.ColumnCount % source.ColumnCount!=0 || target.RowCount % source.RowCount != 0)
								{
									customData = Localizer.Exceptions.GetLocalizedText(@"Clipboard.PasteNotSameSize", null);
									return false;
								}
							}
								
							// For a target that meets the source, any array formula inside the
							// target that also meets the source blocks the paste. The
							// partial-change message is set only when target and source start at
							// different cells.
							if (target.IsIntersected(ref source))
							{
								int targetRow = target.Row;
								int targetColumn = target.Column;
								int targetRow2 = target.Row2;
								int targetColumn2 = target.Column2;
								sourceWS.RefineAccessibleRangeReference(ref targetRow, ref targetColumn, ref targetRow2, ref targetColumn2);
								ArrayFormulaExpression[] targetArrayFormulaExps = sourceWS._actionManager.QueryObjects<ArrayFormulaExpression>(
									targetRow, targetColumn, targetRow2, targetColumn2,
									true, ActionObserverType.ArrayFormula, out arrayFormulaCount2);
								if (arrayFormulaCount2 > 0)
								{
									if (IsIntersectedWithAnyArrayFormulaRange(targetArrayFormulaExps, ref source, arrayFormulaCount2))
									{
										if (target.Row != source.Row || target.Column != source.Column)
										{
											customData = Localizer.Exceptions.GetLocalizedText("AF.ChangePart", null);
										}
										return false;
									}
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks that enough rows and columns remain below and to the right of the start to hold
		/// the given counts. For example, with 100 rows, a start at row 90 and 3 counted rows in
		/// the code's invisibleRowCnt, 7 rows remain, so a count of 8 fails.
		/// </summary>
		private static bool IsVisibleLengthValid(Worksheet targetWorksheet, int targetRow, int targetColumn, int visibleRow, int visibleColumn)
		{
			var rowVisibility = targetWorksheet.LayoutManager.GetRowAxisVisibilityAsIntervalBitmap(targetRow, targetWorksheet.RowCount - 1, false);
			int invisibleRowCnt = rowVisibility.GetItemCount(targetRow, targetWorksheet.RowCount - 1);
			if (visibleRow > targetWorksheet.RowCount - targetRow - invisibleRowCnt)
			{
				return false;
			}
			var columnVisibility = targetWorksheet.LayoutManager.GetColumnAxisVisibilityAsIntervalBitmap(targetColumn, targetWorksheet.ColumnCount - 1);
			int invisibleColumnCnt = columnVisibility.GetItemCount(targetColumn, targetWorksheet.ColumnCount - 1);
			if (visibleColumn > targetWorksheet.ColumnCount - targetColumn - invisibleColumnCnt)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validates a single-source paste into one or more targets. For each target it fits the
		/// source size to the sheet, works out whole repetitions and, except for column widths,
		/// checks the resulting rectangle through RefineTargetRange.
		/// </summary>
		private static bool RefineMultiSelectionAsSourceSize(Worksheet sourceWorksheet, Reference[] source, Worksheet copyToWorksheet, Reference[] target,
			bool uiAction, bool transpose, PasteType paste, out string customData)
		{
			customData = null;
			Reference copyFromArea = source[0];
			sourceWorksheet.RefineAccessibleRangeReference(ref copyFromArea);
			int maxRow = copyFromArea.RowCount;
			int maxColumn = copyFromArea.ColumnCount;

			bool expandRange = copyToWorksheet.Workbook.Features.PastingExceededValues == PastingExceededValues.Enabled;
			bool isSkipHidden = copyToWorksheet.Workbook.Features.PasteSkipInvisibleRange;
			// The size comes from the refined first source; an empty source fails.
			if (maxRow == 0 || maxColumn == 0)
				return false;

			if (transpose)
			{
				Utils.Swap(ref maxRow, ref maxColumn);
			}
			else
			{
				if (!expandRange)
				{
					// Without exceeded values and without transposing, each target must hold the
					// whole source: counted over visible cells with skip-hidden, otherwise against
					// the sheet edge.
					for (int i = 0; i < target.Length; i++)
					{
						Reference backup = target[i];
						sourceWorksheet.RefineAccessibleRangeReference(ref backup);
						if (isSkipHidden)
						{
							if (!IsVisibleLengthValid(copyToWorksheet, backup.Row, backup.Column, maxRow, maxColumn))
								return false;
						}
						else if (backup.Row + maxRow > copyToWorksheet.RowCount || backup.Column + maxColumn > copyToWorksheet.ColumnCount)
						{
							return false;
						}
					}
				}
			}

			int targetCount = target.Length;
			int primMaxRow = maxRow;
			int primMaxColumn = maxColumn;
			// A -1 target start means a whole row or column, which is treated as starting at 0 and
			// spanning the full sheet.
			for (int c = 0; c < targetCount; c++)
			{
				Reference targetR = target[c];
				int tgtRowIdx = targetR.Row == -1 ? 0 : targetR.Row;
				int tgtColIdx = targetR.Column == -1 ? 0 : targetR.Column;
				int tgtRowCount = targetR.Row == -1 ? copyToWorksheet.RowCount : targetR.RowCount;
				int tgtColCount = targetR.Column == -1 ? copyToWorksheet.ColumnCount : targetR.ColumnCount;

				// With exceeded values enabled, the size is reset from the original for each
				// target and trimmed at the sheet edge. A transposed paste that would overrun
				// fails.
				if (expandRange)
				{
					maxRow = primMaxRow;
					maxColumn = primMaxColumn;

					if (tgtRowIdx + maxRow > copyToWorksheet.RowCount)
					{
						if (transpose)
						{
							return false;
						}
						maxRow = copyToWorksheet.RowCount - tgtRowIdx;
					}

					if (tgtColIdx + maxColumn > copyToWorksheet.ColumnCount)
					{
						if (transpose)
						{
							return false;
						}
						maxColumn = copyToWorksheet.ColumnCount - tgtColIdx;
					}
				}
				// column or row == 1 means willing to fill with whole sheet. So we just skip this case.
				if ((tgtRowCount == 1 || tgtRowCount % maxRow == 0) && (tgtColCount == 1 || tgtColCount % maxColumn == 0))
				{
					// A target axis of 1, or one that is a whole multiple of the source, grows to
					// at least the source size, capped by the room left on the sheet. For example,
					// a 6-row target with a 2-row source stays 6; a 1-row target becomes 2.
					tgtRowCount = Math.Min(copyToWorksheet.RowCount - tgtRowIdx, Math.Max(tgtRowCount, maxRow));
					tgtColCount = Math.Min(copyToWorksheet.ColumnCount - tgtColIdx, Math.Max(tgtColCount, maxColumn));
				}
				else
				{
					tgtRowCount = Math.Min(copyToWorksheet.RowCount - tgtRowIdx, maxRow);
					tgtColCount = Math.Min(copyToWorksheet.ColumnCount - tgtColIdx, maxColumn);
				}
				// After the cap, a target smaller than the source cannot hold it, so the paste
				// fails.
				if (tgtRowCount < maxRow || tgtColCount < maxColumn)
				{
					return false;
				}
				// For example, 6 target rows over a 2-row source give 3 repetitions, so the
				// rectangle checked below is 6 rows tall.
				int numberOfRepetitionsRow = tgtRowCount % maxRow == 0 ? tgtRowCount / maxRow : 1;
				int numberOfRepetitionsColumn = tgtColCount % maxColumn == 0 ? tgtColCount / maxColumn : 1;

				int backupMaxRow = numberOfRepetitionsRow * maxRow;
				int backupMaxColumn = numberOfRepetitionsColumn * maxColumn;

				int startRow = Math.Max(targetR.Row, 0);
				int startColumn = Math.Max(targetR.Column, 0);
				if (paste != PasteType.ColumnWidths && !RefineTargetRange(copyToWorksheet, startRow, startColumn,
					startRow + backupMaxRow - 1, startColumn + backupMaxColumn - 1,
					uiAction, paste, out customData))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Public pre-check that runs the same validation as Execute without pasting. A copy goes
		/// through the table check and then one of the sizing checks, picked by the number of
		/// sources. A move is checked by IsValidMove using only the first source and first target.
		/// </summary>
		public static bool CanPaste(
			IWorksheet source, Reference[] sourceRefs,
			IWorksheet target, Reference[] targetRefs,
			PasteType pasteType,
			bool isCopying, bool uiAction, bool isTranspose)
		{
			Worksheet sourceWS = (Worksheet)source;
			Worksheet targetWS = (Worksheet)target;
			string result;
			if (isCopying)
			{
				if (!RefineTableSelections(sourceWS, sourceRefs,
					targetWS, targetRefs,
					pasteType, isCopying, uiAction, isTranspose, out result))
				{
					return false;
				}

				if (sourceRefs.Length > 1)
				{
					return RefineMultiSelectionAsTargetSize(sourceWS, sourceRefs, targetWS, targetRefs, uiAction, isTranspose, pasteType, out result);
				}
				else
				{
					return RefineMultiSelectionAsSourceSize(sourceWS, sourceRefs, targetWS, targetRefs, uiAction, isTranspose, pasteType, out result);
				}
			}
			else
			{
				Reference sourceRef = sourceRefs[0];
				Reference targetRef = targetRefs[0];
				int col = targetRef.Column;
				return RangeActionsCommand.IsValidMove(sourceWS,
					sourceRef.Row, sourceRef.Column, targetWS,
					targetRef.Row, ref col, sourceRef.RowCount, sourceRef.ColumnCount, uiAction,
					targetWS._workbook._featuresData.PasteSkipInvisibleRange,
					out _, out _, BaseManipulationOptions.All);
			}
		}

		/// <inheritdoc/>
		internal override Reference[] GetTargetReferences(Worksheet targetWorksheet)
		{
			// Works out the areas to back up for a multi-range copy. Each target grows to the area
			// the paste will write, and is then widened by FindBackupRange. Any other command
			// returns _references unchanged.
			if (_sourceReferences != null && _references != null && this.Action == Actions.Copy)
			{
				SizeSources(this.targetWorksheet, _sourceReferences, out int sourceRow, out int sourceCol);
				var references = new List<Reference>();
				for (int t = 0; t < _references.Length; t++)
				{
					Reference target = _references[t];
					targetWorksheet.RefineAccessibleRangeReference(ref target);
					int targetRow = target.RowCount;
					int targetCol = target.ColumnCount;
					int manipRow, manipCol;
					// With skip-hidden and several sources, the area is counted in whole
					// repetitions over visible cells. When transposing, the source's rows and
					// columns swap roles.
					if (targetWorksheet.Workbook._featuresData.PasteSkipInvisibleRange &&
						_sourceReferences.Length > 1)
					{
						CountVisibleLength(targetWorksheet, target, out int targetVisibleRow, out int targetVisibleCol);
						targetRow = targetVisibleRow;
						targetCol = targetVisibleCol;
						if (_transpose)
						{
							int hiddenRows = targetRow > sourceCol && targetRow % sourceCol == 0 ? targetRow / sourceCol : 1;
							int hiddenCols = targetCol > sourceRow && targetCol % sourceRow == 0 ? targetCol / sourceRow : 1;
							manipRow = sourceRow < 0 ? targetWorksheet.RowCount : hiddenRows * sourceCol;
							manipCol = sourceCol < 0 ? targetWorksheet.ColumnCount : hiddenCols * sourceRow;
						}
						else
						{
							int hiddenRows = targetRow > sourceRow && targetRow % sourceRow == 0 ? targetRow / sourceRow : 1;
							int hiddenCols = targetCol > sourceCol && targetCol % sourceCol == 0 ? targetCol / sourceCol : 1;
							manipRow = sourceRow < 0 ? targetWorksheet.RowCount : hiddenRows * sourceRow;
							manipCol = sourceCol < 0 ? targetWorksheet.ColumnCount : hiddenCols * sourceCol;
						}
					}
					else
					{
						// Without transposing, the backup area is simply the larger of source and
						// target in each direction. With transposing, the same fit-or-repeat rule
						// as in RefineMultiSelectionAsSourceSize is applied, using the swapped
						// source size and the room left on the sheet.
						if (this._transpose)
						{
							int tmpSourceCol = sourceRow;
							// column or row == 1 means willing to fill with whole sheet. So we just skip this case.
							if ((target.RowCount == 1 || target.RowCount % sourceCol == 0) &&
								(target.ColumnCount == 1 || target.ColumnCount % tmpSourceCol == 0))
							{
								manipRow = Math.Min(targetWorksheet.RowCount - target.Row,
									Math.Max(sourceCol, targetRow));
								manipCol = Math.Min(targetWorksheet.ColumnCount - target.Column,
									Math.Max(tmpSourceCol, targetCol));
							}
							else
							{
								manipRow = Math.Min(targetWorksheet.RowCount - target.Row, sourceCol);
								manipCol = Math.Min(targetWorksheet.ColumnCount - target.Column, tmpSourceCol);
							}
						}
						else
						{
							manipRow = Math.Max(sourceRow, targetRow);
							manipCol = Math.Max(sourceCol, targetCol);
						}
					}
					int backupRow = target.Row;
					int backupCol = target.Column;

					// FindBackupRange can move the start and grow the counts, so the reference is
					// built from the values it returns.
					targetWorksheet.FindBackupRange(
						ref backupRow, ref backupCol, ref manipRow, ref manipCol, false, false, this.IncludingShape);
					// When the 0x2000000 bit is set, an area spanning every row or column is
					// recorded with the -1 whole-axis form.
					if ((this.ManipulationOptions & (ManipulationOptions)0x2000000) != 0)
					{
						if (backupRow == 0 && manipRow == targetWorksheet.RowCount)
							backupRow = -1;
						if (backupCol == 0 && manipCol == targetWorksheet.ColumnCount)
							backupCol = -1;
					}
					references.Add(new Reference(backupRow, backupCol, backupRow + manipRow - 1, backupCol + manipCol - 1));
				}
				return references.ToArray();
			}
			else
			{
				return _references;
			}
		}

		/// <inheritdoc/>
		internal override bool BackupTargeRefenrece(Worksheet targetWorksheet, int backupRow, int backupColumn, int backupRowCount, int backupColumnCount,
			ManipulationOptions manipulationOptions, Worksheet backupTargetWorksheet, Worksheet.CopyType copyType, out List<Reference> backupReferences,
			Dictionary<SparklineGroup, SparklineGroup> copiedSparklineGroups)
		{
			backupReferences = new List<Reference>();
			// For a multi-range copy, each computed target area is backed up in turn. The guard
			// makes these inner calls take the single-range branch. The first failure clears
			// everything collected so far and returns false.
			if (!_isSourceReferenceAdjusting && _sourceReferences != null && _references != null && this.Action == Actions.Copy)
			{
				_isSourceReferenceAdjusting = true;
				var isAdjusted = false;
				foreach (var reference in GetTargetReferences(targetWorksheet))
				{
					isAdjusted = BackupTargeRefenrece(targetWorksheet, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount,
						manipulationOptions, backupTargetWorksheet, copyType, out var targetBackupReferences, copiedSparklineGroups);
					if (isAdjusted)
					{
						backupReferences.AddRange(targetBackupReferences);
					}
					else
					{
						backupReferences.Clear();
						break;
					}
				}
				_isSourceReferenceAdjusting = false;
				return isAdjusted;
			}
			else
			{
				// With skip-hidden, only the visible blocks of the backup area are saved. On the
				// same sheet, the part that overlaps the command's own source rectangle is saved
				// first as one piece. Visible blocks inside it are skipped, and blocks that partly
				// overlap it are split so that each cell is backed up once.
				if (_pasteSkipHidden)
				{
					Reference result = new Reference(_row, _column, _row + _rowCount - 1, _column + _columnCount - 1);
					bool mark = false;
					if (targetWorksheet == this.Worksheet && result.IsOverlapped(backupRow, backupColumn, backupRow + backupRowCount - 1, backupColumn + backupColumnCount - 1))
					{
						if (!base.BackupTargeRefenrece(targetWorksheet, result.Row, result.Column, result.RowCount, result.ColumnCount,
							manipulationOptions, backupTargetWorksheet, copyType, out _, copiedSparklineGroups))
						{
							return false;
						}
						backupReferences.Add(result);
						mark = true;
					}
					int maxColumn = targetWorksheet._columnCount;
					int maxRow = targetWorksheet._rowCount;
					IntervalBitmap columnVisibility = targetWorksheet.LayoutManager.GetColumnAxisVisibilityAsIntervalBitmap(backupColumn, maxColumn);
					IntervalBitmap rowVisibility = targetWorksheet.LayoutManager.GetRowAxisVisibilityAsIntervalBitmap(backupRow, maxRow, false);
					// Returns false when either axis has no visible blocks; true is returned only
					// after the row blocks have been walked.
					if (SpreadsheetHelper.GetVisibleBlocks(targetWorksheet, backupColumn, backupColumnCount, targetWorksheet.ColumnCount, columnVisibility, out var columnBlocks))
					{
						int columnLength = columnBlocks._size;
						if (columnLength > 0)
						{
							Chunk[] columnInnerArray = columnBlocks._innerArray;
							{
								// Process row visibility information.
								if (SpreadsheetHelper.GetVisibleBlocks(targetWorksheet, backupRow, backupRowCount, maxRow, rowVisibility, out var rowBlocks))
								{
									int rowLength = rowBlocks._size;
									if (rowLength > 0)
									{
										Chunk[] rowInnerArray = rowBlocks._innerArray;
										for (int i = 0; i < columnLength; i++)
										{
											Chunk column = columnInnerArray[i];
											for (int j = 0; j < rowLength; j++)
											{
												Chunk row = rowInnerArray[j];

												DynamicArray<Reference> results = new DynamicArray<Reference>(0);
												Reference shortcut = new Reference(row.Index, column.Index, row.Index + row.Length - 1, column.Index + column.Length - 1);
												if (mark)
												{
													if (result.Overlaps(shortcut.Row, shortcut.Column, shortcut.Row2, shortcut.Column2))
													{
														continue;
													}
													else if (result.IsIntersected(shortcut.Row, shortcut.Column, shortcut.Row2, shortcut.Column2))
													{
														Reference intersection = shortcut.IntersectWith(ref result);
														SpreadsheetHelper.SplitRange(ref shortcut, ref intersection, ref results);
													}
													else
													{
														results.Add(ref shortcut);
													}
												}
												else
												{
													results.Add(ref shortcut);
												}
												if (results.Length > 0)
												{
													for (int k = 0; k < results.Length; k++)
													{
														Reference rst = results._innerArray[k];
														backupReferences.Add(rst);
														// Each visible piece is backed up through the
														// overload that takes no list and is also added to
														// backupReferences; the first failure stops the
														// backup with false.
														if (!BackupTargeRefenrece(targetWorksheet, rst.Row, rst.Column, rst.RowCount, rst.ColumnCount,
															manipulationOptions, backupTargetWorksheet, copyType, copiedSparklineGroups))
														{
															return false;
														}
													}
												}
											}
										}
									}
									return true;
								}
							}
						}
					}
					return false;
				}
				else
				{
					// Without skip-hidden, the whole area is backed up by the base unchanged.
					return base.BackupTargeRefenrece(targetWorksheet, backupRow, backupColumn, backupRowCount, backupColumnCount,
						manipulationOptions, backupTargetWorksheet, copyType, out backupReferences, copiedSparklineGroups);
				}
			}
		}

		/// <summary>
		/// Undoes the paste by its kind: it deletes a pasted picture, restores the comment text,
		/// removes pasted shapes, or restores cells through the base. It then marks the source
		/// again as the copy or cut range, and puts back the drawing counters stored before the
		/// paste.
		/// </summary>
		public override CommandResult Undo(bool fireEvent)
		{
			CommandResult commandResult;
			Worksheet targetSheet = TargetWorksheet;

			var shapeCommand = (IClipboardPasteShapeCommand)this;
			// Any crop in progress on the target sheet is ended before shapes are removed or
			// restored.
			targetSheet.Drawing.StopCropping(false);

			// A camera picture is removed by the id recorded at paste time.
			if (_pasteType is PASTE_PICTURE_LINK or PASTE_PICTURE)
			{
				var drawing = targetSheet.Drawing;
				var pic = drawing.FindShape(_pastedPictureId);
				pic.Delete(true, true, true, true);
				commandResult = CommandResult.Succeed;
			}
			else
			{
				bool restoreCopyingRanges = false;
				// The comment gets back its earlier text clone, or null if it had none.
				if (_isCommentPasting)
				{
					var comment = (Comment)targetSheet.GetCommentStorage()[_targetRow, _targetColumn];
					comment._richText = this._pasteSheetNotes?.Clone();
					comment._cellNote.NotifyUI(false, true, true);
					commandResult = CommandResult.Succeed;
					restoreCopyingRanges = true;
				}
				else
				{
					var workbookSet = targetSheet._workbookSet;
					// Pasted shape names mark a drawing paste, which is undone through the shape
					// command's undo using the stored shape states.
					if (shapeCommand.PastedShapeNames != null)
					{
						ClipboardPasteShapeCommand.PerformUndo(targetSheet, shapeCommand, this._pastedShapeBackups, null, null);
						if (workbookSet._isUIManagerAttached)
						{
							workbookSet._uiManager.Invalidate(targetSheet, -1, -1, -2, -2, ActionCategory.Selection, null);
						}
						commandResult = CommandResult.Succeed;
					}
					else if (_pasteFromExternal || (_rowCount > 0 && _columnCount > 0))
					{
						// Pivot tables are restored over every backed-up target area. When no area
						// was recorded, the single target rectangle is used instead.
						commandResult = base.Undo(fireEvent);
						var count = _backupTargetRefs.Count;
						if (count > 0)
						{
							// more than 1 references will backup, if mutilfly target references of source
							for (int i = 0; i < count; i++)
							{
								foreach (var r in _backupTargetRefs[i])
								{
									base.RestorePivotTables(targetSheet, r.Row, r.Column, r.Row2, r.Column2, this.ManipulationOptions);
								}
							}
						}
						else if (_rowCount > 0 || _columnCount > 0)
						{
							base.RestorePivotTables(targetSheet,
								_targetRow, _targetColumn, _targetRow + _rowCount - 1, _targetColumn + _columnCount - 1, this.ManipulationOptions);
						}
						restoreCopyingRanges = true;
					}
					else
					{
						commandResult = CommandResult.Succeed;
					}
				}
				// After a successful undo of a range or comment paste, the source ranges are
				// marked again as the copy or cut range, so the same content can be pasted again.
				if (restoreCopyingRanges)
				{
					Reference[] sourceReferences = this._sourceReferences;
					Worksheet sourceWorksheet = targetWorksheet;
					if (commandResult.Success)
					{
						if (sourceReferences != null)
						{
							var copyingRanges = new WorksheetReference[sourceReferences.Length];
							for (int i = 0; i < sourceReferences.Length; i++)
							{
								copyingRanges[i] = new WorksheetReference(sourceWorksheet, ref sourceReferences[i]);
							}
							commandResult.CopyingRanges = copyingRanges;
							commandResult.CommandAction |= ClearSource ? CommandActions.MarkCutRange : CommandActions.MarkCopyRange;
						}
						else if (ClearSource && _pasteFromExternal)
						{
							// Without source references, a cut from an internal range is marked
							// again using the From rectangle.
							commandResult.IsCutting = ClearSource;
							commandResult.CopyingRanges = new[] { new WorksheetReference(sourceWorksheet, this.From) };
							commandResult.CommandAction |= CommandActions.MarkCutRange;
						}
					}
				}
			}

			// Puts back the counters captured in SaveUndoStateCore, so the ids and names of the
			// undone shapes can be handed out again.
			targetSheet.Drawing._lastestDrawingObjectId = _latestDrawingObjectId;
			targetSheet.Drawing._latestDrawingObjectNameIndex = _latestDrawingObjectNameIndex;
			targetSheet.Drawing._latestLegacyObjectNameIndex = _latestLegacyObjectNameIndex;
			shapeCommand.ResetUndoState(false);

			return commandResult;
		}

		/// <summary>
		/// Empty override: calls to RestorePivotTables on this command do nothing. Undo reaches the
		/// inherited behaviour by calling base.RestorePivotTables directly.
		/// </summary>
		internal override void RestorePivotTables(Worksheet targetWorksheet, int row, int column, int row2, int column2, ManipulationOptions manipulationOptions)
		{
		}

		/// <summary>
		/// Clamps the pasted size to the sheet edge before taking the backup. For example, on a
		/// 100-row sheet with target row 95, a 10-row source backs up 5 rows.
		/// </summary>
		void IClipboardPasteShapeCommand.SaveUndoState(int sourceRowCount, int sourceColumnCount)
		{
			var targetSheet = TargetWorksheet;
			this._rowCount = Math.Min(sourceRowCount, targetSheet._rowCount - _targetRow);
			this._columnCount = Math.Min(sourceColumnCount, targetSheet._columnCount - _targetColumn);
			this.SaveUndoStateCore();
		}

		/// <summary>
		/// With restoreTarget, the paste is undone first; any exception thrown by Undo is caught
		/// and discarded, so the clear and the result reset below still run.
		/// </summary>
		void IClipboardPasteShapeCommand.ResetUndoState(bool restoreTarget)
		{
			if (restoreTarget)
			{
				try
				{
					this.Undo(fireEvent: true);
				}
				catch
				{
				}
			}
			this._copiedObjects.Clear();
			CreateExecutionResult();
		}

		/// <summary>
		/// Stores the sheet's current drawing id and name counters for Undo to restore.
		/// </summary>
		private protected void GetLastestDrawingObjectId(Worksheet targetSheet)
		{
			_latestDrawingObjectId = targetSheet.GetLastestDrawingObjectId();
			_latestDrawingObjectNameIndex = targetSheet.Drawing._latestDrawingObjectNameIndex;
			_latestLegacyObjectNameIndex = targetSheet.Drawing._latestLegacyObjectNameIndex;
		}
		/// <summary>
		/// The drawing counters are always captured when there is a target sheet. Cells are backed
		/// up only for range pastes or non-empty sizes, and only for non-picture pastes. A text
		/// paste into a comment saves the comment's rich text instead.
		/// </summary>
		protected internal override void SaveUndoStateCore()
		{
			var targetSheet = TargetWorksheet;
			if (targetSheet != null)
			{
				GetLastestDrawingObjectId(targetSheet);
			}
			if (!_pasteFromExternal && (_rowCount <= 0 || _columnCount <= 0))
				return;

			if (_pasteType is not (PASTE_PICTURE_LINK or PASTE_PICTURE))
			{
				if (_isCommentPasting && Action == Actions.PasteText && _type == ClipboardFromType.Text)
				{
					this._pasteSheetNotes = ((CellNote)targetSheet.Drawing.SelectedDrawingObjects[0]).Comment._richText?.Clone();
				}
				else
				{
					base.SaveUndoStateCore();
				}
			}
		}

		/// <summary>
		/// Lays out several source ranges as one block. Each source on a new, lower row starts a
		/// row band and each source further right starts a column band; the band sizes add up to
		/// the totals. The entry for each source holds its row and column offset within the block.
		/// For example, A1:B2 and D1:D2 give offsets (0,0) and (2,0) with a 2-row, 3-column block.
		/// </summary>
		private static GrapeCity.Drawing.SizeInt[] SizeSources(Worksheet worksheet, Reference[] sources,
				out int maxSourceRow, out int maxSourceColumn, bool ignoreMergedCells = false)
		{
			maxSourceRow = 0;
			maxSourceColumn = 0;
			int sourcesCount = sources.Length;
			int lastSourceRow = -1, lastSourceColumn = -1;
			GrapeCity.Drawing.SizeInt[] subTotals = new GrapeCity.Drawing.SizeInt[sourcesCount];
			int totalRowsOfYposition = 0, totalColumnsOfXposition = 0, subArea = 0;
			for (int i = 0; i < sourcesCount; i++)
			{
				Reference source = sources[i];
				worksheet.RefineAccessibleRangeReference(ref source);
				// A source below the previous band records the current total as its row offset and
				// adds its own height.
				if (lastSourceRow < source.Row)
				{
					lastSourceRow = source.Row;
					totalRowsOfYposition = maxSourceRow;
					maxSourceRow += source.RowCount;
				}
				// A source further right starts a column band, records the current width as its
				// column offset, and counts one more band in subArea.
				if (lastSourceColumn < source.Column)
				{
					lastSourceColumn = source.Column;
					totalColumnsOfXposition = maxSourceColumn;
					maxSourceColumn += source.ColumnCount;
					subArea++;
					subTotals[i] = new GrapeCity.Drawing.SizeInt(totalColumnsOfXposition, totalRowsOfYposition);
					continue;
				}
				else
				{
					// A source that is not further right reuses the column offset of the source at
					// the same position in the first row of bands, taken as i % subArea. This
					// assumes the sources form a regular grid in sorted order.
					subTotals[i] = new GrapeCity.Drawing.SizeInt(subTotals[i % subArea].Width, totalRowsOfYposition);
				}
			}

			return subTotals;
		}

		/// <summary>
		/// Static paste used outside the command. It pastes a spreadsheet range from the clipboard
		/// at the first reference, and otherwise falls back to pasting drawing objects, text or an
		/// image there.
		/// </summary>
		internal static void Paste(Worksheet targetWorksheet, Reference[] references,
			bool pasteSkipHidden, bool notifyUI, IClipboardPasteShapeCommand pasteCommand, ref CommandResult commandResult, bool isUIAction,
			bool acceptEqualAsFormulaOnly = false)
		{
			if (references != null && references.Length > 0)
			{
				Worksheet worksheet = PasteGetClipboardWorksheet(targetWorksheet,
					out var row, out var column, out var rowCount, out var columnCount);
				Dictionary<uint, Shape.StateData> backupShapeDatas;
				if (worksheet != null)
				{
					int startRow = references[0].Row, startColumn = references[0].Column;
					// If the range paste succeeds, the pasted rectangle is selected, its top-left
					// becomes the active cell, and the method returns. If it fails, the method
					// falls through to the drawing path.
					if (RangeActionsCommand.PasteWorksheet(worksheet, row, column, targetWorksheet, startRow, startColumn, rowCount, columnCount,
						(ManipulationOptions)(-2147481601), pasteSkipHidden, ref commandResult,
						out _, out _, out _, false, null, null, PasteType.All, PasteSpecialOperation.None, null))
					{
						if (notifyUI)
						{
							targetWorksheet.InvalidateSelections();
						}
						targetWorksheet._view.AddSelection(startRow, startColumn, startRow + rowCount - 1, startColumn + columnCount - 1, false, false);
						targetWorksheet._view.SetActiveCell(startRow, startColumn, false, false);
						if (notifyUI)
						{
							targetWorksheet.InvalidateSelections();
						}
						return;
					}
				}
				// paste drawing object
				backupShapeDatas = new Dictionary<uint, Shape.StateData>();
				// Fresh shape backups are used here because this path keeps no command state for
				// Undo.
				PasteObjects(targetWorksheet, new AnchorPoint(references[0].Row, 0, references[0].Column, 0),
					notifyUI, false, pasteSkipHidden, pasteCommand, ref commandResult, isUIAction, backupShapeDatas,
					acceptEqualAsFormulaOnly: acceptEqualAsFormulaOnly);
			}
		}

		/// <summary>
		/// Parses tab-delimited text into a new worksheet in a separate workbook set that shares
		/// the target's calculation features and reference style, so formulas parse the same way.
		/// It returns null when parsing fails.
		/// </summary>
		private static Worksheet PasteGetBiff8ClipboardWorksheet(Worksheet worksheet, int row, int column,
			bool pasteSkipHidden, string text, out int rowCount, out int columnCount, bool acceptEqualAsFormulaOnly)
		{
			var converter = new CsvTransformer('\t');
			var wbset = worksheet._workbookSet;
			WorkbookSet newWb = wbset._factory.GetWorkbookSet(wbset.Culture);
			newWb._calcEngine._CalcFeatures = wbset._calcEngine._CalcFeatures;
			newWb._calcEngine.ReferenceStyle = wbset._calcEngine.ReferenceStyle;
			newWb.Workbooks.Add();
			var temps = (WorksheetCollection)newWb.Workbooks[0].Worksheets;
			var wsFromClipboard = temps.CreatePureWorksheet(null, WorksheetType.Worksheet);
			// The text is loaded at the given start cell, and the out counts give the parsed size.
			if (converter.Load(wsFromClipboard, row, column, pasteSkipHidden, text, false, out rowCount, out columnCount, acceptEqualAsFormulaOnly))
			{
				return wsFromClipboard;
			}
			return null;
		}


		/// <summary>
		/// Specify whether the specified clipboard format can be pasted to this document
		/// </summary>
		/// <param name="worksheet">Current worksheet object.</param>
		/// <param name="formatId">formatId to test.</param>
		/// <returns>
		/// true if a special paste command that can paste the specified data format is available; otherwise, false.
		/// </returns>
		/// <remarks>
		/// Clipboard format list: http://msdn.microsoft.com/zh-cn/library/ms649013.aspx
		/// </remarks>
		[CLSCompliant(false)]
		public static bool CanExecuteClipboardFormat(IWorksheet worksheet, uint formatId)
		{
			// Format 0 is never pasteable, and formats 13, 14 and 17 always are. Any other format
			// is looked up by its registered name and checked by IsAvailable12ClipboardFormat.
			Worksheet worksheetImpl = (Worksheet)worksheet;

			switch (formatId)
			{
			case 0:
				return false;

			case 13:
			case 14:
			case 17:
				return true;

			default:
				var buf = new StringBuilder(1024);
				// A zero result means the format has no registered name.
				var result = Clipboard.GetClipboardFormatName(formatId, buf, 1024);

				if (result == 0)
				{
					// If the format specified in `formatId` doesn't have name, this method says it's not available.
					return false;
				}
				return IsAvailable12ClipboardFormat(worksheetImpl, buf.ToString());
			}
		}
		/// <summary>
		/// A shape-package name is accepted at once. For the descriptor or workbook-package names,
		/// the descriptor must exist, its source name must start with the expected prefix, and its
		/// display name must parse as a range reference.
		/// </summary>
		private static bool IsAvailable12ClipboardFormat(Worksheet worksheet, string targetFormatName)
		{
			switch (targetFormatName)
			{
			case "Excel 2007 Internal Shape":
				return true;

			case "Link Source Descriptor":
			case "Biff12":
				{
					var buffer = Clipboard.GetData("Link Source Descriptor");
					if (buffer != null)
					{
						// Reads two Int32 offsets from fixed positions in the buffer and decodes
						// the UTF-16 text between them as the source name. The display name runs
						// from the second offset to the end, less a two-byte terminator.
						int typeNameOffset = BitConverter.ToInt32(buffer, 44);
						int sourceRefDisplayNameOffset = BitConverter.ToInt32(buffer, 48);
						var sourceName = Encoding.Unicode.GetString(buffer, typeNameOffset, sourceRefDisplayNameOffset - typeNameOffset - 2);
						if (CoreRT.StartsWithOrdinal(sourceName, "Microsoft Excel", 0))
						{
							var cltboardDS = Encoding.Unicode.GetString(buffer, sourceRefDisplayNameOffset, buffer.Length - sourceRefDisplayNameOffset - 2);
							if (UIHelper.ParseRangeReference(worksheet, 0, 0, cltboardDS, false, false, out _, out _))
							{
								return true;
							}
						}
					}
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Pasting needs an unprotected sheet. An internal cut or copy is enough when the
		/// compatible clipboard feature is off. Otherwise, one of the listed clipboard formats or a
		/// parsable range descriptor must be on the clipboard.
		/// </summary>
		public static bool CanExecute(IWorksheet worksheet)
		{
			Worksheet worksheetImpl = (Worksheet)worksheet;
			if (worksheetImpl.ProtectionMode == ProtectionMode.None)
			{
				if (worksheetImpl._workbookSet.CutCopyMode != CutCopyMode.None)
				{
					if (!worksheetImpl._workbook.CompatibleFeatures.Clipboard)
					{
						return true;
					}
				}

				if (Clipboard.IsAvailable("Excel 2007 Internal Shape") ||
					Clipboard.IsAvailable(13) ||
					Clipboard.IsAvailable(14) ||
					Clipboard.IsAvailable(17))
				{
					return true;
				}

				return IsAvailable12ClipboardFormat(worksheetImpl, "Link Source Descriptor");
			}
			return false;
		}

		/// <summary>
		/// Pastes non-range clipboard content at an anchor in this order: a shape package or form
		/// controls, then text parsed into cells, then an image. Success is reported through
		/// commandResult.
		/// </summary>
		internal static void PasteObjects(Worksheet worksheet, AnchorPoint anchorPoint, bool notifyUI, bool saveUndoState, bool pasteSkipHidden,
			IClipboardPasteShapeCommand pasteCommand, ref CommandResult commandResult, bool isUIAction,
			Dictionary<uint, Shape.StateData> backupShapeDatas, bool redo = false,
			byte[] clipboardBuffer = null, ClipboardFromType? type = null, Stream imageStream = null, string contentType = null,
			bool acceptEqualAsFormulaOnly = false, WorksheetReference[] copyingRanges = null, string targetContainerName = null)
		{
			byte[] buffer = null;
			// A null type defaults to the shape package, and a stored buffer takes priority over
			// reading the clipboard again.
			ClipboardFromType fromType = type ?? ClipboardFromType.Excel2007InternalShape;
			bool isShapeFormat = true;
			switch (fromType)
			{
			case ClipboardFromType.Excel2007InternalShape:
				buffer = clipboardBuffer ?? Clipboard.GetData("Excel 2007 Internal Shape");
				break;
			case ClipboardFromType.OfficeDrawingShapeFormat:
				buffer = clipboardBuffer ?? Clipboard.GetData("Office Drawing Shape Format");
				break;
			default:
				isShapeFormat = false;
				break;
			}
			if (buffer is not null)
			{
				// A UI paste of shapes into a sheet that does not allow drawing objects fails
				// before anything is created.
				if (isUIAction && !worksheet.Allows(WorksheetLocks.DrawingObjects))
				{
					commandResult.Success = false;
					return;
				}

				if (fromType == ClipboardFromType.OfficeDrawingShapeFormat)
					PasteFormControl(worksheet, anchorPoint, buffer, pasteCommand, notifyUI);
				else
					commandResult.Success = PasteShape(worksheet, anchorPoint,
						string.IsNullOrEmpty(targetContainerName) ? null : (GraphicFrame)worksheet.Drawing.FindDrawingObject(targetContainerName),
						buffer, pasteCommand, notifyUI, backupShapeDatas, redo);
				commandResult.CommandAction = CommandActions.None;
				return;
			}
			// Text is read for the Text type, and also when no type was given and no shape package
			// was found. On redo the stored buffer is used instead of the clipboard.
			if (!isShapeFormat || type == null)
			{
				buffer = redo ? clipboardBuffer : Clipboard.GetData(13u);
			}
			if (buffer is not null)
			{
				int row = anchorPoint.Row;
				int column = anchorPoint.Column;
				// Same even-length trim as the comment paste, so only whole UTF-16 code units are
				// decoded.
				string txt = Encoding.Unicode.GetString(buffer, 0, buffer.Length - 1 & ~1);
				Worksheet sourceWorksheet = ClipboardPasteCommand.PasteGetBiff8ClipboardWorksheet(worksheet,
					row, column, pasteSkipHidden, txt, out int rowCount, out int columnCount, acceptEqualAsFormulaOnly);
				// The parsed sheet is pasted only when it has at least one row and one column. The
				// undo state is saved first so that a failed paste can be rolled back.
				if (sourceWorksheet != null && rowCount != 0 && columnCount != 0)
				{
					if (saveUndoState)
					{
						pasteCommand.SaveUndoState(rowCount, columnCount);
					}
					RangeActionsCommand.PasteWorksheet(sourceWorksheet, row, column, worksheet, row, column, rowCount, columnCount,
						(ManipulationOptions)0x20000023, pasteSkipHidden, ref commandResult,
						out _, out _, out _, false, null, null, PasteType.All, PasteSpecialOperation.None, copyingRanges);
					if (commandResult.Success)
					{
						if (notifyUI && worksheet._workbookSet._isUIManagerAttached)
						{
							worksheet._workbookSet._uiManager.ResumeDataChanged(false, true, false);
						}
						// The pasted rectangle is returned in _customData, the same way
						// PasteWorksheet reads back the area actually filled.
						commandResult._customData = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
					}
					else if (saveUndoState)
					{
						// On failure, the saved state is restored by undoing the partial paste.
						pasteCommand.ResetUndoState(true);
					}
					return;
				}
			}
			else if (!isUIAction || worksheet.Allows(WorksheetLocks.DrawingObjects))
			{
				// The image is read from the clipboard only on the first run. A redo passes in the
				// stream captured earlier, and with no stream the paste fails.
				if (!redo && imageStream == null)
				{
					imageStream = Clipboard.GetImageStream(worksheet, out contentType);
				}
				if (PasteImage(worksheet, anchorPoint, imageStream, contentType, notifyUI, pasteCommand))
				{
					return;
				}
			}
			// Reached when text parsing produced no cells, when the sheet blocks drawing objects
			// for a UI paste, or when no image could be placed.
			commandResult.Success = false;
		}

		/// <summary>
		/// Measures the image through the UI manager and, when both sides are positive, adds a
		/// Picture at the anchor. Its transform gets the anchor's distance from the sheet origin
		/// and the measured size.
		/// </summary>
		internal static bool PasteImage(Worksheet worksheet, AnchorPoint anchorPoint, Stream imageStream, string contentType, bool notifyUI, IClipboardPasteShapeCommand pasteCommand)
		{
			if (imageStream is not null)
			{
				worksheet._workbookSet._uiManager.ResolveImageData(
					new GrapeCity.Drawing.ImageBrush(imageStream, contentType), out int width, out int height);
				if (width > 0 && height > 0)
				{
					// The end anchor carries the measured height and width as offsets from row 0
					// and column 0.
					var picture = new Picture(imageStream, contentType)
					{
						_startAnchorPoint = anchorPoint,
						_endAnchorPoint = new AnchorPoint(0, height, 0, width),
					};
					worksheet.Drawing.GetDistance(
						ref AnchorPoint.Origin, ref anchorPoint,
						out double childXPos, out double childYPos, 1d, 1d);
					ref var transform = ref picture.ShapeProperties._transform2D;
					transform._childOffset = new GrapeCity.Drawing.Point(childXPos, childYPos);
					transform._extents = new GrapeCity.Drawing.Point(width, height);
					worksheet.Drawing.Add(picture, -1, true, true);
					if (pasteCommand != null)
					{
						pasteCommand.PastedShapeNames = new[] { picture.Name };
					}
					if (notifyUI)
						picture.NotifyUI(worksheet._workbookSet._isUIManagerAttached, true, true);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads a shape package into a temporary drawing and moves its objects onto the sheet or
		/// into a target chart. Pictures that stand in for source objects are swapped for clones of
		/// those objects first. Returns true when shapes were created or pasted into the chart.
		/// </summary>
		internal static bool PasteShape(Worksheet worksheet, AnchorPoint pasteOrigin,
			GraphicFrame targetContainer, byte[] buffer, IClipboardPasteShapeCommand pasteCommand, bool notifyUI,
			Dictionary<uint, Shape.StateData> shapeDatas, bool redo = false)
		{
			const ShapeType SHAPE_CHART = ShapeType.Chart;
			bool pasted = false;
			DrawingObject[] copiedShapes = null;
			bool modifyShapeName = true;
			int drawingObjectCount;
			// On redo, when the earlier paste produced chart shapes, the same objects are added
			// back and selected instead of parsing the buffer again.
			if (!redo && pasteCommand != null && pasteCommand.PastedShapes != null && ContainsChartShape(pasteCommand.PastedShapes))
			{
				foreach (DrawingObject obj in pasteCommand.PastedShapes)
				{
					((Shape)obj).Selected = false;
					worksheet.Drawing.Add(obj, -1, true, true);
				}
				worksheet.Drawing.Select(pasteCommand.PastedShapeNames, true, (string)null);
				copiedShapes = pasteCommand.PastedShapes;
				drawingObjectCount = copiedShapes.Length;
			}
			else
			{
				// The package is read into a separate IO workbook with no UI manager attached, so
				// building the temporary drawing raises no UI events.
				MemoryStream memoryStream = new MemoryStream(buffer);
				Workbook iOWorkbook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook, null);
				ExcelPackageReader reader = new ExcelPackageReader(iOWorkbook.WorkbookSet, ExcelPackageFormat.ClipboardInternalShape);
				iOWorkbook.WorkbookSet.RegisterUIManager(null);
				var drawing = reader.FromExcel2007InternalShape(memoryStream, worksheet.Workbook.CompatibleFeatures.ChartEngine);
				if (drawing.IsAvailable())
				{
					drawingObjectCount = drawing._drawingObjects.Length;
					bool isChart = targetContainer is not null && targetContainer.Type == SHAPE_CHART;
					if (!isChart)
					{
						// Outside a chart, each picture whose media name matches an object in the
						// lookup list is replaced by a clone of that object, so the paste
						// recreates the object itself rather than its picture.
						DrawingObject[] drawingObjectFromLookup = worksheet.WorkbookSet.CommandManager.GetLookupDrawingObjects(worksheet.Workbook);
						if (drawingObjectFromLookup != null)
						{
							for (int i = 0; i < drawingObjectCount; i++)
							{
								var obj = drawing._drawingObjects._innerArray[i];
								// Inside a group, the matching child picture is removed, and the
								// clone is inserted at the same child index.
								if (obj is GroupShape group && !isChart)
								{
									for (int j = 0, childCount = group.GetChildCount(); j < childCount; j++)
									{
										int k = j;
										group.GetChildAt(ref k, out var child, out var index);
										if (child.Type == ShapeType.Picture &&
											child.Data is Tuple<string, string, string> imgMedia)
										{
											var imgMediaName = imgMedia.Item3;
											for (int m = 0; m < drawingObjectFromLookup.Length; m++)
											{
												DrawingObject refObj = drawingObjectFromLookup[m];
												if (refObj is GroupShape refGroup &&
													refGroup.FindChild(imgMediaName, out var refObjGrpChild))
												{
													refObj = refObjGrpChild;
												}

												if (refObj._cNvPr._name == imgMediaName && ClipboardCutShapeCommand.CanExportAsPicture(refObj, targetContainer))
												{
													if (child._parent is GroupShape imgParentGroup)
													{
														refObj = refObj.Clone(drawing, false, false);
														refObj.IsLegacy = false;
														imgParentGroup.Remove(child);
														imgParentGroup.AddChild(refObj, index);
														break;
													}
												}
											}
										}
									}
								}
								else if (obj is Shape shape && shape.Type == ShapeType.Picture &&
									shape.Data is Tuple<string, string, string> imgMedia)
								{
									var imgMediaName = imgMedia.Item3;
									for (int n = 0; n < drawingObjectFromLookup.Length; n++)
									{
										DrawingObject refObj = drawingObjectFromLookup[n];
										if (refObj is GroupShape refGroup &&
											refGroup.FindChild(imgMediaName, out var refObjGrpChild))
										{
											refObj = refObjGrpChild;
										}
										if (refObj._cNvPr._name == imgMediaName && ClipboardCutShapeCommand.CanExportAsPicture(refObj, targetContainer))
										{
											var exportedRefObj = refObj.Clone(drawing, false, false) as Shape;
											exportedRefObj.IsLegacy = false;
											if (refObj is Shape refShape)
											{
												// When the source object sat in a group, its anchors
												// and transform are rebuilt from the group's bounds,
												// so it keeps its place once ungrouped. When it sat
												// in a chart, it takes the placement, anchors and
												// transform of the picture it replaces.
												switch (refShape.Parent)
												{
												case GroupShape refParentGroup:
													if (refShape._parent is not GroupShape)
													{
														var originalBounding = refParentGroup.Bounds;
														GroupShape.UpdateChildShapeUngroupedAnchorPoints(drawing, exportedRefObj, refParentGroup, ref originalBounding);
														exportedRefObj.ShapeProperties._transform2D = refShape.ShapeProperties.GetComposeTransform2D(refShape, ref originalBounding);
													}
													break;
												case ChartObject:
													exportedRefObj._anchor = GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize;
													exportedRefObj._placement = shape._placement;
													exportedRefObj._startAnchorPoint = shape._startAnchorPoint;
													exportedRefObj._endAnchorPoint = shape._endAnchorPoint;
													exportedRefObj.ShapeProperties._transform2D = shape.ShapeProperties._transform2D;
													break;
												}
											}
											drawing.Remove(shape, true);
											drawing.Add(exportedRefObj, i, false, true);
											break;
										}
									}
								}
							}
						}
					}
					// Connectors are reattached after any swaps, so they follow the objects that
					// replaced pictures.
					drawing.AttachAndRelocateConnectors(false);
					if (isChart)
					{
						ChartObject chartObject = (ChartObject)targetContainer.GraphicObject;
						DynamicArray<DrawingObject> shapesRefine = ProcessGraphFramesWithinChartSource(drawing._drawingObjects._innerArray, drawingObjectCount);
						int shapeCountInNewSlot = shapesRefine._size;
						// Pasting into a chart accepts at most one chart frame: more than one
						// fails. Exactly one is pasted into the chart, or moved onto the worksheet
						// when that fails on a worksheet.
						if (shapeCountInNewSlot > 1)
						{
							return false;
						}
						if (shapeCountInNewSlot == 1)
						{
							var graphicFrame = shapesRefine._innerArray[0] as GraphicFrame;
							if (chartObject.Paste((ChartObject)graphicFrame.GraphicObject, out copiedShapes))
							{
								pasteCommand.ShapeContainerName = targetContainer.Name;
								targetContainer.NotifyUI(notifyUI, true, true);
								chartObject.AssociatedObject.NotifyUI();
								modifyShapeName = false;
								pasted = true;
							}
							else if (worksheet.Type == _WorksheetType.Worksheet)
							{
								copiedShapes = drawing.MoveTo(worksheet.Drawing, pasteOrigin, notifyUI, shapeDatas);
							}
						}
						else if (PeekAnyChartShapeInDrawing(drawing._drawingObjects._innerArray, drawingObjectCount))
						{
							copiedShapes = drawing.MoveTo(worksheet.Drawing, pasteOrigin, notifyUI, shapeDatas);
						}
						else
						{
							// With no chart among the objects, they become user shapes of the
							// chart. Only form controls are selected if the first pasted shape is
							// one; otherwise only the other shapes are selected.
							var pastedShapes = chartObject.AddUserShapesFromDrawing(drawing);
							if (pastedShapes != null)
							{
								DynamicArray<Shape> pastedShapes2 = new DynamicArray<Shape>(pastedShapes.Length);
								bool flag = pastedShapes[0].Type == ShapeType.FormControl;
								foreach (var shape in pastedShapes)
								{
									switch (shape.Type)
									{
									case ShapeType.FormControl:
										if (flag)
											pastedShapes2.Add(shape);
										break;
									default:
										if (!flag)
											pastedShapes2.Add(shape);
										break;
									}
								}
								worksheet.Drawing.Select(pastedShapes2.ToArray(), true, notifyUI && !targetContainer.Selected);
							}
							copiedShapes = pastedShapes;
							pasteCommand.ShapeContainerName = targetContainer.Name;
							if (targetContainer.Selected)
								targetContainer.NotifyUI(notifyUI, true, true);
							modifyShapeName = false;
						}
					}
					else
					{
						copiedShapes = drawing.MoveTo(worksheet.Drawing, pasteOrigin, notifyUI, shapeDatas);
					}
				}
				else
				{
					drawingObjectCount = 0;
				}
			}
			// Listeners are told about the created shapes. The command keeps the shapes and their
			// names, and the sheet is activated when objects were pasted onto a sheet that is not
			// active.
			if (copiedShapes != null)
			{
				if (worksheet.WorkbookSet._isUIManagerAttached)
				{
					worksheet.WorkbookSet._uiManager.OnShapeChanged(
						worksheet, new ShapeEventArgs(copiedShapes, copiedShapes.Length, ShapeChangeType.Create));
				}
				if (pasteCommand is not null)
				{
					pasteCommand.PastedShapes = copiedShapes;
					if (modifyShapeName)
						pasteCommand.PastedShapeNames = ExtractPastedShapeNames(copiedShapes);
					else
						pasteCommand.PastedShapeNames = copiedShapes.Select(q => ((Shape)q).Name).ToArray();
					// Shapes pasted into a chart keep their names; other shapes go through
					// ExtractPastedShapeNames, which also auto-sizes pictures.
					if (drawingObjectCount > 0 && worksheet != worksheet.Workbook.ActiveSheet)
						((ISheet)worksheet).Activate();
				}
				else if (modifyShapeName)
				{
					ExtractPastedShapeNames(copiedShapes);
				}
				return true;
			}
			return pasted;
		}

		/// <summary>
		/// True if any object is a chart; every element is cast to Shape.
		/// </summary>
		private static bool ContainsChartShape(DrawingObject[] v)
		{
			foreach (var obj in v)
			{
				if (((Shape)obj).Type == ShapeType.Chart)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Collects shape names in order and, as a side effect, runs auto-size detection on each
		/// picture or linked picture.
		/// </summary>
		private static string[] ExtractPastedShapeNames(DrawingObject[] v)
		{
			int n = v.Length;
			string[] names = new string[n];
			for (int i = 0; i < n; i++)
			{
				var shape = (Shape)v[i];
				names[i] = shape.Name;
				switch (shape.Type)
				{
				case ShapeType.Picture:
				case ShapeType.LinkedPicture:
					((Picture)shape).DetectAutoSize();
					break;
				}
			}
			return names;
		}
		/// <summary>
		/// Searches for a chart frame; when it meets a group, it returns the result for that
		/// group's children without looking at later objects.
		/// </summary>
		private static bool PeekAnyChartShapeInDrawing(DrawingObject[] drawingObjectsInNewSlot, int length)
		{
			for (int j = 0; j < length; j++)
			{
				var drawingObject = drawingObjectsInNewSlot[j];
				if (drawingObject is GroupShape group)
				{
					return PeekAnyChartShapeInDrawing(group._childShapes._innerArray, group._childShapes._size);
				}
				if (drawingObject is GraphicFrame graphicFrame
					&& graphicFrame.Type == ShapeType.Chart)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects chart frames from the objects, flattening groups at every depth into a single
		/// list.
		/// </summary>
		private static DynamicArray<DrawingObject> ProcessGraphFramesWithinChartSource(DrawingObject[] drawingObjectsInNewSlot, int length)
		{
			DynamicArray<DrawingObject> shapesRefine = new DynamicArray<DrawingObject>(0);
			for (int j = 0; j < length; j++)
			{
				var drawingObject = drawingObjectsInNewSlot[j];
				if (drawingObject is GroupShape group)
				{
					var v1 = group._childShapes._innerArray;
					var shapesRefine2 = ProcessGraphFramesWithinChartSource(v1, group._childShapes._size);
					if (shapesRefine2._size > 0)
					{
						shapesRefine.AppendArray(shapesRefine2._innerArray);
					}
					continue;
				}
				if (drawingObject is GraphicFrame graphicFrame
					&& graphicFrame.Type == ShapeType.Chart)
				{
					shapesRefine.Add(drawingObject);
				}
			}
			return shapesRefine;
		}

		/// <summary>
		/// Reads form controls from the buffer and places them so that their top-left bounding
		/// corner lands on the paste origin, keeping their relative spacing. For example, controls
		/// at X 50 and 80 are placed 0 and 30 points right of the origin.
		/// </summary>
		internal static void PasteFormControl(Worksheet worksheet, AnchorPoint pasteOrigin,
			byte[] buffer, IClipboardPasteShapeCommand pasteCommand, bool notifyUI)
		{
			List<ControlShape> controlShapeList = Biff8RecordVisitor.ReadControlShapes(buffer, worksheet);
			if (controlShapeList.Count > 0)
			{
				// The smallest stored X and Y across all controls form the group's top-left
				// corner.
				var minY = double.MaxValue;
				var minX = double.MaxValue;
				worksheet.LayoutManager.GetDistance(
					ref AnchorPoint.Origin, ref pasteOrigin,
					out double layoutXPos, out double layoutYPos, 1d, 1d);
				// Find top left
				for (int i = 0; i < controlShapeList.Count; i++)
				{
					var controlShape = controlShapeList[i];
					minY = Math.Min(controlShape.DefinedY, minY);
					minX = Math.Min(controlShape.DefinedX, minX);
				}
				var currentReferenceOrigin = worksheet.Drawing.MoveBy(AnchorPoint.Origin, minX, minY, 1d);
				// Adjust location and add items
				for (int i = 0; i < controlShapeList.Count; i++)
				{
					var controlShape = controlShapeList[i];
					var definedWidth = controlShape.DefinedWidth;
					var definedHeight = controlShape.DefinedHeight;
					var definedX = controlShape.DefinedX;
					var definedY = controlShape.DefinedY;
					// Each control is added first, and then its stored size and shifted position
					// are applied, followed by its cell bindings.
					worksheet.Drawing.Add(controlShape, -1, true, true);
					controlShape.Width = definedWidth;
					controlShape.Height = definedHeight;
					// ControlShape bounding SHOULD recorded in unit of point
					controlShape.Left = definedX - minX + layoutXPos + currentReferenceOrigin.ColumnOffset;
					controlShape.Top = definedY - minY + layoutYPos + currentReferenceOrigin.RowOffset;

					// Bind cell
					controlShape.LoadFormulaBindings(true);
				}
				if (worksheet.WorkbookSet._isUIManagerAttached)
				{
					worksheet.WorkbookSet._uiManager.OnShapeChanged(
						worksheet, new ShapeEventArgs(
							controlShapeList.ToArray(), controlShapeList.Count, ShapeChangeType.Create));
				}
				if (pasteCommand != null)
				{
					int shapeCount = controlShapeList.Count;
					string[] shapeNames = new string[shapeCount];
					for (int i = 0; i < shapeCount; i++)
					{
						var shape = controlShapeList[i];
						shapeNames[i] = shape.Name;
					}
					pasteCommand.PastedShapeNames = shapeNames;
					// When the sheet is not active, it is activated and the tab strip is
					// refreshed, and the method returns without selecting the controls.
					if (shapeCount > 0 && worksheet != worksheet.Workbook.ActiveSheet)
					{
						worksheet.Activate(true);
						worksheet.Workbook.NotifyUI(ActionCategory.TabStrip | ActionCategory.ShowActiveSheet);
						return;
					}
				}
				worksheet.Drawing.Select(controlShapeList.ToArray(), true, notifyUI);
			}
		}

		/// <summary>
		/// Loads the copied range from the clipboard into a separate worksheet.
		/// </summary>
		public static Worksheet LoadWorksheetFromClipboard_ReCheck(Worksheet targetWorksheet,
			out int row, out int column, out int rowCount, out int columnCount)
		{
			// Public wrapper that loads the clipboard's copied range into a separate worksheet and
			// returns its start and size.
			return PasteGetClipboardWorksheet(
				targetWorksheet, out row, out column, out rowCount, out columnCount);
		}

		/// <summary>
		/// Loads a copied range from the clipboard into a temporary workbook. It needs a range
		/// descriptor whose source name has the expected prefix and whose display name parses as a
		/// range reference, plus a workbook package. On any failure it returns null with all counts
		/// set to zero.
		/// </summary>
		private static Worksheet PasteGetClipboardWorksheet(Worksheet targetWorksheet,
			out int row, out int column, out int rowCount, out int columnCount)
		{
			var buffer = Clipboard.GetData("Link Source Descriptor");
			if (buffer is not null)
			{
				// Same offset reading as IsAvailable12ClipboardFormat: two Int32 offsets from
				// fixed positions in the buffer bound the source name, and the text after the
				// second offset is the display name.
				int typeNameOffset = BitConverter.ToInt32(buffer, 44);
				int sourceRefDisplayNameOffset = BitConverter.ToInt32(buffer, 48);
				var sourceName = Encoding.Unicode.GetString(buffer, typeNameOffset, sourceRefDisplayNameOffset - typeNameOffset - 2);
				if (CoreRT.StartsWithOrdinal(sourceName, "Microsoft Excel", 0))
				{
					var cltboardDS = Encoding.Unicode.GetString(buffer, sourceRefDisplayNameOffset, buffer.Length - sourceRefDisplayNameOffset - 2);
					if (UIHelper.ParseRangeReference(targetWorksheet, 0, 0, cltboardDS, false, false,
						out var target, out _))
					{
						buffer = Clipboard.GetData("Biff12");
						if (buffer != null)
						{
							WorkbookSet newWb = targetWorksheet._workbookSet._factory.GetWorkbookSet(targetWorksheet._workbookSet.Culture);
							ExcelPackageReader excelReader = new ExcelPackageReader(newWb, ExcelPackageFormat.SpreadsheetDocument);
							ImportContext importContext = new ImportContext(null, null);
							// The sheet dimension is kept while importing, so the loaded range
							// sits at the same row and column as in the copied workbook.
							importContext._keepWorksheetDimension = true;
							MemoryStream sr = new MemoryStream(buffer);
							var openResult = excelReader.Open(sr, importContext, false);
							if (openResult.Reason == Reason.Success)
							{
								// An empty parsed reference falls back to the worksheet's stored
								// dimension. A reference with no bottom-right corner is treated as
								// a single cell.
								if (target.IsEmpty())
									target = (RangeReference)openResult._wsDimension;
								row = target.Row;
								column = target.Column;
								if (target._bottomRight.IsEmpty())
								{
									rowCount = columnCount = 1;
								}
								else
								{
									rowCount = target.RowCount;
									columnCount = target.ColumnCount;
								}
								return openResult.Workbook._worksheets[0];
							}
						}
					}
				}
			}
			row = column = rowCount = columnCount = 0;
			return null;
		}
	}
}
