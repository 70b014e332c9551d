/*
 * Builds one complete chart style: a ChartStyle tagged with the number 278, a circular default
 * marker, and a fixed array of thirty style entries. Each entry pairs a font, a text colour, an
 * outline, a fill, effects and text-body settings. The single static builder fills the entries in
 * index order from 0 to 29. It reuses one local variable that is handed to SetStyleEntry by
 * reference before each slot, then shapes that slot through ApplyLineProperties, direct field
 * writes, and the CreateSpPr, CreateTextBodyProperties and CreateThemeColorWithTransforms helpers.
 * The finished array is stored on the style just before it is returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts {
	public partial class ChartStyle {
		#region Helper functions

		/// <summary>
		/// Takes no arguments and builds a fresh ChartStyle and a fresh thirty-slot array on each
		/// call.
		/// </summary>
		private static ChartStyle BuildDefaultStyle10()
		{
			// The value 278 goes straight to the constructor, and no entry below refers to it
			// again.
			var chartStyle = new ChartStyle(278);
			chartStyle.defaultMarker = new MarkerLayout()
			{
				_symbol = MarkerStyle.Circle,
				_size = 6,
			};
			// The thirty slots are indexed by position. Every index from 0 to 29 is assigned
			// below, with some slots sharing an object, so the array length and the assignments
			// must stay in step or a slot is left null.
			var styleEntries = new StyleEntry[30];
			// Starts null and is passed by reference to SetStyleEntry, so whatever that call
			// leaves here is what the next slot receives.
			StyleEntry styleEntry = null;
			// One converter turns the fixed EMU distances below into pixel values, so the insets
			// and the shadow radius follow its resolution rather than being hard-coded pixels.
			var converter = UnitConverter.DefaultInternal;

			// Each shaded colour here passes a pair of numbers that add up to one, such as 0.65
			// and 0.35 here, or 0.15 and 0.85, 0.75 and 0.25, 0.05 and 0.95, or 0.5 and 0.5
			// elsewhere. Keep that pairing when changing a shade.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Bold = true,
				Kerning = 1200,
			};
			styleEntries[0] = styleEntry;

			// Differs from slot 0 only in its text format: not bold, all caps, spacing 120, no
			// height normalisation and a zero baseline.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Bold = false,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = 120,
				NormalizeHeight = false,
				Baseline = 0,
			};
			styleEntries[1] = styleEntry;

			// The only entry built with both override flags; every other slot passes
			// StyleEntryModifier.None.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// The fill is written afterwards into the same _spPr, so this call must leave a
			// non-null shape-properties object behind.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styleEntries[2] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styleEntries[3] = styleEntry;

			// Uses Dark1 and Light1 instead of Text1 and Background1, and passes null for every
			// line setting except the colour and its two shade numbers.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			// Only slot 4 gets a hand-built text body; slots 19 and 24 take theirs from
			// CreateTextBodyProperties instead.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// There are 914400 EMUs per inch, so 36576 EMUs is 0.04 inch and 18288 is 0.02 inch.
			// At 96 DPI the side insets come to about 3.84 pixels and the top and bottom insets to
			// about 1.92.
			styleEntry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576L);
			styleEntry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288L);
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = true;
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			styleEntries[4] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// This slot gets the pattern fill. Its fill and effect colour references receive the
			// value -1, and its fill and shadow are built on a fresh CreateSpPr object rather than
			// through ApplyLineProperties.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			// The effect list starts empty and gets one inner shadow. 114300 EMUs is 0.125 inch,
			// so the radius is 12 pixels at 96 DPI.
			var effects = new DynamicArray<Effect>(0);
			var effect = new InnerShadowEffect();
			effect.Radius = converter.EmusToPixelsFP(114300L);
			effect._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
			effects.Add(effect);
			styleEntry._spPr._effects = effects;
			// Slots 5 and 6 hold the same object, so a later change made to one through the array
			// also shows up in the other.
			styleEntries[5] = styleEntries[6] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// If read as EMUs like the insets, 28575 is 2.25 points, three times the 9525 (0.75
			// point) width that most outlines here use.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styleEntries[7] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// This outline gets only a width and the Light1 colour; the PhColor solid fill is
			// added after it.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			styleEntries[8] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
			styleEntries[9] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Brush.Empty sets an explicit empty fill. Slots without a fill line keep whatever
			// _fill ApplyLineProperties or SetStyleEntry left in place.
			styleEntry._spPr._fill = Brush.Empty;
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styleEntries[10] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Uses the same outline shade pair as slots 13 and 27 (0.65 and 0.35), but also adds a
			// Text1 solid fill shaded with the 0.75 and 0.25 pair.
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null));
			styleEntries[11] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[12] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[13] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Gets a CreateSpPr object with a Light1 fill and no outline call; slot 29 repeats
			// this exactly.
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntries[14] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[15] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[16] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[17] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[18] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			// The text body is the only difference between this slot and slots 22, 26 and 28,
			// which share its colour and text format.
			styleEntry._bodyPr = CreateTextBodyProperties();
			styleEntries[19] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slots 20 and 21 share one object that carries only what SetStyleEntry gives it.
			styleEntries[20] = styleEntries[21] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styleEntries[22] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntries[23] = styleEntry;

			// Font size 18 is twice the size 9 used by every other text format in this array, and
			// this is the only entry that is both bold and all caps at that size.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.50, 0.50, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 18,
				Bold = true,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = DEFAULT_GAP_WIDTH,
				Baseline = 0,
			};
			styleEntry._bodyPr = CreateTextBodyProperties();
			styleEntries[24] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The only dashed outline: round dots with round caps, 19050 wide, which is 1.5 points
			// if read as EMUs.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
			styleEntries[25] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styleEntries[26] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntries[27] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9,
				Kerning = 1200,
			};
			styleEntries[28] = styleEntry;

			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._spPr = CreateSpPr();
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntries[29] = styleEntry;

			// The array is stored only after every slot is filled, so the returned style never
			// holds a partly built array.
			chartStyle.styleEntries = styleEntries;
			return chartStyle;
		}

		#endregion
	}
}
