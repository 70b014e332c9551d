/*
 * Builds three built-in themes (Vapor Trail, View and Wood Type) and holds the core state,
 * constructors and clone logic of Theme. Every read of one of the private static getters builds a
 * fresh colour scheme of twelve colours and a font scheme of typefaces with script/typeface pairs.
 * It also builds an effect scheme filled with three brushes, three pens, three effect styles and
 * three more brushes. These are passed to the five-argument constructor with mutable set to false.
 * Name, colour scheme and font scheme sit in private fields behind public getters with internal
 * setters, and Clone copies all three schemes into a new theme that is mutable.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using System.IO;
using System.Reflection;

namespace GrapeCity.Core
{
  public sealed partial class Theme : IExtensibleObject<Theme>
  {
    /// <summary>
    /// Every read runs the whole getter and returns a new Theme wrapping a new colour scheme and a
    /// new effect scheme, so changing one result leaves the next read untouched. The result is
    /// built as not mutable.
    /// </summary>
    private static Theme VaporTrailTheme
    {
      get
      {
        // Both colours here start from the same ARGB value and differ only in the luminance factor
        // applied to each. schemeColor2 later becomes the outer shadow colour of the third effect
        // style.
        SchemeColor schemeColor1 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor1.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.6000000238418579));
        SchemeColor schemeColor2 = SchemeColor.CreateArgbColor(-16777216);
        // The factor is applied before the colour goes into the OuterShadowEffect below, so the
        // shadow receives the modulated colour. 0.47999998927116394 is 0.48 held to single
        // precision, so an exact double comparison with 0.48 would not match.
        schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.47999998927116394));
        // One Scene3D is fully configured here, before the initializers below assign it to the
        // second and third effect styles. Both styles therefore get the same front orthographic
        // camera and the same three-point light from the top.
        Scene3D scene3D = new Scene3D();
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        scene3D._lightRig.Rig = LightRigType.ThreePoint;
        scene3D._lightRig.Direction = LightRigDirection.Top;
        // The twelve colours keep the order given: two system colours (arguments 26 and 24)
        // followed by ten ARGB values. Reordering them changes which position each colour fills.
        // The array size must equal the element count.
        ThemeColorScheme colorScheme = new ThemeColorScheme()
        {
          Name = "Vapor Trail",
          _c = new SchemeColor[12]
          {
            SchemeColor.CreateSystemColor(26),
            SchemeColor.CreateSystemColor(24),
            SchemeColor.CreateArgbColor(-12237499),
            SchemeColor.CreateArgbColor(-2434342),
            SchemeColor.CreateArgbColor(-2150872),
            SchemeColor.CreateArgbColor(-98278),
            SchemeColor.CreateArgbColor(-1458379),
            SchemeColor.CreateArgbColor(-8275134),
            SchemeColor.CreateArgbColor(-13449303),
            SchemeColor.CreateArgbColor(-11887652),
            SchemeColor.CreateArgbColor(-1027285),
            SchemeColor.CreateArgbColor(-816301)
          }
        };
        // Arguments come in two groups, each made of a typeface, two empty strings and a string
        // array. Each array alternates a script code with the typeface for that script, so "Arab"
        // followed by "Times New Roman" is one pair, and 60 entries make 30 pairs. The two arrays
        // differ for Arab, Hebr and Viet (Times New Roman vs Arial), Thai (Angsana New vs Cordia
        // New) and Khmr (MoolBoran vs DaunPenh). Adding a pair means raising the declared size to
        // 62.
        ThemeFontScheme fontScheme = ThemeFontScheme.Create("Vapor Trail", "Century Gothic", "", "", new string[60]
        {
          "Jpan",
          "ＭＳ Ｐゴシック",
          "Hang",
          "맑은 고딕",
          "Hans",
          "宋体",
          "Hant",
          "新細明體",
          "Arab",
          "Times New Roman",
          "Hebr",
          "Times New Roman",
          "Thai",
          "Angsana New",
          "Ethi",
          "Nyala",
          "Beng",
          "Vrinda",
          "Gujr",
          "Shruti",
          "Khmr",
          "MoolBoran",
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
          "Times New Roman",
          "Uigh",
          "Microsoft Uighur",
          "Geor",
          "Sylfaen"
        }, "Century Gothic", "", "", new string[60]
        {
          "Jpan",
          "ＭＳ Ｐゴシック",
          "Hang",
          "맑은 고딕",
          "Hans",
          "宋体",
          "Hant",
          "新細明體",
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
        });
        // The scheme is named after the theme. Its four arrays are filled by the assignments that
        // follow, each with exactly three entries.
        ThemeEffectScheme themeEffectScheme = new ThemeEffectScheme()
        {
          Name = "Vapor Trail"
        };
        // Three brushes: a solid fill of the untransformed PhColor, then two gradients at a 90
        // degree angle whose stops apply tint, saturation and luminance transforms to that same
        // PhColor.
        themeEffectScheme._d = new Brush[3]
        {
          new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          (Brush) new GradientBrush()
          {
            // RotateWithShape is set true on every gradient in this theme.
            RotateWithShape = true,
            GradientStops = new SchemeGradientStop[3]
            {
              new SchemeGradientStop()
              {
                // Stop positions run from 0 to 100000, so this gradient has stops at 0, at 52000
                // (just past halfway) and at 100000. Tint rises across the stops from 0.69 to 0.74
                // to 0.78. Only this first stop carries an Alpha transform.
                positionUnits = 0,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.6899999976158142 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.Alpha, Amount = 1.0 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.090000033378601 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
                })
              },
              new SchemeGradientStop()
              {
                positionUnits = 52000,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.7400000095367432 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0399999618530273 }
                })
              },
              new SchemeGradientStop()
              {
                positionUnits = 100000,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.7799999713897705 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 }
                })
              }
            },
            Angle = 90.0
          },
          (Brush) new GradientBrush()
          {
            // The second gradient has only two stops: a tinted colour at 0 and a shaded one at
            // 78000. No stop is placed at 100000.
            RotateWithShape = true,
            GradientStops = new SchemeGradientStop[2]
            {
              new SchemeGradientStop()
              {
                // This stop uses tint 0.96 with luminance x1.04. The 78000 stop switches to a
                // Shade transform with saturation x1.1.
                positionUnits = 0,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9599999785423279 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0399999618530273 }
                })
              },
              new SchemeGradientStop()
              {
                positionUnits = 78000,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 1.0 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.100000023841858 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 }
                })
              }
            },
            Angle = 90.0
          }
        };
        // Three line styles that differ only in width: 1.0, about 1.33 and 2.0. All are solid,
        // single, flat-capped, centred and drawn in the untransformed PhColor.
        themeEffectScheme._c = new Pen[3]
        {
          new Pen()
          {
            Width = 1.0,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 1.3333333730697632,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 2.0,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          }
        };
        // Three effect styles in rising order: no effects; no effects but the shared 3D scene;
        // then an outer shadow together with the same scene.
        themeEffectScheme._b = new global::EffectStyle[3]
        {
          new global::EffectStyle()
          {
            // EmptyArray<Effect>.Instance gives an effect list with zero entries instead of
            // leaving EffectList unset.
            EffectList = EmptyArray<Effect>.Instance
          },
          new global::EffectStyle()
          {
            // The scene configured at the top of the getter is attached here with an empty effect
            // list.
            EffectList = EmptyArray<Effect>.Instance,
            SceneProperties = scene3D
          },
          new global::EffectStyle()
          {
            EffectList = new Effect[1]
            {
              (Effect) new OuterShadowEffect()
              {
                // The shadow has radius 6 and distance 2 at direction 90 and is coloured with the
                // luminance-modulated schemeColor2. RotateWithShape and Alignment are left unset,
                // unlike the shadows in the other two themes.
                Radius = 6.0,
                Distance = 2.0,
                Direction = 90.0,
                Color = schemeColor2
              }
            },
            SceneProperties = scene3D
          }
        };
        // Three brushes: solid PhColor, a solid with tint 0.95 and saturation x1.7, and a
        // three-stop gradient at 90 degrees.
        themeEffectScheme._a = new Brush[3]
        {
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.949999988079071 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.7000000476837158 }
          })),
          (Brush) new GradientBrush()
          {
            RotateWithShape = true,
            GradientStops = new SchemeGradientStop[3]
            {
              new SchemeGradientStop()
              {
                // Across the three stops the Shade amount falls from 0.98 at 0 to 0.90 at 50000 to
                // 0.63 at 100000. Saturation runs 1.5, 1.3, 1.2.
                positionUnits = 0,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9300000071525574 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.9800000190734863 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0199999809265137 }
                })
              },
              new SchemeGradientStop()
              {
                positionUnits = 50000,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9800000190734863 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.8999999761581421 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2999999523162842 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0299999713897705 }
                })
              },
              new SchemeGradientStop()
              {
                positionUnits = 100000,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.6299999952316284 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2000000476837158 }
                })
              }
            },
            Angle = 90.0
          }
        };
        // The fifth argument, false, marks this built-in theme as not mutable, unlike the themes
        // produced by Clone.
        return new Theme(colorScheme, fontScheme, themeEffectScheme, "Vapor Trail", false);
      }
    }

    /// <summary>
    /// Builds the View theme in the same layout as Vapor Trail, with its own colours, fonts,
    /// lighting and effects. Each read again returns a new Theme.
    /// </summary>
    private static Theme ViewTheme
    {
      get
      {
        // The two colours start equal and are set apart by luminance factors 0.75 and 0.55. They
        // become the shadow colours of the second and third effect styles respectively.
        SchemeColor schemeColor1 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor1.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.75));
        SchemeColor schemeColor2 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.550000011920929));
        Scene3D scene3D = new Scene3D();
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        // The camera gets an explicit rotation with latitude, longitude and revolution all 0,
        // while Vapor Trail leaves the rotation as the Scene3D constructor sets it.
        scene3D._camera.Rotation = new Rotation()
        {
          _lat = 0,
          _lon = 0,
          _rev = 0
        };
        // Uses a bright-room light from the top left, where Vapor Trail uses a three-point light
        // from the top.
        scene3D._lightRig.Rig = LightRigType.BrightRoom;
        scene3D._lightRig.Direction = LightRigDirection.TopLeft;
        // All twelve colours here are ARGB values, while Vapor Trail and Wood Type start with two
        // system colours.
        ThemeColorScheme colorScheme = new ThemeColorScheme()
        {
          Name = "View",
          _c = new SchemeColor[12]
          {
            SchemeColor.CreateArgbColor(-16777216),
            SchemeColor.CreateArgbColor(-1),
            SchemeColor.CreateArgbColor(-12171702),
            SchemeColor.CreateArgbColor(-2698292),
            SchemeColor.CreateArgbColor(-9474188),
            SchemeColor.CreateArgbColor(-7165511),
            SchemeColor.CreateArgbColor(-5785719),
            SchemeColor.CreateArgbColor(-4610935),
            SchemeColor.CreateArgbColor(-7511180),
            SchemeColor.CreateArgbColor(-6589598),
            SchemeColor.CreateArgbColor(-9983297),
            SchemeColor.CreateArgbColor(-5525595)
          }
        };
        // Same layout as the other font schemes: two typeface groups, each with a 60-entry array
        // of 30 script/typeface pairs. The two arrays here differ only for Viet (Tahoma vs
        // Verdana).
        ThemeFontScheme fontScheme = ThemeFontScheme.Create("View", "Century Schoolbook", "", "", new string[60]
        {
          "Jpan",
          "ＭＳ ゴシック",
          "Hang",
          "맑은 고딕",
          "Hans",
          "宋体",
          "Hant",
          "新細明體",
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
        }, "Century Schoolbook", "", "", new string[60]
        {
          "Jpan",
          "ＭＳ ゴシック",
          "Hang",
          "맑은 고딕",
          "Hans",
          "宋体",
          "Hant",
          "新細明體",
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
        });
        // The scheme is filled by the four array assignments below.
        ThemeEffectScheme themeEffectScheme = new ThemeEffectScheme()
        {
          Name = "View"
        };
        // Unlike Vapor Trail, all three brushes are solids: plain PhColor, PhColor with tint 0.6
        // and saturation x1.2, and PhColor with shade 0.75 and saturation x1.6.
        themeEffectScheme._d = new Brush[3]
        {
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.6000000238418579 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2000000476837158 }
          })),
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.75 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.600000023841858 }
          }))
        };
        // Widths are 1.0, about 1.47 and about 1.8. Only the third pen transforms its colour,
        // using shade, alpha and saturation.
        themeEffectScheme._c = new Pen[3]
        {
          new Pen()
          {
            Width = 1.0,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 1.4666666984558105,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 1.7999999523162842,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
            {
              new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.949999988079071 },
              new ColorTransform() { ColorTransformType = ColorTransformType.Alpha, Amount = 0.949999988079071 },
              new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 }
            })),
            DashStyle = DashStyle.Solid
          }
        };
        // The second and third styles each carry one outer shadow at direction 90 plus the shared
        // scene. They differ in radius (about 5.33 vs 8) and in shadow colour (schemeColor1 vs
        // schemeColor2).
        themeEffectScheme._b = new global::EffectStyle[3]
        {
          new global::EffectStyle()
          {
            EffectList = EmptyArray<Effect>.Instance
          },
          new global::EffectStyle()
          {
            EffectList = new Effect[1]
            {
              (Effect) new OuterShadowEffect()
              {
                // RotateWithShape false and top-left alignment are set explicitly here, while the
                // Vapor Trail shadow leaves both unset.
                Radius = 5.333333492279053,
                Distance = 1.6,
                Direction = 90.0,
                Color = schemeColor1,
                RotateWithShape = false,
                Alignment = RectAlignment.TopLeft
              }
            },
            SceneProperties = scene3D
          },
          new global::EffectStyle()
          {
            EffectList = new Effect[1]
            {
              (Effect) new OuterShadowEffect()
              {
                Radius = 8.0,
                Distance = 1.600000023841858,
                Direction = 90.0,
                Color = schemeColor2,
                RotateWithShape = false,
                Alignment = RectAlignment.TopLeft
              }
            },
            SceneProperties = scene3D
          }
        };
        // The first two brushes match Vapor Trail's last array. The third is a two-stop gradient
        // that sets no Angle and instead gives FillToRect a Rectangle of 100000 on all four
        // arguments.
        themeEffectScheme._a = new Brush[3]
        {
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.949999988079071 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.7000000476837158 }
          })),
          (Brush) new GradientBrush()
          {
            RotateWithShape = true,
            GradientStops = new SchemeGradientStop[2]
            {
              new SchemeGradientStop()
              {
                // Both stops tint, shade and saturate PhColor. Shade drops from 0.98 at 0 to 0.78
                // at 100000, and saturation rises from x1.3 to x1.4.
                positionUnits = 0,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9399999976158142 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.9800000190734863 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2999999523162842 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0199999809265137 }
                })
              },
              new SchemeGradientStop()
              {
                positionUnits = 100000,
                stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
                {
                  new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9800000190734863 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.7799999713897705 },
                  new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.399999976158142 }
                })
              }
            },
            FillToRect = new Rectangle(100000.0, 100000.0, 100000.0, 100000.0)
          }
        };
        // Returned as not mutable, like the other built-in themes.
        return new Theme(colorScheme, fontScheme, themeEffectScheme, "View", false);
      }
    }

    /// <summary>
    /// Builds the Wood Type theme. Unlike the other two themes, two of its brushes are image
    /// brushes fed from an embedded resource, which is looked up again on every read.
    /// </summary>
    private static Theme WoodTypeTheme
    {
      get
      {
        // Both colours get the same 0.6 luminance factor. schemeColor2 becomes the outer shadow
        // colour in the third effect style.
        SchemeColor schemeColor1 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor1.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.6000000238418579));
        SchemeColor schemeColor2 = SchemeColor.CreateArgbColor(-16777216);
        schemeColor2.Apply(new ColorTransform(ColorTransformType.LuminanceModulation, 0.6000000238418579));
        Scene3D scene3D = new Scene3D();
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        scene3D._lightRig.Rig = LightRigType.ThreePoint;
        scene3D._lightRig.Direction = LightRigDirection.TopLeft;
        // The name must match the embedded resource name exactly, including its namespace prefix.
        // GetManifestResourceStream returns null when the executing assembly has no resource with
        // that name, and that null is what ImageBrush then receives.
        Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GrapeCity.Spreadsheet.Resources.Themes.WoodType.jpeg");
        // The brush wraps the stream, with null as the second argument, and is adjusted by the
        // steps that follow before it joins the effect scheme.
        ImageBrush imageBrush1 = new ImageBrush(manifestResourceStream, (string) null);
        imageBrush1.RotateWithShape = true;
        // The DuotoneEffect has to be assigned before the next two statements, because both set
        // FirstColor and SecondColor on _x.shadow.
        imageBrush1._x.shadow = new DuotoneEffect();
        // The first duotone colour combines tint 0.7 and shade 0.63 of PhColor. The second
        // combines tint 0.1 with saturation x1.5.
        imageBrush1._x.shadow.FirstColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
        {
          new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.699999988079071 },
          new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.6299999952316284 }
        });
        imageBrush1._x.shadow.SecondColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
        {
          new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.10000000149011612 },
          new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 }
        });
        // The tile has zero offsets, ratios that differ slightly (60000 horizontal vs 59000
        // vertical), no flipping and top-left alignment. The second brush repeats these tile
        // values exactly.
        imageBrush1.Tile.HorizontalOffset = 0L;
        imageBrush1.Tile.VerticalOffset = 0L;
        imageBrush1.Tile.HorizontalRatio = 60000;
        imageBrush1.Tile.VerticalRatio = 59000;
        imageBrush1.Tile.Alignment = RectAlignment.TopLeft;
        imageBrush1.Tile.Flip = TileFlipMode.None;
        imageBrush1.RotateWithShape = true;
        // This brush is built without a stream. It takes _x.hyperlink and _x.alignment from the
        // first brush and gets its own duotone colours below.
        ImageBrush imageBrush2 = new ImageBrush();
        imageBrush2._x.hyperlink = imageBrush1._x.hyperlink;
        imageBrush2._x.alignment = imageBrush1._x.alignment;
        imageBrush2.RotateWithShape = true;
        // A separate DuotoneEffect instance, so setting the colours here leaves the first brush's
        // duotone colours unchanged.
        imageBrush2._x.shadow = new DuotoneEffect();
        // Shade 0.36 with saturation x1.2, paired below with a second colour that applies tint 0.4
        // alone.
        imageBrush2._x.shadow.FirstColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
        {
          new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.36000001430511475 },
          new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2000000476837158 }
        });
        imageBrush2._x.shadow.SecondColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
        {
          new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.4000000059604645 }
        });
        imageBrush2.Tile.HorizontalOffset = 0L;
        imageBrush2.Tile.VerticalOffset = 0L;
        imageBrush2.Tile.HorizontalRatio = 60000;
        imageBrush2.Tile.VerticalRatio = 59000;
        imageBrush2.Tile.Alignment = RectAlignment.TopLeft;
        imageBrush2.Tile.Flip = TileFlipMode.None;
        imageBrush2.RotateWithShape = true;
        // As in Vapor Trail, two system colours (arguments 26 and 24) come first, followed by ten
        // ARGB values.
        ThemeColorScheme colorScheme = new ThemeColorScheme()
        {
          Name = "Wood Type",
          _c = new SchemeColor[12]
          {
            SchemeColor.CreateSystemColor(26),
            SchemeColor.CreateSystemColor(24),
            SchemeColor.CreateArgbColor(-9870236),
            SchemeColor.CreateArgbColor(-1448484),
            SchemeColor.CreateArgbColor(-2930665),
            SchemeColor.CreateArgbColor(-6607585),
            SchemeColor.CreateArgbColor(-6123926),
            SchemeColor.CreateArgbColor(-6987183),
            SchemeColor.CreateArgbColor(-7240571),
            SchemeColor.CreateArgbColor(-8037027),
            SchemeColor.CreateArgbColor(-3368704),
            SchemeColor.CreateArgbColor(-6903383)
          }
        };
        // Each array has 62 entries (31 pairs): "Grek" and "Cyrl", both Cambria, are added at the
        // front, and the list ends at "Uigh" without "Geor". The two arrays differ only for Hant
        // and Viet (Arial vs Times New Roman). The leading typeface also differs: Rockwell
        // Condensed in the first group and Rockwell in the second.
        ThemeFontScheme fontScheme = ThemeFontScheme.Create("Wood Type", "Rockwell Condensed", "", "", new string[62]
        {
          "Grek",
          "Cambria",
          "Cyrl",
          "Cambria",
          "Jpan",
          "HG明朝B",
          "Hang",
          "바탕",
          "Hans",
          "方正姚体",
          "Hant",
          "微軟正黑體",
          "Arab",
          "Times New Roman",
          "Hebr",
          "David",
          "Thai",
          "JasmineUPC",
          "Ethi",
          "Nyala",
          "Beng",
          "Vrinda",
          "Gujr",
          "Shruti",
          "Khmr",
          "MoolBoran",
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
          "Microsoft Uighur"
        }, "Rockwell", "", "", new string[62]
        {
          "Grek",
          "Cambria",
          "Cyrl",
          "Cambria",
          "Jpan",
          "HG明朝B",
          "Hang",
          "바탕",
          "Hans",
          "方正姚体",
          "Hant",
          "標楷體",
          "Arab",
          "Times New Roman",
          "Hebr",
          "David",
          "Thai",
          "JasmineUPC",
          "Ethi",
          "Nyala",
          "Beng",
          "Vrinda",
          "Gujr",
          "Shruti",
          "Khmr",
          "MoolBoran",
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
          "Times New Roman",
          "Uigh",
          "Microsoft Uighur"
        });
        ThemeEffectScheme themeEffectScheme = new ThemeEffectScheme()
        {
          Name = "Wood Type"
        };
        // Solid PhColor, followed by the two image brushes built above in that order.
        themeEffectScheme._d = new Brush[3]
        {
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          (Brush) imageBrush1,
          (Brush) imageBrush2
        };
        // Widths are about 0.67, 1.33 and 2.0, all drawn in the untransformed PhColor.
        themeEffectScheme._c = new Pen[3]
        {
          new Pen()
          {
            Width = 0.6666666865348816,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 1.3333333730697632,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 2.0,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          }
        };
        // No style here is given SceneProperties. The second style holds a soft edge of about
        // 1.33. The third holds an outer shadow followed by the same soft edge, so its effect list
        // has two entries.
        themeEffectScheme._b = new global::EffectStyle[3]
        {
          new global::EffectStyle()
          {
            EffectList = EmptyArray<Effect>.Instance
          },
          new global::EffectStyle()
          {
            EffectList = new Effect[1]
            {
              (Effect) new SoftEdgeEffect() { Radius = 1.3333333730697632 }
            }
          },
          new global::EffectStyle()
          {
            EffectList = new Effect[2]
            {
              (Effect) new OuterShadowEffect()
              {
                // The shadow has radius about 5.33 and distance 2 at direction 90, using
                // schemeColor2. It sets the same top-left alignment and RotateWithShape false as
                // the View shadows.
                Radius = 5.333333492279053,
                Distance = 2.0,
                Direction = 90.0,
                Color = schemeColor2,
                Alignment = RectAlignment.TopLeft,
                RotateWithShape = false
              },
              (Effect) new SoftEdgeEffect() { Radius = 1.3333333730697632 }
            }
          }
        };
        // The third entry is Brush.Empty, while the other two themes put a gradient in this
        // position.
        themeEffectScheme._a = new Brush[3]
        {
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          (Brush) new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.9700000286102295 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.5 }
          })),
          Brush.Empty
        };
        // Returned as not mutable, like the other built-in themes.
        return new Theme(colorScheme, fontScheme, themeEffectScheme, "Wood Type", false);
      }
    }

    /// <summary>
    /// Backing field for Name, set by the five-argument constructor and the internal Name setter.
    /// </summary>
    private string themeName;
    private ThemeColorScheme colorScheme;
    private ThemeFontScheme fontScheme;
    /// <summary>
    /// Holds the effect scheme given to the five-argument constructor. The one-argument constructor
    /// leaves it null.
    /// </summary>
    private ThemeEffectScheme effectSchemeValue;
    /// <summary>
    /// Taken from the constructors' mutable argument: false for the three built-in themes above,
    /// true for the result of Clone.
    /// </summary>
    private bool isMutable;

    /// <summary>The file's objectDefaults (spDef, lnDef, txDef), written back as read.</summary>
    internal ObjectDefaults extensionData;

    /// <summary>The theme's object defaults (<see cref="extensionData"/>) as the shape code reads them.</summary>
    internal ObjectDefaults _f => extensionData;

    /// <summary>The file's extraClrSchemeLst as its inner XML, written back as read.</summary>
    internal string sourceUri;

    /// <summary>The file's custClrLst: named custom colours.</summary>
    internal System.Collections.Generic.List<NamedColor> ExtraColorSchemes;

    /// <summary>
    /// The built-in themes pass mutable as false; a clone, a grayscale copy and the copy made by
    /// ChangeFontScheme/ChangeColorScheme are mutable.
    /// </summary>
    internal Theme(ThemeColorScheme colorScheme, ThemeFontScheme fontScheme, ThemeEffectScheme effectScheme, string name, bool mutable)
    {
      // Each scheme is stored as given, with no null check.
      this.colorScheme = colorScheme;
      this.fontScheme = fontScheme;
      this.effectSchemeValue = effectScheme;
      this.themeName = name;
      this.isMutable = mutable;
    }

    /// <summary>A theme with no schemes yet, for ThemeReader to fill from a theme part.</summary>
    internal Theme(bool mutable)
    {
      // Only isMutable is assigned here. themeName, colorScheme, fontScheme and effectSchemeValue
      // stay null until assigned, so Name, ColorScheme and FontScheme return null until then.
      this.isMutable = mutable;
    }

    /// <summary>
    /// Anyone can read the name, but only code inside this assembly can change it, through the
    /// internal setter.
    /// </summary>
    public string Name
    {
      get
      {
        return this.themeName;
      }
      internal set
      {
        this.themeName = value;
      }
    }

    /// <summary>
    /// Reads and writes the colorScheme field directly. The internal setter accepts any value, null
    /// included.
    /// </summary>
    public ThemeColorScheme ColorScheme
    {
      get
      {
        return this.colorScheme;
      }
      internal set
      {
        this.colorScheme = value;
      }
    }

    /// <summary>
    /// Reads and writes the fontScheme field directly. Clone calls Clone on the value this getter
    /// returns.
    /// </summary>
    public ThemeFontScheme FontScheme
    {
      get
      {
        return this.fontScheme;
      }
      internal set
      {
        this.fontScheme = value;
      }
    }

    /// <summary>
    /// Builds a mutable theme with the same name from clones of both schemes and a Copy of the
    /// effect scheme.
    /// </summary>
    public Theme Clone()
    {
      // extensionData, sourceUri and ExtraColorSchemes are not passed on. The five-argument
      // constructor never sets them, so in the new theme they hold their default value, null.
      return new Theme(this.ColorScheme.Clone(), this.FontScheme.Clone(), this.EffectScheme.Copy(), this.Name, true);
    }
  }
}
