/*
 * Builds one built-in chart style: a ChartStyle constructed with 400, a default circle marker of
 * size 5, and a table of 30 StyleEntry objects indexed 0 to 29 that is stored in styleEntries just
 * before the style is returned. Each slot is built the same way. SetStyleEntry first sets up the
 * shared local styleEntry with the minor theme font and a text color. Line, fill, text-run and
 * text-body settings are then layered on, and the reference is stored in the array.
 */
#nullable disable
using System;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using pres = GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Takes no input and reads no instance state; the only outside value it uses is
		/// UnitConverter.DefaultInternal, which decides the pixel values of the slot 4 text insets.
		/// Each call constructs a new ChartStyle.
		/// </summary>
		private static ChartStyle CreateDefaultStyle84()
		{
			// The object is incomplete until styleEntries is assigned just before return, and
			// nothing reads it in between.
			ChartStyle chartStyle = new ChartStyle(400);
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 5
			};
			// Thirty slots, filled below in index order; every index from 0 to 29 gets a value, so
			// none is left null. Slots are addressed only by position, so moving an assignment
			// changes what that index resolves to.
			StyleEntry[] array = new StyleEntry[30];
			// One local is reused for every slot and passed by ref to SetStyleEntry before each
			// slot is built. The array stores whatever object it refers to at the moment of
			// assignment.
			StyleEntry styleEntry = null;
			// Read once so all four slot 4 insets are converted with the same converter.
			UnitConverter defaultInternal = UnitConverter.DefaultInternal;
			// Slot 0: text color is Text1 with the transform pair 0.65 and 0.35, the color most
			// text-bearing slots here use, and a 9-point run format.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// _defRPr is assigned after SetStyleEntry, so it replaces anything that call left in
			// the field.
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[0] = styleEntry;
			// Slot 1 has the same text as slot 0. It adds a Text1 line with transform pair
			// 0.15/0.85, value 9525, round caps and joins, single style and centered pen
			// alignment.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[1] = styleEntry;
			// Slot 2 uses plain Text1 text, both AllowNoFill and AllowNoLine override flags, the
			// slot 1 line, a Background1 fill and 10-point text instead of 9.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// The fill is written after ApplyLineProperties, so it sits on the _spPr that call
			// produced.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 10.0
			};
			array[2] = styleEntry;
			// Slot 3 repeats slot 0's settings but is built as a separate entry.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[3] = styleEntry;
			// Slot 4 uses Dark1 rather than Text1 for text and line and a Light1 fill. It is the
			// only slot given text-body properties.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, null, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			// No rotation, horizontal text that wraps, overflow clipped in both directions, and
			// content anchored to the vertical center.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = pres.TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// Insets are EMU values converted to pixels by the shared converter. Left and right
			// use 36576, exactly twice the 18288 used for top and bottom. Horizontal padding is
			// therefore double the vertical padding whatever scale the converter applies.
			styleEntry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = true;
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			// Slots 5 and 6 get a fill reference color from CreateStyleColor(-1), a new _spPr and
			// a solid PhColor fill.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// No line properties are applied to this slot, so _spPr comes from CreateSpPr() here
			// before the fill is set on it.
			styleEntry._spPr = ChartStyle.CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// The chained assignment puts one object in both slots, so a later change made through
			// array[5] is also seen through array[6].
			array[5] = (array[6] = styleEntry);
			// Slots 7 and 9 are built identically: a line reference color from
			// CreateStyleColor(-1), a PhColor line with value 28575, flat caps, round joins, and
			// no fill.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[7] = styleEntry;
			// Slot 8 gets a fill reference color, a Light1 line with value 9525, and a PhColor
			// fill set after the line.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[8] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[9] = styleEntry;
			// Slot 10 is like slot 1 but passes only color, transforms and 9525 for the line,
			// leaving cap, style, alignment and join null.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[10] = styleEntry;
			// Slot 11 has Dark1 text, a Text1 line at 0.65/0.35 and a solid Dark1 fill using the
			// same transform pair.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null));
			array[11] = styleEntry;
			// Slots 12, 13, 17 and 18 differ only in their line's Text1 transform pair: 0.35/0.65,
			// 0.65/0.35, 0.75/0.25 and 0.35/0.65 again. Every transform pair in this method sums
			// to 1.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[12] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[13] = styleEntry;
			// Slot 14 holds only what SetStyleEntry sets: Text1 text with no line, fill or run
			// format added.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			array[14] = styleEntry;
			// Slots 15 and 16 are identical to each other. They share slot 1's line settings but
			// keep plain Text1 text and no run format.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[15] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[16] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.75), new double?(0.25), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[17] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[18] = styleEntry;
			// Slot 19 matches slot 0.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[19] = styleEntry;
			// Slots 20 and 21 share one object with plain Text1 text and both override flags, and
			// nothing else is added.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			array[20] = (array[21] = styleEntry);
			// Slot 22 matches slot 1.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[22] = styleEntry;
			// Slot 23 passes no theme color to ApplyLineProperties; the line brush is then set
			// directly to a fixed RGB color.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, null, null, null, null, new double?(9525.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Runs after ApplyLineProperties and reaches through _lineProperties, so it relies on
			// that call leaving _lineProperties non-null.
			styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
			array[23] = styleEntry;
			// Slot 24 has the largest text in the table, 14 points, with the transformed Text1
			// color.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 14.0
			};
			array[24] = styleEntry;
			// Slot 25 gets a line reference color from CreateStyleColor(-1) and a PhColor line
			// with value 19050, flat caps and RoundDot dashes.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050.0), new LineCap?(LineCap.Flat), null, null, null, new DashStyle?(DashStyle.RoundDot), null, null, null, null);
			array[25] = styleEntry;
			// Slots 26 and 28 match slot 0.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[26] = styleEntry;
			// Slot 27 has Dark1 text, a Text1 line at 0.15/0.85 with value 9525, and a Light1
			// fill.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0
			};
			array[28] = styleEntry;
			// Slot 29 repeats slot 14.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The table is attached only after all 30 slots are filled.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
