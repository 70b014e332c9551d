/*
 * Draws a cell's text in hyperlink style: underlined, in the color named by the spec's Title or
 * else blue, after reserving border space and drawing the background. The text is the spec's
 * Tooltip, or the cell's raw text when Tooltip is empty, and an empty result draws nothing. Layout
 * then takes one of four paths. Wrap, distributed or justified alignment produce a wrapped
 * element. Text that fits produces a plain element. Text that does not fit gets a scaled-down
 * element under shrink-to-fit, or otherwise an element positioned by alignment and indent and
 * clipped to the cell.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel.ViewModel
{
  class TextCellRenderer : CellRenderer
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
    public TextCellRenderer(ColumnSpec a, PrintSheetPage b, PageSettings c) : base(b, c)
    {
      this.spec = a;
    }
    /// <summary>
    /// Content is rebuilt from an empty container on each layout pass.
    /// </summary>
    protected override void OnUpdateLayout()
    {
      DrawingContainer root = new DrawingContainer();
      this.BuildHyperlink(this, root);
      this.Content = root;
    }
    void BuildHyperlink(CellRenderer a, DrawingContainer b)
    {
      string text = this.spec.Tooltip;
      // Width is reduced by Y before border space and content insets are taken off.
      DoubleRect cellBounds = new DoubleRect(((CellRenderBase)this).Bounds, ((CellRenderBase)this).LocalBounds, ((ViewModelItem)this).Width - Y, ((ViewModelItem)this).Height);
      cellBounds = this.ReserveBorderSpace(b, cellBounds, this);
      cellBounds = base.GetContentBounds(cellBounds);
      this.DrawWorksheetBackground(b);
      if (string.IsNullOrEmpty(text))
      {
        text = a.rawText;
        if (string.IsNullOrEmpty(text))
        {
          return;
        }
      }
      // Children receives the displayed value only when it is a string, else null; the elements
      // below pass a.Children, the same object when called from OnUpdateLayout, as their original
      // text.
      Children = ((CellRenderBase)this).Visible2 as string;
      CellFormat3 format = this.GetFormat(a).Clone();
      format.Font.Underline = UnderlineType.Single;
      string color = this.spec.Title;
      if (string.IsNullOrEmpty(color))
      {
        color = "blue";
      }
      // Title is parsed as a color string, and an empty Title means "blue".
      format.Font.Color = StyleWriter.ParseColorInfo(color);
      DoubleSize charSize = this.CreateLayout(format.Font);
      double charWidth = charSize.Width;
      int indent = 0;
      double rotation = 0.0;
      if (format.Alignment != null)
      {
        indent = format.Alignment.IndentLevel;
        rotation = format.Alignment.TextRotation;
      }
      HorizontalAlignment horizontal = base.ResolveHorizontalAlignment(a, format.FormatCode, text);
      VerticalAlignment vertical = base.ResolveVerticalAlignment(a);
      DoubleRect textBounds = this.AdjustForAlignment(cellBounds, charSize, horizontal, vertical, rotation, indent, a.Parent.HasValue);
      bool multiline = false;
      // Fill never wraps and maps distributed or justified vertical alignment to Bottom; otherwise
      // wrap text or any distributed or justified alignment makes the text multiline.
      if (horizontal == HorizontalAlignment.Fill)
      {
        if (vertical == VerticalAlignment.Distributed || vertical == VerticalAlignment.Justify)
        {
          vertical = VerticalAlignment.Bottom;
        }
      }
      else
      {
        multiline = (format.Alignment != null ? format.Alignment.WrapText : false) || horizontal == HorizontalAlignment.Distributed || horizontal == HorizontalAlignment.Justify || vertical == VerticalAlignment.Distributed || vertical == VerticalAlignment.Justify;
      }
      DoubleSize measured;
      // Multiline text keeps its line breaks and goes unmeasured into a wrapped element that takes
      // the alignment's shrink-to-fit and rotation.
      if (multiline)
      {
        TextElement wrapped = new TextElement();
        wrapped.Text = text;
        wrapped.Format = CellRenderBase.CreateCellInfo(format.Font);
        wrapped.FontSize = format.Font.Size;
        wrapped.Foreground = base.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
        wrapped.OriginalText = a.Children;
        wrapped.HorizontalAlign = horizontal;
        wrapped.VerticalAlign = vertical;
        wrapped.TextBounds = textBounds;
        wrapped.ClipBounds = new System.Nullable<DoubleRect>(cellBounds);
        wrapped.IsWrapped = true;
        if (format.Alignment != null)
        {
          wrapped.ShrinkToFit = format.Alignment.ShrinkToFit;
          wrapped.Rotation = format.Alignment.TextRotation;
        }
        b.Elements.Add(wrapped);
        return;
      }
      // The single-line paths drop line breaks before measuring, so text made only of line breaks
      // draws nothing.
      text = text.Replace("\n", "");
      if (string.IsNullOrEmpty(text))
      {
        return;
      }
      measured = TextMeasurer.Instance.CreateTypedValue(text, format.Font, null, false, 0.0);
      bool vertFont = false;
      // A font name starting with "@" counts as a vertical font, whose extent is estimated as
      // character height times character count.
      if (format.Font.Name.StartsWith("@", StringComparison.Ordinal))
      {
        vertFont = true;
      }
      // Text fits when the space along its reading direction exceeds its measured extent: width
      // for angles from 0 to under 90 and between 90 and 180, height for exactly 90 or 180. For
      // rotation 255, height must exceed 1.1 character heights per character. For example, a
      // normal font at rotation 0 with 80-wide bounds and a measured width of 60 takes this path.
      if (rotation == 255.0 && textBounds.Height > measured.Height * 1.1 * text.Length || (!vertFont && rotation >= 0.0 && rotation < 90.0) && textBounds.Width > measured.Width || (!vertFont && rotation == 90.0) && textBounds.Height > measured.Width || (!vertFont && rotation > 90.0 && rotation < 180.0) && textBounds.Width > measured.Width || (!vertFont && rotation == 180.0) && textBounds.Height > measured.Width || (vertFont && rotation >= 0.0 && rotation < 90.0) && textBounds.Width > measured.Height * text.Length || (vertFont && rotation == 90.0) && textBounds.Height > measured.Height * text.Length || (vertFont && rotation > 90.0 && rotation < 180.0) && textBounds.Width > measured.Height * text.Length || (vertFont && rotation == 180.0) && textBounds.Height > measured.Height * text.Length)
      {
        TextElement fitting = new TextElement();
        fitting.Text = text;
        fitting.Format = CellRenderBase.CreateCellInfo(format.Font);
        fitting.FontSize = format.Font.Size;
        fitting.Foreground = base.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
        fitting.OriginalText = a.Children;
        fitting.HorizontalAlign = horizontal;
        fitting.VerticalAlign = vertical;
        fitting.TextBounds = textBounds;
        fitting.ClipBounds = new System.Nullable<DoubleRect>(cellBounds);
        fitting.Rotation = rotation;
        b.Elements.Add(fitting);
        return;
      }
      else if (format.Alignment != null && format.Alignment.ShrinkToFit && horizontal != HorizontalAlignment.Fill)
      {
        TextElement shrunk = new TextElement();
        shrunk.Text = text;
        shrunk.Format = CellRenderBase.CreateCellInfo(format.Font);
        double scale = 1.0;
        // Rotation 255 allows 1.5 character heights per character; height 30, character height 10
        // and 4 characters give a scale of 30 / 60 = 0.5.
        if (format.Alignment.TextRotation == 255.0)
        {
          if (textBounds.Height == 0.0)
          {
            shrunk.Text = string.Empty;
          }
          else
          {
            scale = textBounds.Height / (measured.Height * 1.5 * text.Length);
          }
        }
        else if (format.Alignment.TextRotation == 90.0 || format.Alignment.TextRotation == 180.0)
        {
          // A zero width empties the text instead of scaling it; otherwise the scale for 90 and
          // 180 is height over the measured extent.
          if (textBounds.Width == 0.0)
          {
            shrunk.Text = string.Empty;
          }
          else
          {
            if (vertFont)
            {
              scale = textBounds.Height / (measured.Height * text.Length);
            }
            else
            {
              scale = textBounds.Height / measured.Width;
            }
          }
        }
        else
        {
          if (textBounds.Width == 0.0)
          {
            shrunk.Text = string.Empty;
          }
          else
          {
            if (vertFont)
            {
              scale = textBounds.Width / (measured.Height * text.Length);
            }
            else
            {
              // 60-wide bounds and a measured width of 80 give a scale of 0.75, so an 11-point
              // font is drawn at 8.25.
              scale = textBounds.Width / measured.Width;
            }
          }
        }
        shrunk.FontSize = format.Font.Size * scale;
        shrunk.Foreground = base.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
        shrunk.OriginalText = a.Children;
        shrunk.HorizontalAlign = horizontal;
        shrunk.VerticalAlign = vertical;
        shrunk.TextBounds = textBounds;
        shrunk.ClipBounds = new System.Nullable<DoubleRect>(cellBounds);
        shrunk.Rotation = format.Alignment.TextRotation;
        b.Elements.Add(shrunk);
        return;
      }
      // Overflowing text gets a rectangle as wide as its measured width. It is placed by alignment
      // inside textBounds when that has width, or measured from the cell edges with a
      // quarter-character pad and indent when textBounds has no width.
      var left = textBounds.Left;
      var right = left + measured.Width;
      if (textBounds.Width > 0.0)
      {
        if (horizontal == HorizontalAlignment.Right)
        {
          right = textBounds.Right;
          left = right - measured.Width;
        }
        else if (horizontal == HorizontalAlignment.Center || horizontal == HorizontalAlignment.CenterContinuous)
        {
          // Bounds from 10 to 90 and a measured width of 100 give left 0 and right 100, so the
          // text overhangs both sides equally.
          left = (textBounds.Left + textBounds.Right) / 2.0 - measured.Width / 2.0;
          right = left + measured.Width;
        }
      }
      else
      {
        if (horizontal == HorizontalAlignment.Right)
        {
          // Right-aligned text ends a quarter character plus DigitWidth per indent level inside
          // the cell's right edge; right 100, character width 8, DigitWidth 7 and indent 2 give
          // 100 - 2 - 14 = 84.
          right = cellBounds.Right - charWidth / 4.0 - DigitWidth * indent;
          left = right - measured.Width;
        }
        else if (horizontal == HorizontalAlignment.Center || horizontal == HorizontalAlignment.CenterContinuous)
        {
          left = (cellBounds.Left + cellBounds.Right) / 2.0 - measured.Width / 2.0;
          right = left + measured.Width;
        }
        else
        {
          // Left and General alignment start a quarter character plus the indent inside the cell's
          // left edge.
          left = cellBounds.Left + charWidth / 4.0 + DigitWidth * indent;
          right = left + measured.Width;
        }
        // The rebuilt rectangle spans the cell's full content height.
        textBounds = new DoubleRect(left, cellBounds.Top, right - left, cellBounds.Height);
      }
      // The clip stays the cell's content bounds, so text wider than the cell is cut at its edges.
      var clipLeft = cellBounds.Left;
      var clipRight = cellBounds.Right;
      var clipTop = cellBounds.Top;
      var clipBottom = cellBounds.Bottom;
      TextElement element = new TextElement();
      element.Text = text;
      element.Format = CellRenderBase.CreateCellInfo(format.Font);
      element.FontSize = format.Font.Size;
      element.Foreground = base.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
      element.OriginalText = a.Children;
      element.HorizontalAlign = horizontal;
      element.VerticalAlign = vertical;
      element.TextBounds = textBounds;
      element.ClipBounds = new System.Nullable<DoubleRect>(new DoubleRect(clipLeft, clipTop, clipRight - clipLeft, clipBottom - clipTop));
      element.Rotation = rotation;
      b.Elements.Add(element);
    }
  }
}
