/*
 * Reads the SVG glyph table into document entries, each mapping an inclusive glyph id range to the
 * bytes of one document. The table can be written back filtered to a glyph subset or merged from
 * several fonts. Entries that point at the same document share one byte array and one dataIndex,
 * which the writers use to store each document once and point every matching entry at it. Both
 * writers emit the same layout: a 10-byte header, the entry list, then the distinct documents in
 * order of first use.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Common.Localization;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
  internal class SvgTable : TableBase
  {
    private readonly SvgTable.SvgDocumentEntry[] documents;
    private readonly int dataCount;

    /// <summary>
    /// The 32-bit value at offset 2 locates the document list from the table start. The list is a
    /// 16-bit count followed by 12-byte records whose document offsets are relative to the list
    /// start. byOffset lets records with the same document offset reuse one copy, and dataCount
    /// ends up as the number of distinct documents.
    /// </summary>
    internal unsafe SvgTable(byte* data)
    {
      data += BigEndian.ReadInt32(data + 2);
      int entryCount = BigEndian.ReadUInt16AsInt32(data);
      int count = 0;
      this.documents = new SvgTable.SvgDocumentEntry[entryCount];
      Dictionary<int, SvgTable.SvgDocumentEntry> byOffset = new Dictionary<int, SvgTable.SvgDocumentEntry>();
      byte* listStart = data;
      data += 2;
      for (int index = 0; index < entryCount; ++index)
        this.documents[index] = new SvgTable.SvgDocumentEntry(ref data, listStart, byOffset, ref count);
      this.dataCount = count;
    }

    /// <summary>
    /// Collects the entries of every font that has an SVG table, finds documents that repeat across
    /// fonts, sorts the entries by start glyph, joins overlapping ranges and writes one table.
    /// </summary>
    internal static unsafe void WriteMerged(
      FontWriter writer,
      List<TableRecord> records,
      List<FontTables> fonts)
    {
      List<SvgTable.SvgDocumentEntry> entries = new List<SvgTable.SvgDocumentEntry>();
      List<byte[]> dataList = new List<byte[]>();
      Dictionary<byte[], int> dataIndices = new Dictionary<byte[], int>();
      int fontCount = fonts.Count;
      for (int index1 = 0; index1 < fontCount; ++index1)
      {
        SvgTable svg = fonts[index1].SvgData;
        if (svg != null)
        {
          foreach (SvgTable.SvgDocumentEntry entry in svg.documents)
          {
            byte[] data = entry.Data;
            int dataIndex;
            // An identical array is first matched by reference through the dictionary. A new array
            // is then compared byte for byte with each distinct document found so far, and an
            // equal one reuses that document's index instead of being stored again.
            if (!dataIndices.TryGetValue(data, out dataIndex))
            {
              dataIndex = -1;
              int count = dataList.Count;
              int length = data.Length;
              fixed (byte* dataPtr = data)
              {
                for (int index2 = 0; index2 < count; ++index2)
                {
                  byte[] existing = dataList[index2];
                  if (existing.Length == length)
                  {
                    bool equal;
                    fixed (byte* existingPtr = existing)
                      equal = CoreUtilities.BytesEqual(dataPtr, existingPtr, length);
                    if (equal)
                    {
                      dataIndex = index2;
                      dataIndices.Add(data, index2);
                      break;
                    }
                  }
                }
              }
              if (dataIndex < 0)
              {
                dataIndex = count;
                dataIndices.Add(data, count);
                dataList.Add(data);
              }
            }
            entries.Add(new SvgTable.SvgDocumentEntry(dataList[dataIndex], entry.StartGlyph, entry.EndGlyph, dataIndex));
          }
        }
      }
      // After sorting, walks backwards from the second-to-last entry, comparing each entry with
      // the one after it. Overlapping ranges must use the same document, or an exception is
      // thrown. They are joined into the earlier entry and the later entry is removed; for
      // example, 10-20 and 15-30 become 10-30.
      int index = entries.Count - 2;
      if (index >= 0)
      {
        entries.Sort((IComparer<SvgTable.SvgDocumentEntry>) new SvgTable.SvgDocumentComparer());
        SvgTable.SvgDocumentEntry next = entries[index + 1];
        for (; index >= 0; --index)
        {
          SvgTable.SvgDocumentEntry current = entries[index];
          if (current.EndGlyph >= next.StartGlyph)
          {
            if (current.DataIndex != next.DataIndex)
              throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object) "ScalableVectorGraphicsTable"));
            if (current.EndGlyph < next.EndGlyph)
            {
              current = new SvgTable.SvgDocumentEntry(current.Data, current.StartGlyph, next.EndGlyph, current.DataIndex);
              entries[index] = current;
            }
            entries.RemoveAt(index + 1);
          }
          next = current;
        }
      }
      int entryCount = entries.Count;
      int[] offsets = new int[dataList.Count];
      bool[] written = new bool[dataList.Count];
      TableRecord record = new TableRecord()
      {
        Tag = TableTag.SVG,
        Offset = writer.Position
      };
      // Writes the header: version 0, the document list at offset 10, then a reserved zero.
      writer.WriteInt16(0);
      writer.WriteInt32(10);
      writer.WriteInt32(0);
      // Document offsets are relative to the list start, so the first document lands after the
      // 2-byte count and the 12 bytes per entry. That offset is at least 2, so a 0 in offsets
      // marks a document that has not been placed yet.
      int dataOffset = entryCount * 12 + 2;
      writer.WriteInt16(entryCount);
      for (int entryIndex = 0; entryIndex < entryCount; ++entryIndex)
      {
        SvgTable.SvgDocumentEntry entry = entries[entryIndex];
        writer.WriteInt16(entry.StartGlyph);
        writer.WriteInt16(entry.EndGlyph);
        int length = entry.Data.Length;
        int offset = offsets[entry.DataIndex];
        if (offset != 0)
        {
          writer.WriteInt32(offset);
        }
        else
        {
          writer.WriteInt32(dataOffset);
          offsets[entry.DataIndex] = dataOffset;
          dataOffset += length;
        }
        writer.WriteInt32(length);
      }
      // Writes each document once, in the same order its offset was assigned above, so the data
      // lines up with the offsets already in the list.
      for (int entryIndex = 0; entryIndex < entryCount; ++entryIndex)
      {
        SvgTable.SvgDocumentEntry entry = entries[entryIndex];
        if (!written[entry.DataIndex])
        {
          writer.WriteBytes(entry.Data);
          written[entry.DataIndex] = true;
        }
      }
      // The length is taken before padding, and the padding is not part of the table.
      record.Length = writer.Position - record.Offset;
      records.Add(record);
      writer.PadToFourBytes();
    }

    /// <summary>
    /// Keeps each entry whose range contains at least one id in glyphIds, or all entries when
    /// glyphIds is null; ranges are copied as read, not renumbered. Returns false without writing
    /// anything when no entry is kept; otherwise writes the table in the merged layout and returns
    /// true.
    /// </summary>
    internal bool WriteSubset(FontWriter writer, List<TableRecord> records, HashSet<ushort> glyphIds)
    {
      int length = this.documents.Length;
      List<SvgTable.SvgDocumentEntry> entries = new List<SvgTable.SvgDocumentEntry>(length);
      for (int index = 0; index < length; ++index)
      {
        SvgTable.SvgDocumentEntry entry = this.documents[index];
        if (glyphIds == null)
        {
          entries.Add(entry);
        }
        else
        {
          bool used = false;
          for (int glyphId = entry.StartGlyph; glyphId <= entry.EndGlyph; ++glyphId)
          {
            if (glyphIds.Contains((ushort) glyphId))
            {
              used = true;
              break;
            }
          }
          if (used)
            entries.Add(entry);
        }
      }
      int entryCount = entries.Count;
      if (entryCount == 0)
        return false;
      // Sized by dataCount because DataIndex values come from this table's parse and run from 0 to
      // dataCount - 1.
      int[] offsets = new int[this.dataCount];
      bool[] written = new bool[this.dataCount];
      TableRecord record = new TableRecord()
      {
        Tag = TableTag.SVG,
        Offset = writer.Position
      };
      writer.WriteInt16(0);
      writer.WriteInt32(10);
      writer.WriteInt32(0);
      int dataOffset = entryCount * 12 + 2;
      writer.WriteInt16(entryCount);
      for (int index = 0; index < entryCount; ++index)
      {
        SvgTable.SvgDocumentEntry entry = entries[index];
        writer.WriteInt16(entry.StartGlyph);
        writer.WriteInt16(entry.EndGlyph);
        int dataLength = entry.Data.Length;
        int offset = offsets[entry.DataIndex];
        if (offset != 0)
        {
          writer.WriteInt32(offset);
        }
        else
        {
          writer.WriteInt32(dataOffset);
          offsets[entry.DataIndex] = dataOffset;
          dataOffset += dataLength;
        }
        writer.WriteInt32(dataLength);
      }
      for (int index = 0; index < entryCount; ++index)
      {
        SvgTable.SvgDocumentEntry entry = entries[index];
        if (!written[entry.DataIndex])
        {
          writer.WriteBytes(entry.Data);
          written[entry.DataIndex] = true;
        }
      }
      record.Length = writer.Position - record.Offset;
      records.Add(record);
      writer.PadToFourBytes();
      return true;
    }

    public SvgTable.SvgDocumentEntry[] Documents => this.documents;

    public class SvgDocumentEntry
    {
      private readonly byte[] data;
      private readonly int startGlyph;
      private readonly int endGlyph;
      private readonly int dataIndex;

      /// <summary>
      /// Reads one 12-byte record at entry and advances entry past it. When an earlier record
      /// already used the same document offset, that record's array and index are reused and the
      /// length field is not read.
      /// </summary>
      internal unsafe SvgDocumentEntry(
        ref byte* entry,
        byte* listStart,
        Dictionary<int, SvgTable.SvgDocumentEntry> byOffset,
        ref int dataCount)
      {
        this.startGlyph = BigEndian.ReadUInt16AsInt32(entry);
        this.endGlyph = BigEndian.ReadUInt16AsInt32(entry + 2);
        int offset = BigEndian.ReadInt32(entry + 4);
        SvgTable.SvgDocumentEntry existing;
        if (byOffset.TryGetValue(offset, out existing))
        {
          this.data = existing.Data;
          this.dataIndex = existing.DataIndex;
        }
        else
        {
          int length = BigEndian.ReadInt32(entry + 8);
          this.data = CoreUtilities.CopyToNewArray(listStart + offset, length);
          this.dataIndex = dataCount++;
          byOffset.Add(offset, this);
        }
        entry += 12;
      }

      /// <summary>
      /// Builds an entry around a document that is already loaded; merging uses it to give a range
      /// a new span or data index.
      /// </summary>
      internal SvgDocumentEntry(byte[] data, int startGlyph, int endGlyph, int dataIndex)
      {
        this.data = data;
        this.startGlyph = startGlyph;
        this.endGlyph = endGlyph;
        this.dataIndex = dataIndex;
      }

      internal int DataIndex => this.dataIndex;

      public byte[] Data => this.data;

      public int StartGlyph => this.startGlyph;

      public int EndGlyph => this.endGlyph;
    }

    internal class SvgDocumentComparer : IComparer<SvgTable.SvgDocumentEntry>
    {
      /// <summary>
      /// Orders entries by ascending start glyph. Start glyphs come from 16-bit fields, so the
      /// subtraction cannot overflow.
      /// </summary>
      public int Compare(SvgTable.SvgDocumentEntry x, SvgTable.SvgDocumentEntry y) => x.StartGlyph - y.StartGlyph;
    }
  }
}
