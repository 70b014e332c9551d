/*
 * Builds the predefined chart style numbered 218 as a table of 30 style entries plus a default
 * circle marker. Each entry starts from SetStyleEntry, which is given a font choice and a
 * theme-based text color. The code then layers overrides onto that entry: line settings through
 * ApplyLineProperties, solid or gradient fills, and default text-run formats. One local variable
 * carries the entry being built from slot to slot, and two pairs of slots share a single entry
 * object.
 */
#nullable enable
using System;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Builds a fresh ChartStyle on every call and returns it with styleEntries and
		/// defaultMarker filled in; nothing is cached here.
		/// </summary>
		private static ChartStyle CreateDefaultStyles49()
		{
			ChartStyle ret = new ChartStyle(218);
			// Thirty slots, indexed 0 to 29, and every one of them is assigned below.
			StyleEntry[] entrys = new StyleEntry[30];
			// The local is passed by ref to each SetStyleEntry call. It starts as null and the
			// next lines read its fields, so that first call must supply the object.
			StyleEntry entry = null;

			//===================0=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			// Slot 0 only overrides text: a bold run of size 9, set with a fresh TextFormat
			// instead of editing whatever SetStyleEntry left.
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Bold = true,
					Kerning = 1200,
				};
			entrys[0] = entry;

			//===================1=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			// _spPr is passed by ref, so ApplyLineProperties may create or replace the shape
			// properties, not only edit them. Trailing nulls leave those pen settings unset.
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.75, 0.25,
				null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center,
				LineJoin.Round, null);

			// Same font and color as slot 0, but this text is not bold and is shown in all
			// capitals.
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
					Capitalization = TextCaps.All,
					Baseline = 0,
				};

			entrys[1] = entry;

			//===================2=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// The two transform numbers are swapped compared with the line in slot 1 (0.25, 0.75
			// instead of 0.75, 0.25), so the same Dark1 base yields a different line shade.
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.25, 0.75,
				null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center,
				LineJoin.Round, null);

			// This one variable is reused for slots 15 and 16. Each reuse assigns a new
			// GradientBrush first, so changing a later brush cannot change the fill already stored
			// in slot 2.
			GradientBrush brush;
			brush = new GradientBrush();
			brush.TileFlipMode = TileFlipMode.None;
			brush.RotateWithShape = true; 
			brush.GradientStops = new SchemeGradientStop[3];
			// Stops are listed in rising position order, 0, 39000 and 100000. The first two are
			// plain Light1 and only the last carries a transform.
			brush.GradientStops[0] =
				new SchemeGradientStop(
					SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
					0);
			brush.GradientStops[1] =
				new SchemeGradientStop(
					SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
					39000);
			brush.GradientStops[2] =
				new SchemeGradientStop(
					CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75),
					100000);
			// Circle path shading is combined with the FillToRect bounds below to shape the
			// gradient; the rectangle values are used exactly as written.
			brush.PathShadeType = PathShadeType.Circle;
			brush.FillToRect = new Rectangle(50000, -80000, 50000, 180000);
			// Replaces any fill already present on the shape properties that ApplyLineProperties
			// produced.
			entry._spPr._fill = brush;

			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
				};
			
			entrys[2] = entry;

			//===================3=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Bold = true,
					Italic = false,
					Underline = TextUnderline.None,
					Strike = TextStrike.None,
					Kerning = 1200,
					Baseline = 0,
				};
    
			entrys[3] = entry;

			//===================4=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

			// Discards any shape properties from SetStyleEntry and starts from an empty set, so
			// this slot gets a fill and no line settings.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._fill =
				new SolidColorBrush(
					CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75));

			// The slot is stored before _defRPr and _bodyPr are set. This still works because the
			// array holds the same object reference that the next lines modify.
			entrys[4] = entry;
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Bold = true,
					Kerning = 1200,
				};
			// Only this slot gets a text body, and its AutoFit is set to ChartDefaults.Rect.
			entry._bodyPr = CreateDefaultTextBody();
			entry._bodyPr.AutoFit = ChartDefaults.Rect;

			//===================5, 6=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			// Sets the fill-reference color, where slots 7, 9 and 25 set the line-reference color
			// instead.
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// Positional arguments: no transforms in the two middle slots, then 0.5 in the fifth,
			// with a Light1 line.
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Light1, null, null, 0.5, 9525, LineCap.Round, 
				LineStyle.Single, PenAlignment.Center, LineJoin.Round);
			entry._spPr._fill =
				new SolidColorBrush(
					CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null,
						0.85));
			// Slots 5 and 6 hold one shared object, so a later change made through either index
			// shows up in both.
			entrys[5] = entrys[6] = entry;

			//===================7=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.PhColor, null, null, 0.85, 31750,
				LineCap.Flat, null, null, LineJoin.Round);
			entrys[7] = entry;

			//===================8=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
			entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// CreateSpPr supplies the shape properties here rather than ApplyLineProperties, and
			// only a fill is added.
			entry._spPr = CreateSpPr();
			entry._spPr._fill =
				new SolidColorBrush(
					CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null,
						0.85));

			entrys[8] = entry;
			// The marker belongs to the style as a whole, not to any entry. Setting it between
			// slots 8 and 9 does not depend on either slot.
			ret.defaultMarker = new MarkerLayout
				{
					_symbol = MarkerStyle.Circle,
					_size = 6,
				};

			//===================9=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null,
				null, LineJoin.Round);
			entrys[9] = entry;
			
			//===================10=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525);
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
				};
			entrys[10] = entry;

			//===================11=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525);

			entry._spPr._fill =
				new SolidColorBrush(
					CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));

			entrys[11] = entry;

			//===================12=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// Differs from slot 10's line only by its trailing dash argument, which makes the line
			// dotted.
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null,
				null, null, null, DashStyle.Dot);

			entrys[12] = entry;

			//===================13=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null,
				null, null, LineJoin.Round);

			entrys[13] = entry;

			//===================14=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// Slot 14 keeps only what SetStyleEntry sets; slots 20/21 and 29 follow the same
			// pattern.
			entrys[14] = entry;

			//===================15=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// The theme color argument is null because the pen's brush is replaced by the gradient
			// a few lines below.
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				null, null, null, null, 9525, LineCap.Round,
				LineStyle.Single, PenAlignment.Center, LineJoin.Round);

			brush = new GradientBrush();
			brush.GradientStops = new SchemeGradientStop[2];
			// Array order is the reverse of position order: element 0 sits at 100000 and element 1
			// at 0.
			brush.GradientStops[0] =
				new SchemeGradientStop(
					CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95,0.05,0.42),
					100000);
			brush.GradientStops[1] =
				new SchemeGradientStop(
					CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75,null,0.36),
					0);
			// Scaled is off and the angle is fixed at 90. Slot 16 repeats these settings on its
			// own brush instance.
			brush.Scaled = false;
			brush.Angle = 90;
			entry._spPr._lineProperties.Brush = brush;
			entrys[15] = entry;

			//===================16=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// Same gradient pen as slot 15, but built by hand from an empty ShapeProperties and
			// Pen.CreateDefault instead of through ApplyLineProperties.
			entry._spPr = new ShapeProperties(false);
			entry._spPr._lineProperties = Pen.CreateDefault();
			brush = new GradientBrush();
			brush.GradientStops = new SchemeGradientStop[2];
			brush.GradientStops[0] =
				new SchemeGradientStop(
					CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95,0.05,0.42),
					100000);
			brush.GradientStops[1] =
				new SchemeGradientStop(
					CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75,null,0.36),
					0);
			brush.Scaled = false;
			brush.Angle = 90;
			entry._spPr._lineProperties.Brush = brush;
			entrys[16] = entry;

			//===================17=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null,
				null, null, null, DashStyle.Dot);
			entrys[17] = entry;
			//===================18=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null,
				null, null, null);
			entrys[18] = entry;
			
			//===================19=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			entry._spPr = CreateSpPr();
			entry._spPr._fill =
				new SolidColorBrush(
					CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39));
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
				};
			entrys[19] = entry;
			
			//===================20, 21=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// Like slots 5 and 6, slots 20 and 21 reference one object.
			entrys[20] = entrys[21] = entry;

			//===================22=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750,
				LineCap.Round, LineStyle.Single, PenAlignment.Center,
				LineJoin.Round);
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
				};
			entrys[22] = entry;

			//===================23=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null,
				null, null, LineJoin.Round);
			entrys[23] = entry;

			//===================24=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			// This is the largest text in the table: bold at size 18, where every other size set
			// in this method is 9.
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 18,
					Bold = true, Kerning = 1200, Baseline = 0,
				};
			entrys[24] = entry;

			//===================25=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			// Same pattern as slots 7 and 9 (line-reference color plus a PhColor line with a flat
			// cap), with a middle width value.
			entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.PhColor, null, null, null, 19050,
				LineCap.Flat, null, null, null, null);
			entrys[25] = entry;

			//===================26=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
				};
			entrys[26] = entry;

			//===================27=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			ChartStyle.ApplyLineProperties(ref entry._spPr,
				SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525);

			entry._spPr._fill =
				new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			entrys[27] = entry;

			//===================28=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
				CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));

			entry._spPr = CreateSpPr();
			// Replaces the pen with Pen.NoPen, so this shape gets no outline while its text keeps
			// size 9.
			entry._spPr._lineProperties = Pen.NoPen;
			entry._defRPr = new TextFormat(true)
				{
					FontSize = 9,
					Kerning = 1200,
				};
			entrys[28] = entry;

			//===================29=================
			SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
				SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

			entrys[29] = entry;
			// At this point all 30 slots hold an entry, so readers of styleEntries never meet a
			// null slot from this builder.
			ret.styleEntries = (entrys);

			return ret;
		}
	}
}
