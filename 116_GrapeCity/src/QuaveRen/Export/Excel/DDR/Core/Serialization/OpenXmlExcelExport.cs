/*
 * Writes an in-memory workbook model (IExcelWorkbook) out as an OpenXML spreadsheet package using
 * the DocumentFormat.OpenXml SDK. Export is the entry point, and it keeps the model in a field for
 * the duration of the call. ExcelExportCore builds the package in a fixed order: the workbook
 * part, then the stylesheet, then each worksheet with its drawings, and finally the shared string
 * table. When the Transitional standard is chosen, the finished bytes are then patched. Worksheets
 * are streamed with OpenXmlWriter, while styles, drawings and the theme are built as element trees
 * and saved. Row, cell and column elements are reused across iterations, so attributes set for one
 * item are cleared before the next.
 */
using System;
using DocumentFormat.OpenXml;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using System.Reflection;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Core.Export.Excel.Page;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.SharpCells;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.Page;
using CellValues = DocumentFormat.OpenXml.Spreadsheet.CellValues;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Text = DocumentFormat.OpenXml.Spreadsheet.Text;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
using Fill = DocumentFormat.OpenXml.Spreadsheet.Fill;
using Underline = DocumentFormat.OpenXml.Spreadsheet.Underline;
using Hyperlink = DocumentFormat.OpenXml.Spreadsheet.Hyperlink;
using Outline = DocumentFormat.OpenXml.Drawing.Outline;
using WorksheetDrawing = DocumentFormat.OpenXml.Drawing.Spreadsheet.WorksheetDrawing;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties;
using NonVisualConnectorShapeDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectorShapeDrawingProperties;
using NonVisualConnectionShapeProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectionShapeProperties;
using NonVisualPictureDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties;
using NonVisualPictureProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties;
using ShapeStyle = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeStyle;
using BlipFill = DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill;
using Picture = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
using Path = System.IO.Path;
using Workbook = DocumentFormat.OpenXml.Spreadsheet.Workbook;
using DocumentFormat.OpenXml.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization
{
	// Inside the namespace, so these win over the engine's own GrapeCity.QuaveRen.Border and Text.
	using Border = DocumentFormat.OpenXml.Spreadsheet.Border;
	using Borders = DocumentFormat.OpenXml.Spreadsheet.Borders;
	using Drawing = DocumentFormat.OpenXml.Spreadsheet.Drawing;
	using Fonts = DocumentFormat.OpenXml.Spreadsheet.Fonts;
	using ForegroundColor = DocumentFormat.OpenXml.Spreadsheet.ForegroundColor;
	using Hyperlinks = DocumentFormat.OpenXml.Spreadsheet.Hyperlinks;
	using PageSetup = DocumentFormat.OpenXml.Spreadsheet.PageSetup;
	using PatternFill = DocumentFormat.OpenXml.Spreadsheet.PatternFill;
	using Sheet = DocumentFormat.OpenXml.Spreadsheet.Sheet;
	using Sheets = DocumentFormat.OpenXml.Spreadsheet.Sheets;
	using Text = DocumentFormat.OpenXml.Spreadsheet.Text;
	using Worksheet = DocumentFormat.OpenXml.Spreadsheet.Worksheet;
    /// <summary>
    /// Each instance holds the model being exported in _excelWorkbook and one reusable CellValue,
    /// so one Export call must finish before another begins on the same instance.
    /// </summary>
    internal sealed class OpenXmlExcelExport
    {
        /// <summary>
        /// Relationship id prefixes. The sheet, drawing and hyperlink ids get a number appended,
        /// e.g. rSheet2 for the second sheet, while rTheme is used whole as the id of a newly added
        /// theme part.
        /// </summary>
        private const string RSheetPrefix = "rSheet";
        private const string RHyperlinkPrefix = "rHyperlink";
        private const string RDrawingPrefix = "rDrawing";
        private const string RThemePrefix = "rTheme";
        /// <summary>
        /// Manifest resource name of the theme loaded when the workbook's theme part has no Theme
        /// yet; lines need a theme because their styles point into its format scheme.
        /// </summary>
        private const string EmptyTheme = "theme1.xml";

        /// <summary>
        /// Set at the start of Export and cleared at its end; every ExcelExport method reads the
        /// model from here.
        /// </summary>
        private IExcelWorkbook _excelWorkbook;

        /// <summary>
        /// Single CellValue element reused for every cell written by ExcelExportCell; its Text is
        /// overwritten before each write that uses it.
        /// </summary>
        private readonly CellValue _cellValue = new CellValue();

        /// <summary>
        /// Only Transitional triggers PatchDocument; any other value leaves the package as the SDK
        /// wrote it.
        /// </summary>
        public OpenXmlStandard OpenXmlStandard { get; set; }

        /// <summary>
        /// Takes one of two paths. With no password (or no encryption callback) and a seekable
        /// output, the package is written and patched directly in outputStream. Otherwise it is
        /// built in a MemoryStream and patched there. The buffer is then rewound and either passed
        /// to encriptionTool, with the destination and password, or copied as is.
        /// </summary>
        public void Export(IExcelWorkbook excelWorkbook, Stream outputStream, Action<Stream, Stream, string> encriptionTool)
        {
            _excelWorkbook = excelWorkbook;

            var password = _excelWorkbook.Password;

            if (string.IsNullOrEmpty(password) || encriptionTool == null)
            {
                // Direct writing requires CanSeek because the package is created on this stream
                // and then patched in place; a non-seekable stream falls through to the buffered
                // path below.
                if (outputStream.CanSeek)
                {
                    // direct writing to the output stream
                    ExportToStream(outputStream);

                    PatchDocument(outputStream);
                    // The model reference is released on both return paths, so the instance does
                    // not keep it after export.
                    _excelWorkbook = null;
                    return;
                }
            }

            // Buffered path, taken for encryption and for outputs that cannot seek; the package is
            // completed and patched in memory before any byte reaches outputStream.
            using (Stream stream = new MemoryStream())
            {
                ExportToStream(stream);

                PatchDocument(stream);

                // Rewinds after writing and patching, so the encryption callback or CopyTo reads
                // the package from its first byte.
                stream.Position = 0;

                if (!string.IsNullOrEmpty(password) && encriptionTool != null)
                {
                    encriptionTool(stream, outputStream, password);
                }
                else
                {
                    stream.CopyTo(outputStream);
                }
            }
            _excelWorkbook = null;
        }

        /// <summary>
        /// Order matters: ExcelExportWorkbook creates doc.WorkbookPart, which the styles and
        /// worksheets steps both dereference. Package properties are set only for non-blank values,
        /// so blank metadata is left out rather than written empty.
        /// </summary>
        private void ExcelExportCore(SpreadsheetDocument doc)
        {
            // Compression stays at the package default unless the model explicitly turns
            // UseCompression off.
            if (!_excelWorkbook.UseCompression)
            {
                doc.CompressionOption = System.IO.Packaging.CompressionOption.NotCompressed;
            }

            if (!string.IsNullOrWhiteSpace(_excelWorkbook.Author))
            {
                doc.PackageProperties.Creator = _excelWorkbook.Author;
            }

            if (!string.IsNullOrWhiteSpace(_excelWorkbook.Title))
            {
                doc.PackageProperties.Title = _excelWorkbook.Title;
            }

            if (!string.IsNullOrWhiteSpace(_excelWorkbook.Categories))
            {
                doc.PackageProperties.Category = _excelWorkbook.Categories;
            }

            ExcelExportWorkbook(doc);
            ExcelExportStyles(doc);
            ExcelExportWorksheets(doc);
        }

        /// <summary>
        /// Creates the workbook part and its root element; the Sheets collection is appended to
        /// this root later by ExcelExportWorksheets.
        /// </summary>
        private void ExcelExportWorkbook(SpreadsheetDocument doc)
        {
            var wbPart = doc.AddWorkbookPart();
            var workbookDoc = new Workbook();
            wbPart.Workbook = workbookDoc;

            // Always makes the first sheet (index 0) the active tab, matching
            // ExcelExportWorksheet, which sets TabSelected only for sheetId 1.
            ExcelExportBookViews(workbookDoc, new[] { 0 });
            ExcelExportFileSharing(workbookDoc,
                _excelWorkbook.ReadOnlyRecommended,
                _excelWorkbook.WritePassword,
                _excelWorkbook.ProtectedBy);
        }

        /// <summary>
        /// The patcher works on the finished package bytes, so it runs only after ExportToStream
        /// has disposed the SpreadsheetDocument.
        /// </summary>
        private void PatchDocument(Stream stream)
        {
            if (OpenXmlStandard == OpenXmlStandard.Transitional)
            {
                OpenXmlTransitionalPatcher.Patch(
                    stream, OpenXmlTransitionalPatchSettings.All);
            }
        }

        /// <summary>
        /// Disposing the document at the end of the using block writes all parts into outputStream,
        /// which Export then hands to PatchDocument.
        /// </summary>
        private void ExportToStream(Stream outputStream)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Create(outputStream, SpreadsheetDocumentType.Workbook))
            {
                ExcelExportCore(doc);
            }
        }

        /// <summary>
        /// Only the first entry of selectedIndexes becomes ActiveTab; an empty list writes no
        /// BookViews element at all.
        /// </summary>
        private void ExcelExportBookViews(Workbook workbookDoc, IList<int> selectedIndexes)
        {
            if (selectedIndexes.Count > 0)
            {
                var selectedIndex = selectedIndexes[0];
                var bookViews = new BookViews();
                var workbookView = bookViews.AppendChild(new WorkbookView());
                workbookView.ActiveTab = (uint)selectedIndex;
                workbookDoc.BookViews = bookViews;
            }
        }

        /// <summary>
        /// Writes a FileSharing element only when read-only is recommended or a write password is
        /// given. The password is stored as the verifier from CreatePasswordVerifier1 formatted as
        /// four uppercase hex digits, e.g. a verifier of 0xA1B2 becomes "A1B2". The user name falls
        /// back to the current user when protectedBy is empty.
        /// </summary>
        private void ExcelExportFileSharing(Workbook workbookDoc, bool readOnlyRecommended,
            string wpw, string protectedBy)
        {
            bool recommended = readOnlyRecommended;

            if (!recommended && string.IsNullOrEmpty(wpw))
            {
                return;
            }

            var fileSharing = new FileSharing();
            if (recommended)
            {
                fileSharing.ReadOnlyRecommended = true;
            }

            if (!string.IsNullOrEmpty(wpw))
            {
                fileSharing.ReservationPassword = XorObfuscator.CreatePasswordVerifier1(wpw).ToString("X4");
            }

            fileSharing.UserName = string.IsNullOrEmpty(protectedBy) ? UserName : protectedBy;

            workbookDoc.FileSharing = fileSharing;
        }

        /// <summary>
        /// Returns user name of current user if possible
        /// </summary>
        /// <returns>user name of current user if possible</returns>
        private static string UserName
        {
            get
            {
                // Any exception from Environment.UserName is swallowed and an empty string
                // returned, so reading the user name never stops the export.
                try
                {
                    return Environment.UserName;
                }
                catch
                {
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Sheet ids are derived from how many Sheet elements already exist, so they run 1, 2, 3 in
        /// model order and the relationship id follows, e.g. the third sheet gets SheetId 3 and
        /// relationship rSheet3. Shared strings are written only after all sheets.
        /// </summary>
        private void ExcelExportWorksheets(SpreadsheetDocument doc)
        {
            int count = _excelWorkbook.Worksheets.Count;
            // The Sheets element is appended to the workbook root after BookViews and FileSharing,
            // which ExcelExportWorkbook has already set.
            var sheets = doc.WorkbookPart.Workbook.AppendChild(new Sheets());

            for (int i = 0; i < count; i++)
            {
                IExcelWorksheet sheet = _excelWorkbook.Worksheets[i];
                int sheetId = sheets.ChildElements.Count + 1;
                var sheetName = sheet.Name;
                string relationshipId = RSheetPrefix + sheetId;
                var worksheetSheet = new Sheet
                {
                    Id = relationshipId,
                    SheetId = (UInt32Value)(uint)sheetId,
                    Name = sheetName
                };

                sheets.AppendChild(worksheetSheet);
                // The worksheet part is added under the same relationship id that the Sheet
                // element points at, which is what links the two.
                ExcelExportWorksheet(sheet, sheetId, relationshipId, doc);
            }

            ExcelExportSharedStrings(doc);
        }

        /// <summary>
        /// Streams the worksheet with OpenXmlWriter, so elements cannot be reordered after writing.
        /// The call order below follows the child sequence of the SpreadsheetML worksheet schema:
        /// sheetPr, dimension, sheetViews, sheetFormatPr, cols, sheetData, mergeCells, hyperlinks,
        /// pageMargins, pageSetup, drawing. Moving a call breaks that order.
        /// </summary>
        private void ExcelExportWorksheet(IExcelWorksheet sheet, int sheetId, string relationshipId, SpreadsheetDocument doc)
        {
            var worksheetPart = doc.WorkbookPart.AddNewPart<WorksheetPart>(relationshipId);

            using (OpenXmlWriter writer = OpenXmlWriter.Create(worksheetPart))
            {
                writer.WriteStartElement(new Worksheet());

                ExcelExportSheetPr(writer, sheet.FitToPage, sheet.RowSummaryBelow);

                ExcelExportSheetDimensions(writer, sheet);

                // Assumes single tab selection
                ExcelExportSheetViews(writer, sheet, showGridLines: true, isSelected: sheetId == 1);

                ExcelExportSheetFormatPr(writer);

                ExcelExportColInfos(writer, sheet);

                ExcelExportSheetData(writer, sheet);

                ExcelExportMergeCells(writer, sheet);

                ExcelExportHyperlinks(writer, worksheetPart, sheet.Hyperlinks);

                ExcelExportPageMargins(writer, sheet.PageSetup);

                ExcelExportPageSetup(writer, sheet.PageSetup);

                ExcelExportDrawing(writer, doc.WorkbookPart, worksheetPart, sheetId, sheet);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a SheetProperties element only when it has content: outline summaries above the
        /// detail rows (summaryBelow false) or fit-to-page printing. OutlineProperties is written
        /// before PageSetupProperties, as the schema orders them.
        /// </summary>
        private void ExcelExportSheetPr(OpenXmlWriter writer, bool fitToPage, bool summaryBelow)
        {
            if (fitToPage || !summaryBelow)
            {
                writer.WriteStartElement(new SheetProperties());

                if (!summaryBelow)
                {
                    writer.WriteElement(new OutlineProperties { SummaryBelow = false });
                }

                if (fitToPage)
                {
                    writer.WriteElement(new PageSetupProperties { FitToPage = true });
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The used range runs from the first to the last cell; LastColumn and LastRow are passed
        /// reduced by one, while FirstColumn and FirstRow are passed as they are.
        /// </summary>
        private void ExcelExportSheetDimensions(OpenXmlWriter writer, IExcelWorksheet sheet)
        {
            var sheetDimension = new SheetDimension
            {
                Reference = Utils.GetReferenceString(sheet.FirstColumn, sheet.FirstRow,
                sheet.LastColumn - 1, sheet.LastRow - 1)
            };
            writer.WriteElement(sheetDimension);
        }

        /// <summary>
        /// Sets only non-default flags, so the view element stays minimal: gridlines are written
        /// only when turned off and TabSelected only when true. WorkbookViewId 0 ties the view to
        /// the single WorkbookView created in ExcelExportBookViews.
        /// </summary>
        private void ExcelExportSheetViews(OpenXmlWriter writer, IExcelWorksheet sheet,
            bool showGridLines, bool isSelected)
        {
            var view = new SheetView
            {
                WorkbookViewId = 0
            };

            if (sheet.ProtectionMode)
            {
                view.WindowProtection = true;
            }

            if (showGridLines == false)
            {
                view.ShowGridLines = showGridLines;
            }

            if (isSelected)
            {
                view.TabSelected = isSelected;
            }

            if (sheet.RightToLeft)
            {
                view.RightToLeft = true;
            }

            writer.WriteStartElement(new SheetViews());
            writer.WriteElement(view);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The workbook-wide DefaultRowHeight applies to every sheet; rows still carry their own
        /// custom height in ExcelExportSheetData.
        /// </summary>
        private void ExcelExportSheetFormatPr(OpenXmlWriter writer)
        {
            var formatProperties = new SheetFormatProperties
            {
                DefaultRowHeight = _excelWorkbook.DefaultRowHeight
            };
            writer.WriteElement(formatProperties);
        }

        /// <summary>
        /// Writes one Column element per column info, with Min and Max both set to its index. A
        /// single Column instance is reused, so the outline attributes are set only for outlined
        /// columns and nulled after each write. Without that, they would carry over to the next
        /// column.
        /// </summary>
        private void ExcelExportColInfos(OpenXmlWriter writer, IExcelWorksheet sheet)
        {
            if (!sheet.ColumnInfos.Any())
            {
                return;
            }

            writer.WriteStartElement(new Columns());
            var column = new Column();

            foreach (var colInfo in sheet.ColumnInfos)
            {
                UpdateColumn(column, colInfo);
                if (colInfo.OutLevel > 0)
                {
                    column.OutlineLevel = (byte)colInfo.OutLevel;
                    column.Hidden = colInfo.Hidden;
                    column.Collapsed = colInfo.Collapsed;
                }

                writer.WriteElement(column);

                column.OutlineLevel = null;
                column.Hidden = null;
                column.Collapsed = null;
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Rounds the width up to three decimals, e.g. 8.43219 × 1000 = 8432.19, whose ceiling 8433
        /// gives 8.433. CustomWidth marks the width as explicitly set.
        /// </summary>
        private void UpdateColumn(Column column, IColumnInfoEx columnInfo)
        {
            column.Min = (UInt32Value)(uint)columnInfo.Index;
            column.Max = (UInt32Value)(uint)columnInfo.Index;
            column.Width = Math.Ceiling(columnInfo.Width * 1000d) / 1000d;
            column.CustomWidth = true;
        }

        /// <summary>
        /// Rows and cells reuse one Row and one Cell element. RowIndex is the zero-based model
        /// index plus one, and Spans covers columns 1 to ColumnCount, e.g. "1:12" for a 12-column
        /// sheet.
        /// </summary>
        private void ExcelExportSheetData(OpenXmlWriter writer, IExcelWorksheet sheet)
        {
            writer.WriteStartElement(new SheetData());
            var row = new Row();
            var cell = new Cell();

            foreach (IExcelRowEx sheetRow in sheet.Rows)
            {
                row.RowIndex = (UInt32Value)(uint)(sheetRow.Index + 1);
                // Every row gets an explicit custom height, including rows that match the default
                // height.
                row.Height = (DoubleValue)sheetRow.Height;
                row.CustomHeight = true;
                row.Spans = new ListValue<StringValue>()
                {
                    InnerText = string.Format("1:{0}", sheet.ColumnCount)
                };

                if (sheetRow.OutLevel > 0)
                {
                    row.OutlineLevel = (byte)sheetRow.OutLevel;
                    row.Hidden = sheetRow.Hidden;
                    row.Collapsed = sheetRow.Collapsed;
                }

                // WriteStartElement writes the row's attributes at this point, so clearing the
                // outline attributes below only affects the next row, and the cells are then
                // streamed inside this one.
                writer.WriteStartElement(row);

                row.OutlineLevel = null;
                row.Hidden = null;
                row.Collapsed = null;

                foreach (IExcelCellEx sheetRowCell in sheetRow)
                {
                    ExcelExportCell(writer, sheetRowCell, cell);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a value child only when the cell has a known data type and a non-empty prepared
        /// value; otherwise the cell is written as an empty element, possibly still carrying a
        /// style. Because cElement is shared, CellValue and StyleIndex are reset on every call so
        /// nothing leaks from the previous cell.
        /// </summary>
        private void ExcelExportCell(OpenXmlWriter writer, IExcelCellEx cell, Cell cElement)
        {
            cElement.CellReference = Utils.GetCellReferenceString(cell.Column, cell.Row);
            // ConvertType returns null for Unknown, which leaves the type attribute off and skips
            // the value below.
            cElement.DataType = ConvertType(cell.DataType);
            bool cellValueExists = false;
            cElement.CellValue = null;

            // Put string or shared strings data into OpenXmlWriter
            if (cElement.DataType != null)
            {
                // Converts the model value to text with Utils.PrepareValueForOpenXml; an empty
                // result is treated the same as no value.
                string str = Utils.PrepareValueForOpenXml(cell.Value);
                if (!string.IsNullOrEmpty(str))
                {
                    _cellValue.Text = str;
                    cellValueExists = true;
                }
            }

            // Style index 0 is the default cell format, so it is omitted rather than written.
            if (cell.StyleIndex > 0)
            {
                cElement.StyleIndex = (UInt32Value)(uint)cell.StyleIndex;
            }
            else
            {
                cElement.StyleIndex = null;
            }

            if (cellValueExists)
            {
                writer.WriteStartElement(cElement);
                // The shared _cellValue carries the text set above for this cell.
                writer.WriteElement(_cellValue);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteElement(cElement);
            }
        }

        /// <summary>
        /// Maps the model's value kind to the cell type attribute; Unknown and any unlisted value
        /// return null, meaning no type attribute and no value.
        /// </summary>
        private static EnumValue<CellValues> ConvertType(ExcelCellValueType cellDataType)
        {
            switch (cellDataType)
            {
                case ExcelCellValueType.Unknown:
                    return null;

                case ExcelCellValueType.Error:
                    return CellValues.Error;

                case ExcelCellValueType.Boolean:
                    return CellValues.Boolean;

                case ExcelCellValueType.Number:
                    return CellValues.Number;

                case ExcelCellValueType.String:
                    return CellValues.String;

                case ExcelCellValueType.SharedString:
                    return CellValues.SharedString;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Model ranges use 1-based row and column numbers, so each bound is reduced by one before
        /// the reference is built; a range starting at row 1, column 1 is passed as 0, 0.
        /// </summary>
        private void ExcelExportMergeCells(OpenXmlWriter writer, IExcelWorksheet sheet)
        {
            var mergeCells = sheet.MergeCells;
            int count = mergeCells.Count;

            if (count == 0)
            {
                return;
            }

            // Count is written up front, because the streaming writer cannot return to the start
            // element once its children are written.
            writer.WriteStartElement(new MergeCells() { Count = (uint)count });
            foreach (ICellRange item in mergeCells)
            {
                writer.WriteElement(new MergeCell()
                {
                    Reference = Utils.GetReferenceString(item.StartColumnNumber - 1,
                        item.StartRowNumber - 1, item.EndColumnNumber - 1, item.EndRowNumber - 1)
                });
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens the Hyperlinks wrapper only on the first link with a non-empty address and closes
        /// it only if it was opened, so sheets without links get no empty element. The index counts
        /// every link, including skipped ones, so relationship ids can have gaps: for links A,
        /// empty, C the ids are rHyperlink1 and rHyperlink3.
        /// </summary>
        private void ExcelExportHyperlinks(OpenXmlWriter writer, WorksheetPart worksheetPart,
            IEnumerable<IHyperlink> hyperlinks)
        {
            bool first = true;
            int index = 0;

            foreach (IHyperlink hyperlink in hyperlinks)
            {
                index++;
                if (!string.IsNullOrEmpty(hyperlink.Address))
                {
                    if (first)
                    {
                        writer.WriteStartElement(new Hyperlinks());
                        first = false;
                    }

                    // Addresses that Utils.CreateUri cannot turn into a Uri still get a Hyperlink
                    // element on the cell, but with an error tooltip instead of a relationship.
                    Uri uri = Utils.CreateUri(hyperlink.Address);
                    var hlElement = new Hyperlink
                    {
                        Reference = Utils.GetCellReferenceString(hyperlink.Column - 1, hyperlink.Row - 1)
                    };

                    if (uri != null)
                    {
                        string relId = RHyperlinkPrefix + index;
                        // The relationship is external (true) and lives on the worksheet part; the
                        // Hyperlink element refers to it by Id.
                        worksheetPart.AddHyperlinkRelationship(uri, true, relId);
                        hlElement.Id = relId;
                    }
                    else
                    {
                        hlElement.Tooltip = SharpCells.ErrorMessages.GetString("ExcelRE_InvalidURIError");
                    }

                    writer.WriteElement(hlElement);
                }
            }

            if (!first)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Copies the margins unchanged from the page setup; no unit conversion is done here.
        /// </summary>
        private void ExcelExportPageMargins(OpenXmlWriter writer, IPageSetup pageSetup)
        {
            var pageMargins = new PageMargins
            {
                Left = pageSetup.LeftMargin,
                Top = pageSetup.TopMargin,
                Right = pageSetup.RightMargin,
                Bottom = pageSetup.BottomMargin,
                Header = pageSetup.HeaderMargin,
                Footer = pageSetup.FooterMargin
            };
            writer.WriteElement(pageMargins);
        }

        /// <summary>
        /// Leaves optional attributes null unless they differ from the default. A Zoom of 100
        /// writes no Scale, BlackAndWhite and Draft are written only when true, and page order is
        /// written only when it is not DownThenOver. A FirstPageNumber of -1 means unset; any other
        /// value is written together with UseFirstPageNumber.
        /// </summary>
        private void ExcelExportPageSetup(OpenXmlWriter writer, IPageSetup pageSetup)
        {
            var setup = new PageSetup
            {
                FitToHeight = (UInt32Value)(uint)pageSetup.FitToPagesTall,
                FitToWidth = (UInt32Value)(uint)pageSetup.FitToPagesWide,
                Orientation = pageSetup.PageOrientation,
                PaperSize = (UInt32Value)(uint)(int)pageSetup.PaperSize,
                BlackAndWhite = pageSetup.BlackAndWhite ? (BooleanValue)true : null,
                Draft = pageSetup.Draft ? (BooleanValue)true : null,
                Scale = pageSetup.Zoom != 100 ? (UInt32Value)(uint)pageSetup.Zoom : null
            };

            if (pageSetup.PrintNotes)
            {
                // When notes are printed, comments are printed as displayed on the sheet.
                setup.CellComments = CellCommentsValues.AsDisplayed;
            }

            if (pageSetup.FirstPageNumber != -1)
            {
                setup.FirstPageNumber = (uint)pageSetup.FirstPageNumber;
                setup.UseFirstPageNumber = true;
            }

            if (pageSetup.Order != PageOrderValues.DownThenOver)
            {
                setup.PageOrder = pageSetup.Order;
            }

            writer.WriteElement(setup);
        }

        /// <summary>
        /// Appends one SharedStringItem per key of the model's SharedStrings dictionary, in its
        /// enumeration order. Text with significant spaces gets xml:space set to preserve, so
        /// leading, trailing or repeated spaces survive.
        /// </summary>
        private void ExcelExportSharedStrings(SpreadsheetDocument doc)
        {
            var stringTablePart = doc.WorkbookPart.AddNewPart<SharedStringTablePart>();
            stringTablePart.SharedStringTable = new SharedStringTable();
            var sharedStringTable = stringTablePart.SharedStringTable;

            foreach (DictionaryEntry item in _excelWorkbook.SharedStrings)
            {
                var str = (string)item.Key;
                var sharedStringItem = sharedStringTable.AppendChild(new SharedStringItem());
                sharedStringItem.Text = new Text(str);
                if (Utils.ContainsSignificantSpaces(str))
                {
                    sharedStringItem.Text.Space = SpaceProcessingModeValues.Preserve;
                }
            }
        }

        /// <summary>
        /// Creates nothing for a sheet without images and lines. Otherwise it adds a drawings part
        /// under relationship rDrawing{sheetId}, anchors the images first and the lines after, and
        /// saves the drawing tree into the part. A Drawing element pointing at that part is then
        /// streamed into the worksheet.
        /// </summary>
        private void ExcelExportDrawing(OpenXmlWriter writer,
            WorkbookPart workbookPart,
            WorksheetPart worksheetPart,
            int sheetId,
            IExcelWorksheet sheet)
        {
            var imagesList = sheet.Images;
            var linesList = sheet.Lines;

            if (imagesList.Count == 0 && linesList.Count == 0)
            {
                return;
            }

            string drawingRelId = RDrawingPrefix + sheetId;
            // The drawings part belongs to this sheet's worksheet part, so rDrawing{sheetId} only
            // has to be unique among that worksheet's relationships.
            DrawingsPart drawingPart = worksheetPart.AddNewPart<DrawingsPart>(drawingRelId);
            var worksheetDrawing = new WorksheetDrawing();

            ExcelExportImages(drawingPart, worksheetDrawing, imagesList, sheetId, sheet);

            ExcelExportLines(workbookPart, worksheetDrawing, linesList, sheetId, sheet);

            // Saving must come after both images and lines are appended, because the whole tree is
            // written into the part at once.
            worksheetDrawing.Save(drawingPart);

            writer.WriteElement(new Drawing { Id = drawingRelId });
        }

        /// <summary>
        /// Draws each line as a connector shape whose look comes from the workbook theme. Each
        /// line's outline is matched to an identical entry in the theme's line style list, or
        /// appended to it, and referenced by position. The first ThemePart of the workbook is
        /// reused, so styles appended for one sheet are found again by later sheets.
        /// </summary>
        private void ExcelExportLines(WorkbookPart workbookPart,
            WorksheetDrawing wsd,
            IReadOnlyList<ILineShape> linesList,
            int sheetId,
            IExcelWorksheet sheet)
        {
            if (linesList == null || linesList.Count == 0)
            {
                return;
            }

            // Reuses an existing theme part if there is one; otherwise a new one is added with
            // relationship id rTheme.
            var themePart = workbookPart.GetPartsOfType<ThemePart>().FirstOrDefault() ?? workbookPart.AddNewPart<ThemePart>(RThemePrefix);
            var theme = themePart.Theme;
            if (theme == null)
            {
                // A part with no Theme gets the embedded theme resource: it is read fully, parsed
                // as UTF-8 XML, and its first node's XML is passed to Theme. theme.Save at the end
                // writes it into the part.
                Stream stream = GetType().Assembly.GetManifestResourceStream(EmptyTheme);
                byte[] themeData = new byte[stream.Length];
                stream.Read(themeData, 0, (int)stream.Length);
                theme = new Theme(XDocument.Load(new StringReader(Encoding.UTF8.GetString(themeData))).FirstNode.ToString());
            }

            for (int i = 0; i < linesList.Count; i++)
            {
                var line = linesList[i];
                // Names are unique per sheet, e.g. line2_0 for the first line on sheet 2; the
                // drawing id is the list index.
                string lineName = $"line{sheetId}_{i}";
                var cNvPr = new NonVisualDrawingProperties() { Id = (UInt32Value)(uint)i, Name = lineName };
                var cNvCxnSpPr = new NonVisualConnectorShapeDrawingProperties();
                var nvCxnSpPr = new NonVisualConnectionShapeProperties() { NonVisualDrawingProperties = cNvPr, NonVisualConnectorShapeDrawingProperties = cNvCxnSpPr };

                // Only the vertical flip comes from the model; the horizontal flip is always off.
                var xfrm = new Transform2D() { VerticalFlip = line.Flip, HorizontalFlip = false };

                var prstGeom = new PresetGeometry() { Preset = ShapeTypeValues.Line, AdjustValueList = new AdjustValueList() };
                var sps = new ShapeProperties() { Transform2D = xfrm };
                sps.Append(prstGeom);

                // Color is written as RRGGBB hex, e.g. R 255, G 0, B 16 gives "FF0010".
                var color = new RgbColorModelHex() { Val = new HexBinaryValue($"{line.Color.R:X2}{line.Color.G:X2}{line.Color.B:X2}") };
                var solidFill = new SolidFill() { RgbColorModelHex = color };
                // LineDashing, LineCap and Compound are cast straight to the SDK enums, so the
                // model values must line up with them.
                var presetDash = new PresetDash() { Val = (PresetLineDashValues)line.LineDashing };
                var outline = new Outline
                {
                    Width = (int)Math.Round(line.LineWidth * Utils.EmusPerPoint),
                    CapType = (LineCapValues)line.LineCap,
                };

                // Single is the default compound type, so the attribute is written only for other
                // types.
                if (line.Compound != CompoundLineValues.Single)
                {
                    outline.CompoundLineType = (CompoundLineValues)line.Compound;
                }

                // Fill, dash and join are appended in the child order the outline element expects.
                outline.AppendChild(solidFill);
                outline.AppendChild(presetDash);
                outline.AppendChild(new Round());

                FormatScheme scheme = theme.ThemeElements.FormatScheme;
                // Looks for an identical outline by comparing outer XML. Non-matching entries map
                // to -1, so Max yields the matching position or -1. Because only exact XML
                // matches, any differing attribute adds a new entry.
                var index = scheme.LineStyleList.Select((x, idx) => x.OuterXml.Equals(outline.OuterXml) ? idx : -1).Max();
                if (index < 0)
                {
                    // Appending puts the new outline at position Count, which becomes its index.
                    index = scheme.LineStyleList.Count();
                    scheme.LineStyleList.AppendChild(outline);
                }

                // The reference is one more than the zero-based position, e.g. an outline found at
                // position 2 is referenced as 3.
                var linerReference = new LineReference { Index = (uint)(index + 1) };

                // Uses the same lookup for a NoFill entry, so the connector has no fill; one is
                // appended when the fill style list has none.
                var fillIndex = scheme.FillStyleList.Select((x, idx) => x.GetType() == typeof(NoFill) ? idx : -1).Max();
                if (fillIndex < 0)
                {
                    fillIndex = scheme.FillStyleList.Count();
                    scheme.FillStyleList.AppendChild(new NoFill());
                }

                var fillReference = new FillReference { Index = (uint)(fillIndex + 1) };
                // Effect index 0 and the minor font complete the style; they point at no entries
                // added here.
                var effectReference = new EffectReference { Index = 0U };
                var fontReference = new FontReference { Index = FontCollectionIndexValues.Minor};

                var style = new ShapeStyle
                {
                    LineReference = linerReference,
                    FillReference = fillReference,
                    EffectReference = effectReference,
                    FontReference = fontReference
                };

                var connectionShape = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape
                {
                    NonVisualConnectionShapeProperties = nvCxnSpPr,
                    ShapeProperties = sps,
                    ShapeStyle = style
                };

                // The line spans from its from cell to its to cell with zero offsets. ClientData
                // follows the shape inside the anchor.
                var twoCellAnchor = new DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor
                {
                    FromMarker = CreateFromMarker(line),
                    ToMarker = CreateToMarker(line)
                };

                twoCellAnchor.AppendChild(connectionShape);
                twoCellAnchor.AppendChild(new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData());

                wsd.AppendChild(twoCellAnchor);
            }

            // Saving after all lines writes the extended theme, including one freshly loaded from
            // the resource, into the theme part.
            theme.Save(themePart);
        }

        /// <summary>
        /// Turns each image into a Picture anchored to cells. Images with equal CRC values share
        /// one image part: the first one's relationship id is stored under a key built from the
        /// four CRC values, and later duplicates reuse it in their Blip. The size comes from the
        /// image data; auto-sized images stretch between two cells, and others keep that size from
        /// one cell.
        /// </summary>
        private void ExcelExportImages(
            DrawingsPart drawingsPart,
            WorksheetDrawing worksheetDrawing,
            IReadOnlyList<IImageShape> imagesList,
            int sheetId,
            IExcelWorksheet sheet)
        {
            if (imagesList == null || imagesList.Count == 0)
            {
                return;
            }

            var hashDics = new Dictionary<string, string>();
            for (int i = 0; i < imagesList.Count; i++)
            {
                string imageRelId = $"image{sheetId}_{i}";
                IImageShape image = imagesList[i];
                string hashString = "";
                // The key is the four CRC values as unsigned invariant decimals joined without
                // separator, e.g. 10, 20, 30, 40 gives "10203040".
                for (int j = 0; j < 4; j++)
                {
                    hashString += ((uint)image.Crc.Value[j].Value).ToString(CultureInfo.InvariantCulture);
                }

                string tempImageRelId;
                if (hashDics.ContainsKey(hashString))
                {
                    tempImageRelId = hashDics[hashString];
                }
                else
                {
                    // Only the first occurrence adds an image part, under relationship id
                    // image{sheetId}_{i}; its bytes are copied in through FeedData.
                    var imagePart = drawingsPart.AddImagePart(image.ImagePartType, imageRelId);
                    using (Stream stream = new System.IO.MemoryStream(image.Data))
                    {
                        imagePart.FeedData(stream);
                    }

                    hashDics.Add(hashString, imageRelId);
                    tempImageRelId = imageRelId;
                }

                // The name always uses this image's own id, even when the picture points at an
                // earlier image's part.
                var cNvPr = new NonVisualDrawingProperties { Id = (UInt32Value)(uint)i, Name = imageRelId };

                // A hyperlink on the image is attached to these drawing properties, with a
                // relationship id based on the image's position.
                ExcelExportImageHyperlink(cNvPr, drawingsPart, sheet.GetShapeHyperlink(image), i);

                // Locks the aspect ratio of the picture.
                var picLocks = new PictureLocks { NoChangeAspect = true };

                var cNvPicPr = new NonVisualPictureDrawingProperties { PictureLocks = picLocks };

                var nvPicPr = new NonVisualPictureProperties
                {
                    NonVisualDrawingProperties = cNvPr,
                    NonVisualPictureDrawingProperties = cNvPicPr
                };

                var blipFill = new BlipFill();
                var blip = new Blip { Embed = tempImageRelId };

                blipFill.Blip = blip;
                var stretch = new Stretch { FillRectangle = new FillRectangle() };
                blipFill.AppendChild(stretch);

                // The offset stays at 0,0; the picture's position comes from its anchor.
                var xF = new Transform2D();
                var offset = new Offset() { X = 0, Y = 0 };
                xF.Offset = offset;
                var extents = new Extents();

                using (var sourceStream = new MemoryStream(image.Data))
                {
                    // A NotSupportedException from GetDimensions is swallowed, leaving Cx and Cy
                    // unset instead of failing the export.
                    try
                    {
                        var size = ImageHelper.GetDimensions(sourceStream);
                        // Each unit from GetDimensions is multiplied by 635 EMUs (1270 / 2), e.g.
                        // a width of 200 gives Cx 127000.
                        const int unit = 1270 / 2;

                        extents.Cx = (long)(size.Width * unit);
                        extents.Cy = (long)(size.Height * unit);
                    }
                    catch (NotSupportedException)
                    {
                    }
                }

                xF.Extents = extents;

                var shapeProperties = new ShapeProperties
                {
                    BlackWhiteMode = BlackWhiteModeValues.Auto,
                    Transform2D = xF
                };

                var prstGeom = new PresetGeometry
                {
                    Preset = ShapeTypeValues.Rectangle,
                    AdjustValueList = new AdjustValueList()
                };

                shapeProperties.AppendChild(prstGeom);

                var picture = new Picture()
                {
                    NonVisualPictureProperties = nvPicPr,
                    BlipFill = blipFill,
                    ShapeProperties = shapeProperties
                };

                // AutoSize selects a two-cell anchor that ties the picture to its from and to
                // cells; otherwise a one-cell anchor fixes its size to the computed extents.
                if (image.AutoSize)
                {
                    ExportImageAnchor(worksheetDrawing, image, picture);
                }
                else
                {
                    ExportNonscalableImageAnchor(worksheetDrawing, image, picture, extents);
                }
            }
        }

        /// <summary>
        /// Sets a click hyperlink on the shape's drawing properties only when hyperlink text is
        /// given. A valid URI gets an external relationship on the drawings part with id
        /// rHyperlink{cnt}. These ids belong to the drawings part, apart from the worksheet's
        /// hyperlink ids. An invalid URI gets only an error tooltip.
        /// </summary>
        private void ExcelExportImageHyperlink(NonVisualDrawingProperties nvdp,
            DrawingsPart drawingsPart, string hyperlink, int cnt)
        {
            if (string.IsNullOrEmpty(hyperlink))
            {
                return;
            }

            var hlinkClick = new HyperlinkOnClick();
            nvdp.HyperlinkOnClick = hlinkClick;

            Uri uri = Utils.CreateUri(hyperlink);
            if (uri != null)
            {
                string relId = RHyperlinkPrefix + cnt.ToString();
                drawingsPart.AddHyperlinkRelationship(uri, true, relId);
                hlinkClick.Id = relId;
            }
            else
            {
                hlinkClick.Tooltip = SharpCells.ErrorMessages.GetString("InvalidURIError");
            }
        }

        /// <summary>
        /// ClientData is appended after the picture, as the anchor content requires.
        /// </summary>
        private static void ExportImageAnchor(
            WorksheetDrawing worksheetDrawing,
            IImageShape image,
            OpenXmlElement picture)
        {
            OpenXmlElement twoCellAnchor = CreateImageTwoCellAnchor(image);
            twoCellAnchor.Append(picture, new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData());

            worksheetDrawing.AppendChild(twoCellAnchor);
        }

        private static void ExportNonscalableImageAnchor(
            WorksheetDrawing worksheetDrawing,
            IImageShape image,
            OpenXmlElement picture,
            Extents extents)
        {
            OpenXmlElement oneCellAnchor = CreateImageOneCellAnchor(image, extents);
            oneCellAnchor.Append(picture, new DocumentFormat.OpenXml.Drawing.Spreadsheet.ClientData());

            worksheetDrawing.AppendChild(oneCellAnchor);
        }

        /// <summary>
        /// The extent reuses the size computed in ExcelExportImages, so an image whose size could
        /// not be read gets an extent without values.
        /// </summary>
        private static OpenXmlElement CreateImageOneCellAnchor(IImageShape image, Extents extents)
        {
            return new DocumentFormat.OpenXml.Drawing.Spreadsheet.OneCellAnchor
            {
                FromMarker = CreateFromMarker(image),
                Extent = new DocumentFormat.OpenXml.Drawing.Spreadsheet.Extent()
                {
                    Cx = extents.Cx,
                    Cy = extents.Cy,
                }
            };
        }

        private static OpenXmlElement CreateImageTwoCellAnchor(IImageShape image)
        {
            return new DocumentFormat.OpenXml.Drawing.Spreadsheet.TwoCellAnchor
            {
                FromMarker = CreateFromMarker(image),
                ToMarker = CreateToMarker(image)
            };
        }

        /// <summary>
        /// Markers take the shape's cell indexes, formatted with the invariant culture, with zero
        /// offsets, so shapes start and end at cell corners. Lines and images both use these
        /// markers through IShape.
        /// </summary>
        private static DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker CreateFromMarker(IShape shape)
        {
            var fromMarker = new DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker
            {
                ColumnId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId(shape.FromColumnId.ToString(CultureInfo.InvariantCulture)),
                ColumnOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset("0"),
                RowId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId(shape.FromRowId.ToString(CultureInfo.InvariantCulture)),
                RowOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset("0"),
            };

            return fromMarker;
        }

        private static DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker CreateToMarker(IShape shape)
        {
            var toMarker = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ToMarker
            {
                ColumnId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnId(shape.ToColumnId.ToString(CultureInfo.InvariantCulture)),
                ColumnOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.ColumnOffset("0"),
                RowId = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowId(shape.ToRowId.ToString(CultureInfo.InvariantCulture)),
                RowOffset = new DocumentFormat.OpenXml.Drawing.Spreadsheet.RowOffset("0")
            };

            return toMarker;
        }

        /// <summary>
        /// Cell formats are written last because they refer to fonts, fills, borders and number
        /// formats by index.
        /// </summary>
        private void ExcelExportStyles(SpreadsheetDocument doc)
        {
            var sse = doc.WorkbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet();
            ExcelExportFonts(sse);
            ExcelExportFills(sse);
            ExcelExportBorders(sse);
            ExcelExportNumberingFormats(sse);
            ExcelExportCellFormats(sse);
        }

        /// <summary>
        /// An empty font list still gets one default Font, so font id 0, which default cell formats
        /// use, exists. Otherwise one Font is written per model font in model order, so a font's
        /// position is its id.
        /// </summary>
        private void ExcelExportFonts(Stylesheet sse)
        {
            Fonts fs = new Fonts();
            sse.Fonts = fs;

            if (_excelWorkbook.Fonts.Count == 0)
            {
                fs.Count = new UInt32Value((uint)1);
                fs.AppendChild(new Font());
                return;
            }

            fs.Count = new UInt32Value((uint)_excelWorkbook.Fonts.Count);

            foreach (IFont font in _excelWorkbook.Fonts)
            {
                var fsChild = fs.AppendChild(new Font());

                FillFontInfo(fsChild, font);
            }
        }

        /// <summary>
        /// Writes only the properties that are set: bold, italic and strike appear only when on.
        /// Underline appears only when not None, and its Val only when not Single, since an
        /// Underline element without Val means single. Color and size are always written, and
        /// FontStyle supplies the font name.
        /// </summary>
        private static void FillFontInfo(Font fontElement, IFont font)
        {
            if (font.Bold)
            {
                fontElement.Bold = new Bold { Val = true };
            }

            fontElement.Color = StyleTransformer.ColorToOpenXml(new Color(), font.Color) as Color;

            if (font.Italic)
            {
                fontElement.Italic = new Italic { Val = true };
            }

            if (!string.IsNullOrEmpty(font.FontStyle))
            {
                fontElement.FontName = new FontName()
                {
                    Val = font.FontStyle
                };
            }

            fontElement.FontSize = new FontSize()
            {
                Val = font.Size
            };

            if (font.Strikethrough)
            {
                fontElement.Strike = new Strike { Val = true };
            }

            var underline = font.Underline;

            if (underline != UnderlineValues.None)
            {
                fontElement.Underline = new Underline();
                if (underline != UnderlineValues.Single)
                {
                    fontElement.Underline.Val = underline;
                }
            }
        }

        /// <summary>
        /// Writes one PatternFill per model fill in model order, with Count set to the model count.
        /// ForegroundColor is written only when it differs from the empty default color.
        /// </summary>
        private void ExcelExportFills(Stylesheet sse)
        {
            sse.Fills = new Fills
            {
                Count = new UInt32Value((uint)_excelWorkbook.Fills.Count)
            };

            foreach (IFill fill in _excelWorkbook.Fills)
            {
                var elementFill = sse.Fills.AppendChild(new Fill());
                elementFill.PatternFill = new PatternFill();
                elementFill.PatternFill.PatternType =
                    new EnumValue<PatternValues>(fill.Pattern);

                if (fill.ForegroundColor != default(System.Drawing.Color))
                {
                    elementFill.PatternFill.ForegroundColor = StyleTransformer.ColorToOpenXml(
                        new ForegroundColor(), fill.ForegroundColor) as ForegroundColor;
                }
            }
        }

        /// <summary>
        /// As with fonts, an empty model still gets one border with all sides empty, so border id 0
        /// exists. Each model border maps its left, right, bottom and top sides. A side whose style
        /// converts to None stays an empty element with no color.
        /// </summary>
        private void ExcelExportBorders(Stylesheet sse)
        {
            Borders bs = new Borders();
            sse.Borders = bs;

            if (_excelWorkbook.Borders.Count == 0)
            {
                bs.Count = new UInt32Value(1u);
                var b = sse.Borders.AppendChild(new Border());
                b.LeftBorder = new DocumentFormat.OpenXml.Spreadsheet.LeftBorder();
                b.TopBorder = new DocumentFormat.OpenXml.Spreadsheet.TopBorder();
                b.RightBorder = new DocumentFormat.OpenXml.Spreadsheet.RightBorder();
                b.BottomBorder = new DocumentFormat.OpenXml.Spreadsheet.BottomBorder();
                b.DiagonalBorder = new DocumentFormat.OpenXml.Spreadsheet.DiagonalBorder();
                return;
            }

            bs.Count = new UInt32Value((uint)_excelWorkbook.Borders.Count);

            foreach (var border in _excelWorkbook.Borders)
            {
                var sheetBorder = sse.Borders.AppendChild(new Border());
                sheetBorder.LeftBorder = new DocumentFormat.OpenXml.Spreadsheet.LeftBorder();
                sheetBorder.RightBorder = new DocumentFormat.OpenXml.Spreadsheet.RightBorder();
                sheetBorder.BottomBorder = new DocumentFormat.OpenXml.Spreadsheet.BottomBorder();
                sheetBorder.TopBorder = new DocumentFormat.OpenXml.Spreadsheet.TopBorder();

                var indexBorders = new Dictionary<BorderIndex, BorderPropertiesType>();
                indexBorders.Add(BorderIndex.Left, sheetBorder.LeftBorder);
                indexBorders.Add(BorderIndex.Right, sheetBorder.RightBorder);
                indexBorders.Add(BorderIndex.Bottom, sheetBorder.BottomBorder);
                indexBorders.Add(BorderIndex.Top, sheetBorder.TopBorder);

                foreach (var indexBorder in indexBorders)
                {
                    var index = indexBorder.Key;
                    // Converts the line style first; the color is applied only when the side is
                    // visible.
                    var styleValues = StyleTransformer.BorderLineStyleToOpenXml(border[index].LineStyle);

                    if (styleValues != BorderStyleValues.None)
                    {
                        indexBorder.Value.Color = StyleTransformer.ColorToOpenXml(new Color(), border[index].Color) as Color;
                        indexBorder.Value.Style = styleValues;
                    }
                }
            }
        }

        /// <summary>
        /// Matches characters XML cannot hold: a low surrogate without a high surrogate before it,
        /// a high surrogate without a low surrogate after it, and control and non-character code
        /// points such as U+0000 to U+0008, U+FFFE and U+FFFF. Tab, line feed and carriage return
        /// are not matched.
        /// </summary>
        private static readonly Regex InvalidXmlChars = new Regex(
    "(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]" +
    "|[\uD800-\uDBFF](?![\uDC00-\uDFFF])" +
    "|[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]", RegexOptions.Compiled);

        /// <summary>
        /// Creates the NumberingFormats element only when the model has formats. Each format keeps
        /// its own id from format.Index and has invalid XML characters stripped from its code. With
        /// no formats the loop does not run, so the unset collection is never touched.
        /// </summary>
        private void ExcelExportNumberingFormats(Stylesheet sse)
        {
            int number = _excelWorkbook.NumberFormats.Count;

            if ((number > 0) && (sse.NumberingFormats == null))
            {
                sse.NumberingFormats = new NumberingFormats()
                {
                    Count = new UInt32Value((uint)number),
                };
            }

            foreach (INumberFormat format in _excelWorkbook.NumberFormats)
            {
                var handler = sse.NumberingFormats.AppendChild(new NumberingFormat());
                handler.NumberFormatId = new UInt32Value((uint)format.Index);
                handler.FormatCode = RemoveInvalidXmlChars(format.Format);
            }
        }

        /// <summary>
        /// Null or empty input returns an empty string.
        /// </summary>
        private static string RemoveInvalidXmlChars(string text)
        {
            return !string.IsNullOrEmpty(text) ? InvalidXmlChars.Replace(text, string.Empty) : string.Empty;
        }

        /// <summary>
        /// An empty style list gets one default format with all ids 0, so style index 0 exists.
        /// Otherwise one CellFormat is written per model style in order, so a cell's StyleIndex is
        /// its style's position in the model's Styles.
        /// </summary>
        private void ExcelExportCellFormats(Stylesheet sse)
        {
            CellFormats css = new CellFormats();
            sse.CellFormats = css;

            if (_excelWorkbook.Styles.Count == 0)
            {
                css.Count = new UInt32Value((uint)1);
                ExcelExportCellFormat(css, null, true);
                return;
            }

            css.Count = new UInt32Value((uint)_excelWorkbook.Styles.Count);

            foreach (ICellStyle style in _excelWorkbook.Styles)
            {
                ExcelExportCellFormat(css, style, true);
            }
        }

        /// <summary>
        /// Takes the ids from the style's parts, defaulting to 0 when a part is missing, and sets
        /// the matching Apply flag for each non-zero id. isCellStyle is read only for a null style,
        /// where it adds FormatId 0.
        /// </summary>
        private void ExcelExportCellFormat(OpenXmlElement parent, ICellStyle cellStyle, bool isCellStyle)
        {
            var xfc = parent.AppendChild(new CellFormat());

            if (cellStyle == null)
            {
                xfc.BorderId = 0;
                xfc.FillId = 0;
                xfc.FontId = 0;
                xfc.NumberFormatId = 0;

                if (isCellStyle)
                {
                    xfc.FormatId = 0;
                }

                return;
            }

            // Number format 0 is General, so it is left unset.
            if (cellStyle.NumberFormatIndex != 0)
            {
                xfc.NumberFormatId = (uint)cellStyle.NumberFormatIndex;
            }

            xfc.BorderId = (uint?)cellStyle.CellBorders?.Index ?? 0;
            xfc.FillId = (uint?)cellStyle.Fill?.Index ?? 0;
            xfc.FontId = (uint?)cellStyle.Font?.Index ?? 0;

            // https://stackoverflow.com/a/49106703
            // Note: We have to apply all (format) options here, instead of relying
            // on default values from the included cell style. If this is not done,
            // MS Excel cannot change cell settings anymore (e.g. number format was not
            // applied after import)
            if (xfc.BorderId > 0)
                xfc.ApplyBorder = true;

            if (xfc.FillId > 0)
                xfc.ApplyFill = true;

            if (xfc.FontId > 0)
                xfc.ApplyFont = true;

            // Writes alignment attributes only when they differ from the defaults: bottom,
            // general, no rotation, no indent, no wrap and reading order 0. ApplyAlignment is
            // still set whenever the style asks for alignment.
            if (cellStyle.ApplyAlignment)
            {
                xfc.Alignment = new Alignment();

                if (cellStyle.VerticalAlignment != VerticalAlignmentValues.Bottom)
                {
                    xfc.Alignment.Vertical = cellStyle.VerticalAlignment;
                }

                if (cellStyle.HorizontalAlignment != HorizontalAlignmentValues.General)
                {
                    xfc.Alignment.Horizontal = cellStyle.HorizontalAlignment;
                }

                if (cellStyle.TextRotation != 0)
                {
                    xfc.Alignment.TextRotation = (uint)cellStyle.TextRotation;
                }

                if (cellStyle.Indent != 0)
                {
                    xfc.Alignment.Indent = (uint)cellStyle.Indent;
                }

                if (cellStyle.WrapText)
                {
                    xfc.Alignment.WrapText = cellStyle.WrapText;
                }

                if (cellStyle.ReadingOrder != 0)
                {
                    xfc.Alignment.ReadingOrder = (uint)cellStyle.ReadingOrder;
                }

                xfc.ApplyAlignment = true;
            }
        }
    }
}
