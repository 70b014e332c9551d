/*
 * Builds a ChartStyle numbered 203 and fills its table of thirty StyleEntry objects in one static
 * method. Each braced block follows the same pattern. SetStyleEntry receives the shared defStyle
 * variable by reference, along with the minor theme font, a font color and a modifier. The block
 * then adjusts shape properties (_spPr), default run properties (_defRPr), body properties or
 * style-reference colors, and stores defStyle at a literal index. The defStyle variable and the
 * styles array are the only state carried between blocks, and the array is attached to the style
 * after index 29 is written.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and reads no instance state, so each call allocates a new ChartStyle and
        /// a new array. Every index is written as a literal in its block, so swapping two blocks
        /// swaps which index holds which settings.
        /// </summary>
        private static ChartStyle BuildDefaultStyles2()
        {
            // The number 203 goes to the constructor. The marker default on the next line belongs
            // to the style as a whole, not to any single entry.
            ChartStyle style = new ChartStyle(203);
            // Markers default to circles of size 6, written straight into the _symbol and _size
            // fields.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
            // Starts null and is passed by reference to every SetStyleEntry call, so each block's
            // later field writes go to whatever object that call leaves in the variable.
            StyleEntry defStyle = null;
            // Thirty slots, indices 0 to 29. A block below assigns each one, so no slot is still
            // null when the array is attached.
            StyleEntry[] styles = new StyleEntry[30];
            {
                // Entry 0 is text only, with Text1 under the transform pair 0.65 and 0.35. In
                // every CreateThemeColorWithTransforms call in this file, the two numeric values
                // add up to 1.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                // Bold 9-point text with Kerning 1200 replaces whatever run format SetStyleEntry
                // left. Entries 19, 22, 26 and 28 have the same color and size and differ from
                // this one only by not being bold.
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Bold = true,
                    Kerning = 1200
                };
                styles[0] = defStyle;
            }


            {
                // Entry 1 uses the same text color as entry 0, then adds a line and a non-bold run
                // format.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                // Text1 line under 0.25/0.75, width 19050 (twice the 9525 used by most entries
                // here), round cap and join, single style, centered pen. Arguments are positional,
                // so a value shifted one slot lands on a different property. The fourth argument
                // and the five after the join are null in every call in this file.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.25,
                                 0.75,
                                 null,
                                 19050.0,
                                 LineCap.Round,
                                 LineStyle.Single,
                                 PenAlignment.Center,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                // Non-bold 9-point run properties. ApplyLineProperties only received _spPr, so
                // writing _defRPr here does not depend on that call.
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[1] = defStyle;
            }

            {
                // Entries 2 and 20 are the only ones that pass AllowNoFillOverride and
                // AllowNoLineOverride, OR-ed into a single modifier value; every other entry
                // passes None.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
                // A thin Text1 line under 0.15/0.85, width 9525, with round cap and join.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.15,
                                 0.85,
                                 null,
                                 9525.0,
                                 LineCap.Round,
                                 LineStyle.Single,
                                 PenAlignment.Center,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                // Written after ApplyLineProperties because that call takes _spPr by reference and
                // may reassign it. A fill set before the call could end up on a discarded object.
                defStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[2] = defStyle;
            }
            {
                // Entry 3 is text only, with Text1 under 0.75/0.25 instead of the 0.65/0.35 pair
                // most text entries use.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75d, 0.25d, null, null, null, null),
                    StyleEntryModifier.None);
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[3] = defStyle;
            }
            {
                // Entry 4 uses Dark1 for both the text color and the line, adds a Light1 fill, and
                // is the only entry in this file that sets _bodyPr.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                // Only the color and the 0.25/0.75 pair are given. Width, cap, style, alignment
                // and join are all null, unlike entry 1, which names each of them.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Dark1,
                                 0.25,
                                 0.75,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                // A solid Light1 fill, set on the _spPr left by ApplyLineProperties, for the same
                // ordering reason as in entry 2.
                defStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                // A new TextBodyProperties object replaces any body settings from SetStyleEntry
                // before each property is assigned.
                defStyle._bodyPr = new TextBodyProperties();
                defStyle._bodyPr.Rotation = 0;
                defStyle._bodyPr.SpaceFirstLastParagraph = true;
                // Text overflowing either vertically or horizontally is clipped, while WrapText
                // below still breaks lines within the available width.
                defStyle._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
                defStyle._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
                defStyle._bodyPr.VerticalText = TextOrientation.Horizontal;
                defStyle._bodyPr.WrapText = true;
                // Insets are 3.84 left and right and 1.92 top and bottom, a 2 to 1 ratio between
                // the horizontal and vertical margins.
                defStyle._bodyPr.InsetLeft = 3.84;
                defStyle._bodyPr.InsetTop = 1.92;
                defStyle._bodyPr.InsetRight = 3.84;
                defStyle._bodyPr.InsetBottom = 1.92;
                // Text is anchored at the vertical center, with AnchorCentered also set.
                defStyle._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                defStyle._bodyPr.AnchorCentered = true;
                // The global:: qualifier resolves ChartDefaults from the global namespace, so a
                // type of the same name inside the GrapeCity namespaces cannot shadow it.
                defStyle._bodyPr.AutoFit = global::ChartDefaults.Rect;
                styles[4] = defStyle;
            }

            {
                // Entries 5 and 6 share the same patterned fill and inner shadow. Only entry 5
                // also sets the effect-reference color.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                // The fill and effect references take a style color built from -1. Entries 6 and 8
                // set the fill reference the same way, and entries 7, 9 and 25 set the line
                // reference this way.
                defStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
                defStyle._effectRef._color = SchemeColor.CreateStyleColor(-1);
                // CreateSpPr supplies a new shape-properties object, so the fill and effects below
                // go onto it rather than onto anything SetStyleEntry left in _spPr.
                defStyle._spPr = CreateSpPr();
                // A NarrowHorizontal pattern whose first color is PhColor under 0.2/0.8 and whose
                // second is plain PhColor.
                defStyle._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowHorizontal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2d, 0.8d, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
                // The list is created with argument 0 and filled by Add. The block's braces scope
                // this variable, which lets entry 6 declare another one with the same name.
                DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
                // A single inner shadow, radius 12, colored with PhColor.
                effects.Add(new InnerShadowEffect() { Radius = 12, Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor) });
                defStyle._spPr._effects = effects;
                styles[5] = defStyle;
            }
            {
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                // Same fill and shadow as entry 5, but _effectRef keeps whatever color
                // SetStyleEntry gave it.
                defStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
                defStyle._spPr = CreateSpPr();
                defStyle._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowHorizontal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2d, 0.8d, null, null, null, null), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
                DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
                effects.Add(new InnerShadowEffect() { Radius = 12, Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor) });
                defStyle._spPr._effects = effects;
                styles[6] = defStyle;
            }
            {
                // Entry 7 is a line-only entry: the line reference takes the -1 style color, and
                // the line itself is drawn in PhColor.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                defStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
                // Width 28575, three times 9525, with flat cap and round join. Both transform
                // slots are null, so PhColor gets no numeric pair here, unlike the Text1 lines.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.PhColor,
                                 null,
                                 null,
                                 null,
                                 28575.0,
                                 LineCap.Flat,
                                 null,
                                 null,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[7] = defStyle;
            }
            {
                // Entry 8 is a plain solid PhColor fill on a new shape-properties object, with no
                // line or text settings.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                defStyle._fillRef._color = SchemeColor.CreateStyleColor(-1);
                defStyle._spPr = CreateSpPr();
                defStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
                styles[8] = defStyle;
            }
            {
                // Entry 9 repeats entry 7 with width 9525 instead of 28575.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                defStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.PhColor,
                                 null,
                                 null,
                                 null,
                                 9525.0,
                                 LineCap.Flat,
                                 null,
                                 null,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[9] = defStyle;
            }
            {
                // Entry 10 combines the usual 0.65/0.35 text color with a line and 9-point text.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                // A thin Text1 line under 0.15/0.85, width 9525. Cap, style, alignment and join
                // are left null, unlike entry 2's line with the same pair.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.15,
                                 0.85,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[10] = defStyle;
            }
            {
                // Entry 11 pairs a Text1 line with a solid fill of Dark1 under 0.75/0.25.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                // Text1 under 0.5/0.5, width 9525, with every other line setting null. Entry 27
                // uses the same line with a different fill.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.5,
                                 0.5,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                // Set after the line for the same reason as in entry 2, since ApplyLineProperties
                // may reassign _spPr.
                defStyle._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
                styles[11] = defStyle;
            }
            {
                // Entries 12, 17 and 23 are built from identical arguments: a Text1 line under
                // 0.35/0.65, width 9525, round join. Entry 13 differs only by the 0.5/0.5 pair,
                // and entry 18 only by leaving the join null.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.35,
                                 0.65,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[12] = defStyle;
            }
            {
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.5,
                                 0.5,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[13] = defStyle;
            }
            {
                // Entry 14 holds only what SetStyleEntry produces, with no further changes; entry
                // 29 is built the same way.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                styles[14] = defStyle;
                // Entry 15 is built inside the same braces by calling SetStyleEntry again before
                // its line is applied.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                // A Text1 line under 0.15/0.85 with no width, cap or join. Entry 16 differs only
                // by the 0.05/0.95 pair.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.15,
                                 0.85,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[15] = defStyle;
            }
            {
                // Entry 16 is line only: the lightest Text1 transform pair in this file, with no
                // width given.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.05,
                                 0.95,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[16] = defStyle;
            }
            {
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.35,
                                 0.65,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[17] = defStyle;
            }
            {
                // Entry 18 is the same as entry 17 except that the join argument is null.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.35,
                                 0.65,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[18] = defStyle;
            }
            {
                // Entry 19 is text only: 0.65/0.35 Text1 at 9 points, matching entries 22, 26 and
                // 28.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[19] = defStyle;
            }
            {
                // Entry 20 carries the same two override flags as entry 2, but no line, fill or
                // run format.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
                // Both indices hold one reference, so a later change made through either index
                // shows up in both.
                styles[20] = styles[21] = defStyle;
            }
            {
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[22] = defStyle;
            }
            {
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.35,
                                 0.65,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 LineJoin.Round,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[23] = defStyle;
            }
            {
                // Entry 24 is the largest text in the table: Text1 under 0.5/0.5, 18 points, bold,
                // all capitals.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null),
                    StyleEntryModifier.None);
                // Spacing takes its value from the class constant DEFAULT_GAP_WIDTH, and Baseline
                // is set explicitly to 0.
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 18,
                    Bold = true,
                    Kerning = 1200,
                    Capitalization = TextCaps.All,
                    Spacing = DEFAULT_GAP_WIDTH,
                    Baseline = 0
                };
                styles[24] = defStyle;
            }
            {
                // Entry 25 is like entry 7, with the line reference set to the -1 style color.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                defStyle._lnRef._color = SchemeColor.CreateStyleColor(-1);

                // PhColor line of width 19050 with a flat cap. Unlike entries 7 and 9, the join is
                // left null.
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.PhColor,
                                 null,
                                 null,
                                 null,
                                 19050.0,
                                 LineCap.Flat,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                styles[25] = defStyle;
            }
            {
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[26] = defStyle;
            }
            {
                // Entry 27 has the same line as entry 11, but with a plain Light1 fill instead of
                // transformed Dark1.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                ApplyLineProperties(ref defStyle._spPr,
                                 SchemeThemeColors.Text1,
                                 0.5,
                                 0.5,
                                 null,
                                 9525.0,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null);
                // Set after ApplyLineProperties, since that call receives _spPr by reference and
                // may replace it.
                defStyle._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
                styles[27] = defStyle;
            }

            {
                // Entry 28 repeats the text-only settings of entries 19, 22 and 26.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null),
                    StyleEntryModifier.None);
                defStyle._defRPr = new TextFormat(true)
                {
                    FontSize = 9.0,
                    Kerning = 1200
                };
                styles[28] = defStyle;
            }
            {
                // Entry 29 matches entry 14: only the SetStyleEntry result, with Dark1 font color
                // and no modifier.
                SetStyleEntry(ref defStyle,
                    0,
                    0,
                    0,
                    ThemeFont.Minor,
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                    StyleEntryModifier.None);
                styles[29] = defStyle;
            }

            // The array is attached once all thirty slots are written. The returned style is then
            // the only holder of it, because the method keeps no other reference.
            style.styleEntries = styles;
            return style;
        }
    }
}
