/*
 * Builds chart style 223 as a fixed table of thirty style entries plus a default marker, and
 * returns it as a new ChartStyle. Every slot follows the same pattern: the shared local `entry` is
 * passed by ref to SetStyleEntry with a font, a text color and modifier flags. Line, fill,
 * text-format or text-body settings are then layered onto that entry's fields, and the entry is
 * stored at its index. Because one local is reused for every slot, a block's changes must come
 * before the next SetStyleEntry call, or they land on whatever `entry` refers to then. The array
 * is attached to the style only at the very end.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory with no inputs: the same style is built from hard-coded values each time
        /// it runs, and nothing outside the returned object is touched.
        /// </summary>
        private static ChartStyle BuildDefaultStyles20()
        {
            // The number passed here is the style's identifier; the entries below are what make
            // this style differ from the other default styles.
            var style = new ChartStyle(223);
            // The size is fixed at thirty, and every index from 0 through 29 is assigned below, so
            // no slot is left null when the array is attached.
            var entries = new StyleEntry[30];
            // Starts as null and is passed by ref, so SetStyleEntry can replace the reference
            // before each slot is configured.
            StyleEntry entry = null;

            // Across this method, where CreateThemeColorWithTransforms gets both its second and
            // third arguments, the pair always sums to 1 (0.65 and 0.35 here, 0.15 and 0.85
            // below).
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 0 is one of only two slots that set all-caps text; most text slots share size 9
            // with kerning 1200 and differ only in color or shape settings.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Capitalization = TextCaps.All };
            entries[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The width 19050 is twice the 9525 used by most other line slots, so this slot draws
            // a heavier line than the others.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Both line ends get an explicit end with no arrowhead instead of being left unset, so
            // width and length values are present even though nothing is drawn. This dereferences
            // _lineProperties, so the ApplyLineProperties call above must leave it set.
            entry._spPr._lineProperties.LineEndHead = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
            entry._spPr._lineProperties.LineEndTail = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[1] = entry;

            // Slots 2, 20 and 21 are the only ones built with both AllowNoFillOverride and
            // AllowNoLineOverride; every other slot passes None.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is set after ApplyLineProperties, which must leave _spPr non-null for this
            // assignment to work. Slot 2 ends up with a Text1-based outline and a Background1
            // solid fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[3] = entry;

            // Unlike most slots, the text color here is Background1, which contrasts with the
            // Text1-derived fill set just below.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);
            // A fresh ShapeProperties replaces any value SetStyleEntry may have left, so this
            // slot's shape holds only the fill assigned next.
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // The text body comes from the shared default, and then only AutoFit is changed on it.
            entry._bodyPr = CreateDefaultTextBody();
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // The fill reference takes a style color built from -1, while the gradient below is
            // built entirely from PhColor. Slots 7, 8 and 25 use the same -1 style color on their
            // line or fill references.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            var gradFill = new GradientBrush();
            gradFill.TileFlipMode = TileFlipMode.None;
            gradFill.RotateWithShape = true;
            // The four stops are given positions 0, 75000, 51000 and 100000 in array order, and
            // the stops at positions 0 and 100000 both come from PhColor.
            gradFill.GradientStops = new SchemeGradientStop[4];
            gradFill.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
            gradFill.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null), 75000);
            gradFill.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 51000);
            gradFill.GradientStops[3] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0.15, null, null, null), 100000);
            // Angle 180 together with Scaled true fixes the gradient's direction; slot 8 below
            // uses a path shade instead, so it sets no angle.
            gradFill.Angle = 180;
            gradFill.Scaled = true;
            // _spPr is replaced by CreateSpPr before the fill is assigned, so the gradient must be
            // set after this call, not before, or it would be discarded.
            entry._spPr = CreateSpPr();
            entry._spPr._fill = gradFill;
            // Slots 5 and 6 hold the same object, so any later change through either index affects
            // both.
            entries[5] = entries[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Width 28575 is three times 9525, and the cap, style and alignment arguments differ
            // from the rounded single-line slots: cap is Flat, style and alignment are passed as
            // null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // This is the only ApplyLineProperties call in this method that passes a value for the
            // final parameter; every other call leaves it null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, 0.95);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The local gradFill is reassigned to a new brush, so the brush already stored in
            // slots 5 and 6 is left unchanged.
            gradFill = new GradientBrush();
            gradFill.TileFlipMode = TileFlipMode.None;
            gradFill.RotateWithShape = true;
            gradFill.GradientStops = new SchemeGradientStop[3];
            gradFill.GradientStops[0] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 0);
            gradFill.GradientStops[1] = new SchemeGradientStop(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor), 46000);
            gradFill.GradientStops[2] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2, 0.8, 0, null, null, null), 100000);
            // A Circle path shade is used here instead of an angle, with the FillToRect below
            // setting where the path starts; no Angle is assigned to this brush.
            gradFill.PathShadeType = PathShadeType.Circle;
            gradFill.FillToRect = new Rectangle(50000, -80000, 50000, 180000);
            // Assigning the fill after ApplyLineProperties keeps the line settings and adds the
            // gradient fill to the same shape properties.
            entry._spPr._fill = gradFill;
            entries[8] = entry;
            // The default marker belongs to the style itself, not to any entry, so its position
            // among the slot blocks has no effect on the entries.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only a Text1-based color and width 9525 are given; the cap, style, alignment and
            // join arguments stay null, unlike slot 1's rounded line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            // The fill uses Dark1 with a 0.75 and 0.25 transform pair while the outline uses Text1
            // with 0.65 and 0.35, so fill and line are built from different base colors.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entries[13] = entry;

            // Slot 14 keeps only what SetStyleEntry sets; no line, fill or text format is added.
            // Slot 29 is built the same way.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // This gradient becomes the line brush, not the shape fill, and replaces the solid
            // Text1 line color passed to ApplyLineProperties just above.
            gradFill = new GradientBrush();
            gradFill.GradientStops = new SchemeGradientStop[2];
            // The stops are given in descending position order, 99000 then 0, and Scaled is never
            // set on this brush, while slot 16 sets it to false.
            gradFill.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.25, 0.75, null, null, null, null), 99000);
            gradFill.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null), 0);
            gradFill.Angle = 90;
            // This dereferences _lineProperties, so the preceding ApplyLineProperties call must
            // leave it set.
            entry._spPr._lineProperties.Brush = gradFill;
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, null, null, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            gradFill = new GradientBrush();
            gradFill.GradientStops = new SchemeGradientStop[2];
            // Same structure as slot 15, but with stops at 100000 and 0, lighter transform pairs
            // (0.15 and 0.85, then 0.05 and 0.95), and Scaled set to false.
            gradFill.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null), 100000);
            gradFill.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.05, 0.95, null, null, null, null), 0);
            gradFill.Angle = 90;
            gradFill.Scaled = false;
            entry._spPr._lineProperties.Brush = gradFill;
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, null, null, null, null, null, null);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 share one object carrying only the two override modifiers, so a
            // change made through either index shows up in both.
            entries[20] = entries[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 22 repeats slot 1's line setup, including the explicit no-arrowhead ends, but
            // with width 9525 instead of 19050.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._lineProperties.LineEndHead = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
            entry._spPr._lineProperties.LineEndTail = new CustomLineEnd() { Type = ArrowheadStyle.None, Width = ArrowheadWidth.Narrow, Length = ArrowheadLength.Short };
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Join is the only optional line argument given here; cap, style and alignment stay
            // null.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            entries[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only slot with larger, bold text: size 18, all caps, spacing 50 and
            // baseline 0, next to the size 9 used elsewhere.
            entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 50, Baseline = 0 };
            entries[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Flat cap with a null join, which distinguishes this slot from slot 9; both take
            // their line color from PhColor.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, null, null, null, null, null, null);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, null, null, null, null, null, null, null, null, null);
            // The fill uses Light1, while slot 11 pairs the same outline with a Dark1-based fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            entries[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entries[29] = entry;

            // The array is attached only after all thirty slots are assigned, so the returned
            // style never exposes a partly filled table.
            style.styleEntries = entries;
            return style;
        }
    }
}
