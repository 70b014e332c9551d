/*
 * Builds the fixed chart style numbered 241 as a new ChartStyle holding a default marker and a
 * table of thirty style entries. A single local variable is reused for every slot. SetStyleEntry
 * first gives it a font reference, a text color and modifier flags. Line properties, fills, text
 * run formats or text body settings are then layered on, and the entry is stored at a fixed index.
 * Slots 5 and 6 receive the same object, as do slots 20 and 21. Nothing is kept between calls, and
 * every call constructs a fresh ChartStyle.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Every index from 0 to 29 is written before the array is attached, so code that indexes
        /// styleEntries on this style finds no unassigned slot.
        /// </summary>
        private static ChartStyle CreateDefaultStyle66()
        {
            ChartStyle chartStyle = new ChartStyle(241);
            // Marker defaults are stored on the style itself, apart from the entry table:
            // automatic symbol at size 6.
            chartStyle.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Automatic, _size = 6 };
            // The length 30 is the highest index written below (29) plus one; adding a slot
            // without enlarging this array makes the store throw IndexOutOfRangeException.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null and is passed to SetStyleEntry by ref; every block dereferences entry
            // right after that call, so SetStyleEntry must leave an object in it.
            StyleEntry entry = null;
            // Used only for the text insets of entry 4.
            var uc = UnitConverter.DefaultInternal;
            // Text1 with the pair 0.65 and 0.35 is the text color for entries 0, 1, 10, 19, 22,
            // 24, 26 and 28, so changing that tone means editing each of those calls.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200, Capitalization = TextCaps.All };
            entries[0] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Read as EMUs at 12,700 per point, the width 9525 is 0.75 pt; the same width recurs
            // in most line calls below.
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525F, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Same color and line as entry 0, but the text format also sets Spacing,
            // NormalizeHeight and Baseline.
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 120, NormalizeHeight = false, Baseline = 0 };
            entries[1] = entry;
            // Only this entry and the shared entry for slots 20 and 21 carry AllowNoFillOverride
            // and AllowNoLineOverride.
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525F, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after _spPr has gone through ApplyLineProperties; keep that
            // order, because a ref call may replace the object held in _spPr and drop a fill set
            // earlier.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200 };
            entries[2] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Smaller 8 pt text with the tone pair 0.5 and 0.5, and bold, italic, underline and
            // strike are all set off explicitly rather than left unset.
            entry._defRPr = new TextFormat(true) { FontSize = 8F, Bold = false, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 1200, Baseline = 0 };
            entries[3] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only the color and its pair are given here; width, cap, dash, alignment and join are
            // all passed as null.
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200 };
            // Entry 4 is the only one given text body properties: no rotation, horizontal text,
            // wrapping on, clipping on both axes, and anchoring centered vertically.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // With 914,400 EMUs per inch, 36576 is 0.04 in and 18288 is 0.02 in; at 96 pixels per
            // inch that gives insets of 3.84 px left and right and 1.92 px top and bottom.
            entry._bodyPr.InsetLeft = uc.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetTop = uc.EmusToPixelsFP(18288L);
            entry._bodyPr.InsetRight = uc.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetBottom = uc.EmusToPixelsFP(18288L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Assigned after SetStyleEntry, so this fill reference color takes precedence over
            // whatever that call set; the value -1 is passed as is.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // No ApplyLineProperties call runs for this entry, so CreateSpPr supplies the shape
            // properties that the next line writes its fill into.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // One object fills both slots, so a later change made through either index shows in
            // the other.
            entries[5] = entries[6] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 7 has the widest line in this style: 22225, which is 1.75 pt read as EMUs,
            // with round cap and round join in PhColor.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225F, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both the line and fill reference colors are overridden here, matching the PhColor
            // used for the line and the fill below.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525F, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525F, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525F, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200 };
            entries[10] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525F, null, null, null, null, null, null, null, null, null);
            // The fill uses Dark1 with the pair 0.75 and 0.25 instead of the plain Light1 fill of
            // entries 2, 4 and 27.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525F, null, null, null, null, null, null, null, null, null);
            entries[12] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525F, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 14 and 29 keep only what SetStyleEntry sets, with no line, fill or text
            // format added.
            entries[14] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525F, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The faintest pair in the table, 0.05 and 0.95, and no width is passed.
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525F, null, null, null, null, null, null, null, null, null);
            entries[17] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525F, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200 };
            entries[19] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Like slots 5 and 6, these two slots share one object.
            entries[20] = entries[21] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525F, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200 };
            entries[22] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525F, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The largest text in the table: 16 pt, bold, all caps, with the same extra spacing
            // settings as entry 1.
            entry._defRPr = new TextFormat(true) { FontSize = 16F, Bold = true, Capitalization = TextCaps.All, Kerning = 1200, Spacing = 120, NormalizeHeight = false, Baseline = 0 };
            entries[24] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Same override and PhColor line as entry 9, but without a join setting.
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525F, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Same text color as entry 0, but at 8 pt with no capitalization setting.
            entry._defRPr = new TextFormat(true) { FontSize = 8F, Kerning = 1200 };
            entries[26] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525F, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Line color uses Dark1 where the otherwise matching entries 1 and 22 use Text1.
            ChartStyle.ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525F, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9F, Kerning = 1200 };
            entries[28] = entry;
            ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // Attached only after all thirty slots are filled, so the returned style is complete
            // when the method returns.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
