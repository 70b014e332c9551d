/*
 * Builds one predefined chart style, numbered 326, and returns it ready to use.
 * CreateDefaultStyle72 creates the ChartStyle, gives it a circular default marker, then fills a
 * 30-slot StyleEntry array one slot at a time. Each slot starts with a SetStyleEntry call and is
 * then adjusted with ApplyLineProperties, a solid fill, a TextFormat for default run properties,
 * or text body settings. One local variable carries every slot, so each slot's changes must sit
 * between its SetStyleEntry call and its array store. The array is attached to the style only
 * after all 30 slots are filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    /// <summary>
    /// Nothing here reads outside state except UnitConverter.DefaultInternal, so every call builds
    /// a new ChartStyle with the same fixed content.
    /// </summary>
    private static ChartStyle CreateDefaultStyle72()
    {
      // The number passed here is the style's identifier, 326, and it does not match the 72 in the
      // method name.
      ChartStyle chartStyle = new ChartStyle(326);
      // The marker is set directly on the style, separately from the entries: a circle of size 6.
      chartStyle.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 6
      };
      // The array has exactly 30 slots, indexed 0 to 29, and the code below assigns every index,
      // some of them in pairs.
      StyleEntry[] entries = new StyleEntry[30];
      // StyleEntry is a reference type, since it starts as null and its fields are later written
      // through it; SetStyleEntry takes it by ref so the call can assign it before each slot is
      // adjusted.
      StyleEntry styleEntry = null;
      // The converter is only used for the text insets of entry 4, which are given in EMUs and
      // stored in pixels.
      UnitConverter defaultInternal = UnitConverter.DefaultInternal;
      // SetStyleEntry is called with 0, 0, 0 in most slots; only entries 5 to 9 pass 0, 3, 2
      // instead.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      // Every TextFormat below is a separate new instance, so changing the font of one entry never
      // changes another. Entry 0 is the only 9-point bold one.
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Bold = true,
        Kerning = 1200
      };
      entries[0] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      // The line setup of Text2 with 0.15 and 0.85, width 9525, flat cap, single line, centered
      // pen and round join is repeated exactly for entries 1, 2, 15 and 22.
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[1] = styleEntry;
      // Entry 2 is the only one that passes modifier flags, combining AllowNoFillOverride and
      // AllowNoLineOverride with a bitwise OR.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      // _spPr is passed by ref to ApplyLineProperties and so may be assigned there, which is why
      // the fill is always set after the line call, on whatever object that call leaves.
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[2] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[3] = styleEntry;
      // Entry 4 is the only one that uses ThemeFont.None, and its text color is Dark2 built with
      // one transform value of 0.75.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      // Insets are converted from EMUs at 914400 per inch: 36576 is 0.04 inch left and right, and
      // 18288 is 0.02 inch top and bottom. Text is clipped in both directions, wraps, and is
      // anchored centered.
      styleEntry._bodyPr = new TextBodyProperties()
      {
        Rotation = 0.0,
        SpaceFirstLastParagraph = true,
        VerticalOverflowValue = TextOverflowType.Clip,
        HorizontalOverflowValue = TextOverflowType.Clip,
        VerticalText = TextOrientation.Horizontal,
        WrapText = true,
        InsetLeft = defaultInternal.EmusToPixelsFP(36576L),
        InsetTop = defaultInternal.EmusToPixelsFP(18288L),
        InsetRight = defaultInternal.EmusToPixelsFP(36576L),
        InsetBottom = defaultInternal.EmusToPixelsFP(18288L),
        AnchorAlignment = VerticalAlignment.Center,
        AnchorCentered = new bool?(true),
        AutoFit = ChartDefaults.Rect
      };
      entries[4] = styleEntry;
      // Entries 5 to 9 form a group that passes 0, 3, 2 to SetStyleEntry and overrides either the
      // fill reference color or the line reference color with a style color built from -1.
      SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // Slots 5 and 6 hold the same object, so any later change made through either index shows up
      // in both.
      entries[5] = entries[6] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Entry 7 has a round-capped PhColor line of width 31750; entry 9 below repeats it with
      // width 9525.
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
      entries[7] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // Entry 8 overrides the fill reference color but draws its line in Light2 at width 12700,
      // the one entry in this group without PhColor.
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light2, null, null, null, 12700.0, null, null, null, LineJoin.Round, null, null, null, null, null);
      entries[8] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
      entries[9] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[10] = styleEntry;
      // Entry 11 is the only entry whose text color is Dark1, and it gets both a Text1 line and a
      // Dark1 fill built with 0.65 and 0.35.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
      styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
      entries[11] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      // Entries 12 and 23 are the only ones given DashStyle.Dash, and their color values differ:
      // Dark1 with 0.75 and 0.25 here, Text2 with 0.6 and 0.4 there.
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
      entries[12] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
      entries[13] = styleEntry;
      // Entries 14 and 29 keep only what SetStyleEntry sets, with no line, fill or text changes.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      entries[14] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      entries[15] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
      entries[16] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 9525.0, null, null, null, null, null, null, null, null, null);
      entries[17] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
      entries[18] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[19] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      // Slots 20 and 21 share one object, like slots 5 and 6, and carry only the base settings.
      entries[20] = entries[21] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[22] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
      entries[23] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      // Entry 24 is the only 16-point entry and is bold; every other TextFormat here uses 9
      // points.
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 16.0,
        Bold = true,
        Kerning = 1200
      };
      entries[24] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      // Entry 25 overrides the line reference color and uses a round-capped PhColor line of width
      // 19050 with RoundDash dashes.
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null);
      entries[25] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[26] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
      // Entry 27 pairs a thin Text1 line with a Light1 fill, set after the line call for the same
      // reason as in entry 2.
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entries[27] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      entries[28] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
      entries[29] = styleEntry;
      // The finished array is stored on the style as is, so all 30 slots must be filled before
      // this point.
      chartStyle.styleEntries = entries;
      return chartStyle;
    }
  }
}
