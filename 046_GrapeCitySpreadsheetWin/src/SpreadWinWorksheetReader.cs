/*
 * Loads an OpenXml worksheet part through the base reader and then adjusts the result to the
 * Spread import options. Before loading, data-only and data-and-formula imports get a one-entry
 * style index mapper. After loading, a sheet of unknown type may be marked as a worksheet, notes
 * may be cleared, and the part Uri is recorded against the sheet name in the workbook's document
 * cache. When styles are not flattened, cell styles that match their row or column style are
 * dropped. If dates are preferred, numbers under date formats are then rewritten as DateTime
 * values in three passes: cell, row and column styles.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

namespace GrapeCity.Spreadsheet.Win
{
	/// <summary>
	/// Worksheet reader that wraps base.Load with Spread-specific steps before and after the base
	/// load.
	/// </summary>
	internal class SpreadWinWorksheetReader : WorksheetReader
	{
		public override Worksheet Load(PackagePart packagePart, ImportContext context, Worksheet worksheet)
		{
			// The context must be a SpreadBaseImportContext; any other type makes this cast throw
			// InvalidCastException.
			var spreadWinImportContext = (SpreadBaseImportContext)context;

			// The single-entry mapper holding 0 is set before base.Load so that the base reader
			// sees it.
			if (spreadWinImportContext.IsLoadDataOnly() || spreadWinImportContext.IsLoadDatAndFormulaOnly())
			{
				context.StyleIndexMapper = new[] {0};
			}

			var result = base.Load(packagePart, context, worksheet);

			var spreadWorksheet = result as SpreadWorksheet;
			if (spreadWorksheet != null)
			{
				// Because this is an else-if chain, notes are cleared under LoadDataOnly only for
				// sheets whose type is already known. An Unknown sheet only has its type set, and
				// only when the workbook's ShapeEngine feature is on.
				if (spreadWorksheet.Type == _WorksheetType.Unknown)
				{
					if (spreadWorksheet.Workbook.CompatibleFeatures.ShapeEngine)
					{
						spreadWorksheet.Type = _WorksheetType.Worksheet;
					}
				}
				else if ((context.Options & ImportOptions.LoadDataOnly) != 0)
				{
					spreadWorksheet.CleanNotes();
				}
			}

			// The cache uses the workbook of the worksheet argument but the Name of the loaded
			// result. The map goes from part Uri to sheet name, and the first name recorded for a
			// Uri is kept.
			var workbook = worksheet.Workbook as SpreadWorkbook;
			if (spreadWinImportContext.IsDocumentCaching() && (workbook != null && workbook.documentCaching != null))
			{
				if (workbook.documentCaching.openWorkSheetParts == null)
				{
					workbook.documentCaching.openWorkSheetParts = new Dictionary<Uri, string>();
				}

				if (!workbook.documentCaching.openWorkSheetParts.ContainsKey(packagePart.Uri))
				{
					workbook.documentCaching.openWorkSheetParts.Add(packagePart.Uri, result.Name);
				}
			}

			// Date conversion runs only after the style correction, so it sees the reduced cell
			// styles; both are skipped when styles are flattened.
			if (!context.IsFlattenStyle())
			{
				CorrectCellStylesSameColumnsRows(result);

				if (((SpreadBaseImportContext)context).IsPreferDateTime())
				{
					UpdateCellValue(result);
				}
			}

			return result;
		}

		private void CorrectCellStylesSameColumnsRows(Worksheet worksheet)
		{
			var styleDatas = worksheet._styleStorage._workbookStyleStorage._styleDatas;

			var cellStyles = worksheet._styleStorage._cellStyles;

			IntervalArray<int> intervalArray;
			var columnStyles = worksheet._styleStorage._columnStyles;
			var rowStyles = worksheet._styleStorage._rowStyles;

			// NextNonEmptyIndex(-1, ...) returns the first non-empty index, and -1 ends the walk.
			// Each outer index looks up columnStyles, and each position inside its interval array
			// looks up rowStyles.
			var row = cellStyles.NextNonEmptyIndex(-1, out intervalArray);

			while (row != -1)
			{
				if (!intervalArray.IsEmpty())
				{
					var columnStyleIndex = columnStyles[row];
					var columnStyleData = styleDatas.Get(columnStyleIndex);

					int i, start, end;

					i = intervalArray.NextNonEmptyBlockByIndex(-1, out start, out end, out var value);

					for (; i != -1; i = intervalArray.NextNonEmptyBlock(i, out start, out end, out value))
					{
						// Style index 0 and negative values are never compared or removed.
						if (value <= 0)
						{
							continue;
						}

						for (var columnIndex = start; columnIndex <= end; ++columnIndex)
						{
							var rowStyleIndex = rowStyles[columnIndex];
							var rowStyleData = styleDatas.Get(rowStyleIndex);
							var cellStyleData = styleDatas.Get(value);
							// A position with a row style (index not 0) is compared only with that
							// row style, by index or by equal style data. Only when the row style
							// index is 0 is it compared with the column style. Example: column
							// style 5, row style 0, cell style 7 whose data equals style 5's data
							// → redundant. With row style 3 instead, style 7 is checked only
							// against style 3.
							var samesIndex = rowStyleIndex != 0 && (rowStyleIndex == value || cellStyleData.Equals(rowStyleData)) || rowStyleIndex == 0 && (value == columnStyleIndex || cellStyleData.Equals(columnStyleData));

							if (!samesIndex)
							{
								continue;
							}

							// The reference to the style in the shared style data is released, and
							// that one position is cleared, so it no longer carries its own cell
							// style.
							styleDatas.Remove(value, 1);
							intervalArray.Clear(columnIndex, 1);
						}
					}
				}
				row = cellStyles.NextNonEmptyIndex(row, out intervalArray);
			}
		}

		private void UpdateCellValue(Worksheet ws)
		{
			var minColumn = ws._dataStorage.FirstNonEmptyColumn();
			// -1 means the sheet has no data columns, so there is nothing to convert.
			if (minColumn == -1)
			{
				return;
			}

			var maxColumn = ws._dataStorage.LastNonEmptyColumn();
			var isDate1904 = ws.Workbook.Date1904;
			var isLotusCompatible = ws.LotusCompatible;
			var dataStorage = ws._dataStorage;

			var styleEnumerator = new WorksheetStyleEnumerator(ws, WorksheetStyleEnumerator.Filter.Cell);

			while (styleEnumerator.MoveNext())
			{
				var extendData = styleEnumerator.CurrentNumberFormatExtendData;

				if (extendData == null)
				{
					continue;
				}

				var tag = extendData.GetFormatter();

				if (tag == null)
				{
					continue;
				}

				// A formatter that is not an ISpreadWinFormatter becomes null here, and
				// ConvertToDatetime returns at once for it.
				var formatter = tag as ISpreadWinFormatter;

				// An exception while converting one cell is discarded, and the pass moves on to
				// the next style entry.
				try
				{
					ConvertToDatetime(dataStorage, formatter, styleEnumerator.ColumnIndex, styleEnumerator.RowIndex, isDate1904, isLotusCompatible);
				}
				catch
				{
					// ignored
				}
			}

			// A row style covers the whole row, so every column from the first to the last
			// non-empty data column is tried at that row. ConvertToDatetime skips columns with no
			// data or no Double entry.
			styleEnumerator = new WorksheetStyleEnumerator(ws, WorksheetStyleEnumerator.Filter.Row);

			while (styleEnumerator.MoveNext())
			{
				var extendData = styleEnumerator.CurrentNumberFormatExtendData;

				if (extendData == null)
				{
					continue;
				}

				var tag = extendData.GetFormatter();
				if (tag == null)
				{
					continue;
				}

				var formatter = tag as ISpreadWinFormatter;

				if (formatter == null)
				{
					continue;
				}

				formatter.GetParseFormat(out _, out var parseFormat);

				if (!formatter.IsDateFormat || string.IsNullOrEmpty(parseFormat))
				{
					continue;
				}
				for (var col = minColumn; col <= maxColumn; col++)
				{
					try
					{
						ConvertToDatetime(dataStorage, formatter, col, styleEnumerator.RowIndex, isDate1904, isLotusCompatible);
					}
					catch
					{
						// ignored
					}
				}
			}

			styleEnumerator = new WorksheetStyleEnumerator(ws, WorksheetStyleEnumerator.Filter.Column);

			while (styleEnumerator.MoveNext())
			{
				// Columns outside the data's column range hold no values to convert.
				if (styleEnumerator.ColumnIndex < minColumn || styleEnumerator.ColumnIndex > maxColumn)
				{
					continue;
				}

				var extendData = styleEnumerator.CurrentNumberFormatExtendData;

				if (extendData == null)
				{
					continue;
				}

				if (!(extendData.GetFormatter() is ISpreadWinFormatter formatter))
				{
					continue;
				}

				formatter.GetParseFormat(out _, out var parseFormat);

				if (!formatter.IsDateFormat || string.IsNullOrEmpty(parseFormat))
				{
					continue;
				}

				var columnDataJumper = new ColumnDataJumper();

				// The jumper spans the whole column, rows 0 to RowCount - 1; a null result means
				// there is nothing to walk.
				var column = columnDataJumper.Init(ws, styleEnumerator.ColumnIndex, styleEnumerator.ColumnIndex, 0, ws.RowCount - 1, false, true);

				if (column == null)
				{
					continue;
				}

				do
				{
					// In a do-while, continue jumps to the MoveNextBlock condition, so non-Double
					// blocks are skipped without ending the loop.
					if (columnDataJumper.DataType != ColumnData.DataType.Double)
					{
						continue;
					}

					var arrayIndex = columnDataJumper.ArrayIndex;
					var array = columnDataJumper.GetDoubleArray();
					var columnData = columnDataJumper.ColumnData;
					var r = columnDataJumper.RowIndex;
					var index = 0;

					// A Double block's values sit in one array from ArrayIndex on. For example,
					// RowIndex 4, RowIndex2 6 and ArrayIndex 10 read array[10], [11] and [12] for
					// rows 4, 5 and 6.
					while (r <= columnDataJumper.RowIndex2)
					{
						try
						{
							columnData.SetValue(r, ConvertNumberToDateTime(array[arrayIndex + index], isDate1904, isLotusCompatible));
						}
						catch
						{
							// ignored
						}
						r++;
						index++;
					}
				} while (columnDataJumper.MoveNextBlock());
			}
		}

		/// <summary>
		/// Converts one cell in place, only when the formatter is a date format with a non-empty
		/// parse format and the cell holds a double.
		/// </summary>
		private void ConvertToDatetime(WorksheetDataStorage dataStorage, ISpreadWinFormatter formatter, int column, int row, bool isDate1904, bool isLotusCompatible)
		{
			if (formatter == null)
			{
				return;
			}

			formatter.GetParseFormat(out _, out var parseFormat);

			if (string.IsNullOrEmpty(parseFormat) || !formatter.IsDateFormat)
			{
				return;
			}

			var columnData = dataStorage[column];

			if (columnData == null)
			{
				return;
			}

			var dataEntry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(row)];

			// The value is converted only when the entry holds doubles and the row lies below the
			// entry's BottomRow.
			if (dataEntry.DataType != ColumnData.DataType.Double || row >= dataEntry.BottomRow)
			{
				return;
			}

			var value = dataEntry.GetValue(columnData, row);

			columnData.SetValue(row, ConvertNumberToDateTime((double)value, isDate1904, isLotusCompatible));
		}

		private DateTime ConvertNumberToDateTime(double d, bool isDate1904, bool isLotusCompatible)
		{
			var time = CalcHelper.ToDate(d, isDate1904, isLotusCompatible);

			if (isDate1904)
			{
				return time;
			}

			// In the 1900 date system, any result before 1 March 1900 is moved one day later. For
			// example, 10 Feb 1900 becomes 11 Feb 1900, while 1 Mar 1900 stays as it is. Dates in
			// the 1904 system are returned as they are.
			if (time.Year < 1900 || time.Year == 1900 && time.Month < 3)
			{
				time = time.AddDays(1);
			}

			return time;
		}
	}
}
