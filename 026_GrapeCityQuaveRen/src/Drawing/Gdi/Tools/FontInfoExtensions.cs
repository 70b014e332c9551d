using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
  using Font = System.Drawing.Font;
  using FontFamily = System.Drawing.FontFamily;
  using FontStyle = System.Drawing.FontStyle;

  /// <summary>
  /// Class provides extension methods for <see cref="FontInfo"/>.
  /// </summary>
    public static class FontInfoExtensions
  {
    /// <summary>
    /// A native(len specific to environment mode) font from computational font wrapper.
    /// </summary>
    /// <param name="fontInfo">Font data wrapper.</param>
    /// <returns>Sane(considering failover opportunities) font instance.</returns>
    public static Font ToNative(this FontInfo fontInfo)
    {
      return new Font(fontInfo.Family, fontInfo.Size, DegenerateStyle(fontInfo.Family, fontInfo.Style, fontInfo.Weight, fontInfo.Decoration));
    }

    /// <summary>
    /// Converts FontStyle enumeration value to FontStyle enumeration value.
    /// </summary>
    /// <param name="familyName">Font family name.</param>
    /// <param name="style">FontStyle.</param>
    /// <param name="weight">FontWeight.</param>
    /// <param name="decoration">Font decoration.</param>
    /// <returns>Sane FontStyle regarding of font family capabilities.</returns>
    private static FontStyle DegenerateStyle(string familyName, GrapeCity.QuaveRen.Drawing.FontStyle style, FontWeight weight, FontDecoration decoration)
    {
      FontStyle fontStyle = FontStyle.Regular;
      // Weights of 600 and above map to Bold; for example, 600 becomes Bold and 500 stays Regular.
      if ((short) weight >= 600)
        fontStyle = FontStyle.Bold;
      if ((decoration & FontDecoration.Underline) != FontDecoration.None)
        fontStyle |= FontStyle.Underline;
      if ((decoration & FontDecoration.Linethrough) != FontDecoration.None)
        fontStyle |= FontStyle.Strikeout;
      // Only the Italic value sets the italic flag; every other style value leaves it clear.
      if (style == GrapeCity.QuaveRen.Drawing.FontStyle.Italic)
        fontStyle |= FontStyle.Italic;
      return ValidateStyle(familyName, fontStyle);
    }

    /// <summary>
    /// Validates font family support of FontStyle value. 
    /// </summary>
    /// <param name="fontName">Font family name.</param>
    /// <param name="fontStyle">FontStyle.</param>
    /// <returns>Sane FontStyle regarding of font family capabilities.</returns>
    public static FontStyle ValidateStyle(this string fontName, FontStyle fontStyle)
    {
      FontFamily family;
      try
      {
        family = new FontFamily(fontName);
      }
      catch (ArgumentException)
      {
        // An unknown or uninstalled family name makes the FontFamily constructor throw
        // ArgumentException; the requested style is then returned unchecked.
        return fontStyle;
      }

      // Underline and strike-out are part of the checked style, so a family lacking only the base
      // weight or slant still enters the fallback.
      if (!family.IsStyleAvailable(fontStyle))
      {
        // Capture decorations first, because the fallback assignments below overwrite the whole
        // value.
        bool hasUnderline = (fontStyle & FontStyle.Underline) != 0;
        bool hasStrikethroug = (fontStyle & FontStyle.Strikeout) != 0;
        // Fallback order is Regular, Bold, Italic, then Bold|Italic; the first style the family
        // has replaces the requested one. If none is available, the requested style is kept as it
        // was, decorations included.
        if (family.IsStyleAvailable(FontStyle.Regular))
          fontStyle = FontStyle.Regular;
        else if (family.IsStyleAvailable(FontStyle.Bold))
          fontStyle = FontStyle.Bold;
        else if (family.IsStyleAvailable(FontStyle.Italic))
          fontStyle = FontStyle.Italic;
        else if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
            fontStyle = FontStyle.Bold | FontStyle.Italic;

        if (hasUnderline)
          fontStyle |= FontStyle.Underline;
        if (hasStrikethroug)
          fontStyle |= FontStyle.Strikeout;
      }

      return fontStyle;
    }
  }
}
