using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Core.MsoCrypto;
using Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords;
using Infragistics.Documents.Excel.Filtering;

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
        NAME = 0x0018,
        WINDOWPROTECT = 0x0019,
        FILEPASS = 0x002F,
        DATEMODE = 0x0022,
        Record1904 = 0x0022,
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
        AUTOFILTER = 0x009E,
        EXTSST = 0x00FF,
        DIMENSIONS = 0x0200,
        NUMBER = 0x0203,
        LABEL = 0x0204,
        BOOLERR = 0x0205,
        STRING = 0x0207,
        WINDOW2 = 0x023E,
        RK = 0x027E,
        ARRAY = 0x0221,
        STYLE = 0x0293,
        DSF = 0x0161,
        SUPBOOK = 0x01AE,
        DVAL = 0x01B2,
        DV = 0x01BE,
        EXCEL9FILE = 0x01C0,
        FEATHEADR11 = 0x0871,
        FEAT11 = 0x0872,
        FEAT12 = 0x0878,
        DXF = 0x088D,
        AUTOFILTER12 = 0x087E,
        // No record of the file format has this type: the marker stands for ActiveX controls of
        // a workbook being saved, and is not read from files.
        ACTIVEXMARKER = 0xFFFE,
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
    internal sealed partial class Biff8RecordStream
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

        internal byte ReadByteFromBuffer(ref byte[] data, ref int offset)
        {
            this.FillBuffer(ref data, offset, 1);
            return data[offset++];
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

        /// <summary>
        /// Reads the header of a future record type that names a range (FrtRefHeaderU): its type,
        /// flags and the range, which it gives as a region of the worksheet.
        /// </summary>
        internal WorksheetRegion ReadFrtHeaderU(Worksheet worksheet)
        {
            this.ReadUInt16();
            this.ReadUInt16();
            return this.ReadRef8U(worksheet);
        }

        /// <summary>Writes the header of a future record type that names the region: its type, the flag of a range, the range.</summary>
        internal void WriteFrtHeaderU(WorksheetRegion region)
        {
            this.Write((ushort)this.RecordType);
            this.Write((ushort)0x0001);
            this.WriteRef8U(region);
        }

        /// <summary>Reads a range of 16-bit first and last row and first and last column as a region of the worksheet.</summary>
        internal WorksheetRegion ReadRef8U(Worksheet worksheet)
        {
            ushort firstRow = this.ReadUInt16();
            ushort lastRow = this.ReadUInt16();
            ushort firstColumn = this.ReadUInt16();
            ushort lastColumn = this.ReadUInt16();
            return worksheet.GetCachedRegion(firstRow, firstColumn, lastRow, lastColumn);
        }

        internal void WriteRef8U(WorksheetRegion region)
        {
            WorksheetRegionAddress address = region.Address;
            this.Write((ushort)address.FirstRowIndex);
            this.Write((ushort)address.LastRowIndex);
            this.Write((ushort)address.FirstColumnIndex);
            this.Write((ushort)address.LastColumnIndex);
        }

        /// <summary>
        /// Reads the table of a FEAT11 or FEAT12 record (TableFeatureType) over the region: its
        /// id, header and total row counts, flags, name and the names of its columns. A table of
        /// another source than a worksheet range, or with no name, is not read (null).
        /// </summary>
        internal WorksheetTable ReadTableFeatureType(Worksheet worksheet, WorksheetRegion region)
        {
            uint sourceType = this.ReadUInt32();
            uint id = this.ReadUInt32();
            bool hasHeaderRow = this.ReadUInt32() != 0;
            this.ReadUInt32();          // crwTotals
            this.ReadUInt32();          // idFieldNext
            this.ReadUInt32();          // cbFSData
            this.ReadUInt16();          // rupBuild
            this.ReadUInt16();
            uint flags = this.ReadUInt32();
            this.ReadBytes(16 + 16);    // lPosStmCache, cbStmCache, cchStmCache, lem, rgbHashParam
            string name = this.ReadXLUnicodeString();
            ushort fieldCount = this.ReadUInt16();
            if (sourceType != 0 || string.IsNullOrEmpty(name))
                return null;

            WorksheetTable table = new WorksheetTable(worksheet.Tables, worksheet, name, region.Address, hasHeaderRow, null);
            table.Id = id;
            if (worksheet.Workbook != null && worksheet.Workbook.NextTableId <= id)
                worksheet.Workbook.NextTableId = id + 1;

            // The provider's name (fLoadCSPName) and the entry id (fLoadEntryId) come before the columns.
            if ((flags & 0x00004000) != 0)
                this.ReadXLUnicodeString();
            if ((flags & 0x00100000) != 0)
                this.ReadXLUnicodeString();

            // The columns' names, which a table without a header row keeps only here. The fields
            // are read until one holds what this reader does not follow (XML maps, formulas, style names).
            for (int i = 0; i < fieldCount && i < table.Columns.Count; i++)
            {
                this.ReadBytes(4 * 4);  // idField, lfdt, lfxidt, ilta
                uint formatLength = this.ReadUInt32();
                this.ReadUInt32();      // istnAgg
                uint fieldFlags = this.ReadUInt32();
                uint insertRowFormatLength = this.ReadUInt32();
                this.ReadUInt32();      // istnInsertRow
                table.Columns[i].NameInternal = this.ReadXLUnicodeString();
                this.ReadXLUnicodeString();

                this.ReadBytes((int)(formatLength + insertRowFormatLength));
                // The column's filter, as the data of an AUTOFILTER record.
                if ((fieldFlags & 0x0001) != 0)
                {
                    uint autoFilterLength = this.ReadUInt32();
                    this.ReadUInt16();
                    Biff8RecordStream autoFilter = new Biff8RecordStream(BIFF8RecordType.AUTOFILTER, this.ReadBytes((int)autoFilterLength), null);
                    Filter filter = autoFilter.ReadAutoFilter(worksheet, table.Columns[i]);
                    if (filter != null)
                        table.Columns[i].Filter = filter;
                }

                // fLoadXmapi, fLoadFmla, fLoadTotalFmla, fSaveStyleName
                if ((fieldFlags & 0x028C) != 0)
                    break;

                if ((fieldFlags & 0x0400) != 0)
                    this.ReadXLUnicodeString();
            }
            return table;
        }

        /// <summary>
        /// Writes the table of a FEAT11 or FEAT12 record (TableFeatureType): a table of a range,
        /// its id, header and total row counts, flags, name and a field for each column, with its
        /// name and filter.
        /// </summary>
        internal void WriteTableFeatureType(WorksheetTable table, SortedList<int, TableColumnFilterData> filterData)
        {
            this.Write((uint)0);                                // lt: a worksheet range
            this.Write(table.Id);                               // idList
            this.Write((uint)(table.IsHeaderRowVisible ? 1 : 0)); // crwHeader
            this.Write((uint)0);                                // crwTotals
            this.Write((uint)(table.Columns.Count + 1));        // idFieldNext
            this.Write((uint)0x40);                             // cbFSData
            this.Write((ushort)0);                              // rupBuild
            this.Write((ushort)0);

            // fAutoFilter and fPersistAutoFilter where a header row shows the filter buttons.
            uint flags = table.IsHeaderRowVisible ? 0x0006u : 0u;
            this.Write(flags);
            this.Write(new byte[16 + 16]);
            this.WriteXLUnicodeString(table.Name);
            this.Write((ushort)table.Columns.Count);

            foreach (WorksheetTableColumn column in table.Columns)
            {
                TableColumnFilterData columnFilterData;
                filterData.TryGetValue(column.Index, out columnFilterData);

                this.Write((uint)(column.Index + 1));           // idField
                this.Write((uint)0);                            // lfdt
                this.Write((uint)0);                            // lfxidt
                this.Write((uint)0);                            // ilta
                this.Write((uint)0);                            // cbFmtAgg
                this.Write(uint.MaxValue);                      // istnAgg
                this.Write((uint)(columnFilterData != null ? 0x0001 : 0)); // fAutoFilter; no formula or total
                this.Write((uint)0);                            // cbFmtInsertRow
                this.Write(uint.MaxValue);                      // istnInsertRow
                this.WriteXLUnicodeString(column.Name);
                this.WriteXLUnicodeString(column.Name);

                // The column's filter, as the data of an AUTOFILTER record.
                if (columnFilterData != null)
                {
                    Biff8RecordStream autoFilter = new Biff8RecordStream(BIFF8RecordType.AUTOFILTER);
                    autoFilter.WriteAutoFilter(columnFilterData);
                    byte[] autoFilterData = autoFilter.buffer.ToArray();
                    this.Write((uint)autoFilterData.Length);
                    this.Write((ushort)0);
                    this.Write(autoFilterData);
                }
            }
        }

        /// <summary>Reads the version of an encryption header: its major and minor number.</summary>
        internal CryptoVersion ReadVersion()
        {
            ushort major = this.ReadUInt16();
            return new CryptoVersion(major, this.ReadUInt16());
        }

        internal void Write(CryptoVersion version)
        {
            this.Write(version.Major);
            this.Write(version.Minor);
        }

        /// <summary>
        /// Reads a CryptoAPI encryption header: its flags, extra size, cipher, hash, key size,
        /// provider type, two reserved fields and the provider's name, ended by a zero character.
        /// </summary>
        internal EncryptionHeader ReadEncryptionHeader()
        {
            EncryptionHeader header = new EncryptionHeader();
            header.Flags = new EncryptionHeaderFlags(this.ReadUInt32());
            header.SizeExtra = this.ReadUInt32();
            header.AlgID = this.ReadUInt32();
            header.AlgIDHash = this.ReadUInt32();
            header.KeySize = (int)this.ReadUInt32();
            header.ProviderType = this.ReadUInt32();
            this.ReadUInt32();
            this.ReadUInt32();

            StringBuilder name = new StringBuilder();
            while (this.Position + 2 <= this.Length)
            {
                char c = (char)this.ReadUInt16();
                if (c == '\0')
                    break;
                name.Append(c);
            }
            header.CSPName = name.ToString();
            return header;
        }

        /// <summary>
        /// Reads a CryptoAPI encryption verifier: the salt after its size, the encrypted verifier
        /// and the encrypted verifier hash after its size, of at most maxHashSize bytes.
        /// </summary>
        internal EncryptionVerifier ReadEncryptionVerifier(int maxHashSize)
        {
            EncryptionVerifier verifier = new EncryptionVerifier();
            verifier.Salt = this.ReadBytes((int)this.ReadUInt32());
            verifier.EncryptedVerifier = this.ReadBytes(16);
            int hashSize = (int)this.ReadUInt32();
            verifier.EncryptedVerifierHash = this.ReadBytes((int)Math.Min(Math.Min(hashSize, maxHashSize), this.Length - this.Position));
            return verifier;
        }

        /// <summary>
        /// Writes the record, split into CONTINUE records past the BIFF8 record size, its data
        /// encrypted by the transform where one is given.
        /// </summary>
        internal void WriteTo(BinaryWriter output, InPlaceEncryptionTransform transform = null)
        {
            byte[] data = this.buffer.ToArray();
            if (this.cappedBlockOffsets == null)
            {
                WriteRecord(output, this.RecordType, data, transform);
                return;
            }

            // The blocks after the first go in CONTINUEFRT12 records.
            List<int> starts = new List<int>(this.cappedBlockOffsets);
            starts.Insert(0, 0);
            starts.Add(data.Length);
            for (int i = 0; i + 1 < starts.Count; i++)
            {
                byte[] block = new byte[starts[i + 1] - starts[i]];
                Array.Copy(data, starts[i], block, 0, block.Length);
                if (i == 0 || block.Length != 0)
                    WriteRecord(output, i == 0 ? this.RecordType : ContinueFrt12, block, transform);
            }
        }

        /// <summary>Writes a record of the data, split into CONTINUE records past the BIFF8 record size.</summary>
        internal static void WriteRecord(BinaryWriter output, BIFF8RecordType type, byte[] data, InPlaceEncryptionTransform transform)
        {
            int offset = 0;
            do
            {
                int length = Math.Min(MaxRecordDataLength, data.Length - offset);
                output.Write((ushort)type);
                output.Write((ushort)length);
                if (transform != null)
                {
                    byte[] part = new byte[length];
                    Array.Copy(data, offset, part, 0, length);
                    int plainLength = GetPlainLength(type, length);
                    transform.Encrypt(part, plainLength, length - plainLength, output.BaseStream.Position + plainLength, length);
                    output.Write(part);
                }
                else
                {
                    output.Write(data, offset, length);
                }
                offset += length;
                type = BIFF8RecordType.CONTINUE;
            }
            while (offset < data.Length);
        }

        /// <summary>
        /// How many bytes at the start of a record's data an encrypted stream keeps in plain form:
        /// all of the records that are never encrypted (BOF, FILEPASS), the sheet's stream offset
        /// of a BOUNDSHEET record.
        /// </summary>
        private static int GetPlainLength(BIFF8RecordType type, int length)
        {
            if (type == BIFF8RecordType.BOF)
                return length;

            Biff8RecordBase record = Biff8RecordBase.GetBiffRecord(type);
            if (record != null && record.CanBeEncrypted == false)
                return length;

            return type == BIFF8RecordType.BOUNDSHEET ? Math.Min(4, length) : 0;
        }

        /// <summary>
        /// Reads the record at the reader's position, with the CONTINUE records after it, their
        /// data decrypted by the transform where one is given.
        /// </summary>
        internal static Biff8RecordStream Read(BinaryReader input, WorkbookReadEncryptionTransform transform = null)
        {
            long startOfRecord = input.BaseStream.Position;
            BIFF8RecordType type = (BIFF8RecordType)input.ReadUInt16();
            int length = input.ReadUInt16();
            MemoryStream data = new MemoryStream();
            data.Write(ReadExactly(input, length, type, transform), 0, length);

            List<int> continueOffsets = new List<int>();
            while (input.BaseStream.Position + 4 <= input.BaseStream.Length)
            {
                // The data goes on in CONTINUE records, and that of a future record in CONTINUEFRT12 records.
                BIFF8RecordType nextType = (BIFF8RecordType)input.ReadUInt16();
                if (nextType != BIFF8RecordType.CONTINUE && (nextType != ContinueFrt12 || type == ContinueFrt12))
                {
                    input.BaseStream.Position -= 2;
                    break;
                }
                length = input.ReadUInt16();
                continueOffsets.Add((int)data.Length);
                data.Write(ReadExactly(input, length, nextType, transform), 0, length);
            }
            Biff8RecordStream record = new Biff8RecordStream(type, data.ToArray(), continueOffsets);
            record.startOfRecord = startOfRecord;
            return record;
        }

        private static byte[] ReadExactly(BinaryReader input, int count, BIFF8RecordType type, WorkbookReadEncryptionTransform transform)
        {
            long position = input.BaseStream.Position;
            byte[] bytes = ReadExactly(input, count);
            if (transform != null)
            {
                int plainLength = GetPlainLength(type, count);
                transform.Decrypt(bytes, plainLength, count - plainLength, position + plainLength, count);
            }
            return bytes;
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
