/*
 * Reads the horizontal header's metrics from fixed offsets and writes them back as a 36-byte
 * table. Write adds a TableRecord with its unpadded length to the caller's list and then pads to
 * four bytes. Its optional argument lets the last word carry a different metrics count from the
 * one read, so it can match the count used when writing the horizontal metrics.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    internal unsafe class HorizontalHeaderTable : TableBase
    {
        private readonly short ascender;
        private readonly short descender;
        private readonly short lineGap;
        private readonly ushort advanceWidthMax;
        private readonly short minLeftSideBearing;
        private readonly short minRightSideBearing;
        private readonly short xMaxExtent;
        private readonly short caretSlopeRise;
        private readonly short caretSlopeRun;
        private readonly short caretOffset;
        private readonly ushort numberOfHMetrics;

        internal HorizontalHeaderTable(byte* data)
        {
            ascender = BigEndian.ReadInt16(data + 4);
            descender = BigEndian.ReadInt16(data + 6);
            lineGap = BigEndian.ReadInt16(data + 8);
            advanceWidthMax = BigEndian.ReadUInt16BigEndian(data + 10);
            minLeftSideBearing = BigEndian.ReadInt16(data + 12);
            minRightSideBearing = BigEndian.ReadInt16(data + 14);
            xMaxExtent = BigEndian.ReadInt16(data + 16);
            caretSlopeRise = BigEndian.ReadInt16(data + 18);
            caretSlopeRun = BigEndian.ReadInt16(data + 20);
            caretOffset = BigEndian.ReadInt16(data + 22);
            // Offsets 24 to 33 are skipped here; Write fills that span with zeros.
            numberOfHMetrics = BigEndian.ReadUInt16BigEndian(data + 34);
        }

        /// <summary>
        /// A negative numberOfHMetricsOverride, which is the default, writes the count read from
        /// the source.
        /// </summary>
        internal void Write(FontWriter w, List<TableRecord> list, int numberOfHMetricsOverride = -1)
        {
            var record = new TableRecord() { Tag = TableTag.hhea, Offset = w.Position };
            w.EnsureCapacityAhead(36);
            // Version 1.0 is written as major 1, minor 0.
            w.WriteUInt16(1);
            w.WriteUInt16(0);
            w.WriteShort(ascender);
            w.WriteShort(descender);
            w.WriteShort(lineGap);
            w.WriteUInt16(advanceWidthMax);
            w.WriteShort(minLeftSideBearing);
            w.WriteShort(minRightSideBearing);
            w.WriteShort(xMaxExtent);
            w.WriteShort(caretSlopeRise);
            w.WriteShort(caretSlopeRun);
            w.WriteShort(caretOffset);
            // Two 32-bit zeros and one 16-bit zero fill the ten bytes before the count, so the
            // count lands at offset 34, where the constructor reads it.
            w.WriteUInt32(0);
            w.WriteUInt32(0);
            w.WriteUInt16(0);
            if (numberOfHMetricsOverride < 0)
                w.WriteUInt16(numberOfHMetrics);
            else
                w.WriteInt16(numberOfHMetricsOverride);
            record.Length = w.Position - record.Offset; list.Add(record);

            w.PadToFourBytes();
        }

        public short Ascender => ascender;

        public short Descender => descender;

        public short LineGap => lineGap;

        public int AdvanceWidthMax => advanceWidthMax;

        public short MinLeftSideBearing => minLeftSideBearing;

        public short MinRightSideBearing => minRightSideBearing;

        public short XMaxExtent => xMaxExtent;

        public short CaretSlopeRise => caretSlopeRise;

        public short CaretSlopeRun => caretSlopeRun;

        public short CaretOffset => caretOffset;

        public ushort NumberOfHMetrics => numberOfHMetrics;
    }
}
