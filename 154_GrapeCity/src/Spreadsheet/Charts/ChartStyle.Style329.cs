/*
 * Builds one built-in chart style, numbered 329, as a fixed table of thirty style entries plus a
 * default circle marker of size 6. One method fills the table by calling SetStyleEntry on a single
 * working variable. It then adds line, fill, text-run or text-body settings to the entry that
 * variable holds and stores it in the next array slot. ApplyLineProperties and
 * CreateThemeColorWithTransforms supply the line settings and derived theme colors. The finished
 * array becomes the style's styleEntries, so each setting is found by its array index.
 */
using System;
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;
namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a style of chart.
	/// </summary>
	public partial class ChartStyle
	{
		#region defaultstyle
		/// <summary>
		/// Static and parameterless, so each call builds a new ChartStyle from constants alone;
		/// colors are stored as theme color references such as Text1, Dark1, Light1 and PhColor
		/// rather than concrete values.
		/// </summary>
		private static ChartStyle BuildDefaultStyles12()
		{
			ChartStyle chartStyle = new ChartStyle(329);
			// The default marker is set directly through its fields; none of the entries below set
			// a marker of their own.
			chartStyle.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// Thirty slots, indices 0 to 29, and every one is assigned below; two pairs (5 and 6,
			// 20 and 21) get one shared object each, so no slot is left null.
			var entries = new StyleEntry[30];
			// Despite its name, this is the working entry: each SetStyleEntry call receives it by
			// ref, and the entry it leaves there is configured by the following lines and then
			// stored. Starting at null means the first call gets no earlier entry.
			StyleEntry empty = null;
			// Used only for the text-body insets of entry 4.
			UnitConverter unitConverter = UnitConverter.DefaultInternal;
			// Entry 0 is a text-only entry with no theme font and a Text1 color with the transform
			// values 0.65 and 0.35. In every call here that passes two such values they add up to
			// 1, as in 0.65 + 0.35, 0.25 + 0.75 and 0.15 + 0.85.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			// Capitalization All makes this the only entry set to all caps; entry 1 sets
			// Capitalization to None explicitly rather than leaving it unset.
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			entries[0] = empty;
			// Entry 1 combines the text color with a Text1 line whose call passes cap, dash style,
			// alignment and join explicitly, where many later calls leave those arguments null.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.25, 0.75, null, new double?(9575.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Spacing 20 with Baseline 0 and NormalizeHeight false; entries 19, 24 and 28 repeat
			// Spacing and Baseline but leave NormalizeHeight unset.
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 20,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			entries[1] = empty;
			// Entry 2 is one of only two entry objects flagged AllowNoFillOverride and
			// AllowNoLineOverride, the other being the one shared by slots 20 and 21; all other
			// entries use None.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Assigned after ApplyLineProperties, which receives _spPr by ref and so may replace
			// that object; setting the fill first could leave it on an object the entry no longer
			// points to. Entries 4, 8, 11 and 27 keep the same order.
			empty._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[2] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[3] = empty;
			// Entry 4 uses Dark1 for both text and line, and its line call sets only the color and
			// transforms, leaving width, cap and join null.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Dark1), 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			empty._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Only entry 4 gets text body properties: no rotation, clipped overflow in both
			// directions, wrapping on, horizontal text and a centered anchor.
			empty._bodyPr = new TextBodyProperties();
			empty._bodyPr.Rotation = 0.0;
			empty._bodyPr.SpaceFirstLastParagraph = true;
			empty._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			empty._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			empty._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			empty._bodyPr.WrapText = true;
			// Left and right insets (36576) are twice the top and bottom insets (18288) before
			// conversion, so the text box gets twice as much horizontal padding as vertical.
			empty._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576L);
			empty._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288L);
			empty._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576L);
			empty._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288L);
			empty._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			empty._bodyPr.AnchorCentered = new bool?(true);
			empty._bodyPr.AutoFit = global::ChartDefaults.Rect;
			entries[4] = empty;
			// Entry 5 is the gradient-filled entry that is stored in both slot 5 and slot 6.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// The fill reference color is built with CreateStyleColor(-1); entries 7, 9 and 25 do
			// the same for their line reference, and entry 8 for both.
			empty._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			GradientBrush gbrush = new GradientBrush();
			// Three stops are listed with positions 51700, 0 and 100000, in that array order and
			// not sorted by position. Both end positions use plain PhColor, and the stop at 51700
			// uses PhColor with the transforms 0.6 and 0.4.
			gbrush.GradientStops = new SchemeGradientStop[]
			{
				new SchemeGradientStop(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 51700),
				new SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor), 0),
				new SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor), 100000)
			};
			// Angle 90 and Scaled false complete the brush before it is attached to the shape
			// properties.
			gbrush.Angle = 90.0;
			gbrush.Scaled = false;
			// Replaces whatever shape properties SetStyleEntry left on the entry with a fresh
			// object from CreateSpPr, so the gradient is this entry's only shape setting; no
			// ApplyLineProperties call is made here.
			empty._spPr = CreateSpPr();
			empty._spPr._fill = gbrush;
			// Both slots hold the same object, so a change made through entries[5] also shows
			// through entries[6]. The sharing stays limited to these two slots only if the next
			// SetStyleEntry call leaves a different object in the variable.
			entries[5]= entries[6] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			empty._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Entry 7's line uses PhColor with a single value, 0.7, in the third transform
			// argument instead of a pair. Its width of 28575 is the largest in the table, and it
			// has a flat cap and a round join.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, 0.7, new double?(28575.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[7] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
			empty._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			empty._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Entry 8 gives both a PhColor line and a solid PhColor fill, so the outline and the
			// fill use one theme color.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			empty._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
			entries[8] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			empty._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Entry 9 matches entry 7 except for a width of 9525 and no transform value; both have
			// flat caps and round joins.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, new double?(9525.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[9] = empty;
			// Entry 10 pairs the Text1-derived text color with a Text1 line at 0.15 and 0.85 and
			// sets no cap, style, alignment or join.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[10] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			// Entry 11 fills with Dark1 under the same 0.65 and 0.35 pair that its Text1 line
			// uses.
			empty._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
			entries[11] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entries 12, 13 and 23 differ only in their transform pair and otherwise share a
			// round-joined Text1 line of width 9525. Entries 12 and 23 use 0.35 and 0.65, while
			// entry 13 uses 0.65 and 0.35.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.35, 0.65, null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[12] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[13] = empty;
			// Entries 14 and 29 come straight from SetStyleEntry with nothing added; so does the
			// entry shared by slots 20 and 21, apart from its modifier flags.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			entries[14] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entries 15 and 16 share the Text1 line at 0.05 and 0.95, but only entry 15 sets the
			// width, cap, style, alignment and join.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.05, 0.95, null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[15] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
			entries[16] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entry 17 uses a width of 25400 with the only square cap in the table.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.65, 0.35, null, new double?(25400.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Center), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[17] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.35, 0.65, null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			entries[18] = empty;
			// Entries 19 and 28 are identical: a Text1 color at 0.65 and 0.35, no theme font, and
			// size 9 with Spacing 20 and Baseline 0.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Spacing = 20,
				Baseline = 0.0
			};
			entries[19] = empty;
			// The entry left by this call, carrying both override flags, is stored unchanged in
			// slots 20 and 21, which therefore share one object.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			entries[21]= entries[20] = empty;
			// Entries 3, 22 and 26 match each other exactly: plain size-9 text entries with no
			// line or fill.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[22] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.35, 0.65, null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			entries[23] = empty;
			// Entry 24 is the only one using the major theme font, with a Text1 color at 0.5 and
			// 0.5 and bold size-14 text, against size 9 in every other text format here.
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Major, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 14.0,
				Bold = true,
				Italic = false,
				Kerning = 1200,
				Spacing = 20,
				Baseline = 0.0
			};
			entries[24] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			empty._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Entry 25 follows the pattern of entries 7 and 9, using PhColor with a width of 15875
			// and a flat cap but no join.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.PhColor), null, null, null, new double?(15875.0), new LineCap?(LineCap.Flat), null, null, null, null, null, null, null, null);
			entries[25] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			entries[26] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entry 27 repeats entry 2's Text1 line at 0.15 and 0.85 with width 9525 and its
			// Light1 fill. It differs in having no text format, no cap, style, alignment or join,
			// and no override flags.
			ApplyLineProperties(ref empty._spPr, new GrapeCity.Core.SchemeThemeColors?(GrapeCity.Core.SchemeThemeColors.Text1), 0.15, 0.85, null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			empty._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
			entries[27] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.None, new GrapeCity.Core.SchemeColor?(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
			empty._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Spacing = 20,
				Baseline = 0.0
			};
			entries[28] = empty;
			SetStyleEntry(ref empty, 0, 0, 0, ThemeFont.Minor, new GrapeCity.Core.SchemeColor?(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			entries[29] = empty;
			// The array is stored as is, so editing entry 5 or 20 through styleEntries also
			// changes entry 6 or 21, which hold the same objects.
			chartStyle.styleEntries = entries;
			return chartStyle;
		}
		#endregion
	}
}
