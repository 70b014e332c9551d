/*
 * Builds one predefined chart style, numbered 211, as a fixed table of thirty style entries plus a
 * default circle marker of size 6. Each entry follows the same steps. SetStyleEntry supplies the
 * base font, theme color and modifier flags through a shared local. Line, fill, text and body
 * settings are then layered onto it before it is stored at its fixed index. The finished array is
 * attached to the style after every slot is set, and the new style is returned.
 */
#nullable enable
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
    /// <summary>
    /// Private and static, so each call builds a new ChartStyle from scratch; the constructor
    /// receives 211 and nothing else is read from outside.
    /// </summary>
    private static ChartStyle CreateDefaultStyle19()
    {
        var style = new ChartStyle(211);

        // Set on the style itself rather than on any entry, so it is the same whichever entry is
        // used.
        style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };

        // Thirty slots, indexed 0 to 29, and every index is assigned below, so no slot is left
        // null. Reordering or dropping an assignment shifts which settings land at an index.
        var entries = new StyleEntry[30];
        // Starts null. The first SetStyleEntry call has to assign it through the ref, because the
        // next line dereferences entry at once.
        StyleEntry entry = null!;

        // Text-only entry: Major theme font with a Text1 color adjusted by two factors (0.5, 0.5).
        // In this file each such pair sums to 1, as with 0.65/0.35 and 0.15/0.85. Slots 1, 19, 22,
        // 26 and 28 repeat this setup exactly, and slot 10 adds a line.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[0] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[1] = entry;

        // This is one of only two setups that carry both AllowNoFillOverride and
        // AllowNoLineOverride. The other setup is the one shared by slots 20 and 21.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        // The fill is assigned after ApplyLineProperties, which relies on _spPr being non-null by
        // then; entries 11 and 27 use the same order.
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[2] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[3] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);
        // Replaces _spPr wholesale, dropping whatever SetStyleEntry put there, so this entry has a
        // fill but no line settings. Its text color is Background1 while the fill derives from
        // Text1.
        entry._spPr = new ShapeProperties(false)
        {
            _fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.35, 0.65, null, null, null, null))
        };
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        // Left and right insets (3.84) are twice the top and bottom ones (1.92). Both overflow
        // directions clip and text wraps, so long text is cut at the box edge rather than spilling
        // past it.
        entry._bodyPr = new TextBodyProperties
        {
            Rotation = 0,
            SpaceFirstLastParagraph = true,
            VerticalOverflowValue = TextOverflowType.Clip,
            HorizontalOverflowValue = TextOverflowType.Clip,
            VerticalText = TextOrientation.Horizontal,
            WrapText = true,
            InsetLeft = 3.84,
            InsetTop = 1.92,
            InsetRight = 3.84,
            InsetBottom = 1.92,
            AnchorAlignment = VerticalAlignment.Center,
            AnchorCentered = true,
            AutoFit = ChartDefaults.Rect
        };
        entries[4] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Every entry whose line color is PhColor (slots 5, 6, 7, 8, 9 and 25) also gives its line
        // reference a style color of -1. Keep the two in step when adding a similar entry.
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 25400, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, 800000L, null, null);
        // Only this PhColor entry clears its fill with Brush.Empty. Entry 6 leaves _spPr._fill
        // untouched and sets _fillRef._color instead.
        entry._spPr._fill = Brush.Empty;
        entries[5] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, 800000L, null, null);
        entries[6] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // Round cap and round join, with line style and pen alignment left null, unlike the
        // flat-capped entries 5 and 6. Entry 8 repeats this at width 19050 and also sets the fill
        // reference color.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
        entries[7] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
        entries[8] = entry;

        // The only call whose second numeric argument is 1 rather than 0, and the only one whose
        // base color is plain Text1.
        SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
        entries[9] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[10] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
        entries[11] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[12] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[13] = entry;

        // Bare entry with nothing beyond what SetStyleEntry supplies; slot 29 is built the same
        // way.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entries[14] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
        entries[15] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, null, null, null, null, null, null, null, null, null);
        entries[16] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[17] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[18] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[19] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        // The chained assignment stores one object in both slots. A later change made through
        // entries[20] is therefore also seen through entries[21].
        entries[20] = entries[21] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[22] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        entries[23] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        // The largest text in the table, at size 18. Bold, Capitalization and Baseline are set
        // explicitly to false, None and 0 rather than left unset, with Spacing 50.
        entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = false, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 50, Baseline = 0 };
        entries[24] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
        entries[25] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[26] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
        // Same line settings as entries 11 and 13, but filled with Light1. Entry 11 instead fills
        // with Dark1 adjusted by 0.75/0.25, and entry 13 has no fill.
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entries[27] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
        entries[28] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entries[29] = entry;

        // Assigned only after all thirty slots are filled, so styleEntries is never set to a
        // partly built table by this method.
        style.styleEntries = entries;

        return style;
    }
}
