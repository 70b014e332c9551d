/*
 * Builds chart style 273: a default circle marker of size 6 plus a table of thirty style entries,
 * indexed 0 to 29. Every slot follows the same sequence. SetStyleEntry seeds the one local entry
 * by ref with a theme font and text color. ApplyLineProperties, CreateSpPr or direct field writes
 * then adjust its shape, text and body formats, and the entry is stored at its index. Edits made
 * between one SetStyleEntry call and the next belong to the slot stored at the end of that span.
 * The finished array is attached to the style only in the last step before it is returned.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Core;
using Drawing = GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {

        /// <summary>
        /// Takes no input and calls new ChartStyle on each run, so every call returns a separate
        /// style whose entries are built from scratch.
        /// </summary>
        private static ChartStyle BuildDefaultStyles6()
        {
            ChartStyle style = new ChartStyle(273);
            // The default marker is set on the style itself, apart from the entry table, as a
            // circle of size 6.
            style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6, };

            // Thirty slots, and each index from 0 to 29 is assigned below; indices 5 and 6 share
            // one assignment. A slot left unassigned would stay null.
            StyleEntry[] entires = new StyleEntry[30];

            // Starts as null and is passed by ref to SetStyleEntry for every slot, so the first
            // call receives no prior entry.
            StyleEntry entry = null;

            // Slot 0 uses the major font and Dark1 with the 0.5, 0.5 transform. Slots 1, 10, 19
            // and 22 use the same font and color call, and slot 24 uses this color with the minor
            // font.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Replacing _defRPr whole discards any text format SetStyleEntry left on the entry;
            // this slot adds bold to the 9pt size and kerning of 1200.
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Bold = true, Kerning = 1200 };

            entires[0] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Line from Dark1 with 0.25 and 0.75 and every other line argument null; slots 4, 22
            // and 28 make the same call.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            // Beyond size and kerning, this slot also pins capitalization, spacing, baseline and
            // height normalization to explicit neutral values.
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200, Capitalization = TextCaps.None, Spacing = 0, NormalizeHeight = false, Baseline = 0.0 };

            entires[1] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // First slot with a full line description: width 9525, flat cap, single style,
            // centered pen and round join. Slots 10 to 13, 15 to 18, 23 and 27 repeat these five
            // values and differ only in the two Dark1 numbers (0.15/0.85, 0.35/0.65 or 0.5/0.5).
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            // The fill is written after ApplyLineProperties, which takes _spPr by ref, so it lands
            // on whatever ShapeProperties that call leaves in place.
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

            entires[2] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

            entires[3] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Slot 4 is the only slot whose body properties are filled in field by field; slot 28
            // gets a default TextBodyProperties with nothing set.
            entry._bodyPr = new TextBodyProperties();
            entry._bodyPr.Rotation = 0.0;

            entry._bodyPr.SpaceFirstLastParagraph = true;
            entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
            entry._bodyPr.VerticalText = Spreadsheet.Drawing.TextOrientation.Horizontal;

            entry._bodyPr.WrapText = true;
            // Side insets are twice the top and bottom ones: 3.84 left and right against 1.92 top
            // and bottom.
            entry._bodyPr.InsetLeft = 3.84;
            entry._bodyPr.InsetTop = 1.92;
            entry._bodyPr.InsetRight = 3.84;
            entry._bodyPr.InsetBottom = 1.92;
            entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;

            entry._bodyPr.AnchorCentered = true;
            entry._bodyPr.AutoFit = ChartDefaults.Rect;

            entires[4] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slot 5 sets a style color on _fillRef and builds a gradient whose stops both use
            // PhColor. Both stops carry 0.75 in the fourth transform argument; the end stop also
            // sets 0.75 in the second.
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
            var gsBrush = new GradientBrush();
            // Exactly two stops are allocated, placed at positions 0 and 100000, with the gradient
            // drawn at 45 degrees and scaled.
            gsBrush.GradientStops = new SchemeGradientStop[2];
            gsBrush.GradientStops[0] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.75, null, null, null), 0);
            gsBrush.GradientStops[1] = new SchemeGradientStop(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.75, null, 0.75, null, null, null), 100000);
            gsBrush.Angle = 45.0;
            gsBrush.Scaled = true;
            // Replaces _spPr with a new ShapeProperties(false), dropping any shape properties
            // SetStyleEntry produced, and then gives it only the gradient fill.
            entry._spPr = new Spreadsheet.Drawing.ShapeProperties(false);
            entry._spPr._fill = gsBrush;

            // Both indices hold the same instance, because StyleEntry is a reference type, so a
            // later change through slot 5 also shows through slot 6.
            entires[5] = entires[6] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            // Slots 7, 9 and 25 set a style color on _lnRef and draw lines in PhColor. They differ
            // in width: 28575 here, 9525 in slot 9 and 19050 in slot 25, that is three times and
            // twice slot 9's width.
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 28575.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);

            entires[7] = entry;

            // Slot 8 sets style colors on both _lnRef and _fillRef and pairs a PhColor line of
            // width 15875 and round join, with no cap given, with a Light1 solid fill.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
            entry._fillRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 15875.0, null, null, null, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            entires[8] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525.0, LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);

            entires[9] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entry._defRPr = new TextFormat(true) { FontSize = 8.0, Kerning = 1200 };

            entires[10] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            // Slot 11 has the only solid fill not in plain Light1: Dark1 with the 0.75, 0.25
            // transform.
            var solidBrush = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
            entry._spPr._fill = solidBrush;

            entires[11] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[12] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[13] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            // CreateSpPr gives fresh shape properties with no line call, so slots 14, 20, 21 and
            // 29 carry a fill only.
            entry._spPr = CreateSpPr();

            // Light downward diagonal pattern from Light1 and Dark1 with 0.15 and 0.85; slots 20
            // and 29 build an identical brush.
            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));

            entires[14] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[15] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[16] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[17] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[18] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

            entires[19] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();

            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));

            entires[20] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            entires[21] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

            entires[22] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);

            entires[23] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null), StyleEntryModifier.None);
            // Slot 24 has the largest text, 16pt bold with minor font, and pins the same neutral
            // spacing, baseline, caps and normalization values as slot 1.
            entry._defRPr = new TextFormat(true) { FontSize = 16.0, Bold = true, Kerning = 1200, Spacing = 0, Baseline = 0.0, Capitalization = TextCaps.None, NormalizeHeight = false };

            entires[24] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

            // Same PhColor line pattern as slot 7, but with width 19050 and no join given.
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 19050.0, LineCap.Round, null, null, null, null, null, null, null, null);

            entires[25] = entry;

            // Slots 26 and 28 start from the major font with the 0.65, 0.35 Dark1 transform, the
            // same font and color call used by slot 4.
            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };

            entires[26] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5, null, 9525.0, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round, null, null, null, null, null);
            entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));

            entires[27] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Major, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), StyleEntryModifier.None);
            ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, null, null, null, null, null, null, null, null, null, null, null);

            entry._defRPr = new TextFormat(true) { FontSize = 9.0, Kerning = 1200 };
            // Unlike slot 4, this body-properties object keeps all of its default values.
            entry._bodyPr = new TextBodyProperties();

            entires[28] = entry;

            SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
            entry._spPr = CreateSpPr();

            entry._spPr._fill = new PatternBrush(GrapeCity.Drawing.PatternType.LightDownwardDiagonal, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.15, 0.85, null, null, null, null));

            entires[29] = entry;

            // The array is attached as a whole, so the style sees all thirty slots at once.
            style.styleEntries = entires;

            return style;
        }
    }
}
