/*
 * Builds built-in chart style 280: one ChartStyle with a default circle marker of size 4 and a
 * 30-slot table of StyleEntry objects, returned with every slot filled. Each slot is built the
 * same way. SetStyleEntry receives the shared local by ref and sets its base references, font and
 * font color. Optional steps then add line properties, a solid fill, default run text formatting
 * or body properties before the object is stored in the array. Slots 5 and 6 hold the same object,
 * as do slots 20 and 21, so a change made through one index also shows through the other.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call constructs a new ChartStyle and a new entry array and returns them to the
        /// caller.
        /// </summary>
        private static ChartStyle CreateDefaultStyles18()
        {
            ChartStyle style = new ChartStyle(280);
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 4 };
            // Sized for the indices 0 through 29 written below. Writing to index 30 would throw
            // IndexOutOfRangeException unless this length grows too.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts null and is passed by ref to SetStyleEntry, which can therefore point it at a
            // different object before each block. An array slot keeps whatever object the local
            // held at the moment it was stored.
            StyleEntry entry = null;
            // Used only for the body-text insets of slot 4.
            UnitConverter converter = UnitConverter.DefaultInternal;

            // In every CreateThemeColorWithTransforms call here, the two numeric transforms add up
            // to 1, for example 0.5 + 0.5 here and 0.65 + 0.35 at slot 4.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 0 is the only entry with Capitalization.All. Slots 1–4, 10, 19, 22, 26 and 28
            // otherwise share its 9-point size and kerning of 1200.
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200, Capitalization = TextCaps.All };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The two numbers after the scheme color follow the same sum-to-1 pattern, here 0.15 +
            // 0.85. The other calls in this method use 0.25/0.75, 0.35/0.65, 0.5/0.5 and
            // 0.05/0.95.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[1] = entry;

            // Only slots 2, 20 and 21 carry AllowNoFillOverride and AllowNoLineOverride, and they
            // use plain Dark1 rather than a transformed Text1 for the font color.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Set after ApplyLineProperties, which takes _spPr by ref and so may replace that
            // object. Placing the fill here puts it on whichever object is left in place.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // Slot 4 builds its body properties field by field, while slot 24 takes them from
            // CreateTextBodyProperties.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0d;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets are 36576 EMUs (0.04 inch at 914400 EMUs per inch), twice
            // the 18288-EMU top and bottom insets. They are converted once, at build time, so the
            // stored values are in the converter's output units rather than EMUs.
            entry._bodyPr.InsetLeft = converter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetTop = converter.EmusToPixelsFP(18288L);
            entry._bodyPr.InsetRight = converter.EmusToPixelsFP(36576L);
            entry._bodyPr.InsetBottom = converter.EmusToPixelsFP(18288L);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // The global:: qualifier resolves ChartDefaults from the root namespace, not from any
            // type of that name inside the GrapeCity namespaces.
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = entry;

            // Slots 5–9 and 25 pass 0, 2, x to SetStyleEntry and give PhColor to
            // ApplyLineProperties. Where the third number is 1 (slots 5–8), both the line and fill
            // reference colors are overwritten. Where it is 0 (slots 9 and 25), only the line
            // reference color is overwritten.
            SetStyleEntry(ref entry, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Replaces the color that SetStyleEntry put on the line reference with
            // CreateStyleColor(-1). The next line does the same for the fill reference.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The trailing 0.95 appears only here and in slot 8. Every other ApplyLineProperties
            // call passes null in that position.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            // The chained assignment stores one object in both slots, so slots 5 and 6 are always
            // identical.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 passes 15875 where most lines pass 9525, along with a round cap, and it
            // leaves the line style and pen alignment null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875d, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 2, 1, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            // Same arguments as slot 5, but set up by its own calls rather than shared through
            // chained assignment the way slot 6 is.
            entries[8] = entry;

            // The third number is 0 and no fill-reference color is set, unlike slots 5–8.
            SetStyleEntry(ref entry, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d, null, null, null, null, null, null, null, null, null);
            // Slot 11's fill is Dark1 with the 0.75/0.25 transform pair, where slots 4 and 27 use
            // plain Light1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Dashed lines appear in slots 12, 17 and 23. Slots 12 and 23 use the 0.35/0.65 pair,
            // and slot 17 uses 0.5/0.5.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d, null, null, null, null, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 14 and 29 keep only what SetStyleEntry sets, with no line, fill or text
            // overrides.
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 16's call passes null in the position where most calls give 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // As with slots 5 and 6, both indices refer to one object.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 has the largest text at 14 points. It is the only entry that sets Spacing
            // and Baseline, and it states Capitalization.None explicitly.
            entry._defRPr = new TextFormat(true) { FontSize = 14d, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 20, Baseline = 0d };
            // Unlike slot 4, the body properties here come from the shared helper rather than from
            // inline assignments.
            entry._bodyPr = CreateTextBodyProperties();
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 2, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 matches slot 9 except that its line join is left null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525d, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525d, null, null, null, null, null, null, null, null, null);
            // Slot 27 uses the same Light1 fill as slot 4, over a line using the 0.5/0.5 pair.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;

            // The array is attached only after all 30 slots are written, so the returned style
            // never exposes a partly filled table.
            style.styleEntries = entries;
            return style;
        }
    }
}
