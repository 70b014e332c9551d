/*
 * Builds two fixed themes, Savon and Slate, as private static properties of the partial Theme
 * class. Each getter first prepares tinted shadow colors and a Scene3D. It then passes five
 * arguments to the Theme constructor: a ThemeColorScheme of twelve colors, a ThemeFontScheme from
 * ThemeFontScheme.Create, a ThemeEffectScheme of brushes, pens and effect styles, the theme name,
 * and false. The getters keep no state between calls, so every read runs the whole construction
 * again and returns new color and effect scheme objects. Colored brushes and pens in the effect
 * schemes use SchemeThemeColors.PhColor, varied per gradient stop by lists of ColorTransform
 * steps, while shadows use the ARGB colors tinted at the top.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;

namespace GrapeCity.Core
{
  public sealed partial class Theme : IExtensibleObject<Theme>
  {
    #region Special Themes

    /// <summary>
    /// The getter has no cache, so each access allocates a complete theme; keep the returned
    /// instance when it is needed repeatedly. ThemeFontScheme.Create receives the same shape twice:
    /// a font name, two empty strings and a flat array that alternates a four-letter script tag
    /// with a font name, 30 pairs or 60 strings each. The alternation matters, because dropping one
    /// string would pair every later tag with the wrong name. Savon's two arrays differ only in the
    /// Viet entry, Tahoma in the first and Verdana in the second.
    /// </summary>
    static Theme SavonTheme
    {
      get
      {
        SchemeColor schemeColor = SchemeColor.CreateArgbColor(-16777216);
        schemeColor.Apply(new ColorTransform(ColorTransformType.Tint, 0.6299999952316284));
        // schemeColor2 is the color given to both Savon outer shadows. Apply is called for its
        // effect on the object and any return value is ignored, so the tint has to land on
        // schemeColor2 itself to reach the shadows.
        SchemeColor schemeColor2 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor2.Apply(new ColorTransform(ColorTransformType.Tint, 0.6299999952316284));
        // The code assigns properties through _camera and _lightRig without creating them, so a
        // new Scene3D must already hold both. This scene ends up only on the third effect style.
        Scene3D scene3D = new Scene3D();
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        // Of the three Rotation fields, only _rev is nonzero here (4200000). Slate instead leaves
        // its camera rotation at all zeros and rotates its light rig.
        scene3D._camera.Rotation = new Rotation
        {
          _lat = 0,
          _lon = 0,
          _rev = 4200000
        };
        // Savon uses a ThreePoint rig lit from TopLeft; Slate uses the same rig type lit from Top.
        scene3D._lightRig.Rig = LightRigType.ThreePoint;
        scene3D._lightRig.Direction = LightRigDirection.TopLeft;
        // Constructor arguments come in this order: color scheme, font scheme, effect scheme, name
        // string, false. The color array holds two system colors followed by ten ARGB colors,
        // twelve entries in all. Entries are positional, so inserting or removing one moves every
        // later color to a new index.
        return new Theme(new ThemeColorScheme
        {
          Name = "Savon",
          _c = new SchemeColor[]
          {
            SchemeColor.CreateSystemColor(26),
            SchemeColor.CreateSystemColor(24),
            SchemeColor.CreateArgbColor(-15432284),
            SchemeColor.CreateArgbColor(-1843503),
            SchemeColor.CreateArgbColor(-14897692),
            SchemeColor.CreateArgbColor(-14253114),
            SchemeColor.CreateArgbColor(-14168361),
            SchemeColor.CreateArgbColor(-12404073),
            SchemeColor.CreateArgbColor(-12679085),
            SchemeColor.CreateArgbColor(-10312801),
            SchemeColor.CreateArgbColor(-749312),
            SchemeColor.CreateArgbColor(-9200229)
          }
        }, ThemeFontScheme.Create("Savon", "Century Gothic", "", "", new string[]
        {
          "Jpan",
          "\uFF2D\uFF33 \u30B4\u30B7\u30C3\u30AF",
          "Hang",
          "\uB9D1\uC740 \uACE0\uB515",
          "Hans",
          "\u5B8B\u4F53",
          "Hant",
          "\u65B0\u7D30\u660E\u9AD4",
          "Arab",
          "Tahoma",
          "Hebr",
          "Gisha",
          "Thai",
          "DilleniaUPC",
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
        }, "Century Gothic", "", "", new string[]
        {
          "Jpan",
          "\uFF2D\uFF33 \u30B4\u30B7\u30C3\u30AF",
          "Hang",
          "\uB9D1\uC740 \uACE0\uB515",
          "Hans",
          "\u5B8B\u4F53",
          "Hant",
          "\u65B0\u7D30\u660E\u9AD4",
          "Arab",
          "Tahoma",
          "Hebr",
          "Gisha",
          "Thai",
          "DilleniaUPC",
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
          "Verdana",
          "Uigh",
          "Microsoft Uighur",
          "Geor",
          "Sylfaen"
        }), new ThemeEffectScheme
        {
          Name = "Savon",
          _d = new Brush[]
          {
            new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            new GradientBrush
            {
              RotateWithShape = true,
              GradientStops = new SchemeGradientStop[]
              {
                new SchemeGradientStop
                {
                    // This is the second of three brushes in _d, after a solid PhColor brush. Its
                    // three stops sit at 0, 100000 and 100000, and each applies Tint,
                    // SaturationModulation and LuminanceModulation. The tint rises from stop to
                    // stop (about 0.60, 0.65, 0.70), while both modulations drop from about 1.05
                    // to 1 after the first stop. Angle 90 and RotateWithShape apply to the whole
                    // brush.
                    positionUnits = 0,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                        [
                            new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.60000002384185791 }, 
                            new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0499999523162842 }, 
                            new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0499999523162842 }
                        ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.64999997615814209 },
                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.69999998807907104 },
                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 }
                    ])
                }
              },
              Angle = 90.0
            },
            new GradientBrush
            {
              RotateWithShape = true,
              GradientStops = new SchemeGradientStop[]
              {
                new SchemeGradientStop
                {
                    // The third _d brush has stops at 0, 50000 and 100000 and no Tint. The first
                    // stop keeps both modulations at 1. The next two apply Shade of about 0.99 and
                    // then about 0.98, with saturation modulation about 1.05.
                    positionUnits = 0,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 50000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.99000000953674316 },
                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0499999523162842 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.9800000190734863 },
                        new ColorTransform { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0499999523162842 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1 }
                    ])
                }
              },
              Angle = 90.0
            }
          },
          _c = 
          [
            new Pen
            {
              // Three pens go to _c and differ only in width, which grows from 0.666666667 to
              // about 1.333 to 2.0. All three use flat caps, centered alignment, a single solid
              // line and a PhColor brush with no transforms.
              Width = 0.666666667,
              LineCap = LineCap.Flat,
              Style = LineStyle.Single,
              Alignment = PenAlignment.Center,
              Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
              DashStyle = DashStyle.Solid
            },
            new Pen
            {
              Width = 1.3333333730697632,
              LineCap = LineCap.Flat,
              Style = LineStyle.Single,
              Alignment = PenAlignment.Center,
              Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
              DashStyle = DashStyle.Solid
            },
            new Pen
            {
              Width = 2.0,
              LineCap = LineCap.Flat,
              Style = LineStyle.Single,
              Alignment = PenAlignment.Center,
              Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
              DashStyle = DashStyle.Solid
            }
          ],
          _b =
          [
            new() { EffectList = EmptyArray<Effect>.Instance },
            new()
            {
              EffectList =
              [
                new OuterShadowEffect
                {
                    // _b gets three entries: an empty effect list from
                    // EmptyArray<Effect>.Instance, one outer shadow, and a larger shadow together
                    // with the Scene3D. This shadow has radius 4, distance about 1.333 and
                    // direction 90. It takes schemeColor2, is centered, and does not rotate with
                    // the shape.
                    Radius = 4.0,
                    Distance = 1.3333333730697632,
                    Direction = 90.0,
                    Color = schemeColor2,
                    RotateWithShape = false,
                    Alignment = RectAlignment.Center
                }
              ]
            },
            new()
            {
              EffectList =
              [
                new OuterShadowEffect
                {
                    // This is the same shadow scaled up to radius 6 and distance 2, with the same
                    // schemeColor2. SceneProperties attaches the camera and light rig set up at
                    // the top of the getter, and only this Savon style carries them.
                    Radius = 6.0,
                    Distance = 2.0,
                    Direction = 90.0,
                    Color = schemeColor2,
                    RotateWithShape = false,
                    Alignment = RectAlignment.Center
                }
              ],
              SceneProperties = scene3D
            }
          ],
          _a =
          [
            new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            new GradientBrush
            {
              RotateWithShape = true,
              GradientStops = new SchemeGradientStop[]
              {
                new SchemeGradientStop
                {
                    // _a gets a solid PhColor brush and two gradients of two stops each at angle
                    // 90. This gradient starts with a single Tint of 1. It ends with Tint and
                    // Shade both about 0.84 plus LuminanceModulation about 0.90.
                    positionUnits = 0,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 1 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.83999997377395630 },
                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.83999997377395630 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.89999997615814209 }
                    ])
                }
              },
              Angle = 90.0
            },
            new GradientBrush
            {
              RotateWithShape = true,
              GradientStops = new SchemeGradientStop[]
              {
                new SchemeGradientStop
                {
                    // The start stop stacks four transforms in sequence: Tint about 0.84, Shade
                    // about 0.90, Tint about 1.2 and Tint about 0.90. The end stop passes null
                    // instead of a transform list, the same form the solid brushes use.
                    positionUnits = 0,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.83999997377395630 },
                        new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.89999997615814209 },
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 1.2000000476837158 },
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.89999997615814209 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)
                }
              },
              Angle = 90.0
            }
          ]
        }, "Savon", false);
      }
    }

    /// <summary>
    /// Slate follows Savon's construction, also rebuilding everything on each read. Its font scheme
    /// names Calisto MT in both groups, and its two script arrays are identical, 30 tag and font
    /// pairs each, with Arial for Arab, Hebr and Viet.
    /// </summary>
    static Theme SlateTheme
    {
      get
      {
        // Both tinted colors are used here. schemeColor, with Tint about 0.60, colors the second
        // effect style's shadow. schemeColor2, with Tint 0.75, colors the third style's shadow.
        SchemeColor schemeColor = SchemeColor.CreateArgbColor(-16777216);
        schemeColor.Apply(new ColorTransform(ColorTransformType.Tint, 0.6000000238418579));
        SchemeColor schemeColor2 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor2.Apply(new ColorTransform(ColorTransformType.Tint, 0.75));
        Scene3D scene3D = new Scene3D();
        // The camera gets an all-zero Rotation, and its preset is set after the rotation rather
        // than before as in Savon.
        scene3D._camera.Rotation = new Rotation
        {
          _lat = 0,
          _lon = 0,
          _rev = 0
        };
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        scene3D._lightRig.Rig = LightRigType.ThreePoint;
        scene3D._lightRig.Direction = LightRigDirection.Top;
        // A separate Rotation goes to _lightRig.Rotation with _rev 1200000, a property Savon never
        // sets.
        scene3D._lightRig.Rotation = new Rotation
        {
          _lat = 0,
          _lon = 0,
          _rev = 1200000
        };
        // The two system colors use the same arguments, 26 and 24, as Savon; only the ten ARGB
        // values differ between the two themes' color schemes.
        return new Theme(new ThemeColorScheme
        {
          Name = "Slate",
          _c = new SchemeColor[]
          {
            SchemeColor.CreateSystemColor(26),
            SchemeColor.CreateSystemColor(24),
            SchemeColor.CreateArgbColor(-14606045),
            SchemeColor.CreateArgbColor(-2434342),
            SchemeColor.CreateArgbColor(-4438757),
            SchemeColor.CreateArgbColor(-2901400),
            SchemeColor.CreateArgbColor(-4487616),
            SchemeColor.CreateArgbColor(-5401993),
            SchemeColor.CreateArgbColor(-5940669),
            SchemeColor.CreateArgbColor(-5399173),
            SchemeColor.CreateArgbColor(-1474478),
            SchemeColor.CreateArgbColor(-739685)
          }
        }, ThemeFontScheme.Create("Slate", "Calisto MT", "", "", new string[]
        {
          "Jpan",
          "\uFF2D\uFF33 \uFF30\u30B4\u30B7\u30C3\u30AF",
          "Hang",
          "\uB3CB\uC6C0",
          "Hans",
          "\u65B9\u6B63\u8212\u4F53",
          "Hant",
          "\u5FAE\u881F\u6B63\u9ED1\u9AD4",
          "Arab",
          "Arial",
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
          "Arial",
          "Uigh",
          "Microsoft Uighur",
          "Geor",
          "Sylfaen"
        }, "Calisto MT", "", "", new string[]
        {
          "Jpan",
          "\uFF2D\uFF33 \uFF30\u30B4\u30B7\u30C3\u30AF",
          "Hang",
          "\uB3CB\uC6C0",
          "Hans",
          "\u65B9\u6B63\u8212\u4F53",
          "Hant",
          "\u5FAE\u881F\u6B63\u9ED1\u9AD4",
          "Arab",
          "Arial",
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
          "Arial",
          "Uigh",
          "Microsoft Uighur",
          "Geor",
          "Sylfaen"
        }), new ThemeEffectScheme
        {
          Name = "Slate",
          _d = new Brush[]
          {
            new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            new GradientBrush
            {
              RotateWithShape = true,
              GradientStops = new SchemeGradientStop[]
              {
                new SchemeGradientStop
                {
                    // _d keeps Savon's layout of one solid brush and two gradients, but each
                    // gradient here has two stops. This one starts at Tint about 0.60 with
                    // LuminanceModulation about 1.10 and ends at Tint about 0.88 alone, drawn at
                    // angle 90.
                    positionUnits = 0,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.600000023841857910 }, 
                        new ColorTransform{ ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.10000002384185790 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.879999995231628420 }
                    ])
                }
              },
              Angle = 90.0
            },
            new GradientBrush
            {
              RotateWithShape = true,
              GradientStops = new SchemeGradientStop[]
              {
                new SchemeGradientStop
                {
                    // The third brush starts with Tint about 0.96 and LuminanceModulation about
                    // 1.04. It ends with Shade and LuminanceModulation both about 0.90.
                    positionUnits = 0,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                        new ColorTransform { ColorTransformType = ColorTransformType.Tint, Amount = 0.959999978542327900 },
                        new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.03999996185302730 }
                    ])
                },
                new SchemeGradientStop
                {
                    positionUnits = 100000,
                    stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, 
                    [
                          new ColorTransform{ ColorTransformType = ColorTransformType.Shade, Amount = 0.899999976158142090 },
                          new ColorTransform { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.899999976158142090 }
                    ])
                }
              },
              Angle = 90.0
            }
          },
          _c = new Pen[]
          {
              new Pen
              {
                // Slate's pens use round caps and widths of 1.0, about 1.667 and about 2.667. Only
                // the first pen's brush applies a transform, Shade about 0.90; the other two use
                // PhColor with null transforms.
                Width = 1.0,
                LineCap = LineCap.Round,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(
                    SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, [new ColorTransform { ColorTransformType = ColorTransformType.Shade, Amount = 0.899999976158142090 } ])
                ),
                DashStyle = DashStyle.Solid
              },
              new Pen
              {
                Width = 1.6666666269302368,
                LineCap = LineCap.Round,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                DashStyle = DashStyle.Solid
              },
              new Pen
              {
                Width = 2.6666667461395264,
                LineCap = LineCap.Round,
                Style = LineStyle.Single,
                Alignment = PenAlignment.Center,
                Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
                DashStyle = DashStyle.Solid
              }
          },
          _b =
          [
            new() { EffectList = EmptyArray<Effect>.Instance },
            new()
            {
              EffectList = [
                new OuterShadowEffect 
                { 
                  // The second effect style's shadow has radius about 6.667, distance about 2.667
                  // and direction 90, colored by schemeColor. Unlike Savon's shadows, no Alignment
                  // is assigned, so it keeps whatever value OuterShadowEffect starts with.
                  Radius = 6.6666665077209472, 
                  Distance = 2.6666667461395264, 
                  Direction = 90.0, 
                  Color = schemeColor, 
                  RotateWithShape = false 
                }
              ]
            },
            new()
            {
              EffectList = new Effect[]
              {
                new OuterShadowEffect 
                { 
                  // The third style's shadow has radius 8 and distance 4, colored by schemeColor2,
                  // and it carries the Scene3D as SceneProperties. The _a array after it holds two
                  // solid PhColor brushes and Brush.Empty in the third slot, where Savon has two
                  // gradients.
                  Radius = 8.0, 
                  Distance = 4.0, 
                  Direction = 90.0, 
                  Color = schemeColor2, 
                  RotateWithShape = false 
                }
              },
              SceneProperties = scene3D
            }
          ],
          _a =
          [
            new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            Brush.Empty
          ]
        }, "Slate", false);
      }
    }

    #endregion
  }
}
