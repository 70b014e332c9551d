/*
 * Builds chart style 209 as a new ChartStyle with a circular default marker of size 6 and thirty
 * style entries. Each entry is made in its own brace block. The block starts from a null variable
 * that SetStyleEntry fills in by reference. It then adds line settings through
 * ApplyLineProperties, fills, text formats, body properties or effects, and stores the entry at a
 * fixed index. Two pairs of indices share one entry object. The array is attached to the style
 * only after all thirty slots are set, and each call creates a new object graph.
 */
using GrapeCity.Spreadsheet.Drawing;
using DO = GrapeCity.Drawing.Effects;
using System.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the definition of a chart style.
    /// </summary>
    public partial class ChartStyle
    {
        /// <summary>
        /// Declared without an access modifier, so it is private to ChartStyle. It takes no input,
        /// and its result depends only on the constants written below.
        /// </summary>
        static ChartStyle BuildDefaultStyle3()
        {
            ChartStyle chartStyle = new ChartStyle(209);
            // The marker is kept on the style itself rather than in any of the thirty entries.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };
            // Slots are filled by fixed index from 0 to 29, and every index is written. Changing
            // the length or skipping an index would leave a null slot in the array stored at the
            // end.
            StyleEntry[] entries = new StyleEntry[30];
            {
                // SetStyleEntry receives this null variable by reference, and the lines after it
                // dereference entry, so they rely on that call leaving an object in it.
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                // Assigned after SetStyleEntry, so this format is the one the entry keeps. It is
                // the only 9-point format that adds bold and all-caps.
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Bold = true,
                    Kerning = 1200,
                    Capitalization = TextCaps.All,
                };
                entries[0] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                // Same line call as slot 22, with width 12700, a flat cap and a round join. Most
                // other slots that set a line pass 9525.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[1] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                entry._spPr = new ShapeProperties(false);
                // Gradient with two Dark1 stops whose transform pairs each sum to 1.0 (0.65 + 0.35
                // and 0.85 + 0.15), placed at positions 0 and 100000.
                GradientBrush gradientBrush = new GradientBrush();
                gradientBrush.TileFlipMode = TileFlipMode.None;
                gradientBrush.RotateWithShape = true;
                gradientBrush.GradientStops = new SchemeGradientStop[2]
                {
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), 0),
                    new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.85, 0.15), 100000),
                };
                // Circle path shading, with all four FillToRect values equal at 50000.
                gradientBrush.PathShadeType = PathShadeType.Circle;
                gradientBrush.FillToRect = new GrapeCity.Drawing.Rectangle(50000, 50000, 50000, 50000);
                // The brush goes onto the ShapeProperties created a few lines up. Setting it
                // before that assignment would lose it when _spPr is replaced.
                entry._spPr._fill = gradientBrush;
                // 10-point text. The other sizes in this style are 9 points in most slots and 16
                // points in slot 24.
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 10,
                    Kerning = 1200,
                };
                entries[2] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[3] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35));
                // New shape properties with a solid Light1 fill. The text colour passed above is
                // based on Dark1, while most other slots use text based on Light1.
                entry._spPr = new ShapeProperties(false);
                entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                // Only this slot sets body properties. Text wraps and is clipped on both axes. It
                // is anchored centred, with insets of 3.84 left and right and 1.92 top and bottom,
                // so the side insets are twice the top and bottom ones.
                TextBodyProperties bodyProp = new TextBodyProperties();
                bodyProp.Rotation = 0;
                bodyProp.SpaceFirstLastParagraph = true;
                bodyProp.VerticalOverflowValue = TextOverflowType.Clip;
                bodyProp.HorizontalOverflowValue = TextOverflowType.Clip;
                bodyProp.VerticalText = TextOrientation.Horizontal;
                bodyProp.WrapText = true;
                bodyProp.InsetLeft = 3.84;
                bodyProp.InsetTop = 1.92;
                bodyProp.InsetRight = 3.84;
                bodyProp.InsetBottom = 1.92;
                bodyProp.AnchorAlignment = VerticalAlignment.Center;
                bodyProp.AnchorCentered = true;
                bodyProp.AutoFit = ChartDefaults.Rect;
                entry._bodyPr = bodyProp;
                entries[4] = entry;
            }
            {
                StyleEntry entry = null;
                // Slots 5 to 9 pass 3, 3 to SetStyleEntry, and every other slot passes 0, 0.
                SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // Replaces the colour on the fill reference that SetStyleEntry prepared and leaves
                // the rest of it as set.
                entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
                // One object fills both slots 5 and 6, so a later change through either slot shows
                // up in the other. Give each slot its own instance before altering only one of
                // them.
                entries[5] = entries[6] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Slots 7, 8, 9 and 25 use PhColor lines, and the others use Light1. This one is
                // the widest line here, at 34925 with a round cap.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
                entries[7] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Slot 8 is the only one that overrides both the line reference colour and the
                // fill reference colour.
                entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
                // No cap argument here, unlike slots 7 and 9, which pass LineCap.Round.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
                entries[8] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 3, 3, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);
                entries[9] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                // The Light1 line with 0.95 and 0.54 recurs in slots 1, 10, 11, 12, 17, 18, 22, 23
                // and 27. Those slots differ in width, dash style, and whether cap, style,
                // alignment and join are given.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[10] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
                // The fill is set after the line call, so it relies on ApplyLineProperties having
                // left _spPr non-null. The fill colour is Dark1 with the pair 0.75 and 0.25.
                entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
                entries[11] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // Identical to slot 17, and the same as slot 18 except for DashStyle.Dash.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null,
                    DashStyle.Dash, null, null, null, null);
                entries[12] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // Passes null as the fourth value where most neighbouring slots pass 0.54. It
                // keeps a flat cap, single style, centred pen and round join.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                entries[13] = entry;
            }
            {
                StyleEntry entry = null;
                // No line, fill or text overrides. This slot keeps only what SetStyleEntry sets,
                // as slots 20, 21 and 29 do.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entries[14] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // The fourth value is 0.1 here and 0.05 in slot 16, against 0.54 in the other
                // Light1 lines.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.1, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                entries[15] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // Passes no width or other line settings, only the colour and its three values.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.05, null, null, null, null, null, null, null, null, null, null);
                entries[16] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, DashStyle.Dash, null, null, null, null);
                entries[17] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
                entries[18] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[19] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                // Slots 20 and 21 share one instance, as slots 5 and 6 do, so a change through
                // either slot affects both.
                entries[20] = entries[21] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 12700, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[22] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
                entries[23] = entry;
            }
            {
                StyleEntry entry = null;
                // Slot 24 is the only one that passes 0.95 for its Light1 text colour. It pairs
                // that colour with 16-point bold text, spacing 100 and baseline 0.
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.95));
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 16,
                    Bold = true,
                    Kerning = 1200,
                    Spacing = 100,
                    Baseline = 0,
                };
                // The radius 16.0 / 3 evaluates to about 5.33 in floating point. Writing 16 / 3
                // would use integer division and give 5.
                DO.OuterShadowEffect shadow = new DO.OuterShadowEffect
                {
                    Radius = 16.0 / 3,
                    Distance = 4.0,
                    Direction = 90.0,
                    Alignment = RectAlignment.Top,
                    RotateWithShape = false,
                };
                // The shadow colour is built from preset 35, and then its alpha, space and first
                // component are set directly. Component1 repeats the 35 passed to
                // CreatePresetColor.
                SchemeColor shadowColor = SchemeColor.CreatePresetColor(35);
                shadowColor.InternalAlpha = 102;
                shadowColor.Space = ColorDefaults.Preset;
                shadowColor.Component1 = 35;
                shadow.Color = shadowColor;
                // The effect list must be attached after the TextFormat assignment above, because
                // that assignment replaces _defRPr.
                DynamicArray<DO.Effect> effects = new DynamicArray<DO.Effect>(0);
                effects.Add(shadow);
                entry._defRPr.Effects = effects;
                entries[24] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Width 19050 with a round cap. Unlike slots 7 to 9, this PhColor slot passes 0, 0
                // to SetStyleEntry.
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, null, null, null, null, null);
                entries[25] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[26] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.95, null, 0.54, 9525, null, null, null, null, null, null, null, null, null);
                // Solid Light1 fill, where slot 11 uses a darkened Dark1 fill over the same line
                // settings.
                entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entries[27] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Light1, 0.85));
                entry._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200,
                };
                entries[28] = entry;
            }
            {
                StyleEntry entry = null;
                SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,  SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                entries[29] = entry;
            }
            // Assigned only after every slot is filled, so the style is never given a partly built
            // array.
            chartStyle.styleEntries = entries;
            return chartStyle;
        }
    } // end of class ChartStyle
} // end of namespace GrapeCity.Spreadsheet.Charts
