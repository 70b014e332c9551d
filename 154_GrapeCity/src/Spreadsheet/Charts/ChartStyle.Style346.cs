/*
 * Builds chart style number 346. Its default marker is a size 6 circle, and it holds a table of 30
 * style entries filled in slot order from 0 to 29. Each slot starts with a SetStyleEntry call on
 * the shared styleEntry variable, giving a font, a text color and modifier flags. Line properties
 * (through ApplyLineProperties), a fill, a text format or text body settings are then added as
 * that slot needs, and the entry is stored. The finished array is attached to the style before it
 * is returned.
 */
namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
	/// <summary>
	/// Takes no arguments, and each call constructs a new ChartStyle and a new entry array.
	/// </summary>
	private static ChartStyle CreateDefaultStyle44()
	{
		// The constructor receives the style number 346; the marker and the entries are filled in
		// after construction.
		ChartStyle obj = new ChartStyle(346);
		obj.defaultMarker = new MarkerLayout
		{
			_symbol = MarkerStyle.Circle,
			_size = 6
		};
		// The array has exactly 30 slots and every index from 0 to 29 is assigned below, with two
		// pairs of slots sharing one entry; a slot left unassigned would stay null.
		StyleEntry[] array = new StyleEntry[30];
		// styleEntry starts as null and is passed by ref, so SetStyleEntry must leave an entry in
		// it before the following lines dereference it. All writes for a slot have to come after
		// its SetStyleEntry call and before the next one, or they land on the wrong entry.
		StyleEntry styleEntry = null;
		// The converter is used only for slot 4's text insets, to turn EMU counts into pixel
		// values.
		GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter defaultInternal = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.DefaultInternal;
		// Slot 0 uses the major font with a Text1 color adjusted by the pair 0.65 and 0.35. Every
		// two-value pair passed to CreateThemeColorWithTransforms or ApplyLineProperties in this
		// method sums to 1.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		// Ten slots get this same 9-point text format with kerning 1200; only slot 24 uses a
		// different one.
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[0] = styleEntry;
		// Slot 1 repeats slot 0's font and color and adds a line of width 12700, as slot 22 also
		// does, where most other slots with a line use 9525.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		// Arguments are, in order, the line color, a value pair, a null, the width, then cap, dash
		// style, pen alignment and join; other slots pass nulls for the settings they do not
		// specify.
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[1] = styleEntry;
		// Slot 2 is the only slot that allows both the no-fill and the no-line override; every
		// other slot passes StyleEntryModifier.None.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		// The fill is set after ApplyLineProperties, which receives _spPr by ref and may replace
		// it, so a fill assigned before that call could be lost.
		styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[2] = styleEntry;
		// Slot 3 differs from slot 0 only in using the 0.75 and 0.25 pair.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25), StyleEntryModifier.None);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[3] = styleEntry;
		// Slot 4 uses Dark1 for both text and line, passes only the color pair to
		// ApplyLineProperties, and is filled with Light1.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, null, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null);
		styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		// Slot 4 builds its text body inline, not through CreateTextBodyProperties as slots 19 and
		// 24 do: no rotation, clipped overflow in both directions, wrapped horizontal text, and a
		// centered anchor.
		styleEntry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
		styleEntry._bodyPr.Rotation = 0.0;
		styleEntry._bodyPr.SpaceFirstLastParagraph = true;
		styleEntry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
		styleEntry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
		styleEntry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
		styleEntry._bodyPr.WrapText = true;
		// The insets are given in EMUs and converted with the shared converter. Left and right
		// (36576) are twice top and bottom (18288), so the text gets twice as much horizontal
		// padding as vertical padding.
		styleEntry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
		styleEntry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
		styleEntry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
		styleEntry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
		styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
		styleEntry._bodyPr.AnchorCentered = true;
		styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
		array[4] = styleEntry;
		// Slots 5 through 9 are the only ones passing 0, 3, 3 to SetStyleEntry, and each sets at
		// least one reference color through CreateStyleColor(-1). Slot 5 sets only the fill
		// reference color.
		SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		styleEntry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
		// The chained assignment stores one entry object in both slot 5 and slot 6, so a later
		// change to either slot's entry shows up in the other.
		array[5] = (array[6] = styleEntry);
		SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 34925.0, GrapeCity.Drawing.LineCap.Round, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, GrapeCity.Drawing.LineJoin.Round);
		array[7] = styleEntry;
		// Slot 8 sets both the line and the fill reference colors and a 9525 line with a round
		// join and no cap given.
		SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
		styleEntry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, GrapeCity.Drawing.LineJoin.Round);
		array[8] = styleEntry;
		// Slot 9 keeps slot 8's line width, adds a round cap and does not set the fill reference
		// color.
		SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525.0, GrapeCity.Drawing.LineCap.Round, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, GrapeCity.Drawing.LineJoin.Round);
		array[9] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		// Slot 10 matches slot 2's line, font and text but takes Brush.Empty as its fill instead
		// of a Background1 solid brush, and it allows no overrides.
		styleEntry._spPr._fill = GrapeCity.Drawing.Brush.Empty;
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[10] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null);
		// The fill color uses the same 0.65 and 0.35 pair as the line, but it is built from Dark1
		// rather than Text1.
		styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35));
		array[11] = styleEntry;
		// Slots 12, 13, 15, 16, 17, 18 and 23 share font, color, width, cap, style, alignment and
		// join. They differ only in the line pair: 0.35/0.65 for 12, 18 and 23, 0.65/0.35 for 13,
		// 0.15/0.85 for 15, 0.05/0.95 for 16, and 0.75/0.25 for 17.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[12] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[13] = styleEntry;
		// Slots 14, 20, 21 and 29 get only what SetStyleEntry gives them with Light1 text; this
		// method adds nothing further to them.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
		array[14] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[15] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.05, 0.95, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[16] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[17] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[18] = styleEntry;
		// Slot 19 pairs the common 9-point text with a body from CreateTextBodyProperties rather
		// than the inline settings of slot 4.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		styleEntry._bodyPr = CreateTextBodyProperties();
		array[19] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
		// As with slots 5 and 6, slots 20 and 21 share one entry object.
		array[20] = (array[21] = styleEntry);
		// Slot 22 is set up exactly as slot 1.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 12700.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[22] = styleEntry;
		// Slot 23 repeats the settings of slots 12 and 18.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round);
		array[23] = styleEntry;
		// Slot 24 has the only text format that departs from 9 point: 16 point bold with baseline
		// 0, plus a CreateTextBodyProperties body.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 16.0,
			Bold = true,
			Kerning = 1200,
			Baseline = 0.0
		};
		styleEntry._bodyPr = CreateTextBodyProperties();
		array[24] = styleEntry;
		// Slot 25 sets the line reference color with CreateStyleColor(-1) like slots 7 to 9, but
		// it uses the 0, 0, 0 form of SetStyleEntry and Light1 text. Its PhColor line is 19050
		// wide with a round cap.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
		styleEntry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050.0, GrapeCity.Drawing.LineCap.Round, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null);
		array[25] = styleEntry;
		// Slots 26 and 28 carry only the common major-font 9-point text format, matching slot 0.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[26] = styleEntry;
		// Slot 27 matches slot 11's font and text color but uses the 0.15 and 0.85 line pair and a
		// Light1 fill instead of the adjusted Dark1 fill.
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
		ApplyLineProperties(ref styleEntry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null);
		styleEntry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
		array[27] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
		styleEntry._defRPr = new GrapeCity.Drawing.TextFormat(isBuiltIn: true)
		{
			FontSize = 9.0,
			Kerning = 1200
		};
		array[28] = styleEntry;
		SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
		array[29] = styleEntry;
		// The entries are attached only after all 30 slots are filled, on the same object that
		// already holds the default marker.
		obj.styleEntries = array;
		return obj;
	}
}
