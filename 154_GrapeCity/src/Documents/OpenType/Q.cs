/*
 * Holds one font table's raw bytes under its tag and appends them to a FontWriter, noting each
 * table's offset and length in a TableRecord that sorts by tag.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    internal class FontTable : TableBase
    {
        private readonly TableTag tag;
        private readonly byte[] bytes;

        /// <summary>
        /// The array is stored as given, so later changes by the caller show through Bytes.
        /// </summary>
        internal FontTable(byte[] data, TableTag tag)
        {
            this.bytes = data;
            this.tag = tag;
        }

        internal unsafe FontTable(byte* data, int length, TableTag tag)
        {
            this.bytes = CoreUtilities.CopyToNewArray(data, length);
            this.tag = tag;
        }

        internal byte[] Bytes
        {
            get
            {
                return this.bytes;
            }
        }

        /// <summary>
        /// Length is the position difference measured before padding: a write from 100 to 110
        /// records Offset 100, Length 10, excluding pad bytes.
        /// </summary>
        internal void WriteTo(FontWriter writer, List<TableRecord> records)
        {
            TableRecord record = new TableRecord
            {
                Tag = this.tag,
                Offset = writer.Position
            };
            writer.WriteBytes(Bytes);
            record.Length = writer.Position - record.Offset;
            records.Add(record);
            writer.PadToFourBytes();
        }
    }
    internal class TableRecord : IComparable<TableRecord>
    {
        internal TableTag Tag;

        internal uint Checksum;

        internal int Offset;

        internal int Length;

        internal int Reserved;

        /// <summary>
        /// Orders records by the numeric value of their tags.
        /// </summary>
        public int CompareTo(TableRecord other)
        {
            return (int)this.Tag - (int)other.Tag;
        }
    }
}
