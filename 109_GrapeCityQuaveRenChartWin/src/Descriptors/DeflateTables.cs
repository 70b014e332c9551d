using System;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// Contains static methods and classes that relate to the Deflate compression of data.
	/// </summary>
	internal sealed class DeflateTables
	{
		/// <summary>Holds the fixed literal and length tree.</summary>
		internal static HuffmanSymbol[] FixedLiteralCodes;

		/// <summary>Holds the fixed distance tree.</summary>
		internal static HuffmanSymbol[] FixedDistanceCodes;

		/// <summary>Holds the fixed tree structure.</summary>
		internal static CodeTreePair FixedTrees;

		/// <summary>The map of the code length lengths in their compressed order.</summary>
		internal static readonly int[] CodeLengthOrder;

		/// <summary>The base match lengths.</summary>
		internal static readonly int[] LengthBases;

		/// <summary>The number of extra bits needed for the match lengths.</summary>
		internal static readonly int[] LengthExtraBits;

		/// <summary>The base match distances.</summary>
		internal static readonly int[] DistanceBases;

		/// <summary>The number of extra bits needed for the match distances.</summary>
		internal static readonly int[] DistanceExtraBits;

		#region Static methods
		/// <summary>
		/// Fills the fixed Deflate code tables from RFC 1951. Each entry's aux gets the code and
		/// auy the bit count, the same fields AssignCodes fills.
		/// </summary>
		static DeflateTables()
		{
			// Initialize the fixed literal and length tree
			FixedLiteralCodes = new HuffmanSymbol[286 + 2];
			// The table has 288 entries: symbols 286 and 287 never occur in data but complete the
			// fixed code set. Symbols 0-143 take 8-bit codes starting at 48, so symbol 0 is
			// 00110000.
			for (int i = 0; i <= 143; i ++)
			{
				FixedLiteralCodes[i].aux = 48 + i;
				FixedLiteralCodes[i].auy = 8;
			}
			for (int i = 144; i <= 255; i ++)
			{
				FixedLiteralCodes[i].aux = 400 + i - 144;
				FixedLiteralCodes[i].auy = 9;
			}
			// End-of-block and the first length codes, 256-279, get the shortest codes: 7 bits
			// starting at 0.
			for (int i = 256; i <= 279; i ++)
			{
				FixedLiteralCodes[i].aux = i - 256;
				FixedLiteralCodes[i].auy = 7;
			}
			for (int i = 280; i <= 287; i ++)
			{
				FixedLiteralCodes[i].aux = 192 + i - 280;
				FixedLiteralCodes[i].auy = 8;
			}

			// Initialize the fixed distance tree
			FixedDistanceCodes = new HuffmanSymbol[32];
			// Only distance codes 0-29 are used; 30 and 31 fill out the 5-bit space.
			for (int i = 0; i <= 31; i ++)
			{
				FixedDistanceCodes[i].aux = i;
				FixedDistanceCodes[i].auy = 5;
			}

			// Intialize the fixed tree structures that wrap the two fixed trees
			FixedTrees = BuildTreePair(FixedLiteralCodes, FixedDistanceCodes);

			// Initialize the compress lengths map
			CodeLengthOrder = new int[] {16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15};

			// Initialize the length and distance conversion tables
			LengthBases = new int[] {3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
			                 67, 83, 99, 115, 131, 163, 195, 227, 258};
			// Indices 0-7 (codes 257-264) and index 28 (code 285) keep 0 extra bits. From index 8
			// each group of four gains one bit, so index 8 (base 11) covers 11-12 with 1 bit and
			// index 27 (base 227) has 5 bits.
			LengthExtraBits = new int[29];
			for (int i = 8; i < 28; i ++)
			{
				if ((i % 4) == 0)
					LengthExtraBits[i] = (i / 4) - 1;
				else
					LengthExtraBits[i] = LengthExtraBits[i - 1];
			}
			DistanceBases = new int[] {1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513,
			                 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577};
			// Indices 0-3 have no extra bits. From 4 each pair gains one, so code 4 (base 5)
			// covers 5-6 and code 29 (base 24577) uses 13 bits to reach 32768.
			DistanceExtraBits = new int[30];
			for (int i = 4; i < 30; i ++)
			{
				if ((i % 2) == 0)
					DistanceExtraBits[i] = (i / 2) - 1;
				else
					DistanceExtraBits[i] = DistanceExtraBits[i - 1];
			}
		}

		/// <summary>Gets the sum of the products of corresponding entries.</summary>
		/// <param name="frequencies">The array containing the symbol frequencies.</param>
		/// <param name="lengths">The array containing the code lengths.</param>
		/// <returns>The sum of the products of corresponding entries.</returns>
		internal static int WeightedSum(int[] frequencies, int[] lengths)
		{
			int i;
			int sum;

			// lengths must have at least as many entries as frequencies.
			sum = 0;
			for (i = 0; i < frequencies.Length; i ++)
				sum += frequencies[i] * lengths[i];

			return (sum);
		}


		/// <summary>Gets the number of bits needed to encode the given frequencies
		/// with the fixed trees.</summary>
		/// <param name="literalFrequencies">The frequencies of the literal/length symbols.</param>
		/// <param name="distanceFrequencies">The frequencies of the distance symbols.</param>
		/// <returns>The number of bits needed with the fixed trees.</returns>
		internal static int CalculateFixedCost(int[] literalFrequencies, int[] distanceFrequencies)
		{
			int i;
			int sum;

			// Counts Huffman code bits only, not extra bits or the block header. The frequency
			// arrays may not be longer than 288 and 32 entries.
			sum = 0;
			for (i = 0; i < literalFrequencies.Length; i ++)
				sum += literalFrequencies[i] * FixedLiteralCodes[i].auy;
			for (i = 0; i < distanceFrequencies.Length; i ++)
				sum += distanceFrequencies[i] * FixedDistanceCodes[i].auy;

			return (sum);
		}

		/// <summary>Provides method for shortcut to the codes.</summary>
		/// <param name="lengths">The list of bit lengths for the Huffman codes.</param>
		/// <returns>An array of Huffman code tables.</returns>
		internal static HuffmanSymbol[] CreateSymbols(int[] lengths)
		{
			int i;
			HuffmanSymbol[] codes;

			// A length of zero leaves that symbol without a code.
			codes = new HuffmanSymbol[lengths.Length];
			for (i = 0; i < lengths.Length; i ++)
				codes[i].auy = lengths[i];
			AssignCodes(codes);

			return (codes);
		}

		/// <summary>Assigns code values for the given items.</summary>
		/// <param name="items">The item list to process.</param>
		internal static void AssignCodes(HuffmanSymbol[] items)
		{
			int[] count;
			int[] next;
			int i, len, code, maxbits;
			int bits;

			// items must not be empty, because the first entry seeds the maximum.
			maxbits = items[0].auy;
			for (i = 1; i < items.Length; i ++)
			{
				if (items[i].auy > maxbits)
					maxbits = items[i].auy;
			}
			count = new int[maxbits + 1];
			for (i = 0; i < items.Length; i ++)
				count[items[i].auy] ++;
			// Zero-length symbols are counted at index 0. Clearing it keeps them from shifting the
			// first code of length 1.
			count[0] = 0;

			next = new int[maxbits + 1];
			code = 0;
			// Canonical numbering: the first code of each length follows the last code of the
			// shorter length, shifted left. Lengths {2,1,3,3} give next[1]=0, next[2]=2,
			// next[3]=6, so the codes are 10, 0, 110 and 111.
			for (bits = 1; bits <= maxbits; bits ++)
			{
				code += count[bits - 1];
				code <<= 1;
				next[bits] = code;
			}

			// Symbols of equal length get consecutive codes in symbol order.
			for (i = 0; i < items.Length; i ++)
			{
				len = items[i].auy;
				if (len != 0)
				{
					items[i].aux = next[len];
					next[len] ++;
				}
			}
		}

		/// <summary>Constructs a tree structure from two code tables.</summary>
		/// <param name="litlenCodes">The literal/lenght tree to wrap.</param>
		/// <param name="distCodes">The distance tree to wrap.</param>
		/// <returns>A tree structure containing the given code tables.</returns>
		internal static CodeTreePair BuildTreePair(HuffmanSymbol[] litlenCodes, HuffmanSymbol[] distCodes)
		{
			CodeTreePair result;

			result = new CodeTreePair();
			result.Literals = BuildTree(litlenCodes);
			result.Distances = BuildTree(distCodes);
			return (result);
		}

		/// <summary>Constructs a tree structure from a code table.</summary>
		/// <param name="codes">The list of codes to convert to a tree.</param>
		/// <returns>The root of the tree.</returns>
		internal static HuffmanNode BuildTree(HuffmanSymbol[] codes)
		{
			SymbolEntry[] nonzeroes;
			int nonzeroCount;
			int i;
			SymbolEntry item;

			// Only symbols with a nonzero length go in; a zero-length entry would match the empty
			// prefix and make the root a leaf. With no such symbols the root has no children.
			nonzeroes = new SymbolEntry[codes.Length];
			nonzeroCount = 0;
			for (i = 0; i < codes.Length; i ++)
			{
				if (codes[i].auy > 0)
				{
					item = new SymbolEntry();
					// The array index is the symbol, stored as ushort, so tables must stay below
					// 65536 entries.
					item.Code = (ushort)i;
					item.Symbol = codes[i];
					nonzeroes[nonzeroCount ++] = item;
				}
			}

			return (BuildSubtree(nonzeroes, nonzeroCount, 0, 0));
		}

		/// <summary>Constructs a tree structure from a list of codes.</summary>
		/// <param name="codes">The list of codes to convert to a tree.</param>
		/// <param name="codeCount">The number of code items in the list.</param>
		/// <param name="prefix">The prefix shared by the codes in the list.</param>
		/// <param name="bitCount">The number of bits defined by the prefix.</param>
		/// <returns>The root of the tree.</returns>
		private static HuffmanNode BuildSubtree(SymbolEntry[] codes, int codeCount, int prefix, int bitCount)
		{
			SymbolEntry[] t1, t2;
			HuffmanNode result;
			int item1Count, item2Count;
			int i;
			SymbolEntry item;

			t1 = new SymbolEntry[codeCount];
			item1Count = 0;
			t2 = new SymbolEntry[codeCount];
			item2Count = 0;

			result = new HuffmanNode();

			// Codes are read most significant bit first. An entry whose whole code equals the
			// prefix makes this node a leaf; every other entry splits on its next bit, 0 left and
			// 1 right. Codes must be prefix-free, or longer codes under a leaf are dropped.
			for (i = 0; i < codeCount; i ++)
			{
				item = codes[i];
				if (item.Symbol.aux == prefix && item.Symbol.auy == bitCount)
				{
					result.IsLeaf = true;
					result.Symbol = item.Code;
					continue;
				}

				// Shifting by auy - bitCount - 1 exposes the bit just after those already matched.
				// Code 110 (auy 3) at bitCount 1 shifts by 1 and gives 1.
				if ((((item.Symbol.aux >> ((item.Symbol.auy - bitCount) - 1)) & 0x1) != 0))
					t2[item2Count ++] = item;
				else
					t1[item1Count ++] = item;
			}

			if (!result.IsLeaf)
			{
				if (item1Count > 0)
					result.Left = BuildSubtree(t1, item1Count, prefix << 1, bitCount + 1);
				if (item2Count > 0)
					result.Right = BuildSubtree(t2, item2Count, (prefix << 1) | 0x1, bitCount + 1);
			}

			return (result);
		}

		/// <summary>Parses a length code and returns value and extra length.</summary>
		/// <param name="code">The length code to use to look up the information.</param>
		/// <param name="len">The length corresponding to the given code.</param>
		/// <param name="extraBits">The number of extra bits to retrieve.</param>
		internal static void GetLengthInfo(int code, out int len, out int extraBits)
		{
			// code must be 257-285, since the tables are indexed from 0.
			len = LengthBases[code - 257];
			extraBits = LengthExtraBits[code - 257];
		}

		/// <summary>Parses a match length and returns length code, extra bits value, and
		/// extra bit count.</summary>
		/// <param name="length">The match length to look up in the table.</param>
		/// <param name="code">The length code for the given length.</param>
		/// <param name="len">The value of the extra bits for the given code.</param>
		/// <param name="extraBits">The number of extra bits to write.</param>
		internal static void GetLengthCode(int length, out int code, out int len, out int extraBits)
		{
			int index;

			// An exact hit keeps its index; otherwise ~index is the first larger base, so one less
			// picks the largest base not above length. Length 12 gives code 265, extra value 1 in
			// 1 bit. Valid lengths are 3-258, and 258 matches index 28 exactly, giving code 285.
			index = Array.BinarySearch(LengthBases, length);
			if (index < 0)
				index = ~index - 1;

			code = index + 257;
			len = length - LengthBases[index];
			extraBits = LengthExtraBits[index];
		}

		/// <summary>Parses a distance and returns code, extra bits value, and
		/// extra bit count.</summary>
		/// <param name="dist">The distance to look up in the table.</param>
		/// <param name="code">The distance code for the given distance.</param>
		/// <param name="len">The value of the extra bits for the given code.</param>
		/// <param name="extraBits">The number of extra bits to write.</param>
		internal static void GetDistanceCode(int dist, out int code, out int len, out int extraBits)
		{
			int index;

			// Same lookup for distances 1-32768. Distance 6 lies between bases 5 and 7, giving
			// code 4, extra value 1 in 1 bit.
			index = Array.BinarySearch<int>(DistanceBases, dist);
			if (index < 0)
				index = ~index - 1;

			code = index;
			len = dist - DistanceBases[index];
			extraBits = DistanceExtraBits[index];
		}
		/// <summary>
		/// count is passed on as the maximum code length.
		/// </summary>
		internal static int[] ComputeLengthsWithLimit(int[] items, int count)
		{
			return (LengthCalculator.ComputeCodeLengths(items, count));
		}
		/// <summary>
		/// 15 bits is the Deflate limit for literal/length and distance codes.
		/// </summary>
		internal static int[] ComputeLengths(int[] items)
		{
			return (LengthCalculator.ComputeCodeLengths(items, 15));
		}

		/// <summary>
		/// Symbols 16, 17 and 18 carry 2, 3 and 7 extra bits; the lengths 0-15 carry none.
		/// </summary>
		internal static int GetCodeLengthExtraBits(int code)
		{
			switch (code)
			{
				case 16:
					return (2);
				case 17:
					return (3);
				case 18:
					return (7);
				default:
					return (0);
			}
		}

		/// <summary>
		/// Output puts each 16, 17 or 18 right before its extra-bit value, whose width
		/// GetCodeLengthExtraBits gives. An empty range gives an empty array.
		/// </summary>
		internal static int[] RunLengthEncode(int[] codeLengths, int start, int count)
		{
			int i, j, temp;
			IntBuffer items;

			items = new IntBuffer();
			i = 0;
			while (i < count)
			{
				// A nonzero length is written once before any 16, so 16 always repeats a length
				// already written.
				if (codeLengths[start + i] != 0)
				{
					temp = codeLengths[start + i];
					items.Add(temp);
					i ++;

					// Counts up to six further copies, and 16 needs at least three. Five 5s give
					// 5, 16, 1; eight 5s give 5, 16, 3, 5.
					for (j = 0; j + i < count && j < 6; j ++)
					{
						if (codeLengths[start + i + j] != temp)
							break;
					}
					if (j >= 3)
					{
						items.Add(16);
						items.Add(j - 3);
						i += j;
					}
					continue;
				}

				// Zero runs stop at 138, the most 18 can express. One or two zeros are written as
				// plain 0s; 3-10 become 17 with j-3, and 11-138 become 18 with j-11, so 20 zeros
				// give 18, 9.
				for (j = 0; j + i < count && j < 138 && codeLengths[start + i + j] == 0; j ++);
				if (j < 3)
				{
					if (j >= 1)
						items.Add(0);
					if (j >= 2)
						items.Add(0);
				}
				else if (j < 11)
				{
					items.Add(17);
					items.Add(j - 3);
				}
				else
				{
					items.Add(18);
					items.Add(j - 11);
				}

				i += j;
			}

			return (items.ToArray());
		}
		#endregion

		#region Nested classes
		/// <summary>Computes Huffman code lengths.</summary>
		private sealed class LengthCalculator
		{
			#region Private static methods
			/// <summary>Computes length-limited code lengths for the given
			/// sorted frequencies.</summary>
			/// <param name="frequencies">The sorted list of nonzero code frequencies.</param>
			/// <param name="maxBits">The maximum number of bits in the codes.</param>
			/// <returns>The code length of each frequency.</returns>
			private static int[] PackageMerge(int[] frequencies, int maxBits)
			{
				int length;
				int[][] lists;
				int[] prev, current, result;
				int i, j, n;
				int prevCount, currCount;

				// frequencies must be sorted ascending, nonzero and at least two long. lists[0]
				// holds the originals; each later list merges them with pair sums of the list
				// before, dropping an odd last item.
				length = frequencies.Length;

				lists = new int[maxBits][];
				lists[0] = frequencies;

				prevCount = frequencies.Length / 2;
				prev = new int[prevCount];
				for (i = 0; i < prevCount; i ++)
					prev[i] = frequencies[i * 2] + frequencies[(i * 2) + 1];

				for (i = 1; i < maxBits; i ++)
				{
					current = Merge(prev, frequencies);
					lists[i] = current;
					prevCount = current.Length / 2;
					prev = new int[prevCount];
					for (j = 0; j < prevCount; j ++)
						prev[j] = current[j * 2] + current[(j * 2) + 1];
				}

				// Walks back from the deepest list taking 2n items, with n starting at length-1.
				// Each original taken adds one bit to its symbol, and each package taken asks for
				// two items from the list below. {1,1,2} gives lengths {2,2,1}.
				result = new int[length];
				n = length - 1;
				for (i = maxBits - 1; i >= 0; i --)
				{
					current = lists[i];
					prevCount = 0;
					currCount = 0;
					for (j = 0; j < n * 2; j++)
					{
						// Originals are matched by value, which holds because Merge puts an
						// original ahead of an equal package and originals keep their sorted
						// order.
						if (currCount < length && frequencies[currCount] == current[j])
						{
							result[currCount] ++;
							currCount ++;
						}
						else
							prevCount ++;
					}

					n = prevCount;
				}

				return (result);
			}

			/// <summary>Merges and sorts the intermediary code lengths.</summary>
			/// <param name="prev">The packaged frequency list.</param>
			/// <param name="original">The original code frequency list.</param>
			/// <returns>A merged sorted list.</returns>
			private static int[] Merge(int[] prev, int[] original)
			{
				int count;
				int[] result;
				int prevIdx, origIdx, targIdx;

				count = prev.Length + original.Length;
				result = new int[count];
				prevIdx = origIdx = targIdx = 0;
				// On a tie the original goes first; the backward pass in PackageMerge relies on
				// this.
				for (;origIdx < original.Length && prevIdx < prev.Length;)
				{
					if (prev[prevIdx] < original[origIdx])
						result[targIdx ++] = prev[prevIdx ++];
					else
						result[targIdx ++] = original[origIdx ++];
				}
				for (; origIdx < original.Length; origIdx ++)
					result[targIdx ++] = original[origIdx];
				for (; prevIdx < prev.Length; prevIdx ++)
					result[targIdx ++] = prev[prevIdx];
				return (result);
			}
			#endregion

			#region Internal methods
			/// <summary>Computes the Huffman code lengths for the given frequencies.</summary>
			/// <param name="frequencies">The list of code frequencies.</param>
			/// <param name="maxBits">The maximum number of bits in the codes.
			/// </param>
			/// <returns>A list of Huffman code lengths.</returns>
			internal static int[] ComputeCodeLengths(int[] frequencies, int maxBits)
			{
				int i, j;
				int[] indices, sorted, nonzero, lengths, result;

				indices = new int[frequencies.Length];
				sorted = new int[frequencies.Length];
				for (i = 0; i < indices.Length; i ++)
					indices[i] = i;

				System.Array.Copy(frequencies, sorted, frequencies.Length);
				// The symbol indices are sorted along with the frequencies, so lengths found in
				// sorted order can be written back to their symbols.
				System.Array.Sort<int, int>(sorted, indices);

				// i ends as the number of zero frequencies. Those symbols keep length 0, and
				// indices[j + i] skips past them.
				for (i = 0; i < sorted.Length && sorted[i] == 0; i ++);
				nonzero = new int[sorted.Length - i];
				System.Array.Copy(sorted, i, nonzero, 0, nonzero.Length);

				// A single used symbol still needs a 1-bit code; with none, every length stays 0.
				if (nonzero.Length == 0)
					lengths = new int[0];
				else if (nonzero.Length == 1)
					lengths = new int[] {1};
				else
					lengths = PackageMerge(nonzero, maxBits);

				result = new int[frequencies.Length];
				for (j = 0; j < lengths.Length; j ++)
					result[indices[j + i]] = lengths[j];

				return (result);
			}
			#endregion
		}
		#endregion

		#region Private structures
		/// <summary>Represents a single item in a Huffman table tree.</summary>
		private struct SymbolEntry
		{
			/// <summary>Holds the original Huffman code.</summary>
			internal HuffmanSymbol Symbol;

			/// <summary>Holds the original symbol value.</summary>
			internal ushort Code;
		}
		#endregion
	}
}
