/*
 * Supplies the deflate format's constant tables and Huffman helpers. These cover the fixed
 * literal/length and distance codes, the mapping of match lengths and distances to symbols plus
 * extra bits, and canonical code assignment from bit lengths. They also build decoding trees,
 * derive length-limited bit lengths from symbol frequencies, and run-length encode code-length
 * sequences. The static constructor fills the fixed code arrays and builds FixedTrees before any
 * static member is used. A usual path runs from frequencies through GetLimitedLengths or
 * GetDefaultLengths, then CreateCodes, then BuildTreePair, with RunLengthEncode packing the
 * lengths for transmission.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression {
    using System;

internal sealed class DeflateTables {
    internal static HuffmanCode[] FixedLiteralCodes;
    internal static HuffmanCode[] FixedDistanceCodes;
    internal static HuffmanTreePair FixedTrees;
    /// <summary>
    /// Order in which the 19 code-length-alphabet lengths are listed in a dynamic block header;
    /// entry k is the symbol whose length comes k-th.
    /// </summary>
    internal static readonly int[] CodeLengthOrder = new int[19] {
        16,
        17,
        18,
        0,
        8,
        7,
        9,
        6,
        10,
        5,
        11,
        4,
        12,
        3,
        13,
        2,
        14,
        1,
        15
    };
    /// <summary>
    /// Base match length for length symbols 257..285, indexed by symbol minus 257; LengthExtraBits
    /// gives how many bits are added to reach the actual length.
    /// </summary>
    internal static readonly int[] LengthBases = new int[29] {
        3,
        4,
        5,
        6,
        7,
        8,
        9,
        10,
        11,
        13,
        15,
        17,
        19,
        23,
        27,
        31,
        35,
        43,
        51,
        59,
        67,
        83,
        99,
        115,
        131,
        163,
        195,
        227,
        258
    };
    internal static readonly int[] LengthExtraBits = new int[29] {
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        0,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        3,
        4,
        4,
        4,
        4,
        5,
        5,
        5,
        5,
        0
    };
    /// <summary>
    /// Base distance for distance symbols 0..29; DistanceExtraBits gives the width of the offset
    /// added to each base.
    /// </summary>
    internal static readonly int[] DistanceBases = new int[30] {
        1,
        2,
        3,
        4,
        5,
        7,
        9,
        13,
        17,
        25,
        33,
        49,
        65,
        97,
        129,
        193,
        257,
        385,
        513,
        769,
        1025,
        1537,
        2049,
        3073,
        4097,
        6145,
        8193,
        12289,
        16385,
        24577
    };
    internal static readonly int[] DistanceExtraBits = new int[30] {
        0,
        0,
        0,
        0,
        1,
        1,
        2,
        2,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        6,
        7,
        7,
        8,
        8,
        9,
        9,
        10,
        10,
        11,
        11,
        12,
        12,
        13,
        13
    };

    static DeflateTables() {
        FixedLiteralCodes = new HuffmanCode[288];
        FixedDistanceCodes = new HuffmanCode[32];
        // Literals 0..143 get 8-bit codes 48..191.
        for (int i = 0; i <= 143; i++) {
            FixedLiteralCodes[i].Code = 48 + i;
            FixedLiteralCodes[i].Length = 8;
        }
        // Literals 144..255 get 9-bit codes 400..511.
        for (int j = 144; j <= 255; j++) {
            FixedLiteralCodes[j].Code = 400 + j - 144;
            FixedLiteralCodes[j].Length = 9;
        }
        // Symbols 256..279 get 7-bit codes 0..23.
        for (int k = 256; k <= 279; k++) {
            FixedLiteralCodes[k].Code = k - 256;
            FixedLiteralCodes[k].Length = 7;
        }
        // Symbols 280..287 get 8-bit codes 192..199, just after the 0..143 range.
        for (int l = 280; l <= 287; l++) {
            FixedLiteralCodes[l].Code = 192 + l - 280;
            FixedLiteralCodes[l].Length = 8;
        }
        for (int m = 0; m <= 31; m++) {
            FixedDistanceCodes[m].Code = m;
            FixedDistanceCodes[m].Length = 5;
        }
        FixedTrees = BuildTreePair(FixedLiteralCodes, FixedDistanceCodes);
    }

    internal static int DotProduct( int[] values, int[] weights) {
        int sum = 0;
        for (int i = 0; i < values.Length; i++) {
            sum += values[i] * weights[i];
        }
        return sum;
    }

    /// <summary>
    /// Estimates the size in bits of encoding the given symbol counts with the fixed codes;
    /// literalCounts may hold at most 288 entries and distanceCounts at most 32.
    /// </summary>
    internal static int CalculateBitCost( int[] literalCounts, int[] distanceCounts) {
        int bits = 0;
        for (int i = 0; i < literalCounts.Length; i++) {
            bits += literalCounts[i] * FixedLiteralCodes[i].Length;
        }
        for (int j = 0; j < distanceCounts.Length; j++) {
            bits += distanceCounts[j] * FixedDistanceCodes[j].Length;
        }
        return bits;
    }

    internal static HuffmanCode[] CreateCodes( int[] lengths) {
        HuffmanCode[] codes = new HuffmanCode[lengths.Length];
        for (int i = 0; i < lengths.Length; i++) {
            codes[i].Length = lengths[i];
        }
        AssignCodes(codes);
        return codes;
    }

    /// <summary>
    /// Assigns canonical codes in place from the existing lengths: codes of one length are
    /// consecutive, and shorter codes are numerically smaller. Reads codes[0] first, so the array
    /// must not be empty.
    /// </summary>
    internal static void AssignCodes( HuffmanCode[] codes) {
        int maxLength = codes[0].Length;
        for (int i = 1; i < codes.Length; i++) {
            if (maxLength < codes[i].Length) {
                maxLength = codes[i].Length;
            }
        }
        int[] lengthCounts = new int[maxLength + 1];
        for (int j = 0; j < codes.Length; j++) {
            lengthCounts[codes[j].Length]++;
        }
        int[] nextCodes = new int[maxLength + 1];
        int code = 0;
        // Zero-length entries are unused symbols and must not take up code space.
        lengthCounts[0] = 0;
        for (int k = 1; k <= maxLength; k++) {
            // Addition binds tighter than the shift, so this is (code + count of previous length)
            // doubled. For example, lengths {2,1,2} give next codes 0 for length 1 and 2 for
            // length 2, so the symbols get 10, 0 and 11.
            code = code + lengthCounts[k - 1] << 1;
            nextCodes[k] = code;
        }
        for (int l = 0; l < codes.Length; l++) {
            int length = codes[l].Length;
            if (length != 0) {
                codes[l].Code = nextCodes[length];
                nextCodes[length]++;
            }
        }
    }

    internal static HuffmanTreePair BuildTreePair( HuffmanCode[] literalCodes, HuffmanCode[] distanceCodes) {
        return new HuffmanTreePair {
            LiteralTree = BuildTree(literalCodes),
            DistanceTree = BuildTree(distanceCodes)
        };
    }

    /// <summary>
    /// Builds a binary decoding tree from the codes, skipping zero-length symbols; leaf Value is
    /// the symbol's index in the codes array.
    /// </summary>
    internal static HuffmanNode BuildTree( HuffmanCode[] codes) {
        CodeEntry[] entries = new CodeEntry [codes.Length];
        int count = 0;
        for (int i = 0; i < codes.Length; i++) {
            if (codes[i].Length > 0) {
                CodeEntry entry = default(CodeEntry);
                entry.Index = (ushort)i;
                entry.Symbol = codes[i];
                entries[count++] = entry;
            }
        }
        return BuildSubtree(entries, count, 0, 0);
    }

    /// <summary>
    /// Every entry reaching this call shares the top depth bits, given by prefix. An entry whose
    /// whole code equals prefix makes this node a leaf. The others are split by their next bit,
    /// reading codes from the most significant bit, so Left follows 0 and Right follows 1.
    /// </summary>
    private static HuffmanNode BuildSubtree( CodeEntry[] entries, int count, int prefix, int depth) {
        CodeEntry[] zeroEntries = new CodeEntry [count];
        CodeEntry[] oneEntries = new CodeEntry [count];
        HuffmanNode node = new HuffmanNode();
        node.IsLeaf = false;
        int oneCount = 0;
        int zeroCount = 0;
        for (int i = 0; i < count; i++) {
            CodeEntry entry = entries[i];
            if (entry.Symbol.Length == depth && entry.Symbol.Code == prefix) {
                node.IsLeaf = true;
                node.Value = entry.Index;
            } else if ((entry.Symbol.Code >> entry.Symbol.Length - depth - 1 & 1) != 0) {
                oneEntries[oneCount++] = entry;
            } else {
                zeroEntries[zeroCount++] = entry;
            }
        }
        // A leaf gets no children, so any entries sorted into the bit lists here are dropped.
        if (!node.IsLeaf) {
            if (zeroCount > 0) {
                node.Left = BuildSubtree(zeroEntries, zeroCount, prefix << 1, depth + 1);
            }
            if (oneCount > 0) {
                node.Right = BuildSubtree(oneEntries, oneCount, prefix << 1 | 1, depth + 1);
            }
        }
        return node;
    }

    /// <summary>
    /// Expects a length symbol in 257..285; for example, 266 yields base 13 with 1 extra bit,
    /// covering lengths 13 and 14.
    /// </summary>
    internal static void GetLengthBase( int symbol, out int baseLength, out int extraBits) {
        baseLength = LengthBases[symbol - 257];
        extraBits = LengthExtraBits[symbol - 257];
    }

    /// <summary>
    /// On no exact match, the complement of BinarySearch's result is the index of the first larger
    /// base, so one less is the bucket holding length. For example, length 20 gives insertion point
    /// 13, so index 12: symbol 269, base 19, extraValue 1, 2 extra bits. Lengths below 3 leave
    /// index -1.
    /// </summary>
    internal static void GetLengthCode( int length, out int symbol, out int extraValue, out int extraBits) {
        int index = Array.BinarySearch(LengthBases, length);
        if (index < 0) {
            index = ~index - 1;
        }
        symbol = index + 257;
        extraValue = length - LengthBases[index];
        extraBits = LengthExtraBits[index];
    }

    /// <summary>
    /// Uses the same bucket search as GetLengthCode. For example, distance 100 falls between 97 and
    /// 129, so index 13: symbol 13, extraValue 3, 5 extra bits.
    /// </summary>
    internal static void GetDistanceCode( int distance, out int symbol, out int extraValue, out int extraBits) {
        int index = Array.BinarySearch(DistanceBases, distance);
        if (index < 0) {
            index = ~index - 1;
        }
        symbol = index;
        extraValue = distance - DistanceBases[index];
        extraBits = DistanceExtraBits[index];
    }

    internal static int[] GetLimitedLengths( int[] frequencies, int maxBits) {
        return HuffmanCodeBuilder.BuildLengthLimitedCodes(frequencies, maxBits);
    }

    internal static int[] GetDefaultLengths( int[] frequencies) {
        return HuffmanCodeBuilder.BuildLengthLimitedCodes(frequencies, 15);
    }

    /// <summary>
    /// Width of the extra value that follows each repeat symbol in RunLengthEncode's output: 16
    /// repeats 3..6, 17 covers 3..10 zeros and 18 covers 11..138 zeros.
    /// </summary>
    internal static int GetRepeatExtraBits( int symbol) {
        switch (symbol) {
        case 16: return 2;
        case 17: return 3;
        case 18: return 7;
        default: return 0;
        }
    }

    /// <summary>
    /// The output mixes symbols and extra values: each 16, 17 or 18 is followed directly by its
    /// extra value, so readers must take the next element after them as a count, not a symbol.
    /// </summary>
    internal static int[] RunLengthEncode( int[] lengths, int offset, int count) {
        IntBuffer buffer = new IntBuffer();
        int i = 0;
        while (i < count) {
            if (lengths[offset + i] == 0) {
                int zeroRun = 0;
                do {
                    zeroRun++;
                } while (i + zeroRun < count && zeroRun < 138 && lengths[offset + i + zeroRun] == 0);
                // Runs of one or two zeros are written as literal zeros, since a repeat code needs
                // at least three.
                if (zeroRun < 3) {
                    if (zeroRun >= 1) {
                        buffer.Add(0);
                    }
                    if (zeroRun >= 2) {
                        buffer.Add(0);
                    }
                } else if (zeroRun < 11) {
                    buffer.Add(17);
                    buffer.Add(zeroRun - 3);
                } else {
                    buffer.Add(18);
                    buffer.Add(zeroRun - 11);
                }
                i += zeroRun;
            } else {
                // The first occurrence is always written literally, and 16 then repeats it up to
                // six more times. For example, five 5s become 5, 16, 1. A repeat of one or two is
                // not skipped, so the loop handles those entries again as fresh values.
                int value = lengths[offset + i++];
                buffer.Add(value);
                int repeat = 0;
                while (i + repeat < count && repeat < 6 && lengths[offset + i + repeat] == value) {
                    repeat++;
                }
                if (repeat >= 3) {
                    buffer.Add(16);
                    buffer.Add(repeat - 3);
                    i += repeat;
                }
            }
        }
        return buffer.ToArray();
    }

    private sealed class HuffmanCodeBuilder {
        /// <summary>
        /// Sorts frequencies ascending while carrying original indices, drops zero frequencies, and
        /// maps the computed lengths back to original positions. Unused symbols get length 0, and a
        /// single used symbol gets length 1.
        /// </summary>
        internal static int[] BuildLengthLimitedCodes( int[] frequencies, int maxBits) {
            int[] indices = new int[frequencies.Length];
            int[] sorted = new int[frequencies.Length];
            for (int i = 0; i < indices.Length; i++) {
                indices[i] = i;
            }
            Array.Copy(frequencies, sorted, frequencies.Length);
            Array.Sort(sorted, indices);
            int start = 0;
            while (start < sorted.Length && sorted[start] == 0) {
                start++;
            }
            int[] nonZero = new int[sorted.Length - start];
            Array.Copy(sorted, start, nonZero, 0, nonZero.Length);
            int[] codeLengths;
            if (nonZero.Length == 0) {
                codeLengths = new int[0];
            } else if (nonZero.Length == 1) {
                codeLengths = new int[] {
                    1
                };
            } else {
                codeLengths = PackageMerge(nonZero, maxBits);
            }
            int[] result = new int[frequencies.Length];
            for (int k = 0; k < codeLengths.Length; k++) {
                result[indices[k + start]] = codeLengths[k];
            }
            return result;
        }

        /// <summary>
        /// Expects ascending, nonzero frequencies and at least two of them. levels[0] holds the
        /// leaves, and each higher level merges the leaves with pairwise packages of the level
        /// below. Selection then walks down from the top level, taking 2*(n-1) items there. Every
        /// leaf taken adds one bit to that symbol, and the number of packages taken sets how many
        /// items to take from the level below.
        /// </summary>
        private static int[] PackageMerge( int[] frequencies, int maxBits) {
            int symbolCount = frequencies.Length;
            int[][] levels = new int[maxBits][];
            levels[0] = frequencies;
            int[] packages = new int[frequencies.Length / 2];
            for (int i = 0; i < packages.Length; i++) {
                packages[i] = frequencies[i * 2] + frequencies[i * 2 + 1];
            }
            for (int j = 1; j < maxBits; j++) {
                int[] merged = MergeSorted(packages, frequencies);
                levels[j] = merged;
                packages = new int[merged.Length / 2];
                for (int k = 0; k < packages.Length; k++) {
                    packages[k] = merged[k * 2] + merged[k * 2 + 1];
                }
            }
            int[] lengths = new int[symbolCount];
            int selected = symbolCount - 1;
            for (int level = maxBits - 1; level >= 0; level--) {
                int[] items = levels[level];
                int packageCount = 0;
                int leaf = 0;
                // Leaves are recognized by value in order, which relies on MergeSorted placing a
                // leaf before an equal package. For example, frequencies {1,2,3} with maxBits 2
                // give level 1 = {1,2,3,3}. Taking 4 items adds a bit to each symbol plus one
                // package, then 2 items from level 0 add bits to the first two symbols: lengths
                // {2,2,1}.
                for (int item = 0; item < selected * 2; item++) {
                    if (leaf < frequencies.Length && frequencies[leaf] == items[item]) {
                        lengths[leaf]++;
                        leaf++;
                    } else {
                        packageCount++;
                    }
                }
                selected = packageCount;
            }
            return lengths;
        }

        /// <summary>
        /// Merges two ascending arrays; on ties the element of second goes first because the
        /// comparison is strict.
        /// </summary>
        private static int[] MergeSorted( int[] first, int[] second) {
            int[] merged = new int[first.Length + second.Length];
            int i = 0;
            int j = 0;
            int k = 0;
            while (i < first.Length && j < second.Length) {
                if (first[i] < second[j]) {
                    merged[k++] = first[i++];
                } else {
                    merged[k++] = second[j++];
                }
            }
            while (i < first.Length) {
                merged[k++] = first[i++];
            }
            while (j < second.Length) {
                merged[k++] = second[j++];
            }
            return merged;
        }
    }
    private struct CodeEntry { internal HuffmanCode Symbol;
        internal ushort Index; }
}
/// <summary>
/// Growable int list used to collect RunLengthEncode's output; capacity starts at 16 and doubles
/// when full.
/// </summary>
internal class IntBuffer {
    private int[] items;
    private int count;
    public int Count {
        get {
            return count;
        }
    }

    public int this[int index] {
        get {
            return items[index];
        }
    }

    public IntBuffer() {
        items = new int[16];
    }

    /// <summary>
    /// Returns the index the value was stored at.
    /// </summary>
    public int Add( int value) {
        if (count == items.Length) {
            int[] array = new int[count * 2];
            Array.Copy(items, 0, array, 0, count);
            items = array;
        }
        items[count] = value;
        return count++;
    }

    public int[] ToArray() {
        int[] array = new int[count];
        Array.Copy(items, 0, array, 0, count);
        return array;
    }
}
/// <summary>
/// Decoding tree node; Value is meaningful only when IsLeaf is set, and Left/Right follow a 0 or 1
/// bit.
/// </summary>
internal sealed class HuffmanNode {
    internal bool IsLeaf;
    internal ushort Value;
    internal HuffmanNode Left;
    internal HuffmanNode Right;
}
internal sealed class HuffmanTreePair {
    internal HuffmanNode LiteralTree;
    internal HuffmanNode DistanceTree;
}
}
