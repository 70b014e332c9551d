/*
 * Builds one preset chart style: a new ChartStyle carrying a default circle marker of size 5 and
 * an array of 30 StyleEntry objects that CreateDefaultStyle69 fills slot by slot, from 0 to 29.
 * For each slot the method first calls SetStyleEntry on the local se, passing the minor theme
 * font, a text colour and modifier flags. It then adjusts the result: shape properties through
 * ApplyLineProperties, and sometimes a fill brush, a text format or text body properties. Only
 * after every slot is filled does it attach the array to the style and return it, so no caller
 * sees a half-built array.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using System.Xml.Schema;
    using GrapeCity.Core;
    using GrapeCity.Spreadsheet.Data;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet;
    using System;

    public partial class ChartStyle
    {
        /// <summary>
        /// Each call allocates a fresh ChartStyle, entry array and TextFormat objects, so a style
        /// returned by one call shares none of these with a style returned by another.
        /// </summary>
        private static ChartStyle CreateDefaultStyle69()
        {
            ChartStyle result = new ChartStyle(322);
            // The default marker is a circle with a size of 5, set straight on the marker's fields
            // rather than through any style entry.
            result.defaultMarker = new MarkerLayout { _symbol = MarkerStyle.Circle, _size = 5 };
            // The array length of 30 must match the highest index written below, which is 29; a
            // larger index would throw IndexOutOfRangeException.
            var style = new StyleEntry[30];
            // se is reused for every slot and passed by ref to SetStyleEntry, which hands back the
            // entry that the following lines adjust and then store.
            StyleEntry se = null;
            // Every SetStyleEntry call in this method passes ThemeFont.Minor. Each colour built
            // with two numbers uses a pair that adds up to 1, for example 0.65 and 0.35 here, and
            // the same holds for the pairs given to ApplyLineProperties.
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slots 0 and 2 use size 10 text, slot 24 uses size 14, and every other slot that gets
            // a TextFormat uses size 9.
            se._defRPr = new TextFormat(true) { FontSize = 10.0, Kerning = 1200 };
            style[0] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[1] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Assigning _fill after ApplyLineProperties means this brush replaces whatever that
            // call may have left in _fill. It also relies on se._spPr being non-null at this
            // point; in this method, _spPr is only dereferenced after an ApplyLineProperties call
            // or a CreateNoFillShapeProperties assignment.
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            se._defRPr = new TextFormat(true) { FontSize = 10.0, Kerning = 1200 };
            style[2] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[3] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Apart from the colour and its two numbers, every argument is null, so unlike the
            // other calls this one passes no width, cap, style, alignment or join.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Slot 4 is the only entry that gets text body properties. Its left and right insets
            // (3.84) are twice its top and bottom insets (1.92), and its text is clipped in both
            // directions, wrapped, and anchored at the centre.
            se._bodyPr = new TextBodyProperties();
            se._bodyPr.Rotation = 0;
            se._bodyPr.SpaceFirstLastParagraph = true;
            se._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            se._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            se._bodyPr.VerticalText = TextOrientation.Horizontal;
            se._bodyPr.WrapText = true;
            se._bodyPr.InsetLeft = 3.84;
            se._bodyPr.InsetTop = 1.92;
            se._bodyPr.InsetRight = 3.84;
            se._bodyPr.InsetBottom = 1.92;
            se._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            se._bodyPr.AnchorCentered = true;
            se._bodyPr.AutoFit = ChartDefaults.Rect;
            style[4] = se;
            // Slots 5 to 9 are the only ones that pass 1 as the second number to SetStyleEntry;
            // every other slot passes 0.
            SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            se._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The chained assignment stores one object in both slots, so any later change made
            // through style[5] also shows through style[6].
            style[5] = style[6] = se;
            SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 7, 8, 9 and 25 set the line reference colour to a style colour of -1, and each
            // of them also passes PhColor with no numbers to ApplyLineProperties. Slot 7's width
            // of 28575 is three times the 9525 used by most other slots.
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            style[7] = se;
            SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            se._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Unlike slot 9 below, this call passes no cap or join, so slot 8 gets only a colour
            // and a width. It is also the only slot that sets both the fill reference and the line
            // reference colours.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
            style[8] = se;
            SetStyleEntry(ref se, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            style[9] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 10 keeps the same line settings as slot 1, but its fill is set to Brush.Empty
            // instead of a solid brush.
            se._spPr._fill = Brush.Empty;
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[10] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            se._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            style[11] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[12] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[13] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Replacing _spPr as a whole discards any shape properties that SetStyleEntry
            // produced. Slots 14 and 29 are the only entries built this way.
            se._spPr = CreateNoFillShapeProperties();
            style[14] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[15] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[16] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[17] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[18] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[19] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 share one entry, built only by SetStyleEntry with the no-fill and
            // no-line override flags and no further changes.
            style[20] = style[21] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[22] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            style[23] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only this text format sets Bold, Spacing and Baseline explicitly, and its size of 14
            // is the largest in the method.
            se._defRPr = new TextFormat(true) { FontSize = 14.0, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0 };
            style[24] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            se._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 has the only dashed line, a dot pattern, at width 19050, twice the common
            // 9525.
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.Dot, null, null, null, null);
            style[25] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[26] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref se._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // Slot 27 has the same line as slot 13, plus a solid Light1 fill applied after the
            // line call.
            se._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            style[27] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            se._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            style[28] = se;
            SetStyleEntry(ref se, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            se._spPr = CreateNoFillShapeProperties();
            style[29] = se;
            // The array is attached only after slot 29 is filled, and no reference to it is kept
            // apart from the returned style.
            result.styleEntries = style;
            return result;
        }
    }
}
