/*
 * Builds a small QR-style symbol on top of InnerQRCode with its own 14-entry capacity table and
 * format mask. MakeCode writes a 4-bit zero header, lets the base class append the data, then pads
 * m_Code up to the chosen error level's data capacity. SetBaseBits draws the fixed patterns into
 * Base and marks reserved modules in invalid. SetDataBits reads invalid to skip those modules, so
 * they must already be marked when it runs; it joins the data bytes of m_Code with the
 * error-correction bytes from codes and places them in dataBits.
 */
using System;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// Mode 1, numeric.
	/// </summary>
	internal class InnerQRCodeMode1 : InnerQRCode
	{
		/// <summary>
		/// Initializes a new instance of the InnerQRCodeMode1 class.
		/// </summary>
		public InnerQRCodeMode1()
		{
			// Points the base class at the 14-entry table at the end of the file, which MakeCode
			// and SetDataBits read through m_VersionInfo.
			this.m_VersionInfoDatas	= VersionInfo_Datas;
			this.m_FormatMask		= 0x2825;
		}

		/// <summary>
		/// Gets the max number of the version.
		/// </summary>
		/// <returns>The max number of the version.</returns>
		protected override int GetMaxVersion()
		{
			// Matches the 14 entries in VersionInfo_Datas.
			return 14;
		}

		/// <summary>
		/// Make code by succestion.
		/// </summary>
		protected override void MakeCode()
		{
			// SetDataBits skips the top four bits of the first byte, so these zero bits never
			// reach the grid, and the byte counts below subtract 4 to ignore them.
			this.PutBits(0, 4);
			base.MakeCode();
			if (this.m_VersionInfo.Errors == null)
			{
				return;
			}
			InnerQRCode.VersionInfo.ErrorInfo errorInfo = this.m_VersionInfo.Errors[(int)this.ErrorLevel];
			if (this.PutBitsCount < errorInfo.DataCount * 8)
			{
				// Pads with zero bits. A gap of 21 bits becomes 21 % 8 = 5 plus 8 = 13 bits, a gap
				// of 16 becomes 8, and a gap of 8 or less is filled in full.
				int num = errorInfo.DataCount * 8 - this.PutBitsCount;
				if (num > 8)
				{
					num %= 8;
					if (num < 8)
					{
						num += 8;
					}
				}
				this.PutBits(0, num);
			}
			// Rounds the bits written after the 4-bit header up to whole bytes: 87 bits gives 83 /
			// 8 = 10 with remainder 3, so 11 bytes.
			int num2 = (this.PutBitsCount - 4) / 8;
			int num3;
			if ((this.PutBitsCount - 4) % 8 == 0)
			{
				num3 = 0;
			}
			else
			{
				num3 = 1;
			}
			int num4 = num2 + num3;
			// Free data bytes left once the error-correction share is taken from the total; a
			// negative count means the value does not fit this version and level.
			int num5 = (int)(this.m_VersionInfo.AllCount - errorInfo.EccCount) - num4;
			if (num5 < 0)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
			}
			for (int i = 0; i < num5; i++)
			{
				// Fills the free bytes starting with 236, then 0x11, alternating.
				this.m_Code[num4++] = (byte)((i % 2 != 0) ? 0x11 : 236);
			}
		}

		/// <summary>
		/// Set base bits.
		/// </summary>
		/// <param name="ModuleCount">The size of modules.</param>
		/// <param name="Base">Bit base.</param>
		/// <param name="invalid">Invalid module.</param>
		protected override void SetBaseBits(int ModuleCount, byte[,] Base, byte[,] invalid)
		{
			// Make the base with align marks and timing marks.
			base.SetPosMark(Base, 0, 0);
			base.SetPosMark(Base, 0, ModuleCount - 7);
			base.SetPosMark(Base, ModuleCount - 7, 0);
			// These two single modules are set dark apart from any pattern.
			Base[8, ModuleCount - 8]	= 1;
			Base[ModuleCount - 1, ModuleCount - 1]	= 1;
			// Timing marks: every other module from index 8 up to ModuleCount - 9 along row 6 and
			// column 6.
			for (int i = 8; i < ModuleCount - 8; i += 2)
			{
				Base[6, i]				= 1;
				Base[i, 6]				= 1;
			}

			// Make the align marks's base.
			for (int j = 1; j < this.Version; j += 2)
			{
				// One alignment mark per odd j below Version, each 8 modules further from the far
				// corner: Version 4 gives j = 1 and 3, at offsets ModuleCount - 12 and ModuleCount
				// - 20.
				base.SetRect(Base, ModuleCount - 12 - j / 2 * 8, ModuleCount - 1, 4, 1, 1);
				base.SetRect(Base, ModuleCount - 1, ModuleCount - 12 - j / 2 * 8, 1, 4, 1);
				base.SetRect(invalid, ModuleCount - 12 - j / 2 * 8, ModuleCount - 2, 4, 2, 1);
				base.SetRect(invalid, ModuleCount - 2, ModuleCount - 12 - j / 2 * 8, 2, 4, 1);
			}
			base.SetRect(invalid, ModuleCount - 2, ModuleCount - 2, 2, 2, 1);
			// The three corner regions and the timing strips are reserved so SetDataBits skips
			// them.
			base.SetRect(invalid, 0, 0, 9, 9, 1);
			base.SetRect(invalid, 0, ModuleCount - 8, 9, 8, 1);
			base.SetRect(invalid, ModuleCount - 8, 0, 8, 9, 1);
			base.SetRect(invalid, 8, 6, ModuleCount - 16, 1, 1);
			base.SetRect(invalid, 6, 8, 1, ModuleCount - 16, 1);
		}

		/// <summary>
		/// Set data bits.
		/// </summary>
		/// <param name="ModuleCount">The size of modules.</param>
		/// <param name="codes">Codes.</param>
		/// <param name="blocks">Sizes of blocks.</param>
		/// <param name="invalid">Invalid module.</param>
		/// <param name="dataBits">Bit base.</param>
		protected override void SetDataBits(int ModuleCount, byte[] codes, int[] blocks, byte[,] invalid, byte[,] dataBits)
		{
			InnerQRCode.VersionInfo.ErrorInfo errorInfo = this.m_VersionInfo.Errors[(int)this.ErrorLevel];
			// Result layout: all data bytes of m_Code first, then the error-correction part of
			// each block, then any remaining bytes.
			byte[] array = new byte[this.m_VersionInfo.AllCount];
			int num = errorInfo.BlockSize1 - errorInfo.DataCount1;
			int num2 = errorInfo.DataCount;
			Array.Copy(this.m_Code, 0, array, 0, num2);
			for (int i = 0; i < errorInfo.BlockCount1; i++)
			{
				// Each block in codes is BlockSize1 bytes with its DataCount1 data bytes first, so
				// only the tail after them is copied.
				Array.Copy(codes, i * errorInfo.BlockSize1 + errorInfo.DataCount1, array, num2, num);
				num2 += num;
			}
			if (errorInfo.AllCount < this.m_VersionInfo.AllCount)
			{
				Array.Copy(this.m_Code, errorInfo.DataCount, array, num2, this.m_VersionInfo.AllCount - errorInfo.AllCount);
			}
			// Walk state: num4 is the edge of the current band, num3 the offset inside it, num5
			// the position along the band and num6 the band width.
			int num3 = 0;
			int num4 = ModuleCount - 1;
			int num5 = ModuleCount - 1;
			int num6 = 2;
			for (int j = 0; j < array.Length; j++)
			{
				byte b = array[j];
				int num7 = (j == 0) ? 4 : 0;
				while (num7 < 8)
				{
					if (invalid[num4 - num3, num5] == 1)
					{
						// A reserved module does not consume a bit; decrementing num7 retries the
						// same bit at the next module.
						num7--;
					}
					else
					{
						// Bits are taken most significant first, since 128 >> num7 selects bit 7 -
						// num7.
						dataBits[num4 - num3, num5] = (((b & (byte)(128 >> num7)) == 0) ? ((byte)0) : ((byte)1));
					}
					num3++;
					// Each sweep runs num5 from ModuleCount - 1 down to 0 and then restarts at the
					// top of the next band; the direction never reverses.
					if (num3 == num6)
					{
						num3 = 0;
						num5--;
						if (num5 < 0)
						{
							num5 = ModuleCount - 1;
							num4 -= num6;
							// Band width changes. If ModuleCount were 17, bands start at 16 and
							// 14, widen to 4 at 12, narrow to 2 at 8, skip 6 to start at 5, then
							// go on to 3 and 1.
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
					num7++;
				}
			}
			// Any positions left after the last byte are marked in invalid; this tail walk uses
			// the current band width and does not apply the width changes or the skip of index 6.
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

		/// <summary>
		/// Version info datas.
		/// </summary>
		private static readonly InnerQRCode.VersionInfo[] VersionInfo_Datas = new InnerQRCode.VersionInfo[] { new InnerQRCode.VersionInfo(0u, 26, new InnerQRCode.VersionInfo.ErrorInfo(1, 26, 19), new InnerQRCode.VersionInfo.ErrorInfo(1, 26, 16), new InnerQRCode.VersionInfo.ErrorInfo(1, 26, 13), new InnerQRCode.VersionInfo.ErrorInfo(1, 26, 9), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 46, new InnerQRCode.VersionInfo.ErrorInfo(1, 46, 36), new InnerQRCode.VersionInfo.ErrorInfo(1, 46, 30), new InnerQRCode.VersionInfo.ErrorInfo(1, 46, 24), new InnerQRCode.VersionInfo.ErrorInfo(1, 46, 16), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 72, new InnerQRCode.VersionInfo.ErrorInfo(1, 72, 57), new InnerQRCode.VersionInfo.ErrorInfo(1, 72, 44), new InnerQRCode.VersionInfo.ErrorInfo(1, 72, 36), new InnerQRCode.VersionInfo.ErrorInfo(1, 72, 24), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 100, new InnerQRCode.VersionInfo.ErrorInfo(1, 100, 80), new InnerQRCode.VersionInfo.ErrorInfo(1, 100, 60), new InnerQRCode.VersionInfo.ErrorInfo(1, 100, 50), new InnerQRCode.VersionInfo.ErrorInfo(1, 100, 34), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 134, new InnerQRCode.VersionInfo.ErrorInfo(1, 134, 108), new InnerQRCode.VersionInfo.ErrorInfo(1, 134, 82), new InnerQRCode.VersionInfo.ErrorInfo(1, 134, 68), new InnerQRCode.VersionInfo.ErrorInfo(2, 67, 23), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 170, new InnerQRCode.VersionInfo.ErrorInfo(1, 170, 136), new InnerQRCode.VersionInfo.ErrorInfo(2, 85, 53), new InnerQRCode.VersionInfo.ErrorInfo(2, 85, 43), new InnerQRCode.VersionInfo.ErrorInfo(2, 85, 29), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 212, new InnerQRCode.VersionInfo.ErrorInfo(1, 212, 170), new InnerQRCode.VersionInfo.ErrorInfo(2, 106, 66), new InnerQRCode.VersionInfo.ErrorInfo(2, 106, 54), new InnerQRCode.VersionInfo.ErrorInfo(3, 70, 24), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 256, new InnerQRCode.VersionInfo.ErrorInfo(2, 128, 104), new InnerQRCode.VersionInfo.ErrorInfo(2, 128, 80), new InnerQRCode.VersionInfo.ErrorInfo(2, 128, 64), new InnerQRCode.VersionInfo.ErrorInfo(3, 85, 29), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 306, new InnerQRCode.VersionInfo.ErrorInfo(2, 153, 123), new InnerQRCode.VersionInfo.ErrorInfo(2, 153, 93), new InnerQRCode.VersionInfo.ErrorInfo(3, 102, 52), new InnerQRCode.VersionInfo.ErrorInfo(3, 102, 34), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 358, new InnerQRCode.VersionInfo.ErrorInfo(2, 179, 145), new InnerQRCode.VersionInfo.ErrorInfo(2, 179, 111), new InnerQRCode.VersionInfo.ErrorInfo(3, 119, 61), new InnerQRCode.VersionInfo.ErrorInfo(4, 89, 31), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 416, new InnerQRCode.VersionInfo.ErrorInfo(2, 208, 168), new InnerQRCode.VersionInfo.ErrorInfo(4, 104, 64), new InnerQRCode.VersionInfo.ErrorInfo(4, 104, 52), new InnerQRCode.VersionInfo.ErrorInfo(5, 83, 29), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 476, new InnerQRCode.VersionInfo.ErrorInfo(2, 238, 192), new InnerQRCode.VersionInfo.ErrorInfo(4, 119, 73), new InnerQRCode.VersionInfo.ErrorInfo(4, 119, 61), new InnerQRCode.VersionInfo.ErrorInfo(5, 95, 33), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 542, new InnerQRCode.VersionInfo.ErrorInfo(3, 180, 144), new InnerQRCode.VersionInfo.ErrorInfo(4, 135, 83), new InnerQRCode.VersionInfo.ErrorInfo(4, 135, 69), new InnerQRCode.VersionInfo.ErrorInfo(6, 90, 32), new byte[0]),
																							  new InnerQRCode.VersionInfo(0u, 610, new InnerQRCode.VersionInfo.ErrorInfo(3, 203, 163), new InnerQRCode.VersionInfo.ErrorInfo(4, 152, 92), new InnerQRCode.VersionInfo.ErrorInfo(5, 122, 62), new InnerQRCode.VersionInfo.ErrorInfo(6, 101, 35), new byte[0])
																						  };
	}
}
