/*
 * Builds the chart style numbered 258 as a ChartStyle with a full table of thirty style entries
 * and a circle default marker. One local entry variable is reused for every slot. SetStyleEntry
 * receives it by ref together with a theme font, a text color and modifier flags. The slot's line,
 * fill, text or 3D settings are then written onto it, and the reference is stored at the slot's
 * index. Line settings go through ApplyLineProperties, which also takes the shape properties by
 * ref, and direct fills are written only after that call. Every index from 0 to 29 is filled
 * before the array is attached to the result.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Linq;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents a chart style.
    /// </summary>
    public partial class ChartStyle
    {
        #region Style 258
        /// <summary>
        /// Each call builds a fresh ChartStyle and a fresh entry array, and the method takes no
        /// input.
        /// </summary>
        private static ChartStyle CreateDefaultStyle59()
        {
            var result = new ChartStyle(258);
            // There are thirty slots, indexed 0 to 29, and every index is written below, some by
            // sharing one object between two slots, so the stored array has no null entries.
            var entries = new StyleEntry[30];
            // Starts null, and SetStyleEntry gets it by ref, so that call must leave a usable
            // entry behind before any field such as _defRPr is written.
            StyleEntry entry = null;

            //00-01
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // The same 9-point TextFormat setup recurs for slots 2, 4, 10, 19, 22, 26 and 28, so
            // change them together if the shared text size should move.
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[0] = entry;
            // Slots 0 and 1 hold the same object reference, so a later change made through either
            // slot shows in both.
            entries[1] = entry;

            //02
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The pair passed after the color (0.15 and 0.85 here) adds up to 1 in every such call
            // in this file. Width 9525 is the base line width, and the 19050 and 28575 used later
            // are exactly twice and three times it.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // The fill is set after ApplyLineProperties, which may assign _spPr through its ref
            // parameter. Slot 10 repeats this line setup but uses an empty brush instead of this
            // Background1 fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[2] = entry;

            //03
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
            // Slot 3 is the only entry pairing Light1 text with bold 9-point text, and it gets no
            // shape properties beyond what SetStyleEntry provides.
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200, Bold = true };
            entries[3] = entry;

            //04
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Only the color and its two transform values are given here. Width, cap, style,
            // alignment and join stay null, unlike the fully spelled-out Text1 lines elsewhere.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null,
                null, null, null, null,
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            // Slot 4 is the only entry here that gets body text properties, taken from
            // CreateDefaultTextProperties.
            entry._bodyPr = CreateDefaultTextProperties();
            entries[4] = entry;

            //05
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The fill reference gets style color -1 in slots 5, 6 and 8, each of which also has a
            // PhColor solid fill. The line-drawn slots 7, 9 and 25 set the line reference instead.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            var scene = new Scene3D();
            scene._camera = new SceneCamera
            {
                Preset = PresetCamera.OrthographicFront,
            };
            scene._lightRig = new LightRig
            {
                Rig = LightRigType.BrightRoom,
                Direction = LightRigDirection.Top,
            };
            var shape = new Shape3D
            {
                _contourColor = new ExtrusionContourColor(true)
                {
                    _color = SchemeColor.CreateRgbColor(0),
                },
            };
            // This replaces the shape properties wholesale rather than patching them, so whatever
            // SetStyleEntry put in _spPr for this slot is dropped. The scene and 3D shape built
            // above reach the entry only here.
            entry._spPr = new ShapeProperties(false)
            {
                _fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor)),
                _scene3D = scene,
                _shape3D = shape,
            };
            entries[5] = entry;

            //06
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 6 and 8 differ only in line width: 19050 here against 9525 in slot 8.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 19050,
                null, null, null, null,
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[6] = entry;

            //07
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Round cap and join with the widest line in this style, 28575. Slot 9 has the same
            // setup at 9525.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575,
                GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[7] = entry;

            //08
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, null, null, null, 9525,
                null, null, null, null,
                null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;

            // The default marker is set on the style itself, not on an entry, so placing it
            // between slots 8 and 9 has no effect on the entries.
            result.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };

            //09
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
                GrapeCity.Drawing.LineCap.Round, null, null, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[9] = entry;

            //10
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // Assigning Brush.Empty, rather than leaving _fill as it was, gives this slot an
            // explicit empty fill behind its Text1 border.
            entry._spPr._fill = GrapeCity.Drawing.Brush.Empty;
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[10] = entry;

            //11
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // Slot 11 is the only entry with a transformed Dark1 fill, and its 0.75 and 0.25 pair
            // follows the same add-to-1 pattern as the line colors.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entries[11] = entry;

            //12
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // Slots 12, 18 and 23 use this exact line setup.
            entries[12] = entry;

            //13
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[13] = entry;

            //14
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // NoFillNoLine replaces the shape properties outright, and slot 29 does the same.
            entry._spPr = ShapeProperties.NoFillNoLine;
            entries[14] = entry;

            //15
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[15] = entry;

            //16
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // The pair 0.05 and 0.95 has the smallest first value in this style, here on a Text1
            // line at the base width.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05, 0.95, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[16] = entry;

            //17
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // This is the only even pair, 0.5 and 0.5, in the style.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[17] = entry;

            //18
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[18] = entry;

            //19
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[19] = entry;

            //20-21
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // One object fills both slots 20 and 21 and carries only what SetStyleEntry sets,
            // including the same no-fill and no-line override flags as slot 2.
            entries[20] = entries[21] = entry;

            //22
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[22] = entry;

            //23
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            entries[23] = entry;

            //24
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 is the only 14-point entry and the only one setting capitalization, spacing
            // and baseline, and it sets Italic to false explicitly.
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 14d,
                Kerning = 1200,
                Bold = true,
                Italic = false,
                Capitalization = TextCaps.All,
                Spacing = 50,
                Baseline = 0d,
            };
            entries[24] = entry;

            //25
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Dash style is the tenth argument, after the cap, style, alignment and join
            // arguments. This dotted line leaves join null, unlike the round-joined slots 7 and 9.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050,
                GrapeCity.Drawing.LineCap.Round, null, null, null,
                GrapeCity.Drawing.DashStyle.RoundDot, null, null, null, null);
            entries[25] = entry;

            //26
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[26] = entry;

            //27
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, null, 9525,
                GrapeCity.Drawing.LineCap.Flat, GrapeCity.Drawing.LineStyle.Single, GrapeCity.Drawing.PenAlignment.Center, GrapeCity.Drawing.LineJoin.Round,
                null, null, null, null, null);
            // Slot 27 repeats slot 13's line but adds a Light1 solid fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            //28
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.None, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9d, Kerning = 1200 };
            entries[28] = entry;

            //29
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._spPr = ShapeProperties.NoFillNoLine;
            entries[29] = entry;

            // The array is attached only once all thirty slots are set, after the default marker
            // was assigned above.
            result.styleEntries = entries;
            return result;
        }
        #endregion
    }
}
