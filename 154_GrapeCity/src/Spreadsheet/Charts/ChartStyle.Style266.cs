/*
 * Builds the built-in chart style numbered 266: a ChartStyle with a circle default marker and a
 * table of 30 style entries. One local entry variable is reset by SetStyleEntry for each slot. It
 * is then optionally adjusted with ApplyLineProperties, a direct solid fill, default text run
 * properties or text body settings, and stored at its index before the next reset. The finished
 * array is attached to the style only once all 30 slots are filled, and then the style is
 * returned.
 */
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory with no parameters. Every value it sets is fixed in code, so each call
        /// yields an equal style built from new objects.
        /// </summary>
        static ChartStyle CreateDefaultStyle36()
        {
            // The number passed to the constructor matches the style number in the file name.
            var style = new ChartStyle(266);
            // Series markers default to circles of size 6 unless an entry or a caller overrides
            // them.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            // The table has exactly 30 slots, and every index from 0 to 29 is assigned below, so
            // no slot is left null when the array is published.
            var entries = new StyleEntry[30];
            // Starts as null and is passed by ref, so SetStyleEntry must supply the entry that the
            // following field writes change.
            StyleEntry entry = null;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.MajorMinor, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 0 differs from slot 1 mainly in its text: bold at size 9 with no line
            // properties applied.
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.MajorMinor, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            // Here the two values after the color are 0.15 and 0.85, and they add up to 1. Other
            // calls below use pairs with the same sum (0.6 and 0.4, 0.35 and 0.65, 0.65 and 0.35),
            // while slot 13 passes only 0.75.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[1] = entry;
            // Unlike the other slots, this one carries both override flags, combined with a
            // bitwise OR.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is set after ApplyLineProperties, so it is a separate solid Background1
            // brush placed on the same shape properties.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 10.0, Kerning = 1200 };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.MajorMinor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // Only the color and the two modifiers are passed here, so width, cap, style,
            // alignment and join are left null for this slot.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Slot 4 is the only entry that gets text body properties. It clips overflow on both
            // axes, wraps text, and anchors the text centered vertically.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Left and right insets (3.84) are twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entries[4] = entry;
            // Slots 5 to 9 pass 3 and 2 where the others pass 0 and 0, and each one then sets a
            // style color of -1 on either its fill reference or its line reference.
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots hold the same object reference, so a later change made through entries[5]
            // also shows in entries[6].
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7, 8 and 9 differ only in line color and width: PhColor at 31750, Light2 at
            // 12700 and PhColor at 9525. Slot 8 sets the fill reference color, while slots 7 and 9
            // set the line reference color.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light2, null, null, null, 12700.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // The fill repeats the same 0.65 and 0.35 values that the line gets, applied to Dark1
            // instead of Text1, so the outline and the fill of slot 11 are derived the same way.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 12, 17 and 23 are built with identical arguments: a DashDot line at width
            // 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.DashDot, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry sets, with no line, fill or text changes.
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // This line passes 0.05 and 0.95 with no width, the smallest first value used in this
            // method.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.DashDot, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // As with slots 5 and 6, both indices share one entry object, which has no further
            // changes.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 22 matches slot 1 in its line settings except that its line uses Text1 instead
            // of Text2, and its text is not bold.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.DashDot, null, null, null, null);
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 24 has the largest text in the table: bold at size 16.
            entry._defRPr = new TextFormat(true) { FontSize = 16.0, Bold = true, Kerning = 1200 };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is the only slot with a LargeDashDotDot line. It sets the line reference
            // style color to -1, as slots 7 and 9 do.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.LargeDashDotDot, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // Gives slot 27 a solid Light1 fill, the same fill used by slot 4.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[28] = entry;
            // The last slot, like slot 14, is left as SetStyleEntry creates it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[29] = entry;
            // The array is assigned only after every slot is set, so the style never holds a
            // partly filled table.
            style.styleEntries = entries;
            return style;
        }
    }
}
