/*
 * Builds a preset chart style whose constructor gets 0xce (206), with a default circle marker of
 * size 4 and a table of 30 style entries. BuildPresetStyle fills the slots in index order through
 * one local variable. SetStyleEntry assigns it a base entry, and then line properties, a solid
 * fill, a default run format or body properties are layered on before the reference is stored in
 * the array. Two pairs of slots share one stored reference. The array is attached to the style
 * once slot 0x1d is filled, and the finished style is returned.
 */
namespace GrapeCity.Spreadsheet.Charts {
    using GrapeCity.Common;
    using GrapeCity.Core;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Data;
    using GrapeCity.Spreadsheet.Drawing;
    using System;
    using System.Runtime.CompilerServices;

    public partial class ChartStyle {



        /// <summary>
        /// Each call constructs a new ChartStyle, marker and entry array, so callers get separate
        /// top-level objects rather than one shared instance.
        /// </summary>
        private static ChartStyle BuildPresetStyle() {
            ChartStyle l = new ChartStyle(0xce);
            // The default marker belongs to the style itself, apart from the entry table, and is
            // the only marker setting made here: a circle of size 4.
            l.defaultMarker = new MarkerLayout();
            l.defaultMarker._symbol = MarkerStyle.Circle;
            l.defaultMarker._size = 4;
            // Thirty slots, indices 0 through 0x1d (29), and every index is written below, so no
            // slot is null when the array is attached.
            StyleEntry[] entryArray = new StyleEntry[30];
            // Starts null and is passed by ref to each SetStyleEntry call, which must leave it
            // non-null because fields are written on it right afterwards; the same variable is
            // reused for every slot.
            StyleEntry entry = null;
            // Slot 0 is a base entry with the minor theme font and a Text1 color built from the
            // pair 0.5/0.5, plus a text format of size 9 with capitals on.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // A new TextFormat is created for each text slot, so changing one slot's size or
            // kerning does not touch another slot's format object.
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            // 0x4b0 is 1200, and every slot that gets a TextFormat in this method uses this same
            // kerning, including the size 14 slot 0x18.
            entry._defRPr.Kerning = 0x4b0;
            // Capitalization is set only on slot 0 (All) and slot 0x18 (None); the other text
            // slots keep whatever TextFormat(true) gives.
            entry._defRPr.Capitalization = TextCaps.All;
            entryArray[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // This line pattern is shared by slots 1, 2, 15 and 0x16: Text1 with the pair
            // 0.15/0.85, width 0x2535 (9525), round cap, single line, centered pen and round join.
            // In this method the two numbers of each such pair add up to 1.
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, 0x2535L, new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[1] = entry;
            // Slot 2 and slots 0x14/0x15 are the only ones built with AllowNoLineOverride |
            // AllowNoFillOverride; every other slot passes None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoLineOverride | StyleEntryModifier.AllowNoFillOverride);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, 0x2535L, new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            // _spPr is passed by ref above, so ApplyLineProperties may assign it, and the fill is
            // set afterwards on whatever object it leaves. Slot 2 gets Background1, slots 4 and
            // 0x1b get Light1, and slot 11 gets a transformed Dark1.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[3] = entry;
            // Slot 4 differs from the other text slots: Dark1 text with the pair 0.65/0.35, a
            // Dark1 line at 0.25/0.75 with no width or cap, a Light1 fill, and the only body
            // properties in the table.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            // No rotation, clipping on both overflows, horizontal wrapped text, insets of 3.84
            // left and right and 1.92 top and bottom (the sides are twice the top and bottom),
            // content anchored centered, and AutoFit set to Rect.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entryArray[4] = entry;
            // Slots 5 through 9 and 0x19 use arguments 0, 2, 1 or 0, 2, 0, draw their line in
            // PhColor instead of a fixed theme color, and set style color -1 on the line
            // reference. Only the slots whose third argument is 1 (5 to 8) also set it on the fill
            // reference.
            SetStyleEntry(ref entry, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The final argument 0.95 appears only on slots 5, 6 and 8; the rest of this line
            // matches the 9525-wide round pattern used by slot 1.
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 0x2535L, new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, 0.95);
            // The chained assignment stores one reference in both slot 5 and slot 6, so a later
            // change made through either index is seen through the other; slots 0x14 and 0x15 are
            // shared the same way.
            entryArray[5] = entryArray[6] = entry;
            SetStyleEntry(ref entry, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 uses the wider width 0x3e03 (15875) with a flat cap and round join, and sets
            // no line style, pen alignment or final value.
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 0x3e03L, new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entryArray[7] = entry;
            SetStyleEntry(ref entry, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 0x2535L, new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, 0.95);
            entryArray[8] = entry;
            // Slot 9 has third argument 0, so only its line reference gets -1; its line is 9525
            // wide with a flat cap and round join.
            SetStyleEntry(ref entry, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 0x2535L, new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entryArray[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, 0x2535L, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 11 through 0x12 have a plain Dark1 base color and no TextFormat, and differ in
            // their Text1 line: 0.5/0.5 here, 0.35/0.65 dashed in slot 12, 0.05/0.95 with no width
            // in slot 0x10, and no line at all in slot 14.
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.5, 0.5, null, 0x2535L, null, null, null, null, null, null, null, null, null);
            // Slot 11's fill is Dark1 with the pair 0.75/0.25, the only transformed fill in the
            // table.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entryArray[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.35, 0.65, null, 0x2535L, null, null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
            entryArray[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.5, 0.5, null, 0x2535L, null, null, null, null, null, null, null, null, null);
            entryArray[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry gives it, as does slot 0x1d at the end.
            entryArray[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, 0x2535L, new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entryArray[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entryArray[0x10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.5, 0.5, null, 0x2535L, null, null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
            entryArray[0x11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.35, 0.65, null, 0x2535L, null, null, null, null, null, null, null, null, null);
            entryArray[0x12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[0x13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoLineOverride | StyleEntryModifier.AllowNoFillOverride);
            // Slots 0x14 and 0x15 share one base entry with no line, fill or text format added.
            entryArray[0x14] = entryArray[0x15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.15, 0.85, null, 0x2535L, new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[0x16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.35, 0.65, null, 0x2535L, null, null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
            entryArray[0x17] = entry;
            // Slot 0x18 is the one larger text slot: size 14, Capitalization None, spacing 20 and
            // baseline 0, with the same 1200 kerning as the size 9 slots.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 14f;
            entry._defRPr.Kerning = 0x4b0;
            entry._defRPr.Capitalization = TextCaps.None;
            entry._defRPr.Spacing = 20;
            entry._defRPr.Baseline = 0;
            entryArray[0x18] = entry;
            // Slot 0x19 repeats slot 9's base and -1 line reference, but its PhColor line sets
            // only the 9525 width and a flat cap, with no join.
            SetStyleEntry(ref entry, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, 0x2535L, new LineCap?(LineCap.Flat), null, null, null, null, null, null, null, null);
            entryArray[0x19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[0x1a] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), 0.5, 0.5, null, 0x2535L, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entryArray[0x1b] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true);
            entry._defRPr.FontSize = 9f;
            entry._defRPr.Kerning = 0x4b0;
            entryArray[0x1c] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entryArray[0x1d] = entry;
            // The array is attached only once all 30 slots are set, so the style is never returned
            // with a partly filled table.
            l.styleEntries = entryArray;
            return l;
        }
    }
}
