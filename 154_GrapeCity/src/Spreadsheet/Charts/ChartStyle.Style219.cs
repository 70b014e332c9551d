/*
 * Builds the built-in chart style numbered 219 as a fixed table of thirty style entries plus a
 * default marker. A single static factory fills every slot in index order. For each slot it resets
 * the reused styleEntry variable through SetStyleEntry. It then adds, as the slot needs, line
 * properties through ApplyLineProperties, a solid fill on _spPr, a TextFormat on _defRPr or a text
 * body, and stores the result. Two pairs of slots share one entry object. The array is attached to
 * the style only after all thirty slots are written.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Returns a fully populated ChartStyle and takes no input. Each call builds a new
        /// ChartStyle and a new entries array. Whether entry objects are shared between calls
        /// depends on SetStyleEntry.
        /// </summary>
        private static ChartStyle CreateDefaultStyles50()
        {
            // The constructor argument 219 is the style number this factory produces.
            ChartStyle chartStyle = new ChartStyle(219);
            // Slots 0 through 29 are all assigned below, so none is left null when the array is
            // handed over. Adding or removing a slot means changing this length too.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null, so the first SetStyleEntry call gets a null reference through its
            // ref parameter. Every later call gets the entry stored in the previous slot.
            StyleEntry styleEntry = null;
            // Every text-bearing entry in this method uses the minor theme font. The first three
            // numeric arguments are 0, 0, 0 here, as for most slots; only slots 5–9 and 25 pass 2
            // as the second value.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            // Slot 0 is the only one that forces all-caps text. The size of 9 and kerning of 1200
            // recur on almost every text format below; only slot 24 uses another size.
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Capitalization = TextCaps.All,
                Kerning = 1200
            };
            // The slot gets whatever object SetStyleEntry left in styleEntry, with the text format
            // just added.
            entries[0] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            // Line properties go into _spPr by reference, so the call can change or replace the
            // shape properties on the current entry. The two numbers after the color add up to 1
            // here (0.15 and 0.85), and every such pair passed in this method follows the same
            // rule.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200,
                Baseline = 0.0
            };
            entries[1] = styleEntry;
            // Slots 2, 20 and 21 are the only ones built with both AllowNoFillOverride and
            // AllowNoLineOverride. Every other slot passes None.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties returns, so it lands on whatever
            // object that ref call left in _spPr.
            styleEntry._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Background1));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[2] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[3] = styleEntry;
            // Slot 4 tints Dark1 instead of Text1 for its font color, with the pair 0.65 and 0.35.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null)), StyleEntryModifier.None);
            // Only the color and its two-value pair are given; every other line argument is null,
            // including the width.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            // Entry 4 is the only entry with a text body. Its AutoFit property is set to
            // ChartDefaults.Default2.
            styleEntry._bodyPr = CreateDefaultTextBody();
            // A fresh text body is created first, so the AutoFit assignment only touches this
            // entry's body.
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = styleEntry;
            // Slots 5 through 8 share one pattern. The numeric arguments are 0, 2, 1, the line and
            // fill reference colors are replaced by style color -1, and the line color is PhColor
            // instead of a fixed theme color.
            SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Overrides the color inside the line reference set up by SetStyleEntry, so it must
            // come after that call.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5, 6 and 8 differ from slot 7 in width, cap, alignment and dash style. They
            // also pass 0.95 as the last argument, which slot 7 leaves null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            // Both slots hold the same object, so any later change made through one slot is seen
            // through the other.
            entries[5] = (entries[6] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 uses the wider 15875 line with round caps and leaves the line style and
            // alignment null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            entries[8] = styleEntry;
            // The default marker is stored on the style itself rather than in an entry. Placing it
            // between slots 8 and 9 has no effect on either slot.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 4
            };
            // Slot 9 passes 0, 2, 0 and sets only the line reference color to style color -1,
            // keeping the fill reference from SetStyleEntry.
            SetStyleEntry(ref styleEntry, 0, 2, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            // Only the color pair and the width are given here. Cap, style, alignment and join
            // stay null, unlike slot 1.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[10] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // The solid fill tints Dark1 with the pair 0.75 and 0.25, while the line tints Text1
            // with 0.5 and 0.5.
            styleEntry._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slots 12, 17 and 23 are the only ones with a large-dash line. Slot 17 uses the pair
            // 0.5 and 0.5 instead of 0.35 and 0.65.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.LargeDash, null, null, null, null);
            entries[12] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entries[13] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 14 keeps exactly what SetStyleEntry produced, with no line, fill or text format
            // added. Slot 29 is built the same way.
            entries[14] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[15] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            // Slot 16 gives only the color pair 0.05 and 0.95 and leaves the width null, like slot
            // 4.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entries[16] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, DashStyle.LargeDash, null, null, null, null);
            entries[17] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entries[18] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[19] = styleEntry;
            // Slots 20 and 21 carry the same two override flags as slot 2 but get no line, fill or
            // text format.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The same object is stored in both slots, as with slots 5 and 6.
            entries[20] = (entries[21] = styleEntry);
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[22] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.LargeDash, null, null, null, null);
            entries[23] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            // Slot 24 is the one text format that departs from the common pattern: size 14 instead
            // of 9, spacing 20, and an explicit no-caps setting.
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 14.0,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 20,
                Baseline = 0.0
            };
            entries[24] = styleEntry;
            // Slot 25 follows slot 9's 0, 2, 0 pattern, but its line sets only width and round
            // caps and leaves the join null.
            SetStyleEntry(ref styleEntry, 0, 2, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[26] = styleEntry;
            // Slot 27 uses the same line as slot 11 but fills with plain Light1 instead of a
            // tinted Dark1.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new global::GrapeCity.Drawing.SolidColorBrush(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Light1));
            entries[27] = styleEntry;
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(CreateThemeColorWithTransforms(global::GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null)), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(isBuiltIn: true)
            {
                FontSize = 9.0,
                Kerning = 1200
            };
            entries[28] = styleEntry;
            // The last slot gets the plain Dark1 entry with nothing added.
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, new global::System.Nullable<global::GrapeCity.Core.SchemeColor>(global::GrapeCity.Core.SchemeColor.CreateThemeColor(global::GrapeCity.Core.SchemeThemeColors.Dark1)), StyleEntryModifier.None);
            entries[29] = styleEntry;
            // The array is attached only here, after every slot is written, so the style never
            // holds a partly filled table.
            chartStyle.styleEntries = entries;
            // The caller receives style 219 with its thirty entries and the circle marker of size
            // 4.
            return chartStyle;
        }
    }
}
