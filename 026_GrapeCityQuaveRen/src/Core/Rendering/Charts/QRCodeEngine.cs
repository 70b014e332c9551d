using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using ZXing.Common;
using ZXing.Common.ReedSolomon;
using ZXing.QrCode.Internal;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The QR code engine both models derive from: picks the smallest version of the model's table
	/// that holds the value (or the version set), writes the data segment, lets the model pad the
	/// data codewords, adds the Reed-Solomon codewords of each block, lets the model draw its
	/// function patterns and place the codewords, then masks (the mask set, or the one with the
	/// lowest penalty) and writes the format and version information. The standard pieces (mode
	/// choice, error correction, mask penalties, BCH code) are ZXing.Net's.
	/// </summary>
	internal abstract class QRCodeEngine : BarcodeBase
	{
		private const string AlphanumericChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

		/// <summary>The model's version table, version 1 first.</summary>
		protected VersionBlockInfo[] iErrorLevels;

		/// <summary>The mask XORed onto the 15 format information bits (model 2: 0x5412).</summary>
		protected int MaxCodes;

		/// <summary>The table entry of the version being encoded.</summary>
		protected VersionBlockInfo iErrorInfo;

		/// <summary>The codewords of the symbol; the data codewords come first.</summary>
		protected byte[] iCodes;

		/// <summary>The number of data bits written to <see cref="iCodes"/>.</summary>
		protected int Position;

		public QRCodeErrorLevel ErrorLevel = QRCodeErrorLevel.M;

		/// <summary>The version; -1 (or 0) takes the smallest that holds the value.</summary>
		public int Version = -1;

		public QRCodeMask Mask = QRCodeMask.Auto;

		public bool Connection;

		public int ConnectionNo;

		public bool ForceBinaryMode;

		/// <summary>The modules of the symbol (true = dark), x by column.</summary>
		internal BitMatrix Matrix { get; private set; }

		/// <summary>The highest version the model's table holds.</summary>
		protected abstract int GetMaxVersion();

		protected abstract void DrawFunctionPatterns(int ModuleCount, byte[,] Base, byte[,] invalid);

		protected abstract void PlaceDataBits(int ModuleCount, byte[] codes, int[] blocks, byte[,] invalid, byte[,] dataBits);

		/// <summary>
		/// Writes the data segment (mode, character count, data); the models add their prefix,
		/// terminator and pad codewords around it.
		/// </summary>
		protected virtual void AddPaddingCodewords()
		{
			string text = new string(EncodedBytes.Select(b => (char)b).ToArray());
			Mode mode = ForceBinaryMode ? Mode.BYTE : Encoder.chooseMode(text);
			if (mode == Mode.KANJI)
				mode = Mode.BYTE;
			SetBitValues(mode.Bits, 4);
			SetBitValues(EncodedBytes.Length, mode.getCharacterCountBits(ZXing.QrCode.Internal.Version.getVersionForNumber(Version)));
			if (mode == Mode.NUMERIC)
			{
				for (int i = 0; i < text.Length; i += 3)
				{
					int n = Math.Min(3, text.Length - i);
					SetBitValues(int.Parse(text.Substring(i, n)), n * 3 + 1);
				}
			}
			else if (mode == Mode.ALPHANUMERIC)
			{
				for (int i = 0; i < text.Length; i += 2)
				{
					int first = AlphanumericChars.IndexOf(text[i]);
					if (i + 1 < text.Length)
						SetBitValues(first * 45 + AlphanumericChars.IndexOf(text[i + 1]), 11);
					else
						SetBitValues(first, 6);
				}
			}
			else
			{
				foreach (byte b in EncodedBytes)
					SetBitValues(b, 8);
			}
		}

		/// <summary>Appends the low <paramref name="count"/> bits of the value, highest first.</summary>
		protected void SetBitValues(int value, int count)
		{
			if (Position + count > iCodes.Length * 8)
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			for (int i = count - 1; i >= 0; i--, Position++)
			{
				if ((value >> i & 1) != 0)
					iCodes[Position / 8] |= (byte)(0x80 >> Position % 8);
			}
		}

		/// <summary>A finder pattern (7 x 7) with its top left module at x, y.</summary>
		protected void SetBitData(byte[,] bits, int x, int y)
		{
			for (int i = 0; i < 7; i++)
				for (int j = 0; j < 7; j++)
					bits[x + i, y + j] = (byte)(i == 0 || i == 6 || j == 0 || j == 6 || (i >= 2 && i <= 4 && j >= 2 && j <= 4) ? 1 : 0);
		}

		/// <summary>An alignment pattern (5 x 5) with its top left module at x, y.</summary>
		protected void SetBitData_Add5(byte[,] bits, int x, int y)
		{
			for (int i = 0; i < 5; i++)
				for (int j = 0; j < 5; j++)
					bits[x + i, y + j] = (byte)(i == 0 || i == 4 || j == 0 || j == 4 || (i == 2 && j == 2) ? 1 : 0);
		}

		/// <summary>Sets a width x height area starting at x, y to the value.</summary>
		protected void SetInValidBit(byte[,] bits, int x, int y, int width, int height, byte value)
		{
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
					bits[x + i, y + j] = value;
		}

		protected override void PrepareValue()
		{
			base.PrepareValue();
			bool auto = Version <= 0;
			for (Version = auto ? 1 : Version; ; Version++)
			{
				if (Version > GetMaxVersion())
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
				iErrorInfo = iErrorLevels[Version - 1];
				iCodes = new byte[iErrorInfo.EccCount];
				Position = 0;
				try
				{
					AddPaddingCodewords();
					break;
				}
				catch (BarCodeException e) when (auto && e.ErrorCode == BarCodeException.ErrorCodes.TooBigValue)
				{
				}
			}

			// Each block: its data codewords, then its error correction codewords.
			VersionBlockInfo.ErrorInfo info = iErrorInfo.ErrorInfos[(int)ErrorLevel];
			var codes = new byte[info.AllCount];
			var blocks = new int[info.BlockCount1 + info.BlockCount2];
			var rs = new ReedSolomonEncoder(GenericGF.QR_CODE_FIELD_256);
			int data = 0, pos = 0;
			for (int b = 0; b < blocks.Length; b++)
			{
				bool second = b >= info.BlockCount1;
				int dataCount = second ? info.DataCount2 : info.DataCount1;
				int size = second ? info.BlockSize1 + 1 : info.BlockSize1;
				var words = new int[size];
				for (int i = 0; i < dataCount; i++)
					words[i] = iCodes[data + i];
				rs.encode(words, size - dataCount);
				blocks[b] = pos;
				for (int i = 0; i < size; i++)
					codes[pos + i] = (byte)words[i];
				data += dataCount;
				pos += size;
			}

			int n = 17 + 4 * Version;
			var functionBits = new byte[n, n];
			var invalid = new byte[n, n];
			var dataBits = new byte[n, n];
			DrawFunctionPatterns(n, functionBits, invalid);
			PlaceDataBits(n, codes, blocks, invalid, dataBits);

			if (Mask != QRCodeMask.Auto)
			{
				Matrix = ToBitMatrix(ApplyMask(n, (int)Mask, functionBits, invalid, dataBits));
				return;
			}
			ByteMatrix best = null;
			int bestPenalty = int.MaxValue;
			for (int mask = 0; mask < 8; mask++)
			{
				var candidate = ApplyMask(n, mask, functionBits, invalid, dataBits);
				int penalty = MaskUtil.applyMaskPenaltyRule1(candidate) + MaskUtil.applyMaskPenaltyRule2(candidate)
					+ MaskUtil.applyMaskPenaltyRule3(candidate) + MaskUtil.applyMaskPenaltyRule4(candidate);
				if (penalty < bestPenalty)
				{
					bestPenalty = penalty;
					best = candidate;
				}
			}
			Matrix = ToBitMatrix(best);
		}

		/// <summary>The function patterns, the masked data modules and the format/version information.</summary>
		private ByteMatrix ApplyMask(int n, int mask, byte[,] functionBits, byte[,] invalid, byte[,] dataBits)
		{
			var matrix = new ByteMatrix(n, n);
			for (int x = 0; x < n; x++)
				for (int y = 0; y < n; y++)
					matrix[x, y] = invalid[x, y] == 1
						? functionBits[x, y]
						: dataBits[x, y] ^ (MaskUtil.getDataMaskBit(mask, x, y) ? 1 : 0);

			int typeInfo = (int)ErrorLevel << 3 | mask;
			int format = (typeInfo << 10 | MatrixUtil.calculateBCHCode(typeInfo, 0x537)) ^ MaxCodes;
			int[,] coordinates = { { 8, 0 }, { 8, 1 }, { 8, 2 }, { 8, 3 }, { 8, 4 }, { 8, 5 }, { 8, 7 }, { 8, 8 }, { 7, 8 }, { 5, 8 }, { 4, 8 }, { 3, 8 }, { 2, 8 }, { 1, 8 }, { 0, 8 } };
			for (int i = 0; i < 15; i++)
			{
				int bit = format >> i & 1;
				matrix[coordinates[i, 0], coordinates[i, 1]] = bit;
				if (i < 8)
					matrix[n - 1 - i, 8] = bit;
				else
					matrix[8, n - 7 + (i - 8)] = bit;
			}
			if (iErrorInfo.Num != 0)
			{
				for (int k = 0; k < 18; k++)
				{
					int bit = (int)(iErrorInfo.Num >> k & 1);
					matrix[k / 3, n - 11 + k % 3] = bit;
					matrix[n - 11 + k % 3, k / 3] = bit;
				}
			}
			return matrix;
		}

		private static BitMatrix ToBitMatrix(ByteMatrix matrix)
		{
			var bits = new BitMatrix(matrix.Width, matrix.Height);
			for (int x = 0; x < matrix.Width; x++)
				for (int y = 0; y < matrix.Height; y++)
					if (matrix[x, y] == 1)
						bits[x, y] = true;
			return bits;
		}

		/// <summary>The largest module that lets the symbol fit the clip size.</summary>
		protected override void ComputeModules()
		{
			float side = Math.Min(ClipSize.Width, ClipSize.Height);
			InnerModuleSize = side > 0 ? side / Matrix.Width : 1d;
		}

		protected override SizeF ComputeBarcodeSize()
		{
			float side = (float)(InnerModuleSize * Matrix.Width);
			return new SizeF(side, side);
		}

		protected override void DrawBarcode(IDrawingDevice dc)
		{
			for (int y = 0; y < Matrix.Height; y++)
				for (int x = 0; x < Matrix.Width; x++)
					if (Matrix[x, y])
						DrawBar(dc, x * InnerModuleSize, y * InnerModuleSize, (x + 1) * InnerModuleSize, (y + 1) * InnerModuleSize);
		}

		/// <summary>
		/// One version of a model: its version information bits (0 where it has none), its codeword
		/// count, the block layout of each error correction level (given L, M, Q, H) and the
		/// centres of its alignment patterns.
		/// </summary>
		internal class VersionBlockInfo
		{
			public readonly uint Num;
			public readonly short EccCount;
			public readonly ErrorInfo[] ErrorInfos = new ErrorInfo[4];
			public readonly byte[] BlockPos;

			public VersionBlockInfo(uint num, short eccCount, ErrorInfo l, ErrorInfo m, ErrorInfo q, ErrorInfo h, byte[] blockPos)
			{
				Num = num;
				EccCount = eccCount;
				ErrorInfos[(int)QRCodeErrorLevel.L] = l;
				ErrorInfos[(int)QRCodeErrorLevel.M] = m;
				ErrorInfos[(int)QRCodeErrorLevel.Q] = q;
				ErrorInfos[(int)QRCodeErrorLevel.H] = h;
				BlockPos = blockPos;
			}

			/// <summary>
			/// The blocks of one level: BlockCount1 blocks of BlockSize1 codewords with DataCount1
			/// data codewords, then BlockCount2 blocks one codeword longer, with one more data codeword.
			/// </summary>
			internal class ErrorInfo
			{
				public readonly short BlockCount1;
				public readonly short BlockSize1;
				public readonly short DataCount1;
				public readonly short BlockCount2;

				public ErrorInfo(short blockCount1, short blockSize1, short dataCount1, short blockCount2 = 0)
				{
					BlockCount1 = blockCount1;
					BlockSize1 = blockSize1;
					DataCount1 = dataCount1;
					BlockCount2 = blockCount2;
				}

				public int DataCount2 => BlockCount2 == 0 ? 0 : DataCount1 + 1;

				/// <summary>The data codewords of all blocks.</summary>
				public int DataCount => BlockCount1 * DataCount1 + BlockCount2 * DataCount2;

				/// <summary>The codewords of all blocks.</summary>
				public int AllCount => BlockCount1 * BlockSize1 + BlockCount2 * (BlockSize1 + 1);

				/// <summary>The error correction codewords of all blocks.</summary>
				public int EccCount => AllCount - DataCount;
			}
		}
	}
}
