/*
 * Draws a cell with a drop-down arrow. The cell's value is rendered as rich text, or as plain text
 * in the area left of a 10-unit arrow strip, and a small downward triangle is centered in that
 * strip. For plain values, the displayed text is looked up in the ColumnSpec's item list, matching
 * by value or by index depending on the editor value type stored in the spec. A value with no
 * match shows its own ToString text. AdjustForAlignment is overridden so that base-class text
 * layout also leaves the arrow strip free.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
  class DropdownCellRenderer : CellRenderer
  {
    ColumnSpec spec;
    public ColumnSpec HitTestEnabled
    {
      get
      {
        return this.spec;
      }
      set
      {
        this.spec = value;
      }
    }
    /// <summary>
    /// MinValue holds the editor value type as a number; null means Text.
    /// </summary>
    EditorValueType GetValueType()
    {
      if (!this.spec.MinValue.HasValue)
      {
        return EditorValueType.Text;
      }
      return (EditorValueType)this.spec.MinValue.Value;
    }
    /// <summary>
    /// Width reserved at the right edge for the arrow; it is taken off both the text clip and the
    /// aligned text rectangle.
    /// </summary>
    readonly double dropdownWidth = 10.0;
    /// <summary>
    /// SyncCells is called on the spec before it is stored; a null spec throws here.
    /// </summary>
    public DropdownCellRenderer(ColumnSpec a, PrintSheetPage b, PageSettings c) : base(b, c)
    {
      a.SyncCells();
      this.spec = a;
    }
    /// <summary>
    /// Never returns null: a missing Cells list becomes an empty list.
    /// </summary>
    IReadOnlyList<ConditionalSpec> GetItems()
    {
      if (this.spec.Cells != null)
      {
        return this.spec.Cells;
      }
      IReadOnlyList<ConditionalSpec> items = new List<ConditionalSpec>();
      return items;
    }
    protected override void OnUpdateLayout()
    {
      DrawingContainer root = new DrawingContainer();
      // Rich text values are drawn by CreateRichTextCell, after border space has been reserved
      // into root.
      if (((CellRenderBase)this).Visible2 is List<RichTextRun>)
      {
        DoubleRect cellBounds = new DoubleRect(((CellRenderBase)this).Bounds, ((CellRenderBase)this).LocalBounds, ((ViewModelItem)this).Width - Y, ((ViewModelItem)this).Height);
        cellBounds = this.ReserveBorderSpace(root, cellBounds, this);
        cellBounds = base.GetContentBounds(cellBounds);
        root.Elements.Add(this.CreateRichTextCell(this));
      }
      else
      {
        string text = this.GetDisplayText();
        CellFormat3 format = X;
        if (format == null)
        {
          format = Workbook.Book.GetDefinedStyle(0);
        }
        TextMeasurer.Instance.CreateTypedValue(text, format.Font, null, false, 0.0);
        DoubleSize charSize = this.CreateLayout(format.Font);
        HorizontalAlignment horizontal = HorizontalAlignment.General;
        VerticalAlignment vertical = VerticalAlignment.Bottom;
        if (format.Alignment != null)
        {
          horizontal = format.Alignment.HorizontalAlign;
          vertical = format.Alignment.VerticalAlign;
        }
        if (horizontal == HorizontalAlignment.General)
        {
          horizontal = HorizontalAlignment.Left;
        }
        DoubleRect clip = ((ViewModelItem)this).LocalBounds;
        clip = this.ReserveBorderSpace(root, clip, this);
        clip = base.GetContentBounds(clip);
        this.DrawWorksheetBackground(root);
        // Takes the arrow strip off the right of the clip before the text rectangle is derived
        // from it.
        clip.InflateEdges(0.0, 0.0, -this.dropdownWidth, 0.0);
        DoubleRect textBounds = clip;
        // Text sits a quarter character width inside the clip on every side; an 8-unit character
        // width gives 2.
        textBounds.Inflate(-charSize.Width / 4.0);
        TextElement element = new TextElement();
        element.TextBounds = textBounds;
        element.Text = text;
        element.Format = CellRenderBase.CreateCellInfo(format.Font);
        element.FontSize = format.Font.Size;
        element.Foreground = base.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
        element.HorizontalAlign = horizontal;
        element.VerticalAlign = vertical;
        element.ClipBounds = new System.Nullable<DoubleRect>(clip);
        root.Elements.Add(element);
      }
      // The 5 by 5 arrow box is centered horizontally in the arrow strip and vertically in the
      // cell height. The three points run top-left, bottom-middle, top-right, tracing a downward
      // triangle.
      DoubleSize arrowSize = new DoubleSize(5.0, 5.0);
      DoubleRect arrowBounds = new DoubleRect(((CellRenderBase)this).Bounds + ((ViewModelItem)this).Width - Y - this.dropdownWidth / 2.0 - arrowSize.Width / 2.0, (((ViewModelItem)this).Height - arrowSize.Height) / 2.0, arrowSize.Width, arrowSize.Height);
      DoublePoint[] points = new DoublePoint[3];
      points[0].X = arrowBounds.Left;
      points[0].Y = arrowBounds.Top;
      points[1].X = (arrowBounds.Left + arrowBounds.Right) / 2.0;
      points[1].Y = arrowBounds.Bottom;
      points[2].X = arrowBounds.Right;
      points[2].Y = arrowBounds.Top;
      ShapeGroupScaler arrow = new ShapeGroupScaler(points, Color2.Black);
      root.Elements.Add(arrow);
      this.Content = root;
    }
    /// <summary>
    /// For the Value and Text types, the cell value is compared with each item's double and text
    /// value, and the first match returns that item's Text. For the Index type, a double cell value
    /// selects an item by position. An unmatched value or out-of-range index falls back to the
    /// value's own text, and a null value gives null.
    /// </summary>
    string GetDisplayText()
    {
      if (this.GetValueType() == EditorValueType.Value || this.GetValueType() == EditorValueType.Text)
      {
        foreach (ConditionalSpec item in this.GetItems())
        {
          if (item != null && ((CellRenderBase)this).Visible2 != null)
          {
            if (!object.Equals(item.Rule?.Value?.DoubleValue, ((CellRenderBase)this).Visible2))
            {
              if (!object.Equals(item.Rule?.Value?.TextValue, ((CellRenderBase)this).Visible2))
              {
                continue;
              }
            }
            return item?.Rule?.Text;
          }
        }
      }
      else if (this.GetValueType() == EditorValueType.Index && ((CellRenderBase)this).Visible2 is double)
      {
        // Convert.ToInt32 rounds to the nearest integer with halves going to the even one, so both
        // 1.5 and 2.5 select index 2.
        int index = Convert.ToInt32(((CellRenderBase)this).Visible2);
        if (this.GetItems() != null && index >= 0 && this.GetItems().Count > index)
        {
          ConditionalSpec item = this.GetItems()[index];
          if (item != null)
          {
            return item.Rule?.Text;
          }
          else if (this.spec.Cells[index] != null)
          {
            return this.spec.Cells[index].ToString();
          }
        }
      }
      if (((CellRenderBase)this).Visible2 != null)
      {
        return ((CellRenderBase)this).Visible2.ToString();
      }
      return null;
    }
    /// <summary>
    /// Trims the arrow strip from whatever rectangle the base alignment produces.
    /// </summary>
    protected override DoubleRect AdjustForAlignment(DoubleRect a, DoubleSize b, HorizontalAlignment c, VerticalAlignment d, double e, int f, bool g)
    {
      DoubleRect result = base.AdjustForAlignment(a, b, c, d, e, f, g);
      result.InflateEdges(0.0, 0.0, -this.dropdownWidth, 0.0);
      return result;
    }
  }
}
