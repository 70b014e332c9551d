/*
 * Builds the built-in chart style numbered 272, with a circle marker of size 6 as the default and
 * a table of thirty style entries stored by index. Each entry starts with SetStyleEntry, which is
 * handed one reused StyleEntry variable by ref. Its shape properties, line, fill, text format or
 * body properties are then adjusted before it is written into the array. Entries use either the
 * Major theme font with transformed Dark1 text or the Minor font with plain Dark1 or Light1 text.
 * Slots 5 and 6, and slots 20 and 21, hold the same object, and the filled array becomes the
 * returned style's styleEntries.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Each call creates a new ChartStyle and a new entry array. The locals _Line2 and value
		/// are reused from entry to entry, so each entry is finished and stored before the next
		/// SetStyleEntry call takes _Line2 again.
		/// </summary>
		private static ChartStyle CreateDefaultChartStyle()
		{
			ChartStyle _Line = new ChartStyle(272);
			// The default marker is set on the style itself, apart from the entries.
			_Line.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// Thirty slots, indexes 0 to 29, and every one is assigned below, two pairs of them by
			// a shared reference.
			StyleEntry[] array = new StyleEntry[30];
			// _Line2 starts null and is passed by ref to SetStyleEntry before any of its fields
			// are touched, so each entry's edits follow that call.
			StyleEntry _Line2 = null;
			// Entry 0 uses the Major font with Dark1 transformed by the pair 0.75 and 0.25, which
			// is the pair every Major entry here uses; it gets a text format and no line.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Kerning 1200 is set in every text format here, and size 9 in all but entry 24; this
			// one adds bold.
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Bold = true
			};
			array[0] = _Line2;
			// Entry 1 repeats entry 0's font and color and adds a line.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// The line is Dark1 with the same 0.75/0.25 pair as the text, with round caps, single
			// style, a centered pen and bevel joins; width 19050 is twice the 9525 that most thin
			// lines here use.
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null);
			// All-caps capitalization appears only on this entry.
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Baseline = 0.0,
				Capitalization = TextCaps.All
			};
			array[1] = _Line2;
			// Entry 2 uses the Minor font with plain Dark1 text, a thin line with the pair
			// reversed to 0.25/0.75, and a radial gradient fill.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null);
			// Stop positions run from 0 to 100000: Light1 stays unchanged from 0 to 39000, then
			// moves to Light1 with the transform 0.75 at 100000; the path shade is Circle with the
			// given FillToRect.
			GradientBrush value = new GradientBrush
			{
				TileFlipMode = TileFlipMode.None,
				RotateWithShape = true,
				GradientStops = new SchemeGradientStop[3]
				{
					new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
					new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000),
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75), 100000)
				},
				PathShadeType = PathShadeType.Circle,
				FillToRect = new Rectangle(50000.0, -80000.0, 50000.0, 180000.0)
			};
			// The gradient becomes the shape fill after ApplyLineProperties has worked on _spPr,
			// so both the line and the fill are kept.
			_Line2._spPr._fill = value;
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = _Line2;
			// Entry 3 has Light1 text on the Minor font and no shape changes.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// This is the only entry that names a font, and it spells out italic, underline and
			// strike as off.
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Bold = true,
				Italic = false,
				Underline = TextUnderline.None,
				Strike = TextStrike.None,
				Baseline = 0.0,
				FontName = "Calibri"
			};
			array[3] = _Line2;
			// Entry 4 is the only entry with body properties; it also gets a fill and bold text.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// A fresh ShapeProperties(false) replaces the one SetStyleEntry made,
			// so this entry carries only the fill below and no line.
			_Line2._spPr = new ShapeProperties(false);
			// Dark1 here takes three transform values: 0.65, 0.35 and 0.75.
			_Line2._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75));
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Bold = true
			};
			// A new TextBodyProperties is set field by field to horizontal, unrotated, wrapped
			// text, clipped in both directions and anchored centered.
			_Line2._bodyPr = new TextBodyProperties();
			_Line2._bodyPr.Rotation = 0.0;
			_Line2._bodyPr.SpaceFirstLastParagraph = true;
			_Line2._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			_Line2._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			_Line2._bodyPr.VerticalText = TextOrientation.Horizontal;
			_Line2._bodyPr.WrapText = true;
			// The left and right insets of 3.84 are twice the top and bottom insets of 1.92.
			_Line2._bodyPr.InsetLeft = 3.84;
			_Line2._bodyPr.InsetTop = 1.92;
			_Line2._bodyPr.InsetRight = 3.84;
			_Line2._bodyPr.InsetBottom = 1.92;
			_Line2._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			_Line2._bodyPr.AnchorCentered = true;
			_Line2._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = _Line2;
			// Entries 5 and 6 get a thin Light1 line with only the third transform value, 0.5, and
			// a solid PhColor fill.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null);
			// The fill reference color becomes a style color built from -1. The PhColor fill
			// entries (5, 6 and 8) set _fillRef this way, and the PhColor line entries (7, 9 and
			// 25) set _lnRef.
			_Line2._fillRef._color = SchemeColor.CreateStyleColor(-1);
			_Line2._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85));
			// One object goes into both slots: array[6] is assigned first and the same reference
			// then lands in array[5], so an edit through either index shows in both.
			StyleEntry[] obj = array;
			int num = 5;
			StyleEntry styleEntry;
			array[6] = (styleEntry = _Line2);
			obj[num] = styleEntry;
			// Entry 7 gets a wide PhColor line of 31750 with flat caps, and its style, alignment
			// and dash are passed null.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			_Line2._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 31750.0, LineCap.Flat, null, null, LineJoin.Bevel, null);
			array[7] = _Line2;
			// Entry 8 sets only a fill.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			_Line2._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// CreateSpPr replaces what SetStyleEntry set up, and the fill is written afterwards,
			// so the fill survives; no line properties are applied to this entry.
			_Line2._spPr = CreateSpPr();
			_Line2._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85));
			array[8] = _Line2;
			// Entry 9 gets a thin PhColor line with no transform values and flat caps.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			_Line2._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Bevel, null);
			array[9] = _Line2;
			// Entry 10 uses the Major font with a Dark1 line at 0.35/0.65 where only the width is
			// given.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, null);
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = _Line2;
			// Entry 11 has a Dark1 line at 0.65/0.35 and a solid Dark1 fill at 0.5/0.5.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null);
			_Line2._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
			array[11] = _Line2;
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 12 and 17 get the same arguments, a round-dashed Dark1 line, but they are
			// built as separate objects.
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.RoundDash);
			array[12] = _Line2;
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, LineJoin.Bevel, null);
			array[13] = _Line2;
			// Entries 14 and 29 keep only what SetStyleEntry gives them.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			array[14] = _Line2;
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// In entry 15 the line call passes no color, and the line brush is then set to a
			// gradient.
			ApplyLineProperties(ref _Line2._spPr, null, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null);
			// The first stop listed is Dark1 with three transforms at 100000, and the second is
			// Light1 at 0; the angle is 90 and Scaled is false.
			value = new GradientBrush
			{
				GradientStops = new SchemeGradientStop[2]
				{
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42), 100000),
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36), 0)
				},
				Angle = 90.0,
				Scaled = false
			};
			// Writing Brush needs _lineProperties to be non-null after the ApplyLineProperties
			// call.
			_Line2._spPr._lineProperties.Brush = value;
			array[15] = _Line2;
			// Entry 16 gets a second GradientBrush with the same values, so entries 15 and 16 do
			// not share a brush object.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			value = new GradientBrush
			{
				GradientStops = new SchemeGradientStop[2]
				{
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42), 100000),
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36), 0)
				},
				Angle = 90.0,
				Scaled = false
			};
			// The spPr is replaced after SetStyleEntry, so any line set up there is dropped. The
			// pen comes from Pen.CreateDefault() instead, before the gradient brush is put on it.
			_Line2._spPr = CreateSpPr();
			_Line2._spPr._lineProperties = Pen.CreateDefault();
			_Line2._spPr._lineProperties.Brush = value;
			array[16] = _Line2;
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.RoundDash);
			array[17] = _Line2;
			// Entry 18 has a Dark1 line at 0.5/0.5.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, null, null);
			array[18] = _Line2;
			// Entry 19 uses the Major font, and its new ShapeProperties(false) comes after
			// SetStyleEntry, so its only shape setting is a Light1 fill at 0.95 with third value
			// 0.39.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			_Line2._spPr = new ShapeProperties(false);
			_Line2._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39));
			array[19] = _Line2;
			// Entries 20 and 21 are one plain object stored in both slots, the same way as slots 5
			// and 6.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			StyleEntry[] obj2 = array;
			int num2 = 20;
			array[21] = (styleEntry = _Line2);
			obj2[num2] = styleEntry;
			// Entry 22 uses the Major font with a thick Dark1 line of 31750, round caps and the
			// 0.75/0.25 pair.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null);
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = _Line2;
			// Entry 23 has a thin Dark1 line at 0.5/0.5 with bevel joins.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Bevel, null);
			array[23] = _Line2;
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Entry 24 is the only entry with size 18 text, and it is bold.
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 18.0,
				Bold = true,
				Kerning = 1200,
				Baseline = 0.0
			};
			array[24] = _Line2;
			// Entry 25 gets a PhColor line of width 19050 with flat caps and the style color -1 on
			// its line reference.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			_Line2._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, null);
			array[25] = _Line2;
			// Entry 26 uses the Major font and sets only its text format.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = _Line2;
			// Entry 27 has a Dark1 line at 0.65/0.35 and a plain Light1 solid fill.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref _Line2._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null);
			_Line2._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = _Line2;
			// In entry 28, ShapeProperties(false) replaces the shape and Pen.NoPen is set
			// explicitly, so the entry has no line and no fill is set here.
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			_Line2._spPr = new ShapeProperties(false);
			_Line2._spPr._lineProperties = Pen.NoPen;
			_Line2._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[28] = _Line2;
			SetStyleEntry(ref _Line2, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			array[29] = _Line2;
			// The array is attached only after every slot has been filled, and then the style is
			// returned.
			_Line.styleEntries = array;
			return _Line;
		}
	}
}
