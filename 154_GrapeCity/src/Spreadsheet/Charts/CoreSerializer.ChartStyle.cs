/*
 * Builds one built-in chart style, constructed with the number 285, by filling a 30-slot array of
 * StyleEntry objects and attaching it to the style. Every slot follows the same pattern.
 * SetStyleEntry is called on the shared entry variable, passed by ref, with the minor theme font
 * and a theme font color in most cases. The block then sets that entry's line, fill, effect and
 * text properties and stores it in the array. Sizes and offsets given in EMUs go through the
 * internal UnitConverter to become fractional pixels. Other widths are passed to
 * ApplyLineProperties unconverted.
 */
namespace GrapeCity.Spreadsheet.Charts {
  using GrapeCity.Spreadsheet.Drawing;
  using GrapeCity.Spreadsheet.IO.OpenXml;
  using GrapeCity.Core;
  using GrapeCity.Drawing;
  using GrapeCity.CalcEngine;
  using GrapeCity.Drawing.Effects;

  public partial class ChartStyle {
    /// <summary>
    /// Returns a new ChartStyle whose default marker is a size-5 circle and whose styleEntries
    /// array has every index from 0 to 29 assigned.
    /// </summary>
    private static ChartStyle CreateDefaultStyles21() {
      var style = new ChartStyle(285);

      style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
      // Thirty slots. Indices 20 and 21 receive the same object, so the array holds 29 distinct
      // entries.
      var entries = new StyleEntry[30];
      // Starts as null and is handed to each SetStyleEntry call by ref. Every block's field edits
      // apply to whatever that call leaves in the variable.
      StyleEntry entry = null;

      // Used only for EMU-based values: the text insets of entry 4, the shadow distances of
      // entries 5 to 7 and the glow radius of entry 13.
      var converter = UnitConverter.DefaultInternal;

      // Entry 0 carries text settings only: no line, fill or effect is set, just 9-point default
      // run properties with kerning 1200.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[0] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      // Style color 0 here versus -1 in entries 4 to 9. The argument is passed through as given.
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // The PhColor line with the values 0.4, 0.6 and 0.25 and width 9525 recurs in entries 10 and
      // 22. Entries 15 and 16 use the same three values without a width.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4d, 0.6d, 0.25d, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[1] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      entry._fillRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      // Entry 2 pairs that line with a solid placeholder-color fill and also sets a fill reference
      // color.
      entry._spPr._fill = new SolidColorBrush(
        SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[2] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      // Entry 3 differs from entry 0 only in bold text.
      entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
      entries[3] = entry;

      // Entry 4 is the one slot set up with ThemeFont.None and a null color, and it sets both line
      // and font reference colors.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.None, null, StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      // Insets of 36576 EMU (0.04 in at 914400 EMU per inch) left and right and 18288 EMU (0.02
      // in) top and bottom are converted to pixels. The global:: prefix makes ChartDefaults
      // resolve from the root namespace rather than from any GrapeCity namespace in scope.
      entry._bodyPr = new TextBodyProperties() {
        Rotation = 0,
        SpaceFirstLastParagraph = true,
        VerticalOverflowValue = TextOverflowType.Clip,
        HorizontalOverflowValue = TextOverflowType.Clip,
        VerticalText = TextOrientation.Horizontal,
        WrapText = true,
        InsetLeft = converter.EmusToPixelsFP(36576),
        InsetTop = converter.EmusToPixelsFP(18288),
        InsetRight = converter.EmusToPixelsFP(36576),
        InsetBottom = converter.EmusToPixelsFP(18288),
        AnchorAlignment = VerticalAlignment.Center,
        AnchorCentered = true,
        AutoFit = global::ChartDefaults.Rect
      };
      entries[4] = entry;

      // Entry 5 uses Text1 as its font color, and entry 6 uses Light1. Apart from that, the two
      // build identical gradient fills and inner shadows.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
      // Two Light2 stops: the one at position 0 gets 0.5 in the third transform slot, and the one
      // at 100000 gets 0.
      var gradient = new GradientBrush();
      gradient.GradientStops = new[] {
        new SchemeGradientStop(
          CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0.5, null, null, null), 0),
        new SchemeGradientStop(
          CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0, null, null, null), 100000)
      };
      gradient.Scaled = false;
      gradient.Angle = 90;
      // A fresh effect list and shadow are created per entry, so entries 5 and 6 share no effect
      // objects that a later edit could change in both.
      var graphicEffects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
      var shadow = new InnerShadowEffect();
      // 38100 EMU is 3 points at 12700 EMU per point, cast at direction 270.
      shadow.Distance = converter.EmusToPixelsFP(38100);
      shadow.Direction = 270;
      shadow.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1);
      graphicEffects.Add(shadow);
      entry._spPr._fill = gradient;
      entry._spPr._effects = graphicEffects;
      entries[5] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
      // A new brush is created rather than reusing entry 5's, for the same reason as the effect
      // list.
      gradient = new GradientBrush();
      gradient.GradientStops = new[] {
        new SchemeGradientStop(
          CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0.5, null, null, null), 0),
        new SchemeGradientStop(
          CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0, null, null, null), 100000)
      };
      gradient.Scaled = false;
      gradient.Angle = 90;
      graphicEffects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
      shadow = new InnerShadowEffect();
      shadow.Distance = converter.EmusToPixelsFP(38100);
      shadow.Direction = 270;
      shadow.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1);
      graphicEffects.Add(shadow);
      entry._spPr._fill = gradient;
      entry._spPr._effects = graphicEffects;
      entries[6] = entry;

      // Entry 7 also sets an effect reference color. Its line is Light1, width 34925, with round
      // caps and joins.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 34925d, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
      graphicEffects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
      // The outer shadow sits 25400 EMU (2 points) away at direction 45, anchored top-left and not
      // rotated with the shape.
      var outer = new OuterShadowEffect();
      outer.Distance = converter.EmusToPixelsFP(25400);
      outer.Direction = 45;
      outer.Alignment = RectAlignment.TopLeft;
      outer.RotateWithShape = false;
      outer.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
      graphicEffects.Add(outer);
      entry._spPr._effects = graphicEffects;
      entries[7] = entry;

      // Entry 8 sets only a fill reference color, with a Light1 line of width 22225 and a solid
      // placeholder-color fill.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225d, null, null, null, LineJoin.Round, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(
        SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      entries[8] = entry;

      // Entry 9 is line-only: a placeholder-color line of width 9525 with round caps and joins.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
      entries[9] = entry;

      // Entries 10 and 26 obtain their font color through CreateThemeSchemeColor rather than
      // SchemeColor.CreateThemeColor.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4d, 0.6d, 0.25d, 9525d, null, null, null, null, null, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[10] = entry;

      // Entry 11 fills with Text1 with 0.35 and 0.65 in the first two transform slots. Its line
      // uses 0.6 and 0.4, as in entries 13, 17, 18, 23 and 27.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6d, 0.4d, null, 9525d, null, null, null, null, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(
        CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.35, 0.65, null, null, null, null));
      entries[11] = entry;

      // Entry 12 passes no line color. Its line brush is then replaced by the gradient built
      // below.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      gradient = new GradientBrush();
      // Light1 at position 0 blends to Light2 at 50000, half of the 0 to 100000 span used in
      // entries 5 and 6.
      gradient.GradientStops = new[] {
        new SchemeGradientStop(
          SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
        new SchemeGradientStop(
          CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0, null, null, null), 50000)
      };
      gradient.Angle = 90;
      gradient.Scaled = false;
      // This runs after ApplyLineProperties, so the line brush ends as this gradient.
      entry._spPr._lineProperties.Brush = gradient;
      entries[12] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6d, 0.4d, null, 9525d, null, null, null, LineJoin.Round, null, null, null, null, null);
      graphicEffects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
      // A Light1 glow with a radius of 25400 EMU, which is 2 points.
      var glow = new GlowEffect();
      glow.Radius = converter.EmusToPixelsFP(25400);
      glow.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1);
      graphicEffects.Add(glow);
      entry._spPr._effects = graphicEffects;
      entries[13] = entry;

      // Entry 14 keeps only what SetStyleEntry sets. Entry 29 is built the same way.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entries[14] = entry;

      // Entries 15 and 16 are built identically, as separate objects.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4d, 0.6d, 0.25d, null, null, null, null, null, null, null, null, null, null);
      entries[15] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4d, 0.6d, 0.25d, null, null, null, null, null, null, null, null, null, null);
      entries[16] = entry;

      // Entries 17 and 18 are built identically, as separate objects.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6d, 0.4d, null, 9525d, null, null, null, null, null, null, null, null, null);
      entries[17] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6d, 0.4d, null, 9525d, null, null, null, null, null, null, null, null, null);
      entries[18] = entry;

      // Entries 19 and 24 take their body properties from CreateTextBodyProperties. Entry 4 spells
      // its own out, and entry 28 uses a default-constructed instance.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entry._bodyPr = CreateTextBodyProperties();
      entries[19] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      // Both slots hold one reference, so a later change through either index shows in the other.
      entries[20] = entries[21] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4d, 0.6d, 0.25d, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[22] = entry;

      // Entry 23 is the 0.6/0.4 line of width 9525, drawn with a round-dot dash and the value 0.5.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6d, 0.4d, null, 9525d, null, null, null, null, DashStyle.RoundDot, 0.5d, null, null, null);
      entries[23] = entry;

      // Entry 24 has the largest text in the style: 15 points, bold, all caps, spacing 100, height
      // normalization off and baseline 0.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 15, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 100, NormalizeHeight = false, Baseline = 0 };
      entry._bodyPr = CreateTextBodyProperties();
      entries[24] = entry;

      // Entry 25 is a Light1 line of width 28575 with round caps and joins, with 0.5 in the fourth
      // slot.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5d, 28575d, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
      entries[25] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entries[26] = entry;

      // Entry 27 pairs the 0.6/0.4 line with a solid Light2 fill carrying 0.95 in the first
      // transform slot.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6d, 0.4d, null, 9525d, null, null, null, null, null, null, null, null, null);
      entry._spPr._fill = new SolidColorBrush(
        CreateThemeColorWithTransforms(SchemeThemeColors.Light2, 0.95, null, null, null, null, null));
      entries[27] = entry;

      // Entry 28 gets an empty TextBodyProperties, so nothing in its body properties is set here.
      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
      entry._bodyPr = new TextBodyProperties();
      entries[28] = entry;

      SetStyleEntry(
        ref entry, 0, 0, 0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
      entries[29] = entry;

      // Assigned only after every slot is filled, so the style never holds a partly built array.
      style.styleEntries = entries;
      return style;
    }
  }
}
