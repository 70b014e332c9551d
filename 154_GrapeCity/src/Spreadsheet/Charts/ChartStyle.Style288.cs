/*
 * Builds chart style 288 as a table of 30 style entries plus a default marker, using the shared
 * ChartStyle helpers. It reuses a single `entry` variable for every slot. Each block passes it by
 * ref to SetStyleEntry, then adjusts the result's shape, line, fill and text fields, and stores it
 * at a fixed index. Slots 20 and 21 hold the same object. The finished array is attached to the
 * style only after all slots are filled, so the style never exposes a half-built table.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a newly allocated ChartStyle on each call. Nothing here is cached or shared with
        /// earlier calls, so callers may mutate the result without touching other instances.
        /// </summary>
        private static ChartStyle CreateDefaultStyles7()
        {
            // 288 is the style number the instance is built with, matching the file name.
            ChartStyle chartStyle = new ChartStyle(288);
            // The size is fixed at 30 and every index from 0 to 29 is assigned below. Adding an
            // entry means growing this array as well, or the store throws
            // IndexOutOfRangeException.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null and is passed by ref to SetStyleEntry, which supplies the entry that
            // the following lines modify.
            StyleEntry entry = null;

            // Text-bearing entries in this style use the Major theme font with Dark1 transformed
            // by 0.75 and 0.25. Plain shape entries use the Minor font with untransformed Dark1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // The width here is 19050, twice the 9525 used by most line entries in this table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // This entry alone sets Capitalization to All, so text using it renders uppercase
            // regardless of source case.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
                Capitalization = TextCaps.All,
                Baseline = 0.0
            };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The gradient needs exactly three stops, and the array is sized to match. Leaving a
            // slot unfilled would put a null stop into the brush.
            GradientBrush gradientBrush = new GradientBrush
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[3]
            };
            gradientBrush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
            // Stops 0 and 1 are the same plain Light1, so the colour stays flat up to position
            // 39000. It then blends into the transformed Light1 at 100000. The positions must stay
            // ascending.
            gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
            gradientBrush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000);
            // Path shading is Circle, so the brush's geometry comes from FillToRect rather than a
            // linear angle.
            gradientBrush.PathShadeType = PathShadeType.Circle;
            gradientBrush.FillToRect = new Rectangle(50000.0, -80000.0, 50000.0, 180000.0);
            // Set after ApplyLineProperties so the gradient is added to the shape properties that
            // call produced, and the line settings are kept.
            entry._spPr._fill = gradientBrush;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // No ApplyLineProperties call precedes this, so a fresh ShapeProperties is assigned
            // before the fill. This also replaces whatever SetStyleEntry left in _spPr.
            entry._spPr = new ShapeProperties(false);
            // The fill is Dark1 with three transform values, while the text colour is Light1. This
            // gives light text on a dark box, the only such pairing in this table.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            entry._bodyPr = CreateDefaultTextBody();
            // Set after CreateDefaultTextBody so it overrides whatever that default assigns to
            // AutoFit.
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 5, 6, 7, 8, 9 and 25 override reference colours with CreateStyleColor(-1)
            // and draw with PhColor rather than Dark1. The two kinds of setting appear together in
            // every one of these entries.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.75, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));
            entries[5] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 6 differs from entry 5 only by also overriding the effect reference colour.
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.75, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));
            entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Unlike the neighbouring PhColor entries, only the third transform argument is
            // supplied here. Line width is 31750 with round caps.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 31750.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // This entry sets only the fill reference and a fill, with no line properties.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));
            entries[8] = entry;

            // The marker is stored on the style itself, not in the entries array, so its position
            // between the entries has no effect on indexing.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            // Same shape as entry 7 but with no colour transforms and the narrower 9525 width.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // Transform pairs on Dark1 lines in this table always sum to 1 (0.35/0.65, 0.65/0.35,
            // 0.15/0.85, 0.05/0.95, 0.5/0.5). Keep that pattern when adjusting one value.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // The fill uses the 0.5/0.5 Dark1 pair, between the 0.65/0.35 outline above and plain
            // Dark1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 12 and 17 are built with identical arguments but as separate objects, so
            // changing one does not alter the other.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            // Light1 with a single 0.95 transform, filled only, with no line properties set.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The lightest outline in the table. Entry 15, just above, uses 0.15/0.85 with the
            // same caps and joins.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            // Same base as entry 14's fill plus a third transform of 0.39, combined with
            // Major-font text.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both slots receive one and the same StyleEntry object, since StyleEntry is a
            // reference type. Any later change through entries[20] is visible through entries[21].
            // Build a separate entry if the two must diverge.
            entries[20] = (entries[21] = entry);

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // An empty ShapeProperties replaces the one from SetStyleEntry, so this entry carries
            // text formatting but no fill or line of its own.
            entry._spPr = new ShapeProperties(false);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // The only entry with an 18-point size. Every other text entry here uses 9.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 18.0,
                Bold = true,
                Kerning = 1200,
                Baseline = 0.0
            };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Round-capped PhColor line at the wider 19050 width with no transforms, and no join
            // or dash given.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // The outline uses the 0.65/0.35 Dark1 pair, and the fill is plain, untransformed
            // Light1.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = new ShapeProperties(false);
            // Pen.NoPen is assigned explicitly so this entry draws no outline, instead of leaving
            // the line unset.
            entry._spPr._lineProperties = Pen.NoPen;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Left exactly as SetStyleEntry produced it, with no further overrides.
            entries[29] = entry;

            // Assigned last, after every slot has been filled.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
