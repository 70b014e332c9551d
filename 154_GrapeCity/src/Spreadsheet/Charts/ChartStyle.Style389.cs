/*
 * Builds one fixed chart style as a table of 30 style entries and returns it as a ChartStyle. A
 * single working variable is filled by SetStyleEntry, adjusted with text, line, fill or body
 * settings, and then stored in the next array slot. The finished array is attached to the style
 * only after every slot from 0 to 29 has been written. Two pairs of slots (5/6 and 20/21) hold the
 * same entry object rather than two separate ones.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{


		/// <summary>
		/// Returns a new style with id 389, a circle marker of size 8, and thirty entries built in
		/// index order. Nothing here reads outside state except the shared default unit converter,
		/// so every call produces an equal table.
		/// </summary>
		private static ChartStyle CreateDefaultStyle82()
		{
			// The id passed here is the only number that identifies this style; the method name
			// does not feed into it.
			ChartStyle chartStyle = new ChartStyle(389);
			chartStyle.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 8
			};
			// The array length must match the highest index written below, which is 29. Growing
			// the table means raising this size as well.
			StyleEntry[] styleEntryArray = new StyleEntry[30];
			// The variable starts null and is passed by ref to each SetStyleEntry call.
			// SetStyleEntry must therefore leave a usable entry in it, because the lines that
			// follow read and write its fields directly.
			StyleEntry styleEntry = null;
			// The converter is captured once and used only for the text insets of slot 4.
			UnitConverter defaultInternal = UnitConverter.DefaultInternal;
			// Slot 0 is the only entry whose text is set to all capitals. Its colour pair
			// 0.65/0.35, like every transform pair in this method, sums to 1.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Capitalization = TextCaps.All
			};
			styleEntryArray[0] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// ApplyLineProperties gets _spPr by ref, so it can create or replace the shape
			// properties. The later fill assignments on slots 2 and 11 rely on it leaving a
			// non-null object.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[1] = styleEntry;
			// Slot 2, like slots 20 and 21, sets both AllowNoFillOverride and AllowNoLineOverride.
			// All other entries use None.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// The fill is set after the line call, so it lands on the properties object that
			// ApplyLineProperties left in place.
			styleEntry._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[2] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[3] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// No line call comes before this fill, so the shape properties are created explicitly
			// first. Dropping CreateSpPr would leave _spPr to whatever SetStyleEntry supplied
			// before _fill is written.
			styleEntry._spPr = ChartStyle.CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			// Slot 4 is the only entry with text body settings: no rotation, clipping in both
			// directions, wrapping, centred anchoring, and AutoFit taken from the shared chart
			// default.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// Insets are given in EMUs and converted to pixels. Left and right (36576) are exactly
			// twice top and bottom (18288).
			styleEntry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576);
			styleEntry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288);
			styleEntry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576);
			styleEntry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288);
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			styleEntry._bodyPr.AutoFit = global::ChartDefaults.Rect;
			styleEntryArray[4] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slots 5 to 9 and 25 pair a style colour of -1 on the fill or line reference with
			// PhColor on the shape properties. The reference colour and the shape brush are set
			// separately.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = ChartStyle.CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// The chained assignment stores one object in both slot 6 and slot 5. StyleEntry can
			// hold null, so it is a reference type, and any later change made through one slot
			// shows up in the other.
			StyleEntry[] styleEntryArray1 = styleEntryArray;
			int num = 5;
			StyleEntry styleEntry1 = styleEntry;
			styleEntryArray[6] = styleEntry1;
			styleEntryArray1[num] = styleEntry1;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slots 7 and 9 use identical line settings: PhColor, width 28575, round cap and round
			// join. Style, alignment and dash are left null.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[7] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = ChartStyle.CreateSpPr();
			// Slot 8 fills with PhColor plus a single 0.6 transform. It is the only transform call
			// here with one value instead of a pair.
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, null, null, null, null, null));
			styleEntryArray[8] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[9] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// Unlike most lined entries, slot 10 passes only colour and width. Cap, style,
			// alignment and join stay null, so whatever ApplyLineProperties does for null applies.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525), null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[10] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 11 draws a 28575-wide line and a fill with the same 0.65/0.35 transform pair,
			// on Text1 for the line and Dark1 for the fill.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(28575), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			styleEntryArray[11] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slots 12 and 13 differ only in the transform pair: 0.35/0.65 against 0.65/0.35. Both
			// use a 9525-wide single flat line.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.35, 0.65, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[12] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[13] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slots 14, 18 and 29 keep only what SetStyleEntry sets, with no line, fill or text
			// overrides.
			styleEntryArray[14] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[15] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// The 0.05/0.95 pair on slot 16 is the smallest first value used for any line here.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.05, 0.95, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[16] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slot 17 is the only entry with line width 25400. The width is passed as given, while
			// the insets of slot 4 go through the converter.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(25400), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntryArray[17] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntryArray[18] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[19] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// As with slots 5 and 6, slots 20 and 21 receive one shared entry object through a
			// chained assignment.
			StyleEntry[] styleEntryArray2 = styleEntryArray;
			int num1 = 20;
			StyleEntry styleEntry2 = styleEntry;
			styleEntryArray[21] = styleEntry2;
			styleEntryArray2[num1] = styleEntry2;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[22] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// The colour argument is null here, and the next line sets the brush directly to a
			// fixed RGB value instead of a theme colour. That line needs _lineProperties to exist
			// after ApplyLineProperties returns.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, null, 0.35, 0.65, null, new double?(9525), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
			styleEntryArray[23] = styleEntry;
			// Slot 24 is the only entry using the major theme font and the only one with font size
			// 20. Every other sized text entry uses 9.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 20
			};
			styleEntryArray[24] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 25 is the only dashed line, using RoundDash with width 19050 and a round cap.
			// The join is left null.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050), new LineCap?(LineCap.Round), null, null, null, new DashStyle?(DashStyle.RoundDash), null, null, null, null);
			styleEntryArray[25] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[26] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 27 pairs an even 0.5/0.5 Text1 line of width 28575 with a plain Light1 fill.
			// The fill is again set after the line call.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.5, 0.5, null, new double?(28575), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntryArray[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			styleEntryArray[28] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntryArray[29] = styleEntry;
			// The table is attached only once it is complete. Any code reading styleEntries can
			// therefore expect all 30 slots to be set.
			chartStyle.styleEntries = styleEntryArray;
			return chartStyle;
		}
	}
}
