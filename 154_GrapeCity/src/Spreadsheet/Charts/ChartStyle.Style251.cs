/*
 * Builds one preset chart style: a ChartStyle created with the number 251, a default circle marker
 * of size 5, and an array of 30 style entries that is attached to the style at the end. Each slot
 * is produced the same way: SetStyleEntry fills the shared entry variable through ref, then
 * optional steps adjust its shape properties (_spPr), text run defaults (_defRPr), body properties
 * or the colours of its fill and line references, and finally the entry reference is stored in its
 * slot. Slots 0 to 29 are each assigned, so none is left null, though slots 20 and 21 hold one
 * object.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Private and static, so it touches no instance state; it depends only on helper methods
        /// of this partial class and constructs a new ChartStyle on each call.
        /// </summary>
        private static ChartStyle BuildDefaultStyles8()
        {
            ChartStyle result = new ChartStyle(251);
            // Indexed by slot number; each de[n] assignment below fixes which entry a slot
            // receives, so moving one changes the look of anything that reads that slot.
            var de = new StyleEntry[30];
            // One variable is reused for all 30 entries; SetStyleEntry takes it by ref, so each
            // call decides what entry refers to before the following steps edit it.
            StyleEntry entry = null;

            // Entry 0 takes a transformed Text1 colour with no theme font and is the only slot
            // whose text default is size 10. The transform arguments 0.65 and 0.35 recur on most
            // text-only entries below.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Text defaults are assigned after SetStyleEntry, onto the entry it produced; kerning
            // 1200 is shared by every text default in this method.
            entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 }; de[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // ApplyLineProperties gets _spPr by ref, so it can build or replace the shape
            // properties; the trailing nulls pass no value for the remaining options.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[1] = entry;
            // Slots 2, 20 and 21 are the only ones given both AllowNoFillOverride and
            // AllowNoLineOverride, combined with bitwise OR as flags.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The solid Background1 fill is assigned after ApplyLineProperties; since that call
            // may replace _spPr through its ref parameter, a fill set earlier could be lost.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null); entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 uses Dark1 for its outline and Light1 for its fill, and passes null where the
            // neighbouring outlines pass 9525 and their cap, style, alignment and join values.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null); entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 4 is the only entry that also receives body properties, from
            // CreateDefaultTextProperties.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entry._bodyPr = CreateDefaultTextProperties(); de[4] = entry;
            // Slots 5, 6 and 8 pass 1 as the second SetStyleEntry argument where all others pass
            // 0. Each of them then overrides the fill reference colour with a style colour built
            // from -1, replacing any colour SetStyleEntry stored there.
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 differ only in the value passed here, 19050 versus 25400.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 19050, null, null, null, null, null, null, null, null, null); de[5] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 25400, null, null, null, null, null, null, null, null, null); de[6] = entry;
            // Slot 7 overrides the line reference colour instead of the fill reference colour, and
            // its outline uses PhColor with round cap and join.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null); de[7] = entry;
            // Slot 8 overrides both reference colours, so the same -1 style colour applies to fill
            // and line alike.
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); entry._fillRef._color = SchemeColor.CreateStyleColor(-1); entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null); de[8] = entry;

            // The default marker is written to result rather than to entry, so its position among
            // the slot assignments affects no slot.
            result.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 matches slot 7 except for 9525 in place of 28575.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null); de[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The empty brush is set after ApplyLineProperties, so slot 10 keeps the same outline
            // and text as slot 1 but carries Brush.Empty as its fill.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 11 is filled with a transformed Dark1 colour built with the same 0.75 and 0.25
            // arguments as slot 3's text colour.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            de[11] = entry;
            // Slots 12, 13, 15 to 18 and 23 share one outline recipe and differ only in the two
            // transform values passed with Text1, for example 0.35 and 0.65 here against 0.05 and
            // 0.95 in slot 16. In each pair the two values sum to 1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Assigning _spPr outright discards whatever shape properties SetStyleEntry left on
            // the entry.
            entry._spPr = CreateNoFillShapeProperties(); de[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[18] = entry;
            // Slots 19, 22, 26 and 28 use the same text-only recipe: a transformed Text1 colour,
            // no theme font, size 9 text defaults and no shape changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[19] = entry;
            // The chained assignment stores one object in both slots 20 and 21, so a later change
            // to either slot's entry shows in the other.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride); de[20] = de[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            de[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 has the largest text default, 14, and is the only one that also sets Bold,
            // Spacing and Baseline explicitly.
            entry._defRPr = new TextFormat(true) { FontSize = 14, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0 };
            de[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 25 is the only entry given a DashStyle. Like slots 7 and 9, its line reference
            // colour is overridden on the same line afterwards.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.Dash, null, null, null, null); entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            de[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 27 repeats slot 13's outline and adds a solid Light1 fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)); de[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; de[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 29 repeats slot 14's recipe through its own calls rather than through the
            // chained assignment used for slots 20 and 21.
            entry._spPr = CreateNoFillShapeProperties(); de[29] = entry;

            // The array is attached only after all slots are set, so result never holds a partly
            // filled table, and it is returned with no further checks.
            result.styleEntries = de; return result;
        }
    }

}
