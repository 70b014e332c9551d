/*
 * Builds three preset themes, Integral, Ion and Ion Boardroom, each returned by a private static
 * property of the partial Theme class. Each property assembles a color scheme, a font scheme and
 * an effect scheme and passes them to the Theme constructor together with the theme's name and
 * false. Each getter first prepares two translucent shadow colors and a 3D scene in locals, then
 * hands them to the effect scheme, where the scene is attached only to the last effect style.
 * Every read builds a fresh object graph, apart from the static values EmptyArray<Effect>.Instance
 * and Brush.Empty. Ion and Ion Boardroom share the same fonts, pens and effects, and differ only
 * in their names, their color values and one gradient fill.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using LightRigDirection = GrapeCity.Spreadsheet.Drawing.LightRigDirection;
using LightRigType = GrapeCity.Spreadsheet.Drawing.LightRigType;
using Scene3D = GrapeCity.Spreadsheet.Drawing.Scene3D;

namespace GrapeCity.Core
{
	public sealed partial class Theme : IExtensibleObject<Theme>
	{
		/// <summary>
		/// Integral uses a flat light from the top, shadow alphas of 0.5 and 0.6, and the same
		/// typeface and script list for both font groups. Its two gradient fills are circle-shaded,
		/// and its pens have flat caps.
		/// </summary>
		static private Theme Integral
		{
			// Nothing is cached, so each read rebuilds every array below and returns a distinct
			// Theme instance. A caller that changes the returned theme therefore does not affect
			// the next read.
			get
			{
				// Both shadow colors start from the same ARGB value and differ only in the alpha
				// transform applied to each. softShadow feeds the second effect style and
				// strongShadow the third.
				SchemeColor softShadow = SchemeColor.CreateArgbColor(-16777216);
				// This has to run before the return expression, because the shadow effect
				// initializers below read softShadow and need it to already carry its 0.5 alpha.
				softShadow.Apply(new ColorTransform(ColorTransformType.Alpha, 0.5d));
				SchemeColor strongShadow = SchemeColor.CreateArgbColor(-16777216);
				// The strong shadow gets the higher alpha, 0.6, and is paired below with the
				// larger shadow radius and distance.
				strongShadow.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6f));
				// The scene is configured through its _camera and _lightRig fields. It is then
				// attached as SceneProperties to the third effect style only; the first two effect
				// styles get no scene.
				Scene3D scene = new Scene3D();
				scene._camera.Preset = PresetCamera.OrthographicFront;
				// Integral uses a Flat rig lit from Top. Both Ion themes keep the same
				// orthographic front camera but switch to a ThreePoint rig from TopLeft.
				scene._lightRig.Rig = LightRigType.Flat;
				scene._lightRig.Direction = LightRigDirection.Top;
				// The theme name appears four times in each getter: as the color scheme Name, as
				// the first ThemeFontScheme.Create argument, as the effect scheme Name, and as the
				// Theme constructor argument. Renaming a theme means changing all four. The color
				// array is positional, with twelve entries: two system colors by index 26 and 24,
				// then ten ARGB values. Each font array alternates a four-letter script code with
				// a typeface name, so any addition needs both halves of the pair. Integral passes
				// the same 32-pair list to both groups, and only this list includes Grek and Cyrl.
				return new Theme(new ThemeColorScheme
				{
					Name = "Integral",
					_c = new SchemeColor[] {
						  SchemeColor.CreateSystemColor(26)
						, SchemeColor.CreateSystemColor(24)
						, SchemeColor.CreateArgbColor(-13411468)
						, SchemeColor.CreateArgbColor(-2104347)
						, SchemeColor.CreateArgbColor(-14897692)
						, SchemeColor.CreateArgbColor(-14253114)
						, SchemeColor.CreateArgbColor(-14168361)
						, SchemeColor.CreateArgbColor(-12404073)
						, SchemeColor.CreateArgbColor(-12679085)
						, SchemeColor.CreateArgbColor(-10312801)
						, SchemeColor.CreateArgbColor(-9724123)
						, SchemeColor.CreateArgbColor(-5084414)
					}
				}, ThemeFontScheme.Create(
					"Integral",
					"Tw Cen MT Condensed",  "", "", 
						new string[] { 
						"Grek","Calibri", 
						"Cyrl","Calibri",
						"Jpan", "メイリオ", 
						"Hang", "HY얕은샘물M", 
						"Hans", "华文仿宋", 
						"Hant", "微軟正黑體", 
						"Arab", "Arial",     
						"Hebr","Levenim MT",
						"Thai", "FreesiaUPC",    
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
						"Viet","Tahoma",            
						"Uigh","Microsoft Uighur",  
						"Geor","Sylfaen" 
					}, 
					"Tw Cen MT Condensed",  "", "",
					new string[] { 
						"Grek","Calibri", 
						"Cyrl","Calibri",
						"Jpan", "メイリオ", 
						"Hang", "HY얕은샘물M", 
						"Hans", "华文仿宋", 
						"Hant", "微軟正黑體", 
						"Arab", "Arial",    
						"Hebr","Levenim MT",
						"Thai", "FreesiaUPC",    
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
						"Viet","Tahoma",            
						"Uigh","Microsoft Uighur",  
						"Geor","Sylfaen" 
					}
				),
				new ThemeEffectScheme
				{
					Name = "Integral",
					_d = new Brush[] { 
							new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							new GradientBrush 
							{
								RotateWithShape = true,
								GradientStops = new[] { 
									new SchemeGradientStop 
									{ 
										// Every gradient in this file has exactly two stops, one
										// at position 0 and one at 100000. Adding a middle stop
										// means choosing a position between those two values.
										positionUnits = 0, 
										stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[] {
												new ColorTransform { 
													// A stop's transforms are listed in order and
													// applied on top of PhColor. This start stop differs
													// from the end stop in two ways: tint (0.83 here
													// versus 0.61) and saturation modulation (1 here
													// versus 1.5). Luminance modulation is 1 in both
													// stops.
													ColorTransformType = ColorTransformType.Tint, 
													Amount = 0.83f 
												},
												new ColorTransform { 
													ColorTransformType = ColorTransformType.SaturationModulation, 
													Amount = 1.000000 
												},
												new ColorTransform { 
													ColorTransformType = ColorTransformType.LuminanceModulation, 
													Amount = 1.000000 
												} })
									},
									new SchemeGradientStop { 
										positionUnits = 100000, 
										stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[] {
												new ColorTransform { 
													// The PathShadeType.Circle setting further down
													// makes this gradient circle-shaded rather than
													// driven by an Angle. FillToRect sets all four of
													// its values to 100000, the same number used as the
													// end stop position.
													ColorTransformType = ColorTransformType.Tint, 
													Amount = 0.61f 
												},
												new ColorTransform { 
													ColorTransformType = ColorTransformType.SaturationModulation, 
													Amount = 1.500000 
												},
												new ColorTransform { 
													ColorTransformType = ColorTransformType.LuminanceModulation, 
													Amount = 1.000000 
												} })
									},
								},
								PathShadeType = PathShadeType.Circle,
								FillToRect = new Rectangle(
									100000d,100000d,
									100000d,100000d
								),
							},       
							  new GradientBrush() {
								RotateWithShape = true,
								GradientStops = new[] { 
									new SchemeGradientStop { 
										// This second gradient repeats the first one's layout but
										// adds a Shade transform to each stop. The start stop has
										// Tint 1 and Shade 0.85; the end stop has Tint 0.9, Shade
										// 1 and saturation modulation 1.5. It reuses the circle
										// shading and the same FillToRect.
										positionUnits = 0, 
										stopColor = SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, new[] {
											new ColorTransform { 
												// With Tint at 1, the start stop's visible change
												// from PhColor comes from the 0.85 shade alone. The
												// two modulation entries after it also carry 1.
												ColorTransformType = ColorTransformType.Tint, 
												Amount = 1.000000 
											},
											new ColorTransform { 
												ColorTransformType = ColorTransformType.Shade, 
												Amount = 0.85f 
											},
											new ColorTransform { 
												ColorTransformType = ColorTransformType.SaturationModulation, 
												Amount = 1.000000 
											},
											new ColorTransform { 
												ColorTransformType = ColorTransformType.LuminanceModulation, 
												Amount = 1.000000 
											} })
									},
									new SchemeGradientStop { 
										positionUnits = 100000, 
										stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[] {
											new ColorTransform { 
												// The end stop moves the darkening out of the shade
												// (now 1) and into a 0.9 tint. It also raises
												// saturation modulation to 1.5, the same end-stop
												// value the first gradient uses.
												ColorTransformType = ColorTransformType.Tint, 
												Amount = 0.9f 
											},
											new ColorTransform { 
												ColorTransformType = ColorTransformType.Shade, 
												Amount = 1.000000 
											},
											new ColorTransform { 
												ColorTransformType = ColorTransformType.SaturationModulation, 
												Amount = 1.500000 
											},
											new ColorTransform { 
												ColorTransformType = ColorTransformType.LuminanceModulation, 
												Amount = 1.000000 
											} })
									},
								},
								PathShadeType = PathShadeType.Circle,
								FillToRect = new Rectangle(
									100000d,100000d,
									100000d,100000d
								),
							},  
					},
					_c = new[] { 
						new Pen 
						{ 
							// The three pens share cap, style, alignment, dash and a solid PhColor
							// brush, and differ only in width: 1, about 1.67, then 2. Both Ion
							// themes instead use round caps with widths 1, 2 and 3.
							Width = 1, LineCap = LineCap.Flat, 
							Style = LineStyle.Single, Alignment = PenAlignment.Center,
							Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							DashStyle = DashStyle.Solid
						},
						new Pen 
						{ 
							Width = 1.6666666269302368, LineCap = LineCap.Flat, 
							Style = LineStyle.Single, Alignment = PenAlignment.Center,
							Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							DashStyle = DashStyle.Solid
						},
						new Pen 
						{ 
							Width = 2, LineCap = LineCap.Flat, 
							Style = LineStyle.Single, Alignment = PenAlignment.Center,
							Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							DashStyle = DashStyle.Solid
						}
					},
					_b = new[]{
						new global::EffectStyle{EffectList = EmptyArray<Effect>.Instance },
						new global::EffectStyle{EffectList = new Effect[]{
											new OuterShadowEffect
											{
												// The first effect style carries an empty list. The
												// second has one outer shadow with radius about
												// 5.33, distance about 1.33, direction 90 and the
												// soft color. Only Integral sets Alignment to
												// Center; the Ion shadows leave Alignment unset.
												Radius = 5.333333492279053d,
												Distance = 1.3333333730697632d,
												Direction = 90d,
												RotateWithShape = false,
												Color = softShadow,
												Alignment  = RectAlignment.Center
											},
										}
									},
						new global::EffectStyle{ EffectList = new Effect[]{
											new OuterShadowEffect
											{
												// The third style's shadow grows to radius 8 and
												// distance about 2.67 and uses strongShadow. It is
												// the only style here that carries SceneProperties.
												Radius = 8,
												Distance = 2.6666667461395264d,
												Direction = 90d,
												RotateWithShape = false,
												Color = strongShadow,
												Alignment  = RectAlignment.Center
											}
										}, 
									SceneProperties = scene
						}
					},
					_a = new Brush[]{
						new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
						new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[] {
							new ColorTransform 
							{ 
								// The second _a entry in Integral is a solid brush. It applies
								// Tint 0.95, Shade 0.85 and SaturationModulation 1.25 to PhColor.
								// Both Ion themes put a circle-shaded gradient in this slot
								// instead, and all three themes end _a with Brush.Empty.
								ColorTransformType =ColorTransformType.Tint, Amount = 0.95f 
							}, 
							new ColorTransform 
							{
								ColorTransformType = ColorTransformType.Shade, Amount = 0.85f 
							},
							new ColorTransform
							{
								ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.25d
							} })),
						Brush.Empty
					}
				}, "Integral", false);
			}

		}

		/// <summary>
		/// Ion keeps Integral's overall layout but changes several details: the scene uses a
		/// ThreePoint rig from TopLeft, the soft shadow alpha drops to 0.45, the _d gradients are
		/// driven by angle and the pens have round caps.
		/// </summary>
		static private Theme Ion
		{
			// Ion's getter also rebuilds everything on each read, exactly as Integral's does.
			get
			{
				// This soft alpha, 0.45, is lower than Integral's 0.5; strongShadow stays at 0.6.
				SchemeColor softShadow = SchemeColor.CreateArgbColor(-16777216);
				softShadow.Apply(new ColorTransform(ColorTransformType.Alpha, 0.45f));
				SchemeColor strongShadow = SchemeColor.CreateArgbColor(-16777216);
				strongShadow.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6f));
				// Ion's scene differs from Integral's only in rig type and light direction; the
				// camera preset is the same.
				Scene3D scene = new Scene3D();
				scene._camera.Preset = PresetCamera.OrthographicFront;
				scene._lightRig.Rig = LightRigType.ThreePoint;
				scene._lightRig.Direction = LightRigDirection.TopLeft;
				// The color array has the same shape as Integral's: system colors 26 and 24 first,
				// then ten ARGB values. Both font groups use one typeface, and each list has 30
				// pairs. The two lists match except at Arab, Hebr, Thai, Khmr and Viet, where the
				// first group and the second group name different typefaces.
				return new Theme (new ThemeColorScheme
				{
					Name = "Ion",
					_c = new SchemeColor[] {
						 SchemeColor.CreateSystemColor(26)
						,SchemeColor.CreateSystemColor(24)
						,SchemeColor.CreateArgbColor(-14790315) 
						,SchemeColor.CreateArgbColor(-1315861) 
						,SchemeColor.CreateArgbColor(-5237485) 
						,SchemeColor.CreateArgbColor(-1416430) 
						,SchemeColor.CreateArgbColor(-1657047) 
						,SchemeColor.CreateArgbColor(-9786224) 
						,SchemeColor.CreateArgbColor(-11238246) 
						,SchemeColor.CreateArgbColor(-6398309) 
						,SchemeColor.CreateArgbColor(-10960454) 
						,SchemeColor.CreateArgbColor(-6422581) 
					}
				}, ThemeFontScheme.Create (
					"Ion"
					,"Century Gothic", "", "",  
						new string[] {
							"Jpan", "メイリオ", 
							"Hang", "맑은 고딕", 
							"Hans", "宋体", 
							"Hant", "新細明體", 
							"Arab", "Times New Roman",  
							"Hebr","Times New Roman",
							"Thai", "Angsana New",    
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
					"Century Gothic",  "", "",
					new string[] { 
						"Jpan", "メイリオ", 
						"Hang", "맑은 고딕", 
						"Hans", "宋体", 
						"Hant", "新細明體", 
						"Arab", "Arial",    
						"Hebr","Arial",
						"Thai", "Cordia New",    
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
				),
				new ThemeEffectScheme
				{
					Name = "Ion",
					_d = new Brush[] { 
						new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
						new GradientBrush 
						{ 
							RotateWithShape = true,
							GradientStops = new []{
								new SchemeGradientStop 
								{ 
									// Both _d gradients in Ion set Angle = 90 and leave
									// PathShadeType and FillToRect unset. This is unlike
									// Integral's circle-shaded fills.
									positionUnits = 0,
									stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[] { new ColorTransform 
									{
										// The start stop lightens PhColor with Tint 0.64 and then
										// applies LuminanceModulation 1.18.
										ColorTransformType = ColorTransformType.Tint, Amount = 0.64f
									}, new ColorTransform 
									{
										ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.18f 
									} })
								},
								new SchemeGradientStop 
								{ 
									positionUnits = 100000,
									stopColor = SchemeColor.CreateThemeColor(
										SchemeThemeColors.PhColor, new[] {
										new ColorTransform 
										{
											// The end stop places an Alpha transform with Amount 1
											// between its Tint 0.92 and its LuminanceModulation
											// 1.10. The stop keeps the same order as the other
											// lists: tint first, luminance modulation last.
											ColorTransformType = ColorTransformType.Tint, Amount = 0.92f 
										}, new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.Alpha, Amount = 1.000000 
										}, new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.10 
										} })
								}
							},
							Angle = 90d
						},       
						new GradientBrush 
						{ 
							RotateWithShape = true,
							GradientStops = new []{
								new SchemeGradientStop 
								{ 
									// The second gradient goes from a lighter start toward a
									// darker end, with the same angle and two stop positions as
									// the first.
									positionUnits = 0,
									stopColor = SchemeColor.CreateThemeColor(
										SchemeThemeColors.PhColor, new[] {
										new ColorTransform 
										{ 
											// The start stop applies Tint 0.98 and then
											// LuminanceModulation 1.14.
											ColorTransformType = ColorTransformType.Tint, Amount = 0.98f 
										}, new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.14f 
										} })
								},
								new SchemeGradientStop 
								{ 
									positionUnits = 100000,
									stopColor = SchemeColor.CreateThemeColor(
										SchemeThemeColors.PhColor, new[] {
										new ColorTransform 
										{ 
											// The end stop uses a 0.9 Shade with no Tint, followed
											// by LuminanceModulation 0.84. It is the only _d end
											// stop in this file that shades without tinting.
											ColorTransformType = ColorTransformType.Shade, Amount = 0.9f 
										}, new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.84f 
										} })
								}
							},
							Angle = 90d
						}
					},
					_c = new[] { 
						new Pen 
						{ 
							// The pen widths step 1, 2 and 3 with round caps. Ion Boardroom
							// repeats these three pens exactly.
							Width = 1, LineCap = LineCap.Round, 
							Style = LineStyle.Single, 
							Alignment = PenAlignment.Center,
							Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							DashStyle = DashStyle.Solid
						},
						new Pen 
						{ 
							Width = 2, LineCap = LineCap.Round, 
							Style = LineStyle.Single, 
							Alignment = PenAlignment.Center,
							Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							DashStyle = DashStyle.Solid
						},
						new Pen 
						{ 
							Width = 3, LineCap = LineCap.Round, 
							Style = LineStyle.Single, 
							Alignment = PenAlignment.Center,
							Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							DashStyle = DashStyle.Solid
						}
					},
					_b = new[]{
						new global::EffectStyle{EffectList = EmptyArray<Effect>.Instance },
						new global::EffectStyle{
							// The first effect style still holds the shared empty list, and this
							// second style holds one outer shadow.
							EffectList = new Effect[]{
								new OuterShadowEffect
								{
									// The soft shadow has radius 4 and distance about 2.67, with
									// direction 90 and RotateWithShape false. Alignment is left
									// unset here.
									Radius = 4,
									Distance = 2.6666667461395264d,
									Direction = 90d,
									RotateWithShape = false,
									Color = softShadow
								}  
							} 
						},
						new global::EffectStyle { 
							// The third effect style is again the only one given the scene built
							// at the top of the getter.
							EffectList = new Effect[]{
								new OuterShadowEffect
								{
									// The strong shadow uses radius about 6.67 and distance 4,
									// both larger than the soft shadow's 4 and about 2.67.
									Radius = 6.666666507720947,
									Distance = 4d,
									Direction = 90d,
									RotateWithShape = false,
									Color = strongShadow
								}  
							}, 
							SceneProperties = scene 
						}
				},
				_a = new Brush[]{
					new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
					new GradientBrush 
					{  
						RotateWithShape = true,
						GradientStops = new []{
							new SchemeGradientStop 
							{ 
								// The second _a entry is a circle-shaded gradient. Its FillToRect
								// uses four different values, 45000, 65000, 125000 and 100000,
								// which Ion Boardroom repeats unchanged.
								positionUnits = 0,
								stopColor = SchemeColor.CreateThemeColor(
									SchemeThemeColors.PhColor, new[] {
									new ColorTransform 
									{ 
										// The start stop applies four transforms in order: Tint
										// 0.97, HueModulation 0.88, SaturationModulation 1.3 and
										// LuminanceModulation 1.24.
										ColorTransformType = ColorTransformType.Tint, Amount = 0.97f 
									}, 
									new ColorTransform 
									{ 
										ColorTransformType = ColorTransformType.HueModulation, Amount = 0.88f 
									}, 
									new ColorTransform 
									{ 
										ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.3f 
									}, 
									new ColorTransform { 
										ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.24f 
									} })
							},
							new SchemeGradientStop 
							{ 
								positionUnits = 100000,
								stopColor = SchemeColor.CreateThemeColor(
									SchemeThemeColors.PhColor, new[] {
									new ColorTransform 
									{ 
										// The end stop stacks five transforms: Tint 0.96, Shade
										// 0.80, HueModulation 1.08, SaturationModulation 1.64 and
										// LuminanceModulation 0.76. This is the longest transform
										// list in the file.
										ColorTransformType = ColorTransformType.Tint, Amount = 0.96f 
									}, 
									new ColorTransform 
									{ 
										ColorTransformType = ColorTransformType.Shade, Amount = 0.80f 
									}, 
									new ColorTransform 
									{ 
										ColorTransformType = ColorTransformType.HueModulation, Amount = 1.08f 
									}, 
									new ColorTransform 
									{ 
										ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.64f 
									}, 
									new ColorTransform 
									{ 
										ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.76f 
									} })
							}
						},
						PathShadeType = PathShadeType.Circle,
						FillToRect = new Rectangle(
							45000, 65000, 
							125000, 100000
							)
					},   
					  Brush.Empty
				}
				}, "Ion", false);
			}
		}

		/// <summary>
		/// Ion Boardroom repeats Ion argument for argument, with three exceptions: its name, its
		/// ten ARGB color values, and the second _a gradient's stops. Its name contains a space and
		/// is used the same way in all four places.
		/// </summary>
		static private Theme IonBoardroom
		{
			// Ion Boardroom's getter rebuilds on every read, exactly as the other two getters do.
			get
			{
				// These shadow alphas, 0.45 and 0.6, are the same as Ion's.
				SchemeColor softShadow = SchemeColor.CreateArgbColor(-16777216);
				softShadow.Apply(new ColorTransform(ColorTransformType.Alpha, 0.45f));
				SchemeColor strongShadow = SchemeColor.CreateArgbColor(-16777216);
				strongShadow.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6f));
				// The scene here is the same as Ion's: an orthographic front camera with a
				// ThreePoint rig from TopLeft.
				Scene3D scene = new Scene3D();
				scene._camera.Preset = PresetCamera.OrthographicFront;
				scene._lightRig.Rig = LightRigType.ThreePoint;
				scene._lightRig.Direction = LightRigDirection.TopLeft;
				// Both font groups and both script lists here match Ion's exactly. Only the theme
				// name passed to ThemeFontScheme.Create differs.
				return new Theme(new ThemeColorScheme
					{
						Name = "Ion Boardroom",
						_c = new SchemeColor[] {
							 SchemeColor.CreateSystemColor(26)
							,SchemeColor.CreateSystemColor(24)
							,SchemeColor.CreateArgbColor(-12898215)
							,SchemeColor.CreateArgbColor(-1315861)
							,SchemeColor.CreateArgbColor(-5041818) 
							,SchemeColor.CreateArgbColor(-1884817) 
							,SchemeColor.CreateArgbColor(-1810628) 
							,SchemeColor.CreateArgbColor(-1469382) 
							,SchemeColor.CreateArgbColor(-6591502) 
							,SchemeColor.CreateArgbColor(-2802224) 
							,SchemeColor.CreateArgbColor(-7368817) 
							,SchemeColor.CreateArgbColor(-5921371) 
						}
					}, ThemeFontScheme.Create (
						"Ion Boardroom"
						,"Century Gothic", 
							"", "",  
							new string[] { 
								"Jpan", "メイリオ", 
								"Hang", "맑은 고딕", 
								"Hans", "宋体", 
								"Hant", "新細明體", 
								"Arab", "Times New Roman",  
								"Hebr","Times New Roman",
								"Thai", "Angsana New",    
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
						"Century Gothic",  "", "",
						new string[] { 
							"Jpan", "メイリオ", 
							"Hang", "맑은 고딕", 
							"Hans", "宋体", 
							"Hant", "新細明體", 
							"Arab", "Arial",    
							"Hebr","Arial",
							"Thai", "Cordia New",    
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
					),
					new ThemeEffectScheme
					{
						Name = "Ion Boardroom",
						_d = new Brush[] { 
							new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
							new GradientBrush 
							{ 
								RotateWithShape = true,
								GradientStops = new[] {
									new SchemeGradientStop 
									{ 
										// This _d array is identical to Ion's. Angle is written as
										// the integer 90 rather than 90d, but it holds the same
										// value.
										positionUnits = 0,
										stopColor = SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, new[] {
											new ColorTransform  
											{ 
												// The start stop uses Tint 0.64 and
												// LuminanceModulation 1.18, the same values as Ion's
												// first gradient.
												ColorTransformType = ColorTransformType.Tint, Amount = 0.64f 
											}, 
											new ColorTransform  
											{ 
												ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.18f
											} })
									}, 
									new SchemeGradientStop 
									{ 
										positionUnits = 100000,
										stopColor = SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, new[] {
											new ColorTransform  
											{ 
												// The end stop repeats Ion's Tint 0.92, Alpha 1 and
												// LuminanceModulation 1.10.
												ColorTransformType = ColorTransformType.Tint, Amount = 0.92f 
											}, 
											new ColorTransform  
											{ 
												ColorTransformType = ColorTransformType.Alpha, Amount = 1 
											}, 
											new ColorTransform  
											{ 
												ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.10 
											} })
									} 
								},
								Angle =  90
							},       
							new GradientBrush 
							{ 
								RotateWithShape = true,
								GradientStops = new[] {
									new SchemeGradientStop 
									{ 
										// The second gradient matches Ion's second gradient stop
										// for stop.
										positionUnits = 0,
										stopColor = SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, new[] {
											new ColorTransform 
											{ 
												ColorTransformType = ColorTransformType.Tint, Amount = 0.98f 
											}, new ColorTransform 
											{ 
												ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.14f 
											} })
									},
									new SchemeGradientStop 
									{ 
										positionUnits = 100000,
										stopColor = SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, new[] {
											new ColorTransform 
											{ 
												// As in Ion, the end stop darkens with Shade 0.9 and
												// no Tint.
												ColorTransformType = ColorTransformType.Shade, Amount = 0.9f 
											}, new ColorTransform 
											{ 
												ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.84f 
											} })
									}
								},
								Angle =  90
							}
						},
						_c = new[] {
							new Pen 
							{ 
								// These pens repeat Ion's round caps and their widths of 1, 2 and
								// 3.
								Width = 1, LineCap =  LineCap.Round, 
								Style = LineStyle.Single, 
								Alignment = PenAlignment.Center,
								Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, null)),
								DashStyle = DashStyle.Solid
							},
							new Pen 
							{ 
								Width = 2, LineCap =  LineCap.Round, 
								Style = LineStyle.Single, 
								Alignment = PenAlignment.Center,
								Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, null)),
								DashStyle = DashStyle.Solid
							},
							new Pen 
							{ 
								Width = 3, LineCap =  LineCap.Round, 
								Style = LineStyle.Single, 
								Alignment = PenAlignment.Center,
								Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(
											SchemeThemeColors.PhColor, null)),
								DashStyle = DashStyle.Solid
							}
						},
						_b = new[]{
							new global::EffectStyle{EffectList = EmptyArray<Effect>.Instance },
							new global::EffectStyle{ 
								// The soft-shadow effect style matches Ion's, with radius 4 and
								// distance about 2.67.
								EffectList = new Effect[]{
									new OuterShadowEffect { 
										Radius = 4,
										Distance = 2.6666667461395264d,
										Direction = 90d,
										RotateWithShape = false,
										Color = softShadow
									} } },
							new global::EffectStyle{ 
								EffectList = new Effect[]{
									new OuterShadowEffect {
										// The strong shadow repeats Ion's radius of about 6.67 and
										// distance of 4, and the scene is again attached only to
										// this third style.
										Radius = 6.666666507720947,
										Distance = 4,
										Direction =  90,
										RotateWithShape = false,
										Color = strongShadow
									}  
								}, 
								SceneProperties = scene
							}
					},
					_a = new Brush[]{
						new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)),
						new GradientBrush 
						{ 
							RotateWithShape = true,
							GradientStops = new[] {
								new SchemeGradientStop 
								{ 
									// Ion Boardroom diverges from Ion only in this gradient's
									// stops. The shading, FillToRect and the final Brush.Empty
									// stay the same.
									positionUnits = 0,
									stopColor = SchemeColor.CreateThemeColor(
										SchemeThemeColors.PhColor, new[] {
										new ColorTransform 
										{ 
											// The start stop uses Tint 0.98, HueModulation 1.24,
											// SaturationModulation 1.48 and LuminanceModulation
											// 1.24. Ion's values here are Tint 0.97 and
											// modulations of 0.88, 1.3 and 1.24.
											ColorTransformType = ColorTransformType.Tint, Amount = 0.98f 
										}, 
										new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.HueModulation, Amount = 1.24f 
										}, 
										new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.48f 
										}, 
										new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 1.24f
										} })
								},
								new SchemeGradientStop 
								{ 
									positionUnits = 100000,
									stopColor = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new[] {
										new ColorTransform 
										{ 
											// The end stop has no Tint. It applies Shade 0.76,
											// HueModulation 0.89, SaturationModulation 1.64 and
											// LuminanceModulation 0.56, which is darker than Ion's
											// 0.76 luminance factor.
											ColorTransformType = ColorTransformType.Shade, Amount = 0.76f 
										}, 
										new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.HueModulation, Amount = 0.89f
										}, 
										new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.SaturationModulation, Amount = 1.64f 
										}, 
										new ColorTransform 
										{ 
											ColorTransformType = ColorTransformType.LuminanceModulation, Amount = 0.56f 
										} })
								}
							},
							PathShadeType = PathShadeType.Circle,
							FillToRect = new Rectangle(
								45000, 65000, 
								125000, 100000
							)
						},   
						  Brush.Empty
					}
					}, "Ion Boardroom", false);
			}
		}
	}
}
