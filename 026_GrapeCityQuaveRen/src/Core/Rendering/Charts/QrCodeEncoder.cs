/*
 * Encodes a QR symbol from a fourteen-row version table that fixes codeword capacities per error
 * level. AddPaddingCodewords rounds the bit stream to codeword boundaries and fills spare data
 * codewords with alternating pad bytes. DrawFunctionPatterns stamps fixed patterns into Base and
 * reserves their area in invalid. PlaceDataBits joins data and block ECC codewords, then walks the
 * matrix in strips, writing bits into dataBits wherever invalid is clear. The first codeword
 * contributes only its low four bits, which matches the four-bit offset the padding step
 * subtracts.
 */
using GrapeCity.QuaveRen.BarCodes;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class QrCodeEncoder : QRCodeEngine
	{
		/// <summary>
		/// Each row gives a total codeword count and one ErrorInfo per level as block count, block
		/// size and data codewords; block count times block size equals the row total, e.g. 2 × 67
		/// = 134.
		/// </summary>
		private static QRCodeEngine.VersionBlockInfo[] Versions = new QRCodeEngine.VersionBlockInfo[]
		{
			new QRCodeEngine.VersionBlockInfo(0U, 26, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 26, 19), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 26, 16), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 26, 13), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 26, 9), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 46, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 46, 36), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 46, 30), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 46, 24), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 46, 16), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 72, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 72, 57), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 72, 44), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 72, 36), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 72, 24), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 100, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 100, 80), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 100, 60), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 100, 50), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 100, 34), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 134, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 134, 108), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 134, 82), new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 134, 68), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 67, 23), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 170, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 170, 136), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 85, 53), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 85, 43), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 85, 29), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 212, new QRCodeEngine.VersionBlockInfo.ErrorInfo(1, 212, 170), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 106, 66), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 106, 54), new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 70, 24), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 256, new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 128, 104), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 128, 80), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 128, 64), new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 85, 29), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 306, new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 153, 123), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 153, 93), new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 102, 52), new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 102, 34), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 358, new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 179, 145), new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 179, 111), new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 119, 61), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 89, 31), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 416, new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 208, 168), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 104, 64), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 104, 52), new QRCodeEngine.VersionBlockInfo.ErrorInfo(5, 83, 29), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 476, new QRCodeEngine.VersionBlockInfo.ErrorInfo(2, 238, 192), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 119, 73), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 119, 61), new QRCodeEngine.VersionBlockInfo.ErrorInfo(5, 95, 33), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 542, new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 180, 144), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 135, 83), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 135, 69), new QRCodeEngine.VersionBlockInfo.ErrorInfo(6, 90, 32), new byte[0]),
			new QRCodeEngine.VersionBlockInfo(0U, 610, new QRCodeEngine.VersionBlockInfo.ErrorInfo(3, 203, 163), new QRCodeEngine.VersionBlockInfo.ErrorInfo(4, 152, 92), new QRCodeEngine.VersionBlockInfo.ErrorInfo(5, 122, 62), new QRCodeEngine.VersionBlockInfo.ErrorInfo(6, 101, 35), new byte[0])
		};

		public QrCodeEncoder()
		{
			this.iErrorLevels = QrCodeEncoder.Versions;
			this.MaxCodes = 10277;
		}

		protected override int GetMaxVersion()
		{
			// The highest version of this model's table (14 rows).
			return 14;
		}

		protected override void AddPaddingCodewords()
		{
			base.SetBitValues(0, 4);
			base.AddPaddingCodewords();
			QRCodeEngine.VersionBlockInfo.ErrorInfo errorInfo = this.iErrorInfo.ErrorInfos[(int)this.ErrorLevel];
			if (this.Position < errorInfo.DataCount * 8)
			{
				int num = errorInfo.DataCount * 8 - this.Position;
				// When more than 8 bits are missing, only the remainder to a byte boundary plus
				// one zero byte is written; e.g. 22 missing bits give 22 % 8 = 6, then 6 + 8 = 14.
				if (num > 8)
				{
					num %= 8;
					if (num < 8)
					{
						num += 8;
					}
				}
				base.SetBitValues(0, num);
			}
			// Counts codewords used so far from bit 4, rounding a partial byte up: Position 144
			// leaves 140 bits, which is 17 full bytes plus a remainder, so 18.
			int num2 = (this.Position - 4) / 8;
			if ((this.Position - 4) % 8 != 0)
			{
				num2++;
			}
			// Free codewords are the total minus this level's ECC count minus those used; a
			// negative result means the value does not fit.
			int num3 = this.iErrorInfo.EccCount - errorInfo.EccCount - num2;
			if (num3 >= 0)
			{
				for (int i = 0; i < num3; i++)
				{
					// Pad codewords alternate 236 and 17, starting with 236.
					this.iCodes[num2++] = (byte)((i % 2 == 0) ? 236 : 17);
				}
				return;
			}
			throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
		}

		protected override void DrawFunctionPatterns(int ModuleCount, byte[,] Base, byte[,] invalid)
		{
			// SetBitData stamps the corner patterns at the top-left, top-right and bottom-left
			// origins.
			this.SetBitData(Base, 0, 0);
			this.SetBitData(Base, 0, ModuleCount - 7);
			this.SetBitData(Base, ModuleCount - 7, 0);
			Base[8, ModuleCount - 8] = 1;
			Base[ModuleCount - 1, ModuleCount - 1] = 1;
			// Sets every other module along row 6 and column 6 between the corner areas, starting
			// at index 8.
			for (int i = 8; i < ModuleCount - 8; i += 2)
			{
				Base[i, 6] = 1;
				Base[6, i] = 1;
			}
			// For each odd i below Version, 4-by-1 runs are drawn along the last row and column at
			// offsets 8 apart, and a 2-wide band beside them is reserved. For example, i = 1 gives
			// ModuleCount - 12 and i = 3 gives ModuleCount - 20.
			for (int i = 1; i < Version; i += 2)
			{
				this.SetInValidBit(Base, ModuleCount - 12 - i / 2 * 8, ModuleCount - 1, 4, 1, 1);
				this.SetInValidBit(Base, ModuleCount - 1, ModuleCount - 12 - i / 2 * 8, 1, 4, 1);
				this.SetInValidBit(invalid, ModuleCount - 12 - i / 2 * 8, ModuleCount - 2, 4, 2, 1);
				this.SetInValidBit(invalid, ModuleCount - 2, ModuleCount - 12 - i / 2 * 8, 2, 4, 1);
			}
			// Reserves the corner areas (9×9, 9×8, 8×9 and a 2×2 at bottom right) and both timing
			// lines, so PlaceDataBits skips them.
			this.SetInValidBit(invalid, ModuleCount - 2, ModuleCount - 2, 2, 2, 1);
			this.SetInValidBit(invalid, 0, 0, 9, 9, 1);
			this.SetInValidBit(invalid, 0, ModuleCount - 8, 9, 8, 1);
			this.SetInValidBit(invalid, ModuleCount - 8, 0, 8, 9, 1);
			this.SetInValidBit(invalid, 8, 6, ModuleCount - 16, 1, 1);
			this.SetInValidBit(invalid, 6, 8, 1, ModuleCount - 16, 1);
		}

		protected override void PlaceDataBits(int ModuleCount, byte[] codes, int[] blocks, byte[,] invalid, byte[,] dataBits)
		{
			QRCodeEngine.VersionBlockInfo.ErrorInfo errorInfo = this.iErrorInfo.ErrorInfos[(int)this.ErrorLevel];
			// Sized to the total codewords. Data codewords come first, then each block's ECC tail
			// taken from codes, which lays each block out as data followed by ECC.
			byte[] array = new byte[(int)this.iErrorInfo.EccCount];
			int num = errorInfo.BlockSize1 - errorInfo.DataCount1;
			int num2 = errorInfo.DataCount;
			Array.Copy(this.iCodes, 0, array, 0, num2);
			for (int i = 0; i < errorInfo.BlockCount1; i++)
			{
				Array.Copy(codes, i * errorInfo.BlockSize1 + errorInfo.DataCount1, array, num2, num);
				num2 += num;
			}
			// When this level's codewords fall short of the total, the leftover slots are filled
			// from iCodes after the data codewords.
			if (errorInfo.AllCount < this.iErrorInfo.EccCount)
			{
				Array.Copy(this.iCodes, (int)errorInfo.DataCount, array, num2, this.iErrorInfo.EccCount - errorInfo.AllCount);
			}
			// num4 is the strip position, num3 the offset within a strip of width num6, and num5
			// runs from ModuleCount - 1 down to 0 before the next strip starts.
			int num3 = 0;
			int num4 = ModuleCount - 1;
			int num5 = ModuleCount - 1;
			int num6 = 2;
			for (int j = 0; j < array.Length; j++)
			{
				byte b = array[j];
				// The first codeword starts at bit 4, skipping its high nibble; bits are taken
				// most significant first through 128 >> k.
				for (int k = (j == 0) ? 4 : 0; k < 8; k++)
				{
					if (invalid[num4 - num3, num5] == 1)
					{
						// On a reserved module, the same bit is retried at the next position.
						k--;
					}
					else
					{
						dataBits[num4 - num3, num5] = (byte)(((b & 128 >> k) != 0) ? 1 : 0);
					}
					num3++;
					if (num3 == num6)
					{
						num3 = 0;
						num5--;
						if (num5 < 0)
						{
							num5 = ModuleCount - 1;
							num4 -= num6;
							// Strip width becomes 4 at ModuleCount - 5 and returns to 2 at 8; at 6
							// the strip moves one further to step over the timing line.
							if (num4 == ModuleCount - 5)
							{
								num6 = 4;
							}
							else if (num4 == 8)
							{
								num6 = 2;
							}
							else if (num4 == 6)
							{
								num4--;
							}
						}
					}
				}
			}
			// Modules left on the path after the last codeword are marked reserved in invalid.
			while (num4 >= 0)
			{
				invalid[num4 - num3, num5] = 1;
				num3++;
				if (num3 == num6)
				{
					num3 = 0;
					num5--;
					if (num5 < 0)
					{
						num5 = ModuleCount - 1;
						num4 -= num6;
					}
				}
			}
		}
	}
}
