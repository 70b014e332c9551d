/*
 * Builds one complete chart style, tagged 269, with a default circle marker of size 5 and a table
 * of thirty style entries. Each block resets the working entry through SetStyleEntry, then layers
 * line settings through ApplyLineProperties, and may add a fill, a text format or text-body
 * settings before storing the entry in its slot. Within a block the order matters: every edit
 * targets whatever SetStyleEntry left in se, so edits placed before that call would be lost or
 * land on the previous slot. The finished array is attached to the style only at the end, and the
 * style is returned.
 */
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Each call allocates a new ChartStyle and a new entry array, so callers never share one
        /// table through this method.
        /// </summary>
        static ChartStyle CreateDefaultStyles13()
        {
			ChartStyle cs = new ChartStyle(269);
			// The marker is built with an object initializer, so only symbol and size are set here
			// and other marker fields keep their constructor values.
			cs.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };
			StyleEntry[] esE = new StyleEntry[30];
			// se is only a working variable. Each block passes it by ref to SetStyleEntry and
			// edits it afterwards, so the variable's value before each call does not matter.
			StyleEntry se = null;
			// In every CreateThemeColorWithTransforms call here that passes both the second and
			// third values, they add up to 1, for example 0.65 and 0.35, or 0.25 and 0.75.
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 0 gets a 10-point text format. Most other text-bearing slots use 9, and slot 24
			// uses 14.
			se._defRPr = new TextFormat(true) {FontSize = 10f, Kerning = 1200};
			esE[0] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// _spPr is passed by ref, so the helper may create or replace the shape properties.
			// That is why any fill, as at slot 2, is assigned after this call rather than before
			// it.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[1] = se;
			// Unlike most slots, this entry carries both override flags combined with a bitwise
			// OR. Slots 20 and 21 use the same pair.
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			// The background fill is set after the line call, so it lands on the shape properties
			// object that the line call produced.
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
			se._defRPr = new TextFormat(true) {FontSize = 10f, Kerning = 1200};
			esE[2] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[3] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Here only colour and the two transform values are given. Width, cap, style,
			// alignment and join are left null, unlike the 9525-width calls elsewhere.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			// Slot 4 is the only entry in this table that gets text-body properties. Its other
			// slots never touch _bodyPr.
			se._bodyPr = new TextBodyProperties();
			se._bodyPr.Rotation = 0;
			se._bodyPr.SpaceFirstLastParagraph = true;
			se._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			se._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
			se._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			se._bodyPr.WrapText = true;
			// The left and right insets of 3.84 are twice the top and bottom insets of 1.92, so
			// text sits further from the sides than from the top and bottom.
			se._bodyPr.InsetLeft = 3.84;
			se._bodyPr.InsetTop = 1.92;
			se._bodyPr.InsetRight = 3.84;
			se._bodyPr.InsetBottom = 1.92;
			se._bodyPr.AnchorAlignment = VerticalAlignment.Center;
			se._bodyPr.AnchorCentered = true;
			se._bodyPr.AutoFit = global::ChartDefaults.Rect;
			esE[4] = se;
			SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Style colour -1 is written into the fill reference of slots 5 and 6 and 8. The same
			// value goes into the line reference of slots 7, 8, 9 and 25.
			se._fillRef._color = SchemeColor.CreateStyleColor(-1);
			// A fresh ShapeProperties replaces whatever SetStyleEntry left, so this slot's fill is
			// the only shape setting it carries.
			se._spPr = new ShapeProperties(false);
			se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null));
			// Slots 5 and 6 hold the same instance. Mutating one later changes the other.
			esE[5] = esE[6] = se;
			SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// The width 19050 is twice the 9525 used by most other entries. The colour transform
			// is supplied only in the fourth argument position, as 0.5.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 19050, (GrapeCity.Drawing.LineCap?)0, null, null, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[7] = se;
			SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			se._fillRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
			// Slot 8 gets both a line and a solid fill in the same PhColor, plus style-colour
			// references on both line and fill.
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
			esE[8] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, (GrapeCity.Drawing.LineCap?)0, null, null, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[9] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			// Brush.Empty is set after the line call, so this slot keeps its outline but gets an
			// empty fill. Swapping the two steps could let the line call override it.
			se._spPr._fill = GrapeCity.Drawing.Brush.Empty;
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[10] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			// The fill uses Dark1 with a 0.75/0.25 pair while the outline uses Text1 with
			// 0.65/0.35, so the fill and the outline can differ in tone.
			se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
			esE[11] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[12] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[13] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// CreateNoFillShapeProperties replaces the entire shape properties object. Any line or
			// fill that SetStyleEntry set for this slot is discarded.
			se._spPr = CreateNoFillShapeProperties();
			esE[14] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[15] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slots 12 to 18 differ only in the transform pair passed to the line call, ranging
			// from 0.05/0.95 to 0.65/0.35, plus the no-fill replacement at slot 14.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[16] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[17] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[18] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[19] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
			// Slots 20 and 21 share one instance that gets only the override flags, with no line,
			// fill or text edits.
			esE[20] = esE[21] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[22] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			esE[23] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 24 is the only format that sets Bold, Spacing and Baseline explicitly, along
			// with the largest size, 14.
			se._defRPr = new TextFormat(true) {FontSize = 14f, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0d};
			esE[24] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			se._lnRef._color = SchemeColor.CreateStyleColor(-1);
			// Dash style 8 is passed in the dash position while the cap is 0 and the join is left
			// null. The width is again 19050.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, (GrapeCity.Drawing.LineCap?)0, null, null, null, (GrapeCity.Drawing.DashStyle?)8, null, null, null, null);
			esE[25] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[26] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			// Slot 27 pairs a Text1 outline with a Light1 solid fill set after the line call, as
			// in slot 4.
			se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
			esE[27] = se;
			SetStyleEntry(ref se, 0, 0, 0, (ThemeFont)2, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
			// Slot 28 has a line but no fill assignment, so its fill is whatever SetStyleEntry and
			// ApplyLineProperties leave.
			ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, 9525, (GrapeCity.Drawing.LineCap?)2, (GrapeCity.Drawing.LineStyle?)0, (GrapeCity.Drawing.PenAlignment?)0, (GrapeCity.Drawing.LineJoin?)1, null, null, null, null, null);
			se._defRPr = new TextFormat(true) {FontSize = 9f, Kerning = 1200};
			esE[28] = se;
			SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
			// Slot 29 repeats slot 14: the whole shape properties object is replaced with the
			// no-fill version.
			se._spPr = CreateNoFillShapeProperties();
			esE[29] = se;
			// Every index from 0 to 29 has been assigned by this point. A new slot added without
			// an assignment would leave a null in the table.
			cs.styleEntries = esE;
			return cs;
        }
    }
}
