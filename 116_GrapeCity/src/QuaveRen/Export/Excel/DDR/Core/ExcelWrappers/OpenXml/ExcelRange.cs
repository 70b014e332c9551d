/*
 * Represents a rectangular block of worksheet cells and gathers its formatting before writing it
 * out. Value, merge, image, line and hyperlink calls act on the worksheet at once. Font,
 * alignment, fill, number format, wrap, indent, rotation and direction calls store their results
 * in a lazily created style object, and border calls store theirs in a per-edge border table.
 * ApplyStyles then walks every cell of the block and picks the border set that matches the cell's
 * place on the edge before attaching a workbook style, so it must run after those setters for
 * their effect to reach the cells. Row and column numbers are stored as given and reduced by one
 * whenever a cell is fetched from the worksheet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
  internal class ExcelRange : IExcelRange
  {
    private readonly IExcelWorksheet _worksheet;
    private readonly int _startRowNumber;
    private readonly int _rowCount;
    private readonly int _startColumnNumber;
    private readonly int _columnCount;
    /// <summary>
    /// Only Merge on this instance sets this flag; once set, AddHyperlink places one link instead
    /// of one per cell.
    /// </summary>
    private bool _merged;
    /// <summary>
    /// Holds the per-edge border sets and is created by the first SetBorders call that has any
    /// border. While it is null, ApplyStyles never sets CellBorders on the style.
    /// </summary>
    private RangeBorders _rangeBorders;
    /// <summary>
    /// Stays null until a setter goes through StyleInfo.
    /// </summary>
    private CellStyleInfo _styleInfo;
    /// <summary>
    /// The caller's enum values are kept here so the HorizontalAlignment and VerticalAlignment
    /// getters can resolve them without reading the OpenXml style; vertical starts at Bottom.
    /// </summary>
    private CellHorizontalAlign _horAlign;
    private CellVerticalAlign _vertAlign = CellVerticalAlign.Bottom;
    private string _numberFormat;
    /// <summary>
    /// Stays Undefined until SetDirection resolves a direction string.
    /// </summary>
    private ReadingOrder _readingOrder = ReadingOrder.Undefined;

    public ExcelRange(
      int startRowNumber,
      int rowCount,
      int startColumnNumber,
      int columnCount,
      IExcelWorksheet worksheet)
    {
      this._startRowNumber = startRowNumber;
      this._rowCount = rowCount;
      this._startColumnNumber = startColumnNumber;
      this._columnCount = columnCount;
      this._worksheet = worksheet;
    }

        public object Value { get; private set; }

    /// <summary>
    /// Creates the top-left cell if it is absent and hands it, together with the worksheet, to a
    /// delayed context.
    /// </summary>
    public IDelayedContext GetDelayedContext()
    {
      return new DelayedContext(
        _worksheet.GetOrCreateCell(_startRowNumber - 1, _startColumnNumber - 1),
        _worksheet);
    }

    /// <summary>
    /// Writes only the top-left cell, passes it the workbook's shared string table, and caches the
    /// value so Text can format it without reading the cell back.
    /// </summary>
    public void SetValue(object value)
    {
      var cell = _worksheet.GetOrCreateCell(_startRowNumber - 1, _startColumnNumber - 1);
      cell.Value = value;
      cell.ShareString(_worksheet.Workbook.SharedStrings);
      this.Value = value;
    }

    public int StartRowNumber => this._startRowNumber;

    public int RowCount => this._rowCount;

    /// <summary>
    /// The last row is inclusive: a start of 2 with 3 rows gives 2 + 3 - 1 = 4.
    /// </summary>
    private int EndRowNumber => this._startRowNumber + this._rowCount - 1;

    public int StartColumnNumber => this._startColumnNumber;

    private int EndColumnNumber => this._startColumnNumber + this._columnCount - 1;

    public int ColumnCount => this._columnCount;

    /// <summary>
    /// Merge uses this count to skip single-cell ranges.
    /// </summary>
    private int Count => this._rowCount * this._columnCount;

    private bool IsEmpty()
    {
      // A start row of -1 or a zero dimension marks a range that covers no cells.
      return this._startRowNumber == -1 || this._rowCount == 0 || this._columnCount == 0;
    }

    /// <summary>
    /// The style is created on first access, so any setter that goes through this property gives
    /// ApplyStyles work to do.
    /// </summary>
    private CellStyleInfo StyleInfo => this._styleInfo ?? (this._styleInfo = new CellStyleInfo());

    public void Merge()
    {
      // A single cell, a repeat call or an empty range has nothing to merge. The flag is set
      // before the worksheet call, so any later call returns here.
      if (this.Count <= 1 || this._merged || this.IsEmpty())
        return;
      this._merged = true;
      this._worksheet.Merge(new CellRange(this.StartRowNumber, this.StartColumnNumber, this.EndRowNumber, this.EndColumnNumber));
    }

    /// <summary>
    /// The workbook returns the font to store and creates it when needed.
    /// </summary>
    public void SetFont(GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering.ExcelFontInfo fontInfo)
    {
      this.StyleInfo.Font = this._worksheet.Workbook.GetOrCreateFont(fontInfo);
    }

    public void SetVerticalAlignment(CellVerticalAlign align)
    {
      this.StyleInfo.VerticalAlignment = align.ToOpenXml();
      this._vertAlign = align;
    }

    public void SetHorizontalAlignment(CellHorizontalAlign align)
    {
      this.StyleInfo.HorizontalAlignment = align.ToOpenXml();
      this._horAlign = align;
    }

    /// <summary>
    /// Returns 0 when no style has been set.
    /// </summary>
    public double FontSize => this._styleInfo?.Font.Size ?? 0.0;

    public void SetBorders(IReadOnlyDictionary<BorderIndex, Border> borders)
    {
      // An empty map leaves any earlier borders in place.
      if (borders.Count == 0)
        return;
      this._rangeBorders = this._rangeBorders ?? new RangeBorders(this);
      // Each flag is one combination of edges as produced by BuildRangeInfo; the zero flag, which
      // interior cells carry, gets no borders.
      foreach (BorderFlag borderFlag in this._rangeBorders.BorderFlags)
      {
        if (borderFlag != 0)
        {
          // Keeps only the borders whose side flag is contained in this flag: for a flag with Top
          // and Left, a map of all four sides shrinks to Top and Left.
          Dictionary<BorderIndex, CellBorder> dictionary = ((IEnumerable<KeyValuePair<BorderIndex, Border>>) borders).Where<KeyValuePair<BorderIndex, Border>>((Func<KeyValuePair<BorderIndex, Border>, bool>) (x => borderFlag.HasFlag((Enum) x.Key.ToBorderFlags()))).ToDictionary<KeyValuePair<BorderIndex, Border>, BorderIndex, CellBorder>((Func<KeyValuePair<BorderIndex, Border>, BorderIndex>) (p => p.Key), (Func<KeyValuePair<BorderIndex, Border>, CellBorder>) (p => new CellBorder(p.Value)));
          // A flag that matches no given side keeps whatever border set it already had.
          if (dictionary.Count != 0)
          {
            var borders1 = this._worksheet.Workbook.GetOrCreateBorders(dictionary);
            this._rangeBorders[borderFlag] = borders1;
          }
        }
      }
    }

    public void SetBackgroundColor(Color color)
    {
      // Transparent is ignored without creating the style. A color equal to the current fill is
      // skipped, which avoids another workbook fill lookup.
      if (color == Color.Transparent || this.StyleInfo.Fill.ForegroundColor.Equals((object) color))
        return;
      this.StyleInfo.Fill = this._worksheet.Workbook.GetOrCreateFill(color);
    }

    public object SetImage(byte[] imageData, Color bgColor, bool autoSize = true)
    {
      // The top-left cell's value is cleared to null before the image is placed over the whole
      // block, and the worksheet's result is returned unchanged.
      this.SetBackgroundColor(bgColor);
      this.SetValue((object) null);
      return this._worksheet.AddImage(imageData, this.StartRowNumber, this.StartColumnNumber, this.EndRowNumber, this.EndColumnNumber, autoSize);
    }

    public void SetLine(
      Color color,
      int lineStyle,
      int lineCap,
      float lineWidth,
      bool flip,
      int compoundStyle)
    {
      // Replaces any earlier font settings with a font info that carries only the line color, then
      // adds a shape spanning the block.
      this.SetFont(new GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering.ExcelFontInfo()
      {
        Color = color
      });
      this._worksheet.AddLine(new LineShape(color, lineStyle, lineCap, lineWidth, flip, compoundStyle, this.StartRowNumber, this.StartColumnNumber, this.EndRowNumber, this.EndColumnNumber));
    }

    public void SetOrientation(int angle)
    {
      // Negative angles follow the OpenXml textRotation encoding for downward text, so -45 becomes
      // 45 + 90 = 135; zero and positive angles are stored unchanged.
      this.StyleInfo.TextRotation = angle >= 0 ? angle : angle * -1 + 90;
    }

    public void SetDirection(string direction)
    {
      this._readingOrder = StyleTransformer.ResolveDirection(direction);
      // OpenXml reading order 2 means right-to-left, and every other resolved direction,
      // left-to-right included, writes 0.
      this.StyleInfo.ReadingOrder = this._readingOrder == ReadingOrder.RightToLeft ? 2 : 0;
    }

    public ReadingOrder Direction => this._readingOrder;

    public HAlign HorizontalAlignment => StyleTransformer.ResolveHAlign(this._horAlign);

    public VAlign VerticalAlignment => StyleTransformer.ResolveVAlign(this._vertAlign);

    public void SetIndentLevel(int indentLevel)
    {
      this.StyleInfo.Indent = indentLevel;
    }

    public void SetNumberFormat(string format)
    {
      this.StyleInfo.NumberFormatIndex = this._worksheet.Workbook.GetOrCreateNumberFormat(format);
      this._numberFormat = format;
    }

    public void SetWrapText(bool wrap)
    {
      this.StyleInfo.WrapText = wrap;
    }

    public void AddHyperlink(string address, string textToDisplay)
    {
      // A merged block gets a single link on its top-left cell. Otherwise each cell gets its own,
      // so a 2 by 3 block adds six links.
      if (this._merged)
      {
        this._worksheet.AddHyperLink(new Hyperlink(address, this._startRowNumber, this._startColumnNumber));
      }
      else
      {
        for (int index1 = 0; index1 < this._rowCount; ++index1)
        {
          for (int index2 = 0; index2 < this._columnCount; ++index2)
            this._worksheet.AddHyperLink(new Hyperlink(address, this._startRowNumber + index1, this._startColumnNumber + index2));
        }
      }
    }

    private bool HasNumberFormat()
    {
      // An empty format and "General" both count as no format.
      return !string.IsNullOrEmpty(this._numberFormat) && !this._numberFormat.Equals("General");
    }

    public string Text
    {
      get
      {
        if (this.Value == null)
          return string.Empty;
        if (!this.HasNumberFormat())
          return this.Value.ToString();
        // The stored format becomes a .NET composite format item in the current culture: format
        // "0.00" with 3.14159 gives "3.14" under a culture that uses a period.
        return string.Format((IFormatProvider) CultureInfo.CurrentCulture, "{0:" + this._numberFormat + "}", this.Value);
      }
    }

    /// <summary>
    /// Lazily yields each cell row by row with the block edges it touches. A 2 by 2 block gives
    /// Top|Left, Top|Right, Bottom|Left and Bottom|Right, a single cell gets all four, and interior
    /// cells get none.
    /// </summary>
    public IEnumerable<ExcelRange.CellInfo> BuildRangeInfo()
    {
      for (int rowNumber = this.StartRowNumber; rowNumber <= this.EndRowNumber; ++rowNumber)
      {
        BorderFlag horBorderFlags = 0;
        horBorderFlags = horBorderFlags | (rowNumber == this.StartRowNumber ? BorderFlag.Top : 0);
        horBorderFlags = horBorderFlags | (rowNumber == this.EndRowNumber ? BorderFlag.Bottom : 0);
        for (int columnNumber = this.StartColumnNumber; columnNumber <= this.EndColumnNumber; ++columnNumber)
        {
          BorderFlag borderFlag = 0;
          borderFlag = borderFlag | (columnNumber == this.StartColumnNumber ? BorderFlag.Left : 0);
          borderFlag = borderFlag | (columnNumber == this.EndColumnNumber ? BorderFlag.Right : 0);
          yield return new ExcelRange.CellInfo()
          {
            BorderFlags = horBorderFlags | borderFlag,
            RowNumber = rowNumber,
            ColumnNumber = columnNumber
          };
        }
      }
    }

    public void ApplyStyles()
    {
      // Nothing was recorded, so no cells are created.
      if (this._styleInfo == null && this._rangeBorders == null)
        return;
      ICellStyle cellStyle = (ICellStyle) null;
      foreach (ExcelRange.CellInfo cellInfo in this.BuildRangeInfo())
      {
        // The border set for this cell's combination of edges, or null when the range has no
        // borders.
        ICellBorders cellBorders1 = this._rangeBorders?[cellInfo.BorderFlags];
        // Cells that have neither a style nor borders are never created.
        if (this._styleInfo != null || cellBorders1 != null)
        {
          // Without borders, a style computed for an earlier cell is reused for cells that have no
          // style of their own, while a cell that already has a style gets a lookup that is passed
          // that style.
          IStyledCell cellEx = this._worksheet.GetOrCreateStyledCell(cellInfo.RowNumber - 1, cellInfo.ColumnNumber - 1);
          // With borders, each cell is given its own edge set or an empty one, so a corner's
          // borders do not carry over to the next cell through the shared style object, and the
          // style is looked up per cell. Going through StyleInfo here also creates the style when
          // only borders were set.
          if (this._rangeBorders != null)
          {
            this.StyleInfo.CellBorders = cellBorders1 ?? new CellBorders();
            cellStyle = this._worksheet.Workbook.GetOrCreateCellStyle(this._styleInfo, cellEx.Style);
          }
          else if (cellStyle == null || cellEx.Style != null)
            cellStyle = this._worksheet.Workbook.GetOrCreateCellStyle(this._styleInfo, cellEx.Style);
          cellEx.Style = cellStyle;
        }
      }
    }

    /// <summary>
    /// Holds one cell's position and the block edges it lies on, as produced by BuildRangeInfo.
    /// </summary>
    internal struct CellInfo
    {
      public BorderFlag BorderFlags;
      public int RowNumber;
      public int ColumnNumber;
    }

    /// <summary>
    /// These getters read the raw style field and fall back to defaults, so querying never creates
    /// the style object.
    /// </summary>
    public bool WrapText => this._styleInfo?.WrapText ?? false;

    public string NumberFormat => this._numberFormat;

    public Color BackGroundColor => this._styleInfo?.Fill.ForegroundColor ?? Color.Transparent;

    public Color Color => this._styleInfo?.Font.Color ?? new Color();

    public string FontName => this._styleInfo?.Font.FontStyle ?? "";

    public bool Bold => this._styleInfo?.Font.Bold ?? false;

    public bool SingleUnderline => this._styleInfo?.Font.Underline == DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.Single;

    public bool DoubleUnderline => this._styleInfo?.Font.Underline == DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.Double;

    public bool LineThrough => this._styleInfo?.Font.Strikethrough ?? false;

    public int Orientation => this._styleInfo?.TextRotation ?? 0;

    public ICellBorder GetBorder(BordersIndex index)
    {
      // Without borders, a new default border is returned.
      if (this._rangeBorders == null)
        return (ICellBorder) new CellBorder();
      // Takes the first combination of edges that the border table lists for this side, then
      // returns that combination's border for the side.
      BorderFlag borderFlags = this._rangeBorders[index.ToCommonBorderIndex()].ToArray<BorderFlag>()[0];
      return this._rangeBorders[borderFlags][index.ToCommonBorderIndex()];
    }
  }
}
