/*
 * Builds a System.Drawing font from a FontInfo by mapping weight, italic style and decorations
 * onto a GDI+ FontStyle, then adjusting that style to one the family actually offers.
 * ValidateStyle keeps the request when the family cannot be created or supports the style;
 * otherwise it falls back to the first available of Regular, Bold, Italic and Bold Italic, keeping
 * underline and strikeout.
 */
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Drawing.Gdi.Tools
{
  using Font = System.Drawing.Font;
  using FontFamily = System.Drawing.FontFamily;

  public static class FontInfoExtensions
  {
    public static Font ToNative(this FontInfo fontInfo)
    {
      return new Font(fontInfo.Family, fontInfo.Size, DegenerateStyle(fontInfo.Family, fontInfo.Style, fontInfo.Weight, fontInfo.Decoration));
    }

    private static System.Drawing.FontStyle DegenerateStyle(string familyName, FontStyle style, FontWeight weight, FontDecoration decoration)
    {
      System.Drawing.FontStyle bold = System.Drawing.FontStyle.Regular;

      // SemiBold and any heavier weight map to Bold, and only FontStyle.Italic sets Italic.
      if(weight >= FontWeight.SemiBold)
        bold |= System.Drawing.FontStyle.Bold;

      if(decoration.HasFlag(FontDecoration.Underline))
        bold |= System.Drawing.FontStyle.Underline;
      if(decoration.HasFlag(FontDecoration.Strikethrough))
        bold |= System.Drawing.FontStyle.Strikeout;

      if(style == FontStyle.Italic)
        bold |= System.Drawing.FontStyle.Italic;

      return ValidateStyle(familyName, bold);
    }

    public static System.Drawing.FontStyle ValidateStyle(string fontName, System.Drawing.FontStyle fontStyle)
    {
      FontFamily ff;
      try
      {
        ff = new FontFamily(fontName);
      }
      catch (System.ArgumentException)
      {
        return fontStyle;
      }

      // Example: Bold plus Underline on a family without bold gives Regular plus Underline when
      // Regular exists. If no base style is available, the requested style is returned unchanged.
      if (!ff.IsStyleAvailable(fontStyle))
      {
        var underline = (fontStyle & System.Drawing.FontStyle.Underline) != 0;
        var strikeout = (fontStyle & System.Drawing.FontStyle.Strikeout) != 0;
        if (ff.IsStyleAvailable(System.Drawing.FontStyle.Regular))
          fontStyle = System.Drawing.FontStyle.Regular;
        else if (ff.IsStyleAvailable(System.Drawing.FontStyle.Bold))
          fontStyle = System.Drawing.FontStyle.Bold;
        else if (ff.IsStyleAvailable(System.Drawing.FontStyle.Italic))
          fontStyle = System.Drawing.FontStyle.Italic;
        else if (ff.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
          fontStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
        if (underline)
          fontStyle |= System.Drawing.FontStyle.Underline;
        if (strikeout)
          fontStyle |= System.Drawing.FontStyle.Strikeout;
      }
      return fontStyle;
    }
  }
}
