/*
 * Builds one fixed chart style in a single static factory: a ChartStyle numbered 412 with a circle
 * marker of size 4 and thirty style entries, attached at the end. Every entry follows the same
 * path. SetStyleEntry receives the shared local entity by ref, together with a font, a text color
 * and override flags. ApplyLineProperties and direct field writes then add line, fill, run and
 * body settings, and the entity is stored in its slot. Order matters because each slot keeps
 * whatever reference the local holds when the slot is assigned.
 */
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Every call constructs a new ChartStyle with its own entries array. Slots are filled in
		/// index order from 0 to 29, and each is written once; slots 20 and 21 are written in one
		/// statement.
		/// </summary>
		private static ChartStyle CreateDefaultStyles40()
		{
			ChartStyle chartStyleImp = new ChartStyle(412);
			chartStyleImp.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 4 };
			// The array has thirty slots, and every index from 0 to 29 is assigned below, so no
			// slot is null when the array is attached. Adding an entry means growing this length
			// too, or the write throws IndexOutOfRangeException.
			var entities = new StyleEntry[30];
			// Starts null and is passed by ref to each SetStyleEntry call, which can replace it.
			// Each store must come after all writes for that entry and before the next
			// SetStyleEntry call.
			StyleEntry entity = null;

			// Used only by entry 16, whose line color gets a transform list written directly
			// instead of through ApplyLineProperties arguments.
			GrapeCity.Core.ColorTransform[] localColorTransforms;

			// Entry 0: minor theme font, Text1 text with arguments 0.5 and 0.5, a Background1
			// line, a Background1 fill and 9-point run text. The fill is written onto _spPr after
			// ApplyLineProperties has run.
			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Background1, 0.75, null, null, null, null, null, null, null, null, null, null, null, null);
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.85, null, null, null, null, null));
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[0] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			// In every ApplyLineProperties call in this file that passes both numbers after the
			// theme color, the pair sums to 1, for example 0.15 and 0.85 here and 0.65 and 0.35 in
			// entry 11.
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[1] = entity;

			// Entries 2, 20 and 21 are the only ones that pass AllowNoFillOverride together with
			// AllowNoLineOverride; all others pass None. Entry 2 uses plain Dark1 text and a plain
			// Background1 fill.
			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[2] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[3] = entity;

			// Entry 4 is the only entry that builds its body properties inline rather than through
			// CreateTextBodyProperties. Every body setting it needs is written field by field
			// after the default constructor.
			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entity._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
			entity._bodyPr.Rotation = 0;
			entity._bodyPr.SpaceFirstLastParagraph = true;
			entity._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			entity._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			entity._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			entity._bodyPr.WrapText = true;
			// The left and right insets are twice the top and bottom insets: 3.84 against 1.92.
			entity._bodyPr.InsetLeft = 3.84;
			entity._bodyPr.InsetTop = 1.92;
			entity._bodyPr.InsetRight = 3.84;
			entity._bodyPr.InsetBottom = 1.92;
			entity._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entity._bodyPr.AnchorCentered = true;
			// The global:: qualifier resolves ChartDefaults from the global namespace, not from
			// any type of that name reachable from GrapeCity.Spreadsheet.Charts.
			entity._bodyPr.AutoFit = global::ChartDefaults.Rect;
			entities[4] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 5, 6, 7, 9 and 25 set the line reference color to CreateStyleColor(-1), and
			// entries 5, 6 and 8 do the same for the fill reference.
			entity._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entity._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// The PhColor line passes 0.5 as the fourth argument and no transform pair, unlike the
			// Text1 lines.
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			// The fill is a three-stop PhColor gradient at angle 90, rotating with the shape and
			// not scaled.
			var brush1 = new GrapeCity.Drawing.GradientBrush();
			brush1.RotateWithShape = true;
			// Apply's result is not used, so each call works through its effect on sc1. The three
			// transforms are applied to this one color before it is handed to the first stop.
			GrapeCity.Core.SchemeColor sc1 = GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor);
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.SaturationModulation, 1.05));
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1.1));
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.67));
			brush1.GradientStops = new GrapeCity.Drawing.SchemeGradientStop[3];
			// Stop positions are 0, 50000 and 100000, so the middle stop sits exactly halfway
			// between the ends. The array length of 3 must match the number of stops written.
			brush1.GradientStops[0] = new GrapeCity.Drawing.SchemeGradientStop(sc1, 0);
			// A fresh PhColor is created for each stop, so its transforms start from the plain
			// theme color rather than from the previous stop's transformed one.
			sc1 = GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor);
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.SaturationModulation, 1.03));
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1.05));
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.73));
			brush1.GradientStops[1] = new GrapeCity.Drawing.SchemeGradientStop(sc1, 50000);
			sc1 = GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor);
			// Tint rises across the three stops, 0.67, 0.73 and 0.81. Luminance modulation drops
			// from 1.1 to 1.05 after the first stop.
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.SaturationModulation, 1.09));
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1.05));
			sc1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.81));
			brush1.GradientStops[2] = new GrapeCity.Drawing.SchemeGradientStop(sc1, 100000);
			brush1.Scaled = false;
			brush1.Angle = 90;
			// Assigned after ApplyLineProperties, so the gradient is what this entry holds in
			// _spPr._fill.
			entity._spPr._fill = brush1;
			entities[5] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entity._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entity._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 6 is the only entry that passes a value (0.95) as the last ApplyLineProperties
			// argument. It pairs the PhColor line with a solid PhColor fill.
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, 0.95);
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entities[6] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entity._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Entries 7 and 9 are set up identically: a PhColor line of width 28575, three times
			// the 9525 used by most lines, with round caps and joins and no fill written.
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[7] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entity._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 8 reverses the usual pairing: a Light1 line over a solid PhColor fill, with
			// only the fill reference color replaced.
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entities[8] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entity._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[9] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[10] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			// The fill reuses the line's 0.65 and 0.35 values, on Dark1 instead of Text1.
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			entities[11] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[12] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[13] = entity;

			// Entries 14, 20, 21 and 29 get nothing beyond what SetStyleEntry gives them; no line,
			// fill or text writes follow.
			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entities[14] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[15] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, null, null, null, null, null, null, null, null, null, null, null, null, null);
			// Entry 16 replaces the transforms on its line color with three of its own, including
			// two LuminanceOffset values, 0.85 and 0.1. The cast needs ApplyLineProperties to have
			// left a SolidColorBrush on the line: another brush type throws InvalidCastException,
			// and a null Brush throws NullReferenceException.
			localColorTransforms = new GrapeCity.Core.ColorTransform[] {
				new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceModulation, 0.15),
				new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.85),
				new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.1)
			};
			((GrapeCity.Drawing.SolidColorBrush)entity._spPr._lineProperties.Brush).color.Transforms = localColorTransforms;
			entities[16] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[17] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entities[18] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			// Entries 19 and 24 take their body properties from CreateTextBodyProperties instead
			// of the inline setup used by entry 4.
			entity._bodyPr = CreateTextBodyProperties();
			entities[19] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// The chained assignment stores one reference in both slots, so entries 20 and 21 are
			// the same object. A change made through either slot shows in the other.
			entities[20] = entities[21] = entity;
			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[22] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// No theme color is passed for the line here. The brush is then replaced with a fixed
			// RGB color, so the line of entry 23 does not follow theme changes.
			ApplyLineProperties(ref entity._spPr, null, null, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entity._spPr._lineProperties.Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateRgbColor(0xd9d9d9));
			entities[23] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			// Entry 24 is the only run setup at 14 points, with capitalization None and spacing
			// 20; every other run in the file is 9 points.
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 14.0, Capitalization = GrapeCity.Drawing.TextCaps.None, Spacing = 20 };
			entity._bodyPr = CreateTextBodyProperties();
			entities[24] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entity._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 25 draws a dotted PhColor line of width 19050, twice the common 9525, with
			// round caps.
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, GrapeCity.Drawing.LineCap.Round, null, null, null, GrapeCity.Drawing.DashStyle.Dot, null, null, null, null);
			entities[25] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[26] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entity._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
			// Entry 27 pairs a Text1 line using 0.15 and 0.85 with a solid Light1 fill.
			entity._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entities[27] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			entity._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0 };
			entities[28] = entity;

			SetStyleEntry(ref entity, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entities[29] = entity;

			// The array is attached last, so the style receives entries only after all thirty
			// slots are filled.
			chartStyleImp.styleEntries = entities;
			return chartStyleImp;
		}
	}
}
