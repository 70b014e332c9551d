/*
 * Streams one SpreadsheetML worksheet part through the Open XML SDK writer. The constructor writes
 * everything before the row data and leaves sheetData open. AddRow returns RowWriter instances
 * that append rows through the same writer, and Dispose closes sheetData and then appends merged
 * ranges, hyperlinks and images. Every RowWriter receives the same SheetWriteState, which holds
 * the merges, links and images that Dispose writes out. The order is fixed: construct, add rows in
 * sequence, then dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;
using NonVisualDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties;
using NonVisualPictureDrawingProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureDrawingProperties;
using NonVisualPictureProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualPictureProperties;
using BlipFill = DocumentFormat.OpenXml.Drawing.Spreadsheet.BlipFill;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Spreadsheet.ShapeProperties;
using Picture = DocumentFormat.OpenXml.Drawing.Spreadsheet.Picture;
using Hyperlink = DocumentFormat.OpenXml.Spreadsheet.Hyperlink;
using Hyperlinks = DocumentFormat.OpenXml.Spreadsheet.Hyperlinks;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  /// <summary>
  /// A rectangular range of cells.
  /// </summary>
  internal struct CellRange
  {
    public readonly int RowIndex;
    public readonly int ColIndex;
    public readonly int RowSpan;
    public readonly int ColSpan;

    public CellRange(int rowIndex, int colIndex, int rowSpan, int colSpan)
    {
      RowIndex = rowIndex;
      ColIndex = colIndex;
      RowSpan = rowSpan;
      ColSpan = colSpan;
    }

    /// <summary>
    /// Value equality over all four fields lets ranges serve as dictionary keys for image and
    /// hyperlink lookups.
    /// </summary>
    public override bool Equals(object obj)
    {
      CellRange other = (CellRange)obj;
      return
        other.RowIndex == RowIndex &&
        other.ColIndex == ColIndex &&
        other.RowSpan == RowSpan &&
        other.ColSpan == ColSpan;
    }

    public override int GetHashCode()
    {
      // Each field is shifted into its own byte position, so row 1, column 0 hashes to 1, while
      // row 0, column 1 hashes to 256.
      return RowIndex ^ (ColIndex << 8) ^ (RowSpan << 16) ^ (ColSpan << 24);
    }
  }

  /// <summary>
  /// Holds the state shared while a worksheet is written.
  /// </summary>
  internal sealed class SheetWriteState
  {
    public readonly int Columns;
    public readonly IList<CellRange> MergedRanges = new List<CellRange>();
    public readonly bool OverflowRows;
    public readonly System.Collections.Specialized.IOrderedDictionary SharedStrings;
    public readonly IDictionary<StyledCellFormat, int> CellStyles;
    /// <summary>
    /// Keyed by image hash. Each entry holds the bytes, the part type and the size, and the part
    /// type must be set because Dispose reads it through .Value.
    /// </summary>
    public readonly IDictionary<string, Tuple<byte[], PartTypeInfo?, System.Drawing.SizeF>> UniqueImages = new Dictionary<string, Tuple<byte[], PartTypeInfo?, System.Drawing.SizeF>>();
    /// <summary>
    /// Maps each range that shows an image to that image's key in UniqueImages, so one stored image
    /// can be placed at several ranges.
    /// </summary>
    public readonly IDictionary<CellRange, string> ImageRanges = new Dictionary<CellRange, string>();
    public readonly IDictionary<CellRange, string> ImageHyperlinks = new Dictionary<CellRange, string>();
    public readonly IDictionary<CellRange, string> Hyperlinks = new Dictionary<CellRange, string>();
    public readonly Row RowElement = new Row();
    public readonly Cell CellElement = new Cell();
    public readonly CellValue CellValue = new CellValue();
    private readonly StringBuilder referenceBuilder = new StringBuilder();

    internal SheetWriteState(int columns, bool overflowRows, System.Collections.Specialized.IOrderedDictionary sharedStrings, IDictionary<StyledCellFormat, int> cellStyles)
    {
      Columns = columns;
      OverflowRows = overflowRows;
      SharedStrings = sharedStrings;
      CellStyles = cellStyles;
    }

    /// <summary>
    /// Column is zero-based and row is one-based, so column 2, row 5 gives C5. The shared builder
    /// is cleared on every call.
    /// </summary>
    internal string GetCellReference(int column, int row)
    {
      referenceBuilder.Clear();
      AppendColumnName(column, referenceBuilder);
      referenceBuilder.Append(row);
      return referenceBuilder.ToString();
    }

    /// <summary>
    /// Works as bijective base 26: the quotient minus one recurses for the leading letters, and the
    /// remainder picks the last letter. 25 gives Z; 26 gives AA (quotient 1 recurses on 0 for A,
    /// remainder 0 gives A); 701 gives ZZ; 702 gives AAA.
    /// </summary>
    private static void AppendColumnName(int column, StringBuilder builder)
    {
      int quotient = column / 26;
      if (quotient > 0)
      {
        AppendColumnName(quotient - 1, builder);
        builder.Append((char)((column % 26) + 65));

      }
      else
      {
        builder.Append((char)((column % 26) + 65));
      }
    }
  }

  /// <summary>
  /// A plain settings bag that only the WorksheetWriter constructor reads, so later changes do not
  /// reach that writer.
  /// </summary>
  internal class SheetSettings
  {
    private IDictionary<StyledCellFormat, int> cellStyles;
    private System.Collections.Specialized.IOrderedDictionary sharedStrings;
    private WorksheetPart worksheetPart;
    private string tooManyRowsMessage;
    private IList<float> columns;
    private float charsPerInch;
    private bool autoRowsHeight;
    private bool rightToLeft;
    private int frozenColumns;
    private int frozenRows;
    private int sheetId;
    private int rows;

    public IDictionary<StyledCellFormat, int> CellStyles
    {
      get { return cellStyles; }
      set { cellStyles = value; }
    }

    public System.Collections.Specialized.IOrderedDictionary SharedStrings
    {
      get { return sharedStrings; }
      set { sharedStrings = value; }
    }

    public WorksheetPart WorksheetPart
    {
      get { return worksheetPart; }
      set { worksheetPart = value; }
    }

    public string TooManyRowsMessage
    {
      get { return tooManyRowsMessage; }
      set { tooManyRowsMessage = value; }
    }

    public IList<float> Columns
    {
      get { return columns; }
      set { columns = value; }
    }

    public float CharsPerInch
    {
      get { return charsPerInch; }
      set { charsPerInch = value; }
    }

    public bool AutoRowsHeight
    {
      get { return autoRowsHeight; }
      set { autoRowsHeight = value; }
    }

    public bool RightToLeft
    {
      get { return rightToLeft; }
      set { rightToLeft = value; }
    }

    public int FrozenColumns
    {
      get { return frozenColumns; }
      set { frozenColumns = value; }
    }

    public int FrozenRows
    {
      get { return frozenRows; }
      set { frozenRows = value; }
    }

    public int SheetId
    {
      get { return sheetId; }
      set { sheetId = value; }
    }

    public int Rows
    {
      get { return rows; }
      set { rows = value; }
    }
  }

  internal class WorksheetWriter : IWorksheetWriter, IDisposable
  {
    /// <summary>
    /// The sheet size limits of the xlsx format.
    /// </summary>
    private const int MaxColumnsCount = 16384;
    private const int MaxRowsCount = 1048576;

    private readonly WorksheetPart worksheetPart;
    private readonly OpenXmlWriter writer;
    private readonly int sheetId;
    private readonly SheetWriteState state;
    private readonly int columnsCount;
    private readonly string tooManyRowsMessage;
    private readonly bool autoRowsHeight;

    /// <summary>
    /// Zero-based index of the next row; AddRow and the overflow message row in Dispose both
    /// advance it.
    /// </summary>
    private int rowIndex;

    public WorksheetWriter(SheetSettings parameters)
    {
      worksheetPart = parameters.WorksheetPart;
      sheetId = parameters.SheetId;
      columnsCount = Math.Min(MaxColumnsCount, parameters.Columns.Count);
      tooManyRowsMessage = parameters.TooManyRowsMessage;
      autoRowsHeight = parameters.AutoRowsHeight;

      // Overflow is decided once, from the declared row count, before any row is written.
      state = new SheetWriteState(columnsCount, parameters.Rows > MaxRowsCount, parameters.SharedStrings, parameters.CellStyles);

      // The elements follow the order SpreadsheetML requires inside a worksheet. The dimension
      // runs from A1 to the last column and the clamped row count, so 3 columns and 10 rows give
      // A1:C10; with no columns it is A1.
      writer = OpenXmlWriter.Create(worksheetPart);
      // Write the worksheet element.
      writer.WriteStartElement(new Worksheet());
      // Write the SheetDimension element.
      writer.WriteElement(new SheetDimension
      {
        Reference = columnsCount == 0 ? "A1" : "A1:" + state.GetCellReference(columnsCount - 1, Math.Min(MaxRowsCount, parameters.Rows))
      });
      // Only the sheet with id 1 is marked as the selected tab.
      writeSheetViews(parameters.RightToLeft, sheetId == 1, parameters.FrozenRows, parameters.FrozenColumns);

      writer.WriteElement(new SheetFormatProperties { DefaultRowHeight = 12.75 });

      // Write the Cols or the InnerTree of the Cols
      if (columnsCount > 0)
      {
        // Widths become character units rounded to a pixel: 1000 at 13 chars per inch gives 1000 ×
        // 13 / 1440 = 9.0278, then × 96 = 866.67, rounded to 867, then / 96 = 9.03125.
        double[] widths = new double[columnsCount];
        uint[] counts = new uint[columnsCount];
        for (int i = 0; i < columnsCount; ++i)
        {
          // Round to the nearest pixel at 96 DPI
          widths[i] = Math.Round(parameters.Columns[i] * parameters.CharsPerInch / 1440f * 96f) / 96;
          counts[i] = 1;
        }
        // Runs of equal widths fold right to left into the run's first column. Widths 5,5,5,8 give
        // counts 3,0,0,1, so two Column elements are written, covering 1–3 and 4–4.
        for (int i = columnsCount - 1; i > 0; --i)
        {
          if (widths[i] == widths[i - 1])
          {
            counts[i - 1] += counts[i];
            counts[i] = 0;
          }
        }
        writer.WriteStartElement(new Columns());
        // One Column object is reused, and each WriteElement call serializes its current values.
        Column column = new Column();
        for (int i = 0; i < columnsCount; ++i)
        {
          if (counts[i] != 0)
          {
            column.Min = (uint)(i + 1);
            // Min and Max are one-based: index 0 with count 3 gives Min 1 and Max 3.
            column.Max = (uint)i + counts[i];
            column.Width = widths[i];
            column.CustomWidth = true;
            writer.WriteElement(column);
          }
        }
        writer.WriteEndElement();
      }

      // Write the sheetData part and then the rows
      writer.WriteStartElement(new SheetData());
    }

    /// <summary>
    /// Each row gets the next index and goes straight into the open sheetData, so rows must be
    /// added top to bottom. With automatic row heights, the requested length is replaced by 0.
    /// </summary>
    public IRowWriter AddRow(float length, bool header)
    {
      return new RowWriter(writer, autoRowsHeight ? 0 : length, rowIndex++, state);
    }

    public bool OverflowRows
    {
      // Becomes true at index 1048575, or at 1048574 when the declared rows exceed the limit,
      // which leaves one row for the too-many-rows message that Dispose writes.
      get { return rowIndex >= (MaxRowsCount - 1) - (state.OverflowRows ? 1 : 0); }
    }

    public void Dispose()
    {
      // Too many rows message
      if (state.OverflowRows)
      {
        // The message is a single cell spanning all clamped columns, in a row of length 0.
        using (RowWriter row = new RowWriter(writer, 0, rowIndex++, state))
        {
          ICellWriter cell = row.AddCell(0, 1, columnsCount);
          cell?.SetStyle(new StyledCellFormat(
            new CellFormat2(
              CellFont.Default,
              System.Drawing.Color.Transparent,
              "@",
              CellBorders.Empty),
            new CellLayout(HAlign.General, VAlign.Top, false, false, 0)));
          cell?.SetValue(tooManyRowsMessage, tooManyRowsMessage);
        }
      }
      // Close the SheetData element.
      writer.WriteEndElement();
      // Write the mergedCells
      if (state.MergedRanges.Count > 0)
      {
        writer.WriteStartElement(new MergeCells { Count = (uint)state.MergedRanges.Count });
        var mergeCell = new MergeCell();
        foreach (CellRange range in state.MergedRanges)
        {
          // Row indices are zero-based, so the start row adds 1, and the end row is RowIndex +
          // RowSpan. Row 0, column 0, 2 rows by 3 columns gives A1:C2.
          mergeCell.Reference = state.GetCellReference(range.ColIndex, range.RowIndex + 1) + ":" + state.GetCellReference(range.ColIndex + range.ColSpan - 1, range.RowIndex + range.RowSpan);
          writer.WriteElement(mergeCell);
        }
        writer.WriteEndElement();
      }

      // Write hyperlinks
      if (state.Hyperlinks.Count > 0)
      {
        writer.WriteStartElement(new Hyperlinks());
        // The counter only advances for links that parse, which keeps the ids consecutive. Each
        // link goes on the top-left cell of its range as an external relationship of the worksheet
        // part.
        var cnt = 1;
        var hyperlink = new Hyperlink();
        foreach (var hl in state.Hyperlinks)
        {
          var uri = createUri(hl.Value);
          if (uri != null)
          {
            hyperlink.Reference = (state.GetCellReference(hl.Key.ColIndex, hl.Key.RowIndex + 1));
            var id = "rHyperlink" + (cnt++);
            worksheetPart.AddHyperlinkRelationship(uri, true, id);
            hyperlink.Id = id;
            writer.WriteElement(hyperlink);
          }
        }

        writer.WriteEndElement();
      }

      // Write images
      if (state.UniqueImages.Count > 0)
      {
        // Each unique image is stored once, with relationship id image{sheetId}_{n}; for example,
        // image2_3 is the third image of sheet 2. imageMap translates the hash key to that id.
        string drawingPartId = "rDrawing" + sheetId;
        DrawingsPart drawingsPart = worksheetPart.AddNewPart<DrawingsPart>(drawingPartId);
        var imageMap = new Dictionary<string, string>(state.UniqueImages.Count);
        int num = 1;
        foreach (KeyValuePair<string, Tuple<byte[], PartTypeInfo?, System.Drawing.SizeF>> pair in state.UniqueImages)
        {
          string relationshipId = string.Format("image{0}_{1}", sheetId, num++);
          // Item2 must hold a part type here, since .Value is read without a check.
          var imagePart = drawingsPart.AddImagePart(pair.Value.Item2.Value, relationshipId);
          using (Stream w = new MemoryStream(pair.Value.Item1))
            imagePart.FeedData(w);
          imageMap.Add(pair.Key, relationshipId);
        }
        var worksheetDrawing = new WorksheetDrawing();
        createTwoAnchorImages(drawingsPart, worksheetDrawing, imageMap);
        worksheetDrawing.Save(drawingsPart);
        writer.WriteElement(new DocumentFormat.OpenXml.Spreadsheet.Drawing { Id = drawingPartId });
      }

      writer.WriteEndElement();

      // Close the document.
      writer.Dispose();
    }

    /// <summary>
    /// Builds one picture with a two-cell anchor for each image range. The picture name and the
    /// blip embed both use the image's relationship id in the drawing part.
    /// </summary>
    private void createTwoAnchorImages(DrawingsPart drawingsPart, WorksheetDrawing worksheetDrawing, Dictionary<string, string> imageMap)
    {
      int id = 1;

      // create two anchor for each image   
      foreach (KeyValuePair<CellRange, string> keyValuePair in state.ImageRanges)
      {
        // Drawing ids start at 1 and rise with each picture. The image hyperlink id reads the
        // already incremented counter, which keeps it unique within the drawing.
        NonVisualDrawingProperties imageProperties = new NonVisualDrawingProperties() { Id = (uint)id++, Name = imageMap[keyValuePair.Value] };
        string imageHyperlink;
        if (state.ImageHyperlinks.TryGetValue(keyValuePair.Key, out imageHyperlink))
        {
          Uri hyperlinkUri = createUri(imageHyperlink);
          if (hyperlinkUri != null)
          {
            var hyperlink = new HyperlinkOnClick();
            imageProperties.HyperlinkOnClick = hyperlink;
            string id2 = "rImageHyperlink" + id;
            // Image hyperlinks belong to the drawings part, whereas cell hyperlinks belong to the
            // worksheet part.
            drawingsPart.AddHyperlinkRelationship(hyperlinkUri, true, id2);
            hyperlink.Id = id2;
          }
        }
        PictureLocks pictureLocks1 = new PictureLocks();
        pictureLocks1.NoChangeAspect = true;

        NonVisualPictureDrawingProperties nonVisualPictureDrawingProperties1 = new NonVisualPictureDrawingProperties();
        nonVisualPictureDrawingProperties1.PictureLocks = pictureLocks1;

        NonVisualPictureProperties nonVisualPictureProperties1 = new NonVisualPictureProperties();
        nonVisualPictureProperties1.NonVisualDrawingProperties = imageProperties;
        nonVisualPictureProperties1.NonVisualPictureDrawingProperties = nonVisualPictureDrawingProperties1;

        BlipFill blipFill1 = new BlipFill();

        Blip blip1 = new Blip();
        blip1.Embed = imageMap[keyValuePair.Value];

        blipFill1.Blip = blip1;
        Stretch stretch1 = new Stretch() { FillRectangle = new FillRectangle() };

        blipFill1.AppendChild(stretch1);


        Transform2D transform2D1 = new Transform2D();
        Offset offset1 = new Offset();
        offset1.X = 0L;
        offset1.Y = 0L;
        Extents extents1 = new Extents();
        var imageSize = state.UniqueImages[keyValuePair.Value].Item3;
        // Sizes are scaled by 635, so 1440 size units become 914400 EMU, which is one inch.
        extents1.Cx = (long)(imageSize.Width * 635f);
        extents1.Cy = (long)(imageSize.Height * 635f);

        transform2D1.Offset = offset1;
        transform2D1.Extents = extents1;

        ShapeProperties shapeProperties1 = new ShapeProperties() { BlackWhiteMode = BlackWhiteModeValues.Auto, Transform2D = transform2D1 };
        PresetGeometry presetGeometry1 = new PresetGeometry() { Preset = ShapeTypeValues.Rectangle, AdjustValueList = new AdjustValueList() };

        shapeProperties1.AppendChild(presetGeometry1);

        Picture picture1 = new Picture() { NonVisualPictureProperties = nonVisualPictureProperties1, BlipFill = blipFill1, ShapeProperties = shapeProperties1 };


        var range = keyValuePair.Key;
        var twoCellAnchor = new TwoCellAnchor();
        // Markers are zero-based with zero offsets, so the picture runs from the range's top-left
        // cell to the start of the first cell past it. Row 2, column 1, with 3 rows and 2 columns,
        // ends at column 3, row 5.
        twoCellAnchor.FromMarker = new FromMarker() { ColumnId = new ColumnId(range.ColIndex.ToString(CultureInfo.InvariantCulture)), ColumnOffset = new ColumnOffset("0"), RowId = new RowId(range.RowIndex.ToString(CultureInfo.InvariantCulture)), RowOffset = new RowOffset("0") };
        twoCellAnchor.ToMarker = new ToMarker() { ColumnId = new ColumnId((range.ColIndex + range.ColSpan).ToString(CultureInfo.InvariantCulture)), ColumnOffset = new ColumnOffset("0"), RowId = new RowId((range.RowIndex + range.RowSpan).ToString(CultureInfo.InvariantCulture)), RowOffset = new RowOffset("0") };
        twoCellAnchor.Append(picture1, new ClientData());
        worksheetDrawing.AppendChild(twoCellAnchor);
      }
    }

    private static Uri createUri(string hyperlink)
    {
      // Backslashes are turned into forward slashes so that Windows-style paths can form a URI.
      // Escaping lets spaces and other characters parse, while existing percent-escapes are kept.
      hyperlink = Regex.Replace(Uri.EscapeUriString(hyperlink.Replace('\\', '/')), "%25([0-9A-Fa-f]{2})", "%$1");
      // A literal %20 is first escaped to %2520, and the regex turns it back into %20. If the
      // result cannot be parsed, null is returned and callers skip the link.
      Uri uri;
      return (Uri.TryCreate(hyperlink, UriKind.RelativeOrAbsolute, out uri))
        ? uri
        : null;
    }

    private void writeSheetViews(bool rightToLeft, bool tabSelected, int frozenRows = 0, int frozenColumns = 0)
    {
      writer.WriteStartElement(new SheetViews());
      SheetView sheetView = new SheetView { WorkbookViewId = 0U };
      if (tabSelected)
        sheetView.TabSelected = tabSelected;
      if (rightToLeft)
        sheetView.RightToLeft = true;
      // The pane's top-left cell is the first unfrozen cell: 2 frozen rows and 1 frozen column
      // give B3. The frozen column count becomes the horizontal split and the frozen row count the
      // vertical split.
      if (frozenRows > 0 || frozenColumns > 0)
      {
        sheetView.Pane = new Pane()
        {
          TopLeftCell = state.GetCellReference(frozenColumns, frozenRows + 1),
          State = PaneStateValues.Frozen,
          HorizontalSplit = frozenColumns,
          VerticalSplit = frozenRows
        };
      }
      writer.WriteElement(sheetView);
      writer.WriteEndElement();
    }

    internal SheetWriteState WriteState
    {
      get { return state; }
    }
  }
}
