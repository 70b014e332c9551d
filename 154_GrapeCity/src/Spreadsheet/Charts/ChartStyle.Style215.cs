/*
 * Builds one predefined chart style: a ChartStyle created with the number 215, a circular default
 * marker of size 6, and a table of 30 style entries. A single StyleEntry variable is passed by
 * reference to SetStyleEntry to start each entry. Its shape properties, text run format or text
 * body are then adjusted before it is stored at a fixed array index. Slots 5 and 6 receive the
 * same reference, as do slots 20 and 21, so each pair shares one entry. The array is attached to
 * the style and returned only after every slot from 0 to 29 is filled.
 */
#nullable enable
using System;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// A set of default formats for charts and chart elements.
	/// </summary>
	public partial class ChartStyle
	{
		/// <summary>
		/// Each call builds a new ChartStyle and a new entry array, and no state is kept between
		/// calls.
		/// </summary>
		private static ChartStyle CreateDefaultStyle21()
		{
			ChartStyle chartStyle = new ChartStyle(215);
			// Sets a circle of size 6 as the style's default marker, through the marker's fields
			// rather than constructor arguments.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// Every index from 0 to 29 is assigned below, some by sharing one entry between two
			// slots. Position matters, since the array is stored as is.
			StyleEntry[] array = new StyleEntry[30];
			// Starts null and is handed by reference to each SetStyleEntry call, which leaves in
			// it the entry that the following statements customise and store.
			StyleEntry styleEntry = null;
			// The text colour is Text1 with the two values 0.65 and 0.35. Across this method,
			// every colour given such a pair has the two values sum to 1, whether passed to
			// CreateThemeColorWithTransforms or to ApplyLineProperties (0.65+0.35, 0.15+0.85,
			// 0.75+0.25, 0.5+0.5, 0.05+0.95).
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Entry 0 is the only one whose run format sets Capitalization to All. Every other
			// text format here either sets None or leaves it unset.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			array[0] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Adds an outline in Text1 with width 15875.0, round caps and joins, a single line and
			// inset alignment, and passes null for the remaining optional arguments.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.25), new double?(0.75), null, new double?(15875.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Same size and kerning as entry 0, but with explicit no capitals, spacing 20 and
			// baseline 0.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 20,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			array[1] = styleEntry;
			// The two modifiers are combined with bitwise OR, so the enum is used as flags. Only
			// entries 2, 20 and 21 carry them.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			// Set after ApplyLineProperties, which receives _spPr by reference. This line
			// dereferences _spPr and so depends on that call leaving it non-null.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			// Entry 3 is text only, with a 0.75/0.25 Text1 colour and no shape properties set
			// here.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.75), new double?(0.25), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[3] = styleEntry;
			// The text colour is Background1 with every transform argument null, while the shape
			// fill below is Text1 at 0.5/0.5.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Background1, null, null, null, null, null, null)), StyleEntryModifier.None);
			// Creates the shape properties outright instead of going through ApplyLineProperties,
			// so this entry gets a fill but no line from this method.
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.5), new double?(0.5), null, null, null, null));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Entry 4 is the only entry given text body properties: horizontal text with no
			// rotation, wrapping, clipped overflow both ways, and centred anchoring.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// The left and right insets are twice the top and bottom ones (3.84 = 2 × 1.92).
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Overrides the fill reference's colour with the style colour made from -1. Entry 8
			// does the same, and the line-only entries 7, 9 and 25 apply the same override to the
			// line reference instead.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = new ShapeProperties(false);
			// The fill uses PhColor with only the third transform argument, 0.7, supplied. Entry 8
			// repeats this exact setup.
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, new double?(0.7), null, null, null));
			// The chained assignment stores one reference in both slot 6 and slot 5, so a later
			// change made through either slot affects both.
			array[5] = (array[6] = styleEntry);
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// num stays null and fills the nullable double arguments. In this call only the third
			// of them gets a value, 0.7, matching the fill transform on entries 5, 6 and 8.
			double? num = null;
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), num, num, new double?(0.7), new double?(28575.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[7] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, new double?(0.7), null, null, null));
			array[8] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Here all three nullable double arguments are null, and the width of 9525.0 is a
			// third of entry 7's 28575.0.
			num = null;
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), num, num, num, new double?(9525.0), new LineCap?(LineCap.Flat), null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[9] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Entry 10 pairs a 0.15/0.85 Text1 outline of width 9525.0 with 9-point text, and
			// passes null for cap, style, alignment and join.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.15), new double?(0.85), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			// Entry 11 combines a 0.65/0.35 Text1 outline with a Dark1 fill at 0.75/0.25.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), null, null, null, null));
			array[11] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[12] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[13] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entry 14 is stored exactly as SetStyleEntry leaves it, with no further changes. The
			// same holds for entries 20, 21 and 29.
			array[14] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, new double?(9525.0), new LineCap?(LineCap.Round), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[15] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Unlike entry 15, no width, cap, style, alignment or join is passed, only the Text1
			// pair 0.05/0.95.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.05), new double?(0.95), null, null, null, null, null, null, null, null, null, null, null);
			array[16] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[17] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Same arguments as entry 17, except that no line join is passed.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			array[18] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Baseline = 0.0
			};
			array[19] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 share one reference, like slots 5 and 6.
			array[21] = (array[20] = styleEntry);
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entry 23 repeats entry 17's arguments exactly.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.35), new double?(0.65), null, new double?(9525.0), null, null, null, new LineJoin?(LineJoin.Round), null, null, null, null, null);
			array[23] = styleEntry;
			// Entry 24 is the only one using ThemeFont.Major. It has the largest size here, 16,
			// explicitly non-bold and non-italic text, and spacing 50.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 16.0,
				Bold = false,
				Italic = false,
				Kerning = 1200,
				Capitalization = TextCaps.None,
				Spacing = 50,
				NormalizeHeight = false,
				Baseline = 0.0
			};
			array[24] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			num = null;
			// The line colour is PhColor with all three doubles null, width 15875.0 and flat caps.
			// No join is passed, unlike entries 7 and 9, which pass Round.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), num, num, num, new double?(15875.0), new LineCap?(LineCap.Flat), null, null, null, null, null, null, null, null);
			array[25] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Entry 27 has the same Light1 fill as entry 2, but with a 0.65/0.35 outline, no
			// modifier flags and no text format.
			ChartStyle.ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(0.65), new double?(0.35), null, new double?(9525.0), null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms(SchemeThemeColors.Text1, new double?(0.65), new double?(0.35), null, null, null, null)), StyleEntryModifier.None);
			// Spacing 20 and baseline 0 as in entry 1, but without entry 1's explicit None
			// capitalization and NormalizeHeight setting.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Spacing = 20,
				Baseline = 0.0
			};
			array[28] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The array is attached only once all 30 slots are filled, so the returned style never
			// holds a partly built table from this method.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
