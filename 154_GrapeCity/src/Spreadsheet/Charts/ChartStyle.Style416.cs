/*
 * Builds one fixed chart style, numbered 416, made of a circle marker default and a table of
 * thirty style entries. The single method takes no parameters and fills the table one slot at a
 * time. For each slot it resets a shared local entry through SetStyleEntry. It then adjusts that
 * entry's shape, line, text and body properties with ApplyLineProperties, direct field writes and
 * new TextFormat or TextBodyProperties objects, and stores it in the array. The array is attached
 * to the style only after every slot is written.
 */
using System;
using GrapeCity.Common;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and constructs a new ChartStyle object on every call. The suffix in the
        /// method name differs from the 416 passed to the constructor, so the constructor argument
        /// is the number to match against.
        /// </summary>
        private static ChartStyle CreateDefaultStyle81()
        {
            // The default marker is a circle of size 6. It is set in the object initializer, so it
            // is in place before any entry is built.
            ChartStyle chartStyle = new ChartStyle(416)
            {
                defaultMarker = new MarkerLayout
                {
                    _symbol = MarkerStyle.Circle,
                    _size = 6
                }
            };
            // Thirty slots, indexed 0 to 29. Every index is written below, with 20 and 21 sharing
            // one assignment, so no slot is null when the array is attached.
            StyleEntry[] array = new StyleEntry[30];
            // One variable is passed by ref to SetStyleEntry for every slot. The edits between
            // each SetStyleEntry call and the next array store belong to that slot, so moving a
            // line across a store moves its setting to a different slot.
            StyleEntry styleEntry = null;
            // Slot 0 gets a Text1 text colour passed through CreateThemeColorWithTransforms with
            // the values 0.65 and 0.35. Many later slots reuse this exact text colour.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // Only the line colour, Background1, is given here. Every other line option is passed
            // as null.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Background1), null, null, null, null, null, null, null, null, null, null, null, null, null);
            // The fill is written after ApplyLineProperties, into the same _spPr object that call
            // received by ref. It uses Background1 with a single transform value of 0.65.
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Background1, new double?(0.65), null, null, null, null, null));
            // Of the slots that set a TextFormat, eight use 9 points, slots 2 and 3 use 10, and
            // slot 24 uses 16.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[0] = styleEntry;
            // Slot 1 repeats slot 0's text colour but draws a Text1 line with the values 0.15 and
            // 0.85, width 9525, flat cap, single style, centred pen and round join. This full line
            // recipe recurs unchanged in slots 2, 15, 16 and 22.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[1] = styleEntry;
            // Slot 2 uses the minor theme font. It is one of only three slots (2, 20 and 21)
            // flagged with both AllowNoFillOverride and AllowNoLineOverride, and it also gets a
            // plain Background1 fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0
            };
            array[2] = styleEntry;
            // Slot 3 sets only text: a Light1 colour with every transform value null, at 10 points
            // bold. It has no line or fill call.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0,
                Bold = true
            };
            array[3] = styleEntry;
            // Slot 4 pairs a Dark1 line with the transform values 0.25 and 0.75 (all other line
            // options null) with a Light1 fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            // Slot 4 is the only slot whose body properties are built field by field. Slots 19 and
            // 24 take theirs from CreateTextBodyProperties instead.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The left and right insets are twice the top and bottom ones: 3.84 against 1.92.
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = new bool?(true);
            // Text is clipped in both directions, wrapped, and centred on its anchor. It is given
            // the auto-fit value held in ChartDefaults.Rect.
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            // Slots 5 to 9 split into fill-driven and line-driven entries. Slots 5, 6 and 8 set
            // the fill reference colour, and slots 7 and 9 set the line reference colour, each to
            // CreateStyleColor(-1). Each pairs that reference with PhColor in the matching fill or
            // line.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 5's outline is Light1 with no width given, while slot 8 below adds a width of
            // 9525.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null));
            array[5] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 6 replaces _spPr with a new ShapeProperties(false) instead of calling
            // ApplyLineProperties. Whatever shape properties SetStyleEntry left on the entry are
            // dropped before the PhColor fill is written.
            styleEntry._spPr = new ShapeProperties(false);
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null));
            array[6] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The line has width 28575 with a round cap and a round join. Slot 9 below repeats
            // this line exactly.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[7] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), null, null, null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, null, null));
            array[8] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(28575.0), new LineCap?(LineCap.Round), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[9] = styleEntry;
            // Slot 10 matches slot 1's text colour and 9 point size. Its Text1 line, however, sets
            // only colour, transform values and width, leaving cap, style, alignment and join
            // null.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[10] = styleEntry;
            // Slot 11 uses Dark1 text. Its line and fill both carry the transform values 0.65 and
            // 0.35, with the line on Text1 and the fill on Dark1.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), null, null, null, null));
            array[11] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slots 12, 13 and 17 use slot 1's full line recipe but with the transform pairs
            // (0.35, 0.65), (0.65, 0.35) and (0.75, 0.25). As with 0.15 and 0.85, each pair sums
            // to 1.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[12] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[13] = styleEntry;
            // Slots 14, 18 and 29 keep only what SetStyleEntry sets: the minor font, a Text1
            // colour and no modifier flags.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            array[14] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[15] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[16] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.75), new double?(0.25), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            array[17] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            array[18] = styleEntry;
            // Slot 19 takes slot 0's text colour at 9 points, plus body properties from
            // CreateTextBodyProperties, with no line or fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            array[19] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Both slots receive the same object reference, since StyleEntry is a reference type
            // (it is initialised to null above). A later change made through array[20] is
            // therefore also seen through array[21].
            array[21] = array[20] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Flat), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[22] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slot 23 passes null for the line colour, then sets the line brush directly on
            // _lineProperties to the RGB value 14277081. It is the only entry here whose line
            // colour is neither a theme colour nor a style colour.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, null, null, null, null, new double?(9525.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
            styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
            array[23] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            // Slot 24 has the largest text: 16 points, bold and all capitals, with body properties
            // from CreateTextBodyProperties.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Capitalization = TextCaps.All
            };
            styleEntry._bodyPr = ChartStyle.CreateTextBodyProperties();
            array[24] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is a line-driven entry like slots 7 and 9, but it is dashed, with width
            // 19050, a round cap and no join set.
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), null, null, null, new double?(19050.0), new LineCap?(LineCap.Round), null, null, null, new DashStyle?(DashStyle.Dash), null, null, null, null);
            array[25] = styleEntry;
            // Slots 26 and 28 are identical: slot 0's text colour at 9 points, with nothing else
            // set.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[26] = styleEntry;
            // Slot 27 has Dark1 text, a Text1 line with the values 0.15 and 0.85 at width 9525,
            // and a Light1 fill.
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[28] = styleEntry;
            ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            array[29] = styleEntry;
            // Attaching the array is the last step, after all thirty slots are filled, so the
            // returned style never holds a null entry.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
