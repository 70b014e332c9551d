/*
 * Converts between zero-based row and column indexes and A1-style names, and measures a range's
 * position and size. Rows run 0..1048575 and columns 0..16383. The name parsers reject empty,
 * over-long or malformed text with ArgumentException, and reject out-of-range results with
 * ArgumentOutOfRangeException. Both boundary methods share MeasureRange, which adds up run sizes
 * through SumSegments.
 */
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{

	public static class CellInfo
	{
		public static string RowIndexToName(int index)
		{
			if (index < 0 || index >= 1048576)
			{
				throw new ArgumentOutOfRangeException();
			}
			// Row names are one-based, so index 0 gives "1" and index 1048575 gives "1048576".
			return (index + 1).ToString();
		}

		public static int RowNameToIndex(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidRowName2);
			}
			// The longest legal row name is the absolute "$1048576", so longer text is rejected
			// before the regex runs.
			int length = "$1048576".Length;
			if (name.Length > length)
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidRowName2);
			}
			Match match = Regex.Match(name, "^\\$?(\\d+)$", RegexOptions.CultureInvariant);
			if (!match.Success)
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidRowName2);
			}
			// "$12" captures "12" and yields index 11; "0" parses to -1, which the range check
			// below rejects.
			int num = int.Parse(match.Groups[1].Value, InvariantFormats.e) - 1;
			if (num < 0 || num >= 1048576)
			{
				throw new ArgumentOutOfRangeException();
			}
			return num;
		}

		public static string ColumnIndexToName(int index)
		{
			if (index < 0 || index >= 16384)
			{
				throw new ArgumentOutOfRangeException();
			}
			return CellAddressing.ToColumnName(index);
		}

		public static int ColumnNameToIndex(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidColumnName2);
			}
			int length = "$XFD".Length;
			if (name.Length > length)
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidColumnName2);
			}
			Match match = Regex.Match(name, "^\\$?([a-zA-Z]+)$", RegexOptions.CultureInvariant);
			if (!match.Success)
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidColumnName2);
			}
			int num = CellAddressing.GetColumnIndex(match.Groups[1].Value);
			if (num < 0 || num >= 16384)
			{
				throw new ArgumentOutOfRangeException();
			}
			return num;
		}

		public static string CellIndexToName(int row, int column)
		{
			return ColumnIndexToName(column) + RowIndexToName(row);
		}

		public static void CellNameToIndex(string name, out int row, out int column)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidCellName2);
			}
			int length = "$XFD$1048576".Length;
			if (name.Length > length)
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidCellName2);
			}
			// Column letters and row digits each take an optional "$", so "B3", "$B$3" and "b$3"
			// all match. Each captured part then goes through the single-name parsers, which apply
			// their own range checks.
			Match match = Regex.Match(name, "^\\$?([a-zA-Z]+)\\$?(\\d+)$", RegexOptions.CultureInvariant);
			if (!match.Success)
			{
				throw new ArgumentException(ResourceStrings.ExceptionInvalidCellName2);
			}
			string value = match.Groups[1].Value;
			string value2 = match.Groups[2].Value;
			row = RowNameToIndex(value2);
			column = ColumnNameToIndex(value);
		}

		[Obsolete]
		public static Rectangle GetRangeBoundary(IRange range)
		{
			MeasureRange(range, out var x, out var y, out var width, out var height);
			return new Rectangle((int)x, (int)y, (int)width, (int)height);
		}

		public static RectangleF GetAccurateRangeBoundary(IRange range)
		{
			MeasureRange(range, out var x, out var y, out var width, out var height);
			return new RectangleF((float)x, (float)y, (float)width, (float)height);
		}

		private static void MeasureRange(IRange range, out double x, out double y, out double width, out double height)
		{
			Worksheet3 sheet = (Worksheet3)((Worksheet2)range.Worksheet).Core;
			// Column widths are read from ColumnAxis2 runs and summed as they are. Row heights are
			// read from ColumnAxis runs and converted from pixels to points below.
			RangeMap<double> columnWidths = sheet.ColumnAxis2.GetSizeRuns(ExportFormat.Screen);
			RangeMap<double> rowHeights = sheet.ColumnAxis.GetSizeRuns(ExportFormat.Pdf);
			int firstColumn = sheet.ColumnAxis2.GetOffset(range.Column);
			int lastColumn = sheet.ColumnAxis2.GetOffset(range.Column + range.ColumnCount) - 1;
			int firstRow = sheet.ColumnAxis.GetOffset(range.Row);
			int lastRow = sheet.ColumnAxis.GetOffset(range.Row + range.RowCount) - 1;
			// x sums every position before the range. When firstColumn is 0 the span is 0..-1,
			// SumSegments adds nothing, and x is 0.
			x = SumSegments(columnWidths, 0, firstColumn - 1);
			width = SumSegments(columnWidths, firstColumn, lastColumn);
			y = FormulaUtil.PixelsToPoints(SumSegments(rowHeights, 0, firstRow - 1));
			height = FormulaUtil.PixelsToPoints(SumSegments(rowHeights, firstRow, lastRow));
		}

		/// <summary>
		/// Each map entry is a run of Length positions that share the size Tag. The sum adds Tag
		/// times the run's overlap with the inclusive span first..last. Example: runs of 3×20 and
		/// 2×15 with span 2..3 overlap one position of each, giving 20 + 15 = 35.
		/// </summary>
		private static double SumSegments(RangeMap<double> map, int first, int last)
		{
			int segmentStart = 0;
			int segmentEnd = 0;
			double total = 0.0;
			for (int index = 0; index < map.Count; index++)
			{
				segmentEnd += map[index].Length;
				if (first < segmentEnd && last >= segmentStart)
				{
					int from = Math.Max(segmentStart, first);
					int to = Math.Min(segmentEnd - 1, last);
					total += map[index].Tag * (to - from + 1);
				}
				segmentStart = segmentEnd;
				// Runs are visited in order, so the loop stops once the span ends before the next
				// run starts.
				if (last < segmentStart)
				{
					break;
				}
			}
			return total;
		}
	}
}
