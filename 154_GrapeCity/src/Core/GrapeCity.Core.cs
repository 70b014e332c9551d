/*
 * Builds two built-in themes, Metropolitan and Parallax, each from literal values inside a private
 * static property of the partial Theme class. Each getter follows the same order: prepare a shadow
 * color, create a color scheme, a font scheme and an effect scheme, then pass all three with the
 * theme name and false to the Theme constructor. No field caches the result, so every read
 * allocates a new set of scheme, brush, pen and effect objects. Most colors in the effect schemes
 * are SchemeThemeColors.PhColor references with a list of transforms, not fixed colors.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Xml.Serialization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
#pragma warning disable
namespace GrapeCity.Core
{
    public sealed partial class Theme :
        IExtensibleObject<Theme>
    {
        /// <summary>
        /// Builds the Metropolitan theme from scratch on every read. It is private, so only members
        /// of Theme can reach it, and because nothing is cached, calling it repeatedly costs a full
        /// rebuild of every array and object below. Two results from two reads share no instances,
        /// so changing one never shows up in the other.
        /// </summary>
        private static Theme MetropolitanTheme
        {
            // The getter runs top to bottom with no branches, so its result depends only on the
            // literals below. Anything built here belongs only to the Theme it returns.
            get
            {
                // The shadow color is created before the effect scheme initializer because the
                // Apply call on the next line is a statement and cannot run inside an object
                // initializer. The OuterShadowEffect further down takes this same variable, so
                // both refer to one color object.
                var _shadowToBottom = SchemeColor.CreateArgbColor(unchecked((int)0xff000000));
                // The return value of Apply is not kept. The shadow therefore gets its alpha only
                // through what Apply does to this object itself. Parallax uses 0.64f at the same
                // step, so the two themes differ here by one hundredth.
                _shadowToBottom.Apply(new ColorTransform(ColorTransformType.Alpha, 0.63f));

                // The color scheme is filled by assignment after construction, not through an
                // initializer. This keeps its Name and its array as separate steps.
                ThemeColorScheme _colorScheme = new ThemeColorScheme();
                // The same string is used four times: here, as the font scheme name, as the effect
                // scheme Name and as the theme name passed to the constructor. Each is set
                // independently, so renaming the theme means changing all four.
                _colorScheme.Name = "Metropolitan";
                // Twelve entries in a fixed order: two system colors chosen by index, then ten
                // ARGB literals. Position is part of the data, so swapping two entries changes
                // which color each index yields. The Parallax scheme below keeps the same layout
                // of two system colors followed by ten literals.
                _colorScheme._c = new SchemeColor[]
                {
                    SchemeColor.CreateSystemColor(26),
                    SchemeColor.CreateSystemColor(24),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff162f33)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffeaf0e0)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff50b4c8)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffa8b97f)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff9b9256)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff657689)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff7a855d)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff84ac9d)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff2370cd)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff877589)),
                };
                // The argument order is: scheme name, a Latin face and two empty strings, a script
                // table, then the same Latin face, two empty strings and a second script table.
                // Each table is a flat list of pairs, a four-letter script tag followed by a face
                // name, so every tag sits at an even index and its face at the next odd index.
                // Each table holds 30 pairs, 60 strings in all, and the two tables are identical.
                // Dropping a single string would shift every later tag onto a face name.
                ThemeFontScheme _fontScheme = ThemeFontScheme.Create(
                    "Metropolitan", "Calibri Light", "", "",
                    new string[] {
                           "Jpan","ＭＳ Ｐゴシック",
                           "Hang","맑은 고딕",
                           "Hans","宋体",
                           "Hant","新細明體",
                           "Arab","Times New Roman",
                           "Hebr","Times New Roman",
                           "Thai","Angsana New",
                           "Ethi","Nyala",
                           "Beng","Vrinda",
                           "Gujr","Shruti",
                           "Khmr","MoolBoran",
                           "Knda","Tunga",
                           "Guru","Raavi",
                           "Cans","Euphemia",
                           "Cher","Plantagenet Cherokee",
                           "Yiii","Microsoft Yi Baiti",
                           "Tibt","Microsoft Himalaya",
                           "Thaa","MV Boli",
                           "Deva","Mangal",
                           "Telu","Gautami",
                           "Taml","Latha",
                           "Syrc","Estrangelo Edessa",
                           "Orya","Kalinga",
                           "Mlym","Kartika",
                           "Laoo","DokChampa",
                           "Sinh","Iskoola Pota",
                           "Mong","Mongolian Baiti",
                           "Viet","Times New Roman",
                           "Uigh","Microsoft Uighur",
                           "Geor","Sylfaen"
                    },
                    "Calibri Light", "", "",
                    new string[] {
                           "Jpan","ＭＳ Ｐゴシック",
                           "Hang","맑은 고딕",
                           "Hans","宋体",
                           "Hant","新細明體",
                           "Arab","Times New Roman",
                           "Hebr","Times New Roman",
                           "Thai","Angsana New",
                           "Ethi","Nyala",
                           "Beng","Vrinda",
                           "Gujr","Shruti",
                           "Khmr","MoolBoran",
                           "Knda","Tunga",
                           "Guru","Raavi",
                           "Cans","Euphemia",
                           "Cher","Plantagenet Cherokee",
                           "Yiii","Microsoft Yi Baiti",
                           "Tibt","Microsoft Himalaya",
                           "Thaa","MV Boli",
                           "Deva","Mangal",
                           "Telu","Gautami",
                           "Taml","Latha",
                           "Syrc","Estrangelo Edessa",
                           "Orya","Kalinga",
                           "Mlym","Kartika",
                           "Laoo","DokChampa",
                           "Sinh","Iskoola Pota",
                           "Mong","Mongolian Baiti",
                           "Viet","Times New Roman",
                           "Uigh","Microsoft Uighur",
                           "Geor","Sylfaen"
                    }
                    );

                // The initializer fills four arrays of three entries each. _d holds one solid
                // brush and two gradient brushes. _c holds three pens. _b holds three EffectStyle
                // objects. _a holds three solid brushes. Every color in these arrays refers to
                // SchemeThemeColors.PhColor, differing only in the transforms attached to that
                // reference.
                ThemeEffectScheme _effectScheme = new ThemeEffectScheme()
                {
                    Name = "Metropolitan",
                    _d = new GrapeCity.Drawing.Brush[]
                   {
                            new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            new GrapeCity.Drawing.GradientBrush()
                            {
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[]
                                {
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        // The three stops sit at positionUnits 0, 50000 and 100000
                                        // and are listed in ascending order. This places the
                                        // middle stop at exactly half of the 0 to 100000 span used
                                        // by both gradients of this scheme.
                                        positionUnits = 0,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // Each stop applies Tint, then SaturationModulation,
                                                // then LuminanceModulation, in array order. The
                                                // literal 0.69999998807907104 is the double closest
                                                // to the single-precision value 0.7f, so narrowing
                                                // it to float gives exactly 0.7f. The same pattern
                                                // explains the other long literals in this file.
                                                ColorTransformType = ColorTransformType.Tint,
                                                Amount = 0.69999998807907104
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType = ColorTransformType.SaturationModulation,
                                                Amount = 1
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType = ColorTransformType.LuminanceModulation,
                                                Amount = 1.1000000238418579
                                            }
                                        }),
                                    },
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        positionUnits=50000,
                                        stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor,new ColorTransform[]
                                        {
                                           new ColorTransform()
                                           {
                                               // The middle stop raises Tint to 0.75 and uses a
                                               // saturation multiplier of about 1.01 and a
                                               // luminance multiplier of about 1.05. Across the
                                               // three stops the tint amount climbs 0.7, 0.75,
                                               // 0.82.
                                               ColorTransformType=ColorTransformType.Tint,
                                               Amount=0.75
                                           },
                                           new ColorTransform()
                                           {
                                               ColorTransformType=ColorTransformType.SaturationModulation,
                                               Amount=1.0099999904632568
                                           },
                                           new ColorTransform()
                                           {
                                               ColorTransformType=ColorTransformType.LuminanceModulation,
                                               Amount=1.0499999523162842
                                           }
                                        }),
                                    },
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        positionUnits=100000,
                                        stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor,new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // The last stop has the highest tint, 0.82, and the
                                                // largest saturation multiplier, about 1.04. Its
                                                // luminance multiplier of about 1.05 repeats the
                                                // middle stop's. Together with Angle 45 and
                                                // RotateWithShape true set after the stops, this
                                                // gradient follows the shape's rotation.
                                                ColorTransformType=ColorTransformType.Tint,
                                                Amount=0.81999999284744263
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType=ColorTransformType.SaturationModulation,
                                                Amount=1.0399999618530273
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType=ColorTransformType.LuminanceModulation,
                                                Amount=1.0499999523162842
                                            },
                                        }),

                                    }
                                },
                                RotateWithShape = true,
                                Angle = 45,
                            },
                            new GrapeCity.Drawing.GradientBrush()
                            {
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[]
                                {
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        // The second gradient keeps the same three stop positions
                                        // and the same 45 degree angle as the first. Its colors,
                                        // however, move from a tint at the start to shades at the
                                        // middle and end.
                                        positionUnits = 0,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // At 0.97, this tint is the highest in the
                                                // Metropolitan scheme. It is paired with a
                                                // saturation multiplier of exactly 1 and a luminance
                                                // multiplier of about 1.02.
                                                ColorTransformType = ColorTransformType.Tint,
                                                Amount = 0.97000002861022949
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType = ColorTransformType.SaturationModulation,
                                                Amount = 1
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType = ColorTransformType.LuminanceModulation,
                                                Amount = 1.0199999809265137
                                            }
                                        }),
                                    },
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        positionUnits=50000,
                                        stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor,new ColorTransform[]
                                        {
                                           new ColorTransform()
                                           {
                                               // Here the transform type changes from Tint to
                                               // Shade. With Shade at 1 and both modulation
                                               // multipliers at 1, every Amount in this middle stop
                                               // is 1, and a modulation multiplier of 1 leaves its
                                               // value unchanged.
                                               ColorTransformType=ColorTransformType.Shade,
                                               Amount=1
                                           },
                                           new ColorTransform()
                                           {
                                               ColorTransformType=ColorTransformType.SaturationModulation,
                                               Amount=1
                                           },
                                           new ColorTransform()
                                           {
                                               ColorTransformType=ColorTransformType.LuminanceModulation,
                                               Amount=1
                                           }
                                        }),
                                    },
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        positionUnits=100000,
                                        stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor,new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // The final stop lowers Shade to 0.8 and luminance
                                                // to about 0.99, the only amounts below 1 in this
                                                // gradient. Saturation stays at 1.
                                                ColorTransformType=ColorTransformType.Shade,
                                                Amount=0.80000001192092896
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType=ColorTransformType.SaturationModulation,
                                                Amount=1
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType=ColorTransformType.LuminanceModulation,
                                                Amount=0.99000000953674316
                                            }
                                        })
                                    }
                                },
                                RotateWithShape = true,
                                Angle = 45
                            }
                   },
                    _c = new GrapeCity.Drawing.Pen[]
                   {
                            new GrapeCity.Drawing.Pen()
                            {
                               // The three pens are identical except for Width: 1, then
                               // 1.3333333730697632 (the single-precision value of 4/3), then 2.
                               // All three use a flat cap, single line style, centered alignment,
                               // a solid dash and a solid brush of plain PhColor with no
                               // transforms.
                               Width = 1,
                               Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                               LineCap = GrapeCity.Drawing.LineCap.Flat,
                               Style = GrapeCity.Drawing.LineStyle.Single,
                               Alignment = GrapeCity.Drawing.PenAlignment.Center,
                               DashStyle = GrapeCity.Drawing.DashStyle.Solid,
                            },
                            new GrapeCity.Drawing.Pen()
                            {
                               Width = 1.3333333730697632,
                               Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                               LineCap = GrapeCity.Drawing.LineCap.Flat,
                               Style = GrapeCity.Drawing.LineStyle.Single,
                               Alignment = GrapeCity.Drawing.PenAlignment.Center,
                               DashStyle = GrapeCity.Drawing.DashStyle.Solid,
                            },
                            new GrapeCity.Drawing.Pen()
                            {
                               Width = 2,
                               Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                               LineCap = GrapeCity.Drawing.LineCap.Flat,
                               Style = GrapeCity.Drawing.LineStyle.Single,
                               Alignment = GrapeCity.Drawing.PenAlignment.Center,
                               DashStyle = GrapeCity.Drawing.DashStyle.Solid,
                            }
                   },
                    _b = new global::EffectStyle[]
                   {
                            new global::EffectStyle()
                            {
                                // An empty effect list, so this style carries no effects. The
                                // second style is also empty, and only the third style below adds
                                // a shadow.
                                EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                            },
                            new global::EffectStyle()
                            {
                                // Same empty list as the style above. In Metropolitan, the first
                                // two effect styles are therefore indistinguishable.
                                EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                            },
                            new global::EffectStyle()
                            {
                                // The third effect style is the only one with an effect. It holds
                                // a single OuterShadowEffect whose color is the alpha-adjusted
                                // _shadowToBottom prepared at the start of the getter.
                                EffectList = new GrapeCity.Drawing.Effects.Effect[]
                                {
                                    new GrapeCity.Drawing.Effects.OuterShadowEffect()
                                    {
                                        // Alignment is Center, and RotateWithShape is false, so
                                        // the shadow's direction does not turn with the shape.
                                        // Radius 6, Distance 2 and Direction 90 are plain
                                        // literals. Parallax uses Radius 4 and Distance
                                        // 2.6666667461395264 at the matching step, so the two
                                        // themes' shadows differ.
                                        Alignment = GrapeCity.Drawing.RectAlignment.Center,
                                        RotateWithShape = false,
                                        Radius = 6,
                                        Distance = 2,
                                        Direction = 90,
                                        Color = _shadowToBottom,
                                    },
                                },
                            }
                   },
                    _a = new GrapeCity.Drawing.Brush[]
                   {
                       new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),//ph
                       new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]{new ColorTransform(){ ColorTransformType=ColorTransformType.Tint,Amount=0.949999988079071},new ColorTransform(){ColorTransformType= ColorTransformType.SaturationModulation, Amount=1.7000000476837158} })),
                       new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]{new ColorTransform(){ ColorTransformType=ColorTransformType.Shade,Amount=0.949999988079071},new ColorTransform(){ColorTransformType= ColorTransformType.SaturationModulation, Amount=1.7000000476837158} })),

                   },
                };

                // Every scheme object built above is handed straight to the constructor, and the
                // getter keeps no reference to any of them afterwards. Both built-in themes pass
                // false as the last argument.
                return new Theme(_colorScheme, _fontScheme, _effectScheme, "Metropolitan", false);
            }
        }

        /// <summary>
        /// Builds the Parallax theme on every read, in the same order as Metropolitan. It adds one
        /// step Metropolitan lacks: a Scene3D object that is attached to the third effect style.
        /// </summary>
        private static Theme ParallaxTheme
        {
            // The getter has no branches or caching. Each read returns a distinct Theme whose
            // arrays, brushes, pens and Scene3D are all newly allocated.
            get
            {
                // The shadow color is prepared outside the initializer, as in Metropolitan,
                // because the alpha must be applied by a statement before the effect scheme refers
                // to it.
                var _shadowToBottom = SchemeColor.CreateArgbColor(unchecked((int)0xff000000));
                // The alpha here is 0.64f, one hundredth more than Metropolitan's 0.63f. As
                // before, Apply's return value is not kept, and the shadow effect holds this same
                // object.
                _shadowToBottom.Apply(new ColorTransform(ColorTransformType.Alpha, 0.64f));

                // The scene is configured field by field through _camera and _lightRig after
                // construction. This requires those two objects to exist once the Scene3D
                // constructor returns, since they are dereferenced immediately.
                Scene3D _sceneVariation0 = new Scene3D();
                // Sets the camera preset to OrthographicFront on the _camera object held by the
                // scene.
                _sceneVariation0._camera.Preset = GrapeCity.Drawing.PresetCamera.OrthographicFront;
                // The light rig gets a ThreePoint type, and the next line sets a TopLeft
                // direction. The Metropolitan scheme has no scene, so only this theme's third
                // effect style carries these settings.
                _sceneVariation0._lightRig.Rig = LightRigType.ThreePoint;
                // The direction is set last, after the rig type. The object is complete once this
                // line runs and is attached unchanged to the effect style further down.
                _sceneVariation0._lightRig.Direction = LightRigDirection.TopLeft;

                // Same construction pattern as Metropolitan's color scheme: created empty, then
                // named, then filled.
                ThemeColorScheme _colorScheme = new ThemeColorScheme();
                // Parallax appears as the color scheme name, the font scheme name, the effect
                // scheme Name and the theme name. All four must match if the theme is renamed.
                _colorScheme.Name = "Parallax";
                // Twelve entries in the same layout as Metropolitan: the same two system color
                // indices first, then ten ARGB literals that differ from the other theme's.
                // Reordering the entries changes which color each position yields.
                _colorScheme._c = new SchemeColor[]
                {
                    SchemeColor.CreateSystemColor(26),
                    SchemeColor.CreateSystemColor(24),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff212121)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffcdd0d1)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff30acec)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff80c34f)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffe29d3e)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffd64a3b)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffd64787)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xffa666e1)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff3085ed)),
                    SchemeColor.CreateArgbColor(unchecked((int)0xff82b6f4)),
                };

                // Same argument shape as Metropolitan's font scheme: name, Latin face, two empty
                // strings, a script table, then the same again. The 30 script tags are the same
                // and appear in the same order. Only the Latin face and some script faces differ,
                // and the two tables in this call are identical to each other.
                ThemeFontScheme _fontScheme = ThemeFontScheme.Create(
                    "Parallax", "Corbel", "", "",
                    new string[] {
                           "Jpan","HGｺﾞｼｯｸM",
                           "Hang","HY엽서L",
                           "Hans","华文楷体",
                           "Hant","新細明體",
                           "Arab","Tahoma",
                           "Hebr","Miriam",
                           "Thai","DilleniaUPC",
                           "Ethi","Nyala",
                           "Beng","Vrinda",
                           "Gujr","Shruti",
                           "Khmr","DaunPenh",
                           "Knda","Tunga",
                           "Guru","Raavi",
                           "Cans","Euphemia",
                           "Cher","Plantagenet Cherokee",
                           "Yiii","Microsoft Yi Baiti",
                           "Tibt","Microsoft Himalaya",
                           "Thaa","MV Boli",
                           "Deva","Mangal",
                           "Telu","Gautami",
                           "Taml","Latha",
                           "Syrc","Estrangelo Edessa",
                           "Orya","Kalinga",
                           "Mlym","Kartika",
                           "Laoo","DokChampa",
                           "Sinh","Iskoola Pota",
                           "Mong","Mongolian Baiti",
                           "Viet","Arial",
                           "Uigh","Microsoft Uighur",
                           "Geor","Sylfaen"
                    },
                    "Corbel", "", "",
                    new string[] {
                           "Jpan","HGｺﾞｼｯｸM",
                           "Hang","HY엽서L",
                           "Hans","华文楷体",
                           "Hant","新細明體",
                           "Arab","Tahoma",
                           "Hebr","Miriam",
                           "Thai","DilleniaUPC",
                           "Ethi","Nyala",
                           "Beng","Vrinda",
                           "Gujr","Shruti",
                           "Khmr","DaunPenh",
                           "Knda","Tunga",
                           "Guru","Raavi",
                           "Cans","Euphemia",
                           "Cher","Plantagenet Cherokee",
                           "Yiii","Microsoft Yi Baiti",
                           "Tibt","Microsoft Himalaya",
                           "Thaa","MV Boli",
                           "Deva","Mangal",
                           "Telu","Gautami",
                           "Taml","Latha",
                           "Syrc","Estrangelo Edessa",
                           "Orya","Kalinga",
                           "Mlym","Kartika",
                           "Laoo","DokChampa",
                           "Sinh","Iskoola Pota",
                           "Mong","Mongolian Baiti",
                           "Viet","Arial",
                           "Uigh","Microsoft Uighur",
                           "Geor","Sylfaen"
                    }
                    );

                // Same four arrays as in Metropolitan, but with different contents. The gradients
                // here have two stops instead of three. The second gradient in _d sets FillToRect
                // and PathShadeType instead of Angle. _b adds a reflection and a 3-D scene. _a
                // mixes a solid brush, a gradient brush and an ImageBrush.
                ThemeEffectScheme _effectScheme = new ThemeEffectScheme()
                {
                    Name = "Parallax",
                    _d = new GrapeCity.Drawing.Brush[]
                   {
                            new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                            new GrapeCity.Drawing.GradientBrush()
                            {
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[]
                                {
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        // Two stops at positionUnits 0 and 100000, so each color
                                        // is pinned to one end of the span with nothing in
                                        // between. The Angle set after the stops is 90, not 45 as
                                        // in Metropolitan.
                                        positionUnits = 0,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // The start color uses a Tint of 0.6 (the
                                                // single-precision value written as a double) and a
                                                // luminance multiplier of about 1.04. There is no
                                                // SaturationModulation step, unlike Metropolitan's
                                                // stops.
                                                ColorTransformType = ColorTransformType.Tint,
                                                Amount = 0.60000002384185791
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType = ColorTransformType.LuminanceModulation,
                                                Amount = 1.0399999618530273
                                            }
                                        }),
                                    },
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        positionUnits=100000,
                                        stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // The end stop carries a single transform, Tint at
                                                // about 0.84. Its transform array has one element,
                                                // while the start stop's has two.
                                                ColorTransformType=ColorTransformType.Tint,
                                                Amount= 0.83999997377395630
                                            },
                                        }),
                                    }
                                },
                                RotateWithShape = true,
                                Angle = 90,
                            },
                            new GrapeCity.Drawing.GradientBrush()
                            {
                                GradientStops = new GrapeCity.Drawing.SchemeGradientStop[]
                                {
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        // This gradient sets no Angle. It instead sets FillToRect
                                        // and PathShadeType after the stops, making it the only
                                        // brush in this file shaded by path type.
                                        positionUnits = 0,
                                        stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // The start color uses a Tint of about 0.96 and a
                                                // luminance multiplier of about 1.02, again with no
                                                // saturation step.
                                                ColorTransformType = ColorTransformType.Tint,
                                                Amount = 0.9599999785423279
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType = ColorTransformType.LuminanceModulation,
                                                Amount = 1.0199999809265137
                                            }
                                        }),
                                    },
                                    new GrapeCity.Drawing.SchemeGradientStop()
                                    {
                                        positionUnits=100000,
                                        stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                                        {
                                            new ColorTransform()
                                            {
                                                // The end color switches to Shade at about 0.88 and
                                                // lowers luminance to about 0.94. This mirrors
                                                // Metropolitan's move from tint to shade across the
                                                // gradient.
                                                ColorTransformType=ColorTransformType.Shade,
                                                Amount= 0.8799999952316284
                                            },
                                            new ColorTransform()
                                            {
                                                ColorTransformType=ColorTransformType.LuminanceModulation,
                                                Amount = 0.93999999761581421
                                            }
                                        }),
                                    }
                                },
                                RotateWithShape = true,
                                FillToRect = new GrapeCity.Drawing.Rectangle(50000, 100000, 100000, 50000),
                                PathShadeType = GrapeCity.Drawing.PathShadeType.Circle
                            }
                   },
                    _c = new GrapeCity.Drawing.Pen[]
                   {
                            new GrapeCity.Drawing.Pen()
                            {
                               // All three pens use round caps, unlike Metropolitan's flat caps.
                               // The first pen's brush is PhColor with a Tint of 0.6, while the
                               // other two use PhColor with no transforms. Widths rise 1,
                               // 1.6666666269302368 (single-precision 5/3), 2.3333332538604736
                               // (single-precision 7/3).
                               Width = 1,
                               Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]{new ColorTransform(){ColorTransformType=ColorTransformType.Tint,Amount=0.60000002384185791} })),
                               LineCap = GrapeCity.Drawing.LineCap.Round,
                               Style = GrapeCity.Drawing.LineStyle.Single,
                               Alignment = GrapeCity.Drawing.PenAlignment.Center,
                               DashStyle = GrapeCity.Drawing.DashStyle.Solid,
                            },
                            new GrapeCity.Drawing.Pen()
                            {
                               Width = 1.6666666269302368,
                               Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                               LineCap = GrapeCity.Drawing.LineCap.Round,
                               Style = GrapeCity.Drawing.LineStyle.Single,
                               Alignment = GrapeCity.Drawing.PenAlignment.Center,
                               DashStyle = GrapeCity.Drawing.DashStyle.Solid,
                            },
                            new GrapeCity.Drawing.Pen()
                            {
                               Width = 2.3333332538604736,
                               Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                               LineCap = GrapeCity.Drawing.LineCap.Round,
                               Style = GrapeCity.Drawing.LineStyle.Single,
                               Alignment = GrapeCity.Drawing.PenAlignment.Center,
                               DashStyle = GrapeCity.Drawing.DashStyle.Solid,
                            }
                   },
                    _b = new global::EffectStyle[]
                   {
                            new global::EffectStyle()
                            {
                                // Only the first Parallax effect style is empty. The second
                                // carries a reflection, and the third carries a shadow and a
                                // scene.
                                EffectList = EmptyArray<GrapeCity.Drawing.Effects.Effect>.Instance
                            },
                            new global::EffectStyle()
                            {
                                // The second effect style holds a single ReflectionEffect. Unlike
                                // the other effect amounts in this file, its alpha values are
                                // written as short literals such as 0.26 and 0.32.
                                EffectList = new GrapeCity.Drawing.Effects.Effect[]
                                {
                                    new GrapeCity.Drawing.Effects.ReflectionEffect()
                                    {
                                        // Radius and Distance are both 1.3333333730697632, the
                                        // single-precision value of 4/3. A VerticalScalingFactor
                                        // of -1 multiplies the vertical scale by a negative, which
                                        // mirrors it. StartAlpha 0.26, EndAlpha 1 and
                                        // EndAlphaPosition 0.32 are passed as given.
                                        Radius = 1.3333333730697632,
                                        Distance = 1.3333333730697632,
                                        Direction = 90,
                                        RotateWithShape = false,
                                        VerticalScalingFactor = -1,
                                        StartAlpha = 0.26,
                                        EndAlpha = 1,
                                        EndAlphaPosition = 0.32
                                    }
                                },
                            },
                            new global::EffectStyle()
                            {
                                // The third style pairs an OuterShadowEffect with SceneProperties
                                // set to _sceneVariation0. It is the only place that Scene3D
                                // object is used.
                                EffectList = new GrapeCity.Drawing.Effects.Effect[]
                                {
                                    new GrapeCity.Drawing.Effects.OuterShadowEffect()
                                    {
                                        // Radius 4 and Distance 2.6666667461395264
                                        // (single-precision 8/3) with Direction 90.
                                        // RotateWithShape is false, so the shadow does not turn
                                        // with the shape, and Color is the 0.64f-alpha
                                        // _shadowToBottom prepared earlier.
                                        Radius = 4,
                                        Distance = 2.6666667461395264,
                                        Direction = 90,
                                        Color = _shadowToBottom,
                                        RotateWithShape = false,
                                    },
                                },
                                SceneProperties = _sceneVariation0,
                            }
                   },
                    _a = new GrapeCity.Drawing.Brush[]
                   {
                       new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),//ph
                       new GrapeCity.Drawing.GradientBrush
                       {
                           GradientStops=new GrapeCity.Drawing.SchemeGradientStop[]
                           {
                               new GrapeCity.Drawing.SchemeGradientStop
                               {
                                    // The start stop lightens with a Tint of about 0.9 and a
                                    // luminance multiplier of about 1.1. The end stop darkens with
                                    // a Shade of about 0.64 and a luminance multiplier of about
                                    // 0.98. The two stops sit at the ends of the span, and the
                                    // gradient uses Angle 90. The ImageBrush that follows sets
                                    // only RotateWithShape, so every other property keeps its
                                    // default.
                                    positionUnits=0,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]{new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount = 0.8999999761581421 }, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.100000023841858 } })
                               },
                               new GrapeCity.Drawing.SchemeGradientStop
                               {
                                    positionUnits=100000,
                                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]{new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount = 0.6399999856948853 }, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=0.9800000190734863 } })
                               },
                           },
                           RotateWithShape=true,
                           Angle = 90
                       },
                       new GrapeCity.Drawing.ImageBrush
                       {
                           RotateWithShape=true
                       }
                   },
                };

                // All three schemes go to the constructor with the name Parallax and false,
                // matching the call shape used for Metropolitan. The getter keeps no reference to
                // the result.
                return new Theme(_colorScheme, _fontScheme, _effectScheme, "Parallax", false);
            }
        }
    }
}
