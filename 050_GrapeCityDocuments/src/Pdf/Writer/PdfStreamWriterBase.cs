using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Writer
{
    /// <summary>
    /// Defines a set of methods for writing the low-level PDF data types.
    /// </summary>
    public abstract class PdfStreamWriterBase
    {
        /// <summary>
        /// This is the count of decimal digits in long.MaxValue (19). Callers can use it to size
        /// fixed-width fields such as placeholders.
        /// </summary>
        internal static readonly int MaxLongLength = long.MaxValue.ToString().Length;
        /// <summary>
        /// This is the count of decimal digits in int.MaxValue (10).
        /// </summary>
        internal static readonly int MaxIntLength = int.MaxValue.ToString().Length;

        /// <summary>
        /// This is the initial shared scratch buffer size, 16384 bytes. It grows on demand and
        /// never shrinks.
        /// </summary>
        private const int c_BufferSize = 0x4000;
        /// <summary>
        /// When set, the next token must be preceded by a space so that it does not merge with the
        /// previous token.
        /// </summary>
        private protected const int c_flgNeedDelimiter = 0x00000001;
        /// <summary>
        /// When set, dictionary and array entries are each ended with CRLF.
        /// </summary>
        private protected const int c_flgDictUseCRLF = 0x00000002;
        private protected const int c_flgMax = 2;
        /// <summary>
        /// This holds the flag bits above. A derived class may add more bits above c_flgMax.
        /// </summary>
        private protected int m_Flags;

        /// <summary>
        /// This is a single reusable buffer. Methods fill it and write it out in one Stream.Write
        /// call, so it must not be held across calls.
        /// </summary>
        private protected byte[] m_Buf;
        private protected System.IO.Stream m_Stream;

        /// <summary>
        /// The PDF document.
        /// </summary>
        public readonly EldeRaDocument Doc;

        /// <summary>
        /// Writes a PDF object.
        /// </summary>
        /// <param name="value"></param>
        public abstract void Write(IPdfObject value);

        /// <summary>
        /// Writes a key and a PDF object.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public abstract void AddDictEntry(PdfName key, IPdfObject value);

        internal PdfStreamWriterBase(EldeRaDocument doc, System.IO.Stream stream)
        {
            Doc = doc;
            m_Stream = stream;
            m_Buf = new byte[c_BufferSize];
            // The first token needs no leading space.
            NeedDelimiter = false;
        }

        /// <summary>
        /// A null handler means strings are written unencrypted even when encrypt is true.
        /// </summary>
        private protected virtual SecurityHandlerBase SecurityHandler
        {
            get => Doc.Security.EncryptHandler;
        }

        /// <summary>
        /// Every Write* token method calls WriteDelim first and sets this flag afterwards.
        /// Structural marks such as [, ], &lt;&lt; and &gt;&gt; clear it, because they
        /// self-delimit.
        /// </summary>
        private protected bool NeedDelimiter
        {
            get => BitFlags.GetFlag(m_Flags, c_flgNeedDelimiter);
            set => BitFlags.SetFlag(ref m_Flags, c_flgNeedDelimiter, value);
        }

        private protected bool DictUseCRLF
        {
            get => BitFlags.GetFlag(m_Flags, c_flgDictUseCRLF);
            set => BitFlags.SetFlag(ref m_Flags, c_flgDictUseCRLF, value);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void EnsureBufferCapacity(int neededLength)
        {
            if (m_Buf.Length < neededLength)
                m_Buf = new byte[neededLength];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteDateTimeValue(PdfDateTime date) => WriteLiteralString(date.ToString(), true);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteBoolValue(bool value) => Write(value ? PdfTokens.strTrue : PdfTokens.strFalse);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteFloatValue(float value, int decimalPlaces = -1) => Write(PdfNumber.ToString(value, decimalPlaces));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteDoubleValue(double value, int decimalPlaces = -1) => Write(PdfNumber.ToString(value, decimalPlaces));

        /// <summary>
        /// A uint is widened to long, so FmtLong covers its full range.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteUintValue(uint value) => Write(FmtLong(value));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected void WriteNameKey(PdfName value) => WriteNameBytes(value.Value);

        /// <summary>
        /// Names are limited to one byte per char, and the high bits of a wider char are dropped.
        /// The buffer allows three bytes per char, which fits a #xx escape.
        /// </summary>
        private protected void WriteNameString(string value)
        {
            EnsureBufferCapacity(value.Length * 3);
            // The slash is written straight to the stream, ahead of the buffered body.
            m_Stream.WriteByte((byte)'/');
            int bufIndex = 0;
            for (int i = 0; i < value.Length; i++)
                PdfName.EncodeChar((byte)value[i], m_Buf, ref bufIndex);
            m_Stream.Write(m_Buf, 0, bufIndex);
        }

        private protected void WriteNameBytes(IList<byte> value)
        {
            EnsureBufferCapacity(value.Count * 3);
            m_Stream.WriteByte((byte)'/');
            int bufIndex = 0;
            for (int i = 0; i < value.Count; i++)
                PdfName.EncodeChar(value[i], m_Buf, ref bufIndex);
            m_Stream.Write(m_Buf, 0, bufIndex);
        }

        private protected void WriteLiteralString(string value, bool encrypt = true)
        {
            // Null and empty both produce an empty string "()", with nothing encrypted.
            if (string.IsNullOrEmpty(value))
            {
                WriteByte((byte)'(');
                WriteByte((byte)')');
                return;
            }

            // Each char can become a two-byte UTF-16 unit plus an escape per byte, so the buffer
            // is sized at four bytes per char. The encrypted branch's output length depends on the
            // security handler, not on this figure.
            EnsureBufferCapacity(value.Length * 4);
            int bufIndex = 0;
            m_Buf[bufIndex++] = (byte)'(';
            var secHandler = SecurityHandler;
            if (encrypt && secHandler != null)
            {
                byte[] bytes;
                // With encryption on, the plain bytes are built in a separate array, because the
                // handler must receive the whole string before escaping. Escaping happens after
                // encryption, on the cipher bytes.
                if (DocumentUtils.HasNonAsciiChars(value))
                {
                    // A non-ASCII string is stored as UTF-16 big-endian with the FE FF byte order
                    // mark. For example, three chars take 2 + 3 * 2 = 8 bytes.
                    bytes = new byte[value.Length * 2 + 2];
                    int bytesIndex = 0;
                    bytes[bytesIndex++] = 0xFE;
                    bytes[bytesIndex++] = 0xFF;
                    for (int iValue = 0; iValue < value.Length; iValue++)
                    {
                        // The high byte goes first for big-endian order. (char)0x0416 becomes the
                        // bytes 0x04 and 0x16.
                        bytes[bytesIndex++] = (byte)(value[iValue] >> 8);
                        bytes[bytesIndex++] = (byte)(value[iValue] & 0xFF);
                    }
                }
                else
                {
                    // An all-ASCII string keeps one byte per char with no byte order mark.
                    bytes = new byte[value.Length];
                    for (int iValue = 0; iValue < value.Length; iValue++)
                        bytes[iValue] = (byte)value[iValue];
                }
                // The object ID and generation of the object being written are passed to the
                // encryptor. An encrypted string can only be decrypted in the context of that same
                // object, so CurrentObjID must be set before the string is written.
                var objID = this.CurrentObjID;
                bytes = secHandler.Encrypt(bytes, objID.ID, objID.Gen);
                for (int i = 0; i < bytes.Length; i++)
                    PdfString.EncodeChar(bytes[i], m_Buf, ref bufIndex);
            }
            else
            {
                // This is the unencrypted path: the same byte layout as above, but escaped
                // straight into the buffer with no intermediate array.
                if (DocumentUtils.HasNonAsciiChars(value))
                {
                    // The byte order mark bytes are written raw, not passed through EncodeChar.
                    m_Buf[bufIndex++] = 0xFE;
                    m_Buf[bufIndex++] = 0xFF;
                    for (int i = 0; i < value.Length; i++)
                    {
                        PdfString.EncodeChar((byte)(value[i] >> 8), m_Buf, ref bufIndex);
                        PdfString.EncodeChar((byte)(value[i] & 0xFF), m_Buf, ref bufIndex);
                    }
                }
                else
                {
                    for (int i = 0; i < value.Length; i++)
                        PdfString.EncodeChar((byte)value[i], m_Buf, ref bufIndex);
                }
            }
            // The closing parenthesis is written into the same buffer so that the whole string
            // goes out in one write.
            m_Buf[bufIndex++] = (byte)')';
            m_Stream.Write(m_Buf, 0, bufIndex);
        }

        private protected void WriteLiteralBytes(IList<byte> value, bool encrypt = true)
        {
            // Null and empty both produce "()".
            if (value == null || value.Count <= 0)
            {
                WriteByte((byte)'(');
                WriteByte((byte)')');
                return;
            }
            int bufIndex = 0;
            var secHandler = SecurityHandler;
            if (encrypt && secHandler != null)
            {
                // Encryption needs a byte array. A byte[] is passed as is, and any other
                // IList<byte> is copied first.
                var bytes = value as byte[];
                if (bytes == null)
                    bytes = value.ToArray();
                var objID = this.CurrentObjID;
                bytes = secHandler.Encrypt(bytes, objID.ID, objID.Gen);
                // The buffer is sized from the encrypted length, which can differ from the input
                // length, so sizing must happen after Encrypt.
                EnsureBufferCapacity(bytes.Length * 2 + 2);
                m_Buf[bufIndex++] = (byte)'(';
                for (int i = 0; i < bytes.Length; i++)
                    PdfString.EncodeChar(bytes[i], m_Buf, ref bufIndex);
            }
            else
            {
                EnsureBufferCapacity(value.Count * 2 + 2);
                m_Buf[bufIndex++] = (byte)'(';
                for (int i = 0; i < value.Count; i++)
                    PdfString.EncodeChar(value[i], m_Buf, ref bufIndex);
            }
            m_Buf[bufIndex++] = (byte)')';
            m_Stream.Write(m_Buf, 0, bufIndex);
        }

        private protected void WriteHexBytes(IList<byte> value, bool encrypt = false)
        {
            // Null or empty input writes the same empty-string token as the literal writers.
            if (value == null || value.Count <= 0)
            {
                WriteByte((byte)'(');
                WriteByte((byte)')');
                return;
            }
            int bufIndex = 0;
            var secHandler = SecurityHandler;
            if (encrypt && secHandler != null)
            {
                var bytes = value as byte[];
                if (bytes == null)
                    bytes = value.ToArray();
                var objID = this.CurrentObjID;
                // Hex output is encrypted in the same object context as literal strings, but only
                // when the caller asks for it (the default here is false).
                bytes = secHandler.Encrypt(bytes, objID.ID, objID.Gen);
                EnsureBufferCapacity(bytes.Length * 2 + 2);
                m_Buf[bufIndex++] = (byte)'<';
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Each byte becomes two characters, taken from the table by its high nibble
                    // and then its low nibble. For example, 0x3C indexes entries 3 and 12.
                    m_Buf[bufIndex++] = BitFlags.QuoteMarks[bytes[i] >> 4];
                    m_Buf[bufIndex++] = BitFlags.QuoteMarks[bytes[i] & 0xf];
                }
            }
            else
            {
                // The buffer needs two characters per byte plus the two angle brackets. For
                // example, 10 bytes need 22.
                EnsureBufferCapacity(value.Count * 2 + 2);
                m_Buf[bufIndex++] = (byte)'<';
                for (int i = 0; i < value.Count; i++)
                {
                    m_Buf[bufIndex++] = BitFlags.QuoteMarks[value[i] >> 4];
                    m_Buf[bufIndex++] = BitFlags.QuoteMarks[value[i] & 0xf];
                }
            }
            m_Buf[bufIndex++] = (byte)'>';
            m_Stream.Write(m_Buf, 0, bufIndex);
        }

        /// <summary>
        /// The object ID of the PDF object being currently written.
        /// </summary>
        public virtual PdfObjID CurrentObjID => PdfObjID.Empty;

        /// <summary>
        /// Gets/sets a <see cref="System.IO.Stream"/>.
        /// </summary>
        public virtual System.IO.Stream Stream
        {
            get => m_Stream;
            // The old stream is flushed before it is replaced, so buffered bytes reach it and not
            // the new one.
            set
            {
                m_Stream.Flush();
                m_Stream = value;
            }
        }

        /// <summary>
        /// Writes a delimiter.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteDelim()
        {
            // At most one space is emitted, and only if the previous token asked for one.
            if (NeedDelimiter)
            {
                m_Stream.WriteByte((byte)' ');
                NeedDelimiter = false;
            }
        }

        /// <summary>
        /// Writes CRLF.
        /// </summary>
        public void WriteCRLF()
        {
            Write(PdfTokens.strCRLF);
            // A line break already separates tokens, so no space is needed after it.
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes a string with CRLF.
        /// </summary>
        /// <param name="s">The string to write.</param>
        public void WriteLine(string s)
        {
            // Null or empty still writes the CRLF.
            if (!string.IsNullOrEmpty(s))
            {
                EnsureBufferCapacity(s.Length);
                int bufIndex = 0;
                // Chars are truncated to one byte each. This is meant for ASCII text.
                foreach (char ch in s)
                    m_Buf[bufIndex++] = (byte)ch;
                m_Stream.Write(m_Buf, 0, bufIndex);
            }
            WriteCRLF();
        }

        /// <summary>
        /// Flushes the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Flush() => m_Stream.Flush();

        /// <summary>
        /// Gets the current position.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public long GetPosition() => m_Stream.Position;

        /// <summary>
        /// Sets a stream position.
        /// </summary>
        /// <param name="offset">So sets a position to boundary + offset.</param>
        /// <param name="origin">Denotation a boundary.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Seek(long offset, SeekOrigin origin) => m_Stream.Seek(offset, origin);

        /// <summary>
        /// Writes all bytes from another stream.
        /// </summary>
        public void Write(System.IO.Stream stream) => BitFlags.CopyTo(stream, m_Stream, false);

        /// <summary>
        /// Writes the spaces.
        /// </summary>
        /// <param name="b"></param>
        /// <param name="count"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteBytes(byte b, int count) => MiscUtil.WriteBytes(m_Stream, b, count);

        /// <summary>
        /// Writes a string.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encrypt"></param>
        /// <remarks>
        /// The PDF specification requires that the string be encoded as PdfDocEncoding or UTF-16. 
        /// </remarks>
        public void WriteString(string value, bool encrypt = true)
        {
            WriteDelim();
            WriteLiteralString(value, encrypt);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a string.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encrypt"></param>
        public void WriteString(IList<byte> value, bool encrypt = true)
        {
            WriteDelim();
            WriteLiteralBytes(value, encrypt);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a string in hex. For PdfDocEncoding.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encrypt"></param>
        public void WriteHexString(IList<byte> value, bool encrypt = true)
        {
            WriteDelim();
            WriteHexBytes(value, encrypt);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes null.
        /// </summary>
        public void WriteNull()
        {
            WriteDelim();
            Write(PdfTokens.strNull);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a string without delimiter or escaping.
        /// </summary>
        /// <param name="value"></param>
        public void Write(string value)
        {
            // This writes raw bytes with no delimiter handling and no change to NeedDelimiter.
            // Chars above 0xFF lose their high byte. A null value throws.
            EnsureBufferCapacity(value.Length);
            for (int i = 0; i < value.Length; i++)
                m_Buf[i] = (byte)value[i];
            m_Stream.Write(m_Buf, 0, value.Length);
        }

        /// <summary>
        /// Writes a string with a specified length.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        public void Write(string value, int length)
        {
            // A shorter value is right-padded with spaces to exactly length bytes. A longer value
            // is cut to length. For example, ("12", 5) writes "12   ".
            if (value.Length < length)
            {
                Write(value);
                WriteBytes((byte)' ', length - value.Length);
                return;
            }
            EnsureBufferCapacity(length);
            for (int i = 0; i < length; i++)
                m_Buf[i] = (byte)value[i];
            m_Stream.Write(m_Buf, 0, length);
        }

        /// <summary>
        /// Writes bytes.
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Write(byte[] value) => m_Stream.Write(value, 0, value.Length);

        /// <summary>
        /// Writes a byte.
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteByte(byte value) => m_Stream.WriteByte(value);

        /// <summary>
        /// Writes a PdfDateTime.
        /// </summary>
        /// <param name="value"></param>
        public void WritePdfDateTime(PdfDateTime value)
        {
            WriteDelim();
            WriteDateTimeValue(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes an UInt32.
        /// </summary>
        /// <param name="value"></param>
        public void WriteUint(uint value)
        {
            WriteDelim();
            WriteUintValue(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Single.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces">The decimal places. If negative, This parameter is ignored.</param>
        public void WriteFloat(float value, int decimalPlaces = -1)
        {
            WriteDelim();
            WriteFloatValue(value, decimalPlaces);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Single or null.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces">The decimal places. If negative, This parameter is ignored.</param>
        public void WriteFloat(float? value, int decimalPlaces = -1)
        {
            WriteDelim();
            // A null value writes the null token. NeedDelimiter is set either way.
            if (value.HasValue)
                WriteFloatValue(value.Value, decimalPlaces);
            else
                WriteNull();
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Single array.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces">The decimal places. If negative, This parameter is ignored.</param>
        public void WriteFloatArray(float[] value, int decimalPlaces = -1)
        {
            // A null array writes the null token instead of an empty array.
            if (value == null)
            {
                WriteNull();
                return;
            }
            BeginArray();
            for (int i = 0; i < value.Length; i++)
                WriteFloat(value[i], decimalPlaces);
            EndArray();
        }

        /// <summary>
        /// Writes a double.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces">The decimal places. If negative, This parameter is ignored.</param>
        public void WriteDouble(double value, int decimalPlaces = -1)
        {
            WriteDelim();
            WriteDoubleValue(value, decimalPlaces);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes an Int64 direct without delimiter.
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteLongValue(long value) => Write(FmtLong(value));

        /// <summary>
        /// Writes an Int64.
        /// </summary>
        /// <param name="value"></param>
        public void WriteLong(long value)
        {
            WriteDelim();
            WriteLongValue(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes an Int32 direct without delimiter.
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void WriteIntValue(int value) => Write(FmtInteger(value));

        /// <summary>
        /// Writes an Int32.
        /// </summary>
        /// <param name="value"></param>
        public void WriteInt(int value)
        {
            WriteDelim();
            WriteIntValue(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a boolean.
        /// </summary>
        /// <param name="value"></param>
        public void WriteBool(bool value)
        {
            WriteDelim();
            WriteBoolValue(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a place holder.
        /// </summary>
        /// <param name="placeHolderLength">The length of the place holder.</param>
        /// <param name="placeHolderOffset"></param>
        public void WritePlaceHolder(int placeHolderLength, out long placeHolderOffset)
        {
            WriteDelim();
            // The offset is taken after any delimiter, so a later seek back to it lands on the
            // first padding byte.
            placeHolderOffset = GetPosition();
            // The spaces reserve room to be overwritten later. The replacement must not exceed
            // placeHolderLength bytes.
            WriteBytes((byte)' ', placeHolderLength);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a <see cref="Matrix3x2"/>.
        /// </summary>
        /// <param name="value"></param>
        public void Write(Matrix3x2 value)
        {
            // Only the first component goes through WriteFloat, which handles the leading
            // delimiter. The rest are separated by explicit spaces.
            WriteFloat(value.M11);
            WriteByte((byte)' ');
            WriteFloatValue(value.M12);
            WriteByte((byte)' ');
            WriteFloatValue(value.M21);
            WriteByte((byte)' ');
            WriteFloatValue(value.M22);
            WriteByte((byte)' ');
            WriteFloatValue(value.M31);
            WriteByte((byte)' ');
            WriteFloatValue(value.M32);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a color as RGB components.
        /// </summary>
        /// <param name="value"></param>
        public void WriteColor(Color value)
        {
            // Each 0-255 channel is scaled to 0-1. For example, R = 51 gives 0.2. Alpha is not
            // written.
            WriteFloat(value.R / 255f);
            WriteByte((byte)' ');
            WriteFloatValue(value.G / 255f);
            WriteByte((byte)' ');
            WriteFloatValue(value.B / 255f);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a name.
        /// </summary>
        /// <param name="value"></param>
        public void WriteName(string value)
        {
            WriteDelim();
            WriteNameString(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a name.
        /// </summary>
        /// <param name="value"></param>
        public void WriteName(PdfName value)
        {
            WriteDelim();
            WriteNameKey(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a name.
        /// </summary>
        /// <param name="value"></param>
        public void WriteName(IList<byte> value)
        {
            WriteDelim();
            WriteNameBytes(value);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a rectangle which has a specified bounds left, top, right and bottom.
        /// </summary>
        /// <param name="value"></param>
        public void WriteRectLTRB(RectangleF value)
        {
            // The values are written in the order Left, Top, Right, Bottom, unlike WriteRect,
            // which writes Width and Height.
            WriteFloat(value.Left);
            WriteByte((byte)' ');
            WriteFloatValue(value.Top);
            WriteByte((byte)' ');
            WriteFloatValue(value.Right);
            WriteByte((byte)' ');
            WriteFloatValue(value.Bottom);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a rectangle.
        /// </summary>
        /// <param name="value"></param>
        public void WriteRect(RectangleF value)
        {
            WriteFloat(value.Left);
            WriteByte((byte)' ');
            WriteFloatValue(value.Top);
            WriteByte((byte)' ');
            WriteFloatValue(value.Width);
            WriteByte((byte)' ');
            WriteFloatValue(value.Height);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes offsets as left, top, right and bottom.
        /// </summary>
        /// <param name="value"></param>
        public void WriteOffsets(Offsets value)
        {
            WriteFloat(value.Left);
            WriteByte((byte)' ');
            WriteFloatValue(value.Top);
            WriteByte((byte)' ');
            WriteFloatValue(value.Right);
            WriteByte((byte)' ');
            WriteFloatValue(value.Bottom);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a point.
        /// </summary>
        /// <param name="p"></param>
        public void Write(PointF p)
        {
            WriteFloat(p.X);
            WriteByte((byte)' ');
            WriteFloatValue(p.Y);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes an indirect reference.
        /// </summary>
        /// <param name="objID"></param>
        public void WriteRef(int objID)
        {
            // The generation defaults to 0.
            WriteRef(new PdfObjID(objID, 0));
        }

        /// <summary>
        /// Writes an indirect reference.
        /// </summary>
        /// <param name="objID"></param>
        public virtual void WriteRef(PdfObjID objID)
        {
            WriteDelim();
            // The output reads "ID Gen R". For example, (12, 0) writes "12 0 R".
            WriteIntValue(objID.ID);
            WriteByte((byte)' ');
            WriteIntValue(objID.Gen);
            WriteByte((byte)' ');
            WriteByte((byte)'R');
            NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a key and [ .
        /// </summary>
        /// <param name="propName"></param>
        public void BeginArrayEntry(PdfName propName)
        {
            // No WriteDelim is called here, so a pending delimiter is not emitted before the key.
            WriteNameBytes(propName.Value);
            WriteByte((byte)' ');
            WriteByte((byte)'[');
            // The next element follows "[" directly, without a space.
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes a ].
        /// </summary>
        public void EndArrayEntry()
        {
            WriteByte((byte)']');
            if (DictUseCRLF)
                Write(PdfTokens.strCRLF);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes a key and dict start mark &lt;&lt;.
        /// </summary>
        /// <param name="propName"></param>
        public void BeginDictEntry(PdfName propName)
        {
            WriteDelim();
            WriteNameKey(propName);
            WriteByte((byte)' ');
            Write(PdfTokens.strDictStart);
            if (DictUseCRLF)
                Write(PdfTokens.strCRLF);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes dict end mark &gt;&gt;
        /// </summary>
        public void EndDictEntry()
        {
            Write(PdfTokens.strDictEnd);
            if (DictUseCRLF)
                Write(PdfTokens.strCRLF);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes a key.
        /// </summary>
        /// <param name="propName"></param>
        public void BeginEntry(PdfName propName)
        {
            WriteDelim();
            WriteNameBytes(propName.Value);
            WriteByte((byte)' ');
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes end of entry.
        /// </summary>
        public void EndEntry()
        {
            // Without CRLF mode, NeedDelimiter is left as the value token set it, so the next key
            // is space-separated.
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
        }

        /// <summary>
        /// Writes a name and array.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryArray(PdfName key, params IPdfObject[] value)
        {
            // A null array writes nothing at all, not even the key.
            if (value == null)
                return;
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            BeginArray();
            foreach (var item in value)
                Write(item);
            EndArray();
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
        }

        /// <summary>
        /// Writes a key and place holder for any.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="placeHolderLength">The length of the place holder.</param>
        /// <param name="placeHolderOffset"></param>
        public void AddDictEntryPlaceHolder(PdfName key, int placeHolderLength, out long placeHolderOffset)
        {
            // No WriteDelim is called before the key. The placeholder is always followed by CRLF,
            // whatever DictUseCRLF says.
            WriteNameKey(key);
            WriteByte((byte)' ');
            // This is the stream position of the first reserved byte, used later to seek back and
            // fill it in.
            placeHolderOffset = GetPosition();
            WriteBytes((byte)' ', placeHolderLength);
            Write(PdfTokens.strCRLF);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes entries.
        /// </summary>
        /// <param name="ipd"></param>
        /// <param name="propCheckCallback"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddDictEntriesSkipLength(IPdfDict ipd, Func<PdfName, IPdfObject, bool> propCheckCallback)
        {
            // The Length key is always dropped before the caller's filter runs. A null callback
            // keeps every other key.
            AddDictEntries(ipd, (key, value) => { if (key == PdfName.Std.Length) return false; return propCheckCallback == null || propCheckCallback(key, value); });
        }

        /// <summary>
        /// Writes entries.
        /// </summary>
        /// <param name="ipd"></param>
        /// <param name="propCheckCallback"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddDictEntriesSkipStreamProps(IPdfDict ipd, Func<PdfName, IPdfObject, bool> propCheckCallback)
        {
            // Filter, DecodeParms and Length are always dropped. These describe the encoded stream
            // data and are presumably written separately.
            AddDictEntries(ipd, (key, value) => { if (key == PdfName.Std.Filter || key == PdfName.Std.DecodeParms || key == PdfName.Std.Length) return false; return propCheckCallback == null || propCheckCallback(key, value); });
        }

        /// <summary>
        /// Writes a string entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryString(PdfName key, string value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteLiteralString(value, true);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a string entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryString(PdfName key, IList<byte> value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteLiteralBytes(value, true);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a boolean entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, bool value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteBoolValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Int32 entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, int value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteIntValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Int64 entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, long value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteLongValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Single entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, float value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteFloatValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a double entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, double value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteDoubleValue(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a Single entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry(PdfName key, float? value, float defValue)
        {
            // The entry is omitted when it is null or equal to the default.
            if (value != null && value != defValue)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes a Single entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, float? value)
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes a Int32 entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, int? value)
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes a Int32 entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry(PdfName key, int value, int defValue)
        {
            // A value equal to the default is omitted.
            if (value != defValue)
                AddDictEntry(key, value);
        }

        /// <summary>
        /// Writes a boolean entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, bool? value)
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes a boolean entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry(PdfName key, bool value, bool defValue)
        {
            if (value != defValue)
                AddDictEntry(key, value);
        }

        /// <summary>
        /// Writes a name entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryName(PdfName key, string value)
        {
            // A null or empty name writes nothing, including no key.
            if (string.IsNullOrEmpty(value))
                return;
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteNameString(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, Offsets value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteByte((byte)'[');
            // The first array element follows "[" without a space.
            NeedDelimiter = false;
            WriteOffsets(value);
            WriteByte((byte)']');
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
            }
            // "]" self-delimits, so the flag is cleared even without CRLF.
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, Offsets? value)
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, RectangleF? value)
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry(PdfName key, RectangleF? value, RectangleF defValue)
        {
            if (value != null && value != defValue)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, RectangleF value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteByte((byte)'[');
            NeedDelimiter = false;
            WriteRectLTRB(value);
            WriteByte((byte)']');
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
            }
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, Color value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteByte((byte)'[');
            NeedDelimiter = false;
            WriteColor(value);
            WriteByte((byte)']');
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
            }
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes a PdfDatetime entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, PdfDateTime value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteLiteralString(value.ToString(), true);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
            }
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes a PdfDatetime entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, PdfDateTime? value)
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes a string entry with TextUnits.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryRichString(PdfName key, string value)
        {
            // The text is wrapped as an XHTML body before it is written as an encrypted literal
            // string.
            AddDictEntryString(key, DocumentUtils.WrapXhtmlBody(value));
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry(PdfName key, IList<float> value, IList<float> defValue = null)
        {
            // The array is written only when it differs element-by-element from the default. A
            // null default always writes it.
            if (value != null && (defValue == null || !value.SequenceEqual(defValue)))
            {
                BeginArrayEntry(key);
                for (int i = 0; i < value.Count; i++)
                    WriteFloat(value[i]);
                EndArrayEntry();
            }
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry(PdfName key, IList<int> value, IList<int> defValue = null)
        {
            if (value != null && (defValue == null || !value.SequenceEqual(defValue)))
            {
                BeginArrayEntry(key);
                for (int i = 0; i < value.Count; i++)
                    WriteInt(value[i]);
                EndArrayEntry();
            }
        }

        /// <summary>
        /// Writes a name array.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryNameArray(PdfName key, params string[] value)
        {
            // A null value array throws here, unlike AddDictEntryNames.
            BeginArrayEntry(key);
            for (int i = 0; i < value.Length; i++)
                WriteName(value[i]);
            EndArrayEntry();
        }

        /// <summary>
        /// Writes an array entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntryNames(PdfName key, string[] value, string[] defValue = null)
        {
            if (value != null && (defValue == null || !value.SequenceEqual(defValue)))
            {
                BeginArrayEntry(key);
                for (int i = 0; i < value.Length; i++)
                    WriteName(value[i]);
                EndArrayEntry();
            }
        }

        /// <summary>
        /// Writes a numbers array and a Single entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dashPattern"></param>
        /// <param name="dashPhase"></param>
        public void AddDictEntry(PdfName key, float[] dashPattern, float dashPhase)
        {
            // The output has the form "/Key [[d1 d2 ...] phase]". A null pattern gives an empty
            // inner array.
            BeginArrayEntry(key);
            BeginArray();
            if (dashPattern != null)
            {
                for (int i = 0; i < dashPattern.Length; i++)
                    WriteFloat(dashPattern[i]);
            }
            EndArray();
            WriteFloat(dashPhase);
            EndArrayEntry();
        }

        /// <summary>
        /// Writes a Nullable type entry.
        /// If value is not null, and not equal to defValue, the value is written.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="defValue"></param>
        public void AddDictEntry<T>(PdfName key, T? value, T defValue) where T : struct
        {
            if (value != null)
            {
                // The enum value is written as a name using its ToString text, and only when it
                // differs from the default.
                if (!value.Value.Equals(defValue))
                    AddDictEntryName(key, value.Value.ToString());
            }
        }

        /// <summary>
        /// Writes the entries of a dictionary.
        /// </summary>
        /// <param name="entries">The dictionary.</param>
        /// <param name="propsToSkip"></param>
        public void AddDictEntries(IPdfDict entries, params PdfName[] propsToSkip)
        {
            if (entries != null && entries.Dict.Count > 0)
            {
                foreach (var entry in entries.Dict)
                {
                    // Keys listed in propsToSkip are left out. Duplicate dictionary keys cannot
                    // occur, because entries come from a dictionary.
                    if (propsToSkip != null && propsToSkip.Contains(entry.Key))
                        continue;
                    AddDictEntry(entry.Key, entry.Value);
                }
            }
        }

        /// <summary>
        /// Writes the entries of a dictionary.
        /// </summary>
        /// <param name="values">The dictionary.</param>
        /// <param name="propCheckCallback"></param>
        public void AddDictEntries(IPdfDict values, Func<PdfName, IPdfObject, bool> propCheckCallback)
        {
            if (values != null && values.Dict.Count > 0)
            {
                foreach (var entry in values.Dict)
                {
                    if (propCheckCallback == null || propCheckCallback(entry.Key, entry.Value))
                        AddDictEntry(entry.Key, entry.Value);
                }
            }
        }

        /// <summary>
        /// Writes a name and a name.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry<TEnum>(PdfName key, PdfEnum<TEnum> value) where TEnum : struct
        {
            // A raw PDF value takes precedence. Otherwise the enum's ToString is written as a
            // name.
            if (value.IsPdfValue)
                AddDictEntry(key, value.PdfValue);
            else
                AddDictEntryName(key, value.EnumValue.ToString());
        }

        /// <summary>
        /// Writes a name and a name or string.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntry<TEnum>(PdfName key, PdfEnum<TEnum>? value) where TEnum : struct
        {
            if (value != null)
                AddDictEntry(key, value.Value);
        }

        /// <summary>
        /// Writes a name and a (possibly encrupted) string.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="encrypt"></param>
        public void AddDictEntryString(PdfName key, IList<byte> value, bool encrypt = true)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            WriteLiteralBytes(value, encrypt);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a name and a string if <paramref name="value"/> is not empty.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryStringNotEmpty(PdfName key, string value)
        {
            if (!string.IsNullOrEmpty(value))
                AddDictEntryString(key, value);
        }

        /// <summary>
        /// Writes a name and a (not encryped) string in hex.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDictEntryHexString(PdfName key, IList<byte> value)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            // Hex bytes are written unencrypted here, because WriteHexBytes defaults encrypt to
            // false.
            WriteHexBytes(value);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
                NeedDelimiter = false;
            }
            else
                NeedDelimiter = true;
        }

        /// <summary>
        /// Writes a matrix entry.
        /// </summary>
        /// <param name="value"></param>
        public void AddDictEntry(PdfName key, Matrix3x2 value)
        {
            BeginArrayEntry(key);
            WriteFloat(value.M11);
            WriteFloat(value.M12);
            WriteFloat(value.M21);
            WriteFloat(value.M22);
            WriteFloat(value.M31);
            WriteFloat(value.M32);
            EndArrayEntry();
        }

        /// <summary>
        /// Writes a key and array of points.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="convertMethod"></param>
        public void AddDictEntry(PdfName key, IList<PointF> value, Func<PointF, PointF> convertMethod)
        {
            BeginArrayEntry(key);
            for (int i = 0; i < value.Count; i++)
            {
                PointF p = value[i];
                // A null convertMethod writes the points unchanged.
                if (convertMethod != null)
                    p = convertMethod(p);
                Write(p);
            }
            EndArrayEntry();
        }

        /// <summary>
        /// Writes an indirect reference entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="objID"></param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddDictEntryObjRef(PdfName key, int objID)
        {
            AddDictEntryObjRef(key, new PdfObjID(objID, 0));
        }

        /// <summary>
        /// Writes an indirect reference entry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="objID"></param>
        public void AddDictEntryObjRef(PdfName key, PdfObjID objID)
        {
            WriteDelim();
            WriteNameKey(key);
            WriteByte((byte)' ');
            // The flag is cleared so that WriteRef does not add a second space after the key.
            NeedDelimiter = false;
            WriteRef(objID);
            if (DictUseCRLF)
            {
                Write(PdfTokens.strCRLF);
            }
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes dict start mark &lt;&lt;.
        /// </summary>
        public void BeginDict()
        {
            Write(PdfTokens.strDictStart);
            if (DictUseCRLF)
                Write(PdfTokens.strCRLF);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes dict end mark &gt;&gt;
        /// </summary>
        public void EndDict()
        {
            // Unlike BeginDict and EndDictEntry, no CRLF is written after ">>", even in CRLF mode.
            Write(PdfTokens.strDictEnd);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes [
        /// </summary>
        public void BeginArray()
        {
            WriteByte((byte)'[');
            NeedDelimiter = false;
        }

        /// <summary>
        /// Writes ].
        /// </summary>
        public void EndArray()
        {
            WriteByte((byte)']');
            NeedDelimiter = false;
        }

        /// <summary>
        /// Returns the string format "D2". If there is no decimal part, integral part is returned.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtDouble(float value)
        {
            string ret = value.ToString(EldeRaDocument.FloatFormat, CultureInfo.InvariantCulture);
            // Negative zero is normalized so that "-0" never appears in the output. The double
            // overload does not do this.
            if (ret == "-0")
                return "0";
            return ret;
        }

        /// <summary>
        /// Returns the string format "D2". If there is no decimal part, integral part is returned.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtDouble(double value)
        {
            return value.ToString(EldeRaDocument.FloatFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the Int64 string format.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtLong(long value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Returns the UInt32 string format.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtUint(uint value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Returns the Int32 string format.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string FmtInteger(int value) => value.ToString(CultureInfo.InvariantCulture);
    }
}
