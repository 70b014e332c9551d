/*
 * Builds chart style 226 as a fixed table of thirty style entries plus a default circle marker,
 * and returns it. One StyleEntry variable is passed by ref to SetStyleEntry with a font and a text
 * color. The block then adjusts that entry's line, fill, font and effect references, its shape
 * properties and its default text format before the reference is stored in a slot. Slots 5 and 6,
 * and slots 20 and 21, receive the same reference. The array is attached to the style only once,
 * after every slot from 0 to 29 has been assigned.
 */
#nullable disable
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Drawing.Effects;
using GrapeCity.CalcEngine;


namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
	{
		/// <summary>
		/// Each call constructs and returns a new ChartStyle; nothing here caches the result.
		/// </summary>
		private static ChartStyle BuildDefaultStyles23()
		{

			ChartStyle chartStyleExcel = new ChartStyle(226) ;

			// Thirty slots, indexes 0 to 29, and every one is assigned below; a slot that was
			// skipped would stay null in the returned table.
			StyleEntry[] entries = new StyleEntry[30];
			// Starts null and is handed to SetStyleEntry by ref, so that call can replace it; each
			// slot stores whatever reference entry holds at the store, so an entry's fields are
			// finished before its slot is written.
			StyleEntry entry = null;
			// 0
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				// The text format is assigned after SetStyleEntry, so it replaces any format that
				// call left on the entry.
				entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
			}
			entries[0] = entry;

			// 1
			{
				// Uses SchemeColor.CreateThemeColor directly rather than the
				// CreateThemeSchemeColor helper used by most entries; entry 24 does the same.
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				// Width 3175 is one third of the 9525 used by most line entries here; entry 22
				// repeats these exact line arguments.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175, (LineCap)2, (LineStyle)0, (PenAlignment)0, (LineJoin)1, null, null, null, null, null);
				entry._defRPr = new TextFormat(true) { FontSize = 8, Kerning = 1200, Capitalization = TextCaps.All, Spacing = ChartStyle.DEFAULT_GAP_WIDTH, NormalizeHeight = false, Baseline = 0.0 };
			}
			entries[1] = entry;

			// 2
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				entry._fillRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, (LineCap)2, (LineStyle)0, (PenAlignment)0, (LineJoin)1, null, null, null, null, null);
				// Writing _fill requires _spPr to be non-null here; ApplyLineProperties receives
				// _spPr by ref just before this.
				entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
				entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
			}
			entries[2] = entry;

			// 3
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
				// No ApplyLineProperties call in this entry, so a ShapeProperties is created
				// explicitly before _fill is written; entry 5 follows the same pattern.
				entry._spPr = new ShapeProperties(false);
				// Color index 12 with only the fourth transform argument set, to 0.7; the other
				// transform arguments are null.
				entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms((SchemeThemeColors)12, null, null, 0.7, null, null, null));
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			}
			entries[3] = entry;

			// 4
			{
				// Unlike the other entries, this one uses font value 2, passes a null text color
				// and sets the font reference color instead.
				SetStyleEntry(ref entry, 0, 0, 0, (ThemeFont)2, null, StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
				entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
				// Only the placeholder color is given and every optional line argument is null;
				// the fill on the next line is Light1.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
				entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.Light1));
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
				entry._bodyPr = CreateDefaultTextBody();
				// The default text body is created first so that AutoFit can be overwritten on it.
				entry._bodyPr.AutoFit = ChartDefaults.Rect;
			}
			entries[4] = entry;

			// 5, 6
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
				entry._spPr = new ShapeProperties(false);
				// A pattern brush from the LightUpwardDiagonal pattern and two theme colors,
				// Light1 then PhColor, in that argument order.
				entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeSchemeColor(SchemeThemeColors.Light1), CreateThemeSchemeColor(SchemeThemeColors.PhColor));
			}
			// Both slots hold one reference, so a later change made through either slot appears in
			// the other.
			entries[5] = entries[6] = entry;

			// 7
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
				entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
				// Width 34925 is the widest line in this table.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 34925, (LineCap)0, null, null, (LineJoin)1, null, null, null, null, null);
				// A new effect list with initial capacity 0 holding one outer shadow; assigning it
				// to _effects replaces any list already there.
				DynamicArray<Effect> dynamicArray = new DynamicArray<Effect>(0);
				OuterShadowEffect e = new OuterShadowEffect();
				// 2.6666666666666665 is 8/3; the same value is the glow radius in entry 13.
				e.Distance = 2.6666666666666665;
				e.Direction = 45.0;
				e.Alignment = RectAlignment.TopLeft;
				e.RotateWithShape = false;
				e._e = CreateThemeSchemeColor(SchemeThemeColors.PhColor);
				dynamicArray.Add(e);
				entry._spPr._effects = dynamicArray;
			}
			entries[7] = entry;

			// 8
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225, null, null, null, (LineJoin)1, null, null, null, null, null);
				entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
			}
			entries[8] = entry;

			// The marker is a separate field on the style, so setting it between entries 8 and 9
			// has no effect on the table.
			chartStyleExcel.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
			// 9
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, (LineCap)0, null, null, (LineJoin)1, null, null, null, null, null);
			}
			entries[9] = entry;

			// 10
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			}
			entries[10] = entry;

			// 11
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
				// Color index 13 with the first two transform arguments 0.35 and 0.65; the line
				// arguments match entries 18 and 27.
				entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms((SchemeThemeColors)13, 0.35, 0.65, null, null, null, null));
			}
			entries[11] = entry;

			// 12
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				// Dash style 2 is the only difference from entry 18; entry 17 has an identical
				// argument list, and entry 23 adds 0.5 after the dash style.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, (DashStyle)2, null, null, null, null);
			}
			entries[12] = entry;

			// 13
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, (LineJoin)1, null, null, null, null, null);
				DynamicArray<Effect> dynamicArray2 = new DynamicArray<Effect>(0);
				GlowEffect e2 = new GlowEffect();
				// Same value as the shadow distance in entry 7; the glow color is Light1.
				e2.Radius = 2.6666666666666665;
				e2.Color = CreateThemeSchemeColor(SchemeThemeColors.Light1);
				dynamicArray2.Add(e2);
				entry._spPr._effects = dynamicArray2;
			}
			entries[13] = entry;

			// 14
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				// Stored inside the block rather than after it; the result is the same, an entry
				// holding only what SetStyleEntry set.
				entries[14] = entry;
			}

			// 15
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				// The fourth argument, 0.25, takes the place of the 0.6 and 0.4 pair; entry 16
				// uses 0.1 and entry 25 uses 0.5 in that position.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.25, 9525, (LineCap)2, (LineStyle)0, (PenAlignment)0, (LineJoin)1, null, null, null, null, null);
			}
			entries[15] = entry;

			// 16
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				// Only the fourth argument is set; width, cap, join and dash are all null.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.1, null, null, null, null, null, null, null, null, null, null);
			}
			entries[16] = entry;

			// 17
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, (DashStyle)2, null, null, null, null);
			}
			entries[17] = entry;

			// 18
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
			}
			entries[18] = entry;

			// 19
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			}
			entries[19] = entry;

			// 20, 21
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				// Two slots share one entry that holds only the SetStyleEntry settings.
				entries[20] = entries[21] = entry;
			}

			// 22
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175, (LineCap)2, (LineStyle)0, (PenAlignment)0, (LineJoin)1, null, null, null, null, null);
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			}
			entries[22] = entry;

			// 23
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				// Same as entries 12 and 17 except for the extra 0.5 after the dash style.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, (DashStyle)2, 0.5, null, null, null);
			}
			entries[23] = entry;

			// 24
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				// At 15 this is the largest font size in the table; Spacing is the literal 100
				// here, while entry 1 uses DEFAULT_GAP_WIDTH.
				entry._defRPr = new TextFormat(true) { FontSize = 15, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 100, NormalizeHeight = false, Baseline = 0.0 };
			}
			entries[24] = entry;

			// 25
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				// Unlike entries 15 and 16, no line reference color is set before the line
				// properties.
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575, (LineCap)0, null, null, (LineJoin)1, null, null, null, null, null);
			}
			entries[25] = entry;

			// 26
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			}
			entries[26] = entry;

			// 27
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
				entry._lnRef._color = SchemeColor.CreateStyleColor(0);
				ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, null, null, null, null, null);
				// Color index 15 with only the first transform argument, 0.95; the line arguments
				// match entry 18.
				entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms((SchemeThemeColors)15, 0.95, null, null, null, null, null));
			}
			entries[27] = entry;

			// 28
			{
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
				entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
			}
			entries[28] = entry;

			// 29
			{
				// Entry 29 keeps only the SetStyleEntry settings, like entries 14, 20 and 21.
				SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			}
			entries[29] = entry;

			// The array is attached after all thirty slots are filled.
			chartStyleExcel.styleEntries = entries;

			return chartStyleExcel;
		}
	}
}
