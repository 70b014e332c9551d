/*
 * Builds one predefined chart style, numbered 347, as a static factory inside the partial
 * ChartStyle class. It sets a default circle marker, fills a table of 30 style entries, attaches
 * that table to the new style and returns it. Every entry is made the same way: SetStyleEntry is
 * called on one reused local, ApplyLineProperties and direct field writes then adjust its shape,
 * text and body settings, and the local is stored in the next array slot. Entries differ only in
 * colors, transform values, line settings and text formats, and two pairs of slots share one
 * object.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using ShapesLineStyle=GrapeCity.Drawing.LineStyle;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart style.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and keeps no state between calls: each call allocates a new ChartStyle
        /// and a new 30-slot array.
        /// </summary>
        private static ChartStyle BuildDefaultStyle11()
        {
            // The style is created with the number 347, the same number as in the file name.
            ChartStyle chartStyle = new ChartStyle(347);
            // Markers default to a circle of size 6. This is separate from the 30 entries and is
            // not touched again below.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Exactly 30 slots, and every index from 0 to 29 is assigned below, two pairs of them
            // through chained assignments, so the finished table has no gaps.
            StyleEntry[] entries = new StyleEntry[30];
            // One local is reused for all entries. It starts null, so the first SetStyleEntry call
            // must leave it pointing at an object, because the statement after that call writes
            // its _defRPr field.
            StyleEntry entry = null;

            // Text color is Text1 passed through the transform values 0.65 and 0.35. In every
            // CreateThemeColorWithTransforms and ApplyLineProperties call in this method, the two
            // transform values given add up to 1 (0.65+0.35, 0.15+0.85, 0.75+0.25, 0.05+0.95,
            // 0.25+0.75).
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // Written after SetStyleEntry because entry is passed by ref and may be replaced by
            // that call; a field set before it could land on an object that is never stored. This
            // size 9, kerning 1200 text format recurs in most text entries below.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[0] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // Adds an outline: Text1 with transforms 0.15/0.85, width 12700, round cap and join,
            // single centered line. _spPr goes by ref so the helper can create or replace it. The
            // width is 12700 here and in slot 22, against 9525 in most other outlined entries.
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(12700.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[1] = entry;
            // Unlike its neighbours, this entry combines AllowNoFillOverride and
            // AllowNoLineOverride as flags and uses plain Text2 text with no transforms.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            // The fill is written after ApplyLineProperties, relying on _spPr existing by then.
            // Background1 gives this entry a solid fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[2] = entry;
            // Same as slot 0 except that the transform pair is 0.75/0.25 instead of 0.65/0.35.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[3] = entry;
            // Uses Dark1 rather than Text1 for both the text and the outline. The line gets only
            // color transforms, with no width, cap or join.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // A new TextBodyProperties replaces any body settings SetStyleEntry may have left, so
            // only the values assigned below apply. This is the only entry in the method that sets
            // _bodyPr.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets, 3.84, are twice the top and bottom ones, 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = new bool?(true);
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 to 9 pass 0, 3, 3 to SetStyleEntry instead of 0, 0, 0, and then override
            // style reference colors.
            ChartStyle.SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Only the fill reference color is replaced with CreateStyleColor(-1). Slots 7 and 9
            // replace the line reference color instead, slot 8 replaces both, and slot 25 replaces
            // the line one again.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment puts the same object in slots 5 and 6, so a later change made
            // through either slot shows through the other.
            entries[5] = (entries[6] = entry);
            ChartStyle.SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // PhColor line with no transforms, width 34925 (the widest in the method), flat cap
            // and round join. Line style and alignment are passed as null.
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(34925.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[7] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Differs from slot 9 only in passing no cap and in also overriding the fill reference
            // color.
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[8] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[9] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            // Brush.Empty as the fill, in contrast to the solid fills set in slots 2, 4, 11 and
            // 27.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[10] = entry;
            // Dark1 text without transforms, a Text1 outline at 0.65/0.35 and width 9525 with no
            // cap or join settings, and a solid Dark1 fill with the same 0.65/0.35 transforms.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null));
            entries[11] = entry;
            // Slots 12, 13, 15 to 18 and 23 follow one pattern: Text1 text and a round-capped,
            // single, centered 9525 outline in Text1. Only the transform pair differs: 0.35/0.65
            // here, 0.65/0.35 in 13, 0.15/0.85 in 15, 0.05/0.95 in 16, 0.75/0.25 in 17, and
            // 0.35/0.65 again in 18 and 23.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[12] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[13] = entry;
            // Slots 14, 20, 21 and 29 are plain entries with Light1 text and nothing else set
            // after SetStyleEntry.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            entries[14] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[15] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[16] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.75), new double?(0.25), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[17] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[18] = entry;
            // Slots 19, 26 and 28 repeat slot 0 exactly: Text1 at 0.65/0.35 with the size 9 text
            // format and no outline or fill.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[19] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Slots 20 and 21 hold one shared object, as slots 5 and 6 do.
            entries[20] = (entries[21] = entry);
            // Identical in its settings to slot 1, including the 12700 outline width.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(12700.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[22] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Round), new ShapesLineStyle?(ShapesLineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entries[23] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // The only text format in the method that departs from the size 9 one: size 16, bold,
            // kerning 1200, with Spacing set explicitly to 0.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200,
                Spacing = 0
            };
            entries[24] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Light1 text with the line reference color overridden, as in slots 7 to 9.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // PhColor line at width 19050 with a flat cap. Unlike slots 7 to 9, no join is given.
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050.0), new LineCap?(LineCap.Flat), null, null, null, null, null, null, null, null);
            entries[25] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[26] = entry;
            // Like slot 11 except that the outline transforms are 0.15/0.85 and the solid fill is
            // plain Light1.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[28] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            entries[29] = entry;
            // The array is attached only after every slot is filled. The style is then returned
            // with no further checks.
            chartStyle.styleEntries = entries;
            
            return chartStyle;
        }
    }
}
