/*
 * Builds one fixed chart style, with a circle default marker of size 6 and a table of 30 style
 * entries, through the static factory CreateDefaultStyle46. Each slot is prepared by calling
 * SetStyleEntry on one shared local reference, then optionally adjusting its line through
 * ApplyLineProperties, its fill, its default text format and its text body, and is then stored in
 * the array. Two pairs of slots hold a single shared entry object each. The finished array is
 * attached to the style only after every slot has been set, and the style is then returned.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call builds a new ChartStyle and a new entry array, so a caller can change the
        /// returned style without affecting what a later call returns.
        /// </summary>
        private static ChartStyle CreateDefaultStyle46()
        {
            // The style object is created first so its marker can be set, while its entry table is
            // attached only at the very end.
            var style = new ChartStyle(298);
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // Exactly 30 slots, and every index from 0 to 29 is filled below, with slots 5/6 and
            // 20/21 set in pairs by chained assignment, so no slot is still null when the array is
            // attached.
            var entries = new StyleEntry[30];
            StyleEntry entry = null;
            // Slot 0 uses the major theme font with Text1 passed through the two transform values
            // and no modifier; it gets no line or fill, only the text format set next.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)),
                StyleEntryModifier.None);
            // Replaces whatever default text format the entry held with a new TextFormat on which
            // only the listed properties are set: 9 point, kerning 1200, all caps.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = GrapeCity.Drawing.TextCaps.All };
            entries[0] = entry;
            // Slot 1 starts like slot 0 but also gets a Text1 line of width 9525 with square cap,
            // single style, centred pen and round join, plus a smaller 8 point all-caps text with
            // spacing and baseline set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
               new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)),
               StyleEntryModifier.None);
            // ApplyLineProperties takes _spPr by ref and so may replace the shape properties
            // object; for that reason every block that also needs a fill assigns it after this
            // call, never before.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), null, new double?(9525),
                new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Square),
                new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 8, Kerning = 1200, Capitalization = GrapeCity.Drawing.TextCaps.All, Spacing = 120, NormalizeHeight = false, Baseline = 0 };
            entries[1] = entry;
            // Slot 2 and slots 20/21 are the only entries that pass AllowNoFillOverride together
            // with AllowNoLineOverride; every other slot passes None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), null, new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Square),
                new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            // Set after the line call for the reason given on slot 1, giving this entry a solid
            // Light1 fill on top of its Text1 line.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1)),
                StyleEntryModifier.None);
            // Slot 3 sets bold, italic, underline and strike off explicitly instead of leaving
            // them unset, and hands Light1 rather than Dark1 to SetStyleEntry.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Bold = false, Italic = false, Underline = GrapeCity.Drawing.TextUnderline.None, Strike = GrapeCity.Drawing.TextStrike.None, Kerning = 1200, Baseline = 0 };
            entries[3] = entry;
            // Slot 4 is the only entry whose text body is built by hand; slots 19 and 24 take
            // theirs from CreateTextBodyProperties instead.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35)),
                StyleEntryModifier.None);
            // Only the colour and the two transform values are given here, so width, cap, style,
            // alignment and join keep whatever defaults ApplyLineProperties supplies.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.25), new double?(0.75));
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // A new TextBodyProperties replaces any text body already on the entry, and each
            // property is then set one by one: no rotation, clipped overflow in both directions,
            // horizontal wrapped text and a centred anchor.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Left and right insets are 3.84 and top and bottom are 1.92, so the horizontal
            // padding is exactly twice the vertical.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 and 6 are built from this single entry.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Writes into the _fillRef that SetStyleEntry left on the entry, using the style
            // colour built from -1.
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Discards the shape properties SetStyleEntry set and starts from a new
            // ShapeProperties(false), so only the PhColor fill assigned next is added on top of
            // that object's own defaults.
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            // Both slots receive the same reference, so a later change made through entries[5]
            // would also show through entries[6].
            entries[5] = entries[6] = entry;
            // Slot 7 sets the line reference colour and a PhColor line of width 22225 with flat
            // cap and round join, leaving style and alignment null.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, new double?(22225), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat),
                null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entries[7] = entry;
            // Slot 8 sets both the line and fill reference colours, then a PhColor line of width
            // 9525 with round join and no cap, and a PhColor fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, new double?(9525), null,
                null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            entries[8] = entry;
            // Slot 9 matches slot 8's line width and join but adds a flat cap and sets neither a
            // fill nor the fill reference colour.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat),
               null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entries[9] = entry;
            // Slot 10 gives the major font a Text1 line with transforms 0.15 and 0.85 at width
            // 9525 and a 9 point text format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), null, new double?(9525));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), null, new double?(9525));
            // Unlike the plain theme colours used elsewhere for fills, this fill passes Dark1
            // through the transform values 0.75 and 0.25.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.75, 0.25));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 12 and 13 differ only in their transform pair, 0.35/0.65 against 0.65/0.35,
            // and in slot 13's round join.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.35), new double?(0.65), null, new double?(9525));
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, new double?(9525), null,
                null, null, new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // CreateNoFillShapeProperties replaces the shape properties left by SetStyleEntry, so
            // slot 14 carries no line settings of its own.
            entry._spPr = CreateNoFillShapeProperties();
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), null, new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Square),
                new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Only the two transform values 0.05 and 0.95 are given; width and every other line
            // argument are passed as null.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.05), new double?(0.95), null, null, null,
                null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 17 and 18 share width 9525 and pass an explicit null cap, differing only in
            // their transform pairs, 0.50/0.50 and 0.35/0.65.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.50), new double?(0.50), null, new double?(9525),
                null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.35), new double?(0.65), null, new double?(9525),
                null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 19 takes its text body from the shared helper instead of building it field by
            // field as slot 4 does.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 share one reference and keep exactly what SetStyleEntry set, with no
            // line, fill or text changes.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)), StyleEntryModifier.None);
            // ApplyLineProperties receives only _spPr, so setting _defRPr before the line call
            // here, unlike the other blocks, gives the same result.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), null, new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Square),
                new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.35), new double?(0.65), null, new double?(9525));
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)), StyleEntryModifier.None);
            // Slot 24 has the largest text of all entries: 16 point, bold, all caps, with spacing
            // 120 and baseline 0.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Capitalization = GrapeCity.Drawing.TextCaps.All, Spacing = 120, NormalizeHeight = false, Baseline = 0 };
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Slot 25 is the only entry that passes a dash style, RoundDashDotDot, with a PhColor
            // line of width 19050 and a flat cap.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, new double?(19050), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat),
                null, null, null,
                GrapeCity.Drawing.DashStyle.RoundDashDotDot);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)), StyleEntryModifier.None);
            // Slot 26 differs from slot 10 by having no line and an 8 point rather than 9 point
            // text format.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 8, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, new double?(9525),
                null);
            // Slot 27's Light1 fill comes after its Text1 line for the reason given on slot 1.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35)), StyleEntryModifier.None);
            // Slot 28 uses Dark1 for its line, as slot 4 does, instead of the Text1 used by the
            // similar square-cap lines in slots 1, 2, 15 and 22.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.15), new double?(0.85), null, new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Square),
                new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Center), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Round));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 29 is stored exactly as SetStyleEntry leaves it.
            entries[29] = entry;
            // Attaching the array only after all 30 slots are filled means the style never holds a
            // partly built table.
            style.styleEntries = entries;

            return style;
        }
    }
}
