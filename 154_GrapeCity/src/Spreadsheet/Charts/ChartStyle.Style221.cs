/*
 * Builds the built-in chart style numbered 221 as a ChartStyle holding thirty StyleEntry objects
 * and a default circle marker. BuildDefaultStyles19 fills the entries one slot at a time. Each
 * block passes the shared local se by ref to SetStyleEntry with the minor or major theme font and
 * a Dark1-based font color. It then adjusts the entry's line, fill, text format or text body
 * before storing se in the array. Every slot from 0 to 29 is written, slots 5 and 6 hold the same
 * object, and the array is attached to the style only at the end.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Chart style definitions.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new style on each call and caches nothing here, so a caller that wants one
        /// shared instance must keep the result itself.
        /// </summary>
        private static ChartStyle BuildDefaultStyles19()
        {
            var ret = new ChartStyle(221);
            // Thirty slots, and the blocks below write indices 0 through 29 in order. Adding an
            // entry means growing this size as well, or the write throws IndexOutOfRangeException.
            var entries = new StyleEntry[30];
            // se is passed by ref to SetStyleEntry at the start of every block, and each block
            // ends by storing it. A write to se's fields after that store and before the next
            // SetStyleEntry call would land on the stored entry.
            StyleEntry se = null;

            // Slot 0 is bold 9-point minor-font text colored Dark1 with the 0.65/0.35 pair, and it
            // is the only 9-point entry set bold. In every CreateThemeColorWithTransforms and
            // ApplyLineProperties call in this method, the two numbers add up to 1.
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true,
                Kerning = 1200
            };
            entries[0] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 1 adds a Dark1 line with round caps and joins, single style and center
            // alignment. Its 9525 width is the one used by 13 of the 17 ApplyLineProperties calls
            // in this style.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Unlike the plain 9-point entries, this text format also sets capitalization,
            // spacing, height normalization and baseline to explicit neutral values; slot 24 does
            // the same.
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0d
            };
            entries[1] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The Light1 fill is written after ApplyLineProperties has worked on _spPr through its
            // ref, so the line and the fill end up on the same shape properties.
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[2] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[3] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 passes only the color and its 0.25/0.75 pair, leaving width, cap, dash,
            // alignment and join null.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null,
                null, null, null, null, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // Slot 4 is the only entry given a text body.
            se._bodyPr = CreateDefaultTextBody();
            // The text body is created first and then changed, so AutoFit is set on this entry's own
            // body.
            se._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The fill reference color is cleared and _spPr is replaced by a fresh CreateSpPr
            // result, so the PhColor solid fill goes onto a new shape-properties object rather
            // than one left by SetStyleEntry.
            se._fillRef._color = SchemeColor.Empty;
            se._spPr = CreateSpPr();
            se._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Slots 5 and 6 share one object, so a later change to either slot's fields shows up
            // in the other. Give them separate entries before editing just one.
            entries[5] = entries[6] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 7 clears the line reference color and draws a PhColor line at 22225, the widest
            // in this style, with flat caps and round joins.
            se._lnRef._color = SchemeColor.Empty;
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 22225,
                LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 8 clears both the line and fill reference colors, then sets a 15875-wide
            // PhColor line with round joins and a Light1 fill.
            se._lnRef._color = SchemeColor.Empty;
            se._fillRef._color = SchemeColor.Empty;
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 15875,
                null, null, null, LineJoin.Round, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[8] = se;

            // The default marker is stored on ret directly, not in entries, so its place among the
            // slot blocks does not change the result: a circle of size 6.
            ret.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 9 follows slot 7's pattern with a 9525 width and no style or alignment given.
            se._lnRef._color = SchemeColor.Empty;
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 10 is the only 8-point text format; the other small text entries use 9.
            se._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200
            };
            entries[10] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 11 is the only entry whose solid fill is Dark1 with a transform pair
            // (0.75/0.25) rather than plain Light1 or PhColor. Its line uses the 0.5/0.5 pair.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12, 17, 18 and 23 carry the same 0.35/0.65 Dark1 line and nothing else.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[12] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 13 has the same 0.5/0.5 line as slot 11 but no fill.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Tint 0.15 followed by Shade 0.85 on Dark1 gives the pattern's second color, after
            // plain Light1.
            var transforms = new[]
            {
                new ColorTransform(ColorTransformType.Tint, 0.15),
                new ColorTransform(ColorTransformType.Shade, 0.85)
            };
            // Slot 14 starts from a fresh shape-properties object and sets only a light downward
            // diagonal pattern fill; slots 20 and 29 repeat it with the same values.
            se._spPr = CreateSpPr();
            se._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            se._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1, transforms));
            entries[14] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 15 has the same 0.15/0.85 line as slot 1 with no text format.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 16 is the only use of the 0.05/0.95 pair.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[17] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[18] = se;

            // Slots 19, 22, 26 and 28 are identical plain 9-point text entries with the 0.65/0.35
            // font color. Slot 3 differs from them only by its 0.75/0.25 pair.
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[19] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The array is rebuilt with the same two transforms used for slot 14 rather than
            // reusing that instance.
            transforms = new[]
            {
                new ColorTransform(ColorTransformType.Tint, 0.15),
                new ColorTransform(ColorTransformType.Shade, 0.85)
            };
            se._spPr = CreateSpPr();
            se._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            se._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1, transforms));
            entries[20] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 21 gets a fresh shape-properties object with a Light1 solid fill and no line.
            se._spPr = CreateSpPr();
            se._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            se._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[21] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = se;

            // Slot 24 is the only entry on the major theme font: 16-point bold text colored Dark1
            // with the 0.5/0.5 pair. It has the same explicit neutral caps, spacing and baseline
            // as slot 1.
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 0,
                NormalizeHeight = false,
                Baseline = 0d
            };
            entries[24] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 clears the line reference color and sets a 19050-wide flat-capped PhColor
            // line, leaving the join null, unlike slots 7 and 9.
            se._lnRef._color = SchemeColor.Empty;
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 19050,
                LineCap.Flat, null, null, null, null, null, null, null, null);
            entries[25] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 27 has the 0.5/0.5 line of slots 11 and 13 plus a Light1 fill.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[28] = se;

            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 29 repeats slot 14's pattern fill with its own freshly built transform array.
            transforms = new[]
            {
                new ColorTransform(ColorTransformType.Tint, 0.15),
                new ColorTransform(ColorTransformType.Shade, 0.85)
            };
            se._spPr = CreateSpPr();
            se._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            se._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1, transforms));
            entries[29] = se;

            // The array is attached only after every slot is filled, so ret carries no entries
            // until this point.
            ret.styleEntries = entries;
            return ret;
        }
    }
}
