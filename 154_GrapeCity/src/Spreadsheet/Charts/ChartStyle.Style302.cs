/*
 * Builds one complete built-in chart style, numbered 302, as a ChartStyle that holds a circular
 * default marker and a fixed table of thirty StyleEntry objects. For each slot, a single working
 * variable goes by reference to SetStyleEntry, which sets up its font, font color and modifier
 * flags. ApplyLineProperties, brush assignments and text-format objects then refine it before it
 * is stored at its index. Two pairs of slots are filled from one assignment each, so each pair
 * refers to the same object. The finished array is attached to the style only at the end.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call builds a new ChartStyle and a new entry array, and nothing is cached here.
        /// </summary>
        private static ChartStyle CreateDefaultStyle48()
        {
            ChartStyle chartStyle = new ChartStyle(302);
            // The marker is stored on the style itself rather than in the entry table, so it does
            // not depend on any slot index.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // The table has exactly thirty slots, indices 0 to 29. The style N labels below are
            // one-based, so style N lands at index N-1. Every index is written below, and an index
            // past 29 would throw IndexOutOfRangeException.
            var list = new StyleEntry[30];
            // One working variable is reused for every slot. It goes to SetStyleEntry by ref so
            // that call can set it up for each slot before the changes that follow.
            StyleEntry entry = null;

            // style 1
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Only this entry and style 25 make text bold, here at 9.0 points and there at 16.0.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
            list[0] = entry;

            // style 2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // _spPr is passed by ref, so ApplyLineProperties may assign the field itself. This
            // exact argument sequence also appears in styles 3, 16 and 23.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[1] = entry;

            // style 3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Style 3 is the only entry whose modifier flags are not None, combining
            // AllowNoFillOverride with AllowNoLineOverride.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties, so it lands in whatever _spPr that
            // call left in the field.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[2] = entry;

            // style 4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // Styles 4 and 5 are the only entries using the major theme font. This one derives its
            // color from Text2 with two transform values, while style 5 derives its color from
            // Dark2 with one.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[3] = entry;

            // style 5
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // The line gets Dark1 with 0.25 and 0.75 and no further line settings, and the fill
            // below is a solid Light1 brush.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Style 5 builds its text body properties inline instead of calling
            // CreateTextBodyProperties as styles 20 and 25 do. The text is horizontal, wrapped,
            // clipped both ways and anchored centered, with insets of 3.84 left and right and 1.92
            // top and bottom.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            list[4] = entry;

            // style 6
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Styles 6 through 10 pass 0, 3, 2 to SetStyleEntry instead of 0, 0, 0. Here
            // CreateStyleColor(-1) goes into the fill reference, while styles 8, 10 and 26 put it
            // in the line reference.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores the same object at indices 5 and 6 (styles 6 and 7),
            // so a later change made through one slot shows in the other.
            list[6] = list[5] = entry;

            // style 8
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Each entry whose line color comes from PhColor (styles 8, 10 and 26) also sets its
            // line reference color just above.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            list[7] = entry;

            // style 9
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Style 9 pairs the style-color fill reference with a Light1 line that has a round
            // join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 12700.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[8] = entry;

            // style 10
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            list[9] = entry;

            // style 11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // Brush.Empty contrasts with the solid Background1 brush that style 3 gives over
            // similar Text2 line settings. Here cap, style, alignment and join are left null.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[10] = entry;

            // style 12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Style 12 is the only entry with Dark1 as its font color. Its Text1 line and its
            // Dark1 fill both use the transform values 0.65 and 0.35.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            list[11] = entry;

            // style 13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Styles 13, 18 and 24 pass identical arguments: Text2 with 0.6 and 0.4 and a dashed
            // line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            list[12] = entry;

            // style 14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[13] = entry;

            // style 15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Styles 15, 21, 22 and 30 keep only what SetStyleEntry sets up, with no line, fill or
            // text-format changes.
            list[14] = entry;

            // style 16
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            list[15] = entry;

            // style 17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Style 17 passes only a color and the values 0.05 and 0.95, leaving every other line
            // argument null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            list[16] = entry;

            // style 18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            list[17] = entry;

            // style 19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            list[18] = entry;

            // style 20
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Styles 20 and 25 take their text body properties from CreateTextBodyProperties, each
            // through its own call.
            entry._bodyPr = CreateTextBodyProperties();
            list[19] = entry;

            // style 21
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Indices 20 and 21 (styles 21 and 22) share one object, just as indices 5 and 6 do.
            list[21] = list[20] = entry;

            // style 23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[22] = entry;

            // style 24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            list[23] = entry;

            // style 25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 16.0, Bold = true, Kerning = 1200 };
            entry._bodyPr = CreateTextBodyProperties();
            list[24] = entry;

            // style 26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Style 26 is the only dash-dot line. It sets its line reference color like styles 8
            // and 10 but keeps the 0, 0, 0 arguments to SetStyleEntry.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, GrapeCity.Drawing.DashStyle.DashDot, null, null, null, null);
            list[25] = entry;

            // style 27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[26] = entry;

            // style 28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Style 28 draws a Text1 line over a solid Light1 fill but sets no text format.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            list[27] = entry;

            // style 29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[28] = entry;

            // style 30
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // This is the last slot, index 29, so all thirty positions of the table are now
            // filled.
            list[29] = entry;

            // The array is attached only after every slot has been written.
            chartStyle.styleEntries = list;
            return chartStyle;
        }
    }
}
