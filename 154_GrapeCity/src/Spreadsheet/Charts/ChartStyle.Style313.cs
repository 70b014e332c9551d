using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
#if DESKTOP
#endif

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Defines named chart style.
	/// </summary>
	public partial class ChartStyle
	{
		private static ChartStyle CreateDefaultStyle85()
        {
			ChartStyle r = new ChartStyle(0x139);
			r.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
			StyleEntry[] st = new StyleEntry[30];
            StyleEntry s = null;
            UnitConverter cpu = UnitConverter.DefaultInternal;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true) { FontSize = 9d, Bold = true, Kerning = 1200 };
            st[0]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            s._defRPr = new TextFormat(true) { FontSize = 9d, Bold = false, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 120, NormalizeHeight = false, Baseline = 0d };
            st[1]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, 0.85, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            s._defRPr = new TextFormat(true) { FontSize = 10d, Kerning = 1200 };
            st[2]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            st[3] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            s.
                _defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            s._bodyPr = new TextBodyProperties();

            s._bodyPr.Rotation = 0d;
            s._bodyPr.SpaceFirstLastParagraph = true;
            s._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            s._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            s._bodyPr.VerticalText = TextOrientation.Horizontal;
            s._bodyPr.WrapText = true;
            s._bodyPr.InsetLeft = 3.84d;
            s._bodyPr.InsetTop = 1.92d;
            s._bodyPr.InsetRight = 3.84d;
            s._bodyPr.InsetBottom = 1.92d;
            s._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            s._bodyPr.AnchorCentered = true;
            s._bodyPr.AutoFit = ChartDefaults.Rect;
            st[4] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            s._effectRef._color = SchemeColor.CreateStyleColor(-1);
            s._spPr = new ShapeProperties(false);
            s._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            DynamicArray<Effect> e = new DynamicArray<Effect>(0);
            e.Add(new InnerShadowEffect() { Radius = cpu.EmusToPixelsFP(114300L), Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor) });
            s._spPr._effects = e;
            st[5] = st[6] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            st[7] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            st[8] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            st[9] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._spPr._fill = Brush.Empty;
            s._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            st[10]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            st[11]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[12]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[13]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._spPr = new ShapeProperties(false) { _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)) };
            s._spPr._shape3D = new Shape3D();
            st[14]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[15]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[16]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[17]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[18]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            st[19]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, 0.85, null, null, null, null, null, null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            st[20] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            st[21] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            st[22]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            st[23] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true) { FontSize = 18d, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH, Baseline = 0d };
            st[24] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 19050d, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null);
            st[25] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            s._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            st[26] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            st[27]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 6350, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            st[28]=s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            st[29] = s;
            r.styleEntries = st;
            return r;
        }
	}
}
