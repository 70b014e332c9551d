/*
 * Parses a character-map table into subtables whose entries pair a 32-bit key with a glyph id.
 * Each key holds a base code in its high 16 bits and a second code in its low 16 bits. The outer
 * constructor walks the subtable headers. Each CmapSubtable reads either a flat list of pairs or a
 * class-pair grid, chosen by the high byte of its flags. It then builds a page index over the
 * keys, which FindIndex uses to narrow a binary search to one base code's run, so the key arrays
 * must stay in ascending order.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal unsafe class CmapTable2 : TableBase
    {
        private readonly CmapSubtable[] subtables;

        internal CmapTable2(byte* p)
        {
            // A nonzero value in the first 16 bits stops parsing, and the table keeps an empty
            // subtable array rather than null.
            if (0 != BigEndian.ReadUInt16AsInt32(p))
            {
                subtables = new CmapSubtable[0];
                return;
            }

            // Subtables follow a 4-byte header and sit back to back. Each one's 16-bit length, at
            // its own offset 2, moves the pointer to the next.
            int n = BigEndian.ReadUInt16AsInt32(p + 2);
            p += 4;
            subtables = new CmapSubtable[n];
            for (int i = 0; i < n; i++)
            {
                subtables[i] = new CmapSubtable(p);
                p += BigEndian.ReadUInt16AsInt32(p + 2);
            }
        }

        public CmapSubtable[] Subtables => subtables;

        public class CmapSubtable
        {
            /// <summary>
            /// There is one slot for each base code below 8192. Keys whose base is 8192 or more are
            /// not paged and are searched as one tail run.
            /// </summary>
            private const int PageCount = 8192;

            private uint[] codes;
            private short[] glyphIds;
            /// <summary>
            /// Maps a base code below PageCount to its slot in pageStarts, or holds a negative
            /// value when no key has that base.
            /// </summary>
            private readonly int[] pageIndex;
            /// <summary>
            /// Holds the start index in codes of each paged run, in order. It ends with a sentinel
            /// equal to the end of the last run, which is highStart or count.
            /// </summary>
            private readonly int[] pageStarts;
            private int count;
            /// <summary>
            /// Index of the first key whose base code is at least PageCount; it equals count when
            /// there is no such key.
            /// </summary>
            private readonly int highStart;
            private readonly ushort flags;

            internal unsafe CmapSubtable(byte* p)
            {
                flags = BigEndian.ReadUInt16BigEndian(p + 4);
                // A high byte of 2 selects the class-pair layout; any other value is read as a
                // list of 6-byte pairs.
                if ((flags >> 8) == 2)
                    ReadClassPairs(p);
                else
                    ReadPairs(p);

                var list = new List<int>();
                pageIndex = new int[PageCount];

                fixed (int* ptr = pageIndex)
                {
                    int* table = ptr;
                    // Slots must start negative so that FindIndex reports bases with no keys as
                    // absent; only bases seen in the loop below get a slot set.
                    CoreUtilities.FillWithOnes((long*)table);
                    int _pb = -1;
                    uint[] map = codes;
                    highStart = -1;
                    // One pass over the sorted keys: each time the base code rises, its slot
                    // records the next pageStarts position and the run's first key index. Example:
                    // keys 0x00410301, 0x00410308 and 0x00450301 give pageIndex[0x41]=0,
                    // pageIndex[0x45]=1 and pageStarts [0, 2, 3].
                    for (int n = 0; n < map.Length; n++)
                    {
                        int ph = (int)(map[n] >> 16);
                        if (_pb < ph)
                        {
                            // The first key at or past PageCount closes the last paged run with
                            // its index and starts the unpaged tail.
                            if (ph >= PageCount)
                            {
                                list.Add(n);
                                highStart = n;
                                break;
                            }
                            _pb = ph;
                            table[ph] = list.Count;
                            list.Add(n);
                        }
                    }
                    if (highStart < 0)
                    {
                        // With no tail, count both closes the last run and makes the tail range
                        // empty. With no keys at all, pageStarts is just [0].
                        highStart = count;
                        list.Add(count);
                    }
                }
                pageStarts = list.ToArray();
            }

            public int Count => count;
            public uint[] Codes => codes;
            public short[] GlyphIds => glyphIds;

            public bool HasFlag1 => (flags & 1) != 0;
            public bool HasFlag2 => (flags & 2) != 0;
            public bool HasFlag4 => (flags & 4) != 0;
            public bool HasFlag8 => (flags & 8) != 0;

            /// <summary>
            /// Returns the index in Codes and GlyphIds of the key (ch &lt;&lt; 16) | second, or -1.
            /// With the example keys above, FindIndex(0x41, 0x0308) reads slot 0, searches indices
            /// 0 to 1 and returns 1. A base with a negative slot returns -1 without searching.
            /// </summary>
            public int FindIndex(ushort ch, ushort second)
            {
                int left, right;
                if (ch < PageCount)
                {
                    right = pageIndex[ch];
                    if (right < 0) return -1;
                    left = pageStarts[right];
                    right = pageStarts[right + 1] - 1;
                }
                else
                {
                    // Bases at or above PageCount search the tail from highStart to the end.
                    left = highStart;
                    right = count - 1;
                }
                uint[] map = codes;
                uint val = ((uint)ch << 16) | second;
                while (left <= right)
                {
                    int mid = (left + right) >> 1;
                    uint v = map[mid];
                    if (val < v)
                        right = mid - 1;
                    else if (val > v)
                        left = mid + 1;
                    else
                        return mid;
                }
                return -1;
            }

            /// <summary>
            /// The pair count is at offset 6, and records start 8 bytes after it, at offset 14.
            /// Each record is a 32-bit key followed by a signed 16-bit glyph id.
            /// </summary>
            private unsafe void ReadPairs(byte* p)
            {
                p += 6;
                int n = BigEndian.ReadUInt16AsInt32(p);
                count = n;

                codes = new uint[n];
                glyphIds = new short[n];

                p += 8;
                for (int i = 0; i < n; i++)
                {
                    codes[i] = BigEndian.ReadUInt32(p);
                    glyphIds[i] = BigEndian.ReadInt16(p + 4);
                    p += 6;
                }
            }

            /// <summary>
            /// The two class arrays are found through the offsets at 8 and 10. Each holds a first
            /// code, a count, and one 16-bit value per code, where zero drops that code. Every kept
            /// first code is crossed with every kept second code, and the glyph id is read from the
            /// area at offset 12, at position value1 + value2.
            /// </summary>
            private unsafe void ReadClassPairs(byte* p)
            {
                byte* keyP = p + BigEndian.ReadUInt16AsInt32(p + 8);
                byte* valP= p + BigEndian.ReadUInt16AsInt32(p + 10);
                byte* glyIdP = p + BigEndian.ReadUInt16AsInt32(p + 12);

                var firstCode = BigEndian.ReadUInt16AsInt32(keyP);
                var count1 = BigEndian.ReadUInt16AsInt32(keyP + 2);

                keyP += 4;
                var firstVal = BigEndian.ReadUInt16AsInt32(valP);
                var count2 = BigEndian.ReadUInt16AsInt32(valP + 2);
                valP += 4;

                ushort[] counts1 = new ushort[count1];
                ushort[] counts2 = new ushort[count2];

                int _count1Valid = 0;
                int _count2Valid = 0;

                for (int i = 0; i < count1; i++)
                {
                    var val = BigEndian.ReadUInt16BigEndian(keyP);
                    if (val != 0)
                    {
                        counts1[i] = val;
                        _count1Valid++;
                    }
                    keyP += 2;
                }

                for (int i = 0; i < count2; i++)
                {
                    var val = BigEndian.ReadUInt16BigEndian(valP);
                    if (val != 0)
                    {
                        counts2[i] = val;
                        _count2Valid++;
                    }
                    valP += 2;
                }

                // Example: values [4, 0, 8] for first codes from 0x41, and [2] for second codes
                // from 0x301, give two keys. They are 0x00410301 (glyph read at 6) and 0x00430301
                // (glyph read at 10).
                var totalCount = _count1Valid * _count2Valid;

                count = totalCount;
                codes = new uint[totalCount];
                glyphIds = new short[totalCount];

                var counter = 0;

                // The outer loop runs over first codes and the inner over second codes, so keys
                // come out in ascending order, which the page index and binary search depend on.
                for (int i = 0; i < count1; i++)
                {
                    int tag = counts1[i];

                    if (tag == 0) continue;

                    uint v1 = (uint)((firstCode + i) << 16);

                    for (int j = 0; j < count2; j++)
                    {
                        int tag2 = counts2[j];

                        if (tag2 == 0) continue;

                        codes[counter] = (uint)(firstVal + j) | v1;
                        glyphIds[counter] = BigEndian.ReadInt16(glyIdP, tag + tag2);
                        counter++;
                    }
                }
            }
        }
    }
}
