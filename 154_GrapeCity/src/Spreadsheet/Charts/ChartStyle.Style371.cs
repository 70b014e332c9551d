/*
 * Builds the built-in chart style numbered 371 and returns it as a new ChartStyle. It gives the
 * style a default circle marker of size 5, fills a 30-slot StyleEntry table and stores that table
 * in styleEntries. Every slot is made the same way: SetStyleEntry sets the font and font colour on
 * one reused local variable, the lines after it adjust reference colours, shape properties and
 * text format on that entry, and then the entry is stored. Because one variable carries every
 * entry, all edits for a slot must come between its SetStyleEntry call and its array assignment.
 */
using System.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
    private static ChartStyle CreateDefaultStyle3()
        {
            ChartStyle chartStyle = new ChartStyle(371);
            // Series markers fall back to this layout: a circle of size 5.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 5
            };

            // The table has exactly 30 slots, and every index from 0 to 29 is filled below, so
            // nothing in styleEntries is left null.
            StyleEntry[] array = new StyleEntry[30];
            // The variable starts as null and is passed by ref, so SetStyleEntry can assign it.
            // The field writes after each call, such as _lnRef, _fillRef and _spPr, rely on it
            // being non-null once the call returns.
            StyleEntry styleEntry = null;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[0] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 1 differs from slots 0 and 22 in its text size of 8 and in its line. Slot 22
            // uses the same line arguments, so changes to one usually belong in the other too.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175.0, LineCap.Round, LineStyle.Single, PenAlignment.Center,
                LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 8.0
            };
            array[1] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(0);
            // ApplyLineProperties writes into _spPr through a ref, and the fill assignment below
            // relies on _spPr being non-null afterwards.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 10.0
            };
            array[2] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // This replaces the shape properties outright with a new ShapeProperties that has only
            // a fill. Any line set before this point in the slot would be lost.
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.7, null, null, null))
            };
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[3] = styleEntry;

            // This is the only slot that uses the major theme font. Its font colour is Dark1
            // passed through CreateThemeColorWithTransforms instead of a plain theme colour.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null,
                null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            // Slot 4 alone gets text body properties. Text is horizontal, wraps, clips on both
            // axes, and is anchored centred with equal left/right (3.84) and top/bottom (1.92)
            // insets. AutoFit takes the shared ChartDefaults.Rect value.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, null, null, null, 9525.0, null, null, null, null, null, null,
                null, null, null);
            // This is a two-colour pattern fill, with Light1 and the placeholder colour passed to
            // PatternBrush in that order, instead of a solid brush.
            styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[5] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor))
            };
            array[6] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7 and 9 are built with identical calls. The line is three times as wide as the
            // 9525.0 lines used elsewhere (3 × 9525 = 28575), with flat caps and round joins.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null,
                null, null, null, null);
            array[7] = styleEntry;

            // The fill uses the placeholder colour and the border uses Light1, the reverse of slot
            // 2, whose line uses the placeholder colour.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null,
                null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[8] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null,
                null, null, null, null);
            array[9] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null,
                null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[10] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Like slot 3, this slot's shape properties hold only a solid fill, here Dark1, and no
            // line.
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1))
            };
            array[11] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 12 and 17 are built from identical calls: a dotted Light1 line of width 9525.0
            // with a Text1 font colour.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, DashStyle.Dot,
                null, null, null, null);
            array[12] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, null,
                null, null, null, null, null);
            array[13] = styleEntry;

            // Slot 14 keeps only what SetStyleEntry sets, with no line, fill or text format of its
            // own. Slots 20, 21 and 29 share this pattern.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[14] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The same call as slot 13 plus a round join, except that 0.25 goes in the fourth
            // argument.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, 0.25, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            array[15] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The width and the cap, style, alignment and join arguments are all null, so only the
            // colour is given here. The next line then changes that line brush in place.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, null, null, null, null, null, null, null,
                null, null, null);
            // Luminance 0.25 and alpha 0.1 are applied together to the line's brush. This
            // dereferences _spPr._lineProperties.Brush, so it relies on ApplyLineProperties having
            // created a line with a brush.
            styleEntry._spPr._lineProperties.Brush.ApplyColorTransform(new ColorTransform[] { new ColorTransform(ColorTransformType.Luminance, 0.25), new ColorTransform(ColorTransformType.Alpha, 0.1) });
            array[16] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, DashStyle.Dot, null,
                null, null, null);
            array[17] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 18's line is the only one given values in both the second and the fourth
            // arguments (0.95 and 0.54).
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null,
                null, null, null, null);
            array[18] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[19] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 20 and 21 hold the same object, not two copies, so a later change to either
            // one shows up in both. Every other slot gets its own entry from a fresh SetStyleEntry
            // call.
            array[20] = (array[21] = styleEntry);

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175.0, LineCap.Round, LineStyle.Single, PenAlignment.Center,
                LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[22] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // The colour argument is null here because the line brush is set directly on the next
            // line. The call is still needed so that _spPr._lineProperties exists before the brush
            // is assigned.
            ApplyLineProperties(ref styleEntry._spPr, null, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null,
                null, null, null);
            // The RGB value is passed to CreateRgbColor as a plain integer, so this line does not
            // follow the theme colours the way the other slots do.
            styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
            array[23] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 24 has the largest text: 15, bold, all capitals, with character spacing of 100.
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 15.0,
                Bold = true,
                Spacing = 100,
                Capitalization = TextCaps.All
            };
            array[24] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // This is the widest line with a dash (19050.0, twice 9525.0), drawn as a round dash
            // with flat caps in Light1.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 19050.0, LineCap.Flat, null, null, null, DashStyle.RoundDash,
                null, null, null, null);
            array[25] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slots 26 and 28 are built like slot 0: a Light1 font colour with size 9 text and no
            // shape properties.
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[26] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Like slots 3, 6 and 11, slot 27 replaces the shape properties with a new
            // ShapeProperties that has only a fill, here Light1.
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1))
            };
            array[27] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0
            };
            array[28] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            array[29] = styleEntry;

            // The finished table is assigned only after all 30 slots are filled, so the ChartStyle
            // never holds a partly built array.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
}
