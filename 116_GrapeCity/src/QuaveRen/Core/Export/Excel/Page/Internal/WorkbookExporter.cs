/*
 * Writes an in-memory workbook model to an OpenXML spreadsheet package on a stream. Export keeps
 * the model in a field for the length of one call and picks a target: a MemoryStream when a
 * password and encryption callback are both given or the output cannot seek, otherwise the output
 * stream itself. CreateOpenXmlDocument then builds the package in a fixed order: package
 * properties, workbook part with views and file sharing, styles part, one streamed worksheet part
 * per sheet with optional drawings, and finally the shared strings part. After the package is
 * closed, PatchTransitional may rewrite it, and the buffered path then encrypts or copies it to
 * the output. Row, cell, column and cell-value objects are reused across writes, so each writer
 * step clears any attribute it set only conditionally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Rendering.Image;
using BlipFill = DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using ConnectionShape = DocumentFormat.OpenXml.Drawing.Spreadsheet.ConnectionShape;
using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
using Fonts = DocumentFormat.OpenXml.Spreadsheet.Fonts;
using Hyperlink = DocumentFormat.OpenXml.Spreadsheet.Hyperlink;
using NonVisualConnectionShapeProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectionShapeProperties;
using NonVisualConnectorShapeDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualConnectorShapeDrawingProperties;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties;
using NonVisualPictureDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties;
using NonVisualPictureProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties;
using Outline = DocumentFormat.OpenXml.Drawing.Outline;
using Picture = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties;
using ShapeStyle = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeStyle;
using Text = DocumentFormat.OpenXml.Spreadsheet.Text;
using Underline = DocumentFormat.OpenXml.Spreadsheet.Underline;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal sealed class WorkbookExporter
  {
    /// <summary>
    /// A worksheet's relationship id is this prefix plus its 1-based position, e.g. the third sheet
    /// gets "rSheet3"; the same string goes into Sheet.Id so the workbook entry points at its part.
    /// </summary>
    private const string RSheetPrefix = "rSheet";

    /// <summary>
    /// Hyperlink relationship ids are this prefix plus a running index; worksheet links and image
    /// links each register theirs on their own part (worksheet part or drawings part).
    /// </summary>
    private const string RHyperlinkPrefix = "rHyperlink";

    /// <summary>
    /// Each worksheet gets at most one drawings part, whose relationship id is this prefix plus the
    /// worksheet's 1-based index.
    /// </summary>
    private const string RDrawingPrefix = "rDrawing";

    /// <summary>
    /// Relationship id for the theme part; it is used only when the workbook part has no theme part
    /// yet.
    /// </summary>
    private const string RThemePrefix = "rTheme";

    /// <summary>
    /// Manifest resource name read to seed a theme when the theme part carries no Theme element.
    /// </summary>
    private const string EmptyTheme = "theme1.xml";
    /// <summary>
    /// Only the Transitional value changes output: it makes PatchTransitional rewrite the finished
    /// package.
    /// </summary>
    private OpenXmlStandard openXmlStandard;
    /// <summary>
    /// Set at the start of Export and reset to null at its end; every private builder reads it, so
    /// they only work inside an Export call.
    /// </summary>
    private IWorkbook excelWorkbook;

    public OpenXmlStandard OpenXmlStandard
    {
      get
      {
        return openXmlStandard;
      }
      set
      {
        openXmlStandard = value;
      }
    }

    /// <summary>
    /// One CellValue serves every cell: WriteCell sets its Text and OpenXmlWriter writes it out at
    /// once, before the next cell changes it.
    /// </summary>
    private readonly CellValue cachedCellValue = new CellValue();

    /// <summary>
    /// Matches a low surrogate with no high surrogate before it, a high surrogate with no low
    /// surrogate after it, C0 controls other than tab, LF and CR, DEL and the C1 range, and U+FEFF,
    /// U+FFFE and U+FFFF; RemoveInvalidXmlChars deletes each match.
    /// </summary>
    private static readonly Regex InvalidXmlChars = new Regex(
        "(?<![\\uD800-\\uDBFF])[\\uDC00-\\uDFFF]|[\\uD800-\\uDBFF](?![\\uDC00-\\uDFFF])|[\\x00-\\x08\\x0B\\x0C\\x0E-\\x1F\\x7F-\\x9F\\uFEFF\\uFFFE\\uFFFF]",
        RegexOptions.Compiled);

    /// <summary>
    /// The callback receives the finished, readable package stream, the output stream and the
    /// password; it is used only when the password is non-empty.
    /// </summary>
    public void Export(IWorkbook excelWorkbook, Stream outputStream, Action<Stream, Stream, string> encriptionTool)
    {
      this.excelWorkbook = excelWorkbook;

      string password = this.excelWorkbook.Password;
      // && binds tighter than ||, so the buffer path runs when a password and callback are both
      // present, or whenever the output cannot seek, with or without a password.
      if (!string.IsNullOrEmpty(password) && encriptionTool != null || !outputStream.CanSeek)
      {
        using (Stream encriptingBuffer = new MemoryStream())
        {
          // The package is written and closed before patching, so the patcher sees a complete file
          // in the buffer.
          this.CreateOpenXmlDocument(encriptingBuffer);
          this.PatchTransitional(encriptingBuffer);
          // Writing and patching leave the position at the end; without this rewind the encryption
          // callback or CopyTo would read nothing.
          encriptingBuffer.Position = 0;

          if (!string.IsNullOrEmpty(password) && encriptionTool != null)
          {
            encriptionTool(encriptingBuffer, outputStream, password);
          }
          else
          {
            // Reached for a non-seekable output with no encryption, so the patched bytes are
            // copied through unchanged.
            encriptingBuffer.CopyTo(outputStream);
          }
        }
      }
      else
      {
        // Seekable output with no encryption: the package is written and patched in place on the
        // caller's stream.
        this.CreateOpenXmlDocument(outputStream);
        this.PatchTransitional(outputStream);
      }

      this.excelWorkbook = null;
    }

    /// <summary>
    /// Builds every part of an already created package; the workbook part must come first because
    /// the styles, worksheet and shared strings parts are all added under it.
    /// </summary>
    private void CreateOpenXmlDocument(SpreadsheetDocument xlDoc)
    {
      // Compression is only switched off; when UseCompression is true the package keeps its
      // default option.
      if (!this.excelWorkbook.UseCompression)
      {
        xlDoc.CompressionOption = CompressionOption.NotCompressed;
      }

      // Properties that are null, empty or whitespace are skipped, leaving the package property
      // unset.
      if (!string.IsNullOrWhiteSpace(this.excelWorkbook.Author))
      {
        xlDoc.PackageProperties.Creator = this.excelWorkbook.Author;
      }

      if (!string.IsNullOrWhiteSpace(this.excelWorkbook.Title))
      {
        xlDoc.PackageProperties.Title = this.excelWorkbook.Title;
      }

      if (!string.IsNullOrWhiteSpace(this.excelWorkbook.Categories))
      {
        xlDoc.PackageProperties.Category = this.excelWorkbook.Categories;
      }

      this.AddXlWorkbookPart(xlDoc);
      this.AddStylesPart(xlDoc);
      this.AddPagesAndSharedStrings(xlDoc);
    }

    /// <summary>
    /// Adds the workbook part and fills in its book views and file sharing through the two
    /// overloads below.
    /// </summary>
    private void AddXlWorkbookPart(SpreadsheetDocument xlDoc)
    {
      WorkbookPart xlWorkbookPart = xlDoc.AddWorkbookPart();
      var xlWorkbook = new Workbook();
      xlWorkbookPart.Workbook = xlWorkbook;
      // new int[1] holds one zero, so the first sheet is always recorded as the active tab.
      this.AddXlWorkbookPart(xlWorkbook, new int[1]);
      this.AddXlWorkbookPart(xlWorkbook, this.excelWorkbook.ReadOnlyRecommended, this.excelWorkbook.WritePassword, this.excelWorkbook.ProtectedBy);
    }

    /// <summary>
    /// Any other standard leaves the stream as the SDK wrote it.
    /// </summary>
    private void PatchTransitional(Stream resultingBuffer)
    {
      if (this.OpenXmlStandard == OpenXmlStandard.Transitional)
      {
        OpenXmlPatcher.Patch(resultingBuffer, OpenXmlTransitionalPatchSettings.All);
      }
    }

    private void CreateOpenXmlDocument(Stream outputStream)
    {
      // Disposing the document at the end of the using block saves the package to the stream; the
      // caller patches only after that.
      using (SpreadsheetDocument xlDoc = SpreadsheetDocument.Create(outputStream, SpreadsheetDocumentType.Workbook))
      {
        this.CreateOpenXmlDocument(xlDoc);
      }
    }

    /// <summary>
    /// Writes the workbook view with the first listed index as the active tab; an empty list writes
    /// no BookViews at all.
    /// </summary>
    private void AddXlWorkbookPart(Workbook xlWorkbook, IList<int> activeWorksheetIndexes)
    {
      if (activeWorksheetIndexes.Count <= 0)
      {
        return;
      }

      var activeTabIndex = activeWorksheetIndexes[0];

      var bookViews = new BookViews();
      bookViews.AppendChild(new WorkbookView() { ActiveTab = (uint)activeTabIndex });
      xlWorkbook.BookViews = bookViews;
    }

    /// <summary>
    /// Adds FileSharing only when a read-only recommendation or a write password is present; with
    /// neither, the workbook has no such element.
    /// </summary>
    private void AddXlWorkbookPart(Workbook xlWorkbook, bool readOnlyRecommended, string writePassword, string protectedBy)
    {
      bool readOnlyRecommendedWasSet = readOnlyRecommended;

      if (!readOnlyRecommendedWasSet && string.IsNullOrEmpty(writePassword))
      {
        return;
      }

      var fileSharing = new FileSharing();
      if (readOnlyRecommendedWasSet)
      {
        fileSharing.ReadOnlyRecommended = true;
      }

      if (!string.IsNullOrEmpty(writePassword))
      {
        // The verifier is written as at least four uppercase hex digits, e.g. 0x1A2B becomes
        // "1A2B" and 0x00F3 becomes "00F3".
        fileSharing.ReservationPassword = PasswordVerifierCalculator.CreatePasswordVerifier1(writePassword).ToString("X4");
      }

      // An empty ProtectedBy falls back to the name of the account running the export, or to an
      // empty string if that lookup throws.
      fileSharing.UserName = string.IsNullOrEmpty(protectedBy)
                             ? CurrentUserName
                             : protectedBy;

      xlWorkbook.FileSharing = fileSharing;
    }

    /// <summary>
    /// Any exception from Environment.UserName is swallowed and an empty string returned, so a
    /// failed lookup never stops the export.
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
    /// Appends one Sheet entry per model worksheet and writes its part right away, then adds the
    /// shared strings part once all sheets are done.
    /// </summary>
    private void AddPagesAndSharedStrings(SpreadsheetDocument xlDoc)
    {
      int worksheetCount = this.excelWorkbook.Worksheets.Count;

      Sheets sheets = xlDoc.WorkbookPart.Workbook.AppendChild(new Sheets());
      for (int i = 0; i < worksheetCount; i++)
      {
        IWorksheet worksheet = this.excelWorkbook.Worksheets[i];
        // One sheet is appended per pass, so this equals i + 1: the first sheet gets index 1, id
        // "rSheet1" and SheetId 1.
        var index = sheets.ChildElements.Count + 1;
        var worksheetName = worksheet.Name;

        string id = RSheetPrefix + index;
        var sheet = new Sheet
        {
          Id = id,
          SheetId = (uint)index,
          Name = worksheetName,
        };

        sheets.AppendChild(sheet);
        this.CreateWorkSheetPart(worksheet, index, id, xlDoc);
      }

      this.AddSharedStringsPart(xlDoc);
    }

    /// <summary>
    /// Streams one worksheet part with OpenXmlWriter. The calls follow the schema's child order
    /// (sheetPr, dimension, sheetViews, sheetFormatPr, cols, sheetData, mergeCells, hyperlinks,
    /// pageMargins, pageSetup, drawing); moving one would yield an out-of-order, invalid worksheet.
    /// Only the sheet with index 1 is marked as the selected tab.
    /// </summary>
    private void CreateWorkSheetPart(IWorksheet worksheet, int worksheetIndex, string relationshipId, SpreadsheetDocument xlDoc)
    {
      var worksheetPart = xlDoc.WorkbookPart.AddNewPart<WorksheetPart>(relationshipId);
      using (OpenXmlWriter writer = OpenXmlWriter.Create(worksheetPart))
      {
        writer.WriteStartElement(new Worksheet());

        this.CreateSheetPropertiesPart(writer, worksheet.FitToPage, worksheet.RowSummaryBelow);
        this.CreateSheetDimensionPart(writer, worksheet);
        this.CreateSheetViewsPart(writer, worksheet, true, worksheetIndex == 1);
        this.CreateSheetFormatPart(writer);
        this.CreateColumnsPart(writer, worksheet);
        this.CreateSheetDataPart(writer, worksheet);
        this.CreateMergeCellsPart(writer, worksheet);
        this.CreateHyperlinksPart(writer, worksheetPart, worksheet.Hyperlinks);
        this.CreatePageMarginsPart(writer, worksheet.PageSetup);
        this.CreatePageSetupPart(writer, worksheet.PageSetup);
        this.GenerateDrawingParts(writer, xlDoc.WorkbookPart, worksheetPart, worksheetIndex, worksheet);

        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// sheetPr is written only when it has content: a fit-to-page flag or summary rows placed above
    /// their details.
    /// </summary>
    private void CreateSheetPropertiesPart(OpenXmlWriter writer, bool fitToPage, bool rowSummaryBelow)
    {
      if (fitToPage || !rowSummaryBelow)
      {
        writer.WriteStartElement(new SheetProperties());
        if (!rowSummaryBelow)
        {
          // OutlineProperties precedes PageSetupProperties inside sheetPr, so the order of these
          // two blocks matters.
          writer.WriteElement(new OutlineProperties { SummaryBelow = false });
        }

        if (fitToPage)
        {
          writer.WriteElement(new PageSetupProperties { FitToPage = true });
        }

        writer.WriteEndElement();
      }
    }

    private void CreateSheetDimensionPart(OpenXmlWriter writer, IWorksheet worksheet)
    {
      // LastColumn and LastRow are reduced by one and never fall below the first index:
      // FirstColumn 0 with LastColumn 5 gives a last column of 4, while LastColumn 0 gives Max(-1,
      // 0) = 0, a single-column range.
      string dimension = OpenXmlUtils.GetReferenceString(worksheet.FirstColumn, worksheet.FirstRow, Math.Max(worksheet.LastColumn - 1, worksheet.FirstColumn), Math.Max(worksheet.LastRow - 1, worksheet.FirstRow));
      writer.WriteElement(new SheetDimension { Reference = dimension });
    }

    /// <summary>
    /// Attributes are set only when they differ from the default view, so a plain sheet gets a bare
    /// sheetView; the only caller passes showGridLines as true, so ShowGridLines is never written.
    /// </summary>
    private void CreateSheetViewsPart(OpenXmlWriter writer, IWorksheet worksheet, bool showGridLines, bool tabSelected)
    {
      var sheetView = new SheetView { WorkbookViewId = 0 };
      if (worksheet.ProtectionMode)
      {
        sheetView.WindowProtection = true;
      }

      if (!showGridLines)
      {
        sheetView.ShowGridLines = showGridLines;
      }

      if (tabSelected)
      {
        sheetView.TabSelected = tabSelected;
      }

      if (worksheet.RightToLeft)
      {
        sheetView.RightToLeft = true;
      }

      writer.WriteStartElement(new SheetViews());
      writer.WriteElement(sheetView);
      writer.WriteEndElement();
    }

    private void CreateSheetFormatPart(OpenXmlWriter writer)
    {
      // Every sheet takes the workbook-wide default row height.
      var sheetFormat = new SheetFormatProperties() { DefaultRowHeight = this.excelWorkbook.DefaultRowHeight };
      writer.WriteElement(sheetFormat);
    }

    private void CreateColumnsPart(OpenXmlWriter writer, IWorksheet worksheet)
    {
      if (!worksheet.ColumnInfos.Any())
      {
        return; //// we got no columns
      }

      writer.WriteStartElement(new Columns());
      // One Column instance is reused for every entry. The outline attributes are set only when
      // OutLevel > 0 and are cleared after each entry is written, so they do not carry over to a
      // later entry with no outline level.
      var excelColumn = new Column();
      foreach (var info in worksheet.ColumnInfos)
      {
        this.FillColumn(excelColumn, info);
        if (info.OutLevel > 0)
        {
          excelColumn.OutlineLevel = (byte)info.OutLevel;
          excelColumn.Hidden = info.Hidden;
          excelColumn.Collapsed = info.Collapsed;
        }

        writer.WriteElement(excelColumn);
        excelColumn.OutlineLevel = null;
        excelColumn.Hidden = null;
        excelColumn.Collapsed = null;
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Each entry covers exactly one column (Min equals Max). The width is rounded up to three
    /// decimals, e.g. 8.4321 becomes Ceiling(8432.1) / 1000 = 8.433.
    /// </summary>
    private void FillColumn(Column column, IColumnInfoEntry info)
    {
      column.Min = (uint)info.Index;
      column.Max = (uint)info.Index;
      column.Width = Math.Ceiling(info.Width * 1000) / 1000;
      column.CustomWidth = true;
    }

    /// <summary>
    /// One Row and one Cell object are reused for the whole sheet; each write emits their current
    /// attributes, so per-row and per-cell values are reset before the next use.
    /// </summary>
    private void CreateSheetDataPart(OpenXmlWriter writer, IWorksheet worksheet)
    {
      writer.WriteStartElement(new SheetData());

      var xlRow = new Row();
      var xlCell = new Cell();

      foreach (IRowData row in worksheet.Rows)
      {
        // Model row indexes start at 0 and OpenXML row numbers at 1, so row 0 is written as r="1".
        xlRow.RowIndex = (uint)row.Index + 1;
        xlRow.Height = row.Height;
        xlRow.CustomHeight = true;
        // Every row declares the same span over all columns, e.g. ColumnCount 12 gives "1:12".
        xlRow.Spans = new ListValue<StringValue> { InnerText = string.Format("1:{0}", worksheet.ColumnCount) };
        if (row.OutLevel > 0)
        {
          xlRow.OutlineLevel = (byte)row.OutLevel;
          xlRow.Hidden = row.Hidden;
          xlRow.Collapsed = row.Collapsed;
        }

        // WriteStartElement emits the attributes right away, so the outline attributes can be
        // cleared here, before the cells, without affecting this row.
        writer.WriteStartElement(xlRow);
        xlRow.OutlineLevel = null;
        xlRow.Hidden = null;
        xlRow.Collapsed = null;

        foreach (ICellValue cell in row)
        {
          this.WriteCell(writer, cell, xlCell);
        }

        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Fills the shared Cell with reference, type and style, then writes either a cell with a value
    /// child or an empty, possibly styled cell. A type of Unknown maps to null, so no value is
    /// written even if the model holds one. A value that prepares to null or empty also leaves the
    /// cell empty.
    /// </summary>
    private void WriteCell(OpenXmlWriter writer, ICellValue cell, Cell xlCell)
    {
      xlCell.CellReference = OpenXmlUtils.GetCellReferenceString(cell.Column, cell.Row);
      xlCell.DataType = GetCellValuesFromValueType(cell.DataType);

      bool hasValue = false;

      // The value is written through cachedCellValue as a separate child, so the reused Cell must
      // carry no value element of its own.
      xlCell.CellValue = null;

      if (xlCell.DataType != null)
      {
        string value = OpenXmlUtils.PrepareValueForOpenXml(cell.Value);
        if (!string.IsNullOrEmpty(value))
        {
          this.cachedCellValue.Text = value;
          hasValue = true;
        }
      }

      // Style index 0 is the default format and is left out; resetting to null also stops the
      // previous cell's style from carrying over.
      if (cell.StyleIndex > 0)
      {
        xlCell.StyleIndex = (uint)cell.StyleIndex;
      }
      else
      {
        xlCell.StyleIndex = null;
      }

      // With a value the cell is opened, the shared CellValue written inside and the cell closed;
      // otherwise a single empty c element is written.
      if (hasValue)
      {
        writer.WriteStartElement(xlCell);
        writer.WriteElement(this.cachedCellValue);
        writer.WriteEndElement();
      }
      else
      {
        writer.WriteElement(xlCell);
      }
    }

    /// <summary>
    /// Maps the model's value type to the OpenXML cell type attribute; Unknown and any unlisted
    /// value give null, which leaves the attribute off.
    /// </summary>
    private static EnumValue<CellValues> GetCellValuesFromValueType(ExcelCellValueType valueType)
    {
      switch (valueType)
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
    /// Merge ranges in the model are 1-based on both ends, so each number is lowered by one before
    /// building the reference; no element is written when there are none.
    /// </summary>
    private void CreateMergeCellsPart(OpenXmlWriter writer, IWorksheet worksheet)
    {
      var mergeCells = worksheet.MergeCells;

      if (mergeCells.Count == 0)
      {
        return;
      }

      writer.WriteStartElement(new MergeCells { Count = (uint)mergeCells.Count });
      foreach (var mergeCell in mergeCells)
      {
        writer.WriteElement(
             new MergeCell
             {
               Reference = OpenXmlUtils.GetReferenceString(
                mergeCell.StartColumnNumber - 1,
                mergeCell.StartRowNumber - 1,
                mergeCell.EndColumnNumber - 1,
                mergeCell.EndRowNumber - 1)
             });
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// The hyperlinks element is opened only when the first link with an address appears. The index
    /// counts every link, including skipped ones, so ids can have gaps: if the second of three
    /// links has no address, the ids are rHyperlink1 and rHyperlink3. An address that does not
    /// parse as a URI gets an error tooltip and no relationship.
    /// </summary>
    private void CreateHyperlinksPart(OpenXmlWriter writer, WorksheetPart worksheetPart, IEnumerable<IHyperlink> hyperlinks)
    {
      var skipHyperlinks = true;
      int hyperlinkIndex = 0;
      foreach (var hiperlink in hyperlinks)
      {
        hyperlinkIndex++;

        if (!string.IsNullOrEmpty(hiperlink.Address))
        {
          if (skipHyperlinks)
          {
            writer.WriteStartElement(new Hyperlinks());
            skipHyperlinks = false;
          }

          Uri uri = OpenXmlUtils.CreateUri(hiperlink.Address);
          var xlHyperlink = new Hyperlink();
          // Hyperlink rows and columns in the model are 1-based, hence the minus one.
          xlHyperlink.Reference = OpenXmlUtils.GetCellReferenceString(hiperlink.Column - 1, hiperlink.Row - 1);

          if (uri != null)
          {
            var newHyperlinkId = RHyperlinkPrefix + hyperlinkIndex;
            worksheetPart.AddHyperlinkRelationship(uri, true, newHyperlinkId);
            xlHyperlink.Id = newHyperlinkId;
          }
          else
          {
            xlHyperlink.Tooltip = ErrorMessages.GetString("ExcelRE_InvalidURIError");
          }

          writer.WriteElement(xlHyperlink);
        }
      }

      // The closing tag is written only if the element was opened.
      if (!skipHyperlinks)
      {
        writer.WriteEndElement();
      }
    }

    private void CreatePageMarginsPart(OpenXmlWriter writer, IPageSetup pageSetup)
    {
      var pageMargins = new PageMargins
      {
        Left = pageSetup.LeftMargin,
        Top = pageSetup.TopMargin,
        Right = pageSetup.RightMargin,
        Bottom = pageSetup.BottomMargin,
        Header = pageSetup.HeaderMargin,
        Footer = pageSetup.FooterMargin,
      };
      writer.WriteElement(pageMargins);
    }

    /// <summary>
    /// Settings equal to their default are left unset: BlackAndWhite and Draft only when true,
    /// Scale only when Zoom is not 100, PageOrder only when it is not DownThenOver, and a
    /// FirstPageNumber of -1 writes neither that number nor UseFirstPageNumber.
    /// </summary>
    private void CreatePageSetupPart(OpenXmlWriter writer, IPageSetup pageSetup)
    {
      var pages = new PageSetup
      {
        FitToHeight = (uint)pageSetup.FitToPagesTall,
        FitToWidth = (uint)pageSetup.FitToPagesWide,
        Orientation = pageSetup.PageOrientation,
        PaperSize = (uint)pageSetup.PaperSize,
        BlackAndWhite = pageSetup.BlackAndWhite ? (BooleanValue)true : null,
        Draft = pageSetup.Draft ? (BooleanValue)true : null,
        Scale = pageSetup.Zoom != 100 ? (UInt32Value)(uint)pageSetup.Zoom : null,
      };
      if (pageSetup.PrintNotes)
      {
        // Printing notes maps to showing comments as displayed on the sheet.
        pages.CellComments = CellCommentsValues.AsDisplayed;
      }

      if (pageSetup.FirstPageNumber != -1)
      {
        pages.FirstPageNumber = (uint)pageSetup.FirstPageNumber;
        pages.UseFirstPageNumber = true;
      }

      if (pageSetup.Order != PageOrderValues.DownThenOver)
      {
        pages.PageOrder = pageSetup.Order;
      }

      writer.WriteElement(pages);
    }

    /// <summary>
    /// Writes one item per key of the workbook's SharedStrings dictionary, in enumeration order;
    /// the entry values are not read here. Text with significant spaces is marked
    /// xml:space="preserve" so those spaces survive.
    /// </summary>
    private void AddSharedStringsPart(SpreadsheetDocument xlDoc)
    {
      var sharedStringPart = xlDoc.WorkbookPart.AddNewPart<SharedStringTablePart>();
      sharedStringPart.SharedStringTable = new SharedStringTable();
      var sharedStringTable = sharedStringPart.SharedStringTable;

      foreach (DictionaryEntry item in this.excelWorkbook.SharedStrings)
      {
        string text = (string)item.Key;

        var sharedStringItem = sharedStringTable.AppendChild(new SharedStringItem());
        sharedStringItem.Text = new Text(text);

        if (OpenXmlUtils.ContainsSignificantSpaces(text))
        {
          sharedStringItem.Text.Space = SpaceProcessingModeValues.Preserve;
        }
      }
    }

    /// <summary>
    /// Builds one drawings part holding the sheet's images and lines, saves it, and writes the
    /// drawing element that links it; this runs last in the worksheet, as the schema places drawing
    /// after pageSetup. A sheet with neither images nor lines gets no drawings part.
    /// </summary>
    private void GenerateDrawingParts(
      OpenXmlWriter writer,
      WorkbookPart xlWorkbookPart,
      WorksheetPart xlWorksheetPart,
      int worksheetIndex,
      IWorksheet worksheet)
    {
      IReadOnlyList<IImage2> images = worksheet.Images;
      IReadOnlyList<ILine> lines = worksheet.Lines;

      if (images.Count == 0 && lines.Count == 0)
      {
        return;
      }

      // Assign a unique ID for the worksheet drawing
      string drawingRelationshipId = RDrawingPrefix + worksheetIndex;

      // Add a new drawing to the worksheet.
      DrawingsPart drawingsPart = xlWorksheetPart.AddNewPart<DrawingsPart>(drawingRelationshipId);

      // Create the root element of shape tree.
      var worksheetDrawing = new WorksheetDrawing();
      this.AddImages(drawingsPart, worksheetDrawing, images, worksheetIndex, worksheet);
      this.AddLines(xlWorkbookPart, worksheetDrawing, lines, worksheetIndex, worksheet);

      // Save the DrawingPart
      worksheetDrawing.Save(drawingsPart);

      writer.WriteElement(new DocumentFormat.OpenXml.Spreadsheet.Drawing() { Id = drawingRelationshipId });
    }

    /// <summary>
    /// Adds each line as a connector shape anchored between two cells. Its outline is matched by
    /// XML text against the theme's line styles, and a new style is appended when none matches. A
    /// NoFill fill style is found or added the same way. The theme is saved at the end so styles
    /// added here persist.
    /// </summary>
    private void AddLines(WorkbookPart xlWorkbookPart, WorksheetDrawing worksheetDrawing, IReadOnlyList<ILine> lines, int worksheetIndex, IWorksheet worksheet)
    {
      if (lines == null || lines.Count == 0)
      {
        return;
      }

      // The first existing theme part is reused; a new one is added under "rTheme" only if none
      // exists.
      ThemePart xlThemePart = xlWorkbookPart.GetPartsOfType<ThemePart>().FirstOrDefault() ?? xlWorkbookPart.AddNewPart<ThemePart>(RThemePrefix);
      DocumentFormat.OpenXml.Drawing.Theme xlTheme = xlThemePart.Theme;
      if (xlTheme == null)
      {
        // The resource bytes are decoded as UTF-8 and parsed; the document's first node, expected
        // to be the theme root element, is handed to the Theme constructor as outer XML.
        Stream themeBuffer = GetType().Assembly.GetManifestResourceStream(EmptyTheme);
        var themeData = new byte[themeBuffer.Length];
        themeBuffer.Read(themeData, 0, (int)themeBuffer.Length);
        xlTheme = new DocumentFormat.OpenXml.Drawing.Theme(System.Xml.Linq.XDocument.Load(new StringReader(Encoding.UTF8.GetString(themeData))).FirstNode.ToString());
      }

      for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
      {
        ILine line = lines[lineIndex];

        // Shape names combine sheet and line index, e.g. the first line on sheet 2 is "line2_0".
        string id = string.Format("line{0}_{1}", worksheetIndex, lineIndex);
        var nonVisualDrawingProperties = new NonVisualDrawingProperties() { Id = (uint)lineIndex, Name = id };
        var nonVisualConnectorShapeDrawingProperties = new NonVisualConnectorShapeDrawingProperties();

        var nonVisualConnectionShapeProperties = new NonVisualConnectionShapeProperties();
        nonVisualConnectionShapeProperties.AppendChild(nonVisualDrawingProperties);
        nonVisualConnectionShapeProperties.AppendChild(nonVisualConnectorShapeDrawingProperties);

        // Only the vertical flip varies, which picks which diagonal of the from/to cell box the
        // line follows.
        var transform2D = new Transform2D() { VerticalFlip = line.Flip, HorizontalFlip = false };
        var adjustValueList = new AdjustValueList();

        var presetGeometry = new PresetGeometry() { Preset = ShapeTypeValues.Line };
        presetGeometry.AppendChild(adjustValueList);

        var shapeProperties = new ShapeProperties();
        shapeProperties.AppendChild(transform2D);
        shapeProperties.AppendChild(presetGeometry);

        // Set line style and color.
        var rgbColorModelHex = new RgbColorModelHex();
        System.Drawing.Color color = line.Color;
        // The color is written as six uppercase hex digits without alpha, e.g. R=255, G=128, B=0
        // gives "FF8000".
        rgbColorModelHex.Val = new HexBinaryValue(string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B));
        var solidFill = new SolidFill();
        solidFill.AppendChild(rgbColorModelHex);
        var presetDash = new PresetDash();
        presetDash.Val = line.LineDashing;
        var outline = new Outline();

        // Width in points is converted to EMUs with OpenXmlUtils.EmusPerPoint and rounded to an
        // integer.
        outline.Width = (int)Math.Round(line.LineWidth * OpenXmlUtils.EmusPerPoint);
        outline.CapType = line.LineCap;
        // Single is left unset on the outline.
        if (line.Compound != CompoundLineValues.Single)
        {
          outline.CompoundLineType = line.Compound;
        }

        outline.AppendChild(solidFill);
        outline.AppendChild(presetDash);
        outline.AppendChild(new Round());

        FormatScheme formatScheme = xlTheme.ThemeElements.FormatScheme;

        // Each style maps to its own index on an exact OuterXml match and to -1 otherwise; Max
        // returns the last matching index, or -1 when none matches. With three styles and a match
        // at position 1, the result is 1.
        int defaultLineStyle = formatScheme.LineStyleList.Select((a, i) => a.OuterXml.Equals(outline.OuterXml) ? i : -1).Max();

        if (defaultLineStyle < 0)
        {
          // The count before appending is the new outline's position, e.g. 3 existing styles put
          // it at index 3.
          defaultLineStyle = formatScheme.LineStyleList.Count();
          formatScheme.LineStyleList.AppendChild(outline);
        }

        var lineReference = new LineReference();
        // Theme style references here are 1-based, so position 0 in the list is written as idx 1.
        lineReference.Index = (uint)defaultLineStyle + 1;

        // Same search as for line styles, this time for a NoFill entry, which keeps the connector
        // without a theme fill.
        var defaultLineFill = formatScheme.FillStyleList.Select((a, i) => (a.GetType() == typeof(NoFill)) ? i : -1).Max();
        if (defaultLineFill < 0)
        {
          defaultLineFill = formatScheme.FillStyleList.Count();
          formatScheme.FillStyleList.AppendChild(new NoFill());
        }

        var fillReference = new FillReference();
        fillReference.Index = (uint)defaultLineFill + 1;
        var effectReference = new EffectReference();
        // Effect idx 0 references no effect style; text uses the theme's minor font.
        effectReference.Index = 0;
        var fontReference = new FontReference();
        fontReference.Index = FontCollectionIndexValues.Minor;

        var shapeStyle = new ShapeStyle();
        shapeStyle.AppendChild(lineReference);
        shapeStyle.AppendChild(fillReference);
        shapeStyle.AppendChild(effectReference);
        shapeStyle.AppendChild(fontReference);

        var connectionShape = new ConnectionShape();
        connectionShape.AppendChild(nonVisualConnectionShapeProperties);
        connectionShape.AppendChild(shapeProperties);
        connectionShape.AppendChild(shapeStyle);

        // The line runs from its from-cell to its to-cell; the markers use zero offsets, so its
        // ends sit on cell corners.
        var anchor = new TwoCellAnchor()
        {
          FromMarker = CreateFromMarker(line),
          ToMarker = CreateToMarker(line),
        };
        anchor.AppendChild(connectionShape);
        anchor.AppendChild(new ClientData());

        worksheetDrawing.AppendChild(anchor);
      }

      xlTheme.Save(xlThemePart);
    }

    /// <summary>
    /// Adds each image as a picture shape, storing identical image data only once. The key is the
    /// four CRC values joined as decimal text, e.g. 12, 3, 45, 6 gives "123456". A repeated key
    /// reuses the first image part's relationship id in its blip. Images with AutoSize span two
    /// cell markers; the rest get a one-cell anchor sized from the image's pixel dimensions.
    /// </summary>
    private void AddImages(
      DrawingsPart drawingsPart,
      WorksheetDrawing worksheetDrawing,
      IReadOnlyList<IImage2> images,
      int worksheetIndex,
      IWorksheet worksheet)
    {
      if (images == null || images.Count == 0)
      {
        return;
      }

      // Dictionary of loaded images
      var alreadyLoaded = new Dictionary<string, string>();

      for (var imageIndex = 0; imageIndex < images.Count; imageIndex++)
      {
        // The id serves both as the shape name and, for a first occurrence, as the image part's
        // relationship id, e.g. "image1_0".
        string id = string.Format("image{0}_{1}", worksheetIndex, imageIndex);
        IImage2 imageData = images[imageIndex];

        string crc = string.Empty;
        for (int i = 0; i < 4; i++)
        {
          crc += imageData.Crc.Value[i].Value.ToString(CultureInfo.InvariantCulture);
        }

        string imageId;
        if (alreadyLoaded.ContainsKey(crc))
        {
          imageId = alreadyLoaded[crc];
        }
        else
        {
          // Add new image part
          ImagePart imagePart = drawingsPart.AddImagePart(imageData.ImagePartType, id);

          // Write image bytes
          using (Stream imageStream = new MemoryStream(imageData.Data))
          {
            imagePart.FeedData(imageStream);
          }

          alreadyLoaded.Add(crc, id);
          imageId = id;
        }

        var nonVisualDrawingProperties = new NonVisualDrawingProperties
        {
          Id = (uint)imageIndex,
          Name = id,
        };
        // Image hyperlinks are registered on the drawings part, with the image index as the number
        // after "rHyperlink".
        this.CreateHyperlink(nonVisualDrawingProperties, drawingsPart, worksheet.GetShapeHyperlink(imageData), imageIndex);

        var pictureLocks = new PictureLocks() { NoChangeAspect = true };

        var nonVisualPictureDrawingProperties = new NonVisualPictureDrawingProperties() { PictureLocks = pictureLocks };

        var nonVisualPictureProperties = new NonVisualPictureProperties()
        {
          NonVisualDrawingProperties = nonVisualDrawingProperties,
          NonVisualPictureDrawingProperties = nonVisualPictureDrawingProperties
        };

        var blipFill = new BlipFill();
        var blip = new Blip { Embed = imageId };
        blipFill.Blip = blip;
        var stretch = new Stretch { FillRectangle = new FillRectangle() };
        blipFill.AppendChild(stretch);

        var transform2D = new Transform2D();
        var offset = new Offset { X = 0L, Y = 0L };
        transform2D.Offset = offset;
        var extents = new Extents();

        // The measured width and height are multiplied by 635 to get EMU extents, e.g. 200 becomes
        // 127000; if the format is unsupported, Cx and Cy stay unset.
        using (var ms = new MemoryStream(imageData.Data))
        {
          try
          {
            var size = ImageHelper.GetDimensions(ms);
            int emusFactor = 635;
            extents.Cx = (long)(size.Width * emusFactor);
            extents.Cy = (long)(size.Height * emusFactor);
          }
          catch (NotSupportedException)
          {
          }
        }

        transform2D.Extents = extents;

        var shapeProperties = new ShapeProperties()
        {
          BlackWhiteMode = BlackWhiteModeValues.Auto,
          Transform2D = transform2D,
        };
        var presetGeometry = new PresetGeometry
        {
          Preset = ShapeTypeValues.Rectangle,
          AdjustValueList = new AdjustValueList(),
        };
        shapeProperties.AppendChild(presetGeometry);

        var picture = new Picture
        {
          NonVisualPictureProperties = nonVisualPictureProperties,
          BlipFill = blipFill,
          ShapeProperties = shapeProperties
        };

        // AutoSize images are bound to both from and to cells; the rest anchor at one cell with
        // the extent measured above.
        if (imageData.AutoSize)
        {
          AddTwoCellAnchorImage(worksheetDrawing, imageData, picture);
        }
        else
        {
          AddOneCellAnchorImage(worksheetDrawing, imageData, picture, extents);
        }
      }
    }

    /// <summary>
    /// Attaches a click hyperlink to a picture's non-visual properties; a null or empty link leaves
    /// it untouched, and an address that fails to parse gets an error tooltip instead of a
    /// relationship.
    /// </summary>
    private void CreateHyperlink(
      NonVisualDrawingProperties imageOptions,
      DrawingsPart drawingsPart,
      string hyperlink,
      int hyperlinkIndex)
    {
      if (string.IsNullOrEmpty(hyperlink))
      {
        return;
      }

      var link = new HyperlinkOnClick();
      imageOptions.HyperlinkOnClick = link;
      Uri linkUri = OpenXmlUtils.CreateUri(hyperlink);
      if (linkUri != null)
      {
        var newHyperlinkId = RHyperlinkPrefix + hyperlinkIndex;
        drawingsPart.AddHyperlinkRelationship(linkUri, true, newHyperlinkId);
        link.Id = newHyperlinkId;
      }
      else
      {
        link.Tooltip = ErrorMessages.GetString("InvalidURIError");
      }
    }

    private static void AddTwoCellAnchorImage(WorksheetDrawing dp, IImage2 imageData, OpenXmlElement picture)
    {
      OpenXmlElement anchor = CreateTwoCellAnchor(imageData);

      anchor.Append(picture);
      anchor.Append(new ClientData());
      dp.AppendChild(anchor);
    }

    private static void AddOneCellAnchorImage(WorksheetDrawing dp, IImage2 imageData, OpenXmlElement picture, Extents imageSize)
    {
      OpenXmlElement anchor = CreateOneCellAnchor(imageData, imageSize);

      anchor.Append(picture);
      anchor.Append(new ClientData());
      dp.AppendChild(anchor);
    }

    /// <summary>
    /// The extent copies Cx and Cy from the picture's own extents, so it is unset exactly when the
    /// image size could not be read.
    /// </summary>
    private static OpenXmlElement CreateOneCellAnchor(IImage2 image, Extents imageSize)
    {
      return new OneCellAnchor
      {
        FromMarker = CreateFromMarker(image), Extent = new Extent() { Cx = imageSize.Cx, Cy = imageSize.Cy }
      };
    }

    private static OpenXmlElement CreateTwoCellAnchor(IImage2 image)
    {
      OpenXmlElement twoCellAnchor = new TwoCellAnchor
      {
        FromMarker = CreateFromMarker(image),
        ToMarker = CreateToMarker(image)
      };

      return twoCellAnchor;
    }

    /// <summary>
    /// Both lines and images are IShape, so one marker builder serves both; offsets are always
    /// zero, placing the shape at the cell's top-left corner.
    /// </summary>
    private static FromMarker CreateFromMarker(IShape image)
    {
      var fromMarker = new FromMarker();
      fromMarker.ColumnId = new ColumnId(image.FromColumnId.ToString(CultureInfo.InvariantCulture));
      fromMarker.ColumnOffset = new ColumnOffset("0");
      fromMarker.RowId = new RowId(image.FromRowId.ToString(CultureInfo.InvariantCulture));
      fromMarker.RowOffset = new RowOffset("0");
      return fromMarker;
    }

    private static ToMarker CreateToMarker(IShape image)
    {
      var fromMarker = new ToMarker();
      fromMarker.ColumnId = new ColumnId(image.ToColumnId.ToString(CultureInfo.InvariantCulture));
      fromMarker.ColumnOffset = new ColumnOffset("0");
      fromMarker.RowId = new RowId(image.ToRowId.ToString(CultureInfo.InvariantCulture));
      fromMarker.RowOffset = new RowOffset("0");

      return fromMarker;
    }

    /// <summary>
    /// Cell formats refer to fonts, fills, borders and number formats by id, so those collections
    /// are built here from the same model lists the styles point into.
    /// </summary>
    private void AddStylesPart(SpreadsheetDocument xlDoc)
    {
      Stylesheet xlStylesheet = xlDoc.WorkbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = new Stylesheet();
      this.AddFontsPart(xlStylesheet);
      this.AddFillPart(xlStylesheet);
      this.AddBordersPart(xlStylesheet);
      this.AddNumberFormatPart(xlStylesheet);
      this.AddCellFormatPart(xlStylesheet);
    }

    /// <summary>
    /// With no model fonts, one empty default font is added so FontId 0 always resolves; otherwise
    /// fonts are written in model order and each keeps its list position as its id.
    /// </summary>
    private void AddFontsPart(Stylesheet stylesheet)
    {
      Fonts fonts = new Fonts();
      stylesheet.Fonts = fonts;

      if (this.excelWorkbook.Fonts.Count == 0)
      {
        fonts.Count = new UInt32Value(1);
        fonts.AppendChild(new Font()); //// Default font
      }
      else
      {
        fonts.Count = (uint)(this.excelWorkbook.Fonts.Count);
        foreach (IFont2 ambientFont in this.excelWorkbook.Fonts)
        {
          AddFontToFonts(fonts.AppendChild(new Font()), ambientFont);
        }
      }
    }

    /// <summary>
    /// Copies one model font to OpenXML, adding bold, italic and strike only when true; FontStyle
    /// is written as the font name.
    /// </summary>
    private static void AddFontToFonts(Font xlFont, IFont2 directFont)
    {
      if (directFont.Bold)
      {
        xlFont.Bold = new Bold { Val = true };
      }

      xlFont.Color = OpenXmlStyleConverter.ColorToOpenXml(new Color(), directFont.Color) as Color;

      if (directFont.Italic)
      {
        xlFont.Italic = new Italic { Val = true };
      }

      if (!string.IsNullOrEmpty(directFont.FontStyle))
      {
        xlFont.FontName = new FontName { Val = directFont.FontStyle };
      }

      xlFont.FontSize = new FontSize { Val = directFont.Size };
      if (directFont.Strikethrough)
      {
        xlFont.Strike = new Strike { Val = true };
      }

      UnderlineValues underline = directFont.Underline;
      if (underline != UnderlineValues.None)
      {
        xlFont.Underline = new Underline();
        // An empty underline element already means single, so Val is written only for other
        // underline kinds.
        if (underline != UnderlineValues.Single)
        {
          xlFont.Underline.Val = underline;
        }
      }
    }

    /// <summary>
    /// Fills are written in model order with no default added; a foreground color equal to
    /// default(Color) is left off.
    /// </summary>
    private void AddFillPart(Stylesheet stylesheet)
    {
      stylesheet.Fills = new Fills { Count = (uint)excelWorkbook.Fills.Count };
      foreach (IFill fill in excelWorkbook.Fills)
      {
        var xlFill = stylesheet.Fills.AppendChild(new Fill());

        xlFill.PatternFill = new PatternFill();
        xlFill.PatternFill.PatternType = new EnumValue<PatternValues>(fill.Pattern);
        if (fill.ForegroundColor != default(System.Drawing.Color))
        {
          xlFill.PatternFill.ForegroundColor = OpenXmlStyleConverter.ColorToOpenXml(new ForegroundColor(), fill.ForegroundColor) as ForegroundColor;
        }
      }
    }

    /// <summary>
    /// With no model borders, a single border with empty sides gives BorderId 0; otherwise each
    /// model border gets four sides, and a side receives color and style only when its converted
    /// style is not None.
    /// </summary>
    private void AddBordersPart(Stylesheet stylesheet)
    {
      Borders borders = new Borders();
      stylesheet.Borders = borders;

      // Border index 0: the default border.
      if (excelWorkbook.Borders.Count == 0)
      {
        borders.Count = new UInt32Value(1);
        Border xlBorder = borders.AppendChild<Border>(new Border());
        xlBorder.LeftBorder = new LeftBorder();
        xlBorder.TopBorder = new TopBorder();
        xlBorder.RightBorder = new RightBorder();
        xlBorder.BottomBorder = new BottomBorder();
        xlBorder.DiagonalBorder = new DiagonalBorder();
      }
      else
      {
        borders.Count = (uint)excelWorkbook.Borders.Count;
        foreach (ICellBorders border in excelWorkbook.Borders)
        {
          Border xlBorder = borders.AppendChild<Border>(new Border());
          xlBorder.LeftBorder = new LeftBorder();
          xlBorder.RightBorder = new RightBorder();
          xlBorder.BottomBorder = new BottomBorder();
          xlBorder.TopBorder = new TopBorder();

          var linesValues = new Dictionary<BorderIndex, BorderPropertiesType>();
          linesValues.Add(BorderIndex.Left, xlBorder.LeftBorder);
          linesValues.Add(BorderIndex.Right, xlBorder.RightBorder);
          linesValues.Add(BorderIndex.Bottom, xlBorder.BottomBorder);
          linesValues.Add(BorderIndex.Top, xlBorder.TopBorder);

          foreach (var borderValue in linesValues)
          {
            BorderIndex index = borderValue.Key;
            var style = OpenXmlStyleConverter.BorderLineStyleToOpenXml(border[index].LineStyle);
            if (style != BorderStyleValues.None)
            {
              borderValue.Value.Color = OpenXmlStyleConverter.ColorToOpenXml(new Color(), border[index].Color) as Color;
              borderValue.Value.Style = style;
            }
          }
        }
      }
    }

    /// <summary>
    /// The numFmts container is created only when there are formats; with none the loop does not
    /// run, so the null container is never touched.
    /// </summary>
    private void AddNumberFormatPart(Stylesheet stylesheet)
    {
      int numberFormatCount = this.excelWorkbook.NumberFormats.Count;
      if (numberFormatCount > 0)
      {
        if (stylesheet.NumberingFormats == null)
        {
          stylesheet.NumberingFormats = new NumberingFormats { Count = (uint)numberFormatCount };
        }
      }

      foreach (INumberFormat nf in this.excelWorkbook.NumberFormats)
      {
        NumberingFormat xlnf = stylesheet.NumberingFormats.AppendChild(new NumberingFormat());
        xlnf.NumberFormatId = (uint)nf.Index;
        // Format codes are stripped of characters that XML cannot carry.
        xlnf.FormatCode = RemoveInvalidXmlChars(nf.Format);
      }
    }

    /// <summary>
    /// Null and empty input both return an empty string.
    /// </summary>
    private static string RemoveInvalidXmlChars(string value)
    {
      return string.IsNullOrEmpty(value) ? string.Empty : InvalidXmlChars.Replace(value, string.Empty);
    }

    /// <summary>
    /// With no model styles, one all-zero format is written so StyleIndex 0 exists; otherwise
    /// formats follow model order, matching the cell StyleIndex values.
    /// </summary>
    private void AddCellFormatPart(Stylesheet stylesheet)
    {
      CellFormats xlCellFormats = new CellFormats();
      stylesheet.CellFormats = xlCellFormats;

      // create def style if no cel styles in file
      if (excelWorkbook.Styles.Count == 0)
      {
        xlCellFormats.Count = new UInt32Value(1);
        AddCellStyle(xlCellFormats, null, true);
      }
      else
      {
        xlCellFormats.Count = (uint)excelWorkbook.Styles.Count;
        foreach (ICellStyle directStyle in excelWorkbook.Styles)
        {
          AddCellStyle(xlCellFormats, directStyle, true);
        }
      }
    }

    /// <summary>
    /// Appends one cellXfs entry. A null style gives the all-zero default, and setFormatId affects
    /// only that path. For a real style each id comes from the referenced object's index, or 0 when
    /// it is null, and the Apply flag is set only for non-zero ids: a fill with index 2 gives
    /// FillId 2 and ApplyFill, while no font gives FontId 0 and no ApplyFont.
    /// </summary>
    private void AddCellStyle(OpenXmlElement xlCellFormats, ICellStyle style, bool setFormatId)
    {
      CellFormat cellStyle = xlCellFormats.AppendChild(new CellFormat());
      if (style == null)
      {
        cellStyle.BorderId = 0;
        cellStyle.FillId = 0;
        cellStyle.FontId = 0;
        cellStyle.NumberFormatId = 0;
        if (setFormatId)
        {
          cellStyle.FormatId = 0;
        }

        return;
      }

      // Number format 0 is the general format and is left off.
      if (style.NumberFormatIndex != 0)
      {
        cellStyle.NumberFormatId = (uint)style.NumberFormatIndex;
      }

      cellStyle.BorderId = (uint?)style.CellBorders?.Index ?? 0U;
      cellStyle.FillId = (uint?)style.Fill?.Index ?? 0U;
      cellStyle.FontId = (uint?)style.Font?.Index ?? 0U;
      if (cellStyle.BorderId > 0)
      {
        cellStyle.ApplyBorder = true;
      }

      if (cellStyle.FillId > 0)
      {
        cellStyle.ApplyFill = true;
      }

      if (cellStyle.FontId > 0)
      {
        cellStyle.ApplyFont = true;
      }

      // Inside the alignment element, values equal to the defaults (bottom, general, no rotation,
      // no indent, no wrap, reading order 0) are omitted.
      if (style.ApplyAlignment)
      {
        cellStyle.Alignment = new Alignment();

        if (style.VerticalAlignment != VerticalAlignmentValues.Bottom)
        {
          cellStyle.Alignment.Vertical = style.VerticalAlignment;
        }

        if (style.HorizontalAlignment != HorizontalAlignmentValues.General)
        {
          cellStyle.Alignment.Horizontal = style.HorizontalAlignment;
        }

        if (style.TextRotation != 0)
        {
          cellStyle.Alignment.TextRotation = (uint)style.TextRotation;
        }

        if (style.Indent != 0)
        {
          cellStyle.Alignment.Indent = (uint)style.Indent;
        }

        if (style.WrapText)
        {
          cellStyle.Alignment.WrapText = style.WrapText;
        }

        if (style.ReadingOrder != 0)
        {
          cellStyle.Alignment.ReadingOrder = (uint)style.ReadingOrder;
        }

        cellStyle.ApplyAlignment = true;
      }
    }
  }
}
