/*
 * Builds one complete ChartStyle, constructed with 274, whose default marker is a size-6 circle
 * and whose thirty StyleEntry slots are filled in order from 0 to 29. Each braced block passes the
 * shared variable e by reference to SetStyleEntry. It then adjusts line, fill, text-run and
 * text-body settings through ApplyLineProperties and direct field writes, and stores e into its
 * slot. Two pairs of slots, 5 and 6 and 20 and 21, receive a single shared entry object. The array
 * is attached to the style only after every slot is assigned, and then the style is returned.
 */
#nullable enable
using System;
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Static factory that reads no instance state, so each call constructs a new ChartStyle
        /// and a new thirty-slot array.
        /// </summary>
        private static ChartStyle CreateDefaultChartStyle2()
        {
            ChartStyle style = new ChartStyle(274);
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };
            // Every index from 0 to 29 is assigned below, so no slot is left null when the array
            // reaches the style; adding a slot means enlarging this array as well as adding a
            // block.
            StyleEntry[] styles = new StyleEntry[30];
            // One variable serves every block. StyleEntry is a reference type, since it starts as
            // null and its fields are written directly, so each slot receives whatever object e
            // refers to after SetStyleEntry, and later field writes in the block land on that same
            // object.
            StyleEntry e = null;
            {
                // The arguments 0, 0, 0 recur in nearly every block, with the middle one becoming
                // 1 only in slot 9. Every transform pair passed to CreateThemeColorWithTransforms
                // or ApplyLineProperties in this method sums to 1, for example 0.5/0.5, 0.15/0.85
                // and 0.65/0.35.
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                // Size 9 with kerning 1200 is shared by every slot that sets text-run defaults,
                // except slot 24.
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[0] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                // ApplyLineProperties takes e._spPr by reference, so it can create or replace the
                // ShapeProperties held by the entry.
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, null, null, null, null, null, null, null, null, null, null);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[1] = e;
            }
            {
                // Slot 2 permits both no-fill and no-line overrides, the same flags that slots 20
                // and 21 carry.
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                // The fill is written after ApplyLineProperties, so it goes into whichever
                // ShapeProperties that call left in e._spPr.
                e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[2] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[3] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);
                // Slot 4 builds its ShapeProperties directly and never calls ApplyLineProperties,
                // so this entry gets a fill but no line settings from that helper.
                e._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
                e._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.5, 0.5, null, null, null, null));
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                // The text body is set field by field: no rotation, clipping in both directions,
                // wrapping, left and right insets of 3.84, top and bottom insets of 1.92, and
                // centred anchoring. Slots 19 and 24 use CreateTextBodyProperties instead.
                e._bodyPr = new TextBodyProperties();
                e._bodyPr.Rotation = 0;
                e._bodyPr.SpaceFirstLastParagraph = true;
                e._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
                e._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
                e._bodyPr.VerticalText = TextOrientation.Horizontal;
                e._bodyPr.WrapText = true;
                e._bodyPr.InsetLeft = 3.84;
                e._bodyPr.InsetTop = 1.92;
                e._bodyPr.InsetRight = 3.84;
                e._bodyPr.InsetBottom = 1.92;
                e._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                e._bodyPr.AnchorCentered = true;
                e._bodyPr.AutoFit = ChartDefaults.Rect;
                styles[4] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                // A style colour built from -1 is set on the line reference here and in slots 7,
                // 8, 9 and 25; slot 8 also sets it on the fill reference.
                e._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Fresh ShapeProperties with Brush.Empty are put in place first, so the line
                // settings from the next call are applied on top of ShapeProperties whose fill is
                // already empty.
                e._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
                e._spPr._fill = Brush.Empty;
                // The line colour source is SchemeThemeColors.PhColor, as in slots 7, 8, 9 and 25.
                // This call passes a single transform value of 0.7 where other calls pass a pair.
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, 0.7, 31750, null, null, null, null, null, null, null, null, null);
                // Slots 5 and 6 hold the same object, so a change made through either slot is
                // visible through the other.
                styles[5] = styles[6] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                e._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Slots 7 and 8 differ only in the width argument (28575 against 19050) and in
                // slot 8 also setting the fill reference colour.
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
                styles[7] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                e._lnRef._color = SchemeColor.CreateStyleColor(-1);
                e._fillRef._color = SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
                styles[8] = e;
            }
            {
                // Slot 9 is the only entry whose middle numeric argument is 1, and its text colour
                // is plain Text1 where neighbouring slots use Dark1.
                SetStyleEntry(ref e, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
                e._lnRef._color = SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null);
                styles[9] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[10] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                // Slot 11 gets a transformed Dark1 fill, written after ApplyLineProperties for the
                // same reason as in slot 2.
                e._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
                styles[11] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                styles[12] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                styles[13] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                // Slot 14 keeps only what SetStyleEntry gives it; slot 29 is built the same way.
                styles[14] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
                styles[15] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, null, null, null, null, null, null, null, null, null);
                styles[16] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                styles[17] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                styles[18] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                // CreateTextBodyProperties supplies the text body here and in slot 24, in place of
                // the field-by-field setup in slot 4.
                e._bodyPr = CreateTextBodyProperties();
                styles[19] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
                // One object fills both slots, as with slots 5 and 6, so the two stay identical.
                styles[20] = styles[21] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[22] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, null, null, null, null, null, null, null, null, null);
                styles[23] = e;
            }
            {
                // Slot 24 is the only entry using the Major theme font. Its text runs are size 16
                // instead of 9, with explicit spacing, bold, italic, baseline, capitalization and
                // strike values.
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
                e._defRPr = new TextFormat(true)
                {
                    FontSize = 16,
                    Bold = false,
                    Italic = false,
                    Kerning = 1200,
                    Spacing = 50,
                    Baseline = 0,
                    Capitalization = TextCaps.None,
                    Strike = TextStrike.None
                };
                e._bodyPr = CreateTextBodyProperties();
                styles[24] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                e._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Slot 25 is the only entry that passes a dash style, RoundDot, together with a
                // flat cap and no join.
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, DashStyle.RoundDot, null, null, null, null);
                styles[25] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[26] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                // A solid Light1 fill, written after ApplyLineProperties as in slots 2 and 11.
                e._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                styles[27] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
                // Only the transform pair 0.25, 0.75 is passed and the width is null, the same
                // shape of call as in slot 1.
                ApplyLineProperties(ref e._spPr, SchemeThemeColors.Text1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
                e._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
                styles[28] = e;
            }
            {
                SetStyleEntry(ref e, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
                styles[29] = e;
            }
            // The array is attached only after all thirty slots are set, so the returned style
            // never holds a partly filled list.
            style.styleEntries = styles;
            return style;
        }
    }
}
