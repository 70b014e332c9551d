/*
 * Maps Unicode code points to CIDs of four Adobe CJK character collections, and picks a script
 * category and a display font for a character. Four shared, lazily built AdobeCmapBase tables each
 * decode a compact string of run entries. CheckOrderingType asks the tables which collections
 * cover a code point and combines the answers as flags. GetCode then returns the CID from the
 * first flagged collection, in a fixed order, that gives a nonzero result. MakeCMap writes such
 * entry strings from text cmap range lines, and the Test methods list installed fonts that cover a
 * character or a code page.
 */
using System;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace GrapeCity.PDF.Font
{
	[EditorBrowsable(EditorBrowsableState.Never)]
    public partial class AdobeCmap
    {
		/// <summary>
		/// One lock guards the creation of all four tables, so each table is built at most once,
		/// even when several threads read it first at the same time.
		/// </summary>
		private static object s_AdobeCmapSync = new object();

		private static AdobeCmapBase s_CNS1;
		private static AdobeCmapBase s_GB1;
		private static AdobeCmapBase s_Japan1;
		private static AdobeCmapBase s_Korea1;

		public static AdobeCmapBase CNS1
		{
			get
			{
				lock (s_AdobeCmapSync)
				{
					if (s_CNS1 == null)
						s_CNS1 = new AdobeCmapCNS1();
				}
				return s_CNS1;
			}
		}

		public static AdobeCmapBase GB1
		{
			get
			{
				lock (s_AdobeCmapSync)
				{
					if (s_GB1 == null)
						s_GB1 = new AdobeCmapGB1();
				}
				return s_GB1;
			}
		}

		public static AdobeCmapBase Japan1
		{
			get
			{
				lock (s_AdobeCmapSync)
				{
					if (s_Japan1 == null)
						s_Japan1 = new AdobeCmapJapan1();
				}
				return s_Japan1;
			}
		}

		public static AdobeCmapBase Korea1
		{
			get
			{
				lock (s_AdobeCmapSync)
				{
					if (s_Korea1 == null)
						s_Korea1 = new AdobeCmapKorea1();
				}
				return s_Korea1;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class AdobeCmapBase
		{
			/// <summary>
			/// For each Unicode high byte, [n,0] holds the code reached before the first entry
			/// whose run starts in that byte, and [n,1] holds that entry's position in m_MapData. A
			/// high byte where no run starts keeps 0,0, so GetCode then scans from the start of the
			/// data.
			/// </summary>
			protected ushort[,] m_Address;
			/// <summary>
			/// Holds pairs of chars. In the first char, the high byte is a gap of codes skipped
			/// before the run and the low byte is the run length minus one. The second char is the
			/// CID of the run's first code, where 0 marks the run as unmapped.
			/// </summary>
			protected string m_MapData;

			internal AdobeCmapBase(string data)
			{
				this.m_MapData = data;

				// アドレスの取得
				// Unicode + codeの2個セット用配列で、Unicode上位コードの数（16進で0x100）個

				m_Address = new ushort[256, 2];

				int baseCode = 0;
				int lastIndex = 0xFFFF;		// 初期値として有りえない数

				for (int i = 0; i < m_MapData.Length; i += 2)
				{
					int pos = baseCode;

					int c = m_MapData[i] >> 8;
					int l = m_MapData[i] & 0xFF;

					// The gap is added before the bucket is taken, so the bucket is the one
					// holding the run's first code. pos keeps the code from before the gap because
					// GetCode adds the gap again.
					baseCode += c;

					int index = baseCode >> 8;

					// 上位アドレスが変わった
					if (index != (lastIndex >> 8))
					{
						m_Address[index, 0] = (ushort)pos;
						m_Address[index, 1] = (ushort)i;

						lastIndex = baseCode;
					}

					// A run covers length + 1 codes.
					baseCode += l + 1;
				}
			}

			/// <summary>
			/// Returns the CID for c, or 0 when no mapped run contains it. Example: from baseCode
			/// 0x3000, an entry with gap 0x20, length 5 and CID 0x100 covers 0x3020 to 0x3025, so c
			/// = 0x3023 gives 0x103.
			/// </summary>
			public int GetCode(uint c)
			{
				int retCode = 0;

				// Only the Basic Multilingual Plane is indexed, so larger values map to nothing.
				if (c > 0xFFFF)
					return retCode;
				int adrIndex = (int)c >> 8;
				int baseCode = m_Address[adrIndex, 0];

				for (int i = m_Address[adrIndex, 1]; i < m_MapData.Length; i += 2)
				{
					int count = (int)(m_MapData[i] >> 8);
					int length = (int)(m_MapData[i] & (char)0xFF);
					int index = m_MapData[i + 1];

					baseCode += count;

					// Entries come in rising code order, so once c lies before the current run it
					// fell in a gap and cannot match a later entry.
					if (c < baseCode)
						return retCode;

					if (index != 0 && c >= baseCode && c <= baseCode + length)
					{
						retCode = (int)(index + (c - baseCode));
						break;
					}

					baseCode += length + 1;
				}

				return retCode;
			}
		}

		/// <summary>
		/// Returns a font commonly used for the script if a family with exactly that name is
		/// installed. Otherwise it returns the generic sans serif family's name, as it also does
		/// for Thai, Myanmar, the CJK flags and any combined flag value.
		/// </summary>
		public static string GetFontName(OrderingType type)
		{
			// 各言語で使用されている代表的なフォントを設定

			string fontName = null;

			switch (type)
			{
				case OrderingType.Armenian:		// Armenian
					fontName = "Sylfaen";
					break;

				case OrderingType.Hebrew:		// Hebrew
					fontName = "Gisha";
					break;

				case OrderingType.Arabic:		// Arabic
					fontName = "Arabic Typesetting";
					break;


				// Brahma Tradition

				case OrderingType.Devanagari:
					fontName = "Mangal";
					break;

				case OrderingType.Bengali:
					fontName = "Vrinda";
					break;

				case OrderingType.Gurmukhi:
					fontName = "Raavi";
					break;

				case OrderingType.Gujarati:
					fontName = "Shruti";
					break;

				case OrderingType.Oriya:
					fontName = "Kalinga";
					break;

				case OrderingType.Tamil:
					fontName = "Latha";
					break;

				case OrderingType.Telugu:
					fontName = "Gautami";
					break;

				case OrderingType.Kannada:
					fontName = "Tunga";
					break;

				case OrderingType.Malayalam:
					fontName = "Kartika";
					break;

				case OrderingType.Sinhala:
					fontName = "Iskoola Pota";
					break;

				case OrderingType.Thai:
					fontName = null;
					break;

				case OrderingType.Lao:
					fontName = "DokChampa";
					break;

				case OrderingType.Tibetan:
					fontName = "Microsoft Himalaya";
					break;

				case OrderingType.Myanmar:
					fontName = null;
					break;

				case OrderingType.Georgian:
					fontName = "Sylfaen";
					break;

				case OrderingType.Ethiopic:
					fontName = "Nyala";
					break;

				case OrderingType.Khmer:
					fontName = "DaunPenh";
					break;

				case OrderingType.Mongolian:
					fontName = "Mongolian Baiti";
					break;

				// Others

				case OrderingType.Arabic_Urdu:
					fontName = "Traditional Arabic";
					break;
			}

			// 見つからなかった場合は田ゴシック
			if (fontName != null)
			{
				// フォントが無かった場合は、田ゴシックを使う
				foreach (System.Drawing.FontFamily fnt in System.Drawing.FontFamily.Families)
				{
					// The name comparison is exact and case sensitive.
					if (fnt.Name == fontName)
						return fontName;
				}
			}

			// 漢字圏
			return System.Drawing.FontFamily.GenericSansSerif.Name;
		}

		// 文字列を格納する場合に、どの言語で表示されているか調べる(ファイルに格納する際に2進では格納しないので)
		public static OrderingType CheckOrderingType(
			/* in */ uint c,
			/* in */ bool chkCJK)
		{
			// アルメニア文字
			if (0x530 <= c && c < 0x590)
				return OrderingType.Armenian;

			// ヘブライ文字
			if (0x590 <= c && c < 0x600)
				return OrderingType.Hebrew;

			// アラビア文字
			if (0x600 <= c && c < 0x700)
				return OrderingType.Arabic;

			// Brahma 伝統
			if (0x900 <= c && c < 0x980)
				return OrderingType.Devanagari;
			if (0x980 <= c && c < 0xA00)
				return OrderingType.Bengali;
			if (0xA00 <= c && c < 0xA80)
				return OrderingType.Gurmukhi;
			if (0xA80 <= c && c < 0xB00)
				return OrderingType.Gujarati;
			if (0xB00 <= c && c < 0xB80)
				return OrderingType.Oriya;
			if (0xB80 <= c && c < 0xC00)
				return OrderingType.Tamil;
			if (0xC00 <= c && c < 0xC80)
				return OrderingType.Telugu;
			if (0xC80 <= c && c < 0xD00)
				return OrderingType.Kannada;
			if (0xD00 <= c && c < 0xD80)
				return OrderingType.Malayalam;
			if (0xD80 <= c && c < 0xE00)
				return OrderingType.Sinhala;
			if (0xE00 <= c && c < 0xE80)
				return OrderingType.Thai;
			if (0xE80 <= c && c < 0xF00)
				return OrderingType.Lao;
			if (0xF00 <= c && c < 0x1000)
				return OrderingType.Tibetan;

			// ミャンマー文字
			if (0x1000 <= c && c < 0x10A0)
				return OrderingType.Myanmar;

			// グルジア文字
			if (0x10A0 <= c && c < 0x1100)
				return OrderingType.Georgian;

			// エチオピア文字
			if (0x1200 <= c && c < 0x1380)
				return OrderingType.Ethiopic;

			// クメール文字
			if (0x1780 <= c && c < 0x1800)
				return OrderingType.Khmer;

			// モンゴル文字
			if (0x1800 <= c && c < 0x18B0)
				return OrderingType.Mongolian;

			// Prensetation Form A
			if (0xFB50 <= c && c < 0xFE00)
				return OrderingType.Arabic;

			// Prensetation Form B(半行)
			if (0xFE70 <= c && c < 0xFF00)
				return OrderingType.Arabic;

			// 漢字圏のチェック
			AdobeCmap.OrderingType ret = 0;
			// CIDカーニング情報取得時など、CJKチェックは不要な場合は、Unicode値を指定して取得する機能として利用するために引数で判断
			if (chkCJK)
			{
				// Each collection that maps c adds its own flag, so a character shared by several
				// collections returns several flags. Reading these properties builds the tables on
				// first use. The script ranges above return before this point, and a code matched
				// by nothing yields 0.
				if (AdobeCmap.Japan1.GetCode(c) != 0)
					ret |= AdobeCmap.OrderingType.Japan1;
				if (AdobeCmap.CNS1.GetCode(c) != 0)
					ret |= AdobeCmap.OrderingType.CNS1;
				if (AdobeCmap.GB1.GetCode(c) != 0)
					ret |= AdobeCmap.OrderingType.GB1;
				if (AdobeCmap.Korea1.GetCode(c) != 0)
					ret |= AdobeCmap.OrderingType.Korea1;
			}

			// Ascii is ORed together with any CJK flags rather than replacing them.
			if (c <= 255)
				ret |= AdobeCmap.OrderingType.Ascii;

			return ret;
		}

		// Unicode -> Adobe-Japan1-1用のCIDに変換
		// type が AdobeCmap.Ascii であれば何もしない(Asciiは、CID == Unicode のため)
		public static int GetCode(ushort c, OrderingType type)
		{
			// Collections are tried in the order Ascii, Japan1, CNS1, GB1, Korea1, and the first
			// nonzero result wins. With Ascii set the code point itself is returned, so 'A' with
			// Ascii|Japan1 gives 0x41. A result of 0 means no flagged collection maps c.
			int code = 0;

			// Asciiの場合はそのまま
			if (code == 0 && (type & OrderingType.Ascii) != 0)
				code = c;

			// Japan1 -> CID
			if (code == 0 && (type & OrderingType.Japan1) != 0)
				code = AdobeCmap.Japan1.GetCode(c);

			// CNS1 -> CID
			if (code == 0 && (type & OrderingType.CNS1) != 0)
				code = AdobeCmap.CNS1.GetCode(c);

			// GB1 -> CID
			if (code == 0 && (type & OrderingType.GB1) != 0)
				code = AdobeCmap.GB1.GetCode(c);

			// Korea1 -> CID
			if (code == 0 && (type & OrderingType.Korea1) != 0)
				code = AdobeCmap.Korea1.GetCode(c);

			return code;

		}

		// cidfont2dから息をしているUnicodeからCIDへの変換表を作成します
		public static void MakeCMap(string flnm, string outFlnm)
		{
			int i = 0;
			int beginCode = 0;

			ushort[] baseCode = new ushort[0x10001];

			/* in */
			StreamReader f = new StreamReader(flnm);
			/* out */
			StreamWriter w = new StreamWriter(outFlnm);

			for (;;)
			{
				string s = f.ReadLine();
				if (s == null)
					break;
				// Only lines of the form <XXXX> <XXXX> n are used: a four-hex-digit start code, a
				// four-hex-digit end code, and the decimal CID of the start code.
				Match m = Regex.Match(s, "\\<(.{4})\\> \\<(.{4})\\> ([0-9]+)");
				if (m.Success)
				{
					int begin = int.Parse(m.Groups[1].Value, NumberStyles.HexNumber);
					int end = int.Parse(m.Groups[2].Value, NumberStyles.HexNumber);
					int code = int.Parse(m.Groups[3].Value);

					// This is the gap from the first code after the previous range, and one entry
					// can hold a gap of at most 0xFF.
					int count = begin - beginCode;
					// Larger gaps are used up by filler entries with gap 0xFF, CID 0 and a run of
					// len + 1 skipped codes. Example: a gap of 0x180 writes one filler covering
					// 0xFF + 0x81 codes, which leaves count at 0 for the real entry.
					for (; count > 0xff; count -= 0xFF)
					{
						int len = count - 0xFF;
						if (len <= 0xff)
							len--;
						else
							len = 0xff;
						count -= len + 1;
						// The output is C# string-literal escape text, not binary characters.
						w.Write("\\xFF{0:X2}\\x0000", len);
						i++;
						// Every 150 entries, the literal is closed and continued on a new line
						// with +.
						if (i % 150 == 0)
							w.Write("\"+\r\n\"");
					}
					int len2 = end - begin;
					// Ranges are split into entries of at most 0xFF codes. Length is capped at
					// 0xFE, and each later piece has gap 0 and a CID moved on by 0xFF. Example:
					// 0x100 codes become one entry of 0xFF codes and one entry of a single code.
					while (len2 >= 0)
					{
						// count , 差分, Code
						w.Write("\\x{0:X4}\\x{1:X4}", (count << 8) | Math.Min(len2, 0xFE), code);
						i++;
						if (i % 150 == 0)
							w.Write("\"+\r\n\"");
						len2 -= 0xFF;
						count = 0;
						code += 0xFF;
					}

					beginCode = end + 1;
					while (begin <= end)
					{
						baseCode[begin] = (ushort)code;
						begin++;
						code++;
					}
				}
			}
			f.Close();
			w.Close();
		}

		/// <summary>
		/// Lists, one per line, the installed families whose cmap has a glyph for c. Families whose
		/// fonts throw an ArgumentException are skipped.
		/// </summary>
		public static string TestCode(char c)
		{
			string s = "";
			foreach (FontFamily fm in FontFamily.Families)
			{
				try
				{
					using (FontReader ft = new FontReader(fm.Name, null))
					{
						ft.Load();
						if (ft.cmap.GetGlyphIndex(c) != -1)
							s += fm.Name + "\n";
					}

				}
				catch (ArgumentException)
				{
				}
			}
			return s;
		}

		/// <summary>
		/// Lists, one per line, the installed families whose font reports codePage among its code
		/// pages, each name once. Families whose fonts throw an ArgumentException are skipped.
		/// </summary>
		public static string TestCodePage(int codePage)
		{
			string s = "";
			foreach (FontFamily fm in FontFamily.Families)
			{

				try
				{
					using (FontReader ft = new FontReader(fm.Name, null))
					{
						ft.Load();
						foreach (int cp in ft.CodePage)
						{
							if (cp == codePage)
							{
								s += fm.Name + "\n";
								break;
							}
						}
					}
				}
				catch (ArgumentException)
				{
				}
			}
			return s;
		}

	}
}
