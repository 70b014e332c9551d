/*
 * Builds the built-in chart style numbered 396 as a ChartStyle that carries a circle default
 * marker and a table of thirty StyleEntry slots. CreateDefaultStyle83 reuses one local entry
 * variable throughout. Each SetStyleEntry call receives it by ref with a theme font, a text color
 * and override flags, and the lines that follow adjust that entry's line, fill, effects, run
 * format or text body before it is stored in the next array slot. Colors come mostly from theme
 * slots shifted by pairs of numbers, with one explicit transform list and one fixed RGB value. The
 * table is attached to the style only at the end, and the style is then returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
    /// <summary>
    /// Being private and static, it can only be called from inside ChartStyle, and it reads no
    /// instance state.
    /// </summary>
    private static ChartStyle CreateDefaultStyle83()
    {
        ChartStyle defaultChartStyle = new ChartStyle(396);
        // The default marker belongs to the style itself, not to any entry: a circle of size 6.
        defaultChartStyle.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
        // Every index from 0 through 29 is assigned below. Slots 20 and 21 end up holding one
        // shared entry object.
        StyleEntry[] styles = new StyleEntry[30];
        // This variable is reused for every slot. It is passed by ref to SetStyleEntry, and each
        // slot is stored before the next SetStyleEntry call receives the variable again.
        StyleEntry entry = null;
        // Used only to turn EMU sizes into pixels, for the slot 4 text insets and the shadow
        // radius of slots 5 and 6.
        UnitConverter unitConverter = UnitConverter.DefaultInternal;
        // Slot 0 is text only: a bold 9 pt run over a Text1-based color. No line or fill is added
        // here.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0,
            Bold = true
        };
        styles[0] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[1] = entry;
        // Slots 2, 20 and 21 are the only entries that pass both AllowNoFillOverride and
        // AllowNoLineOverride. The flags are combined with a bitwise OR so that both apply.
        SetStyleEntry(
            ref entry,
            0,
            0,
            0,
            ThemeFont.Minor,
            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
            StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
        );
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        // The fill is written after ApplyLineProperties because that call takes _spPr by ref and
        // can replace the object. Setting _fill afterwards keeps the Background1 fill on the
        // object that remains.
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[2] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[3] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // Slot 4 passes only a color and its pair of numbers, so width, cap and join are left
        // null.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        // The text body wraps, clips overflow both ways and centers its anchor. At 914,400 EMU per
        // inch, 36576 is 0.04 inch and 18288 is 0.02 inch, so the side insets are twice the top
        // and bottom insets before conversion to pixels.
        entry._bodyPr = new TextBodyProperties
        {
            Rotation = 0.0,
            SpaceFirstLastParagraph = true,
            VerticalOverflowValue = TextOverflowType.Clip,
            HorizontalOverflowValue = TextOverflowType.Clip,
            VerticalText = TextOrientation.Horizontal,
            WrapText = true,
            InsetLeft = unitConverter.EmusToPixelsFP(36576L),
            InsetTop = unitConverter.EmusToPixelsFP(18288L),
            InsetRight = unitConverter.EmusToPixelsFP(36576L),
            InsetBottom = unitConverter.EmusToPixelsFP(18288L),
            AnchorAlignment = VerticalAlignment.Center,
            AnchorCentered = true,
            AutoFit = ChartDefaults.Rect
        };
        styles[4] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Slots 5 to 9 and 25 set a style color on a reference. In each of them, the shape
        // properties also use PhColor in the fill, line or effect.
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
        // No ApplyLineProperties call comes before this, so the entry gets its own ShapeProperties
        // here before fill and effects are written to it.
        entry._spPr = new ShapeProperties(false);
        // The pattern is drawn with PhColor shifted by the 0.2/0.8 pair as its first color and
        // plain PhColor as its second.
        entry._spPr._fill = new PatternBrush(
            GrapeCity.Drawing.PatternType.NarrowHorizontal,
            CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, null, null, null, null),
            SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
        );
        DynamicArray<GrapeCity.Drawing.Effects.Effect> effectList = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
        InnerShadowEffect effectStyle = new InnerShadowEffect();
        // The shadow radius is 114300 EMU, which is 0.125 inch or 9 pt, converted to pixels. The
        // shadow color is PhColor.
        effectStyle = new InnerShadowEffect
        {
            Radius = unitConverter.EmusToPixelsFP(114300L),
            _e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
        };
        effectList.Add(effectStyle);
        entry._spPr._effects = effectList;
        styles[5] = entry;
        // Slot 6 matches slot 5 except in three ways: its fill is solid PhColor, only the fill
        // reference gets a style color, and it builds its own effect list and shadow object.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._spPr = new ShapeProperties(false);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        effectList = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
        effectStyle = new InnerShadowEffect
        {
            Radius = unitConverter.EmusToPixelsFP(114300L),
            _e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
        };
        effectList.Add(effectStyle);
        entry._spPr._effects = effectList;
        styles[6] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
        styles[7] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Slot 8 is a solid PhColor fill outlined by a 9525-wide Light1 line, with a style color
        // on the fill reference.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        styles[8] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
        styles[9] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // Slot 10 is slot 1 with a 9525-wide line and no cap, style, alignment or join given.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525.0, null, null, null, null, null, null, null, null, null);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[10] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
        // Slot 11 is filled with Dark1 shifted by the 0.75/0.25 pair and outlined in Text1 shifted
        // by 0.15/0.85.
        entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
        styles[11] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Slots 12 and 13 are round-joined Text1 lines with pairs 0.35/0.65 and 0.5/0.5. Slots 17
        // and 18 use the same two pairs in reverse order and give no join.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
        styles[12] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
        styles[13] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Slot 14 is stored as SetStyleEntry left it, with nothing added here. Slot 29 is built
        // the same way.
        styles[14] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
        styles[15] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, null, null, null, null, null, null, null, null, null, null, null, null, null);
        // ApplyLineProperties got no pair of numbers for this slot. These three transforms are
        // then assigned directly, replacing the Transforms of the line brush color. The cast
        // expects that brush to be a SolidColorBrush and throws InvalidCastException if it is not.
        ColorTransform[] colorTransforms = [
            new ColorTransform(ColorTransformType.LuminanceModulation, 0.25),
            new ColorTransform(ColorTransformType.LuminanceOffset, 0.75),
            new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)
        ];
        ((SolidColorBrush)entry._spPr._lineProperties.Brush).color.Transforms = colorTransforms;
        styles[16] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
        styles[17] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
        styles[18] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // Slots 19, 26 and 28 are text-only entries like slot 0, but with a non-bold 9 pt run.
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[19] = entry;
        SetStyleEntry(
            ref entry,
            0,
            0,
            0,
            ThemeFont.Minor,
            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
            StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
        );
        // Both indices refer to the same object, so a later change made through either one shows
        // in the other.
        styles[20] = styles[21] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // Slot 22 repeats slot 1's settings.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[22] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
        // No color was passed to ApplyLineProperties above. Its brush is replaced here with a
        // fixed RGB value instead of a theme color.
        entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
        styles[23] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        // Slot 24 is the largest run in the table: 18 pt, bold and all capitals, with its Spacing
        // taken from DEFAULT_GAP_WIDTH.
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 18.0,
            Bold = true,
            Capitalization = TextCaps.All,
            Spacing = DEFAULT_GAP_WIDTH
        };
        styles[24] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null);
        styles[25] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[26] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
        // Slot 27 is a Light1 fill outlined in Text1 shifted by the 0.65/0.35 pair.
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        styles[27] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(isBuiltIn: true)
        {
            FontSize = 9.0
        };
        styles[28] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        styles[29] = entry;
        // The table is attached only once all thirty slots are set, then the finished style is
        // returned.
        defaultChartStyle.styleEntries = styles;
        return defaultChartStyle;
    }
}
