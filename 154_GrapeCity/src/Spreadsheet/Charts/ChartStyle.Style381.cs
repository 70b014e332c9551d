/*
 * Builds the built-in chart style with id 381: a circle marker of size 5 and a fixed table of 30
 * style entries, each giving a font, a text color and, where set, a line, a fill, a text size or
 * text-box layout. CreateDefaultStyle4 reuses one StyleEntry variable for every slot.
 * SetStyleEntry seeds the font, text color and modifier flags, and optional calls to
 * ApplyLineProperties, fill assignments and TextFormat or TextBodyProperties refine it before it
 * is stored at its index. An entry's index is the only identity it has here, so reordering blocks
 * changes which slot gets which look. The finished array becomes the style's entries and the style
 * is returned.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
#nullable disable

namespace GrapeCity.Spreadsheet.Charts
{
public partial class ChartStyle
{
    /// <summary>
    /// Takes no input and returns a newly constructed ChartStyle with id 381, its default marker
    /// and its entry array filled in.
    /// </summary>
    private static ChartStyle CreateDefaultStyle4()
    {
      ChartStyle chartStyle = new ChartStyle(381);
      // The only marker setting in this method: a circle of size 5. None of the entries below
      // touch markers.
      chartStyle.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 5
      };
      // Indices 0 to 29. Every index is written below, and pairs 15/16 and 20/21 are each filled
      // with one shared object, so no slot stays null.
      StyleEntry[] styleEntryArray = new StyleEntry[30];
      // Starts null and is passed by ref to SetStyleEntry, which must assign it because the lines
      // after each call dereference it. The variable is reused for every slot, so each block must
      // finish its changes before its array store.
      StyleEntry styleEntry1 = (StyleEntry) null;
      // Used only to convert the slot-4 text insets.
      UnitConverter uc = UnitConverter.DefaultInternal;
      // Slot 0 uses the Major font with Text1 carrying the transform pair 0.65 and 0.35, and has
      // no line or fill. Every Major-font slot except 4 uses this same transformed Text1 color.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // A new TextFormat per slot sets the default run size. The common size is 9; slot 2 (10) and
      // slot 24 (14) are the only exceptions.
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[0] = styleEntry1;
      // Slot 1 repeats slot 0's font and color and adds a thin Text1 outline.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      // _spPr is passed by ref so the helper can assign the field itself, which is why fills on
      // later slots are set only after this call. In every call here the two fractional arguments
      // sum to 1, as 0.15 and 0.85 do. 9525 is the smallest width used, and 19050 and 28575 are
      // twice and three times it.
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[1] = styleEntry1;
      // Slot 2 uses the Minor font with plain Text1. Apart from slots 20 and 21, it is the only
      // slot with both AllowNo override flags.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Background1 fill, set after the outline on the shape properties the helper left in the
      // field.
      styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 10.0
      };
      styleEntryArray[2] = styleEntry1;
      // Slot 3 has Light1 text with only a font size and no line or fill.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[3] = styleEntry1;
      // Slot 4 is the only entry with text-body settings. It has transformed Dark1 text and a
      // Dark1 outline with its own 0.25/0.75 pair and no width, cap or join, over a Light1 fill.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      // A new TextBodyProperties replaces whatever the field held, so every body setting this slot
      // needs must be set explicitly below.
      styleEntry1._bodyPr = new TextBodyProperties();
      styleEntry1._bodyPr.Rotation = 0.0;
      styleEntry1._bodyPr.SpaceFirstLastParagraph = true;
      // Overflow is clipped both ways, while WrapText keeps text within the available width.
      styleEntry1._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
      styleEntry1._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
      styleEntry1._bodyPr.VerticalText = TextOrientation.Horizontal;
      styleEntry1._bodyPr.WrapText = true;
      // Insets are converted with uc from EMUs. At 914400 EMUs per inch, 36576 is 0.04 in for left
      // and right and 18288 is 0.02 in for top and bottom, so the side margins are twice the
      // vertical ones.
      styleEntry1._bodyPr.InsetLeft = uc.EmusToPixelsFP(36576L);
      styleEntry1._bodyPr.InsetTop = uc.EmusToPixelsFP(18288L);
      styleEntry1._bodyPr.InsetRight = uc.EmusToPixelsFP(36576L);
      styleEntry1._bodyPr.InsetBottom = uc.EmusToPixelsFP(18288L);
      // Text is anchored at the vertical center, and AnchorCentered also centers the text block
      // itself.
      styleEntry1._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      styleEntry1._bodyPr.AnchorCentered = new bool?(true);
      styleEntry1._bodyPr.AutoFit = ChartDefaults.Rect;
      styleEntryArray[4] = styleEntry1;
      // Slots 5 to 9 and slot 25 pair a style color of -1 with PhColor. Slots 5, 6 and 8 put it on
      // _fillRef and use a PhColor fill; slots 7, 9 and 25 put it on _lnRef and use a PhColor
      // line.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry1._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // Light1 outline at width 19050 around the PhColor fill. Slot 8 repeats this at 9525.
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styleEntryArray[5] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry1._fillRef._color = SchemeColor.CreateStyleColor(-1);
      // Slot 6 swaps in fresh shape properties from CreateSpPr instead of calling
      // ApplyLineProperties, so this method gives it no outline. The fill must come after this
      // assignment or it would be discarded with the old object.
      styleEntry1._spPr = ChartStyle.CreateSpPr();
      styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styleEntryArray[6] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry1._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // PhColor line at 28575 with a flat cap and round join. Slot 9 is built with exactly the
      // same arguments.
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(28575.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[7] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry1._fillRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
      styleEntryArray[8] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry1._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(28575.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[9] = styleEntry1;
      // Slot 10 matches slot 1 in font, color and Text1 outline, but leaves cap, style, alignment
      // and join unset.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[10] = styleEntry1;
      // Slot 11 has Dark1 text on a Dark1 fill transformed by 0.65/0.35, outlined in Text1 with
      // the same pair.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()));
      styleEntryArray[11] = styleEntry1;
      // Slots 12, 13, 15/16, 17 and 18 differ only in the Text1 line's pair: 0.35/0.65, 0.65/0.35,
      // 0.15/0.85, 0.75/0.25 and 0.35/0.65. All use width 9525, round cap, single style, centered
      // pen and round join, so slots 12 and 18 come out identical.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[12] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[13] = styleEntry1;
      // Slot 14 keeps only what SetStyleEntry set, as slot 29 does.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntryArray[14] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Both indices hold the same reference, because StyleEntry is a reference type (it is cast
      // from null above), so a change made through one slot shows in the other.
      styleEntryArray[15] = styleEntryArray[16] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.75), new double?(0.25), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[17] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[18] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[19] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      // Slots 20 and 21 share one object that has both override flags and nothing else set.
      styleEntryArray[20] = styleEntryArray[21] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[22] = styleEntry1;
      // Slot 23 gets a line colored by a fixed RGB brush instead of a theme color.
      // ApplyLineProperties receives no color here, only the 0.35/0.65 pair, width 9525 and a
      // round cap and join.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      // An alias to the same object, not a copy, so the ref argument below still reaches
      // styleEntry1._spPr.
      StyleEntry styleEntry2 = styleEntry1;
      ChartStyle.ApplyLineProperties(ref styleEntry2._spPr, new SchemeThemeColors?(), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      // Assigned after the helper so it replaces any brush the helper set. It dereferences
      // _lineProperties, so it relies on the call above having left that object in place.
      styleEntry1._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
      styleEntryArray[23] = styleEntry1;
      // Slot 24 holds the only size-14 text.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 14.0
      };
      styleEntryArray[24] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntry1._lnRef._color = SchemeColor.CreateStyleColor(-1);
      // Slot 25 has a PhColor line at 19050 with a flat cap and a RoundDash pattern, the only
      // dashed line in the style.
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.RoundDash), new double?(), new long?(), new double?(), new double?());
      styleEntryArray[25] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[26] = styleEntry1;
      // Slot 27 is like slot 4 in shape, with Dark1 text over a Light1 fill, but it has a
      // 0.15/0.85 Text1 outline at 9525 and no text-body settings.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
      ChartStyle.ApplyLineProperties(ref styleEntry1._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
      styleEntry1._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
      styleEntryArray[27] = styleEntry1;
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
      styleEntry1._defRPr = new TextFormat(true)
      {
        FontSize = 9.0
      };
      styleEntryArray[28] = styleEntry1;
      // Slot 29, the last index, keeps only SetStyleEntry's settings.
      ChartStyle.SetStyleEntry(ref styleEntry1, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
      styleEntryArray[29] = styleEntry1;
      // The array is stored without copying, so the objects shared by slots 15/16 and 20/21 stay
      // shared inside the style.
      chartStyle.styleEntries = styleEntryArray;
      return chartStyle;
    }
}
}
