/*
 * Builds, from a block of big-endian bytes, a list of records that each hold a sorted set of glyph
 * ranges, and answers whether a glyph falls in one of them. The constructor walks fixed-size
 * record headers. When a header's flag bytes match, Read follows its pair entries to one of five
 * layout decoders, which all append ranges to one shared list. Read then sorts and merges that
 * list and caches its bounds, which Contains uses for a bounds check and a binary search. Records
 * that end up with no ranges are left out of Records.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
  internal class CoverageTable : TableBase
  {
    private CoverageRecord[] records;

    internal unsafe CoverageTable(byte* p)
    {
      // The record count is a 32-bit value at offset 4, and the first record header starts at
      // offset 8; each CoverageRecord constructor advances curr through its ref parameter.
      int nTables = BigEndian.ReadInt32(p + 4);

      var tables = new List<CoverageRecord>(nTables);

      var curr = p + 8;
      for (int i = 0; i < nTables; i++)
      {
        // Each header uses 48 bytes of curr whether or not it is kept; offsets inside it are taken
        // relative to p, the start of the whole table.
        var table = new CoverageRecord(ref curr, p);
        // Ranges stays null when the flag check fails or no range was decoded, so such records are
        // dropped and IndexOf positions refer to kept records only.
        if (table.Ranges != null)
        {
          tables.Add(table);
        }
      }
      Records = tables.ToArray();
    }

    internal CoverageRecord[] Records
    {
      get => records;
      private set => records = value;
    }

    // returns -1 if no record with the given coverage index was found
    internal int IndexOf(int index)
    {
      // Linear scan: the first kept record whose CoverageIndex equals index wins, and the result
      // is its position in Records, not the index itself.
      var tables = Records;
      for (int i = 0; i < tables.Length; i++)
      {
        if (tables[i].CoverageIndex == index) return i;
      }

      return -1;
    }

    private class RangeComparer : IComparer<CodePointRange>
    {
      /// <summary>
      /// Orders ranges by Start only; Read sorts with it before merging, and Contains needs that
      /// order for its binary search.
      /// </summary>
      public int Compare(CodePointRange a, CodePointRange b) => a.Start - b.Start;
    }

    /// <summary>
    /// One record header plus the glyph ranges decoded from the data it points to; only the
    /// constructor and Read write its state.
    /// </summary>
    internal class CoverageRecord
    {
      // first glyph covered by the record
      private int firstGlyph;

      // last glyph covered by the record
      private int lastGlyph;

      // index of the last range
      private int lastIndex;

      private int coverageIndex;

      // ranges sorted by their start
      private CodePointRange[] ranges;

      internal unsafe CoverageRecord(ref byte* ptr, byte* tableStart)
      {
        // The header holds a 32-bit offset to the pair entries (relative to the table start) at
        // byte 0 and their count at byte 8; bytes 44 to 47 carry the flag bytes tested below.
        var versionOrOffset = BigEndian.ReadInt32(ptr);
        var numPairs = BigEndian.ReadInt32(ptr + 8);

        ptr += 44;

        // CoverageIndex is set from the first flag byte even when the check fails; ranges are read
        // only when the first two bytes are equal, the third is 1 and the lowest bit of the fourth
        // is set.
        if ((CoverageIndex = *ptr) == ptr[1] && ptr[2] == 1 && (ptr[3] & 1) != 0)
        {
          this.Read(tableStart + versionOrOffset, numPairs);
        }

        // Leaves ptr at the next header, 48 bytes after where it started.
        ptr += 4;
      }

      internal int CoverageIndex
      {
        get => coverageIndex;
        private set => coverageIndex = value;
      }

      internal CodePointRange[] Ranges
      {
        get => ranges;
        private set => ranges = value;
      }

      internal unsafe bool Contains(int glyphId)
      {
        // Glyphs outside the cached bounds are rejected without searching. Example: ranges [3..5]
        // and [9..12], glyph 10: at m=0 End 5 is below 10, so l=1; m=1 contains 10 and the result
        // is true.
        if (glyphId >= firstGlyph && glyphId <= lastGlyph)
        {
          int l = 0, r = lastIndex;
          var va = this.Ranges;
          while (l <= r)
          {
            int m = l + r >> 1; // (l + r) / 2
            if (glyphId < va[m].Start) r = m - 1;
            else if (glyphId > va[m].End) l = m + 1;
            else return true;
          }
        }

        return false;
      }

      private unsafe void Read(byte* data, int nPairs)
      {
        // Every pair entry appends to this one list, so ranges from different entries are sorted
        // and merged together.
        var pairs = new List<CodePointRange>();

        byte* cTable = data;

        // Each pair entry is 8 bytes: first and last glyph as 16-bit values, then a 32-bit offset
        // from data to a block whose first 16 bits give its format.
        for (int i = 0; i < nPairs; i++, cTable += 8)
        {
          int left = BigEndian.ReadUInt16AsInt32(cTable);
          int right = BigEndian.ReadUInt16AsInt32(cTable + 2);
          var adjBase = data + BigEndian.ReadInt32(cTable + 4);
          ushort format = BigEndian.ReadUInt16BigEndian(adjBase);

          switch (format)
          {
            case 1: DoLocalArrayLayout(pairs, adjBase, left, right - left + 1); break;
            // Format 2 covers the whole first..last span without reading its block.
            case 2: pairs.Add(new CodePointRange(left, right)); break;
            case 3: DoPerGlyphLayout(pairs, adjBase, left, right - left + 1); break;
            case 4: DoPerClassSimple(pairs, adjBase); break;
            case 5: DoPerClassCustom(pairs, adjBase); break;
            default:
              ErrorThrower.ThrowErrorInt04(format);
              break;
          }
        }

        // With no ranges, Ranges stays null and the constructor of the table drops this record.
        if (pairs.Count > 0)
        {
          pairs.Sort(new RangeComparer());
          CodePointRange.MergeAdjacent(pairs); // merge adjacent ranges, search is faster

          // lastIndex is the top of the binary search, and the first and last glyph give Contains
          // its quick range test.
          lastIndex = (int)(pairs.Count - 1);
          firstGlyph = (int)pairs[0].Start;
          lastGlyph = (int)pairs[lastIndex].End;
          this.Ranges = pairs.ToArray();
        }
      }

      /// <summary>
      /// Reads leftCount + 1 32-bit values from offset 8 and marks glyph leftFirst + gl as covered
      /// when the value after its slot is greater than the value at its slot; runs of covered
      /// glyphs become one range. Example: leftFirst 10, values 0,0,4,8,8 cover glyphs 11 and 12,
      /// giving [11..12].
      /// </summary>
      private static unsafe void DoLocalArrayLayout(List<CodePointRange> pairs, byte* data, int leftFirst, int leftCount)
      {
        CodePointRange p = default;

        int prevKern = BigEndian.ReadInt32(data + 8);
        bool inProgress = false;
        data += 12;

        for (int gl = 0; gl < leftCount; gl++)
        {
          int currKern = prevKern;
          prevKern = BigEndian.ReadInt32(data);

          if (prevKern > currKern)
          {
            p.End = leftFirst + gl;
            if (!inProgress)
            {
              p.Start = p.End;
              inProgress = true;
            }
          }
          else if (inProgress)
          {
            pairs.Add(p);
            inProgress = false;
          }

          data += 4;
        }

        // Closes a run that reaches the last glyph.
        if (inProgress) pairs.Add(p);
      }

      /// <summary>
      /// Same rule as DoLocalArrayLayout, but with 16-bit values from offset 8, so each glyph's
      /// slot is 2 bytes wide.
      /// </summary>
      private static unsafe void DoPerGlyphLayout(List<CodePointRange> pairs, byte* data, int leftFirst, int leftCount)
      {
        CodePointRange p = default;

        int prevKern = BigEndian.ReadUInt16AsInt32(data + 8);
        bool inProgress = false;
        data += 10;

        for (int gl = 0; gl < leftCount; gl++)
        {
          int currKern = prevKern;
          prevKern = BigEndian.ReadUInt16AsInt32(data);

          if (prevKern > currKern)
          {
            p.End = leftFirst + gl;
            if (!inProgress)
            {
              p.Start = p.End;
              inProgress = true;
            }
          }
          else if (inProgress)
          {
            pairs.Add(p);
            inProgress = false;
          }

          data += 2;
        }

        if (inProgress)
        {
          pairs.Add(p);
        }
      }

      /// <summary>
      /// Walks nPairs + 1 entries of 4 bytes (glyph, value) from offset 12; an entry's glyph is
      /// covered when the next entry's value is greater, and a covered glyph not adjacent to the
      /// open run starts a new range. Example: entries (5,0),(6,2),(7,2),(9,3) give [5..5] and
      /// [7..7].
      /// </summary>
      private static unsafe void DoPerClassSimple(List<CodePointRange> pairs, byte* data)
      {
        CodePointRange p = default;

        int nPairs = BigEndian.ReadInt32(data + 8);
        int glyph = BigEndian.ReadUInt16AsInt32(data + 12);
        int kern = BigEndian.ReadUInt16AsInt32(data + 14);
        bool inProgress = false;

        data += 16;
        for (int i = 0; i < nPairs; i++)
        {
          int currKern = kern;
          kern = BigEndian.ReadUInt16AsInt32(data + 2);

          if (kern > currKern)
          {
            if (inProgress)
            {
              if (p.End + 1 == glyph)
              {
                p.End = glyph;
              }
              else
              {
                pairs.Add(p);
                p.Start = p.End = glyph;
              }
            }
            else
            {
              p.Start = p.End = glyph;
              inProgress = true;
            }
          }

          // glyph is taken from the entry whose value was just read, so the next pass tests that
          // glyph.
          glyph = BigEndian.ReadUInt16AsInt32(data);
          data += 4;
        }

        if (inProgress)
        {
          pairs.Add(p);
        }
      }

      /// <summary>
      /// Reads a 32-bit count at offset 20, then that many 16-bit values, folding each run of
      /// consecutive values into one range. Example: 3,4,5,8 gives [3..5] and [8..8]. A count of
      /// zero or less adds nothing.
      /// </summary>
      private static unsafe void DoPerClassCustom(List<CodePointRange> pairs, byte* data)
      {
        data += 20;
        int nKernVal = BigEndian.ReadInt32(data);

        if (nKernVal > 0)
        {
          data += 4;

          int prevKern = BigEndian.ReadUInt16AsInt32(data);
          CodePointRange curPair = new CodePointRange(prevKern, prevKern);
          data += 2;

          for (int i = 1; i < nKernVal; i++)
          {
            int currKern = BigEndian.ReadUInt16AsInt32(data);

            if (curPair.End + 1 == currKern)
            {
              curPair.End = currKern;
            }
            else
            {
              pairs.Add(curPair);
              curPair.Start = curPair.End = currKern;
            }

            data += 2;
          }

          // Flushes the last run, which the loop never adds.
          pairs.Add(curPair);
        }
      }
    }
  }
}
