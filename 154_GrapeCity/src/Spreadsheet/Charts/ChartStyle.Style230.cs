/*
 * Builds the defaults of chart style 230: a circle marker of size 4 and a table of 30 style
 * entries, which it stores on the style before returning it. Every index follows the same steps.
 * SetStyleEntry prepares styleEntry through ref with a theme font, a font color and a modifier.
 * Optional line properties, a fill, run formatting and text body properties are then set on that
 * entry, and it is stored in its slot. The one variable styleEntry is the only state carried from
 * block to block. Slots 5 and 6 hold the same object.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// A chart style describes the formatting of the chart.
    /// </summary>
    public partial class ChartStyle
    {
        #region default chart style settings
        /// <summary>
        /// Builds a new ChartStyle with new entry objects on every call. Nothing here caches the
        /// result, so callers that need one shared instance must keep it themselves.
        /// </summary>
        static ChartStyle CreateDefaultStyles9()
        {
            // The constructor argument 230 is the same number that appears in the partial file's
            // name.
            ChartStyle s = new ChartStyle(230);

            // The marker is set directly on the field, separately from the entry table. It is a
            // circle of size 4.
            s.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 4 };

            // The array has exactly 30 slots, and each index from 0 to 29 is assigned below.
            // Adding an entry means growing this length, or the new index write throws
            // IndexOutOfRangeException.
            StyleEntry[] entryArray = new StyleEntry[30];
            // One variable is reused for every entry. SetStyleEntry takes it by ref, so it can
            // assign a fresh object before a block sets fields. A field written before that call
            // could land on the entry already stored in the previous slot.
            StyleEntry styleEntry = null;

            // Index 0
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Index 0 is the only 9-point entry that forces all-caps text. Index 24 sets its
            // capitalization back to None explicitly.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200,
                Capitalization = TextCaps.All
            };
            // Index 0 gets no ApplyLineProperties call, so its shape properties are left as
            // SetStyleEntry prepared them.
            entryArray[0] = styleEntry;

            // Index 1
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // ApplyLineProperties takes the shape properties by ref and may replace them. Any fill
            // on the same entry is therefore assigned after this call, as at index 2, so it is not
            // set on a discarded object.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Index 1 is the only entry that sets Bold explicitly, and here it sets it to false.
            // Its spacing and baseline values recur at indexes 24 and 28.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Bold = false,
                Kerning = 1200,
                Spacing = 20,
                Baseline = 0d
            };
            entryArray[1] = styleEntry;

            // Index 2
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoLineOverride);
            // Index 2 is the only entry created with StyleEntryModifier.AllowNoLineOverride. Every
            // other entry passes None.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // A Light1 solid fill over a Dark1 line with the same transforms as index 1. Indexes 4
            // and 27 repeat the Light1 fill, each with its own line transforms.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entryArray[2] = styleEntry;

            // Index 3
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // Index 3 creates its body properties with only the vertical anchor set. All other
            // body settings keep the TextBodyProperties defaults.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entryArray[3] = styleEntry;

            // Index 4
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // Index 4 is the only entry that spells out its body properties field by field.
            // Indexes 19 and 24 call CreateTextBodyProperties instead.
            styleEntry._bodyPr = new TextBodyProperties();
            styleEntry._bodyPr.Rotation = 0d;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // The left and right insets (3.84) are twice the top and bottom insets (1.92).
            styleEntry._bodyPr.InsetLeft = 3.84d;
            styleEntry._bodyPr.InsetTop = 1.92d;
            styleEntry._bodyPr.InsetRight = 3.84d;
            styleEntry._bodyPr.InsetBottom = 1.92d;
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            entryArray[4] = styleEntry;

            // Index 5 and 6
            SetStyleEntry(ref styleEntry, 0, 2, 1, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Indexes 5/6, 7, 8, 9 and 25 replace the line-reference color with
            // CreateStyleColor(-1) and draw lines in PhColor rather than Dark1. Indexes 5/6 and 8
            // also replace the fill-reference color.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The last argument, 0.95, is non-null only in this call. Every other
            // ApplyLineProperties call in the method passes null there.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            // Both slots get one reference, not two copies. StyleEntry is a reference type here,
            // since the variable starts as null, so a later change through either slot shows in
            // both.
            entryArray[6] = entryArray[5] = styleEntry;

            // Index 7
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Index 7 uses the widest line width in the method, 22225.0, against 9525.0 elsewhere,
            // with a flat cap instead of a round one.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 22225.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entryArray[7] = styleEntry;

            // Index 8
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The width and cap are the same as at indexes 5/6, but index 8 also gets a PhColor
            // solid fill.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill color comes from CreateThemeSchemeColor, while other fills use
            // SchemeColor.CreateThemeColor or CreateThemeColorWithTransforms.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
            entryArray[8] = styleEntry;

            // Index 9
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Index 9 passes null for line style and pen alignment, keeping only the width, a flat
            // cap and a round join.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entryArray[9] = styleEntry;

            // Index 10
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entryArray[10] = styleEntry;

            // Index 11
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Indexes 11, 13 and 27 share these line transforms (0.65, 0.35). Index 11 adds a
            // darker fill built from 0.75 and 0.25.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            // The fill is written through a local variable that receives the shape properties only
            // after ApplyLineProperties has returned.
            GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr = styleEntry._spPr;
            SchemeColor sc = CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null);
            spPr._fill = new SolidColorBrush(sc);
            entryArray[11] = styleEntry;

            // Index 12
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Index 12 is the only ApplyLineProperties call with a non-null fourth argument, 0.33.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.35, 0.65, 0.33, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entryArray[12] = styleEntry;

            // Index 13
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entryArray[13] = styleEntry;

            // Index 14
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Indexes 14, 21 and 29 are built with identical SetStyleEntry arguments and nothing
            // else. Each is still a separate entry, unlike slots 5 and 6.
            entryArray[14] = styleEntry;

            // Index 15
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Indexes 15 and 16 set line colors without a width. Only the two numeric transform
            // arguments differ (0.15/0.85 versus 0.05/0.95).
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);
            entryArray[15] = styleEntry;

            // Index 16
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.05, 0.95, null, null, null, null, null, null, null, null, null, null, null);
            entryArray[16] = styleEntry;

            // Index 17
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entryArray[17] = styleEntry;

            // Index 18
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Index 18 repeats index 17's call exactly, but it gets its own entry from
            // SetStyleEntry.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, null, null, null, null, null);
            entryArray[18] = styleEntry;

            // Index 19
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            // Index 19 has the same run formatting as index 3, but its body properties come from
            // CreateTextBodyProperties.
            styleEntry._bodyPr = CreateTextBodyProperties();
            entryArray[19] = styleEntry;

            // Index 20
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // Index 20 does not call ApplyLineProperties. It builds new shape properties,
            // constructed with false, whose only setting made here is a gradient fill.
            styleEntry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            GradientBrush gb = new GradientBrush();
            // The first stop in the array has position 100000 and the second has 0, so array order
            // runs opposite to position order.
            gb.GradientStops = new SchemeGradientStop[2];
            gb.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.95, null, null, null, null, null), 100000);
            gb.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), 0);
            gb.Scaled = false;
            // The angle is 90 and Scaled is false. Both are set on the brush before it is assigned
            // as the fill.
            gb.Angle = 90d;
            styleEntry._spPr._fill = gb;

            entryArray[20] = styleEntry;

            // Index 21
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entryArray[21] = styleEntry;

            // Index 22
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entryArray[22] = styleEntry;

            // Index 23
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Index 23 is the only entry with a dash style (DashStyle.Dash). Its other line
            // arguments match index 17.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, null, null, null, null, DashStyle.Dash, null, null, null, null);
            entryArray[23] = styleEntry;

            // Index 24
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Index 24 is the only 14-point entry, with font color transforms of 0.5 and 0.5
            // instead of 0.65 and 0.35.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 14d,
                Kerning = 1200
            };
            styleEntry._bodyPr = CreateTextBodyProperties();
            // These changes after the object initializer work on the same TextFormat. Moving them
            // into the initializer would give the same result, because CreateTextBodyProperties
            // touches only _bodyPr.
            styleEntry._defRPr.Spacing = 20;
            styleEntry._defRPr.Baseline = 0d;
            styleEntry._defRPr.Capitalization = TextCaps.None;
            entryArray[24] = styleEntry;

            // Index 25
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Index 25 sets only width and a flat cap. Its join, style and alignment stay null,
            // unlike index 9, which also sets a round join.
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Flat, null, null, null, null, null, null, null, null);
            entryArray[25] = styleEntry;

            // Index 26
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200
            };
            entryArray[26] = styleEntry;

            // Index 27
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref styleEntry._spPr,
                SchemeThemeColors.Dark1, 0.65, 0.35, null, 9525.0, null, null, null, null, null, null, null, null, null);
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entryArray[27] = styleEntry;

            // Index 28
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Index 28 matches index 1's run formatting except that it omits the explicit Bold
            // setting. It also has no line properties.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9d,
                Kerning = 1200,
                Spacing = 20,
                Baseline = 0d
            };
            entryArray[28] = styleEntry;

            // Index 29
            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entryArray[29] = styleEntry;

            // The table is attached only once every slot is filled, so the style never exposes a
            // partly built array.
            s.styleEntries = entryArray;

            return s;
        }
        #endregion // default chart style settings
    }
}
