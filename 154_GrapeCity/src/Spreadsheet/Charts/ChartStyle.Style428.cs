/*
 * Builds chart style number 428 as a table of 30 style entries, each holding a font, a text colour
 * and optional line, fill, text and body settings. The method creates the ChartStyle and its
 * default marker, then fills each array slot in turn. For each slot, the single `entry` variable
 * is first passed by ref to SetStyleEntry, then adjusted through its fields, then stored.
 * SetStyleEntry must run first in each block, because the writes after it act on whatever entry it
 * leaves in the variable. The filled array is attached to the style only at the end, just before
 * it is returned.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {



        /// <summary>
        /// Returns a style whose default marker is a size-8 circle and whose styleEntries array has
        /// every index from 0 to 29 assigned.
        /// </summary>
        private static ChartStyle CreateDefaultStyle9()
        {
            ChartStyle st = new ChartStyle(428);
            st.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 8
            };


            // The length of 30 fixes the entry count; each index matches the "styN" comment above
            // the block that fills it.
            StyleEntry[] styles = new StyleEntry[30];
            // Starts as null and is handed by ref to every SetStyleEntry call, so one variable
            // carries each slot's entry from set-up to storage.
            StyleEntry entry = null;

            // sty0
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Capitalization = TextCaps.All
            };
            // Slot 0 is the only entry here whose text format sets Capitalization to All; the
            // other 9-point entries leave it unset.
            styles[0] = entry;

            // sty1
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // sp props
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center,
                LineJoin.Round, null, null, null, null, null);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[1] = entry;

            // sty2
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // sp props
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center,
                LineJoin.Round, null, null, null, null, null);
            // Set after ApplyLineProperties, which takes _spPr by ref, so the Background1 fill
            // lands on the shape properties that call left in place.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            // 可覆盖
            entry._modifier = StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride;
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[2] = entry;


            // sty3
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[3] = entry;


            // sty4
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Light1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // No line call touches _spPr in this block, so CreateSpPr supplies the shape
            // properties before the fill is written onto them.
            entry._spPr = CreateSpPr();
            // The text colour comes from Light1 and the fill from Dark1, each with the same pair
            // of transform arguments as their first two values (0.65/0.35 for text, 0.15/0.85 for
            // fill).
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(
                SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            // Slot 4 is the only entry given body properties: text wraps, clips both vertically
            // and horizontally, runs horizontally with no rotation, and is anchored at the
            // vertical centre.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // Insets are symmetric: 3.84 on left and right and 1.92 on top and bottom, so the side
            // padding is twice the top and bottom padding.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;

            styles[4] = entry;

            // sty5
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
            // The fill reference gets a style colour built from -1, which is passed to
            // CreateStyleColor unchanged.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 hold the same object, so a later change made through either index
            // shows in both.
            styles[5] = styles[6] = entry;

            // sty7
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 7 and 9 are built by identical steps: a style-colour line reference plus a
            // PhColor line of width 28575 with a flat cap and round join.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styles[7] = entry;

            // sty8
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Here the fill reference is set before CreateSpPr, the reverse of slot 5; the two
            // statements write different fields, so their order does not change the result.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = CreateSpPr();
            // Unlike the other transformed colours in this method, this PhColor fill passes only
            // one transform value, 0.6, and leaves the rest null.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(
                SchemeThemeColors.PhColor, 0.6, null, null, null, null, null));
            styles[8] = entry;

            // sty9
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
                28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styles[9] = entry;

            // sty10
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only colour, transforms and width 9525 are given; cap, line style, alignment and
            // join stay null, unlike the otherwise similar slot 1.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                null, null, null, null, null, null, null, null, null);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[10] = entry;

            // sty11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The line (Text1) and the fill (Dark1) both use the 0.65/0.35 transform pair, and the
            // line is the wider 28575 width.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 28575,
                null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(
                SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            styles[11] = entry;

            // sty12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            // Slots 12 and 13 differ only in their transform pair: 0.35/0.65 here and 0.65/0.35 in
            // slot 13.
            styles[12] = entry;

            // sty13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            styles[13] = entry;

            // sty14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry produced, with no line, fill or text format
            // added; slots 18 and 29 are built the same way.
            styles[14] = entry;

            // sty15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            styles[15] = entry;

            // sty16
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Uses the 0.05/0.95 transform pair, the only use of that pair in this style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            styles[16] = entry;

            // sty17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // A 25400-wide Text1 line with round cap and join, wider than the 9525 lines of the
            // neighbouring entries.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 25400,
                LineCap.Round, LineStyle.Single, PenAlignment.Center,
                LineJoin.Round, null,
                null, null, null, null);
            styles[17] = entry;

            // sty18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styles[18] = entry;

            // sty19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[19] = entry;

            // sty20
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 share one object, and their override flags go straight into
            // SetStyleEntry instead of being assigned afterwards as in slot 2.
            styles[20] = styles[21] = entry;

            // sty22
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[22] = entry;

            // sty23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            // Replaces the line brush after ApplyLineProperties has run, so the fixed colour built
            // from 217, 217, 217 and 255 is the brush the entry keeps.
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateArgbColor(217, 217, 217, 255));

            styles[23] = entry;

            // sty24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 20
            };

            // Slot 24 uses a 20-point text size; every other text format set in this method uses
            // 9.
            styles[24] = entry;

            // sty25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // A PhColor line of width 19050 with a flat cap and a dashed pattern; it is the only
            // dashed entry here.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
                19050, LineCap.Flat, null, null, null,
                DashStyle.Dash, null, null, null, null);

            styles[25] = entry;

            // sty26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[26] = entry;

            // sty27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 28575,
                null, null, null, null, null, null, null, null, null);
            // Light1 fill paired with a Text1 line using the 0.5/0.5 transform pair at width
            // 28575.
            entry._spPr._fill = new SolidColorBrush(
                SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = entry;

            // sty28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(
                SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // DefaultTextFormat
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9
            };

            styles[28] = entry;

            // sty29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styles[29] = entry;
            // Attached only after every slot is filled; the style keeps this same array, so slots
            // 5/6 and 20/21 stay shared inside it.
            st.styleEntries = styles;
            return st;
        }
    }

}
