/*
 * Named integer and byte values for a GDI-style drawing layer. The first namespace covers pen,
 * font, brush, text-layout and transform options, and the second covers device-context settings
 * such as mapping, background, fill and raster modes. No code runs here, so the numbers themselves
 * are what callers store and compare. Types marked [Flags] combine by bitwise OR, and where
 * members share a value, bit tests and name lookups need care.
 */
using System;

namespace C1.Framework.Drawing.Gdi
{
    /// <summary>
    /// Zero is the one member that is not a bit count; every other member equals the bit count it
    /// names, e.g. Bits24TrueColors is 24.
    /// </summary>
    internal enum BitsPerPixel : int
    {
        SpecifiedByFormat = 0,
        Bits1Monochrome = 1,
        Bits4Colors16 = 4,
        Bits8Colors256 = 8,
        Bits16TrueColors = 16,
        Bits24TrueColors = 24,
        Bits32TrueColors = 32,
    }

    [Serializable]
    internal enum DashCap : int
    {
        Round = 0,
        Flat = 1,
        Square = 2,
    }

    /// <summary>
    /// No member is 0, so default(DashStyle) is a value with no name.
    /// </summary>
    [Serializable]
    internal enum DashStyle : int
    {
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
    }

    /// <summary>
    /// Mask (15) covers the low bits that hold the 0 to 2 clipping choice, and the higher members
    /// are single bits. For example, Stroke | Embedded is 2 | 128 = 130, and 130 &amp; Mask gives
    /// back 2. DefaultDisable and DefaultOverride are the same bit (64).
    /// </summary>
    [Flags]
    internal enum FontClipPrecision : byte
    {
        Default = 0,
        Character = 1,
        Stroke = 2,
        Mask = 15,
        LeftHandAngles = 16,
        TrueTypeAlways = 32,
        DefaultDisable = 64,
        DefaultOverride = 64,
        Embedded = 128,
    }

    /// <summary>
    /// These values are multiples of 16, so they use only the upper four bits of the byte. A
    /// FontPitch value (0 to 2) fits in the low bits, e.g. Swiss | Variable is 32 | 2 = 34.
    /// </summary>
    internal enum FontFamily : byte
    {
        Default = 0,
        Roman = 16,
        Swiss = 32,
        Modern = 48,
        Script = 64,
        Decorative = 80,
    }

    internal struct FontMetric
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

    internal enum FontOutPrecision : byte
    {
        Default = 0,
        String = 1,
        Character = 2,
        Stroke = 3,
        TrueType = 4,
        Device = 5,
        Raster = 6,
        TrueTypeOnly = 7,
        OutLine = 8,
        ScreenOutLine = 9,
        PostScriptOnly = 10,
    }

    internal enum FontPitch : byte
    {
        Default = 0,
        Fixed = 1,
        Variable = 2,
    }

    internal enum FontQuality : byte
    {
        Default = 0,
        Draft = 1,
        Proof = 2,
        Nonantialiased = 3,
        Antialiased = 4,
        ClearType = 5,
        ClearTypeNatural = 6,
    }

    /// <summary>
    /// These are constants rather than an enum, so any int such as 450 is accepted. Aliases like
    /// Normal and Regular, or Bold-scale pairs, share one value.
    /// </summary>
    internal static class FontWeight
    {
        public const int Default = 0;
        public const int Thin = 100;
        public const int ExtraLight = 200;
        public const int UltraLight = 200;
        public const int Light = 300;
        public const int Normal = 400;
        public const int Regular = 400;
        public const int Medium = 500;
        public const int SemiBold = 600;
        public const int DemiBold = 600;
        public const int Bold = 700;
        public const int ExtraBold = 800;
        public const int UltraBold = 800;
        public const int Heavy = 900;
        public const int Black = 900;
    }

    [Flags]
    internal enum GradientDirection : int
    {
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
    }

    internal enum GraphicsUnit : int
    {
        Complex = -1,
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimeter = 6,
    }

    internal enum HatchStyle : int
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        Cross = 4,
        DiagonalCross = 5,
    }

    internal enum HotkeyPrefix : int
    {
        None = 0,
        Show = 1,
        Hide = 2,
    }

    [Serializable]
    internal enum LineJoin : int
    {
        Bevel = 0,
        Miter = 1,
        Round = 2,
    }

    /// <summary>
    /// Center is 0, so a default or unset value means centred. System.Drawing.StringAlignment
    /// numbers these Near 0, Center 1, Far 2, so convert between the two by name, not by cast.
    /// </summary>
    internal enum StringAlignment : int
    {
        Center = 0,
        Far = 1,
        Near = 2,
    }

    [Flags]
    internal enum StringFormatFlags : int
    {
        Nothing = 0,
        LineLimit = 256,
        MultiLine = 512,
        NoWrap = 1024,
        WordWrap = 2048,
        RightToLeft = 4096,
        Vertical = 8192,
        NoClip = 16384,
        ExpandTabs = 32768,
    }

    internal enum StringTrimming : int
    {
        None = 0,
        Character = 1,
        Word = 2,
        EllipsisCharacter = 3,
        EllipsisWord = 4,
        EllipsisPath = 5,
    }

    internal enum TabUnit : int
    {
        Pixel = 0,
        Character = 1,
    }

    internal enum TransformOrder : int
    {
        Append = 0,
        Prepend = 1,
    }
}

namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    /// <summary>
    /// This enum starts at 1, as do CircumDirection, GraphicsMode, MappingMode and PolyFillMode, so
    /// zero is not a named member of any of them.
    /// </summary>
    internal enum BackgroundMode : int
    {
        Transparent = 1,
        Opaque = 2,
    }

    internal enum CircumDirection : int
    {
        Counterclockwise = 1,
        Clockwise = 2,
    }

    internal enum GraphicsMode : int
    {
        Compatible = 1,
        Advance = 2,
    }

    internal enum MappingMode : int
    {
        Anisotropic = 8,
        Isotropic = 7,
        Twips = 6,
        HiEnglish = 5,
        LoEnglish = 4,
        HiMetric = 3,
        LoMetric = 2,
        Text = 1,
    }

    internal enum PolyFillMode : int
    {
        Alternate = 1,
        Winding = 2,
    }

    /// <summary>
    /// These are fixed codes used whole, not combined. Invert and DestinationInvert share 5570569,
    /// so that number maps back to only one name.
    /// </summary>
    internal enum RasterOperationCode : int
    {
        Invert = 5570569,
        Blackness = 66,
        Whiteness = 16711778,
        SourceCopy = 13369376,
        SourcePaint = 15597702,
        SourceAnd = 8913094,
        SourceInvert = 6684742,
        SourceErase = 4457256,
        NotSourceCopy = 3342344,
        NotSourceErase = 1114278,
        MergeCopy = 12583114,
        MergePaint = 12255782,
        PatCopy = 15728673,
        PatPaint = 16452105,
        PatInvert = 5898313,
        PatAnd = 10485961,
        PatOr = 16384137,
        DestinationInvert = 5570569,
    }

    /// <summary>
    /// Left and Top are both 0, Center (6) contains the Right bit (2), and Baseline (24) contains
    /// the Bottom bit (8). As a result, value &amp; Right is non-zero for Center too, so compare
    /// masked parts instead, e.g. (value &amp; Center) == Right.
    /// </summary>
    [Flags]
    internal enum TextAlignment : int
    {
        Left = 0,
        Right = 2,
        Center = 6,
        Top = 0,
        Bottom = 8,
        Baseline = 24,
    }

    /// <summary>
    /// Default, Top and Left are all 0, so HasFlag on any of them is always true. The other members
    /// are single bits, e.g. SingleLine | VerticalCenter | EndEllipsis is 32 + 4 + 32768 = 32804.
    /// </summary>
    [Flags]
    internal enum TextFormat : int
    {
        Default = 0,
        Top = 0,
        VerticalCenter = 4,
        Bottom = 8,
        Left = 0,
        HorizontalCenter = 1,
        Right = 2,
        EndEllipsis = 32768,
        WordEllipsis = 262144,
        PathEllipsis = 16384,
        NoPrefix = 2048,
        HidePrefix = 1048576,
        PrefixOnly = 2097152,
        NoClip = 256,
        ExternalLeading = 512,
        EditControl = 8192,
        RightToLeft = 131072,
        SingleLine = 32,
        WordBreak = 16,
        NoFullWidthCharacterBreak = 524288,
        ExpandTabs = 64,
        TabStop = 128,
    }
}
