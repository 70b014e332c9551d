/*
 * Builds the built-in chart style numbered 367 as a ChartStyle with a default circle marker and a
 * fixed table of 30 style entries. Each slot is filled by the same pattern: SetStyleEntry resets
 * the shared entry variable with font, font color and override flags, then optional calls and
 * assignments add line, fill, effect, text and body settings before the entry is stored at its
 * index. Any change made after SetStyleEntry lands in whichever entry that call just produced, so
 * the order of those steps within a slot matters. The finished array becomes the style's entry
 * table.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// This class represents a chart style element. It stores various style settings for a chart object.
    /// </summary>
    public partial class ChartStyle
    { 
        /// <summary>
        /// Returns a new style object on every call and reads no shared state, so callers can
        /// change the result without affecting later calls.
        /// </summary>
        private static ChartStyle CreateDefaultStyle2()
        { 
            ChartStyle color_htmlStyle = new ChartStyle(367);
            // Series that take their marker from the style get a circle of size 6 unless they
            // override it.
            color_htmlStyle.defaultMarker = new MarkerLayout
                                 {
                                     _symbol = MarkerStyle.Circle,
                                     _size = 6,
                                 };      
            
            // Indexes 0 through 29 are each assigned once below. Slots 20 and 21 hold the same
            // object, so no slot is left null when the array is handed over at the end.
            StyleEntry[] _styles = new StyleEntry[30];
            // StyleEntry is a reference type, since the variable starts as null. Each
            // SetStyleEntry call receives it by ref and leaves the entry that the following lines
            // edit.
            StyleEntry entry = null;
            // Used only to turn the shadow radius given in EMUs into floating-point pixels for
            // entries 5 and 6.
            UnitConverter unitConvert = UnitConverter.DefaultInternal;

            // Entry 0 uses the major theme font and a Text1 color with two transform values, and
            // its default run is 9 pt bold.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true };
            _styles[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            // The arguments are positional: theme color, two transform values, an unset argument,
            // width 19050, then round cap, single compound line, centered pen and round join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050.0, LineCap.Round, GrapeCity.Drawing.LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[1] = entry;

            // The two override flags are combined with bitwise OR, so both hold for entry 2.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Round, GrapeCity.Drawing.LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // The fill is set after ApplyLineProperties, which takes _spPr by ref. Where no such
            // call comes first, as in entries 5 and 6, a ShapeProperties object is built
            // explicitly before _fill is touched.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[3] = entry;

            // Entry 4 is the only one here with explicit text body properties. Its line uses Dark1
            // rather than Text1, and its fill is Light1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal; // textoverflow: clip, vert = "horz"
            entry._bodyPr.WrapText = true; // wrap text
            // The left and right insets (3.84) are twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft = 3.84; // left inset
            entry._bodyPr.InsetTop = 1.92; // top inset
            entry._bodyPr.InsetRight = 3.84; // right inset
            entry._bodyPr.InsetBottom = 1.92; // bottom inset
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center; // anchor: ctr
            entry._bodyPr.AnchorCentered = true; // anchor center
            // AutoFit is taken from the shared ChartDefaults.Rect value instead of being built
            // here.
            entry._bodyPr.AutoFit = ChartDefaults.Rect;

            _styles[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1); // no fill reference
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1); // no effect reference
            entry._spPr = new ShapeProperties(false);
            // Entry 5 fills with a narrow horizontal pattern. The first color is PhColor with
            // transforms 0.2 and 0.8, and the second is plain PhColor, so both follow the series
            // color that PhColor stands for.
            entry._spPr._fill = new PatternBrush(
                GrapeCity.Drawing.PatternType.NarrowHorizontal,
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8),
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)); // scheme color, pattern color
            // A fresh DynamicArray is created for each entry, and at 91 the variable is reassigned
            // rather than cleared. This way entries 5 and 6 never share one effect list.
            var _effects = new DynamicArray<Effect>(0);
            var outerShadowEffect = new InnerShadowEffect(); // this is the regular chart inner shadow effect
            // The same radius of 114300 EMUs is used again for entry 6.
            outerShadowEffect.Radius = unitConvert.EmusToPixelsFP(114300);
            outerShadowEffect._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            _effects.Add(outerShadowEffect);
            entry._spPr._effects = _effects;
            _styles[5] = entry;

            // Entry 6 matches entry 5 except for a solid PhColor fill. Only its fill reference is
            // cleared, so its effect reference stays as SetStyleEntry left it.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1); // no fill reference
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            _effects = new DynamicArray<Effect>(0);
            outerShadowEffect = new InnerShadowEffect(); // this is the regular chart inner shadow effect
            outerShadowEffect.Radius = unitConvert.EmusToPixelsFP(114300);
            outerShadowEffect._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            _effects.Add(outerShadowEffect);
            entry._spPr._effects = _effects;
            _styles[6] = entry;

            // Entries 7 and 9 are set up identically. The line reference is cleared and an
            // explicit PhColor line of width 28575 with a flat cap and round join is applied.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1); // no line reference
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round);
            _styles[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1); // no fill reference
            // Entry 8 pairs a thin Light1 outline of width 9525 with a solid PhColor fill, which
            // is applied after the outline.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525.0);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            _styles[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1); // no line reference
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Flat, null, null, LineJoin.Round);
            _styles[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            // Entry 10 repeats the text settings of entry 0 without bold and adds a Text1 border
            // of width 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525.0);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr,SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0);
            // The fill reuses the Dark1 transform pair 0.75 and 0.25, while the line uses Text1
            // with 0.15 and 0.85.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
            _styles[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 12 and 13 differ only in their transform pairs (0.35/0.65 versus 0.5/0.5).
            // Entries 18 and 17 repeat these pairs without the explicit round join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, LineJoin.Round);
            _styles[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, LineJoin.Round);
            _styles[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 14, like 20, 21 and 29, keeps only what SetStyleEntry sets.
            _styles[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75);
            _styles[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75);
            // The alpha 0.1 transform is applied to the brush that ApplyLineProperties just
            // created. This line therefore relies on that call having built the line properties
            // and brush first.
            entry._spPr._lineProperties.Brush.ApplyColorTransform(new ColorTransform[] { new ColorTransform(ColorTransformType.Alpha, 0.1) });
            _styles[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0);
            _styles[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0);
            _styles[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The chained assignment stores a single instance in both slots, so any later change
            // to _styles[20] also shows through _styles[21].
            _styles[20] = _styles[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 19050.0, LineCap.Round, GrapeCity.Drawing.LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The color argument is null, and the brush is then replaced by a fixed RGB color. As
            // a result, entry 23 does not follow the theme.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round);
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081)); // gray
            _styles[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
            // Entry 24 is the largest text in the table, at 18 pt bold and all caps. Its character
            // spacing takes the DEFAULT_GAP_WIDTH constant.
            entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Spacing = DEFAULT_GAP_WIDTH, Capitalization = TextCaps.All };
            _styles[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 is the only dotted line. It uses PhColor at width 19050 with a flat cap,
            // and its line reference is cleared so the explicit line is used.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Flat, null, null, null, DashStyle.Dot);
            _styles[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0);
            // Entry 27 combines a Light1 fill with a Text1 border using transforms 0.65 and 0.35
            // at width 9525.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            _styles[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9 };
            _styles[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            _styles[29] = entry;

            // The array is attached only after every slot has been filled, so the returned style
            // never exposes a partially built table.
            color_htmlStyle.styleEntries = _styles;
            return color_htmlStyle;
        }
    }
}
