/*
 * Builds one built-in chart style: a ChartStyle numbered 207 with a default circle marker and a
 * table of thirty StyleEntry slots. One working variable is reset by SetStyleEntry, then given
 * line, fill, text or body properties, then stored in the next slot. The reset and edits for a
 * slot must finish before the next SetStyleEntry call, because each slot holds a reference to the
 * object as it stood. Every index from 0 through 29 ends up assigned, so no slot is left null.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents chart style information.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a freshly built ChartStyle on each call. The entries array is local, so nothing
        /// is shared between calls.
        /// </summary>
        private static ChartStyle CreateDefaultStyle16()
        {
            ChartStyle style = new ChartStyle(207);
            // Every style gets a marker fallback here: a circle of size 6.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // The length of 30 matches the assignments below, which cover indices 0 through 29
            // exactly once each.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null and is passed by ref into each SetStyleEntry call. Slots stay
            // distinct only if that call leaves entry pointing at a new object; otherwise later
            // edits would also reach earlier slots.
            StyleEntry entry = null;
            // Slot 0 differs from slot 3 only in being bold. Both use 9-point text with Kerning
            // 1200.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Most line calls pass the same two numbers as a pair that sums to 1, such as 0.15 and
            // 0.85, 0.6 and 0.4, or 0.05 and 0.95. Only the pair changes from slot to slot.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = entry;
            // Slot 2 is the only slot that passes both override flags; every other slot passes
            // StyleEntryModifier.None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties because that call receives _spPr by
            // ref. A fill set earlier could be lost if the call replaces the object. Slots 4, 11
            // and 27 follow the same order.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = entry;
            // Slot 4 mixes three colour sources: the text colour is derived from Dark2 with one
            // transform value (0.75), the line comes from Dark1, and the fill is Light1. Its line
            // call passes no width.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 4 is the only slot given body properties, so text layout settings exist for
            // this slot alone.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Left and right insets are twice the top and bottom ones: 3.84 against 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // The autofit value comes from a shared default in ChartDefaults rather than being
            // built here.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 to 9 are the only ones that pass 0, 3, 2 to SetStyleEntry; all other slots
            // pass 0, 0, 0.
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // A style colour of -1 goes on the fill reference here (slots 5, 6 and 8) and on the
            // line reference in slots 7, 9 and 25. The choice of reference differs by slot.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one reference in both slots, so any later change
            // through either index shows in both. Slots 20 and 21 are shared the same way.
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7, 9 and 25 take their line colour from PhColor while setting the
            // line-reference colour. They differ in the width passed: 31750, 9525 and 19050.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 keeps the fill-reference colour set just above and adds a Light2 line of
            // width 12700 with round joins.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light2, null, null, null, 12700, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            // The transform helper is called with every optional value null, so slot 10 takes
            // Text2 without any adjustment.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;
            // Slot 11 is the only slot whose text colour is Dark1. Its line (Text1) and its fill
            // (Dark1) both use the 0.65 and 0.35 pair.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 12, 17 and 23 get identical dashed Text2 lines using the 0.6 and 0.4 pair.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.75, 0.25, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            // Slots 14, 20, 21 and 29 carry only what SetStyleEntry sets, with no line, fill or
            // text override.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 16 passes no width, so the line call sets colour values alone.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;
            // CreateThemeSchemeColor is used instead of SchemeColor.CreateThemeColor in slots 3,
            // 19, 22 and 26. The remaining settings follow the same pattern as the other slots.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 24 is the only slot with 16-point text. Every other text override here is 9
            // point.
            entry._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200 };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is the only slot with a round-dash line. It also leaves the join null, where
            // slots 7 and 9 pass Round.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.RoundDash, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 27 pairs a Text1 line with a Light1 fill, the same fill colour used in slot 4.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[29] = entry;
            // The table is attached only after all thirty slots are filled, so the style never
            // carries a partly built array.
            style.styleEntries = entries;

            return style;
        }
    }
}
