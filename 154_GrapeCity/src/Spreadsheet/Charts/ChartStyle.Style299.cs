/*
 * Builds one predefined chart style, passing 299 to the ChartStyle constructor, as a 30-slot table
 * of StyleEntry objects plus a default marker. A single local entry is reset by SetStyleEntry
 * before each slot. Text format, line, fill, text body and effect settings are then laid on that
 * local. It is stored at a fixed index, so each slot's meaning comes only from its position. The
 * finished array is attached to the style only after every slot is filled, so callers never see a
 * partly built table.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents stored style guide to the application for how charts should look.
    /// </summary>
    /// <remarks>
    /// <para>A chart style specifies the guidelines of how to format the chart's visualization.
    /// An application can override the visualization properties on a per-element basis directly on the
    /// identified chart element using the properties available in <see cref="ChartElementVisual"/>.</para>
    /// <para>An application can use the Open XML markup to perform styling.</para>
    /// <para>More information can be found in ECMA-376-1:2012 specification section 21.2.2.227
    /// for the "style" element.</para>
    /// </remarks>
    public partial class ChartStyle
    {

        /// <summary>
        /// Static factory that returns a new ChartStyle on each call; nothing is cached here.
        /// </summary>
        static ChartStyle BuildDefaultStyle8()
        {
            var chartStyle = new ChartStyle(299);
            // Markers that no entry overrides fall back to a circle of size 6.
            chartStyle.defaultMarker = new MarkerLayout
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            // The slot count is fixed at 30, and every index from 0 to 29 is written below. Adding
            // a slot means growing this length as well.
            var styleEntries = new StyleEntry[30];
            // One reusable variable, passed by ref to SetStyleEntry so that call can hand back a
            // fresh entry for each slot. Each slot receives whatever object the variable holds at
            // the moment of assignment.
            StyleEntry entry = null;
            // Used only for the inner shadow radius in slot 5.
            var unitConverter = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.DefaultInternal;

            // Every SetStyleEntry call in this method passes 0, 0, 0 and ThemeFont.Minor. Only the
            // color and the modifier vary between slots. In every CreateThemeColorWithTransforms
            // call the two numeric arguments sum to 1, for example 0.65 + 0.35.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Slot 0 is the only 9-point text slot that is also bold.
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200, Bold = true };
            styleEntries[0] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
              CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            // Line widths are read as EMUs at 12700 per point: 19050 is 1.5 pt, 9525 is 0.75 pt
            // and 28575 is 2.25 pt. As with the color transforms, the two numbers given after the
            // color always sum to 1 here.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25D, 0.75D, null, 19050, LineCap.Round,
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[1] = entry;
            // Slot 2 is one of only three slots, together with 20 and 21, that carry
            // AllowNoLineOverride and AllowNoFillOverride.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                   SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
               StyleEntryModifier.AllowNoLineOverride | StyleEntryModifier.AllowNoFillOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15D, 0.85D, null, 9525, LineCap.Round,
                LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            // The fill is set after ApplyLineProperties because that call receives _spPr by ref
            // and can replace the object. A fill written before it could be lost.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[2] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
             CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75D, 0.25D, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[3] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65D, 0.35D, null, null, null, null), StyleEntryModifier.None);
            // Slot 4 gives a line color and its two numbers but no width, cap, dash or join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25D, 0.75D, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            // Slot 4 is the only slot with text body properties. Its text wraps, is clipped on
            // both axes, is unrotated and is anchored centered vertically.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            // The left and right insets, 3.84, are exactly twice the top and bottom insets, 1.92.
            entry._bodyPr.InsetLeft = (3.84);
            entry._bodyPr.InsetTop = (1.92);
            entry._bodyPr.InsetRight = (3.84);
            entry._bodyPr.InsetBottom = (1.92);
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            styleEntries[4] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 5 to 9 and 25 replace a reference color with CreateStyleColor(-1). Slot 5
            // replaces the fill and effect references.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            // Slots 5, 6 and 8 build new shape properties directly instead of going through
            // ApplyLineProperties.
            entry._spPr = new ShapeProperties(false);
            // A two-color hatch that mixes a transformed PhColor with plain PhColor.
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.NarrowHorizontal,
                 CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2D, 0.8D, null, null, null, null),
                 SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // The effect list starts with capacity 0 and holds only the inner shadow.
            var list = new DynamicArray<Effect>(0);
            var innerShadowEffect = new InnerShadowEffect();
            // 114300 EMU is 9 pt. The unit converter turns it into a fractional pixel radius.
            innerShadowEffect.Radius = unitConverter.EmusToPixelsFP(114300);
            innerShadowEffect._e = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
            list.Add(innerShadowEffect);
            entry._spPr._effects = list;
            styleEntries[5] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Text1),
            StyleEntryModifier.None);
            // Slot 6 replaces the line and fill references, not the effect reference used in slot
            // 5.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = new ShapeProperties(false);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal,
                CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.2D, 0.8D, null, null, null, null),
                SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // At 96 pixels per 72 points, 0.75 × 96 / 72 gives a width of exactly 1.0 pixel.
            entry._spPr._lineProperties = new Pen { Width = 0.75 * 96d / 72d }; // 0.75 pt (9525 EMU, the hairline) in pixels
            // The brush is assigned after the Pen exists, because setting it through
            // _lineProperties needs a non-null pen.
            entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            styleEntries[6] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 7 draws the thickest line in the table, 28575 EMU, in PhColor with a flat cap
            // and round join and no fill.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[7] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                 SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
             StyleEntryModifier.None);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr = new ShapeProperties(false);
            // Slot 8 is a fill only, with a solid PhColor built by CreateThemeSchemeColor rather
            // than SchemeColor.CreateThemeColor, and no line.
            entry._spPr._fill = new SolidColorBrush(CreateThemeSchemeColor(SchemeThemeColors.PhColor));
            styleEntries[8] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
            StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 9 matches slot 7 except for the width, which is 9525 here instead of 28575.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[9] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15D, 0.85D, null, 9525, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[10] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5D, 0.5D, null, 9525, null, null, null, null, null, null, null, null, null);
            // Slot 11 pairs a Text1 outline with a solid fill of transformed Dark1.
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75D, 0.25D, null, null, null, null));
            styleEntries[11] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35D, 0.65D, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[12] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5D, 0.5D, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[13] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slot 14 repeats the line settings of slot 1, but has no text format and a plain
            // Dark1 text color.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25D, 0.75D, null, 19050, LineCap.Round, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            styleEntries[14] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // Slots 15 and 16 give no width and differ only in their line color numbers, 0.15/0.85
            // against 0.05/0.95.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15D, 0.85D, null, null, null, null, null, null, null, null, null, null, null);
            styleEntries[15] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.05D, 0.95D, null, null, null, null, null, null, null, null, null, null, null);
            styleEntries[16] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35D, 0.65D, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[17] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35D, 0.65D, null, 9525, null, null, null, null, null, null, null, null, null);
            styleEntries[18] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[19] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor,
                  SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1),
              StyleEntryModifier.AllowNoLineOverride | StyleEntryModifier.AllowNoFillOverride);
            // Slots 20 and 21 hold the same object, so a change made through either index shows in
            // both.
            styleEntries[21] = styleEntries[20] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[22] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35D, 0.65D, null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
            styleEntries[23] = entry;
            // Slot 24 holds the largest text: 18 points, bold and all caps, with baseline 0.
            // Unlike the 9-point slots it sets no kerning.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5D, 0.5D, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Capitalization = TextCaps.All, Baseline = 0d };
            styleEntries[24] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // Slot 25 draws a 1.5-point PhColor line with a flat cap and no explicit join.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat, null, null, null, null, null, null, null, null);
            styleEntries[25] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[26] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5D, 0.5D, null, 9525, null, null, null, null, null, null, null, null, null);
            // Slot 27 combines a half-weight Text1 outline with a solid Light1 fill.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            styleEntries[27] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9, Kerning = 1200 };
            styleEntries[28] = entry;
            // The last slot keeps only what SetStyleEntry gives it, with no line, fill or text
            // overrides.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            styleEntries[29] = entry;
            // The whole array is attached in one assignment, after all 30 slots are set.
            chartStyle.styleEntries = styleEntries;
            return chartStyle;
        }
    }
}
