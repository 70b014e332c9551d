using System;
using System.Runtime.InteropServices;
using GrapeCity.Core;

/// <summary>
/// Chart text run state, copied by value. Clone deep-copies only extensionData; shadow and the
/// hyperlink source stay shared between copies.
/// </summary>
[StructLayout(LayoutKind.Auto)]
struct ChartTextStyle : IEquatable<ChartTextStyle>
{
    internal static ChartTextStyle defaults;

    /// <summary>
    /// -1 marks size, baseline, indent, line spacing and kerning as unset. A scale of 100000 means
    /// 100%.
    /// </summary>
    static ChartTextStyle()
    {
        defaults.alignment = default(TextAlignment2);
        defaults.scale = 100000;
        defaults.sizeIndex = -1;
        defaults.baseline = -1;
        defaults.indent.Value = -1;
        defaults.colorPair = DualColor.defaults;
        defaults.textColor.Space = ColorDefaults.Auto;
        defaults.lineSpacing.Value = -1;
        defaults.kerning = -1;
        defaults.isVisible = true;
    }

    internal int sizeIndex;
    internal bool bold;
    internal bool italic;
    internal bool strikethrough;
    internal int scale;
    internal int baseline;
    internal int kerning;
    internal DualColor colorPair;
    internal SchemeColor outlineColor;
    internal DuotoneEffect shadow;
    internal bool isHidden;
    internal bool isVisible;
    internal SchemeColor textColor;
    internal Margins offset;
    internal LineSpacingValue lineSpacing;
    internal TextAlignment2 alignment;
    internal IndentValue indent;
    internal BackgroundImageSource hyperlink;
    internal string fontName;
    internal PictureEffectList extensionData;
    internal ChartTextStyle Clone()
    {
        var style = this;
        if (extensionData != null)
        {
            style.extensionData = extensionData.Clone();
        }
        return style;
    }
    /// <summary>
    /// Clears only the layout fields. Kerning goes back to unset (-1), not to 0.
    /// </summary>
    internal void ResetLayout()
    {
        kerning = -1;
        isHidden = false;
        shadow = null;
        offset = default;
    }

    public bool Equals(ChartTextStyle other)
    {
        // Font names compare case-insensitively, and null equals empty. The hyperlink is compared,
        // by reference to its source, only when no font name is set.
        return sizeIndex == other.sizeIndex &&
            bold == other.bold &&
            italic == other.italic &&
            strikethrough == other.strikethrough &&
            scale == other.scale &&
            baseline == other.baseline &&
            kerning == other.kerning &&
            colorPair.startColor.Equals(ref other.colorPair.startColor, false) &&
            colorPair.endColor.Equals(ref other.colorPair.endColor, false) &&
            colorPair.useDefaults == other.colorPair.useDefaults &&
            outlineColor.Equals(other.outlineColor) &&
            (shadow == null && other.shadow == null || shadow != null && shadow.Equals((object)other.shadow)) &&
            isHidden == other.isHidden &&
            isVisible == other.isVisible &&
            textColor.Equals(ref other.textColor, false) &&
            offset.Horizontal == other.offset.Horizontal &&
            offset.Vertical == other.offset.Vertical &&
            lineSpacing.Mode == other.lineSpacing.Mode &&
            lineSpacing.Value == other.lineSpacing.Value &&
            alignment == other.alignment &&
            indent.Level == other.indent.Level &&
            indent.Value == other.indent.Value &&
            (string.IsNullOrEmpty(this.fontName) ? string.IsNullOrEmpty(other.fontName) && this.hyperlink.Kind == other.hyperlink.Kind && (object)this.hyperlink.Source == (object)other.hyperlink.Source
                : string.Equals(this.fontName, other.fontName, StringComparison.OrdinalIgnoreCase));
    }
}

[StructLayout(LayoutKind.Auto)]
struct DualColor
{
    internal static DualColor defaults;

    static DualColor()
    {
        defaults.useDefaults = true;
    }

    public SchemeColor startColor;
    public SchemeColor endColor;
    public bool useDefaults;

    /// <summary>
    /// Counts as default only when the flag is set and both colors are default.
    /// </summary>
    internal bool IsDefault()
    {
        return useDefaults && startColor.IsDefault() && endColor.IsDefault();
    }
}
