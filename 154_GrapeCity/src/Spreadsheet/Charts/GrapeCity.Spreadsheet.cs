/*
 * Builds the built-in default ChartStyle, which holds an array of 30 style entries and a default
 * marker. Each slot is filled the same way. SetStyleEntry is called with the shared styleEntry
 * variable by reference, then shape properties, brushes and default text formats are set on
 * whatever object it leaves there, and the result is stored at one index. ApplyLineProperties and
 * CreateSpPr supply the shape properties, and CreateThemeColorWithTransforms and SchemeColor
 * supply the colours. The finished array is attached to the style only after every slot from 0 to
 * 29 has been assigned.
 */
namespace GrapeCity.Spreadsheet.Charts;

using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;

public partial class ChartStyle
{
    /// <summary>
    /// Returns a new ChartStyle on each call; nothing here is cached or shared with other callers.
    /// The array size of 30 must match the highest index written (29) plus one, or the last
    /// assignments throw IndexOutOfRangeException.
    /// </summary>
    private static ChartStyle BuildDefaultChartStyles()
    {
        // The constructor argument 222 is passed as given; this method does not use it elsewhere.
        ChartStyle colorMappingChartStyle = new ChartStyle(222);
        StyleEntry[] entries = new StyleEntry[30];
        // StyleEntry is a reference type here, because it starts as null and its fields are
        // written directly. Every block therefore begins with SetStyleEntry by ref, so that the
        // fields are written on the object that call leaves in the variable.
        StyleEntry styleEntry = null;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        // Only entries 0 and 24 set Bold. Entry 0 also sets Capitalization to all caps, which
        // makes it the only entry whose default text is forced to upper case.
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Bold = true,
            Kerning = 1200,
            Capitalization = TextCaps.All
        };
        entries[0] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        // ApplyLineProperties takes _spPr by ref, so it can create or replace the shape-properties
        // object before writing the line settings. The trailing nulls leave the remaining optional
        // settings unset.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[1] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // The brush is built first and attached below, after CreateSpPr has supplied a
        // shape-properties object. Both stops derive from Dark1 with transform pairs that each sum
        // to 1.0 (0.65/0.35 at position 0, and 0.85/0.15 at position 100000), so the gradient only
        // varies that one theme colour.
        GradientBrush gradientBrush = new GradientBrush()
        {
            TileFlipMode = TileFlipMode.None,
            RotateWithShape = true,
            GradientStops = new SchemeGradientStop[2]
            {
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000)
            },
            PathShadeType = PathShadeType.Circle,
            FillToRect = new Rectangle(50000.0, 50000.0, 50000.0, 50000.0),
            TileRect = new Rect()
        };
        // Entry 2 does not call ApplyLineProperties, so _spPr is created explicitly here. Without
        // this, the _fill assignment on the next line would need an existing object.
        styleEntry._spPr = CreateSpPr();
        styleEntry._spPr._fill = gradientBrush;
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 10.0,
            Kerning = 1200
        };
        entries[2] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[3] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // Entry 4 is the only entry given both a fill and a text body. The body comes from
        // CreateDefaultTextBody and has its AutoFit overridden.
        styleEntry._spPr = CreateSpPr();
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        styleEntry._bodyPr = CreateDefaultTextBody();
        styleEntry._bodyPr.AutoFit = global::ChartDefaults.Rect;
        entries[4] = styleEntry;

        // Entries 5 to 9 and 25 use Text1 with style colours (CreateStyleColor(-1)) on the fill or
        // line references instead of fixed theme colours. Entries 5 to 9 also pass 0, 3, 3 to
        // SetStyleEntry instead of 0, 0, 0.
        SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // The chained assignment stores one object in both slots. Any later change through
        // entries[5] also shows through entries[6].
        entries[5] = entries[6] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // The line colour here is PhColor with no transforms, unlike the Light1-based lines in
        // other entries. Together with the style colour on _lnRef, that is what distinguishes this
        // entry.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
        entries[7] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Entry 8 sets style colours on both the line and the fill references, and uses width 9525
        // against 34925 for entry 7.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
        entries[8] = styleEntry;

        // The marker is stored on the chart style itself, not in an entry, so its place among the
        // entry blocks has no effect on the entries.
        colorMappingChartStyle.defaultMarker = new MarkerLayout()
        {
            _symbol = MarkerStyle.Automatic,
            _size = 5
        };

        SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
        entries[9] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[10] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
        // The fill is assigned after ApplyLineProperties so that it lands on the shape-properties
        // object that call leaves in _spPr. Reversing the two would risk writing to an object that
        // is then replaced.
        styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
        entries[11] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // Entries 12 and 17 match entry 18 except for the DashStyle.Dash argument.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
        entries[12] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[13] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // Entry 14 keeps only what SetStyleEntry sets; no line, fill or text format is added. The
        // same holds for entries 20, 21 and 29.
        entries[14] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[15] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // Entry 16 passes 0.05 where the other Light1 lines pass 0.54 or 0.1, and it leaves the
        // width and all later line settings null.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.05, null, null, null, null, null, null, null, null, null, null);
        entries[16] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
        entries[17] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
        entries[18] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[19] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // As with entries 5 and 6, both slots refer to the same object.
        entries[20] = entries[21] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[22] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[23] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
        // Entry 24 has the largest font (16) and is the only entry with Spacing, Baseline and text
        // effects. Its shadow is attached to the text format, not to the shape properties.
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 16.0,
            Bold = true,
            Kerning = 1200,
            Spacing = 100,
            Baseline = 0.0
        };
        // The effects list starts with argument 0 and receives exactly one effect, the outer
        // shadow built below.
        DynamicArray<Effect> dynamicArray = new DynamicArray<Effect>(0);
        OuterShadowEffect outerShadowEffect = new OuterShadowEffect();
        outerShadowEffect.Radius = 5.333333333333333;
        outerShadowEffect.Distance = 4.0;
        outerShadowEffect.Direction = 90.0;
        outerShadowEffect.Alignment = RectAlignment.Top;
        outerShadowEffect.RotateWithShape = false;
        // Alpha is set on the local colour before it is assigned to the effect. The value
        // therefore holds whether Color keeps a copy or a reference.
        var shadowColor = SchemeColor.CreatePresetColor(35);
        shadowColor.Alpha = 102;
        outerShadowEffect.Color = shadowColor;
        dynamicArray.Add(outerShadowEffect);
        // The Effects list is set after the TextFormat initializer, so the shadow is added to the
        // same format object assigned to _defRPr above.
        styleEntry._defRPr.Effects = dynamicArray;
        entries[24] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // Like entry 7 but with width 19050 and no line join. The only line settings passed are
        // colour, width and cap.
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, null, null, null, null, null);
        entries[25] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[26] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
        // The same order as entry 11: the Light1 fill is written after ApplyLineProperties has set
        // up _spPr.
        styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entries[27] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        styleEntry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[28] = styleEntry;

        SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entries[29] = styleEntry;

        // Attaching the array only after every index 0–29 has been filled means the returned style
        // never has an unassigned slot.
        colorMappingChartStyle.styleEntries = entries;
        return colorMappingChartStyle;
    }
}
