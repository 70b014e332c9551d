/*
 * Applies one kind of style change (number format, fill, built-in style, font, wrap, alignment,
 * border or indent) to a set of sheet references, and can restore the earlier look on undo.
 * SaveUndoStateCore runs first: it captures the selection and active cell, fills _references from
 * the selection when none were given, and copies a padded copy of each reference into a backup
 * worksheet along with table states. ExecuteCoreInternal then hands the stored value to
 * ApplyValueToRange, which switches on the FormatOption and then on the value's runtime type. Undo
 * copies the padded regions back from the backup and restores table states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.Localization;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
	/// <summary>
	/// The style part a StyleActionsCommand sets on its ranges.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum FormatOption
	{
		NumberFormat,
		Fill,
		BuiltInStyle,
		Font,
		WrapText,
		Alignment,
		Border,
		Indent
	}

	/// <summary>
	/// Command that carries one format value and one FormatOption; which property it sets depends
	/// on both.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class StyleActionsCommand : Command
	{
		#region Propeties and instance field

		/// <summary>
		/// Stored untyped. Its runtime type picks the sub-case inside an option, e.g. bool for
		/// WrapText, Tuple&lt;string, object&gt; for Border, Fill for Fill.
		/// </summary>
		private object _formatValue;

		/// <summary>
		/// Ranges that are formatted, and the base for the padded regions saved and restored for
		/// undo.
		/// </summary>
		internal Reference[] _references;
		/// <summary>
		/// Selection handed back in every SelectScroll result so undo and redo reselect the same
		/// cells.
		/// </summary>
		internal Reference[] _selections;

		/// <summary>
		/// Active cell; the Bold, Italic and Strikethrough toggles read their current state from
		/// this cell alone.
		/// </summary>
		internal int _activeRow;
		internal int _activeColumn;

		//SP-30214
		private FormatOption _formatOption;
		/// <summary>
		/// Stays null until SaveUndoStateCore sees at least one reference; Undo then only reselects
		/// and changes no cells.
		/// </summary>
		private protected Worksheet _backupWorksheet;
		/// <summary>
		/// The public constructor sets this to Formatting; the protected constructor leaves it at
		/// its default.
		/// </summary>
		internal ManipulationOptions _manipulationOptions;
		/// <summary>
		/// Accumulated over all references by CollectTableStates and reapplied by Undo after the
		/// cells are copied back.
		/// </summary>
		private Dictionary<string, Dictionary<string, object>> _tableStates;

		#endregion

		#region constructor

		/// <summary>
		/// Leaves the value, the option (so NumberFormat, the enum's zero member) and the
		/// manipulation options at their defaults for derived commands.
		/// </summary>
		private protected StyleActionsCommand(IWorksheet sheet) : base(sheet)
		{
		}

		/// <summary>
		/// The parameter is not checked here; a wrong type surfaces at execution, where casts such
		/// as (Fill) or (bool) throw InvalidCastException.
		/// </summary>
		public StyleActionsCommand(object parameter, IWorksheet worksheet, FormatOption formatOption) : base(worksheet)
		{
			_formatValue = parameter;

			_manipulationOptions = ManipulationOptions.Formatting;

			//SP-30214
			_formatOption = formatOption;
		}

		#endregion

		#region method

		public override string ToString()
		{
			return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Style", null);
		}

		internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
		{
			ApplyValueToRange(_formatValue, ref commandResult, redo);
		}

		/// <summary>
		/// Each case rereads worksheet.Range(references) rather than caching it. Value types that
		/// match no branch fall through silently and still count as success.
		/// </summary>
		private void ApplyValueToRange(object value, ref CommandResult commandResult, bool redo)
		{

			Worksheet worksheet = targetWorksheet;
			Reference[] references = this._references;
			// A null range means nothing can be formatted, so the command fails before any change.
			if (worksheet.Range(references) == null)
			{
				commandResult = CommandResult.Failed;
				return;
			}

			//SP-30214
			switch (_formatOption)
			{
				case FormatOption.NumberFormat:
					SetNumberFormat(worksheet.Range(references), value, worksheet);
					break;

				case FormatOption.Fill:
					worksheet.Range(references).Interior.Color = ((Fill)value).BackgroundColor;
					break;

				case FormatOption.BuiltInStyle:
					if (value is BuiltInStyle)
					{
						BuiltInStyle builtInStyle = (BuiltInStyle)value;
						// If ApplyStyle reports failure, Undo(true) puts back the saved cells, and
						// the result is Failed instead of the redo result.
						if (!worksheet.Range(references).ApplyStyle(builtInStyle))
						{
							Undo(true);
							commandResult = CommandResult.Failed;

							return;
						}
					}
					break;

				case FormatOption.Font:
					if (value is UnderlineStyle)
					{
						UnderlineStyle underlineStyle = (UnderlineStyle)value;
						var font = worksheet.Range(references).Font;
						// Toggles: applying the style the range already has clears it. For
						// example, Single on a Single-underlined range gives None; Double on it
						// gives Double.
						font.Underline = underlineStyle == font.Underline ? UnderlineStyle.None : underlineStyle;
					}
					else if (value is FontStyle)
					{
						FontStyle fontStyle = (FontStyle)value;

						switch (fontStyle)
						{
							case FontStyle.Bold:
								// The new value is the inverse of the active cell's state, applied
								// to the whole range. If the active cell is bold, every cell
								// becomes non-bold, even ones that were not bold.
								worksheet.Range(references).Font.Bold = !worksheet.Cells[_activeRow, _activeColumn].Font.Bold;
								break;

							case FontStyle.Italic:
								worksheet.Range(references).Font.Italic = !worksheet.Cells[_activeRow, _activeColumn].Font.Italic;
								break;

							case FontStyle.Strikethrough:
								worksheet.Range(references).Font.Strikethrough = !worksheet.Cells[_activeRow, _activeColumn].Font.Strikethrough;
								break;
						}
					}
					else if (value is string)
					{
						string fontName = value as string;
						worksheet.Range(references).Font.Name = fontName;
					}
					else if (value is double)
					{
						// Only a boxed double matches. A boxed int such as 12 fails the `is
						// double` test and changes nothing.
						double fontSize = (double)value;
						worksheet.Range(references).Font.Size = fontSize;
					}
					else if (value is Color)
					{
						Color fontColor = (Color)value;
						worksheet.Range(references).Font.Color = fontColor;
					}
					break;

				case FormatOption.WrapText:
					// Throws InvalidCastException if the value is not a bool.
					worksheet.Range(references).WrapText = (bool)value;
					break;

				case FormatOption.Alignment:
					if (value is VerticalAlignment)
					{
						VerticalAlignment verticalAlignment = (VerticalAlignment)value;
						worksheet.Range(references).VerticalAlignment = verticalAlignment;
					}
					else if (value is HorizontalAlignment)
					{
						HorizontalAlignment horizontalAlignment = (HorizontalAlignment)value;
						worksheet.Range(references).HorizontalAlignment = horizontalAlignment;
					}
					break;

				case FormatOption.Border:
					// Item2 picks the path: a Border goes to ApplyBorder, and a list of line
					// styles sets edges one by one. Any other Item2 type changes nothing.
					var tuple = (Tuple<string, object>)value;
					switch (tuple.Item2)
					{
						case Border border:
							worksheet.Range(references).Borders.ApplyBorder(border);
							break;

						case List<BorderLineStyle> borders:
							switch (tuple.Item1)
							{
								//SP-23081
								case "all":
									// With key "all", every border is set to Thin and the list's
									// contents are ignored.
									worksheet.Range(references).Borders.LineStyle = BorderLineStyle.Thin;
									break;
								default:
									// The list needs at least eight entries in the order
									// DiagonalDown, DiagonalUp, Top, Right, Bottom, Left,
									// InsideHorizontal, InsideVertical; fewer throws
									// ArgumentOutOfRangeException.
									worksheet.Range(references).Borders[BordersIndex.DiagonalDown].LineStyle = borders[0];
									worksheet.Range(references).Borders[BordersIndex.DiagonalUp].LineStyle = borders[1];
									worksheet.Range(references).Borders[BordersIndex.Top].LineStyle = borders[2];
									worksheet.Range(references).Borders[BordersIndex.Right].LineStyle = borders[3];
									worksheet.Range(references).Borders[BordersIndex.Bottom].LineStyle = borders[4];
									worksheet.Range(references).Borders[BordersIndex.Left].LineStyle = borders[5];
									worksheet.Range(references).Borders[BordersIndex.InsideHorizontal].LineStyle = borders[6];
									worksheet.Range(references).Borders[BordersIndex.InsideVertical].LineStyle = borders[7];
									break;
							}
							break;
					}
					break;

				case FormatOption.Indent:
					if (value is bool)
					{
						bool increaseIndent = (bool)value;
						if (worksheet.Range(references) != null)
						{
							// true raises IndentLevel of the whole range by one; false lowers it
							// by one.
							if (increaseIndent)
							{
								worksheet.Range(references).IndentLevel++;
							}
							else
							{
								worksheet.Range(references).IndentLevel--;
							}
						}
					}
					break;
			}
			// Only redo builds a result here; otherwise commandResult keeps what the caller passed
			// in, unless an earlier branch set Failed.
			if (redo)
			{
				commandResult = new CommandResult(true, CommandActions.SelectScroll, worksheet,
					_selections, new CellReference(_activeRow, _activeColumn));
			}

		}

		/// <summary>
		/// Rebuilds each padded rectangle that SaveUndoStateCore saved and copies rows and cells
		/// back from the backup sheet. It then tells the UI which row span may have changed
		/// visibility.
		/// </summary>
		public override CommandResult Undo(bool fireEvent)
		{
			Worksheet worksheet = (Worksheet)this.Worksheet;
			int referencesCount = this._references.Length;

			Worksheet worksheetBackup = this._backupWorksheet;
			if (worksheetBackup == null)
			{
				return new CommandResult(true, CommandActions.SelectScroll, worksheet,
					this._selections, new CellReference(this._activeRow, this._activeColumn));
			}
			// Matching sizes keep the copy coordinates valid when the sheet has grown or shrunk
			// since the backup.
			worksheetBackup.RowCount = worksheet.RowCount;
			worksheetBackup.ColumnCount = worksheet.ColumnCount;

			int row;
			int column;
			int rowCount;
			int columnCount;

			// Start at the extremes so the first reference sets both bounds. With no references
			// they stay crossed and no visibility notification is sent.
			int newRow = int.MaxValue;
			int newRow2 = int.MinValue;

			for (int i = 0; i < referencesCount; i++)
			{
				Reference reference = this._references[i];
				row = reference.Row;
				column = reference.Column;

				// Row -1 marks a whole-column reference, which covers every row.
				if (row == -1)
				{
					row = 0;
					rowCount = worksheet.RowCount;
				}
				else
				{
					rowCount = reference.RowCount;

					//SP-19925
					int rowFirst = row - 1;
					// This repeats the one-row padding used when saving, but does not pad into a
					// row that holds a pivot table. For row 5, count 3, with no pivots: rowFirst
					// 4, rowLast 8, rowCount 5, so rows 4..8 are restored.
					if (rowFirst < 0)
					{
						rowFirst = 0;
					}
					else if (worksheet.FindPivotTable(rowFirst, reference.Column, true) != null)
					{
						rowFirst = row;
					}
					int rowLast = row + rowCount;
					// Clamped to the last row, matching the save side, which adds no row past the
					// sheet edge.
					if (rowLast > worksheet.RowCount - 1)
					{
						rowLast = worksheet.RowCount - 1;
					}
					else if (worksheet.FindPivotTable(rowLast, reference.Column, true) != null)
					{
						rowLast = row + rowCount - 1;
					}

					row = rowFirst;
					rowCount = rowLast - rowFirst + 1;
				}

				if (column == -1)
				{
					column = 0;
					columnCount = worksheet.ColumnCount;
				}
				else
				{
					columnCount = reference.ColumnCount;

					//SP-19925
					int columnFirst = column - 1;
					// Same padding, clamping and pivot-table check as for rows, applied to
					// columns.
					if (columnFirst < 0)
					{
						columnFirst = 0;
					}
					else if (worksheet.FindPivotTable(reference.Row, columnFirst, true) != null)
					{
						columnFirst = column;
					}
					int columnLast = column + columnCount;
					if (columnLast > worksheet.ColumnCount - 1)
					{
						columnLast = worksheet.ColumnCount - 1;
					}
					else if (worksheet.FindPivotTable(reference.Row, columnLast, true) != null)
					{
						columnLast = column + columnCount - 1;
					}

					column = columnFirst;
					columnCount = columnLast - columnFirst + 1;
				}

				//SP-22969
				AdjustReferenceForMergedRange(worksheet, ref row, ref column, ref rowCount, ref columnCount);

				newRow = Math.Min(newRow, row);
				newRow2 = Math.Max(newRow2, row + rowCount - 1);

				// Row-level data is copied back before the cell formatting.
				CopyRows(worksheetBackup, row, rowCount, worksheet, false);
				worksheetBackup.Copy(row, column, row, column, rowCount, columnCount, this._manipulationOptions, worksheet);
			}

			ApplyTableStates(targetWorksheet, _tableStates);

			if (newRow <= newRow2)
			{
				WorkbookSet workbookSet = worksheet._workbookSet;
				if (workbookSet._isUIManagerAttached)
				{
					// Sent only when a UI manager is attached, covering the rows from the topmost
					// to the bottommost restored row.
					workbookSet._uiManager.OnRowVisibilityChanged(worksheet, newRow, newRow2, false);
				}
			}

			return new CommandResult(true, CommandActions.SelectScroll, worksheet,
				this._selections, new CellReference(this._activeRow, this._activeColumn));
		}

		//SP-22969
		void AdjustReferenceForMergedRange(Worksheet worksheet, ref int row, ref int column, ref int rowCount, ref int columnCount)
		{
			// Grows the rectangle to the union of itself and the merged range that Find reports.
			// For rows 2..4, column 1, and a merge at rows 3..6, columns 0..1, the result is row
			// 2, column 0, rowCount 5, columnCount 2. Only that one reported merge is absorbed.
			int row2 = row + rowCount - 1;
			int column2 = column + columnCount - 1;
			if (worksheet._layoutManager.MergedCells.Find(row, column, row2, column2, out Reference result))
			{
				row = result.Row < row ? result.Row : row;
				column = result.Column < column ? result.Column : column;
				rowCount = (result.Row2 > row2 ? result.Row2 : row2) - row + 1;
				columnCount = (result.Column2 > column2 ? result.Column2 : column2) - column + 1;
			}
		}

		protected internal override void SaveUndoStateCore()
		{
			// Fills selections, references and active cell once, then saves a padded copy of every
			// reference into a fresh backup sheet.
			Worksheet worksheet = (Worksheet)this.Worksheet;

			// Runs only while _selections is unset, so a later call keeps the first selection.
			// _references is taken from the selection only if it was not already set.
			if (_selections == null)
			{
				_selections = worksheet.View.GetSelections(false);
				if (_references == null)
				{
					_references = _selections;
				}
				worksheet.View.GetActiveCell(out _activeRow, out _activeColumn);
			}

			int referencesCount = this._references.Length;
			// No references means no backup sheet, so Undo only reselects.
			if (referencesCount != 0)
			{
				// The backup lives in a separate workbook that has the source's name, and is held
				// in a sheet with the same name.
				Workbook ioWorkbook = worksheet._workbookSet._factory.CreateIOWorkbook(worksheet.Workbook, null);
				ioWorkbook.Name = worksheet.Workbook.Name;

				Worksheet worksheetBackup = ioWorkbook._worksheets.Add(worksheet.Name, -1, WorksheetType.Worksheet);
				worksheetBackup.RowCount = worksheet.RowCount;
				worksheetBackup.ColumnCount = worksheet.ColumnCount;

				{
					int row;
					int column;
					int rowCount;
					int columnCount;

					for (int i = 0; i < referencesCount; i++)
					{

						Reference reference = this._references[i];
						row = reference.Row;
						column = reference.Column;
						// 2016-12-8: bug SP-7489 VerticalAlignment is changed to Top with undo.
						// 2015-9-9: bug SP-2411: style format can not be clear with undo/redo. Should save more cells, this can make sure when the merged cells happens, can still save the whole cells whose style changed.
						// A B C
						// merge A:B
						// format A and C to red
						// undo
						// only A will be red.
						// should save and undo A:C.
						if (row == -1)
						{
							row = 0;
							rowCount = worksheet.RowCount;
						}
						else
						{
							rowCount = reference.RowCount;
							// Pads one row above and one below, dropping a side that is at the
							// sheet edge. For row 0, count 3 on a 100-row sheet, addCount is 1,
							// giving rows 0..3.
							int addCount = 2;
							if (row == 0)
							{
								addCount -= 1;
							}
							if (row + rowCount - 1 == worksheet.RowCount - 1)
							{
								addCount -= 1;
							}
							row = Math.Max(0, row - 1);
							rowCount = Math.Min(worksheet.RowCount, rowCount + addCount);
						}

						if (column == -1)
						{
							column = 0;
							columnCount = worksheet.ColumnCount;
						}
						else
						{
							columnCount = reference.ColumnCount;
							int addCount = 2;
							if (column == 0)
							{
								addCount -= 1;
							}
							if (column + columnCount - 1 == worksheet.ColumnCount - 1)
							{
								addCount -= 1;
							}
							column = Math.Max(0, column - 1);
							columnCount = Math.Min(worksheet.ColumnCount, columnCount + addCount);
						}

						//SP-22969
						AdjustReferenceForMergedRange(worksheet, ref row, ref column, ref rowCount, ref columnCount);

						// Copies cell data from the live sheet into the backup at the same
						// coordinates, using _manipulationOptions.
						worksheet.CopyInternal(row, column, row, column, rowCount, columnCount,
							this._manipulationOptions, worksheetBackup,
							true, GrapeCity.Spreadsheet.Worksheet.CopyType.Normal, PasteType.All);

						//SP-28415
						int row2 = row + rowCount - 1;
						int column2 = column + columnCount - 1;
						// Passed by ref so table states from each reference add to one dictionary.
						CollectTableStates(worksheet, new Reference(row, column, row2, column2), ref _tableStates, false);

						// Row-level data goes to the backup after the cells, matching what Undo
						// copies back.
						this.CopyRows(worksheet, row, rowCount, worksheetBackup, false);
					}
				}
				this._backupWorksheet = worksheetBackup;
			}
		}

		//SP-22969
		private static void SetNumberFormat(IRange range, object argValue, Worksheet sheet)
		{
			// An int is a built-in format id and a PredefinedNumberFormats is resolved with the
			// workbook set's culture. A NumberFormat is applied as given; any other type leaves
			// the range unchanged.
			if (argValue is int)
			{
				int id = (int)argValue;
				range.ApplyNumberFormat(
					BuiltInNumberFormats.GetBuiltInNumberFormat(id, sheet.WorkbookSet.Culture));
			}
			else if (argValue is PredefinedNumberFormats)
			{
				PredefinedNumberFormats format = (PredefinedNumberFormats)argValue;
				range.ApplyNumberFormat(
					BuiltInNumberFormats.GetPredefinedNumberFormat(
						format, sheet.WorkbookSet.Culture, 2));
			}
			else if (argValue is NumberFormat)
			{
				NumberFormat format = (NumberFormat)argValue;
				range.ApplyNumberFormat(format);
			}
		}

		#endregion
	}
}
