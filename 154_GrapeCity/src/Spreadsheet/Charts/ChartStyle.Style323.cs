/*
 * Builds the built-in chart style numbered 323 as a table of thirty style entries plus a default
 * circle marker. One StyleEntry variable is reset by SetStyleEntry for each slot. It is then given
 * text, line, fill or effect settings and stored at its index, so each slot reflects only the
 * calls made between its SetStyleEntry and its store. Colours come from scheme theme slots, some
 * passed through CreateThemeColorWithTransforms. Lengths written in EMUs are converted to pixels
 * through one shared UnitConverter, and the array is attached to the style only after all thirty
 * indices are written.
 */
#nullable disable
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using ModelEffect = GrapeCity.Drawing.Effects.Effect;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
  partial class ChartStyle
  {
    /// <summary>
    /// Creates a new ChartStyle on every call and caches nothing, so a caller that wants one shared
    /// instance must keep it. Every index from 0 to 29 is assigned, 20 and 21 in one statement, so
    /// the finished table has no null slots.
    /// </summary>
    private static ChartStyle CreateDefaultStyle70()
    {
      ChartStyle chartStyle = new ChartStyle(323) { defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 } };
      // The length must cover index 29, the highest written below; a shorter array would throw
      // IndexOutOfRangeException at the first store past its end.
      StyleEntry[] styleEntryArray = new StyleEntry[30];
      // Starts null and is passed by ref to SetStyleEntry, so each call can hand back a different
      // object. StyleEntry is a reference type, so the array stores that object itself, not a
      // copy. An edit made through this variable after a store, but before the next SetStyleEntry,
      // would also change the stored slot.
      StyleEntry chartContainer = null;
      // Fetched once and reused for every EMU-to-pixel conversion below, the text insets of slot 4
      // and the shadow radius of slots 5 and 6.
      UnitConverter defaultInternal = UnitConverter.DefaultInternal;
      // Slot 0 uses the major theme font with a Text1 colour built from 0.65 and 0.35. In every
      // CreateThemeColorWithTransforms call in this method, the two supplied values sum to 1 and
      // the other four are left null.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      // Bold sets slot 0 apart from the other 9-point entries, which set only FontSize and
      // Kerning.
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Bold = true,
        Kerning = 1200
      };
      styleEntryArray[0] = chartContainer;
      // Slot 1 repeats slot 0's font and colour call but adds a Text1 line. Read as EMUs (12700
      // per point), its width of 19050 is 1.5 pt, drawn with flat caps, single style, a centred
      // pen and round joins.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.25), new double?(0.75), new double?(), new double?(19050.0), new LineCap?(LineCap.Flat), LineStyle.Single, new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round));
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[1] = chartContainer;
      // Slot 2 uses the minor font with plain Dark1 and is marked with both AllowNoFillOverride
      // and AllowNoLineOverride; the shared entry in slots 20 and 21 carries the same pair.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Flat), LineStyle.Single, new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round));
      // The fill is assigned after ApplyLineProperties because that call receives _spPr by ref and
      // may replace it, so a fill set first could be lost.
      chartContainer._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[2] = chartContainer;
      // Slot 3 is text-only: major font, Text1 from 0.75 and 0.25, with no line or fill set here.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[3] = chartContainer;
      // Slot 4 is the only entry given text body properties, and it pairs a Dark1 outline from
      // 0.25 and 0.75 with a Light1 fill.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      // Only the colour values are supplied; width, cap, style, alignment and join are passed as
      // empty nullables, so whatever ApplyLineProperties does for missing values decides them.
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      chartContainer._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      // A new TextBodyProperties replaces whatever SetStyleEntry left in _bodyPr, so the settings
      // below form the whole body definition for this slot.
      chartContainer._bodyPr = new TextBodyProperties();
      chartContainer._bodyPr.Rotation = 0.0;
      chartContainer._bodyPr.SpaceFirstLastParagraph = true;
      // Overflow is clipped both vertically and horizontally, and the text is horizontal and
      // wraps.
      chartContainer._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
      chartContainer._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
      chartContainer._bodyPr.VerticalText = TextOrientation.Horizontal;
      chartContainer._bodyPr.WrapText = true;
      // Insets are given in EMUs and converted with the shared converter: 36576 EMUs is 0.04 inch
      // left and right and 18288 EMUs is 0.02 inch top and bottom, so horizontal padding is twice
      // the vertical.
      chartContainer._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
      chartContainer._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
      chartContainer._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
      chartContainer._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
      // Text is anchored at the vertical centre with AnchorCentered true, and AutoFit takes
      // ChartDefaults.Rect.
      chartContainer._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      chartContainer._bodyPr.AnchorCentered = new bool?(true);
      chartContainer._bodyPr.AutoFit = ChartDefaults.Rect;
      styleEntryArray[4] = chartContainer;
      // In slot 5 the fill and effect references both get CreateStyleColor(-1). A fresh
      // shape-properties object from CreateSpPr then discards anything SetStyleEntry put in _spPr.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      chartContainer._fillRef._color = SchemeColor.CreateStyleColor(-1);
      chartContainer._effectRef._color = SchemeColor.CreateStyleColor(-1);
      chartContainer._spPr = ChartStyle.CreateSpPr();
      // NarrowHorizontal pattern whose foreground is PhColor transformed by 0.2 and 0.8, over a
      // plain PhColor background.
      chartContainer._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowHorizontal, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.2), new double?(0.8), new double?(), new double?(), new double?(), new double?()), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      // A new effect list for this slot, so slots 5 and 6 never share one list object.
      DynamicArray<ModelEffect> drawingEffectList = new DynamicArray<ModelEffect>(0);
      // Inner shadow with a radius of 114300 EMUs, which is 9 pt or 0.125 inch, converted to
      // pixels and coloured with PhColor.
      GrapeCity.Drawing.Effects.InnerShadowEffect innerShadowEffect = new GrapeCity.Drawing.Effects.InnerShadowEffect() { Radius = defaultInternal.EmusToPixelsFP(114300L), Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor) };
      drawingEffectList.Add(innerShadowEffect);
      chartContainer._spPr._effects = drawingEffectList;
      styleEntryArray[5] = chartContainer;
      // Slot 6 copies slot 5's pattern fill and shadow, but sets only the fill reference colour
      // and leaves the effect reference as SetStyleEntry made it.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      chartContainer._fillRef._color = SchemeColor.CreateStyleColor(-1);
      chartContainer._spPr = ChartStyle.CreateSpPr();
      chartContainer._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowHorizontal, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.2), new double?(0.8), new double?(), new double?(), new double?(), new double?()), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      // Both the list and the shadow are rebuilt rather than reused from slot 5, so editing one
      // slot's effects cannot alter the other.
      drawingEffectList = new DynamicArray<ModelEffect>(0);
      innerShadowEffect = new GrapeCity.Drawing.Effects.InnerShadowEffect() { Radius = defaultInternal.EmusToPixelsFP(114300L), Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor) };
      drawingEffectList.Add(innerShadowEffect);
      chartContainer._spPr._effects = drawingEffectList;
      styleEntryArray[6] = chartContainer;
      // Slot 7 is line-only. Its line reference colour comes from CreateStyleColor(-1), and the
      // stroke is PhColor at 28575 EMUs (2.25 pt) with round caps and joins.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      chartContainer._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(28575.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round));
      styleEntryArray[7] = chartContainer;
      // Slot 8 is fill-only: a fresh shape-properties object with a solid PhColor fill, and a fill
      // reference colour from CreateStyleColor(-1).
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      chartContainer._fillRef._color = SchemeColor.CreateStyleColor(-1);
      chartContainer._spPr = ChartStyle.CreateSpPr();
      chartContainer._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styleEntryArray[8] = chartContainer;
      // Slot 9 matches slot 7 except for the width: 9525 EMUs, or 0.75 pt, a third of slot 7's
      // 2.25 pt.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      chartContainer._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round));
      styleEntryArray[9] = chartContainer;
      // Slot 10 is major-font 9-point text with a thin Text1 outline from 0.15 and 0.85; unlike
      // slot 2, it leaves cap, style, alignment and join unset.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[10] = chartContainer;
      // Slot 11 draws a 0.75 pt Text1 outline and a Dark1 fill, both built from the same 0.65 and
      // 0.35 pair but from different theme slots.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(LineCap.Flat), LineStyle.Single, new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round));
      chartContainer._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()));
      styleEntryArray[11] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slots 12, 13, 18 and 23 are 0.75 pt Text1 lines that differ only in their pair (0.35/0.65
      // or 0.5/0.5) and in the join. Slot 18 leaves the join unset, which makes slots 12 and 23
      // identical.
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round));
      styleEntryArray[12] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round));
      styleEntryArray[13] = chartContainer;
      // Slot 14 keeps only what SetStyleEntry sets: minor font, Dark1 text and no modifiers. Slot
      // 29 is built the same way.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      styleEntryArray[14] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slots 15 and 16 give Text1 lines with no width, from 0.15/0.85 and 0.05/0.95.
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      styleEntryArray[15] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      styleEntryArray[16] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slot 17 uses 15875 EMUs, or 1.25 pt, with flat caps, single style, a centred pen and round
      // joins, in the same colour pair as slot 11's line.
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(15875.0), new LineCap?(LineCap.Flat), LineStyle.Single, new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round));
      styleEntryArray[17] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      styleEntryArray[18] = chartContainer;
      // Slot 19 is text-only major 9-point Text1 from 0.65/0.35; slots 22, 26 and 28 repeat this
      // definition, each through its own call.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[19] = chartContainer;
      // A single entry carrying both AllowNo overrides will fill two slots.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      // The chained assignment stores the same object in slots 20 and 21, so any later change to
      // either slot's entry shows in both.
      styleEntryArray[21] = styleEntryArray[20] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[22] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round));
      styleEntryArray[23] = chartContainer;
      // Slot 24 holds the largest text: major font with Text1 from 0.5 and 0.5.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      // 18-point bold in all capitals; Spacing takes the value of DEFAULT_GAP_WIDTH and Baseline
      // is 0.
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 18.0,
        Bold = true,
        Kerning = 1200,
        Capitalization = TextCaps.All,
        Spacing = ChartStyle.DEFAULT_GAP_WIDTH,
        Baseline = 0.0
      };
      styleEntryArray[24] = chartContainer;
      // Slot 25 follows slot 7's line-only pattern with a 1.5 pt (19050 EMU) round-cap PhColor
      // stroke, but leaves the join unset.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      chartContainer._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      styleEntryArray[25] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[26] = chartContainer;
      // Slot 27 has a 0.75 pt Text1 line from 0.5/0.5 and a Light1 solid fill, set after the line
      // for the same by-ref reason as slot 2.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref chartContainer._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?());
      chartContainer._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntryArray[27] = chartContainer;
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Major, ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), StyleEntryModifier.None);
      chartContainer._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[28] = chartContainer;
      // Slot 29 is the last index the array can hold and, like slot 14, keeps only the
      // SetStyleEntry defaults.
      ChartStyle.SetStyleEntry(ref chartContainer, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      styleEntryArray[29] = chartContainer;
      // The array is attached only after every slot is written, so this method never returns a
      // style with a partly filled table.
      chartStyle.styleEntries = styleEntryArray;
      return chartStyle;
    }
  }
}
