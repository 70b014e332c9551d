/*
 * Builds chart style number 205 as a ChartStyle with a circle marker of size 6 and a table of 30
 * StyleEntry slots, each set up in turn and stored by index. One styleEntry variable is prepared
 * again through SetStyleEntry by ref for each slot, then given its text format, line, fill or
 * text-body settings before it goes into the array. Two pairs of slots hold a single shared
 * object. ApplyLineProperties writes line settings into an entry's _spPr through a ref and is fed
 * from nullable locals that every block reuses. The finished array becomes the style's
 * styleEntries.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Each call builds a new ChartStyle with its own new entries array; nothing is cached
		/// here.
		/// </summary>
		private static ChartStyle CreateDefaultStyle15()
		{

			// The style's number, 205, goes to the constructor, while the method's name carries a
			// different number.
			ChartStyle result = new ChartStyle(205);
			// Default marker for this style is a circle of size 6, set through the MarkerLayout
			// fields directly.
			result.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// The array has exactly 30 slots, 0 to 29, and every index is assigned below, so none
			// stays null; slots 5 and 6 hold one object, and so do 20 and 21.
			StyleEntry[] array = new StyleEntry[30];
			// Starts null and is handed to SetStyleEntry by ref before any field is touched; each
			// later slot begins with the same call, except the second slot of the pairs 5/6 and
			// 20/21.
			StyleEntry styleEntry = null;
			// The seven-argument SetStyleEntry always passes (ThemeFont)2, Dark1 with transforms
			// 0.75 and 0.25, and StyleEntryModifier.None; the six-argument form passes
			// ThemeFont.Minor and a plain theme colour.
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Every TextFormat in this method is built with isBuiltIn: true and Kerning 1200, and
			// all but slot 24 use size 9.
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			array[0] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// ApplyLineProperties takes its values by position: colour, two transform values, a
			// fourth value, width, cap, compound, alignment, join and an optional dash, which this
			// call leaves out.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Baseline = 0.0
			};
			array[1] = styleEntry;
			// Slot 2 gets a thin Dark1 line at 0.25/0.75 and then a gradient fill, which is
			// written into the _spPr that the line call left.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			GradientBrush gradientBrush = new GradientBrush();
			gradientBrush.TileFlipMode = TileFlipMode.None;
			gradientBrush.RotateWithShape = true;
			// Plain Light1 sits at both 0 and 39000, so the colour does not change until after
			// 39000 and then moves to the transformed Light1 at 100000.
			gradientBrush.GradientStops = new SchemeGradientStop[3]
			{
				new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
				new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000),
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75), 100000)
			};
			gradientBrush.PathShadeType = PathShadeType.Circle;
			gradientBrush.FillToRect = new Rectangle(50000.0, -80000.0, 50000.0, 180000.0);
			gradientBrush.TileRect = Rect.Empty;
			styleEntry._spPr._fill = gradientBrush;
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			// Slot 3 sets only text: the Light1 colour from SetStyleEntry and a bold size-9 format
			// that explicitly sets italic, underline, strike and baseline to off or zero instead
			// of leaving them unset.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Italic = false,
				Underline = TextUnderline.None,
				Kerning = 1200,
				Baseline = 0.0,
				Strike = TextStrike.None
			};
			array[3] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			// Slot 4 discards whatever _spPr it had and starts from CreateSpPr, then fills it with
			// Dark1 under three transforms, next to the Light1 text colour given to SetStyleEntry.
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			// Slot 4 is the only entry with a TextBodyProperties, and it sets every body value
			// explicitly: no rotation, horizontal text, wrapping on, clipping both ways and a
			// centred anchor.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// The insets are 3.84 left and right and 1.92 top and bottom, so the side padding is
			// twice the top and bottom padding.
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = true;
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			// In slots 5 and 6, the fillRef colour comes from CreateStyleColor(-1). The line is
			// Light1 with only the fourth value 0.5 set, and the fill is PhColor with only its
			// fourth value 0.85.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85));
			// The chained assignment stores one object in both slot 6 and slot 5, so a later
			// change to either slot's fields shows in the other; styling them apart would need two
			// entries.
			StyleEntry[] array2 = array;
			int num = 5;
			StyleEntry styleEntry2;
			array[6] = (styleEntry2 = styleEntry);
			array2[num] = styleEntry2;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The ref local points at the entry's own _spPr field, so the call can update or
			// replace it there. These named locals are reused by every later block, and each block
			// sets them all again before its call, so no value from an earlier block can pass
			// through.
			ref ShapeProperties spPr = ref styleEntry._spPr;
			SchemeThemeColors? color = SchemeThemeColors.PhColor;
			double? themeColorTint = null;
			double? themeColorShade = null;
			double? themeColorSaturationOffset = 0.85;
			double? width = 31750.0;
			LineCap? cap = LineCap.Flat;
			LineStyle? compound = null;
			PenAlignment? allignment = null;
			LineJoin? join = LineJoin.Round;
			DashStyle? dash = null;
			ApplyLineProperties(ref spPr, color, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap, compound, allignment, join, dash);
			array[7] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			// Slot 8 has the same fillRef colour and PhColor 0.85 fill as slots 5 and 6, but
			// starts from CreateSpPr and gets no line.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85));
			array[8] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 9 matches slot 7, a PhColor line with a flat cap and round join, but is thinner
			// at 9525 and has no fourth value.
			ref ShapeProperties spPr2 = ref styleEntry._spPr;
			SchemeThemeColors? color2 = SchemeThemeColors.PhColor;
			themeColorTint = null;
			themeColorShade = null;
			themeColorSaturationOffset = null;
			width = 9525.0;
			cap = LineCap.Flat;
			join = LineJoin.Round;
			compound = null;
			allignment = null;
			// join2 copies join's Round value, and this copy is what reaches the call.
			LineJoin? join2 = join;
			dash = null;
			ApplyLineProperties(ref spPr2, color2, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap, compound, allignment, join2, dash);
			array[9] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 10 gets a Dark1 line at 0.35/0.65, width 9525, with cap, compound, alignment,
			// join and dash all null.
			ref ShapeProperties spPr3 = ref styleEntry._spPr;
			SchemeThemeColors? color3 = SchemeThemeColors.Dark1;
			themeColorTint = 0.35;
			themeColorShade = 0.65;
			themeColorSaturationOffset = null;
			width = 9525.0;
			// Each chained assignment clears both the pair of locals it names, so neither keeps an
			// older value.
			LineCap? cap2 = (cap = null);
			LineStyle? compound2 = (compound = null);
			allignment = null;
			LineJoin? join3 = (join2 = null);
			dash = null;
			ApplyLineProperties(ref spPr3, color3, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr4 = ref styleEntry._spPr;
			SchemeThemeColors? color4 = SchemeThemeColors.Dark1;
			themeColorTint = 0.65;
			themeColorShade = 0.35;
			themeColorSaturationOffset = null;
			width = 9525.0;
			cap2 = (cap = null);
			compound2 = (compound = null);
			allignment = null;
			join3 = (join2 = null);
			dash = null;
			ApplyLineProperties(ref spPr4, color4, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			// Slot 11 pairs a Dark1 line at 0.65/0.35 with a Dark1 fill at 0.5/0.5; the fill is
			// set after the line call, on the _spPr that call left.
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
			array[11] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr5 = ref styleEntry._spPr;
			SchemeThemeColors? color5 = SchemeThemeColors.Dark1;
			themeColorTint = 0.35;
			themeColorShade = 0.65;
			themeColorSaturationOffset = null;
			width = 9525.0;
			// Slots 12 and 17 get identical settings: Dark1 at 0.35/0.65, width 9525 and a dash,
			// with the other pen values null.
			dash = DashStyle.Dash;
			cap2 = (cap = null);
			compound2 = (compound = null);
			allignment = null;
			join3 = (join2 = null);
			ApplyLineProperties(ref spPr5, color5, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			array[12] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr6 = ref styleEntry._spPr;
			SchemeThemeColors? color6 = SchemeThemeColors.Dark1;
			themeColorTint = 0.65;
			themeColorShade = 0.35;
			themeColorSaturationOffset = null;
			width = 9525.0;
			// Slot 13 differs from slot 10 in the swapped transforms, 0.65/0.35, and a round join.
			join2 = LineJoin.Round;
			cap2 = (cap = null);
			compound2 = (compound = null);
			allignment = null;
			join3 = join2;
			dash = null;
			ApplyLineProperties(ref spPr6, color6, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			array[13] = styleEntry;
			// Slot 14 keeps only what SetStyleEntry gives it, as does slot 29 at the end.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			array[14] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr7 = ref styleEntry._spPr;
			// No theme colour is passed for slot 15; its pen is given a gradient brush right
			// after, along with a square cap, single compound, centred alignment and round join.
			SchemeThemeColors? color7 = null;
			themeColorTint = null;
			themeColorShade = null;
			themeColorSaturationOffset = null;
			width = 9525.0;
			cap2 = LineCap.Square;
			compound2 = LineStyle.Single;
			allignment = PenAlignment.Center;
			join3 = LineJoin.Round;
			dash = null;
			ApplyLineProperties(ref spPr7, color7, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			gradientBrush = new GradientBrush();
			gradientBrush.GradientStops = new SchemeGradientStop[2]
			{
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42), 100000),
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36), 0)
			};
			gradientBrush.Scaled = false;
			gradientBrush.Angle = 90.0;
			// The gradient goes onto the pen that the ApplyLineProperties call just above left on
			// _spPr, so that call has to come first.
			styleEntry._spPr._lineProperties.Brush = gradientBrush;
			gradientBrush.ResetRotation();
			array[15] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			styleEntry._spPr = CreateSpPr();
			// Slot 16 starts from a new ShapeProperties with a pen from Pen.CreateDefault(), not from the
			// line that ApplyLineProperties would set, and then gets the same gradient as slot 15.
			styleEntry._spPr._lineProperties = Pen.CreateDefault();
			// A new GradientBrush with the same stops is built instead of reusing slot 15's
			// object, so the two pens do not share one brush.
			gradientBrush = new GradientBrush();
			gradientBrush.GradientStops = new SchemeGradientStop[2]
			{
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42), 100000),
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36), 0)
			};
			gradientBrush.Scaled = false;
			gradientBrush.Angle = 90.0;
			styleEntry._spPr._lineProperties.Brush = gradientBrush;
			gradientBrush.ResetRotation();
			array[16] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr8 = ref styleEntry._spPr;
			SchemeThemeColors? color8 = SchemeThemeColors.Dark1;
			themeColorTint = 0.35;
			themeColorShade = 0.65;
			themeColorSaturationOffset = null;
			width = 9525.0;
			dash = DashStyle.Dash;
			cap2 = (cap = null);
			compound2 = (compound = null);
			allignment = null;
			join3 = (join2 = null);
			ApplyLineProperties(ref spPr8, color8, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			array[17] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr9 = ref styleEntry._spPr;
			SchemeThemeColors? color9 = SchemeThemeColors.Dark1;
			// Slots 18 and 23 both use Dark1 at 0.5/0.5 and width 9525; only slot 23 adds a round
			// join.
			themeColorTint = 0.5;
			themeColorShade = 0.5;
			themeColorSaturationOffset = null;
			width = 9525.0;
			cap2 = (cap = null);
			compound2 = (compound = null);
			allignment = null;
			join3 = (join2 = null);
			dash = null;
			ApplyLineProperties(ref spPr9, color9, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap2, compound2, allignment, join3, dash);
			array[18] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 19 starts from CreateSpPr and is filled with Light1 under 0.95 and a fourth
			// value of 0.39, with size-9 text.
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[19] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			// As with slots 5 and 6, slots 20 and 21 share one entry that has nothing beyond
			// SetStyleEntry's settings, so a change through either index shows in both.
			StyleEntry[] array3 = array;
			int num2 = 20;
			StyleEntry styleEntry3 = styleEntry;
			StyleEntry styleEntry4;
			array[21] = (styleEntry4 = styleEntry3);
			array3[num2] = styleEntry4;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 22 has the widest Dark1 line in this style at 31750, using the same 0.75/0.25
			// transforms as its text colour, with a square cap, single compound, centred alignment
			// and round join.
			ref ShapeProperties spPr10 = ref styleEntry._spPr;
			SchemeThemeColors? color10 = SchemeThemeColors.Dark1;
			themeColorTint = 0.75;
			themeColorShade = 0.25;
			themeColorSaturationOffset = null;
			width = 31750.0;
			LineCap? cap3 = (cap = LineCap.Square);
			LineStyle? compound3 = (compound = LineStyle.Single);
			allignment = PenAlignment.Center;
			LineJoin? join4 = (join2 = LineJoin.Round);
			dash = null;
			ApplyLineProperties(ref spPr10, color10, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap3, compound3, allignment, join4, dash);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr11 = ref styleEntry._spPr;
			SchemeThemeColors? color11 = SchemeThemeColors.Dark1;
			themeColorTint = 0.5;
			themeColorShade = 0.5;
			themeColorSaturationOffset = null;
			width = 9525.0;
			join2 = LineJoin.Round;
			cap3 = (cap = null);
			compound3 = (compound = null);
			allignment = null;
			join4 = join2;
			dash = null;
			ApplyLineProperties(ref spPr11, color11, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap3, compound3, allignment, join4, dash);
			array[23] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 24 holds the only size-18 text here, bold with baseline 0, and sets no line or
			// fill.
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 18.0,
				Bold = true,
				Kerning = 1200,
				Baseline = 0.0
			};
			array[24] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			// Slot 25 uses the same lnRef colour as slot 7 and a PhColor line of width 19050 with
			// a flat cap, no fourth value and no join.
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref ShapeProperties spPr12 = ref styleEntry._spPr;
			SchemeThemeColors? color12 = SchemeThemeColors.PhColor;
			themeColorTint = null;
			themeColorShade = null;
			themeColorSaturationOffset = null;
			width = 19050.0;
			LineCap? cap4 = (cap = LineCap.Flat);
			LineStyle? compound4 = (compound = null);
			allignment = null;
			LineJoin? join5 = (join2 = null);
			dash = null;
			ApplyLineProperties(ref spPr12, color12, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap4, compound4, allignment, join5, dash);
			array[25] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ref ShapeProperties spPr13 = ref styleEntry._spPr;
			SchemeThemeColors? color13 = SchemeThemeColors.Dark1;
			themeColorTint = 0.65;
			themeColorShade = 0.35;
			themeColorSaturationOffset = null;
			width = 9525.0;
			cap4 = (cap = null);
			compound4 = (compound = null);
			allignment = null;
			join5 = (join2 = null);
			dash = null;
			ApplyLineProperties(ref spPr13, color13, themeColorTint, themeColorShade, themeColorSaturationOffset, width, cap4, compound4, allignment, join5, dash);
			// Slot 27 has the same Dark1 0.65/0.35 line as slot 13 but without the join, plus a
			// plain Light1 fill set after the line call.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleEntry._spPr = CreateSpPr();
			// Slot 28 replaces its _spPr with CreateSpPr and then sets its pen to Pen.NoPen.
			styleEntry._spPr._lineProperties = Pen.NoPen;
			array[28] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			array[29] = styleEntry;
			// The array is attached only after all 30 slots are filled, and the style is returned
			// without further checks.
			result.styleEntries = array;
			return result;
		}
	}
}
