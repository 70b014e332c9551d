/*
 * Builds the predefined chart style numbered 316: a circle marker of size 5 as the default marker,
 * plus a 30-slot table of StyleEntry objects. Each slot combines theme font and color references
 * with optional line, fill, effect and text settings. One local entry variable is passed by
 * reference to SetStyleEntry, adjusted through direct field writes and helpers such as
 * ApplyLineProperties and CreateThemeColorWithTransforms, then stored into one or two slots.
 * StyleEntry is a reference type, so slots filled in one chained statement share a single object.
 * The finished table becomes the style's styleEntries, and the style is returned.
 */
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {        
        /// <summary>
        /// Each call constructs a new ChartStyle, a new marker and a new entry array.
        /// </summary>
        private static ChartStyle CreateDefaultStyles48()
        {
            ChartStyle style = new ChartStyle(316);
            MarkerLayout lineMarker = new MarkerLayout();
            lineMarker._symbol = MarkerStyle.Circle;
            lineMarker._size = 5;
            style.defaultMarker = lineMarker;
            // The table has a fixed length of 30, indices 0 through 29, and every index is
            // assigned below, some through chained assignments.
            StyleEntry[] styles = new StyleEntry[30];
            // The same variable is reused for every slot, so each block's field writes must come
            // after that block's SetStyleEntry call, or they would land on the previous slot's
            // object.
            StyleEntry entry = null;
            var cvt = UnitConverter.DefaultInternal;

            // 0 1 2 3 4 5 6
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 0 applies no line or fill here, only 9-point text with Kerning 1200.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[0]     = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slot 22 repeats this exact argument list, and slots 10, 15 and 16 reuse its first
            // values. A change meant for all of them must be made in each place.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4, 0.6, 0.25, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr    = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[1]        = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color   = SchemeColor.CreateStyleColor(0);
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            // The solid fill uses the same placeholder theme color as the outline, so slot 2's
            // line and fill share one color.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entry._defRPr     = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[2]         = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            entry._spPr           = CreateSpPr();
            // The transform pattern is nulls in the first two positions and one value in the
            // third. Slot 14 uses Background1 with 0.20, and slot 5 uses Text2 with 0.4.
            entry._spPr._fill     = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, null, null, 0.5));
            // Slot 3 is the only 9-point entry with bold text.
            entry._defRPr         = new TextFormat(true) { FontSize = 9, Bold = true, Kerning = 1200 };
            styles[3]             = entry;

            // Slot 4 is the only entry built with ThemeFont.None and a null font color. Its line
            // and font references use style color -1 rather than 0.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, null);
            entry._lnRef._color   = SchemeColor.CreateStyleColor(-1);
            entry._fontRef._color = SchemeColor.CreateStyleColor(-1);
            // Only the color is passed, so every other line setting takes ApplyLineProperties'
            // default parameter values.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr     = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slots 4 and 28 are the only entries that get a TextBodyProperties, and only slot 4
            // sets any of its properties.
            entry._bodyPr     = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;

            entry._bodyPr.AnchorAlignment                                         = VerticalAlignment.Center;
            entry._bodyPr.VerticalText    = TextOrientation.Horizontal;
            entry._bodyPr.VerticalOverflowValue                                   = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue                                 = TextOverflowType.Clip;             
            entry._bodyPr.AnchorCentered                                          = true;
            entry._bodyPr.WrapText        = true; // bodyPr.wrap="sq"
            // The left and right insets (3.84) are twice the top and bottom insets (1.92).
            entry._bodyPr.InsetLeft       = 3.84;
            entry._bodyPr.InsetTop        = 1.92;
            entry._bodyPr.InsetRight      = 3.84;
            entry._bodyPr.InsetBottom     = 1.92;
            entry._bodyPr.AutoFit         = ChartDefaults.Rect;
            styles[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr             = CreateSpPr();
            entry._spPr._fill       = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text2, null, null, 0.4));
            // The list is filled with one inner shadow (distance 4, direction 270, placeholder
            // color) before it is attached to the shape properties.
            DynamicArray<Effect> array = new(0);
            InnerShadowEffect shadow = new InnerShadowEffect();
            shadow.Distance  = 4;
            shadow.Direction = 270;
            shadow._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            array.Add(shadow);
            entry._spPr._effects = array;
            entry._spPr._shape3D = new Shape3D();
            // Slots 5 and 6 hold the same object, so a change made through styles[5] also shows in
            // styles[6].
            styles[5]   = styles[6] = entry;

            // 7 8 9 10 11 12 13 14 15 16 17 18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            entry._lnRef._color     = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 draws a Light1 line of width 34925 with round caps and joins, the widest line
            // in the table.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 34925, LineCap.Round, null, null, LineJoin.Round);
            // The list is replaced rather than cleared. Slot 5's shape properties still reference
            // the previous list, which would otherwise receive this shadow too.
            array = new(0);
            OuterShadowEffect ouShadow = new OuterShadowEffect();
            // 8d / 3 forces floating-point division, giving about 2.667. Written as 8 / 3 it would
            // be integer division yielding 2.
            ouShadow.Distance = 8d / 3;
            ouShadow.Direction = 45;
            ouShadow.Alignment = RectAlignment.TopLeft;
            ouShadow.RotateWithShape = false;
            ouShadow._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            array.Add(ouShadow);
            entry._spPr._effects = array;
            styles[7]            = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Unlike slot 7, this slot sets the fill reference, and it pairs a Light1 outline of
            // width 22225 with a placeholder-colored solid fill.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 22225, null, null, null, LineJoin.Round);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styles[8]         = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round);
            styles[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slot 10 uses the same first five line arguments as slot 1 but leaves cap, style,
            // alignment and join to the defaults.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4, 0.6, 0.25, 9525);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };

            styles[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // Slots 11, 12, 17, 18 and 27 use this exact line call. Slot 11 adds a Text1 fill
            // transformed by 0.35 and 0.65.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.35, 0.65));
            styles[11]        = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525);
            styles[12]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, LineJoin.Round);
            // A fresh list again, so the outer shadow list stored in slot 7 is left unchanged.
            array = new(0);
            GlowEffect glowEffect = new GlowEffect();
            // 8d / 3 keeps the radius fractional, about 2.667, the same value as slot 7's outer
            // shadow distance.
            glowEffect.Radius = 8d/3;
            glowEffect.Color  = CreateThemeSchemeColor(SchemeThemeColors.Light1);
            array.Add(glowEffect);
            entry._spPr._effects = array;
            styles[13]           = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(0);
            // entry2 is a second reference to the same StyleEntry object. The ShapeProperties and
            // fill assigned through it therefore end up on entry and in slot 14.
            StyleEntry entry2 = entry;
            entry2._spPr = new ShapeProperties(false);
            entry2._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Background1, null, null, 0.20));
            entry._spPr._effects._innerArray = null;
            entry._spPr._shape3D = new Shape3D();
            styles[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4, 0.6, 0.25);
            styles[15]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4, 0.6, 0.25);
            styles[16]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525);
            styles[17]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525);
            styles[18]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[19]    = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slots 20 and 21 share one object, as slots 5 and 6 do.
            styles[20]                                  = styles[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.4, 0.6, 0.25, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[22]    = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            // The two extra arguments add DashStyle.Dot and 0.5, making slot 23 the only dashed
            // line.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525, null, null, null, null, DashStyle.Dot, 0.5);
            styles[23]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 24 is the only entry with 15-point text. It is also the only one that sets
            // capitalization, spacing, height normalization or baseline.
            entry._defRPr = new TextFormat(true) { FontSize = 15, Bold = true, Kerning = 1200, Capitalization = TextCaps.All, Spacing = 100, NormalizeHeight = false, Baseline = 0 };
            styles[24]    = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            // Slot 25 passes null for the first two doubles and 0.50 for the third, with a Light1
            // line of width 28575.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, 0.50, 28575, LineCap.Round, null, null, LineJoin.Round);
            styles[25]          = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styles[26]    = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(0);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, 0.6, 0.4, null, 9525);
            // A single transform value of 0.95 is applied to Text2 for this fill.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Text2, 0.95));
            styles[27]   = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 28's TextBodyProperties is left as constructed, with no properties set.
            entry._bodyPr = new TextBodyProperties();
            styles[28]    = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styles[29]                                = entry;

            // The table is attached only after all 30 slots are filled, so the returned style
            // never holds a partly built array.
            style.styleEntries = styles;
            return style;
        }
    }
}
