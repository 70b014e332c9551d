/*
 * Converts the sheets of an OpenXML spreadsheet into page report definitions. ConvertToRdl builds
 * one Report per chosen sheet with items placed straight in the body, and ConvertToPage builds
 * fixed pages, either one report per sheet or all sheets as pages of one report. ConvertSheets
 * opens the document and hands each chosen sheet to a callback. ConvertSheetToPage then measures
 * columns and rows as lazily cached length sequences, builds empty tables from the workbook's
 * defined names, walks the rows up to the first row break to fill table textboxes or add
 * standalone ones styled from the stylesheet and theme, and finally embeds pictures.
 * WritePageSettings must run before ConvertSheetToPage, since every item is dropped when it falls
 * outside the page size and margins that it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Border = GrapeCity.QuaveRen.PageReportModel.Border;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Color2Type = DocumentFormat.OpenXml.Drawing.Color2Type;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using Path = System.IO.Path;
using Table = GrapeCity.QuaveRen.PageReportModel.Table;
using TableColumn = GrapeCity.QuaveRen.PageReportModel.TableColumn;
using Theme = DocumentFormat.OpenXml.Drawing.Theme;
using OpenXmlDrawing = DocumentFormat.OpenXml.Drawing;
using SpreadsheetDrawing = DocumentFormat.OpenXml.Drawing.Spreadsheet;
using LengthSequence = GrapeCity.QuaveRen.Imports.Excel.Deflate.Cache<GrapeCity.QuaveRen.PageReportModel.Length>;
using SpreadsheetUtils = GrapeCity.QuaveRen.Imports.Excel.Deflate.Extensions;
using ColorUtils = GrapeCity.QuaveRen.Imports.Excel.Deflate.Color;
using HslColor = GrapeCity.QuaveRen.Imports.Excel.Deflate.HslColor;
using EncodedStrings = GrapeCity.QuaveRen.Imports.Excel.Deflate.ar;
using Page = GrapeCity.QuaveRen.PageReportModel.Page;

namespace GrapeCity.QuaveRen.Imports.Excel
{
	using Border = GrapeCity.QuaveRen.PageReportModel.Border;

	/// <summary>The main class for export from excel to RDL.</summary>
	public class ExcelConverter
	{
		#region Nested classes
		/// <summary>
		/// Bundles the sheet element with its worksheet part, worksheet and sheet data, so the
		/// per-sheet callback gets all of them together from ConvertSheets.
		/// </summary>
		class ExcelSheet
		{
			public Sheet Sheet;
			public DocumentFormat.OpenXml.Spreadsheet.Worksheet Worksheet;
			public SheetData SheetData;
			public WorksheetPart WorksheetPart;

			/// <summary>
			/// Reads the name from the workbook's Sheet element; the worksheet part itself carries
			/// no name.
			/// </summary>
			public StringValue Name
			{
				get { return Sheet.Name; }
			}
		}

		/// <summary>
		/// Finds the two corner cells of a merged range among the materialized rows, so borders can
		/// be taken from the outer edges of the merged block. If a corner cell is absent from the
		/// sheet data, IsValid stays false and the caller styles the block as if it had no cells.
		/// </summary>
		private class MultiCell
		{
			public MultiCell(SpreadsheetUtils.Range range, Row[] rows)
			{
				try
				{
					// Range rows are zero-based while RowIndex is one-based, hence the +1. For a
					// range with StartRow 2, the top-left cell is looked up in row 3. First throws
					// when no row or cell matches, and the catch below turns that into IsValid =
					// false.
					TopLeft = rows.First(x => x.RowIndex == range.StartRow + 1).Elements<Cell>().First(x => SpreadsheetUtils.GetColumnIndex(x) == range.StartCol);
					// The last zero-based row of the range is StartRow + RowCount - 1, and adding
					// 1 for RowIndex gives StartRow + RowCount. For StartRow 2 and RowCount 3, the
					// bottom-right cell is looked up in row 5, in column StartCol + ColCount - 1.
					BottomRight = rows.First(x => x.RowIndex == range.StartRow + range.RowCount).Elements<Cell>().First(x => SpreadsheetUtils.GetColumnIndex(x) == range.StartCol + range.ColCount - 1);
					IsValid = true;
				}
				catch (Exception)
				{
					// Any failure while locating either corner lands here, so TopLeft and
					// BottomRight may both stay null, or TopLeft may be set while BottomRight is
					// null.
					IsValid = false;
				}
			}

			public Cell TopLeft { get; private set; }

			public Cell BottomRight { get; private set; }

			public bool IsValid { get; private set; }
		}

		/// <summary>
		/// Indexes every cell of the given rows by column and zero-based row, so WriteBorder can
		/// look at the cells directly above and below a cell without scanning the rows again.
		/// </summary>
		private class CellsMap
		{
			private readonly Dictionary<ulong, Cell> _cells = new Dictionary<ulong, Cell>();

			public CellsMap(IEnumerable<Row> rows)
			{
				foreach (Row row in rows)
				{
					foreach (Cell cell in row.Elements<Cell>())
					{
						uint columnIndex = SpreadsheetUtils.GetColumnIndex(cell);
						// Rows are stored with zero-based indices to match the rowIndex that
						// ConvertSheetToPage passes in. A later cell with the same position
						// overwrites an earlier one.
						_cells[GetKey(columnIndex, row.RowIndex.Value - 1)] = cell;
					}
				}
			}

			/// <summary>
			/// Packs both indices into one 64-bit key: the column sits in the low 32 bits and the
			/// row in the high 32 bits. Column 3, row 5 gives 5 × 2^32 + 3 = 21474836483, so two
			/// different positions never collide.
			/// </summary>
			private static ulong GetKey(uint columnIndex, uint rowIndex)
			{
				return columnIndex + ((ulong)rowIndex << 32);
			}

			/// <summary>
			/// Returns null for positions that hold no cell, which GetBorder accepts and turns into
			/// "no border".
			/// </summary>
			public Cell GetCell(uint columnIndex, uint rowIndex)
			{
				ulong key = GetKey(columnIndex, rowIndex);
				if (_cells.ContainsKey(key))
				{
					return _cells[key];
				}
				return null;
			}
		}

		/// <summary>
		/// Describes a rectangular block of a sheet that becomes one report table. Rows are in the
		/// same zero-based space as ConvertSheetToPage's rowIndex. The row sets say which sheet
		/// rows become header, footer and detail rows, and Groups holds the group header and footer
		/// rows. PositionSpecified records whether the table's Top has already been moved to the
		/// flowing layout position.
		/// </summary>
		internal class TableArea
		{
			public string TableName;
			public string Sheet;
			public uint StartRow;
			public uint RowCount;
			public uint StartCol;
			public uint ColCount;
			public RowSet HeaderRows = new RowSet();
			public RowSet FooterRows = new RowSet();
			public RowSet DetailsRows = new RowSet();
			public List<TableGroup> Groups = new List<TableGroup>();
			public bool PositionSpecified;

			/// <summary>
			/// Relies on every table cell holding a TextBox as its first report item, which
			/// CreateRow guarantees for tables built by TableCreator.
			/// </summary>
			public TextBox FindTextBox(Table table, uint col, uint row)
			{
				var tableCell = FindTableCell(table, col, row);
				if (tableCell != null)
				{
					return (TextBox)tableCell.ReportItems[0];
				}
				return null;
			}

			/// <summary>
			/// A row inside the area counts as excluded when it is neither a table header, footer
			/// nor detail row. Group header and footer rows are also reported as excluded here.
			/// ConvertSheetToPage uses this to let such rows collapse in the flowing layout.
			/// </summary>
			public bool IsRowExcluded(Table table, uint rowIndex)
			{
				return !(HeaderRows.Contains(rowIndex) || FooterRows.Contains(rowIndex) || DetailsRows.Contains(rowIndex));
			}

			/// <summary>
			/// Counts the area's rows that carry no header, footer or detail role. For a 5-row area
			/// with one header, one detail and one footer row, the result is 2.
			/// </summary>
			public long ExcludedRowCount(Table table)
			{
				return RowCount - HeaderRows.Count - FooterRows.Count - DetailsRows.Count;
			}

			/// <summary>
			/// True when this area starts on or after the other area's last row and their column
			/// spans overlap. The overlap test covers two cases: this area starts left of the other
			/// and reaches its first column, or this area starts inside the other's columns. With
			/// other at columns 2–4, an area at columns 0–2 or one starting at column 3 both
			/// qualify.
			/// </summary>
			public bool IsBelow(TableArea table)
			{
				if (StartRow < table.StartRow + table.RowCount - 1)
				{
					return false;
				}
				if (StartCol < table.StartCol && StartCol + ColCount - 1 >= table.StartCol ||
					(StartCol >= table.StartCol && StartCol <= table.StartCol + table.ColCount - 1))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// True when an item at x, y with the given width and height lies at or below this
			/// table's full sheet height and overlaps its columns horizontally. The table size is
			/// summed in twips from the sheet's own row and column sizes, not from the built table.
			/// FixImage uses this to find the tables above a picture.
			/// </summary>
			public bool IsAbove(LengthSequence rowsHeights, LengthSequence rowsPositons,
				LengthSequence columnsWidths, LengthSequence columnsPositions, Length x, Length y, Length width, Length height)
			{
				var tableWidth = Length.FromTwips(Enumerable.Range((int)StartCol, (int)ColCount).Sum(n => columnsWidths[(uint)n].ToTwips()), Length.Unit.Point);
				var tableHeight = Length.FromTwips(Enumerable.Range((int)StartRow, (int)RowCount).Sum(n => rowsHeights[(uint)n].ToTwips()), Length.Unit.Point);
				// The item's top must not be above the table's bottom edge in sheet coordinates,
				// that is the row start position plus the summed height of all area rows.
				if (y < rowsPositons[StartRow] + tableHeight)
				{
					return false;
				}
				// Same two-way overlap test as IsBelow, but in lengths: either the item starts
				// left of the table and reaches its left edge, or it starts between the table's
				// left and right edges, right edge included.
				if (x < columnsPositions[StartCol] && x + width >= columnsPositions[StartCol] ||
					(x >= columnsPositions[StartCol] && x <= columnsPositions[StartCol] + tableWidth))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Height of the area as laid out on the sheet, counting every row including rows
			/// without a table role. FixImage compares it with the built table's Height.
			/// </summary>
			public Length GetTableHeight(LengthSequence rowsHeights)
			{
				return Length.FromTwips(Enumerable.Range((int)StartRow, (int)RowCount).Sum(n => rowsHeights[(uint)n].ToTwips()), Length.Unit.Point);
			}

			/// <summary>
			/// Half-open bounds on both axes. StartCol 2 with ColCount 3 contains columns 2, 3 and
			/// 4, but not 5.
			/// </summary>
			public bool Contains(uint columnIndex, uint rowIndex)
			{
				return StartCol <= columnIndex && columnIndex < StartCol + ColCount
					&& StartRow <= rowIndex && rowIndex < StartRow + RowCount;
			}

			/// <summary>
			/// Maps a sheet column to a table cell by walking the row's cells and adding up their
			/// ColSpan. It returns the first cell whose starting offset is not less than col -
			/// StartCol. With three single-span cells and col = StartCol + 2, the first two cells
			/// are skipped and the third is returned. An offset past the last cell yields null.
			/// </summary>
			public TableCell FindTableCell(Table table, uint col, uint row)
			{
				var realCol = 0;
				TableRow tableRow = GetTableRow(table, row);
				if (tableRow != null)
				{
					return tableRow.TableCells.SkipWhile(x =>
					{
						// The test uses the offset before this cell's span is added, so a cell is
						// skipped only when it starts before the target offset.
						var result = realCol < col - StartCol;
						realCol += x.ColSpan;
						return result;
					}).FirstOrDefault();
				}
				return null;
			}

			/// <summary>
			/// Resolves a sheet row to the table row built for it. The checks run in a fixed order:
			/// table header, table footer, the first group whose header or footer row matches, and
			/// then detail rows. IndexOf gives the row's rank within its sorted RowSet, which
			/// matches the order CreateEmptyTable added the rows, because it enumerates the same
			/// sets in ascending order.
			/// </summary>
			internal TableRow GetTableRow(Table table, uint row)
			{
				TableRow tableRow = null;
				if (HeaderRows.Contains(row))
				{
					tableRow = table.Header.TableRows[HeaderRows.IndexOf(row)];
				}
				else if (FooterRows.Contains(row))
				{
					tableRow = table.Footer.TableRows[FooterRows.IndexOf(row)];
				}
				else
				{
					// Groups[i] corresponds to table.TableGroups[i] because CreateEmptyTable adds
					// exactly one TableGroup per entry, in the same order. Each group section
					// holds one row, so index 0 is used.
					for (var i = 0; i < Groups.Count; i++)
					{
						TableGroup tableGroup = Groups[i];
						if (tableGroup.HeaderRow == row)
						{
							tableRow = table.TableGroups[i].Header.TableRows[0];
							break;
						}
						if (tableGroup.FooterRow == row)
						{
							tableRow = table.TableGroups[i].Footer.TableRows[0];
							break;
						}
					}
					// Detail rows are only used when no group claimed the row, so a row listed as
					// both a group row and a detail row resolves to the group row.
					if (tableRow == null && DetailsRows.Contains(row))
					{
						tableRow = table.Details.TableRows[DetailsRows.IndexOf(row)];
					}
				}
				return tableRow;
			}

			/// <summary>
			/// Turns a horizontal merge into a column span. The cells that follow the start cell
			/// are removed, and the span is capped at the cells left in the row. For a 5-cell row
			/// with the start cell at index 1 and a range of 3 columns, the span is min(3, 4) = 3
			/// and the cells at indices 2 and 3 are removed. Only range.ColCount is read, so
			/// vertical merging has no effect on the table.
			/// </summary>
			public void MergeTableCells(Table table, uint col, uint row, SpreadsheetUtils.Range range)
			{
				TableCell tableCell = FindTableCell(table, col, row);
				if (tableCell != null)
				{
					TableRow tableRow = GetTableRow(table, row);
					int currentIndex = tableRow.TableCells.IndexOf(tableCell);
					int endIndex = tableRow.TableCells.Count;
					for (var i = 1; i < Math.Min(range.ColCount, endIndex - currentIndex); i++)
					{
						// Always removes at currentIndex + 1, because each removal shifts the next
						// cell into that slot.
						tableRow.TableCells.RemoveAt(currentIndex + 1);
					}
					tableCell.ColSpan = Math.Min((int)range.ColCount, endIndex - currentIndex);
				}
			}

		}

		/// <summary>
		/// One numbered group of a table. Number is the one-based group number that EnsureGroups
		/// assigns, and at least one of the two rows is set once GetTableAreas has filtered the
		/// list.
		/// </summary>
		internal class TableGroup
		{
			public uint Number;
			public uint? HeaderRow;
			public uint? FooterRow;
		}

		/// <summary>
		/// Value equality for TableArea, used as the comparer of the tables dictionary in
		/// ConvertSheetToPage. Groups and PositionSpecified take no part in equality or hashing.
		/// ToDictionary throws if two areas compare equal.
		/// </summary>
		internal class TableAreaEqualityComparer : IEqualityComparer<TableArea>
		{
			/// <summary>
			/// Row sets are compared by content through RowSet.Equals, so two separately built
			/// areas with the same rows are equal.
			/// </summary>
			public bool Equals(TableArea x, TableArea y)
			{
				return x.TableName == y.TableName &&
					   x.Sheet == y.Sheet &&
					   x.StartRow == y.StartRow &&
					   x.RowCount == y.RowCount &&
					   x.StartCol == y.StartCol &&
					   x.ColCount == y.ColCount &&
					   x.HeaderRows.Equals(y.HeaderRows) &&
					   x.FooterRows.Equals(y.FooterRows) &&
					   x.DetailsRows.Equals(y.DetailsRows);
			}

			public int GetHashCode(TableArea obj)
			{
				// The 17/23 multiply-and-add hash may overflow; unchecked lets it wrap instead of
				// throwing in a checked build.
				unchecked
				{
					var result = 17;
					result = result * 23 + (obj.TableName != null ? obj.TableName.GetHashCode() : 0);
					result = result * 23 + (obj.Sheet != null ? obj.Sheet.GetHashCode() : 0);
					result = result * 23 + obj.StartRow.GetHashCode();
					result = result * 23 + obj.RowCount.GetHashCode();
					result = result * 23 + obj.StartCol.GetHashCode();
					result = result * 23 + obj.ColCount.GetHashCode();
					result = result * 23 + obj.HeaderRows.GetHashCode();
					result = result * 23 + obj.FooterRows.GetHashCode();
					result = result * 23 + obj.DetailsRows.GetHashCode();
					return result;
				}
			}
		}

		/// <summary>
		/// A sorted set of row indices. Enumeration is ascending, and IndexOf returns an item's
		/// rank, which GetTableRow uses to pick the nth table row of a section. Adding an existing
		/// row replaces it silently, so duplicates never appear.
		/// </summary>
		internal sealed class RowSet : ICollection<uint>
		{
			private readonly SortedList<uint, uint> _values = new SortedList<uint, uint>();

			public RowSet()
			{
			}

			/// <summary>
			/// A null item leaves the set empty.
			/// </summary>
			public RowSet(uint? item)
			{
				if (item.HasValue)
				{
					Add(item.Value);
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			public IEnumerator<uint> GetEnumerator()
			{
				return _values.Keys.GetEnumerator();
			}

			public void Add(uint item)
			{
				// The indexer assignment is used instead of SortedList.Add so that a repeated row
				// does not throw.
				_values[item] = item;
			}

			public void Clear()
			{
				_values.Clear();
			}

			public bool Contains(uint item)
			{
				return _values.ContainsKey(item);
			}

			public void CopyTo(uint[] array, int arrayIndex)
			{
				_values.Keys.CopyTo(array, arrayIndex);
			}

			public bool Remove(uint item)
			{
				return _values.Remove(item);
			}

			public int Count
			{
				get
				{
					return _values.Count;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Compares the key/value pairs in sorted order. Since key and value are always equal,
			/// two sets are equal exactly when they hold the same rows.
			/// </summary>
			private bool Equals(RowSet other)
			{
				return _values.SequenceEqual(other._values);
			}

			public override bool Equals(Object obj)
			{
				if (obj == null)
					return false;

				if (ReferenceEquals(this, obj))
					return true;

				if (obj.GetType() != GetType())
					return false;

				return Equals((RowSet)obj);
			}

			public override int GetHashCode()
			{
				// Folds the sorted rows with the same 17/23 scheme as the area comparer, so equal
				// sets give equal hashes.
				return _values.Keys.Aggregate(17, (current, value) => current * 23 + value.GetHashCode());
			}

			public int IndexOf(uint item)
			{
				// Returns -1 when the row is absent; GetTableRow only calls this after Contains
				// has returned true.
				return _values.Keys.IndexOf(item);
			}
		}

		/// <summary>
		/// Builds empty table skeletons from TableArea definitions using the sheet's cached row and
		/// column geometry. Every cell gets a fresh TextBox from the shared newTextBox factory, so
		/// table textboxes and standalone textboxes draw from one name counter. The report and
		/// isCpl decide whether a finished table fits the page.
		/// </summary>
		class TableCreator
		{
			private readonly LengthSequence _rowsHeights;
			private readonly LengthSequence _rowsPositons;
			private readonly LengthSequence _columnsWidths;
			private readonly LengthSequence _columnsPositions;
			private readonly Func<TextBox> _newTextBox;
			private readonly Report _report;
			private readonly bool _isCpl;
			private readonly uint _maxRowIndex;

			public TableCreator(LengthSequence rowsHeights, LengthSequence rowsPositons, LengthSequence columnsWidths, LengthSequence columnsPositions, Func<TextBox> newTextBox, Report report, bool isCpl, uint maxRowIndex)
			{
				_rowsHeights = rowsHeights;
				_rowsPositons = rowsPositons;
				_columnsWidths = columnsWidths;
				_columnsPositions = columnsPositions;
				_newTextBox = newTextBox;
				_report = report;
				_isCpl = isCpl;
				_maxRowIndex = maxRowIndex;
			}

			/// <summary>
			/// Returns null when the area reaches past the first row break or does not fit the
			/// page. The caller keeps those null entries in its dictionary and skips cells that
			/// belong to them.
			/// </summary>
			public Table CreateEmptyTable(TableArea tableArea)
			{
				if (TableBeyondMaxRow(tableArea))
				{
					return null;
				}
				string tableName = tableArea.TableName;
				// Widths are summed in twips across the area's columns and then turned into one
				// Length. Width and FixedWidth are both set to this sum.
				var tableWidth = Length.FromTwips(Enumerable.Range((int)tableArea.StartCol, (int)tableArea.ColCount).Sum(x => _columnsWidths[(uint)x].ToTwips()), Length.Unit.Point);
				var activeReportTable = new Table
				{
					Name = tableName,
					Top = _rowsPositons[tableArea.StartRow],
					FixedWidth = tableWidth,
					Width = tableWidth,
					Left = _columnsPositions[tableArea.StartCol]
				};
				activeReportTable.TableColumns.AddRange(Enumerable.Range((int)tableArea.StartCol, (int)tableArea.ColCount).Select(x => new TableColumn
				{
					Width = _columnsWidths[(uint)x]
				}));
				// Height is accumulated only from rows that get a section: details, header, footer
				// and group rows. Rows of the area with no role add nothing to it.
				foreach (uint detailsRow in tableArea.DetailsRows)
				{
					TableRow row = CreateRow(tableArea.ColCount, _rowsHeights[detailsRow], _newTextBox);
					activeReportTable.Details.TableRows.Add(row);
					activeReportTable.Height += row.Height;
				}
				foreach (uint headerRow in tableArea.HeaderRows)
				{
					TableRow row = CreateRow(tableArea.ColCount, _rowsHeights[headerRow], _newTextBox);
					activeReportTable.Header.TableRows.Add(row);
					activeReportTable.Height += row.Height;
				}
				foreach (uint footerRow in tableArea.FooterRows)
				{
					TableRow row = CreateRow(tableArea.ColCount, _rowsHeights[footerRow], _newTextBox);
					activeReportTable.Footer.TableRows.Add(row);
					activeReportTable.Height += row.Height;
				}
				foreach (TableGroup group in tableArea.Groups)
				{
					// The grouping name is built by formatting GroupingName with the table name
					// and the group's original number. Groups that were dropped for having no rows
					// therefore leave gaps in the numbering.
					var tableGroup = new PageReportModel.TableGroup
					{
						Grouping = new Grouping
						{
							Name = String.Format(GroupingName, tableName, group.Number)
						}
					};
					// A group section is added only for the rows that exist, so a group may have a
					// footer without a header or the other way round.
					if (group.FooterRow.HasValue)
					{
						TableRow row = CreateRow(tableArea.ColCount, _rowsHeights[group.FooterRow.Value], _newTextBox);
						tableGroup.Footer.TableRows.Add(row);
						activeReportTable.Height += row.Height;
					}
					if (group.HeaderRow.HasValue)
					{
						TableRow row = CreateRow(tableArea.ColCount, _rowsHeights[group.HeaderRow.Value], _newTextBox);
						tableGroup.Header.TableRows.Add(row);
						activeReportTable.Height += row.Height;
					}
					activeReportTable.TableGroups.Add(tableGroup);
				}
				// FixedHeight covers every sheet row of the area, including rows without a role.
				// It can therefore exceed Height, and FixImage relies on that difference to move
				// pictures up.
				activeReportTable.FixedHeight = Length.FromTwips(Enumerable.Range((int)tableArea.StartRow, (int)tableArea.RowCount).Sum(i => _rowsHeights[(uint)i].ToTwips()), Length.Unit.Point);
				// With isCpl true only Left+Width and Top+Height are checked; otherwise FixedWidth
				// and FixedHeight must fit the printable area as well.
				if (ItemBeyondReportArea(_report, activeReportTable, _isCpl))
				{
					return null;
				}
				return activeReportTable;
			}

			/// <summary>
			/// Compares the area's last row with the limit set by RowsBeforeFirstBreak. It stays
			/// uint.MaxValue when the sheet has no row breaks, so no table is rejected then.
			/// </summary>
			private bool TableBeyondMaxRow(TableArea tableArea)
			{
				return tableArea.StartRow + tableArea.RowCount - 1 > _maxRowIndex;
			}
		}
		#endregion

		/// <summary>
		/// TextRotation value that WriteAlignment treats as vertical, top-to-bottom text.
		/// </summary>
		private const int VerticalText = 255;
		/// <summary>
		/// Column width in character units, used when the sheet format gives no default column
		/// width. It is passed through the same converter as explicit widths.
		/// </summary>
		private const double defaultColumnWidthExcel = 9.14;
		private const string defaultFontFamily = "Calibri";
		private const double defaultFontSize = 11F;
		/// <summary>
		/// Drawing offsets and sizes are in EMUs, and 12700 EMUs make one point. ConvertImages
		/// divides with integers, so the results are whole points.
		/// </summary>
		private static int EMUS_PER_POINT = 12700;

		/// <summary>
		/// Fallback palette that GetRgbColor indexes by Color.Indexed when the stylesheet defines
		/// no IndexedColors. It holds 66 entries, indices 0 to 65. The last two are built at
		/// runtime from the system ControlText and Control colors, with each RGB component
		/// formatted through the same format string.
		/// </summary>
		public static string[] DefaultIndexedColors =
		{
			EncodedStrings.hi(27975), EncodedStrings.hi(27982), EncodedStrings.hi(27957), EncodedStrings.hi(27964),
			EncodedStrings.hi(27939), EncodedStrings.hi(27946), EncodedStrings.hi(27921), EncodedStrings.hi(27928),
			EncodedStrings.hi(27975), EncodedStrings.hi(27982), EncodedStrings.hi(27957), EncodedStrings.hi(27964),
			EncodedStrings.hi(27939), EncodedStrings.hi(27946), EncodedStrings.hi(27921), EncodedStrings.hi(27928),
			EncodedStrings.hi(27935), EncodedStrings.hi(27910), EncodedStrings.hi(27917), EncodedStrings.hi(28148),
			EncodedStrings.hi(28155), EncodedStrings.hi(28130), EncodedStrings.hi(28137), EncodedStrings.hi(28112),
			EncodedStrings.hi(28119), EncodedStrings.hi(28126), EncodedStrings.hi(28101), EncodedStrings.hi(28108),
			EncodedStrings.hi(28083), EncodedStrings.hi(28090), EncodedStrings.hi(28065), EncodedStrings.hi(28072),
			EncodedStrings.hi(27917), EncodedStrings.hi(27921), EncodedStrings.hi(27946), EncodedStrings.hi(27928),
			EncodedStrings.hi(28155), EncodedStrings.hi(27935), EncodedStrings.hi(28130), EncodedStrings.hi(27939),
			EncodedStrings.hi(28079), EncodedStrings.hi(28108), EncodedStrings.hi(28054), EncodedStrings.hi(28061),
			EncodedStrings.hi(28036), EncodedStrings.hi(28043), EncodedStrings.hi(28274), EncodedStrings.hi(28281),
			EncodedStrings.hi(28256), EncodedStrings.hi(28263), EncodedStrings.hi(28270), EncodedStrings.hi(28245),
			EncodedStrings.hi(28252), EncodedStrings.hi(28227), EncodedStrings.hi(28234), EncodedStrings.hi(28209),
			EncodedStrings.hi(28216), EncodedStrings.hi(28223), EncodedStrings.hi(28198), EncodedStrings.hi(28205),
			EncodedStrings.hi(28180), EncodedStrings.hi(28126), EncodedStrings.hi(28187), EncodedStrings.hi(28162),
			System.Drawing.SystemColors.ControlText.R.ToString(EncodedStrings.hi(28169)) + System.Drawing.SystemColors.ControlText.G.ToString(EncodedStrings.hi(28169)) + System.Drawing.SystemColors.ControlText.B.ToString(EncodedStrings.hi(28169)),
			System.Drawing.SystemColors.Control.R.ToString(EncodedStrings.hi(28169)) + System.Drawing.SystemColors.Control.G.ToString(EncodedStrings.hi(28169)) + System.Drawing.SystemColors.Control.B.ToString(EncodedStrings.hi(28169))
		};

		/// <summary>
		/// Prefixes and part keys recognized in defined names by GetTableAreas. TableKey marks a
		/// name as a table, and the other keys mark which table row a named area supplies.
		/// </summary>
		private static string TableKey = EncodedStrings.hi(27803);
		private static string GroupHeaderKey = EncodedStrings.hi(27779);
		private static string GroupFooterKey = EncodedStrings.hi(27791);
		private static string TableHeaderKey = EncodedStrings.hi(28027);
		private static string TableFooterKey = EncodedStrings.hi(28007);
		private static string DetailKey = EncodedStrings.hi(27987);
		/// <summary>
		/// Composite format string with two placeholders, the table name and the group number, used
		/// for the grouping names in CreateEmptyTable.
		/// </summary>
		private static string GroupingName = EncodedStrings.hi(27994);

		/// <summary>
		/// Returns the text shown for a cell, or null. When formulaAsText is set and a formula
		/// exists, the formula text is returned. Otherwise the stored value is used. Cells without
		/// a data type return the raw value text, as number cells do. String and inline-string
		/// cells return it unchanged, shared strings are resolved through the shared string table,
		/// and booleans become True or False. Cells whose explicit type is none of these fall out
		/// of the switch and return null.
		/// </summary>
		private static string GetCellData(Cell cell, WorkbookPart workbookPart, bool formulaAsText)
		{
			if (cell.CellFormula != null || cell.CellValue != null)
			{
				var cellData = (formulaAsText && cell.CellFormula != null ? GetCellFormulaAsText(cell.CellFormula) : cell.CellValue.Text);

				if (cell.DataType == null)
				{
					return cellData;
				}
				switch (cell.DataType.Value)
				{
					case var _ when cell.DataType.Value == CellValues.String:
					case var _ when cell.DataType.Value == CellValues.InlineString:
						return cellData;
					case var _ when cell.DataType.Value == CellValues.SharedString:
						// The cell value of a shared-string cell is a zero-based index into the
						// shared string table.
						SharedStringItem ssi = workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ElementAt(int.Parse(cellData));
						// With no rich-text runs the item's plain Text element is used. Otherwise
						// InnerText joins the text of all runs.
						if (GetRunProperties(cell, workbookPart.SharedStringTablePart.SharedStringTable) == null)
						{
							return ssi.Text.Text;
						}
						else
						{
							return ssi.InnerText;
						}
					case var _ when cell.DataType.Value == CellValues.Boolean:
						if (!formulaAsText)
						{
							// When the formula is shown instead, the raw value is returned
							// unchanged, since it may be formula text rather than a stored flag.
							return cellData == EncodedStrings.hi(26677) ? bool.TrueString : bool.FalseString;
						}
						else
						{
							return cellData;
						}
					default:
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Formula text is stored without its leading "=", so one is added. Text starting with
		/// SUBTOTAL, in any letter case, has its start rewritten with an "=Aggregate" prefix.
		/// </summary>
		internal static string GetCellFormulaAsText(CellFormula cellFormula)
		{
			var cellData = $"={cellFormula.Text}";
			if (cellData.StartsWith("=SUBTOTAL", StringComparison.InvariantCultureIgnoreCase))
			{
				cellData = "=Aggregate" + cellData.Substring(3);
			}

			return cellData;
		}

		/// <summary>
		/// Returns the run properties of the first run of a rich-text shared string only. It
		/// returns null for cells that are not shared strings, for a missing table and for plain
		/// items without runs, and an empty list when the first run has no properties.
		/// </summary>
		private static List<RunProperties> GetRunProperties(Cell cell, SharedStringTable sharedStringTable)
		{
			if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString && sharedStringTable != null)
			{
				var runPropertiesList = sharedStringTable.Elements<SharedStringItem>().ElementAt(int.Parse(cell.CellValue.Text)).Elements<Run>().ToList();
				if (runPropertiesList.Count > 0)
				{
					return runPropertiesList[0].Elements<RunProperties>().ToList();
				}
			}
			return null;
		}

		/// <summary>
		/// Applies all cell formatting to a textbox style in a fixed order: borders, font,
		/// alignment and then background. Borders may also read the cells above and below through
		/// cellsMap.
		/// </summary>
		private static void WriteCellStyle(Stylesheet stylesheet, Theme theme, Cell cell, Style style, SharedStringTablePart sharedStringTablePart, CellsMap cellsMap, uint rowIndex, float indentSpaceSizePt)
		{
			List<RunProperties> runProperties = sharedStringTablePart != null ? GetRunProperties(cell, sharedStringTablePart.SharedStringTable) : null;
			CellFormat cellFormat = GetCellFormat(cell, stylesheet);

			WriteBorder(style, cell, stylesheet, theme, cellsMap, rowIndex);
			WriteFont(style, cellFormat, stylesheet, theme, runProperties);
			WriteAlignment(style, cellFormat, indentSpaceSizePt);
			WriteBackgroundColor(style, cellFormat, stylesheet, theme);
		}

		/// <summary>
		/// Styles a merged block. Top and left borders come from the top-left cell, bottom and
		/// right borders from the bottom-right cell, and font, alignment and fill from the top-left
		/// cell. A null multiCell gives null corners, so no borders are set and the font falls back
		/// to the workbook's first font.
		/// </summary>
		private static void WriteCellStyle(Stylesheet stylesheet, Theme theme, MultiCell multiCell, Style style, SharedStringTablePart sharedStringTablePart, float indentSpaceSizePt)
		{
			Cell bottomRight = multiCell?.BottomRight;
			Cell topLeft = multiCell?.TopLeft;
			Border topBorder = GetBorder<TopBorder>(topLeft, stylesheet, theme);
			if (topBorder != null)
			{
				style.TopBorder = topBorder;
			}
			Border bottomBorder = GetBorder<BottomBorder>(bottomRight, stylesheet, theme);
			if (bottomBorder != null)
			{
				style.BottomBorder = bottomBorder;
			}
			Border leftBorder = GetBorder<LeftBorder>(topLeft, stylesheet, theme);
			if (leftBorder != null)
			{
				style.LeftBorder = leftBorder;
			}
			Border rightBorder = GetBorder<RightBorder>(bottomRight, stylesheet, theme);
			if (rightBorder != null)
			{
				style.RightBorder = rightBorder;
			}
			List<RunProperties> runProperties = sharedStringTablePart != null ? GetRunProperties(topLeft, sharedStringTablePart.SharedStringTable) : null;
			CellFormat cellFormat = GetCellFormat(topLeft, stylesheet);
			WriteFont(style, cellFormat, stylesheet, theme, runProperties);
			WriteAlignment(style, cellFormat, indentSpaceSizePt);
			WriteBackgroundColor(style, cellFormat, stylesheet, theme);
		}

		/// <summary>
		/// The top edge falls back to the bottom border of the cell above, and the bottom edge to
		/// the top border of the cell below, so a line stored on the neighbour's facing edge still
		/// shows on this textbox. Left and right edges use only the cell's own format.
		/// </summary>
		private static void WriteBorder(Style style, Cell cell, Stylesheet stylesheet, Theme theme, CellsMap cellsMap, uint rowIndex)
		{
			Border topBorder = GetBorder<TopBorder>(cell, stylesheet, theme) ??
							   GetBorder<BottomBorder>(cellsMap.GetCell(SpreadsheetUtils.GetColumnIndex(cell), rowIndex - 1), stylesheet, theme);
			if (topBorder != null)
			{
				style.TopBorder = topBorder;
			}

			Border bottomBorder = GetBorder<BottomBorder>(cell, stylesheet, theme) ??
								  GetBorder<TopBorder>(cellsMap.GetCell(SpreadsheetUtils.GetColumnIndex(cell), rowIndex + 1), stylesheet, theme);
			if (bottomBorder != null)
			{
				style.BottomBorder = bottomBorder;
			}

			Border leftBorder = GetBorder<LeftBorder>(cell, stylesheet, theme);
			if (leftBorder != null)
			{
				style.LeftBorder = leftBorder;
			}

			Border rightBorder = GetBorder<RightBorder>(cell, stylesheet, theme);
			if (rightBorder != null)
			{
				style.RightBorder = rightBorder;
			}
		}

		/// <summary>
		/// Returns null for a missing cell, a cell without a format or border id, or a side missing
		/// either its style or its color. A side with a style but no color element is therefore
		/// dropped.
		/// </summary>
		private static Border GetBorder<T>(Cell cell, Stylesheet stylesheet, Theme theme) where T : BorderPropertiesType
		{
			if (cell == null)
			{
				return null;
			}
			var cellFormat = GetCellFormat(cell, stylesheet);
			if (cellFormat != null && cellFormat.BorderId != null)
			{
				T borderPropertiesType = stylesheet.Borders.ElementAt((int)cellFormat.BorderId.Value).Elements<T>().FirstOrDefault();
				if (borderPropertiesType != null && borderPropertiesType.Style != null && borderPropertiesType.Color != null)
				{
					return ConvertBorder(theme, stylesheet.Colors, borderPropertiesType.Style, borderPropertiesType.Color);
				}
			}
			return null;
		}

		/// <summary>
		/// StyleIndex is a zero-based index into CellFormats; cells without one have no format of
		/// their own.
		/// </summary>
		private static CellFormat GetCellFormat(Cell cell, Stylesheet stylesheet)
		{
			CellFormats cellFormats = stylesheet.CellFormats;
			return (cell != null && (cell.StyleIndex != null)) ? (CellFormat)cellFormats.ElementAt((int)cell.StyleIndex.Value) : null;
		}

		/// <summary>
		/// Cell-level font settings are applied first and the first run's properties then override
		/// them. Within each block a theme color is written after an RGB color, so the theme color
		/// wins when both are present. Without a cell format only the family and size of the
		/// workbook's first font are used.
		/// </summary>
		private static void WriteFont(Style style, CellFormat cellFormat, Stylesheet stylesheet, Theme theme, List<RunProperties> runProperties)
		{
			if (cellFormat != null && cellFormat.FontId != null)
			{
				Font font = (Font)stylesheet.Fonts.ElementAt((int)cellFormat.FontId.Value);
				if (font.Color != null && font.Color.Rgb != null && !string.IsNullOrEmpty(font.Color.Rgb.Value))
				{
					style.Color = ExpressionInfo.FromString("#" + ColorUtils.RemoveAlpha(font.Color.Rgb.Value));
				}
				if (font.Color != null && font.Color.Theme != null)
				{
					style.Color = ExpressionInfo.FromString("#" + ColorUtils.RemoveAlpha(GetColorFromTheme(theme, (int)font.Color.Theme.Value, font.Color.Tint ?? 0)));
				}
				style.FontFamily = ExpressionInfo.FromString(font.FontName.Val);
				style.FontSize = ExpressionInfo.FromString(font.FontSize.Val + "pt");
				if (font.Bold != null)
				{
					// A Bold or Italic element without a Val means "on"; an explicit false leaves
					// the weight or style unset.
					if (font.Bold.Val == null || font.Bold.Val)
					{
						style.FontWeight = ExpressionInfo.FromString("bold");
					}
				}
				if (font.Italic != null)
				{
					if (font.Italic.Val == null || font.Italic.Val)
					{
						style.FontStyle = ExpressionInfo.FromString("italic");
					}
				}
				// Any Underline element, whatever its value, produces an underline.
				if (font.Underline != null)
				{
					style.TextDecoration = ExpressionInfo.FromString("underline");
				}
			}
			else
			{
				var font = (Font)stylesheet.Fonts.FirstOrDefault();
				if (font != null)
				{
					style.FontFamily = ExpressionInfo.FromString(font.FontName.Val);
					style.FontSize = ExpressionInfo.FromString(font.FontSize.Val + "pt");
				}
			}
			if (runProperties != null && runProperties.Count > 0)
			{
				Italic italic = runProperties[0].Elements<Italic>().FirstOrDefault();
				FontSize fontSize = runProperties[0].Elements<FontSize>().FirstOrDefault();
				Bold bold = runProperties[0].Elements<Bold>().ToList().FirstOrDefault();
				RunFont runFont = runProperties[0].Elements<RunFont>().ToList().FirstOrDefault();
				Underline underline = runProperties[0].Elements<Underline>().ToList().FirstOrDefault();
				Color color = runProperties[0].Elements<Color>().ToList().FirstOrDefault();

				if (runFont != null)
				{
					style.FontFamily = ExpressionInfo.FromString(runFont.Val);
				}
				if (fontSize != null)
				{
					style.FontSize = ExpressionInfo.FromString(fontSize.Val + "pt");
				}
				if (italic != null)
				{
					style.FontStyle = ExpressionInfo.FromString("italic");
				}
				// In run properties, the mere presence of Bold or Italic turns it on; their values
				// are not read.
				if (bold != null)
				{
					style.FontWeight = ExpressionInfo.FromString("bold");
				}
				if (underline != null)
				{
					style.TextDecoration = ExpressionInfo.FromString("underline");
				}
				if (color != null && color.Rgb != null && !string.IsNullOrEmpty(color.Rgb.Value))
				{
					style.Color = ExpressionInfo.FromString("#" + ColorUtils.RemoveAlpha(color.Rgb.Value));
				}
				if (color != null && color.Theme != null)
				{
					style.Color = ExpressionInfo.FromString("#" + ColorUtils.RemoveAlpha(GetColorFromTheme(theme, (int)color.Theme.Value, color.Tint ?? 0)));
				}
			}
		}

		/// <summary>
		/// Resolves a theme color index to a hex string, with tint applied when it is non-zero.
		/// Indices 0–3 are swapped in pairs because the theme's color scheme lists dark 1, light 1,
		/// dark 2 and light 2 first, while cells number them light before dark. An explicit RGB
		/// value is checked after the system color, so it wins when both exist.
		/// </summary>
		private static string GetColorFromTheme(Theme theme, int indexTheme, double tint)
		{
			switch (indexTheme)
			{
				case 0:
					indexTheme = 1;
					break;
				case 1:
					indexTheme = 0;
					break;
				case 2:
					indexTheme = 3;
					break;
				case 3:
					indexTheme = 2;
					break;
			}
			var currentColor = theme.ThemeElements.ColorScheme.ElementAt(indexTheme) as Color2Type;
			string htmlValueColor = "";
			if (currentColor.SystemColor != null)
			{
				htmlValueColor = currentColor.SystemColor.LastColor.Value;
			}
			if (currentColor.RgbColorModelHex != null)
			{
				htmlValueColor = currentColor.RgbColorModelHex.Val;
			}

			// The hex string is parsed as an integer only to build the System.Drawing color that
			// the HSL conversion needs. A tint of 0 returns the original hex string untouched.
			var ccolor = System.Drawing.Color.FromArgb(int.Parse(htmlValueColor, System.Globalization.NumberStyles.AllowHexSpecifier));
			if (tint == 0)
			{
				return htmlValueColor;
			}
			double valueHsl = 0;
			HslColor hslColor = ColorUtils.ToHslColor(ccolor);
			if (tint < 0)
			{
				// Simplifies to L × |tint|, so the new lightness is L × (1 + tint). With L = 0.6
				// and tint = -0.25, lightness drops by 0.15 to 0.45.
				valueHsl = hslColor.Lightness * 100 * Math.Abs(tint * 100) / 100 / 100;
				hslColor.Lightness = hslColor.Lightness - valueHsl;
			}
			if (tint > 0)
			{
				if (hslColor.Lightness == 0 && hslColor.Hue == 0 && hslColor.Saturation == 0)
				{
					// Black cannot be lightened proportionally, so its lightness is simply set to
					// the tint, and 0.4 gives lightness 0.4.
					hslColor.Lightness = tint;
				}
				else
				{
					double minColorValue = 100;
					double maxColorValue = 255;
					// Equals 100 + 155 × tint, which maps tint 0 to 100 and tint 1 to 255,
					// independent of the original lightness. With tint 0.4: 60 + 102 = 162, and
					// 162 / 255 ≈ 0.635.
					valueHsl = minColorValue * (1 - tint) + (maxColorValue - maxColorValue * (1 - tint));
					hslColor.Lightness = valueHsl / 255;
				}
			}

			// The color's Name is an ARGB hex string for computed colors; callers strip the alpha
			// with RemoveAlpha.
			return hslColor.HslToRgb().Name;
		}

		/// <summary>
		/// Converts cell alignment into style properties. Rotation 255 switches to vertical
		/// writing, and then the two axes are swapped: the cell's vertical alignment drives
		/// TextAlign and its horizontal alignment drives VerticalAlign. Cells without alignment
		/// settings get General, Top, NoWrap and no shrinking.
		/// </summary>
		private static void WriteAlignment(Style style, CellFormat cellFormat, float indentSpaceSizePt)
		{
			if (cellFormat != null && cellFormat.Alignment != null)
			{
				var horizontal = cellFormat.Alignment.Horizontal;
				var vertical = cellFormat.Alignment.Vertical;
				var hasRotation = cellFormat.Alignment.TextRotation != null && cellFormat.Alignment.TextRotation == VerticalText;
				if (hasRotation)
				{
					style.WritingMode = ExpressionInfo.FromString("tb-rl");
					style.TextAlign = ExpressionInfo.FromString(
						vertical != null
							? ConvertVerticalAlignmentForVerticalText(vertical.Value)
							: "Bottom");
					style.VerticalAlign = ExpressionInfo.FromString(
						horizontal != null
							? ConvertHorizontalAlignmentForVerticalText(horizontal.Value)
							: "Justify");
				}
				else
				{
					style.TextAlign = ExpressionInfo.FromString(
						horizontal != null
							? ConvertHorizontalAlignmentForHorizontalText(horizontal.Value)
							: "General");
				style.VerticalAlign = ExpressionInfo.FromString(
						vertical != null
							? ConvertVerticalAlignmentForHorizontalText(vertical.Value)
							: "Top");
				}
				if (horizontal != null && horizontal.Value == HorizontalAlignmentValues.Distributed)
				{
					style.TextJustify = ExpressionInfo.FromString("Distribute");
				}
				// Only the presence of WrapText and ShrinkToFit is tested, so an explicit false
				// value still enables wrapping or shrinking.
				style.WrapMode = ExpressionInfo.FromString(
					cellFormat.Alignment.WrapText == null
						? "NoWrap"
						: "Wrap");
				style.ShrinkToFit = ExpressionInfo.FromString(
					cellFormat.Alignment.ShrinkToFit == null
						? "false"
						: "true");
				int indent;
				if (!string.IsNullOrEmpty(cellFormat.Alignment.Indent) && int.TryParse(cellFormat.Alignment.Indent, out indent))
				{
					// Each indent level is three times the measured space width, truncated to
					// whole points. A space of 3.05 pt at indent 2 gives 18.3, written as "18pt".
					string normalSize = ((int)(indentSpaceSizePt * indent * 3)) + "pt";
					if (!hasRotation)
					{
						// For horizontal text the padding goes on the side the text is aligned to,
						// and on both sides for distributed text. Other alignments get no indent
						// padding.
						switch (horizontal.Value)
						{
							case var _ when horizontal.Value == HorizontalAlignmentValues.Left:
								style.PaddingLeft = ExpressionInfo.FromString(normalSize);
								break;
							case var _ when horizontal.Value == HorizontalAlignmentValues.Right:
								style.PaddingRight = ExpressionInfo.FromString(normalSize);
								break;
							case var _ when horizontal.Value == HorizontalAlignmentValues.Distributed:
								style.PaddingLeft = ExpressionInfo.FromString(normalSize);
								style.PaddingRight = ExpressionInfo.FromString(normalSize);
								break;
						}
					}
					// Vertical text is padded at top and bottom instead, by the same amount.
					if (hasRotation)
					{
						style.PaddingTop = ExpressionInfo.FromString(normalSize);
						style.PaddingBottom = ExpressionInfo.FromString(normalSize);
					}
				}

				if (cellFormat.Alignment.ReadingOrder != null)
				{
					// Reading order 1 maps to left-to-right and 2 to right-to-left. Any other
					// value, including the context-dependent 0, leaves Direction unset.
					if (cellFormat.Alignment.ReadingOrder == 1)
					{
						style.Direction = ExpressionInfo.FromString("LTR");
					}
					if (cellFormat.Alignment.ReadingOrder == 2)
					{
						style.Direction = ExpressionInfo.FromString("RTL");
					}
				}
			}
			else
			{
				style.TextAlign = ExpressionInfo.FromString("General");
				style.VerticalAlign = ExpressionInfo.FromString("Top");
				style.WrapMode = ExpressionInfo.FromString("NoWrap");
				style.ShrinkToFit = ExpressionInfo.FromString("false");
			}
		}

		/// <summary>
		/// Only pattern fills whose type is not None produce a background. The pattern's foreground
		/// color is used, and as elsewhere a theme color overrides an RGB one.
		/// </summary>
		private static void WriteBackgroundColor(Style style, CellFormat cellFormat, Stylesheet stylesheet, Theme theme)
		{
			if (cellFormat != null && cellFormat.FillId != null)
			{
				PatternFill backgroundFill = ((Fill)stylesheet.Fills.ElementAt((int)cellFormat.FillId.Value)).PatternFill;

				if (backgroundFill != null && backgroundFill.PatternType.Value != PatternValues.None)
				{
					ForegroundColor foregroundColor = backgroundFill.ForegroundColor;
					if (foregroundColor != null && foregroundColor.Rgb != null && !string.IsNullOrEmpty(foregroundColor.Rgb.Value))
					{
						style.BackgroundColor = ExpressionInfo.FromString("#" + ColorUtils.RemoveAlpha(foregroundColor.Rgb.Value));
					}
					if (foregroundColor != null && foregroundColor.Theme != null)
					{
						style.BackgroundColor = ExpressionInfo.FromString("#" + ColorUtils.RemoveAlpha(GetColorFromTheme(theme, (int)foregroundColor.Theme.Value, foregroundColor.Tint ?? 0)));
					}
				}
			}
		}

		/// <summary>
		/// Justify and Distributed both map to Justify; General and any other value map to General.
		/// </summary>
		private static string ConvertHorizontalAlignmentForHorizontalText(HorizontalAlignmentValues alignment)
		{
			switch (alignment)
			{
				case var _ when alignment == HorizontalAlignmentValues.Center:
					return "Center";
				case var _ when alignment == HorizontalAlignmentValues.Right:
					return "Right";
				case var _ when alignment == HorizontalAlignmentValues.Left:
					return "Left";
				case var _ when alignment == HorizontalAlignmentValues.Justify:
				case var _ when alignment == HorizontalAlignmentValues.Distributed:
					return "Justify";
				default:
					return "General";
			}
		}

		/// <summary>
		/// Center maps to Middle; any value other than Top, Bottom or Center falls back to Top.
		/// </summary>
		private static string ConvertVerticalAlignmentForHorizontalText(VerticalAlignmentValues alignment)
		{
			switch (alignment)
			{
				case var _ when alignment == VerticalAlignmentValues.Top:
					return "Top";
				case var _ when alignment == VerticalAlignmentValues.Bottom:
					return "Bottom";
				case var _ when alignment == VerticalAlignmentValues.Center:
					return "Middle";
				default:
					return "Top";
			}
		}

		/// <summary>
		/// For tb-rl text the cell's horizontal alignment becomes the vertical position: Left maps
		/// to Bottom, Right to Top, and General, Center and anything else to Middle.
		/// </summary>
		private static string ConvertHorizontalAlignmentForVerticalText(HorizontalAlignmentValues alignment)
		{
			switch (alignment)
			{
				case var _ when alignment == HorizontalAlignmentValues.General:
				case var _ when alignment == HorizontalAlignmentValues.Center:
					return "Middle";
				case var _ when alignment == HorizontalAlignmentValues.Left:
					return "Bottom";
				case var _ when alignment == HorizontalAlignmentValues.Right:
					return "Top";
				default:
					return "Middle";
			}
		}

		/// <summary>
		/// For tb-rl text the cell's vertical alignment becomes TextAlign: Top maps to Justify,
		/// Bottom to Left, Center to Right, and anything else to Center.
		/// </summary>
		private static string ConvertVerticalAlignmentForVerticalText(VerticalAlignmentValues alignment)
		{
			switch (alignment)
			{
				case var _ when alignment == VerticalAlignmentValues.Top:
					return "Justify";
				case var _ when alignment == VerticalAlignmentValues.Bottom:
					return "Left";
				case var _ when alignment == VerticalAlignmentValues.Center:
					return "Right";
				default:
					return "Center";
			}
		}

		/// <summary>
		/// Measures in the workbook's normal font the difference in width between two strings from
		/// EncodedStrings. The pixel difference is turned into points by multiplying by 72 and
		/// dividing by the horizontal resolution, and WriteAlignment multiplies the result per
		/// indent level.
		/// </summary>
		private static float GetNormalSpaceSize(WorkbookPart workbookPart)
		{
			using (var image = new System.Drawing.Bitmap(200, 200))
			{
				using (var graphics = System.Drawing.Graphics.FromImage(image))
				{
					// Measured in pixels and divided by the resolution: libgdiplus (Mono) measures
					// in pixels whatever the page unit.
					graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					using (System.Drawing.Font normalFont = GetNormalFont(workbookPart))
					{
						return (graphics.MeasureString(EncodedStrings.hi(27332), normalFont).Width -
								graphics.MeasureString(EncodedStrings.hi(27337), normalFont).Width) * 72F / graphics.DpiX;
					}
				}
			}
		}

		/// <summary>
		/// Uses the font of the workbook's cell style that matches a name from EncodedStrings, and
		/// falls back to Calibri 11 when no such style exists. The caller owns the returned font
		/// and disposes it.
		/// </summary>
		private static System.Drawing.Font GetNormalFont(WorkbookPart workbookPart)
		{
			string normalFontName = defaultFontFamily;
			double normalFontSize = defaultFontSize;
			CellStyle normalCellStyle = workbookPart.WorkbookStylesPart.Stylesheet.CellStyles?.OfType<CellStyle>().FirstOrDefault(x => x.Name == EncodedStrings.hi(26679));
			if (normalCellStyle != null)
			{
				var normalFormat = (CellFormat)workbookPart.WorkbookStylesPart.Stylesheet.CellFormats.ElementAt((int)normalCellStyle.FormatId.Value);
				var normalFont = (Font)workbookPart.WorkbookStylesPart.Stylesheet.Fonts.ElementAt((int)normalFormat.FontId.Value);
				normalFontName = normalFont.FontName.Val;
				normalFontSize = normalFont.FontSize.Val;
			}
			return new System.Drawing.Font(new System.Drawing.FontFamily(normalFontName), (float)normalFontSize, System.Drawing.FontStyle.Regular);
		}

		private static Func<double, double> GetColumnsWidthConverter(WorkbookPart workbookPart)
		{
			using (System.Drawing.Font normalFont = GetNormalFont(workbookPart))
			{
				return GetColumnsWidthConverter(normalFont);
			}
		}

		/// <summary>
		/// Builds a function that turns a column width in characters into inches. It is based on
		/// the widest character of a string from EncodedStrings, rendered in the given font.
		/// </summary>
		internal static Func<double, double> GetColumnsWidthConverter(System.Drawing.Font font)
		{
			using (var image = new System.Drawing.Bitmap(200, 200))
			{
				using (var graphics = System.Drawing.Graphics.FromImage(image))
				{
					// In pixels, divided by the resolution below (libgdiplus measures in pixels
					// whatever the page unit).
					graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					// Subtracting the width of one character from that of the same character twice
					// cancels any fixed extra width each MeasureString call adds, leaving the
					// character's own advance in pixels. Dividing by DpiX gives inches.
					double maxDigitWidth = EncodedStrings.hi(27317).Aggregate(0d, (current, c) => Math.Max(current, graphics.MeasureString(c + c.ToString(), font).Width - graphics.MeasureString(c.ToString(), font).Width)) / graphics.DpiX;
					// Rounds the width down to a multiple of 1/255 inch. For example, 7 px at 96
					// dpi is 0.0729 in, which becomes 18/255 ≈ 0.0706 in.
					maxDigitWidth = Math.Truncate(maxDigitWidth * 255) / 255;
					// The lambda captures only the number, so it stays valid after the bitmap and
					// graphics are disposed. With 0.0706 in and 9.14 characters: 64.52 + 0.4 =
					// 64.92, truncated to 64, giving 0.64 in.
					return (d => Math.Truncate(maxDigitWidth * d * 100 + 0.4) / 100);
				}
			}
		}

		/// <summary>
		/// Yields column widths without end, one per column starting with column 1, so it must only
		/// be read lazily through a LengthSequence. A column definition applies when its Min..Max
		/// range includes the column; other columns get the sheet default width.
		/// </summary>
		private static IEnumerable<Length> ColumnsWidths(WorksheetPart worksheetPart, WorkbookPart workbookPart)
		{
			Columns columns = worksheetPart.Worksheet.Elements<Columns>().FirstOrDefault();
			bool hasCustomColumns = columns != null && columns.Elements<Column>().Any();
			Func<double, double> convertWidth = GetColumnsWidthConverter(workbookPart);
			var defaultColumnWidth = new Length(convertWidth((double)(worksheetPart.Worksheet.SheetFormatProperties.DefaultColumnWidth ?? defaultColumnWidthExcel)), Length.Unit.Inch);
			for (var columnNumber = 1; ; columnNumber++)
			{
				// Each column scans the definitions again and takes the first one whose inclusive
				// range matches.
				var column = hasCustomColumns
					? columns.Elements<Column>().FirstOrDefault(x => x.Min <= columnNumber && columnNumber <= x.Max)
					: null;
				yield return column == null ? defaultColumnWidth : new Length(convertWidth(column.Width), Length.Unit.Inch);
			}
			// ReSharper disable once FunctionNeverReturns
		}

		/// <summary>
		/// The file is opened read-only but allows others to keep it open for writing, so a
		/// workbook that is still open elsewhere can be read.
		/// </summary>
		public static string[] GetSheets(System.IO.FileInfo fileInfo)
		{
			using (var stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				return GetSheets(stream);
			}
		}

		/// <summary>
		/// Returns sheet names in workbook order; these are the values ConvertToRdl and
		/// ConvertToPage accept in pages.
		/// </summary>
		public static string[] GetSheets(Stream stream)
		{
			using (var spreadsheetDocument = SpreadsheetDocument.Open(stream, false))
			{
				return spreadsheetDocument.WorkbookPart.Workbook.Sheets.OfType<Sheet>()
						.Select(sh => sh.Name.ToString()).ToArray();
			}
		}

		/// <summary>
		/// The file variant only opens the stream and delegates; the stream stays open for the
		/// whole conversion.
		/// </summary>
		public static Dictionary<string, Report> ConvertToRdl(FileInfo fileInfo, string[] pages, bool formulaAsText, Action<string, int, int> overallProgress = null, Func<int, bool> pageProgress = null)
		{
			using (var stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				return ConvertToRdl(stream, pages, formulaAsText, overallProgress, pageProgress);
			}
		}

		/// <summary>
		/// One report per chosen sheet, keyed by sheet name, with items placed directly in the
		/// body. It runs in the isCpl mode, where table and textbox positions flow and rows without
		/// a role may collapse. Textbox numbering restarts at 1 for every sheet.
		/// </summary>
		public static Dictionary<string, Report> ConvertToRdl(Stream stream, string[] pages, bool formulaAsText, Action<string, int, int> overallProgress = null, Func<int, bool> pageProgress = null)
		{
			var result = new Dictionary<string, Report>();
			ConvertSheets(stream, overallProgress, pageProgress, pages, (progress, sheet, workbookPart) =>
			{
				var report = new Report();
				report.Body = new Body();
				result.Add(sheet.Name, report);
				WritePageSettings(sheet.Worksheet, report);
				ConvertSheetToPage(sheet, progress, workbookPart, report, report.Body, true, formulaAsText, 1);
			});
			return result;
		}

		public static Dictionary<string, Report> ConvertToPage(
			FileInfo fileInfo, string[] pages, bool mergeSheets, bool formulaAsText, Action<string, int, int> overallProgress = null, Func<int, bool> pageProgress = null)
		{
			using (var stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				return ConvertToPage(stream, pages, mergeSheets, formulaAsText, fileInfo.FullName, overallProgress, pageProgress);
			}
		}

		/// <summary>
		/// Without mergeSheets, each sheet gets its own report containing one FixedPage with a
		/// single page. With mergeSheets, the first sheet creates the report and every sheet adds a
		/// page to the same FixedPage. The merged report is keyed by the first sheet's name, or by
		/// the file name of resultName when that name is blank.
		/// </summary>
		public static Dictionary<string, Report> ConvertToPage(
			Stream stream, string[] pages, bool mergeSheets, bool formulaAsText, string resultName = "Report", Action<string, int, int> overallProgress = null, Func<int, bool> pageProgress = null)
		{
			Report report = null;
			FixedPage fpl = null;
			var result = new Dictionary<string, Report>();
			bool pageSettingsWritten = false;
			int tbIndex = 1;
			ConvertSheets(stream, overallProgress, pageProgress, pages, (progress, sheet, workbookPart) =>
			{
				// report is null only on the first sheet, so when merging this block runs once.
				if (!mergeSheets || report == null)
				{
					report = new Report();
					fpl = new FixedPage
					{ Name = EncodedStrings.hi(26669) };
					report.Body = new Body
					{ ReportItems = { fpl } };
					if (!mergeSheets)
					{
						result.Add(sheet.Name, report);
						pageSettingsWritten = false;
					}
					else if (result.Count == 0)
					{
						// For a sheet name of only spaces and the default resultName, the key is
						// "Report"; for a full path, only its file name part is used.
						result.Add(sheet.Name.HasValue && string.IsNullOrEmpty(sheet.Name.Value.Trim()) ? Path.GetFileName(resultName) : sheet.Name.Value, report);
					}
				}
				{
					var page = new Page();
					// Page size and margins come from the first sheet that has page margins or
					// page setup; later sheets of a merged report do not change them. Without
					// merging, the flag is reset for every sheet.
					if (!pageSettingsWritten)
					{
						if (WritePageSettings(sheet.Worksheet, report))
						{
							pageSettingsWritten = true;
						}
					}
					int pageTbIndex = ConvertSheetToPage(sheet, progress, workbookPart, report, page, false, formulaAsText, tbIndex);
					if (mergeSheets)
					{
						// When merging, textbox numbering continues across sheets so names stay
						// unique within the one report. Otherwise every sheet starts again at 1.
						tbIndex = pageTbIndex;
					}
					fpl.Pages.Add(page);
				}
			});
			return result;
		}

		/// <summary>
		/// Opens the document read-only and calls processSheet for each sheet whose name is in
		/// pages, in workbook order. The per-sheet progress callback maps a sheet-local percentage
		/// onto the overall scale. When pageProgress returns false, the current sheet stops and no
		/// further sheets are processed.
		/// </summary>
		private static void ConvertSheets(Stream stream, Action<string, int, int> overallProgress, Func<int, bool> pageProgress, string[] pages, Action<Func<int, bool>, ExcelSheet, WorkbookPart> processSheet)
		{
			var @continue = true;
			Func<string, int, int, bool> progress = (name, full, sheet) =>
			{
				if (overallProgress != null)
				{
					overallProgress(name, full, 100);
				}
				// The assignment both records whether to go on and returns that result to the
				// caller. With no pageProgress the result is always true.
				return @continue = pageProgress == null || pageProgress(sheet);
			};
			var curProgress = 0;
			using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
			{
				WorkbookPart workbookPart = document.WorkbookPart;
				// Each sheet's share of the overall percentage is based on every sheet of the
				// workbook, not only the chosen ones, using integer division. Three sheets give 33
				// each.
				int sheetProgressScope = 100 / workbookPart.Workbook.Sheets.OfType<Sheet>().Count();
				foreach (var sheet in workbookPart.Workbook.Sheets.OfType<Sheet>().Where(sheet => pages.Contains(sheet.Name.ToString())))
				{
					if (!@continue)
					{
						break;
					}
					System.Diagnostics.Trace.WriteLine(string.Format(Strings.ResourceString6, sheet.Name));
					var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
					DocumentFormat.OpenXml.Spreadsheet.Worksheet worksheet = worksheetPart.Worksheet;
					SheetData sheetData = worksheet.Elements<SheetData>().First();
					var excelSheet = new ExcelSheet
					{
						SheetData = sheetData,
						Sheet = sheet,
						WorksheetPart = worksheetPart,
						Worksheet = worksheet
					};
					// A sheet that is 50% done, with 33 already completed, reports 33 + 50 × 33 /
					// 100 = 49 overall.
					processSheet(i => progress(sheet.Name, curProgress + (i * sheetProgressScope / 100), i), excelSheet, workbookPart);
					curProgress += sheetProgressScope;
				}
			}
		}

		/// <summary>
		/// A cell counts as styled when its format has any border edge whose style is not None, or
		/// a pattern fill whose type is not None. Fonts, alignment and number formats alone do not
		/// make a cell worth emitting.
		/// </summary>
		private static bool NonDefaultStyle(WorkbookPart workbookPart, Cell cell)
		{
			Stylesheet s = workbookPart.WorkbookStylesPart.Stylesheet;
			CellFormats cellFormats = s.CellFormats;
			CellFormat cellFormat = cell.StyleIndex != null ? (CellFormat)cellFormats.ElementAt((int)cell.StyleIndex.Value) : null;
			if (cellFormat != null)
			{
				if (s.Borders.ElementAt((int)cellFormat.BorderId.Value).Elements<BorderPropertiesType>().Any(x => x != null && x.Style != null && x.Style.Value != BorderStyleValues.None))
				{
					return true;
				}
				Fill fill = (Fill)s.Fills.ElementAt((int)cellFormat.FillId.Value);
				if (fill.PatternFill.PatternType != null && fill.PatternFill.PatternType != PatternValues.None)
				{
					return true;
				}

			}
			return false;
		}

		/// <summary>
		/// True when the cell lies inside any table area of this sheet, even if that area's table
		/// was rejected.
		/// </summary>
		private static bool IsCellInTable(Dictionary<TableArea, Table> tables, ExcelSheet sheet, uint columnIndex, uint rowIndex)
		{
			return tables.Keys.FirstOrDefault(t => t.Sheet == sheet.Name && t.Contains(columnIndex, rowIndex)) != null;
		}

		/// <summary>
		/// Lays out one sheet into page and returns the next textbox number. Tables come from
		/// defined names; other cells become absolutely placed textboxes. In isCpl mode a running
		/// top offset replaces the sheet's row positions, so rows inside tables that have no table
		/// role can collapse. Pictures are converted last.
		/// </summary>
		private static int ConvertSheetToPage(ExcelSheet sheet, Func<int, bool> progress, WorkbookPart workbookPart, Report report, IRdlContainer page, bool isCpl, bool formulaAsText, int currentTbIndex)
		{
			WorksheetPart worksheetPart = sheet.WorksheetPart;
			SheetData sheetData = sheet.SheetData;
			int tbIndex = currentTbIndex;
			var columnsWidths = new LengthSequence(ColumnsWidths(worksheetPart, workbookPart));
			// Entry n of the positions is the left edge of column n: the first entry is 0 and each
			// later one adds the previous width.
			var columnsPositions = new LengthSequence(RunningValue(columnsWidths));
			var rowsHeights = new LengthSequence(RowsHeights(sheetData.Elements<Row>(), worksheetPart.Worksheet.SheetFormatProperties.DefaultRowHeight));
			var rowsPositions = new LengthSequence(RunningValue(rowsHeights));
			// Ranges whose reference cannot be parsed are dropped, so those cells are treated as
			// unmerged.
			var mergedRanges = (from item in worksheetPart.Worksheet.Elements<MergeCells>().ToList().SelectMany(x => x.ChildElements.Cast<MergeCell>()) select SpreadsheetUtils.ParseRange(item.Reference)).Where(range => range != null).ToArray();
			var tableAreas = GetTableAreas(SpreadsheetUtils.GetAreas(workbookPart)).
				Where(x => x.Sheet == sheet.Name).
				ToList();
			uint maxRowIndex = uint.MaxValue;
			// maxRowIndex becomes the first row break, if any, and only rows up to it are
			// converted. The rows are materialized because they are scanned again for merged-cell
			// corners.
			Row[] rows = RowsBeforeFirstBreak(sheetData, ref maxRowIndex).ToArray();
			var cellsMap = new CellsMap(rows);
			// The counter is shared by table cells and standalone textboxes, and the lambda
			// captures tbIndex itself. Table creation below therefore advances it before any cell
			// is visited, and the returned value includes those names.
			Func<TextBox> newTextBox = () => new TextBox { Name = EncodedStrings.hi(26631) + tbIndex++ };
			var tableCreator = new TableCreator(rowsHeights, rowsPositions, columnsWidths, columnsPositions, newTextBox, report, isCpl, maxRowIndex);
			// Tables are built up front, one per area. Rejected areas map to null so their cells
			// are still recognised and skipped rather than drawn as loose textboxes.
			var tables = tableAreas.ToDictionary(x => x, tableCreator.CreateEmptyTable, new TableAreaEqualityComparer());
			// Tables are added before any cell textbox, so they come first in the page's item
			// list.
			page.ReportItems.AddRange(tables.Select(x => x.Value).Where(x => x != null).Cast<ReportItem>());
			float normalSpaceSize = GetNormalSpaceSize(workbookPart);
			int rowsCount = rows.Count();
			if (rowsCount > 0)
			{
				int curProgress = 0;
				progress(curProgress);
				// Integer step per row: 40 rows give 2 per row, ending at 80, and more than 100
				// rows give 0.
				int step = 100 / rowsCount;
				// Running vertical position in points. It is used for textboxes and, in isCpl
				// mode, for table tops, so collapsed rows move later content up.
				double top = 0;
				long previousRowIndex = -1;
				foreach (Row r in rows.OrderBy(x => x.RowIndex.Value))
				{
					double rowHeightPt = r.Height ?? worksheetPart.Worksheet.SheetFormatProperties.DefaultRowHeight;
					uint rowIndex = r.RowIndex.Value - 1;
					// Rows missing from the sheet data take the default height. The previous index
					// starts at -1 so leading gaps count too: a first row at index 3 adds three
					// default rows, and indices 2 then 6 add three.
					long skippedRows = rowIndex - previousRowIndex - 1;
					if (skippedRows > 0)
					{
						top += worksheetPart.Worksheet.SheetFormatProperties.DefaultRowHeight.Value * skippedRows;
					}
					bool rowExcluded = false;
					bool rowUsed = false;
					// Pre-filters cells to those with a value, a visible style, the start of a
					// merged range, or a position inside a table.
					foreach (Cell c in r.Elements<Cell>().Where(x => x.CellValue != null || NonDefaultStyle(workbookPart, x)
						|| mergedRanges.Any(y => y.StartCol == SpreadsheetUtils.GetColumnIndex(x) && y.StartRow == rowIndex)
						|| IsCellInTable(tables, sheet, SpreadsheetUtils.GetColumnIndex(x), rowIndex)))
					{
						string cellData = GetCellData(c, workbookPart, formulaAsText);
						uint columnIndex = SpreadsheetUtils.GetColumnIndex(c);
						var mergedRange = mergedRanges.FirstOrDefault(x => x.StartCol == columnIndex && x.StartRow == rowIndex);
						// Skips a cell with no text that does not start a merge and is not in a
						// table, when it is either unstyled or covered by another cell's merged
						// range. This keeps the interior of merged blocks from producing their own
						// boxes.
						if (string.IsNullOrEmpty(cellData) && mergedRange == null
							&& (!NonDefaultStyle(workbookPart, c)
							|| mergedRanges.Any(x => x.StartCol <= columnIndex && x.StartRow <= rowIndex && x.StartCol + x.ColCount > columnIndex && x.StartRow + x.RowCount > rowIndex))
							&& !IsCellInTable(tables, sheet, columnIndex, rowIndex))
						{
							continue;
						}

						TableArea tableArea = tables.Keys.FirstOrDefault(t => t.Sheet == sheet.Name && t.Contains(columnIndex, rowIndex));
						if (tableArea != null)
						{
							var table = tables[tableArea];
							if (table != null)
							{
								if (isCpl)
								{
									// The first cell seen in a table moves the table's Top to the
									// current flowing offset, since rows above it may have
									// collapsed.
									if (!tableArea.PositionSpecified)
									{
										tableArea.PositionSpecified = true;
										table.Top = new Length(top, Length.Unit.Point);
									}
								}
								if (mergedRange != null)
								{
									tableArea.MergeTableCells(table, columnIndex, rowIndex, mergedRange);
								}
								if (isCpl)
								{
									// Marks the row as collapsible when the cell sits on a table
									// row with no header, footer or detail role; any cell on a row
									// with a role keeps the row.
									if (tableArea.IsRowExcluded(table, rowIndex))
									{
										rowExcluded = true;
									}
									else
									{
										rowUsed = true;
									}
								}
								// The textbox may be missing when the column falls past the row's
								// remaining cells after merging; the cell is then dropped.
								TextBox tb = tableArea.FindTextBox(table, columnIndex, rowIndex);
								if (tb != null)
								{
									tb.Value = ExpressionInfo.FromString(cellData);
									WriteCellStyle(workbookPart.WorkbookStylesPart.Stylesheet, workbookPart.ThemePart.Theme, c, tb.Style, workbookPart.SharedStringTablePart, cellsMap, rowIndex, normalSpaceSize);
								}
							}
						}
						else
						{
							Length width;
							Length height;
							if (mergedRange == null)
							{
								width = columnsWidths[columnIndex];
								height = new Length(rowHeightPt, Length.Unit.Point);
							}
							else
							{
								// A merged block's size is the sum of its columns' widths and
								// rows' heights, in points.
								width = new Length(Enumerable.Range((int)mergedRange.StartCol, (int)mergedRange.ColCount).Sum(x => columnsWidths[(uint)x].ToPoints()), Length.Unit.Point);
								height = new Length(Enumerable.Range((int)mergedRange.StartRow, (int)mergedRange.RowCount).Sum(x => rowsHeights[(uint)x].ToPoints()), Length.Unit.Point);
							}
							if (skippedRows > 0)
							{
								rowExcluded = false;
							}
							var tb = new TextBox
							{
								Name = EncodedStrings.hi(27296) + tbIndex++,
								Value = ExpressionInfo.FromString(cellData),
								Height = height,
								Top = new Length(top, Length.Unit.Point),
								Width = width,
								Left = columnsPositions[columnIndex]
							};
							// An expression that fails validation is only logged; the textbox is
							// still kept with that value.
							ValidationResults validationResult = tb.Value.Validate();
							if (validationResult.ErrorDetails != null && validationResult.ErrorDetails.Length > 0)
							{
								System.Diagnostics.Trace.TraceError(string.Format(Strings.ResourceString1, cellData));
							}
							// Items that do not fit the printable area are dropped and do not mark
							// the row as used.
							if (ItemBeyondReportArea(report, tb, isCpl))
							{
								continue;
							}
							if (mergedRange == null)
							{
								WriteCellStyle(workbookPart.WorkbookStylesPart.Stylesheet, workbookPart.ThemePart.Theme, c, tb.Style, workbookPart.SharedStringTablePart, cellsMap, rowIndex, normalSpaceSize);
							}
							else
							{
								// Merged blocks take their borders from the block's corner cells.
								// When a corner cannot be found, null is passed and the block gets
								// default styling.
								var multiCell = new MultiCell(mergedRange, rows);
								WriteCellStyle(workbookPart.WorkbookStylesPart.Stylesheet, workbookPart.ThemePart.Theme, multiCell.IsValid ? multiCell : null, tb.Style, workbookPart.SharedStringTablePart, normalSpaceSize);
							}
							rowUsed = true;
							page.ReportItems.Add(tb);
						}
					}

					// The non-short-circuit OR evaluates both flags. The offset grows unless the
					// row was marked excluded and nothing on it was used: a table row without a
					// role and no loose textbox collapses to zero height.
					if (!rowExcluded | rowUsed)
					{
						top += rowHeightPt;
					}
					// Cancelling returns immediately with the current counter, so no further rows
					// or pictures are converted for this sheet.
					if (!progress(curProgress += step))
					{
						return tbIndex;
					}
					previousRowIndex = rowIndex;
				}
			}
			// Pictures are moved up past collapsed table rows only in isCpl mode; fixed pages keep
			// the drawing positions.
			ConvertImages((string)sheet.Name, page, worksheetPart, report, isCpl ? image => FixImage(image, tables, rowsHeights, rowsPositions, columnsWidths, columnsPositions) : (Action<Image>)null);
			return tbIndex;
		}

		/// <summary>
		/// Finds the smallest row break id and limits the rows to those whose one-based RowIndex is
		/// not greater than it. A break without an id counts as uint.MaxValue. With no breaks every
		/// row is returned and maxRowIndex is left unchanged.
		/// </summary>
		private static IEnumerable<Row> RowsBeforeFirstBreak(SheetData sheetData, ref uint maxRowIndex)
		{
			var worksheet = sheetData.Parent as DocumentFormat.OpenXml.Spreadsheet.Worksheet;
			if (worksheet != null)
			{
				var rowBreaks = worksheet.OfType<DocumentFormat.OpenXml.Spreadsheet.RowBreaks>().FirstOrDefault();
				if (rowBreaks != null && rowBreaks.Any())
				{
					IEnumerable<DocumentFormat.OpenXml.Spreadsheet.Break> breaks = rowBreaks.OfType<DocumentFormat.OpenXml.Spreadsheet.Break>();
					uint index = breaks.Min(br => br.Id.HasValue ? br.Id.Value : uint.MaxValue);
					maxRowIndex = index;
					return sheetData.Elements<Row>().Where(r => r.RowIndex <= index);
				}
			}
			return sheetData.Elements<Row>();
		}

		/// <summary>
		/// The printable area is the page size minus the margins. An item fails when its right or
		/// bottom edge passes that area. Unless ignoreFixedSize is set, a data region must also fit
		/// with its FixedWidth and FixedHeight.
		/// </summary>
		private static bool ItemBeyondReportArea(Report report, ReportItem item, bool ignoreFixedSize)
		{
			var availableWidth = report.PageWidth - report.LeftMargin - report.RightMargin;
			if (item.Left + item.Width > availableWidth)
			{
				return true;
			}
			var availableHeight = report.PageHeight - report.TopMargin - report.BottomMargin;
			if (item.Top + item.Height > availableHeight)
			{
				return true;
			}
			if (ignoreFixedSize)
			{
				return false;
			}
			var dataRegion = item as DataRegion;
			return dataRegion != null && (dataRegion.Left + dataRegion.FixedWidth > availableWidth || dataRegion.Top + dataRegion.FixedHeight > availableHeight);
		}

		private static IEnumerable<Length> RowsHeights(IEnumerable<Row> rows, DoubleValue defaultRowHeightPt)
		{
			return SpreadsheetUtils.RowsHeights(rows, defaultRowHeightPt).Select(x => new Length((double)x, Length.Unit.Point));
		}

		/// <summary>
		/// Yields zero followed by running sums, so entry n is the total of the first n lengths.
		/// Widths 1, 2 and 3 give 0, 1, 3 and 6. It is lazy and endless when the input is endless.
		/// </summary>
		private static IEnumerable<Length> RunningValue(LengthSequence lengths)
		{
			var result = new Length(0, Length.Unit.Inch);
			yield return result;
			foreach (Length length in lengths)
			{
				result += length;
				yield return result;
			}
		}

		/// <summary>
		/// Builds a border from the OpenXML style, width and color. The color is resolved, then
		/// tinted, and then prefixed with a string from EncodedStrings after the alpha is removed.
		/// An unresolved color gives an empty color expression.
		/// </summary>
		private static Border ConvertBorder(Theme theme, Colors colors, DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.BorderStyleValues> style, DocumentFormat.OpenXml.Spreadsheet.Color color)
		{
			var borderColor = GetRgbColor(theme, colors, color);
			borderColor = UseTint(borderColor, color);
			return new Border(
				ExpressionInfo.FromString(GetBorderStyle(style.Value)),
				ExpressionInfo.FromString(GetBorderWidth(style.Value)),
					ExpressionInfo.FromString(!string.IsNullOrEmpty(borderColor) ? EncodedStrings.hi(27304) + ColorUtils.RemoveAlpha(borderColor) : string.Empty));
		}

		/// <summary>
		/// Returns the color unchanged when no tint is set, or when the color cannot be parsed as
		/// an HTML color, for example an empty string.
		/// </summary>
		private static string UseTint(string borderColor, DocumentFormat.OpenXml.Spreadsheet.Color color)
		{
			if (color == null || color.Tint == null)
			{
				return borderColor;
			}
			try
			{
				return System.Drawing.ColorTranslator.ToHtml(ColorUtils.Tint(System.Drawing.ColorTranslator.FromHtml("#" + borderColor), color.Tint.Value)).Replace("#", "");
			}
			catch (Exception)
			{
				return borderColor;
			}
		}

		/// <summary>
		/// Color resolution order: an explicit RGB value, then a theme color (hex value before a
		/// system color's last value), then an indexed color. Indexed colors use the stylesheet's
		/// own palette or DefaultIndexedColors. Anything else, such as an automatic color, gives an
		/// empty string.
		/// </summary>
		private static string GetRgbColor(Theme theme, Colors colors, DocumentFormat.OpenXml.Spreadsheet.Color color)
		{
			if (color.Rgb != null)
			{
				return color.Rgb.Value;
			}
			if (color.Theme != null)
			{
				var indexTheme = (int)color.Theme.Value;
				// Same light/dark swap as GetColorFromTheme, so a theme index of 0 reads the
				// second entry of the color scheme.
				switch (indexTheme)
				{
					case 0:
						indexTheme = 1;
						break;
					case 1:
						indexTheme = 0;
						break;
					case 2:
						indexTheme = 3;
						break;
					case 3:
						indexTheme = 2;
						break;
				}
				var currentColor = theme.ThemeElements.ColorScheme.ElementAt(indexTheme) as Color2Type;

				if (currentColor != null && currentColor.RgbColorModelHex != null && currentColor.RgbColorModelHex.Val != null && !string.IsNullOrEmpty(currentColor.RgbColorModelHex.Val.Value))
				{
					return currentColor.RgbColorModelHex.Val;
				}
				if (currentColor != null && currentColor.SystemColor != null && currentColor.SystemColor.LastColor != null)
				{
					return currentColor.SystemColor.LastColor.HasValue ? currentColor.SystemColor.LastColor.Value : (string)currentColor.SystemColor.Val;
				}
			}
			if (color.Indexed != null)
			{
				if (colors == null || colors.IndexedColors == null)
				{
					return DefaultIndexedColors[color.Indexed.Value];
				}
				else
				{
					return ((RgbColor)colors.IndexedColors.ElementAt((int)color.Indexed.Value)).Rgb;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Maps Excel border styles onto a few report style strings from EncodedStrings. Thin,
		/// Medium and Thick share one style and differ only in GetBorderWidth, and any unlisted
		/// style, including None, falls back to the default string.
		/// </summary>
		private static string GetBorderStyle(BorderStyleValues style)
		{
			switch (style)
			{
				case var _ when style == BorderStyleValues.Thin:
				case var _ when style == BorderStyleValues.Medium:
				case var _ when style == BorderStyleValues.Thick:
					return EncodedStrings.hi(28172);
				case var _ when style == BorderStyleValues.Dashed:
				case var _ when style == BorderStyleValues.MediumDashed:
					return EncodedStrings.hi(28402);
				case var _ when style == BorderStyleValues.Dotted:
					return EncodedStrings.hi(28409);
				case var _ when style == BorderStyleValues.Double:
					return EncodedStrings.hi(28384);
				case var _ when style == BorderStyleValues.DashDot:
				case var _ when style == BorderStyleValues.MediumDashDot:
				case var _ when style == BorderStyleValues.SlantDashDot:
					return EncodedStrings.hi(28391);
				case var _ when style == BorderStyleValues.DashDotDot:
				case var _ when style == BorderStyleValues.MediumDashDotDot:
					return EncodedStrings.hi(28399);
				default:
					return EncodedStrings.hi(28378);
			}
		}

		/// <summary>
		/// Picks one of three width strings: the thin group and unlisted styles share one, medium
		/// variants and Double share another, and Thick has its own.
		/// </summary>
		private static string GetBorderWidth(BorderStyleValues style)
		{
			switch (style)
			{
				case var _ when style == BorderStyleValues.Thin:
				case var _ when style == BorderStyleValues.Dashed:
				case var _ when style == BorderStyleValues.Dotted:
				case var _ when style == BorderStyleValues.DashDot:
				case var _ when style == BorderStyleValues.DashDotDot:
					return EncodedStrings.hi(28383);
				case var _ when style == BorderStyleValues.Medium:
				case var _ when style == BorderStyleValues.Double:
				case var _ when style == BorderStyleValues.MediumDashed:
				case var _ when style == BorderStyleValues.MediumDashDot:
				case var _ when style == BorderStyleValues.MediumDashDotDot:
				case var _ when style == BorderStyleValues.SlantDashDot:
					return EncodedStrings.hi(28355);
				case var _ when style == BorderStyleValues.Thick:
					return EncodedStrings.hi(28359);
				default:
					return EncodedStrings.hi(28383);
			}
		}

		/// <summary>
		/// Embeds every image part once per sheet under the name sheetName + relationship id. It
		/// then creates an Image for each picture in a two-cell anchor, referring to the same name
		/// through sheetName + embed id. Position and size come from the picture's transform, not
		/// from the anchor cells.
		/// </summary>
		private static void ConvertImages(string sheetName, IRdlContainer page, WorksheetPart worksheetPart, Report report, Action<Image> fixImageAction)
		{
			DrawingsPart drawingsPart = worksheetPart.DrawingsPart;
			if (drawingsPart == null)
			{
				return;
			}
			IEnumerable<ImagePart> imageParts = drawingsPart.ImageParts;
			SpreadsheetDrawing.WorksheetDrawing worksheetDrawing = drawingsPart.WorksheetDrawing;
			if (imageParts == null || worksheetDrawing == null)
			{
				return;
			}
			foreach (ImagePart imagePart in imageParts)
			{
				string partId = drawingsPart.GetIdOfPart(imagePart);
				using (Stream imageStream = imagePart.GetStream())
				{
					// Read may return fewer bytes than asked, so it loops until the buffer is full
					// or the stream ends.
					var imageBytes = new byte[imageStream.Length];
					int bytesRead = 0;
					while (bytesRead < imageBytes.Length)
					{
						int count = imageStream.Read(imageBytes, bytesRead, imageBytes.Length - bytesRead);
						if (count <= 0)
						{
							break;
						}
						bytesRead += count;
					}
					string imageData = Convert.ToBase64String(imageBytes);
					report.EmbeddedImages.Add(new EmbeddedImage
					{
						ImageData = imageData,
						Name = sheetName + partId,
						MIMEType = imagePart.ContentType
					});
				}
			}
			foreach (SpreadsheetDrawing.TwoCellAnchor anchor in worksheetDrawing.ChildElements.OfType<SpreadsheetDrawing.TwoCellAnchor>())
			{
				SpreadsheetDrawing.Picture picture = anchor.GetFirstChild<SpreadsheetDrawing.Picture>();
				if (picture != null)
				{
					StringValue pictureName = picture.NonVisualPictureProperties.NonVisualDrawingProperties.Name;
					OpenXmlDrawing.Transform2D transform = picture.GetFirstChild<SpreadsheetDrawing.ShapeProperties>().GetFirstChild<OpenXmlDrawing.Transform2D>();
					OpenXmlDrawing.Offset offset = transform.Offset;
					OpenXmlDrawing.Extents extents = transform.Extents;
					string embedId = picture.BlipFill.Blip.Embed.Value;
					// EMUs are divided as integers before the conversion, so 952500 × 12700-unit
					// extents give exactly 75 pt and any remainder is dropped.
					var image = new Image
					{
						Width = new Length((double)((long)extents.Cx / EMUS_PER_POINT), Length.Unit.Point),
						Height = new Length((double)((long)extents.Cy / EMUS_PER_POINT), Length.Unit.Point),
						Left = new Length((double)((long)offset.X / EMUS_PER_POINT), Length.Unit.Point),
						Top = new Length((double)((long)offset.Y / EMUS_PER_POINT), Length.Unit.Point),
						Sizing = ImageSizing.FitProportional,
						Name = pictureName,
						Source = ImageSource.Embedded,
						Value = (ExpressionInfo)(sheetName + embedId)
					};
					// Pictures that do not fit the printable area are left out of the page,
					// although their data stays embedded.
					if (!ItemBeyondReportArea(report, image, false))
					{
						if (fixImageAction != null)
						{
							fixImageAction(image);
						}
						page.ReportItems.Add(image);
					}
				}
			}
		}

		/// <summary>
		/// In isCpl mode, moves a picture up by the height that collapsed rows removed from the
		/// tables above it. Only the tables above that end lowest on the sheet are considered, and
		/// among them the smallest shrinkage is used. A table taking 100 pt on the sheet but built
		/// 60 pt high moves the picture up by 40 pt.
		/// </summary>
		private static void FixImage(Image image, Dictionary<TableArea, Table> tables, LengthSequence rowsHeights, LengthSequence rowsPositons, LengthSequence columnsWidths, LengthSequence columnsPositions)
		{
			TableArea[] tablesAbove = tables.Keys.Where(t => t.IsAbove(rowsHeights, rowsPositons, columnsWidths, columnsPositions, image.Left, image.Top, image.Width, image.Height)).ToArray();
			if (!tablesAbove.Any())
			{
				return;
			}
			uint maxEndRow = tablesAbove.Max(t => t.StartRow + t.RowCount - 1);
			tablesAbove = tablesAbove.Where(t => t.StartRow + t.RowCount - 1 == maxEndRow).ToArray();
			Length shift = tablesAbove.Min(t => t.GetTableHeight(rowsHeights) - tables[t].Height);
			image.Top = image.Top - shift;
		}

		/// <summary>
		/// Copies margins, orientation and paper size from the sheet into report. The paper is
		/// looked up among the installed printer's sizes, then in the PaperSizes table, and else
		/// taken from the default printer. Landscape swaps height and width at the end. Returns
		/// true when the sheet had margins or page setup, which tells ConvertToPage to keep these
		/// settings.
		/// </summary>
		private static bool WritePageSettings(DocumentFormat.OpenXml.Spreadsheet.Worksheet worksheet, Report report)
		{
			DocumentFormat.OpenXml.Spreadsheet.PageMargins pageMargins = worksheet.Elements<DocumentFormat.OpenXml.Spreadsheet.PageMargins>().FirstOrDefault();
			if (pageMargins != null)
			{
				// Sheet margins are stored in inches.
				report.LeftMargin = new Length((double)pageMargins.Left, Length.Unit.Inch);
				report.RightMargin = new Length((double)pageMargins.Right, Length.Unit.Inch);
				report.TopMargin = new Length((double)pageMargins.Top, Length.Unit.Inch);
				report.BottomMargin = new Length((double)pageMargins.Bottom, Length.Unit.Inch);
			}
			bool useDefaultPaper = true;
			DocumentFormat.OpenXml.Spreadsheet.PageSetup pageSetup = worksheet.Elements<DocumentFormat.OpenXml.Spreadsheet.PageSetup>().FirstOrDefault();
			if (pageSetup != null)
			{
				if (pageSetup.Orientation != null && pageSetup.Orientation.HasValue && pageSetup.Orientation.Value == OrientationValues.Landscape)
				{
					report.PaperOrientation = PaperOrientation.Landscape;
				}
				if (pageSetup.PaperSize != null)
				{
					// Looks the paper kind up among the installed printer's sizes, which are in
					// hundredths of an inch, so ×1440/100 gives twips. A printer that lists its
					// sizes as custom ones (CUPS under Mono) is matched by the kind's name, e.g. "A4".
					PaperSize paperSize = new PrinterSettings().PaperSizes.OfType<PaperSize>().FirstOrDefault(x => x.RawKind == pageSetup.PaperSize.Value || x.PaperName == ((PaperKind)pageSetup.PaperSize.Value).ToString());
					if (paperSize != null)
					{
						report.PageHeight = Length.FromTwips(paperSize.Height * 1440f / 100f, Length.Unit.Inch);
						report.PageWidth = Length.FromTwips(paperSize.Width * 1440f / 100f, Length.Unit.Inch);
						useDefaultPaper = false;
					}
					else if (pageSetup.PaperSize.Value < PaperSizes.GetLength(0) && pageSetup.PaperSize.Value != 48 && pageSetup.PaperSize.Value != 49)
					{
						report.PageHeight = GetPaperHeight(pageSetup.PaperSize.Value);
						report.PageWidth = GetPaperWidth(pageSetup.PaperSize.Value);
						useDefaultPaper = false;
					}
				}
			}
			if (useDefaultPaper)
			{
				var printDocument = new PrintDocument();
				// Printer sizes are in hundredths of an inch: a height of 1100 becomes 1100 × 1440
				// / 100 = 15840 twips, or 11 inches.
				report.PageHeight = Length.FromTwips(printDocument.PrinterSettings.DefaultPageSettings.PaperSize.Height * 1440f / 100f, Length.Unit.Inch);
				report.PageWidth = Length.FromTwips(printDocument.PrinterSettings.DefaultPageSettings.PaperSize.Width * 1440f / 100f, Length.Unit.Inch);
			}
			// Sizes from every source are portrait, so landscape is applied by swapping the two
			// dimensions.
			if (report.PaperOrientation == PaperOrientation.Landscape)
			{
				Length pageHeight = report.PageHeight;
				report.PageHeight = report.PageWidth;
				report.PageWidth = pageHeight;
			}
			return pageMargins != null || pageSetup != null;
		}

		/// <summary>
		/// Paper kinds are one-based, so kind n reads row n - 1. Column 1 holds the height and
		/// column 0 the width, each cast from its stored string to a Length.
		/// </summary>
		private static Length GetPaperHeight(uint value)
		{
			return (Length)PaperSizes[(int)value - 1, 1];
		}

		private static Length GetPaperWidth(uint value)
		{
			return (Length)PaperSizes[(int)value - 1, 0];
		}

		/// <summary>
		/// Builds one table row of the given height with colCount single-column cells, each holding
		/// a new TextBox from the shared factory.
		/// </summary>
		private static TableRow CreateRow(uint colCount, Length rowHeight, Func<TextBox> newTextBox)
		{
			var row = new TableRow { Height = rowHeight };
			row.TableCells.AddRange(Enumerable.Range(0, (int)colCount).Select(_ =>
			{
				var cell = new TableCell();
				cell.ReportItems.Add(newTextBox());
				return cell;
			}));
			return row;
		}

		/// <summary>
		/// Groups defined names that start with TableKey by base name (the text before the first
		/// '.') together with the sheet, so equal names on different sheets give separate tables.
		/// The table name is the key's text before its first '+'. Only groups that contain an area
		/// named exactly like the table are yielded.
		/// </summary>
		internal static IEnumerable<TableArea> GetTableAreas(IEnumerable<SpreadsheetUtils.NamedArea> namedAreas)
		{
			foreach (var areas in namedAreas
				.Where(x => x.RowCount > 0 && x.Name.StartsWith(TableKey))
				.GroupBy(x => x.Name.Split('.')[0] + EncodedStrings.hi(26656) + x.Sheet))
			{
				string tableName = areas.Key.Split('+')[0];
				SpreadsheetUtils.NamedArea first = areas.First();
				var tableArea = new TableArea
				{
					TableName = tableName,
					StartRow = first.StartRow,
					Sheet = first.Sheet,
					StartCol = first.StartCol,
					RowCount = first.RowCount,
					ColCount = first.ColCount
				};
				bool hasTableArea = false;
				// A lone area named exactly like the table splits itself: the first row becomes
				// the header when there are more than one, the next row holds details, and the
				// last row is the footer when there are more than two. Five rows starting at 10
				// give header 10, details 11 and footer 14; rows 12 and 13 get no role.
				if (areas.Count() == 1 && first.Name == tableName)
				{
					hasTableArea = true;
					if (first.RowCount > 1)
					{
						tableArea.HeaderRows.Add(first.StartRow);
					}
					tableArea.DetailsRows.Add(first.RowCount == 1 ? first.StartRow : first.StartRow + 1);
					if (first.RowCount > 2)
					{
						tableArea.FooterRows.Add(first.StartRow + first.RowCount - 1);
					}
				}
				else
				{
					foreach (SpreadsheetUtils.NamedArea area in areas)
					{
						string[] nameParts = area.Name.Split('.');
						if (nameParts.Length > 1)
						{
							string part = nameParts[1];
							// Each part area contributes only its first row to the matching role;
							// any further rows just widen the bounding box below.
							if (part.StartsWith(TableHeaderKey))
							{
								tableArea.HeaderRows.Add(area.StartRow);
							}
							else if (part.StartsWith(TableFooterKey))
							{
								tableArea.FooterRows.Add(area.StartRow);
							}
							else if (part.StartsWith(DetailKey))
							{
								tableArea.DetailsRows.Add(area.StartRow);
							}
							else
							{
								bool isGroupHeader = part.StartsWith(GroupHeaderKey);
								bool isGroupFooter = part.StartsWith(GroupFooterKey);
								if (isGroupFooter | isGroupHeader)
								{
									int groupNumber;
									try
									{
										// The group number is read after the first
										// GroupHeaderKey.Length characters of the part, for footer
										// parts as well.
										groupNumber = int.Parse(part.Substring(GroupHeaderKey.Length));
									}
									catch
									{
										System.Diagnostics.Trace.TraceError(string.Format(Strings.ResourceString4, isGroupFooter ? Strings.ResourceString2 : Strings.ResourceString3, part));
										// An unreadable group number is logged and the whole area
										// is skipped, so it does not widen the table either.
										continue;
									}
									EnsureGroups(tableArea, groupNumber);
									TableGroup tableGroup = tableArea.Groups[groupNumber - 1];
									if (isGroupFooter)
									{
										tableGroup.FooterRow = area.StartRow;
									}
									else
									{
										tableGroup.HeaderRow = area.StartRow;
									}
								}
							}
						}
						else if (nameParts.Length == 1 && nameParts[0] == tableName)
						{
							hasTableArea = true;
						}
						// The table's bounds grow to the union of all its areas. An area starting
						// at row 8 with 3 rows, added to a table at rows 10–14, moves the start to
						// 8 and the count to 7 (rows 8–14).
						if (tableArea.StartRow > area.StartRow)
						{
							tableArea.RowCount += tableArea.StartRow - area.StartRow;
							tableArea.StartRow = area.StartRow;
						}
						if (area.StartRow + area.RowCount > tableArea.StartRow + tableArea.RowCount)
						{
							tableArea.RowCount += area.StartRow + area.RowCount - (tableArea.StartRow + tableArea.RowCount);
						}
						if (tableArea.StartCol > area.StartCol)
						{
							tableArea.ColCount += tableArea.StartCol - area.StartCol;
							tableArea.StartCol = area.StartCol;
						}
						if (area.StartCol + area.ColCount > tableArea.StartCol + tableArea.ColCount)
						{
							tableArea.ColCount += area.StartCol + area.ColCount - (tableArea.StartCol + tableArea.ColCount);
						}
					}
				}
				if (hasTableArea)
				{
					// Groups that EnsureGroups created only as padding, with neither row set, are
					// dropped; the remaining groups keep their original numbers.
					tableArea.Groups = tableArea.Groups.Where(x => x.FooterRow.HasValue || x.HeaderRow.HasValue).ToList();
					yield return tableArea;
				}
			}
		}

		/// <summary>
		/// Pads the list so that Groups[groupNum - 1] exists. Requesting group 3 on an empty list
		/// adds groups 1, 2 and 3.
		/// </summary>
		private static void EnsureGroups(TableArea table, int groupNum)
		{
			while (table.Groups.Count < groupNum)
			{
				table.Groups.Add(new TableGroup { Number = (uint)(table.Groups.Count + 1) });
			}
		}

		/// <summary>
		/// Paper sizes indexed by paper kind minus one. Column 0 is the width and column 1 the
		/// height, each a string that GetPaperWidth and GetPaperHeight cast to a Length.
		/// </summary>
		private static readonly string[,] PaperSizes = new[,]
		{
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27282), EncodedStrings.hi(27287) },
			{ EncodedStrings.hi(27287), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27292) },
			{ EncodedStrings.hi(27265), EncodedStrings.hi(27308) },
			{ EncodedStrings.hi(27271), EncodedStrings.hi(27278) },
			{ EncodedStrings.hi(27509), EncodedStrings.hi(27516) },
			{ EncodedStrings.hi(27489), EncodedStrings.hi(27509) },
			{ EncodedStrings.hi(27489), EncodedStrings.hi(27509) },
			{ EncodedStrings.hi(27494), EncodedStrings.hi(27489) },
			{ EncodedStrings.hi(27501), EncodedStrings.hi(27474) },
			{ EncodedStrings.hi(27481), EncodedStrings.hi(27501) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27456) },
			{ EncodedStrings.hi(27461), EncodedStrings.hi(27468) },
			{ EncodedStrings.hi(27442), EncodedStrings.hi(27292) },
			{ EncodedStrings.hi(27282), EncodedStrings.hi(27287) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27447), EncodedStrings.hi(27455) },
			{ EncodedStrings.hi(27431), EncodedStrings.hi(27439) },
			{ EncodedStrings.hi(27413), EncodedStrings.hi(27419) },
			{ EncodedStrings.hi(27396), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27403), EncodedStrings.hi(27407) },
			{ EncodedStrings.hi(27287), EncodedStrings.hi(27638) },
			{ EncodedStrings.hi(27638), EncodedStrings.hi(27643) },
			{ EncodedStrings.hi(27643), EncodedStrings.hi(27616) },
			{ EncodedStrings.hi(27621), EncodedStrings.hi(27626) },
			{ EncodedStrings.hi(27631), EncodedStrings.hi(27606) },
			{ EncodedStrings.hi(27613), EncodedStrings.hi(27588) },
			{ EncodedStrings.hi(27606), EncodedStrings.hi(27613) },
			{ EncodedStrings.hi(27595), EncodedStrings.hi(27631) },
			{ EncodedStrings.hi(27595), EncodedStrings.hi(27606) },
			{ EncodedStrings.hi(27501), EncodedStrings.hi(27474) },
			{ EncodedStrings.hi(27481), EncodedStrings.hi(27501) },
			{ EncodedStrings.hi(27481), EncodedStrings.hi(27570) },
			{ EncodedStrings.hi(27621), EncodedStrings.hi(27577) },
			{ EncodedStrings.hi(27447), EncodedStrings.hi(27582) },
			{ EncodedStrings.hi(27556), EncodedStrings.hi(27564) },
			{ EncodedStrings.hi(27538), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27547) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27456) },
			{ EncodedStrings.hi(27501), EncodedStrings.hi(27474) },
			{ EncodedStrings.hi(27520), EncodedStrings.hi(27494) },
			{ EncodedStrings.hi(27525), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27442), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27529), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27626), EncodedStrings.hi(27626) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27534), EncodedStrings.hi(27547) },
			{ EncodedStrings.hi(27534), EncodedStrings.hi(27529) },
			{ EncodedStrings.hi(27766), EncodedStrings.hi(27774) },
			{ EncodedStrings.hi(27747), EncodedStrings.hi(27754) },
			{ EncodedStrings.hi(27729), EncodedStrings.hi(27282) },
			{ EncodedStrings.hi(27489), EncodedStrings.hi(27509) },
			{ EncodedStrings.hi(27534), EncodedStrings.hi(27547) },
			{ EncodedStrings.hi(27737), EncodedStrings.hi(27712) },
			{ EncodedStrings.hi(27719), EncodedStrings.hi(27726) },
			{ EncodedStrings.hi(27308), EncodedStrings.hi(27701) },
			{ EncodedStrings.hi(27489), EncodedStrings.hi(27709) },
			{ EncodedStrings.hi(27494), EncodedStrings.hi(27489) },
			{ EncodedStrings.hi(27682), EncodedStrings.hi(27689) },
			{ EncodedStrings.hi(27754), EncodedStrings.hi(27664) },
			{ EncodedStrings.hi(27671), EncodedStrings.hi(27678) },
			{ EncodedStrings.hi(27653), EncodedStrings.hi(27660) },
			{ EncodedStrings.hi(27516), EncodedStrings.hi(27891) },
			{ EncodedStrings.hi(27509), EncodedStrings.hi(27516) },
			{ EncodedStrings.hi(27754), EncodedStrings.hi(27664) },
			{ EncodedStrings.hi(27898), EncodedStrings.hi(27494) },
			{ EncodedStrings.hi(27873), EncodedStrings.hi(27494) },
			{ EncodedStrings.hi(27880), EncodedStrings.hi(27887) },
			{ EncodedStrings.hi(27606), EncodedStrings.hi(27613) },
			{ EncodedStrings.hi(27862), EncodedStrings.hi(27678) },
			{ EncodedStrings.hi(27869), EncodedStrings.hi(27843) },
			{ EncodedStrings.hi(27282), EncodedStrings.hi(27308) },
			{ EncodedStrings.hi(27850), EncodedStrings.hi(27509) },
			{ EncodedStrings.hi(27509), EncodedStrings.hi(27825) },
			{ EncodedStrings.hi(27825), EncodedStrings.hi(27494) },
			{ EncodedStrings.hi(27832), EncodedStrings.hi(27689) },
			{ EncodedStrings.hi(27689), EncodedStrings.hi(27682) },
			{ EncodedStrings.hi(27494), EncodedStrings.hi(27839) },
			{ EncodedStrings.hi(27494), EncodedStrings.hi(27898) },
			{ EncodedStrings.hi(27494), EncodedStrings.hi(27873) },
			{ EncodedStrings.hi(27887), EncodedStrings.hi(27880) },
			{ EncodedStrings.hi(27814), EncodedStrings.hi(27821) },
			{ EncodedStrings.hi(27678), EncodedStrings.hi(27862) },
			{ EncodedStrings.hi(27843), EncodedStrings.hi(27869) },
			{ EncodedStrings.hi(27796), EncodedStrings.hi(27682) },
			{ EncodedStrings.hi(27682), EncodedStrings.hi(27796) },
			{ EncodedStrings.hi(27547), EncodedStrings.hi(27282) },
		};

	}
}
