/*
 * Builds the fixed table of thirty style entries for chart style 369 and returns it in a
 * ChartStyle whose default marker is a size-4 circle. One local entry is passed by reference to
 * SetStyleEntry at the start of each slot. ApplyLineProperties, direct writes to fill, text format
 * and body properties, and reference-color overrides then refine it before it is stored at its
 * index. Statement order inside a slot matters, but the slots are separate, except slots 20 and
 * 21, which share one object. The finished array is attached to the result only after every slot
 * has been filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and reads no shared state, so each call yields a new ChartStyle and a new
        /// array; each index from 0 to 29 is assigned exactly once below, with 20 and 21 assigned
        /// in the same statement.
        /// </summary>
        private static ChartStyle CreateDefaultStyles3()
        {
            // The marker is set in the object initializer, so it is in place before any entry is
            // built.
            ChartStyle result = new ChartStyle(369)
            {
                defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 4 }
            };
            // Fixed length of 30; anything that reads styleEntries by index depends on this size
            // and on the slot order below.
            StyleEntry[] array = new StyleEntry[30];
            // Starts null and is only touched through ref calls to SetStyleEntry, which open each
            // slot.
            StyleEntry styleEntry = null;
            // Slot 0 is a text-only entry: minor theme font, Text1 with the transform pair 0.5,
            // 0.5, and 9-point default run properties, with no outline or fill; slots 3, 19, 26
            // and 28 repeat exactly these calls.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Adds a Text1 outline with the pair 0.15, 0.85 at width 9525, round caps and joins,
            // single compound style and centered pen; slot 22 repeats slot 1 exactly.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[1] = styleEntry;
            // Slot 2 is one of two setups that allow both the no-fill and the no-line override;
            // the other is the entry shared by slots 20 and 21.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties, which takes the same shape properties
            // by ref.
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
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 gives its outline only a color (Dark1 with 0.25, 0.75), leaving width, caps,
            // joins and dash unset, and fills with Light1.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            // Only slot 4 carries body properties: text stays horizontal, wraps, is clipped on
            // both axes and is centered, with left and right insets (3.84) twice the top and
            // bottom ones (1.92).
            styleEntry._bodyPr = new TextBodyProperties
            {
                Rotation = 0.0,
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
            array[4] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 5 and 6 override both the line and fill reference colors with style color -1;
            // slots 7, 9 and 25 override only the line reference, and slot 8 only the fill
            // reference.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Passes 0.5 as the fourth value argument, the only call here that fills that
            // position.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 5 fills with a three-stop gradient of the placeholder color; the stops differ
            // only in their transform values and sit at 0, 50000 and 100000, the start, middle and
            // end of the stop scale.
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.RotateWithShape = true;
            gradientBrush.GradientStops = new SchemeGradientStop[3];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.1, null, null, 0.67, 1.05, null), 0);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.73, 1.03, null), 50000);
            gradientBrush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.81, 1.09, null), 100000);
            // Angle and scaling are set after the stops, and the brush is attached to the fill
            // only once it is complete.
            gradientBrush.Angle = 90.0;
            gradientBrush.Scaled = false;
            styleEntry._spPr._fill = gradientBrush;
            array[5] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 6 is the only call that passes a value (0.95) in the last position; its fill is
            // the plain placeholder color.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[6] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7 and 9 are identical: a placeholder-colored line at 28575, three times the
            // 9525 width used elsewhere, with flat caps and no fill set.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575L, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 outlines in Light1 at width 9525 and fills with the placeholder color.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525L, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[8] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575L, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 10 matches slot 1 except that cap, compound style, alignment and join are left
            // null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525L, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The same Text1 pair 0.65, 0.35 drives both the outline and the solid fill, so the
            // two colors match.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525L, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null));
            array[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 12, 13, 17 and 18 differ only in the Text1 pair (0.35/0.65, 0.65/0.35,
            // 0.75/0.25, 0.35/0.65), which makes slots 12 and 18 identical.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[13] = styleEntry;
            // Slot 14, like slot 29, keeps only what SetStyleEntry sets: minor font, Dark1 text
            // color and no modifiers.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 15 uses the outline of slot 1 with a plain Dark1 text color and no text format.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // No width is passed here, and the next line applies a luminance transform of 0.1 to
            // the brush this call produced, so it must come after it.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._lineProperties.Brush.ApplyColorTransform(new ColorTransform[] { new ColorTransform(ColorTransformType.Luminance, 0.1) });
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The chained assignment stores one object in both slots 20 and 21, so any later
            // change made through either index shows in both.
            array[21] = (array[20] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525L, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Null is passed for the theme color, and the brush is replaced next with a fixed RGB
            // value; that write goes through _lineProperties, so it must follow this call.
            ApplyLineProperties(ref styleEntry._spPr, null, null, null, null, 9525L, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
            array[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 has the largest text, 14 points instead of the 9 used elsewhere, with
            // capitalization off and character spacing 20.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 14.0,
                Capitalization = TextCaps.None,
                Spacing = 20
            };
            array[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 draws a dashed placeholder-colored line at 19050, twice the 9525 width, with
            // flat caps.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050L, LineCap.Flat, null, null, null, DashStyle.Dash, null, null, null, null);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 27 pairs a Text1 outline (0.15, 0.85) at width 9525 with a Light1 fill, the
            // same fill as slot 4 but without text or body settings.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525L, null, null, null, null, null, null, null, null, null);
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
            // The result keeps a reference to this array once every slot is filled.
            result.styleEntries = array;
            return result;
        }
    }
}
