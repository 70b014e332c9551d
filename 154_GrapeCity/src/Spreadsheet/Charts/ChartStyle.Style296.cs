/*
 * Builds one predefined chart style, numbered 296, as a fully populated `ChartStyle`. The single
 * factory method fills a 30-slot `StyleEntry` table one slot at a time. For each slot it calls
 * `SetStyleEntry` to set the base font, text color and modifier flags, then adds optional line,
 * fill, text-run or text-body settings. It finally stores the table on the style.
 * `CreateThemeColorWithTransforms` and `ApplyLineProperties` supply the colors and outlines, and
 * nothing outside the returned object holds state.
 */
#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new instance on each call, so callers may change the result without affecting
		/// later calls.
		/// </summary>
		private static ChartStyle CreateDefaultStyle31()
		{
			ChartStyle cs = new ChartStyle(296);
			// The default marker is a size-8 circle; individual entries below do not override it.
			cs.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 8,
			};

			// Slots 0 through 29 are all assigned below, so no null entries reach `styleEntries`;
			// adding a slot means growing this array too.
			var styles = new StyleEntry[30];
			// `entry` is passed by `ref` to every `SetStyleEntry` call, which lets that call
			// replace the variable before the next slot is customized.
			StyleEntry entry = null!;

			// The two transform values passed here (0.65, 0.35) add up to one; every transform
			// pair in this method does, for example 0.15/0.85, 0.75/0.25 and 0.05/0.95.
			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			// Unlike slot 1, this run format forces all-caps text and leaves bold, italic, spacing
			// and baseline unset.
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
				Capitalization = TextCaps.All,
			};
			styles[0] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			// Sets bold, italic, spacing and baseline explicitly to their off or zero values, on
			// top of the 9-point size and 1200 kerning shared with slot 0.
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0,
				Italic = false,
				Baseline = 0,
			};
			styles[1] = entry;

			// Slot 2 and slots 20/21 are the only ones that allow both the no-fill and the no-line
			// override.
			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
			);

			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// This dereferences `_spPr` right after `ApplyLineProperties`, so it depends on that
			// call leaving the field non-null; the solid fill sits beside the line settings and
			// does not replace them.
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styles[2] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null),
				StyleEntryModifier.None
			);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styles[3] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
				StyleEntryModifier.None
			);
			// Starts from a fresh `ShapeProperties(false)` so that only the fill set on the next
			// line applies to this slot, with no outline.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			// Slot 4 is the only entry with text-body settings, which run from the lines below
			// through `AutoFit`.
			entry._bodyPr = new TextBodyProperties();
			entry._bodyPr.Rotation = 0.0;
			entry._bodyPr.SpaceFirstLastParagraph = true;
			entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.VerticalText = TextOrientation.Horizontal;
			entry._bodyPr.WrapText = true;
			// The left and right insets (3.84) are twice the top and bottom insets (1.92).
			entry._bodyPr.InsetLeft = 3.84;
			entry._bodyPr.InsetTop = 1.92;
			entry._bodyPr.InsetRight = 3.84;
			entry._bodyPr.InsetBottom = 1.92;
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry._bodyPr.AnchorCentered = true;
			entry._bodyPr.AutoFit = ChartDefaults.Rect;
			styles[4] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			// The fill reference takes a style color built from -1 while the actual fill uses the
			// `PhColor` theme slot; slot 8 repeats this pair.
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// `StyleEntry` is a reference type (it is initialized from `null!`), so slots 5 and 6
			// hold the same object and a change made through either slot shows in both.
			styles[5] = styles[6] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			// Line-based slots 7, 9 and 25 set the line reference color instead of the fill
			// reference, then draw a round-capped `PhColor` outline.
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The width 38100 is four times the 9525 used by most outlines here; slot 25 uses
			// 19050, twice 9525.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 38100, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styles[7] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			styles[8] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styles[9] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			// Only the width and color transforms are given here, and cap, style, alignment and
			// join are left null, unlike the fuller outline in slot 2.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styles[10] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);

			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
			// The fill is assigned after the outline on the same `_spPr`, giving a shape with both
			// a gray-toned fill and a 50/50-transformed outline.
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			styles[11] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);

			// Slot 17 repeats this exact dashed outline; change both if the dashed look must stay
			// consistent.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styles[12] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);

			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			styles[13] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			// Slot 14 keeps only the `SetStyleEntry` defaults, with no shape or text overrides.
			styles[14] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styles[15] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			// Uses the 0.05/0.95 pair, the only slot with that transform, instead of the 0.15/0.85
			// pair used by slot 15 above.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styles[16] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styles[17] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
			styles[18] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styles[19] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
			);
			// Slots 20 and 21 share one object, as slots 5 and 6 do, and carry only the base
			// settings plus the no-fill and no-line overrides.
			styles[20] = styles[21] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			// Slot 22 combines the 9-point text format with the same single, flat-capped,
			// round-joined outline used in slots 2 and 15.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styles[22] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			styles[23] = entry;

			// Slot 24 is the only entry that uses the major theme font, and its 20-point size is
			// the largest in the table.
			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 20,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 0,
				Italic = false,
				Baseline = 0,
			};
			styles[24] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Same round-capped `PhColor` line pattern as slots 7 and 9, at the middle width of
			// the three.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styles[25] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styles[26] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);

			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
			// The fill uses the `Light1` theme color, unlike slot 11's transformed `Dark1` fill,
			// while the outline stays the same.
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styles[27] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
				StyleEntryModifier.None
			);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styles[28] = entry;

			SetStyleEntry(ref entry, 0, 0, 0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None
			);

			// Like slot 14, the last slot carries only the base font, color and no modifier flags.
			styles[29] = entry;

			// The table is attached only after every slot is filled, so the returned style is
			// complete when the caller first sees it.
			cs.styleEntries = styles;
			return cs;
		}
	}
}
