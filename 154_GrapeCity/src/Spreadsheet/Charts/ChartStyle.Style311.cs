/*
 * Builds chart style 311 as a ChartStyle with a size-4 circle default marker and a table of thirty
 * style entries, and every slot from 0 to 29 is filled. CreateDefault5 reuses one local entry
 * variable, which is handed by ref to each SetStyleEntry call. The lines after each call adjust
 * that entry's shape, line, fill or text properties, and the entry is then stored in the table
 * before the next call. Slots 5 and 6 share one entry reference, as do slots 20 and 21. The
 * finished table is attached to the style only at the end, and then the style is returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Builds the style entirely from literals. Colours are kept as theme references made by
        /// SchemeColor.CreateThemeColor and CreateThemeColorWithTransforms, not as fixed values.
        /// </summary>
        private static ChartStyle CreateDefault5()
        {
            // The constructor receives 311, the same number as in this file's name. The marker and
            // the entry table are set afterwards through private fields.
            ChartStyle a = new ChartStyle(311);
            // The object initializer writes the marker fields directly: a circle symbol with size
            // 4.
            a.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 4,
            };
            // Thirty slots, indexed 0 to 29, and each one is assigned below. Adding an entry means
            // enlarging this size as well, or the store throws IndexOutOfRangeException.
            var b = new StyleEntry[30];
            // c starts null and is passed by ref to every SetStyleEntry call. Each b[i] = c copies
            // whatever reference c holds at that moment into the table.
            StyleEntry c = null;

            // Entry 0 passes StyleEntryModifier.None explicitly. Its Dark1 font colour with the
            // 0.5/0.5 transform pair recurs in entries 1, 3, 10, 19, 22, 24, 26 and 28.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5),
                StyleEntryModifier.None);
            // All text formats here use kerning 1200, and all but entry 24 use size 9. Only entry
            // 0 sets Capitalization to All.
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.All
            };
            b[0] = c;

            // This call leaves out the modifier argument, unlike entry 0, so SetStyleEntry's
            // default for that case applies. The braces that follow form a plain block that always
            // runs.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            {
                // Text1 with 0.15 and 0.85. Like every two-value transform pair in this method,
                // the two values sum to 1. This exact line call recurs in entries 2, 15 and 22.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.15,
                    0.85,
                    null,
                    9525.0, LineCap.Round,
                    LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[1] = c;

            // The two override flags are combined with bitwise OR, so StyleEntryModifier is used
            // as a set of flags. Entries 20 and 21 receive the same combination.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride
                );
            {
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.15,
                    0.85,
                    null,
                    9525.0, LineCap.Round,
                    LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
                // The Background1 brush is written after ApplyLineProperties has worked on the
                // same _spPr, so it is the last fill this method sets for entry 2.
                c._spPr._fill = new SolidColorBrush(
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Background1)
                    );
            }
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[2] = c;

            // Entry 3 gets text formatting but no line or fill call, so its _spPr stays as
            // SetStyleEntry produced it.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[3] = c;

            // The font colour here is based on Background1 rather than Dark1, unlike the
            // neighbouring entries.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.65, 0.35)
                );
            {
                // The line colour here is Dark1 rather than Text1. Every argument after the
                // transform pair is null, so this call passes no width, cap or join.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Dark1,
                    0.25,
                    0.75,
                    null, null, null, null, null, null, null, null, null, null, null);
                // Entry 27 also uses a plain Light1 fill.
                c._spPr._fill = new SolidColorBrush(
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)
                    );

                c._defRPr = new TextFormat(true)
                {
                    FontSize = 9,
                    Kerning = 1200
                };

                // Entry 4 is the only entry given a TextBodyProperties. It is created fresh before
                // any property is set, so none of the following assignments can reach a null
                // _bodyPr.
                c._bodyPr = new TextBodyProperties();
                c._bodyPr.Rotation = 0;
                c._bodyPr.SpaceFirstLastParagraph = true;
                c._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
                c._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
                c._bodyPr.VerticalText = TextOrientation.Horizontal;
                c._bodyPr.WrapText = true;

                // The left and right insets, 3.84, are exactly twice the top and bottom insets,
                // 1.92.
                c._bodyPr.InsetLeft = 3.84;
                c._bodyPr.InsetTop = 1.92;
                c._bodyPr.InsetRight = 3.84;
                c._bodyPr.InsetBottom = 1.92;

                c._bodyPr.AnchorAlignment = VerticalAlignment.Center;
                c._bodyPr.AnchorCentered = true;

                c._bodyPr.AutoFit = ChartDefaults.Rect;
            }

            b[4] = c;

            // Entries 5 to 8 pass 0, 2, 1 where the plain entries pass 0, 0, 0, and entries 9 and
            // 25 pass 0, 2, 0. These are the only entries whose style references are then given a
            // colour.
            SetStyleEntry(
                ref c,
                0, 2, 1,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            {
                // Both reference colours are overwritten with CreateStyleColor(-1) after
                // SetStyleEntry has run. Entries 9 and 25 overwrite only _lnRef.
                c._lnRef._color = SchemeColor.CreateStyleColor(-1);
                c._fillRef._color = SchemeColor.CreateStyleColor(-1);

                // PhColor with no transform values. The trailing 0.95 appears only here and in
                // entry 8, and the two calls are otherwise identical.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.PhColor,
                    null, null, null,
                    9525.0, LineCap.Round,
                    LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, 0.95);

                // The stops array starts with three null slots, and all three are filled by index
                // before the brush is assigned to _fill.
                var gradLinear = new GradientBrush()
                {
                    RotateWithShape = true,
                    GradientStops = new SchemeGradientStop[3]
                };
                // The stop positions run 0, 50000 and 100000, so the middle stop sits halfway
                // between the ends. Across the stops the fourth transform value rises 0.67, 0.73,
                // 0.81, and the first is 1.1 at the start and 1.05 for the other two.
                gradLinear.GradientStops[0] = new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.1, null, null, 0.67, 1.05),
                    0);
                gradLinear.GradientStops[1] = new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.73, 1.03),
                    50000);
                gradLinear.GradientStops[2] = new SchemeGradientStop(
                    CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 1.05, null, null, 0.81, 1.09),
                    100000);
                gradLinear.Angle = 90;
                gradLinear.Scaled = false;
                // The gradient is written after the line call, so it is the last fill set for this
                // entry.
                c._spPr._fill = gradLinear;
            }
            // The chained assignment stores one reference in both slots 5 and 6. A later change
            // made through either index affects both.
            b[5] = b[6] = c;

            SetStyleEntry(
                ref c,
                0, 2, 1,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            {
                c._lnRef._color = SchemeColor.CreateStyleColor(-1);
                c._fillRef._color = SchemeColor.CreateStyleColor(-1);

                // Entry 7 differs from its neighbours: it passes 15875 where they pass 9525.0,
                // uses a Flat cap, and leaves line style and alignment null while keeping the
                // Round join.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.PhColor,
                    null, null, null,
                    15875, LineCap.Flat,
                    null, null, LineJoin.Round,
                    null, null, null, null, null);
            }
            b[7] = c;

            SetStyleEntry(
                ref c,
                0, 2, 1,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            {
                c._lnRef._color = SchemeColor.CreateStyleColor(-1);
                c._fillRef._color = SchemeColor.CreateStyleColor(-1);

                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.PhColor,
                    null, null, null,
                    9525.0, LineCap.Round,
                    LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, 0.95);
            }
            b[8] = c;

            // Entry 9 colours only the line reference. Its fill reference stays as SetStyleEntry
            // set it, and no fill brush is assigned.
            SetStyleEntry(
                ref c,
                0, 2, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.None);
            {
                c._lnRef._color = SchemeColor.CreateStyleColor(-1);

                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.PhColor,
                    null, null, null,
                    9525.0, LineCap.Flat,
                    null, null, LineJoin.Round,
                    null, null, null, null, null);
            }
            b[9] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            {
                // Entry 10 repeats entry 1's colour pair but stops after the width argument,
                // leaving cap, style, alignment and join null.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.15,
                    0.85,
                    null,
                    9525.0,
                    null, null, null, null, null, null, null, null, null);
            }
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[10] = c;

            // Equal 0.5 transforms give a mid-tone line. The fill uses Background1 with
            // 0.75/0.25.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                // Entry 11's fill is the only solid fill in this method built with transforms.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.5,
                    0.5,
                    null,
                    9525.0,
                    null, null, null, null, null, null, null, null, null);
                c._spPr._fill = new SolidColorBrush(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Background1, 0.75, 0.25)
                    );
            }
            b[11] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                // DashStyle.Dot marks a dotted line. Entry 23 repeats this exact call, and entry
                // 17 uses the same dash with the 0.5/0.5 pair.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.35,
                    0.65,
                    null,
                    9525.0,
                    null, null, null, null,
                    DashStyle.Dot,
                    null, null, null, null);
            }
            b[12] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                // Entry 13 repeats entry 11's line call but assigns no fill.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.5,
                    0.5,
                    null,
                    9525.0,
                    null, null, null, null, null, null, null, null, null);
            }
            b[13] = c;

            // Entry 14 is kept exactly as SetStyleEntry builds it, with nothing added afterwards.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            b[14] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.15,
                    0.85,
                    null,
                    9525.0, LineCap.Round,
                    LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            b[15] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                // Entry 16 uses 0.05 and 0.95, the most uneven pair in the method. All later line
                // arguments are null, so no width is passed.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.05,
                    0.95,
                    null, null, null, null, null, null, null, null, null, null, null);
            }
            b[16] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.5,
                    0.5,
                    null,
                    9525.0,
                    null, null, null, null,
                    DashStyle.Dot,
                    null, null, null, null);
            }
            b[17] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                // Entry 18 is entry 12's line without the dot dash.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.35,
                    0.65,
                    null,
                    9525.0,
                    null, null, null, null, null, null, null, null, null);
            }
            b[18] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            // Entry 19 matches entry 3 exactly, as do entries 26 and 28.
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[19] = c;

            // Entries 20 and 21 share this reference and carry only the two override flags, with
            // no line, fill or text settings.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            b[20] = b[21] = c;

            // Entry 22 rebuilds the same settings as entry 1, call for call.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            {
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.15,
                    0.85,
                    null,
                    9525.0, LineCap.Round,
                    LineStyle.Single, PenAlignment.Center, LineJoin.Round,
                    null, null, null, null, null);
            }
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[22] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.35,
                    0.65,
                    null,
                    9525.0,
                    null, null, null, null,
                    DashStyle.Dot,
                    null, null, null, null);
            }
            b[23] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            // Entry 24 is the only text format at size 14 rather than 9. It is also the only one
            // that sets Spacing and Baseline, and it states Capitalization None explicitly.
            c._defRPr = new TextFormat(true)
            {
                FontSize = 14,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 20,
                Baseline = 0
            };
            b[24] = c;

            // Entry 25 uses the same reference numbers and line reference colour as entry 9. Its
            // line call leaves the join null where entry 9 passes Round.
            SetStyleEntry(
                ref c,
                0, 2, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                c._lnRef._color = SchemeColor.CreateStyleColor(-1);

                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.PhColor,
                    null, null, null,
                    9525.0, LineCap.Flat,
                    null, null, null, null, null, null, null, null);
            }
            b[25] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[26] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            {
                // This is the same 0.5/0.5 Text1 line as entries 11 and 13, here paired with a
                // Light1 fill.
                ApplyLineProperties(
                    ref c._spPr,
                    SchemeThemeColors.Text1,
                    0.5,
                    0.5,
                    null,
                    9525.0,
                    null, null, null, null, null, null, null, null, null);
                c._spPr._fill = new SolidColorBrush(
                    SchemeColor.CreateThemeColor(SchemeThemeColors.Light1)
                    );
            }
            b[27] = c;

            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5));
            c._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            b[28] = c;

            // Entry 29, the last slot, is a bare entry like entry 14.
            SetStyleEntry(
                ref c,
                0, 0, 0,
                ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));

            b[29] = c;

            // The table is attached only after all thirty slots are filled, so a partly built
            // table is never reachable through a.
            a.styleEntries = b;

            // Each call returns a new instance, because a is constructed inside the method.
            return a;
        }
    }
}
