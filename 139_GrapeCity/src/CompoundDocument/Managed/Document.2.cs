/*
 * Maps the 512-byte compound file header onto a class with explicit byte offsets, so that
 * marshalling it gives the exact on-disk bytes. The field initializers give a version 3 header
 * with 512-byte sectors and one FAT sector. FatSectors gives the 109 FAT-location slots in the
 * header one zero-based index, even though they are split across Fat0 and the Fat1_109 array.
 */
using System.Runtime.InteropServices;
namespace GrapeCity.CompoundDocument.Managed
{
    /// <summary>
    /// The offsets must not overlap. Fat1_109 runs from 80 to 80 + 108 * 4 = 512, so the marshalled
    /// size is exactly one header.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal class Header
    {
        [FieldOffset(34)]
        public ushort Reserved;
        [FieldOffset(36)]
        public uint Reserved1;
        [FieldOffset(40)]
        public uint NumOfSectInDir;
        [FieldOffset(48)]
        public uint DirSector;
        [FieldOffset(52)]
        public uint Signature;
        [FieldOffset(64)]
        public uint NumberOfMiniFatSectors;
        [FieldOffset(72)]
        public uint NumberOfSectsInDifat;
        [FieldOffset(76)]
        public uint Fat0;

        /// <summary>
        /// Each read returns a new view over this same header, so writes through the view change
        /// Fat0 and Fat1_109 directly.
        /// </summary>
        public FatSectors FatSectors
        {
            get
            {
                return new FatSectors(this);
            }
        }

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108, ArraySubType = UnmanagedType.U4)]
        [FieldOffset(80)]
        public uint[] Fat1_109 = new uint[108];

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Sig0 = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ClsId = new byte[16];

        [FieldOffset(24)]
        public ushort MinorVersion = 62;

        [FieldOffset(26)]
        public ushort DllVersion = 3;

        /// <summary>
        /// 0xFFFE is the little-endian byte order mark that the compound file format requires.
        /// </summary>
        [FieldOffset(28)]
        public ushort byteOrder = 0xFFFE;

        [FieldOffset(30)]
        public ushort SectorShift = 9;

        [FieldOffset(32)]
        public ushort MiniSectorShift = 6;

        [FieldOffset(44)]
        public uint NumberOfSectsInFat = 1;

        [FieldOffset(56)]
        public uint MiniSectorCutOff = 4096;

        /// <summary>
        /// 0xFFFFFFFE is the end-of-chain value that the stream reader's loops stop at. Here it
        /// means there is no mini FAT and no DIFAT yet.
        /// </summary>
        [FieldOffset(60)]
        public uint MiniFatSector = 0xFFFFFFFE;


        [FieldOffset(68)]
        public uint DifatSector = 0xFFFFFFFE;


    }
    /// <summary>
    /// Helper structure for easily managing the first 109 FAT sectors.
    /// </summary>
    internal class FatSectors
    {
        private readonly Header header;

        public FatSectors(Header header)
        {
            this.header = header;
        }

        /// <summary>
        /// The uint overload only casts to int, so both overloads use the same slot mapping.
        /// </summary>
        public uint this[uint index]
        {
            get => this[(int)index];
            set => this[(int)index] = value;
        }

        /// <summary>
        /// Index 0 is Fat0, and indices 1 to 108 map to Fat1_109[index - 1]. Any index above 108
        /// overruns the array.
        /// </summary>
        public uint this[int index]
        {
            get
            {
                if (index == 0) return header.Fat0;
                return header.Fat1_109[index - 1];
            }
            set
            {
                if (index == 0) { header.Fat0 = value; return; }
                header.Fat1_109[index - 1] = value;
            }
        }
    }
}
