/*
 * Builds one predefined chart style, numbered 277, as a ChartStyle that holds a default circle
 * marker of size 5 and a table of 30 style entries. A single StyleEntry variable is reused for
 * every slot. For each slot it is first reset by SetStyleEntry, then refined with line properties,
 * fills, effects, text formats or body properties, and finally stored in the array.
 * ApplyLineProperties and the code after it change members of the entry that SetStyleEntry set up,
 * so a slot's steps must run in that order and finish before the slot is stored. The finished
 * array becomes the style's entry table, and the style is returned.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    /// <summary>
    /// Every call builds a new style and new entry objects. All 30 indices, 0 to 29, get a value,
    /// but slots 5 and 6 share one object, and so do slots 20 and 21.
    /// </summary>
    private static ChartStyle CreateDefaultStyle39()
    {
      var theme = new ChartStyle(277);//277
      theme.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
      // The length of 30 fixes the valid slot indices, 0 to 29, that the assignments below use.
      var entries = new StyleEntry[30];
      // StyleEntry is a reference type (it starts as null and its fields are set later), so each
      // slot holds whatever object entry points to when it is stored. It is passed by ref so that
      // SetStyleEntry can replace that reference for each new slot.
      StyleEntry entry = null;
      // The converter is used only to turn EMU values into pixels, for the text insets of slot 4
      // and the shadow distance of slot 5/6.
      var UC = UnitConverter.DefaultInternal;
      // Every SetStyleEntry call here passes 0, 0, 0 and StyleEntryModifier.None. Entries differ
      // only in the theme font and colour given and in what is set afterwards.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[0] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      // The widths follow the DrawingML scale of 12700 EMU per point, so 9525 is 0.75 pt and 25400
      // is 2 pt. This slot passes 9575 instead.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.75, null, null, 9575, LineCap.Round, LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
      // Both line ends get explicit arrowhead settings of type None, narrow and short, rather than
      // being left unset.
      entry._spPr._lineProperties.LineEndHead = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
      entry._spPr._lineProperties.LineEndTail = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
      entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Baseline = 0 };
      entries[1] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.75, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
      // This solid fill replaces any fill that SetStyleEntry or ApplyLineProperties left on the
      // shape properties.
      entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
      entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
      entries[2] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[3] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      // The insets are given in EMUs and turned into pixels, so 36576 EMU (0.04 inch) applies left
      // and right and 18288 EMU (0.02 inch) applies top and bottom. Slots 19 and 24 use
      // CreateTextBodyProperties instead of this inline block.
      entry._bodyPr = new TextBodyProperties()
      {
        Rotation = 0,
        SpaceFirstLastParagraph = true,
        VerticalOverflowValue = TextOverflowType.Clip,
        HorizontalOverflowValue = TextOverflowType.Clip,
        VerticalText = TextOrientation.Horizontal,
        WrapText = true,
        InsetLeft = UC.EmusToPixelsFP(36576),
        InsetTop = UC.EmusToPixelsFP(18288),
        InsetRight = UC.EmusToPixelsFP(36576),
        InsetBottom = UC.EmusToPixelsFP(18288),
        AnchorAlignment = VerticalAlignment.Center, 
        AnchorCentered = true, 
        AutoFit = ChartDefaults.Rect
      };
      entries[4] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // The fill reference colour is set before _spPr is replaced on the next line. Setting it
      // does not depend on the shape properties.
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      entry._spPr = new ShapeProperties(false);
      // The gradient runs between PhColor at position 100000 and a transformed PhColor at 0, on
      // the DrawingML scale where 100000 is the far end. It is scaled and set at angle 0.
      entry._spPr._fill = new GradientBrush()
      {
        GradientStops = new[] { new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 100000),
                                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.75, null, null, null, null, null), 0) },
        Scaled = true,
        Angle = 0
      };
      // The effect list holds only the single inner shadow added below. Its distance is 12700 EMU,
      // which is 1 pt, converted to pixels.
      var x = new DynamicArray<Effect>(0);
      x.Add(new InnerShadowEffect()
      {
        Distance = UC.EmusToPixelsFP(12700),
        Direction = 270,
        Color = CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.75, null, null, null)
      });
      entry._spPr._effects = x;
      // The same object goes into slots 6 and 5, so a later change made through either slot shows
      // in both.
      entries[6] = entry;
      entries[5] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slot 7 sets only the line reference colour and a line, 2 pt wide with a flat cap. Slot 8
      // below also sets the fill reference and a solid PhColor fill.
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 25400, LineCap.Flat, null, null, LineJoin.Round);
      entries[7] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round);
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      entries[8] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round);
      entries[9] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.5, null, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[10] = entry;

      // Here the text colour is plain Light1 and the line and fill come from Dark1, the reverse of
      // most neighbouring slots.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, null, null, 9525, null, null, null, LineJoin.Round);
      entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
      entries[11] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slots 12 and 13 receive identical settings but are built as separate objects, so changing
      // one does not affect the other.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.4, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
      entries[12] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.4, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
      entries[13] = entry;
      // Slot 14 keeps only what SetStyleEntry sets.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entries[14] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // No colour is given here and an extra DashStyle.RoundDot argument is passed. The line's
      // brush is then replaced by the gradient below, so that gradient decides the line's colour.
      ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, DashStyle.RoundDot);
      // This gradient is unscaled and set at angle 90. Its stops are a transformed Dark1 at 100000
      // and a transformed Light1 at 0.
      entry._spPr._lineProperties.Brush = new GradientBrush()
      {
        GradientStops = new[] { new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000),
                                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0) },
        Scaled = false,
        Angle = 90
      };
      entries[15] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Unlike the neighbouring entries, this line is set from a default pen (Pen.CreateDefault) and only its
      // brush is replaced. Width, cap and join come from that default.
      entry._spPr = new ShapeProperties(false);
      entry._spPr._lineProperties = Pen.CreateDefault();
      // The gradient matches slot 15 except for the second argument of the Light1 stop, which is
      // 0.65 instead of 0.75.
      entry._spPr._lineProperties.Brush = new GradientBrush()
      {
        GradientStops = new[] { new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000),
                                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.65, null, 0.36, null, null, null), 0) },
        Scaled = false,
        Angle = 90
      };
      entries[16] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // Slots 17 and 18 are built from the same calls, but each gets its own object.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round);
      entries[17] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round);
      entries[18] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entry._bodyPr = CreateTextBodyProperties();
      entries[19] = entry;
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      // The chained assignment stores one object in both slots 20 and 21, so they stay identical.
      entries[20] = entries[21] = entry;

      // This slot uses Background1 rather than Light1, for both the text colour and a 1.5 pt
      // (19050 EMU) line with no arrowheads.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Background1, 0.85, null, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Inset, LineJoin.Round);
      entry._spPr._lineProperties.LineEndHead = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
      entry._spPr._lineProperties.LineEndTail = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
      entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
      entries[22] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round);
      entries[23] = entry;

      // This is the only slot that uses the major theme font, with 18 pt bold text. All other
      // slots use the minor font.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Kerning = 1200, Baseline = 0 };
      entry._bodyPr = CreateTextBodyProperties();
      entries[24] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // This line sets a value in the fourth colour argument and leaves the join unset, unlike
      // slots 7 to 9.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 9525, LineCap.Flat, null, null, null);
      entries[25] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[26] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, null, null, 9525, null, null, null, LineJoin.Round);
      entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null));
      entries[27] = entry;

      // This slot uses 0.75 with Light1 where most text slots use 0.85.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[28] = entry;

      // Slot 29, like slot 14, keeps only what SetStyleEntry sets.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      entries[29] = entry;

      // The table is assigned only after all 30 slots are filled, so the returned style never
      // exposes a partly built array.
      theme.styleEntries = entries;
      return theme;
    }
  } // class ChartStyle
}
