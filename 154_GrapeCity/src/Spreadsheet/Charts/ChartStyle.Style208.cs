/*
 * Builds the chart style with ID 208: a ChartStyle with a circle marker of size 6 and a table of
 * 30 StyleEntry objects. Each slot is filled the same way. SetStyleEntry is called with the shared
 * variable se passed by ref, then the entry is refined with line, fill, text-run or text-body
 * settings, and finally stored at its index. Colors come from the theme slots Dark1, Light1 and
 * PhColor, some with a pair of transform values, plus style colors made from -1. Every index is
 * written once, slots 5 and 6 share one object, and the table is attached to the style only after
 * the last slot is set.
 */
using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		//Chart Style ID: 208
		private static ChartStyle CreateDefaultStyle17()
		{
			// The style object is created first so the default marker and the finished entry table
			// can be hung on it. Nothing else is read from it here.
			ChartStyle cs = new ChartStyle(208);
			// The default marker is set through its private fields with an object initializer:
			// circle symbol, size 6.
			cs.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// The array length is fixed at 30, and indices 0 through 29 are all assigned below, so
			// no slot is null when the array is stored. Adding an entry means growing this length
			// as well.
			StyleEntry[] entries = new StyleEntry[30];
			// One variable serves every slot. SetStyleEntry receives it by ref and can assign it,
			// and the array stores the reference. A block that changed se without calling
			// SetStyleEntry first would also alter the slot stored just before it.
			StyleEntry se = null;

			//Index: 0
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Each text-bearing entry builds its own TextFormat instead of sharing one, so
			// changing the font size, bold or kerning of one entry leaves the others untouched.
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Bold = true;
			se._defRPr.Kerning = 1200;
			entries[0] = se;

			//Index: 1
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// This line recipe is Dark1 with the pair 0.15/0.85, width 9525, round cap, single
			// style, centered pen and miter join. It recurs unchanged at indices 2, 10 and 15.
			// Other Dark1 lines differ only in the pair, and every pair in this method sums to 1
			// (for example 0.35/0.65 or 0.05/0.95).
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			// Only indices 1 and 24 also pin capitalization, spacing, height normalization and
			// baseline. The other text entries set just size and kerning, plus bold at index 0.
			se._defRPr.Capitalization = GrapeCity.Drawing.TextCaps.None;
			se._defRPr.Spacing = 0;
			se._defRPr.NormalizeHeight = false;
			se._defRPr.Baseline = 0;
			entries[1] = se;

			//Index: 2
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			// The fill is assigned after ApplyLineProperties because that call takes _spPr by ref
			// and so can assign a new object to it. A fill set earlier could be left on an object
			// the entry no longer holds.
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			entries[2] = se;

			//Index: 3
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			entries[3] = se;

			//Index: 4
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Index 4 passes only the color and the 0.25/0.75 pair, leaving width, cap, style,
			// alignment and join as null, unlike the fully specified lines around it.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			// Index 4 is the only entry in this style that carries text-body properties.
			se._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
			se._bodyPr.Rotation = 0;
			se._bodyPr.SpaceFirstLastParagraph = true;
			se._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			se._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			se._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			se._bodyPr.WrapText = true;
			// The horizontal insets, 3.84 each, are exactly twice the vertical insets of 1.92.
			se._bodyPr.InsetLeft = 3.84;
			se._bodyPr.InsetTop = 1.92;
			se._bodyPr.InsetRight = 3.84;
			se._bodyPr.InsetBottom = 1.92;
			se._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			se._bodyPr.AnchorCentered = true;
			se._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = se;

			//Index: 5
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Index 5 gets a style color built from -1 for its fill reference. Its shape
			// properties are then replaced outright with a new ShapeProperties(false) that carries
			// only a PhColor fill and no line settings.
			se._fillRef._color = SchemeColor.CreateStyleColor(-1);
			se._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			//Reused from index 5
			entries[5] = entries[6] = se;

			//Index: 7
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Index 7 has the widest line in this style, 22225, drawn in PhColor with a flat cap
			// and miter join.
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[7] = se;

			//Index: 8
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Index 8 is the only entry that sets both the line-reference and fill-reference
			// colors, pairing a 15875-wide PhColor line with a Light1 fill.
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			se._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 15875, null, null, null, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[8] = se;

			//Index: 9
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// This is the same recipe as index 7 except for the narrower width of 9525.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[9] = se;

			//Index: 10
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			// Index 10 is the only entry with font size 8; all other text entries use 9, except
			// index 24.
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 8 };
			se._defRPr.Kerning = 1200;
			entries[10] = se;

			//Index: 11
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.50, 0.50, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			// The fill reuses the Dark1 0.75/0.25 transform that index 3 uses for its text color,
			// over a 0.50/0.50 outline.
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			entries[11] = se;

			//Index: 12
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[12] = se;

			//Index: 13
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.50, 0.50, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[13] = se;

			//Index: 14
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// CreateSpPr supplies fresh shape properties with no line applied. The pattern brush
			// then gets Light1 as its first color and Dark1 0.15/0.85 as its second. Indices 20
			// and 29 repeat this recipe, building new brush and color objects each time, so the
			// three entries share none of them.
			se._spPr = CreateSpPr();
			se._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
			entries[14] = se;

			//Index: 15
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[15] = se;

			//Index: 16
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The 0.05/0.95 pair appears only here.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[16] = se;

			//Index: 17
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[17] = se;

			//Index: 18
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[18] = se;

			//Index: 19
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			entries[19] = se;

			//Index: 20
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			se._spPr = CreateSpPr();
			se._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
			entries[20] = se;

			//Index: 21
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			se._spPr = CreateSpPr();
			// Index 21 has a plain Light1 fill on fresh shape properties and no line.
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[21] = se;

			//Index: 22
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			entries[22] = se;

			//Index: 23
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			entries[23] = se;

			//Index: 24
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.50, 0.50, null, null, null, null), StyleEntryModifier.None);
			// Index 24 is the only entry using the major theme font, the largest size of 16, and a
			// Dark1 text color with the 0.50/0.50 pair.
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 16 };
			se._defRPr.Bold = true;
			se._defRPr.Kerning = 1200;
			se._defRPr.Capitalization = GrapeCity.Drawing.TextCaps.None;
			se._defRPr.Spacing = 0;
			se._defRPr.NormalizeHeight = false;
			se._defRPr.Baseline = 0;
			entries[24] = se;

			//Index: 25
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Index 25 is a 19050-wide PhColor line with a flat cap. Unlike indices 7 and 9, it
			// passes null for the join.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, GrapeCity.Drawing.LineCap.Flat, null, null, null, null, null, null, null, null);
			entries[25] = se;

			//Index: 26
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			entries[26] = se;

			//Index: 27
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.50, 0.50, null, 9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Miter, null, null, null, null, null);
			// This is the index 11 outline recipe paired with a Light1 fill instead of the
			// darkened Dark1 fill.
			se._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = se;

			//Index: 28
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			se._defRPr.Kerning = 1200;
			entries[28] = se;

			//Index: 29
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			se._spPr = CreateSpPr();
			se._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
			entries[29] = se;

			// The table is stored only now, after all 30 slots are set. Each call builds and
			// returns a new ChartStyle with its own entries.
			cs.styleEntries = entries;
			return cs;
		}
	}
}
