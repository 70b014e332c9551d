using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The GDI functions the text measuring uses to read font metrics. They exist on Windows only;
	/// elsewhere the calls throw DllNotFoundException and the callers measure with managed code.
	/// </summary>
	[SecurityCritical]
	internal static class NativeWindowMethods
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
		internal struct PANOSE
		{
			public byte bFamilyType;
			public byte bSerifStyle;
			public byte bWeight;
			public byte bProportion;
			public byte bContrast;
			public byte bStrokeVariation;
			public byte bArmStyle;
			public byte bLetterform;
			public byte bMidline;
			public byte bXHeight;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct OUTLINETEXTMETRIC
		{
			public uint otmSize;
			public TEXTMETRIC otmTextMetrics;
			public byte otmFiller;
			public PANOSE otmPanoseNumber;
			public uint otmfsSelection;
			public uint otmfsType;
			public int otmsCharSlopeRise;
			public int otmsCharSlopeRun;
			public int otmItalicAngle;
			public uint otmEMSquare;
			public int otmAscent;
			public int otmDescent;
			public uint otmLineGap;
			public uint otmsCapEmHeight;
			public uint otmsXHeight;
			public RECT otmrcFontBox;
			public int otmMacAscent;
			public int otmMacDescent;
			public uint otmMacLineGap;
			public uint otmusMinimumPPEM;
			public POINT otmptSubscriptSize;
			public POINT otmptSubscriptOffset;
			public POINT otmptSuperscriptSize;
			public POINT otmptSuperscriptOffset;
			public uint otmsStrikeoutSize;
			public int otmsStrikeoutPosition;
			public int otmsUnderscoreSize;
			public int otmsUnderscorePosition;
			public IntPtr otmpFamilyName;
			public IntPtr otmpFaceName;
			public IntPtr otmpStyleName;
			public IntPtr otmpFullName;
		}

		[DllImport("gdi32.dll", EntryPoint = "SelectObject")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll", EntryPoint = "GetTextMetricsW", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

		[DllImport("gdi32.dll", EntryPoint = "GetOutlineTextMetricsW", CharSet = CharSet.Unicode)]
		private static extern uint GetOutlineTextMetrics(IntPtr hdc, uint cbData, IntPtr lpOTM);

		/// <summary>Selects the object into the device context; returns the one it replaces.</summary>
		internal static IntPtr SelectObjectApi(IntPtr hdc, IntPtr hgdiobj)
		{
			return SelectObject(hdc, hgdiobj);
		}

		internal static bool DeleteObjectApi(IntPtr hObject)
		{
			return DeleteObject(hObject);
		}

		internal static bool GetTextMetricsApi(IntPtr hdc, out TEXTMETRIC textMetric)
		{
			return GetTextMetrics(hdc, out textMetric);
		}

		/// <summary>
		/// Reads the outline metrics of the selected TrueType font. The function writes the
		/// structure followed by the font's names, so it is given a buffer of the size it asks for.
		/// </summary>
		/// <exception cref="ArgumentException">The selected font has no outline metrics.</exception>
		internal static void GetOutlineTextMetricsApi(IntPtr hdc, out OUTLINETEXTMETRIC outlineTextMetric)
		{
			uint size = GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
			if (size == 0)
				throw new ArgumentException("The font has no outline text metrics.");

			IntPtr buffer = Marshal.AllocHGlobal((int)size);
			try
			{
				if (GetOutlineTextMetrics(hdc, size, buffer) == 0)
					throw new ArgumentException("The font has no outline text metrics.");

				outlineTextMetric = (OUTLINETEXTMETRIC)Marshal.PtrToStructure(buffer, typeof(OUTLINETEXTMETRIC));
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}
	}
}
