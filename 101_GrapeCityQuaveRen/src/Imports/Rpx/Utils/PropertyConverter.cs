/*
 * Converts section-report controls and their properties into the page-report model: lengths,
 * borders, colors, fonts, line geometry, images, rich text, number formats, data-field references
 * and running summaries. All members are stateless static helpers, so they can be called in any
 * order. Most produce an ExpressionInfo from literal text or from a built "=" expression, using
 * invariant-culture number formatting for lengths and sizes. Values that cannot be mapped fall
 * back to a fixed default (Inherit, Center, Auto, RoundRect, AutoSize or an unchanged input), and
 * most of these fallbacks write a trace warning naming the item. Lengths start in inches and
 * become twips, points or centimeters through the shared conversion constants.
 */
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RdlLength = GrapeCity.QuaveRen.PageReportModel.Length;
using RdlLine = GrapeCity.QuaveRen.PageReportModel.Line;
using SrLine = GrapeCity.QuaveRen.SectionReportModel.Line;
using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
using VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
  internal static class PropertyConverter
  {
    /// <summary>
    /// Style value written for absent or unrecognized border and line styles, and the default
    /// border width for any style that is not a thick variant.
    /// </summary>
    private const string Inherit = "Inherit";

    /// <summary>
    /// 1440 twips equal one inch; InchesToLength scales by this before building a Length.
    /// </summary>
    private const int TwipsPerInch = 1440;
    private const int PointsPerInch = 72;
    private const float CmsPerInch = 2.54f;
    private const float PointsPerUnit = 0.864f;

    #region Expressions

    /// <summary>
    /// The enum member name becomes the expression text as is, so the page-report side must accept
    /// the same names.
    /// </summary>
    internal static ExpressionInfo ConvertWrapMode(WrapMode wrapMode)
    {
      return ExpressionInfo.FromString(wrapMode.ToString());
    }

    internal static ExpressionInfo ConvertAlignment(TextAlignment textAlignment)
    {
      return ExpressionInfo.FromString(textAlignment.ToString());
    }

    internal static ExpressionInfo ConvertVerticalAlignment(VerticalTextAlignment textAlignment)
    {
      return ExpressionInfo.FromString(textAlignment.ToString());
    }

    /// <summary>
    /// Turns a ReportInfo format string ("Page {PageNumber} of {PageCount}", "{RunDateTime:d}")
    /// into an expression joining its text with the page-report globals.
    /// </summary>
    internal static ExpressionInfo ConvertFormatString(string formatString, string itemName)
    {
      // Collects quoted literal chunks and global references in source order; they are joined with
      // " & " at the end.
      var parts = new List<string>();
      int last = 0;
      // A null format string is treated as empty, which yields the expression ="" below.
      formatString = formatString ?? string.Empty;
      // Only the three known tokens are rewritten; any other braces stay in the literal text.
      // Group 2 holds an optional ":format" suffix.
      foreach (Match match in Regex.Matches(formatString, @"\{(PageNumber|PageCount|RunDateTime)(:[^}]*)?\}"))
      {
        // Text between the previous token and this one becomes a quoted literal, e.g. "Page " in
        // "Page {PageNumber} of {PageCount}".
        if (match.Index > last)
          parts.Add(QuoteText(formatString.Substring(last, match.Index - last)));
        // Maps tokens to globals: PageNumber to PageNumber, PageCount to TotalPages, and
        // RunDateTime to ExecutionTime, wrapped in Format when a non-empty suffix follows the
        // colon, e.g. {RunDateTime:d} gives Format(Globals!ExecutionTime, "d").
        if (match.Groups[1].Value == "PageNumber")
          parts.Add("Globals!PageNumber");
        else if (match.Groups[1].Value == "PageCount")
          parts.Add("Globals!TotalPages");
        else
          parts.Add(match.Groups[2].Length > 1 ? "Format(Globals!ExecutionTime, " + QuoteText(match.Groups[2].Value.Substring(1)) + ")" : "Globals!ExecutionTime");
        // Advances past the whole token, braces and suffix included, so the next literal starts
        // right after it.
        last = match.Index + match.Length;
      }
      // Adds any trailing text; an input with no tokens and no text still gets one empty literal
      // so the joined expression is never just "=". Full trace: "Page {PageNumber} of {PageCount}"
      // gives ="Page " & Globals!PageNumber & " of " & Globals!TotalPages.
      if (last < formatString.Length || parts.Count == 0)
        parts.Add(QuoteText(formatString.Substring(last)));
      return ExpressionInfo.FromString("=" + string.Join(" & ", parts));
    }

    /// <summary>
    /// Wraps text in double quotes and doubles any embedded quote, e.g. say "hi" becomes "say
    /// ""hi""".
    /// </summary>
    private static string QuoteText(string text)
    {
      return "\"" + text.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// Builds a running-summary expression from a bound data field. The summary function enum is
    /// written by name as the RunningValue aggregate, and the scope follows the summary type: page,
    /// whole data set (Nothing) or a named group.
    /// </summary>
    internal static ExpressionInfo ConvertSummaries(ExpressionInfo dataField, SectionReportModel.SummaryFunc summaryFunc,
      string summaryGroup, SectionReportModel.SummaryRunning summaryRunning, SectionReportModel.SummaryType summaryType, string itemName)
    {
      // Expressions that do not reference Fields! are returned unchanged, since there is no field
      // to aggregate.
      if (dataField.Expression.IndexOf("Fields!") == -1)
      {
        return dataField;
      }
      // Drops the leading "=" so the field expression can be nested inside RunningValue(...).
      var summaryField = dataField.ToString().Substring(1);
      if (summaryType == SectionReportModel.SummaryType.None)
      {
        return dataField;
      }
      // Page counts ignore the data field entirely: a non-running count becomes the total pages, a
      // group count the page number within the section, and an all-running count the overall page
      // number.
      if (summaryType == SectionReportModel.SummaryType.PageCount)
      {
        switch (summaryRunning)
        {
          case SectionReportModel.SummaryRunning.None:
            return ExpressionInfo.FromString("=Globals!TotalPages");
          case SectionReportModel.SummaryRunning.Group:
            return ExpressionInfo.FromString("=Globals!PageNumberInSection");
          case SectionReportModel.SummaryRunning.All:
            return ExpressionInfo.FromString("=Globals!PageNumber");
          default:
            Trace.TraceWarning(Strings.SummaryNotSupported, itemName);
            return ExpressionInfo.FromString("=Globals!PageNumber");
        }
      }
      // Page totals accumulate the field with Globals!PageNumber as the RunningValue scope.
      if (summaryType == SectionReportModel.SummaryType.PageTotal)
      {
        switch (summaryRunning)
        {
          case SectionReportModel.SummaryRunning.None:
            return ExpressionInfo.FromString("=RunningValue(" + summaryField + "," + summaryFunc + ", Globals!PageNumber)");
          case SectionReportModel.SummaryRunning.Group:
          case SectionReportModel.SummaryRunning.All:
            return ExpressionInfo.FromString("=RunningValue(" + summaryField + "," + summaryFunc + ", Globals!PageNumber)");
          default:
            Trace.TraceWarning(Strings.SummaryNotSupported, itemName);
            return dataField;
        }
      }
      // Grand totals use Nothing as the scope, i.e. the whole data set; group and all running
      // modes still produce that expression but log a warning.
      if (summaryType == SectionReportModel.SummaryType.GrandTotal)
      {
        switch (summaryRunning)
        {
          case SectionReportModel.SummaryRunning.None:
            return ExpressionInfo.FromString("=RunningValue(" + summaryField + "," + summaryFunc + ", Nothing)");
          case SectionReportModel.SummaryRunning.Group:
          case SectionReportModel.SummaryRunning.All:
            Trace.TraceWarning(Strings.SummaryNotSupported, itemName);
            return ExpressionInfo.FromString("=RunningValue(" + summaryField + "," + summaryFunc + ", Nothing)");
          default:
            Trace.TraceWarning(Strings.SummaryNotSupported, itemName);
            return dataField;
        }
      }
      // Subtotals scope to the named summary group, or to "DataSet1" when none is given. Trace:
      // field =Fields!Amount.Value, function Sum, empty group gives
      // =RunningValue(Fields!Amount.Value,Sum, "DataSet1").
      if (summaryType == SectionReportModel.SummaryType.SubTotal)
      {
        var group = String.IsNullOrEmpty(summaryGroup) ? "DataSet1" : summaryGroup;
        return ExpressionInfo.FromString("=RunningValue(" + summaryField + "," + summaryFunc + ", \"" + group + "\")");
      }
      return dataField;
    }

    #endregion Expressions

    /// <summary>
    /// Each side is handled the same way: style, then color only when the side has a line (so a
    /// None side keeps whatever color the style already had), then a width taken from the style's
    /// thickness variant.
    /// </summary>
    internal static void ConvertBorder(Border border, Style style, string itemName)
    {
      style.BorderStyle.Top = ConvertBorderStyle(border.TopStyle, itemName);
      if (border.TopStyle != BorderLineStyle.None)
      {
        style.BorderColor.Top = ConvertColor(border.TopColor);
      }
      style.BorderWidth.Top = ConvertBorderWidth(border.TopStyle);

      style.BorderStyle.Bottom = ConvertBorderStyle(border.BottomStyle, itemName);
      if (border.BottomStyle != BorderLineStyle.None)
      {
        style.BorderColor.Bottom = ConvertColor(border.BottomColor);
      }
      style.BorderWidth.Bottom = ConvertBorderWidth(border.BottomStyle);

      style.BorderStyle.Left = ConvertBorderStyle(border.LeftStyle, itemName);
      if (border.LeftStyle != BorderLineStyle.None)
      {
        style.BorderColor.Left = ConvertColor(border.LeftColor);
      }
      style.BorderWidth.Left = ConvertBorderWidth(border.LeftStyle);

      style.BorderStyle.Right = ConvertBorderStyle(border.RightStyle, itemName);
      if (border.RightStyle != BorderLineStyle.None)
      {
        style.BorderColor.Right = ConvertColor(border.RightColor);
      }
      style.BorderWidth.Right = ConvertBorderWidth(border.RightStyle);
    }

    /// <summary>
    /// Produces an HTML color string; when it comes back in rgb(r,g,b) form, it is rebuilt as
    /// uppercase hex, e.g. rgb(255,0,16) becomes #FF0010.
    /// </summary>
    internal static ExpressionInfo ConvertColor(Color color)
    {
      var htmlColor = ColorTranslator.ToHtml(color);
      if (htmlColor.StartsWith("rgb"))
      {
        // Removes the four characters "rgb(" and then the closing ")", leaving "r,g,b" for
        // splitting.
        htmlColor = htmlColor.Remove(0, 4);
        htmlColor = htmlColor.Remove(htmlColor.Length - 1, 1);
        var rgb = htmlColor.Split(new[] { ',' }, 3);
        htmlColor = $"#{int.Parse(rgb[0], CultureInfo.InvariantCulture):x2}{int.Parse(rgb[1], CultureInfo.InvariantCulture):x2}{int.Parse(rgb[2], CultureInfo.InvariantCulture):x2}";
        htmlColor = htmlColor.ToUpper(CultureInfo.InvariantCulture);
      }
      return ExpressionInfo.FromString(htmlColor);
    }

    /// <summary>
    /// Thick and extra-thick variants map to the same pattern as their plain form; their thickness
    /// is carried separately by ConvertBorderWidth.
    /// </summary>
    internal static ExpressionInfo ConvertBorderStyle(BorderLineStyle borderLineStyle, string itemName)
    {
      string value;
      switch (borderLineStyle)
      {
        case BorderLineStyle.None:
          value = Inherit;
          break;
        case BorderLineStyle.Solid:
        case BorderLineStyle.ThickSolid:
        case BorderLineStyle.ExtraThickSolid:
          value = "Solid";
          break;
        case BorderLineStyle.Double:
        case BorderLineStyle.ThickDouble:
          value = "Double";
          break;
        case BorderLineStyle.DashDot:
        case BorderLineStyle.ThickDashDot:
          value = "DashDot";
          break;
        case BorderLineStyle.Dash:
        case BorderLineStyle.ThickDash:
          value = "Dashed";
          break;
        case BorderLineStyle.DashDotDot:
        case BorderLineStyle.ThickDashDotDot:
          value = "DashDotDot";
          break;
        case BorderLineStyle.Dot:
        case BorderLineStyle.ThickDot:
          value = "Dotted";
          break;
        default:
          value = Inherit;
          Trace.TraceWarning(Strings.BorderStyleNotRecognized, itemName);
          break;
      }

      return ExpressionInfo.FromString(value);
    }

    /// <summary>
    /// Plain styles and None keep Inherit; thick variants become 2pt and ExtraThickSolid 4pt.
    /// </summary>
    internal static ExpressionInfo ConvertBorderWidth(BorderLineStyle borderLineStyle)
    {
      var value = Inherit;
      switch (borderLineStyle)
      {
        case BorderLineStyle.ThickSolid:
        case BorderLineStyle.ThickDash:
        case BorderLineStyle.ThickDot:
        case BorderLineStyle.ThickDashDot:
        case BorderLineStyle.ThickDashDotDot:
        case BorderLineStyle.ThickDouble:
          value = "2pt";
          break;
        case BorderLineStyle.ExtraThickSolid:
          value = "4pt";
          break;
      }

      return ExpressionInfo.FromString(value);
    }

    /// <summary>
    /// Sets the default border width, color and pattern of a line's style from section line
    /// settings.
    /// </summary>
    internal static void ConvertLineStyle(Style style, Color lineColor, SectionReportModel.LineStyle lineStyle, float lineWeight, string itemName)
    {
      // The weight is halved into points, then clamped to 0.25pt to 20pt. Examples: weight 1 gives
      // 0.5pt, weight 0.2 gives 0.1pt raised to 0.25pt, weight 50 gives 25pt lowered to 20pt.
      var rlWeight = SectionLineWeightToPoints(lineWeight);

      if (rlWeight < (RdlLength)".25pt") rlWeight = (RdlLength)".25pt";
      else if (rlWeight > (RdlLength)"20pt") rlWeight = (RdlLength)"20pt";
      style.BorderWidth.Default = ExpressionInfo.FromString(rlWeight.ToString(CultureInfo.InvariantCulture));
      style.BorderColor.Default = ConvertColor(lineColor);
      string rlLineStyle;

      switch (lineStyle)
      {
        case (SectionReportModel.LineStyle.Transparent):
          rlLineStyle = "Transparent";
          break;
        case (SectionReportModel.LineStyle.Solid):
          rlLineStyle = "Solid";
          break;
        case (SectionReportModel.LineStyle.DashDot):
          rlLineStyle = "DashDot";
          break;
        case (SectionReportModel.LineStyle.Dash):
          rlLineStyle = "Dashed";
          break;
        case (SectionReportModel.LineStyle.DashDotDot):
          rlLineStyle = "DashDotDot";
          break;
        case (SectionReportModel.LineStyle.Dot):
          rlLineStyle = "Dotted";
          break;
        case (SectionReportModel.LineStyle.Double):
          rlLineStyle = "Double";
          break;
        // Unknown line styles fall back to Inherit; the warning receives the style value, not the
        // item name.
        default:
          rlLineStyle = Inherit;
          Trace.TraceWarning(Strings.BorderStyleNotRecognized, lineStyle);
          break;
      }
      style.BorderStyle.Default = ExpressionInfo.FromString(rlLineStyle);
    }

    internal static ExpressionInfo ConvertDirection(bool rightToLeft)
    {
      if (rightToLeft)
        return ExpressionInfo.FromString("RTL");
      return ExpressionInfo.FromString("LTR");
    }

    internal static ExpressionInfo ConvertMinCondenseRate(int minCondenseRate)
    {
      return ExpressionInfo.FromString(minCondenseRate.ToString());
    }

    /// <summary>
    /// Copies name, position, size, border and visibility from a section control to a converted
    /// item. When the control is a Line, reportItem must be a page-report Line or the cast throws.
    /// </summary>
    internal static void ConvertCommonProperties(SectionReportModel.ARControl arControl, ReportItem reportItem, RdlLength width, bool arrangeByWidth)
    {
      reportItem.Name = arControl.Name;

      if (arControl is SrLine srLine)
      {
        ConvertLineLocationProperties(srLine, (RdlLine)reportItem);
      }
      else
      {
        ConvertLocationProperties(arControl, reportItem);
      }

      // Optionally keeps the item inside the given width: Left is capped at width, then Width is
      // shortened so the right edge does not pass it. Example: width 6in, Left 5in, Width 2in
      // gives Width 1in.
      if (arrangeByWidth)
      {
        if (reportItem.Left > width)
        {
          reportItem.Left = width;
        }
        if (reportItem.Left + reportItem.Width > width)
        {
          reportItem.Width = width - reportItem.Left;
        }
      }

      ConvertBorder(arControl.Border, reportItem.Style, arControl.Name);

      // Hidden is the negation of Visible written as "True" or "False".
      reportItem.Visibility.Hidden = ExpressionInfo.FromString((!arControl.Visible).ToString());
    }

    /// <summary>
    /// Places a line from its endpoints. The endpoint with the smaller Y becomes Top/Left, and
    /// Width keeps the signed X difference, so a line slanting down to the left gets a negative
    /// Width. Example: (2,3) to (1,1) gives Top 1, Left 1, Width 1, Height 2.
    /// </summary>
    internal static void ConvertLineLocationProperties(SectionReportModel.Line srline, RdlLine prline)
    {
      // Endpoints with negative coordinates are first moved back onto the line where it crosses
      // zero, so the placement below starts inside the section.
      CropOutside(srline);

      if (srline.Y1 < srline.Y2)
      {
        prline.Top = InchesToLength(srline.Y1);
        prline.Left = InchesToLength(srline.X1);
        prline.Width = InchesToLength(srline.X2 - srline.X1);
        prline.Height = InchesToLength(Math.Abs(srline.Y2 - srline.Y1));
      }
      else if (srline.Y2 < srline.Y1)
      {
        prline.Top = InchesToLength(srline.Y2);
        prline.Left = InchesToLength(srline.X2);
        prline.Width = InchesToLength(srline.X1 - srline.X2);
        prline.Height = InchesToLength(Math.Abs(srline.Y1 - srline.Y2));
      }
      else
      {
        // Horizontal lines (equal Y) use the control's own box instead.
        ConvertLocationProperties(srline, prline);
      }
    }

    /// <summary>
    /// Clips each endpoint along the line to X &gt;= 0 and Y &gt;= 0. The coefficients are the
    /// slope and inverse slope (0 for a vertical or horizontal line), and the signs give the
    /// direction of the shift. Example: (-1,0) to (1,2) has slope 1; X1 becomes 0 and Y1 moves to
    /// 1, a point still on the line.
    /// </summary>
    private static void CropOutside(SrLine line)
    {
      var width = Math.Abs(line.X2 - line.X1);
      var height = Math.Abs(line.Y2 - line.Y1);
      var xClipCoef = width == 0 ? 0 : height / width;
      var yClipCoef = height == 0 ? 0 : width / height;
      int xClipSign = Math.Sign(line.Y1 - line.Y2), yClipSign = Math.Sign(line.Y2 - line.Y1);
      int x1ClipSign = Math.Sign(line.X1 - line.X2), x2ClipSign = Math.Sign(line.X2 - line.X1);

      (line.X1, line.Y1) = GetPointInBounds(line.X1, line.Y1, xClipCoef * xClipSign);
      (line.Y1, line.X1) = GetPointInBounds(line.Y1, line.X1, yClipCoef * x1ClipSign);
      (line.X2, line.Y2) = GetPointInBounds(line.X2, line.Y2, xClipCoef * yClipSign);
      (line.Y2, line.X2) = GetPointInBounds(line.Y2, line.X2, yClipCoef * x2ClipSign);
    }

    /// <summary>
    /// Non-negative x is left alone; otherwise x moves to 0 and y shifts by k times the distance
    /// removed.
    /// </summary>
    private static (float x, float y) GetPointInBounds(float x, float y, float k)
    {
      if (x >= 0)
      {
        return (x, y);
      }
      return (0, y + k * x);
    }

    /// <summary>
    /// Negative Top and Left are raised to zero; Height and Width are converted without clamping.
    /// </summary>
    internal static void ConvertLocationProperties(SectionReportModel.ARControl arControl, ReportItem reportItem)
    {
      var top = InchesToLength(arControl.Top);
      var left = InchesToLength(arControl.Left);

      if (top < RdlLength.Zero)
      {
        top = RdlLength.Zero;
      }

      if (left < RdlLength.Zero)
      {
        left = RdlLength.Zero;
      }

      reportItem.Top = top;
      reportItem.Left = left;
      reportItem.Height = InchesToLength(arControl.Height);
      reportItem.Width = InchesToLength(arControl.Width);
    }

    /// <summary>
    /// Z order is numbered per section, starting at 0 in the section's control order. Controls that
    /// were not converted are skipped and do not use up an index, so the numbers stay consecutive.
    /// </summary>
    internal static void ConvertZLevel(IEnumerable<SectionReportModel.Section> sections, Dictionary<SectionReportModel.ARControl, ReportItem> convertedItems)
    {
      foreach (var section in sections)
      {
        var itemsZIndex = 0;
        foreach (SectionReportModel.ARControl item in section.Controls)
        {
          if (convertedItems.ContainsKey(item))
          {
            convertedItems[item].ZIndex = itemsZIndex++;
          }
        }
      }
    }

    /// <summary>
    /// Family and size always overwrite the style; italic, decoration and bold are only set when
    /// present, so absent flags leave existing values.
    /// </summary>
    internal static void ConvertFont(Font font, Style style, string itemName)
    {
      style.FontFamily = ExpressionInfo.FromString(font.Name);
      style.FontSize = FloatToPoints(font.SizeInPoints);
      if (font.Italic)
      {
        style.FontStyle = ExpressionInfo.FromString("Italic");
      }

      if (font.Underline)
      {
        style.TextDecoration = ExpressionInfo.FromString("Underline");
      }

      // Strikeout is applied after underline, so when both are set LineThrough wins; the check
      // below restates that and logs a warning because only one decoration can be kept.
      if (font.Strikeout)
      {
        style.TextDecoration = ExpressionInfo.FromString("LineThrough");
      }

      if (font.Underline && font.Strikeout)
      {
        style.TextDecoration = ExpressionInfo.FromString("LineThrough");
        Trace.TraceWarning(Strings.UnderlineAndStrikeout, itemName, "LineThrough");
      }

      if (font.Bold)
      {
        style.FontWeight = ExpressionInfo.FromString("Bold");
      }
    }

    internal static ExpressionInfo ConvertTextJustify(GrapeCity.QuaveRen.Drawing.TextJustify textJustify)
    {
      switch (textJustify)
      {
        case GrapeCity.QuaveRen.Drawing.TextJustify.Auto:
          return ExpressionInfo.FromString("Auto");
        case GrapeCity.QuaveRen.Drawing.TextJustify.Distribute:
          return ExpressionInfo.FromString("Distribute");
        case GrapeCity.QuaveRen.Drawing.TextJustify.DistributeAllLines:
          return ExpressionInfo.FromString("DistributeAllLines");
        default:
          Trace.TraceWarning(Strings.UnknownTextJustifyValue, textJustify, PageReportModel.TextJustify.Auto);
          return ExpressionInfo.FromString("Auto");
      }
    }

    internal static ExpressionInfo ConvertShapeStyle(SectionReportModel.ShapeType style, string itemName)
    {
      switch (style)
      {
        case SectionReportModel.ShapeType.Rectangle:
          return ExpressionInfo.FromString("Rectangle");
        case SectionReportModel.ShapeType.Ellipse:
          return ExpressionInfo.FromString("Ellipse");
        case SectionReportModel.ShapeType.RoundRect:
          return ExpressionInfo.FromString("RoundRect");
        default:
          Trace.TraceWarning(Strings.UnknownShapeType, style, "RoundRect", itemName);
          return ExpressionInfo.FromString("RoundRect");
      }
    }

    /// <summary>
    /// Each corner present in the source is converted as a percentage of half the given side length
    /// in points; absent corners stay unset.
    /// </summary>
    internal static RoundingRadius ConvertCornerRadius(CornersRadius cornerRadius, float sideInches)
    {
      var rdlCornerRadius = new RoundingRadius();
      // Example: a 1in side is 72pt, half is 36pt, so a 50% corner becomes 18pt.
      var sidePoints = InchesToPoints(sideInches) / 2;
      if (cornerRadius.Default != null)
      {
        rdlCornerRadius.Default = GetRoundingRadius(cornerRadius.Default.Value, sidePoints);
      }
      if (cornerRadius.TopLeft != null)
      {
        rdlCornerRadius.TopLeft = GetRoundingRadius(cornerRadius.TopLeft.Value, sidePoints);
      }
      if (cornerRadius.TopRight != null)
      {
        rdlCornerRadius.TopRight = GetRoundingRadius(cornerRadius.TopRight.Value, sidePoints);
      }
      if (cornerRadius.BottomLeft != null)
      {
        rdlCornerRadius.BottomLeft = GetRoundingRadius(cornerRadius.BottomLeft.Value, sidePoints);
      }
      if (cornerRadius.BottomRight != null)
      {
        rdlCornerRadius.BottomRight = GetRoundingRadius(cornerRadius.BottomRight.Value, sidePoints);
      }

      return rdlCornerRadius;
    }

    private static ExpressionInfo GetRoundingRadius(float roundingPercent, float points)
    {
      return ExpressionInfo.FromString(Convert.ToString(roundingPercent / 100f * points, CultureInfo.InvariantCulture) + "pt");
    }

    /// <summary>
    /// Stretch maps to Fit and Zoom to FitProportional; any other mode becomes AutoSize with a
    /// warning.
    /// </summary>
    internal static ImageSizing ConvertImageSizing(SectionReportModel.SizeModes sizeMode, string itemName)
    {
      switch (sizeMode)
      {
        case SectionReportModel.SizeModes.Clip:
          return ImageSizing.Clip;
        case SectionReportModel.SizeModes.Stretch:
          return ImageSizing.Fit;
        case SectionReportModel.SizeModes.Zoom:
          return ImageSizing.FitProportional;
        default:
          Trace.TraceWarning(Strings.UnknownSizingMode, sizeMode, "AutoSize", itemName);
          return ImageSizing.AutoSize;
      }
    }

    internal static void ConvertPictureAlignment(SectionReportModel.PictureAlignment pictureAlignment, PageReportModel.Image image, string itemName)
    {
      switch (pictureAlignment)
      {
        case SectionReportModel.PictureAlignment.BottomLeft:
          image.HorizontalAlignment = ExpressionInfo.FromString("Left");
          image.VerticalAlignment = ExpressionInfo.FromString("Bottom");
          break;
        case SectionReportModel.PictureAlignment.BottomRight:
          image.HorizontalAlignment = ExpressionInfo.FromString("Right");
          image.VerticalAlignment = ExpressionInfo.FromString("Bottom");
          break;
        case SectionReportModel.PictureAlignment.TopLeft:
          image.HorizontalAlignment = ExpressionInfo.FromString("Left");
          image.VerticalAlignment = ExpressionInfo.FromString("Top");
          break;
        case SectionReportModel.PictureAlignment.TopRight:
          image.HorizontalAlignment = ExpressionInfo.FromString("Right");
          image.VerticalAlignment = ExpressionInfo.FromString("Top");
          break;
        case SectionReportModel.PictureAlignment.Center:
          image.HorizontalAlignment = ExpressionInfo.FromString("Center");
          image.VerticalAlignment = ExpressionInfo.FromString("Middle");
          break;
        default:
          image.HorizontalAlignment = ExpressionInfo.FromString("Center");
          image.VerticalAlignment = ExpressionInfo.FromString("Middle");
          Trace.TraceWarning(Strings.UnknownPictureAlignment, pictureAlignment, "Center", itemName);
          break;
      }
    }

    /// <summary>
    /// Adds the background color as a new entry at the end of the RTF color table and points
    /// default highlights at it. The new index is the old entry count plus one because index 0 is
    /// the empty auto entry; with three entries, \highlight0 becomes \highlight4.
    /// </summary>
    internal static string FixRtf(string rtf, Color backgroundColor)
    {
      var colorTable = Regex.Match(rtf, @"{\\colortbl ;.*}").ToString();

      // With no color table, the RTF is returned unchanged.
      if (!String.IsNullOrEmpty(colorTable))
      {
        var colorTableCountOld = Regex.Matches(colorTable, @"\\red").Count;
        var additionalColor = $@"\red{backgroundColor.R}\green{backgroundColor.G}\blue{backgroundColor.B}";
        var colorTableNew = colorTable.Replace(";}", ";" + additionalColor + ";}");

        rtf = rtf.Replace(colorTable, colorTableNew);
        // The captured preceding character keeps an escaped backslash sequence from being
        // rewritten.
        rtf = Regex.Replace(rtf, @"([^\\])(\\highlight0)", @"$1\highlight" + (colorTableCountOld + 1));
      }

      return rtf;
    }

    /// <summary>
    /// Converts RTF to HTML and registers each extracted image as an embedded image. Names replace
    /// "/" with "_" and drop the extension; a name already in the collection is not added again, so
    /// the first image with that name is kept.
    /// </summary>
    internal static string RtfToHtml(string rtf, string imagesPrefix, EmbeddedImageCollection embeddedImages)
    {
      var htmlResult = Rtf2Html.RtfToHtmlConverter.RtfToHtml(rtf, imagesPrefix, true);

      foreach (var image in htmlResult.Content)
      {
        var embeddedImage = new EmbeddedImage();
        embeddedImage.Name = Path.GetFileNameWithoutExtension(image.Key.Replace("/", "_"));

        if (!embeddedImages.Any(img => img.Name == embeddedImage.Name))
        {
          embeddedImage.MIMEType = GetMimeType(Path.GetExtension(image.Key));
          embeddedImage.ImageData = Convert.ToBase64String(image.Value);

          embeddedImages.Add(embeddedImage);
        }
      }

      // Applies the same slash-to-underscore rewrite to image paths in the HTML so references
      // follow the embedded naming.
      return htmlResult.Html.Replace(imagesPrefix + "/", imagesPrefix + "_");
    }

    /// <summary>
    /// Missing or unrecognized extensions default to PNG; matching ignores case.
    /// </summary>
    private static string GetMimeType(string extension)
    {
      if (String.IsNullOrEmpty(extension))
      {
        return "image/png";
      }

      switch (extension.ToLowerInvariant())
      {
        case ".bmp":
          return "image/bmp";
        case ".jpg":
        case ".jpeg":
          return "image/jpeg";
        case ".emf":
          return "image/x-emf";
        default:
          return "image/png";
      }
    }

    /// <summary>
    /// Only a literal "&lt;html&gt;" tag receives the XHTML namespace and language attributes; the
    /// XHTML 1.0 Transitional doctype is always prepended.
    /// </summary>
    internal static string HtmlToXHtml(string html)
    {
      var xhtml = html.Replace("<html>", @"<html xmlns=""http://www.w3.org/1999/xhtml"" xml:lang=""en"" lang=""en"">");
      return @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/xhtml1-transitional.dtd"">" + xhtml;
    }

    /// <summary>
    /// Near, Center and Far become Left, Center and Right; anything else logs a warning and falls
    /// back to Center.
    /// </summary>
    internal static string ConvertBarcodeAlignment(StringAlignment alignment, string itemName)
    {
      switch (alignment)
      {
        case StringAlignment.Near:
          return "Left";
        case StringAlignment.Center:
          return "Center";
        case StringAlignment.Far:
          return "Right";
        default:
          Trace.TraceWarning(Strings.UnknownBarcodeAlignment, alignment, itemName, "Center");
          return "Center";
      }
    }

    /// <summary>
    /// Maps named output formats, ignoring case, to .NET format strings, e.g. "Percent" gives
    /// "0.00%"; unrecognized formats pass through unchanged, and null or empty gives empty.
    /// </summary>
    internal static string ConvertArFormat(string outputFormat)
    {
      if (String.IsNullOrEmpty(outputFormat))
      {
        return String.Empty;
      }

      switch (outputFormat.ToLower())
      {
        case "fixed":
          return "0.00";
        case "percent":
          return "0.00%";
        case "standard":
          return "N2";
        case "currency":
          return "C";
        case "medium time":
        case "long time":
          return "T";
        case "medium date":
        case "long date":
          return "D";
        case "short time":
          return "t";
        case "short date":
          return "d";
        case "general date":
        case "general number":
          return "G";
        case "scientific":
          return "E";
        default:
          return outputFormat;
      }
    }

    /// <summary>
    /// Extracts field-like names from a data-field expression by splitting on operators. Example:
    /// "Price * Qty" gives Price and Qty; "Customer.Name" gives Customer.
    /// </summary>
    internal static string[] GetFieldNamesFromExpression(string expression)
    {
      // remove substrings between double quotes
      expression = Regex.Replace(expression, "\".*?\"", String.Empty);
      // Spaces are removed so names are not split or padded by them.
      expression = expression.Replace(" ", String.Empty);
      // Hides the "/" of an xpath field behind "|" so the split below does not break it; it is
      // restored afterwards, e.g. xpath:Order/Total survives whole.
      expression = Regex.Replace(expression, @"(xpath:\w*?)/(\w*)", @"$1|$2");

      // Only pieces starting with a letter or "@" are kept, which drops numeric literals and
      // leftover punctuation.
      var names = expression.Split(new[] { '+', '-', '*', '/', '&', '!', '>', '<', '=' }, StringSplitOptions.RemoveEmptyEntries)
        .Where(s => Char.IsLetter(s[0]) || s[0] == '@').ToArray();

      for (var i = 0; i < names.Length; i++)
      {
        if (names[i].StartsWith("xpath:"))
        {
          names[i] = names[i].Replace('|', '/');
        }
      }
      // Everything from the first dot on is cut off, leaving only the leading name.
      for (var i = 0; i < names.Length; i++)
      {
        if (names[i].Contains('.'))
        {
          names[i] = names[i].Substring(0, names[i].IndexOf('.'));
        }
      }

      return names;
    }

    /// <summary>
    /// Converts inches to twips (1in = 1440 twips) and builds a Length expressed in centimeters.
    /// </summary>
    internal static RdlLength InchesToLength(float inches)
    {
      return RdlLength.FromTwips(inches * TwipsPerInch, RdlLength.Unit.Centimeters);
    }

    internal static float InchesToPoints(float inches)
    {
      return PointsPerInch * inches;
    }

    internal static float InchesToCm(float inches)
    {
      return CmsPerInch * inches;
    }

    internal static float UnitsToPoints(float units)
    {
      return PointsPerUnit * units;
    }

    internal static ExpressionInfo FloatToPoints(float floatPoints)
    {
      // Rounds to two decimals before appending "pt", e.g. 10.256 gives "10.26pt".
      return ExpressionInfo.FromString(Convert.ToString((float) Math.Round(floatPoints, 2), CultureInfo.InvariantCulture) + "pt");
    }

    internal static RdlLength SectionLineWeightToPoints(float weight)
    {
      return new RdlLength((weight / 2).ToString(CultureInfo.InvariantCulture) + "pt");
    }

    /// <summary>
    /// Rewrites each field name in a data field into a page-report reference and ensures a leading
    /// "="; null or empty input is returned as is. Examples: Price*Qty gives
    /// =Fields!Price.Value*Fields!Qty.Value, param:Year gives =Parameters!Year.Value.
    /// </summary>
    internal static ExpressionInfo DataFieldToExpression(string dataField, string itemName, bool isXmlDatasource = false)
    {
      if (String.IsNullOrEmpty(dataField))
      {
        return ExpressionInfo.FromString(dataField);
      }

      var fieldNames = GetFieldNamesFromExpression(dataField);
      // For XML sources only the last extracted name is used.
      if (isXmlDatasource && fieldNames.Any())
      {
        //if the datasource is xml, the user may have set a node tree as the data field.
        fieldNames = new[] { fieldNames.Last() };
      }

      foreach (var fieldName in fieldNames)
      {
        // Names with "@" use the Fields.Item("...") form rather than the Fields! form.
        if (fieldName.Contains("@"))
        {
          dataField = dataField.Replace(fieldName, "Fields.Item(\"" + fieldName + "\").Value");
        }
        else if (DataFieldIsXpathParameter(fieldName))
        {
          // Xpath fields keep only the part after the first "/", or after "xpath:" when there is
          // none, e.g. xpath:Order/Total gives Fields!Total.Value.
          dataField = dataField.Replace(fieldName, "Fields!" + fieldName.Substring(fieldName.Contains("/") ? fieldName.IndexOf('/') + 1 : "xpath:".Length) + ".Value");
        }
        else if (DataFieldIsReportParameter(fieldName))
        {
          dataField = dataField.Replace(fieldName, "Parameters!" + fieldName.Substring("param:".Length) + ".Value");
        }
        else
        {
          // For XML sources the whole data field is replaced by the single field reference,
          // discarding any surrounding expression.
          dataField = isXmlDatasource ? "Fields!" + fieldName + ".Value" : dataField.Replace(fieldName, "Fields!" + fieldName + ".Value");
        }
      }

      if (!dataField.StartsWith("="))
      {
        dataField = "=" + dataField;
      }

      return ExpressionInfo.FromString(dataField);
    }

    /// <summary>
    /// NaN maps to an empty expression. Other values are formatted with the invariant culture.
    /// </summary>
    internal static ExpressionInfo DoubleToExpression(double value)
    {
      return double.IsNaN(value)
        ? ExpressionInfo.EmptyString
        : ExpressionInfo.FromString(value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Strips the "param:" prefix when present; other keys come back unchanged.
    /// </summary>
    internal static string ReportParameterNameFromKey(string parameterKey)
    {
      if (!parameterKey.StartsWith("param:"))
      {
        return parameterKey;
      }
      return parameterKey.Substring("param:".Length);
    }

    internal static bool DataFieldIsXpathParameter(string dataField)
    {
      return !String.IsNullOrEmpty(dataField) && dataField.StartsWith("xpath:");
    }

    internal static bool DataFieldIsReportParameter(string dataField)
    {
      return !String.IsNullOrEmpty(dataField) && dataField.StartsWith("param:");
    }

    internal static bool DataFieldIsReference(string dataField)
    {
      return !dataField.StartsWith("=");
    }

    internal static bool DataFieldIsExpression(string dataField)
    {
      return dataField.StartsWith("=");
    }

    /// <summary>
    /// Keeps the text from the first letter onward up to the end of its line, then replaces each
    /// character that is not allowed in a name with "_". Example: "1st Name!" gives "st_Name_";
    /// text with no letter gives an empty string.
    /// </summary>
    internal static string RemoveInvalidNameCharacters(string sourceString)
    {
      // Wheter the first character is allowed...
      const string nameStartCharPattern = @"[\p{Lu}\p{Ll}\p{Lt}\p{Lo}].*";
      var nameStartCharRegex = new Regex(nameStartCharPattern, RegexOptions.IgnorePatternWhitespace);
      var nameStartChar = nameStartCharRegex.Match(sourceString).ToString();

      // Leave out each invalid character...
      const string nameCharPattern = @"[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}]";
      var charRegex = new Regex(nameCharPattern, RegexOptions.IgnorePatternWhitespace);
      return charRegex.Replace(nameStartChar, "_");
    }

    /// <summary>
    /// Negative values, and NaN since it fails the comparison, are replaced by 0 with a warning.
    /// </summary>
    internal static float ProcessValue(float value, string propertyName, string controlName)
    {
      if (value >= 0)
      {
        return value;
      }
      Trace.TraceWarning(Strings.ValueValidationOccured, propertyName, controlName, value);
      return 0;
    }
  }
}
