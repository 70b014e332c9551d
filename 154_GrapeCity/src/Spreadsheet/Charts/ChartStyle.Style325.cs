/*
 * Builds chart style 325 as a table of 30 style entries, plus a default circle marker of size 5. A
 * single StyleEntry variable is passed by ref to SetStyleEntry for each slot. That entry's
 * outline, fill, default run format or text body settings are then adjusted, and the result is
 * stored at a fixed array index. Outline settings go through ApplyLineProperties on a ref to the
 * entry's _spPr field. Slots 5 and 6, and slots 20 and 21, each share one object; the finished
 * array is attached to the style, which is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static and parameterless, so each call builds a new ChartStyle and a new entry array;
        /// nothing in this method is cached.
        /// </summary>
        static ChartStyle CreateDefaultStyle71()
        {
            ChartStyle style = new ChartStyle(325);
            // The marker is set once for the whole style rather than per entry.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
            // Thirty slots, indices 0 to 29; every index is assigned below, so no slot is still
            // null when the array is attached.
            StyleEntry[] styles = new StyleEntry[30];
            // Starts null and is handed by ref to each SetStyleEntry call; whatever object it
            // refers to at each array store is what that slot keeps.
            StyleEntry defaultStyle = null;
            // Used only for the text insets of entry 4.
            UnitConverter unitConverter = UnitConverter.DefaultInternal;
            // Entry 0 sets text settings and no outline; unlike entry 1, its run format adds
            // all-caps to the 9-point size.
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.All };
            styles[0] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The ref local aliases the entry's _spPr field, so ApplyLineProperties writes into
            // the stored entry and not into a copy.
            ref ShapeProperties shape1 = ref defaultStyle._spPr;
            // 9525 EMU equals 0.75 pt at 12700 EMU per point, and most outline calls below pass
            // it. The two ratio arguments sum to 1 in every call, here 0.15 and 0.85.
            ApplyLineProperties(ref shape1, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null, null, null, null, null);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[1] = defaultStyle;
            // Entry 2 is the first to carry AllowNoFillOverride and AllowNoLineOverride together;
            // entries 20 and 21 repeat that flag pair.
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ref ShapeProperties shape2 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape2, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null, null, null, null, null);
            // Set after ApplyLineProperties, so entry 2 ends up with both a Text1 outline and a
            // Background1 solid fill.
            defaultStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[2] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[3] = defaultStyle;
            // Entry 4 is the only entry with its own text body properties; it also gets a
            // Dark1-based outline with ratios 0.25 and 0.75 and a Light1 fill.
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ref ShapeProperties shape4 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape4, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            defaultStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // A new TextBodyProperties is created before any member is set, because _bodyPr is
            // written only for this entry.
            defaultStyle._bodyPr = new TextBodyProperties();
            defaultStyle._bodyPr.Rotation = 0;
            defaultStyle._bodyPr.SpaceFirstLastParagraph = true;
            defaultStyle._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            defaultStyle._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            defaultStyle._bodyPr.VerticalText = TextOrientation.Horizontal;
            defaultStyle._bodyPr.WrapText = true;
            // At 914400 EMU per inch, 36576 EMU is 0.04 inch and 18288 EMU is 0.02 inch. The left
            // and right insets are therefore twice the top and bottom ones before conversion.
            defaultStyle._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576);
            defaultStyle._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288);
            defaultStyle._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576);
            defaultStyle._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288);
            defaultStyle._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            defaultStyle._bodyPr.AnchorCentered = true;
            defaultStyle._bodyPr.AutoFit = ChartDefaults.Rect;
            styles[4] = defaultStyle;
            // Entries 5 to 9 and 25 pass 2 as the second number and then replace the _lnRef color
            // with CreateStyleColor(-1). Entries 5 to 8 also pass 1 as the third number and
            // replace the _fillRef color the same way.
            SetStyleEntry(ref defaultStyle, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            defaultStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            defaultStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ref ShapeProperties shape5 = ref defaultStyle._spPr;
            // PhColor is the line color here instead of a fixed theme color; the trailing 0.95
            // argument appears only on entries 5, 6 and 8.
            ApplyLineProperties(ref shape5, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null, null, null, null, 0.95);
            // The chained assignment stores one object in both slots. Slots 5 and 6 are the same
            // reference, so a change made through either index shows in the other.
            styles[6] = styles[5] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            defaultStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            defaultStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ref ShapeProperties shape7 = ref defaultStyle._spPr;
            // Entry 7 differs from entries 5 and 8 in several ways: it passes 15875 EMU (1.25 pt),
            // a flat cap, no line style or pen alignment, and no trailing 0.95.
            ApplyLineProperties(ref shape7, SchemeThemeColors.PhColor, null, null, null, 15875, LineCap.Flat, null, null, LineJoin.Bevel, null, null, null, null, null);
            styles[7] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            defaultStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            defaultStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ref ShapeProperties shape8 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape8, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null, null, null, null, 0.95);
            styles[8] = defaultStyle;
            // Entry 9 passes 0 as the third number and, unlike entries 5 to 8, keeps the _fillRef
            // color that SetStyleEntry gave it.
            SetStyleEntry(ref defaultStyle, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            defaultStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ref ShapeProperties shape9 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape9, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Bevel, null, null, null, null, null);
            styles[9] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ref ShapeProperties shape10 = ref defaultStyle._spPr;
            // Entry 10 keeps the 0.15/0.85 Text1 outline of entry 1 but passes null for cap,
            // style, alignment and join.
            ApplyLineProperties(ref shape10, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[10] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape11 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape11, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
            // Entry 11 uses the same 0.75/0.25 ratios for the Text1 outline and the Dark1 fill;
            // entry 12 below keeps the outline without the fill.
            defaultStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            styles[11] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape12 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape12, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
            styles[12] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape13 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape13, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            styles[13] = defaultStyle;
            // Entries 14 and 29 get nothing beyond what SetStyleEntry sets.
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styles[14] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape15 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape15, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null, null, null, null, null);
            styles[15] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape16 = ref defaultStyle._spPr;
            // Entry 16 passes null where the other outlined entries pass 9525, and its 0.05/0.95
            // pair appears nowhere else.
            ApplyLineProperties(ref shape16, SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            styles[16] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape17 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape17, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
            styles[17] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape18 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape18, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            styles[18] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[19] = defaultStyle;
            // Same flag pair as entry 2, with no outline, fill or text format added. The object is
            // shared by slots 20 and 21 through the chained assignment below.
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            styles[21] = styles[20] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ref ShapeProperties shape22 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape22, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, null, null, null, null, null);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[22] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape23 = ref defaultStyle._spPr;
            // Entry 23 is the only one with a DashStyle argument, Dash, on a 0.35/0.65 Text1
            // outline.
            ApplyLineProperties(ref shape23, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            styles[23] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 has the largest text: 14 points against 9 elsewhere, with explicit no-caps,
            // spacing 20 and baseline 0.
            defaultStyle._defRPr = new TextFormat(true)
            {
                FontSize = 14,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 20,
                Baseline = 0
            };
            styles[24] = defaultStyle;
            // Entry 25 follows entry 9's pattern, overriding only the _lnRef color with a flat-cap
            // PhColor line, but it passes null for the join.
            SetStyleEntry(ref defaultStyle, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            defaultStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ref ShapeProperties shape25 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape25, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, null, null, null, null, null, null);
            styles[25] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[26] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ref ShapeProperties shape27 = ref defaultStyle._spPr;
            ApplyLineProperties(ref shape27, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            // Entry 27 pairs a 0.5/0.5 Text1 outline with a Light1 fill, like entry 4 but without
            // any text settings.
            defaultStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            defaultStyle._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[28] = defaultStyle;
            SetStyleEntry(ref defaultStyle, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styles[29] = defaultStyle;
            // The array is attached only after all 30 slots are filled, so this method never hands
            // out a partly built table.
            style.styleEntries = styles;
            return style;
        }
    }
}
