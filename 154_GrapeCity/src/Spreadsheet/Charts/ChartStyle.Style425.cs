/*
 * Builds one preset chart style, numbered 425, and returns it with a circle marker of size 4 and a
 * table of 30 style entries. The method fills a single local entry and stores it into the array
 * once per index. Each time, SetStyleEntry starts the entry with the minor theme font and a font
 * colour. ApplyLineProperties then writes line settings into the entry's _spPr through a ref.
 * Direct field writes add fills, text formats, text body settings and modifier flags before the
 * entry is stored. Every index from 0 to 29 gets a value before the array is attached to the style
 * and returned.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        private static ChartStyle CreateDefaultStyles6()
        {
            // The number passed here is the style's identifier, and it matches the 425 in the file
            // name, so the presets in the partial class stay apart.
            ChartStyle chartStyle = new ChartStyle(425);
            // Series markers default to a circle of size 4; any marker settings a chart does not
            // give fall back to this layout.
            chartStyle.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 4
            };
            // The array has exactly 30 slots and every one is assigned below, so code that indexes
            // styleEntries can rely on 0 to 29 being present.
            var entries = new StyleEntry[30];
            // One local entry is reused for all 30 slots. Each block calls SetStyleEntry on it
            // again before setting that slot's own fields.
            var entry = default(StyleEntry);
            // Entry 0 is text only: the 0.5 and 0.5 transform of Text1 as font colour and a 9
            // point default run format. The same pair recurs for the text-bearing entries 1, 3,
            // 10, 19, 22, 24, 26 and 28.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // The line colour pair 0.15 and 0.85 sums to 1, as do the later pairs 0.35/0.65,
            // 0.65/0.35 and 0.75/0.25. Entries built from these pairs differ only in how far the
            // Text1 line colour is shifted.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[1] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // SetStyleEntry was given StyleEntryModifier.None, so this assignment replaces it.
            // Entry 2 carries both override flags together with a thin Text1 line and a
            // Background1 fill.
            entry._modifier = StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride;
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 4 passes only the colour and its 0.25/0.75 pair to ApplyLineProperties,
            // leaving width, cap, style, alignment and join as null. Its fill is Light1, while its
            // line and font colour are built from Dark1.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            // Entry 4 is the only entry that receives text body properties. The text wraps, clips
            // in both directions, stays unrotated and is anchored at the vertical centre.
            entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
            entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets, 3.84, are twice the top and bottom insets, 1.92.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entries[4] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // From here the entries draw their line from PhColor, and the line and fill references
            // get the style colour -1. Entries 5, 6, 8 and 25 repeat one or both of these
            // references.
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Unlike the neighbouring calls, this one fills the fourth slot with 0.5 and leaves
            // the two transform values null.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, 0.5, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            GrapeCity.Drawing.GradientBrush gradientBrush = new GrapeCity.Drawing.GradientBrush();
            gradientBrush.RotateWithShape = true;
            // The array holds exactly three stops, and indices 0, 1 and 2 are set below; a null
            // slot left in it would reach whatever reads the brush.
            gradientBrush.GradientStops = new GrapeCity.Drawing.SchemeGradientStop[3];
            // All three stops use the same placeholder colour, with slightly different transform
            // values and a different tint per stop. That gives a shaded version of whatever
            // colour fills the placeholder.
            GrapeCity.Core.SchemeColor schemeColor = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 1.1, null, null, null, 1.05, null);
            schemeColor.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.67));
            // Stop positions run 0, 50000 and 100000, so the middle stop sits halfway between the
            // ends. The tint rises from 0.67 to 0.73 to 0.81 across the three stops.
            gradientBrush.GradientStops[0] = new GrapeCity.Drawing.SchemeGradientStop(schemeColor, 0);
            schemeColor = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 1.05, null, null, null, 1.03, null);
            schemeColor.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.73));
            gradientBrush.GradientStops[1] = new GrapeCity.Drawing.SchemeGradientStop(schemeColor, 50000);
            schemeColor = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, 1.05, null, null, null, 1.09, null);
            schemeColor.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Tint, 0.81));
            gradientBrush.GradientStops[2] = new GrapeCity.Drawing.SchemeGradientStop(schemeColor, 100000);
            gradientBrush.Scaled = false;
            // With Angle 90 and Scaled false, the gradient runs at a fixed angle rather than one
            // derived from the shape's size, and RotateWithShape keeps it aligned when the shape
            // turns.
            gradientBrush.Angle = 90;
            entry._spPr._fill = gradientBrush;
            entries[5] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 6 is the only entry that passes a value, 0.95, in the last slot of
            // ApplyLineProperties. Its solid fill uses PhColor with every transform left null.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, 0.95);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, null, null, null));
            entries[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 7 is a line-only entry: a PhColor line three times the 9525 width used
            // elsewhere, with round caps and joins, and no fill set.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575d, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 8 replaces _spPr with a fresh one from CreateSpPr before setting the fill. The
            // PhColor fill is written first, and then ApplyLineProperties adds a Light1 line of
            // width 9525.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeSchemeColor(GrapeCity.Core.SchemeThemeColors.PhColor));
            entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Light1, null, null, null, 9525d, null, null, null, null, null, null, null, null, null);
            entries[8] = entry;
            // Entry 9 repeats entry 7's thick, round PhColor line.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 28575d, GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 11 uses the same 0.65/0.35 pair for its Text1 line and its Dark1 fill, so the
            // outline and the body get the same shift from their theme colours.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            entries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.65, 0.35, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;
            // Entry 14 only gets what SetStyleEntry supplies: no line, fill or text format is
            // added.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The width is null here because the line brush is replaced straight after. The
            // 0.15/0.85 Text1 colour gets an Alpha transform of 0.1 and is set as the line brush.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);
            GrapeCity.Core.SchemeColor schemeColor1 = CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null);
            schemeColor1.Apply(new GrapeCity.Core.ColorTransform(GrapeCity.Core.ColorTransformType.Alpha, 0.1));
            entry._spPr._lineProperties.Brush = new GrapeCity.Drawing.SolidColorBrush(schemeColor1);
            entries[16] = entry;
            // Entries 17 and 18 are single flat Text1 lines at width 9525 that differ only in
            // their transform pair: 0.75/0.25 against 0.35/0.65.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.75, 0.25, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.35, 0.65, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entries 20 and 21 get the same value. It has both override flags and no line, fill
            // or text format of its own.
            entry._modifier = StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride;
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The colour slot is null, so ApplyLineProperties sets only width, cap and join here.
            // The brush is added next from a fixed RGB value, which makes entry 23 the only line
            // in this style not tied to a theme colour.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525d, GrapeCity.Drawing.LineCap.Flat, null, null, GrapeCity.Drawing.LineJoin.Round, null, null, null, null, null);
            entry._spPr._lineProperties.Brush = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateRgbColor(14277081));
            entries[23] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 is the only text entry not at 9 points. It uses 14 points, a Spacing of 20
            // and explicitly no capitalisation.
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 14d,
                Spacing = 20,
                Capitalization = GrapeCity.Drawing.TextCaps.None
            };
            entries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
            // Entry 25 draws a round-dotted PhColor line at twice the 9525 width, with round caps.
            // Its line reference gets the style colour -1 like the other PhColor entries.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, null, null, null, 19050d, GrapeCity.Drawing.LineCap.Round, null, null, null, GrapeCity.Drawing.DashStyle.RoundDot, null, null, null, null);
            entries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Entry 27 combines a thin 0.15/0.85 Text1 line with a solid Light1 fill, and it sets
            // no text format.
            ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, 0.15, 0.85, null, 9525d, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
            entries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new GrapeCity.Drawing.TextFormat(true)
            {
                FontSize = 9d
            };
            entries[28] = entry;
            // Entry 29, like entry 14, keeps only the SetStyleEntry values, with a Dark1 font
            // colour.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // The style is complete only once the array is attached here. Returning before this
            // line would give a ChartStyle without style entries.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    }
}
