/*
 * Builds the built-in chart style numbered 374: a ChartStyle with a default circle marker and a
 * table of 30 style entries. For each slot, one StyleEntry variable is passed by reference to
 * SetStyleEntry, which applies the font reference, font color and override modifiers. The entry is
 * then given its line, fill, text and body settings and stored at its array index. The finished
 * array is attached to the style only after every index from 0 to 29 has been assigned.
 */
#nullable enable

using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Describes chart's style.
    /// </summary>
    public partial class ChartStyle
    {

        #region Get default chart styles

        /// <summary>
        /// Returns a new ChartStyle on every call, so callers can change the result without
        /// affecting later calls. Entries reuse a few recurring patterns: a Text1-based font color
        /// with the 0.65/0.35 transform pair, a 9-point TextFormat, and Text1 lines with a paired
        /// transform whose two values sum to 1 (0.15/0.85, 0.35/0.65, 0.05/0.95, 0.5/0.5).
        /// </summary>
        private static ChartStyle CreateDefaultStyle374()
        {
            // The number passed to the constructor matches the style this method describes.
            var cs = new ChartStyle(374);
            // Series markers that set no symbol or size of their own take this circle of size 8.
            cs.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 8 };

            // Each index is one fixed style slot. All 30 are assigned below, some of them in
            // pairs, so a later reader never finds a null slot.
            var e = new StyleEntry[30];

            // The variable starts as null and is handed by ref to SetStyleEntry, so it holds
            // whatever entry that call leaves in it. Each array slot stores the reference the
            // variable holds at that moment.
            StyleEntry i = null;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // This replaces any text format SetStyleEntry may have left. Slot 0 is the only entry
            // with all-caps text.
            i._defRPr = new TextFormat(true)
            {
                FontSize = 9f,
                Capitalization = TextCaps.All,
            };
            e[0] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // ApplyLineProperties receives _spPr by ref, so it can create or replace the shape
            // properties. Any later fill must therefore be set after this call.
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            i._defRPr = new TextFormat(true) { FontSize = 9f };
            e[1] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill goes onto the shape properties that ApplyLineProperties left in place.
            // Setting it earlier would risk it being replaced.
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            i._defRPr = new TextFormat(true) { FontSize = 9.0f };
            e[2] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f };
            e[3] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Here the shape properties are built directly rather than through
            // ApplyLineProperties, since only a fill is needed. The field must exist before _fill
            // is assigned on the next line.
            i._spPr = new ShapeProperties(false);
            i._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            i._defRPr = new TextFormat(true) { FontSize = 9f };
            var b = new TextBodyProperties();
            i._bodyPr = b;
            // Rotation 0 combined with horizontal text below keeps this entry's text upright.
            b.Rotation = 0;
            b.SpaceFirstLastParagraph = true;
            // The chained assignment gives both overflow directions the same clip value.
            b.HorizontalOverflowValue = b.VerticalOverflowValue = TextOverflowType.Clip;
            b.VerticalText = TextOrientation.Horizontal;
            b.WrapText = true;
            // The left and right insets are twice the top and bottom ones: 3.84 against 1.92.
            b.InsetLeft = 3.84;
            b.InsetTop = 1.92;
            b.InsetRight = 3.84;
            b.InsetBottom = 1.92;
            b.AnchorAlignment = VerticalAlignment.Center;
            b.AnchorCentered = true;
            b.AutoFit = ChartDefaults.Rect;
            e[4] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Both the line and fill references get the same style color built from -1. Slots 7, 9
            // and 25 set only the line reference's color, and slot 8 only the fill reference's.
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            i._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                null, null, null, null, null, null, null, null, null, null);
            // The fill uses the same PhColor scheme color as the line set just above.
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Slots 5 and 6 hold the same object, so any later change made through one of them is
            // visible through the other.
            e[5] = e[6] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            e[7] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            i._fillRef._color = SchemeColor.CreateStyleColor(-1);
            i._spPr = new ShapeProperties(false);
            // Only the first transform value is given here, unlike the paired values used
            // elsewhere in this method.
            i._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, null, null, null, null, null));
            e[8] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            e[9] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, null, null, null, null, null, null, null, null, null);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f };
            e[10] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null,
                28575, null, null, null, null, null, null, null, null, null);
            // Both the line and the fill use the 0.65/0.35 pair, on Text1 and Dark1 respectively.
            i._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            e[11] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e[12] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e[13] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // This entry carries only what SetStyleEntry applies, with no shape or text settings.
            // Slots 18 and 29 are built the same way.
            e[14] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e[15] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.05, 0.95, null,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e[16] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null,
                25400, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e[17] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            e[18] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f };
            // This entry uses the shared body-properties helper instead of the hand-built body of
            // slot 4.
            i._bodyPr = CreateTextBodyProperties();
            e[19] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 share one entry that allows both fill and line overrides, and it
            // sets nothing further.
            e[20] = e[21] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            i._defRPr = new TextFormat(true) { FontSize = 9f };
            e[22] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Dark1, null, null, null,
                9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            // A new Pen replaces the line properties set through ApplyLineProperties just above.
            // Its brush is a fixed RGB color rather than a theme color.
            i._spPr._lineProperties = new Pen();
            i._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
            e[23] = i;

            // This is the only entry that uses the major theme font, and at 20 points it is the
            // largest text size in the table.
            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 20f };
            i._bodyPr = CreateTextBodyProperties();
            e[24] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            i._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                19050, LineCap.Flat, null, null, null, DashStyle.Dash, null, null, null, null);
            e[25] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 9f };
            e[26] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref i._spPr,
                SchemeThemeColors.Text1, 0.5, 0.5, null,
                28575, null, null, null, null, null, null, null, null, null);
            // The fill is set after ApplyLineProperties for the same reason as in slot 2. It uses
            // Light1 against a half-transformed Text1 outline.
            i._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            e[27] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            i._defRPr = new TextFormat(true) { FontSize = 9.0f };
            e[28] = i;

            SetStyleEntry(ref i, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            e[29] = i;

            // The array is attached only once every slot is filled. The style keeps this same
            // array instance rather than a copy.
            cs.styleEntries = e;

            return cs;
        }

        #endregion Get default chart styles
    }
}
