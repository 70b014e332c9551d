/*
 * Builds the chart style numbered 414: a ChartStyle with a circle default marker and a fixed table
 * of thirty style entries. Every block follows the same pattern. SetStyleEntry is handed the one
 * local styleEntry variable by ref together with a theme font and a text colour. Line, fill,
 * run-format or text-body settings are then layered onto that entry, and it is stored at its array
 * index. Within a block the order matters: fills are written onto _spPr only after
 * ApplyLineProperties, which also receives _spPr by ref and so may reassign it. Once every slot is
 * set, the array is attached to the style and the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory that needs no input; each call runs the whole table from scratch and
        /// returns a new ChartStyle.
        /// </summary>
        private static ChartStyle BuildDefaultStyles16()
        {
            // The number passed here is the style's identifier and matches the 414 in the file
            // name.
            ChartStyle chartStyle = new ChartStyle(414);
            // Series markers default to a circle of size 6; the style entries below never change
            // this.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };

            // Thirty slots, indexes 0 to 29. Each one is written exactly once below, with slots 20
            // and 21 sharing a single entry.
            StyleEntry[] items = new StyleEntry[30];
            // Starts as null, so the first SetStyleEntry call receives a null by ref. Each slot
            // stores whatever reference the variable holds at the moment of assignment.
            StyleEntry styleEntry = null;

            // スタイル1
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Throughout the table the two numeric arguments after the scheme colour usually come
            // in pairs summing to 1, such as 0.15 and 0.85 or 0.35 and 0.65. The same pairing
            // shows up in CreateThemeColorWithTransforms calls (0.5/0.5, 0.75/0.25, 0.65/0.35).
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Background1, null, null, null, 19050, null, null, null, null, null, null, null, null, null);
            // Set after ApplyLineProperties because that call takes _spPr by ref and may replace
            // the object. A fill assigned earlier could be lost with the old instance.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.85, null, null, null, null, null));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            items[0] = styleEntry;

            // スタイル2
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            items[1] = styleEntry;

            // スタイル3
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Width 9525 is the most common line width in this table; 19050 and 28575 are exactly
            // two and three times it.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Pattern fill given a foreground (a transformed Dark1) and a background (plain
            // Light1) rather than a single solid colour.
            styleEntry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.DarkDownwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.1, 0.9, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            items[2] = styleEntry;

            // スタイル4
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // Only insets and AutoFit are set here. Every other text-body property stays at
            // whatever TextBodyProperties starts with.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.InsetLeft = 4;
            styleEntry._bodyPr.InsetTop = 2;
            styleEntry._bodyPr.InsetRight = 4;
            styleEntry._bodyPr.InsetBottom = 2;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            items[3] = styleEntry;

            // スタイル5
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.75, null, null, null));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            // Unlike entry 4, every body property is set explicitly. The insets 3.84 and 1.92 are
            // 0.96 times entry 4's 4 and 2.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            items[4] = styleEntry;

            // スタイル6
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries at indexes 5, 6 and 8 override the fill reference colour and pair it with a
            // PhColor fill. Indexes 7, 9 and 25 override the line reference colour instead and
            // pair it with a PhColor line.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            // Builds a two-stop gradient that rotates with its shape. Scaled is false and Angle is
            // 90.
            GradientBrush gradient1 = new GradientBrush();
            gradient1.RotateWithShape = true;

            SchemeColor color2;
            color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            // Tint is applied before shade on the same colour object; this is the order in which
            // the two transforms are added.
            color2.Apply(new ColorTransform(ColorTransformType.Tint, 0.6));
            color2.Apply(new ColorTransform(ColorTransformType.Shade, 0.4));
            gradient1.GradientStops = new SchemeGradientStop[2];
            // The transformed colour is placed at position 100000, the top of the stop range used
            // here. The untransformed colour goes at position 0 below, so the gradient runs from
            // plain PhColor to its tinted-and-shaded form.
            gradient1.GradientStops[0] = new SchemeGradientStop(color2, 100000);

            // color2 is assigned a second CreateThemeColor result instead of reusing the first, so
            // the second stop does not carry the tint and shade applied above.
            color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            gradient1.GradientStops[1] = new SchemeGradientStop(color2, 0);
            gradient1.Scaled = false;
            gradient1.Angle = 90;
            styleEntry._spPr._fill = gradient1;
            items[5] = styleEntry;

            // スタイル7
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            items[6] = styleEntry;

            // スタイル8
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // This entry colours its line rather than its fill. The 28575-wide PhColor line with
            // flat caps and round joins carries the series colour, and no fill is set.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            items[7] = styleEntry;

            // スタイル9
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            items[8] = styleEntry;

            // スタイル10
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            items[9] = styleEntry;

            // スタイル11
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Smaller text than the surrounding size-9 entries, with a kerning value set as well.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 8,
                Kerning = 1200,
            };
            items[10] = styleEntry;

            // スタイル12
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // No ApplyLineProperties call comes before this, so the shape properties are
            // constructed directly before the fill is assigned.
            styleEntry._spPr = new ShapeProperties(false);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null));
            items[11] = styleEntry;

            // スタイル13
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            items[12] = styleEntry;

            // スタイル14
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            items[13] = styleEntry;

            // スタイル15
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Keeps exactly what SetStyleEntry produced, with no line, fill or text overrides.
            items[14] = styleEntry;

            // スタイル16
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            items[15] = styleEntry;

            // スタイル17
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The three transforms run in this order: tint 0.05, shade 0.95, shade 0.1.
            ColorTransform[] transfor =
            {
                new ColorTransform(ColorTransformType.Tint, 0.05),
                new ColorTransform(ColorTransformType.Shade, 0.95),
                new ColorTransform(ColorTransformType.Shade, 0.1),
            };
            ((SolidColorBrush)styleEntry._spPr._lineProperties.Brush).color.Transforms = transfor;
            items[16] = styleEntry;

            // スタイル18
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            items[17] = styleEntry;

            // スタイル19
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            items[18] = styleEntry;

            // スタイル20
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Uses the shared helpers instead of inline construction. The later fill and body
            // assignments apply to the objects those helpers return.
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.5, null, null, null));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            styleEntry._bodyPr = CreateTextBodyProperties();
            items[19] = styleEntry;

            // スタイル21
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both slots hold the same reference, so any later change made through one index is
            // seen through the other. This is also why the block labels from 22 onward equal the
            // array index, while earlier labels are the index plus one.
            items[20] = items[21] = styleEntry;

            // スタイル22
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            items[22] = styleEntry;

            // スタイル23
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Only the first of the paired numeric arguments is given here (0.5), with round caps
            // and joins but no line style or alignment.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Background1, 0.5, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            items[23] = styleEntry;

            // スタイル24
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The largest and only bold text in the table. Spacing and NormalizeHeight are set
            // explicitly rather than left at TextFormat defaults.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Spacing = 0,
                NormalizeHeight = false,
            };
            styleEntry._bodyPr = CreateTextBodyProperties();
            items[24] = styleEntry;

            // スタイル25
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The only dashed line in the table; its width is double the common 9525.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.Dash, null, null, null, null);
            items[25] = styleEntry;

            // スタイル26
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            items[26] = styleEntry;

            // スタイル27
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Same shape as entry 11 but filled with plain Light1 instead of Dark1.
            styleEntry._spPr = new ShapeProperties(false);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            items[27] = styleEntry;

            // スタイル28
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };
            items[28] = styleEntry;

            // スタイル29
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Last slot, index 29, left with only the SetStyleEntry defaults.
            items[29] = styleEntry;

            // The array itself is assigned, not a copy, so the style owns the same thirty
            // references built above.
            chartStyle.styleEntries = items;
            return chartStyle;
        }
    }
}
