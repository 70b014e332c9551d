/*
 * Reads per-glyph advance widths and left side bearings and writes them back, either from one
 * table or merged from several. The constructor clamps every read to the given table length, so a
 * short table leaves the trailing entries at zero. WriteMerged builds one table from the parsed
 * tables of several fonts, taking for each glyph the first nonzero value in list order.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{

    /// <summary>
    /// horizontal metrics
    /// </summary>
    internal unsafe class HorizontalMetricsTable : TableBase
    {
        /// <summary>
        /// Holds numberOfHMetrics entries; glyphs past that share the last one.
        /// </summary>
        private readonly ushort[] advanceWidths;
        /// <summary>
        /// Holds numGlyphs entries: the first numberOfHMetrics come from the long records, and the
        /// rest from the bearing-only array that follows them.
        /// </summary>
        private readonly short[] leftSideBearings;
        private readonly int numberOfHMetrics;

        internal HorizontalMetricsTable(byte* data, int numGlyphs, int numberOfHMetrics, int tableLen)
        {
            advanceWidths = new ushort[numberOfHMetrics];
            leftSideBearings = new short[numGlyphs];
            this.numberOfHMetrics = numberOfHMetrics;
            // Each long record is 4 bytes, so no more than tableLen / 4 of them are read.
            int longMetricsInTable = Math.Min(numberOfHMetrics, tableLen >> 2);
            for (int i = 0; i < longMetricsInTable; i++)
            {
                advanceWidths[i] = BigEndian.ReadUInt16BigEndian(data);
                leftSideBearings[i] = BigEndian.ReadInt16(data + 2);
                data += 4;
            }

            // Clamps the bearing-only entries to the bytes left after the long records. Example:
            // tableLen 20, numberOfHMetrics 3 and numGlyphs 10 leave (20 - 12) / 2 = 4 bearings.
            // Glyphs 3 to 6 are read, and 7 to 9 stay 0.
            numGlyphs = Math.Min(numGlyphs, ((tableLen - (numberOfHMetrics << 2)) >> 1) + numberOfHMetrics);
            int renrevo = numberOfHMetrics;
            while (renrevo < numGlyphs)
            {
                leftSideBearings[renrevo] = BigEndian.ReadInt16(data);
                renrevo++;
                data += 2;
            }
        }

        /// <summary>
        /// Every source table's leftSideBearings must hold at least numGlyphs entries, because each
        /// is indexed without a bound check. Advance widths are read only below that table's own
        /// numberOfHMetrics.
        /// </summary>
        internal static void WriteMerged(FontWriter write, List<TableRecord> list, List<FontTables> fontTables, int numGlyphs, int hMetricsCount)
        {
            var record = new TableRecord() { Tag = TableTag.hmtx, Offset = write.Position };

            int count = fontTables.Count;
            int[] numberOfHMetrics = new int[count];
            ushort[][] awk = new ushort[count][];
            short[][] lsb = new short[count][];
            for (int i = 0; i < count; i++)
            {
                var hmtx = fontTables[i].HmtxData;
                numberOfHMetrics[i] = hmtx.numberOfHMetrics;
                awk[i] = hmtx.advanceWidths;
                lsb[i] = hmtx.leftSideBearings;
            }

            write.EnsureCapacityAhead((hMetricsCount * 4) + ((numGlyphs - hMetricsCount) * 2));
            for (int renrevo = 0; renrevo < hMetricsCount; renrevo++)
            {
                // Stays 0 when no font has a nonzero width at this index.
                int aw = 0;
                for (int i = 0; i < count; i++)
                {
                    if (renrevo < numberOfHMetrics[i])
                    {
                        aw = awk[i][renrevo];
                        if (aw != 0) break;
                    }
                }
                write.WriteInt16(aw);

                int ls = 0;
                for (int i = 0; i < count; i++)
                {
                    ls = lsb[i][renrevo];
                    if (ls != 0) break;
                }
                write.WriteWord(ls);
            }
            for (int renrevo = hMetricsCount; renrevo < numGlyphs; renrevo++)
            {
                int ls = 0;
                for (int i = 0; i < count; i++)
                {
                    ls = lsb[i][renrevo];
                    if (ls != 0) break;
                }
                write.WriteWord(ls);
            }

            record.Length = write.Position - record.Offset; list.Add(record);

            write.PadToFourBytes();
        }

        internal void Write(FontWriter w, List<TableRecord> list, int numGlyphs, int numberOfHMetrics)
        {
            var record = new TableRecord() { Tag = TableTag.hmtx, Offset = w.Position };

            // Requires numberOfHMetrics to be no more than the stored advance widths, and
            // numGlyphs no more than the stored bearings.
            w.EnsureCapacityAhead((numberOfHMetrics * 4) + ((numGlyphs - numberOfHMetrics) * 2));
            for (int i = 0; i < numberOfHMetrics; i++)
            {
                w.WriteUInt16(advanceWidths[i]);
                w.WriteShort(leftSideBearings[i]);
            }
            // Reuses the parameter as the glyph index for the bearing-only tail.
            for (; numberOfHMetrics < numGlyphs; numberOfHMetrics++)
            {
                w.WriteShort(leftSideBearings[numberOfHMetrics]);
            }

            record.Length = w.Position - record.Offset; list.Add(record);

            w.PadToFourBytes();
        }

        /// <summary>
        /// Glyphs at or past numberOfHMetrics take the last advance width, so this needs at least
        /// one long metric.
        /// </summary>
        public ushort GetAdvanceWidth(int glyphId) => glyphId < numberOfHMetrics ? advanceWidths[glyphId] : advanceWidths[numberOfHMetrics - 1];

        public short GetLeftSideBearing(int glyphId) => leftSideBearings[glyphId];
    }
}
