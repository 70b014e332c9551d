/*
 * Builds one predefined chart style, numbered 233, as a ChartStyle holding a circular default
 * marker and a table of thirty style entries. Each entry is first seeded by SetStyleEntry with
 * font references and a text color, then optionally given line settings through
 * ApplyLineProperties, a fill, a text run format, body properties or effects. The finished entry
 * is stored at its index in the table, and two pairs of indices share one entry object. The table
 * is attached to the style only after every slot is filled, and the style is then returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    /// <summary>
    /// Returns a freshly built style on each call, and it shares no static state. Slots 0 through
    /// 29 are all assigned before the method returns, so callers can index the table without
    /// finding null entries.
    /// </summary>
    private static ChartStyle CreateDefaultStyles11()
    {
      var cs = new ChartStyle(233);

      // Markers for this style default to circles of size 6, unless a series overrides them
      // elsewhere.
      cs.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 6
      };

      // The length of 30 must match the highest index written below plus one. Writing to a slot of
      // 30 or more would throw IndexOutOfRangeException at build time.
      var entries = new StyleEntry[30];


      // The single local is reused for every entry. It is passed by ref, so SetStyleEntry can
      // assign it before each new slot is filled.
      StyleEntry entry = null;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      // Setting _defRPr after SetStyleEntry replaces any run format that call left on the entry.
      // Entry 0 is the only 9-point one that is also bold and upper-cased.
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Bold = true,
        Kerning = 1200,
        Capitalization = TextCaps.All
      };

      entries[0] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      // Entry 1 gets an outline that is round-capped, single, centered and round-joined, with
      // width 9525, plus a 9-point run format.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      entries[1] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

      // Entry 2 needs a fresh ShapeProperties before its fill is assigned, because the gradient is
      // written straight into _spPr._fill.
      entry._spPr = new ShapeProperties(false);

      var fill = new GradientBrush();
      fill.TileFlipMode = TileFlipMode.None;
      fill.RotateWithShape = true;

      // Two stops span positions 0 to 100000, and both derive from Dark1 with different transform
      // values, so the shading runs between two variants of the same theme color.
      fill.GradientStops = new SchemeGradientStop[2];
      fill.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
      fill.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
      fill.PathShadeType = PathShadeType.Circle;
      // With PathShadeType.Circle, the shade follows a circular path, and FillToRect holds 50000
      // on all four sides.
      fill.FillToRect = new Rectangle(50000, 50000, 50000, 50000);

      entry._spPr._fill = fill;

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 10,
        Kerning = 1200
      };

      entries[2] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      // Entry 3 sets only the anchor alignment in its body properties and leaves every other body
      // setting unset.
      entry._bodyPr = new TextBodyProperties()
      {
        AnchorAlignment = VerticalAlignment.Center
      };

      entries[3] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

      entry._spPr = new ShapeProperties(false);

      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      // Entry 4 spells out every body setting: horizontal text, clipping in both directions,
      // wrapping, centered anchoring, and insets of 3.84 on the sides and 1.92 on top and bottom.
      entry._bodyPr = new TextBodyProperties()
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
        AnchorCentered = true
      };

      entries[4] = entry;


      SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      // The fill reference takes the style color built from -1. Slots 5 and 6 then hold the same
      // object, so any later change through one index is visible through the other.
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);

      entries[6] = entries[5] = entry;


      SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

      // Entry 7 takes its line color from PhColor and its line reference color from the style
      // color. Its width of 34925 is the widest line in this table.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);

      entries[7] = entry;


      SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Entry 8 sets both the line and the fill reference colors, and its outline has width 9525
      // and a round join but no cap.
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);

      entries[8] = entry;


      SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

      // Entry 9 differs from entry 8 by a flat cap and by leaving the fill reference color
      // untouched.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);

      entries[9] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      // Entries 10, 11, 18 and 27 use the same Light1 line values, with 0.54 and width 9525. Entry
      // 10 alone adds a major-font 9-point run format.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      entries[10] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);

      // The fill is assigned after ApplyLineProperties because that call takes _spPr by ref and
      // may replace the object. Setting the fill first could lose it.
      entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));

      entries[11] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      // Entries 12 and 17 repeat entry 18's line except for DashStyle.Dash.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);

      entries[12] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

      entries[13] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      // Entries 14 and 29 keep only what SetStyleEntry sets, with no line, fill or run format.
      entries[14] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

      entries[15] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      // Entry 16 passes no width, so only the color-related line values are applied.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.05, null, null, null, null, null, null, null, null, null, null);

      entries[16] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);

      entries[17] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);

      entries[18] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      // Entries 19 and 24 take their body properties from the shared CreateTextBodyProperties
      // helper instead of listing them inline.
      entry._bodyPr = CreateTextBodyProperties();

      entries[19] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      // Slots 20 and 21 share one minimally seeded entry object, just as slots 5 and 6 do.
      entries[21] = entries[20] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      // Entry 22 is the only one with line width 12700, and otherwise its line matches entry 23's.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      entries[22] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

      entries[23] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);

      // Entry 24 carries the largest run format here: 16 points, bold, spacing 100 and baseline 0.
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 16,
        Bold = true,
        Kerning = 1200,
        Spacing = 100,
        Baseline = 0.0
      };

      entry._spPr = new ShapeProperties(false);

      // The shadow list is attached to the run format, not to the shape properties, so it is
      // applied to the text of this entry.
      var effects = new DynamicArray<Effect>(0);
      var shadow = new OuterShadowEffect();
      shadow.Radius = 5.333333333333333;
      shadow.Distance = 4;
      shadow.Direction = 90;
      shadow.Alignment = RectAlignment.Top;
      shadow.RotateWithShape = false;
      // The shadow's color is read into a local, given alpha 102, the preset color space and
      // component 35, and then written back through _e so the shadow holds the edited value.
      var color = shadow.Color;
      color.InternalAlpha = 102;
      color.Space = ColorDefaults.Preset;
      color.Component1 = 35;
      shadow._e = color;
      effects.Add(shadow);

      entry._defRPr.Effects = effects;

      entry._bodyPr = CreateTextBodyProperties();

      entries[24] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

      // Entry 25 uses the PhColor line with the style line reference color, width 19050 and a flat
      // cap, but no join.
      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, null, null, null, null, null);

      entries[25] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      entries[26] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);

      // Entry 27 matches entry 11's line but fills with plain Light1 instead of a transformed
      // Dark1.
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

      entries[27] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9,
        Kerning = 1200
      };

      entries[28] = entry;


      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

      entries[29] = entry;

      // The table is attached only after slot 29 is written, so the returned style never exposes a
      // partly filled table.
      cs.styleEntries = entries;

      return cs;
    }
  }
}
