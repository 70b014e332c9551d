/*
 * Builds one fixed chart style: a ChartStyle created with the value 398, given a small circular
 * default marker and a table of 30 style entries. Every entry is built the same way. SetStyleEntry
 * fills the shared local through its ref parameter with ThemeFont.Minor, a color and a modifier.
 * Optional steps then add line properties, a fill brush, default run text properties or text body
 * properties before the entry is stored in its slot. The array is attached to the style only after
 * all slots are written.
 */
using System;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

#nullable enable

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no parameters and builds a new ChartStyle and a new entry array on each call.
        /// </summary>
        static ChartStyle BuildDefaultStyles17()
        {
            ChartStyle chartStyle = new ChartStyle(398);
            // The default marker is a circle of size 4, set directly through its fields rather
            // than through SetStyleEntry.
            chartStyle.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 4 };
            // There are thirty slots, and every index from 0 to 29 is assigned below. Slots 20 and
            // 21 share one object, so no slot is left null.
            StyleEntry[] array = new StyleEntry[30];
            // Starts as null. SetStyleEntry gets it by ref and must leave it non-null, because
            // fields are written on it straight after each call.
            StyleEntry? styleEntry = null;
            // Used only to convert the text body insets of slot 4.
            IO.OpenXml.UnitConverter instance = IO.OpenXml.UnitConverter.DefaultInternal;
            // Text1 with two transform arguments of 0.5. This instance serves slot 0 only; later
            // slots that want the same color build their own through the same call.
            SchemeColor? fillColor = CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null);
            // All thirty calls pass zeros for the three numeric arguments and ThemeFont.Minor. The
            // entries differ in color, modifier and whatever is applied afterwards.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, fillColor, StyleEntryModifier.None);
            // Sets 9-point default run text. The same size recurs in slots 1, 2, 3, 4, 10, 19, 22,
            // 26 and 28; slot 24 is the only run format that differs.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Line widths in this method take three values: 9525, 19050 (2 × 9525) and 28575 (3 ×
            // 9525). Many outlined entries pair 9525 with a round cap, single style, centered pen
            // and round join, as here.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[1] = styleEntry;
            // Slots 2 and 20/21 are the only entries created with both AllowNoLineOverride and
            // AllowNoFillOverride; every other slot passes None.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoLineOverride | StyleEntryModifier.AllowNoFillOverride);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Adds a solid Background1 fill on top of the thin Text1 outline.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[2] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[3] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // A Dark1 line with the 0.25/0.75 pair. No width, cap, style or join is given, unlike
            // the other outlined text entries.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            // Slot 4 is the only entry given text body properties: unrotated, horizontal,
            // wrapping, clipped in both directions and anchored to the center.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The insets are converted from EMUs to pixels. At 914400 EMU per inch, 36576 is 0.04
            // inch and 18288 is 0.02 inch, so the left and right padding is twice the top and
            // bottom padding.
            styleEntry._bodyPr.InsetLeft = instance.EmusToPixelsFP(36576L);
            styleEntry._bodyPr.InsetTop = instance.EmusToPixelsFP(18288L);
            styleEntry._bodyPr.InsetRight = instance.EmusToPixelsFP(36576L);
            styleEntry._bodyPr.InsetBottom = instance.EmusToPixelsFP(18288L);
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 5 and 6 set style color -1 on both the line and fill references. Slots 7, 9
            // and 25 set it on the line reference only, and slot 8 on the fill reference only.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 to 9 and 25 draw their line or fill with PhColor instead of a fixed Text1 or
            // Dark1 color. Here the fourth argument is 0.5 and the other color arguments are null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // A gradient fill of three PhColor stops, each with its own transform values. It is
            // drawn at an angle of 90, is not scaled and rotates with the shape.
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.RotateWithShape = true;
            gradientBrush.GradientStops = new SchemeGradientStop[3];
            // gradientStops refers to the array just assigned, so writing its elements fills the
            // brush's stops directly.
            SchemeGradientStop[] gradientStops = gradientBrush.GradientStops;
            // The positions 0, 50000 and 100000 place the stops at the start, middle and end of
            // the 0 to 100000 range.
            gradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.1, null, null, 0.67, 1.05, null), 0);
            gradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.73, 1.03, null), 50000);
            gradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.81, 1.09, null), 100000);
            gradientBrush.Angle = 90.0;
            gradientBrush.Scaled = false;
            styleEntry._spPr._fill = gradientBrush;
            array[5] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The slot 6 outline leaves the fourth argument null and passes 0.95 as the last one.
            // A solid PhColor fill replaces slot 5's gradient.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[6] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A PhColor line at three times the usual width, with a flat cap and round join and no
            // fill. Slot 9 repeats this exact setup.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 pairs a thin Light1 outline with a solid PhColor fill.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[8] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 11 uses the 0.65/0.35 pair for both colors: Text1 for the line and Dark1 for
            // the fill.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            array[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 12, 13, 17 and 18 share the full round line setup and differ only in the
            // transform pair. Slots 12 and 18 both use 0.35/0.65, slot 13 uses 0.65/0.35 and slot
            // 17 uses 0.75/0.25.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[13] = styleEntry;
            // Slot 14 keeps only what SetStyleEntry sets, as does slot 29.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Only the line color is given here. The transforms this call chooses for it are
            // replaced right below.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, null, null, null, null, null, null, null, null, null, null, null, null, null);
            // Replaces the line color's transform list with a tint of 0.15 followed by two alpha
            // transforms. The cast assumes the line brush is a SolidColorBrush; any other brush
            // type throws InvalidCastException.
            ColorTransform[] arg = new ColorTransform[3]
            {
                new ColorTransform(ColorTransformType.Tint, 0.15),
                new ColorTransform(ColorTransformType.Alpha, 0.85),
                new ColorTransform(ColorTransformType.Alpha, 0.1)
            };
            ((SolidColorBrush)styleEntry._spPr._lineProperties.Brush).color.Transforms = arg;
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoLineOverride | StyleEntryModifier.AllowNoFillOverride);
            // Slots 20 and 21 hold the same object reference, so a later change made through
            // either one is seen through both.
            array[21] = (array[20] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line color is left null and the brush is overwritten right after with a fixed
            // RGB color. That makes slot 23 the only entry whose line is not tied to a theme
            // color.
            ApplyLineProperties(ref styleEntry._spPr, null, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
            array[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 text is 14 point with no capitalization and kerning of 20.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 14.0,
                Capitalization = TextCaps.None,
                Kerning = 20
            };
            array[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 draws a dotted PhColor line at 19050, twice the usual width, with a flat
            // cap.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, DashStyle.Dot, null, null, null, null);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 27 has a thin Text1 outline with the 0.15/0.85 pair and a solid Light1 fill. It
            // is close to slot 2, but uses Light1 instead of Background1 and has no round cap,
            // join or override modifiers.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[28] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[29] = styleEntry;
            // Attached only once all thirty slots hold entries.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
