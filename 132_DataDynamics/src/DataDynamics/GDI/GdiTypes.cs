using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace DataDynamics.GDI
{
    // The record, object and mode values below are those of the Windows metafile formats (EMF and
    // EMF+), as the metafile records read them from the stream.

    /// <summary>EMF record types read by the metafile reader.</summary>
    internal enum EmfRecordType
    {
        EmfHeader = 1,
        PolyBezier = 2,
        Polygon = 3,
        PolyLine = 4,
        PolyBezierTo = 5,
        PolyLineTo = 6,
        SetWindowExtEx = 9,
        SetWindowOrgEx = 10,
        SetViewPortExtEx = 11,
        SetViewPortOrgEx = 12,
        EOF = 14,
        SetMapMode = 17,
        SetBKMode = 18,
        SetPolyFillMode = 19,
        SetROP2 = 20,
        SetTextAlign = 22,
        SetTextColor = 24,
        SetBKColor = 25,
        SetBkColor = SetBKColor,
        MoveToEx = 27,
        SetMetaRgn = 28,
        ExcludeClipRect = 29,
        IntersectClipRect = 30,
        ScaleViewPortExtEx = 31,
        ScaleWindowExtEx = 32,
        SaveDC = 33,
        RestoreDC = 34,
        SetWorldTransform = 35,
        ModifyWorldTransform = 36,
        SelectObject = 37,
        CreatePen = 38,
        CreateBrushIndirect = 39,
        DeleteObject = 40,
        Ellipse = 42,
        Rectangle = 43,
        RoundRect = 44,
        Arc = 45,
        Pie = 47,
        LineTo = 54,
        BeginPath = 59,
        EndPath = 60,
        CloseFigure = 61,
        FillPath = 62,
        StrokeAndFillPath = 63,
        StrokePath = 64,
        SelectClipPath = 67,
        GDIComment = 70,
        FillRgn = 71,
        ExtSelectClipRgn = 75,
        BitBlt = 76,
        StretchDIBits = 81,
        ExtCreateFontIndirectW = 82,
        ExtTextOutA = 83,
        ExtTextOutW = 84,
        PolyBezier16 = 85,
        Polygon16 = 86,
        PolyLine16 = 87,
        PolyBezierTo16 = 88,
        PolyLineTo16 = 89,
        PolyPolyGon16 = 91,
        CreateDIBPatternBrushPT = 94,
        ExtCreatePen = 95,
        AlphaBlend = 114,
    }

    /// <summary>EMF+ record types (the records carried in EMF comments).</summary>
    internal enum EmfPlusRecordType : short
    {
        EmfPlusObject = 0x4008,
        EmfPlusClear = 0x4009,
        EmfPlusScaleWorldTransform = 0x402E,
    }

    /// <summary>EMF+ object types (bits 8-14 of an object record's flags).</summary>
    internal enum EmfPlusObjectType
    {
        ObjectTypeInvalid = 0,
        ObjectTypeBrush = 1,
        ObjectTypePen = 2,
        ObjectTypePath = 3,
        ObjectTypeRegion = 4,
        ObjectTypeImage = 5,
        ObjectTypeFont = 6,
        ObjectTypeStringFormat = 7,
        ObjectTypeImageAttributes = 8,
        ObjectTypeCustomLineCap = 9,
    }

    /// <summary>EMF+ image data types; the metafile kinds after Metafile name the metafile's own formats.</summary>
    internal enum EmfPlusImageDataType : uint
    {
        ImageDataTypeUnknown = 0,
        ImageDataTypeBitmap = 1,
        ImageDataTypeMetafile = 2,
        ImageDataTypeMetafile_WMF = 3,
        ImageDataTypeMetafile_EMF = 4,
        ImageDataTypeMetafile_EMFPlus = 5,
        ImageDataTypeMetafile_EMF_Earlier = 6,
    }

    /// <summary>EMF+ metafile data types of an embedded metafile image.</summary>
    internal enum EmfPlusMetafileDataType : uint
    {
        MetafileDataTypeWmf = 1,
        MetafileDataTypeWmfPlaceable = 2,
        MetafileDataTypeEmf = 3,
        MetafileDataTypeEmfPlusOnly = 4,
        MetafileDataTypeEmfPlusDual = 5,
    }

    /// <summary>EMF+ graphics versions (low 12 bits of the version field).</summary>
    internal enum EmfPlusGraphicsVersion
    {
        GraphicsVersion1 = 1,
        GraphicsVersion1_1 = 2,
    }

    /// <summary>How a DIB's colour table is read (iUsage).</summary>
    internal enum DibColorTableType
    {
        RgbColors = 0,
        PalColors = 1,
        PalIndices = 2,
    }

    /// <summary>Ternary raster operations of the bit-block transfer records.</summary>
    internal enum GdiRasterOperation : uint
    {
        Blackness = 0x00000042,
        PatInvert = 0x005A0049,
        SrcCopy = 0x00CC0020,
        PatCopy = 0x00F00021,
        Whiteness = 0x00FF0062,
    }

    /// <summary>Binary raster operations (SetROP2).</summary>
    internal enum ROP2
    {
        Black = 1,
        NotMergePen = 2,
        MaskNotPen = 3,
        NotCopyPen = 4,
        MaskPenNot = 5,
        Not = 6,
        XorPen = 7,
        NotMaskPen = 8,
        MaskPen = 9,
        NotXorPen = 10,
        NOP = 11,
        MergeNotPen = 12,
        CopyPen = 13,
        MergePenNot = 14,
        MergePen = 15,
        White = 16,
    }

    /// <summary>Mapping modes (SetMapMode).</summary>
    internal enum MapMode
    {
        Text = 1,
        LoMetric = 2,
        HiMetric = 3,
        LoEnglish = 4,
        HiEnglish = 5,
        Twips = 6,
        Isotropic = 7,
        AnIsotropic = 8,
    }

    /// <summary>Text alignment flags (SetTextAlign).</summary>
    [Flags]
    internal enum GdiTextAlign
    {
        TA_TOP = 0,
        TA_LEFT = 0,
        TA_UPDATECP = 1,
        TA_RIGHT = 2,
        TA_CENTER = 6,
        TA_BOTTOM = 8,
        TA_BASELINE = 24,
        TA_RTLREADING = 256,
    }

    /// <summary>Background mix modes (SetBkMode).</summary>
    internal enum GdiBackgroundFillMode
    {
        Transparent = 1,
        Opaque = 2,
    }

    /// <summary>Polygon fill modes (SetPolyFillMode).</summary>
    internal enum GdiPolyFillMode
    {
        Alternate = 1,
        Winding = 2,
    }

    /// <summary>Pen style, end cap, join and type bits of a logical pen.</summary>
    [Flags]
    internal enum Win32PenStyles
    {
        TypeCosmetic = 0,
        StyleDash = 1,
        StyleDot = 2,
        StyleDashDot = 3,
        StyleDashDotDot = 4,
        StyleNull = 5,
        StyleInsideFrame = 6,
        StyleUserStyle = 7,
        StyleAlternate = 8,
        StyleMask = 0x0000000F,
        EndCapSquare = 0x00000100,
        EndCapFlat = 0x00000200,
        JoinBevel = 0x00001000,
        JoinMiter = 0x00002000,
        TypeGeometric = 0x00010000,
        TypeMask = 0x000F0000,
    }

    /// <summary>Brush styles of a logical brush.</summary>
    internal enum Win32BrushStyle
    {
        Solid = 0,
        Null = 1,
        Hatched = 2,
        Pattern = 3,
        Indexed = 4,
        DibPattern = 5,
        DibPatternPt = 6,
        Pattern8x8 = 7,
        DibPattern8x8 = 8,
        MonoPattern = 9,
    }

    /// <summary>Hatch styles of a hatched logical brush.</summary>
    internal enum Win32HatchStyle
    {
        Horizontal = 0,
        Vertical = 1,
        FDiagonal = 2,
        BDiagonal = 3,
        Cross = 4,
        DiagCross = 5,
    }

    /// <summary>How a clip path combines with the current clip (SelectClipPath).</summary>
    internal enum ClippingMode
    {
        And = 1,
        Or = 2,
        Xor = 3,
        Diff = 4,
        Copy = 5,
    }

    /// <summary>How a region combines with the current clip (ExtSelectClipRgn).</summary>
    internal enum RgnCombineMode
    {
        RGN_AND = 1,
        RGN_OR = 2,
        RGN_XOR = 3,
        RGN_DIFF = 4,
        RGN_COPY = 5,
    }

    /// <summary>Kinds of GDI comment; a private comment carries the application's own data.</summary>
    internal enum EmrCommentIdentifier
    {
        EMR_COMMENT_EMFSPOOL = 0x00000000,
        EMR_COMMENT_EMFPLUS = 0x2B464D45,
        EMR_COMMENT_PUBLIC = 0x43494447,
        EMR_COMMENT_PRIVATE = -1,
    }

    /// <summary>One polygon of a poly-polygon record.</summary>
    internal sealed class GdiPolygon
    {
        public GdiPolygon(PointF[] points)
        {
            Points = points;
        }

        public PointF[] Points { get; }
    }

    /// <summary>A logical pen (LOGPEN) as a CreatePen record stores it.</summary>
    internal struct LogPen
    {
        public Win32PenStyles style;
        public int width_x;
        public int width_y;
        public int color;

        public static LogPen Read(BinaryReader reader)
        {
            LogPen pen;
            pen.style = (Win32PenStyles)reader.ReadInt32();
            pen.width_x = reader.ReadInt32();
            pen.width_y = reader.ReadInt32();
            pen.color = reader.ReadInt32();
            return pen;
        }

        /// <summary>A pen of the logical pen's colour, width and dash style.</summary>
        public Pen CreateNetPen()
        {
            var pen = new Pen(ColorTranslator.FromWin32(color), width_x);
            switch (style & Win32PenStyles.StyleMask)
            {
                case Win32PenStyles.StyleDash: pen.DashStyle = DashStyle.Dash; break;
                case Win32PenStyles.StyleDot: pen.DashStyle = DashStyle.Dot; break;
                case Win32PenStyles.StyleDashDot: pen.DashStyle = DashStyle.DashDot; break;
                case Win32PenStyles.StyleDashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
            }
            return pen;
        }
    }

    /// <summary>An extended logical pen (LOGPEN32 of an ExtCreatePen record), without its style entries.</summary>
    internal struct ExtLogPen
    {
        public Win32PenStyles penStyle;
        public int width;
        public Win32BrushStyle brushStyle;
        public int color;
        public int hatch;
        public int[] styleEntries;

        public static ExtLogPen Read(BinaryReader reader)
        {
            ExtLogPen pen;
            pen.penStyle = (Win32PenStyles)reader.ReadInt32();
            pen.width = reader.ReadInt32();
            pen.brushStyle = (Win32BrushStyle)reader.ReadInt32();
            pen.color = reader.ReadInt32();
            pen.hatch = reader.ReadInt32();
            int count = reader.ReadInt32();
            pen.styleEntries = new int[Math.Max(0, count)];
            for (int i = 0; i < pen.styleEntries.Length; i++)
                pen.styleEntries[i] = reader.ReadInt32();
            return pen;
        }
    }

    /// <summary>A logical font (LOGFONTW).</summary>
    internal struct LogFont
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
        public char[] lfFaceName;
    }

    /// <summary>
    /// The font of an ExtCreateFontIndirectW record: a LOGFONTW; the full name, style and script
    /// that may follow it are skipped by the record by its size.
    /// </summary>
    internal struct ExtLogFont
    {
        public LogFont elfLogFont;

        public static ExtLogFont Read(BinaryReader reader)
        {
            var lf = new LogFont
            {
                lfHeight = reader.ReadInt32(),
                lfWidth = reader.ReadInt32(),
                lfEscapement = reader.ReadInt32(),
                lfOrientation = reader.ReadInt32(),
                lfWeight = reader.ReadInt32(),
                lfItalic = reader.ReadByte(),
                lfUnderline = reader.ReadByte(),
                lfStrikeOut = reader.ReadByte(),
                lfCharSet = reader.ReadByte(),
                lfOutPrecision = reader.ReadByte(),
                lfClipPrecision = reader.ReadByte(),
                lfQuality = reader.ReadByte(),
                lfPitchAndFamily = reader.ReadByte(),
                lfFaceName = reader.ReadChars(32),
            };
            return new ExtLogFont { elfLogFont = lf };
        }

        /// <summary>
        /// The font in logical units. A negative height is the character height, a positive one the
        /// cell height; both are taken as the em size. A WordPad document's fonts are measured in
        /// device pixels (its text records carry their own scale).
        /// </summary>
        public Font ToFont(bool wordpad)
        {
            string faceName = new string(elfLogFont.lfFaceName).Split('\0')[0].Trim();
            var style = FontStyle.Regular;
            if (elfLogFont.lfWeight >= 600) style |= FontStyle.Bold;
            if (elfLogFont.lfItalic != 0) style |= FontStyle.Italic;
            if (elfLogFont.lfUnderline != 0) style |= FontStyle.Underline;
            if (elfLogFont.lfStrikeOut != 0) style |= FontStyle.Strikeout;
            float size = Math.Abs(elfLogFont.lfHeight);
            if (size == 0) size = 12;
            return new Font(string.IsNullOrEmpty(faceName) ? FontFamily.GenericSansSerif.Name : faceName, size, style,
                wordpad ? GraphicsUnit.Pixel : GraphicsUnit.World, elfLogFont.lfCharSet);
        }
    }
}
