/*
 * Builds one complete chart style as a fixed table: a ChartStyle numbered 262, a default marker,
 * and thirty StyleEntry slots filled in index order. Every slot follows one pattern. SetStyleEntry
 * is called on the reusable obj variable with font, text color and modifier arguments. Optional
 * calls and field writes then add line, fill, text run and text body settings before obj is stored
 * at its index. Nothing else labels an entry, so its array position is the only tie to its role
 * and the indices must stay stable.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input and returns a new ChartStyle on each call; every value placed into it
        /// below is a constant.
        /// </summary>
        static ChartStyle CreateDefaultStyle34()
        {
            ChartStyle res = new ChartStyle(262);
            // Only symbol and size are given in the initializer, so any other MarkerLayout field
            // keeps whatever its constructor sets.
            res.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 5 };

            // Exactly 30 slots, indices 0 to 29; every slot is assigned below, with 20 and 21 set
            // by one shared assignment, so none is left null.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts null and is passed by ref to every SetStyleEntry call, so that helper can
            // assign it; the same variable carries each entry until it is stored in its slot.
            StyleEntry obj = null;

            // In every CreateThemeColorWithTransforms and ApplyLineProperties call in this method,
            // the two numbers after the theme color add up to 1, as 0.65 and 0.35 do here.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 0 is the only one with font size 10; the other text entries use 9, except
            // entry 24, which uses 14, and all share kerning 1200.
            obj._defRPr = new TextFormat(true) { FontSize = 10.000, Kerning = 1200 };
            entries[0] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The line pair 0.15 and 0.85 recurs in entries 2, 10 and 15; entries 1 and 15 differ
            // only in text color and text format, not in this line call.
            ApplyLineProperties(ref obj._spPr
                , SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[1] = obj;

            // Entry 2 is the only entry with AllowNoLineOverride on its own; its line matches
            // entry 1, and it adds a Background1 fill.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            // The fill is written after ApplyLineProperties because that call takes _spPr by ref
            // and can replace the object, so a fill set earlier could be lost.
            obj._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[2] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[3] = obj;

            // Entry 4 passes only the color and its two transform numbers here, leaving width,
            // cap, style, alignment and join null, unlike the Text1 lines around it.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null
                );
            obj._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            // Entry 4 is the only entry with text body properties; a new TextBodyProperties
            // replaces any earlier value before its fields are set.
            obj._bodyPr = new TextBodyProperties();
            obj._bodyPr.Rotation = 0.0;
            obj._bodyPr.SpaceFirstLastParagraph = true;
            obj._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            obj._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            obj._bodyPr.VerticalText = TextOrientation.Horizontal;
            obj._bodyPr.WrapText = true;
            // The left and right insets are twice the top and bottom ones, 3.84 against 1.92; text
            // is clipped on both axes, wrapped, and anchored centered.
            obj._bodyPr.InsetLeft = 3.84;
            obj._bodyPr.InsetTop = 1.92;
            obj._bodyPr.InsetRight = 3.84;
            obj._bodyPr.InsetBottom = 1.92;
            obj._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            obj._bodyPr.AnchorCentered = true;
            entries[4] = obj;

            // Entries 5 and 6 are identical except for the line value, 19050 against 25400; both
            // pass 1 as SetStyleEntry's second number and give the fill reference a style color
            // instead of a theme color.
            SetStyleEntry(ref obj, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Written after SetStyleEntry, so whatever color that call left in _fillRef is
            // replaced by the style color built from -1.
            obj._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Light1, null, null, null, 19050, null, null, null, null, null, null, null, null, null
                );
            entries[5] = obj;

            SetStyleEntry(ref obj, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            obj._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Light1, null, null, null, 25400, null, null, null, null, null, null, null, null, null
                );
            entries[6] = obj;

            // Entries 7, 9 and 25 set the line reference color to the style color from -1 and draw
            // with PhColor; 7 and 9 differ only in the width value, 28575 against 9525.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            obj._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null
                );
            entries[7] = obj;

            // Entry 8 sets both the line and the fill reference colors to the style color, and,
            // like entries 5 and 6, passes 1 as SetStyleEntry's second number.
            SetStyleEntry(ref obj, 0, 1, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            obj._lnRef._color = SchemeColor.CreateStyleColor(-1);
            obj._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525, null, null, null, null, null, null, null, null, null
                );
            entries[8] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            obj._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null
                );
            entries[9] = obj;

            // Entry 10 repeats entry 1 call for call and then sets the fill to Brush.Empty, the
            // only entry that does so.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            obj._spPr._fill = Brush.Empty;
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[10] = obj;

            // Entries 11, 13 and 27 share this line with 0.65 and 0.35; entry 11 adds a Dark1
            // solid fill transformed by 0.75 and 0.25, entry 27 a plain Light1 fill, and entry 13
            // no fill.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            obj._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = obj;

            // Entries 12, 13, 15 to 18 and 23 differ only in the pair given to
            // ApplyLineProperties: 0.35/0.65 for 12, 18 and 23, 0.65/0.35 for 13, 0.15/0.85 for
            // 15, 0.05/0.95 for 16 and 0.50/0.50 for 17.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[12] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[13] = obj;

            // Assigning _spPr outright discards whatever SetStyleEntry put there, so entries 14
            // and 29 keep only what CreateNoFillShapeProperties returns.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            obj._spPr = CreateNoFillShapeProperties();
            entries[14] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[15] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.05, 0.95, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[16] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.50, 0.50, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[17] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[18] = obj;

            // Entries 19, 22, 26 and 28 are built identically: the transformed text color with
            // size 9 text and no line or fill settings.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[19] = obj;

            // This entry carries both override modifiers and has no line, fill or text settings of
            // its own.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Slots 20 and 21 hold the same object, so a change made through one slot is visible
            // through the other.
            entries[21] = entries[20] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[22] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.35, 0.65, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            entries[23] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Entry 24 has the largest text, 14, and unlike the others it sets Bold false, Spacing
            // 0 and Baseline 0.0 explicitly.
            obj._defRPr = new TextFormat(true) { FontSize = 14.000, Bold = false, Kerning = 1200, Spacing = 0, Baseline = 0.0 };
            entries[24] = obj;

            // Entry 25 is the only dashed line: RoundDash with a round cap, no join, at 19050.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            obj._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round, null, null, null, DashStyle.RoundDash, null, null, null, null
                );
            entries[25] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[26] = obj;

            // Entry 27 matches entry 13's line and adds a Light1 solid fill, again written after
            // ApplyLineProperties so a replaced _spPr keeps it.
            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref obj._spPr,
                SchemeThemeColors.Text1, 0.65, 0.35, null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Inset, LineJoin.Round, null, null, null, null, null
                );
            obj._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            obj._defRPr = new TextFormat(true) { FontSize = 9.000, Kerning = 1200 };
            entries[28] = obj;

            SetStyleEntry(ref obj, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // As with entry 14, the whole shape property object is replaced, so the last slot has
            // only the settings CreateNoFillShapeProperties returns.
            obj._spPr = CreateNoFillShapeProperties();
            entries[29] = obj;

            // The table is attached only after every slot is filled, so the returned style never
            // carries a partly built entry array.
            res.styleEntries = entries;

            return res;
        }
    }
}
