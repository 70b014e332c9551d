/*
 * Builds one predefined chart style, numbered 295, as a ChartStyle whose thirty style entries and
 * default marker are all fixed when it is built. Each entry is made the same way. SetStyleEntry
 * fills style_entry with its base references, a font choice and an optional font color. The code
 * then overrides reference colors, shape fill, line settings, effects or text format, and stores
 * the result in its slot. Because entries are placed by index, each one must stay in its position.
 * The filled array is attached to the style only at the end, and the style is returned.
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
		/// Takes no input. Every call builds a fresh ChartStyle, entry array, effects lists and
		/// marker.
		/// </summary>
		private static ChartStyle CreateDefaultStyle62()
		{
			ChartStyle chart_style = new ChartStyle(295);
			// Thirty slots, indexes 0 to 29. Every slot is assigned below, with 20 and 21 sharing
			// one entry, so no slot is left null.
			StyleEntry[] entries = new StyleEntry[30];
			// One variable serves for all entries. It is passed by ref, so SetStyleEntry can
			// assign it, and each finished entry's reference is stored in the array before the
			// next call.
			StyleEntry style_entry = null;
			// Used only for the glow radius in entry 13, the one place in this method where a size
			// is converted from EMUs.
			UnitConverter unitConverter = UnitConverter.DefaultInternal;
			// Entry 0 uses the minor font with Light1 text and a bold 9-point run format, and sets
			// no shape or line overrides.
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			entries[0] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			// Entry 1 keeps entry 0's base but sets the line reference color to style color 0. It
			// uses an all-caps, non-bold text format whose spacing comes from DEFAULT_GAP_WIDTH
			// rather than a literal.
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = DEFAULT_GAP_WIDTH,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			entries[1] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			style_entry._fillRef._color = SchemeColor.CreateStyleColor(0);
			// A new ShapeProperties is assigned before ApplyLineProperties runs on it. Swapping
			// the order would drop whatever that call wrote into _spPr, because the assignment
			// replaces the whole object.
			style_entry._spPr = new ShapeProperties(false);
			style_entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// Null arguments leave those line settings unspecified. Here the call sets width 9525,
			// a flat cap, a single compound line, a centered pen and a round join.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 10.0,
				Kerning = 1200
			};
			entries[2] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			style_entry._spPr = new ShapeProperties(false);
			// Entry 3's fill is the placeholder color with one transform value, 0.7, in the third
			// transform slot; every other transform is left null.
			style_entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, new double?(0.7), null, null, null));
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[3] = style_entry;
			// Entry 4 is the only entry using the major theme font, and it passes no font color.
			// Its font and line reference colors come from style color -1 instead.
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Major, null, StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			style_entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
			style_entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Entry 4 is also the only entry given a text body, built by CreateDefaultTextBody and
			// then set to AutoFit ChartDefaults.Rect.
			style_entry._bodyPr = CreateDefaultTextBody();
			style_entry._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			style_entry._spPr = new ShapeProperties(false);
			// The two transform values 0.2 and 0.8 add up to 1. Entry 6 repeats this exact fill.
			style_entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.2), new double?(0.8), null, null, null, null));
			entries[5] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			style_entry._spPr = new ShapeProperties(false);
			style_entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.2), new double?(0.8), null, null, null, null));
			// Adding an empty Shape3D is the only difference between entries 6 and 5.
			style_entry._spPr._shape3D = new Shape3D();
			entries[6] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			style_entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 7 draws the widest line in this style, 34925, in Light1 with a round cap and
			// join. Its line and effect references both use style color -1.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.Light1, null, null, null, 34925.0, new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			DynamicArray<Effect> list = new DynamicArray<Effect>(0);
			OuterShadowEffect outerShadowEffect = new OuterShadowEffect();
			// The distance is the fraction 8/3, set directly rather than converted through
			// unitConverter as the glow radius in entry 13 is. The shadow uses direction 45,
			// top-left alignment and does not rotate with the shape.
			outerShadowEffect.Distance = 2.6666666666666665;
			outerShadowEffect.Direction = 45.0;
			outerShadowEffect.Alignment = RectAlignment.TopLeft;
			outerShadowEffect.RotateWithShape = false;
			outerShadowEffect.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
			list.Add(outerShadowEffect);
			style_entry._spPr._effects = list;
			entries[7] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 8 sets its line before its fill. ApplyLineProperties receives _spPr by ref, so
			// the fill write goes into whatever object that call left there.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225.0, null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			style_entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = style_entry;
			// The default marker, a circle of size 5, is set on the style itself rather than on
			// any entry.
			chart_style.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 5
			};
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entries[9] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Many entries share this line recipe: placeholder color, values 0.6 and 0.4, and
			// width 9525. Entries 10, 11, 12, 13, 17, 18, 23 and 27 differ only in dash, join,
			// fill, effects or text.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[10] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// Entry 11 adds a Dark1 fill transformed by 0.35 and 0.65, another pair that sums to
			// 1.
			style_entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.35), new double?(0.65), null, null, null, null));
			entries[11] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, new DashStyle?(DashStyle.Dot), null, null, null, null);
			entries[12] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// A new list is needed here. Reusing the one already stored in entry 7 would also add
			// the glow to entry 7's effects.
			list = new DynamicArray<Effect>(0);
			GlowEffect glowEffect = new GlowEffect();
			// 25400 EMUs is 2 points. EmusToPixelsFP turns that into the fractional pixel radius
			// the glow stores.
			glowEffect.Radius = unitConverter.EmusToPixelsFP(25400L);
			glowEffect.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1);
			list.Add(glowEffect);
			style_entry._spPr._effects = list;
			entries[13] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._fillRef._color = SchemeColor.CreateStyleColor(0);
			style_entry._spPr = new ShapeProperties(false);
			// Entry 14 uses the shared WidthRatio constant as its only fill transform and, like
			// entry 6, carries a Shape3D.
			style_entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, new double?(WidthRatio), null, null, null));
			style_entry._spPr._shape3D = new Shape3D();
			entries[14] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.Light1, 0.6, 0.4, null, 9525.0, new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[15] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Entry 16 sets only the Light1 values 0.5 and 0.5 and passes no width, so the width
			// and every line option stay unspecified.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.Light1, 0.5, 0.5, null, null, null, null, null, null, null, null, null, null, null);
			entries[16] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Entry 17 is built with the same calls and values as entry 12, dotted line included.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, new DashStyle?(DashStyle.Dot), null, null, null, null);
			entries[17] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entries[18] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[19] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// The same reference goes into slots 20 and 21, so both slots share one object and a
			// later change through either slot shows in the other. The entry carries only the
			// SetStyleEntry defaults with Dark1 text.
			entries[20] = (entries[21] = style_entry);
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Entry 22 has the thinnest line here, 3175, with the same flat, single, centered,
			// round-join options as entry 2.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175.0, new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[22] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// This is the same dotted recipe as entries 12 and 17, plus 0.5 in the twelfth
			// argument, the only call that sets that slot.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, new DashStyle?(DashStyle.Dot), 0.5, null, null, null);
			entries[23] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			// Entry 24 has the largest text in the style: 15-point bold, all caps, with a literal
			// spacing of 100 where entry 1 uses DEFAULT_GAP_WIDTH.
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 15.0,
				Bold = true,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = 100,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			entries[24] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entry 25 is the only call that sets the fourth argument, 0.5, leaving the two
			// transform slots before it null. It uses width 28575 with a round cap and join.
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575.0, new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[25] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[26] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			style_entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref style_entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// Entry 27 repeats entry 18's line and adds a Dark2 fill with a single transform value
			// of 0.95.
			style_entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, new double?(0.95), null, null, null, null, null));
			entries[27] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			style_entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[28] = style_entry;
			SetStyleEntry(ref style_entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			entries[29] = style_entry;
			// The array is attached only after every slot is filled, and the method returns
			// without any further check on the entries.
			chart_style.styleEntries = entries;
			return chart_style;
		}
    }
}
