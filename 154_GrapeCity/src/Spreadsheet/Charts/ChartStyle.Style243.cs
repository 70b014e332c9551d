/*
 * Builds one fixed chart style preset: a single static factory creates the style object with a
 * circle marker of size 6, then fills a 30-slot StyleEntry table one slot at a time. Each slot
 * follows the same path: SetStyleEntry receives the shared styleEntry variable by ref together
 * with a theme font, a font color and override flags. Optional steps then refine the entry:
 * ApplyLineProperties, direct fill assignments, and TextFormat or TextBodyProperties objects. The
 * table is attached to the style only once every slot is set.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no inputs. Each call builds a new ChartStyle and a new entry array, so two callers
        /// never receive the same style object or table.
        /// </summary>
        private static ChartStyle CreateDefaultStyle67()
        {
            // 243 is passed to the constructor as given. The object initializer makes the default
            // marker a circle of size 6.
            var s = new ChartStyle(243)
            {
                defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 }
            };
            // Every index from 0 through 29 is assigned below, so no slot is null when the array
            // is attached. Pairs 5/6 and 20/21 each share one object.
            var e = new StyleEntry[30];
            // Starts as null and is passed by ref to each SetStyleEntry call. The field writes
            // after each call depend on that call leaving a non-null entry in this variable.
            var styleEntry = (StyleEntry)null;

            // Fetched once and reused for the four text insets of entry 4.
            var defaultUnitConverter = UnitConverter.DefaultInternal;

            // [0]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Entry 0 is the only entry that sets all-caps text. Entry 1 below sets TextCaps.None
            // explicitly instead.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200, Capitalization = TextCaps.All };
            e[0] = styleEntry;

            // [1]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // ApplyLineProperties takes _spPr by ref, so it can write into or replace the shape
            // properties that later fill assignments rely on. The Text1 line with 0.15 and 0.85
            // recurs in entries 2, 10, 15 and 22.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // Unlike most entries, this one also pins Bold, Spacing, NormalizeHeight and Baseline,
            // not only FontSize and Kerning.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d, Kerning = 1200, Bold = false, Capitalization = TextCaps.None, Spacing = 0, NormalizeHeight = false, Baseline = 0d
            };
            e[1] = styleEntry;

            // [2]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Same line settings as entry 1. This entry also gets a fill and passes the
            // AllowNoFillOverride and AllowNoLineOverride flags, as entries 20 and 21 do.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // The fill is assigned after ApplyLineProperties because that call may replace _spPr
            // through its ref parameter. If that happened, a fill set earlier would be lost with
            // the old object.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            e[2] = styleEntry;

            // [3]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            e[3] = styleEntry;

            // [4]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // The object returned by CreateSpPr replaces whatever SetStyleEntry left in _spPr. The
            // fill below therefore goes onto this new object.
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // Entry 4 is the only entry with text body properties. It clips overflow in both
            // directions, wraps text, keeps it horizontal and centres its anchor.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The inset constants are EMUs. At 914400 EMUs per inch, 36576 is 0.04 inch on the
            // left and right and 18288 is 0.02 inch on top and bottom. The shared converter turns
            // them into pixels.
            styleEntry._bodyPr.InsetLeft = defaultUnitConverter.EmusToPixelsFP(36576L);
            styleEntry._bodyPr.InsetTop = defaultUnitConverter.EmusToPixelsFP(18288L);
            styleEntry._bodyPr.InsetRight = defaultUnitConverter.EmusToPixelsFP(36576L);
            styleEntry._bodyPr.InsetBottom = defaultUnitConverter.EmusToPixelsFP(18288L);
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            e[4] = styleEntry;

            // [5], [6]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // This assignment replaces the fill reference color that SetStyleEntry set, using
            // style color -1. Entry 8 does the same.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Both slots point to one StyleEntry instance, so a field changed through e[5] also
            // changes in e[6].
            e[5] = e[6] = styleEntry;

            // [7]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 7, 8 and 9 set the line reference color to style color -1, while entry 25
            // uses 0.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A PhColor line with the ThinThin compound style at 25400. Entry 8 repeats this
            // pattern at 34925, adding a 0.75 argument and using 0.7 in place of 0.5.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 25400d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.ThinThin, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[7] = styleEntry;

            // [8]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, 0.75, null, 0.7, 34925d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.ThinThin, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[8] = styleEntry;

            // [9]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Only cap and join are given here. Line style and alignment are passed as null,
            // unlike entries 7 and 8, which set both.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d,
                GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[9] = styleEntry;

            // [10]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // This and several later entries pass null for cap, style, alignment and join. They
            // supply only the color, its two numeric arguments and the 9525 width.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d,
                null, null, null, null,
                null, null, null, null, null);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            e[10] = styleEntry;

            // [11]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d,
                null, null, null, null,
                null, null, null, null, null);
            // As in entry 2, the fill comes after the line call. Its Dark1 color uses the same
            // 0.75/0.25 pair as entry 4's font color.
            styleEntry._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            e[11] = styleEntry;

            // [12]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Entries 12 and 17 are built with identical arguments: a Text1 0.5/0.5 line with
            // DashStyle.Dash.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d,
                null, null, null, null,
                GrapeCity.Drawing.DashStyle.Dash, null, null, null, null);
            e[12] = styleEntry;

            // [13]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d,
                null, null, null, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[13] = styleEntry;

            // [14]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Entry 14 keeps only what SetStyleEntry sets, with no line, fill or text format
            // added. Entry 29 is built the same way.
            e[14] = styleEntry;

            // [15]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[15] = styleEntry;

            // [16]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Same as entry 15 except that the Text1 color takes 0.05 and 0.95 instead of 0.15 and
            // 0.85.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[16] = styleEntry;

            // [17]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d,
                null, null, null, null,
                GrapeCity.Drawing.DashStyle.Dash, null, null, null, null);
            e[17] = styleEntry;

            // [18]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Entries 18 and 23 share the 0.35/0.65 pair. Entry 23 also passes a round join.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d,
                null, null, null, null,
                null, null, null, null, null);
            e[18] = styleEntry;

            // [19]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            e[19] = styleEntry;

            // [20], [21]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Both slots share one instance that carries only the SetStyleEntry settings,
            // including the two override flags.
            e[20] = e[21] = styleEntry;

            // [22]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            e[22] = styleEntry;

            // [23]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d,
                null, null, null, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[23] = styleEntry;

            // [24]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Entry 24 is the only one using ThemeFont.Major. Its FontSize of 20 stands against 9
            // in every other entry that sets a size.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 20d, Kerning = 1200, Spacing = 0, NormalizeHeight = false, Baseline = 0d };
            e[24] = styleEntry;

            // [25]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Style color 0 here, not -1 as in entries 7 to 9. At 38100 with round caps, this is
            // the widest line value in the table.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, 0.75, null, 0.25, 38100d,
                GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            e[25] = styleEntry;

            // [26]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            e[26] = styleEntry;

            // [27]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d,
                null, null, null, null,
                null, null, null, null, null);
            // As in entries 2 and 11, the fill is set after ApplyLineProperties, here using
            // Light1.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            e[27] = styleEntry;

            // [28]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Same as entry 26 except that Bold is set explicitly to false.
            styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Bold = false, Kerning = 1200 };
            e[28] = styleEntry;

            // [29]
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            e[29] = styleEntry;

            // The array is attached only after all 30 slots are filled, and then the finished
            // style is returned.
            s.styleEntries = e;
            return s;
        }
    }
}
