/*
 * Builds chart style number 370 as one hard-coded table. CreateDefault2 creates the ChartStyle,
 * gives it a size-6 circle as its default marker, and fills a 30-slot StyleEntry array by index.
 * Each block follows the same order: call SetStyleEntry on the one shared local entry with a font
 * and a text color, adjust that entry's line, fill, text-run and text-body fields, then store the
 * reference in its slot. The finished array is attached to the style only after the last slot,
 * just before the return.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call constructs a new ChartStyle and a new entry array, and sets both the default
        /// marker and the entry table before returning.
        /// </summary>
        private static ChartStyle CreateDefault2()
        {
            ChartStyle style = new ChartStyle(370);
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            // All 30 indices, 0 through 29, are filled below. The index is what places an entry,
            // so moving a block to another index moves its settings to another slot.
            StyleEntry[] entries = new StyleEntry[30];
            // This null-initialised local is passed by ref to every SetStyleEntry call. Each block
            // stores whatever reference it holds after that block's edits, so all edits for a slot
            // must come before the next SetStyleEntry call.
            StyleEntry entry = null;

            // Slots 0, 3, 19, 26 and 28 repeat this exact setup: Background1 text color with a
            // 0.95 transform argument and 9-point text. Each block repeats its own calls, so
            // editing one slot leaves the others as they are.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // Assigning a new TextFormat replaces any run properties the entry held before, so
            // FontSize 9 is the only size setting.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // A width of 12700 with flat cap, single style, centered pen and round join. In EMU,
            // the unit DrawingML uses for line widths, 12700 is 1 pt. Slot 22 repeats this block
            // exactly.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // A new ShapeProperties is created here so the gradient fill below has an object to
            // attach to. Any shape properties the entry held before are replaced.
            entry._spPr = new ShapeProperties(false);
            GrapeCity.Drawing.GradientBrush brush = new GrapeCity.Drawing.GradientBrush();
            brush.TileFlipMode = GrapeCity.Drawing.TileFlipMode.None;
            brush.RotateWithShape = true;
            // Exactly two stops, at positions 0 and 100000. In DrawingML, 100000 means 100
            // percent, so the stops sit at the two ends. Both use Text1 and differ only in the
            // transform pair: (0.65, 0.35) versus (0.85, 0.15). Each pair sums to 1.
            brush.GradientStops = new GrapeCity.Drawing.SchemeGradientStop[2];
            brush.GradientStops[0] = new GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), 0);
            brush.GradientStops[1] = new GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.85, 0.15, null, null, null, null), 100000);
            // A circle path whose FillToRect is 50000 on all four sides insets the focus by half
            // from every edge. This puts the start of the radial shading at the center.
            brush.PathShadeType = GrapeCity.Drawing.PathShadeType.Circle;
            brush.FillToRect = new GrapeCity.Drawing.Rectangle(50000d, 50000d, 50000d, 50000d);
            entry._spPr._fill = brush;
            // Slot 2 is the only slot with 10-point text.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 10 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The next line dereferences _spPr, so this by-ref call must leave it set before the
            // fill is assigned.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            // Slot 4 is the only slot with explicit text-body settings: no rotation, wrapping,
            // clipped overflow in both directions, horizontal text, and center anchoring.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets of 3.84 are twice the top and bottom insets of 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Only the color inside the fill reference is replaced. CreateStyleColor(-1) also goes
            // into the fill references of slots 6 and 8 and the line references of slots 7, 9 and
            // 25.
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, null, null, null, null, null, null, null, null, null, null, null, null, null);
            // A new GradientBrush is created rather than editing the old one, so slot 2 keeps its
            // own circle gradient after the variable is reused.
            brush = new GrapeCity.Drawing.GradientBrush();
            brush.RotateWithShape = true;
            // Three PhColor stops at 0, 50000 and 100000 give start, middle and end. The stops
            // differ only in the transform arguments they pass.
            brush.GradientStops = new GrapeCity.Drawing.SchemeGradientStop[3];
            brush.GradientStops[0] = new GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 1.02, null, null, 0.94, 1.03, null), 0);
            brush.GradientStops[1] = new GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 1, null, null, null, 1.1, 1), 50000);
            brush.GradientStops[2] = new GrapeCity.Drawing.SchemeGradientStop(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 0.99, null, null, null, 1.2, 0.78), 100000);
            // This gradient sets an angle and no path shade type, unlike slot 2's circle path.
            brush.Angle = 90;
            brush.Scaled = false;
            entry._spPr._fill = brush;
            entries[5] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            entries[6] = entry;

            // This is the only SetStyleEntry call that passes 0, 3, 3 instead of 0, 0, 0.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // 34925 is the widest line in the table, followed by 28575 in slot 9 and 19050 in slot
            // 25. In EMU these are 2.75 pt, 2.25 pt and 1.5 pt.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 34925, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // A Light1 line of width 9525 around a PhColor solid fill. The fill is assigned after
            // the call, which leaves _spPr in place for it.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Same cap and join as slot 7 but narrower: 28575 against 34925.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // 9525 is three quarters of the 12700 used in slots 1 and 22, which is 0.75 pt in EMU.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            // Like slot 10's line, but with Text1 text and a Text1 fill using the (0.75, 0.25)
            // transform pair.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 12 and 17 have identical setups: a dashed 9525 line with Text1 text color.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Passes null where the other 9525 lines pass 0.54, and spells out cap, style,
            // alignment and join explicitly.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 14 gets nothing beyond its SetStyleEntry call. The same holds for slots 20, 21
            // and 29.
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Same shape as slot 13's line, but with 0.1 in the argument position where most lines
            // pass 0.54.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, 0.1, 0.1, null, null, null, null, null, null, null, null, null, null);
            // Adds a 0.1 Alpha transform to the brush the previous call set up. That call must run
            // first and must leave a brush on _lineProperties. No other slot changes a brush color
            // this way.
            entry._spPr._lineProperties.Brush.ApplyColorTransform(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Alpha, 0.1));
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, GrapeCity.Drawing.DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            // The chained assignment stores one object in both slot 20 and slot 21. A change made
            // through either index therefore shows in both.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            // The color argument is null and the brush is assigned right after. As a result, the
            // fixed RGB value 14277081, not a theme color, colors this line and it does not change
            // with the theme.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._spPr._lineProperties.Brush = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateRgbColor(14277081));
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 has the largest text in the table: 16-point bold with Spacing 100, plus a
            // shadow effect.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 16, Bold = true, Spacing = 100 };
            // Created with argument 0 and then grown by Add to hold the single shadow.
            GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect> effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GrapeCity.Drawing.Effects.OuterShadowEffect shadow = new GrapeCity.Drawing.Effects.OuterShadowEffect();
            // The 16d forces floating-point division. 16d / 3 is about 5.333, whereas integer 16 /
            // 3 would give 5.
            shadow.Radius = 16d / 3;
            shadow.Distance = 4;
            shadow.Direction = 90;
            shadow.Alignment = GrapeCity.Drawing.RectAlignment.Top;
            shadow.RotateWithShape = false;
            // The value 35 goes both into CreatePresetColor and into Component1, with Space set to
            // Preset, so the color's stored fields agree. InternalAlpha adds transparency to the
            // shadow.
            GrapeCity.Core.SchemeColor shadowColor = GrapeCity.Core.SchemeColor.CreatePresetColor(35);
            shadowColor.InternalAlpha = 40;
            shadowColor.Space = GrapeCity.Core.ColorDefaults.Preset;
            shadowColor.Component1 = 35;
            shadow.Color = shadowColor;
            effects.Add(shadow);
            // The effect list is set on the text run, not on _spPr, so the shadow belongs to this
            // slot's text formatting.
            entry._defRPr.Effects = effects;
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // A round-dashed PhColor line of width 19050, with round cap and no explicit join.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050, GrapeCity.Drawing.LineCap.Round, null, null, null, GrapeCity.Drawing.DashStyle.RoundDash, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Repeats slot 10's line, with Text1 text and a plain Light1 solid fill.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Background1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9 };
            entries[28] = entry;

            // The last slot, 29, keeps only what SetStyleEntry gives it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[29] = entry;
            // The array is attached here, after all 30 slots are filled.
            style.styleEntries = entries;
            return style;
        }
    }
}
