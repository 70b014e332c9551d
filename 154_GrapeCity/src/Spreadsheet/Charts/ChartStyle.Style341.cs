/*
 * Builds one predefined chart style, numbered 341, as a static factory on the partial ChartStyle
 * class. CreateDefaultStyle91 creates the ChartStyle and gives it an automatic default marker. It
 * then fills a 30-slot StyleEntry array one slot at a time and stores that array in styleEntries
 * before returning. Every slot follows the same pattern: SetStyleEntry fills the shared local
 * entry through ref with a font, a text colour and a modifier. Optional writes then add line
 * properties, a fill, a default text format or a text body. Because that one local is reused, each
 * slot is stored before the next SetStyleEntry call, and its field writes come after that call.
 */
#nullable disable
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{


    /// <summary>
    /// Builds and returns a new ChartStyle on every call with nothing cached here, so a caller that
    /// wants one shared instance has to keep it. The method takes no input and has no failure path
    /// of its own beyond what the helpers it calls may do.
    /// </summary>
    private static ChartStyle CreateDefaultStyle91()
    {
        ChartStyle theme = new ChartStyle(341);
        // The marker is set on the style object itself, not inside any of the 30 entries.
        theme.defaultMarker = new MarkerLayout()
        {
          _symbol = MarkerStyle.Automatic,
          _size = 5
        };
        // Exactly 30 slots. Every index from 0 through 29 is assigned below, two of them (6 and
        // 21) by chained assignment, so no slot is still null when the array goes to styleEntries.
        StyleEntry[] entries = new StyleEntry[30];
        // Starts null and is passed by ref to SetStyleEntry, which must leave an object in it,
        // because the statements right after each call dereference entry, for example
        // entry._defRPr.
        StyleEntry entry = null;
        // Slot 0 takes its text colour from Text1 with the transform pair 0.65 and 0.35. Wherever
        // this method gives both leading transform values, to CreateThemeColorWithTransforms or to
        // ApplyLineProperties, they add up to 1.0: 0.15+0.85, 0.25+0.75, 0.05+0.95. The trailing
        // empty nullables pass no value.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        // Each slot gets its own TextFormat instance, so changing one entry's font later leaves
        // the others alone; only slots 5/6 and 20/21 share objects.
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[0] = entry;
        // Slot 1 repeats slot 0's text colour and adds a Text1 outline with width 12700, wider
        // than the 9525 used by most slots, with round caps and joins, single style and centred
        // alignment.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), new double?(), new double?(12700.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[1] = entry;
        // Slot 2 is the only slot whose text uses Text2 and the only one whose modifier is not
        // None; the two override flags are combined with a bitwise OR.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        // Written after ApplyLineProperties, so this Background1 brush is the last value left in
        // _spPr._fill for this slot.
        entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.Background1));
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[2] = entry;
        // Slot 3 differs from slot 0 only in its transform pair, 0.75/0.25 instead of 0.65/0.35.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[3] = entry;
        // Slot 4 builds its text colour from Dark1 rather than Text1 and is the only slot that
        // also gets a text body. Its outline passes an empty width and empty cap, style, alignment
        // and join, so only the Dark1 colour and the 0.25/0.75 pair are given.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, new double?(0.25), new double?(0.75), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.Light1));
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        // _bodyPr is created before AutoFit is set on the next line. Reversing the two lines would
        // dereference a body that does not exist yet.
        entry._bodyPr = CreateDefaultTextBody();
        entry._bodyPr.AutoFit = ChartDefaults.Rect;
        entries[4] = entry;
        // Slots 5 through 9 pass 0, 3, 3 as the three integers, where every other slot passes 0,
        // 0, 0.
        SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // Set after SetStyleEntry, so this is the fill-reference colour that stays in the stored
        // entry.
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Both indices receive the same reference, so slots 5 and 6 are one object and an edit
        // through either index changes both.
        entries[5] = entries[6] = entry;
        SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // Slot 7 draws its line in PhColor with both transform values empty. Width 34925 is the
        // widest line in this style, with flat caps and round joins.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, new double?(), new double?(), new double?(), new double?(34925.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[7] = entry;
        // Slot 8 sets both the line-reference and fill-reference colours, unlike slot 7 (line
        // only) and slot 5 (fill only).
        SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[8] = entry;
        // Slot 9 repeats slot 7 but with width 9525 instead of 34925.
        SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[9] = entry;
        // Slot 10 copies slot 2's outline but keeps Text1 text with the 0.65/0.35 pair and clears
        // the fill instead of using a solid Background1 brush.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        // Assigned after ApplyLineProperties so the empty brush is what remains in _spPr._fill.
        entry._spPr._fill = Brush.Empty;
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[10] = entry;
        // Slot 11 has plain Dark1 text and a fill of Dark1 with the 0.65/0.35 pair. Its outline
        // uses Text1 with the same pair, width 9525, and no cap, style, alignment or join values.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()));
        entries[11] = entry;
        // Slots 12, 13 and 15 through 18 share one outline shape: width 9525, round cap and join,
        // single style, centred. They differ only in the Text1 transform pair, from 0.05/0.95 in
        // slot 16 to 0.75/0.25 in slot 17, and slot 23 repeats slot 12 exactly.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[12] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[13] = entry;
        // Slot 14 gets only what SetStyleEntry sets, with Light1 text; slots 20, 21 and 29 are
        // built the same way.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        entries[14] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[15] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.05), new double?(0.95), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[16] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[17] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[18] = entry;
        // Slots 19, 26 and 28 are built exactly like slot 0: transformed Text1 text and a size 9
        // text format, with no line or fill.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[19] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        // The chained assignment stores one object in both slot 21 and slot 20, in the same way
        // that slots 5 and 6 share one.
        entries[21] = entries[20] = entry;
        // Slot 22 is built exactly like slot 1, including the 12700-wide outline.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), new double?(), new double?(12700.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[22] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[23] = entry;
        // Slot 24 has the only text format that differs from the rest: size 16 instead of 9, bold,
        // and an explicit Baseline of 0.0.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 16.0,
            Bold = true,
            Kerning = 1200,
            Baseline = 0.0
        };
        entries[24] = entry;
        // Slot 25 sets the line-reference colour and a 19050-wide, flat-capped PhColor line over
        // Light1 text, and it has no text format.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entries[25] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[26] = entry;
        // Slot 27 has plain Dark1 text and a Light1 fill like slot 4. Its Text1 outline uses the
        // 0.15/0.85 pair and width 9525 with no cap, style, alignment or join values, and it has
        // no text body or text format.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
        entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.Light1));
        entries[27] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true)
        {
            FontSize = 9.0,
            Kerning = 1200
        };
        entries[28] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        entries[29] = entry;
        // Assigned only after all 30 slots are filled, so during this call the style never holds a
        // partly built array.
        theme.styleEntries = entries;
        return theme;
    }
}
