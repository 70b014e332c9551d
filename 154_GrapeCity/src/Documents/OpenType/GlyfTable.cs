/*
 * Keeps the raw bytes of each glyph outline, split by the loca offsets, and writes them back as
 * new glyf and loca tables. The constructor copies each glyph's bytes, its bounding box and, for
 * composites, the indices of the glyphs it refers to. WriteSubset writes one font's glyphs,
 * optionally limited to a set that CollectDependencies first widens with composite components.
 * WriteMerged combines several subsets of the same font after checking that shared glyphs agree.
 * Both writers choose the short or long loca format from the final size and report it through
 * usesLocaLong.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
  internal class GlyfTable : TableBase
  {
    /// <summary>
    /// Bits of a component's flags field that decide how many bytes its arguments and transform
    /// take.
    /// </summary>
    const int ArgumentsAreWordsFlag = 1;
    const int WeHaveAScaleFlag = 8;
    const int MoreComponentsFlag = 32;
    const int WeHaveAnXandYScaleFlag = 64;
    const int WeHaveTwoByTwoFlag = 128;

    private readonly GlyphData[] glyphs;

    internal unsafe GlyfTable(byte* p, LocaTable l, int numGlyphs)
    {
      glyphs = new GlyphData[numGlyphs];

      List<ushort> components = null;
      var loca = l.Offsets;
      // Clamped so loca[i + 1] stays valid; the array keeps the requested size, leaving extra
      // entries null.
      numGlyphs = Math.Min(numGlyphs, loca.Length - 1);
      for (int i = 0; i < numGlyphs; i++)
      {
        int glyphLength = loca[i + 1] - loca[i];
        // Zero-length glyphs have no outline; they stay null and are written back as empty.
        if (glyphLength > 0)
        {
          var gl = p + loca[i];
          var r = new GlyphData(CoreUtilities.CopyToNewArray(gl, glyphLength));
          this.glyphs[i] = r;
          r.XMin = BigEndian.ReadInt16(gl + 2);
          r.YMin = BigEndian.ReadInt16(gl + 4);
          r.XMax = BigEndian.ReadInt16(gl + 6);
          r.YMax = BigEndian.ReadInt16(gl + 8);

          // composite glyph
          if (BigEndian.ReadInt16AsInt32(gl) < 0)
          {
            // The list is reused across glyphs; ToArray below gives each glyph its own copy.
            if (components == null)
              components = new List<ushort>();
            else
              components.Clear();

            // Skips the 10-byte header to the first component: 16-bit flags, then the 16-bit glyph
            // index.
            gl += 10;
            while (true)
            {
              int flags = BigEndian.ReadUInt16AsInt32(gl);
              components.Add(BigEndian.ReadUInt16BigEndian(gl + 2));
              if ((flags & MoreComponentsFlag) == 0)
                break;

              // Skips flags, index and the two arguments: 8 bytes when they are words, 6 when
              // bytes. The last component is never skipped, since the loop breaks first.
              if ((flags & ArgumentsAreWordsFlag) != 0)
                gl += 8;
              else
                gl += 6;

              // skip scale data
              if ((flags & WeHaveAScaleFlag) != 0)
                gl += 2;
              else if ((flags & WeHaveAnXandYScaleFlag) != 0)
                gl += 4;
              else if ((flags & WeHaveTwoByTwoFlag) != 0)
                gl += 8;
            }

            r.Components = components.ToArray();
          }
        }
      }
    }

    public GlyphData[] Glyphs => this.glyphs;

    internal static unsafe void WriteMerged(
        FontWriter writer,
        List<TableRecord> records,
        List<FontTables> tables,
        ref bool usesLocaLong,
        int numGlyphs)
    {
      // Each slot takes the first non-null glyph found for it across tables; later copies are only
      // compared with it.
      var combinedGlyphs = new GlyphData[numGlyphs];
      {
        int n = tables.Count;
        for (int i = 0; i < n; i++)
        {
          var glyfTable = tables[i].GlyfData;
          if (glyfTable != null)
          {
            var glyphs = glyfTable.Glyphs;
            bool inconsistent = false;

            // A table of another length, lengths differing by more than one byte, or differing
            // bytes over the shorter length all lead to the mismatch exception.
            if (glyphs.Length != numGlyphs)
            {
              inconsistent = true;
            }
            else
            {
              for (int gl = 0; gl < numGlyphs; gl++)
              {
                var current = glyphs[gl];
                if (current != null)
                {
                  var copy = combinedGlyphs[gl];
                  if (copy == null)
                  {
                    combinedGlyphs[gl] = current;
                  }
                  else
                  {
                    byte[] a1 = current.Data, a2 = copy.Data;
                    int n1 = a1.Length, n2 = a2.Length;
                    if (Math.Abs(n1 - n2) > 1)
                    {
                      inconsistent = true;
                    }
                    else
                    {
                      bool check;
                      fixed (byte* pa1 = a1)
                      {
                        fixed (byte* pa2 = a2)
                        {
                          check = CoreUtilities.BytesEqual(pa1, pa2, Math.Min(n1, n2));
                        }
                      }

                      if (!check)
                      {
                        inconsistent = true;
                        break;
                      }
                    }
                  }
                }
              }
            }

            if (inconsistent)
            {
              throw new Exception(string.Format(GrapeCity.Documents.Common.Localization.Strings.MergedSubsetsMismatch, "GlyphTable"));
            }
          }
        }
      }

      var locations = new int[numGlyphs + 1];
      int startPos = writer.Position;
      var glyfRecord = new TableRecord { Tag = TableTag.glyf, Offset = startPos };
      int lastPos = 0;
      // Null glyphs get zero length, so their location equals the next one. Each glyph is padded
      // to an even offset so the short loca format, which stores offset / 2, stays exact.
      for (int gl = 0; gl < numGlyphs; gl++)
      {
        locations[gl] = lastPos;
        var glyph = combinedGlyphs[gl];
        if (glyph != null)
        {
          writer.WriteBytes(glyph.Data);
          lastPos = writer.Position - startPos;
          if ((lastPos & 1) != 0)
          {
            writer.WriteByte(0);
            lastPos++;
          }
        }
      }

      locations[numGlyphs] = lastPos;
      // The glyf length excludes the 4-byte alignment padding written next.
      glyfRecord.Length = lastPos;
      records.Add(glyfRecord);
      writer.PadToFourBytes();
      // The short format holds offset / 2 in 16 bits. Example: lastPos 140000 gives 70000 > 65535,
      // so 32-bit offsets are used.
      usesLocaLong = (lastPos >> 1 > 65535);

      // Write location table.
      startPos = writer.Position;
      var locaRecord = new TableRecord { Tag = TableTag.loca, Offset = startPos };
      if (!usesLocaLong)
      {
        for (int i = 0; i < locations.Length; i++)
        {
          writer.WriteInt16(locations[i] >> 1);
        }
      }
      else
      {
        for (int i = 0; i < locations.Length; i++)
        {
          writer.WriteInt32(locations[i]);
        }
      }

      locaRecord.Length = writer.Position - startPos;
      records.Add(locaRecord);
      writer.PadToFourBytes();
    }

    /// <summary>
    /// With setToSaveMin null, every glyph is written without padding; otherwise glyphs outside the
    /// set become empty and written ones are padded to even offsets.
    /// </summary>
    internal void WriteSubset(
        FontWriter writer,
        List<TableRecord> records,
        HashSet<ushort> setToSaveMin,
        ref bool usesLocaLong)
    {
      int glNum = this.glyphs.Length;
      var locations = new int[glNum + 1];

      int startPos = writer.Position;
      var glyfRecord = new TableRecord { Tag = TableTag.glyf, Offset = startPos };
      int lastPos = 0;
      bool upgraded = false;

      for (int i = 0; i < glNum; i++)
      {
        locations[i] = lastPos;
        var gl = this.glyphs[i];
        if (gl != null)
        {
          if (setToSaveMin == null || setToSaveMin.Contains((ushort)i))
          {
            writer.WriteBytes(gl.Data);
            lastPos = writer.Position - startPos;
            if ((lastPos & 1) != 0)
            {
              if (setToSaveMin == null)
                upgraded = true; // odd offsets require the long location format
              else
              {
                writer.WriteByte(0);
                lastPos++;
              }
            }
          }
        }
      }

      locations[glNum] = lastPos;
      glyfRecord.Length = lastPos;
      records.Add(glyfRecord);
      writer.PadToFourBytes();

      // Any odd offset in the unpadded case forces 32-bit locations, since offset / 2 would lose
      // the low bit.
      usesLocaLong = (upgraded || (lastPos >> 1) > 65535);

      // Write location table.
      startPos = writer.Position;
      var locaRecord = new TableRecord { Tag = TableTag.loca, Offset = startPos };
      if (!usesLocaLong)
      {
        for (int i = 0; i < locations.Length; i++)
        {
          writer.WriteInt16(locations[i] >> 1);
        }
      }
      else
      {
        for (int i = 0; i < locations.Length; i++)
        {
          writer.WriteInt32(locations[i]);
        }
      }

      locaRecord.Length = writer.Position - startPos;
      records.Add(locaRecord);
      writer.PadToFourBytes();
    }

    // adds the components of the composite glyphs in the set to the set
    internal void CollectDependencies(HashSet<ushort> set)
    {
      // Serializes walks through this method, which share the visiting flags of the glyphs.
      lock (this)
      {
        var currentGlyphArray = this.glyphs;
        for (int i = 0; i < currentGlyphArray.Length; i++)
        {
          var glyph = currentGlyphArray[i];
          // Glyphs added to the set during the loop are handled by the recursion in
          // MarkDependencies, so one pass is enough.
          if (glyph != null && glyph.HasComponents && set.Contains((ushort)i))
            glyph.MarkDependencies(set, currentGlyphArray);
        }
      }
    }

    /// <summary>
    /// The raw bytes of one glyph plus the header values and component indices that the writers and
    /// the dependency walk need.
    /// </summary>
    public class GlyphData
    {
      readonly byte[] data;

      // indices of the component glyphs if the glyph is a composite one
      private ushort[] components;

      // bbox xMin as read from the font
      private short xMin;

      // bbox yMin as read from the font
      private short yMin;

      // bbox xMax as read from the font
      private short xMax;

      // bbox yMax as read from the font
      private short yMax;

      private bool visiting;

      internal GlyphData(byte[] data)
      {
        this.data = data;
      }

      public byte[] Data => data;

      public bool HasComponents => this.components != null;

      public ushort[] Components
      {
        get => this.components;
        internal set => this.components = value;
      }

      public short XMin
      {
        get => this.xMin;
        internal set => this.xMin = value;
      }

      public short YMin
      {
        get => this.yMin;
        internal set => this.yMin = value;
      }

      public short XMax
      {
        get => this.xMax;
        internal set => this.xMax = value;
      }

      public short YMax
      {
        get => this.yMax;
        internal set => this.yMax = value;
      }

      /// <summary>
      /// Adds each glyph reachable through components to s, depth first. visiting stops the walk
      /// from looping when a glyph reaches itself again, and finally clears it even if the walk
      /// throws.
      /// </summary>
      internal void MarkDependencies(HashSet<ushort> s, GlyphData[] info)
      {
        if (this.visiting)
          return;

        this.visiting = true;
        try
        {
          foreach (ushort lo in this.components)
          {
            s.Add(lo);
            var gl = info[lo];
            if (gl != null && gl.HasComponents)
            {
              gl.MarkDependencies(s, info);
            }
          }
        }
        finally
        {
          this.visiting = false;
        }
      }
    }
  }
}
