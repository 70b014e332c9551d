using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Platform
{
    // The Win32 structures, constants and functions the 094 input controls (GrapeCity.Win.*) call,
    // written from those callers. The callers once named a GrapeCity.Win.Platform that stands
    // nowhere in the sources; they use the framework's natives, so these are added here.

    internal partial class NativeMethods
    {
        // Keyboard messages (WM_KEYFIRST..WM_KEYLAST) and PeekMessage flags.
        public const int WM_KEYFIRST = 0x0100;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        public const int WM_CHAR = 0x0102;
        public const int WM_KEYLAST = 0x0109;
        public const int PM_NOREMOVE = 0x0000;
        public const int PM_REMOVE = 0x0001;

        // SystemParametersInfo actions.
        public const uint SPI_GETNONCLIENTMETRICS = 0x0029;

        /// <summary>Whether the key is down now (the high bit of GetKeyState).</summary>
        public static bool KeyState(Keys key)
        {
            return (UnsafeNativeMethods.GetKeyState((int)key) & 0x8000) != 0;
        }

        /// <summary>The contexts a COM object may run in (CLSCTX_*).</summary>
        [Flags]
        internal enum CLSCTX : uint
        {
            CLSCTX_INPROC_SERVER = 0x1,
            CLSCTX_INPROC_HANDLER = 0x2,
            CLSCTX_LOCAL_SERVER = 0x4,
            CLSCTX_REMOTE_SERVER = 0x10,
            CLSCTX_SERVER = CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER | CLSCTX_REMOTE_SERVER,
            CLSCTX_ALL = CLSCTX_SERVER | CLSCTX_INPROC_HANDLER,
        }

        /// <summary>A window message as GetMessage and PeekMessage return it.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MSG
        {
            public IntPtr hwnd;
            public int Message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public POINT pt;
        }

        /// <summary>The GUI state of a thread (GetGUIThreadInfo): its active, focus, capture ... windows.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GUITHREADINFO
        {
            public int cbSize;
            public int flags;
            public IntPtr hwndActive;
            public IntPtr hwndFocus;
            public IntPtr hwndCapture;
            public IntPtr hwndMenuOwner;
            public IntPtr hwndMoveSize;
            public IntPtr hwndCaret;
            public RECT rcCaret;
        }

        /// <summary>A low-level mouse hook's event (MSLLHOOKSTRUCT); pt in screen coordinates.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MSLLHOOKSTRUCT
        {
            public Point pt;
            public int mouseData;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>A low-level keyboard hook's event (KBDLLHOOKSTRUCT).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>The metrics of the non-client parts of windows (NONCLIENTMETRICSW, without the Vista padding field).</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NONCLIENTMETRICS
        {
            public uint cbSize;
            public int iBorderWidth;
            public int iScrollWidth;
            public int iScrollHeight;
            public int iCaptionWidth;
            public int iCaptionHeight;
            public LOGFONT lfCaptionFont;
            public int iSmCaptionWidth;
            public int iSmCaptionHeight;
            public LOGFONT lfSmCaptionFont;
            public int iMenuWidth;
            public int iMenuHeight;
            public LOGFONT lfMenuFont;
            public LOGFONT lfStatusFont;
            public LOGFONT lfMessageFont;
        }

        /// <summary>The result of IFELanguage.GetJMorphResult (msime.h MORRSLT); the unions are read through their first member.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MORRSLT
        {
            public uint dwSize;
            public IntPtr pwchOutput;
            public ushort cchOutput;
            /// <summary>pwchRead / pwchComp: the reading of the whole output.</summary>
            public IntPtr pUnionReadingString;
            /// <summary>cchRead / cchComp.</summary>
            public ushort pUnionReadingStringLength;
            public IntPtr pchInputPos;
            public IntPtr pchOutputIdxWDD;
            /// <summary>pchReadIdxWDD / pchCompIdxWDD.</summary>
            public IntPtr pUnionIndexWDD;
            public IntPtr paMonth;
            public IntPtr pWDD;
            public int cWDD;
            public IntPtr pPrivate;
        }

        /// <summary>One word of a morphological result (msime.h WDD).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WDD
        {
            public ushort wDispPos;
            /// <summary>wReadPos / wCompPos.</summary>
            public ushort wReadPos;
            public ushort cchDisp;
            /// <summary>cchRead / cchComp.</summary>
            public ushort cchRead;
            public uint WDD_nReserve1;
            public ushort nPos;
            /// <summary>The fPhrase, fAutoCorrect, fNumericPrefix, fUserRegistered, fUnknown and fRecentUsed bits.</summary>
            public ushort flags;
            public IntPtr pReserved;
        }
    }

    /// <summary>The raster operations of BitBlt and StretchBlt.</summary>
    internal enum TernaryRasterOperations : uint
    {
        SRCCOPY = 0x00CC0020,
        SRCPAINT = 0x00EE0086,
        SRCAND = 0x008800C6,
        SRCINVERT = 0x00660046,
        SRCERASE = 0x00440328,
        NOTSRCCOPY = 0x00330008,
        NOTSRCERASE = 0x001100A6,
        MERGECOPY = 0x00C000CA,
        MERGEPAINT = 0x00BB0226,
        PATCOPY = 0x00F00021,
        PATPAINT = 0x00FB0A09,
        PATINVERT = 0x005A0049,
        DSTINVERT = 0x00550009,
        BLACKNESS = 0x00000042,
        WHITENESS = 0x00FF0062,
    }

    /// <summary>The raster operation constants the image helpers pass to BitBlt.</summary>
    internal static class NativeConst
    {
        public const uint SRCCOPY = (uint)TernaryRasterOperations.SRCCOPY;
    }

    internal static partial class NativeConstants
    {
        // keybd_event flags.
        public const int KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const int KEYEVENTF_KEYUP = 0x0002;

        // Virtual keys the soft keyboard sends (VK_*).
        public const int VK_BACK = 0x08;
        public const int VK_TAB = 0x09;
        public const int VK_RETURN = 0x0D;
        public const int VK_SHIFT = 0x10;
        public const int VK_CAPITAL = 0x14;
        public const int VK_SPACE = 0x20;
        public const int VK_LEFT = 0x25;
        public const int VK_RIGHT = 0x27;

        // SetWindowLong index of a top-level window's owner; ShowWindow's show-without-activating command.
        public const int GWL_HWNDPARENT = -8;
        public const int SW_SHOWNOACTIVATE = 4;
    }

    internal partial class UnsafeNativeMethods
    {
        // PatBlt raster operations.
        public const int PATCOPY = 0x00F00021;
        public const int PATINVERT = 0x005A0049;

        // ExtSelectClipRgn modes.
        public const int RGN_AND = 1;
        public const int RGN_OR = 2;
        public const int RGN_XOR = 3;
        public const int RGN_DIFF = 4;
        public const int RGN_COPY = 5;

        // GradientFill modes.
        public const int GRADIENT_FILL_RECT_H = 0x00;
        public const int GRADIENT_FILL_RECT_V = 0x01;
        public const int GRADIENT_FILL_H = GRADIENT_FILL_RECT_H;
        public const int GRADIENT_FILL_V = GRADIENT_FILL_RECT_V;

        // SetBkMode modes.
        public const int TRANSPARENT = 1;
        public const int OPAQUE = 2;

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int virtualKey);

        // ImmGetCompositionString indexes: the composition text, the caret position in it.
        public const int GCS_COMPSTR = 0x0008;
        public const int GCS_CURSORPOS = 0x0080;

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int processId);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetGUIThreadInfo(int threadId, ref NativeMethods.GUITHREADINFO info);

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowRectCore(HandleRef hWnd, ref NativeMethods.RECT rect);

        /// <summary>The window's bounds in screen coordinates, as a Rectangle (the RECT's edges converted).</summary>
        public static bool GetWindowRect(HandleRef hWnd, ref Rectangle rect)
        {
            NativeMethods.RECT bounds = new NativeMethods.RECT();
            bool result = GetWindowRectCore(hWnd, ref bounds);
            rect = System.Drawing.Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
            return result;
        }

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int index, int value);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int command);

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point point);

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte virtualKey, byte scanCode, int flags, IntPtr extraInfo);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PeekMessage(out NativeMethods.MSG msg, IntPtr hWnd, int filterMin, int filterMax, int remove);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetMessage(out NativeMethods.MSG msg, IntPtr hWnd, int filterMin, int filterMax);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool TranslateMessage(ref NativeMethods.MSG msg);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SystemParametersInfo(uint action, uint param, IntPtr pvParam, uint winIni);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InvalidateRect(IntPtr hWnd, ref NativeMethods.RECT rect, [MarshalAs(UnmanagedType.Bool)] bool erase);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyWindow(IntPtr hWnd);

        [DllImport("gdi32.dll")]
        public static extern int SetStretchBltMode(IntPtr hdc, int mode);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetTextExtentPoint32W")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTextExtentPoint32(IntPtr hdc, string text, int count, ref Size size);

        [DllImport("imm32.dll", CharSet = CharSet.Unicode, EntryPoint = "ImmGetDescriptionW")]
        public static extern int ImmGetDescription(IntPtr hkl, StringBuilder description, int bufferLength);

        [DllImport("imm32.dll", CharSet = CharSet.Unicode, EntryPoint = "ImmGetDescriptionW")]
        public static extern int ImmGetDescription(IntPtr hkl, IntPtr description, int bufferLength);

        [DllImport("ole32.dll")]
        public static extern int CoInitialize(IntPtr reserved);

        [DllImport("ole32.dll")]
        public static extern void CoUninitialize();

        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        public static extern int CLSIDFromString(string progIdOrClsid, ref Guid clsid);

        [DllImport("ole32.dll")]
        public static extern int CoCreateInstance([In] ref Guid clsid, [MarshalAs(UnmanagedType.IUnknown)] object outer, NativeMethods.CLSCTX context, [In] ref Guid iid, out IntPtr ppv);

        /// <summary>CoCreateInstance with the class and interface ids given by value.</summary>
        public static int CoCreateInstance(Guid clsid, object outer, NativeMethods.CLSCTX context, Guid iid, out IntPtr ppv)
        {
            return CoCreateInstance(ref clsid, outer, context, ref iid, out ppv);
        }
    }
}
