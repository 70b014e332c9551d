/*
 * Builds one predefined chart style, numbered 227, as a fixed table of 30 style entries plus a
 * default marker, inside a partial ChartStyle class. A single local entry variable is refilled by
 * ChartStyle.SetStyleEntry, then adjusted through the ApplyLineProperties,
 * CreateThemeColorWithTransforms and CreateNoFillShapeProperties helpers, before each result is
 * stored in its slot. Two pairs of slots get the same object. The finished array is attached to
 * the style only after every slot has been filled.
 */
using GrapeCity.Core;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
	using GcDrawing = GrapeCity.Drawing;

	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new ChartStyle on every call, so callers never share entry objects between two
		/// results. The body runs straight through, with no branches or input, and fills slots 0 to
		/// 29 in order.
		/// </summary>
		private static ChartStyle CreateDefaultStyle12()
		{
			// The number passed here identifies the style; the method name does not change it.
			ChartStyle style = new ChartStyle(227);
			// Any consumer that needs a marker from this style falls back to a circle of size 5.
			style.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 5
			};
			// The length must match the highest slot written below (29) plus one. Every index from
			// 0 to 29 is assigned exactly once, so no slot is left null when the array is
			// published.
			StyleEntry[] entries = new StyleEntry[30];
			// The entry is passed by ref so that SetStyleEntry can assign it. Each slot keeps
			// whichever object the variable refers to at the moment of storing.
			StyleEntry entry = null;
			// In every CreateThemeColorWithTransforms and ApplyLineProperties call in this method,
			// the two numeric arguments after the theme colour add up to 1, for example 0.65 and
			// 0.35 here, or 0.15 and 0.85 below. Keep that pairing when editing a value.
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// The text format is assigned after SetStyleEntry, so it overrides whatever default
			// that call left in _defRPr. Every text format in this method uses kerning 1200; sizes
			// vary (10, 9 or 14).
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 10,
				Kerning = 1200
			};
			entries[0] = entry;
			// Only slot 1 and the shared slots 20/21 carry both override flags; every other slot
			// uses StyleEntryModifier.None.
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// _spPr is passed by ref, so the helper can create or replace the shape properties.
			// The width argument 9525 is the thin width used across most slots; 19050 and 28575
			// below are exactly two and three times it.
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			entries[1] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			// This dereferences _spPr, so it relies on ApplyLineProperties having left a non-null
			// shape properties object. The fill must come after the line call, or the line call
			// could replace it.
			entry._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 10,
				Kerning = 1200
			};
			entries[2] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			entries[3] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Only colour and its two transform values are given; width, cap, style, alignment and
			// join stay null, unlike the Text1 lines elsewhere.
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			// Slot 4 is the only entry whose body properties are built field by field here; slots
			// 19 and 24 use CreateTextBodyProperties instead. Changing one does not change the
			// other.
			entry._bodyPr = new GcDrawing.TextBodyProperties();
			entry._bodyPr.Rotation = 0;
			entry._bodyPr.SpaceFirstLastParagraph = true;
			entry._bodyPr.VerticalOverflowValue = GcDrawing.TextOverflowType.Clip;
			entry._bodyPr.HorizontalOverflowValue = GcDrawing.TextOverflowType.Clip;
			entry._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
			entry._bodyPr.WrapText = true;
			// Left/right insets are twice the top/bottom insets (3.84 versus 1.92).
			entry._bodyPr.InsetLeft = 3.84;
			entry._bodyPr.InsetTop = 1.92;
			entry._bodyPr.InsetRight = 3.84;
			entry._bodyPr.InsetBottom = 1.92;
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry._bodyPr.AnchorCentered = true;
			entries[4] = entry;
			// Slots 5 to 9 are the only ones built with 1 as the second numeric argument.
			ChartStyle.SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// A fresh ShapeProperties replaces whatever SetStyleEntry put in _spPr, so the only
			// shape setting left for slots 5 and 6 is the PhColor fill below.
			entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			entry._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// Slots 5 and 6 hold the same object; any later change made through one slot shows in
			// the other.
			StyleEntry filledEntry = entry;
			entries[6] = filledEntry;
			entries[5] = filledEntry;
			ChartStyle.SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Width 28575 (three times 9525) with a flat cap and round join; the line reference
			// colour was set just above.
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, new GcDrawing.LineCap?(GcDrawing.LineCap.Flat), null, null, new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[7] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 8 sets both the line and fill reference colours and gives a PhColor line and
			// fill, with no cap or join.
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Flat), null, null, new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[9] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			// Brush.Empty replaces any fill left by the line call, so slot 10 keeps the Text1 line
			// with an empty fill.
			entry._spPr._fill = GcDrawing.Brush.Empty;
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			entries[10] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 11 uses Text1 for its line but a transformed Dark1 for both the fill and
			// (unlike most slots) the base colour passed to SetStyleEntry.
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new GcDrawing.SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			entries[11] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[12] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[13] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slots 14 and 29 get their shape properties only from CreateNoFillShapeProperties,
			// with no line applied afterwards.
			entry._spPr = ChartStyle.CreateNoFillShapeProperties();
			entries[14] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[15] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[16] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[17] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[18] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			// The shared helper supplies the body properties, as in slot 24; slot 4 sets its own.
			entry._bodyPr = ChartStyle.CreateTextBodyProperties();
			entries[19] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 share one object with no shape or text changes beyond what
			// SetStyleEntry assigns.
			StyleEntry plainEntry = entry;
			entries[21] = plainEntry;
			entries[20] = plainEntry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			entries[22] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, new GcDrawing.LineCap?(GcDrawing.LineCap.Round), new GcDrawing.LineStyle?(GcDrawing.LineStyle.Single), new GcDrawing.PenAlignment?(GcDrawing.PenAlignment.Center), new GcDrawing.LineJoin?(GcDrawing.LineJoin.Round), null, null, null, null, null);
			entries[23] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 24 has the largest text (size 14) and is the only format that also sets Bold,
			// Spacing and Baseline explicitly.
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 14,
				Bold = false,
				Kerning = 1200,
				Spacing = 0,
				Baseline = 0
			};
			entry._bodyPr = ChartStyle.CreateTextBodyProperties();
			entries[24] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Slot 25 is the only dashed line: width 19050 (twice 9525), flat cap, PhColor, with
			// the line reference colour set just above.
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, new GcDrawing.LineCap?(GcDrawing.LineCap.Flat), null, null, null, new GcDrawing.DashStyle?(GcDrawing.DashStyle.Dash), null, null, null, null);
			entries[25] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			entries[26] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
			// Slot 27 pairs a lighter Text1 line (0.15/0.85) with a Light1 fill over a Dark1 base
			// colour.
			entry._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GcDrawing.TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			entries[28] = entry;
			ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry._spPr = ChartStyle.CreateNoFillShapeProperties();
			entries[29] = entry;
			// Assigned only after all 30 slots are filled, so the style never exposes a partly
			// built table.
			style.styleEntries = entries;
			return style;
		}
	}
}
