/*
 * Builds one preset chart style, identified by the number 419, as a fixed table of thirty style
 * entries plus a default circular marker. A single private static factory does all the work. For
 * each slot it first passes a working entry through SetStyleEntry. It then layers outline, fill,
 * text-run and text-body settings onto that entry using helpers from the rest of the partial
 * class, and stores the entry in the array. The finished array is attached to the new ChartStyle
 * only at the end, just before it is returned.
 */
using System;
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call builds a new ChartStyle and a new array. Slots are written in index order and
        /// every index from 0 to 29 receives an entry, so no slot is left null.
        /// </summary>
        private static ChartStyle CreateDefaultStyle6()
        {
            // The id given to the constructor is the only thing that ties this table to preset
            // 419; the entries themselves carry no id.
            var ret = new ChartStyle(419);
            // The default marker, a circle of size 5, is kept on the style object itself, outside
            // the thirty entries.
            ret.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
            // The length of 30 must stay in step with the highest index written below (29). Adding
            // an entry without growing the array makes that write throw IndexOutOfRangeException.
            var styles = new StyleEntry[30];
            // This working variable is passed by ref to SetStyleEntry at the start of every block.
            // The settings that follow apply to whatever object it holds after that call.
            StyleEntry style = null;
            // The converter is used only for entry 4's text insets, which are written as EMU
            // values and stored through EmusToPixelsFP.
            var conv = UnitConverter.DefaultInternal;

            // Entry 0 sets only the font, a transformed Text1 colour and a font size of 9. No
            // outline or fill helper is applied to it.
            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[0] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            // Entry 1 repeats entry 0's text setup and adds a 9525-wide Text1 outline with round
            // cap and round join.
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[1] = style;

            // Entry 2 is the only entry with font size 10. It is also one of just three slots,
            // with 20 and 21, created with the AllowNoFillOverride and AllowNoLineOverride flags.
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            style._defRPr = new TextFormat(true) { FontSize = 10 };
            styles[2] = style;


            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[3] = style;

            // Entry 4 pairs a Dark1-based outline with a Light1 fill and is the only entry that
            // sets text body properties. Its outline passes only colour and transforms, so width,
            // cap and join come from the helper's defaults.
            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Dark1, 0.25, 0.75);
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            style._bodyPr = new TextBodyProperties();
            style._bodyPr.Rotation = 0;
            style._bodyPr.SpaceFirstLastParagraph = true;
            style._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            style._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            style._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            style._bodyPr.WrapText = true;
            // The insets are converted from EMUs. Left and right use 36576, exactly twice the
            // 18288 used for top and bottom.
            style._bodyPr.InsetLeft = conv.EmusToPixelsFP(36576);
            style._bodyPr.InsetTop = conv.EmusToPixelsFP(18288);
            style._bodyPr.InsetRight = conv.EmusToPixelsFP(36576);
            style._bodyPr.InsetBottom = conv.EmusToPixelsFP(18288);
            style._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            style._bodyPr.AnchorCentered = true;
            // Autofit takes the shared ChartDefaults.Rect value instead of a per-entry object.
            style._bodyPr.AutoFit = ChartDefaults.Rect;
            styles[4] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // The fill reference colour is a style colour with index -1 rather than a theme
            // colour. It is paired with an explicit PhColor fill below.
            style._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Shape properties are created explicitly here, before the fill is assigned on the
            // next line, because this block calls no line helper.
            style._spPr = CreateSpPr();
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // Slots 5 and 6 receive the same object, so a later change made through either entry
            // shows in both. The same holds for slots 15/16 and 20/21.
            styles[5] = styles[6] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entry 7 uses a style-colour line reference with a 28575-wide PhColor outline and
            // square cap. Entry 9 repeats exactly these settings through separate calls.
            style._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Square, null, null, LineJoin.Round);
            styles[7] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            style._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 8 pairs a 9525-wide Light1 outline with a PhColor solid fill, and uses a
            // style-colour fill reference like entry 5.
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Light1, null, null, null, 9525);
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[8] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            style._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Square, null, null, LineJoin.Round);
            styles[9] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            // Only colour, transforms and width are passed here. Cap, line style, alignment and
            // join therefore come from ApplyLineProperties' defaults, not from the round settings
            // that entry 1 spells out.
            ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[10] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null, 9525);
            // Entry 11's fill uses Dark1 with the same 0.65/0.35 transforms that its Text1 outline
            // uses.
            style._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
            styles[11] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entries 12, 13, 17 and 18 differ only in the transform pair on their Text1 outline.
            // Entries 12 and 18 use 0.35/0.65, entry 13 uses 0.65/0.35, and entry 17 uses
            // 0.75/0.25.
            ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styles[12] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styles[13] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entry 14 keeps only what SetStyleEntry sets. The table ends with the same bare form
            // at slot 29.
            styles[14] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styles[15] = styles[16] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styles[17] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            styles[18] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[19] = style;
            // This bare entry, built with the no-fill and no-line override flags, is stored in
            // both slot 20 and slot 21.
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            styles[20] = styles[21] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[22] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // The colour argument is null. The line brush is then set directly to a fixed RGB
            // colour, so this outline's colour does not come from a theme colour.
            ApplyLineProperties(ref style._spPr, null, 0.35, 0.65, null, 9525, LineCap.Round, null, null, LineJoin.Round);
            style._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xd9d9d9));
            styles[23] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            // Entry 24 has the largest font size in the table, 14. All other text-bearing entries
            // use 9, except entry 2 at 10.
            style._defRPr = new TextFormat(true) { FontSize = 14 };
            styles[24] = style;
            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            style._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entry 25 draws a 19050-wide PhColor line with square cap and RoundDot dashes. Unlike
            // entries 7 and 9, it passes null for the join.
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Square, null, null, null, DashStyle.RoundDot);
            styles[25] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[26] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref style._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525);
            // Entry 27 takes its font colour from Dark1 and has a light Text1 outline and a Light1
            // fill. Like entry 11, it is not given a default run format.
            style._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = style;

            SetStyleEntry(ref style, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35),
                StyleEntryModifier.None);
            style._defRPr = new TextFormat(true) { FontSize = 9 };
            styles[28] = style;

            SetStyleEntry(ref style, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            styles[29] = style;

            // The array is attached only after every slot has been filled. Up to this point the
            // ChartStyle has no entries at all.
            ret.styleEntries = styles;
            return ret;
        }
    }
}
