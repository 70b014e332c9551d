/*
 * Holds the two static lookup tables used by the InnerYubin conversion and rendering code. CHARMAP
 * turns an input character into one or two code values. CODEMAP turns each code value into three
 * bar shapes for drawing.
 */
namespace GrapeCity.QuaveRen.BarCodes.GC
{
	internal partial class InnerYubin : GrapeCity.QuaveRen.BarCodes.GC.InnerBarCodeBase

	{
		/// <summary>
		/// Bar pattern for one code value: three entries, read left to right by OnRender.
		/// </summary>
		private struct CODEMAP
		{
			/// <summary>
			/// In OnRender, entry 1 spans y from 0 to the full height, and 2 spans 0 to two thirds.
			/// Entry 3 spans one third to the full height, and 4 spans one third to two thirds. 0
			/// matches no case and leaves a gap.
			/// </summary>
			public byte[] Maps;

			public CODEMAP(byte b1, byte b2, byte b3)
			{
				// OnRender reads exactly indexes 0–2.
				Maps = new byte[3];
				Maps[0] = b1;
				Maps[1] = b2;
				Maps[2] = b3;
			}

			/// <summary>
			/// Indexed directly by the values stored in bha, so row order is the code value. Rows
			/// 0–18 cover what CHARMAP, padding and the check digit produce, and rows 19 and 20 are
			/// the start and stop values written by OnConvertCode. A value above 20 would be out of
			/// range.
			/// </summary>
			public static GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP[] Datas = new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP[]
			{
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(1, 4, 4),//0
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(1, 1, 4),//1
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(1, 3, 2),//2
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(3, 1, 2),//3
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(1, 2, 3),//4
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(1, 4, 1),//5
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(3, 2, 1),//6
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(2, 1, 3),//7
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(2, 3, 1),//8
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(4, 1, 1),//9
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(4, 1, 4),//A
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(3, 2, 4),//B
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(3, 4, 2),//C
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(2, 3, 4),//D
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(4, 3, 2),//E
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(2, 4, 3),//F
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(4, 2, 3),//G
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(4, 4, 1),//H
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(1, 1, 1),		//I
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(0, 1, 3),	//J
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CODEMAP(3, 1, 0)	//K
            };
		}

		/// <summary>
		/// One input character with its code values. Val2 equal to ND means the character yields a
		/// single code.
		/// </summary>
		private struct CHARMAP
		{
			public char Char;
			/// <summary>
			/// First code, in the range 0–18.
			/// </summary>
			public byte Val1;
			/// <summary>
			/// Second code 0–9 for letters, or 255 when there is none.
			/// </summary>
			public byte Val2;

			public CHARMAP(char ch, byte val1, byte val2)
			{
				Char = ch;
				Val1 = val1;
				Val2 = val2;
			}

			/// <summary>
			/// Searched linearly by OnConvertCode up to the '\0' sentinel, which must stay last.
			/// Digits and '-' give one code from 0 to 10, and the accented capitals give single
			/// codes 11–18. Letters give two codes: a prefix of 11, 12 or 13 followed by a digit
			/// 0–9. Lower case maps exactly like upper case, so 'b' and 'B' both yield 11 then 1
			/// and take two of the 20 data slots.
			/// </summary>
			public static CHARMAP[] Datas = new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP[]
			{
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('0', 0, 255), 
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('1', 1, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('2', 2, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('3', 3, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('4', 4, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('5', 5, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('6', 6, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('7', 7, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('8', 8, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('9', 9, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('-', 10, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Á', 11, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Â', 12, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Ã', 13, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Ä', 14, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Å', 15, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Æ', 16, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Ç', 17, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('È', 18, 255),
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('A', 11, 0),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('B', 11, 1),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('C', 11, 2),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('D', 11, 3),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('E', 11, 4),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('F', 11, 5),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('G', 11, 6),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('H', 11, 7),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('I', 11, 8),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('J', 11, 9),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('K', 12, 0),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('L', 12, 1),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('M', 12, 2),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('N', 12, 3),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('O', 12, 4),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('P', 12, 5),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Q', 12, 6),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('R', 12, 7),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('S', 12, 8),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('T', 12, 9),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('U', 13, 0),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('V', 13, 1),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('W', 13, 2),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('X', 13, 3),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Y', 13, 4),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('Z', 13, 5),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('a', 11, 0),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('b', 11, 1),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('c', 11, 2),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('d', 11, 3),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('e', 11, 4),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('f', 11, 5),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('g', 11, 6),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('h', 11, 7),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('i', 11, 8),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('j', 11, 9),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('k', 12, 0),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('l', 12, 1),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('m', 12, 2),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('n', 12, 3),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('o', 12, 4),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('p', 12, 5),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('q', 12, 6),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('r', 12, 7),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('s', 12, 8),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('t', 12, 9),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('u', 13, 0),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('v', 13, 1),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('w', 13, 2),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('x', 13, 3),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('y', 13, 4),	
				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('z', 13, 5),

				new GrapeCity.QuaveRen.BarCodes.GC.InnerYubin.CHARMAP('\0', 0, 0)	
			};
		}
	}
}
