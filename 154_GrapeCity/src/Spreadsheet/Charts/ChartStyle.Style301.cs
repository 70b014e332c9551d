/*
 * Builds one fixed chart style: a ChartStyle numbered 301 with a circular default marker and a
 * table of thirty style entries. A single StyleEntry variable is filled through SetStyleEntry by
 * reference. Each block may then adjust it with ApplyLineProperties and direct writes to its
 * shape, text-run and text-body fields before storing it in one slot. The next block then refills
 * the same variable for the following slot. The finished array is attached to the style only at
 * the end, and two pairs of slots, 5 and 6 and 20 and 21, hold the same object.
 */
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle built from scratch on every call; nothing is cached here, so
        /// two calls never hand back the same style object.
        /// </summary>
        private static ChartStyle CreateDefaultStyle47()
        {
            // The value 301 matches this file's name, while the method name carries 47; neither
            // number is derived from the other anywhere in this method.
            ChartStyle chartStyle = new ChartStyle(301);
            // The marker is set on the style itself rather than on any StyleEntry, so nothing in
            // the entry table built below affects it.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 4
            };
            // Every index from 0 to 29 is written below. Adding a slot means growing this length
            // too, or the extra write throws IndexOutOfRangeException.
            StyleEntry[] entities = new StyleEntry[30];
            // Starts as null and only gets a value from SetStyleEntry through its ref parameter.
            // The field writes that follow the first call dereference it, so that call must store
            // an entry into it.
            StyleEntry styleEntry = null;
            // Text-only slot: a Text1 color passed through CreateThemeColorWithTransforms with 0.5
            // and 0.5, and no line or fill of its own. Slots 3, 26 and 28 repeat this exact setup,
            // only without the capitalization setting.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Slot 0 is the only one that sets Capitalization to All. The other run formats leave
            // it at the TextFormat default, except slot 24, which sets None explicitly.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
                Capitalization = GrapeCity.Drawing.TextCaps.All
            };
            entities[0] = styleEntry;

            // Slot 22 is built from exactly the same calls as this slot, but in a block of its own
            // rather than through a chained assignment like slots 5 and 6.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // The transform pair 0.15 and 0.85 adds up to 1, as does every pair in this table, for
            // example 0.35 with 0.65 and 0.05 with 0.95. Only this slot and slots 2, 15 and 22
            // give a Text1 line the full set of cap, style, alignment and join.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Inset), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[1] = styleEntry;

            // This slot combines AllowNoFillOverride and AllowNoLineOverride with a bitwise OR.
            // Slots 20 and 21 are the only others that pass any modifier besides None.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Inset), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            // The fill is written straight onto _spPr after the line call, so _spPr must be
            // non-null by this point or the assignment throws NullReferenceException.
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[2] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[3] = styleEntry;

            // Slot 4 takes its text color from Dark1 transformed with 0.65 and 0.35 rather than
            // from Text1. Its line call passes no width, cap, style, alignment or join, only the
            // Dark1 color with 0.25 and 0.75.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), new double?(), new double?(), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Slot 4 is the only slot that builds its body properties field by field; slots 19 and
            // 24 call CreateTextBodyProperties instead. A change to that helper therefore does not
            // reach this slot, and edits here do not reach those two.
            styleEntry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The left and right insets are twice the top and bottom ones: 3.84 = 2 × 1.92.
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            entities[4] = styleEntry;

            // Slots 5 to 9 and 25 pass 2 as the second number to SetStyleEntry. Where the third
            // number is 1 (slots 5 to 8), both _lnRef and _fillRef get a style color; where it is
            // 0 (slots 9 and 25), only _lnRef does.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // These writes come after SetStyleEntry, so whatever color it put into the references
            // is replaced by the style color made from -1.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // These slots pass PhColor instead of a Text1 or Dark1 line color. A final argument of
            // 0.95 appears only here and in slot 8; slot 7 passes 15875 in place of 9525, uses a
            // Round cap and leaves style and alignment null.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Inset), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?(0.95));
            // The chained assignment stores one reference in both slots, so a later change made
            // through either slot also shows up in the other. Slot 6 needs its own block if it
            // must ever differ.
            entities[5] = (entities[6] = styleEntry);

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(15875), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Round), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[7] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Repeats the slot 5 and 6 setup argument for argument, but in a block of its own
            // instead of joining their chained assignment.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Inset), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?(0.95));
            entities[8] = styleEntry;

            // Unlike slots 5 to 8, this slot leaves _fillRef as SetStyleEntry set it, because only
            // the line reference color is replaced.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 2, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Round), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[9] = styleEntry;

            // Slot 10 matches slot 1 in text color, line color pair, width and run format, but
            // leaves cap, style, alignment and join null.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[10] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 11, 13, 17 and 27 all use 0.5 and 0.5 for their Text1 line. Slot 11 adds a
            // Dark1 fill transformed with 0.75 and 0.25, slot 27 a plain Light1 fill, and slot 17
            // a RoundDash; slot 13 adds nothing.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?()));
            entities[11] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // RoundDash lines appear only in slots 12, 17 and 23. Slots 12 and 23 are built
            // identically, with the 0.35 and 0.65 pair.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(GrapeCity.Drawing.DashStyle.RoundDash), new double?(), new long?(), new double?(), new double?());
            entities[12] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[13] = styleEntry;

            // A bare entry with no line, fill or text overrides. Slot 29 is set up the same way,
            // and slots 20 and 21 differ only by their two override modifiers.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entities[14] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Inset), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[15] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 16 is the only Text1 line that passes no width; every other Text1 line in the
            // table passes 9525.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), new double?(), new double?(), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[16] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(GrapeCity.Drawing.DashStyle.RoundDash), new double?(), new long?(), new double?(), new double?());
            entities[17] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[18] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Slot 19 differs from slot 3 only by taking its body properties from this helper.
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            entities[19] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // This is the same aliasing as slots 5 and 6: both indexes refer to one entry object,
            // so editing one edits the other.
            entities[20] = (entities[21] = styleEntry);

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Flat), new GrapeCity.Drawing.LineStyle?(GrapeCity.Drawing.LineStyle.Single), new GrapeCity.Drawing.PenAlignment?(GrapeCity.Drawing.PenAlignment.Inset), new GrapeCity.Drawing.LineJoin?(GrapeCity.Drawing.LineJoin.Miter), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[22] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(GrapeCity.Drawing.DashStyle.RoundDash), new double?(), new long?(), new double?(), new double?());
            entities[23] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Slot 24 has the largest run, 14 points against 9 everywhere else, and it is the only
            // slot that sets Spacing and Baseline.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 14.0,
                Kerning = 1200,
                Capitalization = GrapeCity.Drawing.TextCaps.None,
                Spacing = 20,
                Baseline = 0
            };
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            entities[24] = styleEntry;

            // Built like slot 9, with a Round cap and 9525, but with no join argument; as in slot
            // 9, only _lnRef gets the -1 style color.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 2, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(GrapeCity.Drawing.LineCap.Round), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            entities[25] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[26] = styleEntry;

            // Slot 27 has the same line as slot 13 and adds a solid Light1 fill on top of it.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525), new GrapeCity.Drawing.LineCap?(), new GrapeCity.Drawing.LineStyle?(), new GrapeCity.Drawing.PenAlignment?(), new GrapeCity.Drawing.LineJoin?(), new GrapeCity.Drawing.DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entities[27] = styleEntry;

            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entities[28] = styleEntry;

            // A bare entry like slot 14. Once it is stored, every index of the array has been
            // written.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entities[29] = styleEntry;

            // The array is attached only after all thirty slots are written, and the style is not
            // returned before this point, so callers receive only the finished table.
            chartStyle.styleEntries = entities;
            return chartStyle;
        }
    }
}
