/*
 * Builds one predefined chart style, numbered 252, by filling a 30-slot table of style entries in
 * a fixed order and attaching it, with a default marker, to a new ChartStyle. Each slot is built
 * the same way. SetStyleEntry first sets the shared entry variable's base font, color and
 * modifier. Optional steps then add line properties, a fill, effects, body properties or a text
 * format before the entry is stored at its index. Every call constructs a new ChartStyle.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing.Effects;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// The array length of 30 is the highest index written, 29, plus one. Slots 0 through 29
		/// are all assigned before the array is attached, so none is left null.
		/// </summary>
		private static ChartStyle BuildDefaultStyle13()
				{
					ChartStyle chartStyle = new ChartStyle(252);
					StyleEntry[] entries = new StyleEntry[30];
					// One reference is reused for every slot; it starts null and is passed by ref,
					// so SetStyleEntry can assign it before any field is touched. A slot stored
					// without a fresh SetStyleEntry call would share its object with the slot
					// stored before it.
					StyleEntry entry = null;
					// The two values given to CreateThemeColorWithTransforms add up to one here
					// (.65 and .35). The same holds for every pair passed to it or to
					// ApplyLineProperties in this method.
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					// Slot 0 differs from the plain 9-point text entries at slots 19, 22, 26 and
					// 28 only by Bold.
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200, Bold = true };
					entries[0] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					// _spPr is passed by ref, so ApplyLineProperties may assign it. In every slot,
					// fills and effects are set after this call, so they land on whatever value it
					// leaves. The trailing nulls pass nothing for the remaining line parameters.
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .25, .75, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[1] = entry;
					// Slot 2 and the shared slots 20 and 21 are the only entries built with
					// AllowNoFillOverride joined to AllowNoLineOverride by a bitwise or. Slot 2
					// alone also gets a Text1 outline and a Background1 fill.
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
					entry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.Background1 ) );
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[2] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .75, .25), StyleEntryModifier.None);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[3] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .65, .35), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .75, .25, null, null, null, null, null, null, null, null, null, null, null);
					entry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.Light1 ) );
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					// Slot 4 is the only entry given body properties, on top of a Dark1 outline, a
					// Light1 fill and 9-point text.
					entry._bodyPr = CreateDefaultTextProperties();
					entries[4] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					// Style color -1 goes on both the fill and the effect references here. Slot 6
					// repeats this slot, except that it leaves its effect reference color
					// untouched.
					entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
					entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 19050, null, null, null, null, null, null, null, null, null);
					// The pattern brush sets PhColor transformed by .2 and .8 against plain
					// PhColor. An inner shadow of radius 12 in PhColor follows.
					entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, .2, .8), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
					entry._spPr._effects = new DynamicArray<Effect> ( new Effect[] { new InnerShadowEffect() { Radius = 12, _e = SchemeColor.CreateThemeColor ( SchemeThemeColors.PhColor ) } } );
					entries[5] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 19050, null, null, null, null, null, null, null, null, null);
					entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, .2, .8), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
					entry._spPr._effects = new DynamicArray<Effect> ( new Effect[] { new InnerShadowEffect() { Radius = 12, _e = SchemeColor.CreateThemeColor ( SchemeThemeColors.PhColor ) } } );
					entries[6] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					// Slots 7, 9 and 25 share this shape: a line-reference color of style color -1
					// and a PhColor outline with square caps. Their widths are 28575, 9525 and
					// 19050, that is three, one and two times 9525. Only slot 25 leaves out the
					// round join.
					entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Square, null, null, LineJoin.Round, null, null, null, null, null);
					entries[7] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
					// Slot 8 fills with plain PhColor and outlines it in Light1 at 9525, the
					// narrowest width used in this method.
					entry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.PhColor ) );
					entries[8] = entry;
					// The default marker belongs to the style itself, not to a slot, so its place
					// among the slot assignments does not affect the array. It is a circle of size
					// 6.
					chartStyle.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Square, null, null, LineJoin.Round, null, null, null, null, null);
					entries[9] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85, null, 9525, null, null, null, null, null, null, null, null, null);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[10] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .50, .50, null, 9525, null, null, null, null, null, null, null, null, null);
					// Slot 11 is the only entry with a solid fill derived from Dark1 through
					// transforms (.75 and .25), outlined in Text1 with .50 and .50.
					entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
					entries[11] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
					entries[12] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .50, .50, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
					entries[13] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					// Slot 14 keeps only what SetStyleEntry supplies, as does slot 29 at the end.
					entries[14] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85, null, null, null, null, null, null, null, null, null, null, null);
					entries[15] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					// Slots 15 and 16 set a Text1 line color but pass no width. Slot 16 uses the
					// smallest first value in the method, .05 against .95.
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .05, .95, null, null, null, null, null, null, null, null, null, null, null);
					entries[16] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
					entries[17] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, null, null, null, null, null, null);
					entries[18] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[19] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
					// The chained assignment stores one object in both slots 20 and 21, so a later
					// change made through either slot shows in the other.
					entries[20] = entries[21] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[22] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
					entries[23] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .5, .5), StyleEntryModifier.None);
					// Slot 24 is the only 18-point format: bold, all caps, with Spacing taken from
					// DEFAULT_GAP_WIDTH and Baseline 0. Its text color uses the pair .5 and .5.
					entry._defRPr = new TextFormat ( true ) { FontSize = 18, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH, Baseline = 0 };
					entries[24] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Square, null, null, null, null, null, null, null, null);
					entries[25] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[26] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .50, .50, null, 9525, null, null, null, null, null, null, null, null, null);
					entry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.Light1 ) );
					entries[27] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35), StyleEntryModifier.None);
					entry._defRPr = new TextFormat ( true ) { FontSize = 9, Kerning = 1200 };
					entries[28] = entry;
					SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
					entries[29] = entry;
					// The array is attached only after all 30 slots are set. Apart from it and the
					// default marker, the method adds nothing else to the style it returns.
					chartStyle.styleEntries = entries;
					return chartStyle;
		}
	}
}
