using System;

namespace GrapeCity.Spreadsheet.Win
{
    internal static class FontExtension
    {
        /// <summary>
        /// The font creator for Font.ToGdiFont: the GDI+ font of a spreadsheet font (a theme font
        /// by the workbook's theme) at the zoom; the font given back is kept while it still matches.
        /// GDI+ fonts have no angle (the graphics is rotated instead), so the angle is not used.
        /// </summary>
        internal static IDisposable FontCreator(Font font, Workbook workbook, float zoom, IDisposable gdiFont, int angle)
        {
            font = GrapeCity.Native.WindowsGraphics.ResolveRenderFont(font, workbook?.Theme);
            var style = (font.Bold ? System.Drawing.FontStyle.Bold : 0) | (font.Italic ? System.Drawing.FontStyle.Italic : 0)
                | (font.Underline != UnderlineStyle.None && font.Underline != Font.FontUnderline_NotSet ? System.Drawing.FontStyle.Underline : 0)
                | (font.Strikethrough ? System.Drawing.FontStyle.Strikeout : 0);
            float size = (float)font.Size * zoom;
            if (gdiFont is System.Drawing.Font cached && cached.Name == font.Name && cached.SizeInPoints == size && cached.Style == style)
                return cached;
            return new System.Drawing.Font(font.Name, size, style, System.Drawing.GraphicsUnit.Point);
        }
    }
}
