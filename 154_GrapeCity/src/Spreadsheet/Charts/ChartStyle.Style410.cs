/*
 * Builds the chart style with id 410 in one static factory: a ChartStyle with a circle default
 * marker and a table of 30 StyleEntry objects, each built by a fixed recipe. For each slot,
 * SetStyleEntry receives the shared local s by reference together with a theme font, a text color
 * and modifier flags. Optional steps then adjust s: ApplyLineProperties shapes the outline of
 * s._spPr, and direct assignments set the fill, line brush, fill or line reference color, default
 * font size or text body properties. Each finished entry is stored in its slot before s is reused,
 * and the table is attached to the style only once every slot is set.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Every slot of the 30-entry table is assigned before the table is attached to the style,
        /// so callers never see a partly filled table.
        /// </summary>
        private static ChartStyle CreateDefaultStyles4()
        {
            var style = new ChartStyle(410);
            // Series that do not set their own marker use a circle of size 5.
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle, _size = 5
            };
            // Indexes 0 to 29 are all written below, with 20 and 21 sharing one object.
            var styles = new StyleEntry[30];
            // StyleEntry is a reference type (it starts as null), so s is passed by ref so that
            // each SetStyleEntry call can hand back the entry that the following lines edit and
            // then store.
            StyleEntry s = null;
            // Used only to turn the EMU insets of entry 4 into pixels.
            var uc = UnitConverter.DefaultInternal;
            // The two transform values on theme colors here and below always sum to 1 (0.65 with
            // 0.35, 0.15 with 0.85, 0.25 with 0.75).
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // ApplyLineProperties gets s._spPr by ref and may replace it, so the fill and brush
            // below are set after it to land on the object it leaves behind.
            ApplyLineProperties(ref s._spPr, null, 0.35, 0.65, null, 19050, null, null,
                null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.65, null, null, null, null, null));
            // A null color was passed above, so the line brush is set here directly to plain
            // Background1, whatever brush ApplyLineProperties built.
            s._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            // Entries that set no _defRPr keep whatever text format SetStyleEntry gave them; most
            // that do set it use 9, entry 2 uses 10 and entry 24 uses 14.
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[0] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[1] = s;
            // Entry 2 and the shared entry 20/21 are the only ones built with both
            // AllowNoFillOverride and AllowNoLineOverride; every other entry uses None.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 10d};
            styles[2] = s;
            // Entry 4 is the only one built with explicit text body properties.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[3] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // No width is given here, unlike most other outlines, so the width is whatever
            // ApplyLineProperties uses when that argument is null.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null,
                null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            // A fresh TextBodyProperties is created so every setting below starts from that
            // object's defaults rather than from anything SetStyleEntry left.
            s._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            #region Set text body properties
            s._bodyPr.Rotation = 0d;            // Rot
            s._bodyPr.SpaceFirstLastParagraph = true;
            s._bodyPr.VerticalText = TextOrientation.Horizontal;
            s._bodyPr.WrapText = true;
            s._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            s._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            s._bodyPr.VerticalText = TextOrientation.Horizontal;
            s._bodyPr.WrapText = true;
            // Left and right insets (36576 EMUs) are twice the top and bottom ones (18288 EMUs);
            // all four go through the same unit converter.
            s._bodyPr.InsetLeft = uc.EmusToPixelsFP(36576L);
            s._bodyPr.InsetTop = uc.EmusToPixelsFP(18288L);
            s._bodyPr.InsetRight = uc.EmusToPixelsFP(36576L);
            s._bodyPr.InsetBottom = uc.EmusToPixelsFP(18288L);
            s._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            s._bodyPr.AnchorCentered = true;
            // AutoFit takes the shared ChartDefaults.Rect value rather than a value built here.
            s._bodyPr.AutoFit = ChartDefaults.Rect;
            #endregion Set text body properties
            styles[4] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entries 5, 6 and 8 pair a style color on the fill reference with a PhColor solid
            // fill; entries 7, 9 and 25 do the same for the line reference and line.
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, null, null, null, 19050, null, null,
                null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[5] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // A new ShapeProperties replaces whatever SetStyleEntry produced, so this entry has a
            // PhColor fill and no outline settings from ApplyLineProperties.
            s._spPr = new ShapeProperties(false);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[6] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Entries 7 and 9 are built by the same recipe (flat cap, round join, PhColor line at
            // width 28575), so a change to one usually belongs in both.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null,
                null, LineJoin.Round, null, null, null, null, null);
            styles[7] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            s._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Light1, null, null, null, 9525, null, null,
                null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[8] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null,
                null, LineJoin.Round, null, null, null, null, null);
            styles[9] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null,
                null, null, null, null, null, null, null);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[10] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The outline uses Text1 while the fill uses Dark1, both with the same 0.65 and 0.35
            // transforms.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null,
                null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            styles[11] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entries 12, 13, 15, 16, 17 and 18 differ only in the transform pair on the Text1
            // outline; 15 and 16 are identical.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[12] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[13] = s;
            // Entry 14 keeps exactly what SetStyleEntry produced, with no further changes.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            styles[14] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[15] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[16] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[17] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styles[18] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[19] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 hold the same object, so any later change made through either index
            // shows in both.
            styles[20] = styles[21] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single,
                PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[22] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // No color is given here, so the line brush is set just below to a fixed RGB color,
            // the only non-theme color in this style.
            ApplyLineProperties(ref s._spPr, null, null, null, null, 9525, LineCap.Round, null,
                null, LineJoin.Round, null, null, null, null, null);
            s._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(0xD9D9D9));
            styles[23] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 14d};
            styles[24] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            s._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The dash style is the only one in this table that is not solid; it goes in the
            // DashStyle position with cap Flat and no join.
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null,
                null, null, DashStyle.RoundDot, null, null, null, null);
            styles[25] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[26] = s;
            // Like entry 11 the text color is Dark1, but the fill is plain Light1 and the outline
            // is Text1 with 0.15 and 0.85.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref s._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null,
                null, null, null, null, null, null, null);
            s._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[27] = s;
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            s._defRPr = new GrapeCity.Drawing.TextFormat(true){FontSize = 9d};
            styles[28] = s;
            // Entry 29, like 14, keeps only the SetStyleEntry defaults.
            SetStyleEntry(ref s, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            styles[29] = s;
            // The table is attached by reference, so it must be complete here; entries are not
            // copied.
            style.styleEntries = styles;
            return style;
        }
    }
}
