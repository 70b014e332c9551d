/*
 * Builds a chart style whose 30 style entries are filled in a fixed index order and stored
 * together on one ChartStyle instance. A single local entry variable is handed by reference to
 * SetStyleEntry before each slot. The line, fill, text and body settings that follow then adjust
 * that entry before it is stored at its index. Most entries differ only in a few parameters: a
 * theme colour with a transform pair, a line width, cap, style, alignment and join, and a text
 * size with kerning. Besides the entry array, the method sets the default marker on the same
 * ChartStyle object.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a fully populated style. Every index from 0 to 29 is assigned before the array
        /// is attached to the style, so callers never see an unfilled slot.
        /// </summary>
        private static ChartStyle BuildDefaultStyles21()
        {
            // The number passed to the constructor is the style's identifier, and it matches the
            // number in this file's name.
            ChartStyle chartStyle = new ChartStyle(224);
            // The array length must equal the number of slots written below. An index of 30 or
            // more would throw IndexOutOfRangeException.
            StyleEntry[] array = new StyleEntry[30];

            // SetStyleEntry must assign a non-null entry through the ref parameter. The member
            // assignments that follow dereference the variable at once and would throw on null.
            StyleEntry styleEntry = null;
            // Every entry in this method uses the minor theme font and passes zeros for the three
            // leading numeric arguments, except entry 9. This one takes its font colour from Text1
            // with the 0.5/0.5 transform pair.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The text format sets only size and kerning. Other text attributes stay at whatever
            // the TextFormat(true) constructor gives them.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Entries 0, 1, 19, 22 and 26 receive exactly the same setup. If one of these is
            // changed, check whether the others should change with it.
            array[0] = styleEntry;
            // Same construction as entry 0. Because SetStyleEntry is called again before this
            // slot, the slot does not rely on sharing the previous assignment.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[1] = styleEntry;
            // This entry and entries 20 and 21 pass both Allow...Override modifiers. Every other
            // entry passes StyleEntryModifier.None.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The two doubles after the colour form a transform pair. In this file every such pair
            // sums to 1, for example 0.15 with 0.85.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The solid fill is assigned after ApplyLineProperties, so it operates on the same
            // _spPr that the line call just prepared.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[2] = styleEntry;
            // This entry uses the 0.65/0.35 pair, unlike the 0.5/0.5 pair of the neighbouring text
            // entries. Entry 24 uses the same pair.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[3] = styleEntry;
            // The font colour is Background1 here, while the fill below is a Text1 variant. The
            // text therefore sits on a dark fill with a light colour.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);
            // A fresh ShapeProperties replaces whatever _spPr held, so the fill assigned next
            // starts from properties that carry no line settings.
            styleEntry._spPr = new ShapeProperties(false);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.35, 0.65, null, null, null, null));
            // Unlike the other 9-point entries, this text format sets no kerning value.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            // The body properties come from the shared default and then have AutoFit overridden.
            // Swapping these two lines would lose the override.
            styleEntry._bodyPr = CreateDefaultTextBody();
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            // Entries 5 to 8 and 25 draw their line colour from PhColor rather than a fixed theme
            // colour. Each of them also overrides the line reference colour with the style colour
            // built from -1.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 25400.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, 800000L, null, null);
            // Brush.Empty is assigned after the line call, replacing any fill that SetStyleEntry
            // or ApplyLineProperties may have left on _spPr.
            styleEntry._spPr._fill = Brush.Empty;
            array[5] = styleEntry;
            // Entry 6 matches entry 5 except that it also overrides the fill reference colour and
            // uses width 19050 instead of 25400.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, 800000L, null, null);
            array[6] = styleEntry;
            // Entries 7 and 8 use a round cap and round join, and leave style and alignment null.
            // Entry 8 also overrides the fill reference and uses 19050 in place of 28575.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            array[8] = styleEntry;
            // The default marker lives on the ChartStyle, not in any entry, so placing it between
            // entries 8 and 9 has no effect on the array.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Entry 9 is the only one whose second numeric argument is 1 and whose font colour is
            // plain Text1.
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
            array[9] = styleEntry;
            // Entries 10 and 28 combine 9-point kerned text with a thin Text1 line using the
            // 0.15/0.85 pair. Only cap, style, alignment and join are left null.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[10] = styleEntry;
            // Entry 11 pairs a 0.5/0.5 Text1 line with a Dark1 fill using 0.75/0.25. Entries 13
            // and 27 reuse the same line, and entry 27 fills with Light1 instead.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            array[11] = styleEntry;
            // Entries 12, 17, 18 and 23 all get the identical Text1 0.35/0.65 line with flat cap,
            // single style, centre alignment and round join.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[13] = styleEntry;
            // Entries 14 and 29 keep only what SetStyleEntry produces, with no line, fill or text
            // override.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            array[15] = styleEntry;
            // Entry 16 has the lightest line pair in this method, 0.05/0.95. Entry 15 uses
            // 0.15/0.85.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, null, null, null, null, null, null, null, null, null);
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[19] = styleEntry;
            // Entries 20 and 21 are configured once and share a single object.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The chained assignment stores the same reference in both slots, since StyleEntry is
            // a reference type. Mutating either slot later changes both.
            array[20] = (array[21] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[23] = styleEntry;
            // Entry 24 is the only one at 18 points. It also sets bold, capitalisation, spacing
            // and baseline explicitly instead of leaving them to the TextFormat defaults.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 18.0,
                Bold = false,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 50,
                Baseline = 0.0
            };
            array[24] = styleEntry;
            // Entry 25 is the only dashed line: a round-dash PhColor line of width 19050 with a
            // round cap. The dash style is passed in its own argument position.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = styleEntry;
            // The Light1 solid fill is set after the line call, as in entries 2 and 11, so the
            // line settings are kept on the same _spPr.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = styleEntry;
            // The final slot must be written before the array is attached. Otherwise index 29
            // would remain null for any caller reading the entries.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[29] = styleEntry;
            // The array is attached only after all slots are filled. This keeps a partially built
            // array from ever being reachable through the style.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
