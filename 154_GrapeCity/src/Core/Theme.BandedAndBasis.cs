/*
 * Builds two built-in themes, Banded and Basis, as private static properties of the partial Theme
 * class. Each getter assembles a color scheme, a font scheme and an effect scheme, then passes
 * them with the theme name to the Theme constructor. Both getters work in the same order: they
 * first prepare the values that the effect scheme initializer refers to (shadow colors, and for
 * Basis a 3D scene), then create the three schemes, then construct the Theme. Every read of either
 * property allocates new scheme objects and a new Theme, so nothing built here is shared between
 * reads or between the two themes. Fills, pens and effects take their hue from
 * SchemeThemeColors.PhColor plus per-use transforms, while the color schemes and shadow colors use
 * fixed ARGB values.
 */
namespace GrapeCity.Core
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Drawing.Effects;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.Exchangeable;

    public sealed partial class Theme : IExtensibleObject<Theme>
    {
        /// <summary>
        /// Private, so only code inside Theme can reach it. Changing any literal here changes the
        /// Banded theme for every later read, because nothing is cached between calls.
        /// </summary>
        private static Theme BandedTheme
        {
            // Runs the whole construction on each access, so a caller that changes the returned
            // Theme or its schemes does not affect the next read.
            get
            {
                // Both shadow colors start from the same ARGB value and differ only in the alpha
                // amount passed to Apply: 0.68 here and 0.63 below. Each one feeds a separate
                // outer shadow in the effect styles.
                SchemeColor lightShadowColor = SchemeColor.CreateArgbColor(-16777216);
                // Apply runs here, before the effect scheme is built, so the shadow effects that
                // reference lightShadowColor receive the color after the alpha transform.
                lightShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.68f));
                // Built as a separate SchemeColor rather than reusing lightShadowColor, so the two
                // alpha transforms stay independent.
                SchemeColor darkShadowColor = SchemeColor.CreateArgbColor(-16777216);
                // The lower alpha amount (0.63) goes to the larger shadow in the third effect
                // style.
                darkShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.63f));

                // Holds twelve fixed ARGB entries in _c. Their order is significant to whatever
                // indexes this array, so inserting or reordering entries shifts every later slot.
                ThemeColorScheme colorScheme = new ThemeColorScheme
                {
                    Name = "Banded",
                    _c = new[]
                    {
                        SchemeColor.CreateArgbColor(-13882324),
                        SchemeColor.CreateArgbColor(-1),
                        SchemeColor.CreateArgbColor(-16147491),
                        SchemeColor.CreateArgbColor(-855310),
                        SchemeColor.CreateArgbColor(-16384),
                        SchemeColor.CreateArgbColor(-5910488),
                        SchemeColor.CreateArgbColor(-16200584),
                        SchemeColor.CreateArgbColor(-900967),
                        SchemeColor.CreateArgbColor(-8224120),
                        SchemeColor.CreateArgbColor(-694761),
                        SchemeColor.CreateArgbColor(-16753222),
                        SchemeColor.CreateArgbColor(-9674646),
                    },
                };

                // Arguments run as the scheme name, then one group per font set: a typeface, two
                // empty strings, and a flat array of alternating script tag and typeface. Each
                // array has 30 pairs (60 strings), so keep both arrays even in length when
                // editing. The two arrays differ only in the typeface paired with "Viet".
                ThemeFontScheme fontScheme = ThemeFontScheme.Create(
                    "Banded",
                    "Corbel", "", "",
                    new string[]{
                        "Jpan", "ＭＳ ゴシック",
                        "Hang", "맑은 고딕",
                        "Hans", "宋体",
                        "Hant", "新細明體",
                        "Arab", "Tahoma",
                        "Hebr", "Gisha",
                        "Thai", "DilleniaUPC",
                        "Ethi", "Nyala",
                        "Beng", "Vrinda",
                        "Gujr", "Shruti",
                        "Khmr", "DaunPenh",
                        "Knda", "Tunga",
                        "Guru", "Raavi",
                        "Cans", "Euphemia",
                        "Cher", "Plantagenet Cherokee",
                        "Yiii", "Microsoft Yi Baiti",
                        "Tibt", "Microsoft Himalaya",
                        "Thaa", "MV Boli",
                        "Deva", "Mangal",
                        "Telu", "Gautami",
                        "Taml", "Latha",
                        "Syrc", "Estrangelo Edessa",
                        "Orya", "Kalinga",
                        "Mlym", "Kartika",
                        "Laoo", "DokChampa",
                        "Sinh", "Iskoola Pota",
                        "Mong", "Mongolian Baiti",
                        "Viet", "Tahoma",
                        "Uigh", "Microsoft Uighur",
                        "Geor", "Sylfaen"},
                    "Corbel", "", "",
                    new string[]{
                        "Jpan", "ＭＳ ゴシック",
                        "Hang", "맑은 고딕",
                        "Hans", "宋体",
                        "Hant", "新細明體",
                        "Arab", "Tahoma",
                        "Hebr", "Gisha",
                        "Thai", "DilleniaUPC",
                        "Ethi", "Nyala",
                        "Beng", "Vrinda",
                        "Gujr", "Shruti",
                        "Khmr", "DaunPenh",
                        "Knda", "Tunga",
                        "Guru", "Raavi",
                        "Cans", "Euphemia",
                        "Cher", "Plantagenet Cherokee",
                        "Yiii", "Microsoft Yi Baiti",
                        "Tibt", "Microsoft Himalaya",
                        "Thaa", "MV Boli",
                        "Deva", "Mangal",
                        "Telu", "Gautami",
                        "Taml", "Latha",
                        "Syrc", "Estrangelo Edessa",
                        "Orya", "Kalinga",
                        "Mlym", "Kartika",
                        "Laoo", "DokChampa",
                        "Sinh", "Iskoola Pota",
                        "Mong", "Mongolian Baiti",
                        "Viet", "Verdana",
                        "Uigh", "Microsoft Uighur",
                        "Geor", "Sylfaen"});

                // Fills each of _a, _c, _b and _d with three entries. Every brush and pen color
                // derives from SchemeThemeColors.PhColor, so the same style adapts to whichever
                // color is resolved for it. Only the transforms and geometry are fixed here.
                ThemeEffectScheme effectScheme = new ThemeEffectScheme
                {
                    Name = "Banded",
                    _a = new Brush[]{
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new[]
                            {
                                new SchemeGradientStop
                                {
                                    // The three stops sit at 0, 50000 and 100000, so the middle
                                    // stop lies exactly halfway along the range. All three apply
                                    // Tint, SaturationModulation and LuminanceModulation with
                                    // rising tint (0.65, 0.7, 0.85) and falling luminance
                                    // modulation (1.07, 1.03, 1). Together with Angle 90 this
                                    // gives a graded fill along one axis.
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.65f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.07f },
                                    }),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 50000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.7f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.24f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.03f },
                                    }),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.85f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 },
                                    }),
                                },
                            },
                            Angle = 90,
                            Scaled = false,
                        },
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new[]
                            {
                                new SchemeGradientStop
                                {
                                    // This gradient mixes Tint and Shade. Only the first stop
                                    // carries a tint (0.85), while the shade amount drops from
                                    // 0.98 to 0.85 to 0.6 across the three stops. The darkening is
                                    // therefore strongest at position 100000.
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.85f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.98f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.1f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.03f },
                                    }),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 50000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.85f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.05f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 },
                                    }),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.6f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 },
                                    }),
                                },
                            },
                            Angle = 90,
                            Scaled = false,
                        },
                    },
                    _c = new Pen[]{
                        new Pen{
                            // The three pens differ only in Width (1.0, then 1.3333334 and
                            // 2.6666667, which are 4/3 and 8/3 rounded to float). All share a flat
                            // cap, a single centered solid line, and a brush on
                            // SchemeThemeColors.PhColor.
                            Width = 1.0,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid,
                        },
                        new Pen
                        {
                            Width = 1.3333334f,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid,
                        },
                        new Pen
                        {
                            Width = 2.6666667f,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid,
                        },
                    },
                    _b = new global::EffectStyle[]{
                        new global::EffectStyle{EffectList = EmptyArray<Effect>.Instance},
                        new global::EffectStyle
                        {
                            // The first style holds EmptyArray<Effect>.Instance, an empty list
                            // rather than null, so consumers see no effects instead of a missing
                            // list. This second style adds a single outer shadow.
                            EffectList = new Effect[]{
                                new OuterShadowEffect
                                {
                                    // Radius 5.3333335 with Distance 1.6666666 and Direction 90
                                    // uses the lighter alpha color. RotateWithShape is false, so
                                    // the shadow keeps this direction when the shape turns.
                                    Radius = 5.3333335f,
                                    Distance = 1.6666666f,
                                    Direction = 90,
                                    RotateWithShape = false,
                                    Color = lightShadowColor,
                                    Alignment = RectAlignment.Center,
                                },
                            },
                        },
                        new global::EffectStyle
                        {
                            // The third style repeats the second's layout with a larger shadow.
                            // This keeps the three styles ordered from none to small to large.
                            EffectList = new Effect[]{
                                new OuterShadowEffect
                                {
                                    // Radius 9.333333 and Distance 2.9333334 are both larger than
                                    // the second style's 5.3333335 and 1.6666666, and the color is
                                    // darkShadowColor with alpha 0.63.
                                    Radius = 9.333333f,
                                    Distance = 2.9333334f,
                                    Direction = 90,
                                    RotateWithShape = false,
                                    Color = darkShadowColor,
                                    Alignment = RectAlignment.Center,
                                },
                            }
                        },
                    },
                    _d = new Brush[]{
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        Brush.Empty,
                        new GradientBrush{
                            RotateWithShape = true,
                            Angle = 90,
                            GradientStops = new []
                            {
                                new SchemeGradientStop
                                {
                                    // The third entry of _d is a two-stop gradient at 0 and
                                    // 100000. The first entry of _d is a plain PhColor fill and
                                    // the second is Brush.Empty. The first stop pairs Tint 1 with
                                    // Shade 0, and the second stop uses Shade 1. Both stops keep
                                    // SaturationModulation at 1.
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 1 },
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0 },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1 },
                                    }),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 1 },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1 },
                                    }),
                                },
                            },
                        },
                    },
                };

                // Receives the three schemes plus the name "Banded", which matches the Name set on
                // the color and effect schemes and the font scheme's first argument. Keep these in
                // step when renaming.
                return new Theme(colorScheme, fontScheme, effectScheme, "Banded", false);
            }
        }

        /// <summary>
        /// Private, like BandedTheme, and rebuilt in full on every read. Unlike Banded, it attaches
        /// a 3D scene to its third effect style.
        /// </summary>
        private static Theme BasisTheme
        {
            // Builds one shadow color and one Scene3D first, because the effect scheme initializer
            // below refers to both.
            get
            {
                // A single shadow color, starting from the same ARGB value used for Banded's
                // shadows. It is used by both outer shadows in the second and third effect styles.
                SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216);
                // The alpha transform of 0.45 is applied before shadowColor is placed in either
                // shadow effect, so both shadows get the transformed color.
                shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.45f));

                // The scene is configured by assigning through its _camera and _lightRig members.
                // These assignments must finish before the effect scheme initializer stores the
                // scene in SceneProperties.
                Scene3D scene = new Scene3D();
                // Sets the camera preset to PresetCamera.OrthographicFront.
                scene._camera.Preset = PresetCamera.OrthographicFront;
                // Sets the light rig type to LightRigType.BrightRoom. The direction is set
                // separately on the next line.
                scene._lightRig.Rig = LightRigType.BrightRoom;
                // Sets the light direction to LightRigDirection.Top, which completes the scene
                // before it is stored in the third effect style.
                scene._lightRig.Direction = LightRigDirection.Top;

                // Twelve fixed ARGB entries in _c, matching the entry count of Banded's color
                // scheme. The slot order must stay consistent with it.
                ThemeColorScheme colorScheme = new ThemeColorScheme
                {
                    Name = "Basis",
                    _c = new[]
                    {
                        SchemeColor.CreateArgbColor(-16777216),
                        SchemeColor.CreateArgbColor(-1),
                        SchemeColor.CreateArgbColor(-11119799),
                        SchemeColor.CreateArgbColor(-2236963),
                        SchemeColor.CreateArgbColor(-5851353),
                        SchemeColor.CreateArgbColor(-2141401),
                        SchemeColor.CreateArgbColor(-90624),
                        SchemeColor.CreateArgbColor(-12481869),
                        SchemeColor.CreateArgbColor(-2632633),
                        SchemeColor.CreateArgbColor(-8289917),
                        SchemeColor.CreateArgbColor(-680448),
                        SchemeColor.CreateArgbColor(-5066062),
                    },
                };

                // Same argument layout as the Banded call: a name, then a typeface, two empty
                // strings and 30 script/typeface pairs for each group. The arrays here use
                // implicit typing (new []), which still produces string arrays because every
                // element is a string. As in Banded, the two arrays differ only in the "Viet"
                // entry.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create(
                    "Basis",
                    "Corbel", "", "",
                    new []{
                        "Jpan", "ＭＳ ゴシック",
                        "Hang", "맑은 고딕",
                        "Hans", "宋体",
                        "Hant", "新細明體",
                        "Arab", "Tahoma",
                        "Hebr", "Gisha",
                        "Thai", "DilleniaUPC",
                        "Ethi", "Nyala",
                        "Beng", "Vrinda",
                        "Gujr", "Shruti",
                        "Khmr", "DaunPenh",
                        "Knda", "Tunga",
                        "Guru", "Raavi",
                        "Cans", "Euphemia",
                        "Cher", "Plantagenet Cherokee",
                        "Yiii", "Microsoft Yi Baiti",
                        "Tibt", "Microsoft Himalaya",
                        "Thaa", "MV Boli",
                        "Deva", "Mangal",
                        "Telu", "Gautami",
                        "Taml", "Latha",
                        "Syrc", "Estrangelo Edessa",
                        "Orya", "Kalinga",
                        "Mlym", "Kartika",
                        "Laoo", "DokChampa",
                        "Sinh", "Iskoola Pota",
                        "Mong", "Mongolian Baiti",
                        "Viet", "Tahoma",
                        "Uigh", "Microsoft Uighur",
                        "Geor", "Sylfaen"},
                    "Corbel", "", "",
                    new []{
                        "Jpan", "ＭＳ ゴシック",
                        "Hang", "맑은 고딕",
                        "Hans", "宋体",
                        "Hant", "新細明體",
                        "Arab", "Tahoma",
                        "Hebr", "Gisha",
                        "Thai", "DilleniaUPC",
                        "Ethi", "Nyala",
                        "Beng", "Vrinda",
                        "Gujr", "Shruti",
                        "Khmr", "DaunPenh",
                        "Knda", "Tunga",
                        "Guru", "Raavi",
                        "Cans", "Euphemia",
                        "Cher", "Plantagenet Cherokee",
                        "Yiii", "Microsoft Yi Baiti",
                        "Tibt", "Microsoft Himalaya",
                        "Thaa", "MV Boli",
                        "Deva", "Mangal",
                        "Telu", "Gautami",
                        "Taml", "Latha",
                        "Syrc", "Estrangelo Edessa",
                        "Orya", "Kalinga",
                        "Mlym", "Kartika",
                        "Laoo", "DokChampa",
                        "Sinh", "Iskoola Pota",
                        "Mong", "Mongolian Baiti",
                        "Viet", "Verdana",
                        "Uigh", "Microsoft Uighur",
                        "Geor", "Sylfaen"});

                // The first entry of _a is a plain PhColor fill. The second applies Tint 0.55 and
                // SaturationModulation 1.3. The third is a path gradient rather than a linear one.
                ThemeEffectScheme effectScheme = new ThemeEffectScheme
                {
                    Name = "Basis",
                    _a = new Brush[]{
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                        {
                            new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.55f },
                            new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.3f },
                        })),
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new[]
                            {
                                new SchemeGradientStop
                                {
                                    // The first stop is PhColor with no transforms. The next two
                                    // stops sit at 90000 and 100000, so the color stays near the
                                    // base for nine tenths of the range and changes only over the
                                    // last tenth. PathShadeType.Circle with a FillToRect whose
                                    // four values are all 100000 sets the shading shape and its
                                    // reference rectangle.
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 90000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 1 },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.05f },
                                    }),
                                },
                                new SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.8f },
                                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                    }),
                                },
                            },
                            PathShadeType = PathShadeType.Circle,
                            FillToRect = new Rectangle(100000d, 100000d, 100000d, 100000d),
                        },
                    },
                    _c = new Pen[]{
                        new Pen{
                            // All three pens use a centered solid dash and a PhColor brush. Widths
                            // rise from 1.0498688 to 2.0 to 5.6666665, and only the widest uses
                            // LineStyle.ThinThin instead of Single.
                            Width = 1.0498688f,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid,
                        },
                        new Pen
                        {
                            Width = 2.0,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid,
                        },
                        new Pen
                        {
                            Width = 5.6666665f,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.ThinThin,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid,
                        },
                    },
                    _b = new global::EffectStyle[]{
                        new global::EffectStyle{EffectList = EmptyArray<Effect>.Instance},
                        new global::EffectStyle
                        {
                            // The first style again uses the shared empty effect list. This second
                            // style holds one outer shadow with Radius 4, Distance 2.6666667 and
                            // Direction 90.
                            EffectList = new Effect[]{
                                new OuterShadowEffect
                                {
                                    // No Alignment is set, unlike in the Banded shadows, so this
                                    // shadow keeps whatever default OuterShadowEffect provides.
                                    Radius = 4,
                                    Distance = 2.6666667f,
                                    Direction = 90,
                                    RotateWithShape = false,
                                    Color = shadowColor,
                                },
                            }
                        },
                        new global::EffectStyle
                        {
                            // The shadow in the third style has the same values as in the second.
                            // The only difference between the two styles is the SceneProperties
                            // assignment below.
                            EffectList = new Effect[]{
                                new OuterShadowEffect
                                {
                                    // This shadow repeats the second style's values and uses the
                                    // same shadowColor. Changing the shadow look therefore means
                                    // editing both entries.
                                    Radius = 4,
                                    Distance = 2.6666667f,
                                    Direction = 90,
                                    RotateWithShape = false,
                                    Color = shadowColor,
                                },
                            },
                            SceneProperties = scene,
                        },
                    },
                    _d = new Brush[]{
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                        {
                            new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.95f },
                            new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.95f },
                            new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.4f },
                        })),
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                        {
                            new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.9f },
                            new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.85f },
                            new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.6f },
                            new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.1f },
                        })),
                    },
                };

                // Receives the schemes and the name "Basis", matching the Name values and the font
                // scheme's first argument. The same false flag is passed here as for Banded.
                return new Theme(colorScheme, fontScheme, effectScheme, "Basis", false);
            }
        }
    }
}
