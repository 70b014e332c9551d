/*
 * Builds one predefined chart style, numbered 334, as a ChartStyle holding a default marker and a
 * 30-slot table of style entries. Each slot is filled by a block that starts with a SetStyleEntry
 * call on the shared entry variable, using the minor theme font and a Dark1- or Light1-based
 * color. The block then adjusts that entry's shape, line, fill, effect, text-run or text-body
 * settings and stores it in its slot. The locals entry, effects, shadow and shadowColor are reused
 * from block to block, so each block's changes must stay between its own SetStyleEntry call and
 * its store. The filled table is attached to the style, which is returned.
 */
using System;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        static ChartStyle CreateDefaultStyle61()
        {
            var style = new ChartStyle(334);

            // A circle marker of size 6 is the marker default for this style.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };

            // Every index from 0 through 29 is assigned below. The style ends up with no null
            // slots.
            var entries = new StyleEntry[30] as StyleEntry[];
            // Starts as null and is passed by ref to each SetStyleEntry call, which hands back the
            // entry that the following lines fill in.
            StyleEntry entry = null;

            // Slot 0 adds only bold 9-point text on top of the base entry. It has no line or fill
            // changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, 0.25));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, 0.25));
            // The text color and the line color use the same Dark1 transform pair (.75, 0.25), so
            // the label and its line match. Its 19050 width is twice the 9525 used by the thin
            // lines further down.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .75, 0.25, null, 19050, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // Capitalization = TextCaps.All shows this slot's text in capitals. Slot 0 is bold
            // instead.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.All, Baseline = 0 };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .25, 0.75, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            // Replaces the fill with a circular path gradient. The stop positions 0, 39000 and
            // 100000 are on a scale where 100 * 1000 marks the far end. Light1 runs unchanged to
            // 39000, then moves to the .75-transformed Light1 at the end. FillToRect extends from
            // -80000 to 180000 on its vertical bounds, so the shading center can sit outside the
            // shape.
            entry._spPr._fill = new GradientBrush
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,

                GradientStops = new[]
				{
					new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
					new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000),
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, .75), 100 * 1000)
				},

                PathShadeType = PathShadeType.Circle,
                FillToRect = new Rectangle(50 * 1000, -80 * 1000, 50 * 1000, 180 * 1000)
            };
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Discards any shape properties already on the entry and starts from a fresh
            // ShapeProperties(false) before setting the pattern fill and shadow.
            entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
            // The two pattern colors are Dark1 with the (.65, 0.35) and (.75, 0.25) transforms. In
            // every transform pair in this method, the two values add up to 1.
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.Percent75, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .65, 0.35), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, 0.25));
            var effects = new DynamicArray<Effect>(0);

            var shadow = new OuterShadowEffect
            {
                Radius = 16.0 / 3, Distance = 4, Direction = 45,
                Alignment = RectAlignment.TopLeft, RotateWithShape = false
            };

            var shadowColor = SchemeColor.CreatePresetColor(35);
            // Applies an alpha transform of 0.4 to the preset color. The result is also used for
            // the slot 4 shadow.
            shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.4));

            shadow.Color = shadowColor;
            effects.Add(shadow);
            entry._spPr._effects = effects;
            entry._defRPr = new TextFormat(true) { FontSize = 10, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 1200, Baseline = 0 };
            entries[3] = entry;

            // Slot 4 repeats slot 3's pattern fill, shadow and 10-point bold text. It also adds
            // the text-body settings below.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.Percent75, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .65, 0.35), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, 0.25));
            // A fresh effects list is needed. Reusing slot 3's list would attach the new shadow to
            // both entries.
            effects = new DynamicArray<Effect>(0);

            shadow = new OuterShadowEffect
            {
                Radius = 16.0 / 3,
                Distance = 4,
                Direction = 45,
                Alignment = RectAlignment.TopLeft,
                RotateWithShape = false,
                Color = shadowColor
            };

            effects.Add(shadow);
            entry._spPr._effects = effects;
            entry._defRPr = new TextFormat(true) { FontSize = 10, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 1200, Baseline = 0 };

            // Text is clipped in both directions, wraps, and is anchored to the centre. The left
            // and right insets (3.84) are twice the top and bottom insets (1.92).
            entry._bodyPr = new TextBodyProperties
            {
                Rotation = 0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = 3.84,
                InsetTop = 1.92,
                InsetRight = 3.84,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect
            };
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Clears the color of the fill reference, since this slot's explicit solid fill uses
            // PhColor. Slots 7, 9 and 25 do the same for the line reference.
            entry._fillRef._color = SchemeColor.CreateSchemeColor(SchemeColorType.Null);

            entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            effects = new DynamicArray<Effect>(0);

            // Assigned a new value rather than applying 0.2 alpha to the existing one. That keeps
            // the 0.4-alpha color already set on the slot 3 and 4 shadows unchanged.
            shadowColor = SchemeColor.CreatePresetColor(35);
            shadowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.2));

            shadow = new OuterShadowEffect
            {
                Radius = 40.0 * 2 / 3,
                HorizontalScalingFactor = 1.02,
                VerticalScalingFactor = 1.02,
                Alignment = RectAlignment.Center,
                RotateWithShape = false,
                Color = shadowColor
            };

            effects.Add(shadow);
            entry._spPr._effects = effects;
            // Slots 5 and 6 hold the same StyleEntry reference. Any later change made through
            // either slot also shows in the other.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateSchemeColor(SchemeColorType.Null);
            // 12700 * 2.5 evaluates to 31750, the same width slot 22 passes directly. The PhColor
            // line gets 0.85 in the fourth argument and a round cap.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 12700 * 2.5, LineCap.Round, null, null, LineJoin.Round);

            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._fillRef._color = SchemeColor.CreateSchemeColor(SchemeColorType.Null);
            entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
            // Builds the same 0.85-adjusted PhColor as the slot 7 line, through the longer
            // CreateThemeColorWithTransforms overload with the other transforms left null.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateSchemeColor(SchemeColorType.Null);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .35, .65, null, 9525);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .65, .35, null, 9525);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .5, .5));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Slots 12 and 17 are configured identically: a thin Dark1 line with a RoundDash dash
            // style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .35, .65, null, 9525, null, null, null, null, DashStyle.RoundDash);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .65, .35, null, 9525, null, null, null, LineJoin.Round);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Slots 14, 20, 21 and 29 keep only what SetStyleEntry provides, with no further
            // overrides.
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            // Set after ApplyLineProperties so that this gradient, not the brush from that call,
            // is the line brush that remains. The stops are listed with position 100000 first and
            // 0 second. Dark1 is at the far end and Light1 at the start, with Angle 90 and Scaled
            // off.
            entry._spPr._lineProperties.Brush = new GradientBrush
            {
                GradientStops = new[]
				{
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .95, .05, .42), 100000),
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, .75, null, .36), 0)
				},
                Scaled = false,
                Angle = 90
            };

            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            // Unlike slot 15, every argument here is null, so no 9525 width, cap or join is
            // passed. The gradient assigned next is the same as slot 15's.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, null);

            entry._spPr._lineProperties.Brush = new GradientBrush
            {
                GradientStops = new[]
				{
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .95, .05, .42), 100000),
					new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, .75, null, .36), 0)
				},
                Scaled = false,
                Angle = 90
            };

            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .35, .65, null, 9525, null, null, null, null, DashStyle.RoundDash);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .5, .5, null, 9525);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, 0.25));
            entry._spPr = CreateSpPr();
            // The fill is Light1 transformed with .95 and, in the fourth argument, .39. The line
            // properties come from CreateSpPr.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, .95, null, .39));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .75, .25, null, 31750, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .5, .5, null, 9525, null, null, null, LineJoin.Round);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
            // The largest text in the table is this slot's 18-point bold run.
            entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Kerning = 1200, Baseline = 0 };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateSchemeColor(SchemeColorType.Null);
            // A 19050-wide PhColor line with a round cap. The line reference color is cleared as
            // in slot 7.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .65, .35, null, 9525);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
            entry._spPr = CreateSpPr();
            // Pen.NoPen replaces the line properties from CreateSpPr, so this slot draws no
            // outline while keeping 9-point text.
            entry._spPr._lineProperties = Pen.NoPen;
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entries[29] = entry;

            // The array is attached only after all 30 slots are filled, and the finished style is
            // returned.
            style.styleEntries = entries;

            return style;
        }
    }

}
