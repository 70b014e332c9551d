/*
 * Builds one fixed chart style, numbered 406, as a table of thirty StyleEntry slots plus a default
 * circle marker of size 5. A single local styleEntry is passed by ref to SetStyleEntry for each
 * slot. It is then adjusted with ApplyLineProperties, direct _spPr fill or brush writes,
 * TextFormat font sizes or text body settings, and stored into the next slot. Two pairs of slots
 * share one entry object. The array is attached to the ChartStyle only after every slot is filled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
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
		/// Returns a newly built ChartStyle on each call; nothing is cached here. Every index from
		/// 0 to 29 is assigned, so no slot is left null when the array is attached.
		/// </summary>
		private static ChartStyle CreateDefaultStyle5()
		{
			// The constructor receives 406; everything else that makes up this style is set on the
			// object below.
			ChartStyle chartStyle = new ChartStyle(406);
			// The default marker is held on the style object itself, apart from the 30 entries: a
			// circle of size 5.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 5
			};
			// Thirty slots are filled by index 0 through 29. The array length and the highest
			// index written must stay in step, or the last store throws IndexOutOfRangeException.
			StyleEntry[] array = new StyleEntry[30];
			// styleEntry starts null and is handed to SetStyleEntry by ref before each use. The
			// field writes after each call rely on that call having given it an object, or they
			// would throw NullReferenceException.
			StyleEntry styleEntry = null;
			// Captured once and used only for the text insets of slot 4.
			UnitConverter defaultInternal = UnitConverter.DefaultInternal;
			// Text color comes from CreateThemeColorWithTransforms on Text1 with the pair 0.65 and
			// 0.35. Every two-number pair in this method (0.15 and 0.85, 0.25 and 0.75, 0.35 and
			// 0.65, 0.75 and 0.25) sums to 1.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			// TextFormat(true) with only FontSize set. Size 9 is used for most text slots; slot 2
			// uses 10 and slot 24 uses 14.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[0] = styleEntry;
			// Slot 1 repeats slot 0's text settings and adds a Text1 line with 0.15 and 0.85 at
			// width 9525, flat cap, single style, center alignment and round join.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[1] = styleEntry;
			// Slot 2 is one of two setups that pass AllowNoFillOverride together with
			// AllowNoLineOverride; the other is the shared entry stored in slots 20 and 21. Every
			// other slot passes None.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			// The fill is written directly onto _spPr after ApplyLineProperties has worked on it
			// by ref, so line and fill end up on the same shape properties object.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 10.0
			};
			array[2] = styleEntry;
			// Slot 3 matches slot 0, as do slots 19, 26 and 28. Each is rebuilt by its own calls
			// rather than stored as a shared object, unlike slots 15 and 16.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[3] = styleEntry;
			// Slot 4 is the only slot with a text body. It has a Dark1-based text color and a
			// Dark1 line with no width, cap or join given. It also has a Light1 fill and the body
			// settings below.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), default(double?), default(double?), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			// A new TextBodyProperties is assigned rather than edited, so anything already in
			// _bodyPr is replaced.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// Insets go through EmusToPixelsFP on the DefaultInternal converter captured above.
			// The raw left and right value, 36576, is exactly twice the 18288 used for top and
			// bottom.
			styleEntry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			// The global:: qualifier makes ChartDefaults resolve from the global namespace rather
			// than from this namespace.
			styleEntry._bodyPr.AutoFit = global::ChartDefaults.Rect;
			array[4] = styleEntry;
			// Slots 5 to 9 put CreateStyleColor(-1) on the line reference, the fill reference or
			// both, and use PhColor for the matching shape colors. Slot 5 sets both references and
			// gives both line and fill PhColor.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), default(double?), default(double?), default(double?), default(double?), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[5] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slot 6 sets only the fill reference and makes no ApplyLineProperties call, so _spPr
			// is created here by CreateSpPr before its fill is written.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = ChartStyle.CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[6] = styleEntry;
			// Slot 7 sets only the line reference. Its line width, 28575, is three times the 9525
			// used by most lines, and it has a round cap.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), default(double?), default(double?), default(double?), new double?(28575.0), new LineCap?(LineCap.Round), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			array[7] = styleEntry;
			// Slot 8 has the fill reference and a PhColor fill, but its line is Light1 at 9525
			// rather than PhColor.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), default(double?), default(double?), default(double?), new double?(9525.0), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[8] = styleEntry;
			// Slot 9 matches slot 7 except that it also sets a round join.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), default(double?), default(double?), default(double?), new double?(28575.0), new LineCap?(LineCap.Round), default(LineStyle?), default(PenAlignment?), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			array[9] = styleEntry;
			// Slot 10 repeats slot 1's text color, font size and line color, pair and width, but
			// leaves cap, style, alignment and join null.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), default(double?), new double?(9525.0), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[10] = styleEntry;
			// Slot 11 uses Dark1 text and a Text1 line with 0.65 and 0.35. Its fill is Dark1 with
			// the same pair, so line and fill share the numbers but start from different theme
			// colors.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), default(double?), new double?(9525.0), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?)));
			array[11] = styleEntry;
			// Slots 12 and 13 share every line setting except the pair: 0.35 and 0.65 against 0.65
			// and 0.35. Slot 18 repeats slot 12's line, and slot 17 uses 0.75 and 0.25.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			array[12] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			array[13] = styleEntry;
			// Slot 14 keeps only what SetStyleEntry gives, with Text1 text color and no further
			// line, fill or text settings. Slot 29 is built the same way.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			array[14] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			// StyleEntry is a reference type, since the local starts as null, so the chained
			// assignment stores one object in both slots. A change to that object through either
			// slot shows in the other.
			array[15] = (array[16] = styleEntry);
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.75), new double?(0.25), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			array[17] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			array[18] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[19] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 share one entry in the same way. It carries the two override flags
			// and no other settings.
			array[20] = (array[21] = styleEntry);
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			// Slot 22 reproduces slot 1's settings through its own calls rather than reusing slot
			// 1's object.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[22] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slot 23 passes no theme color to ApplyLineProperties, then sets the line Brush
			// directly to a solid RGB color. Because the brush is written after the call, it is
			// the last write to the line's color, which therefore does not come from a theme
			// color.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, default(SchemeThemeColors?), new double?(0.35), new double?(0.65), default(double?), new double?(9525.0), new LineCap?(LineCap.Flat), default(LineStyle?), default(PenAlignment?), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
			array[23] = styleEntry;
			// Slot 24 has the largest font in the table, 14, with the same transformed Text1 color
			// as the 9-point slots.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 14.0
			};
			array[24] = styleEntry;
			// Slot 25 is a dotted PhColor line at 19050, twice 9525, with a round cap and the
			// line-reference style color.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), default(double?), default(double?), default(double?), new double?(19050.0), new LineCap?(LineCap.Round), default(LineStyle?), default(PenAlignment?), default(LineJoin?), new DashStyle?(DashStyle.Dot), default(double?), default(long?), default(double?), default(double?));
			array[25] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[26] = styleEntry;
			// Slot 27 shares slot 4's Light1 fill and Dark1-based text, but its line is Text1 with
			// 0.15 and 0.85 at 9525, and it has no text body.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), default(double?), new double?(9525.0), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), default(double?), default(double?), default(double?), default(double?))), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0
			};
			array[28] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The table is attached only once complete, so the style never holds a partly built
			// array.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
