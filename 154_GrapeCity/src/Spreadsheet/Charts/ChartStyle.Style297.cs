/*
 * Builds one predefined chart style: a ChartStyle with a circle default marker of size 5 and a
 * table of 30 StyleEntry objects. Each entry carries font, text color, line, fill and text-body
 * settings for one slot. Every slot follows the same pattern: SetStyleEntry sets up the shared
 * local variable, which it receives by ref; later statements override shape, text-run or body
 * properties on it; then it is stored at a fixed index. Because StyleEntry is a reference type,
 * two pairs of slots each hold one shared object. The table is attached to the style only after
 * all 30 slots are set, and the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {


        /// <summary>
        /// Returns a new ChartStyle on every call; nothing is cached here, so a caller that wants
        /// one shared instance must keep the result.
        /// </summary>
        private static ChartStyle CreateDefaultStyle45()
        {
            ChartStyle style = new ChartStyle(297);
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 5,
            };

            // Indices 0 through 29 are all assigned below; a slot left unassigned would stay null
            // in the table given to the style.
            var entries = new StyleEntry[30];
            // Starts as null, so the first SetStyleEntry call must assign an object, because the
            // next statements dereference entry. The same variable is reused for every slot, and
            // each slot receives whatever object it refers to at the moment of the array
            // assignment.
            StyleEntry entry = null;
            // Each non-null pair of numbers after the theme color, here and in
            // ApplyLineProperties, sums to 1 (0.65 and 0.35 here, 0.15 and 0.85 for slot 1's
            // line).
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // _defRPr is replaced as a whole, so only what TextFormat(true) and this initializer
            // give applies. Slots 0 and 2 use size 10, slot 24 uses 14, and the other text entries
            // use 9.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10d,
                Kerning = 1200
            };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 1's line is built from Text1 with the 0.15/0.85 pair, width 9525, a flat cap,
            // single style, centered pen and round join; the trailing nulls leave the remaining
            // line options unset. The same line recipe recurs in slots 2, 10 and 15.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[1] = entry;
            // Slot 2 and the shared slots 20/21 pass AllowNoFillOverride | AllowNoLineOverride;
            // every other slot passes None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // The fill is set after ApplyLineProperties because that call receives _spPr by ref
            // and can replace the object, which would drop a fill set earlier. Slots 4, 10, 11 and
            // 27 keep the same order.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10d,
                Kerning = 1200
            };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[3] = entry;
            // Slot 4 is the only entry that uses Dark1 for its text color and line. Its line gives
            // only the 0.25/0.75 pair, with no width, cap or join.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.25, 0.75, null,
                null, null, null, null, null,
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // Slot 4 alone gets an explicitly built TextBodyProperties; slots 19 and 24 call
            // CreateTextBodyProperties instead. Left and right insets are 3.84, twice the 1.92 at
            // top and bottom. Text is anchored to the center and clipped in both directions.
            entry._bodyPr = new TextBodyProperties()
            {
                Rotation = 0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,

                InsetLeft = 3.84,
                InsetTop = 1.92,
                InsetRight = 3.84,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect
            };
            entries[4] = entry;
            // Slots 5 to 9 are the only ones that pass 0, 1, 0 as the three leading numbers; all
            // others pass 0, 0, 0.
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Only the fill reference color is set here. Slot 7 sets only the line reference, slot
            // 8 sets both, and slots 9 and 25 set the line reference.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 hold the same object, so a change made through either index shows in
            // both.
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 28575 is three times the 9525 used elsewhere. With PhColor the two transform
            // arguments are left null, and cap and join are both round.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Round, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8's line sets width 9525 but leaves the cap, style, alignment and join null.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                9525, null, null, null, null,
                null, null, null, null, null);
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                9525, LineCap.Round, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[9] = entry;

            // Slot 10 repeats slot 1's text color, line and size 9, but clears the fill with
            // Brush.Empty after the line is applied.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entry._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // Slot 11's fill uses Dark1 with 0.75/0.25, while its line uses Text1 with 0.65/0.35.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            // Slots 12 to 18 differ only in their line's transform pair: 0.35/0.65, 0.65/0.35,
            // none (slot 14), 0.15/0.85, 0.05/0.95, 0.5/0.5 and 0.35/0.65.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Replacing _spPr as a whole discards any shape properties SetStyleEntry placed on the
            // entry; slot 29 does the same.
            entry._spPr = CreateNoFillShapeProperties();
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.05, 0.95, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.5, 0.5, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // CreateTextBodyProperties is called separately for slots 19 and 24, so each gets the
            // object from its own call.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // As with slots 5 and 6, slots 20 and 21 are one object. It carries no line, fill or
            // text overrides beyond what SetStyleEntry sets.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only entry with size 14 and the only one that sets Bold, Spacing and
            // Baseline explicitly, to false, 0 and 0.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 14d,
                Bold = false,
                Kerning = 1200,
                Spacing = 0,
                Baseline = 0d
            };
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 19050 is twice 9525. With the RoundDot dash, this is the only dashed line in
            // the table; the join is left null.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                19050, LineCap.Round, null, null, null,
                DashStyle.RoundDot, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // Slot 27 uses the same Light1 fill as slot 4, set after the line for the same reason.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._spPr = CreateNoFillShapeProperties();
            entries[29] = entry;

            // styleEntries is set once, after every slot has been assigned.
            style.styleEntries = entries;
            return style;
        }
    }
}
