/*
 * Splits text from a reader into rows and fields, either by separators with quoting and escaping
 * or by fixed column widths. Reading goes character by character through a small look-ahead reader
 * that remembers the last few characters, so a separator or doubled qualifier can be tried and
 * rewound if it does not match. ReadFields picks the mode from the options, and SkipRows is meant
 * to be called first to pass over leading lines. Null separator and qualifier settings are filled
 * from the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    internal class TextParser : IDisposable
    {
        public TextParser(Stream stream, ParserOptions settings, Encoding encoding) : this(new StreamReader(stream, encoding), settings)
        {
        }

        /// <summary>
        /// Initial size of a line buffer; fixed-width mode raises it to one full row, e.g. widths 5
        /// and 10 with a two-character row separator give 17.
        /// </summary>
        private readonly int lineCapacity = 256;
        private readonly LookAheadReader reader;
        private readonly ParserOptions options;
        private readonly Regex fixedWidthPattern;

        public TextParser(TextReader textReader, ParserOptions settings)
        {
            options = new ParserOptions
            {
                ColumnSeparators = settings.ColumnSeparators ?? ParserOptions.Default.ColumnSeparators,
                RowSeparators = settings.RowSeparators ?? ParserOptions.Default.RowSeparators,
                TextQualifier = settings.TextQualifier ?? ParserOptions.Default.TextQualifier,
                ColumnWidths = settings.ColumnWidths,
                DataStartLine = settings.DataStartLine,
                EscapeChar = settings.EscapeChar,
                JoinColumnsSeparators = settings.JoinColumnsSeparators,
                JoinRowsSeparators = settings.JoinRowsSeparators
            };
            // History length is the longest column or row separator, so TryConsume can rewind a
            // partly matched separator; e.g. separators of lengths 1 and 2 keep two characters.
            reader = new LookAheadReader(textReader, options.ColumnSeparators.Concat(options.RowSeparators).Max(separator => separator.Length));
            if (!options.IsDelimited)
            {
                string pattern = string.Join("", options.ColumnWidths.Select(width => ResourceStrings.ajjr(3283) + width.ToString() + ResourceStrings.ajjr(3289)).Take(options.ColumnWidths.Length).ToArray());
                fixedWidthPattern = new Regex(ResourceStrings.ajjr(3281) + pattern, RegexOptions.Compiled);
                lineCapacity = options.ColumnWidths.Sum() + options.RowSeparators.Max(separator => separator.Length);
            }
        }

        public bool EndOfStream
        {
            get { return reader.Peek() < 0; }
        }

        public void SkipRows()
        {
            for (int i = 0; i < options.DataStartLine; i++)
            {
                ReadLine();
            }
        }

        /// <summary>
        /// Collects characters until the buffer ends with a row separator, which is dropped; at end
        /// of input it returns whatever was read, possibly an empty string.
        /// </summary>
        public string ReadLine()
        {
            List<char> line = new List<char>(lineCapacity);
            for (int c = reader.Read(); c >= 0; c = reader.Read())
            {
                line.Add((char)c);
                if (RemoveTrailingSeparator(line, options.RowSeparators)) break;
            }
            return new string(line.ToArray());
        }

        public string[] ReadFields()
        {
            // At end of input no fields are returned, which callers treat as no further row.
            if (EndOfStream)
                return new string[0];
            if (!options.IsDelimited)
                return ReadFixedWidthFields();
            return ReadDelimitedFields();
        }

        private string Unquote(string value)
        {
            // A value wrapped in the qualifier loses exactly one qualifier on each side and keeps
            // inner spaces; any other value is trimmed.
            if (value.StartsWith(options.TextQualifier) && value.EndsWith(options.TextQualifier))
            {
                return value.Substring(options.TextQualifier.Length, value.Length - 2 * options.TextQualifier.Length);
            }
            return value.Trim();
        }

        private string[] ReadDelimitedFields()
        {
            List<string> fields = new List<string>(16);
            List<char> buffer = new List<char>(64);
            bool lineEnded = false;
            while (!lineEnded)
            {
                lineEnded = ReadField(buffer);
                fields.Add(Unquote(new string(buffer.ToArray())));
                buffer.Clear();
            }
            return fields.ToArray();
        }

        private string[] ReadFixedWidthFields()
        {
            string[] parts = fixedWidthPattern.Split(ReadLine());
            // The first and last elements of the split result are dropped and the rest are
            // trimmed.
            return parts.Skip(1).Take(parts.Length - 2).Select(part => part.Trim()).ToArray();
        }

        /// <summary>
        /// Returns true when a row separator or end of input ends the field, false for a column
        /// separator; row separators are tested first, so text matching both ends the row. Example
        /// with qualifier " and separator comma: input "a""b", leaves "a"b" in the buffer and
        /// returns false, and Unquote then gives a"b.
        /// </summary>
        private bool ReadField(List<char> buffer)
        {
            string[] qualifiers = new[] { options.TextQualifier };
            bool inQuotes = false;
            int c = reader.Read();
            while (c >= 0)
            {
                buffer.Add((char)c);
                if (!inQuotes)
                {
                    if (options.JoinRowsSeparators)
                    {
                        string rowSeparator = options.RowSeparators.FirstOrDefault(separator => EndsWith(buffer, separator));
                        if (!string.IsNullOrEmpty(rowSeparator))
                        {
                            // With joining on, further copies of the same separator right after it
                            // are consumed, so three row separators in a row end one row instead
                            // of producing empty rows.
                            while (TryConsume(rowSeparator)) { }
                        }
                    }
                    if (RemoveTrailingSeparator(buffer, options.RowSeparators))
                        return true;
                    if (options.JoinColumnsSeparators)
                    {
                        string columnSeparator = options.ColumnSeparators.FirstOrDefault(separator => EndsWith(buffer, separator));
                        if (!string.IsNullOrEmpty(columnSeparator))
                        {
                            while (TryConsume(columnSeparator)) { }
                        }
                    }
                    if (RemoveTrailingSeparator(buffer, options.ColumnSeparators))
                        return false;
                    // Quoting starts only when the qualifier is the very first text of the field;
                    // a qualifier later in an unquoted field is kept as ordinary text.
                    inQuotes = buffer.Count == options.TextQualifier.Length && qualifiers.FirstOrDefault(qualifier => EndsWith(buffer, qualifier)) != null;
                }
                else if (c == options.EscapeChar)
                {
                    // Inside quotes the escape character is dropped and the next character is kept
                    // literally, even a qualifier or separator; input ending right after it ends
                    // the row.
                    buffer.RemoveRange(buffer.Count - 1, 1);
                    c = reader.Read();
                    if (c == -1)
                        return true;
                    buffer.Add((char)c);
                }
                else if (qualifiers.FirstOrDefault(qualifier => EndsWith(buffer, qualifier)) != null && !TryConsume(options.TextQualifier))
                {
                    // A qualifier followed by another one is a doubled qualifier whose second copy
                    // was consumed, keeping quotes open; otherwise quoting ends here and the
                    // closing qualifier stays in the buffer for Unquote to strip.
                    inQuotes = false;
                }
                c = reader.Read();
            }
            return true;
        }

        private static bool RemoveTrailingSeparator(List<char> buffer, string[] separators)
        {
            for (int i = 0; i < separators.Length; i++)
            {
                string separator = separators[i];
                if (EndsWith(buffer, separator))
                {
                    buffer.RemoveRange(buffer.Count - separator.Length, separator.Length);
                    return true;
                }
            }
            return false;
        }

        private static bool EndsWith(List<char> buffer, string value)
        {
            if (buffer.Count >= value.Length)
            {
                for (int i = buffer.Count - 1, k = value.Length - 1; k >= 0; i--, k--)
                {
                    if (buffer[i] != value[k])
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// On the first mismatch, including end of input, every character read so far plus the
        /// mismatching one is rewound, so a failed attempt leaves the position unchanged.
        /// </summary>
        private bool TryConsume(string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                char expected = value[i];
                if (reader.Read() != expected)
                {
                    reader.Rewind(i + 1);
                    return false;
                }
            }
            return true;
        }

        internal void Close()
        {
            reader.Close();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                reader.Dispose();
        }

        /// <summary>
        /// Wraps a TextReader with a bounded history of recently read values, including -1 at end
        /// of input, so callers can step back and read them again.
        /// </summary>
        private sealed class LookAheadReader : IDisposable
        {
            private readonly int capacity;
            private readonly TextReader reader;
            private readonly LinkedList<int> history = new LinkedList<int>();
            /// <summary>
            /// Null while reading live; otherwise the next history node to replay, and reading
            /// returns to live once the newest node has been replayed.
            /// </summary>
            private LinkedListNode<int> current;

            public LookAheadReader(TextReader textReader, int historySize)
            {
                capacity = historySize;
                reader = textReader;
            }

            public int Read()
            {
                int value;
                if (current == null)
                {
                    value = reader.Read();
                    history.AddLast(value);
                    if (history.Count > capacity)
                        history.RemoveFirst();
                }
                else
                {
                    value = current.Value;
                    current = current.Next;
                }
                return value;
            }

            internal void Rewind(int count)
            {
                if (history.Count < count)
                    throw new InvalidOperationException();
                while (count > 0)
                {
                    // From live reading the first step lands on the newest value; each further
                    // step moves one node older.
                    current = current != null ? current.Previous : history.Last;
                    count--;
                }
            }

            internal int Peek()
            {
                if (current != null)
                    return current.Value;
                return reader.Peek();
            }

            internal void Close()
            {
                reader.Close();
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                    reader?.Dispose();
            }
        }
    }
}
