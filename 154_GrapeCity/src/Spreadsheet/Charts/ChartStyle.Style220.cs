/*
 * Builds one built-in chart style, numbered 220, as a fixed table of 30 style entries plus a
 * default marker. The single method fills the table slot by slot, always in the same pattern.
 * First `SetStyleEntry` resets the shared `styleEntry` variable through `ref`. Then optional line
 * properties, fill, text format or reference colours are applied to that entry. Finally it is
 * stored at its index. Each index from 0 to 29 is assigned once, and the finished array is
 * attached to the style only after the last slot is written.
 */
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a fully populated style with no nulls in its table. Slots 5 and 6 hold one
		/// shared object, and so do slots 20 and 21.
		/// </summary>
		static ChartStyle CreateDefaultStyle90()
		{
			ChartStyle obj = new ChartStyle(220);
			// The size must stay 30 because every index up to 29 is written below. Adding a slot
			// means growing this array first.
			StyleEntry[] c = new StyleEntry[30];
			// This variable is reused for every slot and passed by ref to `SetStyleEntry`, so that
			// call can replace it before each slot is configured. Any edit made after a slot is
			// stored must go through the array, not this variable.
			StyleEntry styleEntry = null;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// Slot 0 is the only 9-point entry with bold text. Slot 24 is the other bold entry, at
			// 16 points.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Bold = true,
				Kerning = 1200
			};
			c[0] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// `ApplyLineProperties` takes the shape properties by ref, so the entry's `_spPr` is
			// first read into a local variable.
			ShapeProperties spPr = styleEntry._spPr;
			// Slots 1, 2, 15, 22 and 3's neighbours differ here. Slots 1, 2, 15 and 22 all receive
			// exactly this argument list: `Text2` with the pair 0.15/0.85, 9525, and round cap and
			// join.
			ChartStyle.ApplyLineProperties(ref spPr, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.15d), new double?(0.85d), null, new double?(9525d), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200,
				Baseline = 0d
			};
			c[1] = styleEntry;
			// Slot 2 is the only entry whose modifier is not `None`. It combines both override
			// flags with a bitwise OR.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ShapeProperties spPr2 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr2, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.15d), new double?(0.85d), null, new double?(9525d), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// The fill is set after the line properties, writing straight to the entry's `_spPr`
			// instead of the local copy.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[2] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[3] = styleEntry;
			// Slot 4 is the only entry using `ThemeFont.MinorMajor`. It is also one of only two
			// slots whose font colour is not plain `Text2`; here that colour is `Dark2` with a
			// single 0.75 transform value.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.MinorMajor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, new double?(0.75d), null, null, null, null, null)), StyleEntryModifier.None);
			ShapeProperties spPr3 = styleEntry._spPr;
			// Only the colour and the two values 0.25/0.75 are passed here. Every later line
			// option is left null.
			ChartStyle.ApplyLineProperties(ref spPr3, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25d), new double?(0.75d), null, null, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			// Only slot 4 gets its own text body. It is created fresh before AutoFit is set, so the
			// change does not touch any shared default.
			styleEntry._bodyPr = ChartStyle.CreateDefaultTextBody();
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			c[4] = styleEntry;
			// Slots 5 through 9 pass 0, 3, 2 to `SetStyleEntry`, while every other slot passes 0,
			// 0, 0.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// The fill reference gets a style colour built from -1. Slot 8 repeats this, while
			// slots 7, 9 and 25 apply the same call to the line reference instead.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			StyleEntry[] array = c;
			int num = 5;
			StyleEntry styleEntry2;
			// Both indices receive the same object. Changing `c[5]` later would therefore also
			// change `c[6]`.
			c[6] = (styleEntry2 = styleEntry);
			array[num] = styleEntry2;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ShapeProperties spPr4 = styleEntry._spPr;
			// Slots 7 and 9 set up the line identically except for the value in this position:
			// 31750 here and 9525 in slot 9.
			ChartStyle.ApplyLineProperties(ref spPr4, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(31750d), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			c[7] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ShapeProperties spPr5 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr5, new SchemeThemeColors?(SchemeThemeColors.Light2), null, null, null, new double?(12700d), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			c[8] = styleEntry;
			// The default marker is a circle of size 6. It is stored on the style object itself
			// rather than in the table, so its position among the slots has no effect.
			obj.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ShapeProperties spPr6 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr6, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525d), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			c[9] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr7 = styleEntry._spPr;
			// Slot 10 passes only the colour pair and 9525. It leaves cap, style, alignment and
			// join null, unlike slot 1.
			ChartStyle.ApplyLineProperties(ref spPr7, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.15d), new double?(0.85d), null, new double?(9525d), null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[10] = styleEntry;
			// Slot 11 is the only entry whose font colour is untransformed `Dark1` instead of
			// `Text2`.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ShapeProperties spPr8 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr8, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65d), new double?(0.35d), null, new double?(9525d), null, null, null, null, null, null, null, null, null);
			// The fill reuses the values 0.65 and 0.35 from the line above, but on `Dark1` rather
			// than `Text1`.
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65d), new double?(0.35d), null, null, null, null));
			c[11] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr9 = styleEntry._spPr;
			// Slots 12, 17 and 23 are identical dotted-line entries: `Text2` with 0.6/0.4 and
			// 9525. None of them has a text format.
			ChartStyle.ApplyLineProperties(ref spPr9, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.6d), new double?(0.4d), null, new double?(9525d), null, null, null, null, new DashStyle?(DashStyle.Dot), null, null, null, null);
			c[12] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr10 = styleEntry._spPr;
			// Only one transform value, 0.75, is passed here; the second position stays null.
			ChartStyle.ApplyLineProperties(ref spPr10, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.75d), null, null, new double?(9525d), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			c[13] = styleEntry;
			// Slot 14 keeps whatever `SetStyleEntry` produces, with no further properties. Slots
			// 20, 21 and 29 do the same.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			c[14] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr11 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr11, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.15d), new double?(0.85d), null, new double?(9525d), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			c[15] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr12 = styleEntry._spPr;
			// Slot 16 passes the lightest pair in the table, 0.05/0.95, with no further line
			// options.
			ChartStyle.ApplyLineProperties(ref spPr12, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.05d), new double?(0.95d), null, null, null, null, null, null, null, null, null, null, null);
			c[16] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr13 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr13, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.6d), new double?(0.4d), null, new double?(9525d), null, null, null, null, new DashStyle?(DashStyle.Dot), null, null, null, null);
			c[17] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr14 = styleEntry._spPr;
			// Slot 18 uses the pair 0.35/0.65 with 9525 and nothing else.
			ChartStyle.ApplyLineProperties(ref spPr14, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.35d), new double?(0.65d), null, new double?(9525d), null, null, null, null, null, null, null, null, null);
			c[18] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[19] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			StyleEntry[] array2 = c;
			int num2 = 20;
			// As with slots 5 and 6, indices 20 and 21 share one object.
			c[21] = (styleEntry2 = styleEntry);
			array2[num2] = styleEntry2;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr15 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr15, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.15d), new double?(0.85d), null, new double?(9525d), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[22] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr16 = styleEntry._spPr;
			ChartStyle.ApplyLineProperties(ref spPr16, new SchemeThemeColors?(SchemeThemeColors.Text2), new double?(0.6d), new double?(0.4d), null, new double?(9525d), null, null, null, null, new DashStyle?(DashStyle.Dot), null, null, null, null);
			c[23] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// Slot 24 has the largest font in the table, 16 points, and is bold. All other text
			// formats here use 9 points.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 16d,
				Bold = true,
				Kerning = 1200
			};
			c[24] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ShapeProperties spPr17 = styleEntry._spPr;
			// Slot 25 passes 19050 and an explicit `DashStyle.None`. It is the only entry that
			// sets the dash option to `None` rather than leaving it null.
			ChartStyle.ApplyLineProperties(ref spPr17, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050d), new LineCap?(LineCap.Flat), null, null, null, new DashStyle?(DashStyle.None), null, null, null, null);
			c[25] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[26] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ShapeProperties spPr18 = styleEntry._spPr;
			// Slot 27 draws its line from `Text1` rather than `Text2`, and below it gets a
			// `Light1` fill, like slot 4.
			ChartStyle.ApplyLineProperties(ref spPr18, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15d), new double?(0.85d), null, new double?(9525d), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			c[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9d,
				Kerning = 1200
			};
			c[28] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			c[29] = styleEntry;
			// The table is attached only after index 29 is written, so the returned style never
			// holds a partly filled array.
			obj.styleEntries = c;
			return obj;
		}
	}
}
