/*
 * Builds one predefined chart style: a ChartStyle with number 373, a default circle marker and a
 * table of thirty style entries. A single local `entry` is set up by SetStyleEntry for each slot.
 * ApplyLineProperties, fill brushes, text formats and text body settings then refine it before it
 * is stored at a fixed array index. The finished array is attached to the style only at the end.
 * Because entries are found by position, the index each block writes to matters as much as its
 * contents.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Charts;
public partial class ChartStyle
{
    /// <summary>
    /// Static factory with no inputs, so every call builds the same style contents; callers get a
    /// fresh ChartStyle instance each time because one is constructed here.
    /// </summary>
    private static ChartStyle CreateDefaultStyle53()
    {
        // The constructor argument is the style's number; the method name carries a different
        // number, so search by 373 when matching this style elsewhere.
        ChartStyle style = new ChartStyle(373);
        style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 5 };
        // Thirty slots, indices 0 to 29; every index is assigned below, so no slot stays null when
        // the array is handed to the style.
        var entries = new StyleEntry[30];
        // StyleEntry is a reference type, since it starts as null, and it is passed by ref so
        // SetStyleEntry can reassign this local before each slot is filled.
        StyleEntry entry = null;
        // The two numbers after the theme colour come in pairs that add up to 1 throughout this
        // method (0.65/0.35, 0.15/0.85, 0.25/0.75, 0.75/0.25, 0.35/0.65); keep that pattern when
        // adding similar colours.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[0] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[1] = entry;
        // This is one of only two places here that combine modifier flags with a bitwise OR; the
        // other is the shared entry for slots 20 and 21.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        // The background fill is set after ApplyLineProperties, so that call cannot replace this
        // fill.
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
        entry._defRPr = new TextFormat(true) { FontSize = 10 };
        entries[2] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[3] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // This call passes only the colour and its two transform values. The optional width, cap,
        // style, alignment and join are left at ApplyLineProperties' defaults, unlike neighbouring
        // entries that pass 9525 and round caps.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        // Slot 4 is the only entry that spells out each text body property inline. Slots 19 and 24
        // get theirs from CreateTextBodyProperties, so a change to that helper does not reach this
        // slot.
        entry._bodyPr = new TextBodyProperties();
        entry._bodyPr.Rotation = 0;
        entry._bodyPr.SpaceFirstLastParagraph = true;
        entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
        entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
        entry._bodyPr.VerticalText = TextOrientation.Horizontal;
        entry._bodyPr.WrapText = true;
        entry._bodyPr.InsetLeft = 3.84;
        entry._bodyPr.InsetTop = 1.92;
        entry._bodyPr.InsetRight = 3.84;
        entry._bodyPr.InsetBottom = 1.92;
        entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
        entry._bodyPr.AnchorCentered = true;
        // Auto-fit takes a shared value from ChartDefaults rather than a literal, so it follows
        // whatever that constant holds.
        entry._bodyPr.AutoFit = ChartDefaults.Rect;
        entries[4] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // The line and fill references get CreateStyleColor(-1) before the shape properties are
        // applied. The shape line and fill then use the PhColor theme colour instead of a fixed
        // scheme colour.
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        // Slots 5 and 6 hold the same object reference, so a later change made through either slot
        // shows in both.
        entries[6] = entries[5] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // Width 28575 with a flat cap and round join marks this as the thick-line variant; slot 9
        // repeats the same settings.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round);
        entries[7] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Here the fill reference is set but the line reference is not. The outline uses Light1
        // while the fill uses PhColor.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        entries[8] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round);
        entries[9] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[10] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // The outline uses Text1 transformed while the text colour is plain Dark1. The fill below
        // uses Dark1 with the same 0.65/0.35 transforms.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0);
        entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
        entries[11] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entries[12] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entries[13] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entries[14] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entries[15] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entries[16] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entries[17] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entries[18] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        // Text body properties come from a helper here. Whether slots 19 and 24 share or copy them
        // depends on CreateTextBodyProperties.
        entry._bodyPr = CreateTextBodyProperties();
        entries[19] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        // Slots 20 and 21 share one reference and carry the no-fill and no-line override flags
        // without any shape properties applied.
        entries[21] = (entries[20] = entry);
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[22] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // The line style and alignment are passed as null so only width, cap and join are set.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round);
        // The line brush is replaced after ApplyLineProperties, so the RGB value wins over the
        // Text1 colour passed to that call.
        entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
        entries[23] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // Same text setup as slot 19 but at size 14, the largest font size in this style.
        entry._defRPr = new TextFormat(true) { FontSize = 14 };
        entry._bodyPr = CreateTextBodyProperties();
        entries[24] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // The only dashed line in the style: width 19050, flat cap, and the dash style passed as
        // the last optional argument.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, DashStyle.Dash);
        entries[25] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[26] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Dark1 text with a Text1 outline and a Light1 fill mirrors slot 4's colours, but without
        // font size or text body settings.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entries[27] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[28] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // The last slot has only the base SetStyleEntry settings, like slot 14.
        entries[29] = entry;
        // The array is attached only after all thirty slots are filled, so the style never sees a
        // partly built table from this method.
        style.styleEntries = entries;
        return style;
    }
}
