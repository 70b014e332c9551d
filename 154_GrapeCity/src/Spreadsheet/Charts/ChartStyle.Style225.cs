/*
 * Builds one built-in chart style by passing 225 to the ChartStyle constructor and filling it with
 * thirty StyleEntry slots and a default circle marker. Each slot follows the same pattern. A
 * SetStyleEntry call resets the shared local entry to a base of font, color and modifier flags.
 * Line, fill, text and body settings are then layered onto that entry before it is stored in the
 * array. Every change made between one SetStyleEntry call and the next array store belongs to that
 * one slot. The finished array is attached to the style only at the end.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
        /// <summary>
        /// Takes no input and creates fresh brushes and text formats each time it runs, so the
        /// returned style shares none of them with earlier calls.
        /// </summary>
        private static ChartStyle BuildDefaultStyles22()
        {
            ChartStyle style = new ChartStyle(225);
            // Thirty slots, indexed 0 to 29, and every index is assigned below. Two pairs of
            // indices (5 and 6, 20 and 21) each share a single object.
            var entries = new StyleEntry[30];
            // Starts null and is filled through the ref parameter of SetStyleEntry. The field
            // accesses right after each call depend on that call leaving it non-null.
            StyleEntry entry = null;
            // Slot 0 uses the minor font with a Text1-based color carrying the transform values
            // 0.65 and 0.35, and text forced to all capitals. Every paired transform value in this
            // file adds up to 1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.All
            };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 1 adds a single flat-capped, center-aligned, round-joined line drawn from Text1
            // with the 0.15/0.85 pair and the value 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slots 1 and 24 are the only ones that spell out bold, capitalization, spacing,
            // height normalization and baseline. The other text slots leave these at their
            // TextFormat initial values.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = false,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0
            };
            entries[1] = entry;
            // Slot 2 is one of three slots (2, 20 and 21) that carry both AllowNoFillOverride and
            // AllowNoLineOverride.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null,
                null, null, null, null);
            // Dereferences _spPr directly, so it relies on the earlier SetStyleEntry or
            // ApplyLineProperties call having left the shape properties non-null.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 builds its shape properties directly rather than through ApplyLineProperties,
            // so it gets a fill from this method but no line settings. It is also the only slot
            // given body properties.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // The body properties are created before AutoFit is set on them. Reversing these two lines
            // would set AutoFit on a null reference.
            entry._bodyPr = CreateDefaultTextBody();
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 5, 6 and 8 share one recipe. The fill reference color is replaced by a style
            // color made from -1, and a fresh shape-properties object from CreateSpPr receives a
            // solid PhColor fill.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // The chained assignment stores the same StyleEntry reference in both slots, because
            // StyleEntry is a reference type (it was initialized to null). A later change through
            // either slot shows in the other.
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 7, 9 and 25 follow the same recipe on the line side: the line reference color
            // is replaced and a round-capped, round-joined PhColor line is applied. They differ
            // only in the value passed before the caps: 38100 here, 9525 in slot 9 and 19050 in
            // slot 25, which are four, one and two times 9525.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 38100, LineCap.Round, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;
            // The default marker is set on the style itself, not on an entry, so placing it
            // between slots 8 and 9 has no effect on the entries. Markers default to circles of
            // size 8.
            style.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size= 8
            };
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, 
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 11 combines a 0.5/0.5 Text1 line with a Dark1 fill transformed by the 0.75/0.25
            // pair.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, 
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12 and 17 are the only ones given a dotted line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, 
                DashStyle.Dot, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, LineJoin.Round, 
                null, null, null, null, null);
            entries[13] = entry;
            // Slots 14 and 29 keep just the SetStyleEntry base, with no line, fill or text
            // additions.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, 
                null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 16 is the only place the 0.05/0.95 pair appears.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, 
                null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, 
                DashStyle.Dot, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 18 and 23 use the 0.35/0.65 pair, and only slot 23 also rounds its line joins.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, 
                null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[19] = entry;
            // Slots 20 and 21 share one object, as slots 5 and 6 do, and keep the
            // override-allowing modifiers with no further settings.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, 
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, LineJoin.Round, 
                null, null, null, null, null);
            entries[23] = entry;
            // Slot 24 is the only slot using the major theme font. Its text size of 20 is larger
            // than the 9 used by every other text format here.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 20,
                Bold = false,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0
            };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, 
                null, null, null, null, null);
            // Slot 27 gets a Light1 fill on top of its 0.5/0.5 line, where slot 11 uses a
            // transformed Dark1 fill and slot 2 a Background1 fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;

            // The array becomes the style's entries only after all thirty slots are filled. Since
            // the style stays local until it is returned, no caller sees a partly built table.
            style.styleEntries = entries;
            return style;
        }
    }
}
