using System;
using System.Runtime.InteropServices;

namespace C1.Util.Win
{
	/// <summary>
	/// The gdi32 font enumeration of 088's font picker (FontCatalog lists the installed TrueType and OpenType
	/// families), written from its caller.
	/// </summary>
	internal static partial class Win32
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal class LOGFONT
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct ENUMLOGFONTEX
		{
			public LOGFONT elfLogFont;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string elfFullName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfStyle;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfScript;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct NEWTEXTMETRIC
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
			public uint ntmFlags;
			public uint ntmSizeEM;
			public uint ntmCellHeight;
			public uint ntmAvgWidth;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct NEWTEXTMETRICEX
		{
			public NEWTEXTMETRIC ntmTm;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public uint[] ntmFontSig;
		}

		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
		internal delegate int EnumFontExDelegate2(ref ENUMLOGFONTEX lpelfe, ref NEWTEXTMETRICEX lpntme, uint FontType, int lParam);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int EnumFontFamiliesEx(IntPtr hdc, [In] LOGFONT lpLogfont, EnumFontExDelegate2 lpEnumFontFamExProc, IntPtr lParam, uint dwFlags);
	}
}
