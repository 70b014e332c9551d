/*
 * Builds the fixed chart style numbered 234, with a default marker and a table of 30 style
 * entries. Each slot starts from SetStyleEntry with the minor theme font and a base text color. It
 * is then adjusted by ApplyLineProperties, direct fill assignments, text formats or text body
 * settings. One local entry variable, passed by ref, is reused for every slot, and two pairs of
 * slots share a single object. The finished array is attached to the style only after the last
 * slot is filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
  /// <summary>
  /// 图表样式。
  /// </summary>
  public partial class ChartStyle
  {
    private static ChartStyle BuildDefaultStyles()
    {
      var chartStyle = new ChartStyle(234);
      // Every series marker defaults to a circle of size 17 unless an entry overrides it.
      chartStyle.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 17 };
      // All 30 indexes, 0 through 29, receive an entry below, so adding a slot means enlarging
      // this size as well.
      StyleEntry[] entries = new StyleEntry[30];

      // entries[0]
      StyleEntry entry = null;
      // entry starts as null and is passed by ref, so SetStyleEntry can place an object in it;
      // each later slot reuses the same variable.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[0] = entry;

      // entries[1]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      // ApplyLineProperties takes _spPr by ref, so it may create or replace the shape properties.
      // Here, as in most calls, the two fractions after the color add up to 1 (0.15 + 0.85), like
      // the 0.65/0.35 pair used for text colors.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
      entries[1] = entry;

      // entries[2]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      // The fill is written after ApplyLineProperties so that it lands on whatever shape
      // properties object that call left in _spPr.
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[2] = entry;

      // entries[3]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateStyleColor(-1), StyleEntryModifier.None);
      // Discards whatever shape properties SetStyleEntry produced and starts from a fresh
      // ShapeProperties(false), so no line or fill is set for this entry here.
      entry._spPr = new ShapeProperties(false);
      // Unlike the other 9-point formats, this one is bold and states italic, underline, strike
      // and baseline explicitly.
      entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 1200, Baseline = 0 };
      entries[3] = entry;

      // entries[4]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      // This is the only call that passes a single fraction, 0.75, with no partner. Its color is
      // Light1 and its width is 9575 rather than the 9525 used elsewhere.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.75, null, null, 9575, null, null, null, null, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      // Text body settings appear only in this slot. Left and right insets (3.84) are twice the
      // top and bottom insets (1.92), text wraps, both overflow directions clip, and the anchor is
      // vertically centered.
      entry._bodyPr = new TextBodyProperties();
      entry._bodyPr.Rotation = 0;
      entry._bodyPr.SpaceFirstLastParagraph = true;
      entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
      entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
      entry._bodyPr.VerticalText = TextOrientation.Horizontal;
      entry._bodyPr.WrapText = true;
      entry._bodyPr.InsetLeft = 3.84;
      entry._bodyPr.InsetTop = 1.92;
      entry._bodyPr.InsetRight = 3.84;
      entry._bodyPr.InsetBottom = 1.92;
      entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      entry._bodyPr.AnchorCentered = true;
      entry._bodyPr.AutoFit = ChartDefaults.Rect;
      entries[4] = entry;

      // entries[5]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // The reference color is set before _spPr is replaced on the next line; that replacement
      // touches only _spPr, so this color is kept.
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      entry._spPr = new ShapeProperties(false);
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      // Both slots hold the same object, so a later change made through either index is seen
      // through the other.
      entries[5] = entries[6] = entry;

      // entries[7]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // The width of 19050 is twice the 9525 used by the other line entries. This is also the only
      // call that passes the last two arguments, 1.05 and 0.95.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, 1.05, 0.95);
      entries[7] = entry;

      // entries[8]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      {
        // A fresh ShapeProperties is built inside a block and assigned whole, replacing anything
        // SetStyleEntry left in _spPr.
        var v = new ShapeProperties(false);
        v._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        // Pen.NoPen gives this entry an explicit absence of outline rather than leaving the line
        // unset.
        v._lineProperties = Pen.NoPen;
        entry._spPr = v;
      }
      entries[8] = entry;

      // entries[9]
      SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
      entries[9] = entry;

      // entries[10]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[10] = entry;

      // entries[11]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
      // The fill uses the 0.75/0.25 pair, while the outline set just above uses 0.5/0.5.
      entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
      entries[11] = entry;

      // entries[12]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
      entries[12] = entry;

      // entries[13]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
      entries[13] = entry;

      // entries[14]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Nothing is added beyond what SetStyleEntry produces.
      entries[14] = entry;

      // entries[15]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // The width and every later argument are null, so only the color and its 0.15/0.85 pair are
      // applied.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);
      entries[15] = entry;

      // entries[16]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Same as the previous slot but with the 0.05/0.95 pair.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
      entries[16] = entry;

      // entries[17]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
      entries[17] = entry;

      // entries[18]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
      entries[18] = entry;

      // entries[19]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[19] = entry;

      // entries[20]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slots 20 and 21 share one object that carries only the SetStyleEntry settings.
      entries[20] = entries[21] = entry;

      // entries[22]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[22] = entry;

      // entries[23]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
      entries[23] = entry;

      // entries[24]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // At 14.4 points with all capitals, this is the largest text format here.
      entry._defRPr = new TextFormat(true) { FontSize = 14.4, Bold = false, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 0, Baseline = 0 };
      // The gradient is built separately and attached to the text format afterward.
      var gradientFill = new GradientBrush
      {
        TileFlipMode = TileFlipMode.None,
        RotateWithShape = true,
        GradientStops = new SchemeGradientStop[2]
      };
      // The stops sit at positions 0 and 100000; the first uses the 0.5/0.5 pair and the second
      // the 0.85/0.15 pair.
      gradientFill.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), 0);
      gradientFill.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
      gradientFill.Scaled = false;
      // The gradient is unscaled, with its angle set to 90.
      gradientFill.Angle = 90d;
      // Fill is set only after the TextFormat exists, since _defRPr was assigned just above.
      entry._defRPr.Fill = gradientFill;
      entries[24] = entry;

      // entries[25]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Round cap at width 9525, with pen style, alignment and join left null, unlike the similar
      // slot that sets all three.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, null, null, null, null, null, null);
      entries[25] = entry;

      // entries[26]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[26] = entry;

      // entries[27]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Same outline as slot 13, plus a Light1 fill written after the line call.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entries[27] = entry;

      // entries[28]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[28] = entry;

      // entries[29]
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // The last slot, like slot 14, keeps only the SetStyleEntry settings.
      entries[29] = entry;

      // The array is assigned only now, so styleEntries never refers to a partly filled table.
      chartStyle.styleEntries = entries;
      return chartStyle;
    }
  }
}
