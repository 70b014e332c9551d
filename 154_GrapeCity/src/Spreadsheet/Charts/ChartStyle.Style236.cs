/*
 * Builds the preset chart style 236 and its 30 per-element style entries. BuildDefaultStyles3
 * creates the ChartStyle, gives it a size-4 circle as the default marker, then fills a 30-slot
 * StyleEntry array one slot at a time. Every slot starts with a SetStyleEntry call that resets the
 * shared entry variable with minor theme font and a text colour. Line, fill, glow, text-format or
 * text-body settings are then added to that entry before it is stored. The finished array is
 * assigned to the style only after all slots are set, and the style is returned.
 */
using System.Drawing;
using System.Xml.XPath;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the style of the chart.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory with no inputs. Each call builds a fresh ChartStyle and fresh entries, so
        /// callers can change the result without touching other styles.
        /// </summary>
        static ChartStyle BuildDefaultStyles3()
        {
            // 236 is the style's identifying number. The file name uses the same number.
            ChartStyle chartStyle = new ChartStyle(236);
            // Markers on series whose entries set no marker fall back to this circle of size 4.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 4
            };

            // Thirty slots, and every index from 0 to 29 is assigned below. The numbered comments
            // count from one, so the block marked //n fills entries[n-1]; for example, //23 stores
            // into entries[22].
            StyleEntry[] entries = new StyleEntry[30];
            // entry starts null and is passed by ref to SetStyleEntry. The first call must
            // therefore assign an instance before entry._defRPr is written, or that write throws.
            StyleEntry entry = null;
            // item is only ever set to the same object as entry. Effects added through item land
            // on the entry that is stored.
            StyleEntry item;

            //1
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            // Text format set after SetStyleEntry. This is the only 9-point text entry that is
            // also bold; the others in this block pattern leave Bold unset.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true,
                Kerning = 1200
            };
            // Stores the current entry object. The next SetStyleEntry(ref entry, ...) call may
            // point entry at a different object without changing this slot.
            entries[0] = entry;

            //2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[1] = entry;

            //3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // ApplyLineProperties takes _spPr by ref, so it may create or replace the
            // ShapeProperties. Any fill has to be set after this call, as on the next line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Solid light fill built from Light1 with two transform values, 0.75 and 0.25. Slot
            // 16's first gradient stop uses the same pair.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, 0.25, null, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[2] = entry;

            //4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // A new TextBodyProperties with only the anchor set. Other body settings keep whatever
            // the class defaults are.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entries[3] = entry;

            //5
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null), StyleEntryModifier.None);
            // There is no ApplyLineProperties call in this slot, so the ShapeProperties object is
            // created here before its fill is written.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.65, 0.35, null, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entry._bodyPr = new TextBodyProperties();
            // Fully specified text body. Rotation 0 with horizontal text and wrapping on keeps the
            // label text upright inside the shape.
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Left and right insets are equal (3.84), and top and bottom are half of that (1.92).
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entries[4] = entry;

            //6 7
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line and effect references get a style colour built from -1. Slots 8, 9, 10 and
            // 26 use the same value for their references.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // The line colour is PhColor and the twelfth argument is 800000. The width argument,
            // 9525, is shared with most thin lines in this style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null, null, null, 800000, null, null);
            item = entry;
            // The effect list is replaced with a new empty one before the glow is added. Without
            // this, effects already on this ShapeProperties would stay in place alongside the
            // glow.
            item._spPr._effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GlowEffect effect = new GlowEffect();
            // Radius 6.666… is 20/3. Slot 9 uses the same radius and colour transforms; slot 8
            // uses a larger radius (14.666…) and a lower third transform value (0.14 instead of
            // 0.25).
            effect.Radius = 6.666666666666667;
            effect.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null);
            item._spPr._effects.Add(effect);
            // Both slots hold the same object. A later change made through either slot also shows
            // in the other.
            entries[5] = entries[6] = entry;

            //8
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Line width 22225 with round caps and no line style or alignment given. Only the
            // width and cap are set here, unlike the fuller line setup in slots 6 and 7.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 22225, LineCap.Round, null, null, null, null, null, null, null, null);
            item = entry;
            item._spPr._effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GlowEffect effect1 = new GlowEffect();
            effect1.Radius = 14.666666666666666;
            effect1.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.14, null, 1.75, null);
            item._spPr._effects.Add(effect1);
            entries[7] = entry;

            //9
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Like slot 5, this slot has no line call, so ShapeProperties is created directly. The
            // glow added below then needs only this object to exist.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null));
            item = entry;
            item._spPr._effects = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
            GlowEffect effect2 = new GlowEffect();
            effect2.Radius = 6.666666666666667;
            effect2.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null);
            item._spPr._effects.Add(effect2);
            entries[8] = entry;

            //10
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Thin round-capped line in PhColor with round joins. Its line reference colour was
            // set just above.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            //11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[10] = entry;

            //12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            // The fill comes after the line call for the same ref reason as in slot 3. The text
            // colour for this slot is Light1, not Dark1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.5, 0.5, null, null, null, null));
            entries[11] = entry;

            //13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;

            //14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            //15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Only the SetStyleEntry defaults are kept, with no line, fill or text changes. Slot
            // 30 is built the same way.
            entries[14] = entry;

            //16
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line colour argument is null because the colour comes from the gradient brush
            // assigned to _lineProperties afterwards. That assignment needs ApplyLineProperties to
            // have left _lineProperties in place.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            GradientBrush gradientBrush = new GradientBrush();
            // Two stops at positions 100000 and 0. Each is a Light1 colour with a different pair
            // of transform values, 0.75/0.25 and 0.65/0.35.
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, 0.25, null, null, null, null), 100000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.65, 0.35, null, null, null, null), 0);
            // A fixed 90-degree angle with scaling off. Slot 17 repeats these settings.
            gradientBrush.Scaled = false;
            gradientBrush.Angle = 90.0;
            entry._spPr._lineProperties.Brush = gradientBrush;
            entries[15] = entry;

            //17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            // Same gradient as slot 16, except that each stop has a third transform value of 0.25.
            gradientBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, 0.25, 0.25, null, null, null), 100000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.65, 0.35, 0.25, null, null, null), 0);
            gradientBrush.Scaled = false;
            gradientBrush.Angle = 90.0;
            entry._spPr._lineProperties.Brush = gradientBrush;
            entries[16] = entry;

            //18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;

            //19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;

            //20
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // The text body comes from the shared helper CreateTextBodyProperties. Slot 25 uses
            // the same helper, so changing the helper affects both slots.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;

            //21 22
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Two slots share one default-only entry object, as slots 6 and 7 do.
            entries[20] = entries[21] = entry;

            //23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = entry;

            //24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            //25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // The largest text in the style, at 14 points and bold, with a slightly darker text
            // transform (0.85 instead of 0.75). Capitalization and Baseline are set explicitly to
            // None and 0.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 14,
                Bold = true,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Baseline = 0.0
            };
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;

            //26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A wide round-capped PhColor line of width 25400. It is the only line call here whose
            // fourth argument, 0.5, is set.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 25400, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            //27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = entry;

            //28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            // Dark fill over a Dark1 line. The fill is set after the line call, as elsewhere.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, null, null, null, null, null));
            entries[27] = entry;

            //29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[28] = entry;

            //30
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Last slot, index 29, so the array is now full.
            entries[29] = entry;

            // The array is attached only after all slots are filled, so the returned style never
            // holds a partly built entry list.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
