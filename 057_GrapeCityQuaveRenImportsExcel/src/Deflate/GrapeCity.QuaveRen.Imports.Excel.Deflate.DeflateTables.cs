/*
 * Holds the fixed tables of the Deflate format and the helpers that turn symbol frequencies into
 * Huffman codes and codes into decoding trees. The static constructor fills the length and
 * distance base and extra-bit tables, the code-length order and the fixed literal and distance
 * codes, then builds trees for the fixed codes from those arrays. EncodeLength and EncodeDistance
 * map match lengths and distances to a code plus extra bits. LimitLengths picks bounded code
 * lengths by package-merge, BuildCodes turns lengths into canonical codes, BuildTrees turns codes
 * into bit-walk trees, and RunLengthEncode packs a length list into code-length symbols.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Imports.Excel;

namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
	internal sealed class DeflateTables
	{
		internal static CodeEntry[] FixedLiteralCodes;
		internal static CodeEntry[] FixedDistanceCodes;
		internal static HuffmanTrees FixedTrees;
		internal static readonly int[] CodeLengthOrder;
		internal static readonly int[] LengthBase;
		internal static readonly int[] LengthExtraBits;
		internal static readonly int[] DistanceBase;
		internal static readonly int[] DistanceExtraBits;
        static DeflateTables()
        {
            FixedLiteralCodes = new CodeEntry[288];
            FixedDistanceCodes = new CodeEntry[32];
            // This is a permutation of the 19 code-length symbols; entry 3 is never assigned, so
            // it keeps the array default 0.
            CodeLengthOrder = new int[19];
            CodeLengthOrder[0] = 16;
            CodeLengthOrder[1] = 17;
            CodeLengthOrder[2] = 18;
            CodeLengthOrder[4] = 8;
            CodeLengthOrder[5] = 7;
            CodeLengthOrder[6] = 9;
            CodeLengthOrder[7] = 6;
            CodeLengthOrder[8] = 10;
            CodeLengthOrder[9] = 5;
            CodeLengthOrder[10] = 11;
            CodeLengthOrder[11] = 4;
            CodeLengthOrder[12] = 12;
            CodeLengthOrder[13] = 3;
            CodeLengthOrder[14] = 13;
            CodeLengthOrder[15] = 2;
            CodeLengthOrder[16] = 14;
            CodeLengthOrder[17] = 1;
            CodeLengthOrder[18] = 15;
            // Each entry is the smallest match length for length codes 257 through 285, and the
            // last code stands for 258 alone.
            LengthBase = new int[29];
            LengthBase[0] = 3;
            LengthBase[1] = 4;
            LengthBase[2] = 5;
            LengthBase[3] = 6;
            LengthBase[4] = 7;
            LengthBase[5] = 8;
            LengthBase[6] = 9;
            LengthBase[7] = 10;
            LengthBase[8] = 11;
            LengthBase[9] = 13;
            LengthBase[10] = 15;
            LengthBase[11] = 17;
            LengthBase[12] = 19;
            LengthBase[13] = 23;
            LengthBase[14] = 27;
            LengthBase[15] = 31;
            LengthBase[16] = 35;
            LengthBase[17] = 43;
            LengthBase[18] = 51;
            LengthBase[19] = 59;
            LengthBase[20] = 67;
            LengthBase[21] = 83;
            LengthBase[22] = 99;
            LengthBase[23] = 115;
            LengthBase[24] = 131;
            LengthBase[25] = 163;
            LengthBase[26] = 195;
            LengthBase[27] = 227;
            LengthBase[28] = 258;
            LengthExtraBits = new int[29];
            // Indices 0-7 keep 0 extra bits, and from 8 the count rises by one every four codes
            // (8→1, 12→2, up to 24→5). Index 28 is outside the loop, so 258 keeps 0 extra bits.
            int lengthCode = 8;
            int lengthBits = 0;
            for (; lengthCode < 28; lengthCode++)
            {
                if (lengthCode % 4 == 0)
                {
                    lengthBits++;
                }
                LengthExtraBits[lengthCode] = lengthBits;
            }
            DistanceBase = new int[30];
            DistanceBase[0] = 1;
            DistanceBase[1] = 2;
            DistanceBase[2] = 3;
            DistanceBase[3] = 4;
            DistanceBase[4] = 5;
            DistanceBase[5] = 7;
            DistanceBase[6] = 9;
            DistanceBase[7] = 13;
            DistanceBase[8] = 17;
            DistanceBase[9] = 25;
            DistanceBase[10] = 33;
            DistanceBase[11] = 49;
            DistanceBase[12] = 65;
            DistanceBase[13] = 97;
            DistanceBase[14] = 129;
            DistanceBase[15] = 193;
            DistanceBase[16] = 257;
            DistanceBase[17] = 385;
            DistanceBase[18] = 513;
            DistanceBase[19] = 769;
            DistanceBase[20] = 1025;
            DistanceBase[21] = 1537;
            DistanceBase[22] = 2049;
            DistanceBase[23] = 3073;
            DistanceBase[24] = 4097;
            DistanceBase[25] = 6145;
            DistanceBase[26] = 8193;
            DistanceBase[27] = 12289;
            DistanceBase[28] = 16385;
            DistanceBase[29] = 24577;
            DistanceExtraBits = new int[30];
            // Distance codes 0-3 have no extra bits, and from 4 the count rises every two codes,
            // reaching 13 at indices 28 and 29.
            int distanceCode = 4;
            int distanceBits = 0;
            for (; distanceCode < 30; distanceCode++)
            {
                if (distanceCode % 2 == 0)
                {
                    distanceBits++;
                }
                DistanceExtraBits[distanceCode] = distanceBits;
            }
            // In the fixed literal code, symbols 0-143 get 8-bit values starting at 48, so symbol
            // 0 is 00110000.
            for (int symbol = 0; symbol <= 143; symbol++)
            {
                FixedLiteralCodes[symbol].iy = 48 + symbol;
                FixedLiteralCodes[symbol].iz = 8;
            }
            // Symbols 144-255 get 9-bit values starting at 400, which is 110010000.
            for (int symbol = 144; symbol <= 255; symbol++)
            {
                FixedLiteralCodes[symbol].iy = 400 + symbol - 144;
                FixedLiteralCodes[symbol].iz = 9;
            }
            // Symbols 256-279 get 7-bit values from 0, and 280-287 get 8-bit values from 192.
            for (int symbol = 256; symbol <= 279; symbol++)
            {
                FixedLiteralCodes[symbol].iy = symbol - 256;
                FixedLiteralCodes[symbol].iz = 7;
            }
            for (int symbol = 280; symbol <= 287; symbol++)
            {
                FixedLiteralCodes[symbol].iy = 192 + symbol - 280;
                FixedLiteralCodes[symbol].iz = 8;
            }
            // All 32 fixed distance symbols use 5 bits, and each value equals its symbol.
            for (int symbol = 0; symbol <= 31; symbol++)
            {
                FixedDistanceCodes[symbol].iy = symbol;
                FixedDistanceCodes[symbol].iz = 5;
            }
            // The trees come last because BuildTrees reads both arrays filled above.
            FixedTrees = BuildTrees(FixedLiteralCodes, FixedDistanceCodes);
        }

		/// <summary>
		/// Returns the dot product of the two arrays, so weights needs at least values.Length
		/// entries.
		/// </summary>
		internal static int WeightedSum(int[] values, int[] weights)
		{
			int sum = 0;
			for (int index = 0; index < values.Length; index++)
			{
				sum += values[index] * weights[index];
			}
			return sum;
		}

		/// <summary>
		/// Counts the bits the symbols would take under the fixed codes as count times the fixed
		/// iz, without extra bits. literalCounts may hold at most 288 entries and distanceCounts at
		/// most 32.
		/// </summary>
		internal static int ComputeCost(int[] literalCounts, int[] distanceCounts)
		{
			int cost = 0;
			for (int index = 0; index < literalCounts.Length; index++)
			{
				cost += literalCounts[index] * FixedLiteralCodes[index].iz;
			}
			for (int index = 0; index < distanceCounts.Length; index++)
			{
				cost += distanceCounts[index] * FixedDistanceCodes[index].iz;
			}
			return cost;
		}

		/// <summary>
		/// Copies each length into iz of a fresh array and lets AssignCanonicalCodes fill iy; a
		/// symbol of length 0 keeps iy at 0.
		/// </summary>
		internal static CodeEntry[] BuildCodes(int[] lengths)
		{
			CodeEntry[] codes = new CodeEntry[lengths.Length];
			for (int index = 0; index < lengths.Length; index++)
			{
				codes[index].iz = lengths[index];
			}
			AssignCanonicalCodes(codes);
			return codes;
		}

		/// <summary>
		/// Codes of one length come out consecutive in symbol order, and each longer length starts
		/// after the shorter ones, shifted left. codes must have at least one entry, because
		/// codes[0] seeds the maximum.
		/// </summary>
		internal static void AssignCanonicalCodes(CodeEntry[] codes)
		{
			int maxLength = codes[0].iz;
			for (int index = 1; index < codes.Length; index++)
			{
				if (maxLength < codes[index].iz)
				{
					maxLength = codes[index].iz;
				}
			}
			int[] lengthCounts = new int[maxLength + 1];
			for (int index = 0; index < codes.Length; index++)
			{
				lengthCounts[codes[index].iz]++;
			}
			int[] nextCode = new int[maxLength + 1];
			int code = 0;
			// Zeroing the count for length 0 keeps unused symbols from pushing the first code
			// values up.
			lengthCounts[0] = 0;
			for (int bits = 1; bits <= maxLength; bits++)
			{
				// Addition binds before the shift, so this is (code + count of the previous
				// length) << 1. For lengths {2,1,3,3}: nextCode[1]=0, nextCode[2]=(0+1)<<1=2,
				// nextCode[3]=(2+1)<<1=6.
				code = code + lengthCounts[bits - 1] << 1;
				nextCode[bits] = code;
			}
			for (int index = 0; index < codes.Length; index++)
			{
				int length = codes[index].iz;
				if (length != 0)
				{
					// In that example symbol 1 gets 0, symbol 0 gets 10, and symbols 2 and 3 get
					// 110 and 111.
					codes[index].iy = nextCode[length];
					nextCode[length]++;
				}
			}
		}

		internal static HuffmanTrees BuildTrees(CodeEntry[] literalCodes, CodeEntry[] distanceCodes)
		{
			return new HuffmanTrees()
			{
                LiteralTree = BuildTree(literalCodes),
			    DistanceTree = BuildTree(distanceCodes)
			};
		}

		/// <summary>
		/// Gathers only the symbols with a nonzero iz, in symbol order, and splits them from a root
		/// at depth 0 with an empty prefix.
		/// </summary>
		internal static TreeNode BuildTree(CodeEntry[] codes)
		{
			int count = 0;
			SymbolEntry[] entries = new SymbolEntry[codes.Length];
			for (int symbol = 0; symbol < codes.Length; symbol++)
			{
				if (codes[symbol].iz > 0)
				{
					SymbolEntry entry = default(SymbolEntry);
					entry.Symbol = (ushort)symbol;
					entry.Code = codes[symbol];
					entries[count++] = entry;
				}
			}
			return BuildNode(entries, count, 0, 0);
		}

		/// <summary>
		/// An entry whose code equals prefix at exactly this depth makes the node a leaf. The other
		/// entries go left or right by their next bit, read from the most significant end. A leaf
		/// never gets children, and a side with no entries stays null.
		/// </summary>
		private static TreeNode BuildNode(SymbolEntry[] entries, int count, int prefix, int depth)
		{
			SymbolEntry[] left = new SymbolEntry[count];
			SymbolEntry[] right = new SymbolEntry[count];
			TreeNode node = new TreeNode();
			node.IsLeaf = false;
			int rightCount = 0;
			int leftCount = 0;
			for (int index = 0; index < count; index++)
			{
				SymbolEntry entry = entries[index];
				if (entry.Code.iz == depth && entry.Code.iy == prefix)
				{
					node.IsLeaf = true;
					node.Symbol = entry.Symbol;
					continue;
				}
				// This parses as (iy >> (iz - depth - 1)) & 1, the bit at position depth from the
				// top. For 110 at depth 0 it shifts by 2 and yields 1, so the entry goes right.
				if ((entry.Code.iy >> entry.Code.iz - depth - 1 & 1) != 0)
					right[rightCount++] = entry;
				else
					left[leftCount++] = entry;
			}
			if (!node.IsLeaf)
			{
				if (leftCount > 0)
					node.Left = BuildNode(left, leftCount, prefix << 1, depth + 1);
				if (rightCount > 0)
					node.Right = BuildNode(right, rightCount, prefix << 1 | 1, depth + 1);
			}
			return node;
		}

		/// <summary>
		/// Takes a length symbol from 257 to 285; 265 gives base 11 with 1 extra bit, covering
		/// 11-12.
		/// </summary>
		internal static void DecodeLength(int code, out int baseLength, out int extraBits)
		{
			baseLength = LengthBase[code - 257];
			extraBits = LengthExtraBits[code - 257];
		}

		/// <summary>
		/// length must lie in 3..258.
		/// </summary>
		internal static void EncodeLength(int length, out int code, out int extraValue, out int extraBits)
		{
			int index = Array.BinarySearch(LengthBase, length);
			if (index < 0)
			{
				// A length that is not itself a base gives the complement of its insertion point,
				// and one less is the largest base below it. 14 lies between 13 and 15, giving
				// index 9, code 266 and extra value 1 in 1 bit. 258 is found exactly and gives
				// code 285 with no extra bits.
				index = ~index - 1;
			}
			code = index + 257;
			extraValue = length - LengthBase[index];
			extraBits = LengthExtraBits[index];
		}

		/// <summary>
		/// This does the same lookup for distances, which must be at least 1. For example, 100
		/// follows base 97 and gives code 13 with extra value 3 in 5 bits.
		/// </summary>
		internal static void EncodeDistance(int distance, out int code, out int extraValue, out int extraBits)
		{
			int index = Array.BinarySearch(DistanceBase, distance);
			if (index < 0)
			{
				index = ~index - 1;
			}
			code = index;
			extraValue = distance - DistanceBase[index];
			extraBits = DistanceExtraBits[index];
		}

		/// <summary>
		/// Returns a length no greater than maxBits for each used symbol and 0 for each unused one.
		/// </summary>
		internal static int[] LimitLengths(int[] frequencies, int maxBits)
		{
            return LengthLimiter.ComputeLengths(frequencies, maxBits);
		}

		internal static int[] LimitLengthsTo15(int[] frequencies)
		{
            return LengthLimiter.ComputeLengths(frequencies, 15);
		}

		/// <summary>
		/// These are the extra-bit widths after the code-length symbols that RunLengthEncode
		/// writes, where 16 repeats a length and 17 and 18 encode zero runs.
		/// </summary>
		internal static int CodeLengthExtraBits(int symbol)
		{
			switch (symbol)
			{
				case 16:
					return 2;
				case 17:
					return 3;
				case 18:
					return 7;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Each extra value goes into its own entry right after a 16, 17 or 18, so a reader needs
		/// CodeLengthExtraBits to tell extra values from symbols.
		/// </summary>
		internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
		{
			IntBuffer result = new IntBuffer();
			int position = 0;
			while (position < count)
			{
				if (lengths[offset + position] == 0)
				{
					int zeros = 0;
					do
					{
						zeros++;
					}
					while (position + zeros < count && zeros < 138 && lengths[offset + position + zeros] == 0);
					// One or two zeros are written literally. Runs of 3-10 become 17 plus zeros-3
					// (0-7), and runs of 11-138 become 18 plus zeros-11 (0-127).
					if (zeros < 3)
					{
						if (zeros >= 1)
							result.Add(0);
						if (zeros >= 2)
							result.Add(0);
					}
					else if (zeros < 11)
					{
						result.Add(17);
						result.Add(zeros - 3);
					}
					else
					{
						result.Add(18);
						result.Add(zeros - 11);
					}
					position += zeros;
				}
				else
				{
					// A nonzero length is written once, and up to 6 following copies can then fold
					// into a 16.
					int value = lengths[offset + position++];
					result.Add(value);
					int repeats = 0;
					while (position + repeats < count && repeats < 6 && lengths[offset + position + repeats] == value)
					{
						repeats++;
					}
					// Fewer than 3 repeats are not consumed, so later passes handle them. For 5 5
					// 5 5 5 the output is 5, 16, 1.
					if (repeats >= 3)
					{
						result.Add(16);
						result.Add(repeats - 3);
						position += repeats;
					}
				}
			}
			return result.ToArray();
		}

		private sealed class LengthLimiter
		{
			/// <summary>
			/// Sorts the frequencies ascending, drops the zeros, computes lengths for the rest and
			/// scatters them back to their symbols. No used symbol yields all zeros, and one used
			/// symbol gets length 1.
			/// </summary>
			internal static int[] ComputeLengths(int[] frequencies, int maxBits)
			{
				int[] order = new int[frequencies.Length];
				int[] sorted = new int[frequencies.Length];
				for (int index = 0; index < order.Length; index++)
				{
					order[index] = index;
				}
				Array.Copy(frequencies, sorted, frequencies.Length);
				// Sorting with a second array reorders order in step with sorted, so order[i]
				// stays the symbol of sorted[i].
				Array.Sort(sorted, order);
				int first = 0;
				while (first < sorted.Length && sorted[first] == 0)
				{
					first++;
				}
				int[] used = new int[sorted.Length - first];
				Array.Copy(sorted, first, used, 0, used.Length);
				int[] lengths;
				if (used.Length == 0)
					lengths = new int[0];
				else if (used.Length == 1)
					lengths = new int[] { 1 };
				else
					lengths = PackageMerge(used, maxBits);
				int[] result = new int[frequencies.Length];
				for (int index = 0; index < lengths.Length; index++)
				{
					// Adding first skips the zero-frequency prefix of the sorted order.
					result[order[index + first]] = lengths[index];
				}
				return result;
			}

			/// <summary>
			/// Each level merges the original ascending weights with pairs summed from the level
			/// below. The backward pass then counts how often each weight is picked, and that count
			/// is its code length.
			/// </summary>
			private static int[] PackageMerge(int[] weights, int maxBits)
			{
				int count = weights.Length;
				int[][] levels = new int[maxBits][];
				levels[0] = weights;
				// With an odd number of items, the largest one is left unpaired and dropped.
				int[] packages = new int[weights.Length / 2];
				for (int index = 0; index < packages.Length; index++)
				{
					packages[index] = weights[index * 2] + weights[index * 2 + 1];
				}
				for (int level = 1; level < maxBits; level++)
				{
					int[] merged = Merge(packages, weights);
					levels[level] = merged;
					packages = new int[merged.Length / 2];
					for (int index = 0; index < packages.Length; index++)
					{
						packages[index] = merged[index * 2] + merged[index * 2 + 1];
					}
				}
				int[] lengths = new int[count];
				int take = count - 1;
				// The pass starts with 2(count-1) items at the top level. Items equal to the next
				// weight go to that symbol; the rest are packages, whose parts are scanned one
				// level down. Weights {1,1,2} with maxBits 2 give level 1 = [1,1,2,2], whose 4
				// items add 1 to each symbol plus one package. The first 2 items of level 0 then
				// add 1 to the first two symbols, giving {2,2,1}.
				for (int level = maxBits - 1; level >= 0; level--)
				{
					int[] items = levels[level];
					int packageCount = 0;
					int symbol = 0;
					for (int position = 0; position < take * 2; position++)
					{
						if (symbol < weights.Length && weights[symbol] == items[position])
						{
							lengths[symbol]++;
							symbol++;
						}
						else
						{
							packageCount++;
						}
					}
					take = packageCount;
				}
				return lengths;
			}

			/// <summary>
			/// Merges two ascending arrays, and on equal values the item from second comes first,
			/// so an original weight precedes an equal package as the equality scan in PackageMerge
			/// expects.
			/// </summary>
			private static int[] Merge(int[] first, int[] second)
			{
				int[] merged = new int[first.Length + second.Length];
				int firstIndex = 0;
				int secondIndex = 0;
				int target = 0;
				while (firstIndex < first.Length && secondIndex < second.Length)
				{
					if (first[firstIndex] < second[secondIndex])
						merged[target++] = first[firstIndex++];
					else
						merged[target++] = second[secondIndex++];
				}
				while (firstIndex < first.Length)
				{
					merged[target++] = first[firstIndex++];
				}
				while (secondIndex < second.Length)
				{
					merged[target++] = second[secondIndex++];
				}
				return merged;
			}
		}

		/// <summary>
		/// Pairs a symbol with its code while BuildNode partitions entries.
		/// </summary>
		private struct SymbolEntry
		{
			internal CodeEntry Code;
			internal ushort Symbol;
		}
	}
}
