/*
 * Builds one preset chart style: a ChartStyle with identifier 250 and an automatic marker of size
 * 6, plus thirty StyleEntry slots filled one after another and then attached to it. Each slot
 * follows the same pattern. SetStyleEntry resets the shared entry variable with a theme font and a
 * text colour. Then ApplyLineProperties, CreateSpPr, brushes, TextFormat and TextBodyProperties
 * add outline, fill and text settings to that entry. Every colour is built from a
 * SchemeThemeColors value, either plain through SchemeColor.CreateThemeColor or adjusted through
 * CreateThemeColorWithTransforms, and none is a fixed colour.
 */
using System;
using System.Runtime;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory with no inputs; each call builds a new ChartStyle and a new entries
        /// array, so results of separate calls do not share the array.
        /// </summary>
        private static ChartStyle CreateDefaultStyle68()
        {
            // The identifier 250 goes only to the constructor; nothing else in this method reads
            // it.
            var chartStyle = new ChartStyle(250);
            // The default marker is set before any entry exists and is independent of the slot
            // array.
            chartStyle.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Automatic, _size = 6 };

            // Thirty slots, indexed 0 to 29, and every index below is written exactly once (5 and
            // 6 by one assignment). The index is the only thing linking a block to its slot, so
            // each block must keep writing to its own position.
            StyleEntry[] entries = new StyleEntry[30];
            // entry starts null and is handed to SetStyleEntry by ref, so that helper can assign
            // the variable itself; every later field write in a block goes to whatever object it
            // leaves there.
            StyleEntry entry = null;

            // Only slot 4 uses this converter, to turn its EMU insets into pixel values.
            var converter = UnitConverter.DefaultInternal;

            // Slot 0: minor theme font, Dark1 text colour with the 0.65/0.35 transform, and bold
            // size 9 text; no outline or fill is added.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
            entries[0] = entry;

            // Slot 1 starts exactly like slot 0, then gets an outline and a fuller, non-bold
            // TextFormat.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // This Dark1 outline passes 0.15 and 0.85 plus an extra 0.54 argument; slots 22 and 28
            // repeat this exact call.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Besides size and kerning, caps, spacing, height normalisation and baseline are set
            // explicitly to None, 0, false and 0; slot 24 does the same.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, NormalizeHeight = false, Baseline = 0 };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties has had its chance to assign
            // entry._spPr, so it lands on the object that call left there.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;

            // Slot 3 is text-only with a 0.75/0.25 transform; slots 19 and 26 follow the same
            // pattern with the 0.65/0.35 colour instead.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 passes only the two transform values and null for every other outline
            // setting, unlike the 9525-based calls elsewhere. Each pair of transform values passed
            // together in this file sums to 1, such as 0.25 + 0.75 here.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 4 is the only entry with explicit TextBodyProperties: unrotated horizontal text
            // that wraps, clips in both directions and is anchored centred.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Insets are given in EMUs. 36576 is twice 18288, so the left and right insets are
            // double the top and bottom ones; at 914,400 EMU per inch, 36576 EMU is 0.04 inch.
            entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288L);
            entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // AutoFit takes ChartDefaults.Rect and is set after all four insets.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // A style colour of -1 goes on the fill reference. Slots 7, 9 and 25 set the same
            // value on the line reference, and slot 8 sets it on both.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // _spPr is replaced here with a new ShapeProperties(false) rather than built through
            // ApplyLineProperties or CreateSpPr, and then given a PhColor solid fill.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Slots 5 and 6 hold the same object, not copies, so any later change made through one
            // slot shows up in the other.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 outline: PhColor, no transform values, the extra 0.5 argument, 9525, round
            // cap and round join. Slot 9 matches it except that it leaves the 0.5 argument null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 passes 15875 where most slots pass 9525. It is the only outline call with no
            // cap value, and it adds a Light1 fill afterwards.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 10 matches slot 22 except for font size 8 instead of 9 and null in place of
            // 0.54.
            entry._defRPr = new TextFormat(true) { FontSize = 8, Kerning = 1200 };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 11 fills with Dark1 adjusted by 0.75/0.25 rather than a plain theme colour.
            // Slots 13 and 27 repeat its 0.5/0.5 outline, 13 with no fill and 27 with a Light1
            // fill.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 14, 20 and 29 are identical. CreateSpPr supplies fresh shape properties, and a
            // light-downward-diagonal pattern is set with Light1 first and Dark1 at 0.15/0.85
            // second.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slots 15 and 16 are identical Dark1 0.15/0.85 outlines with no fill or text format.
            // Slots 12, 17, 18 and 23 are the same apart from using 0.35/0.65.
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            entries[20] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 21 gets CreateSpPr plus a solid Light1 fill and no outline call.
            entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 22 has the same colour and outline as slot 1 but only size and kerning in its
            // TextFormat.
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            // Slot 24 is the only slot using the major theme font; its text is bold size 16 with
            // Dark1 at 0.5/0.5.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, NormalizeHeight = false, Baseline = 0 };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 outline: PhColor with 19050, the largest value passed in that position here,
            // a round cap and no join setting.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 26 is built the same way as slot 19.
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 27 reuses slot 11's outline call but fills with plain Light1.
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 28 is built the same way as slot 22.
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            // Slot 29 is built the same way as slots 14 and 20.
            entries[29] = entry;

            // The array is attached only after all thirty writes, and none of the helpers above
            // receives chartStyle, so no step sees a partly filled set of entries through it.
            chartStyle.styleEntries = entries;

            return chartStyle;
        }
    }
}
