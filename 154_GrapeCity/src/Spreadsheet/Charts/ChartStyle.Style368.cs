/*
 * Builds chart style 368 as a fixed table of 30 style entries plus a default circle marker. Each
 * entry is built the same way: SetStyleEntry resets the shared local tr to a font and text color,
 * the lines after it add line, fill, text-run or text-body settings, and the result is stored in
 * its slot before tr is reset for the next one. Only the finished array is attached to the style,
 * so the order of entries matters, not the order of calls. Several slots repeat the same settings.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using System;
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		#region Default styles...

		/// <summary>
		/// Returns a new ChartStyle with id 368. It reads no state, so each call builds a fresh set
		/// of entries and brushes.
		/// </summary>
		static ChartStyle CreateDefaultStyles2()
		{
			ChartStyle style = new ChartStyle(368);

			// Series markers that set no symbol or size of their own get a circle of size 6 from
			// this.
			style.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 6,
			};

			// Has 30 slots, and every index from 0 to 29 is filled below. Slots 20 and 21 share
			// one object.
			var entries = new StyleEntry[30];

			// tr is passed by ref, so SetStyleEntry can replace it before each entry is filled. An
			// entry must be stored in its slot before the next SetStyleEntry call, or its settings
			// are lost.
			StyleEntry tr = null;
			UnitConverter cvt = UnitConverter.DefaultInternal;

			// The Major font with Dark1 transformed by 0.75 and 0.25 is the pairing used by
			// entries 0, 1, 10, 19, 22, 24, 26 and 28. Entries 26 and 28 repeat this entry
			// exactly.
			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[0] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// Same text setup as entry 0, plus an outline. Entry 22 repeats these settings.
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[1] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Outline in Dark1 with the 0.25 and 0.75 transforms, the reverse of the order used
			// for entry 1. The gradient fill below is added to this same shape-properties object.
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);

			// Three-stop path gradient with circular shading. Light1 runs unchanged from stop
			// position 0 to 39000, then shades to Light1 transformed by 0.75 at 100000.
			var brush = new GrapeCity.Drawing.GradientBrush();
			brush.TileFlipMode = TileFlipMode.None;
			brush.RotateWithShape = true;
			brush.GradientStops = new SchemeGradientStop[3];
			brush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
			brush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
			brush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000);
			brush.PathShadeType = PathShadeType.Circle;
			// The fill-to rectangle is given as these four values, one of them negative. Nothing
			// here clamps or checks them.
			brush.FillToRect = new GrapeCity.Drawing.Rectangle(50000, -80000, 50000, 180000);
			tr._spPr._fill = brush;

			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[2] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[3] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// New shape properties are created here because this entry sets a fill without calling
			// ApplyLineProperties first.
			tr._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			// Text-body settings occur in entry 4 only. Text is horizontal, unrotated, wrapped,
			// clipped both ways and centred on its anchor. The left and right insets are twice the
			// top and bottom insets.
			tr._bodyPr = new TextBodyProperties();
			tr._bodyPr.Rotation = 0.0;
			tr._bodyPr.SpaceFirstLastParagraph = true;
			tr._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			tr._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			tr._bodyPr.VerticalText = TextOrientation.Horizontal;
			tr._bodyPr.WrapText = true;
			tr._bodyPr.InsetLeft = 3.84;
			tr._bodyPr.InsetTop = 1.92;
			tr._bodyPr.InsetRight = 3.84;
			tr._bodyPr.InsetBottom = 1.92;
			tr._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			tr._bodyPr.AnchorCentered = true;
			tr._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 5, 6 and 8 pair a fill reference whose color is style color -1 with a solid
			// PhColor fill. Only 6 and 8 also get a Light1 outline.
			tr._fillRef._color = SchemeColor.CreateStyleColor(-1);
			tr._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[5] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			tr._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[6] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entries 7 and 9 are identical. The line reference gets style color -1 and the line
			// itself uses PhColor with round caps and joins. No fill is set.
			tr._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			entries[7] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			tr._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			tr._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			entries[9] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[10] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			// Outline and fill both come from Dark1, with the 0.65/0.35 and 0.5/0.5 transform
			// pairs. Entry 27 keeps the outline but fills with plain Light1.
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
			entries[11] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Dashed Dark1 outline. Entry 17 repeats this entry exactly.
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			entries[12] = tr;

			// The only entry that uses Text1, for both the text color and the outline.
			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			entries[13] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// No settings beyond those SetStyleEntry gives. Entries 20, 21 and 29 are built the
			// same way.
			entries[14] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			tr._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			// The color argument is null, so the outline starts without a color of its own. The
			// gradient assigned below becomes the line's brush.
			ApplyLineProperties(ref tr._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			var grad = new GrapeCity.Drawing.GradientBrush();
			grad.GradientStops = new SchemeGradientStop[2];
			// The stop at position 100000 comes first in the array and the stop at 0 second. The
			// angle is 90 and Scaled is false.
			grad.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
			grad.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0);
			grad.Angle = 90;
			grad.Scaled = false;
			tr._spPr._lineProperties.Brush = grad;
			entries[15] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Builds the pen directly rather than through ApplyLineProperties, so this line gets
			// no width, cap, join or dash setting here.
			tr._spPr = CreateSpPr();
			tr._spPr._lineProperties = new Pen();
			grad = new GrapeCity.Drawing.GradientBrush();
			grad.GradientStops = new SchemeGradientStop[2];
			grad.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
			// Adds an alpha transform of 0.1 to the first stop's color after it is created. This
			// and the extra 0.1 on the second stop are the only differences from entry 15's
			// gradient.
			grad.GradientStops[0].Color.Apply(new ColorTransform(ColorTransformType.Alpha, 0.1));
			grad.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, 0.1, 0.36, null, null, null), 0);
			grad.Angle = 90;
			grad.Scaled = false;
			tr._spPr._lineProperties.Brush = grad;
			entries[16] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
			entries[17] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Solid Dark1 outline with the 0.35 and 0.65 transforms and the same width, cap,
			// style, alignment and join as entry 13.
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			entries[18] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			tr._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
			// Title-style text like entry 0, on a solid fill of Light1 transformed by 0.95 and
			// 0.39.
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[19] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The chained assignment stores one object in both slots. A later change made through
			// either slot shows in the other.
			entries[20] = entries[21] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[22] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The only outline built on Background1. It passes a single transform and sets no line
			// style or alignment.
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Background1, 0.5, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[23] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// The one entry with larger text: 18 and bold, against 9 in every other entry that
			// sets a font size.
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 18,
				Bold = true,
			};
			entries[24] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Round-dot PhColor outline with round caps. No join, line style or alignment is
			// passed.
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
			entries[25] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[26] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref tr._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
			// Same outline as entry 11, but filled with plain Light1.
			tr._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			tr._defRPr = new TextFormat(true)
			{
				FontSize = 9,
			};
			entries[28] = tr;

			SetStyleEntry(ref tr, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entries[29] = tr;

			// The entries are attached only after all 30 slots are set. A caller never sees a
			// partly filled array.
			style.styleEntries = entries;

			return style;
		}
		#endregion
	}
}
