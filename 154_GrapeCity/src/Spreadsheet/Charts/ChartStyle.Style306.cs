/*
 * Builds one built-in chart style, numbered 306, as a static factory on the partial ChartStyle
 * class. It fills a 30-slot StyleEntry array one slot at a time. Each slot starts from
 * SetStyleEntry with the minor theme font, a text color and override flags, and is then refined
 * with ApplyLineProperties, solid fills, default run formatting or text body settings. A single
 * local variable carries each entry from setup into its slot, so the calls for one slot must run
 * between its SetStyleEntry call and its array store. The finished array and a circle marker are
 * attached to the new style, which is returned.
 */
using System;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;

using Core = GrapeCity.Core;
using Doc = GrapeCity.Spreadsheet;
using Drw = GrapeCity.Spreadsheet.Drawing;
using Cht = GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new ChartStyle with id 306 whose entries are all built here; no input is read,
		/// so every call yields an equivalent style.
		/// </summary>
		static ChartStyle CreateDefaultStyle51() {
			var R = new ChartStyle(306);
			// Markers default to a circle of size 8.
			R.defaultMarker = new MarkerLayout { _symbol=MarkerStyle.Circle, _size=8 };
			// All 30 slots, indices 0 through 29, are assigned below, including 5 and 8 through
			// computed indices, so no slot is left null.
			var s = new StyleEntry[30];
			// E is passed by reference to SetStyleEntry for every slot and then stored. Whatever
			// SetStyleEntry leaves in E is what the following lines edit.
			StyleEntry E = null;
			// Slot 0 pairs the Text1 color, with transforms 0.65 and 0.35, with 9-point text set
			// to TextCaps.All.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Kerning is 1200 here and in every other default run format in this method.
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200, Capitalization=TextCaps.All };
			s[0] = E;


			// Slot 1 uses the same text color as slot 0 but spells out each run field: not bold,
			// no caps, spacing 0, baseline 0.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Bold=false, Kerning=1200, Capitalization=TextCaps.None, Spacing=0, NormalizeHeight=false, Baseline=0d };
			s[1] = E;


            // Slot 2 is one of the two entries, with slots 20 and 21, that carry both
            // AllowNoFillOverride and AllowNoLineOverride. All other slots use None.
            SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// The fill is written onto the _spPr that ApplyLineProperties just received by
			// reference, so this line must follow that call.
			E._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			s[2] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			s[3] = E;


			// Slot 4 is the only entry whose text body properties are set field by field instead
			// of through CreateTextBodyProperties.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			// _spPr is built explicitly here because no ApplyLineProperties call comes before the
			// fill is set on it.
			E._spPr = new ShapeProperties(false);
			E._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			E._bodyPr = new TextBodyProperties();
			E._bodyPr.Rotation = 0.0;
			E._bodyPr.SpaceFirstLastParagraph=true;
			E._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			E._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			E._bodyPr.VerticalText = TextOrientation.Horizontal;
			E._bodyPr.WrapText = true;
			// Left and right insets are twice the top and bottom ones: 3.84 = 2 × 1.92.
			E._bodyPr.InsetLeft = 3.84;
			E._bodyPr.InsetTop= 1.92;
			E._bodyPr.InsetRight = 3.84;
			E._bodyPr.InsetBottom= 1.92;
			E._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			E._bodyPr.AnchorCentered = true;
			// AutoFit takes the shared ChartDefaults.Rect value.
			E._bodyPr.AutoFit = ChartDefaults.Rect;
			s[4] = E;


			{
				// Slots 5 through 9 all start from the Dark1 color and set a style color of -1 on
				// either the fill reference or the line reference.
				SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
				// Only the fill reference gets the -1 style color here; slot 7 sets it on the line
				// reference instead.
				E._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
				E._spPr = new ShapeProperties(false);
				E._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
				// 8-3 is index 5, so slots 5 and 6 hold the same object, and a later change
				// through one slot is seen through the other.
				s[8-3] = s[6] = E;
			}
			{
				SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
				// Slot 7 draws a PhColor line with width 38100 and flat caps, the widest line in
				// this style.
				E._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
				ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 38100.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
				s[7] = E;
			}
			{
				SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
				E._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
				// 2*4 is index 8. This entry sets only the line color and width and leaves cap,
				// join and dash as null.
				ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, null, null, null, 9525.0, null, null, null, null, null, null, null, null, null);
				s[2*4] = E;
			}
			{
				SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
				E._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
				ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
				s[9] = E;
			}


			// Slot 10 combines the transformed Text1 text color with a thin Text1 line at
			// transforms 0.15 and 0.85, the same pair used in slots 1, 2, 15 and 22.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			s[10] = E;


			// In each line transform pair used here, the two values add to 1, for example 0.5 +
			// 0.5 or 0.05 + 0.95.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// As in slot 2, the fill is set only after ApplyLineProperties has supplied _spPr.
			E._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			s[11] = E;


			// Slots 12 and 17 are built with identical arguments: a dashed Text1 line with
			// transforms 0.5 and 0.5.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			s[12] = E;


			// Slot 13 differs from slot 12 only by using a round join instead of a dash style.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			s[13] = E;


			// Slots 14 and 29 keep only what SetStyleEntry provides, with no line, fill or text
			// changes.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s[14] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			s[15] = E;


			// Slot 16 has the lightest line transform in this style, 0.05 and 0.95.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			s[16] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
			s[17] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			s[18] = E;


			// Slots 19 and 24 take their text body from CreateTextBodyProperties and differ in
			// font size: 9 here, 20 in slot 24.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			E._bodyPr = CreateTextBodyProperties();
			s[19] = E;


			// One entry object fills both slots 20 and 21, so editing either slot affects both.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			s[20] = s[21] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			s[22] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			s[23] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// The 20-point size makes slot 24 the only large text in this style; all other default
			// run formats are 9 points.
			E._defRPr = new TextFormat(true) { FontSize=20.0, Bold=false, Kerning=1200, Capitalization=TextCaps.None, Spacing=0, NormalizeHeight=false, Baseline=0d };
			E._bodyPr = CreateTextBodyProperties();
			s[24] = E;


			// Slot 25 follows the pattern of slot 7 with half its width, 19050 instead of 38100,
			// and no join.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			E._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, null, null, null, null, null);
			s[25] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			s[26] = E;


			// Slot 27 uses a Light1 fill, where slots 2 and 11 use Background1 and transformed
			// Dark1.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref E._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
			E._spPr._fill = new SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
			s[27] = E;


			// Slots 26 and 28 are built with identical arguments.
			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			E._defRPr = new TextFormat(true) { FontSize=9.0, Kerning=1200 };
			s[28] = E;


			SetStyleEntry(ref E, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
			s[29] = E;

			// The array is attached only after every slot is filled, so the style is never
			// returned with a partial entry table.
			R.styleEntries = s;
			return R;
		}
	}
}
