/*
 * Converts formatting in both directions between the export's Style model and SharpCells ranges.
 * GetStyleFromRange reads a range into a Style by chaining immutable SetBorder calls, and
 * SetStyleToRange writes a Style back onto a range. Borders are bridged two ways: a SharpCells
 * line style becomes a LineStyle plus a weight in points, and on the way back the weight is
 * rounded to pixels at 96 per inch to pick a SharpCells style.
 */
using System;
using System.Drawing;
using GrapeCity.SharpCells;
using BorderLineStyle = GrapeCity.SharpCells.BorderLineStyle;
using BordersIndex = GrapeCity.SharpCells.BordersIndex;
using Font = GrapeCity.SharpCells.Font;
using GAFont = System.Drawing.Font;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
  internal static class ExcelStyleConverter
  {
    private const string NoWrap = "NoWrap";
    const int POINTSPERINCH = 72;

    /// <summary>
    /// Only the font name and size are read, so bold, italic, underline and strikeout are not
    /// carried into the font. Alignment, indent and angle keep the Style defaults.
    /// </summary>
    public static Style GetStyleFromRange(Range range)
    {
      var font = new System.Drawing.Font(range.Font.Name, (float)range.Font.Size);
      var fontColor = range.Font.Color;
      var backgroundColor = range.Interior.Color;
      var wrapMode = WrapMode.WordWrap;
      // Any WrapText value other than False is read as word wrap.
      if (range.WrapText == BooleanWrapper.False)
        wrapMode = WrapMode.NoWrap;
      // Borders start empty and are filled per side below; border weights are derived from each
      // side's line style on the range.
      var style = new Style(font, fontColor, backgroundColor, new Borders(), range.NumberFormat, wrapMode);

      foreach (BorderIndex borderIndex in Enum.GetValues(typeof(BorderIndex)))
      {
        style = SetBorderAsAtRange(style, range, borderIndex);
      }

      return style;
    }
    /// <summary>
    /// The written style depends on both the Border's style and its weight. For example, a Solid
    /// border of 1.5 pt becomes Medium.
    /// </summary>
    internal static void SetBorders(Borders borders, Range range)
    {
      foreach (BorderIndex borderIndex in Enum.GetValues(typeof(BorderIndex)))
      {
        BordersIndex idx = GetSharpCellsBorderIndex(borderIndex);
        var lineStyle = GetSharpCellsLineStyle(borders[borderIndex].LineStyle, borders[borderIndex].LineWeight);
        range.Borders[idx].LineStyle = lineStyle;
        range.Borders[idx].Color = borders[borderIndex].Color;
      }
    }
    internal static void SetBorder(Range range, BorderIndex index, Border border)
    {
      BordersIndex idx = GetSharpCellsBorderIndex(index);
      BorderLineStyle lineStyle = GetSharpCellsLineStyle(border.LineStyle,
          border.LineWeight);
      range.Borders[idx].LineStyle = lineStyle;
      range.Borders[idx].Color = border.Color;
    }


    /// <summary>
    /// The range gives only a SharpCells line style per side, so the weight is rebuilt from that
    /// style. Each of the three steps returns a new Style, so the result has to be reassigned every
    /// time.
    /// </summary>
    private static Style SetBorderAsAtRange(Style style, Range range, BorderIndex index)
    {
      BordersIndex idx = GetSharpCellsBorderIndex(index);
      LineStyle lineStyle = GetDocumentModelLineStyle(range.Borders[idx].LineStyle);
      var color = range.Borders[idx].Color;
      style = style.SetBorder(index, style.GetBorder(index).SetLineStyle(lineStyle));
      style = style.SetBorder(index, style.GetBorder(index).SetColor(color));
      style = style.SetBorder(index, style.GetBorder(index).SetLineWeight(GetDocumentModelLineWeight(range.Borders[idx].LineStyle)));
      return style;
    }

    public static void SetStyleToRange(Range range, Style style)
    {
      if (style == null)
        return;

      Borders borders = style.Borders;
      Range borderAdjustmentRange = range;

      SetBorders(borders, borderAdjustmentRange);

      Font font = range.Font;
      string fontName = style.Font.Name;
      font.Name = fontName;
      Font font2 = range.Font;
      Color fontColor = style.FontColor;
      font2.Color = fontColor;
      range.Font.Size = style.Font.Size;
      range.Font.Bold = style.Font.Bold;
      range.Font.Italic = style.Font.Italic;
      // Underline is only switched on. A style without underline leaves the range's existing
      // underline setting in place.
      if (style.Font.Underline)
        range.Font.Underline = UnderlineStyle.Single;
      range.Font.Strikethrough = style.Font.Strikeout;

      // A Transparent background leaves the range's fill as it is rather than clearing it.
      if (style.BackgroundColor != Color.Transparent)
        range.Interior.Color = style.BackgroundColor;
      range.HorizontalAlignment = style.HAlign;
      range.VerticalAlignment = style.VAlign;
      // Indent and orientation are written only when the style sets them, so null keeps the
      // range's current values.
      if (style.IndentLevel != null)
        range.IndentLevel = style.IndentLevel.Value;

      // This compares the enum's name as text, so only WrapMode.NoWrap turns wrapping off and
      // every other mode turns it on.
      range.WrapText = style.WrapMode.ToString().Equals(NoWrap) ? BooleanWrapper.False : BooleanWrapper.True;
      range.NumberFormat = style.NumberFormat;

      if (style.Angle != null)
      {
        range.Orientation = style.Angle.Value;
      }
    }



    internal static BordersIndex GetSharpCellsBorderIndex(BorderIndex index)
    {
      switch (index)
      {
        case BorderIndex.Top:
          return BordersIndex.Top;
        case BorderIndex.Bottom:
          return BordersIndex.Bottom;
        case BorderIndex.Left:
          return BordersIndex.Left;
        case BorderIndex.Right:
          return BordersIndex.Right;
        default:
          return BordersIndex.Top;
      }
    }

    /// <summary>
    /// The weight is first rounded to whole pixels, and only Dashed and Solid depend on it. For
    /// example, 0.75 pt gives 1 px and Thin or Dashed; 1.5 pt gives 2 px and Medium or
    /// MediumDashed; 2.25 pt gives 3 px and Thick.
    /// </summary>
    internal static BorderLineStyle GetSharpCellsLineStyle(LineStyle lineStyle,
        double lineWeightInPoints)
    {
      switch (lineStyle)
      {
        case LineStyle.Dashed:
          var lineWeight = PointsToPixels(lineWeightInPoints);
          if (lineWeight <= 1)
          {
            return BorderLineStyle.Dashed;
          }
          else
          {
            return BorderLineStyle.MediumDashed;
          }

        case LineStyle.Dotted:
          return BorderLineStyle.Dotted;
        case LineStyle.Double:
          return BorderLineStyle.Double;
        case LineStyle.Solid:
          var lineWeight1 = PointsToPixels(lineWeightInPoints);
          if (lineWeight1 <= 1)
          {
            return BorderLineStyle.Thin;
          }

          if (lineWeight1 <= 2)
          {
            return BorderLineStyle.Medium;
          }

          return BorderLineStyle.Thick;
        case LineStyle.DashDot:
          return BorderLineStyle.DashDot;
        case LineStyle.DashDotDot:
          return BorderLineStyle.DashDotDot;
        case LineStyle.Transparent:
          // Transparent, and any unlisted style such as Default, produce no line.
          return BorderLineStyle.None;
        default:
          return BorderLineStyle.None;
      }
    }

    /// <summary>
    /// Math.Round uses banker's rounding by default. For example, 1.125 pt gives 1.5 px, which
    /// rounds to 2.
    /// </summary>
    private static int PointsToPixels(double points)
    {
      return (int)Math.Round(points / (double)POINTSPERINCH * 96.0);
    }
    private static double PixelsToPoints(int pixels)
    {
      return pixels / 96.0 * POINTSPERINCH;
    }

    /// <summary>
    /// Mirrors the pixel thresholds above. Thick gives 2.25 pt, the medium family 1.5 pt, and every
    /// other style, None included, 0.75 pt. Converting back therefore yields 3, 2 or 1 px.
    /// </summary>
    internal static double GetDocumentModelLineWeight(BorderLineStyle lineStyle)
    {
      switch (lineStyle)
      {
        case BorderLineStyle.Thick:
          return PixelsToPoints(3);
        case BorderLineStyle.Medium:
        case BorderLineStyle.MediumDashDot:
        case BorderLineStyle.SlantedMediumDashDot:
        case BorderLineStyle.MediumDashDotDot:
        case BorderLineStyle.MediumDashed:
          return PixelsToPoints(2);
        default:
          return PixelsToPoints(1);
      }
    }
    /// <summary>
    /// Styles not listed here become Default, and GetSharpCellsLineStyle writes Default as None.
    /// </summary>
    internal static LineStyle GetDocumentModelLineStyle(BorderLineStyle lineStyle)
    {
      switch (lineStyle)
      {
        case BorderLineStyle.Dashed:
        case BorderLineStyle.MediumDashed:
          return LineStyle.Dashed;
        case BorderLineStyle.Double:
          return LineStyle.Double;
        case BorderLineStyle.Dotted:
          return LineStyle.Dotted;
        case BorderLineStyle.Medium:
        case BorderLineStyle.Thin:
        case BorderLineStyle.Thick:
          return LineStyle.Solid;
        case BorderLineStyle.DashDot:
          return LineStyle.DashDot;
        case BorderLineStyle.DashDotDot:
          return LineStyle.DashDotDot;
        case BorderLineStyle.None:
          return LineStyle.Transparent;
        default:
          return LineStyle.Default;
      }
    }

  }
}
