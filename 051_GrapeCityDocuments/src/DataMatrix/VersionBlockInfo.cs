namespace GrapeCity.Documents.DataMatrix
{
	/// <summary>
	/// One QR code version: its version information bits (0 below version 7), the total number of
	/// codewords, the block layout for each error correction level (L, M, Q, H, in the order of
	/// QRCodeErrorLevel) and the centres of its alignment patterns.
	/// </summary>
	internal class VersionBlockInfo
	{
		public readonly int VersionBits;
		public readonly int TotalCodewords;
		public readonly BlockGroupInfo[] Groups;
		public readonly byte[] AlignmentPositions;

		public VersionBlockInfo(int versionBits, int totalCodewords, BlockGroupInfo low, BlockGroupInfo medium, BlockGroupInfo quality, BlockGroupInfo high, byte[] alignmentPositions)
		{
			VersionBits = versionBits;
			TotalCodewords = totalCodewords;
			Groups = new[] { low, medium, quality, high };
			AlignmentPositions = alignmentPositions;
		}

		/// <summary>
		/// The blocks of one error correction level: BlockCount blocks of BlockSize codewords with
		/// DataPerBlock data codewords each, then SecondBlockCount blocks one data codeword longer.
		/// </summary>
		internal class BlockGroupInfo
		{
			public readonly int BlockCount;
			public readonly int BlockSize;
			public readonly int DataPerBlock;
			public readonly int SecondBlockCount;

			public BlockGroupInfo(int blockCount, int blockSize, int dataPerBlock, int secondBlockCount = 0)
			{
				BlockCount = blockCount;
				BlockSize = blockSize;
				DataPerBlock = dataPerBlock;
				SecondBlockCount = secondBlockCount;
			}

			/// <summary>Data codewords of a second-group block; 0 when there is no second group.</summary>
			public int SecondDataPerBlock => SecondBlockCount == 0 ? 0 : DataPerBlock + 1;

			public int DataCodewords => BlockCount * DataPerBlock + SecondBlockCount * SecondDataPerBlock;

			public int EccCodewords => (BlockCount + SecondBlockCount) * (BlockSize - DataPerBlock);

			public int CodewordCount => BlockCount * BlockSize + SecondBlockCount * (BlockSize + 1);
		}
	}
}
