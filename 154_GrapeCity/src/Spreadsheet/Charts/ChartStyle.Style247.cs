/*
 * Builds one fixed chart style, with id 247, entirely from constants: a default circle marker of
 * size 6 and a table of 30 style entries. Each slot is filled by resetting `entry` through
 * `SetStyleEntry`, then adjusting its color references, its shape properties through
 * `ApplyLineProperties` and direct fill or effect assignments, and its default text format, before
 * storing it in the array. `entry` is a reference, so slots 5 and 6, and slots 20 and 21, hold one
 * shared object each. The array is attached to the style only after all 30 slots are set, and then
 * the style is returned.
 */
using SchemeColor = GrapeCity.Core.SchemeColor;
using SchemeThemeColors = GrapeCity.Core.SchemeThemeColors;
using System;
using System.Linq;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and reads no outside state, so every call builds its style from the same
        /// literals. The 36 in the name and the 247 passed to the constructor are separate numbers,
        /// and only 247 reaches the new style.
        /// </summary>
        static ChartStyle CreateDefaultStyles36()
        {
            var chartStyle = new ChartStyle(247);
            // The marker is set directly through its fields rather than through a style entry, so
            // it applies to the style as a whole.
            chartStyle.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // The length of 30 is fixed. Every index from 0 to 29 is assigned below, so no slot is
            // left null when the array is attached.
            var entries = new StyleEntry[30];
            // Starts null and is passed by `ref` to `SetStyleEntry` at the top of each block, so
            // that call can put a new value here. The lines after it in a block change whatever it
            // left before that value is stored.
            StyleEntry entry = null;

            // Slot 0 sets the font reference color to theme Light1, with bold 9-point text and no
            // line or fill changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Bold = true,
                Kerning = 1200
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slot 1 gives its shape a Light1 line with a 0.25 value and width 12700. The `null`
            // arguments leave the remaining line options to `ApplyLineProperties`.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.25, 12700, GrapeCity.Drawing.LineCap.Square, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Bold = false,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0
            };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            // The line color is the `PhColor` placeholder rather than a fixed theme color, and the
            // solid fill on the next line uses the same placeholder. This slot also has the only
            // 10-point text in the table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, GrapeCity.Drawing.LineCap.Square, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 10d,
                Kerning = 1200
            };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Bold = true,
                Kerning = 1200
            };
            entries[3] = entry;

            // Passing `null` as the font reference color makes slot 4 the only slot whose font
            // color is not set to Light1 or Dark1 here. Its line and font references take style
            // color -1 instead.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, null, StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
            // Only the color is given. Every other line option is `null`, so width, cap and join
            // stay as `ApplyLineProperties` leaves them.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // Slot 4 is the only slot with body properties. Its text is unrotated, wraps, and is
            // clipped on both axes. It is anchored and centered vertically, with left and right
            // insets of 3.84, which is twice the top and bottom inset of 1.92.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // `CreateSpPr` supplies fresh shape properties here, because this slot has no line to
            // apply. The pattern fill is then set on that object.
            entry._spPr = CreateSpPr();
            // The diagonal pattern uses Light1 as its first color and `PhColor` as its second.
            entry._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Both slots receive the same object. A later change made through `entries[5]` would
            // also show through `entries[6]`.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 has the thickest line in the table, 28575, which is three times the common
            // 9525. It has round caps and joins, and the effect reference color is also
            // overridden.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            // A new list is built for this slot only and receives a single outer shadow. No other
            // slot can alter it through a shared list.
            var effects1 = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GrapeCity.Drawing.Effects.OuterShadowEffect OuterShadowEffect1 = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            // The distance 2.6666666666666665 is the nearest double to 8/3, the same value used
            // for the glow radius in slot 13. The direction is 45 and the shadow color is the
            // `PhColor` placeholder.
            OuterShadowEffect1.Distance = 2.6666666666666665;
            OuterShadowEffect1.Direction = 45;
            OuterShadowEffect1.Alignment = GrapeCity.Drawing.RectAlignment.TopLeft;
            OuterShadowEffect1.RotateWithShape = false;
            OuterShadowEffect1.Color = GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor);
            effects1.Add(OuterShadowEffect1);
            entry._spPr._effects = effects1;
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 draws a Light1 line of width 22225 with round joins, and fills with
            // `PhColor`. Its fill reference, not its line reference, takes style color -1.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225, null, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 is a thin `PhColor` line with round caps and joins, and no fill or text
            // changes.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // The 0.6 and 0.4 pair on a `PhColor` line at width 9525 recurs in slots 11, 13, 17,
            // 18, 22, 23 and 27, so changing it here changes only slot 10.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
            // The fill is Dark1 changed by the 0.35 and 0.65 arguments of
            // `CreateThemeColorWithTransforms`. The line keeps the common `PhColor` settings.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.35, 0.65, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // No line color is passed, because the brush is replaced by a gradient right after
            // this call.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, GrapeCity.Drawing.LineCap.Square, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            var gradBrush1 = new GrapeCity.Drawing.GradientBrush();
            // Exactly two stops. Stop 0, the `PhColor` placeholder, sits at position 79000, and
            // stop 1, a Dark2 color changed by the 0.6 argument, sits at position 0, so the stops
            // are listed from the higher position to the lower.
            gradBrush1.GradientStops = new GrapeCity.Drawing.SchemeGradientStop[2];
            gradBrush1.GradientStops[0] = new GrapeCity.Drawing.SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 79000);
            gradBrush1.GradientStops[1] = new GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, null, null, 0.6, null, null, null), 0);
            gradBrush1.Angle = 90;
            gradBrush1.Scaled = false;
            // Assigned after `ApplyLineProperties`, so this gradient is the brush the line finally
            // uses, whatever that call put there. It also relies on that call having created
            // `_lineProperties`.
            entry._spPr._lineProperties.Brush = gradBrush1;
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            // Slot 13 pairs the common `PhColor` line with a Light1 glow in its own new effect
            // list.
            var effects2 = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GrapeCity.Drawing.Effects.GlowEffect GlowEffect2 = new GrapeCity.Drawing.Effects.GlowEffect();
            GlowEffect2.Radius = 2.6666666666666665;
            GlowEffect2.Color = GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1);
            effects2.Add(GlowEffect2);
            entry._spPr._effects = effects2;
            entries[13] = entry;

            // Slot 14 stores only what `SetStyleEntry` produces, with a Dark1 font reference
            // color.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Matches slot 1's line settings except for the width, 9525 instead of 12700, and it
            // has no text format.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.25, 9525, GrapeCity.Drawing.LineCap.Square, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Only the color and the 0.1 value are given. Width and every other option are left
            // `null`.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.1, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slot 17 differs from slot 18 only by the dotted dash style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dot, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // As with slots 5 and 6, one object fills both slots.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // 3175 is the thinnest width in the table, one third of 9525. The square cap, single
            // style, centered alignment and round join match slot 1.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175, GrapeCity.Drawing.LineCap.Square, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Like slot 17 with a dotted dash, plus an extra 0.5 argument in the next position.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dot, 0.5, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 24 has the largest text in the table: 15-point, bold, all capitals, with height
            // normalization turned off.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 15d,
                Bold = true,
                Capitalization = GrapeCity.Drawing.TextCaps.All,
                Kerning = 1200,
                Spacing = 100,
                NormalizeHeight = false,
                Baseline = 0
            };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 uses the same line settings as slot 7, but with no line or effect reference
            // override and no shadow.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
            // The Dark2 fill, changed by the single 0.95 argument, is the only change beyond the
            // common `PhColor` line settings.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.95, null, null, null, null, null));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // Slots 19, 26 and 28 hold the same settings: a Light1 font reference with 9-point
            // text and kerning of 1200. Each is still built as its own object.
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The last slot, like slot 14, keeps only the `SetStyleEntry` settings with a Dark1
            // font reference color.
            entries[29] = entry;

            // Attached only after every slot is filled, so the style never holds a partly built
            // table.
            chartStyle.styleEntries = entries;

            return chartStyle;
        }
    }
}
