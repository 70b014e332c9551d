/*
 * Reads a version-0 color-glyph table that maps base glyph ids to ordered runs of layer glyphs
 * with palette indices, and writes it into a font being built. It can write the table whole,
 * reduced to a set of glyphs, or merged from several fonts. The constructor decodes the big-endian
 * records into two arrays that every other method shares. Base records must be sorted by glyph id
 * for the binary search and the merge to work, and each base record addresses its layers as a
 * contiguous run given by first index and count. Writers append a table record holding the offset
 * and unpadded length, then pad the output to four bytes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Common.Localization;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType;

internal class ColrTable : TableBase
{
    private readonly BaseGlyphRecord[] baseGlyphRecords;

    private readonly LayerRecord[] layerRecords;

    internal unsafe ColrTable(byte* data, int length)
    {
        // The 14-byte header holds version, base count, base offset, layer offset and layer count;
        // anything shorter yields an empty table instead of reading past the buffer.
        if (length < 14)
        {
            baseGlyphRecords = new BaseGlyphRecord[0];
            layerRecords = new LayerRecord[0];
            return;
        }
        // Base count is at byte 2, base array offset at 4, layer array offset at 8 and layer count
        // at 12; the version at byte 0 is not read.
        int baseCount = BigEndian.ReadUInt16AsInt32(data + 2);
        int baseOffset = BigEndian.ReadInt32(data + 4);
        int layerOffset = BigEndian.ReadInt32(data + 8);
        int layerCount = BigEndian.ReadUInt16AsInt32(data + 12);
        // An offset outside the buffer empties that array; otherwise the count is clamped to the
        // whole 6-byte records that fit, e.g. length 100 and offset 14 allow at most 14 records.
        if (baseOffset < 0 || baseOffset > length)
        {
            baseOffset = 0;
            baseCount = 0;
        }
        else
        {
            baseCount = Math.Min(baseCount, (length - baseOffset) / 6);
        }
        if (layerOffset < 0 || layerOffset > length)
        {
            layerOffset = 0;
            layerCount = 0;
        }
        else
        {
            // Layer records are 4 bytes each, so the same clamp divides the remaining bytes by 4.
            layerCount = Math.Min(layerCount, (length - layerOffset) / 4);
        }
        // Each record constructor advances ptr past what it read, so consecutive calls walk the
        // array.
        byte* ptr = data + baseOffset;
        baseGlyphRecords = new BaseGlyphRecord[baseCount];
        for (int i = 0; i < baseCount; i++)
        {
            baseGlyphRecords[i] = new BaseGlyphRecord(ref ptr);
        }
        ptr = data + layerOffset;
        layerRecords = new LayerRecord[layerCount];
        for (int j = 0; j < layerCount; j++)
        {
            layerRecords[j] = new LayerRecord(ref ptr);
        }
    }

    /// <summary>
    /// Writes one table combining the tables of all given fonts. With exactly one table it is
    /// copied whole; otherwise base records are merged by ascending glyph id and layers are
    /// re-packed in output order. A glyph present in more than one font must have identical layers
    /// in each, or an exception is thrown. With no tables, a header with zero records is written.
    /// </summary>
    internal static void MergeColrTables(FontWriter writer, List<TableRecord> records, List<FontTables> fonts)
    {
        List<ColrTable> tables = new List<ColrTable>();
        int count = fonts.Count;
        for (int i = 0; i < count; i++)
        {
            ColrTable colr = fonts[i].ColrData;
            if (colr != null)
            {
                tables.Add(colr);
            }
        }
        count = tables.Count;
        if (count == 1)
        {
            tables[0].WriteSubset(writer, records, null);
            return;
        }
        // positions[k] is the next unconsumed base record of table k and lengths[k] is its end, so
        // a table is exhausted when the two meet.
        int[] positions = new int[count];
        int[] lengths = new int[count];
        BaseGlyphRecord[][] allBaseGlyphs = new BaseGlyphRecord[count][];
        LayerRecord[][] allLayers = new LayerRecord[count][];
        for (int j = 0; j < count; j++)
        {
            ColrTable table = tables[j];
            BaseGlyphRecord[] baseGlyphs = table.baseGlyphRecords;
            lengths[j] = baseGlyphs.Length;
            allBaseGlyphs[j] = baseGlyphs;
            allLayers[j] = table.layerRecords;
        }
        List<BaseGlyphRecord> mergedBaseGlyphs = new List<BaseGlyphRecord>();
        List<LayerRecord> mergedLayers = new List<LayerRecord>();
        while (true)
        {
            // 65536 is above any 16-bit glyph id, so any remaining record beats it; the strict
            // comparison picks the lowest-numbered table on ties, which is why only later tables
            // are checked for duplicates below.
            int minGlyphId = 65536;
            int minTable = -1;
            for (int k = 0; k < count; k++)
            {
                int position = positions[k];
                if (position >= lengths[k])
                {
                    continue;
                }
                int glyphId = allBaseGlyphs[k][position].GlyphId;
                if (glyphId < minGlyphId)
                {
                    minGlyphId = glyphId;
                    minTable = k;
                }
            }
            if (minTable < 0)
            {
                break;
            }
            BaseGlyphRecord baseGlyph = allBaseGlyphs[minTable][positions[minTable]];
            LayerRecord[] layers = allLayers[minTable];
            int layerIndex = baseGlyph.FirstLayerIndex;
            int layerCount = baseGlyph.LayerCount;
            // Layers are copied in output order, so the merged first layer index is the number of
            // layers already emitted; e.g. after glyphs with 2 and 3 layers, the next starts at 5.
            mergedBaseGlyphs.Add(new BaseGlyphRecord(minGlyphId, mergedLayers.Count, layerCount));
            for (int l = 0; l < layerCount; l++)
            {
                mergedLayers.Add(layers[layerIndex++]);
            }
            positions[minTable]++;
            // Later tables whose current record has the same glyph id are compared layer by layer
            // and then consumed, so each glyph id is written once.
            for (int m = minTable + 1; m < count; m++)
            {
                int otherPosition = positions[m];
                if (otherPosition < lengths[m])
                {
                    BaseGlyphRecord otherBaseGlyph = allBaseGlyphs[m][otherPosition];
                    if (otherBaseGlyph.GlyphId != minGlyphId)
                    {
                        continue;
                    }
                    LayerRecord[] otherLayers = allLayers[m];
                    bool mismatch = false;
                    if (otherBaseGlyph.LayerCount != layerCount)
                    {
                        mismatch = true;
                    }
                    else
                    {
                        layerIndex = baseGlyph.FirstLayerIndex;
                        int otherLayerIndex = otherBaseGlyph.FirstLayerIndex;
                        for (int n = 0; n < layerCount; n++)
                        {
                            LayerRecord layer = layers[layerIndex];
                            LayerRecord otherLayer = otherLayers[otherLayerIndex];
                            if (layer.GlyphId != otherLayer.GlyphId || layer.PaletteIndex != otherLayer.PaletteIndex)
                            {
                                mismatch = true;
                                break;
                            }
                            layerIndex++;
                            otherLayerIndex++;
                        }
                    }
                    if (mismatch)
                    {
                        throw new Exception(string.Format(Strings.MergedSubsetsMismatch, "ColorTable"));
                    }
                    positions[m] = otherPosition + 1;
                }
            }
        }
        int baseCount = mergedBaseGlyphs.Count;
        TableRecord record = new TableRecord
        {
            Tag = TableTag.COLR,
            Offset = writer.Position
        };
        // Header: version 0, base count, base array right after the 14-byte header, and layer
        // array after 6 bytes per base record; e.g. 3 base records put the layers at 32.
        writer.WriteUInt16(0);
        writer.WriteInt16(baseCount);
        writer.WriteInt32(14);
        writer.WriteInt32(baseCount * 6 + 14);
        int mergedLayerCount = mergedLayers.Count;
        writer.WriteInt16(mergedLayerCount);
        for (int b = 0; b < baseCount; b++)
        {
            BaseGlyphRecord mergedBaseGlyph = mergedBaseGlyphs[b];
            writer.WriteInt16(mergedBaseGlyph.GlyphId);
            writer.WriteInt16(mergedBaseGlyph.FirstLayerIndex);
            writer.WriteInt16(mergedBaseGlyph.LayerCount);
        }
        for (int l = 0; l < mergedLayerCount; l++)
        {
            LayerRecord mergedLayer = mergedLayers[l];
            writer.WriteInt16(mergedLayer.GlyphId);
            writer.WriteInt16(mergedLayer.PaletteIndex);
        }
        // The recorded length excludes the padding added next.
        record.Length = writer.Position - record.Offset;
        records.Add(record);
        writer.PadToFourBytes();
    }

    /// <summary>
    /// Writes the table whole when glyphs is null, or restricted to the base glyphs in the set. In
    /// that second case it returns false without writing anything when no base glyph is in the set.
    /// Layers not referenced by any kept base glyph are dropped, and first layer indices are
    /// shifted down to match.
    /// </summary>
    internal bool WriteSubset(FontWriter writer, List<TableRecord> records, HashSet<ushort> glyphs)
    {
        List<BaseGlyphRecord> selected = null;
        int baseCount = baseGlyphRecords.Length;
        if (glyphs != null)
        {
            selected = new List<BaseGlyphRecord>(baseCount);
            for (int i = 0; i < baseCount; i++)
            {
                BaseGlyphRecord baseGlyph = baseGlyphRecords[i];
                if (glyphs.Contains((ushort)baseGlyph.GlyphId))
                {
                    selected.Add(baseGlyph);
                }
            }
            baseCount = selected.Count;
            if (baseCount == 0)
            {
                return false;
            }
        }
        TableRecord record = new TableRecord
        {
            Tag = TableTag.COLR,
            Offset = writer.Position
        };
        writer.WriteUInt16(0);
        writer.WriteInt16(baseCount);
        writer.WriteInt32(14);
        writer.WriteInt32(baseCount * 6 + 14);
        int layerCount = layerRecords.Length;
        if (glyphs == null)
        {
            writer.WriteInt16(layerCount);
            // Records are written unchanged, so the original layer indices stay valid.
            for (int j = 0; j < baseCount; j++)
            {
                BaseGlyphRecord baseGlyph = baseGlyphRecords[j];
                writer.WriteInt16(baseGlyph.GlyphId);
                writer.WriteInt16(baseGlyph.FirstLayerIndex);
                writer.WriteInt16(baseGlyph.LayerCount);
            }
            for (int k = 0; k < layerCount; k++)
            {
                LayerRecord layer = layerRecords[k];
                writer.WriteInt16(layer.GlyphId);
                writer.WriteInt16(layer.PaletteIndex);
            }
        }
        else
        {
            // Each gap is a run of unused layer indices packed as (length << 16) | start; e.g. 6
            // layers with only 2 and 3 used give 0x00020000 (start 0, length 2) and 0x00020004
            // (start 4, length 2).
            List<uint> gaps = new List<uint>();
            int gapStart = -1;
            int usedLayerCount = 0;
            for (int l = 0; l < layerCount; l++)
            {
                bool used = false;
                for (int m = 0; m < baseCount; m++)
                {
                    BaseGlyphRecord baseGlyph = selected[m];
                    // A layer is used when it falls in [FirstLayerIndex, FirstLayerIndex +
                    // LayerCount) of any kept base glyph.
                    if (l >= baseGlyph.FirstLayerIndex && baseGlyph.FirstLayerIndex + baseGlyph.LayerCount > l)
                    {
                        used = true;
                        break;
                    }
                }
                if (used)
                {
                    usedLayerCount++;
                    if (gapStart >= 0)
                    {
                        gaps.Add((uint)(((l - gapStart) << 16) | gapStart));
                        gapStart = -1;
                    }
                }
                else if (gapStart < 0)
                {
                    gapStart = l;
                }
            }
            // A gap still open at the end runs to the last layer.
            if (gapStart >= 0)
            {
                gaps.Add((uint)(((layerCount - gapStart) << 16) | gapStart));
            }
            writer.WriteInt16(usedLayerCount);
            int gapCount = gaps.Count;
            for (int n = 0; n < baseCount; n++)
            {
                BaseGlyphRecord baseGlyph = selected[n];
                writer.WriteInt16(baseGlyph.GlyphId);
                int firstLayer = baseGlyph.FirstLayerIndex;
                // The new index subtracts the lengths of all gaps starting before the original
                // first layer; gaps are in ascending order, so the scan stops at the first one
                // past it. With the gaps above, first layer 2 becomes 0.
                int newFirstLayer = firstLayer;
                for (int g = 0; g < gapCount; g++)
                {
                    ulong gap = gaps[g];
                    if (firstLayer < (int)(gap & 0xFFFF))
                    {
                        break;
                    }
                    newFirstLayer -= (int)(gap >> 16);
                }
                writer.WriteInt16(newFirstLayer);
                writer.WriteInt16(baseGlyph.LayerCount);
            }
            int nextGap = 0;
            // 65536 lies beyond every layer index and means no further gap, so all remaining
            // layers are copied.
            int currentGapStart = 65536;
            int currentGapLength = 0;
            if (gapCount > 0)
            {
                uint firstGap = gaps[0];
                currentGapStart = (int)(firstGap & 0xFFFF);
                currentGapLength = (int)(firstGap >> 16);
                nextGap = 1;
            }
            for (int index = 0; index < layerCount; index++)
            {
                if (index < currentGapStart)
                {
                    LayerRecord layer = layerRecords[index];
                    writer.WriteInt16(layer.GlyphId);
                    writer.WriteInt16(layer.PaletteIndex);
                    continue;
                }
                // Jumping by length - 1 lets the loop increment land on the first layer after the
                // gap; gaps are always separated by a used layer, so that layer is copied next.
                index += currentGapLength - 1;
                if (nextGap < gapCount)
                {
                    uint gap = gaps[nextGap++];
                    currentGapStart = (int)(gap & 0xFFFF);
                    currentGapLength = (int)(gap >> 16);
                }
                else
                {
                    currentGapStart = 65536;
                    currentGapLength = 0;
                }
            }
        }
        record.Length = writer.Position - record.Offset;
        records.Add(record);
        writer.PadToFourBytes();
        return true;
    }

    public BaseGlyphRecord[] BaseGlyphRecords => baseGlyphRecords;

    public LayerRecord[] LayerRecords => layerRecords;

    /// <summary>
    /// Binary search over the sorted base records; low ends at the first record whose id is not
    /// below glyphId, so only that one is checked, giving its index or -1 when absent or the table
    /// is empty.
    /// </summary>
    internal int FindBaseGlyphIndex(int glyphId)
    {
        BaseGlyphRecord[] array = baseGlyphRecords;
        int low = 0;
        int length = array.Length;
        int high = length - 1;
        while (low <= high)
        {
            int mid = (low + high) >> 1;
            if (array[mid].GlyphId < glyphId)
            {
                low = mid + 1;
            }
            else
            {
                high = mid - 1;
            }
        }
        if (low < length && array[low].GlyphId == glyphId)
        {
            return low;
        }
        return -1;
    }

    /// <summary>
    /// Adds to glyphs the layer glyphs of each base glyph found in the set, so a subset keeps the
    /// glyphs its color layers draw with.
    /// </summary>
    internal void AddLayerGlyphs(HashSet<ushort> glyphs)
    {
        for (int i = 0; i < baseGlyphRecords.Length; i++)
        {
            BaseGlyphRecord baseGlyph = baseGlyphRecords[i];
            if (!glyphs.Contains((ushort)baseGlyph.GlyphId))
            {
                continue;
            }
            int firstLayer = baseGlyph.FirstLayerIndex;
            int layerCount = baseGlyph.LayerCount;
            for (int j = 0; j < layerCount; j++)
            {
                glyphs.Add((ushort)layerRecords[firstLayer + j].GlyphId);
            }
        }
    }

    /// <summary>
    /// One base record: a glyph id and the run of layerCount consecutive layer records starting at
    /// firstLayerIndex.
    /// </summary>
    public struct BaseGlyphRecord
    {
        private readonly int glyphId;
        private readonly int firstLayerIndex;
        private readonly int layerCount;

        /// <summary>
        /// Reads three big-endian 16-bit fields (6 bytes) and moves the caller's pointer past them.
        /// </summary>
        internal unsafe BaseGlyphRecord(ref byte* data)
        {
            this.glyphId = BigEndian.ReadUInt16AsInt32(data);
            this.firstLayerIndex = BigEndian.ReadUInt16AsInt32(data + 2);
            this.layerCount = BigEndian.ReadUInt16AsInt32(data + 4);
            data += 6;
        }

        internal BaseGlyphRecord(int glyphId, int firstLayerIndex, int layerCount)
        {
            this.glyphId = glyphId;
            this.firstLayerIndex = firstLayerIndex;
            this.layerCount = layerCount;
        }

        public int GlyphId => glyphId;

        public int FirstLayerIndex => firstLayerIndex;

        public int LayerCount => layerCount;
    }

    /// <summary>
    /// One layer: the glyph drawn and the palette entry index used to color it.
    /// </summary>
    public struct LayerRecord
    {
        private readonly int glyphId;
        private readonly int paletteIndex;

        /// <summary>
        /// Reads two big-endian 16-bit fields (4 bytes) and moves the caller's pointer past them.
        /// </summary>
        internal unsafe LayerRecord(ref byte* data)
        {
            this.glyphId = BigEndian.ReadUInt16AsInt32(data);
            this.paletteIndex = BigEndian.ReadUInt16AsInt32(data + 2);
            data += 4;
        }

        internal LayerRecord(int glyphId, int paletteIndex)
        {
            this.glyphId = glyphId;
            this.paletteIndex = paletteIndex;
        }

        public int GlyphId => glyphId;

        public int PaletteIndex => paletteIndex;
    }
}
