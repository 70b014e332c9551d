/*
 * Builds the built-in chart style numbered 307 as a ChartStyle with a default circle marker and a
 * table of 30 StyleEntry objects. Every slot from 0 to 29 is filled the same way: SetStyleEntry
 * fills the one reusable local entry by reference, then selected parts are overwritten before the
 * entry is stored. Those parts are the shape line and fill, the default text format and the text
 * body. Because that single variable is reused, each slot must be stored before the next
 * SetStyleEntry call. The finished array is attached to the style at the end and returned.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
  public partial class ChartStyle
  {
    private static ChartStyle CreateDefaultEntries()
    {
      // The number passed here is the style's identifier, matching the file name; the entries
      // below make up its content.
      ChartStyle style = new ChartStyle(307);
      // Chart series that take markers fall back on this circle of size 5 unless an entry or
      // series says otherwise.
      style.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 5
      };
      // Length 30 must cover the highest index written below, 29; two pairs of slots (5/6 and
      // 20/21) share one object, so fewer separate assignments appear than slots.
      StyleEntry[] entries = new StyleEntry[30];
      // Starts as null and is passed by reference to each SetStyleEntry call, which must leave it
      // pointing at a usable entry before its fields are touched.
      StyleEntry entry = null;

      // The two numbers after the theme colour come in pairs that sum to 1.0 throughout this table
      // (0.65/0.35, 0.15/0.85, 0.75/0.25, 0.05/0.95, 0.5/0.5); keep that pattern when adding
      // similar colours.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      // Text sizes in this table are 9 or 10 except slot 24, which uses 14; kerning is 1200 in
      // every text format here.
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 10.0, Kerning = 1200 };
      // Cleared right after each new TextFormat is made; the object initializer cannot reach this
      // nested field, so every slot that builds its own text format repeats this step.
      entry._defRPr.Effects._innerArray = null;
      entries[0] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      // The line is set on the entry's shape properties by reference, so the helper may replace
      // the _spPr object itself rather than only editing it.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[1] = entry;

      // Like slot 20, this entry carries the flags allowing no-fill and no-line overrides; the
      // other slots pass None.
      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      // The fill is set after ApplyLineProperties so it lands on whatever object that ref call
      // leaves in _spPr; setting it earlier could be lost if the call replaced the object.
      entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 10.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[2] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[3] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      // Unlike most line calls here, the width is passed as null along with cap, style, alignment
      // and join, so only the colour and its two transforms are given.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
      entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      // This is the only slot given its own text body properties; a fresh object is made so
      // nothing from an earlier slot carries over.
      entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
      entry._bodyPr.Rotation = 0.0;
      entry._bodyPr.SpaceFirstLastParagraph = true;
      entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
      entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
      entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
      entry._bodyPr.WrapText = true;
      // Left and right insets are twice the top and bottom ones: 3.84 against 1.92.
      entry._bodyPr.InsetLeft = 3.84;
      entry._bodyPr.InsetTop = 1.92;
      entry._bodyPr.InsetRight = 3.84;
      entry._bodyPr.InsetBottom = 1.92;
      entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      entry._bodyPr.AnchorCentered = new bool?(true);
      // The autofit value comes from a shared ChartDefaults field rather than a new object.
      entry._bodyPr.AutoFit = ChartDefaults.Rect;
      entries[4] = entry;

      // Slots 5 to 9 pass 1 as the second numeric argument to SetStyleEntry, where all other slots
      // pass 0.
      SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      // The -1 style colour goes on the fill reference here and in slot 8, and on the line
      // reference in slots 7, 8, 9 and 25.
      entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
      // Both slots receive the same reference, so a later change made through either slot is seen
      // through the other.
      entries[5] = entries[6] = entry;

      SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
      // Width 28575 is three times the 9525 used by the thin lines elsewhere; the colour is
      // PhColor instead of a fixed theme colour, with no transforms.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575.0, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[7] = entry;

      SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
      entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
      // Only colour and width are given; cap and join stay null here, unlike slots 7 and 9.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
      entries[8] = entry;

      SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[9] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      // An empty brush is assigned after the line call, in the same order as in slot 2.
      entry._spPr._fill = GrapeCity.Drawing.Brush.Empty;
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[10] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      // The fill uses the same colour transform helper as the text colours, with the 0.75/0.25
      // pair on Dark1.
      entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
      entries[11] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[12] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[13] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      // Replaces the whole shape properties object, so anything SetStyleEntry put in _spPr is
      // discarded; slot 29 does the same.
      entry._spPr = CreateNoFillShapeProperties();
      entries[14] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[15] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      // The 0.05/0.95 pair here is the most extreme of the line colour transforms in this table.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[16] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      // The only line here given the 0.5/0.5 pair.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[17] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[18] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[19] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
      // Shared slots again: one entry object serves both indices, so editing one changes the
      // other.
      entries[20] = entries[21] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[22] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      entries[23] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      // Bold, spacing and baseline are set explicitly only in this text format; the others leave
      // them at the TextFormat(true) defaults.
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 14.0, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0.0 };
      entry._defRPr.Effects._innerArray = null;
      entries[24] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
      // Width 19050 is twice 9525; this is the only dashed line in the table, with a flat cap and
      // no join given.
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050.0, GrapeCity.Drawing.LineCap.Flat, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
      entries[25] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[26] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
      // Fill is set after the line call, as in slots 2 and 4, so it survives any replacement of
      // _spPr by that call.
      entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
      entries[27] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
      entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
      entry._defRPr.Effects._innerArray = null;
      entries[28] = entry;

      SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
      // The same wholesale replacement as slot 14, so this last slot has only no-fill shape
      // properties.
      entry._spPr = CreateNoFillShapeProperties();
      entries[29] = entry;

      // The local array itself is stored, not a copy, so it becomes the style's table and no
      // further writes to it follow.
      style.styleEntries = entries;
      return style;
    }
  }
}
