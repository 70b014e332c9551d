/*
 * Builds the chart style numbered 303 by filling a fixed table of 30 style entries, configuring
 * each slot in turn through one reused local. For each slot the code calls SetStyleEntry with a
 * font and text color, may then add line properties, a fill, a default run text format or body
 * properties to that entry, and stores it at its index. Line and fill colors come from scheme
 * theme colors: mostly Dark1 with a pair of transform values that always sum to 1 in this file,
 * plus Light1 and PhColor. The finished array and a circle default marker are attached to the new
 * ChartStyle, which is returned.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {

        /// <summary>
        /// Static factory that builds a fresh ChartStyle on every call; nothing is cached here, so
        /// each caller gets its own entries array and brush objects.
        /// </summary>
        private static ChartStyle CreateDefaultStyle49()
        {
            // The style is only partly set up until styleEntries is assigned at the end, so it
            // should not be handed out before the return.
            var style = new ChartStyle(303);

            // The default marker is a circle of size 6, set directly through the layout's fields.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };

            // Exactly 30 slots, and every index from 0 to 29 is written below, with slots 5 and 6
            // holding the same object; storing a new slot past 29 without enlarging this throws
            // IndexOutOfRangeException.
            var entries = new StyleEntry[30];
            // The cast gives null a type so var can infer StyleEntry; passing the local by ref
            // lets SetStyleEntry assign the entry that the following lines edit, and because the
            // array stores references each slot relies on that entry not being the one stored in
            // the previous slot.
            var entry = (StyleEntry)null;

            // Slot 0 text is Dark1 with the 0.65/0.35 transforms and font None; its run format
            // adds bold to 9 pt and kerning 1200.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };

            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 1 line: Dark1 at 0.15/0.85, width 9525, flat cap, single style, center
            // alignment, round join, with null for every remaining option.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Unlike slot 0, this run format also sets explicit values: no caps, 0 spacing, no
            // height normalization and a 0.0 baseline.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0.0
            };

            entries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is set after ApplyLineProperties, which takes _spPr by ref and so may
            // replace the object; a fill written before that call could be lost.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only color arguments are given here; width, cap, style, alignment and join are all
            // null, unlike the other Dark1 lines in the table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            // Slot 4 builds its body properties by hand instead of through
            // CreateTextBodyProperties, as slots 19 and 24 do: no rotation, horizontal wrapped
            // text, clipped overflow in both directions and a centered anchor.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The insets are symmetric: 3.84 on the left and right and 1.92 on the top and bottom,
            // so each side inset is twice each top or bottom inset.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 and 6 keep Dark1 text, but their fill reference gets CreateStyleColor(-1)
            // and their shape gets a solid PhColor fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // No ApplyLineProperties call comes first on this path, so the shape properties object
            // is created explicitly before its fill is written.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // The chained assignment stores one object in both slots, so any later change to slot
            // 5's entry also shows in slot 6.
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 7, 8, 9 and 25 point the line reference at CreateStyleColor(-1) and draw in
            // PhColor with null transform values, differing mainly in width: 22225, 15875, 9525
            // and 19050.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 sets both the line and fill references, giving it a PhColor outline and a
            // Light1 solid fill; its cap is null, while slots 7, 9 and 25 pass LineCap.Round.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            // Slot 10 repeats slot 1's text color and line but uses an 8 pt run format, the only 8
            // pt entry in the table.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 8.0,
                Kerning = 1200
            };

            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 11 fills with Dark1 at 0.75/0.25, a different pair from the 0.5/0.5 of its
            // outline.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            // Pattern fill using Light1 and Dark1 at 0.15/0.85 as its two colors; slots 20 and 29
            // build the same brush with separate new calls, so the three slots share no brush
            // object.
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 16 uses the 0.05/0.95 pair, which appears nowhere else in the table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12, 17, 18 and 23 get identical line settings, each built by its own call.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            // The shared helper supplies body properties here and for slot 24, instead of the
            // hand-set values used by slot 4.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[20] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            // Slot 24 is the only entry using the Major font; its text is Dark1 at 0.5/0.5, bold
            // 16 pt, with the same explicit caps, spacing, normalization and baseline values as
            // slot 1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0.0
            };

            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 also passes null for the join, unlike slots 7 to 9, which pass
            // LineJoin.Round.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // As in slot 2, the Light1 fill goes on after the line call; here the outline uses the
            // 0.5/0.5 pair instead of 0.15/0.85.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };

            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[29] = entry;
            // The array is attached only after all 30 slots are written, so the returned style is
            // complete.
            style.styleEntries = entries;
            return style;
        }
    }
}
