/*
 * Builds the chart style numbered 283 from a fixed table of thirty StyleEntry objects and a circle
 * default marker of size 6. Every slot follows the same pattern. SetStyleEntry hands back an entry
 * through the shared ref variable with the font and text color set. Optional calls and assignments
 * then add line, fill, run text, body and effect properties before the entry is stored at its
 * index. Because each block writes onto whatever object entry holds at that moment, the order
 * inside a block matters. The finished array is attached to the result only at the end, after
 * every slot is set.
 */
using DLS = GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Core;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;

    public partial class ChartStyle
    {

        /// <summary>
        /// Returns a new ChartStyle and a new entry array on every call, because this method keeps
        /// no cached instance.
        /// </summary>
        private static ChartStyle CreateDefaultStyles19()
        {
            ChartStyle result = new ChartStyle(283);
            // The default marker is set on the style itself and does not depend on any entry
            // below.
            result.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };

            // The array has thirty slots, indexed 0 to 29, and every index is assigned below.
            // Slots 5 and 6 share one object, and so do slots 20 and 21.
            StyleEntry[] entries = new StyleEntry[30];
            // This starts as null. SetStyleEntry receives it by ref and must leave an object in
            // it, since the lines after each call write fields on entry directly.
            StyleEntry entry = null;

            // The converter turns EMU lengths into pixel values for entry 4's text insets and
            // entry 24's shadow.
            UnitConverter converter = UnitConverter.DefaultInternal;

            // Entry 0 is the only size-9 run format that is also bold and all caps.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true,
                Capitalization = TextCaps.All,
                Kerning = 1200,
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 1 adds a line to the size-9 text. Its SetStyleEntry and ApplyLineProperties
            // arguments match those of entry 22 one for one.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 2's fill is a two-stop gradient on Dark1. Stop positions 0 and 100000 are the
            // start and end on the 1/1000-percent scale that OpenXML uses for gradient stops.
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65d, 0.35d, null, null, null, null), 0);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85d, 0.15d, null, null, null, null), 100000);
            gradientBrush.PathShadeType = GrapeCity.Drawing.PathShadeType.Circle;
            // PathInfo is read and its m_Rect field is written in place, so a new GradientBrush
            // must already carry a PathInfo object.
            gradientBrush.PathInfo.m_Rect = new Rectangle(50000, 50000, 50000, 50000);
            // CreateSpPr gives this entry shape properties to hold the brush, since no
            // ApplyLineProperties call has run for it.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = gradientBrush;
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10,
                Kerning = 1200,
            };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[3] = entry;

            // Entry 4 pairs Dark1-based text with a solid Light1 fill and an inline body block.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            // The insets go through EmusToPixelsFP. At 914400 EMU per inch, 36576 EMU is 0.04 inch
            // (left and right) and 18288 EMU is 0.02 inch (top and bottom).
            entry._bodyPr = new TextBodyProperties()
            {
                Rotation = 0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = converter.EmusToPixelsFP(36576),
                InsetTop = converter.EmusToPixelsFP(18288),
                InsetRight = converter.EmusToPixelsFP(36576),
                InsetBottom = converter.EmusToPixelsFP(18288),
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect,
            };
            entries[4] = entry;

            // Entries 5 to 9 pass 3, 3 to SetStyleEntry where the others pass 0, 0, and they
            // override reference colors with CreateStyleColor(-1).
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots hold the same reference, so a later change made through entries[5] also
            // shows in entries[6].
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entries 7, 8, 9 and 25 each draw their line with PhColor and a style-color line
            // reference. They differ in the numeric argument, the cap and the join, and entry 8
            // also overrides the fill reference color.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Round, null, null, LineJoin.Miter, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Miter, null, null, null, null, null);
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Miter, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 10 joins the size-9 text of entry 3 with the line arguments that entries 11,
            // 18 and 27 also pass.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, null, null, null, null, null, null, null, null, null);
            // ApplyLineProperties takes _spPr by ref and may replace it. Assigning the fill after
            // that call puts the brush on the object the call leaves behind.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75d, 0.25d, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries 12 and 17 are built identically, adding DashStyle.Dash to the common line
            // arguments.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entry 13 passes null as the fourth argument where the neighbouring Light1 lines pass
            // 0.54, and it adds explicit cap, style, alignment and join values.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entries[13] = entry;

            // Entry 14 keeps only what SetStyleEntry supplies, and this method adds no line, fill
            // or run overrides to it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entries 15 and 16 pass 0.1 and 0.05 in the fourth argument instead of the usual
            // 0.54.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.1d, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Entry 16 also leaves the numeric fifth argument null, unlike every other line entry
            // here.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.05d, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            // Entries 19 and 24 take their body properties from CreateTextBodyProperties rather
            // than an inline block like entry 4.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The two slots share one object, just as entries 5 and 6 do.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Entry 23 uses a plain Light1 text color with a flat, single, centered and mitered
            // line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter, null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95d, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 has the largest run format in this style, bold at 16, and it is the only
            // entry given an effect list.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0,
            };
            // The list holds one outer shadow. It is attached to _defRPr, so it can only be
            // assigned after the TextFormat above exists.
            DynamicArray<GrapeCity.Drawing.Effects.Effect> entryEffects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GrapeCity.Drawing.Effects.OuterShadowEffect osEffect = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            // At 12700 EMU per point, the radius of 50800 EMU is 4 points and the distance of
            // 38100 EMU is 3 points, both converted to pixels here.
            osEffect.Radius = converter.EmusToPixelsFP(50800);
            osEffect.Distance = converter.EmusToPixelsFP(38100);
            osEffect.Direction = 90;
            osEffect.Alignment = DLS.RectAlignment.Top;
            osEffect.RotateWithShape = false;
            // The shadow color's alpha, space and first component are set explicitly after the
            // color is created.
            SchemeColor osColor = SchemeColor.CreatePresetColor(35);
            osColor.InternalAlpha = 102;
            osColor.Space = ColorDefaults.Preset;
            osColor.Component1 = 35;
            osEffect.Color = osColor;
            entryEffects.Add(osEffect);
            entry._defRPr.Effects = entryEffects;
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 differs from entries 7 to 9 by passing 0, 0 to SetStyleEntry and giving no
            // join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95d, null, 0.54d, 9525, null, null, null, null, null, null, null, null, null);
            // Entry 27 is entry 11 with a plain Light1 fill in place of the transformed Dark1 one.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85d, null, null, null, null, null), StyleEntryModifier.None);
            // Entries 26 and 28 repeat entry 3's construction exactly, as separate objects.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // This is the last slot, and like entry 14 it carries only the SetStyleEntry values.
            entries[29] = entry;

            // The array is stored by reference, so the aliased slots 5/6 and 20/21 stay shared
            // inside the style.
            result.styleEntries = entries;
            return (result);
        }
    }
}
