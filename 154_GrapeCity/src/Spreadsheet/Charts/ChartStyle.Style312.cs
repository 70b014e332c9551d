/*
 * Builds one preset chart style: a new ChartStyle with a default circle marker and a fixed table
 * of 30 style entries, one for each index from 0 to 29. The method reuses one StyleEntry variable
 * throughout. For each slot it calls SetStyleEntry by ref to set the base font, text color and
 * override flags, then may adjust line properties, fill, default text format or text-body settings
 * before storing the entry. Slots 5 and 6, and slots 20 and 21, each receive the same object. The
 * array is attached to the style only after every slot is filled.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using Core = GrapeCity.Core;
    using GcDrawing = GrapeCity.Drawing;

    /// <summary>
    /// Specifies the style of a chart element.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and reads only literal values, so each call returns an equivalent but
        /// separate ChartStyle with its own entry array and marker object.
        /// </summary>
        static ChartStyle BuildDefaultStyles18()
        {
            var style = new ChartStyle(0x138);
            // This is the only marker setting in the style. None of the entries below touches
            // marker data.
            style.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            // Thirty slots match indices 0 through 29, and every one is assigned below. Adding
            // another entry without growing the array would throw IndexOutOfRangeException.
            var entries = new StyleEntry[30];
            // Starts as null and is passed by ref, so SetStyleEntry can assign it. StyleEntry is a
            // reference type, so each array store keeps a reference to the object rather than a
            // copy of it.
            var entry = (StyleEntry)null;
            // Every entry with ThemeFont.None gets its text color through
            // CreateThemeColorWithTransforms. Every entry with ThemeFont.Minor gets a plain theme
            // color from CreateThemeColor.
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            // Size 9 with kerning 1200 is the most common text format here. Every ThemeFont.None
            // entry sets _defRPr, while among the ThemeFont.Minor entries only entry 2 does.
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            // Literals such as 0.050000000000000003d are the round-trip printings of 0.05, 0.95,
            // 0.15 and so on, and equal those short values as doubles. In each call the first two
            // numbers sum to 1.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.050000000000000003d, 0.94999999999999996d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[1] = entry;
            // Entry 2 is the only entry with 10-point text. It shares its override flags with
            // entries 20 and 21.
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.14999999999999999d, 0.84999999999999998d, null, 9525d, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round, null, null, null, null, null);
            // The fill is set after ApplyLineProperties because that call takes _spPr by ref and
            // can replace it. Setting _fill first could leave it on an object the entry no longer
            // holds.
            entry._spPr._fill = new GcDrawing.SolidColorBrush(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Background1));
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 10d, Kerning = 1200 };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[3] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Dark1, 0.65d, 0.35d, null, null, null, null)), StyleEntryModifier.None);
            // Unlike most line calls, this one passes null in the position where other calls pass
            // 9525, and it sets no cap, style, alignment or join.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Dark1, 0.25d, 0.75d, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GcDrawing.SolidColorBrush(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Light1));
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // Entry 4 is the only entry with text-body properties. A new object is created here so
            // that no other entry shares it.
            entry._bodyPr = new GcDrawing.TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GcDrawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GcDrawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets, 3.84, are twice the top and bottom insets, 1.92.
            entry._bodyPr.InsetLeft = 3.8399999999999998;
            entry._bodyPr.InsetTop = 1.9199999999999999;
            entry._bodyPr.InsetRight = 3.8399999999999998;
            entry._bodyPr.InsetBottom = 1.9199999999999999;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // CreateStyleColor(-0x1) is set on the line reference exactly in the entries whose
            // lines use PhColor: 5, 7, 8, 9 and 25. It is also set on the fill reference only in
            // entries 5 and 8, which are the two entries with a PhColor fill.
            entry._lnRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            entry._fillRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            // Both transform values are null here, so the line color is PhColor with only a width
            // and no lightness pair.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.PhColor, null, null, null, 9525d, null, null, null, null, null, null, null, null, null);
            // The transform value sits in the fourth position, whereas the line calls above put
            // their values in the first two positions.
            entry._spPr._fill = new GcDrawing.SolidColorBrush(CreateThemeColorWithTransforms(Core.SchemeThemeColors.PhColor, null, null, 0.34999999999999998d, null, null, null));
            // Both slots hold one object, so a later change made through either index shows in
            // both.
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            // The value 28575 is three times 9525, making it the largest width in the table. Entry
            // 7 is also the only call that passes a value, 0.7, in the third position.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.PhColor, null, null, 0.69999999999999996d, 28575d, GcDrawing.LineCap.Round, null, null, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            entry._fillRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            // Entry 8 gives only the first transform value and no width, so it differs from the
            // other PhColor lines.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.PhColor, 0.75d, null, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GcDrawing.SolidColorBrush(CreateThemeColorWithTransforms(Core.SchemeThemeColors.PhColor, null, null, 0.69999999999999996d, null, null, null));
            entries[8] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            entry._lnRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.PhColor, null, null, null, 9525d, GcDrawing.LineCap.Round, null, null, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.14999999999999999d, 0.84999999999999998d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.65d, 0.34999999999999998d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GcDrawing.SolidColorBrush(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Dark1, 0.75d, 0.25d, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.34999999999999998d, 0.65000000000000002d, null, 9525d, null, null, null, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Entry 13 differs from entries 12 and 23 only in its equal 0.5 pair and its missing
            // round join.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entries[13] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entry 14 carries nothing beyond the font, color and flags that SetStyleEntry sets.
            entries[14] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.050000000000000003d, 0.94999999999999996d, null, 9525d, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entry 16 uses the same color pair as entry 15 but passes no width, cap, style,
            // alignment or join.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.050000000000000003d, 0.94999999999999996d, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.34999999999999998d, 0.65000000000000002d, null, 9525d, null, null, null, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.34999999999999998d, 0.65000000000000002d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Entries 20 and 21 share one object with the same flags as entry 2, but without entry
            // 2's lines, fill or text format.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            // This is the same line setup as entry 15, with 9-point text added for an entry that
            // uses ThemeFont.None.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.050000000000000003d, 0.94999999999999996d, null, 9525d, GcDrawing.LineCap.Flat, GcDrawing.LineStyle.Single, GcDrawing.PenAlignment.Center, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.34999999999999998d, 0.65000000000000002d, null, 9525d, null, null, null, GcDrawing.LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;
            // Entry 24 uses the 0.65 and 0.35 pair that entry 4 also uses, rather than the 0.5
            // pair used by the other ThemeFont.None entries.
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.65000000000000002d, 0.34999999999999998d, null, null, null, null)), StyleEntryModifier.None);
            // Entry 24 uses the largest text in the table at 16, sets Bold and Capitalization
            // explicitly, and also sets Spacing and Baseline.
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 16d, Bold = false, Kerning = 1200, Capitalization = GcDrawing.TextCaps.None, Spacing = 50, Baseline = 0d };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entry._lnRef._color = Core.SchemeColor.CreateStyleColor(-0x1);
            // This width lies between 9525 and entry 7's 28575, and it gets a round cap with no
            // join.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.PhColor, null, null, null, 15875d, GcDrawing.LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // The pair here is the reverse of entries 12 and 17. Together with the Light1 fill,
            // this matches the line and fill colors of entry 4.
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.65000000000000002d, 0.34999999999999998d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GcDrawing.SolidColorBrush(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.None, new Core.SchemeColor?(CreateThemeColorWithTransforms(Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, Core.SchemeThemeColors.Text1, 0.050000000000000003d, 0.94999999999999996d, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new GcDrawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[28] = entry;
            SetStyleEntry(ref entry, 0x0, 0x0, 0x0, ThemeFont.Minor, new Core.SchemeColor?(Core.SchemeColor.CreateThemeColor(Core.SchemeThemeColors.Text1)), StyleEntryModifier.None);
            // Entry 29 is the only entry that discards whatever _spPr SetStyleEntry left. It
            // replaces it with a new ShapeProperties(false) whose only added setting is an empty
            // Shape3D.
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._shape3D = new GrapeCity.Spreadsheet.Drawing.Shape3D();
            entries[29] = entry;
            // The table is attached last, so the style is never returned with a partly filled
            // array.
            style.styleEntries = entries;
            return style;
        }
    }
}
