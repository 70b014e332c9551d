/*
 * Builds the chart style constructed with id 327: a circle marker of size 6 and a table of 30
 * style entries. Each entry is started by SetStyleEntry on the shared variable i, which it
 * receives by ref. Line settings, fills, text formats or text body properties are then layered
 * onto that entry, and it is stored in its slot. Every slot from 0 to 29 is assigned, and slots 5
 * and 6 hold the same object. The array is attached to the style only after the last slot is
 * filled.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the chart style.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle on each call, so callers never share the entries built here.
        /// </summary>
        private static ChartStyle CreateDefault6()
        {
            var s = new ChartStyle(327);
            // Sets the default marker: circles of size 6.
            s.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // Thirty slots are allocated, and the blocks below fill indexes 0 through 29 in order,
            // so none is left null.
            var styleEntries = new StyleEntry[30];
            // Reused by every block; SetStyleEntry takes it by ref, so each block must store i in
            // its slot before the next call may replace it.
            StyleEntry i = null;
            // Used only to turn the fixed inset values of entry 4 into floating-point pixels.
            UnitConverter uc = UnitConverter.DefaultInternal;

            // In every CreateThemeColorWithTransforms and ApplyLineProperties call that passes two
            // numeric values after the color, the pair sums to 1.0 (here 0.65 + 0.35).
            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 0 is the only 9-point entry with bold text; entry 24 is the other bold one.
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Bold = true, Kerning = 1200 };
            styleEntries[0] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // A Dark1 line with the 0.15/0.85 pair, width value 9525, flat cap, single style,
            // centered pen and round join; the same call recurs in entries 2, 10, 15 and 22.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Unlike entry 0, this text format sets capitalization, spacing, height normalization
            // and baseline to neutral values.
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, NormalizeHeight = false, Baseline = 0 };
            styleEntries[1] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is set on the _spPr that ApplyLineProperties returned through its ref
            // parameter, so this line must follow that call.
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };
            styleEntries[2] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };
            styleEntries[3] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only the color and its two values are given here; every line-shape option after them
            // is passed as null.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };
            // Entry 4 is the only entry that carries text body properties.
            i._bodyPr = new TextBodyProperties();
            i._bodyPr.Rotation = 0;
            // Together with the settings below, text is horizontal, wrapped and clipped on both
            // axes.
            i._bodyPr.SpaceFirstLastParagraph = true;
            i._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            i._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            i._bodyPr.VerticalText = TextOrientation.Horizontal;
            i._bodyPr.WrapText = true;
            // The left and right insets (36576) are twice the top and bottom insets (18288).
            i._bodyPr.InsetLeft = uc.EmusToPixelsFP(36576);
            i._bodyPr.InsetTop = uc.EmusToPixelsFP(18288);
            i._bodyPr.InsetRight = uc.EmusToPixelsFP(36576);
            i._bodyPr.InsetBottom = uc.EmusToPixelsFP(18288);

            // Text is anchored to the vertical center and centered within the anchor.
            i._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            i._bodyPr.AnchorCentered = true;
            i._bodyPr.AutoFit = ChartDefaults.Rect;
            styleEntries[4] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries whose shape properties use PhColor also give their fill or line reference
            // the style color -1; this pairing runs through entries 5 to 9 and 25.
            i._fillRef._color = SchemeColor.CreateStyleColor(-1);
            i._spPr = CreateSpPr();
            // Here the single transform value is in the third slot, unlike the two-value pairs
            // used elsewhere.
            i._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.5, null, null, null));
            // Slots 5 and 6 get the same reference, so any change made later to one of them also
            // shows in the other.
            styleEntries[5] = styleEntries[6] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width value 22225 is the widest line set in this style, with round cap and join.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[7] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 8 sets both the line and fill references to style color -1, then puts a solid
            // Light1 fill over a PhColor outline.
            i._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // No line cap is given here, unlike the neighboring PhColor entries 7 and 9.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.PhColor, null, null, null, 15875, null, null, null, LineJoin.Round, null, null, null, null, null);
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntries[8] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Same pattern as entry 7 with width value 9525 in place of 22225.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[9] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Entry 10 is the only 8-point text format; the rest are 9 points except entry 24.
            i._defRPr = new TextFormat(true) { FontSize = 8.0f, Kerning = 1200 };
            styleEntries[10] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line takes Text1 with the 0.65/0.35 pair, while the fill below uses Dark1 with
            // the same pair; only the width is set among the later line options.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            i._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));

            styleEntries[11] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The 0.35/0.65 line is repeated unchanged in entries 18 and 23.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[12] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 13 uses the even 0.5/0.5 pair with the same line options.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[13] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            i._spPr = CreateSpPr();
            // A light downward-diagonal pattern with a Light1 color and a Dark1 color under the
            // 0.15/0.85 pair; entries 20 and 29 build the same brush.
            i._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));

            styleEntries[14] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[15] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 16 has the lightest pair in the table, 0.05/0.95.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[16] = i;

            // Entry 17 takes Text1 as its text color and has the 12700 width value, the widest
            // outline among the Dark1 lines.
            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[17] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[18] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 19 only sets text; no shape properties are applied.
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };

            styleEntries[19] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // CreateSpPr replaces whatever _spPr SetStyleEntry produced, so only the pattern fill
            // below remains on this entry's shape.
            i._spPr = CreateSpPr();
            i._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            styleEntries[20] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 21 is a plain Light1 solid fill with no line settings.
            i._spPr = CreateSpPr();
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntries[21] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };

            styleEntries[22] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[23] = i;

            // Entry 24 is the only one using ThemeFont.Major, with Dark1 at the 0.5/0.5 pair.
            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // At 16 points and bold, this is the largest text format in the table.
            i._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, NormalizeHeight = false, Baseline = 0 };
            styleEntries[24] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The PhColor line here (width value 19050, round cap) sets no line join, unlike
            // entries 7, 8 and 9.
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
            styleEntries[25] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entries 26 and 28 repeat the text-only pattern of entry 19.
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };
            styleEntries[26] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 27 matches entry 11 except that its fill is plain Light1 instead of
            // transformed Dark1.
            ApplyLineProperties(ref i._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntries[27] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f, Kerning = 1200 };

            styleEntries[28] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            i._spPr = CreateSpPr();
            // The last slot repeats the pattern brush of entries 14 and 20.
            i._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));

            styleEntries[29] = i;

            // The array is attached only after all 30 slots are set, so the returned style never
            // exposes a partly filled table.
            s.styleEntries = styleEntries;
            return s;
        }
    }
}
