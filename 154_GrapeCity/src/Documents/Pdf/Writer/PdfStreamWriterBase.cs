/*
 * Serializes PDF syntax tokens onto an underlying Stream: numbers, booleans, names, literal and
 * hex strings, arrays, dictionaries, object references, fixed-width placeholders and whole
 * dictionaries copied from an IPdfDict. Each token writer follows the same delimiter protocol. It
 * calls WriteDelim first, which emits one space if the previous token left NeedDelimiter set, and
 * it sets or clears NeedDelimiter afterwards according to whether the token it wrote ends
 * self-delimited. Three bit flags in m_Flags control spacing and line breaks, and one shared
 * scratch buffer, m_Buf, stages encoded bytes before each Stream.Write. Derived writers supply how
 * generic IPdfObject values are written and which object ID drives string encryption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Writer
{
    public abstract class PdfStreamWriterBase
    {
        #region Fields

        /// <summary>
        /// Character count of the largest long in decimal, which is 19 ("9223372036854775807").
        /// </summary>
        internal static readonly int MaxInt64Length = Int64.MaxValue.ToString().Length;
        /// <summary>
        /// Character count of the largest int in decimal, which is 10 ("2147483647").
        /// </summary>
        internal static readonly int MaxInt32Length = Int32.MaxValue.ToString().Length;

        /// <summary>
        /// Bit masks stored in m_Flags; each flag property below reads and writes exactly one of
        /// these bits.
        /// </summary>
        private protected const int c_flgNeedDelimiter = 0x0001;
        private protected const int c_flgDictUseCRLF = 0x0002;
        private protected const int c_flgAvoidDelimiterIfPossible = 0x0004;
        private protected const int c_flgMax = 0x0004;
        /// <summary>
        /// Initial size of the scratch buffer, 16384 bytes; it only grows later, through
        /// EnsureBufferCapacity.
        /// </summary>
        private const int c_bufLenInit = 0x4000;

        /// <summary>
        /// Holds the NeedDelimiter, DictUseCRLF and AvoidDelimiterIfPossible bits.
        /// </summary>
        private protected int m_Flags;
        /// <summary>
        /// Scratch buffer shared by every encoder in this class; its contents are only meaningful
        /// between filling it and the Stream.Write that follows.
        /// </summary>
        private protected byte[] m_Buf;
        /// <summary>
        /// Destination of all output; the Stream property can swap it mid-write.
        /// </summary>
        private protected Stream m_Stream;
        public readonly EldeRaDocument Doc;

        #endregion fields

        #region abstract

        /// <summary>
        /// Writes an arbitrary PDF object; AddDictEntryArray and both AddDictEntries overloads
        /// route values through this and the abstract AddDictEntry below.
        /// </summary>
        public abstract void Write(IPdfObject value);

        public abstract void AddDictEntry(PdfName key, IPdfObject value);

        #endregion abstract;

        #region ctor

        /// <summary>
        /// Starts with NeedDelimiter cleared so the first token gets no leading space.
        /// </summary>
        internal PdfStreamWriterBase(EldeRaDocument doc, Stream stream)
        {
            Doc = doc;
            m_Stream = stream;
            m_Buf = new byte[c_bufLenInit];
            NeedDelimiter = false;
        }

        #endregion ctor

        #region private/protected

        /// <summary>
        /// Security handler used by the string writers; when it returns null, strings are written
        /// without passing through it.
        /// </summary>
        private protected virtual SecurityHandlerBase EncryptionHandler => Doc.Security.EncryptHandler;

        // If true, add a delimiter before writing each token.
        private protected bool NeedDelimiter
        {
            // Each flag property is a single bit test against m_Flags, set and cleared through
            // BitFlags.Set.
            get { return (m_Flags & c_flgNeedDelimiter) != 0; }
            set { BitFlags.Set(ref m_Flags, c_flgNeedDelimiter, value); }
        }

        // Dictionaries have a line for each key-value pair.
        private protected bool DictUseCRLF
        {
            get { return (m_Flags & c_flgDictUseCRLF) != 0; }
            set { BitFlags.Set(ref m_Flags, c_flgDictUseCRLF, value); }
        }

        // If true, delimiters are omitted where the syntax allows it.
        private protected bool AvoidDelimiterIfPossible
        {
            get { return (m_Flags & c_flgAvoidDelimiterIfPossible) != 0; }
            set { BitFlags.Set(ref m_Flags, c_flgAvoidDelimiterIfPossible, value); }
        }

        // resize buffer if less its length.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void EnsureBufferCapacity(int length)
        {
            // Replaces the buffer with a larger one without copying, so callers must call this
            // before they put bytes into m_Buf, never partway through filling it. It never
            // shrinks.
            if (m_Buf.Length < length)
                m_Buf = new byte[length];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteDateLiteral(PdfDateTime value)
        {
            // PdfDateTime is emitted as its string form inside a literal string, so with a
            // security handler it goes through the same byte transform as other strings.
            WriteLiteralString(value.ToString(), true);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteBoolValue(bool value)
        {
            // Emits only the keyword bytes; delimiter handling is left to callers such as
            // WriteBool.
            Write(value ? PdfTokens.TrueKeyword : PdfTokens.FalseKeyword);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteFloatValue(float value, int decimalPlaces = -1)
        {
            // PdfNumber.ToString does the formatting; decimalPlaces of -1 is passed through
            // unchanged as the default.
            Write(PdfNumber.ToString(value, decimalPlaces));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteDoubleValue(double value, int decimalPlaces = -1)
        {
            Write(PdfNumber.ToString(value, decimalPlaces));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteUintValue(uint value)
        {
            // The uint is widened to long so that FmtLong can format it with the invariant
            // culture.
            Write(FmtLong(value));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteNameToken(PdfName value)
        {
            // Data2 holds the raw name bytes; they go through the same escaping as WriteNameBytes.
            WriteNameBytes(value.Data2);
        }

        private protected void WriteNameString(string value)
        {
            // Reserves three bytes per character, the most this method allows PdfName.EncodeChar
            // to produce for each input byte.
            EnsureBufferCapacity(value.Length * 3);
            // The leading slash goes straight to the stream, so m_Buf holds only the encoded
            // characters.
            m_Stream.WriteByte((byte)'/');
            int len = 0;
            for (int i = 0; i < value.Length; i++)
            {
                // Each char is truncated to its low byte before encoding, so only characters up to
                // U+00FF come through unchanged.
                PdfName.EncodeChar((byte)value[i], m_Buf, ref len);
            }

            m_Stream.Write(m_Buf, 0, len);
        }

        private protected void WriteNameBytes(IList<byte> value)
        {
            // Same scheme as WriteNameString, but the input is already bytes, so nothing is
            // truncated.
            EnsureBufferCapacity(value.Count * 3);
            m_Stream.WriteByte((byte)'/');
            int len = 0;
            for (int i = 0; i < value.Count; i++)
            {
                PdfName.EncodeChar(value[i], m_Buf, ref len);
            }

            m_Stream.Write(m_Buf, 0, len);
        }

        private protected void WriteLiteralString(string value, bool encrypt = true)
        {
            // Null and empty strings both become the empty literal "()", with no security
            // handling.
            if (string.IsNullOrEmpty(value))
            {
                WriteByte((byte)'(');
                WriteByte((byte)')');
                return;
            }

            // Reserves four bytes per character; the buffer holds the parentheses together with
            // the escaped content.
            EnsureBufferCapacity(value.Length * 4);
            int len = 0;
            m_Buf[len++] = (byte)'(';
            SecurityHandlerBase security = EncryptionHandler;
            // With encrypt set and a handler present, the text is first converted to bytes, then
            // passed through the handler's DecryptBytes together with the current object's ID and
            // generation, and the result is escaped.
            if (encrypt && security != null)
            {
                byte[] bytes;
                // Any non-ASCII character switches the whole string to UTF-16 big-endian with a FE
                // FF byte order mark; for example "é" (U+00E9) becomes FE FF 00 E9.
                if (DocumentUtilities.ContainsNonAscii(value))
                {
                    // Two bytes for the mark plus two per UTF-16 code unit.
                    bytes = new byte[value.Length * 2 + 2];
                    int i = 0;
                    bytes[i++] = 0xfe;
                    bytes[i++] = 0xff;
                    for (int j = 0; j < value.Length; j++)
                    {
                        bytes[i++] = (byte)(value[j] >> 8);
                        bytes[i++] = (byte)(value[j] & 0xff);
                    }
                }
                else
                {
                    // Pure ASCII text maps one char to one byte.
                    bytes = new byte[value.Length];
                    for (int j = 0; j < value.Length; j++)
                    {
                        bytes[j] = (byte)value[j];
                    }
                }
                // CurrentObjID is PdfObjID.Empty unless a derived writer overrides it, so the
                // handler is keyed to whatever object the writer reports as being written.
                PdfObjID objID = CurrentObjID;
                bytes = security.DecryptBytes(bytes, objID.ID, objID.Gen);
                foreach (byte b in bytes)
                {
                    // Escaping here is applied after the handler, because its output can contain
                    // any byte value, including parentheses and backslashes.
                    PdfString.WriteEscapedByte(b, m_Buf, ref len);
                }
            }
            else
            {
                // The unencrypted path escapes straight into m_Buf with the same UTF-16BE-or-ASCII
                // choice, and needs no intermediate array.
                if (DocumentUtilities.ContainsNonAscii(value))
                {
                    m_Buf[len++] = 0xfe;
                    m_Buf[len++] = 0xff;
                    for (int i = 0; i < value.Length; i++)
                    {
                        PdfString.WriteEscapedByte((byte)(value[i] >> 8), m_Buf, ref len);
                        PdfString.WriteEscapedByte((byte)(value[i] & 0xff), m_Buf, ref len);
                    }
                }
                else
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        PdfString.WriteEscapedByte((byte)value[i], m_Buf, ref len);
                    }
                }
            }

            // The closing parenthesis is added last, and the whole literal is written with a
            // single Stream.Write.
            m_Buf[len++] = (byte)')';
            m_Stream.Write(m_Buf, 0, len);
        }

        private protected void WriteLiteralBytes(IList<byte> value, bool encrypt = true)
        {
            // A null or empty list becomes "()".
            if (value == null || value.Count <= 0)
            {
                WriteByte((byte)'(');
                WriteByte((byte)')');
                return;
            }

            int len = 0;

            SecurityHandlerBase security = EncryptionHandler;
            if (encrypt && security != null)
            {
                // A list that is already a byte[] is reused as is; any other IList is copied to an
                // array for the handler call.
                if (!(value is byte[] bytes))
                {
                    bytes = value.ToArray();
                }

                PdfObjID objID = CurrentObjID;
                bytes = security.DecryptBytes(bytes, objID.ID, objID.Gen);
                // Capacity is taken from the handler's output length, because that is what gets
                // escaped.
                EnsureBufferCapacity(bytes.Length * 2 + 2);
                m_Buf[len++] = (byte)'(';
                foreach (byte b in bytes)
                {
                    PdfString.WriteEscapedByte(b, m_Buf, ref len);
                }
            }
            else
            {
                // On this path the capacity is two bytes per input byte plus the two parentheses.
                EnsureBufferCapacity(value.Count * 2 + 2);
                m_Buf[len++] = (byte)'(';
                // ReSharper disable once PossibleNullReferenceException
                foreach (byte b in value)
                {
                    PdfString.WriteEscapedByte(b, m_Buf, ref len);
                }
            }

            m_Buf[len++] = (byte)')';
            m_Stream.Write(m_Buf, 0, len);
        }

        /// <summary>
        /// Hex strings default to encrypt = false, unlike the literal writers.
        /// </summary>
        private protected void WriteHexBytes(IList<byte> value, bool encrypt = false)
        {
            if (value == null || value.Count <= 0)
            {
                // Null or empty input writes the two bytes 0x28 and 0x29, the characters "(" and
                // ")".
                WriteByte(0x28);
                WriteByte(0x29);
                return;
            }

            int p = 0;

            SecurityHandlerBase security = EncryptionHandler;
            if (encrypt && security != null)
            {
                if (!(value is byte[] bytes))
                {
                    bytes = value.ToArray();
                }

                PdfObjID objID = CurrentObjID;
                bytes = security.DecryptBytes(bytes, objID.ID, objID.Gen);

                // Every byte becomes two hex digits; for example 0xAB is written as "AB", taking
                // its high nibble first.
                EnsureBufferCapacity(bytes.Length * 2 + 2);//'<',data,'>'

                m_Buf[p++] = (byte)'<';
                foreach (byte b in bytes)
                {
                    // The high nibble (b >> 4) and the low nibble (b & 0xF) each index the
                    // 16-entry digit table.
                    m_Buf[p++] = BitFlags.HexDigits[b >> 4];
                    m_Buf[p++] = BitFlags.HexDigits[b & 0xF];
                }
            }
            else
            {
                EnsureBufferCapacity(value.Count * 2 + 2);//'<',data,'>'
                m_Buf[p++] = (byte)'<';

                // ReSharper disable once PossibleNullReferenceException
                foreach (byte b in value)
                {
                    m_Buf[p++] = BitFlags.HexDigits[b >> 4];
                    m_Buf[p++] = BitFlags.HexDigits[b & 0xF];
                }
            }

            m_Buf[p++] = (byte)'>';
            m_Stream.Write(m_Buf, 0, p);
        }

        /// <summary>
        /// Derived writers override this to report the object being written; the string writers
        /// pass its ID and generation to the security handler.
        /// </summary>
        public virtual PdfObjID CurrentObjID => PdfObjID.Empty;

        #endregion private/protected

        #region public Interfce APIs

        /// <summary>
        /// The setter flushes the outgoing stream before switching, so data buffered in it is
        /// pushed out before later writes go to the new stream.
        /// </summary>
        public virtual Stream Stream
        {
            get
            {
                return m_Stream;
            }
            set
            {
                m_Stream.Flush();
                m_Stream = value;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteDelim()
        {
            // Emits at most one space and clears the flag, so calling this twice in a row writes
            // only one delimiter.
            if (NeedDelimiter)
            {
                m_Stream.WriteByte(0x20);
                NeedDelimiter = false;
            }
        }

        public void WriteCRLF()
        {
			// PdfTokens.NewLine itself separates tokens, so the next token needs no space.
			Write(PdfTokens.NewLine);
            NeedDelimiter = false;
        }

        public void WriteLine(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // Each char is cast to one byte, so the string is expected to hold single-byte
                // characters; an empty or null string still writes the line break.
                EnsureBufferCapacity(s.Length);
                int p = 0;
                const int incLen = 1;//must 1
                foreach (char c in s)
                {
                    m_Buf[p] = (byte)c;
                    p += incLen;
                }

                m_Stream.Write(m_Buf, 0, p);
            }

            WriteCRLF();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Flush()
        {
            m_Stream.Flush();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public long GetPosition()
        {
            return m_Stream.Position;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Seek(long offset, SeekOrigin origin)
        {
            m_Stream.Seek(offset, origin);
        }

        public void Write(Stream stream)
        {
            // Copies the whole source stream into the output by way of BitFlags.CopyStream; the
            // third argument is passed as false.
            BitFlags.CopyStream(stream, m_Stream, false);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteBytes(byte b, int count)
        {
            // Writes count copies of b; WritePlaceHolder and Write(string, int) use it for space
            // padding.
            CollectionExtensions.WriteRepeatedByte(m_Stream, b, count);
        }

        /// <summary> Write string </summary>
        public void WriteString(string value, bool encrypt = true)
        {
			// Literal strings start with "(", a delimiter in PDF syntax, so when
			// AvoidDelimiterIfPossible is set the pending space is skipped and the output becomes,
			// for example, "/Title(abc)".
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteLiteralString(value, encrypt);
            // The closing ")" ends the token, but the flag is still set so a following number or
            // keyword is separated by a space.
            NeedDelimiter = true;
        }

        public void WriteString(IList<byte> value, bool encrypt = true)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteLiteralBytes(value, encrypt);
            NeedDelimiter = true;
        }

        public void WriteHexString(IList<byte> value, bool encrypt = true)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteHexBytes(value, encrypt);
            NeedDelimiter = true;
        }

        public void WriteNull()
        {
            // The null keyword always gets its delimiter, whatever AvoidDelimiterIfPossible is set
            // to.
            WriteDelim();
            Write(PdfTokens.NullKeyword);
            NeedDelimiter = true;
        }

        public void Write(string value)
        {
            // Raw ASCII emit: each char becomes one byte, and no delimiter logic runs, so callers
            // handle spacing themselves.
            EnsureBufferCapacity(value.Length);
            const int incLen = 1;//must 1
            for (int i = 0; i < value.Length; i++)
            {
                m_Buf[i] = (byte)value[i];
            }

            m_Stream.Write(m_Buf, 0, value.Length * incLen);
        }

        public void Write(string value, int length)
        {
            // Writes a fixed-width field. A shorter value is padded with spaces; for example "12"
            // with length 5 becomes "12" followed by three spaces. A longer value is truncated to
            // its first length characters.
            if (value.Length < length)
            {
                Write(value);
                WriteBytes(0x20, length - value.Length);
            }
            else
            {
                EnsureBufferCapacity(length);
                const int incLen = 1;//must 1
                for (int i = 0; i < length; i++)
                {
                    m_Buf[i] = (byte)value[i];
                }

                m_Stream.Write(m_Buf, 0, length * incLen);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Write(byte[] value)
        {
            // Writes the array verbatim, with no escaping or delimiter handling.
            m_Stream.Write(value, 0, value.Length);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteByte(byte value)
        {
            m_Stream.WriteByte(value);
        }

        public void WritePdfDateTime(PdfDateTime value)
        {
			// Dates are literal strings, so they follow the same delimiter rule as WriteString.
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteDateLiteral(value);
            NeedDelimiter = true;
        }

        public void WriteUint(uint value)
        {
            // Numeric tokens always call WriteDelim, because digits directly after another number
            // or keyword would run together.
            WriteDelim();
            WriteUintValue(value);
            NeedDelimiter = true;
        }

        public void WriteFloat(float value, int decimalPlaces = -1)
        {
            WriteDelim();
            WriteFloatValue(value, decimalPlaces);
            NeedDelimiter = true;
        }

        public void WriteFloat(float? value, int decimalPlaces = -1)
        {
            // A null value falls through to WriteNull, which does its own delimiter check and
            // emits "null".
            WriteDelim();
            if (value.HasValue)
            {
                WriteFloatValue(value.Value, decimalPlaces);
            }
            else
            {
                WriteNull();
            }

            NeedDelimiter = true;
        }

        public void WriteFloatArray(float[] value, int decimalPlaces = -1)
        {
            // A null array is written as the null keyword; an empty array is written as "[]".
            if (value == null)
            {
                WriteNull();
                return;
            }

            BeginArray();
            for (int j = 0; j < value.Length; j++)
            {
                // BeginArray cleared the flag, so the first element has no leading space and each
                // later element gets one space.
                WriteFloat(value[j], decimalPlaces);
            }
            EndArray();
        }

        public void WriteDouble(double value, int decimalPlaces = -1)
        {
            WriteDelim();
            WriteDoubleValue(value, decimalPlaces);
            NeedDelimiter = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteLongValue(long value)
        {
            Write(FmtLong(value));
        }

        public void WriteLong(long value)
        {
            WriteDelim();
            WriteLongValue(value);
            NeedDelimiter = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteIntValue(int value)
        {
            Write(FmtInteger(value));
        }

        public void WriteInt(int value)
        {
            WriteDelim();
            WriteIntValue(value);
            NeedDelimiter = true;
        }

        public void WriteBool(bool value)
        {
            WriteDelim();
            WriteBoolValue(value);
            NeedDelimiter = true;
        }

        public void WritePlaceHolder(int placeHolderLength, out long placeHolderOffset)
        {
            WriteDelim();
            // The offset is taken after the delimiter, so it points at the first reserved byte; a
            // caller can Seek there later and overwrite up to placeHolderLength bytes.
            placeHolderOffset = GetPosition();
            // Spaces fill the reserved field; for example a length of 10 reserves 10 bytes.
            WriteBytes(0x20, placeHolderLength);
            NeedDelimiter = true;
        }

        public void Write(Matrix3x2 value)
        {
            // Only the first value goes through WriteFloat and its delimiter check; the rest are
            // separated by explicit spaces, giving "a b c d e f" in M11, M12, M21, M22, M31, M32
            // order.
            WriteFloat(value.M11, -1);
            WriteByte(0x20);
            WriteFloatValue(value.M12, -1);
            WriteByte(0x20);
            WriteFloatValue(value.M21, -1);
            WriteByte(0x20);
            WriteFloatValue(value.M22, -1);
            WriteByte(0x20);
            WriteFloatValue(value.M31, -1);
            WriteByte(0x20);
            WriteFloatValue(value.M32, -1);
            NeedDelimiter = true;
        }

        public void WriteColor(Color value)
        {
            // Each channel is scaled to the range 0 to 1; for example R = 255 gives 1 and R = 51
            // gives 0.2. Alpha is not written.
            WriteFloat(value.R / 255f, -1);
            WriteByte(0x20);
            WriteFloatValue(value.G / 255f, -1);
            WriteByte(0x20);
            WriteFloatValue(value.B / 255f, -1);
            NeedDelimiter = true;
        }

        public void WriteName(string value)
        {
			// Names start with "/", so a pending space can be dropped in compact mode.
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameString(value);
            NeedDelimiter = true;
        }

        public void WriteName(PdfName value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(value);
            NeedDelimiter = true;
        }

        public void WriteName(IList<byte> value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameBytes(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes the four edges Left, Top, Right and Bottom, unlike WriteRect, which writes Left,
        /// Top, Width and Height.
        /// </summary>
        public void WriteRectLTRB(RectangleF value)
        {
            WriteFloat(value.Left, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Top, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Right, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Bottom, -1);
            NeedDelimiter = true;
        }

        public void WriteRect(RectangleF value)
        {
            WriteFloat(value.Left, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Top, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Width, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Height, -1);
            NeedDelimiter = true;
        }

        public void WriteOffsets(Offsets value)
        {
            WriteFloat(value.Left, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Top, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Right, -1);
            WriteByte(0x20);
            WriteFloatValue(value.Bottom, -1);
            NeedDelimiter = true;
        }

        public void Write(PointF p)
        {
            WriteFloat(p.X, -1);
            WriteByte(0x20);
            WriteFloatValue(p.Y, -1);
            NeedDelimiter = true;
        }

        public void WriteRef(int objID)
        {
            // A bare int becomes a reference with generation 0.
            WriteRef(new PdfObjID(objID, 0));
        }

        public virtual void WriteRef(PdfObjID objID)
        {
            // Produces "ID Gen R", for example "12 0 R", with single spaces inside and
            // NeedDelimiter set afterwards.
            WriteDelim();
			WriteIntValue(objID.ID);
            WriteByte(0x20);
            WriteIntValue(objID.Gen);
            WriteByte(0x20);
            WriteByte((byte)'R');
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes "/Key [" (or "/Key[" in compact mode) and leaves NeedDelimiter cleared, so the
        /// first element follows the bracket directly; EndArrayEntry must close it.
        /// </summary>
        public void BeginArrayEntry(PdfName propName)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameBytes(propName.Data2);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			WriteByte((byte)'[');
            NeedDelimiter = false;
        }

        public void EndArrayEntry()
        {
            WriteByte((byte)']');
            // With DictUseCRLF set, each dictionary entry ends its own line.
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        /// <summary>
        /// Opens a nested dictionary as the value of propName; EndDictEntry closes it.
        /// </summary>
        public void BeginDictEntry(PdfName propName)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(propName);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			Write(PdfTokens.DictStart);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void EndDictEntry()
        {
            Write(PdfTokens.DictEnd);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes only the key; the value is written by a separate call, and EndEntry finishes the
        /// entry.
        /// </summary>
        public void BeginEntry(PdfName propName)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameBytes(propName.Data2);
            // In compact mode no space is written, and NeedDelimiter stays set, so numeric values
            // (which always call WriteDelim) still get a space while names and strings (which skip
            // it) follow the key directly.
            if (AvoidDelimiterIfPossible)
            {
                NeedDelimiter = true;
            }
            else
            {
                WriteByte(0x20);
                NeedDelimiter = false;
            }
        }

        public void EndEntry()
        {
            // Without DictUseCRLF this does nothing, and the delimiter state left by the value
            // stays in place.
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
        }

        public void AddDictEntryArray(PdfName key, params IPdfObject[] value)
        {
            // A null array writes nothing at all, not even the key, while an empty array writes
            // "/Key []".
            if (value == null)
            {
                return;
            }

			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			BeginArray();
            foreach (IPdfObject item in value)
            {
                // Elements go through the abstract Write, so each derived writer decides how they
                // are formatted.
                Write(item);
            }
            EndArray();
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
        }

        public void AddDictEntryPlaceHolder(PdfName key, int placeHolderLength, out long placeHolderOffset)
        {
            // Unlike the other entry writers, this always writes a space after the key and a line
            // break after the field, whatever the flags are. The returned offset marks the start
            // of the reserved spaces.
            WriteNameToken(key);
            WriteByte(0x20);
            placeHolderOffset = GetPosition();
            WriteBytes(0x20, placeHolderLength);
            Write(PdfTokens.NewLine);
            NeedDelimiter = false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddDictEntriesSkipLength(IPdfDict ipd, Func<PdfName, IPdfObject, bool> propCheckCallback)
        {
            // The wrapper callback always drops Length entries first, and it consults
            // propCheckCallback only for the remaining keys.
            AddDictEntries(ipd, (name, value) =>
            {
                if (name == PdfName.Std.Length)
                {
                    return false;
                }

                if (propCheckCallback == null)
                {
                    return true;
                }

                return propCheckCallback(name, value);
            });
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddDictEntriesSkipStreamProps(IPdfDict ipd, Func<PdfName, IPdfObject, bool> propCheckCallback = null)
        {
            AddDictEntries(ipd, (name, value) =>
            {
                // Filter, DecodeParms and Length are always omitted here; every other key goes to
                // the optional callback, or is written when the callback is null.
                if (name == PdfName.Std.Filter || name == PdfName.Std.DecodeParms || name == PdfName.Std.Length)
                {
                    return false;
                }

                if (propCheckCallback == null)
                {
                    return true;
                }

                return propCheckCallback(name, value);
            });
        }

        public void AddDictEntryString(PdfName key, string value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			// The value passes through the security handler when one is present.
			WriteLiteralString(value, true);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            // After a string entry NeedDelimiter is cleared, whatever DictUseCRLF is set to.
            NeedDelimiter = false;
        }

        public void AddDictEntryString(PdfName key, IList<byte> value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			WriteLiteralBytes(value, true);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntry(PdfName key, bool value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
            // Scalar entries always separate key and value with a space, even in compact mode,
            // because a number or keyword cannot follow a name directly.
            WriteByte(0x20);
			WriteBoolValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
            else
            {
                // Without a line break the value ends in a bare token, so the next entry needs a
                // delimiter.
                NeedDelimiter = true;
            }
        }

        public void AddDictEntry(PdfName key, int value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
            WriteByte(0x20);
			WriteIntValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
            else
            {
                NeedDelimiter = true;
            }
        }

        public void AddDictEntry(PdfName key, long value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
            WriteByte(0x20);
			WriteLongValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
            else
            {
                NeedDelimiter = true;
            }
        }

        public void AddDictEntry(PdfName key, float value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
            WriteByte(0x20);
			WriteFloatValue(value, -1);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
            else
            {
                NeedDelimiter = true;
            }
        }

        public void AddDictEntry(PdfName key, double value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
            WriteByte(0x20);
            WriteDoubleValue(value, -1);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
            else
            {
                NeedDelimiter = true;
            }
        }

        public void AddDictEntry(PdfName key, float? value, float defValue)
        {
            // Omitted when null or when equal to the default; for example value 1 with defValue 1
            // writes nothing.
            if (value.HasValue && value.Value != defValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, float? value)
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, int? value)
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, int value, int defValue)
        {
            if (value != defValue)
            {
                AddDictEntry(key, value);
            }
        }

        public void AddDictEntry(PdfName key, bool? value)
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, bool value, bool defValue)
        {
            if (value != defValue)
            {
                AddDictEntry(key, value);
            }
        }

        public void AddDictEntryName(PdfName key, string value)
        {
            // A null or empty name value writes nothing, not even the key.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			// The value is encoded as a name, so it becomes something like "/Key /Value", or
			// "/Key/Value" in compact mode.
			WriteNameString(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
            else
            {
                NeedDelimiter = true;
            }
        }

        public void AddDictEntry(PdfName key, Offsets value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			WriteByte((byte)'[');
            // Cleared so that WriteOffsets' first WriteFloat adds no space after "[".
            NeedDelimiter = false;
            WriteOffsets(value);
            WriteByte((byte)']');
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntry(PdfName key, Offsets? value)
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, RectangleF? value)
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, RectangleF? value, RectangleF defValue)
        {
            // Skipped when absent or equal to defValue, using RectangleF value equality.
            if (value.HasValue && value.Value != defValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntry(PdfName key, RectangleF value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			WriteByte((byte)'[');
            NeedDelimiter = false;
            // Rectangles in dictionaries use the edge form [left top right bottom], not width and
            // height.
            WriteRectLTRB(value);
            WriteByte((byte)']');
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntry(PdfName key, Color value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			WriteByte((byte)'[');
            NeedDelimiter = false;
            WriteColor(value);
            WriteByte((byte)']');
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntry(PdfName key, PdfDateTime value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			// Same output as WriteDateLiteral, formatted as a key/value entry.
			WriteLiteralString(value.ToString(), true);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntry(PdfName key, PdfDateTime? value)
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntryRichString(PdfName key, string value)
        {
            // The text is wrapped by DocumentUtilities.WrapInBodyElement and then written as an
            // ordinary literal string entry.
            AddDictEntryString(key, DocumentUtilities.WrapInBodyElement(value));
        }

        public void AddDictEntry(PdfName key, IList<float> value, IList<float> defValue = null)
        {
            if (value != null)
            {
                // Compared element by element; a list equal to the default is omitted, and a null
                // list is never written.
                if (defValue == null || !value.SequenceEqual(defValue))
                {
                    BeginArrayEntry(key);
                    for (int j = 0; j < value.Count; j++)
                    {
                        WriteFloat(value[j], -1);
                    }
                    EndArrayEntry();
                }
            }
        }

        public void AddDictEntry(PdfName key, IList<int> value, IList<int> defValue = null)
        {
            if (value != null)
            {
                if (defValue == null || !value.SequenceEqual(defValue))
                {
                    BeginArrayEntry(key);
                    for (int j = 0; j < value.Count; j++)
                    {
                        WriteInt(value[j]);
                    }
                    EndArrayEntry();
                }
            }
        }

        public void AddDictEntryNameArray(PdfName key, params string[] value)
        {
            // A null array throws on value.Length here, unlike AddDictEntryNames, which skips
            // null.
            BeginArrayEntry(key);
            for (int j = 0; j < value.Length; j++)
            {
                WriteName(value[j]);
            }
            EndArrayEntry();
        }

        public void AddDictEntryNames(PdfName key, string[] value, string[] defValue = null)
        {
            if (value != null)
            {
                if (defValue == null || !value.SequenceEqual(defValue))
                {
                    BeginArrayEntry(key);
                    for (int j = 0; j < value.Length; j++)
                    {
                        WriteName(value[j]);
                    }

                    EndArrayEntry();
                }
            }
        }

        public void AddDictEntry(PdfName key, float[] dashPattern, float dashPhase)
        {
            // Produces a nested array such as "/D [[3 2] 0]": the pattern array (empty if
            // dashPattern is null) and then the phase.
            BeginArrayEntry(key);
            BeginArray();
            if (dashPattern != null)
            {
                for (int j = 0; j < dashPattern.Length; j++)
                {
                    WriteFloat(dashPattern[j], -1);
                }
            }

            EndArray();
            WriteFloat(dashPhase, -1);
            EndArrayEntry();
        }

        public void AddDictEntry<T>(PdfName key, T? value, T defValue) where T : struct
        {
            if (value.HasValue)
            {
                // Non-default values are written as a name taken from ToString; for an enum that
                // is the member's name.
                if (!value.Value.Equals(defValue))
                {
                    AddDictEntryName(key, value.Value.ToString());
                }
            }
        }

        public void AddDictEntries(IPdfDict entries, params PdfName[] propsToSkip)
        {
            if (entries != null && entries.Dict.Count > 0)
            {
                foreach (KeyValuePair<PdfName, IPdfObject> item in entries.Dict)
                {
                    // A key listed in propsToSkip is left out, and each remaining key/value pair
                    // goes to the abstract AddDictEntry.
                    if ((propsToSkip == null) || !propsToSkip.Contains(item.Key))
                    {
                        AddDictEntry(item.Key, item.Value);
                    }
                }
            }
        }

        public void AddDictEntries(IPdfDict values, Func<PdfName, IPdfObject, bool> propCheckCallback)
        {
            if (values != null && values.Dict.Count > 0)
            {
                foreach (KeyValuePair<PdfName, IPdfObject> pair in values.Dict)
                {
                    // A null callback writes every entry; otherwise an entry is written only when
                    // the callback returns true.
                    if (propCheckCallback == null || propCheckCallback(pair.Key, pair.Value))
                    {
                        AddDictEntry(pair.Key, pair.Value);
                    }
                }
            }
        }

        public void AddDictEntry<TEnum>(PdfName key, PdfEnum<TEnum> value)
            where TEnum : struct
        {
            // A PdfEnum that carries a raw PDF value writes that value through the abstract
            // AddDictEntry; otherwise the enum member's name is written as a name.
            if (value.IsPdfValue)
            {
                AddDictEntry(key, value.PdfValue);
                return;
            }

            AddDictEntryName(key, value.EnumValue.ToString());
        }

        public void AddDictEntry<TEnum>(PdfName key, PdfEnum<TEnum>? value)
            where TEnum : struct
        {
            if (value.HasValue)
            {
                AddDictEntry(key, value.Value);
            }
        }

        public void AddDictEntryString(PdfName key, IList<byte> value, bool encrypt = true)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			// Like the other byte string overload, except that the caller chooses whether the
			// security handler is applied.
			WriteLiteralBytes(value, encrypt);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntryStringNotEmpty(PdfName key, string value)
        {
            // Null and empty strings write nothing, where AddDictEntryString would write "()".
            if (!string.IsNullOrEmpty(value))
            {
                AddDictEntryString(key, value);
            }
        }

        public void AddDictEntryHexString(PdfName key, IList<byte> value)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
			if (!AvoidDelimiterIfPossible)
			{
			    WriteByte(0x20);
			}
			// Hex string entries always bypass the security handler.
			WriteHexBytes(value, false);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void AddDictEntry(PdfName key, Matrix3x2 value)
        {
            // Each element is written with WriteFloat, so the spacing comes from the delimiter
            // protocol rather than explicit spaces.
            BeginArrayEntry(key);
            WriteFloat(value.M11, -1);
            WriteFloat(value.M12, -1);
            WriteFloat(value.M21, -1);
            WriteFloat(value.M22, -1);
            WriteFloat(value.M31, -1);
            WriteFloat(value.M32, -1);
            EndArrayEntry();
        }

        public void AddDictEntry(PdfName key, IList<PointF> value, Func<PointF, PointF> convertMethod)
        {
            BeginArrayEntry(key);
            for (int i = 0; i < value.Count; i++)
            {
                PointF obj = value[i];
                if (convertMethod != null)
                {
                    // Each point can be transformed first, for example between coordinate systems,
                    // before its X and Y are written.
                    obj = convertMethod(obj);
                }
                Write(obj);
            }

            EndArrayEntry();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddDictEntryObjRef(PdfName key, int objID)
        {
            AddDictEntryObjRef(key, new PdfObjID(objID, 0));
        }

        public void AddDictEntryObjRef(PdfName key, PdfObjID objID)
        {
			if (!AvoidDelimiterIfPossible)
			{
			    WriteDelim();
			}
			WriteNameToken(key);
            WriteByte(0x20);
            // The space was just written, so the flag is cleared to keep WriteRef from adding a
            // second one.
            NeedDelimiter = false;
            WriteRef(objID);
            // Without DictUseCRLF the flag stays set from WriteRef, so the next entry gets a space
            // after "R".
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
                NeedDelimiter = false;
            }
        }

        public void BeginDict()
        {
            // With DictUseCRLF set, the "<<" gets a line of its own.
            Write(PdfTokens.DictStart);
            if (DictUseCRLF)
            {
                Write(PdfTokens.NewLine);
            }
            NeedDelimiter = false;
        }

        public void EndDict()
        {
            Write(PdfTokens.DictEnd);
            NeedDelimiter = false;
        }

        /// <summary>
        /// "[" and "]" are self-delimiting, so both leave NeedDelimiter cleared.
        /// </summary>
        public void BeginArray()
        {
            WriteByte((byte)'[');
            NeedDelimiter = false;
        }

        public void EndArray()
        {
            WriteByte((byte)']');
            NeedDelimiter = false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtDouble(float value)
        {
            // EldeRaDocument.FloatFormat sets the format and the invariant culture makes "." the
            // decimal separator.
            string s = value.ToString(EldeRaDocument.FloatFormat, CultureInfo.InvariantCulture);
            // Negative zero is normalized, so -0f is written as "0".
            if (s == "-0")
            {
                return "0";
            }

            return s;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtDouble(double value)
        {
            // Unlike the float overload, this does not normalize negative zero.
            return value.ToString(EldeRaDocument.FloatFormat, CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtLong(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtUint(uint value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtInteger(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion public Interfce APIs
    }
}
