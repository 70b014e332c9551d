/*
 * Builds one built-in chart style, numbered 275, as a fresh ChartStyle with a circle default
 * marker of size 5 and a table of 30 style entries. Each slot follows the same path: SetStyleEntry
 * resets the shared `entry` variable through a ref argument, then optional calls and field writes
 * change its line, fill, effects, text run format or text body. After that the object is stored in
 * the array. Where one entry fills two slots (5 and 6, 20 and 21), both slots hold the same
 * object. The filled array becomes the style's entry table only at the end.
 */
using GrapeCity.Drawing;
using System.Xml.Serialization;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts {
    public partial class ChartStyle {
        /// <summary>
        /// Takes no input and builds every object anew on each call, so callers get a style that no
        /// other caller shares.
        /// </summary>
        static ChartStyle CreateDefaultStyles14()
        {
            ChartStyle cs = new ChartStyle(275);
            cs.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 5 };

            // Every index from 0 to 29 is assigned below, so no slot is left null when the array
            // is handed to the style.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null and is passed by ref to SetStyleEntry before any field is touched.
            // The field writes that follow dereference it, so each block depends on that call
            // leaving an object in `entry`.
            StyleEntry entry = null;

            // index=0
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 0 has no line or fill settings of its own, only a bold 9-size run format on top
            // of the Light1 font color.
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Bold = true };
            entries[0] = entry;

            // index=1
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 1 passes `_spPr` by ref, so ApplyLineProperties may create or replace the shape
            // properties before the run format is set.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 12700.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Bold = true };
            entries[1] = entry;

            // index=2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            // The fill is written after ApplyLineProperties and dereferences `_spPr`, so it
            // depends on that call having left shape properties in place.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entry._defRPr = new TextFormat(true) { FontSize = 10.0, Kerning = 1200 };
            entries[2] = entry;

            // index=3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 3 swaps in a new ShapeProperties(false) and drops whatever SetStyleEntry put
            // there. Apart from the run format, it keeps no shape settings.
            entry._spPr = new ShapeProperties(false);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Bold = true };
            entries[3] = entry;

            // index=4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Slot 4 alone gets text body properties. The text wraps, is clipped both ways when it
            // overflows and is centered vertically. Its left and right insets are 3.84, twice the
            // top and bottom insets of 1.92.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            // index=5, index=6
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Here the shape properties are created and filled before ApplyLineProperties runs,
            // the reverse of the order in slots 2 and 8. The line call then receives an object
            // that already carries the pattern fill.
            entry._spPr = CreateSpPr(); // for patternFill
            // The pattern's foreground is Text1 changed by the transform values 0.6 and 0.4, and
            // its background is the placeholder color.
            entry._spPr._fill = new GrapeCity.Drawing.PatternBrush(GrapeCity.Drawing.PatternType.Percent70, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.6, 0.4, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.7, 19050.0, null, null, null, null, null, null, null, null, null);
            // Both slots get the same object, so a later change to slot 5 also shows in slot 6.
            entries[5] = entries[6] = entry;

            // index=7
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            // The list starts with capacity 0 and receives only the outer shadow. Assigning it
            // replaces any effects list already on the shape properties.
            var effect = new GrapeCity.CalcEngine.DynamicArray<Effect>(0);
            var outerShadow = new OuterShadowEffect();
            // 2.6666666666666665 is 8/3. The glow radius in slot 13 uses the same value.
            outerShadow.Distance = 2.6666666666666665;
            outerShadow.Direction = 45;
            outerShadow.Alignment = RectAlignment.TopLeft;
            outerShadow.RotateWithShape = false;
            outerShadow.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            effect.Add(outerShadow);
            entry._spPr._effects = effect;
            entries[7] = entry;

            // index=8
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;

            // index=9, index=10
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[10] = entry;

            // index=11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.35, 0.65, null, null, null, null));
            entries[11] = entry;

            // index=12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // A null color is passed here because the line's look comes from the gradient brush
            // assigned below.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            GradientBrush gf = new GradientBrush();
            gf.GradientStops = new SchemeGradientStop[2];
            // Stops are stored with the placeholder color at position 79000 first and the
            // transformed Light1 at position 0 second.
            gf.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 79000);
            gf.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, null, null, 0.6, null, null, null), 0);
            gf.Angle = 90;
            gf.Scaled = false;
            // The gradient goes to the line brush, not to the fill, so it colors the outline. This
            // write dereferences `_lineProperties` and depends on ApplyLineProperties having
            // created it.
            entry._spPr._lineProperties.Brush = gf;
            entries[12] = entry;

            // index=13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            // The variable gets a new list instead of being cleared. Slot 7 still holds the
            // earlier list, so clearing or reusing it would strip or change slot 7's shadow.
            effect = new GrapeCity.CalcEngine.DynamicArray<Effect>(0);
            var glowEffect = new GlowEffect();
            glowEffect.Radius = 2.6666666666666665;
            glowEffect.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Light1);
            effect.Add(glowEffect);
            entry._spPr._effects = effect;
            entries[13] = entry;

            // index=14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Slot 14 keeps only what SetStyleEntry sets.
            entries[14] = entry;

            // index=15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.24, 9525.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            // The second call in this block fills slot 16. It passes no width and moves the
            // transform values into the second and third optional places.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, 0.1, 0.24, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            // index=17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slot 17 matches slot 18 except for the dash style passed here.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            // index=18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            // index=19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[19] = entry;

            // index=20, index=21
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            entries[20] = entries[21] = entry;

            // index=22
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 3175.0, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[22] = entry;

            // index=23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Like slot 17 but with an extra argument of 0.5 after the dash style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.Dash, 0.5, null, null, null);
            entries[23] = entry;

            // index=24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 24 has the largest text in the table: size 15, bold and all capitals, with
            // spacing, baseline and height normalization set explicitly.
            entry._defRPr = new TextFormat(true) { FontSize = 15.0, Bold = true, Kerning = 1200, Spacing = 100, Baseline = 0.0, Capitalization = TextCaps.All, NormalizeHeight = false };
            entries[24] = entry;

            // index=25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Same line arguments as slot 7, but with no shadow effect and with Text1 as the font
            // color.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, 28575.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[25] = entry;

            // index=26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            entries[26] = entry;

            // index=27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // The fill is Light1 with the single transform value 0.95, unlike the
            // placeholder-based fill of slot 11.
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95, null, null, null, null, null));
            entries[27] = entry;

            // index=28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.5, null, null, null, null, LineJoin.Round, null, null, null, null, null);
            // Bold is set to false explicitly, not left unset as in the other 9-size run formats.
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Bold = false };
            entries[28] = entry;

            // index=29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            // Slot 29, like slot 14, keeps only what SetStyleEntry sets.
            entries[29] = entry;

            // The entry table is attached only after all 30 slots are filled, so the returned
            // style never holds a half-built array.
            cs.styleEntries = entries;
            return cs;
        }
    } // class

} // ns
