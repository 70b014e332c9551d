using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// The Win32 structures (windows.h, wingdi.h, imm.h, winuser.h gestures) that the framework's
/// NativeMethods calls take, under the names its drawing, font, IME, gesture and popup code uses.
/// </summary>
internal static class NativeTypes
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NativePoint
    {
        public int X;
        public int Y;

        public NativePoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public NativePoint(Point point) : this(point.X, point.Y)
        {
        }
    }

    /// <summary>POINTS: the 16-bit point of the gesture structures.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeShortPoint
    {
        public short x;
        public short y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NativeSize
    {
        public int cx;
        public int cy;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NativeRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public NativeRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public NativeRect(Rectangle rectangle) : this(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom)
        {
        }

        public int Width => Right - Left;

        public int Height => Bottom - Top;
    }

    /// <summary>The RECT of the IME forms.</summary>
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
    public struct NativeTextMetric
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
    public struct LogBrush
    {
        public int Style;
        public int Color;
        public IntPtr Hatch;
    }

    /// <summary>TRIVERTEX: colour channels are 16 bits, the colour byte in the high byte.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeVertex
    {
        public int X;
        public int Y;
        public short Red;
        public short Green;
        public short Blue;
        public short Alpha;

        public NativeVertex(int x, int y, short red, short green, short blue, short alpha)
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
    public struct NativeGradientRect
    {
        public uint UpperLeft;
        public uint LowerRight;

        public NativeGradientRect(uint upperLeft, uint lowerRight)
        {
            UpperLeft = upperLeft;
            LowerRight = lowerRight;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NativeGradientTriangle
    {
        public uint Vertex1;
        public uint Vertex2;
        public uint Vertex3;

        public NativeGradientTriangle(uint vertex1, uint vertex2, uint vertex3)
        {
            Vertex1 = vertex1;
            Vertex2 = vertex2;
            Vertex3 = vertex3;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BlendFunction
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }

    /// <summary>XFORM, in the order m11, m12, m21, m22, dx, dy.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeTransform
    {
        public float m11;
        public float m12;
        public float m21;
        public float m22;
        public float dx;
        public float dy;

        public NativeTransform(float m11, float m12, float m21, float m22, float dx, float dy)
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
        public NativePoint CurrentPosition;
        public RECT Area;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CANDIDATEFORM
    {
        public int Index;
        public int Style;
        public NativePoint CurrentPosition;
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

    /// <summary>GESTURECONFIG.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeGestureConfig
    {
        public uint dwID;
        public uint dwWant;
        public uint dwBlock;
    }

    /// <summary>GESTUREINFO, read from WM_GESTURE with GetGestureInfo.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeGestureInfo
    {
        public uint cbSize;
        public uint dwFlags;
        public uint dwID;
        public IntPtr hwndTarget;
        public NativeShortPoint ptsLocation;
        public uint dwInstanceID;
        public uint dwSequenceID;
        public ulong ullArguments;
        public uint cbExtraArgs;
    }

    /// <summary>GESTURENOTIFYSTRUCT, the lParam of WM_GESTURENOTIFY.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeGestureNotify
    {
        public uint cbSize;
        public uint dwFlags;
        public IntPtr hwndTarget;
        public NativeShortPoint ptsLocation;
        public uint dwInstanceID;
    }

    /// <summary>MSG, filled by PeekMessage.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MessageBuffer
    {
        public IntPtr hwnd;
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
        public int time;
        public NativePoint pt;
    }
}
