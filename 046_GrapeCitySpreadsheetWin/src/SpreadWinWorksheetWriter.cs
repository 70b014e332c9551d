/*
 * Writes a worksheet part to OpenXml through the base writer, replacing its header steps for
 * sheets that do not use the built-in header model. Each override looks the sheet up by name in
 * the export context's built-in header map. On the built-in path it defers to the base, or, for
 * column header rows, copies header cells and merges into a temporary sheet kept in the context.
 * Otherwise it writes col, row, cell and merge elements from the context's per-sheet header data.
 * Save records the sheet in the document cache, and the relationship index and written dimension
 * are shifted for cached sheets, drawings, header data and view sizes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Storages;

namespace GrapeCity.Spreadsheet.Win
{
	/// <summary>
	/// Worksheet writer whose overrides take the header layout from the SpreadWinBaseExportContext.
	/// </summary>
	internal class SpreadWinWorksheetWriter : WorksheetWriter
	{
		public override void Save(Worksheet worksheet, PackagePart packagePart, ExportContext context)
		{
			var spreadWorksheet = worksheet as SpreadWorksheet;

			if (spreadWorksheet != null)
			{
				var workbook = worksheet.Workbook as SpreadWorkbook;
				// Records sheet name → part Uri, the reverse of the Uri → name map kept on import;
				// the first Uri recorded for a name is kept. The context must be a
				// SpreadWinBaseExportContext, or the cast throws.
				if (((SpreadWinBaseExportContext)context).isDocumentCaching()
				    && (workbook != null && workbook.documentCaching != null))
				{
					if (workbook.documentCaching.saveWorksheetParts == null)
					{
						workbook.documentCaching.saveWorksheetParts = new Dictionary<string, Uri>();
					}

					if (!workbook.documentCaching.saveWorksheetParts.ContainsKey(worksheet.Name))
					{
						workbook.documentCaching.saveWorksheetParts.Add(worksheet.Name, packagePart.Uri);
					}
				}
			}

			base.Save(worksheet, packagePart, context);
		}

		/// <summary>
		/// Moves the base index past relationships already in use: the cached sheet's
		/// startRelationIndex when caching finds one for this name, plus one per drawing of a
		/// SpreadWorksheet. Example: a base of 3, a cached start of 2 and one drawing give 6.
		/// </summary>
		internal override int GetStartRelationshipIndex(Worksheet worksheet)
		{
			var value = base.GetStartRelationshipIndex(worksheet);

			var workbook = worksheet.Workbook as SpreadWorkbook;

			if (((SpreadWorkbook)worksheet.Workbook).isDocumentCaching && (workbook != null && workbook.documentCaching != null))
			{
				var sheetCaching = workbook.documentCaching.GetSheetCaching(worksheet.Name, 1);
				// 这种情况下，文档缓存的页的该参数会被修改过
				if (sheetCaching != null)
				{
					value += sheetCaching.startRelationIndex;
				}
			}

			if (worksheet is SpreadWorksheet spreadWorksheet)
			{
				value += spreadWorksheet.GetDrawingCount();
			}

			return value;
		}

		/// <summary>
		/// Without the built-in header model, writes one col element per exported header column
		/// instead of the base row-header columns. A sheet with no header data writes none. A name
		/// missing from _builtinHeaderModels reads as false and takes this path.
		/// </summary>
		internal override void WriteRowHeaderCols(XmlWriter writer, Worksheet worksheet, int exportedColumnCount, int rowHeaderColumnCount, int[] startIndexes, int[] endIndexes, IntervalArray<AxisData> columnAxisDatas, CultureInfo invariantInfo, ExportContext context, IntervalBitmap hiddenBitmap, string[] columnStyles, int intersectedLength)
		{
			var spreadWinContext = (SpreadWinBaseExportContext)context;
			spreadWinContext._builtinHeaderModels.TryGetValue(worksheet.Name, out var useBuiltinHeader);
			if (useBuiltinHeader)
			{
				base.WriteRowHeaderCols(writer, worksheet, exportedColumnCount, rowHeaderColumnCount, startIndexes, endIndexes, columnAxisDatas, invariantInfo, context, hiddenBitmap, columnStyles, intersectedLength);
				return;
			}
			spreadWinContext.headerDatas.TryGetValue(worksheet.Name, out var columnHeaderData);
			var columnCount = columnHeaderData != null ? columnHeaderData.ColumnCount : 0;
			for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				var item = columnHeaderData.GetExportColumn(columnIndex);
				var originalColumnIndex = item.ColumnIndex;
				writer.WriteStartElement("col");
				// min and max hold the same 1-based column number, so each col covers one column:
				// ColumnIndex 0 gives min="1" max="1".
				writer.WriteAttributeString("min", (originalColumnIndex + 1).ToString(invariantInfo));
				writer.WriteAttributeString("max", (originalColumnIndex + 1).ToString(invariantInfo));
				// A Width of -1 or less writes no width, and Int32.MinValue as StyleIndex writes
				// no style.
				if (item.Width > -1)
				{
					writer.WriteAttributeString("width", context.UnitConverter.PixelsToCharacters(item.Width).ToString(invariantInfo));
					writer.WriteAttributeString("customWidth", "1");
				}
				if (item.IsHidden)
				{
					writer.WriteAttributeString("hidden", "1");
				}
				if (item.StyleIndex != Int32.MinValue)
				{
					writer.WriteAttributeString("style", item.StyleIndex.ToString(invariantInfo));
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// On the built-in path nothing is written and false is returned. Header cells inside the
		/// row-header columns, plus the sheet's merges, are copied into a temporary sheet kept in
		/// _cornerWorksheets under the sheet name, or deleted when nothing was copied. Otherwise
		/// each header row before columnHeaderRowCount is written with its cells, and true is
		/// returned.
		/// </summary>
		internal override bool WriteColumnHeaderRow(XmlWriter writer, Worksheet worksheet, ExportContext context, ref string[] columnNames, int columnHeaderRowCount, int rowHeaderColumnCount, int firstSheetColumn, int lastSheetColumn)
		{
			var spreadWinContext = (SpreadWinBaseExportContext)context;
			spreadWinContext._builtinHeaderModels.TryGetValue(worksheet.Name, out var useBuiltinHeader);
			if ( useBuiltinHeader )
			{
				var haveMerges = false;
				spreadWinContext.headerDatas.TryGetValue(worksheet.Name, out var headerData);
				var rowCount = headerData != null ? headerData.RowCount : 0;
				if (rowCount > 0)
				{
					var tempWs = worksheet.Workbook._worksheets.CreatePureWorksheet(null, WorksheetType.Chart);
					for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
					{
						// The merges are fetched and applied to the temporary sheet on every
						// header row pass, before the row limit is checked.
						var merges = (worksheet as SpreadWorksheet).GetMergeCells(context, true);
						if (merges != null)
						{
							var mergeCount = merges.Length;
							if (mergeCount > 0)
							{
								haveMerges = true;
								for (var mergeIndex = 0; mergeIndex < mergeCount; mergeIndex++)
								{
									var merge = merges[mergeIndex];
									tempWs._layoutManager.Merge(merge.Row, merge.Column, merge.Row2, merge.Column2, false, true, false, false, true, false);
								}
							}
						}
						var excelRow = headerData.GetExportRows(rowIndex);
						// Rows are taken in order, and the loop ends at the first whose RowIndex
						// reaches columnHeaderRowCount. Cells likewise stop at the first whose
						// ColumnIndex reaches rowHeaderColumnCount.
						if (excelRow.RowIndex >= columnHeaderRowCount)
						{
							break;
						}
						var cellCount = excelRow.Count;
						for (var cellIndex = 0; cellIndex < cellCount; cellIndex++)
						{
							var excelCell = excelRow.GetExportCells(cellIndex);
							if (excelCell.ColumnIndex >= rowHeaderColumnCount) break;
							// Any copied cell keeps the temporary sheet, even one with neither a
							// value nor a style.
							haveMerges = true;
							if (excelCell.CellValue != null)
							{
								tempWs.SetValue(excelCell.RowIndex, excelCell.ColumnIndex, excelCell.CellValue);
							}
							if (excelCell.StyleIndex != Int32.MinValue)
							{
								// The style's reference count in the workbook style storage is
								// raised before the temporary cell is set to that index.
								tempWs.Workbook._styles._workbookStyleStorage._styleDatas.IncreaseRefCount(excelCell.StyleIndex);
								tempWs._styleStorage.SetStyle(excelCell.RowIndex, excelCell.ColumnIndex, excelCell.StyleIndex);
							}
						}
					}

					if (haveMerges)
						spreadWinContext._cornerWorksheets.Add(worksheet.Name, tempWs);
					else
						tempWs.Delete(true);
				}
				return false;
			}
			spreadWinContext.headerDatas.TryGetValue(worksheet.Name, out var columnHeaderData);
			var rowCountForExport = columnHeaderData != null ? columnHeaderData.RowCount : 0;

			var numberInvariant = SpreadsheetHelper.InvariantCultureInfo;
			for (var rowIndex = 0; rowIndex < rowCountForExport; rowIndex++)
			{
				var excelRow = columnHeaderData.GetExportRows(rowIndex);
				if (excelRow.RowIndex >= columnHeaderRowCount)
				{
					break;
				}

				var hasHeight = excelRow.Height > 0;
				var isStyle = excelRow.StyleIndex != Int32.MinValue;
				var isHidden = excelRow.IsHidden;
				// A row element is opened up front only if it has a height, a style or the hidden
				// flag. Otherwise its first written cell opens it, or it is not written at all.
				var writeRow = hasHeight || isStyle || isHidden;
				var rowValue = (excelRow.RowIndex + 1).ToString(numberInvariant);
				var cellCount = excelRow.Count;

				if (writeRow)
				{
					writer.WriteStartElement("row");
					writer.WriteAttributeString("r", rowValue);
					if (excelRow.Height > 0 || excelRow.IsZeroHeight)
					{
						// Height is divided by 20 and written with up to three decimals: 300 gives
						// "15", 250 gives "12.5", and a zero-height row gives "0". Every row
						// opened here gets customHeight, with or without ht.
						writer.WriteAttributeString("ht", ((double)excelRow.Height / (double)20).ToString("0.###", numberInvariant));
						writer.WriteAttributeString("customHeight", "1");
					}
					else
					{
						writer.WriteAttributeString("customHeight", "1");
					}
					if (excelRow.IsHidden)
					{
						writer.WriteAttributeString("hidden", "1");
					}
					if (excelRow.StyleIndex != Int32.MinValue)
					{
						writer.WriteAttributeString("customFormat", "1");
						writer.WriteAttributeString("s", excelRow.StyleIndex.ToString(numberInvariant));
					}
				}
				// A row that has cells but writes none of them is closed only when its row element
				// was opened.
				var haveCells = cellCount > 0;
				if (haveCells)
				{
					var emptyRow = true;
					var error = (byte)0;
					for (var cellIndex = 0; cellIndex < cellCount; cellIndex++)
					{
						var excelCell = excelRow.GetExportCells(cellIndex);
						var valueType = (byte)0;
						var isValue = excelCell.CellValue != null;
						var isCellStyle = excelCell.StyleIndex != Int32.MinValue;
						// A cell with neither a value nor a style is left out of the output.
						var writeCell = isValue || isCellStyle;
						if (writeCell)
						{
							if (emptyRow)
							{
								//Have cells, but a row was not opened.
								emptyRow = false;
								if (!writeRow)
								{
									writer.WriteStartElement("row");
									writer.WriteAttributeString("r", rowValue);
								}
							}
							writer.WriteStartElement("c");
							// The reference is the column letters plus the 1-based row number; for
							// example, ColumnIndex 2 in RowIndex 0 gives "C1".
							writer.WriteAttributeString("r", FormulaEngine.UnparseA1Column(excelCell.ColumnIndex) + rowValue);
							// All attributes (s, then t) must be written before the raw v content,
							// because writing content ends the start tag.
							if (isValue)
							{
								char[] chars = new char[128];
								// 单元格样式可为空
								if (isCellStyle)
								{
									writer.WriteAttributeString("s", excelCell.StyleIndex.ToString(numberInvariant));
								}
								int length;
								var value = excelCell.CellValue;
								if (value != null)
								{
									var stringValue = value as string;
									if (stringValue != null)
									{
										writer.WriteAttributeString("t", "str");
										OpenXmlHelper.WriteEscapeXmlElement(writer, "v", stringValue, ref chars);
									}
									else if (value is System.DateTime)
									{
										// Dates are written as OLE Automation serial numbers with
										// no t attribute, that is, as plain number cells.
										var doubleValue = ((System.DateTime)value).ToOADate();
										ExportValue(doubleValue, out chars, out length);
										writer.WriteRaw(chars, 0, length);
									}
									else if (value is System.TimeSpan)
									{
										// Dividing ticks by 3600000, 24 and 10000 is dividing by
										// 864,000,000,000, the number of ticks in a day. So 12
										// hours (432,000,000,000 ticks) gives 0.5.
										var doubleValue = ((System.TimeSpan)value).Ticks / (double)3600000 / (double)24 / (double)10000;
										ExportValue(doubleValue, out chars, out length);
										writer.WriteRaw(chars, 0, length);
									}
									else if (value is System.Boolean)
									{
										// A Boolean is written with t="b" and a raw <v>1</v> or
										// <v>0</v>.
										writer.WriteAttributeString("t", "b");
										if ((bool)value)
										{
											chars[0] = '<';
											chars[1] = 'v';
											chars[2] = '>';
											chars[3] = '1';
											chars[4] = '<';
											chars[5] = '/';
											chars[6] = 'v';
											chars[7] = '>';
											length = 8;
											writer.WriteRaw(chars, 0, length);
										}
										else
										{
											chars[0] = '<';
											chars[1] = 'v';
											chars[2] = '>';
											chars[3] = '0';
											chars[4] = '<';
											chars[5] = '/';
											chars[6] = 'v';
											chars[7] = '>';
											length = 8;
											writer.WriteRaw(chars, 0, length);
										}
									}
									else if (IsCalcError(value, ref error))
									{
										// Only a boxed CalcError reaches this branch. Its byte
										// code selects a fixed error text written raw, and an
										// unlisted code is written as #N/A.
										writer.WriteAttributeString("t", "e");
										chars[0] = '<';
										chars[1] = 'v';
										chars[2] = '>';
										chars[3] = '#';
										switch ((CalcError)error)
										{
											case CalcError.Null:
												chars[4] = 'N';
												chars[5] = 'U';
												chars[6] = 'L';
												chars[7] = 'L';
												chars[8] = '!';
												chars[9] = '<';
												chars[10] = '/';
												chars[11] = 'v';
												chars[12] = '>';
												length = 13;
												break;
											case CalcError.DivideByZero:
												chars[4] = 'D';
												chars[5] = 'I';
												chars[6] = 'V';
												chars[7] = '/';
												chars[8] = '0';
												chars[9] = '!';
												chars[10] = '<';
												chars[11] = '/';
												chars[12] = 'v';
												chars[13] = '>';
												length = 14;
												break;
											case CalcError.Value:
												chars[4] = 'V';
												chars[5] = 'A';
												chars[6] = 'L';
												chars[7] = 'U';
												chars[8] = 'E';
												chars[9] = '!';
												chars[10] = '<';
												chars[11] = '/';
												chars[12] = 'v';
												chars[13] = '>';
												length = 14;
												break;
											case CalcError.Ref:
												chars[4] = 'R';
												chars[5] = 'E';
												chars[6] = 'F';
												chars[7] = '!';
												chars[8] = '<';
												chars[9] = '/';
												chars[10] = 'v';
												chars[11] = '>';
												length = 12;
												break;
											case CalcError.Name:
												chars[4] = 'N';
												chars[5] = 'A';
												chars[6] = 'M';
												chars[7] = 'E';
												chars[8] = '?';
												chars[9] = '<';
												chars[10] = '/';
												chars[11] = 'v';
												chars[12] = '>';
												length = 13;
												break;
											case CalcError.Num:
												chars[4] = 'N';
												chars[5] = 'U';
												chars[6] = 'M';
												chars[7] = '!';
												chars[8] = '<';
												chars[9] = '/';
												chars[10] = 'v';
												chars[11] = '>';
												length = 12;
												break;
											default:
												//异常的默认值
												chars[4] = 'N';
												chars[5] = '/';
												chars[6] = 'A';
												chars[7] = '<';
												chars[8] = '/';
												chars[9] = 'v';
												chars[10] = '>';
												length = 11;
												break;
										}
										writer.WriteRaw(chars, 0, length);
									}
									else
									{
										//可能是自定义类型
										try
										{
											var doubleValue = System.Convert.ToDouble(value);
											ExportValue(doubleValue, out chars, out length);
											writer.WriteRaw(chars, 0, length);
										}
										catch
										{
											//output null
										}
									}
								}
							}
							else
							{
								// 单元格样式可为空
								writer.WriteAttributeString("s", excelCell.StyleIndex.ToString(numberInvariant));
							}
							writer.WriteEndElement();
						}
					}
					if (writeRow || !emptyRow)
					{
						writer.WriteEndElement();
					}
				}
				else if (writeRow)
				{
					writer.WriteEndElement();
				}
			}
			return true;
		}

		/// <summary>
		/// Without the built-in header model, writes only the merges that touch the header rows or
		/// header columns.
		/// </summary>
		internal override void WriteMergeCellsForHeaders(XmlWriter writer, ExportContext context, Worksheet worksheet, ref bool firstWriteMergedCell)
		{
			var spreadWorkbook = (SpreadWinBaseExportContext)context;
			spreadWorkbook._builtinHeaderModels.TryGetValue(worksheet.Name, out var useBuiltinHeader);
			if (useBuiltinHeader)
			{
				base.WriteMergeCellsForHeaders(writer, context, worksheet, ref firstWriteMergedCell);
				return;
			}
			var options = context.Options;
			// A header size counts only when its export option is set; for example, without
			// ColumnHeader the header row count is 0.
			var columnHeaderRowCount = (((int)options & (int)GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.ColumnHeader) != 0 ? worksheet.ColumnHeader.RowCount : 0);
			var rowHeaderColumnCount = (((int)options & (int)GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.RowHeader) != 0 ? worksheet.RowHeader.ColumnCount : 0);
			var mergeCells = (worksheet as SpreadWorksheet).GetMergeCells(context, false);
			MergedCellStorage headerMergeArea;
			var mergeCellCount = mergeCells.Length;
			if (mergeCellCount == 0)
			{
				headerMergeArea = new MergedCellStorage(0);
			}
			else
			{
				headerMergeArea = new MergedCellStorage(mergeCellCount);
				for (var j = 0; j < mergeCellCount; j++)
				{
					var area = mergeCells[j];
					// A merge is skipped only when it starts both below the header rows and right
					// of the header columns. With 2 header rows and 1 header column, a merge at
					// row 0, column 3 is kept; row 5, column 0 is kept; row 5, column 4 is
					// skipped.
					if (area.Row >= columnHeaderRowCount && area.Column >= rowHeaderColumnCount) continue;
					headerMergeArea.Merge(area.Row, area.Column, area.Row2, area.Column2);
				}
			}
			if (((int)options & (int)GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.ColumnHeader) != 0 || ((int)options & (int)GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.RowHeader) != 0)
			{
				// Both header flags are cleared while WriteMergeCells runs, and the saved options
				// are put back afterwards. Nothing is written unless at least one header option
				// was set.
				context.Options &= ~GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.ColumnHeader;
				context.Options &= ~GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.RowHeader;
				WriteMergeCells(writer, context, worksheet, headerMergeArea, ref firstWriteMergedCell);
				context.Options = options;
			}
		}

		/// <summary>
		/// Builds "&lt;v&gt;number&lt;/v&gt;" in a fresh 128-char buffer, replacing any buffer the
		/// caller passed in.
		/// </summary>
		private void ExportValue(double value, out char[] chars, out int length)
		{
			chars = new char[128];
			chars[0] = '<';
			chars[1] = 'v';
			chars[2] = '>';
			// Grisu.ToString writes the digits from offset 3, and its result is used as the index
			// just after them. A negative result is complemented first (~(-9) is 8), so after </v>
			// is appended, length is the full count for WriteRaw.
			length = Grisu.ToString(value, chars, 3);
			if (length < 0)
			{
				length = ~length;
			}
			chars[length++] = '<';
			chars[length++] = '/';
			chars[length++] = 'v';
			chars[length++] = '>';
		}

		private bool IsCalcError(object value, ref byte error)
		{
			// Only a boxed CalcError matches; its byte value is unboxed into error for the
			// caller's switch.
			if (value is CalcError)
			{
				error = (byte)value;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Widens the written dimension so it takes in the custom header data and, in save-as-view
		/// mode, the sheet's view size.
		/// </summary>
		internal override RangeReference OnAfterWriteDimension(XmlWriter writer, Worksheet worksheet, ExportContext context, ref RangeReference excelRange)
		{
			var spreadWinContext = (SpreadWinBaseExportContext)context;
			spreadWinContext._builtinHeaderModels.TryGetValue(worksheet.Name, out var useBuiltinHeader);
			if (!useBuiltinHeader)
			{
				HeaderData headerData = null;
				spreadWinContext.headerDatas.TryGetValue(worksheet.Name, out headerData);
				if (headerData != null)
				{
					var rowTop = excelRange.Row;
					var rowBottom = excelRange.Row2;
					var columnLeft = excelRange.Column;
					var columnRight = excelRange.Column2;
					if (headerData.FirstRow != -1)
					{
						// -1 marks an unset bound, and header data only widens the range. Example:
						// rows 2–8 with FirstRow 0, LastRow 12 and exportColumnHeaderRowCount 2
						// become rows 0–10. Columns work the same way, using
						// exportRowHeaderColumnCount.
						rowTop = System.Math.Min(System.Math.Max(rowTop, 0), System.Math.Max(0, headerData.FirstRow));
					}
					if (headerData.LastRow != -1)
					{
						rowBottom = System.Math.Max(headerData.LastRow - headerData.exportColumnHeaderRowCount, rowBottom);
					}
					if (headerData.FirstColumn != -1)
					{
						columnLeft = System.Math.Min(System.Math.Max(0, headerData.FirstColumn), System.Math.Max(columnLeft, 0));
					}
					if (headerData.LastColumn != -1)
					{
						columnRight = System.Math.Max(headerData.LastColumn - headerData.exportRowHeaderColumnCount, columnRight);
					}
					excelRange = new RangeReference(rowTop, columnLeft, rowBottom, columnRight);
				}
			}
			// The range is stretched to start at row and column 0 and to reach at least the last
			// view row and column: rows 3–10 with RowViewDataLength 20 become rows 0–19. A view
			// length of 0 leaves that axis alone.
			if (((SpreadWorkbook)worksheet.Workbook).isSaveAsView)
			{
				var spreadWorksheet = (SpreadWorksheet)worksheet;
				var rowViewDataLength = spreadWorksheet.RowViewDataLength;
				var columnViewDataLength = spreadWorksheet.ColumnViewDataLength;
				var rowTop = excelRange.Row;
				var rowBottom = excelRange.Row2;
				var columnLeft = excelRange.Column;
				var columnRight = excelRange.Column2;
				if (rowViewDataLength > 0)
				{
					var viewBottom = rowViewDataLength - 1;
					rowTop = System.Math.Min(0, rowTop);
					rowBottom = System.Math.Max(viewBottom, rowBottom);
				}
				if (columnViewDataLength > 0)
				{
					var viewRight = columnViewDataLength - 1;
					columnLeft = System.Math.Min(0, columnLeft);
					columnRight = System.Math.Max(viewRight, columnRight);
				}
				excelRange = new RangeReference(rowTop, columnLeft, rowBottom, columnRight);
			}
			// The widened range is both stored in the ref parameter and returned.
			return excelRange;
		}
	}
}
