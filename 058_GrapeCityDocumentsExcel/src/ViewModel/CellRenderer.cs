/*
 * Builds the vector drawing for one printed worksheet cell: fills, data bars, icon-set icons,
 * sparklines, in-cell buttons, dropdown glyphs, watermark, background image and the text of the
 * value. OnUpdateLayout drives it. InvalidateLayout gathers the decorations unless the page is
 * black-and-white or draft, then the watermark and background image are added, and CreateValueCell
 * picks a text builder by the runtime type of base.Visible2. ReserveBorderSpace writes base.Y and
 * base.Bounds, and DrawDropdownButton advances base.Width, which CreateValueCell subtracts from
 * the text rectangle, so call order matters. Icon glyphs are point geometry converted to EMU path
 * commands inside FreeformScaler shapes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;
using Image = GrapeCity.Documents.Drawing.Image;

namespace GrapeCity.Documents.Excel.ViewModel
{
  internal class CellRenderer : CellRenderBase
  {
    /// <summary>
    /// Cache for DefaultOffset. An X of 0 means it has not been computed yet, so a measured value
    /// of 0 is recomputed on every read.
    /// </summary>
    private DoublePoint cachedSize;
    protected const double DrawingScale = 0.95;
    /// <summary>
    /// Side of the square drawn for the filter checkbox in DrawDropdownButton. The 11.55 advance
    /// made after it is this size plus 3.
    /// </summary>
    private const double CheckBoxSize = 8.549999999999999;
    /// <summary>
    /// Vertex count of the cross polygons built by CreateCrossPaths and CreateCircleCrossPaths,
    /// which write the 12 out directly.
    /// </summary>
    private const int CrossPointCount = 12;
    private const int TrianglePointCount = 3;
    /// <summary>
    /// Matches the 3.75-unit square that DrawDropdownButton gives the expand triangle, where the
    /// literal is written out.
    /// </summary>
    private const double TriangleWidth = 3.75;
    private const double TriangleHeight = 3.75;
    private const double BorderOffset = 1.0;
    /// <summary>
    /// Same value that every ArcTo command below uses as SwingAngle. In OOXML's 60000ths of a
    /// degree this is 90 degrees, so four consecutive arcs close an ellipse.
    /// </summary>
    private const int QuarterArcAngle = 5400000;
    private static readonly ILogger Logger = LogHelper.GetLogger<CellRenderer>();
    private static readonly DoubleSize UnitSize = new DoubleSize(1.0, 1.0);
    /// <summary>
    /// Sheet coordinates. SetText uses them to address the workbook range, and ReserveBorderSpace
    /// uses them to test whether the cell is selected.
    /// </summary>
    public int ColumnIndex;
    public int RowIndex;
    /// <summary>
    /// The span and count fields start at 1 in the constructor. IsGroup reads the spans and
    /// OnUpdateLayout checks the counts.
    /// </summary>
    public int RowSpan;
    public int ColumnSpan;
    public int PageRowIndex;
    public int PageColumnIndex;
    public int RowCount;
    public int ColumnCount;
    /// <summary>
    /// When set, InvalidateLayout draws the bar through DrawDataBar. BuildDataBarOnly draws it
    /// without the padding insets.
    /// </summary>
    public DataBarRule DataBar;
    /// <summary>
    /// When set, InvalidateLayout and BuildSparklineOnly route it through DrawSparkline.
    /// </summary>
    public SparklineStyle Sparkline;
    private bool visible2;
    /// <summary>
    /// Plain text last passed to SetText. CreateRichTextCell measures and aligns this string rather
    /// than joining the runs, so it should match the text of the runs.
    /// </summary>
    public string rawText;
    /// <summary>
    /// Options whose flags choose which glyphs DrawDropdownButton draws. Null means there is no
    /// dropdown area.
    /// </summary>
    public ImageExportOptions DropdownButton;
    private bool boundsFlag;
    /// <summary>
    /// Lazily computes a square offset equal to a quarter of the workbook's MeasureValue for the
    /// current metrics, rounded up when Metrics is 0. For example, a measure of 7 gives 1.75, or 2
    /// when Metrics is 0. The result is cached in cachedSize.
    /// </summary>
    private DoublePoint DefaultOffset { get { if (cachedSize.X == 0.0) { double single = Workbook.Book.MeasureValue(base.Size.Metrics) / 4.0; if (base.Size.Metrics == 0) { single = Math.Ceiling(single); } cachedSize.X = single; cachedSize.Y = single; } return cachedSize; } }

    /// <summary>
    /// Hides the base member of the same name, which holds the cell value object. Code here reaches
    /// that value through base. or a CellRenderBase cast, and reads this bool in DrawIconSet and
    /// OnUpdateLayout.
    /// </summary>
    public bool Visible2 { get { return visible2; } set { visible2 = value; } }
    /// <summary>
    /// Separate from base.Bounds, which this class uses as the first coordinate of cell rectangles
    /// and which LayoutSideButtons advances.
    /// </summary>
    public bool Bounds { get { return boundsFlag; } set { boundsFlag = value; } }

    /// <summary>
    /// True for merged areas. For example, RowSpan 1 with ColumnSpan 3 gives true. Unrelated to
    /// base.IsGroup, which the constructor sets to the page.
    /// </summary>
    public bool IsGroup
    {
      get { return RowSpan > 1 || ColumnSpan > 1; }
    }

    /// <summary>
    /// Starts as a single one-by-one cell. The page goes into base.IsGroup, where
    /// CreateRichTextShape later reaches the workbook's default style. The settings go into
    /// base.PageOptions, whose BlackAndWhite, Draft and PrintErrors values steer drawing.
    /// </summary>
    public CellRenderer(PrintSheetPage page, PageSettings pageSettings)
    {
      RowSpan = 1;
      ColumnSpan = 1;
      RowCount = 1;
      ColumnCount = 1;
      base.IsGroup = page;
      base.PageOptions = pageSettings;
    }

    /// <summary>
    /// Writes the string into the workbook cell and then reads the stored value back. As a result
    /// base.Visible2 holds what the cell keeps after assignment, not str itself. The raw string is
    /// kept for rich-text measuring, and base.InvalidateLayout, the base-class method rather than
    /// this class's builder, marks the layout stale.
    /// </summary>
    public void SetText(string str)
    {
      Workbook.Range[RowIndex, ColumnIndex].Value = str;
      base.Visible2 = Workbook.Range[RowIndex, ColumnIndex].Value;
      rawText = str;
      base.InvalidateLayout();
    }

    /// <summary>
    /// Collects the optional decorations into one container. Returns null when none were added, so
    /// OnUpdateLayout can skip it.
    /// </summary>
    public DrawingElement InvalidateLayout()
    {
      DrawingContainer container = new DrawingContainer();
      // base.Y is read here before ReserveBorderSpace below assigns it, so the width uses whatever
      // value an earlier call left.
      DoubleRect rect = new DoubleRect(base.Bounds, base.LocalBounds, ((ViewModelItem)this).Width - base.Y, ((ViewModelItem)this).Height);
      // Buttons are laid out first because they narrow the rectangle that every later decoration
      // receives.
      DoubleRect borderRect = ReserveBorderSpace(container, rect, this);
      // Padding insets are applied after button layout, so buttons use the unpadded cell edge.
      DoubleRect contentRect = GetContentBounds(borderRect);
      // Only gradient fills are drawn here. DrawFill can also render pattern fills, but this path
      // never passes one.
      if (base.X != null && base.X.Fill is GradientFillStyle)
      {
        DrawFill(container, contentRect, base.X.Fill);
      }
      if (DataBar != null)
      {
        DrawDataBar(container, contentRect, this);
      }
      // Icon sets are skipped for rotated text. The flag is true when there is no style, no
      // alignment, or a rotation of exactly 0.
      bool yes = base.X == null || (base.X != null && (base.X.Alignment == null || base.X.Alignment.TextRotation == 0.0));
      if (base.Parent.HasValue && yes)
      {
        DrawIconSet(container, contentRect, this);
      }
      if (Sparkline != null)
      {
        DrawCellSparkline(container, contentRect, this);
      }
      if (DropdownButton != null)
      {
        DrawDropdownButton(container, this);
      }
      // Returning null rather than an empty container lets the caller add nothing.
      if (container.Elements.Count == 0)
      {
        return null;
      }
      return container;
    }

    /// <summary>
    /// Returns the rectangle unchanged when there are no cell buttons. Otherwise it lays out the
    /// left and right button groups separately, each from the same starting rectangle, and returns
    /// their intersection, which is the area left between the groups. DoubleRect is a struct (it is
    /// used as DoubleRect?), so each call edits its own copy.
    /// </summary>
    public DoubleRect ReserveBorderSpace(DrawingContainer Recti, DoubleRect PicWidth, CellRenderer saveCellDrawEx)
    {
      if (saveCellDrawEx.Padding == null || saveCellDrawEx.Padding.CellButtons == null)
      {
        return PicWidth;
      }
      bool selected = false;
      // Selection ranges are half-open: a range with Row 3 and RowCount 2 covers rows 3 and 4
      // only. The first hit ends the scan.
      foreach (CellRange4 range in saveCellDrawEx.Workbook.Core.Selection.Cells)
      {
        if (RowIndex >= range.Row && RowIndex < range.Row + range.RowCount && ColumnIndex >= range.Column && ColumnIndex < range.Column + range.ColumnCount)
        {
          selected = true;
          break;
        }
      }
      List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> list = saveCellDrawEx.Padding.CellButtons;
      DoubleRect leftRect = LayoutSideButtons(Recti, PicWidth, saveCellDrawEx, true, list, selected);
      // Right-side buttons are laid out from the right edge inward, so the list is reversed to
      // place the last button outermost. It is then reversed back because it is the same list
      // stored in Padding.CellButtons.
      list.Reverse();
      DoubleRect rightRect = LayoutSideButtons(Recti, PicWidth, saveCellDrawEx, false, list, selected);
      list.Reverse();
      // With Width 100, a left result 60 wide and a right result 70 wide, the sum 130 exceeds 100,
      // so base.Y becomes 100 - 60 + 100 - 70 = 70. Otherwise base.Y is simply Width.
      if (leftRect.Width + rightRect.Width > ((ViewModelItem)this).Width)
      {
        base.Y = ((ViewModelItem)this).Width - leftRect.Width + ((ViewModelItem)this).Width - rightRect.Width;
      }
      else
      {
        base.Y = ((ViewModelItem)this).Width;
      }
      return rightRect.Intersect(leftRect);
    }

    /// <summary>
    /// Walks the buttons for one side. For each one it measures the button, reserves its width from
    /// the rectangle edge and draws it into Recti. Buttons whose Rotation is 0 belong to the left
    /// pass and all others to the right pass. Returns what remains of the rectangle.
    /// </summary>
    private DoubleRect LayoutSideButtons(DrawingContainer Recti, DoubleRect PicWidth, CellRenderer saveCellDrawEx, bool left, List<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> list, bool selected)
    {
      foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style in list)
      {
        double Field;
        if ((style.Rotation == 0) == left)
        {
          // Caption width, reset for each button. It stays 0 when the button has no FontColor
          // text.
          Field = 0.0;

          double iconWidth;
          // IndentLevel 1 without a data:image NumberFormat gets a zero-size icon. Otherwise the
          // Fill's Horizontal value in points, defaulting to 16, is converted to pixels.
          if (style.IndentLevel == 1 && (String.IsNullOrEmpty(style.NumberFormat) || !style.NumberFormat.StartsWith("data:image", StringComparison.Ordinal)))
          {
            iconWidth = 0.0;
          }
          else if (style.Fill == null || !style.Fill.Horizontal.HasValue)
          {
            iconWidth = FormulaUtil.PointsToPixels(16.0, -1);
          }
          else
          {
            iconWidth = FormulaUtil.PointsToPixels(style.Fill.Horizontal.Value, -1);
          }

          // The height follows the same rule, using Fill.Vertical.
          double iconHeight;
          if (style.IndentLevel == 1 && (String.IsNullOrEmpty(style.NumberFormat) || !style.NumberFormat.StartsWith("data:image", StringComparison.Ordinal)))
          {
            iconHeight = 0.0;
          }
          else if (style.Fill == null || !style.Fill.Vertical.HasValue)
          {
            iconHeight = FormulaUtil.PointsToPixels(16.0, -1);
          }
          else
          {
            iconHeight = FormulaUtil.PointsToPixels(style.Fill.Vertical.Value, -1);
          }

          double buttonWidth;
          if (!String.IsNullOrEmpty(style.FontColor))
          {
            // The caption is measured with the default format and the font of defined style 0, not
            // the cell's own font.
            Field = Workbook.Book.DefaultFormat.CreateTypedValue(style.FontColor, Workbook.Book.GetDefinedStyle(0).Font, null, false, 0.0).Width;
          }
          // An explicit Opacity value fixes the button width. Otherwise the width is built from
          // parts. For example, icon 20, WrapText true and caption 30 give 20 + 2 + 4 + 30 + 2 =
          // 58.
          if (style.Opacity.HasValue)
          {
            buttonWidth = FormulaUtil.PointsToPixels(style.Opacity.Value, -1);
          }
          else
          {
            buttonWidth = iconWidth + 2.0;
            if (style.WrapText.HasValue && style.WrapText.Value == true)
            {
              buttonWidth += 4.0;
            }
            if (!String.IsNullOrEmpty(style.FontColor))
            {
              buttonWidth += Field + 2.0;
            }
          }
          // Once the remaining width reaches 0, the rest of this side's buttons are neither
          // reserved nor drawn.
          if (PicWidth.Width > 0)
          {
            if (style.BorderWeight.HasValue)
            {
              // BorderWeight unset or 0 always shows the button. A value of 1 shows it only when
              // the cell is in the selection, and any other value hides it.
              if (style.BorderWeight.Value != 0 && !(style.BorderWeight.Value == 1 && selected))
              {
                continue;
              }
            }
            double width = buttonWidth;
            // The reserved space is capped at the remaining width. The button rectangle below
            // keeps the uncapped value held in width.
            buttonWidth = buttonWidth > PicWidth.Width ? PicWidth.Width : buttonWidth;
            DoubleRect buttonRect;
            if (left)
            {
              buttonRect = new DoubleRect(PicWidth.Left, PicWidth.Top, width, PicWidth.Height);
              // The extra 1 leaves a gap between neighbouring buttons. base.Bounds moves right by
              // the same amount, so later rectangles start after the left buttons.
              PicWidth.InflateEdges(-buttonWidth - 1, 0, 0, 0);
              base.Bounds = base.Bounds + (buttonWidth + 1);
            }
            else
            {
              // Right-side buttons are anchored at the current right edge minus the capped width.
              buttonRect = new DoubleRect(PicWidth.Right - buttonWidth, PicWidth.Top, width, PicWidth.Height);
              PicWidth.InflateEdges(0, 0, -buttonWidth - 1, 0);
            }
            // Insets the drawn button by 1 horizontally and 2 vertically inside its reserved slot.
            buttonRect.InflateEdges(-1.0, -2.0, -1.0, -2.0);
            DoubleRect captionRect = GetButtonTextBounds(buttonRect, style, Field, iconWidth, iconHeight);
            TextElement caption = CreateButtonLabel(saveCellDrawEx, captionRect, style);
            DrawButton(style, buttonRect, caption, Recti, Field, captionRect, saveCellDrawEx, iconWidth, iconHeight);
          }
        }
      }
      return PicWidth;
    }

    /// <summary>
    /// Paints one button: a background matching its style, then a clipped container holding the
    /// caption and the icon chosen by IndentLevel. selectbarwidth is the width of the icon area.
    /// FontSize 0 places the icon after the caption; otherwise the icon comes first.
    /// </summary>
    private void DrawButton(GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect DashColor, TextElement stringArraya, DrawingContainer Recti, double FillArgbValue, DoubleRect X_, CellRenderer saveCellDrawEx, double iconWidth, double iconHeight)
    {
      double selectbarwidth = iconWidth;
      double temp;
      if (style.WrapText.HasValue && style.WrapText.Value == true)
      {
        temp = 2;
      }
      else
      {
        temp = 1;
      }
      // The icon area is the icon width plus the border, which is 2 with WrapText and 1 otherwise.
      // The int cast leaves these whole numbers unchanged. For example, icon 16 with WrapText
      // gives 18.
      selectbarwidth += (int)temp;
      // FontSize 0 gives the icon whatever remains after the caption. For example, width 50,
      // caption 20 and border 2 give 28. Negative results are raised to 0.
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        selectbarwidth = DashColor.Width - FillArgbValue - (int)temp;
        if (selectbarwidth < 0)
        {
          selectbarwidth = 0;
        }
      }
      // With no caption, the icon area takes the full width minus the border.
      if (FillArgbValue == 0)
      {
        selectbarwidth = DashColor.Width - (int)temp;
      }
      // WrapText buttons always get a 0.5-wide outline. When IsBold is unset or true, the fill is
      // CreateGradient unless FontName, parsed as a colour, is set. When IsBold is false, the fill
      // is the FontName colour or Color2.cg.
      if (style.WrapText.HasValue && style.WrapText.Value == true)
      {
        if (!style.IsBold.HasValue || !style.IsBold.Value == false)
        {
          if (style.FontName == null)
          {
            Recti.Elements.Add(CreateGradient(DashColor));
          }
          else
          {
            Recti.Elements.Add(new BackgroundFill(DashColor, Workbook.Book.GetFontInfo(ExcelColor.FromString(style.FontName)), null));
          }
        }
        else
        {
          if (style.FontName != null)
          {
            Recti.Elements.Add(new BackgroundFill(DashColor, Workbook.Book.GetFontInfo(ExcelColor.FromString(style.FontName)), null));
          }
          else
          {
            Recti.Elements.Add(new BackgroundFill(DashColor, Color2.cg, null));
          }
        }
        Recti.Elements.Add(new StrokeShape(DashColor, Color2.d(0xFF, 0x6E, 0x6E, 0x6E), 0.5));
      }
      else if (style.FontName != null)
      {
        // Without WrapText, a FontName colour gives a flat fill with an outline, and no FontName
        // gives a plain Color2.ey fill with no outline.
        Recti.Elements.Add(new BackgroundFill(DashColor, Workbook.Book.GetFontInfo(ExcelColor.FromString(style.FontName)), null));
        Recti.Elements.Add(new StrokeShape(DashColor, Color2.d(0xFF, 0x6E, 0x6E, 0x6E), 0.5));
      }
      else
      {
        Recti.Elements.Add(new BackgroundFill(DashColor, Color2.ey, null));
      }
      DrawingContainer temp4 = new DrawingContainer();
      // Clipping to the button keeps the caption and icon inside it, even when the uncapped width
      // exceeds the reserved slot.
      temp4.Clip = new DoubleRect?(DashColor);
      if (stringArraya != null)
      {
        temp4.Elements.Add(stringArraya);
      }
      // A zero-width icon area skips the icon and leaves only the caption.
      if (selectbarwidth != 0)
      {
        DoubleRect iconFrame;
        // The icon frame starts after the caption when FontSize is 0, or one unit in from the left
        // edge otherwise. Its height loses the border.
        if (style.FontSize.HasValue && style.FontSize == 0)
        {
          iconFrame = new DoubleRect(DashColor.X + FillArgbValue + 1, DashColor.Y, selectbarwidth, DashColor.Height - (int)temp);
        }
        else
        {
          iconFrame = new DoubleRect(DashColor.X + 1, DashColor.Y, selectbarwidth, DashColor.Height - (int)temp);
        }
        if (style.IndentLevel.HasValue)
        {
          // IndentLevel is read as a ButtonIcon. Values outside these cases draw no icon.
          switch ((ButtonIcon)style.IndentLevel.Value)
          {
            case ButtonIcon.cancel:
              DrawCancelIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.clear:
              DrawClearIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.custom:
              DrawCustomImage(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.Dropdown:
              DrawDropdownIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.ellipsis:
              DrawEllipsisText(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, saveCellDrawEx, iconWidth, iconHeight);
              break;
            case ButtonIcon.left:
              DrawLeftArrow(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.right:
              DrawRightArrow(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.minus:
              DrawMinusIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.plus:
              DrawPlusIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.Ok:
              DrawOkIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.redo:
              DrawRedoIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.undo:
              DrawUndoIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.search:
              DrawSearchIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.separator:
              DrawSeparatorText(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, saveCellDrawEx, iconWidth, iconHeight);
              break;
            case ButtonIcon.spinLeft:
              DrawSpinLeftIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.spinRight:
              DrawSpinRightIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.collapse:
              DrawCollapseIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
            case ButtonIcon.expand:
              DrawExpandIcon(DashColor, selectbarwidth, style, iconFrame, temp4, FillArgbValue, iconWidth, iconHeight);
              break;
          }
        }
      }
      // The clipped content is added after the background, so it lies above it in the container.
      Recti.Elements.Add(temp4);
    }

    /// <summary>
    /// Two-stop linear gradient from Color2.ey at position 0 to a second fixed colour at position
    /// 1, with an angle of 90.
    /// </summary>
    internal GradientFillElement CreateGradient(DoubleRect rect)
    {
      List<LayoutOffset> list = new List<LayoutOffset>();
      LayoutOffset item = new LayoutOffset(Color2.ey, 0.0);
      LayoutOffset item2 = new LayoutOffset(Color2.d(0xFF, 0xD4, 0xDD, 0xEC), 1.0);
      list.Add(item);
      list.Add(item2);
      return new GradientFillElement(rect, list, GradientFillType.Linear) { Angle = 90.0 };
    }

    /// <summary>
    /// Draws a horizontal and a vertical stroke that cross at the middle of the horizontal one,
    /// then a rectangle outline one unit inside the button with FillTransparency 1. The anchor x is
    /// half the available width minus stepX. With Left 0, availableWidth 40 and iconWidth 18, stepX
    /// is 4 and x is 16, so the horizontal stroke runs from 14.8 to 24.4.
    /// </summary>
    private void DrawCollapseIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d);
      // When the icon is wider than five sixths of the available width, the anchor is taken from a
      // margin of one twelfth instead of from the centre. The height test at eleven twelfths does
      // the same vertically.
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 2d);
      }
      // FontSize 0 puts the caption first, so the glyph moves right by the caption width.
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      // Lifts the glyph one unit.
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x - (float)(stepX * 0.3), y), new PointF(x + (float)(stepX * 2.1), y), new PointF(x + (float)(stepX * 0.9), y - (float)(stepY * 1.2)), new PointF(x + (float)(stepX * 0.9), y + (float)(stepY * 1.2)) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateCrossLinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 0.75;
      // IsBold explicitly false switches both stroke and fill to DarkGray. Unset or true keeps the
      // Color2.d colour.
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
      // The outline reuses the stroke colour, so it turns DarkGray together with the glyph.
      ItemShape temp = new ItemShape(1.0, 0.5, (Color2)item.Line.Color.RGB, Color2.ey);
      temp.FillTransparency = 1.0;
      temp.X = X_.X + 1;
      temp.Y = X_.Y + 1;
      temp.Width = X_.Width - 2;
      temp.Height = X_.Height - 2;
      Recti.Elements.Add(temp.BuildShape());
    }

    /// <summary>
    /// Same placement and outline as DrawCollapseIcon, but only the horizontal stroke is drawn,
    /// from x minus 0.3 stepX to x plus 2.1 stepX.
    /// </summary>
    private void DrawExpandIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 2d);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x - (float)(stepX * 0.3), y), new PointF(x + (float)(stepX * 2.1), y) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreatePolylinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 0.75;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
      ItemShape temp = new ItemShape(1.0, 0.5, (Color2)item.Line.Color.RGB, Color2.ey);
      temp.FillTransparency = 1.0;
      temp.X = X_.X + 1;
      temp.Y = X_.Y + 1;
      temp.Width = X_.Width - 2;
      temp.Height = X_.Height - 2;
      Recti.Elements.Add(temp.BuildShape());
    }

    /// <summary>
    /// Draws a filled ellipse with an X-shaped polygon inside it, with no fallback placement and no
    /// one-unit lift. stepX is eleven twelfths of the icon width times two thirds, so an 18-wide
    /// icon gives 11. x is half the available width minus stepX / 2, which centres the ellipse.
    /// </summary>
    private void DrawCancelIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2.0 - iconWidth / 12.0 * 11.0 / 2.0 / 3.0 * 2.0);
      float y = (float)(X_.Top + X_.Height / 2.0);
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      double stepX = iconWidth / 12d * 11d / 3d * 2d;
      double stepY = iconHeight / 12d * 11d / 3d * 2d;
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateCircleCrossPaths(x, y, stepX, stepY);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      // Miter joins keep the corners of the cross sharp.
      item.Line.JoinStyle = LineJoinStyle.Miter;
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Draws only the 12-point X polygon from CreateCrossPaths. It is sized like DrawCancelIcon but
    /// also uses the overflow fallbacks and the one-unit lift.
    /// </summary>
    private void DrawClearIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 6d * 5d / 2d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 36d * 8d);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 2d);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 12d * 11d / 3d * 2d;
      double stepY = iconHeight / 12d * 11d / 3d * 2d;
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateCrossPaths(x, y, stepX, stepY);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Places a decoded image at the left of the icon frame, vertically centred, or top-aligned
    /// when it is taller than the frame. Nothing is drawn unless NumberFormat starts with
    /// data:image.
    /// </summary>
    private void DrawCustomImage(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      double x = X_.Left + 1;
      double y = X_.Top + X_.Height / 2.0 - iconHeight / 2.0;
      if (iconHeight > X_.Height)
      {
        y = X_.Top;
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += FillArgbValue;
      }
      if (style.NumberFormat != null && style.NumberFormat.StartsWith("data:image", StringComparison.Ordinal))
      {
        // The base64 payload is the second comma-separated part, as in a data URI. Invalid base64
        // makes Convert.FromBase64String throw.
        byte[] buffer = Convert.FromBase64String(style.NumberFormat.Split(new char[] { ',' })[1]);
        ImageShape temp = new ImageShape(new DoubleRect(x, y, iconWidth, iconHeight));
        temp.ImageData = buffer;
        Recti.Elements.Add(temp);
      }
    }

    /// <summary>
    /// Filled downward triangle, 2 stepX wide and 2 stepY tall, with its apex under the middle.
    /// With iconWidth and iconHeight 18, stepX is 4 and stepY is 3.2, so the triangle is 8 by 6.4.
    /// </summary>
    private void DrawDropdownIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d - iconHeight / 3d / 3d * 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 9d * 2.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d / 5d * 4d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x + (float)stepX * 2f, y), new PointF(x + (float)stepX, y + (float)stepY * 2f) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateTrianglePaths(x, y, stepX, stepY, points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Draws the three-dot text in the frame through CreateButtonText, sized from two thirds of the
    /// icon dimensions.
    /// </summary>
    private void DrawEllipsisText(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, CellRenderer saveCellDrawEx, double iconWidth, double iconHeight)
    {
      double textWidth = iconWidth / 3d * 2d;
      double textHeight = iconHeight / 3d * 2d;
      TextElement temp = CreateButtonText(saveCellDrawEx, frame, "...", style, textWidth, textHeight);
      Recti.Elements.Add(temp);
    }

    /// <summary>
    /// Open chevron whose tip is at x minus stepX. The fill is hidden, so only the stroke shows.
    /// The anchor sits one ninth of the icon width right of centre.
    /// </summary>
    private void DrawLeftArrow(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2.0 + iconWidth / 6.0 / 3.0 * 2.0);
      float y = (float)(X_.Top + X_.Height / 2.0 - iconHeight / 3.0 / 3.0 * 2.0);
      if (iconWidth > availableWidth / 6.0 * 5.0)
      {
        x = (float)(X_.Left + availableWidth / 12.0 + iconWidth / 9.0 * 5.5);
      }
      if (iconHeight > X_.Height / 12.0 * 11.0)
      {
        y = (float)(X_.Top + X_.Height / 24.0 + iconHeight / 9.0 * 2.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x - (float)stepX, y + (float)stepY), new PointF(x, y + (float)stepY * 2f) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreatePolylinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Visible = false;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Mirror of DrawLeftArrow: the anchor is one ninth of the icon width left of centre and the
    /// tip is at x plus stepX.
    /// </summary>
    private void DrawRightArrow(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2.0 - iconWidth / 6.0 / 3.0 * 2.0);
      float y = (float)(X_.Top + X_.Height / 2.0 - iconHeight / 3.0 / 3.0 * 2.0);
      if (iconWidth > availableWidth / 6.0 * 5.0)
      {
        x = (float)(X_.Left + availableWidth / 12.0 + iconWidth / 9.0 * 3.5);
      }
      if (iconHeight > X_.Height / 12.0 * 11.0)
      {
        y = (float)(X_.Top + X_.Height / 24.0 + iconHeight / 9.0 * 2.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x + (float)stepX, y + (float)stepY), new PointF(x, y + (float)stepY * 2f) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreatePolylinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Visible = false;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Single horizontal stroke 2 stepX long. With an 18-wide icon stepX is 4, so the stroke is 8
    /// long.
    /// </summary>
    private void DrawMinusIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 2d);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x + (float)stepX * 2f, y) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreatePolylinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Two crossing strokes, 2 stepX and 2 stepY long, meeting at x plus stepX. The vertical one
    /// runs from y minus stepY to y plus stepY.
    /// </summary>
    private void DrawPlusIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 2d);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x + (float)stepX * 2f, y), new PointF(x + (float)stepX, y - (float)stepY), new PointF(x + (float)stepX, y + (float)stepY) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateCrossLinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Check mark: it goes stepX right and stepY down to the low point, then up to x plus 2 stepX
    /// at y minus stepY. Stroke only.
    /// </summary>
    private void DrawOkIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 2d);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x + (float)stepX, y + (float)stepY), new PointF(x + (float)stepX * 2f, y - (float)stepY) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreatePolylinePaths(points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Visible = false;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Curved arrow built by CreateArrowArcPaths with startAngle 1, which gives arcs starting at 90
    /// and 180 degrees. The anchor sits two ninths of the icon height below centre.
    /// </summary>
    private void DrawRedoIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2.0);
      float y = (float)(X_.Top + X_.Height / 2.0 + iconHeight / 3.0 / 3.0 * 2.0);
      if (iconWidth > availableWidth / 6.0 * 5.0)
      {
        x = (float)(X_.Left + availableWidth / 12.0 + iconWidth / 2.0);
      }
      if (iconHeight > X_.Height / 12.0 * 11.0)
      {
        y = (float)(X_.Top + X_.Height / 24.0 + iconHeight / 9.0 * 6.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[4];
      // points[1] is the arrow tip, stepX right of points[0]. points[2] and points[3] sit half a
      // stepX back from the tip, half a stepY above and below it.
      points[0] = new PointF(x, y - (float)stepY * 2f);
      points[1] = new PointF(x + (float)stepX, y - (float)stepY * 2f);
      points[2] = new PointF(x + (float)stepX / 2f, points[1].Y - (float)stepY / 2f);
      points[3] = new PointF(x + (float)stepX / 2f, points[1].Y + (float)stepY / 2f);
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateArrowArcPaths(points, stepX, stepY, x, y, 1);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Visible = false;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Mirror of DrawRedoIcon. startAngle 3 gives start angles of 270 and 0 (360 mod 360), and the
    /// shaft runs left from (x, y) to the tip at x minus stepX.
    /// </summary>
    private void DrawUndoIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2.0);
      float y = (float)(X_.Top + X_.Height / 2.0 - iconHeight / 3.0 / 3.0 * 2.0);
      if (iconWidth > availableWidth / 6.0 * 5.0)
      {
        x = (float)(X_.Left + availableWidth / 12.0 + iconWidth / 2.0);
      }
      if (iconHeight > X_.Height / 12.0 * 11.0)
      {
        y = (float)(X_.Top + X_.Height / 24.0 + iconHeight / 9.0 * 2.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[4];
      points[0] = new PointF(x, y);
      points[1] = new PointF(x - (float)stepX, y);
      points[2] = new PointF(x - (float)stepX / 2f, points[1].Y - (float)stepY / 2f);
      points[3] = new PointF(x - (float)stepX / 2f, points[1].Y + (float)stepY / 2f);
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateArrowArcPaths(points, stepX, stepY, x, y, 3);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Visible = false;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Magnifier: an ellipse with radii stepX and stepY that starts at (x, y), plus a handle. With
    /// an 18-wide icon, stepX is 3.
    /// </summary>
    private void DrawSearchIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 8d * 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d - iconHeight / 8d / 3d * 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 24d * 6d);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 24d * 10d);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 4d / 3d * 2d;
      double stepY = iconHeight / 4d / 3d * 2d;
      PointF[] points = new PointF[2];
      // The handle starts at 45 degrees on the ellipse. The centre is stepX right of x, and the
      // handle start adds stepX/√2 in x and stepY/√2 in y. The handle then extends another stepX
      // and stepY.
      points[0] = new PointF(x + (float)stepX + (float)stepX / (float)Math.Sqrt(2.0), y + (float)stepY / (float)Math.Sqrt(2.0));
      points[1] = new PointF(points[0].X + (float)stepX, points[0].Y + (float)stepY);
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateSearchPaths(points, x, y, stepX, stepY);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Visible = false;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Draws the separator text one unit below the frame top, sized like the ellipsis text.
    /// </summary>
    private void DrawSeparatorText(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, CellRenderer saveCellDrawEx, double iconWidth, double iconHeight)
    {
      double textWidth = iconWidth / 3d * 2d;
      double textHeight = iconHeight / 3d * 2d;
      DoubleRect rect = new DoubleRect(frame.X, frame.Y + 1, frame.Width, frame.Height);
      TextElement temp = CreateButtonText(saveCellDrawEx, rect, "]|[", style, textWidth, textHeight);
      Recti.Elements.Add(temp);
    }

    /// <summary>
    /// Filled triangle pointing left: a vertical edge at x, 2 stepY tall, with the apex 2 stepX to
    /// the left at mid-height. The anchor is two ninths of the icon width right of centre.
    /// </summary>
    private void DrawSpinLeftIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d + iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d - iconHeight / 3d / 3d * 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 6.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 9d * 2.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x, y + (float)stepY * 2f), new PointF(x - (float)stepX * 2f, y + (float)stepY) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateTrianglePaths(x, y, stepX, stepY, points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Filled triangle pointing right, the mirror of DrawSpinLeftIcon, anchored two ninths of the
    /// icon width left of centre.
    /// </summary>
    private void DrawSpinRightIcon(DoubleRect X_, double availableWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, DoubleRect frame, DrawingContainer Recti, double FillArgbValue, double iconWidth, double iconHeight)
    {
      float x = (float)(X_.Left + availableWidth / 2d - iconWidth / 3d / 3d * 2d);
      float y = (float)(X_.Top + X_.Height / 2d - iconHeight / 3d / 3d * 2d);
      if (iconWidth > availableWidth / 6d * 5d)
      {
        x = (float)(X_.Left + availableWidth / 12d + iconWidth / 9d * 2.5);
      }
      if (iconHeight > X_.Height / 12d * 11d)
      {
        y = (float)(X_.Top + X_.Height / 24d + iconHeight / 9d * 2.5);
      }
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        x += (float)FillArgbValue;
      }
      y--;
      double stepX = iconWidth / 3d / 3d * 2d;
      double stepY = iconHeight / 3d / 3d * 2d;
      PointF[] points = new PointF[] { new PointF(x, y), new PointF(x, y + (float)stepY * 2f), new PointF(x + (float)stepX * 2f, y + (float)stepY) };
      FreeformScaler item = new FreeformScaler();
      item.Host = frame;
      item.Paths = CreateTrianglePaths(x, y, stepX, stepY, points);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      item.Angle = 1.0;
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Line.Color.RGB = System.Drawing.Color.DarkGray;
      }
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = (System.Drawing.Color)Color2.d(0xFF, 0x6E, 0x6E, 0x6E);
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        item.Fill.Color.RGB = System.Drawing.Color.DarkGray;
      }
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Builds one path. It moves to (PicWidth, PicHeight), traces four quarter arcs with the given
    /// radii that form a full ellipse, then makes a separate move and line for the handle. All
    /// coordinates are converted from points to EMU.
    /// </summary>
    private List<ShapePath> CreateSearchPaths(PointF[] pointf, float PicWidth, float PicHeight, double AdjustedImageWidth, double AdjustedImageHeight)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath task = new ShapePath();
      List<PathCommand> first = task.Commands;
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(PicWidth);
      item.Y = FormulaUtil.PointsToEmu(PicHeight);
      item.Kind = PathCommand2.MoveTo;
      first.Add(item);
      PathArcCommand second = new PathArcCommand();
      second.RadiusX = FormulaUtil.PointsToEmu(AdjustedImageWidth);
      second.RadiusY = FormulaUtil.PointsToEmu(AdjustedImageHeight);
      second.StartAngle = FormulaUtil.DegreesToOoxml(180.0);
      second.SwingAngle = 5400000;
      second.Kind = PathCommand2.ArcTo;
      first.Add(second);
      PathArcCommand item3 = new PathArcCommand();
      item3.RadiusX = FormulaUtil.PointsToEmu(AdjustedImageWidth);
      item3.RadiusY = FormulaUtil.PointsToEmu(AdjustedImageHeight);
      item3.StartAngle = FormulaUtil.DegreesToOoxml(270.0);
      item3.SwingAngle = 5400000;
      item3.Kind = PathCommand2.ArcTo;
      first.Add(item3);
      PathArcCommand item4 = new PathArcCommand();
      item4.RadiusX = FormulaUtil.PointsToEmu(AdjustedImageWidth);
      item4.RadiusY = FormulaUtil.PointsToEmu(AdjustedImageHeight);
      item4.StartAngle = FormulaUtil.DegreesToOoxml(0.0);
      item4.SwingAngle = 5400000;
      item4.Kind = PathCommand2.ArcTo;
      first.Add(item4);
      PathArcCommand item5 = new PathArcCommand();
      item5.RadiusX = FormulaUtil.PointsToEmu(AdjustedImageWidth);
      item5.RadiusY = FormulaUtil.PointsToEmu(AdjustedImageHeight);
      item5.StartAngle = FormulaUtil.DegreesToOoxml(90.0);
      item5.SwingAngle = 5400000;
      item5.Kind = PathCommand2.ArcTo;
      first.Add(item5);
      PathPointCommand item6 = new PathPointCommand();
      item6.X = FormulaUtil.PointsToEmu(pointf[0].X);
      item6.Y = FormulaUtil.PointsToEmu(pointf[0].Y);
      item6.Kind = PathCommand2.MoveTo;
      first.Add(item6);
      PathPointCommand item7 = new PathPointCommand();
      item7.X = FormulaUtil.PointsToEmu(pointf[1].X);
      item7.Y = FormulaUtil.PointsToEmu(pointf[1].Y);
      item7.Kind = PathCommand2.LnTo;
      first.Add(item7);
      list.Add(task);
      return list;
    }

    /// <summary>
    /// Builds an arc shaft and an arrowhead. The two quarter arcs start at 90 × startAngle and 90 ×
    /// (startAngle + 1) degrees modulo 360, so startAngle 3 yields 270 and 0. Then a line runs from
    /// pointf[0] to pointf[1], and a two-segment head goes pointf[2] → pointf[1] → pointf[3].
    /// pointf needs at least four entries.
    /// </summary>
    private List<ShapePath> CreateArrowArcPaths(PointF[] pointf, double imageWidth, double imageHeight, float PicWidth, float PicHeight, int startAngle)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath first = new ShapePath();
      List<PathCommand> second = first.Commands;
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(PicWidth);
      item.Y = FormulaUtil.PointsToEmu(PicHeight);
      item.Kind = PathCommand2.MoveTo;
      second.Add(item);
      PathArcCommand item2 = new PathArcCommand();
      item2.RadiusX = FormulaUtil.PointsToEmu(imageWidth);
      item2.RadiusY = FormulaUtil.PointsToEmu(imageHeight);
      item2.StartAngle = FormulaUtil.DegreesToOoxml((double)(90 * startAngle % 360));
      item2.SwingAngle = 5400000;
      item2.Kind = PathCommand2.ArcTo;
      second.Add(item2);
      PathArcCommand item3 = new PathArcCommand();
      item3.RadiusX = FormulaUtil.PointsToEmu(imageWidth);
      item3.RadiusY = FormulaUtil.PointsToEmu(imageHeight);
      item3.StartAngle = FormulaUtil.DegreesToOoxml((double)(90 * (startAngle + 1) % 360));
      item3.SwingAngle = 5400000;
      item3.Kind = PathCommand2.ArcTo;
      second.Add(item3);
      PathPointCommand item4 = new PathPointCommand();
      item4.X = FormulaUtil.PointsToEmu(pointf[0].X);
      item4.Y = FormulaUtil.PointsToEmu(pointf[0].Y);
      item4.Kind = PathCommand2.MoveTo;
      second.Add(item4);
      PathPointCommand item5 = new PathPointCommand();
      item5.X = FormulaUtil.PointsToEmu(pointf[1].X);
      item5.Y = FormulaUtil.PointsToEmu(pointf[1].Y);
      item5.Kind = PathCommand2.LnTo;
      second.Add(item5);
      PathPointCommand item6 = new PathPointCommand();
      item6.X = FormulaUtil.PointsToEmu(pointf[2].X);
      item6.Y = FormulaUtil.PointsToEmu(pointf[2].Y);
      item6.Kind = PathCommand2.MoveTo;
      second.Add(item6);
      PathPointCommand item7 = new PathPointCommand();
      item7.X = FormulaUtil.PointsToEmu(pointf[1].X);
      item7.Y = FormulaUtil.PointsToEmu(pointf[1].Y);
      item7.Kind = PathCommand2.LnTo;
      second.Add(item7);
      PathPointCommand item8 = new PathPointCommand();
      item8.X = FormulaUtil.PointsToEmu(pointf[3].X);
      item8.Y = FormulaUtil.PointsToEmu(pointf[3].Y);
      item8.Kind = PathCommand2.LnTo;
      second.Add(item8);
      list.Add(first);
      return list;
    }

    /// <summary>
    /// Two separate segments in one path: pointf[0] to pointf[1] and pointf[2] to pointf[3]. Any
    /// further points are ignored.
    /// </summary>
    private List<ShapePath> CreateCrossLinePaths(PointF[] pointf)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath first = new ShapePath();
      List<PathCommand> second = first.Commands;
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(pointf[0].X);
      item.Y = FormulaUtil.PointsToEmu(pointf[0].Y);
      item.Kind = PathCommand2.MoveTo;
      second.Add(item);
      PathPointCommand item2 = new PathPointCommand();
      item2.X = FormulaUtil.PointsToEmu(pointf[1].X);
      item2.Y = FormulaUtil.PointsToEmu(pointf[1].Y);
      item2.Kind = PathCommand2.LnTo;
      second.Add(item2);
      PathPointCommand item3 = new PathPointCommand();
      item3.X = FormulaUtil.PointsToEmu(pointf[2].X);
      item3.Y = FormulaUtil.PointsToEmu(pointf[2].Y);
      item3.Kind = PathCommand2.MoveTo;
      second.Add(item3);
      PathPointCommand item4 = new PathPointCommand();
      item4.X = FormulaUtil.PointsToEmu(pointf[3].X);
      item4.Y = FormulaUtil.PointsToEmu(pointf[3].Y);
      item4.Kind = PathCommand2.LnTo;
      second.Add(item4);
      list.Add(first);
      return list;
    }

    /// <summary>
    /// Open polyline through every point in order. A one-point array yields only the move.
    /// </summary>
    private List<ShapePath> CreatePolylinePaths(PointF[] pointf)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath first = new ShapePath();
      List<PathCommand> second = first.Commands;
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(pointf[0].X);
      item.Y = FormulaUtil.PointsToEmu(pointf[0].Y);
      item.Kind = PathCommand2.MoveTo;
      second.Add(item);
      for (int j = 1; j < pointf.Length; j++)
      {
        PathPointCommand item2 = new PathPointCommand();
        item2.X = FormulaUtil.PointsToEmu(pointf[j].X);
        item2.Y = FormulaUtil.PointsToEmu(pointf[j].Y);
        item2.Kind = PathCommand2.LnTo;
        second.Add(item2);
      }
      list.Add(first);
      return list;
    }

    /// <summary>
    /// Returns null for null text, or when a non-General number format yields empty text. Otherwise
    /// the text is centred in rect with no indent or rotation, in a fixed font. Its size is the
    /// mean of the two given sizes, so 12 and 10 give 11. The colour is Color2.ap instead of the
    /// icon colour when IsBold is false.
    /// </summary>
    private TextElement CreateButtonText(CellRenderer saveCellDrawEx, DoubleRect rect, string strText, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, double imageWidth, double imageHeight)
    {
      string text = strText;
      if (text == null)
      {
        return null;
      }
      CellFormat3 Field = GetFormat(saveCellDrawEx);
      string str2 = null;
      if (!String.IsNullOrEmpty(Field.FormatCode) && String.Compare(Field.FormatCode, "General", StringComparison.OrdinalIgnoreCase) != 0)
      {
        str2 = Workbook.Book.FindNamedItem(Field.FormatCode).FormatText((object)text);
        if (String.IsNullOrEmpty(str2))
        {
          return null;
        }
      }
      else
      {
        str2 = text;
      }
      DoubleSize tEXTMETRIC = CreateLayout(Field.Font);
      int Field2 = 0;
      double Field3 = 0.0;
      HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;
      VerticalAlignment verticalAlignment = VerticalAlignment.Center;
      DoubleRect hLcem = rect;
      // Button text uses no indent and no rotation. The last argument tells AdjustForAlignment
      // whether the cell has an icon-set selection.
      DoubleRect hLIMR = AdjustForAlignment(hLcem, tEXTMETRIC, horizontalAlignment, verticalAlignment, Field3, Field2, saveCellDrawEx.Parent != null);
      TextElement textElement = new TextElement();
      textElement.FontSize = ((float)imageWidth + (float)imageHeight) / 2f;
      FontStyle2 hLFont = new FontStyle2();
      hLFont.Name = "Microsoft YaHei";
      textElement.Format = CellRenderBase.CreateCellInfo(hLFont);
      textElement.Foreground = ApplyBlackAndWhite(Color2.d(0xFF, 0x6E, 0x6E, 0x6E));
      if (style.IsBold.HasValue && !((bool)style.IsBold))
      {
        textElement.Foreground = ApplyBlackAndWhite(Color2.ap);
      }
      textElement.HorizontalAlign = horizontalAlignment;
      textElement.VerticalAlign = verticalAlignment;
      textElement.TextBounds = hLIMR;
      textElement.Text = str2;
      return textElement;
    }

    /// <summary>
    /// Closed triangle that starts at (X_, hLSpiltnumber) and continues through pointfs[1] and
    /// pointfs[2]. pointfs[0] is not read, so callers pass the same start point in both forms.
    /// </summary>
    private List<ShapePath> CreateTrianglePaths(float X_, float hLSpiltnumber, double picWidth, double picHeight, PointF[] pointfs)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath task = new ShapePath();
      List<PathCommand> euaoList = task.Commands;
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(X_);
      item.Y = FormulaUtil.PointsToEmu(hLSpiltnumber);
      item.Kind = PathCommand2.MoveTo;
      euaoList.Add(item);
      for (int j = 1; j < 3; j++)
      {
        PathPointCommand fstringa = new PathPointCommand();
        fstringa.X = FormulaUtil.PointsToEmu(pointfs[j].X);
        fstringa.Y = FormulaUtil.PointsToEmu(pointfs[j].Y);
        fstringa.Kind = PathCommand2.LnTo;
        euaoList.Add(fstringa);
      }
      PathCloseCommand item1 = new PathCloseCommand();
      item1.Kind = PathCommand2.Close;
      euaoList.Add(item1);
      list.Add(task);
      return list;
    }

    /// <summary>
    /// Closed 12-vertex X shape on a 24-part grid of the given size. With size 24 at (0, 0) the
    /// vertices are (5,-5), (7,-7), (12,-2), (17,-7), (19,-5), (14,0), (19,5), (17,7), (12,2),
    /// (7,7), (5,5) and (10,0): four arms meeting at x + 12.
    /// </summary>
    private List<ShapePath> CreateCrossPaths(float X_, float hLSpiltnumber, double picWidth, double picHeight)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath task = new ShapePath();
      List<PathCommand> euaoList = task.Commands;
      PointF[] rectfs = new PointF[12];
      rectfs[0] = new PointF((float)(X_ + picWidth / 24.0 * 5.0), (float)(hLSpiltnumber - picHeight / 24.0 * 5.0));
      rectfs[1] = new PointF((float)(X_ + picWidth / 24.0 * 7.0), (float)(hLSpiltnumber - picHeight / 24.0 * 7.0));
      rectfs[2] = new PointF((float)(X_ + picWidth / 24.0 * 12.0), (float)(hLSpiltnumber - picHeight / 24.0 * 2.0));
      rectfs[3] = new PointF((float)(X_ + picWidth / 24.0 * 17.0), (float)(hLSpiltnumber - picHeight / 24.0 * 7.0));
      rectfs[4] = new PointF((float)(X_ + picWidth / 24.0 * 19.0), (float)(hLSpiltnumber - picHeight / 24.0 * 5.0));
      rectfs[5] = new PointF((float)(X_ + picWidth / 24.0 * 14.0), (float)hLSpiltnumber);
      rectfs[6] = new PointF((float)(X_ + picWidth / 24.0 * 19.0), (float)(hLSpiltnumber + picHeight / 24.0 * 5.0));
      rectfs[7] = new PointF((float)(X_ + picWidth / 24.0 * 17.0), (float)(hLSpiltnumber + picHeight / 24.0 * 7.0));
      rectfs[8] = new PointF((float)(X_ + picWidth / 24.0 * 12.0), (float)(hLSpiltnumber + picHeight / 24.0 * 2.0));
      rectfs[9] = new PointF((float)(X_ + picWidth / 24.0 * 7.0), (float)(hLSpiltnumber + picHeight / 24.0 * 7.0));
      rectfs[10] = new PointF((float)(X_ + picWidth / 24.0 * 5.0), (float)(hLSpiltnumber + picHeight / 24.0 * 5.0));
      rectfs[11] = new PointF((float)(X_ + picWidth / 24.0 * 10.0), (float)hLSpiltnumber);
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(rectfs[0].X);
      item.Y = FormulaUtil.PointsToEmu(rectfs[0].Y);
      item.Kind = PathCommand2.MoveTo;
      euaoList.Add(item);
      for (int j = 1; j < 12; j++)
      {
        PathPointCommand item2 = new PathPointCommand();
        item2.X = FormulaUtil.PointsToEmu(rectfs[j].X);
        item2.Y = FormulaUtil.PointsToEmu(rectfs[j].Y);
        item2.Kind = PathCommand2.LnTo;
        euaoList.Add(item2);
      }
      PathCloseCommand item1 = new PathCloseCommand();
      item1.Kind = PathCommand2.Close;
      euaoList.Add(item1);
      list.Add(task);
      return list;
    }

    /// <summary>
    /// One path with two closed subpaths. The first is an ellipse with the given diameters,
    /// starting at (X_, hLSpiltnumber). The second is a 12-vertex X centred half a diameter to the
    /// right. With size 24 at (0, 0) the ellipse has centre (12, 0) and radius 12. The X vertices
    /// run (2,-4), (8,-10), (12,-6), (16,-10), (22,-4), (18,0) and mirror below.
    /// </summary>
    private List<ShapePath> CreateCircleCrossPaths(float X_, float hLSpiltnumber, double picWidth, double picHeight)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath task = new ShapePath();
      List<PathCommand> euaoList = task.Commands;
      PathPointCommand item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(X_);
      item.Y = FormulaUtil.PointsToEmu(hLSpiltnumber);
      item.Kind = PathCommand2.MoveTo;
      euaoList.Add(item);
      PathArcCommand item2 = new PathArcCommand();
      item2.RadiusX = FormulaUtil.PointsToEmu(picWidth / 2.0);
      item2.RadiusY = FormulaUtil.PointsToEmu(picHeight / 2.0);
      item2.StartAngle = FormulaUtil.DegreesToOoxml(180.0);
      item2.SwingAngle = 5400000;
      item2.Kind = PathCommand2.ArcTo;
      euaoList.Add(item2);
      PathArcCommand item3 = new PathArcCommand();
      item3.RadiusX = FormulaUtil.PointsToEmu(picWidth / 2.0);
      item3.RadiusY = FormulaUtil.PointsToEmu(picHeight / 2.0);
      item3.StartAngle = FormulaUtil.DegreesToOoxml(270.0);
      item3.SwingAngle = 5400000;
      item3.Kind = PathCommand2.ArcTo;
      euaoList.Add(item3);
      PathArcCommand item4 = new PathArcCommand();
      item4.RadiusX = FormulaUtil.PointsToEmu(picWidth / 2.0);
      item4.RadiusY = FormulaUtil.PointsToEmu(picHeight / 2.0);
      item4.StartAngle = FormulaUtil.DegreesToOoxml(0.0);
      item4.SwingAngle = 5400000;
      item4.Kind = PathCommand2.ArcTo;
      euaoList.Add(item4);
      PathArcCommand item5 = new PathArcCommand();
      item5.RadiusX = FormulaUtil.PointsToEmu(picWidth / 2.0);
      item5.RadiusY = FormulaUtil.PointsToEmu(picHeight / 2.0);
      item5.StartAngle = FormulaUtil.DegreesToOoxml(90.0);
      item5.SwingAngle = 5400000;
      item5.Kind = PathCommand2.ArcTo;
      euaoList.Add(item5);
      PathCloseCommand item6 = new PathCloseCommand();
      item6.Kind = PathCommand2.Close;
      euaoList.Add(item6);
      PointF[] rectfs = new PointF[12];
      rectfs[0] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 - picWidth / 24.0 * 10.0), (float)(hLSpiltnumber - picHeight / 24.0 * 4.0));
      rectfs[1] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 - picWidth / 24.0 * 4.0), (float)(hLSpiltnumber - picHeight / 24.0 * 10.0));
      rectfs[2] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 - 0.0), (float)(hLSpiltnumber - picHeight / 24.0 * 6.0));
      rectfs[3] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 + picWidth / 24.0 * 4.0), (float)(hLSpiltnumber - picHeight / 24.0 * 10.0));
      rectfs[4] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 + picWidth / 24.0 * 10.0), (float)(hLSpiltnumber - picHeight / 24.0 * 4.0));
      rectfs[5] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 + picWidth / 24.0 * 6.0), (float)hLSpiltnumber);
      rectfs[6] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 + picWidth / 24.0 * 10.0), (float)(hLSpiltnumber + picHeight / 24.0 * 4.0));
      rectfs[7] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 + picWidth / 24.0 * 4.0), (float)(hLSpiltnumber + picHeight / 24.0 * 10.0));
      rectfs[8] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 + 0.0), (float)(hLSpiltnumber + picHeight / 24.0 * 6.0));
      rectfs[9] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 - picWidth / 24.0 * 4.0), (float)(hLSpiltnumber + picHeight / 24.0 * 10.0));
      rectfs[10] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 - picWidth / 24.0 * 10.0), (float)(hLSpiltnumber + picHeight / 24.0 * 4.0));
      rectfs[11] = new PointF((float)(X_ + picWidth / 24.0 * 12.0 - picWidth / 24.0 * 6.0), (float)hLSpiltnumber);
      item = new PathPointCommand();
      item.X = FormulaUtil.PointsToEmu(rectfs[0].X);
      item.Y = FormulaUtil.PointsToEmu(rectfs[0].Y);
      item.Kind = PathCommand2.MoveTo;
      euaoList.Add(item);
      for (int j = 1; j < 12; j++)
      {
        PathPointCommand point = new PathPointCommand();
        point.X = FormulaUtil.PointsToEmu(rectfs[j].X);
        point.Y = FormulaUtil.PointsToEmu(rectfs[j].Y);
        point.Kind = PathCommand2.LnTo;
        euaoList.Add(point);
      }
      item6 = new PathCloseCommand();
      item6.Kind = PathCommand2.Close;
      euaoList.Add(item6);
      list.Add(task);
      return list;
    }

    /// <summary>
    /// Places the caption at the right of the button, or at its left when FontSize is 0, two units
    /// wider than measured. For example, Left 10, Width 50, caption 20 and border 1 give width 22
    /// and left 10 + 50 - 22 - 1 = 37.
    /// </summary>
    private DoubleRect GetButtonTextBounds(DoubleRect PicWidth, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style, double captionWidth, double iconWidth, double iconHeight)
    {
      captionWidth += 2.0;
      double border;
      if (style.WrapText.HasValue && style.WrapText.Value == true)
      {
        border = 2;
      }
      else
      {
        border = 1;
      }
      double left = PicWidth.Width - captionWidth + PicWidth.Left - border;
      double top = PicWidth.Top + border;
      if (style.FontSize.HasValue && style.FontSize == 0)
      {
        left = PicWidth.Left + border;
      }
      return new DoubleRect(left, top, captionWidth, PicWidth.Height - border);
    }

    /// <summary>
    /// Builds the caption element from style.FontColor using the cell's format. Alignment is fixed
    /// to Left and Center, so only the cell's WrapText can turn on wrapping. Text that fits is
    /// returned as is, shrink-to-fit scales the font, and anything else is clipped to rect.
    /// </summary>
    private TextElement CreateButtonLabel(CellRenderer saveCellDrawEx, DoubleRect rect, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData style)
    {
      string text = style.FontColor;
      if (text == null)
      {
        return null;
      }
      // The number format is applied unless it is empty or General, compared case-insensitively.
      // An empty formatted result means there is nothing to draw.
      CellFormat3 Field = GetFormat(saveCellDrawEx);
      string str2 = null;
      if (!String.IsNullOrEmpty(Field.FormatCode) && String.Compare(Field.FormatCode, "General", StringComparison.OrdinalIgnoreCase) != 0)
      {
        str2 = Workbook.Book.FindNamedItem(Field.FormatCode).FormatText((object)text);
        if (String.IsNullOrEmpty(str2))
        {
          return null;
        }
      }
      else
      {
        str2 = text;
      }
      DoubleSize tEXTMETRIC = CreateLayout(Field.Font);
      double hLSpiltNumber = tEXTMETRIC.Width;
      int Int = 0;
      double Field3 = 0.0;
      if (Field.Alignment != null)
      {
        Int = Field.Alignment.IndentLevel;
        Field3 = Field.Alignment.TextRotation;
      }
      HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
      VerticalAlignment verticalAlignment = VerticalAlignment.Center;
      DoubleRect qarect = rect;
      DoubleRect bqaRect = AdjustForAlignment(qarect, tEXTMETRIC, horizontalAlignment, verticalAlignment, Field3, Int, saveCellDrawEx.Parent != null);
      bool wrap = false;
      if (horizontalAlignment == HorizontalAlignment.Fill)
      {
        if (verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify)
        {
          verticalAlignment = VerticalAlignment.Bottom;
        }
      }
      else if ((Field.Alignment != null ? Field.Alignment.WrapText : false) || horizontalAlignment == HorizontalAlignment.Distributed || horizontalAlignment == HorizontalAlignment.Justify || verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify)
      {
        wrap = true;
      }
      TextElement textElement = new TextElement();
      textElement.Format = CellRenderBase.CreateCellInfo(Field.Font);
      textElement.FontSize = Field.Font.Size;
      TextElement stringArray = textElement;
      if (style.IsBold.HasValue && style.IsBold.Value == false)
      {
        stringArray.Foreground = Color2.ap;
      }
      else
      {
        stringArray.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(Field.Font.Color));
      }
      stringArray.OriginalText = saveCellDrawEx.Children;
      stringArray.HorizontalAlign = horizontalAlignment;
      stringArray.VerticalAlign = verticalAlignment;
      stringArray.TextBounds = bqaRect;
      // The label is clipped to the caption rectangle from GetButtonTextBounds.
      stringArray.ClipBounds = rect;
      if (Field.Alignment != null)
      {
        stringArray.Rotation = Field.Alignment.TextRotation;
      }
      // The indent comes from Padding.s when padding data exists.
      if (saveCellDrawEx.Padding != null)
      {
        stringArray.Indent = saveCellDrawEx.Padding.s;
      }

      if (wrap)
      {
        stringArray.Text = str2;
        stringArray.IsWrapped = true;
        if (Field.Alignment != null && Field.Alignment.ShrinkToFit)
        {
          stringArray.ShrinkToFit = true;
        }
        return stringArray;
      }
      // Single-line drawing removes line breaks. If nothing remains, no element is returned.
      str2 = str2.Replace("\n", "");
      if (String.IsNullOrEmpty(str2))
      {
        return null;
      }
      DoubleSize temp2 = base.Size.CreateTypedValue(str2, Field.Font, null, false, 0.0);
      bool temp3 = false;
      // Font names beginning with '@' switch the fit tests to glyph height times character count.
      if (Field.Font.Name.StartsWith("@", StringComparison.Ordinal))
      {
        temp3 = true;
      }
      // Text fits when the room along its direction exceeds its measured length. Rotation 255
      // compares height with 1.1 × glyph height × characters, so 5 characters 12 high need more
      // than 66. Angles below 90, or between 90 and 180, compare width. Exactly 90 or 180 compares
      // height.
      if (Field3 == 255.0 && bqaRect.Height > temp2.Height * 1.1 * str2.Length
        || (!temp3 && Field3 >= 0.0 && Field3 < 90.0 && bqaRect.Width > temp2.Width)
        || (!temp3 && Field3 == 90.0 && bqaRect.Height > temp2.Width)
        || (!temp3 && Field3 > 90.0 && Field3 < 180.0 && bqaRect.Width > temp2.Width)
        || (!temp3 && Field3 == 180.0 && bqaRect.Height > temp2.Width)
        || (temp3 && Field3 >= 0.0 && Field3 < 90.0 && bqaRect.Width > temp2.Height * str2.Length)
        || (temp3 && Field3 == 90.0 && bqaRect.Height > temp2.Height * str2.Length)
        || (temp3 && Field3 > 90.0 && Field3 < 180.0 && bqaRect.Width > temp2.Height * str2.Length)
        || (temp3 && Field3 == 180.0 && bqaRect.Height > temp2.Height * str2.Length))
      {
        stringArray.Text = str2;
        return stringArray;
      }
      // The scale is room divided by measured length. Width 50 for text 80 wide gives 0.625,
      // turning an 11 font into 6.875. A room of zero empties the text and keeps scale 1. Rotation
      // 255 divides by 1.5 × glyph height × characters.
      if (Field.Alignment != null && Field.Alignment.ShrinkToFit && horizontalAlignment != HorizontalAlignment.Fill)
      {
        stringArray.Text = str2;
        double scale = 1.0;
        if (Field.Alignment.TextRotation == 255.0)
        {
          if (bqaRect.Height == 0.0)
          {
            stringArray.Text = string.Empty;
          }
          else
          {
            scale = bqaRect.Height / (temp2.Height * 1.5 * str2.Length);
          }
        }
        else if (Field.Alignment.TextRotation == 90.0 || Field.Alignment.TextRotation == 180.0)
        {
          if (bqaRect.Width == 0.0)
          {
            stringArray.Text = string.Empty;
          }
          else if (temp3)
          {
            scale = bqaRect.Height / (temp2.Height * str2.Length);
          }
          else
          {
            scale = bqaRect.Height / temp2.Width;
          }
        }
        else if (bqaRect.Width == 0.0)
        {
          stringArray.Text = string.Empty;
        }
        else if (temp3)
        {
          scale = bqaRect.Width / (temp2.Height * str2.Length);
        }
        else
        {
          scale = bqaRect.Width / temp2.Width;
        }
        stringArray.FontSize = Field.Font.Size * scale;
        return stringArray;
      }
      // Otherwise the text keeps its natural width. It is aligned inside bqaRect when that has
      // width, or else placed from rect with a quarter-character margin plus indent × DigitWidth.
      // For example, Left 10, character width 8, DigitWidth 7 and indent 2 give 10 + 2 + 14 = 26.
      double num = bqaRect.Left;
      double num2 = num + temp2.Width;
      if (bqaRect.Width > 0.0)
      {
        if (horizontalAlignment == HorizontalAlignment.Right)
        {
          num2 = bqaRect.Right;
          num = num2 - temp2.Width;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.CenterContinuous)
        {
          num = (bqaRect.Left + bqaRect.Right) / 2.0 - temp2.Width / 2.0;
          num2 = num + temp2.Width;
        }
      }
      else
      {
        if (horizontalAlignment == HorizontalAlignment.Right)
        {
          num2 = rect.Right - hLSpiltNumber / 4.0 - base.DigitWidth * ((double)Int);
          num = num2 - temp2.Width;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.CenterContinuous)
        {
          num = (rect.Left + rect.Right) / 2.0 - temp2.Width / 2.0;
          num2 = num + temp2.Width;
        }
        else
        {
          num = rect.Left + hLSpiltNumber / 4.0 + base.DigitWidth * ((double)Int);
          num2 = num + temp2.Width;
        }
        bqaRect = new DoubleRect(num, rect.Top, num2 - num, rect.Height);
      }
      double left = rect.Left;
      double right = rect.Right;
      double top = rect.Top;
      double bottom = rect.Bottom;
      // The clip covers the whole caption rect, so overflowing text is cut at its edges.
      DoubleRect anchor = new DoubleRect(left, top, right - left, bottom - top);
      stringArray.Text = str2;
      stringArray.TextBounds = bqaRect;
      stringArray.ClipBounds = anchor;
      return stringArray;
    }

    /// <summary>
    /// Pattern and gradient fills become drawing elements. Any other style, including null, adds
    /// nothing.
    /// </summary>
    private void DrawFill(DrawingContainer Recti, DoubleRect PicWidth, StyleBase fillStyle)
    {
      if (fillStyle is PatternFillStyle)
      {
        PatternFillStyle temp = fillStyle as PatternFillStyle;
        if (temp != null)
        {
          Color2 temp2;
          switch (temp.PatternType)
          {
            default:
              return;
            case FillPattern.Gray125:
            case FillPattern.Gray0625:
            case FillPattern.DarkHorizontal:
            case FillPattern.DarkVertical:
            case FillPattern.DarkDown:
            case FillPattern.DarkUp:
            case FillPattern.DarkGrid:
            case FillPattern.DarkTrellis:
            case FillPattern.LightHorizontal:
            case FillPattern.LightVertical:
            case FillPattern.LightDown:
            case FillPattern.LightUp:
            case FillPattern.LightGrid:
            case FillPattern.LightTrellis:
            case FillPattern.DarkGray:
            case FillPattern.MediumGray:
            case FillPattern.LightGray:
              // The listed hatch and gray patterns draw a PatternShape in the foreground colour
              // over the background. Color2.ey is used as the background when its kind is 0 or
              // Auto.
              temp2 = new Color2();
              if ((byte)temp.Background.Kind == 0 || temp.Background.Kind == ColorKind.Auto)
              {
                temp2 = Color2.ey;
              }
              else
              {
                temp2 = Workbook.Book.GetFontInfo(temp.Background);
              }
              Recti.Elements.Add(new PatternShape(PicWidth, temp.PatternType, Workbook.Book.GetFontInfo(temp.Foreground), temp2));
              return;
            // None and Solid draw a flat background fill only when a concrete background colour is
            // set. Any other pattern value returns without drawing.
            case FillPattern.None:
            case FillPattern.Solid:
              if ((byte)temp.Background.Kind == 0 || temp.Background.Kind == ColorKind.Auto)
              {
                return;
              }
              Recti.Elements.Add(new BackgroundFill(PicWidth, Workbook.Book.GetFontInfo(temp.Background), null));
              return;
          }
        }
      }
      else if (fillStyle is GradientFillStyle)
      {
        GradientFillStyle gradient = fillStyle as GradientFillStyle;
        if (gradient != null)
        {
          List<LayoutOffset> list = new List<LayoutOffset>();
          // Each gradient stop keeps its position and gets its colour resolved through the
          // workbook.
          foreach (GradientStop5 item in gradient.Stops)
          {
            list.Add(new LayoutOffset(Workbook.Book.GetFontInfo(item.Color), item.Position));
          }
          GradientFillElement element = new GradientFillElement(PicWidth, list, gradient.FillType);
          // Normalises the angle into the range 0 to 359: -90 becomes 270 and 450 becomes 90.
          element.Angle = (gradient.Degree % 360 + 360) % 360;
          // Focus carries the gradient's Left and Top values.
          element.Focus = new DoublePoint(gradient.Left, gradient.Top);
          Recti.Elements.Add(element);
        }
      }
    }

    /// <summary>
    /// Draws a bar inside the rectangle inset by 1 on the left and 2 on the other sides, plus an
    /// optional dashed axis. MaxWidth is the bar's start as a fraction of the width, MinWidth its
    /// signed length fraction, and Padding the axis position fraction. A MaxWidth of exactly 1
    /// draws nothing.
    /// </summary>
    private void DrawDataBar(DrawingContainer Recti, DoubleRect PicWidth, CellRenderer saveCellDrawEx)
    {
      if (saveCellDrawEx.DataBar == null)
      {
        return;
      }
      DataBarRule Field = saveCellDrawEx.DataBar;
      if (Field.MaxWidth == 1.0)
      {
        return;
      }
      double axisX = 0.0;
      double top = PicWidth.Y;
      double bottom = PicWidth.Bottom;
      double barX = PicWidth.X + 1;
      double barY = PicWidth.Y + 2;
      double barWidth = PicWidth.Width - 3;
      double barHeight = PicWidth.Height - 4;
      // An axis exists only when Padding is neither 0 nor 1. The bar area then loses one unit, and
      // the axis sits at that fraction plus half a unit.
      if (Field.Padding != 1.0 && Field.Padding != 0.0)
      {
        barWidth -= 1.0;
        axisX = barX + barWidth * Field.Padding + 0.5;
      }
      // Example without a border: width 103 gives 100, and an axis at Padding 0.5 makes it 99 and
      // puts the axis at 1 + 49.5 + 0.5 = 51. MaxWidth 0.5 starts the bar at 50.5, and MinWidth
      // -0.3 makes it 29.7 wide because Math.Abs drops the sign.
      barX += barWidth * Field.MaxWidth;
      barWidth = Math.Abs(barWidth * Field.MinWidth);
      if (barWidth > 0.0 && barHeight > 0.0)
      {
        if (Field.HasBorder)
        {
          barX += 1.0;
          barY += 1.0;
          barWidth -= 1.0;
          barHeight -= 1.0;
        }
        // A bar whose start fraction equals the axis fraction moves one unit right. In the example
        // above it then starts at 51.5.
        if (Field.Padding != 0.0 && Field.MaxWidth == Field.Padding)
        {
          barX += 1.0;
        }
        // Gradient bars run from the bar colour to a 0.9-tint copy of it. ShowText swaps the two
        // stop positions, so the tint comes first.
        if (Field.IsGradient)
        {
          double temp = 0.0;
          double temp2 = 1.0;
          if (Field.ShowText)
          {
            temp = 1.0;
            temp2 = 0.0;
          }
          List<LayoutOffset> temp3 = new List<LayoutOffset>();
          ExcelColor temp4 = default(ExcelColor);
          temp4.Tint = 0.9;
          temp4.Value = Field.BarColor.Value;
          temp4.Kind = Field.BarColor.Kind;
          temp4.Flags = Field.BarColor.Flags | ColorParts.Tint;
          // The first stop uses the bar colour as stored; the second uses the tinted copy built
          // above.
          temp3.Add(new LayoutOffset(Workbook.Book.GetFontInfo(Field.BarColor), temp));
          temp3.Add(new LayoutOffset(Workbook.Book.GetFontInfo(temp4), temp2));
          Recti.Elements.Add(new GradientFillElement(new DoubleRect(barX, barY, barWidth, barHeight), temp3, GradientFillType.Linear));
        }
        else
        {
          Recti.Elements.Add(new BackgroundFill(new DoubleRect(barX, barY, barWidth, barHeight), Workbook.Book.GetFontInfo(Field.BarColor), null));
        }
        if (Field.HasBorder)
        {
          // The border outlines the already-shrunk bar rectangle in FillColor with width 1.
          StrokeShape temp5 = new StrokeShape(new DoubleRect(barX, barY, barWidth, barHeight), Workbook.Book.GetFontInfo(Field.FillColor), 1.0);
          temp5.JoinStyle = LineJoinStyle.Miter;
          Recti.Elements.Add(temp5);
        }
      }
      // With a border, the axis moves another half unit right.
      if (Field.HasBorder)
      {
        axisX += 0.5;
      }
      // The axis is a dashed line with a 3-on, 1-off pattern, its dash offset taken from this
      // item's Y modulo 4.
      if (Field.Padding != 1.0 && Field.Padding != 0.0)
      {
        DoubleList temp6 = new DoubleList();
        temp6.Add(3.0);
        temp6.Add(1.0);
        Recti.Elements.Add(new LineShape(new DoublePoint(axisX, top), new DoublePoint(axisX, bottom), 1.0, Workbook.Book.GetFontInfo(Field.BorderColor), temp6, ((ViewModelItem)this).Y % 4.0, null));
      }
    }

    /// <summary>
    /// Draws only the data bar, over the full cell rectangle without the padding insets that
    /// InvalidateLayout applies. It always returns a container, which may be empty.
    /// </summary>
    internal DrawingElement BuildDataBarOnly()
    {
      DrawingContainer container = new DrawingContainer();
      DoubleRect rect = new DoubleRect(base.Bounds, base.LocalBounds, ((ViewModelItem)this).Width - base.Y, ((ViewModelItem)this).Height);
      DrawDataBar(container, rect, this);
      return container;
    }

    /// <summary>
    /// Like BuildDataBarOnly, but for the sparkline.
    /// </summary>
    internal DrawingElement BuildSparklineOnly()
    {
      DrawingContainer container = new DrawingContainer();
      DoubleRect rect = new DoubleRect(base.Bounds, base.LocalBounds, ((ViewModelItem)this).Width - base.Y, ((ViewModelItem)this).Height);
      DrawCellSparkline(container, rect, this);
      return container;
    }

    /// <summary>
    /// Draws only the dropdown glyphs. Like any call to DrawDropdownButton, it still advances
    /// base.Width.
    /// </summary>
    internal DrawingElement BuildDropdownOnly()
    {
      DrawingContainer container = new DrawingContainer();
      DrawDropdownButton(container, this);
      return container;
    }

    /// <summary>
    /// Unlike InvalidateLayout, padding is removed before button layout, and the returned rectangle
    /// is discarded. Only the button drawings, the background image and the watermark are added, in
    /// that order.
    /// </summary>
    internal DrawingElement BuildFullCell()
    {
      DrawingContainer container = new DrawingContainer();
      DoubleRect rect = new DoubleRect(base.Bounds, base.LocalBounds, ((ViewModelItem)this).Width - base.Y, ((ViewModelItem)this).Height);
      rect = GetContentBounds(rect);
      ReserveBorderSpace(container, rect, this);
      DrawBackgroundImage(container);
      DrawWorksheetBackground(container);
      return container;
    }

    /// <summary>
    /// Places the conditional-format icon for Parent inside PicWidth, scaled with the cell font,
    /// and clips it when it would stick out. Nothing is drawn without an icon selection or with
    /// IconNoIcons.
    /// </summary>
    private void DrawIconSet(DrawingContainer Recti, DoubleRect PicWidth, CellRenderer saveCellDrawEx)
    {
      IconSetSelection? Field = saveCellDrawEx.Parent;
      bool flag;
      if (!Field.HasValue)
      {
        flag = true;
      }
      else
      {
        Field = saveCellDrawEx.Parent;
        flag = Field.GetValueOrDefault().IconSet == IconSetType2.IconNoIcons;
      }
      if (flag)
      {
        return;
      }

      // The scale is max(10, font size) / 11. A 22 font gives 2, a 24 icon and a 4 margin. Every
      // font under 10 gives about 0.91, so the icon is at least about 10.9.
      double placeHolderAdjustedValue = Math.Max(10.0, GetFormat(saveCellDrawEx).Font.Size) / 11.0;
      double pictureSize = 12 * placeHolderAdjustedValue;
      double iconHeight = pictureSize;
      double margin = 2.0 * placeHolderAdjustedValue;
      double fStringImageWidth = PicWidth.X + margin;
      double iconTop = PicWidth.Y + margin;
      CellAlignment2 Field2 = new CellAlignment2();
      if (saveCellDrawEx.X != null && saveCellDrawEx.X.Alignment != null)
      {
        Field2 = saveCellDrawEx.X.Alignment;
      }
      // Default placement is top-left with the margin. Bottom, Distributed and Justify sit on the
      // bottom margin, and Center centres the icon with no margin.
      switch (Field2.VerticalAlign)
      {
        case VerticalAlignment.Bottom:
        case VerticalAlignment.Distributed:
        case VerticalAlignment.Justify:
          iconTop = PicWidth.Y + PicWidth.Height - iconHeight - margin;
          break;
        case VerticalAlignment.Center:
          iconTop = PicWidth.Y + PicWidth.Height / 2.0 - iconHeight / 2.0;
          break;
      }
      // Horizontal alignment is honoured only when this class's Visible2 flag is set. Right aligns
      // flush with no margin.
      if (saveCellDrawEx.Visible2)
      {
        switch (Field2.HorizontalAlign)
        {
          case HorizontalAlignment.Right:
            fStringImageWidth = PicWidth.X + PicWidth.Width - pictureSize;
            break;
          case HorizontalAlignment.Center:
            fStringImageWidth = PicWidth.X + (PicWidth.Width - pictureSize) / 2.0;
            break;
        }
      }
      DoubleRect iconRect = new DoubleRect(fStringImageWidth, iconTop, pictureSize, iconHeight);
      Field = saveCellDrawEx.Parent;
      // IconShapeBuilder turns the set and index into shapes placed in iconRect.
      DrawingContainer icon = IconShapeBuilder.CreateIcon(Field.Value.IconSet, Field.Value.IconIndex, iconRect);

      // The clipping container is used only when the icon leaves PicWidth, for example a 24 icon
      // in an 18-high cell.
      if (iconRect.Left < PicWidth.Left || iconRect.Right > PicWidth.Right || iconRect.Top < PicWidth.Top || iconRect.Bottom > PicWidth.Bottom)
      {
        DrawingContainer clip = new DrawingContainer();
        clip.Clip = PicWidth;
        clip.Elements.Add(icon);
        Recti.Elements.Add(clip);
      }
      else
      {
        Recti.Elements.Add(icon);
      }
    }

    /// <summary>
    /// Nothing is drawn without a sparkline.
    /// </summary>
    private void DrawCellSparkline(DrawingContainer Recti, DoubleRect PicWidth, CellRenderer saveCellDrawEx)
    {
      if (saveCellDrawEx.Sparkline == null)
      {
        return;
      }
      DrawSparkline(Recti, PicWidth, saveCellDrawEx.Sparkline);
    }

    /// <summary>
    /// Chooses a layout by spark type. Line gets LeaderLineLayout, Column gets PieLabelLayout, and
    /// every other type gets BarLabelLayout over a Stacked100ColumnSparklineAxis. The layout first
    /// finds its rectangle within PicWidth, then draws into Recti.
    /// </summary>
    internal void DrawSparkline(DrawingContainer Recti, DoubleRect PicWidth, SparklineStyle sparkline)
    {
      SparklineStyle Field = sparkline;
      LabelLayoutBase task;
      if (Field.SparkType == SparkType.Line)
      {
        task = new LeaderLineLayout(new LineSparklineAxis(Field), Workbook.Book);
      }
      else if (Field.SparkType == SparkType.Column)
      {
        task = new PieLabelLayout(new ColumnSparklineAxis(Field), Workbook.Book);
      }
      else
      {
        task = new BarLabelLayout(new Stacked100ColumnSparklineAxis(Field), Workbook.Book);
      }

      if (task != null)
      {
        // FindCellAt may return no rectangle. LayoutLabels receives the result as is.
        DoubleRect? idesList = task.FindCellAt(PicWidth);
        task.LayoutLabels(Recti, PicWidth, idesList);
      }
    }

    /// <summary>
    /// Draws the dropdown glyphs left to right, using base.Width as a running x offset from the
    /// aligned start. KeepAspectRatio adds an image or small triangle and advances 7.75 or 15.
    /// EmbedImages adds a checkbox and advances 11.55, and IsCompressed adds a thumbnail and
    /// advances 15. For example, IsLinked plus EmbedImages moves the offset from 0 to 7.75 to 19.3.
    /// </summary>
    private void DrawDropdownButton(DrawingContainer Recti, CellRenderer saveCellDrawEx)
    {
      if (saveCellDrawEx.DropdownButton == null)
      {
        return;
      }
      DoubleRect idesBag = GetDropdownBounds(saveCellDrawEx);
      if (saveCellDrawEx.DropdownButton.KeepAspectRatio)
      {
        if (saveCellDrawEx.DropdownButton.ImageData != null)
        {
          // Images are 12 square and vertically centred, so a 20-high area puts the image top 4
          // below its Y.
          DoubleRect PicWidth = new DoubleRect(idesBag.X, idesBag.Y + (idesBag.Height - 12.0) / 2.0, 12.0, 12.0);
          DrawButtonImage(Recti, PicWidth, saveCellDrawEx.DropdownButton.ImageData);
        }
        else if (saveCellDrawEx.DropdownButton.IsCropped || saveCellDrawEx.DropdownButton.IsScaled)
        {
          DoubleRect PicWidth = new DoubleRect(idesBag.X + 1.0, idesBag.Y + (idesBag.Height - 3.75) / 2.0, 3.75, 3.75);
          // IsCropped picks the right-pointing triangle; IsScaled alone picks the other
          // orientation.
          DrawExpandTriangle(Recti, PicWidth, saveCellDrawEx.DropdownButton.IsCropped);
        }
        if (saveCellDrawEx.DropdownButton.IsLinked)
        {
          // The advance is 7.75 with IsLinked and 15 otherwise. It is added even when no image or
          // triangle was drawn.
          base.Width += 7.75;
        }
        else
        {
          base.Width += 15.0;
        }
      }
      if (saveCellDrawEx.DropdownButton.EmbedImages)
      {
        GetFormat(saveCellDrawEx);
        // The checkbox starts at the current offset and is vertically centred. The tick is drawn
        // only with IncludeAltText.
        DoubleRect PicWidth = new DoubleRect(idesBag.X + base.Width, idesBag.Y + (idesBag.Height - CellRenderer.CheckBoxSize) / 2.0, CellRenderer.CheckBoxSize, CellRenderer.CheckBoxSize);
        StrokeShape item = new StrokeShape(PicWidth, Color2.w, 1.0);
        Recti.Elements.Add(item);
        if (saveCellDrawEx.DropdownButton.IncludeAltText)
        {
          FreeformScaler hLcrs = CreateFilterIcon(PicWidth);
          Recti.Elements.Add(hLcrs);
        }
        base.Width += 11.549999999999999;
      }
      if (saveCellDrawEx.DropdownButton.IsCompressed)
      {
        if (saveCellDrawEx.DropdownButton.ThumbnailData != null)
        {
          DoubleRect PicWidth = new DoubleRect(idesBag.X + base.Width, idesBag.Y + (idesBag.Height - 12.0) / 2.0, 12.0, 12.0);
          DrawButtonImage(Recti, PicWidth, saveCellDrawEx.DropdownButton.ThumbnailData);
        }
        // The 15 advance is added even without thumbnail data.
        base.Width += 15.0;
      }
    }

    /// <summary>
    /// Builds a three-point tick on a 13.2-part grid of the box size converted from pixels to
    /// points. It runs from (2.5, 5) to (4.5, 7) to (7.5, 2.5) grid units. Host is the box size at
    /// origin 0, while the points include the box position.
    /// </summary>
    internal static FreeformScaler CreateFilterIcon(DoubleRect idesBag)
    {
      double offsetX = 2.5;
      double offsetY = 2.0;

      FreeformScaler result = new FreeformScaler { Host = new DoubleRect(0, 0, idesBag.Width, idesBag.Height), Angle = 1.8 };
      StubDrawingHost host = new StubDrawingHost();
      result.Line = new LineFormatImpl(host, null, null);
      result.Line.Solid();
      result.Line.Color.RGB = (System.Drawing.Color)Color2.w;
      result.Line.JoinStyle = LineJoinStyle.Miter;
      List<ShapePath> list = new List<ShapePath>();
      ShapePath first = new ShapePath();
      first.Commands.Add(new PathPointCommand() { X = FormulaUtil.PointsToEmu(idesBag.Left + (offsetX + 0.0) * FormulaUtil.PixelsToPoints(idesBag.Width) / 13.2), Y = FormulaUtil.PointsToEmu(idesBag.Top + (offsetY + 3.0) * FormulaUtil.PixelsToPoints(idesBag.Height) / 13.2), Kind = PathCommand2.MoveTo });
      first.Commands.Add(new PathPointCommand() { X = FormulaUtil.PointsToEmu(idesBag.Left + (offsetX + 2.0) * FormulaUtil.PixelsToPoints(idesBag.Width) / 13.2), Y = FormulaUtil.PointsToEmu(idesBag.Top + (offsetY + 5.0) * FormulaUtil.PixelsToPoints(idesBag.Height) / 13.2), Kind = PathCommand2.LnTo });
      first.Commands.Add(new PathPointCommand() { X = FormulaUtil.PointsToEmu(idesBag.Left + (offsetX + 5.0) * FormulaUtil.PixelsToPoints(idesBag.Width) / 13.2), Y = FormulaUtil.PointsToEmu(idesBag.Top + (offsetY + 0.5) * FormulaUtil.PixelsToPoints(idesBag.Height) / 13.2), Kind = PathCommand2.LnTo });
      list.Add(first);
      result.Paths = list;
      return result;
    }

    /// <summary>
    /// Draws a black filled triangle hosted in PicWidth.
    /// </summary>
    private void DrawExpandTriangle(DrawingContainer Recti, DoubleRect PicWidth, bool expanded)
    {
      FreeformScaler item = new FreeformScaler();
      item.Host = PicWidth;
      item.Paths = CreateTrianglePath(PicWidth, expanded);
      StubDrawingHost host = new StubDrawingHost();
      item.Line = new LineFormatImpl(host, null, null);
      item.Line.Solid();
      item.Line.Color.RGB = System.Drawing.Color.Black;
      item.Angle = 1.0;
      item.Fill = new FillFormat(host, null, null, null);
      item.Fill.Solid();
      item.Fill.Color.RGB = System.Drawing.Color.Black;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// expanded true gives a right-pointing triangle: the left edge runs from top-left to
    /// bottom-left, and the apex is at the right middle. Otherwise it is a right-angled triangle
    /// running bottom-left, top-right, bottom-right. All points are converted to EMU.
    /// </summary>
    private List<ShapePath> CreateTrianglePath(DoubleRect rect, bool expanded)
    {
      List<ShapePath> list = new List<ShapePath>();
      ShapePath first = new ShapePath();
      List<PathCommand> second = first.Commands;
      if (expanded)
      {
        PathPointCommand item = new PathPointCommand();
        item.X = FormulaUtil.PointsToEmu(rect.X);
        item.Y = FormulaUtil.PointsToEmu(rect.Y);
        item.Kind = PathCommand2.MoveTo;
        second.Add(item);
        PathPointCommand item2 = new PathPointCommand();
        item2.X = FormulaUtil.PointsToEmu(rect.X);
        item2.Y = FormulaUtil.PointsToEmu(rect.Y + rect.Height);
        item2.Kind = PathCommand2.LnTo;
        second.Add(item2);
        PathPointCommand item3 = new PathPointCommand();
        item3.X = FormulaUtil.PointsToEmu(rect.X + rect.Width);
        item3.Y = FormulaUtil.PointsToEmu(rect.Y + rect.Height / 2.0);
        item3.Kind = PathCommand2.LnTo;
        second.Add(item3);
        PathCloseCommand item4 = new PathCloseCommand();
        item4.Kind = PathCommand2.Close;
        second.Add(item4);
      }
      else
      {
        PathPointCommand item = new PathPointCommand();
        item.X = FormulaUtil.PointsToEmu(rect.X);
        item.Y = FormulaUtil.PointsToEmu(rect.Y + rect.Height);
        item.Kind = PathCommand2.MoveTo;
        second.Add(item);
        PathPointCommand item2 = new PathPointCommand();
        item2.X = FormulaUtil.PointsToEmu(rect.X + rect.Width);
        item2.Y = FormulaUtil.PointsToEmu(rect.Y);
        item2.Kind = PathCommand2.LnTo;
        second.Add(item2);
        PathPointCommand item3 = new PathPointCommand();
        item3.X = FormulaUtil.PointsToEmu(rect.X + rect.Width);
        item3.Y = FormulaUtil.PointsToEmu(rect.Y + rect.Height);
        item3.Kind = PathCommand2.LnTo;
        second.Add(item3);
        PathCloseCommand item4 = new PathCloseCommand();
        item4.Kind = PathCommand2.Close;
        second.Add(item4);
      }
      list.Add(first);
      return list;
    }

    /// <summary>
    /// IsFilled follows the page's BlackAndWhite option.
    /// </summary>
    private void DrawButtonImage(DrawingContainer Recti, DoubleRect PicWidth, byte[] bytes)
    {
      ImageShape item = new ImageShape(PicWidth);
      item.Outline = PicWidth;
      item.IsFilled = base.PageOptions.BlackAndWhite;
      item.ImageData = bytes;
      Recti.Elements.Add(item);
    }

    /// <summary>
    /// Maps the set and index to an IconType and opens the PNG resource named after it. The caller
    /// receives the stream and is responsible for closing it.
    /// </summary>
    internal Stream GetIconStream(IconSetType2 iconSetType, int index)
    {
      IconType iconType = IconMapping.ToIconType(new IconSetSelection() { IconSet = iconSetType, IconIndex = index });
      // The resource name embeds the enum value's name, so renaming an IconType member changes
      // which resource is looked up.
      Stream stream = ResourceTable.OpenStream("GrapeCity.Documents.Excel.Resources.ConditionalFormattingIcons." + iconType.ToString() + ".png");
      return stream;
    }

    /// <summary>
    /// Decorations are skipped for black-and-white or draft output. DrawWorksheetBackground runs
    /// before the value check because it can install the watermark as base.Visible2, which
    /// CreateValueCell then draws in the same pass. The value is drawn only when it is present and
    /// this class's Visible2 flag is false.
    /// </summary>
    protected override void OnUpdateLayout()
    {
      DrawingContainer Recti = new DrawingContainer();
      if (RowCount < 1 || ColumnCount < 1)
      {
        base.Content = null;
      }
      if (!base.PageOptions.BlackAndWhite && !base.PageOptions.Draft)
      {
        DrawingElement element = InvalidateLayout();
        if (element != null)
        {
          Recti.Elements.Add(element);
        }
      }
      DrawWorksheetBackground(Recti);
      DrawBackgroundImage(Recti);
      if (base.Visible2 != null && !Visible2)
      {
        DrawingElement element = CreateValueCell();
        if (element != null)
        {
          Recti.Elements.Add(element);
        }
      }
      this.Content = Recti;
    }

    /// <summary>
    /// Chooses a text builder by value type. A double goes to GetDescendants, and rich-text runs
    /// and strings go to their own builders. Other values become text through the error setting,
    /// TryParseValue, the number format or, for bool, upper case. Empty text draws nothing.
    /// </summary>
    private DrawingElement CreateValueCell()
    {
      CellRenderer saveCellDrawEx = this;
      if (((CellRenderBase)saveCellDrawEx).Visible2 is double)
      {
        return GetDescendants();
      }
      if (((CellRenderBase)saveCellDrawEx).Visible2 is List<RichTextRun>)
      {
        return CreateRichTextCell(saveCellDrawEx);
      }
      if (((CellRenderBase)saveCellDrawEx).Visible2 is string)
      {
        return CreateStringCell(saveCellDrawEx);
      }
      CellFormat3 Field = GetFormat(saveCellDrawEx);
      string str2 = null;
      if (((CellRenderBase)saveCellDrawEx).Visible2 is CalcError)
      {
        str2 = GetErrorText((CalcError)((CellRenderBase)saveCellDrawEx).Visible2);
      }
      else if (!Workbook.Core.TryParseValue(Field.FormatCode, ((CellRenderBase)saveCellDrawEx).Visible2, out str2))
      {
        if (!String.IsNullOrEmpty(Field.FormatCode) && String.Compare(Field.FormatCode, "General", StringComparison.OrdinalIgnoreCase) != 0)
        {
          str2 = Workbook.Book.FindNamedItem(Field.FormatCode).FormatText(((CellRenderBase)saveCellDrawEx).Visible2);
        }
        else if (((CellRenderBase)saveCellDrawEx).Visible2 is bool)
        {
          // bool.ToString gives True or False, which are upper-cased to TRUE or FALSE.
          str2 = ((CellRenderBase)saveCellDrawEx).Visible2.ToString().ToUpperInvariant();
        }
      }
      if (String.IsNullOrEmpty(str2))
      {
        return null;
      }
      DoubleSize tEXTMETRIC = CreateLayout(Field.Font);
      double hLSpiltNumber = tEXTMETRIC.Width;
      // A missing alignment is replaced on the format object itself, so the reads below need no
      // null checks.
      if (Field.Alignment == null)
      {
        Field.Alignment = new CellAlignment2();
      }
      int Int = Field.Alignment.IndentLevel;
      double Field3 = Field.Alignment.TextRotation;
      HorizontalAlignment horizontalAlignment = ResolveHorizontalAlignment(saveCellDrawEx, Field.FormatCode, ((CellRenderBase)saveCellDrawEx).Visible2);
      VerticalAlignment verticalAlignment = ResolveVerticalAlignment(saveCellDrawEx);
      DoubleRect qarect = GetContentBounds();
      // The aligned text rectangle is derived from the padded content rectangle.
      DoubleRect bqaRect = AdjustForAlignment(qarect, tEXTMETRIC, horizontalAlignment, verticalAlignment, Field3, Int, saveCellDrawEx.Parent != null);
      // The text area shrinks by the dropdown offset that DrawDropdownButton accumulated in
      // base.Width.
      if (base.Width > 0.0)
      {
        bqaRect.Inflate(-base.Width);
      }
      bool temp = (Field.Alignment != null ? Field.Alignment.WrapText : false) || horizontalAlignment == HorizontalAlignment.Distributed || horizontalAlignment == HorizontalAlignment.Justify || verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify;
      // For shrink-to-fit, wrapped text gets a wrapped element flagged ShrinkToFit. Single-line
      // text keeps its size if it fits, or else scales by room over width: 60 of room for text 88
      // wide turns an 11 font into 7.5.
      if (Field.Alignment != null && Field.Alignment.ShrinkToFit && horizontalAlignment != HorizontalAlignment.Fill)
      {
        if (temp)
        {
          return new TextElement() { Text = str2, Format = CellRenderBase.CreateCellInfo(Field.Font), FontSize = Field.Font.Size, Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(Field.Font.Color)), HorizontalAlign = horizontalAlignment, VerticalAlign = verticalAlignment, TextBounds = bqaRect, ClipBounds = qarect, IsWrapped = true, Rotation = Field.Alignment.TextRotation, ShrinkToFit = true, OriginalText = base.Children };
        }
        // Measured with the cell's font, with no rich-text runs.
        DoubleSize textSize = base.Size.CreateTypedValue(str2, Field.Font, null, false, 0.0);
        TextElement shrunk = new TextElement();
        shrunk.Text = str2;
        shrunk.Format = CellRenderBase.CreateCellInfo(Field.Font);
        if (textSize.Width < bqaRect.Width)
        {
          shrunk.FontSize = Field.Font.Size;
        }
        else
        {
          shrunk.FontSize = Field.Font.Size * bqaRect.Width / textSize.Width;
        }
        shrunk.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(Field.Font.Color));
        shrunk.HorizontalAlign = horizontalAlignment;
        shrunk.VerticalAlign = verticalAlignment;
        shrunk.TextBounds = bqaRect;
        shrunk.ClipBounds = qarect;
        shrunk.Rotation = Field.Alignment.TextRotation;
        shrunk.OriginalText = base.Children;
        return shrunk;
      }
      // Text narrower than the room is drawn at full size.
      if (base.Size.CreateTypedValue(str2, Field.Font, null, false, 0.0).Width < bqaRect.Width)
      {
        TextElement fitting = new TextElement();
        fitting.Text = str2;
        fitting.Format = CellRenderBase.CreateCellInfo(Field.Font);
        fitting.FontSize = Field.Font.Size;
        fitting.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(Field.Font.Color));
        fitting.HorizontalAlign = horizontalAlignment;
        fitting.VerticalAlign = verticalAlignment;
        fitting.TextBounds = bqaRect;
        fitting.ClipBounds = qarect;
        if (Field.Alignment != null)
        {
          fitting.Rotation = Field.Alignment.TextRotation;
        }
        fitting.OriginalText = base.Children;
        return fitting;
      }
      // Values that are too wide are replaced by '#' characters that fill the fit rectangle. For
      // example, 50 of width at 7 per character gives 7 marks. Less than one character of room
      // draws nothing.
      DoubleRect bqaRect2 = ApplyFitOffset(qarect, hLSpiltNumber, saveCellDrawEx.Parent != null);
      int num = (int)(bqaRect2.Width / hLSpiltNumber);
      if (num == 0)
      {
        return null;
      }
      str2 = new string('#', num);
      TextElement overflow = new TextElement();
      overflow.Text = str2;
      overflow.Format = CellRenderBase.CreateCellInfo(Field.Font);
      overflow.FontSize = Field.Font.Size;
      overflow.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(Field.Font.Color));
      overflow.HorizontalAlign = horizontalAlignment;
      overflow.VerticalAlign = verticalAlignment;
      overflow.TextBounds = bqaRect2;
      overflow.ClipBounds = qarect;
      if (Field.Alignment != null)
      {
        overflow.Rotation = Field.Alignment.TextRotation;
      }
      overflow.OriginalText = base.Children;
      return overflow;
    }

    /// <summary>
    /// Formats the string value through the cell's number format and removes tabs. Returns a text
    /// element that wraps, fits, shrinks or overflows within the content rectangle.
    /// </summary>
    protected DrawingElement CreateStringCell(CellRenderer saveCellDrawEx)
    {
      string Field = ((CellRenderBase)saveCellDrawEx).Visible2 as string;
      CellFormat3 Field2 = GetFormat(saveCellDrawEx);
      string str2 = null;
      if (!String.IsNullOrEmpty(Field2.FormatCode) && String.Compare(Field2.FormatCode, "General", StringComparison.OrdinalIgnoreCase) != 0)
      {
        str2 = Workbook.Book.FindNamedItem(Field2.FormatCode).FormatText((object)Field);
        if (String.IsNullOrEmpty(str2))
        {
          return null;
        }
      }
      else
      {
        str2 = Field;
      }
      // Tabs are removed after formatting, so tabs produced by the format are removed as well.
      str2 = StringHelper.RemoveTabs(str2);
      DoubleSize tEXTMETRIC = CreateLayout(Field2.Font);
      double hLSpiltNumber = tEXTMETRIC.Width;
      int Int = 0;
      double Field3 = 0.0;
      if (Field2.Alignment != null)
      {
        Int = Field2.Alignment.IndentLevel;
        Field3 = Field2.Alignment.TextRotation;
      }
      HorizontalAlignment horizontalAlignment = ResolveHorizontalAlignment(saveCellDrawEx, Field2.FormatCode, ((CellRenderBase)saveCellDrawEx).Visible2);
      VerticalAlignment verticalAlignment = ResolveVerticalAlignment(saveCellDrawEx);
      DoubleRect qarect = GetContentBounds();
      // Alignment, indent and rotation come from the cell format, with indent 0 and rotation 0
      // when it has no alignment.
      DoubleRect bqaRect = AdjustForAlignment(qarect, tEXTMETRIC, horizontalAlignment, verticalAlignment, Field3, Int, saveCellDrawEx.Parent != null);
      bool wrap = false;
      // Fill alignment never wraps and turns Distributed or Justify vertical alignment into
      // Bottom. Otherwise, WrapText or any Distributed or Justify alignment turns on wrapping.
      if (horizontalAlignment == HorizontalAlignment.Fill)
      {
        if (verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify)
        {
          verticalAlignment = VerticalAlignment.Bottom;
        }
      }
      else if ((Field2.Alignment != null ? Field2.Alignment.WrapText : false) || horizontalAlignment == HorizontalAlignment.Distributed || horizontalAlignment == HorizontalAlignment.Justify || verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify)
      {
        wrap = true;
      }
      TextElement textElement = new TextElement();
      textElement.Format = CellRenderBase.CreateCellInfo(Field2.Font);
      textElement.FontSize = Field2.Font.Size;
      TextElement stringArray = textElement;
      stringArray.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(Field2.Font.Color));
      stringArray.OriginalText = saveCellDrawEx.Children;
      stringArray.HorizontalAlign = horizontalAlignment;
      stringArray.VerticalAlign = verticalAlignment;
      stringArray.TextBounds = bqaRect;
      stringArray.ClipBounds = qarect;
      if (Field2.Alignment != null)
      {
        stringArray.Rotation = Field2.Alignment.TextRotation;
        // JustifyLastLine is copied only on this plain-string path.
        stringArray.JustifyLastLine = Field2.Alignment.JustifyLastLine;
      }
      if (saveCellDrawEx.Padding != null)
      {
        stringArray.Indent = saveCellDrawEx.Padding.s;
      }
      // Wrapped text keeps its line breaks and hands ShrinkToFit to the text element instead of
      // scaling here.
      if (wrap)
      {
        stringArray.Text = str2;
        stringArray.IsWrapped = true;
        if (Field2.Alignment != null && Field2.Alignment.ShrinkToFit)
        {
          stringArray.ShrinkToFit = true;
        }
        return stringArray;
      }
      // Unwrapped text is a single line, so breaks are removed. A string made only of breaks draws
      // nothing.
      str2 = str2.Replace("\n", "");
      if (String.IsNullOrEmpty(str2))
      {
        return null;
      }
      DoubleSize temp = base.Size.CreateTypedValue(str2, Field2.Font, null, false, 0.0);
      bool temp2 = false;
      if (Field2.Font.Name.StartsWith("@", StringComparison.Ordinal))
      {
        temp2 = true;
      }
      // Same fit tests as the caption. For example, angle 45 with room 80 and text 60 wide fits,
      // while angle 90 compares room height with text width.
      if (Field3 == 255.0 && bqaRect.Height > temp.Height * 1.1 * str2.Length
        || (!temp2 && Field3 >= 0.0 && Field3 < 90.0 && bqaRect.Width > temp.Width)
        || (!temp2 && Field3 == 90.0 && bqaRect.Height > temp.Width)
        || (!temp2 && Field3 > 90.0 && Field3 < 180.0 && bqaRect.Width > temp.Width)
        || (!temp2 && Field3 == 180.0 && bqaRect.Height > temp.Width)
        || (temp2 && Field3 >= 0.0 && Field3 < 90.0 && bqaRect.Width > temp.Height * str2.Length)
        || (temp2 && Field3 == 90.0 && bqaRect.Height > temp.Height * str2.Length)
        || (temp2 && Field3 > 90.0 && Field3 < 180.0 && bqaRect.Width > temp.Height * str2.Length)
        || (temp2 && Field3 == 180.0 && bqaRect.Height > temp.Height * str2.Length))
      {
        stringArray.Text = str2;
        return stringArray;
      }
      // Width 50 for text 100 wide halves the font size. Height 0 at rotation 255, or width 0 at
      // other angles, empties the text.
      if (Field2.Alignment != null && Field2.Alignment.ShrinkToFit && horizontalAlignment != HorizontalAlignment.Fill)
      {
        stringArray.Text = str2;
        double Field4 = 1.0;
        if (Field2.Alignment.TextRotation == 255.0)
        {
          if (bqaRect.Height == 0.0)
          {
            stringArray.Text = string.Empty;
          }
          else
          {
            Field4 = bqaRect.Height / (temp.Height * 1.5 * str2.Length);
          }
        }
        else if (Field2.Alignment.TextRotation == 90.0 || Field2.Alignment.TextRotation == 180.0)
        {
          if (bqaRect.Width == 0.0)
          {
            stringArray.Text = string.Empty;
          }
          else if (temp2)
          {
            Field4 = bqaRect.Height / (temp.Height * str2.Length);
          }
          else
          {
            Field4 = bqaRect.Height / temp.Width;
          }
        }
        else if (bqaRect.Width == 0.0)
        {
          stringArray.Text = string.Empty;
        }
        else if (temp2)
        {
          Field4 = bqaRect.Width / (temp.Height * str2.Length);
        }
        else
        {
          Field4 = bqaRect.Width / temp.Width;
        }
        stringArray.FontSize = Field2.Font.Size * Field4;
        return stringArray;
      }
      // Overflowing text keeps its natural width. When alignment left no width, its position is
      // rebuilt from qarect. For example, right edge 100, character width 8, DigitWidth 7 and
      // indent 1 put the right end at 100 - 2 - 7 = 91.
      double num = bqaRect.Left;
      double num2 = num + temp.Width;
      if (bqaRect.Width > 0.0)
      {
        if (horizontalAlignment == HorizontalAlignment.Right)
        {
          num2 = bqaRect.Right;
          num = num2 - temp.Width;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.CenterContinuous)
        {
          num = (bqaRect.Left + bqaRect.Right) / 2.0 - temp.Width / 2.0;
          num2 = num + temp.Width;
        }
      }
      else
      {
        if (horizontalAlignment == HorizontalAlignment.Right)
        {
          num2 = qarect.Right - hLSpiltNumber / 4.0 - base.DigitWidth * ((double)Int);
          num = num2 - temp.Width;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.CenterContinuous)
        {
          num = (qarect.Left + qarect.Right) / 2.0 - temp.Width / 2.0;
          num2 = num + temp.Width;
        }
        else
        {
          num = qarect.Left + hLSpiltNumber / 4.0 + base.DigitWidth * ((double)Int);
          num2 = num + temp.Width;
        }
        bqaRect = new DoubleRect(num, qarect.Top, num2 - num, qarect.Height);
      }
      double left = qarect.Left;
      double right = qarect.Right;
      double top = qarect.Top;
      double bottom = qarect.Bottom;
      // The clip is the full content rectangle, so text may run past bqaRect but not past the
      // padded cell.
      DoubleRect anchor = new DoubleRect(left, top, right - left, bottom - top);
      stringArray.Text = str2;
      stringArray.TextBounds = bqaRect;
      stringArray.ClipBounds = anchor;
      return stringArray;
    }

    /// <summary>
    /// Draws Padding.WaterMark inside a top or bottom band taken from the cell padding. Font and
    /// colour come from Padding.LabelData, defaulting to the cell font (or an 11-point default) and
    /// grey. Returns null when the band has no positive size, or when the text is empty after
    /// removing line breaks.
    /// </summary>
    private DrawingElement CreateWatermarkText(CellRenderer saveCellDrawEx)
    {
      if (Padding == null)
      {
        return null;
      }
      CellFormat3 Field = GetFormat(saveCellDrawEx);
      string text = Padding.WaterMark;
      NamedEffect effect = Padding.LabelData;
      if (effect == null)
      {
        effect = new NamedEffect();
      }
      FontStyle2 font = new FontStyle2();
      if (effect != null && effect.Fill != null)
      {
        font = effect.Fill.ToFontSpec();
        // A font size of 0 or less falls back to 11.
        if (font.Size <= 0.0)
        {
          font.Size = 11.0;
        }
      }
      else if (Field.Font != null)
      {
        font = Field.Font;
      }
      else
      {
        font = new FontStyle2() { Size = 11.0, Name = "Calibri" };
      }
      DoubleSize tEXTMETRIC = CreateLayout(font);
      ExcelColor color;
      if (effect != null && effect.Name != null)
      {
        color = ExcelColor.FromString(effect.Name);
      }
      else
      {
        color = ExcelColor.FromString("grey");
      }
      HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
      VerticalAlignment verticalAlignment = VerticalAlignment.Top;
      // Level picks the position: 1 top centre, 2 top right, 3 bottom left, 4 bottom centre, 5
      // bottom right. Any other value stays top left.
      if (effect.Level.HasValue)
      {
        switch (effect.Level.Value)
        {
          case 1:
            horizontalAlignment = HorizontalAlignment.Center;
            break;
          case 2:
            horizontalAlignment = HorizontalAlignment.Right;
            break;
          case 3:
            verticalAlignment = VerticalAlignment.Bottom;
            break;
          case 4:
            verticalAlignment = VerticalAlignment.Bottom;
            horizontalAlignment = HorizontalAlignment.Center;
            break;
          case 5:
            verticalAlignment = VerticalAlignment.Bottom;
            horizontalAlignment = HorizontalAlignment.Right;
            break;
        }
      }
      // The watermark margins and cell padding are parsed from strings with PaddingValues.Parse
      // and default to 0 on every side.
      PaddingValues margin = new PaddingValues(0);
      if (effect != null && effect.Description != null)
      {
        margin = PaddingValues.Parse(effect.Description);
      }
      PaddingValues cellMargin = new PaddingValues(0);
      if (Padding != null && Padding.CellPadding != null)
      {
        cellMargin = PaddingValues.Parse(Padding.CellPadding);
      }
      // The band height is the cell padding on that side minus the watermark margins. For example,
      // cell height 40, bottom padding 12 and margins of 2 put the band 30 below LocalBounds (40 +
      // 2 - 12) with height 8.
      DoubleRect area;
      if (verticalAlignment == VerticalAlignment.Top)
      {
        area = new DoubleRect(base.Bounds + margin.Left, base.LocalBounds + margin.Top, ((ViewModelItem)this).Width - base.Y - margin.Left - margin.Right, cellMargin.Top - margin.Top - margin.Bottom);
      }
      else
      {
        area = new DoubleRect(base.Bounds + margin.Left, base.LocalBounds + ((ViewModelItem)this).Height + margin.Top - cellMargin.Bottom, ((ViewModelItem)this).Width - base.Y - margin.Left - margin.Right, cellMargin.Bottom - margin.Top - margin.Bottom);
      }
      // Without cell padding the band has no height, so no watermark is drawn.
      if (area.Width <= 0.0 || area.Height <= 0.0)
      {
        return null;
      }
      // The band text has no rotation or indent.
      DoubleRect layoutRect = AdjustForAlignment(area, tEXTMETRIC, horizontalAlignment, verticalAlignment, 0.0, 0, saveCellDrawEx.Parent != null);
      TextElement textElement = new TextElement();
      textElement.Format = CellRenderBase.CreateCellInfo(font);
      textElement.FontSize = font.Size;
      textElement.Foreground = ApplyBlackAndWhite(Workbook.Book.GetFontInfo(color));
      textElement.HorizontalAlign = horizontalAlignment;
      textElement.VerticalAlign = verticalAlignment;
      textElement.TextBounds = layoutRect;
      text = text.Replace("\n", "");
      if (String.IsNullOrEmpty(text))
      {
        return null;
      }
      base.Size.CreateTypedValue(text, font, null, false, 0.0);
      double left = layoutRect.Left;
      double right = layoutRect.Right;
      double top = layoutRect.Top;
      double bottom = layoutRect.Bottom;
      textElement.Text = text;
      textElement.TextBounds = layoutRect;
      textElement.ClipBounds = new DoubleRect(left, top, right - left, bottom - top);
      return textElement;
    }

    /// <summary>
    /// Builds rich text as a GroupShape of runs, using rawText for measuring, fit tests and
    /// horizontal alignment. Wrapping, fitting and shrink-to-fit all produce the same kind of
    /// shape. The shrink-to-fit path passes scale 1.0, which leaves run sizes unchanged while
    /// CreateRichTextShape sets IsFlipped.
    /// </summary>
    protected DrawingElement CreateRichTextCell(CellRenderer saveCellDrawEx)
    {
      List<RichTextRun> Field = ((CellRenderBase)saveCellDrawEx).Visible2 as List<RichTextRun>;
      CellFormat3 Field2 = GetFormat(saveCellDrawEx);
      string text = saveCellDrawEx.rawText;
      DoubleSize tEXTMETRIC = CreateLayout(Field2.Font);
      double hLSpiltNumber = tEXTMETRIC.Width;
      int Int = 0;
      double Field3 = 0.0;
      if (Field2.Alignment != null)
      {
        Int = Field2.Alignment.IndentLevel;
        Field3 = Field2.Alignment.TextRotation;
      }
      HorizontalAlignment horizontalAlignment = ResolveHorizontalAlignment(saveCellDrawEx, Field2.FormatCode, saveCellDrawEx.rawText);
      VerticalAlignment verticalAlignment = ResolveVerticalAlignment(saveCellDrawEx);
      DoubleRect qarect = GetContentBounds();
      DoubleRect bqaRect = AdjustForAlignment(qarect, tEXTMETRIC, horizontalAlignment, verticalAlignment, Field3, Int, saveCellDrawEx.Parent != null);
      bool temp = false;
      if (horizontalAlignment == HorizontalAlignment.Fill)
      {
        if (verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify)
        {
          verticalAlignment = VerticalAlignment.Bottom;
        }
      }
      else if ((Field2.Alignment != null ? Field2.Alignment.WrapText : false) || horizontalAlignment == HorizontalAlignment.Distributed || horizontalAlignment == HorizontalAlignment.Justify || verticalAlignment == VerticalAlignment.Distributed || verticalAlignment == VerticalAlignment.Justify)
      {
        temp = true;
      }
      if (temp)
      {
        return CreateRichTextShape(Field, Field2, qarect, bqaRect, horizontalAlignment, verticalAlignment, saveCellDrawEx.Children, Field3, temp);
      }
      // rawText is read here, so it should hold the text of the runs, as SetText stores it.
      text = text.Replace("\n", "");
      if (String.IsNullOrEmpty(text))
      {
        return null;
      }
      // Rich text passes the run list to the measurement, unlike the string path, which passes
      // null.
      DoubleSize tEXTMETRIC2 = base.Size.CreateTypedValue(text, Field2.Font, ((CellRenderBase)saveCellDrawEx).Visible2, false, 0.0);
      bool temp2 = false;
      if (Field2.Font.Name.StartsWith("@", StringComparison.Ordinal))
      {
        temp2 = true;
      }
      if (Field3 == 255.0 && bqaRect.Height > tEXTMETRIC2.Height * 1.1 * text.Length
        || (!temp2 && Field3 >= 0.0 && Field3 < 90.0 && bqaRect.Width > tEXTMETRIC2.Width)
        || (!temp2 && Field3 == 90.0 && bqaRect.Height > tEXTMETRIC2.Width)
        || (!temp2 && Field3 > 90.0 && Field3 < 180.0 && bqaRect.Width > tEXTMETRIC2.Width)
        || (!temp2 && Field3 == 180.0 && bqaRect.Height > tEXTMETRIC2.Width)
        || (temp2 && Field3 >= 0.0 && Field3 < 90.0 && bqaRect.Width > tEXTMETRIC2.Height * text.Length)
        || (temp2 && Field3 == 90.0 && bqaRect.Height > tEXTMETRIC2.Height * text.Length)
        || (temp2 && Field3 > 90.0 && Field3 < 180.0 && bqaRect.Width > tEXTMETRIC2.Height * text.Length)
        || (temp2 && Field3 == 180.0 && bqaRect.Height > tEXTMETRIC2.Height * text.Length))
      {
        return CreateRichTextShape(Field, Field2, qarect, bqaRect, horizontalAlignment, verticalAlignment, saveCellDrawEx.Children, Field3, temp);
      }
      if (Field2.Alignment != null && Field2.Alignment.ShrinkToFit && horizontalAlignment != HorizontalAlignment.Fill)
      {
        if (Field2.Alignment.TextRotation == 255.0)
        {
          if (bqaRect.Height == 0.0)
          {
            text = string.Empty;
          }
        }
        else if (Field2.Alignment.TextRotation == 90.0 || Field2.Alignment.TextRotation == 180.0)
        {
          if (bqaRect.Width == 0.0)
          {
            text = string.Empty;
          }
        }
        else if (bqaRect.Width == 0.0)
        {
          text = string.Empty;
        }
        if (String.IsNullOrEmpty(text))
        {
          return null;
        }
        // Zero room empties the text and returns null instead of a shape.
        return CreateRichTextShape(Field, Field2, qarect, bqaRect, horizontalAlignment, verticalAlignment, saveCellDrawEx.Children, Field3, temp, 1.0);
      }
      // Text that does not fit gets its natural-width rectangle the same way as in
      // CreateStringCell, and the shape is anchored to the full content rectangle.
      double num = bqaRect.Left;
      double num2 = num + tEXTMETRIC2.Width;
      if (bqaRect.Width > 0.0)
      {
        if (horizontalAlignment == HorizontalAlignment.Right)
        {
          num2 = bqaRect.Right;
          num = num2 - tEXTMETRIC2.Width;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.CenterContinuous)
        {
          num = (bqaRect.Left + bqaRect.Right) / 2.0 - tEXTMETRIC2.Width / 2.0;
          num2 = num + tEXTMETRIC2.Width;
        }
      }
      else
      {
        if (horizontalAlignment == HorizontalAlignment.Right)
        {
          num2 = qarect.Right - hLSpiltNumber / 4.0 - base.DigitWidth * ((double)Int);
          num = num2 - tEXTMETRIC2.Width;
        }
        else if (horizontalAlignment == HorizontalAlignment.Center || horizontalAlignment == HorizontalAlignment.CenterContinuous)
        {
          num = (qarect.Left + qarect.Right) / 2.0 - tEXTMETRIC2.Width / 2.0;
          num2 = num + tEXTMETRIC2.Width;
        }
        else
        {
          num = qarect.Left + hLSpiltNumber / 4.0 + base.DigitWidth * ((double)Int);
          num2 = num + tEXTMETRIC2.Width;
        }
        bqaRect = new DoubleRect(num, qarect.Top, num2 - num, qarect.Height);
      }
      double left = qarect.Left;
      double right = qarect.Right;
      double top = qarect.Top;
      double bottom = qarect.Bottom;
      DoubleRect stringa = new DoubleRect(left, top, right - left, bottom - top);
      return CreateRichTextShape(Field, Field2, stringa, bqaRect, horizontalAlignment, verticalAlignment, saveCellDrawEx.Children, Field3, temp);
    }

    /// <summary>
    /// Builds one line with one span per run, under settings that hold a clone of the cell format
    /// with the given alignment, wrap and angle. ShrinkToFit sets IsFlipped. A scale of 0 leaves
    /// run sizes unchanged; any other value multiplies them.
    /// </summary>
    private GroupShape CreateRichTextShape(List<RichTextRun> fonts, CellFormat3 cell, DoubleRect icesOriginalRect, DoubleRect bqaLayoutRect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, string backgroundImage, double rotation, bool multiLine, double scale = 0.0)
    {
      GroupShape temp2 = new GroupShape();
      PathSettings temp3 = new PathSettings();
      temp3.Angle = rotation;
      // A missing alignment is created on the cell format itself before cloning, so the clone
      // always has one to override.
      if (cell.Alignment == null)
      {
        cell.Alignment = new CellAlignment2();
      }
      temp3.Style = cell.Clone();
      temp3.Style.Alignment.HorizontalAlign = horizontalAlignment;
      temp3.Style.Alignment.VerticalAlign = verticalAlignment;
      temp3.Style.Alignment.WrapText = multiLine;
      if (cell.Alignment != null && cell.Alignment.ShrinkToFit)
      {
        temp3.IsFlipped = true;
      }
      List<TextLine> lines = new List<TextLine>();
      TextLine item = new TextLine();
      TextRun run = new TextRun(temp3);
      item.Start = run;
      item.Runs = new List<TextSpan>();
      foreach (RichTextRun item2 in fonts)
      {
        TextSpan item3 = new TextSpan();
        CharacterFormat charFormat = new CharacterFormat(item.Start);
        // Each run's font is cloned and has defaults applied. Runs with any flags set get the
        // default style's size and an Auto colour where these are missing, then all flags are
        // marked. Runs with no flags keep the character format taken from the line start.
        FontStyle2 cellFont = item2.Font.Clone();
        cellFont.ApplyDefaults();
        if (cellFont.Flags != FontParts.None)
        {
          if ((cellFont.Flags & FontParts.Size) != FontParts.Size)
          {
            // The size comes from defined style 0 of the workbook, reached through the page held
            // in base.IsGroup.
            cellFont.Size = base.IsGroup.Context.Workbook.GetDefinedStyle(0).Font.Size;
            cellFont.Flags |= FontParts.Size;
          }
          if ((cellFont.Flags & FontParts.Color) != FontParts.Color)
          {
            cellFont.Color = new ExcelColor();
            cellFont.Color.Kind = ColorKind.Auto;
            cellFont.Color.Flags = ColorParts.All;
            cellFont.Flags |= FontParts.Color;
          }
          cellFont.Flags = FontParts.All;
          charFormat.CharFormat = cellFont;
        }
        // Colours are converted to RGB for every run, whichever branch set them.
        charFormat.CharFormat.Color = ToRgbColor(charFormat.CharFormat.Color);
        if (scale != 0.0)
        {
          charFormat.CharFormat.Size = charFormat.CharFormat.Size * scale;
        }
        item3.Format = charFormat;
        item3.Text = item2.Text;
        item.Runs.Add(item3);
      }
      lines.Add(item);
      temp2.Settings = temp3;
      temp2.Figures = lines;
      // Anchor receives the outer rectangle and Transform the aligned text rectangle. Label
      // carries the Children text passed in.
      temp2.Anchor = icesOriginalRect;
      temp2.Transform = bqaLayoutRect;
      temp2.Label = backgroundImage;
      return temp2;
    }

    /// <summary>
    /// RGB colours pass through unchanged. Kind 0 becomes the Color2.ap value, and other kinds
    /// become the colour resolved by the workbook. Flags are kept.
    /// </summary>
    private ExcelColor ToRgbColor(ExcelColor color)
    {
      if (color.Kind == ColorKind.RGB)
      {
        return color;
      }
      ExcelColor hLFont = new ExcelColor();
      hLFont.Flags = color.Flags;
      hLFont.Kind = ColorKind.RGB;
      if ((byte)color.Kind == 0)
      {
        hLFont.Value = Color2.ap.fl;
      }
      else
      {
        hLFont.Value = Workbook.Book.GetFontInfo(color).fl;
      }
      return hLFont;
    }

    /// <summary>
    /// Error text follows the page's PrintErrors setting. Blank returns an empty string, which
    /// makes CreateValueCell draw nothing.
    /// </summary>
    private string GetErrorText(CalcError error)
    {
      switch (base.PageOptions.PrintErrors)
      {
        case PrintErrors.Blank:
          return string.Empty;
        case PrintErrors.Dash:
          return "--";
        case PrintErrors.NA:
          return "#N/A";
        default:
          return CalcErrorHelpers.ToDisplayText(error);
      }
    }

    /// <summary>
    /// Aligns the full cell rectangle, without padding, to the left and centre with the cell's
    /// indent, no rotation and the icon flag off. The result is where the dropdown glyphs start.
    /// </summary>
    private DoubleRect GetDropdownBounds(CellRenderer saveCellDrawEx)
    {
      CellFormat3 Field = GetFormat(saveCellDrawEx);
      DoubleSize tEXTMETRIC = CreateLayout(Field.Font);
      int Int = 0;
      if (Field.Alignment != null)
      {
        Int = Field.Alignment.IndentLevel;
      }
      DoubleRect idesBag = new DoubleRect(base.Bounds, base.LocalBounds, ((ViewModelItem)this).Width - base.Y, ((ViewModelItem)this).Height);
      return AdjustForAlignment(idesBag, tEXTMETRIC, HorizontalAlignment.Left, VerticalAlignment.Center, 0.0, Int, false);
    }

    /// <summary>
    /// Acts only when the watermark text is non-empty, reading Decoration through
    /// IntegerValue.ToIntOrZero. Decoration 1 or 2 on an empty cell makes the watermark the cell
    /// value and returns without drawing band text. Otherwise band text is drawn for Decoration 0,
    /// or for 2 when a value exists. Because &amp;&amp; binds before ||, a present value with
    /// Decoration 1 draws nothing.
    /// </summary>
    public void DrawWorksheetBackground(DrawingContainer Recti)
    {
      if (Padding != null && !String.IsNullOrEmpty(Padding.WaterMark))
      {
        NamedEffect Field = Padding.LabelData;
        if (Field == null)
        {
          Field = new NamedEffect();
        }
        if (base.Visible2 == null)
        {
          if (IntegerValue.ToIntOrZero(Field.Decoration) == 2 || IntegerValue.ToIntOrZero(Field.Decoration) == 1)
          {
            base.Visible2 = Padding.WaterMark;
            if (base.X != null)
            {
              // Changes the colour on base.X's font before returning, when base.X exists.
              base.X.Font.Color = ExcelColor.FromString("Gray");
            }
            return;
          }
        }
        if (base.Visible2 != null && IntegerValue.ToIntOrZero(Field.Decoration) == 2 || IntegerValue.ToIntOrZero(Field.Decoration) == 0)
        {
          DrawingElement element = CreateWatermarkText(this);
          if (element != null)
          {
            Recti.Elements.Add(element);
          }
        }
      }
    }

    /// <summary>
    /// Draws the background image over LocalBounds once IsRenderable passes. Formats other than ICO
    /// and SVG are re-encoded as PNG unless the layout is Stretch or Zoom. An image with no bytes
    /// is still added, without data.
    /// </summary>
    internal void DrawBackgroundImage(DrawingContainer Recti)
    {
      if (Padding != null && Padding.BackgroundImage != null)
      {
        if (!Padding.BackgroundImage.IsRenderable())
        {
          return;
        }
        ImageShape item = new ImageShape(((ViewModelItem)this).LocalBounds);
        item.Anchor = ((ViewModelItem)this).LocalBounds;
        if (Padding.BackgroundImage.Bytes != null)
        {
          PictureFormat temp1 = Padding.BackgroundImage.Format;
          byte[] temp2 = Padding.BackgroundImage.Bytes;
          if (temp1 != PictureFormat.ICO && temp1 != PictureFormat.SVG && Padding.ImageLayout != BackgroundImageLayout.Stretch && Padding.ImageLayout != BackgroundImageLayout.Zoom)
          {
            temp2 = ConvertToPng(temp2);
            temp1 = PictureFormat.PNG;
          }
          item.ImageData = temp2;
          item.ImageKind = ToImageType(temp1);
          item.Layout = ToImageLayout(Padding.ImageLayout);
        }
        Recti.Elements.Add(item);
      }
    }

    /// <summary>
    /// Unknown formats fall back to JPG.
    /// </summary>
    private static GrapeCity.Documents.Excel.Drawing.ImageType ToImageType(PictureFormat format)
    {
      switch (format)
      {
        case PictureFormat.PNG:
          return GrapeCity.Documents.Excel.Drawing.ImageType.PNG;
        case PictureFormat.JPEG:
          return GrapeCity.Documents.Excel.Drawing.ImageType.JPEG;
        case PictureFormat.JPG:
          return GrapeCity.Documents.Excel.Drawing.ImageType.JPG;
        case PictureFormat.GIF:
          return GrapeCity.Documents.Excel.Drawing.ImageType.GIF;
        case PictureFormat.SVG:
          return GrapeCity.Documents.Excel.Drawing.ImageType.SVG;
        case PictureFormat.ICO:
          return GrapeCity.Documents.Excel.Drawing.ImageType.ICO;
        case PictureFormat.EMF:
          return GrapeCity.Documents.Excel.Drawing.ImageType.EMF;
        case PictureFormat.WMF:
          return GrapeCity.Documents.Excel.Drawing.ImageType.WMF;
        default:
          return GrapeCity.Documents.Excel.Drawing.ImageType.JPG;
      }
    }

    /// <summary>
    /// Unknown layouts fall back to Stretch.
    /// </summary>
    private static GrapeCity.Documents.Excel.Drawing.ImageLayout ToImageLayout(BackgroundImageLayout layout)
    {
      switch (layout)
      {
        case BackgroundImageLayout.Stretch:
          return GrapeCity.Documents.Excel.Drawing.ImageLayout.Stretch;
        case BackgroundImageLayout.Center:
          return GrapeCity.Documents.Excel.Drawing.ImageLayout.Center;
        case BackgroundImageLayout.Zoom:
          return GrapeCity.Documents.Excel.Drawing.ImageLayout.Zoom;
        case BackgroundImageLayout.None:
          return GrapeCity.Documents.Excel.Drawing.ImageLayout.None;
        default:
          return GrapeCity.Documents.Excel.Drawing.ImageLayout.Stretch;
      }
    }

    /// <summary>
    /// Decodes the bytes, sets the bitmap DPI from FormulaUtil.GetDpi and re-encodes the image as
    /// PNG in memory. Decoding errors are not caught here.
    /// </summary>
    private static byte[] ConvertToPng(byte[] imageBytes)
    {
      Image image = Image.FromBytes(imageBytes, 0);
      GrapeCity.Documents.Imaging.GcBitmap bitmap = image.ToGcBitmap();
      bitmap.ApplyLicenseKey(GrapeCity.Documents.Excel.Drawing.PictureFormat.LicenseKey);
      bitmap.SetDpi((float)FormulaUtil.GetDpi());
      MemoryStream ms = new MemoryStream();
      bitmap.SaveAsPng(ms, null);
      ms.Position = 0;
      byte[] retval = ms.ToArray();
      ms.Dispose();
      return retval;
    }

    /// <summary>
    /// Shrinks the rectangle by the padding inset on each side: 100 by 20 with insets 2, 1, 2, 1
    /// becomes 96 by 18 starting at (2, 1). The caller's rectangle is unchanged because DoubleRect
    /// is a struct.
    /// </summary>
    public DoubleRect GetContentBounds(DoubleRect pf)
    {
      PaddingValues margins = GetPaddingInsets();
      pf.InflateEdges(-margins.Left, -margins.Top, -margins.Right, -margins.Bottom);
      return pf;
    }
  }
}
