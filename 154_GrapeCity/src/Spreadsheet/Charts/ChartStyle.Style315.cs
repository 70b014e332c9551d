/*
 * Builds the preset chart style with number 315: a default circle marker of size 6 and a fixed
 * table of 30 style entries, one per array slot. Each slot is filled the same way. SetStyleEntry
 * is called through the shared entry variable with a font reference and a font color, then that
 * entry's shape properties (_spPr), text run format (_defRPr) or text body (_bodyPr) are adjusted
 * before it is stored. ApplyLineProperties writes outline settings into an entry's _spPr, and
 * CreateThemeColorWithTransforms builds theme colors with transform values. The finished array is
 * attached to the style only after every slot is set.
 */
using System;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
    {
        #region static method

        /// <summary>
        /// Builds a new ChartStyle on each call, so callers get their own entries and marker rather
        /// than a shared instance.
        /// </summary>
        private static ChartStyle CreateDefaultStyle86()
        {
            ChartStyle z = new ChartStyle(315);
            // Used as the marker layout when nothing more specific is supplied: a circle symbol of
            // size 6.
            z.defaultMarker = new MarkerLayout() {
                _symbol = MarkerStyle.Circle
				, _size = 6
            };

            // The table has exactly 30 slots, and every index from 0 to 29 is assigned below, so
            // no slot is left null when the array is attached.
            StyleEntry[] entries = new StyleEntry[30];
            // StyleEntry is a reference type, since it starts as null. Each block passes this
            // variable by ref to SetStyleEntry and then edits whatever entry it leaves here.
            StyleEntry entry = null;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
            // Slot 0 is the only 9-point text format that is also bold and set to all capitals.
            // Its font color is Light1 with a 0.85 transform.
            entry._defRPr = new TextFormat(true)
            {
                    FontSize = 9.0, Bold = true, Kerning = 1200, Capitalization = TextCaps.All
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
            // Slot 1 pairs the same Light1-based font color with a round-capped, round-joined
            // single outline built on Dark1 with transform values 0.5 and 0.5. Slot 22 repeats
            // this combination.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // A new ShapeProperties is created here because the gradient fill is assigned directly
            // to _spPr below rather than through ApplyLineProperties.
            entry._spPr = new ShapeProperties(false);
            // GradientStops is created with room for exactly two stops, and both indices are
            // filled on the next two lines.
            GradientBrush gradientBrush = new GradientBrush()
            {
                    TileFlipMode = TileFlipMode.None
				    , RotateWithShape = true
				    , GradientStops = new SchemeGradientStop[2]
            };
            // The two stops differ only in their transform pairs, 0.65/0.35 at position 0 and
            // 0.85/0.15 at position 100000, so the shade moves between two variants of Dark1.
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
            // Circle path shading combined with equal FillToRect offsets on all four sides gives a
            // radial gradient whose focus is the same distance from every edge.
            gradientBrush.PathShadeType = PathShadeType.Circle;
            gradientBrush.FillToRect = new GrapeCity.Drawing.Rectangle(50000.0, 50000.0, 50000.0, 50000.0);
            entry._spPr._fill = gradientBrush;
            // Slot 2 is the only entry with 10-point text. The other sized formats use 9 or 16.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0, Kerning = 1200
            };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                    FontSize = 9.0, Kerning = 1200
            };
            entries[3] = entry;

            // Slot 4 is the only entry with a text body. It also has a solid Light1 fill and a
            // font color of Dark1 with transforms 0.65/0.35.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                    FontSize = 9.0, Kerning = 1200
            };
            // Overflow is clipped in both directions and text wraps, so long text stays inside the
            // shape instead of spilling out.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets, 3.84 each, are twice the top and bottom insets, 1.92
            // each.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = new bool?(true);
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            // Slots 5 through 9 use the arguments 0, 3, 3 where the other slots use 0, 0, 0. Their
            // fill or line reference is then given style color -1.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots hold the same object, so any later change made through slot 5 also shows
            // in slot 6.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7's outline uses the PhColor theme value with width 34925, a square cap and a
            // round join, and its line reference gets style color -1.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925.0, LineCap.Square, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 sets both the line and the fill reference colors. Its outline has width 9525
            // and a round join but no cap.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 is slot 7 with a 9525 width.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Square, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
            // Slots 10, 11, 12, 17, 18 and 27 share this Light1 outline with transforms 0.95 and
            // 0.54 and width 9525. They differ in text, fill or dash style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                    FontSize = 9.0, Kerning = 1200
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            // The solid fill is set after ApplyLineProperties, so it is placed on the
            // ShapeProperties that call left in _spPr.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slot 12 adds a dotted dash style. Slot 17 has exactly the same settings.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, DashStyle.Dot, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slot 13 uses a Light1 outline with only the 0.95 transform, plus round cap, single
            // line, center alignment and round join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slots 14 and 15 are set up identically but hold separate entries from separate
            // SetStyleEntry calls.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slot 16 sets only the outline color, Dark1 with 0.6 and 0.4. Width, cap, dash and
            // join are all left null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.6, 0.4, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, DashStyle.Dot, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
            // Slots 19, 26 and 28 repeat slot 3: only a Light1-based font color and 9-point text.
            entry._defRPr = new TextFormat(true)
            {
                    FontSize = 9.0, Kerning = 1200
            };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slots 20 and 21 share one entry that has only what SetStyleEntry gives it, with a
            // Text1 font color.
            entries[20] = entries[21] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0, Kerning = 1200
			};
			entries[22] = entry;

			// Slot 23 is the only slot whose font color is plain Light1 with no transform. It also
			// has a round-capped Light1 outline.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entries[23] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null)), StyleEntryModifier.None);
			// Slot 24 is the largest text format, 16-point bold with spacing 100 and baseline 0,
			// and it carries a text shadow.
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 16.0, Bold = true, Kerning = 1200, Spacing = 100, Baseline = 0.0
			};
			// The effect list is created empty and then receives a single outer shadow.
			DynamicArray<Effect> dynamicArray = new DynamicArray<Effect>(0);
			OuterShadowEffect value = new OuterShadowEffect();
			// The shadow has radius 5.333333333333333, distance 4 and direction 90. It is aligned
			// to the top and does not rotate with the shape.
			value.Radius = 5.333333333333333;
			value.Distance = 4.0;
			value.Direction = 90.0;
			value.Alignment = RectAlignment.Top;
			value.RotateWithShape = false;
			// The shadow color is preset color 35. Its space and first component are set to the
			// same preset value, and InternalAlpha is set to 40.
			SchemeColor color = SchemeColor.CreatePresetColor(35);
			color.InternalAlpha = 40;
			color.Space = ColorDefaults.Preset;
			color.Component1 = 35;
			value.Color = color;
			dynamicArray.Add(value);
			// The effects are attached to the text run format, so the shadow applies to the text
			// of slot 24.
			entry._defRPr.Effects = dynamicArray;
			entries[24] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slot 25 returns to the 0, 0, 0 arguments but still gives its line reference style
			// color -1. Its PhColor outline has width 19050 and a square cap.
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Square, null, null, null, null, null, null, null, null);
			entries[25] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0, Kerning = 1200
			};
			entries[26] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
			// Slot 27 is slot 11 with a plain Light1 fill instead of the darker Dark1 fill.
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0, Kerning = 1200
			};
			entries[28] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slot 29 is left with only what SetStyleEntry gives it, like slots 20 and 21.
			entries[29] = entry;

			// The table is assigned once all 30 slots are filled, so the style never holds a
			// partly built array.
			z.styleEntries = entries;
            return z;
        }

        #endregion
	}
}
