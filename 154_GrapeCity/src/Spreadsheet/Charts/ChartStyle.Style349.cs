/*
 * Builds the built-in chart style with id 349. A single static factory fills a 30-slot StyleEntry
 * array one slot at a time, sets a default circle marker, and stores both on a new ChartStyle.
 * Each slot starts from SetStyleEntry, which sets the shared element variable through ref. The
 * slot is then adjusted with line settings from ApplyLineProperties, solid or gradient fills,
 * default text run formats and, in one slot, a text body. Colors come from theme slots, used
 * either plain or through CreateThemeColorWithTransforms.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Represents layout and style (formatting) for chart elements
	/// </summary>
	public partial class ChartStyle
	{
		/// <summary>
		/// Builds a new ChartStyle and all of its entries on every call. Nothing is cached here, so
		/// a caller that wants one shared instance has to keep it.
		/// </summary>
		private static ChartStyle CreateDefaultStyles39()
		{
			ChartStyle chartStyle = new ChartStyle(349);
			// Every index from 0 to 29 is written below. A slot left out would stay null in the
			// stored array.
			var entries = new StyleEntry[30];
			// Starts null. SetStyleEntry gets it by ref and must assign it before _defRPr is
			// touched on the next line. The same variable is reused for every slot after each
			// entry is stored.
			StyleEntry element = null;
			// The transform values 0.65 and 0.35 sum to one. So does every such pair in this
			// method, such as 0.15/0.85, 0.75/0.25, 0.6/0.4 and 0.5/0.5.
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// Slot 0 differs from slot 1 only in Capitalization set to all caps. Both use 9 pt
			// text with the same Kerning value.
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			entries[0] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[1] = element;
			// Slot 2 and the shared slot 20/21 are the only entries that pass the no-fill and
			// no-line override flags. Every other slot uses None.
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Read as DrawingML EMUs at 12700 per point, width 9525 is 0.75 pt. The 28575 used in
			// slot 7 would be 2.25 pt.
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// _spPr is passed by ref to ApplyLineProperties above. The fill is therefore set on
			// whatever ShapeProperties that call leaves, so this line must stay after it.
			element._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[2] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null)), StyleEntryModifier.None);
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[3] = element;
			// Slot 4 sets Background1 as its text color over a fill of Text1 at 0.5/0.5. It is
			// also the only slot given a text body.
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, null, null, null, null, null, null)), StyleEntryModifier.None);
			// No ApplyLineProperties call runs for this slot, so ShapeProperties is constructed
			// here before the fill is assigned.
			element._spPr = new ShapeProperties(false);
			element._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null));
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			element._bodyPr = CreateDefaultTextBody();
			// AutoFit comes from ChartDefaults.Rect and overwrites whatever CreateDefaultTextBody
			// set.
			element._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slots filled with PhColor gradients (5, 6 and 8) set _fillRef._color to this style
			// color. Slots drawing PhColor lines (7, 8, 9 and 25) set _lnRef._color the same way.
			element._fillRef._color = SchemeColor.CreateStyleColor(-1);
			GradientBrush gradient = new GradientBrush();
			gradient.TileFlipMode = TileFlipMode.None;
			gradient.RotateWithShape = true;
			// Stop positions use a 0 to 100000 scale, as in DrawingML, where 75000 is 75 percent
			// of the way along the gradient.
			gradient.GradientStops = new SchemeGradientStop[4];
			gradient.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
			gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 75000);
			gradient.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
			gradient.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
			// Angle 180 applies here. Slot 8 rebuilds the same four stops but uses Angle 90.
			gradient.Angle = 180.0;
			gradient.Scaled = true;
			element._spPr = new ShapeProperties(false);
			element._spPr._fill = gradient;
			entries[5] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			element._fillRef._color = SchemeColor.CreateStyleColor(-1);
			gradient = new GradientBrush();
			gradient.TileFlipMode = TileFlipMode.None;
			gradient.RotateWithShape = true;
			// This gradient has only two stops, given with positions 100000 and then 50000. The
			// first is PhColor with 0.0 in the third transform position, and the second is plain
			// PhColor.
			gradient.GradientStops = new SchemeGradientStop[2];
			gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.0, null, null, null), 100000);
			gradient.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 50000);
			gradient.Angle = 180.0;
			gradient.Scaled = true;
			element._spPr = new ShapeProperties(false);
			element._spPr._fill = gradient;
			entries[6] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			element._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			entries[7] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			element._lnRef._color = SchemeColor.CreateStyleColor(-1);
			element._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// The last argument, 0.95, is given only in this ApplyLineProperties call. Every other
			// call passes null there.
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
			// A new GradientBrush is built instead of reusing slot 5's. Each slot therefore owns
			// its brush, and a later change to one does not reach the other.
			gradient = new GradientBrush();
			gradient.TileFlipMode = TileFlipMode.None;
			gradient.RotateWithShape = true;
			gradient.GradientStops = new SchemeGradientStop[4];
			gradient.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
			gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 75000);
			gradient.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
			gradient.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
			gradient.Angle = 90.0;
			gradient.Scaled = true;
			// No ShapeProperties is constructed for this slot. The fill lands on the instance that
			// ApplyLineProperties left in _spPr above.
			element._spPr._fill = gradient;
			entries[8] = element;
			// The marker default sits between slots 8 and 9 but never touches element, so its
			// place in the sequence has no effect on the entries.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			element._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entries[9] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// Only color and width are given here. Cap, dash, alignment and join stay null, unlike
			// slot 2, which passes all four.
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[10] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// The fill uses Dark1 at 0.75/0.25 while the line uses Text1 at 0.65/0.35. Slot 27
			// repeats this line setup with a plain Light1 fill.
			element._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			entries[11] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entries[12] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entries[13] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 14 keeps only what SetStyleEntry sets, with no line, fill or text changes. Slot
			// 29 at the end is built the same way.
			entries[14] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Slots 15 and 16 receive identical settings, so keeping them alike means editing both
			// calls.
			entries[15] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entries[16] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entries[17] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entries[18] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[19] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// The chained assignment stores one reference in both slots. Slots 20 and 21 are
			// therefore the same StyleEntry object, and a change to one shows in the other.
			entries[20] = entries[21] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// _lineProperties is read right after ApplyLineProperties, so that call must have
			// filled it in or this access fails. Both line ends get no arrowhead, with narrow
			// width and short length recorded.
			element._spPr._lineProperties.LineEndHead = new CustomLineEnd
			{
				Type = ArrowheadStyle.None,
				Width = ArrowheadWidth.Narrow,
				Length = ArrowheadLength.Short
			};
			element._spPr._lineProperties.LineEndTail = new CustomLineEnd
			{
				Type = ArrowheadStyle.None,
				Width = ArrowheadWidth.Narrow,
				Length = ArrowheadLength.Short
			};
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[22] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[23] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// Slot 24 is the only entry with 18 pt bold text. Spacing 50 and Baseline 0.0 are set
			// in no other slot.
			element._defRPr = new TextFormat(true)
			{
				FontSize = 18.0,
				Bold = true,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = 50,
				Baseline = 0.0
			};
			entries[24] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// This slot uses a round cap and leaves the join null, while slot 9 also passes
			// LineJoin.Round.
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, null, null, null, null, null, null);
			element._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entries[25] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[26] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref element._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// The Light1 fill is set after ApplyLineProperties, on the ShapeProperties that call
			// left in _spPr.
			element._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			element._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[28] = element;
			SetStyleEntry(ref element, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			entries[29] = element;
			// The array is attached only after all 30 slots are written, so the returned style
			// never holds a partly filled array.
			chartStyle.styleEntries = entries;
			return chartStyle;
		}
	}
}
