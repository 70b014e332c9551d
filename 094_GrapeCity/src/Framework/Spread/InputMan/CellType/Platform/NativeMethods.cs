using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Platform
{
    /// <summary>Win32 structures, constants and callbacks (windows.h, wingdi.h, imm.h, uxtheme.h) that the framework passes to the system.</summary>
    internal partial class NativeMethods
    {
        public const int WM_GESTURE = 0x0119;
        public const int WM_GESTURENOTIFY = 0x011A;
        public const int WM_TABLET_QUERYSYSTEMGESTURESTATUS = 0x02CC;

        /// <summary>The requests of IFELanguage.GetJMorphResult (msime.h FELANG_REQ_*).</summary>
        internal enum FELANG_REQUEST : uint
        {
            FELANG_REQ_CONV = 0x00010000,
            FELANG_REQ_RECONV = 0x00020000,
            FELANG_REQ_REV = 0x00030000,
        }

        /// <summary>The conversion modes of IFELanguage.GetJMorphResult (msime.h FELANG_CMODE_*).</summary>
        [Flags]
        internal enum FELANG_CMODE : uint
        {
            FELANG_CMODE_MONORUBY = 0x00000002,
            FELANG_CMODE_NOPRUNING = 0x00000004,
            FELANG_CMODE_KATAKANAOUT = 0x00000008,
            FELANG_CMODE_HIRAGANAOUT = 0x00000000,
            FELANG_CMODE_HALFWIDTHOUT = 0x00000010,
            FELANG_CMODE_FULLWIDTHOUT = 0x00000020,
            FELANG_CMODE_BOPOMOFO = 0x00000040,
            FELANG_CMODE_HANGUL = 0x00000080,
            FELANG_CMODE_PINYIN = 0x00000100,
            FELANG_CMODE_PRECONV = 0x00000200,
            FELANG_CMODE_RADICAL = 0x00000400,
            FELANG_CMODE_UNKNOWNREADING = 0x00000800,
            FELANG_CMODE_MERGECAND = 0x00001000,
            FELANG_CMODE_ROMAN = 0x00002000,
            FELANG_CMODE_BESTFIRST = 0x00004000,
            FELANG_CMODE_USENOREVWORDS = 0x00008000,
            FELANG_CMODE_NONE = 0x01000000,
            FELANG_CMODE_PLAURALCLAUSE = 0x02000000,
            FELANG_CMODE_SINGLECONVERT = 0x04000000,
            FELANG_CMODE_AUTOMATIC = 0x08000000,
            FELANG_CMODE_PHRASEPREDICT = 0x10000000,
            FELANG_CMODE_CONVERSATION = 0x20000000,
            FELANG_CMODE_NAME = 0x40000000,
            FELANG_CMODE_NOINVISIBLECHAR = 0x40000000,
        }

        /// <summary>The high 16 bits of a message parameter (HIWORD).</summary>
        public static int HiWord(IntPtr n) => (int)(((long)n >> 16) & 0xFFFF);

        public static int HiWord(int n) => (n >> 16) & 0xFFFF;

        /// <summary>The low 16 bits of a message parameter (LOWORD).</summary>
        public static int LoWord(IntPtr n) => (int)((long)n & 0xFFFF);

        public static int LoWord(int n) => n & 0xFFFF;

        public const int WM_ACTIVATEAPP = 0x001C;

        /// <summary>The low 32 bits of a message parameter.</summary>
        public static int LoIntPtrToInt(IntPtr n) => unchecked((int)(long)n);
        private static int _msimeReconvert, _atokReconvert;

        /// <summary>The registered reconversion message of the Microsoft IME; -1 (no message) where user32 cannot register it.</summary>
        public static int WM_MSIME_RECONVERT => _msimeReconvert != 0 ? _msimeReconvert : (_msimeReconvert = Register("MSIMEReconvert"));

        /// <summary>The registered reconversion message of ATOK; -1 (no message) where user32 cannot register it.</summary>
        public static int WM_ATOK_RECONVERT => _atokReconvert != 0 ? _atokReconvert : (_atokReconvert = Register("Atok Message for ReconvertString"));

        private static int Register(string name)
        {
            try
            {
                int id = RegisterWindowMessage(name);
                return id != 0 ? id : -1;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return -1;
            }
        }
        /// <summary>Private messages of the framework (WM_USER range): no focus change, no deactivation.</summary>
        public const int WM_PREVENTFOCUSMESSAGE = 0x0400 + 0x0101;
        public const int WM_PREVENTDEACTIVATEMESSAGE = 0x0400 + 0x0102;

        public const int IMR_RECONVERTSTRING = 0x0004;

        public const int RGN_AND = 1;
        public const int RGN_OR = 2;
        public const int RGN_XOR = 3;
        public const int RGN_DIFF = 4;
        public const int RGN_COPY = 5;
        public const int NULLREGION = 1;

        public const byte AC_SRC_OVER = 0x00;
        public const byte AC_SRC_ALPHA = 0x01;

        public const int OBJ_FONT = 6;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string message);

        public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public enum WA
        {
            WA_INACTIVE = 0,
            WA_ACTIVE = 1,
        }

        [Flags]
        public enum TouchWindowFlag : uint
        {
            WantPalm = 0x00000002,
        }

        public enum DeviceProperty
        {
            HORZSIZE = 4,
            VERTSIZE = 6,
            HORZRES = 8,
            VERTRES = 10,
            LOGPIXELSX = 88,
            LOGPIXELSY = 90,
        }

        public static class DeviceCaps
        {
            public const int BITSPIXEL = 12;
        }

        public enum BP_BUFFERFORMAT
        {
            BPBF_COMPATIBLEBITMAP = 0,
        }

        public enum BP_ANIMATIONSTYLE
        {
            BPAS_LINEAR = 1,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }

            public POINT(Point point) : this(point.X, point.Y)
            {
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SIZE
        {
            public int cx;
            public int cy;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public RECT(Rectangle rectangle) : this(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom)
            {
            }

            public int Width => Right - Left;

            public int Height => Bottom - Top;

            public Rectangle ToRectangle() => Rectangle.FromLTRB(Left, Top, Right, Bottom);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOGFONT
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

        /// <summary>TEXTMETRICA: the character fields are single bytes.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public struct TEXTMETRIC
        {
            public int Height;
            public int Ascent;
            public int Descent;
            public int InternalLeading;
            public int ExternalLeading;
            public int AveCharWidth;
            public int MaxCharWidth;
            public int Weight;
            public int Overhang;
            public int DigitizedAspectX;
            public int DigitizedAspectY;
            public byte FirstChar;
            public byte LastChar;
            public byte DefaultChar;
            public byte BreakChar;
            public byte Italic;
            public byte Underlined;
            public byte StruckOut;
            public byte PitchAndFamily;
            public byte CharSet;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct LOGBRUSH
        {
            public int Style;
            public int Color;
            public IntPtr Hatch;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public ushort bmPlanes;
            public ushort bmBitsPixel;
            public IntPtr bmBits;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RGNDATAHEADER
        {
            public int Size;
            public int Type;
            public int Count;
            public int RgnSize;
            public RECT Bound;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TRIVERTEX
        {
            public int X;
            public int Y;
            public short Red;
            public short Green;
            public short Blue;
            public short Alpha;

            public TRIVERTEX(int x, int y, short red, short green, short blue, short alpha)
            {
                X = x;
                Y = y;
                Red = red;
                Green = green;
                Blue = blue;
                Alpha = alpha;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GRADIENT_RECT
        {
            public uint UpperLeft;
            public uint LowerRight;

            public GRADIENT_RECT(uint upperLeft, uint lowerRight)
            {
                UpperLeft = upperLeft;
                LowerRight = lowerRight;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GRADIENT_TRIANGLE
        {
            public uint Vertex1;
            public uint Vertex2;
            public uint Vertex3;

            public GRADIENT_TRIANGLE(uint vertex1, uint vertex2, uint vertex3)
            {
                Vertex1 = vertex1;
                Vertex2 = vertex2;
                Vertex3 = vertex3;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct XFORM
        {
            public float m11;
            public float m12;
            public float m21;
            public float m22;
            public float dx;
            public float dy;

            public XFORM(float m11, float m12, float m21, float m22, float dx, float dy)
            {
                this.m11 = m11;
                this.m12 = m12;
                this.m21 = m21;
                this.m22 = m22;
                this.dx = dx;
                this.dy = dy;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COMPOSITIONFORM
        {
            public int Style;
            public POINT CurrentPosition;
            public RECT Area;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CANDIDATEFORM
        {
            public int Index;
            public int Style;
            public POINT CurrentPosition;
            public RECT Area;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECONVERTSTRING
        {
            public int dwSize;
            public int dwVersion;
            public int dwStrLen;
            public int dwStrOffset;
            public int dwCompStrLen;
            public int dwCompStrOffset;
            public int dwTargetStrLen;
            public int dwTargetStrOffset;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BP_ANIMATIONPARAMS
        {
            public uint CBSize;
            public uint DWFlags;
            public BP_ANIMATIONSTYLE Style;
            public uint DWDuration;
        }
    }

    /// <summary>Windows messages and raster operations by name.</summary>
    internal static class Interop
    {
        internal enum Msgs
        {
            WM_CREATE = 0x0001,
            WM_DESTROY = 0x0002,
            WM_SETFOCUS = 0x0007,
            WM_KILLFOCUS = 0x0008,
            WM_CONTEXTMENU = 0x007B,
            WM_ENTERMENULOOP = 0x0211,
            WM_EXITMENULOOP = 0x0212,
            WM_PRINTCLIENT = 0x0318,
        }

        internal enum RasterOperations : uint
        {
            SRCCOPY = 0x00CC0020,
        }
    }

    /// <summary>Focus and mouse button messages.</summary>
    internal static class WindowsMessage
    {
        public const int WM_SETFOCUS = 0x0007;
        public const int WM_KILLFOCUS = 0x0008;
        public const int WM_LBUTTONUP = 0x0202;
        public const int WM_LBUTTONDBLCLK = 0x0203;
    }

    /// <summary>Windows message numbers used with SendMessage.</summary>
    internal static partial class NativeConstants
    {
        public const int WM_DESTROY = 0x0002;
        public const int WM_SETCURSOR = 0x0020;
        // SetWindowPos flags (SWP_*)
        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOMOVE = 0x0002;
        public const int SWP_NOZORDER = 0x0004;
        public const int SWP_NOACTIVATE = 0x0010;
        public const int WM_MOUSEMOVE = 0x0200;
    }

    /// <summary>Pen styles for CreatePen (PS_*).</summary>
    internal static class Win32PenStyle
    {
        public const int PS_SOLID = 0;
        public const int PS_NULL = 5;
    }

    /// <summary>Pen styles for ExtCreatePen (PS_*): type, end cap and join.</summary>
    internal static class PenStyles
    {
        public const int PS_SOLID = 0;
        public const int PS_USERSTYLE = 7;
        public const int PS_ENDCAP_ROUND = 0x00000000;
        public const int PS_ENDCAP_SQUARE = 0x00000100;
        public const int PS_ENDCAP_FLAT = 0x00000200;
        public const int PS_JOIN_ROUND = 0x00000000;
        public const int PS_JOIN_BEVEL = 0x00001000;
        public const int PS_JOIN_MITER = 0x00002000;
        public const int PS_GEOMETRIC = 0x00010000;
    }

    /// <summary>The gdi32, user32, kernel32, imm32 and uxtheme functions the framework calls.</summary>
    internal partial class UnsafeNativeMethods
    {
        public const int WM_SETREDRAW = 0x000B;

        internal enum RegionType
        {
            Error = 0,
            NullRegion = 1,
            SimpleRegion = 2,
            ComplexRegion = 3,
        }

        // kernel32
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int FormatMessage(int flags, IntPtr source, int messageId, int languageId, ref IntPtr buffer, int size, IntPtr arguments);
        [DllImport("kernel32.dll")]
        public static extern IntPtr LocalFree(IntPtr hMem);
        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetModuleHandle(string moduleName);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, BestFitMapping = false)]
        public static extern IntPtr GetProcAddress(HandleRef module, string procName);

        // user32: hooks, windows, messages
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(Forms.HookType hookType, HookProc hookProc, IntPtr module, int threadId);
        // the input controls' own hooks (GrapeCity.Win.Core), whose procedures return the LRESULT as a pointer
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(GrapeCity.Win.Core.HookType hookType, GrapeCity.Win.Core.HookProc hookProc, IntPtr module, int threadId);
        [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        public static extern IntPtr CallNextHookExPtr(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);

        // uxtheme
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenThemeData(IntPtr hWnd, string classList);
        [DllImport("uxtheme.dll")]
        public static extern int CloseThemeData(IntPtr hTheme);
        // The name buffers are strings the caller fills beforehand; uxtheme writes the names into them.
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern int GetCurrentThemeName(string themeFileName, int maxNameChars, string colorBuffer, int maxColorChars, string sizeBuffer, int maxSizeChars);
        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hook);
        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern IntPtr GetWindowLong(HandleRef hWnd, int index);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern IntPtr SetWindowLong(HandleRef hWnd, int index, NativeMethods.WndProc wndProc);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern IntPtr SetWindowLong(HandleRef hWnd, int index, IntPtr value);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int index, HandleRef value);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern IntPtr SetWindowLong(HandleRef hWnd, int index, HandleRef value);
        [DllImport("user32.dll")]
        public static extern IntPtr CallWindowProc(IntPtr prevWndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, int flags, int timeout, ref IntPtr result);
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        public static extern IntPtr GetCapture();
        [DllImport("user32.dll")]
        public static extern IntPtr SetCapture(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();
        [DllImport("user32.dll")]
        public static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);
        // Returns an HRESULT: zero on success.
        [DllImport("msctf.dll")]
        public static extern int SetInputScope(IntPtr hWnd, int inputScope);
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, int command);
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int insertAfter, int x, int y, int width, int height, uint flags);
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int width, int height, uint flags);
        // keyboard translation
        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint code, uint mapType);
        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] keyState);
        [DllImport("user32.dll")]
        public static extern int ToAscii(uint virtKey, uint scanCode, byte[] keyState, byte[] charBuffer, uint flags);
        [DllImport("user32.dll")]
        public static extern int SetWindowRgn(IntPtr hWnd, IntPtr region, bool redraw);
        [DllImport("user32.dll")]
        public static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref NativeMethods.RECT scroll, ref NativeMethods.RECT clip, IntPtr updateRegion, IntPtr updateRect, uint flags);
        [DllImport("user32.dll")]
        public static extern int GetKeyboardLayout(int threadId);
        [DllImport("user32.dll")]
        public static extern bool CloseGestureInfoHandle(IntPtr gestureInfo);
        [DllImport("user32.dll")]
        public static extern bool RegisterTouchWindow(IntPtr hWnd, NativeMethods.TouchWindowFlag flags);
        [DllImport("user32.dll")]
        public static extern bool UnregisterTouchWindow(IntPtr hWnd);

        // user32: caret
        [DllImport("user32.dll")]
        public static extern bool CreateCaret(IntPtr hWnd, IntPtr bitmap, int width, int height);
        [DllImport("user32.dll")]
        public static extern bool DestroyCaret();
        [DllImport("user32.dll")]
        public static extern bool ShowCaret(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool HideCaret(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool GetCaretPos(ref NativeMethods.POINT point);
        [DllImport("user32.dll")]
        public static extern bool SetCaretPos(int x, int y);
        [DllImport("user32.dll")]
        public static extern uint GetCaretBlinkTime();
        [DllImport("user32.dll")]
        public static extern bool SetCaretBlinkTime(uint milliseconds);

        // user32: painting
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
        [DllImport("user32.dll")]
        public static extern bool DrawFocusRect(IntPtr hdc, ref NativeMethods.RECT rect);
        [DllImport("user32.dll")]
        public static extern int FillRect(IntPtr hdc, ref NativeMethods.RECT rect, IntPtr brush);
        [DllImport("user32.dll")]
        public static extern bool InvertRect(IntPtr hdc, ref NativeMethods.RECT rect);
        [DllImport("user32.dll")]
        public static extern bool DrawIcon(IntPtr hdc, int x, int y, IntPtr icon);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int DrawText(IntPtr hdc, string text, int count, ref NativeMethods.RECT rect, int format);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int TabbedTextOut(IntPtr hdc, int x, int y, string text, int count, int tabPositions, int[] tabStopPositions, int tabOrigin);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetTabbedTextExtent(IntPtr hdc, string text, int count, int tabPositions, int[] tabStopPositions);

        // gdi32: objects
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr gdiObject);
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject);
        [DllImport("gdi32.dll")]
        public static extern IntPtr GetCurrentObject(IntPtr hdc, int objectType);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetObject(IntPtr gdiObject, int size, ref NativeMethods.BITMAP bitmap);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetObject(IntPtr gdiObject, int size, ref NativeMethods.LOGFONT logFont);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetObject(IntPtr gdiObject, int size, ref NativeMethods.LOGBRUSH logBrush);
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int index);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateBitmap(int width, int height, int planes, int bitsPerPixel, byte[] bits);
        [DllImport("gdi32.dll")]
        public static extern int GetBitmapBits(IntPtr bitmap, int size, byte[] bits);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateBrushIndirect(ref NativeMethods.LOGBRUSH logBrush);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateSolidBrush(int color);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateHatchBrush(int style, int color);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreatePatternBrush(IntPtr bitmap);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreatePen(int style, int width, int color);
        [DllImport("gdi32.dll")]
        public static extern IntPtr ExtCreatePen(int style, int width, ref NativeMethods.LOGBRUSH logBrush, int styleCount, int[] styles);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateFontIndirect(ref NativeMethods.LOGFONT logFont);
        [DllImport("gdi32.dll", CharSet = CharSet.Ansi)]
        public static extern bool GetTextMetrics(IntPtr hdc, out NativeMethods.TEXTMETRIC metric);

        // gdi32: regions
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateEllipticRgnIndirect(ref NativeMethods.RECT rect);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreatePolygonRgn(NativeMethods.POINT[] points, int count, int fillMode);
        [DllImport("gdi32.dll")]
        public static extern IntPtr ExtCreateRegion(int transform, int count, IntPtr data);
        [DllImport("gdi32.dll")]
        public static extern int GetRegionData(IntPtr region, int count, byte[] data);
        [DllImport("gdi32.dll")]
        public static extern int CombineRgn(IntPtr destination, IntPtr source1, IntPtr source2, int mode);
        [DllImport("gdi32.dll")]
        public static extern int GetRgnBox(IntPtr region, ref NativeMethods.RECT rect);
        [DllImport("gdi32.dll")]
        public static extern bool PtInRegion(IntPtr region, int x, int y);
        [DllImport("gdi32.dll")]
        public static extern bool RectInRegion(IntPtr region, ref NativeMethods.RECT rect);
        [DllImport("gdi32.dll")]
        public static extern int OffsetRgn(IntPtr region, int dx, int dy);
        [DllImport("gdi32.dll")]
        public static extern bool EqualRgn(IntPtr region1, IntPtr region2);
        [DllImport("gdi32.dll")]
        public static extern bool FillRgn(IntPtr hdc, IntPtr region, IntPtr brush);
        [DllImport("gdi32.dll")]
        public static extern int FrameRgn(IntPtr hdc, IntPtr region, IntPtr brush, int width, int height);
        [DllImport("gdi32.dll")]
        public static extern bool InvertRgn(IntPtr hdc, IntPtr region);

        // gdi32: clipping
        [DllImport("gdi32.dll")]
        public static extern int ExtSelectClipRgn(IntPtr hdc, IntPtr region, int mode);
        [DllImport("gdi32.dll")]
        public static extern int SelectClipRgn(IntPtr hdc, IntPtr region);
        [DllImport("gdi32.dll")]
        public static extern int GetClipRgn(IntPtr hdc, IntPtr region);
        [DllImport("gdi32.dll")]
        public static extern int OffsetClipRgn(IntPtr hdc, int dx, int dy);
        [DllImport("gdi32.dll")]
        public static extern int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")]
        public static extern int IntersectClipRect(IntPtr hdc, int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")]
        public static extern int GetClipBox(IntPtr hdc, ref NativeMethods.RECT rect);

        // gdi32: state
        [DllImport("gdi32.dll")]
        public static extern int GetBkColor(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetBkColor(IntPtr hdc, int color);
        [DllImport("gdi32.dll")]
        public static extern int GetTextColor(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetTextColor(IntPtr hdc, int color);
        [DllImport("gdi32.dll")]
        public static extern int GetBkMode(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetBkMode(IntPtr hdc, int mode);
        [DllImport("gdi32.dll")]
        public static extern int SaveDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern bool RestoreDC(IntPtr hdc, int savedDC);
        [DllImport("gdi32.dll")]
        public static extern int GetArcDirection(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetArcDirection(IntPtr hdc, int direction);
        [DllImport("gdi32.dll")]
        public static extern int GetROP2(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetROP2(IntPtr hdc, int mode);
        [DllImport("gdi32.dll")]
        public static extern int GetGraphicsMode(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetGraphicsMode(IntPtr hdc, int mode);
        [DllImport("gdi32.dll")]
        public static extern bool GetWorldTransform(IntPtr hdc, ref NativeMethods.XFORM transform);
        [DllImport("gdi32.dll")]
        public static extern bool SetWorldTransform(IntPtr hdc, ref NativeMethods.XFORM transform);
        [DllImport("gdi32.dll")]
        public static extern int GetMapMode(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetMapMode(IntPtr hdc, int mode);
        [DllImport("gdi32.dll")]
        public static extern bool GetWindowExtEx(IntPtr hdc, out NativeMethods.SIZE size);
        [DllImport("gdi32.dll")]
        public static extern bool SetWindowExtEx(IntPtr hdc, int x, int y, out NativeMethods.SIZE size);
        [DllImport("gdi32.dll")]
        public static extern bool GetWindowOrgEx(IntPtr hdc, ref NativeMethods.POINT point);
        [DllImport("gdi32.dll")]
        public static extern bool SetWindowOrgEx(IntPtr hdc, int x, int y, IntPtr point);
        [DllImport("gdi32.dll")]
        public static extern bool OffsetWindowOrgEx(IntPtr hdc, int dx, int dy, IntPtr point);
        [DllImport("gdi32.dll")]
        public static extern bool ScaleWindowExtEx(IntPtr hdc, int xNum, int xDenom, int yNum, int yDenom, IntPtr size);
        [DllImport("gdi32.dll")]
        public static extern bool GetViewportExtEx(IntPtr hdc, out NativeMethods.SIZE size);
        [DllImport("gdi32.dll")]
        public static extern bool SetViewportExtEx(IntPtr hdc, int x, int y, out NativeMethods.SIZE size);
        [DllImport("gdi32.dll")]
        public static extern bool GetViewportOrgEx(IntPtr hdc, ref NativeMethods.POINT point);
        [DllImport("gdi32.dll")]
        public static extern bool SetViewportOrgEx(IntPtr hdc, int x, int y, IntPtr point);
        [DllImport("gdi32.dll")]
        public static extern bool OffsetViewportOrgEx(IntPtr hdc, int dx, int dy, IntPtr point);
        [DllImport("gdi32.dll")]
        public static extern bool ScaleViewportExtEx(IntPtr hdc, int xNum, int xDenom, int yNum, int yDenom, IntPtr size);
        [DllImport("gdi32.dll")]
        public static extern bool LPtoDP(IntPtr hdc, [In, Out] NativeMethods.POINT[] points, int count);
        [DllImport("gdi32.dll")]
        public static extern bool DPtoLP(IntPtr hdc, [In, Out] NativeMethods.POINT[] points, int count);

        // gdi32: drawing
        [DllImport("gdi32.dll")]
        public static extern bool MoveToEx(IntPtr hdc, int x, int y, out NativeMethods.POINT point);
        [DllImport("gdi32.dll")]
        public static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr point);
        [DllImport("gdi32.dll")]
        public static extern bool LineTo(IntPtr hdc, int x, int y);
        [DllImport("gdi32.dll")]
        public static extern bool AngleArc(IntPtr hdc, int x, int y, uint radius, float startAngle, float sweepAngle);
        [DllImport("gdi32.dll")]
        public static extern bool Arc(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
        [DllImport("gdi32.dll")]
        public static extern bool Chord(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
        [DllImport("gdi32.dll")]
        public static extern bool Pie(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
        [DllImport("gdi32.dll")]
        public static extern bool Ellipse(IntPtr hdc, int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")]
        public static extern int Rectangle(IntPtr hdc, int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")]
        public static extern bool RoundRect(IntPtr hdc, int left, int top, int right, int bottom, int width, int height);
        [DllImport("gdi32.dll")]
        public static extern bool Polyline(IntPtr hdc, NativeMethods.POINT[] points, int count);
        [DllImport("gdi32.dll")]
        public static extern bool PolyBezier(IntPtr hdc, NativeMethods.POINT[] points, int count);
        [DllImport("gdi32.dll")]
        public static extern bool Polygon(IntPtr hdc, NativeMethods.POINT[] points, int count);
        [DllImport("gdi32.dll")]
        public static extern bool PatBlt(IntPtr hdc, int x, int y, int width, int height, int rop);
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int xSource, int ySource, uint rop);
        [DllImport("gdi32.dll")]
        public static extern bool StretchBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int xSource, int ySource, int widthSource, int heightSource, uint rop);
        [DllImport("msimg32.dll")]
        public static extern bool AlphaBlend(IntPtr hdc, int x, int y, int width, int height, IntPtr source, int xSource, int ySource, int widthSource, int heightSource, NativeMethods.BLENDFUNCTION blend);
        [DllImport("msimg32.dll")]
        public static extern bool GradientFill(IntPtr hdc, NativeMethods.TRIVERTEX[] vertices, int vertexCount, NativeMethods.GRADIENT_RECT[] mesh, int meshCount, int mode);
        [DllImport("msimg32.dll")]
        public static extern bool GradientFill(IntPtr hdc, NativeMethods.TRIVERTEX[] vertices, int vertexCount, NativeMethods.GRADIENT_TRIANGLE[] mesh, int meshCount, int mode);
        [DllImport("gdi32.dll")]
        public static extern int GetPixel(IntPtr hdc, int x, int y);
        [DllImport("gdi32.dll")]
        public static extern bool SetPixelV(IntPtr hdc, int x, int y, int color);

        // gdi32: text
        [DllImport("gdi32.dll")]
        public static extern int GetTextAlign(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetTextAlign(IntPtr hdc, int mode);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern bool TextOut(IntPtr hdc, int x, int y, string text, int count);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetTextExtentPoint32(IntPtr hdc, string text, int count, ref NativeMethods.SIZE size);
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetTextExtentExPoint(IntPtr hdc, string text, int count, int maxExtent, ref int fit, int[] extents, ref NativeMethods.SIZE size);
        [DllImport("gdi32.dll")]
        public static extern bool SetTextJustification(IntPtr hdc, int breakExtra, int breakCount);
        [DllImport("gdi32.dll")]
        public static extern int GetTextCharacterExtra(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int SetTextCharacterExtra(IntPtr hdc, int extra);

        // uxtheme
        [DllImport("uxtheme.dll")]
        public static extern int GetThemeBackgroundRegion(IntPtr theme, IntPtr hdc, int part, int state, ref NativeMethods.RECT rect, ref IntPtr region);
        [DllImport("uxtheme.dll")]
        public static extern int BufferedPaintInit();
        [DllImport("uxtheme.dll")]
        public static extern int BufferedPaintUnInit();
        [DllImport("uxtheme.dll")]
        public static extern IntPtr BeginBufferedAnimation(IntPtr hWnd, IntPtr hdcTarget, ref NativeMethods.RECT target, NativeMethods.BP_BUFFERFORMAT format, IntPtr paintParams, ref NativeMethods.BP_ANIMATIONPARAMS animationParams, ref IntPtr hdcFrom, ref IntPtr hdcTo);
        [DllImport("uxtheme.dll")]
        public static extern int EndBufferedAnimation(IntPtr bufferedAnimation, bool updateTarget);
        [DllImport("uxtheme.dll")]
        public static extern bool BufferedPaintRenderAnimation(IntPtr hWnd, IntPtr hdcTarget);

        // imm32
        [DllImport("imm32.dll")]
        public static extern bool ImmIsIME(IntPtr keyboardLayout);
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);
        [DllImport("imm32.dll")]
        public static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr context);
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr context);
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmCreateContext();
        [DllImport("imm32.dll")]
        public static extern bool ImmDestroyContext(IntPtr context);
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetDefaultIMEWnd(IntPtr hWnd);
        [DllImport("imm32.dll")]
        public static extern bool ImmGetStatusWindowPos(IntPtr context, ref NativeMethods.POINT point);
        [DllImport("imm32.dll")]
        public static extern bool ImmSetStatusWindowPos(IntPtr context, ref NativeMethods.POINT point);
        [DllImport("imm32.dll")]
        public static extern bool ImmGetOpenStatus(IntPtr context);
        [DllImport("imm32.dll")]
        public static extern bool ImmSetOpenStatus(IntPtr context, bool open);
        [DllImport("imm32.dll")]
        public static extern bool ImmGetConversionStatus(IntPtr context, ref int conversion, ref int sentence);
        [DllImport("imm32.dll")]
        public static extern bool ImmSetConversionStatus(IntPtr context, int conversion, int sentence);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern int ImmGetCompositionString(IntPtr context, int index, string buffer, int bufferLength);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern int ImmGetCompositionString(IntPtr context, int index, IntPtr buffer, int bufferLength);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern bool ImmSetCompositionString(IntPtr context, int index, string composition, int compositionLength, string reading, int readingLength);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern bool ImmSetCompositionString(IntPtr context, int index, IntPtr composition, int compositionLength, IntPtr reading, int readingLength);
        [DllImport("imm32.dll")]
        public static extern bool ImmNotifyIME(IntPtr context, int action, int index, int value);
        [DllImport("imm32.dll")]
        public static extern bool ImmGetCompositionWindow(IntPtr context, ref NativeMethods.COMPOSITIONFORM form);
        [DllImport("imm32.dll")]
        public static extern bool ImmSetCompositionWindow(IntPtr context, ref NativeMethods.COMPOSITIONFORM form);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern bool ImmGetCompositionFont(IntPtr context, ref NativeMethods.LOGFONT font);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern bool ImmSetCompositionFont(IntPtr context, ref NativeMethods.LOGFONT font);
        [DllImport("imm32.dll")]
        public static extern int ImmGetProperty(IntPtr keyboardLayout, int index);
        [DllImport("imm32.dll")]
        public static extern bool ImmGetCandidateWindow(IntPtr context, int index, ref NativeMethods.CANDIDATEFORM form);
        [DllImport("imm32.dll")]
        public static extern bool ImmSetCandidateWindow(IntPtr context, ref NativeMethods.CANDIDATEFORM form);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern int ImmGetCandidateListCount(IntPtr context, IntPtr listCount);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern int ImmGetCandidateList(IntPtr context, int index, IntPtr candidateList, int bufferLength);
        [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
        public static extern int ImmGetConversionList(int keyboardLayout, IntPtr context, string source, IntPtr destination, int bufferLength, int flag);
        [DllImport("imm32.dll")]
        public static extern bool ImmSimulateHotKey(IntPtr hWnd, int hotKey);
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    /// <summary>The words of a message parameter.</summary>
    internal static class NumberTranslator
    {
        public static int LowWord(IntPtr value) => (short)(value.ToInt64() & 0xFFFF);

        public static int LowWord(int value) => (short)(value & 0xFFFF);

        public static int HighWord(int value) => (short)((value >> 16) & 0xFFFF);

        public static int HighWord(IntPtr value) => (short)((value.ToInt64() >> 16) & 0xFFFF);

        public static IntPtr MakeDoubleWord(int low, int high) => new IntPtr((high << 16) | (low & 0xFFFF));
    }
}
