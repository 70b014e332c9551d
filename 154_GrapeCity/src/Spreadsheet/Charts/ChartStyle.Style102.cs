/*
 * Builds the built-in chart style numbered 102: a ChartStyle whose default marker is automatic and
 * whose thirty style entries are filled one slot at a time. A single StyleEntry variable is reset
 * through SetStyleEntry for every slot. It is then adjusted with line and fill reference colours,
 * shape properties and a default text format before being stored. Shape properties are either
 * created fresh through CreateSpPr with a default pen, or cloned from one of those. The finished
 * array is attached to the style only after every slot has been filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {

    /// <summary>
    /// Every ChartStyle, array and TextFormat here is created with new on each call, and the method
    /// reads no fields of an existing style.
    /// </summary>
    private static ChartStyle CreateDefault()
    {
      ChartStyle chartStyle = new ChartStyle(102);
      chartStyle.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Automatic
      };
      // Thirty slots, indexes 0 through 29, and every index is assigned below.
      StyleEntry[] styleEntryArray = new StyleEntry[30];
      // Starts as null and is passed by ref. The next statement dereferences it, so SetStyleEntry
      // must leave an object in it or that statement throws NullReferenceException.
      StyleEntry entry1 = null;
      // The same variable is reused for every slot, so slots keep distinct settings only if each
      // SetStyleEntry call places a different object in it. The three integer arguments vary
      // between 0 and 1 across calls and are passed through as they stand.
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200,
        Bold = true
      };
      // Only slot 0 clears the inner array of its text effects. Every other TextFormat here keeps
      // whatever TextFormat(true) gives it.
      entry1._defRPr.Effects._innerArray = null;
      styleEntryArray[0] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Only the fifth transform argument is set, to 0.75. The same call recurs for slots 2, 10,
      // 14/15, 22 and 28.
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.75), new double?(), new double?());
      // Fresh shape properties with a default pen whose joins are rounded. Slot 1 keeps this
      // instance and slot 2 gets a clone of it.
      ShapeProperties shapeProperties1 = ChartStyle.CreateSpPr();
      shapeProperties1._lineProperties = Pen.CreateDefault();
      shapeProperties1._lineProperties.LineJoin = LineJoin.Round;
      entry1._spPr = shapeProperties1;
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[1] = entry1;
      // Unlike the other slots, this one and slot 20 pass both AllowNoFillOverride and
      // AllowNoLineOverride.
      ChartStyle.SetStyleEntry(ref entry1, 1, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.75), new double?(), new double?());
      entry1._fillRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Background1);
      // Clone(false) gives slot 2 a separate ShapeProperties object rather than the same reference
      // that slot 1 holds.
      entry1._spPr = shapeProperties1.Clone(false);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[2] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[3] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // ApplyLineProperties receives _spPr by ref with Dark1 and the values 0.65 and 0.35, with
      // every other option left unset. The fill assignment that follows reads _spPr, so it relies
      // on this call leaving an object there.
      ChartStyle.ApplyLineProperties(ref entry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.65), new double?(0.35), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      entry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[4] = entry1;
      // Slots 5 and 6 receive the same object, so a change made through either index shows in
      // both. The same holds for 14/15 and 17/18.
      ChartStyle.SetStyleEntry(ref entry1, 0, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Replaces whatever colour the fill reference holds with SchemeColor.Empty. Slots 7 and 9 do
      // the same for the line reference, and slot 8 does it for both.
      entry1._fillRef._color = SchemeColor.Empty;
      styleEntryArray[5] = styleEntryArray[6] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = SchemeColor.Empty;
      // Slot 7 is the only entry that sets a line width scale, here 3.0, and its pen has both
      // round joins and round caps.
      entry1._lineWidthScale = 3.0;
      ShapeProperties shapeProperties2 = ChartStyle.CreateSpPr();
      shapeProperties2._lineProperties = Pen.CreateDefault();
      shapeProperties2._lineProperties.LineJoin = LineJoin.Round;
      shapeProperties2._lineProperties.LineCap = LineCap.Round;
      entry1._spPr = shapeProperties2;
      styleEntryArray[7] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = entry1._fillRef._color = SchemeColor.Empty;
      // Slot 8 holds this instance itself. Slots 9, 10, 11, 12, 13, 14/15, 16, 17/18, 22 and 23
      // each receive a Clone(false) of it.
      ShapeProperties shapeProperties3 = ChartStyle.CreateSpPr();
      shapeProperties3._lineProperties = Pen.CreateDefault();
      shapeProperties3._lineProperties.LineJoin = LineJoin.Round;
      entry1._spPr = shapeProperties3;
      styleEntryArray[8] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = SchemeColor.Empty;
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[9] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.75), new double?(), new double?());
      entry1._spPr = shapeProperties3.Clone(false);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[10] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      // Fill for slot 11 uses Dark1 with the fifth transform argument at 0.95, while slot 27 uses
      // Dark1 with 0.05 in the same position.
      entry1._fillRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(), new double?(), new double?(), new double?(0.95), new double?(), new double?());
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[11] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[12] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Line and fill references both take Text1 through one chained assignment.
      entry1._lnRef._color = entry1._fillRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[13] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.75), new double?(), new double?());
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[14] = entry1;
      // Slot 15 shares slot 14's object rather than holding a copy.
      styleEntryArray[15] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Slot 16 is the only line reference whose fifth transform argument is 0.5 instead of 0.75.
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.5), new double?(), new double?());
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[16] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[17] = entry1;
      styleEntryArray[18] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[19] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      entry1._fillRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Background1);
      styleEntryArray[20] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntryArray[21] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.75), new double?(), new double?());
      entry1._spPr = shapeProperties3.Clone(false);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[22] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      entry1._spPr = shapeProperties3.Clone(false);
      styleEntryArray[23] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Slot 24 has the largest text here, FontSize 18 and bold. Slot 0 is the only other bold
      // entry, at 10.
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 18.0,
        Bold = true,
        Kerning = 1200
      };
      styleEntryArray[24] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      // New shape properties with round joins and caps, matching those built for slot 7 but as a
      // separate instance.
      ShapeProperties shapeProperties4 = ChartStyle.CreateSpPr();
      shapeProperties4._lineProperties = Pen.CreateDefault();
      shapeProperties4._lineProperties.LineJoin = LineJoin.Round;
      shapeProperties4._lineProperties.LineCap = LineCap.Round;
      entry1._spPr = shapeProperties4;
      styleEntryArray[25] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[26] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 1, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1);
      entry1._fillRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(), new double?(), new double?(), new double?(0.05), new double?(), new double?());
      // Slot 27 gets its own round-join shape properties, and slot 28 clones this instance rather
      // than shapeProperties3.
      ShapeProperties shapeProperties5 = ChartStyle.CreateSpPr();
      shapeProperties5._lineProperties = Pen.CreateDefault();
      shapeProperties5._lineProperties.LineJoin = LineJoin.Round;
      entry1._spPr = shapeProperties5;
      styleEntryArray[27] = entry1;
      ChartStyle.SetStyleEntry(ref entry1, 1, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeSchemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry1._lnRef._color = ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(), new double?(), new double?(), new double?(0.75), new double?(), new double?());
      entry1._spPr = shapeProperties5.Clone(false);
      entry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styleEntryArray[28] = entry1;
      // Slot 29 takes only what SetStyleEntry supplies, with no further adjustment, as slot 21
      // does.
      ChartStyle.SetStyleEntry(ref entry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntryArray[29] = entry1;
      // The array is attached only after all thirty slots are filled, and the style is returned
      // with it and the automatic default marker.
      chartStyle.styleEntries = styleEntryArray;
      return chartStyle;
    }
  }
}
