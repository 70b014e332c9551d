/*
 * Declares option values for the bar code symbologies: symbol sizes and versions, encoding and
 * compaction modes, error levels, masks, and the internal message position and unit. Several enums
 * give explicit numbers that differ from declaration order or start above zero. Code that stores,
 * casts or compares these values depends on the numbers, not on the order.
 */
namespace GrapeCity.QuaveRen.BarCodes
{
    public enum DataMatrixEcc000_140SymbolSize
    {
        /// <summary>
        /// Auto is the only negative member, and each fixed size has the value (side - 9) / 2, so
        /// Square25 is (25 - 9) / 2 = 8.
        /// </summary>
        Auto = -1,
        Square9 = 0,
        Square11 = 1,
        Square13 = 2,
        Square15 = 3,
        Square17 = 4,
        Square19 = 5,
        Square21 = 6,
        Square23 = 7,
        Square25 = 8,
        Square27 = 9,
        Square29 = 10,
        Square31 = 11,
        Square33 = 12,
        Square35 = 13,
        Square37 = 14,
        Square39 = 15,
        Square41 = 16,
        Square43 = 17,
        Square45 = 18,
        Square47 = 19,
        Square49 = 20
    }

    public enum DataMatrixEcc200EncodingMode
    {
        Auto = -1,
        ASCII = 0,
        C40 = 1,
        Text = 2,
        X12 = 3,
        EDIFACT = 4,
        Base256 = 5
    }

    public enum DataMatrixEcc200SymbolSize
    {
        /// <summary>
        /// The two automatic choices are the only negative members. Squares take 0 to 23 and the
        /// six rectangular sizes take 24 to 29. The side step grows after Square26, so no formula
        /// turns a value into a side.
        /// </summary>
        SquareAuto = -2,
        RectangularAuto = -1,
        Square10 = 0,
        Square12 = 1,
        Square14 = 2,
        Square16 = 3,
        Square18 = 4,
        Square20 = 5,
        Square22 = 6,
        Square24 = 7,
        Square26 = 8,
        Square32 = 9,
        Square36 = 10,
        Square40 = 11,
        Square44 = 12,
        Square48 = 13,
        Square52 = 14,
        Square64 = 15,
        Square72 = 16,
        Square80 = 17,
        Square88 = 18,
        Square96 = 19,
        Square104 = 20,
        Square120 = 21,
        Square132 = 22,
        Square144 = 23,
        Rectangular8x18 = 24,
        Rectangular8x32 = 25,
        Rectangular12x26 = 26,
        Rectangular12x36 = 27,
        Rectangular16x36 = 28,
        Rectangular16x48 = 29
    }

    public enum DataMatrixEccMode
    {
        ECC000,
        ECC050,
        ECC080,
        ECC100,
        ECC140,
        ECC200
    }

    public enum Direction
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    }

    public enum GS1CompositeType
    {
        None = 0,
        CCA = 1,
        /// <summary>
        /// CCB is still a valid value, but these two attributes hide it from IntelliSense and from
        /// property grids.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        CCB = 2
    }

    public enum MaxiCodeMode
    {
        /// <summary>
        /// Values start at 2, so default(MaxiCodeMode) is 0, which names no member.
        /// </summary>
        Mode2 = 2,
        Mode3 = 3,
        Mode4 = 4,
        Mode5 = 5,
        Mode6 = 6
    }

    internal enum MessagePos
    {
        Default,
        Center,
        Left,
        Right,
        Even
    }

    public enum MicroPDF417SymbolCompactionMode
    {
        Auto,
        TextCompactionMode,
        NumericCompactionMode,
        ByteCompactionMode
    }

    public enum MicroPDF417SymbolVersion
    {
        /// <summary>
        /// The two automatic choices are 0 and 1, and the fixed versions follow from 2 in the order
        /// listed.
        /// </summary>
        ColumnPriorAuto,
        RowPriorAuto,
        Version1X11,
        Version1X14,
        Version1X17,
        Version1X20,
        Version1X24,
        Version1X28,
        Version2X8,
        Version2X11,
        Version2X14,
        Version2X17,
        Version2X20,
        Version2X23,
        Version2X26,
        Version3X6,
        Version3X8,
        Version3X10,
        Version3X12,
        Version3X15,
        Version3X20,
        Version3X26,
        Version3X32,
        Version3X38,
        Version3X44,
        Version4X4,
        Version4X6,
        Version4X8,
        Version4X10,
        Version4X12,
        Version4X15,
        Version4X20,
        Version4X26,
        Version4X32,
        Version4X38,
        Version4X44
    }

    public enum MicroQRCodeErrorLevel
    {
        None = -1,
        L = 1,
        M = 0,
        Q = 3
    }

    public enum MicroQRCodeMask
    {
        Auto = -1,
        Mask00 = 0,
        Mask01 = 1,
        Mask10 = 2,
        Mask11 = 3
    }

    public enum MicroQRVersion
    {
        Auto = -1,
        M1 = 1,
        M2 = 2,
        M3 = 3,
        M4 = 4
    }

    public enum PDF417Type
    {
        Normal,
        Simple
    }

    public enum QRCodeErrorLevel
    {
        /// <summary>
        /// Numbers do not follow the listed order: M is 0, L 1, H 2 and Q 3. MicroQRCodeErrorLevel
        /// uses the same numbers for its L, M and Q.
        /// </summary>
        L = 1,
        M = 0,
        Q = 3,
        H = 2
    }

    public enum QRCodeMask
    {
        Auto = -1,
        /// <summary>
        /// Each value equals its name's digits read as binary, so Mask101 is 5; MicroQRCodeMask
        /// does the same with two digits.
        /// </summary>
        Mask000 = 0,
        Mask001 = 1,
        Mask010 = 2,
        Mask011 = 3,
        Mask100 = 4,
        Mask101 = 5,
        Mask110 = 6,
        Mask111 = 7
    }

    public enum QRCodeModel
    {
        Model1 = 1,
        Model2 = 2
    }

    internal enum Unit
    {
        /// <summary>
        /// Units start at 1, so default(Unit) is 0 and matches no member.
        /// </summary>
        MilliMetric = 1,
        Inch = 2,
        Point = 3,
        Twips = 4,
        Pixel = 5
    }
}
