/*
 * Builds chart style 372 as a fixed table of thirty style entries plus a circular default marker.
 * One local StyleEntry variable is reset by SetStyleEntry and then shaped by direct field writes,
 * ApplyLineProperties calls and new brush, body or text-format objects. It is then stored into the
 * next array slot. The variable goes to SetStyleEntry by ref for every slot, so all edits to an
 * entry belong between its SetStyleEntry call and its array store. A single UnitConverter is
 * fetched up front and reused to turn EMU counts into fractional pixels. The finished array
 * becomes the style's entry table, and the style is returned.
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
        /// Each call constructs a brand-new ChartStyle and nothing is cached here, so a caller that
        /// wants one shared instance has to keep the result itself.
        /// </summary>
        private static ChartStyle CreateDefaultStyles44()
        {
            // The number 372 is the only identifying value handed to the style; everything else
            // about its look comes from the marker and entry table built below.
            ChartStyle chartStyle = new ChartStyle(372);
            // Markers default to a circle of size 6, and the layout's fields are written directly
            // rather than through properties.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // Thirty slots, indices 0 through 29. Every one is assigned below, and slots 20 and 21
            // end up holding the same object.
            StyleEntry[] array = new StyleEntry[30];
            // Starts as null and is passed to SetStyleEntry by ref before any field is touched, so
            // each slot's object is whatever that call leaves in the variable.
            StyleEntry styleEntry = null;
            // Fetched once and reused for the text-box insets of entry 4 and the shadow geometry
            // of entry 24.
            IO.OpenXml.UnitConverter defaultInternal = IO.OpenXml.UnitConverter.DefaultInternal;
            // Entry 0 uses the minor theme font with a Light1 colour carrying a 0.95 transform.
            // The same colour expression recurs in entries 1, 3, 10, 19, 22, 24, 26 and 28.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // The text format is assigned after SetStyleEntry, so it replaces whatever run
            // properties that call left. Nine points is the size shared by most text-bearing
            // entries.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Entry 1 adds an outline in Light1 with 0.95 and 0.54 transform values, width 12700,
            // square caps, single style, inset alignment and round joins. Entry 22 is built from
            // exactly the same three calls.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(12700.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[1] = styleEntry;
            // Entry 2 is the only one with a radial gradient fill and a 10-point font.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // ShapeProperties is created by hand here because no ApplyLineProperties call, which
            // receives _spPr by ref, precedes the fill assignment in this entry.
            styleEntry._spPr = new ShapeProperties(false);
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            // Two Dark1 stops at positions 0 and 100000, the two ends of the 0 to 100000 position
            // scale used by every gradient in this style.
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            // Each stop's two transform values sum to 1 (0.65 plus 0.35, and 0.85 plus 0.15). The
            // same kind of pairing appears in entries 4, 11 and 23.
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?()), 0);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.85), new double?(0.15), new double?(), new double?(), new double?(), new double?()), 100000);
            gradientBrush.PathShadeType = PathShadeType.Circle;
            // With circle path shading and all four FillToRect values at 50000, half of the 100000
            // scale, the DrawingML focus rectangle shrinks to the centre, so the shade radiates
            // from the middle.
            gradientBrush.FillToRect = new Rectangle(50000.0, 50000.0, 50000.0, 50000.0);
            styleEntry._spPr._fill = gradientBrush;
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 10.0
            };
            array[2] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[3] = styleEntry;
            // Entry 4 is the single text-box style. It has Dark1-derived text, a Dark1 outline, a
            // solid Light1 fill and a full set of body properties.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.65), new double?(0.35), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Only colour values are passed; width, cap, style, alignment, join and dash are left
            // null for ApplyLineProperties to handle.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Dark1), new double?(0.25), new double?(0.75), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            // The fill is set after ApplyLineProperties has had _spPr by ref, which is the order
            // every outlined and filled entry here follows.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            // Body properties are built from scratch rather than adjusted, so every setting the
            // box needs is listed: no rotation, clipping both ways, horizontal text and wrapping
            // on.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0.0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // Left and right insets use 36576 EMUs, twice the 18288 used for top and bottom. All
            // four pass through the shared converter into fractional pixels.
            styleEntry._bodyPr.InsetLeft = defaultInternal.EmusToPixelsFP(36576L);
            styleEntry._bodyPr.InsetTop = defaultInternal.EmusToPixelsFP(18288L);
            styleEntry._bodyPr.InsetRight = defaultInternal.EmusToPixelsFP(36576L);
            styleEntry._bodyPr.InsetBottom = defaultInternal.EmusToPixelsFP(18288L);
            // Text is anchored at the vertical centre and also centred horizontally within the
            // box.
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = styleEntry;
            // Entry 5 is the first of the entries (5 to 9 and 25) whose shape colour comes from
            // PhColor rather than a fixed theme slot.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // The fill reference colour is set to style colour -1. Entries 6 and 8 do the same for
            // the fill reference, while 7, 9 and 25 set it on the line reference instead.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Only a Text1 colour is given for the outline; every other line option stays empty.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Text1), new double?(), new double?(), new double?(), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            GradientBrush gradientBrush2 = new GradientBrush();
            gradientBrush2.RotateWithShape = true;
            // Three PhColor stops at 0, 50000 and 100000, so the middle stop sits exactly halfway
            // along the gradient.
            gradientBrush2.GradientStops = new SchemeGradientStop[3];
            // Null and new double?() are the same empty value, so the mixture of the two in these
            // argument lists carries no difference.
            gradientBrush2.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(1.02), new double?(), null, new double?(0.94), new double?(1.03), null), 0);
            gradientBrush2.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(1.0), new double?(), null, null, new double?(1.1), new double?(1.0)), 50000);
            gradientBrush2.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, new double?(0.99), new double?(), null, null, new double?(1.2), new double?(0.78)), 100000);
            // A 90-degree angle with Scaled turned off completes this linear gradient.
            gradientBrush2.Angle = 90.0;
            gradientBrush2.Scaled = false;
            styleEntry._spPr._fill = gradientBrush2;
            array[5] = styleEntry;
            // Entry 6 is a plain solid PhColor fill with no outline call, so ShapeProperties is
            // again created by hand before the fill is set.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._spPr = new ShapeProperties(false);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[6] = styleEntry;
            // Entry 7 is the only one whose second and third integer arguments are 3 instead of 0.
            SetStyleEntry(ref styleEntry, 0, 3, 3, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 34925 with flat caps and round joins is the widest line in this style. Entry 9
            // uses the same shape at 28575, and entry 25 uses 19050 with dashes.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(34925.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            array[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 8 pairs a PhColor fill with a Light1 border of width 9525, the width most
            // outlined entries here use.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(), new double?(), new double?(), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            array[8] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(28575.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            array[9] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Entries 10, 11, 18 and 27 share this outline call: Light1 with 0.95 and 0.54, width
            // 9525, and all other line options null.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            // Entry 11 puts a solid fill from Dark1 at 0.75 and 0.25 on top of the shared thin
            // outline, with Text1 text.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, new double?(0.75), new double?(0.25), new double?(), new double?(), new double?(), new double?()));
            array[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entries 12 and 17 are built identically: Text1 text and the shared thin Light1
            // outline, made dashed.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.Dash), new double?(), new long?(), new double?(), new double?());
            array[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Entry 13 passes null in place of the 0.54 value and keeps width 9525 with square
            // caps, single style, inset alignment and round joins.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), null, new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            array[13] = styleEntry;
            // Entry 14 carries only what SetStyleEntry sets. Entries 20, 21 and 29 come from the
            // same call.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            array[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Entry 15 matches entry 13 except that 0.1 fills the third transform slot.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.1), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            array[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Entry 16 passes colour values only, 0.95 with 0.1 and 0.1, and leaves the width and
            // every line option empty.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(0.1), new double?(0.1), new double?(), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            array[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.Dash), new double?(), new long?(), new double?(), new double?());
            array[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            array[18] = styleEntry;
            // Entry 19 is text-only: the shared light colour at 9 points, with no shape properties
            // touched.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // The chained assignment stores one object in both slots, so a later change made
            // through either index shows in the other.
            array[20] = array[21] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Entry 22 repeats entry 1 step for step, but as a separate object rather than a
            // shared reference.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(12700.0), new LineCap?(LineCap.Square), new LineStyle?(LineStyle.Single), new PenAlignment?(PenAlignment.Inset), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // Entry 23 passes no theme colour, only transform values, width 9525, square caps and
            // round joins.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(), new double?(0.35), new double?(0.65), new double?(), new double?(9525.0), new LineCap?(LineCap.Square), new LineStyle?(), new PenAlignment?(), new LineJoin?(LineJoin.Round), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            // The line brush is replaced with a fixed RGB colour after the call, so this
            // assignment decides the final line colour. It has to stay after ApplyLineProperties.
            styleEntry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
            array[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Entry 24 is the large heading text: 16 points, bold, spacing 100, with a shadow
            // effect added below.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 16.0,
                Bold = true,
                Spacing = 100
            };
            // The effect list is built on its own and attached as the text format's whole Effects
            // collection. It holds a single outer shadow.
            DynamicArray<Effect> dynamicArray = new DynamicArray<Effect>(0);
            OuterShadowEffect outerShadowEffect = new OuterShadowEffect();
            // Radius 50800 and distance 38100 are EMU counts converted by the shared converter.
            // The shadow points at 90 degrees, aligns to the top and does not rotate with the
            // shape.
            outerShadowEffect.Radius = defaultInternal.EmusToPixelsFP(50800L);
            outerShadowEffect.Distance = defaultInternal.EmusToPixelsFP(38100L);
            outerShadowEffect.Direction = 90.0;
            outerShadowEffect.Alignment = RectAlignment.Top;
            outerShadowEffect.RotateWithShape = false;
            // The colour is built from preset 35 with InternalAlpha 102. Space and Component1 are
            // then set to the preset space and that same 35, so the explicit fields agree with
            // what CreatePresetColor was given.
            SchemeColor schemeColor = SchemeColor.CreatePresetColor(35);
            schemeColor.InternalAlpha = 102;
            schemeColor.Space = ColorDefaults.Preset;
            schemeColor.Component1 = 35;
            outerShadowEffect.Color = schemeColor;
            dynamicArray.Add(outerShadowEffect);
            styleEntry._defRPr.Effects = dynamicArray;
            array[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 is a PhColor line of width 19050 with flat caps and a round-dash pattern,
            // and no join is given.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.PhColor), new double?(), new double?(), new double?(), new double?(19050.0), new LineCap?(LineCap.Flat), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(DashStyle.RoundDash), new double?(), new long?(), new double?(), new double?());
            array[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[26] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entry 27 matches entry 11 except that its solid fill is plain Light1 instead of the
            // Dark1-derived colour.
            ApplyLineProperties(ref styleEntry._spPr, new SchemeThemeColors?(SchemeThemeColors.Light1), new double?(0.95), new double?(), new double?(0.54), new double?(9525.0), new LineCap?(), new LineStyle?(), new PenAlignment?(), new LineJoin?(), new DashStyle?(), new double?(), new long?(), new double?(), new double?());
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, new double?(0.95), new double?(), new double?(), new double?(), new double?(), new double?())), StyleEntryModifier.None);
            // Entry 28 is a 9-point text-only entry built the same way as entries 0, 3, 19 and 26.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0
            };
            array[28] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new SchemeColor?(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            array[29] = styleEntry;
            // The array is attached only after all thirty slots are assigned, so the returned
            // style never carries a partly filled table.
            chartStyle.styleEntries = array;
            return chartStyle;
        }
    }
}
