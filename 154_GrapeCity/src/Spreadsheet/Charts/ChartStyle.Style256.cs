/*
 * Builds one fixed chart style preset: a ChartStyle constructed with 256 that holds thirty
 * StyleEntry slots and a default circle marker of size 6. CreateDefaultChartStyle4 fills the slots
 * in index order. For each slot it calls SetStyleEntry on the shared variable s, then may add line
 * properties, a fill brush, default text run properties or body properties to that entry before
 * storing it. Because s is reused, each slot holds whatever object s refers to when it is stored,
 * and slots 17 and 18, and 20 and 21, each share one object.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a style of a chart.
	/// </summary>
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new ChartStyle on every call. Nothing is cached here, so a caller that keeps
		/// the result owns that instance and all of its entries.
		/// </summary>
		private static ChartStyle CreateDefaultChartStyle4 ()
		{
			ChartStyle cs = new ChartStyle (256);
			// Exactly 30 slots. Every index from 0 to 29 is assigned below, so none stays null,
			// and adding an entry means growing this size as well.
			StyleEntry[] ss = new StyleEntry[30];

			// Starts as null and is passed by ref to SetStyleEntry before each block, so the edits
			// in each block act on the entry that call leaves in s.
			StyleEntry s = null;
			// In every two-number CreateThemeColorWithTransforms call in this file, the two values
			// sum to 1 (here 0.65 + 0.35). The same holds for the two numbers passed to
			// ApplyLineProperties.
			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			// Entry 0 has the same SetStyleEntry arguments as entry 1 and differs only in its text
			// format: bold here, with no caps, spacing or baseline values set.
			s._defRPr = new TextFormat (true) { FontSize = 9, Kerning = 1200, Bold = true };
			ss [0] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			// Sets capitalization, spacing, height normalization and baseline explicitly, which
			// most of the 9-point entries leave unset.
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0, NormalizeHeight = false, Baseline = 0,
			};
			ss [1] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Outline from Dark1 with transforms 0.15/0.85, round caps and joins and a single
			// inset pen. Entries 10 and 15 make the identical call.
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			// Assigned after ApplyLineProperties because that call takes _spPr by ref and may
			// replace it, so a fill written earlier could be lost. The pattern draws a Dark1 color
			// transformed by 0.1/0.9 over plain Light1.
			s._spPr._fill = new PatternBrush (GrapeCity.Drawing.PatternType.DarkDownwardDiagonal,
				CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.1, 0.9),
				SchemeColor.CreateThemeColor (SchemeThemeColors.Light1));
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [2] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.75, 0.25), StyleEntryModifier.None);
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [3] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			// Only the color transforms and the width 9525 are given; cap, style, alignment and
			// join are passed as null.
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, null,
					null, null, null);
			// Four-argument form: the first two transforms are null and only the last, 0.75, is
			// given. Entry 19 uses the same form with 0.5.
			s._spPr._fill = new SolidColorBrush (CreateThemeColorWithTransforms (SchemeThemeColors.Light1, null, null, 0.75));
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			// Entry 4 is the only entry that receives body text properties.
			s._bodyPr = CreateDefaultTextProperties ();
			ss [4] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Set after SetStyleEntry, so this style color is the one the fill reference keeps,
			// whatever that call assigned.
			s._fillRef._color = SchemeColor.CreateStyleColor (-1);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Light1, null, null, null, 19050, null, null, null, null);
			// Two-stop gradient on PhColor. The stop at 100000 uses the transformed color (0.6,
			// 0.4) and the stop at 0 uses the plain color, so the stops are listed highest
			// position first.
			s._spPr._fill = new GradientBrush (false, 90, new SchemeGradientStop[] {
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4), 100000),
				new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor),0)});
			ss [5] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Text1), StyleEntryModifier.None);
			s._fillRef._color = SchemeColor.CreateStyleColor (-1);
			// Identical to entry 5 except for the outline width, 50800 instead of 19050.
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Light1, null, null, null, 50800, null, null, null, null);
			s._spPr._fill = new GradientBrush (false, 90, new SchemeGradientStop[] {
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4), 100000),
				new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor),0)});
			ss [6] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The line reference color is overridden after SetStyleEntry. The outline uses PhColor
			// at width 22225 with a flat cap and round join, and this entry has no fill.
			s._lnRef._color = SchemeColor.CreateStyleColor (-1);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Flat, null, null, LineJoin.Round);
			ss [7] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s._lnRef._color = SchemeColor.CreateStyleColor (-1);
			// Entry 8 overrides both the line and fill reference colors, then gives a PhColor
			// outline of 15875 and a plain Light1 fill.
			s._fillRef._color = SchemeColor.CreateStyleColor (-1);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 15875, null, null, null, LineJoin.Round);
			s._spPr._fill = new SolidColorBrush (SchemeColor.CreateThemeColor (SchemeThemeColors.Light1));
			ss [8] = s;

			// Set between entries 8 and 9 but independent of the array. Every style built here
			// gets a circle marker of size 6.
			cs.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Matches entry 7 except that the outline width is 9525 and the join is the only other
			// line setting besides the flat cap.
			s._lnRef._color = SchemeColor.CreateStyleColor (-1);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round);
			ss [9] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [10] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			// Entry 11 pairs a 0.5/0.5 Dark1 outline with a solid Dark1 fill transformed by
			// 0.75/0.25. Entries 13 and 27 reuse the same outline call.
			s._spPr._fill = new SolidColorBrush (CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.75, 0.25));
			ss [11] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			ss [12] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			ss [13] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 14, 20, 21 and 29 carry only what SetStyleEntry sets, with no line, fill or
			// text overrides.
			ss [14] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			ss [15] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			ss [16] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			ss [17] = s;
			// Slots 17 and 18 hold the same object, so a later change made through either slot
			// shows in both.
			ss [18] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			// No ApplyLineProperties call precedes this, so _spPr is built here directly, carrying
			// only a Light1 fill whose last transform is 0.5.
			s._spPr = new ShapeProperties (false) { _fill = new SolidColorBrush (CreateThemeColorWithTransforms (SchemeThemeColors.Light1, null, null, 0.5)) };
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [19] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The chained assignment stores one object in both slots 20 and 21, with the same
			// sharing as slots 17 and 18.
			ss [20] = ss [21] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [22] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			ss [23] = s;

			// Entry 24 is the only entry using the major theme font, and its 16-point bold text is
			// the largest size in this style.
			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			s._defRPr = new TextFormat (true)
			{
				FontSize = 16,
				Kerning = 1200,
				Bold = true,
				Spacing = 0, NormalizeHeight = false, Baseline = 0,
			};
			ss [24] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s._lnRef._color = SchemeColor.CreateStyleColor (-1);
			// The line reference color is overridden, and the outline is PhColor at 19050 with a
			// flat cap and no join given.
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null);
			ss [25] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [26] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties (ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Round,
					LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
			// Same outline as entries 11 and 13, but with a plain Light1 fill instead of entry
			// 11's transformed Dark1 fill.
			s._spPr._fill = new SolidColorBrush (SchemeColor.CreateThemeColor (SchemeThemeColors.Light1));
			ss [27] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms (SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			s._defRPr = new TextFormat (true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			ss [28] = s;

			SetStyleEntry (ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor (SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ss [29] = s;

			// Attached only after all 30 slots are filled. The returned style carries both these
			// entries and the default marker set earlier.
			cs.styleEntries = ss;
			return cs;
		}
	}
}
