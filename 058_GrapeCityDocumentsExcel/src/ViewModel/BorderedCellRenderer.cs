/*
 * Draws a cell as an inset box with a border container clipped to the cell and the worksheet
 * background behind it. The box is filled with a gradient or a solid color, may carry a line of
 * text, and gets a gray outline. The insets, fill color and text all come from the ColumnSpec
 * given to the constructor, and each unset inset defaults to 2.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel.ViewModel
{
  class BorderedCellRenderer : CellRenderer
  {
    /// <summary>
    /// Set in the constructor and read on every layout pass; a null spec throws in OnUpdateLayout.
    /// </summary>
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
    /// Each inset getter falls back to 2.0 when its spec value is null.
    /// </summary>
    double GetHeightInset()
    {
      if (!this.spec.Height.HasValue)
      {
        return 2.0;
      }
      return this.spec.Height.Value;
    }
    double GetTopInset()
    {
      if (!this.spec.Top.HasValue)
      {
        return 2.0;
      }
      return this.spec.Top.Value;
    }
    double GetLeftInset()
    {
      if (!this.spec.Left.HasValue)
      {
        return 2.0;
      }
      return this.spec.Left.Value;
    }
    double GetWidthInset()
    {
      if (!this.spec.Width.HasValue)
      {
        return 2.0;
      }
      return this.spec.Width.Value;
    }
    public BorderedCellRenderer(ColumnSpec a, PrintSheetPage b, PageSettings c) : base(b, c)
    {
      this.spec = a;
    }
    protected override void OnUpdateLayout()
    {
      DoubleRect bounds = ((ViewModelItem)this).LocalBounds;
      DrawingContainer root = new DrawingContainer();
      DrawingContainer border = new DrawingContainer();
      border.Clip = new System.Nullable<DoubleRect>(bounds);
      bounds = this.ReserveBorderSpace(border, bounds, this);
      bounds = base.GetContentBounds(bounds);
      root.Elements.Add(border);
      this.DrawWorksheetBackground(root);
      DrawingContainer content = new DrawingContainer();
      // Moves the content edges in by the four insets in this argument order; with every inset at
      // its default, each edge moves in by 2.
      bounds.InflateEdges(-this.GetHeightInset(), -this.GetLeftInset(), -this.GetTopInset(), -this.GetWidthInset());
      content.Clip = new System.Nullable<DoubleRect>(bounds);
      CellFormat3 format;
      HorizontalAlignment horizontal;
      VerticalAlignment vertical;
      // An empty Caption selects a gradient fill; otherwise Caption is parsed as a color, passed
      // through black-and-white conversion and used as a solid fill.
      if (string.IsNullOrEmpty(this.spec.Caption))
      {
        content.Elements.Add(this.CreateGradient(bounds));
      }
      else
      {
        Color2 background = this.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(StyleWriter.ParseColorInfo(this.spec.Caption)));
        content.Elements.Add(new BackgroundFill(bounds, background, null));
      }
      // Without a cell format, the workbook's first defined style supplies font and alignment, and
      // General horizontal alignment is drawn as Left.
      if ((format = base.X) == null)
      {
        format = Workbook.Book.GetDefinedStyle(0);
      }
      horizontal = HorizontalAlignment.General;
      vertical = VerticalAlignment.Bottom;
      if (format.Alignment != null)
      {
        horizontal = format.Alignment.HorizontalAlign;
        vertical = format.Alignment.VerticalAlign;
      }
      if (horizontal == HorizontalAlignment.General)
      {
        horizontal = HorizontalAlignment.Left;
      }
      // Tooltip is the text drawn inside the box; nothing is drawn when it is empty.
      if (!string.IsNullOrEmpty(this.spec.Tooltip))
      {
        TextElement label = new TextElement();
        label.Text = this.spec.Tooltip;
        label.TextBounds = bounds;
        label.Format = CellRenderBase.CreateCellInfo(format.Font);
        label.FontSize = format.Font.Size;
        label.Foreground = this.ApplyBlackAndWhite(Workbook.Book.GetFontInfo(format.Font.Color));
        label.HorizontalAlign = horizontal;
        label.VerticalAlign = vertical;
        content.Elements.Add(label);
      }
      // The outline is added last, so it is drawn over the fill and the text.
      content.Elements.Add(new StrokeShape(bounds, Color2.FromArgb(255, 171, 171, 171), 1.0));
      root.Elements.Add(content);
      this.Content = root;
    }
  }
}
