/*
 * Holds a compound file in field-by-field form: the header values, the FAT and mini FAT chains,
 * raw sector bytes, the resolved sector sizes and the root directory record. A reader fills an
 * empty instance when a file is opened. For a save, CreateAndInitialize builds the starting state:
 * a root record named "Root Entry" and a version 3 header with 512-byte sectors and 64-byte mini
 * sectors.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.CompoundDocument.DorviNix
{
    internal class CompoundFileHeaderData
    {
        public byte[] HeaderSignature { get; set; }
        public byte[] HeaderClsId { get; set; }
        public Int16 MinorVersion { get; set; }
        public Int16 MajorVersion { get; set; }
        public Int16 ByteOrder { get; set; }
        public Int16 SectorShift { get; set; }
        public Int16 MiniSectorShift { get; set; }
        public byte[] Reserved { get; set; }
        public Int32 NumberOfDirectorySectors { get; set; }
        public Int32 NumberOfFatSectors { get; set; }
        public Int32 FirstDirectorySectorLocation { get; set; }
        public Int32 TransactionSignatureNumber { get; set; }
        public Int32 MiniStreamCutoffSize { get; set; }
        public Int32 FirstMiniFatSectorLocation { get; set; }
        public Int32 NumberOfMiniFatSectors { get; set; }
        public Int32 FirstDiFatSectorLocation { get; set; }
        public Int32 NumberOfDiFatSectors { get; set; }
        public List<Int32> DiFatSectors { get; set; }
    }

    internal class CompoundFileData
    {

        /// <summary>
        /// Mini sectors are 64 bytes; full sectors are 512 bytes in version 3 files and 4096 bytes
        /// in version 4.
        /// </summary>
        public const Int32 MiniFatSectorSize = 64;
        public const Int32 FatSectorSizeV3 = 512;
        public const Int32 FatSectorSizeV4 = 4096;

        public CompoundFileHeaderData Header { get; set; }
        public List<Int32> FatSectors { get; set; }
        public List<Int32> MiniFatSectors { get; set; }
        public List<byte[]> FatSectorsRaw { get; set; }
        public List<byte[]> MiniSectorsRaw { get; set; }
        public Int32 SectorSize { get; set; }
        public Int32 MiniSectorSize { get; set; }
        public CompoundStorageRecord RootItem { get; set; }

        /// <summary>
        /// These are the same eight bytes that Header.Sig0 in the managed writer starts with.
        /// </summary>
        public static readonly byte[] DefaultHeaderSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        public static CompoundFileData CreateAndInitialize()
        {
            CompoundFileData result = new CompoundFileData();

            result.RootItem = new CompoundStorageRecord()
            {
                Name = "Root Entry",
                ObjectType = FatObjectType.RootStorageObject
            };

            var header = new CompoundFileHeaderData();
            result.Header = header;
            header.HeaderSignature = DefaultHeaderSignature;
            header.HeaderClsId = new Byte[16] { 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00, 00 };
            // The version must agree with SectorShift below: major version 3 goes with shift 9,
            // which gives 512-byte sectors.
            header.MinorVersion = 0x3E;
            header.MajorVersion = 0x3;
            header.ByteOrder = unchecked((Int16)0xFFFE);
            header.SectorShift = 0x9;
            header.MiniSectorShift = 0x6;
            header.Reserved = new Byte[6] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            header.FirstDirectorySectorLocation = 0x1;
            // FatSectorSizeV4 is used here only for its value, 4096, which becomes the mini stream
            // cutoff.
            header.MiniStreamCutoffSize = FatSectorSizeV4;
            header.FirstMiniFatSectorLocation = 0x2;
            header.FirstDiFatSectorLocation = unchecked((Int32)0xFFFFFFFE);
            // Fields not set here keep their defaults: zero counts, and null DiFatSectors and
            // sector lists.
            header.NumberOfFatSectors = 1;

            // The sizes come from the shifts, so changing a shift changes a size: 1 << 9 = 512 and
            // 1 << 6 = 64.
            result.SectorSize = 1 << result.Header.SectorShift;
            result.MiniSectorSize = 1 << result.Header.MiniSectorShift;


            return result;
        }
    }
}
