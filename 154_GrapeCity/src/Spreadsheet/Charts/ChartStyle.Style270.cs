/*
 * Builds one built-in chart style as a fixed table: the factory creates a ChartStyle numbered 270,
 * gives it a circle marker of size 6, fills all thirty StyleEntry slots in index order, attaches
 * the array and returns the style. Each slot follows one pattern: SetStyleEntry is called on the
 * shared entry variable through ref, then ApplyLineProperties and direct field writes add line,
 * fill, text, body or effect settings, and the result is stored at a fixed index. Every slot
 * starts from the minor theme font, and the colours come from theme slots (Text1, Dark1, Light1,
 * Background1 or PhColor) rather than fixed RGB values.
 */
using System;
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
		/// Builds a new ChartStyle and a new entry array on every call, so two calls never share
		/// entry objects.
		/// </summary>
		static ChartStyle CreateDefaultStyle26()
		{
			var style = new ChartStyle(270);
            // Marker used when a series supplies none of its own: a circle of size 6.
            style.defaultMarker = new MarkerLayout()
            {
                _symbol = MarkerStyle.Circle,
                _size = 6
            };

            // All thirty indices from 0 to 29 are assigned below, so no slot is left null; the
            // position in the array is the only thing that identifies which part of the chart an
            // entry is for.
            StyleEntry[] entries = new StyleEntry[30];
            // Starts as null; because it is passed by ref, SetStyleEntry can assign it, and the
            // field writes after the first call would throw if it stayed null.
            StyleEntry entry = null;
            // Used only to turn the inner-shadow radius from EMUs into pixels for entries 5 and 6.
            var converter = UnitConverter.DefaultInternal;

            // Entry 0 matches the plain 9-point text entries except for Bold; in this file each
            // pair passed to CreateThemeColorWithTransforms adds up to one, here .65 and .35.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200,
                Bold = true
            };
            entries[0] = entry;

            // Entry 1 has the same text colour and font as entry 0 but is not bold and adds a
            // light Text1 outline.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[1] = entry;

            // Entry 2 allows the no-fill and no-line overrides and pairs a Text1 outline with a
            // solid Background1 fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[2] = entry;

            // Entry 3 is 9-point text slightly darker than entries 0 and 1 (.75/.25 instead of
            // .65/.35) and has no outline.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .75, .25));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[3] = entry;

            // Entry 4 derives its text and outline from Dark1 rather than Text1 and fills with
            // Light1.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .65, .35));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, .25, .75);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            // Entry 4 is the only entry that gets body properties; its left and right insets
            // (3.84) are twice the top and bottom ones (1.92), text wraps, is clipped on overflow
            // and is anchored centred.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0;
            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = TextOrientation.Horizontal;
            entry._bodyPr.WrapText = true;
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;
            entries[4] = entry;

            // Entry 5 points its fill, effect and line references at CreateStyleColor(-1); entry 6
            // below repeats everything except the effect and line references.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            // The .75 in the fourth slot appears only here and in entry 6; every other
            // ApplyLineProperties call leaves it null.
            ApplyLineProperties(ref entry._spPr,
            SchemeThemeColors.PhColor, null, null, .75, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, null);
            // Hatched fill whose foreground is a lighter form of PhColor (.20/.80) over plain
            // PhColor as background.
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, .20, .80), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            var effects = new DynamicArray<Effect>(0);
            var innerShadow = new InnerShadowEffect();
            // 114300 EMUs is one eighth of an inch at 914400 EMUs per inch, so the radius in
            // pixels follows the converter's resolution, e.g. 12 at 96 DPI.
            innerShadow.Radius = converter.EmusToPixelsFP(114300);
            // Only the fourth transform slot is set here (.70); the two pair slots stay null.
            innerShadow.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, .70);
            effects.Add(innerShadow);
            entry._spPr._effects = effects;
            entries[5] = entry;

            // Entry 6 differs from entry 5 only in not setting the effect and line reference
            // colours.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
            SchemeThemeColors.PhColor, null, null, .75, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, null);
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightUpwardDiagonal, CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, .20, .80), SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            // A new list and a new shadow object are created so that entry 6 does not share effect
            // instances with entry 5; changing one entry's shadow leaves the other alone.
            effects = new DynamicArray<Effect>(0);
            innerShadow = new InnerShadowEffect();
            innerShadow.Radius = converter.EmusToPixelsFP(114300);
            innerShadow.Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, .70);
            effects.Add(innerShadow);
            entry._spPr._effects = effects;
            entries[6] = entry;

            // Entry 7 is a line of width 28575, three times the 9525 used by most entries, with a
            // flat cap and round join, and its line reference is set to CreateStyleColor(-1).
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
            SchemeThemeColors.PhColor, null, null, null, 28575, LineCap.Flat, null, null, LineJoin.Round);
            entries[7] = entry;

            // Entry 8 combines a thin PhColor outline with a solid PhColor fill and sets only the
            // fill reference colour.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr,
            SchemeThemeColors.PhColor, null, null, null, 9525);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
            entries[8] = entry;

            // Entry 9 repeats entry 7 with the thinner 9525 width.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            ApplyLineProperties(ref entry._spPr,
            SchemeThemeColors.PhColor, null, null, null, 9525, LineCap.Flat, null, null, LineJoin.Round);
            entries[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85, null, 9525);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[10] = entry;

            // Entry 11 has a mid-tone Text1 outline (.5/.5) and a Dark1-derived solid fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .5, .5, null, 9525);
            entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, .75, .25));
            entries[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, LineJoin.Round);
            entries[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .5, .5, null, 9525, null, null, null, LineJoin.Round);
            entries[13] = entry;

            // Entry 14 keeps only what SetStyleEntry gives it, with no line, fill or text settings
            // of its own.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entries[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .15, .85);
            entries[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Entry 16 uses the lightest Text1 outline in the file (.05/.95), with width and the
            // other line settings left at their defaults.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .05, .95);
            entries[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, LineJoin.Round);
            entries[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525);
            entries[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[19] = entry;

            // Entry for slots 20 and 21, allowing the no-fill and no-line overrides.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
            // Both slots hold the same object, because StyleEntry is a reference type (the
            // variable was initialised to null); a later write to one slot's fields shows in the
            // other.
            entries[20] = entries[21] = entry;
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .35, .65, null, 9525, null, null, null, LineJoin.Round);
            entries[23] = entry;

            // Entry 24 is the largest text in the style: 18-point, bold and all capitals, with a
            // mid-tone Text1 colour (.50/.50).
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .50, .50));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 18,
                Bold = true,
                Kerning = 1200,
                Spacing = DEFAULT_GAP_WIDTH,
                Baseline = 0,
                Capitalization = TextCaps.All
            };
            entries[24] = entry;

            // Entry 25 is a flat-capped PhColor line of width 19050, twice 9525, with its line
            // reference set to CreateStyleColor(-1).
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            ApplyLineProperties(ref entry._spPr,
            SchemeThemeColors.PhColor, null, null, null, 19050, LineCap.Flat);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entries[25] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            // Entry 27 has the same outline as entry 11 but fills with plain Light1.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .5, .5, null, 9525);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entries[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, .65, .35));
            // Entry 28 is 9-point text with an outline (.25/.75) and round join, the last entry
            // that carries text settings.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, .25, .75, null, 9525, LineCap.Square, LineStyle.Single, PenAlignment.Center, LineJoin.Round);
            entry._defRPr = new TextFormat(true)
            {
                FontSize = 9,
                Kerning = 1200
            };
            entries[28] = entry;

            // Entry 29, like entry 14, keeps only its SetStyleEntry defaults.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1));
            entries[29] = entry;

            // The style takes this array itself as its entry table.
            style.styleEntries = entries;

            return style;
        }

    }
}
