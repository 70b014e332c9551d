/*
 * Builds the chart style numbered 232 in memory, with a circle default marker and a table of 30
 * style entries. Every slot is built the same way: SetStyleEntry refills the shared styleEntry
 * variable by reference with a font slot and a text color. Outline, fill, run format and body
 * properties are then layered on before the reference is stored in the array. Colors are Dark1
 * (adjusted by a transform pair whose two values always sum to one), Light1, or PhColor. The
 * result depends only on the constants written here.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
    /// <summary>
    /// Each call builds a new ChartStyle and a new entry array.
    /// </summary>
    private static ChartStyle CreateDefaultStyle13()
    {
        // 232 is passed to the constructor as this style's number.
        ChartStyle chartStyle = new ChartStyle(232);
        chartStyle.defaultMarker = new MarkerLayout
        {
            _symbol = MarkerStyle.Circle,
            _size = 6
        };
        // Every index from 0 to 29 is assigned below, and each entry has one of its fields
        // accessed before it is stored.
        StyleEntry[] array = new StyleEntry[30];
        // Starts as null because a ref argument must be definitely assigned before the first
        // SetStyleEntry call.
        StyleEntry styleEntry = null;
        // Entry 0 uses the Minor theme font and Dark1 under the 0.65/0.35 pair, with bold size-9
        // text.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        // A new TextFormat replaces whatever _defRPr SetStyleEntry left, so only these properties
        // plus the TextFormat(true) defaults apply.
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Bold = true,
            Kerning = 1200
        };
        array[0] = styleEntry;
        // Entry 1 adds a Dark1 outline of width 9525 using the 0.15/0.85 pair. Its run format pins
        // capitalization, spacing, height normalization and baseline to explicit values: no caps,
        // zero spacing, no normalization and zero baseline.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200,
            Capitalization = TextCaps.None,
            Spacing = 0,
            NormalizeHeight = false,
            Baseline = 0.0
        };
        array[1] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        // The fill is set after ApplyLineProperties, which takes _spPr by reference, so it lands
        // on the shape properties that call leaves in place.
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        array[2] = styleEntry;
        // Entry 3 differs from entry 0 only in its text color (the 0.75/0.25 pair), its non-bold
        // text, and a body anchored to the vertical center.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        // A new TextBodyProperties with only the anchor set, so every other body property keeps
        // its default.
        styleEntry._bodyPr = new TextBodyProperties();
        styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
        array[3] = styleEntry;
        // Entry 4 passes only the first four line arguments, so width, cap, style, alignment and
        // join take ApplyLineProperties' defaults. It is the only entry whose text body is spelled
        // out in full.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75);
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        styleEntry._bodyPr = new TextBodyProperties();
        styleEntry._bodyPr.Rotation = 0.0;
        styleEntry._bodyPr.SpaceFirstLastParagraph = true;
        styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
        styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
        styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
        styleEntry._bodyPr.WrapText = true;
        // The left and right insets are twice the top and bottom insets (3.84 against 1.92).
        styleEntry._bodyPr.InsetLeft = 3.84;
        styleEntry._bodyPr.InsetTop = 1.92;
        styleEntry._bodyPr.InsetRight = 3.84;
        styleEntry._bodyPr.InsetBottom = 1.92;
        styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
        styleEntry._bodyPr.AnchorCentered = true;
        array[4] = styleEntry;
        // Entry 5 takes its fill color through _fillRef as CreateStyleColor(-1). It also gets a
        // new ShapeProperties(false), which discards any shape properties left by SetStyleEntry,
        // and then a PhColor solid fill.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        styleEntry._spPr = new ShapeProperties(false);
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        // The chained assignment stores one StyleEntry object in both slot 5 and slot 6, so a
        // change made through either index shows up in the other.
        array[5] = (array[6] = styleEntry);
        // Entries 7, 9 and 25 share a pattern: _lnRef is colored by CreateStyleColor(-1) and the
        // outline is PhColor with round caps. They differ only in width (22225, 9525 and 19050),
        // and only 7 and 9 also pass a round join.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225.0, LineCap.Round, null, null, LineJoin.Round);
        array[7] = styleEntry;
        // Entry 8 sets both reference colors and a PhColor outline of width 15875 with no cap
        // argument, then adds a Light1 solid fill.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875.0, null, null, null, LineJoin.Round);
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        array[8] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round);
        array[9] = styleEntry;
        // Entry 10 repeats entry 1's outline but uses size-8 text and drops the extra run
        // properties.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 8.0,
            Kerning = 1200
        };
        array[10] = styleEntry;
        // Entries 11, 12, 13, 17, 18, 23 and 27 are Dark1 outlines of width 9525 that differ only
        // in the transform pair (0.5/0.5 or 0.35/0.65). Entry 11 adds a transformed Dark1 fill and
        // entry 27 a Light1 fill.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
        array[11] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[12] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[13] = styleEntry;
        // Entries 14, 20 and 29 are built identically. CreateSpPr replaces the shape properties,
        // then a LightDownwardDiagonal pattern uses Light1 and the 0.15/0.85 Dark1 as its two
        // colors.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._spPr = CreateSpPr();
        styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85));
        array[14] = styleEntry;
        // Entries 15 and 16 match entry 1's outline but pass a fourth transform value, 0.54 and
        // 0.51, where every other Dark1 outline passes null.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 0.54, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[15] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 0.51, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[16] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[17] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[18] = styleEntry;
        // Entry 19 has size-9 text in the 0.65/0.35 color and takes its body properties from
        // CreateTextBodyProperties, as entry 24 also does.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        styleEntry._bodyPr = CreateTextBodyProperties();
        array[19] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._spPr = CreateSpPr();
        styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85));
        array[20] = styleEntry;
        // Entry 21 keeps only a Light1 solid fill on the shape properties from CreateSpPr.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._spPr = CreateSpPr();
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        array[21] = styleEntry;
        // Entries 22, 26 and 28 carry text formatting only: the 0.65/0.35 color and a size-9 run
        // format, with no line, fill or body change after SetStyleEntry.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        array[22] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        array[23] = styleEntry;
        // Entry 24 is the only one using the Major theme font, with the 0.5/0.5 color and bold
        // size-16 text. Its run format repeats entry 1's explicit capitalization, spacing,
        // normalization and baseline values.
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 16.0,
            Bold = true,
            Kerning = 1200,
            Capitalization = TextCaps.None,
            Spacing = 0,
            NormalizeHeight = false,
            Baseline = 0.0
        };
        styleEntry._bodyPr = CreateTextBodyProperties();
        array[24] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // Only the width and cap are passed here, so the join and the remaining line arguments
        // take ApplyLineProperties' defaults.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round);
        array[25] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        array[26] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        array[27] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        array[28] = styleEntry;
        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        styleEntry._spPr = CreateSpPr();
        styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85));
        array[29] = styleEntry;
        // The array object itself is stored, so slots 5 and 6 still share one entry after the
        // style is returned.
        chartStyle.styleEntries = array;
        return chartStyle;
    }
}
