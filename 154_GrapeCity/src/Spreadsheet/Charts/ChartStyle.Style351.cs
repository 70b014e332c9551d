/*
 * Builds chart style 351 as a fixed table of thirty style entries plus a default marker, and
 * returns it as a new ChartStyle on every call. One local `entry` variable is reused for each
 * slot. For each slot, SetStyleEntry is passed `entry` by reference along with the base arguments:
 * three integers, the minor theme font, a text color and a modifier flag. Optional steps may then
 * add line properties through ApplyLineProperties, a shape fill, default run formatting or text
 * body settings. Each slot is stored in the array only after its own settings are complete. The
 * array is attached to the style only once all slots from 0 to 29 are filled, so no slot is left
 * null.
 */
using System.Security.Cryptography;
using System.Data.Common;
using System.Drawing;
using System.Windows;
using System.Xml.Serialization;

namespace GrapeCity.Spreadsheet.Charts
{
public partial class ChartStyle {
		/// <summary>
		/// Takes no input and reads no shared state, so repeated calls give equal but separate
		/// styles. Every value is a literal or a theme or style color reference, and theme colors
		/// are resolved later by whatever consumes the entry.
		/// </summary>
		private static ChartStyle CreateDefaultStyles33() {
var style = new ChartStyle(351);
// Every series that does not override its marker gets a circle of size 6.
style.defaultMarker = new MarkerLayout(){_symbol = MarkerStyle.Circle, _size = 6};
// The length must match the highest index written below. Slots 0 through 29 are all assigned, so
// growing the table means raising this size as well.
var entries = new StyleEntry[30];
// Starts as null. Each slot begins with a SetStyleEntry call that receives this variable by
// reference before any field on it is touched.
StyleEntry entry = null;
// Most text colors in this table are Text1 or Dark1 with two transform values. In every such call
// the two values sum to 1, as 0.65 and 0.35 do here, and the same holds for the paired values
// passed to ApplyLineProperties.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
// Slot 0 has only a text color and default run formatting: 9 point text with kerning 1200, the
// same pair used by most text-bearing slots. Slot 24 is the one that differs.
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
// The store has to come after every override for this slot. Since StyleEntry is a reference type,
// any later write through `entry` to the same object would also change what this slot holds.
entries[0] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
// This slot has the same text color as slot 0 but adds a line on Text1 (0.15/0.85). Its fifth
// numeric argument is 12700, while most line calls in this table pass 9525.
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.15, (double?)0.85, (double?)null, (double?)12700, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[1] =  entry;
// This is the only slot created with a modifier other than None: it combines AllowNoFillOverride
// and AllowNoLineOverride. The text color is plain Text2 with no transforms.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text2), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.15, (double?)0.85, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
// Gives slot 2 an explicit solid Background1 fill on top of the line set just above.
entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Background1));
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[2] =  entry;
// Differs from slot 0 only in the transform pair, 0.75/0.25 instead of 0.65/0.35.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.75, (double?)0.25, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[3] =  entry;
// Slot 4 is built on Dark1 instead of Text1 for its text, line and pair values. It is also the
// only slot that carries text body properties.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
// Every option after the color pair is null here, so only the color and its two transform values
// are given for this line.
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Dark1, (double?)0.25, (double?)0.75, (double?)null, (double?)null, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
// A new TextBodyProperties object is created and then filled field by field, so only the values
// written below differ from whatever that constructor leaves.
entry._bodyPr = new GrapeCity.Drawing.TextBodyProperties();
entry._bodyPr.Rotation = 0d;
entry._bodyPr.SpaceFirstLastParagraph = true;
entry._bodyPr.VerticalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
entry._bodyPr.HorizontalOverflowValue = GrapeCity.Drawing.TextOverflowType.Clip;
entry._bodyPr.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
entry._bodyPr.WrapText = true;
// The left and right insets (3.84) are twice the top and bottom insets (1.92).
entry._bodyPr.InsetLeft = 3.84;
entry._bodyPr.InsetTop = 1.92;
entry._bodyPr.InsetRight = 3.84;
entry._bodyPr.InsetBottom = 1.92;
// The anchor is centered vertically and AnchorCentered is set, while wrapping stays on and both
// overflow directions clip.
entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
entry._bodyPr.AnchorCentered = true;
entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
entries[4] =  entry;
// Slots 5 to 9 are the ones built with the integers 0, 3, 3 instead of 0, 0, 0. Each uses Light1
// as its text color.
SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
// Replaces the fill reference color with style color -1, leaving the rest of the base entry from
// SetStyleEntry unchanged.
entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
entries[5] =  entry;
// Slots 5 and 6 hold the same object, so any later change made through one of these slots also
// shows through the other.
entries[6] =  entry;
SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
// Slot 7 points the line reference, not the fill reference, at style color -1. It then applies a
// PhColor line with no transform pair, a flat cap and a round join.
entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
// The fifth numeric value here is 34925, the largest in this table; slot 8 and slot 9 pass 9525
// and slot 25 passes 19050.
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, (double?)null, (double?)null, (double?)null, (double?)34925, GrapeCity.Drawing.LineCap.Flat, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[7] =  entry;
SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
// Slot 8 is the only slot where both the line reference and the fill reference are set to style
// color -1. Its ApplyLineProperties call leaves the cap null, unlike slots 7 and 9.
entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
entry._fillRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, (double?)null, (double?)null, (double?)null, (double?)9525, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[8] =  entry;
SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
// Slot 9 repeats slot 7's pattern but passes 9525 as its fifth numeric value instead of 34925.
entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, (double?)null, (double?)null, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Flat, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[9] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.15, (double?)0.85, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
// This assigns Brush.Empty explicitly instead of leaving the fill unset. That separates slot 10
// from slots that only carry a line.
entry._spPr._fill = GrapeCity.Drawing.Brush.Empty;
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[10] =  entry;
// Slot 11 pairs a plain Dark1 text color with a Text1 line (0.65/0.35) and a solid fill of Dark1
// under the same 0.65/0.35 transform. Its line options after the value 9525 are all null.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)9525, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Dark1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null));
entries[11] =  entry;
// Slots 12, 13 and 15 to 18 share this shape: plain Text1 text, a Text1 line with a round cap,
// single style, centered pen and round join, and 9525 as the fifth value. Only the transform pair
// changes between them (0.35/0.65, 0.65/0.35, 0.15/0.85, 0.05/0.95, 0.75/0.25, 0.35/0.65).
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.35, (double?)0.65, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[12] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[13] =  entry;
// Slot 14 carries nothing beyond its base: a Light1 text color, no line, fill or text format.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
entries[14] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.15, (double?)0.85, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[15] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.05, (double?)0.95, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[16] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.75, (double?)0.25, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[17] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.35, (double?)0.65, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[18] =  entry;
// Slot 19 matches slot 0 exactly: the same transformed Text1 color and 9 point text.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[19] =  entry;
// Slots 20 and 21 receive the same object, just as slots 5 and 6 do. Like slot 14, it has only a
// Light1 base.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
entries[20] =  entry;
entries[21] =  entry;
// Slot 22 repeats slot 1, including the 12700 value for its line.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.15, (double?)0.85, (double?)null, (double?)12700, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[22] =  entry;
// Slot 23 repeats the settings used for slots 12 and 18.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.35, (double?)0.65, (double?)null, (double?)9525, GrapeCity.Drawing.LineCap.Round, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[23] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
// This is the only slot with larger, bold text: 16 point, bold, kerning 1200 and an explicit
// baseline of 0. Every other formatted slot uses 9 point.
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 16d, Bold = true, Kerning = 1200, Baseline = 0 };
entries[24] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
// Slot 25 uses the 0, 0, 0 integers but follows the line-reference pattern of slots 7 and 9. It
// passes 19050 as its fifth value, with a flat cap and no join.
entry._lnRef._color = GrapeCity.Core.SchemeColor.CreateStyleColor(-1);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.PhColor, (double?)null, (double?)null, (double?)null, (double?)19050, GrapeCity.Drawing.LineCap.Flat, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entries[25] =  entry;
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[26] =  entry;
// Slot 27 is like slot 11 but uses a 0.15/0.85 line transform and a solid Light1 fill in place of
// the transformed Dark1 fill.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);
ApplyLineProperties(ref entry._spPr, GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.15, (double?)0.85, (double?)null, (double?)9525, (GrapeCity.Drawing.LineCap?)null, (GrapeCity.Drawing.LineStyle?)null, (GrapeCity.Drawing.PenAlignment?)null, (GrapeCity.Drawing.LineJoin?)null, (GrapeCity.Drawing.DashStyle?)null, (double?)null, (long?)null, (double?)null, (double?)null);
entry._spPr._fill = new GrapeCity.Drawing.SolidColorBrush( GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1));
entries[27] =  entry;
// Slots 26 and 28 match slot 0.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, (double?)0.65, (double?)0.35, (double?)null, (double?)null, (double?)null, (double?)null), StyleEntryModifier.None);
entry._defRPr = new GrapeCity.Drawing.TextFormat(true) { FontSize = 9d, Kerning = 1200 };
entries[28] =  entry;
// The final slot has only a Light1 base, like slots 14, 20 and 21.
SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Light1), StyleEntryModifier.None);
entries[29] =  entry;
// The array is attached here, after all thirty slots are filled, so a caller receiving the style
// never sees a partially built table.
style.styleEntries = entries;
return style;
}
}
}
