/*
 * Builds a preset chart style as a ChartStyle with a default circle marker and a 30-slot table of
 * style entries. Each slot follows the same pattern: SetStyleEntry resets the shared variable a
 * with a font, a color and a modifier. Optional ApplyLineProperties, fill, text-format and
 * text-body steps then refine it. Finally a is stored into the array before the next SetStyleEntry
 * call. Every entry uses the minor theme font and StyleEntryModifier.None.
 */
#nullable disable
using GrapeCity.Drawing;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Contains the style settings of the chart.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// This is a static factory with no inputs, and every call constructs a new ChartStyle and
        /// a new entry array.
        /// </summary>
        static ChartStyle BuildDefaultStyle9()
        {
            // 265 is handed to the constructor, and nothing else in this method depends on it.
            var db = new ChartStyle(265);
            // The default marker is a circle of size 4, and no entry in this method sets a marker
            // of its own.
            db.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 4 };
            // The slots run from index 0 to 29 and every one is assigned below, so no slot is null
            // when the array is stored.
            var e = new StyleEntry[30];
            // a starts null and goes by ref into SetStyleEntry, so that call must leave it
            // non-null before the field assignments that follow it.
            StyleEntry a = null;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 0 is the only entry whose text is forced to all capitals.
            a._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.All,
            };
            e[0] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 1 adds a square-capped, single, centered Text1 line. In every call in this
            // method, the two values after the color sum to 1, as 0.25 and 0.75 do here.
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.25, 0.75, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[1] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The Background1 fill is set after ApplyLineProperties, so it lands on the shape
            // properties that the call leaves in _spPr.
            a._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[2] = a;
            // Entry 3 differs from the plain size-9 text entries 26 and 28 only in its 0.65/0.35
            // color pair.
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[3] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 4 gives its line only a Dark1 color and a pair, leaving width, cap and style
            // null, and then adds a Light1 fill.
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            a._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // The text body is built field by field here, unlike entries 19 and 24, which use
            // CreateTextBodyProperties. It has no rotation, clips overflow both ways, and holds
            // wrapped horizontal text anchored at the center.
            a._bodyPr = new TextBodyProperties();
            a._bodyPr.Rotation = 0;
            a._bodyPr.SpaceFirstLastParagraph = true;
            a._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            a._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            a._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            a._bodyPr.WrapText = true;
            // The left and right insets (3.84) are twice the top and bottom insets (1.92).
            a._bodyPr.InsetLeft = 3.84;
            a._bodyPr.InsetTop = 1.92;
            a._bodyPr.InsetRight = 3.84;
            a._bodyPr.InsetBottom = 1.92;
            a._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            a._bodyPr.AnchorCentered = true;
            e[4] = a;
            // Entries 5 to 9 call SetStyleEntry with 2 and 1 where most entries pass 0 and 0. All
            // of them except entry 6 draw their line in PhColor.
            SetStyleEntry(ref a, 0, 2, 1, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line and fill references take CreateStyleColor(-1). Entries 5, 7 and 8 set both
            // references, entry 6 sets only the fill, and entries 9 and 25 set only the line.
            a._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            a._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entries 5 and 8 are built identically: a 9525-wide, square-capped, single, centered,
            // round-joined line with 0.95 as the final argument. A change to one usually belongs
            // in both.
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            e[5] = a;
            SetStyleEntry(ref a, 0, 2, 1, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            a._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Assigning a new ShapeProperties replaces whatever _spPr SetStyleEntry produced, so
            // entry 6 carries no line settings of its own.
            a._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            e[6] = a;
            SetStyleEntry(ref a, 0, 2, 1, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            a._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            a._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 7 uses width 15875 with a flat cap and a round join, leaving style, alignment
            // and the final argument null. Entry 9 matches it except for width 9525 and no
            // fill-reference color.
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 15875, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            e[7] = a;
            SetStyleEntry(ref a, 0, 2, 1, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            a._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            a._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            e[8] = a;
            SetStyleEntry(ref a, 0, 2, 1, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            a._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            e[9] = a;
            // From entry 10 on, SetStyleEntry gets 0 and 0 again, except for entry 25. Entry 10 is
            // a size-9 text entry with a Text1 line that sets no cap or join.
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[10] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            // The Background1 fill with the 0.75/0.25 pair is placed on the _spPr that
            // ApplyLineProperties has just set.
            var a5 = a._spPr;
            a5._fill = new SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.75, 0.25, null, null, null, null));
            e[11] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 12, 17 and 23 are dashed Text1 lines. Entries 12 and 23 are identical with
            // the 0.35/0.65 pair, while entry 17 uses 0.5/0.5.
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            e[12] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            e[13] = a;
            // Entry 14 keeps only what SetStyleEntry sets, as entries 20, 21 and 29 do.
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            e[14] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            e[15] = a;
            // Entry 16 alone uses plain Text1 as its entry color, and like entry 4 its line has a
            // pair but no width.
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            e[16] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            e[17] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            e[18] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Entries 19 and 24 take their text-body settings from CreateTextBodyProperties
            // instead of the explicit fields used for entry 4.
            a._bodyPr = CreateTextBodyProperties();
            e[19] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The chained assignment stores one object in both slot 20 and slot 21, so a change
            // made to one through the array shows in the other.
            e[20] = e[21] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 22 repeats entry 15's round-joined line, but on a Text1 0.5/0.5 color and with
            // the size-9 text format.
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[22] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            e[23] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 holds the only size-14 text. It also sets bold, capitalization, spacing and
            // baseline explicitly, where the other text formats set only size and kerning, plus
            // capitalization in entry 0.
            a._defRPr = new TextFormat(true) { FontSize = 14, Bold = false, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 20, Baseline = 0 };
            a._bodyPr = CreateTextBodyProperties();
            e[24] = a;
            // Entry 25 is the only entry built with 2 and 0. Its line gets just PhColor, width
            // 9525 and a flat cap.
            SetStyleEntry(ref a, 0, 2, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            a._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, null, null, null, null, null, null);
            e[25] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[26] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref a._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            // Entry 27 fills with solid Light1 inside a 9525-wide Text1 0.5/0.5 line.
            a._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            e[27] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            a._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e[28] = a;
            SetStyleEntry(ref a, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            e[29] = a;
            // The array is attached only after all 30 slots are written, and the style is returned
            // as built.
            db.styleEntries = e;
            return db;
        }
    }
}
