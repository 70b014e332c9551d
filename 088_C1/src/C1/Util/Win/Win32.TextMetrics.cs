using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// The gdi32 text measuring that C1.Win.Drawing's StringRendererGDI calls, written from its callers: the font
	/// metrics, the per-character advances of a string, the right overhang of italic characters, and a font from
	/// a LOGFONT's fields.
	/// </summary>
	internal static partial class Win32
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct TEXTMETRIC
		{
			public int tmHeight;
			public int tmAscent;
			public int tmDescent;
			public int tmInternalLeading;
			public int tmExternalLeading;
			public int tmAveCharWidth;
			public int tmMaxCharWidth;
			public int tmWeight;
			public int tmOverhang;
			public int tmDigitizedAspectX;
			public int tmDigitizedAspectY;
			public char tmFirstChar;
			public char tmLastChar;
			public char tmDefaultChar;
			public char tmBreakChar;
			public byte tmItalic;
			public byte tmUnderlined;
			public byte tmStruckOut;
			public byte tmPitchAndFamily;
			public byte tmCharSet;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct ABC
		{
			public int abcA;
			public uint abcB;
			public int abcC;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SIZE
		{
			public int cx;
			public int cy;
		}

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetTextMetricsW")]
		private static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetCharABCWidthsW")]
		private static extern bool GetCharABCWidths(IntPtr hdc, uint uFirstChar, uint uLastChar, [Out] ABC[] lpabc);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetTextExtentExPointW")]
		private static extern bool GetTextExtentExPoint(IntPtr hdc, string lpszString, int cchString, int nMaxExtent, IntPtr lpnFit, [Out] int[] alpDx, out SIZE lpSize);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "CreateFontW")]
		internal static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight, byte fdwItalic, byte fdwUnderline,
			byte fdwStrikeOut, byte fdwCharSet, byte fdwOutputPrecision, byte fdwClipPrecision, byte fdwQuality, byte fdwPitchAndFamily, string lpszFace);

		/// <summary>The metrics of the font selected into the device context.</summary>
		internal static TEXTMETRIC GetTextMetrics(IntPtr hdc)
		{
			GetTextMetrics(hdc, out TEXTMETRIC tm);
			return tm;
		}

		/// <summary>
		/// For each character from first to last: how far its glyph reaches past its advance on the right (the negative
		/// C width of italic glyphs), 0 for the others.
		/// </summary>
		internal static int[] GetCharABCWidths(IntPtr hdc, char first, char last)
		{
			var abc = new ABC[last - first + 1];
			if (!GetCharABCWidths(hdc, first, last, abc))
				return new int[0];
			var extra = new int[abc.Length];
			for (int i = 0; i < abc.Length; i++)
				extra[i] = Math.Max(0, -abc[i].abcC);
			return extra;
		}

		/// <summary>The advance width of each character of the string in the device context's font.</summary>
		internal static int[] GetTextExtentExPointWidths(IntPtr hdc, string str)
		{
			var extents = new int[str.Length];
			if (str.Length == 0 || !GetTextExtentExPoint(hdc, str, str.Length, 0, IntPtr.Zero, extents, out SIZE _))
				return extents;
			// The extents are cumulative: each width is the step from the one before.
			for (int i = extents.Length - 1; i > 0; i--)
				extents[i] -= extents[i - 1];
			return extents;
		}
	}
}
