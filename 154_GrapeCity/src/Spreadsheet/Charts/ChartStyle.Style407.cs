/*
 * Builds the chart style numbered 407: a default circle marker plus a table of 30 style entries,
 * one per array slot from 0 to 29. Each slot starts with a SetStyleEntry call that fills the
 * shared entry variable by reference with the minor theme font, a text color and a modifier set.
 * The slot is then refined in place with line settings from ApplyLineProperties, direct fills,
 * text formats, text body properties or effects before it is stored. Once every slot holds an
 * entry, the array is attached to the style and the style is returned.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts;

/// <summary>
/// 图表样式
/// </summary>
public partial class ChartStyle
{

    /// <summary>
    /// 图表样式_407
    /// </summary>
    private static ChartStyle CreateDefaultStyles25()
    {
        // The identifier 407 goes to the constructor; this method fills only the default marker
        // and the entry table.
        ChartStyle style = new ChartStyle(407);
        // The default marker is a circle of size 6 and is set on the style itself rather than in
        // any entry.
        style.defaultMarker = new MarkerLayout() { _symbol = MarkerStyle.Circle, _size = 6 };
        // The length fixes the entry count at 30, and every index from 0 to 29 is assigned below,
        // with slots 20 and 21 sharing one object.
        StyleEntry[] entries = new StyleEntry[30];
        // One variable serves every slot and is passed by ref to SetStyleEntry, which hands back
        // the entry to modify. Each slot is stored only after all its changes, because the
        // following lines write through this same variable.
        StyleEntry entry = null;
        // The converter is used only for the inner shadow radius in slot 6.
        UnitConverter converter = UnitConverter.DefaultInternal;
        // In this method the two numbers passed to CreateThemeColorWithTransforms, and the two
        // numbers after the color in ApplyLineProperties, always add up to 1, for example 0.65 and
        // 0.35 here.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        // Slot 0 differs from the plain size 9 text slots only by Bold.
        entry._defRPr = new TextFormat(true) { FontSize = 9, Bold = true };
        entries[0] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        // The default literal passes default(T) of the parameter's type, not any optional value
        // ApplyLineProperties may declare, so each default argument here is the zero or null value
        // of its type.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, default, 19050, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[1] = entry;
        // Slot 2 and slots 20 and 21 are the only ones that carry AllowNoFillOverride and
        // AllowNoLineOverride; every other slot uses None.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default, 9525, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter);
        // Slot 2 gets a solid Background1 shape fill in addition to its Text1 outline.
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1));
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[2] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.75, 0.25), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[3] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.65, 0.35), StyleEntryModifier.None);
        // Slot 4 is the only slot whose text body properties are written field by field; slots 19
        // and 24 take theirs from CreateTextBodyProperties.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.25, 0.75, default, default, default, default, default, default);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entry._bodyPr = new TextBodyProperties();
        entry._bodyPr.Rotation = 0.0;
        entry._bodyPr.SpaceFirstLastParagraph = true;
        entry._bodyPr.VerticalOverflowValue = TextOverflowType.Clip;
        entry._bodyPr.HorizontalOverflowValue = TextOverflowType.Clip;
        entry._bodyPr.VerticalText = TextOrientation.Horizontal;
        entry._bodyPr.WrapText = true;
        // The left and right insets of 3.84 are twice the top and bottom insets of 1.92.
        entry._bodyPr.InsetLeft = 3.84;
        entry._bodyPr.InsetTop = 1.92;
        entry._bodyPr.InsetRight = 3.84;
        entry._bodyPr.InsetBottom = 1.92;
        entry._bodyPr.AnchorAlignment = VerticalAlignment.Center;
        entry._bodyPr.AnchorCentered = true;
        entry._bodyPr.AutoFit = ChartDefaults.Rect;
        entries[4] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // A style color of -1 on _lnRef or _fillRef appears in slots 5 to 9 and 25, the same slots
        // whose line or fill brush uses PhColor.
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // A fresh ShapeProperties replaces whatever _spPr held after SetStyleEntry, so slot 5
        // keeps only the pen built below.
        entry._spPr = new ShapeProperties(false);
        // Pen.CreateDefault supplies the other pen settings, and only the brush is overridden.
        entry._spPr._lineProperties = Pen.CreateDefault();
        entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        entries[5] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        entry._spPr = new ShapeProperties(false);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        // Slot 6 is the only slot with effects: a list holding one inner shadow whose color is
        // PhColor and whose radius is 114300 EMUs passed through the internal default converter.
        DynamicArray<Effect> effects = new DynamicArray<Effect>(0);
        InnerShadowEffect shadow = new InnerShadowEffect();
        shadow.Radius = converter.EmusToPixelsFP(114300L);
        shadow.Color = SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor);
        effects.Add(shadow);
        entry._spPr._effects = effects;
        entries[6] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        // Slots 7 and 9 are built identically, with a rounded cap and a miter join.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default, default, default, 28575, LineCap.Round, default, default, LineJoin.Miter);
        entries[7] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._fillRef._color = SchemeColor.CreateStyleColor(-1);
        // Slot 8 pairs a Light1 outline with a PhColor fill.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Light1, default, default, default, 9525, default, default, default, default);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.PhColor));
        entries[8] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default, default, default, 28575, LineCap.Round, default, default, LineJoin.Miter);
        entries[9] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, default, 9525, default, default, default, default);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[10] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.15, 0.85, default, 9525, default, default, default, default);
        // Slot 11 is the only slot whose fill color is transformed, Dark1 with 0.75 and 0.25.
        entry._spPr._fill = new SolidColorBrush(CreateThemeColorWithTransforms(SchemeThemeColors.Dark1, 0.75, 0.25));
        entries[11] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Text1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Dark1, 0.35, 0.65, default, 9525, default, default, default, LineJoin.Miter);
        entries[12] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, default, 9525, default, default, default, LineJoin.Miter);
        entries[13] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entries[14] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, default, default, default, default, default, default);
        entries[15] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, default, default, default, default, default, default);
        // Slot 16 differs from slot 15 only by this alpha transform of 0.1 on the line brush. It
        // has to come after ApplyLineProperties, because it dereferences _lineProperties and its
        // Brush, which must be non-null at this point.
        entry._spPr._lineProperties.Brush.ApplyColorTransform(new ColorTransform(ColorTransformType.Alpha, 0.1));
        entries[16] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.5, 0.5, default, 9525, default, default, default, default);
        entries[17] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.35, 0.65, default, 9525, default, default, default, default);
        entries[18] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entry._bodyPr = CreateTextBodyProperties();
        entries[19] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.AllowNoFillOverride | StyleEntryModifier.AllowNoLineOverride);
        // The chained assignment stores the same object in slots 20 and 21, so a later change made
        // through either slot shows in both.
        entries[20] = entries[21] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        // Slot 22 repeats the settings of slot 1.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.25, 0.75, default, 19050, LineCap.Flat, LineStyle.Single, PenAlignment.Center, LineJoin.Miter);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[22] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // The color argument is left at its default, and the line brush is then replaced with an
        // RGB color. Because the replacement comes after the call, the final brush is that RGB
        // color whatever the call set.
        ApplyLineProperties(ref entry._spPr, default, default, default, default, 9525, LineCap.Flat, default, default, LineJoin.Miter);
        entry._spPr._lineProperties.Brush = new SolidColorBrush(SchemeColor.CreateRgbColor(14277081));
        entries[23] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.5, 0.5), StyleEntryModifier.None);
        // Slot 24 is the only slot with size 18 text, all caps and explicit spacing, and the only
        // one whose text color uses Text1 with 0.5 and 0.5.
        entry._defRPr = new TextFormat(true) { FontSize = 18, Bold = true, Capitalization = TextCaps.All, Spacing = DEFAULT_GAP_WIDTH };
        entry._bodyPr = CreateTextBodyProperties();
        entries[24] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Slot 25 is the only slot that passes a dash style, RoundDot, and unlike slots 7 and 9 it
        // passes no line join.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.PhColor, default, default, default, 19050, LineCap.Round, default, default, default, DashStyle.RoundDot);
        entry._lnRef._color = SchemeColor.CreateStyleColor(-1);
        entries[25] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[26] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        // Slot 27 pairs a Text1 outline with a solid Light1 fill.
        ApplyLineProperties(ref entry._spPr, SchemeThemeColors.Text1, 0.65, 0.35, default, 9525, default, default, default, default);
        entry._spPr._fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Light1));
        entries[27] = entry;
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, CreateThemeColorWithTransforms(SchemeThemeColors.Text1, 0.65, 0.35), StyleEntryModifier.None);
        // Slots 26 and 28 are built the same way, with size 9 text colored Text1 with 0.65 and
        // 0.35.
        entry._defRPr = new TextFormat(true) { FontSize = 9 };
        entries[28] = entry;
        // Like slot 14, slot 29 keeps only what SetStyleEntry sets.
        SetStyleEntry(ref entry, 0, 0, 0, ThemeFont.Minor, SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1), StyleEntryModifier.None);
        entries[29] = entry;
        // The array is assigned only after all 30 slots are filled, so within this method the
        // style never holds a partly built table.
        style.styleEntries = entries;
        return style;
    }
}
