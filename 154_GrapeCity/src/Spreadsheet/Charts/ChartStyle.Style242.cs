/*
 * Builds chart style 242 as a ChartStyle with a circle default marker and a table of 30 style
 * entries. BuildDefaultStyle6 fills the table one slot at a time. For each slot it calls
 * SetStyleEntry on the shared oEntry variable, then adjusts that entry's shape line through
 * ApplyLineProperties, its fill, its default run format or its body properties, and only then
 * stores it. Every SetStyleEntry call passes ThemeFont.Minor, and every slot except 4 and 11 uses
 * Text2 as its font color. The array is attached to the style only after all slots from 0 to 29
 * are filled.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts {
	using Style = GrapeCity.Spreadsheet.Charts.ChartStyle;

	public partial class ChartStyle {

		/// <summary>
		/// The array is sized to exactly 30 and every index from 0 to 29 is assigned below, two of
		/// them through chained assignments, so no slot is left null. Adding a slot means growing
		/// the array and assigning the new index.
		/// </summary>
		static Style BuildDefaultStyle6 () {
			Style oStyle = new Style ( 242 );
			// Circle markers of size 5 serve as the style's fallback marker.
			oStyle.defaultMarker = new MarkerLayout () { _symbol = MarkerStyle.Circle, _size = 5 };
			var a = new StyleEntry[30];
			// oEntry starts as null and is handed to SetStyleEntry by reference before any field
			// of it is touched, so each slot's setup must begin with that call.
			StyleEntry oEntry = null;
			// Slot 0 has no line or fill settings, and it is the only 9-point slot whose text is
			// bold.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200, Bold = true };
			a[0] = oEntry;
			// Slots 1, 15 and 22 get the same line: Text2 with the pair 0.15 and 0.85, width 9525,
			// round cap and join, single style, centered. Slots 1 and 22 also carry 9-point text,
			// while slot 15 does not.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );

			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[1] = oEntry;
			// Slot 2 is the only entry whose modifier is not None; it combines the no-fill and
			// no-line override flags.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
			// The fill is assigned after ApplyLineProperties, so it lands on whatever _spPr holds
			// once that call, which gets _spPr by reference, has returned.
			oEntry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.Background1 ) );

			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[2] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[3] = oEntry;
			// Slot 4 takes its font color from Dark2 with a 0.75 transform rather than plain
			// Text2. Its line uses Dark1 with 0.25 and 0.75, and it is filled with Light1.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms ( SchemeThemeColors.Dark2, 0.75, null, null, null, null, null ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null );
			oEntry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.Light1 ) );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			// Slot 4 is the only entry given text body properties: text wraps, overflow is clipped
			// both ways, rotation is 0 and the anchor is centered.
			oEntry._bodyPr = new TextBodyProperties ();
			oEntry._bodyPr.Rotation = 0;
			oEntry._bodyPr.SpaceFirstLastParagraph = true;
			oEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
			oEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
			oEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
			oEntry._bodyPr.WrapText = true;
			// The left and right insets (3.84) are twice the top and bottom insets (1.92).
			oEntry._bodyPr.InsetLeft = 3.84;
			oEntry._bodyPr.InsetTop = 1.92;
			oEntry._bodyPr.InsetRight = 3.84;
			oEntry._bodyPr.InsetBottom = 1.92;
			oEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			oEntry._bodyPr.AnchorCentered = true;
			oEntry._bodyPr.AutoFit = ChartDefaults.Rect;
			a[4] = oEntry;
			// Slots 5 through 9 are the only ones passing 3 and 2 as the second and third numbers
			// to SetStyleEntry; every other slot passes zeros.
			SetStyleEntry ( ref oEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			// Slots 5 and 6 put the -1 style color on the fill reference only and leave the line
			// untouched.
			oEntry._fillRef._color = SchemeColor.CreateStyleColor ( -1 );
			// StyleEntry is a reference type, so a[5] and a[6] hold the same object; changing a
			// field of one also changes the other. The same applies to a[20] and a[21].
			a[6] = a[5] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._lnRef._color = SchemeColor.CreateStyleColor ( -1 );
			// Slots 7 and 9 are identical: the -1 style color on the line reference, plus a
			// PhColor line of width 9525 with a flat cap and round join.
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null );
			a[7] = oEntry;
			// Slot 8 sets the -1 style color on both the line and fill references, and its line
			// sets no cap.
			SetStyleEntry ( ref oEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._lnRef._color = SchemeColor.CreateStyleColor ( -1 );
			oEntry._fillRef._color = SchemeColor.CreateStyleColor ( -1 );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null );
			a[8] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._lnRef._color = SchemeColor.CreateStyleColor ( -1 );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null );
			a[9] = oEntry;
			// Slot 10 has a plain Text2 line of width 9525 with no cap, join or dash, plus 9-point
			// text.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[10] = oEntry;
			// Slot 11 uses Dark1 for its font color, and its line and fill share the transform
			// pair 0.65 and 0.35, with the line on Text1.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Dark1 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null );
			oEntry._spPr._fill = new SolidColorBrush ( CreateThemeColorWithTransforms ( SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null ) );
			a[11] = oEntry;
			// Slots 12, 17 and 23 are identical dotted lines: Text2 with 0.6 and 0.4, width 9525,
			// RoundDot dashes.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.RoundDot, null, null, null, null );
			a[12] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			// Slot 13 passes only 0.75 as its first transform, leaving the second null, unlike the
			// paired values elsewhere.
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null );
			a[13] = oEntry;
			// Slot 14 keeps only what SetStyleEntry gives it, as do slots 20, 21 and 29.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			a[14] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
			a[15] = oEntry;
			// Slot 16 gives no width, so only the color and its pair 0.05 and 0.95 are set on its
			// line.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null );
			a[16] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.RoundDot, null, null, null, null );
			a[17] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			// Slot 18 uses the pair 0.35 and 0.65 with width 9525.
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null );
			a[18] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[19] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			a[21] = a[20] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[22] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.RoundDot, null, null, null, null );
			a[23] = oEntry;
			// Slot 24 has the largest text in the table, 16-point bold.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 16d, Bold = true, Kerning = 1200 };
			a[24] = oEntry;
			// Slot 25 resembles slots 7 and 9, with a flat cap but no round join, and it keeps the
			// zero arguments in SetStyleEntry.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._lnRef._color = SchemeColor.CreateStyleColor ( -1 );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, null, null, null, null, null, null );
			a[25] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[26] = oEntry;
			// Slot 27 is drawn with a Text1 line at 0.15 and 0.85 and filled with Light1.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null );
			oEntry._spPr._fill = new SolidColorBrush ( SchemeColor.CreateThemeColor ( SchemeThemeColors.Light1 ) );
			a[27] = oEntry;
			// Slot 28 sets a Text2 line at 0.4 and 0.6 with no width, plus 9-point text.
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			ApplyLineProperties ( ref oEntry._spPr, SchemeThemeColors.Text2, 0.4, 0.6, null, null, null, null, null, null, null, null, null, null, null );

			oEntry._defRPr = new TextFormat ( true ) { FontSize = 9d, Kerning = 1200 };
			a[28] = oEntry;
			SetStyleEntry ( ref oEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor ( SchemeThemeColors.Text2 ), StyleEntryModifier.None );
			a[29] = oEntry;
			// The table is attached only after slot 29 is filled.
			oStyle.styleEntries = a;
			return oStyle;
		}
	}
}
