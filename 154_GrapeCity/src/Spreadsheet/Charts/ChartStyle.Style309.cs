/*
 * Builds one fixed chart style, numbered 309, made of a circle marker of size 6 and a table of 30
 * style entries. One StyleEntry variable is passed by ref to SetStyleEntry for each slot and then
 * filled in step by step. ApplyLineProperties writes line settings into the entry's shape
 * properties, and CreateSpPr supplies them where only a fill is set. New TextFormat and
 * TextBodyProperties objects describe the text. Each finished entry is stored in its slot, and the
 * whole array is attached to the style only at the end.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle on every call, since nothing here is cached. All slots from 0
        /// to 29 are filled. Slots 5 and 6 hold the same object, and so do slots 20 and 21, so
        /// editing one slot of a pair later also changes the other.
        /// </summary>
        private static ChartStyle CreateDefaultStyle56()
        {
            ChartStyle chartStyle = new ChartStyle(309);
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };
            // The length of 30 must match the highest index written below, 29, or the last
            // assignment throws IndexOutOfRangeException.
            StyleEntry[] array = new StyleEntry[30];
            // Starts as null and is only ever handed to SetStyleEntry by ref, so each slot's setup
            // begins from whatever that call leaves in the variable.
            StyleEntry entry = null;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 0 is the only 9-point text format here that is also bold and forced to all
            // capitals. The other 9-point entries set only size and kerning.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.All,
            };
            array[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // The Dark1 line with 0.5 and 0.5 and width 9525 recurs unchanged in entries 15 and
            // 22.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.5, 0.5, null,
                9525,
                LineCap.Flat, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[1] = entry;
            // entry 2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // No ApplyLineProperties call comes before this entry's fill, so CreateSpPr must
            // supply _spPr first, or the _fill assignment below would dereference null.
            entry._spPr = CreateSpPr();
            // A two-stop gradient, both stops Dark1 but with different transform pairs: 0.65 and
            // 0.35 at position 0, and 0.85 and 0.15 at position 100000. It is shaded along a
            // circle path, and all four FillToRect values are 50000.
            var gradientBrush = new GradientBrush
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0),
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000),
                },
                PathShadeType = PathShadeType.Circle,
                FillToRect = new Rectangle(50000.0, 50000.0, 50000.0, 50000.0),
            };
            entry._spPr._fill = gradientBrush;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0,
                Kerning = 1200,
            };
            array[2] = entry;
            // entry 3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[3] = entry;
            // entry 4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            // As in entry 2, the solid Light1 fill needs the _spPr created on the line above.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            // Text inside this entry wraps and is clipped in both directions rather than
            // overflowing. The left and right insets of 3.84 are twice the top and bottom insets
            // of 1.92.
            entry._bodyPr = new TextBodyProperties
            {
                Rotation = 0.0,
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
            array[4] = entry;
            // entry 5
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries 5 to 9 differ from the rest: SetStyleEntry gets 3 and 3 instead of 0 and 0,
            // and the line color is PhColor. The line and, in some entries, the fill reference
            // colors come from CreateStyleColor(-1).
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            // The chained assignment stores one object in both slots, so slots 5 and 6 can never
            // differ unless one is replaced.
            array[5] = array[6] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 7 has the widest line here, 34925, with round caps. Unlike entry 5, it leaves
            // line style and pen alignment null and sets no fill reference color.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                34925,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 8 sets both reference colors like entry 5, but leaves cap, style and alignment
            // null, keeping only the round join.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                9525,
                null, null, null, LineJoin.Round, null, null, null, null, null);
            array[8] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                9525,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // The Light1 line with 0.95, null, 0.54 and width 9525 is shared by entries 10, 11,
            // 12, 17, 18, 23 and 27. Entries 12 and 17 add a dash style to it.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[10] = entry;
            // 11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                null, null, null, null, null, null, null, null, null);
            // This writes into the _spPr set by the ApplyLineProperties call above, so that call
            // must stay first. The fill is Dark1 with transforms 0.75 and 0.25.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            array[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // DashStyle.Dash sits in the tenth argument. Entry 17 repeats this call exactly, so
            // entries 12 and 17 end up with the same settings.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                null, null, null, null, DashStyle.Dash, null, null, null, null);
            array[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, null,
                9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[13] = entry;
            // 14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entry 14 keeps only what SetStyleEntry sets, with no line, fill or text overrides.
            // Entry 29 is built the same way.
            array[14] = entry;
            // 15,16,17,18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.5, 0.5, null,
                9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entry 16 passes null for the width, unlike every other line call here, so no width
            // is applied.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.6, 0.4, null,
                null,
                null, null, null, null, null, null, null, null, null);
            array[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                null, null, null, null, DashStyle.Dash, null, null, null, null);
            array[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                null, null, null, null, null, null, null, null, null);
            array[18] = entry;
            // 19,20
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // As with slots 5 and 6, both slots get one shared object.
            array[20] = array[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Dark1, 0.5, 0.5, null,
                9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 has the largest text, 16 points and bold, with spacing 100 and baseline
            // 0.0. It is the only entry whose font color uses the 0.95 transform instead of 0.85.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0.0,
            };
            // The effect list starts with capacity 0 and receives one outer shadow. It is attached
            // to the text format, not to the shape.
            var dynamicArray = new DynamicArray<Effect>(0);
            var effect = new OuterShadowEffect
            {
                Radius = 5.333333333333333,
                Distance = 4.0,
                Direction = 90.0,
                Alignment = RectAlignment.Top,
                RotateWithShape = false,
            };
            // The shadow color is a preset color built from index 35 and then given internal alpha
            // 40. Its space and first component are also set directly on the object.
            var schemeColor = SchemeColor.CreatePresetColor(35);
            schemeColor.InternalAlpha = 40;
            schemeColor.Space = ColorDefaults.Preset;
            schemeColor.Component1 = 35;
            effect.Color = schemeColor;
            dynamicArray.Add(effect);
            entry._defRPr.Effects = dynamicArray;
            array[24] = entry;
            // 25..28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 draws a PhColor line of width 19050, twice the 9525 used elsewhere, with
            // round caps and no join setting.
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.PhColor, null, null, null,
                19050,
                LineCap.Round, null, null, null, null, null, null, null, null);
            array[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,
                SchemeThemeColors.Light1, 0.95, null, 0.54,
                9525,
                null, null, null, null, null, null, null, null, null);
            // Like entry 11, this fill relies on the _spPr set by the line call above. Here it is
            // plain Light1 with no transforms.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200,
            };
            array[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            array[29] = entry;

            // The array is attached only after every slot is filled, so the style never refers to
            // a partly built table.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
