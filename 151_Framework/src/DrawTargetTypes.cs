using System;

/// <summary>Raster operation codes a drawing target copies and fills with (wingdi.h SRCCOPY).</summary>
internal enum RasterOp
{
    SourceCopy = 0x00CC0020,
}

/// <summary>The direction arcs and rectangles are drawn in (AD_*).</summary>
internal enum ArcDirection
{
    CounterClockwise = 1,
    Clockwise = 2,
}

/// <summary>Whether a device context takes world transforms (GM_*).</summary>
internal enum GraphicsMode
{
    Compatible = 1,
    Advanced = 2,
}

/// <summary>Mapping modes (MM_*).</summary>
internal enum MappingMode2
{
    Text = 1,
    Anisotropic = 8,
}

/// <summary>Text alignment flags (TA_*); Default is TA_LEFT | TA_TOP.</summary>
[Flags]
internal enum TextAlignment2
{
    Default = 0,
}

/// <summary>Background mix modes of text and hatches (TRANSPARENT, OPAQUE).</summary>
internal enum TextBackgroundMode
{
    Transparent = 1,
    Opaque = 2,
}

/// <summary>Page units, in the order of System.Drawing.GraphicsUnit that they are cast from.</summary>
internal enum PageUnitKind
{
    World = 0,
    Display = 1,
    Pixel = 2,
    Point = 3,
    Inch = 4,
    Document = 5,
    Millimeter = 6,
}

/// <summary>DrawText format flags (DT_*).</summary>
[Flags]
internal enum TextFormatFlags2
{
    Default = 0x00000000,
    HorizontalCenter = 0x00000001,
    Right = 0x00000002,
    VerticalCenter = 0x00000004,
    Bottom = 0x00000008,
    WordBreak = 0x00000010,
    SingleLine = 0x00000020,
    ExpandTabs = 0x00000040,
    TabStop = 0x00000080,
    NoClipping = 0x00000100,
    Calculatectangle = 0x00000400,
    NoPrefix = 0x00000800,
    TextBoxControl = 0x00002000,
    PathEllipsis = 0x00004000,
    EndEllipsis = 0x00008000,
    RightToLeft = 0x00020000,
    WordEllipsis = 0x00040000,
    HidePrefix = 0x00100000,
}

/// <summary>A device context state saved by SaveDC, handed back to RestoreDC.</summary>
internal sealed class SavedState
{
    public SavedState(int state)
    {
        State = state;
    }

    public int State { get; }
}

/// <summary>How a window scroll invalidates what it uncovers (ScrollWindowEx SW_* flags).</summary>
[Flags]
internal enum ScrollInvalidationHint
{
    ScrollOperation = 0x0001,
    TrackNonCommonInvalidation = 0x0002,
    NullDevice = 0x0004,
}
