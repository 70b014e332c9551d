/*
 * Builds chart style 237 as a table of 30 style entries plus a circular default marker, all in one
 * static factory method on the partial ChartStyle class. One variable is reused for every slot.
 * SetStyleEntry sets it through ref with a theme font, a text colour and modifier flags. Helper
 * calls and direct field writes then adjust its line, fill and text settings before it is stored
 * in the array. Two pairs of slots share one object, and the array is attached to the new style
 * only once every slot is written.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
  /// <summary>
  /// Returns a new ChartStyle and a new entry array on each call, with all 30 array slots assigned.
  /// </summary>
  private static ChartStyle BuildDefaultStyle5()
  {
    ChartStyle result = new ChartStyle(237);

    // The default marker is a circle of size 6, set on the style itself rather than in any entry.
    result.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

    // Slots run from 0 to 29, and each index below is written at least once, so no slot is still
    // null when the array is attached.
    StyleEntry[] a = new StyleEntry[30];
    // This is a reference-type scratch variable. The object it holds at each store is what goes
    // into the array, so every field write for a slot must follow that slot's SetStyleEntry call,
    // which can reassign it through ref.
    StyleEntry? item1 = null;

    // Slot 0 uses the major theme font and a Text1 colour built with the pair 0.65 and 0.35, which
    // most major-font slots below repeat.
    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
      StyleEntryModifier.None);
    // This is 9-point all-caps text; only slots 0 and 24 set capitalization.
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200, Capitalization = TextCaps.All,
    };

    a[0] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
      StyleEntryModifier.None);
    // Slot 1 adds a Text1 line with the 0.15/0.85 pair, width 3175, round caps and round joins;
    // slots 22 and 28 repeat this line and its tail.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.15, 0.85, null, 3175, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
      null, null, null);
    // This write dereferences the line properties, so it relies on the ApplyLineProperties call
    // above leaving _lineProperties non-null.
    item1._spPr._lineProperties.LineEndTail = new CustomLineEnd()
    {
      Type = ArrowheadStyle.None, Width = ArrowheadWidth.Medium, Length = ArrowheadLength.Long,
    };
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };

    a[1] = item1;

    // Slot 2 allows both the no-fill and no-line overrides, as slots 20 and 21 do; every other
    // slot passes None.
    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
      null, null, null);
    // Gives slot 2 a solid Background1 fill inside its thin Text1 outline.
    item1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };

    a[2] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25),
      StyleEntryModifier.None);
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };
    // Slot 3 only centres the text anchor vertically and leaves the other body settings unset.
    item1._bodyPr = new TextBodyProperties()
    {
      AnchorAlignment = VerticalAlignment.Center,
    };

    a[3] = item1;

    // Slot 4 uses Dark1 for its text and outline and Light1 for its fill, unlike the Text1-based
    // slots around it.
    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null);
    item1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };
    // Sets a full body layout with no rotation, clipping in both directions and wrapping; the left
    // and right insets of 3.84 are twice the 1.92 top and bottom insets.
    item1._bodyPr = new TextBodyProperties()
    {
      Rotation = 0,
      SpaceFirstLastParagraph = true,
      VerticalOverflowValue = TextOverflowType.Clip,
      HorizontalOverflowValue = TextOverflowType.Clip,
      VerticalText = TextOrientation.Horizontal,
      WrapText = true,
      InsetLeft = 3.84,
      InsetTop = 1.92,
      InsetRight = 3.84,
      InsetBottom = 1.92,
      AnchorAlignment = VerticalAlignment.Center,
      AnchorCentered = true,
    };

    a[4] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    // Slot 5 points its fill reference at style colour -1, then replaces _spPr with a new
    // ShapeProperties(false) before setting the PhColor fill, so no earlier shape settings of this
    // slot survive.
    item1._fillRef._color = SchemeColor.CreateStyleColor(-1);
    item1._spPr = new ShapeProperties(false);
    item1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
    // The chained assignment stores one object in both slot 5 and slot 6, so a later change made
    // through either slot shows in both.
    a[5] = a[6] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    // Slots 7, 8, 9 and 25 set their line reference colour to style colour -1, and slot 8 sets its
    // fill reference as well.
    item1._lnRef._color = SchemeColor.CreateStyleColor(-1);
    // Slot 7 uses the longer argument list to make a PhColor ThinThin line of width 38100, four
    // times the 9525 used by most slots.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.PhColor, null, null, null, 38100, LineCap.Round, LineStyle.ThinThin, PenAlignment.Center, null, null,
      null, 800000, null, null);
    a[7] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    item1._lnRef._color = SchemeColor.CreateStyleColor(-1);
    item1._fillRef._color = SchemeColor.CreateStyleColor(-1);
    // Slot 8 has a Light1 outline of width 9525 and a PhColor fill, with both references set to
    // style colour -1.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Light1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null,
      null, null, null, null);
    item1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
    a[8] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    item1._lnRef._color = SchemeColor.CreateStyleColor(-1);
    // Slot 9 draws a PhColor line with flat caps and round joins and leaves dash and alignment
    // unset.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round,
      null, null, null);
    a[9] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
      StyleEntryModifier.None);
    // Slot 10 repeats the colour and line pair of slot 1 at width 9525, without the tail.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null,
      null, null, null);
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };

    a[10] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    // Slot 11 pairs a Text1 outline built with 0.65/0.35 with a Dark1 fill built with 0.75/0.25.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null,
      null, null, null);
    item1._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
    a[11] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    // Slots 12, 18 and 23 share this 0.35/0.65 outline, while slots 13 and 27 use 0.65/0.35.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null,
      null, null, null);
    a[12] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null,
      null, null, null);
    a[13] = item1;

    // Slot 14 keeps only what SetStyleEntry sets, as slots 20, 21 and 29 do.
    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    a[14] = item1;
    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    // Slots 15 and 16 pass 0.32 as the third colour value, and slot 16 also leaves the line width
    // unset.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.15, 0.85, 0.32, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
      null, null, null);
    a[15] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.05, 0.95, 0.32, null, null, null, null, null,
      null, null, null);
    a[16] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    // Slot 17 gives a Text1 line of width 9525 with no colour pair.
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, null, null, null, 9525, null, null, null, null,
      null, null, null);
    a[17] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null,
      null, null, null);
    a[18] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
      StyleEntryModifier.None);
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };
    // Here and in slot 24, the body properties come from the shared CreateTextBodyProperties
    // helper instead of an inline initializer.
    item1._bodyPr = CreateTextBodyProperties();

    a[19] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
    // Slots 20 and 21 share one object, just as slots 5 and 6 do.
    a[20] = a[21] = item1;

    // Slot 22 has the same line, tail and text settings as slots 1 and 28, but its colour helper
    // receives no transform values.
    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.15, 0.85, null, 3175, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
      null, null, null);
    item1._spPr._lineProperties.LineEndTail = new CustomLineEnd()
    {
      Type = ArrowheadStyle.None, Width = ArrowheadWidth.Medium, Length = ArrowheadLength.Long,
    };
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };

    a[22] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null,
      null, null, null);
    a[23] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5),
      StyleEntryModifier.None);
    // Slot 24 is the only 18-point bold entry; every other text format is 9 points. Its Spacing
    // takes the DEFAULT_GAP_WIDTH constant, and its Baseline is 0.
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 18, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH, Baseline = 0,
    };
    item1._bodyPr = CreateTextBodyProperties();

    a[24] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    item1._lnRef._color = SchemeColor.CreateStyleColor(-1);
    // Slot 25 passes no line colour, only width 12700 and flat caps, and relies on its line
    // reference set to style colour -1.
    ApplyLineProperties(ref item1._spPr,
      null, null, null, null, 12700, LineCap.Flat, null, null, null, null, null, null,
      null, null);
    a[25] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
      StyleEntryModifier.None);
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };

    a[26] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null,
      null, null, null);
    // Slot 27 adds a Light1 fill to the 0.65/0.35 outline.
    item1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
    a[27] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Major,
      CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
      StyleEntryModifier.None);
    ApplyLineProperties(ref item1._spPr,
      SchemeThemeColors.Text1, 0.15, 0.85, null, 3175, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
      null, null, null);
    item1._spPr._lineProperties.LineEndTail = new CustomLineEnd()
    {
      Type = ArrowheadStyle.None, Width = ArrowheadWidth.Medium, Length = ArrowheadLength.Long,
    };
    item1._defRPr = new TextFormat(true)
    {
      FontSize = 9, Kerning = 1200,
    };

    a[28] = item1;

    SetStyleEntry(ref item1, 0, 0, 0, ThemeFont.Minor,
      SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
      StyleEntryModifier.None);
    a[29] = item1;

    // The finished array is attached just before the style is returned, once every slot has been
    // written.
    result.styleEntries = a;
    return result;
  }
}
