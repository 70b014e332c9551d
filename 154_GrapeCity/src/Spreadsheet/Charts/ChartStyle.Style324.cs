/*
 * Builds the fixed chart style 324: a ChartStyle with a circular default marker of size 6 and a
 * 30-slot styleEntries array of preset StyleEntry objects. Each region calls SetStyleEntry to set
 * up the shared entry variable with a theme font and text color. It then layers line properties
 * through ApplyLineProperties, fills, text run formatting or text body settings onto that entry's
 * fields, and stores the entry in the next slot. The finished array is attached to the style only
 * at the end. Region labels count entries built, not slots, because two regions each fill two
 * slots.
 */
#nullable disable
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
namespace GrapeCity.Spreadsheet.Charts;
public partial class ChartStyle
{
  /// <summary>
  /// Each call builds a new ChartStyle and a new entries array; nothing in this method caches the
  /// result.
  /// </summary>
  private static ChartStyle CreateDefaultStyles38()
  {
    ChartStyle style = new ChartStyle(324);
    // Sets the fallback marker through the internal fields _symbol and _size directly, so no
    // property setter logic runs for these two values.
    style.defaultMarker = new MarkerLayout()
    {
      _symbol = MarkerStyle.Circle,
      _size = 6
    };
    // Every index from 0 to 29 is assigned below, including the paired slots 5/6 and 20/21, so no
    // slot is left null when the array is attached.
    StyleEntry[] entries = new StyleEntry[30];
    // Starts as null and is handed by ref to every SetStyleEntry call, so the first call receives
    // null and each later call receives whatever the previous region left in the variable. The
    // array holds the reference entry had at the moment each slot was assigned.
    StyleEntry entry = null;
    // Used only to turn the EMU text insets of region #4 into pixel values.
    UnitConverter converter = UnitConverter.DefaultInternal;
    // Reused by regions #2, #14 and #15. Each of those regions assigns a new GradientBrush before
    // configuring it, so no two entries share a brush instance through this variable.
    GradientBrush brush;
    #region #0
    // Region #0 sets no shape properties, only the Major font, a transformed Dark1 text color and
    // bold 9-size text.
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Bold = true,
      Kerning = 1200
    };
    entries[0] = entry;
    #endregion
    #region #1
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    // Shape properties are passed by ref, so this helper may create or replace entry._spPr rather
    // than only editing it. This entry gets a Dark1 line with round joins and flat caps.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.75), new double?(0.25), new double?(), new double?(19050), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    // This is the only 9-size text format in this style with all-caps capitalization, and it pairs
    // that with an explicit Baseline of 0.
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200,
      Capitalization = TextCaps.All,
      Baseline = 0
    };
    entries[1] = entry;
    #endregion
    #region #2
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Region #2 reverses the two Dark1 transform values used by #1 (0.25 and 0.75 instead of 0.75
    // and 0.25) and passes 9525 instead of 19050.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), new double?(), new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    brush = new GradientBrush()
    {
      TileFlipMode = TileFlipMode.None,
      RotateWithShape = true
    };
    // Stop positions follow the DrawingML scale, where 100000 is the full length. Plain Light1
    // runs from 0 to 39% of the way, and a Light1 with a single 0.75 transform sits at 100%.
    brush.GradientStops = new SchemeGradientStop[] { new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0), new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000), new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.75), new double?(), new double?(), new double?(), new double?(), new double?()), 100000) };
    // Circle path shading combined with the FillToRect set next gives a radial fill rather than a
    // linear one. The Angle property is left unset here.
    brush.PathShadeType = PathShadeType.Circle;
    brush.FillToRect = new Rectangle(50000, -80000, 50000, 180000);
    brush.TileBounds = new Rect();
    // The gradient goes in as the shape fill, so this entry carries both the Dark1 line from
    // ApplyLineProperties and this radial Light1 fill.
    entry._spPr._fill = brush;
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200
    };
    entries[2] = entry;
    #endregion
    #region #3
    // Region #3 is text only: Light1 text with bold explicitly on and italic and strike explicitly
    // off.
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Bold = true,
      Italic = false,
      Strike = TextStrike.None,
      Kerning = 1200,
      Baseline = 0
    };
    entries[3] = entry;
    #endregion
    #region #4
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
    // A fresh shape-properties object from CreateSpPr receives only a solid fill. No line is
    // applied to this entry.
    entry._spPr = ChartStyle.CreateSpPr();
    entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(0.75), new double?(), new double?(), new double?()));
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Bold = true,
      Kerning = 1200
    };
    entry._bodyPr = new TextBodyProperties();
    entry._bodyPr.Rotation = 0;
    entry._bodyPr.SpaceFirstLastParagraph = true;
    entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
    entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
    entry._bodyPr.VerticalText = TextOrientation.Horizontal;
    entry._bodyPr.WrapText = true;
    // Left and right insets are 36576 EMU and top and bottom insets are 18288 EMU. At 914400 EMU
    // per inch these are 0.04 inch and 0.02 inch, so the horizontal padding is twice the vertical
    // padding once converted.
    entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576);
    entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288);
    entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576);
    entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288);
    entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
    entry._bodyPr.AnchorCentered = true;
    // This sets the auto-fit mode to the shared ChartDefaults.Rect value instead of a new object
    // built here.
    entry._bodyPr.AutoFit = ChartDefaults.Rect;
    entries[4] = entry;
    #endregion
    #region #5
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Entries that fill a shape (#5 and #7) put CreateStyleColor(-1) on _fillRef. Entries that
    // draw a line (#6, #8 and #23) put the same call on _lnRef.
    entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(0.5), new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    // The fill color comes from PhColor with only the third transform argument set to 0.85. Region
    // #7 repeats this color and also reuses it for the line in #6.
    entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(), new double?(), new double?(0.85), new double?(), new double?(), new double?()));
    // Slots 5 and 6 receive the same object reference, so any later change to that object through
    // either slot shows in both.
    entries[5] = entries[6] = entry;
    #endregion
    #region #6
    // From region #6 onward the array index is one higher than the region number because of the
    // shared pair above.
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
    // Regions #6 and #8 differ only in the third transform argument (0.85 here, none in #8) and in
    // 31750 here versus 9525. Both use round caps and round joins.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(0.85), new double?(31750), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[7] = entry;
    #endregion
    #region #7
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Region #7 is the fill-only counterpart of #6: the same transformed PhColor, applied as a
    // solid fill on fresh shape properties and with no line.
    entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
    entry._spPr = ChartStyle.CreateSpPr();
    entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(), new double?(), new double?(0.85), new double?(), new double?(), new double?()));
    entries[8] = entry;
    #endregion
    #region #8
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[9] = entry;
    #endregion
    #region #9
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    // Cap, line style, alignment and join are all passed as null here, leaving those line
    // attributes to whatever ApplyLineProperties does with missing values.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.35), new double?(0.65), new double?(), new double?(9525), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200
    };
    entries[10] = entry;
    #endregion
    #region #10
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.65), new double?(0.35), new double?(), new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    // The fill uses the same Dark1 transforms (0.65 and 0.35) as the line just applied, so the
    // outline and the interior share one color.
    entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()));
    entries[11] = entry;
    #endregion
    #region #11
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // This is the only entry in this style that passes a dash style, DashStyle.Dash.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.35), new double?(0.65), new double?(), new double?(9525), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.Dash), new double?(), new long?(), new double?(), new double?());
    entries[12] = entry;
    #endregion
    #region #12
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.65), new double?(0.35), new double?(), new double?(9525), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[13] = entry;
    #endregion
    #region #13
    // Region #13 keeps only the base setup from SetStyleEntry, as do #19 and #27.
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    entries[14] = entry;
    #endregion
    #region #14
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // No line color is passed here because the next steps replace the pen's brush with a gradient.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(), new double?(), new double?(), new double?(), new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    brush = new GradientBrush();
    // The stop at position 100000 is listed before the stop at 0. Transformed Light1 is the start
    // color and transformed Dark1 is the end color, laid at a 90-degree angle.
    brush.GradientStops = new SchemeGradientStop[] { new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.95), new double?(0.05), new double?(0.42), new double?(), new double?(), new double?()), 100000), new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.75), new double?(), new double?(0.36), new double?(), new double?(), new double?()), 0) };
    brush.Angle = 90;
    brush.Scaled = false;
    // The gradient is set on the pen rather than on the fill, so it colors only the line of this
    // entry.
    entry._spPr._lineProperties.Brush = brush;
    entries[15] = entry;
    #endregion
    #region #15
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Unlike #14, this entry builds its shape properties directly and takes its pen from Pen.CreateDefault()
    // instead of ApplyLineProperties. Only the gradient brush is then shared in form with #14.
    entry._spPr = new ShapeProperties(false);
    entry._spPr._lineProperties = Pen.CreateDefault();
    brush = new GradientBrush();
    // These are the same stop values as in #14, but they are built into a separate brush object,
    // so changing one entry's gradient does not alter the other's.
    brush.GradientStops = new SchemeGradientStop[] { new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.95), new double?(0.05), new double?(0.42), new double?(), new double?(), new double?()), 100000), new SchemeGradientStop(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.75), new double?(), new double?(0.36), new double?(), new double?(), new double?()), 0) };
    brush.Angle = 90;
    brush.Scaled = false;
    entry._spPr._lineProperties.Brush = brush;
    entries[16] = entry;
    #endregion
    #region #16
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Region #16 has the same Dark1 line settings as #10 but passes 15875 instead of 9525 and sets
    // no fill.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.65), new double?(0.35), new double?(), new double?(15875), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[17] = entry;
    #endregion
    #region #17
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Regions #17 and #21 both use Dark1 with equal 0.5 transforms. #21 adds only a round join.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.5), new double?(0.5), new double?(), new double?(9525), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[18] = entry;
    #endregion
    #region #18
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    entry._spPr = ChartStyle.CreateSpPr();
    // Region #18 has a light solid fill and Major-font text, but no line is applied.
    entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(0.39), new double?(), new double?(), new double?()));
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200
    };
    entries[19] = entry;
    #endregion
    #region #19
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // This is the second shared pair. Slots 20 and 21 hold one reference, and from here on array
    // indices run two ahead of region numbers.
    entries[20] = entries[21] = entry;
    #endregion
    #region #20
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.75), new double?(0.25), new double?(), new double?(31750), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200
    };
    entries[22] = entry;
    #endregion
    #region #21
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.5), new double?(0.5), new double?(), new double?(9525), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[23] = entry;
    #endregion
    #region #22
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    // At 18 points and bold, this is the largest text format defined in this style.
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 18,
      Bold = true,
      Kerning = 1200,
      Baseline = 0
    };
    entries[24] = entry;
    #endregion
    #region #23
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
    // This is a PhColor line like #6 and #8, but with no color transform, a round cap and 19050 as
    // its value.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(19050), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entries[25] = entry;
    #endregion
    #region #24
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200
    };
    entries[26] = entry;
    #endregion
    #region #25
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // The Light1 line carries a single 0.85 transform, while the fill that follows uses
    // untransformed Light1.
    ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.85), new double?(), new double?(), new double?(9525), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
    entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
    entries[27] = entry;
    #endregion
    #region #26
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
    entry._spPr = ChartStyle.CreateSpPr();
    // Pen.NoPen is set explicitly in place of whatever line CreateSpPr supplied, so this entry has
    // a fill-free shape with an explicit no-line pen.
    entry._spPr._lineProperties = Pen.NoPen;
    entry._defRPr = new TextFormat(true)
    {
      FontSize = 9,
      Kerning = 1200
    };
    entries[28] = entry;
    #endregion
    #region #27
    ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
    // Slot 29 is the last slot and ends the 30-slot sequence.
    entries[29] = entry;
    #endregion
    // The array is attached only after every slot has been assigned, and then the style is
    // returned.
    style.styleEntries = entries;
    return style;
  }
}
