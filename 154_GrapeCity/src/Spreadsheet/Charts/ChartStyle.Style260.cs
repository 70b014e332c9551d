/*
 * Builds the built-in chart style numbered 260 by filling a fixed table of 30 style entries and a
 * default marker, then returning the finished ChartStyle. One StyleEntry variable is reused: for
 * each slot SetStyleEntry sets its base values, then the code overrides line, fill, effect or text
 * fields, and finally stores it at a fixed index. The index is the only link between a slot and
 * its settings, so every change must keep the order and the count of the slots. Shape lines and
 * fills come from ApplyLineProperties, SolidColorBrush, and the scheme and theme colours; text
 * defaults come from TextFormat objects marked as built-in.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;
#nullable disable

public partial class ChartStyle
{
    /// <summary>
    /// Returns a new object on each call with all 30 slots filled; no input can change the result.
    /// Fields written after the last SetStyleEntry and before the store all belong to the slot that
    /// is stored next.
    /// </summary>
    private static ChartStyle BuildDefaultStyles10()
    {
      // The constructor receives 260, and the slot table and default marker set below complete the
      // style.
      ChartStyle chartStyle = new ChartStyle(260);
      // Every index from 0 to 29 is assigned exactly once below, with 20 and 21 filled in one
      // statement, so no slot stays null.
      StyleEntry[] styles = new StyleEntry[30];
      // Starts as null because SetStyleEntry receives the variable by ref and gives it a value
      // before any field is read or written.
      StyleEntry styleEntry = null;
      // Each call in this method passes three zeros, the minor theme font and
      // StyleEntryModifier.None; only the text colour argument changes, and here it is the Light1
      // theme colour.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      // This entry's text is bold and set to size 9; it has no line or fill overrides.
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200,
        Bold = true
      };
      styles[0] = styleEntry;
      // The fields below are set on the entry that this call produces, so they must follow it;
      // writing them earlier would change the entry already stored in slot 0.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      // Style colour index 0 is used for line references across many slots, while slots 6 to 9 use
      // index -1, so the two values must not be swapped.
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // The thin width 3175.0 and the pair 0.6 and 0.4 on the placeholder colour match slot 22;
      // arguments passed as new double?() and similar are null and carry no value for that
      // setting.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(3175.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // DEFAULT_GAP_WIDTH serves as the character spacing here, whereas slot 24 uses the literal
      // 100.
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 8.0,
        Kerning = 1200,
        Capitalization = TextCaps.All,
        Spacing = DEFAULT_GAP_WIDTH,
        NormalizeHeight = false,
        Baseline = 0.0
      };
      styles[1] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Slot 2 is the first of three slots that set a fill reference colour, along with 6 and 8.
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // The fill is assigned after ApplyLineProperties because that call gets _spPr by ref and may
      // replace the object; a fill set before it could be lost.
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 10.0,
        Kerning = 1200
      };
      styles[2] = styleEntry;
      // Slots 3 and 4 take their text colour from style colour 0 instead of a theme colour.
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateStyleColor(0)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200,
        Bold = true
      };
      styles[3] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateStyleColor(0)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Only the line colour is supplied; every other line argument is null.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200,
        Bold = true
      };
      // Slot 4 is the only slot that also gets text body properties.
      styleEntry._bodyPr = CreateDefaultTextProperties();
      styles[4] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Width 19050.0 is given with no cap, style, alignment or join values.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styles[5] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // Style colour -1 is used for the fill reference here, as in slot 8.
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // _spPr is replaced by a fresh ShapeProperties with only a fill, so anything SetStyleEntry
      // had put in it is dropped for this slot.
      styleEntry._spPr = new ShapeProperties(false)
      {
        _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor))
      };
      styles[6] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Slot 7 is the only slot that sets an effect reference colour, which goes with the shadow
      // effect given below.
      styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
      // Round cap and round join with width 34925.0, the widest line in this table, drawn in
      // Light1.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(34925.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // A one-item effect list holding an outer shadow; the same distance value is used as the
      // glow radius in slot 13.
      styleEntry._spPr._effects = new DynamicArray<Effect>(new Effect[]
      {
        new OuterShadowEffect()
        {
          Distance = 2.6666666666666665,
          Direction = 45.0,
          Alignment = RectAlignment.TopLeft,
          RotateWithShape = false,
          Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
        }
      });
      styles[7] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // The fill is assigned after this call for the same by-ref reason as in slot 2.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(22225.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styles[8] = styleEntry;
      // The default marker is a field of chartStyle and not of styleEntry, so its place between
      // slots 8 and 9 has no effect on any entry.
      chartStyle.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 5
      };
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Round cap and round join at width 9525.0 on the placeholder colour.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styles[9] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Slots 10, 11, 12, 13, 17, 18, 23 and 27 all use this colour pair at width 9525.0, and
      // differ only by dash, join, fill or effect.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styles[10] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // The fill is Dark1 with the two transform values 0.35 and 0.65; the last four transform
      // arguments are null.
      styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.35, 0.65, new double?(), new double?(), new double?(), new double?()));
      styles[11] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Same as slot 18 except for the dash style, and slot 17 repeats it exactly.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.Dash), new double?(), new long?(), new double?(), new double?());
      styles[12] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // A single glow in Light1 around the line.
      styleEntry._spPr._effects = new DynamicArray<Effect>(new Effect[]
      {
        new GlowEffect()
        {
          Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
          Radius = 2.6666666666666665
        }
      });
      styles[13] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // Slot 14 stores the entry unchanged, so it holds only what SetStyleEntry set.
      styles[14] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // A Light1 line with the single value 0.25 in the third colour slot instead of the 0.6 and
      // 0.4 pair.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(0.25), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styles[15] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Only the colour and the value 0.1 are supplied; width and all other line settings are
      // null.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(0.1), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styles[16] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.Dash), new double?(), new long?(), new double?(), new double?());
      styles[17] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styles[18] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styles[19] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // Both slots hold a reference to the same StyleEntry object, so a later change through
      // either index shows in both.
      styles[21] = styles[20] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Same line settings as slot 1, but the text lacks its capitals and spacing settings.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(3175.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styles[22] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      // Same as slot 17 plus the value 0.5 in the argument after the dash style.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.Dash), new double?(0.5), new long?(), new double?(), new double?());
      styles[23] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      // The largest text in the table: bold, size 15, all capitals, spacing 100.
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 15.0,
        Kerning = 1200,
        Bold = true,
        Capitalization = TextCaps.All,
        Spacing = 100,
        NormalizeHeight = false,
        Baseline = 0.0
      };
      styles[24] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // A Light1 line with the value 0.5, width 28575.0, and round cap and join; it has no line
      // reference colour.
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(0.5), new double?(28575.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styles[25] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styles[26] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      styleEntry._lnRef._color = SchemeColor.CreateStyleColor(0);
      ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(0.6), new double?(0.4), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // The fill uses Light1 with one transform value, 0.95; the rest are null.
      styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, new double?(), new double?(), new double?(), new double?(), new double?()));
      styles[27] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      styleEntry._defRPr = new TextFormat(isBuiltIn: true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styles[28] = styleEntry;
      SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      // Slot 29 also keeps only the base values, like slot 14.
      styles[29] = styleEntry;
      // The table is stored only once every slot has been filled, so the style never holds a
      // partly built array.
      chartStyle.styleEntries = styles;
      return chartStyle;
    }
}
