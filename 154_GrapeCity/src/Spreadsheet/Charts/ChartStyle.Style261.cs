/*
 * Builds one built-in chart style, numbered 261, and returns it from a private static factory in
 * the ChartStyle partial class. The factory sets a default circle marker and then fills a
 * thirty-slot table of StyleEntry objects one slot at a time. For each slot, SetStyleEntry first
 * prepares the shared local styleEntry with the minor theme font and a text color. Later
 * statements adjust its shape, line, fill, effect and text fields, and only then is it stored in
 * its slot. The finished table becomes the style's styleEntries just before return.
 */
#nullable enable
#pragma warning disable 0162, 0168, 0169, 0219, 8600, 8602, 8603, 8604, 8625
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
        /// Takes no input and builds a new ChartStyle on every call; nothing in the method caches
        /// or reuses an earlier result.
        /// </summary>
        private static ChartStyle CreateDefaultStyle33()
        {
            // The constructor receives 261, while the method name carries 33. Nothing in this
            // method links the two numbers, so renaming the method does not change the style's
            // number.
            ChartStyle result = new ChartStyle(261);
            // The default marker is a circle of size 6, set through its fields in an object
            // initializer.
            result.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // styleEntry is the working slot for every entry. It starts null and is passed by ref
            // to each SetStyleEntry call, so that call has to come before any of its fields are
            // touched.
            StyleEntry styleEntry = null;
            // The table has exactly thirty slots, indexed 0 to 29. Every slot is assigned below,
            // and slots 20 and 21 receive the same object.
            StyleEntry[] array = new StyleEntry[30];
            // Entries 0 and 1 are built identically: text colored with Dark1 passed through the
            // transform pair 0.65 and 0.35, plus a built-in text format of size 9.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[1] = styleEntry;
            // Entry 2 combines a Dark1 outline, using the transform pair 0.15 and 0.85, with a
            // pattern fill whose two colors are plain Light1 and Light1 with a single transform of
            // 0.95.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[2] = styleEntry;
            // Entry 3 is the only entry whose base text color is Light1. It sets every text
            // attribute explicitly: bold on, italic off, no underline or strike, and baseline 0.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Bold = true,
                Italic = false,
                Underline = TextUnderline.None,
                Strike = TextStrike.None,
                Kerning = 1200,
                Baseline = 0.0
            };
            array[3] = styleEntry;
            // Entry 4 is the most fully specified entry, with an outline, a Light1 fill, a text
            // format and a complete text-body block.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, null, null, null, null);
            // The value 0.75 is passed as the fourth argument, with the second and third left
            // null. Entry 19 repeats this pattern with 0.78.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.75));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Text in this entry is unrotated and wraps. It clips on both axes when it overflows
            // and is anchored at the vertical center with centering on.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The insets are symmetric: 3.84 left and right, 1.92 top and bottom, so the
            // horizontal margin is exactly twice the vertical one.
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            // AutoFit takes a shared value from ChartDefaults rather than a newly built object.
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            // Entries 5 and 6 share a base: a style-color value on the fill reference, a fresh
            // shape-properties object from CreateSpPr with a PhColor solid fill, and one outer
            // shadow.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            DynamicArray<Effect> dynamicArray = new DynamicArray<Effect>(0);
            GrapeCity.Drawing.Effects.OuterShadowEffect item = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            // 100.0 / 3.0 gives this shadow a radius of about 33.33. It has center alignment and
            // does not rotate with the shape.
            item.Radius = 100.0 / 3.0;
            item.Alignment = RectAlignment.Center;
            item.RotateWithShape = false;
            GrapeCity.Core.SchemeColor schemeColor = SchemeColor.CreatePresetColor(35);
            // Apply is called on the color before the color is handed to the shadow, so the shadow
            // stores preset color 35 with alpha 0.25 already applied.
            schemeColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.25));
            item.Color = schemeColor;
            dynamicArray.Add(item);
            styleEntry._spPr._effects = dynamicArray;
            array[5] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // A new list and a new shadow are created here, so entry 6 gets its own effect list
            // and shadow instead of those held by entry 5.
            dynamicArray = new DynamicArray<Effect>(0);
            item = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            // This shadow is tighter: 28.0 / 3.0 gives about 9.33. The chained assignment scales
            // it to 1.02 on both axes, and its alpha is 0.2 instead of 0.25.
            item.Radius = 28.0 / 3.0;
            item.HorizontalScalingFactor = (item.VerticalScalingFactor = 1.02);
            item.Alignment = RectAlignment.Center;
            item.RotateWithShape = false;
            schemeColor = SchemeColor.CreatePresetColor(35);
            schemeColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.2));
            item.Color = schemeColor;
            dynamicArray.Add(item);
            styleEntry._spPr._effects = dynamicArray;
            // Entry 6 is the only entry with a 3-D scene: an orthographic front camera, a
            // three-point light rig from the top, and a newly created Shape3D.
            styleEntry._spPr._scene3D = new GrapeCity.Spreadsheet.Drawing.Scene3D();
            styleEntry._spPr._scene3D._camera = new SceneCamera();
            styleEntry._spPr._scene3D._camera.Preset = PresetCamera.OrthographicFront;
            styleEntry._spPr._scene3D._lightRig = new LightRig
            {
                Rig = LightRigType.ThreePoint,
                Direction = LightRigDirection.Top
            };
            styleEntry._spPr._shape3D = new Shape3D();
            array[6] = styleEntry;
            // Entries 7, 9 and 25 put a style-color value on the line reference and draw PhColor
            // lines with round caps. They differ in width, and entry 25 leaves the join unset and
            // adds a round dash.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round);
            array[7] = styleEntry;
            // Entry 8 puts the style-color value on the fill reference instead. It has a Light1
            // outline and a PhColor solid fill.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[8] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round);
            array[9] = styleEntry;
            // Entry 10 repeats the outline of entry 2 but sets its fill to Brush.Empty. It keeps
            // the transformed Dark1 text at size 9.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styleEntry._spPr._fill = Brush.Empty;
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[10] = styleEntry;
            // Entry 11 pairs a Dark1 outline transformed by 0.65 and 0.35 with a Dark1 solid fill
            // transformed by 0.75 and 0.25. In every transform pair in this table, the two numbers
            // add up to 1.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
            array[11] = styleEntry;
            // Entries 12, 13 and 15 to 18 are outline-only and differ just in the Dark1 transform
            // pair. The pairs are 0.35/0.65, 0.65/0.35, 0.15/0.85, 0.05/0.95, 0.5/0.5 and
            // 0.35/0.65, so entries 12 and 18 end up with the same values.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[13] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Entry 14 replaces its shape properties wholesale with the result of
            // CreateNoFillShapeProperties instead of calling ApplyLineProperties.
            styleEntry._spPr = CreateNoFillShapeProperties();
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[18] = styleEntry;
            // Entry 19 follows entry 4's fill with 0.78 in place of 0.75. It has no outline and no
            // text-body block.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.78));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[19] = styleEntry;
            // This is the only call that passes modifiers, here allowing no-fill and no-line
            // overrides. StyleEntry is a reference type, so slots 20 and 21 hold one object, and a
            // change made through either slot shows in the other.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            array[21] = (array[20] = styleEntry);
            // Entries 22, 26 and 28 set only text: transformed Dark1 color with the size-9 format
            // and no shape settings.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[23] = styleEntry;
            // Entry 24 holds the only size-18 format in the table, bold with baseline 0.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 18.0,
                Bold = true,
                Kerning = 1200,
                Baseline = 0.0
            };
            array[24] = styleEntry;
            // The width used here, 19050, lies between the 9525 of entry 9 and the 28575 of entry
            // 7.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.RoundDash);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = styleEntry;
            // Entry 27 repeats entry 13's outline and adds an untransformed Light1 solid fill.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = styleEntry;
            // Entry 29 keeps only what SetStyleEntry provides: plain Dark1 text and no further
            // settings.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            array[29] = styleEntry;
            // The table is attached only after every slot has been assigned, so the returned style
            // never carries a table with an empty slot.
            result.styleEntries = array;
            return result;
        }
    }
}
