using System;
using System.Collections;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    /// <summary>
    /// Represents a range of text specified by start position and length.
    /// </summary>
    internal struct TextRange
    {
        public int Start;
        public int Length;

        public static readonly TextRange Empty = new TextRange(0, 0);

        public TextRange(
            int start,
            int length)
        {
            Start = start;
            Length = length;
        }

        public bool Conatins(
            int position)
        {
            // The end is exclusive: a range (2, 3) contains 2, 3 and 4; a zero length contains
            // nothing.
            return (position >= Start) && ((position - Start) < Length);
        }
    }

    /// <summary>
    /// Provides an abstract implementation of the <see cref="ITextParser"/> interface to be used for creating custom text parsers.
    /// This class must be inherited.
    /// </summary>
    internal abstract class TextParserBase : ITextParser
    {
        /// <summary>
        /// Parses text from a specified position and returns a object of the specified <see cref="Type"/>.
        /// </summary>
        /// <param name="position">A zero-based character index specifies where to start the parsing.</param>
        /// <returns>if no result parsed, returns <c>Null</c>.</returns>
        public abstract object Parse(
            string text,
            int position);

        public abstract object Parse(
            string text,
            int start,
            out int convertedLength);

        /// <summary>
        /// Parses text from its beginning.
        /// </summary>
        /// <returns>An enumerable object.</returns>
        public IEnumerator Parse(
            string text)
        {
            // A null text is treated as empty, so the enumerator yields no results.
            return new ParsedResultEnumerator(this, text, CacheParsedResult());
        }

        /// <summary>
        /// Returning false parses afresh on every pass and leaves result disposal to the consumer.
        /// </summary>
        protected virtual bool CacheParsedResult()
        {
            return true;
        }

        private class ParsedResultEnumerator : IEnumerator, IDisposable
        {
            private TextParserBase _parser;
            private string _text;

            private object _current;

            private int _parsedPosition;
            private int _parsedIndex;
            private ArrayList _resultCache;
            private int _parsedTextLength;

            public ParsedResultEnumerator(
                TextParserBase parser,
                string text,
                bool cacheParsedResult)
            {
                _parser = parser;
                // Null text is treated as empty so MoveNext ends at once.
                _text = (text == null) ? string.Empty : text;
                _resultCache = (cacheParsedResult) ? new ArrayList() : null;
                Reset();
            }

            public void Reset()
            {
                _current = null;
                _parsedIndex = 0;
                // With caching, a reset replays cached results from index 0 and resumes parsing
                // after the last cached text. Without caching, _parsedTextLength stays 0, so
                // parsing restarts from the beginning.
                _parsedPosition = _parsedTextLength;
            }

            public object Current
            {
                get
                {
                    return _current;
                }
            }

            public bool MoveNext()
            {
                _current = null;

                // Do not cache any parsed result, only get current result.
                if (_resultCache == null)
                {
                    while (true)
                    {
                        // No more text...
                        if (_parsedPosition >= _text.Length)
                        {
                            return false;
                        }

                        // Parse text from _parsedPosition...
                        int convertedLength = 0;
                        // A parser that reports a zero length with a null result leaves the
                        // position unchanged and this loop never ends.
                        _current = _parser.Parse(_text, _parsedPosition, out convertedLength);
                        // Spans that produce no result are skipped, and parsing continues right
                        // after them.
                        _parsedPosition += convertedLength;
                        if (_current != null)
                        {
                            break;
                        }
                    }

                    return true;
                }

                // Cache all parsed results while needed.

                // First, checks if the cached results is enough...
                if (_parsedIndex < _resultCache.Count)
                {
                    _current = _resultCache[_parsedIndex];
                    _parsedIndex++;
                    return true;
                }

                // Second, parses the more text for the result...
                while (true)
                {
                    // No more text...
                    if (_parsedPosition >= _text.Length)
                    {
                        return false;
                    }

                    // Parse text from _parsedPosition...
                    int convertedLength = 0;
                    _current = _parser.Parse(_text, _parsedPosition, out convertedLength);
                    _parsedPosition += convertedLength;
                    if (_current != null)
                    {
                        break;
                    }
                }

                _parsedIndex++;
                _resultCache.Add(_current);
                // Recorded so that Reset can resume parsing after the cached results rather than
                // reparsing them.
                _parsedTextLength = _parsedPosition;

                return true;
            }

            public void Dispose()
            {
                if (_resultCache == null)
                {
                    return;
                }

                // Only cached results are disposed; without caching, the consumer owns each
                // result.
                for (int i = 0; i < _resultCache.Count; i++)
                {
                    if (_resultCache[i] is IDisposable)
                    {
                        ((IDisposable)_resultCache[i]).Dispose();
                    }
                }
            }
        }
    }
}
