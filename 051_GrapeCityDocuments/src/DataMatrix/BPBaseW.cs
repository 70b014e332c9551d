/*
 * Two encoders supply the version-specific steps of QRCodeEngineBase. Each installs its own static
 * table of per-version block layouts and a format mask, reports how many versions the table holds,
 * and overrides padding, function-pattern drawing and data-bit placement. AddPadding tops up the
 * bit stream and then writes alternating filler bytes 236 and 17 into DataBytes up to
 * TotalCodewords minus EccCodewords, throwing TooBigValue when the data already passes that point.
 * DrawFunctionPatterns sets fixed cells in modules and marks the cells it claims in reserved, and
 * PlaceDataBits skips reserved cells, so reserved must be filled before placement. After the last
 * codeword, both placers keep walking and mark the remaining cells of the walk as reserved.
 */
using System;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
	/// <summary>
	/// Version layouts come from the 40-entry table at the end of the class, and codewords from
	/// several blocks are interleaved while they are placed.
	/// </summary>
	internal class StandardQrEncoder : QRCodeEngineBase
	{
		/// <summary>
		/// Installs the static table below as Versions and sets this encoder's format mask.
		/// </summary>
		public StandardQrEncoder()
		{
			Versions = en;
			FormatMask = 21522;
		}

		/// <summary>
		/// Must equal the number of entries in the table below, which holds 40.
		/// </summary>
		protected override int VersionCount()
		{
			return 40;
		}

		/// <summary>
		/// Runs the base padding first, then may add four zero bits, then fills whole spare bytes
		/// by writing into DataBytes by index rather than through AppendBits.
		/// </summary>
		protected override void AddPadding()
		{
			base.AddPadding();
			VersionBlockInfo.BlockGroupInfo group = CurrentVersion.Groups [(int) ErrorCorrectionLevel];

			// The four zero bits are added only when strictly more than four bits of room remain.
			// With DataCodewords 19 (152 bits), BitCount 140 gets them (144 < 152) but BitCount
			// 148 does not (152 is not below 152).
			if (BitCount + 4 < group.DataCodewords * 8)
			{
				AppendBits(0, 4);
			}

			// j is BitCount rounded up to whole bytes, so a partly filled last byte counts as
			// used: 145 bits give 18 + 1 = 19.
			var j = BitCount >> 3;
			j += (BitCount % 8 == 0 ? 0 : 1);
			// l is how many filler bytes fit between the last used byte and the error-correction
			// codewords; a negative value means the data already reaches into that space.
			var l = CurrentVersion.TotalCodewords - group.EccCodewords - j;

			if (l < 0)
			{
				throw new

					BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}

			// Filler alternates 236, 17, 236, ... starting at index j. With TotalCodewords minus
			// EccCodewords equal to 19 and j = 16, indices 16, 17 and 18 get 236, 17 and 236.
			for (var i = 0; i < l; i++)
			{
				DataBytes [j++] = (byte) (i % 2 == 0 ? 236 : 17);
			}
		}

		/// <summary>
		/// Grid arguments are given as x then y, with x the first index of both arrays, for the
		/// draw calls and FillRect alike.
		/// </summary>
		protected override void DrawFunctionPatterns(int size, byte[,] modules, byte[,] reserved)
		{
			DrawFinderPattern(modules, 0, 0);
			DrawFinderPattern(modules, 0, size - 7);
			DrawFinderPattern(modules, size - 7, 0);
			// This single dark cell lies inside the 9×8 area reserved at (0, size-8) below, so
			// data placement never overwrites it.
			modules [8, size - 8] = 1;

			// Timing cells run from 8 to size-9 along row 6 and column 6. Only even positions are
			// set to 1, so odd positions keep whatever modules already held.
			for (var i = 8; i < size - 8; i += 2)
			{
				modules [i, 6] = modules [6, i] = 1;
			}

			var dim = CurrentVersion.AlignmentPositions;

			for (var n = 0; n < dim.Length; n++)
			{
				for (var k = 0; k < dim.Length; k++)
				{
					// The two tests skip the pairs (n=0,k=0), (n=0,k=last) and (n=last,k=0), the
					// three places that coincide with finder patterns. With positions {6, 18} only
					// n=k=1 remains, drawing one pattern whose 5×5 box starts at (16, 16); an
					// empty array draws none.
					if (n != 0 || (k != 0 && k != dim.Length - 1))
					{
						if (k != 0 || n != dim.Length - 1)
						{
							DrawAlignmentPattern(modules, dim [k] - 2, dim [n] - 2);
							// Each alignment pattern is reserved as the same 5×5 box, so it is
							// centred on the listed coordinates.
							FillRect(reserved, dim [k] - 2, dim [n] - 2, 5, 5, 1);
						}
					}
				}
			}

			// Finder corners are reserved as 9×9, 9×8 and 8×9 boxes, larger than the 7×7 patterns.
			// The timing row and column between them are then reserved, size-16 cells long
			// starting at position 8.
			FillRect(reserved, 0, 0, 9, 9, 1);
			FillRect(reserved, 0, size - 8, 9, 8, 1);
			FillRect(reserved, size - 8, 0, 8, 9, 1);
			FillRect(reserved, 8, 6, size - 16, 1, 1);
			FillRect(reserved, 6, 8, 1, size - 16, 1);

			// Only versions with nonzero VersionBits get the two extra 3×6 and 6×3 areas, at
			// (size-11, 0) and (0, size-11) next to the finders.
			if (CurrentVersion.VersionBits != 0)
			{
				FillRect(reserved, size - 11, 0, 3, 6, 1);
				FillRect(reserved, 0, size - 11, 6, 3, 1);
			}
		}

		/// <summary>
		/// Interleaves codewords from all blocks and writes their bits, most significant first,
		/// along a two-column zigzag that starts at cell (size-1, size-1). blockOffsets must hold
		/// each block's start index in codewords, with first-group blocks before second-group ones.
		/// Its entries are advanced in place at the switch to error-correction bytes, so the
		/// caller's array is changed.
		/// </summary>
		protected override void PlaceDataBits(int size, byte[] codewords, int[] blockOffsets, byte[,] reserved, byte[,] modules)
		{
			var group = CurrentVersion.Groups [(int) ErrorCorrectionLevel];
			// half selects column x or x-1, and dir is -1 while moving toward row 0 and +1 on the
			// way back. offset is the depth within each block, and block is the next block to
			// read.
			var half = 0;
			var offset = 0;
			var block = 0;
			int x, y;
			x = y = size - 1;
			var dir = -1;
			// limit is SecondDataPerBlock, or DataPerBlock when that is 0. eccLimit stays 0 during
			// the data phase, so the middle branch below cannot fire until the switch.
			var limit = group.SecondDataPerBlock == 0 ? group.DataPerBlock : group.SecondDataPerBlock;
			var eccLimit = 0;

			for (var i = 0; i < codewords.Length; i++)
			{
				// Reads the codeword at the current depth of the current block and moves to the
				// next block; the depth advances only after the last block has been read.
				var value = codewords [blockOffsets [block++] + offset];

				if (block >= blockOffsets.Length)
				{
					offset++;

					if (offset < limit)
					{
						// Once the depth reaches DataPerBlock, the first-group blocks are
						// exhausted and only second-group blocks, starting at index BlockCount,
						// are visited. With two blocks of 15 and two of 16, depths 0 to 14 read b0
						// to b3, and depth 15 reads only b2 and b3.
						block = offset >= group.DataPerBlock ? group.BlockCount : 0;
					}
					else if (offset < eccLimit)
					{
						block = 0;
					}
					else
					{
						// Data phase done: each offset is moved past its block's data, so depth
						// now indexes error-correction bytes. BlockSize minus DataPerBlock of them
						// are read per block, round-robin over all blocks, and limit becomes 0 so
						// the first branch no longer applies.
						block = limit = offset = 0;
						eccLimit = group.BlockSize - group.DataPerBlock;

						for (var k = 0; k < group.BlockCount; k++)
						{
							blockOffsets [k] += group.DataPerBlock;
						}

						for (var k = 0; k < group.SecondBlockCount; k++)
						{
							blockOffsets [k + group.BlockCount] += group.SecondDataPerBlock;
						}
					}
				}

				// A reserved cell does not consume a bit: bit-- makes the same bit retry at the
				// next cell.
				for (var bit = 0; bit < 8; bit++)
				{
					if (reserved [x - half, y] == 1)
					{
						bit--;
					}
					else
					{
						modules [x - half, y] = (byte) ((value & (128 >> bit)) != 0 ? 1 : 0);
					}

					// After both columns of the pair are visited, the walk steps one row in
					// direction dir.
					half++;

					if (half == 2)
					{
						half = 0;
						y += dir;

						// Leaving the grid reverses direction, restarts at that edge and moves two
						// columns left. Column 6 is stepped over to 5 because it holds the
						// vertical timing line.
						if (y < 0 || y >= size)
						{
							if (dir == -1)
							{
								dir = 1;
								y = 0;
							}
							else
							{
								dir = -1;
								y = size - 1;
							}

							x -= 2;

							if (x == 6)
							{
								x--;
							}
						}
					}
				}
			}

			// From the cell after the last placed bit to the end of the walk, every visited cell
			// is marked reserved, with the same zigzag and column-6 step.
			while (x >= 0)
			{
				reserved [x - half, y] = 1;
				half++;

				if (half == 2)
				{
					half = 0;
					y += dir;

					if (y < 0 || y >= size)
					{
						if (dir == -1)
						{
							dir = 1;
							y = 0;
						}
						else
						{
							dir = -1;
							y = size - 1;
						}

						x -= 2;

						if (x == 6)
						{
							x--;
						}
					}
				}
			}
		}

		/// <summary>
		/// One entry per version, 40 in all to match VersionCount. Each entry passes four
		/// BlockGroupInfo layouts and a byte array; the arrays start at 6 and grow from empty to
		/// seven values.
		/// </summary>
		private static readonly VersionBlockInfo[] en = new VersionBlockInfo []
		{
			new VersionBlockInfo (0,
				26,
				new VersionBlockInfo.BlockGroupInfo (1, 26, 19),
				new VersionBlockInfo.BlockGroupInfo (1, 26, 16),
				new VersionBlockInfo.BlockGroupInfo (1, 26, 13),
				new VersionBlockInfo.BlockGroupInfo (1, 26, 9),
				new byte [] {}),
			new VersionBlockInfo (0,
				44,
				new VersionBlockInfo.BlockGroupInfo (1, 44, 34),
				new VersionBlockInfo.BlockGroupInfo (1, 44, 28),
				new VersionBlockInfo.BlockGroupInfo (1, 44, 22),
				new VersionBlockInfo.BlockGroupInfo (1, 44, 16),
				new byte [] {6, 18}),
			new VersionBlockInfo (0,
				70,
				new VersionBlockInfo.BlockGroupInfo
					(1, 70, 55),
				new VersionBlockInfo.BlockGroupInfo (1, 70, 44),
				new VersionBlockInfo.BlockGroupInfo (2, 35, 17),
				new VersionBlockInfo.BlockGroupInfo (2, 35, 13),
				new byte [] {6, 22}),
			new VersionBlockInfo (0,
				100,
				new VersionBlockInfo.BlockGroupInfo (1, 100, 80),
				new VersionBlockInfo.BlockGroupInfo (2, 50, 32),
				new VersionBlockInfo.BlockGroupInfo (2, 50, 24),
				new VersionBlockInfo.BlockGroupInfo (4, 25, 9),
				new byte [] {6, 26}),
			new VersionBlockInfo (0,
				134,
				new VersionBlockInfo.BlockGroupInfo (1, 134, 108),
				new VersionBlockInfo.BlockGroupInfo (2, 67, 43),
				new VersionBlockInfo.BlockGroupInfo (2, 33, 15, 2),
				new VersionBlockInfo.BlockGroupInfo (2, 33, 11, 2),
				new byte [] {6, 30}),
			new VersionBlockInfo (0,
				172,
				new VersionBlockInfo.BlockGroupInfo (2, 86, 68),
				new VersionBlockInfo.BlockGroupInfo (4, 43, 27),
				new VersionBlockInfo.BlockGroupInfo (4, 43, 19),
				new VersionBlockInfo.BlockGroupInfo (4, 43, 15),
				new byte [] {6, 34}),
			new VersionBlockInfo (31892,
				196,
				new VersionBlockInfo.BlockGroupInfo (2, 98, 78),
				new VersionBlockInfo.BlockGroupInfo (4, 49, 31),
				new VersionBlockInfo.BlockGroupInfo (2, 32, 14, 4),
				new VersionBlockInfo.BlockGroupInfo (4, 39, 13, 1),
				new byte [] {6, 22, 38}),
			new VersionBlockInfo (34236,
				242,
				new VersionBlockInfo.BlockGroupInfo (2, 121, 97),
				new VersionBlockInfo.BlockGroupInfo (2, 60, 38, 2),
				new VersionBlockInfo.BlockGroupInfo (4, 40, 18, 2),
				new VersionBlockInfo.BlockGroupInfo (4, 40, 14, 2),
				new byte [] {6, 24, 42}),
			new VersionBlockInfo (39577,
				292,
				new VersionBlockInfo.BlockGroupInfo (2, 146, 116),
				new VersionBlockInfo.BlockGroupInfo (3, 58, 36, 2),
				new VersionBlockInfo.BlockGroupInfo (4, 36, 16, 4),
				new VersionBlockInfo.BlockGroupInfo (4, 36, 12, 4),
				new byte [] {6, 26, 46}),
			new VersionBlockInfo (42195,
				346,
				new VersionBlockInfo.BlockGroupInfo (2, 86, 68, 2),
				new VersionBlockInfo.BlockGroupInfo (4, 69, 43, 1),
				new VersionBlockInfo.BlockGroupInfo (6, 43, 19, 2),
				new VersionBlockInfo.BlockGroupInfo (6, 43, 15, 2),
				new byte [] {6, 28, 50}),
			new VersionBlockInfo (48118,
				404,
				new VersionBlockInfo.BlockGroupInfo (4, 101, 81),
				new VersionBlockInfo.BlockGroupInfo (1, 80, 50, 4),
				new VersionBlockInfo.BlockGroupInfo (4, 50, 22, 4),
				new VersionBlockInfo.BlockGroupInfo (3, 36, 12, 8),
				new byte [] {6, 30, 54}),
			new VersionBlockInfo (51042,
				466,
				new VersionBlockInfo.BlockGroupInfo (2, 116, 92, 2),
				new VersionBlockInfo.BlockGroupInfo (6, 58, 36, 2),
				new VersionBlockInfo.BlockGroupInfo (4, 46, 20, 6),
				new VersionBlockInfo.BlockGroupInfo (7, 42, 14, 4),
				new byte [] {6, 32, 58}),
			new VersionBlockInfo (55367,
				532,
				new VersionBlockInfo.BlockGroupInfo (4, 133, 107),
				new VersionBlockInfo.BlockGroupInfo (8, 59, 37, 1),
				new VersionBlockInfo.BlockGroupInfo (8, 44, 20, 4),
				new VersionBlockInfo.BlockGroupInfo (12, 33, 11, 4),
				new byte [] {6, 34, 62}),
			new VersionBlockInfo (58893,
				581,
				new VersionBlockInfo.BlockGroupInfo (3, 145, 115, 1),
				new VersionBlockInfo.BlockGroupInfo (4, 64, 40, 5),
				new VersionBlockInfo.BlockGroupInfo (11, 36, 16, 5),
				new VersionBlockInfo.BlockGroupInfo (11, 36, 12, 5),
				new byte [] {6, 26, 46, 66}),
			new VersionBlockInfo (63784,
				655,
				new VersionBlockInfo.BlockGroupInfo (5, 109, 87, 1),
				new VersionBlockInfo.BlockGroupInfo (5, 65, 41, 5),
				new VersionBlockInfo.BlockGroupInfo (5, 54, 24, 7),
				new VersionBlockInfo.BlockGroupInfo (11, 36, 12, 7),
				new byte [] {6, 26, 48, 70}),
			new VersionBlockInfo (68472,
				733,
				new VersionBlockInfo.BlockGroupInfo (5, 122, 98, 1),
				new VersionBlockInfo.BlockGroupInfo (7, 73, 45, 3),
				new VersionBlockInfo.BlockGroupInfo (15, 43, 19, 2),
				new VersionBlockInfo.BlockGroupInfo (3, 45, 15, 13),
				new byte [] {6, 26, 50, 74}),
			new VersionBlockInfo (70749,
				815,
				new VersionBlockInfo.BlockGroupInfo (1, 135, 107, 5),
				new VersionBlockInfo.BlockGroupInfo (10, 74, 46, 1),
				new VersionBlockInfo.BlockGroupInfo (1, 50, 22, 15),
				new VersionBlockInfo.BlockGroupInfo (2, 42, 14, 17),
				new byte [] {6, 30, 54, 78}),
			new VersionBlockInfo (76311,
				901,
				new VersionBlockInfo.BlockGroupInfo (5, 150, 120, 1),
				new VersionBlockInfo.BlockGroupInfo (9, 69, 43, 4),
				new VersionBlockInfo.BlockGroupInfo (17, 50, 22, 1),
				new VersionBlockInfo.BlockGroupInfo (2, 42, 14, 19),
				new byte [] {6, 30, 56, 82}),
			new VersionBlockInfo (79154,
				991,
				new VersionBlockInfo.BlockGroupInfo (3, 141, 113, 4),
				new VersionBlockInfo.BlockGroupInfo (3, 70, 44, 11),
				new VersionBlockInfo.BlockGroupInfo (17, 47, 21, 4),
				new VersionBlockInfo.BlockGroupInfo (9, 39, 13, 16),
				new byte [] {6, 30, 58, 86}),
			new VersionBlockInfo (84390,
				1085,
				new VersionBlockInfo.BlockGroupInfo (3, 135, 107, 5),
				new VersionBlockInfo.BlockGroupInfo (3, 67, 41, 13),
				new VersionBlockInfo.BlockGroupInfo (15, 54, 24, 5),
				new VersionBlockInfo.BlockGroupInfo (15, 43, 15, 10),
				new byte [] {6, 34, 62, 90}),
			new VersionBlockInfo (87683,
				1156,
				new VersionBlockInfo.BlockGroupInfo (4, 144, 116, 4),
				new VersionBlockInfo.BlockGroupInfo (17, 68, 42),
				new VersionBlockInfo.BlockGroupInfo (17, 50, 22, 6),
				new VersionBlockInfo.BlockGroupInfo (19, 46, 16, 6),
				new byte [] {6, 28, 50, 72, 94}),
			new VersionBlockInfo (92361,
				1258,
				new VersionBlockInfo.BlockGroupInfo (2, 139, 111, 7),
				new VersionBlockInfo.BlockGroupInfo (17, 74, 46),
				new VersionBlockInfo.BlockGroupInfo (7, 54, 24, 16),
				new VersionBlockInfo.BlockGroupInfo (34, 37, 13),
				new byte [] {6, 26, 50, 74, 98}),
			new VersionBlockInfo (96236,
				1364,
				new VersionBlockInfo.BlockGroupInfo (4, 151, 121, 5),
				new VersionBlockInfo.BlockGroupInfo (4, 75, 47, 14),
				new VersionBlockInfo.BlockGroupInfo (11, 54, 24, 14),
				new VersionBlockInfo.BlockGroupInfo (16, 45, 15, 14),
				new byte [] {6, 30, 54, 78, 102}),
			new VersionBlockInfo (102084,
				1474,
				new VersionBlockInfo.BlockGroupInfo (6, 147, 117, 4),
				new VersionBlockInfo.BlockGroupInfo (6, 73, 45, 14),
				new VersionBlockInfo.BlockGroupInfo (11, 54, 24, 16),
				new VersionBlockInfo.BlockGroupInfo (30, 46, 16, 2),
				new byte [] {6, 28, 54, 80, 106}),
			new VersionBlockInfo (102881,
				1588,
				new VersionBlockInfo.BlockGroupInfo (8, 132, 106, 4),
				new VersionBlockInfo.BlockGroupInfo (8, 75, 47, 13),
				new VersionBlockInfo.BlockGroupInfo (7, 54, 24, 22),
				new VersionBlockInfo.BlockGroupInfo (22, 45, 15, 13),
				new byte [] {6, 32, 58, 84, 110}),
			new VersionBlockInfo (110507,
				1706,
				new VersionBlockInfo.BlockGroupInfo (10, 142, 114, 2),
				new VersionBlockInfo.BlockGroupInfo (19, 74, 46, 4),
				new VersionBlockInfo.BlockGroupInfo (28, 50, 22, 6),
				new VersionBlockInfo.BlockGroupInfo (33, 46, 16, 4),
				new byte [] {6, 30, 58, 86, 114}),
			new VersionBlockInfo (110734,
				1828,
				new VersionBlockInfo.BlockGroupInfo (8, 152, 122, 4),
				new VersionBlockInfo.BlockGroupInfo (22, 73, 45, 3),
				new VersionBlockInfo.BlockGroupInfo (8, 53, 23, 26),
				new VersionBlockInfo.BlockGroupInfo (12, 45, 15, 28),
				new byte [] {6, 34, 62, 90, 118}),
			new VersionBlockInfo (117786,
				1921,
				new VersionBlockInfo.BlockGroupInfo (3, 147, 117, 10),
				new VersionBlockInfo.BlockGroupInfo (3, 73, 45, 23),
				new VersionBlockInfo.BlockGroupInfo (4, 54, 24, 31),
				new VersionBlockInfo.BlockGroupInfo (11, 45, 15, 31),
				new byte [] {6, 26, 50, 74, 98, 122}),
			new VersionBlockInfo (119615,
				2051,
				new VersionBlockInfo.BlockGroupInfo (7, 146, 116, 7),
				new VersionBlockInfo.BlockGroupInfo (21, 73, 45, 7),
				new VersionBlockInfo.BlockGroupInfo (1, 53, 23, 37),
				new VersionBlockInfo.BlockGroupInfo (19, 45, 15, 26),
				new byte [] {6, 30, 54, 78, 102, 126}),
			new VersionBlockInfo (126325,
				2185,
				new VersionBlockInfo.BlockGroupInfo (5, 145, 115, 10),
				new VersionBlockInfo.BlockGroupInfo (19, 75, 47, 10),
				new VersionBlockInfo.BlockGroupInfo (15, 54, 24, 25),
				new VersionBlockInfo.BlockGroupInfo (23, 45, 15, 25),
				new byte [] {6, 26, 52, 78, 104, 130}),
			new VersionBlockInfo (127568,
				2323,
				new VersionBlockInfo.BlockGroupInfo (13, 145, 115, 3),
				new VersionBlockInfo.BlockGroupInfo (2, 74, 46, 29),
				new VersionBlockInfo.BlockGroupInfo (42, 54, 24, 1),
				new VersionBlockInfo.BlockGroupInfo (23, 45, 15, 28),
				new byte [] {6, 30, 56, 82, 108, 134}),
			new VersionBlockInfo (133589,
				2465,
				new VersionBlockInfo.BlockGroupInfo (17, 145, 115),
				new VersionBlockInfo.BlockGroupInfo (10, 74, 46, 23),
				new VersionBlockInfo.BlockGroupInfo (10, 54, 24, 35),
				new VersionBlockInfo.BlockGroupInfo (19, 45, 15, 35),
				new byte [] {6, 34, 60, 86, 112, 138}),
			new VersionBlockInfo (136944,
				2611,
				new VersionBlockInfo.BlockGroupInfo (17, 145, 115, 1),
				new VersionBlockInfo.BlockGroupInfo (14, 74, 46, 21),
				new VersionBlockInfo.BlockGroupInfo (29, 54, 24, 19),
				new VersionBlockInfo.BlockGroupInfo (11, 45, 15, 46),
				new byte [] {6, 30, 58, 86, 114, 142}),
			new VersionBlockInfo (141498,
				2761,
				new VersionBlockInfo.BlockGroupInfo (13, 145, 115, 6),
				new VersionBlockInfo.BlockGroupInfo (14, 74, 46, 23),
				new VersionBlockInfo.BlockGroupInfo (44, 54, 24, 7),
				new VersionBlockInfo.BlockGroupInfo (59, 46, 16, 1),
				new byte [] {6, 34, 62, 90, 118, 146}),
			new VersionBlockInfo (145311,
				2876,
				new VersionBlockInfo.BlockGroupInfo (12, 151, 121, 7),
				new VersionBlockInfo.BlockGroupInfo (12, 75, 47, 26),
				new VersionBlockInfo.BlockGroupInfo (39, 54, 24, 14),
				new VersionBlockInfo.BlockGroupInfo (22, 45, 15, 41),
				new byte [] {6, 30, 54, 78, 102, 126, 150}),
			new VersionBlockInfo (150283,
				3034,
				new VersionBlockInfo.BlockGroupInfo (6, 151, 121, 14),
				new VersionBlockInfo.BlockGroupInfo (6, 75, 47, 34),
				new VersionBlockInfo.BlockGroupInfo (46, 54, 24, 10),
				new VersionBlockInfo.BlockGroupInfo (2, 45, 15, 64),
				new byte [] {6, 24, 50, 76, 102, 128, 154}),
			new VersionBlockInfo (152622,
				3196,
				new VersionBlockInfo.BlockGroupInfo (17, 152, 122, 4),
				new VersionBlockInfo.BlockGroupInfo (29, 74, 46, 14),
				new VersionBlockInfo.BlockGroupInfo (49, 54, 24, 10),
				new VersionBlockInfo.BlockGroupInfo (24, 45, 15, 46),
				new byte [] {6, 28, 54, 80, 106, 132, 158}),
			new VersionBlockInfo (158308,
				3362,
				new VersionBlockInfo.BlockGroupInfo (4, 152, 122, 18),
				new VersionBlockInfo.BlockGroupInfo (13, 74, 46, 32),
				new VersionBlockInfo.BlockGroupInfo (48, 54, 24, 14),
				new VersionBlockInfo.BlockGroupInfo (42, 45, 15, 32),
				new byte [] {6, 32, 58, 84, 110, 136, 162}),
			new VersionBlockInfo (161089,
				3532,
				new VersionBlockInfo.BlockGroupInfo (20, 147, 117, 4),
				new VersionBlockInfo.BlockGroupInfo (40, 75, 47, 7),
				new VersionBlockInfo.BlockGroupInfo (43, 54, 24, 22),
				new VersionBlockInfo.BlockGroupInfo (10, 45, 15, 67),
				new byte [] {6, 26, 54, 82, 110, 138, 166}),
			new VersionBlockInfo (167017,
				3706,
				new VersionBlockInfo.BlockGroupInfo (19, 148, 118, 6),
				new VersionBlockInfo.BlockGroupInfo (18, 75, 47, 31),
				new VersionBlockInfo.BlockGroupInfo (34, 54, 24, 34),
				new VersionBlockInfo.BlockGroupInfo (20, 45, 15, 61),
				new byte [] {6, 30, 58, 86, 114, 142, 170}),
		};
	}

	/// <summary>
	/// Differs from StandardQrEncoder in padding, in drawing edge strips instead of alignment
	/// patterns, and in placing data without interleaving, along columns that always run upward.
	/// </summary>
	internal class MicroQrEncoder : QRCodeEngineBase
	{
		/// <summary>
		/// Installs the 14-entry table below as Versions and sets this encoder's format mask.
		/// </summary>
		public MicroQrEncoder()
		{
			Versions = en;
			FormatMask = 10277;
		}

		/// <summary>
		/// Matches the 14 entries of the table below.
		/// </summary>
		protected override int VersionCount()
		{
			return 14;
		}

		/// <summary>
		/// Unlike the standard encoder, four zero bits are appended unconditionally, before the
		/// base padding runs.
		/// </summary>
		protected override void AddPadding()
		{
			AppendBits(0, 4);

			base.AddPadding();

			var group = CurrentVersion.Groups [(int) ErrorCorrectionLevel];

			if (BitCount < group.DataCodewords * 8)
			{
				// x0 is the room left in bits. Above 8 it is cut to x0 % 8 + 8, a value from 8 to
				// 15, so 20 bits of room give 12 zero bits and 16 give 8. Eight or fewer bits of
				// room are appended whole.
				var x0 = group.DataCodewords * 8 - BitCount;

				if (x0 > 8)
				{
					x0 %= 8;

					if (x0 < 8)
					{
						x0 += 8;
					}
				}

				AppendBits(0, x0);
			}

			// Four bits are left out of the count before rounding up to bytes, and PlaceDataBits
			// likewise places only the low four bits of the first byte. For example, 101 bits give
			// 97, so 12 + 1 = 13.
			var j = (BitCount - 4) >> 3;
			j += ((BitCount - 4) % 8 == 0 ? 0 : 1);
			// A negative l means the data reaches into the error-correction codewords and is
			// rejected. Otherwise filler alternates 236 and 17 starting at index j.
			var l = CurrentVersion.TotalCodewords - group.EccCodewords - j;

			if (l < 0)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}

			for (var i = 0; i < l; i++)
			{
				DataBytes [j++] = (byte) (i % 2 == 0 ? 236 : 17);
			}
		}

		/// <summary>
		/// Uses the same finder, timing and corner reservations as the standard encoder, plus a
		/// dark cell at (size-1, size-1) and 4-cell strips on the last row and column. It draws no
		/// alignment patterns and reserves no version areas.
		/// </summary>
		protected override void DrawFunctionPatterns(int size, byte[,] modules, byte[,] reserved)
		{
			DrawFinderPattern(modules, 0, 0);
			DrawFinderPattern(modules, 0, size - 7);
			DrawFinderPattern(modules, size - 7, 0);
			modules [8, size - 8] = 1;
			modules [size - 1, size - 1] = 1;

			for (var i = 8; i < size - 8; i += 2)
			{
				modules [i, 6] = modules [6, i] = 1;
			}

			// One strip pair is drawn per odd i below Version, each pair 8 cells further inward.
			// Version 2 or 3 gives one pair at size-12, and Version 4 or 5 adds one at size-20.
			// Each reserved box also takes the row or column beside its strip.
			for (var i = 1; i < Version; i += 2)
			{
				FillRect(modules, size - 12 - (i >> 1) * 8, size - 1, 4, 1, 1); // horz
				FillRect(modules, size - 1, size - 12 - (i >> 1) * 8, 1, 4, 1); // vert
				FillRect(reserved, size - 12 - (i >> 1) * 8, size - 2, 4, 2, 1);
				FillRect(reserved, size - 2, size - 12 - (i >> 1) * 8, 2, 4, 1);
			}

			// The 2×2 block at the far corner is reserved, which covers the dark cell set above.
			FillRect(reserved, size - 2, size - 2, 2, 2, 1);

			FillRect(reserved, 0, 0, 9, 9, 1);
			FillRect(reserved, 0, size - 8, 9, 8, 1);
			FillRect(reserved, size - 8, 0, 8, 9, 1);
			FillRect(reserved, 8, 6, size - 16, 1, 1);
			FillRect(reserved, 6, 8, 1, size - 16, 1);
		}

		/// <summary>
		/// Builds a flat sequence instead of interleaving. It takes all DataCodewords bytes from
		/// DataBytes, then each block's error-correction bytes in block order, then any bytes
		/// beyond CodewordCount taken from DataBytes after the data.
		/// </summary>
		protected override void PlaceDataBits(int size, byte[] codewords, int[] blockOffsets, byte[,] reserved, byte[,] modules)
		{
			var group = CurrentVersion.Groups [(int) ErrorCorrectionLevel];
			var ordered = new byte [CurrentVersion.TotalCodewords];
			var eccPerBlock = group.BlockSize - group.DataPerBlock;
			int pos = group.DataCodewords;

			Array.Copy(DataBytes, 0, ordered, 0, pos);

			for (var k = 0; k < group.BlockCount; k++)
			{
				// codewords holds blocks back to back, BlockSize each, data first. With BlockSize
				// 67 and DataPerBlock 23, block 0's 44 error-correction bytes start at 23 and
				// block 1's at 90.
				Array.Copy(codewords, k * group.BlockSize + group.DataPerBlock, ordered, pos, eccPerBlock);
				pos += eccPerBlock;
			}

			// The tail copy reads DataBytes from index DataCodewords, so DataBytes must hold
			// TotalCodewords minus CodewordCount bytes past the data.
			if (group.CodewordCount < CurrentVersion.TotalCodewords)
			{
				Array.Copy(DataBytes, group.DataCodewords, ordered, pos, CurrentVersion.TotalCodewords - group.CodewordCount);
			}

			var half = 0;
			int x, y;
			x = y = size - 1;
			var width = 2;

			for (var i = 0; i < ordered.Length; i++)
			{
				var value = ordered [i];

				// The first byte contributes only its low four bits. Reserved cells are skipped
				// without consuming a bit, as in the standard encoder.
				for (var bit = i == 0 ? 4 : 0; bit < 8; bit++)
				{
					if (reserved [x - half, y] == 1)
					{
						bit--;
					}
					else
					{
						modules [x - half, y] = (byte) ((value & (128 >> bit)) != 0 ? 1 : 0);
					}

					half++;

					// Unlike the zigzag, every strip runs from the last row up to row 0; the walk
					// then jumps back to the last row and moves width columns left.
					if (half == width)
					{
						half = 0;
						y--;

						if (y < 0)
						{
							y = size - 1;
							x -= width;

							// Strip width becomes 4 when x reaches size-5 and returns to 2 at x =
							// 8. Column 6 is stepped over to 5.
							if (x == size - 5)
							{
								width = 4;
							}
							else if (x == 8)
							{
								width = 2;
							}
							else if (x == 6)
							{
								x--;
							}
						}
					}
				}
			}

			// The rest of the walk is marked reserved, continuing upward strips of the current
			// width until x drops below 0.
			while (x >= 0)
			{
				reserved [x - half, y] = 1;
				half++;

				if (half == width)
				{
					half = 0;
					y--;

					if (y < 0)
					{
						y = size - 1;
						x -= width;
					}
				}
			}
		}

		/// <summary>
		/// There are 14 entries, matching VersionCount. Every byte array is empty, and this
		/// encoder's DrawFunctionPatterns never reads AlignmentPositions.
		/// </summary>
		private static readonly VersionBlockInfo[] en = new VersionBlockInfo []
		{
			new VersionBlockInfo (0,
				26,
				new VersionBlockInfo.BlockGroupInfo (1, 26, 19),
				new VersionBlockInfo.BlockGroupInfo (1, 26, 16),
				new VersionBlockInfo.BlockGroupInfo (1, 26, 13),
				new VersionBlockInfo.BlockGroupInfo (1, 26, 9),
				new byte [] {}),
			new VersionBlockInfo (0,
				46,
				new VersionBlockInfo.BlockGroupInfo (1, 46, 36),
				new VersionBlockInfo.BlockGroupInfo (1, 46, 30),
				new VersionBlockInfo.BlockGroupInfo (1, 46, 24),
				new VersionBlockInfo.BlockGroupInfo (1, 46, 16),
				new byte [] {}),
			new VersionBlockInfo (0,
				72,
				new VersionBlockInfo.BlockGroupInfo (1, 72, 57),
				new VersionBlockInfo.BlockGroupInfo (1, 72, 44),
				new VersionBlockInfo.BlockGroupInfo (1, 72, 36),
				new VersionBlockInfo.BlockGroupInfo (1, 72, 24),
				new byte [] {}),
			new VersionBlockInfo (0,
				100,
				new VersionBlockInfo.BlockGroupInfo (1, 100, 80),
				new VersionBlockInfo.BlockGroupInfo (1, 100, 60),
				new VersionBlockInfo.BlockGroupInfo (1, 100, 50),
				new VersionBlockInfo.BlockGroupInfo (1, 100, 34),
				new byte [] {}),
			new VersionBlockInfo (0,
				134,
				new VersionBlockInfo.BlockGroupInfo (1, 134, 108),
				new VersionBlockInfo.BlockGroupInfo (1, 134, 82),
				new VersionBlockInfo.BlockGroupInfo (1, 134, 68),
				new VersionBlockInfo.BlockGroupInfo (2, 67, 23),
				new byte [] {}),
			new VersionBlockInfo (0,
				170,
				new VersionBlockInfo.BlockGroupInfo (1, 170, 136),
				new VersionBlockInfo.BlockGroupInfo (2, 85, 53),
				new VersionBlockInfo.BlockGroupInfo (2, 85, 43),
				new VersionBlockInfo.BlockGroupInfo (2, 85, 29),
				new byte [] {}),
			new VersionBlockInfo (0,
				212,
				new VersionBlockInfo.BlockGroupInfo (1, 212, 170),
				new VersionBlockInfo.BlockGroupInfo (2, 106, 66),
				new VersionBlockInfo.BlockGroupInfo (2, 106, 54),
				new VersionBlockInfo.BlockGroupInfo (3, 70, 24),
				new byte [] {}),
			new VersionBlockInfo (0,
				256,
				new VersionBlockInfo.BlockGroupInfo (2, 128, 104),
				new VersionBlockInfo.BlockGroupInfo (2, 128, 80),
				new VersionBlockInfo.BlockGroupInfo (2, 128, 64),
				new VersionBlockInfo.BlockGroupInfo (3, 85, 29),
				new byte [] {}),
			new VersionBlockInfo (0,
				306,
				new VersionBlockInfo.BlockGroupInfo (2, 153, 123),
				new VersionBlockInfo.BlockGroupInfo (2, 153, 93),
				new VersionBlockInfo.BlockGroupInfo (3, 102, 52),
				new VersionBlockInfo.BlockGroupInfo (3, 102, 34),
				new byte [] {}),
			new VersionBlockInfo (0,
				358,
				new VersionBlockInfo.BlockGroupInfo (2, 179, 145),
				new VersionBlockInfo.BlockGroupInfo (2, 179, 111),
				new VersionBlockInfo.BlockGroupInfo (3, 119, 61),
				new VersionBlockInfo.BlockGroupInfo (4, 89, 31),
				new byte [] {}),
			new VersionBlockInfo (0,
				416,
				new VersionBlockInfo.BlockGroupInfo (2, 208, 168),
				new VersionBlockInfo.BlockGroupInfo (4, 104, 64),
				new VersionBlockInfo.BlockGroupInfo (4, 104, 52),
				new VersionBlockInfo.BlockGroupInfo (5, 83, 29),
				new byte [] {}),
			new VersionBlockInfo (0,
				476,
				new VersionBlockInfo.BlockGroupInfo (2, 238, 192),
				new VersionBlockInfo.BlockGroupInfo (4, 119, 73),
				new VersionBlockInfo.BlockGroupInfo (4, 119, 61),
				new VersionBlockInfo.BlockGroupInfo (5, 95, 33),
				new byte [] {}),
			new VersionBlockInfo (0,
				542,
				new VersionBlockInfo.BlockGroupInfo (3, 180, 144),
				new VersionBlockInfo.BlockGroupInfo (4, 135, 83),
				new VersionBlockInfo.BlockGroupInfo (4, 135, 69),
				new VersionBlockInfo.BlockGroupInfo (6, 90, 32),
				new byte [] {}),
			new VersionBlockInfo (0,
				610,
				new VersionBlockInfo.BlockGroupInfo (3, 203, 163),
				new VersionBlockInfo.BlockGroupInfo (4, 152, 92),
				new VersionBlockInfo.BlockGroupInfo (5, 122, 62),
				new VersionBlockInfo.BlockGroupInfo (6, 101, 35),
				new byte [] {}),
		};
	}
}
