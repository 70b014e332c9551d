/*
 * Builds one predefined chart style: a ChartStyle with a default marker and a table of 30 style
 * entries. Each entry is started by SetStyleEntry and then adjusted with line, fill, text-run and
 * text-body settings. A single local StyleEntry is reused for every slot and passed by ref to
 * SetStyleEntry, and each array slot keeps the object the local refers to when it is stored, so
 * slots 5 and 6, and slots 20 and 21, each share one object. Line widths are written as points
 * times 12,700, the DrawingML EMU-per-point factor, so 0.75 pt becomes 9,525 EMUs.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Slots are filled strictly in index order from 0 to 29. Each block calls SetStyleEntry
        /// first and only then edits _spPr, _defRPr, _bodyPr, _lnRef or _fillRef, so every edit
        /// lands on the object SetStyleEntry leaves in the local.
        /// </summary>
        private static ChartStyle CreateDefaultStyle32()
        {
            ChartStyle styleInfo = new ChartStyle(310);
            // Stores a marker with the automatic symbol and size 6 as the style's default marker.
            styleInfo.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Automatic, _size = 6 };
            // Exactly 30 slots, and every index from 0 to 29 is assigned below, so the table
            // stored at the end has no gaps.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts null. SetStyleEntry receives it by ref and gives it a value before any field
            // is touched.
            StyleEntry entry = null;

            // The 0.65/0.35 pair recurs throughout. Every transformed color in this method uses a
            // pair that sums to 1, such as 0.15/0.85, 0.25/0.75, 0.05/0.95 and 0.5/0.5.
            SetStyleEntry(ref entry, 0, 0, 0, 
                ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            // Slot 0 changes only text after SetStyleEntry: a 9-point all-caps run, with no line
            // or fill applied.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.All
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            // 0.75 * 12700 = 9525 EMUs, a 0.75-pt line with round caps and round joins, single
            // style and center alignment.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.15), new double?(0.85),
                null, new double?(0.75 * 12700), LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // Slot 1 uses the same all-caps setup as slot 0 but a smaller 8-point run, and adds
            // Spacing 120 and Baseline 0.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200,
                Capitalization = TextCaps.All,
                Spacing = 120,
                NormalizeHeight = false, Baseline = 0
            };
            entries[1] = entry;

            // The two modifier flags are combined with a bitwise OR, so both apply to this slot.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85),
                null, new double?(0.75 * 12700), LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // The fill is set after ApplyLineProperties. That call takes _spPr by ref and may
            // assign a new object, so a fill written before it could be left on a replaced object.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[2] = entry;

            // Slot 3 uses Light1 for text and turns bold on. Italic, underline, strike and
            // baseline are each spelled out instead of being left out of the initializer.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200,
                Bold = true,
                Italic = false,
                Underline = TextUnderline.None,
                Strike = TextStrike.None,
                Baseline = 0
            };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            // Only the color and its two transforms are given. Width, cap, style, alignment, join
            // and dash are all passed as null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, new double?(0.25), new double?(0.75),
                null, null, null, null, null, null,
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            // Slot 4 is the only slot with a text body: no rotation, clipping in both directions,
            // wrapping, and centered anchoring.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets (3.84) are exactly twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // The fill reference color uses CreateStyleColor(-1), the same value used for every
            // _lnRef and _fillRef color in this method.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Replaces any shape properties left by SetStyleEntry with a new object. The PhColor
            // fill below sits on this new object, and no line properties are applied to this slot.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // The chained assignment stores one object in both slots, so a later change made
            // through either index shows up in the other.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slots 7, 8, 9 and 25 each set the line reference color this way and draw their lines
            // in PhColor.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // 1.75 * 12700 = 22225 EMUs, a flat-capped line and the widest in this method.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null,
                null, 1.75 * 12700, LineCap.Flat, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 passes a null cap, unlike the flat caps of slots 7 and 9. It also sets a fill
            // reference and a PhColor fill, which the others do not.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null,
                null, 0.75 * 12700, null, null, null, LineJoin.Round,
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null,
                null, 0.75 * 12700, LineCap.Flat, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[9] = entry;


            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.15), new double?(0.85),
                null, 0.75 * 12700, null, null, null, null,
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.15), new double?(0.85),
                null, 0.75 * 12700, null, null, null, null,
                null, null, null, null, null);
            // Slot 11 is the only slot whose fill is a transformed Dark1 (0.75/0.25) rather than a
            // plain theme color.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25)));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.35), new double?(0.65),
                null, 0.75 * 12700, null, null, null, null,
                null, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.65), new double?(0.35),
                null, 0.75 * 12700, null, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[13] = entry;

            // Slot 14 keeps only what SetStyleEntry sets, with no line, fill or text changes. Slot
            // 29 at the end is built the same way.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85),
                null, new double?(0.75 * 12700), LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // This is the lightest pair in the table (0.05/0.95), and the line is given no width,
            // cap or join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.05), new double?(0.95),
                null, null, null, null, null, null,
                null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.5), new double?(0.5),
                null, 0.75 * 12700, null, null, null, null,
                null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.35), new double?(0.65),
                null, 0.75 * 12700, null, null, null, null,
                null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[19] = entry;
            // Slots 20 and 21 share this one object. It carries the same override flags as slot 2
            // but gets no line, fill or text changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.15), new double?(0.85),
                null, 0.75 * 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.35), new double?(0.65),
                null, 0.75 * 12700, null, null, null, LineJoin.Round,
                null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            // Slot 24 has the largest run in the table: a 16-point bold all-caps run with the same
            // Spacing 120 used by slot 1.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.All,
                Spacing = 120,
                NormalizeHeight = false,
                Baseline = 0
            };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // 1.5 * 12700 = 19050 EMUs with a round-dash pattern. The dash argument is the tenth
            // after the color, and it is null in every other call here.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null,
                null, 1.5 * 12700, LineCap.Flat, null, null, null,
                DashStyle.RoundDash, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200,
            };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, new double?(0.65), new double?(0.35),
                null, 0.75 * 12700, null, null, null, null,
                null, null, null, null, null);
            // The fill is set after the line call, as in slots 2 and 4, so it lands on the final
            // _spPr.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35)),
                StyleEntryModifier.None);
            // Slot 28 draws its line from Dark1 rather than Text1, using the same 0.15/0.85 pair,
            // round caps and round joins as slots 1 and 22.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, new double?(0.15), new double?(0.85),
                null, 0.75 * 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            entries[29] = entry;

            // The array is attached only after all 30 slots are assigned, so the style never holds
            // a partly filled table while this method runs.
            styleInfo.styleEntries = entries;
            return styleInfo;
        }
    }
}
