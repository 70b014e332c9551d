/*
 * Builds a chart style from thirty hard-coded style entries and one default marker, and returns
 * it. A single StyleEntry variable is reused for every entry. For each entry, SetStyleEntry first
 * sets its base values by ref. Then selected fields are overridden, such as the line properties,
 * the fill, the default text format or the reference colors. Finally the value is stored in the
 * next array slot. The marker is set on the style itself, and the array is attached only after
 * every slot from 0 to 29 has been written.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and creates a new ChartStyle on each call, so each caller gets its own
        /// instance with freshly built entries.
        /// </summary>
        private static ChartStyle BuildDefaultStyles11()
        {
            var style = new ChartStyle(0x158);

            // The array size fixes the entry count at thirty. Slots 0 to 29 are each written once
            // below, with 5/6 and 20/21 written by chained assignments. Adding an entry means
            // growing this size too, or the extra write throws IndexOutOfRangeException.
            var entries = new StyleEntry[30];
            // This scratch value is reused for every entry. Each block starts with SetStyleEntry
            // on it before changing any field, so the block's overrides land on top of that call's
            // result.
            StyleEntry e = default;

            // Most blocks pass 0, 0, 0 and ThemeFont.Minor; only entries 5 to 9 pass 0, 3, 3.
            // Every transform pair in this file sums to one: 0.65/0.35, 0.15/0.85, 0.75/0.25,
            // 0.25/0.75, 0.35/0.65 and 0.05/0.95.
            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Size 9 with kerning 1200 is the text format of every entry that sets _defRPr except
            // entry 24.
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[0] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // ApplyLineProperties writes into e._spPr by ref. Entries 1 and 22 are built by the
            // same calls and are the only ones given a width of 12700; most other line calls pass
            // 9525.
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = e;

            // Entry 2 is the only entry whose modifier is not None. The two Allow flags are
            // combined with a bitwise OR, so both are set on this entry.
            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is assigned after the ApplyLineProperties call, onto the same _spPr that
            // call just received by ref.
            e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = e;

            // Entry 4 starts from Dark1 rather than Text1, gets a Light1 solid fill, and is the
            // only line call that passes a transform pair but no width, cap, alignment or join.
            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // This is the only call to CreateDefaultTextProperties here, so no other entry in this
            // method sets _bodyPr.
            e._bodyPr = CreateDefaultTextProperties();
            entries[4] = e;

            SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // CreateStyleColor(-1) is the value used wherever a reference color is overridden.
            // Entry 5 overrides only the fill reference, entries 7, 9 and 25 only the line
            // reference, and entry 8 both.
            e._fillRef._color = SchemeColor.CreateStyleColor(-1);

            // The chained assignment stores the same e into slots 5 and 6, so giving them
            // different settings requires splitting this into two blocks.
            entries[5] =
            entries[6] = e;

            // Entries 7, 8, 9 and 25 pass PhColor with no transform values and differ mainly in
            // width. This entry uses 34925, entries 8 and 9 use 9525, and entry 25 uses 19050.
            SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = e;

            SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            e._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = e;

            // The marker is set on the style, not on e, so placing it between entries 8 and 9
            // changes neither entry. It is a circle of size 6.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Entry 10 matches the line settings of entry 1 except for its 9525 width, and it is
            // the only entry here whose fill is assigned Brush.Empty rather than a
            // SolidColorBrush.
            e._spPr._fill = Brush.Empty;
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            e._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entries[11] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[12] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = e;

            // Entries 14, 20, 21 and 29 each come from a single SetStyleEntry call with Light1 and
            // no further overrides.
            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[14] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[17] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[18] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // This follows the same chained pattern as slots 5 and 6: one block supplies the value
            // for both slots 20 and 21.
            entries[20] =
                entries[21] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 is the only text format here that is not size 9: it uses 16, sets Bold, and
            // also sets Baseline to 0 alongside the usual kerning of 1200.
            e._defRPr = new TextFormat(true) { FontSize = 16, Kerning = 1200, Bold = true, Baseline = 0 };
            entries[24] = e;

            // Entry 25 starts from Light1 and overrides only the line reference color. Its line
            // call passes a flat cap and no join, unlike entries 7 to 9, which pass
            // LineJoin.Round.
            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, null, null, null, null, null);
            entries[25] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = e;

            SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[29] = e;

            // The array is attached once, after the last slot is filled, so the returned style
            // carries all thirty entries together with the marker set earlier.
            style.styleEntries = entries;
            return style;
        }
    }
}
