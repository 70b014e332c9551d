/*
 * Builds chart style 257 as a 30-slot table of style entries that is filled section by section
 * through one reused `entry` variable. Most sections pass `entry` by ref to SetStyleEntry with a
 * theme font and a font color, then may attach line or shape properties, a default text-run
 * format, or body properties, and store the result in the next array slot. ApplyLineProperties
 * also takes `_spPr` by ref, so any later direct write to `_spPr._fill` must come after that call.
 * Slots 5 and 6, and slots 20 and 21, hold the same entry object. The finished array is attached
 * to the style, which is then returned.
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
		/// Takes no input and returns a newly built ChartStyle on each call; its section labels
		/// (Style 1 to Style 30) map to array indexes 0 to 29.
		/// </summary>
		private static ChartStyle CreateDefaultStyle58()
		{
			ChartStyle style = new ChartStyle(257);
			// The length of 30 matches the thirty slots assigned below; any slot left unassigned
			// would stay null.
			StyleEntry[] entries = new StyleEntry[30];
			// Starts as null, so the first SetStyleEntry call must leave a usable object here,
			// because `_defRPr` is written right after it.
			StyleEntry entry = null;

			// Style 1
			SetStyleEntry(ref entry,
				0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				 StyleEntryModifier.None);

			// Bold, all-caps 9 pt text; a Kerning of 1200 follows the DrawingML convention of
			// hundredths of a point, so kerning applies from 12 pt type upward.
			entry._defRPr = new TextFormat(true)
			{
				Bold = true,
				FontSize = 9D,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			entries[0] = entry;

			// Style 2
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				StyleEntryModifier.None);

			// Adds a Light1 outline 12700 EMUs wide (12700 EMUs make one point, so 1 pt) with a
			// flat cap, inset pen and round join.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.05,
				null,
				0.54,
				12700D,
				LineCap.Flat,
				LineStyle.Single,
				PenAlignment.Inset,
				LineJoin.Round,
				null, null, null, null, null);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[1] = entry;



			// Style 3
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.None);

			// A gradient fill is built here and assigned to `_spPr` whole, replacing whatever
			// SetStyleEntry left in that field, rather than going through ApplyLineProperties.
			ShapeProperties gradientShape = new ShapeProperties(false);
			// The rectangle insets are in thousandths of a percent, so 50000 means 50% from every
			// edge; with the circle path shade this places the gradient's focus at the center.
			gradientShape._fill = new GradientBrush(
				new Rectangle(50000D, 50000D, 50000D, 50000D),
				new SchemeGradientStop[]
				{
					new SchemeGradientStop(
						CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
						0
						),
					new SchemeGradientStop(
						CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null),
						100000
						)
				})
			{
				// Both stops use Dark1 with different transform values, positioned at 0 and 100000
				// (0% and 100%).
				TileFlipMode = TileFlipMode.None,
				PathShadeType = PathShadeType.Circle,
				RotateWithShape = true
			};
			entry._spPr = gradientShape;

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 10D,
				Kerning = 1200,
			};
			entries[2] = entry;



			// Style 4
			SetStyleEntry(ref entry,
				0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				 StyleEntryModifier.None);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[3] = entry;


			// Style 5
			SetStyleEntry(ref entry,
				0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
				 StyleEntryModifier.None);
			// The only entry given a plain solid Light1 fill and, just below, default body
			// properties.
			entry._spPr = new ShapeProperties(false)
			{
				_fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1))
			};

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			// This is the only section that sets `_bodyPr`.
			entry._bodyPr = CreateDefaultTextProperties();
			entries[4] = entry;



			// Style 6
			SetStyleEntry(ref entry,
				0,
				3,
				3,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			// Entries built with the 3, 3 arguments override the color of their fill or line
			// references. This one replaces the fill reference color with a style color built from
			// -1.
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// The Style 7 slot receives this same object as well, so a later change made through
			// either index affects both.
			entries[5] = entry;

			// Style 7
			entries[6] = entry;


			// Style 8
			SetStyleEntry(ref entry,
				0,
				3,
				3,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);

			// Only the line reference color is overridden here, not the fill reference color,
			// unlike the previous entry.
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

			// A 34925 EMU line (2.75 pt) with a round cap and round join, colored from PhColor
			// instead of a fixed theme color.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.PhColor,
				null,
				null,
				null,
				34925D,
				LineCap.Round,
				null,
				null,
				LineJoin.Round,
				null, null, null, null, null);
			entries[7] = entry;



			// Style 9
			SetStyleEntry(ref entry,
				0,
				3,
				3,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			// Overrides both the line and fill reference colors, combining the changes made in the
			// two previous entries.
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// A thinner 9525 EMU outline (0.75 pt) in PhColor.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525D, null, null, null, LineJoin.Round, null, null, null, null, null);

			entries[8] = entry;



			// Style 10
			style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
			// The circle marker of size 6 assigned just above is stored on the style itself, not
			// on this entry, so its position among the entry sections makes no difference.
			SetStyleEntry(ref entry, 0,	3,	3,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525D, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);

			entries[9] = entry;


			// Style 11
			SetStyleEntry(ref entry,
				0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				 StyleEntryModifier.None);

			// A 0.75 pt Light1 outline that sets only color values and width, leaving cap, style,
			// alignment and join as null.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				9525D,
				null, null, null, null, null, null, null, null, null);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[10] = entry;


			// Style 12
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				9525D,
				null, null, null, null, null, null, null, null, null);
			// Writes `_fill` into the `_spPr` that ApplyLineProperties just filled in. Placing
			// this line before that call could find `_spPr` null or have the fill replaced.
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			entries[11] = entry;


			// Style 13
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			// Same outline as the previous entry, but with DashStyle.RoundDash passed in the
			// dash-style position.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				9525D,
				null,
				null,
				null,
				null,
				DashStyle.RoundDash,
				null, null, null, null);
			entries[12] = entry;


			// Style 14
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				null,
				9525D,
				LineCap.Flat,
				LineStyle.Single,
				PenAlignment.Inset,
				LineJoin.Round,
				null, null, null, null, null);
			entries[13] = entry;


			// Style 15
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			entries[14] = entry;



			// Style 16
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);

			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.1,
				9525D,
				LineCap.Flat,
				LineStyle.Single,
				PenAlignment.Inset,
				LineJoin.Round,
				null, null, null, null, null);
			entries[15] = entry;



			// Style 17
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			// Passes null for the width, unlike most neighboring outlines, and a third color value
			// of 0.05.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.05,
				null,
				null, null, null, null, null, null, null, null, null);

			entries[16] = entry;



			// Style 18
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			// Round-dashed Light1 outline with no explicit width.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				null,
				null,
				null,
				null,
				null,
				DashStyle.RoundDash,
				null, null, null, null);

			entries[17] = entry;


			// Style 19
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				null,
				null, null, null, null, null, null, null, null, null);

			entries[18] = entry;


			// Style 20
			SetStyleEntry(ref entry,
				0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				 StyleEntryModifier.None);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[19] = entry;


			// Style 21 and 22
			SetStyleEntry(ref entry,
				 0,
				 0,
				 0,
				 ThemeFont.Minor,
				 SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				 StyleEntryModifier.None);
			// Both slots reference one object, so they cannot be styled separately without
			// building a second entry.
			entries[20] = entries[21] = entry;


			// Style 23
			SetStyleEntry(ref entry,
				0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				 StyleEntryModifier.None);

			// 1 pt (12700 EMU) Light1 outline with flat cap, inset pen and round join, together
			// with 9 pt text.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				12700D,
				LineCap.Flat,
				LineStyle.Single,
				PenAlignment.Inset,
				LineJoin.Round,
				null, null, null, null, null);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[22] = entry;


			// Style 24
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
				StyleEntryModifier.None);
			// Uses Light1 as the font color, while the neighboring Minor-font entries use Text1.
			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				9525D,
				LineCap.Flat,
				LineStyle.Single,
				PenAlignment.Inset,
				LineJoin.Round,
				null, null, null, null, null);
			entries[23] = entry;



			// Style 25
			SetStyleEntry(ref entry,
				 0,
				 0,
				 0,
				 ThemeFont.Major,
				 CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null),
				 StyleEntryModifier.None);


			// A single outer shadow applied to this entry's text.
			var fx = new Effect[]
			{
				 new OuterShadowEffect()
				 {
					// The radius is written as a fraction (about 5.33) rather than a rounded
					// constant.
					Radius = 16D / 3D,
					Distance = 4D,
					Direction = 90D,
					Alignment = RectAlignment.Top,
					RotateWithShape = false,
					Color = ApplyColorTransforms(SchemeColor.CreatePresetColor(35), null, null, 0.4, null, null, null)
				 }
			};

			// The largest text in the table: 16 pt bold, with Baseline 0 and Spacing 100.
			entry._defRPr = new TextFormat(true)
			{
				FontSize = 16D,
				Kerning = 1200,
				Bold = true,
				Baseline = 0.0D,
				Spacing = 100
			};
			// The effects are attached after the initializer, wrapped in a DynamicArray built from
			// the array above.
			entry._defRPr.Effects = new DynamicArray<Effect>(fx);

			entries[24] = entry;



			// Style 26
			SetStyleEntry(ref entry,
				  0,
				  0,
				  0,
				  ThemeFont.Minor,
				  SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				  StyleEntryModifier.None);
			// Overrides the line reference color, then gives a 19050 EMU (1.5 pt) round-capped
			// PhColor line.
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.PhColor,
				null,
				null,
				null,
				19050D,
				LineCap.Round,
				null, null, null, null, null, null, null, null);
			entries[25] = entry;



			// Style 27
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[26] = entry;


			// Style 28
			SetStyleEntry(ref entry,
				 0,
				 0,
				 0,
				 ThemeFont.Minor,
				 SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				 StyleEntryModifier.None);

			ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1,
				0.95,
				null,
				0.54,
				9525D,
				null, null, null, null, null, null, null, null, null);
			// As with the twelfth entry, the solid Light1 fill is written after
			// ApplyLineProperties so it lands on the `_spPr` that call produced.
			entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = entry;


			// Style 29
			SetStyleEntry(ref entry,
				0,
				0,
				0,
				ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null),
				StyleEntryModifier.None);

			entry._defRPr = new TextFormat(true)
			{
				FontSize = 9D,
				Kerning = 1200,
			};
			entries[28] = entry;


			// Style 30
			SetStyleEntry(ref entry,
				 0,
				 0,
				 0,
				 ThemeFont.Minor,
				 SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
				 StyleEntryModifier.None);
			// The last entry carries only what SetStyleEntry sets, with no line, fill or text
			// overrides.
			entries[29] = entry;

			// The entry table is attached only after every slot has been filled.
			style.styleEntries = entries;
			return style;
		}
	}
}
