/*
 * Builds one preset chart style from fixed values: a circle marker of size 6 as the default
 * marker, plus a table of 30 style entries indexed 0 to 29. Each slot is filled the same way.
 * SetStyleEntry first sets the shared Entry variable with a theme font and a text color. The slot
 * may then get line properties from ApplyLineProperties, a fill, a default text format or text
 * body settings, and is stored in its index. Only after every slot is filled is the array attached
 * to the style and the style returned.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
namespace GrapeCity.Spreadsheet.Charts
{
    #region 27) ChartStyle
    public partial class ChartStyle
    {
        /// <summary>
        /// Private and static, so it can only be reached from inside ChartStyle. It takes no input,
        /// and each call builds a new style and entry array from constants.
        /// </summary>
        private static ChartStyle CreateDefaultStyle78()
        {
            // 385 is the number given to the constructor; the method name does not decide it.
            ChartStyle style = new ChartStyle(385);

            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

            // The array length must match the highest index used plus one. Slots 0 through 29 are
            // each assigned below, so no slot is left null.
            StyleEntry[] styleEntries = new StyleEntry[30];
            // One variable is reused for all 30 slots and passed by ref to SetStyleEntry. Each
            // block must start with that call: if an edit through Entry skipped it, the change
            // would also land on the entry already stored in the previous slot.
            StyleEntry Entry = null;

            // The converter is used only for the four text insets of slot 4.
            var converter = UnitConverter.DefaultInternal;

            // The first argument blocks of SetStyleEntry are zeros in every call in this method,
            // and the last is always StyleEntryModifier.None. The slots differ only in font, color
            // and what is set after the call.
            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            // Slots 0, 1, 2, 3, 4, 10, 19, 22, 26 and 28 get a 9 point default text format. Slot
            // 24 gets 16 point bold, and the remaining slots get no text format here.
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[0] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            // The two fractions passed with a theme color come in pairs that add up to 1: here
            // 0.15 and 0.85, elsewhere 0.25/0.75, 0.35/0.65, 0.65/0.35 and 0.75/0.25.
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[1] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // ApplyLineProperties receives _spPr by ref, so the fill is set only after it returns,
            // on whatever object it leaves there. The same order is kept in slots 4, 8, 11 and 27.
            Entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[2] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[3] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, null, null, null, null, null, null), StyleEntryModifier.None);
            // Unlike the neighbouring entries, no width, cap, style, alignment or join is passed
            // here. Only the color and its two fractions are set on the line.
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            Entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            // Slot 4 is the only entry given text body properties. Without this new object, the
            // property sets that follow would have nothing to write to.
            Entry._bodyPr = new TextBodyProperties();
            Entry._bodyPr.Rotation = 0;
            Entry._bodyPr.SpaceFirstLastParagraph = true;
            Entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            Entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            Entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            Entry._bodyPr.WrapText = true;
            // The left and right insets are 36576 EMUs, twice the 18288 EMUs used for top and
            // bottom, so text sits twice as far from the side edges as from the top and bottom.
            // 914400 EMUs make an inch, so these are 0.04 and 0.02 inch before conversion.
            Entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576);
            Entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288);
            Entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576);
            Entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288);
            Entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            Entry._bodyPr.AnchorCentered = true;
            Entry._bodyPr.AutoFit = ChartDefaults.Rect;
            styleEntries[4] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // A style color of -1 is placed on the fill reference of slots 5, 6 and 8. Slots 7, 9
            // and 25 get it on the line reference instead.
            Entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Background1, null, null, null, null, null, null, null, null, null, null, null, null, null);
            // Gradient used only as the fill of slot 5. Its three stops all derive from PhColor,
            // each with its own set of transforms.
            GradientBrush gradientFill = new GradientBrush();
            gradientFill.TileFlipMode = TileFlipMode.None;
            gradientFill.RotateWithShape = true;
            // The stop positions 0, 50000 and 100000 put the stops at the start, the exact middle
            // and the end of the gradient range.
            gradientFill.GradientStops = new SchemeGradientStop[]
            {
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.2, null, null, 0.94, 1.03, null), 0),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1, null, null, null, 1.1, 1), 50000),
                new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.99, null, null, null, 1.2, 0.78), 100000)
            };
            gradientFill.Angle = 90;
            gradientFill.Scaled = false;
            // The gradient replaces any fill on the shape properties that ApplyLineProperties
            // left, so it must stay after that call.
            Entry._spPr._fill = gradientFill;
            styleEntries[5] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            Entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 6 has no line call, so its shape properties come from CreateSpPr. They must
            // exist before the fill is assigned on the next line.
            Entry._spPr = CreateSpPr();
            Entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntries[6] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            Entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A width of 28575 is three times the 9525 used by most other lines, with round caps.
            // Slot 9 repeats this and adds a round join.
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, null, null, null, null, null, null);
            styleEntries[7] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            Entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            Entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntries[8] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            Entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[9] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[10] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            Entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            styleEntries[11] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[12] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[13] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry gives it: no line, fill or text format.
            styleEntries[14] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[15] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 16 builds its shape and pen by hand rather than through ApplyLineProperties.
            // The pen must be assigned before its Brush is set, because the brush is written onto
            // the object held in _lineProperties.
            Entry._spPr = new ShapeProperties(false);
            Entry._spPr._lineProperties = Pen.CreateDefault();
            // The three transforms are applied to Text2 in the order listed: one Luminance value
            // and then two LuminanceOffset values.
            ColorTransform[] colorTransforms = new ColorTransform[]
            {
                new ColorTransform(ColorTransformType.Luminance,0.15),
                new ColorTransform(ColorTransformType.LuminanceOffset,0.85),
                new ColorTransform(ColorTransformType.LuminanceOffset,0.10)
            };
            Entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2, colorTransforms));
            styleEntries[16] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[17] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[18] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[19] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 20 and 21 hold the same object, not two copies. A later change made through
            // either slot shows up in both.
            styleEntries[20] = styleEntries[21] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[22] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // No theme color is passed, but the fractions, the width, the flat cap and the round
            // join still are.
            ApplyLineProperties(ref Entry._spPr, null, 0.35, 0.65, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            // The line brush is replaced after ApplyLineProperties returns. This fixed RGB brush
            // is what stays on slot 23's line, instead of a theme-based one.
            Entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
            styleEntries[23] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only entry with a size other than 9 and the only one marked bold.
            Entry._defRPr = new TextFormat(true)
            {
                FontSize=16,
                Bold=true
            };
            styleEntries[24] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            Entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 19050 is twice the common 9525, with round caps and a RoundDot dash. The dash
            // is the one dash style set in this method.
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDot, null, null, null, null);
            styleEntries[25] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, null, null, null, null), StyleEntryModifier.None);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[26] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref Entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            Entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntries[27] = Entry;

            // Slot 28 is the only one whose text color from SetStyleEntry carries transforms (0.65
            // and 0.35). Every other call passes either plain Text2 with all transform arguments
            // null, or a color without transforms.
            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text2, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            Entry._defRPr = new TextFormat(true) { FontSize = 9 };
            styleEntries[28] = Entry;

            SetStyleEntry(ref Entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            styleEntries[29] = Entry;

            // The array is attached only after every slot has been filled, so the style never
            // holds a partly built table.
            style.styleEntries = styleEntries;

            return style;
        }
    }
    #endregion
}
