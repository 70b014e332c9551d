/*
 * Builds a chart style: a ChartStyle made with 264, a circular default marker of size 6, and a
 * 30-slot table of StyleEntry objects filled in index order. One working variable s is reused for
 * every slot. Each block first resets s through SetStyleEntry, which sets the font and text color.
 * It then adjusts shape properties (line, fill, shadow effects), default run formatting and
 * sometimes text body properties, and stores s in its slot. The table is attached to the style
 * only at the end, and no state outside the returned object is touched.
 */
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle 
	{                        
		/// <summary>
		/// Builds a fresh object graph on every call with nothing cached here, so callers that
		/// change the returned style do not affect later calls.
		/// </summary>
		private static ChartStyle CreateDefaultStyle35()
		{
			var cs = new ChartStyle(264);
			// The marker is set through its fields directly, before any style entry exists.
			cs.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle, 
				_size = 6
			};
			#region styles
			// Indices 0 to 29 are each assigned once below, two of them through chained
			// assignments. Any index above 29 would throw IndexOutOfRangeException.
			var styles = new StyleEntry[30];
			// Every block starts by passing s to SetStyleEntry by ref, so a block must not read or
			// change s before that call.
			StyleEntry s=null;
			// Scratch variables reused across blocks. Each block that uses them assigns new
			// instances before filling them, so entries 3, 4 and 5 never share an effect list,
			// shadow or color.
			DynamicArray<Effect> effects;
			OuterShadowEffect shadow;
			SchemeColor color;
			// Entry 0 changes nothing beyond its Major font, transformed Dark1 text color and
			// 9-point run format.
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			s._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200
				};
			styles[0] = s;
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// A width of 19050 is twice the 9525 used by many later entries.
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
			s._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Baseline = 0
			};
			styles[1] = s;
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// This gradient becomes the fill of entry 2. Its line comes from the
			// ApplyLineProperties call just above.
			var f = new GradientBrush();
			f.TileFlipMode = TileFlipMode.None;
			f.RotateWithShape = true;
			// The first two stops share plain Light1, so the colour is constant from 0 to 39000 on
			// the 0 to 100000 scale the stops use, about the first 39 percent. It then blends to
			// the transformed Light1 at 100000.
			f.GradientStops = new SchemeGradientStop[3] { 
				new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0), 
				new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000),
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000)
                };
			f.PathShadeType = PathShadeType.Circle;
			f.FillToRect = new Rectangle(50000,-80000,50000,180000);           
			s._spPr._fill = f;
			s._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styles[2] = s;
			// Entry 3 uses a Major font with Light1 text over a dark pattern fill, with a soft
			// outer shadow.
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
			// This replaces whatever shape properties SetStyleEntry left, so the pattern fill and
			// shadow below start from an object with no line set.
			s._spPr = new ShapeProperties(false);
			s._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.Percent75, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			// A new list is created here, so the shadow added below belongs to entry 3 alone.
			effects = new DynamicArray<Effect>(0);
			shadow = new OuterShadowEffect();
			shadow.Radius = 5.333333333333333;
			shadow.Distance = 4;
			shadow.Direction = 45;
			shadow.Alignment = RectAlignment.TopLeft;
			shadow.RotateWithShape = false;
			color = SchemeColor.CreatePresetColor(35);
			// Entry 3 uses alpha 40, while entry 5's wider shadow uses 20.
			color.InternalAlpha = 40;
			color.Space = ColorDefaults.Preset;
			color.Component1 = 35;
			shadow.Color = color;
			effects.Add(shadow);
			s._spPr._effects = effects;
			s._defRPr = new TextFormat(true)
			{
				FontSize = 10,
				Bold = true,
				Italic = false,
				Strike = TextStrike.None,
				Kerning = 1200,
				Baseline = 0
			};
			styles[3] = s;
			// Entry 4 repeats entry 3's pattern fill and shadow with new objects. It differs in
			// its 9-point, non-bold run format and in the text body properties added below.
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
			s._spPr = new ShapeProperties(false);
			s._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.Percent75, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			effects = new DynamicArray<Effect>(0);
			shadow = new OuterShadowEffect();
			shadow.Radius = 5.333333333333333;
			shadow.Distance = 4;
			shadow.Direction = 45;
			shadow.Alignment = RectAlignment.TopLeft;
			shadow.RotateWithShape = false;
			color = SchemeColor.CreatePresetColor(35);
			color.InternalAlpha = 40;
			color.Space = ColorDefaults.Preset;
			color.Component1 = 35;
			shadow.Color = color;
			effects.Add(shadow);
			s._spPr._effects = effects;
			s._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			// Text is clipped in both directions, wrapped and anchored centre. The left and right
			// insets (3.84) are twice the top and bottom ones (1.92).
			s._bodyPr = new TextBodyProperties()
			{
				Rotation = 0,
				SpaceFirstLastParagraph = true,
				VerticalOverflowValue = TextOverflowType.Clip,
				HorizontalOverflowValue = TextOverflowType.Clip,
				VerticalText = TextOrientation.Horizontal,
				WrapText = true,
				InsetLeft = 3.84,
				InsetTop = 1.92,
				InsetRight= 3.84,
				InsetBottom=1.92,
                AnchorAlignment = VerticalAlignment.Center,
				AnchorCentered = true
			};
			styles[4] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Every entry whose colour is PhColor (5, 7, 8, 9 and 25) also sets its fill or line
			// reference colour to CreateStyleColor(-1).
			s._fillRef._color = SchemeColor.CreateStyleColor(-1);
			s._spPr = CreateSpPr();
			s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			effects = new DynamicArray<Effect>(0);
			shadow = new OuterShadowEffect();
			// This shadow is wider than the one in entries 3 and 4 (26.67 against 5.33), is scaled
			// by 1.02 in both directions and is centre-aligned.
			shadow.Radius = 26.666666666666668;
			shadow.HorizontalScalingFactor = 1.02;
			shadow.VerticalScalingFactor = 1.02;
			shadow.Alignment = RectAlignment.Center;
			shadow.RotateWithShape = false;
			color = SchemeColor.CreatePresetColor(35);
			color.InternalAlpha = 20;
			color.Space = ColorDefaults.Preset;
			color.Component1 = 35;
			shadow.Color = color;
			effects.Add(shadow);
			s._spPr._effects = effects;
			// Both slots hold the same reference, so a change made through styles[5] is seen
			// through styles[6].
			styles[5] = styles[6] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 7 has a line but no fill of its own. Its PhColor line passes 0.85 in the
			// fourth transform position and is 31750 wide.
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 31750, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			styles[7] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s._fillRef._color = SchemeColor.CreateStyleColor(-1);
			s._spPr = CreateSpPr();
			// Entry 8 is a solid PhColor fill with the same 0.85 value, in the same argument
			// position as entry 7's line.
			s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));       
			styles[8] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			styles[9] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// Entry 10 pairs a thin Dark1 line with the 9-point run format shared by many text
			// entries.
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
			s._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styles[10] = s;  

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			// The fill is written after ApplyLineProperties, onto whatever _spPr that by-ref call
			// leaves in s.
			s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
			styles[11] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 12 and 17 are built with identical arguments and each get a dashed thin
			// Dark1 line.
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styles[12] = s;
 
			// Entry 13 differs from the Dark1 entries only in using Text1 for its text color.
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			styles[13] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styles[14] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark2), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, null, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// A new brush is created instead of changing f, so entry 2's fill, which still refers
			// to the old brush, stays as it was.
			f = new GradientBrush();
			// The stops are listed from position 100000 down to 0. Angle 90 with Scaled false sets
			// the gradient direction.
			f.GradientStops = new SchemeGradientStop[2] { 
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null),100000), 
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null),0) 
			};
			f.Angle = 90;
			f.Scaled = false;
			// The gradient goes on the line, not the fill, and is set after ApplyLineProperties,
			// so it overrides any line brush that call chose.
			s._spPr._lineProperties.Brush = f;
			styles[15] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Every line argument is null, width included. The only differences from entry 15 are
			// this line setup and the Text1 text color, and the same gradient is rebuilt below.
			ApplyLineProperties(ref s._spPr, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
			f = new GradientBrush();
			f.GradientStops = new SchemeGradientStop[2] { 
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null),100000), 
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null),0) 
			};
			f.Angle = 90;
			f.Scaled = false;
			s._spPr._lineProperties.Brush = f;
			styles[16] = s;
                         
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styles[17] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
			styles[18] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			s._spPr = CreateSpPr();
			// Entry 19 has a light solid fill with a 9-point run format and shared text body
			// defaults.
			s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));
			s._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200
				};
			// Entries 19 and 24 take their body properties from the shared helper, while entry 4
			// builds its own inline.
			s._bodyPr = CreateTextBodyProperties();                                                                                                       
			styles[19] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// One instance fills both slots, so a change through either index shows in the other.
			styles[20] = styles[21] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			s._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200
				};
			styles[22] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, null, null, null, null, null, null, null, null);
			styles[23] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// Entry 24 has the largest run format in the table, 18-point bold.
			s._defRPr = new TextFormat(true)
				{
					FontSize = 18,
					Bold = true,
					Kerning = 1200,
					Baseline = 0
				};
			s._bodyPr = CreateTextBodyProperties();
			styles[24] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// This PhColor line is twice the 9525 width of entry 9's PhColor line.
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, null, null, null, null, null);
			styles[25] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			s._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200
				};
			styles[26] = s;
 
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.65, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
			// Entry 27 combines a thin Dark1 line with a plain Light1 solid fill.
			s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styles[27] = s;

			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			s._spPr = CreateSpPr();
			// The empty brush is set explicitly on the new shape properties rather than leaving
			// their fill as CreateSpPr made it.
			s._spPr._fill = Brush.Empty;
			s._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			styles[28] = s;

			// Like entries 14, 20 and 21, entry 29 keeps only what SetStyleEntry sets.
			SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styles[29] = s;
 
			#endregion
			// Until this assignment the style holds no entries from this method, so the table must
			// be complete before it is attached.
			cs.styleEntries = styles;
			return cs;
		}
	} 
}
