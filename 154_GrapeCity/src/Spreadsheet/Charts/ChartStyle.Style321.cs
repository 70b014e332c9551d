/*
 * Builds chart style 321 and returns it. The style holds a table of thirty entries and a default
 * circle marker of size 6. One working variable, m, is passed by reference to SetStyleEntry, which
 * seeds an entry with a font, a text color and a modifier. That same entry then gets line settings
 * through ApplyLineProperties, fills, text run formats or body properties, and is stored at its
 * index. In each block, SetStyleEntry must run first so that m refers to an entry before its
 * fields are written. The finished array is attached to the new instance at the end.
 */
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call creates a new ChartStyle and a new entry array; the method keeps no cache of
        /// its own.
        /// </summary>
        private static ChartStyle CreateDefaultStyles32()
        {
            ChartStyle s_default = new ChartStyle(321);
            // The marker default is set on the style instance itself, apart from the entry table.
            s_default.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 6 };
            StyleEntry m;
            // Thirty slots, indices 0 through 29, and every slot is filled below. Slots 5 and 6
            // hold one shared object, and so do slots 20 and 21.
            StyleEntry[] entries = new StyleEntry[30];
            m = null;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 0 differs from entries 1, 10 and 22 in its text run: all caps and bold at size
            // 9, where those use plain size 9.
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.All, Bold = true };
            entries[0] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // The width argument, 12700, is one point in DrawingML's English Metric Units. Entries
            // below that pass 0.75f * 12700 get 9525, three quarters of this width.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 12700,
                 LineCap.Flat,
                 LineStyle.Single,
                 PenAlignment.Center,
                 LineJoin.Round,
                 null, null, null, null, null);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 2 gets a fresh shape-properties object, and the gradient below becomes its
            // fill.
            m._spPr = new ShapeProperties(false);
            GradientBrush fillGradient = new GradientBrush();
            fillGradient.TileFlipMode = TileFlipMode.None;
            fillGradient.RotateWithShape = true;
            // Two stops at positions 0 and 100000, the two ends of the gradient. Both are derived
            // from Dark1, with the transform pairs 0.65/0.35 and 0.85/0.15.
            fillGradient.GradientStops = new SchemeGradientStop[2];
            fillGradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0);
            fillGradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15, null, null, null, null), 100000);
            // Circle path shading uses a fill-to rectangle inset 50000 on each side. In
            // DrawingML's thousandths-of-a-percent units that is 50% from every edge, which puts
            // the focus at the center.
            fillGradient.PathShadeType = PathShadeType.Circle;
            fillGradient.FillToRect = new Rectangle(50000d, 50000d, 50000d, 50000d);
            m._spPr._fill = fillGradient;
            m._defRPr = new TextFormat(true) { FontSize = 10, Kerning = 1200 };
            entries[2] = m;
            // Entry 3 sets only a text color and a size 9 run format, with no line or fill.
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.15, 0.85, null, null, null, null), StyleEntryModifier.None);
            // Entry 4 pairs a Dark1-derived solid fill with a Light1-derived text color. It is the
            // only entry that also gets text body properties.
            m._spPr = new ShapeProperties(false);
            m._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // bodyPr and m._bodyPr are the same object, so every property set below lands on the
            // stored entry.
            TextBodyProperties bodyPr = m._bodyPr = new TextBodyProperties();
            bodyPr.Rotation = 0d;
            bodyPr.SpaceFirstLastParagraph = true;
            bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            bodyPr.VerticalText = TextOrientation.Horizontal;
            bodyPr.WrapText = true;
            // The left and right insets are twice the top and bottom ones (3.84 against 1.92), so
            // the box is symmetric on each axis.
            bodyPr.InsetLeft = 3.84;
            bodyPr.InsetTop = 1.92;
            bodyPr.InsetRight = 3.84;
            bodyPr.InsetBottom = 1.92;
            bodyPr.AnchorAlignment = VerticalAlignment.Center;
            bodyPr.AnchorCentered = true;
            bodyPr.AutoFit = global::ChartDefaults.Rect;
            entries[4] = m;
            // Entries 5 to 9 pass 3, 3 where the others pass 0, 0, and then give a style color of
            // -1 to their fill or line reference. Because those colors are written directly, the
            // references must already exist after SetStyleEntry.
            SetStyleEntry(ref m, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            m._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one object in both slots, so a later change made
            // through entries[5] also shows in entries[6].
            entries[5] = entries[6] = m;
            SetStyleEntry(ref m, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            m._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 2.75f * 12700 = 34925, the widest line in this style. PhColor is passed here
            // where most entries pass Light1.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.PhColor,
                 null,
                 null,
                 null,
                 2.75f * 12700,
                 LineCap.Flat,
                 null,
                 null,
                 LineJoin.Round,
                 null, null, null, null, null);
            entries[7] = m;
            SetStyleEntry(ref m, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Entry 8 sets both the line and the fill reference colors, while entries 7 and 9 set
            // only the line one.
            m._lnRef._color = SchemeColor.CreateStyleColor(-1);
            m._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 0.75f * 12700 = 9525. No cap is given here, unlike entries 7 and 9, which pass
            // LineCap.Flat.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.PhColor,
                 null,
                 null,
                 null,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 LineJoin.Round,
                 null, null, null, null, null);
            entries[8] = m;
            SetStyleEntry(ref m, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            m._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.PhColor,
                 null,
                 null,
                 null,
                 0.75f * 12700,
                 LineCap.Flat,
                 null,
                 null,
                 LineJoin.Round,
                 null, null, null, null, null);
            entries[9] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Entries 10 through 18 vary only their line settings: a dot dash in 12 and 17, a
            // fourth argument of 0.54, 0.1, 0.05 or null, and whether cap, style, alignment and
            // join are given.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 null,
                 null, null, null, null, null);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 null,
                 null, null, null, null, null);
            // The fill is written after ApplyLineProperties because that call fills in m._spPr
            // through its ref parameter. The fill then goes onto that same properties object.
            m._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 null,
                 DashStyle.Dot, null, null, null, null);
            entries[12] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Entry 13 passes null as the fourth argument but gives cap, style, alignment and join
            // explicitly.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 null,
                 0.75f * 12700,
                 LineCap.Flat,
                 LineStyle.Single,
                 PenAlignment.Center,
                 LineJoin.Round,
                 null, null, null, null, null);
            entries[13] = m;
            // Entry 14 keeps only what SetStyleEntry supplies.
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[14] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Entry 15 uses 0.1 as the fourth argument, against 0.54 in most line entries.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.1,
                 0.75f * 12700,
                 LineCap.Flat,
                 LineStyle.Single,
                 PenAlignment.Center,
                 LineJoin.Round,
                 null, null, null, null, null);
            entries[15] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Entry 16 passes null for the width and 0.05 as the fourth argument, so this call
            // supplies only the color and those two values.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.05,
                 null,
                 null,
                 null,
                 null,
                 null,
                 null, null, null, null, null);
            entries[16] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 null,
                 DashStyle.Dot, null, null, null, null);
            entries[17] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 null,
                 null, null, null, null, null);
            entries[18] = m;
            // Entry 19 has the same text color and size 9 run as entry 26, with no line.
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // The same sharing as slots 5 and 6: both indices refer to one object.
            entries[20] = entries[21] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 22 repeats entry 1's line settings at full width, 12700.
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 12700,
                 LineCap.Flat,
                 LineStyle.Single,
                 PenAlignment.Center,
                 LineJoin.Round,
                 null, null, null, null, null);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 LineCap.Flat,
                 LineStyle.Single,
                 PenAlignment.Center,
                 LineJoin.Round,
                 null, null, null, null, null);
            entries[23] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 has the largest text: size 14, bold, with caps explicitly None and a
            // baseline of 0.
            m._defRPr = new TextFormat(true) { FontSize = 14, Bold = true, Kerning = 1200, Capitalization = TextCaps.None, Baseline = 0 };
            entries[24] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Entry 25 sets only the line reference color and then draws a PhColor line at 2.0f *
            // 12700 = 25400, with 0.5 as the fourth argument.
            m._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.PhColor,
                 null,
                 null,
                 0.5,
                 2.0f * 12700,
                 LineCap.Flat,
                 null,
                 null,
                 null,
                 null, null, null, null, null);
            entries[25] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85, null, null, null, null, null), StyleEntryModifier.None);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            ApplyLineProperties(ref m._spPr,
                 SchemeThemeColors.Light1,
                 0.95,
                 null,
                 0.54,
                 0.75f * 12700,
                 null,
                 null,
                 null,
                 null,
                 null, null, null, null, null);
            // Entry 27 adds a solid Light1 fill on top of its line.
            m._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = m;
            // Entry 28's text color uses 0.75, where the other derived text colors use 0.85.
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.75, null, null, null, null, null), StyleEntryModifier.None);
            m._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = m;
            SetStyleEntry(ref m, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            entries[29] = m;
            // The array is attached only after all thirty slots are filled.
            s_default.styleEntries = entries;
            return s_default;
        }
    }
}
