/*
 * Builds one fully populated ChartStyle, numbered 229, with a circle default marker and a table of
 * thirty style entries. Each entry is made the same way. SetStyleEntry resets the working variable
 * with a font and a font color. Then single fields such as the line, fill and effect reference
 * colors, the shape properties, the effects and the default text format are overwritten, and the
 * result is stored in a fixed slot. Later steps in a block override earlier ones on the same
 * entry, so their order matters.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Core;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle on each call and reads or writes no static state, so the entry
        /// table is rebuilt every time. Slots 0 to 29 are all assigned, and two pairs of them share
        /// one object.
        /// </summary>
        private static ChartStyle CreateDefaultStyles8()
        {
            // 229 is the style number passed to the constructor, and the slot layout below belongs
            // to this style.
            ChartStyle style = new ChartStyle(229);
            // Markers are circles of size 5 unless something else sets them.
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 5
            };
            // Thirty slots, every one filled below; a slot left unassigned would stay null.
            StyleEntry[] entries = new StyleEntry[30];
            // Reused for every slot. SetStyleEntry takes it by ref, so it can replace the object
            // before each block. A stored slot keeps its settings only as long as the following
            // SetStyleEntry call leaves that earlier object alone.
            StyleEntry entry = null;
            // Slot 0 holds light text with a bold size 9 default run and no line, fill or effect
            // changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Replaces any default text format the entry had, so it must come after the
            // SetStyleEntry call.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true,
                Kerning = 1200
            };
            entries[0] = entry;
            // Slot 1 pairs light text with a Light1 single line that has round caps and round
            // joins. It is the only line in the table with width 12700.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default(double?), default(double?), default(double?), 12700, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0
            };
            entries[1] = entry;
            // Slot 2 has dark text, line and fill reference colors both at style color 0, a
            // PhColor outline and a solid PhColor fill. Its size 10 run is the only size 10 in the
            // table.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 10,
                Kerning = 1200
            };
            entries[2] = entry;
            // Slot 3 matches slot 0; Bold is set after Kerning here, but the resulting text format
            // holds the same values.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Bold = true
            };
            entries[3] = entry;
            // Slot 4 is the only entry reset with ThemeFont.None and a null font color. It is also
            // the only slot whose font reference color is set, to style color -1, together with
            // the line reference.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, default(SchemeColor?), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
            // Only the line color is given and every other line setting is passed as null; the
            // fill is then a solid Light1 brush.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), default(double?), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // Slot 4 is the only entry with text body properties: unrotated, horizontal text that
            // wraps, is clipped in both directions and is anchored centered. The instance is
            // fresh, so no other slot shares it.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets are twice the top and bottom ones, 3.84 against 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = new bool?(true);
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 and 6 hold a light upward diagonal pattern fill drawn with Light1 and
            // PhColor, with fill reference -1 and no line settings.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // This block sets _spPr directly from CreateSpPr instead of through
            // ApplyLineProperties. It has to be set before the next step writes its _fill.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // The chained assignment stores one object in both slot 6 and slot 5, so a later
            // change made through either slot shows in both.
            entries[5] = (entries[6] = entry);
            // Slot 7 has a flat-capped, round-joined Light1 line with the widest width in the
            // table, 34925, plus a shadow. It is the only slot whose effect reference color is
            // set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default(double?), default(double?), default(double?), 34925, LineCap.Flat, default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // The list receives exactly one effect, the outer shadow below.
            DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
            OuterShadowEffect shadow = new OuterShadowEffect();
            // The shadow is offset by 2.6666666666666665 in direction 45, aligned top-left, does
            // not rotate with the shape and is colored PhColor. The glow in slot 13 uses the same
            // number as its radius.
            shadow.Distance = 2.6666666666666665;
            shadow.Direction = 45;
            shadow.Alignment = RectAlignment.TopLeft;
            shadow.RotateWithShape = false;
            shadow.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            effects.Add(shadow);
            // The list is stored by reference. Slot 13 assigns a new DynamicArray to effects, so
            // adding its glow leaves this list unchanged.
            entry._spPr._effects = effects;
            entries[7] = entry;
            // Slot 8 has a solid PhColor fill with fill reference -1 and a round-joined Light1
            // line of width 22225; its cap and style are left null.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default(double?), default(double?), default(double?), 22225, default(LineCap?), default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;
            // Slot 9 sets only a PhColor line of width 9525 with flat caps, round joins and line
            // reference -1, with no text format or fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 9525, LineCap.Flat, default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entries[9] = entry;
            // Slot 10 starts the line setup that slots 11, 13, 17, 18, 22, 23 and 27 repeat. That
            // setup is PhColor with 0.6 and 0.4 as the next two arguments and line reference 0.
            // Its width is 9525 in every one of these slots except slot 22.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[10] = entry;
            // Slot 11 adds to the shared line setup a solid fill made from Dark1 transformed with
            // 0.35 and 0.65.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.35, 0.65, default(double?), default(double?), default(double?), default(double?)));
            entries[11] = entry;
            // Slot 12 passes a null line color, then replaces the line brush with a two-stop
            // gradient at angle 90 running from Light1 to a transformed Dark2. No reference color
            // is set in this slot.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, default(SchemeThemeColors?), default(double?), default(double?), default(double?), 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // Runs after ApplyLineProperties, so this gradient is the last brush written to the
            // line.
            entry._spPr._lineProperties.Brush = new GradientBrush()
            {
                GradientStops = new SchemeGradientStop[]
                {
                    new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0),
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, default(double?), default(double?), 0.0, default(double?), default(double?), default(double?)), 100000)
                },
                Angle = 90,
                Scaled = false
            };
            entries[12] = entry;
            // Slot 13 joins the shared line setup, with round joins, to a Light1 glow.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // A new list rather than a cleared one, so slot 7 keeps only its shadow.
            effects = new DynamicArray<Effect>(0);
            GlowEffect effect = new GlowEffect();
            effect.Radius = 2.6666666666666665;
            effect.Color = CreateThemeSchemeColor(SchemeThemeColors.Light1);
            effects.Add(effect);
            entry._spPr._effects = effects;
            entries[13] = entry;
            // Slots 14, 20, 21 and 29 hold nothing beyond what SetStyleEntry gives them with Dark1
            // text.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;
            // Slot 15 has a Light1 single line of width 9525 with round caps and joins and 0.25 as
            // the fourth argument.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default(double?), default(double?), 0.25, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entries[15] = entry;
            // Slot 16 passes only the Light1 color and 0.1 as the fourth argument, so width, caps,
            // joins and style all stay null.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default(double?), default(double?), 0.1, default(double?), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entries[16] = entry;
            // Slot 17 is the shared line drawn as round dots.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), new DashStyle?(DashStyle.RoundDot), default(double?), default(long?), default(double?), default(double?));
            entries[17] = entry;
            // Slot 18 is the shared line with nothing else changed; it differs from slot 10 only
            // in its Dark1 text and its lack of a default run.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entries[18] = entry;
            // Slots 19, 26 and 28 each hold light text with a size 9 run and no shape changes.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // One object is stored in both slot 21 and slot 20.
            entries[20] = (entries[21] = entry);
            // Slot 22 uses the shared color arguments but the thinnest width in the table, 3175,
            // with round caps and joins. Here the line reference is set after ApplyLineProperties,
            // unlike the other slots, but the two steps write different fields.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 3175, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = entry;
            // Slot 23 is round-dotted like slot 17 and also passes 0.5 as the argument after the
            // dash style.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), new DashStyle?(DashStyle.RoundDot), new double?(0.5), default(long?), default(double?), default(double?));
            entries[23] = entry;
            // Slot 24 has the largest default run in the table: size 15, bold, all caps, with
            // NormalizeHeight false.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 15,
                Bold = true,
                Kerning = 1200,
                Spacing = 100,
                Baseline = 0,
                Capitalization = TextCaps.All,
                NormalizeHeight = false
            };
            entries[24] = entry;
            // Slot 25 has a flat-capped, round-joined Light1 line of width 28575 with 0.5 as the
            // fourth argument, and no reference colors set.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default(double?), default(double?), 0.5, 28575, LineCap.Flat, default(LineStyle?), default(PenAlignment?), LineJoin.Round, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = entry;
            // Slot 27 adds to the shared line setup a solid fill made from Dark2 transformed with
            // 0.95 as the first argument.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.95, default(double?), default(double?), default(double?), default(double?), default(double?)));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // The table is attached only after all thirty slots are filled, and the style is
            // returned with it.
            style.styleEntries = entries;
            return style;
        }
    }
}
