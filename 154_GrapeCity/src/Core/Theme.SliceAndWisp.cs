/*
 * Builds two built-in themes, Slice and Wisp, each as a private static read-only property of the
 * partial Theme class. Each getter assembles three schemes from literal values: a color scheme, a
 * font scheme and an effect scheme. It then passes them, with the theme name and false, to the
 * Theme constructor. Most colors in the effect schemes are created with
 * SchemeColor.CreateThemeColor on SchemeThemeColors.PhColor plus a transform list, so they are not
 * fixed ARGB values. The shadow colors are the exception: they are local ARGB colors adjusted with
 * Apply before the effect scheme initializer refers to them.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;

namespace GrapeCity.Core;

public sealed partial class Theme : IExtensibleObject<Theme>
{
    #region Static Theme
    #region Slice
    /// <summary>
    /// Returns the Slice theme. It is private, so only code inside Theme can read it, and the
    /// getter is its only accessor.
    /// </summary>
    private static Theme SliceTheme
    {
        // There is no backing field and no cache, so every read of SliceTheme runs this whole body
        // again. Each read therefore yields a new Theme with newly created schemes, brushes, pens
        // and effects. Code that compares two reads by reference will see two different objects.
        get
        {

            // This color is made separately from quaternaryColor so that each can take its own
            // luminance transform. Both start from the same ARGB literal, but this one gets
            // Luminance 0.45. Apply runs before the color is placed in the inner shadow below.
            SchemeColor ternaryColor = SchemeColor.CreateArgbColor(-16777216);
            ternaryColor.Apply(new ColorTransform(ColorTransformType.Luminance, 0.45f));

            // This color starts from the same ARGB literal as ternaryColor but gets Luminance
            // 0.46. It is used only by the outer shadow in the third effect style.
            SchemeColor quaternaryColor = SchemeColor.CreateArgbColor(-16777216);
            quaternaryColor.Apply(new ColorTransform(ColorTransformType.Luminance, 0.46f));

            // This scene combines an OrthographicFront camera with a ThreePoint light rig set to
            // Top. It is attached as SceneProperties to the third effect style only.
            Scene3D scene3d = new Scene3D();
            scene3d._camera.Preset = PresetCamera.OrthographicFront;
            scene3d._lightRig.Rig = LightRigType.ThreePoint;
            scene3d._lightRig.Direction = LightRigDirection.Top;

            // The color list holds twelve entries in this order: two system colors created from
            // index 26 and then index 24, followed by ten ARGB literals. Code that reads these
            // entries by position depends on this order and count, so keep both when editing.
            ThemeColorScheme defaultColorScheme = new ThemeColorScheme
            {
                Name = "Slice",
                _c =
                [
                    SchemeColor.CreateSystemColor(26),
                    SchemeColor.CreateSystemColor(24),
                    SchemeColor.CreateArgbColor(-15441516),
                    SchemeColor.CreateArgbColor(-8987660),
                    SchemeColor.CreateArgbColor(-16437407),
                    SchemeColor.CreateArgbColor(-5960062),
                    SchemeColor.CreateArgbColor(-15427972),
                    SchemeColor.CreateArgbColor(-9789921),
                    SchemeColor.CreateArgbColor(-1540809),
                    SchemeColor.CreateArgbColor(-3792092),
                    SchemeColor.CreateArgbColor(-15913402),
                    SchemeColor.CreateArgbColor(-13276523),
                ],
            };
            // Create receives the scheme name and then the same three values twice over: a
            // typeface, two empty strings and an array. Each array alternates a four-letter script
            // tag and a typeface, giving 30 pairs and 60 strings. An insert or removal must keep
            // the pairs intact and the length even. The same typeface appears under more than one
            // tag, so a typeface value is not unique in the list.
            ThemeFontScheme defaultFontScheme = ThemeFontScheme.Create("Slice", "Century Gothic", "", "", new[] { "Jpan", "メイリオ", "Hang", "HY중고딕", "Hans", "幼圆", "Hant", "微軟正黑體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Tahoma", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" }, "Century Gothic", "", "", new[] { "Jpan", "メイリオ", "Hang", "HY중고딕", "Hans", "幼圆", "Hant", "微軟正黑體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Tahoma", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" });

            // The effect scheme fills four arrays, each with three entries. _a gets one solid
            // brush and two linear gradients, _c gets three pens, _b gets three effect styles, and
            // _d gets one solid brush and two gradients. Every brush and pen color is derived from
            // SchemeThemeColors.PhColor.
            ThemeEffectScheme sliceEffectScheme = new ThemeEffectScheme
            {
                Name = "Slice",

                _a =
                [
                    new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // Each gradient has two stops, at positionUnits 0 and 100000. Each
                                // stop carries its own transform list on PhColor, so the two ends
                                // differ only through those lists. This first gradient's lists are
                                // Tint 0.62 with hue, saturation and luminance modulation at the
                                // start, and Tint 0.84 with SaturationModulation 1.60 at the end.
                                // The gradient is set at Angle 90 with RotateWithShape.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.62f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.HueModulation, Amount = 0.94f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.40f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.10f }
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.84f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.60f }
                                ])
                            }
                        ],
                        Angle = 90d,
                    },
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // This gradient has the same shape as the one above, with Angle 90
                                // and two stops, but uses different lists. It starts from Tint
                                // 0.98 and ends on Shade 0.94 with LuminanceModulation 0.88, so
                                // its end stop uses Shade where the previous one used Tint.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.98f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.HueModulation, Amount = 0.94f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.30f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.28f }
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.94f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.88f }
                                ])
                            }
                        ],
                        Angle = 90d,
                    }
                ],
                _c =
                [
                    new Pen
                    {
                        // The three pens differ only in Width and brush color; every other
                        // property is set the same way on each. Widths rise from 1 to 5f/3, about
                        // 1.667, and then to 3. The f suffix makes the division floating point,
                        // whereas 5/3 would give the integer 1. The first pen's color adds Tint
                        // 0.76, Alpha 0.6 and HueModulation 0.94. The second uses HueModulation
                        // 0.94 only, and the third uses PhColor with a null transform list.
                        Width = 1,
                        LineCap = LineCap.Round,
                        Style = LineStyle.Single,
                        Alignment = PenAlignment.Center,
                        Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                            new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.76f },
                            new ColorTransform { ColorTransformType = ColorTransformType.Alpha, Amount = 0.6f },
                            new ColorTransform { ColorTransformType = ColorTransformType.HueModulation, Amount = 0.94f }
                        ])),
                        DashStyle = DashStyle.Solid,
                    },
                    new Pen
                    {
                        Width = 5f/3,
                        LineCap = LineCap.Round,
                        Style = LineStyle.Single,
                        Alignment = PenAlignment.Center,
                        Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                            new ColorTransform { ColorTransformType = ColorTransformType.HueModulation, Amount = 0.94f }
                        ])),
                        DashStyle = DashStyle.Solid,
                    },
                    new Pen
                    {
                        Width = 3,
                        LineCap = LineCap.Round,
                        Style = LineStyle.Single,
                        Alignment = PenAlignment.Center,
                        Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        DashStyle = DashStyle.Solid
                    },
                ],
                _b =
                [
                    new global::EffectStyle { EffectList = EmptyArray<Effect>.Instance },
                    new global::EffectStyle
                    {
                        // The first style has an empty effect list, and this second style adds a
                        // single inner shadow. It is the only style in Slice that uses
                        // ternaryColor.
                        EffectList =
                        [
                            new InnerShadowEffect
                            {
                                // Putting the f on the divisor makes these float divisions. Radius
                                // 8/3f works out to about 2.667 and Distance 4/3f to about 1.333.
                                // Written as 8/3 and 4/3, they would become the integers 2 and 1.
                                // Direction is 225.
                                Radius = 8/3f,
                                Distance = 4/3f,
                                Direction = 225,
                                Color = ternaryColor
                            }
                        ]
                    },
                    new global::EffectStyle
                    {
                        // This third style is the only place the Slice scene3d is used. It pairs
                        // the scene with an outer shadow colored by quaternaryColor.
                        EffectList =
                        [
                            new OuterShadowEffect
                            {
                                // Radius 16/3f works out to about 5.333, whereas plain 16/3 would
                                // give the integer 5. Distance is 4 and Direction is 90.
                                // RotateWithShape is false here, unlike the gradient brushes,
                                // which set it to true.
                                Radius = 16/3f,
                                Distance = 4,
                                Direction = 90,
                                RotateWithShape = false,
                                Color = quaternaryColor
                            }
                        ],
                        SceneProperties = scene3d
                    },
                ],
                _d =
                [
                    new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.9f },
                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.97f },
                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.3f }
                    ])),
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        Angle = 102d,
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // This linear gradient sets Angle 102 rather than the 90 used in
                                // _a. Its start stop combines Tint 0.97 with hue 0.92, saturation
                                // 1.69 and luminance 1.64 modulation. Its end stop uses Shade 0.96
                                // with saturation 1.2 and luminance 0.9 modulation.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.97f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.HueModulation, Amount = 0.92f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.69f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.64f }
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.96f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.9f }
                                ])
                            },
                        ],
                    },
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        PathShadeType = PathShadeType.Circle,
                        FillToRect = new Rectangle(0, 0, 0, 100000),
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // The stop lists here repeat the linear gradient above value for
                                // value. The two brushes differ only in how the gradient is laid
                                // out: this one uses PathShadeType.Circle with FillToRect new
                                // Rectangle(0, 0, 0, 100000) and sets no Angle. A change to one
                                // brush's stops is not reflected in the other.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.97f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.HueModulation, Amount = 0.92f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.69f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.64f }
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.96f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.9f }
                                ])
                            },
                        ],
                    }
                ]
            };

            // The three local schemes go to the constructor together with the name "Slice" and
            // false. Because the objects are created inside this getter, no other theme shares
            // them.
            return new Theme(defaultColorScheme, defaultFontScheme, sliceEffectScheme, "Slice", false);
        }
    }
    #endregion
    #region Wisp
    /// <summary>
    /// Returns the Wisp theme. It has the same structure as SliceTheme and differs only in its
    /// literal values.
    /// </summary>
    private static Theme WispTheme
    {
        // Like SliceTheme, this getter has no cache and rebuilds every object on each read.
        get
        {

            // This shadow color starts from the same ARGB literal as in Slice but uses Luminance
            // 0.25. It is applied to the second effect style's outer shadow.
            SchemeColor ternaryColor = SchemeColor.CreateArgbColor(-16777216);
            ternaryColor.Apply(new ColorTransform(ColorTransformType.Luminance, 0.25f));

            // This color uses Luminance 0.6 and feeds the outer shadow in the third effect style.
            SchemeColor quaternaryColor = SchemeColor.CreateArgbColor(-16777216);
            quaternaryColor.Apply(new ColorTransform(ColorTransformType.Luminance, 0.6f));

            Scene3D scene3d = new Scene3D();
            scene3d._camera.Preset = PresetCamera.OrthographicFront;
            scene3d._lightRig.Rig = LightRigType.ThreePoint;
            scene3d._lightRig.Direction = LightRigDirection.TopLeft;

            // The color list keeps the same layout as Slice: system colors 26 and 24 first,
            // followed by ten ARGB literals, for twelve entries in total. Only the ten ARGB values
            // differ.
            ThemeColorScheme defaultColorScheme = new ThemeColorScheme
            {
                Name = "Wisp",
                _c =
                [
                    SchemeColor.CreateSystemColor(26),
                    SchemeColor.CreateSystemColor(24),
                    SchemeColor.CreateArgbColor(-9015468),
                    SchemeColor.CreateArgbColor(-1840433),
                    SchemeColor.CreateArgbColor(-5951472),
                    SchemeColor.CreateArgbColor(-2195944),
                    SchemeColor.CreateArgbColor(-6323375),
                    SchemeColor.CreateArgbColor(-9271725),
                    SchemeColor.CreateArgbColor(-7165364),
                    SchemeColor.CreateArgbColor(-9786223),
                    SchemeColor.CreateArgbColor(-308712),
                    SchemeColor.CreateArgbColor(-290024),
                ],
            };
            // These arguments are identical to the Slice font scheme except for the name. The
            // arrays are written as collection expressions, but their contents match the Slice
            // arrays, so they still hold 30 tag and typeface pairs.
            ThemeFontScheme defaultFontScheme = ThemeFontScheme.Create("Wisp", "Century Gothic", "", "", ["Jpan", "メイリオ", "Hang", "HY중고딕", "Hans", "幼圆", "Hant", "微軟正黑體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Tahoma", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"], "Century Gothic", "", "", ["Jpan", "メイリオ", "Hang", "HY중고딕", "Hans", "幼圆", "Hant", "微軟正黑體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Tahoma", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"]);

            // Each of the four arrays again holds three entries. In _a the order is two solid
            // brushes and then one gradient, whereas Slice had one solid brush followed by two
            // gradients.
            ThemeEffectScheme wispEffectScheme = new()
            {
                Name = "Wisp",

                _a =
                [
                    new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                    new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.7f },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.04f }
                    ])),
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // The gradient runs at Angle 90 from Tint 0.96 with
                                // LuminanceModulation 1.04 to Shade 0.98 with LuminanceModulation
                                // 0.94. The second solid brush above reuses LuminanceModulation
                                // 1.04 with a lighter Tint of 0.7.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.96f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.04f },
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.98f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.94f },
                                ])
                            }
                        ],
                        Angle = 90d,
                    },
                ],
                _c =
                [
                    new Pen
                    {
                        // The pen widths are 1, then 5f/3 (about 1.667), then 7f/3 (about 2.333).
                        // Without the f suffix, 7/3 would give the integer 2. Only the first pen
                        // transforms its color, using Shade 0.9. The other two use PhColor with a
                        // null transform list.
                        Width = 1,
                        LineCap = LineCap.Round,
                        Style = LineStyle.Single,
                        Alignment = PenAlignment.Center,
                        Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                            new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.9f },
                        ])),
                        DashStyle = DashStyle.Solid,
                    },
                    new Pen
                    {
                        Width = 5f/3,
                        LineCap = LineCap.Round,
                        Style = LineStyle.Single,
                        Alignment = PenAlignment.Center,
                        Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        DashStyle = DashStyle.Solid
                    },
                    new Pen
                    {
                        Width = 7f/3,
                        LineCap = LineCap.Round,
                        Style = LineStyle.Single,
                        Alignment = PenAlignment.Center,
                        Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        DashStyle = DashStyle.Solid
                    },
                ],
                _b =
                [
                    new global::EffectStyle { EffectList = EmptyArray<Effect>.Instance },
                    new global::EffectStyle
                    {
                        // Slice's second style uses an inner shadow, but here the second style is
                        // an outer shadow colored by ternaryColor.
                        EffectList =
                        [
                            new OuterShadowEffect
                            {
                                // Radius is 4, and Distance 8/3f works out to about 2.667 rather
                                // than the integer 2 that 8/3 would give. Direction is 90, with
                                // RotateWithShape false.
                                Radius = 4,
                                Distance = 8/3f,
                                Direction = 90,
                                RotateWithShape = false,
                                Color = ternaryColor
                            }
                        ]
                    },
                    new global::EffectStyle
                    {
                        // The third style holds one outer shadow colored by quaternaryColor. Its
                        // effect list is the only thing set on this style.
                        EffectList =
                        [
                            new OuterShadowEffect
                            {
                                // This shadow has the same geometry as Slice's third style: Radius
                                // 16/3f (about 5.333), Distance 4 and Direction 90. Only the color
                                // differs, because quaternaryColor here uses Luminance 0.6.
                                Radius = 16/3f,
                                Distance = 4,
                                Direction = 90,
                                RotateWithShape = false,
                                Color = quaternaryColor
                            }
                        ]
                    },
                ],
                _d =
                [
                    new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        Angle = 90d,
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // Here the _d linear gradient uses Angle 90, whereas Slice uses
                                // 102. It starts from Tint 0.9 with LuminanceModulation 1.2. It
                                // ends on Shade 0.98 with SaturationModulation 1.2 and
                                // LuminanceModulation 0.98.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.9f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.2f }
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.98f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.98f }
                                ])
                            }
                        ],
                    },
                    new GradientBrush
                    {
                        RotateWithShape = true,
                        PathShadeType = PathShadeType.Circle,
                        FillToRect = new Rectangle(0, 0, 0, 100000),
                        GradientStops =
                        [
                            new SchemeGradientStop
                            {
                                // The end stop repeats the linear gradient's end stop exactly. The
                                // start stop adds SaturationModulation 0.92 between Tint 0.9 and
                                // LuminanceModulation 1.2, so this circular path gradient does not
                                // match the linear one the way the Slice pair does.
                                positionUnits = 0,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.9f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 0.92f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.2f }
                                ])
                            },
                            new SchemeGradientStop
                            {
                                positionUnits = 100000,
                                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [
                                    new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.98f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2f },
                                    new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.98f }
                                ])
                            },
                        ],
                    }
                ]
            };
            // Mirrors the Slice return, passing the name "Wisp" and false. The result is built
            // from this getter's own objects only.
            return new Theme(defaultColorScheme, defaultFontScheme, wispEffectScheme, "Wisp", false);
        }
    }
    #endregion
    #endregion
}
