/*
 * Builds a new ChartStyle, constructed with the number 339, on every call. It fills a 30-slot
 * StyleEntry array, attaches the array to the style at the end and also sets a default circle
 * marker of size 4. One local variable, lineStyle, is reused throughout. Each slot is prepared by
 * passing it by reference to SetStyleEntry with the Minor theme font and a font colour, then
 * setting its text format, shape properties, line, fill, gradient or glow effects, and finally
 * storing it into one or two array indices. Where a block writes an index already written, the
 * returned style holds the later write.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart style.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Being private and static, it returns a fresh ChartStyle and entry array to its callers
        /// in the partial ChartStyle class on each call, and nothing is cached here.
        /// </summary>
        private static ChartStyle BuildDefaultStyles24()
        {
            ChartStyle chartStyle = new ChartStyle(339);
            // The array is sized for indices 0 through 29. Every index is assigned below before
            // the array is attached, so no slot is left null.
            StyleEntry[] entries = new StyleEntry[30];
            // This starts as null and is handed to SetStyleEntry by reference at the top of every
            // block. The helper therefore receives the previous block's value on every call except
            // the first.
            StyleEntry lineStyle = null;

            // Slots 0 and 1 differ only in Bold. Both use Text1 with a 0.75 transform value as the
            // font colour and a 9-point text format with Kerning 1200.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            entries[0] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[1] = lineStyle;
            // Slot 2 adds a Dark1 outline of width 9525 with a flat cap, single style, centred pen
            // and round join, then a solid Dark1 fill. Its transform values 0.75 and 0.25 sum to
            // 1, as do the other such pairs in this method (0.65/0.35, 0.15/0.85, 0.6/0.4,
            // 0.5/0.5).
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            lineStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[2] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[3] = lineStyle;
            // Slot 4 takes its shape properties from CreateSpPr and gets a solid Dark1 fill at
            // 0.65/0.35, while its font colour is Text1 transformed by 0.15 and 0.85.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null));
            lineStyle._spPr = CreateSpPr();
            lineStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Only this slot gets a text body. Its autofit is ChartDefaults.Rect.
            lineStyle._bodyPr = CreateDefaultTextBody();
            lineStyle._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = lineStyle;
            // Slots 5 through 8 override reference colours with CreateStyleColor(-1) and each
            // attach one glow effect. Slot 5 sets only the line and effect references; slots 6, 7
            // and 8 also set the fill reference.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            lineStyle._spPr = CreateSpPr();
            lineStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, null, null, null, 800000L, null, null);
            // A new effect list is created before the glow is added, so the glow is the only
            // effect this block places in it.
            lineStyle._spPr._effects = new DynamicArray<Effect>(0);
            Effect glow = new GlowEffect
            {
                Radius = 20.0 / 3.0,
                Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null)
            };
            lineStyle._spPr._effects.Add(glow);
            // Both indices receive the current value here. The next block stores its own entry
            // into index 6, so index 6 ends with that later value.
            entries[5] = (entries[6] = lineStyle);
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            lineStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, null, null, null, 800000L, null, null);
            lineStyle._spPr._effects = new DynamicArray<Effect>(0);
            Effect glow2 = new GlowEffect
            {
                Radius = 20.0 / 3.0,
                Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null)
            };
            lineStyle._spPr._effects.Add(glow2);
            entries[6] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            lineStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 passes width 22225, about 2.33 times the 9525 used elsewhere, with a round
            // cap and all remaining line arguments null. Its glow is wider, 44.0 / 3.0 or about
            // 14.667, with 0.14 in place of 0.25.
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.PhColor, null, null, null, 22225.0, LineCap.Round, null, null, null, null, null, null, null, null);
            lineStyle._spPr._effects = new DynamicArray<Effect>(0);
            Effect glow3 = new GlowEffect
            {
                Radius = 44.0 / 3.0,
                Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.14, null, 1.75, null)
            };
            lineStyle._spPr._effects.Add(glow3);
            entries[7] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            lineStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
            lineStyle._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 builds its shape properties directly with ShapeProperties(false) and a solid
            // PhColor fill at 0.6/0.4, without ApplyLineProperties. It therefore carries a fill
            // and glow but no line settings from this method.
            lineStyle._spPr = new ShapeProperties(false);
            lineStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null));
            lineStyle._spPr._effects = new DynamicArray<Effect>(0);
            Effect glow4 = new GlowEffect
            {
                Radius = 20.0 / 3.0,
                Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null)
            };
            lineStyle._spPr._effects.Add(glow4);
            entries[8] = lineStyle;
            // The default marker is stored on the style itself rather than in any entry.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 4
            };
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            lineStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 is a PhColor line of width 9525 with a round cap and round join, and only its
            // line reference colour is overridden.
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            // Slot 10 combines a Dark1 line transformed by 0.5 and 0.5 with the standard 9-point,
            // Kerning 1200 text format.
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[10] = lineStyle;
            // Slot 11 uses Light1 as its font colour, a Dark1 line transformed by 0.75, and a
            // solid Dark1 fill at 0.5/0.5.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Dark1, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            lineStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            entries[11] = lineStyle;
            // Slots 12, 13, 17, 18 and 23 are built by identical calls: a Light1 line transformed
            // by 0.5, width 9525, round join, and a Dark1 font colour.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[12] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = lineStyle;
            // Slot 14, like slots 20, 21 and 29, keeps only what SetStyleEntry gives it, and
            // nothing else is set on it in this method.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            entries[14] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            // No colour is passed to ApplyLineProperties here. The line's colour comes from the
            // gradient brush assigned below, which becomes the line's brush.
            ApplyLineProperties(ref lineStyle._spPr, null, null, null, null, 9525.0, LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            var brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            // Stop positions run from 0 to 100000. The stop at 0 uses Dark1 at 0.65/0.35 and the
            // stop at 100000 uses Dark1 at 0.75/0.25, drawn at angle 180 with Scaled turned off.
            brush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            brush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 100000);
            brush.Angle = 180.0;
            brush.Scaled = false;
            lineStyle._spPr._lineProperties.Brush = brush;
            entries[15] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, null, null, null, null, 9525.0, LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            // Slot 16 lists the 100000 stop first and the 0 stop second, and gives both an extra
            // transform value of 0.25. Its angle is 90, so it differs from slot 15 in stop order,
            // that extra value and direction.
            brush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, 0.25, null, null, null), 100000);
            brush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.25, null, null, null), 0);
            brush.Angle = 90.0;
            brush.Scaled = false;
            lineStyle._spPr._lineProperties.Brush = brush;
            entries[16] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, null, null, null, null, 9525.0, LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            brush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, 0.25, null, null, null), 100000);
            brush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.25, null, null, null), 0);
            brush.Angle = 90.0;
            brush.Scaled = false;
            lineStyle._spPr._lineProperties.Brush = brush;
            entries[16] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[17] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[18] = lineStyle;
            // Slots 3, 19, 22, 26 and 28 each hold only the Text1 font colour at 0.75 and the
            // 9-point, Kerning 1200 text format, with no shape settings.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[19] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            // One value serves both index 20 and index 21.
            entries[20] = (entries[21] = lineStyle);
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[22] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = lineStyle;
            // Slot 24 is the only 14-point text format in this style. It uses Text1 at 0.85, is
            // bold, and sets Capitalization to None and Baseline to 0 explicitly.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.85, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 14.0,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Baseline = 0.0
            };
            entries[24] = lineStyle;
            // Slot 25 pairs a Light1 font colour with a PhColor line of width 25400, about 2.67
            // times 9525, with a round cap. It passes 0.5 in the fourth argument position rather
            // than the second or third used by the other lines.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Light1));
            lineStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 25400.0, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[26] = lineStyle;
            // Slot 27 has a Dark1 line at 0.5 and a solid fill of Text1 at 0.85, the same colour
            // slot 24 uses for its text.
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref lineStyle._spPr, SchemeThemeColors.Dark1, 0.5, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            lineStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.85, null, null, null, null, null));
            entries[27] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, null, null, null, null, null));
            lineStyle._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[28] = lineStyle;
            SetStyleEntry(ref lineStyle, 0, 0, 0, ThemeFont.Minor, CreateThemeSchemeColor(SchemeThemeColors.Dark1));
            entries[29] = lineStyle;
            // The array is attached only after all 30 slots are filled, so the returned style
            // never holds a partly built array.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
