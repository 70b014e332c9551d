/*
 * Builds the built-in chart style numbered 424 as a ChartStyle holding a circle default marker and
 * a table of 30 StyleEntry objects, then returns it. Each slot is filled the same way:
 * SetStyleEntry resets the shared local entry, then optional steps add shape properties (lines,
 * solid or gradient fills), default run text formatting or text body properties. The finished
 * array is attached to the style only at the end, so the slot order is the contract with whatever
 * code reads styleEntries by index.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory; each call builds new brush, color and text format objects, so no two
        /// returned styles share them.
        /// </summary>
        private static ChartStyle CreateDefaultStyle7()
        {
            // The number passed here is the style's identifier and matches the 424 in the partial
            // file name.
            ChartStyle style = new ChartStyle(424);
            // Default marker used by this style: circle symbol, size 6.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // Fixed length of 30; every index from 0 to 29 is assigned below, with 20 and 21
            // sharing one object.
            StyleEntry[] entries = new StyleEntry[30];
            // Single working variable reused for every slot; it is passed by ref so SetStyleEntry
            // can replace or reset it before each slot is configured.
            StyleEntry entry = null;
            // Used only for the text insets of slot 4, to turn EMU values into fractional pixels.
            UnitConverter converter = UnitConverter.DefaultInternal;
            GradientBrush gradient;
            SchemeColor color;

            // Every slot starts with the same three zero arguments and StyleEntryModifier.None;
            // slots differ in font (Major or Minor), font color and what follows.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[0] = entry;

            // Same font and font color as slot 0, plus a line whose width argument is 19050, twice
            // the 9525 used by most other slots.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[1] = entry;

            // Slot 2 combines a thin line with a radial gradient fill and 9-point text.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            // Settings for the gradient are set one by one before it is attached as the fill at
            // the end of this slot.
            gradient = new GradientBrush();
            gradient.TileFlipMode = TileFlipMode.None;
            gradient.RotateWithShape = true;
            gradient.GradientStops = new SchemeGradientStop[3];
            // Stop positions use the DrawingML scale where 100000 is the far end: two plain Light1
            // stops at 0 and 39000, then a transformed Light1 at 100000.
            gradient.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
            gradient.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
            gradient.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000);
            gradient.PathShadeType = PathShadeType.Circle;
            // Focus rectangle for the circular path shading, in the same 100000-based scale as the
            // stop positions.
            gradient.FillToRect = new Rectangle(50000d, -80000d, 50000d, 180000d);
            // Writes the fill onto the shape properties that ApplyLineProperties set up through
            // its ref argument.
            entry._spPr._fill = gradient;
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 4 builds its shape properties with CreateSpPr rather than ApplyLineProperties,
            // so it gets a fill but no line settings from this method.
            entry._spPr = CreateSpPr();
            // Dark fill paired with the Light1 font color chosen in the SetStyleEntry call above.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            // Text body layout for slot 4: no rotation, horizontal text, clipping on both axes,
            // wrapping on, and anchoring centered vertically.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Insets are given in EMUs (914400 per inch): 36576 is 0.04 inch left and right, 18288
            // is 0.02 inch top and bottom.
            entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288L);
            entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // AutoFit takes the shared ChartDefaults.Rect value.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 5, 6 and 8 set the fill reference color to a style color built from -1 and
            // fill with the PhColor scheme color.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 5 constructs ShapeProperties directly with false instead of calling CreateSpPr.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[5] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 6 adds a Light1 line of width 9525 with a round cap before taking the same
            // PhColor fill as slot 5.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 7 and 9 are built with identical calls: line reference color from style color
            // -1 and a PhColor line of width 28575 with flat cap and miter join.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Miter, null, null, null, null, null);
            entries[7] = entry;

            // Slot 8 sets the fill first and then passes the same shape properties to
            // ApplyLineProperties by ref for a 9525-width Light1 line.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[8] = entry;

            // Same settings as slot 7, built again so slot 9 gets its own entry.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Miter, null, null, null, null, null);
            entries[9] = entry;

            // Slot 10 pairs a Dark1 line with Brush.Empty as the fill, which ApplyLineProperties
            // would not set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = Brush.Empty;
            // Only this slot sets Kerning, with the value 1200, beside the 9-point size.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;

            // Slot 11 gives a Dark1 line and a solid Dark1 fill, each with its own transform
            // arguments.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            entries[11] = entry;

            // Slots 12 and 17 are built with identical calls: a dashed Dark1 line of width 9525.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            // Slot 13 is the only one using Text1 for both font and line color.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entries[13] = entry;

            // Slot 14 keeps only what SetStyleEntry sets, with no shape or text additions.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;

            // Slot 15 passes null for the line color because the line brush is replaced by a
            // gradient below.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            // The first array element sits at position 100000 and the second at 0, and the
            // gradient runs at an angle of 90 with Scaled off.
            gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0);
            gradient.Angle = 90;
            gradient.Scaled = false;
            // Writes the gradient onto the pen that ApplyLineProperties created through ref,
            // replacing any solid line color.
            entry._spPr._lineProperties.Brush = gradient;
            entries[15] = entry;

            // Slot 16 uses an empty fill and a gradient line built from the same two colors as
            // slot 15.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = Brush.Empty;
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            color = CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null);
            // Each color gets an extra Shade transform of 0.1 after creation, so these stops are
            // darker than slot 15's.
            color.Apply(new ColorTransform(ColorTransformType.Shade, 0.1));
            gradient.GradientStops[0] = new SchemeGradientStop(color, 100000);
            color = CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null);
            color.Apply(new ColorTransform(ColorTransformType.Shade, 0.1));
            gradient.GradientStops[1] = new SchemeGradientStop(color, 0);
            gradient.Angle = 90;
            gradient.Scaled = false;
            // Slot 16 does not call ApplyLineProperties, so a default pen is created here to carry
            // the gradient brush.
            entry._spPr._lineProperties = Pen.CreateDefault();
            entry._spPr._lineProperties.Brush = gradient;
            entries[16] = entry;

            // Same settings as slot 12.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            // Slot 18 is a solid Dark1 line of width 9525 with round cap, single style, center
            // alignment and miter join.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entries[18] = entry;

            // Slot 19 combines 9-point Major-font text with a solid Light1 fill and no line.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));
            entries[19] = entry;

            // Plain entry with only SetStyleEntry's settings.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both indexes receive the same object reference, so a later change through either
            // slot is seen through the other.
            entries[20] = entries[21] = entry;

            // Same settings as slot 1: 19050-width Dark1 line and 9-point text.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[22] = entry;

            // Slot 23 draws a round-capped Background1 line of width 9525.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Background1, 0.5, null, null, 9525, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[23] = entry;

            // Slot 24 has the largest text in this style: 18 points and bold.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true };
            entries[24] = entry;

            // Slot 25 draws a dotted PhColor line of width 19050 with a flat cap.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.Dot, null, null, null, null);
            entries[25] = entry;

            // Slots 26 and 28 are built with identical calls: Major font with 9-point text and no
            // shape properties.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[26] = entry;

            // Slot 27 pairs a transformed Dark1 line with a plain Light1 solid fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            // Same settings as slot 26.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entries[28] = entry;

            // Last slot, left with only SetStyleEntry's settings.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;

            // The array is attached only after all 30 slots are filled, so the style never holds a
            // partly built table.
            style.styleEntries = entries;
            return style;
        }
    }
}
