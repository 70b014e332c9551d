/*
 * Builds one fixed chart style, numbered 248, by filling a 30-slot array of style entries and
 * attaching it with a circle marker of size 6. A single local variable is passed by reference to
 * SetStyleEntry for each slot. Its text format, line, fill or body properties are then overridden,
 * and it is stored at a fixed index. The slot index is the only link between a visual element and
 * its formatting, so the order and targets of these assignments define the style. Nothing is read
 * from input; each call returns a new ChartStyle built from the same constants.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart style.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Builds the built-in chart style with id 248.
        /// </summary>
        /// <returns></returns>
        private static ChartStyle BuildDefaultStyle7()
        {
            // The constructor receives 248, the id this method builds. The default marker, a
            // circle of size 6, is set in the object initializer so the style carries it from
            // creation.
            ChartStyle style = new ChartStyle(248)
            {
                defaultMarker = new MarkerLayout
                {
                    _symbol = MarkerStyle.Circle,
                    _size = 6
                }
            };
            // There are thirty slots, indexed 0 to 29. Every index is assigned below, with two
            // pairs sharing one entry by chained assignment, so no slot is left null when the
            // array is attached.
            StyleEntry[] entries = new StyleEntry[30];
            // This starts as null and is handed by reference to SetStyleEntry before its first
            // use, so each block below works on whatever that call leaves in it.
            StyleEntry entry = null;
            // Slot 0 takes its text color from Light1 with a 0.75 transform value. Its text format
            // is then replaced by a bold, all-capitals 9-point format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // This is assigned after SetStyleEntry, so it is the format kept in the entry whatever
            // that call put in _defRPr.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Bold = true,
                Capitalization = TextCaps.All
            };
            entries[0] = entry;
            // Slot 1 has the same text color as slot 0, plus a single flat-capped Light1 line at
            // 0.5. The same combination of color, line and 9-point format recurs in slots 22 and
            // 28.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // This replaces the entry's ShapeProperties with a new instance before the gradient is
            // set, so the fill is built on an empty shape.
            entry._spPr = new ShapeProperties(false);
            // This is a circular path gradient between two Dark1 variants. Following the DrawingML
            // convention of thousandths of a percent, stop positions 0 and 100000 mark the two
            // ends. A FillToRect of 50000 on every side puts the focus at the middle of the shape.
            entry._spPr._fill = new GradientBrush
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0),
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000)
                },
                PathShadeType = PathShadeType.Circle,
                FillToRect = new Rectangle(50000, 50000, 50000, 50000),
                TileRect = default(Rect)
            };
            // Slot 2 is the only plain text format at 10 points. The others use 9, except slot 24.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10,
                Kerning = 1200
            };
            entries[2] = entry;
            // Slot 3 repeats slot 0's text color with a normal-weight 9-point format and no line.
            // Slots 19 and 26 repeat this exact setup.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[3] = entry;
            // Slot 4 combines Dark1-based text, a solid Light1 fill and an explicit text body. It
            // is the only entry here with _bodyPr set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // The body is built field by field. Wrapping is on and both overflows clip. Text is
            // anchored at the vertical center, with left and right insets of 3.84 and top and
            // bottom insets of 1.92.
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
            entries[4] = entry;
            // Slots 5 to 9 are the only ones whose SetStyleEntry call passes 3 and 3 instead of 0
            // and 0.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The fill reference color becomes the style color -1. Slots 5 and 6 then hold the
            // same object, so a later change to one shows through the other.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entries[5] = entries[6] = entry;
            // Slots 7 and 9 set only the line reference color and a round-capped, round-joined
            // PhColor line. Slot 8 also sets the fill reference color, which is the only
            // difference between them.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            // Slot 10 pairs its 9-point text with a Light1 line at 0.95 and 0.54 in the fourth
            // argument. The same line appears in slots 11, 12, 17, 18 and 27, with a dash added in
            // 12 and 17.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            // The fill is set after ApplyLineProperties, which receives _spPr by reference, so
            // this assignment reaches the instance that call leaves there.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 13 and 15 differ only in the fourth argument, which is null here and 0.1 in
            // slot 15.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            // Slot 14 keeps only what SetStyleEntry sets; no line, fill or text format is added.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Unlike its neighbours, slot 16 passes null where the others pass 9525, and 0.05 in
            // the fourth position.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, .95, null, .05, null,
                null, null, null, null, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 20 and 21 share one entry that holds only the SetStyleEntry values.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = entry;
            // Slot 23 uses plain Light1 as its text color, the only untransformed Light1 text
            // color in the array.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            // Slot 24 is the large 16-point bold text entry and the only one given a text effect.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0
            };
            // set effect.
            DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
            OuterShadowEffect ose = new OuterShadowEffect();
            // The radius works out to 2/3 × 8 ≈ 5.333. The literals must stay doubles, because
            // integer division would give 2/3 = 0 and a radius of 0.
            ose.Radius = 2.0 / 3.0 * 8;
            ose.Distance = 4;
            ose.Direction = 90;
            ose.Alignment = RectAlignment.Top;
            ose.RotateWithShape = false;
            // The shadow color is preset 35. Space and Component1 are set explicitly to the preset
            // space and 35 after creation, and InternalAlpha 102 is applied to the same object.
            SchemeColor color = SchemeColor.CreatePresetColor(35);
            color.InternalAlpha = 102;
            color.Space = ColorDefaults.Preset;
            color.Component1 = 35;
            ose.Color = color;
            effects.Add(ose);
            // The effects list, holding only the shadow, is attached after the shadow is added,
            // and only to this slot's text format.
            entry._defRPr.Effects = effects;
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 25 uses a round-dotted, round-capped PhColor line of 19050, against the 9525
            // used elsewhere.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050,
                LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525,
                null, null, null, null, null, null, null, null, null);
            // Slot 27 repeats slot 10's line and adds a solid Light1 fill after it.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[28] = entry;
            // Slot 29 again keeps only the SetStyleEntry values.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[29] = entry;

            // The array is stored in the style only after every slot has been filled.
            style.styleEntries = entries;
            return style;
        }
    }
}
