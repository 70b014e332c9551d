/*
 * Builds one fixed chart style, numbered 343, made of a default circle marker and a table of 30
 * style entries. One StyleEntry variable is reused for every slot. Each block starts by passing it
 * by ref to SetStyleEntry, then adjusts it with ApplyLineProperties, direct fill, text and body
 * settings, or color references. The block ends by storing the variable at its array index. The
 * blocks must run in this order: each change applies to whatever SetStyleEntry last left in the
 * variable, so a line moved above the next SetStyleEntry call lands in a different slot. Every
 * index from 0 to 29 is assigned before the array is attached and returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory with no inputs and no shared state; each call builds a fresh ChartStyle
        /// and a fresh entries array.
        /// </summary>
        static ChartStyle CreateDefaultStyle28()
        {
            // The number given to the constructor is the same 343 that appears in the file name.
            var style = new ChartStyle(343);
            // Supplies the marker used when a series sets none of its own: a circle of size 6.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            // The array has exactly 30 slots, and every index from 0 to 29 is assigned below, so
            // no slot is left null once the method returns.
            var entries = new StyleEntry[30];
            // Starts as null and is handed by ref to SetStyleEntry, which must leave it non-null,
            // because the next lines write its fields directly.
            StyleEntry entry = null;
            // Slot 0 sets only a transformed Text1 text color and a 9-size text format, with no
            // line or fill. The two transform numbers used throughout, such as 0.65 and 0.35 here,
            // always sum to 1.0.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // The text format is set after SetStyleEntry, so it replaces whatever text format that
            // call left on the entry.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Slot 1 matches slot 0 but adds a Text1 outline with width 12700. Slots 2 and 10 use
            // the same outline at 9525, so slot 1's outline is the wider one.
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.15, 0.85, null, 12700, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = entry;
            // Slot 2 is the only slot whose modifier lets both fill and line be overridden to
            // none; every other slot passes StyleEntryModifier.None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.15, 0.85, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            // The fill is assigned after ApplyLineProperties, so it is added to the shape
            // properties that call just set up.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;
            // Slot 3 uses the 0.75 and 0.25 pair on Text1 instead of 0.65 and 0.35, and adds no
            // line.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Slot 4 is built on Dark1 and Light1 rather than Text1 and Background1. Its line call
            // passes only the color and transform pair, leaving width, cap, style, alignment and
            // join null.
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Dark1), 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 4 is the only slot given text body properties, so every field below has to be
            // set by hand on this new object.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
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
            // AnchorCentered is a nullable bool, so true is written explicitly rather than left
            // unset.
            entry._bodyPr.AnchorCentered = new bool?(true);
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            // Slots 5 to 9 pass 0, 3, 3 to SetStyleEntry, where every other slot passes 0, 0, 0.
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots hold the same reference, so a later change through entries[5] also shows
            // through entries[6].
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 gives its line reference the -1 style color and uses the PhColor outline with
            // a round cap and round join, leaving style and alignment null.
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), null, null, null, 9525, new Nullable<LineCap>(LineCap.Round), null, null, new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 sets both the line and the fill reference colors. Slot 7 sets only the line
            // color and slots 5 and 6 only the fill color; slot 9 repeats slot 7's settings.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), null, null, null, 9525, new Nullable<LineCap>(LineCap.Round), null, null, new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[8] = entry;
            SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), null, null, null, 9525, new Nullable<LineCap>(LineCap.Round), null, null, new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.15, 0.85, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            // Slot 10 has the same outline as slot 2 but sets Brush.Empty as its fill where slot 2
            // uses a solid Background1 fill.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            // Slot 11 gets a solid fill of the same 0.65 and 0.35 transform, but on Dark1, while
            // its outline uses Text1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.35, 0.65, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.65, 0.35, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[13] = entry;
            // Slots 14, 20, 21 and 29 set only a Light1 text color, with no line, fill or text
            // format.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.15, 0.85, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Slots 12 to 18 and 23 differ from one another mainly in the transform pair on the
            // Text1 outline: 0.05/0.95 here, and 0.15/0.85, 0.35/0.65, 0.65/0.35 or 0.75/0.25 in
            // the other slots.
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.05, 0.95, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.75, 0.25, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.35, 0.65, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            // As with slots 5 and 6, slots 20 and 21 share one entry object.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.15, 0.85, null, 12700, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.35, 0.65, null, 9525, new Nullable<LineCap>(LineCap.Flat), new Nullable<LineStyle>(LineStyle.Single), new Nullable<PenAlignment>(PenAlignment.Center), new Nullable<LineJoin>(LineJoin.Round), null, null, null, null, null);
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Slot 24 is the only slot with a larger, bold text format (size 16) and an explicit
            // baseline of 0.0.
            entry._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Baseline = 0.0 };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 passes the largest line width in this style, 19050, with a round cap and
            // PhColor, and leaves join, style and alignment null.
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.PhColor), null, null, null, 19050, new Nullable<LineCap>(LineCap.Round), null, null, null, null, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 27 uses Dark1 text and a Text1 outline with no cap or join, plus a solid Light1
            // fill.
            ApplyLineProperties(ref entry._spPr, new Nullable<SchemeThemeColors>(SchemeThemeColors.Text1), 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;
            // Last slot; after this store all 30 indices hold an entry.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, new Nullable<SchemeColor>(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)), StyleEntryModifier.None);
            entries[29] = entry;
            // Attaches the array only once it is fully built, so the style returned never exposes
            // a partly filled table.
            style.styleEntries = entries;
            return style;
        }
    }
}
