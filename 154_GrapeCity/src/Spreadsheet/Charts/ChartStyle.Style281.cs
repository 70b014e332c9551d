/*
 * Builds the chart style numbered 281 as a static factory: it makes a ChartStyle, gives it a
 * circle marker, fills a 30-slot StyleEntry table one slot at a time, and attaches the table
 * before returning. Each slot is built by the same steps: SetStyleEntry resets the shared variable
 * se, then optional line, fill, text and body settings are layered on top, and the result is
 * stored. Every slot from 0 to 29 is assigned, so no slot is left null. Slots 5 and 6, and slots
 * 20 and 21, hold the same entry object.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		#region Private Methods

		/// <summary>
		/// Returns a new ChartStyle on each call, so callers may change the result without touching
		/// other styles; nothing here is cached.
		/// </summary>
		private static ChartStyle CreateDefaultStyle41()
		{
			ChartStyle cs = new ChartStyle(281);
			// Default series marker is a circle of size 5. Later code can read it when a series
			// sets no marker of its own.
			cs.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };

			// Converter for the English Metric Unit (EMU) text insets of entry 4. EMU is the
			// DrawingML unit, with 914400 per inch and 12700 per point.
			GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter dpi = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.DefaultInternal;

			// The table length of 30 must match the highest index written below (29) plus one.
			StyleEntry[] add = new StyleEntry[30];
			// se is passed by ref to each SetStyleEntry call, so that call can give it a new value
			// before each slot is filled. It starts as null.
			StyleEntry se = null;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// The text format is set after SetStyleEntry, so it is not lost when se is reset.
			// Entry 0 is the only 9 pt entry that is bold.
			se._defRPr = new TextFormat(true) { FontSize = 9f, Bold = true, Kerning = 1200 };
			add[0] = se;			
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Width 9525 EMU is 0.75 pt. In every call that passes both fractions after the color,
			// the two sum to 1, for example 0.15 and 0.85.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[1] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// The fill is assigned after ApplyLineProperties. That call takes _spPr by ref and so
			// may replace it, and a fill set earlier could then be lost.
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[2] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[3] = se;
			// Entry 4 is the only entry that passes ThemeFont.None and the only one given text
			// body properties. Its font color is Dark2 with one transform value, 0.75.
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			se._bodyPr = new TextBodyProperties();
			se._bodyPr.Rotation = 0;
			se._bodyPr.SpaceFirstLastParagraph = true;
			// A chained assignment that sets both vertical and horizontal overflow to Clip.
			se._bodyPr.VerticalOverflowValue = se._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			se._bodyPr.VerticalText = TextOrientation.Horizontal;
			se._bodyPr.WrapText = true;
			// Left and right insets are 36576 EMU (0.04 inch), twice the top and bottom insets of
			// 18288 EMU (0.02 inch). They are converted to fractional pixels through dpi.
			se._bodyPr.InsetLeft = dpi.EmusToPixelsFP(36576);
			se._bodyPr.InsetTop = dpi.EmusToPixelsFP(18288);
			se._bodyPr.InsetRight = dpi.EmusToPixelsFP(36576);
			se._bodyPr.InsetBottom = dpi.EmusToPixelsFP(18288);
			se._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			se._bodyPr.AnchorCentered = true;
			se._bodyPr.AutoFit = ChartDefaults.Rect;
			add[4] = se;
			// Entries 5 to 9 pass 0, 3, 2 where every other entry passes 0, 0, 0.
			SetStyleEntry(ref se, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// The reference fill color is cleared after SetStyleEntry, so it does not keep what
			// that call put there.
			se._fillRef._color = SchemeColor.Empty;
			// Both slots hold one shared object. A later change made through add[5] also shows
			// through add[6].
			add[5] = add[6] = se;
			SetStyleEntry(ref se, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// The line reference color is cleared, and the line below takes PhColor instead. Its
			// width is 31750 EMU, which is 2.5 pt, with round caps and round joins.
			se._lnRef._color = SchemeColor.Empty;
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 31750, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			add[7] = se;
			SetStyleEntry(ref se, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._fillRef._color = SchemeColor.Empty;
			// Entry 8 clears the fill reference color and draws a 12700 EMU (1 pt) line in Light2.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Light2, null, null, null, 12700, null, null, null, LineJoin.Round, null, null, null, null, null);
			add[8] = se;
			SetStyleEntry(ref se, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.Empty;
			// Same pattern as entry 7, but the line is narrower: 9525 EMU, or 0.75 pt.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525D, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			add[9] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[10] = se;
			// Entry 11 differs from its neighbors in two ways. Its font color is Dark1, and it has
			// a filled shape: the fill is Dark1 with transforms 0.65 and 0.35.
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			add[11] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Entries 12, 17 and 23 share this 0.75 pt dashed Text2 line.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			add[12] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			add[13] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.4, 0.6, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			add[14] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			add[15] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Entry 16 passes no width, unlike the other Text2 lines, which use 9525 EMU.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
			add[16] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			add[17] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			add[18] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[19] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Slots 20 and 21 share one entry that keeps only what SetStyleEntry set.
			add[20] = add[21] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[22] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			add[23] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Entry 24 is the only entry with 16 pt bold text. Every other text format in the
			// table uses 9 pt.
			se._defRPr = new TextFormat(true) { FontSize = 16f, Bold = true, Kerning = 1200 };
			add[24] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.Empty;
			// A 19050 EMU (1.5 pt) PhColor line with round caps and a RoundDot dash. As in entries
			// 7 and 9, the line reference color is cleared first.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
			add[25] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[26] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Entry 27 draws a Text1 line and fills with Light1. The fill is set after the line
			// call, for the same reason as in entry 2.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			add[27] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
			add[28] = se;
			SetStyleEntry(ref se,  0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			add[29] = se;
			// The table is attached only after all 30 slots are set, so a returned style never has
			// a partly filled table.
			cs.styleEntries = add;
			return cs;
		}

		#endregion
	}
}
