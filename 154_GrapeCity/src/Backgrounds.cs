/*
 * Holds a value-type bundle of picture-fill settings together with a two-color pair used inside
 * it. A static defaults value keeps the starting settings, assignment copies a style, Clone gives
 * a copy with its own effect list, and Equals compares the settings field by field.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Core;

/// <summary>
/// The blip of a picture fill (ImageBrush._x): the picture (hyperlink), its link (fontName) and
/// the picture adjustments, copied by value. Clone deep-copies only extensionData; shadow and the
/// picture data stay shared between copies.
/// </summary>
[StructLayout(LayoutKind.Auto)]
struct ChartTextStyle : IEquatable<ChartTextStyle>
{
    internal static ChartTextStyle defaults;

    /// <summary>
    /// Several integer fields get -1 instead of zero and isVisible is set to true, so defaults
    /// differs from default(ChartTextStyle); every field not named here stays zero, false or null.
    /// </summary>
    static ChartTextStyle()
    {
        defaults.alignment = default(GrapeCity.Drawing.BlipCompression);
        defaults.scale = 100000;
        defaults.sizeIndex = -1;
        defaults.baseline = -1;
        defaults.indent.Radius = -1;
        defaults.colorPair = DualColor.defaults;
        defaults.textColor.Space = ColorDefaults.Auto;
        defaults.lineSpacing.Hue = -1;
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
    internal GrapeCity.Drawing.LuminanceEffect offset;
    internal GrapeCity.Drawing.TintEffect lineSpacing;
    internal GrapeCity.Drawing.BlipCompression alignment;
    internal GrapeCity.Drawing.BlurEffect indent;
    internal GrapeCity.Drawing.Media hyperlink;
    internal string fontName;
    internal PictureEffectList extensionData;
    internal ChartTextStyle Clone()
    {
        var style = this;
        // A null effect list stays null in the copy.
        if (extensionData != null)
        {
            style.extensionData = extensionData.Clone();
        }
        return style;
    }
    /// <summary>
    /// Puts kerning back to the same -1 the defaults use and clears the hidden flag, shadow and
    /// offset; all other fields keep their values.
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
        // The color pair is compared member by member and the shadow by a null check and then
        // Equals. When this fontName is empty, the other must be empty too, and the pictures must
        // have the same content type and the very same Data reference. When it is not empty, only
        // a case-insensitive name match counts and the pictures are ignored, so "Arial" and
        // "ARIAL" with different pictures compare equal.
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
            offset.Brightness == other.offset.Brightness &&
            offset.Contrast == other.offset.Contrast &&
            lineSpacing.Amount == other.lineSpacing.Amount &&
            lineSpacing.Hue == other.lineSpacing.Hue &&
            alignment == other.alignment &&
            indent.GrowBounds == other.indent.GrowBounds &&
            indent.Radius == other.indent.Radius &&
            (string.IsNullOrEmpty(this.fontName) ? string.IsNullOrEmpty(other.fontName) && this.hyperlink.ContentType == other.hyperlink.ContentType && (object)this.hyperlink.Data == (object)other.hyperlink.Data
                : string.Equals(this.fontName, other.fontName, StringComparison.OrdinalIgnoreCase));
    }
}

[StructLayout(LayoutKind.Auto)]
struct DualColor
{
    internal static DualColor defaults;

    /// <summary>
    /// useDefaults is the only field set, so both colors of the default pair stay at
    /// default(SchemeColor).
    /// </summary>
    static DualColor()
    {
        defaults.useDefaults = true;
    }

    public SchemeColor startColor;
    public SchemeColor endColor;
    public bool useDefaults;

    /// <summary>
    /// True only when the flag is set and both colors report IsDefault, so a pair with the flag set
    /// but a custom start color is not default.
    /// </summary>
    internal bool IsDefault()
    {
        return useDefaults && startColor.IsDefault() && endColor.IsDefault();
    }
}
