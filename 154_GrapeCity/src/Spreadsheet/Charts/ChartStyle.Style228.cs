/*
 * Builds the chart style numbered 228: a circular default marker of size 17 and a table of 30
 * style entries, which is then handed to the style. Every entry is built the same way.
 * SetStyleEntry seeds the shared local entry through its ref parameter. The lines after it then
 * overwrite or add shape, line, fill, text-run and text-body settings on that seed before it is
 * stored at a fixed index. Because those lines write into whatever SetStyleEntry left in entry,
 * that call must come first in each block. Two pairs of slots share one object, and several slots
 * keep only the seeded settings.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a chart style. 
	/// </summary>
	public partial class ChartStyle 
	{
		
		/// <summary>
		/// Returns a new ChartStyle on each call. Since it is private and static, only members of
		/// the partial ChartStyle class can reach it.
		/// </summary>
		private static ChartStyle BuildDefaultStyle2()
		{
			ChartStyle style = new ChartStyle(228);
			// The default marker is set through its fields before any entry is built and does not
			// depend on the entries.
			style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 17 };
			// The array has 30 slots, and every index from 0 to 29 is filled below. A slot left
			// unset would stay null, so adding an entry means growing this size as well.
			StyleEntry[] entries = new StyleEntry[30];
			// Starts as null and is passed by ref to every SetStyleEntry call, which leaves the
			// value that the following lines modify.
			StyleEntry entry = null;
			// Reused for the gradient brushes of entries 2, 15 and 16. Each is a new instance, so
			// no two entries share a brush.
			GrapeCity.Drawing.GradientBrush brush;

			// Entry 0 keeps its seeded shape settings and only gets a bold text-run format of size
			// 9.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Bold = true, Kerning = 1200 };
			entries[0] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// Entry 1 adds Dark1 line settings with round caps and joins, and sets its text to all
			// capitals.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200, Capitalization = GrapeCity.Drawing.TextCaps.All, Baseline = 0d };
			entries[1] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Entry 2 fills its shape with a three-stop circular path gradient: Light1 at 0 and at
			// 39000, then a transformed Light1 at 100000. The plain color therefore holds between
			// the first two stops before shading toward the last one.
			brush = new GrapeCity.Drawing.GradientBrush();
			brush.TileFlipMode = GrapeCity.Drawing.TileFlipMode.None;
			brush.RotateWithShape = true;
			brush.GradientStops = new SchemeGradientStop[3];
			brush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
			brush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
			brush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000);
			brush.PathShadeType = GrapeCity.Drawing.PathShadeType.Circle;
			brush.FillToRect = new GrapeCity.Drawing.Rectangle(50000d, -80000d, 50000d, 180000d);
			entry._spPr._fill = brush;
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			entries[2] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Entries 3, 5 and 8 replace the fill-reference color with CreateStyleColor(-1) after
			// seeding.
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Bold = true, Italic = false, Underline = GrapeCity.Drawing.TextUnderline.None, Strike = GrapeCity.Drawing.TextStrike.None, Kerning = 1200, Baseline = 0d };
			// Entry 3 gets a new body-properties object, so only the vertical anchor is set and
			// the other body settings keep that object's defaults.
			entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entries[3] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// A new ShapeProperties replaces whatever SetStyleEntry seeded, so entry 4 carries
			// only the solid fill set next.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Bold = true, Kerning = 1200 };
			entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
			entry._bodyPr.Rotation = 0d;
			entry._bodyPr.SpaceFirstLastParagraph = true;
			entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			entry._bodyPr.WrapText = true;
			// The insets are symmetric: left and right are both 3.84, top and bottom are both
			// 1.92, and the text is anchored at the center.
			entry._bodyPr.InsetLeft = 3.84;
			entry._bodyPr.InsetTop = 1.92;
			entry._bodyPr.InsetRight = 3.84;
			entry._bodyPr.InsetBottom = 1.92;
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry._bodyPr.AnchorCentered = true;
			entries[4] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));
			// Slots 5 and 6 hold one shared StyleEntry reference, so a later change to either
			// slot's object shows in both.
			entries[5] = entries[6] = entry;

			// Entries 7 and 9 use the same line-reference color and line arguments except one
			// number: 31750 here against 9525 in entry 9.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[7] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 8 swaps in new shape properties that carry only a solid PhColor fill,
			// replacing whatever SetStyleEntry put in _spPr.
			entry._spPr = new ShapeProperties(false) { _fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)) };
			entries[8] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[9] = entry;

			// Entries 10 to 13 vary the Dark1 line arguments between 0.35/0.65 and 0.65/0.35.
			// Entry 11 adds a Dark1 solid fill, entry 12 a RoundDash dash and entry 13 a round
			// join.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			entries[10] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
			entries[11] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
			entries[12] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[13] = entry;

			// Entry 14 keeps only what SetStyleEntry seeds.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entries[14] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entry 15 passes no theme color to ApplyLineProperties, and the line is given a
			// two-stop gradient brush below instead. Its first stop is placed at 100000 and its
			// second at 0.
			ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			brush = new GrapeCity.Drawing.GradientBrush();
			brush.GradientStops = new SchemeGradientStop[2];
			brush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
			brush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0);
			brush.Scaled = false;
			brush.Angle = 90d;
			entry._spPr._lineProperties.Brush = brush;
			entries[15] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entry 16 passes null for every optional argument, then sets the same 90-degree
			// gradient as entry 15 on a separate brush object. Assigning Brush requires
			// _lineProperties to be present after this call.
			ApplyLineProperties(ref entry._spPr, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
			brush = new GrapeCity.Drawing.GradientBrush();
			brush.GradientStops = new SchemeGradientStop[2];
			brush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
			brush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0);
			brush.Scaled = false;
			brush.Angle = 90d;
			entry._spPr._lineProperties.Brush = brush;
			entries[16] = entry;

			// Entry 17 repeats entry 12's line arguments, including the RoundDash dash.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
			entries[17] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
			entries[18] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// CreateSpPr and CreateTextBodyProperties supply new property objects for entry 19,
			// which then gets a transformed Light1 solid fill.
			entry._spPr = CreateSpPr();
			entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			entry._bodyPr = CreateTextBodyProperties();
			entries[19] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slots 20 and 21 share one entry that has only the seeded settings.
			entries[20] = entries[21] = entry;

			// Entry 22 matches entry 1's line setup, but passes 31750 in place of 19050 and its
			// text is not set to capitals.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			entries[22] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[23] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// Entry 24 is the only entry with font size 18. Every other entry that sets a size
			// uses 9.
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 18d, Bold = true, Kerning = 1200, Baseline = 0d };
			entry._bodyPr = CreateTextBodyProperties();
			entries[24] = entry;

			// Entry 25 follows entry 7's line-reference setup, passing 19050 and no line-join
			// argument.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, null, null, null, null, null);
			entries[25] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			entries[26] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entry 27 uses the same line arguments as entry 11 but fills with plain Light1.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._spPr = new ShapeProperties(false);
			// Pen.NoPen is assigned on new shape properties, so entry 28's shape has no outline
			// while its text still uses size 9.
			entry._spPr._lineProperties = GrapeCity.Drawing.Pen.NoPen;
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			entries[28] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entry 29 fills the last slot with seeded settings only.
			entries[29] = entry;

			// The table is attached only after every slot is set, so the style this method returns
			// never holds a partly built array.
			style.styleEntries = entries;
			return style;
		}
	}
}
