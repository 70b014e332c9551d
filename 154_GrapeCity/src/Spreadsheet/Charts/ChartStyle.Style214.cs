/*
 * Builds the predefined chart style numbered 214 as one private static factory in the partial
 * ChartStyle class. It fills a 30-slot StyleEntry array and returns a new ChartStyle that holds
 * that array and a default circle marker of size 5. Every slot is made the same way: SetStyleEntry
 * resets the reused local `entry` through a ref parameter, then line, fill, effect and text
 * settings are layered on before the reference is stored. Slots 5 and 6 hold one shared object,
 * and so do slots 20 and 21.
 */
using System;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
	{
		/// <summary>
		/// Takes no arguments and returns a newly built ChartStyle on each call. Nothing in this
		/// method caches the result.
		/// </summary>
		private static ChartStyle CreateDefaultStyles12()
        {
			var l = new ChartStyle(214);
			l.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle
				, _size = 5
			};

			// Slots are addressed only by position. Every index from 0 to 29 is assigned below, so
			// no slot is left null when the array is attached. A new slot needs a larger length
			// here as well.
			var arr = new StyleEntry[30];
			// One variable is reused for all slots and is null before the first SetStyleEntry
			// call. Each array store copies the reference held at that moment, so a slot's
			// settings must be complete before it is stored.
			StyleEntry entry = null;
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			// Slot 0 uses 9-point bold text. The other slots that set text use 9 points, except
			// slot 1 (8), slot 2 (10) and slot 24 (15).
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			arr[0] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// The placeholder line color takes the two transform values 0.6 and 0.4. The width
			// 3175 is the smallest in this method and recurs only in slot 22.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175
				, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round
				, null, null, null, null, null);
			// Spacing reads the DEFAULT_GAP_WIDTH constant rather than a literal, so changing that
			// constant also changes this slot's text.
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 8.0,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = DEFAULT_GAP_WIDTH,
				NormalizeHeight = false,
				Baseline = 0
			};
			arr[1] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			entry._fillRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, null, null, null, 9525
				, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round
				, null, null, null, null, null);
			// _spPr is passed by ref to ApplyLineProperties, so the call can replace the object.
			// Setting the fill afterwards keeps it on whatever object the call leaves in place.
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 10,
				Kerning = 1200
			};
			arr[2] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// This slot builds a fresh ShapeProperties(false) instead of calling
			// ApplyLineProperties. It therefore gets a fill here but no line settings, and the
			// fill is Background1 with one transform value of 0.7.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill = new SolidColorBrush(
				CreateThemeColorWithTransforms(SchemeThemeColors.Background1, null, null, 0.7, null, null, null));
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			arr[3] = entry;

			// The font color argument is null. The line and font reference colors are set
			// separately just below.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, null, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
			// Only the placeholder color is supplied; every other line argument is null.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, null, null, null, null
				, null, null, null, null
				, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200
			};
			// Slot 4 is the only slot given text-body settings. Its text is horizontal, wrapped,
			// clipped both ways and anchored centered. The left and right insets of 3.84 are twice
			// the top and bottom 1.92.
			entry._bodyPr = new TextBodyProperties();
			entry._bodyPr.Rotation = 0;
			entry._bodyPr.SpaceFirstLastParagraph = true;
			entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			entry._bodyPr.VerticalText = TextOrientation.Horizontal;
			entry._bodyPr.WrapText = true;
			entry._bodyPr.InsetLeft = 3.84;
			entry._bodyPr.InsetTop = 1.92;
			entry._bodyPr.InsetRight = 3.84;
			entry._bodyPr.InsetBottom = 1.92;
			entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			entry._bodyPr.AnchorCentered = true;
			entry._bodyPr.AutoFit = ChartDefaults.Rect;
			arr[4] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);

			entry._spPr = new ShapeProperties(false);
			// Light upward diagonal hatch built from Light1 and the placeholder color.
			entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)
				, SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// Both slots hold the same reference, so a later change made through either index
			// shows in both.
			arr[5] = arr[6] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
			// Light1 line at width 34925, the widest in this method, with round cap and join.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.Light1, null, null, null, 34925
				, LineCap.Round, null, null, LineJoin.Round
				, null, null, null, null, null);

			var fx = new DynamicArray<Effect>(0);
			// 8 / 3d is computed in double arithmetic, giving about 2.667. Written as 8 / 3 it
			// would be integer division and yield 2.
			fx.Add(new OuterShadowEffect
			{
				Distance = 8 / 3d
				,
				Direction = 45
				,
				Alignment = RectAlignment.TopLeft
				,
				RotateWithShape = false
				,
				Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
			});

			// The single shadow list is assigned to the shape's effects after the line settings
			// are applied.
			entry._spPr._effects = fx;
			arr[7] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Light1 line at width 22225 around a placeholder-color solid fill.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.Light1, null, null, null, 22225
				, null, null, null, LineJoin.Round
				, null, null, null, null, null);
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			arr[8] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, null, null, null, 9525
				, LineCap.Round, null, null, LineJoin.Round
				, null, null, null, null, null);
			arr[9] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, null, null, null, null, null);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};

			arr[10] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, null, null, null, null, null);
			// Text1 fill with the transform values 0.35 and 0.65 in the first two transform
			// positions.
			entry._spPr._fill = new SolidColorBrush(
				CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.35, 0.65, null, null, null, null));

			arr[11] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Slots 12, 17 and 23 are the dotted-line slots. Slot 23 also passes 0.5 in the
			// argument after the dash style.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, DashStyle.Dot, null, null, null, null);
			arr[12] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, LineJoin.Round
				, null, null, null, null, null);

			// The glow radius, 8 / 3d, matches the shadow distance used in slot 7.
			var glow = new DynamicArray<Effect>(0);
			glow.Add(new GlowEffect
			{
				Radius = 8 / 3d,
				Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)
			});

			entry._spPr._effects = glow;
			arr[13] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			// Only the base settings from SetStyleEntry apply here. Slots 20, 21 and 29 are built
			// the same way.
			arr[14] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Light1 line with 0.25 in the fourth color position and width 9525. Slot 16 uses 0.1
			// there with no width, and slot 25 uses 0.5 with width 28575.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.Light1, null, null, 0.25, 9525
				, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round
				, null, null, null, null, null);
			arr[15] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.Light1, null, null, 0.1, null
				, null, null, null, null
				, null, null, null, null, null);

			arr[16] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, DashStyle.Dot, null, null, null, null);
			arr[17] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, null, null, null, null, null);

			arr[18] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			arr[19] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			// Shared reference again: slots 20 and 21 are one object.
			arr[20] = arr[21] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)
				, StyleEntryModifier.None);

			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175
				, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round
				, null, null, null, null, null);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			arr[22] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			// Dotted line like slots 12 and 17, with an extra 0.5 after DashStyle.Dot.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, DashStyle.Dot, 0.5, null, null, null);
			arr[23] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			// The largest text in the style: 15-point bold, all caps, with a literal spacing of
			// 100 instead of the constant used in slot 1.
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 15,
				Bold = true,
				Kerning = 1200
				,
				Capitalization = TextCaps.All,
				Spacing = 100,
				NormalizeHeight = false,
				Baseline = 0
			};
			arr[24] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			// Unlike most slots that set lines, this one leaves the line reference color at
			// whatever SetStyleEntry set.
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.Light1, null, null, 0.5, 28575
				, LineCap.Round, null, null, LineJoin.Round
				, null, null, null, null, null);

			arr[25] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			arr[26] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(0);
			ApplyLineProperties(ref entry._spPr
				, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525
				, null, null, null, null
				, null, null, null, null, null);
			// Light1 fill with 0.95 in the first transform position.
			entry._spPr._fill = new SolidColorBrush(
				CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
			arr[27] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)
				, StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			arr[28] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor
				, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)
				, StyleEntryModifier.None);
			// Last slot, with base settings only. Index 29 matches the array length of 30.
			arr[29] = entry;
			// The array is attached only after every slot is filled, so the returned style never
			// exposes a partly built array.
			l.styleEntries = arr;
			return l;
		}
	}
}
