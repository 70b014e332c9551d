/*
 * Implements the worksheet side of text-to-columns, auto-fill range detection, paste-link,
 * column-width copying, background pictures and dynamic-array spill lookups. TextToColumns splits
 * one source column into fields and, when changeData is set, writes each field parsed as a date,
 * number, formula or text into a target block. GetTextToColumnsCount runs the same routine without
 * writing. PasteLink fills a block with one cell-reference formula. The spill helpers read formula
 * data straight from column storage and the calculation engine's expression ranges.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.UI;
using SpreadEvaluationContext = GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Represents the Worksheet class.
	/// </summary>
	public partial class Worksheet : WorksheetBase, Charts.IChart
	{
		/// <summary>
		/// Runs in three passes: turn each source cell into one line of text, split each line into
		/// fields, then clear the target block and write the parsed fields. The fields are split by
		/// the chosen delimiters or by fixed positions. When changeData is false, fields are only
		/// counted and nothing is written. The result is a SizeInt whose Width is the output column
		/// count and whose Height is the source row count.
		/// </summary>
		internal ActionResult<object> TextToColumns(Reference srcRange, Worksheet worksheet, int row = -1, int column = -1, TextParsingType dataType = TextParsingType.Delimited, TextQualifier textQualifier = TextQualifier.None, bool consecutiveDelimiter = false, bool tab = false, bool semicolon = false, bool comma = false, bool space = false, bool other = false, char otherChar = '\0', Tuple<int, ColumnDataType>[] fieldInfo = null, char decimalSeparator = '\0', char thousandsSeparator = '\0', bool trailingMinusNumbers = false, bool changeData = true)
		{
			Reference mergedRange;
			// A merged cell covering the source replaces it, so the single-column check below sees
			// the merged extent and not just the given cells.
			if (_layoutManager.FindMergedCell(srcRange.Row, srcRange.Column, srcRange.Row2, srcRange.Column2, out mergedRange))
				srcRange = mergedRange;
			// Only a single column can be split; a source such as B2:C5 fails at once.
			if (srcRange.ColumnCount != 1)
				return ActionResult<object>.Failed;
			// A null target means the parsed fields are written back into this same sheet.
			if (worksheet == null)
				worksheet = this;

			int sourceRowCount = srcRange.RowCount;
			int sourceColumn = srcRange.Column;
			if (row < 0)
				row = srcRange.Row;
			// The output rows must fit in the destination sheet; ten source rows starting five
			// rows above its end fail.
			if (row + sourceRowCount > worksheet._rowCount)
				return ActionResult<object>.Failed;
			if (column < 0)
				column = sourceColumn;

			// Fixed-width parsing ignores every delimiter flag, so delimiterCount stays 0 in that
			// mode and no delimiter array is built.
			bool delimited = dataType == TextParsingType.Delimited;
			int delimiterCount = 0;
			if (delimited)
			{
				if (tab)
					delimiterCount++;
				if (semicolon)
					delimiterCount++;
				if (comma)
					delimiterCount++;
				if (space)
					delimiterCount++;
				if (other)
					delimiterCount++;
			}

			// In delimited mode only the first line of multi-line cell text is used, unless the
			// custom delimiter is itself a newline.
			bool firstLineOnly = delimited;
			bool hasDelimiters = delimiterCount > 0;
			char[] delimiters = null;
			if (hasDelimiters)
			{
				delimiters = new char[delimiterCount];
				int delimiterIndex = 0;
				if (tab)
					delimiters[delimiterIndex++] = '\t';
				if (semicolon)
					delimiters[delimiterIndex++] = ';';
				if (comma)
					delimiters[delimiterIndex++] = ',';
				if (space)
					delimiters[delimiterIndex++] = ' ';
				if (other)
				{
					delimiters[delimiterIndex++] = otherChar;
					if (otherChar == '\n')
						firstLineOnly = false;
				}
			}

			// Formula text is rebuilt in whichever reference style the calculation engine is
			// currently using.
			bool isA1Reference = _workbook._workbookSet._calcEngine.IsA1Reference;
			WorksheetDataStorage dataStorage = _dataStorage;
			bool displayFormulas = _view.DisplayFormulas;
			string[] lines = new string[sourceRowCount];
			string text;
			for (int sourceRow = srcRange.Row, lineIndex = 0; sourceRow <= srcRange.Row2; sourceRow++, lineIndex++)
			{
				// formulaType stays 0 unless formulas are displayed. Type 1 cells contribute "="
				// plus their formula, and type 2 cells contribute an empty line. Every other cell
				// contributes its formatted value.
				int formulaType = displayFormulas ? dataStorage.GetFormulaType(sourceRow, sourceColumn) : 0;
				if (formulaType == 1)
					text = "=" + GetFormula(sourceRow, sourceColumn, isA1Reference, false);
				else if (formulaType == 2)
				{
					lines[lineIndex] = string.Empty;
					continue;
				}
				else
				{
					object value = GetValue(sourceRow, sourceColumn);
					if (value == null)
					{
						lines[lineIndex] = string.Empty;
						continue;
					}
					// Formatting with the Editing option yields the text a user would edit; if
					// formatting fails, the raw value's ToString is used.
					FormatResult formatResult = GetCellFormatter(sourceRow, sourceColumn).Format(value, _workbook.FormatOptions | FormatOptions.Editing);
					text = formatResult.Success ? formatResult.Text : value.ToString();
				}

				// For example, "a,b\r\nc" becomes "a,b". On the other path CRLF is folded to LF,
				// so a newline delimiter splits once per line break.
				if (firstLineOnly)
				{
					int newLineIndex = text.IndexOf('\n');
					if (newLineIndex >= 0)
					{
						text = text.Substring(0, newLineIndex);
						text = text.Replace("\r", "");
					}
				}
				else
					text = text.Replace("\r\n", "\n");
				lines[lineIndex] = text;
			}

			// RemoveEmptyEntries makes a run of delimiters, such as ",,", act as one separator.
			StringSplitOptions splitOptions = consecutiveDelimiter ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
			int maxFieldIndex = -1;
			int skippedColumnCount = 0;
			// In delimited mode Item1 is a field index, and the largest index sizes the type
			// table. In fixed-width mode Item1 is a start position, each entry is one field, and
			// SkipColumn entries are counted so the output can be narrowed.
			if (fieldInfo != null)
			{
				if (delimited)
				{
					for (int i = 0; i < fieldInfo.Length; i++)
					{
						int fieldIndex = fieldInfo[i].Item1;
						if (fieldIndex > maxFieldIndex)
							maxFieldIndex = fieldIndex;
					}
				}
				else
				{
					maxFieldIndex = fieldInfo.Length - 1;
					for (int i = 0; i <= maxFieldIndex; i++)
					{
						if (fieldInfo[i].Item2 == ColumnDataType.SkipColumn)
							skippedColumnCount++;
					}
				}
			}

			// columnTypes is indexed by field number, and fields past maxFieldIndex get the
			// default type. For example, delimited fieldInfo {(0,Text),(3,MDY)} gives an array of
			// 4 whose entries 1 and 2 stay default.
			ColumnDataType[] columnTypes = maxFieldIndex < 0 ? null : new ColumnDataType[maxFieldIndex + 1];
			if (fieldInfo != null)
			{
				for (int i = 0; i < fieldInfo.Length; i++)
					columnTypes[delimited ? fieldInfo[i].Item1 : i] = fieldInfo[i].Item2;
			}

			CultureInfo culture = worksheet._workbookSet.Culture;
			bool date1904 = worksheet._workbook._date1904;
			bool excelDateTimeCompatible = worksheet._workbook.EvaluationContext.ExcelDateTimeCompatible;
			bool autoFormatting = worksheet._workbook.Features.AutoFormatting;
			PrimitiveValue parsedValue = new PrimitiveValue();
			int maxFieldCount = 0;
			string[][] fieldRows = changeData ? new string[sourceRowCount][] : null;
			bool noFieldInfo = fieldInfo == null;
			// Fixed width with no fieldInfo takes its break positions from
			// SpreadsheetHelper.SplitTextPosition run over all lines together, so every row uses
			// the same boundaries.
			int[] splitPositions = noFieldInfo && !delimited ? SpreadsheetHelper.SplitTextPosition(lines) : null;

			// '\0' is passed as the qualifier when none is chosen.
			char qualifierChar;
			switch (textQualifier)
			{
				case TextQualifier.DoubleQuote:
					qualifierChar = '"';
					break;
				case TextQualifier.SingleQuote:
					qualifierChar = '\'';
					break;
				default:
					qualifierChar = '\0';
					break;
			}

			// singleField only matters in fixed-width mode: with no fieldInfo and no computed
			// positions, each whole trimmed line becomes one field.
			bool singleField = noFieldInfo && splitPositions == null;
			for (int lineIndex = 0; lineIndex < sourceRowCount; lineIndex++)
			{
				string[] fields = null;
				text = lines[lineIndex];
				// Empty lines leave their fieldRows entry null and count as zero fields, so their
				// target row stays cleared.
				if (string.IsNullOrEmpty(text))
					continue;

				int fieldCount;
				if (delimited)
				{
					if (changeData)
					{
						if (hasDelimiters)
						{
							// An empty split result is replaced by one null field, so the row
							// still counts as one column.
							fields = CoreRT.SplitWithQualifier(text, delimiters, splitOptions, qualifierChar);
							if (fields.Length == 0)
								fields = new string[1];
							// Merging delimiters loses the empty field in front of a leading
							// delimiter. One empty field is put back at the front so later fields
							// stay in their columns; for example, ",a,b" still starts writing "a"
							// in the second column.
							if (consecutiveDelimiter && Array.IndexOf(delimiters, text[0]) >= 0)
							{
								int length = fields.Length;
								Array.Resize(ref fields, length + 1);
								Array.Copy(fields, 0, fields, 1, length);
								fields[0] = string.Empty;
							}
						}
						else
							fields = new string[] { text };
						fieldCount = fields.Length;
					}
					else if (hasDelimiters)
					{
						// The count-only path counts fields without allocating them and applies
						// the same leading-delimiter adjustment as the split path.
						fieldCount = CoreRT.CountFieldsWithQualifier(text, delimiters, splitOptions, qualifierChar);
						if (consecutiveDelimiter && Array.IndexOf(delimiters, text[0]) >= 0)
							fieldCount++;
					}
					else
					{
						fields = new string[] { text };
						fieldCount = 1;
					}
				}
				else
				{
					// For fixed width, the field count is 1 for a single field, the number of
					// computed positions plus 1, or one per fieldInfo entry.
					fieldCount = singleField ? 1 : noFieldInfo ? splitPositions.Length + 1 : fieldInfo.Length;
					if (changeData)
					{
						if (singleField)
							fields = new string[] { text.Trim() };
						else
						{
							fields = new string[fieldCount];
							int start = 0;
							// Each field ends at the next boundary, clamped to the text length.
							// The first field always starts at 0, and fieldInfo[0].Item1 is never
							// read. Positions [3,7] on "abcdefghij" give "abc", "defg" and "hij".
							// A short line stops early and leaves its remaining fields null.
							for (int field = 1; field < fieldCount; field++)
							{
								int fieldIndex = field - 1;
								if (start >= text.Length)
									break;
								int end = noFieldInfo ? Math.Min(text.Length, splitPositions[fieldIndex]) : Math.Min(text.Length, fieldInfo[field].Item1);
								ColumnDataType columnType = fieldIndex <= maxFieldIndex ? columnTypes[fieldIndex] : default(ColumnDataType);
								// A skipped field stays null, but start still moves past it so the
								// following field begins at the right place.
								if (columnType != ColumnDataType.SkipColumn)
									fields[fieldIndex] = text.Substring(start, end - start).Trim();
								start = end;
							}
							// Whatever lies after the last boundary goes to the last field, unless
							// that field is skipped.
							if (start < text.Length)
							{
								int lastIndex = fieldCount - 1;
								ColumnDataType lastType = lastIndex <= maxFieldIndex ? columnTypes[lastIndex] : default(ColumnDataType);
								fields[lastIndex] = lastType != ColumnDataType.SkipColumn ? text.Substring(start).Trim() : null;
							}
						}
					}
				}

				// The widest row sets the output width for all rows.
				maxFieldCount = Math.Max(fieldCount, maxFieldCount);
				if (changeData)
					fieldRows[lineIndex] = fields;
			}

			int lastRow = row + sourceRowCount - 1;
			// Skipped fields are subtracted from the width; four fields with one SkipColumn
			// produce three target columns.
			int resultColumnCount = maxFieldCount - skippedColumnCount;
			int lastColumn = column + resultColumnCount - 1;
			// The action data spans the whole target block. ShouldStopProcessTextToColumns may
			// cancel it or reject a merged-cell overlap, and its result is then returned
			// unchanged.
			ActionData actionData = _workbookSet._commandManager.CreateActionData(this, row, column, lastRow, lastColumn, Actions.Cell, 131072, null);
			if (ShouldStopProcessTextToColumns(ref actionData))
				return actionData.Result;

			if (changeData)
			{
				// Only contents are cleared, across the full block. Formats survive, and rows with
				// fewer fields end in empty cells.
				worksheet.Clear(row, column, sourceRowCount, resultColumnCount, ManipulationOptions.Contents);
				for (int lineIndex = 0, targetRow = row; lineIndex < sourceRowCount; lineIndex++, targetRow++)
				{
					int targetColumn = column;
					string[] fields = fieldRows[lineIndex];
					if (fields == null)
						continue;

					// targetColumn advances only for written fields, so skipped fields leave no
					// gap in the output.
					for (int fieldIndex = 0; fieldIndex < fields.Length; fieldIndex++)
					{
						ColumnDataType columnType = fieldIndex <= maxFieldIndex ? columnTypes[fieldIndex] : default(ColumnDataType);
						if (columnType == ColumnDataType.SkipColumn)
							continue;

						string fieldText = fields[fieldIndex];
						// A field wrapped in the chosen qualifier loses the outer pair and has its
						// doubled inner qualifiers collapsed, and it is always stored as text. For
						// example, "a ""b""" in double quotes becomes a "b".
						if (fieldText != null && fieldText.Length >= 2)
						{
							int length = fieldText.Length;
							if (textQualifier == TextQualifier.DoubleQuote)
							{
								if (fieldText.StartsWith("\"") && fieldText.EndsWith("\""))
								{
									fieldText = fieldText.Substring(1, length - 2).Replace("\"\"", "\"");
									columnType = ColumnDataType.Text;
								}
							}
							else if (textQualifier == TextQualifier.SingleQuote)
							{
								if (fieldText.StartsWith("'") && fieldText.EndsWith("'"))
								{
									fieldText = fieldText.Substring(1, length - 2).Replace("''", "'");
									columnType = ColumnDataType.Text;
								}
							}
						}

						// Each date order tries its six patterns in turn with the sheet culture,
						// and the first exact match wins.
						string[] dateFormats;
						switch (columnType)
						{
							case ColumnDataType.Text:
								worksheet.SetValue(targetRow, targetColumn, fieldText);
								targetColumn++;
								continue;
							case ColumnDataType.MDY:
								dateFormats = new string[] { "M/d/yyyy", "M/d/yy", "M-d-yyyy", "M-d-yy", "MMddyyyy", "MMddyy" };
								break;
							case ColumnDataType.DMY:
								dateFormats = new string[] { "d/M/yyyy", "d/M/yy", "d-M-yyyy", "d-M-yy", "ddMMyyyy", "ddMMyy" };
								break;
							case ColumnDataType.YMD:
								dateFormats = new string[] { "yyyy/M/d", "yy/M/d", "yyyy-M-d", "yy-M-d", "yyyyMMdd", "yyMMdd" };
								break;
							case ColumnDataType.MYD:
								dateFormats = new string[] { "M/yyyy/d", "M/yy/d", "M-yyyy-d", "M-yy-d", "MMyyyydd", "MMyydd" };
								break;
							case ColumnDataType.DYM:
								dateFormats = new string[] { "d/yyyy/M", "d/yy/M", "d-yyyy-M", "d-yy-M", "ddyyyyMM", "ddyyMM" };
								break;
							case ColumnDataType.YDM:
								dateFormats = new string[] { "yyyy/d/M", "yy/d/M", "yyyy-d-M", "yy-d-M", "yyyyddMM", "yyddMM" };
								break;
							default:
								dateFormats = null;
								break;
						}

						bool dateParsed = false;
						if (dateFormats != null)
						{
							NumberFormat dateNumberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(14, culture);
							foreach (string dateFormat in dateFormats)
							{
								DateTime date;
								if (DateTime.TryParseExact(fieldText, dateFormat, culture, DateTimeStyles.None, out date))
								{
									// The date is stored as a serial number that follows the
									// workbook's 1904 and date-time compatibility settings. The
									// built-in format with id 14 is applied only where the cell's
									// current format may be overridden.
									worksheet.SetValue(targetRow, targetColumn, GrapeCity.CalcEngine.CalcHelper.ToNumber(date, date1904, excelDateTimeCompatible));
									NumberFormat currentFormat = worksheet.GetNumberFormat(targetRow, targetColumn);
									if (currentFormat.CanBeOverridden(ref dateNumberFormat))
										worksheet.Cells[targetRow, targetColumn].ApplyNumberFormat(dateNumberFormat);
									dateParsed = true;
									break;
								}
							}
						}

						// Fields that are not dates go through the normal input parser with the
						// requested separators. Text that fails to parse (or a null field) is
						// stored as is, and a parsed formula becomes an expression. Otherwise the
						// parsed value is stored, with the number format the parser detected.
						if (!dateParsed)
						{
							Expression expression;
							int numberFormatId;
							if (fieldText == null || !UIHelper.ParseInput(worksheet, fieldText, (bool?)null, targetRow, targetColumn, ref parsedValue, out expression, out numberFormatId, default(ParseInputMode), false, decimalSeparator, thousandsSeparator, trailingMinusNumbers))
								worksheet.SetValue(targetRow, targetColumn, fieldText);
							else if (expression is not null)
								worksheet.SetExpressionInternal(targetRow, targetColumn, targetRow, targetColumn, ref expression, autoFormatting, false, false);
							else
							{
								worksheet.SetValue(targetRow, targetColumn, parsedValue, false, true);
								if (numberFormatId > 0)
								{
									NumberFormat numberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(numberFormatId, culture);
									if (worksheet.GetNumberFormat(targetRow, targetColumn).CanBeOverridden(ref numberFormat))
										worksheet.Cells[targetRow, targetColumn].ApplyNumberFormat(numberFormat);
								}
							}
						}
						targetColumn++;
					}
				}
				// Volatile cells are triggered and a change notification is raised once, after all
				// writes have been made.
				worksheet.TriggerVolatileCells();
				worksheet.NotifyDataChanged(row, column, lastRow, lastColumn);
			}
			// The size is also returned when changeData is false, which is how
			// GetTextToColumnsCount reads the width.
			return new ActionResult<object>(new GrapeCity.Drawing.SizeInt(resultColumnCount, sourceRowCount));
		}

		/// <summary>
		/// Stops first if the action manager cancels the action. It also stops if a merged cell
		/// found in the target extends past the block's bottom or right edge, returning a localized
		/// failure. For example, a block ending at column 5 against a merge spanning columns 4 to 6
		/// is rejected.
		/// </summary>
		internal bool ShouldStopProcessTextToColumns(ref ActionData actionData)
		{
			if (_actionManager.ShouldStopProcessing(ref actionData))
				return true;

			int row2 = actionData.Row2;
			int column2 = actionData.Column2;
			Reference mergedRange;
			if (_layoutManager.FindMergedCell(actionData.Row, actionData.Column, row2, column2, out mergedRange))
			{
				// The merged range is refined to its accessible extent before its far edges are
				// compared with the block.
				RefineAccessibleRangeReference(ref mergedRange);
				if (row2 < mergedRange.Row2 || column2 < mergedRange.Column2)
				{
					actionData.Result = new ActionResult<object>(Localization.Localizer.Exceptions.GetLocalizedText("TextToColumns.ContainMergedCell", (string)null));
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the number of columns that text to columns would produce for the specified range.
		/// </summary>
		public int GetTextToColumnsCount(int row, int column, int rowCount, int columnCount, TextParsingType dataType, Tuple<int, ColumnDataType>[] fieldInfo, bool consecutiveDelimiter, bool tab, bool semicolon, bool comma, bool space, bool other, char otherChar, TextQualifier textQualifier = TextQualifier.None)
		{
			// Builds a range from the row and column counts and runs TextToColumns with changeData
			// false, so nothing is written; separators and trailing minus use their defaults.
			// Action handlers are still consulted. It returns the width, or 0 when the run fails,
			// for example on a multi-column range.
			Reference range = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
			ActionResult<object> result = TextToColumns(range, this, row, column, dataType, textQualifier, consecutiveDelimiter, tab, semicolon, comma, space, other, otherChar, fieldInfo, '\0', '\0', false, false);
			if (result.Success)
				return ((GrapeCity.Drawing.SizeInt)result.Value).Width;
			return 0;
		}

		/// <summary>
		/// Called when a forecast worksheet is created.
		/// </summary>
		protected internal virtual void OnCreateForecastWorksheet(bool lineChart, Reference forecastData, string timelineFormatString)
		{
		}

		/// <summary>
		/// Clears the target block and fills it with one cell-reference formula pointing at the
		/// source's top-left cell, either absolute or relative. The source's number format is then
		/// copied across. Passing -1 for a row or column means whole columns or whole rows.
		/// </summary>
		internal ActionResult<object> PasteLink(Worksheet sourceWorksheet, int row, int column, Worksheet targetWorksheet, int targetRow, int targetColumn, int rowCount, int columnCount, bool absRef, bool notifyUI)
		{
			AdjustExpressionData adjustData = default(AdjustExpressionData);
			// A source row of -1 means the reference starts at row 0 and covers every row of the
			// target sheet; a column of -1 works the same way for columns.
			if (row == -1)
			{
				row = 0;
				rowCount = targetWorksheet.RowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = targetWorksheet.ColumnCount;
			}

			// Contents and styles are cleared, but merged cells are kept. If the clear fails, the
			// paste fails.
			if (targetWorksheet.Clear(targetRow, targetColumn, rowCount, columnCount, ManipulationOptions.Contents | ManipulationOptions.Styles | ManipulationOptions.PreserveMergedCells, ref adjustData, false, true))
			{
				int lastRow;
				if (targetRow == -1)
				{
					targetRow = 0;
					lastRow = targetWorksheet.RowCount - 1;
				}
				else
					lastRow = targetRow + rowCount - 1;

				int lastColumn;
				if (targetColumn == -1)
				{
					targetColumn = 0;
					lastColumn = targetWorksheet.ColumnCount - 1;
				}
				else
					lastColumn = targetColumn + columnCount - 1;

				// An absolute reference names (row, column) directly. A relative one stores the
				// offset from target to source; for example, source (2,3) pasted at (10,3) stores
				// (-8,0). Relative offsets keep each target cell pointing at its matching source
				// cell.
				Expression expression = absRef
					? new CellReferenceExpression(new GrapeCity.CalcEngine.CellReference(row, column, CellRelation.Absolute))
					: new CellReferenceExpression(new GrapeCity.CalcEngine.CellReference(row - targetRow, column - targetColumn, CellRelation.Relative));
				// A reference into another sheet is wrapped in a source operator, so it names the
				// sheet it points at.
				if (!ReferenceEquals(sourceWorksheet, targetWorksheet))
				{
					GrapeCity.Spreadsheet.CalcEngine.SpreadsheetFormulaEngine formulaEngine = targetWorksheet._workbook._formulaEngine;
					Expression sourceExpression = ((IReferenceSource)sourceWorksheet).GetReferenceExpression(formulaEngine);
					expression = SourceOperatorExpression.Create(formulaEngine, ref sourceExpression, expression);
				}

				if (targetWorksheet.SetExpressionInternal(targetRow, targetColumn, lastRow, lastColumn, ref expression, false, true, false))
				{
					ActionCategory category = ActionCategory.Data;
					// int.MinValue means the source cell has no manual style, so no number format
					// is copied. Otherwise the format is imported into the target workbook if
					// needed, then copied over the block through the modifier.
					int styleDataId = sourceWorksheet._styleStorage.GetManualFlattenStyleDataId(row, column);
					if (styleDataId != int.MinValue)
					{
						WorkbookStyleStorage sourceStyleStorage = sourceWorksheet._workbook._styles._workbookStyleStorage;
						StyleData styleData = sourceStyleStorage._styleDatas._valueLookup[styleDataId];
						if (styleData._numberFormatID > 0)
						{
							targetWorksheet._workbook._styles._workbookStyleStorage.ImportNumberFormatIfNeeded(sourceStyleStorage, ref styleData._numberFormatID);
							GrapeCity.Spreadsheet.API.NumberFormat2EmptyCellModifier modifier = new GrapeCity.Spreadsheet.API.NumberFormat2EmptyCellModifier(targetWorksheet._styleStorage, styleData._numberFormatID);
							sourceWorksheet._styleStorage.CopyCustom(row, column, targetWorksheet._styleStorage, targetRow, targetColumn, rowCount, columnCount, modifier.NumberFormat2EmptyCells, false, true, notifyUI);
							category |= ActionCategory.NumberFormats;
						}
					}
					// The result carries the filled target range and whether number formats were
					// changed as well as data.
					return new ActionResult<object>(targetWorksheet, category) { _range = new Reference(targetRow, targetColumn, lastRow, lastColumn) };
				}
			}
			return ActionResult<object>.Failed;
		}

		/// <summary>
		/// A single source column spreads its width over the whole destination span. A wider source
		/// is tiled in blocks: three source columns copied into seven give blocks of 3, 3 and 1
		/// columns.
		/// </summary>
		internal void CopyColumnWidths(int sourceColumn, int sourceColumnCount, int copyColumnCount, Worksheet targetWorksheet, int toColumn)
		{
			int firstColumn = toColumn;
			int lastColumn = toColumn + copyColumnCount - 1;
			if (sourceColumnCount == 1)
				targetWorksheet._layoutManager.SetColumnWidth(toColumn, lastColumn, _layoutManager.GetColumnWidth(sourceColumn), true);
			else
			{
				do
				{
					_layoutManager.CopyEntireAxis(-1, sourceColumn, targetWorksheet._layoutManager, -1, toColumn, -1, Math.Min(copyColumnCount, sourceColumnCount));
					copyColumnCount -= sourceColumnCount;
					toColumn += sourceColumnCount;
				} while (copyColumnCount > 0);
			}
			// Visibility is notified for the whole original span, since toColumn has moved by the
			// end of the loop.
			targetWorksheet.NotifyColumnVisibilityChange(firstColumn, lastColumn, true, true);
		}

		/// <summary>
		/// Detects the range below the specified source range that can be auto filled.
		/// </summary>
		/// <param name="sourceRange">The source range.</param>
		/// <returns>The range to fill, or an empty reference if there is none.</returns>
		public Reference DetectAutoFillRange(Reference sourceRange)
		{
			// A merged cell replaces the source only when the source is a single cell.
			int column = sourceRange.Column;
			Reference mergedRange;
			if (_layoutManager.FindMergedCell(sourceRange.Row, column, out mergedRange) && sourceRange.IsOneCell())
				sourceRange = mergedRange;

			int rowCount = RowCount;
			// Nothing can be filled below the last row or from an empty source, and both cases
			// return Reference.Empty.
			int firstRow = sourceRange.Row2 + 1;
			if (firstRow < rowCount)
			{
				int lastColumn = sourceRange.Column2;
				if (!IsEmpty(sourceRange.Row, column, sourceRange.Row2, lastColumn))
				{
					int lastRow;
					// If the row just below is empty, the fill runs to the row before the next
					// non-empty row, or to the end of the sheet when none follows.
					if (IsEmpty(firstRow, column, firstRow, lastColumn))
					{
						lastRow = NextNonEmptyRow(column, lastColumn, firstRow, false);
						if (lastRow == -1)
							lastRow = rowCount - 1;
						else
							lastRow--;
					}
					else if (IsFilled(firstRow, column, firstRow, lastColumn))
					{
						lastRow = FindNearestNonEmptyRow(column, firstRow, rowCount);
						for (int currentColumn = column; currentColumn <= lastColumn; currentColumn++)
						{
							int nearestRow = FindNearestNonEmptyRow(currentColumn, firstRow, rowCount);
							if (nearestRow == firstRow)
							{
								lastRow = firstRow;
								break;
							}
							if (nearestRow < lastRow)
								lastRow = nearestRow;
						}
					}
					else
						return Reference.Empty;

					// The fill is capped at the bottom of the neighbouring non-empty block. With
					// no such block, or when the cap falls above firstRow, nothing is returned.
					Reference neighborRange = SelectNeighborNonEmptyCells(sourceRange.Row, column, true);
					if (!neighborRange.IsEmpty())
					{
						if (lastRow > neighborRange.Row2)
							lastRow = neighborRange.Row2;
						if (firstRow <= lastRow)
							return new Reference(firstRow, sourceRange.Column, lastRow, sourceRange.Column2);
					}
				}
			}
			return Reference.Empty;
		}

		/// <summary>
		/// Gets the background image.
		/// </summary>
		public GrapeCity.Drawing.Image BackgroundImage
		{
			get { return backgroundImageValue; }
			internal set { backgroundImageValue = value; }
		}

		/// <summary>
		/// Gets the object which characterizes the Worksheet.
		/// </summary>
		public object Tag
		{
			get { return tagValue; }
			set { tagValue = value; }
		}

		/// <summary>
		/// Both slicers and chart objects are served by the same drawing object.
		/// </summary>
		Slicers.ISlicers IWorksheet.Slicers => _drawing;
		Charts.IChartObjects IWorksheet.ChartObjects => _drawing;

		/// <summary>
		/// Set background picture.
		/// </summary>
		/// <param name="imageConvertible">An object that can convert to a Stream object. </param>
		/// <param name="contentType">The image content type.</param>
		public void SetBackgroundPicture(IConvertible<Stream> imageConvertible, string contentType)
		{
			// A null source clears the picture through the stream overload.
			if (imageConvertible == null)
			{
				SetBackgroundPicture((Stream)null, (string)null);
				return;
			}
			// A content type is set only when a new image is created here; an existing image keeps
			// its media and only has its data replaced.
			if (BackgroundImage == null)
				BackgroundImage = new GrapeCity.Drawing.Image(new GrapeCity.Drawing.Media { ContentType = contentType });
			BackgroundImage.Data2 = imageConvertible;
		}

		/// <summary>
		/// Set background picture.
		/// </summary>
		/// <param name="imageStream">An image stream. </param>
		/// <param name="contentType">The image content type.</param>
		/// <remarks>
		/// The stream will be closed after this method call.
		/// </remarks>
		public void SetBackgroundPicture(Stream imageStream, string contentType)
		{
			SetBackgroundPicture(imageStream, contentType, false);
		}

		internal void SetBackgroundPicture(Stream imageStream, string contentType, bool requireNotifyUI)
		{
			// A null stream disposes any existing image. If there was nothing to clear and no
			// notification was asked for, the method returns without touching the UI.
			if (imageStream == null)
			{
				if (BackgroundImage != null)
				{
					BackgroundImage.Dispose();
					BackgroundImage = null;
				}
				else if (!requireNotifyUI)
					return;
			}
			else
			{
				if (BackgroundImage == null)
					BackgroundImage = new GrapeCity.Drawing.Image(default(GrapeCity.Drawing.Media));
				BackgroundImage.SetImageStream(imageStream, contentType);
			}

			// Painting changes go to the calculation engine and the sheet's view is invalidated,
			// but only when a UI manager is attached.
			if (_workbookSet._isUIManagerAttached)
			{
				NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, false);
				_workbookSet._uiManager.Invalidate(this, -1, -1, -1, -1, ActionCategory.View);
			}
		}

		/// <summary>
		/// Set background picture.
		/// </summary>
		/// <param name="filename">Image path.</param>
		/// <param name="contentType">The image content type.</param>
		public void SetBackgroundPicture(string filename, string contentType)
		{
			if (string.IsNullOrEmpty(filename))
			{
				SetBackgroundPicture((Stream)null, (string)null);
				return;
			}

			// The file is opened with ReadWrite sharing and copied into memory. The image data
			// does not depend on the file after it is closed.
			using (FileStream fin = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				MemoryStream ms = new MemoryStream((int)fin.Length);
				// Copy filestream to MemoryStream.
				fin.CopyTo(ms);
				SetBackgroundPicture(ms, contentType);
			}
		}

		/// <summary>
		/// Gets the <see cref="Data.DataManager"/> object of this Worksheet.
		/// </summary>
		public GrapeCity.Spreadsheet.Data.DataManager DataManager
		{
			// The data manager is created on first access and cached in the data storage. It comes
			// from the workbook set's factory, or from a new Factory when there is no workbook
			// set.
			get { return this._dataStorage.DataManager ?? (this._dataStorage.DataManager = _workbookSet == null ? new Factory().GetDataManager(this) : _workbookSet._factory.GetDataManager(this)); }
		}

		/// <summary>
		/// A column entry covers a run of rows starting at RowIndex with a given Length, and a
		/// string run keeps its ids in the integer heap. For example, an entry at row 10 with
		/// length 5 gives row 12 an offset of 2, read from ArrayIndex + 2. Any other case gives
		/// false with id 0.
		/// </summary>
		internal bool TryGetCellStringId(int row, int column, out int stringId)
		{
			// NOTE: It's intended to get a string id by specified position directly from internal data storage, 
			// and avoid dealing with the memory or object structure owned by .NET runtime.
			ColumnData column_ = _dataStorage[column];
			if (column_ != null)
			{
				int dataEntryRawIndex = column_.GetDataEntryRawIndex(row);
				int slotIndex = column_.GetDataEntryRawIndex(row);
				ColumnData.DataEntry slotEntry = column_._dataBlock.Values[slotIndex];
				int offset = row - slotEntry.RowIndex;
				if (offset < slotEntry.Length)
				{
					switch (slotEntry.DataType)
					{
						case ColumnData.DataType.String:
							stringId = column_._intHeap.Values[slotEntry.ArrayIndex + offset];
							return true;
					}
				}
			}

			stringId = 0;
			return false;
		}

		/// <summary>
		/// Returns whether the cell contains a value that is spilled from another cell containing dynamic array formula.
		/// </summary>
		/// <param name="row">The index of the row to test.</param>
		/// <param name="column">The index of the column to test.</param>
		/// <returns></returns>
		public bool IsSpilledCell(int row, int column)
		{
			ColumnData column_ = _dataStorage[column];
			if (column_ != null)
			{
				// A cell is spilled when it holds formula data that is not an actual formula.
				FormulaData formulaData = column_.TryGetFormulaDataRef(row, out bool found);
				if (found)
				{
					return !formulaData.IsActualFormula();
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the specified dynamic array range's information instance containing the specified cell.
		/// </summary>
		/// <param name="row">The index of the row to specify a position to find dynamic array range.</param>
		/// <param name="column">The index of the column to specify a position to find dynamic array range.</param>
		/// <param name="direct">Additional option to specify whether this method require direct result which is created on array formula itself instead of containing the specified cell. </param>
		/// <param name="painting">Additional flag to advise internal logic. Value true means this method is called by LayoutManager logic, otherwise false.</param>
		/// <returns></returns>
		/// <remarks>
		/// Direct option is designed to process anomalous case that spilled area overlaps another cell formula or constant value. 
		/// Caculation engine will regenerate its own logic dependency AST and reject referencing the spilled area.
		/// </remarks>
		public Reference GetDynamicArrayRange(int row, int column, bool direct = false, bool painting = false)
		{
			// Out-of-sheet cells, or times when the engine forbids expression-range changes, yield
			// Reference.Empty.
			WorkbookSet workbookSet = _workbookSet;
			CalculationEngine calculationEngine = workbookSet._calcEngine;
			if (row >= 0 && row < _rowCount && column >= 0 && column < _columnCount && !calculationEngine.IsPreventChangingExpressionRangeStructure)
			{
				ColumnData column_ = _dataStorage[column];
				if (column_ != null)
				{
					bool cellValueChangedEventAvailable;
					// While painting, value-change tracking is started if handlers exist, and the
					// engine begins supplying formula values, so a pending spill can be calculated
					// now.
					if (painting)
					{
						cellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
						if (cellValueChangedEventAvailable)
							workbookSet.StartTrackingValueChangedCells();
						calculationEngine.StartGettingFormulaValues(true, true);
					}
					else
						cellValueChangedEventAvailable = false;

					bool onlySpilled = false;
					ref FormulaData formulaData = ref column_.TryGetFormulaDataRef(row, out bool found);
					if (found)
					{
						if (!direct || formulaData.IsActualFormula())
						{
							// Cells not yet calculated, or marked spilled but not calculated, are
							// evaluated here only while painting and under auto calculation. A
							// return code of 2 triggers a full-stack calculation when one is
							// possible.
							switch (formulaData._flags & (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray))
							{
								case FormulaData.FormulaDataFlags.None:
								case FormulaData.FormulaDataFlags.SpilledArray:
									if (painting)
									{
										SpreadEvaluationContext evaluationContext = calculationEngine._evaluationContext;
										if (calculationEngine.IsAutoCalculation(this, true, (formulaData._flags & FormulaData.FormulaDataFlags.Table) != 0))
										{
											if (!painting)
											{
												cellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
												if (cellValueChangedEventAvailable)
													workbookSet.StartTrackingValueChangedCells();
											}
											int code = formulaData.Calculate(calculationEngine, evaluationContext, column_, row, true, true, true);
											if (code == 2)
											{
												if (evaluationContext.IsFullStackCalculatable)
												{
													bool needCalculatedOuter = false;
													evaluationContext.CalculateFullStack(ref needCalculatedOuter);
												}
											}
											else if (cellValueChangedEventAvailable)
												workbookSet.TrackCalculatedCell(this, row, column);

											// NOTE: May block logic which returns overlapped range as result 
											//       because 'onlySpilled' relies on existence of spilled array exression range index.
											calculationEngine.NotifyDependencyTree(true, true);
										}

										// The reference is fetched again because calculation can
										// change the stored formula data. The cell is then handled
										// as a calculated spill only if it is still marked
										// spilled.
										formulaData = ref column_.GetFormulaDataRef(row);
										if ((formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) == 0)
											break;

										onlySpilled = true;
										goto case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray;
									}
									break;

								// The expression range gives the anchor column and clamps the row
								// to its _endRow. When that differs from the asked cell, the
								// lookup moves to that cell's formula data.
								case FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray:
									int exprRangeIndex = formulaData._exprRangeIndex;
									ExpressionRange[] ranges = calculationEngine._expressionRanges;
									int columnIndex = ranges[exprRangeIndex].Container.GetColumnIndex();
									int rowIndex = row <= ranges[exprRangeIndex]._endRow ? row : ranges[exprRangeIndex]._endRow;
									if (rowIndex != row || columnIndex != column)
									{
										formulaData = ref ((columnIndex != column) ? _dataStorage[columnIndex] : column_).TryGetFormulaDataRef(rowIndex, out found);
										row = rowIndex;
										column = columnIndex;
									}

									// A result is produced for an actual formula or for a range
									// whose expression is not a built-in function.
									if (formulaData.IsActualFormula() || ranges[exprRangeIndex].Expression._exprType != ExpressionTypes.BuildInFunction)
									{
										switch (formulaData._valueType)
										{
											case FormulaData.ValueType.SpilledArray:
												// For a spilled array, the range starts at the
												// anchor and is sized by the array reference.
												CellRange range2 = formulaData.ArrayReference;
												Reference reference2 = new Reference
												{
													Row = row,
													Column = column,
													Row2 = row + range2.RowCount - 1,
													Column2 = column + range2.ColumnCount - 1
												};
												if (cellValueChangedEventAvailable)
												{
													if (onlySpilled)
														workbookSet.TrackCalculatedCell(this, reference2.Row, reference2.Column, reference2.Row2, reference2.Column2);

													workbookSet.StopTrackingValueChangedCells();
												}
												return reference2;

											// For a spill error, the column is stored as ~column,
											// which is negative for any real column and marks the
											// error. The size comes from the array constants when
											// present, otherwise from the array reference. The
											// range is returned only if it fits in the sheet, and
											// each check undoes the mark with ~.
											case FormulaData.ValueType.SpilledArrayError:
												Reference reference;
												{
													GrapeCity.CalcEngine.ArrayConstants arrayConstants = formulaData.Obj as GrapeCity.CalcEngine.ArrayConstants;
													if (arrayConstants != null)
													{
														reference = new Reference
														{
															Row = row,
															Column = ~column,
															Row2 = row + arrayConstants._rowCount - 1,
															Column2 = column + arrayConstants._columnCount - 1
														};
													}
													else
													{
														CellRange range = formulaData.ArrayReference;
														reference = new Reference
														{
															Row = row,
															Column = ~column,
															Row2 = row + range.RowCount - 1,
															Column2 = column + range.ColumnCount - 1
														};
													}
												}

												if (IsRangeWithinSheet(reference.Row, ~reference.Column, reference.RowCount, reference.Column2 - ~reference.Column + 1))
												{
													if (cellValueChangedEventAvailable)
													{
														if (onlySpilled)
															workbookSet.TrackCalculatedCell(this, reference.Row, ~reference.Column, reference.Row2, reference.Column2);

														workbookSet.StopTrackingValueChangedCells();
													}
													return reference;
												}
												else if (onlySpilled && workbookSet.IsTrackingCellValueChanges())
													workbookSet.TrackCalculatedCell(this, reference.Row, ~reference.Column);

												break;
										}
									}
									break;
							}
						}
					}

					// Paths that returned no range still stop the tracking that painting started.
					if (painting && cellValueChangedEventAvailable)
						workbookSet.StopTrackingValueChangedCells();
				}
			}

			return Reference.Empty;
		}

		#region Spillable Support

		/// <summary>
		/// A spill is allowed only inside the sheet's bottom and right bounds, where the data
		/// storage permits it and no table overlaps. overlapTable is true only when a table is the
		/// reason for refusal.
		/// </summary>
		internal override bool IsSpillable(int row, int column, int row2, int column2, int exprRangeIndex, out bool overlapTable)
		{
			if (row2 < _rowCount && column2 < _columnCount && _dataStorage.IsSpillable(row, column, row2, column2, exprRangeIndex))
			{
				Tables listTables = this._listTables;
				if (listTables != null && listTables.IsAvailable(row, column, row2, column2))
				{
					overlapTable = true;
					return false;
				}
				else
				{
					overlapTable = false;
					return true;
				}
			}
			else
			{
				overlapTable = false;
				return false;
			}
		}

		#endregion
	}
}
