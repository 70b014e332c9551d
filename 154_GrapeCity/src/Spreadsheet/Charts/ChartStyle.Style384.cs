/*
 * Builds one fixed chart style: a ChartStyle with a default circle marker of size 4 and a table of
 * 30 style entries, one per slot from 0 to 29. Every slot is filled the same way. SetStyleEntry
 * first sets up the shared working variable `entry` through a ref parameter. Line, fill, text-run
 * and text-body settings are then layered onto it, and the result is stored in its slot. The
 * finished array is handed to the style only at the end, so partly built entries are never
 * reachable through styleEntries.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.Core;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;

    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory that returns a new ChartStyle on every call. Nothing is cached here, so
        /// callers that want a single shared instance must keep it themselves.
        /// </summary>
        private static ChartStyle CreateDefaultStyle77()
        {
            // 384 is passed to the constructor as given; the rest of the method only fills in
            // fields on this instance.
            var chartStyle = new ChartStyle(384);
            // Series markers for this style default to a circle of size 4, unless something else
            // replaces defaultMarker.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 4
            };

            // Sized to exactly 30 because the blocks below assign every index from 0 to 29.
            // Indices 20 and 21 are assigned together, so no slot is left null.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null and is reused as the working variable for every slot. The first
            // SetStyleEntry call therefore receives null through its ref parameter.
            StyleEntry entry = null;
            // Used only by the text-body insets of slot 4 to turn EMU values into fractional
            // pixels.
            var unitConverter = UnitConverter.DefaultInternal;
            // idx="0"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            // Text-bearing slots get a fresh built-in TextFormat with a 9-point size, on top of
            // the theme Minor font and color passed to SetStyleEntry.
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F};
            entries[0] = entry;
            // idx="1"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            // Gives the slot a Text1 line. Here 0.15 and 0.85 are the same pair that slot 16
            // spells out by hand as a LuminanceModulation of 0.15 and a LuminanceOffset of 0.85.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[1] = entry;
            // idx="2"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // The fill is assigned after ApplyLineProperties, which gets _spPr by ref. This step
            // relies on _spPr already existing once that call returns.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[2] = entry;
            // idx="3"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[3] = entry;
            // idx="4"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            // Only slot 4 gets text-body properties; every other slot leaves _bodyPr as
            // SetStyleEntry left it.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            // Text is clipped in both directions, and with WrapText set below, long labels wrap
            // inside the box rather than spilling past it.
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // 36576 EMUs is 0.04 inch and 18288 is 0.02 inch, at 914400 EMUs per inch. So the left
            // and right insets are twice the top and bottom ones. At 96 pixels per inch they would
            // come to 3.84 and 1.92 pixels.
            entry._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576);
            entry._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288);
            entry._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576);
            entry._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // Pairs with the centered anchor: the shape is sized to the text while the text stays
            // centered in it.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            // idx="5"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Throughout this method, lnRef gets CreateStyleColor(-1) exactly where the slot's
            // line is drawn with PhColor, and fillRef gets it exactly where the fill is PhColor.
            // Slot 8, with a PhColor fill but a Light1 line, sets only fillRef.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            GradientBrush gradientBrush = new GradientBrush() { TileFlipMode = TileFlipMode.None, RotateWithShape = true };
            // The stop positions follow DrawingML gradient positions in thousandths of a percent,
            // so 0, 50000 and 100000 place the three PhColor variants at the start, middle and
            // end.
            gradientBrush.GradientStops = new SchemeGradientStop[] {
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.1, null, null, 0.67, 1.05), 0),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.73, 1.03), 50000),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.81, 1.09), 100000)};
            // With the gradient's Angle at 90 and Scaled false, only the fill is a gradient; the
            // line of this slot stays a plain PhColor line with 0.5 passed in the fifth argument.
            gradientBrush.Angle = 90;
            gradientBrush.Scaled = false;
            entry._spPr._fill = gradientBrush;
            entries[5] = entry;
            // idx="6"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // This slot builds _spPr through CreateSpPr and sets the fill before the line. This is
            // the reverse of the other slots, where ApplyLineProperties runs first and the fill is
            // set afterwards.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[6] = entry;
            // idx="7"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A wider line (28575 against the usual 9525) with square caps and round joins; slot 9
            // repeats exactly the same settings.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Square, null, null, LineJoin.Round);
            entries[7] = entry;
            // idx="8"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The line color here is Light1 while the fill is PhColor, which is why only fillRef
            // is given a style color in this slot.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;
            // idx="9"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Square, null, null, LineJoin.Round);
            entries[9] = entry;
            // idx="10"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[10] = entry;
            // idx="11"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            entries[11] = entry;
            // idx="12"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[12] = entry;
            // idx="13"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[13] = entry;
            // idx="14"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;
            // idx="15"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[15] = entry;
            // idx="16"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // This slot does not use ApplyLineProperties. It replaces whatever _spPr SetStyleEntry
            // produced with a new ShapeProperties and a default pen, then sets only the pen's
            // brush.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._lineProperties = Pen.CreateDefault();
            // Building the transforms by hand allows a third entry, an extra LuminanceOffset of
            // 0.1, after the 0.15/0.85 pair that other slots pass to ApplyLineProperties.
            var colorTransforms = new ColorTransform[] { new ColorTransform(ColorTransformType.LuminanceModulation, 0.15), 
                                                         new ColorTransform(ColorTransformType.LuminanceOffset, 0.85), 
                                                         new ColorTransform(ColorTransformType.LuminanceOffset, 0.1) };
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1, colorTransforms));
            entries[16] = entry;
            // idx="17"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[17] = entry;
            // idx="18"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[18] = entry;
            // idx="19"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[19] = entry;
            // idx="20"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both slots hold the same StyleEntry object, so a later change made through one index
            // also shows through the other.
            entries[20] = entries[21] = entry;
            // idx="22"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[22] = entry;
            // idx="23"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // No theme color is passed for the line. The next statement relies on this call having
            // created _lineProperties, since it sets the brush on it directly.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round);
            // The line is a fixed RGB color instead of a theme color, so it does not follow theme
            // changes as the other slots' lines do.
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
            entries[23] = entry;
            // idx="24"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            // The one slot with a 14-point size; it also sets Capitalization to None and Spacing
            // to 20, which no other slot touches.
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 14F, Capitalization = TextCaps.None, Spacing = 20 };
            entries[24] = entry;
            // idx="25"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The only call that passes an eleventh argument, making this slot's PhColor line
            // dashed; its width of 19050 also differs from the other PhColor lines.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Square, null, null, null, DashStyle.Dash);
            entries[25] = entry;
            // idx="26"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[26] = entry;
            // idx="27"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            // idx="28"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true) { FontSize = 9F };
            entries[28] = entry;
            // idx="29"
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // Assigned only after all 30 slots are built, just before the style is returned.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
