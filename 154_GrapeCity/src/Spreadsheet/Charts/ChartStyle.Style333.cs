/*
 * Builds chart style 333 as a fixed table of thirty style entries plus a default marker. One local
 * entry reference is reset through SetStyleEntry for each slot. Its shape, text and body
 * properties are then adjusted with ApplyLineProperties, brushes and TextFormat objects, and the
 * entry is stored in the array by index. Position in the array is what tells the entries apart, so
 * the order of assignments matters; every index from 0 to 29 is written, either alone or shared
 * with a neighbour. The finished array is attached to the style only after all slots are filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using System;
using GrapeCity.Spreadsheet.Core;

#nullable disable
namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    /// <summary>
    /// Returns a new ChartStyle on each call; nothing here caches the result, so every caller gets
    /// its own table and marker objects.
    /// </summary>
    private static ChartStyle CreateDefaultStyle60()
    {
      // The value 333 given to the constructor, not the 60 in the method name, is what the new
      // object receives.
      ChartStyle chartStyle = new ChartStyle(333);
      // The default marker is a circle of size 6, set through its fields directly rather than
      // through properties.
      chartStyle.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 6
      };
      // Thirty slots. Each index from 0 to 29 is assigned below, and two pairs (5/6 and 20/21) are
      // filled by sharing one object, so no slot is left null.
      StyleEntry[] styleEntryArray = new StyleEntry[30];
      // Starts as null and is passed by ref to SetStyleEntry before every slot, which leaves the
      // entry to be filled in this variable. The field writes that follow go to whatever object it
      // holds at that moment.
      StyleEntry entry = null;
      
      // Every major-font entry in this method gets a text color with 0.65 and 0.35 applied, and
      // every minor-font entry uses plain Text1. In each transform pair used in this method the
      // two values add up to 1.0, for example 0.15/0.85, 0.5/0.5, 0.75/0.25 and 0.05/0.95.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // Text defaults are size 9.0 and kerning 1200. The same pair is reused by every entry that
      // sets a text format, except slot 24.
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      // Slot 0 sets only font, text color and text format; no line or fill is applied to its shape
      // properties here.
      styleEntryArray[0] = entry;
      
      // Slot 1 repeats slot 0 and adds a Text1 line at 0.15/0.85. Slots 2, 10 and 15 use the same
      // line call.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // Width 9525 with square cap, single style, centered pen and round join. Empty nullables
      // such as new double?() are passed wherever a setting is left out of the call.
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[1] = entry;
      
      // Slot 2 is one of two setups that combine AllowNoFillOverride and AllowNoLineOverride as
      // flags; the other is the shared entry for slots 20 and 21. Every other slot passes None.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // The fill is written directly to _spPr after the line call, giving slot 2 a solid
      // Background1 brush alongside its line.
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[2] = entry;
      
      // Slots 3, 19, 22, 26 and 28 are built exactly like slot 0: major font, the 0.65/0.35 text
      // color and the size 9.0 text format, with no line or fill.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[3] = entry;
      
      // Slot 4 is the only entry whose text color is built from Dark1 rather than Text1.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // Unlike the other line calls, this one passes only Dark1 with 0.5 and 0.5, with no width,
      // cap, style, alignment or join.
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.5), new double?(0.5), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // A solid Light1 fill, the same fill that slot 27 uses.
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      // Slot 4 is the only entry in the table given TextBodyProperties. Each setting below is
      // written onto this fresh object.
      entry._bodyPr = new TextBodyProperties();
      entry._bodyPr.Rotation = 0.0;
      
      entry._bodyPr.SpaceFirstLastParagraph = true;
      // Overflow is set to clip in both the vertical and horizontal directions.
      entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
      
      entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
      entry._bodyPr.VerticalText = TextOrientation.Horizontal;
      entry._bodyPr.WrapText = true;
      // Insets are symmetric: 3.84 left and right, 1.92 top and bottom, so the horizontal padding
      // is twice the vertical.
      entry._bodyPr.InsetLeft = 3.84;
      entry._bodyPr.InsetTop = 1.92;
      entry._bodyPr.InsetRight = 3.84;
      entry._bodyPr.InsetBottom = 1.92;
      
      // Text is anchored at the vertical center, and AnchorCentered is set explicitly to true
      // rather than left null.
      entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      
      entry._bodyPr.AnchorCentered = new bool?(true);
      
      entry._bodyPr.AutoFit = ChartDefaults.Rect;
      styleEntryArray[4] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // The fill reference gets style color -1, while the shape fill below is the PhColor theme
      // color. Slots 5/6 and 8 use this pairing on the fill; slots 7, 9 and 25 use it on the line
      // reference instead.
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // A Light1 line of width 19050, twice the 9525 used by most lines in this table.
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      // The chained assignment stores one object in both slots 5 and 6. Because StyleEntry is a
      // reference type, a later change made through either slot shows in the other.
      styleEntryArray[5] = styleEntryArray[6] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Slot 7 puts style color -1 on the line reference and sets no fill on _spPr, the mirror of
      // slot 5.
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // A PhColor line of width 28575, three times 9525, with flat cap and round join.
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(28575.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[7] = entry;
      
      // Slot 8 repeats the slot 5 pattern, but its Light1 line is 9525 wide instead of 19050.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styleEntryArray[8] = entry;
      
      // Slot 9 repeats slot 7, with a line width of 9525 instead of 28575.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[9] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Brush.Empty replaces only the fill and keeps the line just applied. Slots 14 and 29
      // instead swap out the whole shape properties object.
      entry._spPr._fill = Brush.Empty;
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[10] = entry;
      
      // Slot 11 pairs a Text1 line at 0.65/0.35 with a fill. Slots 13 and 27 use the same line,
      // and slots 12, 18 and 23 use the reversed 0.35/0.65 pair.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // The only fill in the table built with transforms: Dark1 at 0.75/0.25.
      entry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?()));
      styleEntryArray[11] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[12] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[13] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // CreateNoFillShapeProperties replaces whatever _spPr SetStyleEntry left in place, so this
      // line must come after SetStyleEntry. Slot 29 is built the same way.
      entry._spPr = ChartStyle.CreateNoFillShapeProperties();
      styleEntryArray[14] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[15] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Slot 16's line uses 0.05/0.95, the furthest pair from 0.5/0.5 among the line calls here.
      // Slot 17 follows with 0.5/0.5.
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[16] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.5), new double?(0.5), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[17] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[18] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[19] = entry;
      
      // Slots 20 and 21 share one object that carries only font, text color and the two override
      // flags, with no line, fill or text format set here.
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      // As with slots 5 and 6, both indices hold the same reference, so a change made through
      // either slot shows in the other.
      styleEntryArray[20] = styleEntryArray[21] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[22] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[23] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // Slot 24 is the only text format whose size is not 9.0. Its 14.4 is 1.6 times 9.0, and it
      // also sets Bold false, Spacing 0 and Baseline 0.0 explicitly, which no other entry does.
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 14.4,
        Bold = false,
        Kerning = 1200,
        Spacing = 0,
        Baseline = 0.0
      };
      styleEntryArray[24] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Slot 25 has the only dash setting in the table, RoundDash, on a flat-capped PhColor line
      // of width 19050; every other call passes an empty DashStyle.
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.RoundDash), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[25] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[26] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref entry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Slot 27 sets a solid Light1 fill over the 0.65/0.35 Text1 line, the same fill as slot 4.
      entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntryArray[27] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      entry._defRPr = new TextFormat(true)
      {
        FontSize = 9.0,
        Kerning = 1200
      };
      styleEntryArray[28] = entry;
      
      ChartStyle.SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // Slot 29 ends the table with the same no-fill shape properties as slot 14, replacing the
      // _spPr from SetStyleEntry.
      entry._spPr = ChartStyle.CreateNoFillShapeProperties();
      styleEntryArray[29] = entry;
      
      // The array is attached to the style only after all thirty slots are set, so the returned
      // style never holds a partly built table.
      chartStyle.styleEntries = styleEntryArray;
      return chartStyle;
    }
  }
}
