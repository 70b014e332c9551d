/*
 * Builds one fixed chart style, numbered 271, as a table of thirty style entries plus a default
 * circle marker. A single reusable entry variable is reset through SetStyleEntry for each slot. It
 * is then shaped by ApplyLineProperties or CreateSpPr, solid or gradient brushes, glow effects and
 * text formats, and stored in its slot. The ChartStyle receives its entry table only at the end,
 * after every slot from 0 to 29 has been assigned. Colors come from theme scheme colors passed
 * through CreateThemeColorWithTransforms or the SchemeColor factories, never from fixed RGB
 * values.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle on every call, with its own entry table, brushes and effect
        /// lists; nothing here is cached or shared between calls.
        /// </summary>
        private static ChartStyle CreateDefaultStyle27()
        {
            // StyleEntry is a reference type, since it starts as null. This one variable is handed
            // by ref to SetStyleEntry before each slot, and whatever instance it holds afterwards
            // is what the following lines edit and store.
            StyleEntry entry = null;
            ChartStyle chartStyle = new ChartStyle(271);
            // The default marker is a size-4 circle, set on the style apart from the entry table.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 4,
            };

            // Thirty slots, indexes 0 to 29. Every one is assigned below, some by sharing an
            // instance, so none is null when the table is attached.
            StyleEntry[] entries = new StyleEntry[30];
            // Scratch locals reused across slots. Each use assigns a freshly created object, so
            // entries built earlier keep their own effect lists, glows and gradients.
            DynamicArray<Effect> effects;
            GlowEffect glow;
            SchemeColor glowColor;
            GradientBrush gradient;

            // Slot 0 is text only: minor theme font in Dark2 with 0.75 as the first transform
            // argument, font size 9 and kerning 1200. No shape properties are set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // Same text as slot 0, plus a single flat-capped Light1 outline of width 9525 with 0.5
            // as the first transform. Slots 22 and 28 repeat these explicit cap, style, alignment
            // and join values; most other slots leave them null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[1] = entry;

            // Slot 2 pairs a Dark1 outline with a solid Dark1 fill using 0.75 and 0.25. Its text
            // size is 10 rather than the 9 used elsewhere.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, 0.75, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10,
                Kerning = 1200
            };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.15, 0.85, null, null, null, null), StyleEntryModifier.None);
            // CreateSpPr gives this slot shape properties without an outline call, so only the
            // fill below is configured. Slots 8, 14 and 29 follow the same pattern.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // The text body is horizontal, wrapped, clipped both ways and center-anchored. Left
            // and right insets are 3.84 and top and bottom are 1.92, so the side padding is
            // exactly twice the vertical padding.
            entry._bodyPr = new TextBodyProperties
            {
                Rotation = 0,
                SpaceFirstLastParagraph = true,
                VerticalOverflowValue = TextOverflowType.Clip,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = 3.84,
                InsetTop = 1.92,
                InsetRight = 3.84,
                InsetBottom = 1.92,
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect,
            };
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 5 has an outline colored from PhColor with every other line argument null, plus
            // one glow. The line and effect references get the style color built from -1, the
            // value used for each reference color set in this method.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
            effects = new DynamicArray<Effect>(0);
            glow = new GlowEffect();
            // The d suffix forces floating division: 20 / 3d is about 6.667, whereas integer 20 /
            // 3 would truncate to 6.
            glow.Radius = 20 / 3d;
            // Here 0.18 goes in the third transform position. The glows of slots 7 and 8 instead
            // pass 1.75 in the fifth position and add alpha separately.
            glow.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.18, null, null, null);
            effects.Add(glow);
            entry._spPr._effects = effects;
            // Both slots receive the same instance, so a later change made through entries[5] also
            // shows through entries[6]. The same holds for slots 20 and 21.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 draws a round-capped line of width 22225, wider than the 9525 used by most
            // outlines here. It sets line, fill and effect reference colors.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Round, null, null, null, null, null, null, null, null);
            effects = new DynamicArray<Effect>(0);
            glow = new GlowEffect();
            // 44 / 3d is about 14.667, a wider glow than the 6.667 of slots 5 and 8.
            glow.Radius = 44 / 3d;
            glowColor = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, 1.75, null);
            // Alpha 0.14 is added after the 1.75 transform, so the color the glow receives carries
            // the transforms in that order.
            glowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.14));
            glow.Color = glowColor;
            effects.Add(glow);
            entry._spPr._effects = effects;
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            // Slot 8 fills rather than outlines, using PhColor with 0.6 and 0.4. Its glow has
            // radius 6.667 and alpha 0.25, higher than slot 7's 0.14.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null));
            effects = new DynamicArray<Effect>(0);
            glow = new GlowEffect();
            glow.Radius = 20 / 3d;
            glowColor = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, null, null, 1.75, null);
            glowColor.Apply(new ColorTransform(ColorTransformType.Alpha, 0.25));
            glow.Color = glowColor;
            effects.Add(glow);
            entry._spPr._effects = effects;
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 is a thin round-capped, round-joined PhColor line with only the line
            // reference color set. It has no fill, glow or text format.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // Slot 10 repeats slot 0's text with a Light1 outline at 0.4 instead of 0.5, leaving
            // cap, style and alignment null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.4, null, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 11 puts Light1 text over a Dark1 fill using 0.5 and 0.5, outlined in Dark1 at
            // 0.75.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
            entries[11] = entry;

            // Slots 12, 13, 17, 18 and 23 use identical arguments but are separate instances,
            // unlike the shared pairs 5/6 and 20/21.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            // Slot 14 is a fill-only Dark1 with 0.85 and 0.15.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null));
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 15 and 16 first set an outline with a null color, then replace the line brush
            // with a two-stop gradient. The outline's color therefore comes only from the
            // gradient.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            // Stop positions run from 0 to 100000, and this slot lists the 100000 stop first. Only
            // that stop carries the 0.24 third transform; the stop at 0 passes null there.
            gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.24, null, null, null), 100000);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            // Angle 90 with Scaled false; slot 16 uses the same pair.
            gradient.Angle = 90;
            gradient.Scaled = false;
            entry._spPr._lineProperties.Brush = gradient;
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            // Slot 16 lists its stops in position order, 0 then 100000. The two ends differ in all
            // three given transforms: 0.65/0.35/0.46 versus 0.75/0.25/0.42.
            gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.46, null, null, null), 0);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, 0.42, null, null, null), 100000);
            gradient.Angle = 90;
            gradient.Scaled = false;
            entry._spPr._lineProperties.Brush = gradient;
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 20 and 21 share one instance, carrying only what SetStyleEntry sets, with
            // Text1 as the text color.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            // Slot 24 holds the largest text in the table: size 14, bold, Dark2 at 0.85, with
            // baseline 0 and no capitalization set explicitly.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 14,
                Bold = true,
                Kerning = 1200,
                Baseline = 0,
                Capitalization = TextCaps.None
            };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 is a round-capped PhColor line of width 25400, the widest in this style,
            // with 0.5 passed in the fourth position. Only the line reference color is set.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 25400, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            // Slot 27 combines a Dark1 outline at 0.5 with a Dark2 fill at 0.85.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.85, null, null, null, null, null));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // Unlike slot 4, this text body is a default-constructed TextBodyProperties with none
            // of the inset, wrap or anchor settings.
            entry._bodyPr = new TextBodyProperties();
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            // Slot 29 is fill-only, using the same 0.85 and 0.15 as slot 14 but on Text1 instead
            // of Dark1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.85, 0.15, null, null, null, null));
            entries[29] = entry;

            // The style stores this array reference itself, so any later change to the array or
            // its entries affects the returned style.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
