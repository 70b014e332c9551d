/*
 * Builds one predefined chart style: a ChartStyle constructed with 282, a circular default marker
 * of size 6, and a table of 30 StyleEntry objects that is filled slot by slot and attached at the
 * end. For each slot, the single local entry is passed by ref to SetStyleEntry with the minor
 * theme font, a text color and StyleEntryModifier.None. That entry's shape properties (_spPr),
 * default run format (_defRPr), body properties (_bodyPr) or line and fill reference colors are
 * then adjusted before it is stored. Colors come from theme slots, some with a pair of numeric
 * transforms. Outline and shape setup is delegated to ApplyLineProperties, CreateSpPr and
 * CreateTextBodyProperties.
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
        /// Returns a new ChartStyle on each call. Entries are placed by explicit index, so each
        /// block only has to write its own slot. A slot that no block wrote would stay null; as
        /// written, every index from 0 to 29 is assigned, with 5 and 6 in one statement.
        /// </summary>
        private static ChartStyle CreateDefaultStyle42()
        {
            // 282 goes straight to the constructor; the rest of the method only fills fields of
            // this object.
            var style = new ChartStyle(282);
            // The fallback marker is stored on the style itself, separate from the 30 entries.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            var entries = new StyleEntry[30];
            // Starts null and is handed by ref to every SetStyleEntry call. Whatever that call
            // leaves in the local is what the following lines modify and store, so the blocks
            // never read each other's settings.
            StyleEntry entry = null;
            // Used only for the text insets of slot 4.
            var uc = UnitConverter.DefaultInternal;
            // Slot 0 uses Dark1 text with the 0.65/0.35 pair. Every transform pair in this method
            // sums to 1: 0.65/0.35, 0.15/0.85, 0.75/0.25, 0.25/0.75, 0.5/0.5, 0.35/0.65 and
            // 0.05/0.95.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Bold 9-point text. All text entries here use Kerning 1200 and differ only in size,
            // weight and color.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The line uses Dark1 at 0.15/0.85, width 9525, a flat cap, a single dash, center
            // alignment and a round join; the trailing nulls leave the other options unset. Slots
            // 2, 10, 15, 22 and 28 repeat this exact call. Read as EMUs (12700 per point) like the
            // insets below, 9525 is 0.75 pt.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Capitalization, Spacing and Baseline are set explicitly to neutral values only here
            // and in slot 24.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, Baseline = 0.0 };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is assigned after ApplyLineProperties, on whatever _spPr that call left, so
            // the Light1 background joins the Dark1 outline instead of replacing it.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;

            // A text-only entry: no shape properties are touched, and the color uses the 0.75/0.25
            // pair.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only the color and its 0.25/0.75 pair are given; width, cap, dash, alignment and
            // join are all null, unlike the 9525-wide lines elsewhere.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Body properties are built field by field here, whereas slots 19 and 24 take theirs
            // from CreateTextBodyProperties.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Insets are stored in pixels converted from EMUs (914400 per inch). 36576 EMUs is
            // 0.04 inch left and right, and 18288 EMUs is 0.02 inch top and bottom.
            entry._bodyPr.InsetLeft = uc.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetTop = uc.EmusToPixelsFP(18288L);
            entry._bodyPr.InsetRight = uc.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetBottom = uc.EmusToPixelsFP(18288L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The fill reference color is built from -1 by CreateStyleColor. Slots 7, 9 and 25 do
            // the same for the line reference, and slot 8 does it for both.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // CreateSpPr replaces whatever shape properties SetStyleEntry left, so no line
            // settings carry into this slot; only the PhColor fill is set.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Both slots receive the same object, so a later change made through either index also
            // shows in the other.
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // PhColor line of width 22225 (1.75 pt as EMUs) with no transform, a round cap and a
            // round join. Slot 9 differs only in its 9525 width.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 15875 with the cap left null. A Light1 fill is added after the line call, as
            // in slot 2.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 8, Kerning = 1200 };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill uses Dark1 at 0.75/0.25, the pair used by slot 3's text color, while the
            // outline here uses 0.5/0.5.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Fresh shape properties with a light downward diagonal pattern in Light1 and Dark1 at
            // 0.15/0.85. Slots 20 and 29 repeat this brush exactly.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // This is the only use of the 0.05/0.95 pair in the method, giving the lightest Dark1
            // outline in the table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slots 19 and 24 take body properties from the helper rather than the inline setup of
            // slot 4.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[20] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // A plain Light1 fill with no line settings, because CreateSpPr replaces the shape
            // properties.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The largest text in the table: 16-point bold in Dark1 at 0.5/0.5.
            entry._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, Baseline = 0.0 };
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 19050 (1.5 pt as EMUs) with a round cap; the join argument is null here,
            // unlike slots 7 to 9.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Text-only like slot 3, but with the 0.65/0.35 color.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The Light1 fill goes on after the 0.5/0.5 outline, as in slots 2, 4 and 8.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // As in slots 14 and 20, the shape properties are replaced before the pattern fill is
            // set.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[29] = entry;

            // The array is attached only after all 30 slots are written, so the returned style
            // never holds a partly built table.
            style.styleEntries = entries;
            return style;
        }
    }
}
