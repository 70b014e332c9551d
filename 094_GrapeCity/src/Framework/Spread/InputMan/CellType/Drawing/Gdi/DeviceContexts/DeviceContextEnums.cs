using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts
{
    /// <summary>Raster operation codes (ternary ROPs) given to BitBlt and PatBlt.</summary>
    internal enum RasterOperationCode
    {
        /// <summary>SRCCOPY</summary>
        SourceCopy = 0x00CC0020,
        /// <summary>PATCOPY</summary>
        PatCopy = 0x00F00021,
        /// <summary>DPa: destination AND pattern.</summary>
        PatAnd = 0x00A000C9,
        /// <summary>DPo: destination OR pattern.</summary>
        PatOr = 0x00FA0089,
    }

    /// <summary>Mapping modes (MM_*).</summary>
    internal enum MappingMode
    {
        Text = 1,
        Anisotropic = 8,
    }

    /// <summary>Polygon fill modes (ALTERNATE, WINDING).</summary>
    internal enum PolyFillMode
    {
        Alternate = 1,
        Winding = 2,
    }

    /// <summary>Text alignment flags (TA_*).</summary>
    [Flags]
    internal enum TextAlignment
    {
        Left = 0,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    /// <summary>DrawText format flags (DT_*).</summary>
    [Flags]
    internal enum TextFormat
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
        NoClip = 0x00000100,
        NoPrefix = 0x00000800,
        EditControl = 0x00002000,
        PathEllipsis = 0x00004000,
        EndEllipsis = 0x00008000,
        RightToLeft = 0x00020000,
        WordEllipsis = 0x00040000,
        NoFullWidthCharacterBreak = 0x00080000,
        HidePrefix = 0x00100000,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    /// <summary>How CombineRgn joins two regions (RGN_*).</summary>
    internal enum RegionCombineMode
    {
        And = 1,
        Or = 2,
        Xor = 3,
        Diff = 4,
        Copy = 5,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Platform
{
    /// <summary>Brush styles of LOGBRUSH (BS_*).</summary>
    internal static class PInvoke
    {
        public const int BS_NULL = 1;
    }
}
