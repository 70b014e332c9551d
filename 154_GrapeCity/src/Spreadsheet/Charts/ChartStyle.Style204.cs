/*
 * Builds one predefined chart style: a ChartStyle with a circle default marker and a table of 30
 * style entries. Each entry starts from a SetStyleEntry call that sets its font and text color. It
 * is then adjusted in place with line properties, fills, text formats, text-body settings or
 * shadow effects, and stored in its array slot before the next SetStyleEntry call. The table is
 * attached to the style only after every slot is filled, and the finished style is returned.
 */
using System;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Every call constructs a new ChartStyle and a new entry array; nothing in this method is
        /// cached between calls.
        /// </summary>
        static ChartStyle BuildStyles()
        {
            ChartStyle style = new ChartStyle(204);
            // Markers default to a circle of size 6.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // There are thirty slots, indexed 0 to 29. Each index is filled below, with 20 and 21
            // filled by one assignment, so no slot is still null when the array is handed to the
            // style.
            StyleEntry[] entries = new StyleEntry[30];
            // The one working variable is passed by ref to SetStyleEntry, which can therefore
            // replace it. The edits in each block act on whatever entry that call left, so a
            // block's changes must stay between its SetStyleEntry call and its store into the
            // array.
            StyleEntry entry = null;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slots 0 and 1 differ only here: both use the major font with the same transformed
            // Dark1 color, but slot 0 is bold. Every text format in this method sets Kerning to
            // 1200.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line color is Dark1 with the pair 0.15 and 0.85. Wherever these helpers get two
            // such values in this method, the two sum to 1 (0.65/0.35, 0.35/0.65, 0.5/0.5,
            // 0.05/0.95).
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85,
                null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The three stops run Light1, a transformed Light1, then Light1 again. With the ends
            // at 0 and 100000, the middle stop at 68000 sits 68 percent of the way along.
            var gradient0 = new GradientBrush()
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[3]
                {
                            new SchemeGradientStop (SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
                            new SchemeGradientStop (CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), 68000),
                            new SchemeGradientStop (SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 100000)
                },
                Scaled = true,
                Angle = 90
            };
            // The gradient is attached to the shape properties that ApplyLineProperties produced
            // through its ref argument, so this line must come after that call.
            entry._spPr._fill = gradient0;
            entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
            entries[2] = entry;
            // Slot 3 uses a Light1 text color and sets italic, underline, strike and baseline
            // explicitly on its text format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 10, Bold = true, Italic = false, 
                Underline = TextUnderline.None, Strike = TextStrike.None, Kerning = 1200, Baseline = 0d };
            // A new ShapeProperties replaces whatever _spPr held after SetStyleEntry, so none of
            // those earlier shape settings survive for this entry.
            entry._spPr = new ShapeProperties(false);
            entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // CreateSpPr supplies the shape properties and the solid fill is set on them next. The
            // order matters, because a fill set before this replacement would be lost.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.75, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 10, Bold = true, Kerning = 1200 };
            // Only this entry gets text body settings, and a new TextBodyProperties object is made
            // before any field is set on it.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The horizontal insets are twice the vertical ones: 3.84 left and right against 1.92
            // top and bottom.
            entry._bodyPr.InsetLeft = 3.84; entry._bodyPr.InsetTop = 1.92; 
            entry._bodyPr.InsetRight = 3.84; entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both references get a color from CreateStyleColor(-1), overriding the color they
            // held after SetStyleEntry. Slot 5 overrides both references, while slots 6 and 8
            // override only the fill reference.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The fill gradient runs from PhColor at 0 to PhColor transformed by 0.84 at 100000.
            // Slots 5, 6 and 8 use this same two-stop gradient and the same shadow, but each
            // builds its own brush and effect objects rather than sharing one.
            entry._spPr = new ShapeProperties(false);
            var gradient1 = new GradientBrush()
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[2]
                {
                    new SchemeGradientStop (SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0),
                    new SchemeGradientStop (CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.84, null, null, null, null, null), 100000)
                },
                Scaled = true,
                Angle = 90
            };
            entry._spPr._fill = gradient1;
            // Each shadow goes into its own list holding just that one effect, and the list
            // replaces _spPr._effects rather than adding to it.
            var effects5 = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            var effect34 = new GrapeCity.Drawing.Effects.OuterShadowEffect()
            {
                Radius = 8,
                Direction = 315,
                VerticalScalingFactor = 0.23,
                HorizontalSkew = -20,
                Alignment = RectAlignment.BottomLeft,
                RotateWithShape = false,
            };
            // The shadow color is copied into a local, changed, and assigned back, so the change
            // reaches the effect even if Color returns a copy. Dropping the final assignment could
            // leave the effect's color unchanged.
            var color35 = effect34.Color;
            color35.Alpha = 51;
            color35.Space = ColorDefaults.Preset;
            color35.Component1 = 35;
            effect34.Color = color35;
            effects5.Add(effect34);
            entry._spPr._effects = effects5;
            entries[5] = entry;
            // Slot 6 repeats slot 5 except that its line reference keeps the color SetStyleEntry
            // gave it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = new ShapeProperties(false);
            var gradient2 = new GradientBrush()
            {
                TileFlipMode = TileFlipMode.None,
                RotateWithShape = true,
                GradientStops = new SchemeGradientStop[2]
                {
                    new SchemeGradientStop (SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0),
                    new SchemeGradientStop (CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.84, null, null, null, null, null), 100000)
                },
                Scaled = true,
                Angle = 90
            };
            entry._spPr._fill = gradient2;
            // The shadow values are the same as slot 5's: radius 8, direction 315, vertical
            // scaling 0.23, skew -20, and bottom-left alignment.
            var effects6 = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            var effect37 = new GrapeCity.Drawing.Effects.OuterShadowEffect()
            {
                Radius = 8,
                Direction = 315,
                VerticalScalingFactor = 0.23,
                HorizontalSkew = -20,
                Alignment = RectAlignment.BottomLeft,
                RotateWithShape = false,
            };
            var color38 = effect37.Color;
            color38.Alpha = 51;
            color38.Space = ColorDefaults.Preset;
            color38.Component1 = 35;
            effect37.Color = color38;
            effects6.Add(effect37);
            entry._spPr._effects = effects6;
            entries[6] = entry;
            // Slot 7 is a line-only entry: its gradient goes on the line brush, not on a fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 28575 is three times the 9525 used by the thinner lines in this method, and
            // slot 25 uses twice that width (19050).
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 28575, LineCap.Round, 
                 null, null, LineJoin.Round, null, null, null, null, null);
            var gradient3 = new GradientBrush()
            {
                GradientStops = new SchemeGradientStop[2]
                {
                    new SchemeGradientStop (SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0),
                    new SchemeGradientStop (CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.84, null, null, null, null, null), 100000)
                },
                Scaled = true,
                Angle = 90
            };
            // Setting the brush after ApplyLineProperties overrides any brush that call placed on
            // the line. This line relies on _lineProperties already being set, since it is
            // dereferenced here.
            entry._spPr._lineProperties.Brush = gradient3;
            entries[7] = entry;
            // Slot 8 has slot 5's fill gradient and shadow, but its gradient leaves TileFlipMode
            // and RotateWithShape at the brush's defaults, and its line reference is not
            // overridden.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = new ShapeProperties(false);
            var gradient4 = new GradientBrush()
            {
                GradientStops = new SchemeGradientStop[2]
                {
                    new SchemeGradientStop (SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0),
                    new SchemeGradientStop (CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.84, null, null, null, null, null), 100000)
                },
                Scaled = true,
                Angle = 90
            };
            entry._spPr._fill = gradient4;
            var effects7 = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            var effect39 = new GrapeCity.Drawing.Effects.OuterShadowEffect()
            {
                Radius = 8,
                Direction = 315,
                VerticalScalingFactor = 0.23,
                HorizontalSkew = -20,
                Alignment = RectAlignment.BottomLeft,
                RotateWithShape = false,
            };
            var color40 = effect39.Color;
            color40.Alpha = 51;
            color40.Space = ColorDefaults.Preset;
            color40.Component1 = 35;
            effect39.Color = color40;
            effects7.Add(effect39);
            entry._spPr._effects = effects7;
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 gets a plain PhColor line, 9525 wide, with round caps and joins.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, 
                 null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The text matches slot 1, with a Dark1 line added. No cap, style, alignment or join
            // is passed here, unlike slot 2's line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 
                 null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, 
                 null, 9525, null, null, null, null, null, null, null, null, null);
            // Slot 11 fills with Dark1 under the pair 0.35/0.65, the reverse of the 0.65/0.35 used
            // for the major-font text color.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.35, 0.65, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, 
                 null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;
            // Slots 12, 13, 17 and 23 get the same Dark1 0.5/0.5 line with a round join; slot 18
            // differs only in omitting the join.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, 
                 null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            // Slot 14 keeps only what SetStyleEntry sets, as do slots 20, 21 and 29.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 15 repeats slot 2's line settings exactly, without its gradient or text format.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 
                 null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Only the color pair 0.05/0.95 is passed here, so width, cap, style and join are all
            // left as ApplyLineProperties handles null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.05, 0.95, 
                null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, 
                 null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, 
                 null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slots 19, 26 and 28 are set up exactly as slot 1.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 20 and 21 hold the same StyleEntry instance, so a later change made through
            // either slot shows in both.
            entries[21] = entries[20] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 22 combines slot 1's text settings with slot 2's line settings.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 
                 null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, 
                 null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 sets kerning but no font size, unlike the other major-font text entries.
            entry._defRPr = new TextFormat(true) { Kerning = 1200 };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // This is a dashed PhColor line, 19050 wide, with round caps and a RoundDot dash. Its
            // line reference color is overridden as in slots 5, 7 and 9.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, 
                DashStyle.RoundDot, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, 
                 null, 9525, null, null, null, null, null, null, null, null, null);
            // Slot 27 puts a Light1 fill transformed by 0.95 inside a thin Dark1 border.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;
            // The last slot keeps only the settings from SetStyleEntry.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // The table is attached only now, after all 30 slots have been filled.
            style.styleEntries = entries;
            return style;
        }
    }
}
