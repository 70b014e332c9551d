/*
 * Turns report styles and layout areas into CSS text and into per-cell border and z-index tables
 * for HTML page export. Border work starts from an IStyle and passes through GetActualBorderStyles
 * and GetActualBorderWidthsTwips; GetBorders packs their results, with GetBorderColors, into an
 * HtmlBorders value. GetBorderAndMarginStyleString and GetMarginsDelta read those widths to emit
 * border declarations and negative margins made of half the element's border plus half its
 * parent's. The grid helpers build matrices indexed by row, then column: CalculateBorderMatrix
 * works from each cell's effective borders, GetBordersOverflowMatrix from neighbouring widths, and
 * GetZIndexMatrix from a recursive split around column-spanning cells. Widths stay in twips until
 * they are converted and rounded to an output unit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling;

internal static class HtmlStyleHelper
{
    /// <summary>
    /// Used only by the Point branch of RoundByUnits; GetFontSizeString divides by a literal 20 for
    /// the same conversion.
    /// </summary>
    private const float TwipsPerPoint = 20;
    /// <summary>
    /// Space reserved beside a checkbox's text for its glyph: 216 twips is 10.8pt.
    /// GetCheckBoxExtraPadding adds it to one horizontal side and one vertical side of the padding.
    /// </summary>
    private const float CheckBoxImageSizeTwips = 216f;
    public const string StickyStyle = "position:sticky;";

    /// <summary>
    /// The !important flags let these declarations win over any border colour or style set by other
    /// rules on the same cell.
    /// </summary>
    public const string CellOutlineBordersStyle =
        "border-color:transparent !important;border-style:solid !important;";

    /// <summary>
    /// With border-box sizing, a width or height includes the padding and border, so borders added
    /// through GetBorderAndMarginStyleString do not enlarge the box. The prefixed copies cover
    /// engines that only know the vendor names.
    /// </summary>
    public const string BorderBoxHack =
        "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
    
    private const string BorderStyleNone = "none";
    

    /// <summary>
    /// Keys are compared without regard to case, and several spellings share a value, for example
    /// Dot and Dotted. "Transparent" maps to null, which ConvertBorderStyle turns into None.
    /// ParseBorderDrawingStyle gives None for a name that is not in this table.
    /// </summary>
    private static readonly Dictionary<string, BorderDrawingStyle?> BorderStyles =
        new Dictionary<string, BorderDrawingStyle?>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"Transparent", null},
            {"Solid", BorderDrawingStyle.Solid},
            {"Dotted", BorderDrawingStyle.Dotted},
            {"Dot", BorderDrawingStyle.Dotted},
            {"Dash", BorderDrawingStyle.Dashed},
            {"Dashed", BorderDrawingStyle.Dashed},
            {"Double", BorderDrawingStyle.Double},
            {"Groove", BorderDrawingStyle.Groove},
            {"Ridge", BorderDrawingStyle.Ridge},
            {"Inset", BorderDrawingStyle.Inset},
            {"WindowInset", BorderDrawingStyle.WindowInset},
            {"Outset", BorderDrawingStyle.Outset},
            {"DashDot", BorderDrawingStyle.DashDot},
            {"DashDotDot", BorderDrawingStyle.DashDotDot},
        };

    /// <summary>
    /// PNG is chosen when there are no HTML settings, when the output is MHT, when the rendering
    /// engine is left at its default value, or when rendering a mail message; SVG is chosen in
    /// every other case.
    /// </summary>
    internal static string GetContentMimeType(IPageContext context)
    {
      return context.MainContext.HtmlSettings == null || context.MainContext.HtmlSettings.MhtOutput || context.MainContext.HtmlSettings.RenderingEngine == default || context.MainContext.IsMailMessageMode ? "image/png" : "image/svg+xml";
    }

    internal static string GetFontSizeString(
      IStyle style,
      IMainRenderContext mainContext)
    {
      // A zero font size produces no value at all, so callers can skip the declaration instead of
      // writing 0pt.
      if (style.FontSize.IsZero)
        return string.Empty;
      float fontHeight = GetFontHeight(style, mainContext);
      float lineSpacing = style.LineSpacing.ToTwips();
      // Adds the font's metric line spacing and the style's extra line spacing, both in twips,
      // divides by 20 to get points, and truncates to two decimals. For example, 250 + 30 = 280
      // twips gives 14, written "14pt". Formatting with the invariant culture keeps the decimal
      // separator a dot.
      return (Math.Floor((double) ((fontHeight + lineSpacing) / 20f * 100f)) / 100.0).ToString((IFormatProvider) CultureInfo.InvariantCulture) + "pt";
    }

    /// <summary>
    /// An IStyleExtended already holds a FontInfo; any other style has one built from its family,
    /// size in points, style, weight and decoration. The result is the metrics provider's line
    /// spacing, which GetFontSizeString treats as twips.
    /// </summary>
    private static float GetFontHeight(IStyle style, IMainRenderContext mainContext)
    {
      IStyleExtended styleExtended = style as IStyleExtended;
      FontInfo fontInfo = styleExtended != null ? styleExtended.FontInfo : new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration);
      return mainContext.MetricsProvider.GetFontMetrics(fontInfo).LineSpacing;
    }

    internal static Length AdjustLengthByHalfBorder(Length length, float borderWidth, bool grow, Length.Unit unit, bool roundUp)
    {
      // Half the border is rounded in the target unit before it is added or subtracted, and the
      // result is clamped at zero. For example, a 1440-twip length with a 20-twip border in
      // points, shrinking and rounding up: the half is 0.5pt, or 10 twips, so the result is 1430
      // twips.
      return Length.FromTwips(Math.Max(length.ToTwips() + (grow ? 1f : -1f) * RoundByUnits(borderWidth / 2f, unit, roundUp).ToTwips(), 0.0f), unit);
    }

    internal static bool IsBorderStyleHidden(string borderStyle)
    {
      // Empty, "none" and "Transparent", in any case, all count as hidden.
      // ParseBorderDrawingStyle, by contrast, reads an empty string as Solid.
      return string.IsNullOrEmpty(borderStyle) || BorderStyleNone.Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase) || "Transparent".Equals(borderStyle, StringComparison.InvariantCultureIgnoreCase);
    }

    public static string GetTranslatedLength(this float length, Length.Unit units)
    {
      return Length.TwipsToString(length, units);
    }

    /// <summary>
    /// Converts twips to the unit, then rounds up or down to 1/digits of that unit, tenths by
    /// default. For example, 15 twips in points is 0.75; times 10 gives 7.5, which becomes 8
    /// (0.8pt) when rounding up or 7 (0.7pt) when rounding down. Any unit without a branch throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static Length RoundByUnits(
      float twips,
      Length.Unit unit,
      bool roundUp,
      float digits = 10f)
    {
      float value;
      switch (unit)
      {
        case Length.Unit.Inches:
          value = Length.FromTwips(twips, unit).ToInches();
          break;
        case Length.Unit.Centimeters:
          value = Length.FromTwips(twips, unit).ToCentimeters();
          break;
        case Length.Unit.Millimeters:
          value = Length.FromTwips(twips, unit).ToMillimeters();
          break;
        case Length.Unit.Point:
          value = twips / TwipsPerPoint;
          break;
        case Length.Unit.Pica:
          value = Length.FromTwips(twips, unit).ToPica();
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof (unit));
      }
      double rounded = roundUp ? Math.Ceiling((double) (value * digits)) : Math.Floor((double) (value * digits));
      return new Length(rounded / (double) digits, unit);
    }

    /// <summary>
    /// Gives the area's width as a percentage of its container's width. When the parent is a grid
    /// cell, the width of the cell's own parent is used; if that parent is missing, the area's own
    /// width is kept and the result is 100%. For example, 720 inside 2880 gives "25%".
    /// </summary>
    public static string GetWidthProportionalToParent(ILayoutArea layoutArea)
    {
      float num = layoutArea.Width;
      if (layoutArea.Parent != null)
      {
        if (layoutArea.Parent is IGridCell)
        {
          if (layoutArea.Parent.Parent != null)
            num = layoutArea.Parent.Parent.Width;
        }
        else
          num = layoutArea.Parent.Width;
      }
      return string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0}%", (object) (layoutArea.Width / num * 100f));
    }

    /// <summary>
    /// Returns a composite format string, not final CSS: the caller fills {0} width, {1} height,
    /// {2} top and {3} left. Each declaration is left out when its No* flag is set. For example,
    /// NoPositioning alone gives "width:{0};height:{1};".
    /// </summary>
    public static string GetStyleString(RenderOptions attr)
    {
      string styleString = "";
      if ((attr & RenderOptions.HideOverflowStyle) > RenderOptions.Normal)
        styleString += "overflow:hidden;";
      if ((attr & RenderOptions.NoWidth) == RenderOptions.Normal)
        styleString += "width:{0};";
      if ((attr & RenderOptions.NoHeight) == RenderOptions.Normal)
        styleString += "height:{1};";
      if ((attr & RenderOptions.NoPositioning) == RenderOptions.Normal)
        styleString += "top:{2};left:{3};";
      return styleString;
    }

    public static bool IsNumericOrDate(object value)
    {
      // Null is neither a number nor a date.
      if (value == null)
        return false;
      // Only the listed primitive numeric types, decimal, DateTime and TimeSpan return true; byte
      // and sbyte fall to the default branch and return false.
      switch (value)
      {
        case short _:
        case int _:
        case long _:
        case Decimal _:
        case ushort _:
        case uint _:
        case ulong _:
        case float _:
        case double _:
          return true;
        default:
          return value is DateTime || value is TimeSpan;
      }
    }

    public static string GetSrcUri(Uri uri, IPageContext context)
    {
      // MHT output keeps the URI exactly as written. Otherwise an absolute URI is emitted in full
      // only when query strings are to be kept; every other URI goes through the context's
      // relative form.
      return context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.MhtOutput ? uri.OriginalString : (!context.MainContext.IncludeQueryString || !uri.IsAbsoluteUri ? context.GetRelativeUri(uri) : uri.AbsoluteUri);
    }

    internal static bool IsHidden(ILayoutArea area)
    {
      // A collapsible area that is not visible counts as hidden whatever its report item says.
      if (area is ILayoutAreaCollapsible layoutAreaCollapsible && !layoutAreaCollapsible.Visible)
        return true;
      // An area with no report item is not hidden by this check.
      return area.ReportItem != null && area.ReportItem.Hidden;
    }

    /// <summary>
    /// Width and height pass through IsZero, so both must be exactly zero; double.Epsilon is the
    /// smallest positive double.
    /// </summary>
    internal static bool IsZeroSize(ILayoutArea area) => IsZero(area.Width) && IsZero(area.Height);

    /// <summary>
    /// An overflow placeholder's area only marks where overflowing content goes; it draws nothing
    /// itself. Written from its callers (the renderers filter children with it).
    /// </summary>
    internal static bool IsOverflowPlaceholder(ILayoutArea area) => area.ReportItem is IOverflowPlaceHolder;

    /// <summary>
    /// A child the renderers pass over: a hidden one (see <see cref="IsHidden"/>). Written from its callers.
    /// </summary>
    internal static bool ShouldSkipRendering(ILayoutArea area) => IsHidden(area);

  /// <summary>
  /// A table or tablix filling its cell draws its own background, so the cell draws none.
  /// </summary>
  internal static bool IsFullSizeTable(ILayoutArea area) => area.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITable || area.ReportItem is ITablix;

    /// <summary>
    /// Resolves one side's width in twips. An empty side style takes the style's default border
    /// style, a hidden style gives 0, and an invalid width takes the default width. For example, ""
    /// with a default of "None" gives 0, whatever the width.
    /// </summary>
    public static float GetActualBorderWidth(
      string borderStyle,
      Length borderWidth,
      IStyle style)
    {
      borderStyle = string.IsNullOrEmpty(borderStyle) ? style.DefaultBorderStyle : borderStyle;
      if (IsBorderStyleHidden(borderStyle))
        return 0.0f;
      return !borderWidth.IsValid ? style.DefaultBorderWidth.ToTwips() : borderWidth.ToTwips();
    }

    /// <summary>
    /// Enum form used on styles already resolved by GetActualBorderStyles, which never yields
    /// Undefined. Only None zeroes the width.
    /// </summary>
    public static float GetActualBorderWidth(
      BorderHtmlStyle borderStyle,
      Length borderWidth,
      float defaultBorderWidthTwips)
    {
      if (borderStyle == BorderHtmlStyle.None)
        return 0.0f;
      return !borderWidth.IsValid ? defaultBorderWidthTwips : borderWidth.ToTwips();
    }

    /// <summary>
    /// Widens the padding of a checkbox so its text clears the glyph and the border on that side.
    /// Any other report item leaves the padding unchanged.
    /// </summary>
    public static void GetCheckBoxExtraPadding(
      ILayoutArea layoutArea,
      ref float paddingLeft,
      ref float paddingTop,
      ref float paddingRight,
      ref float paddingBottom)
    {
      if (!(layoutArea.ReportItem is ICheckBox reportItem))
        return;
      IStyle style = layoutArea.GetStyle();
      CheckAlignment checkAlignment = reportItem.CheckAlignment;
      // Left and right alignments widen the matching horizontal side; center alignments add
      // nothing horizontally.
      switch (checkAlignment)
      {
        case CheckAlignment.TopLeft:
        case CheckAlignment.MiddleLeft:
        case CheckAlignment.BottomLeft:
          paddingLeft += CheckBoxImageSizeTwips + GetActualBorderWidth(style.LeftBorderStyle, style.LeftBorderWidth, style);
          break;
        case CheckAlignment.TopRight:
        case CheckAlignment.MiddleRight:
        case CheckAlignment.BottomRight:
          paddingRight += CheckBoxImageSizeTwips + GetActualBorderWidth(style.RightBorderStyle, style.RightBorderWidth, style);
          break;
      }
      // Top and bottom alignments widen the matching vertical side; middle alignments add nothing
      // vertically. For example, TopLeft with 20-twip borders adds 236 twips to both the left and
      // the top padding.
      switch (checkAlignment)
      {
        case CheckAlignment.BottomLeft:
        case CheckAlignment.BottomCenter:
        case CheckAlignment.BottomRight:
          paddingBottom += CheckBoxImageSizeTwips + GetActualBorderWidth(style.BottomBorderStyle, style.BottomBorderWidth, style);
          break;
        case CheckAlignment.TopLeft:
        case CheckAlignment.TopCenter:
        case CheckAlignment.TopRight:
          paddingTop += CheckBoxImageSizeTwips + GetActualBorderWidth(style.TopBorderStyle, style.TopBorderWidth, style);
          break;
      }
    }

    public static bool IsReportItemSplittedInCpl(ILayoutArea layoutArea)
    {
      // True when the area is not both the first and the last vertical piece, that is, when its
      // item was split across fragments. A null area gives false.
      return layoutArea != null && (!layoutArea.IsLastVertically || !layoutArea.IsFirstVertically);
    }

    public static BorderHtmlStyle ConvertBorderStyle(BorderDrawingStyle? lineStyle)
    {
      // No value, including the null that "Transparent" parses to, means None.
      if (!lineStyle.HasValue || lineStyle.GetValueOrDefault() == BorderDrawingStyle.None)
        return BorderHtmlStyle.None;
      switch (lineStyle.Value)
      {
        case BorderDrawingStyle.Dashed:
        case BorderDrawingStyle.DashDot:
        case BorderDrawingStyle.DashDotDot:
          return BorderHtmlStyle.Dashed;
        case BorderDrawingStyle.Dotted:
          return BorderHtmlStyle.Dotted;
        case BorderDrawingStyle.Inset:
        case BorderDrawingStyle.WindowInset:
          return BorderHtmlStyle.Inset;
        case BorderDrawingStyle.Solid:
          return BorderHtmlStyle.Solid;
        case BorderDrawingStyle.Double:
          return BorderHtmlStyle.Double;
        case BorderDrawingStyle.Groove:
          return BorderHtmlStyle.Groove;
        case BorderDrawingStyle.Ridge:
          return BorderHtmlStyle.Ridge;
        case BorderDrawingStyle.Outset:
          return BorderHtmlStyle.Outset;
        case BorderDrawingStyle.None:
          return BorderHtmlStyle.None;
        // Any drawing style not listed above becomes Undefined, which GetActualBorderStyles
        // replaces with the default side's style.
        default:
          return BorderHtmlStyle.Undefined;
      }
    }

    /// <summary>
    /// Maps a report line-style name to a CSS border-style keyword by string. Empty gives "solid",
    /// Transparent gives "none", every dash variant gives "dashed", Dot gives "dotted" and
    /// WindowInset gives "inset". Any other name is only lower-cased, so "Double" becomes "double"
    /// and an unknown name passes through.
    /// </summary>
    public static string FixBorderLineStyle(string lineStyle)
    {
      if (string.IsNullOrEmpty(lineStyle))
        return "solid";
      if (string.Equals(lineStyle, "Transparent", StringComparison.InvariantCultureIgnoreCase))
        return "none";
      if (string.Equals(lineStyle, "Dash", StringComparison.InvariantCultureIgnoreCase) || string.Equals(lineStyle, "DashDot", StringComparison.InvariantCultureIgnoreCase) || string.Equals(lineStyle, "DashDotDot", StringComparison.InvariantCultureIgnoreCase))
        return "dashed";
      if (string.Equals(lineStyle, "Dot", StringComparison.InvariantCultureIgnoreCase))
        return "dotted";
      return string.Equals(lineStyle, "WindowInset", StringComparison.InvariantCultureIgnoreCase) ? "inset" : lineStyle.ToLowerInvariant();
    }

    /// <summary>
    /// Zero or negative widths give a zero length. A full width is converted without rounding; a
    /// half width is rounded in the unit in the direction the caller asks for.
    /// </summary>
    private static Length GetBorderLength(bool halfBorder, float widthTwips, Length.Unit unit, bool roundUp)
    {
      if ((double) widthTwips <= 0.0)
        return Length.Zero;
      return halfBorder ? RoundByUnits(widthTwips / 2f, unit, roundUp) : Length.FromTwips(widthTwips, unit);
    }

    /// <summary>
    /// Reads typed side styles from IStyleExtended when available, otherwise parses the string
    /// properties. In the string path an empty side parses to Solid, not to the default style.
    /// </summary>
    public static Border<BorderHtmlStyle> GetActualBorderStyles(IStyle style)
    {
      Tuple<BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle> tuple;
      IStyleExtended styleExtended = style as IStyleExtended;
      if (styleExtended != null)
        tuple = new Tuple<BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle>(ConvertBorderStyle(new BorderDrawingStyle?(styleExtended.DefaultBorderStyleValue)), ConvertBorderStyle(styleExtended.TopBorderStyleValue), ConvertBorderStyle(styleExtended.RightBorderStyleValue), ConvertBorderStyle(styleExtended.BottomBorderStyleValue), ConvertBorderStyle(styleExtended.LeftBorderStyleValue));
      else
        tuple = new Tuple<BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle, BorderHtmlStyle>(ConvertBorderStyle(ParseBorderDrawingStyle(style.DefaultBorderStyle)), ConvertBorderStyle(ParseBorderDrawingStyle(style.TopBorderStyle)), ConvertBorderStyle(ParseBorderDrawingStyle(style.RightBorderStyle)), ConvertBorderStyle(ParseBorderDrawingStyle(style.BottomBorderStyle)), ConvertBorderStyle(ParseBorderDrawingStyle(style.LeftBorderStyle)));
      // Each side that came out Undefined takes the default style; if the default is Undefined
      // too, it becomes None. The result therefore never holds Undefined.
      return new Border<BorderHtmlStyle>(tuple.Item2 == BorderHtmlStyle.Undefined ? (tuple.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : tuple.Item1) : tuple.Item2, tuple.Item3 == BorderHtmlStyle.Undefined ? (tuple.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : tuple.Item1) : tuple.Item3, tuple.Item4 == BorderHtmlStyle.Undefined ? (tuple.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : tuple.Item1) : tuple.Item4, tuple.Item5 == BorderHtmlStyle.Undefined ? (tuple.Item1 == BorderHtmlStyle.Undefined ? BorderHtmlStyle.None : tuple.Item1) : tuple.Item5);
    }

    internal static BorderDrawingStyle? ParseBorderDrawingStyle(string borderStyle)
    {
      // An empty or null name counts as Solid.
      if (string.IsNullOrEmpty(borderStyle))
        return new BorderDrawingStyle?(BorderDrawingStyle.Solid);
      BorderDrawingStyle? nullable;
      // Names missing from BorderStyles fall back to None; "Transparent" returns its mapped null.
      return !BorderStyles.TryGetValue(borderStyle, out nullable) ? BorderDrawingStyle.None : nullable;
    }

    public static Border<string> GetBorderColors(IStyle style)
    {
      // The default colour is converted once and used for every side whose own colour is empty.
      string str = CssValueConverter.Color(style.DefaultBorderColor);
      return new Border<string>(string.IsNullOrEmpty(style.TopBorderColor) ? str : CssValueConverter.Color(style.TopBorderColor), string.IsNullOrEmpty(style.RightBorderColor) ? str : CssValueConverter.Color(style.RightBorderColor), string.IsNullOrEmpty(style.BottomBorderColor) ? str : CssValueConverter.Color(style.BottomBorderColor), string.IsNullOrEmpty(style.LeftBorderColor) ? str : CssValueConverter.Color(style.LeftBorderColor));
    }

    public static Border<float> GetActualBorderWidthsTwips(
      IStyle style,
      Border<BorderHtmlStyle> borderStyles)
    {
      // The default width is converted to twips once and used for any side whose own width is not
      // valid.
      float twips = style.DefaultBorderWidth.ToTwips();
      return new Border<float>(GetActualBorderWidth(borderStyles.Top, style.TopBorderWidth, twips), GetActualBorderWidth(borderStyles.Right, style.RightBorderWidth, twips), GetActualBorderWidth(borderStyles.Bottom, style.BottomBorderWidth, twips), GetActualBorderWidth(borderStyles.Left, style.LeftBorderWidth, twips));
    }

    public static Border<Length> GetAreaBorderWidths(
      ILayoutArea area,
      Length.Unit units,
      bool halfBorder)
    {
      IStyle style = area.GetStyle();
      // An area without a style reports no borders at all.
      if (style == null)
        return new Border<Length>(Length.Zero, Length.Zero, Length.Zero, Length.Zero);
      Border<BorderHtmlStyle> actualBorderStyles = GetActualBorderStyles(style);
      Border<float> actualBorderWidthsTwips = GetActualBorderWidthsTwips(style, actualBorderStyles);
      return GetAreaBorderWidths(area, units, halfBorder, actualBorderWidthsTwips);
    }

    public static Border<Length> GetAreaBorderWidths(
      ILayoutArea area,
      Length.Unit units,
      bool halfBorder,
      Border<float> actualBorderWidths)
    {
      // Top is kept only on the first vertical piece and bottom only on the last, so a split item
      // has no border at the split edges. When halving, top and left round down and right and
      // bottom round up, so the two halves add back to the full width: 15 twips in points gives
      // 0.7pt and 0.8pt.
      return new Border<Length>(area.IsFirstVertically && (double) actualBorderWidths.Top > 0.0 ? GetBorderLength(halfBorder, actualBorderWidths.Top, units, false) : Length.Zero, (double) actualBorderWidths.Right > 0.0 ? GetBorderLength(halfBorder, actualBorderWidths.Right, units, true) : Length.Zero, area.IsLastVertically && (double) actualBorderWidths.Bottom > 0.0 ? GetBorderLength(halfBorder, actualBorderWidths.Bottom, units, true) : Length.Zero, (double) actualBorderWidths.Left > 0.0 ? GetBorderLength(halfBorder, actualBorderWidths.Left, units, false) : Length.Zero);
    }

    /// <summary>
    /// Combines the resolved styles, the widths in twips and the CSS colours of one style, ready
    /// for GetBorderAndMarginStyleString and GetMarginsDelta.
    /// </summary>
    public static HtmlBorders GetBorders(IStyle style)
    {
      Border<BorderHtmlStyle> actualBorderStyles = GetActualBorderStyles(style);
      Border<float> actualBorderWidthsTwips = GetActualBorderWidthsTwips(style, actualBorderStyles);
      Border<string> borderColors = GetBorderColors(style);
      return new HtmlBorders(actualBorderStyles, borderColors, actualBorderWidthsTwips);
    }

    public static string GetBorderAndMarginStyleString(
      ILayoutArea area,
      Length.Unit units,
      RenderOptions renderFlags,
      HtmlBorders border)
    {
      // Margins are emitted unless NotShifted is set.
      bool flag1 = (renderFlags & RenderOptions.NotShifted) == RenderOptions.Normal;
      // With DivFullSize the parent's half border is not added to the margins.
      bool flag2 = (renderFlags & RenderOptions.DivFullSize) > RenderOptions.Normal;
      StringBuilder stringBuilder = new StringBuilder();
      // Borders are written at full width, and a side whose width is zero is left out.
      if ((renderFlags & RenderOptions.NoBorders) == RenderOptions.Normal)
      {
        Border<Length> areaBorderWidths = GetAreaBorderWidths(area, units, false, border.Widths);
        if (!areaBorderWidths.Top.IsZero)
          stringBuilder.AppendFormat("border-top:{0} {1} {2};", (object) areaBorderWidths.Top, (object) ToCssBorderStyle(border.Styles.Top), (object) border.Colors.Top);
        if (!areaBorderWidths.Right.IsZero)
          stringBuilder.AppendFormat("border-right:{0} {1} {2};", (object) areaBorderWidths.Right, (object) ToCssBorderStyle(border.Styles.Right), (object) border.Colors.Right);
        if (!areaBorderWidths.Bottom.IsZero)
          stringBuilder.AppendFormat("border-bottom:{0} {1} {2};", (object) areaBorderWidths.Bottom, (object) ToCssBorderStyle(border.Styles.Bottom), (object) border.Colors.Bottom);
        if (!areaBorderWidths.Left.IsZero)
          stringBuilder.AppendFormat("border-left:{0} {1} {2};", (object) areaBorderWidths.Left, (object) ToCssBorderStyle(border.Styles.Left), (object) border.Colors.Left);
      }
      if (flag1)
      {
        // The shift on each side is half of this area's border, rounded as in GetAreaBorderWidths.
        Border<Length> areaBorderWidths = GetAreaBorderWidths(area, units, true, border.Widths);
        Length length1 = areaBorderWidths.Top;
        Length length2 = areaBorderWidths.Left;
        Length length3 = areaBorderWidths.Right;
        Length length4 = areaBorderWidths.Bottom;
        ILayoutArea area1 = area.Parent;
        if (!flag2 && area1 != null)
        {
          // A list-content parent is passed over, so the borders of its parent are used instead.
          if (area1.ReportItem is IListContent)
            area1 = area1.Parent;
          // The parent's borders are recomputed from the parent's own style, also halved. For
          // example, a 20-twip own border and a 40-twip parent border in points add up to 0.5pt +
          // 1pt = 1.5pt on that side.
          Border<Length> areaBorderWidths1 = GetAreaBorderWidths(area1, units, true);
          length1 += areaBorderWidths1.Top;
          length2 += areaBorderWidths1.Left;
          length3 += areaBorderWidths1.Right;
          length4 += areaBorderWidths1.Bottom;
        }
        // The total is negated so that the box moves outward by that amount on each side. A zero
        // total is left out.
        if (!length1.IsZero)
          stringBuilder.AppendFormat("margin-top:{0};", ((object) -length1));
        if (!length2.IsZero)
          stringBuilder.AppendFormat("margin-left:{0};", ((object) -length2));
        if (!length3.IsZero)
          stringBuilder.AppendFormat("margin-right:{0};", ((object) -length3));
        if (!length4.IsZero)
          stringBuilder.AppendFormat("margin-bottom:{0};", ((object) -length4));
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Maps the enum to the CSS keyword of the same meaning; a value outside the enum throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static string ToCssBorderStyle(BorderHtmlStyle style)
    {
      switch (style)
      {
        case BorderHtmlStyle.Dashed:
          return "dashed";
        case BorderHtmlStyle.Dotted:
          return "dotted";
        case BorderHtmlStyle.Groove:
          return "groove";
        case BorderHtmlStyle.Inset:
          return "inset";
        case BorderHtmlStyle.Outset:
          return "outset";
        case BorderHtmlStyle.Ridge:
          return "ridge";
        case BorderHtmlStyle.Double:
          return "double";
        case BorderHtmlStyle.Solid:
          return "solid";
        case BorderHtmlStyle.Undefined:
          return "undefined";
        case BorderHtmlStyle.None:
          return "none";
        default:
          throw new ArgumentOutOfRangeException(nameof (style));
      }
    }

    /// <summary>
    /// Sums the same half-border shifts that GetBorderAndMarginStyleString writes as margins, but
    /// does not check NotShifted, and returns them as a size in twips. Width is left + right and
    /// height is top + bottom. For example, half borders of 10 twips on every side with none on the
    /// parent give 20 by 20.
    /// </summary>
    public static SizeF GetMarginsDelta(
      ILayoutArea area,
      Length.Unit units,
      RenderOptions renderFlags,
      HtmlBorders border)
    {
      Border<Length> areaBorderWidths = GetAreaBorderWidths(area, units, true, border.Widths);
      Length length1 = areaBorderWidths.Top;
      Length length2 = areaBorderWidths.Left;
      Length length3 = areaBorderWidths.Right;
      Length length4 = areaBorderWidths.Bottom;
      bool flag = (renderFlags & RenderOptions.DivFullSize) > RenderOptions.Normal;
      ILayoutArea area1 = area.Parent;
      if (!flag && area1 != null)
      {
        if (area1.ReportItem is IListContent)
          area1 = area1.Parent;
        Border<Length> areaBorderWidths1 = GetAreaBorderWidths(area1, units, true);
        length1 += areaBorderWidths1.Top;
        length2 += areaBorderWidths1.Left;
        length3 += areaBorderWidths1.Right;
        length4 += areaBorderWidths1.Bottom;
      }
      return new SizeF((length2 + length3).ToTwips(), (length1 + length4).ToTwips());
    }

    public static string GetAreaBackgroundColor(ILayoutArea area)
    {
      // Null when the area has no style.
      return area.GetStyle()?.BackgroundColor;
    }

    /// <summary>
    /// Only zero itself is below double.Epsilon in magnitude.
    /// </summary>
    private static bool IsZero(double value) => Math.Abs(value) < double.Epsilon;

    public static string EncodeJsString(this string value)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("\"");
      foreach (char ch in value)
      {
        switch (ch)
        {
          case '\'':
            stringBuilder.Append("\\u0027");
            continue;
          case '"':
            stringBuilder.Append("\\\"");
            continue;
          case '\\':
            stringBuilder.Append("\\\\");
            continue;
          case '\b':
            stringBuilder.Append("\\b");
            continue;
          case '\f':
            stringBuilder.Append("\\f");
            continue;
          case '\n':
            stringBuilder.Append("\\n");
            continue;
          case '\r':
            stringBuilder.Append("\\r");
            continue;
          case '\t':
            stringBuilder.Append("\\t");
            continue;
          default:
            int num = (int) ch;
            if (num < 32 || num > 127)
            {
              stringBuilder.AppendFormat("\\u{0:X04}", ((object) num));
              continue;
            }
            stringBuilder.Append(ch);
            continue;
        }
      }
      stringBuilder.Append("\"");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Frozen rows apply only to an IFrozen item that is laid out left to right and only when the
    /// options do not carry ParentFrozenRows; in every other case the count is 0.
    /// </summary>
    internal static int GetFrozenRowCount(ILayoutArea area, RenderOptions options)
    {
      if (area.ReportItem is IFrozen reportItem && !IsRightToLeft(area) && (options & RenderOptions.ParentFrozenRows) == RenderOptions.Normal)
        return reportItem.FrozenRows;
      return 0;
    }

    /// <summary>
    /// Same rules as GetFrozenRowCount, checked against ParentFrozenColumns.
    /// </summary>
    internal static int GetFrozenColumnCount(ILayoutArea area, RenderOptions options)
    {
      if (area.ReportItem is IFrozen reportItem && !IsRightToLeft(area) && (options & RenderOptions.ParentFrozenColumns) == RenderOptions.Normal)
        return reportItem.FrozenColumns;
      return 0;
    }

    internal static bool IsRightToLeft(ILayoutArea area)
    {
      // A tablix decides by its layout direction; any other item decides by its style's Direction,
      // compared to "rtl" without regard to case. An item without a style counts as left to right.
      if (area.ReportItem is ITablix reportItem)
        return reportItem.LayoutDirection == TablixLayoutDirection.RTL;
      return string.Equals(area.GetStyle()?.Direction, "rtl", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Gives every grid position a z-index, starting at startZIndex. Indexes grow in the order
    /// regions are filled, so cells filled later sit above cells filled earlier. The whole grid is
    /// the first region for AssignZIndexes.
    /// </summary>
    public static int[,] GetZIndexMatrix(IGrid grid, int startZIndex)
    {
      GridTraversalState state = new GridTraversalState();
      state.grid = grid;
      state.zIndex = startZIndex;
      state.indexMatrix = new int[state.grid.Rows, state.grid.Columns];
      AssignZIndexes(0, state.grid.Columns - 1, 0, state.grid.Rows - 1, ref state);
      return state.indexMatrix;
    }

    public static HtmlBordersOverflow[][] GetBordersOverflowMatrix(
      IGrid grid,
      IPageContext context)
    {
      // Border values for every position are gathered first, so each cell's overflow can be
      // compared with the neighbour to its left and the one above. Both neighbours come earlier in
      // the row-major loop.
      HtmlBorders[][] htmlBordersArray1 = new HtmlBorders[grid.Rows][];
      HtmlBordersOverflow[][] overflowMatrix = new HtmlBordersOverflow[grid.Rows][];
      for (int index = 0; index < grid.Rows; ++index)
      {
        htmlBordersArray1[index] = new HtmlBorders[grid.Columns];
        overflowMatrix[index] = new HtmlBordersOverflow[grid.Columns];
      }
      for (int row = 0; row < grid.Rows; ++row)
      {
        for (int column = 0; column < grid.Columns; ++column)
        {
          IGridCell cellAt = grid.GetCellAt(row, column);
          if (cellAt is ILayoutArea)
          {
            ILayoutArea content = cellAt.Content;
            if (content != null)
            {
              IStyle style = content.GetStyle();
              if (style != null)
              {
                // Borders are collected only when the style manager is an HtmlStyleRenderer;
                // otherwise the slot keeps its zero widths.
                if (context.MainContext.StyleManager is HtmlStyleRenderer styleManager)
                {
                  htmlBordersArray1[row][column] = styleManager.GetBorders(style);
                  // A spanning cell's borders are copied to every position it covers, so
                  // neighbours to its right or below compare against its widths.
                  if (cellAt.RowSpan > 1 || cellAt.ColumnSpan > 1)
                  {
                    for (int index1 = 0; index1 < cellAt.RowSpan; ++index1)
                    {
                      for (int index2 = 0; index2 < cellAt.ColumnSpan; ++index2)
                        htmlBordersArray1[row + index1][column + index2] = htmlBordersArray1[row][column];
                    }
                  }
                }
              }
            }
            // Positions that are not layout areas keep a zero overflow. In the first row or
            // column, the missing neighbour counts as width 0.
            overflowMatrix[row][column] = new HtmlBordersOverflow(ResolveBorderOverflow(htmlBordersArray1[row][column].Widths.Left, column > 0 ? htmlBordersArray1[row][column - 1].Widths.Right : 0.0f), ResolveBorderOverflow(htmlBordersArray1[row][column].Widths.Top, row > 0 ? htmlBordersArray1[row - 1][column].Widths.Bottom : 0.0f));
          }
        }
      }
      return overflowMatrix;
    }

    /// <summary>
    /// Fills one HtmlBorders for each non-null cell from its effective borders, marking which outer
    /// edges of the grid the cell touches. A one-row grid marks a cell with both Top and Bottom.
    /// </summary>
    public static BorderMatrix CalculateBorderMatrix(
      IGrid grid,
      bool isNested)
    {
      if (grid == null)
        throw new ArgumentNullException(nameof (grid));
      int rows = grid.Rows;
      int columns = grid.Columns;
      BorderMatrix borderMatrix = new BorderMatrix(grid);
      if (rows < 0 || columns < 0)
        return borderMatrix;
      for (int row = 0; row < rows; ++row)
      {
        for (int column = 0; column < columns; ++column)
        {
          IGridCell cellAt = grid.GetCellAt(row, column);
          if (cellAt != null)
          {
            CellEdges edges = CellEdges.None;
            if (row == 0)
              edges |= CellEdges.Top;
            if (row == rows - 1)
              edges |= CellEdges.Bottom;
            if (column == 0)
              edges |= CellEdges.Left;
            if (column == columns - 1)
              edges |= CellEdges.Right;
            borderMatrix.Cells[row][column] = GetCellBorders(cellAt, edges, isNested);
          }
        }
      }
      return borderMatrix;
    }

    public static Border<float> GetGridBorder(ILayoutArea gridArea)
    {
      // A null area gives zero widths on every side.
      if (gridArea == null)
        return new Border<float>();
      IStyle style = gridArea.ReportItem.Style;
      string defaultBorderStyle = style.DefaultBorderStyle;
      float twips = style.DefaultBorderWidth.ToTwips();
      return new Border<float>(GetGridBorderWidth(style.TopBorderStyle, style.TopBorderWidth.ToTwips(), defaultBorderStyle, twips), GetGridBorderWidth(style.RightBorderStyle, style.RightBorderWidth.ToTwips(), defaultBorderStyle, twips), GetGridBorderWidth(style.BottomBorderStyle, style.BottomBorderWidth.ToTwips(), defaultBorderStyle, twips), GetGridBorderWidth(style.LeftBorderStyle, style.LeftBorderWidth.ToTwips(), defaultBorderStyle, twips));
    }

    /// <summary>
    /// A visible side style uses the side's width, or the default width when that width is exactly
    /// 0. Otherwise the default width is used only when the default style is visible, so a "None"
    /// side still gets the default width under a visible default. Unlike IsBorderStyleHidden,
    /// "Transparent" counts as visible here.
    /// </summary>
    private static float GetGridBorderWidth(string borderStyle, float borderWidth, string defaultBorderStyle, float defaultBorderWidth)
    {
      if (HasVisibleBorderStyle(borderStyle))
        return (double) borderWidth != 0.0 ? borderWidth : defaultBorderWidth;
      return !HasVisibleBorderStyle(defaultBorderStyle) ? 0.0f : defaultBorderWidth;
    }

    private static HtmlBorders GetCellBorders(IGridCell cell, CellEdges edges, bool isNested)
    {
      float num1 = cell.EffectiveBorders.TopBorderWidth.ToTwips();
      float num2 = cell.EffectiveBorders.BottomBorderWidth.ToTwips();
      float num3 = cell.EffectiveBorders.LeftBorderWidth.ToTwips();
      float num4 = cell.EffectiveBorders.RightBorderWidth.ToTwips();
      // In a nested grid, edges on the outer boundary are halved, for example 30 twips becomes 15.
      if (isNested)
      {
        if (edges.HasFlag(CellEdges.Top))
          num1 /= 2f;
        if (edges.HasFlag(CellEdges.Bottom))
          num2 /= 2f;
        if (edges.HasFlag(CellEdges.Left))
          num3 /= 2f;
        if (edges.HasFlag(CellEdges.Right))
          num4 /= 2f;
      }
      // Sides whose style is empty or "none" get width 0 whatever width they declare. Colours are
      // passed on unconverted.
      Border<float> border = new Border<float>(HasVisibleBorderStyle(cell.EffectiveBorders.TopBorderStyle) ? num1 : 0.0f, HasVisibleBorderStyle(cell.EffectiveBorders.RightBorderStyle) ? num4 : 0.0f, HasVisibleBorderStyle(cell.EffectiveBorders.BottomBorderStyle) ? num2 : 0.0f, HasVisibleBorderStyle(cell.EffectiveBorders.LeftBorderStyle) ? num3 : 0.0f);
      Border<string> borderColors = new Border<string>(cell.EffectiveBorders.TopBorderColor, cell.EffectiveBorders.RightBorderColor, cell.EffectiveBorders.BottomBorderColor, cell.EffectiveBorders.LeftBorderColor);
      return new HtmlBorders(new Border<BorderHtmlStyle>(ParseBorderHtmlStyle(cell.EffectiveBorders.TopBorderStyle), ParseBorderHtmlStyle(cell.EffectiveBorders.RightBorderStyle), ParseBorderHtmlStyle(cell.EffectiveBorders.BottomBorderStyle), ParseBorderHtmlStyle(cell.EffectiveBorders.LeftBorderStyle)), borderColors, border);
    }

    private static bool HasVisibleBorderStyle(string borderStyle)
    {
      // Only an empty value or "none", in any case, counts as not visible.
      return !string.IsNullOrEmpty(borderStyle) && !borderStyle.Equals("none", StringComparison.InvariantCultureIgnoreCase);
    }

    private static BorderHtmlStyle ParseBorderHtmlStyle(string borderStyle)
    {
      BorderHtmlStyle result;
      // Parsing ignores case; a name that is not an enum member, such as "Dash", leaves the
      // default value, which is None.
      Enum.TryParse<BorderHtmlStyle>(borderStyle, true, out result);
      return result;
    }

    /// <summary>
    /// Finds, scanning columns left to right, the first column of the region that holds a cell
    /// spanning more than one column, and picks that column's widest such cell; ties keep the upper
    /// cell. A region without one is filled cell by cell. Otherwise the region is split around the
    /// span: right of it first, then below it, then the span's own block at one index, then above
    /// it, and finally the columns to its left. Empty regions do nothing, which ends the recursion.
    /// </summary>
    private static void AssignZIndexes(int firstColumn, int lastColumn, int firstRow, int lastRow, ref GridTraversalState state)
    {
      CellSpan span = null;
      for (int column = firstColumn; column <= lastColumn; ++column)
      {
        int num = 1;
        for (int row = firstRow; row <= lastRow; ++row)
        {
          IGridCell cellAt = state.grid.GetCellAt(row, column);
          if (cellAt != null && cellAt.ColumnSpan > num)
          {
            num = cellAt.ColumnSpan;
            span = new CellSpan(row, column, cellAt);
          }
        }
        if (span != null)
          break;
      }
      if (span == null)
      {
        FillZIndexes(firstColumn, lastColumn, firstRow, lastRow, true, ref state);
      }
      else
      {
        AssignZIndexes(span.LastColumn + 1, lastColumn, firstRow, lastRow, ref state);
        AssignZIndexes(span.Column, span.LastColumn, span.LastRow + 1, lastRow, ref state);
        FillZIndexes(span.Column, span.LastColumn, span.Row, span.LastRow, false, ref state);
        // The whole spanned block shares one index, and the index moves on once, after the block.
        ++state.zIndex;
        AssignZIndexes(span.Column, span.LastColumn, firstRow, span.Row - 1, ref state);
        AssignZIndexes(firstColumn, span.Column - 1, firstRow, lastRow, ref state);
      }
    }

    /// <summary>
    /// Walks the region from the rightmost column to the left, and from the bottom row to the top
    /// within each column. For a 1×3 region starting at 10 with content in every cell, the columns
    /// get 12, 11 and 10 from left to right. Without incrementPerCell every position gets the same
    /// index. Positions without content take the current index but do not advance it, so they share
    /// their index with the next cell filled.
    /// </summary>
    private static void FillZIndexes(int firstColumn, int lastColumn, int firstRow, int lastRow, bool incrementPerCell, ref GridTraversalState state)
    {
      for (int index1 = lastColumn; index1 >= firstColumn; --index1)
      {
        for (int index2 = lastRow; index2 >= firstRow; --index2)
        {
          state.indexMatrix[index2, index1] = state.zIndex;
          if (incrementPerCell && state.grid.GetCellAt(index2, index1)?.Content != null)
            ++state.zIndex;
        }
      }
    }

    /// <summary>
    /// Keeps a width that is at least the neighbour's; otherwise takes the average of the two. For
    /// example, 10 against 30 gives 20, and 30 against 10 stays 30.
    /// </summary>
    internal static float ResolveBorderOverflow(float width, float neighbourWidth) => width >= (double) neighbourWidth ? width : (width + neighbourWidth) / 2f;

    /// <summary>
    /// One value per side, always in top, right, bottom, left order, the clockwise order CSS
    /// shorthands use; the constructor takes the same order.
    /// </summary>
    public struct Border<T>
    {
      public T Top;
      public T Right;
      public T Bottom;
      public T Left;

      public Border(T top, T right, T bottom, T left)
      {
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
        this.Left = left;
      }
    }

    /// <summary>
    /// Widths are in twips. Styles and colours are ready for CSS text.
    /// </summary>
    public struct HtmlBorders
    {
      public readonly Border<BorderHtmlStyle> Styles;
      public readonly Border<string> Colors;
      public readonly Border<float> Widths;
      public readonly bool IsEmpty;

      /// <summary>
      /// Only an explicit new HtmlBorders() sets IsEmpty. Array slots, such as those in
      /// BorderMatrix.Cells, are zero-filled without running this constructor, so their IsEmpty is
      /// false.
      /// </summary>
      public HtmlBorders()
      {
        this.IsEmpty = true;
        this.Styles = default(Border<BorderHtmlStyle>);
        this.Colors = default(Border<string>);
        this.Widths = default(Border<float>);
      }

      public HtmlBorders(
        Border<BorderHtmlStyle> borderStyles,
        Border<string> borderColors,
        Border<float> borderWidths)
      {
        this.IsEmpty = false;
        this.Widths = borderWidths;
        this.Styles = borderStyles;
        this.Colors = borderColors;
      }
    }

    /// <summary>
    /// Resolved left and top border widths in twips for one grid position, taken from
    /// ResolveBorderOverflow.
    /// </summary>
    public struct HtmlBordersOverflow
    {
      public readonly float Left;
      public readonly float Top;

      public HtmlBordersOverflow(float left, float top)
      {
        this.Left = left;
        this.Top = top;
      }
    }

    public class BorderMatrix
    {
      public HtmlBorders[][] Cells { get; }

      /// <summary>
      /// Allocates a rows-by-columns jagged array; slots that CalculateBorderMatrix does not fill
      /// keep zero widths.
      /// </summary>
      public BorderMatrix(IGrid grid)
      {
        if (grid == null)
          throw new ArgumentNullException(nameof (grid));
        int rows = grid.Rows;
        int columns = grid.Columns;
        HtmlBorders[][] htmlBordersArray = new HtmlBorders[rows][];
        for (int index = 0; index < rows; ++index)
          htmlBordersArray[index] = new HtmlBorders[columns];
        this.Cells = htmlBordersArray;
      }
    }

    /// <summary>
    /// Holds a spanning cell's bounds, inclusive: a cell at row 2, column 1 with RowSpan 2 and
    /// ColumnSpan 3 covers rows 2 to 3 and columns 1 to 3.
    /// </summary>
    private class CellSpan
    {
      public readonly int LastColumn;
      public readonly int LastRow;
      public readonly int Column;
      public readonly int Row;

      public CellSpan(int row, int column, IGridCell cell)
      {
        this.Row = row;
        this.Column = column;
        this.LastRow = row + cell.RowSpan - 1;
        this.LastColumn = column + cell.ColumnSpan - 1;
      }
    }

    /// <summary>
    /// None is the first member, so a default or unparsed value reads as None. GetCellBorders
    /// parses these names directly, ignoring case.
    /// </summary>
    public enum BorderHtmlStyle
    {
      None,
      Dashed,
      Dotted,
      Inset,
      Solid,
      Double,
      Groove,
      Ridge,
      Outset,
      Undefined,
    }

    [Flags]
    private enum CellEdges
    {
      None = 0,
      Top = 1,
      Right = 2,
      Bottom = 4,
      Left = 8,
    }

    /// <summary>
    /// Passed by ref through AssignZIndexes and FillZIndexes, so each increment of zIndex carries
    /// across the recursion. A copy of this struct would lose those increments.
    /// </summary>
    private struct GridTraversalState
    {
      public IGrid grid;
      public int zIndex;
      public int[,] indexMatrix;
    }
}
