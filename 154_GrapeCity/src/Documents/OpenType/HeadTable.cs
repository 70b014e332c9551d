/*
 * Holds the font header fields read from fixed big-endian offsets and writes them back as a table.
 * The constructor keeps only the fields that are later exposed or rewritten. Write puts constant
 * version and header words around those fields, adds a TableRecord with the unpadded length, and
 * then pads the writer to a four-byte boundary.
 */
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace GrapeCity.Documents.OpenType
{
    internal unsafe class HeadTable : TableBase
    {
        private readonly int fontRevision;
        private readonly ushort flags;
        private readonly ushort unitsPerEm;
        private readonly DateTime created;
        private readonly DateTime modified;
        private readonly short xMin;
        private readonly short yMin;
        private readonly short xMax;
        private readonly short yMax;
        private readonly ushort macStyle;
        private readonly ushort lowestRecPpem;
        private readonly bool isLongLocFormat;

        internal HeadTable(byte* data)
        {
            fontRevision = BigEndian.ReadInt32(data + 4);
            flags = BigEndian.ReadUInt16BigEndian(data + 16);
            unitsPerEm = BigEndian.ReadUInt16BigEndian(data + 18);
            created = BigEndian.ReadDateTime(data + 20);
            modified = BigEndian.ReadDateTime(data + 28);
            xMin = BigEndian.ReadInt16(data + 36);
            yMin = BigEndian.ReadInt16(data + 38);
            xMax = BigEndian.ReadInt16(data + 40);
            yMax = BigEndian.ReadInt16(data + 42);
            macStyle = BigEndian.ReadUInt16BigEndian(data + 44);
            lowestRecPpem = BigEndian.ReadUInt16BigEndian(data + 46);
            // The location-format word counts as long when it reads 1 or 256; any other value
            // means the short format.
            int n = BigEndian.ReadUInt16AsInt32(data + 50);
            isLongLocFormat = n == 1 || n == 256;
        }

        /// <summary>
        /// Writes 54 bytes and records that as Length; the padding to 56 comes after, so it is not
        /// counted. The word at offset 8 is written as zero rather than copied from the source.
        /// </summary>
        internal void Write(FontWriter w, List<TableRecord> list)
        {
            var record = new TableRecord() { Tag = TableTag.head, Offset = w.Position };
            // 65536 is version 1.0 in 16.16 fixed point.
            w.WriteUInt32(65536u);
            w.WriteInt32(fontRevision);
            w.WriteInt32(0);
            w.WriteInt32(1594834165);
            w.WriteUInt16(flags);
            w.WriteUInt16(unitsPerEm);
            w.WriteDateTime(created);
            w.WriteDateTime(modified);
            w.WriteShort(xMin);
            w.WriteShort(yMin);
            w.WriteShort(xMax);
            w.WriteShort(yMax);
            w.WriteUInt16(macStyle);
            w.WriteUInt16(lowestRecPpem);
            // This word is always written as 2, and the word after the location format as 0,
            // whatever the source held.
            w.WriteShort(2);
            w.WriteWord(isLongLocFormat ? 1 : 0);
            w.WriteShort(0);
            record.Length = w.Position - record.Offset; list.Add(record);

            w.PadToFourBytes();
        }

        public int FontRevision => fontRevision;

        public int Flags => flags;

        public ushort UnitsPerEm => unitsPerEm;

        public DateTime Created => created;

        public DateTime Modified => modified;

        /// <summary>
        /// The difference is computed as an int and cast back, so a span above 32767 wraps to a
        /// negative value.
        /// </summary>
        public short Width => (short)(xMax - xMin);

        public short Height => (short)(yMax - yMin);

        public short XMin => xMin;

        public short YMin => yMin;

        public short XMax => xMax;

        public short YMax => yMax;

        public int MacStyle => macStyle;

        public ushort LowestRecPpem => lowestRecPpem;

        public bool IsLongLocFormat => isLongLocFormat;
    }
}
