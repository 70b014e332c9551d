/*
 * Builds chart style 276 as a static preset: a default circle marker plus a table of 30 style
 * entries, indexed 0 to 29, that the rest of ChartStyle reads by slot. Each entry is produced by
 * the same sequence: SetStyleEntry writes the shared local through its ref parameter, optional
 * tweaks adjust its shape, text and body properties, and the result is stored in its slot. Two
 * pairs of slots, 5 and 6 and 20 and 21, receive one shared object. The UnitConverter is used only
 * to turn EMU text insets into pixels.
 */
using System;
using System.Linq;
using Ap = GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using UnitConverter = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter;
using GrapeCity.Drawing;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Static factory with no inputs; each call builds a fresh ChartStyle for id 276 and
		/// returns it fully populated.
		/// </summary>
		static ChartStyle CreateDefaultStyle38()
		{
			// The default marker is a circle of size 5, set in the object initializer before any
			// entry exists.
			var s = new ChartStyle(276)
			{
				defaultMarker = new MarkerLayout
				{
					_symbol = MarkerStyle.Circle,
					_size = 5
				}
			};
			// The array length must cover the highest slot written below, 29; a smaller array
			// would throw IndexOutOfRangeException partway through.
			s.styleEntries = new StyleEntry[30];
			// One local is reused for every entry. It starts as null, so SetStyleEntry must assign
			// a non-null entry through its ref parameter before any field such as _defRPr or _spPr
			// is touched.
			StyleEntry e = null;
			// The default converter is read once here and used for all four inset conversions in
			// slot 4.
			UnitConverter converter = UnitConverter.DefaultInternal;
			// In every CreateThemeColorWithTransforms call in this method, the two numeric
			// arguments sum to 1, for example 0.65 + 0.35 or 0.15 + 0.85.
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 10.0,
				Kerning = 1200
			};
			// Stores the entry's reference in its slot; the next SetStyleEntry call then supplies
			// the following entry through the same local.
			s.styleEntries[(0) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// 12700.0 * 0.75 evaluates to 9525.0, the same width that slots 8 and 9 pass as the
			// integer literal 9525.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(1) /* items */] = e;
			// Unlike the neighbouring entries, this one uses the Minor font with an untransformed
			// Text1 color and allows overrides to no fill and no line, the same modifiers later
			// given to slots 20 and 21.
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			// The solid Background1 brush is written after ApplyLineProperties, so it replaces
			// whatever _fill held at that point.
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 10.0,
				Kerning = 1200
			};
			s.styleEntries[(2) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(3) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Passing null for width, cap, style, alignment and join leaves those settings
			// unspecified here, unlike the fully specified 9525-width lines of the text-bearing
			// entries.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Only slot 4 gets explicit body properties: no rotation, horizontal text, wrapping,
			// clipping on both axes, and text anchored at the vertical center.
			e._bodyPr = new Ap.TextBodyProperties();
			e._bodyPr.Rotation = 0;
			e._bodyPr.SpaceFirstLastParagraph = true;
			e._bodyPr.VerticalOverflowValue = Ap.TextOverflowType.Clip;
			e._bodyPr.HorizontalOverflowValue = Ap.TextOverflowType.Clip;
			e._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
			e._bodyPr.WrapText = true;
			// 914400 EMUs make an inch, so 36576 is 0.04 in for the left and right insets and
			// 18288 is 0.02 in for the top and bottom; the pixel result depends on the converter's
			// resolution.
			e._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576L);
			e._bodyPr.InsetTop = converter.EmusToPixelsFP(18288L);
			e._bodyPr.InsetRight = converter.EmusToPixelsFP(36576L);
			e._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288L);
			e._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			e._bodyPr.AnchorCentered = true;
			e._bodyPr.AutoFit = ChartDefaults.Rect;
			s.styleEntries[(4) /* items */] = e;
			SetStyleEntry(ref e, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._fillRef._color = SchemeColor.Empty; //StyleRef的颜色为undefined
			// Chained assignment puts one object in both slots 5 and 6, so mutating either slot
			// later changes both.
			s.styleEntries[(6) /* items */] = s.styleEntries[(5) /* items */] = e;
			SetStyleEntry(ref e, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.Empty;
			// These data-point entries take their line color from PhColor and clear the line
			// reference color. Here the width 28575 is three times 9525, with round caps and
			// joins.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, Ap.LineCap.Round, null, null, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(7) /* items */] = e;
			SetStyleEntry(ref e, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.Empty;
			e._fillRef._color = SchemeColor.Empty;
			// This entry clears both the line and fill reference colors and sets only color and
			// width 9525, leaving cap and join unspecified.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
			s.styleEntries[(8) /* items */] = e;
			SetStyleEntry(ref e, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.Empty;
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, Ap.LineCap.Round, null, null, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(9) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			// Brush.Empty is assigned after the line settings, so this entry keeps a border but
			// has its fill replaced.
			e._spPr._fill = Brush.Empty;
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(10) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			// The fill is Dark1 with the 0.75/0.25 transform pair, while the border uses Text1
			// with 0.65/0.35.
			e._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			s.styleEntries[(11) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(12) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(13) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(14) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(15) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Line entries 11 to 18 share width 9525, flat caps, single style, centered alignment
			// and round joins, and differ only in their transform pair and, for slot 11, a fill;
			// this one uses 0.05/0.95.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(16) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(17) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(18) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(19) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// As with slots 5 and 6, slots 20 and 21 share one object that has no shape or text
			// tweaks beyond SetStyleEntry.
			s.styleEntries[(21) /* items */] = s.styleEntries[(20) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(22) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			s.styleEntries[(23) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// This is the largest text in the table, at 14 versus 9 or 10 elsewhere. Bold, spacing
			// and baseline are set explicitly here only, and Kerning stays 1200 as in every other
			// TextFormat here.
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 14.0,
				Bold = false,
				Kerning = 1200,
				Spacing = 0,
				Baseline = 0.0
			};
			s.styleEntries[(24) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.Empty;
			// The only dashed entry: PhColor at width 19050, which is twice 9525, with round caps
			// and a Dot dash.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, Ap.LineCap.Round, null, null, null, Ap.DashStyle.Dot, null, null, null, null);
			s.styleEntries[(25) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(26) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 12700.0 * 0.75, Ap.LineCap.Flat, Ap.LineStyle.Single, Ap.PenAlignment.Center, Ap.LineJoin.Round, null, null, null, null, null);
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			s.styleEntries[(27) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new Ap.TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			s.styleEntries[(28) /* items */] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Rather than adjusting the existing _spPr, the last entry replaces it with a fresh
			// no-fill instance, so nothing SetStyleEntry placed in _spPr survives.
			e._spPr = CreateNoFillShapeProperties();
			s.styleEntries[(29) /* items */] = e;
			// Slots are filled in ascending order and every index from 0 to 29 is assigned, so no
			// slot of the returned style is left null.
			return s;
		}
	}
}
