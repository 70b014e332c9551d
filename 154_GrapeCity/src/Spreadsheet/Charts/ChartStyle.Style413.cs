/*
 * Builds one predefined chart style, constructed with the value 413, made of a table of thirty
 * style entries and a default circular marker. The single method fills a fixed-size array one slot
 * at a time. For each slot it calls SetStyleEntry to set the font and text colour, often calls
 * ApplyLineProperties for the outline, and then sets fill, text format, body properties or
 * reference colours directly before storing the entry. The finished array is attached to the style
 * only at the end, and then the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Static factory with no inputs. Every call builds a fresh ChartStyle and a fresh entries
		/// array, so callers never share instances created here.
		/// </summary>
		private static ChartStyle CreateDefaultStyles41()
		{
			ChartStyle chartStyle = new ChartStyle(413);
			// Entries in this style do not set marker details, so series markers fall back to this
			// default: a circle of size 6.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// Slots 0 through 29 are each assigned below, with 20 and 21 assigned together, so no
			// slot is left null when the array is attached.
			StyleEntry[] array = new StyleEntry[30];
			// The same variable is passed by ref to SetStyleEntry for every slot. Each slot stores
			// whatever object entry refers to when it is assigned, so the order for each slot must
			// stay as it is: SetStyleEntry, then adjustments, then the store.
			StyleEntry entry = null;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Background1, null, null, null, null, null, null, null, null, null, null, null, null, null);
			// The fill is set after ApplyLineProperties, which receives _spPr by ref. Slot 6 has
			// no line call, so it builds its own ShapeProperties before setting a fill.
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.65, null, null, null, null, null));
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[0] = entry;
			// Slot 1 builds its text colour with CreateThemeSchemeColor, while slot 2 uses
			// SchemeColor.CreateThemeColor for the same theme colour.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// This outline uses Text2, 0.15, 0.85, width 9525, flat cap, single style, centre
			// alignment and round join. Slots 2, 15 and 22 repeat it exactly. Slot 10 keeps the
			// colour, the two factors and the width but leaves the cap, style, alignment and join
			// null.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[1] = entry;
			// Slot 2 matches slot 1 except for these two override modifiers and the solid
			// Background1 fill added below.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[2] = entry;
			// Slot 3 sets only text properties, a Major-font Light1 colour at size 9, and has no
			// outline or fill.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[3] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			// Slot 4 is the only entry that builds its body properties field by field instead of
			// calling CreateTextBodyProperties. The text is horizontal, wrapped, clipped on both
			// axes and anchored centred. The left and right insets (3.84) are twice the top and
			// bottom insets (1.92).
			entry._bodyPr = new TextBodyProperties();
			entry._bodyPr.Rotation = 0.0;
			entry._bodyPr.SpaceFirstLastParagraph = true;
			entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.VerticalText = TextOrientation.Horizontal;
			entry._bodyPr.WrapText = true;
			entry._bodyPr.InsetLeft = 3.84;
			entry._bodyPr.InsetTop = 1.92;
			entry._bodyPr.InsetRight = 3.84;
			entry._bodyPr.InsetBottom = 1.92;
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry._bodyPr.AnchorCentered = true;
			entry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// This dereferences entry._fillRef directly, so it depends on SetStyleEntry having set
			// _fillRef. The same holds for slots 6 and 8 here, and for _lnRef in slots 7, 9 and
			// 25.
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Background1, null, null, null, null, null, null, null, null, null, null, null, null, null);
			GradientBrush gradientBrush = new GradientBrush();
			gradientBrush.RotateWithShape = true;
			SchemeColor schemeColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
			schemeColor.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.03));
			schemeColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.02));
			schemeColor.Apply(new ColorTransform(ColorTransformType.Tint, 0.94));
			// Only stop 0 is real here. Slots 1 and 2 keep default values until the assignments
			// below, so the brush must not be read before the third stop is stored.
			gradientBrush.GradientStops = new SchemeGradientStop[3]
			{
				new SchemeGradientStop(schemeColor, 0),
				default,
				default
			};
			// Each stop starts from a new PhColor rather than reusing the previous object, so the
			// transforms applied to one stop do not build on the earlier ones.
			schemeColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
			schemeColor.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.1));
			schemeColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.0));
			schemeColor.Apply(new ColorTransform(ColorTransformType.Shade, 1.0));
			// The stop positions 0, 50000 and 100000 place the middle colour exactly halfway
			// between the first and last stops.
			gradientBrush.GradientStops[1] = new SchemeGradientStop(schemeColor, 50000);
			schemeColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
			schemeColor.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.2));
			schemeColor.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.99));
			schemeColor.Apply(new ColorTransform(ColorTransformType.Shade, 0.78));
			gradientBrush.GradientStops[2] = new SchemeGradientStop(schemeColor, 100000);
			gradientBrush.Scaled = false;
			// The gradient is drawn at angle 90 with Scaled off and rotates with the shape, as set
			// above.
			gradientBrush.Angle = 90.0;
			entry._spPr._fill = gradientBrush;
			array[5] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// No ApplyLineProperties call precedes this slot, so the ShapeProperties is created
			// here before the fill can be assigned.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[6] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The width 28575 is three times the 9525 used by most outlines here. Slot 9 repeats
			// this line setup exactly.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[7] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			array[8] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[9] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[10] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The outline uses Text1 with 0.65 and 0.35, and the fill uses Dark1 with the same two
			// factors.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			array[11] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slot 12 and slot 18 are identical: Text1 with 0.35 and 0.65. Slots 13 and 17 differ
			// from each other only in their factors, 0.65/0.35 against 0.75/0.25.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[12] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[13] = entry;
			// Slot 14 keeps only what SetStyleEntry sets, as do slots 20, 21 and 29.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			array[14] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[15] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, null, null, null, null, null, null, null, null, null, null, null, null, null);
			((SolidColorBrush)entry._spPr._lineProperties.Brush).color.Transforms = new ColorTransform[3]
			{
				new ColorTransform(ColorTransformType.LuminanceModulation, 0.15),
				new ColorTransform(ColorTransformType.LuminanceOffset, 0.85),
				new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)
			};
			array[16] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[17] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			array[18] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			// Slots 19 and 24 take their body properties from CreateTextBodyProperties instead of
			// the field-by-field setup used for slot 4.
			entry._bodyPr = CreateTextBodyProperties();
			array[19] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// Both slots hold the same object reference, so a change made through one slot is seen
			// through the other.
			array[21] = (array[20] = entry);
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[22] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			// No theme colour is passed here, and the next line sets the brush to a fixed RGB
			// colour, so this outline does not follow the theme.
			ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
			entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
			array[23] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
			// Slot 24 has the largest text in the table, 16 point and bold. Every other slot that
			// sets a text format uses 9 point.
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 16.0,
				Bold = true
			};
			entry._bodyPr = CreateTextBodyProperties();
			array[24] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// This line is 19050 wide, twice the common 9525, with a round cap and the RoundDash
			// dash style. Its join is left null.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, GrapeCity.Drawing.LineCap.Round, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
			array[25] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
			// Slots 26 and 28 are identical: Major font, Text2 at size 9, with no outline or body
			// properties.
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[26] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The factors 0.15 and 0.85 match slot 1, but here they are applied to Text1 and
			// paired with a solid Light1 fill.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
			{
				FontSize = 9.0
			};
			array[28] = entry;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
			array[29] = entry;
			// The array is attached only after all thirty slots are filled, so the style never
			// holds a partly built table.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
