/*
 * Applies a typed value, formula, array formula or picture to one cell range, or to every range of
 * a saved selection, as an undoable command. The constructors record the target range and the
 * value and formatting options; a row of -1 marks the multi-range form, whose ranges come from a
 * Reference list or the current selection. SaveUndoStateCore copies the affected cells and rows
 * into a scratch worksheet in a separate workbook set, and for a single cell also keeps its value,
 * number format, prefix, wrap and row size. ExecuteCoreInternal writes through SetValueRange,
 * which goes cell by cell past locked cells, unwraps the value for the worksheet and copies the
 * first cell's font. Undo copies everything back from the scratch sheet, and Dispose deletes that
 * sheet.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class CellEditCommand : RangeCommand
	{
		#region Cell Edit
		/// <summary>
		/// Wraps an arbitrary object in the command's CellValue and treats it as a literal, not a
		/// formula. The default setWrapText of false is not null, so by default this form
		/// explicitly turns wrap text off.
		/// </summary>
		public CellEditCommand(IWorksheet worksheet, int row, int column, int row2, int column2, Object value, bool applyNumberFormat, int numFmt, bool? setWrapText = false, string originalTex = null)
			: base((Worksheet)worksheet, row, column, row2, column2)
		{
			this._cellValue.SetValue(value);
			this._numberFormatId = numFmt;
			this._applyNumberFormat = applyNumberFormat;
			this._setWrapText = setWrapText;
			this._originalTex = originalTex;
		}
		/// <summary>
		/// Takes a prepared CellValue. isQuoted makes SetValueRange set the cell's prefix-character
		/// style and, for rich text, drop the first character. activeCellLocation, when not None,
		/// moves the active cell after a single-range edit.
		/// </summary>
		public CellEditCommand(IWorksheet worksheet, int row, int column, int row2, int column2, CellValue cellValue, bool isQuoted, bool applyNumberFormat, int numFmt, bool? setWrapText = false, string originalTex = null, Direction activeCellLocation = Direction.None)
			: base((Worksheet)worksheet, row, column, row2, column2)
		{
			this._isQuoted = isQuoted;
			this._cellValue = cellValue;
			this._numberFormatId = numFmt;
			this._applyNumberFormat = applyNumberFormat;
			this._setWrapText = setWrapText;
			this._originalTex = originalTex;
			this._activeCellLocation = activeCellLocation;
		}

		/// <summary>
		/// Stores the formula without its leading '=', e.g. "=SUM(A1:A3)" becomes "SUM(A1:A3)",
		/// because SetValueRange passes the stored text to the worksheet's formula setters.
		/// </summary>
		public CellEditCommand(IWorksheet worksheet, int row, int column, int row2, int column2, String formula, bool applyNumberFormat, int numFmt, bool arrayFormula, Direction activeCellLocation = Direction.None)
			: base((Worksheet)worksheet, row, column, row2, column2)
		{
			this._cellValue = new CellValue(formula[0] == '=' ? formula.Substring(1) : formula);
			this._numberFormatId = numFmt;
			this._isFormula = true;
			this._applyNumberFormat = applyNumberFormat;
			this._arrayFormulaEntry = arrayFormula;
			this._activeCellLocation = activeCellLocation;
		}
		/// <summary>
		/// The -1 coordinates select the multi-range path in ExecuteCoreInternal, Undo and
		/// SaveUndoStateCore. The length check keeps an empty formula as an empty string.
		/// </summary>
		public CellEditCommand(IWorksheet worksheet, String formula)
			: base((Worksheet)worksheet, -1, -1, -1, -1)
		{
			this._numberFormatId = 0;
			this._isFormula = true;
			this._applyNumberFormat = false;
			this._arrayFormulaEntry = false;
			this._cellValue = new CellValue(formula.Length > 0 && formula[0] == '=' ? formula.Substring(1) : formula);
		}
		/// <summary>
		/// Supplies the ranges explicitly; without them, SaveUndoStateCore falls back to a clone of
		/// the active pane's selection.
		/// </summary>
		public CellEditCommand(IWorksheet worksheet, String formula, Reference[] references)
			: this(worksheet, formula)
		{
			FillInternals(references);
		}
		/// <summary>
		/// Stores the references as the selection to restore, and takes the active cell from the
		/// top-left corner of the last reference. For example, [A1:B2, D4:E5] gives an active cell
		/// of D4.
		/// </summary>
		void FillInternals(Reference[] references)
		{
			var length = references.Length;
			// selections
			this._selectionToUpdate._selectionLength = length;
			this._selectionToUpdate._sqref = references;

			// ActiveRow/Column
			length--;
			this._selectionToUpdate._activeRow = references[length].Row;
			this._selectionToUpdate._activeColumn = references[length].Column;
		}
		/// <summary>
		/// Strips a leading '=' from each entry in place, so the caller's array is modified. A
		/// single formula becomes a plain text CellValue; two or more become an array CellValue.
		/// </summary>
		public CellEditCommand(IWorksheet worksheet, String[] formulas, Reference[] references)
			: base((Worksheet)worksheet, -1, -1, -1, -1)
		{
			this._numberFormatId = 0;
			this._isFormula = true;
			this._applyNumberFormat = false;
			this._arrayFormulaEntry = false;
			FillInternals(references);

			for (int i = 0; i < formulas.Length; i++)
			{
				var f = formulas[i];
				if (f[0] == '=')
				{
					formulas[i] = f.Substring(1);
				}
			}
			this._cellValue = (formulas.Length != 1) ? new CellValue(formulas) : new CellValue(formulas[0]);
		}
		public bool IsFormula
		{
			get { return _isFormula; }
		}

		/// <summary>
		/// Builds the undo/redo description from the top-left cell, written in A1 or R1C1 style to
		/// match the workbook's formula engine. Formula values get their '=' back for display. An
		/// invalid value falls back to the base description.
		/// </summary>
		public override string ToString()
		{
			string s;
			var cellReference = new GrapeCity.CalcEngine.CellReference(Row, Column, CellRelation.RelativeRowColumn);
			if (targetWorksheet.Workbook.FormulaEngine.IsA1Reference)
			{
				s = FormulaEngine.UnparseA1Reference(cellReference, null, null);
			}
			else
			{
				s = FormulaEngine.UnparseR1C1Reference(cellReference, null, null);
			}

			if (_cellValue.IsValid())
			{
				return String.Format(Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Cell.Typing", null), this._isFormula ? "=" + this._cellValue.GetText(null) : this._cellValue.GetText(null), s);
			}
			return base.ToString();
		}
		/// <summary>
		/// Loads the image from a file and targets the view's active cell. Returns null if the
		/// loader returns null.
		/// </summary>
		public static CellEditCommand InsertPicture(IWorksheet worksheet, String filePath)
		{
			var img = LocalImage.FromFile(filePath);
			return InsertPicture(worksheet, img);
		}
		/// <summary>
		/// Same as the file overload, but reads the image from a stream.
		/// </summary>
		public static CellEditCommand InsertPicture(IWorksheet worksheet, Stream imageStream)
		{
			var img = LocalImage.FromStream(imageStream);
			return InsertPicture(worksheet, img);
		}
		private static CellEditCommand InsertPicture(IWorksheet worksheet, LocalImage img)
		{
			if (img != null)
			{
				var ws = (Worksheet)worksheet;
				ws.View.GetActiveCell(out int row, out int column);
				return new CellEditCommand(ws, row, column, img);
			}
			return null;
		}

		/// <summary>
		/// A one-cell range. ExecuteCoreInternal sees the non-null image and only calls SetValue
		/// with it.
		/// </summary>
		private CellEditCommand(Worksheet worksheet, int row, int column, LocalImage img)
			: base(worksheet, row, column, row, column)
		{
			this._image = img;
		}

		public override Command Clone()
		{
			return this;
		}
		/// <summary>
		/// Deletes the scratch worksheet made by SaveUndoStateCore and clears the field, so a
		/// repeated call finds nothing to delete.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed && this._worksheetBackup != null)
			{
				this._worksheetBackup.Delete(true);
				this._worksheetBackup = null;
				base.Dispose(disposing);
			}
		}
		/// <summary>
		/// Null unless the stored value is rich text. Callers use null to mean plain handling.
		/// </summary>
		RichText RichTextValue
		{
			get
			{
				if (this._cellValue._valueType != GrapeCity.CalcEngine.ValueType.RichText)
					return null;
				return this._cellValue._obj as RichText;
			}
		}
		/// <summary>
		/// Sets isWrapped, isActiveCellChanged and rangeItemResized while writing, then uses them
		/// to decide whether to raise the UI state-changed event at the end.
		/// </summary>
		internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
		{
			var worksheet = targetWorksheet;
			if (_image != null)
			{
				commandResult.Success = worksheet.SetValue(Row, Column, _image);
				return;
			}
			var wb = worksheet.Workbook;

			int row = this.Row;

			// Formulas never carry rich text, even if the stored value type would say otherwise.
			RichText richText = _isFormula ? null : this.RichTextValue;

			bool isWrapped = false;
			bool isActiveCellChanged = false;
			bool rangeItemResized = false;

			// Multi-range mode: every reference in the saved selection is written.
			if (row == -1)
			{
				// select.range
				var sq = _selectionToUpdate._sqref;
				int ns = sq.Length;
				var isLockedRanges = new bool[ns];
				// The first pass checks every range before anything is written. An array formula
				// touching any locked cell therefore fails with no range partly changed.
				if (worksheet._protection._enabled)
				{
					for (int i = 0; i < ns; i++)
					{
						row = sq[i].Row;
						var column = sq[i].Column;
						var row2 = sq[i].Row2;
						var column2 = sq[i].Column2;

						worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

						var isLockedRange = worksheet.ContainsLockedCell(row, column, row2, column2);
						if (isLockedRange && _isFormula && _arrayFormulaEntry)
						{
							commandResult = CommandResult.Fail(
								Localization.Localizer.Exceptions.GetLocalizedText("ArrayFormula.SetArrayFormula.HasLockedCell", null));
							return;
						}
						isLockedRanges[i] = isLockedRange;
					}
				}

				// The second pass sends ranges with locked cells through the per-cell protected
				// writer. Other ranges are written whole, and their flags are ORed into the
				// running totals.
				for (int i = 0; i < ns; i++)
				{
					row = sq[i].Row;
					var column = sq[i].Column;
					var row2 = sq[i].Row2;
					var column2 = sq[i].Column2;

					worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

					if (isLockedRanges[i])
					{
						SetValueRangeProtected(worksheet, this._cellValue, richText, row, column, row2, column2, ref isWrapped, ref isActiveCellChanged, ref rangeItemResized);
					}
					else
					{
						SetValueRange(worksheet, this._cellValue, richText, row, column, row2, column2, out var isWrappedCurrent, out var isActiveCellChangedCurrent, out var rangeItemResizedCurrent);
						isWrapped = isWrapped || isWrappedCurrent;
						isActiveCellChanged = isActiveCellChanged || isActiveCellChangedCurrent;
						rangeItemResized = rangeItemResized || rangeItemResizedCurrent;
					}
				}

				// When the compatibility AutoRowHeight feature is off, rows are auto-fitted once
				// over the Union of all refined ranges. _autoFitted tells Undo to copy the saved
				// rows back.
				if (!wb.CompatibleFeatures.AutoRowHeight)
				{
					Reference reference = sq[0];
					worksheet.RefineAccessibleRangeReference(ref reference);
					for (int i = 1; i < sq.Length; i++)
					{
						Reference reference1 = sq[i];
						worksheet.RefineAccessibleRangeReference(ref reference1);
						reference.Union(ref reference1);
					}
					this._autoFitted = worksheet.AutoFitRow(reference.Row, reference.Column, reference.Row2, reference.Column2, false, false);
				}
				if (worksheet._workbookSet._isUIManagerAttached)
				{
					worksheet._workbookSet._uiManager.ResumeDataChanged(false, true, true);
				}
				// Success reselects the stored selection and active cell, so the view matches what
				// was edited.
				commandResult = new CommandResult(true, CommandActions.SelectScroll, worksheet, _selectionToUpdate.ExtractSelections(), new CellReference(_selectionToUpdate._activeRow, _selectionToUpdate._activeColumn));
			}
			else
			{
				// Single-range mode. The range is first narrowed to the accessible part of the
				// sheet.
				var column = this.Column;
				var row2 = this.Row2;
				var column2 = this.Column2;

				worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

				// Any exception in this block turns into a failed result carrying the message in
				// _customData. The early return also skips the state-changed event below.
				try
				{
					if (worksheet._protection._enabled && worksheet.ContainsLockedCell(row, column, row2, column2))
					{
						if (_isFormula && _arrayFormulaEntry)
						{
							commandResult = CommandResult.Fail(
								Localization.Localizer.Exceptions.GetLocalizedText("ArrayFormula.SetArrayFormula.HasLockedCell", null));
							return;
						}
						SetValueRangeProtected(worksheet, this._cellValue, richText, row, column, row2, column2, ref isWrapped, ref isActiveCellChanged, ref rangeItemResized);
					}
					else
					{
						SetValueRange(worksheet, this._cellValue, richText, row, column, row2, column2, out isWrapped, out isActiveCellChanged, out rangeItemResized);
					}
					if (worksheet._workbookSet._calcEngine.TriggerVolatileCells())
					{
						commandResult.TriggerVolatileCells = true;
					}
					if (!wb.CompatibleFeatures.AutoRowHeight)
					{
						this._autoFitted = worksheet.AutoFitRow(row, column, row2, column2, false, false);
					}
					if (worksheet._workbookSet._isUIManagerAttached)
					{
						worksheet._workbookSet._uiManager.ResumeDataChanged(false, true, true);
					}

					// set selections
					if (redo)
					{
						commandResult = new CommandResult(true, CommandActions.SelectScroll, worksheet, _selectionToUpdate.ExtractSelections(), new CellReference(_selectionToUpdate._activeRow, _selectionToUpdate._activeColumn));
					}
					else if (isActiveCellChanged = this._activeCellLocation != Direction.None)
					{
						commandResult.CommandAction = CommandActions.SelectScroll;
						var sel = worksheet.Selection;
						// MoveDownAndNextCell를 실행할 경우 선택된 셀의 좌표를 가져온다.
						row = sel.Row;
						column = sel.Column;
						row2 = sel.Row2;
						column2 = sel.Column2;

						Command m_removeSelectionCommand;
						// A one-cell selection always moves down, whatever direction was
						// requested.
						if (sel.RowCount == 1 && sel.ColumnCount == 1)
						{
							// 현재 셀을 입력받았을 경우 move down
							worksheet.View.MoveOneCell(Direction.Down, out m_removeSelectionCommand, true, true, IsUIAction);
						}
						else
						{
							Reference[] mergedRanges = EmptyArray<Reference>.Instance;
							// Counts as a merged cell only if the selection is exactly one merged
							// area of the same height and width.
							var isSelectedCellInMerged = worksheet._layoutManager.FindMergedCell(row, column, row2, column2, ref mergedRanges) && mergedRanges.Length == 1 && mergedRanges[0].RowCount == row2 - row + 1 && mergedRanges[0].ColumnCount == column2 - column + 1;
							if (isSelectedCellInMerged)
							{
								// 병합된 셀을 선택된 경우 MoveOneCell
								worksheet.View.MoveOneCell(this._activeCellLocation, out m_removeSelectionCommand, true, true, IsUIAction);
							}
							else
							{
								// Left, Right and Up map to 3, 4 and 2; any other direction maps
								// to 1, the codes MoveActiveCell takes.
								var moveActiveCellDirection = this._activeCellLocation switch
								{
									Direction.Left => 3,
									Direction.Right => 4,
									Direction.Up => 2,
									_ => 1
								};
								// 병합되지 않는 셀이 선택된 경우 MoveActiveCell
								worksheet.View.MoveActiveCell(moveActiveCellDirection, false, false, true, false);
							}
						}
					}
					else
					{
						// No move requested: the view scrolls and the saved selection stays as it
						// is.
						commandResult.CommandAction = CommandActions.Scroll;
						commandResult.SetSelection(worksheet, _selectionToUpdate.ExtractSelections());
					}
				}
				catch (Exception ex)
				{
					commandResult = CommandResult.Failed;
					commandResult._customData = ex.Message;
					return;
				}
			}

			WorkbookSet ws = wb._workbookSet;
			// All operands are bools, so the mixed | and || only change evaluation, not the
			// result. The event fires if any flag is set or a number format was applied.
			if ((isActiveCellChanged | isWrapped || richText != null) | rangeItemResized || this._applyNumberFormat)
			{
				if (ws._isUIManagerAttached)
				{
					UIManager uiMan = ws._uiManager;
					if (uiMan.ShouldFireStateChanged())
					{
						CellStateEventArgs args = new CellStateEventArgs();
						args.ActiveCellChanged = isActiveCellChanged;
						if (isWrapped)
							args.Alignment = AlignmentAttributes.WrapText;
						// Set both when the formula changed number formats and when an automatic
						// number format was applied.
						if (rangeItemResized || this._applyNumberFormat)
							args.NumberFormat = true;
						// Rich text may change any font property, so all of them are reported.
						if (richText != null)
							args.Font = FontAttributes.Bold | FontAttributes.Italic | FontAttributes.Underline | FontAttributes.Color | FontAttributes.Size | FontAttributes.Name;
						uiMan.OnStateChanged(args);
					}
				}
			}
		}

		/// <summary>
		/// Visits each cell of the range in column-major order and checks lock state cell by cell.
		/// The Normal style's Locked value is the default for unstyled cells. Locked cells are
		/// skipped without error; unlocked cells are written one at a time. The ref flags are only
		/// ORed, never reset, so the caller's totals keep earlier ranges.
		/// </summary>
		void SetValueRangeProtected(
			Worksheet worksheet,
			CellValue cellValue,
			RichText richText,
			int firstRow,
			int firstColumn,
			int lastRow,
			int lastColumn,
			ref bool isWrapped,
			ref bool isActiveCellChanged,
			ref bool rangeResized)
		{
			var wb = worksheet.Workbook;
			var styles = wb._styles;

			var defaultLocked = styles.GetNormalStyleRef()._protection.Locked;
			for (var column = firstColumn; column <= lastColumn; column++)
			{
				for (var row = firstRow; row <= lastRow; row++)
				{
					var containsLockedCell = worksheet._styleStorage.ContainsLockedCell(row, column, row, column, defaultLocked);
					if (!containsLockedCell)
					{
						SetValueRange(worksheet, cellValue, richText, row, column, row, column, out var resultWrapText, out var resultIsActiveCellChanged, out var itemResized);
						isWrapped = isWrapped || resultWrapText;
						isActiveCellChanged = isActiveCellChanged || resultIsActiveCellChanged;
						rangeResized = rangeResized || itemResized;
					}
				}
			}
		}
		/// <summary>
		/// Order matters: the automatic number format is stored before the value, so the value is
		/// written into an already formatted range.
		/// </summary>
		void SetValueRange(
			Worksheet worksheet,
			CellValue cellValue,
			RichText richText,
			int firstRow,
			int firstColumn,
			int lastRow,
			int lastColumn,
			out bool resultWrapText,
			out bool resultIsActiveCellChanged,
			out bool itemResized)
		{
			resultWrapText = false;
			resultIsActiveCellChanged = false;
			itemResized = false;
			var wb = worksheet.Workbook;

			// Apply Auto Number Format
			if (this._applyNumberFormat)
			{
				var worksheetStyle = worksheet._styleStorage;
				worksheetStyle.SetAutoNumberFormat(firstRow, firstColumn, lastRow, lastColumn, this._numberFormatId);
			}

			// set cell
			if (_isFormula)
			{
				// Array formulas return right away, so none of the result flags are set for them.
				if (this._arrayFormulaEntry)
				{
					worksheet.SetFormulaArray(firstRow, firstColumn, lastRow, lastColumn, this._cellValue._text);
					return;
				}

				var actionResult = worksheet.SetFormulaInternal(
					firstRow, firstColumn, lastRow, lastColumn, this._cellValue._text,
					wb._featuresData.AutoFormatting, true, true);
				// NumberFormats in the result category means the formula changed number formats,
				// which is reported as a resize. The hyperlink style below is applied only when
				// that did not happen.
				if (actionResult.Success)
				{
					itemResized = (actionResult.Category & ActionCategory.NumberFormats) != 0;

					// AutoHyperlink으로 처리해야 하는 식인지 판단해 Hyperlink Style을 지정한다.
					var expression = worksheet.GetExpression(firstRow, firstColumn);
					// The Hyperlink style is applied only if the sheet allows inserting
					// hyperlinks, the compatibility AutoCreateHyperlink flag is off, and the
					// top-left expression contains a hyperlink.
					if (expression != null && (actionResult.Category & ActionCategory.NumberFormats) == 0
						&& !worksheet._workbook.CompatibleFeatures.AutoCreateHyperlink && worksheet.Allows(WorksheetLocks.InsertHyperlinks) && expression.ContainsHyperlink())
					{
						UIHelper.SetNamedStyle(worksheet, firstRow, firstColumn, lastRow, lastColumn, BuiltInStyle.Hyperlink, true);
					}

					worksheet.UpdateFilter(firstRow, firstColumn, lastRow, lastColumn);
				}
				return;
			}

			if (richText != null)
			{
				// For quoted text, the first run's font goes to the cell when that run starts at
				// 0. Then a clone, not the original RichText, loses its first character and
				// becomes the value.
				if (this._isQuoted)
				{
					if (richText._runs._size > 0
						&& richText._runs._innerArray[0]._start == 0)
					{
						worksheet.Cells[firstRow, firstColumn].Font.ApplyFont(richText._runs._innerArray[0]._font);
					}
					richText = richText.Clone();
					richText.Overwrite(0, 1, "");
					cellValue.Object = richText;
				}
				else if (richText.IsUnifiedFormat())
				{
					worksheet.Cells[firstRow, firstColumn].Font.ApplyFont(richText._runs._innerArray[0]._font);
					cellValue.SetValue(richText.Text);
				}
			}

			// True whenever a wrap value was given, even false, so wrap is then set explicitly
			// either way.
			resultWrapText = this._setWrapText.HasValue;
			SetCellInternal(firstRow, firstColumn, lastRow, lastColumn, cellValue, this._originalTex);

			// Bold, Italic을 복원한다.
			if (richText != null || cellValue._valueType == GrapeCity.CalcEngine.ValueType.Text)
			{
				SetOriginalFont(worksheet, firstRow, firstColumn, lastRow, lastColumn);
			}

			Range range = (Range)worksheet.Cells[firstRow, firstColumn, lastRow, lastColumn];
			if (resultWrapText)
				range.CellStyle.SetWrapText(this._setWrapText.Value, ActionCategory.Data);
			// The prefix-character style follows _isQuoted on every write, so an unquoted edit
			// clears a prefix left by earlier input.
			if (this._isQuoted)
			{
				range.CellStyle.SetPrefixCharacter(false);
			}
			else
			{
				range.CellStyle.ClearPrefixCharacter(false);
			}
		}
		/// <summary>
		/// Copies the top-left cell's font to the other cells of the range; a single cell or an
		/// empty font does nothing. For A1:C3 the two ApplyRange calls cover A2:A3 and B1:C3, the
		/// eight other cells, with no overlap.
		/// </summary>
		void SetOriginalFont(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (firstRow == lastRow && firstColumn == lastColumn) return;

			var sf = worksheet.GetStyleFormat(firstRow, firstColumn);
			if (!sf.Font.IsEmpty())
			{
				var fm = new API.FontImpl.FontModifier(worksheet._styleStorage);
				fm._fontData = sf.Font;
				if (firstRow == lastRow)
				{
					fm.ApplyRange(firstRow, firstColumn + 1, firstRow, lastColumn);
				}
				else if (firstColumn == lastColumn)
				{
					fm.ApplyRange(firstRow + 1, firstColumn, lastRow, firstColumn);
				}
				else
				{
					// No intersection if firstRow < lastRow && firstColumn < lastColumn
					fm.ApplyRange(firstRow + 1, firstColumn, lastRow, firstColumn);
					fm.ApplyRange(firstRow, firstColumn + 1, lastRow, lastColumn);
				}
			}

		}

		/// <summary>
		/// If any column in the range is bound to data, each column is written on its own, and
		/// bound columns get a value converted to the column's type. Otherwise the CellValue is
		/// unwrapped to its CLR value by type, with Empty and Unassigned both writing null.
		/// </summary>
		void SetCellInternal(int firstRow, int firstColumn, int lastRow, int lastColumn, CellValue cellValue, string originalTex, bool ignoreCompatibility = true, bool includeHyperText = true)
		{
			var worksheet = targetWorksheet;
			var dm = worksheet.IsBindingData() ? worksheet.DataManager : null;
			bool isBindingColumn = false;
			if (dm != null)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					if (dm.IsColumnBound(column))
					{
						isBindingColumn = true;
						break;
					}
				}
			}
			if (isBindingColumn)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					var tar = (object)cellValue;
					if (dm.IsColumnBound(column))
					{
						var cType = dm.GetDataColumnType(column);
						tar = TryCorrectValueByColumnType(worksheet, cellValue, cType, this._originalTex, this._numberFormatId);
					}
					worksheet.SetValue(firstRow, column, firstRow, column, tar, ignoreCompatibility, true, false);
				}
			}
			else
			{
				switch (cellValue._valueType)
				{
					case GrapeCity.CalcEngine.ValueType.Empty:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, null, ignoreCompatibility, includeHyperText, false);
						break;
					case GrapeCity.CalcEngine.ValueType.Number:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._number, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.Logical:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._boolean, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.Error:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._error, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.Text:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._text, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.Date:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._date, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.TimeSpan:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._timeSpan, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.RichText:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue._obj, ignoreCompatibility, true, includeHyperText);
						break;
					case GrapeCity.CalcEngine.ValueType.Unassigned:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, null, ignoreCompatibility, true, includeHyperText);
						break;
					default:
						worksheet.SetValue(firstRow, firstColumn, lastRow, lastColumn, cellValue, ignoreCompatibility, true, includeHyperText);
						break;
				}
			}

			worksheet.UpdateFilter(firstRow, firstColumn, lastRow, lastColumn);
		}
		/// <summary>
		/// Converts a number to DateTime or TimeSpan only when the column has that type and the
		/// built-in format numFmtId contains date or time parts. The date conversion uses the
		/// sheet's 1904 and Lotus settings. For example, a number typed with a format that has no
		/// date part into a DateTime column stays a boxed number. String columns prefer the
		/// originally typed text over the value's text.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object TryCorrectValueByColumnType(Worksheet worksheet, CellValue value, System.Type columnType, string originalTex, int numFmtId)
		{
			var wb = worksheet._workbook;
			if (columnType == typeof(System.DateTime))
			{
				if (value.Type2 == GrapeCity.CalcEngine.ValueType.Number)
				{
					IFormatter fmt = BuiltInNumberFormats.GetBuiltInNumberFormat(numFmtId, null).GetFormatter(wb, wb._workbookSet.Culture);
					if (fmt.ContainsDateFormat() || fmt.ContainsDateTimeFormat())
					{
						var date = CalcHelper.ToDate(value._number, worksheet.Date1904, worksheet.LotusCompatible);
						return date;
					}
				}
			}
			else if (columnType == typeof(System.TimeSpan))
			{
				if (value.Type2 == GrapeCity.CalcEngine.ValueType.Number)
				{
					IFormatter fmt = BuiltInNumberFormats.GetBuiltInNumberFormat(numFmtId, null).GetFormatter(wb, wb._workbookSet.Culture);
					if (fmt.ContainsTimeFormat())
					{
						var timeSpan = CalcHelper.ToTimeSpan(value._number);
						return timeSpan;
					}
				}
			}
			else if (columnType == typeof(string))
			{
				if (originalTex != null)
					return originalTex;
				return value.GetText(null);
			}
			return value.Box();
		}
		/// <summary>
		/// Undo relies on the scratch worksheet from SaveUndoStateCore. Formatting is copied back
		/// only if SaveUndoStateCore marked fonts as changed.
		/// </summary>
		public override CommandResult Undo(bool fireEvent)
		{
			var ws = targetWorksheet;
			var row = this.Row;
			var column = this.Column;
			var row2 = this.Row2;
			var column2 = this.Column2;

			var so = ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.NumberFormats;
			if (this._formattingChanged)
			{
				so |= ManipulationOptions.Formatting;
			}

			CommandResult res;
			if (row == -1)
			{
				// For each saved range, rows are restored first when an auto-fit ran, so row
				// heights return before the cells are copied back.
				foreach (var sq in _selectionToUpdate._sqref)
				{
					var rs = sq.Row;
					var cs = sq.Column;
					var l1 = sq.Row2 - rs + 1;
					var l2 = sq.Column2 - cs + 1;

					if (this._autoFitted)
					{
						CopyRows(_worksheetBackup, rs, sq.RowCount, ws, false);
					}
					_worksheetBackup.Copy(rs, cs, rs, cs, l1, l2, so, ws);
				}
			}
			else
			{
				// A single cell also gets back its saved value, prefix, number format and wrap.
				// The range copy below still runs afterwards.
				if (row == row2 && column == column2)
				{
					UndoBackupValue(ws, row, column, _backupValue, _isBackupFormula);

					// Zero means the row had a custom height when saved, so its size is left to
					// the row copy.
					if (this._backupAutoSize > 0)
					{
						var axis = ws._layoutManager._rowAxis;
						axis.SetAutoSize(row, this._backupAutoSize);
					}

					Range cell = (Range)ws.Cells[row, column];
					if (this._backupPrefixCharacter)
					{
						cell.CellStyle.SetPrefixCharacter(false);
					}
					else
					{
						cell.CellStyle.ClearPrefixCharacter(false);
					}
					cell.ApplyNumberFormat(this._backupNumberFormat);
					if (this._backupWrapText.HasValue)
					{
						cell.WrapText = this._backupWrapText.Value;
					}

					if (ws._workbookSet._isUIManagerAttached)
					{
						ws._workbookSet._uiManager.ResumeDataChanged(false, true, false);
					}
				}
				var length1 = row2 - row + 1;
				var length2 = column2 - column + 1;

				if (this._autoFitted)
				{
					CopyRows(_worksheetBackup, row, length1, ws, false);
				}

				this._worksheetBackup.CopyInternal(row, column, row, column, length1, length2, so, ws, true, GrapeCity.Spreadsheet.Worksheet.CopyType.Cell, PasteType.All);
			}
			// The modern control with drawing objects is repainted after auto-fit, since changed
			// row heights move objects on the sheet.
			if (this._autoFitted && ws.Workbook.CompatibleFeatures.IsModernControl && ws.IsDrawingObjectAvailable())
			{
				ws.WorkbookSet.UIManager.Invalidate(targetWorksheet, null);
			}

			res = new CommandResult(true, CommandActions.SelectScroll, ws, _selectionToUpdate.ExtractSelections(), new CellReference(_selectionToUpdate._activeRow, _selectionToUpdate._activeColumn));

			var calcEngine = ws._workbookSet._calcEngine;
			if (calcEngine.TriggerVolatileCells())
			{
				res.TriggerVolatileCells = true;
			}
			return res;
		}

		/// <summary>
		/// A saved formula is parsed again at the cell's own position before it is set, so relative
		/// references resolve as before.
		/// </summary>
		internal static void UndoBackupValue(Worksheet worksheet, int row, int column, object backupValue, bool isBackupFormula)
		{
			if (isBackupFormula)
			{
				var expr = worksheet.ParseFormula((string)backupValue, row, column, false, false);
				worksheet.SetExpressionInternal(row, column, row, column, ref expr, false, false);
			}
			else
			{
				worksheet.SetValue(row, column, backupValue);
			}
		}
		/// <summary>
		/// If GetExpression2 sets its out flag, nothing is backed up: the value is null and not a
		/// formula. If there is no expression, the plain value is kept; otherwise the formula text
		/// is kept.
		/// </summary>
		internal static void GetBackupValue(Worksheet worksheet, int row, int column, out object backupValue, out bool isBackupFormula)
		{
			isBackupFormula = false;
			backupValue = worksheet.GetExpression2(row, column, out bool expr);
			if (expr)
			{
				backupValue = null;
			}
			else
			{
				if (backupValue == null)
				{
					backupValue = worksheet.GetValue(row, column);
				}
				else
				{
					isBackupFormula = true;
					backupValue = worksheet.GetFormula(row, column, false);
				}
			}
		}
		/// <summary>
		/// Copies the rows and cells about to change into a new worksheet. That sheet sits in a
		/// workbook from the factory's workbook set for the same culture, with the same names and
		/// size as the original, so Undo can copy back coordinate for coordinate.
		/// </summary>
		protected internal override void SaveUndoStateCore()
		{
			var worksheet = targetWorksheet;
			// With no explicit references, the active pane's current selection is cloned and used
			// as the ranges to restore.
			if (_selectionToUpdate._selectionLength == 0)
			{
				_selectionToUpdate = worksheet._view._selections[worksheet._view._activePane].Clone();
			}
			int row = this.Row;
			var pw = worksheet._workbookSet._factory.GetWorkbookSet(worksheet._workbookSet.Culture);
			if (row == -1)
			{
				// In multi-range mode, Row2 and Column2 take the active cell instead of -1; Row
				// stays -1 to keep the mode.
				Row2 = _selectionToUpdate._activeRow;
				Column2 = _selectionToUpdate._activeColumn;
				var wb = pw._workbooks.Add(worksheet._workbook.Name);
				var ws = wb._worksheets.Add(worksheet.Name, -1);
				ws.RowCount = worksheet.RowCount;
				ws.ColumnCount = worksheet.ColumnCount;

				// Selected Ranges
				foreach (var sq in _selectionToUpdate._sqref)
				{
					int rs = sq.Row;
					int cs = sq.Column;
					int l1 = sq.Row2 - rs + 1;
					int l2 = sq.Column2 - cs + 1;
					CopyRows(worksheet, rs, sq.RowCount, ws, false);

					worksheet.Copy(rs, cs, rs, cs, l1, l2, ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.NumberFormats, ws);
				}
				this._worksheetBackup = ws;
			}
			else
			{
				var column = this.Column;
				var row2 = this.Row2;
				var column2 = this.Column2;
				var so = ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.NumberFormats;
				var l3 = row2 - row + 1;
				var l4 = column2 - column + 1;
				var richText = this._isFormula ? null : this.RichTextValue;

				var wb = pw._workbooks.Add(worksheet._workbook.Name);
				var ws = wb._worksheets.Add(worksheet.Name, -1);
				ws.RowCount = worksheet.RowCount;
				ws.ColumnCount = worksheet.ColumnCount;
				// For a single cell, value, number format, prefix and row size are saved
				// separately. The row size is 0 when a custom height is set.
				if (row == row2 && column == column2)
				{
					GetBackupValue(worksheet, row, column, out this._backupValue, out this._isBackupFormula);
					this._backupNumberFormat = worksheet.GetNumberFormat(row, column, out this._backupPrefixCharacter);
					var x = worksheet._layoutManager._rowAxis;
					this._backupAutoSize = x.IsCustomSizeSet(row, row) ?? false ? 0 : x.GetSize(row);

					if (this._setWrapText.HasValue)
					{
						this._backupWrapText = worksheet.Cells[row, column].WrapText;
					}
				}
				else
				{
					if (richText != null && richText.IsUnifiedFormat())
					{
						_formattingChanged = true;
					}
					else
					{
						var sf = worksheet.GetStyleFormat(row, column);
						if (!sf.Font.IsEmpty())
							_formattingChanged = true;
					}
					if (this._formattingChanged)
						so |= ManipulationOptions.Formatting;
				}

				CopyRows(worksheet, row, l3, ws, false);
				worksheet.CopyInternal(row, column, row, column, l3, l4, so, ws, false, GrapeCity.Spreadsheet.Worksheet.CopyType.Selection, PasteType.All);

				this._worksheetBackup = ws;
			}
		}
		private const ManipulationOptions o_copyManipulationOptions = ManipulationOptions.Values | ManipulationOptions.Formulas | ManipulationOptions.NumberFormats;
		/// <summary>
		/// The value to write; formula text is kept without its leading '='.
		/// </summary>
		GrapeCity.CalcEngine.CellValue _cellValue;
		int _backupAutoSize;
		bool _backupPrefixCharacter;
		bool _isQuoted;
		NumberFormat _backupNumberFormat;
		int _numberFormatId;
		bool _isFormula = false;
		bool? _backupWrapText;
		/// <summary>
		/// Scratch worksheet holding the pre-edit cells, read by Undo and deleted by Dispose.
		/// </summary>
		Worksheet _worksheetBackup;
		object _backupValue;
		bool _isBackupFormula;
		bool _applyNumberFormat = false;
		/// <summary>
		/// Ranges and active cell to restore; an empty selection is filled from the view in
		/// SaveUndoStateCore.
		/// </summary>
		Selection _selectionToUpdate;
		/// <summary>
		/// Text as typed, preferred over the value's text when writing to a bound string column.
		/// </summary>
		string _originalTex;
		bool? _setWrapText;
		Direction _activeCellLocation;
		bool _arrayFormulaEntry;
		/// <summary>
		/// Set by SaveUndoStateCore when fonts across the range will change, so Undo also restores
		/// formatting.
		/// </summary>
		bool _formattingChanged;
		LocalImage _image;
		/// <summary>
		/// Set when rows were auto-fitted, so Undo copies the saved rows back to restore their
		/// heights.
		/// </summary>
		bool _autoFitted;
		#endregion Cell Edit
	}
}
