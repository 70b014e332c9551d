/*
 * Builds the spreadsheet's built-in themes from literal data and derives the default fonts from
 * them. Each theme getter assembles a colour scheme, a font scheme and an effect scheme, and
 * returns a new Theme. The effect-scheme colours mostly come from PhColor, a placeholder theme
 * colour with transforms, and the line entries come from SolidPen. p_b calls each getter once and
 * caches the resulting array, so the themes in that array are shared instances.
 * GetMajorAndMinorFonts and GetPresetFonts read a fresh Default to turn its font scheme into
 * spreadsheet Font values at 11 points in Text1.
 */
using System.IO;
using System.Reflection;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;

namespace GrapeCity.Core
{
    public sealed partial class Theme
    {
        /// <summary>
        /// Builds a new Theme on every read, so each caller gets its own color, font and effect
        /// objects. Changes made to one returned theme do not reach later reads.
        /// </summary>
        /// <summary>
        /// The default Office theme, new on every read like the built-in themes below. Its colour
        /// and font schemes are the values of 058's BuiltInThemes.CreateOfficeTheme (the other copy
        /// of this data; its types are another assembly's), the colours in this scheme's order
        /// (dk1, lt1, dk2, lt2, accent1-6, hlink, folHlink). That copy holds no effect scheme.
        /// </summary>
        public static Theme Default
        {
            get
            {
                ThemeColorScheme colorScheme = new ThemeColorScheme();
                colorScheme.Name = "Office";
                // The twelve values follow the scheme order given above, so index 4 (0x4472C4)
                // lands in the accent1 slot. The loop writes into colorScheme._c and does not
                // replace it, so it relies on a new scheme already holding at least twelve slots;
                // the Organic and Retrospect getters assign a whole new array instead.
                int[] rgb = { 0x000000, 0xFFFFFF, 0x44546A, 0xE7E6E6, 0x4472C4, 0xED7D31, 0xA5A5A5, 0xFFC000, 0x5B9BD5, 0x70AD47, 0x0563C1, 0x954F72 };
                for (int i = 0; i < rgb.Length; i++)
                    colorScheme._c[i] = SchemeColor.CreateRgbColor(rgb[i]);
                // Both script-font lists are null here, where the other themes pass tag/typeface
                // arrays. The heading face comes second in the argument list and the body face
                // sixth.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create("Office", "Calibri Light", "", "", null, "Calibri", "", "", null);
                // The effect scheme only gets a name: no brushes, pens or effect styles are
                // assigned to it, unlike in the other themes in this file.
                return new Theme(colorScheme, fontScheme, new ThemeEffectScheme { Name = "Office" }, "Office Theme", false);
            }
        }

        /// <summary>The default theme's heading (major) and body (minor) latin fonts, as theme fonts, at 11 points in Text1.</summary>
        internal static void GetMajorAndMinorFonts(out GrapeCity.Spreadsheet.Font major, out GrapeCity.Spreadsheet.Font minor)
        {
            // Reading Default builds a complete new theme, colour and effect schemes included,
            // just to reach its font scheme.
            ThemeFontScheme fontScheme = Default.FontScheme;
            GrapeCity.Spreadsheet.Color text = GrapeCity.Spreadsheet.Color.FromThemeColor(ThemeColors.Text1, 0);
            // The typeface is copied from the scheme, and the Major tag is also set, so the font
            // keeps its link to the theme's heading slot.
            major = new GrapeCity.Spreadsheet.Font(fontScheme.Major._d.TypefaceName, 11, GrapeCity.Spreadsheet.FontStyle.Regular, text, themeFont: GrapeCity.Spreadsheet.ThemeFont.Major);
            minor = new GrapeCity.Spreadsheet.Font(fontScheme.Minor._d.TypefaceName, 11, GrapeCity.Spreadsheet.FontStyle.Regular, text, themeFont: GrapeCity.Spreadsheet.ThemeFont.Minor);
        }

        /// <summary>
        /// Builds the Organic theme from scratch on every read. In this file it is read only by
        /// p_b, which caches the result.
        /// </summary>
        private static Theme OrganicTheme
        {
            get
            {
                // Two shadow colours share one ARGB base and differ only in their alpha transform:
                // 0.45 for the inner shadow and 0.6 for the outer one.
                SchemeColor innerShadowColor = SchemeColor.CreateArgbColor(-16777216);
                innerShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.44999998807907104));
                SchemeColor outerShadowColor = SchemeColor.CreateArgbColor(-16777216);
                outerShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6000000238418579));

                // The resource name must match an embedded resource in the assembly that runs this
                // code. GetManifestResourceStream returns null when no such resource exists. This
                // getter keeps no reference to the stream after passing it to the brush.
                Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.Spreadsheet.Resources.Themes.Organic1.jpeg");
                ImageBrush imageFill = new ImageBrush(imageStream, (string)null);
                DuotoneEffect duotone = new DuotoneEffect();
                // The duotone effect is stored on the brush before its colours are set. Because it
                // is the same object, the FirstColor and SecondColor assignments below still reach
                // the brush.
                imageFill._x.shadow = duotone;
                // The dark end of the duotone: the placeholder colour shaded to 0.74, with
                // saturation raised by 1.3 and luminance lowered by 0.9.
                duotone.FirstColor = PhColor(
                    new ColorTransform(ColorTransformType.Shade, 0.7400000095367432),
                    new ColorTransform(ColorTransformType.SaturationModulation, 1.2999999523162842),
                    new ColorTransform(ColorTransformType.LuminanceModulation, 0.8999999761581421));
                // The light end of the duotone: the placeholder colour tinted to 0.94, with
                // saturation scaled by 1.2 and luminance by 1.04.
                duotone.SecondColor = PhColor(
                    new ColorTransform(ColorTransformType.Tint, 0.9399999976158142),
                    new ColorTransform(ColorTransformType.SaturationModulation, 1.2000000476837158),
                    new ColorTransform(ColorTransformType.LuminanceModulation, 1.0399999618530273));
                // The image tile starts at zero offset in both directions and is anchored top-left
                // without flipping. Both ratios use the same 100000 value that the last gradient
                // stops below use.
                imageFill.Tile.HorizontalOffset = 0L;
                imageFill.Tile.VerticalOffset = 0L;
                imageFill.Tile.HorizontalRatio = 100000;
                imageFill.Tile.VerticalRatio = 100000;
                imageFill.Tile.Alignment = RectAlignment.TopLeft;
                imageFill.Tile.Flip = TileFlipMode.None;

                ThemeColorScheme colorScheme = new ThemeColorScheme();
                colorScheme.Name = "Organic";
                // Twelve entries in the same slot order as Default. The first two are system
                // colours and the rest are ARGB values.
                colorScheme._c = new SchemeColor[]
                {
                    SchemeColor.CreateSystemColor(26),
                    SchemeColor.CreateSystemColor(24),
                    SchemeColor.CreateArgbColor(-14606047),
                    SchemeColor.CreateArgbColor(-2434342),
                    SchemeColor.CreateArgbColor(-8152790),
                    SchemeColor.CreateArgbColor(-12806288),
                    SchemeColor.CreateArgbColor(-12291939),
                    SchemeColor.CreateArgbColor(-6144973),
                    SchemeColor.CreateArgbColor(-2525144),
                    SchemeColor.CreateArgbColor(-2182336),
                    SchemeColor.CreateArgbColor(-5718195),
                    SchemeColor.CreateArgbColor(-4928896)
                };

                // Each array alternates an ISO 15924 script tag with its typeface, 30 pairs per
                // list. Adding or removing a script means adding or removing both strings, so each
                // tag stays directly before its face. The heading and body lists differ for
                // several scripts.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create("Organic", "Garamond", "", "", new string[]
                {
                    "Jpan", "ＭＳ Ｐゴシック", "Hang", "돋움", "Hans", "方正舒体", "Hant", "微軟正黑體",
                    "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala",
                    "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga",
                    "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti",
                    "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami",
                    "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika",
                    "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial",
                    "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"
                }, "Garamond", "", "", new string[]
                {
                    "Jpan", "ＭＳ Ｐ明朝", "Hang", "바탕", "Hans", "方正舒体", "Hant", "新細明體",
                    "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala",
                    "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga",
                    "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti",
                    "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami",
                    "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika",
                    "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman",
                    "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"
                });

                ThemeEffectScheme effectScheme = new ThemeEffectScheme();
                effectScheme.Name = "Organic";

                // The second fill: a two-stop gradient from a tinted, brightened placeholder at
                // position 0 to a lighter tint at 100000. It rotates with the shape.
                GradientBrush fillGradient = new GradientBrush();
                fillGradient.RotateWithShape = true;
                fillGradient.GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop
                    {
                        positionUnits = 0,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.6000000238418579),
                            new ColorTransform(ColorTransformType.LuminanceModulation, 1.100000023841858))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 100000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.8199999928474426))
                    }
                };
                // An angle of 90 is set here. The background gradient built later sets no angle.
                fillGradient.Angle = 90d;
                // Three brushes go into _a in this order: a plain placeholder fill, the gradient
                // and the duotone image fill.
                effectScheme._a = new Brush[]
                {
                    new SolidColorBrush(PhColor(null)),
                    fillGradient,
                    imageFill
                };

                // Three pens with rising widths, all with the same flat, centred, solid
                // single-line settings from SolidPen.
                effectScheme._c = new Pen[]
                {
                    SolidPen(1d),
                    SolidPen(1.6666666269302368),
                    SolidPen(2.6666667461395264)
                };

                // Three effect styles in rising strength: none, an inner shadow, and an outer
                // shadow. The first shares the EmptyArray instance instead of allocating an empty
                // list.
                effectScheme._b = new global::EffectStyle[]
                {
                    new global::EffectStyle { EffectList = EmptyArray<Effect>.Instance },
                    new global::EffectStyle
                    {
                        EffectList = new Effect[]
                        {
                            new InnerShadowEffect { Radius = 2.6666667461395264, Distance = 1.3333333730697632, Direction = 225d, Color = innerShadowColor }
                        }
                    },
                    new global::EffectStyle
                    {
                        EffectList = new Effect[]
                        {
                            new OuterShadowEffect { Radius = 4d, Distance = 2.6666667461395264, Direction = 90d, RotateWithShape = false, Color = outerShadowColor }
                        }
                    }
                };

                // The background gradient runs from a 0.9 tint brightened by 1.1 to a 0.88 shade
                // darkened to 0.98.
                GradientBrush backgroundGradient = new GradientBrush();
                backgroundGradient.RotateWithShape = true;
                backgroundGradient.GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop
                    {
                        positionUnits = 0,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.8999999761581421),
                            new ColorTransform(ColorTransformType.LuminanceModulation, 1.100000023841858))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 100000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Shade, 0.8799999952316284),
                            new ColorTransform(ColorTransformType.LuminanceModulation, 0.9800000190734863))
                    }
                };
                // Three entries, the last being Brush.Empty. Retrospect's _d holds only two, so
                // these arrays do not share one length across themes.
                effectScheme._d = new Brush[]
                {
                    new SolidColorBrush(PhColor(null)),
                    backgroundGradient,
                    Brush.Empty
                };

                return new Theme(colorScheme, fontScheme, effectScheme, "Organic", false);
            }
        }

        /// <summary>
        /// Builds the Retrospect theme on every read, with a 3D scene on its strongest effect style
        /// and circular path gradients for its fills.
        /// </summary>
        private static Theme RetrospectTheme
        {
            get
            {
                // A single colour object is given to both outer shadow effects below, so a change
                // to it through one effect shows in the other.
                SchemeColor outerShadowColor = SchemeColor.CreateArgbColor(-16777216);
                outerShadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6000000238418579));

                // The scene uses an orthographic front camera and a three-point light rig from the
                // top. It is attached only to the third effect style.
                GrapeCity.Spreadsheet.Drawing.Scene3D scene = new GrapeCity.Spreadsheet.Drawing.Scene3D();
                scene.Camera.Preset = PresetCamera.OrthographicFront;
                scene.LightRig.Rig = GrapeCity.Spreadsheet.Drawing.LightRigType.ThreePoint;
                scene.LightRig.Direction = GrapeCity.Spreadsheet.Drawing.LightRigDirection.Top;

                ThemeColorScheme colorScheme = new ThemeColorScheme();
                colorScheme.Name = "Retrospect";
                // Unlike Organic, the first slot is an ARGB value rather than a system colour. The
                // second slot is the same system colour 24.
                colorScheme._c = new SchemeColor[]
                {
                    SchemeColor.CreateArgbColor(-16777216),
                    SchemeColor.CreateSystemColor(24),
                    SchemeColor.CreateArgbColor(-10260398),
                    SchemeColor.CreateArgbColor(-3351062),
                    SchemeColor.CreateArgbColor(-1801454),
                    SchemeColor.CreateArgbColor(-4368340),
                    SchemeColor.CreateArgbColor(-7973312),
                    SchemeColor.CreateArgbColor(-6585513),
                    SchemeColor.CreateArgbColor(-4014976),
                    SchemeColor.CreateArgbColor(-7036792),
                    SchemeColor.CreateArgbColor(-14051101),
                    SchemeColor.CreateArgbColor(-7566196)
                };

                // The heading and body lists differ in their Arabic, Hebrew, Thai, Khmer and
                // Vietnamese entries.
                ThemeFontScheme fontScheme = ThemeFontScheme.Create("Retrospect", "Calibri Light", "", "", new string[]
                {
                    "Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體",
                    "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala",
                    "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga",
                    "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti",
                    "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami",
                    "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika",
                    "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman",
                    "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"
                }, "Calibri", "", "", new string[]
                {
                    "Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體",
                    "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala",
                    "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga",
                    "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti",
                    "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami",
                    "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika",
                    "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial",
                    "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"
                });

                ThemeEffectScheme effectScheme = new ThemeEffectScheme();
                effectScheme.Name = "Retrospect";

                // Three stops at 0, 45000 and 100000. Each stop mixes tint, shade and saturation,
                // and the saturation peaks at the last stop (1.4).
                GradientBrush lightGradient = new GradientBrush();
                lightGradient.RotateWithShape = true;
                lightGradient.GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop
                    {
                        positionUnits = 0,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.6499999761581421),
                            new ColorTransform(ColorTransformType.Shade, 0.9200000166893005),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.2999999523162842))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 45000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.6000000238418579),
                            new ColorTransform(ColorTransformType.Shade, 0.9900000095367432),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.2000000476837158))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 100000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.550000011920929),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.399999976158142))
                    }
                };
                lightGradient.Angle = 90d;
                // With Circle path shading, FillToRect gives the focus rectangle. All four of its
                // edges are set to 100000, the same value as the last stop position.
                lightGradient.PathShadeType = PathShadeType.Circle;
                lightGradient.FillToRect = new Rectangle(100000d, 100000d, 100000d, 100000d);

                // Four stops at 0, 34000, 70000 and 100000, with shade easing from 0.85 to 1 as
                // position rises. This brush gets the same path shading and focus rectangle as
                // lightGradient.
                GradientBrush darkGradient = new GradientBrush();
                darkGradient.RotateWithShape = true;
                darkGradient.GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop
                    {
                        positionUnits = 0,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Shade, 0.8500000238418579),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.2999999523162842))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 34000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Shade, 0.8700000047683716),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.25))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 70000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 1d),
                            new ColorTransform(ColorTransformType.Shade, 0.8999999761581421),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.2999999523162842))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 100000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 1d),
                            new ColorTransform(ColorTransformType.Shade, 1d),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.100000023841858))
                    }
                };
                darkGradient.Angle = 90d;
                darkGradient.PathShadeType = PathShadeType.Circle;
                darkGradient.FillToRect = new Rectangle(100000d, 100000d, 100000d, 100000d);

                // _a holds the plain placeholder brush, then the light gradient, then the dark
                // one.
                effectScheme._a = new Brush[]
                {
                    new SolidColorBrush(PhColor(null)),
                    lightGradient,
                    darkGradient
                };

                // The same pen layout as Organic, except that the thinnest width is 1.33 instead
                // of 1.
                effectScheme._c = new Pen[]
                {
                    SolidPen(1.3333333730697632),
                    SolidPen(1.6666666269302368),
                    SolidPen(2.6666667461395264)
                };

                // Both outer shadows cast toward 45 degrees and are aligned bottom-right. Only
                // their radius differs (4 against 4.67), and the stronger style also carries the
                // 3D scene.
                effectScheme._b = new global::EffectStyle[]
                {
                    new global::EffectStyle { EffectList = EmptyArray<Effect>.Instance },
                    new global::EffectStyle
                    {
                        EffectList = new Effect[]
                        {
                            new OuterShadowEffect { Radius = 4d, Distance = 2.6666667461395264, Direction = 45d, RotateWithShape = false, Color = outerShadowColor, Alignment = RectAlignment.BottomRight }
                        }
                    },
                    new global::EffectStyle
                    {
                        EffectList = new Effect[]
                        {
                            new OuterShadowEffect { Radius = 4.666666507720947, Distance = 2.6666667461395264, Direction = 45d, RotateWithShape = false, Color = outerShadowColor, Alignment = RectAlignment.BottomRight }
                        },
                        SceneProperties = scene
                    }
                };

                // The angle is 270, opposite to the 90 used by the two fill gradients. The stops
                // go from a light, high-saturation tint to a 0.48 shade.
                GradientBrush backgroundGradient = new GradientBrush();
                backgroundGradient.RotateWithShape = true;
                backgroundGradient.Angle = 270d;
                backgroundGradient.GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop
                    {
                        positionUnits = 0,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 0.9599999785423279),
                            new ColorTransform(ColorTransformType.Shade, 0.9900000095367432),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.399999976158142))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 65000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 1d),
                            new ColorTransform(ColorTransformType.Shade, 0.800000011920929),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.2999999523162842))
                    },
                    new SchemeGradientStop
                    {
                        positionUnits = 100000,
                        stopColor = PhColor(
                            new ColorTransform(ColorTransformType.Tint, 1d),
                            new ColorTransform(ColorTransformType.Shade, 0.47999998927116394),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.2000000476837158))
                    }
                };

                // Only two entries: a tinted solid placeholder fill and the gradient. There is no
                // trailing Brush.Empty as in Organic.
                effectScheme._d = new Brush[]
                {
                    new SolidColorBrush(PhColor(
                        new ColorTransform(ColorTransformType.Tint, 0.8999999761581421),
                        new ColorTransform(ColorTransformType.Shade, 0.9700000286102295),
                        new ColorTransform(ColorTransformType.SaturationModulation, 1.2999999523162842))),
                    backgroundGradient
                };

                return new Theme(colorScheme, fontScheme, effectScheme, "Retrospect", false);
            }
        }

        /// <summary>
        /// Every colour built here refers to the PhColor slot of the theme colours, with the given
        /// transforms applied in argument order. A bare null argument binds to the params array
        /// itself, so PhColor(null) passes a null array rather than one null transform.
        /// </summary>
        private static SchemeColor PhColor(params ColorTransform[] transforms)
        {
            return SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, transforms);
        }

        /// <summary>
        /// Each call creates a new pen with its own new brush, so no two pens in a scheme share a
        /// brush object. Only the width varies between calls.
        /// </summary>
        private static Pen SolidPen(double width)
        {
            return new Pen
            {
                Width = width,
                LineCap = LineCap.Flat,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(PhColor(null)),
                DashStyle = DashStyle.Solid
            };
        }

        /// <summary>
        /// Null until p_b is first read. After that it holds the one shared array.
        /// </summary>
        private static Theme[] _builtInThemes;

        /// <summary>
        /// The built-in themes, the default Office theme first and the others by name. Built once
        /// and shared: the workbook set clones them only to give them another language's names.
        /// </summary>
        internal static Theme[] p_b => _builtInThemes ?? (_builtInThemes = new[]
        {
            Default, BandedTheme, BasisTheme, BerlinTheme, CircuitTheme, DamaskTheme, DividendTheme, DropletTheme, FrameTheme,
            GalleryTheme, Integral, Ion, IonBoardroom, MainEventTheme, MeshTheme, MetropolitanTheme, OrganicTheme, ParallaxTheme,
            ParcelTheme, QuotableTheme, RetrospectTheme, SavonTheme, SlateTheme, SliceTheme, VaporTrailTheme, ViewTheme, WispTheme,
            WoodTypeTheme,
        });

        /// <summary>
        /// The fonts styles start from before any workbook exists: the default theme's body (minor)
        /// font for the current culture, 11 pt, in the Text1 colour, its face resolved and the theme
        /// reference kept (as Styles.UpdateStyleInfomation stores the normal font). The column base
        /// font is the same font.
        /// </summary>
        internal static void GetPresetFonts(out GrapeCity.Spreadsheet.Font fontWindow, out GrapeCity.Spreadsheet.Font baseColumnFont)
        {
            // The font starts with only the Swiss family and no face name. GetRenderFont is then
            // expected to fill in the face from the default theme's minor font.
            fontWindow = new GrapeCity.Spreadsheet.Font(GrapeCity.Spreadsheet.FontFamily.Swiss, null, 11, GrapeCity.Spreadsheet.FontStyle.Regular,
                GrapeCity.Spreadsheet.Color.FromThemeColor(ThemeColors.Text1, 0), themeFont: GrapeCity.Spreadsheet.ThemeFont.Minor);
            Default.GetRenderFont(null, ref fontWindow);
            // The Minor tag is set again after the call, so it holds regardless of what
            // GetRenderFont wrote back through the ref parameter.
            fontWindow._themeFont = GrapeCity.Spreadsheet.ThemeFont.Minor;
            baseColumnFont = fontWindow;
        }
    }
}
