/*
 * Builds one predefined chart style, numbered 383, as a fixed table of thirty style entries plus a
 * default circle marker. The single private static method fills the slots in array order. Each
 * block starts with SetStyleEntry on a shared local, then adds line properties, fills, gradient
 * brushes, text formats or text body properties before storing the entry in its slot. Colors are
 * named by scheme slot (Dark1, Light1, Text1, Background1, PhColor), sometimes with transforms,
 * rather than as fixed color values. No state is kept outside the ChartStyle it returns.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {

        /// <summary>
        /// Builds and returns a new ChartStyle on every call; nothing here caches the result, so a
        /// caller that wants one shared instance has to keep it itself.
        /// </summary>
        private static ChartStyle CreateDefaultStyle76()
        {
            var result = new ChartStyle(383);
            // Only the symbol and size of the default marker are set: a circle of size 6.
            result.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };

            // Thirty slots, 0x00 through 0x1d. Every slot is written below, one of them (24) in
            // decimal, which is 0x18.
            result.styleEntries = new StyleEntry[30];
            // One local is reused for every slot and passed by ref to SetStyleEntry at the start
            // of each block, so that call can assign the variable. Anything set between two
            // SetStyleEntry calls applies to the entry stored just before the next one.
            StyleEntry entry = null;
            // The converter is used only for the text insets of slot 0x04.
            var cnv = UnitConverter.DefaultInternal;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // _defRPr is assigned after SetStyleEntry, so this 9-point format replaces whatever
            // text format that call left. Slots without such a line keep the helper's text format.
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x00] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // The width value 19050 is twice the 9525 used by most lined slots. Slots 0x16 and
            // 0x19 use 19050 as well.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null,
                19050, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x01] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Three-stop gradient used as the shape fill: plain Light1 twice, then a transformed
            // Light1. It is shaded along a circular path, with the fill-to rectangle set below.
            var gf = new GradientBrush();
            gf.TileFlipMode = TileFlipMode.None;
            gf.RotateWithShape = true;
            gf.GradientStops = new SchemeGradientStop[3];
            gf.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
            // DrawingML gradient positions run from 0 to 100000 in thousandths of a percent. So
            // 39000 puts this stop at 39%, and the band from 0% to 39% stays plain Light1 before
            // it blends toward the last stop at 100%.
            gf.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
            gf.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000);
            gf.PathShadeType = PathShadeType.Circle;
            gf.FillToRect = new Rectangle(50000, -80000, 50000, 180000);
            // The gradient is assigned last, so it replaces any _fill the earlier calls left on
            // this entry's shape properties.
            entry._spPr._fill = gf;
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x02] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x03] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
            // CreateSpPr replaces the shape properties that SetStyleEntry produced, so this slot
            // starts from a fresh set before its solid Dark1-based fill is assigned.
            entry._spPr = CreateSpPr();

            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            // Text body settings for this slot: no rotation, clipping in both directions, wrapped
            // horizontal text and a centered anchor.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // With 914400 EMU per inch, 36576 EMU is 0.04 inch and 18288 EMU is 0.02 inch. The
            // left and right insets are therefore twice the top and bottom ones, after conversion
            // to pixels.
            entry._bodyPr.InsetLeft = cnv.EmusToPixelsFP(36576);
            entry._bodyPr.InsetTop = cnv.EmusToPixelsFP(18288);
            entry._bodyPr.InsetRight = cnv.EmusToPixelsFP(36576);
            entry._bodyPr.InsetBottom = cnv.EmusToPixelsFP(18288);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            result.styleEntries[0x04] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 0x05, 0x06 and 0x08 give the fill reference a color from CreateStyleColor(-1)
            // and fill the shape with PhColor. Slots 0x07 and 0x09 set the line reference color
            // instead and draw a PhColor line with round caps.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            result.styleEntries[0x05] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Unlike slot 0x05, this call passes a fourth transform value of 0.5 and a full set of
            // line settings (width 9529, flat cap, single style, centered, round join).
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5,
                9529, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            result.styleEntries[0x06] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line reference gets the style color here, not the fill reference, because this
            // slot is drawn as a line in PhColor with no shape fill set.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Round, null, null, null, null, null, null, null, null);
            result.styleEntries[0x07] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null,
                9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            result.styleEntries[0x08] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Same as slot 0x07 except that a round line join is also given.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            result.styleEntries[0x09] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null,
                9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x0a] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null,
                9525, null, null, null, null, null, null, null, null, null);
            // The outline and the solid fill both derive from Dark1 but with different transform
            // values, so the two are drawn in separate shades.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            result.styleEntries[0x0b] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null,
                9525, null, null, null, null, null, null, null, null, null);
            result.styleEntries[0x0c] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            result.styleEntries[0x0d] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            result.styleEntries[0x0e] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // No base color is passed. Right after this, the line's brush is replaced by the
            // two-stop gradient built below, not a solid scheme color.
            ApplyLineProperties(ref entry._spPr, null, null, null, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gf = new GradientBrush();
            gf.TileFlipMode = TileFlipMode.None;
            gf.GradientStops = new SchemeGradientStop[2];
            // The stop at position 100000 is listed first and the stop at 0 second. Both are
            // transformed theme colors, and the gradient is laid out at Angle 90 with Scaled off.
            gf.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
            gf.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0);
            gf.Scaled = false;
            gf.Angle = 90;

            // The gradient goes on the line (outline) brush, not on the shape fill; this slot has
            // no fill assigned.
            entry._spPr._lineProperties.Brush = gf;
            result.styleEntries[0x0f] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, null, null, null, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gf = new GradientBrush();
            gf.TileFlipMode = TileFlipMode.None;
            gf.RotateWithShape = true;
            gf.GradientStops = new SchemeGradientStop[2];
            // The transforms are listed out in full because this color applies LuminanceOffset
            // twice (0.05, then 0.1), along with a luminance modulation and an alpha. They are
            // kept in the order written.
            var seq = new ColorTransform[]
            {
                new ColorTransform(ColorTransformType.LuminanceModulation, 0.95),
                new ColorTransform(ColorTransformType.LuminanceOffset, 0.05),
                new ColorTransform(ColorTransformType.Alpha, 0.42),
                new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)
            };
            gf.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1, seq), 100000);
            // Compared with slot 0x0f's second stop, this Light1 stop carries an extra 0.1
            // transform value and the gradient also rotates with the shape.
            gf.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, 0.1, 0.36, null, null, null), 0);
            gf.Scaled = false;
            gf.Angle = 90;

            entry._spPr._lineProperties.Brush = gf;
            result.styleEntries[0x10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null,
                9525, null, null, null, null, null, null, null, null, null);
            result.styleEntries[0x11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null,
                9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            result.styleEntries[0x12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // A new ShapeProperties(false) discards what SetStyleEntry put in _spPr, so only the
            // semi-transparent Light1 fill set next remains.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The chained assignment stores the same object in slots 0x14 and 0x15. A change made
            // through either slot shows up in both.
            result.styleEntries[0x14] =
            result.styleEntries[0x15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null,
                19050, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Transform values are given but no base color. The line brush is then overwritten
            // with a solid Background1 brush, so the outline color comes from that brush.
            ApplyLineProperties(ref entry._spPr, null, 0.35, 0.65, null,
                9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._lineProperties.Brush = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.5, null, null, null, null, null));
            result.styleEntries[0x17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // 9 * 2 gives an 18-point bold text format, double the 9-point size used by the other
            // slots that set one.
            entry._defRPr = new TextFormat(true) { FontSize = 9 * 2, Bold = true };
            // Index 24 is 0x18, the slot between 0x17 and 0x19.
            result.styleEntries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // A round-dot dashed PhColor line with round caps, at the wider 19050 width.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
                19050, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
            result.styleEntries[0x19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x1a] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null,
                9525, null, null, null, null, null, null, null, null, null);
            // The fill is Light1 passed with every transform value null.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null));
            result.styleEntries[0x1b] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            result.styleEntries[0x1c] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The last slot, 0x1d, gets only what SetStyleEntry sets, like slot 0x0e.
            result.styleEntries[0x1d] = entry;

            // At this point all thirty slots and the default marker are set. The ChartStyle goes
            // back to the caller with no further checks.
            return result;
        }
    }
}
