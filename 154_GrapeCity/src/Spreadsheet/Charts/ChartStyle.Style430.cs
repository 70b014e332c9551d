/*
 * Builds one complete chart style: a ChartStyle constructed with 430, a default circle marker of
 * size 5, and a 30-slot table of style entries stored in result.styleEntries. Each slot is built
 * the same way. SetStyleEntry receives entryLocal by reference along with a font, a font color and
 * modifier flags. ApplyLineProperties, direct fill assignments, TextFormat and TextBodyProperties
 * then refine that entry before the reference is stored at a fixed index. The index is the only
 * key, so the order of the blocks matters to any code that reads styleEntries.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Each call creates a new ChartStyle and a new entry array, so separate calls never share
		/// a table.
		/// </summary>
		private static ChartStyle CreateDefaultStyle11()
		{
      ChartStyle result = new ChartStyle(430);
      result.defaultMarker = new MarkerLayout()
      {
        _symbol = MarkerStyle.Circle,
        _size = 5
      };

      // The array has exactly 30 slots, 0 to 29, and every index is assigned below. Two pairs
      // share one reference (5 with 6, 20 with 21), so no slot stays null.
      StyleEntry[] entriesLocal = new StyleEntry[30];
      // StyleEntry is a reference type. Each slot stores whatever object entryLocal holds after
      // its SetStyleEntry call.
      StyleEntry entryLocal = null;

      // The converter is fetched once. Only slot 4 uses it, to turn its insets into pixels.
      UnitConverter conv = UnitConverter.DefaultInternal;

      // Slot 0 holds text settings only: the minor theme font and Text1 modified by the values
      // 0.65 and 0.35. It gets a font size of 9 and no ApplyLineProperties call.
      SetStyleEntry(ref entryLocal, 0, 0, 0,
        ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      // This is assigned after SetStyleEntry, so it overrides any default run format that call may
      // have set.
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[0] = entryLocal;

      // Slot 1 repeats slot 0's text settings and adds a thin Text1 outline with round caps and
      // joins.
      SetStyleEntry(ref entryLocal, 0, 0, 0,
        ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);

      // Wherever two numbers follow the color in ApplyLineProperties here, they sum to 1: 0.15
      // with 0.85, 0.25 with 0.75, 0.35 with 0.65, 0.65 with 0.35 and 0.75 with 0.25.
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[1] = entryLocal;

      // Slot 2 is the only slot with font size 10. Like slots 20 and 21, it allows both the
      // no-fill and no-line overrides, combined with a bitwise OR.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride
        | StyleEntryModifier.AllowNoLineOverride);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
      // The fill is assigned after the line call. Both write into the same _spPr, which
      // ApplyLineProperties receives by reference.
      entryLocal._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(
        SchemeThemeColors.Background1));
      entryLocal._defRPr = new TextFormat(true) { FontSize = 10d, };
      entriesLocal[2] = entryLocal;

      // Slot 3 repeats slot 0 exactly, as do slots 19, 26 and 28.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[3] = entryLocal;

      // Slot 4 uses Dark1 instead of Text1 for both its font color and its outline, with a Light1
      // fill. It is the only slot given text body properties.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Dark1, 0.25, 0.75, null,
        null, null, null, null, null);
      entryLocal._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(
        SchemeThemeColors.Light1));
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      // The body is horizontal, unrotated and wrapped. It is clipped on both axes and anchored at
      // the vertical center.
      entryLocal._bodyPr = new TextBodyProperties();
      entryLocal._bodyPr.Rotation = 0d;
      entryLocal._bodyPr.SpaceFirstLastParagraph = true;
      entryLocal._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
      entryLocal._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
      entryLocal._bodyPr.VerticalText = TextOrientation.Horizontal;
      entryLocal._bodyPr.WrapText = true;
      // The insets are given in EMUs and converted through conv. Left and right use 36576, exactly
      // twice the 18288 used for top and bottom.
      entryLocal._bodyPr.InsetLeft = conv.EmusToPixelsFP(36576);
      entryLocal._bodyPr.InsetTop = conv.EmusToPixelsFP(18288);
      entryLocal._bodyPr.InsetRight = conv.EmusToPixelsFP(36576);
      entryLocal._bodyPr.InsetBottom = conv.EmusToPixelsFP(18288);
      entryLocal._bodyPr.AnchorAlignment = VerticalAlignment.Center;
      entryLocal._bodyPr.AnchorCentered = true;
      entryLocal._bodyPr.AutoFit = ChartDefaults.Rect;
      entriesLocal[4] = entryLocal;

      // Slots 5 and 6 get a solid PhColor fill and no outline.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      // Replacing _spPr discards whatever was there before. Nulling _lineProperties afterwards
      // keeps the result fill-only, even if the constructor creates line properties.
      entryLocal._spPr = new ShapeProperties(false);
      entryLocal._spPr._lineProperties = null;
      entryLocal._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(
        SchemeThemeColors.PhColor));
      // The fill reference color is overridden with a style color built from -1.
      entryLocal._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Both slots hold the same object, so a later change through either one shows in the
			// other.
			entriesLocal[5] = entriesLocal[6] = entryLocal;

      // Slot 7 is a PhColor line with flat caps and width 28575. Its line reference color is
      // overridden by the same -1 style color.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			entryLocal._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entryLocal._spPr, SchemeThemeColors.PhColor, null, null, null,
			28575, LineCap.Flat, null, null, null);
			entriesLocal[7] = entryLocal;

      // Slot 8 combines a PhColor solid fill with a thin Light1 outline.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      // CreateSpPr starts this slot from a new shape properties object. The fill that remains is
      // the PhColor solid brush assigned after it.
      entryLocal._spPr = CreateSpPr();
      entryLocal._spPr._fill = Brush.Empty;
      entryLocal._fillRef._color = SchemeColor.CreateStyleColor(-1);
      entryLocal._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(
        SchemeThemeColors.PhColor));
      ApplyLineProperties(ref entryLocal._spPr, SchemeThemeColors.Light1, null, null, null,
        9525, null, null, null, null);
      entriesLocal[8] = entryLocal;

      // Slot 9 repeats slot 7 and adds a round line join.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      entryLocal._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entryLocal._spPr, SchemeThemeColors.PhColor, null, null, null,
        28575, LineCap.Flat, null, null, LineJoin.Round);
      entriesLocal[9] = entryLocal;

      // Slot 10 has slot 0's text and a thin Text1 outline, but unlike slot 1 it passes no cap,
      // style, alignment or join.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, null, null, null, null);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[10] = entryLocal;

      // Slot 11 takes a Dark1 font color. Its fill is Dark1 modified by 0.65 and 0.35, and its
      // Text1 outline uses the same pair.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
        StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.65, 0.35, null,
        9525, null, null, null, null);
      entryLocal._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1,
        0.65, 0.35, null, null, null, null));
      entriesLocal[11] = entryLocal;

      // Slots 12, 13 and 15 to 18 are Text1 lines of width 9525 with round caps, single style and
      // centered alignment. They differ only in the value pair, plus a round join on slot 18.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.35, 0.65, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, null);
      entriesLocal[12] = entryLocal;

			SetStyleEntry(ref entryLocal, 0, 0,
 				0, ThemeFont.Minor,
 				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.65, 0.35, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, null);
			entriesLocal[13] = entryLocal;

      // Slot 14 gets nothing beyond SetStyleEntry, and neither does slot 29.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      entriesLocal[14] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, null);
      entriesLocal[15] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, null);
      entriesLocal[16] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.75, 0.25, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, null);
      entriesLocal[17] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.35, 0.65, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
      entriesLocal[18] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[19] = entryLocal;

      // Slots 20 and 21 share one entry that carries only the two override flags.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride
        | StyleEntryModifier.AllowNoLineOverride);
			entriesLocal[20] = entriesLocal[21] = entryLocal;

       // Slot 22 matches slot 1, although here the text format is set before the line call rather
       // than after it.
       SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
      entriesLocal[22] = entryLocal;

			// Slot 23 passes null for the theme color and then sets the line brush to a fixed RGB
			// value.
			SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
				null, 0.35, 0.65, null,
				9525, LineCap.Round, null, null, null);
      // This line dereferences _lineProperties, so ApplyLineProperties must have created line
      // properties even though no color was given.
      entryLocal._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
      entriesLocal[23] = entryLocal;

       // Slot 24 has the largest text, with font size 14.
       SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 14d, };
      entriesLocal[24] = entryLocal;

      // Slot 25 resembles slot 7 but uses width 19050 and a trailing DashStyle.Dash argument,
      // which makes the line dashed.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
        StyleEntryModifier.None);
      entryLocal._lnRef._color = SchemeColor.CreateStyleColor(-1);
      ApplyLineProperties(ref entryLocal._spPr, SchemeThemeColors.PhColor, null, null, null,
        19050, LineCap.Flat, null, null, null, DashStyle.Dash);
      entriesLocal[25] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[26] = entryLocal;

      // Slot 27 has slot 4's colors, a Dark1 font with a Light1 fill. It uses a thin Text1 outline
      // with the 0.15 and 0.85 pair and has no body properties.
      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
        StyleEntryModifier.None);
      ApplyLineProperties(ref entryLocal._spPr,
        SchemeThemeColors.Text1, 0.15, 0.85, null,
        9525, null, null, null, null);
      entryLocal._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(
        SchemeThemeColors.Light1));
      entriesLocal[27] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
        StyleEntryModifier.None);
      entryLocal._defRPr = new TextFormat(true) { FontSize = 9d, };
      entriesLocal[28] = entryLocal;

      SetStyleEntry(ref entryLocal, 0, 0,
        0, ThemeFont.Minor,
        SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
      entriesLocal[29] = entryLocal;

      // The array is attached only after all 30 slots are filled, so the returned style never
      // holds a partly built table.
      result.styleEntries = entriesLocal;

      return result;
    }
	}
}
