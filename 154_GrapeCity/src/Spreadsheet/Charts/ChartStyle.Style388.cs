/*
 * Builds the predefined chart style numbered 388 as a ChartStyle with a default marker and 30
 * style entries, filled one slot at a time. A single working variable s is passed by reference to
 * SetStyleEntry for each slot, along with the theme font, a text colour and a modifier. The code
 * then adds line, fill, text-format, body or effect properties to s and stores it in the array.
 * Helpers such as ApplyLineProperties, CreateThemeColorWithTransforms and CreateSpPr do the
 * per-entry work. The finished array is attached to the style just before it is returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// A system of predefined chart style entries for the color, fill and line.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Gets the built-in chart style with the code 388.
        /// </summary>
        private static ChartStyle CreateDefaultStyle79()
        {
            // The number 388 passed here is the style's code. The method name carries a different
            // number and is used as it stands.
            ChartStyle chartStyle = new ChartStyle(388);
            // The default marker is a circle of size 6. It is set on the style itself, not on any
            // of the entries.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Slots 0 through 29 are each assigned exactly once below, with 20 and 21 set
            // together. Adding an entry means growing this array, and removing one leaves a null
            // slot.
            StyleEntry[] styles = new StyleEntry[30];
            // s starts as null and is passed by reference. SetStyleEntry must therefore give it an
            // object before any of its fields are written.
            StyleEntry s = null;
            // The converter is used only for the text-body insets of entries 3 and 4, which are
            // given in EMUs.
            var unitConverter = UnitConverter.DefaultInternal;
            // Entries 0 and 1 are built by the same calls, with a 9-point default text size.
            // Editing one of them does not change the other.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[0] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[1] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line colour is Dark1 with 0.15 and 0.85, a pair that sums to 1 like the
            // 0.65/0.35 pair in the text colour. The width 9525 is also the width used by most
            // entries below.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Despite the names, lightShade is Light1 with 0.95 as its first transform argument,
            // while darkShade is Light1 with no transforms. They are passed to the pattern brush
            // in that order, darkShade first.
            var lightShade = CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null);
            var darkShade = CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null);
            // This replaces any fill on the shape properties with a dark-downward-diagonal pattern
            // drawn in the two Light1 colours.
            s._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal, darkShade, lightShade);
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[2] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 3 is the only 9-point entry with bold text. Its insets are 38100 EMUs left and
            // right and 19050 top and bottom, which is 3 pt and 1.5 pt at 12700 EMUs per point.
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true
            };
            s._bodyPr = new TextBodyProperties();
            s._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(38100);
            s._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(19050);
            s._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(38100);
            s._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(19050);
            styles[3] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The line uses Dark1 with 0.25/0.75 and no cap, style, alignment or join. This
            // differs from the Flat/Single/Center/Round set used by entries 2, 10 and 15.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, null, null, null, null, null, null, null, null, null);
            // The fill is Light1 with 0.75 as the fourth transform argument. Entry 19 uses the
            // same call with 0.78.
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.75, null, null, null));
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // Entry 4 gets a full text body: no rotation, clipped overflow in both directions,
            // horizontal text with wrapping, and centred anchoring.
            s._bodyPr = new TextBodyProperties();
            s._bodyPr.Rotation = 0;
            s._bodyPr.SpaceFirstLastParagraph = true;
            s._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            s._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            s._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
            s._bodyPr.WrapText = true;
            // These insets are 36576 and 18288 EMUs, slightly smaller than entry 3's 38100 and
            // 19050.
            s._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576);
            s._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288);
            s._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576);
            s._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288);
            s._bodyPr.AnchorAlignment = VerticalAlignment.Center;

            s._bodyPr.AnchorCentered = new bool?(true);
            s._bodyPr.AutoFit = ChartDefaults.Rect;

            styles[4] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The fill reference colour is a style colour made from -1. Entries 5, 6 and 8 all set
            // this.
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The outline is plain Light1 at width 9525. The fill is PhColor with no transforms,
            // made through CreateThemeColorWithTransforms with all nulls, whereas entry 8 uses
            // SchemeColor.CreateThemeColor directly.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null));
            styles[5] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 6 is the only entry given effects and 3-D settings. These are an outer shadow,
            // an orthographic front camera, a three-point light rig from the top, and an empty
            // Shape3D.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // The effect list is created with room for one item, and only the shadow below is
            // added to it.
            DynamicArray<GrapeCity.Drawing.Effects.Effect> dynamicArray = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(1);
            GrapeCity.Drawing.Effects.OuterShadowEffect item = new GrapeCity.Drawing.Effects.OuterShadowEffect
            {
                Radius = 9.3333333333333339,
                Distance = 10.708661417322835,
                Direction = 1.7,
                Alignment = GrapeCity.Drawing.RectAlignment.Top,
                RotateWithShape = false
            };
            // The shadow colour is read from item.Color, given alpha 51, a preset colour space and
            // component 35, and then stored in item._e. Writing it back through Color is not what
            // the code does.
            SchemeColor color = item.Color;
            color.InternalAlpha = 51;
            color.Space = ColorDefaults.Preset;
            color.Component1 = 35;
            item._e = color;
            dynamicArray.Add(item);
            s._spPr._effects = dynamicArray;
            Spreadsheet.Drawing.Scene3D scene3D = new Spreadsheet.Drawing.Scene3D();
            scene3D._camera = new Spreadsheet.Drawing.SceneCamera();
            scene3D._camera.Preset = GrapeCity.Drawing.PresetCamera.OrthographicFront;
            scene3D._lightRig = new Spreadsheet.Drawing.LightRig
            {
                Rig = Spreadsheet.Drawing.LightRigType.ThreePoint,
                Direction = Spreadsheet.Drawing.LightRigDirection.Top
            };
            s._spPr._scene3D = scene3D;
            // The Shape3D is created with no properties set. The scene alone carries the camera
            // and light rig.
            s._spPr._shape3D = new Spreadsheet.Drawing.Shape3D();
            styles[6] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 7 and 9 are built by the same calls: a PhColor line three times the common
            // width, with round caps and joins, and a style-colour line reference. An edit meant
            // for both must be made in both places.
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styles[7] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[8] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styles[9] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Entry 10 is the only entry with 8-point text. It also sets kerning to 1200.
            s._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200
            };
            styles[10] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Assigning the result of CreateSpPr discards whatever shape properties SetStyleEntry
            // left on s. Only the solid Dark1 fill set next is added.
            s._spPr = CreateSpPr();
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null));
            styles[11] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 12, 17 and 18 are identical Dark1 0.35/0.65 lines. Entry 13 uses 0.5/0.5 and
            // entry 15 uses 0.15/0.85.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[12] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[13] = s;
            // Entry 14 keeps only what SetStyleEntry sets. Entries 20, 21 and 29 do the same.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styles[14] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[15] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The colour argument is null here. The line brush is assigned directly a few steps
            // later from the transformed Dark1 below.
            ApplyLineProperties(ref s._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
            // These transforms are applied in order to Dark1: luminance, then two luminance offsets.
            // Reordering them changes the resulting colour.
            ColorTransform[] luminance = new ColorTransform[3]
            {
                new ColorTransform(ColorTransformType.Luminance, 0.05),
                new ColorTransform(ColorTransformType.LuminanceOffset, 0.95),
                new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)
            };
            // This brush overwrites the line's brush after ApplyLineProperties has run. Calling
            // ApplyLineProperties again after this line could replace it.
            s._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1, luminance));
            styles[16] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[17] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[18] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // As in entry 11, the shape properties are replaced before the fill is set. Here the
            // fill is Light1 with 0.78, and the text is 9 point.
            s._spPr = CreateSpPr();
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.78, null, null, null));
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[19] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 20 and 21 receive the same reference. A change made through either slot is
            // seen in both.
            styles[21] = (styles[20] = s);
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[22] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 23 is the only entry built on Background1, given 0.5 with no second value. It
            // has a flat cap and round join but no line style or alignment.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Background1, 0.5, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styles[23] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 is the largest text, 18 point bold.
            s._defRPr = new TextFormat(true)
            {
                FontSize = 18,
                Bold = true
            };
            styles[24] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 is a PhColor line of width 19050, twice the common width, with round caps
            // and a round-dash pattern.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null);
            styles[25] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[26] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 27 replaces the shape properties and fills them with plain Light1.
            s._spPr = CreateSpPr();
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styles[28] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styles[29] = s;
            // The filled array becomes the style's entries only here, so the style returned
            // carries all 30 slots.
            chartStyle.styleEntries = styles;
            return chartStyle;
        }
    }
}
