using SDI = System.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
    /// <summary>
    /// Provides extension methods for <see cref="FontInfo"/>.
    /// </summary>
    public static class FontInfoExtensions
    {
        /// <summary>
        /// Converts font info to System.Drawing.Font.
        /// </summary>
        /// <param name="fontInfo">Font info to be converted.</param>
        /// <returns>Corresponding System.Drawing.Font.</returns>
        public static SDI.Font ToNative(this FontInfo fontInfo)
        {
            // Size is passed with GDI+'s default unit, and the style is first reduced to one the
            // installed family can render.
            return new SDI.Font(fontInfo.Family, fontInfo.Size, DegenerateStyle(fontInfo.Family, fontInfo.Style, fontInfo.Weight, fontInfo.Decoration));
        }

        private static SDI.FontStyle DegenerateStyle(string familyName, FontStyle style, FontWeight weight, FontDecoration decoration)
        {
            // Starts from no flags, which equals FontStyle.Regular.
            SDI.FontStyle res = 0;
            // Any weight at or above Bold maps to Bold; lighter weights have no GDI+ flag and are
            // dropped.
            if (weight >= FontWeight.Bold)
                res |= SDI.FontStyle.Bold;
            if ((decoration & FontDecoration.LineThrough) != 0)
                res |= SDI.FontStyle.Strikeout;
            if ((decoration & FontDecoration.Underline) != 0)
                res |= SDI.FontStyle.Underline;
            // Only Italic sets the GDI+ italic flag; any other style value renders upright.
            if (style == FontStyle.Italic)
                res |= SDI.FontStyle.Italic;
            return ValidateStyle(familyName, res);
        }

        /// <summary>
        /// Validates the style for the specified font.
        /// </summary>
        /// <remarks>
        /// <para>For more information about requirements for this method,
        /// see http://msdn.microsoft.com/en-us/library/system.drawing.font.regular.aspx </para>
        /// <para>FontFamily.GenericSansSerif.IsStyleAvailable(FontStyle.Regular) always false </para>
        /// </remarks>
        public static SDI.FontStyle ValidateStyle(string fontName, SDI.FontStyle fontStyle)
        {
            SDI.FontFamily fontFamily;
            // The FontFamily constructor throws ArgumentException when the family is not
            // installed.
            try { fontFamily = new SDI.FontFamily(fontName); }
            catch (System.ArgumentException)
            {
                // No installed font found. There is no way to check this.
                // GDI+ it will be looking for any similar font.
                return fontStyle;
            }

            // A family may lack a face for the requested combination; Font creation would then
            // fail, so a substitute face is picked.
            if (!fontFamily.IsStyleAvailable(fontStyle))
            {
                // Underline and strikeout are drawn decorations rather than faces, so they are
                // saved here and restored after the fallback.
                bool underline = ((fontStyle & SDI.FontStyle.Underline) != 0);
                bool strikeout = ((fontStyle & SDI.FontStyle.Strikeout) != 0);

                // Fallback order is Regular, Bold, Italic, then Bold|Italic. If none is available
                // the requested style is kept unchanged.
                if (fontFamily.IsStyleAvailable(SDI.FontStyle.Regular))
                    fontStyle = SDI.FontStyle.Regular;
                else if (fontFamily.IsStyleAvailable(SDI.FontStyle.Bold))
                    fontStyle = SDI.FontStyle.Bold;
                else if (fontFamily.IsStyleAvailable(SDI.FontStyle.Italic))
                    fontStyle = SDI.FontStyle.Italic;
                else if (fontFamily.IsStyleAvailable(SDI.FontStyle.Bold | SDI.FontStyle.Italic))
                    fontStyle = SDI.FontStyle.Bold | SDI.FontStyle.Italic;

                if (underline)
                    fontStyle |= SDI.FontStyle.Underline;
                if (strikeout)
                    fontStyle |= SDI.FontStyle.Strikeout;
            }

            return fontStyle;
        }
    }
}
