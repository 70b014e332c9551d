/*
 * Builds one fixed chart style in code. It creates a ChartStyle with 409, sets a circle marker of
 * size 6 as the default, and fills a table of 30 style entries. A single local, entry1, is reused
 * for every slot: each block resets it through SetStyleEntry by ref, adjusts its line, fill, text
 * run and text body settings, and stores it in the array. Most line settings go through
 * ApplyLineProperties, where a null argument leaves that option unset. Gradient fills, solid fills
 * and one RGB line brush are assigned directly afterwards.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.Drawing;
    using GrapeCity.Core;
    using GrapeCity.Spreadsheet.Drawing;

	public partial class ChartStyle
	{
		/// <summary>
		/// Takes no input, and each call allocates a new ChartStyle and a new entries array.
		/// </summary>
		private static ChartStyle BuildDefaultStyle12()
		{
			ChartStyle chartStyle1 = new ChartStyle(409);
			chartStyle1.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
			// Sized to exactly 30. Every index from 0 to 29 is written below, some two at a time,
			// so no slot is left null.
			StyleEntry[] entries = new StyleEntry[30];
			// Starts null and is passed by ref, so SetStyleEntry must leave it non-null: the very
			// next lines dereference its fields.
			StyleEntry entry1 = null;
			// Slot 0 uses the major font, a Light1 colour with the 0.95 transform and 9-point
			// default text, and has no line or fill. Several later slots (3, 19, 26, 28) repeat
			// this base.
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[0] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			// Slot 1 is slot 0 plus a line of width 12700 with round cap, single style, centre
			// alignment and round join. Slot 22 repeats it exactly.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 12700.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
				null, null, null, null, null);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[1] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Nothing earlier in this block touches _spPr, so the shape properties are created
			// here before the gradient can be attached as its fill.
			entry1._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			GradientBrush gradientBrush1 = new GradientBrush();
			gradientBrush1.TileFlipMode = TileFlipMode.None;
			gradientBrush1.RotateWithShape = true;
			gradientBrush1.GradientStops = new SchemeGradientStop[2];
			// Both stops are Dark1 with different transform pairs (0.65/0.35 and 0.85/0.15),
			// placed at positions 0 and 100000. The shading follows a circle path with 50000 on
			// all four sides of FillToRect.
			gradientBrush1.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
			gradientBrush1.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
			gradientBrush1.PathShadeType = PathShadeType.Circle;
			gradientBrush1.FillToRect = new Rectangle(50000.0, 50000.0, 50000.0, 50000.0);
			entry1._spPr._fill = gradientBrush1;
			// Slot 2 is the only entry with 10-point default text. The others that set a size use
			// 9, except slot 24.
			entry1._defRPr = new TextFormat(true) { FontSize = 10.0 };
			entries[2] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[3] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Only the colour and its two transforms (0.25, 0.75) are set for this line. Every
			// other line option stays null, and a solid Light1 fill is added next.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, 
				null, null, null, null, null, null,
				null, null, null, null, null);
			entry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			// Slot 4 builds its text body field by field instead of calling
			// CreateTextBodyProperties as slots 19 and 24 do. The insets are 3.84 left and right
			// and 1.92 top and bottom, the anchor is centred, and text wraps.
			entry1._bodyPr = new TextBodyProperties();
			entry1._bodyPr.Rotation = 0.0;
			entry1._bodyPr.SpaceFirstLastParagraph = true;
			// The chained assignment sets the horizontal overflow to Clip and then gives the
			// vertical overflow the same value.
			entry1._bodyPr.VerticalOverflowValue = (entry1._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip);
			entry1._bodyPr.VerticalText = TextOrientation.Horizontal;
			entry1._bodyPr.WrapText = true;
			entry1._bodyPr.InsetLeft = 3.84;
			entry1._bodyPr.InsetTop = 1.92;
			entry1._bodyPr.InsetRight = 3.84;
			entry1._bodyPr.InsetBottom = 1.92;
			entry1._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry1._bodyPr.AnchorCentered = true;
			entry1._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Both the line reference and the fill reference get a style colour made from -1, and
			// the line colour is the PhColor placeholder.
			entry1._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			entry1._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.PhColor, 
				null, null, null, null, null, null, null, null,
				null, null, null, null, null);
			// Slots 5 and 6 hold the same object reference, so a later change through either index
			// shows in both. Slots 20 and 21 are shared the same way.
			entries[6] = (entries[5] = entry1);
			// This is the only call whose second and third arguments are not zero (3 and 3). It
			// also uses Text1 rather than Light1 as its colour.
			SetStyleEntry(ref entry1, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entry1._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.PhColor, 
				null, null, null, 34925.0, LineCap.Flat, null, null, LineJoin.Round,
				null, null, null, null, null);
			entries[7] = entry1;
			// Slot 8 inverts the pattern of slot 7. The fill reference gets the style colour, the
			// line is Light1 at width 9525, and the solid fill uses the PhColor placeholder.
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entry1._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, null, null, 
				null, 9525.0, null, null, null, null, null, null, null, null, null);
			entry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entry1._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Same shape as slot 7 but with a 28575 width, and the second and third arguments left
			// at zero.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.PhColor, 
				null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round,
				null, null, null, null, null);
			entries[9] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			// The line settings Light1, 0.95 and 0.54 at width 9525 recur in slots 10, 11, 12, 17,
			// 18 and 27. They differ only in font, colour, fill or dash.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 9525.0, null, null, null, null,
				null, null, null, null, null);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[10] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 9525.0, null, null, null, null,
				null, null, null, null, null);
			// Slot 11 adds a Dark1 solid fill (0.75/0.25 transforms) on top of the shared line.
			entry1._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, 
				null, null, null, null));
			entries[11] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slot 12 adds a dot dash to the shared line. Slot 17 repeats it argument for
			// argument.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 9525.0, null, null, null, null,
				DashStyle.Dot, null, null, null, null);
			entries[12] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
				null, null, null, null, null);
			entries[13] = entry1;
			// Slots 14, 20, 21 and 29 keep only what SetStyleEntry gives them, with no line, fill
			// or text overrides.
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entries[14] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Slots 15 and 16 pass 0.1 where most lines pass 0.54. Slot 16 also passes 0.1 in the
			// argument that slots 15 and 13 leave null.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.1, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
				null, null, null, null, null);
			entries[15] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, 0.1, 
				0.1, 9525.0, null, null, null, null,
				null, null, null, null, null);
			entries[16] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 9525.0, null, null, null, null,
				DashStyle.Dot, null, null, null, null);
			entries[17] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 9525.0, null, null, null, null,
				null, null, null, null, null);
			entries[18] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entry1._bodyPr = CreateTextBodyProperties();
			entries[19] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entries[20] = (entries[21] = entry1);
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 12700.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
				null, null, null, null, null);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[22] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// The colour arguments are null here. The brush is assigned right after, so this line
			// uses a fixed RGB value instead of a theme colour.
			ApplyLineProperties(ref entry1._spPr, null, null,
				null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round,
				null, null, null, null, null);
			entry1._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
			entries[23] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			// Slot 24 is the only bold entry and the largest: 16 points with a spacing of 100.
			entry1._defRPr = new TextFormat(true) { FontSize = 16.0, Bold = true, Spacing = 100 };
			entry1._bodyPr = CreateTextBodyProperties();
			entries[24] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entry1._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Slot 25 draws a round-dot line of width 19050 with a flat cap and no join, using the
			// placeholder colour and a style colour on its line reference.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.PhColor, 
				null, null, null, 19050.0, LineCap.Flat, null, null, null,
				DashStyle.RoundDot, null, null, null, null);
			entries[25] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[26] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slot 27 has the shared line with a solid Light1 fill. Unlike slot 11, the fill is
			// untransformed.
			ApplyLineProperties(ref entry1._spPr, SchemeThemeColors.Light1, 0.95, null, 
				0.54, 9525.0, null, null, null, null,
				null, null, null, null, null);
			entry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			entry1._defRPr = new TextFormat(true) { FontSize = 9.0 };
			entries[28] = entry1;
			SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entries[29] = entry1;
			// The array is attached only after all 30 slots are written, so the style never holds
			// a partly built table.
			chartStyle1.styleEntries = entries;
			return chartStyle1;
		}
	}
}
