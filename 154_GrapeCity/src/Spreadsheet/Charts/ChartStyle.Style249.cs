/*
 * Builds the built-in chart style numbered 249 as a ChartStyle holding a fixed array of 30 style
 * entries. Each block first passes the shared styleEntry variable by ref to SetStyleEntry, along
 * with a theme font, a text color and a modifier. It then adds line properties, a fill, default
 * run properties or body properties, and stores the result at a fixed index. Slots 5 and 6 hold
 * one shared object, and so do slots 20 and 21. The array is attached to the new style only after
 * every slot is assigned, and the style is then returned.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Spreadsheet.Charts
{
    using VerticalText = Spreadsheet.Drawing.TextOrientation;
    public partial class ChartStyle
    {
        /// <summary>
        /// Takes no input; every value comes from literals and the static helpers of this partial
        /// class, and the caller receives a new ChartStyle with all 30 slots assigned.
        /// </summary>
        static ChartStyle CreateDefaultStyles37()
        {
            // 249 goes to the constructor; the marker set next is stored on the style itself,
            // outside the entry array.
            var diff = new ChartStyle(249);
            diff.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };

            // Thirty slots, indices 0 through 29; each one is written below, two pairs by chained
            // assignment, so no slot is null when the array is attached.
            var styleEntries = new StyleEntry[30];

            // One variable is reused for every entry; SetStyleEntry receives it by ref at the
            // start of each block, and whatever it holds at the end of that block is what goes
            // into the array.
            StyleEntry styleEntry = null;

            // Used only by the text insets of entry 4, to turn EMU values into pixels.
            var vpc = Spreadsheet.IO.OpenXml.UnitConverter.DefaultInternal;

            // Style 1

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            // Capitalization All appears only on this entry; entries 1 and 24 set None explicitly,
            // and the rest leave it at whatever TextFormat(true) gives. Font size 9 and kerning
            // 1200 recur in every run format here, except entry 24, which uses size 16.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.All,
            };

            // Every entry that gets a _defRPr clears the effects' inner array right after building
            // it, so no entry keeps whatever the constructor placed there.
            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[0] = styleEntry;

            // Style 2

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            // Wherever a call passes both values in second and third place, they sum to 1: 0.15
            // and 0.85 here, 0.65 and 0.35 in the text color above. This holds for every
            // ApplyLineProperties and CreateThemeColorWithTransforms call in this method. Every
            // later argument here is null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.15d,
                0.85d,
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

            // Spacing 20 is set with NormalizeHeight false and Baseline 0.0 spelled out; entry 28
            // repeats Spacing 20, and entry 24 uses 50.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Capitalization = TextCaps.None,
                Spacing = 20,
                NormalizeHeight = false,
                Baseline = 0.0
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[1] = styleEntry;

            // Style 3

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);

            // Entry 2 is one of the entries built with AllowNoFillOverride and
            // AllowNoLineOverride; the other is the object shared by slots 20 and 21, and all the
            // rest use None. This line call sets cap, style, alignment and join, and entry 15
            // passes exactly the same arguments.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.15d,
                0.85d,
                null,
                9525,
                LineCap.Flat,
                LineStyle.Single,
                PenAlignment.Inset,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            // The fill is written after ApplyLineProperties because that call takes _spPr by ref
            // and can assign a different object to it. A fill set earlier could end up on an
            // object the entry no longer references.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[2] = styleEntry;

            // Style 4

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.75d, 0.25d, null, null, null, null), StyleEntryModifier.None);

            // Same run format as entry 26; the two differ only in the text color pair given to
            // SetStyleEntry, 0.75/0.25 here and 0.65/0.35 there.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[3] = styleEntry;

            // Style 5

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), StyleEntryModifier.None);

            // Built with CreateSpPr instead of ApplyLineProperties, so this entry gets a fill but
            // passes no line values of its own; entry 5 does the same.
            styleEntry._spPr = CreateSpPr();

            // The fill is Text1 with the 0.5/0.5 pair, while the text color passed to
            // SetStyleEntry is Background1.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.5d, 0.5d, null, null, null, null));

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };

            styleEntry._defRPr.Effects._innerArray = null;

            // Only this entry gets body properties; every other entry leaves _bodyPr as
            // SetStyleEntry left it.
            styleEntry._bodyPr = new TextBodyProperties();

            // Rotation 0 with the Horizontal text mode keeps the label upright; overflow is
            // clipped in both directions, while WrapText lets lines break inside the box.
            styleEntry._bodyPr.Rotation = 0;
            styleEntry._bodyPr.SpaceFirstLastParagraph = true;
            styleEntry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            styleEntry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;

            styleEntry._bodyPr.VerticalText = VerticalText.Horizontal;
            styleEntry._bodyPr.WrapText = true;
            // Insets are given in EMUs and converted through vpc. At 914400 EMU per inch, 36576
            // EMU is 0.04 inch for left and right, and 18288 EMU is 0.02 inch for top and bottom.
            // The sides therefore get twice the top and bottom padding.
            styleEntry._bodyPr.InsetLeft = vpc.EmusToPixelsFP(36576);
            styleEntry._bodyPr.InsetTop = vpc.EmusToPixelsFP(18288);
            styleEntry._bodyPr.InsetRight = vpc.EmusToPixelsFP(36576);
            styleEntry._bodyPr.InsetBottom = vpc.EmusToPixelsFP(18288);
            styleEntry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            styleEntry._bodyPr.AnchorCentered = true;
            styleEntry._bodyPr.AutoFit = ChartDefaults.Rect;

            styleEntries[4] = styleEntry;

            // Style 6

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // CreateStyleColor(-1) goes into the fill reference's color here; entries 7, 9 and 25
            // write the same value into the line reference, and entry 8 writes it into both.
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            styleEntry._spPr = CreateSpPr();
            // The fill uses PhColor with only the fourth argument set, 0.7; unlike the Text1
            // calls, no summing pair is passed.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.7d, null, null, null));

            // Chained assignment stores one object in slots 5 and 6, so a later change made
            // through either slot shows in both.
            styleEntries[5] = styleEntries[6] = styleEntry;

            // Style 7

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            // The PhColor line entries, 7, 8, 9 and 25, pass null for both pair values, and 7 and
            // 8 add 0.6 in fourth place. They differ in the fifth argument: 19050 here, then
            // 38100, 9525 and 15875.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor,
                null,
                null,
                0.6d,
                19050,
                LineCap.Round,
                null,
                null,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[7] = styleEntry;

            // Style 8

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // Entry 8 is the only one that sets both references to the -1 style color. It is also
            // the only PhColor line entry that gets a Light1 fill afterwards.
            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            styleEntry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor,
                null,
                null,
                0.6d,
                38100,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            // Written after ApplyLineProperties for the same reason as in entry 2.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntries[8] = styleEntry;

            // Style 9

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor,
                null,
                null,
                null,
                9525,
                LineCap.Round,
                null,
                null,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[9] = styleEntry;

            // Style 10

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            // Same line color and pair as entry 1, but with 9525 in fifth place where entry 1
            // passes null; the run format drops entry 1's spacing and capitalization settings.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.15d,
                0.85d,
                null,
                9525,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[10] = styleEntry;

            // Style 11

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // Entries 13 and 27 repeat this line call, entry 13 adding a Miter join.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.65d,
                0.35d,
                null,
                9525,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            // The fill uses Dark1 rather than Text1 as its base, with the 0.75/0.25 pair; entry 27
            // keeps the same line but takes a plain Light1 fill.
            styleEntry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75d, 0.25d, null, null, null, null));

            styleEntries[11] = styleEntry;

            // Style 12

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // Entries 17 and 23 make this exact call; entry 18 differs only by leaving the join
            // null.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.35d,
                0.65d,
                null,
                9525,
                null,
                null,
                null,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[12] = styleEntry;

            // Style 13

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.65d,
                0.35d,
                null,
                9525,
                null,
                null,
                null,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[13] = styleEntry;

            // Style 14

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // Stored with nothing beyond what SetStyleEntry set up; the object at slots 20 and 21
            // and entry 29 are built the same way, 20 and 21 with the two override modifiers.
            styleEntries[14] = styleEntry;

            // Style 15

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.15d,
                0.85d,
                null,
                9525,
                LineCap.Flat,
                LineStyle.Single,
                PenAlignment.Inset,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[15] = styleEntry;

            // Style 16

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            // Same line call as entries 1 and 22, but the text color is plain Dark1 and no run
            // format is set.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.15d,
                0.85d,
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

            styleEntries[16] = styleEntry;

            // Style 17

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.35d,
                0.65d,
                null,
                9525,
                null,
                null,
                null,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[17] = styleEntry;

            // Style 18

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.35d,
                0.65d,
                null,
                9525,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            styleEntries[18] = styleEntry;

            // Style 19

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            // Differs from entry 26 only by spelling out Baseline 0.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Baseline = 0
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[19] = styleEntry;

            // Style 20

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);

            // Slots 20 and 21 share one object, as 5 and 6 do, so a change through either slot
            // affects both.
            styleEntries[20] = styleEntries[21] = styleEntry;

            // Style 22

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.15d,
                0.85d,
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

            // Same run format as entry 26, with the 0.15/0.85 line of entry 1 added.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[22] = styleEntry;

            // Style 23

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.35d,
                0.65d,
                null,
                9525,
                null,
                null,
                null,
                LineJoin.Miter,
                null,
                null,
                null,
                null,
                null);

            styleEntries[23] = styleEntry;

            // Style 24

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            // The only entry built on ThemeFont.Major and the only run format not at size 9. It
            // sets Bold and Italic to false explicitly and uses spacing 50.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 16,
                Bold = false,
                Italic = false,
                Capitalization = TextCaps.None,
                Kerning = 1200,
                Spacing = 50,
                NormalizeHeight = false,
                Baseline = 0
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[24] = styleEntry;

            // Style 25

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            styleEntry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            // The PhColor line here passes no join and no fourth value, unlike entries 7 and 8;
            // 15875 sits in fifth place.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.PhColor,
                null,
                null,
                null,
                15875,
                LineCap.Round,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            styleEntries[25] = styleEntry;

            // Style 26

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[26] = styleEntry;

            // Style 27

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.65d,
                0.35d,
                null,
                9525,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null);

            // Entry 27 pairs the line of entry 11 with a Light1 fill, where entry 11 uses Dark1
            // with 0.75/0.25.
            styleEntry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            styleEntries[27] = styleEntry;

            // Style 28

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(GrapeCity.Core.SchemeThemeColors.Text1, 0.65d, 0.35d, null, null, null, null), StyleEntryModifier.None);

            // The 0.25/0.75 pair appears only in this call.
            ApplyLineProperties(ref styleEntry._spPr, SchemeThemeColors.Text1,
                0.25d,
                0.75d,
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

            // Spacing 20 as in entry 1, but without its capitalization and NormalizeHeight
            // settings.
            styleEntry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Spacing = 20,
                Baseline = 0
            };

            styleEntry._defRPr.Effects._innerArray = null;

            styleEntries[28] = styleEntry;

            // Style 29

            SetStyleEntry(ref styleEntry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Dark1), StyleEntryModifier.None);

            styleEntries[29] = styleEntry;

            // Attached only now, after all 30 slots are filled, so the style never refers to a
            // partly built array.
            diff.styleEntries = styleEntries;

            return diff;
        }
    }
}
