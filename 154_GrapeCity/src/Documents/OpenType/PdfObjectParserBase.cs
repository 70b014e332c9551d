/*
 * Base for a byte-by-byte PDF object reader over a Stream. CurrentByte is a one-byte lookahead:
 * each method reads it on entry and leaves it on the first byte it did not consume. Subclasses
 * supply ParseObject, which dispatches on CurrentByte to the readers here. ParseArray and
 * ParseDictionary call back into ParseObject for their items, so nested objects are read
 * recursively. Malformed input is logged as warnings to the document's parser log, not thrown;
 * readers then return null, a partial object or a zero number.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class PdfObjectParserBase
    {
        protected const int BaseValue = 1;

        /// <summary>
        /// SeekTo, SeekFrom and Position all act directly on this stream.
        /// </summary>
        public readonly Stream Source;
        /// <summary>
        /// Shared scratch space. ReadInt, ReadLong, ReadRawToken and ReadNumber clear and refill
        /// TextBuffer; ReadName and the string readers do the same with ByteBuffer. A result must
        /// therefore be taken before the next read of the same kind.
        /// </summary>
        protected StringBuilder TextBuffer = new StringBuilder(16 * 1024);
        protected ByteList ByteBuffer = new ByteList(16 * 1024);
        /// <summary>
        /// Holds the lookahead byte as returned by Stream.ReadByte, so -1 means end of stream.
        /// </summary>
        protected int CurrentByte;

        /// <summary>
        /// Set just before a dictionary value is parsed, so ParseObject can tell which key the
        /// value belongs to.
        /// </summary>
        protected PdfName CurrentKey;
        protected int PendingFlags;

        public PdfObjectParserBase(Stream stream)
        {
            Source = stream;
        }

        /// <summary>
        /// Called after each dictionary entry. Leading comments are skipped, and only reaching end
        /// of stream after them stops the loop; any other byte lets ParseDictionary try another
        /// entry.
        /// </summary>
        protected virtual bool HasMoreEntries()
        {
            if (CurrentByte == 0x25) // '%'
            {
                if (SkipComments() < 0)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                        LogEntrySeverity.Warning, Strings.ParserEofDictionaryExpected, this.Position));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Expects CurrentByte on the second '&lt;' of '&lt;&lt;', because the first step reads
        /// past it. Values that parse to null are dropped, so their keys are absent from the
        /// result.
        /// </summary>
        protected PdfDict ParseDictionary()
        {
            CurrentByte = Source.ReadByte();
            if (CurrentByte < 0)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                    LogEntrySeverity.Warning, Strings.ParserEofDictionaryExpected, this.Position));
                return null;
            }
            if (SkipWhitespace() < 0)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                        LogEntrySeverity.Warning, Strings.ParserEofDictionaryExpected, this.Position));
                return null;
            }

            PdfDict pdfDict = new PdfDict();
            do
            {
                // A single '>' not followed by a second '>' makes the whole dictionary null.
                if (CurrentByte == 0x3E) // '>'
                {
                    CurrentByte = Source.ReadByte();
                    if (CurrentByte == 0x3E)  // '>'
                    {
                        CurrentByte = Source.ReadByte();
                        pdfDict.WasLoadedFlag = true;
                        return pdfDict;
                    }
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                        LogEntrySeverity.Warning, Strings.ParserInvalidEndOfDictionary, this.Position));
                    return null;
                }
                PdfName key = ParseObject() as PdfName;
                if (CurrentByte < 0)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                        LogEntrySeverity.Warning, Strings.ParserEofDictionaryExpected, this.Position));
                    return null;
                }
                // A key that is not a name abandons the rest of the dictionary. Input is skipped
                // up to the next '>>', and the entries read so far come back as a loaded
                // dictionary.
                if (key == null)
                {
                    SkipToDictionaryEnd();
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                        LogEntrySeverity.Warning, Strings.ParserDictionaryKeyExpected, this.Position));
                    pdfDict.WasLoadedFlag = true;
                    return pdfDict;
                }
                CurrentKey = key;
                IPdfObject value = ParseObject();
                if (value != null)
                {
                    pdfDict[key] = value;
                }

                // Reaching end of stream after a value, with no closing '>>', yields null and
                // discards the entries already read.
                if (SkipWhitespace() < 0)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                        LogEntrySeverity.Warning, Strings.ParserEofDictionaryExpected, this.Position));
                    return null;
                }
            } while (HasMoreEntries());

            // Reached only when HasMoreEntries hits end of stream after a comment.
            return null;
        }

        /// <summary>
        /// Expects CurrentByte on '['. Unlike ParseDictionary, reaching end of stream before ']'
        /// still returns the items read so far, with a warning.
        /// </summary>
        protected PdfArray ParseArray()
        {
            CurrentByte = Source.ReadByte();
            if (CurrentByte < 0)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                    LogEntrySeverity.Warning, Strings.ParserEofArrayExpected, this.Position));
                return null;
            }
            if (SkipWhitespace() < 0)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                    LogEntrySeverity.Warning, Strings.ParserEofArrayExpected, this.Position));
                return null;
            }

            PdfArray pdfArray = new PdfArray();
            do
            {
                if (CurrentByte == 0x5D) // ']'
                {
                    CurrentByte = Source.ReadByte();
                    pdfArray.WasLoadedFlag = true;
                    return pdfArray;
                }
                IPdfObject item = ParseObject();
                if (item != null)
                {
                    pdfArray.Add(item);
                }
            } while (SkipWhitespace() >= 0);
            EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                LogEntrySeverity.Warning, Strings.ParserEofArrayExpected, this.Position));
            pdfArray.WasLoadedFlag = true;
            return pdfArray;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static bool IsDelimiter(int value)
        {
            // A token ends at whitespace, at the start of a name, string, array, hex string,
            // dictionary or comment, at ']' or '>', and at NUL or end of stream (value <= 0).
            return value <= 0
                || value == 0x20   // 32 - Space
                || value == 0x0D   // 13 - Carriage Return
                || value == 0x0A   // 10 - Line feed
                || value == 0x09   // 9  - Horizontal Tab
                || value == 0x2F   // 47 - /
                || value == 0x28   // 40 - (
                || value == 0x5B   // 91 - [
                || value == 0x3C   // 60 - <
                || value == 0x5D   // 93 - ]
                || value == 0x3E   // 62 - >
                || value == 0x25;  // 37 - %
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static bool IsWhitespace(int value)
        {
            // NUL counts as whitespace but end of stream (-1) does not, which is what lets
            // SkipWhitespace stop there.
            return value == 0
                   || value == 0x20   // 32 - Space
                   || value == 0x0D   // 13 - Carriage Return
                   || value == 0x0A   // 10 - Line feed
                   || value == 0x09;  // 9  - Horizontal Tab
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static bool IsInlineWhitespace(int value)
        {
            // Same as IsWhitespace without the line breaks, so SkipSpaces stays on the current
            // line.
            return value == 0
                   || value == 0x20   // 32 - Space
                   || value == 0x09;  // 9  - Horizontal Tab
        }

        /// <summary>
        /// Returns the first non-whitespace byte, or -1 at end of stream, which callers test with
        /// &lt; 0.
        /// </summary>
        protected int SkipWhitespace()
        {
            while (IsWhitespace(CurrentByte)) { CurrentByte = Source.ReadByte(); }
            return CurrentByte;
        }

        /// <summary>
        /// Resynchronises after a bad key. Literal strings are read whole so that a '&gt;&gt;'
        /// inside them does not end the skip. Returns true after consuming '&gt;&gt;', false at end
        /// of stream.
        /// </summary>
        protected bool SkipToDictionaryEnd()
        {
            while (CurrentByte >= 0)
            {
                if (CurrentByte == 0x3E) // '>'
                {
                    CurrentByte = Source.ReadByte();
                    if (CurrentByte == 0x3E)  // '>'  is end of dictionary << .. >>
                    {
                        CurrentByte = Source.ReadByte();
                        return true;
                    }
                }
                if (CurrentByte == 0x28) // '('
                {
                    ReadLiteralString();
                }
                CurrentByte = Source.ReadByte();
            }

            return false;
        }

        /// <summary>
        /// Stops on the first CR or LF without consuming it.
        /// </summary>
        protected int SkipLine()
        {
            while (CurrentByte >= 0
                   && (CurrentByte != 0x0D && CurrentByte != 0x0A)  // 13, '\r', 10 - '\n'
                   ) { CurrentByte = Source.ReadByte(); }
            return CurrentByte;
        }

        protected int SkipLineBreaks()
        {
            while (CurrentByte == 0x0D || CurrentByte == 0x0A) { CurrentByte = Source.ReadByte(); }  // 13, '\r'
            return CurrentByte;
        }

        /// <summary>
        /// For "% a\n% b\n/K", both comment lines and the whitespace after each are skipped,
        /// leaving CurrentByte on '/'.
        /// </summary>
        protected int SkipComments()
        {
            while (CurrentByte == 0x25) // 37 - '%'
            {
                SkipLine();
                SkipWhitespace();
            }
            return CurrentByte;
        }

        /// <summary>
        /// Comments are looked at only when the whitespace run ends before end of stream.
        /// </summary>
        protected int SkipWhitespaceAndComments()
        {
            int result = SkipWhitespace();
            if (result < 0)
            {
                return result;
            }
            return SkipComments();
        }

        protected int SkipSpaces()
        {
            while (IsInlineWhitespace(CurrentByte))
            {
                CurrentByte = Source.ReadByte();
            }
            return CurrentByte;
        }

        /// <summary>
        /// Reads only the digits 0-9, with no sign, and leaves CurrentByte on the first non-digit.
        /// It returns false when there are no digits or the value exceeds the int range.
        /// </summary>
        protected bool ReadInt(out int value)
        {
            TextBuffer.Clear();
            while (CurrentByte >= 48 && CurrentByte <= 57)
            {
                TextBuffer.Append((char)this.CurrentByte);
                CurrentByte = Source.ReadByte();
            }

            return TryParseInt(TextBuffer.ToString(), out value);
        }

        /// <summary>
        /// Same digit scan as ReadInt, accepting values in the long range.
        /// </summary>
        protected bool ReadLong(out long value)
        {
            TextBuffer.Clear();
            while (CurrentByte >= 48 && CurrentByte <= 57)
            {
                TextBuffer.Append((char)this.CurrentByte);
                CurrentByte = Source.ReadByte();
            }

            return TryParseLong(TextBuffer.ToString(), out value);
        }

        /// <summary>
        /// Consumes bytes while they match the keyword. On a mismatch the bytes already matched are
        /// not put back, so the stream has moved on either way.
        /// </summary>
        protected bool MatchesKeyword(byte[] keyword)
        {
            int index = 0;
            int length = keyword.Length;
            while (CurrentByte >= 0)
            {
                if (index >= length)
                {
                    return true;
                }
                if (CurrentByte != keyword[index])
                {
                    return false;
                }
                CurrentByte = Source.ReadByte();
                index++;
            }

            return false;
        }

        /// <summary>
        /// Collects bytes up to the next delimiter, each cast to a char in the range 0-255. A
        /// delimiter right at the start gives an empty string.
        /// </summary>
        protected string ReadRawToken()
        {
            TextBuffer.Clear();
            while (!IsDelimiter(CurrentByte))
            {
                TextBuffer.Append((char)CurrentByte);
                this.CurrentByte = Source.ReadByte();
            }
            return TextBuffer.ToString();
        }

        /// <summary>
        /// Returns null when only whitespace or comments remain.
        /// </summary>
        public string ReadNextToken()
        {
            if (SkipWhitespace() < 0)
            {
                return null;
            }
            if (CurrentByte == 0x25)  // 37  
            {
                if (SkipComments() < 0)
                {
                    return null;
                }
            }
            return ReadRawToken();
        }

        /// <summary>
        /// Expects CurrentByte on '/', which the first read moves past; the delimiter that ends the
        /// name stays in CurrentByte. A '#' followed by two hex digits becomes one byte, so "/A#42"
        /// gives "AB". A '#' without two hex digits is kept as is, together with the bytes read
        /// after it.
        /// </summary>
        protected PdfName ReadName()
        {
            ByteBuffer.Clear();

            while (CurrentByte >= 0)
            {
                CurrentByte = Source.ReadByte();
                if (IsDelimiter(CurrentByte))
                {
                    break;
                }
                if (CurrentByte == '#')
                {
                    int first = CurrentByte = Source.ReadByte();
                    if (!BitFlags.IsHexDigit(first))
                    {
                        ByteBuffer.Add((byte)'#');
                        if (first < 0)
                        {
                            break;
                        }
                        ByteBuffer.Add((byte)first);
                        continue;
                    }
                    int second = CurrentByte = Source.ReadByte();
                    if (!BitFlags.IsHexDigit(second))
                    {
                        ByteBuffer.Add((byte)'#');
                        ByteBuffer.Add((byte)first);
                        if (second < 0)
                        {
                            break;
                        }
                        ByteBuffer.Add((byte)second);
                    }
                    else
                    {
                        ByteBuffer.Add(BitFlags.FromHexDigits(first, second));
                    }
                }
                else
                {
                    ByteBuffer.Add((byte)CurrentByte);
                }
            }

            return PdfName.GetOrCreate(ByteBuffer.Buffer, ByteBuffer.Count);
        }

        /// <summary>
        /// Builds the result from ByteBuffer's current contents, so it must run before anything
        /// clears the buffer. Being virtual, it lets subclasses change how string bytes become a
        /// PdfString.
        /// </summary>
        protected virtual PdfString CreateString()
        {
            return new PdfString(ByteBuffer.Buffer, 0, ByteBuffer.Count);
        }

        /// <summary>
        /// Expects CurrentByte on the opening '(' and reads to the matching ')'. "(a(b)c)" gives
        /// a(b)c with the inner parentheses kept. End of stream before the close returns null.
        /// </summary>
        protected PdfString ReadLiteralString()
        {
            int openedParenthesesCount = 1;
            ByteBuffer.Clear();
            CurrentByte = Source.ReadByte();
            while (true)
            {
                // 'continue' processes the current byte again without reading the next one
                if (CurrentByte < 0)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Warning, Strings.ParserEofStringExpected, this.Position));
                    return null;
                }
                if (CurrentByte == 0x28)  // (
                {
                    ByteBuffer.Add(0x28);
                    openedParenthesesCount++;
                }
                else if (CurrentByte == 0x29)    // )
                {
                    openedParenthesesCount--;
                    if (openedParenthesesCount <= 0)
                    {
                        CurrentByte = Source.ReadByte();
                        return CreateString();
                    }
                    ByteBuffer.Add(0x29);   // )
                }
                else if (openedParenthesesCount > 1 && (CurrentByte == 0x2F || CurrentByte == 0x5B || CurrentByte == 0x3C))         // '/', '[', '<'
                {
                    ByteBuffer.Add((byte)CurrentByte);
                }
                else if (CurrentByte == 0x5C)  // '\'
                {
                    // Escapes follow PDF literal-string rules. \n \r \t \b \f \\ \( \) map to
                    // their bytes, a backslash before a line break joins lines, and an unknown
                    // escape drops the backslash and keeps the following byte.
                    CurrentByte = Source.ReadByte();
                    if (CurrentByte == 0x6E) // 'n'
                    {
                        ByteBuffer.Add(0x0A);
                    }
                    else if (CurrentByte == 0x72)    // 'r'
                    {
                        ByteBuffer.Add(0x0D);
                    }
                    else if (CurrentByte == 0x74)    // 't'
                    {
                        ByteBuffer.Add(0x09);
                    }
                    else if (CurrentByte == 0x62)    // 'b'
                    {
                        ByteBuffer.Add(0x08);
                    }
                    else if (CurrentByte == 0x66)    // 'f'
                    {
                        ByteBuffer.Add(0x0C);
                    }
                    else if (CurrentByte == 0x5C)    // '\'
                    {
                        ByteBuffer.Add(0x5C);
                    }
                    else if (CurrentByte == 0x28)    // '('
                    {
                        ByteBuffer.Add(0x28);
                    }
                    else if (CurrentByte == 0x29)    // ')'
                    {
                        ByteBuffer.Add(0x29);
                    }
                    else if (CurrentByte == 0x0A)    // 10 - '\n' - Line feed
                    {
                        // "\'EOL' is ignored"
                    }
                    else if (CurrentByte == 0x0D)    // 13 - '\r' - Carriage return
                    {
                        // A backslash before a lone CR also joins lines; the byte after the CR is
                        // not part of the break and is handled on the next pass.
                        CurrentByte = Source.ReadByte();
                        if (CurrentByte != 0x0A)     // 10 - '\n' - Line feed
                        {
                            continue;   // newline missing in string PdfAfterBurn17.pdf
                        }
                    }
                    else if (CurrentByte >= 0x30 && CurrentByte <= 0x37)     // characters '0'-'7' 
                    {
                        // Octal escapes take up to three digits: "\101" gives 65, while "\7x"
                        // gives 7 and the 'x' is then handled as ordinary text.
                        int code = this.CurrentByte - 0x30;
                        bool complete = true;
                        for (int digit = 0; digit < 2; digit++)
                        {
                            CurrentByte = Source.ReadByte();
                            if (CurrentByte >= 0x30 && CurrentByte <= 0x37)      // characters '0'-'7' 
                            {
                                code = code * 8 + (CurrentByte - 0x30);
                                continue;
                            }
                            complete = false;
                            break;
                        }
                        ByteBuffer.Add((byte)code);
                        if (!complete)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;   // the backslash is ignored
                    }
                }
                else
                {
                    ByteBuffer.Add((byte)this.CurrentByte);
                }
                CurrentByte = Source.ReadByte();
            }
        }

        /// <summary>
        /// Expects CurrentByte on the first byte after '&lt;'; a '&lt;' here would be rejected as
        /// not hex. Bytes at or below space, line breaks included, are skipped between digits.
        /// </summary>
        protected PdfString ReadHexString()
        {
            int highDigit = -1;

            ByteBuffer.Clear();
            while (true)
            {
                if (CurrentByte < 0)
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(LogEntrySeverity.Warning, Strings.ParserEofStringExpected, this.Position));
                    return null;
                }
                if (CurrentByte > 0x20)  // 32 ' '
                {
                    //value of 0 is not standard and this is ignored previously, but in PdfDemoForDoubleScale.pdf this is padded at the end
                    if (CurrentByte == 0x3E) // >
                    {
                        // An odd digit count pads the last digit with 0, so "<ABC>" gives the
                        // bytes AB C0.
                        if (highDigit >= 0)
                        {
                            ByteBuffer.Add(BitFlags.FromHexDigits(highDigit, 0));
                        }
                        break;
                    }
                    if (!BitFlags.IsHexDigit(CurrentByte))
                    {
                        EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                            LogEntrySeverity.Warning, Strings.ParserInvalidHexString, this.Position));
                        return null;
                    }
                    if (highDigit == -1)
                    {
                        highDigit = CurrentByte;
                    }
                    else
                    {
                        ByteBuffer.Add(BitFlags.FromHexDigits(highDigit, CurrentByte));
                        highDigit = -1;
                    }
                }
                CurrentByte = Source.ReadByte();
            }
            // Moves past '>' and marks the string as hex format.
            CurrentByte = Source.ReadByte();
            PdfString pdfString = CreateString();
            pdfString.Flags |= PdfStringFlags.HexFormat;
            return pdfString;
        }

        /// <summary>
        /// Expects CurrentByte on the first character: a sign, a digit or '.'. Text is collected up
        /// to the next delimiter. A second '.' or any other non-digit, as in "1.2.3" or "4a", logs
        /// a warning and returns PdfNumber.Std.V0.
        /// </summary>
        protected PdfNumber ReadNumber()
        {
            TextBuffer.Clear();
            TextBuffer.Append((char)CurrentByte);

            int decimalIndex = (CurrentByte == '.') ? 0 : -1;
            bool numberError = false;

            while (true)
            {
                CurrentByte = Source.ReadByte();
                if (IsDelimiter(this.CurrentByte))
                {
                    break;
                }
                if (CurrentByte == '.')
                {
                    if (decimalIndex >= 0)
                    {
                        numberError = true;
                    }
                    else
                    {
                        // decimalIndex is the offset of the '.' in the text: 3 for "-12.5", and 0
                        // for a leading '.' as in ".5".
                        decimalIndex = TextBuffer.Length;
                    }

                    TextBuffer.Append('.');
                }
                else if (CurrentByte >= '0' && CurrentByte <= '9')
                {
                    TextBuffer.Append((char)CurrentByte);
                }
                else
                {
                    // PdfDemo2_Log.pdf
                    // /TT0 7 Tf \n 0.23553467 0 0 0.23553467 32.98486 33.94043 Tm (To) Tj\n
                    // error -> PdfForFactura2(OK) [Bug]_Please_remove_user_password(OK).pdf
                    // /TT0 7 Tf \n [( A)-20( s)-20( i)-20( m)-20( p)-20( l)-20( e)-20( f)-20( l)-20( o)-20( w)-20( e)-20( r)-103( )-78(i)21(n)82( )19(t)19(o)-14( )-91(t)14(he)-47( )19(w)26(or)64(l)21(d)]TJ\n 
                    // -> '-20)-20'
                    numberError = true;
                    this.TextBuffer.Append((char)this.CurrentByte);
                }
            }

            if (numberError)
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                    LogEntrySeverity.Warning, String.Format(Strings.ParserInvalidNumber, TextBuffer.ToString()), this.Position));
                return PdfNumber.Std.V0;
            }

            string sRead = TextBuffer.ToString();
            if (PdfNumber.TryParse(sRead, decimalIndex, out var number))
            {
                return number;
            }

            // Text that passed the character checks but that PdfNumber.TryParse still rejects
            // returns null, not zero.
            EldeRaDocument.ParserLog?.AddItem(new LogEntryParser(
                LogEntrySeverity.Warning, String.Format(Strings.ParserInvalidNumber, sRead), this.Position));
            return null;
        }

        /// <summary>
        /// Moving the stream also reloads CurrentByte, so the next read starts with the byte at
        /// position.
        /// </summary>
        public void SeekTo(long position)
        {
            Source.Seek(position, SeekOrigin.Begin);
            CurrentByte = Source.ReadByte();
        }

        public void SeekFrom(long offset, SeekOrigin origin)
        {
            Source.Seek(offset, origin);
            CurrentByte = Source.ReadByte();
        }

        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator in any locale; exponents and
        /// thousands separators are rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TryParseDouble(string text, out double value)
        {
            return double.TryParse(text,
                NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture,
                out value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TryParseInt(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TryParseLong(string text, out long value)
        {
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The getter already counts the lookahead byte as read. Setting Position moves the stream
        /// without reloading CurrentByte, unlike SeekTo.
        /// </summary>
        public long Position
        {
            get { return Source.Position; }
            set { Source.Position = value; }
        }

        /// <summary>
        /// Reads one object starting at CurrentByte. ParseDictionary and ParseArray rely on it
        /// leaving CurrentByte on the byte after that object.
        /// </summary>
        public abstract IPdfObject ParseObject();

        public abstract EldeRaDocument Document { get; }
    }
}
