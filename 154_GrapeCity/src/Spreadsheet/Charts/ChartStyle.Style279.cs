/*
 * Builds one built-in chart style: a ChartStyle carrying a default circle marker of size 6 and a
 * 30-slot StyleEntry table that is attached at the end and returned. Each slot follows the same
 * order: SetStyleEntry first sets the font reference and text color, then line properties, fills,
 * text formats, body properties or effects are layered onto that entry, and only then is it
 * stored. Slots 5 and 6, and slots 20 and 21, hold the same instance. Slots 15 and 16 each get
 * their own gradient brush.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// The style number passed to the constructor and the slot indices are fixed here, so any
		/// code reading the table by index depends on this exact layout of 30 entries.
		/// </summary>
		private static ChartStyle CreateDefaultStyle40()
		{
			ChartStyle chartStyle = new ChartStyle(279);
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// Every index from 0 to 29 is assigned below, so no slot is left null when the array
			// is attached.
			var styleArray = new StyleEntry[30];
			// styleEntry is passed by ref, so whatever SetStyleEntry leaves in it is the object
			// the following lines change and store. Storing must happen before the next
			// SetStyleEntry call.
			StyleEntry styleEntry = null;
			// Captured once and reused for every EMU-to-pixel conversion below, both the text
			// insets and the shadow distance.
			var unitConverter = UnitConverter.DefaultInternal;
			// Slot 0 takes a transformed Dark1 text color with no theme font. Its text format adds
			// bold to the 9-point size used by most text slots.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			styleArray[0] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 1 combines a line with text set in all capitals; the line's width and its round
			// cap and join are passed positionally, and the trailing nulls leave the remaining
			// options unset.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Baseline = 0.0
			};
			styleArray[1] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 2 swaps the two Dark1 transform values used in slots 0 and 1 and uses a thinner
			// width. The gradient built next replaces the fill on the same _spPr.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			GradientBrush gradientBrush = new GradientBrush();
			gradientBrush.TileFlipMode = TileFlipMode.None;
			gradientBrush.RotateWithShape = true;
			// Three stops on a 0–100000 position scale. The first two use plain Light1 at 0 and
			// 39000, so the color only starts changing after 39% of the path. The last stop uses a
			// transformed Light1.
			gradientBrush.GradientStops = new SchemeGradientStop[3];
			gradientBrush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
			gradientBrush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75), 100000);
			// Circle path shading is paired with FillToRect, which sets the region the circular
			// gradient is drawn toward.
			gradientBrush.PathShadeType = PathShadeType.Circle;
			gradientBrush.FillToRect = new Rectangle(50000.0, -80000.0, 50000.0, 180000.0);
			styleEntry._spPr._fill = gradientBrush;
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleArray[2] = styleEntry;
			// Slot 3 spells out non-italic, no strike and no underline, so these are explicit
			// values in the format rather than left unset.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Italic = false,
				Strike = TextStrike.None,
				Underline = TextUnderline.None,
				Kerning = 1200,
				Baseline = 0.0
			};
			styleArray[3] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Slot 4 gets fresh shape properties before the fill is assigned, so its fill does not
			// come from a line-properties call.
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			// Body properties are filled in field by field here, whereas slots 19 and 24 use
			// CreateTextBodyProperties.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// At 914400 EMU per inch, 36576 EMU is 0.04 inch and 18288 EMU is 0.02 inch. The left
			// and right insets are therefore twice the top and bottom ones before conversion to
			// pixels.
			styleEntry._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = true;
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			styleArray[4] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slots 5, 6 and 8 set a color on the fill reference, while slots 7, 9 and 25 set one
			// on the line reference.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			DynamicArray<Effect> dynamicArray = new DynamicArray<Effect>(0);
			InnerShadowEffect shadowEffect = new InnerShadowEffect();
			// 12700 EMU equals one point, so the inner shadow sits one point away in direction
			// 270.
			shadowEffect.Distance = unitConverter.EmusToPixelsFP(12700L);
			shadowEffect.Direction = 270.0;
			shadowEffect.Color = CreateThemeColorWithTransforms(SchemeThemeColors.Light1);
			dynamicArray.Add(shadowEffect);
			// The effects list is built before the shape properties exist and is attached once the
			// fill is set.
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85));
			styleEntry._spPr._effects = dynamicArray;
			// The chained assignment stores one object in both slots, so later changes through
			// either slot show in the other.
			styleArray[6] = (styleArray[5] = styleEntry);
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 7 is the only line entry using the PhColor fourth-argument transform, at 0.85,
			// paired with the widest width, 31750.0.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 31750.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			styleArray[7] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85));
			styleArray[8] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 9 gives PhColor no transforms, unlike slots 5 to 8.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			styleArray[9] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleArray[10] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// Slot 11 sets a solid fill on the same _spPr that ApplyLineProperties just populated,
			// so it gets both an outline and a fill.
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
			styleArray[11] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slots 12 and 17 make the same call, a Dash line at the slot-10 transforms.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styleArray[12] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			styleArray[13] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 14 keeps only what SetStyleEntry sets, with no shape or text overrides.
			styleArray[14] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Passing null as the color leaves the pen's color to the gradient brush assigned
			// below.
			ApplyLineProperties(ref styleEntry._spPr, null, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			gradientBrush = new GradientBrush();
			gradientBrush.GradientStops = new SchemeGradientStop[2];
			gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42), 100000);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36), 0);
			gradientBrush.Scaled = false;
			gradientBrush.Angle = 90.0;
			// This line depends on ApplyLineProperties having given _spPr a _lineProperties pen.
			// Slot 16 has no such call, so it creates the pen itself first.
			styleEntry._spPr._lineProperties.Brush = gradientBrush;
			styleArray[15] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 16 repeats slot 15's gradient on a newly created pen with default settings. A
			// separate GradientBrush instance is built so the two slots do not share one brush.
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._lineProperties = Pen.CreateDefault();
			gradientBrush = new GradientBrush();
			gradientBrush.GradientStops = new SchemeGradientStop[2];
			gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42), 100000);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36), 0);
			gradientBrush.Scaled = false;
			gradientBrush.Angle = 90.0;
			styleEntry._spPr._lineProperties.Brush = gradientBrush;
			styleArray[16] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styleArray[17] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
			styleArray[18] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			styleEntry._spPr = CreateSpPr();
			// Slot 19 uses a transformed Light1 as a solid background and helper-made body
			// properties.
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleEntry._bodyPr = CreateTextBodyProperties();
			styleArray[19] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// As with slots 5 and 6, both indices refer to one instance.
			styleArray[20] = (styleArray[21] = styleEntry);
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 22 uses the same wide width as slot 7, but with Dark1 and a round cap.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleArray[22] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			styleArray[23] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			// Slot 24 is the only entry with 18-point text. All other text formats here are
			// 9-point.
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 18.0,
				Bold = true,
				Kerning = 1200,
				Baseline = 0.0
			};
			styleEntry._bodyPr = CreateTextBodyProperties();
			styleArray[24] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 25 gives PhColor no transform and uses a width between the thin and wide lines,
			// with a flat cap.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, null, null, null, null, null);
			styleArray[25] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleArray[26] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// Slot 27 pairs an outline with a plain Light1 fill.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleArray[27] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			styleEntry._spPr = CreateSpPr();
			// Pen.NoPen explicitly removes the outline for slot 28 rather than leaving the line
			// unset.
			styleEntry._spPr._lineProperties = Pen.NoPen;
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			styleArray[28] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleArray[29] = styleEntry;
			// The table is assigned only after all 30 slots are filled, so the returned style
			// never carries a partly built array.
			chartStyle.styleEntries = styleArray;
			return chartStyle;
		}
	}
}
