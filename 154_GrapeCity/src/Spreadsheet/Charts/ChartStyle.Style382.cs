/*
 * Builds one complete chart style with id 382: a 30-slot table of style entries plus a default
 * marker. Each slot is made the same way. SetStyleEntry reseeds the shared styleEntry variable
 * with the minor theme font and a font color, and the later steps then write fields of that object
 * (line, fill, text format, text body, effects, reference colors) before it is stored at a fixed
 * index. SetStyleEntry must run first for each slot, since every following step writes into the
 * object it leaves in styleEntry. The table is attached to the style only after all thirty slots
 * are written, and the style is then returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;


namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Builds a new ChartStyle on each call. The only outside state it reads is the default
		/// unit converter, which is used for text insets.
		/// </summary>
		private static ChartStyle BuildDefaultStyle14()
		{
			// 382 is passed to the constructor as given; the 14 in the method name is not passed
			// anywhere.
			var chartStyle = new ChartStyle(382);

            // Size 30 matches the highest index written below, 29. Every slot from 0 to 29 is
            // assigned, so adding an entry means growing this array too.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts null and is passed by ref to each SetStyleEntry call, which leaves in it the
            // entry to fill in next; the same variable serves all thirty slots.
            StyleEntry styleEntry = null;

            // Used only for the text-body insets, which are given in EMUs and converted; the
            // numbers passed to the line calls below are not converted.
            var converter = UnitConverter.DefaultInternal;
            

            // Slot 0 is text only: font color Text1 with the pair 0.5/0.5 and FontSize 9, with no
            // line or fill set here. Slots 26 and 28 repeat exactly these steps.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[0] = styleEntry;

            // Slot 1 adds a Text1 line to slot 0's text settings, and slot 22 is built from the
            // same arguments. Each number pair given to the color helpers in this method adds up
            // to 1, for example 0.25 and 0.75 here.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));

            
            // 19050 is twice the 9525 used by most line calls below.
            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.25, 0.75, null,
                19050,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[1] = styleEntry;

            // Slot 2: Dark1 text with a thin Text1 line and a Background1 solid fill.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.15, 0.85, null,
                9525,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            // The fill is written after ApplyLineProperties, which receives _spPr by ref and so
            // can replace it. A fill set before that call could end up on an object the entry no
            // longer holds.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[2] = styleEntry;

            // Slot 3 sets no line or fill, only text and a text body with insets.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntry._bodyPr = new TextBodyProperties();

            TextBodyProperties textBodyProperties = styleEntry._bodyPr;

            // The insets are in EMUs, at 12,700 per point: 65000 ≈ 5.12 pt on the left, 19050 =
            // 1.5 pt at top and bottom, and 38100 = 3 pt on the right, so the left margin is the
            // widest.
            textBodyProperties.InsetLeft = converter.EmusToPixelsFP(65000);
            textBodyProperties.InsetTop = converter.EmusToPixelsFP(19050);
            textBodyProperties.InsetRight = converter.EmusToPixelsFP(38100);
            textBodyProperties.InsetBottom = converter.EmusToPixelsFP(19050);

            // AutoFit takes ChartDefaults.Rect here and again for slot 4.
            textBodyProperties.AutoFit = ChartDefaults.Rect;

            entries[3] = styleEntry;

            // Slot 4: text on a Light1 fill with a Dark1 line. This ApplyLineProperties call uses
            // the longer argument list, with only the 0.5/0.5 pair set and every trailing argument
            // null.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Dark1,
                0.5, 0.5, null, null, null, null, null, null, null, null, null, null, null);

            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntry._bodyPr = new TextBodyProperties();

            // Repointed to slot 4's new body, so the writes below do not land on slot 3's body,
            // which the variable still referenced.
            textBodyProperties = styleEntry._bodyPr;

            // Rotation, overflow, orientation and wrapping are written explicitly here, unlike
            // slot 3, which leaves them as the TextBodyProperties constructor sets them.
            textBodyProperties.Rotation = 0.0;
            textBodyProperties.SpaceFirstLastParagraph = true;
            textBodyProperties.HorizontalOverflowValue = TextOverflowType.Clip;
            textBodyProperties.VerticalOverflowValue = TextOverflowType.Clip;
            textBodyProperties.VerticalText = TextOrientation.Horizontal;
            textBodyProperties.WrapText = true;

            // At 914,400 EMUs per inch, 36576 is 0.04 in on the left and right and 18288 is 0.02
            // in at top and bottom, so these insets are symmetric, unlike slot 3's.
            textBodyProperties.InsetLeft = converter.EmusToPixelsFP(36576);
            textBodyProperties.InsetTop = converter.EmusToPixelsFP(18288);
            textBodyProperties.InsetRight = converter.EmusToPixelsFP(36576);
            textBodyProperties.InsetBottom = converter.EmusToPixelsFP(18288);

            textBodyProperties.AnchorAlignment = VerticalAlignment.Center;
            textBodyProperties.AnchorCentered = true;

            textBodyProperties.AutoFit = ChartDefaults.Rect;

            entries[4] = styleEntry;

            // Slot 5: a patterned fill with an inner shadow, both in PhColor.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            // The effect and fill references get a style color made from -1 instead of a theme
            // color; slot 6 sets only the fill reference this way.
            styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            // Only the color and the value 9525 are given; the other line arguments are null.
            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Light1,
                null, null, null,
                9525,
                null,
                null,
                null,
                null);

            // The first color is PhColor with the 0.2/0.8 pair; the second is PhColor through the
            // same helper with no numbers.
            styleEntry._spPr._fill = new PatternBrush(
                GrapeCity.Drawing.PatternType.LightUpwardDiagonal,
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8),
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor));

            // Each slot gets its own effects list, and slot 6 builds another below. The two never
            // share a collection, so editing one slot's effects leaves the other alone.
            var effects = new DynamicArray<Effect>(0);

            var innerShadowEffect = new InnerShadowEffect();

            // Radius 12.0 and the PhColor color are the only shadow settings written; all others
            // keep InnerShadowEffect's defaults.
            innerShadowEffect.Radius = 12.0;
            innerShadowEffect.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);

            effects.Add(innerShadowEffect);

            styleEntry._spPr._effects = effects;

            entries[5] = styleEntry;

            // Slot 6 has the same look as slot 5, but with a solid PhColor fill instead of the
            // pattern and no effect reference color.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            // A new shape-properties object replaces whatever SetStyleEntry left in _spPr, so the
            // fill and line are written onto a fresh one. Slots 5 and 8 skip this and keep the
            // seeded object.
            styleEntry._spPr = CreateSpPr();

            // Here the fill is set before ApplyLineProperties, the reverse of the other slots.
            // Because that call gets _spPr by ref, any reordering must keep the fill on the object
            // the entry finally holds.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Light1,
                null, null, null,
                9525,
                null,
                null,
                null,
                null);

            effects = new DynamicArray<Effect>(0);

            innerShadowEffect = new InnerShadowEffect();

            innerShadowEffect.Radius = 12.0;
            innerShadowEffect.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);

            effects.Add(innerShadowEffect);

            styleEntry._spPr._effects = effects;

            entries[6] = styleEntry;

            // Slot 7 is line only: PhColor with 28575, three times 9525, and square caps. The line
            // reference gets the -1 style color.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.PhColor,
                null, null, null,
                28575,
                LineCap.Square,
                null, null,
                null);

            entries[7] = styleEntry;

            // Slot 8 is like slot 6 without the inner shadow and without replacing _spPr first.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Light1,
                null, null, null,
                9525,
                null,
                null,
                null,
                null);

            styleEntry._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));

            entries[8] = styleEntry;

            // Set on the style itself, not on any slot, so its place between slots 8 and 9 does
            // not matter; the marker is a circle of size 6.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            // Slot 9 repeats slot 7 and adds a round line join as the last argument.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.PhColor,
                null, null, null,
                28575,
                LineCap.Square,
                null, null,
                LineJoin.Round);

            entries[9] = styleEntry;

            // Slot 10: text in Text1 with 0.65/0.35 over a thin Text1 line, with FontSize 9.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.15, 0.85, null,
                9525,
                null,
                null,
                null,
                null);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[10] = styleEntry;

            // Slot 11: Dark1 text, with a Text1 line and a Dark1 fill that both use the 0.65/0.35
            // pair.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.65, 0.35, null, 9525,
                null,
                null,
                null,
                null);

            styleEntry._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));

            entries[11] = styleEntry;

            // Slots 12, 13, 17 and 18 are all Text1 lines with round caps and joins, differing
            // only in the pair. They use 0.35/0.65, 0.65/0.35, 0.75/0.25 and 0.35/0.65 again, so
            // slots 12 and 18 get identical arguments.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.35, 0.65, null, 9525,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            entries[12] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.65, 0.35, null, 9525,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            entries[13] = styleEntry;

            // Slot 14 is only the seeded Dark1 text entry, with nothing added; slot 29 is the
            // same.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            entries[14] = styleEntry;

            // Slots 15 and 16 start from identical calls; slot 16 then has its line color's
            // transforms replaced.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);

            entries[15] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);

            // These three transforms are written onto the line brush's color after
            // ApplyLineProperties and replace whatever transform list that color held. The cast
            // expects the call to have left a SolidColorBrush; any other brush type throws
            // InvalidCastException.
            var colorTransforms = new ColorTransform[3]
            {
                new ColorTransform(ColorTransformType.Alpha, 0.05),
                new ColorTransform(ColorTransformType.Tint, 0.95),
                new ColorTransform(ColorTransformType.Tint, 0.1)
            };

            ((SolidColorBrush)styleEntry._spPr._lineProperties.Brush).color.Transforms = colorTransforms;

            entries[16] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.75, 0.25, null, 9525,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            entries[17] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.35, 0.65, null, 9525,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            entries[18] = styleEntry;

            // Slot 19: text only, in Text1 with 0.65/0.35 and FontSize 9.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[19] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            // The chained assignment stores one object in both slot 20 and slot 21, so a change
            // made through either slot shows in the other.
            entries[20] = entries[21] = styleEntry;

            // Slot 22 repeats slot 1's arguments.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.25, 0.75, null, 19050,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[22] = styleEntry;

            // Slot 23: the line color is passed as null, and the brush is set afterwards to a
            // fixed RGB color.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                null,
                0.35, 0.65, null,
                9525,
                LineCap.Round,
                null, null,
                LineJoin.Round);

            // 0xD9D9D9 gives red, green and blue each the value 0xD9 (217). This overwrites the
            // brush that ApplyLineProperties set, so the null color above has no effect on the
            // result.
            styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));

            entries[23] = styleEntry;

            // Slot 24 is the only entry with FontSize 18, bold and all caps.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));

            // Spacing reuses the DEFAULT_GAP_WIDTH constant, so changing that constant changes
            // this spacing too.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 18,
                Bold = true,
                Capitalization = TextCaps.All,
                Spacing = DEFAULT_GAP_WIDTH
            };

            entries[24] = styleEntry;

            // Slot 25 is like slot 7, but with 19050 and with a round-dash style as an extra last
            // argument.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.PhColor,
                null, null, null,
                19050,
                LineCap.Square,
                null, null,
                null,
                DashStyle.RoundDash);

            entries[25] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[26] = styleEntry;

            // Slot 27: Dark1 text with a 0.15/0.85 Text1 line on a Light1 fill. It has the same
            // shape as slot 2, except that slot 2's line also sets caps, style, alignment and
            // join, and slot 2's fill is Background1.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(
                ref styleEntry._spPr,
                SchemeThemeColors.Text1,
                0.15, 0.85, null,
                9525,
                null,
                null,
                null,
                null);

            styleEntry._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            entries[27] = styleEntry;

            // Slot 28 takes the same steps as slots 0 and 26.
            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            entries[28] = styleEntry;

            SetStyleEntry(
                ref styleEntry,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            entries[29] = styleEntry;


            // Assigned only once the table is complete, so the style never holds a partly built
            // array.
            chartStyle.styleEntries = entries;
            
            return chartStyle;

		}
	}
}
