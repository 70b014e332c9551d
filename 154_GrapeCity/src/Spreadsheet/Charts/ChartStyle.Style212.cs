/*
 * Builds one chart style as a static factory: a circle marker of size 8 plus a table of thirty
 * style entries. A single local entry variable is handed by reference to SetStyleEntry, which
 * takes a font choice, a text color and override flags. The entry is then refined through
 * ApplyLineProperties, direct fill brushes, TextFormat run defaults or TextBodyProperties, and
 * stored at its index. All work for one index must finish before the next SetStyleEntry call,
 * because that call receives the same variable. Two pairs of indices end up holding one shared
 * entry object, and the filled array becomes the style's entry table.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>Represents a set of standard drawing definitions that will apply to various chart elements. Each of the styles defines the look of specific parts of a chart element or the chart element as a whole.</summary>
	public partial class ChartStyle
	{
		/// <summary>
		/// Takes no arguments and reads no instance state, so its result depends only on the
		/// constants below and on the helpers it calls.
		/// </summary>
		private static ChartStyle CreateDefaultStyle20()
		{
			// The style is constructed with the number 212, and that number is the one it carries,
			// whatever the method name suggests.
			ChartStyle chartStyle = new ChartStyle(212);
			// The default marker is a circle of size 8, set before any entry is built and
			// independent of the table.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 8
			};
			// Thirty slots are allocated. Tracing the stores below, every index from 0 through 29
			// receives an entry, so no slot is still null when the array is published at the end.
			StyleEntry[] array = new StyleEntry[30];
			// Starts null and is passed by ref to each SetStyleEntry call. Each block's later
			// field writes act on whatever entry that call leaves in this variable.
			StyleEntry styleEntry = null;
			// Entry 0 uses the major font and Text1 built with the pair 0.65 and 0.35. Entries 1,
			// 10, 19, 22, 24, 26 and 28 use the same font and color.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Run defaults are size 9 and kerning 1200 with all capitals. This is the only entry
			// that sets Capitalization to All; entries 1 and 24 set it to None explicitly.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			array[0] = styleEntry;
			// Entry 1 repeats entry 0's font and color and adds an outline. The locals below only
			// name the arguments to ApplyLineProperties: Text1 with 0.15 and 0.85, one null, 9525,
			// round cap, single style, centre alignment and round join. The dash style is passed
			// as null.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num = new double?(0.15);
			double? num2 = new double?(0.85);
			// num3 is a scratch null. It is reset to default before each later copy is taken from
			// it, so every value copied from it (num4, num8, num13 and the rest) is null when
			// passed.
			double? num3 = default(double?);
			double? num4 = num3;
			double? num5 = new double?(9525.0);
			LineCap? lineCap = new LineCap?(LineCap.Round);
			LineStyle? lineStyle = new LineStyle?(LineStyle.Single);
			PenAlignment? penAlignment = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin = new LineJoin?(LineJoin.Round);
			DashStyle? dashStyle = default(DashStyle?);
			ApplyLineProperties(ref spPr, schemeThemeColors, num, num2, num4, num5, lineCap, lineStyle, penAlignment, lineJoin, dashStyle, null, null, null, null);
			// Besides size and kerning, these run defaults spell out Bold false, Spacing 0,
			// NormalizeHeight false and Baseline 0. Only this entry and entry 24 list those
			// fields.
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
			// Entry 2 uses the minor font with plain Dark1. It is one of two setups given both
			// AllowNoFillOverride and AllowNoLineOverride; the other becomes indices 20 and 21.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ref Spreadsheet.Drawing.ShapeProperties spPr2 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors2 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num6 = new double?(0.15);
			double? num7 = new double?(0.85);
			num3 = default(double?);
			double? num8 = num3;
			double? num9 = new double?(9525.0);
			LineCap? lineCap2 = new LineCap?(LineCap.Round);
			LineStyle? lineStyle2 = new LineStyle?(LineStyle.Single);
			PenAlignment? penAlignment2 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin2 = new LineJoin?(LineJoin.Round);
			DashStyle? dashStyle2 = default(DashStyle?);
			// The outline arguments here are the same as entry 1's: Text1 0.15/0.85, 9525, round
			// cap and join, single style, centred.
			ApplyLineProperties(ref spPr2, schemeThemeColors2, num6, num7, num8, num9, lineCap2, lineStyle2, penAlignment2, lineJoin2, dashStyle2, null, null, null, null);
			// The Background1 fill is written after ApplyLineProperties, so it lands on the shape
			// properties as they stand once the outline is in place.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			// Entry 3 takes the major font with Text1 using 0.75 and 0.25. It adds only the
			// 9-point run defaults and no shape properties.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[3] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
			// Entry 4 replaces the shape properties with a new ShapeProperties(false) rather than
			// building on what SetStyleEntry left. It then fills them with Dark1 transformed by
			// 0.15 and 0.85, while its text color uses Dark1 with 0.75 and 0.25.
			styleEntry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.15), new double?(0.85), null, null, null, null));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Body properties: no rotation, both overflows clipped, horizontal wrapped text and a
			// centred anchor. The left and right insets of 3.84 are exactly twice the top and
			// bottom insets of 1.92, and AutoFit is taken from ChartDefaults.Rect.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			// This entry gets a fillRef color from CreateStyleColor(-1) and fresh shape properties
			// filled with PhColor. It has no text run and no outline.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			StyleEntry[] array2 = array;
			int num10 = 5;
			StyleEntry styleEntry2;
			// The chained assignment stores one object in both index 6 and index 5 through the
			// array2 alias. A later change to the members of array[5] therefore also shows through
			// array[6].
			array[6] = (styleEntry2 = styleEntry);
			array2[num10] = styleEntry2;
			// Entry 7 sets the lnRef color from CreateStyleColor(-1) and gives the outline PhColor
			// with three nulls, 38100, a flat cap and a round join.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref Spreadsheet.Drawing.ShapeProperties spPr3 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors3 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			num3 = default(double?);
			double? num11 = num3;
			num3 = default(double?);
			double? num12 = num3;
			num3 = default(double?);
			double? num13 = num3;
			double? num14 = new double?(38100.0);
			LineCap? lineCap3 = new LineCap?(LineCap.Flat);
			LineJoin? lineJoin3 = new LineJoin?(LineJoin.Round);
			LineStyle? lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle4 = lineStyle3;
			PenAlignment? penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment4 = penAlignment3;
			// lineJoin3 holds the round join and reaches the call through lineJoin4. Line style,
			// pen alignment and dash style travel as null.
			LineJoin? lineJoin4 = lineJoin3;
			DashStyle? dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr3, schemeThemeColors3, num11, num12, num13, num14, lineCap3, lineStyle4, penAlignment4, lineJoin4, dashStyle3, null, null, null, null);
			array[7] = styleEntry;
			// Entry 8 sets the same fields as the shared entry at 5 and 6, but as its own object
			// held in that slot alone.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[8] = styleEntry;
			// Entry 9 matches entry 7 except that the 38100 becomes 9525, a quarter of it.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref Spreadsheet.Drawing.ShapeProperties spPr4 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors4 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			num3 = default(double?);
			double? num15 = num3;
			num3 = default(double?);
			double? num16 = num3;
			num3 = default(double?);
			double? num17 = num3;
			double? num18 = new double?(9525.0);
			LineCap? lineCap4 = new LineCap?(LineCap.Flat);
			lineJoin3 = new LineJoin?(LineJoin.Round);
			lineStyle3 = default(LineStyle?);
			lineStyle4 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			penAlignment4 = penAlignment3;
			LineJoin? lineJoin5 = lineJoin3;
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr4, schemeThemeColors4, num15, num16, num17, num18, lineCap4, lineStyle4, penAlignment4, lineJoin5, dashStyle3, null, null, null, null);
			array[9] = styleEntry;
			// Entry 10 copies entry 1's font, color and outline color pair and its 9525. Cap,
			// style, alignment and join are passed as null instead of the round and single values.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr5 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors5 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num19 = new double?(0.15);
			double? num20 = new double?(0.85);
			num3 = default(double?);
			double? num21 = num3;
			double? num22 = new double?(9525.0);
			LineCap? lineCap5 = default(LineCap?);
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle5 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment5 = penAlignment3;
			lineJoin3 = default(LineJoin?);
			LineJoin? lineJoin6 = lineJoin3;
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr5, schemeThemeColors5, num19, num20, num21, num22, lineCap5, lineStyle5, penAlignment5, lineJoin6, dashStyle3, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			// Entry 11 uses the minor font. Its outline is Text1 with the equal pair 0.5 and 0.5
			// at 9525, and every line shape option is null.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr6 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors6 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num23 = new double?(0.5);
			double? num24 = new double?(0.5);
			num3 = default(double?);
			double? num25 = num3;
			double? num26 = new double?(9525.0);
			LineCap? lineCap6 = default(LineCap?);
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle6 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment6 = penAlignment3;
			lineJoin3 = default(LineJoin?);
			LineJoin? lineJoin7 = lineJoin3;
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr6, schemeThemeColors6, num23, num24, num25, num26, lineCap6, lineStyle6, penAlignment6, lineJoin7, dashStyle3, null, null, null, null);
			// The Dark1 fill with 0.75 and 0.25 is written after the outline call, in the same
			// order as entry 2.
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null));
			array[11] = styleEntry;
			// Entry 12 has the same outline color and 9525 as entry 11 but is dashed. dashStyle3
			// is set to Dash here and passed last, and lineJoin3 is reset and passed directly as
			// null.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr7 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors7 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num27 = new double?(0.5);
			double? num28 = new double?(0.5);
			num3 = default(double?);
			double? num29 = num3;
			double? num30 = new double?(9525.0);
			dashStyle3 = new DashStyle?(DashStyle.Dash);
			lineCap3 = default(LineCap?);
			LineCap? lineCap7 = lineCap3;
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle7 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment7 = penAlignment3;
			lineJoin3 = default(LineJoin?);
			ApplyLineProperties(ref spPr7, schemeThemeColors7, num27, num28, num29, num30, lineCap7, lineStyle7, penAlignment7, lineJoin3, dashStyle3, null, null, null, null);
			array[12] = styleEntry;
			// Entry 13 matches entry 12 but passes a round join and a null dash style.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr8 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors8 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num31 = new double?(0.5);
			double? num32 = new double?(0.5);
			num3 = default(double?);
			double? num33 = num3;
			double? num34 = new double?(9525.0);
			lineCap3 = default(LineCap?);
			LineCap? lineCap8 = lineCap3;
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle8 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment8 = penAlignment3;
			LineJoin? lineJoin8 = new LineJoin?(LineJoin.Round);
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr8, schemeThemeColors8, num31, num32, num33, num34, lineCap8, lineStyle8, penAlignment8, lineJoin8, dashStyle3, null, null, null, null);
			array[13] = styleEntry;
			// Entry 14 stores the SetStyleEntry result with nothing added; entry 29 is built the
			// same way.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			array[14] = styleEntry;
			// Entry 15 puts entry 1's full outline on the minor font with plain Dark1 and no run
			// defaults.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr9 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors9 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num35 = new double?(0.15);
			double? num36 = new double?(0.85);
			num3 = default(double?);
			double? num37 = num3;
			double? num38 = new double?(9525.0);
			LineCap? lineCap9 = new LineCap?(LineCap.Round);
			LineStyle? lineStyle9 = new LineStyle?(LineStyle.Single);
			PenAlignment? penAlignment9 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin9 = new LineJoin?(LineJoin.Round);
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr9, schemeThemeColors9, num35, num36, num37, num38, lineCap9, lineStyle9, penAlignment9, lineJoin9, dashStyle3, null, null, null, null);
			array[15] = styleEntry;
			// Entry 16 matches entry 15 except that the color pair is 0.05 and 0.95.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr10 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors10 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num39 = new double?(0.05);
			double? num40 = new double?(0.95);
			num3 = default(double?);
			double? num41 = num3;
			double? num42 = new double?(9525.0);
			LineCap? lineCap10 = new LineCap?(LineCap.Round);
			LineStyle? lineStyle10 = new LineStyle?(LineStyle.Single);
			PenAlignment? penAlignment10 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin10 = new LineJoin?(LineJoin.Round);
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr10, schemeThemeColors10, num39, num40, num41, num42, lineCap10, lineStyle10, penAlignment10, lineJoin10, dashStyle3, null, null, null, null);
			array[16] = styleEntry;
			// Entry 17 repeats entry 12's dashed outline argument for argument, as a separate
			// object.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr11 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors11 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num43 = new double?(0.5);
			double? num44 = new double?(0.5);
			num3 = default(double?);
			double? num45 = num3;
			double? num46 = new double?(9525.0);
			dashStyle3 = new DashStyle?(DashStyle.Dash);
			lineCap3 = default(LineCap?);
			LineCap? lineCap11 = lineCap3;
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle11 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment11 = penAlignment3;
			lineJoin3 = default(LineJoin?);
			ApplyLineProperties(ref spPr11, schemeThemeColors11, num43, num44, num45, num46, lineCap11, lineStyle11, penAlignment11, lineJoin3, dashStyle3, null, null, null, null);
			array[17] = styleEntry;
			// Entry 18 gives Text1 the pair 0.35 and 0.65 at 9525 and leaves cap, style,
			// alignment, join and dash null.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr12 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors12 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num47 = new double?(0.35);
			double? num48 = new double?(0.65);
			num3 = default(double?);
			double? num49 = num3;
			double? num50 = new double?(9525.0);
			lineCap3 = default(LineCap?);
			LineCap? lineCap12 = lineCap3;
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle12 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment12 = penAlignment3;
			lineJoin3 = default(LineJoin?);
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr12, schemeThemeColors12, num47, num48, num49, num50, lineCap12, lineStyle12, penAlignment12, lineJoin3, dashStyle3, null, null, null, null);
			array[18] = styleEntry;
			// Entry 19 has the same font, color and 9-point runs as entry 26 and entry 28, with no
			// shape properties.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[19] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			StyleEntry[] array3 = array;
			int num51 = 20;
			StyleEntry styleEntry3;
			array[21] = (styleEntry3 = styleEntry);
			array3[num51] = styleEntry3;
			// Entry 22 combines entry 1's outline with the short 9-point run defaults, without the
			// explicit bold, spacing and baseline fields.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr13 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors13 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num52 = new double?(0.15);
			double? num53 = new double?(0.85);
			num3 = default(double?);
			double? num54 = num3;
			double? num55 = new double?(9525.0);
			LineCap? lineCap13 = new LineCap?(LineCap.Round);
			LineStyle? lineStyle13 = new LineStyle?(LineStyle.Single);
			PenAlignment? penAlignment13 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin11 = new LineJoin?(LineJoin.Round);
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr13, schemeThemeColors13, num52, num53, num54, num55, lineCap13, lineStyle13, penAlignment13, lineJoin11, dashStyle3, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = styleEntry;
			// Entry 23 matches entry 18 but passes a round join.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr14 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors14 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num56 = new double?(0.35);
			double? num57 = new double?(0.65);
			num3 = default(double?);
			double? num58 = num3;
			double? num59 = new double?(9525.0);
			LineCap? lineCap14 = default(LineCap?);
			lineJoin3 = new LineJoin?(LineJoin.Round);
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle14 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment14 = penAlignment3;
			LineJoin? lineJoin12 = lineJoin3;
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr14, schemeThemeColors14, num56, num57, num58, num59, lineCap14, lineStyle14, penAlignment14, lineJoin12, dashStyle3, null, null, null, null);
			array[23] = styleEntry;
			// Entry 24 repeats entry 1's run fields with FontSize 20. It is the only size in this
			// table other than 9.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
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
			array[24] = styleEntry;
			// Entry 25 follows entry 7's pattern with 19050, half of 38100 and twice 9525.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref Spreadsheet.Drawing.ShapeProperties spPr15 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors15 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			num3 = default(double?);
			double? num60 = num3;
			num3 = default(double?);
			double? num61 = num3;
			num3 = default(double?);
			double? num62 = num3;
			double? num63 = new double?(19050.0);
			LineCap? lineCap15 = new LineCap?(LineCap.Flat);
			lineJoin3 = new LineJoin?(LineJoin.Round);
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle15 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment15 = penAlignment3;
			LineJoin? lineJoin13 = lineJoin3;
			dashStyle3 = default(DashStyle?);
			ApplyLineProperties(ref spPr15, schemeThemeColors15, num60, num61, num62, num63, lineCap15, lineStyle15, penAlignment15, lineJoin13, dashStyle3, null, null, null, null);
			array[25] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			// Entry 27 has a Text1 outline with 0.5 and 0.5 at 9525, and a Light1 fill added after
			// the call.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref Spreadsheet.Drawing.ShapeProperties spPr16 = ref styleEntry._spPr;
			SchemeThemeColors? schemeThemeColors16 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? num64 = new double?(0.5);
			double? num65 = new double?(0.5);
			num3 = default(double?);
			double? num66 = num3;
			double? num67 = new double?(9525.0);
			lineCap3 = default(LineCap?);
			LineCap? lineCap16 = lineCap3;
			lineStyle3 = default(LineStyle?);
			LineStyle? lineStyle16 = lineStyle3;
			penAlignment3 = default(PenAlignment?);
			PenAlignment? penAlignment16 = penAlignment3;
			lineJoin3 = default(LineJoin?);
			ApplyLineProperties(ref spPr16, schemeThemeColors16, num64, num65, num66, num67, lineCap16, lineStyle16, penAlignment16, lineJoin3, dashStyle3, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			// Entry 28 carries only the major font, Text1 with 0.65 and 0.35, and 9-point runs.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[28] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The array is published only after index 29 is written. Any entry added before this
			// line must use an index inside the thirty slots.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
