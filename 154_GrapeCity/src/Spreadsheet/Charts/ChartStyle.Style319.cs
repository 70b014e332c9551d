/*
 * Builds the chart style numbered 319, with a default circle marker of size 4 and a table of 30
 * style entries at indexes 0 through 29. A single local, se, is passed by ref to SetStyleEntry at
 * the start of each block, along with three zeros, ThemeFont.Minor, a text color and
 * StyleEntryModifier.None. The block then sets se's line, fill, text-run and text-body parts and
 * stores it at the index named in its comment. Slots 5 and 6, and slots 20 and 21, each hold one
 * shared entry. The filled array becomes the style's entries.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        #region 19.2 styles

        /// <summary>
        /// Each call constructs a new ChartStyle and a new entry array, so callers never share or
        /// mutate one instance through this method.
        /// </summary>
        private static ChartStyle CreateDefaultStyle65()
        {
            var ret = new ChartStyle(319);
            // Series that set no marker of their own fall back to this circle of size 4.
            ret.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 4 };

            // The length must match the highest stored index plus one, because idx29 is written
            // last. Adding an entry without growing the array throws IndexOutOfRangeException at
            // the store.
            var entries = new StyleEntry[30];
            // se starts as null and is only ever filled through SetStyleEntry's ref parameter.
            // Each block therefore calls SetStyleEntry before touching any field of se.
            StyleEntry se = null;

            // idx0
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Of all the entries, only idx0 sets Bold = true. The other 9-point entries leave Bold
            // unset, and idx24 sets it to false.
            se._defRPr = new TextFormat(true) { FontSize = 9d, Bold = true, Kerning = 1200 };
            entries[0] = se;

            // idx1
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // ApplyLineProperties receives se._spPr by ref, so it can assign the shape properties
            // on the entry itself. Later lines write into se._spPr._fill on that object. The
            // trailing nulls leave those line options unset.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[1] = se;

            // idx2
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The gradient is assigned after ApplyLineProperties, so it is the fill the entry ends
            // with. It has two stops: Light1 with one transform at position 100000, and plain
            // Light1 at 43000. They use a circular path shade, and FillToRect has all four edges
            // set to 50000.
            se._spPr._fill = new GradientBrush
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new[]
                {
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), 100000),
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 43000),
                },
                PathShadeType = PathShadeType.Circle,
                FillToRect = new Rectangle(50000d, 50000d, 50000d, 50000d),
            };
            // Entries 1, 2, 3, 10, 19, 22, 26 and 28 repeat this 9-point run format with Kerning
            // 1200 but no Bold. Each builds its own TextFormat instead of sharing one object.
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[2] = se;

            // idx3
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[3] = se;

            // idx4
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // idx4 has no ApplyLineProperties call, so a new ShapeProperties(false) is created
            // here before its fill is set.
            se._spPr = new ShapeProperties(false);
            se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // The text body sets no rotation, clips overflow in both directions, wraps text and
            // centers the anchor. The left and right insets (3.84) are twice the top and bottom
            // insets (1.92).
            se._bodyPr = new TextBodyProperties
            {
                Rotation = 0d,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = 3.84,
                InsetTop = 1.92,
                InsetRight = 3.84,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect,
            };
            entries[4] = se;

            // idx5,6
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Both the line reference and the fill reference get style color -1. The line and the
            // fill use PhColor, and the width goes in as WidthRatio alongside 50800.
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            se._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, WidthRatio, 50800, null, null, null, null, null, null, null, null, null);
            // The fill is PhColor with a single transform value, 0.10196, in the fourth argument
            // slot.
            se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.10196, null, null, null));
            // Slots 5 and 6 refer to the same StyleEntry object, so a later change made through
            // either index shows up in both.
            entries[5] = entries[6] = se;

            // idx7
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Unlike idx5,6, only the line reference gets style color -1 here. No fill is set, and
            // the line adds a flat cap and a round join.
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, WidthRatio, 50800, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[7] = se;

            // idx8
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // idx8 is the opposite of idx7: only the fill reference gets style color -1. The line
            // is Light1 at 12700 with a round cap.
            se._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Light1, null, null, null, 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill color comes from CreateThemeSchemeColor rather than
            // SchemeColor.CreateThemeColor, which the other plain theme colors use.
            se._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
            entries[8] = se;

            // idx9
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Line style and pen alignment are passed as null, so only the color, width 9525, flat
            // cap and round join are set.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = se;

            // idx10
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The text color is Dark1 with transforms 0.5 and 0.5, while the line is Dark1 with
            // 0.15 and 0.85. The two colors are built independently.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[10] = se;

            // idx11
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The line and the fill are both Dark1, with different transform pairs: 0.5/0.5 for
            // the line and 0.75/0.25 for the fill.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = se;

            // idx12
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries 12, 17, 18 and 23 each make this same Dark1 0.35/0.65 line call at 9525 with
            // no cap, style or join.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[12] = se;

            // idx13
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[13] = se;

            // idx14
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // idx14 keeps only what SetStyleEntry sets: no line, fill, run or body properties are
            // added. The same holds for idx20,21 and idx29.
            entries[14] = se;

            // idx15
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = se;

            // idx16
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The transform pair 0.05/0.95 appears only in this entry's line.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[16] = se;

            // idx17
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[17] = se;

            // idx18
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = se;

            // idx19
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // idx19 and idx24 take their text body from CreateTextBodyProperties, while idx4
            // builds its own inline.
            se._bodyPr = CreateTextBodyProperties();
            entries[19] = se;

            // idx20,21
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Like slots 5 and 6, slots 20 and 21 share one object.
            entries[20] = entries[21] = se;

            // idx22
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The text color here is Text1 with transforms, while most transformed text colors in
            // this method start from Dark1.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[22] = se;

            // idx23
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[23] = se;

            // idx24
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // idx24 is the only entry at 16 points. It also sets Spacing 70 and Baseline 0 and
            // sets Bold to false explicitly.
            se._defRPr = new TextFormat(true) { FontSize = 16d, Bold = false, Kerning = 1200, Spacing = 70, Baseline = 0d };
            se._bodyPr = CreateTextBodyProperties();
            entries[24] = se;

            // idx25
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // This entry's line reference uses style color 0, where every other entry that sets
            // one uses -1.
            se._lnRef._color = SchemeColor.CreateStyleColor(0);
            // The width ratio is the literal 0.25 rather than WidthRatio, paired with 63500, which
            // is the widest value passed in this method.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, 0.25, 63500, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[25] = se;

            // idx26
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[26] = se;

            // idx27
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            // The fill is plain Light1 with no transforms, set after a Dark1 0.5/0.5 line.
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = se;

            // idx28
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[28] = se;

            // idx29
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[29] = se;

            // The style holds a reference to this array, not a copy. Entries 5/6 and 20/21 remain
            // shared objects inside it.
            ret.styleEntries = entries;
            return ret;
        }
        #endregion
    }
}
