/*
 * Builds two fixed themes, each returned by a private static property getter that creates every
 * part from scratch on every read. Each getter runs in the same order. It prepares two shadow
 * colors and a 3D scene, then fills a twelve-entry color scheme. Next it creates a font scheme
 * from two groups of face names with script/font lists. Last it assembles an effect scheme whose
 * four array fields each get three entries, and it hands all three schemes to the Theme
 * constructor. Apart from EmptyArray<Effect>.Instance and Brush.Empty, nothing is cached between
 * reads, so changing a returned theme does not change the next one.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using System;

namespace GrapeCity.Core
{
  public sealed partial class Theme : IExtensibleObject<Theme>
  {
    /// <summary>
    /// Returns a newly built "Damask" theme on every read. The schemes are filled in place and
    /// passed to the constructor as they stand, so every step below must finish before the final
    /// return.
    /// </summary>
    private static Theme DamaskTheme
    {
      get
      {
        // Shadow colors for the second and third effect styles below. Both start from the same
        // ARGB value and differ only in the alpha amount applied: 0.54 here and 0.76 for color2.
        // They are created first because the OuterShadowEffect initializers further down read
        // them.
        SchemeColor color1 = SchemeColor.CreateArgbColor(-16777216);
        color1.Apply(new ColorTransform(ColorTransformType.Alpha, 0.5400000214576721));
        SchemeColor color2 = SchemeColor.CreateArgbColor(-16777216);
        color2.Apply(new ColorTransform(ColorTransformType.Alpha, 0.7599999904632568));
        // This scene is attached only to the third effect style's SceneProperties. Its camera
        // preset and light rig are set through the _camera and _lightRig fields of this new
        // Scene3D.
        Scene3D scene3D = new Scene3D();
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        scene3D._lightRig.Rig = LightRigType.Balanced;
        scene3D._lightRig.Direction = LightRigDirection.Top;
        // The color scheme gets its name here and its entries in _c. The entries are two system
        // colors chosen by index, followed by ten fixed ARGB values.
        ThemeColorScheme themeColorScheme = new ThemeColorScheme();
        themeColorScheme.Name = "Damask";
        // The declared size 12 must equal the number of initializers, or the code does not
        // compile.
        themeColorScheme._c = new SchemeColor[12]
        {
          SchemeColor.CreateSystemColor(26),
          SchemeColor.CreateSystemColor(24),
          SchemeColor.CreateArgbColor(-14001281),
          SchemeColor.CreateArgbColor(-5514500),
          SchemeColor.CreateArgbColor(-6372028),
          SchemeColor.CreateArgbColor(-11485533),
          SchemeColor.CreateArgbColor(-11887412),
          SchemeColor.CreateArgbColor(-6658358),
          SchemeColor.CreateArgbColor(-3846287),
          SchemeColor.CreateArgbColor(-2188228),
          SchemeColor.CreateArgbColor(-9721382),
          SchemeColor.CreateArgbColor(-6243117)
        };
        // This is a second name for the same scheme object, not a copy. The constructor at the end
        // receives this alias, so whatever was set through themeColorScheme is what it gets.
        ThemeColorScheme themeColorScheme2 = themeColorScheme;
        // After the scheme name come two argument groups, each holding a primary face name, two
        // empty strings and a flat string array. Each array alternates a four-letter script tag
        // with a face name, so entries must be added or removed two at a time. A single missing
        // entry would make every later tag line up with the wrong kind of string.
        ThemeFontScheme themeFontScheme = ThemeFontScheme.Create("Damask", "Bookman Old Style", "", "", new string[]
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
        }, "Rockwell", "", "", new string[]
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
        // themeEffectScheme2 below refers to this same object. Fields set through either name end
        // up on the one effect scheme passed to the constructor.
        ThemeEffectScheme themeEffectScheme1 = new ThemeEffectScheme();
        themeEffectScheme1.Name = "Damask";
        ThemeEffectScheme themeEffectScheme2 = themeEffectScheme1;
        // Slot 0 is a solid brush in the PhColor theme color. Slots 1 and 2 start null and are
        // filled by the two gradient blocks that follow, before the array is stored in _d.
        Brush[] brushArray1 = new Brush[3]
        {
          new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          null,
          null
        };
        // brushArray2 and brushArray3 are aliases of brushArray1, and index1 and index2 are just
        // the slot numbers 1 and 2. So brushArray2[index1] writes slot 1 of the very array that
        // later goes into _d.
        Brush[] brushArray2 = brushArray1;
        int index1 = 1;
        // First gradient: both stops take PhColor and change it with a tint plus saturation and
        // luminance modulation. The start stop uses a 0.48 tint and the end stop uses a 0.78 tint.
        // Stop positions here run from 0 to 100000.
        GradientBrush gradientBrush = new GradientBrush();
        gradientBrush.RotateWithShape = true;
        gradientBrush.GradientStops = new SchemeGradientStop[2]
        {
          new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.47999998927116394 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0499999523162842 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
          }) },
          new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.7799999713897705 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.090000033378601 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 }
          }) }
        };
        // Both gradients in this getter use an angle of 90.0 and set RotateWithShape to true.
        gradientBrush.Angle = 90.0;
        // The brush must be stored before gradientBrush is reassigned. The array keeps this
        // object, so the next block has to create a new GradientBrush rather than edit this one,
        // or slot 1 would change along with it.
        brushArray2[index1] = gradientBrush;
        Brush[] brushArray3 = brushArray1;
        int index2 = 2;
        gradientBrush = new GradientBrush();
        gradientBrush.RotateWithShape = true;
        // Three stops: the start is tinted 0.94, while the stop at 69000 and the end stop are
        // shaded 0.86 and 0.72 with the same 1.3 saturation modulation. The last two stops differ
        // only in shade and luminance amount.
        gradientBrush.GradientStops = new SchemeGradientStop[3]
        {
          new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9399999976158142 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.0 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0399999618530273 }
          }) },
          new SchemeGradientStop() { positionUnits = 69000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.8600000143051147 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2999999523162842 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0199999809265137 }
          }) },
          new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.7200000286102295 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.2999999523162842 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 }
          }) }
        };
        gradientBrush.Angle = 90.0;
        brushArray3[index2] = gradientBrush;
        // _d receives the array with all three slots now set. Writing it through
        // themeEffectScheme2 is the same as writing through themeEffectScheme1.
        themeEffectScheme2._d = brushArray1;
        // _c gets three pens that match in every property but width. All are single, solid,
        // flat-capped, centered and in PhColor, with widths rising through 1.333, 2.0 and 2.667.
        themeEffectScheme1._c = new Pen[3]
        {
          new Pen()
          {
            Width = 1.3333333730697632,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 2.0,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 2.6666667461395264,
            LineCap = LineCap.Flat,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          }
        };
        // _b holds three effect styles. The first has no effects and uses the shared empty array.
        // The second has an outer shadow in color1 with radius 5.33, distance 4 and a 0.96
        // vertical scaling factor. The third has a shadow in color2 with radius 8 and center
        // alignment, plus the 3D scene built at the top.
        themeEffectScheme1._b = new global::EffectStyle[3]
        {
          new global::EffectStyle() { EffectList = EmptyArray<Effect>.Instance },
          new global::EffectStyle() { EffectList = new Effect[1]
          {
            new OuterShadowEffect() { Radius = 5.333333492279053, Distance = 4.0, Direction = 90.0, VerticalScalingFactor = 0.96, RotateWithShape = false, Color = color1 }
          } },
          new global::EffectStyle() { EffectList = new Effect[1]
          {
            new OuterShadowEffect() { Radius = 8.0, Distance = 4.0, Direction = 90.0, RotateWithShape = false, Color = color2, Alignment = RectAlignment.Center }
          }, SceneProperties = scene3D }
        };
        // _a holds a plain PhColor brush, then a PhColor brush tinted 0.95 with saturation
        // modulated by 1.7. Its third entry is Brush.Empty rather than null, unlike the temporary
        // null slots of the _d array.
        themeEffectScheme1._a = new Brush[3]
        {
          new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[2]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.949999988079071 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.7000000476837158 }
          })),
          Brush.Empty
        };
        // The name passed here matches the names set on the color, font and effect schemes. The
        // last argument is false for both themes in this file.
        return new Theme(themeColorScheme2, themeFontScheme, themeEffectScheme1, "Damask", false);
      }
    }

    /// <summary>
    /// Follows the same build order as Damask with its own values. The easy-to-miss differences are
    /// the Scaled flags on the _d gradients, the round pen caps, the darkened first pen and the
    /// gradient-filled _a array with a circular path gradient in slot 2.
    /// </summary>
    private static Theme DividendTheme
    {
      get
      {
        // Same pattern as Damask's shadow colors, with alpha amounts of 0.55 and 0.60.
        SchemeColor color1 = SchemeColor.CreateArgbColor(-16777216);
        color1.Apply(new ColorTransform(ColorTransformType.Alpha, 0.550000011920929));
        SchemeColor color2 = SchemeColor.CreateArgbColor(-16777216);
        color2.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6000000238418579));
        Scene3D scene3D = new Scene3D();
        scene3D._camera.Preset = PresetCamera.OrthographicFront;
        // Uses a ThreePoint rig lit from the top left, where Damask uses a Balanced rig from the
        // top.
        scene3D._lightRig.Rig = LightRigType.ThreePoint;
        scene3D._lightRig.Direction = LightRigDirection.TopLeft;
        ThemeColorScheme themeColorScheme = new ThemeColorScheme();
        themeColorScheme.Name = "Dividend";
        // Again two system colors by index, followed by ten fixed ARGB values in _c.
        themeColorScheme._c = new SchemeColor[12]
        {
          SchemeColor.CreateSystemColor(26),
          SchemeColor.CreateSystemColor(24),
          SchemeColor.CreateArgbColor(-12763843),
          SchemeColor.CreateArgbColor(-1315861),
          SchemeColor.CreateArgbColor(-11725772),
          SchemeColor.CreateArgbColor(-7327389),
          SchemeColor.CreateArgbColor(-5098933),
          SchemeColor.CreateArgbColor(-6905945),
          SchemeColor.CreateArgbColor(-10047026),
          SchemeColor.CreateArgbColor(-12557923),
          SchemeColor.CreateArgbColor(-8224126),
          SchemeColor.CreateArgbColor(-5921371)
        };
        ThemeColorScheme themeColorScheme2 = themeColorScheme;
        // Both groups here share the same primary face name and identical array contents, which
        // open with two extra tag pairs, Grek and Cyrl, not found in Damask. The two arrays are
        // still separate objects, so editing one literal leaves the other as it is.
        ThemeFontScheme themeFontScheme = ThemeFontScheme.Create("Dividend", "Gill Sans MT", "", "", new string[]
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
        }, "Gill Sans MT", "", "", new string[]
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
        // Built the same way as in Damask. themeEffectScheme2, 3 and 4 below are all aliases of
        // this one object.
        ThemeEffectScheme themeEffectScheme1 = new ThemeEffectScheme();
        themeEffectScheme1.Name = "Dividend";
        ThemeEffectScheme themeEffectScheme2 = themeEffectScheme1;
        // Slots 1 and 2 start null and are filled through the aliases brushArray2 and brushArray3
        // before _d is set.
        Brush[] brushArray1 = new Brush[3]
        {
          new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          null,
          null
        };
        Brush[] brushArray2 = brushArray1;
        int index1 = 1;
        GradientBrush gradientBrush = new GradientBrush();
        gradientBrush.RotateWithShape = true;
        // The start stop combines tint 0.68 with alpha 0.9, so only the start color gets an alpha
        // transform. A luminance modulation of 1.0 multiplies luminance by one and leaves it as it
        // was.
        gradientBrush.GradientStops = new SchemeGradientStop[2]
        {
          new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.6800000071525574 },
            new ColorTransform() { ColorTransformType = ColorTransformType.Alpha, Amount = 0.8999999761581421 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.0 }
          }) },
          new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[2]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.8999999761581421 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.949999988079071 }
          }) }
        };
        gradientBrush.Angle = 90.0;
        // Scaled is set to true on this brush and false on the next one. The Damask gradients
        // never set it.
        gradientBrush.Scaled = true;
        brushArray2[index1] = gradientBrush;
        Brush[] brushArray3 = brushArray1;
        int index2 = 2;
        // A new GradientBrush is needed here so that the brush already stored in slot 1 is left
        // untouched.
        gradientBrush = new GradientBrush();
        gradientBrush.RotateWithShape = true;
        // This gradient's end stop sits at 84000, not 100000. Its stops therefore span 0 to 84000.
        gradientBrush.GradientStops = new SchemeGradientStop[2]
        {
          new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[2]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.9800000190734863 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
          }) },
          new SchemeGradientStop() { positionUnits = 84000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[2]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.8999999761581421 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.8799999952316284 }
          }) }
        };
        gradientBrush.Angle = 90.0;
        gradientBrush.Scaled = false;
        brushArray3[index2] = gradientBrush;
        // _d is set now, and the same gradientBrush variable is reused later for the _a gradients.
        // The stored brushes are unaffected because each later block starts from a new
        // GradientBrush.
        themeEffectScheme2._d = brushArray1;
        // Another alias of the same effect scheme, used only to set _c and _b.
        ThemeEffectScheme themeEffectScheme3 = themeEffectScheme1;
        // All three pens use round caps. Only the first one changes PhColor, with a luminance
        // modulation of 0.9. Widths rise through 1.333, 2.333 and 2.667.
        Pen[] penArray1 = new Pen[3]
        {
          new Pen()
          {
            Width = 1.3333333730697632,
            LineCap = LineCap.Round,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[1]
            {
              new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.8999999761581421 }
            })),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 2.3333332538604736,
            LineCap = LineCap.Round,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          },
          new Pen()
          {
            Width = 2.6666667461395264,
            LineCap = LineCap.Round,
            Style = LineStyle.Single,
            Alignment = PenAlignment.Center,
            Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
            DashStyle = DashStyle.Solid
          }
        };
        themeEffectScheme3._c = penArray1;
        // The shadows are color1 with radius 4, distance 2.667 and direction 90, then color2 with
        // radius 9.333, distance 4 and direction 84 plus the 3D scene. Unlike Damask, neither sets
        // a vertical scaling factor or an alignment.
        themeEffectScheme3._b = new global::EffectStyle[3]
        {
          new global::EffectStyle() { EffectList = EmptyArray<Effect>.Instance },
          new global::EffectStyle() { EffectList = new Effect[1]
          {
            new OuterShadowEffect() { Radius = 4.0, Distance = 2.6666667461395264, Direction = 90.0, RotateWithShape = false, Color = color1 }
          } },
          new global::EffectStyle() { EffectList = new Effect[1]
          {
            new OuterShadowEffect() { Radius = 9.333333015441895, Distance = 4.0, Direction = 84.0, RotateWithShape = false, Color = color2 }
          }, SceneProperties = scene3D }
        };
        // _a is filled the same way as _d. brushArray4 is a fresh array whose slots 1 and 2 start
        // null and are written through the aliases brushArray5 and brushArray6.
        ThemeEffectScheme themeEffectScheme4 = themeEffectScheme1;
        Brush[] brushArray4 = new Brush[3]
        {
          new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
          null,
          null
        };
        Brush[] brushArray5 = brushArray4;
        int index3 = 1;
        gradientBrush = new GradientBrush();
        gradientBrush.RotateWithShape = true;
        // Two stops, ending at 88000. The end color is shaded 0.9, with saturation modulated by
        // 1.1 and luminance by 0.88.
        gradientBrush.GradientStops = new SchemeGradientStop[2]
        {
          new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[2]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.8999999761581421 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
          }) },
          new SchemeGradientStop() { positionUnits = 88000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.8999999761581421 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.100000023841858 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.8799999952316284 }
          }) }
        };
        // Only this _a gradient sets an angle. The slot 2 gradient below is shaped by a path shade
        // instead.
        gradientBrush.Angle = 90.0;
        brushArray5[index3] = gradientBrush;
        Brush[] brushArray6 = brushArray4;
        int index4 = 2;
        gradientBrush = new GradientBrush();
        gradientBrush.RotateWithShape = true;
        // Same start stop as slot 1; the end stop sits at 100000 with shade 0.98 and luminance
        // modulation 0.86.
        gradientBrush.GradientStops = new SchemeGradientStop[2]
        {
          new SchemeGradientStop() { positionUnits = 0, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[2]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Tint, Amount = 0.8999999761581421 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.100000023841858 }
          }) },
          new SchemeGradientStop() { positionUnits = 100000, stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform[3]
          {
            new ColorTransform() { ColorTransformType = ColorTransformType.Shade, Amount = 0.9800000190734863 },
            new ColorTransform() { ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.100000023841858 },
            new ColorTransform() { ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.8600000143051147 }
          }) }
        };
        // This is the only gradient in the file that sets no Angle. It uses PathShadeType.Circle
        // with a FillToRect rectangle of 50000, 50000, 100000, 100000 as passed.
        gradientBrush.PathShadeType = PathShadeType.Circle;
        gradientBrush.FillToRect = new Rectangle(50000.0, 50000.0, 100000.0, 100000.0);
        brushArray6[index4] = gradientBrush;
        themeEffectScheme4._a = brushArray4;
        // The theme is built from the alias themeColorScheme2 and the effect scheme under its
        // first name. Every alias used above points to these same objects.
        return new Theme(themeColorScheme2, themeFontScheme, themeEffectScheme1, "Dividend", false);
      }
    }
  }
}
