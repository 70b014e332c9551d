// The GDI layer under 157's Graphics32 and its 32-bit GDI objects (Font32, SolidBrush32, PenBase32, PatternBrush32,
// Region32), written from their callers: the handle-owning base GdiBase and the gdi32/user32/uxtheme entry points and
// structures the files name. Windows-only calls stay as Windows calls (Mono's libgdiplus does not serve gdi32).
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.Win.Drawing
{
    /// <summary>
    /// Base of the GDI objects: owns one native handle, deletes the one it replaces and the last one on Dispose.
    /// </summary>
    internal abstract class GdiBase : ICloneable, IDisposable
    {
        private IntPtr _handle;

        public IntPtr Handle
        {
            get { return _handle; }
        }

        protected virtual void SetNative(IntPtr handle)
        {
            if (_handle != IntPtr.Zero && _handle != handle)
            {
                Gdi32.DeleteObject(_handle);
            }
            _handle = handle;
        }

        public abstract object Clone();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            SetNative(IntPtr.Zero);
        }

        ~GdiBase()
        {
            Dispose(false);
        }
    }

    /// <summary>The type converter Font32 names (no property page converts Font32 values in the parts: the base conversions).</summary>
    internal class Font32Converter : System.ComponentModel.TypeConverter
    {
    }

    /// <summary>The gdi32 entry points the GDI objects call (and GetDC/ReleaseDC of user32 for the screen DC).</summary>
    internal static class Gdi32
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr GetStockObject(int fnObject);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateSolidBrush(int crColor);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFontIndirect(ref WindowMessageHelper.LOGFONT lplf);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        public static extern int GetObject(IntPtr hgdiobj, int cbBuffer, ref WindowMessageHelper.LOGFONT lpvObject);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("gdi32.dll")]
        public static extern bool Ellipse(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
    }

    /// <summary>The user32 drawing calls of the button painters.</summary>
    internal static class User32
    {
        [DllImport("user32.dll")]
        private static extern bool DrawFocusRect(IntPtr hDC, ref Win32.RECT lprc);

        [DllImport("user32.dll")]
        private static extern bool DrawFrameControl(IntPtr hdc, ref Win32.RECT lprc, int uType, int uState);

        public static bool DrawFocusRect(IntPtr hdc, Rectangle rectangle)
        {
            Win32.RECT r = new Win32.RECT(rectangle);
            return DrawFocusRect(hdc, ref r);
        }

        public static bool DrawFrameControl(IntPtr hdc, Rectangle rectangle, int type, int state)
        {
            Win32.RECT r = new Win32.RECT(rectangle);
            return DrawFrameControl(hdc, ref r, type, state);
        }
    }

    /// <summary>The LOGFONT that Font32 keeps, and the word halves of a message parameter.</summary>
    internal static class WindowMessageHelper
    {
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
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

        /// <summary>The gdi32 calls of LogicalFont32 and the pens.</summary>
        internal static class NativeMethods
        {
            [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
            public static extern int GetObject(IntPtr hgdiobj, int cbBuffer, ref LOGFONT lpvObject);

            [DllImport("gdi32.dll")]
            public static extern int GetObject(IntPtr hgdiobj, int cbBuffer, IntPtr lpvObject);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);

            [DllImport("gdi32.dll")]
            public static extern IntPtr ExtCreatePen(int dwPenStyle, int dwWidth, ref LOGBRUSH lplb, int dwStyleCount, int[] lpStyle);
        }

        /// <summary>The fixed part of EXTLOGPEN (the dash entries follow it in GetObject's buffer).</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class LOGPEN
        {
            public int elpPenStyle;
            public int elpWidth;
            public int elpBrushStyle;
            public int elpColor;
            public IntPtr elpHatch;
            public int elpNumEntries;
        }

        /// <summary>LOGBRUSH (a solid brush: style 0) for ExtCreatePen.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LOGBRUSH
        {
            public int Style;
            public int Color;
            public IntPtr Hatch;
        }

        public static int LoWord(IntPtr value)
        {
            return unchecked((short)(long)value);
        }

        public static int HiWord(IntPtr value)
        {
            return unchecked((short)((long)value >> 16));
        }
    }

    /// <summary>Font output precision (LOGFONT lfOutPrecision); values beyond those named pass through as numbers.</summary>
    internal enum Font32OutPrecision : byte
    {
        Default = 0,
    }

    /// <summary>Font output quality (LOGFONT lfQuality); values beyond those named pass through as numbers.</summary>
    internal enum Font32Quality : byte
    {
        Default = 0,
    }

    /// <summary>The gdi32 bitmap and pattern brush calls of PatternBrush32 and its bitmaps.</summary>
    internal static class Encoding32
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateBitmap(int nWidth, int nHeight, int cPlanes, int cBitsPerPel, ushort[] lpvBits);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateBitmap(int nWidth, int nHeight, int cPlanes, int cBitsPerPel, byte[] lpvBits);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreatePatternBrush(IntPtr hbmp);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }

    /// <summary>The gdi32 calls of the pens, fonts, regions and the double buffer.</summary>
    internal static class NativeMethods
    {
        internal enum DeviceCap
        {
            TECHNOLOGY = 2,
        }

        internal enum BitBltRop
        {
            SRCCOPY = 0x00CC0020,
        }

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, BitBltRop dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        [DllImport("gdi32.dll")]
        public static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, Win32.RGN_COMBINE fnCombineMode);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreatePolygonRgn(Win32.POINT[] lppt, int cPoints, Win32.AlternateMode fnPolyFillMode);

        [DllImport("gdi32.dll")]
        public static extern bool PtInRegion(IntPtr hrgn, int X, int Y);

        [DllImport("gdi32.dll")]
        public static extern bool RectInRegion(IntPtr hrgn, ref Win32.RECT lprc);

        [DllImport("gdi32.dll")]
        public static extern int GetRgnBox(IntPtr hrgn, ref Win32.RECT lprc);

        [DllImport("gdi32.dll")]
        public static extern bool GetWindowOrgEx(IntPtr hdc, ref Win32.POINT lpPoint);

        [DllImport("gdi32.dll")]
        public static extern int OffsetRgn(IntPtr hrgn, int nXOffset, int nYOffset);

        [DllImport("gdi32.dll")]
        public static extern bool EqualRgn(IntPtr hSrcRgn1, IntPtr hSrcRgn2);

        [DllImport("gdi32.dll")]
        public static extern IntPtr ExtCreateRegion(IntPtr lpXform, int nCount, IntPtr lpRgnData);

        [DllImport("gdi32.dll")]
        public static extern int GetRegionData(IntPtr hRgn, int dwCount, byte[] lpRgnData);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateEllipticRgnIndirect(ref Win32.RECT lprc);
    }
}

namespace GrapeCity.Win.Drawing
{
    /// <summary>The gdi32 calls and structures of ImageHelper's bitmap scaling and masked drawing.</summary>
    internal static class API
    {
        internal enum StretchMode
        {
            COLORONCOLOR = 3,
        }

        internal enum TernaryRasterOperations : uint
        {
            SRCCOPY = 0x00CC0020,
            SRCINVERT = 0x00660046,
            SRCAND = 0x008800C6,
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public ushort bmPlanes;
            public ushort bmBitsPixel;
            public IntPtr bmBits;
        }

        [DllImport("gdi32.dll")]
        public static extern int GetObject(IntPtr hgdiobj, int cbBuffer, ref BITMAP lpvObject);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern int SetBkColor(IntPtr hdc, int crColor);

        [DllImport("gdi32.dll")]
        public static extern int SetStretchBltMode(IntPtr hdc, int iStretchMode);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, uint dwRop);
    }
}

namespace GrapeCity.Win.Drawing.Win32
{
    /// <summary>CombineRgn modes.</summary>
    internal enum RGN_COMBINE
    {
        RGN_AND = 1,
        RGN_OR = 2,
        RGN_XOR = 3,
        RGN_DIFF = 4,
        RGN_COPY = 5,
    }

    /// <summary>Polygon fill modes of CreatePolygonRgn.</summary>
    internal enum AlternateMode
    {
        ALTERNATE = 1,
        WINDING = 2,
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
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

        public RECT(Rectangle rectangle)
            : this(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom)
        {
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>The header of GetRegionData's buffer; Count RECTs follow it.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RGNDATAHEADER
    {
        public int Size;
        public int Type;
        public int Count;
        public int RgnSize;
        public RECT Bound;
    }
}

namespace GrapeCity.Win.Native
{
    /// <summary>The uxtheme call of the explorer bar painter (the name of the current visual style).</summary>
    internal static class Win32
    {
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        public static extern int GetCurrentThemeName(StringBuilder pszThemeFileName, int dwMaxNameChars, StringBuilder pszColorBuff, int cchMaxColorChars, string pszSizeBuff, int cchMaxSizeChars);
    }
}

namespace GrapeCity.Win.Calendar.Private
{
    /// <summary>The kernel32/gdi32 declarations of TextRender's GDI text painting.</summary>
    internal static class NativeMethods
    {
        internal static class Kernel32
        {
            [StructLayout(LayoutKind.Sequential)]
            internal struct SIZE
            {
                public int cx;
                public int cy;
            }
        }

        internal static class GDI32
        {
            public const int OBJ_FONT = 6;

            [DllImport("gdi32.dll")]
            public static extern int GetTextColor(IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern int SetTextColor(IntPtr hdc, int crColor);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

            [DllImport("gdi32.dll")]
            public static extern IntPtr GetCurrentObject(IntPtr hdc, int uObjectType);

            [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern bool GetTextExtentPoint32(IntPtr hdc, string lpString, int c, ref Kernel32.SIZE lpSize);

            [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
            public static extern bool TextOut(IntPtr hdc, int nXStart, int nYStart, string lpString, int cbString);

            [DllImport("user32.dll")]
            public static extern bool DrawIcon(IntPtr hDC, int X, int Y, IntPtr hIcon);
        }
    }
}

namespace GrapeCity.Win.Drawing.Drawing2D
{
    /// <summary>Whether a transformation goes before (Prepend) or after (Append) the matrix's own.</summary>
    internal enum MatrixOrder
    {
        Prepend,
        Append,
    }

    /// <summary>
    /// A GDI world transform (XFORM: x' = x*M11 + y*M21 + Dx, y' = x*M12 + y*M22 + Dy) that Graphics32.WorldTransform reads
    /// and sets, with the translation and rotation (in radians) TextRender's rotated text applies to it.
    /// </summary>
    internal sealed class TransformMatrix
    {
        public TransformMatrix()
            : this(1f, 0f, 0f, 1f, 0f, 0f)
        {
        }

        public TransformMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            Dx = dx;
            Dy = dy;
        }

        public float M11 { get; set; }
        public float M12 { get; set; }
        public float M21 { get; set; }
        public float M22 { get; set; }
        public float Dx { get; set; }
        public float Dy { get; set; }

        public void Translate(float offsetX, float offsetY)
        {
            Translate(offsetX, offsetY, MatrixOrder.Prepend);
        }

        public void Translate(float offsetX, float offsetY, MatrixOrder order)
        {
            if (order == MatrixOrder.Prepend)
            {
                float dx = offsetX * M11 + offsetY * M21 + Dx;
                float dy = offsetX * M12 + offsetY * M22 + Dy;
                Dx = dx;
                Dy = dy;
            }
            else
            {
                Dx += offsetX;
                Dy += offsetY;
            }
        }

        public void Rotate(double radian, MatrixOrder order)
        {
            float cos = (float)System.Math.Cos(radian);
            float sin = (float)System.Math.Sin(radian);
            if (order == MatrixOrder.Prepend)
            {
                float m11 = cos * M11 + sin * M21;
                float m12 = cos * M12 + sin * M22;
                float m21 = -sin * M11 + cos * M21;
                float m22 = -sin * M12 + cos * M22;
                M11 = m11; M12 = m12; M21 = m21; M22 = m22;
            }
            else
            {
                float m11 = M11 * cos - M12 * sin;
                float m12 = M11 * sin + M12 * cos;
                float m21 = M21 * cos - M22 * sin;
                float m22 = M21 * sin + M22 * cos;
                float dx = Dx * cos - Dy * sin;
                float dy = Dx * sin + Dy * cos;
                M11 = m11; M12 = m12; M21 = m21; M22 = m22; Dx = dx; Dy = dy;
            }
        }
    }
}

