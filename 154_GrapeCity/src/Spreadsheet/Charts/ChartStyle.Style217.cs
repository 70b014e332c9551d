/*
 * Builds the built-in chart style numbered 217 and returns it as a ChartStyle that holds 30 style
 * entries and a default marker. Each entry follows the same pattern. SetStyleEntry sets the shared
 * local `entry` by ref with font, text colour and override flags. Then come optional edits: line
 * properties, direct fill and effect writes, and a TextFormat for default text. The finished entry
 * is stored in its slot. The method is static and assembles a fresh style each time it runs,
 * attaching the entries array to the style only once all slots are filled.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts {
	public partial class ChartStyle {
		private static ChartStyle CreateDefaultStyle89() {
			ChartStyle style = new ChartStyle(217);
			// Holds exactly 30 slots, and every index from 0 to 29 is assigned below. Slots 20 and
			// 21 get the same object.
			StyleEntry[] entries = new StyleEntry[30];
			// Starts as null and is passed by ref to each SetStyleEntry call, which sets it before
			// any of its members are touched.
			StyleEntry entry = null;

			// Each pair of colour transform values used in this method adds up to 1, for example
			// 0.65 and 0.35 here, 0.25 and 0.75 below, and 0.2 and 0.8 in the pattern fill.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// This is the only 9-point text format marked bold. All the other 9-point formats
			// differ only in lacking Bold.
			entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
			entries[0] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// _spPr is passed by ref, so ApplyLineProperties can set or replace the shape
			// properties object that later lines in an entry write into. Null arguments leave
			// those line settings unspecified.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, (double)19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[1] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, (double)9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
				// The fill is written after ApplyLineProperties. That call takes _spPr by ref, so
				// a fill set earlier could land on an object the call then replaces.
				entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[2] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[3] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Only the colour and its two transform values are given here. Width, cap, dash,
			// alignment and join are all left null, unlike the neighbouring line entries.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
				entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			// The text body has to exist before its autofit can be set.
			entry._bodyPr = CreateDefaultTextBody();
			entry._bodyPr.AutoFit = ChartDefaults.Rect;
			entries[4] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				// These reference objects already exist after SetStyleEntry, since only their
				// colours are replaced here. The overrides must come after that call or it would
				// overwrite them.
				entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
				entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
			// This entry has no ApplyLineProperties call, so the shape properties object is
			// created explicitly before its fill and effects are written.
			entry._spPr = CreateSpPr();
				// The pattern brush takes two colours: PhColor with the 0.2/0.8 transform pair and
				// plain PhColor.
				entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowVertical, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
				// A new effect list is built rather than added to, so the inner shadow is the only
				// effect this entry carries.
				entry._spPr._effects = new DynamicArray<Effect>(0);
				entry._spPr._effects.Add(new InnerShadowEffect(){Radius = 12, Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)});
			entries[5] = entry;

			// Matches entry 5 except that the effect reference keeps the colour SetStyleEntry gave
			// it.
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			entry._spPr = CreateSpPr();
				entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowVertical, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
				entry._spPr._effects = new DynamicArray<Effect>(0);
				entry._spPr._effects.Add(new InnerShadowEffect(){Radius = 12, Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)});
			entries[6] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The line is 28575 wide here, against 9525 for entry 9 and 19050 for entry 25. Those
			// three entries otherwise share the PhColor line with a flat cap.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, (double)28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[7] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			entry._spPr = CreateSpPr();
				entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			entries[8] = entry;

			// Set marker default properties
			style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, (double)9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			entries[9] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, (double)9525, null, null, null, null, null, null, null, null, null);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[10] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, (double)9525, null, null, null, null, null, null, null, null, null);
			// Unlike the line, the fill is based on Dark1, with the 0.75/0.25 transform pair.
			entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			entries[11] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, (double)9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[12] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, (double)9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[13] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Gets only the base settings from SetStyleEntry, with no line, fill or text
			// overrides. Entry 29 is the same.
			entries[14] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);
			entries[15] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
			entries[16] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, (double)9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[17] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, (double)9525, null, null, null, null, null, null, null, null, null);
			entries[18] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[19] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
				StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// One object fills both slots, so any later change made through either slot is seen
			// through the other.
			entries[20] = entries[21] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[22] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, (double)9525, null, null, null, LineJoin.Round, null, null, null, null, null);
			entries[23] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
			// The largest text in the style, at 18 points, bold and all capitals. Spacing reuses
			// DEFAULT_GAP_WIDTH and Baseline is set to 0 explicitly.
			entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH, Baseline = 0 };
			entries[24] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, (double)19050, LineCap.Flat, null, null, null, null, null, null, null, null);
			entries[25] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[26] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// The same line settings as entry 11, but with a plain Light1 fill instead of a
			// transformed Dark1 fill.
			ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, (double)9525, null, null, null, null, null, null, null, null, null);
				entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entries[27] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			entries[28] = entry;

			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			entries[29] = entry;

			// The array is attached only after every slot has been assigned, so the returned style
			// never holds a partly filled entry list.
			style.styleEntries = entries;
			return style;
		}

	}
}
