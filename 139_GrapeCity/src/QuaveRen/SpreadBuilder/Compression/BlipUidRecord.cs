/*
 * Packed pair of a uid byte array and one tag byte, with SizeOf fixed at 17.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BlipUidRecord
    {
        public byte[] m_rgbUid;
        public byte m_bTag;
        public const int SizeOf = 17;
    }
}
