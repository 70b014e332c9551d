using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Infragistics.Documents.Excel.FormulaUtilities;

namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
    /// <summary>The record types of the BIFF8 workbook stream that this library reads and writes.</summary>
    internal enum BIFF8RecordType : ushort
    {
        FORMULA = 0x0006,
        EOF = 0x000A,
        DELTA = 0x0010,
        PROTECT = 0x0012,
        PASSWORD = 0x0013,
        EXTERNSHEET = 0x0017,
        WINDOWPROTECT = 0x0019,
        DATEMODE = 0x0022,
        FONT = 0x0031,
        CONTINUE = 0x003C,
        WINDOW1 = 0x003D,
        BACKUP = 0x0040,
        CODEPAGE = 0x0042,
        DEFCOLWIDTH = 0x0055,
        BOUNDSHEET = 0x0085,
        MULRK = 0x00BD,
        XF = 0x00E0,
        SST = 0x00FC,
        LABELSST = 0x00FD,
        AUTOFILTERINFO = 0x009D,
        EXTSST = 0x00FF,
        DIMENSIONS = 0x0200,
        NUMBER = 0x0203,
        LABEL = 0x0204,
        BOOLERR = 0x0205,
        STRING = 0x0207,
        WINDOW2 = 0x023E,
        RK = 0x027E,
        STYLE = 0x0293,
        DSF = 0x0161,
        SUPBOOK = 0x01AE,
        DVAL = 0x01B2,
        DV = 0x01BE,
        EXCEL9FILE = 0x01C0,
        FEATHEADR11 = 0x0871,
        BOF = 0x0809,
    }

    /// <summary>Whether the character count of a string is stored in 8 or 16 bits.</summary>
    internal enum LengthType
    {
        EightBit,
        SixteenBit,
    }

    /// <summary>
    /// The data of one record: written into a buffer and then framed with its type and length, or
    /// read from the record's data (its CONTINUE records appended, with the places they begin).
    /// </summary>
    internal sealed class Biff8RecordStream
    {
        internal const int MaxRecordDataLength = 8224;

        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;
        private readonly MemoryStream buffer;
        private readonly List<int> continueOffsets;

        internal Biff8RecordStream(BIFF8RecordType type)
        {
            this.RecordType = type;
            this.buffer = new MemoryStream();
            this.writer = new BinaryWriter(this.buffer);
        }

        internal Biff8RecordStream(BIFF8RecordType type, byte[] data, List<int> continueOffsets)
        {
            this.RecordType = type;
            this.buffer = new MemoryStream(data, false);
            this.reader = new BinaryReader(this.buffer);
            this.continueOffsets = continueOffsets;
        }

        internal BIFF8RecordType RecordType { get; private set; }

        /// <summary>Where the record's header begins in the workbook stream it was read from.</summary>
        private long startOfRecord;

        internal long GetStartOfRecord()
        {
            return this.startOfRecord;
        }

        internal long Position
        {
            get { return this.buffer.Position; }
            set { this.buffer.Position = value; }
        }

        internal long Length { get { return this.buffer.Length; } }

        internal long Seek(long offset, SeekOrigin origin) { return this.buffer.Seek(offset, origin); }

        internal byte ReadByte() { return this.reader.ReadByte(); }
        internal ushort ReadUInt16() { return this.reader.ReadUInt16(); }
        internal short ReadInt16() { return this.reader.ReadInt16(); }
        internal int ReadInt32() { return this.reader.ReadInt32(); }
        internal uint ReadUInt32() { return this.reader.ReadUInt32(); }
        internal double ReadDouble() { return this.reader.ReadDouble(); }
        internal byte[] ReadBytes(int count) { return this.reader.ReadBytes(count); }

        internal void Write(byte value) { this.writer.Write(value); }
        internal void WriteByte(byte value) { this.writer.Write(value); }
        internal void Write(ushort value) { this.writer.Write(value); }
        internal void Write(short value) { this.writer.Write(value); }
        internal void Write(int value) { this.writer.Write(value); }
        internal void Write(uint value) { this.writer.Write(value); }
        internal void Write(double value) { this.writer.Write(value); }
        internal void Write(byte[] value) { this.writer.Write(value); }

        /// <summary>
        /// Reads an XLUnicodeString: a 16-bit character count (8-bit in the short form), a flags
        /// byte and the characters, one byte each when compressed, else two. Where a CONTINUE
        /// record begins inside the characters, a new flags byte tells how the rest is stored.
        /// </summary>
        internal string ReadUnicodeString(bool shortForm = false)
        {
            int length = shortForm ? this.ReadByte() : this.ReadUInt16();
            byte flags = this.ReadByte();
            int runs = (flags & 0x08) != 0 ? this.ReadUInt16() : 0;
            int extended = (flags & 0x04) != 0 ? (int)this.ReadUInt32() : 0;

            StringBuilder text = new StringBuilder(length);
            bool wide = (flags & 0x01) != 0;
            while (text.Length < length)
            {
                if (this.continueOffsets != null && this.continueOffsets.Contains((int)this.Position))
                    wide = (this.ReadByte() & 0x01) != 0;

                text.Append(wide ? (char)this.ReadUInt16() : (char)this.ReadByte());
            }

            this.ReadBytes(runs * 4 + extended);
            return text.ToString();
        }

        /// <summary>Writes an XLUnicodeString as UTF-16, with the 8-bit count in the short form.</summary>
        internal void WriteUnicodeString(string text, bool shortForm = false)
        {
            if (shortForm)
                this.Write((byte)text.Length);
            else
                this.Write((ushort)text.Length);

            this.Write((byte)0x01);
            this.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Makes the buffer hold count bytes from the offset on, reading what it lacks from the
        /// record: fields read through a buffer can be read again after their length is known.
        /// </summary>
        internal void FillBuffer(ref byte[] data, int offset, int count)
        {
            int missing = offset + count - data.Length;
            if (missing <= 0)
                return;

            byte[] bytes = this.ReadBytes(missing);
            if (bytes.Length != missing)
                throw new EndOfStreamException();

            int length = data.Length;
            Array.Resize(ref data, length + missing);
            Array.Copy(bytes, 0, data, length, missing);
        }

        internal ushort ReadUInt16FromBuffer(ref byte[] data, ref int offset)
        {
            this.FillBuffer(ref data, offset, 2);
            ushort value = BitConverter.ToUInt16(data, offset);
            offset += 2;
            return value;
        }

        internal uint ReadUInt32FromBuffer(ref byte[] data, ref int offset)
        {
            this.FillBuffer(ref data, offset, 4);
            uint value = BitConverter.ToUInt32(data, offset);
            offset += 4;
            return value;
        }

        /// <summary>Reads an XLUnicodeString (with an 8-bit count in the short form) through the buffer.</summary>
        internal FormattedString ReadFormattedStringFromBuffer(LengthType lengthType, ref byte[] data, ref int offset)
        {
            int countSize = lengthType == LengthType.EightBit ? 1 : 2;
            this.FillBuffer(ref data, offset, countSize + 1);
            int length = countSize == 1 ? data[offset] : BitConverter.ToUInt16(data, offset);
            bool wide = (data[offset + countSize] & 0x01) != 0;
            offset += countSize + 1;

            int byteCount = wide ? length * 2 : length;
            this.FillBuffer(ref data, offset, byteCount);
            string text = wide
                ? Encoding.Unicode.GetString(data, offset, byteCount)
                : Encoding.GetEncoding(1252).GetString(data, offset, byteCount);
            offset += byteCount;
            return new FormattedString(text);
        }

        /// <summary>Reads a list of cell ranges (a count, then the first and last row and column of each) through the buffer.</summary>
        internal List<CellAddressRange> ReadFormulaCellAddressRangeListFromBuffer(ref byte[] data, ref int offset)
        {
            ushort count = this.ReadUInt16FromBuffer(ref data, ref offset);
            List<CellAddressRange> ranges = new List<CellAddressRange>(count);
            for (int i = 0; i < count; i++)
            {
                ushort firstRow = this.ReadUInt16FromBuffer(ref data, ref offset);
                ushort lastRow = this.ReadUInt16FromBuffer(ref data, ref offset);
                ushort firstColumn = this.ReadUInt16FromBuffer(ref data, ref offset);
                ushort lastColumn = this.ReadUInt16FromBuffer(ref data, ref offset);
                ranges.Add(new CellAddressRange(
                    new CellAddress(firstRow, false, (short)firstColumn, false),
                    new CellAddress(lastRow, false, (short)lastColumn, false)));
            }
            return ranges;
        }

        /// <summary>
        /// Writes as many of the cell ranges as the record has room for, after their count: rows
        /// in 16 bits and columns in 8 (shortColumns) or 16. Gives how many were written.
        /// </summary>
        internal int Write(List<CellAddressRange> ranges, bool shortColumns)
        {
            int rangeSize = shortColumns ? 6 : 8;
            int room = (int)((MaxRecordDataLength - this.Position - 2) / rangeSize);
            int count = Math.Max(0, Math.Min(ranges.Count, room));

            this.Write((ushort)count);
            for (int i = 0; i < count; i++)
            {
                CellAddressRange range = ranges[i];
                this.Write((ushort)range.TopLeftCellAddress.Row);
                this.Write((ushort)range.BottomRightCellAddress.Row);
                if (shortColumns)
                {
                    this.Write((byte)range.TopLeftCellAddress.Column);
                    this.Write((byte)range.BottomRightCellAddress.Column);
                }
                else
                {
                    this.Write((ushort)range.TopLeftCellAddress.Column);
                    this.Write((ushort)range.BottomRightCellAddress.Column);
                }
            }
            return count;
        }

        /// <summary>Writes an XLUnicodeString with an 8-bit (EightBit) or 16-bit character count.</summary>
        internal void Write(string text, LengthType lengthType)
        {
            this.WriteUnicodeString(text ?? string.Empty, lengthType == LengthType.EightBit);
        }

        /// <summary>Reads an XLUnicodeString: a 16-bit character count, a flags byte and the characters.</summary>
        internal string ReadXLUnicodeString()
        {
            return this.ReadUnicodeString();
        }

        /// <summary>Writes an XLUnicodeString: a 16-bit character count, a flags byte and the characters.</summary>
        internal void WriteXLUnicodeString(string text)
        {
            this.WriteUnicodeString(text ?? string.Empty);
        }

        /// <summary>
        /// Reads an XLUnicodeStringNoCch: the flags byte and the characters of a string whose
        /// count was given before.
        /// </summary>
        internal string ReadXLUnicodeStringNoCch(int length)
        {
            bool wide = (this.ReadByte() & 0x01) != 0;
            StringBuilder text = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                text.Append(wide ? (char)this.ReadUInt16() : (char)this.ReadByte());
            return text.ToString();
        }

        /// <summary>Writes an XLUnicodeStringNoCch as UTF-16; nothing for a null string.</summary>
        internal void WriteXLUnicodeStringNoCch(string text)
        {
            if (text == null)
                return;

            this.Write((byte)0x01);
            this.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>Reads the header of a future record type (FrtHeader): its type, flags and 8 reserved bytes.</summary>
        internal void ReadFrtHeader()
        {
            this.ReadBytes(12);
        }

        /// <summary>Writes the header of a future record type (FrtHeader): the record's type, no flags, 8 reserved bytes.</summary>
        internal void WriteFrtHeader()
        {
            this.Write((ushort)this.RecordType);
            this.Write((ushort)0);
            this.Write(new byte[8]);
        }

        /// <summary>Writes the record, split into CONTINUE records past the BIFF8 record size.</summary>
        internal void WriteTo(BinaryWriter output)
        {
            byte[] data = this.buffer.ToArray();
            BIFF8RecordType type = this.RecordType;
            int offset = 0;
            do
            {
                int length = Math.Min(MaxRecordDataLength, data.Length - offset);
                output.Write((ushort)type);
                output.Write((ushort)length);
                output.Write(data, offset, length);
                offset += length;
                type = BIFF8RecordType.CONTINUE;
            }
            while (offset < data.Length);
        }

        /// <summary>Reads the record at the reader's position, with the CONTINUE records after it.</summary>
        internal static Biff8RecordStream Read(BinaryReader input)
        {
            long startOfRecord = input.BaseStream.Position;
            BIFF8RecordType type = (BIFF8RecordType)input.ReadUInt16();
            int length = input.ReadUInt16();
            MemoryStream data = new MemoryStream();
            data.Write(ReadExactly(input, length), 0, length);

            List<int> continueOffsets = new List<int>();
            while (input.BaseStream.Position + 4 <= input.BaseStream.Length)
            {
                if ((BIFF8RecordType)input.ReadUInt16() != BIFF8RecordType.CONTINUE)
                {
                    input.BaseStream.Position -= 2;
                    break;
                }
                length = input.ReadUInt16();
                continueOffsets.Add((int)data.Length);
                data.Write(ReadExactly(input, length), 0, length);
            }
            Biff8RecordStream record = new Biff8RecordStream(type, data.ToArray(), continueOffsets);
            record.startOfRecord = startOfRecord;
            return record;
        }

        private static byte[] ReadExactly(BinaryReader input, int count)
        {
            byte[] bytes = input.ReadBytes(count);
            if (bytes.Length != count)
                throw new EndOfStreamException();
            return bytes;
        }
    }
}
