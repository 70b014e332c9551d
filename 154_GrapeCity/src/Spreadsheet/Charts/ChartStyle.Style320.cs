/*
 * Builds the chart style numbered 320: a default circle marker of size 4 plus a fixed table of
 * thirty style entries, returned as a new ChartStyle. Each slot begins with one SetStyleEntry call
 * that sets the shared styleEntry variable by reference. Optional changes to its outline, fill,
 * effects, text format or reference colors follow, and then the reference is stored in the array.
 * Because one variable is reused, each entry has to be stored before the next SetStyleEntry call.
 * Slots 5 and 6 hold the same object, and so do slots 20 and 21.
 */
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle whose styleEntries array covers indexes 0 through 29. Nothing
        /// is cached: each call constructs a new ChartStyle, new brushes, new glow effects and new
        /// effect lists.
        /// </summary>
        private static ChartStyle CreateDefaultStyles31()
        {
            var chartStyle = new ChartStyle(320) { defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 4 } };
            // The length is fixed at 30. Every index below is assigned, some through chained
            // assignment, so no slot is still null when the array is attached at the end.
            var list = new StyleEntry[30];
            // This starts null and is passed by ref to each SetStyleEntry call. The lines after
            // each call dereference it, so they depend on that call leaving it pointing at an
            // entry.
            StyleEntry styleEntry = null;

            // Slots 0 and 1 use the same font, text color, size and kerning. The only difference
            // is that slot 0's text is bold.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Bold = true, Kerning = 1200 };
            list[0] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[1] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 2 combines an outline with a solid Background2 fill. The fill is written into
            // the same _spPr that ApplyLineProperties received by reference.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, .15, .85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background2, .75, .25, null, null, null, null));
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[2] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[3] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 is the most detailed entry: a Light1 outline, a Background2 fill, a glow,
            // 9-point text and its own text body properties.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, .75, null, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background2, .75, .25, null, null, null, null));
            // The glow radius 400.0 / 60.0 is computed in floating point because both operands are
            // doubles. It evaluates to about 6.667, not the integer 6.
            var dynamicArray = new DynamicArray<Effect>(0);
            var glowEffect = new GlowEffect { Radius = 400.0 / 60.0 };
            glowEffect.Color = CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, .15, null, null, null);
            dynamicArray.Add(glowEffect);
            // Each entry that has effects gets its own new DynamicArray. No two entries share an
            // effects list, even though the local variable is reused.
            styleEntry._spPr._effects = dynamicArray;
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            // Slot 4 is the only entry here with text body properties. Text wraps and is clipped
            // in both directions and is anchored centered. The left and right insets (3.84) are
            // exactly twice the top and bottom insets (1.92).
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            styleEntry._bodyPr.InsetLeft = 3.84;
            styleEntry._bodyPr.InsetTop = 1.92;
            styleEntry._bodyPr.InsetRight = 3.84;
            styleEntry._bodyPr.InsetBottom = 1.92;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            list[4] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line, fill and effect references all get the style color built from -1. Slots 7
            // and 8 repeat this trio, while slots 9 and 25 set only the line reference color.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, .69804, 9525f, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // This is assigned after ApplyLineProperties because it changes the _lineProperties
            // object that this entry's _spPr holds once that call returns.
            styleEntry._spPr._lineProperties.MiterLimit = 83.98950131233596;
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, .69804, null, null, null));
            dynamicArray = new DynamicArray<Effect>(0);
            glowEffect = new GlowEffect { Radius = 8.0 };
            glowEffect.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, .34, null, 1.75, null);
            dynamicArray.Add(glowEffect);
            styleEntry._spPr._effects = dynamicArray;
            // The chained assignment stores one object in both slots 5 and 6, so any later change
            // made through either slot shows in both.
            list[5] = list[6] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 has an outline of width 28575, which is exactly three times the 9525 used
            // elsewhere (9525 × 3 = 28575). It has a flat cap and no fill, plus the same glow
            // settings as slots 5 and 6.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575f, LineCap.Flat, null, null, null, null, null, null, null, null);
            dynamicArray = new DynamicArray<Effect>(0);
            glowEffect = new GlowEffect { Radius = 8.0 };
            glowEffect.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, .34, null, 1.75, null);
            dynamicArray.Add(glowEffect);
            styleEntry._spPr._effects = dynamicArray;
            list[7] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // CreateSpPr is used instead of ApplyLineProperties. Slot 8 therefore gets a PhColor
            // fill and a glow of radius 400.0 / 60.0, but no line properties from this method.
            styleEntry._spPr = CreateSpPr();
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, .6, .4, null, null, null, null));
            dynamicArray = new DynamicArray<Effect>(0);
            glowEffect = new GlowEffect { Radius = 400.0 / 60.0 };
            glowEffect.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, .25, null, 1.75, null);
            dynamicArray.Add(glowEffect);
            styleEntry._spPr._effects = dynamicArray;
            list[8] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 has only an outline: PhColor, width 9525, flat cap, round join. Of the three
            // references, only the line reference gets a color.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            list[9] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            // Slot 10 pairs 9-point text with a Dark1 outline whose first two transform arguments
            // are both .5.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, .5, .5, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[10] = styleEntry;

            // Slot 11 uses Light1 as its text color, a Dark1 outline and a Background2 fill whose
            // first two transform arguments are both .5.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, .75, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background2, .5, .5, null, null, null, null));
            list[11] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 12, 13, 17, 18 and 23 get identical settings: a Light1 outline with width 9525
            // and a round join. Each is set up by its own SetStyleEntry call rather than by
            // chained assignment.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, .5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[12] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, .5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[13] = styleEntry;

            // Slot 14 keeps only what SetStyleEntry sets, with no outline, fill or text format.
            // Slots 20, 21 and 29 are built the same way.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            list[14] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 15 and 16 share a Light1 outline with round cap and join. Its only transform
            // value is .2, in the fourth argument, where slots 12 and 13 use .5 in the second.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, .2, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            list[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, null, null, .2, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            list[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, .5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, .5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[18] = styleEntry;

            // Slots 19, 22, 26 and 28 repeat slot 1: the Dark2 text color at .75 with 9-point text
            // and no shape properties.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[19] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // The chained assignment stores slot 20's entry in slot 21 as well, as with slots 5
            // and 6.
            list[20] = list[21] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[22] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1, .5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            list[23] = styleEntry;

            // Slot 24 has the largest text here: 14 instead of the 9 used by every other text
            // entry. Its color transform is .85 instead of .75, bold is explicitly off, and
            // spacing is 50.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .85, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 14f, Bold = false, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 50, Baseline = 0 };
            list[24] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 has only a flat-capped PhColor outline with .5 in the fourth transform
            // argument, and only its line reference has a color.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, .5, 9525f, LineCap.Flat, null, null, null, null, null, null, null, null);
            list[25] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[26] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, .5, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            // Slot 27's fill uses the same Dark2 transform of .85 as slot 24's text color, inside
            // a Dark1 outline with a round join.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .85, null, null, null, null, null));
            list[27] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, .75, null, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true) { FontSize = 9f, Kerning = 1200 };
            list[28] = styleEntry;

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            list[29] = styleEntry;
            // The array is attached only after all thirty slots are filled, so the returned style
            // never holds a partly built table.
            chartStyle.styleEntries = list;
            return chartStyle;
        }
    }
}
