/*
 * Writes a paged report as an .xlsx workbook to a caller-supplied stream using the Open XML SDK.
 * The package is created lazily, on the first AddWorkSheet call or at Dispose, and each sheet gets
 * its own WorksheetWriter. Every sheet writer is handed the same shared-string dictionary and
 * style-to-index dictionary, so their contents at Dispose are written once for the whole workbook.
 * Dispose must come after all sheets are done: it writes the shared string table and the
 * stylesheet from those dictionaries, then disposes the package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExcelExport = GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;
using DataXlsxSettings = GrapeCity.QuaveRen.Export.Excel.Page.DataXlsxSettings;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal sealed class XlsxPageExporter : IWorkbookWriter, IDisposable
	{
		private readonly Stream _stream;
		private readonly float _charsPerInch;
		private readonly DataXlsxSettings _settings;
		/// <summary>
		/// Case-insensitive, so "Data" and "data" count as the same name in GetUniqueSheetName.
		/// </summary>
		private readonly HashSet<string> _sheetNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Keys are the cell strings. WriteSharedStrings emits them in insertion order, so a key's
		/// position in this dictionary is its index in the shared string table. The values are not
		/// read in this class.
		/// </summary>
		private readonly System.Collections.Specialized.IOrderedDictionary _sharedStrings;
		/// <summary>
		/// Maps each distinct style to its 1-based cell format index. WriteStyles stores a style at
		/// slot value - 1 after the preserved default format, so the values are expected to be
		/// exactly 1..Count.
		/// </summary>
		private readonly IDictionary<StyledCellFormat, int> _cellStyles;
		/// <summary>
		/// These three stay null until EnsureDocument creates the package.
		/// </summary>
		private SpreadsheetDocument _document;
		private Sheets _sheets;
		private Stylesheet _stylesheet;

		/// <summary>
		/// Number of default cell formats written before the collected styles. Index 0 is this
		/// default, which is why style indices in _cellStyles start at 1.
		/// </summary>
		internal const int PreservedCellFormatCount = 1;
		/// <summary>
		/// The two fills written first (none and gray125). Collected fill colours are therefore
		/// numbered from 2.
		/// </summary>
		private const int PreservedFillsCount = 2;
		private const int StartFormatsIndex = 1;

		/// <summary>
		/// Matches a low surrogate without a preceding high surrogate, a high surrogate without a
		/// following low surrogate, and control characters other than tab, LF and CR, plus DEL, the
		/// C1 range, U+FEFF, U+FFFE and U+FFFF.
		/// </summary>
		private static readonly Regex InvalidXmlChars =
			new Regex(@"(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]" + "|" + @"[\uD800-\uDBFF](?![\uDC00-\uDFFF])" +
					  "|" + @"[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]",
						RegexOptions.Compiled);

		/// <summary>
		/// A shared string that starts or ends with one of these characters is written with
		/// xml:space="preserve" so that whitespace is kept.
		/// </summary>
		private static readonly IList<char> SignificantSpaces = new[] { ' ', '\n', '\r' };

		/// <summary>
		/// Only stores its arguments. Nothing is written to the stream until the first sheet is
		/// added or the exporter is disposed.
		/// </summary>
		public XlsxPageExporter(Stream stream, float charsPerInch, DataXlsxSettings settings)
		{
			_stream = stream;
			_charsPerInch = charsPerInch;
			_settings = settings;

			_sharedStrings = new System.Collections.Specialized.OrderedDictionary();
			_cellStyles = new Dictionary<StyledCellFormat, int>();
		}

		/// <summary>
		/// The 1-based sheet number is used both as SheetId and in the relationship id that links
		/// the Sheet element to its WorksheetPart. For example, with two sheets already added, the
		/// next one gets SheetId 3 and id "rSheet3".
		/// </summary>
		public IWorksheetWriter AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows = 0, int frozenColumns = 0)
		{
			EnsureDocument(false);

			int sheetIndex = _sheets.ChildElements.Count + 1;
			string rid = "rSheet" + sheetIndex;
			Sheet sheet = new Sheet()
			{
				Id = rid,
				SheetId = (uint)sheetIndex,
				Name = GetUniqueSheetName(name),
			};
			_sheets.AppendChild(sheet);

			// The part must be created under the same relationship id that is stored in Sheet.Id,
			// or the workbook cannot find the sheet.
			WorksheetPart worksheetPart = _document.WorkbookPart.AddNewPart<WorksheetPart>(rid);

			// A null, empty or whitespace-only setting falls back to the built-in English message.
			string rowsExceededWarningText = _settings.TooManyRowsMessage;
			if (string.IsNullOrWhiteSpace(rowsExceededWarningText))
				rowsExceededWarningText =
					"The report output results in too many rows and reached the limits of Excel.  " +
					"The report is incomplete.";

			return new WorksheetWriter(new SheetSettings
			{
				WorksheetPart = worksheetPart,
				SheetId = sheetIndex,
				CharsPerInch = _charsPerInch,
				RightToLeft = _settings.RightToLeft,
				AutoRowsHeight = _settings.AutoRowsHeight,
				Rows = rows,
				Columns = columns,
				SharedStrings = _sharedStrings,
				CellStyles = _cellStyles,
				TooManyRowsMessage = rowsExceededWarningText,
				FrozenRows = frozenRows,
				FrozenColumns = frozenColumns,
			});
		}

		public bool SupportImages
		{
			get { return _settings.AllowImages; }
		}

		public bool SupportStyles
		{
			get { return true; }
		}

		/// <summary>
		/// The order matters. EnsureDocument(true) gives an otherwise empty workbook one blank
		/// sheet. The strings and styles are written only after the sheet writers have filled the
		/// shared dictionaries. Disposing the document flushes the package to the stream.
		/// </summary>
		public void Dispose()
		{
			EnsureDocument(true);
			WriteSharedStrings(_document, _sharedStrings);
			WriteStyles(_stylesheet, _cellStyles);
			_document.Dispose();
		}

		/// <summary>
		/// Adds a numeric suffix starting at 2 until the name is free, and records the result. For
		/// example, if "Sales" and "Sales2" are taken, the result is "Sales3". Because the
		/// comparison ignores case, "sales" also collides with "Sales".
		/// </summary>
		private string GetUniqueSheetName(string name)
		{
			string r = name;
			int i = 2;

			while (_sheetNames.Contains(r))
				r = name + i++;

			_sheetNames.Add(r);
			return r;
		}

		/// <summary>
		/// Runs once; later calls return at once. Package properties are set only for settings that
		/// are not blank. The stylesheet is created empty here and filled at Dispose.
		/// </summary>
		private void EnsureDocument(bool addDefaultSheet)
		{
			if (_document != null)
				return;

			// Assigned before the default sheet is added, so the nested AddWorkSheet call to
			// EnsureDocument returns immediately instead of recursing.
			_document = SpreadsheetDocument.Create(_stream, SpreadsheetDocumentType.Workbook);

			if (!_settings.UseCompression)
				_document.CompressionOption = CompressionOption.NotCompressed;

			if (!string.IsNullOrWhiteSpace(_settings.Author))
				_document.PackageProperties.Creator = _settings.Author;
			if (!string.IsNullOrWhiteSpace(_settings.Title))
				_document.PackageProperties.Title = _settings.Title;
			if (!string.IsNullOrWhiteSpace(_settings.Categories))
				_document.PackageProperties.Category = _settings.Categories;

			WorkbookPart workbookPart = _document.AddWorkbookPart();
			Workbook workbook = new Workbook();
			workbookPart.Workbook = workbook;

			BookViews bookViews = new BookViews();
			bookViews.AppendChild(new WorkbookView { ActiveTab = 0 });
			workbook.BookViews = bookViews;

			WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
			_stylesheet = stylesPart.Stylesheet = new Stylesheet();

			WriteFileSharing(workbook, _settings.ReadOnlyRecommended, _settings.WritePassword, _settings.ProtectedBy);

			// Sheets is appended after the book views and file-sharing settings have been set on
			// the workbook.
			_sheets = workbookPart.Workbook.AppendChild(new Sheets());

			if (addDefaultSheet)
			{
				// The writer for the placeholder sheet has no rows and no columns and is disposed
				// at once.
				using (AddWorkSheet("Sheet1", 0, new float[0]))
				{
				}
			}
		}

		/// <summary>
		/// Deduplicates fonts, fills, number formats and borders by equality, using IndexOf on
		/// lists, so each distinct value is written once. A list position becomes that item's id in
		/// the stylesheet. Fonts, number formats and borders are seeded with a default at index 0.
		/// Fills start empty, and their indices are offset past the preserved fills.
		/// </summary>
		internal static void WriteStyles(Stylesheet stylesheet, IDictionary<StyledCellFormat, int> cellStyles)
		{
			const int preservedFormats = PreservedCellFormatCount;
			const int preservedFills = PreservedFillsCount;

			// One entry per collected style, placed at the style's index minus one.
			Tuple<int, int, int, int, CellLayout>[] formats = new Tuple<int, int, int, int, CellLayout>[cellStyles.Count];
			List<CellFont> fonts = new List<CellFont>();
			List<System.Drawing.Color> fills = new List<System.Drawing.Color>();
			List<string> numberFormats = new List<string>();
			List<CellBorders> borders = new List<CellBorders>();

			// A single all-zero cell style format is written only when there are styles to refer
			// to it.
			if (cellStyles.Count > 0)
			{
				CellStyleFormats styleFormats = new CellStyleFormats();
				stylesheet.CellStyleFormats = styleFormats;

				CellFormat styleFormat = styleFormats.AppendChild(new CellFormat());
				styleFormat.FillId = styleFormat.FontId = styleFormat.NumberFormatId = styleFormat.BorderId = 0;
				styleFormats.Count = new DocumentFormat.OpenXml.UInt32Value((uint)preservedFormats);
			}

			fonts.Add(CellFont.Default);
			numberFormats.Add("@");
			borders.Add(CellBorders.Empty);

			foreach (var cell in cellStyles)
			{
				var cellStyle = cell.Key.Format;
				int fontId = fonts.IndexOf(cellStyle.FontData);
				if (fontId < 0)
				{
					fontId = fonts.Count;
					fonts.Add(cellStyle.FontData);
				}

				int fillId = 0;

				// A fully transparent fill (alpha 0) maps to fill 0, the "none" pattern. For
				// example, the first distinct opaque colour is stored at list index 0 and written
				// as fill id 2.
				if (cellStyle.Fill.A != 0)
				{
					fillId = fills.IndexOf(cellStyle.Fill);
					if (fillId < 0)
					{
						fillId = fills.Count;
						fills.Add(cellStyle.Fill);
					}
					fillId += preservedFills;
				}

				int formatId = numberFormats.IndexOf(cellStyle.Format);
				if (formatId < 0)
				{
					formatId = numberFormats.Count;
					numberFormats.Add(cellStyle.Format);
				}

				int borderId = borders.IndexOf(cellStyle.Borders);
				if (borderId < 0)
				{
					borderId = borders.Count;
					borders.Add(cellStyle.Borders);
				}

				// A style value outside 1..Count throws here.
				formats[cell.Value - 1] = new Tuple<int, int, int, int, CellLayout>(fontId, fillId, formatId, borderId, cell.Key.StyleFormat);
			}

			WriteFonts(stylesheet, fonts);
			WriteFills(stylesheet, fills);
			WriteNumberingFormats(stylesheet, numberFormats);
			WriteBorders(stylesheet, borders);

			CellFormats cellFormats = new CellFormats();
			stylesheet.CellFormats = cellFormats;

			// For example, with 5 collected styles the count is 6: the default format followed by
			// the 5 styles.
			cellFormats.Count = new DocumentFormat.OpenXml.UInt32Value((uint)(preservedFormats + formats.Length));

			for (int i = 0; i < preservedFormats; i++)
			{
				CellFormat cellFormat = cellFormats.AppendChild(new CellFormat());
				cellFormat.FormatId = cellFormat.FillId = cellFormat.FontId = cellFormat.NumberFormatId = cellFormat.BorderId = 0;
			}

			foreach (var c in formats)
			{
				CellFormat f = cellFormats.AppendChild(new CellFormat());
				f.FontId = (uint)c.Item1;
				f.FillId = (uint)c.Item2;
				f.NumberFormatId = (uint)c.Item3;
				f.BorderId = (uint)c.Item4;

				// The alignment element is written only when the layout differs from Excel's
				// defaults.
				if (ApplyAlignment(f, c.Item5))
					f.ApplyAlignment = true;

				// all our formats are standalone and never derive from any Excel style
				f.FormatId = 0;
			}
		}

		/// <summary>
		/// Returns false and leaves the format untouched for the default layout: General, Bottom,
		/// no rotation, left-to-right and no wrap. Otherwise it sets only the properties that
		/// differ from those defaults.
		/// </summary>
		private static bool ApplyAlignment(CellFormat format, CellLayout layout)
		{
			if (layout.HAlign == ExcelExport.HAlign.General && layout.VAlign == ExcelExport.VAlign.Bottom && layout.Orientation == 0 && !layout.Rtl && !layout.WrapText)
				return false;

			if (format.Alignment == null)
				format.Alignment = new Alignment();

			format.ApplyAlignment = true;

			if (layout.HAlign != ExcelExport.HAlign.General)
			{
				switch (layout.HAlign)
				{
					case ExcelExport.HAlign.Left:
						format.Alignment.Horizontal = HorizontalAlignmentValues.Left;
						break;
					case ExcelExport.HAlign.Center:
						format.Alignment.Horizontal = HorizontalAlignmentValues.Center;
						break;
					case ExcelExport.HAlign.Right:
						format.Alignment.Horizontal = HorizontalAlignmentValues.Right;
						break;
					case ExcelExport.HAlign.Justify:
						format.Alignment.Horizontal = HorizontalAlignmentValues.Justify;
						break;
					case ExcelExport.HAlign.Distributed:
						format.Alignment.Horizontal = HorizontalAlignmentValues.Distributed;
						break;
					default:
						format.Alignment.Horizontal = HorizontalAlignmentValues.General;
						break;
				}
			}

			if (layout.VAlign != ExcelExport.VAlign.Bottom)
			{
				switch (layout.VAlign)
				{
					case ExcelExport.VAlign.Top:
						format.Alignment.Vertical = VerticalAlignmentValues.Top;
						break;
					case ExcelExport.VAlign.Center:
						format.Alignment.Vertical = VerticalAlignmentValues.Center;
						break;
					default:
						format.Alignment.Vertical = VerticalAlignmentValues.Bottom;
						break;
				}
			}

			if (layout.Orientation != 0)
				format.Alignment.TextRotation = (uint)(layout.Orientation > 0 ? layout.Orientation : ((layout.Orientation * -1) + 90));

			if (layout.Rtl)
				format.Alignment.ReadingOrder = (uint)(layout.Rtl ? 2 : 0);

			if (layout.WrapText)
				format.Alignment.WrapText = layout.WrapText;

			return true;
		}

		/// <summary>
		/// An empty list produces one empty border. WriteStyles, the only caller, always seeds
		/// CellBorders.Empty first, so the list it passes is never empty.
		/// </summary>
		private static void WriteBorders(Stylesheet stylesheet, IList<CellBorders> cellBorders)
		{
			Borders borders = new Borders();
			stylesheet.Borders = borders;

			if (cellBorders.Count == 0)
			{
				borders.Count = 1;
				Border emptyBorder = stylesheet.Borders.AppendChild(new Border());
				emptyBorder.LeftBorder = new LeftBorder();
				emptyBorder.TopBorder = new TopBorder();
				emptyBorder.RightBorder = new RightBorder();
				emptyBorder.BottomBorder = new BottomBorder();
				emptyBorder.DiagonalBorder = new DiagonalBorder();
				return;
			}

			borders.Count = new DocumentFormat.OpenXml.UInt32Value((uint)cellBorders.Count);

			foreach (var bo in cellBorders)
			{
				// LtrbColors and LtrbStyles are indexed left, top, right, bottom, matching this
				// array. When IsNone is true, all four sides stay as empty elements.
				BorderPropertiesType[] sides = new BorderPropertiesType[] { new LeftBorder(), new TopBorder(), new RightBorder(), new BottomBorder() };

				for (int j = 0; j < 4; j++)
				{
					if (!bo.IsNone)
					{
						// The colour is written as 8-digit ARGB hex; for example, opaque red
						// becomes "FFFF0000".
						sides[j].Color = new Color() { Rgb = bo.LtrbColors[j].ToArgb().ToString("X8") };
						sides[j].Style = (EnumValue<BorderStyleValues>)ToBorderStyle(bo.LtrbStyles[j]);
					}
				}

				Border border = borders.AppendChild(new Border());
				border.LeftBorder = (LeftBorder)sides[0];
				border.TopBorder = (TopBorder)sides[1];
				border.RightBorder = (RightBorder)sides[2];
				border.BottomBorder = (BottomBorder)sides[3];
				border.DiagonalBorder = new DiagonalBorder();
			}
		}

		/// <summary>
		/// Matching ignores case. "solid" maps to Medium rather than Thin, and any unrecognised
		/// style gives no border.
		/// </summary>
		private static BorderStyleValues ToBorderStyle(string style)
		{
			BorderStyleValues b;
			switch (style.ToLower())
			{
				case "solid":
					b = BorderStyleValues.Medium;
					break;
				case "dotted":
					b = BorderStyleValues.Dotted;
					break;
				case "dashed":
					b = BorderStyleValues.Dashed;
					break;
				case "double":
					b = BorderStyleValues.Double;
					break;
				default:
					b = BorderStyleValues.None;
					break;
			}
			return b;
		}

		/// <summary>
		/// Skips the seeded "@" at index 0 and writes each later entry with an id equal to its list
		/// position, matching the formatId chosen in WriteStyles. For example, ["@", "0.00",
		/// "#,##0"] gives id 1 "0.00", id 2 "#,##0" and Count 2.
		/// </summary>
		private static void WriteNumberingFormats(Stylesheet stylesheet, IList<string> formats)
		{
			if (formats.Count <= 1)
				return;

			stylesheet.NumberingFormats = new NumberingFormats() { Count = (uint)formats.Count - 1 };
			int i = 1;

			foreach (string s in formats.Skip(1))
			{
				var nf = stylesheet.NumberingFormats.AppendChild(new NumberingFormat());
				nf.NumberFormatId = new DocumentFormat.OpenXml.UInt32Value((uint)i++);
				nf.FormatCode = RemoveInvalidXmlChars(s);
			}
		}

		/// <summary>
		/// Null or empty input returns an empty string.
		/// </summary>
		private static string RemoveInvalidXmlChars(string text)
		{
			if (!string.IsNullOrEmpty(text))
				return InvalidXmlChars.Replace(text, string.Empty);

			return string.Empty;
		}

		/// <summary>
		/// The none and gray125 fills come first, then one solid fill per colour in list order, so
		/// colour i gets fill id i + 2.
		/// </summary>
		private static void WriteFills(Stylesheet stylesheet, IList<System.Drawing.Color> colors)
		{
			stylesheet.Fills = new Fills();

			int c = colors.Count + PreservedFillsCount;

			stylesheet.Fills.Count = new DocumentFormat.OpenXml.UInt32Value((uint)c);

			//default excel fills
			stylesheet.Fills.AppendChild(
				new Fill()
				{
					PatternFill = new PatternFill()
					{
						PatternType = PatternValues.None,
					}
				});

			stylesheet.Fills.AppendChild(
				new Fill()
				{
					PatternFill = new PatternFill()
					{
						PatternType = PatternValues.Gray125,
					}
				});

			if (colors.Count > 0)
			{
				foreach (System.Drawing.Color color in colors)
				{
					Fill fill = stylesheet.Fills.AppendChild(new Fill());

					fill.PatternFill = new PatternFill();
					fill.PatternFill.PatternType = new EnumValue<PatternValues>(PatternValues.Solid);
					fill.PatternFill.ForegroundColor =
						new ForegroundColor { Rgb = color.ToArgb().ToString("X8") };
				}
			}
		}

		/// <summary>
		/// Fonts are written in list order, so a font's list position is its FontId. An empty list
		/// still gets the default font.
		/// </summary>
		private static void WriteFonts(Stylesheet stylesheet, IList<CellFont> cellFonts)
		{
			Fonts fonts = new Fonts();
			stylesheet.Fonts = fonts;

			if (cellFonts.Count == 0)
			{
				fonts.Count = new DocumentFormat.OpenXml.UInt32Value((uint)(1 + cellFonts.Count));
				WriteFont(fonts.AppendChild(new Font()), CellFont.Default);
			}
			else
			{
				fonts.Count = new DocumentFormat.OpenXml.UInt32Value((uint)cellFonts.Count);
			}

			foreach (CellFont cellFont in cellFonts)
			{
				WriteFont(fonts.AppendChild(new Font()), cellFont);
			}
		}

		/// <summary>
		/// The colour and size are always written. The font name is written only when a family is
		/// set. Double underline is applied after single, so it wins when both are set.
		/// </summary>
		private static void WriteFont(Font font, CellFont data)
		{
			if (data.Bold)
				font.Bold = new Bold { Val = true };

			font.Color = new Color() { Rgb = data.Color.ToArgb().ToString("X8") };

			if (data.Italic)
				font.Italic = new Italic { Val = true };

			if (!string.IsNullOrEmpty(data.FontFamily))
				font.FontName = new FontName() { Val = data.FontFamily };

			font.FontSize = new FontSize() { Val = data.FontSize };

			if (data.Strikethrough)
				font.Strike = new Strike { Val = true };

			if (data.Underline)
				font.Underline = new Underline() { Val = UnderlineValues.Single };

			if (data.DoubleUnderline)
				font.Underline = new Underline() { Val = UnderlineValues.Double };
		}

		/// <summary>
		/// Any exception while reading the user name gives an empty string.
		/// </summary>
		private static string CurrentUserName
		{
			get
			{
				try
				{
					return Environment.UserName;
				}
				catch
				{
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// The fileSharing element is written only when read-only is recommended or a write
		/// password is given. The password is stored as the verifier from
		/// PasswordVerifierCalculator, formatted as uppercase hex with at least four digits. The
		/// user name falls back to the current account name when protectedBy is empty.
		/// </summary>
		private static void WriteFileSharing(Workbook workbook, bool readOnlyRecommended, string writePassword, string protectedBy)
		{
			bool recommendReadOnly = readOnlyRecommended;

			if (!recommendReadOnly && string.IsNullOrEmpty(writePassword))
				return;

			FileSharing fileSharing = new FileSharing();

			if (recommendReadOnly)
				fileSharing.ReadOnlyRecommended = true;

			if (!string.IsNullOrEmpty(writePassword))
				fileSharing.ReservationPassword = PasswordVerifierCalculator.CreatePasswordVerifier1(writePassword).ToString("X4");

			fileSharing.UserName = string.IsNullOrEmpty(protectedBy) ? CurrentUserName : protectedBy;

			workbook.FileSharing = fileSharing;
		}

		/// <summary>
		/// Strings are written in the dictionary's insertion order, so they keep the indices the
		/// sheets used for them. This must run after every sheet writer has added its strings.
		/// </summary>
		private static void WriteSharedStrings(SpreadsheetDocument document, System.Collections.Specialized.IOrderedDictionary strings)
		{
			SharedStringTablePart sharedStringPart = document.WorkbookPart.AddNewPart<SharedStringTablePart>();
			sharedStringPart.SharedStringTable = new SharedStringTable();

			SharedStringTable table = sharedStringPart.SharedStringTable;

			foreach (System.Collections.DictionaryEntry g in strings)
			{
				string s = (string)g.Key;

				var txt = table.AppendChild(new SharedStringItem()).AppendChild(new Text(s));
				if (HasSignificantSpaces(s))
					txt.Space = SpaceProcessingModeValues.Preserve;
			}
		}

		/// <summary>
		/// Only the first and last characters are checked. For example, " total" returns true,
		/// while "a b" and "" return false.
		/// </summary>
		private static bool HasSignificantSpaces(string text)
		{
			return text.Length > 0 && (SignificantSpaces.Contains(text[0]) || SignificantSpaces.Contains(text[text.Length - 1]));
		}
	}
}
