/*
 * Reads the sbix bitmap glyph table into strikes, one per pixel size, each holding an optional
 * glyph record per glyph id. The table can be written back whole, filtered to a glyph subset, or
 * merged from several fonts. Parsing copies each glyph's bytes out of the buffer, so the output is
 * rebuilt from these objects rather than copied. WriteStrikes and MergeStrikes share one layout: a
 * header with strike offsets, then every strike's offset array, then all glyph data after the last
 * array. CollectReferencedGlyphs widens a glyph id set with dupe targets, so a subset written with
 * that set also keeps the glyphs that its dupe records point to.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Common.Localization;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
  internal class SbixTable : TableBase
  {
    private readonly SbixTable.SbixStrike[] strikes;
    private readonly bool drawOutlines;

    /// <summary>
    /// Header layout: flags at offset 2, where bit 1 requests drawing outlines as well as bitmaps;
    /// strike count at offset 4; then one 32-bit offset per strike, measured from the table start.
    /// glyphCount sets how many offsets each strike's array is read with, namely glyphCount + 1.
    /// </summary>
    internal unsafe SbixTable(byte* data, int glyphCount)
    {
      int flags = BigEndian.ReadUInt16AsInt32(data + 2);
      this.drawOutlines = (flags & 2) != 0;
      int strikeCount = BigEndian.ReadInt32(data + 4);
      this.strikes = new SbixTable.SbixStrike[strikeCount];
      byte* tableStart = data;
      data += 8;
      for (int index = 0; index < strikeCount; ++index)
      {
        this.strikes[index] = new SbixTable.SbixStrike(tableStart + BigEndian.ReadInt32(data), glyphCount);
        data += 4;
      }
    }

    /// <summary>
    /// Writes one sbix table combining every font that has sbix data; at least one must, since
    /// tables[0] is read unconditionally. With a single table it delegates to WriteStrikes with no
    /// glyph filter. Otherwise every table must match the first in strike count, outline flag and
    /// per-strike ppem and ppi, or an exception is thrown. For each glyph slot, the first table's
    /// record wins, and failing that the first other table that has one.
    /// </summary>
    internal static void MergeStrikes(FontWriter writer, List<TableRecord> records, List<FontTables> fonts, int glyphCount)
    {
      List<SbixTable> tables = new List<SbixTable>();
      int fontCount = fonts.Count;
      for (int index = 0; index < fontCount; ++index)
      {
        SbixTable sbix = fonts[index].SbixData;
        if (sbix != null)
          tables.Add(sbix);
      }
      int tableCount = tables.Count;
      SbixTable first = tables[0];
      if (tableCount == 1)
      {
        first.WriteStrikes(writer, records, (HashSet<ushort>) null, glyphCount);
      }
      else
      {
        SbixTable.SbixStrike[] firstStrikes = first.strikes;
        SbixTable.SbixStrike[][] otherStrikes = new SbixTable.SbixStrike[tableCount - 1][];
        int strikeCount = firstStrikes.Length;
        bool outlines = first.drawOutlines;
        for (int index1 = 1; index1 < tableCount; ++index1)
        {
          SbixTable table = tables[index1];
          SbixTable.SbixStrike[] tableStrikes = table.strikes;
          otherStrikes[index1 - 1] = tableStrikes;
          bool mismatch = false;
          if (tableStrikes.Length != strikeCount || table.drawOutlines != outlines)
          {
            mismatch = true;
          }
          else
          {
            for (int index2 = 0; index2 < strikeCount; ++index2)
            {
              SbixTable.SbixStrike firstStrike = firstStrikes[index2];
              SbixTable.SbixStrike otherStrike = tableStrikes[index2];
              if ((int) firstStrike.Ppem != (int) otherStrike.Ppem || (int) firstStrike.Ppi != (int) otherStrike.Ppi)
              {
                mismatch = true;
                break;
              }
            }
          }
          if (mismatch)
            throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object) "StandardBitmapGraphicsTable"));
        }
        // From here on, tableCount is the number of entries in otherStrikes, which excludes the
        // first table.
        --tableCount;
        TableRecord record = new TableRecord()
        {
          Tag = TableTag.sbix,
          Offset = writer.Position
        };
        // Writes version 1, then the flags: bit 0 is always set and bit 1 is added when outlines
        // are drawn, giving 3 or 1.
        writer.WriteUInt16(1);
        if (outlines)
          writer.WriteUInt16(3);
        else
          writer.WriteUInt16(1);
        writer.WriteInt32(strikeCount);
        // The header is 8 bytes plus 4 per strike. Each strike header is ppem and ppi (4 bytes)
        // plus glyphCount + 1 offsets. With 2 strikes and 3 glyphs, the strikes start at 16 and 36
        // and the glyph data at 56 from the table start.
        int headerSize = strikeCount * 4 + 8;
        int strikeHeaderSize = (glyphCount + 1) * 4 + 4;
        for (int index = 0; index < strikeCount; ++index)
          writer.WriteInt32(strikeHeaderSize * index + headerSize);
        int strikeStart = writer.Position;
        int dataPosition = strikeHeaderSize * strikeCount + strikeStart;
        for (int index = 0; index < strikeCount; ++index)
        {
          SbixTable.SbixStrike strike = firstStrikes[index];
          writer.WriteUInt16(strike.Ppem);
          writer.WriteUInt16(strike.Ppi);
          writer.WriteInt32(dataPosition - strikeStart);
          for (int glyphId = 0; glyphId < glyphCount; ++glyphId)
          {
            SbixTable.SbixGlyph glyph = strike.Glyphs[glyphId];
            if (glyph == null)
            {
              for (int other = 0; other < tableCount; ++other)
              {
                glyph = otherStrikes[other][index].Glyphs[glyphId];
                if (glyph != null)
                  break;
              }
            }
            // Glyph data goes to dataPosition while the offset array is filled in place, so the
            // writer jumps to the data area and back. Each offset written after a glyph marks that
            // glyph's end and the next glyph's start. A missing glyph repeats the previous offset,
            // which gives an empty entry.
            if (glyph != null)
            {
              int position = writer.Position;
              writer.Position = dataPosition;
              glyph.Write(writer);
              dataPosition = writer.Position;
              writer.Position = position;
            }
            writer.WriteInt32(dataPosition - strikeStart);
          }
          strikeStart += strikeHeaderSize;
        }
        // Moves the writer to the end of the glyph data, because it was left at the end of the
        // offset arrays.
        writer.Position = dataPosition;
        record.Length = dataPosition - record.Offset;
        records.Add(record);
        writer.PadToFourBytes();
      }
    }

    /// <summary>
    /// Uses the same layout as the merged output, for this table alone. When glyphIds is given,
    /// records for glyphs outside the set become empty slots and glyph ids keep their positions;
    /// null keeps every record. glyphCount must not exceed the count the strikes were parsed with.
    /// </summary>
    internal void WriteStrikes(FontWriter writer, List<TableRecord> records, HashSet<ushort> glyphIds, int glyphCount)
    {
      TableRecord record = new TableRecord()
      {
        Tag = TableTag.sbix,
        Offset = writer.Position
      };
      writer.WriteUInt16(1);
      if (this.drawOutlines)
        writer.WriteUInt16(3);
      else
        writer.WriteUInt16(1);
      int strikeCount = this.strikes.Length;
      writer.WriteInt32(strikeCount);
      int headerSize = strikeCount * 4 + 8;
      int strikeHeaderSize = (glyphCount + 1) * 4 + 4;
      for (int index = 0; index < strikeCount; ++index)
        writer.WriteInt32(strikeHeaderSize * index + headerSize);
      int strikeStart = writer.Position;
      int dataPosition = strikeHeaderSize * strikeCount + strikeStart;
      for (int index = 0; index < strikeCount; ++index)
      {
        SbixTable.SbixStrike strike = this.strikes[index];
        writer.WriteUInt16(strike.Ppem);
        writer.WriteUInt16(strike.Ppi);
        writer.WriteInt32(dataPosition - strikeStart);
        for (int glyphId = 0; glyphId < glyphCount; ++glyphId)
        {
          SbixTable.SbixGlyph glyph = strike.Glyphs[glyphId];
          if (glyph != null && (glyphIds == null || glyphIds.Contains((ushort) glyphId)))
          {
            int position = writer.Position;
            writer.Position = dataPosition;
            glyph.Write(writer);
            dataPosition = writer.Position;
            writer.Position = position;
          }
          writer.WriteInt32(dataPosition - strikeStart);
        }
        strikeStart += strikeHeaderSize;
      }
      writer.Position = dataPosition;
      record.Length = dataPosition - record.Offset;
      records.Add(record);
      writer.PadToFourBytes();
    }

    public SbixTable.SbixStrike[] Strikes => this.strikes;

    public bool DrawOutlines => this.drawOutlines;

    /// <summary>
    /// Adds to glyphIds the target of every dupe record whose own glyph id is already in the set,
    /// across all strikes. A target of 0 is skipped, because 0 is also the value that non-dupe
    /// records hold.
    /// </summary>
    internal void CollectReferencedGlyphs(HashSet<ushort> glyphIds)
    {
      int index1 = 0;
      for (int length = this.strikes.Length; index1 < length; ++index1)
      {
        SbixTable.SbixGlyph[] glyphs = this.strikes[index1].Glyphs;
        int index2 = 0;
        for (int glyphCount = glyphs.Length; index2 < glyphCount; ++index2)
        {
          SbixTable.SbixGlyph glyph = glyphs[index2];
          if (glyph != null && glyph.DupeGlyphId != (ushort) 0 && glyphIds.Contains((ushort) index2))
            glyphIds.Add(glyph.DupeGlyphId);
        }
      }
    }

    public class SbixStrike
    {
      private readonly SbixTable.SbixGlyph[] glyphs;
      private readonly ushort ppem;
      private readonly ushort ppi;

      /// <summary>
      /// The offset array has glyphCount + 1 entries, relative to the strike start, and a glyph's
      /// record spans from its offset to the next one. Equal neighbouring offsets mean no record,
      /// and that slot stays null.
      /// </summary>
      internal unsafe SbixStrike(byte* data, int glyphCount)
      {
        this.ppem = BigEndian.ReadUInt16BigEndian(data);
        this.ppi = BigEndian.ReadUInt16BigEndian(data + 2);
        this.glyphs = new SbixTable.SbixGlyph[glyphCount];
        int nextOffset = BigEndian.ReadInt32(data + 4);
        byte* strikeStart = data;
        byte* offsets = data + 8;
        for (int glyphId = 0; glyphId < glyphCount; ++glyphId)
        {
          int offset = nextOffset;
          nextOffset = BigEndian.ReadInt32(offsets);
          offsets += 4;
          // A record begins with originX, originY and a 4-byte graphic type, so the image length
          // is the span minus 8; offsets 100 and 150 give a 42-byte image.
          if (offset < nextOffset)
            this.glyphs[glyphId] = new SbixTable.SbixGlyph(strikeStart + offset, nextOffset - offset - 8);
        }
      }

      public SbixTable.SbixGlyph[] Glyphs => this.glyphs;

      public ushort Ppem => this.ppem;

      public ushort Ppi => this.ppi;
    }

    public class SbixGlyph
    {
      private readonly byte[] data;
      private readonly SbixTag tag;
      private readonly ushort dupeGlyphId;
      private readonly short originX;
      private readonly short originY;

      /// <summary>
      /// A dupe record keeps only the referenced glyph id, an unrecognised graphic type keeps no
      /// data, and any other type copies length image bytes.
      /// </summary>
      internal unsafe SbixGlyph(byte* data, int length)
      {
        this.originX = BigEndian.ReadInt16(data);
        this.originY = BigEndian.ReadInt16(data + 2);
        this.tag = OpenTypeTags.GetSbix(BigEndian.ReadUInt32(data + 4));
        if (this.tag == SbixTag.dupe)
          this.dupeGlyphId = BigEndian.ReadUInt16BigEndian(data + 8);
        else if (this.tag != SbixTag.unknown)
          this.data = CoreUtilities.CopyToNewArray(data + 8, length);
      }

      /// <summary>
      /// Writes the same layout that was read: 8 header bytes followed by the 2-byte glyph id for a
      /// dupe, or by the image bytes otherwise.
      /// </summary>
      internal void Write(FontWriter writer)
      {
        writer.WriteShort(this.originX);
        writer.WriteShort(this.originY);
        writer.WriteUInt32(OpenTypeTags.GetSbixTag(this.tag));
        if (this.tag == SbixTag.dupe)
        {
          writer.WriteUInt16(this.dupeGlyphId);
        }
        else
        {
          writer.WriteBytes(this.data);
        }
      }

      public int OriginX => (int) this.originX;

      public int OriginY => (int) this.originY;

      public SbixTag Tag => this.tag;

      public byte[] Data => this.data;

      public ushort DupeGlyphId => this.dupeGlyphId;
    }
  }
}
