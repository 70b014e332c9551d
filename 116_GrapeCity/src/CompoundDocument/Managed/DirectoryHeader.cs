using System;
using System.Runtime.InteropServices;

namespace GrapeCity.CompoundDocument.Managed
{
    [StructLayout(LayoutKind.Explicit)]
    internal class DirectoryHeader
    {
        /// <summary>
        /// 64 bytes. The Element name in Unicode, padded with zeros to fill this field
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.U1),
        FieldOffset(0)]
        public byte[] Name;

        /// <summary>
        /// 2 bytes. Length of the Directory Entry Name (max 64), in bytes; includes the terminating zero character
        /// </summary>
        [FieldOffset(64)]
        public ushort NameLength;
        /// <summary>
        /// 1 byte. Type of the directory entry (storage, stream, or property)
        /// </summary>
        [FieldOffset(66)]
        public EntryType Type;
        /// <summary>
        /// 1 byte. Color of the directory entry (red and black) (for balancing)
        /// </summary>
        [FieldOffset(67)]
        public DirColor Color = DirColor.Black;
        /// <summary>
        /// 4 bytes. SID of the left child node of the entry in the directory tree
        /// </summary>
        [FieldOffset(68)]
        public uint LeftEntry = uint.MaxValue;
        /// <summary>
        /// 4 bytes. SID of the right child node of the SID in the directory tree
        /// </summary>
        [FieldOffset(72)]
        public uint RightEntry = uint.MaxValue;
        /// <summary>
        /// 4 bytes. SID of the root node of the entry's children in the directory tree
        /// </summary>
        [FieldOffset(76)]
        public uint Child = uint.MaxValue;
        /// <summary>
        /// 16 bytes (storage only). Unique identificator (ClsID) (only valid for storage). 
        /// If a storage is not the root storage and the field contains all zeros, the CLSID 
        /// of the storage is assumed to be CLSID_NULL (consisting entirely of zeros).
        /// </summary>
        [FieldOffset(80)]
        public Guid ClsId;
        /// <summary>
        /// 4 bytes (storage only). State flags of the storage.
        /// </summary>
        [FieldOffset(96)]
        public uint flags;
        /// <summary>
        /// 8 bytes (storage only). Creation time
        /// </summary>
        [FieldOffset(100)]
        public ulong time1;
        /// <summary>
        /// 8 bytes (storage only). Modified time
        /// </summary>
        [FieldOffset(108)]
        public ulong time2;
        /// <summary>
        /// 4 bytes. The first Sector number (SID) of the directory entry's data
        /// </summary>
        [FieldOffset(116)]
        public uint StartingSector;
        /// <summary>
        /// 8 bytes (stream only). Total data length, in bytes
        /// </summary>
        [FieldOffset(120)]
        public uint SizeLow;
        [FieldOffset(124)]
        public uint SizeHigh;
    }
}
