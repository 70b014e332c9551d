/*
 * Builds one fixed chart style with 30 ordered style entries and a circle marker of size 6, and
 * returns it to its caller. One local `style` reference is filled in turn for each slot.
 * `SetStyleEntry` receives it by `ref`, then line, fill, text and body settings are applied before
 * the reference is stored. Each step works on whatever `style` holds after the latest
 * `SetStyleEntry` call, so the set-then-store order must be kept. Nothing is shared beyond the
 * returned object, whose `styleEntries` receives the finished array.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    
    public partial class ChartStyle 
	{
        /// <summary>
        /// Every one of the 30 slots, indices 0 through 29, is assigned exactly once, except slots
        /// 20 and 21, which are assigned together. Moving or dropping an assignment would leave a
        /// null slot or shift later entries out of their index.
        /// </summary>
        static ChartStyle CreateDefaultStyle80()
        {        		
			// The number passed here is the one matching this partial file's name, not the 80 in
			// the method name.
			ChartStyle res = new ChartStyle(415);
        	res.defaultMarker = new MarkerLayout{_symbol=MarkerStyle.Circle, _size=6};
			// `StyleEntry` is a reference type, since a null local and a non-nullable array
			// element type both compile. A slot therefore holds the object `style` refers to when
			// it is stored.
			StyleEntry[] entries = new StyleEntry[30];
			StyleEntry style = null;
			// In this file the three integer arguments are 0, 0, 0 in every call except the one
			// for slot 7. The font is Major or Minor, and the colour is either a plain theme
			// colour or a transformed one.
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			// `ApplyLineProperties` takes a theme colour followed by 13 optional values. Its fifth
			// argument carries the widths used in this file: 9525, 12700, 19050, 28575 and 34925.
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Text1, null, null, null, null, null, null, null, null, null, null, null, null, null
			);
			// The fill is set after the line call, so this entry has both an outline and a solid
			// fill.
			style._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.65));
            style._defRPr = new TextFormat(true){FontSize=9};
			entries[0] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 12700.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null
			);
            style._defRPr = new TextFormat(true){FontSize=9};
			entries[1] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// A fresh `ShapeProperties` is used here, so this entry gets a gradient fill and no
			// outline set in this method.
			style._spPr = new ShapeProperties(false);
			GradientBrush gpBr = new GradientBrush();
			gpBr.TileFlipMode = TileFlipMode.None;
			gpBr.RotateWithShape = true;
			// Both stops take `Dark1` with a pair of values summing to 1 (0.65 and 0.35, then 0.85
			// and 0.15). The positions 0 and 100000 mark the two ends of the gradient.
			gpBr.GradientStops = new SchemeGradientStop[]{
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), 0),
				new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15), 100000)
			};
			gpBr.PathShadeType = PathShadeType.Circle;
			// All four values are equal, so the rectangle used by the circular path shade is
			// symmetric on every side.
			gpBr.FillToRect = new Rectangle(50000, 50000, 50000, 50000);
			style._spPr._fill = gpBr;
			style._defRPr = new TextFormat(true){FontSize=10};
			entries[2] = style;
			// This entry only sets font, colour and a size-9 text format, with no line or fill.
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			style._defRPr = new TextFormat(true){FontSize=9};
			entries[3] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null
			);
			style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			style._defRPr = new TextFormat(true){FontSize = 9};
            // This is the only entry in the method that builds its body properties field by field.
            // The other entries that set `_bodyPr` call `CreateTextBodyProperties`.
            style._bodyPr = new TextBodyProperties();
            style._bodyPr.Rotation = 0;
            style._bodyPr.SpaceFirstLastParagraph = true;
            style._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            style._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            style._bodyPr.VerticalText = TextOrientation.Horizontal;
            style._bodyPr.WrapText = true;
            // The left and right insets (3.84) are twice the top and bottom ones (1.92). Text
            // wraps, is clipped in both directions, and is anchored to the centre.
            style._bodyPr.InsetLeft = 3.84;
            style._bodyPr.InsetTop = 1.92;
            style._bodyPr.InsetRight = 3.84;
            style._bodyPr.InsetBottom = 1.92;
            style._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            style._bodyPr.AnchorCentered = true;
            style._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// This sets the colour on the entry's fill reference, separate from the explicit
			// gradient fill assigned to `_spPr` below.
			style._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Text1, null, null, null, null, null, null, null, null, null, null, null, null, null
			);
			gpBr = new GradientBrush();
            gpBr.RotateWithShape = true;
            // Three derived colours come from the same `PhColor` theme colour. Each one has
            // modulation transforms followed by a tint or shade, applied in that order on the
            // instance just created.
            SchemeColor cr = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            cr.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.03));
            cr.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.02));
            cr.Apply(new ColorTransform(ColorTransformType.Tint, 0.94));
            SchemeColor crMiddle = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            crMiddle.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.1));
            crMiddle.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.0));
            crMiddle.Apply(new ColorTransform(ColorTransformType.Shade, 100000));
            SchemeColor crEnd = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            crEnd.Apply(new ColorTransform(ColorTransformType.SaturationModulation, 1.2));
            crEnd.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.99));
            crEnd.Apply(new ColorTransform(ColorTransformType.Shade, 0.78));
            // The stops are listed in ascending position order: 0, 50000, 100000.
            gpBr.GradientStops = new SchemeGradientStop[]
            {
                new SchemeGradientStop(cr, 0),
                new SchemeGradientStop(crMiddle, 50000),
				new SchemeGradientStop(crEnd, 100000)
            };
            gpBr.Scaled = false;
            // The 90 angle and `Scaled = false` fix the gradient direction for this entry.
            gpBr.Angle = 90;
            style._spPr._fill = gpBr;
            entries[5] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            style._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Starting from new shape properties means this entry carries only the solid `PhColor`
            // fill below.
            style._spPr = new ShapeProperties(false);
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[6] = style;
            // This is the only call in the method that passes 0, 3, 3 rather than 0, 0, 0.
            SetStyleEntry(ref style, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Line entries set the line reference colour, while fill entries set the fill
            // reference colour. Here the line is `PhColor` at width 34925, with round caps and
            // joins.
            style._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null
			);
			entries[7] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			style._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The outline here is 9525 wide, three quarters of 12700, and `Light1` with no
            // transforms. A solid `PhColor` fill is added after the line call.
            ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null
			);
			style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            style._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // This is the same pattern as slot 7, but with a width of 28575 and 0 instead of 3 for
            // the second and third integer arguments.
            ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null
			);
			entries[9] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null
			);
			style._defRPr = new TextFormat(true){FontSize=9};
			entries[10] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null
			);
			// This entry pairs a 9525-wide outline with a solid fill of `Dark1` transformed by
			// 0.75 and 0.25.
			style._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
			entries[11] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// The tenth optional argument carries the dash style. Slots 12 and 17 use `Dash`, and
			// slot 25 uses `RoundDash`.
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null
			);
			entries[12] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null
			);
			entries[13] = style;
			// Slot 14 gets only the base settings from `SetStyleEntry`, with no line, fill or text
			// format.
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entries[14] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null
			);
			entries[15] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Unlike the neighbouring entries, this call passes no width, and gives 0.1 in both
			// the third and fourth positions.
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, 0.1, 0.1, null, null, null, null, null, null, null, null, null, null
			);
			entries[16] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null
			);
			entries[17] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null
			);
			entries[18] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			style._defRPr = new TextFormat(true){FontSize=9};
			style._bodyPr = CreateTextBodyProperties();
			entries[19] = style;
			
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Both slots receive the same reference, so any later change made through either slot
			// is seen through the other.
			entries[21] = entries[20] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 12700.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null
			);
			style._defRPr = new TextFormat(true){FontSize=9};
			entries[22] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// No theme colour is passed, and the brush is assigned directly after the call. The
			// line colour of this entry therefore comes from that explicit RGB value.
			ApplyLineProperties(ref style._spPr,
				null, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null
			);
			style._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
			entries[23] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
            // This is the largest text format in the method: size 16, bold, with spacing 100.
            style._defRPr = new TextFormat(true){FontSize=16, Bold=true, Spacing=100};
            // The effect list starts with a capacity of 0 and ends up holding the single shadow
            // added below.
            DynamicArray<Effect> list = new DynamicArray<Effect>(0);
            OuterShadowEffect sdw = new OuterShadowEffect();
            // The radius evaluates to about 5.333, while the distance is a plain 4.
            sdw.Radius = 4.0/0.75;
            sdw.Distance = 4;
            sdw.Direction = 90;
            sdw.Alignment = RectAlignment.Top;
            sdw.RotateWithShape = false;
            // The preset colour is built from 35, and the same value is written again to
            // `Component1` after setting the preset colour space. The alpha is set to 102.
            SchemeColor c = SchemeColor.CreatePresetColor(35);
            c.InternalAlpha = 102;
            c.Space = ColorDefaults.Preset;
            c.Component1 = 35;
            sdw.Color = c;
            list.Add(sdw);
            style._defRPr.Effects = list;
			// Body properties come from the shared helper, as in slot 19.
			style._bodyPr = CreateTextBodyProperties();
			entries[24] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// The dashed `PhColor` line here uses width 19050 and round caps, and has no join set.
			style._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null
			);
			entries[25] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
            style._defRPr = new TextFormat(true){FontSize=9};
			entries[26] = style;
			// This last entry with a line uses `Light1` at 9525 and adds a plain `Light1` solid
			// fill.
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref style._spPr,
				SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null
			);
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = style;
			SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95), StyleEntryModifier.None);
			style._defRPr = new TextFormat(true){FontSize=9};
			entries[28] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			entries[29] = style;
			// The array is attached only after every slot has been filled, so callers never see a
			// partly built entry list.
			res.styleEntries = entries;
			return res;
        }
    }
}
