/*
 * Builds one ChartStyle, constructed with 253, and fills its thirty StyleEntry slots from literal
 * values, pairing a minor theme font and text color with optional line, fill, shadow and text
 * settings. One local entry is handed by ref to SetStyleEntry, then adjusted through helpers such
 * as ApplyLineProperties, CreateThemeColorWithTransforms and ApplyColorTransforms or by direct
 * field writes, and then stored in the next array slot. Besides the array, the only other thing
 * set on the style is its default marker. The method is static and takes no input, so each call
 * constructs a new ChartStyle and a new array.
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
        /// Returns the finished style with every index from 0 to 29 assigned. Slots 5/6 and 20/21
        /// hold shared objects rather than copies.
        /// </summary>
        private static ChartStyle BuildDefaultStyles9()
        {
            ChartStyle chartStyle = new ChartStyle(253);
            // Thirty slots, indexed 0 to 29. Each index gets exactly one assignment below, so none
            // is left null when the array is published.
            StyleEntry[] array = new StyleEntry[30];
            // Starts null, so the first SetStyleEntry call has to leave a usable entry in it. The
            // statement right after that call writes _defRPr through it.
            StyleEntry styleEntry = null;
            // Every slot follows the same order: SetStyleEntry with the minor theme font and a
            // Dark1 or Light1 based text color, then any extra settings, then the store into the
            // array. Transform pairs such as 0.75/0.25, 0.65/0.35 and 0.5/0.5 always sum to 1
            // across the whole method.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 0 only adds bold 9-point text with kerning 1200. Every text format in this
            // method uses that kerning value.
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Bold = true };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 1 gets a single, center-aligned line with round caps and joins at width 19050,
            // which is twice the 9525 width most later slots use. Its text is 9-point, all caps,
            // with baseline 0.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050.0, LineCap.Round,
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Capitalization = TextCaps.All, Baseline = 0.0 };
            array[1] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 2's line swaps the transform pair to 0.25/0.75, where slot 1 used 0.75/0.25,
            // and uses the narrower 9525 width.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525.0, LineCap.Round,
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The gradient fill is written after ApplyLineProperties so that it goes onto the
            // ShapeProperties that call left in _spPr. Its three Light1 stops sit at positions 0,
            // 39000 and 100000, and only the last one carries a transform.
            styleEntry._spPr._fill =
                new GradientBrush(new Rectangle(50000.0, -80000.0, 50000.0, 180000.0), new SchemeGradientStop[]
                {
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000),
                    new SchemeGradientStop(
                        CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000)
                })
                {
                    // Circle path shading together with the rectangle above sets how the stops
                    // spread. RotateWithShape lets the gradient turn with the shape.
                    PathShadeType = PathShadeType.Circle,
                    TileFlipMode = TileFlipMode.None,
                    RotateWithShape = true
                };
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            array[2] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                StyleEntryModifier.None);
            // Slot 3 builds its ShapeProperties directly, with no call to ApplyLineProperties. It
            // gets a Percent75 pattern of two Dark1 variants and one outer shadow whose color is
            // preset 35 run through ApplyColorTransforms.
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new PatternBrush(GrapeCity.Drawing.PatternType.Percent75,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null)),
                _effects = new DynamicArray<Effect>(new Effect[1]
                {
                    new OuterShadowEffect()
                    {
                        // The shadow keeps RotateWithShape false, so its 45-degree direction stays
                        // fixed when the shape turns.
                        Radius = 5.333333333333333, Distance = 4.0, Direction = 45.0, Alignment = RectAlignment.TopLeft,
                        RotateWithShape = false,
                        Color = ApplyColorTransforms(SchemeColor.CreatePresetColor(35), null, null, 0.4, null, null, null)
                    }
                })
            };
            // This is the one text format that spells out Italic, Underline and Strike as off,
            // next to bold 10-point text. Slot 4 repeats it.
            styleEntry._defRPr = new TextFormat(true)
                { FontSize = 10.0, Kerning = 1200, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Baseline = 0.0 };
            array[3] = styleEntry;
            // Slot 4 repeats slot 3's settings field by field, so the two slots hold separate
            // objects. It differs only by adding default body properties.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                StyleEntryModifier.None);
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new PatternBrush(GrapeCity.Drawing.PatternType.Percent75,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null)),
                _effects = new DynamicArray<Effect>(new Effect[1]
                {
                    new OuterShadowEffect()
                    {
                        Radius = 5.333333333333333, Distance = 4.0, Direction = 45.0, Alignment = RectAlignment.TopLeft,
                        RotateWithShape = false,
                        Color = ApplyColorTransforms(SchemeColor.CreatePresetColor(35), null, null, 0.4, null, null, null)
                    }
                })
            };
            styleEntry._defRPr = new TextFormat(true)
                { FontSize = 10.0, Kerning = 1200, Bold = true, Italic = false, Underline = TextUnderline.None, Strike = TextStrike.None, Baseline = 0.0 };
            // Body properties are set only on this slot.
            styleEntry._bodyPr = CreateDefaultTextProperties();
            array[4] = styleEntry;
            // Slots 5 and 6 fill with the PhColor theme color, and the fill reference color is set
            // from CreateStyleColor(-1). Slots 7, 9 and 25 do the same on the line reference
            // instead.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)),
                _effects = new DynamicArray<Effect>(new Effect[1]
                {
                    new OuterShadowEffect()
                    {
                        // This shadow has no distance or direction, is centered, and is scaled to
                        // 1.02 on both axes, with a 0.2 transform on preset 35 where slots 3 and 4
                        // used 0.4.
                        Radius = 26.666666666666668, Alignment = RectAlignment.Center, RotateWithShape = false,
                        HorizontalScalingFactor = 1.02, VerticalScalingFactor = 1.02,
                        _e = ApplyColorTransforms(SchemeColor.CreatePresetColor(35), null, null, 0.2, null, null, null)
                    }
                })
            };
            // Slots 5 and 6 point to the same StyleEntry object, so a later change made through
            // either index shows up in both.
            array[5] = styleEntry;
            array[6] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7's line uses PhColor with a 0.85 transform in the fourth position, width 31750
            // and flat caps. Style, alignment and dash are passed as null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, 0.85, 31750.0, LineCap.Flat,
                null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 8 is the fill counterpart of slot 7: a solid PhColor fill with the same 0.85
            // transform and the fill reference color from CreateStyleColor(-1).
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(
                    CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.85, null, null, null))
            };
            array[8] = styleEntry;
            // The default marker is stored on the style, not in the array, so its place among the
            // slot steps has no effect on the slots. It is a circle of size 6.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 matches slot 7's setup but uses width 9525 and no 0.85 transform.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat,
                null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 10 passes null in the positions where slot 1 passes cap, style, alignment and
            // join, keeping only color, transforms and width. It adds 9-point text.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null,
                null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
                { FontSize = 9.0, Kerning = 1200 };
            array[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 11 pairs a 0.65/0.35 Dark1 line with a solid 0.5/0.5 Dark1 fill. The fill is
            // assigned after the line call for the same reason as in slot 2.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null,
                null, null, null, null, null);
            styleEntry._spPr._fill =
                new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            array[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 12 is the first slot to give RoundDash, in the eleventh argument. Slot 17
            // repeats this line exactly.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null,
                null,
                DashStyle.RoundDash, null, null, null, null);
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 13 is the only 0.65/0.35 line that sets a round join.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null,
                LineJoin.Round,
                null, null, null, null, null);
            array[13] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 14 gets nothing beyond the SetStyleEntry base, like slots 20, 21 and 29.
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // The color argument is null here because the line's brush is replaced right after
            // with a two-stop vertical gradient. Both stops carry a third transform value, 0.42
            // and 0.36.
            ApplyLineProperties(ref styleEntry._spPr, null, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The stop at position 100000 is listed before the stop at 0, and each stop keeps the
            // position it is given.
            styleEntry._spPr._lineProperties.Brush = new GradientBrush(false, 90.0, new SchemeGradientStop[]
            {
                new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000),
                new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0)
            });
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Unlike slot 15, this entry starts from Pen.CreateDefault() rather than ApplyLineProperties, so
            // it carries no width, cap or join from here.
            styleEntry._spPr = new ShapeProperties(false) { _lineProperties = Pen.CreateDefault() };
            // The same gradient as slot 15 is rebuilt here as a new object, not shared with slot
            // 15.
            styleEntry._spPr._lineProperties.Brush = new GradientBrush(false, 90.0, new SchemeGradientStop[]
            {
                new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000),
                new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0)
            });
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null,
                null,
                null, null, DashStyle.RoundDash, null, null, null, null);
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 18 is a plain 9525 Dark1 line with the 0.5/0.5 pair and no cap, join or dash.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, null,
                null, null, null, null, null);
            array[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 19 has no line settings. It gets a solid Light1 fill with 0.95 and 0.39
            // transforms and 9-point text.
            styleEntry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null))
            };
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            array[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // One SetStyleEntry result fills both slots 20 and 21 as a single shared object.
            array[20] = (array[21] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 22 repeats slot 1's line at the wider 31750 width and drops slot 1's caps and
            // baseline text settings.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 31750.0, LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 23 is slot 18 plus a round join.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null,
                LineJoin.Round,
                null, null, null, null, null);
            array[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 24 has the largest text in the style: bold 18-point with baseline 0.
            styleEntry._defRPr = new TextFormat(true)
                { FontSize = 18.0, Bold = true, Kerning = 1200, Baseline = 0.0 };
            array[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is a flat-cap PhColor line at width 19050. Every argument after the cap is
            // null, so unlike slots 7 and 9 it sets no round join.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat,
                null, null, null, null, null, null, null, null);
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 26 carries text formatting only, with no shape properties.
            styleEntry._defRPr = new TextFormat(true)
                { FontSize = 9.0, Kerning = 1200 };
            array[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            // Slot 27 is slot 11's line with a plain Light1 fill in place of the transformed Dark1
            // one.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null,
                null, null, null, null, null);
            styleEntry._spPr._fill =
                new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            // Slot 28 uses Pen.NoPen, so no line is drawn, and adds 9-point text.
            styleEntry._spPr = new ShapeProperties(false) { _lineProperties = Pen.NoPen };
            styleEntry._defRPr = new TextFormat(true)
                { FontSize = 9.0, Kerning = 1200 };
            array[28] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            array[29] = styleEntry;
            // The array is attached only after every slot is filled, and then the style is
            // returned.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
