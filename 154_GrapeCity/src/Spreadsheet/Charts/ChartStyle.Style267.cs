/*
 * Builds one predefined chart style, number 267, as a table of thirty StyleEntry objects plus a
 * default circle marker of size 6. Each slot follows the same pattern. SetStyleEntry sets up the
 * shared local styleEntry with a Major or Minor theme font and a text color. Later steps may then
 * overwrite its text format, its line and fill, or its text body settings, and the reference is
 * then stored at a fixed array index. Colors come from theme colors, used plain or passed through
 * CreateThemeColorWithTransforms, and line settings go through ApplyLineProperties. The finished
 * array is attached to the style only at the end.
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
        /// Returns a new ChartStyle on every call, and nothing in this method caches it, so a
        /// caller that needs one shared instance must keep the result itself.
        /// </summary>
        private static ChartStyle CreateDefaultStyles17()
        {
            // The value 267 given to the constructor is the only thing here that identifies this
            // style; none of the entries below depend on it.
            ChartStyle chartStyle = new ChartStyle(267);
            // The default marker is set before any entry and is independent of them.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Slots are filled by explicit index, and every index from 0 to 29 is assigned below,
            // so none stays null. Moving a block changes nothing unless its array index changes
            // too.
            StyleEntry[] array = new StyleEntry[30];
            // StyleEntry is a reference type, since it starts as null. This one local is reused
            // for every slot and passed by ref, so SetStyleEntry can replace the entry that the
            // following lines modify.
            StyleEntry styleEntry = null;
            // Slot 0 uses the Major font with Dark1 text transformed by 0.65 and 0.35. Every
            // transform pair in this method sums to one: 0.65+0.35, 0.15+0.85, 0.75+0.25, 0.5+0.5,
            // 0.05+0.95, 0.1+0.9, 0.6+0.4 and 0.25+0.75.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // The text format is assigned after SetStyleEntry, so it lands on whatever entry that
            // call left in styleEntry. Slot 0 is the only 9-point entry marked bold.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            array[0] = styleEntry;
            // Slot 1 repeats slot 0's font and color, but its text is not bold. It adds explicit
            // caps, spacing, height normalization and baseline values, the same extras slot 24
            // uses apart from caps.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0.0
            };
            array[1] = styleEntry;
            // Slot 2 has plain Dark1 text in the Minor font, plus a line and a pattern fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // The line uses Dark1 with pair 0.15/0.85, width 9525, a flat cap, single style,
            // centered pen and round join. Slots 10 and 15 pass exactly the same arguments.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            // The pattern brush takes a Dark1 color with pair 0.1/0.9, then plain Light1.
            // ApplyLineProperties works on _spPr by ref, so this fill is set on the properties
            // that call leaves in place.
            styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.1), new double?(0.9), null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[2] = styleEntry;
            // Slot 3 differs from slot 0 only in its transform pair, 0.75/0.25, and in not being
            // bold.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[3] = styleEntry;
            // Slot 4 is the most fully specified entry, with text, a line, a solid fill and an
            // explicit text body.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // This line call gives only a color, the pair 0.25/0.75 and a width. Cap, style,
            // alignment and join are passed as null, unlike slot 2.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            // The fill uses Light1 with a single transform value, 0.75, in the fourth argument
            // rather than a pair. Slot 19 uses 0.5 in the same position.
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, new double?(0.75), null, null, null));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // The text body is built field by field here, while slots 19 and 24 use
            // CreateTextBodyProperties instead. It clips overflow both ways, wraps text, has no
            // rotation and is anchored at the vertical center.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The left and right insets, 3.84, are twice the top and bottom insets, 1.92.
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = new bool?(true);
            array[4] = styleEntry;
            // Slots 5 and 6 match except for line width: 19050 here and 50800 in slot 6. For
            // comparison, 19050 is twice 9525, and 50800 is about 5.33 times 9525.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // The fill reference color comes from CreateStyleColor(-1). The same call sets
            // reference colors on slot 6's fill, the lines of slots 7, 9 and 25, and both the line
            // and fill of slot 8.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, new double?(19050.0), null, null, null, null, null, null, null, null, null);
            // This is a two-stop gradient on PhColor. The stop at position 100000 uses the 0.6/0.4
            // transformed color and the stop at 0 uses the plain color, stored in that order, with
            // angle 90 and Scaled false.
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.6), new double?(0.4), null, null, null, null), 100000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
            gradientBrush.Angle = 90.0;
            gradientBrush.Scaled = false;
            styleEntry._spPr._fill = gradientBrush;
            array[5] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, new double?(50800.0), null, null, null, null, null, null, null, null, null);
            // A new brush is built instead of reusing slot 5's, so the two entries never share one
            // GradientBrush object and editing one fill leaves the other unchanged.
            gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.6), new double?(0.4), null, null, null, null), 100000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
            gradientBrush.Angle = 90.0;
            gradientBrush.Scaled = false;
            styleEntry._spPr._fill = gradientBrush;
            array[6] = styleEntry;
            // Slots 7 and 9 both use a PhColor line with round cap and round join, differing only
            // in width: 22225 here against 9525.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(22225.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[7] = styleEntry;
            // Slot 8 is the only entry that sets both the line and fill reference colors. Its
            // PhColor line has width 15875 and a round join, and its fill is plain Light1.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(15875.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[8] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[9] = styleEntry;
            // Slot 10 reuses slot 2's line settings with Major-font transformed text at 8 points,
            // the smallest size in the table, and has no fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 8.0,
                Kerning = 1200
            };
            array[10] = styleEntry;
            // Slots 11 to 18, except 14, use the Minor font with Dark1 text and differ only in the
            // Dark1 pair on the line. Slots 11 and 13 use 0.5/0.5, slots 12, 17 and 18 use
            // 0.35/0.65, slot 15 uses 0.15/0.85 and slot 16 uses 0.05/0.95. Only slot 11 adds a
            // solid fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.5), new double?(0.5), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null));
            array[11] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[12] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.5), new double?(0.5), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[13] = styleEntry;
            // Slot 14 keeps only what SetStyleEntry gives it, with no line, fill, text format or
            // body settings added. Slots 20, 21 and 29 are built the same way.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            array[14] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[15] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.05), new double?(0.95), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[16] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[17] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[18] = styleEntry;
            // Slot 19 gets a fresh ShapeProperties(false) instead of a call to
            // ApplyLineProperties, so no line settings are applied here. Only a Light1 fill with
            // transform 0.5 is added.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._spPr = new ShapeProperties(false);
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, new double?(0.5), null, null, null));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // The text body comes from the shared helper, as it does for slot 24.
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            array[19] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // One object is stored in both slots 20 and 21, so any later change made through
            // either slot shows in both.
            array[20] = (array[21] = styleEntry);
            // Slots 22, 26 and 28 are configured identically: Major font, Dark1 text with pair
            // 0.65/0.35, 9 points with kerning, and nothing more.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = styleEntry;
            // Slot 23 repeats the line settings of slots 12, 17 and 18.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[23] = styleEntry;
            // Slot 24 is the only entry whose text color is Text1 with a transform pair. It also
            // has the largest text in the table, 16 points and bold.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0.0
            };
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            array[24] = styleEntry;
            // Slot 25 has a PhColor line of width 19050 with a round cap but no join, unlike slots
            // 7 and 9.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050.0), new LineCap?(LineCap.Round), null, null, null, null, null, null, null, null);
            array[25] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = styleEntry;
            // Slot 27 is the only entry whose line is drawn from Text1, using pair 0.5/0.5, and it
            // carries a plain Light1 solid fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = styleEntry;
            // Slot 29 ends the table with a bare Minor-font entry in plain Dark1.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            array[29] = styleEntry;
            // The array is attached only after all thirty slots are set, so the returned style
            // never holds a partly filled table.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
