/*
 * Builds a complete ChartStyle with id 330: a default marker with an automatic symbol plus a
 * 30-slot table of StyleEntry objects. Each slot is produced the same way: SetStyleEntry resets
 * the shared local entry with a font and font color, then the code overrides line references,
 * shape fill, effects, text body settings or default run formatting, and the entry is stored at
 * its index. One UnitConverter turns every EMU constant given to it into pixels. The finished
 * table is attached to the style only after all slots are filled, and the style is then returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents style properties of a chart.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Needs no input and touches no shared state, so each call returns a new, independent
        /// ChartStyle. Every slot from 0 to 29 is assigned once, though slots 20 and 21 hold the
        /// same object.
        /// </summary>
        private static ChartStyle BuildDefaultStyles13()
        {
            // The 330 passed here is this style's id. All further setup goes through the
            // chartStyle local.
            ChartStyle chartStyle = new ChartStyle(330);
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Automatic
            };
            // The array size must match the highest index written below plus one; writing index 30
            // would throw IndexOutOfRangeException.
            var styleEntries = new StyleEntry[30];
            // Starts as null and is passed by reference to SetStyleEntry, which can assign it.
            // Each slot's overrides therefore come after that slot's SetStyleEntry call, never
            // before it.
            StyleEntry entry = null;
            // Every EMU constant below goes through this converter, so all insets, radii and
            // distances share one pixel scale.
            UnitConverter unitConverter = UnitConverter.DefaultInternal;

            // Slot 0 uses the Light1 theme color for its font and sets bold text at size 9.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            styleEntries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slot 1 renders text in all capitals, with Spacing taken from DEFAULT_GAP_WIDTH and
            // height normalization off.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 8.0,
                Kerning = 1200,
                Capitalization = TextCaps.All,
                Spacing = DEFAULT_GAP_WIDTH,
                NormalizeHeight = false,
                Baseline = 0.0
            };
            styleEntries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            // The fill is set only after this call because entry._spPr is passed by reference and
            // may be assigned inside it. The same order is kept for slots 4, 8, 11 and 27.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntries[2] = entry;
            // Slot 3 has no ApplyLineProperties call, so CreateSpPr supplies the shape properties
            // before the fill is set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateStyleColor(0), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0.9, null, null, null));
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.WrapText = true;
            // A chained assignment gives both sides the same value. 38100 EMU is 3 pt (38100 /
            // 12700), and the next line's 19050 EMU is 1.5 pt.
            entry._bodyPr.InsetLeft = (entry._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(38100L));
            entry._bodyPr.InsetTop = (entry._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(19050L));
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            styleEntries[3] = entry;
            // Slot 4 uses style color -1 for both its font and line reference. Slots 0 to 3 use 0
            // instead.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateStyleColor(-1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Passes only the line color. Every other line argument here is null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Unlike slot 3, each inset is set on its own line. 36576 EMU is 0.04 inch (36576 /
            // 914400), and the 18288 EMU used for top and bottom is 0.02 inch.
            entry._bodyPr.InsetLeft = unitConverter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetTop = unitConverter.EmusToPixelsFP(18288L);
            entry._bodyPr.InsetRight = unitConverter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetBottom = unitConverter.EmusToPixelsFP(18288L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            styleEntries[4] = entry;
            // Slot 5 draws no line. Its shape properties carry only a fill and an inner shadow.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Each slot that has effects gets a new list, so changing one slot's effects cannot
            // alter another slot's.
            DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
            // The shadow radius of 114300 EMU is 9 pt (114300 / 12700).
            effects.Add(new InnerShadowEffect
            {
                Radius = unitConverter.EmusToPixelsFP(114300L),
                Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
            });
            // Built directly instead of through ApplyLineProperties, so no line settings are
            // added.
            var spPr = new ShapeProperties(false);
            spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0.25, null, null, null));
            spPr._effects = effects;
            entry._spPr = spPr;
            styleEntries[5] = entry;
            // Slot 6 matches slot 5 except for the transform value given to the Light2 fill, 0.1
            // here against 0.25 there.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            effects = new DynamicArray<Effect>(0);
            effects.Add(new InnerShadowEffect
            {
                Radius = unitConverter.EmusToPixelsFP(114300L),
                Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
            });
            spPr = new ShapeProperties(false);
            spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light2, null, null, 0.1, null, null, null));
            spPr._effects = effects;
            entry._spPr = spPr;
            styleEntries[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 has a Light1 line with round cap and round join, plus an outer shadow.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 34925.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            effects = new DynamicArray<Effect>(0);
            // The shadow distance of 25400 EMU is 2 pt, at a 45-degree direction anchored
            // top-left, and it does not rotate with the shape.
            effects.Add(new OuterShadowEffect
            {
                Distance = unitConverter.EmusToPixelsFP(25400L),
                Direction = 45.0,
                Alignment = RectAlignment.TopLeft,
                RotateWithShape = false,
                Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)
            });
            // The effects are attached after ApplyLineProperties so they land on the shape
            // properties that call has just set up.
            entry._spPr._effects = effects;
            styleEntries[7] = entry;
            // Slot 8 combines a Light1 round-joined line with a solid PhColor fill and a fill
            // reference of style color -1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntries[8] = entry;
            // Slot 9 has a PhColor line with round cap and join and no fill override.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // The pair 0.6, 0.4 in the second and third argument positions recurs in slots 12, 13,
            // 18 and 23.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntries[10] = entry;
            // Slot 11 fills with a light downward-diagonal pattern built from PhColor and Light1.
            // Slot 27 passes the same two colors in the opposite order.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntries[11] = entry;
            // Slot 12 is slot 10's line with DashStyle.Dash added, and it has no text format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            styleEntries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            // Adds a Light1 glow with a 25400 EMU (2 pt) radius to slot 13's line.
            effects = new DynamicArray<Effect>(0);
            effects.Add(new GlowEffect
            {
                Radius = unitConverter.EmusToPixelsFP(25400L),
                Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)
            });
            entry._spPr._effects = effects;
            styleEntries[13] = entry;
            // Slot 14 has nothing beyond what SetStyleEntry applies. The same is true of slots 20,
            // 21 and 29.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.25, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[15] = entry;
            // Slot 16 sets only the line color and the value 0.1 in the fourth argument position.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.1, null, null, null, null, null, null, null, null, null, null);
            styleEntries[16] = entry;
            // Slot 17 has a Light1 line with flat cap, single style, centered alignment and round
            // join.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 15875.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[17] = entry;
            // Slot 18 repeats slot 10's line arguments with a Dark1 font color and no text format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntries[18] = entry;
            // Slot 19 only changes text formatting, to size 9.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Both slots reference one object, so any later change made through slot 20 also shows
            // in slot 21.
            styleEntries[21] = (styleEntries[20] = entry);
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntries[22] = entry;
            // Slot 23 is slot 12's dashed line with 0.5 added in the argument position right after
            // the dash style.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, 0.5, null, null, null);
            styleEntries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 24 is the largest text entry: size 15, bold, all capitals, with a literal
            // Spacing of 100 where slot 1 uses DEFAULT_GAP_WIDTH.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 15.0,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.All,
                Spacing = 100,
                NormalizeHeight = false,
                Baseline = 0.0
            };
            styleEntries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 25 has a Light1 line with round cap and join and 0.5 in the fourth argument
            // position.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntries[26] = entry;
            // Slot 27 mirrors slot 11 but adds 0.85 in the second argument position and swaps the
            // pattern brush's two colors.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.85, null, 0.5, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntries[27] = entry;
            // Slot 28 repeats slot 26's text format, size 9 with a Light1 font color.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            styleEntries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntries[29] = entry;
            // The table is attached only once every slot is filled, so no caller sees a partly
            // filled style.
            chartStyle.styleEntries = styleEntries;
            return chartStyle;
        }
    }
}
