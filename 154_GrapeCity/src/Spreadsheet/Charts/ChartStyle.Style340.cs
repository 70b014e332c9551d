/*
 * Builds one fixed chart style preset with id 340, made of a default marker and a table of 30
 * style entries that is stored on the new ChartStyle. Each entry is filled the same way:
 * SetStyleEntry sets its base values, then line, fill, text-run or text-body properties are
 * adjusted on the same object, and only then is it written to its slot. Every slot from 0x0 to
 * 0x1d is assigned. Two pairs of slots hold one shared object rather than two copies.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Private static factory that needs no outside state. Each call creates a new ChartStyle
        /// and a new entry array, so callers can change the result without touching other
        /// instances.
        /// </summary>
        private static ChartStyle CreateDefaultStyle22()
        {
            // The id 340 given to the constructor identifies this preset. The method name carries
            // a different number.
            var obj = new ChartStyle(340);
            // Series that get no marker setting of their own fall back to this circle of size 6.
            obj.defaultMarker = new MarkerLayout()
            {_symbol = MarkerStyle.Circle, _size = 6};
            // 0x1e is 30 slots, indexed 0x0 to 0x1d. Adding an entry means enlarging this length,
            // or the store will throw IndexOutOfRangeException.
            var array = new StyleEntry[0x1e];
            // One variable serves as the cursor for every entry. SetStyleEntry receives it by
            // reference, so what each slot holds is whatever style refers to after that call and
            // the edits that follow it on the same line.
            StyleEntry style = null;
            // The pair passed with the theme color here, 0.65 and 0.35, always sums to 1 in this
            // method: 0.15/0.85, 0.25/0.75, 0.05/0.95, 0.75/0.25 and 0.35/0.65 follow the same
            // pattern. Most text-bearing entries repeat this 9-point run format with kerning 1200.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x0] = style;
            // Same text setup as slot 0, plus a line in Text1 with the 0.15/0.85 pair. This entry
            // and slot 0x16 are identical and pass 12700 where most line entries pass 9525.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x1] = style;
            // Only this entry combines AllowNoFillOverride and AllowNoLineOverride; every other
            // entry passes None. The fill is assigned after ApplyLineProperties because that
            // method takes _spPr by reference and may replace it, which would drop a fill set
            // earlier.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1)); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x2] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x3] = style;
            // Slot 0x4 is built across three lines and is stored only at the end of the body
            // settings. Its line uses Dark1 with 0.25/0.75 and leaves every other line argument
            // null, and its fill is solid Light1.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, default(double?), default(double?), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // _bodyPr is created before its properties are set, since the entry is not shown to
            // have one after SetStyleEntry.
            style._bodyPr = new TextBodyProperties();
            // Text wraps and clips on both axes, is anchored centered, and has insets of 3.84 on
            // the left and right and 1.92 on the top and bottom. Of all 30 entries, only this one
            // gets body properties.
            style._bodyPr.Rotation = 0.0; style._bodyPr.SpaceFirstLastParagraph = true; style._bodyPr.VerticalOverflowValue = TextOverflowType.Clip; style._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip; style._bodyPr.VerticalText = TextOrientation.Horizontal; style._bodyPr.WrapText = true; style._bodyPr.InsetLeft = 3.84; style._bodyPr.InsetTop = 1.92; style._bodyPr.InsetRight = 3.84; style._bodyPr.InsetBottom = 1.92; style._bodyPr.AnchorAlignment = VerticalAlignment.Center; style._bodyPr.AnchorCentered = true; style._bodyPr.AutoFit = global::ChartDefaults.Rect; array[0x4] = style;
            // The chained assignment puts a single object into slots 0x5 and 0x6, so any later
            // change through either slot shows in both. Slots 0x5 to 0x9 are the only ones that
            // pass 0x3 rather than 0x0 as the second and third values. This one replaces only the
            // fill-reference color, with -1.
            SetStyleEntry(ref style, 0x0, 0x3, 0x3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); style._fillRef._color = SchemeColor.CreateStyleColor(0 - 0x1); array[0x6] = array[0x5] = style;
            // This one replaces the line-reference color with -1 instead, and sets a PhColor line
            // with 34925 in the numeric position, a flat cap and a round join.
            SetStyleEntry(ref style, 0x0, 0x3, 0x3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); style._lnRef._color = SchemeColor.CreateStyleColor(0 - 0x1); ApplyLineProperties(ref style._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 34925, LineCap.Flat, default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x7] = style;
            // Both the line-reference and fill-reference colors are replaced with -1 here. The
            // PhColor line passes 9525 and leaves the cap null.
            SetStyleEntry(ref style, 0x0, 0x3, 0x3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); style._lnRef._color = SchemeColor.CreateStyleColor(0 - 0x1); style._fillRef._color = SchemeColor.CreateStyleColor(0 - 0x1); ApplyLineProperties(ref style._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x8] = style;
            // Matches slot 0x7 except that it passes 9525 instead of 34925.
            SetStyleEntry(ref style, 0x0, 0x3, 0x3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); style._lnRef._color = SchemeColor.CreateStyleColor(0 - 0x1); ApplyLineProperties(ref style._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 9525, LineCap.Flat, default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x9] = style;
            // Like slot 0x1 with 9525, but the fill is set to Brush.Empty after the line is
            // applied.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._spPr._fill = Brush.Empty; style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0xa] = style;
            // Both the line and the solid fill use the 0.65/0.35 pair, with Text1 for the line and
            // Dark1 for the fill. Except for 9525, all other line arguments stay null.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.65, 0.35, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?))); array[0xb] = style;
            // Text1 lines with the full round-cap, single, centered, round-join set appear in
            // slots 0xc, 0xd, 0xf, 0x10, 0x11, 0x12 and 0x17. Only the transform pair differs
            // among them: 0xc and 0x12 match 0x17.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0xc] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.65, 0.35, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0xd] = style;
            // Slots 0xe, 0x14, 0x15 and 0x1d get nothing beyond SetStyleEntry with a Light1 color.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); array[0xe] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0xf] = style;
            // 0.05/0.95 appears only in this entry.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.05, 0.95, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x10] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.75, 0.25, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x11] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x12] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x13] = style;
            // Slots 0x14 and 0x15 share one object in the same way as 0x5 and 0x6.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); array[0x14] = array[0x15] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x16] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x17] = style;
            // Only this entry departs from the 9-point run: it uses 16 points and bold, with
            // spacing and baseline set explicitly to zero.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); style._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Spacing = 0, Baseline = 0.0 }; array[0x18] = style;
            // A PhColor line whose line-reference color is replaced with -1, passing 19050, a flat
            // cap and null for the other line options.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); style._lnRef._color = SchemeColor.CreateStyleColor(0 - 0x1); ApplyLineProperties(ref style._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 19050, LineCap.Flat, default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); array[0x19] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x1a] = style;
            // The text color is Dark1, while the line uses Text1 with 0.15/0.85 and the fill is
            // solid Light1.
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None); ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)); array[0x1b] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None); style._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; array[0x1c] = style;
            SetStyleEntry(ref style, 0x0, 0x0, 0x0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None); array[0x1d] = style;
            // The array is attached only after all 30 slots are filled. The object is therefore
            // complete when it is returned.
            obj.styleEntries = array;
            return obj;
        }
    }
}
