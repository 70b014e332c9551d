/*
 * Builds an .xlsx package on a caller-supplied stream through the Open XML SDK. The package is
 * created on the first AddWorkSheet call or on Dispose. Each added sheet gets its own worksheet
 * part and a WorkSheet that shares this workbook's shared-string and cell-style collections. Those
 * collections are written out only when Dispose runs: the strings become the shared string table,
 * and the styles are merged into font, fill, number format and border lists that the cell formats
 * reference by index. Dispose must therefore follow the work on every sheet, and it closes the
 * document.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DSpreadsheetDocument = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.OOXML
{
    // Open XML elements, not the report engine's types of the same names in GrapeCity.QuaveRen.
    using Border = DocumentFormat.OpenXml.Spreadsheet.Border;
    using Text = DocumentFormat.OpenXml.Spreadsheet.Text;

    internal sealed class WorkBook : IWorkBook, IDisposable
    {
        /// <summary>
        /// Only one cell style format is written, the default at index 0, and this value becomes
        /// the count of that list.
        /// </summary>
        internal const int PreservedCellFormatCount = 1;
        /// <summary>
        /// Fill ids 0 and 1 hold the None and Gray125 pattern fills written by ExcelExportFills, so
        /// a colored fill at list position k gets fill id k + 2.
        /// </summary>
        private const int PreservedFillsCount = 2;
        /// <summary>
        /// Cell format index 0 is a default entry, so the style indices stored in _cellStyles start
        /// at 1 and land at position value - 1 in the formats array.
        /// </summary>
        private const int StartFormatsIndex = 1;
        /// <summary>
        /// Custom number format codes are numbered upward from this id, both in
        /// ExcelExportNumberingFormats and in the NumberFormatId set on each cell format.
        /// </summary>
        private const int CustomNumberFormatsStartId = 164;

        private readonly Stream _stream;
        private readonly float _charsPerInch;
        private readonly DataXlsxSettings _settings;
        /// <summary>
        /// Keyed by string, in insertion order, and that order becomes the order of items in the
        /// shared string table written on Dispose.
        /// </summary>
        private readonly IOrderedDictionary _sharedStrings;
        /// <summary>
        /// Maps each distinct style to its cell format index; worksheets fill it and
        /// ExcelExportCellFormats reads it on Dispose.
        /// </summary>
        private readonly IDictionary<CellStyle, int> _cellStyles;
        /// <summary>
        /// Case-insensitive, so "Data" and "DATA" count as the same sheet name in MakeUnique.
        /// </summary>
        private readonly HashSet<string> _sheetNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Null until EnsureDocument first runs; _sheets and _sse are set in the same call.
        /// </summary>
        private DSpreadsheetDocument _doc;
        private Sheets _sheets;
        private Stylesheet _sse;

        public WorkBook(Stream stream, float charsPerInch, DataXlsxSettings settings)
        {
            _stream = stream;
            _charsPerInch = charsPerInch;
            _settings = settings;
            _sharedStrings = new OrderedDictionary();
            _cellStyles = new Dictionary<CellStyle, int>();
        }

        public IWorkSheet AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows = 0, int frozenColumns = 0)
        {
            EnsureDocument(false);  // just in case
            // Sheets are only appended, so ids run 1, 2, 3 and so on; the same "rSheetN" string is
            // the Sheet's relationship id and the new part's id, which ties the sheet entry to its
            // part.
            var nextId = _sheets.ChildElements.Count + 1;
            var sheetId = "rSheet" + nextId;
            var sheet = new Sheet { Id = sheetId, SheetId = (uint)nextId, Name = MakeUnique(name) };
            _sheets.AppendChild(sheet);

            var worksheetPart = _doc.WorkbookPart.AddNewPart<WorksheetPart>(sheetId);
            // A blank or missing setting falls back to the built-in English message below.
            var tooManyRowsMessage = _settings.TooManyRowsMessage;
            if (string.IsNullOrWhiteSpace(tooManyRowsMessage))
            {
                tooManyRowsMessage = "The report output results in too many rows and reached the limits of Excel.  The report is incomplete.";
            }
            // The worksheet gets the workbook's own shared-string and style collections, so
            // strings and styles from every sheet are pooled into one table and one stylesheet.
            return new WorkSheet(new WorksheetParameters
            {
                WorksheetPart = worksheetPart,
                SheetId = nextId,
                CharsPerInch = _charsPerInch,
                RightToLeft = _settings.RightToLeft,
                AutoRowsHeight = _settings.AutoRowsHeight,
                Rows = rows,
                Columns = columns,
                SharedStrings = _sharedStrings, 
                CellStyles = _cellStyles,
                TooManyRowsMessage = tooManyRowsMessage,
                FrozenRows = frozenRows,
                FrozenColumns = frozenColumns,
            });
        }

        public bool SupportImages => _settings.AllowImages;

        public bool SupportStyles => true;

        public void Dispose()
        {
            // Passing true gives a workbook that never received a sheet an empty "Sheet1"; if the
            // document already exists nothing new is made.
            EnsureDocument(true);
            // Strings and formats are written only now because the worksheets keep adding to both
            // collections until this point.
            ExcelExportSharedStrings(_doc, _sharedStrings);
            ExcelExportCellFormats(_sse, _cellStyles);

            // Disposing the SDK document saves the package to the stream and closes it.
            _doc.Dispose();
        }

        private string MakeUnique(string name)
        {
            string result = name;
            // The suffix is appended to the original name and checked again each time, so a second
            // "Data" becomes "Data2" and a third becomes "Data3".
            for (int i = 2; _sheetNames.Contains(result); ++i)
            {
                result = name + i;
            }

            _sheetNames.Add(result);
            return result;
        }

        private void EnsureDocument(bool empty)
        {
            // Runs its body once; later calls return at once, whatever the flag.
            if (_doc != null) return;

            _doc = DSpreadsheetDocument.Create(_stream, SpreadsheetDocumentType.Workbook);
            // With compression off, the package parts are stored uncompressed.
            if (!_settings.UseCompression)
            {
                _doc.CompressionOption = System.IO.Packaging.CompressionOption.NotCompressed;
            }

            if (!string.IsNullOrWhiteSpace(_settings.Author))
            {
                // Blank or whitespace-only settings leave the matching package property unset.
                _doc.PackageProperties.Creator = _settings.Author;
            }

            if (!string.IsNullOrWhiteSpace(_settings.Title))
            {
                _doc.PackageProperties.Title = _settings.Title;
            }

            if (!string.IsNullOrWhiteSpace(_settings.Categories))
            {
                _doc.PackageProperties.Category = _settings.Categories;
            }

            var workbookpart = _doc.AddWorkbookPart();
            var workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
            workbookpart.Workbook = workbook;

            var bookViews = new BookViews();
            // ActiveTab 0 makes the first sheet the one shown on opening.
            bookViews.AppendChild(new WorkbookView { ActiveTab = 0 });
            workbook.BookViews = bookViews;

            // Add styles to workbook
            var wbsp = workbookpart.AddNewPart<WorkbookStylesPart>();
            // The empty stylesheet is kept in _sse and filled only on Dispose by
            // ExcelExportCellFormats.
            _sse = wbsp.Stylesheet = new Stylesheet();

            ExcelExportFileSharing(workbook, _settings.ReadOnlyRecommended, _settings.WritePassword, _settings.ProtectedBy);

            // _sheets must be set before the AddWorkSheet call below, which appends to it.
            _sheets = workbookpart.Workbook.AppendChild(new Sheets());

            if (empty)
            {
                // AddWorkSheet re-enters EnsureDocument(false), which returns at once because _doc
                // is already set; the sheet has no rows or columns and is disposed right away.
                using (AddWorkSheet("Sheet1", 0, new float[0]))
                {
                }
            }
        }

        private static void ExcelExportCellFormats(Stylesheet sse, IDictionary<CellStyle, int> cellStyles)
        {
            // preserve 0 format for form field styles
            if (cellStyles.Count > 0)
            {
                // Written only when at least one style exists, as a single default style format
                // that every cell format points to through FormatId 0.
                var cellStyleFormats = new CellStyleFormats();
                sse.CellStyleFormats = cellStyleFormats;

                cellStyleFormats.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.CellFormat()
                {
                    NumberFormatId = 0,
                    BorderId = 0,
                    FillId = 0,
                    FontId = 0,
                });
                cellStyleFormats.Count = (uint)PreservedCellFormatCount;
            }

            // collect format data
            var formats = new Tuple<int, int, int, int, CellStyleFormat>[cellStyles.Count];
            // Each list is seeded with a default at index 0 (default font, the "@" code, empty
            // borders), and duplicates are found by IndexOf, so two styles with equal font data
            // share one font entry.
            var fonts = new List<FontData>();
            var fills = new List<System.Drawing.Color>();
            var numberingFormats = new List<string>();
            var borders = new List<Borders>();

            fonts.Add(FontData.Default);
            numberingFormats.Add("@");
            borders.Add(Borders.Empty);

            foreach (var pair in cellStyles)
            {
                var fmt = pair.Key.Format;

                int fi = fonts.IndexOf(fmt.FontData);
                if (fi < 0)
                {
                    fi = fonts.Count;
                    fonts.Add(fmt.FontData);
                }

                int filli = 0;
                // A fill with alpha 0 is transparent and maps to fill id 0 (pattern None); any
                // other color is looked up in or added to fills and offset past the two reserved
                // fills.
                if (fmt.Fill.A != 0)
                {
                    filli = fills.IndexOf(fmt.Fill);
                    if (filli < 0)
                    {
                        filli = fills.Count;
                        fills.Add(fmt.Fill);
                    }

                    filli += PreservedFillsCount;
                }

                int nfi = numberingFormats.IndexOf(fmt.Format);
                if (nfi < 0)
                {
                    nfi = numberingFormats.Count;
                    numberingFormats.Add(fmt.Format);
                }

                int bi = borders.IndexOf(fmt.Borders);
                if (bi < 0)
                {
                    bi = borders.Count;
                    borders.Add(fmt.Borders);
                }

                // The style indices must run from 1 to Count, each once; a value of 1 lands in
                // formats[0], and any other value would fall outside the array or leave a slot
                // empty.
                formats[pair.Value - StartFormatsIndex] = new Tuple<int, int, int, int, CellStyleFormat>(fi, filli, nfi, bi, pair.Key.StyleFormat);
            }

            ExcelExportFonts(sse, fonts);
            ExcelExportFills(sse, fills);
            ExcelExportNumberingFormats(sse, numberingFormats);
            ExcelExportBorders(sse, borders);

            var cellFormats = new CellFormats();
            sse.CellFormats = cellFormats;
            // The count includes the leading default entry, so three styles give a count of 4.
            cellFormats.Count = (uint)(StartFormatsIndex + formats.Length);
            for (int index = 0; index < StartFormatsIndex; ++index)
            {
                cellFormats.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.CellFormat
                {
                    NumberFormatId = 0,
                    FontId = 0,
                    FillId = 0,
                    BorderId = 0,
                    FormatId = 0,
                });
            }

            foreach (var format in formats)
            {
                var cellFormat = cellFormats.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.CellFormat());

                cellFormat.FontId = (uint)format.Item1;
                cellFormat.FillId = (uint)format.Item2;
                // Index 0 ("@") maps to id 0; index k maps to 164 + k - 1, so with codes ["@",
                // "0.00", "#,##0"] the second and third get ids 164 and 165, matching
                // ExcelExportNumberingFormats.
                cellFormat.NumberFormatId = format.Item3 == 0 ? 0u : (uint)(CustomNumberFormatsStartId + format.Item3 - 1);

                cellFormat.BorderId = (uint)format.Item4;
                // An Alignment element is added only when the style differs from Excel's defaults.
                if (ApplyAlignment(cellFormat, format.Item5))
                {
                    cellFormat.ApplyAlignment = true;
                }

                // Every cell format points to the single cell style format at index 0.
                cellFormat.FormatId = 0;
            }
        }

        private static bool ApplyAlignment(DocumentFormat.OpenXml.Spreadsheet.CellFormat xfe, CellStyleFormat cellStyleFormat)
        {
            // General horizontal, bottom vertical, no rotation, left-to-right and no wrap are all
            // defaults, so no Alignment element is needed and false is returned.
            if (cellStyleFormat.HAlign == HAlign.General
                && cellStyleFormat.VAlign == VAlign.Bottom
                && cellStyleFormat.Orientation == 0
                && !cellStyleFormat.Rtl 
                && !cellStyleFormat.WrapText)
            {
                return false;
            }

            if (xfe.Alignment == null)
            {
                xfe.Alignment = new Alignment();
            }

            xfe.ApplyAlignment = true;
            // Each property is set only when it differs from its default, so the Alignment element
            // carries only what changed.
            if (cellStyleFormat.HAlign != HAlign.General)
            {
                switch (cellStyleFormat.HAlign)
                {
                    case HAlign.Left:
                        xfe.Alignment.Horizontal = HorizontalAlignmentValues.Left;
                        break;
                    case HAlign.Center:
                        xfe.Alignment.Horizontal = HorizontalAlignmentValues.Center;
                        break;
                    case HAlign.Right:
                        xfe.Alignment.Horizontal = HorizontalAlignmentValues.Right;
                        break;
                    case HAlign.Justify:
                        xfe.Alignment.Horizontal = HorizontalAlignmentValues.Justify;
                        break;
                    case HAlign.Distributed:
                        xfe.Alignment.Horizontal = HorizontalAlignmentValues.Distributed;
                        break;
                    default:
                        xfe.Alignment.Horizontal = HorizontalAlignmentValues.General;
                        break;
                }
            }

            if (cellStyleFormat.VAlign != VAlign.Bottom)
            {
                switch (cellStyleFormat.VAlign)
                {
                    case VAlign.Top:
                        xfe.Alignment.Vertical = VerticalAlignmentValues.Top;
                        break;
                    case VAlign.Center:
                        xfe.Alignment.Vertical = VerticalAlignmentValues.Center;
                        break;
                    default:
                        xfe.Alignment.Vertical = VerticalAlignmentValues.Bottom;
                        break;
                }
            }

            if (cellStyleFormat.Orientation != 0)
            {
                // Positive angles are kept; a negative angle -x becomes x + 90, so -45 is written
                // as 135, the range Excel uses for text rotated downward.
                xfe.Alignment.TextRotation = (uint)(cellStyleFormat.Orientation > 0 ? cellStyleFormat.Orientation : (cellStyleFormat.Orientation * -1) + 90);
            }

            if (cellStyleFormat.Rtl)
            {
                // ReadingOrder 2 means right-to-left in the spreadsheet schema.
                xfe.Alignment.ReadingOrder = (uint)(cellStyleFormat.Rtl ? 2 : 0);
            }

            if (cellStyleFormat.WrapText)
            {
                xfe.Alignment.WrapText = cellStyleFormat.WrapText;
            }

            return true;
        }

        private static void ExcelExportBorders(Stylesheet sse, IList<Borders> borders)
        {
            var xbrs = new DocumentFormat.OpenXml.Spreadsheet.Borders();
            sse.Borders = xbrs;
            if (borders.Count == 0)
            {
                xbrs.Count = (uint)1;
                var b = sse.Borders.AppendChild(new Border());
                b.LeftBorder = new LeftBorder();
                b.TopBorder = new TopBorder();
                b.RightBorder = new RightBorder();
                b.BottomBorder = new BottomBorder();
                b.DiagonalBorder = new DiagonalBorder();
            }
            else
            {
                xbrs.Count = (uint)borders.Count;
                foreach (var wf in borders)
                {
                    // The four sides follow the left, top, right, bottom order of LtrbColors and
                    // LtrbStyles; when IsNone is set the sides keep no color or style.
                    BorderPropertiesType[] bd = new BorderPropertiesType[] { new LeftBorder(), new TopBorder(), new RightBorder(), new BottomBorder() };

                    for (int i = 0; i < 4; i++)
                    {
                        if (!wf.IsNone)
                        {
                            // Colors are written as eight hex digits of ARGB, so opaque red
                            // becomes "FFFF0000".
                            bd[i].Color = new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = wf.LtrbColors[i].ToArgb().ToString("X8") };
                            // Style names are matched case-insensitively against the
                            // BorderStyleValues names; "solid" is not one of them and is mapped to
                            // Medium.
                            if (!Enum.TryParse<BorderStyleValues>(wf.LtrbStyles[i], true, out var value)
                                && string.Equals("solid", wf.LtrbStyles[i], StringComparison.InvariantCultureIgnoreCase))
                            {
                                value = BorderStyleValues.Medium;
                            }
                            bd[i].Style = value;
                        }
                    }

                    var b = xbrs.AppendChild(new Border());
                    // Each cast matches the order in which bd was built.
                    b.LeftBorder = (LeftBorder)bd[0];
                    b.TopBorder = (TopBorder)bd[1];
                    b.RightBorder = (RightBorder)bd[2];
                    b.BottomBorder = (BottomBorder)bd[3];
                    b.DiagonalBorder = new DiagonalBorder();
                }
            }
        }

        private static void ExcelExportNumberingFormats(Stylesheet sse, IList<string> formats)
        {
            // When only the seeded "@" entry exists, no NumberingFormats element is written.
            if (formats.Count <= 1)
            {
                return; // always preserve "@" format at 0-th index
            }

            sse.NumberingFormats = new NumberingFormats { Count = (uint)(formats.Count - 1) };
            var formatId = CustomNumberFormatsStartId; // always preserve "@" format at 0-th index
            // Entry 1 gets id 164, entry 2 gets 165, and so on, the same numbering
            // ExcelExportCellFormats uses for NumberFormatId.
            foreach (var format in formats.Skip(1))
            {
                var nf = sse.NumberingFormats.AppendChild(new NumberingFormat());
                nf.NumberFormatId = (uint)formatId++;
                // Characters that XML cannot hold are stripped, since the format code becomes an
                // attribute value.
                nf.FormatCode = RemoveInvalidXmlChars(format);
            }
        }

        /// <summary>
        /// Matches a low surrogate with no high surrogate before it, a high surrogate with no low
        /// surrogate after it, control characters other than tab, LF and CR, the C1 range, U+FEFF,
        /// U+FFFE and U+FFFF.
        /// </summary>
        private static readonly Regex InvalidXmlChars = new Regex(
            @"(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]"
            + @"|[\uD800-\uDBFF](?![\uDC00-\uDFFF])"
            + @"|[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]",
            RegexOptions.Compiled);

        private static string RemoveInvalidXmlChars(string text)
        {
            // Null or empty input gives an empty string.
            if (!string.IsNullOrEmpty(text))
            {
                return InvalidXmlChars.Replace(text, string.Empty);
            }

            return string.Empty;
        }
        private static void ExcelExportFills(Stylesheet sse, IList<System.Drawing.Color> fills)
        {
            sse.Fills = new Fills();
            // The count includes the two reserved fills, so one custom color gives a count of 3.
            var countFills = fills.Count + PreservedFillsCount;
            sse.Fills.Count = (uint)countFills;
            sse.Fills.AppendChild(new Fill { PatternFill = new PatternFill { PatternType = PatternValues.None } });
            sse.Fills.AppendChild(new Fill { PatternFill = new PatternFill { PatternType = PatternValues.Gray125 } });

            if (fills.Count > 0)
            {
                foreach (var color in fills)
                {
                    Fill f = sse.Fills.AppendChild(new Fill());
                    f.PatternFill = new PatternFill();
                    // Each custom color becomes a solid pattern fill whose foreground color
                    // carries the ARGB value.
                    f.PatternFill.PatternType = new EnumValue<PatternValues>(PatternValues.Solid);
                    f.PatternFill.ForegroundColor = new ForegroundColor { Rgb = color.ToArgb().ToString("X8") };
                }
            }
        }

        private static void ExcelExportFonts(Stylesheet sse, IList<FontData> fonts)
        {
            var fbs = new Fonts();
            sse.Fonts = fbs;
            if (fonts.Count == 0)
            {
                fbs.Count = (uint)(1 + fonts.Count);
                var f = fbs.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Font());
                FillFontInfo(f, FontData.Default);
            }
            else
            {
                fbs.Count = (uint)fonts.Count;
            }

            // Fonts are appended in list order, so a style's font index from
            // ExcelExportCellFormats points to the matching element.
            foreach (var wf in fonts)
            {
                var f = fbs.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Font());
                FillFontInfo(f, wf);
            }
        }

        private static void FillFontInfo(DocumentFormat.OpenXml.Spreadsheet.Font fontElement, FontData font)
        {
            // Must go in this order!
            if (font.Bold)
            {
                fontElement.Bold = new Bold { Val = true };
            }

            // Color and size are always written; the other properties only when set.
            fontElement.Color = new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = font.Color.ToArgb().ToString("X8") };
            if (font.Italic)
            {
                fontElement.Italic = new Italic { Val = true };
            }
            if (!string.IsNullOrEmpty(font.FontFamily))
            {
                fontElement.FontName = new FontName { Val = font.FontFamily };
            }
            fontElement.FontSize = new FontSize { Val = font.FontSize };
            if (font.Strikethrough)
            {
                fontElement.Strike= new Strike { Val = true};
            }
            if (font.Underline)
            {
                fontElement.Underline = new Underline { Val = UnderlineValues.Single };
            }
            // When both underline flags are set, the double underline replaces the single one.
            if (font.DoubleUnderline)
            {
                fontElement.Underline = new Underline { Val = UnderlineValues.Double};
            }
        }

        private static void ExcelExportFileSharing(Workbook workbookDoc, bool readOnlyRecommended, string wpw, string protectedBy)
        {
            // A FileSharing element is added only when read-only is recommended or a write
            // password is given.
            bool isProtected = readOnlyRecommended;
            if (isProtected || !string.IsNullOrEmpty(wpw))
            {
                var fileSharing = new FileSharing();
                if (isProtected)
                {
                    fileSharing.ReadOnlyRecommended = true;
                }
                if (!string.IsNullOrEmpty(wpw))
                {
                    // The reservation password is stored as a verifier computed from the write
                    // password, formatted as four uppercase hex digits.
                    fileSharing.ReservationPassword = XorObfuscator.CreatePasswordVerifier1(wpw).ToString("X4");
                }
                // The user name falls back to the current account's name when ProtectedBy is
                // empty.
                fileSharing.UserName = string.IsNullOrEmpty(protectedBy) ? UserName : protectedBy;
                workbookDoc.FileSharing = fileSharing;
            }
        }

        private static string UserName
        {
            get
            {
                try
                {
                    // If reading the account name throws, an empty string is returned.
                    return Environment.UserName;
                }
                catch { } // Environment.UserName could require certain privileges that are missing in the user account!
                return string.Empty;
            }
        }

        private static void ExcelExportSharedStrings(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument doc, IOrderedDictionary sharedStrings)
        {
            // The shared string part is created here, on Dispose, after every worksheet has added
            // its strings.
            var sharedStringPart = doc.WorkbookPart.AddNewPart<SharedStringTablePart>();
            sharedStringPart.SharedStringTable = new SharedStringTable();
            var sharedStringTable = sharedStringPart.SharedStringTable;
            foreach (DictionaryEntry entry in sharedStrings)
            {
                string str = (string)entry.Key;
                var sharedStringItem = sharedStringTable.AppendChild(new SharedStringItem());
                sharedStringItem.Text = new Text(str);
                // XML readers may trim leading or trailing whitespace, so such strings are marked
                // to preserve spaces.
                if (ContainsSignificantSpaces(str))
                {
                    sharedStringItem.Text.Space = SpaceProcessingModeValues.Preserve;
                }
            }
        }

        private static readonly IList<char> SignificantSpaces = new[] { ' ', '\n', '\r' };

        /// <summary>
        /// Only the first and last characters count: "  a" and "a\n" return true, "a b" and the
        /// empty string return false.
        /// </summary>
        private static bool ContainsSignificantSpaces(string str) =>
            str.Length > 0 && (SignificantSpaces.Contains(str[0]) || SignificantSpaces.Contains(str[str.Length - 1]));
    }
}
