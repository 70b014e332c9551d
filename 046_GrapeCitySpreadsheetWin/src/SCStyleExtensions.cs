namespace GrapeCity.Spreadsheet.Win
{
    internal static class SCStyleExtensions
    {
        /// <summary>The spreadsheet font of a GDI+ font (name, size in points, styles), in the colour.</summary>
        internal static Font ToSCFont(System.Drawing.Font font, Color color)
        {
            var style = (font.Bold ? FontStyle.Bold : FontStyle.Regular) | (font.Italic ? FontStyle.Italic : 0) | (font.Strikeout ? FontStyle.Strikethrough : 0);
            return new Font(font.Name, font.SizeInPoints, style, color, font.Underline ? UnderlineStyle.Single : UnderlineStyle.None);
        }
    }
}
