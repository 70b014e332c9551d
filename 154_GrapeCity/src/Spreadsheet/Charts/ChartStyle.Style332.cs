/*
 * Builds one fixed chart style preset and returns it with a circle default marker and a full table
 * of thirty style entries. A single local StyleEntry variable is reset by SetStyleEntry, adjusted
 * through ApplyLineProperties and direct field writes, then stored into the next array slot, so
 * each slot must be stored before the next reset. Slots 5 and 6, and slots 20 and 21, each hold
 * one shared object. Every call allocates a new ChartStyle and a new array, and the array is
 * attached to the style only at the end.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
		/// <summary>
		/// Takes no input and has no branches, so it yields the same table on every call; an entry
		/// is identified only by its slot index, so moving a block to another index changes what
		/// that index describes.
		/// </summary>
		private static ChartStyle CreateDefaultStyle29()
		{
			ChartStyle chartStyle = new ChartStyle(332);
			// Circle of size 5, written to the private fields directly; it is set apart from the
			// entry table.
			chartStyle.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 5
			};
			// Fixed length 30; the code below fills indices 0 through 29 with none skipped, so no
			// slot is left null in the returned table.
			StyleEntry[] styleEntryArray = new StyleEntry[30];
			// Starts as null, so the first SetStyleEntry call, which takes the variable by ref,
			// must supply the object; otherwise the _defRPr write that follows would hit a null
			// reference.
			StyleEntry styleEntry = null;
			// Entry 0 uses the major font with a Text1 color transformed by the pair 0.65 and
			// 0.35; that pair recurs in most major-font entries (1, 10, 19, 22, 24, 26, 28), and
			// every transform pair in this method sums to one.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// The text format is replaced after SetStyleEntry rather than passed to it; entries 0
			// and 2 use size 10, entry 24 uses 14, and every other text format here uses 9.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 10,
				Kerning = 1200
			};
			// The slot keeps a reference, not a copy, since StyleEntry is a class; later writes
			// through styleEntry would reach this slot too unless SetStyleEntry, which takes the
			// variable by ref, puts a different object in it.
			styleEntryArray[0] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Text1 line with pair 0.15/0.85, width 9525, square cap, single line style, centered
			// pen and round join; the trailing nulls leave the dash style and later options unset.
			// Entries 2, 10 and 15 repeat this set exactly, and 12, 13, 16, 17, 18 and 23 repeat
			// it with other pairs.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styleEntryArray[1] = styleEntry;
			// Only entry 2 and the shared entry in slots 20 and 21 carry the AllowNoFillOverride
			// and AllowNoLineOverride modifiers; all others pass None.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// The fill is written only after ApplyLineProperties has run on _spPr, so the shape
			// properties that call may have created or replaced are the ones that receive it.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 10,
				Kerning = 1200
			};
			styleEntryArray[2] = styleEntry;
			// Entry 3 uses the 0.75/0.25 pair instead of 0.65/0.35 and sets only the vertical
			// anchor on a fresh body-properties object.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntryArray[3] = styleEntry;
			// Entry 4 builds its font color and line on Dark1 rather than Text1; the line gets
			// only color transforms, with no width, cap or join, and the fill is Light1.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, null, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			// Body settings are built by hand here rather than through CreateTextBodyProperties,
			// as entries 19 and 24 do; insets are 3.84 left and right and 1.92 top and bottom, so
			// horizontal padding is twice the vertical.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			// AnchorCentered is nullable, so wrapping true sets it explicitly instead of leaving
			// it unset.
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			styleEntryArray[4] = styleEntry;
			// Entries 5 through 9 pass 1 as the second index where every other entry passes 0, and
			// each gives its fill reference, line reference or both a style color built from -1.
			SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// One object fills both slots, so a change made through either slot after this method
			// returns shows in the other.
			styleEntryArray[5] = styleEntryArray[6] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Line color comes from PhColor with no transform pair; width 28575 is three times the
			// 9525 used elsewhere, with flat cap and round join.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[7] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 8 sets both references and gives the line only a width of 9525, with no cap or
			// join.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525), null, null, null, null, null, null, null, null, null);
			styleEntryArray[8] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 9 matches entry 7 except for width 9525, one third of entry 7's 28575.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[9] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Entry 10 repeats entry 1's line and text settings, then assigns Brush.Empty to the
			// fill after the line call, so the empty brush is what remains.
			styleEntry._spPr._fill = Brush.Empty;
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styleEntryArray[10] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entry 11 draws its line and solid fill with the same 0.65/0.35 pair but on different
			// theme colors, Text1 for the line and Dark1 for the fill.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(9525), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			styleEntryArray[11] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[12] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[13] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Entries 14 and 29 replace the whole shape-properties object with
			// CreateNoFillShapeProperties instead of applying line settings, dropping whatever
			// SetStyleEntry had placed in that field.
			styleEntry._spPr = ChartStyle.CreateNoFillShapeProperties();
			styleEntryArray[14] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[15] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Entry 16 uses the pair 0.05/0.95, the most extreme split in this method.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[16] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.75, 0.25, null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[17] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.35, 0.65, null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[18] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			// Entries 19 and 24 take their body settings from CreateTextBodyProperties and set no
			// body field by hand.
			styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
			styleEntryArray[19] = styleEntry;
			// Nothing beyond SetStyleEntry is applied to this entry before it is stored.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			styleEntryArray[20] = styleEntryArray[21] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styleEntryArray[22] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[23] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Entry 24 constructs its text format with false, where every other text format here
			// uses true, and sets Bold, Spacing and Baseline explicitly alongside size 14.
			styleEntry._defRPr = new TextFormat(false)
			{
				FontSize = 14,
				Bold = false,
				Kerning = 1200,
				Spacing = 0,
				Baseline = 0
			};
			styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
			styleEntryArray[24] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 25 uses width 19050, twice 9525, with a flat cap and a RoundDot dash passed in
			// the eleventh argument position; no join is given.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050), new LineCap?(LineCap.Flat), null, null, null, new DashStyle?(DashStyle.RoundDot), null, null, null, null);
			styleEntryArray[25] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styleEntryArray[26] = styleEntry;
			// Entry 27 uses a plain Dark1 font color and a Light1 fill, with a Text1 line at
			// 0.15/0.85 and width 9525 but no cap, style or join.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntryArray[27] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styleEntryArray[28] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._spPr = ChartStyle.CreateNoFillShapeProperties();
			styleEntryArray[29] = styleEntry;
			// The table is attached only after all thirty slots are filled, so the style object
			// never holds a partly built array.
			chartStyle.styleEntries = styleEntryArray;
			return chartStyle;
		}
    }
}
