/*
 * Builds built-in chart style 411: a ChartStyle with a default circle marker of size 6 and a table
 * of 30 StyleEntry objects, filled slot by slot in one long pass. For each slot, one local entry,
 * c, is reset through SetStyleEntry by reference. It is then adjusted with ApplyLineProperties, a
 * direct fill, a text format or body settings, and stored at its index. Locals d and e hold a
 * gradient brush or a transform array only while one slot is being built. An entry is identified
 * only by its array index, so anything reading styleEntries depends on this exact order.
 */
namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Constructs a new ChartStyle and a new entry array on each call and reads no parameters
		/// or fields. The result depends only on the constants written here and on what
		/// SetStyleEntry, ApplyLineProperties and the color helpers return for them.
		/// </summary>
		private static global::GrapeCity.Spreadsheet.Charts.ChartStyle BuildDefaultStyles15()
		{
			// The number 411 passed to the constructor is the only identifier given to this style
			// in the method.
			global::GrapeCity.Spreadsheet.Charts.ChartStyle a = new global::GrapeCity.Spreadsheet.Charts.ChartStyle(411);
			// The default marker is set directly on the style, outside the entry table: a circle
			// of size 6. Neither SetStyleEntry nor any slot below touches it.
			a.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
			// The table has a fixed length of 30. Every index from 0 to 29 is assigned below, with
			// 20 and 21 set together, so no slot is left null. If the length is shortened without
			// moving the later indexes, the build throws an IndexOutOfRangeException.
			StyleEntry[] b = new StyleEntry[30];
			// c starts as null and is passed to SetStyleEntry by reference. That call must leave
			// it non-null, because the next lines read c._spPr with no check. Each slot stores
			// whatever object c refers to at that moment. The slots are therefore independent only
			// as far as SetStyleEntry hands back a separate object each time.
			StyleEntry c = null;
			// Slot 0: font (ThemeFont)2 with a Dark1 text color. CreateThemeColorWithTransforms
			// gets 0.75 and 0.25 in its first two value positions and default in the other four.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			// d holds the current gradient brush and e a transform array. Each is declared once
			// and reused by the slots that need them.
			global::GrapeCity.Drawing.GradientBrush d;
			global::GrapeCity.Core.ColorTransform[] e;
			// Only the color argument (Background1) is given. Every other line argument is
			// default, so slot 0's outline gets a color and no explicit width, cap, join or dash.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Background1), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			// The fill is assigned straight onto _spPr after ApplyLineProperties, so it replaces
			// any fill held before. It is Background1 with a single transform value, 0.65.
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Background1, new global::System.Nullable<double>(0.65), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)));
			// Font size 9 is the text size used by most slots with text. Slot 24 is the exception.
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			// The entry must be stored here, before the next SetStyleEntry call resets c.
			b[0] = c;
			// Slot 1 repeats slot 0's font and text color.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			// Slot 1's outline is Dark1 with the 0.75/0.25 pair and width value 19050, twice the
			// 9525 used by most lines below. It also sets cap (LineCap)2, style (LineStyle)0,
			// alignment (PenAlignment)0 and join (LineJoin)1.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)19050), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[1] = c;
			// Slot 2 switches to ThemeFont.Minor with plain Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 2's outline is Dark1 with the transform pair reversed from slot 1 (0.25 then
			// 0.75), width 9525, and the same cap, style, alignment and join.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.25), new global::System.Nullable<double>(0.75), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			// Each gradient starts from a new GradientBrush. Slots 2, 15 and 16 therefore never
			// share one brush through d.
			d = new global::GrapeCity.Drawing.GradientBrush();
			d.TileFlipMode = global::GrapeCity.Drawing.TileFlipMode.None;
			d.RotateWithShape = true;
			// Three stops are given in rising position order: 0, 39000 and 100000. The first two
			// are plain Light1, so the color stays constant up to 39000 and only shifts between
			// 39000 and 100000.
			d.GradientStops = new global::GrapeCity.Drawing.SchemeGradientStop[3];
			d.GradientStops[0] = new global::GrapeCity.Drawing.SchemeGradientStop(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1), 0);
			d.GradientStops[1] = new global::GrapeCity.Drawing.SchemeGradientStop(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1), 39000);
			// The end stop is Light1 with a single transform value, 0.75.
			d.GradientStops[2] = new global::GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Light1, new global::System.Nullable<double>(0.75), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)), 100000);
			// Circle path shading, with FillToRect values (50000, -80000, 50000, 180000). The
			// negative second value and the third value above 100000 are passed as written, with
			// no clamping here.
			d.PathShadeType = global::GrapeCity.Drawing.PathShadeType.Circle;
			d.FillToRect = new global::GrapeCity.Drawing.Rectangle((double)50000, (double)-80000, (double)50000, (double)180000);
			c._spPr._fill = d;
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[2] = c;
			// Slot 3 carries only Light1 text in the minor font at size 9. No line or fill is
			// applied, so its shape properties are whatever SetStyleEntry left.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1)), StyleEntryModifier.None);
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[3] = c;
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1)), StyleEntryModifier.None);
			// Slot 4 discards the shape properties from SetStyleEntry and starts from a new
			// ShapeProperties(false). The solid fill set next is the only shape setting it gets.
			c._spPr = new global::GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
			// Slot 4's fill is Dark1 with three transform values: 0.65, 0.35 and 0.75 in the first
			// three positions.
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.65), new global::System.Nullable<double>(0.35), new global::System.Nullable<double>(0.75), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)));
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			// Slot 4 is the only entry in this method with text body properties: no rotation,
			// first and last paragraph spacing on, clip overflow both ways, horizontal text and
			// wrapping on.
			c._bodyPr = new global::GrapeCity.Drawing.TextBodyProperties();
			c._bodyPr.Rotation = 0;
			c._bodyPr.SpaceFirstLastParagraph = true;
			c._bodyPr.VerticalOverflowValue = global::GrapeCity.Drawing.TextOverflowType.Clip;
			c._bodyPr.HorizontalOverflowValue = global::GrapeCity.Drawing.TextOverflowType.Clip;
			c._bodyPr.VerticalText = global::GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			c._bodyPr.WrapText = true;
			// The left and right insets (3.84) are exactly twice the top and bottom insets (1.92).
			c._bodyPr.InsetLeft = 3.84;
			c._bodyPr.InsetTop = 1.92;
			c._bodyPr.InsetRight = 3.84;
			c._bodyPr.InsetBottom = 1.92;
			// Text is anchored at the vertical center and also centered, since AnchorCentered is
			// true rather than left unset.
			c._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			c._bodyPr.AnchorCentered = new global::System.Nullable<bool>(true);
			// AutoFit takes ChartDefaults.Rect as it is; no new object is built here.
			c._bodyPr.AutoFit = global::ChartDefaults.Rect;
			b[4] = c;
			// Slots 5, 6 and 8 share one pattern. The fill reference gets style color -1, the
			// outline is Light1, and the fill is solid PhColor. They differ only in the line
			// arguments.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// This is written after SetStyleEntry, so it is the fill reference color the entry
			// keeps. The same -1 is used on every slot that sets a reference color.
			c._fillRef._color = global::GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Slot 5 passes only the Light1 color to ApplyLineProperties, with every other line
			// argument default.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Light1), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			// The PhColor fill is set after the line call, so any fill present earlier is
			// replaced.
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.PhColor));
			b[5] = c;
			// Slot 6 starts the same way as slot 5.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			c._fillRef._color = global::GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// Unlike slot 5, 0.5 is given in the third value position instead of the first two,
			// with width 9525 and the full cap, style, alignment and join set.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Light1), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>(0.5), new global::System.Nullable<double>((double)9525), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.PhColor));
			b[6] = c;
			// Slots 7 and 9 are built identically.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Style color -1 goes on the line reference here, not the fill reference, and no fill
			// is set on these two slots.
			c._lnRef._color = global::GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			// The outline is PhColor at width 28575, three times 9525, with cap (LineCap)0 and
			// join (LineJoin)1, and no line style or alignment.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.PhColor), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)28575), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)0), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[7] = c;
			// Slot 8: like slot 5, with width 9525 given but cap, style, alignment and join left
			// default.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			c._fillRef._color = global::GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Light1), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.PhColor));
			b[8] = c;
			// Slot 9 repeats slot 7 with separate calls, so b[7] and b[9] are different objects as
			// long as SetStyleEntry gives back a new one.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			c._lnRef._color = global::GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.PhColor), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)28575), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)0), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[9] = c;
			// Slot 10 has the same font and text color as slot 0.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			// Slot 10's outline is Dark1 with the 0.75/0.25 pair at width 9525 and no cap, style,
			// alignment or join.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			// Slot 10 keeps size-9 text, matching slot 0 and slot 1.
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[10] = c;
			// Slot 11 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 11's outline is Dark1 0.65/0.35 at width 9525.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.65), new global::System.Nullable<double>(0.35), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			// Slot 11's fill is Dark1 with an even 0.5/0.5 pair.
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.5), new global::System.Nullable<double>(0.5), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)));
			b[11] = c;
			// Slot 12 has minor-font Dark1 text; slot 17 is built the same way.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 12's outline is Dark1 0.35/0.65 at width 9525 with dash style (DashStyle)2.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.35), new global::System.Nullable<double>(0.65), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), new global::System.Nullable<global::GrapeCity.Drawing.DashStyle>((global::GrapeCity.Drawing.DashStyle)2), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[12] = c;
			// Slot 13 is the only entry based on Text1, which is used for both the text color and
			// the outline.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
			// Slot 13's outline is Text1 0.65/0.35 at width 9525 with the full cap, style,
			// alignment and join set.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Text1), new global::System.Nullable<double>(0.65), new global::System.Nullable<double>(0.35), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[13] = c;
			// Slot 14 keeps only what SetStyleEntry sets, with no line, fill or text format added;
			// slot 29 is built the same way.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			b[14] = c;
			// Slot 15 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 15 gets no line color. Only width 9525 and the cap, style, alignment and join
			// are passed, because the line's brush is replaced with a gradient below.
			ApplyLineProperties(ref c._spPr, default(global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			d = new global::GrapeCity.Drawing.GradientBrush();
			d.TileFlipMode = global::GrapeCity.Drawing.TileFlipMode.None;
			d.RotateWithShape = true;
			// Two stops, listed with the 100000 stop first and the 0 stop second. The array is
			// stored in the order written, with no sorting here.
			d.GradientStops = new global::GrapeCity.Drawing.SchemeGradientStop[2];
			// Stop at 100000: Dark1 with 0.95, 0.05 and 0.42 in the first three positions.
			d.GradientStops[0] = new global::GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.95), new global::System.Nullable<double>(0.05), new global::System.Nullable<double>(0.42), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)), 100000);
			// Stop at 0: Light1 with 0.75 in the first position and 0.36 in the third.
			d.GradientStops[1] = new global::GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Light1, new global::System.Nullable<double>(0.75), default(global::System.Nullable<double>), new global::System.Nullable<double>(0.36), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)), 0);
			// The angle is 90 with Scaled off; slot 16 sets both the same way.
			d.Angle = 90;
			d.Scaled = false;
			// The brush goes onto _lineProperties.Brush, not _fill, so slot 15 draws its outline
			// with the gradient. _lineProperties is dereferenced without a check. It must be
			// non-null after ApplyLineProperties, or this line throws a NullReferenceException.
			c._spPr._lineProperties.Brush = d;
			b[15] = c;
			// Slot 16 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Every ApplyLineProperties argument is default, so slot 16's width, cap, join and
			// dash come from whatever that call does when given no values. Only the brush is set
			// explicitly below.
			ApplyLineProperties(ref c._spPr, default(global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			d = new global::GrapeCity.Drawing.GradientBrush();
			d.TileFlipMode = global::GrapeCity.Drawing.TileFlipMode.None;
			d.RotateWithShape = true;
			d.GradientStops = new global::GrapeCity.Drawing.SchemeGradientStop[2];
			// This stop's color is built from an explicit array of four transforms, applied in the
			// listed order, rather than through CreateThemeColorWithTransforms. Two of them are
			// (ColorTransformType)20, with values 0.05 and 0.1. e is read only by the next line.
			e = new global::GrapeCity.Core.ColorTransform[] { new global::GrapeCity.Core.ColorTransform((global::GrapeCity.Core.ColorTransformType)19, 0.95), new global::GrapeCity.Core.ColorTransform((global::GrapeCity.Core.ColorTransformType)20, 0.05), new global::GrapeCity.Core.ColorTransform((global::GrapeCity.Core.ColorTransformType)1, 0.42), new global::GrapeCity.Core.ColorTransform((global::GrapeCity.Core.ColorTransformType)20, 0.1) };
			// CreateThemeColor is called with the transform array here. Elsewhere it takes only a
			// theme color.
			d.GradientStops[0] = new global::GrapeCity.Drawing.SchemeGradientStop(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1, e), 100000);
			// The stop at 0 matches slot 15's, except for an added 0.1 in the second position.
			d.GradientStops[1] = new global::GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Light1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.1), new global::System.Nullable<double>(0.36), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)), 0);
			d.Angle = 90;
			d.Scaled = false;
			// As in slot 15, the gradient replaces the line brush, and slot 16 has no fill set.
			c._spPr._lineProperties.Brush = d;
			b[16] = c;
			// Slot 17 repeats slot 12 exactly: Dark1 0.35/0.65 at width 9525 with dash
			// (DashStyle)2.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.35), new global::System.Nullable<double>(0.65), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), new global::System.Nullable<global::GrapeCity.Drawing.DashStyle>((global::GrapeCity.Drawing.DashStyle)2), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[17] = c;
			// Slot 18 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 18's outline is the same Dark1 0.35/0.65 line at 9525 as slot 17. It sets cap,
			// style, alignment and join instead of a dash.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.35), new global::System.Nullable<double>(0.65), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[18] = c;
			// Slot 19 has the same font and text color as slot 0.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			// Like slot 4, slot 19 replaces its shape properties with a new
			// ShapeProperties(false), so the only shape setting is the fill below.
			c._spPr = new global::GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
			// Slot 19's fill is Light1 with 0.95 in the first position and 0.39 in the third.
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Light1, new global::System.Nullable<double>(0.95), default(global::System.Nullable<double>), new global::System.Nullable<double>(0.39), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>)));
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[19] = c;
			// Slots 20 and 21 get minor-font Dark1 text and nothing more.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// b[20] and b[21] receive the very same object: the inner assignment stores c in b[20]
			// and yields it for b[21]. A change made through one slot shows through the other.
			// They need separate SetStyleEntry calls if they are ever to differ.
			b[21] = (b[20] = c);
			// Slot 22 has the same font and text color as slot 0.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			// Slot 22's outline matches slot 1: Dark1 0.75/0.25 at width 19050, with the full cap,
			// style, alignment and join. It also keeps size-9 text.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)19050), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), new global::System.Nullable<global::GrapeCity.Drawing.LineStyle>((global::GrapeCity.Drawing.LineStyle)0), new global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>((global::GrapeCity.Drawing.PenAlignment)0), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[22] = c;
			// Slot 23 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 23's outline is Background1 with one value, 0.5, in the first position, at
			// width 9525. It has cap (LineCap)2 and join (LineJoin)1 but no line style or
			// alignment.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Background1), new global::System.Nullable<double>(0.5), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)2), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), new global::System.Nullable<global::GrapeCity.Drawing.LineJoin>((global::GrapeCity.Drawing.LineJoin)1), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[23] = c;
			// Slot 24 uses the transformed Dark1 text of slot 0, with no line or fill applied.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			// This is the largest text in the table: size 18 and bold, against 9 everywhere else a
			// size is given.
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 18, Bold = true };
			b[24] = c;
			// Slot 25 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 25's outline is PhColor at width 19050 with cap (LineCap)0 and dash
			// (DashStyle)7. No join is given, unlike slots 7 and 9.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.PhColor), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)19050), new global::System.Nullable<global::GrapeCity.Drawing.LineCap>((global::GrapeCity.Drawing.LineCap)0), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), new global::System.Nullable<global::GrapeCity.Drawing.DashStyle>((global::GrapeCity.Drawing.DashStyle)7), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			b[25] = c;
			// Slot 26 is text only: the transformed Dark1 color at size 9. Slot 28 is built the
			// same way.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[26] = c;
			// Slot 27 has minor-font Dark1 text.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			// Slot 27's outline is Dark1 0.65/0.35 at 9525, as in slot 11.
			ApplyLineProperties(ref c._spPr, new global::System.Nullable<global::GrapeCity.Core.SchemeThemeColors>(global::GrapeCity.Core.SchemeThemeColors.Dark1), new global::System.Nullable<double>(0.65), new global::System.Nullable<double>(0.35), default(global::System.Nullable<double>), new global::System.Nullable<double>((double)9525), default(global::System.Nullable<global::GrapeCity.Drawing.LineCap>), default(global::System.Nullable<global::GrapeCity.Drawing.LineStyle>), default(global::System.Nullable<global::GrapeCity.Drawing.PenAlignment>), default(global::System.Nullable<global::GrapeCity.Drawing.LineJoin>), default(global::System.Nullable<global::GrapeCity.Drawing.DashStyle>), default(global::System.Nullable<double>), default(global::System.Nullable<long>), default(global::System.Nullable<double>), default(global::System.Nullable<double>));
			// Slot 27's fill is plain Light1 instead of slot 11's transformed Dark1.
			c._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1));
			b[27] = c;
			// Slot 28 repeats slot 26 with separate calls, so the two are not one shared object as
			// 20 and 21 are.
			SetStyleEntry(ref c, 0, 0, 0, (ThemeFont)2, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, new global::System.Nullable<double>(0.75), new global::System.Nullable<double>(0.25), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>), default(global::System.Nullable<double>))), StyleEntryModifier.None);
			c._defRPr = new global::GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
			b[28] = c;
			// Slot 29 is the last index: SetStyleEntry alone, like slot 14.
			SetStyleEntry(ref c, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			b[29] = c;
			// The table is attached only after all 30 slots are built, so this method never leaves
			// the style holding a partly filled array.
			a.styleEntries = b;
			return a;
		}
	}
}
