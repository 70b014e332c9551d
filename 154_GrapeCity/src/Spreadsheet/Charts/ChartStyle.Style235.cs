/*
 * Builds one fixed chart style as a ChartStyle numbered 235: a circle marker of size 8 plus a
 * 30-slot table of StyleEntry objects, each holding text, line, fill and body settings. Every slot
 * is built the same way: SetStyleEntry is called by ref on one shared local with a font role, a
 * text color and modifier flags. ApplyLineProperties, a direct fill brush or a TextFormat then
 * refines that entry before it is stored. Two pairs of slots, 5/6 and 20/21, hold the same object.
 * The table is attached only after every slot is filled.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Takes no input and builds a new ChartStyle on each call, so every caller gets its own
		/// instance rather than a shared one.
		/// </summary>
		private static ChartStyle CreateDefaultStyle23()
		{
			// The constructor receives 235; nothing else in this method reads that value.
			ChartStyle chartStyle = new ChartStyle(235);
			// The default marker is set through the fields directly, giving a circle of size 8.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 8
			};
			// The length 30 fixes how many entries the style carries; every index from 0 to 29 is
			// assigned below, so no slot is left null when the array is attached.
			StyleEntry[] array = new StyleEntry[30];
			// One local serves all 30 slots. It starts null and is passed to SetStyleEntry by ref,
			// which is how each slot's entry reaches this variable before it is adjusted and
			// stored.
			StyleEntry styleEntry = null;
			// Slot 0 uses the minor font and a Text1 color with the transform pair 0.65/0.35. It
			// is the only slot whose text is set to all capitals.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// FontSize 9.0 and Kerning 1200 recur in every TextFormat in this method, except that
			// slot 24 uses size 20.0.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			array[0] = styleEntry;
			// Slot 1 keeps slot 0's text color and adds a Text1 outline with the pair 0.15/0.85 at
			// width 9525, square cap, single line, left alignment and miter join.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Left), new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			// Bold, caps, spacing, height normalization and baseline are set explicitly to off or
			// zero here rather than left unset.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			array[1] = styleEntry;
			// Slot 2 combines AllowNoFillOverride and AllowNoLineOverride with a bitwise OR, so
			// both flags apply; slots 20 and 21 use the same pair.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Left), new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			// The fill is assigned after ApplyLineProperties, which takes _spPr by ref. This line
			// needs _spPr to be non-null once that call returns.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			// Slot 3 uses the Text1 pair 0.75/0.25 and only adds a vertically centered anchor on a
			// fresh TextBodyProperties. No shape properties are set for it.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			array[3] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
			// _spPr is replaced with a new ShapeProperties(false) rather than refined, so anything
			// SetStyleEntry placed there is discarded before the Dark1 fill with the pair
			// 0.15/0.85 is applied.
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.15), new double?(0.85), null, null, null, null));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// The insets keep a 2:1 ratio: 3.84 on the left and right, 1.92 on the top and bottom.
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			array[4] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slots 5 and 6 set a fill color through _fillRef, a style color built from -1, while
			// the direct fill uses the PhColor theme color.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
			// The chained assignment stores one object in both slot 6 and slot 5. A later change
			// made through either index shows in the other, so give each slot its own entry before
			// changing one separately.
			StyleEntry[] array2 = array;
			int num = 5;
			StyleEntry styleEntry2;
			array[6] = (styleEntry2 = styleEntry);
			array2[num] = styleEntry2;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, new double?(38100.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[7] = styleEntry;
			// Slot 8 repeats slot 5's fill setup but is a separate object, unlike slots 5 and 6.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
			array[8] = styleEntry;
			// Slot 9 matches slot 7 except that its width is 9525 instead of 38100.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[9] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Only color, transforms and width are passed here, so cap, line style, alignment and
			// join are left null for slot 10.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			// Slot 11 pairs a mid-tone 0.5/0.5 Text1 outline with a Dark1 fill using the 0.75/0.25
			// pair. As in slot 2, the fill is set after the outline call.
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null));
			array[11] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slots 12 and 17 are built the same way: a 0.5/0.5 Text1 line with RoundDash. They
			// are the only slots that pass a dash style.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, new DashStyle?(DashStyle.RoundDash), null, null, null, null);
			array[12] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[13] = styleEntry;
			// Slot 14 keeps exactly what SetStyleEntry produced, and so does slot 29.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			array[14] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slots 15 and 16 share cap, line style, alignment and join. Only the transform pair
			// differs, 0.15/0.85 against 0.05/0.95.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Left), new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[15] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Left), new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[16] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, new DashStyle?(DashStyle.RoundDash), null, null, null, null);
			array[17] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 18 uses the pair 0.35/0.65 with no cap or join. Slot 23 uses the same pair but
			// adds a miter join.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			array[18] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Slots 19 and 24 take their body properties from CreateTextBodyProperties instead of
			// building them field by field as slots 3 and 4 do.
			styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
			array[19] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// As with slots 5 and 6, slots 20 and 21 become one shared object carrying both
			// override flags and nothing beyond what SetStyleEntry set.
			StyleEntry[] array3 = array;
			int num2 = 20;
			StyleEntry styleEntry3;
			array[21] = (styleEntry3 = styleEntry);
			array3[num2] = styleEntry3;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// In slot 22 the text format is set before the outline, which reverses slot 1's order.
			// ApplyLineProperties only receives _spPr, so the order does not change the result.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Left), new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[22] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[23] = styleEntry;
			// Slot 24 is the only entry that selects ThemeFont.Major.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 20.0,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			// Unlike slot 1, which shares its explicit bold, caps and baseline settings, this
			// entry also gets CreateTextBodyProperties, as slot 19 does.
			styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
			array[24] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 25 follows slot 7's line settings at width 19050, which is twice 9525 and half
			// of slot 7's 38100.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, new double?(19050.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Miter), null, null, null, null, null);
			array[25] = styleEntry;
			// Slots 26 and 28 are built the same way: the 0.65/0.35 text color and a 9.0
			// TextFormat, with no line, fill or body settings.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			// Slot 27 combines a 0.5/0.5 Text1 outline with a plain Light1 fill that has no
			// transforms.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
			array[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[28] = styleEntry;
			// Slot 29 is the last index. Leaving it out would leave a null at the end of the
			// table.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The field takes this array reference itself, and the method sets it only after all
			// 30 slots are filled.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
