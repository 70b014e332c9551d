/*
 * Reads and writes fixed-size big-endian records, and stores sets of code point ranges that can be
 * tested for membership and saved. SpanRecord packs six bytes in one of two layouts, chosen by bit
 * 23 of its first 24-bit word. TripleRecord packs three 24-bit fields into nine bytes, with
 * 0xFFFFFF in the last field standing for -1. CodePointRangeSet answers Contains from a bitmap for
 * code points below 0x2000 and from a binary search over the remaining ranges. It writes a compact
 * little-endian form that its Stream constructor reads back, and both constructors end by calling
 * BuildLookup.
 */
namespace GrapeCity.Documents.OpenType
{
    using Documents.Text;
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal struct SpanRecord
    {
        /// <summary>
        /// When bit 23 of the first 24-bit word is set, the record uses the compact layout: a
        /// 23-bit Start, an 8-bit Length, then Value and Kind bytes.
        /// </summary>
        private const int CsUnicodeLengthFlag = 0x800000;
        private const int CsCodeMask = 0x7FFFFF;

        public int Start;
        public ushort Length;
        public byte Value;
        public byte Kind;

        // reads 6 bytes
        internal unsafe SpanRecord(byte* data)
        {
            // Builds a 24-bit big-endian value from the first three bytes; for example 00 12 34
            // gives 0x1234.
            int value = (*data << 8) + data[1];
            value = (value << 8) + data[2];

            // With the flag clear, Start takes all 24 bits and Length takes 16. Kind is set to
            // 0xFF to mark this layout, so WriteTo writes the record back the same way.
            if ((value & CsUnicodeLengthFlag) == 0)
            {
                // all 24 bits for Start
                this.Start = value;
                this.Length = (ushort)((data[3] << 8) + data[4]);
                this.Value = data[5];
                this.Kind = 0xFF;
            }
            else
            {
                // Start only has 23 bits
                this.Start = value & CsCodeMask;

                // In the compact layout Length is a single byte, so it ranges from 0 to 255.
                this.Length = data[3];
                this.Value = data[4];
                this.Kind = data[5];
            }
        }

        /// <summary>
        /// End is exclusive: Start 10 and Length 5 give End 15.
        /// </summary>
        internal int End { get { return this.Start + this.Length; } }

        // always writes 6 bytes
        internal void WriteTo(Byte[] buffer)
        {
            uint value = (uint)this.Start;

            // Kind 0xFF selects the long layout with no flag. Any other Kind sets bit 23 and
            // writes only the low byte of Length.
            if (this.Kind == 0xFF)
            {
                buffer[0] = (byte)(value >> 16);
                buffer[1] = (byte)(value >> 8);
                buffer[2] = (byte)value;
                buffer[3] = (byte)(this.Length >> 8);
                buffer[4] = (byte)this.Length;
                buffer[5] = this.Value;
            }
            else
            {
                // Start must fit in 23 bits here, because bit 23 carries the layout flag.
                value |= CsUnicodeLengthFlag;
                buffer[0] = (byte)(value >> 16);
                buffer[1] = (byte)(value >> 8);
                buffer[2] = (byte)value;
                buffer[3] = (byte)this.Length;
                buffer[4] = this.Value;
                buffer[5] = this.Kind;
            }
        }
    }

    internal struct TripleRecord
    {
        public int Key;
        public int Low;
        public int High;

        // reads 9 bytes
        internal unsafe TripleRecord(byte* data)
        {
            // The + operator binds tighter than <<, so each line computes ((b0 << 8) + b1) << 8,
            // then adds b2, giving a 24-bit big-endian value.
            this.Key = ((*data << 8) + data[1] << 8) + data[2];
            this.Low = ((data[3] << 8) + data[4] << 8) + data[5];
            this.High = ((data[6] << 8) + data[7] << 8) + data[8];
            // A 24-bit all-ones value is read as -1, which marks High as unknown.
            if (this.High == 0xFFFFFF)
                this.High = -1;
        }

        internal void WriteTo(byte[] buffer) // writes 9 bytes
        {
            uint value = (uint)this.Key;

            buffer[0] = (byte)(value >> 16);
            buffer[1] = (byte)(value >> 8);
            buffer[2] = (byte)value;

            value = (uint)this.Low;
            buffer[3] = (byte)(value >> 16);
            buffer[4] = (byte)(value >> 8);
            buffer[5] = (byte)value;

            // Every negative High is written as FF FF FF, so reading it back always yields -1.
            if (this.High >= 0)
            {
                value = (uint)this.High;

                buffer[6] = (byte)(value >> 16);
                buffer[7] = (byte)(value >> 8);
                buffer[8] = (byte)value;
            }
            else
            {
                // -1 to represent Unknown
                buffer[6] = 0xff;
                buffer[7] = 0xff;
                buffer[8] = 0xff;
            }
        }
    }

    internal struct CodePointRange
    {
        public int Start;
        public int End;

        internal CodePointRange(int start, int end)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Expects the list sorted by Start and edits it in place, merging ranges that overlap or
        /// touch (End + 1 equal to the next Start). For example [1,3],[4,6],[9,9] becomes
        /// [1,6],[9,9].
        /// </summary>
        internal static void MergeAdjacent(List<CodePointRange> ranges)
        {
            for (int i = 0; i < ranges.Count; ++i)
            {
                CodePointRange c = ranges[i];
                bool modified = false;
                int n = i + 1;

                while (n < ranges.Count)
                {
                    CodePointRange d = ranges[n];
                    // A gap of at least one missing code point ends the merge: End 6 and Start 8
                    // give 7 < 8, so the loop breaks.
                    if (c.End + 1 < d.Start)
                        break;

                    // Math.Max keeps c from shrinking when d lies entirely inside it.
                    c.End = Math.Max(d.End, c.End);
                    ranges.RemoveAt(n);
                    modified = true;
                }

                if (modified)
                    ranges[i] = c;
            }
        }
    }

    internal class CodePointRangeSet
    {
        /// <summary>
        /// 256 words of 32 bits each give 8192 bits, one for every code point below 0x2000.
        /// </summary>
        private uint[] lowBits;
        private readonly CodePointRange[] ranges;
        /// <summary>
        /// Index of the first range that reaches 0x2000 or above; the binary search in Contains
        /// starts from this index.
        /// </summary>
        private int firstLargeRangeIndex;

        internal CodePointRangeSet(CodePointRange[] ranges)
        {
            this.ranges = ranges;
            this.BuildLookup();
        }

        private void BuildLookup()
        {
            uint[] cs = new uint[256];
            this.lowBits = cs;

            CodePointRange[] rg = this.ranges;
            int idx = -1;

            // unchecked lets 1 << 31 become a negative int; the cast to uint then sets the top
            // bit.
            unchecked
            {
                for (int n = 0; n < rg.Length; ++n)
                {
                    var rn = rg[n];
                    int from = rn.Start;
                    // Expects ranges sorted by Start: the first range that starts at or above
                    // 0x2000 ends the bitmap pass.
                    if (from < 0x2000)
                    {
                        int to = rn.End;
                        if (to < 0x2000)
                        {
                            for (int i = from; i <= to; ++i)
                                cs[i >> 5] |= (uint)(1 << (i & 31));
                            continue;
                        }

                        // A range that straddles 0x2000 fills the bitmap up to 0x1FFF and also
                        // becomes the first large range, so its upper part is found by the search.
                        for (int i = from; i < 0x2000; ++i)
                            cs[i >> 5] |= (uint)(1 << (i & 31));

                        idx = n;
                        break;
                    }

                    idx = n;
                    break;
                }
            };

            // When no range reaches 0x2000, idx becomes the last index, or -1 for an empty array.
            // Contains then rejects every code point at or above 0x2000, through its bounds test
            // or its empty check.
            if (idx < 0)
                idx = rg.Length - 1;

            this.firstLargeRangeIndex = idx;
        }

        internal bool Contains(int codePoint)
        {
            // For example, 0x41 reads word 2, bit 1.
            if (codePoint < 0x2000)
                return ((this.lowBits[codePoint >> 5] & (1 << (codePoint & 31))) != 0);

            CodePointRange[] rg = this.ranges;
            int l = this.firstLargeRangeIndex;
            int h = rg.Length - 1;
            // An empty set (its data missing) holds no code point.
            if (h < 0)
                return false;

            unchecked
            {
                // Code points outside the span of the large ranges are rejected before the binary
                // search starts.
                if (codePoint >= rg[l].Start && codePoint <= rg[h].End)
                {
                    while (l <= h)
                    {
                        int m = (l + h) >> 1;
                        if (codePoint < rg[m].Start)
                        {
                            h = m - 1;
                        }
                        else if (codePoint > rg[m].End)
                        {
                            l = m + 1;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Three bytes for the count, three for each single-point range above zero and five for
        /// every other range.
        /// </summary>
        internal int GetSerializedSize() // size in bytes
        {
            // For example, ranges [0,0], [5,5] and [10,20] take 3 + 5 + 3 + 5 = 16 bytes.
            int n = 3; // total count

            var rg = this.ranges;
            for (int i = 0, c = rg.Length; i < c; ++i)
            {
                var rn = rg[i];
                // A single point at zero uses the five-byte form, because negating zero cannot
                // mark it as a single point.
                n += rn.Start == rn.End && rn.Start != 0 ? 3 : 5;
            }

            return n;
        }

        internal unsafe void Serialize(byte* data) // writes GetSerializedSize() bytes
        {
            var rg = this.ranges;
            int c = rg.Length;
            LittleEndian.WriteUInt24(data, c);
            data += 3;

            for (int i = 0; i < c; ++i)
            {
                var rn = rg[i];
                if (rn.Start == rn.End && rn.Start != 0)
                {
                    // A negative 24-bit start marks a single point; the Stream constructor negates
                    // it back.
                    LittleEndian.WriteInt24(data, -rn.Start);
                    data += 3;
                }
                else
                {
                    LittleEndian.WriteInt24(data, rn.Start);
                    // The width End - Start is stored as 16 bits, so it must be at most 65535 to
                    // be read back intact.
                    LittleEndian.WriteUInt16(data + 3, rn.End - rn.Start);
                    data += 5;
                }
            }
        }

        /// <summary>
        /// Parses the layout that Serialize writes: a 24-bit count, then for each range either a
        /// negated single point (3 bytes) or a start plus a 16-bit width (5 bytes).
        /// </summary>
        internal unsafe CodePointRangeSet(Stream stream)
        {
            int count = (int)stream.Length;
            var bytes = BitFlags.bi(stream, count);
            fixed (byte* p = bytes)
            {
                byte* q = p;
                int c = LittleEndian.ReadUInt24(q);
                q += 3;

                CodePointRange[] rg = new CodePointRange[c];
                this.ranges = rg;
                for (int n = 0; n < c; ++n)
                {
                    int v = LittleEndian.ReadInt24(q);
                    // A non-negative value is a start followed by a 16-bit width; for example 10
                    // with width 5 gives [10,15].
                    if (v >= 0)
                    {
                        rg[n] = new CodePointRange(v, LittleEndian.ReadUInt16AsInt32(q + 3) + v);
                        q += 5;
                    }
                    else
                    {
                        rg[n] = new CodePointRange(-v, -v);
                        q += 3;
                    }
                }
            }

            // Ranges must be filled before this call, because BuildLookup reads them to build
            // lowBits and firstLargeRangeIndex.
            this.BuildLookup();
        }
    }
}
