namespace GrapeCity.Native
{
    public partial class WindowsGraphics
    {
        /// <summary>
        /// Walks plain text paragraph by paragraph (split at CR, LF or CRLF; one paragraph for
        /// single-line text; a text ending in a newline ends with an empty paragraph) and finds
        /// where a paragraph wraps at a width (FindLineBreak).
        /// </summary>
        internal unsafe struct LineBreaker
        {
            private readonly char* _text;
            private readonly int _length;
            private readonly bool _singleLine;
            private readonly bool _isCJK;
            private int _position;

            public LineBreaker(char* text, int length, bool singleLine, bool isCJK)
            {
                _text = text;
                _length = length;
                _singleLine = singleLine;
                _isCJK = isCJK;
                _position = 0;
            }

            /// <summary>Starts again at the first paragraph.</summary>
            public void Reset()
            {
                _position = 0;
            }

            /// <summary>The number of paragraphs; the walk starts again at the first.</summary>
            public int CountParagraphs()
            {
                Reset();
                int count = 0;
                while (NextParagraph(out _) != -1)
                {
                    count++;
                }
                Reset();
                return count;
            }

            /// <summary>
            /// The start of the next paragraph and its length without the newline, or -1 when
            /// the text is used up.
            /// </summary>
            public int NextParagraph(out int length)
            {
                int start = _position;
                if (start > _length)
                {
                    length = 0;
                    return -1;
                }
                int end = start;
                if (!_singleLine)
                {
                    while (end < _length && _text[end] != '\r' && _text[end] != '\n')
                    {
                        end++;
                    }
                }
                else
                {
                    end = _length;
                }
                length = end - start;
                if (end < _length)
                {
                    // The newline is skipped; CRLF counts as one.
                    end += (_text[end] == '\r' && end + 1 < _length && _text[end + 1] == '\n') ? 2 : 1;
                    _position = end;
                }
                else
                {
                    _position = _length + 1;
                }
                return start;
            }

            /// <summary>
            /// Wraps the characters from lineStart (at most length of them, not past end) at
            /// maxWidth. widths holds each character's right edge from the text start, baseWidth
            /// the edge before lineStart. The line ends after its last break character (a space,
            /// punctuation; any character in East Asian text) that fits, or, with breakAnywhere
            /// or none found, after the last character that fits (at least one). lineLength leaves
            /// the line's trailing spaces out; the return value, the next line's start, skips them.
            /// </summary>
            public int FindLineBreak(char* text, int[] widths, ref int lineStart, int baseWidth, int end, int maxWidth, int length, out int lineLength, bool breakAnywhere)
            {
                int limit = System.Math.Min(lineStart + length, end);
                int fit = lineStart;
                while (fit < limit && widths[fit] - baseWidth <= maxWidth)
                {
                    fit++;
                }
                if (fit >= limit)
                {
                    lineLength = limit - lineStart;
                    return limit;
                }
                if (fit == lineStart)
                {
                    fit++;
                }
                int lineBreak = fit;
                if (!breakAnywhere)
                {
                    int index = fit;
                    while (index > lineStart && text[index] != ' ' && !IsWordChar(text[index - 1], _isCJK))
                    {
                        index--;
                    }
                    if (index > lineStart)
                    {
                        lineBreak = index;
                    }
                }
                int lineEnd = lineBreak;
                while (lineEnd > lineStart + 1 && text[lineEnd - 1] == ' ')
                {
                    lineEnd--;
                }
                int next = lineBreak;
                while (next < limit && text[next] == ' ')
                {
                    next++;
                }
                lineLength = lineEnd - lineStart;
                return next;
            }
        }

        /// <summary>
        /// How a value with a repeat (fill) character is drawn: _a characters before the fill
        /// character (PrefixLength; the whole length when there is none), _b after it
        /// (SuffixLength), and dbt copies of it (-1: no fill).
        /// </summary>
        private struct TextLayout2
        {
            public int _a;
            public int _b;
            public int dbt;

            public int PrefixLength => _a;

            public int SuffixLength => _b;
        }
    }
}
