namespace GrapeCity.QuaveRen
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Text;

	/// <summary>
	/// The page report designer's Windows declarations (written from its callers): key state and window point
	/// mapping for the behavior service, the user's locale for the culture service, and the rich edit paragraph
	/// format and OLE callback results for the in-place text editor. Windows only.
	/// </summary>
	internal sealed partial class NativeMethods
	{
		public const uint S_OK = 0;
		public const uint E_NOTIMPL = 0x80004001;
		public static readonly IntPtr HTTRANSPARENT = new IntPtr(-1);

		public const int EM_SETPARAFORMAT = 0x0400 + 71;
		public const int PFM_STARTINDENT = 0x00000001;
		public const int PFM_RIGHTINDENT = 0x00000002;
		public const int PFM_ALIGNMENT = 0x00000008;
		public const int PFM_SPACEBEFORE = 0x00000040;
		public const int PFM_SPACEAFTER = 0x00000080;

		[StructLayout(LayoutKind.Sequential)]
		public struct PARAFORMAT2
		{
			public int cbSize;
			public int dwMask;
			public short wNumbering;
			public short wReserved;
			public int dxStartIndent;
			public int dxRightIndent;
			public int dxOffset;
			public short wAlignment;
			public short cTabCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public int[] rgxTabs;
			public int dySpaceBefore;
			public int dySpaceAfter;
			public int dyLineSpacing;
			public short sStyle;
			public byte bLineSpacingRule;
			public byte bOutlineLevel;
			public short wShadingWeight;
			public short wShadingStyle;
			public short wNumberingStart;
			public short wNumberingStyle;
			public short wNumberingTab;
			public short wBorderSpace;
			public short wBorderWidth;
			public short wBorders;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, ref PARAFORMAT2 lParam);

		// The report definition designer hands a mouse message on to its sections panel.
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern short GetKeyState(int nVirtKey);

		[DllImport("kernel32.dll")]
		public static extern uint GetUserDefaultLCID();

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public static extern int GetLocaleInfo(uint locale, uint lcType, [Out] StringBuilder lpLCData, int cchData);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, [In, Out] Point[] lpPoints, int cPoints);

		/// <summary>Maps the points from one window's client coordinates to another's; returns the mapped points.</summary>
		/// Where user32 lacks it (Mono), the points go through the windows' controls (to the screen and back).
		public static Point[] MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, Point[] points)
		{
			try { MapWindowPoints(hWndFrom, hWndTo, points, points.Length); }
			catch (EntryPointNotFoundException)
			{
				System.Windows.Forms.Control from = System.Windows.Forms.Control.FromHandle(hWndFrom), to = System.Windows.Forms.Control.FromHandle(hWndTo);
				for (int i = 0; i < points.Length && from != null && to != null; i++)
					points[i] = to.PointToClient(from.PointToScreen(points[i]));
			}
			return points;
		}

		/// <summary>The signed low word of a message parameter (an x coordinate).</summary>
		public static short LoWord(IntPtr value) => unchecked((short)(long)value);

		/// <summary>The signed high word of a message parameter (a y coordinate or a wheel delta).</summary>
		public static short HiWord(IntPtr value) => unchecked((short)((long)value >> 16));
	}
}
