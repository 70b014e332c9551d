/*
 * Builds the chart style numbered 429: a new ChartStyle with a circle default marker of size 5 and
 * a table of 30 style entries. The table is filled in index order through one working variable, c.
 * For each entry, SetStyleEntry sets c through ref with a theme font, a color and a modifier.
 * Helpers such as ApplyLineProperties and CreateSpPr, plus direct field writes, then add line,
 * fill, text and body settings before c goes into its slot. Every slot from 0 to 29 gets a value,
 * and slots 20 and 21 share one entry.
 */
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
    /// <summary>
    /// Has no parameters and no branches, and constructs a new ChartStyle on every call, so callers
    /// never share the returned instance.
    /// </summary>
    private static ChartStyle CreateDefaultStyle10() {
        ChartStyle a = new ChartStyle(429);
        a.defaultMarker = new MarkerLayout {
            _symbol = MarkerStyle.Circle,
            _size = 5
        };
        // The length is fixed at 30 and each index below is written once, with 20 and 21 written
        // together, so adding an entry means growing this length as well.
        StyleEntry[] b = new StyleEntry[30];
        // c starts null and is passed by ref to SetStyleEntry, which sets it for each entry; an
        // entry must be stored into b before the next SetStyleEntry call, since that call sets c
        // again.
        StyleEntry c = null;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0
        };
        b[0] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
        c._lnRef._color = SchemeColor.CreateStyleColor(0);
        // The 3175.0 passed here is a third of the 9525.0 used by most later entries; 28575.0
        // further down is three times 9525.0 and 19050.0 is twice it.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 8.0
        };
        b[1] = c;
        // Entry 2 is the only one whose text sets both size 10 and kerning; its shape gets a solid
        // PhColor fill and a line, both built on a fresh spPr.
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        c._spPr = CreateSpPr();
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
        c._lnRef._color = SchemeColor.CreateStyleColor(0);
        c._fillRef._color = SchemeColor.CreateStyleColor(0);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 10.0,
            Kerning = 1200
        };
        b[2] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null), StyleEntryModifier.None);
        c._spPr = CreateSpPr();
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.7, null, null, null));
        c._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Assigns the fill again, now a PhColor with an alpha transform of 0.7; as the later
        // assignment, this is the brush entry 3 keeps.
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor, new ColorTransform(ColorTransformType.Alpha, 0.7)));
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0
        };
        b[3] = c;
        // Entry 4 colors its text Dark1 with the values 0.65 and 0.35, and its line Dark1 with
        // 0.25 and 0.75; each pair sums to 1.
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
        // This fill write relies on c._spPr being non-null after the ApplyLineProperties call
        // above, because no CreateSpPr call precedes it for this entry.
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0,
            Kerning = 1200
        };
        // Only entry 4 receives body properties. Text wraps, clips on both axes, stays horizontal
        // and is anchored centered, with left and right insets of 3.84, twice the top and bottom
        // 1.92.
        c._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
        c._bodyPr.Rotation = (0.0);
        c._bodyPr.SpaceFirstLastParagraph = true;
        c._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
        c._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
        c._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
        c._bodyPr.WrapText = true;
        c._bodyPr.InsetLeft = 3.84;
        c._bodyPr.InsetTop = 1.92;
        c._bodyPr.InsetRight = 3.84;
        c._bodyPr.InsetBottom = 1.92;
        c._bodyPr.AnchorAlignment = VerticalAlignment.Center;
        c._bodyPr.AnchorCentered = true;
        b[4] = c;
        // Entries 5 to 9 are the only ones passing 1 as the second integer to SetStyleEntry; all
        // others pass 0.
        SetStyleEntry(ref c, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        c._fillRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Text1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
        // Uses a light upward diagonal pattern with Light1 and PhColor as its two colors, instead
        // of the solid fills used elsewhere.
        c._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        b[5] = c;
        SetStyleEntry(ref c, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        c._spPr = CreateSpPr();
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
        c._fillRef._color = SchemeColor.CreateStyleColor(-1);
        b[6] = c;
        SetStyleEntry(ref c, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Entries 7 and 9 are built with identical calls: a PhColor line with the triple width
        // 28575.0, flat caps and round joins.
        c._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
        b[7] = c;
        SetStyleEntry(ref c, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        c._spPr = CreateSpPr();
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
        c._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Entry 8 combines a solid PhColor fill with a thin Light1 border, unlike entry 6, which
        // has the same fill and no line call.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
        b[8] = c;
        SetStyleEntry(ref c, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        c._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
        b[9] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null), StyleEntryModifier.None);
        c._lnRef._color = SchemeColor.CreateStyleColor(0);
        // Same PhColor line call as entry 1, except the width is 9525.0 instead of 3175.0 and no
        // cap, style, alignment or join is given.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0
        };
        b[10] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        c._spPr = CreateSpPr();
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
        b[11] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        // Entries 12 and 17 both draw a dashed Light1 line at 9525.0; entry 17 then adds
        // transparency to it.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null);
        b[12] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, null, null, null, null, null, null);
        b[13] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        b[14] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Differs from entry 13's line only by the extra 0.25 value in the fourth position.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, null, 0.25, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, null, null, null, null, null, null);
        b[15] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // No width is given here, unlike the neighbouring line entries, only the values 0.1 and
        // 0.25.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, 0.1, 0.25, null, null, null, null, null, null, null, null, null, null);
        b[16] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null);
        // Adds an alpha transform of 0.1 to the brush that ApplyLineProperties just set, so this
        // line must stay after that call; before it, the brush would not yet hold this entry's
        // color.
        c._spPr._lineProperties.Brush.ApplyColorTransform(new ColorTransform(ColorTransformType.Alpha, 0.1));
        b[17] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        // Light1 line with 0.95 and 0.54 in the first and third transform positions, at the common
        // 9525.0 width.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525.0, null, null, null, null, null, null, null, null, null);
        b[18] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0,
            Kerning = 1200
        };
        b[19] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Both slots receive the same object reference, so a later change made through b[20] is
        // also seen through b[21].
        b[20] = b[21] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        c._lnRef._color = SchemeColor.CreateStyleColor(-1);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0
        };
        // Repeats entry 1's line call exactly, pairing it with size 9 text on a Light1 base color.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
        b[22] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Text1, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Round, null, null, null, null, null, null, null, null);
        // Replaces the scheme-colored brush that ApplyLineProperties set with a color built from
        // literal byte values; this override must follow that call, or the call would overwrite
        // it.
        c._spPr._lineProperties.Brush = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateArgbColor(217, 217, 217, (byte) 255));
        b[23] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        // Entry 24 has the largest text in the table: size 15, bold, letter spacing 100 and all
        // capitals.
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 15.0,
            Bold = true,
            Spacing = 100,
            Capitalization = GrapeCity.Drawing.TextCaps.All
        };
        b[24] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Round-dash line with flat caps at 19050.0, twice the common 9525.0 width.
        ApplyLineProperties(ref c._spPr, SchemeThemeColors.Light1, null, null, null, 19050.0, GrapeCity.Drawing.LineCap.Flat, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
        b[25] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0
        };
        b[26] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Entry 27 has a solid Light1 fill on a fresh spPr and sets no line or text properties.
        c._spPr = CreateSpPr();
        c._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        b[27] = c;
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        c._defRPr = new GrapeCity.Drawing.TextFormat(true) {
            FontSize = 9.0
        };
        b[28] = c;
        // The last entry keeps only what SetStyleEntry sets, with no further changes, like entries
        // 14, 20 and 21.
        SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        b[29] = c;
        // The array is attached only after every slot is filled, and the style is returned only
        // afterwards, so callers never see a partly built table.
        a.styleEntries = b;
        return a;
    }
}
