/*
 * Builds a chart style with a fixed table of 30 style entries and a default marker. The method
 * fills each slot in turn: SetStyleEntry sets the shared fields of `entry`, and the statements
 * after it adjust line, fill, text-run and text-body properties before the entry is stored in its
 * slot. The StyleEntryModifier flags can be passed to SetStyleEntry, as two of the slots do. The
 * finished array is attached to the style only at the end.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	using Core;
	using Drawing;
	using GrapeCity.Spreadsheet.Drawing;
	/// <summary>
	/// Values are distinct powers of two, so modifiers can be combined with `|`;
	/// AllowNoFillOverride | AllowNoLineOverride gives 2 | 4 = 6.
	/// </summary>
	internal enum StyleEntryModifier
	{
		None = 0,
		Invisible = 1,
		AllowNoFillOverride = 2,
		AllowNoLineOverride = 4,
	}
	public partial class ChartStyle
	{
		/// <summary>
		/// Every index from 0 to 29 is assigned below, and two pairs of slots share one object. The
		/// order of steps inside each block matters because later statements write onto the object
		/// that SetStyleEntry supplied.
		/// </summary>
		private static ChartStyle BuildDefaultStyles5()
		{
			// The constructor argument is passed as given; the marker is automatic with size 6 and
			// applies style-wide, not per entry.
			var instance = new ChartStyle(239);
			instance.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Automatic, _size = 6 };
			var cats = new StyleEntry[30];
			// `entry` starts null and is passed by ref, so SetStyleEntry must supply the object;
			// each block below dereferences it right after the call.
			StyleEntry entry = null;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			// 900 / 100.0 evaluates to 9.0 as a double. The 100.0 keeps the division
			// floating-point, so a value such as 850 would give 8.5 rather than a truncated 8.
			entry._defRPr = new TextFormat(true) { FontSize = 900 / 100.0, Kerning = 1200, Capitalization = TextCaps.All };
			cats[0] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			// Colour transforms are passed as pairs that always sum to 1 in this method, here 0.15
			// + 0.85. Further arguments are positional, so their order must match the helper's
			// parameter list.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null,
				9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			entry._defRPr = new TextFormat(true) { FontSize = 800 / 100.0, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 120, NormalizeHeight = false, Baseline = 0 };
			cats[1] = entry;

			// Both modifier flags are set here and again for slots 20 and 21. These are the only
			// entries given modifiers.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null,
				9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			// The fill is assigned after ApplyLineProperties because that helper takes `_spPr` by
			// ref and may replace the object. A fill set earlier could then be lost.
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			cats[2] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5));
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			// A fresh TextBodyProperties is created because only the anchor is set for this slot.
			// Slot 4 below sets the full list of body properties.
			entry._bodyPr = new TextBodyProperties();
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			cats[3] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entry._bodyPr = new TextBodyProperties();
			entry._bodyPr.Rotation = 0;
			entry._bodyPr.SpaceFirstLastParagraph = true;
			entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.VerticalText = TextOrientation.Horizontal;
			entry._bodyPr.WrapText = true;
			// Left and right insets are twice the top and bottom ones: 3.84 versus 1.92.
			entry._bodyPr.InsetLeft = 3.84;
			entry._bodyPr.InsetTop = 1.92;
			entry._bodyPr.InsetRight = 3.84;
			entry._bodyPr.InsetBottom = 1.92;
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry._bodyPr.AnchorCentered = true;
			cats[4] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			// The fill reference colour uses CreateStyleColor(-1); the same call is used for line
			// references in slots 7, 8, 9 and 25.
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// This replaces whatever shape properties SetStyleEntry left, so only the fill set
			// next survives on this entry.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// Slots 5 and 6 hold the same object, so changing one later changes the other.
			cats[5] = cats[6] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Several positions are passed as null, with only width, cap and join given. Slots 8,
			// 9 and 25 follow the same pattern with other widths and caps.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Square, null, null, LineJoin.Round);
			cats[7] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// This slot sets both a line reference and a fill reference colour. It then gets both
			// a line and a solid fill.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			cats[8] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Square, null, null, LineJoin.Round);
			cats[9] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			cats[10] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525);
			// Here the fill uses transformed Dark1 (0.75, 0.25) rather than plain Light1 as in
			// slots 2, 4 and 27.
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
			cats[11] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525);
			cats[12] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, LineJoin.Round);
			cats[13] = entry;

			// Slot 14 keeps only what SetStyleEntry provides, like slots 20, 21 and 29.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			cats[14] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			cats[15] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95);
			cats[16] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525);
			cats[17] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525);
			cats[18] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			// Slots 19 and 24 take their text body from the shared CreateTextBodyProperties helper
			// instead of building one inline.
			entry._bodyPr = CreateTextBodyProperties();
			cats[19] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 share one object, as slots 5 and 6 do.
			cats[20] = cats[21] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			cats[22] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, LineJoin.Round);
			cats[23] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			// At 16 points with bold and capitals, this is the largest text run in the table.
			entry._defRPr = new TextFormat(true) { FontSize = 16, Kerning = 1200, Bold = true, Spacing = 120, NormalizeHeight = false, Baseline = 0, Capitalization = TextCaps.All };
			entry._bodyPr = CreateTextBodyProperties();
			cats[24] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// This is the only dashed line in the table, using RoundDot with a square cap.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Square, null, null, null, DashStyle.RoundDot);
			cats[25] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			// 800 / 100.0 gives 8.0, the same size as slot 1.
			entry._defRPr = new TextFormat(true) { FontSize = 800 / 100.0, Kerning = 1200 };
			cats[26] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			cats[27] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));
			// The line colour here is Dark1, unlike the Text1 lines in most other slots.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			cats[28] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			cats[29] = entry;
			// The array is attached only after all 30 slots are filled, so callers never see a
			// partly built table.
			instance.styleEntries = cats;
			return instance;
		}
	}
}
