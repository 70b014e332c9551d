/*
 * Builds one complete chart style in a single static factory: a ChartStyle numbered 318 with a
 * circular default marker and a table of thirty StyleEntry objects. Each braced block first passes
 * the shared entry variable to SetStyleEntry with a font, a text colour and override flags. It
 * then adds line, fill, text or text-body settings through ApplyLineProperties and direct field
 * writes, and stores the result at a fixed index. Two slot pairs, 5 and 6, and 20 and 21, receive
 * the same object. The finished table is attached to the style only at the end, after every slot
 * has been assigned.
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
        /// Each call constructs a fresh ChartStyle and fills its table from scratch rather than
        /// returning a shared instance.
        /// </summary>
        private static ChartStyle CreateDefaultStyle64()
        {
            // 318 goes straight to the constructor, and the method never changes it afterwards.
            ChartStyle style = new ChartStyle(318);
            // The default marker is independent of the entry table and is set before any entry is
            // built.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            // The table has exactly thirty slots, indexes 0 to 29, and every one is assigned
            // below. Adding an entry means enlarging this array, or the new index assignment
            // throws IndexOutOfRangeException.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null and is reused by every block. Each block first hands it by ref to
            // SetStyleEntry, which can assign the variable, and only then writes its fields.
            // Because the array stores references, the slot holds whatever object the variable
            // points to when the block ends.
            StyleEntry entry = null;

            {
                // In every transformed colour in this method, the first two values sum to 1
                // (0.65+0.35, 0.15+0.85, 0.75+0.25, 0.5+0.5, 0.35+0.65, 0.05+0.95). A new colour
                // that keeps this pattern matches the existing entries.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Capitalization = TextCaps.All };

                // Slot 0 and slot 24 are the only entries whose text is all caps.
                entries[0] = entry;
            }

            {
                // Slot 1 has the same font and colour as slot 0, plus a Text1 line at 0.15/0.85,
                // and its text keeps default capitalization.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[1] = entry;
            }

            {
                // Slots 2, 20 and 21 are the only entries that pass both AllowNoFillOverride and
                // AllowNoLineOverride. They are combined with bitwise OR, so the enum is used as a
                // flag set.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                // The fill is written after ApplyLineProperties, which receives _spPr by ref and
                // may assign a new object to it. Writing the fill first could leave it on an
                // instance that is no longer referenced.
                entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[2] = entry;
            }

            {
                // Slot 3 is the only text colour using the 0.75/0.25 pair; the other major-font
                // Text1 entries use 0.65/0.35, except slot 24.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[3] = entry;
            }

            {
                // Slot 4 is the only major-font entry whose colour base is Dark1 rather than
                // Text1.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // fill, line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
                // The line call above supplies only the Dark1 colour and its pair, leaving width,
                // cap, join and dash null. The Light1 fill follows it for the same ordering reason
                // as in slot 2.
                entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                // Slot 4 is the only entry given a text body in this method.
                entry._bodyPr = new TextBodyProperties();
                {
                    entry._bodyPr.Rotation = 0;
                    entry._bodyPr.SpaceFirstLastParagraph = true;
                    // Both overflow directions clip.
                    entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
                    entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
                    entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
                    entry._bodyPr.WrapText = true;
                    // Insets are symmetric: 3.84 left and right, 1.92 top and bottom, so
                    // horizontal padding is twice the vertical.
                    entry._bodyPr.InsetLeft = 3.84;
                    entry._bodyPr.InsetTop = 1.92;
                    entry._bodyPr.InsetRight = 3.84;
                    entry._bodyPr.InsetBottom = 1.92;
                    entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                    entry._bodyPr.AnchorCentered = true;
                    entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
                }

                entries[4] = entry;
            }

            {
                // Slots 5 and 6 replace the _lnRef and _fillRef colours with the style colour
                // built from -1, then set explicit PhColor line and fill properties.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

                // outline
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

                entry._fillRef._color = SchemeColor.CreateStyleColor(-1);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 25400, null, null, null, null, DashStyle.RoundDot, null, null, null, null);
                // Only the fourth transform argument, 0.50196, is supplied, with the first two
                // null, so this fill uses a different adjustment from the summed pairs elsewhere.
                // The line above is 25400 wide, as in slot 7; every other explicit width is 9525.
                entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.50196, null, null, null));

                // Chained assignment stores one object in both slots, so a later change made
                // through entries[5] is also seen through entries[6].
                entries[5] = entries[6] = entry;
            }

            {
                // Slot 7 repeats the dotted 25400 PhColor line of slots 5 and 6 and adds a round
                // cap, single style, centre alignment and round join. It sets only _lnRef and has
                // no fill.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);

                // outline
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 25400, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, DashStyle.RoundDot, null, null, null, null);

                entries[7] = entry;
            }

            {
                // Slot 8 calls no ApplyLineProperties, so _spPr is created directly before its
                // untransformed PhColor fill is written into it.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
                entry._spPr = new ShapeProperties(false);
                entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
                entries[8] = entry;
            }

            {
                // Slots 9 and 25 are the only ones passing 2 as the second numeric argument. Both
                // set _lnRef to the -1 style colour and draw a 9525 PhColor line with a round cap.
                SetStyleEntry(ref entry, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);

                entries[9] = entry;
            }

            {
                // Slot 10 repeats slot 1's text and line colour but leaves cap, style, alignment
                // and join null.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[10] = entry;
            }

            {
                // Slot 11 draws a Text1 line at 0.5/0.5 with a Dark1 fill at 0.75/0.25. Slot 27
                // keeps the same line but uses a plain Light1 fill.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
                entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));

                entries[11] = entry;
            }

            {
                // Slots 12 and 23 are identical dashed Text1 lines at 0.35/0.65. They are built
                // separately, so changing one leaves the other alone.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
                entries[12] = entry;
            }

            {
                // Slot 13 matches slot 17, except that slot 17 is dashed.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
                entries[13] = entry;
            }

            {
                // Slot 14 keeps only what SetStyleEntry sets, with no line, fill or text added;
                // slot 29 is built the same way.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                entries[14] = entry;
            }

            {
                // Slot 15 has slot 1's line, but with the minor font, plain Dark1 text and no text
                // format.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

                entries[15] = entry;
            }

            {
                // This is the faintest line in the method, Text1 at 0.05/0.95, with width and
                // every other line setting left null.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);

                entries[16] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);

                entries[17] = entry;
            }

            {
                // Slot 18 is the solid counterpart of slots 12 and 23.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);

                entries[18] = entry;
            }

            {
                // Slots 19, 26 and 28 are built identically: major font, Text1 at 0.65/0.35,
                // 9-point text and no shape properties.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[19] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);

                // As with slots 5 and 6, one object serves both indexes, and nothing beyond
                // SetStyleEntry and the two override flags is added.
                entries[20] = entries[21] = entry;
            }

            {
                // Slot 22 is built exactly like slot 1.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
                entries[22] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);

                entries[23] = entry;
            }

            {
                // Slot 24 has the largest text: 18 point, bold, all caps, in Text1 at 0.5/0.5. No
                // other entry sets Spacing or Baseline, and Spacing here takes DEFAULT_GAP_WIDTH.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 18.0, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH, Baseline = 0.0 };

                entries[24] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // outline
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Unlike slot 9, this line leaves the join null.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, null, null, null, null, null, null);

                entries[25] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[26] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

                // line
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
                // The Light1 fill is written after the line call, as in slots 2 and 4.
                entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

                entries[27] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);

                // text
                entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

                entries[28] = entry;
            }

            {
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                entries[29] = entry;
            }

            // The array is attached only after all thirty slots are filled, so this method never
            // hands out a partly built table.
            style.styleEntries = entries;

            return style;
        }
    }
}
