/*
 * Builds the default style set used for charts: a ChartStyle constructed with 240, a circular
 * default marker, and a 30-slot table of style entries. Each slot is filled the same way:
 * SetStyleEntry writes a base setup into the shared local `entry`, then later steps adjust it, and
 * the result is stored at its index. Those steps can set line properties, a fill, default text run
 * formatting, text body layout, or a whole replacement shape-property object. Every later step
 * acts on whatever `entry` refers to after the most recent SetStyleEntry call, so each must run
 * after that call and before the store into `styles`.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call creates a new ChartStyle, a new array and new TextFormat and brush objects, so
        /// the instance it returns shares none of those with earlier results. The table is attached
        /// only at the end, so no partly filled array is ever visible on `t`.
        /// </summary>
        private static ChartStyle CreateDefaults()
        {
            var t = new ChartStyle(240);
            // Every entry below uses this one marker: a circle of size 5.
            t.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 5
            };
            // The length is fixed at 30, and each index from 0 through 29 is assigned exactly once
            // below. Slots 5/6 and 20/21 are filled by chained assignments, so any consumer can
            // index the whole range without finding a null.
            var styles = new StyleEntry[30];
            // `entry` starts as null and is passed by ref to every SetStyleEntry call, which is
            // why it must be a variable rather than a new expression.
            StyleEntry entry = null;
            // Used only for entry 4, to turn its four text insets from EMUs into the pixel units
            // stored on TextBodyProperties.
            var c = UnitConverter.DefaultInternal;
            // The second and third numbers passed to CreateThemeColorWithTransforms sum to 1.0 in
            // every call in this method (0.65/0.35, 0.75/0.25). Most entries repeat the pattern
            // seen here: minor theme font, a Text1-based text color and no modifier flags.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // The text format is assigned after SetStyleEntry so the base setup cannot replace it.
            // Entries with text use size 9 or 10, except entry 24.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0,
                Kerning = 1200
            };
            styles[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // ApplyLineProperties writes into `entry._spPr` through a ref. The two numbers after
            // the color also sum to 1.0 in each call that sets them. The long trailing run of
            // nulls leaves those options unset.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[1] = entry;
            // Entries 2, 20 and 21 are the only ones built with AllowNoFillOverride and
            // AllowNoLineOverride. All other calls pass StyleEntryModifier.None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is assigned directly on `_spPr` after the line settings. Entries 2, 4, 11
            // and 27 get a solid theme fill in this way, and entry 10 gets Brush.Empty instead.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0,
                Kerning = 1200
            };
            styles[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Unlike the Text1 line entries, this call sets only the color and its two numbers.
            // Width, cap, style, alignment and join stay null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Entry 4 is the only entry with text body properties. A new object is created rather
            // than changing one that might be shared, and each property is then set one by one.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Left and right insets (36576 EMU) are twice the top and bottom insets (18288 EMU).
            // Each value goes through EmusToPixelsFP, so the pixel result depends on the converter
            // taken from UnitConverter.DefaultInternal.
            entry._bodyPr.InsetLeft = c.EmusToPixelsFP((long)36576);
            entry._bodyPr.InsetTop = c.EmusToPixelsFP((long)18288);
            entry._bodyPr.InsetRight = c.EmusToPixelsFP((long)36576);
            entry._bodyPr.InsetBottom = c.EmusToPixelsFP((long)18288);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            styles[4] = entry;
            // Entries 5 through 8 are the only ones whose SetStyleEntry call passes 1 as the
            // second number instead of 0.
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // The color of the fill reference is replaced after SetStyleEntry with
            // CreateStyleColor(-1). Entries 7, 9 and 25 do the same to the line reference, and
            // entry 8 to both.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 hold one and the same object, since StyleEntry is a reference type (it
            // is initialised to null). A later change made through one slot is therefore seen
            // through the other, and the same holds for slots 20 and 21.
            styles[6] = styles[5] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The line entries built with PhColor (7, 8, 9, 25) pass null for both numbers after
            // the color. Entries 7 and 25 pass 19050 where the Text1 entries pass 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styles[7] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styles[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styles[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Brush.Empty is assigned after ApplyLineProperties, so entry 10 ends with line
            // settings and an empty brush as its fill.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            styles[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Here `_spPr` is replaced outright rather than adjusted, so no line or fill values
            // are carried over. Entry 29 is built the same way.
            entry._spPr = CreateNoFillShapeProperties();
            styles[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 take the base setup with no further adjustment, and both point to
            // the same object.
            styles[21] = styles[20] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Entry 24 is the only text format with size 14. It is also the only one that sets
            // Bold, Spacing and Baseline explicitly (false, 0, 0.0) rather than leaving them
            // unset.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 14.0,
                Bold = false,
                Kerning = 1200,
                Spacing = 0,
                Baseline = 0.0
            };
            styles[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // This is the only entry with a dash style (RoundDot). Its join argument is null,
            // while entries 7 and 9 set LineJoin.Round.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, new DashStyle?(DashStyle.RoundDot), null, null, null, null);
            styles[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styles[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._spPr = CreateNoFillShapeProperties();
            styles[29] = entry;
            // The array is attached only after every slot is set, so `styleEntries` never holds a
            // partly filled table.
            t.styleEntries = styles;
            return t;
        }
    }
}
