/*
 * Builds the built-in chart style numbered 287 as a fixed table of 30 style entries plus a default
 * marker. CreateDefaultStyles starts each entry with SetStyleEntry, which receives the shared
 * local b by reference. It then layers shape properties, line settings from ApplyLineProperties,
 * fills, effects and default text formats onto b before storing it in its slot. Each entry must be
 * configured between its own SetStyleEntry call and the next one, while b still refers to it. The
 * finished array is attached to the style only at the end.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing.Effects;
using static GrapeCity.Core.ColorTransformType;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
    using static SchemeThemeColors;
    using static GrapeCity.Drawing.PatternType;

    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle and a new entry array on each call; nothing is cached here.
        /// </summary>
        private static ChartStyle CreateDefaultStyles()
        {
            var a = new ChartStyle(287);

            // Slots 0 to 29 are filled in index order below, and every slot is written, so no
            // element of the array stays null.
            var list = new StyleEntry[30];
            // b starts as null and is passed to SetStyleEntry by reference; if it were still null
            // after that call, the member access on the following line would throw.
            StyleEntry b = null;

            // In every call in this method, the two numbers given to
            // CreateThemeColorWithTransforms add up to 1 (0.65/0.35, 0.75/0.25, 0.5/0.5 and so
            // on).
            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };
            list[0] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            // Entry 1 matches entry 0 apart from this empty shape-properties object and the
            // missing Bold.
            b._spPr = new ShapeProperties(false);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[1] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // 9525 is the base line width in this style; entries 7 and 25 use three and two times
            // it (28575 and 19050).
            ApplyLineProperties(ref b._spPr, Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // ApplyLineProperties takes _spPr by reference, so the fill is set on whatever object
            // that call leaves there, after the line settings.
            b._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(Background1));
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[2] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.75, 0.25), StyleEntryModifier.None);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[3] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Dark1, 0.65, 0.35), StyleEntryModifier.None);
            // Width, cap, style, alignment and join are omitted here, unlike entry 2, so they come
            // from ApplyLineProperties' defaults.
            ApplyLineProperties(ref b._spPr, Dark1, 0.25, 0.75);
            b._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(Light1));
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            b._bodyPr = CreateDefaultTextBody();
            // The body properties are created first, and only then is AutoFit overridden on them.
            b._bodyPr.AutoFit = ChartDefaults.Rect;
            list[4] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // The effect and fill references get the same style color, while the line reference
            // keeps what SetStyleEntry gave it.
            b._effectRef._color = SchemeColor.CreateStyleColor(-1);
            b._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The Brush.Empty fill from this initializer is replaced by the next statement, so the
            // entry keeps the pattern brush.
            b._spPr = new ShapeProperties(false)
            { _fill = GrapeCity.Drawing.Brush.Empty };
            // The pattern's first color is PhColor with luminance modulation 0.2 and luminance
            // offset 0.8, and its second is plain PhColor; entry 6 uses the same pair with a
            // different pattern.
            b._spPr._fill = new PatternBrush(NarrowHorizontal,
                SchemeColor.CreateThemeColor(PhColor, new ColorTransform(LuminanceModulation, 0.2), new ColorTransform(LuminanceOffset, 0.8)),
                SchemeColor.CreateThemeColor(PhColor));
            // This list holds exactly one inner shadow, radius 12 in PhColor, and it replaces the
            // shape properties' effect list outright.
            var InnerShadowEffectList = new DynamicArray<Effect>(0);
            InnerShadowEffectList.Add(new InnerShadowEffect()
                                   { Radius = 12, _e = SchemeColor.CreateThemeColor(PhColor) });
            b._spPr._effects = InnerShadowEffectList;
            list[5] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Text1), StyleEntryModifier.None);
            b._lnRef._color = SchemeColor.CreateStyleColor(-1);
            b._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Only the color is passed, so every other line setting for this entry comes from the
            // method defaults.
            ApplyLineProperties(ref b._spPr, PhColor);
            b._spPr._fill = new PatternBrush(LightDownwardDiagonal,
                SchemeColor.CreateThemeColor(PhColor, new ColorTransform(LuminanceModulation, 0.2), new ColorTransform(LuminanceOffset, 0.8)),
                SchemeColor.CreateThemeColor(PhColor));
            list[6] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            b._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A width of 28575 (three times 9525) with round caps and joins makes this the
            // thickest line in the style.
            ApplyLineProperties(ref b._spPr, PhColor, w: 28575.0, capType: LineCap.Round, joinType: LineJoin.Round);
            list[7] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            b._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // A fresh ShapeProperties replaces _spPr, so nothing set on earlier objects carries
            // over; the entry gets a solid PhColor fill.
            b._spPr = new ShapeProperties(false)
                         { _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(PhColor))};
            list[8] = b;
            // The default marker belongs to the style, not to an entry, so its place between slots
            // 8 and 9 does not tie it to either one.
            a.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // Same shape as entry 7 but at the base width; the line reference color and _spPr are
            // separate members, so the order of these two steps does not matter.
            ApplyLineProperties(ref b._spPr, PhColor, w: 9525.0, capType: LineCap.Round, joinType: LineJoin.Round);
            b._lnRef._color = SchemeColor.CreateStyleColor(-1);
            list[9] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            ApplyLineProperties(ref b._spPr, Text1, 0.15, 0.85, w: 9525.0);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[10] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // The line uses Text1 with the 0.5/0.5 pair and the fill uses Dark1 with 0.75/0.25;
            // both go through the same transform helper.
            ApplyLineProperties(ref b._spPr, Text1, 0.5, 0.5, w: 9525.0);
            b._spPr._fill = new SolidColorBrush(
                CreateThemeColorWithTransforms(Dark1, 0.75, 0.25));
            list[11] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // Entries 12, 17 and 23 are built with identical arguments, so a change meant for all
            // three has to be made in each.
            ApplyLineProperties(ref b._spPr, Text1, 0.35, 0.65, w: 9525.0, joinType: LineJoin.Round);
            list[12] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // Differs from entry 12 only in the transform pair, 0.5/0.5 instead of 0.35/0.65.
            ApplyLineProperties(ref b._spPr, Text1, 0.5, 0.5, w: 9525.0, joinType: LineJoin.Round);
            list[13] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // Only a Light1 solid fill is set; no line properties are applied to this entry.
            b._spPr = new ShapeProperties(false);
            b._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(Light1));
            list[14] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // Only the color pair is passed, leaving width, cap and join at the method defaults;
            // entry 16 does the same with 0.05/0.95.
            ApplyLineProperties(ref b._spPr, Text1, 0.15, 0.85);
            list[15] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref b._spPr, Text1, 0.05, 0.95);
            list[16] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref b._spPr, Text1, 0.35, 0.65, w: 9525.0, joinType: LineJoin.Round);
            list[17] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // Same as entry 17 but without a join type, so the join comes from the method default.
            ApplyLineProperties(ref b._spPr, Text1, 0.35, 0.65, w: 9525.0);
            list[18] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[19] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 hold the same object, so a later change made through either slot
            // shows in both. This entry has no shape properties or text format set here.
            list[21] = list[20] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[22] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref b._spPr, Text1, 0.35, 0.65, w: 9525.0, joinType: LineJoin.Round);
            list[23] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.5, 0.5), StyleEntryModifier.None);
            // Entry 24 is the only one with font size 18, all caps, and explicit Spacing and
            // Baseline values; the other text formats use size 9.
            b._defRPr = new TextFormat(true) { FontSize = 18.0, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH, Baseline = 0.0 };
            list[24] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // 19050 is twice the base width, and the join is left at the method default, unlike
            // entry 7.
            ApplyLineProperties(ref b._spPr, PhColor, w: 19050.0, capType: LineCap.Round);
            b._lnRef._color = SchemeColor.CreateStyleColor(-1);
            list[25] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[26] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref b._spPr, Text1, 0.5, 0.5, w: 9525.0);
            b._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(Light1));
            list[27] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(Text1, 0.65, 0.35), StyleEntryModifier.None);
            b._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            list[28] = b;

            SetStyleEntry(ref b, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(Dark1), StyleEntryModifier.None);
            // The last entry keeps only what SetStyleEntry sets, with no shape or text properties
            // added.
            list[29] = b;

            // a stays local until it is returned, so no caller can see it with a partly filled
            // array.
            a.styleEntries = list;
            return a;
        }
    }
}
