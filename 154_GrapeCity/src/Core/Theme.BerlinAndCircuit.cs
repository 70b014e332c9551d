/*
 * Builds two built-in themes on demand. Each is a complete Theme assembled from a color scheme, a
 * font scheme and an effect scheme. Each static getter runs its whole construction on every access
 * and returns a new Theme, so no Theme or scheme object is shared between calls or between the two
 * themes. Inside a getter, order matters for the shadow color: it is created and given its alpha
 * transform before the effect scheme's outer shadow takes it. The getters share one shape and
 * differ in names, colors, typeface, gradient and pen values, and in the makeup of the _d array.
 */
using System;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO;

namespace GrapeCity.Core
{
	public sealed partial class Theme: IExtensibleObject<Theme>
	{
		/// <summary>
		/// Getter with no backing field: each read allocates fresh schemes, brushes, pens and
		/// effects. The exception is the shared EmptyArray&lt;Effect&gt;.Instance, which holds no
		/// elements. Callers that change the returned Theme therefore do not change what later
		/// reads return.
		/// </summary>
		static Theme BerlinTheme
		{
			get
			{
				// ARGB values are passed as signed ints, so a value with its top bit set appears
				// negative; every ARGB color in this file is written this way.
				SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216);
				// Apply is called on the same local that the outer shadow below receives as its
				// Color, so the transform has to be applied before the effect scheme is built. The
				// amount 0.6299999952316284 is 0.63 as stored in single precision, widened to
				// double.
				shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6299999952316284));
				var colorScheme = new ThemeColorScheme();
				// The color scheme, the effect scheme, the font scheme and the Theme itself all
				// receive the same name string, so a rename has to touch all four.
				colorScheme.Name = "Berlin";
				// Twelve entries: two system colors given by argument, then ten ARGB colors. Only
				// array position tells the entries apart, so reordering changes which slot each
				// color fills.
				colorScheme._c = new[]{SchemeColor.CreateSystemColor(26), SchemeColor.CreateSystemColor(24), SchemeColor.CreateArgbColor(-6474226), SchemeColor.CreateArgbColor(-1579290), SchemeColor.CreateArgbColor(-1010667), SchemeColor.CreateArgbColor(-4082325), SchemeColor.CreateArgbColor(-11817101), SchemeColor.CreateArgbColor(-10836288), SchemeColor.CreateArgbColor(-3047943), SchemeColor.CreateArgbColor(-360868), SchemeColor.CreateArgbColor(-20930), SchemeColor.CreateArgbColor(-211074)};
				// Create takes the scheme name and then two groups, each a Latin typeface, two
				// empty strings and a flat array that alternates a script tag with the font for
				// that script (30 pairs, 60 strings). The second array differs from the first only
				// in the Arab, Hebr, Thai, Khmr and Viet entries. Inserting or dropping one string
				// would shift every later tag/font pair by one.
				var fontScheme = ThemeFontScheme.Create("Berlin", "Trebuchet MS", "", "", new []{"Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"}, "Trebuchet MS", "", "", new []{"Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"});
				var effectScheme = new ThemeEffectScheme();
				effectScheme.Name = "Berlin";
				// _a receives three brushes built on the PhColor theme color: a plain solid one
				// and two 90-degree gradients whose stops each carry a list of transforms. Stop
				// positions use a 0 to 100000 scale, so a two-stop gradient spans the full range
				// and a stop at 50000 sits halfway.
				effectScheme._a = new Brush[]{new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), new GradientBrush(){
					RotateWithShape=true, GradientStops=new []{
						new SchemeGradientStop(){positionUnits=0, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.6000000238418579}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.100000023841858}})}, 
						new SchemeGradientStop(){positionUnits=100000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.699999988079071}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1}})}}, 
					Angle=90}, new GradientBrush(){
					RotateWithShape=true, GradientStops=new []{
						new SchemeGradientStop(){positionUnits=0, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.9399999976158142}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.0299999713897705}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.0199999809265137}})}, 
						new SchemeGradientStop(){positionUnits=50000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=1}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.100000023841858}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1}})}, 
						new SchemeGradientStop(){positionUnits=100000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=0.7799999713897705}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.2000000476837158}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=0.9900000095367432}})}}, 
					Angle=90}};
				// Three pens that match in every setting but width (1, then 1.3333333730697632,
				// which is 4/3 in single precision, then 2). Each is stroked with a solid PhColor
				// brush.
				effectScheme._c = new []{new Pen(){
					Width=1, LineCap=LineCap.Flat, Style=LineStyle.Single, Alignment=PenAlignment.Center, Brush=new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), DashStyle=DashStyle.Solid}, new Pen(){
					Width=1.3333333730697632, LineCap=LineCap.Flat, Style=LineStyle.Single, Alignment=PenAlignment.Center, Brush=new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), DashStyle=DashStyle.Solid}, new Pen(){
					Width=2, LineCap=LineCap.Flat, Style=LineStyle.Single, Alignment=PenAlignment.Center, Brush=new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), DashStyle=DashStyle.Solid}};
				// Three effect styles: the first two take the shared empty effect array and so
				// carry no effects, and only the third holds an outer shadow. The global::
				// qualifier selects the EffectStyle type declared in the global namespace.
				effectScheme._b = new global::EffectStyle[]{new global::EffectStyle(){EffectList = EmptyArray<Effect>.Instance}, new global::EffectStyle(){EffectList = EmptyArray<Effect>.Instance}, new global::EffectStyle(){EffectList = new Effect[]{
						new OuterShadowEffect(){
							// Color is the shadowColor local, so this shadow carries the 0.63
							// alpha set above; RotateWithShape is false here, unlike the
							// gradients.
							Radius=6, Distance=2, Direction=90, RotateWithShape=false, Color=shadowColor, Alignment=RectAlignment.Center}}}};
				// _d receives two solid brushes and one gradient. The second solid brush applies a
				// tint of 0.95 and a saturation modulation of 1.7 to PhColor. The gradient at 42
				// degrees has stops at 0, 50000 and 100000, and its first stop stacks five
				// transforms, including a hue modulation of 2.7.
				effectScheme._d = new Brush[]{new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
						new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.949999988079071}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.7000000476837158}})), new GradientBrush(){
					RotateWithShape=true, Angle=42, GradientStops=new []{
						new SchemeGradientStop(){positionUnits=0, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.9599999785423279}, new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=1}, new ColorTransform(){ColorTransformType=ColorTransformType.HueModulation, Amount=2.700000047683716}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=2}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.2799999713897705}})}, 
						new SchemeGradientStop(){positionUnits=50000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=1}, new ColorTransform(){ColorTransformType=ColorTransformType.HueModulation, Amount=1}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.100000023841858}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.2999999523162842}})}, 
						new SchemeGradientStop(){positionUnits=100000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=0.7799999713897705}, new ColorTransform(){ColorTransformType=ColorTransformType.HueModulation, Amount=0.4399999976158142}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=2}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=0.6899999976158142}})}}}};
				// The name string matches the scheme names set above; the final false is passed to
				// the constructor unchanged.
				return new Theme(colorScheme, fontScheme, effectScheme, "Berlin", false);
			}
		}
		/// <summary>
		/// Built the same way as the getter above, with its own values; each read again returns a
		/// new Theme.
		/// </summary>
		static Theme CircuitTheme
		{
			get
			{
				// A separate shadow color is built here rather than shared with the other theme,
				// so neither getter's Apply call touches the other's color.
				SchemeColor shadowColor = SchemeColor.CreateArgbColor(-16777216);
				shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.6299999952316284));
				var colorScheme = new ThemeColorScheme();
				colorScheme.Name = "Circuit";
				// Same layout as the other color scheme: system colors from arguments 26 and 24,
				// then ten ARGB colors, none of which repeats one of the other theme's ten.
				colorScheme._c = new[]{SchemeColor.CreateSystemColor(26), SchemeColor.CreateSystemColor(24), SchemeColor.CreateArgbColor(-15513744), SchemeColor.CreateArgbColor(-8192001), SchemeColor.CreateArgbColor(-6632116), SchemeColor.CreateArgbColor(-349894), SchemeColor.CreateArgbColor(-2926272), SchemeColor.CreateArgbColor(-5089069), SchemeColor.CreateArgbColor(-10247988), SchemeColor.CreateArgbColor(-7682905), SchemeColor.CreateArgbColor(-4654506), SchemeColor.CreateArgbColor(-8718132)};
				// Both script/font arrays are identical to those passed for the other theme; the
				// name and the Latin typeface argument are what differ.
				var fontScheme = ThemeFontScheme.Create("Circuit", "Tw Cen MT", "", "", new []{"Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Times New Roman", "Hebr", "Times New Roman", "Thai", "Angsana New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "MoolBoran", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Times New Roman", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"}, "Tw Cen MT", "", "", new []{"Jpan", "ＭＳ Ｐゴシック", "Hang", "맑은 고딕", "Hans", "宋体", "Hant", "新細明體", "Arab", "Arial", "Hebr", "Arial", "Thai", "Cordia New", "Ethi", "Nyala", "Beng", "Vrinda", "Gujr", "Shruti", "Khmr", "DaunPenh", "Knda", "Tunga", "Guru", "Raavi", "Cans", "Euphemia", "Cher", "Plantagenet Cherokee", "Yiii", "Microsoft Yi Baiti", "Tibt", "Microsoft Himalaya", "Thaa", "MV Boli", "Deva", "Mangal", "Telu", "Gautami", "Taml", "Latha", "Syrc", "Estrangelo Edessa", "Orya", "Kalinga", "Mlym", "Kartika", "Laoo", "DokChampa", "Sinh", "Iskoola Pota", "Mong", "Mongolian Baiti", "Viet", "Arial", "Uigh", "Microsoft Uighur", "Geor", "Sylfaen"});
				var effectScheme = new ThemeEffectScheme();
				effectScheme.Name = "Circuit";
				// The first gradient uses an angle of 84 rather than 90, and its stop transforms
				// differ from the other theme's. The second gradient ends in a shade of 0.74 with
				// saturation modulated by 1.28.
				effectScheme._a = new Brush[]{new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), new GradientBrush(){
					RotateWithShape=true, GradientStops=new []{
						new SchemeGradientStop(){positionUnits=0, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.5799999833106995}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.0800000429153442}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.100000023841858}})}, 
						new SchemeGradientStop(){positionUnits=100000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.8100000023841858}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.090000033378601}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.0499999523162842}})}}, 
					Angle=84}, new GradientBrush(){
					RotateWithShape=true, GradientStops=new []{
						new SchemeGradientStop(){positionUnits=0, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.9399999976158142}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.0499999523162842}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.0199999809265137}})}, 
						new SchemeGradientStop(){positionUnits=100000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=0.7400000095367432}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.2799999713897705}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1}})}}, 
					Angle=90}};
				// Widths 1, 1.6666666269302368 and 2.3333332538604736 are 1, 5/3 and 7/3 in single
				// precision, so the three pens stay in ascending width as in the other theme.
				effectScheme._c = new []{new Pen(){
					Width=1, LineCap=LineCap.Flat, Style=LineStyle.Single, Alignment=PenAlignment.Center, Brush=new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), DashStyle=DashStyle.Solid}, new Pen(){
					Width=1.6666666269302368, LineCap=LineCap.Flat, Style=LineStyle.Single, Alignment=PenAlignment.Center, Brush=new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), DashStyle=DashStyle.Solid}, new Pen(){
					Width=2.3333332538604736, LineCap=LineCap.Flat, Style=LineStyle.Single, Alignment=PenAlignment.Center, Brush=new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), DashStyle=DashStyle.Solid}};
				// Built exactly like the other theme's effect styles, except that the shadow
				// refers to this getter's own shadowColor.
				effectScheme._b = new global::EffectStyle[]{new global::EffectStyle(){EffectList = EmptyArray<Effect>.Instance}, new global::EffectStyle(){EffectList = EmptyArray<Effect>.Instance}, new global::EffectStyle(){EffectList = new Effect[]{
						new OuterShadowEffect(){
							Radius=6, Distance=2, Direction=90, RotateWithShape=false, Color=shadowColor, Alignment=RectAlignment.Center}}}};
				// _d here holds a solid PhColor brush, a two-stop 90-degree gradient and
				// Brush.Empty as its third entry. The gradient's stops are at 0 and 10000, so the
				// second stop falls at a tenth of the 0 to 100000 scale.
				effectScheme._d = new Brush[]{new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, null)), new GradientBrush(){
					RotateWithShape=true, Angle=90, GradientStops=new []{
						new SchemeGradientStop(){positionUnits=0, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Tint, Amount=0.9800000190734863}, new ColorTransform(){ColorTransformType=ColorTransformType.HueModulation, Amount=0.9399999976158142}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.4800000190734863}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=1.5}})}, 
						new SchemeGradientStop(){positionUnits=10000, stopColor=SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new []{
							new ColorTransform(){ColorTransformType=ColorTransformType.Shade, Amount=0.9200000166893005}, new ColorTransform(){ColorTransformType=ColorTransformType.HueModulation, Amount=1.0399999618530273}, new ColorTransform(){ColorTransformType=ColorTransformType.SaturationModulation, Amount=1.399999976158142}, new ColorTransform(){ColorTransformType=ColorTransformType.LuminanceModulation, Amount=0.6800000071525574}})}}},
					Brush.Empty};
				// The constructor call has the same shape as the other theme's: the shared name
				// string and a final false.
				return new Theme(colorScheme, fontScheme, effectScheme, "Circuit", false);
			}
		}
	}
}
