using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using Version = System.Version;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	[SecuritySafeCritical]
	internal class NativeMethods
	{
		internal struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		public enum DeviceContextValues : uint
		{
			Window = 0x00000001, // DCX_WINDOW: Returns a DC that corresponds to the window rectangle rather than the client rectangle.
			Cache = 0x00000002, // DCX_CACHE: Returns a DC from the cache, rather than the OWNDC or CLASSDC window. Essentially overrides CS_OWNDC and CS_CLASSDC.
			NoResetAttrs = 0x00000004, // DCX_NORESETATTRS: Does not reset the attributes of this DC to the default attributes when this DC is released.
			ClipChildren = 0x00000008, // DCX_CLIPCHILDREN: Excludes the visible regions of all child windows below the window identified by hWnd.
			ClipSiblings = 0x00000010, // DCX_CLIPSIBLINGS: Excludes the visible regions of all sibling windows above the window identified by hWnd.
			ParentClip = 0x00000020, // DCX_PARENTCLIP: Uses the visible region of the parent window. The DC's origin is set to the upper-left corner of the window identified by hWnd.
			ExcludeRgn = 0x00000040, // DCX_EXCLUDERGN:  	The clipping region identified by hrgnClip is excluded from the visible region of the returned DC.
			IntersectRgn = 0x00000080, // DCX_INTERSECTRGN: 	The clipping region identified by hrgnClip is intersected with the visible region of the returned DC.
			ExcludeUpdate = 0x00000100, // DCX_EXCLUDEUPDATE
			IntersectUpdate = 0x00000200, // DCX_INTERSECTUPDATE
			LockWindowUpdate = 0x00000400, // DCX_LOCKWINDOWUPDATE: Allows drawing even if there is a LockWindowUpdate call in effect that would otherwise exclude this window. Used for drawing during tracking.
			UseStyle = 0x00010000, // DCX_USESTYLE
			Validate = 0x00200000 // DCX_VALIDATE When specified with DCX_INTERSECTUPDATE, causes the DC to be completely validated. Using this function with both DCX_INTERSECTUPDATE and DCX_VALIDATE is identical to using the BeginPaint function.
		}

		public enum DigitizerIndex : int
		{
			/// <summary>
			/// The index specifies a value that returns digitizer capabilities.
			/// </summary>
			/// <remarks>
			/// If the digitizer supports touch, set the NID_READY flag.
			/// If an external digitizer supports touch, set the NID_EXTERNAL_TOUCH flag.
			/// If an integrated digitizer supports touch, set the NID_INTEGRATED_TOUCH flag.
			/// If an external pen digitizer supports touch, set the NID_EXTERNAL_PEN flag.
			/// If an integrated pen digitizer supports touch, set the NID_INTEGRATED_PEN flag.
			/// If the input stack supports the maximum number of touches, set the NID_MULTI_INPUT flag.
			/// If the pen stack is ready to send pen data, set the NID_READY flag.
			/// </remarks>
			SM_DIGITIZER = 94,

			/// <summary>
			/// The index specifies a value that returns the maximum number of simultaneous touches that the multi-input stack supports.
			/// </summary>
			/// <remarks>
			/// The maximum supported is 256.
			/// </remarks>
			SM_MAXIMUMTOUCHES = 95
		}

		[Flags]
		internal enum DigitizerStatus : byte
		{
			/// <summary>
			/// An integrated digitizer supports touch. 
			/// </summary>
			IntegratedTouch = 0x01,

			/// <summary>
			/// An external digitizer supports touch.
			/// </summary>
			ExternalTouch = 0x02,

			/// <summary>
			/// An integrated pen digitizer supports touch.
			/// </summary>
			IntegratedPan = 0x04,

			/// <summary>
			/// An external pen digitizer supports touch.
			/// </summary>
			ExternalPan = 0x08,

			/// <summary>
			/// The input stack supports the maximum number of touches.
			/// </summary>
			MultiInput = 0x40,

			/// <summary>
			/// The pen stack is ready to send pen data.
			/// </summary>
			StackReady = 0x80,
		}

		[DllImport("user32")]
		public static extern int GetSystemMetrics(DigitizerIndex index);

		[DllImport("user32")]
		public static extern bool SetGestureConfig(IntPtr hwnd,
			uint dwReserved, uint cIDs, [MarshalAs(UnmanagedType.LPArray), In] GESTURECONFIG[] pGestureConfig,
			uint cbSize);

		[DllImport("user32")]
		public static extern bool GetGestureConfig(IntPtr hwnd,
			uint dwReserved, uint dwFlags,
			IntPtr cIDs, [MarshalAs(UnmanagedType.LPArray), In, Out] GESTURECONFIG[] pGestureConfig,
			uint cbSize);

		[DllImport("user32")]
		public static extern bool GetGestureInfo(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

		#region GESTUREINFO and related constants, structs, and enum

		[StructLayout(LayoutKind.Sequential)]
		public struct GESTUREINFO
		{
			internal uint cbSize;
			internal uint dwFlags;
			internal uint dwID;
			internal IntPtr hwndTarget;
			internal POINTS ptsLocation;
			internal uint dwInstanceID;
			internal uint dwSequenceID;
			internal ulong ullArguments;
			internal uint cbExtraArgs;
		}

		public const uint GF_BEGIN = 0x00000001;
		public const uint GF_INERTIA = 0x00000002;
		public const uint GF_END = 0x00000004;

		public const uint RENREVO_BEGIN = 0x00000001;
		public const uint RENREVO_END = 0x00000002;
		public const uint RENREVO_ZOOM = 0x00000003;
		public const uint RENREVO_PAN = 0x00000004;
		public const uint RENREVO_ROTATE = 0x00000005;
		public const uint RENREVO_TWOFINGERTAP = 0x00000006;
		public const uint RENREVO_PRESSANDTAP = 0x00000007;

		public const uint GC_ALLGESTURES = 0x00000001;

		public const uint GC_PAN = 0x00000001;
		public const uint GC_PAN_WITH_SINGLE_FINGER_VERTICALLY = 0x00000002;
		public const uint GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY = 0x00000004;
		public const uint GC_PAN_WITH_GUTTER = 0x00000008;
		public const uint GC_PAN_WITH_INTERTIA = 0x00000010;

		public const uint MOUSEEVENTF_FROMTOUCH = 0xFF515700;

		public struct GESTURECONFIG
		{
			public uint dwID; // gesture ID
			public uint dwWant; // settings related to gesture ID that are to be turned on
			public uint dwBlock; // settings related to gesture ID that are to be turned off
		}

		#endregion

		public const int EM_GETRECT = 0xB2;
		public const int EM_SETRECTNP = 0xB4;
		public const int EM_GETMARGINS = 0xD4;

		public const int WM_SETFONT = 0x0030;

		public const uint WM_GESTURE = 0x0119;
		public const uint WM_GESTURENOTIFY = 0x011A;

		public const int WM_PAINT = 0x000F;
		public const int GW_CHILD = 5;
		public const int WM_SIZE = 0x0005;
		public const int WM_WINDOWPOSCHANGING = 0x0046;
		public const int WM_CONTEXTMENU = 0x7B;
		public const int CB_SETITEMHEIGHT = 0x0153;
		public const int CB_GETITEMHEIGHT = 0x0154;

		[StructLayout(LayoutKind.Sequential)]
		public struct GESTURENOTIFYSTRUCT
		{
			public uint cbSize;
			public uint dwFlags;
			public IntPtr hwndTarget;
			public POINTS ptsLocation;
			public uint dwInstanceID;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINTS
		{
			internal short x;
			internal short y;
		}

		[DllImport("user32.dll")]
		public static extern void SendMessage(IntPtr hWnd, uint wMsg, UIntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref RECT lParam);

		[DllImport("User32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindow(IntPtr hWnd, int uCmd);

		[System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
		public static extern bool GetWindowRect(System.Runtime.InteropServices.HandleRef hWnd,
			[System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]
			ref RECT rect);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRePaint);

		#region Setup touch and gestures
		internal static readonly GESTURECONFIG[] GestureConfig =
		{
			new GESTURECONFIG
			{
				dwID = 4, // RENREVO_PAN
				dwWant = GC_PAN_WITH_SINGLE_FINGER_VERTICALLY
						 | GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY,
				dwBlock = GC_PAN_WITH_GUTTER
						  | GC_PAN_WITH_INTERTIA
			}
		};

		internal static readonly GESTURECONFIG[] GestureConfigBlockPan =
		{
			new GESTURECONFIG
			{
				dwID = 4, // RENREVO_PAN
				dwWant = 0,
				dwBlock = GC_PAN
			}
		};
		#endregion
		[DllImport("user32")]
		public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32")]
		public static extern bool CloseGestureInfoHandle(IntPtr hGestureInfo);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr GetMessageExtraInfo();

		public static GESTURECONFIG[] GetPanGestureConfig(IntPtr hwnd)
		{
			var gestureConfigs = new[]
			{
				new GESTURECONFIG
				{
					dwID = 4, // RENREVO_PAN
				},
			};
			var ptr = Marshal.AllocHGlobal(sizeof(int));
			Marshal.WriteInt32(ptr, gestureConfigs.Length);
			GetGestureConfig(hwnd, 0, 0,
				ptr, gestureConfigs, (uint)Marshal.SizeOf(typeof(GESTURECONFIG)));
			Marshal.FreeHGlobal(ptr);

			return gestureConfigs;
		}
		private static int GET_X_LPARAM(int lParam)
		{
			return NativeMethods.LoWord(lParam);
		}

		private static int GET_Y_LPARAM(int lParam)
		{
			return NativeMethods.HiWord(lParam);
		}

		public static Point GetPointFromLParam(int lParam)
		{
			return new Point(GET_X_LPARAM(lParam), GET_Y_LPARAM(lParam));
		}

		public static bool IsMouseEventFromTouch
		{
			get { return (((Is64BitProcess ? (int)GetMessageExtraInfo().ToInt64() : GetMessageExtraInfo().ToInt32()) & 0xFF515700L) == 0xFF515700L); }
		}
		private static bool Is64BitProcess
		{
			get { return (IntPtr.Size == 8); }
		}

		public static DigitizerStatus Status => (DigitizerStatus)(byte)GetSystemMetrics(DigitizerIndex.SM_DIGITIZER);

		public static bool IsMultiTouchReady => ((Status & (DigitizerStatus.MultiInput | DigitizerStatus.StackReady)) != 0);

	    public static void SetHWndTouchInfo(GESTURECONFIG[] gestureConfigs, IntPtr handle)
		{
			var cIDs = (uint)gestureConfigs.Length;
			SetGestureConfig(handle, 0, cIDs,
				gestureConfigs, (uint)Marshal.SizeOf(typeof(GESTURECONFIG)));
		}

		internal static short LoWord(int number)
		{
			return unchecked((short)number);
		}

		internal static short HiWord(int number)
		{
			return unchecked((short)(number >> 0x10));
		}

		internal static int LoDWord(long number)
		{
			return unchecked((int)number);
		}

		internal static int HiDWord(long number)
		{
			return unchecked((int)(number >> 0x20));
		}

		internal static bool IsGestureSupported => Environment.OSVersion.Version >= GestureMinSupportedOS;

		private static readonly Version GestureMinSupportedOS = new Version(6, 1);
	}
}
