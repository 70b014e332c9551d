using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// The declarations the designer's utilities (Design/Utils.DataBinding.cs, Utils.Fields.cs) and its rich text box
	/// (Design/RichTextBoxFixed.cs) call: key and mouse input replay, window theme removal, the common
	/// controls' version, the rich edit text messages and the list view's focus cue message
	/// (Controls/ListViewWithoutFocusCues.cs). Windows only.
	/// </summary>
	internal sealed partial class NativeMethods
	{
		public const int EM_EXGETSEL = 0x0434;
		public const int EM_GETTEXTEX = 0x045E;
		public const int EM_GETTEXTLENGTHEX = 0x045F;

		public static bool Is64BitProcess()
		{
			return IntPtr.Size == 8;
		}

		[DllImport("user32.dll")]
		public static extern uint SendInput(uint nInputs, ref INPUT pInputs, int cbSize);

		[DllImport("user32.dll")]
		public static extern uint SendInput(uint nInputs, ref INPUT64 pInputs, int cbSize);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		public static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

		[DllImport("comctl32.dll", EntryPoint = "DllGetVersion", ExactSpelling = true)]
		public static extern int DllGetVersion(ref DLLVERSIONINFO pdvi);

		/// <summary>The union member starts at offset 4 in a 32-bit process.</summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1)]
		public struct INPUT
		{
			[FieldOffset(0)]
			public uint type;
			[FieldOffset(4)]
			public KEYBDINPUT ki;
			[FieldOffset(4)]
			public MOUSEINPUT mi;
		}

		/// <summary>The union member starts at offset 8 in a 64-bit process.</summary>
		[StructLayout(LayoutKind.Explicit, Pack = 1)]
		public struct INPUT64
		{
			[FieldOffset(0)]
			public uint type;
			[FieldOffset(8)]
			public KEYBDINPUT ki;
			[FieldOffset(8)]
			public MOUSEINPUT mi;
		}

		public struct KEYBDINPUT
		{
			public ushort wVk;
			public ushort wScan;
			public uint dwFlags;
			public long time;
			public uint dwExtraInfo;
		}

		public struct MOUSEINPUT
		{
			public int dx;
			public int dy;
			public int mouseData;
			public int dwFlags;
			public int time;
			public IntPtr dwExtraInfo;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct DLLVERSIONINFO
		{
			public int cbSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformID;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct GETTEXTEX
		{
			public int cb;
			public int flags;
			public int codepage;
			public IntPtr lpDefaultChar;
			public IntPtr lpUsedDefChar;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct GETTEXTLENGTHEX
		{
			public int flags;
			public int codepage;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}
	}

	internal static partial class UnsafeNativeMethods
	{
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int SendMessage(IntPtr hWnd, int msg, ref NativeMethods.GETTEXTEX wParam, StringBuilder lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref NativeMethods.CHARRANGE lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int SendMessage(IntPtr hWnd, int msg, ref NativeMethods.GETTEXTLENGTHEX wParam, int lParam);
	}
}
