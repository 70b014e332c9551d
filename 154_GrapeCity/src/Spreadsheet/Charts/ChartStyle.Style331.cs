/*
 * Builds the built-in chart style numbered 331. The result is a ChartStyle with a default circle
 * marker of size 8 and a table of thirty StyleEntry objects, indexed 0 through 29. One local,
 * value, is reused for every slot. Each slot starts with a SetStyleEntry call through ref, passing
 * a theme font, a text color and modifier flags. Line, fill, effect, text and body properties are
 * then set on value before it is stored, so each store must come before the next SetStyleEntry
 * call.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new ChartStyle on each call; nothing here caches the result, so two calls give
		/// two distinct objects.
		/// </summary>
		private static ChartStyle CreateDefaultStyle74()
		{
			ChartStyle chartStyle = new ChartStyle(331);
			// The default marker lives on the style itself, apart from the thirty entries.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 8
			};
			// Thirty slots, and every one is filled below; two pairs share one object each, so no
			// slot stays null.
			StyleEntry[] array = new StyleEntry[30];
			StyleEntry value = null;
			// Turns EMU distances (914,400 per inch) into the pixel values that the body insets
			// and the shadow radius take.
			IO.OpenXml.UnitConverter defaultInternal = IO.OpenXml.UnitConverter.DefaultInternal;
			// Entry 0 is a 9-point text format in all capitals, with no line or fill set beyond
			// what SetStyleEntry gives.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			array[0] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			// Line widths here are in EMU, so 9525 is 0.75 point (9525 / 12700). The two fractions
			// after the color add to 1, as in every such pair in this method, but here they come
			// in the reverse order of the text color's pair.
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			array[1] = value;
			// Entry 2 allows no-fill and no-line overrides, as only entries 20 and 21 also do; it
			// pairs a faint Text1 outline with a Background1 fill.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			value._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25), StyleEntryModifier.None);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[3] = value;
			// Entry 4 gets its shape properties from CreateSpPr instead of ApplyLineProperties, so
			// this method gives it a fill but no line settings.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			value._spPr = CreateSpPr();
			value._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85));
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Body properties are set only on this entry: text wraps, clips in both directions and
			// is anchored centered.
			value._bodyPr = new TextBodyProperties();
			value._bodyPr.Rotation = 0.0;
			value._bodyPr.SpaceFirstLastParagraph = true;
			value._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			value._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			value._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
			value._bodyPr.WrapText = true;
			// Left and right insets are 36576 EMU (0.04 inch), twice the 18288 EMU top and bottom
			// insets; their pixel sizes depend on the converter.
			value._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
			value._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
			value._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
			value._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
			value._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			value._bodyPr.AnchorCentered = true;
			value._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = value;
			// Entries 5 and 6 give the line, fill and effect references the same style color, and
			// use the PhColor placeholder for a 28575 EMU (2.25 point) line, the fill and the
			// shadow, so they carry no fixed hue of their own.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			value._lnRef._color = SchemeColor.CreateStyleColor(-1);
			value._fillRef._color = SchemeColor.CreateStyleColor(-1);
			value._effectRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, null, null, null, null, null, null, null, null, null);
			value._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.1));
			// A new effects list holding one inner shadow, with a radius of 114300 EMU (0.125
			// inch), in the PhColor placeholder.
			DynamicArray<GrapeCity.Drawing.Effects.Effect> dynamicArray = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
			GrapeCity.Drawing.Effects.InnerShadowEffect innerShadowEffect = new GrapeCity.Drawing.Effects.InnerShadowEffect();
			innerShadowEffect.Radius = defaultInternal.EmusToPixelsFP(114300L);
			innerShadowEffect._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
			dynamicArray.Add(innerShadowEffect);
			value._spPr._effects = dynamicArray;
			// Both slots hold one reference, so a later change made through either slot shows in
			// the other.
			array[5] = (array[6] = value);
			// Entry 7 is a 38100 EMU (3 point) PhColor line with round caps and joins; no fill is
			// set here.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			value._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.PhColor, null, null, null, 38100.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			array[7] = value;
			// Entry 8 is fill only: CreateSpPr replaces whatever value._spPr held, and only the
			// fill reference gets the style color.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			value._fillRef._color = SchemeColor.CreateStyleColor(-1);
			value._spPr = CreateSpPr();
			value._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[8] = value;
			// Entry 9 matches entry 7 except that its line is 9525 EMU (0.75 point) wide.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			value._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			array[9] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = value;
			// Entry 11 has a 2.25 point Text1 outline around a Dark1 fill, both using the
			// 0.65/0.35 pair.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 28575.0, null, null, null, null, null, null, null, null, null);
			value._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
			array[11] = value;
			// Entries 12 and 13 differ only in the round join that entry 13 sets.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
			array[12] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			array[13] = value;
			// Entry 14 keeps only what SetStyleEntry gives, as entries 20, 21 and 29 also do.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			array[14] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 15 and 16 differ only in their fraction pair: 0.15/0.85 against 0.05/0.95.
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			array[15] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			array[16] = value;
			// Entry 17 has a 25400 EMU (2 point) Text1 line and uses Text1 rather than Dark1 as
			// its text color.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 25400.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			array[17] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			array[18] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[19] = value;
			// Entries 20 and 21 share one object that allows no-fill and no-line overrides and
			// sets nothing else.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			array[20] = (array[21] = value);
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			array[23] = value;
			// Entry 24 is the only one using the major theme font, at 20 points; every other text
			// format in this method is 9 points.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 20.0,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			array[24] = value;
			// Entry 25 matches entry 7 except that its line is 19050 EMU (1.5 points) wide.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			value._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			array[25] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = value;
			// Entry 27 has a 2.25 point Text1 outline with a Light1 fill.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref value._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 28575.0, null, null, null, null, null, null, null, null, null);
			value._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = value;
			// Entry 28 differs from entry 26 only in its bold text.
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
			value._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			array[28] = value;
			SetStyleEntry(ref value, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			array[29] = value;
			// The array is assigned by reference, so any later change to an entry through the
			// returned style changes this same table.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
