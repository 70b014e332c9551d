/*
 * Builds one predefined chart style: a ChartStyle numbered 213 with a circle marker of size 4 and
 * a table of 30 StyleEntry slots. Every slot is filled the same way. SetStyleEntry receives one
 * shared local by ref, along with the minor theme font, a text color and no modifier. Chosen
 * members of that entry are then overwritten: reference colors, shape outline through
 * ApplyLineProperties, fills, glow effects, and default run and body text properties. Finally the
 * entry is stored at its index. All work on one slot must be finished before the next
 * SetStyleEntry call, because every slot passes through the same variable.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using gx = GrapeCity.Drawing;
using sc = GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{
    /// <summary>
    /// Nothing is cached here. Every call allocates a new ChartStyle, a new entry array and new
    /// effect lists.
    /// </summary>
    private static ChartStyle BuildDefaultStyle4()
    {
        var chartStyle = new ChartStyle(213);
        // The default marker is kept on the style itself, outside the entry table.
        chartStyle.defaultMarker = new MarkerLayout()
            { _symbol = MarkerStyle.Circle, _size = 4 };
        // Thirty slots are allocated, and each index from 0 to 29 is assigned below. Slots 20 and
        // 21 receive the same object.
        var entries = new StyleEntry[30];
        // Starts null. SetStyleEntry takes it by ref, so each slot's settings are made on whatever
        // entry that call leaves in this local.
        StyleEntry entry = null;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        // Slot 0 is the only bold 9-point text slot. Otherwise it matches slots 1, 3, 19, 22, 26
        // and 28: Dark2 text with a 0.75 first transform argument, size 9 and kerning 1200.
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Bold = true,
            Kerning = 1200
        };
        entries[0] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[1] = entry;

        // Slot 2 is the only slot with an outline, a solid fill and default text properties
        // together.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.15, 0.85, null,
            9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Round,
            null, null, null, null, null);

        // The fill is set after ApplyLineProperties because that call receives _spPr by ref and
        // may replace it. A fill written first could be lost.
        entry._spPr._fill = new gx.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null));
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[2] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[3] = entry;

        // Slot 4's text color uses the Dark2 base with first and second transform arguments 0.15
        // and 0.85.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.15, 0.85, null, null, null, null), StyleEntryModifier.None);
        // _spPr is replaced with a new instance before the fill is set, so no shape settings left
        // by SetStyleEntry carry into this slot.
        entry._spPr = new(false);
        entry._spPr._fill = new gx.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null));
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };

        // Slot 4 is the only slot given body properties: no rotation, clipped overflow both ways,
        // horizontal wrapped text and a centered anchor.
        entry._bodyPr = new();
        entry._bodyPr.Rotation = 0;
        entry._bodyPr.SpaceFirstLastParagraph = true;
        entry._bodyPr.VerticalOverflowValue = gx.TextOverflowType.Clip;
        entry._bodyPr.HorizontalOverflowValue = gx.TextOverflowType.Clip;
        entry._bodyPr.VerticalText = sc.TextOrientation.Horizontal;
        entry._bodyPr.WrapText = true;
        // The left and right insets (3.84) are twice the top and bottom insets (1.92).
        entry._bodyPr.InsetLeft = 3.84;
        entry._bodyPr.InsetTop = 1.92;
        entry._bodyPr.InsetRight = 3.84;
        entry._bodyPr.InsetBottom = 1.92;
        entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
        entry._bodyPr.AnchorCentered = true;
        entry._bodyPr.AutoFit = global::ChartDefaults.Rect;
        entries[4] = entry;

        // Slots 5 to 8 share a pattern: Dark1 text, reference colors overridden with
        // CreateStyleColor(-1), and PhColor used for the outline or fill and for a glow. Slot 5
        // leaves the fill reference alone, while slots 6 to 8 also override it.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // These overrides come after SetStyleEntry. Set earlier, they would sit on an entry that
        // the ref call may replace.
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._effectRef._color = SchemeColor.CreateStyleColor(-1);

        // The outline uses PhColor with no transform arguments. The glow below also uses PhColor,
        // but with arguments in the third and fifth positions instead.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
            9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null,
            null, null, 800000, null, null);

        // Each glowing slot gets its own list. If one instance were shared across slots 5 to 8,
        // every Add would appear in each slot holding it.
        var fx = new DynamicArray<gx.Effects.Effect>(0);

        // Slots 5, 6 and 8 use this radius of 6.666666666666667 with a 0.25 third argument. Slot 7
        // uses a radius of 14.666666666666666 with 0.14.
        fx.Add(new gx.Effects.GlowEffect()
        {
            Radius = 6.666666666666667,
            Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null)
        });
        entry._spPr._effects = fx;
        entries[5] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._effectRef._color = SchemeColor.CreateStyleColor(-1);

        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
            9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, null,
            null, null, 800000, null, null);

        // This is a new list rather than the one stored in slot 5. Adding to slot 5's list would
        // change slot 5's effects as well.
        fx = new(0);
        fx.Add(new gx.Effects.GlowEffect()
        {
            Radius = 6.666666666666667,
            Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null)
        });
        entry._spPr._effects = fx;
        entries[6] = entry;

        // Slot 7 differs from slot 6 in three ways: a 22225 outline with round caps, the larger
        // glow radius, and 0.14 in place of 0.25.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._effectRef._color = SchemeColor.CreateStyleColor(-1);

        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null,
            22225, LineCap.Round, null, null, null, null, null, null, null, null);
        fx = new(0);
        fx.Add(new gx.Effects.GlowEffect()
        {
            Radius = 14.666666666666666,
            Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.14, null, 1.75, null)
        });
        entry._spPr._effects = fx;
        entries[7] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._effectRef._color = SchemeColor.CreateStyleColor(-1);
        // Slot 8 replaces _spPr and gives it a PhColor fill, transformed by 0.6 and 0.4, instead
        // of an outline. It keeps the same glow as slots 5 and 6.
        entry._spPr = new(false);
        entry._spPr._fill = new gx.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, 0.6, 0.4, null, null, null, null));

        fx = new(0);
        fx.Add(new gx.Effects.GlowEffect()
        {
            Radius = 6.666666666666667,
            Color = CreateThemeColorWithTransforms(SchemeThemeColors.PhColor, null, null, 0.25, null, 1.75, null)
        });
        entry._spPr._effects = fx;
        entries[8] = entry;

        // Slot 9 overrides only the line reference color. It draws a 9525 PhColor outline with
        // round caps and round joins and has no effects.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, null, 9525,
            LineCap.Round, null, null, LineJoin.Round, null, null, null, null, null);

        entries[9] = entry;

        // Slot 10 pairs a Dark1 outline, with transform arguments 0.5 and 0.5, with 9-point Dark2
        // text.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, 0.5,
            null,
            9525, null, null, null, null, null, null, null, null, null);

        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[10] = entry;

        // Slot 11 has Light1 text over a Dark1 outline (0.75) and a Dark1 fill (0.5, 0.5).
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.75, null,
            null, 9525, null, null, null,
            LineJoin.Round, null, null, null, null, null);

        entry._spPr._fill = new gx.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.5, 0.5, null, null, null, null));
        entries[11] = entry;

        // Slots 12, 13, 17, 18 and 23 are configured identically: a Light1 outline with a 0.5
        // first argument and a round join. Each still goes through its own SetStyleEntry call
        // rather than sharing one object, as slots 20 and 21 do.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null,
            null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
        entries[12] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null,
            null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
        entries[13] = entry;

        // Slot 14 keeps only what SetStyleEntry sets. Slots 20, 21 and 29 are the same.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entries[14] = entry;
        // Slot 15 calls ApplyLineProperties with no line color, then assigns a gradient as the
        // line brush.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, null, null,
            null,
            null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center,
            LineJoin.Round, null, null, null, null, null);

        // The brush is written after ApplyLineProperties, so it lands on the _lineProperties of
        // the _spPr that call left. It has two stops: 0.75/0.25 at position 100000 and 0.65/0.35
        // at position 0, at angle 90, unscaled.
        entry._spPr._lineProperties.Brush = new gx.GradientBrush()
        {
            GradientStops = new gx.SchemeGradientStop[]
            {
                new (CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, null, null, null, null),  100000),
                new (CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, null, null, null, null), 0)
            },
            Scaled = false,
            Angle = 90
        };

        entries[15] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, null, null,
            null,
            null, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center,
            LineJoin.Round, null, null, null, null, null);
        // Same gradient as slot 15, except that both stops add 0.25 as the third transform
        // argument.
        entry._spPr._lineProperties.Brush = new gx.GradientBrush()
        {
            GradientStops = new gx.SchemeGradientStop[]
            {
                new (CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25, 0.25, null, null, null),  100000),
                new (CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35, 0.25, null, null, null), 0)
            },
            Scaled = false,
            Angle = 90
        };
        entries[16] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null,
            null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
        entries[17] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null,
            null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
        entries[18] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[19] = entry;

        // Slots 20 and 21 keep only the base settings from SetStyleEntry.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Both indexes hold one object, so a later change to entries[20] also shows in
        // entries[21].
        entries[20] = entries[21] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[22] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, 0.5, null,
            null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);

        entries[23] = entry;

        // Slot 24 has the largest text: 14-point bold Dark2 with 0.85 instead of 0.75, plus
        // explicit no capitalization and baseline 0.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.85, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 14,
            Bold = true,
            Kerning = 1200,
            Capitalization = gx.TextCaps.None,
            Baseline = 0
        };

        entries[24] = entry;

        // Slot 25 has Light1 text and an overridden line reference color. It is the only slot
        // whose ApplyLineProperties call passes a fourth argument (0.5), here with a 25400 PhColor
        // outline and round caps.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Light1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);

        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, null, null, 0.5, 25400,
            LineCap.Round, null, null, null, null, null, null, null, null);
        entries[25] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[26] = entry;

        // Slot 27 uses a Dark1 outline (0.5) and a Dark2 fill transformed by 0.85, the same color
        // expression as slot 24's text.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.5, null,
            null, 9525, null, null, null, LineJoin.Round, null, null, null, null, null);
        // The fill follows ApplyLineProperties for the same reason as in slot 2: _spPr may have
        // been replaced by that ref call.
        entry._spPr._fill = new gx.SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.85, null, null, null, null, null));
        entries[27] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark2, 0.75, null, null, null, null, null), StyleEntryModifier.None);
        entry._defRPr = new(true)
        {
            FontSize = 9,
            Kerning = 1200
        };
        entries[28] = entry;

        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entries[29] = entry;

        // The table is attached in a single assignment after every slot is filled. The style is
        // not reachable outside this method until it is returned.
        chartStyle.styleEntries = entries;
        return chartStyle;
    }
}
