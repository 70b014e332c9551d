/*
 * Packed anchor of four corners, each an int row or column then a short offset, 24 bytes with no
 * padding.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ClientAnchor
    {
        public int colL;
        public short LeftOffset;
        public int TopRow;
        public short TopOffset;
        public int colR;
        public short RightOffset;
        public int BottomRow;
        public short BottomOffset;
    };
}
