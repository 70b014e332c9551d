/*
 * Builds built-in chart style 286: a default circle marker of size 5 and a table of 30 style
 * entries, one per fixed index. Each entry comes from a SetStyleEntry call on a single reused
 * local passed by ref. Before being stored, the entry is adjusted by setting its text format,
 * line, fill, references or text body. Slots 5 and 6, and slots 20 and 21, hold the same entry
 * object. The array is attached to the style only after all 30 slots are written, and the style is
 * returned.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Security.Cryptography;

using GrapeCity.Drawing;


namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {



        /// <summary>
        /// Each call builds a new ChartStyle and a new entries array. Nothing in this method caches
        /// the result.
        /// </summary>
        private static ChartStyle CreateDefaultStyles15()
        {
            ChartStyle style = new ChartStyle(286);
            // The default marker is set apart from the entries table, so changing the marker does
            // not touch any entry.
            style.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 5
            };
            // Every index from 0 to 29 is written below by a literal index. Adding an entry means
            // growing this size, and a skipped index would stay null.
            StyleEntry[] array = new StyleEntry[30];
            // The local starts null, and SetStyleEntry receives it by ref. The call has to leave a
            // non-null entry, because the following statements dereference it at once. Since the
            // variable is reused, each entry must be stored in the array before the next
            // SetStyleEntry call.
            StyleEntry styleEntry = null;
            // Entry 0 sets only text: no theme font, and a Text1 color with the transform pair
            // 0.65/0.35. It differs from entry 1 only in font size, 10 here against 9 there.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 10.0,
                Kerning = 1200
            };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[1] = styleEntry;
            // Entry 2 is one of only two SetStyleEntry calls (with slots 20/21) that pass both the
            // no-fill and no-line override flags.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The arguments give a Text1 line with the transform pair 0.15/0.85, width 9525.0, a
            // flat cap, a single line style, center alignment and a round join. Entries 10 and 15
            // repeat this exact call.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // The fill is assigned after ApplyLineProperties so that it lands on the shape
            // properties that call leaves in place.
            styleEntry._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 10.0,
                Kerning = 1200
            };
            array[2] = styleEntry;
            // Entry 3 matches entry 1 except for the text color transform pair, 0.75/0.25 instead
            // of 0.65/0.35.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[3] = styleEntry;
            // Entry 4 is built on Dark1 and Light1, where most other entries use Text1 and
            // Background1.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
            // Only the color and its transform pair are passed here; width, cap, line style,
            // alignment and join are all given as null.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Entry 4 is the only entry with text body properties. A new object is created and
            // filled field by field.
            styleEntry._bodyPr = new TextBodyProperties ();
            styleEntry._bodyPr.Rotation = 0d;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The left and right insets are equal, as are the top and bottom insets, and the side
            // insets are twice the top and bottom ones (3.84 against 1.92).
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            // Entries 5 through 9 are the only ones whose SetStyleEntry call passes 1 as the
            // second number. Every other entry passes 0, 0, 0.
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Among entries 5 to 9, only slots 5/6 and entry 8 set a fill reference color. Entries
            // 7, 8, 9 and 25 set a line reference color instead.
            styleEntry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one reference in both slots, so any later change to
            // slot 5's entry also shows up in slot 6.
            array[6] = (array[5] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 7 uses PhColor as the line's base color with width 28575.0, three times the
            // common 9525.0, plus a round cap and a round join.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575.0, GrapeCity.Drawing.LineCap.Round, null, null, LineJoin.Round);
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 8 sets both reference colors and a 9525.0 line, but leaves the cap and join
            // null, unlike entries 7 and 9.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, null);
            array[8] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 9 matches entry 7 except for the thinner 9525.0 width.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Round, null, null, LineJoin.Round);
            array[9] = styleEntry;
            // Entry 10 pairs entry 2's line with an empty brush instead of a Background1 fill. It
            // also uses no theme font, a 9-point size and no override flags.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styleEntry._spPr._fill = Brush.Empty;
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // Entry 11 is the only entry filled with a transformed Dark1 color, using the pair
            // 0.75/0.25.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.75, 0.25));
            array[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries 12 through 18 and 23 change only the line, varying just the transform pair.
            // The pairs used (0.35/0.65, 0.65/0.35, 0.15/0.85, 0.05/0.95, 0.5/0.5) each sum to 1.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[13] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // This replaces the shape properties outright, discarding whatever SetStyleEntry
            // placed there. Entry 29 does the same.
            styleEntry._spPr = CreateNoFillShapeProperties();
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[19] = styleEntry;
            // Entries 20 and 21 share one object and keep only what SetStyleEntry produced with
            // both override flags.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            array[21] = (array[20] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            array[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            // Entry 24 has the largest font size in the table, 14. It is also the only entry that
            // sets bold, spacing and baseline explicitly.
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 14.0,
                Bold = false,
                Kerning = 1200,
                Spacing = 0,
                Baseline = 0.0
            };
            array[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 25 is the only call passing an eleventh argument, a round-dot dash, on a
            // 19050.0 line, twice the common width.
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050.0, GrapeCity.Drawing.LineCap.Round, null, null, null, DashStyle.RoundDot);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // Entry 27 reuses entry 13's line and adds a plain Light1 fill.
            styleEntry._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._spPr = CreateNoFillShapeProperties();
            array[29] = styleEntry;
            // The table is assigned as a whole, replacing any entries the constructor may have set
            // rather than merging with them.
            style.styleEntries = array;
            return style;
        }
    }
}
