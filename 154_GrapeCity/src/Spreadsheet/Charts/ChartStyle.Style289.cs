/*
 * Builds one preset chart style: a ChartStyle numbered 289 with a size-4 circle as its default
 * marker and a table of thirty style entries. The table is filled in index order by calling
 * SetStyleEntry on one local variable. Line properties, a solid fill, default text-run settings or
 * text body properties are then layered onto the entry that call leaves. Each result goes into the
 * next slot. Slots 5 and 6 receive one shared object, as do slots 20 and 21.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Private and static, so only ChartStyle code can call it. Each call builds a new style
		/// object, marker and entry array rather than returning a stored one.
		/// </summary>
		private static ChartStyle CreateDefaultStyle30()
		{
			// The constructor receives 289; nothing else in this method uses that number.
			ChartStyle chartStyle = new ChartStyle(289);
			MarkerLayout markerLayout = new MarkerLayout();
			markerLayout._symbol = MarkerStyle.Circle;
			markerLayout._size = 4;
			// The marker is attached before any entry is built and is independent of the entry
			// table.
			chartStyle.defaultMarker = markerLayout;
			// Thirty slots, indexed 0 to 29; every index receives an assignment below.
			StyleEntry[] array = new StyleEntry[30];
			// Starts as null and is passed by ref on every call, so SetStyleEntry supplies the
			// object. The field writes after each call go to whatever it left in the variable.
			StyleEntry styleEntry = null;
			// Text1 with two transform values of 0.5 is the text color shared by slots 0, 1, 3,
			// 10, 19, 22, 24, 26 and 28.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			// The object initializer runs after the TextFormat constructor, so these settings
			// override its defaults. Slot 0 differs from the otherwise identical slot 1 only by
			// all-caps capitalization.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			array[0] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[1] = styleEntry;
			// Slot 2 is the only entry that combines both override-allowing flags with its own
			// line and fill; slots 20 and 21 set the same flags and nothing more.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// A Text1 line with 0.15 and 0.85, width 9525, flat cap, single style, center
			// alignment and round join; slot 15 repeats this exact call.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Assigned after ApplyLineProperties, which takes _spPr by ref, so the fill goes onto
			// the shape properties that call left in place.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[3] = styleEntry;
			// Slot 4's text color is Dark1 with 0.65 and 0.35 instead of the shared Text1 pair.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Only the color and two transform values are given; width, cap, style, alignment,
			// join and every later argument are passed as null.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, null, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// A new TextBodyProperties replaces any body properties the entry held; slot 4 is the
			// only entry that gets one.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// The insets are symmetric: 3.84 on the left and right, 1.92 on the top and bottom, so
			// horizontal padding is twice the vertical.
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			// AutoFit takes the shared ChartDefaults.Rect value rather than one built here.
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			// Slots 5 to 8 use the arguments 0, 2, 1. Slots 9 and 25 use 0, 2, 0 and, unlike 5 to
			// 8, set no fill-reference color afterwards.
			SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Both reference colors are overwritten with CreateStyleColor(-1) after SetStyleEntry
			// has produced the entry.
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// A PhColor line whose final argument is 0.95; slot 8 repeats this call exactly.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, new double?(0.95));
			// Slots 5 and 6 hold the same object, so a later change made through either index
			// shows in both.
			array[5] = (array[6] = styleEntry);
			SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 7 differs from slots 5 and 8 in four ways: a width of 15875, a round cap, no
			// line style or alignment, and no trailing 0.95.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(15875.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[7] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, new double?(0.95));
			array[8] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 2, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[9] = styleEntry;
			// Slot 10 pairs the shared Text1 text color with a Text1 line of 0.15 and 0.85 at
			// width 9525, with no cap, style or join.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			// Slots 11 to 18 all start from plain Dark1 with no modifier and differ only in their
			// line and fill arguments.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			// Slot 11's fill is Dark1 with transform values 0.75 and 0.25. Slots 2, 4 and 27
			// instead use untransformed theme colors.
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null));
			array[11] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Dashed lines appear in slots 12, 17 and 23. Slots 12 and 23 use 0.35 and 0.65, and
			// slot 17 uses 0.5 and 0.5.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
			array[12] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			array[13] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 14 gets only what SetStyleEntry sets, with no line, fill or text format; slot
			// 29 is built the same way.
			array[14] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[15] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// No width is passed here, so the line gets only its color and the 0.05 and 0.95
			// values.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, null, null, null, null, null, null, null, null, null, null);
			array[16] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
			array[17] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			array[18] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[19] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 share one object, as slots 5 and 6 do.
			array[20] = (array[21] = styleEntry);
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
			array[23] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			// Slot 24 is the only entry with a 14 font size; every other text format here uses 9.
			// It also explicitly sets no capitalization, spacing 20 and baseline 0.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 14.0,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 20,
				Baseline = 0.0
			};
			array[24] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 2, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 25's line sets a round cap but passes no join, unlike slot 9, which sets both.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Round), null, null, null, null, null, null, null, null);
			array[25] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 27 repeats slot 13's line call and adds a Light1 fill.
			ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[28] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The array is attached only after all thirty slots are assigned, so the returned
			// style carries the complete table.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
