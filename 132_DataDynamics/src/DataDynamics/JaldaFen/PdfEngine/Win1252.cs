using System.Collections.Generic;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// The Windows-1252 code page (WinAnsiEncoding of PDF fonts): codes 0x00-0x7F and 0xA0-0xFF are the
	/// Unicode characters of the same number; 0x80-0x9F hold the characters below (0: no character).
	/// </summary>
	internal static class Win1252
	{
		private static readonly char[] HighControls =
		{
			'\u20AC', '\0', '\u201A', '\u0192', '\u201E', '\u2026', '\u2020', '\u2021',
			'\u02C6', '\u2030', '\u0160', '\u2039', '\u0152', '\0', '\u017D', '\0',
			'\0', '\u2018', '\u2019', '\u201C', '\u201D', '\u2022', '\u2013', '\u2014',
			'\u02DC', '\u2122', '\u0161', '\u203A', '\u0153', '\0', '\u017E', '\u0178',
		};

		private static readonly Dictionary<char, int> HighCodes = CreateHighCodes();

		private static Dictionary<char, int> CreateHighCodes()
		{
			var codes = new Dictionary<char, int>();
			for (int i = 0; i < HighControls.Length; i++)
			{
				if (HighControls[i] != '\0')
					codes[HighControls[i]] = 0x80 + i;
			}
			return codes;
		}

		/// <summary>The character of each code 0-255; 0 where the code page has none.</summary>
		public static char[] GetWin1252Chars()
		{
			var chars = new char[256];
			for (int i = 0; i < 256; i++)
				chars[i] = i >= 0x80 && i < 0xA0 ? HighControls[i - 0x80] : (char)i;
			return chars;
		}

		/// <summary>The code of <paramref name="ch"/>, or -1 when the code page has no such character.</summary>
		public static int Win1252Encode(char ch)
		{
			if (ch < 0x80 || (ch >= 0xA0 && ch <= 0xFF))
				return ch;
			return HighCodes.TryGetValue(ch, out int code) ? code : -1;
		}
	}
}
