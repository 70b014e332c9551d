/*
 * Builds chart style 386 as a fixed table of 30 style entries plus a default marker, with every
 * color given as a theme, scheme or style color. One local entry is reset through SetStyleEntry
 * before each slot, then adjusted by assigning text format, body properties, fills or outline
 * settings, and then stored in the array. ApplyLineProperties and CreateThemeColorWithTransforms
 * supply most of the outline and color detail, and the unit converter turns EMU text insets into
 * pixels. The array is attached to the ChartStyle only at the end, so the object the caller gets
 * back is already complete.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Takes no input. Each call allocates a new ChartStyle and a new 30-slot array, so editing
		/// the returned style does not change the array of an earlier call.
		/// </summary>
		private static ChartStyle BuildDefaultStyles14()
		{
            // The number 386 goes to the constructor and matches the file name. Every index from 0
            // to 29 is assigned below, so no slot is left null.
            ChartStyle chartStyle = new ChartStyle(386);
            StyleEntry[] styleEntry = new StyleEntry[30];
            // Starts as null and is passed by ref to SetStyleEntry, which can therefore assign the
            // local. Each array slot keeps whatever reference the local holds at the moment it is
            // stored.
            StyleEntry styleEntry1 = null;
            // Used only for the text insets of slots 3 and 4.
            GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter dCell = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.DefaultInternal;
            // Slots 0, 1, 22, 26 and 28 are built the same way: major font, Dark1 with the 0.5/0.5
            // pair, and size 9 text. Every transform pair in this method sums to 1, for example
            // 0.15 with 0.85 or 0.65 with 0.35.
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            // Assigned after SetStyleEntry, so this text format replaces any default text format
            // that call left on the entry.
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[0] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[1] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 2 outline: Dark1 with 0.15/0.85, width 9525, square cap, single line, centered
            // pen and round join. The trailing nulls leave those settings to ApplyLineProperties.
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.15, 0.85, null, 9525, new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            SchemeColor schemeColor = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null);
            SchemeColor schemeColor1 = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.1, 0.9, null, null, null, null);
            // The fill is set after ApplyLineProperties. Because that call takes _spPr by ref and
            // may replace the object, a fill assigned earlier could be lost. The pattern's first
            // color is Dark1 with 0.1/0.9 and its second is plain Light1.
            styleEntry1._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal, schemeColor1, schemeColor);
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[2] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null)), StyleEntryModifier.None);
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // Slot 3 gets new body properties with only insets and autofit. An EMU is 1/914400
            // inch, so at 96 DPI, 19050 EMU is 2 pixels, 38100 EMU is 4 pixels and 65000 EMU is
            // about 6.8 pixels. The left inset is therefore wider than the right.
            styleEntry1._bodyPr = new TextBodyProperties();
            styleEntry1._bodyPr.InsetLeft = dCell.EmusToPixelsFP(65000L);
            styleEntry1._bodyPr.InsetTop = dCell.EmusToPixelsFP(19050L);
            styleEntry1._bodyPr.InsetRight = dCell.EmusToPixelsFP(38100L);
            styleEntry1._bodyPr.InsetBottom = dCell.EmusToPixelsFP(19050L);
            styleEntry1._bodyPr.AutoFit = ChartDefaults.Rect;
            styleEntry[3] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Slot 4 combines a Dark1 0.5/0.5 outline of width 9525 with a Light1 fill that has
            // 0.75 in the fourth transform position. The text uses the major font at size 9.
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry1._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.75, null, null, null));
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // The body properties set no rotation, clipping on both axes, horizontal text,
            // wrapping and a centered anchor. The insets are 36576 EMU (0.04 inch, 3.84 pixels at
            // 96 DPI) and 18288 EMU (0.02 inch, 1.92 pixels).
            styleEntry1._bodyPr = new TextBodyProperties();
            styleEntry1._bodyPr.Rotation = 0;
            styleEntry1._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry1._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            styleEntry1._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            styleEntry1._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            styleEntry1._bodyPr.WrapText = true;
            styleEntry1._bodyPr.InsetLeft = dCell.EmusToPixelsFP(36576L);
            styleEntry1._bodyPr.InsetTop = dCell.EmusToPixelsFP(18288L);
            styleEntry1._bodyPr.InsetRight = dCell.EmusToPixelsFP(36576L);
            styleEntry1._bodyPr.InsetBottom = dCell.EmusToPixelsFP(18288L);
            styleEntry1._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry1._bodyPr.AnchorCentered = new bool?(true);
            styleEntry1._bodyPr.AutoFit = ChartDefaults.Rect;
            styleEntry[4] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Assigned after SetStyleEntry, so the style color built from -1 is the fill reference
            // color that stays on slot 5. Slots 6 and 8 do the same, and slots 7, 9 and 25 do it
            // for the line reference.
            styleEntry1._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            // The two gradient stops both use PhColor. The stop at 100000 carries the 0.6/0.4 pair
            // and the stop at 0 is untransformed. On the OpenXML position scale, 100000 is the
            // full length of the gradient. The angle is 90, the gradient is not scaled, and it
            // rotates with the shape.
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            gradientBrush.GradientStops = new SchemeGradientStop[] { new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 100000), new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null), 0) };
            gradientBrush.Angle = 90;
            gradientBrush.Scaled = false;
            styleEntry1._spPr._fill = gradientBrush;
            styleEntry[5] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry1._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 6 replaces _spPr with the result of CreateSpPr before adding a solid PhColor
            // fill and a Light1 outline of width 9525.
            styleEntry1._spPr = ChartStyle.CreateSpPr();
            styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry[6] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 7 has an outline only: PhColor at width 28575, which is three times the 9525
            // used for most outlines, with a flat cap. No fill is set on this slot.
            styleEntry1._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 28575, new LineCap?(LineCap.Flat), null, null, null, null, null, null, null, null);
            styleEntry[7] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry1._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntry[8] = styleEntry1;
            // The marker belongs to the ChartStyle, not to any entry, so its place between slots 8
            // and 9 has no effect on the array. It is a size-6 circle.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry1._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The same as slot 7, with a round join added.
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 28575, new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry[9] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.15, 0.85, null, 9525, new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), null, null, null, null, null, null);
            // Slot 10 uses no theme font (ThemeFont.None), size 8 text with kerning 1200, and a
            // Dark1 0.15/0.85 outline.
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200
            };
            styleEntry[10] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 11 starts from a new ShapeProperties(false) and gets only a solid,
            // untransformed Dark1 fill. There is no outline call.
            styleEntry1._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            styleEntry1._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null));
            styleEntry[11] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 12 and 18 are identical. Slot 13 differs only in using the 0.5/0.5 pair. Slots
            // 15 and 17 use Text1 in place of Dark1, and slot 15 also has a flat cap.
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.35, 0.65, null, 9525, new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry[12] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.5, 0.5, null, 9525, new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry[13] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry produces. Slots 20, 21 and 29 are the same.
            styleEntry[14] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, 9525, new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry[15] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry1._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            // The default pen is assigned first so that the next lines can set its brush on the
            // new ShapeProperties. No width is given, so the pen's default width applies.
            styleEntry1._spPr._lineProperties = GrapeCity.Drawing.Pen.CreateDefault();
            // These three transforms, in this order, go to the Dark1 line brush of slot 16 only.
            var colTrans = new ColorTransform[] { new ColorTransform(ColorTransformType.LuminanceModulation, 0.05), new ColorTransform(ColorTransformType.LuminanceOffset, 0.95), new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)};
            styleEntry1._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1, colTrans));
            styleEntry[16] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.35, 0.65, null, 9525, new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry[17] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.35, 0.65, null, 9525, new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry[18] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            styleEntry1._spPr = ChartStyle.CreateSpPr();
            // Slot 19 replaces _spPr with the result of CreateSpPr and fills it with Light1
            // carrying 0.5 in the fourth position. It uses no theme font, Dark1 0.65/0.35 text and
            // size 9.
            styleEntry1._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.5, null, null, null));
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[19] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 20 and 21 hold the same reference, so a later change to one entry shows in
            // both.
            styleEntry[21] = (styleEntry[20] = styleEntry1);
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[22] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // No theme color is passed here, so the line color comes from the brush set right
            // after. Setting that brush requires ApplyLineProperties to leave a non-null
            // _lineProperties on the entry.
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, null, 0.35, 0.65, null, 9525, new LineCap?(LineCap.Square), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            // Background1 with 0.5 in the first transform position, on a square-capped,
            // round-joined line of width 9525.
            styleEntry1._spPr._lineProperties.Brush = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.5, null, null, null, null, null));
            styleEntry[23] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            // Slot 24 has the largest text in the set: major font, size 16, bold, zero spacing and
            // explicitly no underline.
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Spacing = 0,
                Underline = TextUnderline.None
            };
            styleEntry[24] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry1._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is a PhColor line of width 19050 (twice 9525) with a round dash and a flat
            // cap.
            ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 19050, new LineCap?(LineCap.Flat), null, null, null, new DashStyle?(DashStyle.RoundDash), null, null, null, null);
            styleEntry[25] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[26] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 27 starts from a new ShapeProperties(false) and gets only a solid Light1 fill.
            styleEntry1._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry[27] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry1._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry[28] = styleEntry1;
            ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry[29] = styleEntry1;
            // The array is attached only after all 30 slots are assigned.
            chartStyle.styleEntries = styleEntry;
            return chartStyle;
        }
	}
}
