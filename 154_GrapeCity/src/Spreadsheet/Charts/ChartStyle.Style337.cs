/*
 * Builds one chart style: a ChartStyle with id 337, a circular default marker and a table of 30
 * StyleEntry slots. Each slot is filled the same way. SetStyleEntry first resets the shared
 * `entry` variable by reference with a font and a text color. Then optional steps set line
 * properties on `_spPr`, a fill brush, a text format or text body properties, and the entry is
 * stored at a fixed index. Once every slot from 0 to 29 is assigned, the array is attached to the
 * style and the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Builds a new ChartStyle on every call and caches nothing. The result is complete only
        /// after all 30 array indexes have been assigned, which the sequence below does before
        /// returning.
        /// </summary>
        private static ChartStyle CreateDefaultStyle63()
        {
            // The style id 337 is passed to the constructor, and every consumer of this style gets
            // a circle marker of size 6 as its default.
            ChartStyle style = new ChartStyle(337)
            {
                defaultMarker = new MarkerLayout()
                {
                    _symbol = MarkerStyle.Circle,
                    _size = 6,
                },
            };
            // The array length and the literal indexes used below must stay in step: adding a slot
            // past 29 needs a larger array, or the store throws IndexOutOfRangeException.
            StyleEntry[] entries = new StyleEntry[30];
            // One variable is reused for all slots. SetStyleEntry takes it by ref so it can
            // replace it, and the code dereferences `entry` right after each call, so that call
            // must leave it non-null.
            StyleEntry entry = null;

            //0
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 0 matches slots 22, 26 and 28 (same color transform, 9pt, kerning 1200) except
            // that only this one is bold.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200,
            };
            entries[0] = entry;

            //1
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 1 sets capitalization, spacing, height normalization and baseline explicitly.
            // Slot 24 sets all but capitalization, and the other text formats leave them unset.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0.0,
            };
            entries[1] = entry;

            //2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Every pair of transform arguments in this file sums to 1.0: 0.15+0.85 here,
            // 0.65+0.35 above, and 0.5+0.5, 0.35+0.65 or 0.05+0.95 elsewhere. Slots 10 and 15
            // repeat this exact line setup.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The pattern brush replaces whatever fill `_spPr` held, so it must come after
            // ApplyLineProperties, which works on the same `_spPr` by reference. It takes a
            // lightly transformed Dark1 (0.1/0.9) and a plain Light1 as its two colors.
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.1, 0.9, null, null, null, null),
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            entries[2] = entry;

            //3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            entries[3] = entry;

            //4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only the color, one transform pair and the width are given here. Cap, style,
            // alignment and join stay null, unlike the round-cap, single-line group used by slots
            // 2, 10–13, 15–18, 23 and 27.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0,
                null, null, null, null, null, null, null, null, null);
            // This fill passes its single transform value in the third position (0.75), not as the
            // first pair. Slot 19 uses the same shape with 0.5.
            entry._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.75, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            // Slot 4 is the only slot with text body properties. The left and right insets (3.84)
            // are twice the top and bottom insets (1.92), text wraps and is anchored centered, and
            // overflow is clipped both ways.
            entry._bodyPr = new TextBodyProperties()
            {
                Rotation = 0.0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = 3.84,
                InsetTop = 1.92,
                InsetRight = 3.84,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect,
            };
            entries[4] = entry;

            //5
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The fill reference gets a style color of -1 before the shape properties are set.
            // Slot 6 does the same, and slot 8 sets it together with the line reference.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 19050.0,
                null, null, null, null, null, null, null, null, null);
            // The gradient lists its stops end first: a transformed placeholder color (0.6/0.4) at
            // position 100000 and the plain placeholder color at 0. Angle 90 with Scaled false
            // sets its direction.
            entry._spPr._fill = new GradientBrush()
            {
                GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 100000),
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0),
                },
                Scaled = false,
                Angle = 90.0,
            };
            entries[5] = entry;

            //6
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 6 repeats slot 5 exactly except for the line width: 50800 here against 19050
            // there.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 50800.0,
                null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GradientBrush()
            {
                GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 100000),
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0),
                },
                Scaled = false,
                Angle = 90.0,
            };
            entries[6] = entry;

            //7
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 7, 8, 9 and 25 give the line reference a style color of -1 and draw the line
            // in the placeholder color rather than Dark1.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7 and 9 differ only in width, 22225 against 9525. Slot 25 uses 19050 and sets
            // no join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225.0,
                LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            //8
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 is the only slot that colors both the line and fill references. It pairs a
            // 15875-wide placeholder-colored line with a plain Light1 solid fill.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875.0,
                null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[8] = entry;

            //9
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0,
                LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            //10
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 10 keeps slot 2's line setup but has no fill and uses the smallest text in the
            // table, 8pt instead of 9pt.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 8.0,
                Kerning = 1200,
            };
            entries[10] = entry;

            //11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slots 11, 13 and 27 share a 0.5/0.5 Dark1 line. They differ in fill: a 0.75/0.25
            // Dark1 here, none in 13, and a plain Light1 in 27.
            entry._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            //12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12, 17, 18 and 23 are built with identical arguments (Dark1 line at 0.35/0.65,
            // width 9525) and carry no fill or text format.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;

            //13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            //14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 14 gets only the base font and color from SetStyleEntry. Slots 20, 21 and 29
            // are built the same way.
            entries[14] = entry;

            //15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            //16
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = entry;

            //17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;

            //18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;

            //19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // No ApplyLineProperties call precedes this slot, so CreateSpPr supplies the shape
            // properties that the next line's fill assignment dereferences.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.5, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            entries[19] = entry;

            //20, 21
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both indexes hold the same StyleEntry object, so a later change made through either
            // slot shows through the other.
            entries[20] = entries[21] = entry;

            //22
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            entries[22] = entry;

            //23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            //24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only slot using ThemeFont.Major. It has the largest text (16pt bold)
            // and a 0.5/0.5 Dark1 color.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0.0,
            };
            entries[24] = entry;

            //25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 sets only width 19050 and a flat cap on the placeholder-colored line,
            // leaving style, alignment and join null.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0,
                LineCap.Flat, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            //26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            entries[26] = entry;

            //27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 27's plain Light1 fill follows the 0.5/0.5 Dark1 line, the same order slot 8
            // uses for its fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            //28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            entries[28] = entry;

            //29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;

            // The table is attached only after all 30 indexes are assigned, so callers never see a
            // partly filled array.
            style.styleEntries = entries;
            return style;
        }
    }
}
