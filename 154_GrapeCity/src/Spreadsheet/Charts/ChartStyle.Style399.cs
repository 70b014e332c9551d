/*
 * Builds one predefined chart style with the id 399 and fills its 30-slot table of style entries,
 * indexed 0 to 29. Every slot is built the same way: SetStyleEntry starts the shared Ss0 variable
 * with the Minor theme font, a font color and modifier flags. Then optional line, fill, text and
 * body settings are written onto Ss0, and it is stored in its slot. Each entry must be fully
 * configured before the next SetStyleEntry call reuses Ss0. After the table is filled, it is
 * attached to the style and the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;

using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		#region Predefined Indices
		/// <summary>
		/// Builds and returns a new ChartStyle on each call. No state is kept between calls, so
		/// callers that need one shared instance must cache the result themselves.
		/// </summary>
		static ChartStyle CreateDefaultStyles46()
		{
			#region Styles
			// The number passed here is the style id that the returned object carries. The 30
			// entries built below belong to this id.
			ChartStyle predefined = new ChartStyle(399);
			// Sets the marker that series fall back on: a circle of size 6.
			predefined.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
			// The table has exactly 30 slots, and every index from 0 to 29 is assigned below.
			// Slots 20 and 21 share a single assignment.
			StyleEntry[] style = new StyleEntry[30];
			// Ss0 is the working variable for every slot. SetStyleEntry receives it by ref at the
			// start of each region, and the following lines then write into whatever entry it
			// holds.
			StyleEntry Ss0 = null;
			// The internal converter is used only for style 4. There it turns EMU text insets into
			// fractional pixels.
			UnitConverter unitConverter = UnitConverter.DefaultInternal;
            #region Style 0

            // Start of Style
            SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // End of Style
            style[0] = Ss0;
			#endregion

			#region Style 1
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);			
			
			// The call takes _spPr by ref, so it may create or replace the shape properties. Later
			// fields, such as the fill in style 2, are therefore set only after this call.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text2, .15, .85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);

			Ss0._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			// End of Style
			style[1] = Ss0;
			#endregion

			#region Style 2
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text2, .15, .85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			
			// Adds a Background1 solid fill on top of the line. This entry also sets
			// AllowNoFillOverride and AllowNoLineOverride, unlike the None flags used by every
			// other slot.
			Ss0._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			
			Ss0._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			// End of Style
			style[2] = Ss0;
			#endregion

			#region Style 3
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // End of Style
            style[3] = Ss0;
			#endregion

			#region Style 4
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The Dark1 line passes only the two color factors, .25 and .75. Every other line
			// argument is left null.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Dark1, .25, .75, null, null, null, null, null, null, null, null, null, null, null);
			// The fill is assigned after ApplyLineProperties, so it is not lost if that call
			// replaced _spPr.
			Ss0._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			Ss0._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			// A fresh TextBodyProperties object is created here, so none of these settings carry
			// over from another entry. Style 4 is the only entry in this table that sets body
			// properties.
			Ss0._bodyPr = new TextBodyProperties();
			Ss0._bodyPr.Rotation = 0;
			Ss0._bodyPr.SpaceFirstLastParagraph = true;
			Ss0._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			Ss0._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			Ss0._bodyPr.VerticalText = TextOrientation.Horizontal;
			Ss0._bodyPr.WrapText = true;
			// 914400 EMU make one inch. The left and right insets of 36576 EMU are therefore 0.04
			// inch, and the top and bottom insets of 18288 EMU are 0.02 inch. The converter turns
			// each into fractional pixels.
			Ss0._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576);
			Ss0._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288);
			Ss0._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576);
			Ss0._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288);
			Ss0._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			Ss0._bodyPr.AnchorCentered = true;
			Ss0._bodyPr.AutoFit = ChartDefaults.Rect;
			// End of Style
			style[4] = Ss0;
			#endregion

			#region Style 5
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// The fill reference color gets the style color -1, the same value the line reference
			// uses in styles 7, 9 and 25.
			Ss0._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Style 5 uses a three-stop gradient fill. All three stops derive from Background1
			// through different transform arguments.
			var gb = new GradientBrush();
			gb.RotateWithShape = true;
			gb.GradientStops = new SchemeGradientStop[3];
			
			// The stops sit at positions 0, 50000 and 100000 in ascending order, so the middle
			// stop lies exactly halfway along the gradient.
			gb.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 1.02, default, default, .94, 1.03, default), 0);
			gb.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 1, default, default, default, 1.1, 1), 50000);
			gb.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.99, default, default, default, 1.2, .78), 100000);
			// Together with RotateWithShape set to true, the angle of 90 is taken relative to the
			// shape. Scaled is off.
			gb.Angle = 90;
			gb.Scaled = false;

			// _spPr is replaced by a fresh object before the gradient is attached. Assigning the
			// fill first would have put it on an object that is then discarded.
			Ss0._spPr = CreateSpPr();
			Ss0._spPr._fill = gb;
			// End of Style
			style[5] = Ss0;
			#endregion

			#region Style 6
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// The shape properties are replaced with a new object, so only the PhColor fill below
			// applies to this slot.
			Ss0._spPr = new ShapeProperties(false);
			Ss0._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// End of Style
			style[6] = Ss0;
			#endregion

			#region Style 7
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Styles 7 and 9 are identical. Each sets the line reference to style color -1, then a
			// PhColor line with a width argument of 28575 and round cap and join.
			Ss0._lnRef._color = SchemeColor.CreateStyleColor(-1);

			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			
			// End of Style
			style[7] = Ss0;
			#endregion

			#region Style 8
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Style 8 combines a PhColor solid fill with a Light1 line. The fill is set after the
			// line call for the same by-ref reason noted above.
			Ss0._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Shape Properties : Solid_Fill, phClr
			
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);

			Ss0._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));

			// End of Style
			style[8] = Ss0;
			#endregion

			#region Style 9
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._lnRef._color = SchemeColor.CreateStyleColor(-1);

			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);

			// End of Style
			style[9] = Ss0;
			#endregion

			#region Style 10
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Unlike styles 1, 15 and 22, this Text2 line leaves the cap, dash, alignment and join
			// arguments null.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text2, .15, .85, null, 9525, null, null, null, null, null, null, null, null, null);
			Ss0._defRPr = new TextFormat(true)
			{
				FontSize = 9
			};
			// End of Style
			style[10] = Ss0;
			#endregion

			#region Style 11

			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Both the line and the fill use Text1 with the factor pair .65 and .35, while the
			// font color stays Dark1.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text1, .65, .35, null, 9525, null, null, null, null, null, null, null, null, null);

			// The fill repeats the line's color factors through CreateThemeColorWithTransforms
			// instead of a plain theme color.
			Ss0._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35, default, default, default, default));

			// End of Style
			style[11] = Ss0;
			#endregion

			#region Style 12

			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			// End of Style
			style[12] = Ss0;
			#endregion

			#region Style 13

			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text1, .65, .35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			// End of Style
			style[13] = Ss0;
			#endregion

			#region Style 14
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Style 14 keeps only what SetStyleEntry produced, with no line, fill or text
			// overrides. Style 29 is built the same way.
			style[14] = Ss0;
			#endregion

			#region Style 15
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text2, .15, .85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);

			// End of Style
			style[15] = Ss0;
			#endregion

			#region Style 16
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// All transform arguments are passed as null here. The brush's transforms are then set
			// directly on the next line. The cast requires the line brush to be a SolidColorBrush;
			// if the brush is null or of another type, the cast throws.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text2, null, null, null, null, null, null, null, null, null, null, null, null, null);
			((SolidColorBrush)Ss0._spPr._lineProperties.Brush).color.Transforms = new[]
			{
				new ColorTransform(ColorTransformType.Tint, .15),
				new ColorTransform(ColorTransformType.Alpha, .85),
				new ColorTransform(ColorTransformType.Alpha, .10)
			};
			// End of Style
			style[16] = Ss0;
			#endregion

			#region Style 17

			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text1, .75, .25, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);
			// End of Style
			style[17] = Ss0;
			#endregion

			#region Style 18
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);			
			// End of Style
			style[18] = Ss0;
			#endregion

			#region Style 19
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
			// End of Style
            style[19] = Ss0;
			#endregion

			#region Style 20
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Slots 20 and 21 hold the same object. Any later change through one index shows
			// through the other.
			style[20] = style[21] = Ss0;
			#endregion

			#region Style 22
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);

			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text2, .15, .85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null);

			Ss0._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // End of Style
            style[22] = Ss0;
			#endregion

			#region Style 23

			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// No theme color is given, so the line brush is replaced right after this call.
			ApplyLineProperties(ref Ss0._spPr, null, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			// A fixed RGB value is used, so this line color does not follow changes to the theme
			// colors.
			Ss0._spPr._lineProperties.Brush =  new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));

			// End of Style
			 style[23] = Ss0;
			#endregion

			#region Style 24
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Style 24 is the only entry with a larger, bold font, 16 instead of the usual 9.
			Ss0._defRPr = new TextFormat(true)
			{
				FontSize = 16,
				Bold = true
			};
			// End of Style
			style[24] = Ss0;
			#endregion

			#region Style 25
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._lnRef._color = SchemeColor.CreateStyleColor(-1);

			// Round caps are combined with a RoundDot dash and a width argument of 19050, which is
			// smaller than the 28575 used in styles 7 and 9.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);

			// End of Style
			style[25] = Ss0;
			#endregion

			#region Style 26
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
			// End of Style
			style[26] = Ss0;
			#endregion

			#region Style 27
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The Text1 line uses .15 and .85, and a Light1 solid fill is set after it, while the
			// font color is Dark1.
			ApplyLineProperties(ref Ss0._spPr, SchemeThemeColors.Text1, .15, .85, null, 9525, null, null, null, null, null, null, null, null, null);

			Ss0._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

			// End of Style
			style[27] = Ss0;
			#endregion

			#region Style 28
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			Ss0._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // End of Style
			style[28] = Ss0;
			#endregion

			#region Style 29
			// Start of Style
			SetStyleEntry(ref Ss0, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// End of Style
			style[29] = Ss0;
			#endregion
			#endregion
			// The table is attached only once all 30 slots are filled, so callers never see a
			// partly built array.
			predefined.styleEntries = style;
			return predefined;
		}
		#endregion
	}
}
