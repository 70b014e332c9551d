/*
 * Builds one predefined chart style by filling a 30-slot table of style entries and attaching it
 * to a new ChartStyle. Each slot is built the same way: SetStyleEntry resets the shared local
 * entry to a base of font, font color and modifier. ApplyLineProperties may then set outline
 * values on its shape properties, and the code may add a solid fill and a default text format
 * before the entry is stored at a fixed index. The method also sets the style's default marker,
 * and nothing here reads the result.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new style on each call. Every index from 0 to 29 is written once, so no slot
        /// in the array is left null.
        /// </summary>
        private static ChartStyle CreateDefaultStyle57()
        {
            // The style is tagged with 255 here, and that tag is independent of the array contents
            // built below.
            var style = new ChartStyle(255);
            // Thirty slots, matching the indices written below; adding an entry means growing this
            // size too, or the store throws IndexOutOfRangeException.
            var entries = new StyleEntry[30];
            // One local is reused for every slot. Each slot starts from SetStyleEntry, so any
            // field not set in a block comes from that call, not from the previous slot.
            StyleEntry entry = null;
            // Slot 0 gets no line settings, only the base plus a bold 9-point text format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Most text-bearing slots use FontSize 9 with Kerning 1200; only slots 0 and 24 set
            // Bold, and slot 24 alone uses size 16.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Bold = true }; entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // The second and third arguments come in pairs that sum to 1 in every call here
            // (0.15/0.85, 0.25/0.75, 0.65/0.35, 0.6/0.4, 0.05/0.95, 0.35/0.65). The only exception
            // is slot 13, which passes 0.75 with no partner.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15d, 0.85d, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15d, 0.85d, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties because _spPr is passed by ref and may
            // be replaced by that call; assigning the fill first could leave it on an object the
            // entry no longer holds.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[3] = entry;
            // Slot 4 is the only one using the major theme font and a transformed Dark2 font
            // color, with the outline drawn from Dark1 rather than Text2.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75d, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25d, 0.75d, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Only slot 4 receives body text properties; every other slot keeps whatever
            // SetStyleEntry leaves in _bodyPr.
            entry._bodyPr = CreateDefaultTextProperties(); entries[4] = entry;
            // Slots 5 through 9 pass 0, 3, 2 to SetStyleEntry where all other slots pass 0, 0, 0.
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // StyleEntry is a reference type (the local starts as null), so slots 5 and 6 hold the
            // same object: a later change through either index shows in both.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1); entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 7, 9 and 25 set the line reference color and pair it with a PhColor outline,
            // while slots 5, 6 and 8 set the fill reference color instead.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7 and 9 differ only in outline width: 31750 here against 9525 for slot 9.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null); entries[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 8 combines the fill reference color with a Light2 outline of width 12700 and a
            // round join, leaving cap, style and alignment unset.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light2, null, null, null, 12700, null, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null); entries[8] = entry;
            // The marker is stored on the style itself, not in an entry, so its placement between
            // slots 8 and 9 does not affect any slot. It uses a circle symbol with size 6.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null); entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15d, 0.85d, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[10] = entry;
            // Slot 11 differs from its neighbours by using Dark1 as font color and a Text1
            // outline, and its fill reuses the same 0.65/0.35 pair on Dark1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65d, 0.35d, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65d, 0.35d, null, null, null, null)); entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 12, 17 and 23 are identical: a Text2 outline with the 0.6/0.4 pair, width 9525
            // and a Dash style passed in the eleventh argument.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6d, 0.4d, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null); entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.75d, null, null, 9525, null, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null); entries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15d, 0.85d, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null); entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 16 passes no width, so the outline width stays whatever ApplyLineProperties
            // leaves when that argument is null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.05d, 0.95d, null, null, null, null, null, null, null, null, null, null, null); entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6d, 0.4d, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null); entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.35d, 0.65d, null, 9525, null, null, null, null, null, null, null, null, null); entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // As with slots 5 and 6, slots 20 and 21 share one object that carries only the base
            // settings from SetStyleEntry.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15d, 0.85d, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6d, 0.4d, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null); entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // The only 16-point entry in the table; every other text format here uses size 9.
            entry._defRPr = new TextFormat(true) { FontSize = 16, Kerning = 1200, Bold = true }; entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is the only one passing RoundDash, with a flat cap and width 15050 on a
            // PhColor outline.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15050, GrapeCity.Drawing.LineCap.Flat, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null); entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15d, 0.85d, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)); entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // The last slot, like slots 14, 20 and 21, keeps only the base from SetStyleEntry with
            // no line, fill or text format added.
            entries[29] = entry;
            // The array is handed over directly, so the style and any caller share these entry
            // objects.
            style.styleEntries = entries;
            return style;
        }
    }
}
