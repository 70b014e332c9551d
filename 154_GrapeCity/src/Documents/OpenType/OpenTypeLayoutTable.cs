/*
 * Reads, subsets, merges and rewrites a pair of bitmap tables. The location table is tagged Eblc
 * or Cblc, and its entries hold arrays of subtables that map glyph ranges to byte spans. The data
 * table is tagged Ebdt or Cbdt and holds those bytes. The constructor parses entries into
 * LookupEntry, LookupSubtable and LookupRecord objects and copies each glyph's bytes out of the
 * font data. WriteSubset filters one parsed table to a glyph set, WriteLookups merges the tables
 * of several fonts and repacks their subtables, and ExpandClosure grows a glyph set with glyphs
 * that some records refer to. Both writers emit the location table first, patching offsets once
 * sizes are known, then the data table in the same record order, so every record's ByteSize must
 * equal what its Kind method writes.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Holds the parsed entries of one location table and a flag that only chooses the color or
    /// non-color tag pair and version value when this table is written by WriteSubset.
    /// </summary>
    internal class OpenTypeLayoutTable : TableBase
    {
        /// <summary>
        /// Entries in file order; WriteSubset keeps this order for the entries it retains, and
        /// WriteLookups reads them through the font list.
        /// </summary>
        private readonly LookupEntry[] entries;

        private readonly bool isColor;

        /// <summary>
        /// data points at the start of the data table and table at the start of the location table.
        /// The entry count is a 32-bit value at offset 4, and the 48-byte entries follow at offset
        /// 8.
        /// </summary>
        internal unsafe OpenTypeLayoutTable(byte* data, byte* table, bool isColor)
        {
            int count = BigEndian.ReadInt32(table + 4);
            this.entries = new LookupEntry[count];
            this.isColor = isColor;
            byte* entryPtr = table + 8;
            for (int index = 0; index < count; index++)
            {
                // Each LookupEntry constructor advances entryPtr past its own 48 bytes, so the
                // loop needs no stride of its own.
                this.entries[index] = new LookupEntry(ref entryPtr, table, data);
            }
        }

        /// <summary>
        /// Merges the location entries of every font in the list into one table pair appended to
        /// writer, and adds a TableRecord for each table to records. It uses EbdtData tables when
        /// isColor is false and CbdtData tables otherwise; fonts without that table add nothing.
        /// Entries with equal Weight, Depth, LookupClass and Priority become one entry, and their
        /// glyph records are regrouped into new subtables by BuildSubtables.
        /// </summary>
        internal static void WriteLookups(FontWriter writer, List<TableRecord> records, List<FontTables> fonts, bool isColor)
        {
            // Flat queue of all entries from all fonts, in font order. Entries are taken from the
            // end and removed as they are merged, so the outer loop ends once the queue is empty.
            List<LookupEntry> pending = new List<LookupEntry>();
            int count = fonts.Count;
            if (!isColor)
            {
                for (int fontIndex = 0; fontIndex < count; fontIndex++)
                {
                    OpenTypeLayoutTable table = fonts[fontIndex].EbdtData;
                    if (table != null)
                    {
                        pending.AddRange(table.entries);
                    }
                }
            }
            else
            {
                for (int fontIndex = 0; fontIndex < count; fontIndex++)
                {
                    OpenTypeLayoutTable table = fonts[fontIndex].CbdtData;
                    if (table != null)
                    {
                        pending.AddRange(table.entries);
                    }
                }
            }
            int index = pending.Count - 1;
            List<LookupBlock> blocks = new List<LookupBlock>();
            // Tracks glyph ids already taken into the current merged entry. HashSet.Add returns
            // false for a repeat, so only the first record seen for a glyph survives. The seed is
            // the last pending entry and the scan runs backwards, so when two fonts supply the
            // same glyph under equal keys, the font later in the list wins.
            System.Collections.Generic.HashSet<int> seenGlyphs = new System.Collections.Generic.HashSet<int>();
            // Collects one CoverageRange per kept record of the current merged entry; it is
            // cleared after each block is built.
            List<CoverageRange> ranges = new List<CoverageRange>();
            CoverageRangeComparer comparer = new CoverageRangeComparer();
            while (index >= 0)
            {
                // Each pass takes the last pending entry as the seed of a new merged entry and
                // removes it from the queue.
                LookupEntry entry = pending[index];
                pending.RemoveAt(index);
                // The seed's coverage and classDef are kept for the merged entry; matching entries
                // found later contribute only their records, not these values.
                OpenTypeTags.ExtendedAdjustmentRecord coverage = entry.Coverage;
                OpenTypeTags.ExtendedAdjustmentRecord classDef = entry.ClassDef;
                int weight = entry.Weight;
                int depth = entry.Depth;
                int lookupClass = entry.LookupClass;
                int priority = entry.Priority;
                LookupSubtable[] subtables = entry.Subtables;
                for (int subtableIndex = 0; subtableIndex < subtables.Length; subtableIndex++)
                {
                    LookupSubtable subtable = subtables[subtableIndex];
                    OpenTypeTags.AdjustmentRecord subtableCoverage = subtable.Coverage;
                    int stride = subtable.RecordStride;
                    // Dense subtables leave null slots for glyphs without data, so those are
                    // skipped.
                    foreach (LookupRecord record in subtable.Records)
                    {
                        if (record != null && seenGlyphs.Add((int)record.GlyphId))
                        {
                            // The subtable's Coverage and RecordStride travel with each record so
                            // the sort can regroup records that share them; subtables read without
                            // them carry null and -1.
                            ranges.Add(new CoverageRange(subtableCoverage, record, stride));
                        }
                    }
                }
                // Step past the seed, then scan the rest backwards. RemoveAt on the current index
                // only shifts later elements, so the lower indices still to visit stay valid.
                index--;
                for (; index >= 0; index--)
                {
                    entry = pending[index];
                    // Entries are merged only when all four single-byte fields match exactly;
                    // their coverage and classDef are not compared.
                    if (entry.Weight == weight &&
                        entry.Depth == depth &&
                        entry.LookupClass == lookupClass &&
                        entry.Priority == priority)
                    {
                        pending.RemoveAt(index);
                        subtables = entry.Subtables;
                        for (int subtableIndex = 0; subtableIndex < subtables.Length; subtableIndex++)
                        {
                            LookupSubtable subtable = subtables[subtableIndex];
                            OpenTypeTags.AdjustmentRecord subtableCoverage = subtable.Coverage;
                            int stride = subtable.RecordStride;
                            foreach (LookupRecord record in subtable.Records)
                            {
                                if (record != null && seenGlyphs.Add((int)record.GlyphId))
                                {
                                    ranges.Add(new CoverageRange(subtableCoverage, record, stride));
                                }
                            }
                        }
                    }
                }
                // Clearing here keeps glyph ids unique only within one merged entry; the same
                // glyph may reappear in another merged entry with different keys.
                seenGlyphs.Clear();
                count = ranges.Count;
                // If every matching entry held only null records, no block is produced and those
                // entries are absent from the output.
                if (count > 0)
                {
                    if (count > 1)
                    {
                        // Sorting by format, stride, coverage and then glyph id puts each group of
                        // compatible records next to each other in ascending glyph order.
                        // BuildSubtables relies on that order for its gap counting and dense
                        // indexing.
                        ranges.Sort(comparer);
                    }
                    CoverageRange previous = ranges[0];
                    List<LookupSubtable> newSubtables = new List<LookupSubtable>();
                    int groupStart = 0;
                    // startGlyph starts at the highest 16-bit value and endGlyph at 0, so the
                    // first subtable examined replaces both.
                    ushort startGlyph = 65535, endGlyph = 0;
                    // Walks the sorted list and closes a group wherever format, stride or coverage
                    // changes. For example, record formats 1, 1, 2 with equal stride and coverage
                    // give one group of two records and one group of one.
                    for (int rangeIndex = 1; rangeIndex < count; rangeIndex++)
                    {
                        CoverageRange current = ranges[rangeIndex];
                        if (current.record.Format != previous.record.Format ||
                            current.sequence != previous.sequence ||
                            OpenTypeTags.AdjustmentRecord.Compare(current.coverage, previous.coverage) != 0)
                        {
                            OpenTypeLayoutTable.BuildSubtables(newSubtables, ranges, previous, groupStart, rangeIndex - groupStart);
                            groupStart = rangeIndex;
                        }
                        previous = current;
                    }
                    // Flushes the last group, which the loop never closes. With a single range the
                    // loop body never runs and this call covers everything.
                    OpenTypeLayoutTable.BuildSubtables(newSubtables, ranges, previous, groupStart, count - groupStart);
                    // A fresh entry carries the seed's values. Its subtables stay null because the
                    // block supplies the subtables when it is written.
                    entry = new LookupEntry(coverage, classDef, weight, depth, lookupClass, priority);
                    LookupBlock block = new LookupBlock
                    {
                        Entry = entry,
                        subtables = newSubtables
                    };
                    // The block's glyph range is the lowest first glyph and the highest last glyph
                    // over its new subtables. BuildSubtables always places a non-null record at
                    // both ends of each array it builds.
                    count = newSubtables.Count;
                    for (int subtableIndex = 0; subtableIndex < count; subtableIndex++)
                    {
                        LookupRecord[] subtableRecords = newSubtables[subtableIndex].Records;
                        ushort first = subtableRecords[0].GlyphId;
                        ushort last = subtableRecords[subtableRecords.Length - 1].GlyphId;
                        if (first < startGlyph)
                        {
                            startGlyph = first;
                        }
                        if (endGlyph < last)
                        {
                            endGlyph = last;
                        }
                    }
                    block.startGlyph = startGlyph;
                    block.endGlyph = endGlyph;
                    blocks.Add(block);
                    ranges.Clear();
                }
                // Restart from whatever remains. Merged entries were removed, so each pass shrinks
                // the queue by at least one.
                index = pending.Count - 1;
            }
            count = blocks.Count;
            // Location table layout: a 32-bit version, a 32-bit block count, then one 48-byte
            // entry per block written by LookupEntry.Write. Each entry's array offset and array
            // size are left blank and patched below.
            int tableStart = writer.Position;
            TableRecord tableRecord = new TableRecord
            {
                Tag = isColor ? TableTag.Cblc : TableTag.Eblc,
                Offset = tableStart
            };
            // The version value differs between the color and non-color tags; the same value opens
            // the data table.
            writer.WriteInt32(isColor ? 196608 : 131072);
            writer.WriteInt32(count);
            for (int blockIndex = 0; blockIndex < count; blockIndex++)
            {
                LookupBlock block = blocks[blockIndex];
                block.Entry.Write(writer, block);
            }
            // Running offset into the data table where the next subtable's record bytes begin. It
            // starts at 4 because the data table opens with a 4-byte version, and each subtable's
            // Write advances it by the bytes its records will take.
            int dataOffset = 4;
            for (int blockIndex = 0; blockIndex < count; blockIndex++)
            {
                LookupBlock block = blocks[blockIndex];
                // Each block's subtable array has 8 bytes per subtable: first glyph, last glyph
                // and a 32-bit offset from the array start.
                int arrayStart = writer.Position;
                List<LookupSubtable> blockSubtables = block.subtables;
                for (int subtableIndex = 0; subtableIndex < blockSubtables.Count; subtableIndex++)
                {
                    LookupSubtable subtable = blockSubtables[subtableIndex];
                    writer.WriteInt16(subtable.StartGlyph);
                    writer.WriteInt16(subtable.EndGlyph);
                    // Leaves the 32-bit offset slot blank; the next loop fills it once the
                    // subtable header's position is known.
                    writer.Position += 4;
                }
                for (int subtableIndex = 0; subtableIndex < blockSubtables.Count; subtableIndex++)
                {
                    int current = writer.Position;
                    // Seeks back to this subtable's blank slot, records the header's distance from
                    // arrayStart, then returns to continue writing. For example, with arrayStart
                    // 100, subtable 2 has its slot at 100 + 16 + 4 = 120.
                    writer.Position = subtableIndex * 8 + arrayStart + 4;
                    writer.WriteInt32(current - arrayStart);
                    writer.Position = current;
                    // Appends this subtable's header after the array and advances dataOffset.
                    // dataOffset is shared across all blocks, so data offsets keep growing through
                    // the whole data table.
                    blockSubtables[subtableIndex].Write(writer, ref dataOffset);
                }
                int arrayEnd = writer.Position;
                writer.Position = block.offset;
                // Patches the two 32-bit fields LookupEntry.Write skipped: the array's offset from
                // the table start, and the size of the array plus its subtable headers.
                writer.WriteInt32(arrayStart - tableStart);
                writer.WriteInt32(arrayEnd - arrayStart);
                writer.Position = arrayEnd;
            }
            // The location table length includes the padding each subtable's Write adds after its
            // header.
            tableRecord.Length = writer.Position - tableRecord.Offset;
            records.Add(tableRecord);
            tableRecord = new TableRecord
            {
                Tag = isColor ? TableTag.Cbdt : TableTag.Ebdt,
                Offset = writer.Position
            };
            // Data table: the version, then every non-null record of every subtable of every
            // block. The order is exactly the one in which the location pass advanced dataOffset,
            // so the offsets written above line up with these bytes.
            writer.WriteInt32(isColor ? 196608 : 131072);
            for (int blockIndex = 0; blockIndex < count; blockIndex++)
            {
                List<LookupSubtable> blockSubtables = blocks[blockIndex].subtables;
                for (int subtableIndex = 0; subtableIndex < blockSubtables.Count; subtableIndex++)
                {
                    foreach (LookupRecord record in blockSubtables[subtableIndex].Records)
                    {
                        if (record != null)
                        {
                            // Kind emits the record's bytes. Null slots of dense arrays emit
                            // nothing, which matches the zero-length spans written for them.
                            record.Kind(writer);
                        }
                    }
                }
            }
            tableRecord.Length = writer.Position - tableRecord.Offset;
            records.Add(tableRecord);
            // Pads after the data table; its recorded length is taken before the padding.
            writer.PadToFourBytes();
        }

        /// <summary>
        /// Turns ranges from start to start + length into one or more subtables appended to target.
        /// Within that slice the records are sorted by glyph id, have unique ids, and share format,
        /// stride and coverage. group is the slice's last range and supplies the shared values.
        /// </summary>
        private static void BuildSubtables(List<LookupSubtable> target, List<CoverageRange> ranges, CoverageRange group, int start, int length)
        {
            // A record's Format number equals the record kind that CreateRecord dispatched on, so
            // it becomes the new subtable's RecordKind.
            ushort recordKind = (ushort)group.record.Format;
            LookupRecord[] records;
            // Groups with a coverage come from stride-based subtables and stay one subtable:
            // format 2 when the glyph ids are consecutive, format 5 when any id is skipped. For
            // example, ids 10, 11, 12 give format 2 and ids 10, 11, 13 give format 5.
            if (group.coverage != null)
            {
                records = new LookupRecord[length];
                LookupRecord record = ranges[start].record;
                records[0] = record;
                int expectedGlyph = record.GlyphId;
                bool hasGaps = false;
                for (int i = 1; i < length; i++)
                {
                    expectedGlyph++;
                    record = ranges[start + i].record;
                    records[i] = record;
                    if (record.GlyphId != expectedGlyph)
                    {
                        hasGaps = true;
                    }
                }
                LookupSubtable subtable = new LookupSubtable((int)records[0].GlyphId, (int)records[length - 1].GlyphId)
                {
                    Records = records,
                    Coverage = group.coverage,
                    RecordKind = recordKind,
                    Format = hasGaps ? (ushort)5 : (ushort)2,
                    RecordStride = group.sequence
                };
                target.Add(subtable);
                return;
            }
            // Without coverage, the group is measured first: the total record bytes, and gapCount,
            // the number of ids missing between the first and last glyph. For example, ids 10, 11,
            // 14 give a gapCount of 0 + 0 + 2 = 2.
            LookupRecord current = ranges[start].record;
            int gapCount = 0;
            int totalSize = current.ByteSize();
            int lastGlyph = current.GlyphId;
            int firstGlyph = lastGlyph;
            for (int i = 1; i < length; i++)
            {
                current = ranges[start + i].record;
                totalSize += current.ByteSize();
                int glyphId = current.GlyphId;
                gapCount += glyphId - lastGlyph - 1;
                lastGlyph = glyphId;
            }
            // A total below 65536 lets every offset fit the 16-bit fields of formats 3 and 4;
            // otherwise the 32-bit offsets of format 1 are needed.
            bool fitsInt16 = totalSize < 65536;
            // && binds tighter than ||. A dense array is chosen when the data fits 16 bits and
            // records are at least as many as gaps, or when fewer than 6 ids are missing, or when
            // records outnumber gaps more than five to one. gapCount < 6 is tested before the
            // division, so the divisor is never 0. For example, 4 small records over ids 10 to 20
            // have 7 gaps: all three tests fail, since 4 / 7 is 0.
            if (fitsInt16 && length >= gapCount || gapCount < 6 || length / gapCount > 5)
            {
                // The dense array spans firstGlyph to lastGlyph. Slots for missing ids stay null
                // and are written as zero-length spans.
                records = new LookupRecord[lastGlyph - firstGlyph + 1];
                records[0] = ranges[start].record;
                for (int i = 1; i < length; i++)
                {
                    current = ranges[start + i].record;
                    records[current.GlyphId - firstGlyph] = current;
                }
                LookupSubtable subtable = new LookupSubtable(firstGlyph, lastGlyph)
                {
                    Records = records,
                    Format = fitsInt16 ? (ushort)3 : (ushort)1,
                    RecordKind = recordKind
                };
                target.Add(subtable);
                return;
            }
            int copyIndex;
            // Sparse data that fits 16 bits goes into a single format 4 list holding only the
            // present records.
            if (fitsInt16)
            {
                records = new LookupRecord[length];
                records[0] = ranges[start].record;
                for (copyIndex = 1; copyIndex < length; copyIndex++)
                {
                    records[copyIndex] = ranges[start + copyIndex].record;
                }
                LookupSubtable subtable = new LookupSubtable(firstGlyph, lastGlyph)
                {
                    Records = records,
                    Format = 4,
                    RecordKind = recordKind
                };
                target.Add(subtable);
                return;
            }
            // The remaining case has too many gaps and too much data for one 16-bit subtable, so
            // the group is split while it is walked. Small records build up a 16-bit run, format 3
            // or 4, until its bytes would reach 65536. A record of 65536 bytes or more switches
            // wideMode on, and a format 1 run then absorbs nearby records until enough ids are
            // missing.
            List<LookupRecord> pendingRecords = new List<LookupRecord>();
            current = ranges[start].record;
            int glyph = current.GlyphId;
            pendingRecords.Add(current);
            totalSize = current.ByteSize();
            firstGlyph = glyph;
            lastGlyph = glyph;
            gapCount = 0;
            // While wideMode is false, totalSize is the byte sum of pendingRecords and stays below
            // 65536. gapCount counts ids missing inside the open run plus, after the increment,
            // the gap before the current record.
            bool wideMode = totalSize >= 65536;
            for (int rangeIndex = 1; rangeIndex < length; rangeIndex++)
            {
                current = ranges[start + rangeIndex].record;
                int size = current.ByteSize();
                glyph = current.GlyphId;
                int gap = glyph - lastGlyph - 1;
                gapCount += gap;
                if (size < 65536)
                {
                    if (!wideMode)
                    {
                        totalSize += size;
                        // Adding this record would reach 65536, so the pending records are flushed
                        // without it. gapCount - gap is the number of missing ids inside the
                        // pending run. For example, 3 records over ids 10 to 19 have 7 inner gaps;
                        // 3 < 7, so a format 4 list is used instead of a 10-slot array.
                        if (totalSize >= 65536)
                        {
                            int pendingCount = pendingRecords.Count;
                            LookupSubtable subtable = new LookupSubtable(firstGlyph, lastGlyph)
                            {
                                RecordKind = recordKind
                            };
                            if (pendingCount < gapCount - gap)
                            {
                                subtable.Records = pendingRecords.ToArray();
                                subtable.Format = 4;
                            }
                            else
                            {
                                records = new LookupRecord[lastGlyph - firstGlyph + 1];
                                for (int i = 0; i < pendingCount; i++)
                                {
                                    LookupRecord pendingRecord = pendingRecords[i];
                                    records[pendingRecord.GlyphId - firstGlyph] = pendingRecord;
                                }
                                subtable.Records = records;
                                subtable.Format = 3;
                            }
                            target.Add(subtable);
                            pendingRecords.Clear();
                            // The current record opens the next run. It is appended below, with
                            // totalSize and gapCount restarted for it.
                            firstGlyph = glyph;
                            totalSize = size;
                            gapCount = 0;
                        }
                    }
                    else if (gapCount >= 5)
                    {
                        // In wide mode a small record joins the format 1 run until the ids missing
                        // since the last large record reach 5. Then the wide run, without this
                        // record, is flushed as a dense format 1 array, and a 16-bit run starts
                        // with this record.
                        int pendingCount = pendingRecords.Count;
                        records = new LookupRecord[lastGlyph - firstGlyph + 1];
                        for (int i = 0; i < pendingCount; i++)
                        {
                            LookupRecord pendingRecord = pendingRecords[i];
                            records[pendingRecord.GlyphId - firstGlyph] = pendingRecord;
                        }
                        LookupSubtable subtable = new LookupSubtable(firstGlyph, lastGlyph)
                        {
                            Records = records,
                            Format = 1,
                            RecordKind = recordKind
                        };
                        target.Add(subtable);
                        pendingRecords.Clear();
                        firstGlyph = glyph;
                        totalSize = size;
                        gapCount = 0;
                        wideMode = false;
                    }
                    // Every small-record path ends by appending the record, so it belongs to
                    // whichever run is open at that point.
                    lastGlyph = glyph;
                    pendingRecords.Add(current);
                    continue;
                }
                // A record of 65536 bytes or more cannot share a 16-bit subtable. The open run is
                // closed first if at least six ids are missing right before this record, or if a
                // 16-bit run already has five or more missing ids. Otherwise the pending records
                // are carried into the wide run. For example, lastGlyph 20 and glyph 27 give 27 -
                // 20 = 7, so the run is closed.
                if (glyph - lastGlyph >= 7 || (!wideMode && gapCount >= 5))
                {
                    int pendingCount = pendingRecords.Count;
                    LookupSubtable subtable = new LookupSubtable(firstGlyph, lastGlyph)
                    {
                        RecordKind = recordKind
                    };
                    // A wide run is always written dense as format 1. A 16-bit run uses format 4
                    // only when its records are fewer than its inner gaps.
                    if (!wideMode && pendingCount < gapCount - gap)
                    {
                        subtable.Records = pendingRecords.ToArray();
                        subtable.Format = 4;
                    }
                    else
                    {
                        records = new LookupRecord[lastGlyph - firstGlyph + 1];
                        for (int i = 0; i < pendingCount; i++)
                        {
                            LookupRecord pendingRecord = pendingRecords[i];
                            records[pendingRecord.GlyphId - firstGlyph] = pendingRecord;
                        }
                        subtable.Records = records;
                        subtable.Format = wideMode ? (ushort)1 : (ushort)3;
                    }
                    target.Add(subtable);
                    pendingRecords.Clear();
                    // totalSize is not reset here. It is read again only after the walk returns to
                    // 16-bit mode, and that branch reassigns it.
                    firstGlyph = glyph;
                }
                // After a large record, gap counting restarts so the wide run measures only the
                // ids missing since that record.
                gapCount = 0;
                lastGlyph = glyph;
                pendingRecords.Add(current);
                wideMode = true;
            }
            // The last open run is always flushed. gapCount now holds exactly that run's inner
            // gaps, so no gap needs subtracting.
            length = pendingRecords.Count;
            {
                LookupSubtable subtable = new LookupSubtable(firstGlyph, lastGlyph)
                {
                    RecordKind = recordKind
                };
                if (!wideMode && length < gapCount)
                {
                    subtable.Records = pendingRecords.ToArray();
                    subtable.Format = 4;
                }
                else
                {
                    records = new LookupRecord[lastGlyph - firstGlyph + 1];
                    for (int i = 0; i < length; i++)
                    {
                        current = pendingRecords[i];
                        records[current.GlyphId - firstGlyph] = current;
                    }
                    subtable.Records = records;
                    subtable.Format = wideMode ? (ushort)1 : (ushort)3;
                }
                target.Add(subtable);
            }
        }

        /// <summary>
        /// Writes this table pair restricted to the ids in glyphs; a null set keeps every non-null
        /// record, as CollectSubtables shows. Entries left without any subtable are dropped. If
        /// none remain, nothing is written, records is untouched and false is returned. Otherwise
        /// the layout matches WriteLookups, except that kept entries reuse their original coverage
        /// and classDef and get a recomputed glyph range.
        /// </summary>
        internal bool WriteSubset(FontWriter writer, List<TableRecord> records, System.Collections.Generic.HashSet<ushort> glyphs)
        {
            int count = this.entries.Length;
            List<LookupBlock> blocks = new List<LookupBlock>(count);
            for (int entryIndex = 0; entryIndex < count; entryIndex++)
            {
                LookupEntry entry = this.entries[entryIndex];
                int subtableCount = entry.Subtables.Length;
                List<LookupSubtable> subtables = new List<LookupSubtable>(subtableCount);
                for (int subtableIndex = 0; subtableIndex < subtableCount; subtableIndex++)
                {
                    // CollectSubtables may add nothing, this subtable itself, or one or more
                    // trimmed copies.
                    entry.Subtables[subtableIndex].CollectSubtables(subtables, glyphs);
                }
                subtableCount = subtables.Count;
                if (subtableCount > 0)
                {
                    LookupBlock block = new LookupBlock
                    {
                        Entry = entry,
                        subtables = subtables
                    };
                    // The range is computed over the kept subtables only. Each kept subtable
                    // starts and ends with a non-null record, because CollectSubtables builds
                    // arrays from present records or keeps a subtable only when it has no null
                    // slot.
                    ushort startGlyph = 65535, endGlyph = 0;
                    for (int subtableIndex = 0; subtableIndex < subtableCount; subtableIndex++)
                    {
                        LookupRecord[] subtableRecords = subtables[subtableIndex].Records;
                        ushort first = subtableRecords[0].GlyphId;
                        ushort last = subtableRecords[subtableRecords.Length - 1].GlyphId;
                        if (first < startGlyph)
                        {
                            startGlyph = first;
                        }
                        if (endGlyph < last)
                        {
                            endGlyph = last;
                        }
                    }
                    block.startGlyph = startGlyph;
                    block.endGlyph = endGlyph;
                    blocks.Add(block);
                }
            }
            count = blocks.Count;
            if (count == 0)
            {
                return false;
            }
            int tableStart = writer.Position;
            TableRecord tableRecord = new TableRecord
            {
                Tag = this.isColor ? TableTag.Cblc : TableTag.Eblc,
                Offset = tableStart
            };
            writer.WriteInt32(this.isColor ? 196608 : 131072);
            writer.WriteInt32(count);
            for (int blockIndex = 0; blockIndex < count; blockIndex++)
            {
                LookupBlock block = blocks[blockIndex];
                block.Entry.Write(writer, block);
            }
            // dataOffset again starts just past the data table's 4-byte version and grows across
            // all blocks.
            int dataOffset = 4;
            for (int blockIndex = 0; blockIndex < count; blockIndex++)
            {
                LookupBlock block = blocks[blockIndex];
                int arrayStart = writer.Position;
                List<LookupSubtable> blockSubtables = block.subtables;
                for (int subtableIndex = 0; subtableIndex < blockSubtables.Count; subtableIndex++)
                {
                    LookupSubtable subtable = blockSubtables[subtableIndex];
                    writer.WriteInt16(subtable.StartGlyph);
                    writer.WriteInt16(subtable.EndGlyph);
                    writer.Position += 4;
                }
                for (int subtableIndex = 0; subtableIndex < blockSubtables.Count; subtableIndex++)
                {
                    int current = writer.Position;
                    writer.Position = subtableIndex * 8 + arrayStart + 4;
                    writer.WriteInt32(current - arrayStart);
                    writer.Position = current;
                    blockSubtables[subtableIndex].Write(writer, ref dataOffset);
                }
                int arrayEnd = writer.Position;
                // block.offset was set by LookupEntry.Write to the start of the block's 48-byte
                // entry, whose first two fields receive the array offset and size.
                writer.Position = block.offset;
                writer.WriteInt32(arrayStart - tableStart);
                writer.WriteInt32(arrayEnd - arrayStart);
                writer.Position = arrayEnd;
            }
            tableRecord.Length = writer.Position - tableRecord.Offset;
            records.Add(tableRecord);
            tableRecord = new TableRecord
            {
                Tag = this.isColor ? TableTag.Cbdt : TableTag.Ebdt,
                Offset = writer.Position
            };
            // Records are emitted in the same block, subtable and record order used to advance
            // dataOffset above.
            writer.WriteInt32(this.isColor ? 196608 : 131072);
            for (int blockIndex = 0; blockIndex < count; blockIndex++)
            {
                List<LookupSubtable> blockSubtables = blocks[blockIndex].subtables;
                for (int subtableIndex = 0; subtableIndex < blockSubtables.Count; subtableIndex++)
                {
                    foreach (LookupRecord record in blockSubtables[subtableIndex].Records)
                    {
                        if (record != null)
                        {
                            record.Kind(writer);
                        }
                    }
                }
            }
            tableRecord.Length = writer.Position - tableRecord.Offset;
            records.Add(tableRecord);
            writer.PadToFourBytes();
            return true;
        }

        public LookupEntry[] Entries
        {
            get
            {
                return this.entries;
            }
        }

        /// <summary>
        /// Adds to glyphs every glyph named in the Anchors of a record whose own glyph is already
        /// in the set; only Type8Record and Type9Record return anchors. Each entry is rescanned
        /// until a full pass adds nothing, so anchors of newly added glyphs within that entry are
        /// followed too. Entries are handled one after another in table order.
        /// </summary>
        internal void ExpandClosure(System.Collections.Generic.HashSet<ushort> glyphs)
        {
            foreach (LookupEntry entry in this.entries)
            {
                LookupSubtable[] subtables = entry.Subtables;
                int count = subtables.Length;
                bool changed;
                do
                {
                    // changed records whether any HashSet.Add in this pass inserted a new glyph.
                    changed = false;
                    for (int subtableIndex = 0; subtableIndex < count; subtableIndex++)
                    {
                        foreach (LookupRecord record in subtables[subtableIndex].Records)
                        {
                            if (record != null)
                            {
                                GlyphAdjustment[] anchors = record.Anchors;
                                if (anchors != null && glyphs.Contains(record.GlyphId))
                                {
                                    for (int anchorIndex = 0; anchorIndex < anchors.Length; anchorIndex++)
                                    {
                                        changed |= glyphs.Add(anchors[anchorIndex].Glyph);
                                    }
                                }
                            }
                        }
                    }
                } while (changed);
            }
        }

        /// <summary>
        /// Pairs an entry with the subtables to write for it and the glyph range computed from
        /// them. offset is set by LookupEntry.Write to the writer position of the entry, so the
        /// entry's array offset and size can be patched afterwards.
        /// </summary>
        internal class LookupBlock
        {
            internal LookupEntry Entry;
            internal List<LookupSubtable> subtables;
            internal ushort startGlyph;
            internal ushort endGlyph;
            internal int offset;
            public LookupBlock()
            {
            }
        }

        /// <summary>
        /// Orders records by ascending glyph id. Both ids are promoted to int before subtracting,
        /// so the result lies between -65535 and 65535 without overflow.
        /// </summary>
        internal class GlyphRecordComparer : IComparer<LookupRecord>
        {
            public int Compare(LookupRecord x, LookupRecord y)
            {
                return (int)(x.GlyphId - y.GlyphId);
            }

            public GlyphRecordComparer()
            {
            }
        }

        /// <summary>
        /// One record together with the coverage and stride (sequence) of the subtable it came
        /// from; sequence is -1 for subtables without a stride.
        /// </summary>
        internal class CoverageRange
        {
            internal OpenTypeTags.AdjustmentRecord coverage;
            internal LookupRecord record;
            internal int sequence;
            internal CoverageRange(OpenTypeTags.AdjustmentRecord coverage, LookupRecord record, int sequence)
            {
                this.coverage = coverage;
                this.record = record;
                this.sequence = sequence;
            }
        }

        /// <summary>
        /// Orders by record format, then stride, then coverage through AdjustmentRecord.Compare,
        /// then glyph id. The first three keys define the groups WriteLookups hands to
        /// BuildSubtables.
        /// </summary>
        internal class CoverageRangeComparer : IComparer<CoverageRange>
        {
            public int Compare(CoverageRange x, CoverageRange y)
            {
                int result = x.record.Format - y.record.Format;
                if (result != 0)
                {
                    return result;
                }
                result = x.sequence - y.sequence;
                if (result != 0)
                {
                    return result;
                }
                result = OpenTypeTags.AdjustmentRecord.Compare(x.coverage, y.coverage);
                if (result != 0)
                {
                    return result;
                }
                return (int)(x.record.GlyphId - y.record.GlyphId);
            }

            public CoverageRangeComparer()
            {
            }
        }

        /// <summary>
        /// One 48-byte location entry: a 16-byte head, two 12-byte records, a 16-bit glyph range
        /// and four single bytes. In the head, offset 0 holds the subtable array offset and offset
        /// 8 the subtable count. Offset 4 receives the array size when written and is not read, and
        /// offset 12 is written as 0.
        /// </summary>
        internal class LookupEntry
        {
            private readonly LookupSubtable[] subtables;
            private readonly OpenTypeTags.ExtendedAdjustmentRecord coverage;
            private readonly OpenTypeTags.ExtendedAdjustmentRecord classDef;
            private readonly ushort startGlyph;
            private readonly ushort endGlyph;
            private readonly byte weight;
            private readonly byte depth;
            private readonly byte lookupClass;
            private readonly sbyte priority;

            /// <summary>
            /// Reads the entry at entry and advances the pointer by 48 bytes. The array offset is
            /// relative to the table start. For example, arrayOffset 0x100 with 3 subtables reads
            /// three 8-byte elements at table + 0x100.
            /// </summary>
            internal unsafe LookupEntry(ref byte* entry, byte* table, byte* data)
            {
                int arrayOffset = BigEndian.ReadInt32(entry);
                int subtableCount = BigEndian.ReadInt32(entry + 8);
                this.subtables = LookupEntry.ReadSubtables(table + arrayOffset, data, subtableCount);
                entry += 16;
                this.coverage = new OpenTypeTags.ExtendedAdjustmentRecord(entry);
                entry += 12;
                this.classDef = new OpenTypeTags.ExtendedAdjustmentRecord(entry);
                entry += 12;
                // The stored glyph range is read, but both writers emit the range held by the
                // block instead.
                this.startGlyph = BigEndian.ReadUInt16BigEndian(entry);
                this.endGlyph = BigEndian.ReadUInt16BigEndian(entry + 2);
                this.weight = entry[4];
                this.depth = entry[5];
                this.lookupClass = entry[6];
                // priority is the only signed byte; the byte is reinterpreted as sbyte.
                this.priority = *(sbyte*)(entry + 7);
                entry += 8;
            }

            /// <summary>
            /// Builds a merged entry for WriteLookups. Its subtables stay null, so it is only
            /// written through a LookupBlock that supplies them.
            /// </summary>
            internal LookupEntry(OpenTypeTags.ExtendedAdjustmentRecord coverage, OpenTypeTags.ExtendedAdjustmentRecord classDef, int weight, int depth, int lookupClass, int priority)
            {
                this.coverage = coverage;
                this.classDef = classDef;
                this.weight = (byte)weight;
                this.depth = (byte)depth;
                this.lookupClass = (byte)lookupClass;
                this.priority = (sbyte)priority;
            }

            /// <summary>
            /// Writes the entry in the layout the constructor reads. The subtable count and glyph
            /// range come from the block, so an entry can be written with a filtered subtable list.
            /// The first 8 bytes are skipped for the caller to patch, and the field after the count
            /// is written as 0.
            /// </summary>
            internal void Write(FontWriter writer, LookupBlock block)
            {
                block.offset = writer.Position;
                writer.Position += 8;
                writer.WriteInt32(block.subtables.Count);
                writer.WriteInt32(0);
                this.coverage.Write(writer);
                this.classDef.Write(writer);
                writer.WriteUInt16(block.startGlyph);
                writer.WriteUInt16(block.endGlyph);
                writer.WriteByte(this.weight);
                writer.WriteByte(this.depth);
                writer.WriteByte(this.lookupClass);
                writer.WriteSByte(this.priority);
            }

            public int Weight
            {
                get
                {
                    return (int)this.weight;
                }
            }

            public int Depth
            {
                get
                {
                    return (int)this.depth;
                }
            }

            public int LookupClass
            {
                get
                {
                    return (int)this.lookupClass;
                }
            }

            public int Priority
            {
                get
                {
                    return (int)this.priority;
                }
            }

            public LookupSubtable[] Subtables
            {
                get
                {
                    return this.subtables;
                }
            }

            public OpenTypeTags.ExtendedAdjustmentRecord Coverage
            {
                get
                {
                    return this.coverage;
                }
            }

            public OpenTypeTags.ExtendedAdjustmentRecord ClassDef
            {
                get
                {
                    return this.classDef;
                }
            }

            /// <summary>
            /// Each 8-byte element holds a first glyph, a last glyph and a 32-bit offset from the
            /// array start to that subtable's header.
            /// </summary>
            private unsafe static LookupSubtable[] ReadSubtables(byte* array, byte* data, int count)
            {
                byte* arrayStart = array;
                LookupSubtable[] result = new LookupSubtable[count];
                for (int index = 0; index < count; index++)
                {
                    int firstGlyph = BigEndian.ReadUInt16AsInt32(array);
                    int lastGlyph = BigEndian.ReadUInt16AsInt32(array + 2);
                    result[index] = new LookupSubtable(arrayStart + BigEndian.ReadInt32(array + 4), data, firstGlyph, lastGlyph);
                    array += 8;
                }
                return result;
            }
        }

        /// <summary>
        /// One subtable: an inclusive glyph range, a format from 1 to 5 that decides how records
        /// are indexed, the record kind shared by its records, and a stride and coverage for
        /// formats 2 and 5. Formats 1 and 3 hold a dense array with null for glyphs without data.
        /// Formats 2, 4 and 5 hold only present records.
        /// </summary>
        internal class LookupSubtable
        {
            private LookupRecord[] records;

            private OpenTypeTags.AdjustmentRecord coverage;

            private readonly int startGlyph;

            private readonly int endGlyph;

            private ushort format;

            private ushort recordKind;

            /// <summary>
            /// -1 marks a subtable without a fixed stride; WriteLookups copies it into
            /// CoverageRange.sequence.
            /// </summary>
            private int recordStride = -1;

            internal LookupSubtable(int startGlyph, int endGlyph)
            {
                this.startGlyph = startGlyph;
                this.endGlyph = endGlyph;
            }

            /// <summary>
            /// Reads the subtable header at subtable; its first 16-bit field picks the format.
            /// Formats 1 to 3 have one slot per glyph from firstGlyph to lastGlyph, while formats 4
            /// and 5 carry their own glyph count. Any other format is passed to
            /// ErrorThrower.ThrowErrorInt04; if that returns, records stays null, which
            /// CollectSubtables treats as empty.
            /// </summary>
            internal unsafe LookupSubtable(byte* subtable, byte* data, int firstGlyph, int lastGlyph) : this(firstGlyph, lastGlyph)
            {
                this.format = BigEndian.ReadUInt16BigEndian(subtable);
                int glyphCount = lastGlyph - firstGlyph + 1;
                switch (this.format)
                {
                    case 1:
                        this.ReadFormat1(subtable, data, firstGlyph, glyphCount);
                        return;
                    case 2:
                        this.ReadFormat2(subtable, data, firstGlyph, glyphCount);
                        return;
                    case 3:
                        this.ReadFormat3(subtable, data, firstGlyph, glyphCount);
                        return;
                    case 4:
                        this.ReadFormat4(subtable, data);
                        return;
                    case 5:
                        this.ReadFormat5(subtable, data);
                        return;
                    default:
                        ErrorThrower.ThrowErrorInt04((int)this.format);
                        return;
                }
            }

            /// <summary>
            /// Writes an 8-byte header: format, record kind and dataOffset, the data-table position
            /// of this subtable's first record byte. Then it writes the format's body, which
            /// advances dataOffset by the bytes its records occupy. Padding keeps the next subtable
            /// header on a 4-byte boundary.
            /// </summary>
            internal void Write(FontWriter writer, ref int dataOffset)
            {
                writer.WriteUInt16(this.format);
                writer.WriteUInt16(this.recordKind);
                writer.WriteInt32(dataOffset);
                switch (this.format)
                {
                    case 1:
                        this.WriteFormat1(writer, ref dataOffset);
                        break;
                    case 2:
                        this.WriteFormat2(writer, ref dataOffset);
                        break;
                    case 3:
                        this.WriteFormat3(writer, ref dataOffset);
                        break;
                    case 4:
                        this.WriteFormat4(writer, ref dataOffset);
                        break;
                    case 5:
                        this.WriteFormat5(writer, ref dataOffset);
                        break;
                }
                writer.PadToFourBytes();
            }

            public int StartGlyph
            {
                get
                {
                    return this.startGlyph;
                }
            }

            public int EndGlyph
            {
                get
                {
                    return this.endGlyph;
                }
            }

            public LookupRecord[] Records
            {
                get
                {
                    return this.records;
                }
                set
                {
                    this.records = value;
                }
            }

            public OpenTypeTags.AdjustmentRecord Coverage
            {
                get
                {
                    return this.coverage;
                }
                set
                {
                    this.coverage = value;
                }
            }

            internal ushort Format
            {
                get
                {
                    return this.format;
                }
                set
                {
                    this.format = value;
                }
            }

            internal ushort RecordKind
            {
                get
                {
                    return this.recordKind;
                }
                set
                {
                    this.recordKind = value;
                }
            }

            internal int RecordStride
            {
                get
                {
                    return this.recordStride;
                }
                set
                {
                    this.recordStride = value;
                }
            }

            /// <summary>
            /// Adds to target the part of this subtable whose records are non-null and, when glyphs
            /// is not null, whose ids are in glyphs. hasGaps is set only when a kept record follows
            /// a dropped or null slot after the first kept record, so leading and trailing drops do
            /// not count as gaps.
            /// </summary>
            internal void CollectSubtables(List<LookupSubtable> target, System.Collections.Generic.HashSet<ushort> glyphs)
            {
                if (this.records == null)
                {
                    return;
                }
                System.Collections.Generic.List<LookupRecord> list = null;
                bool hasGaps = false;
                bool skipped = false;
                for (int i = 0; i < this.records.Length; i++)
                {
                    LookupRecord record = this.records[i];
                    if (record != null && (glyphs == null || glyphs.Contains(record.GlyphId)))
                    {
                        if (list == null)
                        {
                            list = new System.Collections.Generic.List<LookupRecord>();
                        }
                        else if (skipped)
                        {
                            hasGaps = true;
                        }
                        list.Add(record);
                    }
                    else if (list != null)
                    {
                        skipped = true;
                    }
                }
                if (list == null)
                {
                    return;
                }
                int count = list.Count;
                // Nothing was dropped and there are no null slots, so the subtable itself is added
                // to target, shared rather than rebuilt.
                if (count == this.records.Length)
                {
                    target.Add(this);
                    return;
                }
                ushort currentFormat = this.format;
                // Formats 2, 4 and 5 fit any subset in one subtable. Format 2 cannot skip ids, so
                // with gaps it becomes format 5, which lists them; formats 4 and 5 list ids
                // already. Without gaps, a dense format simply shrinks to the kept range: format 3
                // over ids 5 to 8 with glyphs {6, 7} becomes format 3 over 6 to 7.
                if (!hasGaps || currentFormat == 2 || currentFormat == 4 || currentFormat == 5)
                {
                    int firstGlyph = list[0].GlyphId;
                    int lastGlyph = list[count - 1].GlyphId;
                    LookupSubtable item = new LookupSubtable(firstGlyph, lastGlyph)
                    {
                        records = list.ToArray(),
                        coverage = this.coverage,
                        format = ((!hasGaps || currentFormat != 2) ? currentFormat : (ushort)5),
                        recordKind = this.recordKind,
                        recordStride = this.recordStride
                    };
                    target.Add(item);
                    return;
                }
                // Only dense formats with gaps reach here. The kept records are split into runs of
                // consecutive ids, each becoming a subtable of the original format. For example,
                // kept ids 5, 6, 9 give runs [5, 6] and [9].
                System.Collections.Generic.List<int> runStarts = new System.Collections.Generic.List<int>
                {
                    0
                };
                for (int j = 1; j < count; j++)
                {
                    if (list[j].GlyphId - 1 != list[j - 1].GlyphId)
                    {
                        runStarts.Add(j);
                    }
                }
                runStarts.Add(count);
                int runCount = runStarts.Count - 1;
                for (int k = 0; k < runCount; k++)
                {
                    int runLength = runStarts[k + 1] - runStarts[k];
                    LookupRecord[] array = new LookupRecord[runLength];
                    list.CopyTo(runStarts[k], array, 0, runLength);
                    int firstGlyph = array[0].GlyphId;
                    int lastGlyph = array[runLength - 1].GlyphId;
                    LookupSubtable item = new LookupSubtable(firstGlyph, lastGlyph)
                    {
                        records = array,
                        format = currentFormat,
                        recordKind = this.recordKind
                    };
                    target.Add(item);
                }
            }

            /// <summary>
            /// Header: record kind at 2 and image offset at 4, then glyphCount + 1 32-bit offsets
            /// from 8, each relative to the image offset. A glyph gets a record only when its end
            /// offset exceeds its start. For example, offsets 0, 10, 10, 25 give glyph 0 ten bytes,
            /// glyph 1 none (null) and glyph 2 fifteen bytes.
            /// </summary>
            private unsafe void ReadFormat1(byte* subtable, byte* data, int firstGlyph, int glyphCount)
            {
                this.recordKind = BigEndian.ReadUInt16BigEndian(subtable + 2);
                int imageOffset = BigEndian.ReadInt32(subtable + 4);
                int nextOffset = BigEndian.ReadInt32(subtable + 8);
                this.records = new LookupRecord[glyphCount];
                subtable += 12;
                data += imageOffset;
                for (int i = 0; i < glyphCount; i++)
                {
                    int currentOffset = nextOffset;
                    nextOffset = BigEndian.ReadInt32(subtable);
                    if (nextOffset > currentOffset)
                    {
                        this.records[i] = this.CreateRecord(data + currentOffset, nextOffset - currentOffset, firstGlyph + i);
                    }
                    subtable += 4;
                }
            }

            /// <summary>
            /// Writes count + 1 32-bit offsets relative to this subtable's start in the data table.
            /// A null record adds no bytes, so its start and end offsets are equal, as ReadFormat1
            /// expects.
            /// </summary>
            private void WriteFormat1(FontWriter writer, ref int dataOffset)
            {
                int count = this.records.Length;
                int baseOffset = dataOffset;
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt32(dataOffset - baseOffset);
                    LookupRecord record = this.records[i];
                    if (record != null)
                    {
                        dataOffset += record.ByteSize();
                    }
                }
                writer.WriteInt32(dataOffset - baseOffset);
            }

            /// <summary>
            /// Every glyph in the range gets a record of exactly recordStride bytes, taken back to
            /// back from the image offset; coverage is read from offset 12.
            /// </summary>
            private unsafe void ReadFormat2(byte* subtable, byte* data, int firstGlyph, int glyphCount)
            {
                this.recordKind = BigEndian.ReadUInt16BigEndian(subtable + 2);
                int imageOffset = BigEndian.ReadInt32(subtable + 4);
                this.recordStride = BigEndian.ReadInt32(subtable + 8);
                this.coverage = new OpenTypeTags.AdjustmentRecord(subtable + 12);
                subtable = data + imageOffset;
                this.records = new LookupRecord[glyphCount];
                for (int i = 0; i < glyphCount; i++)
                {
                    this.records[i] = this.CreateRecord(subtable, this.recordStride, firstGlyph + i);
                    subtable += this.recordStride;
                }
            }

            /// <summary>
            /// No per-glyph offsets are written. dataOffset advances by stride times record count,
            /// which matches the bytes emitted only when every record's ByteSize equals the stride.
            /// </summary>
            private void WriteFormat2(FontWriter writer, ref int dataOffset)
            {
                writer.WriteInt32(this.recordStride);
                this.coverage.Write(writer);
                dataOffset += this.recordStride * this.records.Length;
            }

            /// <summary>
            /// Same scheme as format 1 but with 16-bit offsets, the first at 8 and the rest from
            /// 10, so the subtable's record bytes must total less than 65536.
            /// </summary>
            private unsafe void ReadFormat3(byte* subtable, byte* data, int firstGlyph, int glyphCount)
            {
                this.recordKind = BigEndian.ReadUInt16BigEndian(subtable + 2);
                int imageOffset = BigEndian.ReadInt32(subtable + 4);
                int nextOffset = BigEndian.ReadUInt16AsInt32(subtable + 8);
                this.records = new LookupRecord[glyphCount];
                subtable += 10;
                data += imageOffset;
                for (int i = 0; i < glyphCount; i++)
                {
                    int currentOffset = nextOffset;
                    nextOffset = BigEndian.ReadUInt16AsInt32(subtable);
                    if (nextOffset > currentOffset)
                    {
                        this.records[i] = this.CreateRecord(data + currentOffset, nextOffset - currentOffset, firstGlyph + i);
                    }
                    subtable += 2;
                }
            }

            /// <summary>
            /// Same as WriteFormat1 with 16-bit offsets. BuildSubtables chooses format 3 only when
            /// the records' total size is below 65536.
            /// </summary>
            private void WriteFormat3(FontWriter writer, ref int dataOffset)
            {
                int count = this.records.Length;
                int baseOffset = dataOffset;
                for (int i = 0; i < count; i++)
                {
                    writer.WriteInt16(dataOffset - baseOffset);
                    LookupRecord record = this.records[i];
                    if (record != null)
                    {
                        dataOffset += record.ByteSize();
                    }
                }
                writer.WriteInt16(dataOffset - baseOffset);
            }

            /// <summary>
            /// Header: record kind, image offset, a 32-bit glyph count at 8, then glyphCount + 1
            /// pairs of a 16-bit glyph id and a 16-bit offset from 12. Each pass uses the id of
            /// pair i and reads the offset of pair i + 1 as the end, so the last pair supplies only
            /// the final end offset.
            /// </summary>
            private unsafe void ReadFormat4(byte* subtable, byte* data)
            {
                this.recordKind = BigEndian.ReadUInt16BigEndian(subtable + 2);
                int imageOffset = BigEndian.ReadInt32(subtable + 4);
                int glyphCount = BigEndian.ReadInt32(subtable + 8);
                int glyphId = BigEndian.ReadUInt16AsInt32(subtable + 12);
                int nextOffset = BigEndian.ReadUInt16AsInt32(subtable + 14);
                LookupRecord[] found = new LookupRecord[glyphCount];
                subtable += 16;
                data += imageOffset;
                int foundCount = 0;
                for (int i = 0; i < glyphCount; i++)
                {
                    int currentOffset = nextOffset;
                    nextOffset = BigEndian.ReadUInt16AsInt32(subtable + 2);
                    if (nextOffset > currentOffset)
                    {
                        found[foundCount] = this.CreateRecord(data + currentOffset, nextOffset - currentOffset, glyphId);
                        foundCount++;
                    }
                    // Moves to the next pair's glyph id after the current pair's record has been
                    // built.
                    glyphId = BigEndian.ReadUInt16AsInt32(subtable);
                    subtable += 4;
                }
                // Zero-length pairs were dropped, so the array is shrunk to the records actually
                // found.
                if (foundCount < glyphCount)
                {
                    LookupRecord[] shrunk = new LookupRecord[foundCount];
                    for (int j = 0; j < foundCount; j++)
                    {
                        shrunk[j] = found[j];
                    }
                    found = shrunk;
                }
                if (foundCount > 1)
                {
                    // Sorting by glyph id lets later code take the first and last records as the
                    // subtable's range.
                    System.Array.Sort<LookupRecord>(found, 0, foundCount, new GlyphRecordComparer());
                }
                this.records = found;
            }

            /// <summary>
            /// Writes the count, one (glyph id, offset) pair per record, and a closing pair with id
            /// 0 carrying the end offset so ReadFormat4 can size the last record. Every record must
            /// be non-null here.
            /// </summary>
            private void WriteFormat4(FontWriter writer, ref int dataOffset)
            {
                int count = this.records.Length;
                writer.WriteInt32(count);
                int baseOffset = dataOffset;
                for (int i = 0; i < count; i++)
                {
                    LookupRecord record = this.records[i];
                    writer.WriteInt16((int)record.GlyphId);
                    writer.WriteInt16(dataOffset - baseOffset);
                    dataOffset += record.ByteSize();
                }
                writer.WriteInt16(0);
                writer.WriteInt16(dataOffset - baseOffset);
            }

            /// <summary>
            /// Header: record kind, image offset, stride at 8, coverage at 12, glyph count at 20
            /// and 16-bit glyph ids from 24. Records are stride-sized chunks taken back to back in
            /// list order, one per listed id.
            /// </summary>
            private unsafe void ReadFormat5(byte* subtable, byte* data)
            {
                this.recordKind = BigEndian.ReadUInt16BigEndian(subtable + 2);
                int imageOffset = BigEndian.ReadInt32(subtable + 4);
                this.recordStride = BigEndian.ReadInt32(subtable + 8);
                subtable += 12;
                this.coverage = new OpenTypeTags.AdjustmentRecord(subtable);
                subtable += 8;
                int glyphCount = BigEndian.ReadInt32(subtable);
                this.records = new LookupRecord[glyphCount];
                subtable += 4;
                data += imageOffset;
                for (int i = 0; i < glyphCount; i++)
                {
                    int glyphId = BigEndian.ReadUInt16AsInt32(subtable);
                    this.records[i] = this.CreateRecord(data, this.recordStride, glyphId);
                    data += this.recordStride;
                    subtable += 2;
                }
            }

            /// <summary>
            /// Writes stride, coverage, count and ids. As in format 2, dataOffset assumes each
            /// record writes exactly stride bytes.
            /// </summary>
            private void WriteFormat5(FontWriter writer, ref int dataOffset)
            {
                writer.WriteInt32(this.recordStride);
                this.coverage.Write(writer);
                LookupRecord[] array = this.records;
                int count = array.Length;
                writer.WriteInt32(count);
                for (int i = 0; i < count; i++)
                {
                    writer.WriteUInt16(this.records[i].GlyphId);
                }
                dataOffset += this.recordStride * count;
            }

            /// <summary>
            /// Builds the record type chosen by this subtable's record kind from the bytes at data.
            /// Kinds 1, 2, 5, 6 and 7 use the span length given by the caller, while kinds 8, 9,
            /// 17, 18 and 19 read their size from the data and ignore length. Unknown kinds go to
            /// ErrorThrower.ThrowErrorInt03; if that returns, a plain LookupRecord of zero size is
            /// used.
            /// </summary>
            private unsafe LookupRecord CreateRecord(byte* data, int length, int glyphId)
            {
                LookupRecord record;
                switch (this.recordKind)
                {
                    case 1:
                        record = new Type1Record(glyphId, data, length);
                        break;
                    case 2:
                        record = new Type2Record(glyphId, data, length);
                        break;
                    case 5:
                        record = new Type5Record(glyphId, data, length);
                        break;
                    case 6:
                        record = new Type6Record(glyphId, data, length);
                        break;
                    case 7:
                        record = new Type7Record(glyphId, data, length);
                        break;
                    case 8:
                        record = new Type8Record(glyphId, data);
                        break;
                    case 9:
                        record = new Type9Record(glyphId, data);
                        break;
                    case 17:
                        record = new Type17Record(glyphId, data);
                        break;
                    case 18:
                        record = new Type18Record(glyphId, data);
                        break;
                    case 19:
                        record = new Type19Record(glyphId, data);
                        break;
                    default:
                        ErrorThrower.ThrowErrorInt03((int)this.recordKind);
                        record = new LookupRecord(glyphId);
                        break;
                }
                return record;
            }
        }

        /// <summary>
        /// Base record: a glyph id plus defaults that write nothing and measure zero bytes.
        /// Subclasses must keep ByteSize equal to the bytes Kind writes, because the writers
        /// compute data-table offsets from ByteSize and emit the bytes with Kind.
        /// </summary>
        internal class LookupRecord
        {
            private readonly ushort glyphId;
            internal LookupRecord(int glyphId)
            {
                // The id is truncated to 16 bits.
                this.glyphId = (ushort)glyphId;
            }
            internal virtual int ByteSize()
            {
                return 0;
            }
            internal virtual void Kind(FontWriter writer)
            {
            }
            public ushort GlyphId
            {
                get
                {
                    return this.glyphId;
                }
            }
            public virtual int Format
            {
                get
                {
                    return 0;
                }
            }
            public virtual byte[] Bytes
            {
                get
                {
                    return null;
                }
            }
            public virtual OpenTypeTags.ShortAdjustmentRecord Header
            {
                get
                {
                    return null;
                }
            }
            public virtual OpenTypeTags.AdjustmentRecord Coverage
            {
                get
                {
                    return null;
                }
            }
            public virtual GlyphAdjustment[] Anchors
            {
                get
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A 5-byte ShortAdjustmentRecord header followed by the rest of the span copied as is.
        /// ByteSize adds the header back, so it equals the span length read.
        /// </summary>
        internal class Type1Record : LookupRecord
        {
            private readonly OpenTypeTags.ShortAdjustmentRecord header;
            private readonly byte[] bytes;
            internal unsafe Type1Record(int glyphId, byte* data, int length) : base(glyphId)
            {
                this.header = new OpenTypeTags.ShortAdjustmentRecord(data);
                data += 5;
                length -= 5;
                this.bytes = CoreUtilities.CopyToNewArray(data, length);
            }
            internal override int ByteSize()
            {
                return 5 + this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                this.header.Write(writer);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 1;
                }
            }
            public override OpenTypeTags.ShortAdjustmentRecord Header
            {
                get
                {
                    return this.header;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// Same layout as Type1Record, a 5-byte header and the remaining bytes; only Format
        /// differs.
        /// </summary>
        internal class Type2Record : LookupRecord
        {
            private readonly OpenTypeTags.ShortAdjustmentRecord header;
            private readonly byte[] bytes;
            internal unsafe Type2Record(int glyphId, byte* data, int length) : base(glyphId)
            {
                this.header = new OpenTypeTags.ShortAdjustmentRecord(data);
                data += 5;
                length -= 5;
                this.bytes = CoreUtilities.CopyToNewArray(data, length);
            }
            internal override int ByteSize()
            {
                return 5 + this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                this.header.Write(writer);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 2;
                }
            }
            public override OpenTypeTags.ShortAdjustmentRecord Header
            {
                get
                {
                    return this.header;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// Keeps the whole span as raw bytes with no header, so ByteSize is the span length.
        /// </summary>
        internal class Type5Record : LookupRecord
        {
            private readonly byte[] bytes;
            internal unsafe Type5Record(int glyphId, byte* data, int length) : base(glyphId)
            {
                this.bytes = CoreUtilities.CopyToNewArray(data, length);
            }
            internal override int ByteSize()
            {
                return this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 5;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// An 8-byte AdjustmentRecord followed by the rest of the span; ByteSize is 8 plus the
        /// remainder.
        /// </summary>
        internal class Type6Record : LookupRecord
        {
            private readonly OpenTypeTags.AdjustmentRecord coverage;
            private readonly byte[] bytes;
            internal unsafe Type6Record(int glyphId, byte* data, int length) : base(glyphId)
            {
                this.coverage = new OpenTypeTags.AdjustmentRecord(data);
                data += 8;
                length -= 8;
                this.bytes = CoreUtilities.CopyToNewArray(data, length);
            }
            internal override int ByteSize()
            {
                return 8 + this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                this.coverage.Write(writer);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 6;
                }
            }
            public override OpenTypeTags.AdjustmentRecord Coverage
            {
                get
                {
                    return this.coverage;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// Same layout as Type6Record, an 8-byte AdjustmentRecord and the remainder; only Format
        /// differs.
        /// </summary>
        internal class Type7Record : LookupRecord
        {
            private readonly OpenTypeTags.AdjustmentRecord coverage;
            private readonly byte[] bytes;
            internal unsafe Type7Record(int glyphId, byte* data, int length) : base(glyphId)
            {
                this.coverage = new OpenTypeTags.AdjustmentRecord(data);
                data += 8;
                length -= 8;
                this.bytes = CoreUtilities.CopyToNewArray(data, length);
            }
            internal override int ByteSize()
            {
                return 8 + this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                this.coverage.Write(writer);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 7;
                }
            }
            public override OpenTypeTags.AdjustmentRecord Coverage
            {
                get
                {
                    return this.coverage;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// Reads a 5-byte header, skips one byte, then reads a 16-bit anchor count and that many
        /// 4-byte GlyphAdjustment entries. ByteSize is 5 + 1 + 2 + 4 per anchor; for example, 3
        /// anchors give 20 bytes.
        /// </summary>
        internal class Type8Record : LookupRecord
        {
            private readonly OpenTypeTags.ShortAdjustmentRecord header;
            private readonly GlyphAdjustment[] anchors;
            internal unsafe Type8Record(int glyphId, byte* data) : base(glyphId)
            {
                this.header = new OpenTypeTags.ShortAdjustmentRecord(data);
                data += 6;
                int count = BigEndian.ReadUInt16AsInt32(data);
                this.anchors = new GlyphAdjustment[count];
                data += 2;
                for (int index = 0; index < count; index++)
                {
                    this.anchors[index] = new GlyphAdjustment(ref data);
                }
            }
            internal override int ByteSize()
            {
                return this.anchors.Length * 4 + 5 + 3;
            }
            internal override void Kind(FontWriter writer)
            {
                this.header.Write(writer);
                // The byte after the header is written as 0 rather than the value read.
                writer.WriteByte(0);
                int count = this.anchors.Length;
                writer.WriteInt16(count);
                for (int index = 0; index < count; index++)
                {
                    this.anchors[index].Write(writer);
                }
            }
            public override int Format
            {
                get
                {
                    return 8;
                }
            }
            public override OpenTypeTags.ShortAdjustmentRecord Header
            {
                get
                {
                    return this.header;
                }
            }
            public override GlyphAdjustment[] Anchors
            {
                get
                {
                    return this.anchors;
                }
            }
        }

        /// <summary>
        /// An 8-byte AdjustmentRecord, a 16-bit count, then 4-byte GlyphAdjustment entries.
        /// ByteSize is 8 + 2 + 4 per entry; for example, 2 entries give 18 bytes.
        /// </summary>
        internal class Type9Record : LookupRecord
        {
            private readonly OpenTypeTags.AdjustmentRecord coverage;
            private readonly GlyphAdjustment[] anchors;
            internal unsafe Type9Record(int glyphId, byte* data) : base(glyphId)
            {
                this.coverage = new OpenTypeTags.AdjustmentRecord(data);
                data += 8;
                int count = BigEndian.ReadUInt16AsInt32(data);
                this.anchors = new GlyphAdjustment[count];
                data += 2;
                for (int index = 0; index < count; index++)
                {
                    this.anchors[index] = new GlyphAdjustment(ref data);
                }
            }
            internal override int ByteSize()
            {
                return this.anchors.Length * 4 + 8 + 2;
            }
            internal override void Kind(FontWriter writer)
            {
                this.coverage.Write(writer);
                int count = this.anchors.Length;
                writer.WriteInt16(count);
                for (int index = 0; index < count; index++)
                {
                    this.anchors[index].Write(writer);
                }
            }
            public override int Format
            {
                get
                {
                    return 9;
                }
            }
            public override OpenTypeTags.AdjustmentRecord Coverage
            {
                get
                {
                    return this.coverage;
                }
            }
            public override GlyphAdjustment[] Anchors
            {
                get
                {
                    return this.anchors;
                }
            }
        }

        /// <summary>
        /// A 4-byte entry holding a 16-bit glyph id and two signed bytes. The constructor advances
        /// the caller's pointer past it, so consecutive entries read in a loop; ExpandClosure
        /// follows Glyph to add further glyphs.
        /// </summary>
        internal struct GlyphAdjustment
        {
            internal const int EntrySize = 4;
            private readonly ushort glyph;
            private readonly sbyte xOffset;
            private readonly sbyte yOffset;
            internal unsafe GlyphAdjustment(ref byte* data)
            {
                this.glyph = BigEndian.ReadUInt16BigEndian(data);
                this.xOffset = *(sbyte*)(data + 2);
                this.yOffset = *(sbyte*)(data + 3);
                data += 4;
            }
            internal void Write(FontWriter writer)
            {
                writer.WriteUInt16(this.glyph);
                writer.WriteSByte(this.xOffset);
                writer.WriteSByte(this.yOffset);
            }
            public ushort Glyph
            {
                get
                {
                    return this.glyph;
                }
            }
            public sbyte XOffset
            {
                get
                {
                    return this.xOffset;
                }
            }
            public sbyte YOffset
            {
                get
                {
                    return this.yOffset;
                }
            }
        }

        /// <summary>
        /// A 5-byte header, a 32-bit byte count, then that many bytes. ByteSize is 9 plus the
        /// count, and Kind rewrites the count from the array length.
        /// </summary>
        internal class Type17Record : LookupRecord
        {
            private readonly OpenTypeTags.ShortAdjustmentRecord header;
            private readonly byte[] bytes;
            internal unsafe Type17Record(int glyphId, byte* data) : base(glyphId)
            {
                this.header = new OpenTypeTags.ShortAdjustmentRecord(data);
                data += 5;
                int length = BigEndian.ReadInt32(data);
                this.bytes = CoreUtilities.CopyToNewArray(data + 4, length);
            }
            internal override int ByteSize()
            {
                return 9 + this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                this.header.Write(writer);
                writer.WriteInt32(this.bytes.Length);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 17;
                }
            }
            public override OpenTypeTags.ShortAdjustmentRecord Header
            {
                get
                {
                    return this.header;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// An 8-byte AdjustmentRecord, a 32-bit byte count, then the bytes; ByteSize is 12 plus the
        /// count.
        /// </summary>
        internal class Type18Record : LookupRecord
        {
            private readonly OpenTypeTags.AdjustmentRecord coverage;
            private readonly byte[] bytes;
            internal unsafe Type18Record(int glyphId, byte* data) : base(glyphId)
            {
                this.coverage = new OpenTypeTags.AdjustmentRecord(data);
                data += 8;
                int length = BigEndian.ReadInt32(data);
                this.bytes = CoreUtilities.CopyToNewArray(data + 4, length);
            }
            internal override int ByteSize()
            {
                return 12 + this.bytes.Length;
            }
            internal override void Kind(FontWriter writer)
            {
                this.coverage.Write(writer);
                writer.WriteInt32(this.bytes.Length);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 18;
                }
            }
            public override OpenTypeTags.AdjustmentRecord Coverage
            {
                get
                {
                    return this.coverage;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }

        /// <summary>
        /// A 32-bit byte count followed by that many bytes; ByteSize is 4 plus the count.
        /// </summary>
        internal class Type19Record : LookupRecord
        {
            private readonly byte[] bytes;
            internal unsafe Type19Record(int glyphId, byte* data) : base(glyphId)
            {
                int length = BigEndian.ReadInt32(data);
                this.bytes = CoreUtilities.CopyToNewArray(data + 4, length);
            }
            internal override int ByteSize()
            {
                return this.bytes.Length + 4;
            }
            internal override void Kind(FontWriter writer)
            {
                writer.WriteInt32(this.bytes.Length);
                writer.WriteBytes(this.bytes);
            }
            public override int Format
            {
                get
                {
                    return 19;
                }
            }
            public override byte[] Bytes
            {
                get
                {
                    return this.bytes;
                }
            }
        }
    }
}
