/*
 * Builds chart style 304. It sets a circular default marker, fills a 30-slot StyleEntry array one
 * slot at a time, and attaches the array to the style. One local entry variable is passed by
 * reference to SetStyleEntry before each slot. It then gets any extra text, line, fill or body
 * settings and is stored in its slot. The shared helpers ApplyLineProperties and
 * CreateThemeColorWithTransforms supply line and colour details, and slots 19 and 24 take their
 * body settings from CreateTextBodyProperties. Every index from 0 to 29 is assigned before the
 * array is attached, so no slot is left null.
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
        /// Constructs a fresh ChartStyle on every call, so callers can change the result without
        /// touching another call's copy.
        /// </summary>
        private static ChartStyle CreateDefaultStyle50()
        {
            ChartStyle style = new ChartStyle(304);
            // Default marker for series that set none: a circle of size 6.
            style.defaultMarker = new MarkerLayout()
                               {
                                   _symbol = MarkerStyle.Circle,
                                   _size = 6
                               };
            // The array length fixes the slot count at 30; each index below is written exactly
            // once, and slots 5/6 and 20/21 share one assignment.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts null and is handed to SetStyleEntry by reference, which sets it up before
            // slot 0 is filled.
            StyleEntry entry = null;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 0 is the only 9-point slot that is also bold and set to all capitals.
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Bold = true, Kerning = 1200, Capitalization = TextCaps.All };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Gives slot 1 a line at width 12700, matching slot 22; most other lined slots use
            // 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // A new ShapeProperties is created here because the gradient fill below is written
            // straight into _spPr._fill, which must not be null.
            entry._spPr = new ShapeProperties(false);
            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.TileFlipMode = TileFlipMode.None;
            gradientBrush.RotateWithShape = true;
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            // The first stop is at position 0 and the second at 100000. The two transform values
            // add up to 1 in each stop (0.65 + 0.35 and 0.85 + 0.15).
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
            gradientBrush.PathShadeType = PathShadeType.Circle;
            // All four rectangle values are the same 50000, so the circular shading is balanced on
            // every side.
            gradientBrush.FillToRect = new GrapeCity.Drawing.Rectangle(50000d, 50000d, 50000d, 50000d);
            entry._spPr._fill = gradientBrush;
            entry._defRPr = new TextFormat(true) { FontSize = 10d, Kerning = 1200 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 takes a solid Light1 fill and its own text body settings instead of a line.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0d;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Left and right insets (3.84) are twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // Auto-fit is taken from ChartDefaults.Rect rather than built here.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // StyleEntry is a reference type (the variable starts as null), so slots 5 and 6 hold
            // the same object, and a later change to one is seen through the other.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7, 8, 9 and 25 draw lines in PhColor and override the line reference colour
            // with CreateStyleColor(-1). Their widths differ: 34925 here, 9525 for slots 8 and 9,
            // and 19050 for slot 25.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 is the only one of these to override both the line and fill reference
            // colours, and it leaves the cap argument null.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            // This line reads _spPr straight after ApplyLineProperties, so it depends on that call
            // having filled _spPr through the ref parameter.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 12 and 17 use the same arguments, and only they pass DashStyle.Dash.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry sets; slots 20, 21 and 29 are the same.
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 15 and 16 keep the Light1 line but pass 0.1 and 0.05 where most lined slots
            // pass 0.54, and slot 16 also leaves the width null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.05, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 20 and 21 share one object, just as slots 5 and 6 do.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[22] = entry;

            // Slot 23 is the only slot whose text colour is plain Light1, with no transforms.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 has the largest text of any slot (16 points), and it is bold. This _defRPr
            // has to exist before the effects list is attached below.
            entry._defRPr = new TextFormat(true) { FontSize = 16d, Bold = true, Kerning = 1200, Spacing = 100, Baseline = 0d };

            //Effects
            DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
            // Adds a single outer shadow with radius 5.333333333333333, distance 4 and direction
            // 90, aligned to the top, that does not rotate with the shape.
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Radius = 5.333333333333333;
            effect.Distance = 4d;
            effect.Direction = 90d;
            effect.Alignment = RectAlignment.Top;
            effect.RotateWithShape = false;
            // The colour is created from preset 35, and then its alpha, colour space and first
            // component are set again; Component1 repeats the same 35.
            SchemeColor schemeColor = SchemeColor.CreatePresetColor(35);
            schemeColor.InternalAlpha = 40;
            schemeColor.Space = ColorDefaults.Preset;
            schemeColor.Component1 = 35;
            effect.Color = schemeColor;
            effects.Add(effect);

            // Replaces any effects on this text format with the one-shadow list built above.
            entry._defRPr.Effects = effects;
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 27 is the only one that draws its line in Text1 instead of Light1, and it pairs
            // that line with a solid Light1 fill.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entries[29] = entry;

            // Attaching the array last means the style is never seen with a partly filled entries
            // list inside this method.
            style.styleEntries = entries;
            return style;
        }
    }
}
