/*
 * Builds one predefined chart style: a new ChartStyle numbered 348 with a circle default marker of
 * size 6 and a table of 30 style entries. Each entry is built the same way. SetStyleEntry receives
 * the working variable by ref and sets its font and text color. Optional ApplyLineProperties calls
 * and direct field assignments then adjust its outline, fill and text properties, and the result
 * is stored in one array slot. The array is attached to the style only after every slot is filled,
 * and the style is then returned.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Builds a new ChartStyle object on every call; it reads no instance state and keeps none
        /// between calls.
        /// </summary>
        private static ChartStyle CreateDefaultStyle52()
        {
            ChartStyle r = new ChartStyle(348);
            // The default marker is given through an initializer on its fields: a Circle symbol
            // with size 6.
            r.defaultMarker = new MarkerLayout() {_symbol = MarkerStyle.Circle, _size = 6};


            // Every index from 0 to 29 is assigned below. Two pairs, 5 and 6 and 20 and 21, are
            // filled by chained assignment with one shared entry.
            StyleEntry[] ea = new StyleEntry[30];

            // Working entry reused for every slot. It is passed by ref, so SetStyleEntry can put a
            // different entry in it before each slot is configured; each slot keeps whatever
            // reference l8 holds when it is stored.
            StyleEntry l8 = null;
            
            // Text1 goes through CreateThemeColorWithTransforms. In every such call in this method
            // the two factors add to 1, e.g. 0.65 and 0.35 here and 0.75 and 0.25 for slot 3.
            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            // Most text entries use size 9 with kerning 1200; slot 24 is the only exception.
            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[0] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            // Outline width argument 12700 is used by slots 1 and 22. Slot 7 passes 34925, slot 25
            // passes 19050, slot 4 passes null and the other outlined slots pass 9525.
            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[1] = l8;

            // Slot 2 is the only one here that passes modifier flags, AllowNoFillOverride together
            // with AllowNoLineOverride.
            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            // The fill is set after ApplyLineProperties, which takes _spPr by ref and so may
            // replace it. Slots 4, 11 and 27 keep the same order.
            l8._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[2] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25));

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[3] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));

            // Only the color and two factors are given; every later argument is null, including
            // the width.
            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null,
                null, null, null, null);

            l8._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};
            // Slot 4 is the only entry that gets text body properties. The block sets zero
            // rotation, clipping in both directions, wrapping and centered anchoring.
            l8._bodyPr = new TextBodyProperties();
            l8._bodyPr.Rotation = 0.0;
            l8._bodyPr.SpaceFirstLastParagraph = true;
            l8._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            l8._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            l8._bodyPr.VerticalText = TextOrientation.Horizontal;
            l8._bodyPr.WrapText = true;
            // Left and right insets are twice the top and bottom ones: 3.84 against 1.92.
            l8._bodyPr.InsetLeft = 3.84;
            l8._bodyPr.InsetTop = 1.92;
            l8._bodyPr.InsetRight = 3.84;
            l8._bodyPr.InsetBottom = 1.92;
            l8._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            l8._bodyPr.AnchorCentered = true;
            l8._bodyPr.AutoFit = ChartDefaults.Rect;
            ea[4] = l8;

            // Slots 5 to 9 pass 3 and 3 where every other slot passes 0 and 0. They also set a
            // style color of -1 on the fill reference, the line reference or both.
            SetStyleEntry(ref l8, 0, 3, 3, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            l8._fillRef._color = SchemeColor.CreateStyleColor(-1);

            // Chained assignment stores one object in slots 5 and 6, so a later change made
            // through either slot shows in both.
            ea[5] = ea[6] = l8;

            SetStyleEntry(ref l8, 0, 3, 3,
                ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            l8._lnRef._color = SchemeColor.CreateStyleColor(-1);

            // PhColor outline with no factors. Its width argument of 34925 is the largest in this
            // method, and its cap is Flat.
            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.PhColor, null, null, null,
                34925.0, LineCap.Flat, null, null, LineJoin.Round);

            ea[7] = l8;

            SetStyleEntry(ref l8, 0, 3, 3, ThemeFont.Minor,
                 SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            l8._lnRef._color = SchemeColor.CreateStyleColor(-1);

            l8._fillRef._color = SchemeColor.CreateStyleColor(-1);

            // Like slot 7 but with width 9525 and no cap given, and the fill reference also gets
            // the -1 color here.
            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.PhColor, null, null, null,
                9525.0, null, null, null, LineJoin.Round);

            ea[8] = l8;

            SetStyleEntry(ref l8, 0, 3, 3,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            l8._lnRef._color = SchemeColor.CreateStyleColor(-1);

            // Differs from slot 8 only in leaving the fill reference alone and passing
            // LineCap.Flat.
            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.PhColor, null, null, null,
                9525.0, LineCap.Flat, null, null, LineJoin.Round);

            ea[9] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            // Brush.Empty replaces the fill after the outline is applied, so this entry keeps its
            // Text1 outline while its fill is Brush.Empty.
            l8._spPr._fill = Brush.Empty;
            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[10] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                null, null, null, null);

            // Fill and outline both use the 0.65/0.35 factors, the fill on Dark1 and the outline
            // on Text1.
            l8._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));

            ea[11] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[12] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Minor,
                 SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[13] = l8;

            // Only a font and a Light1 text color are set here: no outline, fill or text format.
            // Slots 20, 21 and 29 are built the same way.
            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            ea[14] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[15] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            // The 0.05/0.95 pair appears only in this slot.
            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[16] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.75, 0.25, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[17] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[18] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[19] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            // Slots 20 and 21 share one entry object, as slots 5 and 6 do.
            ea[20] = ea[21] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[22] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round);

            ea[23] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            // Slot 24 is the only size 16 bold entry, and the only one that sets Baseline, to 0.0.
            l8._defRPr = new TextFormat(true) {FontSize = 16, Bold = true, Kerning = 1200, Baseline = 0.0};

            ea[24] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            // Light1 text with a line reference colored -1 and a PhColor outline, width argument
            // 19050 and Flat cap.
            l8._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.PhColor, null, null, null,
                19050.0, LineCap.Flat, null, null, null);

            ea[25] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[26] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            ApplyLineProperties(ref l8._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                null, null, null, null);

            // Same order as slot 2: outline first, then a solid Light1 fill.
            l8._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            ea[27] = l8;

            SetStyleEntry(ref l8, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35));

            l8._defRPr = new TextFormat(true) {FontSize = 9, Kerning = 1200};

            ea[28] = l8;

            SetStyleEntry(ref l8, 0, 0, 0,
                ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            ea[29] = l8;

            // The array is attached only after all 30 slots are set; r stays local until it is
            // returned.
            r.styleEntries = ea;
            return r;
        }
    }
}
