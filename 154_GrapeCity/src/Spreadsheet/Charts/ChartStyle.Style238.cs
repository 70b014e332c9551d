/*
 * Builds one predefined chart style numbered 238 as a static factory on the partial ChartStyle
 * class. The style gets a default circle marker of size 14 and a table of 30 style entries, filled
 * slot by slot. Each slot starts from SetStyleEntry with the minor theme font and a base text
 * color. Selected parts are then overridden: line and fill reference colors, shape line and fill,
 * effects, text formatting and, for one slot, text body layout. The variable e is reused for every
 * slot, so each slot's overrides must follow its own SetStyleEntry call. The finished array is
 * attached to the style only at the end.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
		/// <summary>
		/// Creates a new ChartStyle on every call and caches nothing here, so callers that need a
		/// single shared instance must keep it themselves.
		/// </summary>
		private static ChartStyle CreateDefaultStyle24()
        {
			var set = new ChartStyle(238);
			set.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 14 };
			// The array is fixed at 30 slots, and every index from 0 to 29 is assigned below, some
			// by sharing one object, so no slot is left null.
			var entries = new StyleEntry[30];

			// StyleEntry is a reference type, since it accepts null here. SetStyleEntry receives
			// it by ref, and the result is stored into the array after each block.
			StyleEntry e = null;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Bold = true };
			entries[0] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Slot 1 keeps the 9-size text of slot 0 but is not bold, adds Spacing 30 and Baseline
			// 0, and points its line reference at style color 0.
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Spacing = 30, Baseline = 0 };
			entries[1] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			e._fillRef._color = SchemeColor.CreateStyleColor(0);
			// The line is applied before the fill because ApplyLineProperties takes e._spPr by
			// ref. The fill set next is then written onto whatever shape properties that call
			// leaves in place.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, 0.85, null, null, 9525,
				LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			e._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
			entries[2] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._fillRef._color = SchemeColor.CreateStyleColor(0);
			// Slot 3 has no ApplyLineProperties call, so it is given its own ShapeProperties
			// before its fill is set.
			e._spPr = new ShapeProperties(false);
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Bold = true };
			entries[3] = e;

			// Slot 4 uses style color -1 for both its text color and its line reference, where
			// most slots use 0.
			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateStyleColor(-1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, null,
				null, null, null, null, null, null, null, null, null);
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			// Slot 4 is the only slot with text body settings. It clips overflow both ways, wraps
			// text and centers the anchor, with left and right insets of 3.84, twice the 1.92 used
			// at top and bottom.
			e._bodyPr = new TextBodyProperties();
            e._bodyPr.Rotation = 0;
            e._bodyPr.SpaceFirstLastParagraph = true;
            e._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            e._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            e._bodyPr.VerticalText = TextOrientation.Horizontal;
            e._bodyPr.WrapText = true;
            e._bodyPr.InsetLeft = 3.84;
            e._bodyPr.InsetTop = 1.92;
            e._bodyPr.InsetRight = 3.84;
            e._bodyPr.InsetBottom = 1.92;
            e._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            e._bodyPr.AnchorCentered = true;
            e._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._fillRef._color = SchemeColor.CreateStyleColor(-1);
			e._spPr = CreateSpPr();
			// The pattern brush takes Light1 and PhColor as its two colors, and its shape
			// properties come from CreateSpPr rather than a direct constructor.
			e._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeSchemeColor(SchemeThemeColors.Light1), CreateThemeSchemeColor(SchemeThemeColors.PhColor));
			// Slots 5 and 6 hold the same StyleEntry object, so a later change made through either
			// index shows in both.
			entries[5] = entries[6] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(-1);
			e._effectRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, null, null, null, 25400,
				LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			// Slot 7 gets its own effect list with one outer shadow. Its distance of 20000.0 /
			// 7500 evaluates to about 2.667.
			var effects = new DynamicArray<Effect>(0);
			effects.Add(new OuterShadowEffect
			{
				Distance = 20000.0 / 7500,
				Direction = 45,
				Alignment = RectAlignment.TopLeft,
				RotateWithShape = false,
				Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
			});
			e._spPr._effects = effects;
			entries[7] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._fillRef._color = SchemeColor.CreateStyleColor(-1);
			e._spPr = new ShapeProperties(false);
			e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
				LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[9] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, null, null, null, null, null, null);
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[10] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, null, null, null, null, null, null);
			// Slot 11 repeats the line settings of slot 10 and adds a fill from Text1 with two
			// transform values, 0.35 and 0.65.
			e._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.35, 0.65, null, null, null, null));
			entries[11] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref e._spPr, null, null, null, null, 9525,
				LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Slot 12 passes no line color. Instead, its line brush is replaced by a two-stop
			// gradient, from Light1 at position 0 to a transformed Background1 at 100000, at angle
			// 90 and unscaled. Assigning it after ApplyLineProperties replaces whatever brush that
			// call left.
			var gradient = new GradientBrush();
			gradient.GradientStops = new SchemeGradientStop[2];
			gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeSchemeColor(SchemeThemeColors.Light1), 0);
			gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, null, null, 0.0, null, null, null), 100000);
			gradient.Angle = 90;
			gradient.Scaled = false;
			e._spPr._lineProperties.Brush = gradient;
			entries[12] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, LineJoin.Round, null, null, null, null, null);
			// A fresh list is needed because slot 7 still references the previous one. Adding the
			// glow to that list would give slot 7 a glow as well. The radius equals slot 7's
			// shadow distance of about 2.667.
			effects = new DynamicArray<Effect>(0);
			effects.Add(new GlowEffect { Radius = 20000.0 / 7500, Color = CreateThemeSchemeColor(SchemeThemeColors.Light1) });
			e._spPr._effects = effects;
			entries[13] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 14 keeps only the values set by SetStyleEntry.
			entries[14] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Slots 15 and 16 both line with Light1, passing 0.25 and 0.1 respectively in the
			// fourth position. Only slot 15 also sets a width value, caps, alignment and join.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, null, null, 0.25, 9525,
				LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entries[15] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, null, null, 0.1, null,
				null, null, null, null, null, null, null, null, null);
			entries[16] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Slot 17 matches slot 18 except for its dashed line.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, null, DashStyle.Dash, null, null, null, null);
			entries[17] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, null, null, null, null, null, null);
			entries[18] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[19] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slots 20 and 21 share one object that carries only the base values.
			entries[20] = entries[21] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[22] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Slot 23 is the dashed line of slot 17, with an extra 0.5 in the argument after the
			// dash style.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, null, DashStyle.Dash, 0.5, null, null, null);
			entries[23] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			// Slot 24 carries the largest text in this style: size 15, bold, all capitals, spacing
			// 100, and NormalizeHeight turned off.
			e._defRPr = new TextFormat(true) { FontSize = 15, Bold = true, Kerning = 1200, Spacing = 100, Baseline = 0, Capitalization = TextCaps.All, NormalizeHeight = false };
			entries[24] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 25 passes 28575 in the argument position where most slots pass 9525 and slot 7
			// passes 25400. This is the largest value given there in this method.
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575,
				LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[25] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[26] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			e._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525,
				null, null, null, null, null, null, null, null, null);
			// Slot 27 reuses the line settings of slot 18 and adds a fill from Background1 with a
			// 0.95 transform value.
			e._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.95, null, null, null, null, null));
			entries[27] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
			e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[28] = e;

			SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 29, like slot 14, keeps only the base values.
			entries[29] = e;

			// The array is attached only after all 30 slots are filled, so the style never holds a
			// partly built table from this method.
			set.styleEntries = entries;

			return set;
		}
	}
}
