/*
 * Builds the thirty style entries of chart style 216 and returns them in a new ChartStyle. One
 * StyleEntry variable is passed by ref to SetStyleEntry for every slot. Each slot then has its
 * shape properties, default text format, text body or style-reference colors adjusted before it is
 * written to its array index. Slots 5 and 6 hold the same entry, and so do slots 20 and 21. The
 * default marker is set on the result partway through, and the filled array is attached just
 * before returning.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart style.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Called without arguments and returns a newly built ChartStyle. Every setting is a
        /// literal in this method, so changing a slot means editing its block between its
        /// SetStyleEntry call and its array assignment.
        /// </summary>
        private static ChartStyle CreateDefaultStyle88()
        {
            // The 216 passed here matches the style number in the file name and is kept as a
            // literal.
            ChartStyle result = new ChartStyle(216);
            // Every index from 0 to 29 is assigned below, so no slot is left null. Growing the
            // style means raising this length as well as adding a block.
            StyleEntry[] array = new StyleEntry[30];
            StyleEntry styleEntry = null;
            // The two fractions passed with a theme color always sum to 1 in this method, here
            // 0.65 and 0.35. Other slots use 0.75/0.25, 0.15/0.85, 0.05/0.95 and 0.5/0.5.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slots 0 and 2 use size 10, slot 24 uses 14, and the other text slots use 9. Every
            // text format here sets Kerning to 1200.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0,
                Kerning = 1200
            };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The line width 9525.0 is the base width in this method. Other slots use 19050 and
            // 28575, which are two and three times 9525.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[1] = styleEntry;
            // Slot 2 combines both override flags with a bitwise OR. Slots 20 and 21 are the only
            // others that use this combination.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is set after ApplyLineProperties, so this slot ends up with both a line and
            // a solid Background1 fill.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0,
                Kerning = 1200
            };
            array[2] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[3] = styleEntry;
            // Slot 4 is the only slot built on Dark1 rather than Text1.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only the color and its two fractions are given, so every other line attribute stays
            // null here. The 9525 width and round cap used in slots 1 and 2 are not passed.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Only slot 4 gets a text body. Its AutoFit value is replaced with ChartDefaults.Default2
            // after CreateDefaultTextBody builds it.
            styleEntry._bodyPr = CreateDefaultTextBody();
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            // Slots 5 through 9 pass 1 as the second numeric argument, where every other slot
            // passes 0.
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The fill reference gets style color -1. Slots 7, 9 and 25 use the same call for the
            // line reference instead, and slot 8 sets both.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // array2 and num alias the array and index 5, so the entry prepared above is stored in
            // both slot 6 and slot 5.
            StyleEntry[] array2 = array;
            int num = 5;
            StyleEntry styleEntry3 = styleEntry;
            array[6] = styleEntry;
            array2[num] = styleEntry3;
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // PhColor is used as the line color in slots 7, 8, 9 and 25. Slot 7 has the widest
            // line in the style at 28575, three times the base width.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 passes only the color and width, so its cap and join stay null, unlike the
            // Flat and Round values in slots 7 and 9.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
            array[8] = styleEntry;
            // This is set on the result, not on a style entry. It sits between slots 8 and 9 and
            // does not touch styleEntry.
            result.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 5
            };
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 10 has the same line and text settings as slot 1 plus an explicitly empty fill.
            styleEntry._spPr._fill = Brush.Empty;
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 11 pairs a Text1 line (0.65/0.35) with a solid fill of Dark1 adjusted by
            // 0.75/0.25.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            array[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[13] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // CreateSpPr replaces whatever shape properties SetStyleEntry produced. Slot 14
            // therefore ends with no fill and Pen.NoPen, not with an inherited line.
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = Brush.Empty;
            styleEntry._spPr._lineProperties = Pen.NoPen;
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 12 to 18 and 23 differ only in the Text1 fractions given to
            // ApplyLineProperties. Slots 13 and 18 repeat the values of slots 11 and 12.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // array3 and num2 alias the array and index 20, so slots 20 and 21 receive the same
            // entry with both override flags set and nothing else changed.
            StyleEntry[] array3 = array;
            int num2 = 20;
            styleEntry3 = styleEntry;
            array[21] = styleEntry;
            array3[num2] = styleEntry3;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only text format that sets Bold, Spacing and Baseline explicitly, to
            // false, 0 and 0.0. Its size of 14 is the largest in the style.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 14.0,
                Bold = false,
                Kerning = 1200,
                Spacing = 0,
                Baseline = 0.0
            };
            array[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is the only dashed line, RoundDot at 19050, twice the base width. The dash
            // style sits in the eleventh argument position, after the null join.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, DashStyle.RoundDot, null, null, null, null);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 27 has the same line as slot 13 and adds a solid Light1 fill, the same fill
            // color slot 4 uses.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The last slot replaces its shape properties with the no-fill set from
            // CreateNoFillShapeProperties and keeps the plain Text1 color from SetStyleEntry.
            styleEntry._spPr = CreateNoFillShapeProperties();
            array[29] = styleEntry;
            // The array is attached only after all thirty slots are filled and the marker is set,
            // so callers never see a partly built style.
            result.styleEntries = array;
            return result;
        }
    }
}
