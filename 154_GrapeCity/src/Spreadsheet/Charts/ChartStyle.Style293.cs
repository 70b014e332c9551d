/*
 * Builds chart style 293 as thirty StyleEntry objects plus a default circle marker. Every slot
 * follows one pattern. SetStyleEntry receives styleEntry by ref and sets the theme font, text
 * colour and modifiers. The lines after it add shape properties, meaning lines through
 * ApplyLineProperties and solid or gradient fills, and optionally a default run format. The entry
 * is then stored in its slot. Text mostly uses Text1 or Dark1 theme colours with the minor theme
 * font at 9 points, while series-like slots colour their lines and fills with PhColor. The array
 * is attached to chartStyle only at the end, so the returned style never carries a partly filled
 * array.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Returns a new ChartStyle on every call. Nothing here is written to static fields.
		/// </summary>
		private static ChartStyle BuildStyles2()
		{
			ChartStyle chartStyle = new(293);
			// Thirty slots, indexed 0 to 29. Every index is written below, and slots 20 and 21
			// share one object.
			StyleEntry[] array = new StyleEntry[30];
			// One variable is reused for every slot. SetStyleEntry takes it by ref at the start of
			// each block, and each block ends by storing it in the array.
			StyleEntry styleEntry = null;
			// The two numeric arguments after the theme colour add up to 1 here (0.65 + 0.35). The
			// same holds for every such pair in this method, for example 0.15 + 0.85, 0.6 + 0.4
			// and 0.05 + 0.95.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 0 is the only 9-point format that adds all-caps. The other 9-point slots set
			// just size and kerning.
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200,
				Capitalization = TextCaps.All
			};
			array[0] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 1 gets a fresh, empty ShapeProperties, unlike slot 0, which keeps whatever
			// SetStyleEntry left in _spPr.
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[1] = styleEntry;
			// AllowNoFillOverride and AllowNoLineOverride are set only on this slot and on the
			// shared entry in slots 20 and 21.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// The fill is assigned after ApplyLineProperties, which takes _spPr by ref, so it
			// lands on the ShapeProperties that call leaves in place. Slots 8, 11 and 27 keep the
			// same order.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[3] = styleEntry;
			// Slot 4 reverses the usual scheme: its text uses Background1 while its fill is Text1
			// with the 0.5/0.5 pair.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null));
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// AutoFit is written after CreateDefaultTextBody, so it replaces whatever value the
			// helper set.
			styleEntry._bodyPr = CreateDefaultTextBody();
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slots whose fill is built from PhColor also set the fill reference colour with
			// CreateStyleColor(-1). Slots whose line uses PhColor do the same for _lnRef (slots 7,
			// 8, 9 and 25).
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			GradientBrush gradientBrush = new();
			gradientBrush.TileFlipMode = TileFlipMode.None;
			gradientBrush.RotateWithShape = true;
			// Four stops at positions 0, 75000, 51000 and 100000, stored in that array order. The
			// largest position used anywhere here is 100000.
			gradientBrush.GradientStops = new SchemeGradientStop[4];
			gradientBrush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 75000);
			gradientBrush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
			gradientBrush.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
			gradientBrush.Angle = 90.0;
			gradientBrush.Scaled = false;
			// Gradient-only slots create ShapeProperties explicitly before assigning the fill,
			// because no ApplyLineProperties call has touched _spPr.
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = gradientBrush;
			array[5] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// A new brush is made for each slot, so slots 5, 6 and 8 never share a gradient
			// instance. Slot 8 rebuilds the same four stops as slot 5.
			gradientBrush = new GradientBrush();
			gradientBrush.TileFlipMode = TileFlipMode.None;
			gradientBrush.RotateWithShape = true;
			// Two stops, listed from position 100000 down to 50000. The first applies only the
			// third transform argument, set to 0.0.
			gradientBrush.GradientStops = new SchemeGradientStop[2];
			gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.0, null, null, null), 100000);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 50000);
			gradientBrush.Angle = 90.0;
			gradientBrush.Scaled = false;
			styleEntry._spPr = new ShapeProperties(false);
			styleEntry._spPr._fill = gradientBrush;
			array[6] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// 28575 is three times the 9525 width used by every other line in this method, so slot
			// 7 has the widest line.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			array[7] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// The last argument, 0.95, is set only on this slot. Every other ApplyLineProperties
			// call leaves it null.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
			gradientBrush = new GradientBrush();
			gradientBrush.TileFlipMode = TileFlipMode.None;
			gradientBrush.RotateWithShape = true;
			gradientBrush.GradientStops = new SchemeGradientStop[4];
			gradientBrush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
			gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 75000);
			gradientBrush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
			gradientBrush.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
			gradientBrush.Angle = 90.0;
			gradientBrush.Scaled = false;
			// No new ShapeProperties is created here. The gradient goes onto the one
			// ApplyLineProperties filled, so slot 8 keeps both its line and its fill.
			styleEntry._spPr._fill = gradientBrush;
			array[8] = styleEntry;
			// The default marker is stored on the style itself, not in the array, so its position
			// among the slot blocks has no effect on slot order.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			array[9] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			array[11] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			array[12] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			array[13] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Slot 14 keeps only what SetStyleEntry sets, as slot 29 does.
			array[14] = styleEntry;
			// Slots 15 and 16 are built with identical arguments but remain separate objects.
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			array[15] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			array[16] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
			array[17] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
			array[18] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[19] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 hold the same reference, so a later change made through one slot
			// shows in the other. This differs from slots 15 and 16.
			StyleEntry styleEntry2 = styleEntry;
			array[21] = styleEntry;
			array[20] = styleEntry2;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
			// Writing LineEndHead and LineEndTail relies on _lineProperties existing after
			// ApplyLineProperties. Both ends use ArrowheadStyle.None with narrow, short sizing,
			// and slot 22 is the only slot that sets them.
			styleEntry._spPr._lineProperties.LineEndHead = new CustomLineEnd
			{
				Type = ArrowheadStyle.None,
				Width = ArrowheadWidth.Narrow,
				Length = ArrowheadLength.Short
			};
			styleEntry._spPr._lineProperties.LineEndTail = new CustomLineEnd
			{
				Type = ArrowheadStyle.None,
				Width = ArrowheadWidth.Narrow,
				Length = ArrowheadLength.Short
			};
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
			array[23] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 24 is the only large, bold format: 18 points, twice the size of the other text
			// slots, with all caps, Spacing 50 and Baseline 0.0.
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 18.0,
				Bold = true,
				Kerning = 1200,
				Capitalization = TextCaps.All,
				Spacing = 50,
				Baseline = 0.0
			};
			array[24] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			// Same PhColor line as slot 9, but without LineJoin.Round.
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, null, null, null, null, null, null);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			array[25] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
			// A Light1 fill under a Text1 0.65/0.35 line. Slot 11 uses the same line but fills
			// with Dark1 at 0.75/0.25.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(isBuiltIn: true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[28] = styleEntry;
			SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The array is attached only after all thirty slots have been filled.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
