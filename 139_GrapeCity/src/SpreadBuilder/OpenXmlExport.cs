/*
 * Writes an in-memory Workbook out as an OpenXML spreadsheet package, to a file path or to a
 * stream. When the workbook has an open password, the package is encrypted. Export stores the
 * workbook in a field and then drives ExportCore. ExportCore builds four things in turn: the
 * workbook part; each worksheet part, which is streamed through an OpenXmlWriter; the shared
 * string table; and the stylesheet. Cells refer to style positions and cached string codes, and
 * sheets, hyperlinks and drawings refer to relationship ids, and all of these are derived from the
 * same Workbook instance. Per-export state lives in instance fields that are cleared at the end,
 * so one instance can run only one export at a time. Choosing the Transitional standard sends the
 * finished package through OpenXmlTransitionalPatcher.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Style;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Color = System.Drawing.Color;
using SpreadsheetColor = DocumentFormat.OpenXml.Spreadsheet.Color;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
using BorderAttribute = DocumentFormat.OpenXml.Spreadsheet.Border;
using Fill = DocumentFormat.OpenXml.Spreadsheet.Fill;
using Sheet = DocumentFormat.OpenXml.Spreadsheet.Sheet;
using Worksheet = DocumentFormat.OpenXml.Spreadsheet.Worksheet;
using DrawingShape = DocumentFormat.OpenXml.Drawing.Spreadsheet.Shape;
using Image = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
using ImageProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties;
using TwoCellAnchor = DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor;
using OneCellAnchor = DocumentFormat.OpenXml.Drawing.Spreadsheet.OneCellAnchor;
using FromMarker = DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker;
using ToMarker = DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker;
using ColumnId = DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId;
using ColumnOffset = DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset;
using RowId = DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId;
using RowOffset = DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset;
using Extent = DocumentFormat.OpenXml.Drawing.Spreadsheet.Extent;
using EditAsValues = DocumentFormat.OpenXml.Drawing.Spreadsheet.EditAsValues;
using FillRectangle = DocumentFormat.OpenXml.Drawing.FillRectangle;
using HyperlinkOnClick = DocumentFormat.OpenXml.Drawing.HyperlinkOnClick;
using ShapeTypeValues = DocumentFormat.OpenXml.Drawing.ShapeTypeValues;
using LineCapValues = DocumentFormat.OpenXml.Drawing.LineCapValues;
using PresetLineDashValues = DocumentFormat.OpenXml.Drawing.PresetLineDashValues;
using LineEndValues = DocumentFormat.OpenXml.Drawing.LineEndValues;
using LineEndWidthValues = DocumentFormat.OpenXml.Drawing.LineEndWidthValues;
using static GrapeCity.QuaveRen.SpreadBuilder.Compression.OpenXmlEnumExtensions;
using LineEndLengthValues = DocumentFormat.OpenXml.Drawing.LineEndLengthValues;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// IExport implementation for OpenXML output. The fields below hold per-export state: they are
    /// set when Export starts and are read by the private helpers.
    /// </summary>
    internal sealed class OpenXmlExport : IExport
    {
        /// <summary>
        /// Prefix for worksheet relationship ids. The sheet number is appended, so the first sheet
        /// gets "rSheet1".
        /// </summary>
        const string R_SHEET_PREFIX = "rSheet";
        /// <summary>
        /// Prefix for hyperlink relationship ids. Cell hyperlinks append their one-based position
        /// in the sheet's hyperlink list, and picture hyperlinks append the picture's zero-based
        /// list index.
        /// </summary>
        const string R_HYPERLINK_PREFIX = "rHyperlink";
        /// <summary>
        /// Prefix for drawing relationship ids. The sheet id is appended, so sheet 2 gets
        /// "rDrawing2".
        /// </summary>
        const string R_DRAWING_PREFIX = "rDrawing";
        /// <summary>
        /// Maps the ordinal of a cell's CellValueTypes to the OpenXML cell type that is written in
        /// the t attribute. ExportCell indexes this array by (int)cell.CellValueType, so its order
        /// must follow that enum. Entries 2 and 3 both map to Number.
        /// </summary>
        static readonly EnumValue<CellValues>[] _dataTypes = _dataTypes = new[] { CellValues.String, CellValues.SharedString, CellValues.Number, CellValues.Number, CellValues.Boolean, CellValues.String }.Select(v=> new EnumValue<CellValues>(v)).ToArray();
        /// <summary>
        /// Workbook currently being exported. Export sets it first and nulls it after a successful
        /// export, and every helper reads it.
        /// </summary>
        Workbook _workbook;
        /// <summary>
        /// One CellValue per entry of SharedStrings.StringCodes, indexed by a label cell's
        /// StringIndex. ExportWorksheets rebuilds it before each sheet is written.
        /// </summary>
        CellValue[] _labelValues;
        /// <summary>
        /// Backing field for OpenXmlStandard. Only Transitional triggers the post-export patch
        /// step.
        /// </summary>
        OpenXmlStandard _openXmlStandard;

        public OpenXmlStandard OpenXmlStandard
        {
            get
            {
                return _openXmlStandard;
            }
            set
            {
                _openXmlStandard = value;
            }
        }

        /// <summary>
        /// Path overload. Without a password, the package is created directly at path, and the
        /// using block disposes it so that everything is written to the file before the patcher
        /// reopens that file by path. With a password, the package is built and patched in memory,
        /// and then EncryptedOpenXmlTools.Export writes the encrypted result to path.
        /// </summary>
        public void Export(Workbook workbook, string path)
        {
            _workbook = workbook;
            string wpw = workbook.Security.Password;
            if (String.IsNullOrEmpty(wpw))
            {
                using (SpreadsheetDocument doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
                {
                    ExportCore(doc);
                }
                // This call must stay after the using block: the patcher works on the closed file,
                // not on the open document.
                PatchDocument(path);
            }
            else
            {
                // The plain package is never written to path in the password case; only the
                // encrypted output reaches the file.
                using (Stream stream = new MemoryStream())
                {
                    ExportToStream(stream);
                    PatchDocument(stream);
                    EncryptedOpenXmlTools.Export(stream, path, wpw);
                }
            }
            // The references are released only when the export completes; an exception thrown
            // above leaves both fields set.
            _labelValues = null;
            _workbook = null;
        }

        /// <summary>
        /// Stream overload, with the same two paths as the file overload. In the unencrypted case
        /// the package goes straight into outputStream, and PatchDocument then rewinds that stream
        /// to position 0. The caller's stream therefore has to be seekable when the Transitional
        /// standard is selected.
        /// </summary>
        public void Export(Workbook workbook, Stream outputStream)
        {
            _workbook = workbook;
            string wpw = workbook.Security.Password;
            if (String.IsNullOrEmpty(wpw))
            {
                ExportToStream(outputStream);
                PatchDocument(outputStream);
            }
            else
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    ExportToStream(stream);
                    PatchDocument(stream);
                    // The patched package in the memory stream is passed with the password to
                    // EncryptedOpenXmlTools.Export, which writes into the caller's stream.
                    EncryptedOpenXmlTools.Export(stream, outputStream, wpw);
                }
            }
            _labelValues = null;
            _workbook = null;
        }

        /// <summary>
        /// Turns each integer string code into a CellValue holding its decimal text, so code 5
        /// becomes the value "5". The result keeps the order of stringCodes, so position k holds
        /// code k.
        /// </summary>
        CellValue[] InitLabelValues(int[] stringCodes)
        {
            return stringCodes.Select(v => new CellValue(v.ToString())).ToArray();
        }

        /// <summary>
        /// Writing leaves the stream positioned at its end. The position is reset to 0 so the
        /// patcher reads the package from the start. When the standard is not Transitional, nothing
        /// is done to the stream.
        /// </summary>
        void PatchDocument(Stream stream)
        {
            if (_openXmlStandard == OpenXmlStandard.Transitional)
            {
                stream.Position = 0;
                OpenXmlTransitionalPatcher.Patch(stream, OpenXmlTransitionalPatchSettings.All);
            }
        }

        /// <summary>
        /// File variant of the patch step. It reopens the package at path and does nothing for
        /// other standards.
        /// </summary>
        void PatchDocument(string path)
        {
            if (_openXmlStandard == OpenXmlStandard.Transitional)
            {
                OpenXmlTransitionalPatcher.Patch(path, OpenXmlTransitionalPatchSettings.All);
            }
        }

        /// <summary>
        /// Disposing the SpreadsheetDocument at the end of the using block writes the package into
        /// outputStream, which has to happen before any patch step reads that stream.
        /// </summary>
        void ExportToStream(Stream outputStream)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(outputStream, SpreadsheetDocumentType.Workbook))
            {
                ExportCore(doc);
            }
        }

        /// <summary>
        /// ExportWorkbook must run first because it creates doc.WorkbookPart, and the later calls
        /// add their parts under it. Compression is switched off only when the workbook disables
        /// it; otherwise the package default is used.
        /// </summary>
        void ExportCore(SpreadsheetDocument doc)
        {
            if (!_workbook.UseCompression)
            {
                doc.CompressionOption = System.IO.Packaging.CompressionOption.NotCompressed;
            }
            ExportWorkbook(doc);
            ExportWorksheets(doc, _workbook.Sheets);
            ExportSharedStrings(doc, _workbook.SharedStrings);
            ExportStyles(doc);
        }

        /// <summary>
        /// Returns the parsed URI, or null when escaping or parsing throws, so no exception reaches
        /// the hyperlink exporters.
        /// </summary>
        private static Uri CreateUri(string uriStr)
        {
            Uri uri = null;
            try
            {
                // Backslashes become forward slashes before escaping, so Windows-style paths form
                // a usable URI. Any failure yields null, and callers then write an error tooltip
                // instead of a relationship.
                // Existing percent-escapes are kept rather than escaped again.
                uriStr = Regex.Replace(Uri.EscapeUriString(uriStr.Replace('\\','/')), "%25([0-9A-Fa-f]{2})", "%$1");
                // Worked example: "a%20b" becomes "a%2520b" after EscapeUriString, and the regex
                // turns it back into "a%20b". A plain space in "a b" is still escaped to "%20".
                // RelativeOrAbsolute accepts both full URLs and relative paths.
                uri = new Uri(uriStr, UriKind.RelativeOrAbsolute);
            }
            catch { }
            return uri;
        }

        /// <summary>
        /// Resolves a palette index to a System.Drawing.Color through the workbook's colour table.
        /// It is used for fonts, fills, borders, lines and picture outlines.
        /// </summary>
        Color GetColor(ushort index)
        {
            return (Color)_workbook.GetColor(index);
        }

        /// <summary>
        /// Translates a cell's original XF index into its position in the deduplicated format list,
        /// which is the style index used in the package. It returns -1 for a negative or
        /// out-of-range index, or when no list exists. ExportCell treats any result of 0 or less as
        /// "no style attribute".
        /// </summary>
        int GetXfIndex(int originXfIndex)
        {
            var indexList = _workbook.UniqueXfIndexList;
            if (originXfIndex < 0 || indexList == null || originXfIndex >= indexList.Length) return -1;
            return indexList[originXfIndex];
        }

        /// <summary>
        /// Writes the colour as eight hex ARGB digits: opaque red 0xFFFF0000 gives "FFFF0000". The
        /// same object is returned, so callers can cast it to the concrete colour element.
        /// </summary>
        ColorType SetColorRgb(ColorType colorType, ushort index)
        {
            colorType.Rgb = new HexBinaryValue(GetColor(index).ToArgb().ToString("X8"));
            return colorType;
        }

        /// <summary>
        /// Builds an A1-style range from zero-based corners. For example, (0, 0, 2, 9) gives
        /// "A1:C10".
        /// </summary>
        string GetReferenceString(int colIndex1, int rowIndex1, int colIndex2, int rowIndex2)
        {
            return GetCellReferenceString(colIndex1, rowIndex1) + ":" + GetCellReferenceString(colIndex2, rowIndex2);
        }

        /// <summary>
        /// Indexes are zero-based. The column is passed to ColumnNumToLetter as colIndex + 1, and
        /// the row is written as rowIndex + 1, so (0, 0) gives "A1".
        /// </summary>
        string GetCellReferenceString(int colIndex, int rowIndex)
        {
            return SpreadUtility.ColumnNumToLetter(colIndex + 1) + (rowIndex + 1).ToString();
        }

        /// <summary>
        /// Creates the workbook part and its root element, then adds protection, the book view and
        /// the file-sharing settings. The sheets list is appended later, by ExportWorksheets, to
        /// the same root.
        /// </summary>
        void ExportWorkbook(SpreadsheetDocument doc)
        {
            WorkbookPart wbp = doc.AddWorkbookPart();
            DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
            wbp.Workbook = workbookDoc;

            ExportWorkbookProtection(workbookDoc, _workbook.ProtectWorkBookStructure,_workbook.ProtectWorkbookWindows);
           
            // GetAndInitSelectedIndexes supplies the selected sheet positions, and the first one
            // becomes the active tab.
            ExportBookViews(workbookDoc, _workbook.Sheets.GetAndInitSelectedIndexes());

            ExportFileSharing(workbookDoc, _workbook.Security.ReadOnlyRecommended, _workbook.Security.WritePassword, _workbook.Security.ProtectedBy);
        }

        /// <summary>
        /// Writes no protection element when neither lock is requested. Each lock attribute is
        /// written only when true. A password, when present, is stored as the verifier from
        /// CreatePasswordVerifier1, formatted as four hex digits.
        /// </summary>
        void ExportWorkbookProtection(DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc, bool lockStructure, bool lockWindows)
        {
            if (!lockStructure && !lockWindows) return;
            var workbookProtection = new DocumentFormat.OpenXml.Spreadsheet.WorkbookProtection();
            if (lockStructure) workbookProtection.LockStructure = lockStructure;
            if (lockWindows) workbookProtection.LockWindows = lockWindows;
            if (!String.IsNullOrEmpty(_workbook.ProtectWorkbookPassword)) workbookProtection.WorkbookPassword = XORObfuscation.CreatePasswordVerifier1(_workbook.ProtectWorkbookPassword).ToString("X4");
            workbookDoc.WorkbookProtection = workbookProtection;
        }

        /// <summary>
        /// Writes one workbook view whose active tab is the first selected sheet. With an empty
        /// list, no bookViews element is written. Sheet views use workbookViewId 0, which is this
        /// single view.
        /// </summary>
        void ExportBookViews(DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc, IList<int> selectedIndexes)
        {
            if (selectedIndexes.Count > 0)
            {
                int activeTabIndex = selectedIndexes[0];
                BookViews bookViews = new BookViews();
                bookViews.AppendChild<WorkbookView>(new WorkbookView()).ActiveTab = (uint)activeTabIndex;
                workbookDoc.BookViews = bookViews;
            }
        }

        /// <summary>
        /// Writes fileSharing only when read-only is recommended or a write password is set. The
        /// password becomes a four-hex-digit verifier, and userName falls back to
        /// DEFAULT_PROTECTEDBY when protectedBy is null or empty.
        /// </summary>
        void ExportFileSharing(DocumentFormat.OpenXml.Spreadsheet.Workbook workbookDoc, bool readOnlyRecommended, string wpw, string protectedBy)
        {
            bool rro = readOnlyRecommended;
            if (!rro && String.IsNullOrEmpty(wpw)) return;
            FileSharing fileSharing = new FileSharing();
            if (rro) fileSharing.ReadOnlyRecommended = rro;
            if (!String.IsNullOrEmpty(wpw)) fileSharing.ReservationPassword = XORObfuscation.CreatePasswordVerifier1(wpw).ToString("X4");
            fileSharing.UserName = String.IsNullOrEmpty(protectedBy) ? SpreadUtility.DEFAULT_PROTECTEDBY : protectedBy;
            workbookDoc.FileSharing = fileSharing;
        }

        /// <summary>
        /// Adds the styles part and fills it. Cell formats refer to borders, fills, fonts and
        /// number formats by position, and each exporter below writes its list in order, so
        /// position i in the model is id i in the file.
        /// </summary>
        void ExportStyles(SpreadsheetDocument doc)
        {
            Stylesheet sse = doc.WorkbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet();
            ExportCellFormats(sse,_workbook.XFRecords);
            ExportDefaultCellStyleFormats(sse);
            ExportBorders(sse, _workbook.Borders);
            ExportFills(sse, _workbook.Fills);
            ExportFonts(sse, _workbook.m_fonts);
            ExportNumberingFormats(sse, _workbook.m_formats);
        }

        /// <summary>
        /// Skips the first eight entries, so only entries 8 and above become numFmt elements. The
        /// NumberingFormats element is created on the first entry and left out entirely when total
        /// is 8 or less. For example, total 10 writes two formats, with count 2. Each id is
        /// obtained by parsing the text of Ids[i].
        /// </summary>
        static internal void ExportNumberingFormats(Stylesheet sse, NumberFormats numberFormats)
        {
            int total = numberFormats.Count;
            for (int i = 8; i < total; i++)
            {
                if (sse.NumberingFormats == null)
                {
                    sse.NumberingFormats = new NumberingFormats();
                    sse.NumberingFormats.Count = (uint)(total - 8);
                }
                var numReverse = sse.NumberingFormats.AppendChild<NumberingFormat>(new NumberingFormat());
                numReverse.NumberFormatId = uint.Parse(numberFormats.Ids[i].ToString());
                // Format strings are stripped of characters XML cannot hold, because the writer
                // would reject them.
                numReverse.FormatCode = RemoveInvalidXMLChars(numberFormats.FormatStrings[i]);
            }
        }


        /// <summary>
        /// Matches a low surrogate with no high surrogate before it, a high surrogate with no low
        /// surrogate after it, control characters other than tab, LF and CR, DEL and the C1 range,
        /// and U+FEFF, U+FFFE and U+FFFF.
        /// </summary>
        private static readonly Regex InvalidXMLChars = new Regex(
        @"(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]|[\uD800-\uDBFF](?![\uDC00-\uDFFF])|[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]",
        RegexOptions.Compiled);
        /// <summary>
        /// Null or empty input gives an empty string. Every other input has each regex match
        /// removed.
        /// </summary>
        private static string RemoveInvalidXMLChars(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : InvalidXMLChars.Replace(text, string.Empty);
        }

        /// <summary>
        /// Writes a single cell style format with all ids set to 0. Because forCellStyle is true,
        /// no xfId is written. Cell formats point at this entry through FormatId.
        /// </summary>
        void ExportDefaultCellStyleFormats(Stylesheet sse)
        {
            sse.CellStyleFormats = new CellStyleFormats();
            sse.CellStyleFormats.Count = 1;
            ExportCellFormat(sse.CellStyleFormats, null, true);
        }

        /// <summary>
        /// Writes the deduplicated XF records in list order, so record i gets style index i,
        /// matching what GetXfIndex returns. An empty list still gets one default format, so the
        /// block is never empty.
        /// </summary>
        void ExportCellFormats(Stylesheet sse, XFRecords cellXfs)
        {
            List<XFRecord8> uniqueXfs = cellXfs.UniqueXfs;
            int cellFormatCount = uniqueXfs.Count;
            CellFormats cellFormats = new CellFormats();
            sse.CellFormats = cellFormats;
            if (cellFormatCount == 0)
            {
                cellFormats.Count = 1;
                ExportCellFormat(cellFormats, null, false);
                return;
            }
            cellFormats.Count = (uint)cellFormatCount;
            for (int i = 0; i < cellFormatCount; ++i)
            {
                ExportCellFormat(cellFormats, uniqueXfs[i], false);
            }
        }

        /// <summary>
        /// Appends one xf element under parent. A null record writes all ids as 0, and the xfId is
        /// left out for the style-format entry. For a real record, the alignment child is created
        /// lazily, and only when a setting differs from its default: General horizontal, Bottom
        /// vertical, no rotation, no wrap.
        /// </summary>
        void ExportCellFormat(OpenXmlElement parent, XFRecord8 xf, bool forCellStyle)
        {
            CellFormat cellFormat = parent.AppendChild<CellFormat>(new CellFormat());
            if (xf == null)
            {
                cellFormat.BorderId = 0;
                cellFormat.FillId = 0;
                cellFormat.FontId = 0;
                cellFormat.NumberFormatId = 0;
                if (!forCellStyle) cellFormat.FormatId = 0;
                return;
            }
            cellFormat.BorderId = (uint)xf.borderIndex;
            cellFormat.FillId = (uint)xf.fillIndex;
            cellFormat.FontId = (uint)xf.fontIndex;
            cellFormat.NumberFormatId = (uint)xf.formatIndex;
            // A style record's parent is 0xFFF ("none" in BIFF); the package holds one cell style
            // format, so such records refer to it.
            cellFormat.FormatId = xf.xfParent == 0xFFF ? 0u : (uint)xf.xfParent;
            // Each of the four checks below creates the Alignment element only if an earlier check
            // has not already done so, so all set values share one element.
            if (xf.hAlignment != XFRecord8_hAlignments.General)
            {
                cellFormat.Alignment = new Alignment();
                cellFormat.Alignment.Horizontal = xf.hAlignment.ToHorizontalAlignmentValues();
            }
            if (xf.vAlignment != XFRecord8_vAlignments.Bottom)
            {
                if (cellFormat.Alignment == null)
                    cellFormat.Alignment = new Alignment();
                cellFormat.Alignment.Vertical = xf.vAlignment.ToVerticalAlignmentValues();
            }
            if (xf.textRotation != 0)
            {
                if (cellFormat.Alignment == null)
                    cellFormat.Alignment = new Alignment();
                cellFormat.Alignment.TextRotation = (uint)xf.textRotation;
            }
            if (xf.bWrap)
            {
                if (cellFormat.Alignment == null)
                    cellFormat.Alignment = new Alignment();
                cellFormat.Alignment.WrapText = xf.bWrap;
            }
        }

        /// <summary>
        /// Writes font 0 in full and uses it as the reference for the rest. Later fonts write
        /// weight, colour, italic, size, strike and underline only when they differ from font 0.
        /// The face name is written whenever it is non-empty. An empty list writes one empty font,
        /// so the fonts block always has an entry.
        /// </summary>
        void ExportFonts(Stylesheet sse, ExcelFonts fonts)
        {
            int fontCount = fonts.Items.Count;
            Fonts fontsBlock = new Fonts();
            sse.Fonts = fontsBlock;
            if (fontCount == 0)
            {
                fontsBlock.Count = 1;
                fontsBlock.AppendChild<Font>(new Font());
                return;
            }

            fontsBlock.Count = (uint)fontCount;
            // Build font 0, use as a template for the other fonts
            Font font = fontsBlock.AppendChild<Font>(new Font());
            ExcelFont excelFont = fonts.Items[0];
            // Bold is written only for a weight of exactly 700.
            if (excelFont.lfWeight.Equals((ushort)700))
            {
                font.Bold = new Bold();
                font.Bold.Val = true;
            }
            // Font 0 always gets an explicit colour, even when it is the default palette entry.
            font.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), excelFont.colorIndex);
            if (excelFont.lfItalic)
            {
                font.Italic = new Italic();
                font.Italic.Val = true;
            }
            // The face name is omitted when it is empty or equals the literal "XXXXXXXXXXUnused".
            if (!(String.IsNullOrEmpty(excelFont.lfFaceName) || excelFont.lfFaceName.Equals("XXXXXXXXXXUnused")))
            {
                font.FontName = new FontName();
                font.FontName.Val = excelFont.lfFaceName;
            }
            font.FontSize = new FontSize();
            // lfHeight is in twentieths of a point, so 240 gives a size of 12.0.
            font.FontSize.Val = (excelFont.lfHeight) * 0.05d;
            if (excelFont.lfStrikeOut)
            {
                font.Strike = new Strike();
                font.Strike.Val = true;
            }

            UnderlineValues underlineValues = SpreadUtility.ToUnderlineValues((FontUnderlineStyles)excelFont.underlineStyle);
            // Normal value is a special case.
            if (!underlineValues.Equals(UnderlineValues.None))
            {
                font.Underline = new Underline();
                // Single is the default for an underline element, so a bare element means single
                // underline, and Val is written only for other styles.
                if (!underlineValues.Equals(UnderlineValues.Single))
                    font.Underline.Val = underlineValues;
            }

            // Other fonts
            for (int fontIndex = 1; fontIndex < fontCount; ++fontIndex)
            {
                // Start after template
                font = fontsBlock.AppendChild<Font>(new Font());
                ExcelFont currentFont = fonts.Items[fontIndex];

                // Here Val is true only for weight 700. With a bold font 0, a font of weight 400
                // therefore writes an explicit b val="0".
                if (!currentFont.lfWeight.Equals(excelFont.lfWeight))
                {
                    font.Bold = new Bold();
                    font.Bold.Val = currentFont.lfWeight == 700;
                }
                if (!currentFont.colorIndex.Equals(excelFont.colorIndex))
                {
                    font.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), currentFont.colorIndex);
                }
                if (!currentFont.lfItalic.Equals(excelFont.lfItalic))
                {
                    font.Italic = new Italic();
                    font.Italic.Val = currentFont.lfItalic;
                }
                // Unlike font 0, the literal "XXXXXXXXXXUnused" here is written as "Arial" instead
                // of being left out.
                if (!String.IsNullOrEmpty(currentFont.lfFaceName))
                {
                    font.FontName = new FontName();
                    if(currentFont.lfFaceName.Equals("XXXXXXXXXXUnused"))
                    {
                        font.FontName.Val = "Arial";
                    }
                    else
                    {
                        font.FontName.Val = currentFont.lfFaceName;
                    }
                }
                // A height of 0 is never written, so such a font keeps no explicit size.
                if (!currentFont.lfHeight.Equals(excelFont.lfHeight) && currentFont.lfHeight != 0)
                {
                    font.FontSize = new FontSize();
                    font.FontSize.Val = (currentFont.lfHeight) * 0.05d;
                }
                if (!currentFont.lfStrikeOut.Equals(excelFont.lfStrikeOut))
                {
                    font.Strike = new Strike();
                    font.Strike.Val = currentFont.lfStrikeOut;
                }
                // The underline is compared on the raw style value, and the element is written
                // even when the new style maps to None.
                if (!currentFont.underlineStyle.Equals(excelFont.underlineStyle))
                {
                    UnderlineValues uv = SpreadUtility.ToUnderlineValues((FontUnderlineStyles)currentFont.underlineStyle);
                    font.Underline = new Underline();
                    if (!uv.Equals(UnderlineValues.Single))
                    {
                        font.Underline.Val = uv;
                    }
                }
            }
        }

        /// <summary>
        /// Writes each fill in list order as a pattern fill with a foreground colour and a pattern
        /// type, so fill index i in a cell format is list position i. An empty list still gets one
        /// empty fill element.
        /// </summary>
        void ExportFills(Stylesheet sse, INoRepeatList<GrapeCity.SpreadBuilder.Style.Fill> fills)
        {
            int fillCount = fills.Count;

            //  Excel doesn't like empty Fills block
            sse.Fills = new Fills();
            if (fillCount == 0)
            {
                sse.Fills.Count = 1;
                sse.Fills.AppendChild<Fill>(new Fill());
                return;
            }
            sse.Fills.Count = (uint)fillCount;

            GrapeCity.SpreadBuilder.Style.PatternFill patternFill;
            for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
            {
                patternFill = fills[fillIndex] as GrapeCity.SpreadBuilder.Style.PatternFill;
                Fill fill = sse.Fills.AppendChild<Fill>(new Fill());
                fill.PatternFill = new DocumentFormat.OpenXml.Spreadsheet.PatternFill();
                fill.PatternFill.ForegroundColor = (ForegroundColor)SetColorRgb(new ForegroundColor(), patternFill.ForeColor);
                fill.PatternFill.PatternType = patternFill.PatternType.ToPatternValues();
            }
        }

        /// <summary>
        /// Writes every side element for each border, even when it is empty. Colour and style are
        /// set only when the side's style maps to something other than None. An empty list writes a
        /// single border with five empty sides.
        /// </summary>
        void ExportBorders(Stylesheet sse, INoRepeatList<CellBorder> borders)
        {
            int borderCount = borders.Count;
            sse.Borders = new Borders();
            if (borderCount == 0)
            {
                // Without any border records, a single border with no segments is written
                sse.Borders.Count = 1;
                BorderAttribute border = sse.Borders.AppendChild<BorderAttribute>(new BorderAttribute());
                border.LeftBorder = new LeftBorder();
                border.TopBorder = new TopBorder();
                border.RightBorder = new RightBorder();
                border.BottomBorder = new BottomBorder();
                border.DiagonalBorder = new DiagonalBorder();
                return;
            }

            sse.Borders.Count = (uint)borderCount;

            for (int borderIndex = 0; borderIndex < borderCount; borderIndex++)
            {
                CellBorder currentBorder = borders[borderIndex];

                BorderAttribute border = sse.Borders.AppendChild<BorderAttribute>(new BorderAttribute());
                border.LeftBorder = new LeftBorder();
                BorderStyleValues borderStyleValues = currentBorder.Left.Style.ToBorderStyleValues();
                if (borderStyleValues != BorderStyleValues.None)
                {
                    border.LeftBorder.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), currentBorder.Left.Color);
                    border.LeftBorder.Style = borderStyleValues;
                }

                border.TopBorder = new TopBorder();
                borderStyleValues = currentBorder.Top.Style.ToBorderStyleValues();
                if (borderStyleValues != BorderStyleValues.None)
                {
                    border.TopBorder.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), currentBorder.Top.Color);
                    border.TopBorder.Style = borderStyleValues;
                }

                border.RightBorder = new RightBorder();
                borderStyleValues = currentBorder.Right.Style.ToBorderStyleValues();
                if (borderStyleValues != BorderStyleValues.None)
                {
                    border.RightBorder.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), currentBorder.Right.Color);
                    border.RightBorder.Style = borderStyleValues;
                }

                border.BottomBorder = new BottomBorder();
                borderStyleValues = currentBorder.Bottom.Style.ToBorderStyleValues();
                if (borderStyleValues != BorderStyleValues.None)
                {
                    border.BottomBorder.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), currentBorder.Bottom.Color);
                    border.BottomBorder.Style = borderStyleValues;
                }

                border.DiagonalBorder = new DiagonalBorder();
                borderStyleValues = currentBorder.Diagonal.Style.ToBorderStyleValues();
                if (borderStyleValues != BorderStyleValues.None)
                {
                    // The diagonal is written only when its style is not None and at least one
                    // direction flag is set. Each direction attribute is written only when true.
                    if (currentBorder.DiagonalDown || currentBorder.DiagonalUp)
                    {
                        if (currentBorder.DiagonalDown)
                        {
                            border.DiagonalDown = currentBorder.DiagonalDown;
                        }

                        if (currentBorder.DiagonalUp)
                        {
                            border.DiagonalUp = currentBorder.DiagonalUp;
                        }

                        border.DiagonalBorder.Color = (SpreadsheetColor)SetColorRgb(new SpreadsheetColor(), currentBorder.Diagonal.Color);
                        border.DiagonalBorder.Style = borderStyleValues;
                    }
                }
            }
        }

        /// <summary>
        /// Appends one item per shared string, keeping the order of Values. A null entry becomes an
        /// empty item.
        /// </summary>
        void ExportSharedStrings(SpreadsheetDocument doc, SharedStrings sharedStrings)
        {
            SharedStringTablePart sharedStringTablePartType = doc.WorkbookPart.AddNewPart<SharedStringTablePart>();
            sharedStringTablePartType.SharedStringTable = new SharedStringTable();

            SharedStringTable sharedStringTableDoc = sharedStringTablePartType.SharedStringTable;
            StringCollection values = sharedStrings.Values;
            int sharedStringCount = values.Count;
            for (int i = 0; i < sharedStringCount; i++)
            {
                String s = values[i] ?? String.Empty;
                SharedStringItem ssitem = sharedStringTableDoc.AppendChild<SharedStringItem>(new SharedStringItem());
                ssitem.Text = new Text(s);
                if (s.Length > 0)
                {
                    // Text with a leading or trailing space gets xml:space="preserve", so that XML
                    // readers keep the blank. For example, " total" keeps its first space.
                    if (s[0] == ' ' || s[s.Length - 1] == ' ')
                    {
                        ssitem.Text.Space = SpaceProcessingModeValues.Preserve;
                    }
                }
            }
        }

        /// <summary>
        /// Appends a Sheet entry per model sheet and then writes that sheet's part. The sheet id is
        /// the number of entries already in the list plus one, so the ids run 1, 2, 3 in model
        /// order, with matching relationship ids "rSheet1", "rSheet2" and so on.
        /// </summary>
        void ExportWorksheets(SpreadsheetDocument doc, DDSheets ddsheets)
        {
            var count = ddsheets.Count;

            var sheets = doc.WorkbookPart.Workbook.AppendChild<Sheets>(new Sheets());

            for (int i = 0; i < count; i++)
            {
                var ddsheet = ddsheets[i];
                var sheetId = sheets.ChildElements.Count + 1;
                var newSheetName = ddsheet.Name;
                var relationshipId = R_SHEET_PREFIX + sheetId.ToString();
                var newSheet = new Sheet
                {
                    Id = relationshipId,
                    SheetId = (uint)sheetId,
                    Name = newSheetName
                };
                sheets.AppendChild(newSheet);
                // The cached label values are rebuilt for every sheet before ExportWorksheet,
                // which reads them for label cells.
                _labelValues = InitLabelValues(_workbook.SharedStrings.StringCodes);
                ExportWorksheet(ddsheet, sheetId, relationshipId, doc);
            }
        }

        /// <summary>
        /// Streams one worksheet part with OpenXmlWriter. The writer emits elements in call order,
        /// so the calls follow the worksheet schema sequence: sheetPr, dimension, sheetViews,
        /// sheetFormatPr, cols, sheetData, mergeCells, hyperlinks, pageMargins, pageSetup,
        /// rowBreaks, colBreaks, drawing. Reordering them would produce an invalid part.
        /// </summary>
        void ExportWorksheet(DDSheet sheet, int sheetId, string relationshipId,
             SpreadsheetDocument doc)
        {

            WorksheetPart worksheetPart = doc.WorkbookPart.AddNewPart<WorksheetPart>(relationshipId);
            using (var writer = OpenXmlWriter.Create(worksheetPart))
            {
                writer.WriteStartElement(new Worksheet());
                ExportSheetPr(writer, sheet.PageSetup.FitToPage);
                var dimensions = sheet.GetDimensions();
                // Writes the used range from zero-based bounds. For example, first (0, 0) and last
                // (3, 9) give "A1:D10".
                writer.WriteElement(new SheetDimension
                {
                    Reference = GetReferenceString(dimensions.FirstColumn, dimensions.FirstRow, dimensions.LastColumn, dimensions.LastRow)
                });
                ExportSheetViews(writer, sheet.DisplayGridLines, sheet.Selected);
                ExportSheetFormatPr(writer);
                ExportColInfos(writer, sheet.ColInfos);
                ExportSheetData(writer, sheet.BiffRows);
                ExportMergeCells(writer, sheet.FixedMergedCells);
                ExportHyperlinks(writer, worksheetPart, sheet);
                ExportPageMargins(writer, sheet.PageSetup);
                ExportPageSetup(writer, sheet.PageSetup);
                // Row breaks are written before column breaks, as the schema sequence requires.
                ExportPageBreaks(writer, sheet.PageBreaksHorizontal, true);
                ExportPageBreaks(writer, sheet.PageBreaksVertical, false);
                ExportDrawing(writer, worksheetPart, sheetId, sheet);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The default row height is always written as 12.75 points.
        /// </summary>
        void ExportSheetFormatPr(OpenXmlWriter writer)
        {
            var sheetFormatProperties = new SheetFormatProperties();
            sheetFormatProperties.DefaultRowHeight = 12.75;
            writer.WriteElement(sheetFormatProperties);
        }

        /// <summary>
        /// sheetPr is written only when fit-to-page is on, and then holds just pageSetUpPr with
        /// fitToPage set.
        /// </summary>
        void ExportSheetPr(OpenXmlWriter writer, bool fitToPage)
        {
            if (!fitToPage) return;
            writer.WriteStartElement(new SheetProperties());
            writer.WriteElement(new PageSetupProperties
            {
                FitToPage = fitToPage
            });
            writer.WriteEndElement();
        }

        /// <summary>
        /// Points the view at workbook view 0. Window protection follows the workbook flag.
        /// showGridLines is written only when gridlines are hidden, and tabSelected only when the
        /// sheet is selected.
        /// </summary>
        void ExportSheetViews(OpenXmlWriter writer, bool showGridLines, bool isSelected)
        {
            var sheetView = new SheetView();
            sheetView.WorkbookViewId = 0;
            if(_workbook.ProtectWorkbookWindows)
            {
                sheetView.WindowProtection = true;
            }
            if (!showGridLines) sheetView.ShowGridLines = showGridLines;
            if (isSelected)
                sheetView.TabSelected = isSelected;

            writer.WriteStartElement(new SheetViews());
            writer.WriteElement(sheetView);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens the hyperlinks element lazily, on the first link with a non-empty target, and
        /// closes it only if it was opened. count is incremented for every link, including skipped
        /// ones, so relationship ids follow list position: a third link gives "rHyperlink3".
        /// </summary>
        void ExportHyperlinks(OpenXmlWriter writer, WorksheetPart worksheetPart, DDSheet sheet)
        {
            bool first = true;
            int count = 0;
            foreach (var hyperlink in sheet.GetAllHyperlinks())
            {
                count++;
                if (String.IsNullOrEmpty(hyperlink.Target)) continue;
                if (first)
                {
                    first = false;
                    writer.WriteStartElement(new Hyperlinks());
                }
                var uri = CreateUri(hyperlink.Target);
                DocumentFormat.OpenXml.Spreadsheet.Hyperlink externalHyperlink = new DocumentFormat.OpenXml.Spreadsheet.Hyperlink();
                externalHyperlink.Reference = GetCellReferenceString(hyperlink.ColumnIndex, hyperlink.RowIndex);
                // A target that cannot be parsed gets the InvalidURIError tooltip and no
                // relationship, so the cell keeps a link element without an id.
                if (uri != null)
                {
                    var relationshipId = R_HYPERLINK_PREFIX + count.ToString();
                    // The relationship is marked external and carries the explicit id that the
                    // element points to.
                    worksheetPart.AddHyperlinkRelationship(uri, true, relationshipId);
                    externalHyperlink.Id = relationshipId;
                }
                else
                {
                    externalHyperlink.Tooltip = Resources.InvalidURIError;
                }

                writer.WriteElement(externalHyperlink);
            }
            if (!first)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the print settings. BlackAndWhite and Draft are written only when true, Scale
        /// only when the zoom is not 100, and firstPageNumber only when it differs from the
        /// Int16.MinValue sentinel, together with useFirstPageNumber. pageOrder is written only for
        /// orders other than DownThenOver.
        /// </summary>
        void ExportPageSetup(OpenXmlWriter writer, GrapeCity.SpreadBuilder.Printing.PageSetup pageSetup)
        {
            var PageSetup = new DocumentFormat.OpenXml.Spreadsheet.PageSetup();
            PageSetup.FitToHeight = (uint)pageSetup.FitToPagesTall;
            PageSetup.FitToWidth = (uint)pageSetup.FitToPagesWide;
            PageSetup.Orientation = pageSetup.Orientation.ToOrientationValues();
            PageSetup.PaperSize = (uint)(int)pageSetup.PaperSize;
            PageSetup.BlackAndWhite = pageSetup.BlackAndWhite ? true : (bool?)null;
            PageSetup.Draft = pageSetup.Draft ? true : (bool?)null;
            PageSetup.Scale = (pageSetup.Zoom == 100 ? (uint?)null : (uint?)pageSetup.Zoom);
            var ps = PageSetup;
            // Cell comments are printed as displayed when PrintNotes is set; otherwise the
            // attribute is omitted.
            if (pageSetup.PrintNotes) ps.CellComments = CellCommentsValues.AsDisplayed;
            if (pageSetup.FirstPageNumber != Int16.MinValue)
            {
                ps.FirstPageNumber = (uint)pageSetup.FirstPageNumber;
                ps.UseFirstPageNumber = true;
            }

            if (pageSetup.Order != GrapeCity.SpreadBuilder.Printing.PagePrintOrder.DownThenOver)
                ps.PageOrder = pageSetup.Order.ToPageOrderValues();
            writer.WriteElement(ps);
        }

        /// <summary>
        /// Margins come in points and are divided by 72 to give inches. For example, 54 becomes
        /// 0.75.
        /// </summary>
        void ExportPageMargins(OpenXmlWriter writer, GrapeCity.SpreadBuilder.Printing.PageSetup pageSetup)
        {
            var PageMargins = new PageMargins();
            PageMargins.Left = pageSetup.LeftMargin / 72d;
            PageMargins.Top = pageSetup.TopMargin / 72d;
            PageMargins.Right = pageSetup.RightMargin / 72d;
            PageMargins.Bottom = pageSetup.BottomMargin / 72d;
            PageMargins.Header = pageSetup.HeaderMargin / 72d;
            PageMargins.Footer = pageSetup.FooterMargin / 72d;
            writer.WriteElement(PageMargins);
        }

        /// <summary>
        /// A single Row and a single Cell object are reused for every row and cell to limit
        /// allocations. Each iteration must reset every property it may have set before. Rows are
        /// written one-based, so model row 0 becomes r="1".
        /// </summary>
        void ExportSheetData(OpenXmlWriter writer, BiffRowTable biffRowTable)
        {
            writer.WriteStartElement(new SheetData());
            var row = new DocumentFormat.OpenXml.Spreadsheet.Row();
            DocumentFormat.OpenXml.Spreadsheet.Cell cell = new DocumentFormat.OpenXml.Spreadsheet.Cell();

            foreach (BiffRow r in biffRowTable)
            {
                int rowIndex = r.Row;

                row.RowIndex = (uint)(rowIndex + 1);
                if (!r.GetAutoHeight())
                {
                    // Row heights are stored in twentieths of a point, so 300 becomes 15 points,
                    // with customHeight set.
                    row.Height = r.m_rowHeight / 20d;
                    row.CustomHeight = true;
                }
                else
                {
                    // Auto-height rows clear both attributes, so a height from the previous row on
                    // the reused element is not written again.
                    row.Height = null;
                    row.CustomHeight = null;
                }

                writer.WriteStartElement(row);
                foreach (CellBase cb in r.BiffCells)
                {
                    ExportCell(writer, cb, cell);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Compact fills the list from the model's column infos. A null model or an empty result
        /// writes no cols element. One Column object is reused and updated for each entry.
        /// </summary>
        void ExportColInfos(OpenXmlWriter writer, BiffColInfos biffColInfos)
        {
            if (biffColInfos == null) return;
            List<BiffColInfo> columnInfos = new List<BiffColInfo>();
            biffColInfos.Compact(columnInfos);
            if (columnInfos.Count == 0) return;
            writer.WriteStartElement(new Columns());
            DocumentFormat.OpenXml.Spreadsheet.Column newColumn = new DocumentFormat.OpenXml.Spreadsheet.Column();
            foreach (var bci in columnInfos)
            {
                UpdateColumn(newColumn, bci);
                writer.WriteElement(newColumn);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Min and Max are both firstCol + 1, so each element covers exactly one column. Width is
        /// stored in 1/256 of a character and rounded to three decimals: 2560 becomes 10.0.
        /// customWidth is always set.
        /// </summary>
        internal static void UpdateColumn(DocumentFormat.OpenXml.Spreadsheet.Column column, BiffColInfo colInfo)
        {
            column.Min = (uint)(colInfo.firstCol + 1);
            column.Max = (uint)(colInfo.firstCol + 1);
            column.Width = Math.Round((double)colInfo.width / 256,3);
            column.CustomWidth = true;
        }

        /// <summary>
        /// A null or empty list writes no mergeCells element. Each area becomes one range, so
        /// ColumnFrom 1, RowFrom 0, ColumnTo 3, RowTo 0 give "B1:D1".
        /// </summary>
        void ExportMergeCells(OpenXmlWriter writer, IList<MergeArea> mergeAreasRecord)
        {
            if (mergeAreasRecord == null) return;
            var resultCountRecords = mergeAreasRecord.Count;
            if (resultCountRecords == 0) return;
            writer.WriteStartElement(new MergeCells() { Count = (uint)resultCountRecords } );
            for (int index = 0; index < resultCountRecords; index++)
            {
                var crr = mergeAreasRecord[index];
                writer.WriteElement(new MergeCell
                {
                    Reference = GetReferenceString(crr.ColumnFrom, crr.RowFrom, crr.ColumnTo, crr.RowTo)
                });
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// isRow selects rowBreaks or colBreaks. Both count and manualBreakCount equal the number
        /// of records, and an empty list writes nothing. Each break is marked manual, with id, min
        /// and max taken from the record's pri, secStart and secEnd.
        /// </summary>
        void ExportPageBreaks(OpenXmlWriter writer, PageBreaks pageBreaks, bool isRow)
        {
            var resultCountRecords = pageBreaks.Count;
            if (resultCountRecords == 0) return;
            var pageBreakType = !isRow
                ? (PageBreakType)new ColumnBreaks()
                : new RowBreaks();
            pageBreakType.Count = pageBreakType.ManualBreakCount = (uint)resultCountRecords;
            writer.WriteStartElement(pageBreakType as PageBreakType);
            for (int i = 0; i < resultCountRecords; i++)
            {
                var record = pageBreaks[i];
                writer.WriteElement(new Break
                {
                    Id = (uint)record.pri,
                    Min = (uint)record.secStart,
                    Max = (uint)record.secEnd,
                    ManualPageBreak = true
                });
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Fills the reused cell element and writes it. Every property is assigned in each call,
        /// either set or nulled, so nothing carries over from the previous cell. Blank cells get no
        /// type attribute.
        /// </summary>
        void ExportCell(OpenXmlWriter writer, CellBase cell, DocumentFormat.OpenXml.Spreadsheet.Cell cElement)
        {
            cElement.CellReference = GetCellReferenceString(cell.Column, cell.ParentRow.Row);
            if (cell.CellValueType != CellValueTypes.Blank)
                cElement.DataType = _dataTypes[(int)cell.CellValueType];
            else
                cElement.DataType = null;

            CellLabel label = cell as CellLabel;
            if (!String.IsNullOrEmpty(cell.Value))
            {
                // Label cells share the cached CellValue at their StringIndex from _labelValues,
                // and other cells get a new value holding their text. An empty value writes no v
                // element.
                cElement.CellValue = label == null ? new CellValue(cell.Value) : _labelValues[label.StringIndex];
            }
            else
            {
                cElement.CellValue = null;
            }

            int xfIndex = GetXfIndex(cell.XFIndex);
            // Style 0 is the default format, so only positive indexes are written. Both 0 and the
            // -1 from GetXfIndex leave out the s attribute.
            if (xfIndex > 0)
            {
                cElement.StyleIndex = (uint)xfIndex;
            }
            else
            {
                cElement.StyleIndex = null;
            }

            writer.WriteElement(cElement);
        }

        /// <summary>
        /// Creates a drawing part only when the sheet has images or lines, under relationship id
        /// "rDrawing" plus the sheet id. Images are appended before lines, the drawing is saved
        /// into the part, and then the drawing element that points to it is written into the
        /// worksheet stream.
        /// </summary>
        void ExportDrawing(OpenXmlWriter writer, WorksheetPart worksheetPart, int sheetId, DDSheet sheet)
        {
            var imagesList = sheet.imagesList;
            var linesList = sheet.m_linelist;
            if ((imagesList == null || imagesList.Count == 0) && (linesList == null || linesList.Count == 0))
                return;
            var relationshipId = R_DRAWING_PREFIX + sheetId.ToString();
            var drawingsPart = worksheetPart.AddNewPart<DrawingsPart>(relationshipId);
            var worksheetDrawing = new DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing();
            ExportImages(drawingsPart, worksheetDrawing, imagesList, sheetId, sheet);
            ExportLines(worksheetDrawing, linesList, sheet);
            worksheetDrawing.Save(drawingsPart);
            var drawing = new DocumentFormat.OpenXml.Spreadsheet.Drawing { Id = relationshipId };
            writer.WriteElement(drawing);
        }

        void ExportLines(DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing wsd, IList<OBJ_line> linesList, DDSheet sheet)
        {
            if (linesList == null || linesList.Count == 0) return;
            int lineCount = linesList.Count;
            OBJ_line currentLineInfo;
            // converted to emu
            int converted = 12700;
            for (int i = 0; i < lineCount; i++)
            {
                currentLineInfo = linesList[i];
                LineStyles lineStyle = (LineStyles)currentLineInfo.biff8linestyle;
                if (lineStyle == LineStyles.OldTransparent) continue;
                string lineName = "line" + i.ToString();
                // The direction stored in the tail record decides the flips applied below.
                ObjectDirection qu = (ObjectDirection)currentLineInfo.tail.iqu;
                TwoCellAnchor twoCellAnchor = new TwoCellAnchor();
                // fMove gives oneCell. Neither fMove nor fAutoSize gives absolute. fAutoSize
                // without fMove leaves editAs at its default.
                if (currentLineInfo.head.grbit.fMove)
                    twoCellAnchor.EditAs = EditAsValues.OneCell;
                else if (!currentLineInfo.head.grbit.fMove && !currentLineInfo.head.grbit.fAutoSize)
                    twoCellAnchor.EditAs = EditAsValues.Absolute;

                FromMarker fromMarker = new FromMarker();
                fromMarker.ColumnId = new ColumnId(currentLineInfo.head.colL.ToString());
                fromMarker.ColumnOffset = new ColumnOffset(GetColumnOffset(currentLineInfo.head.colL, currentLineInfo.head.dxL, sheet)); // Excel stores column left offset in X values from 0 (no offset) and 1024 (1/1024 width)
                fromMarker.RowId = new RowId(currentLineInfo.head.rwT.ToString());
                fromMarker.RowOffset = new RowOffset(GetRowOffset(currentLineInfo.head.rwT, currentLineInfo.head.dyT, sheet)); // Excel stores row top offset in Y values from 0 (no offset) and 256 (1/256 height)
                ToMarker toMarker = new ToMarker();
                toMarker.ColumnId = new ColumnId(currentLineInfo.head.colR.ToString());
                toMarker.ColumnOffset = new ColumnOffset(GetColumnOffset(currentLineInfo.head.colR, currentLineInfo.head.dxR, sheet)); // Excel stores column right offset in X values from 0 (no offset) and 1024 (1/1024 width)
                toMarker.RowId = new RowId(currentLineInfo.head.rwB.ToString());
                toMarker.RowOffset = new RowOffset(GetRowOffset(currentLineInfo.head.rwB, currentLineInfo.head.dyB, sheet)); // Excel stores row bottom offset in Y values from 0 (no offset) and 256 (1/256 height)
                twoCellAnchor.FromMarker = fromMarker;
                twoCellAnchor.ToMarker = toMarker;

                DrawingShape drawingShape = new DrawingShape();
                DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeProperties nvProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeProperties();
                DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties nvDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties()
                {
                    Id = (UInt32Value)(uint)(i),
                    Name = lineName
                };
                var nvShapeDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualShapeDrawingProperties();
                var offLocation = new DocumentFormat.OpenXml.Drawing.ShapeLocks();

                nvShapeDrawingProperties.Append(offLocation);

                nvProperties.Append(nvDrawingProperties);
                nvProperties.Append(nvShapeDrawingProperties);


                DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties shapeProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties();
                var twoCellTransform2D = new DocumentFormat.OpenXml.Drawing.Transform2D();
                // Directions not listed here write no flip attributes.
                switch (qu)
                {
                    case ObjectDirection.UpperLeftToLowerRight:
                    {
                        twoCellTransform2D.VerticalFlip = true;
                        twoCellTransform2D.HorizontalFlip = true;
                        break;
                    }
                    case ObjectDirection.UpperRightToLowerLeft:
                    {
                        twoCellTransform2D.VerticalFlip = true;
                        twoCellTransform2D.HorizontalFlip = false;
                        break;
                    }
                    case ObjectDirection.LowerLeftToUpperRight:
                    {
                        twoCellTransform2D.VerticalFlip = false;
                        twoCellTransform2D.HorizontalFlip = true;
                        break;
                    }
                }
                DocumentFormat.OpenXml.Drawing.PresetGeometry presetGeometry = new DocumentFormat.OpenXml.Drawing.PresetGeometry()
                {
                    Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Line
                };
                DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValueList = new DocumentFormat.OpenXml.Drawing.AdjustValueList();
                presetGeometry.Append(adjustValueList);
                var noFill = new DocumentFormat.OpenXml.Drawing.NoFill();

                var shapeOutline = new DocumentFormat.OpenXml.Drawing.Outline
                {
                    Width = (Int32Value)(currentLineInfo.biff8lineweight * converted)
                };
                if (lineStyle == LineStyles.RoundDot)
                {
                    shapeOutline.CapType = new EnumValue<LineCapValues>(LineCapValues.Round);
                }
                var solidFill = new DocumentFormat.OpenXml.Drawing.SolidFill();
                // Formats the colour as eight ARGB hex digits and drops the first two (alpha), so
                // FF0000FF becomes "0000FF".
                var rgbColorModelHex = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = GetColor(currentLineInfo.colorIndex).ToArgb().ToString("X8").Substring(2) };

                solidFill.Append(rgbColorModelHex);

                shapeOutline.Append(solidFill);

                var presetDash = new DocumentFormat.OpenXml.Drawing.PresetDash()
                {
                    Val = (EnumValue<PresetLineDashValues>)SpreadUtility.ToPresetLineDashValues(lineStyle)
                };

                shapeOutline.Append(presetDash);

                var round = new DocumentFormat.OpenXml.Drawing.Round();

                shapeOutline.Append(round);

                // A start arrowhead becomes a headEnd and an end arrowhead becomes a tailEnd, each
                // only when its style is not None.
                LineArrowHeadStyles lineArrowheadStyle = (LineArrowHeadStyles)currentLineInfo.ah.startstyle;
                if (lineArrowheadStyle != LineArrowHeadStyles.None)
                {
                    var headEnd = new DocumentFormat.OpenXml.Drawing.HeadEnd
                    {
                        Type = (EnumValue<LineEndValues>)SpreadUtility.ToLineEndValues(lineArrowheadStyle),
                        Width = currentLineInfo.ah.startwidth.ToLineEndWidthValues(),
                        Length = currentLineInfo.ah.startlength.ToLineEndLengthValues()
                    };

                    shapeOutline.Append(headEnd);
                }

                lineArrowheadStyle = (LineArrowHeadStyles)currentLineInfo.ah.endstyle;
                if (lineArrowheadStyle != LineArrowHeadStyles.None)
                {
                    var headEnd = new DocumentFormat.OpenXml.Drawing.TailEnd
                    {
                        Type = (EnumValue<LineEndValues>)SpreadUtility.ToLineEndValues(lineArrowheadStyle),
                        Width = currentLineInfo.ah.endwidth.ToLineEndWidthValues(),
                        Length = currentLineInfo.ah.endlength.ToLineEndLengthValues()
                    };

                    shapeOutline.Append(headEnd);
                }

                // Children are appended in schema order (xfrm, prstGeom, noFill, ln), since Append
                // does not reorder them.
                shapeProperties.Append(twoCellTransform2D);

                shapeProperties.Append(presetGeometry);

                shapeProperties.Append(noFill);

                shapeProperties.Append(shapeOutline);

                drawingShape.Append(nvProperties);
                drawingShape.Append(shapeProperties);
                twoCellAnchor.Append(drawingShape);
                // clientData must be the last child of an anchor, after the shape.
                twoCellAnchor.Append(new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData());
                wsd.Append(twoCellAnchor);
            }
        }

        /// <summary>
        /// Adds each picture to the drawing. Images are deduplicated by CRC within a sheet: the
        /// first image with a given CRC gets an ImagePart under its relationship id, and later
        /// matches embed that same id. Ids have the form "image{sheetId}_{index}", so sheet 2,
        /// image 0 gives "image2_0". Each picture keeps its own id as its name.
        /// </summary>
        void ExportImages(DrawingsPart drawingsPart, DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing worksheetDrawing, IList<OBJImage> imagesList, int sheetId, DDSheet sheet)
        {
            if (imagesList == null || imagesList.Count == 0) return;
            // DrawingML measures lengths in EMUs, at 914400 per inch.
            float EMU_PER_INCH = 914400; // 914400 EMUs per inch
            int imageCount = imagesList.Count;
            var imagesMap = new Dictionary<string, string>();

            for (int i = 0; i < imageCount; i++)
            {
                string relationshipId = string.Format("image{0}_{1}", sheetId.ToString(), (i).ToString());
                OBJImage image = imagesList[i];
                string crc = SpreadUtility.BytesToString(image.GetCRC(), ",");
                string imageName;
                if (imagesMap.ContainsKey(crc))
                {
                    imageName = imagesMap[crc];
                }
                else
                {
                    // The part type comes from the image's blip type, and the raw bytes in pmf are
                    // copied into the part.
                    ImagePart imagePart = drawingsPart.AddImagePart(SpreadUtility.MSOBLIPTYPEToImagePartType(image.ImageType), relationshipId);
                    using (Stream inputStream = new MemoryStream(image.pmf))
                    { imagePart.FeedData(inputStream); }
                    imagesMap.Add(crc, relationshipId);
                    imageName = relationshipId;
                }

                DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties nonVisualDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties()
                {
                    Id = (uint)i,
                    Name = (StringValue)relationshipId
                };

                // Any click hyperlink uses the picture index i for its relationship id inside the
                // drawings part.
                ExportHyperlinkOnClick(nonVisualDrawingProperties, drawingsPart, image, i);
                var picLocks = new DocumentFormat.OpenXml.Drawing.PictureLocks() { NoChangeAspect = true };
                var nonVisualPictureDrawingProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties()
                {
                    PictureLocks = picLocks
                };
                var nonVisualPictureProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties
                {
                    NonVisualDrawingProperties = nonVisualDrawingProperties,
                    NonVisualPictureDrawingProperties = nonVisualPictureDrawingProperties
                };

                DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill blipFill = new DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill();

                // Embed points at the part that holds the bytes, which is the first matching
                // image's id when the CRC was seen before.
                var blip = new DocumentFormat.OpenXml.Drawing.Blip { Embed = imageName };

                blipFill.Blip = blip;

                ExportImageSourceRectangle(blipFill, image);

                var stretch = new DocumentFormat.OpenXml.Drawing.Stretch { FillRectangle = new FillRectangle() };

                blipFill.AppendChild<DocumentFormat.OpenXml.Drawing.Stretch>(stretch);

                var transform2D = new DocumentFormat.OpenXml.Drawing.Transform2D();

                var offset = new DocumentFormat.OpenXml.Drawing.Offset()
                {
                    // we'll just write 0s and let excel figure out the real coordinates
                    X = 0,
                    Y = 0
                };

                transform2D.Offset = offset;

                // Extents come from the size in inches, so 2.5 inches becomes 2286000 EMUs.
                // Fractions are truncated by the long casts.
                var extents = new DocumentFormat.OpenXml.Drawing.Extents
                {
                    Cx = (long)(image.WidthInInches * EMU_PER_INCH),
                    Cy = (long)(image.HeightInInches * EMU_PER_INCH)
                };

                transform2D.Extents = extents;

                var shapeProperties = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties
                {
                    BlackWhiteMode = DocumentFormat.OpenXml.Drawing.BlackWhiteModeValues.Auto,
                    Transform2D = transform2D
                };


                var presetGeometry = new DocumentFormat.OpenXml.Drawing.PresetGeometry()
                {
                    Preset = ShapeTypeValues.Rectangle,
                    AdjustValueList = new DocumentFormat.OpenXml.Drawing.AdjustValueList()
                };

                shapeProperties.AppendChild<DocumentFormat.OpenXml.Drawing.PresetGeometry>(presetGeometry);

                // The fill is appended before the outline, matching the order that ShapeProperties
                // expects.
                ExportImageFillStyle(shapeProperties, image);
                ExportImageLineStyle(shapeProperties, image);

                Image picture = new Image
                {
                    NonVisualPictureProperties = nonVisualPictureProperties,
                    BlipFill = blipFill,
                    ShapeProperties = shapeProperties
                };

                ExportImageAnchor(worksheetDrawing, sheet, image, picture);
            }
        }

        /// <summary>
        /// Wraps the picture in an anchor of the image's type and appends the anchor to the
        /// drawing. For any other anchor type, the picture is not written at all.
        /// </summary>
        internal static void ExportImageAnchor(DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing worksheetDrawing, DDSheet sheet, OBJImage oImage, OpenXmlElement picture)
        {
            OpenXmlElement imageAnchor;

            switch (oImage.AnchorType)
            {
                case AnchorType.TwoCellAnchor:
                    imageAnchor = CreateImageTwoCellAnchor(sheet, oImage);
                    break;
                case AnchorType.OneCellAnchor:
                    imageAnchor = CreateImageOneCellAnchor(sheet, oImage);
                    break;
                default:
                    return;
            }

            // The picture is appended first and clientData last, as the anchor schema requires.
            imageAnchor.Append(picture, new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData());
            worksheetDrawing.AppendChild(imageAnchor);
        }

        /// <summary>
        /// A one-cell anchor fixes only the top-left corner. Its size comes from the display size
        /// in pixels, converted by PixelToEMUs.
        /// </summary>
        private static OpenXmlElement CreateImageOneCellAnchor(DDSheet sheet, OBJImage oImage)
        {
            var oneCellAnchor = new OneCellAnchor
            {
                FromMarker = CreateFromMarker(sheet, oImage)
            };

            var extent = new Extent
            {
                Cx = (long)SpreadUtility.PixelToEMUs(oImage.DisplayWidth),
                Cy = (long)SpreadUtility.PixelToEMUs(oImage.DisplayHeight)
            };

            oneCellAnchor.Extent = extent;

            return oneCellAnchor;
        }

        /// <summary>
        /// editAs is written only when fAutoSize is off: fMove gives oneCell, otherwise absolute.
        /// </summary>
        private static OpenXmlElement CreateImageTwoCellAnchor(DDSheet sheet, OBJImage oImage)
        {
            var twoCellAnchor = new TwoCellAnchor
            {
                FromMarker = CreateFromMarker(sheet, oImage),
                ToMarker = CreateToMarker(sheet, oImage)
            };

            if (!oImage.head.grbit.fAutoSize)
            {
                twoCellAnchor.EditAs = oImage.head.grbit.fMove ? EditAsValues.OneCell : EditAsValues.Absolute;
            }

            return twoCellAnchor;
        }

        /// <summary>
        /// Top-left corner from colL/rwT and their offsets. The ids use the invariant culture, so
        /// the digits do not depend on the current locale.
        /// </summary>
        private static FromMarker CreateFromMarker(DDSheet sheet, OBJImage oImage)
        {
            FromMarker fromMarker = new FromMarker
            {
                ColumnId = new ColumnId(oImage.head.colL.ToString(CultureInfo.InvariantCulture)),
                ColumnOffset = new ColumnOffset(GetColumnOffset(oImage.head.colL, oImage.head.dxL, sheet)), // Excel stores column left offset in X values from 0 (no offset) and 1024 (1/1024 width)
                RowId = new RowId(oImage.head.rwT.ToString(CultureInfo.InvariantCulture)),
                RowOffset = new RowOffset(GetRowOffset(oImage.head.rwT, oImage.head.dyT, sheet)) // Excel stores row top offset in Y values from 0 (no offset) and 256 (1/256 height)
            };

            return fromMarker;
        }

        /// <summary>
        /// Bottom-right corner from colR/rwB and their offsets, built the same way as the
        /// from-marker.
        /// </summary>
        private static ToMarker CreateToMarker(DDSheet sheet, OBJImage oImage)
        {
            ToMarker toMarker = new ToMarker
            {
                ColumnId = new ColumnId(oImage.head.colR.ToString(CultureInfo.InvariantCulture)),
                ColumnOffset = new ColumnOffset(GetColumnOffset(oImage.head.colR, oImage.head.dxR, sheet)), // Excel stores column right offset in X values from 0 (no offset) and 1024 (1/1024 width)
                RowId = new RowId(oImage.head.rwB.ToString(CultureInfo.InvariantCulture)),
                RowOffset = new RowOffset(GetRowOffset(oImage.head.rwB, oImage.head.dyB, sheet)) // Excel stores row bottom offset in Y values from 0 (no offset) and 256 (1/256 height)
            };

            return toMarker;
        }

        /// <summary>
        /// An outline is written only for a positive line width, which is converted from pixels to
        /// EMUs. For an opaque colour such as FF336699, the hex value becomes "336699". The dash
        /// style comes from the tail record's lns value.
        /// </summary>
        void ExportImageLineStyle(ImageProperties sp, OBJImage oImage)
        {
            if (oImage.LineWidth <= 0) return;
            var lineColor = GetColor(oImage.linecolorindex);
            var lineShapeProperties = new DocumentFormat.OpenXml.Drawing.Outline
            {
                Width = (Int32)SpreadUtility.PixelToEMUs(oImage.LineWidth)
            };
            var lineShapeFill = new DocumentFormat.OpenXml.Drawing.SolidFill();
            var lineSolidColor = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex
            {
                Val = (HexBinaryValue)lineColor.ToArgb().ToString("X6").Substring(2)
            };

            lineShapeFill.Append(lineSolidColor);

            var lineShapeDash = new DocumentFormat.OpenXml.Drawing.PresetDash
            {
                Val = SpreadUtility.ToPresetLineDashValues((ImageLineStyle)oImage.tail.lns)
            };

            lineShapeProperties.Append(lineShapeFill);
            lineShapeProperties.Append(lineShapeDash);
            sp.Append(lineShapeProperties);
        }

        /// <summary>
        /// A fill is written only when the tail's fls is 1 and the background colour is not
        /// Transparent. An alpha child holding the raw A value is added only when the colour is not
        /// fully opaque.
        /// </summary>
        void ExportImageFillStyle(ImageProperties sp, OBJImage oImage)
        {
            if (oImage.tail.fls != 1) return;
            Color fillColor = GetColor(oImage.backcolorindex);
            if (fillColor != Color.Transparent)
            {
                var fillSolidColor = new DocumentFormat.OpenXml.Drawing.SolidFill();
                var fillColorHex = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex
                {
                    Val = (HexBinaryValue)fillColor.ToArgb().ToString("X6").Substring(2)
                };

                if (fillColor.A != 255)
                {
                    var fillColorAlpha = new DocumentFormat.OpenXml.Drawing.Alpha
                    {
                        Val = (Int32)((int)fillColor.A)
                    };
                    fillColorHex.Append(fillColorAlpha);
                }
                fillSolidColor.RgbColorModelHex = fillColorHex;
                sp.Append(fillSolidColor);
            }
        }

        /// <summary>
        /// Crop fractions are multiplied by 100000, so 0.25 becomes 25000. Only non-zero sides are
        /// written, and no srcRect element is written when all four are zero.
        /// </summary>
        void ExportImageSourceRectangle(DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill blipFill, OBJImage oImage)
        {
            if(oImage.CropFromTop == 0 && oImage.CropFromBottom == 0 && oImage.CropFromLeft == 0 && oImage.CropFromRight == 0) return;
            var sourceRectangle = new DocumentFormat.OpenXml.Drawing.SourceRectangle();

            if (oImage.CropFromTop != 0)
            {
                sourceRectangle.Top = (int)(oImage.CropFromTop * 100000f);
            }
            if (oImage.CropFromBottom != 0)
            {
                sourceRectangle.Bottom = (int)(oImage.CropFromBottom * 100000f);
            }
            if (oImage.CropFromLeft != 0)
            {
                sourceRectangle.Left = (int)(oImage.CropFromLeft * 100000f);
            }
            if (oImage.CropFromRight != 0)
            {
                sourceRectangle.Right = (int)(oImage.CropFromRight * 100000f);
            }
            blipFill.SourceRectangle = sourceRectangle;
        }

        /// <summary>
        /// With a non-empty hyperlink, a click element is always attached. It carries either an
        /// external relationship id in the drawings part or, when the URI cannot be parsed, the
        /// InvalidURIError tooltip.
        /// </summary>
        void ExportHyperlinkOnClick(DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties nvdp, DrawingsPart drawingsPart, OBJImage oImage, int cnt)
        {
            if (!String.IsNullOrEmpty(oImage.m_hyperlink))
            {
                var hyperlink = new HyperlinkOnClick();
                nvdp.HyperlinkOnClick = hyperlink;
                var uri = CreateUri(oImage.m_hyperlink);
                if(uri!=null)
                {
                    var relationshipId = R_HYPERLINK_PREFIX + cnt.ToString();
                    drawingsPart.AddHyperlinkRelationship(uri, true, relationshipId);
                    hyperlink.Id = relationshipId;
                    return;
                }
                hyperlink.Tooltip = Resources.InvalidURIError;
            }
        }

        /// <summary>
        /// Converts the column width to EMUs using the book's pixels-per-character, then takes
        /// xlsColOffset/1024 of it, rounded. For example, 600000 EMUs and an offset of 512 give
        /// "300000".
        /// </summary>
        private static String GetColumnOffset(int columnIndex, int xlsColOffset, DDSheet sheet)
        {
            float columnWidthEMUs = SpreadUtility.ColumnWidthToEMUs(sheet.ColInfos.GetColumnWidth((short)columnIndex), sheet.ParentSheets.OwnerBook.PixelsPerChar);
            // now find the relative fractional offset
            columnWidthEMUs = (int)Math.Round(columnWidthEMUs * (xlsColOffset / 1024f));
            return columnWidthEMUs.ToString();
        }

        /// <summary>
        /// Converts the row height to EMUs, then takes xlsRowOffset/256 of it, rounded. For
        /// example, 190500 EMUs and an offset of 128 give "95250".
        /// </summary>
        private static String GetRowOffset(int rowIndex, int xlsRowOffset, DDSheet sheet)
        {
            float rowHeightEMUs = SpreadUtility.RowHeightToEMUs(sheet.GetRowHeight(rowIndex));
            // now find the relative fractional offset
            rowHeightEMUs = (int)Math.Round(rowHeightEMUs * (xlsRowOffset / 256f));
            return rowHeightEMUs.ToString();
        }
    }
}
