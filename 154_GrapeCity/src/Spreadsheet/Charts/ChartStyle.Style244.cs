/*
 * Builds one predefined chart style as a fixed table of thirty style entries plus a default
 * marker. The single method creates the ChartStyle object, then fills each array slot in index
 * order. For each slot it calls SetStyleEntry on the local variable se, passed by ref, adds line,
 * fill, text or body properties to that entry, and stores it in the array. Two pairs of slots, 5
 * with 6 and 20 with 21, hold the same entry object. The finished array is attached to the style
 * just before it is returned.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
    {
		/// <summary>
		/// Takes no input and builds a new style object on every call; nothing here caches the
		/// result. Callers read the entries by their position, so the order of the array slots is
		/// part of the contract.
		/// </summary>
		private static ChartStyle CreateDefaultStyles34()
		{
			ChartStyle cs = new ChartStyle(244);
			cs.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 4 };

			// The array has exactly 30 slots, indices 0 to 29, and every slot is assigned below.
			// Slots 6 and 21 are filled only through chained assignments, so no index is left
			// null.
			StyleEntry[] arr = new StyleEntry[30];
            // Starts out null. SetStyleEntry receives it by ref, and each slot stores whatever
            // object se refers to at the moment of assignment.
            StyleEntry se = null;

            //0
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			// Entry 0 is the only entry in this style with Bold set to true. It pairs size 9 text
			// with a Dark1 colour that has two 0.5 transforms.
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Bold = true };
			arr[0] = se;

            //1
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			// ApplyLineProperties gets _spPr by ref, so it can set up the shape properties that
			// later lines rely on. The colour is Dark1 with 0.15 and 0.85 transforms, and the
			// fifth argument is 9525. Cap and join are round, with single style and center
			// alignment; every trailing option is left unset.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[1] = se;

            //2
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Entry 2 uses the same outline as entry 1, but its text colour is plain Dark1 with no
			// transforms.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			// A radial gradient replaces whatever fill the shape properties had. It has two stops
			// built from Light1.
			GradientBrush gradientBrush = new GradientBrush();
			gradientBrush.TileFlipMode = TileFlipMode.None;
			gradientBrush.RotateWithShape = true;
			gradientBrush.GradientStops = new SchemeGradientStop[2];
			// The stop at position 100000 is listed first and carries a 0.95 transform on Light1.
			// The stop at 43000 uses untransformed Light1.
			gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), default(double?), default(double?), default(double?), default(double?), default(double?)), 100000);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 43000);
			gradientBrush.PathShadeType = PathShadeType.Circle;
			// All four rectangle values are 50000, used together with the Circle path shading set
			// on the line above.
			gradientBrush.FillToRect = new Rectangle(50000, 50000, 50000, 50000);
			// This assignment relies on _spPr having been set by ApplyLineProperties above.
			// Entries 4 and 5 call no line helper, so they create _spPr explicitly before setting
			// a fill.
			se._spPr._fill = gradientBrush;
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[2] = se;

            //3
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[3] = se;

            //4
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
			// Entry 4 gets a fill but no outline. Its fill is Dark1 with 0.15 and 0.85 transforms,
			// and its text is Dark1 with 0.65 and 0.35 transforms.
			se._spPr = new ShapeProperties(false);
			se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85));
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			// Entry 4 is the only entry in this style with body properties. Text is horizontal,
			// wraps, and is clipped on both axes. The left and right insets (3.84) are twice the
			// top and bottom insets (1.92), and text is anchored and centred vertically.
			se._bodyPr = new TextBodyProperties();
			se._bodyPr.Rotation = 0d;
			se._bodyPr.SpaceFirstLastParagraph = true;
			se._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			se._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			se._bodyPr.VerticalText = TextOrientation.Horizontal;
			se._bodyPr.WrapText = true;
			se._bodyPr.InsetLeft = 3.84d;
			se._bodyPr.InsetTop = 1.92d;
			se._bodyPr.InsetRight = 3.84d;
			se._bodyPr.InsetBottom = 1.92d;
			se._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			se._bodyPr.AnchorCentered = new bool?(true);
			se._bodyPr.AutoFit = ChartDefaults.Rect;
			arr[4] = se;

            //5
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Entry 5 points its fill reference at style colour -1 and fills with the placeholder
			// colour PhColor. Entries 7, 8 and 9 use -1 for their line reference.
			se._fillRef._color = SchemeColor.CreateStyleColor(-1);
			se._spPr = CreateSpPr();
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// The chained assignment puts the same object in slot 6 and slot 5. A later change to
			// either slot's entry is seen through both.
			StyleEntry nSE2 = (arr[6] = se);
			arr[5] = nSE2;

            //7
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Entry 7 has a PhColor outline with only the fourth argument (0.2) and the fifth
			// argument (28575) set. Cap, style, alignment and join stay unset, unlike the
			// round-capped outlines elsewhere.
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), default(double?), default(double?), new System.Nullable<double>(0.2), new System.Nullable<double>((double)28575), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[7] = se;

            //8
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			se._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), default(double?), default(double?), default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			// Entry 8 is the only entry whose line and fill both use PhColor. Its style colour -1
			// is set on both the line reference and the fill reference.
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			arr[8] = se;

            //9
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The cap here is Flat rather than Round, and line style and alignment are left unset.
			// The join is still Round.
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), default(double?), default(double?), default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Flat), default(LineStyle?), default(PenAlignment?), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[9] = se;

            //10
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			// The nullable wrappers produce the same values as the plain doubles passed in entry
			// 1. The only differences from entry 1 are the Flat cap and the unset style and
			// alignment.
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.15), new System.Nullable<double>(0.85), default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Flat), default(LineStyle?), default(PenAlignment?), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[10] = se;

            //11
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.5), new System.Nullable<double>(0.5), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			// Entry 11 pairs a Dark1 0.5/0.5 outline with a darker-weighted Dark1 0.75/0.25 solid
			// fill.
			se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
			arr[11] = se;

            //12
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[12] = se;

            //13
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.5), new System.Nullable<double>(0.5), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[13] = se;

            //14
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Entry 14 keeps only what SetStyleEntry sets up, with no line, fill or text
			// overrides. Entry 29 is built the same way.
			arr[14] = se;

            //15
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.15), new System.Nullable<double>(0.85), default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[15] = se;

            //16
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Among the Dark1 outlines in this style, this one uses the most extreme transform
			// pair, 0.05 and 0.95.
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.05), new System.Nullable<double>(0.95), default(double?), new System.Nullable<double>((double)9525), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[16] = se;

            //17
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[17] = se;

            //18
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[18] = se;

            //19
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[19] = se;

            //20
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// As with slots 5 and 6, slots 20 and 21 share one bare entry object.
			StyleEntry nSE4 = (arr[21] = se);
			arr[20] = nSE4;

            //22
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
			// Entry 22 is the only entry whose text colour transforms Text1 rather than Dark1. It
			// pairs that colour with a Dark1 0.15/0.85 outline and size 9 text.
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.15), new System.Nullable<double>(0.85), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[22] = se;

            //23
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.35), new System.Nullable<double>(0.65), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[23] = se;

            //24
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			// Entry 24 has the largest text in this style, size 16. It also sets spacing 70 and
			// baseline 0, and states Bold as false explicitly.
			se._defRPr = new TextFormat(true) { FontSize = 16, Bold = false, Kerning = 1200, Spacing = 70, Baseline = 0 };
			arr[24] = se;

            //25
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Entry 25 uses style colour 0 for its line reference, where the other entries use -1.
			se._lnRef._color = SchemeColor.CreateStyleColor(0);
			// This outline has the largest fifth argument in this style, 63500, along with a
			// fourth argument of 0.25. The colour is PhColor, with a flat cap, single style,
			// center alignment and round join.
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), default(double?), default(double?), new System.Nullable<double>(0.25), new System.Nullable<double>((double)63500), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			arr[25] = se;

            //26
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[26] = se;

            //27
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, new System.Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), new System.Nullable<double>(0.5), new System.Nullable<double>(0.5), default(double?), new System.Nullable<double>((double)9525), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
			// Entry 27 has the same outline as entries 11 and 13 but a Light1 fill instead of a
			// Dark1 one.
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			arr[27] = se;

            //28
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			arr[28] = se;

            //29
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			arr[29] = se;

			// The array is attached only after every slot has been filled, so the returned style
			// never exposes a partly built table.
			cs.styleEntries = arr;
			return cs;
		}

	}

}
