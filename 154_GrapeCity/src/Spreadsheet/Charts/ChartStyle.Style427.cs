/*
 * Builds one fixed chart style preset as a ChartStyle holding a default circle marker and a table
 * of 30 StyleEntry slots, each describing text color, font, line, fill and, for some slots, text
 * and effect settings. Every slot follows the same sequence: SetStyleEntry is handed the shared
 * local by ref with a text color and theme font, then optional helpers such as ApplyLineProperties
 * and CreateSpPr fill in shape properties, then the local is stored into its slot. Later calls
 * that touch _spPr or its pen depend on an earlier helper having created them. The finished table
 * is attached to the style only after the last slot is filled.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a newly built ChartStyle each time it is called; it reads no outside state apart
        /// from the helpers and theme color factories it calls.
        /// </summary>
        private static ChartStyle BuildDefaultStyle()
        {
            ChartStyle chartStyle = new ChartStyle(427);
            // Default marker for series that set none: circle symbol at size 6.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Every index from 0 to 29 is assigned exactly once below, so no slot is left null
            // when the array is attached.
            StyleEntry[] array = new StyleEntry[30];
            // Starts as null, so the first SetStyleEntry call receives null by ref; after each
            // call the local holds what the next slot is built on and then stored from.
            StyleEntry entry = null;
            // Slots 0, 3, 19, 26 and 28 are set up identically: no theme font, Light1 text color
            // with a single 0.95 transform, and 9 pt default text.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            // Same line setup as slot 22: Light1 at 0.95 with 0.54 in the fourth argument, width
            // 12700, round caps and joins, single centered line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[1] = entry;
            // Slot 2 is the only slot with a gradient fill set up with path shading, and it uses
            // 10 pt text with the minor theme font in Dark1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            GradientBrush gradientBrush = new GradientBrush
            {
                GradientStops = new SchemeGradientStop[2],
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                TileRect = default(Rect)
            };
            // Both stops use Dark1 with a pair of transforms, 0.65 and 0.35 at position 0, then
            // 0.85 and 0.15 at position 100000, so the gradient runs between two tints of the same
            // theme color.
            SchemeColor schemeColor = CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null);
            gradientBrush.GradientStops[0] = new SchemeGradientStop(schemeColor, 0);
            schemeColor = CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(schemeColor, 100000);
            // Circle path shading centered by a rectangle with 50000 on every side, so the shade
            // spreads evenly from the middle.
            gradientBrush.PathShadeType = PathShadeType.Circle;
            gradientBrush.PathInfo.m_Rect = new Rectangle(50000.0, 50000.0, 50000.0, 50000.0);
            // CreateSpPr has to run before _fill is set, since _spPr is replaced with the new
            // object that receives the brush.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = gradientBrush;
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 10.0
            };
            array[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[3] = entry;
            // Slot 4 combines a Dark1 text color, a Dark1 line, a solid Light1 fill and explicit
            // text body settings.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            // Text wraps, is clipped on both axes and is anchored at center; the side insets of
            // 3.84 are twice the top and bottom insets of 1.92.
            entry._bodyPr = new TextBodyProperties
            {
                AutoFit = ChartDefaults.Rect,
                Rotation = 0.0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = 3.84,
                InsetTop = 1.92,
                InsetRight = 3.84,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true
            };
            array[4] = entry;
            // Slot 5 ends with a three-stop gradient fill and a default pen drawn in Text1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref entry._spPr, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
            // Slots 5, 6 and 8 give their fill reference this style color; slots 7, 9 and 25 give
            // it to their line reference instead.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            gradientBrush = new GradientBrush();
            // All three stops start from PhColor and differ only by the transforms applied to
            // each, at positions 0, 50000 and 100000, with a fixed angle of 90 and no scaling.
            gradientBrush.GradientStops = new SchemeGradientStop[3];
            SchemeColor schemeColor2 = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            schemeColor2.Apply(new ColorTransform(ColorTransformType.Shade, 1.03));
            schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.02));
            schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceOffset, 0.94));
            gradientBrush.GradientStops[0] = new SchemeGradientStop(schemeColor2, 0);
            schemeColor2 = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            schemeColor2.Apply(new ColorTransform(ColorTransformType.Shade, 1.1));
            schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 1.0));
            schemeColor2.Apply(new ColorTransform(ColorTransformType.Saturation, 1.0));
            gradientBrush.GradientStops[1] = new SchemeGradientStop(schemeColor2, 50000);
            schemeColor2 = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.99));
            schemeColor2.Apply(new ColorTransform(ColorTransformType.Shade, 1.2));
            schemeColor2.Apply(new ColorTransform(ColorTransformType.Saturation, 0.78));
            gradientBrush.GradientStops[2] = new SchemeGradientStop(schemeColor2, 100000);
            gradientBrush.Scaled = false;
            gradientBrush.Angle = 90.0;
            gradientBrush.RotateWithShape = true;
            entry._spPr._fill = gradientBrush;
            // CreateSpPr gives the entry a new shape-properties object here, so the gradient is
            // assigned again on it and a default pen is created before its brush is set to Text1.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = gradientBrush;
            entry._spPr._lineProperties = Pen.CreateDefault();
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            array[5] = entry;
            // Slot 6 only adds a solid PhColor fill, with CreateSpPr called first so _spPr exists.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            array[6] = entry;
            // The only slot passing 3 and 3 rather than 0 and 0 to SetStyleEntry; its line is
            // PhColor at width 34925 with flat caps and round joins.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = entry;
            // Slot 8 pairs a thin Light1 line, width 9525, with a solid PhColor fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[8] = entry;
            // Slot 9 differs from slot 7 by using 0 and 0, a Light1 text color and a narrower
            // PhColor line of 28575.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = entry;
            // Slot 10 repeats the slot 0 text setup and adds a Light1 line at width 9525.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[10] = entry;
            // Slots 11, 12 and 17 share the same Light1 line at width 9525 with Text1 text; slot
            // 11 adds a solid Dark1 fill and slots 12 and 17 switch the dash style to Dot instead.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            array[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, DashStyle.Dot, null, null, null, null);
            array[12] = entry;
            // Slot 13 has the round, single, centered line of slot 1 but at width 9525 and with no
            // value in the fourth argument.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[13] = entry;
            // Slots 14, 20 and 29 keep only what SetStyleEntry sets: minor font and Light1 text,
            // with no line, fill or text format added.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[14] = entry;
            // Slots 15 and 16 use 0.1 in the fourth argument where most lined slots use 0.54.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, null, null, null, null, null, null, null, null, null, null);
            // Reads the brush that ApplyLineProperties just created, so that call must come first;
            // the brush returned with a 0.1 alpha transform is assigned back to the pen.
            entry._spPr._lineProperties.Brush = entry._spPr._lineProperties.Brush.ApplyColorTransform(new ColorTransform(ColorTransformType.Alpha, 0.1));
            array[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, DashStyle.Dot, null, null, null, null);
            array[17] = entry;
            // Slots 18, 21 and 27 build their text color with CreateThemeSchemeColor rather than
            // SchemeColor.CreateThemeColor.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            array[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[20] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1));
            array[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // No line color is passed here; the brush is set right after from a fixed RGB value
            // and the join set to round on the pen that call created.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525.0, LineCap.Round, null, null, null, null, null, null, null, null);
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
            entry._spPr._lineProperties.LineJoin = LineJoin.Round;
            array[23] = entry;
            // Slot 24 is the only slot with a 16 pt bold text format, character spacing 100 and a
            // text effect.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 16.0,
                Bold = true,
                Spacing = 100
            };
            // The effect list starts empty and receives a single outer shadow: radius
            // 5.333333333333333, distance 4, direction 90, top alignment, not rotating with the
            // shape.
            DynamicArray<GrapeCity.Drawing.Effects.Effect> dynamicArray = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GrapeCity.Drawing.Effects.OuterShadowEffect outerShadowEffect = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            outerShadowEffect.Radius = 5.333333333333333;
            outerShadowEffect.Distance = 4.0;
            outerShadowEffect.Direction = 90.0;
            outerShadowEffect.Alignment = RectAlignment.Top;
            outerShadowEffect.RotateWithShape = false;
            // The shadow color is preset color 35 made partly transparent with an alpha of 0.4,
            // and its color space and first component are set to match the preset.
            SchemeColor schemeColor3 = SchemeColor.CreatePresetColor(35);
            schemeColor3.Apply(new ColorTransform(ColorTransformType.Alpha, 0.4));
            schemeColor3.Space = ColorDefaults.Preset;
            schemeColor3.Component1 = 35;
            outerShadowEffect.Color = schemeColor3;
            dynamicArray.Add(outerShadowEffect);
            entry._defRPr.Effects = dynamicArray;
            array[24] = entry;
            // Slot 25 uses a PhColor line at width 19050 with flat caps and a Custom dash style.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, DashStyle.Custom, null, null, null, null);
            array[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[26] = entry;
            // Slot 27 adds a Light1 line at width 9525 and a solid Light1 fill over Text1 text.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[29] = entry;
            // The table is attached only once every slot is filled, so the returned style never
            // holds a partly built array.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
