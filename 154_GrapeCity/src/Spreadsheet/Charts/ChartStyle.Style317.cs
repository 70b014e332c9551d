/*
 * Builds chart style 317 and returns it with a default circle marker of size 5 and a 30-slot array
 * of style entries. One working variable, entry, is rebuilt by SetStyleEntry before each slot. It
 * is then adjusted through ApplyLineProperties, direct fill assignments, text formats or text body
 * properties, and stored in its slot. Slots 5 and 6, and slots 20 and 21, hold the same object.
 * The method shares no state: it allocates its own style and array on every call.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts {
    public partial class ChartStyle {



        /// <summary>
        /// Takes no input and builds a new ChartStyle, marker and entry array on each call, so a
        /// caller can change the result without affecting any other style returned here.
        /// </summary>
        static ChartStyle CreateDefaultStyles30() {
            ChartStyle style = new ChartStyle(317);
            // The marker is set separately from the entries, so its symbol and size are not
            // affected by anything in the array.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
            // The entry starts as null, so each slot's SetStyleEntry call must assign it through
            // ref before any field is read or written. Otherwise the field accesses that follow
            // would throw.
            StyleEntry[] entries = new StyleEntry[30]; StyleEntry entry = null;
            // Slot 0 has no theme font and a transformed Text1 color. The two numbers here are
            // 0.65 and 0.35, which sum to one; every such pair in this method also sums to one
            // (0.75/0.25, 0.15/0.85, 0.25/0.75, 0.35/0.65, 0.05/0.95, 0.5/0.5).
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            // Every text format in this method uses kerning 1200. Only the font size changes (9,
            // 10 or 14), except in slot 24.
            entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 }; entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            // The trailing default(...) arguments pass null for the line options this entry does
            // not set. Here only the dash and the last four options are left unset.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[1] = entry;
            // Slot 2 combines two modifier flags with a bitwise OR, so both overrides are allowed
            // on this entry. Slot 20 is the only other slot that does this.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // The fill is assigned after ApplyLineProperties, directly onto the _spPr that call
            // has just worked on through ref.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 }; entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            // Unlike the other line setups, slot 4 sets only the Dark1 color pair. Its width, cap,
            // style, alignment and join are all passed as null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, default(double?), default(double?), default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 4 is the only entry that gets text body properties; every other slot leaves
            // _bodyPr as SetStyleEntry produced it.
            entry._bodyPr = new TextBodyProperties();
            // A chained assignment gives both overflow directions the same Clip value.
            entry._bodyPr.Rotation = 0f; entry._bodyPr.SpaceFirstLastParagraph = true; entry._bodyPr.VerticalOverflowValue = entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets (3.84) are exactly twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            // The global:: prefix makes ChartDefaults resolve from the root namespace, not from
            // any type with that name inside GrapeCity.Spreadsheet.Charts.
            entry._bodyPr.AutoFit = global::ChartDefaults.Rect; entries[4] = entry;
            // Slots 5 to 9 pass 1 as the second SetStyleEntry argument; all other slots pass 0.
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots store the same reference, so a later change to entries[5] also shows up
            // in entries[6].
            entries[5] = entries[6] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 7, 9 and 25 set only the line reference color to CreateStyleColor(-1); slot 8
            // sets both the line and fill reference colors.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The width 28575 is three times the 9525 used by most other lines, and the line pairs
            // a round cap with a bevel join. The color is PhColor with no numeric pair.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 28575, LineCap.Round, default(LineStyle?), default(PenAlignment?), LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[7] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 8 sets only the width (9525) and leaves cap, join and every other option null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 9525, default(LineCap?), default(LineStyle?), default(PenAlignment?), default(LineJoin?), default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[8] = entry;
            SetStyleEntry(ref entry, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 matches slot 7 except for its width, 9525 instead of 28575.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 9525, LineCap.Round, default(LineStyle?), default(PenAlignment?), LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // Slot 10 matches slot 1's line but assigns Brush.Empty as its fill, where slots 14
            // and 29 replace the whole shape properties instead.
            entry._spPr._fill = Brush.Empty;
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // Slot 11 has the same line as slots 13 and 27 but a solid fill from a transformed
            // Dark1 color, 0.75/0.25, not a plain theme color.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, default(double?), default(double?), default(double?), default(double?)));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Assigning a new object here replaces _spPr as a whole instead of adjusting it. Slot
            // 29 repeats this exact setup.
            entry._spPr = CreateNoFillShapeProperties(); entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 16 uses 0.05/0.95, the most uneven pair in this method; the pairs for slots 15
            // to 18 are each different.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 share one object, built with the same flags as slot 2 but with no
            // line, fill or text format applied.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?)); entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            // Slot 24 is the only text format that sets Bold, Spacing and Baseline explicitly
            // (false, 0, 0). Its size of 14 is the largest here.
            entry._defRPr = new TextFormat(true) { FontSize = 14, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0 }; entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The width 19050 is twice 9525. A RoundDot dash is combined with a round cap, and
            // this is the only entry that sets a dash style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default(double?), default(double?), default(double?), 19050, LineCap.Round, default(LineStyle?), default(PenAlignment?), default(LineJoin?), DashStyle.RoundDot, default(double?), default(long?), default(double?), default(double?)); entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, default(double?), 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Bevel, default(DashStyle?), default(double?), default(long?), default(double?), default(double?));
            // Slot 27 repeats slot 13's line and adds a solid Light1 fill, the same fill as slot
            // 4.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)); entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, default(double?), default(double?), default(double?), default(double?)), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 }; entries[28] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._spPr = CreateNoFillShapeProperties(); entries[29] = entry;
            // Every index from 0 to 29 has been assigned by this point, so the array attached to
            // the style has no null slots.
            style.styleEntries = entries;
            return style;
        }
    }
}
