/*
 * Pairs a Font with an optional scale factor; the internal constructor sets both once and they are
 * exposed read-only.
 */
namespace GrapeCity.Documents.Text
{
    // linked fallback font
    public class FontLink
    {
        private readonly Font _Font;
        private readonly float? _ScaleFactor;

        internal FontLink(Font font, float? scaleFactor)
        {
            _Font = font;
            _ScaleFactor = scaleFactor;
        }

        public Font Font => _Font;
        public float? ScaleFactor => _ScaleFactor;
    }
}
