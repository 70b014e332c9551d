/*
 * Builds one fixed chart style, numbered 231, as a table of thirty style entries stored in
 * styleEntries, next to a default circle marker of size 6. Each slot is filled the same way.
 * SetStyleEntry receives the single local entry by ref, together with reference indices, a theme
 * font, a text color and override modifiers. The statements after it then add line, fill, run and
 * body properties to whatever entry that call leaves in the variable. Within a slot, each
 * assignment to entries[i] comes after that slot's last change.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a new ChartStyle on every call, and nothing here is cached. The array length of
        /// 30 fixes how many slots the style has, and every index from 0 to 29 is assigned below,
        /// so no slot is left null.
        /// </summary>
        private static ChartStyle CreateDefaultStyles10()
        {
            // The object initializer sets defaultMarker before any entry is built, and none of the
            // entries below touch the marker.
            ChartStyle style = new ChartStyle(231)
            {
                defaultMarker = new MarkerLayout()
                {
                    _symbol = MarkerStyle.Circle,
                    _size = 6,
                },
            };
            var entries = new StyleEntry[30];
            // One variable is reused for every slot. It starts at null, so the first SetStyleEntry
            // call must leave a non-null entry in it before entry._defRPr is assigned on the next
            // line.
            StyleEntry entry = null;

            // Slot 0 is the only size-9 text entry that is also bold, and it gets run formatting
            // but no line or fill properties.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Bold = true,
                Kerning = 1200,
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 1 passes the same argument list to ApplyLineProperties as slots 2, 15 and 22,
            // so changing this outline look means editing each copy separately.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[1] = entry;

            // Slot 2 is the only entry built with AllowNoFillOverride and AllowNoLineOverride
            // combined, and the only Text2 entry given an explicit Background1 solid fill. As in
            // slots 4, 11 and 27, the fill is set after ApplyLineProperties has run on _spPr.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[2] = entry;

            // Slot 3 keeps its body properties minimal, setting only a centered vertical anchor,
            // unlike the fully specified body in slot 4.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entry._bodyPr = new TextBodyProperties
            {
                AnchorAlignment = VerticalAlignment.Center,
            };
            entries[3] = entry;

            // Slot 4 is the only entry with ThemeFont.None and a transformed Dark2 text color, and
            // its outline uses Dark1 rather than Text2.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            // Every body setting is spelled out here instead of coming from
            // CreateTextBodyProperties as in slots 19 and 24. The left and right insets of 3.84
            // are exactly twice the top and bottom insets of 1.92.
            entry._bodyPr = new TextBodyProperties
            {
                Rotation = 0.0,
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
            };
            entries[4] = entry;

            // Slots 5 through 9 are the only ones that pass 0, 3, 2 to SetStyleEntry. Each of them
            // then sets either _fillRef or _lnRef to style color -1: slots 5, 6 and 8 set the fill
            // reference, and slots 7 and 9 set the line reference.
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one object in both slots 5 and 6, so a later change
            // made through either index is also seen through the other.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 7 and 9 differ only in one numeric argument, 31750 here against 9525 there,
            // and both pass PhColor as the line color with a flat cap and round join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 combines a style-color fill reference with a Light2 outline, the numeric
            // argument 12700 and a round join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light2, null, null, null, 12700, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[10] = entry;

            // Slot 11 takes Dark1 as its text color. It gives the outline (Text1) and the fill
            // (Dark1) the same 0.65 and 0.35 pair of transform values.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 12, 17 and 23 are built by identical calls, each a Text2 dashed outline. They
            // are filled by separate statements rather than by one chained assignment.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 13 passes only one transform value, 0.75, and leaves the second one null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            // Slot 14 keeps whatever SetStyleEntry produces and adds no further properties, as
            // slots 20, 21 and 29 also do.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 16 passes null where most outlines here pass 9525, together with the 0.05 and
            // 0.95 transform pair.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            // Slots 19 and 24 take their body settings from CreateTextBodyProperties rather than
            // from an inline initializer.
            entry._bodyPr = CreateTextBodyProperties();
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 20 and 21 share one object, as slots 5 and 6 do.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 24 carries the largest text, size 16 and bold, while every other entry that
            // sets a font size uses 9.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = true,
                Kerning = 1200,
            };
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 25 is the only slot outside 5 to 9 that sets a style-color line reference, and
            // it pairs it with a PhColor outline in RoundDash.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.RoundDash, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 27 has a Text1 outline and a Light1 fill but no run formatting.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };
            entries[28] = entry;

            // Slot 29 is the last index of the 30-slot array, so adding a slot means enlarging the
            // array as well.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entries[29] = entry;

            // The array is attached only after every slot is filled, so this method never exposes
            // a partly built styleEntries.
            style.styleEntries = entries;
            return style;
        }
    }
}
