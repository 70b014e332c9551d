using System.Text;

namespace DataDynamics.JaldaFen.Ttf
{
    /// <summary>
    /// The Mac Roman character set of the Macintosh-platform strings in a font's name table, through
    /// the system's "macintosh" code page (10000).
    /// </summary>
    internal static class MacEncoding
    {
        private static readonly Encoding MacRoman =
            Encoding.GetEncoding(10000, EncoderFallback.ExceptionFallback, DecoderFallback.ReplacementFallback);

        /// <summary>The Unicode character of a Mac Roman byte.</summary>
        public static char ToUnicode(byte value)
        {
            return MacRoman.GetChars(new[] { value })[0];
        }

        /// <summary>The Mac Roman byte of a character, or -1 when Mac Roman has no such character.</summary>
        public static int Encode(char value)
        {
            try
            {
                return MacRoman.GetBytes(new[] { value })[0];
            }
            catch (EncoderFallbackException)
            {
                return -1;
            }
        }
    }
}
