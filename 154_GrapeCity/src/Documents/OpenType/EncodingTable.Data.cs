using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The predefined encodings in their plainest working form (the first commit's tables are not
    /// in the sources): each code gets the standard glyph name of its character for printable
    /// ASCII and a uniXXXX name otherwise, and <see cref="GlyphToCharMap"/> maps every name given
    /// back to its character. Primary is WinAnsiEncoding (code page 1252), Secondary
    /// StandardEncoding (ASCII with its two quotes), Tertiary PDFDocEncoding, Quaternary
    /// MacRomanEncoding (code page 10000 where the runtime has it, else ASCII), and Quinary and
    /// Senary, the ZapfDingbats and Symbol built-in encodings, the space only.
    /// </summary>
    internal partial class EncodingTable
    {
        private static readonly string[] AsciiNames =
        {
            "space", "exclam", "quotedbl", "numbersign", "dollar", "percent", "ampersand", "quotesingle",
            "parenleft", "parenright", "asterisk", "plus", "comma", "hyphen", "period", "slash",
            "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine",
            "colon", "semicolon", "less", "equal", "greater", "question", "at",
            "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R",
            "S", "T", "U", "V", "W", "X", "Y", "Z",
            "bracketleft", "backslash", "bracketright", "asciicircum", "underscore", "grave",
            "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r",
            "s", "t", "u", "v", "w", "x", "y", "z",
            "braceleft", "bar", "braceright", "asciitilde",
        };

        // PDFDocEncoding codes 0x18-0x1F and 0x80-0xA0 (PDF 32000-1, Annex D); 0x9F is undefined.
        private static readonly char[] PdfDocLow = { '\u02D8', '\u02C7', '\u02C6', '\u02D9', '\u02DD', '\u02DB', '\u02DA', '\u02DC' };
        private static readonly char[] PdfDocHigh =
        {
            '\u2022', '\u2020', '\u2021', '\u2026', '\u2014', '\u2013', '\u0192', '\u2044', '\u2039', '\u203A',
            '\u2212', '\u2030', '\u201E', '\u201C', '\u201D', '\u2018', '\u2019', '\u201A', '\u2122', '\uFB01',
            '\uFB02', '\u0141', '\u0152', '\u0160', '\u0178', '\u017D', '\u0131', '\u0142', '\u0153', '\u0161',
            '\u017E', '\0', '\u20AC',
        };

        static EncodingTable()
        {
            GlyphToCharMap = new Dictionary<string, char>(StringComparer.Ordinal);
            for (int c = 0x20; c < 0x7F; c++)
                GlyphToCharMap[AsciiNames[c - 0x20]] = (char)c;

            Primary = FromCodePage(1252);
            Secondary = Ascii();
            Secondary.Set(0x27, '\u2019');
            Secondary.Set(0x60, '\u2018');
            Tertiary = Ascii();
            for (int i = 0; i < PdfDocLow.Length; i++)
                Tertiary.Set(0x18 + i, PdfDocLow[i]);
            for (int i = 0; i < PdfDocHigh.Length; i++)
                if (PdfDocHigh[i] != '\0')
                    Tertiary.Set(0x80 + i, PdfDocHigh[i]);
            for (int c = 0xA1; c <= 0xFF; c++)
                if (c != 0xAD)
                    Tertiary.Set(c, (char)c);
            Quaternary = FromCodePage(10000);
            Quinary = new EncodingTable();
            Quinary.Set(0x20, ' ');
            Senary = new EncodingTable();
            Senary.Set(0x20, ' ');
        }

        private static EncodingTable Ascii()
        {
            var table = new EncodingTable();
            for (int c = 0x20; c < 0x7F; c++)
                table.Set(c, (char)c);
            return table;
        }

        /// <summary>ASCII, and the upper half as the code page maps it (ASCII only when the runtime lacks the code page).</summary>
        private static EncodingTable FromCodePage(int codePage)
        {
            var table = Ascii();
            Encoding encoding;
            try
            {
                encoding = Encoding.GetEncoding(codePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
            {
                return table;
            }
            for (int code = 0x80; code <= 0xFF; code++)
            {
                try
                {
                    string s = encoding.GetString(new[] { (byte)code });
                    if (s.Length == 1 && !char.IsControl(s[0]))
                        table.Set(code, s[0]);
                }
                catch (DecoderFallbackException)
                {
                    // The code is undefined in the code page.
                }
            }
            return table;
        }

        /// <summary>Gives the code the glyph name of the character (registering the name).</summary>
        private void Set(int code, char c)
        {
            string name = c >= 0x20 && c < 0x7F ? AsciiNames[c - 0x20] : "uni" + ((int)c).ToString("X4");
            GlyphToCharMap[name] = c;
            Add((byte)code, name);
        }
    }
}
