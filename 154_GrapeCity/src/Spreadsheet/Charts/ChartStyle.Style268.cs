/*
 * Builds a fixed chart style numbered 268: a circle marker of size 6 and a table of thirty style
 * entries, one per array slot. Each slot is filled the same way. SetStyleEntry is given fonts,
 * colors and a modifier through the shared local e. ApplyLineProperties or direct assignments then
 * refine e's shape properties, text format or text body. Finally e is stored at its index. Two
 * pairs of slots hold one shared entry object. The method keeps no state of its own, so everything
 * it builds is reachable only through the returned style.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		private static ChartStyle CreateDefaultStyle37()
		{
			// The style number passed here, not the method's suffix, is what the returned object
			// carries.
			ChartStyle s = new ChartStyle(268);
			s.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
			// A ref argument must be definitely assigned in C#, so e starts as null before the
			// first SetStyleEntry call fills it.
			StyleEntry e = null;
			// The array has exactly thirty slots, and every index from 0 to 29 is assigned below,
			// so no slot is left null when the table is handed over.
			StyleEntry[] styles = new StyleEntry[30];
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
			// The text format is set after SetStyleEntry, so it replaces any text format that call
			// produced. Slot 0 is the only 9-point entry here that adds bold and all-caps.
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Bold = true, Kerning = 1200, Capitalization = TextCaps.All };
			styles[0] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
			// ApplyLineProperties takes fifteen arguments, and a null leaves that setting
			// unspecified. The steps that follow set e's text format directly rather than through
			// this call.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.95, null, 0.54, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			styles[1] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// The fill is assigned after ApplyLineProperties, so this radial gradient, with
			// PathShadeType.Circle and two Dark1-based stops, overrides any fill that call may
			// have set.
			e._spPr._fill = new GradientBrush
			{
				GradientStops = new SchemeGradientStop[] {
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0),
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000)
				},
				PathShadeType = PathShadeType.Circle,
				FillToRect = new Rectangle(50000d, -50000d, 50000d, 50000d)
			};
			// Slot 2 is the only entry that uses a 10-point size.
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 10d, Kerning = 1200 };
			styles[2] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, 0.25, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			styles[3] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// A fresh ShapeProperties replaces whatever SetStyleEntry put in _spPr, so slot 4
			// keeps only the solid Light1 fill assigned next.
			e._spPr = new ShapeProperties(false);
			e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			// Slot 4 builds its text body inline instead of using CreateTextBodyProperties like
			// slots 19 and 24. It uses clipping in both directions, wrapping, and a centered
			// anchor.
			e._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
			e._bodyPr.Rotation = 0;
			e._bodyPr.SpaceFirstLastParagraph = true;
			e._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			e._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			e._bodyPr.VerticalText = TextOrientation.Horizontal;
			e._bodyPr.WrapText = true;
			// The left and right insets, 3.84 each, are twice the top and bottom insets of 1.92.
			e._bodyPr.InsetLeft = 3.84;
			e._bodyPr.InsetTop = 1.92;
			e._bodyPr.InsetRight = 3.84;
			e._bodyPr.InsetBottom = 1.92;
			e._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			e._bodyPr.AnchorCentered = true;
			styles[4] = e;
			SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Chained assignment stores one object in both slots, so a later change made through
			// styles[5] also shows through styles[6].
			styles[5] = styles[6] = e;
			SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// The 34925 width passed here is the largest line width in this table. It compares
			// with 9525 for slots 8 and 9 and 19050 for slot 25.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styles[7] = e;
			SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			e._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Slot 8 sets both the line and fill reference colors and passes no line cap, whereas
			// slots 7 and 9 set only the line reference color and use a round cap.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			styles[8] = e;
			SetStyleEntry(ref e, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styles[9] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.95, null, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Brush.Empty is assigned after ApplyLineProperties, so slot 10 ends up with its line
			// settings and an empty fill object instead of whatever fill was there before.
			e._spPr._fill = GrapeCity.Drawing.Brush.Empty;
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			styles[10] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
			// The solid fill is a Dark1-based color with two transform arguments, unlike slot 27,
			// which fills with plain Light1.
			e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			styles[11] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slots 12 and 17 are built from identical arguments but by separate calls, so they do
			// not share one entry object the way 5/6 and 20/21 do.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styles[12] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styles[13] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slots 14 and 29 get nothing beyond SetStyleEntry's own output.
			styles[14] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styles[15] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Only four of ApplyLineProperties' arguments are given here. The width and every
			// later setting are null.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.95, null, 0.5, null, null, null, null, null, null, null, null, null, null);
			styles[16] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			styles[17] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
			styles[18] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			// Slots 19 and 24 take their text body from CreateTextBodyProperties, whereas slot 4
			// sets its fields one by one.
			e._bodyPr = CreateTextBodyProperties();
			styles[19] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// As with slots 5 and 6, one entry object is shared by slots 20 and 21.
			styles[20] = styles[21] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			styles[22] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styles[23] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
			// Slot 24 has the largest text in the table, 16-point bold, and the only entries that
			// set Spacing and Baseline.
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 16d, Bold = true, Kerning = 1200, Spacing = 100, Baseline = 0d };
			// The effects list starts with capacity 0 and receives a single outer shadow, which is
			// then attached to the text format rather than to the shape.
			DynamicArray<GrapeCity.Drawing.Effects.Effect> list1 = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
			GrapeCity.Drawing.Effects.OuterShadowEffect ose = new GrapeCity.Drawing.Effects.OuterShadowEffect();
			ose.Radius = 5.333333333333333;
			ose.Distance = 4;
			ose.Direction = 90;
			ose.Alignment = RectAlignment.Top;
			ose.RotateWithShape = false;
			// The preset color is adjusted after creation. Its alpha, color space and first
			// component are all set explicitly before it becomes the shadow color.
			GrapeCity.Core.SchemeColor c = GrapeCity.Core.SchemeColor.CreatePresetColor(35);
			c.InternalAlpha = 40;
			c.Space = ColorDefaults.Preset;
			c.Component1 = 35;
			ose.Color = c;
			list1.Add(ose);
			// The list is assigned after the shadow is added, so the text format of slot 24
			// carries exactly one effect.
			e._defRPr.Effects = list1;
			e._bodyPr = CreateTextBodyProperties();
			styles[24] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			e._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Slot 25 passes a line width and a round cap, and a style color is set on the line
			// reference as in slots 7 to 9. Unlike those slots, its SetStyleEntry call passes 0
			// instead of 3 for the second and third numeric arguments.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
			styles[25] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			styles[26] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
			// The fill is assigned after the line settings, so slot 27 gets a solid Light1 fill as
			// well as its line.
			e._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styles[27] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
			e._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
			styles[28] = e;
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styles[29] = e;
			// The table is stored as built. Within this method, each entry is identified only by
			// its slot index.
			s.styleEntries = styles;
			return s;
		}
	}
}
