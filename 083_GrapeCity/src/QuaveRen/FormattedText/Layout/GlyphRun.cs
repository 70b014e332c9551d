/*
 * Holds one run of glyphs for drawing, exposed through IGlyphRun: the font, the glyph indices, the
 * advance widths and the characters. The arrays passed to the constructor are stored and returned
 * as they are, with no copy and no length check, so callers share them with this object.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class GlyphRun : IGlyphRun
    {
        private FontEx _font;
        private short[] _glyphs;
        private float[] _advanceWidths;
        private char[] _chars;

        internal GlyphRun(FontEx font, short[] glyphs, float[] advanceWidths, char[] characters)
        {
            _font = font;
            _glyphs=glyphs;
            _advanceWidths = advanceWidths;
            _chars = characters;
        }

        public FontEx Font
        {
            get { return _font; }
        }
        public short[] GlyphIndicies
        {
            get
            {
                return _glyphs;
            }
        }

        public char[] Characters
        {
            get
            {
                return _chars;
            }
        }
        
        public float[] AdvanceWidths
        {
            get
            {
                return _advanceWidths;
            }
        }
    }
}
