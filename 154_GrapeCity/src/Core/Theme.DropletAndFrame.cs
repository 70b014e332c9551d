/*
 * Builds two built-in themes, Droplet and Frame, as private static properties of the partial Theme
 * class. Each getter assembles a color scheme of twelve colors, a font scheme, and an effect
 * scheme whose arrays _a, _b, _c and _d each get three entries, then passes all three schemes and
 * the theme name to the Theme constructor. Nothing is cached: every read of either property runs
 * the whole getter again and returns a new Theme. Within one getter, the shadow colors and the 3D
 * scene are created first because the effect styles built later refer to them.
 */
namespace GrapeCity.Core
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Drawing.Effects;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.Exchangeable;
    using System;

    public sealed partial class Theme : IExtensibleObject<Theme>
    {
        /// <summary>
        /// Getter-only static property that builds the Droplet theme on every read. A caller that
        /// needs one shared instance must keep the returned value itself, because a second read
        /// constructs a different Theme object.
        /// </summary>
        private static Theme DropletTheme
        {
            get
            {
            // Shadow color for the effect style in _b[1]. The AlphaModulation of about 0.28 is
            // applied on the next line, before the color is assigned to that shadow further down.
            SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216);
            shadowColor.Apply(new ColorTransform(ColorTransformType.AlphaModulation, 0.2800000011920929));
            // A separate color object with the same ARGB value but a stronger alpha modulation of
            // about 0.69. It goes only to the shadow in _b[2], so the two shadows differ in
            // opacity and do not share one color object.
            SchemeColor sceneShadowColor = SchemeColor.CreateArgbColor(-16777216);
            sceneShadowColor.Apply(new ColorTransform(ColorTransformType.AlphaModulation, 0.6899999976158142));
            // 3D scene settings used only by _b[2]. The camera preset and the light rig's type,
            // direction and rotation are all set on the nested _camera and _lightRig members of
            // this one object.
            Scene3D scene = new Scene3D();
            scene._camera.Preset = PresetCamera.OrthographicFront;
            scene._lightRig.Rig = LightRigType.Balanced;
            scene._lightRig.Direction = LightRigDirection.Top;
            // Only _rev gets a nonzero value here; _lat and _lon stay at zero. Frame's scene sets
            // no rotation at all.
            scene._lightRig.Rotation = new Rotation() {_lat = 0, _lon = 0, _rev = 1200000};
            ThemeColorScheme colorScheme = new ThemeColorScheme();
            // The color scheme name matches the theme name passed to the constructor at the end of
            // the getter.
            colorScheme.Name = "Droplet";
            // Twelve entries. The first two are system colors looked up by the numbers 26 and 24,
            // and the remaining ten are fixed ARGB values written as signed 32-bit integers.
            // Frame's scheme also has twelve entries, so keep the count when editing.
            colorScheme._c = new SchemeColor[] { SchemeColor.CreateSystemColor( 26), SchemeColor.CreateSystemColor( 24), SchemeColor.CreateArgbColor(-13283215), SchemeColor.CreateArgbColor(-5587241), SchemeColor.CreateArgbColor(-13655058), SchemeColor.CreateArgbColor(-11810131), SchemeColor.CreateArgbColor(-7945897), SchemeColor.CreateArgbColor(-2515905), SchemeColor.CreateArgbColor(-3250637), SchemeColor.CreateArgbColor(-6070831), SchemeColor.CreateArgbColor(-11092738), SchemeColor.CreateArgbColor(-6830621)};
            // Created with the scheme name followed by two argument groups of the same shape: a
            // face name, two empty strings, and a list of script overrides. Each override list
            // alternates a four-letter script tag with a face name, thirty pairs per list.
            // Inserting or removing a single string would therefore shift every following tag onto
            // the wrong face. The two lists share most faces and differ only in the Arab, Hebr,
            // Thai, Khmr and Viet entries.
            ThemeFontScheme fontScheme = ThemeFontScheme.Create("Droplet", "Tw Cen MT", "", "", new string[] { "Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" }, "Tw Cen MT", "", "", new string[] { "Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" });
            // Four three-slot arrays are filled below: _d and _a receive brushes, _c receives
            // pens, and _b receives effect styles.
            ThemeEffectScheme themeEffectScheme = new ThemeEffectScheme();
            themeEffectScheme.Name = "Droplet";
            themeEffectScheme._d = new Brush[3];
            // Slot 0 is a plain solid brush of PhColor, passed with a null transform list.
            themeEffectScheme._d[0] = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
            // Slot 1 lists three transforms on PhColor in this order: a tint of about 0.69, a
            // saturation modulation of about 1.05, and a luminance modulation of about 1.1.
            themeEffectScheme._d[1] = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] {
                new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.6899999976158142 },
                new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0499999523162842 },
                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
            }));
            // Slot 2 is a three-stop gradient at angle 90 that rotates with the shape. The stops
            // are listed in ascending positionUnits order, 0, 50000 and 100000, which puts the
            // middle stop exactly halfway between the ends. The first two stops are tinted, by
            // about 0.94 and 0.98. The last stop is shaded to about 0.72, with saturation raised
            // to about 1.2.
            themeEffectScheme._d[2] = new GradientBrush()
            {
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[3]
            {
                new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9399999976158142 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0800000429153442 }
                }) },
                new SchemeGradientStop() { positionUnits = 50000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9800000190734863 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 1.0 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 }
                }) },
                new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.7200000286102295 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2000000476837158 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 },
                })
                },
                },
                Angle = 90.0
            };
            // The effect style type is written with global::, so the name resolves from the global
            // namespace. Any EffectStyle reachable through the enclosing namespace or the using
            // directives is not picked.
            themeEffectScheme._b = new global::EffectStyle[3];
            // Slot 0 has no effects: its list is an empty array rather than null.
            themeEffectScheme._b[0] = new global::EffectStyle() { EffectList = EmptyArray<Effect>.Instance };
            // Slot 1 has a single outer shadow but no 3D scene.
            themeEffectScheme._b[1] = new global::EffectStyle()
            {
                EffectList = new Effect[]
                {
                        new OuterShadowEffect()
                        {
                            // Radius about 5.33 and offset distance about 2.67, at direction 90
                            // and not rotated with the shape. The color is the 0.28
                            // alpha-modulated shadowColor built at the top of the getter.
                            Radius = 5.333333492279053,
                            Distance = 2.6666667461395264,
                            Direction = 90.0,
                            RotateWithShape = false,
                            Color = shadowColor
                        }
                }
            };
            // Slot 2 pairs a larger shadow with the 3D scene built at the top of the getter.
            themeEffectScheme._b[2] = new global::EffectStyle()
            {
                EffectList = new Effect[]
                {
                        new OuterShadowEffect()
                        {
                            // Compared with slot 1, the radius grows to about 6.67 while distance
                            // and direction stay the same. This shadow also uses the stronger 0.69
                            // alpha-modulated color and sets centered alignment, which slot 1
                            // leaves unset.
                            Radius = 6.666666507720947,
                            Distance = 2.6666667461395264,
                            Direction = 90.0,
                            RotateWithShape = false,
                            Color = sceneShadowColor,
                            Alignment = RectAlignment.Center
                        }
                },
                SceneProperties = scene
            };
            // Three pens, each flat-capped, single-line, centered and solid; they differ only in
            // width and brush. The widths step from 1.0 to about 1.67 to about 2.33, each about
            // 0.67 wider than the one before.
            themeEffectScheme._c = new Pen[3];
            // Only this thinnest pen darkens PhColor, with a shade of about 0.6. The other two
            // pens use PhColor untransformed.
            themeEffectScheme._c[0] = new Pen()
            {
                Width = 1.0,
                LineCap = LineCap.Flat,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                        new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.6000000238418579 },
                })),
                DashStyle = DashStyle.Solid
            };
            // Middle width, about 1.67, drawing with plain PhColor.
            themeEffectScheme._c[1] = new Pen()
            {
                Width = 1.6666666269302368,
                LineCap = LineCap.Flat,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                DashStyle = DashStyle.Solid
            };
            // Widest pen, about 2.33, also drawing with plain PhColor.
            themeEffectScheme._c[2] = new Pen()
            {
                Width = 2.3333332538604736,
                LineCap = LineCap.Flat,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                DashStyle = DashStyle.Solid
            };
            // Brushes for _a: one solid brush and two gradients. Both gradients have two stops,
            // use angle 90, and rotate with the shape.
            themeEffectScheme._a = new Brush[3];
            // Slot 0 is untransformed PhColor, the same as slot 0 of _d.
            themeEffectScheme._a[0] = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null));
            // Runs from a tinted, brightened start (tint about 0.9, luminance about 1.1) to a
            // shaded, darkened end (shade about 0.64, luminance about 0.88).
            themeEffectScheme._a[1] = new GradientBrush()
            {
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[2]
            {
                new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.8999999761581421 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
                }) },
                new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.6399999856948853 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.8799999952316284 },
                })
                },
                },
                Angle = 90.0
            };
            // The start stop is the only place in either theme with a HueModulation transform, of
            // about 1.3. It sits alongside a saturation modulation of 1.5 and a luminance
            // modulation of about 1.12. The end stop is shaded to about 0.92, with saturation
            // about 1.4 and luminance about 1.1.
            themeEffectScheme._a[2] = new GradientBrush()
            {
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[2]
            {
                new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.8399999737739563 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 1.0 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.HueModulation, Amount = 1.2999999523162842 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.1200000047683716 },
                }) },
                new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                                new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.9200000166893005 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.399999976158142 },
                                new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 },
                })
                },
                },
                Angle = 90.0
            };
            // Hands the three schemes to the constructor under the name Droplet. When renaming the
            // theme, keep this string in step with the scheme names set above.
            return new Theme(colorScheme, fontScheme, themeEffectScheme, "Droplet", false);
            }
        }
        
        /// <summary>
        /// Built the same way as DropletTheme but with its own colors, fonts and effects, and
        /// likewise constructed anew on every read.
        /// </summary>
        private static Theme FrameTheme
        {
            get
            {
            // Only one shadow color is needed here, alpha-modulated by about 0.45, because only
            // _b[2] carries a shadow.
            SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216);
            shadowColor.Apply(new ColorTransform(ColorTransformType.AlphaModulation, 0.44999998807907104));
            // The scene uses a two-point light rig from the top left. Unlike Droplet, no rotation
            // is assigned to the light rig.
            Scene3D scene = new Scene3D();
            scene._camera.Preset = PresetCamera.OrthographicFront;
            scene._lightRig.Rig = LightRigType.TwoPoint;
            scene._lightRig.Direction = LightRigDirection.TopLeft;
            ThemeColorScheme colorScheme = new ThemeColorScheme();
            colorScheme.Name = "Frame";
            // All twelve entries are ARGB values, whereas Droplet starts with two system colors.
            // The last two entries repeat the seventh and eighth values.
            colorScheme._c = new SchemeColor[] { SchemeColor.CreateArgbColor(-16777216), SchemeColor.CreateArgbColor(-1), SchemeColor.CreateArgbColor(-11250604), SchemeColor.CreateArgbColor(-4210753), SchemeColor.CreateArgbColor(-12535086), SchemeColor.CreateArgbColor(-345856), SchemeColor.CreateArgbColor(-7292125), SchemeColor.CreateArgbColor(-1150968), SchemeColor.CreateArgbColor(-15027297), SchemeColor.CreateArgbColor(-2803395), SchemeColor.CreateArgbColor(-7292125), SchemeColor.CreateArgbColor(-1150968)};
            // Same argument layout as Droplet's font scheme, with thirty tag and face pairs per
            // list. Here the two override lists are identical except for the Viet entry.
            ThemeFontScheme fontScheme = ThemeFontScheme.Create("Frame", "Corbel", "", "", new string[] { "Jpan", "ＭＳ ゴシック", "Hang", "HY중고딕", "Hans", "幼圆", "Hant", "微軟正黑體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Tahoma", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" }, "Corbel", "", "", new string[] { "Jpan", "ＭＳ ゴシック", "Hang", "HY중고딕", "Hans", "幼圆", "Hant", "微軟正黑體", "Arab", "Tahoma", "Hebr", "Gisha", "Thai", "DilleniaUPC", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Verdana", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen" });
            ThemeEffectScheme themeEffectScheme = new ThemeEffectScheme();
            themeEffectScheme.Name = "Frame";
            // The three _d brushes are built inline: plain PhColor, PhColor tinted to about 0.65,
            // and PhColor shaded to about 0.8 with saturation raised to 1.5.
            themeEffectScheme._d = new Brush[3]
            {
                new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.6499999761581421 }})),
                new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[] { new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.800000011920929 }, new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 }}))
            };
            // Widths are 1.0, about 1.13 and 1.8, a much narrower spread than Droplet's pens. The
            // first two pens draw with untransformed PhColor. Only the widest pen changes it, with
            // a shade of about 0.95, an Alpha of 0.5 and a saturation modulation of 1.5.
            themeEffectScheme._c = new Pen[3]
            {
                new Pen()
                {
                    // Apart from width and brush, each pen repeats the same cap, line style,
                    // alignment and dash settings as Droplet's pens.
                    Width = 1.0,
                    LineCap = LineCap.Flat,
                    Style = LineStyle.Single,
                    Alignment = PenAlignment.Center,
                    Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                    DashStyle = DashStyle.Solid
                },
                new Pen()
                {
                    Width = 1.133333333,
                    LineCap = LineCap.Flat,
                    Style = LineStyle.Single,
                    Alignment = PenAlignment.Center,
                    Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                    DashStyle = DashStyle.Solid
                },
                new Pen()
                {
                    Width = 1.7999999523162842,
                    LineCap = LineCap.Flat,
                    Style = LineStyle.Single,
                    Alignment = PenAlignment.Center,
                    Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                    {
                        new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.949999988079071 },
                        new ColorTransform() { ColorTransformType = ColorTransformType.Alpha, Amount = 0.5 },
                        new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 }
                    })),
                    DashStyle = DashStyle.Solid
                }
            };
            // Slots 0 and 1 both get empty effect lists, so only the last effect style carries a
            // shadow and the 3D scene.
            themeEffectScheme._b = new global::EffectStyle[3];
            themeEffectScheme._b[0] = new global::EffectStyle() { EffectList = EmptyArray<Effect>.Instance };
            themeEffectScheme._b[1] = new global::EffectStyle() { EffectList = EmptyArray<Effect>.Instance };
            themeEffectScheme._b[2] = new global::EffectStyle()
            {
                EffectList = new Effect[]
                {
                        new OuterShadowEffect()
                        {
                            // This shadow is smaller and closer than either of Droplet's, with
                            // radius about 4.67 and distance about 1.47. The direction of 90 and
                            // the centered alignment match Droplet's slot 2, and the color is the
                            // 0.45 alpha-modulated shadowColor.
                            Radius = 4.666666507720947,
                            Distance = 1.4666666984558105,
                            Direction = 90.0,
                            RotateWithShape = false,
                            Color = shadowColor,
                            Alignment = RectAlignment.Center
                        }
                },
                SceneProperties = scene
            };
            // Fill brushes for _a: plain PhColor, a solid brush tinted to about 0.95 with
            // saturation raised to about 1.7, and a three-stop gradient at angle 90 that rotates
            // with the shape. The gradient's middle stop sits at 48000, slightly before halfway
            // between 0 and 100000. Every stop is tinted (about 0.93, 0.98, 0.98) and shaded
            // progressively darker: about 0.98, then 0.9, then 0.8.
            themeEffectScheme._a = new Brush[3]
            {
                new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                        new ColorTransform()
                        {
                            ColorTransformType = ColorTransformType.Tint,
                            Amount = 0.949999988079071
                        },
                        new ColorTransform()
                        {
                            ColorTransformType = ColorTransformType.SaturationModulation,
                            Amount = 1.7000000476837158
                        },
                })),
                new GradientBrush()
                {
                    RotateWithShape = true,
                    GradientStops = new SchemeGradientStop[3]
                    {
                        new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                {
                                        new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9300000071525574 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.9800000190734863 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2000000476837158 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0199999809265137 }
                                }) },
                        new SchemeGradientStop() { positionUnits = 48000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                {
                                        new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9800000190734863 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.8999999761581421 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.100000023841858 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0299999713897705 }
                                }) },
                        new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                {
                                        new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9800000190734863 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.800000011920929 },
                                        new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 },
                                }) },
                    },
                    Angle = 90.0
                }
            };
            // Returns a new Theme named Frame. As with Droplet, this name matches the scheme names
            // set above.
            return new Theme(colorScheme, fontScheme, themeEffectScheme, "Frame", false);
            }
        }
    }  
}
