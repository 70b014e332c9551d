/*
 * Wraps text at a given width, measuring it against a short-lived reference Graphics, and returns
 * the lines, using logical lines for justified formats.
 */
using GrapeCity.QuaveRen.VisualStudio.Internal;
using System.Drawing;
namespace GrapeCity.QuaveRen.Drawing.Gdi
{
  public static class RTextExtensions
  {
    public static void GetLines(string text, Font font, float width, StringFormatEx stringFormat, out string[] lines, out string[] fallbackLines)
    {
      RTextFactory.RText text2 = RTextFactory.CreateRText(text, font, Color.Black, stringFormat);
      using (Graphics graphics = SafeGraphics.CreateReferenceGraphics())
      {
        text2.FormatText(new GraphicsCache(graphics), width);
      }
      text2.FixLineEnds();
      lines = text2.GetLines();
      if (lines == null)
      {
        lines = new string[0];
      }
      fallbackLines = null;
      // When justified, the wrapped lines become fallbackLines; otherwise fallbackLines stays
      // null.
      if (stringFormat.IsJustified)
      {
        fallbackLines = lines;
        lines = text2.GetLogicalLines(0);
      }
    }
  }
}
