/*
 * Builds two fixed themes, Parcel and Quotable, as private static properties of the partial Theme
 * class. Each getter first creates the locals that later initializers refer to, then builds a
 * twelve-entry ThemeColorScheme, a ThemeFontScheme and a ThemeEffectScheme, and passes all three
 * to the Theme constructor. The ThemeFontScheme comes from paired script-and-typeface arrays, and
 * the ThemeEffectScheme's brushes and pens get their colors from SchemeThemeColors.PhColor plus
 * transform lists. Both getters build a black shadow color with a luminance transform; Parcel also
 * builds a Scene3D, and Quotable builds an image brush from an embedded JPEG. Neither getter
 * caches, so every read creates a new Theme with new brushes, pens and effects, and each Quotable
 * read opens a new resource stream.
 */
using System.Reflection;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Core
{
    public sealed partial class Theme : IExtensibleObject<Theme>
    {
        /// <summary>
        /// Read-only property with no backing field. Every access runs the whole initializer below,
        /// so two reads give two separate Theme objects that share none of their brushes, pens or
        /// colors.
        /// </summary>
        private static Theme ParcelTheme
        {
            get
            {
                // 0xFF000000 is a uint literal above int.MaxValue, so the cast to int needs
                // unchecked to compile as a constant. It keeps the same 32 bits as a negative int.
                // The same pattern is used for every ARGB literal in this file.
                var thick = SchemeColor.CreateArgbColor(unchecked((int)0xFF000000));
                // The return value of Apply is discarded, so the luminance transform counts only
                // through its effect on thick itself. It must run before thick is assigned to the
                // outer shadow's Color further down. Quotable uses the same base color with a
                // different luminance factor.
                thick.Apply(new ColorTransform(ColorTransformType.Luminance, 0.44999998807907104d));
                // Built before the effect scheme because only the third effect style refers to it,
                // through SceneProperties. A local cannot be used in the initializer before it is
                // declared.
                var scene3D = new Scene3D();
                // All three rotation components are zero. The type is written with its full
                // namespace here, while the camera preset and light rig below use plain enum
                // names.
                scene3D._camera.Rotation = new GrapeCity.Spreadsheet.Drawing.Rotation { _lat = 0, _lon = 0, _rev = 0 };
                scene3D._camera.Preset = PresetCamera.OrthographicFront;
                // Light rig kind and direction are set separately. Only these four scene values
                // are set, and any other Scene3D members keep whatever the constructor gives them.
                scene3D._lightRig.Rig = LightRigType.BrightRoom;
                scene3D._lightRig.Direction = LightRigDirection.TopLeft;

                // Parcel's color slots are listed in the order the inline comments name, from dk1
                // through folHlink, twelve entries in all. Every entry is a fixed ARGB value here,
                // unlike Quotable, whose first two slots are system colors.
                var colorScheme = new ThemeColorScheme
                {
                    Name = "Parcel",
                    //colors
                    _c = new[]
                    {
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF000000)),  //dk1 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFFFFFFF)),  //lt1 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF4A5356)),  //dk2 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFE8E3CE)),  //lt2 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFF6A21D)),  //accent1 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF9BAFB5)),  //accent2 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFC96731)),  //accent3 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF9CA383)),  //accent4 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF87795D)),  //accent5 
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFA0988C)),  //accent6
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF00B0F0)),  //hlink
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF738F97)),  //folHlink
                    }
                };
                // Create takes two groups with the same shape: a Latin typeface, two empty
                // strings, then a flat array that alternates a script code with the typeface for
                // that script. For Parcel both groups are identical, starting with Gill Sans MT
                // and a Grek/Corbel pair. The arrays must keep even length and strict alternation,
                // since inserting or dropping one entry would pair every later script with the
                // wrong font.
                var fontScheme = ThemeFontScheme.Create(
                    "Parcel",
                    "Gill Sans MT",
                    "",
                    "",
                    new[]
                    {
                        "Grek",
                        "Corbel",
                        "Cyrl",
                        "Corbel",
                        "Jpan",
                        "HGｺﾞｼｯｸE",
                        "Hang",
                        "휴먼매직체",
                        "Hans",
                        "华文中宋",
                        "Hant",
                        "微軟正黑體",
                        "Arab",
                        "Majalla UI",
                        "Hebr",
                        "Arial",
                        "Thai",
                        "Cordia New",
                        "Ethi",
                        "Nyala",
                        "Beng",
                        "Vrinda",
                        "Gujr",
                        "Shruti",
                        "Khmr",
                        "DaunPenh",
                        "Knda",
                        "Tunga",
                        "Guru",
                        "Raavi",
                        "Cans",
                        "Euphemia",
                        "Cher",
                        "Plantagenet Cherokee",
                        "Yiii",
                        "Microsoft Yi Baiti",
                        "Tibt",
                        "Microsoft Himalaya",
                        "Thaa",
                        "MV Boli",
                        "Deva",
                        "Mangal",
                        "Telu",
                        "Gautami",
                        "Taml",
                        "Latha",
                        "Syrc",
                        "Estrangelo Edessa",
                        "Orya",
                        "Kalinga",
                        "Mlym",
                        "Kartika",
                        "Laoo",
                        "DokChampa",
                        "Sinh",
                        "Iskoola Pota",
                        "Mong",
                        "Mongolian Baiti",
                        "Viet",
                        "Tahoma",
                        "Uigh",
                        "Microsoft Uighur",
                        "Geor",
                        "Sylfaen"
                    },
                    "Gill Sans MT",
                    "",
                    "",
                    new[]
                    {
                        "Grek",
                        "Corbel",
                        "Cyrl",
                        "Corbel",
                        "Jpan",
                        "HGｺﾞｼｯｸE",
                        "Hang",
                        "휴먼매직체",
                        "Hans",
                        "华文中宋",
                        "Hant",
                        "微軟正黑體",
                        "Arab",
                        "Majalla UI",
                        "Hebr",
                        "Arial",
                        "Thai",
                        "Cordia New",
                        "Ethi",
                        "Nyala",
                        "Beng",
                        "Vrinda",
                        "Gujr",
                        "Shruti",
                        "Khmr",
                        "DaunPenh",
                        "Knda",
                        "Tunga",
                        "Guru",
                        "Raavi",
                        "Cans",
                        "Euphemia",
                        "Cher",
                        "Plantagenet Cherokee",
                        "Yiii",
                        "Microsoft Yi Baiti",
                        "Tibt",
                        "Microsoft Himalaya",
                        "Thaa",
                        "MV Boli",
                        "Deva",
                        "Mangal",
                        "Telu",
                        "Gautami",
                        "Taml",
                        "Latha",
                        "Syrc",
                        "Estrangelo Edessa",
                        "Orya",
                        "Kalinga",
                        "Mlym",
                        "Kartika",
                        "Laoo",
                        "DokChampa",
                        "Sinh",
                        "Iskoola Pota",
                        "Mong",
                        "Mongolian Baiti",
                        "Viet",
                        "Tahoma",
                        "Uigh",
                        "Microsoft Uighur",
                        "Geor",
                        "Sylfaen"
                    });
                // The effect scheme holds four arrays. Every brush and pen in them takes its color
                // from SchemeThemeColors.PhColor, so no fill or border here has a fixed ARGB
                // color; the entries differ only in their transform lists, gradient stops and
                // geometry. The only fixed color is thick, used by the shadow in the third effect
                // style. Gradient stop positions run from 0 to 100000, and 50000 marks the
                // midpoint of the three-stop gradient.
                var effectScheme = new ThemeEffectScheme
                {
                    Name = "Parcel",
                    // fill styles
                    _d = new Brush[]
                    {
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new SchemeGradientStop[]
                            {
                                new SchemeGradientStop{ positionUnits = 0, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.800000011920929d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.0700000524520874d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0299999713897705d)
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 100000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.8199999928474426d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.090000033378601d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0299999713897705d) 
                                    })
                                }
                            },
                            Angle = 90.0
                        },
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new SchemeGradientStop[]
                            {
                                new SchemeGradientStop{ positionUnits = 0, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.9700000286102295d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.0d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0199999809265137d)
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 50000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Shade, 1.0d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.0299999713897705d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0d) 
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 100000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Shade, 0.9300000071525574d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.100000023841858d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 0.9900000095367432d) 
                                    })
                                }
                            },
                            Angle = 90.0
                        }
                    },
                    // border styles
                    _c = new Pen[]
                    {
                        new Pen
                        {
                            // The three pens differ only in Width, which rises from about 0.67
                            // through 1.33 to 3.33. All of them have flat caps, a single solid
                            // centered line, and a PhColor brush with no transforms. Keep the
                            // widths in ascending order if code picks a border by index.
                            Width = 0.6666666865348816d,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }, 
                        new Pen
                        {
                            Width = 1.3333333730697632d,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        },
                        new Pen
                        {
                            Width = 3.3333332538604736d,
                            LineCap = LineCap.Flat,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }
                    },
                    // effect styles
                    _b = new[] {
                        new global::EffectStyle
                        {
                            // The first two effect styles have EmptyArray<Effect>.Instance as
                            // their effect list and no SceneProperties. Only the third style
                            // carries an effect and the scene3D built above.
                            EffectList = EmptyArray<Effect>.Instance
                        },
                        new global::EffectStyle
                        {
                            EffectList = EmptyArray<Effect>.Instance
                        },
                        new global::EffectStyle
                        {
                            // outer shadow
                            EffectList = new Effect[]
                            {
                                new OuterShadowEffect
                                {
                                    // Radius, Distance and Direction set the outer shadow's blur
                                    // and offset, and Direction 90.0 gives the offset angle. Color
                                    // is the shared thick instance, so any later change to thick
                                    // would also show in this shadow. RotateWithShape is false, so
                                    // the shadow keeps its angle when the shape turns.
                                    Radius = 5.866666793823242d,
                                    Distance = 1.600000023841858d,
                                    Direction = 90.0d,
                                    Color = thick,
                                    Alignment = RectAlignment.Center,
                                    RotateWithShape = false
                                }
                            },
                            SceneProperties = scene3D
                        }
                    },
                    _a = new Brush[]
                    {
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                        {
                            new ColorTransform(ColorTransformType.Tint, 0.949999988079071d),
                            new ColorTransform(ColorTransformType.SaturationModulation, 1.7000000476837158d)
                        })),
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new SchemeGradientStop[]
                            {
                                new SchemeGradientStop{ positionUnits = 0, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.9700000286102295d), 
                                        new ColorTransform(ColorTransformType.Shade, 1.0d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.850000023841858d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.2000000476837158d)
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 100000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.9599999785423279d), 
                                        new ColorTransform(ColorTransformType.Shade, 0.949999988079071d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 2.1500000953674316d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 0.800000011920929d) 
                                    })
                                },
                            },
                            FillToRect = new Rectangle(50000, 55000, 125000, 100000)
                        },
                        new ImageBrush
                        {
                            RotateWithShape = true
                        }
                    }
                };

                // The name literal "Parcel" is repeated in each scheme's Name and here, so a
                // rename has to touch all four places. The meaning of the final false argument
                // depends on the Theme constructor.
                return new Theme(colorScheme, fontScheme, effectScheme, "Parcel", false);
            }
        }

        /// <summary>
        /// Same structure as ParcelTheme, with different values. The getter also opens an embedded
        /// image on every access, so each read creates a new stream and a new ImageBrush as well as
        /// a new Theme.
        /// </summary>
        private static Theme QuotableTheme
        {
            get
            {
                // Same black base as Parcel, with a luminance factor of 0.75 instead of 0.45. It
                // is used only as the inner shadow color in the third effect style.
                var thick = SchemeColor.CreateArgbColor(unchecked((int)0xFF000000));
                thick.Apply(new ColorTransform(ColorTransformType.Luminance, 0.75d));

                // GetExecutingAssembly returns the assembly that contains this Theme code, so the
                // JPEG must be embedded in that assembly, not in the caller's.
                var assembly = Assembly.GetExecutingAssembly();
                // The manifest name must match the embedded resource exactly, including its
                // namespace and folder prefix. GetManifestResourceStream returns null when no
                // resource with that name exists, and that result is passed straight to the
                // ImageBrush constructor.
                var stream = assembly.GetManifestResourceStream("GrapeCity.Spreadsheet.Resources.Themes.Quotable.jpeg");
                var blipFill = new ImageBrush(stream, null);
                // A duotone effect maps the image between two colors. Both are derived from
                // PhColor: the first has Tint 0.98 with LuminanceModulation 1.02, and the second
                // has Shade 0.98 with LuminanceModulation 0.98. This keeps the picture in the hue
                // of whatever PhColor resolves to.
                blipFill._x.shadow = new DuotoneEffect
                {
                    FirstColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                    {
                        new ColorTransform(ColorTransformType.Tint, 0.9800000190734863d),
                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0199999809265137d)
                    }),
                    SecondColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                    {
                        new ColorTransform(ColorTransformType.Shade, 0.9800000190734863d),
                        new ColorTransform(ColorTransformType.LuminanceModulation, 0.9800000190734863d)
                    })
                };
                // Both tile offsets start at zero, so the first tile sits at the alignment corner
                // set below.
                blipFill.Tile.HorizontalOffset = 0L;
                blipFill.Tile.VerticalOffset = 0L;
                // Horizontal and vertical ratios are equal, so the tiled image is scaled the same
                // way on both axes.
                blipFill.Tile.HorizontalRatio = 100000;
                blipFill.Tile.VerticalRatio = 100000;
                // Tiling is anchored at the top-left corner, which together with the zero offsets
                // fixes where the first tile is drawn.
                blipFill.Tile.Alignment = RectAlignment.TopLeft;

                // The slot order matches Parcel's commented list. The first two entries are system
                // colors picked by index instead of ARGB values, and the other ten are fixed ARGB
                // values.
                var colorScheme = new ThemeColorScheme
                {
                    Name = "Quotable",
                    //colors
                    _c = new[]
                    {
                        SchemeColor.CreateSystemColor(26),
                        SchemeColor.CreateSystemColor(24),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF212121)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF636363)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF00C6BB)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF6FEBA0)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFB6DF5E)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFEFB251)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFEF755F)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFED515C)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFF8F8F8F)),
                        SchemeColor.CreateArgbColor(unchecked((int)0xFFA5A5A5)),
                    }
                };
                // Same layout as Parcel's call: a typeface, two empty strings and a flat
                // script/typeface array, given twice. Here the arrays have no Grek or Cyrl pairs,
                // and they differ only in the Viet entry: Tahoma in the first group, Verdana in
                // the second. Pairs must stay aligned in both arrays.
                var fontScheme = ThemeFontScheme.Create(
                    "Quotable",
                    "Century Gothic",
                    "",
                    "",
                    new[]
                    {
                        "Jpan",  //Jpan 
                        "ＭＳ ゴシック",
                        "Hang",  //Hang 
                        "맑은 고딕",
                        "Hans",  //Hans 
                        "宋体",
                        "Hant",  //Hant 
                        "新細明體",
                        "Arab",  //Arab 
                        "Tahoma",
                        "Hebr",  //Hebr 
                        "Gisha",
                        "Thai",  //Thai
                        "DilleniaUPC",
                        "Ethi",  //Ethi 
                        "Nyala",
                        "Beng",
                        "Vrinda",
                        "Gujr",
                        "Shruti",
                        "Khmr",
                        "DaunPenh",
                        "Knda",
                        "Tunga",
                        "Guru",
                        "Raavi",
                        "Cans",
                        "Euphemia",
                        "Cher",
                        "Plantagenet Cherokee",
                        "Yiii",
                        "Microsoft Yi Baiti",
                        "Tibt",
                        "Microsoft Himalaya",
                        "Thaa",
                        "MV Boli",
                        "Deva",
                        "Mangal",
                        "Telu",
                        "Gautami",
                        "Taml",
                        "Latha",
                        "Syrc",
                        "Estrangelo Edessa",
                        "Orya",
                        "Kalinga",
                        "Mlym",
                        "Kartika",
                        "Laoo",
                        "DokChampa",
                        "Sinh",
                        "Iskoola Pota",
                        "Mong",
                        "Mongolian Baiti",
                        "Viet",
                        "Tahoma",
                        "Uigh",
                        "Microsoft Uighur",
                        "Geor",
                        "Sylfaen"
                    },
                    "Century Gothic",
                    "",
                    "",
                    new[]
                    {
                        "Jpan",  //Jpan 
                        "ＭＳ ゴシック",
                        "Hang",  //Hang 
                        "맑은 고딕",
                        "Hans",  //Hans 
                        "宋体",
                        "Hant",  //Hant 
                        "新細明體",
                        "Arab",  //Arab 
                        "Tahoma",
                        "Hebr",  //Hebr 
                        "Gisha",
                        "Thai",  //Thai
                        "DilleniaUPC",
                        "Ethi",  //Ethi 
                        "Nyala",
                        "Beng",
                        "Vrinda",
                        "Gujr",
                        "Shruti",
                        "Khmr",
                        "DaunPenh",
                        "Knda",
                        "Tunga",
                        "Guru",
                        "Raavi",
                        "Cans",
                        "Euphemia",
                        "Cher",
                        "Plantagenet Cherokee",
                        "Yiii",
                        "Microsoft Yi Baiti",
                        "Tibt",
                        "Microsoft Himalaya",
                        "Thaa",
                        "MV Boli",
                        "Deva",
                        "Mangal",
                        "Telu",
                        "Gautami",
                        "Taml",
                        "Latha",
                        "Syrc",
                        "Estrangelo Edessa",
                        "Orya",
                        "Kalinga",
                        "Mlym",
                        "Kartika",
                        "Laoo",
                        "DokChampa",
                        "Sinh",
                        "Iskoola Pota",
                        "Mong",
                        "Mongolian Baiti",
                        "Viet",
                        "Verdana",
                        "Uigh",
                        "Microsoft Uighur",
                        "Geor",
                        "Sylfaen"
                    }
                );
                // Fill, border and effect arrays each have three entries, and the last array also
                // has three. The third fill entry is the blipFill built above, so the duotone and
                // tile settings applied earlier are what this fill style uses.
                var effectScheme = new ThemeEffectScheme
                {
                    Name = "Quotable",
                    // fill styles
                    _d = new Brush[]
                    {
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new SchemeGradientStop[]
                            {
                                new SchemeGradientStop{ positionUnits = 0, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.800000011920929d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 1.0499999523162842d)
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 100000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.8999999761581421d)
                                    })
                                }
                            },
                            Angle = 90.0
                        },
                        blipFill
                    },
                    // border styles
                    _c = new Pen[]
                    {
                        new Pen
                        {
                            // All three pens have round caps and a solid centered PhColor line.
                            // They differ only in width, which rises from 1.0 through about 1.67
                            // to about 2.67.
                            Width = 1.0d,
                            LineCap = LineCap.Round,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }, 
                        new Pen
                        {
                            Width = 1.6666666269302368d,
                            LineCap = LineCap.Round,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        },
                        new Pen
                        {
                            Width = 2.6666667461395264d,
                            LineCap = LineCap.Round,
                            Style = LineStyle.Single,
                            Alignment = PenAlignment.Center,
                            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            DashStyle = DashStyle.Solid
                        }
                    },
                    // effect styles
                    _b = new[] {
                        new global::EffectStyle
                        {
                            // As in Parcel, the first two effect styles have
                            // EmptyArray<Effect>.Instance and no SceneProperties.
                            EffectList = EmptyArray<Effect>.Instance
                        },
                        new global::EffectStyle
                        {
                            EffectList = EmptyArray<Effect>.Instance
                        },
                        new global::EffectStyle
                        {
                            // inner shadow
                            EffectList = new Effect[]
                            {
                                new InnerShadowEffect
                                {
                                    // This inner shadow is offset at Direction 225.0, and its
                                    // Color is the shared thick instance. Alignment and
                                    // RotateWithShape are not set, unlike Parcel's outer shadow,
                                    // so they keep the InnerShadowEffect defaults. No Scene3D is
                                    // attached to this style.
                                    Radius = 6.666666507720947d,
                                    Distance = 2.6666667461395264d,
                                    Direction = 225.0d,
                                    Color = thick
                                }
                            }
                        }
                    },
                    _a = new Brush[]
                    {
                        new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new SchemeGradientStop[]
                            {
                                new SchemeGradientStop{ positionUnits = 0, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 1.0d)
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 100000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.8399999737739563d), 
                                        new ColorTransform(ColorTransformType.Shade, 0.8399999737739563d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 0.8999999761581421d)
                                    })
                                }
                            },
                            Angle = 90.0
                        },
                        new GradientBrush
                        {
                            RotateWithShape = true,
                            GradientStops = new SchemeGradientStop[]
                            {
                                new SchemeGradientStop{ positionUnits = 0, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[]
                                    {
                                        new ColorTransform(ColorTransformType.Tint, 0.8399999737739563d), 
                                        new ColorTransform(ColorTransformType.Shade, 0.8999999761581421d), 
                                        new ColorTransform(ColorTransformType.SaturationModulation, 1.2000000476837158d), 
                                        new ColorTransform(ColorTransformType.LuminanceModulation, 0.8999999761581421d)
                                    })
                                },
                                new SchemeGradientStop{ positionUnits = 100000, 
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)
                                }
                            },
                            Angle = 90.0
                        }
                    }
                };

                // "Quotable" is repeated in each scheme's Name and in this call, so a rename has
                // to touch all four places.
                return new Theme(colorScheme, fontScheme, effectScheme, "Quotable", false);
            }
        }
    }
}
