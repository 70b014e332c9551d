/*
 * Builds the built-in chart style numbered 308: a circle marker of size 6 plus a table of 30 style
 * entries, each placed in a fixed array slot. Every entry starts from a SetStyleEntry call that
 * receives the shared local by ref. Some entries then get line settings from ApplyLineProperties
 * through a ref to their _spPr field, a solid fill, a default text format, or body properties.
 * Slots 5 and 6 hold one shared object, and so do slots 20 and 21. The filled array becomes the
 * style's styleEntries before the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartStyle
	{
		/// <summary>
		/// Each call creates a new ChartStyle and a new entry array, so callers never share the
		/// result of an earlier call. All field writes in this method go to the object that the
		/// most recent SetStyleEntry call left in the styleEntry local, so the order of statements
		/// is what ties each setting to its slot.
		/// </summary>
		private static ChartStyle CreateDefaultStyle55()
		{
			ChartStyle chartStyle = new ChartStyle(308);
			// The default marker is a circle of size 6. It is set on the style itself, not on any
			// entry.
			chartStyle.defaultMarker = new MarkerLayout
			{
				_symbol = MarkerStyle.Circle,
				_size = 6
			};
			// Slots 0 through 29 are each assigned below, some in pairs, so no slot is left null
			// when the array is handed to the style.
			StyleEntry[] array = new StyleEntry[30];
			// Starts as null. SetStyleEntry takes it by ref, so it can give the local an object
			// before the first field write at the next statement. Writing a field before that call
			// would dereference null.
			StyleEntry styleEntry = null;
			// Entry 0 uses the minor theme font, Text2 text colour and no modifier. It only gets a
			// bold 9-point text format, with no line or fill set here.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// Entries 0 and 24 are the only bold ones. Every text format in this method uses
			// kerning 1200, and all sizes are 9 except entry 24's 16.
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Bold = true,
				Kerning = 1200
			};
			array[0] = styleEntry;
			// Entry 1 has the same base as entry 0. It adds a thin solid line and uses non-bold
			// 9-point text.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// The ref local binds to the _spPr field of the object styleEntry holds at this
			// moment. That lets ApplyLineProperties write or replace that entry's shape
			// properties. It must be taken after SetStyleEntry, or it would point into the
			// previous entry.
			ref ShapeProperties spPr = ref styleEntry._spPr;
			// The line colour is Text2 with two transform values, 0.15 and 0.85. In most calls
			// here these two values add up to 1: 0.25/0.75, 0.6/0.4, 0.65/0.35, 0.35/0.65 and
			// 0.05/0.95.
			SchemeThemeColors? lineThemeColor = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency = new double?(0.15);
			double? lineLumMod = new double?(0.85);
			double? lnThemeLineLumMod = null;
			// The widths used in this method are related: 19050 is 2 × 9525, and 31750 is 2.5 ×
			// 12700. Changing one width does not rescale the others.
			double? lineW = new double?(9525.0);
			LineCap? lnCap = new LineCap?(LineCap.Flat);
			LineStyle? lnCmpd = new LineStyle?(LineStyle.Single);
			PenAlignment? lnAdj = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin = new LineJoin?(LineJoin.Round);
			DashStyle? lnDash = null;
			double? lnThemeLineTrans = null;
			long? lnMiter = null;
			double? lnThemeLineLumOff = null;
			double? spThemeLineAlpha = null;
			// Arguments are matched by position only, in the order named by these locals: theme
			// colour, two transform values, line luminance modifier, width, cap, compound style,
			// alignment, join, dash, then four more optional values.
			ChartStyle.ApplyLineProperties(ref spPr, lineThemeColor, lineTransparency, lineLumMod, lnThemeLineLumMod, lineW, lnCap, lnCmpd, lnAdj, lineJoin, lnDash, lnThemeLineTrans, lnMiter, lnThemeLineLumOff, spThemeLineAlpha);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[1] = styleEntry;
			// Entry 2 is the only one given a modifier other than None. It combines
			// AllowNoFillOverride and AllowNoLineOverride with a bitwise OR.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ref ShapeProperties spPr2 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor2 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency2 = new double?(0.15);
			double? lineLumMod2 = new double?(0.85);
			double? lnThemeLineLumMod2 = null;
			double? lineW2 = new double?(9525.0);
			LineCap? lnCap2 = new LineCap?(LineCap.Flat);
			LineStyle? lnCmpd2 = new LineStyle?(LineStyle.Single);
			PenAlignment? lnAdj2 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin2 = new LineJoin?(LineJoin.Round);
			DashStyle? lnDash2 = null;
			double? lnThemeLineTrans2 = null;
			long? lnMiter2 = null;
			double? lnThemeLineLumOff2 = null;
			double? spThemeLineAlpha2 = null;
			ChartStyle.ApplyLineProperties(ref spPr2, lineThemeColor2, lineTransparency2, lineLumMod2, lnThemeLineLumMod2, lineW2, lnCap2, lnCmpd2, lnAdj2, lineJoin2, lnDash2, lnThemeLineTrans2, lnMiter2, lnThemeLineLumOff2, spThemeLineAlpha2);
			// The fill is written after ApplyLineProperties. It therefore lands on whatever _spPr
			// holds after that call, even if the call replaced the field through the ref.
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[2] = styleEntry;
			// Entry 3 carries only the 9-point text format on top of its base settings.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[3] = styleEntry;
			// Entry 4's base arguments come through locals. num4 = 2 is cast to ThemeFont and num5
			// = 14 to SchemeThemeColors, so the casts select enum members by underlying value.
			// Reordering or renumbering those enums would change which font and colour this entry
			// gets.
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 2;
			int num5 = 14;
			// Only the first transform value (0.75) is supplied for the text colour. The other
			// four are null.
			double? themeLum = new double?(0.75);
			double? themeLumMod = null;
			double? themeLumOff = null;
			double? themeShade = null;
			double? themeTint = null;
			ChartStyle.SetStyleEntry(ref styleEntry, num, num2, num3, (ThemeFont)num4, new SchemeColor?(ChartStyle.CreateThemeColorWithTransforms((SchemeThemeColors)num5, themeLum, themeLumMod, themeLumOff, themeShade, themeTint, null)), StyleEntryModifier.None);
			ref ShapeProperties spPr3 = ref styleEntry._spPr;
			// Entry 4's line is Dark1 with 0.25/0.75 transforms. No width, cap, compound style,
			// alignment, join or dash is passed.
			SchemeThemeColors? lineThemeColor3 = new SchemeThemeColors?(SchemeThemeColors.Dark1);
			double? lineTransparency3 = new double?(0.25);
			double? lineLumMod3 = new double?(0.75);
			double? lnThemeLineLumMod3 = null;
			double? lineW3 = null;
			LineCap? lnCap3 = null;
			LineStyle? lnCmpd3 = null;
			PenAlignment? lnAdj3 = null;
			LineJoin? lineJoin3 = null;
			DashStyle? lnDash3 = null;
			double? lnThemeLineTrans3 = null;
			long? lnMiter3 = null;
			double? lnThemeLineLumOff3 = null;
			double? spThemeLineAlpha3 = null;
			ChartStyle.ApplyLineProperties(ref spPr3, lineThemeColor3, lineTransparency3, lineLumMod3, lnThemeLineLumMod3, lineW3, lnCap3, lnCmpd3, lnAdj3, lineJoin3, lnDash3, lnThemeLineTrans3, lnMiter3, lnThemeLineLumOff3, spThemeLineAlpha3);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			// Entry 4 is the only entry here that gets body properties. A new TextBodyProperties
			// object is created, so nothing from an earlier entry carries over.
			styleEntry._bodyPr = new TextBodyProperties();
			styleEntry._bodyPr.Rotation = 0.0;
			styleEntry._bodyPr.SpaceFirstLastParagraph = true;
			// Text is clipped in both directions while wrapping is on. Only text taller than the
			// box, or a single word wider than it, is cut off.
			styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			styleEntry._bodyPr.WrapText = true;
			// The left and right insets (3.84) are twice the top and bottom insets (1.92).
			styleEntry._bodyPr.InsetLeft = 3.84;
			styleEntry._bodyPr.InsetTop = 1.92;
			styleEntry._bodyPr.InsetRight = 3.84;
			styleEntry._bodyPr.InsetBottom = 1.92;
			// Vertical anchoring is centred, and AnchorCentered is also set to true.
			styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			styleEntry._bodyPr.AnchorCentered = new bool?(true);
			styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			array[4] = styleEntry;
			// Entries 5 through 9 pass 0, 3, 2 as the first three numbers where the other entries
			// pass 0, 0, 0. The text colour is still Text2.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// Both reference colours are replaced with CreateStyleColor(-1) after SetStyleEntry
			// has run, so these values are the ones kept. This assumes SetStyleEntry leaves
			// _fillRef and _lnRef non-null.
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref ShapeProperties spPr4 = ref styleEntry._spPr;
			// The line uses PhColor with no transforms. It is 9525 wide, flat, single, centred and
			// round-joined. The last argument, 0.95, is the only non-null value in that position
			// among all calls here.
			SchemeThemeColors? lineThemeColor4 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			double? lineTransparency4 = null;
			double? lineLumMod4 = null;
			double? lnThemeLineLumMod4 = null;
			double? lineW4 = new double?(9525.0);
			LineCap? lnCap4 = new LineCap?(LineCap.Flat);
			LineStyle? lnCmpd4 = new LineStyle?(LineStyle.Single);
			PenAlignment? lnAdj4 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin4 = new LineJoin?(LineJoin.Round);
			DashStyle? lnDash4 = null;
			double? lnThemeLineTrans4 = null;
			long? lnMiter4 = null;
			double? lnThemeLineLumOff4 = null;
			double? spThemeLineAlpha4 = new double?(0.95);
			ChartStyle.ApplyLineProperties(ref spPr4, lineThemeColor4, lineTransparency4, lineLumMod4, lnThemeLineLumMod4, lineW4, lnCap4, lnCmpd4, lnAdj4, lineJoin4, lnDash4, lnThemeLineTrans4, lnMiter4, lnThemeLineLumOff4, spThemeLineAlpha4);
			// Slots 5 and 6 reference the same object, so changing one of them later changes both.
			array[6] = (array[5] = styleEntry);
			// Entry 7 sets only the line reference colour, not the fill reference. Its line is the
			// widest here (31750), with round cap and round join.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref ShapeProperties spPr5 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor5 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			double? lineTransparency5 = null;
			double? lineLumMod5 = null;
			double? lnThemeLineLumMod5 = null;
			double? lineW5 = new double?(31750.0);
			LineCap? lnCap5 = new LineCap?(LineCap.Round);
			LineJoin? lineJoin5 = new LineJoin?(LineJoin.Round);
			LineStyle? lnCmpd5 = null;
			PenAlignment? lnAdj5 = null;
			// This is only an alias. The round join reaches ApplyLineProperties through lnJoin in
			// the join position.
			LineJoin? lnJoin = lineJoin5;
			DashStyle? lnDash5 = null;
			double? lnThemeLineTrans5 = null;
			long? lnMiter5 = null;
			double? lnThemeLineLumOff5 = null;
			double? spThemeLineAlpha5 = null;
			ChartStyle.ApplyLineProperties(ref spPr5, lineThemeColor5, lineTransparency5, lineLumMod5, lnThemeLineLumMod5, lineW5, lnCap5, lnCmpd5, lnAdj5, lnJoin, lnDash5, lnThemeLineTrans5, lnMiter5, lnThemeLineLumOff5, spThemeLineAlpha5);
			array[7] = styleEntry;
			// Entry 8 sets only the fill reference colour. Its line is Light2, 12700 wide, with a
			// round join and no cap, compound style or alignment.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ref ShapeProperties spPr6 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor6 = new SchemeThemeColors?(SchemeThemeColors.Light2);
			double? lineTransparency6 = null;
			double? lineLumMod6 = null;
			double? lnThemeLineLumMod6 = null;
			double? lineW6 = new double?(12700.0);
			LineJoin? lineJoin6 = new LineJoin?(LineJoin.Round);
			LineCap? lnCap6 = null;
			LineStyle? lnCmpd6 = null;
			PenAlignment? lnAdj6 = null;
			LineJoin? lnJoin2 = lineJoin6;
			DashStyle? lnDash6 = null;
			double? lnThemeLineTrans6 = null;
			long? lnMiter6 = null;
			double? lnThemeLineLumOff6 = null;
			double? spThemeLineAlpha6 = null;
			ChartStyle.ApplyLineProperties(ref spPr6, lineThemeColor6, lineTransparency6, lineLumMod6, lnThemeLineLumMod6, lineW6, lnCap6, lnCmpd6, lnAdj6, lnJoin2, lnDash6, lnThemeLineTrans6, lnMiter6, lnThemeLineLumOff6, spThemeLineAlpha6);
			array[8] = styleEntry;
			// Entry 9 is the only one among 5 to 9 with Text1 text colour. It sets the line
			// reference colour and a 9525-wide PhColor line with round cap and join.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 3, 2, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref ShapeProperties spPr7 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor7 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			double? lineTransparency7 = null;
			double? lineLumMod7 = null;
			double? lnThemeLineLumMod7 = null;
			double? lineW7 = new double?(9525.0);
			LineCap? lnCap7 = new LineCap?(LineCap.Round);
			LineJoin? lineJoin7 = new LineJoin?(LineJoin.Round);
			LineStyle? lnCmpd7 = null;
			PenAlignment? lnAdj7 = null;
			LineJoin? lnJoin3 = lineJoin7;
			DashStyle? lnDash7 = null;
			double? lnThemeLineTrans7 = null;
			long? lnMiter7 = null;
			double? lnThemeLineLumOff7 = null;
			double? spThemeLineAlpha7 = null;
			ChartStyle.ApplyLineProperties(ref spPr7, lineThemeColor7, lineTransparency7, lineLumMod7, lnThemeLineLumMod7, lineW7, lnCap7, lnCmpd7, lnAdj7, lnJoin3, lnDash7, lnThemeLineTrans7, lnMiter7, lnThemeLineLumOff7, spThemeLineAlpha7);
			array[9] = styleEntry;
			// Entry 10 uses the same Text2 0.15/0.85 line as entry 1 at the same width. It passes
			// no cap, compound style, alignment or join, and it adds 9-point text.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr8 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor8 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency8 = new double?(0.15);
			double? lineLumMod8 = new double?(0.85);
			double? lnThemeLineLumMod8 = null;
			double? lineW8 = new double?(9525.0);
			LineCap? lnCap8 = null;
			LineStyle? lnCmpd8 = null;
			PenAlignment? lnAdj8 = null;
			LineJoin? lineJoin8 = null;
			DashStyle? lnDash8 = null;
			double? lnThemeLineTrans8 = null;
			long? lnMiter8 = null;
			double? lnThemeLineLumOff8 = null;
			double? spThemeLineAlpha8 = null;
			ChartStyle.ApplyLineProperties(ref spPr8, lineThemeColor8, lineTransparency8, lineLumMod8, lnThemeLineLumMod8, lineW8, lnCap8, lnCmpd8, lnAdj8, lineJoin8, lnDash8, lnThemeLineTrans8, lnMiter8, lnThemeLineLumOff8, spThemeLineAlpha8);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[10] = styleEntry;
			// Entry 11 uses Dark1 as its text colour instead of Text2. Its line is Text1 with
			// 0.65/0.35 transforms.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
			ref ShapeProperties spPr9 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor9 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? lineTransparency9 = new double?(0.65);
			double? lineLumMod9 = new double?(0.35);
			double? lnThemeLineLumMod9 = null;
			double? lineW9 = new double?(9525.0);
			LineCap? lnCap9 = null;
			LineStyle? lnCmpd9 = null;
			PenAlignment? lnAdj9 = null;
			LineJoin? lineJoin9 = null;
			DashStyle? lnDash9 = null;
			double? lnThemeLineTrans9 = null;
			long? lnMiter9 = null;
			double? lnThemeLineLumOff9 = null;
			double? spThemeLineAlpha9 = null;
			ChartStyle.ApplyLineProperties(ref spPr9, lineThemeColor9, lineTransparency9, lineLumMod9, lnThemeLineLumMod9, lineW9, lnCap9, lnCmpd9, lnAdj9, lineJoin9, lnDash9, lnThemeLineTrans9, lnMiter9, lnThemeLineLumOff9, spThemeLineAlpha9);
			// The fill colour is theme value 13, cast like num5 above, with the same 0.65/0.35
			// pair as the line. The three locals after it are all null and fill the remaining
			// transform positions.
			ShapeProperties shapeProperties = styleEntry._spPr;
			int num6 = 13;
			double? themeLum2 = new double?(0.65);
			double? themeLumMod2 = new double?(0.35);
			double? lineTransparency10 = null;
			double? lineLumMod10 = null;
			double? lnThemeLineLumMod10 = null;
			shapeProperties._fill = new SolidColorBrush(ChartStyle.CreateThemeColorWithTransforms((SchemeThemeColors)num6, themeLum2, themeLumMod2, lineTransparency10, lineLumMod10, lnThemeLineLumMod10, null));
			array[11] = styleEntry;
			// Entries 12, 17 and 23 get identical dashed lines: Text2 with 0.6/0.4 transforms,
			// 9525 wide, using DashStyle.Dash.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr10 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor10 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency11 = new double?(0.6);
			double? lineLumMod11 = new double?(0.4);
			double? lnThemeLineLumMod11 = null;
			double? lineW10 = new double?(9525.0);
			DashStyle? lnDash10 = new DashStyle?(DashStyle.Dash);
			LineCap? lnCap10 = null;
			LineStyle? lnCmpd10 = null;
			PenAlignment? lnAdj10 = null;
			LineJoin? lineJoin10 = null;
			// This aliases the dash value into the dash position of the call below.
			DashStyle? lnDash11 = lnDash10;
			double? lnThemeLineTrans10 = null;
			long? lnMiter10 = null;
			double? lnThemeLineLumOff10 = null;
			double? spThemeLineAlpha10 = null;
			ChartStyle.ApplyLineProperties(ref spPr10, lineThemeColor10, lineTransparency11, lineLumMod11, lnThemeLineLumMod11, lineW10, lnCap10, lnCmpd10, lnAdj10, lineJoin10, lnDash11, lnThemeLineTrans10, lnMiter10, lnThemeLineLumOff10, spThemeLineAlpha10);
			array[12] = styleEntry;
			// Entry 13 breaks the paired pattern. It passes 0.75 in the second position and null
			// in the third, with a 9525-wide round-joined Text2 line.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr11 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor11 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency12 = new double?(0.75);
			double? lnThemeLineLumMod12 = null;
			double? lnThemeLineLumOff11 = null;
			double? lineW11 = new double?(9525.0);
			LineJoin? lineJoin11 = new LineJoin?(LineJoin.Round);
			LineCap? lnCap11 = null;
			LineStyle? lnCmpd11 = null;
			PenAlignment? lnAdj11 = null;
			LineJoin? lnJoin4 = lineJoin11;
			DashStyle? lnDash12 = null;
			double? lnThemeLineTrans11 = null;
			long? lnMiter11 = null;
			double? spThemeLineAlpha11 = null;
			// Only position decides what each value sets. The third, fourth, thirteenth and
			// fourteenth arguments are null here, whatever the locals holding them are called.
			ChartStyle.ApplyLineProperties(ref spPr11, lineThemeColor11, lineTransparency12, lnThemeLineLumMod12, lnThemeLineLumOff11, lineW11, lnCap11, lnCmpd11, lnAdj11, lnJoin4, lnDash12, lnThemeLineTrans11, lnMiter11, spThemeLineAlpha11, null);
			array[13] = styleEntry;
			// Entry 14 keeps only what SetStyleEntry gives it.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			array[14] = styleEntry;
			// Entry 15 repeats entry 1's line exactly but has no text format.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr12 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor12 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency13 = new double?(0.15);
			double? lineLumMod12 = new double?(0.85);
			double? lnThemeLineLumMod13 = null;
			double? lineW12 = new double?(9525.0);
			LineCap? lnCap12 = new LineCap?(LineCap.Flat);
			LineStyle? lnCmpd12 = new LineStyle?(LineStyle.Single);
			PenAlignment? lnAdj12 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin12 = new LineJoin?(LineJoin.Round);
			DashStyle? lnDash13 = null;
			double? lnThemeLineTrans12 = null;
			long? lnMiter12 = null;
			double? lnThemeLineLumOff12 = null;
			double? spThemeLineAlpha12 = null;
			ChartStyle.ApplyLineProperties(ref spPr12, lineThemeColor12, lineTransparency13, lineLumMod12, lnThemeLineLumMod13, lineW12, lnCap12, lnCmpd12, lnAdj12, lineJoin12, lnDash13, lnThemeLineTrans12, lnMiter12, lnThemeLineLumOff12, spThemeLineAlpha12);
			array[15] = styleEntry;
			// Entry 16 uses 0.05/0.95 transforms on a Text2 line.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr13 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor13 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency14 = new double?(0.05);
			double? lineLumMod13 = new double?(0.95);
			double? lnThemeLineLumMod14 = null;
			double? lnThemeLineLumOff13 = null;
			LineCap? lnCap13 = null;
			LineStyle? lnCmpd13 = null;
			PenAlignment? lnAdj13 = null;
			LineJoin? lnJoin5 = null;
			DashStyle? lnDash14 = null;
			double? lnThemeLineTrans13 = null;
			long? lnMiter13 = null;
			double? lineW13 = null;
			double? spThemeLineAlpha13 = null;
			// The fifth argument, which carries the width in the other calls, is null here. With
			// every later position also null, this entry gets only colour and transforms.
			ChartStyle.ApplyLineProperties(ref spPr13, lineThemeColor13, lineTransparency14, lineLumMod13, lnThemeLineLumMod14, lnThemeLineLumOff13, lnCap13, lnCmpd13, lnAdj13, lnJoin5, lnDash14, lnThemeLineTrans13, lnMiter13, lineW13, spThemeLineAlpha13);
			array[16] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr14 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor14 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency15 = new double?(0.6);
			double? lineLumMod14 = new double?(0.4);
			double? lnThemeLineLumMod15 = null;
			double? lineW14 = new double?(9525.0);
			DashStyle? lnDash15 = new DashStyle?(DashStyle.Dash);
			LineCap? lnCap14 = null;
			LineStyle? lnCmpd14 = null;
			PenAlignment? lnAdj14 = null;
			LineJoin? lineJoin13 = null;
			DashStyle? lnDash16 = lnDash15;
			double? lnThemeLineTrans14 = null;
			long? lnMiter14 = null;
			double? lnThemeLineLumOff14 = null;
			double? spThemeLineAlpha14 = null;
			ChartStyle.ApplyLineProperties(ref spPr14, lineThemeColor14, lineTransparency15, lineLumMod14, lnThemeLineLumMod15, lineW14, lnCap14, lnCmpd14, lnAdj14, lineJoin13, lnDash16, lnThemeLineTrans14, lnMiter14, lnThemeLineLumOff14, spThemeLineAlpha14);
			array[17] = styleEntry;
			// Entry 18 is a 9525-wide Text2 line with 0.35/0.65 transforms and nothing else set.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr15 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor15 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency16 = new double?(0.35);
			double? lineLumMod15 = new double?(0.65);
			double? lnThemeLineLumMod16 = null;
			double? lineW15 = new double?(9525.0);
			LineCap? lnCap15 = null;
			LineStyle? lnCmpd15 = null;
			PenAlignment? lnAdj15 = null;
			LineJoin? lnJoin6 = null;
			DashStyle? lnDash17 = null;
			double? lnThemeLineTrans15 = null;
			long? lnMiter15 = null;
			double? lineW16 = null;
			double? spThemeLineAlpha15 = null;
			ChartStyle.ApplyLineProperties(ref spPr15, lineThemeColor15, lineTransparency16, lineLumMod15, lnThemeLineLumMod16, lineW15, lnCap15, lnCmpd15, lnAdj15, lnJoin6, lnDash17, lnThemeLineTrans15, lnMiter15, lineW16, spThemeLineAlpha15);
			array[18] = styleEntry;
			// Entry 19 adds only the 9-point text format.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[19] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			// Slots 20 and 21 share one bare entry that has no further settings.
			array[21] = (array[20] = styleEntry);
			// Entry 22 repeats entry 1 exactly: the same line settings and non-bold 9-point text.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr16 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor16 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency17 = new double?(0.15);
			double? lineLumMod16 = new double?(0.85);
			double? lnThemeLineLumMod17 = null;
			double? lineW17 = new double?(9525.0);
			LineCap? lnCap16 = new LineCap?(LineCap.Flat);
			LineStyle? lnCmpd16 = new LineStyle?(LineStyle.Single);
			PenAlignment? lnAdj16 = new PenAlignment?(PenAlignment.Center);
			LineJoin? lineJoin14 = new LineJoin?(LineJoin.Round);
			DashStyle? lnDash18 = null;
			double? lnThemeLineTrans16 = null;
			long? lnMiter16 = null;
			double? lnThemeLineLumOff15 = null;
			double? spThemeLineAlpha16 = null;
			ChartStyle.ApplyLineProperties(ref spPr16, lineThemeColor16, lineTransparency17, lineLumMod16, lnThemeLineLumMod17, lineW17, lnCap16, lnCmpd16, lnAdj16, lineJoin14, lnDash18, lnThemeLineTrans16, lnMiter16, lnThemeLineLumOff15, spThemeLineAlpha16);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[22] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr17 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor17 = new SchemeThemeColors?(SchemeThemeColors.Text2);
			double? lineTransparency18 = new double?(0.6);
			double? lineLumMod17 = new double?(0.4);
			double? lnThemeLineLumMod18 = null;
			double? lineW18 = new double?(9525.0);
			DashStyle? lnDash19 = new DashStyle?(DashStyle.Dash);
			LineCap? lnCap17 = null;
			LineStyle? lnCmpd17 = null;
			PenAlignment? lnAdj17 = null;
			LineJoin? lineJoin15 = null;
			DashStyle? lnDash20 = lnDash19;
			double? lnThemeLineTrans17 = null;
			long? lnMiter17 = null;
			double? lnThemeLineLumOff16 = null;
			double? spThemeLineAlpha17 = null;
			ChartStyle.ApplyLineProperties(ref spPr17, lineThemeColor17, lineTransparency18, lineLumMod17, lnThemeLineLumMod18, lineW18, lnCap17, lnCmpd17, lnAdj17, lineJoin15, lnDash20, lnThemeLineTrans17, lnMiter17, lnThemeLineLumOff16, spThemeLineAlpha17);
			array[23] = styleEntry;
			// Entry 24 has the largest text in the style: 16 points and bold.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 16.0,
				Bold = true,
				Kerning = 1200
			};
			array[24] = styleEntry;
			// Entry 25 sets the line reference colour. Its PhColor line is 19050 wide, with a
			// round cap and RoundDash. That is the only rounded dash here.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ref ShapeProperties spPr18 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor18 = new SchemeThemeColors?(SchemeThemeColors.PhColor);
			double? lineTransparency19 = null;
			double? lineLumMod18 = null;
			double? lnThemeLineLumMod19 = null;
			double? lineW19 = new double?(19050.0);
			LineCap? lnCap18 = new LineCap?(LineCap.Round);
			LineStyle? lnCmpd18 = null;
			PenAlignment? lnAdj18 = null;
			LineJoin? lineJoin16 = null;
			DashStyle? lnDash21 = new DashStyle?(DashStyle.RoundDash);
			double? lnThemeLineTrans18 = null;
			long? lnMiter18 = null;
			double? lnThemeLineLumOff17 = null;
			double? spThemeLineAlpha18 = null;
			ChartStyle.ApplyLineProperties(ref spPr18, lineThemeColor18, lineTransparency19, lineLumMod18, lnThemeLineLumMod19, lineW19, lnCap18, lnCmpd18, lnAdj18, lineJoin16, lnDash21, lnThemeLineTrans18, lnMiter18, lnThemeLineLumOff17, spThemeLineAlpha18);
			array[25] = styleEntry;
			// Entry 26 adds only the 9-point text format.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[26] = styleEntry;
			// Entry 27 has a Text1 line with 0.15/0.85 transforms and a Light1 fill. The fill is
			// written after the line call, as in entry 2.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			ref ShapeProperties spPr19 = ref styleEntry._spPr;
			SchemeThemeColors? lineThemeColor19 = new SchemeThemeColors?(SchemeThemeColors.Text1);
			double? lineTransparency20 = new double?(0.15);
			double? lineLumMod19 = new double?(0.85);
			double? lnThemeLineLumMod20 = null;
			double? lineW20 = new double?(9525.0);
			LineCap? lnCap19 = null;
			LineStyle? lnCmpd19 = null;
			PenAlignment? lnAdj19 = null;
			LineJoin? lineJoin17 = null;
			DashStyle? lnDash22 = null;
			double? lnThemeLineTrans19 = null;
			long? lnMiter19 = null;
			double? lnThemeLineLumOff18 = null;
			double? spThemeLineAlpha19 = null;
			ChartStyle.ApplyLineProperties(ref spPr19, lineThemeColor19, lineTransparency20, lineLumMod19, lnThemeLineLumMod20, lineW20, lnCap19, lnCmpd19, lnAdj19, lineJoin17, lnDash22, lnThemeLineTrans19, lnMiter19, lnThemeLineLumOff18, spThemeLineAlpha19);
			styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			array[27] = styleEntry;
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			styleEntry._defRPr = new TextFormat(true)
			{
				FontSize = 9.0,
				Kerning = 1200
			};
			array[28] = styleEntry;
			// Entry 29, the last slot, keeps only its SetStyleEntry base.
			ChartStyle.SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.None);
			array[29] = styleEntry;
			// The style receives this same array reference, so the shared objects in slots 5/6 and
			// 20/21 stay shared inside the returned style.
			chartStyle.styleEntries = array;
			return chartStyle;
		}
	}
}
