/*
 * Builds the built-in chart style with id 291 as a fresh ChartStyle holding a 30-slot table of
 * StyleEntry objects plus a default circle marker. Each slot is filled the same way: SetStyleEntry
 * is handed the shared _seg variable by reference together with a font and a text color, and the
 * entry it leaves there is then adjusted through ApplyLineProperties, a solid fill, text run
 * defaults, effects or 3D scene data before being stored in the array. The finished array is
 * attached to the style and the style is returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using System;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{

        /// <summary>
        /// Static and parameterless, so every call builds a whole new set of objects; callers that
        /// change the returned style do not alter later results of this method.
        /// </summary>
        private static  ChartStyle BuildDefaultStyles4()//styleId = 291
        {
            // The id passed here is the same one the method comment names, 291.
            var _style = new ChartStyle(291);

            // Thirty slots are filled below, indices 0 through 29 in order; none is left null, but
            // slots 20 and 21 end up sharing one object.
            var _se = new StyleEntry[30];

            // One working variable serves every slot; each SetStyleEntry call receives it by
            // reference, and the array keeps whatever object it refers to at the moment of
            // assignment.
            StyleEntry _seg = null;
            // The cast font value 2 paired with Light1 and a single 0.75 transform recurs in slots
            // 0, 1, 10, 19, 22, 26 and 28, each of which also gets 9-point text.
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // Kerning 0x4b0 is 1200 in decimal and is used for every text format in this style.
            _seg._defRPr = new TextFormat(isBuiltIn:true) { FontSize = 9, Kerning = 0x4b0 };
            _se[0] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9, Kerning = 0x4b0 };
            _se[1] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Only slot 2 passes the arguments for cap, line style, pen alignment and the twelfth
            // double; the width 6350 is the thinnest in the style, two thirds of the 9525 used in
            // most other slots.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), null, null, null, 6350, new LineCap?( LineCap.Square ), new LineStyle?( LineStyle.Single ), new PenAlignment?( PenAlignment.Center ), new LineJoin?( LineJoin.Round ), null, new double?( 0.75 ), null, null, null);
            // The fill is assigned after ApplyLineProperties so it goes onto the _spPr that call
            // leaves in the entry, which must therefore not be null.
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 10, Kerning = 0x4b0 };
            _se[2] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Style color -1 is set on the fill reference of slots 3, 4, 5, 6 and 8, and on the
            // line reference of slots 5, 6, 7, 9 and 25.
            _seg._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, 0.5, null, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            // Slots 3 and 4 fill with the placeholder color transformed by ChartStyle.WidthRatio
            // rather than by a literal number.
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, ChartStyle.WidthRatio, null, null, null));
            // The list starts with the argument 0 and receives exactly one outer shadow.
            var _effects = new DynamicArray<Effect>(0);
            var _shadowColor = SchemeColor.CreatePresetColor(35);
            // Alpha, color space and component are all set after CreatePresetColor, so they
            // override whatever that call put in those fields.
            _shadowColor.InternalAlpha = 102;
            _shadowColor.Space = ColorDefaults.Preset;
            _shadowColor.Component1 = 35;
            _effects.Add(new OuterShadowEffect()
            {
                Radius = 6.666666666666667,
                Distance = 9.333333333333334,
                Direction = 45.0,
                Alignment = RectAlignment.TopLeft,
                RotateWithShape = false,
                Color = _shadowColor
            });
            // The effect list replaces any effects already on _spPr rather than being appended to
            // them.
            _seg._spPr._effects = _effects;
            // Bold 9-point text with italic, underline and strike all set explicitly; slot 4
            // repeats this and also adds Baseline.
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 0x4b0 };
            _se[3] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            _seg._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, 0.5, null, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, ChartStyle.WidthRatio, null, null, null));
            // New list and new shadow color objects rather than reusing slot 3's, so changing the
            // shadow of one slot leaves the other untouched.
            _effects = new DynamicArray<Effect>(0);
            _shadowColor = SchemeColor.CreatePresetColor(35);
            _shadowColor.InternalAlpha = 102;
            _shadowColor.Space = ColorDefaults.Preset;
            _shadowColor.Component1 = 35;
            _effects.Add(new OuterShadowEffect()
            {
                Radius = 6.666666666666667,
                Distance = 9.333333333333334,
                Direction = 45.0,
                Alignment = RectAlignment.TopLeft,
                RotateWithShape = false,
                Color = _shadowColor
            });
            _seg._spPr._effects = _effects;
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9.0, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 0x4b0, Baseline = 0.0 };
            // Of all thirty slots only slot 4 gets a text body, whose AutoFit is then set to
            // ChartDefaults.Rect.
            _seg._bodyPr = CreateDefaultTextBody();
            _seg._bodyPr.AutoFit = ChartDefaults.Rect;
            _se[4] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?) SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            _seg._lnRef._color = SchemeColor.CreateStyleColor(-1);
            _seg._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), 0.5, null, null, null, null, null, null, null, null, null, null, null, null);
            // Slots 5 and 6 share the same line and fill settings, built twice as separate
            // objects; 0.88 is the fourth argument of the color transform.
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.88, null, null, null));
            _se[5] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            _seg._lnRef._color = SchemeColor.CreateStyleColor(-1);
            _seg._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), 0.5, null, null, null, null, null, null, null, null, null, null, null, null);
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.88, null, null, null));
            // Slot 6 differs from slot 5 only by this scene: an orthographic front camera with a
            // three-point light rig from the top.
            var _sc3d = new Scene3D();
            _sc3d._camera = new SceneCamera();
            _sc3d._camera.Preset = PresetCamera.OrthographicFront;
            _sc3d._lightRig = new LightRig() { Rig = LightRigType.ThreePoint, Direction = LightRigDirection.Top };
            _seg._spPr._scene3D = _sc3d;
            _se[6] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            _seg._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The widest line in the style, 28575, three times 9525, with a flat cap and round
            // join and no fill set.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 28575, new LineCap?( LineCap.Flat ), null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _se[7] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            _seg._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 passes two transform values, 0.75 and 0.25, in the two positions after the
            // color; its fill is the untransformed placeholder color.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.75, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
            _seg._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            _se[8] = _seg;
            // The marker is stored on the style itself, not on a slot, so its place between slots
            // 8 and 9 does not tie it to either one.
            _style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Here the line is applied before the line reference color is set, the reverse of
            // slots 7 and 25; the two steps touch different members.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 9525, new LineCap?( LineCap.Flat ), null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _seg._lnRef._color = SchemeColor.CreateStyleColor(-1);
            _se[9] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 10 combines the small Light1 text of slot 0 with a 9525 Dark1 line carrying two
            // 0.5 transform values.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9, Kerning = 0x4b0 };
            _se[10] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.75, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            // Line and fill both use Dark1; the line has 0.75 in the first transform position and
            // the fill has 0.5 and 0.5.
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            _se[11] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12, 13, 17, 18 and 23 are identical: Dark1 text and a 9525 Light1 line with a
            // 0.5 transform and round join, each built as its own object.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.5, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _se[12] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.5, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _se[13] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Assigning a new ShapeProperties replaces whatever _spPr SetStyleEntry left, so slot
            // 14 has only this fill and no line settings.
            _seg._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background2, 0.75, null, 0.27, null, null, null))
            };
            _se[14] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.5, null, null, 9525, null, null, null, null, null, null, null, null, null);
            _se[15] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 16 repeats slot 15 except that the Light1 line transform is 0.4 instead of 0.5.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.4, null, null, 9525, null, null, null, null, null, null, null, null, null);
            _se[16] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.5, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _se[17] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.5, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _se[18] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9, Kerning = 0x4b0 };
            _se[19] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The chained assignment stores one object in both slots 20 and 21, so a later change
            // to either slot is seen through the other.
            _se[20] = _se[21] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9, Kerning = 0x4b0 };
            _se[22] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), 0.5, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            _se[23] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 24 has the largest text, 18 points, all capitals and not bold.
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 18, Bold = false, Kerning = 0x4b0, Capitalization = TextCaps.All, Baseline = 0.0 };
            _se[24] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 puts 0.5 in the third transform position, as slots 3 and 4 do, with a flat
            // cap and no join.
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, 0.5, 9525, new LineCap?( LineCap.Flat ), null, null, null, null, null, null, null, null);
            _seg._lnRef._color = SchemeColor.CreateStyleColor(-1);
            _se[25] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9, Kerning = 0x4b0 };
            _se[26] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref _seg._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.5, null, null, 9525, null, null, null, new LineJoin?( LineJoin.Round ), null, null, null, null, null);
            // Slot 27 pairs a Dark1 line with a Light1 fill transformed by 0.85.
            _seg._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null));
            _se[27] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, (ThemeFont)2, (SchemeColor?)CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            _seg._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9, Kerning = 0x4b0 };
            _se[28] = _seg;
            SetStyleEntry(ref _seg, 0, 0, 0, ThemeFont.Minor, (SchemeColor?)SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The last slot keeps only what SetStyleEntry sets, with Text1 as the text color.
            _se[29] = _seg;
            // The table is attached only once every slot has been filled, so the returned style
            // never carries a partly built array.
            _style.styleEntries = _se;
            return _style;
        }
}
