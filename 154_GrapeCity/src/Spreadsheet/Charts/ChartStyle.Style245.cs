/*
 * Builds one predefined chart style. The style is created with the value 0xf5, given a small
 * circle as its default marker, and given a table of thirty StyleEntry records. Each record sets a
 * theme font and text color, and some also set line, fill, glow or text-body settings. Every slot
 * is built the same way: SetStyleEntry resets the shared entry variable through its ref parameter,
 * the statements that follow adjust that entry's fields, and the entry is then stored at its
 * index. The finished table is attached to the style only at the end, and the style is returned.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Core;
    using GrapeCity.Drawing;
    using GrapeCity.Drawing.Effects;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;
    using System;
    using System.Runtime.CompilerServices;

    public partial class ChartStyle
    {
        /// <summary>
        /// Every object here is created inside the call, so each call yields a new ChartStyle with
        /// its own entry table and effect lists.
        /// </summary>
        private static ChartStyle CreateDefaultStyles35()
        {
            // 0xf5 is 245 in decimal and is passed to the constructor unchanged.
            ChartStyle style1 = new ChartStyle(0xf5);
            // The default marker is set through MarkerLayout's fields directly: a circle with
            // _size 3.
            style1.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 3 };
            // Thirty slots, indices 0 through 29. Every index is assigned below, and slots 20 and
            // 21 receive the same entry.
            StyleEntry[] entryArray1 = new StyleEntry[30];
            // Starts as null, so the first SetStyleEntry call must assign it through the ref
            // before any field is read. Assigning _defRPr right after that call depends on this.
            StyleEntry entry = null;
            // Fetched once, so all four insets of slot 4 are converted with the same converter.
            UnitConverter defaultInternal = UnitConverter.DefaultInternal;
            // Slot 0 uses the major font with a Light1 color whose only non-null transform
            // argument is 0.75. It is one of only two bold slots; the other is slot 24.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            // 0x4b0 is 1200. Every default run format in this method uses this kerning and a 9 pt
            // size, except slot 24 at 14 pt.
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 0x4b0 };
            entryArray1[0] = entry;
            // Slot 1 repeats slot 0's font, color, size and kerning, but without Bold.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // ApplyLineProperties takes _spPr by ref, so it may create or replace the shape
            // properties object. The fill on the next statement is set afterwards, so it lands on
            // whatever object that call leaves in place.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, 
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, 
                null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[3] = entry;
            // Slot 4 has a Light1 text color with both 0.15 and 0.85 transform arguments, and it
            // has no outline call. CreateSpPr supplies a new shape properties object, replacing
            // any that SetStyleEntry left, before a Dark1 fill with 0.65 and 0.35 is put on it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.15, 0.85, null, null, null, null)), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            // Slot 4 is the only slot whose text body is set field by field: no rotation, clipping
            // in both directions, wrapping on, and a centered anchor.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The insets are in EMU. 0x8ee0 is 36576 (0.04 inch at 914400 EMU per inch) and is
            // used for left and right. 0x4770 is 18288 (0.02 inch) and is used for top and bottom.
            // The horizontal inset is therefore twice the vertical one, and each value is turned
            // into pixels by EmusToPixelsFP.
            entry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(0x8ee0L);
            entry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(0x4770L);
            entry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(0x8ee0L);
            entry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(0x4770L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entryArray1[4] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 5 replaces the colors of its line and effect references with
            // CreateStyleColor(-1). Slots 6 to 8 also replace the fill reference color, while
            // slots 9 and 25 replace only the line reference color.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // The outline uses PhColor. Only slots 5 and 6 pass 800000L, and they pass it in the
            // same argument position.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, 
                LineStyle.Single, PenAlignment.Center, null, null, 
                null, 800000L, null, null);
            // Each glowing slot gets a new DynamicArray and a new GlowEffect, while array1 and
            // effect1 are reused only as variables. Because fresh instances are created, setting a
            // later slot's glow cannot change an effect already stored in an earlier entry.
            DynamicArray<Effect> array1 = new DynamicArray<Effect>(0);
            GlowEffect effect1 = new GlowEffect();
            effect1.Radius = 6.666666666666667;
            effect1.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null);
            array1.Add(effect1);
            entry._spPr._effects = array1;
            entryArray1[5] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, 
                LineStyle.Single, PenAlignment.Center, null, null, 
                null, 800000L, null, null);
            // Slot 6 repeats slot 5's outline and glow exactly, and also overrides its fill
            // reference color.
            array1 = new DynamicArray<Effect>(0);
            effect1 = new GlowEffect();
            effect1.Radius = 6.666666666666667;
            effect1.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null);
            array1.Add(effect1);
            entry._spPr._effects = array1;
            entryArray1[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 differs from slots 5 and 6 in several ways. It passes 22225.0 where they pass
            // 9525.0, uses a round cap instead of flat, and leaves the style, alignment and join
            // arguments null. Its glow is wider (radius about 14.67 against 6.67) and uses 0.14
            // instead of 0.25 in its color transform.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 22225.0, LineCap.Round, 
                null, null, null, null, null, null, null, null);
            array1 = new DynamicArray<Effect>(0);
            effect1 = new GlowEffect();
            effect1.Radius = 14.666666666666666;
            effect1.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.14, null, 1.75, null);
            array1.Add(effect1);
            entry._spPr._effects = array1;
            entryArray1[7] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 has no outline call. It gets new shape properties, a PhColor fill with 0.6
            // and 0.4, and the same glow as slots 5 and 6.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null));
            array1 = new DynamicArray<Effect>(0);
            effect1 = new GlowEffect();
            effect1.Radius = 6.666666666666667;
            effect1.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null);
            array1.Add(effect1);
            entry._spPr._effects = array1;
            entryArray1[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 has a thin PhColor outline with round cap and join and no glow. Only its line
            // reference color is overridden.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, 
                null, null, LineJoin.Round, null, 
                null, null, null, null);
            entryArray1[9] = entry;
            // Slot 10 pairs the slot 1 text settings with a Dark1 outline using 0.5 and 0.5, and
            // it has no fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, 
                null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[10] = entry;
            // Slot 11 is the one slot whose text color is plain Light1. It gets a Dark1 outline
            // with 0.75 and round join, then a Dark1 fill with 0.5 and 0.5 set after the outline
            // call.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.75, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            entryArray1[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 12, 13, 17, 18 and 23 are built by identical calls: minor font in Dark1 and a
            // Light1 outline with 0.5 and a round join.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entryArray1[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entryArray1[13] = entry;
            // Slots 14 and 29 keep only what SetStyleEntry sets: minor font in Dark1, with no
            // shape or text-format changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entryArray1[14] = entry;
            // Slots 15 and 16 use Text1 for text and differ only in the fourth argument to
            // ApplyLineProperties: 0.75 here and 0.25 for slot 16.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, 9525.0, LineCap.Flat, 
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, 
                null, null, null, null);
            entryArray1[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.65, 0.35, 0.25, 9525.0, LineCap.Flat, 
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, 
                null, null, null, null);
            entryArray1[0x10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entryArray1[0x11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entryArray1[0x12] = entry;
            // Slot 19 has the same settings as slots 1, 3, 22 and 26: major font, Light1 at 0.75,
            // 9 pt and kerning 1200.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[0x13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // The chained assignment stores one reference in both slots 20 and 21, because
            // StyleEntry is a reference type (it starts as null and its fields are read directly).
            // A later change to that object through either slot shows in both.
            entryArray1[20] = entryArray1[0x15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[0x16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entryArray1[0x17] = entry;
            // Slot 24 uses 0.85 on Light1 where the other major-font slots use 0.75. It is the
            // only 14 pt slot, and it also fixes Capitalization to None and Baseline to 0.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            { 
                FontSize = 14.0, Bold = true, Kerning = 0x4b0, Capitalization = TextCaps.None, 
                Baseline = 0.0
            };
            entryArray1[0x18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 has Light1 text and a PhColor outline passing 25400.0 with a round cap and
            // 0.5 as its fourth argument. Only its line reference color is overridden.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, 0.5, 25400.0, LineCap.Round, 
                null, null, null, null, null, null, null, null);
            entryArray1[0x19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            entryArray1[0x1a] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 27 gets a Dark1 outline with 0.5 and round join, then a Light1 fill with 0.85
            // applied after the outline call.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.5, null, null, 9525.0, null, 
                null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null));
            entryArray1[0x1b] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null)), StyleEntryModifier.None);
            // Slot 28 pairs 9 pt major-font text with a full Light1 outline: flat cap, single
            // style, centered alignment and round join.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.5, null, null, 9525.0, LineCap.Flat, 
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 0x4b0 };
            // This text body is left at its constructor defaults, unlike slot 4, whose body
            // properties are set one by one.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entryArray1[0x1c] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entryArray1[0x1d] = entry;
            // The table is attached only after all thirty slots are assigned, so the style never
            // holds a partly built array.
            style1.styleEntries = entryArray1;
            return style1;
        }
    }
}
