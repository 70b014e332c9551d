/*
 * Builds one complete chart style from fixed values: a ChartStyle with a circle marker default and
 * a table of thirty StyleEntry objects. Every slot follows the same pattern. SetStyleEntry
 * prepares the shared entry variable with zeros, the minor theme font, a font color and no
 * modifier. The block then layers line properties, fills, text formats or body properties onto it
 * and stores it at its index. Slots 5 and 6, and slots 20 and 21, hold the same object, so a
 * change made through one index shows through the other.
 */
using System;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
partial class ChartStyle
{
/// <summary>
/// Each call constructs a fresh ChartStyle and a fresh entries array, then returns the style once
/// every slot is set.
/// </summary>
private static ChartStyle CreateDefaultStyles23()
{
	var style = new ChartStyle(300);
	// The style's default marker is a circle of size 6, stored in style.defaultMarker.
	var defaultLayout = new MarkerLayout();
	defaultLayout._symbol = MarkerStyle.Circle;
	defaultLayout._size = 6;
	style.defaultMarker = defaultLayout;

	// Thirty slots, indices 0 through 29. Every index is assigned below, so no slot is still null
	// when the array is handed to the style.
	var entries = new StyleEntry[30];
	// The entry variable is reused by every block and passed by reference to SetStyleEntry. The
	// array keeps whichever object entry refers to when it is stored, so indices stored from one
	// assignment share that object.
	StyleEntry entry = null;

	// Slot 0 adds only a 9-point bold text format, with its font color taken from Dark1 with the
	// 0.75/0.25 transform pair.
	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
	entries[0] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	// Slot 1 pairs a Dark1 line of width 19050, twice the 9525 used by most lines here, with an
	// all-caps 9-point text format.
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Capitalization = TextCaps.All, Baseline = 0.0 };
	entries[1] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
	// The fill is assigned after ApplyLineProperties, into the _spPr that call prepared. It is a
	// circular path gradient with plain Light1 stops at 0 and 39000 and a transformed Light1 stop
	// at 100000.
	entry._spPr._fill = new GradientBrush()
	{
		TileFlipMode = TileFlipMode.None,
		RotateWithShape = true,
		GradientStops = new SchemeGradientStop[]
		{
			new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
			new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000),
			new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000),
		},
		PathShadeType = PathShadeType.Circle,
		FillToRect = new Rectangle(50000.0, -80000.0, 50000.0, 180000.0),
	};
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
	entries[2] = entry;

	// Slot 3 uses Light1 as the font color and spells out bold, no italic, no underline, no strike
	// and a zero baseline.
	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 1200, Baseline = 0.0 };
	entries[3] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
	// Slot 4 replaces _spPr outright with a new ShapeProperties holding only a solid transformed
	// Dark1 fill. No line settings are applied to this slot; it also gets bold text and body
	// properties.
	entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false)
	{
		_fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null)),
	};
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
	// The body text wraps, clips both ways and is centered vertically. The side insets of 3.84 are
	// twice the top and bottom insets of 1.92.
	entry._bodyPr = new TextBodyProperties
	{
		Rotation = 0.0,
		SpaceFirstLastParagraph = true,
		VerticalOverflowValue = TextOverflowType.Clip,
		HorizontalOverflowValue = TextOverflowType.Clip,
		VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal,
		WrapText = true,
		InsetLeft = 3.84,
		InsetTop = 1.92,
		InsetRight = 3.84,
		InsetBottom = 1.92,
		AnchorAlignment = VerticalAlignment.Center,
		AnchorCentered = true,
		AutoFit = ChartDefaults.Rect
	};
	entries[4] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	// Slot 5 sets its fill reference color to CreateStyleColor(-1), while its own solid fill uses
	// PhColor with a single transform value of 0.85 over a Light1 line.
	entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
	entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null));
	// Slots 5 and 6 receive the same object, so a later change through either index affects both.
	entries[5] = entries[6] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	// Slots 7, 9 and 25 set the line reference color instead and draw round-capped PhColor lines.
	// Only the widths and transforms differ: 31750 with 0.85, 9525 with none, and 19050 with none.
	entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 31750.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
	entries[7] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
	// Slot 8 has the same fill reference and fill as slot 5, but it replaces _spPr with a fresh
	// ShapeProperties, so it carries no line properties of its own.
	entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false)
	{
		_fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null))
	};
	entries[8] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
	entries[9] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	// Slot 10 gives only color, transform and width for its line, leaving cap, style, alignment
	// and join null, and adds 9-point text.
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
	entries[10] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
	// Slot 11 adds a solid Dark1 fill with the 0.5/0.5 pair after its line, so both end up in the
	// same _spPr.
	entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
	entries[11] = entry;

	// Slots 12 and 17 get identical dashed Dark1 lines of width 9525.
	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
	entries[12] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
	entries[13] = entry;

	// Slot 14, like slots 20, 21 and 29, keeps only what SetStyleEntry sets.
	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	entries[14] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	// Slot 15 applies a line with no color, then replaces its brush with a 90-degree two-stop
	// gradient: transformed Dark1 at 100000 and transformed Light1 at 0.
	ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
	entry._spPr._lineProperties.Brush = new GradientBrush()
	{
		GradientStops = new SchemeGradientStop[]
		{
			new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000),
			new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0),
		},
		Angle = 90.0,
		Scaled = false,
	};
	entries[15] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	// Slot 16 reuses slot 15's gradient, but this ApplyLineProperties call passes only nulls, so
	// no width, cap or join is given. The Brush assignment follows it and writes into the
	// _lineProperties that call leaves in _spPr.
	ApplyLineProperties(ref entry._spPr, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
	entry._spPr._lineProperties.Brush = new GradientBrush()
	{
		GradientStops = new SchemeGradientStop[]
		{
			new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000),
			new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0),
		},
		Angle = 90.0,
		Scaled = false,
	};
	entries[16] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
	entries[17] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
	entries[18] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	// Slot 19 swaps _spPr for one holding only a solid transformed Light1 fill and adds the usual
	// 9-point text.
	entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false)
	{
		_fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null)),
	};
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
	entries[19] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	// Slots 20 and 21 share one object, as slots 5 and 6 do.
	entries[20] = entries[21] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	// Slot 22 shares the widest line width here, 31750, with slot 7, using a transformed Dark1
	// line and 9-point text.
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
	entries[22] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
	entries[23] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	// Slot 24 is the only entry with 18-point text. It is bold and sets no kerning value.
	entry._defRPr = new TextFormat(true) { FontSize = 18.0, Bold = true, Baseline = 0.0 };
	entries[24] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, null, null, null, null, null);
	entries[25] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
	entries[26] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
	// Slot 27 applies a Dark1 line with the 0.65/0.35 pair, then a plain Light1 solid fill in the
	// same _spPr.
	entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
	entries[27] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
	// Slot 28 starts from CreateSpPr and sets the line to Pen.NoPen, so the shape gets no outline
	// while keeping 9-point text.
	entry._spPr = CreateSpPr();
	entry._spPr._lineProperties = Pen.NoPen;
	entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
	entries[28] = entry;

	SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
	entries[29] = entry;

	// The table is attached only after every slot is filled. The style holds this array itself, so
	// any later write to entries would also show through style.styleEntries.
	style.styleEntries = entries;

	return style;
}
}
}
