/*
 * Builds the chart style numbered 423: a circle marker of size 5 plus a fixed table of 30 style
 * entries, which is stored on the new ChartStyle before it is returned. Each braced block prepares
 * the shared entry variable through SetStyleEntry, passing it by ref. The block then adjusts that
 * entry's line, fill, effects or text settings through ApplyLineProperties and direct field
 * writes, and stores it at a fixed index. Most entries use theme colors. The inset and shadow
 * sizes are given in EMUs and turned into pixels by the default internal unit converter.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        private static ChartStyle CreateDefaultStyles5()
        {
            // The number passed here identifies this style, matching 423 in the file name.
            ChartStyle o = new ChartStyle(423);
            o.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 5 };
            // Indexes 0 through 29 are each filled exactly once below, counting 20 and 21
            // together, so no slot stays null.
            StyleEntry[] arr = new StyleEntry[30];
            StyleEntry entry = null;
            // Used only for the EMU-to-pixel conversions of text insets in entry 4 and shadow
            // radii in entries 5 and 6.
            UnitConverter uc = UnitConverter.DefaultInternal;
  {
// The braces around each block scope its locals, so cts, effs and isf can be declared again in
// later blocks. Text-bearing entries mostly use 9-point default run properties.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true };
            arr[0] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            // Width 19050 is twice the 9525 used by most bordered entries. Entries 7 and 9 use
            // 28575, three times that.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050, LineCap.Flat, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[1] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Replaces the None modifier passed to SetStyleEntry, so this entry carries both the
            // no-fill and no-line override flags. Entry 20/21 does the same.
            entry._modifier = StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride;
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round);
            // The fill is written only after ApplyLineProperties, which takes _spPr by ref.
            // Entries 5 and 6 skip that call and build _spPr with CreateSpPr before touching
            // _fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[2] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[3] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
            // Only color and the two transform values are given; the other line settings come from
            // ApplyLineProperties' own defaults.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            // Entry 4 is the only one with explicit body properties: no rotation, horizontal text,
            // wrapping, clipping on both axes, and text anchored and centered vertically.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Horizontal insets are twice the vertical ones. At 914400 EMUs per inch, 36576 is
            // 0.04 in and 18288 is 0.02 in. At 96 DPI that is 3.84 and 1.92 pixels.
            entry._bodyPr.InsetLeft = uc.EmusToPixelsFP(36576);
            entry._bodyPr.InsetTop = uc.EmusToPixelsFP(18288);
            entry._bodyPr.InsetRight = uc.EmusToPixelsFP(36576);
            entry._bodyPr.InsetBottom = uc.EmusToPixelsFP(18288);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            arr[4] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 5 and 6 give the fill reference this style color. Entries 7, 9 and 25 give
            // it to the line reference instead.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ColorTransform[] cts;
            // DrawingML applies luminance modulation then offset, so a luminance L becomes
            // L*0.2+0.8. For L=0.5 that gives 0.9, a much lighter tint used as the pattern
            // foreground.
            cts = new ColorTransform[]{new ColorTransform(ColorTransformType.LuminanceModulation, 0.2),
                    new ColorTransform(ColorTransformType.LuminanceOffset, 0.8)};
            entry._spPr = CreateSpPr();
            entry._spPr._fill = Brush.Empty;
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowHorizontal,
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, cts),
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Each of entries 5 and 6 builds its own effect list and shadow object, so changing
            // one entry's shadow does not touch the other.
            DynamicArray<Effect> effs = new DynamicArray<Effect>(0);
            InnerShadowEffect isf = new InnerShadowEffect();
            // 114300 EMUs is 0.125 in, which is 12 pixels at 96 DPI.
            isf.Radius = uc.EmusToPixelsFP(114300);
            isf.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            effs.Add(isf);
            entry._spPr._effects = effs;
            arr[5] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Like entry 5 but with a solid placeholder-color fill instead of the striped pattern,
            // and no effect-reference color.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            DynamicArray<Effect> effs = new DynamicArray<Effect>(0);
            InnerShadowEffect isf = new InnerShadowEffect();
            isf.Radius = uc.EmusToPixelsFP(114300);
            isf.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            effs.Add(isf);
            entry._spPr._effects = effs;
            arr[6] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Nulls leave those line settings to ApplyLineProperties. Entry 9 below is built the
            // same way.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null,
                LineJoin.Round);
            arr[7] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Pairs a light line color with a solid placeholder-color fill.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            arr[8] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null,
                LineJoin.Round);
            arr[9] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525);
            // This entry sets its fill to Brush.Empty rather than a colored brush.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[10] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525);
            // The fill uses the same kind of transform pair as the text colors, 0.75 and 0.25,
            // applied to Dark1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
            arr[11] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round);
            arr[12] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525);
            arr[13] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Left with only what SetStyleEntry gives it; entry 29 is built the same way.
            arr[14] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75);
            arr[15] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75);
            ColorTransform[] cts;
            cts = new ColorTransform[]{new ColorTransform(ColorTransformType.LuminanceModulation, 0.25),
                    new ColorTransform(ColorTransformType.LuminanceOffset, 0.75),
                    new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)};
            ((SolidColorBrush)entry._spPr._lineProperties.Brush).color.Transforms = cts;
            arr[16] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525);
            arr[17] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525);
            arr[18] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            // Same 9-point size as other text entries, plus a kerning value of 1200.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            arr[19] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._modifier = StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride;
            // Both slots hold the same object reference, so any later change to one also shows
            // through the other.
            arr[20] = arr[21] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050, LineCap.Flat, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[22] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The color argument is null because the line brush is replaced right after with a
            // fixed RGB color instead of a theme slot.
            ApplyLineProperties(ref entry._spPr, null, 0.35, 0.65, null, 9525, LineCap.Flat, null,
                null, LineJoin.Round);
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
            arr[23] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            // The only 18-point, bold, all-caps text entry. Its spacing comes from the shared
            // DEFAULT_GAP_WIDTH constant.
            entry._defRPr = new TextFormat(true) {
                FontSize = 18, Bold = true, Spacing = DEFAULT_GAP_WIDTH, Capitalization = TextCaps.All
            };
            arr[24] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Differs from entries 7 and 9 by the narrower 19050 width, no join given, and a
            // round-dash pattern.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null,
                null, DashStyle.RoundDash);
            arr[25] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[26] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The 0.65/0.35 pair gives a stronger line than the 0.25/0.75 and 0.15/0.85 pairs used
            // by other borders, over a Light1 fill.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            arr[27] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            arr[28] = entry;
  }
  {
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            arr[29] = entry;
  }
            // The array is attached only after every slot is filled. Consumers find each entry by
            // its index, so reordering blocks changes which chart element gets which look.
            o.styleEntries = arr;
            return o;
        }
    }
}
