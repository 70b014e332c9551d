/*
 * Builds one preset chart style: a default marker plus a fixed table of 30 style entries, each
 * indexed by its slot in the array. Every entry follows the same sequence on one reused variable.
 * SetStyleEntry gives it a font and text colour, ApplyLineProperties optionally adds an outline,
 * and a fill, default run properties or text body properties may then be set on it. The variable
 * is stored into its slot before the next SetStyleEntry call. The finished array is attached to
 * the style, and the style is returned for callers to read.
 */
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

#nullable disable
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        /// <summary>
        /// Private and static, so a new ChartStyle and a new entry array are built on each call.
        /// Nothing is cached here, and no state is shared between calls.
        /// </summary>
        private static ChartStyle CreateDefaultStyle75()
        {
            // The number passed to the constructor is used as it stands; the method's own name
            // carries a different number.
            ChartStyle style = new ChartStyle(352);

            // Markers default to a circle of size 6. Entries that leave the marker unset fall back
            // to this value.
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6,
            };
            
            // Exactly 30 slots. Every index from 0 to 29 is assigned below, so none stays null.
            // Adding an entry means enlarging this array first, or the store throws
            // IndexOutOfRangeException.
            var defEntryList = new StyleEntry[30];
            //0
            StyleEntry sEnt = null;
            // Only used to convert the EMU text insets of entry 4 into the floating-point pixel
            // values that TextBodyProperties stores.
            var uc = UnitConverter.DefaultInternal;
            // sEnt is passed by ref so SetStyleEntry can assign it. Each slot keeps whatever
            // object sEnt refers to at the moment it is stored. This call must come first for each
            // entry, because the later lines write into members of the entry it leaves in sEnt.
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            // A 9-point default run. The same FontSize/Kerning pair recurs on entries 1, 2, 3, 4,
            // 10, 19, 22, 26 and 28; only entry 24 differs.
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[0] = sEnt;
            //1
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Same text colour as entry 0, plus a Text1-based outline. The width argument is 12700
            // here, matching entry 22; most other outlined entries pass 9525.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 12700, LineCap.Flat,
                                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                                null, null, null);
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[1] = sEnt;
            //2
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text2),
                StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // The modifier flags on this entry, AllowNoFillOverride and AllowNoLineOverride, are
            // set by no other slot in this method.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.15, 0.85, null, 9525, LineCap.Flat,
                                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                                null, null, null);
            // The fill is assigned after ApplyLineProperties. That call takes _spPr by ref and may
            // replace the object, so a fill set before it could be lost.
            sEnt._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[2] = sEnt;
            //3
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25, null, null, null, null),
                StyleEntryModifier.None);
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[3] = sEnt;
            //4
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null),
                StyleEntryModifier.None);
            // Only the colour and its two fractions are given; every other line setting is passed
            // as null.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            // Solid Light1 background; entry 27 uses the same fill.
            sEnt._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // This is the only entry with text body properties. Left and right insets (36576 EMU)
            // are twice the top and bottom insets (18288 EMU). Text is wrapped, clipped on both
            // axes, and anchored at the centre.
            sEnt._bodyPr = new TextBodyProperties()
            {
                Rotation = 0,
                SpaceFirstLastParagraph = true,
                HorizontalOverflowValue = TextOverflowType.Clip,
                VerticalOverflowValue = TextOverflowType.Clip,
                VerticalText = TextOrientation.Horizontal,
                WrapText = true,
                InsetLeft = uc.EmusToPixelsFP(36576),
                InsetTop = uc.EmusToPixelsFP(18288),
                InsetRight = uc.EmusToPixelsFP(36576),
                InsetBottom = uc.EmusToPixelsFP(18288),
                AnchorAlignment = VerticalAlignment.Center,
                AnchorCentered = true,
                AutoFit = ChartDefaults.Rect
            };
            // Entry 4 is the only one combining line, fill, run and body properties.
            defEntryList[4] = sEnt;
            //5 and 6
            SetStyleEntry(ref sEnt, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entries 5 through 9 pass 0, 3, 3 to SetStyleEntry where all other entries pass 0, 0,
            // 0. Here only the fill reference colour is overridden.
            sEnt._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5 and 6 hold the same object, not copies. A later change made through either
            // slot also shows in the other.
            defEntryList[6] = defEntryList[5] = sEnt;
            //7
            SetStyleEntry(ref sEnt, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Here the line reference colour is overridden, not the fill one. Entries 7, 8, 9 and
            // 25 do this.
            sEnt._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Outline built from the PhColor scheme entry with no colour fractions. The width
            // argument 34925 is larger than any other in this table, with a round cap and round
            // join.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.PhColor, null, null, null, 34925, LineCap.Round,
                            null, null, LineJoin.Round, null, null, null, null, null);
            defEntryList[7] = sEnt;
            //8
            SetStyleEntry(ref sEnt, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entry 8 is the only one that overrides both the line and the fill reference colours.
            sEnt._lnRef._color = SchemeColor.CreateStyleColor(-1);
            sEnt._fillRef._color = SchemeColor.CreateStyleColor(-1);
            // The cap is passed as null, whereas entries 7 and 9 pass LineCap.Round.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, null,
                null, null, LineJoin.Round, null, null, null, null, null);
            defEntryList[8] = sEnt;
            //9
            SetStyleEntry(ref sEnt, 0, 3, 3, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Matches entry 8's outline width, but keeps the round cap and drops the fill
            // override.
            sEnt._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Round,
                                null, null, LineJoin.Round, null, null, null, null, null);
            defEntryList[9] = sEnt;

            //10
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            // The outline is identical to entry 2's. Entry 10 differs in the fill set next and in
            // its text colour.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.15, 0.85,
                                            null, 9525, LineCap.Flat,
                                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                                null, null, null);
            // Brush.Empty, rather than leaving _fill unset, explicitly stores an empty brush on
            // this entry. Entries 2, 4, 11 and 27 store solid brushes instead.
            sEnt._spPr._fill = Brush.Empty;
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[10] = sEnt;
            //11
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // Outline and fill take the same 0.65/0.35 fractions, though of different base
            // colours: Text1 for the line, Dark1 for the fill.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.65, 0.35,
                            null, 9525, null,
                            null, null, null, null, null,
                            null, null, null);
            // The fill is set after the outline call for the same ordering reason as entry 2.
            sEnt._spPr._fill =
                new SolidColorBrush(
                    CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
            defEntryList[11] = sEnt;
            //12
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                StyleEntryModifier.None);
            // Entries 12, 13 and 15 to 18 differ only in the two fractions given to the Text1
            // outline. They are 0.35/0.65, 0.65/0.35, 0.15/0.85, 0.05/0.95, 0.75/0.25 and
            // 0.35/0.65; entry 23 repeats 12 exactly.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.35, 0.65,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[12] = sEnt;
            //13
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.65, 0.35,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[13] = sEnt;
            //14
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                            StyleEntryModifier.None);
            // Text colour only, with no outline, fill or run properties. Entries 20, 21 and 29 are
            // built identically.
            defEntryList[14] = sEnt;
            //15
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.15, 0.85,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[15] = sEnt;
            //16
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            // The smallest first fraction in the table (0.05) paired with 0.95. Each outlined
            // Text1 entry here uses a pair of fractions that sums to 1.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.05, 0.95,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[16] = sEnt;
            //17
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.75, 0.25,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[17] = sEnt;
            //18
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.35, 0.65,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[18] = sEnt;
            //19
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[19] = sEnt;
            //20 and 21
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                            StyleEntryModifier.None);
            // As with 5 and 6, both slots share one object.
            defEntryList[21] = defEntryList[20] = sEnt;
            //22
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.15, 0.85,
                            null, 12700, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[22] = sEnt;
            //23
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
                            StyleEntryModifier.None);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.35, 0.65,
                            null, 9525, LineCap.Flat,
                            LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null,
                            null, null, null);
            defEntryList[23] = sEnt;
            //24
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            // The only run override above 9 points: 16-point bold with Baseline 0. Every other run
            // format in the table is 9-point.
            sEnt._defRPr = new TextFormat(true) { FontSize = 16, Bold = true, Kerning = 1200, Baseline = 0 };
            defEntryList[24] = sEnt;
            //25
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                            StyleEntryModifier.None);
            // Light1 text with a PhColor outline and line reference override. The width argument
            // is 19050, between entry 7's 34925 and the common 9525. A round cap is set, but no
            // join.
            sEnt._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Round,
                            null, null, null, null, null, null, null, null);
            defEntryList[25] = sEnt;
            //26
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[26] = sEnt;
            //27
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
                            StyleEntryModifier.None);
            // Outline fractions 0.15/0.85 on Text1, with cap and style left null. Only the width
            // is given besides the colour.
            ApplyLineProperties(ref sEnt._spPr, SchemeThemeColors.Text1, 0.15, 0.85,
                            null, 9525, null,
                            null, null, null, null, null,
                            null, null, null);
            // Same Light1 solid fill as entry 4, but without run or body properties.
            sEnt._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            defEntryList[27] = sEnt;
            //28
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null),
                            StyleEntryModifier.None);
            sEnt._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            defEntryList[28] = sEnt;
            //29
            SetStyleEntry(ref sEnt, 0, 0, 0, ThemeFont.Minor,
                            SchemeColor.CreateThemeColor(SchemeThemeColors.Light1),
                            StyleEntryModifier.None);
            // The final slot. After this store, indices 0–29 are all populated, and the shared
            // slots (5/6 and 20/21) still refer to single objects.
            defEntryList[29] = sEnt;
            // The array is assigned as is, not copied, so the style owns these entry objects.
            style.styleEntries = defEntryList;
            return style;
        }
    }
}
