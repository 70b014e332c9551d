/*
 * Builds one fixed, fully populated chart style numbered 338 and returns it to whatever caller
 * within the partial ChartStyle class asks for it. A single StyleEntry variable is passed by ref
 * to SetStyleEntry before each slot, then given extra line, fill, text-run or text-body settings
 * and stored into a 30-slot array. Slots 5 and 6, and slots 20 and 21, receive the same object
 * reference, so they share every setting. The finished array becomes the style's entries and is
 * returned along with a default circle marker.
 */
using System;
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
        /// Runs straight through with no branching or input, so every call yields an equivalent
        /// style whose entries are filled in the same order.
        /// </summary>
        private static ChartStyle CreateDefaultStyles29()
        {
            // The constructor argument is the style number, matching the 338 in this partial
            // file's name.
            ChartStyle chartStyle = new ChartStyle(338);
            // The default marker is a circle of size 6; series-specific marker settings are not
            // made here.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Thirty slots, indexed 0 to 29; each index below is assigned once, so no slot is left
            // null when the array is published.
            StyleEntry[] entries = new StyleEntry[30];
            // Reused as a ref cursor: each block hands it to SetStyleEntry first, and only then
            // changes fields on what it holds.
            StyleEntry entry = null;

            // 0
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 0 is the only nine-point text format here that is also bold and set to all
            // capitals.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.All
            };
            entries[0] = entry;

            // 1
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            // The line arguments here (Light1, 0.95, 0.54, 12700, flat cap, single line, centred
            // pen, round join) reappear unchanged for slot 22.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[1] = entry;

            // 2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 2 replaces whatever shape properties SetStyleEntry left with a new object, so
            // its only fill is the gradient built below.
            entry._spPr = new ShapeProperties(false);
            var radialGradient = new GradientBrush();
            radialGradient.TileFlipMode = TileFlipMode.None;
            radialGradient.RotateWithShape = true;
            // Exactly two stops; both derive from Dark1, with the transform pairs 0.65/0.35 at the
            // first stop and 0.85/0.15 at the second.
            radialGradient.GradientStops = new SchemeGradientStop[2];
            // Stop positions 0 and 100000 place the two colours at the two ends of the gradient
            // path.
            radialGradient.GradientStops[0] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            radialGradient.GradientStops[1] = new SchemeGradientStop(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
            // A circular path shade with all four FillToRect values set to 50000 makes the
            // gradient radiate from the centre of the shape.
            radialGradient.PathShadeType = PathShadeType.Circle;
            radialGradient.FillToRect = new Rectangle(50000, 50000, 50000, 50000);
            entry._spPr._fill = radialGradient;
            // Slot 2 uses size 10 text where the other plain text formats here use 9.
            entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
            entries[2] = entry;

            // 3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true){FontSize = 9,Kerning = 1200};
            entries[3] = entry;

            // 4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 4 gets a solid Light1 fill on fresh shape properties, plus the only text-body
            // settings in this style.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9, Kerning = 1200
            };
            // The body properties keep text unrotated, horizontal and wrapped, and clip any
            // overflow both vertically and horizontally.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Insets are symmetric: 3.84 left and right, 1.92 top and bottom, so the side padding
            // is exactly twice the top and bottom padding.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // The text is anchored vertically centred and also centred as a block, with autofit
            // taken from ChartDefaults.Rect.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            // 5
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Slots 5, 7, 8 and 9 pass 3 for the second and third numeric arguments to
            // SetStyleEntry where every other slot passes 0.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one object in both slots, so a later change to
            // entries[5] also shows up in entries[6].
            entries[5] = entries[6] = entry;

            // 7
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // The line reference colour is replaced by a style colour built from -1; slots 8, 9
            // and 25 do the same.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The line colour is PhColor rather than a fixed theme colour, and this slot passes
            // 34925, larger than the 9525 used by slots 8 and 9.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            // 8
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Slot 8 is the only entry that sets both the line and fill reference colours this
            // way.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Only a round join is set besides PhColor and 9525; slot 9 repeats these values and
            // adds a round cap.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;

            // 9
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            // 10
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            // Slots 10 and 18 share these line arguments exactly, but slot 10 also adds a
            // nine-point text format.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;

            // 11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Uses the same line arguments as slots 10 and 27.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            // Assigned after ApplyLineProperties, so this relies on that call leaving a non-null
            // ShapeProperties in _spPr.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            // 12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Slots 12 and 17 are identical: the same line arguments with a dash style and no text
            // settings.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            // 13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Differs from slot 23 in passing null where slot 23 passes 0.54, and in its Text1
            // text colour against slot 23's Light1.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            // 14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry sets; slots 20, 21 and 29 are built the same
            // way.
            entries[14] = entry;

            // 15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Same shape as slot 13's line except for 0.1 in the fourth argument.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            // 16
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // The smallest value in that position here, 0.05, and the only line call that passes
            // null for the next argument.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.05, null,
                null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            // 17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            // 18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            // 19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            // Slots 3, 19, 26 and 28 are built identically: Light1 with 0.85 text colour and a
            // nine-point format.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9, Kerning = 1200
            };
            entries[19] = entry;

            // 20
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Like slots 5 and 6, both indices point to the same object.
            entries[20] = entries[21] = entry;

            // 22
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            // Same line arguments as slot 1, with a nine-point text format and no bold.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9, Kerning = 1200
            };
            entries[22] = entry;

            // 23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                StyleEntryModifier.None);
            // Light1 with no transform is this entry's text colour, unlike the Text1 used by most
            // plain entries.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            // 24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 24 has the largest text here at size 16, bold, and is the only one with a
            // spacing and baseline value and a text effect.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0
            };
            // Starts empty and receives exactly one effect, the outer shadow.
            DynamicArray<Effect> defRPrEffectLst = new DynamicArray<Effect>(0);
            OuterShadowEffect shadow = new OuterShadowEffect();
            // 80d / 15d gives a radius of about 5.333; the d suffixes force floating-point
            // division, where 80 / 15 would truncate to 5.
            shadow.Radius = 80d / 15d;
            shadow.Distance = 4d;
            shadow.Direction = 90;
            shadow.Alignment = RectAlignment.Top;
            shadow.RotateWithShape = false;
            // The shadow colour is a preset colour with an alpha transform of 0.4 applied before
            // it is assigned.
            var color = SchemeColor.CreatePresetColor(35);
            color.Apply(new ColorTransform(ColorTransformType.Alpha, 0.4));
            shadow.Color = color;
            defRPrEffectLst.Add(shadow);
            // The effect list belongs to the text-run format, not the shape properties, so the
            // shadow is on the text.
            entry._defRPr.Effects = defRPrEffectLst;
            entries[24] = entry;

            // 25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Like slots 7 and 9 this uses the style-colour line reference and PhColor, here with
            // 19050 and a round cap but no join.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050,
                LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            // 26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true){FontSize = 9,Kerning = 1200};
            entries[26] = entry;

            // 27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            // As in slot 11, the fill goes into the shape properties left after the line call;
            // here it is plain Light1.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            // 28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
                StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true){FontSize = 9,Kerning = 1200};
            entries[28] = entry;

            // 29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Last slot; it keeps only what SetStyleEntry sets.
            entries[29] = entry;

            // Only the fully filled array is attached, so callers never see a partly built style.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
