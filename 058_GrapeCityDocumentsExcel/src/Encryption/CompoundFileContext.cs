namespace GrapeCity.Documents.Excel.Encryption
{
    using System.Collections.Generic;

    /// <summary>
    /// The state shared by CompoundFileReader and CompoundFileWriter: the header, the sector size
    /// it gives, the sectors and allocation tables read, and the root of the directory tree.
    /// </summary>
    internal class CompoundFileContext
    {
        /// <summary>
        /// The eight bytes every compound file starts with.
        /// </summary>
        public static readonly byte[] HeaderSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        public CompoundFileHeader Header { get; set; }

        public int SectorSize { get; set; }

        public int MiniSectorSize { get; set; }

        public List<byte[]> Sectors { get; set; }

        public List<byte[]> MiniSectors { get; set; }

        public List<int> Fat { get; set; }

        public List<int> MiniFat { get; set; }

        public DirectoryEntry RootEntry { get; set; }

        /// <summary>
        /// A version 3 file with 512-byte sectors and 64-byte mini sectors, laid out as the writer
        /// expects: sector 0 is the first FAT sector, sector 1 the first directory sector and
        /// sector 2 the first mini FAT sector. The root entry has no children yet.
        /// </summary>
        public static CompoundFileContext CreateDefault()
        {
            CompoundFileHeader header = new CompoundFileHeader();
            header.Signature = (byte[])HeaderSignature.Clone();
            header.Clsid = new byte[16];
            header.MinorVersion = 0x3E;
            header.MajorVersion = 3;
            header.ByteOrder = unchecked((short)0xFFFE);
            header.SectorShift = 9;
            header.MiniSectorShift = 6;
            header.Reserved = new byte[6];
            header.DirectorySectorCount = 0;
            header.FatSectorCount = 1;
            header.FirstDirectorySector = 1;
            header.TransactionSignature = 0;
            header.MiniStreamCutoff = 4096;
            header.FirstMiniFatSector = 2;
            header.MiniFatSectorCount = 1;
            header.FirstDifatSector = (int)CfbSectorMarker.EndOfChain;
            header.DifatSectorCount = 0;
            header.DifatSectors = new List<int>();
            CompoundFileContext context = new CompoundFileContext();
            context.Header = header;
            context.SectorSize = 1 << header.SectorShift;
            context.MiniSectorSize = 1 << header.MiniSectorShift;
            DirectoryEntry root = new DirectoryEntry();
            root.Name = "Root Entry";
            root.EntryType = DirectoryEntryType.RootStorageObject;
            root.Data = new byte[0];
            context.RootEntry = root;
            return context;
        }
    }

    /// <summary>
    /// The fields of the 512-byte compound file header, in file order. DifatSectors holds the FAT
    /// sector numbers from the header's 109 slots and from any DIFAT sectors.
    /// </summary>
    internal class CompoundFileHeader
    {
        public byte[] Signature { get; set; }

        public byte[] Clsid { get; set; }

        public short MinorVersion { get; set; }

        public short MajorVersion { get; set; }

        public short ByteOrder { get; set; }

        public short SectorShift { get; set; }

        public short MiniSectorShift { get; set; }

        public byte[] Reserved { get; set; }

        public int DirectorySectorCount { get; set; }

        public int FatSectorCount { get; set; }

        public int FirstDirectorySector { get; set; }

        public int TransactionSignature { get; set; }

        public int MiniStreamCutoff { get; set; }

        public int FirstMiniFatSector { get; set; }

        public int MiniFatSectorCount { get; set; }

        public int FirstDifatSector { get; set; }

        public int DifatSectorCount { get; set; }

        public List<int> DifatSectors { get; set; }
    }
}
