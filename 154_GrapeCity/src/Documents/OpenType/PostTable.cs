using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The 'post' table of a TrueType/OpenType font: italic angle, underline metrics, fixed pitch,
    /// and (versions 1 and 2) the PostScript names of the glyphs.
    /// </summary>
    internal unsafe class PostTable : FontTable
    {
        // The 258 glyph names of the standard Macintosh character set (post table versions 1 and 2).
        private static readonly string[] s_macNames =
        {
            ".notdef", ".null", "nonmarkingreturn", "space", "exclam", "quotedbl", "numbersign", "dollar", "percent", "ampersand",
            "quotesingle", "parenleft", "parenright", "asterisk", "plus", "comma", "hyphen", "period", "slash", "zero",
            "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "colon",
            "semicolon", "less", "equal", "greater", "question", "at", "A", "B", "C", "D",
            "E", "F", "G", "H", "I", "J", "K", "L", "M", "N",
            "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X",
            "Y", "Z", "bracketleft", "backslash", "bracketright", "asciicircum", "underscore", "grave", "a", "b",
            "c", "d", "e", "f", "g", "h", "i", "j", "k", "l",
            "m", "n", "o", "p", "q", "r", "s", "t", "u", "v",
            "w", "x", "y", "z", "braceleft", "bar", "braceright", "asciitilde", "Adieresis", "Aring",
            "Ccedilla", "Eacute", "Ntilde", "Odieresis", "Udieresis", "aacute", "agrave", "acircumflex", "adieresis", "atilde",
            "aring", "ccedilla", "eacute", "egrave", "ecircumflex", "edieresis", "iacute", "igrave", "icircumflex", "idieresis",
            "ntilde", "oacute", "ograve", "ocircumflex", "odieresis", "otilde", "uacute", "ugrave", "ucircumflex", "udieresis",
            "dagger", "degree", "cent", "sterling", "section", "bullet", "paragraph", "germandbls", "registered", "copyright",
            "trademark", "acute", "dieresis", "notequal", "AE", "Oslash", "infinity", "plusminus", "lessequal", "greaterequal",
            "yen", "mu", "partialdiff", "summation", "product", "pi", "integral", "ordfeminine", "ordmasculine", "Omega",
            "ae", "oslash", "questiondown", "exclamdown", "logicalnot", "radical", "florin", "approxequal", "Delta", "guillemotleft",
            "guillemotright", "ellipsis", "nonbreakingspace", "Agrave", "Atilde", "Otilde", "OE", "oe", "endash", "emdash",
            "quotedblleft", "quotedblright", "quoteleft", "quoteright", "divide", "lozenge", "ydieresis", "Ydieresis", "fraction", "currency",
            "guilsinglleft", "guilsinglright", "fi", "fl", "daggerdbl", "periodcentered", "quotesinglbase", "quotedblbase", "perthousand", "Acircumflex",
            "Ecircumflex", "Aacute", "Edieresis", "Egrave", "Iacute", "Icircumflex", "Idieresis", "Igrave", "Oacute", "Ocircumflex",
            "apple", "Ograve", "Uacute", "Ucircumflex", "Ugrave", "dotlessi", "circumflex", "tilde", "macron", "breve",
            "dotaccent", "ring", "cedilla", "hungarumlaut", "ogonek", "caron", "Lslash", "lslash", "Scaron", "scaron",
            "Zcaron", "zcaron", "brokenbar", "Eth", "eth", "Yacute", "yacute", "Thorn", "thorn", "minus",
            "multiply", "onesuperior", "twosuperior", "threesuperior", "onehalf", "onequarter", "threequarters", "franc", "Gbreve", "gbreve",
            "Idotaccent", "Scedilla", "scedilla", "Cacute", "cacute", "Ccaron", "ccaron", "dcroat",
        };

        private readonly string[] _glyphNames;
        private Dictionary<string, ushort> _glyphByName;

        /// <summary>Italic angle in degrees, counter-clockwise from the vertical.</summary>
        internal readonly float q;
        /// <summary>Underline position, in font units.</summary>
        internal readonly short r;
        /// <summary>Underline thickness, in font units.</summary>
        internal readonly short s;
        /// <summary>True for a fixed-pitch (monospaced) font.</summary>
        internal readonly bool t;

        internal PostTable(byte* p, int length) : base(p, length, TableTag.post)
        {
            uint version = BigEndian.ReadUInt32(p);
            q = BigEndian.ReadFixed16Dot16(p + 4);
            r = BigEndian.ReadInt16(p + 8);
            s = BigEndian.ReadInt16(p + 10);
            t = BigEndian.ReadUInt32(p + 12) != 0;
            if (version == 0x00010000)
            {
                _glyphNames = s_macNames;
            }
            else if (version == 0x00020000 && length >= 34)
            {
                int count = BigEndian.ReadUInt16AsInt32(p + 32);
                var indices = new int[count];
                int maxIndex = -1;
                for (int i = 0; i < count; i++)
                {
                    indices[i] = BigEndian.ReadUInt16AsInt32(p + 34 + 2 * i);
                    maxIndex = Math.Max(maxIndex, indices[i]);
                }
                // Indices of 258 and up name the Pascal strings that follow the index array.
                var extra = new List<string>();
                byte* at = p + 34 + 2 * count, end = p + length;
                while (at < end && extra.Count < maxIndex - 257)
                {
                    int n = *at++;
                    if (at + n > end)
                        break;
                    extra.Add(Encoding.ASCII.GetString(at, n));
                    at += n;
                }
                _glyphNames = new string[count];
                for (int i = 0; i < count; i++)
                {
                    int index = indices[i];
                    _glyphNames[i] = index < 258 ? s_macNames[index] : index - 258 < extra.Count ? extra[index - 258] : null;
                }
            }
        }

        /// <summary>The PostScript name of a glyph, or null where the table names none.</summary>
        internal string GetGlyphName(int glyphIndex)
        {
            return _glyphNames != null && glyphIndex >= 0 && glyphIndex < _glyphNames.Length ? _glyphNames[glyphIndex] : null;
        }

        /// <summary>The glyph that the table gives this PostScript name.</summary>
        internal bool TryMapNameToGlyph(string glyphName, out ushort glyphIndex)
        {
            if (_glyphByName == null)
            {
                var map = new Dictionary<string, ushort>(StringComparer.Ordinal);
                if (_glyphNames != null)
                {
                    for (int i = _glyphNames.Length - 1; i >= 0; i--)
                    {
                        if (_glyphNames[i] != null)
                            map[_glyphNames[i]] = (ushort)i;
                    }
                }
                _glyphByName = map;
            }
            return _glyphByName.TryGetValue(glyphName ?? string.Empty, out glyphIndex);
        }

        /// <summary>The glyph that the table names so (the post table's side of a name lookup).</summary>
        internal bool TryGetNameIndex(string glyphName, out ushort glyphIndex)
        {
            return TryMapNameToGlyph(glyphName, out glyphIndex);
        }
    }
}
