using System;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
	/// <summary>
	/// The QR code engine shared by the two models: picks the version, writes the data bit stream,
	/// adds the Reed-Solomon codewords of each block, lays out the symbol through the model's
	/// function patterns and data placement, chooses the mask and writes the format and version
	/// information. Modules are indexed [x, y] (column, row); 1 is dark.
	/// </summary>
	internal abstract class QRCodeEngineBase : BarCodeRendererBase
	{
		private const string AlphanumericChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

		// Minimal unit to draw a module, as for the other matrix symbols.
		private const double MinimumModuleSize = 250;

		public QRCodeErrorLevel ErrorCorrectionLevel = QRCodeErrorLevel.Low;

		/// <summary>The version to use; -1 (or 0) picks the smallest version that holds the data.</summary>
		public int ShortCodeSize = -1;

		public QRCodeMask Mask = QRCodeMask.Auto;

		/// <summary>Structured append: the symbol is number ConnectionNumber of a series.</summary>
		public bool ConnectionFlag;

		public int ConnectionNumber;

		protected VersionBlockInfo[] Versions;

		/// <summary>XORed with the format information bits.</summary>
		protected int FormatMask;

		protected VersionBlockInfo CurrentVersion;

		/// <summary>The version number (1-based) being encoded.</summary>
		protected int Version;

		protected byte[] DataBytes;

		/// <summary>Number of bits written to DataBytes.</summary>
		protected int BitCount;

		/// <summary>The finished symbol.</summary>
		internal byte[,] Matrix;

		protected abstract int VersionCount();

		protected abstract void DrawFunctionPatterns(int size, byte[,] modules, byte[,] reserved);

		protected abstract void PlaceDataBits(int size, byte[] codewords, int[] blockOffsets, byte[,] reserved, byte[,] modules);

		/// <summary>
		/// Writes the data segment (structured append header, mode, character count and data); the
		/// models add the terminator and the pad codewords.
		/// </summary>
		protected virtual void AddPadding()
		{
			byte[] data = encodedData;
			if (ConnectionFlag)
			{
				// The options give only this symbol's number, which is written as the series' last.
				AppendBits(3, 4);
				AppendBits(ConnectionNumber, 4);
				AppendBits(ConnectionNumber, 4);
				int parity = 0;
				foreach (byte b in data)
					parity ^= b;
				AppendBits(parity, 8);
			}

			int sizeClass = Version <= 9 ? 0 : Version <= 26 ? 1 : 2;
			if (Array.TrueForAll(data, b => b >= '0' && b <= '9'))
			{
				AppendBits(1, 4);
				AppendBits(data.Length, new[] { 10, 12, 14 }[sizeClass]);
				for (int i = 0; i < data.Length; i += 3)
				{
					int count = Math.Min(3, data.Length - i);
					int value = 0;
					for (int k = 0; k < count; k++)
						value = value * 10 + data[i + k] - '0';
					AppendBits(value, count * 3 + 1);
				}
			}
			else if (Array.TrueForAll(data, b => AlphanumericChars.IndexOf((char)b) >= 0))
			{
				AppendBits(2, 4);
				AppendBits(data.Length, new[] { 9, 11, 13 }[sizeClass]);
				for (int i = 0; i < data.Length; i += 2)
				{
					int first = AlphanumericChars.IndexOf((char)data[i]);
					if (i + 1 < data.Length)
						AppendBits(first * 45 + AlphanumericChars.IndexOf((char)data[i + 1]), 11);
					else
						AppendBits(first, 6);
				}
			}
			else
			{
				AppendBits(4, 4);
				AppendBits(data.Length, sizeClass == 0 ? 8 : 16);
				foreach (byte b in data)
					AppendBits(b, 8);
			}
		}

		/// <summary>Appends the count low bits of value, most significant first.</summary>
		protected void AppendBits(int value, int count)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				if (((value >> i) & 1) != 0)
					DataBytes[BitCount >> 3] |= (byte)(0x80 >> (BitCount & 7));
				BitCount++;
			}
		}

		protected override void Validate()
		{
			base.Validate();
			int first = ShortCodeSize > 0 ? ShortCodeSize : 1;
			int last = ShortCodeSize > 0 ? ShortCodeSize : VersionCount();
			if (first > VersionCount())
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			for (int version = first; ; version++)
			{
				Version = version;
				CurrentVersion = Versions[version - 1];
				// Room for the longest header and data, so that an overrun is found by the models'
				// padding check rather than by the array.
				DataBytes = new byte[CurrentVersion.TotalCodewords + encodedData.Length * 2 + 8];
				BitCount = 0;
				try
				{
					AddPadding();
					break;
				}
				catch (BarCodeException ex) when (ex.ErrorCode == BarCodeException.EnumErrorCode.TooBigValue && version < last)
				{
				}
			}
			BuildMatrix();
		}

		/// <summary>Splits the data into blocks with their error codewords, lays them out and masks them.</summary>
		private void BuildMatrix()
		{
			var group = CurrentVersion.Groups[(int)ErrorCorrectionLevel];
			int blockCount = group.BlockCount + group.SecondBlockCount;
			int eccPerBlock = group.BlockSize - group.DataPerBlock;
			var codewords = new byte[group.CodewordCount];
			var blockOffsets = new int[blockCount];
			var rs = new ReedSolomonEncoder2();
			rs.InitGaloisField(285);
			rs.BuildGenerator(eccPerBlock, 0);
			int dataPos = 0, pos = 0;
			for (int k = 0; k < blockCount; k++)
			{
				int dataCount = k < group.BlockCount ? group.DataPerBlock : group.SecondDataPerBlock;
				blockOffsets[k] = pos;
				var values = new int[dataCount];
				for (int i = 0; i < dataCount; i++)
					values[i] = codewords[pos++] = DataBytes[dataPos++];
				rs.Encode(dataCount, values);
				for (int i = 0; i < eccPerBlock; i++)
					codewords[pos++] = (byte)rs.GetRemainderAt(eccPerBlock - 1 - i);
			}

			int size = 17 + 4 * Version;
			var modules = new byte[size, size];
			var reserved = new byte[size, size];
			DrawFunctionPatterns(size, modules, reserved);
			PlaceDataBits(size, codewords, blockOffsets, reserved, modules);

			int bestPenalty = int.MaxValue;
			for (int mask = 0; mask < 8; mask++)
			{
				if (Mask != QRCodeMask.Auto && (int)Mask != mask)
					continue;
				var masked = (byte[,])modules.Clone();
				for (int x = 0; x < size; x++)
					for (int y = 0; y < size; y++)
						if (reserved[x, y] == 0 && IsMasked(mask, x, y))
							masked[x, y] ^= 1;
				WriteFormatAndVersion(masked, size, mask);
				int penalty = Mask == QRCodeMask.Auto ? Penalty(masked, size) : 0;
				if (penalty < bestPenalty)
				{
					bestPenalty = penalty;
					Matrix = masked;
				}
			}
		}

		private static bool IsMasked(int mask, int x, int y)
		{
			switch (mask)
			{
				case 0: return (x + y) % 2 == 0;
				case 1: return y % 2 == 0;
				case 2: return x % 3 == 0;
				case 3: return (x + y) % 3 == 0;
				case 4: return (y / 2 + x / 3) % 2 == 0;
				case 5: return (x * y) % 2 + (x * y) % 3 == 0;
				case 6: return ((x * y) % 2 + (x * y) % 3) % 2 == 0;
				default: return ((x + y) % 2 + (x * y) % 3) % 2 == 0;
			}
		}

		/// <summary>Format information (BCH 15,5) in both copies, and version information from version 7.</summary>
		private void WriteFormatAndVersion(byte[,] modules, int size, int mask)
		{
			int level = new[] { 1, 0, 3, 2 }[(int)ErrorCorrectionLevel];
			int data = (level << 3) | mask;
			int bits = data << 10;
			for (int i = 14; i >= 10; i--)
				if (((bits >> i) & 1) != 0)
					bits ^= 0x537 << (i - 10);
			int format = ((data << 10) | bits) ^ FormatMask;
			for (int i = 0; i < 15; i++)
			{
				byte bit = (byte)((format >> i) & 1);
				if (i < 6)
					modules[8, i] = bit;
				else if (i < 8)
					modules[8, i + 1] = bit;
				else if (i == 8)
					modules[7, 8] = bit;
				else
					modules[14 - i, 8] = bit;
				if (i < 8)
					modules[size - 1 - i, 8] = bit;
				else
					modules[8, size - 15 + i] = bit;
			}

			int versionBits = CurrentVersion.VersionBits;
			if (versionBits == 0)
				return;
			for (int i = 0; i < 18; i++)
			{
				byte bit = (byte)((versionBits >> i) & 1);
				modules[i / 3, size - 11 + i % 3] = bit;
				modules[size - 11 + i % 3, i / 3] = bit;
			}
		}

		/// <summary>The four penalty rules of the mask evaluation (runs, blocks, finder-like patterns, balance).</summary>
		private static int Penalty(byte[,] m, int size)
		{
			int penalty = 0;
			for (int pass = 0; pass < 2; pass++)
			{
				for (int a = 0; a < size; a++)
				{
					int run = 1;
					for (int b = 1; b < size; b++)
					{
						if (At(m, pass, a, b) == At(m, pass, a, b - 1))
							run++;
						else
						{
							if (run >= 5) penalty += run - 2;
							run = 1;
						}
						// dark-light-dark-dark-dark-light-dark with four light modules on one side
						if (b >= 10 && At(m, pass, a, b - 4) == 1 && At(m, pass, a, b - 5) == 0 && At(m, pass, a, b - 6) == 1
							&& At(m, pass, a, b - 7) == 1 && At(m, pass, a, b - 8) == 1 && At(m, pass, a, b - 9) == 0 && At(m, pass, a, b - 10) == 1)
						{
							if ((At(m, pass, a, b) | At(m, pass, a, b - 1) | At(m, pass, a, b - 2) | At(m, pass, a, b - 3)) == 0)
								penalty += 40;
						}
						if (b < size - 10 && At(m, pass, a, b + 3) == 1 && At(m, pass, a, b + 4) == 0 && At(m, pass, a, b + 5) == 1
							&& At(m, pass, a, b + 6) == 1 && At(m, pass, a, b + 7) == 1 && At(m, pass, a, b + 8) == 0 && At(m, pass, a, b + 9) == 1
							&& (At(m, pass, a, b - 1) | At(m, pass, a, b) | At(m, pass, a, b + 1) | At(m, pass, a, b + 2)) == 0)
							penalty += 40;
					}
					if (run >= 5) penalty += run - 2;
				}
			}

			int dark = 0;
			for (int x = 0; x < size; x++)
			{
				for (int y = 0; y < size; y++)
				{
					dark += m[x, y];
					if (x > 0 && y > 0 && m[x, y] == m[x - 1, y] && m[x, y] == m[x, y - 1] && m[x, y] == m[x - 1, y - 1])
						penalty += 3;
				}
			}
			penalty += Math.Abs(dark * 20 - size * size * 10) / (size * size) * 10;
			return penalty;
		}

		private static int At(byte[,] m, int pass, int a, int b)
		{
			return pass == 0 ? m[b, a] : m[a, b];
		}

		/// <summary>A 7x7 finder pattern with its corner at (x, y).</summary>
		protected void DrawFinderPattern(byte[,] modules, int x, int y)
		{
			FillRect(modules, x, y, 7, 7, 1);
			FillRect(modules, x + 1, y + 1, 5, 5, 0);
			FillRect(modules, x + 2, y + 2, 3, 3, 1);
		}

		/// <summary>A 5x5 alignment pattern with its corner at (x, y).</summary>
		protected void DrawAlignmentPattern(byte[,] modules, int x, int y)
		{
			FillRect(modules, x, y, 5, 5, 1);
			FillRect(modules, x + 1, y + 1, 3, 3, 0);
			modules[x + 2, y + 2] = 1;
		}

		protected static void FillRect(byte[,] modules, int x, int y, int width, int height, byte value)
		{
			for (int i = x; i < x + width; i++)
				for (int j = y; j < y + height; j++)
					modules[i, j] = value;
		}

		protected override void CalculateAutoHeight()
		{
			int length = Matrix.GetLength(0);
			BarHeight = Math.Max(BarHeight, MinimumModuleSize);
			if (Resolution != -1)
				ApplyDpiScaling();
			if (MinimumSize.Width > 0)
				BarHeight = Math.Max(MinimumSize.Width / length, BarHeight);
		}

		protected override SizeF CalculateContentSize()
		{
			int length = Matrix.GetLength(0);
			maximumWidth = BarHeight;
			if (Resolution != -1)
				maximumWidth = maximumWidth * TargetResolution / Resolution;
			if (maximumWidth < 1)
				maximumWidth = 1;
			minimumWidth = length * BarHeight;
			return new SizeF((int)minimumWidth, (int)(length * maximumWidth));
		}

		protected override void DrawBarcode(IDrawingDevice dev, Color foreColor)
		{
			int length = Matrix.GetLength(0);
			for (int y = 0; y < length; y++)
				for (int x = 0; x < length; x++)
					if (Matrix[x, y] == 1)
						DrawRectangle(dev, foreColor, x * BarHeight, y * maximumWidth, (x + 1) * BarHeight, (y + 1) * maximumWidth);
		}
	}
}
