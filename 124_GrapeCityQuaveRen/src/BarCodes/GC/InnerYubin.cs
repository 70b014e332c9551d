/*
 * Turns m_Symbol into a fixed-length sequence of code values, then draws each value as three bars
 * of differing height and position. OnConvertCode builds bkf from a start value, the looked-up
 * data values padded to 21 entries, a checksum and a stop value. CalculateAutoModuleSize and
 * OnCalculateSize take widths from the length of bkf. OnRender turns each bkf value into bars
 * through CODEMAP.
 */
namespace GrapeCity.QuaveRen.BarCodes.GC
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;

	internal class InnerYubin : InnerBarCodeBase
	{
		private const byte ND = 0xFF;
		private const byte CODE_CC4 = 14;

		/// <summary>
		/// Each entry holds three bar kinds and is indexed directly by a bkf value. OnRender draws
		/// kind 1 at full height, 2 over the top two thirds, 3 over the bottom two thirds and 4
		/// over the middle third. Kind 0 draws nothing but still takes up its slot.
		/// </summary>
		private struct CODEMAP
		{
			public byte[] Maps;

			public CODEMAP(byte b1, byte b2, byte b3)
			{
				Maps	= new byte[3];
				Maps[0] = b1;
				Maps[1] = b2;
				Maps[2] = b3;
			}

			public static CODEMAP[] Datas =
			{
				new CODEMAP(1,4,4),
				new CODEMAP(1,1,4),
				new CODEMAP(1,3,2),
				new CODEMAP(3,1,2),
				new CODEMAP(1,2,3),
				new CODEMAP(1,4,1),
				new CODEMAP(3,2,1),
				new CODEMAP(2,1,3),
				new CODEMAP(2,3,1),
				new CODEMAP(4,1,1),
				new CODEMAP(4,1,4),
				new CODEMAP(3,2,4),
				new CODEMAP(3,4,2),
				new CODEMAP(2,3,4),
				new CODEMAP(4,3,2),
				new CODEMAP(2,4,3),
				new CODEMAP(4,2,3),
				new CODEMAP(4,4,1),
				new CODEMAP(1,1,1),
				new CODEMAP(0,1,3),
				new CODEMAP(3,1,0)
			};
		}

		/// <summary>
		/// Maps one input character to one or two code values. Val2 set to ND means the character
		/// yields only Val1. Lowercase letters give the same values as uppercase. The final entry
		/// with char 0 ends the linear search in OnConvertCode.
		/// </summary>
		private struct CHARMAP
		{
			public char Char;
			public byte Val1, Val2;

			public CHARMAP(char ch, byte val1, byte val2)
			{
				Char	= ch;
				Val1	= val1;
				Val2	= val2;
			}

			public static CHARMAP[] Datas =
			{
				new CHARMAP('0', 0, ND),
				new CHARMAP('1', 1, ND),
				new CHARMAP('2', 2, ND),
				new CHARMAP('3', 3, ND),
				new CHARMAP('4', 4, ND),
				new CHARMAP('5', 5, ND),
				new CHARMAP('6', 6, ND),
				new CHARMAP('7', 7, ND),
				new CHARMAP('8', 8, ND),
				new CHARMAP('9', 9, ND),
				new CHARMAP('-', 10, ND),
				new CHARMAP('Á', 11, ND),
				new CHARMAP('Â', 12, ND),
				new CHARMAP('Ã', 13, ND),
				new CHARMAP('Ä', 14, ND),
				new CHARMAP('Å', 15, ND),
				new CHARMAP('Æ', 16, ND),
				new CHARMAP('Ç', 17, ND),
				new CHARMAP('È', 18, ND),
				new CHARMAP('A', 11, 0),
				new CHARMAP('B', 11, 1),
				new CHARMAP('C', 11, 2),
				new CHARMAP('D', 11, 3),
				new CHARMAP('E', 11, 4),
				new CHARMAP('F', 11, 5),
				new CHARMAP('G', 11, 6),
				new CHARMAP('H', 11, 7),
				new CHARMAP('I', 11, 8),
				new CHARMAP('J', 11, 9),
				new CHARMAP('K', 12, 0),
				new CHARMAP('L', 12, 1),
				new CHARMAP('M', 12, 2),
				new CHARMAP('N', 12, 3),
				new CHARMAP('O', 12, 4),
				new CHARMAP('P', 12, 5),
				new CHARMAP('Q', 12, 6),
				new CHARMAP('R', 12, 7),
				new CHARMAP('S', 12, 8),
				new CHARMAP('T', 12, 9),
				new CHARMAP('U', 13, 0),
				new CHARMAP('V', 13, 1),
				new CHARMAP('W', 13, 2),
				new CHARMAP('X', 13, 3),
				new CHARMAP('Y', 13, 4),
				new CHARMAP('Z', 13, 5),
				new CHARMAP('a', 11, 0),
				new CHARMAP('b', 11, 1),
				new CHARMAP('c', 11, 2),
				new CHARMAP('d', 11, 3),
				new CHARMAP('e', 11, 4),
				new CHARMAP('f', 11, 5),
				new CHARMAP('g', 11, 6),
				new CHARMAP('h', 11, 7),
				new CHARMAP('i', 11, 8),
				new CHARMAP('j', 11, 9),
				new CHARMAP('k', 12, 0),
				new CHARMAP('l', 12, 1),
				new CHARMAP('m', 12, 2),
				new CHARMAP('n', 12, 3),
				new CHARMAP('o', 12, 4),
				new CHARMAP('p', 12, 5),
				new CHARMAP('q', 12, 6),
				new CHARMAP('r', 12, 7),
				new CHARMAP('s', 12, 8),
				new CHARMAP('t', 12, 9),
				new CHARMAP('u', 13, 0),
				new CHARMAP('v', 13, 1),
				new CHARMAP('w', 13, 2),
				new CHARMAP('x', 13, 3),
				new CHARMAP('y', 13, 4),
				new CHARMAP('z', 13, 5),
				new CHARMAP((char)0, 0, 0)
			};
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();

			// At most 20 input characters are accepted, although two-value characters can still
			// overflow the data area and are cut off below.
			if(this.m_Symbol.Length > 20)
				throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);

			byte[] buf	= new byte[24];
			int Count	= 0, index, i = 0;

			// start code
			buf[Count] = 19;
			Count++;

			// data
			for(i = 0; i < this.m_Symbol.Length; i++)
			{
				index = 0;
				// If the character is not in the table, the search stops on the char 0 sentinel,
				// which raises BadValue.
				while((InnerYubin.CHARMAP.Datas[index].Char != 0)	&&
						(InnerYubin.CHARMAP.Datas[index].Char != this.m_Symbol[i])) index++;

				if(InnerYubin.CHARMAP.Datas[index].Char == 0)
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);

				buf[Count] = InnerYubin.CHARMAP.Datas[index].Val1;
				Count ++;

				if(InnerYubin.CHARMAP.Datas[index].Val2 != ND)
				{
					buf[Count] = InnerYubin.CHARMAP.Datas[index].Val2;
					Count ++;
				}

				// The loop stops once more than 21 slots are filled. Any value written at index 21
				// or later is overwritten by the checksum, because Count is reset to 21 below.
				if(Count > 21) break;
			}

			// Short input is padded with value 14 so there are always 20 data values after the
			// start code.
			while(Count < 21)
			{
				buf[Count] = 14;
				Count++; 
			}

			// The checksum covers only the 20 data values, skipping the start code at index 0. It
			// is the amount that brings their sum up to a multiple of 19: a sum of 100 gives 100 %
			// 19 = 5, so the check value is 14, and a sum of 38 gives 0.
			int nSum = 0;
			Count = 21;
			for (i = 1; i < Count; i++) nSum += buf[i];
			int nChk = nSum % 19;
			if(nChk != 0)
				nChk = 19 - nChk;

			buf[Count++] = (byte)nChk;
			buf[Count++] = 20;

			// bkf always ends up 23 long: start, 20 data values, check and stop.
			bkf = new byte[Count];
			
			System.Array.Copy(buf, this.bkf, Count);
		}

		protected override void CalculateAutoModuleSize() 
		{
			int		sz = this.bkf.Length;
			double	Width;

			// Width is in tenths of a module: each code is 5 modules plus a 1-module gap, so 23
			// codes give 1150 + 220 = 1370, which is 137 modules.
			Width	= sz* 50 + (sz - 1) * 10;

			this.InnerModuleSize = 470;
			if(this.DpiX != -1)
				this.ConvertModuleSize();

			double	tmp;
			// A clip width of -1 keeps the default or DPI-converted size. Other negative widths
			// become 0, so the size is likewise left unchanged.
			if(this.ClipSize.Width == -1)
			{
				return;
			}

			tmp	= this.ClipSize.Width;
			if(tmp < 0) tmp = 0;
			// Multiplying by 10 undoes the tenths scaling, so tmp is the clip width divided by 137
			// modules. The module size is only ever increased to fit.
			tmp	= tmp * 10 / Width;			
			this.InnerModuleSize = (tmp < this.InnerModuleSize) ? this.InnerModuleSize : tmp;
		}

		protected override System.Drawing.SizeF OnCalculateSize()
		{
			int nLen = this.bkf.Length;
			double res;

			// Same 5-module-per-code plus 1-module-gap layout as above, giving 137 modules for 23
			// codes.
			this.m_DataWidth = nLen * 5 * this.InnerModuleSize + (nLen - 1) * this.InnerModuleSize;

			if(this.DpiX != -1)
				res = this.InnerModuleSize * this.DpiY * 6 / this.DpiX;
			else
				res = this.InnerModuleSize * 6;

			return new System.Drawing.SizeF((float)((int)this.m_DataWidth), (float)((int)(res)));
		}

		protected override void OnRender(IDrawingDevice dc)
		{
			// The height is split into thirds, and each bar kind covers one, two or three of them.
			double	barTop = this.m_RealSize.Height / 3;
			int		bkfLen = this.bkf.Length;

			double	curPos = (double)0.0;
			for(int C = 0; C < bkfLen; C++)
			{
				byte[] pmap = InnerYubin.CODEMAP.Datas[(int)this.bkf[C]].Maps;
				// Bars are spaced two modules apart, so each code value takes six modules, and
				// each bar is CalcBarRatio of one module wide.
				for(int i = 0; i < 3; i++, curPos += 2 * this.InnerModuleSize)
				{
					switch(pmap[i])
					{
						case 1:
							this.DrawBar(dc, curPos, 0,	curPos + this.CalcBarRatio(this.InnerModuleSize), barTop*3);
							break;
						case 2:
							this.DrawBar(dc, curPos, 0,	curPos + this.CalcBarRatio(this.InnerModuleSize), barTop*2);							
							break;
						case 3:
							this.DrawBar(dc, curPos, barTop,	curPos + this.CalcBarRatio(this.InnerModuleSize), barTop*3);
							break;
						case 4:
							this.DrawBar(dc, curPos, barTop,	curPos + this.CalcBarRatio(this.InnerModuleSize), barTop*2);							
							break;
					}
				}
			}
		}

	}
}
