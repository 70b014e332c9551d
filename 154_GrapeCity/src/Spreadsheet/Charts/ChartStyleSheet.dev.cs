/*
 * Builds one predefined chart style. The result is a ChartStyle with a circle default marker and a
 * thirty-slot array of style entries, filled by index in a fixed order and attached to the style
 * only at the end. Each slot follows the same recipe. SetStyleEntry is handed the shared local by
 * ref together with a font, a text color and modifier flags. Optional steps then add line
 * properties through ApplyLineProperties, a solid or gradient fill, reference colors, text run
 * defaults or text body properties before the entry is stored. All arguments are constants written
 * in place, and two pairs of slots hold one shared entry object.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

#pragma warning disable CA1035
#pragma warning disable CA1050
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// A new ChartStyle is made on each call, and the entries array is assigned to
        /// style.styleEntries only after all thirty slots are set, so the returned style is never
        /// partly filled.
        /// </summary>
        private static ChartStyle CreateDefaultStyle18()
        {
            ChartStyle style = new ChartStyle(210);
            // Markers default to a circle of size 6; none of the entries below carries marker data
            // of its own.
            style.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle, _size = 6
            };
            // Indices 0 to 29 are each written exactly once below, with slots 5 and 6 and slots 20
            // and 21 set by chained assignments, so no slot is left null.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null, which is what the first SetStyleEntry call receives through its ref
            // parameter; the same local then carries each entry from its SetStyleEntry call until
            // it is stored.
            StyleEntry entry = null;
            // Reused for two gradient fills (slots 5 and 6 together, and slot 8) and two gradient
            // line brushes (slots 15 and 16); each use gets a new GradientBrush.
            GradientBrush gradient;

            // Slot 0 is text only, with no line or fill, and adds all-caps to the 9-point size
            // used by most text slots. Wherever CreateThemeColorWithTransforms gets its first two
            // numbers in this method, the pair adds up to one, as 0.65 and 0.35 do here; the last
            // four arguments stay null throughout.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200, Capitalization = TextCaps.All
            };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // ApplyLineProperties takes the entry's _spPr field by ref, so it may store a new
            // properties object there. The two fractions after its color also add up to one in
            // every call that gives them. Every call passes a width of 9525 except slot 7's.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[1] = entry;

            // Slot 2 alone combines a line, a Background1 solid fill and the two override flags;
            // slots 20 and 21 use the same flags with nothing else.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is written after ApplyLineProperties, onto the object that call left in
            // _spPr; putting this line first could lose the fill if the call stores a new object.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);
            // Slot 4 applies no line, so a ShapeProperties object is created here to hold the
            // solid fill set on the next line.
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            // Slot 4 is the only entry with body properties: text is unrotated, horizontal,
            // wrapped, clipped in both directions and anchored at the vertical center.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets (3.84) are exactly twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            // AnchorCentered is nullable, so it is set explicitly to true rather than left unset.
            entry._bodyPr.AnchorCentered = new bool?(true);
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The fill reference takes style color -1 here, as slot 8's does; the explicit
            // gradient built below is then placed in _spPr's fill.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false);
            // Four stops are built from PhColor. The stop at position 0 uses the plain theme
            // color, and the other three apply transforms. Rotation with the shape and a fixed
            // 90-degree angle (Scaled false) are set the same way in slot 8's gradient.
            gradient = new GradientBrush();
            gradient.TileFlipMode = TileFlipMode.None;
            gradient.RotateWithShape = true;
            gradient.GradientStops = new SchemeGradientStop[4];
            gradient.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 75000);
            gradient.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
            gradient.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
            gradient.Scaled = false;
            gradient.Angle = 90.0;
            entry._spPr._fill = gradient;
            // The chained assignment stores one object in both slots, so any later edit to
            // entries[5] also shows in entries[6]; separate SetStyleEntry blocks would be needed
            // for them to differ.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 draws the only thick line (28575 against 9525 elsewhere), with round caps and
            // joins, and leaves dash style and pen alignment null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 8 sets both reference colors and pairs a thin PhColor line with its own
            // gradient fill. It is the only call here that passes a value (0.95) as the last
            // argument of ApplyLineProperties.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            gradient = new GradientBrush();
            gradient.TileFlipMode = TileFlipMode.None;
            gradient.RotateWithShape = true;
            gradient.GradientStops = new SchemeGradientStop[4];
            gradient.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 0.75);
            gradient.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
            gradient.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
            gradient.Scaled = false;
            gradient.Angle = 90.0;
            entry._spPr._fill = gradient;
            entries[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 matches slot 7's setup except for the thinner 9525 width; slot 25 repeats it
            // again without a join setting.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 10 pairs text defaults with a Text1 line that leaves cap, dash style, alignment
            // and join null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            // Slot 11 adds a solid fill from a transformed Dark1 color; slot 27 uses the same line
            // with a plain Light1 fill instead.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 14 keeps only what SetStyleEntry gives it, as slot 29 does at the end.
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 15 and 16 run identical code but get separate entry and brush objects. The
            // line color is passed as null, and a two-stop Text1 gradient becomes the line's
            // brush. TileFlipMode and RotateWithShape are left at the GradientBrush defaults here.
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            // The first stop sits at position 100000 and the second at 0, so the stops are listed
            // from the far end back to the start.
            gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null), 100000);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.25, 0.75, null, null, null, null), 0);
            gradient.Scaled = false;
            gradient.Angle = 90.0;
            // The gradient replaces the line's brush, not the shape fill, so only the stroke is
            // shaded.
            entry._spPr._lineProperties.Brush = gradient;
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, null, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gradient = new GradientBrush();
            gradient.GradientStops = new SchemeGradientStop[2];
            gradient.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null), 100000);
            gradient.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.25, 0.75, null, null, null, null), 0);
            gradient.Scaled = false;
            gradient.Angle = 90.0;
            entry._spPr._lineProperties.Brush = gradient;
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Both slots share one object that holds only the SetStyleEntry values and the two
            // override flags.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 22 spells out both line ends as no arrowhead, narrow and short, so the line
            // ends are stored explicitly instead of left unset.
            entry._spPr._lineProperties.LineEndHead = new CustomLineEnd
            {
                Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short
            };
            entry._spPr._lineProperties.LineEndTail = new CustomLineEnd
            {
                Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short
            };
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 holds the only large text: 18 points, bold, all-caps, with Spacing 50 and
            // Baseline 0. Every other text slot uses 9 points.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 18.0, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 50, Baseline = 0.0
            };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // As in slots 7 and 9, the line reference takes style color -1 while
            // ApplyLineProperties supplies an explicit PhColor line.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9.0, Kerning = 1200
            };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;
            // The array is attached only after every slot is filled, and the finished style is
            // returned to the caller.
            style.styleEntries = entries;
            return style;
        }
    }
}
#pragma warning restore CA1050
#pragma warning restore CA1035
