/*
 * Builds a small QR-style symbol of versions 1 to 14. MakeCode writes four leading zero bits, lets
 * the base class encode the data, then pads the bits and fills spare codewords with alternating
 * 0xEC and 0x11. SetBaseBits draws the fixed finder, timing and edge patterns into Base and flags
 * reserved modules in invalid. SetDataBits then merges data and correction bytes from m_Code and
 * codes and walks the grid in column strips, writing bits only where invalid is not set. The
 * version table is static, so all instances share it through m_VersionInfoDatas.
 */
using System;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	class InnerQRCodeMode1 : InnerQRCode
	{
		public InnerQRCodeMode1()
		{
			// Each row of the table is one version, and its four ErrorInfo entries are picked by
			// (int)ErrorLevel.
			m_VersionInfoDatas = VersionInfo_Datas;
			m_FormatMask = 10277;
		}

		/// <summary>
		/// Matches the 14 rows of VersionInfo_Datas.
		/// </summary>
		protected override int GetMaxVersion()
		{
			return 14;
		}

		protected override void MakeCode()
		{
			// These four zero bits fill the high nibble of the first byte, which SetDataBits skips
			// when placing bits.
			PutBits(0, 4);

			base.MakeCode();

			VersionInfo.ErrorInfo ErrorInfo = this.m_VersionInfo.Errors[(int)this.ErrorLevel];

			int count;
			// Pads with zero bits up to the data capacity. A gap of 8 or less is filled
			// completely, and a larger gap is cut to count % 8 plus 8, so 21 missing bits become
			// 13 and 16 become 8.
			if (this.PutBitsCount < ErrorInfo.DataCount * 8)
			{
				count = ErrorInfo.DataCount * 8 - this.PutBitsCount;
				if (count > 8)
				{
					count %= 8;
					if (count < 8) count += 8;
				}
				PutBits(0x00, count);
			}
			// Counts bytes used, leaving out the four leading bits and rounding up: 4 + 20 bits
			// gives 3 bytes.
			int codeCount = (this.PutBitsCount - 4) / 8;
			int i = (this.PutBitsCount - 4) % 8 == 0 ? 0 : 1;
			codeCount = codeCount + i;

			// AllCount minus EccCount minus the used bytes is the number of filler codewords; a
			// negative value means the data does not fit this version.
			count = this.m_VersionInfo.AllCount - ErrorInfo.EccCount - codeCount;
			if (count < 0) throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			// Fillers alternate starting with 0xEC, so three fillers are EC 11 EC.
			for (i = 0; i < count; i++) this.m_Code[codeCount++] = (byte)((i % 2 == 0) ? 0xec : 0x11);
		}

		protected override void SetBaseBits(int ModuleCount, byte[,] Base, byte[,] invalid)
		{
			//ポジションマーク
			SetPosMark(Base, 0, 0);
			SetPosMark(Base, 0, ModuleCount - 7);
			SetPosMark(Base, ModuleCount - 7, 0);

			Base[8, ModuleCount - 8] = 1;	//ダークセルを設定
			Base[ModuleCount - 1, ModuleCount - 1] = 1;

			int i, j;
			//タイミングクロック
			for (i = 8; i < ModuleCount - 8; i += 2)
			{
				Base[i, 6] = Base[6, i] = 1;
			}

			//アライメントパターン
			for (j = 1; j < this.Version; j += 2)
			{
				// One edge segment is drawn for each odd j below Version, stepping 8 modules
				// inward. Version 4 gives j = 1 and 3, at ModuleCount - 12 and ModuleCount - 20,
				// while Version 1 gives none.
				this.SetRect(Base, ModuleCount - 12 - j / 2 * 8, ModuleCount - 1, 4, 1, 1);
				this.SetRect(Base, ModuleCount - 1, ModuleCount - 12 - j / 2 * 8, 1, 4, 1);
				this.SetRect(invalid, ModuleCount - 12 - j / 2 * 8, ModuleCount - 2, 4, 2, 1);
				this.SetRect(invalid, ModuleCount - 2, ModuleCount - 12 - j / 2 * 8, 2, 4, 1);
			}
			this.SetRect(invalid, ModuleCount - 2, ModuleCount - 2, 2, 2, 1);

			//予約済み
			this.SetRect(invalid, 0, 0, 9, 9, 1);
			//フォーマット情報
			this.SetRect(invalid, 0, ModuleCount - 8, 9, 8, 1);
			this.SetRect(invalid, ModuleCount - 8, 0, 8, 9, 1);

			//タイミングクロック
			this.SetRect(invalid, 8, 6, ModuleCount - 16, 1, 1);
			this.SetRect(invalid, 6, 8, 1, ModuleCount - 16, 1);
		}

		protected override void SetDataBits(int ModuleCount, byte[] codes, int[] blocks, byte[,] invalid, byte[,] dataBits)
		{
			VersionInfo.ErrorInfo ErrorInfo = this.m_VersionInfo.Errors[(int)this.ErrorLevel];

			byte[] codes2 = new byte[this.m_VersionInfo.AllCount];

			//データコードワード
			int len = ErrorInfo.BlockSize1 - ErrorInfo.DataCount1;
			// codes2 starts with the DataCount data bytes from m_Code, followed by the last len
			// bytes of each of the BlockCount1 blocks held in codes.
			int pos = ErrorInfo.DataCount;
			System.Array.Copy(this.m_Code, 0, codes2, 0, pos);
			int i;
			for (i = 0; i < ErrorInfo.BlockCount1; i++, pos += len)
			{
				System.Array.Copy(codes, i * ErrorInfo.BlockSize1 + ErrorInfo.DataCount1, codes2, pos, len);
			}
			// When the blocks cover less than the version total, the shortfall is taken from
			// m_Code right after the data bytes.
			if (ErrorInfo.AllCount < this.m_VersionInfo.AllCount)
			{
				System.Array.Copy(this.m_Code, (int)ErrorInfo.DataCount, codes2, pos, this.m_VersionInfo.AllCount - ErrorInfo.AllCount);
			}

			int x, x0, y, width;
			x0 = 0;
			// Placement starts at the corner [ModuleCount - 1, ModuleCount - 1] in a strip two
			// modules wide, with x0 counting modules across the strip.
			x = y = ModuleCount - 1;
			width = 2;
			for (i = 0; i < codes2.Length; i++)
			{
				byte val = codes2[i];
				// The first byte starts at bit 4, skipping the four zero bits written by MakeCode.
				int j = i == 0 ? 4 : 0;
				for (; j < 8; j++)
				{
					// A reserved module is stepped over without using up the bit, so one byte can
					// span more than eight modules.
					if (invalid[x - x0, y] == 1)
					{
						j--; //無効行はビット単位に処理
					}
					else
					{
						dataBits[x - x0, y] = (byte)(((val & (0x80 >> j)) != 0) ? 1 : 0);	//フォーマットマスク0番に固定
					}

					x0++;
					// After each strip row, y decreases by one. Past 0 it wraps to ModuleCount -
					// 1, and the strip shifts width modules toward x = 0.
					if (x0 == width)
					{
						x0 = 0;
						y--;
						if (y < 0)
						{
							y = ModuleCount - 1;
							x -= width;
							// Strips are 4 wide from x = ModuleCount - 5 and 2 wide again from x =
							// 8; at x = 6 the strip shifts one more to skip that line.
							if (x == ModuleCount - 5) width = 4;
							else if (x == 8) width = 2;
							else if (x == 6) x--;				//x行目は無効行
						}
					}
				}
			}

			//最後は、an〜a0の補助ビット 無効行はビット位置で判断する
			while (x >= 0)
			{
				// Modules left after the last byte are flagged invalid, stepping with the final
				// strip width until x drops below 0.
				invalid[x - x0, y] = 1;

				x0++;
				if (x0 == width)
				{
					x0 = 0;
					y--;
					if (y < 0)
					{
						y = ModuleCount - 1;
						x -= width;
					}
				}
			}
		}

		/// <summary>
		/// Fourteen rows, one per version, each giving a total and four ErrorInfo triples in
		/// ErrorLevel order, and each ending with an empty byte array.
		/// </summary>
		private static VersionInfo[] VersionInfo_Datas =
			{
				new VersionInfo(0x00000000, 26,		//型番号1
			new VersionInfo.ErrorInfo(1, 26, 19),
			new VersionInfo.ErrorInfo(1, 26, 16),
			new VersionInfo.ErrorInfo(1, 26, 13),
			new VersionInfo.ErrorInfo(1, 26, 9), new byte[] { }),
			   new VersionInfo(0x00000000, 46,	//型番号2
			new VersionInfo.ErrorInfo(1, 46, 36),
			new VersionInfo.ErrorInfo(1, 46, 30),
			new VersionInfo.ErrorInfo(1, 46, 24),
			new VersionInfo.ErrorInfo(1, 46, 16), new byte[] { }),
			   new VersionInfo(0x00000000, 72,	//型番号3  
			new VersionInfo.ErrorInfo(1, 72, 57),
			new VersionInfo.ErrorInfo(1, 72, 44),
			new VersionInfo.ErrorInfo(1, 72, 36),
			new VersionInfo.ErrorInfo(1, 72, 24), new byte[] { }),
			   new VersionInfo(0x00000000, 100,   //型番号4  
			new VersionInfo.ErrorInfo(1, 100, 80),
			new VersionInfo.ErrorInfo(1, 100, 60),
			new VersionInfo.ErrorInfo(1, 100, 50),
			new VersionInfo.ErrorInfo(1, 100, 34), new byte[] { }),
			   new VersionInfo(0x00000000, 134,   //型番号5  
			new VersionInfo.ErrorInfo(1, 134, 108),
			new VersionInfo.ErrorInfo(1, 134, 82),
			new VersionInfo.ErrorInfo(1, 134, 68),
			new VersionInfo.ErrorInfo(2, 67, 23), new byte[] { }),
			   new VersionInfo(0x00000000, 170,   //型番号6  
			new VersionInfo.ErrorInfo(1, 170, 136),
			new VersionInfo.ErrorInfo(2, 85, 53),
			new VersionInfo.ErrorInfo(2, 85, 43),
			new VersionInfo.ErrorInfo(2, 85, 29), new byte[] { }),
			   new VersionInfo(0x00000000, 212,   //型番号7  
			new VersionInfo.ErrorInfo(1, 212, 170),
			new VersionInfo.ErrorInfo(2, 106, 66),
			new VersionInfo.ErrorInfo(2, 106, 54),
			new VersionInfo.ErrorInfo(3, 70, 24), new byte[] { }),
			   new VersionInfo(0x00000000, 256,   //型番号8  
			new VersionInfo.ErrorInfo(2, 128, 104),
			new VersionInfo.ErrorInfo(2, 128, 80),
			new VersionInfo.ErrorInfo(2, 128, 64),
			new VersionInfo.ErrorInfo(3, 85, 29), new byte[] { }),
			   new VersionInfo(0x00000000, 306,   //型番号9  
			new VersionInfo.ErrorInfo(2, 153, 123),
			new VersionInfo.ErrorInfo(2, 153, 93),
			new VersionInfo.ErrorInfo(3, 102, 52),
			new VersionInfo.ErrorInfo(3, 102, 34), new byte[] { }),
			   new VersionInfo(0x00000000, 358,   //型番号10  
			new VersionInfo.ErrorInfo(2, 179, 145),
			new VersionInfo.ErrorInfo(2, 179, 111),
			new VersionInfo.ErrorInfo(3, 119, 61),
			new VersionInfo.ErrorInfo(4, 89, 31), new byte[] { }),
			   new VersionInfo(0x00000000, 416,   //型番号11  
			new VersionInfo.ErrorInfo(2, 208, 168),
			new VersionInfo.ErrorInfo(4, 104, 64),
			new VersionInfo.ErrorInfo(4, 104, 52),
			new VersionInfo.ErrorInfo(5, 83, 29), new byte[] { }),
			   new VersionInfo(0x00000000, 476,   //型番号12  
			new VersionInfo.ErrorInfo(2, 238, 192),
			new VersionInfo.ErrorInfo(4, 119, 73),
			new VersionInfo.ErrorInfo(4, 119, 61),
			new VersionInfo.ErrorInfo(5, 95, 33), new byte[] { }),
			   new VersionInfo(0x00000000, 542,   //型番号13  
			new VersionInfo.ErrorInfo(3, 180, 144),
			new VersionInfo.ErrorInfo(4, 135, 83),
			new VersionInfo.ErrorInfo(4, 135, 69),
			new VersionInfo.ErrorInfo(6, 90, 32), new byte[] { }),
			   new VersionInfo(0x00000000, 610,   //型番号14  
			new VersionInfo.ErrorInfo(3, 203, 163),
			new VersionInfo.ErrorInfo(4, 152, 92),
			new VersionInfo.ErrorInfo(5, 122, 62),
			new VersionInfo.ErrorInfo(6, 101, 35), new byte[] { }),
			};
	}
}
