/*
 * Binds gdi32 calls for device-context state, clip regions, fonts, text measurement and output,
 * pens, mapping modes and world transforms, together with the Win32 structures they read or fill.
 * GdiNative holds only extern declarations. The structs use sequential layout (ABCFLOAT gets it as
 * the C# default) so that their fields sit at Win32 offsets. Many setters return the old state,
 * which lets a caller set, draw and restore before freeing what it created.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.Drawing;
using System.Security;

namespace GrapeCity.Native
{
    /// <summary>
    /// Glyph spacing in logical units: A is the space before the glyph, B its drawn width and C the
    /// space after; the advance is A + B + C, and A or C may be negative.
    /// </summary>
    struct ABCFLOAT
    {
        public float abcfA;
        public float abcfB;
        public float abcfC;
    }

    /// <summary>
    /// bV5Size holds 124, the size of this struct: 40 bytes of core header, 16 of masks, 4 of
    /// colour space, 36 of endpoints and 28 after.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct BITMAPV5HEADER
    {
        public uint bV5Size;
        public int bV5Width;
        /// <summary>
        /// A positive height stores rows bottom-up; a negative height stores them top-down.
        /// </summary>
        public int bV5Height;
        public ushort bV5Planes;
        public ushort bV5BitCount;
        public uint bV5Compression;
        public int bV5SizeImage;
        public int bV5XPelsPerMeter;
        public int bV5YPelsPerMeter;
        public uint bV5ClrUsed;
        public uint bV5ClrImportant;
        /// <summary>
        /// The masks apply with BI_BITFIELDS; 32-bit ARGB uses 0x00FF0000, 0x0000FF00 and
        /// 0x000000FF, with 0xFF000000 for alpha.
        /// </summary>
        public uint bV5RedMask;
        public uint bV5GreenMask;
        public uint bV5BlueMask;
        public uint bV5AlphaMask;
        public uint bV5CSType;
        /// <summary>
        /// Nine ints hold the CIEXYZTRIPLE endpoints, three points of three values each, which
        /// keeps the later fields at their Win32 offsets.
        /// </summary>
        public unsafe fixed int bV5Endpoints[9];
        public uint bV5GammaRed;
        public uint bV5GammaGreen;
        public uint bV5GammaBlue;
        public uint bV5Intent;
        public uint bV5ProfileData;
        public uint bV5ProfileSize;
        public uint bV5Reserved;
    }

    enum BitmapCompressionMode : uint
    {
        BI_RGB = 0u,
        BI_RLE8 = 1u,
        BI_RLE4 = 2u,
        BI_BITFIELDS = 3u,
        BI_JPEG = 4u,
        BI_PNG = 5u,
    }

    /// <summary>
    /// Clipped and _a both equal ETO_CLIPPED (4), and None and VERTICAL are both 0; flags combine
    /// by bitwise or, so Clipped | ETO_OPAQUE is 0x6.
    /// </summary>
    [Flags]
    enum DrawTextOptions : uint
    {
        None = 0,
        Clipped = ETO_CLIPPED,
        _a = ETO_CLIPPED,
        ETO_CLIPPED = 0x00000004,
        ETO_GLYPH_INDEX = 0x00000010,
        ETO_IGNORELANGUAGE = 0x00001000,
        ETO_NUMERICSLATIN = 0x00000800,
        ETO_NUMERICSLOCAL = 0x00000400,
        ETO_OPAQUE = 0x00000002,
        ETO_PDY = 0x00002000,
        ETO_RTLREADING = 0x00000080,
        // WindowsGraphics.JustifiedRuns passes it for a vertical run; ExtTextOut has no vertical option (the caller selected the
        // rotated font), so it adds no flag.
        VERTICAL = 0,
    }

    static class GdiNative
    {
        /// <summary>
        /// Mode 1 (TRANSPARENT) leaves the background under text untouched and mode 2 (OPAQUE)
        /// fills it; returns the old mode.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int SetBkMode(
            IntPtr hdc,
            int mode
            );

        /// <summary>
        /// Returns the previously selected object, which Win32 requires to go back into the DC
        /// before the new object is deleted.
        /// </summary>
        [DllImport("gdi32")]
        public static extern IntPtr SelectObject(
            IntPtr hdc,
            IntPtr hgdiObj
            );

        /// <summary>
        /// color is a COLORREF laid out as 0x00BBGGRR, so pure red is 0x000000FF; returns the old
        /// colour.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int SetTextColor(
            IntPtr hdc,
            int color
            );

        /// <summary>
        /// lpabc needs uLastChar - uFirstChar + 1 entries: 'A' to 'C' fills three of them, 36
        /// bytes.
        /// </summary>
        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern unsafe bool GetCharABCWidthsFloat(
            IntPtr hdc,
            char uFirstChar,
            char uLastChar,
            ABCFLOAT* lpabc
            );

        /// <summary>
        /// len counts the characters at str; rect is read only with ETO_CLIPPED or ETO_OPAQUE, and
        /// an lpDx of IntPtr.Zero keeps default spacing.
        /// </summary>
        [DllImport("gdi32", CharSet = CharSet.Auto)]
        [SecuritySafeCritical]
        public static extern unsafe bool ExtTextOut(
            IntPtr hdc,
            int x,
            int y,
            DrawTextOptions fuOptions,
            ref Rect rect,
            char* str,
            int len,
            IntPtr lpDx
            );

        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern bool ExtTextOut(
            IntPtr hdc,
            int x,
            int y,
            DrawTextOptions fuOptions,
            ref Rect rect,
            [MarshalAs(UnmanagedType.LPWStr)] string str,
            int len,
            IntPtr lpDx
            );

        /// <summary>
        /// Spreads nBreakExtra units over nBreakCount break characters in later output, so 10 over
        /// 5 breaks adds 2 to each; calling with 0 and 0 clears it.
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool SetTextJustification(
            IntPtr hdc,
            int nBreakExtra,
            int nBreakCount
            );

        /// <summary>
        /// GDI uses a copy of hrgn, so the caller still owns the region and deletes it; IntPtr.Zero
        /// removes clipping.
        /// </summary>
        [DllImport("gdi32")]
        public static extern IntPtr SelectClipRgn(IntPtr hdc, IntPtr hrgn);

        /// <summary>
        /// hrgn must be an existing region, which receives a copy; returns 1 if a clip region is
        /// set, 0 if none and -1 on error.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int GetClipRgn(
            IntPtr hdc,
            IntPtr hrgn
            );



        /// <summary>
        /// The right and bottom edges are excluded, so (0, 0, 10, 10) covers pixels 0 to 9 on each
        /// axis.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);



        [DllImport("gdi32")]
        public static extern bool DeleteObject(IntPtr hObject);


        [DllImport("gdi32", ExactSpelling = true, SetLastError = true)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Pass the source DC, not a new memory DC, because that DC's 1 by 1 monochrome bitmap
        /// would make the result monochrome.
        /// </summary>
        [DllImport("gdi32", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = false)]
        public static extern IntPtr CreateCompatibleBitmap([In] IntPtr hdc, int nWidth, int nHeight);

        /// <summary>
        /// With cbBuffer 0 and a null buffer it returns the size needed, so one call gets the size
        /// and a second copies the bytes.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int GetEnhMetaFileBits(
            IntPtr hemf,
            int cbBuffer,
            byte[] lpbBuffer
            );

        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern bool GetTextMetrics(
            IntPtr hdc,
            out TEXTMETRIC lptm
            );

        [DllImport("gdi32", CharSet = CharSet.Auto)]
        [SecuritySafeCritical]
        public static extern unsafe int GetTextExtentPoint32(
            IntPtr hdc,
            char* str,
            int len,
            ref SizeInt size
            );

        /// <summary>
        /// lpnFit gets how many characters fit in nMaxExtent, and alpDx (nLength entries) gets the
        /// running widths: widths 5, 6 and 7 give 5, 11, 18, and a limit of 12 fits 2.
        /// </summary>
        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern bool GetTextExtentExPoint(
            IntPtr hDc,
            [MarshalAs(UnmanagedType.LPWStr)] string str,
            int nLength,
            int nMaxExtent,
            ref int lpnFit,
            int[] alpDx,
            ref SizeInt size);

        [DllImport("gdi32", CharSet = CharSet.Auto)]
        [SecuritySafeCritical]
        public static extern unsafe bool GetTextExtentExPoint(
            IntPtr hDc,
            char* str,
            int nLength,
            int nMaxExtent,
            ref int lpnFit,
            int[] alpDx,
            ref SizeInt size);

        /// <summary>
        /// A negative nHeight matches character height and a positive one matches cell height;
        /// escapement is in tenths of a degree (900 is 90); weight 400 is normal and 700 bold; the
        /// font is freed with DeleteObject.
        /// </summary>
        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFont(
            int nHeight,
            int nWidth,
            int nEscapement,
            int nOrientation,
            int fnWeight,
            uint fdwItalic,
            uint fdwUnderline,
            uint fdwStrikeOut,
            int fdwCharSet,
            uint fdwOutputPrecision,
            uint fdwClipPrecision,
            uint fdwQuality,
            uint fdwPitchAndFamily,
            [MarshalAs(UnmanagedType.LPWStr)] string lpszFace);

        [DllImport("gdi32", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        public static extern int GetTextAlign(IntPtr hdc);

        [DllImport("gdi32", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        public static extern int SetTextAlign(IntPtr hDC, int nMode);

        /// <summary>
        /// Index 88 (LOGPIXELSX) gives horizontal pixels per logical inch, which is 96 at 100%
        /// display scale.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int GetDeviceCaps(
            IntPtr hDC,
            int nIndex);

        #region Pen related
        [DllImport("gdi32")]
        public static extern bool MoveToEx(
            IntPtr hdc,
            int X,
            int Y,
            /*POINT*/IntPtr lpPoint
            );

        /// <summary>
        /// Draws up to but not including the end point, which becomes the new current position.
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool LineTo(
            IntPtr hdc,
            int nXEnd,
            int nYEnd
            );

        [DllImport("gdi32")]
        public static extern IntPtr ExtCreatePen(
            int dwPenStyle,
            int dwWidth,
            LogBrush lplb,
            uint dwStyleCount,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3)]int[] lpStyle
            );

        #endregion

        #region MM_ISOTRPOPIC
        /// <summary>
        /// Works only in MM_ISOTROPIC (7) or MM_ANISOTROPIC (8); in isotropic mode set the window
        /// extent first, because GDI then adjusts the viewport to keep the aspect ratio.
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool SetWindowExtEx(IntPtr hdc, int nXExtent, int nYExtent, out SizeInt size);

        [DllImport("gdi32")]
        public static extern bool SetViewportExtEx(IntPtr hdc, int nXExtent, int nYExtent, out SizeInt size);

        /// <summary>
        /// Device x = (logical x - window origin) * viewport extent / window extent + viewport
        /// origin, so extents 100 and 200 with origins 0 and 10 map 5 to 20.
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool SetWindowOrgEx(IntPtr hdc, int X, int Y, out SizeInt lpPoint);

        [DllImport("gdi32")]
        public static extern bool SetViewportOrgEx(IntPtr hdc, int X, int Y, out SizeInt lpPoint);

        [DllImport("gdi32")]
        public static extern int SetMapMode(IntPtr hdc, int fnMapMode);
        #endregion
        #region Clip
        [DllImport("gdi32")]
        public static extern int IntersectClipRect(
            IntPtr hdc,
            int left,
            int top,
            int right,
            int bottom);
        #endregion

        #region OUTLINETEXTMETRIC
        /// <summary>
        /// With size 0 and IntPtr.Zero it returns the size needed; the buffer holds the struct
        /// followed by the names, and fonts that are not outline fonts return 0.
        /// </summary>
        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern uint GetOutlineTextMetrics(IntPtr hDC, uint cbDtat, IntPtr lpOTM);
        #endregion

        [DllImport("gdi32", CharSet = CharSet.Auto)]
        public static extern int PolyTextOut(IntPtr hdc, ref POLYTEXT pptxt, int cStrings);

        [DllImport("gdi32")]
        public static extern int SetGraphicsMode(
            IntPtr hdc,
            int iMode
            );

        // World transforms (GM_ADVANCED only), for 046's SpreadWindowGraphics.
        [DllImport("gdi32")]
        public static extern bool GetWorldTransform(IntPtr hdc, out XFORM lpxf);

        /// <summary>
        /// Needs GM_ADVANCED (2) from SetGraphicsMode; XFORM(2, 0, 0, 2, 10, 0) maps (1, 1) to (12,
        /// 2).
        /// </summary>
        [DllImport("gdi32")]
        public static extern bool SetWorldTransform(IntPtr hdc, ref XFORM lpxf);

    }

    /// <summary>
    /// XFORM: the world transform x' = x*eM11 + y*eM21 + eDx, y' = x*eM12 + y*eM22 + eDy (the order of Matrix.Elements).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct XFORM
    {
        public float eM11, eM12, eM21, eM22, eDx, eDy;

        public XFORM(float eM11, float eM12, float eM21, float eM22, float eDx, float eDy)
        {
            this.eM11 = eM11; this.eM12 = eM12; this.eM21 = eM21; this.eM22 = eM22; this.eDx = eDx; this.eDy = eDy;
        }
    }

    /// <summary>
    /// LOGBRUSH: style (0 solid), COLORREF colour, hatch. A class, so ExtCreatePen gets the pointer
    /// it takes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    class LogBrush
    {
        public uint _a;
        public int _b;
        public IntPtr _c;
    }

    /// <summary>
    /// Win32 POLYTEXT: one string of a PolyTextOut call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct POLYTEXT
    {
        public int x;
        public int y;
        public uint n;
        public string lpstr;
        public uint uiFlags;
        public Rect rcl;
        public IntPtr pdx;
    }

    /// <summary>
    /// Win32 TEXTMETRIC (the wide form GetTextMetrics and GetOutlineTextMetrics fill).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct TEXTMETRIC
    {
        /// <summary>
        /// tmHeight is tmAscent + tmDescent; less tmInternalLeading it gives the em height, which
        /// is 12 for a font made with nHeight -12.
        /// </summary>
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

    /// <summary>
    /// Win32 OUTLINETEXTMETRIC; the POINT fields are read as SizeInt (x as Width, y as Height).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct OUTLINETEXTMETRIC
    {
        public uint otmSize;
        public TEXTMETRIC otmTextMetrics;
        public byte otmFiller;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] otmPanoseNumber;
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
        public Rect otmrcFontBox;
        public int otmMacAscent;
        public int otmMacDescent;
        public uint otmMacLineGap;
        public uint otmusMinimumPPEM;
        public SizeInt otmptSubscriptSize;
        public SizeInt otmptSubscriptOffset;
        public SizeInt otmptSuperscriptSize;
        public SizeInt otmptSuperscriptOffset;
        public uint otmsStrikeoutSize;
        public int otmsStrikeoutPosition;
        public int otmsUnderscoreSize;
        public int otmsUnderscorePosition;
        /// <summary>
        /// These hold byte offsets from the start of the buffer to each name, not pointers.
        /// </summary>
        public IntPtr otmpFamilyName;
        public IntPtr otmpFaceName;
        public IntPtr otmpStyleName;
        public IntPtr otmpFullName;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
