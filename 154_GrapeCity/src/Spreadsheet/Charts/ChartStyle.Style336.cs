/*
 * Builds the built-in chart style numbered 336 as a fixed table of 30 style entries, and gives it
 * a default circle marker of size 6. Every slot follows the same steps on one reused variable e:
 * SetStyleEntry fills it with references, font and text color, then optional calls adjust its
 * line, fill, text format or body properties before it is stored at its index. Each adjustment
 * works on the entry from the SetStyleEntry call just before it, so the steps in a block must stay
 * in order. The finished array is placed in styleEntries and returned with the style.
 */
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    using GcDrawing = GrapeCity.Drawing;

    public partial class ChartStyle
    {
        private static ChartStyle CreateDefaultStyles28()
        {
            // The 336 passed to the constructor is this style's number; all 30 slots of a below
            // must be filled before the array is attached at the end.
            var r = new ChartStyle(336) { defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 } };
            var a = new StyleEntry[30];
            // One variable is reused for every slot. Each block starts with SetStyleEntry(ref e,
            // ...), which writes to e before anything else reads it, so the null start value is
            // never dereferenced.
            StyleEntry e = null;

            // Slot 0 matches slot 3 except that its text is bold.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._defRPr = new GcDrawing.TextFormat(true)
            { FontSize = 9, Bold = true, Kerning = 1200 };
            a[0] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null,
                9525, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[1] = e;

            // Slot 2 matches slot 1 except for the two override flags and the Background1 fill
            // added below.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null,
                9525, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round);
            e._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[2] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[3] = e;

            // Slot 4 is the only entry that uses the major theme font. Its text color is Dark2
            // with one transform value, and it is the only slot that sets text body properties.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null,
                null, null, null, null, null);
            e._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            e._bodyPr = new GcDrawing.TextBodyProperties();
            e._bodyPr.Rotation = 0;
            e._bodyPr.SpaceFirstLastParagraph = true;
            e._bodyPr.VerticalOverflowValue = GcDrawing.TextOverflowType.Clip;
            e._bodyPr.HorizontalOverflowValue = GcDrawing.TextOverflowType.Clip;
            e._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            e._bodyPr.WrapText = true;
            // Left and right insets (3.84) are twice the top and bottom insets (1.92).
            e._bodyPr.InsetLeft = 3.84;
            e._bodyPr.InsetTop = 1.92;
            e._bodyPr.InsetRight = 3.84;
            e._bodyPr.InsetBottom = 1.92;
            e._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            e._bodyPr.AnchorCentered = true;
            e._bodyPr.AutoFit = global::ChartDefaults.Rect;
            a[4] = e;

            // Slots 5 to 9 pass 0, 3, 2 as the first three arguments, where every other slot
            // passes defaults. Each then sets a style color of -1 on either its fill reference or
            // its line reference.
            SetStyleEntry(ref e, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 hold the same entry object, so a later change made through either
            // index also shows in the other.
            a[5] = a[6] = e;

            // Slots 7 and 9 differ only in the width argument, 31750 here and 9525 in slot 9.
            SetStyleEntry(ref e, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null,
                31750, GcDrawing.LineCap.Round, null, null, GcDrawing.LineJoin.Round);
            a[7] = e;

            // Unlike slots 7 and 9, slot 8 keeps the style color on the fill reference and draws
            // its line in Light2 at width 12700.
            SetStyleEntry(ref e, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Light2, null, null, null,
                12700, null, null, null, GcDrawing.LineJoin.Round);
            a[8] = e;

            SetStyleEntry(ref e, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null,
                9525, GcDrawing.LineCap.Round, null, null, GcDrawing.LineJoin.Round);
            a[9] = e;

            // Slot 10 uses the same color values and width as slot 1 but passes no cap, style,
            // alignment or join arguments.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.15, 0.85,
                null, 9525);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[10] = e;

            // Slot 11 is the only entry whose text color is Dark1. Its fill below uses the same
            // Dark1 transform values, 0.65 and 0.35, that its line uses with Text1.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.65, 0.35,
                null, 9525);
            e._spPr._fill = new GcDrawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            a[11] = e;

            // Slots 12, 17 and 23 are built the same way: a Text2 line with values 0.6 and 0.4,
            // width 9525 and a dash style.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.6, 0.4,
                null, 9525, null, null, null, null, GcDrawing.DashStyle.Dash);
            a[12] = e;

            // Slot 13 passes only one transform value (0.75) and sets a round join.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.75, null,
                null, 9525, null, null, null, GcDrawing.LineJoin.Round);
            a[13] = e;

            // Slots 14, 20, 21 and 29 keep only what SetStyleEntry sets and get no further
            // changes.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            a[14] = e;

            // Slot 15 has the same line as slot 1 but no text format.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null,
                9525, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round);
            a[15] = e;

            // Slot 16 passes only the two color values, 0.05 and 0.95, and leaves every later line
            // argument at its default.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.05, 0.95);
            a[16] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.6, 0.4,
                null, 9525, null, null, null, null, GcDrawing.DashStyle.Dash);
            a[17] = e;

            // Slot 18 is a 9525-wide Text2 line with values 0.35 and 0.65.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.35, 0.65,
                null, 9525);
            a[18] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[19] = e;

            // The chained assignment stores one object in both slots 20 and 21.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            a[20] = a[21] = e;

            // Slot 22 is built exactly like slot 1.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null,
                9525, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[22] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text2, 0.6, 0.4,
                null, 9525, null, null, null, null, GcDrawing.DashStyle.Dash);
            a[23] = e;

            // Slot 24 has the largest text in the table, 16 and bold. All other text formats in
            // this method use 9.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200 };
            a[24] = e;

            // Slot 25 follows the pattern of slots 7 and 9, a style-color line reference with a
            // PhColor line, but at width 19050 with a round dash.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null,
                19050, GcDrawing.LineCap.Round, null, null, null, GcDrawing.DashStyle.RoundDash);
            a[25] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[26] = e;

            // Slot 27 combines a Text1 line with a Light1 fill, the same fill color slot 4 uses.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null,
                9525);
            e._spPr._fill = new GcDrawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            a[27] = e;

            // Slot 28 repeats the plain 9-point text entry of slots 3, 19 and 26.
            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            e._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9, Kerning = 1200 };
            a[28] = e;

            SetStyleEntry(ref e, default, default, default, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), default);
            a[29] = e;

            // The array is attached only after all 30 slots are filled, so the style never holds a
            // partly built table.
            r.styleEntries = a;

            return r;
        }
    }
}
