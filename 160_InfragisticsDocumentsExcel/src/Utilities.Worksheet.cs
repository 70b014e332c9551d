using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.Charts;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.OfficeOpenXml.Excel;
using ImageFormat = Infragistics.Imaging.ImageFormat;

namespace Infragistics.Documents.Excel
{
	internal static partial class Utilities
	{
		#region Arguments

		internal static ArgumentOutOfRangeException CreateArgumentOutOfRangeException(string paramName, object actualValue, string message)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, message);
		}

		/// <summary>Reads an A1 cell address such as "B3"; false where the text is none.</summary>
		internal static bool ParseA1CellAddress(string address, WorkbookFormat format, CultureInfo culture, out short columnIndex, out int rowIndex)
		{
			return TryParseCellAddress(address, out rowIndex, out columnIndex);
		}

		/// <summary>The region of an A1 address ("B3:D7" or "B3") on the worksheet.</summary>
		internal static WorksheetRegion ParseA1RegionAddress(string address, Worksheet worksheet, CultureInfo culture)
		{
			return worksheet.GetRegion(address, CellReferenceMode.A1);
		}

		/// <summary>The target of a link to a file as a path: a file: uri gives its local path.</summary>
		internal static Uri CleanUri(Uri uri)
		{
			if (uri != null && uri.IsAbsoluteUri && uri.IsFile)
				return new Uri(uri.LocalPath, UriKind.RelativeOrAbsolute);

			return uri;
		}

		/// <summary>A file name as a relationship's target writes it, with the characters a uri can't hold escaped.</summary>
		internal static string EscapeFileName(string fileName)
		{
			return Uri.EscapeUriString(fileName);
		}

		/// <summary>A file name read from a relationship's target, its escaped characters restored.</summary>
		internal static string UnescapeFileName(string fileName)
		{
			return Uri.UnescapeDataString(fileName);
		}

		/// <summary>The separator of the folders of a path on this machine.</summary>
		internal static char PathDirectorySeparatorChar { get { return Path.DirectorySeparatorChar; } }

		internal static PointF CreatePointF(float x, float y)
		{
			return new PointF(x, y);
		}

		/// <summary>A sheet's background picture as an image part takes it.</summary>
		internal static ExcelImage ToImage(Image image, Infragistics.Imaging.ImageFormat preferredFormat)
		{
			return ExcelImage.FromNativeImage(image).ToImage(preferredFormat);
		}

		/// <summary>The color as HTML writes it: #rrggbb.</summary>
		internal static string ColorToHtml(Color color)
		{
			return "#" + color.R.ToString("x2") + color.G.ToString("x2") + color.B.ToString("x2");
		}

		/// <summary>The picture of an image part, as a sheet's background takes it.</summary>
		internal static ExcelImage ToBitmap(Serialization.Excel2007.XLSX.ImageHolder imageHolder)
		{
			return imageHolder.Image;
		}

		/// <summary>
		/// Makes a zoom read from a file a magnification the display options take: 0 (the file's
		/// "not set") is 100 percent, others are brought into 10 to 400 percent.
		/// </summary>
		internal static void EnsureMagnificationIsValid(ref int magnification)
		{
			if (magnification == 0)
				magnification = 100;
			else
				magnification = Math.Max(10, Math.Min(400, magnification));
		}

		/// <summary>Refuses a value that is not one of the enum's members.</summary>
		internal static void VerifyEnumValue<T>(T value, string paramName = "value") where T : struct
		{
			if (Enum.IsDefined(typeof(T), value) == false)
				throw new InvalidEnumArgumentException(paramName, Convert.ToInt32(value, CultureInfo.InvariantCulture), typeof(T));
		}

		internal static void VerifyRowIndex(Worksheet worksheet, int rowIndex, string paramName)
		{
			if (rowIndex < 0 || rowIndex >= worksheet.Rows.MaxCount)
				throw new ArgumentOutOfRangeException(paramName, rowIndex, GetString("LE_ArgumentOutOfRangeException_RowIndex"));
		}

		internal static void VerifyColumnIndex(Worksheet worksheet, int columnIndex, string paramName)
		{
			if (columnIndex < 0 || columnIndex >= worksheet.Columns.MaxCount)
				throw new ArgumentOutOfRangeException(paramName, columnIndex, GetString("LE_ArgumentOutOfRangeException_ColumnIndex"));
		}

		internal static void VerifyWorksheetColumnWidthUnit(WorksheetColumnWidthUnit units)
		{
			VerifyEnumValue(units, "units");
		}

		/// <summary>Reports a state the code does not expect; the check only runs in debug builds.</summary>
		[System.Diagnostics.Conditional("DEBUG")]
		internal static void DebugFail(string message)
		{
			System.Diagnostics.Debug.Fail(message);
		}

		#endregion // Arguments

		#region Cultures and references

		internal static CultureInfo CurrentCulture { get { return CultureInfo.CurrentCulture; } }

		/// <summary>The prefix a reference to the workbook's sheet carries, such as "'My Sheet'!".</summary>
		internal static string CreateReferenceString(string workbookPath, string sheetName)
		{
			string prefix = FormulaUtilities.CellAddress.GetSheetPrefix(sheetName);
			if (string.IsNullOrEmpty(workbookPath))
				return prefix;

			return "'[" + workbookPath + "]" + sheetName.Replace("'", "''") + "'!";
		}

		/// <summary>Reads an A1 cell address such as "B3" or "$B$3".</summary>
		internal static bool TryParseCellAddress(string address, out int rowIndex, out short columnIndex)
		{
			rowIndex = -1;
			columnIndex = -1;
			Match match = CellAddressPattern.Match(address ?? string.Empty);
			if (match.Success == false)
				return false;

			int column = 0;
			foreach (char letter in match.Groups[1].Value.ToUpperInvariant())
				column = column * 26 + (letter - 'A' + 1);

			int row;
			if (int.TryParse(match.Groups[2].Value, NumberStyles.None, CultureInfo.InvariantCulture, out row) == false)
				return false;

			if (row < 1 || row > Workbook.MaxExcel2007RowCount || column > Workbook.MaxExcel2007ColumnCount)
				return false;

			rowIndex = row - 1;
			columnIndex = (short)(column - 1);
			return true;
		}

		private static readonly Regex CellAddressPattern = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");
		private static readonly Regex R1C1AddressPattern = new Regex(@"^R(\[-?[0-9]+\]|[0-9]*)C(\[-?[0-9]+\]|[0-9]*)$", RegexOptions.IgnoreCase);

		/// <summary>
		/// Reads a cell ("B3") or region ("B3:D7") address in the reference mode. A single cell
		/// gives a last row of -1; text that is no address gives a first row of -1. R1C1
		/// references without a number are read from the origin cell.
		/// </summary>
		internal static void ParseRegionAddress(string address, WorkbookFormat format, CellReferenceMode cellReferenceMode, CultureInfo culture,
			WorksheetRow originRow, short originColumnIndex, out int firstRowIndex, out short firstColumnIndex, out int lastRowIndex, out short lastColumnIndex)
		{
			firstRowIndex = lastRowIndex = -1;
			firstColumnIndex = lastColumnIndex = -1;
			if (string.IsNullOrEmpty(address))
				return;

			string[] parts = address.Trim().Split(':');
			if (parts.Length > 2)
				return;

			int row1, row2;
			short column1, column2;
			if (TryParseAddressPart(parts[0], format, cellReferenceMode, originRow, originColumnIndex, out row1, out column1) == false)
				return;

			if (parts.Length == 1)
			{
				firstRowIndex = row1;
				firstColumnIndex = column1;
				return;
			}

			if (TryParseAddressPart(parts[1], format, cellReferenceMode, originRow, originColumnIndex, out row2, out column2) == false)
				return;

			firstRowIndex = Math.Min(row1, row2);
			lastRowIndex = Math.Max(row1, row2);
			firstColumnIndex = Math.Min(column1, column2);
			lastColumnIndex = Math.Max(column1, column2);
		}

		private static bool TryParseAddressPart(string text, WorkbookFormat format, CellReferenceMode cellReferenceMode, WorksheetRow originRow, short originColumnIndex, out int rowIndex, out short columnIndex)
		{
			text = text.Trim();
			rowIndex = -1;
			columnIndex = -1;

			if (cellReferenceMode != CellReferenceMode.R1C1 && TryParseCellAddress(text, out rowIndex, out columnIndex))
				return rowIndex < Workbook.GetMaxRowCount(format) && columnIndex < Workbook.GetMaxColumnCount(format);

			if (cellReferenceMode == CellReferenceMode.A1)
				return false;

			Match match = R1C1AddressPattern.Match(text);
			if (match.Success == false)
				return false;

			int? row = ReadR1C1Part(match.Groups[1].Value, originRow != null ? originRow.Index : (int?)null);
			int? column = ReadR1C1Part(match.Groups[2].Value, originColumnIndex >= 0 ? originColumnIndex : (int?)null);
			if (row == null || column == null || row < 0 || column < 0 || row >= Workbook.GetMaxRowCount(format) || column >= Workbook.GetMaxColumnCount(format))
			{
				rowIndex = -1;
				columnIndex = -1;
				return false;
			}

			rowIndex = row.Value;
			columnIndex = (short)column.Value;
			return true;
		}

		// "3" is the third row; "[1]" and "" are relative to the origin, which must then be known.
		private static int? ReadR1C1Part(string text, int? origin)
		{
			if (text.StartsWith("[", StringComparison.Ordinal))
				return origin.HasValue ? origin.Value + int.Parse(text.Trim('[', ']'), CultureInfo.InvariantCulture) : (int?)null;

			if (text.Length == 0)
				return origin;

			return int.Parse(text, CultureInfo.InvariantCulture) - 1;
		}

		/// <summary>
		/// Reads regions, such as "A1:B5,Sheet2!D1:D5", into the list as (worksheet, address,
		/// sheet name) entries and returns them as one formula. A part that is no region throws
		/// an ArgumentException with the resource key.
		/// </summary>
		internal static Formula ParseRegionAddressAsFormula(string regionText, Sheet sheet, int originRowIndex, short originColumnIndex,
			CellReferenceMode cellReferenceMode, string paramName, string errorResourceKey,
			List<Tuple<Worksheet, WorksheetRegionAddress, string>> regions, List<WorksheetRegion> regionObjects, FormulaType formulaType)
		{
			if (string.IsNullOrEmpty(regionText))
				throw new ArgumentException(GetString(errorResourceKey), paramName);

			// On a chart sheet, which has no cells, a region without a sheet name has no worksheet.
			Worksheet worksheet = sheet as Worksheet;
			Workbook workbook = sheet.Workbook;
			char union = FormulaParser.GetUnionOperatorResolved(sheet.Culture);
			WorksheetRow originRow = worksheet == null ? null
				: worksheet.Rows.GetIfCreated(originRowIndex) ?? new WorksheetRow(worksheet, originRowIndex);

			foreach (string part in SplitOutsideQuotes(regionText.TrimStart('='), union))
			{
				string address = part.Trim();
				string sheetName = null;
				Worksheet regionSheet = worksheet;
				int bang = address.LastIndexOf('!');
				if (bang > 0)
				{
					sheetName = address.Substring(0, bang).Trim('\'').Replace("''", "'");
					address = address.Substring(bang + 1);
					regionSheet = workbook != null && workbook.Worksheets.Exists(sheetName) ? workbook.Worksheets[sheetName] : null;
				}

				int firstRow, lastRow;
				short firstColumn, lastColumn;
				ParseRegionAddress(address, workbook != null ? workbook.CurrentFormat : WorkbookFormat.Excel2007, cellReferenceMode,
					sheet.Culture, originRow, originColumnIndex, out firstRow, out firstColumn, out lastRow, out lastColumn);

				if (firstRow < 0)
					throw new ArgumentException(GetString(errorResourceKey), paramName);

				if (lastRow < 0)
				{
					lastRow = firstRow;
					lastColumn = firstColumn;
				}

				WorksheetRegionAddress regionAddress = new WorksheetRegionAddress(firstRow, lastRow, firstColumn, lastColumn);
				if (regions != null)
					regions.Add(Tuple.Create(regionSheet, regionAddress, sheetName));
				if (regionObjects != null && regionSheet != null)
					regionObjects.Add(regionSheet.GetCachedRegion(regionAddress));
			}

			string formulaText = "=" + regionText.TrimStart('=');
			FormulaParseException exception;
			Formula formula = FormulaParser.ParseFormula(formulaText.Replace(union, ','), cellReferenceMode == CellReferenceMode.R1C1 ? CellReferenceMode.A1 : cellReferenceMode,
				formulaType, workbook != null ? workbook.CurrentFormat : WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, null, originRowIndex, originColumnIndex, out exception);
			return formula;
		}

		private static IEnumerable<string> SplitOutsideQuotes(string text, char separator)
		{
			int start = 0;
			bool inQuotes = false;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\'')
					inQuotes = !inQuotes;
				else if (text[i] == separator && inQuotes == false)
				{
					yield return text.Substring(start, i - start);
					start = i + 1;
				}
			}
			yield return text.Substring(start);
		}

		/// <summary>
		/// Cuts the data regions into lines, one per series or sparkline: rows where linesAreRows,
		/// else columns. The extent callback hears the number of cells of each line; a line is
		/// handed on with its worksheet, the location cell it belongs to (where a location is
		/// given), its cells and the name of its sheet. Data that can't be cut for the location
		/// is handed on whole through the other callback.
		/// </summary>
		internal static void SplitRegions(Sheet sheet, string dataRange, bool linesAreRows, bool linesFollowLocation,
			WorksheetRegion location, CellReferenceMode cellReferenceMode, Action<int> extentCallback, Action wholeDataCallback,
			Action<Worksheet, WorksheetRegionAddress, WorksheetRegionAddress, string> lineCallback)
		{
			// A chart sheet has no cells, so its references need the sheet name; they are read as
			// from a sheet without cells of its own.
			List<Tuple<Worksheet, WorksheetRegionAddress, string>> regions = new List<Tuple<Worksheet, WorksheetRegionAddress, string>>();
			ParseRegionAddressAsFormula(dataRange, sheet, 0, 0, cellReferenceMode, "dataRange", "LE_InvalidRegion", regions, null, FormulaType.Formula);

			if (linesFollowLocation && location != null)
				linesAreRows = location.Width == 1;

			List<Tuple<Worksheet, WorksheetRegionAddress, string>> lines = new List<Tuple<Worksheet, WorksheetRegionAddress, string>>();
			int extent = 0;
			foreach (Tuple<Worksheet, WorksheetRegionAddress, string> region in regions)
			{
				WorksheetRegionAddress address = region.Item2;
				extent = Math.Max(extent, linesAreRows ? address.Width : address.Height);
				int count = linesAreRows ? address.Height : address.Width;
				for (int i = 0; i < count; i++)
				{
					WorksheetRegionAddress line = linesAreRows
						? new WorksheetRegionAddress(address.FirstRowIndex + i, address.FirstRowIndex + i, address.FirstColumnIndex, address.LastColumnIndex)
						: new WorksheetRegionAddress(address.FirstRowIndex, address.LastRowIndex, (short)(address.FirstColumnIndex + i), (short)(address.FirstColumnIndex + i));
					lines.Add(Tuple.Create(region.Item1, line, region.Item3));
				}
			}

			extentCallback(extent);

			if (location != null && (location.Width * location.Height) != lines.Count)
			{
				wholeDataCallback();
				return;
			}

			int index = 0;
			foreach (Tuple<Worksheet, WorksheetRegionAddress, string> line in lines)
			{
				WorksheetRegionAddress lineLocation = WorksheetRegionAddress.InvalidReference;
				if (location != null)
				{
					int rowIndex = location.FirstRow + (location.Width == 1 ? index : 0);
					int columnIndex = location.FirstColumn + (location.Width == 1 ? 0 : index);
					lineLocation = new WorksheetRegionAddress(rowIndex, rowIndex, (short)columnIndex, (short)columnIndex);
				}

				lineCallback(line.Item1, lineLocation, line.Item2, line.Item3);
				index++;
			}
		}

		#endregion // Cultures and references

		#region Values

		/// <summary>True for an empty value: null or the empty string left by a calculation.</summary>
		internal static bool IsNullResolved(object value)
		{
			return value == null || value is DBNull;
		}

		internal static bool IsNumber(object value)
		{
			return value is double || value is int || value is float || value is decimal || value is long || value is short || value is byte
				|| value is uint || value is ushort || value is ulong || value is sbyte;
		}

		/// <summary>The number a cell value stands for: numbers, dates (as serial numbers) and booleans.</summary>
		internal static bool TryGetNumericValue(Workbook workbook, object value, out double number)
		{
			number = 0;
			if (value == null)
				return false;

			if (value is DateTime)
			{
				double? serial = ExcelCalcValue.DateTimeToExcelDate(workbook, (DateTime)value);
				number = serial ?? 0;
				return serial.HasValue;
			}

			if (value is TimeSpan)
			{
				number = ((TimeSpan)value).TotalDays;
				return true;
			}

			if (IsNumber(value))
			{
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}

			return false;
		}

		/// <summary>The number the calculation reads a cell value as; text only where it reads as a number.</summary>
		internal static bool TryConvertToCalcDouble(object value, Workbook workbook, CultureInfo culture, bool allowBooleans, out double number)
		{
			number = 0;
			if (value == null)
				return false;

			if (value is bool)
			{
				number = (bool)value ? 1 : 0;
				return allowBooleans;
			}

			if (TryGetNumericValue(workbook, value, out number))
				return true;

			string text = value as string;
			if (text == null)
			{
				FormattedString formatted = value as FormattedString;
				text = formatted != null ? formatted.UnformattedString : null;
			}

			return text != null && double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture, out number);
		}

		/// <summary>A defaultable boolean as a boolean; null for Default.</summary>
		internal static bool? ToBoolean(ExcelDefaultableBoolean value)
		{
			switch (value)
			{
				case ExcelDefaultableBoolean.True: return true;
				case ExcelDefaultableBoolean.False: return false;
				default: return null;
			}
		}

		internal static object GetWeakReferenceTarget(WeakReference reference)
		{
			return reference != null ? reference.Target : null;
		}

		/// <summary>
		/// Finds the region in the list of weakly held regions, kept sorted by the comparer, and
		/// returns its index; the complement of where it belongs where the list lacks it. An equal
		/// region found is handed back unless duplicates are allowed.
		/// </summary>
		internal static int BinarySearch(List<WeakReference> list, WorksheetRegion item, IComparer<WorksheetRegion> comparer, bool allowDuplicates, out WorksheetRegion foundItem)
		{
			foundItem = null;
			int low = 0, high = list.Count - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				WorksheetRegion current = GetWeakReferenceTarget(list[middle]) as WorksheetRegion;
				int comparison = current == null ? -1 : comparer.Compare(current, item);
				if (current == null)
				{
					// A collected entry sorts first; the entries to either side decide.
					low = middle + 1;
					continue;
				}

				if (comparison == 0)
				{
					if (allowDuplicates)
						return ~(middle + 1);

					foundItem = current;
					return middle;
				}

				if (comparison < 0)
					low = middle + 1;
				else
					high = middle - 1;
			}

			return ~low;
		}

		/// <summary>Removes the cell of the row and column from the list; true where it was there.</summary>
		internal static bool RemoveCell(List<WorksheetCell> cells, WorksheetRow row, short columnIndex)
		{
			if (cells == null || row == null)
				return false;

			for (int i = cells.Count - 1; i >= 0; i--)
			{
				WorksheetCell cell = cells[i];
				if (cell.Row == row && cell.ColumnIndexInternal == columnIndex)
				{
					cells.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>Removes the cells that left their worksheet from the list.</summary>
		internal static void RemoveDisconnectedCells(List<WorksheetCell> cells)
		{
			if (cells != null)
				cells.RemoveAll(cell => cell.Worksheet == null);
		}

		#endregion // Values

		#region Statistics of regions

		private static List<double> GetNumbers(Workbook workbook, IEnumerable<WorksheetRegion> regions)
		{
			List<double> numbers = new List<double>();
			foreach (object value in regions.GetCellValues(true))
			{
				double number;
				if (value != null && value is bool == false && TryGetNumericValue(workbook, value, out number))
					numbers.Add(number);
			}
			return numbers;
		}

		/// <summary>The average of the numbers of the regions; 0 where there are none.</summary>
		internal static double CalculateAverage(Workbook workbook, IEnumerable<WorksheetRegion> regions)
		{
			List<double> numbers = GetNumbers(workbook, regions);
			return numbers.Count == 0 ? 0 : CalcFunctionUtilities.Mean(numbers.Count, CalcFunctionUtilities.Sum(numbers));
		}

		/// <summary>The standard deviation of the numbers of the regions as a sample.</summary>
		internal static double CalculateStandardDeviation(Workbook workbook, IEnumerable<WorksheetRegion> regions)
		{
			List<double> numbers = GetNumbers(workbook, regions);
			if (numbers.Count < 2)
				return 0;

			return CalcFunctionUtilities.StDev(CalcFunctionUtilities.DevSq(numbers), numbers.Count, true);
		}

		/// <summary>The value at the fraction (0 to 1) of the sorted numbers of the regions, interpolated as PERCENTILE does.</summary>
		internal static double CalculatePercentile(Workbook workbook, double fraction, IEnumerable<WorksheetRegion> regions)
		{
			List<double> numbers = GetNumbers(workbook, regions);
			if (numbers.Count == 0)
				return double.NaN;

			numbers.Sort();
			fraction = Math.Max(0, Math.Min(1, fraction));
			double position = fraction * (numbers.Count - 1);
			int lower = (int)Math.Floor(position);
			int upper = Math.Min(lower + 1, numbers.Count - 1);
			return numbers[lower] + (position - lower) * (numbers[upper] - numbers[lower]);
		}

		#endregion // Statistics of regions

		#region Dates

		/// <summary>The quarter of the year (1 to 4) of the date.</summary>
		internal static int GetQuarter(DateTime date)
		{
			return (date.Month - 1) / 3 + 1;
		}

		internal static int GetFirstMonthOfQuarter(int quarter)
		{
			return (quarter - 1) * 3 + 1;
		}

		#endregion // Dates

		#region Formats, fonts and colors

		/// <summary>How wide a border line draws.</summary>
		internal static BorderThickness GetThickness(CellBorderLineStyle lineStyle)
		{
			switch (lineStyle)
			{
				case CellBorderLineStyle.Default:
				case CellBorderLineStyle.None:
					return BorderThickness.None;

				case CellBorderLineStyle.Medium:
				case CellBorderLineStyle.MediumDashed:
				case CellBorderLineStyle.MediumDashDot:
				case CellBorderLineStyle.MediumDashDotDot:
				case CellBorderLineStyle.SlantedDashDot:
					return BorderThickness.Medium;

				case CellBorderLineStyle.Thick:
				case CellBorderLineStyle.Double:
					return BorderThickness.Thick;

				default:
					return BorderThickness.Thin;
			}
		}

		internal static Color ColorFromArgb(int red, int green, int blue)
		{
			return Color.FromArgb(255, red, green, blue);
		}

		internal static Color ColorFromArgb(int argb)
		{
			return Color.FromArgb(argb);
		}

		/// <summary>Gives the target the source's value of the setting.</summary>
		internal static void CopyCellFormatValue(WorksheetCellFormatData source, WorksheetCellFormatData target, CellFormatValue value)
		{
			target.SetValue(value, source.GetValue(value));
		}

		internal static int ColorToArgb(Color color)
		{
			return color.ToArgb();
		}

		/// <summary>True where the value has every bit of the flag.</summary>
		internal static bool TestFlag(WorksheetCellFormatOptions value, WorksheetCellFormatOptions flag)
		{
			return (value & flag) == flag;
		}

		internal static void ForEach<T>(IEnumerable<T> items, Action<T> action)
		{
			foreach (T item in items)
				action(item);
		}

		internal static WorkbookColorInfo ToColorInfo(Color color)
		{
			return color.IsEmpty ? null : new WorkbookColorInfo(color);
		}

		internal static WorkbookColorInfo ToResolved(WorkbookColorInfo colorInfo, Workbook workbook)
		{
			return colorInfo != null ? colorInfo.ToResolved(workbook) : null;
		}

		/// <summary>The font's color; the theme color given where the font sets none.</summary>
		/// <summary>
		/// The color as the platform of this build draws it. This build draws with System.Drawing,
		/// so the color is returned as it is.
		/// </summary>
		internal static Color ToNative(this Color color)
		{
			return color;
		}

		/// <summary>True for the Excel 97-2003 formats, whose sheets have 65536 rows and 256 columns.</summary>
		internal static bool Is2003Format(WorkbookFormat format)
		{
			return Workbook.IsXlsFormat(format);
		}

		/// <summary>
		/// A GDI+ font for the settings; the size is in points. Both underline styles of accounting
		/// formats and the double ones draw as a plain underline, the only one GDI+ has.
		/// </summary>
		internal static Font CreateFont(string name, float size, ExcelDefaultableBoolean bold, ExcelDefaultableBoolean italic,
			ExcelDefaultableBoolean strikeout, FontUnderlineStyle underlineStyle)
		{
			FontStyle style = FontStyle.Regular;
			if (bold == ExcelDefaultableBoolean.True)
				style |= FontStyle.Bold;
			if (italic == ExcelDefaultableBoolean.True)
				style |= FontStyle.Italic;
			if (strikeout == ExcelDefaultableBoolean.True)
				style |= FontStyle.Strikeout;
			if (underlineStyle != FontUnderlineStyle.None && underlineStyle != FontUnderlineStyle.Default)
				style |= FontStyle.Underline;

			if (size <= 0)
				size = 11;

			try
			{
				return new Font(string.IsNullOrEmpty(name) ? "Calibri" : name, size, style, GraphicsUnit.Point);
			}
			catch (ArgumentException)
			{
				// A family without the style: the generic sans serif family has them all.
				return new Font(FontFamily.GenericSansSerif, size, style, GraphicsUnit.Point);
			}
		}

		internal static WorkbookColorInfo ResolveFontColor(IWorkbookFont font, WorkbookThemeColorType defaultColor)
		{
			WorkbookColorInfo color = font != null ? font.ColorInfo : null;
			return color != null && color.IsAutomatic == false ? color : new WorkbookColorInfo(defaultColor);
		}

		/// <summary>
		/// One font out of several: each setting is taken from the first font that sets it, so
		/// earlier fonts win over later ones.
		/// </summary>
		internal static IWorkbookFont MergeWorkbookFont(IWorkbookFont[] fonts, Workbook workbook)
		{
			WorkbookFontData merged = new WorkbookFontData(workbook);
			for (int i = fonts.Length - 1; i >= 0; i--)
			{
				IWorkbookFont font = fonts[i];
				if (font == null)
					continue;

				if (font.Bold != ExcelDefaultableBoolean.Default)
					merged.Bold = font.Bold;
				if (font.ColorInfo != null)
					merged.ColorInfo = font.ColorInfo;
				if (font.Height > 0)
					merged.Height = font.Height;
				if (font.Italic != ExcelDefaultableBoolean.Default)
					merged.Italic = font.Italic;
				if (font.Name != null)
					merged.Name = font.Name;
				if (font.Strikeout != ExcelDefaultableBoolean.Default)
					merged.Strikeout = font.Strikeout;
				if (font.UnderlineStyle != FontUnderlineStyle.Default)
					merged.UnderlineStyle = font.UnderlineStyle;
			}
			return merged;
		}

		#endregion // Formats, fonts and colors

		#region Charts and icons

		/// <summary>The kind of series a chart type draws.</summary>
		internal static SeriesType ToSeriesType(ChartType chartType)
		{
			string name = chartType.ToString();
			if (name.StartsWith("Area", StringComparison.Ordinal)) return SeriesType.Area;
			if (name.StartsWith("Bubble", StringComparison.Ordinal)) return SeriesType.Bubble;
			if (name.StartsWith("Doughnut", StringComparison.Ordinal)) return SeriesType.Doughnut;
			if (name.StartsWith("Line", StringComparison.Ordinal)) return SeriesType.Line;
			if (name.StartsWith("Pie", StringComparison.Ordinal) || name == "BarOfPie") return SeriesType.Pie;
			if (name.StartsWith("Radar", StringComparison.Ordinal)) return SeriesType.Radar;
			if (name.StartsWith("XYScatter", StringComparison.Ordinal)) return SeriesType.Scatter;
			if (name == "SurfaceContour" || name == "SurfaceTopView" || name == "SurfaceTopViewWireframe") return SeriesType.Contour;
			if (name.StartsWith("Surface", StringComparison.Ordinal)) return SeriesType.Surface;
			if (chartType == ChartType.StockHLC) return SeriesType.HighLowClose;
			if (chartType == ChartType.StockOHLC) return SeriesType.OpenHighLowClose;
			if (chartType == ChartType.StockVHLC) return SeriesType.HighLowCloseVolume;
			if (chartType == ChartType.StockVOHLC) return SeriesType.OpenHighLowCloseVolume;
			return SeriesType.Bar;
		}

		internal static SeriesType ToSeriesType(SeriesChartTypeGroup chartTypeGroup)
		{
			switch (chartTypeGroup)
			{
				case SeriesChartTypeGroup.Area:
				case SeriesChartTypeGroup.AreaStacked:
				case SeriesChartTypeGroup.AreaStacked100: return SeriesType.Area;
				case SeriesChartTypeGroup.Doughnut: return SeriesType.Doughnut;
				case SeriesChartTypeGroup.Line:
				case SeriesChartTypeGroup.LineStacked:
				case SeriesChartTypeGroup.LineStacked100: return SeriesType.Line;
				case SeriesChartTypeGroup.Pie:
				case SeriesChartTypeGroup.PieOfPie:
				case SeriesChartTypeGroup.BarOfPie: return SeriesType.Pie;
				case SeriesChartTypeGroup.Radar:
				case SeriesChartTypeGroup.RadarFilled: return SeriesType.Radar;
				case SeriesChartTypeGroup.ScatterSmooth:
				case SeriesChartTypeGroup.ScatterStraight: return SeriesType.Scatter;
				default: return SeriesType.Bar;
			}
		}

		/// <summary>The chart types as text, joined by the separator.</summary>
		internal static string StringifyChartTypes(IEnumerable<ChartType> chartTypes, string separator)
		{
			return string.Join(separator, System.Linq.Enumerable.Select(chartTypes, t => t.ToString()));
		}

		/// <summary>The fill Excel gives the series of the index: the accent colors in turn, darker or lighter on each round.</summary>
		internal static ChartFillBase GetContrastingFill(IChartObject chartObject, int index)
		{
			WorkbookThemeColorType[] accents =
			{
				WorkbookThemeColorType.Accent1, WorkbookThemeColorType.Accent2, WorkbookThemeColorType.Accent3,
				WorkbookThemeColorType.Accent4, WorkbookThemeColorType.Accent5, WorkbookThemeColorType.Accent6,
			};

			index = Math.Max(0, index);
			WorkbookThemeColorType accent = accents[index % accents.Length];
			int round = index / accents.Length;
			if (round == 0)
				return ChartSolidFill.Create(accent);

			// Odd rounds are darker and even rounds lighter, each further away from the accent.
			double step = 0.2 * ((round + 1) / 2);
			return round % 2 == 1
				? ChartSolidFill.Create(accent, null, Math.Max(0.2, 1 - step), null)
				: ChartSolidFill.Create(accent, null, Math.Max(0.2, 1 - step), step);
		}

		private static readonly Tuple<FormatConditionIconSet, ST_IconSetType>[] IconSetTypes =
		{
			Tuple.Create(FormatConditionIconSet.IconSet3Arrows, ST_IconSetType._3Arrows),
			Tuple.Create(FormatConditionIconSet.IconSet3ArrowsGray, ST_IconSetType._3ArrowsGray),
			Tuple.Create(FormatConditionIconSet.IconSet3Flags, ST_IconSetType._3Flags),
			Tuple.Create(FormatConditionIconSet.IconSet3Signs, ST_IconSetType._3Signs),
			Tuple.Create(FormatConditionIconSet.IconSet3Stars, ST_IconSetType._3Stars),
			Tuple.Create(FormatConditionIconSet.IconSet3Symbols, ST_IconSetType._3Symbols),
			Tuple.Create(FormatConditionIconSet.IconSet3Symbols2, ST_IconSetType._3Symbols2),
			Tuple.Create(FormatConditionIconSet.IconSet3TrafficLights1, ST_IconSetType._3TrafficLights1),
			Tuple.Create(FormatConditionIconSet.IconSet3TrafficLights2, ST_IconSetType._3TrafficLights2),
			Tuple.Create(FormatConditionIconSet.IconSet3Triangles, ST_IconSetType._3Triangles),
			Tuple.Create(FormatConditionIconSet.IconSet4Arrows, ST_IconSetType._4Arrows),
			Tuple.Create(FormatConditionIconSet.IconSet4ArrowsGray, ST_IconSetType._4ArrowsGray),
			Tuple.Create(FormatConditionIconSet.IconSet4Rating, ST_IconSetType._4Rating),
			Tuple.Create(FormatConditionIconSet.IconSet4RedToBlack, ST_IconSetType._4RedToBlack),
			Tuple.Create(FormatConditionIconSet.IconSet4TrafficLights, ST_IconSetType._4TrafficLights),
			Tuple.Create(FormatConditionIconSet.IconSet5Arrows, ST_IconSetType._5Arrows),
			Tuple.Create(FormatConditionIconSet.IconSet5ArrowsGray, ST_IconSetType._5ArrowsGray),
			Tuple.Create(FormatConditionIconSet.IconSet5Boxes, ST_IconSetType._5Boxes),
			Tuple.Create(FormatConditionIconSet.IconSet5Quarters, ST_IconSetType._5Quarters),
			Tuple.Create(FormatConditionIconSet.IconSet5Rating, ST_IconSetType._5Rating),
			Tuple.Create(FormatConditionIconSet.IconSetNoIcon, ST_IconSetType.NoIcons),
		};

		internal static ST_IconSetType FromFormatConditionIconSet(FormatConditionIconSet iconSet)
		{
			foreach (Tuple<FormatConditionIconSet, ST_IconSetType> pair in IconSetTypes)
			{
				if (pair.Item1 == iconSet)
					return pair.Item2;
			}
			return ST_IconSetType.NoIcons;
		}

		internal static FormatConditionIconSet ToFormatConditionIconSet(ST_IconSetType iconSet)
		{
			foreach (Tuple<FormatConditionIconSet, ST_IconSetType> pair in IconSetTypes)
			{
				if (pair.Item2 == iconSet)
					return pair.Item1;
			}
			return FormatConditionIconSet.IconSetNoIcon;
		}

		/// <summary>
		/// True where the cell's conditional format shows the icon of the set and index; a
		/// filter without an index matches cells with no icon of the set.
		/// </summary>
		internal static bool CompareIconsForSortOrFilter(CellConditionalFormat cellConditionalFormat, ST_IconSetType iconSet, uint? iconIndex)
		{
			CellIconInfo iconInfo = cellConditionalFormat != null ? cellConditionalFormat.IconInfo : null;
			if (iconInfo == null)
				return iconIndex == null;

			if (iconInfo.IconSet != ToFormatConditionIconSet(iconSet))
				return false;

			return iconIndex.HasValue && iconInfo.IconIndex == iconIndex.Value;
		}

		#endregion // Charts and icons

		#region Images

		/// <summary>System.Drawing works on this platform (through libgdiplus under Mono).</summary>
		internal static bool IsSystemDrawingAvailable { get { return true; } }

		internal static Bitmap CreateBitmap(Stream stream, out System.Drawing.Imaging.ImageFormat rawFormat)
		{
			using (Image image = Image.FromStream(stream))
			{
				rawFormat = image.RawFormat;
				return new Bitmap(image);
			}
		}

		internal static Bitmap InternalBitmapToPublicBitmap(ExcelImage image)
		{
			return image != null ? image.GetPublicImage(true) as Bitmap : null;
		}

		internal static ExcelImage InternalBitmapFromPublicBitmap(Bitmap bitmap)
		{
			return ExcelImage.FromNativeImage(bitmap);
		}

		internal static Image InternalImageToPublicImage(ExcelImage image)
		{
			return image != null ? image.GetPublicImage(true) : null;
		}

		internal static ExcelImage InternalImageFromPublicImage(Image image)
		{
			return ExcelImage.FromNativeImage(image);
		}

		internal static ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
		{
			if (format == null)
				return null;

			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
			{
				if (codec.FormatID == format.Guid)
					return codec;
			}
			return null;
		}

		/// <summary>The bytes of a metafile; a compressed one (as Office stores it) is inflated.</summary>
		internal static byte[] ImageDataFromEmfData(bool isCompressed, byte[] data)
		{
			if (data == null || isCompressed == false)
				return data;

			try
			{
				// The data is a zlib stream: two header bytes before the deflate stream.
				using (MemoryStream compressed = new MemoryStream(data, 2, data.Length - 2))
				using (DeflateStream deflate = new DeflateStream(compressed, CompressionMode.Decompress))
				using (MemoryStream result = new MemoryStream())
				{
					deflate.CopyTo(result);
					return result.ToArray();
				}
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		/// <summary>The pixels of the bitmap as red, green, blue bytes, row by row from the top.</summary>
		internal static byte[] NativeImageToRGBPixelArray(Bitmap bitmap, out ushort width, out ushort height)
		{
			width = (ushort)bitmap.Width;
			height = (ushort)bitmap.Height;
			byte[] pixels = new byte[width * height * 3];
			int offset = 0;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color color = bitmap.GetPixel(x, y);
					pixels[offset++] = color.R;
					pixels[offset++] = color.G;
					pixels[offset++] = color.B;
				}
			}
			return pixels;
		}

		internal static Bitmap NativeImageFromRGBPixelArray(byte[] pixels, ushort width, ushort height)
		{
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			int offset = 0;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					bitmap.SetPixel(x, y, Color.FromArgb(pixels[offset], pixels[offset + 1], pixels[offset + 2]));
					offset += 3;
				}
			}
			return bitmap;
		}

		/// <summary>The pixels of a 24 bit BMP file as red, green, blue bytes, row by row from the top.</summary>
		internal static byte[] ImageBytesToRGBPixelArray(byte[] bmpData, out ushort width, out ushort height)
		{
			width = 0;
			height = 0;
			if (bmpData == null || bmpData.Length < 54 || bmpData[0] != 'B' || bmpData[1] != 'M' || BitConverter.ToInt16(bmpData, 28) != 24)
				return null;

			int dataOffset = BitConverter.ToInt32(bmpData, 10);
			int bmpWidth = BitConverter.ToInt32(bmpData, 18);
			int bmpHeight = BitConverter.ToInt32(bmpData, 22);
			bool bottomUp = bmpHeight > 0;
			bmpHeight = Math.Abs(bmpHeight);
			int stride = (bmpWidth * 3 + 3) & ~3;

			width = (ushort)bmpWidth;
			height = (ushort)bmpHeight;
			byte[] pixels = new byte[bmpWidth * bmpHeight * 3];
			for (int y = 0; y < bmpHeight; y++)
			{
				int sourceRow = dataOffset + (bottomUp ? bmpHeight - 1 - y : y) * stride;
				for (int x = 0; x < bmpWidth; x++)
				{
					int source = sourceRow + x * 3;
					int target = (y * bmpWidth + x) * 3;
					pixels[target] = bmpData[source + 2];
					pixels[target + 1] = bmpData[source + 1];
					pixels[target + 2] = bmpData[source];
				}
			}
			return pixels;
		}

		/// <summary>A 24 bit BMP file of the red, green, blue pixels.</summary>
		internal static byte[] ImageBytesFromRGBPixelArray(byte[] pixels, ushort width, ushort height)
		{
			int stride = (width * 3 + 3) & ~3;
			int imageSize = stride * height;
			using (MemoryStream stream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write((byte)'B');
				writer.Write((byte)'M');
				writer.Write(54 + imageSize);
				writer.Write(0);
				writer.Write(54);
				writer.Write(40);
				writer.Write((int)width);
				writer.Write((int)height);
				writer.Write((short)1);
				writer.Write((short)24);
				writer.Write(0);
				writer.Write(imageSize);
				writer.Write(2835);
				writer.Write(2835);
				writer.Write(0);
				writer.Write(0);

				byte[] row = new byte[stride];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						int source = (y * width + x) * 3;
						row[x * 3] = pixels[source + 2];
						row[x * 3 + 1] = pixels[source + 1];
						row[x * 3 + 2] = pixels[source];
					}
					writer.Write(row);
				}

				writer.Flush();
				return stream.ToArray();
			}
		}

		#endregion // Images
	}
}
