/*
 * Builds one fixed chart style preset, numbered 290, as a new ChartStyle object on each call. The
 * method fills a 30-slot table of StyleEntry objects. For each slot it first calls SetStyleEntry
 * to reset the shared local 'entry' and give it a font and text color. It may then adjust line
 * settings through ApplyLineProperties and directly set fill, text format or text body fields.
 * Finally it stores the entry in its slot. The finished table is attached to the result only after
 * every slot is written.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a freshly allocated style each time, so callers may change the result without
        /// touching later results. Every index from 0 through 29 is assigned exactly once, so no
        /// slot of the table is left null.
        /// </summary>
        private static ChartStyle CreateDefaultChartStyle3()
        {
            // The constructor receives the preset number 290.
            ChartStyle result = new ChartStyle(290);
            // Markers default to circles of size 6 unless an entry or series supplies its own.
            result.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };
            // The length 30 is fixed by the number of slots this method writes, 0 through 29; a
            // longer array would leave trailing nulls.
            StyleEntry[] array = new StyleEntry[30];
            // The single variable 'entry' is passed by ref to every SetStyleEntry call. Any field
            // tweak for a slot must therefore come after that slot's SetStyleEntry call and before
            // the array store, or it lands on the wrong entry.
            StyleEntry entry = null;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 0 is the only 9-point entry that is bold; the others at 9 points only set size
            // and kerning.
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Bold = true,
                Kerning = 1200
            };
            array[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // The two fractions after the color add up to 1 here, and they do in most
            // ApplyLineProperties calls in this method. The exceptions are slot 13, which passes
            // 0.75 and null, and slots 7, 8, 9 and 25, which pass nulls.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[3] = entry;
            // Slot 4 is the only one using the Major theme font. Its text color is Dark2 built
            // through CreateThemeColorWithTransforms, rather than a plain theme color.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // A new TextBodyProperties object is created for slot 4 only. Every property set below
            // belongs to this slot alone.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets, 3.84, are twice the top and bottom insets, 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            array[4] = entry;
            // Slots 5 through 9 pass 0, 3, 2 to SetStyleEntry, where every other slot passes 0, 0,
            // 0.
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // The fill reference gets a style color built from -1 instead of a theme color.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 hold the same StyleEntry reference. A later change made through either
            // slot shows up in both.
            array[6] = (array[5] = entry);
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 7 sets the line reference color to a style color from -1, while slot 8 sets the
            // fill reference color instead. Slots 7 and 9 both use PhColor for their line color.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // This passes 31750, the largest width value in the method; slots 8, 9 and 25 pass
            // 12700, 9525 and 19050.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 31750.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            array[7] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 combines the -1 fill reference color with a Light2 line, and no cap is given,
            // unlike slots 7 and 9.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light2, null, null, null, 12700.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            array[8] = entry;
            SetStyleEntry(ref entry, 0, 3, 2, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            array[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[10] = entry;
            // Slot 11 is the only entry whose text color is Dark1 instead of Text2.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            array[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 12, 17 and 23 receive identical line settings: Text2 at 0.6 and 0.4, width
            // 9525, RoundDash.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.RoundDash, null, null, null, null);
            array[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.75, null, null, 9525.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            array[13] = entry;
            // Slot 14 gets only the SetStyleEntry defaults, with no line, fill or text format
            // tweaks; slot 29 is set up the same way.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            array[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // These arguments match slot 1's line, but slot 15 sets no text format afterwards.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            array[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            array[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.RoundDash, null, null, null, null);
            array[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            array[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slots 20 and 21 share one StyleEntry reference, just like slots 5 and 6.
            array[21] = (array[20] = entry);
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text2, 0.6, 0.4, null, 9525.0, null, null, null, null, DashStyle.RoundDash, null, null, null, null);
            array[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Slot 24 has the largest font in the table, 16 points and bold. Every other entry
            // that sets a text format uses 9 points.
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 16.0,
                Bold = true,
                Kerning = 1200
            };
            array[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            // Like slots 7 and 9, the line reference color is the -1 style color and the line
            // color is PhColor. This slot adds LargeDashDotDot dashes with a round cap.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, DashStyle.LargeDashDotDot, null, null, null, null);
            array[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            array[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            array[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text2), StyleEntryModifier.None);
            array[29] = entry;
            // The table is attached here, after all 30 slots are written, so the returned style
            // never holds a half-filled array.
            result.styleEntries = array;
            return result;
        }
    }
}
