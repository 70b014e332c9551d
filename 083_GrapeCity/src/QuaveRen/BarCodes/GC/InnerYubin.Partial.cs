/*
 * Converts the value into a fixed sequence of bar codes, sizes the symbol and draws it.
 * OnConvertCode maps each character through CHARMAP to one or two codes. It pads or cuts the data
 * to 20 codes and stores it in bha with start, check and stop codes. CalculateAutoModuleSize and
 * OnCalculateSize work from bha's length, and OnRender draws three bars per code taken from
 * CODEMAP.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;
namespace GrapeCity.QuaveRen.BarCodes.GC{
	partial class InnerYubin
	{
		/// <summary>
		/// Marker in CHARMAP.Val2 for a character that yields only one code.
		/// </summary>
		private const byte ND = 255;
		/// <summary>
		/// Code value written into unused data slots after the input.
		/// </summary>
		private const byte CODE_CC4 = 14;

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			// Input longer than 20 characters is rejected before any mapping.
			if (m_Symbol.Length > 20)
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);

			byte[] datas = new byte[24];
			int nLoop1, pos;

            int nDataIndex = 0;
            //スタートコード
            datas[nDataIndex++] = 0x13;

			for(nLoop1 = 0; nLoop1 < m_Symbol.Length; nLoop1++)
			{
				pos = 0;
				// Linear search that stops at the '\0' sentinel. A character not in the table,
				// including '\0' itself, ends there and is rejected.
				while(CHARMAP.Datas[pos].Char != 0 && CHARMAP.Datas[pos].Char != m_Symbol[nLoop1]) 
					pos++;

				if(CHARMAP.Datas[pos].Char == 0)
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);

				datas[nDataIndex++] = CHARMAP.Datas[pos].Val1;
				if(CHARMAP.Datas[pos].Val2 != ND) 
					datas[nDataIndex++] = CHARMAP.Datas[pos].Val2;

                //被検データでコード数が21（20＋１）になれば変換終り
                if (nDataIndex > 21)break;
			}
		
            //Padding
            while (nDataIndex < 21)datas[nDataIndex++] = CODE_CC4;
			// Fixes the data area at indexes 1–20, whether padding filled it or the loop went past
			// it. As a result, bha always holds 23 codes: start, 20 data, check and stop.
			nDataIndex = 21;

			//チェックデジットを計算する(モジュラス19、スタートコードの次から)
            int totalOfAsciiCode = 0;
            for (nLoop1 = 1; nLoop1 < nDataIndex; nLoop1++) totalOfAsciiCode += datas[nLoop1];
			// For example, a data sum of 40 gives 40 % 19 = 2, so the check code is 17. A sum
			// divisible by 19 gives 0.
			int check = totalOfAsciiCode % 19;
			if(check!=0)
				check = 19 - check;
            datas[nDataIndex++] = (byte)check;

			//ストップ
            datas[nDataIndex++] = 0x14;
            
            bha = new byte[nDataIndex];
            System.Array.Copy(datas, bha, nDataIndex);
		}

		protected override void CalculateAutoModuleSize()
		{
            double size, mw;
			int num = bha.Length;

			// With 23 codes this is 23·5·10 + 22·10 = 1370.
			size = num * 5 * 10 + (num - 1) * 10;
			size += 1.0 * 0; 
			InnerModuleSize = 47.0 * 10;

			if(DpiX != -1)
				ConvertModuleSize();

			if(ClipSize.Width == -1)
				mw = InnerModuleSize;
			else
			{
				double dWidth = ClipSize.Width;
				if (dWidth < 0.0) dWidth = 0.0f;
                mw = (dWidth * 10.0) / size;
				// The width-derived size never goes below the base module size.
				InnerModuleSize = (mw < InnerModuleSize) ? InnerModuleSize : mw;
			}
		}

		protected override System.Drawing.SizeF  OnCalculateSize()
		{
			double w, h;
			int num = bha.Length;

			m_DataWidth = num * 5 * InnerModuleSize + (num - 1) * InnerModuleSize;
			w = m_DataWidth;

			if(DpiX != -1)
				h = InnerModuleSize * (double)DpiY * 6 / (double)DpiX;
			else
				h = InnerModuleSize * 6;
			// For module size 2 and equal DPI, this is 137·2 = 274 wide and 12 high, both
			// truncated to whole numbers.
			return new System.Drawing.SizeF ((float)(int)w,(float)(int)h);
		}

		protected override void OnRender(IDrawingDevice dc)
		{
			// Bars are placed on thirds of the rendered height. Each code advances x by 2 module
			// sizes per bar, even for a 0 entry, which draws nothing.
			double max = m_RealSize.Height;
			double midl = max / 3;
			int num = bha.Length;
			double x = 0;
            int index;

			for (int nLoop1 = 0; nLoop1 < num; nLoop1++)
			{
				byte[] test = CODEMAP.Datas[bha[nLoop1]].Maps; 
				for(index  = 0; index < 3; index++, x += InnerModuleSize*2)
				{
					switch(test[index])
					{
						case 1: DrawBar(dc, x, 0, x+CalcBarRatio(InnerModuleSize), midl*3); break;
						case 2: DrawBar(dc, x, 0, x+CalcBarRatio(InnerModuleSize), midl*2); break;
						case 3: DrawBar(dc, x, midl, x+CalcBarRatio(InnerModuleSize), midl*3); break;
						case 4: DrawBar(dc, x, midl, x+CalcBarRatio(InnerModuleSize), midl*2);break;
					}
				}
			}
		}
	}
}
