/*
 * Builds one fixed chart style preset, numbered 387, as a static factory on the partial ChartStyle
 * class. CreateDefault7 creates the style and sets a default circle marker. It then fills a
 * 30-slot array of StyleEntry objects, one slot at a time, and attaches the array before returning
 * the style. Each slot follows the same sequence: SetStyleEntry is called on one shared local
 * through its ref parameter with a font and text color. Optional line, fill, text and body
 * settings are then written onto that entry before it is stored in its index.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

#nullable enable
namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the style of a chart.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and builds a new ChartStyle on every call; the result is fully populated
        /// before it is returned.
        /// </summary>
        static ChartStyle CreateDefault7()
        {
            ChartStyle tableStyle = new ChartStyle(387);
            // The default marker is stored on the style itself, apart from the entries array, as a
            // circle symbol with size 6.
            tableStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };
            // The array length of 30 fixes the slot count. Every index from 0 through 29 is
            // assigned below, with slot 21 reusing the object of slot 20, so no slot stays null.
            var entries = new StyleEntry[30];
            // One local carries every slot. It starts null and is passed by ref to SetStyleEntry
            // before each slot is configured, so the field writes that follow go to whatever entry
            // that call leaves in the variable.
            StyleEntry entry = null;
            // The default converter is used only for slot 4, to turn its EMU text insets into
            // pixel values.
            IO.OpenXml.UnitConverter converter = IO.OpenXml.UnitConverter.DefaultInternal;

            // Slot 0 sets only the font, a transformed Light1 text color and font size 9; it has
            // no line or fill settings.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // Line settings are written through the ref to entry._spPr, so they land on the entry
            // just prepared. Slot 22 repeats this exact setup, including the 12700 width argument
            // and font size 9.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null,
                null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 2 fills its shape with a two-stop gradient built from Dark1, with different
            // transform values at each stop.
            var gradientBrush = new GradientBrush();
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            // Stop positions use the DrawingML scale where 100000 means 100 percent, so 0 and
            // 100000 put the stops at the two ends. Slot 5 adds a middle stop at 50000, which is
            // halfway.
            gradientBrush.GradientStops = new SchemeGradientStop[] {
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000)
            };
            // Circle path shading makes this gradient spread outward around the fill-to rectangle
            // set next, which is given four equal 50000 values.
            gradientBrush.PathShadeType = PathShadeType.Circle;
            gradientBrush.FillToRect = new GrapeCity.Drawing.Rectangle(50000.0, 50000.0, 50000.0, 50000.0);
            // Here the shape properties come from CreateSpPr rather than from an
            // ApplyLineProperties call, and the gradient is then assigned as their fill; slot 6
            // follows the same pattern.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = gradientBrush;
            // Slot 2 is the only slot with font size 10.
            entry._defRPr = new TextFormat(true) { FontSize = 10 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[3] = entry;

            // Slot 4 combines a Dark1 line, a plain Light1 solid fill, font size 9 and a full set
            // of text body properties.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.25, 0.75, null,
                null, null, null, null, null, null,
                null, null, null, null);
            // The fill is assigned after ApplyLineProperties, so it is written onto the same shape
            // properties object that call worked on through the ref.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            // Slot 4 is the only slot that gets a TextBodyProperties object, so the text layout
            // values below apply to it alone.
            entry._bodyPr = new TextBodyProperties();

            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Insets are given in EMUs and converted here. At 914400 EMUs per inch, 36576 is 0.04
            // inch for left and right, and 18288 is 0.02 inch for top and bottom.
            entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576);
            entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288);
            entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576);
            entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;

            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slots 5, 6 and 8 set the fill reference color to a style color built from -1 while
            // their actual fill uses PhColor. Slots 7, 9 and 25 do the same for the line reference
            // instead.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, null, null, null,
                null, null, null, null, null, null,
                null, null, null, null);
            // The gradient variable now points to a new object, so slot 2 keeps its own brush
            // while slot 5 gets a three-stop PhColor gradient.
            gradientBrush = new GradientBrush();
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            gradientBrush.GradientStops = new SchemeGradientStop[] {
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.02, null, null, 0.94, 1.03, null), 0),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1d, null, null, null, 1.1, 1d), 50000),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.99, null, null, null, 1.2, 0.78), 100000)
            };
            // Angle 90 gives this gradient a direction. No path shading type is set on it, unlike
            // slot 2.
            gradientBrush.Angle = 90;
            entry._spPr._fill = gradientBrush;

            entries[5] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[6] = entry;

            // Slot 7 is the only slot that passes 3 rather than 0 as the second and third
            // SetStyleEntry arguments.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7, 9 and 25 draw PhColor lines with square caps and differ in the width
            // argument (34925, 28575 and 19050). Slot 25 adds a LargeDashDot dash and passes no
            // join.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                34925, LineCap.Square, null, null, LineJoin.Round, null,
                null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, null, null, null,
                9525, null, null, null, null, null,
                null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Square, null, null, LineJoin.Round, null,
                null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525, null, null, null, null, null,
                null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[10] = entry;

            // Slot 11 pairs a transformed Light1 line with a solid transformed Dark1 fill. Slot 27
            // has the same text color and line but a plain Light1 fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525, null, null, null, null, null,
                null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            // Slots 12 and 17 add a RoundDot dash to a 9525 line: slot 12 draws it in Light1 and
            // slot 17 in Text1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525, null, null, null, null, DashStyle.RoundDot,
                null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, null,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null,
                null, null, null, null);
            entries[13] = entry;

            // Slots 14, 20, 21 and 29 carry nothing beyond what SetStyleEntry sets.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slots 15 and 16 use Light1 lines whose later transform arguments are 0.1 instead of
            // the 0.54 used by most other Light1 lines. Slot 16 also passes no width argument.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.1,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null,
                null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, 0.1, 0.1,
                null, null, null, null, LineJoin.Round, null,
                null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Text1, 0.95, null, 0.54,
                9525, null, null, null, null, DashStyle.RoundDot,
                null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525, null, null, null, null, null,
                null, null, null, null);
            entries[18] = entry;

            // Slots 19, 26 and 28 repeat slots 0 and 3: a transformed Light1 text color at font
            // size 9, with no line or fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[20] = entry;

            // Slot 21 gets the same entry reference as slot 20 with no new SetStyleEntry call. The
            // two slots therefore share one object, and a later change through either index shows
            // in both.
            entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null,
                null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // The color argument is null here. The brush assigned right after is a fixed RGB solid
            // color rather than a theme color.
            ApplyLineProperties(ref entry._spPr,
                null, 0.35, 0.65, null,
                9525, LineCap.Round, null, null, LineJoin.Round, null,
                null, null, null, null);
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only slot with text effects: font size 16, bold, spacing 100 and a
            // single outer shadow held in an effect array sized for one item.
            var dynDropShadow = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(1);
            var dropShadow = new OuterShadowEffect();
            dropShadow.Radius = 5.333333333333333d;
            dropShadow.Distance = 4;
            dropShadow.Direction = 90;
            dropShadow.Alignment = RectAlignment.Top;
            dropShadow.RotateWithShape = false;
            // The shadow color is read out, adjusted for alpha, color space and first component,
            // and written back through _e, so the shadow ends up holding the adjusted values.
            var color = dropShadow.Color;
            color.InternalAlpha = 102;
            color.Space = ColorDefaults.Preset;
            color.Component1 = 35;
            dropShadow._e = color;
            dynDropShadow.Add(dropShadow);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Spacing = 100,
                Effects = dynDropShadow
            };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // The line reference gets the same style color from -1 as slots 7 and 9, while the
            // line itself is drawn in PhColor.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                19050, LineCap.Square, null, null, null, DashStyle.LargeDashDot,
                null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525, null, null, null, null, null,
                null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[29] = entry;
            // The array is attached only after all 30 slots are assigned, so the style receives
            // the finished set of entries.
            tableStyle.styleEntries = entries;

            return tableStyle;
        }
    }
}
