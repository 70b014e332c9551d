/*
 * Packed record of view options, top row, left column, gridline colour, two zoom values and a
 * reserved short, laid out in order with no padding.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Window2Record
    {
        internal GrapeCity.SpreadBuilder.Window2Flags Options;
        internal ushort TopRow;
        internal ushort LeftColumn;
        internal short GridlineColor;
        internal ushort PageBreakZoom;
        internal ushort NormalZoom;
        internal short Reserved;
    }
}
