/*
 * Builds one fixed chart style (id 328) entirely from hard-coded values. The factory fills a
 * 30-slot table of StyleEntry objects and stores it on a new ChartStyle. Each slot is built the
 * same way: SetStyleEntry starts the entry, then optional steps add text, line, fill, text-body or
 * effect settings. The one `entry` variable is passed by ref to SetStyleEntry for every slot, so
 * each block stores it in its slot before the next SetStyleEntry call. Shape sizes are given in
 * EMUs and converted to pixels through the internal unit converter; gradient positions use the
 * DrawingML scale, where 100000 means 100%.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using System;
    using GrapeCity.CalcEngine;
    using GrapeCity.Core;
    using GrapeCity.Drawing;
    using GrapeCity.Drawing.Effects;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO.OpenXml;

    public partial class ChartStyle
    {
        /// <summary>
        /// Builds a new ChartStyle on every call with no caching, so callers get independent
        /// objects they can change without affecting one another.
        /// </summary>
        private static ChartStyle CreateDefaultStyle73()
        {
            ChartStyle style = new ChartStyle(328);
            // Series that do not set their own marker fall back to this circle of size 6.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            // Every index from 0 to 29 is assigned below, so no slot is left null when the table
            // is attached. Slots 5/6 and 20/21 share one object each.
            var entries = new StyleEntry[30];
            // Starts as null; SetStyleEntry takes it by ref and prepares it for each slot.
            StyleEntry entry = null;
            // Used only to turn EMU values into pixel values for the text insets and the shadow
            // geometry (914400 EMUs make one inch).
            var converter = UnitConverter.DefaultInternal;

            // Slot 0 is the only entry whose text is bold and forced to all capitals at size 9.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true, Capitalization = TextCaps.All, Kerning = 1200 };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Same line settings as slot 22, so these two entries draw alike apart from the text
            // settings each sets afterwards.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = entry;

            // Slot 2 sets a radial gradient fill. CreateSpPr runs before the fill is assigned
            // because only the fill is set here, with no line-property call before it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            var brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            brush.TileFlipMode = TileFlipMode.None;
            brush.RotateWithShape = true;
            // Stop positions run from 0 to 100000, so the two Dark1 shades span the whole gradient
            // from start to end.
            brush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            brush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
            brush.PathShadeType = PathShadeType.Circle;
            // All three gradient fills in this method use this same path rectangle of four 50000
            // values together with the circle shade type.
            brush.PathInfo.m_Rect = new Rectangle(50000, 50000, 50000, 50000);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = brush;
            entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = entry;

            // Slot 4 is the only entry with text-body settings. It pairs a solid Light1 fill with
            // centered, wrapped, clipped text.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // 36576 EMU is 0.04 inch and 18288 EMU is 0.02 inch, so the left and right insets are
            // twice the top and bottom insets.
            entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576);
            entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288);
            entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576);
            entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots hold the same object reference, so a later change to either slot's entry
            // shows in the other one too.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Line colour comes from the placeholder colour, not a fixed theme colour. Only the
            // arguments that are not null are supplied. Slots 7, 8, 9 and 25 all use this pattern,
            // and each passes a different fourth-from-last argument.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Flat, null, null, LineJoin.Round);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 sets both the line reference colour and the fill reference colour to the
            // style colour; slots 7 and 9 set only the line one.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round);
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;

            // Slot 11 assigns its gradient fill after ApplyLineProperties. That call receives
            // _spPr by ref and may replace it, so assigning the fill first could lose it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, 0.25, null, 9525, null, null, null, null);
            brush = new GradientBrush();
            // The stops are written with position 100000 first and 0 second. This is the reverse
            // of slot 2, so the array order does not follow the positions here.
            brush.GradientStops = new[] { new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.95, 0.05, null, null, null, null), 100000), new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), 0) };
            brush.PathShadeType = PathShadeType.Circle;
            brush.PathInfo.m_Rect = new Rectangle(50000, 50000, 50000, 50000);
            entry._spPr._fill = brush;
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[13] = entry;

            // Slot 14 keeps only what SetStyleEntry gives it, with no line, fill or text changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Passes colour and transform values but no width, cap, dash, alignment or join, so
            // slot 16 sets only the line colour.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.05, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 20 and 21 share one object carrying only the SetStyleEntry defaults.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entries[23] = entry;

            // Slot 24 has the largest text in the table, bold at size 16, and is the only entry
            // with a text effect.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Spacing = 100, Baseline = 0 };
            // The list starts empty; the outer shadow added below is its only element.
            var effects = new DynamicArray<Effect>(0);
            var shadow = new OuterShadowEffect();
            // 50800 EMU is 4 points of blur radius and 38100 EMU is 3 points of offset.
            shadow.Radius = converter.EmusToPixelsFP(50800);
            shadow.Distance = converter.EmusToPixelsFP(38100);
            shadow.Direction = 90;
            shadow.Alignment = RectAlignment.Top;
            shadow.RotateWithShape = false;
            // The same preset number is given both to the factory and to Component1, and the
            // colour space is set to preset explicitly.
            var shadowColor = SchemeColor.CreatePresetColor(35);
            shadowColor.InternalAlpha = 102;
            shadowColor.Space = ColorDefaults.Preset;
            shadowColor.Component1 = 35;
            shadow.Color = shadowColor;
            effects.Add(shadow);
            entry._defRPr.Effects = effects;
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // 19050 EMU is twice the 9525 value used by most other entries in this table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;

            // Slot 27 repeats the order of slot 11: line properties first, then a radial gradient
            // from Light1 at 0 to a transformed Light1 at 100000, with the stops again written
            // highest position first.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            brush = new GradientBrush();
            brush.GradientStops = new[] { new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), 100000), new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0) };
            brush.PathShadeType = PathShadeType.Circle;
            brush.PathInfo.m_Rect = new Rectangle(50000, 50000, 50000, 50000);
            entry._spPr._fill = brush;
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[29] = entry;

            // The table is attached only after all 30 slots are filled, so the returned style
            // never holds a partly built table.
            style.styleEntries = entries;
            return style;
        }
    }
}
