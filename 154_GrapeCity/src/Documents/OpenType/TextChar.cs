using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A character of a recognized text run: its advance, and where its text lies in the page
    /// text (offset and length). Written from its callers.
    /// </summary>
    internal class TextChar : GrapeCity.Documents.Pdf.TextMap.ITextChar
    {
        /// <summary>The advance (width).</summary>
        public float a;

        /// <summary>The offset of the character's text in the page text.</summary>
        public int b;

        /// <summary>The length of the character's text.</summary>
        public int c;

        /// <summary>The end offset (exclusive).</summary>
        public int d => b + c;

        public float Advance { get => a; set => a = value; }
        public int Offset { get => b; set => b = value; }
        public int Length { get => c; set => c = value; }

        /// <summary>The offset of the character's text (ITextChar).</summary>
        int GrapeCity.Documents.Pdf.TextMap.ITextChar.Index => b;
    }

    /// <summary>The settings of text recognition the line layout reads.</summary>
    internal interface RecognitionSettings
    {
        /// <summary>How much wider than a glyph a gap must be to count as a space.</summary>
        float CoefSpacing { get; }

        /// <summary>How far apart glyph baselines may be and still make one line.</summary>
        float CoefVertLinearization { get; }
    }

    /// <summary>
    /// Character helpers of text recognition: the text of a glyph, word characters, and putting
    /// right-to-left runs of characters from the order they are drawn in into reading order.
    /// Written from its callers.
    /// </summary>
    internal static class CharClassifier
    {
        /// <summary>A character with its text and its position in the drawing order.</summary>
        internal class TextChunk
        {
            public TextChar a;
            public string b;
            public int c;

            public TextChar Char { get => a; set => a = value; }
            public string Text { get => b; set => b = value; }
            public int Index { get => c; set => c = value; }
        }

        /// <summary>The Unicode text of a glyph (empty when it has none).</summary>
        public static string GetCharText(Glyph glyph) => glyph?.Char?.Unicode ?? string.Empty;

        internal static string c(Glyph glyph) => GetCharText(glyph);

        /// <summary>Whether the text starts with a word character (a letter, digit or connector).</summary>
        internal static bool d(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            char ch = text[0];
            return char.IsLetterOrDigit(ch) || CharUnicodeInfo.GetUnicodeCategory(ch) == UnicodeCategory.ConnectorPunctuation;
        }

        /// <summary>
        /// Reverses each run of right-to-left characters (Hebrew, Arabic and the like, with the
        /// neutral characters between them), so the chunks go in reading order.
        /// </summary>
        public static void Reorder(List<TextChunk> chunks)
        {
            int i = 0;
            while (i < chunks.Count)
            {
                if (!IsRightToLeft(chunks[i].b))
                {
                    i++;
                    continue;
                }
                int start = i, last = i;
                for (int j = i + 1; j < chunks.Count; j++)
                {
                    if (IsRightToLeft(chunks[j].b))
                        last = j;
                    else if (!IsNeutral(chunks[j].b))
                        break;
                }
                chunks.Reverse(start, last - start + 1);
                i = last + 1;
            }
        }

        internal static void h(List<TextChunk> chunks) => Reorder(chunks);

        private static bool IsRightToLeft(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            char ch = text[0];
            return (ch >= 0x0590 && ch <= 0x08FF) || (ch >= 0xFB1D && ch <= 0xFDFF) || (ch >= 0xFE70 && ch <= 0xFEFF);
        }

        private static bool IsNeutral(string text)
        {
            if (string.IsNullOrEmpty(text))
                return true;
            char ch = text[0];
            return char.IsWhiteSpace(ch) || char.IsPunctuation(ch);
        }
    }
}
