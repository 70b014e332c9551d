/*
 * Builds three built-in themes, Gallery, Main Event and Mesh, each from scratch inside a private
 * static property getter of the partial Theme class. Each getter follows the same path. It
 * prepares shadow colors, and for Gallery and Mesh a Scene3D, then fills a ThemeColorScheme with
 * twelve colors. It creates a ThemeFontScheme with a major and a minor typeface plus per-script
 * fallbacks, and assembles a ThemeEffectScheme from three fill brushes, three pens, three effect
 * styles and three background brushes. The four pieces then go to the Theme constructor. Nothing
 * is cached, so every read of a property allocates a new, independent Theme and object graph.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet;
using LightRigType = GrapeCity.Spreadsheet.Drawing.LightRigType;
using Scene3D = GrapeCity.Spreadsheet.Drawing.Scene3D;
using LightRigDirection = GrapeCity.Spreadsheet.Drawing.LightRigDirection;
using Rotation = GrapeCity.Spreadsheet.Drawing.Rotation;

namespace GrapeCity.Core
{
    /// <summary>
    /// Represents the theme in the document.
    /// </summary>
    public sealed partial class Theme: IExtensibleObject<Theme>
    {
        #region Buildins Themes

        /// <summary>
        /// Gallery theme: linear gradients in fill slots 1 and 2, flat-capped pens, and an outer
        /// shadow plus 3D scene on the third effect style. Its third background slot is a circular
        /// path gradient rather than a linear one or an empty brush. Reading the property twice
        /// yields two unrelated Theme instances.
        /// </summary>
        private static Theme GalleryTheme
        {
            get
            {
                // The literal is the signed int reading of 0xFF000000. It is written this way
                // because that hex value exceeds int.MaxValue and cannot be an int literal as
                // written.
                SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216 /*FF000000*/);
                // Apply's return value is not used, so the call is made for its effect on
                // shadowColor. 0.47999998927116394 is the double nearest the single-precision
                // value 0.48; the same widening explains the other long decimals in this file.
                shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.47999998927116394));
                // This scene is referenced only once, as SceneProperties of the third effect style
                // below, so changes to it affect only that style.
                Scene3D scene = new Scene3D();
                scene._camera.Preset = PresetCamera.OrthographicFront;
                // The rig and its direction are set as two separate properties; Mesh uses a
                // different rig and direction with the same camera preset.
                scene._lightRig.Rig = LightRigType.Balanced;
                scene._lightRig.Direction = LightRigDirection.Top;
                // The rotation (a struct held in the camera's field) is reset before its fields are set.
                scene._camera._rotation = new Rotation();
                // Longitude and latitude stay zero and only the revolution gets a non-zero value,
                // which is where Gallery's scene differs from Mesh's.
                scene._camera._rotation._lon = 0;
                scene._camera._rotation._lat = 0;
                scene._camera._rotation._rev = 1080000;
                // The color scheme is a separate object from the effect scheme; only its name
                // string ties it to the other parts of the theme.
                ThemeColorScheme themeColors = new ThemeColorScheme();
                themeColors.Name = "Gallery";
                // Twelve entries: two system colors chosen by numeric id, then ten ARGB literals.
                // All three themes here use this same count and order, so keep an edit to one
                // entry in its position.
                themeColors._c = new SchemeColor[] { SchemeColor.CreateSystemColor(26), SchemeColor.CreateSystemColor(24), SchemeColor.CreateArgbColor(-12237499 /*FF3F3151*/), SchemeColor.CreateArgbColor(-2106411 /*FFDFDCE5*/), SchemeColor.CreateArgbColor(-4776382 /*FFB6B3C2*/), SchemeColor.CreateArgbColor(-2209906 /*FFDE9733*/), SchemeColor.CreateArgbColor(-4427024 /*FFBC3F30*/), SchemeColor.CreateArgbColor(-8822865 /*FF786B8F*/), SchemeColor.CreateArgbColor(-10981722 /*FF5A627A*/), SchemeColor.CreateArgbColor(-9923936 /*FF696320*/), SchemeColor.CreateArgbColor(-382116 /*FFFBF89C*/), SchemeColor.CreateArgbColor(-4430450 /*FFBCB18E*/) };
                // Arguments run as: scheme name, major typeface, two empty strings, major fallback
                // array, then the same four for the minor group. Each array is laid out as 30
                // pairs of script tag and typeface, so an edit must add or remove a whole pair to
                // keep every tag next to its font. The groups differ only for Jpan, Arab, Hebr,
                // Thai, Khmr and Viet.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create("Gallery", "Gill Sans MT", "", "", new string[] { "Jpan", "游ゴシック Light", "Hang", "맑은 고딕", "Hans", "等线 Light", "Hant", "新細明體", "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" }, "Gill Sans MT", "", "", new string[] { "Jpan", "游ゴシック", "Hang", "맑은 고딕", "Hans", "等线", "Hant", "新細明體", "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" });
                ThemeEffectScheme effectScheme;
                {
                    // newScheme is assigned to effectScheme right away, so both names refer to one
                    // object. Writes through either name below land in the same scheme.
                    ThemeEffectScheme newScheme = new ThemeEffectScheme();
                    newScheme.Name = "Gallery";
                    effectScheme = newScheme;
                    {
                        GrapeCity.Drawing.Brush[] fills;
                        {
                            // The three-slot array starts with only slot 0 set; slots 1 and 2 stay
                            // null until the next two blocks fill them.
                            GrapeCity.Drawing.Brush[] newFills = new GrapeCity.Drawing.Brush[3];
                            newFills[0] = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
                            fills = newFills;
                        }
                        {
                            // styles is another reference to the fills array, not a copy, so this
                            // assignment fills slot 1 of the array that is later stored.
                            GrapeCity.Drawing.Brush[] styles = fills;
                            // Two-stop linear gradient at Angle 90. Every stop color starts from
                            // PhColor and applies its transform list in the order written: tint,
                            // alpha, saturation modulation, luminance modulation.
                            styles[1] = new GrapeCity.Drawing.GradientBrush
                            {
                                RotateWithShape = true,
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    // Stop positions here run from 0 at the start to 100000 at the
                                    // end; any intermediate stop must lie between them.
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        // Start stop: tint 0.54, alpha 1, saturation 1.05,
                                        // luminance 1.1. These are the single-precision values
                                        // behind the long decimals.
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.5400000214576721
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Alpha,
                                        Amount = 1
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.SaturationModulation,
                                        Amount = 1.0499999523162842
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 1.100000023841858
                                    } })
                                }, new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        // End stop: tint 0.78, alpha 0.92, saturation 1.09,
                                        // luminance 1. Only the alpha drops across the gradient
                                        // while tint, saturation and luminance shift slightly.
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.7799999713897705
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Alpha,
                                        Amount = 0.9200000166893005
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.SaturationModulation,
                                        Amount = 1.090000033378601
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 1
                                    } })
                                } },
                                Angle = 90
                            };
                        }
                        {
                            // Same aliasing as above: this writes slot 2 of the shared fills
                            // array.
                            GrapeCity.Drawing.Brush[] styles = fills;
                            // Three-stop linear gradient at Angle 90. It is the only fill in
                            // Gallery whose middle stop switches from a tint to a shade transform.
                            styles[2] = new GrapeCity.Drawing.GradientBrush
                            {
                                RotateWithShape = true,
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        // Start stop has no alpha entry, unlike slot 1: tint 0.98,
                                        // saturation 1.1, luminance 1.04.
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.9800000190734863
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.SaturationModulation,
                                        Amount = 1.100000023841858
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 1.0399999618530273
                                    } })
                                }, new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 69000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        // The middle stop at 69000 lies 69% of the way along the 0
                                        // to 100000 range. It uses shade 0.88 with saturation 1.3
                                        // and luminance 0.92.
                                        ColorTransformType = ColorTransformType.Shade,
                                        Amount = 0.8799999952316284
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.SaturationModulation,
                                        Amount = 1.2999999523162842
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 0.9200000166893005
                                    } })
                                }, new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        // End stop repeats the middle stop's saturation 1.3 and
                                        // luminance 0.92, so between 69000 and 100000 only the
                                        // shade changes, from 0.88 to 0.78.
                                        ColorTransformType = ColorTransformType.Shade,
                                        Amount = 0.7799999713897705
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.SaturationModulation,
                                        Amount = 1.2999999523162842
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 0.9200000166893005
                                    } })
                                } },
                                Angle = 90
                            };
                            // The array is stored only after all three slots are set. It goes
                            // through the effectScheme alias, which is the same object as
                            // newScheme.
                            effectScheme._a = fills;
                        }
                        // Three pens that differ only in width: 1, 1.6666666 and 2.3333333, the
                        // single-precision values of 5/3 and 7/3. Cap, style, alignment, dash and
                        // a plain PhColor brush are identical, and each pen gets its own brush
                        // instance.
                        newScheme._c = new GrapeCity.Drawing.Pen[] { new GrapeCity.Drawing.Pen
                        {
                            Width = 1,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }, new GrapeCity.Drawing.Pen
                        {
                            Width = 1.6666666269302368,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }, new GrapeCity.Drawing.Pen
                        {
                            Width = 2.3333332538604736,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        } };
                        // global:: makes EffectStyle resolve in the global namespace instead of
                        // any GrapeCity namespace in scope. Of the three styles, the first two
                        // carry no effects and the third carries the outer shadow and the 3D
                        // scene.
                        newScheme._b = new global::EffectStyle[] { new global::EffectStyle
                        {
                            // Both empty styles point at the one shared EmptyArray instance
                            // instead of allocating their own zero-length arrays.
                            EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                        }, new global::EffectStyle
                        {
                            EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                        }, new global::EffectStyle
                        {
                            EffectList = new GrapeCity.Drawing.Effects.Effect[] { new OuterShadowEffect
                            {
                                // Radius and distance are both 5.3333335, the single-precision
                                // 16/3. Direction 90 and scaling factors of 0.96 on both axes
                                // complete the shadow, and its color is the alpha-0.48 black built
                                // at the top.
                                Radius = 5.333333492279053,
                                Distance = 5.333333492279053,
                                Direction = 90,
                                RotateWithShape = false,
                                Color = shadowColor,
                                HorizontalScalingFactor = 0.96,
                                VerticalScalingFactor = 0.96
                            } },
                            SceneProperties = scene
                        } };
                        {
                            GrapeCity.Drawing.Brush[] backgroundFills;
                            {
                                // Background slots 0 and 1 get two separate plain PhColor brush
                                // instances, not one shared brush.
                                GrapeCity.Drawing.Brush[] newBackgrounds = new GrapeCity.Drawing.Brush[3];
                                newBackgrounds[0] = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
                                newBackgrounds[1] = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
                                backgroundFills = newBackgrounds;
                            }
                            {
                                GrapeCity.Drawing.Brush[] styles = backgroundFills;
                                // Circle path gradient with no Angle. Its shape comes from
                                // PathShadeType and FillToRect, whose four arguments are all
                                // 50000.
                                styles[2] = new GrapeCity.Drawing.GradientBrush
                                {
                                    RotateWithShape = true,
                                    GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                    {
                                        positionUnits = 0,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                        {
                                            // Start stop: tint 0.94, saturation 0.8, luminance
                                            // 1.06. The end stop carries only a single shade
                                            // transform of 0.8.
                                            ColorTransformType = ColorTransformType.Tint,
                                            Amount = 0.9399999976158142
                                        }, new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.SaturationModulation,
                                            Amount = 0.800000011920929
                                        }, new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.LuminanceModulation,
                                            Amount = 1.059999942779541
                                        } })
                                    }, new GrapeCity.Drawing.SchemeGradientStop
                                    {
                                        positionUnits = 100000,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.Shade,
                                            Amount = 0.800000011920929
                                        } })
                                    } },
                                    PathShadeType = PathShadeType.Circle,
                                    FillToRect = new GrapeCity.Drawing.Rectangle(50000, 50000, 50000, 50000)
                                };
                                // Written through the alias like the fills, once slot 2 is set.
                                effectScheme._d = backgroundFills;
                            }
                        }
                        // The return sits inside the nested blocks. The name passed here matches
                        // the names given to the color, font and effect schemes.
                        return new Theme(themeColors, fontScheme, effectScheme, "Gallery", false);
                    }
                }
            }
        }

        /// <summary>
        /// Main Event theme: its third fill is an image brush loaded from an embedded resource and
        /// recolored by a duotone. It has no 3D scene, its outer shadow has no scaling factors, and
        /// background slot 2 holds Brush.Empty.
        /// </summary>
        private static Theme MainEventTheme
        {
            get
            {
                // Same signed-int form of 0xFF000000 as in Gallery, made semi-transparent with
                // alpha 0.6.
                SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216 /*FF000000*/);
                shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6000000238418579));
                // GetExecutingAssembly returns the assembly containing this code, so the resource
                // is looked up there. The name must match the manifest resource name exactly,
                // including case and folder dots.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when no resource has that name. Nothing
                // here checks for that before handing the stream to the brush.
                System.IO.Stream imageStream = assembly.GetManifestResourceStream("GrapeCity.Spreadsheet.Resources.Themes.MainEvent1.jpeg");
                // The (string)null cast gives the null a type, so overload resolution picks the
                // constructor whose second parameter takes a string.
                GrapeCity.Drawing.ImageBrush imageBrush = new GrapeCity.Drawing.ImageBrush(imageStream, (string)null);
                // A new DuotoneEffect is stored first so the next two statements have an object
                // whose colors they can set.
                imageBrush._x.shadow = new DuotoneEffect();
                // The first duotone color is PhColor with shade 0.88 then luminance modulation
                // 0.88. The second color is plain PhColor.
                imageBrush._x.shadow.FirstColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                {
                    ColorTransformType = ColorTransformType.Shade,
                    Amount = 0.8799999952316284
                }, new ColorTransform
                {
                    ColorTransformType = ColorTransformType.LuminanceModulation,
                    Amount = 0.8799999952316284
                } });
                imageBrush._x.shadow.SecondColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null);
                // Tiling starts at the top-left with zero offsets and no flipping. Both ratios are
                // 100000, the same value used as the full-range end of the gradient stop
                // positions.
                imageBrush.Tile = new TileInfoProperties
                {
                    Flip = TileFlipMode.None,
                    Alignment = RectAlignment.TopLeft,
                    HorizontalOffset = 0L,
                    VerticalOffset = 0L,
                    HorizontalRatio = 100000,
                    VerticalRatio = 100000
                };
                // The same twelve-entry layout as Gallery, with different ARGB literals.
                ThemeColorScheme themeColors = new ThemeColorScheme();
                themeColors.Name = "Main Event";
                themeColors._c = new SchemeColor[] { SchemeColor.CreateSystemColor(26), SchemeColor.CreateSystemColor(24), SchemeColor.CreateArgbColor(-12434878 /*FF403152*/), SchemeColor.CreateArgbColor(-3618616 /*FFC9CDC8*/), SchemeColor.CreateArgbColor(-4714993 /*FFB8462F*/), SchemeColor.CreateArgbColor(-5859203 /*FFA6B8BD*/), SchemeColor.CreateArgbColor(-8414607 /*FF7F7ED1*/), SchemeColor.CreateArgbColor(-10185057 /*FF659ADF*/), SchemeColor.CreateArgbColor(-6589006 /*FF9ABA72*/), SchemeColor.CreateArgbColor(-8359046 /*FF7FADBA*/), SchemeColor.CreateArgbColor(-912877 /*FFF2F1D3*/), SchemeColor.CreateArgbColor(-4807788 /*FFB6B3D4*/) };
                // Impact is both the major and the minor typeface. The fallback groups differ only
                // in the Arab, Hebr, Thai, Khmr and Viet pairs.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create("Main Event", "Impact", "", "", new string[] { "Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" }, "Impact", "", "", new string[] { "Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" });
                ThemeEffectScheme effectScheme;
                {
                    // Unlike Gallery and Mesh, effectScheme is not assigned until after the fills
                    // are stored, so the fills go straight onto newScheme.
                    ThemeEffectScheme newScheme = new ThemeEffectScheme();
                    newScheme.Name = "Main Event";
                    {
                        // All three fills are set in one array initializer: plain PhColor, a
                        // tinted PhColor solid, and the image brush built above.
                        GrapeCity.Drawing.Brush[] fills = new GrapeCity.Drawing.Brush[]{
                            new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                            {
                                // Second fill transforms in order: tint 0.69, saturation 1.05,
                                // luminance 1.1.
                                ColorTransformType = ColorTransformType.Tint,
                                Amount = 0.6899999976158142
                            }, new ColorTransform
                            {
                                ColorTransformType = ColorTransformType.SaturationModulation,
                                Amount = 1.0499999523162842
                            }, new ColorTransform
                            {
                                ColorTransformType = ColorTransformType.LuminanceModulation,
                                Amount = 1.100000023841858
                            } })),
                            imageBrush
                        };
                        // The image brush is held only through this array, so changes to the brush
                        // before this point all reach the stored fill.
                        newScheme._a = fills;
                    }
                    // This alias must be set before the background array is stored through
                    // effectScheme below; C# definite assignment rejects a read of an unassigned
                    // local.
                    effectScheme = newScheme;
                    {
                        GrapeCity.Drawing.Pen[] lines;
                        {
                            // The pen array is created empty and filled slot by slot, with slot 0
                            // written through a second reference named styles.
                            GrapeCity.Drawing.Pen[] newLines = new GrapeCity.Drawing.Pen[3];
                            {
                                GrapeCity.Drawing.Pen[] styles = newLines;
                                // The thinnest pen is the only one with a transformed color:
                                // PhColor darkened by shade 0.6.
                                styles[0] = new GrapeCity.Drawing.Pen
                                {
                                    Width = 1,
                                    LineCap = LineCap.Flat,
                                    Style = LineStyle.Single,
                                    Alignment = PenAlignment.Center,
                                    Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Shade,
                                        Amount = 0.6000000238418579
                                    } })),
                                    DashStyle = DashStyle.Solid
                                };
                            }
                            // The middle pen has width 2 and an untransformed PhColor brush.
                            newLines[1] = new GrapeCity.Drawing.Pen
                            {
                                Width = 2,
                                LineCap = LineCap.Flat,
                                Style = LineStyle.Single,
                                Alignment = PenAlignment.Center,
                                Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                                DashStyle = DashStyle.Solid
                            };
                            // 2.6666667 is the single-precision 8/3; this pen differs from the
                            // middle one only in width.
                            newLines[2] = new GrapeCity.Drawing.Pen
                            {
                                Width = 2.6666667461395264,
                                LineCap = LineCap.Flat,
                                Style = LineStyle.Single,
                                Alignment = PenAlignment.Center,
                                Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                                DashStyle = DashStyle.Solid
                            };
                            lines = newLines;
                        }
                        // The pens are attached only after all three slots are set.
                        newScheme._c = lines;
                    }
                    // Effect styles: two with the shared empty effect list, and a third with one
                    // outer shadow. No SceneProperties is set on any of them.
                    newScheme._b = new global::EffectStyle[] { new global::EffectStyle
                    {
                        EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                    }, new global::EffectStyle
                    {
                        EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                    }, new global::EffectStyle
                    {
                        EffectList = new GrapeCity.Drawing.Effects.Effect[] { new OuterShadowEffect
                        {
                            // Radius is 8/3 and distance 4/3 in single precision, pointing at
                            // direction 90. No scaling factors are set, so none of Gallery's 0.96
                            // scaling applies here.
                            Radius = 2.6666667461395264,
                            Distance = 1.3333333730697632,
                            Direction = 90,
                            RotateWithShape = false,
                            Color = shadowColor
                        } }
                    } };
                    {
                        GrapeCity.Drawing.Brush[] backgroundFills;
                        {
                            // Slot 0 is plain PhColor; slot 1 is a two-stop linear gradient at
                            // Angle 90.
                            GrapeCity.Drawing.Brush[] newBackgrounds = new GrapeCity.Drawing.Brush[3];
                            newBackgrounds[0] = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
                            newBackgrounds[1] = new GrapeCity.Drawing.GradientBrush
                            {
                                RotateWithShape = true,
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        // Start stop: tint 0.9 and luminance 1.1. The end stop
                                        // darkens with shade 0.88 and luminance 0.88.
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.8999999761581421
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 1.100000023841858
                                    } })
                                }, new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Shade,
                                        Amount = 0.8799999952316284
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 0.8799999952316284
                                    } })
                                } },
                                Angle = 90
                            };
                            backgroundFills = newBackgrounds;
                        }
                        {
                            GrapeCity.Drawing.Brush[] styles = backgroundFills;
                            // Slot 2 gets Brush.Empty rather than staying null, so every slot of
                            // the stored array holds a brush object.
                            styles[2] = GrapeCity.Drawing.Brush.Empty;
                            // Stored through the effectScheme alias assigned earlier, which is the
                            // same object as newScheme.
                            effectScheme._d = backgroundFills;
                        }
                        // The theme name matches the names on its three schemes.
                        return new Theme(themeColors, fontScheme, effectScheme, "Main Event", false);
                    }
                }
            }
        }

        /// <summary>
        /// Mesh theme: two shadow colors feed an inner shadow on the second effect style and an
        /// outer shadow with a three-point-lit 3D scene on the third. Its pens have round caps, and
        /// background slot 2 holds Brush.Empty.
        /// </summary>
        private static Theme MeshTheme
        {
            get
            {
                // Two separate black colors are built because the inner and outer shadows need
                // different alphas: 0.55 and 0.6.
                SchemeColor innerShadowColor = SchemeColor.CreateArgbColor(-16777216 /*FF000000*/);
                innerShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.550000011920929));
                SchemeColor outerShadowColor = SchemeColor.CreateArgbColor(-16777216 /*FF000000*/);
                outerShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6000000238418579));
                // As in Gallery, this scene is used only by the third effect style.
                Scene3D scene = new Scene3D();
                scene._camera.Preset = PresetCamera.OrthographicFront;
                // A three-point rig lit from the top-left, where Gallery uses a balanced rig from
                // the top.
                scene._lightRig.Rig = LightRigType.ThreePoint;
                scene._lightRig.Direction = LightRigDirection.TopLeft;
                // The rotation (a struct held in the camera's field) is reset before its latitude,
                // longitude and revolution are set.
                scene._camera.Rotation = new Rotation();
                scene._camera._rotation._lat = 0;
                scene._camera._rotation._lon = 0;
                // The revolution is zero here too, so all three rotation fields are zero, unlike
                // Gallery's non-zero revolution.
                scene._camera._rotation._rev = 0;
                ThemeColorScheme themeColors = new ThemeColorScheme();
                themeColors.Name = "Mesh";
                // The same twelve-entry layout as the other themes, with its own ARGB literals.
                themeColors._c = new SchemeColor[] { SchemeColor.CreateSystemColor(26), SchemeColor.CreateSystemColor(24), SchemeColor.CreateArgbColor(-13222586 /*FF35414A*/), SchemeColor.CreateArgbColor(-1315861 /*FFECECEB*/), SchemeColor.CreateArgbColor(-9474193 /*FF6D7F8F*/), SchemeColor.CreateArgbColor(-4210779 /*FFBFC7DD*/), SchemeColor.CreateArgbColor(-2305916 /*FFDBC084*/), SchemeColor.CreateArgbColor(-1589409 /*FFE9ADDF*/), SchemeColor.CreateArgbColor(-1466311 /*FFEA4F79*/), SchemeColor.CreateArgbColor(-3182285 /*FFCF6A73*/), SchemeColor.CreateArgbColor(-882365 /*FFF2A243*/), SchemeColor.CreateArgbColor(-936084 /*FFF1882C*/) };
                // Century Gothic is both major and minor. The two fallback arrays are identical
                // except for the Viet pair, Tahoma versus Verdana.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create("Mesh", "Century Gothic", "", "", new string[] { "Jpan", "ＭＳ ゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Tahoma", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" }, "Century Gothic", "", "", new string[] { "Jpan", "ＭＳ ゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Verdana", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" });
                ThemeEffectScheme effectScheme;
                {
                    // Early aliasing as in Gallery: effectScheme and newScheme name one object
                    // from here on.
                    ThemeEffectScheme newScheme = new ThemeEffectScheme();
                    newScheme.Name = "Mesh";
                    effectScheme = newScheme;
                    {
                        GrapeCity.Drawing.Brush[] fills;
                        {
                            // Slots 1 and 2 stay null until the following blocks fill them through
                            // the styles reference.
                            GrapeCity.Drawing.Brush[] newFills = new GrapeCity.Drawing.Brush[3];
                            newFills[0] = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
                            fills = newFills;
                        }
                        {
                            GrapeCity.Drawing.Brush[] styles = fills;
                            // The start stop uses tint 0.6 with luminance 1.1. The end stop uses
                            // tint 0.82 alone, so both ends are tints and neither is shaded.
                            styles[1] = new GrapeCity.Drawing.GradientBrush
                            {
                                RotateWithShape = true,
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.6000000238418579
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 1.100000023841858
                                    } })
                                }, new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.8199999928474426
                                    } })
                                } },
                                Angle = 90
                            };
                        }
                        {
                            GrapeCity.Drawing.Brush[] styles = fills;
                            // The start stop uses tint 0.96 and luminance 1.04. The end stop uses
                            // shade 0.84 and luminance 0.84, giving a lighter-to-darker run at
                            // Angle 90.
                            styles[2] = new GrapeCity.Drawing.GradientBrush
                            {
                                RotateWithShape = true,
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Tint,
                                        Amount = 0.9599999785423279
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 1.0399999618530273
                                    } })
                                }, new GrapeCity.Drawing.SchemeGradientStop
                                {
                                    positionUnits = 100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.Shade,
                                        Amount = 0.8399999737739563
                                    }, new ColorTransform
                                    {
                                        ColorTransformType = ColorTransformType.LuminanceModulation,
                                        Amount = 0.8399999737739563
                                    } })
                                } },
                                Angle = 90
                            };
                            // Stored through the alias once all three fill slots are set.
                            effectScheme._a = fills;
                        }
                        // Round caps on all three pens; widths 1, 2 and 2.6666667 (8/3). Each pen
                        // has its own plain PhColor brush.
                        newScheme._c = new GrapeCity.Drawing.Pen[] { new GrapeCity.Drawing.Pen
                        {
                            Width = 1,
                            LineCap = LineCap.Round,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }, new GrapeCity.Drawing.Pen
                        {
                            Width = 2,
                            LineCap = LineCap.Round,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }, new GrapeCity.Drawing.Pen
                        {
                            Width = 2.6666667461395264,
                            LineCap = LineCap.Round,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        } };
                        // Three styles: an empty one, one inner shadow, and one outer shadow
                        // carrying the scene. Unlike the other two themes, the second style here
                        // is not empty.
                        newScheme._b = new global::EffectStyle[] { new global::EffectStyle
                        {
                            EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                        }, new global::EffectStyle
                        {
                            EffectList = new GrapeCity.Drawing.Effects.Effect[] { new InnerShadowEffect
                            {
                                // Inner shadow: radius 16/3, distance 8/3, direction 225, using
                                // the alpha-0.55 color. No RotateWithShape value is set.
                                Radius = 5.333333492279053,
                                Distance = 2.6666667461395264,
                                Direction = 225,
                                Color = innerShadowColor
                            } }
                        }, new global::EffectStyle
                        {
                            EffectList = new GrapeCity.Drawing.Effects.Effect[] { new OuterShadowEffect
                            {
                                // Outer shadow: radius 16/3, distance 4, direction 90, using the
                                // alpha-0.6 color. No scaling factors are set.
                                Radius = 5.333333492279053,
                                Distance = 4,
                                Direction = 90,
                                RotateWithShape = false,
                                Color = outerShadowColor
                            } },
                            SceneProperties = scene
                        } };
                        {
                            GrapeCity.Drawing.Brush[] backgroundFills;
                            {
                                GrapeCity.Drawing.Brush[] newBackgrounds = new GrapeCity.Drawing.Brush[3];
                                newBackgrounds[0] = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
                                // A two-stop linear gradient at Angle 90. The start uses tint 0.9
                                // with luminance 1.1; the end uses shade 0.64 with luminance 0.98.
                                newBackgrounds[1] = new GrapeCity.Drawing.GradientBrush
                                {
                                    RotateWithShape = true,
                                    GradientStops = new GrapeCity.Drawing.SchemeGradientStop[] { new GrapeCity.Drawing.SchemeGradientStop
                                    {
                                        positionUnits = 0,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.Tint,
                                            Amount = 0.8999999761581421
                                        }, new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.LuminanceModulation,
                                            Amount = 1.100000023841858
                                        } })
                                    }, new GrapeCity.Drawing.SchemeGradientStop
                                    {
                                        positionUnits = 100000,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.Shade,
                                            Amount = 0.6399999856948853
                                        }, new ColorTransform
                                        {
                                            ColorTransformType = ColorTransformType.LuminanceModulation,
                                            Amount = 0.9800000190734863
                                        } })
                                    } },
                                    Angle = 90
                                };
                                backgroundFills = newBackgrounds;
                            }
                            {
                                GrapeCity.Drawing.Brush[] styles = backgroundFills;
                                // As in Main Event, Brush.Empty keeps slot 2 from staying null
                                // before the array is stored.
                                styles[2] = GrapeCity.Drawing.Brush.Empty;
                                effectScheme._d = backgroundFills;
                            }
                            // Returned from inside the nested blocks, with the same name as its
                            // three schemes.
                            return new Theme(themeColors, fontScheme, effectScheme, "Mesh", false);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
