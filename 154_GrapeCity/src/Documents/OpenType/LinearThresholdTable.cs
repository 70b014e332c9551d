/*
 * Copies the per-glyph threshold bytes from the table and writes them back. Write emits a zero
 * version word, the count, and then the bytes, so Length is count + 4 before padding; three
 * thresholds give 7 bytes, padded to 8.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    //Linear Threshold (LTSH) Table
    internal unsafe class LinearThresholdTable : TableBase
    {
        private readonly byte[] thresholds;

        internal LinearThresholdTable(byte* data)
        {
            // The count at offset 2 sets how many bytes are copied from offset 4.
            int n = BigEndian.ReadUInt16AsInt32(data + 2);
            thresholds = CoreUtilities.CopyToNewArray(data + 4, n);
        }

        internal void Write(FontWriter w, List<TableRecord> list)
        {
            var record = new TableRecord() { Tag = TableTag.LTSH, Offset = w.Position };

            int n = thresholds.Length;
            w.EnsureCapacityAhead(n + 4);
            w.WriteUInt16(0);
            w.WriteInt16(n);
            w.WriteBytes(thresholds);

            record.Length = w.Position - record.Offset; list.Add(record);
            w.PadToFourBytes();
        }

        public byte[] Thresholds => thresholds;
    }
}
