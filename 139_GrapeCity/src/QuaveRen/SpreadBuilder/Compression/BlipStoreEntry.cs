/*
 * Packed sequential record of two blip types, a uid byte array, tag, size, reference count,
 * offset, usage, a name length and two trailing bytes, with Pack = 1 leaving no padding between
 * fields.
 */
using System.Runtime.InteropServices;
using GrapeCity.SpreadBuilder.Imaging;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BlipStoreEntry
    {
        /// <summary>
        /// Platform (Windows) format
        /// </summary>
        public MSOBLIPTYPE btWin32;

        public MSOBLIPTYPE btMacOS;
        /// <summary>
        /// uid (128bit)
        /// </summary>

        public byte[] rgbUid;

        public short tag;

        public uint size;

        public uint cRef;

        public int foDelay;

        public MSOBLIPUSAGE usage;

        public byte cbName;

        public byte unused2;
        public byte unused3;

        /// <summary>
        /// The record length is written as a literal 0x24, that is 36 bytes, not computed from the
        /// fields, so it must be kept in step by hand if fields change.
        /// </summary>
        public const int SizeOf = 0x24;
    }
}
