/*
 * Builds one fixed chart style preset in code. CreateDefault3 constructs a ChartStyle with the
 * constructor argument 294, gives it a circular default marker and a table of 30 style entries,
 * then returns it. Each entry is prepared by passing the shared local styleEntry to SetStyleEntry
 * and then editing it in place with text formats, shape properties, gradient or solid fills, body
 * properties and line settings before it is stored in its slot. Those edits change whatever object
 * styleEntry currently references, so each array assignment must come after all edits meant for
 * that slot and before the next SetStyleEntry call.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Core;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Private static factory. The returned style has every index of its styleEntries array, 0
        /// through 29, assigned, with no null slots left.
        /// </summary>
        private static ChartStyle CreateDefault3()
        {
            var style = new ChartStyle(294);

            // This style's default marker is a circle of size 6, set directly on the
            // underscore-prefixed members.
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            // The array has a fixed length of 30 and every index is filled below. Two pairs of
            // slots, 5/6 and 20/21, share one instance each.
            var styleEntries = new StyleEntry[30];
            // Starts null and is passed by ref to each SetStyleEntry call. The edits after each
            // call apply to whatever value that call leaves in it.
            StyleEntry styleEntry = null;

// Entry 0 uses the major theme font with Light1 transformed by 0.85. Its text is 9-point, bold,
// kerned at 1200 and shown in capitals.
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9,
Bold=true,
Kerning=1200
,
Capitalization=TextCaps.All
};
styleEntries[0] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
// Entry 1 gets an explicit ShapeProperties built with false, while entry 0 keeps whatever
// SetStyleEntry supplied.
styleEntry._spPr = new ShapeProperties(false);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[1] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
// _spPr is created here so the gradient below can be attached to its _fill. Moving the fill
// assignment before this line would put it on a different object or on none.
styleEntry._spPr = new ShapeProperties(false);

// The gradient has two stops built from Dark1 with different transforms, at positions 0 and
// 100000. It uses circular path shading and a fill-to rectangle of 50000 on every side, and it
// rotates with the shape without flipping when tiled.
var gradientBrush = new GradientBrush();
gradientBrush.TileFlipMode=TileFlipMode.None;
gradientBrush.RotateWithShape =true;
gradientBrush.GradientStops=new SchemeGradientStop[]
{
new SchemeGradientStop(
CreateThemeColorWithTransforms(SchemeThemeColors.Dark1,0.65,0.35,null, null, null, null)
,0)
, new SchemeGradientStop(
CreateThemeColorWithTransforms(SchemeThemeColors.Dark1,0.85,0.15,null, null, null, null)
,100000)
};
gradientBrush.PathShadeType=GrapeCity.Drawing.PathShadeType.Circle;
gradientBrush.FillToRect=new GrapeCity.Drawing.Rectangle(
50000,50000,50000,50000);
styleEntry._spPr._fill = gradientBrush;
// Entry 2 is the only entry with 10-point text.
styleEntry._defRPr = new TextFormat(true)
{
FontSize=10
,
Kerning=1200
};
styleEntries[2] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[3] = styleEntry;
// Entry 4 pairs a Dark1-derived text colour with a plain Light1 solid fill. It is the only entry
// with explicit body properties.
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1,0.65,0.35,null, null, null, null), StyleEntryModifier.None);
styleEntry._spPr = new ShapeProperties(false);
styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
// Text wraps, runs horizontally, is anchored to the centre and is clipped when it overflows in
// either direction. The horizontal insets (3.84) are twice the vertical ones (1.92).
styleEntry._bodyPr = new TextBodyProperties();
styleEntry._bodyPr.Rotation=0;
styleEntry._bodyPr.SpaceFirstLastParagraph = true;
styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
styleEntry._bodyPr.VerticalText=TextOrientation.Horizontal;
styleEntry._bodyPr.WrapText = true;
styleEntry._bodyPr.InsetLeft=3.84;
styleEntry._bodyPr.InsetTop=1.92;
styleEntry._bodyPr.InsetRight=3.84;
styleEntry._bodyPr.InsetBottom=1.92;
styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
styleEntry._bodyPr.AnchorCentered = true;
styleEntry._bodyPr.AutoFit = global::ChartDefaults.Rect;
styleEntries[4] = styleEntry;
// Entries 5 to 9 pass 0,3,3 instead of 0,0,0. Each then overrides its fill-reference colour, its
// line-reference colour or both with CreateStyleColor(-1).
SetStyleEntry(ref styleEntry, 0,3,3,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
// The chained assignment stores one reference in slots 5 and 6, so a later change made through
// either slot shows in both.
styleEntries[5] = styleEntries[6] = styleEntry;
SetStyleEntry(ref styleEntry, 0,3,3,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
// This draws a PhColor line of width 34925 with round caps and round joins. Entries 8 and 9 repeat
// it at width 9525, and entry 8 gives no cap setting.
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null,null, null, (double)34925, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
styleEntries[7] = styleEntry;
SetStyleEntry(ref styleEntry, 0,3,3,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null,null, null, (double)9525, null, null, null, LineJoin.Round, null, null, null, null, null);
styleEntries[8] = styleEntry;
SetStyleEntry(ref styleEntry, 0,3,3,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null,null, null, (double)9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
styleEntries[9] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
// A Light1 line transformed by 0.95 and 0.54 at width 9525. The same settings recur in entries 11,
// 12, 17, 18, 23 and 27, with a dash added in 12 and 17 and cap, style, alignment and join added
// in 23.
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, null, null, null, null, null, null, null, null, null);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[10] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, null, null, null, null, null, null, null, null, null);
// The fill is assigned after ApplyLineProperties has worked on _spPr, so the outline and this
// Dark1-derived fill end up on the same shape properties.
styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1,0.75,0.25,null, null, null, null));
styleEntries[11] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
styleEntries[12] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
// Entry 13 applies only the 0.95 transform to Light1, not the 0.54 used elsewhere, and adds flat
// caps, a single line, centre alignment and round joins.
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,null, (double)9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
styleEntries[13] = styleEntry;
// Entry 14 keeps only what SetStyleEntry sets, as do entries 20, 21 and 29.
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntries[14] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
// Entry 15 uses a Dark1 line with two 0.5 transforms at width 9525, with the same cap, style,
// alignment and join as entry 13.
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1,0.5,0.5,null, (double)9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
styleEntries[15] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
// Only colour transforms are given here; the width and every other line setting are passed as
// null.
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Dark1,0.6,0.4, null, null, null, null, null, null, null, null, null, null, null);
styleEntries[16] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
styleEntries[17] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, null, null, null, null, null, null, null, null, null);
styleEntries[18] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[19] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
// Slots 20 and 21 share one instance, just as slots 5 and 6 do.
styleEntries[20] = styleEntries[21] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._spPr = new ShapeProperties(false);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[22] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
styleEntries[23] = styleEntry;
// Entry 24 has the largest text: 16-point bold with spacing 100 and baseline 0. It uses Light1
// transformed by 0.95 rather than 0.85.
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.95,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=16,
Bold=true,
Kerning=1200
,
Spacing=100,
Baseline=0
};
// The shadow list is attached to entry 24's text format, so this block must run after _defRPr is
// created above. It starts with capacity 0 and holds one outer shadow.
var effects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
var outerShadow = new GrapeCity.Drawing.Effects.OuterShadowEffect();
outerShadow.Radius=5.333333333333333;
outerShadow.Distance=4;
outerShadow.Direction=90;
outerShadow.Alignment=GrapeCity.Drawing.RectAlignment.Top;
outerShadow.RotateWithShape=false;
// Preset colour 35 is created, then its space and first component are set explicitly to the same
// preset values, with alpha 102.
SchemeColor shadowColor = SchemeColor.CreatePresetColor(35);
shadowColor.InternalAlpha=102;
shadowColor.Space=ColorDefaults.Preset;
shadowColor.Component1=35;
outerShadow.Color = shadowColor;
effects.Add(outerShadow);
styleEntry._defRPr.Effects = effects;
styleEntries[24] = styleEntry;
// Entry 25 overrides the line-reference colour and draws a PhColor line of width 19050 with round
// caps, leaving the join unset.
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor, null,null, null, (double)19050, LineCap.Round, null, null, null, null, null, null, null, null);
styleEntries[25] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[26] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Light1,0.95,null,0.54, (double)9525, null, null, null, null, null, null, null, null, null);
// Entry 27 matches entry 11 except that its fill is plain Light1 instead of a Dark1-derived
// colour.
styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
styleEntries[27] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1,0.85,null,null, null, null, null), StyleEntryModifier.None);
styleEntry._defRPr = new TextFormat(true)
{
FontSize=9
,
Kerning=1200
};
styleEntries[28] = styleEntry;
SetStyleEntry(ref styleEntry, 0,0,0,ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
styleEntries[29] = styleEntry;
            // The local array is assigned to the style as it is, so the shared slot pairs stay
            // shared inside the returned style.
            style.styleEntries = styleEntries;
            return style;
        }
    }

}
