/*
 * Builds the chart style constructed with 342. It sets a default circle marker of size 6 and fills
 * a table of thirty StyleEntry objects in index order. Each entry starts with SetStyleEntry, which
 * gets the Minor theme font, a theme color and a modifier. It may then get line settings from
 * ApplyLineProperties, a solid or empty fill, default run text formatting or text body properties
 * before it is stored at its index. One styleEntry variable is reused throughout, and the finished
 * array is attached to the style only at the end.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Every index from 0 through 29 is written exactly once. Slots 5 and 6 are written in one
        /// statement, and so are 20 and 21. Any new entry therefore needs a free index below the
        /// array length. Changing an index moves that setting to a different slot of the table.
        /// </summary>
        private static ChartStyle BuildDefaultStyles7()
        {
            ChartStyle chartStyle = new ChartStyle(342);
            // The marker is set on the new instance before any entries are built. It does not
            // depend on the entry table, so its position in the method has no effect on the
            // entries.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // The length 30 must stay one more than the highest index written (29). Writing
            // array[30] would throw an IndexOutOfRangeException.
            StyleEntry[] array = new StyleEntry[30];
            // Starts as null and is passed by ref to every SetStyleEntry call. Each slot keeps
            // whatever reference the variable holds at the moment it is stored. The slots are
            // separate objects only if SetStyleEntry supplies a fresh entry on each call.
            StyleEntry styleEntry = null;
            // Entry 0 is text only: no line or fill calls follow, just a transformed Text1 color.
            // The two transform values 0.65 and 0.35 add up to 1.0. Every pair passed to
            // CreateThemeColorWithTransforms and ApplyLineProperties in this method sums to 1.0
            // the same way.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // The text format is assigned after SetStyleEntry, because that call takes the entry
            // by ref and could replace it. Setting _defRPr earlier could then be lost. FontSize
            // 9.0 with Kerning 1200 recurs in most text-bearing entries.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[0] = styleEntry;
            // Entry 1 has the same text color as entry 0. It adds a Text1 line with the 0.15/0.85
            // pair, width 12700.0 and the full cap, style, alignment and join set.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // The width 12700.0 here and in entry 22 is wider than the 9525.0 used by the other
            // fully specified lines.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(12700.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[1] = styleEntry;
            // Entry 2 is the only entry whose modifier is not None. It combines
            // AllowNoFillOverride and AllowNoLineOverride with a bitwise OR, so both flags travel
            // in one value.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text2)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            // The fill is written after ApplyLineProperties. That call receives _spPr by ref and
            // may replace the object, which would discard a fill set beforehand.
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[2] = styleEntry;
            // Entry 3 uses the 0.75/0.25 pair for its text color and sets no line or fill. It only
            // adds text formatting and a body whose anchor is centered vertically.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // A new TextBodyProperties is created here, not CreateTextBodyProperties, so only
            // AnchorAlignment differs from that type's own defaults.
            styleEntry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            array[3] = styleEntry;
            // Entry 4 takes both its text color and its line from Dark1. The line gets only the
            // 0.25/0.75 pair, with every other line argument left null. The fill is a solid
            // Light1.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // The body for entry 4 is fully specified: no rotation, clipped overflow both ways,
            // horizontal text with wrapping, and centered anchoring.
            styleEntry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The insets are symmetric: left equals right (3.84) and top equals bottom (1.92). The
            // vertical inset is exactly half the horizontal one.
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            array[4] = styleEntry;
            // Entries 5 through 9 are the only ones built with the arguments 0, 3, 3 instead of 0,
            // 0, 0. Each follows the call by overriding reference colors with
            // CreateStyleColor(-1).
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entries 5 and 6 override only the fill reference color and get no line properties.
            styleEntry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one reference in both slots, so slots 5 and 6 are the
            // same object. A change made through either slot shows in the other.
            array[5] = (array[6] = styleEntry);
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entry 7 overrides only the line reference color. It takes its line from PhColor with
            // no color transforms.
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // The width 34925.0 is the largest in the method, and entry 7 pairs it with round caps
            // and joins. Only color, width, cap and join are given; every other argument is null.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, 34925.0, new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Round), null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[7] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entry 8 overrides both the line and the fill reference colors, unlike entries 5 to 7
            // and 9, which override only one.
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 8 passes no cap, only width 9525.0 and a round join. Entry 9 below repeats
            // this line and adds LineCap.Round.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, 9525.0, null, null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[8] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, 9525.0, new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Round), null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[9] = styleEntry;
            // Entry 10 repeats entry 1's text color and line settings, but with width 9525.0
            // instead of 12700.0.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            // Brush.Empty makes entry 10 the only entry with an explicit empty fill, set after the
            // line call for the same reason as the other fills.
            styleEntry._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[10] = styleEntry;
            // Entry 11 has a plain Dark1 text color and a Text1 line with the 0.65/0.35 pair and
            // width 9525.0. Cap, style, alignment and join are left null.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            // The fill here uses the same Dark1 color with the 0.65/0.35 transform pair, rather
            // than the untransformed Light1 or Background1 used by the other solid fills.
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null));
            array[11] = styleEntry;
            // Entries 12, 13 and 15 through 18 differ only in their Text1 line pair: 0.35/0.65,
            // 0.65/0.35, 0.15/0.85, 0.05/0.95, 0.75/0.25 and 0.35/0.65. Each also has width 9525.0
            // and the full flat, single, center, round set.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[12] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[13] = styleEntry;
            // Entry 14 has only a plain Light1 text color and no other settings. Entries 29 and
            // the shared 20/21 are built the same way, though 29 gets its own separate call.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1)), StyleEntryModifier.None);
            array[14] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[15] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[16] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.75), new double?(0.25), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[17] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[18] = styleEntry;
            // Entry 19 has the common transformed text color and 9-size text. Its body comes from
            // CreateTextBodyProperties instead of a hand-set TextBodyProperties.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            array[19] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // As with 5 and 6, slots 20 and 21 hold one shared object. Editing either one edits
            // both.
            array[20] = (array[21] = styleEntry);
            // Entry 22 repeats entry 1 exactly: the same transformed color, the 0.15/0.85 line at
            // width 12700.0, and 9-size text.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(12700.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = styleEntry;
            // Entry 23 matches entry 12 and entry 18, with a plain Text1 color and the 0.35/0.65
            // line at width 9525.0. No text formatting follows.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round), null, null, null, null, null);
            array[23] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // Entry 24 is the only entry with FontSize 16.0 and Bold set, and the only one that
            // sets Baseline, to 0.0. Like entry 19, it takes its body from
            // CreateTextBodyProperties.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200,
                Baseline = 0.0
            };
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            array[24] = styleEntry;
            // Entry 25 has a plain Light1 text color and overrides its line reference color with
            // CreateStyleColor(-1). Its arguments are 0, 0, 0, unlike entries 5 to 9.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // The PhColor line has width 19050.0 with round caps. Unlike entry 7, no join is
            // given, so every argument after the cap is null.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, 19050.0, new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Round), null, null, null, null, null, null, null, null);
            array[25] = styleEntry;
            // Entry 26 carries only the common transformed text color and 9-size formatting, the
            // same as entries 0 and 28.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = styleEntry;
            // Entry 27 follows entry 11's pattern, with a Dark1 text color and a Text1 line that
            // has only a transform pair and width. Its pair is 0.15/0.85, and its fill is a solid
            // Light1 instead of a transformed Dark1.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            array[27] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = styleEntry;
            // The final entry, 29, receives only a Light1 text color. It is a separate call from
            // entry 14 even though the arguments are the same.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1)), StyleEntryModifier.None);
            array[29] = styleEntry;
            // The array is attached only after all thirty slots are set, so chartStyle never holds
            // a partly filled table while this method runs.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
