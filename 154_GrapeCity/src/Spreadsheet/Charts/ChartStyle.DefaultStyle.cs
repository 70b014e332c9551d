/*
 * Builds the built-in default chart style: a ChartStyle with a circle marker of size 5 and a fixed
 * table of thirty style entries, one per array slot. Each entry is produced by SetStyleEntry,
 * which receives a shared local by reference. The entry is then adjusted by writing font settings,
 * shape properties through ApplyLineProperties, fills or text body properties, and only then
 * stored. An entry's slot index is its only key, so moving a block changes what each index holds.
 * The finished array is attached to the style just before it is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and builds a new object on each call; nothing static is written here, so
        /// the returned style is the only result.
        /// </summary>
        private static ChartStyle CreateDefaultStyle()
        {
            // The style is created with DefaultStyleId; its marker and entries are filled in
            // below, and it is returned only once styleEntries has been set at the end.
            var ret = new ChartStyle(DefaultStyleId);

            ret.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };

            // Exactly thirty slots, indices 0 to 29; every index is assigned below, with slots 5/6
            // and 20/21 each filled by one statement.
            StyleEntry[] styles = new StyleEntry[30];
            // Starts null and is handed to SetStyleEntry by reference; the next statement after
            // the first call dereferences it, so that call must leave a non-null entry in it.
            StyleEntry ent = null;

            // Wherever both of the two numeric arguments after the theme color are given to
            // CreateThemeColorWithTransforms or ApplyLineProperties in this method, they sum to 1,
            // e.g. 0.65 and 0.35 here and 0.15 and 0.85 for the outline of slot 1.
            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Text formatting is set after SetStyleEntry, so it overrides whatever that call left
            // in _defRPr; Kerning 1200 is repeated on each font entry.
            ent._defRPr = new TextFormat(true) { FontSize = 10d, Kerning = 1200 };
            styles[0] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // ApplyLineProperties gets _spPr by reference, so it may create or replace the shape
            // properties object; any fill written to _spPr must therefore come after this call, as
            // in slots 2, 4, 10, 11 and 27.
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[1] = ent;

            // Only slots 2, 20 and 21 pass the AllowNoFillOverride and AllowNoLineOverride flags;
            // every other entry uses StyleEntryModifier.None.
            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is a solid untransformed Background1, while the outline keeps the
            // transformed Text1 color set just above.
            ent._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            ent._defRPr = new TextFormat(true) { FontSize = 10d, Kerning = 1200 };
            styles[2] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[3] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            ent._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // Slot 4 is the only entry that gets its own TextBodyProperties; each property is set
            // one by one on the new object.
            ent._bodyPr = new TextBodyProperties();
            ent._bodyPr.Rotation = 0d;
            ent._bodyPr.SpaceFirstLastParagraph = true;
            ent._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            ent._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            ent._bodyPr.VerticalText = TextOrientation.Horizontal;
            ent._bodyPr.WrapText = true;
            // Horizontal insets are twice the vertical ones: 3.84 on left and right against 1.92
            // on top and bottom.
            ent._bodyPr.InsetLeft = 3.84;
            ent._bodyPr.InsetTop = 1.92;
            ent._bodyPr.InsetRight = 3.84;
            ent._bodyPr.InsetBottom = 1.92;
            ent._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            ent._bodyPr.AnchorCentered = true;
            ent._bodyPr.AutoFit = ChartDefaults.Rect;
            styles[4] = ent;

            // Slots 5 to 9 are the only entries that pass 1 as the second numeric argument to
            // SetStyleEntry; the others pass 0.
            SetStyleEntry(ref ent, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Only the fill reference gets the style color built from -1; the line reference is
            // left as SetStyleEntry made it.
            ent._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Both slots hold the same object, so a later change made through either index shows
            // up under both.
            styles[5] = styles[6] = ent;

            SetStyleEntry(ref ent, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ent._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The line color comes from PhColor with no transform pair; width 28575 is three times
            // the 9525 used by most entries.
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styles[7] = ent;

            SetStyleEntry(ref ent, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 8 sets the style color on both the line and the fill reference, and passes only
            // a color and a width to ApplyLineProperties.
            ent._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ent._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            styles[8] = ent;

            SetStyleEntry(ref ent, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ent._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styles[9] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Assigned after the line settings, so slot 10 ends with an explicit empty brush
            // instead of whatever fill ApplyLineProperties left.
            ent._spPr._fill = Brush.Empty;
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[10] = ent;

            // Slot 11 uses Dark1 for its text and, with the same 0.65/0.35 pair, for its solid
            // fill, while its outline is built from Text1.
            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            ent._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            styles[11] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[12] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[13] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Replaces the whole shape properties object instead of editing it, so nothing
            // SetStyleEntry put in _spPr survives; slot 29 does the same.
            ent._spPr = CreateNoFillShapeProperties();
            styles[14] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[15] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[16] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[17] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[18] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[19] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Same sharing as slots 5 and 6: one object under two indices, with no font or shape
            // changes after SetStyleEntry.
            styles[20] = styles[21] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[22] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[23] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Largest font in the table, and the only entry that sets Bold, Spacing and Baseline
            // explicitly.
            ent._defRPr = new TextFormat(true) { FontSize = 14d, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0d };
            styles[24] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ent._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The only entry with a dash style; width 19050 is twice 9525, and only the line
            // reference gets the style color.
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.RoundDot, null, null, null, null);
            styles[25] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[26] = ent;

            // Same shape as slot 11 but with a Light1 fill and a 0.15/0.85 outline.
            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref ent._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            ent._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ent._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            styles[28] = ent;

            SetStyleEntry(ref ent, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ent._spPr = CreateNoFillShapeProperties();
            styles[29] = ent;
            // The array is attached only after all thirty slots are set, so the returned style
            // never carries a partly filled table.
            ret.styleEntries = styles;

            return ret;
        }
    }
}
