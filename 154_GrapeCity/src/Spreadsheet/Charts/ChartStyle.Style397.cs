/*
 * Builds the built-in chart style numbered 397 and returns it from a static factory on the partial
 * ChartStyle class. A single local styleEntry is reused through 30 blocks. Each block first passes
 * the local by reference to SetStyleEntry with three zero indices, the minor theme font and a
 * theme colour. It may then add line settings through ApplyLineProperties, a solid or gradient
 * fill, a default run text format or text body properties, and it ends by storing the entry in its
 * slot. Shape properties must exist, through ApplyLineProperties or CreateSpPr, before any fill or
 * line brush is written into them. The finished array and a circular default marker are attached
 * to the new ChartStyle.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Produces a complete ChartStyle in one pass with no inputs. Each call builds fresh
        /// brushes, colours and text formats, so callers receive new objects every time.
        /// </summary>
        static ChartStyle CreateDefaultStyles45()
        {
            // 397 is the identifier handed to the ChartStyle constructor; it matches the number in
            // the file name.
            var chartStyle = new ChartStyle(397);
            // Markers default to a circle of size 6 unless a series overrides them elsewhere.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            // Slots 0 through 29 are each written below, with 20 and 21 written together, so no
            // slot is left null when the array is attached.
            var styleEntries = new StyleEntry[30];
            // Starts null and is passed by ref. The following lines dereference it right after
            // each SetStyleEntry call, so SetStyleEntry is relied on to supply the instance.
            StyleEntry styleEntry = null;

            // Used only for the text insets of entry 4, which are given in EMUs and converted
            // here.
            var unitConverter = UnitConverter.DefaultInternal;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry, 
                            0, 
                            0, 
                            0, 
                            ThemeFont.Minor, 
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);
            // Every default run format in this style uses size 9, except entry 24, which uses 18
            // and bold.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            // Entry 0 sets only the font colour and the 9-point text format, with no shape
            // properties.
            styleEntries[0] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),
                            StyleEntryModifier.None);
            // _spPr goes by ref, so this call can create the shape properties when they are
            // absent. 19050 EMU at 12700 EMU per point gives a 1.5 pt round-capped, round-joined
            // line. For a theme where Dark 1 is black (luminance 0), the 0.75 and 0.25 values give
            // L = 0 × 0.75 + 0.25 = 0.25.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.75, 
                0.25, 
                null, 
                19050, 
                LineCap.Round, 
                LineStyle.Single, 
                PenAlignment.Center, 
                LineJoin.Round, 
                null, 
                null, 
                null, 
                null, 
                null);
            // Entry 1 has the same font colour and text size as entry 0; the only difference is
            // the 1.5 pt line.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntries[1] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // These values are the reverse of entry 1's, giving a much lighter line. With black
            // Dark 1, 0 × 0.25 + 0.75 gives luminance 0.75. 9525 EMU is 0.75 pt.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1,
                0.25,
                0.75,
                null,
                9525,
                LineCap.Round,
                LineStyle.Single,
                PenAlignment.Center,
                LineJoin.Round,
                null,
                null,
                null,
                null,
                null);

            // Radial fill for entry 2. It is written into the _spPr that ApplyLineProperties has
            // just set up, so that call must stay before the fill assignment.
            var gradientBrush = new GradientBrush();
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            // The three stops run through Light 1: plain at position 0, plain again at 39000, and
            // modified at 100000. Positions are in thousandths of a percent, so these are 0%, 39%
            // and 100%.
            gradientBrush.GradientStops = new SchemeGradientStop[3];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 39000);
            // Only this stop alters Light 1, with a single 0.75 value, so the colour changes only
            // between 39% and 100%.
            gradientBrush.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), 100000);
            // Circle path shading makes the stops radiate outward from a focus rather than along a
            // straight axis.
            gradientBrush.PathShadeType = PathShadeType.Circle;
            // The focus rectangle is written as given, including the negative second value. Its
            // meaning depends on how GradientBrush reads PathInfo.
            gradientBrush.PathInfo.m_Rect = new GrapeCity.Drawing.Rectangle(50000, -80000, 50000, 180000);
            // Replaces any fill on _spPr while keeping the line settings applied above.
            styleEntry._spPr._fill = gradientBrush;

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntries[2] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // Entry 3 has a plain Dark 1 font colour and 9-point text, with no shape properties.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntries[3] = styleEntry;

            // "Light 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                            StyleEntryModifier.None);

            // No ApplyLineProperties call comes before this in entry 4, so the shape properties
            // are created explicitly before the fill is set.
            styleEntry._spPr = ChartStyle.CreateSpPr();
            // A solid fill from Dark 1 with three transform values, so the background follows the
            // workbook theme.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            // Entry 4 is the only entry in this style that carries text body properties.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            // Text that overflows in either direction is clipped, not spilled outside the shape.
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // 36576 EMU is 0.04 inch at 914400 EMU per inch, and 18288 EMU is 0.02 inch. The left
            // and right insets are therefore twice the top and bottom ones.
            styleEntry._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576);
            styleEntry._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288);
            styleEntry._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576);
            styleEntry._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288);
            // Text is anchored to the vertical centre and also centred as a block, as
            // AnchorCentered is set.
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            // The auto-fit mode comes from ChartDefaults.Rect, not from a value local to this
            // style.
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;

            styleEntries[4] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // The fill reference gets a style colour with index -1. The solid fill below uses the
            // placeholder colour, which DrawingML resolves from that reference.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            // Entry 5 applies no line properties, so the shape properties must be created here
            // before the fill is set.
            styleEntry._spPr = ChartStyle.CreateSpPr();
            // The placeholder colour makes the fill follow whatever colour the fill reference
            // supplies.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));

            styleEntries[5] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // Same fill-reference setup as entry 5, with a thin Light 1 border added below.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Only the fifth colour argument is set here (0.5), with the first two transform
            // values left null. The line is 0.75 pt with round caps and joins.
            ApplyLineProperties(ref styleEntry._spPr, 
                    SchemeThemeColors.Light1, 
                    null, 
                    null, 
                    0.5, 
                    9525, 
                    LineCap.Round, 
                    LineStyle.Single, 
                    PenAlignment.Center, 
                    LineJoin.Round, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null);
            // Written after ApplyLineProperties so the fill lands in the _spPr that call prepared.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));

            styleEntries[6] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // Here the line reference, not the fill reference, gets the style colour. The
            // placeholder line below takes its colour from it.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A 2.25 pt placeholder-coloured line (28575 / 12700 = 2.25), with flat caps and round
            // joins. Dash style and alignment are left null.
            ApplyLineProperties(ref styleEntry._spPr, 
                    SchemeThemeColors.PhColor, 
                    null, 
                    null, 
                    null, 
                    28575, 
                    LineCap.Flat, 
                    null, 
                    null, 
                    LineJoin.Round, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null);

            styleEntries[7] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // Same pattern as entry 6, except the border passes only colour and width, leaving
            // cap, style, alignment and join null.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, 
                    SchemeThemeColors.Light1, 
                    null, 
                    null, 
                    null, 
                    9525, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null);
            // Placeholder fill resolved through the fill reference set above.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));


            styleEntries[8] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // Entry 9 repeats entry 7's settings: a line-reference style colour and a 2.25 pt
            // flat-capped placeholder line.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, 
                    SchemeThemeColors.PhColor, 
                    null, 
                    null, 
                    null, 
                    28575, 
                    LineCap.Flat, 
                    null, 
                    null, 
                    LineJoin.Round, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null);

            styleEntries[9] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);
            // A 0.75 pt line with the same colour values as the font. Cap, join and dash are left
            // to their defaults.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.75, 
                0.25, 
                null, 
                9525, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null);

            // Entry 10 pairs the thin line with 9-point text.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntries[10] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // A 0.75 pt Dark 1 line using 0.65 and 0.35. With black Dark 1, 0 × 0.65 + 0.35 gives
            // luminance 0.35.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.65, 
                0.35, 
                null, 
                9525, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null);

            // A mid-tone solid fill: with black Dark 1, 0 × 0.5 + 0.5 gives luminance 0.5. It is
            // written into the _spPr prepared by ApplyLineProperties.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));

            styleEntries[11] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // A light dashed 0.75 pt line: with black Dark 1, 0 × 0.35 + 0.65 gives 0.65. Entry 17
            // repeats these settings.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.35, 
                0.65, 
                null, 
                9525, 
                null, 
                null, 
                null, 
                null, 
                DashStyle.Dash, 
                null, 
                null, 
                null, 
                null);

            styleEntries[12] = styleEntry;

            // "Text 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            // The only entry based on Text 1 rather than Dark 1 or Light 1, for both the font and
            // the line colour.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Text1, 
                0.65, 
                0.35, 
                null, 
                9525, 
                LineCap.Round, 
                LineStyle.Single, 
                PenAlignment.Center, 
                LineJoin.Round, 
                null, 
                null, 
                null, 
                null, 
                null);

            styleEntries[13] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // Entry 14 stores only what SetStyleEntry produced, with nothing added.
            styleEntries[14] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // The colour is null here because the solid colour is replaced by a gradient brush on
            // the same line properties below. The call still sets the 0.75 pt width, caps and
            // join.
            ApplyLineProperties(ref styleEntry._spPr, 
                    null, 
                    null, 
                    null, 
                    null, 
                    9525, 
                    LineCap.Round, 
                    LineStyle.Single, 
                    PenAlignment.Center, 
                    LineJoin.Round, 
                    null, 
                    null, 
                    null, 
                    null, 
                    null);
            // A linear two-stop gradient used as the line brush, not as a fill.
            gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            // The stops are listed with position 100000 first and 0 second. Each stop carries its
            // own position, so the array order does not decide where it sits.
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, 0.42, null, null, null), 100000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, 0.36, null, null, null), 0);
            // Angle 90.0 with Scaled off fixes the gradient direction regardless of the shape's
            // proportions.
            gradientBrush.Scaled = false;
            gradientBrush.Angle = 90.0;
            // This needs _lineProperties to exist. It is written only after the
            // ApplyLineProperties call above, which is given null for the solid colour.
            styleEntry._spPr._lineProperties.Brush = gradientBrush;

            styleEntries[15] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // Every argument is null. The call is kept because the brush assignment below writes
            // into _spPr._lineProperties.
            ApplyLineProperties(ref styleEntry._spPr, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null);
            // Same shape as entry 15's gradient, but both stops carry an extra luminance offset of
            // 0.1.
            gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            // The transforms are listed explicitly so that a second LuminanceOffset of 0.1 follows
            // Shade. DrawingML applies transforms in order, so moving it would change the
            // resulting colour.
            gradientBrush.GradientStops[0] = new SchemeGradientStop(
                    SchemeColor.CreateThemeColor(
                        SchemeThemeColors.Dark1,
                        new ColorTransform[]
                        {
                            new ColorTransform(ColorTransformType.LuminanceModulation, 0.95),
                            new ColorTransform(ColorTransformType.LuminanceOffset, 0.05),
                            new ColorTransform(ColorTransformType.Shade, 0.42),
                            new ColorTransform(ColorTransformType.LuminanceOffset, 0.1)
                        }
                    ), 
                100000);
            // Matches entry 15's start stop, with the added offset of 0.1 placed second.
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, 0.1, 0.36, null, null, null), 0);
            gradientBrush.Scaled = false;
            gradientBrush.Angle = 90.0;
            styleEntry._spPr._lineProperties.Brush = gradientBrush;

            styleEntries[16] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.35, 
                0.65, 
                null, 
                9525, 
                null, 
                null, 
                null, 
                null, 
                DashStyle.Dash, 
                null, 
                null, 
                null, 
                null);

            styleEntries[17] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.35, 
                0.65, 
                null, 
                9525, 
                LineCap.Round, 
                LineStyle.Single, 
                PenAlignment.Center, 
                LineJoin.Round, 
                null, 
                null, 
                null, 
                null, 
                null);

            styleEntries[18] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);


            // Entry 19 combines the darker font colour, 9-point text and a light solid fill.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            // No line properties are applied for entry 19, so the shape properties are created
            // before the fill.
            styleEntry._spPr = ChartStyle.CreateSpPr();
            // A solid fill from Light 1 using 0.95 and a third value of 0.39.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, 0.39, null, null, null));

            styleEntries[19] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // Both slots hold the same object reference, as StyleEntry is a reference type (the
            // local is initialised to null). Any later change to one is therefore seen through the
            // other.
            styleEntries[20] = styleEntries[21] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.75, 
                0.25, 
                null, 
                19050, 
                LineCap.Round, 
                LineStyle.Single, 
                PenAlignment.Center, 
                LineJoin.Round, 
                null, 
                null, 
                null, 
                null, 
                null);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            // Entry 22 repeats entry 1's settings: a 1.5 pt line and 9-point text.
            styleEntries[22] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // The line colour is Background 1, not Dark 1, with only the first transform value set
            // (0.5). The line is 0.75 pt with round caps and joins.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Background1, 
                0.5, 
                null, 
                null, 
                9525, 
                LineCap.Round, 
                null, 
                null, 
                LineJoin.Round, 
                null, 
                null, 
                null, 
                null, 
                null);

            styleEntries[23] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);

            // The one large, bold text format in this style: 18 points against 9 everywhere else.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 18,
                Bold = true
            };

            styleEntries[24] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // A 1.5 pt round-dot placeholder line with flat caps. Unlike entries 7 and 9, no style
            // colour is set on the line reference before it.
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.PhColor, 
                null, 
                null, 
                null, 
                19050, 
                LineCap.Flat, 
                null, 
                null, 
                null, 
                DashStyle.RoundDot, 
                null, 
                null, 
                null, 
                null);

            styleEntries[25] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styleEntries[26] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, 
                SchemeThemeColors.Dark1, 
                0.65, 
                0.35, 
                null, 
                9525, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null, 
                null);

            // A plain Light 1 solid fill, written into the _spPr prepared by ApplyLineProperties,
            // together with the 0.75 pt Dark 1 border above.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntries[27] = styleEntry;

            // "Dark 1", 75% Darker, 25% Lighter
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 
                            StyleEntryModifier.None);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            // Entry 28 repeats entry 26: only the darker font colour and 9-point text.
            styleEntries[28] = styleEntry;

            // "Dark 1"
            SetStyleEntry(ref styleEntry,
                            0,
                            0,
                            0,
                            ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);

            // The last slot holds only what SetStyleEntry produced.
            styleEntries[29] = styleEntry;

            // The array is attached only after every slot is filled, so no partly built set is
            // visible on the ChartStyle.
            chartStyle.styleEntries = styleEntries;

            // The new style is returned to the caller with its id, default marker and 30 entries
            // in place.
            return chartStyle;
        }
    }
}
