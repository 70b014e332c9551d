/*
 * Packed four-byte record: a two-byte indexXF followed by two single-byte fields.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct CellStyleEntry
    {
        public ushort indexXF; // 2
        public byte builtInStyleNo; // 1
        public byte level; // 1
    }
}
