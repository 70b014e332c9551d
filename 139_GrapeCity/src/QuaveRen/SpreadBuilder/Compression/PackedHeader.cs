/*
 * Packed 14-byte header: two uint values, then three ushort flags, with no padding between them.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1 )]
    internal struct PackedHeader
    {
        internal uint PrimaryValue;
        internal uint SecondaryValue;
        internal ushort FirstFlag;
        internal ushort SecondFlag;
        internal ushort ThirdFlag;

    }
}
