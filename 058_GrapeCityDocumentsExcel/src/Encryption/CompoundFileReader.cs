/*
 * Parses a compound file from a stream into a CompoundFileContext. Read takes the 512-byte header
 * and cuts the rest of the file into sectors, extends the list of FAT sectors from any DIFAT chain
 * and joins those sectors into the FAT. It then follows FAT chains for the directory and the mini
 * FAT, loads the mini stream held by the root entry, fills in each stream's bytes and finally
 * links the entries into a parent/child tree. Each step reads tables the earlier ones built, so
 * the order inside Read matters. Chain walks check sector indices and step counts and throw
 * FileFormatException on a bad or looping chain.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    internal class CompoundFileReader
    {
        private Stream inputStream;

        public CompoundFileReader(Stream stream)
        {
            bool flag = stream == null;
            if (flag)
            {
                throw new ArgumentNullException();
            }

            InputStream = stream;
        }

        public Stream InputStream
        {
            get
            {
                return this.inputStream;
            }

            private set
            {
                this.inputStream = value;
            }
        }

        /// <summary>
        /// Cache for FindStream: filled by its first call and reused afterwards, so later changes
        /// to the input stream are not seen. Read on its own leaves it unset.
        /// </summary>
        private CompoundFileContext readContext;

        /// <summary>
        /// The stream entry of the given name directly under the root storage (names compared without case, as
        /// MS-CFB compares them), or null when there is none. The whole file is read on the first call.
        /// </summary>
        public DirectoryEntry FindStream(string name)
        {
            if (this.readContext == null)
            {
                var context = new CompoundFileContext();
                // From the start of the file wherever the caller left the stream, as CompoundFileDocument.Load reads it.
                this.InputStream.Seek(0L, SeekOrigin.Begin);
                this.Read(context);
                this.readContext = context;
            }
            foreach (DirectoryEntry child in this.readContext.RootEntry.Children)
            {
                if (child.EntryType == DirectoryEntryType.StreamObject && string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>The data of the named stream directly under the root storage, or null when there is none.</summary>
        public Stream OpenStream(string name)
        {
            DirectoryEntry entry = this.FindStream(name);
            return entry == null ? null : this.GetStreamEnumerator(entry);
        }

        /// <summary>The data of a stream entry FindStream gave, read from its start.</summary>
        public CompoundStreamEnumerator GetStreamEnumerator(DirectoryEntry entry)
        {
            return new CompoundStreamEnumerator(entry);
        }

        /// <summary>
        /// Callers pass a fresh context; Read fills Header, Sectors, Fat, MiniFat, MiniSectors and
        /// RootEntry. An empty directory throws FileFormatException because entries[0] is taken as
        /// the root below.
        /// </summary>
        public void Read(CompoundFileContext context)
        {
            // leaveOpen is true, so disposing the BinaryReader leaves the caller's stream open;
            // everything after this block works on the in-memory sectors.
            using (BinaryReader binaryReader = new BinaryReader(this.InputStream, Encoding.Unicode, true))
            {
                this.ReadHeader(binaryReader, context);
                context.MiniFat = new List<int>();
                this.ReadSectors(binaryReader, context);
            }

            // Only a positive first DIFAT sector is followed; zero and negative values are treated
            // as no DIFAT chain, leaving the header's slots as the whole list.
            bool flag = context.Header.FirstDifatSector > 0;
            if (flag)
            {
                this.ReadDifatSectors(context);
            }

            context.Fat = this.ReadFat(context.Sectors, context);
            List<DirectoryEntry> list = this.ReadDirectoryEntries(context.Sectors, context);
            bool flag2 = list.Count == 0;
            if (flag2)
            {
                throw new FileFormatException();
            }
            this.ReadMiniStream(list, context);
            this.ReadStreamData(context, list);
            CompoundFileReader.BuildTree(context, list);
        }

        /// <summary>
        /// entries[0] becomes the root, and RebuildLinks turns the Child, Left and Right indices of
        /// the flat list into Parent and Children references.
        /// </summary>
        private static void BuildTree(CompoundFileContext context, List<DirectoryEntry> entries)
        {
            DirectoryEntry root = entries[0];
            context.RootEntry = root;
            RedBlackTree.RebuildLinks<DirectoryEntry>(root, entries);
        }

        /// <summary>
        /// Entries whose Data is already set (the root, filled by ReadMiniStream) and entries of
        /// size 0 are skipped. A size below MiniStreamCutoff is read from mini sectors through the
        /// mini FAT, anything else from regular sectors through the FAT: with a cutoff of 4096, a
        /// 4095-byte stream comes from the mini stream and a 4096-byte one does not.
        /// </summary>
        private void ReadStreamData(CompoundFileContext context, List<DirectoryEntry> entries)
        {
            foreach (DirectoryEntry entry in entries)
            {
                bool flag = entry.Data == null && entry.Size > 0L;
                if (flag)
                {
                    bool flag2 = entry.Size < context.Header.MiniStreamCutoff;
                    if (flag2)
                    {
                        entry.Data = this.ReadChain(entry.StartSector, entry.Size, context.MiniFat, context.MiniSectors);
                    }
                    else
                    {
                        entry.Data = this.ReadChain(entry.StartSector, entry.Size, context.Fat, context.Sectors);
                    }
                }
            }
        }

        /// <summary>
        /// The root entry's chain in the regular FAT holds the mini stream, where small streams are
        /// stored. It must be split into MiniSectors before ReadStreamData looks small streams up
        /// there, and it needs Fat to be built already.
        /// </summary>
        private void ReadMiniStream(List<DirectoryEntry> entries, CompoundFileContext context)
        {
            context.MiniFat = this.ReadMiniFat(context.Sectors, context);
            entries[0].Data = this.ReadChain(entries[0].StartSector, entries[0].Size, context.Fat, context.Sectors);
            this.SplitMiniSectors(entries[0].Data, context);
        }

        /// <summary>
        /// The last piece can be short: a 200-byte mini stream with 64-byte mini sectors gives
        /// pieces of 64, 64, 64 and 8 bytes.
        /// </summary>
        private void SplitMiniSectors(byte[] miniStream, CompoundFileContext context)
        {
            MemoryStream memoryStream = new MemoryStream(miniStream);
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            context.MiniSectors = new List<byte[]>();
            while (memoryStream.Position < memoryStream.Length)
            {
                byte[] value = binaryReader.ReadBytes(context.MiniSectorSize);
                context.MiniSectors.Add(value);
            }
        }

        /// <summary>
        /// Follows the chain from startSector through allocationTable, copying whole sectors and
        /// only the needed prefix of the last one. For length 1300 and 512-byte sectors: 512, then
        /// 1024 bytes after two sectors, then 1300 - 1024 = 276 bytes of the third. A length of 0
        /// returns an empty array without touching any sector.
        /// </summary>
        private byte[] ReadChain(int startSector, long length, List<int> allocationTable, List<byte[]> sectors)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            int bytesRead = 0;
            int steps = 0;
            for (int sector = startSector; (long)bytesRead < length; sector = allocationTable[sector])
            {
                // Checking against the smaller count keeps both sectors[sector] and
                // allocationTable[sector] in range. A chain can visit at most as many sectors as
                // exist, so a longer walk means a loop and throws.
                CompoundFileReader.CheckSectorIndex(sector, Math.Min(sectors.Count, allocationTable.Count));
                CompoundFileReader.CheckStepCount(++steps, sectors.Count);
                int end = bytesRead + sectors[sector].Length;
                bool flag = length > (long)end;
                if (flag)
                {
                    byte[] array = sectors[sector];
                    binaryWriter.Write(array);
                    bytesRead += array.Length;
                }
                else
                {
                    int remaining = (int)length - bytesRead;
                    binaryWriter.Write(sectors[sector], 0, remaining);
                    bytesRead += remaining;
                }
            }

            binaryWriter.Flush();
            return memoryStream.ToArray();
        }

        /// <summary>
        /// The mini FAT is a FAT chain from FirstMiniFatSector up to the -2 terminator. Each sector
        /// adds SectorSize / 4 entries, 128 for 512-byte sectors.
        /// </summary>
        private List<int> ReadMiniFat(List<byte[]> sectors, CompoundFileContext context)
        {
            List<int> list = new List<int>();
            int steps = 0;
            for (int sector = context.Header.FirstMiniFatSector; sector != -2; sector = context.Fat[sector])
            {
                CompoundFileReader.CheckSectorIndex(sector, Math.Min(sectors.Count, context.Fat.Count));
                CompoundFileReader.CheckStepCount(++steps, sectors.Count);
                MemoryStream memoryStream = new MemoryStream(sectors[sector]);
                BinaryReader binaryReader = new BinaryReader(memoryStream);
                while (memoryStream.Position < context.SectorSize)
                {
                    int value = binaryReader.ReadInt32();
                    list.Add(value);
                }
            }

            return list;
        }

        /// <summary>
        /// The FAT is the contents of the sectors named in DifatSectors, in that order, each read
        /// as SectorSize / 4 Int32 values; entry n gives the sector after sector n in its chain.
        /// </summary>
        private List<int> ReadFat(List<byte[]> sectors, CompoundFileContext context)
        {
            List<int> list = new List<int>();
            foreach (int sector in context.Header.DifatSectors)
            {
                CompoundFileReader.CheckSectorIndex(sector, sectors.Count);
                MemoryStream memoryStream = new MemoryStream(sectors[sector]);
                BinaryReader binaryReader = new BinaryReader(memoryStream);
                while (memoryStream.Position < context.SectorSize)
                {
                    int value = binaryReader.ReadInt32();
                    list.Add(value);
                }
            }

            return list;
        }

        /// <summary>
        /// Walks the directory chain through the FAT from FirstDirectorySector until -2, collecting
        /// every entry of every sector in file order, so list positions match the indices held in
        /// Child, Left and Right.
        /// </summary>
        private List<DirectoryEntry> ReadDirectoryEntries(List<byte[]> sectors, CompoundFileContext context)
        {
            List<DirectoryEntry> list = new List<DirectoryEntry>();
            int steps = 0;
            for (int sector = context.Header.FirstDirectorySector; sector != -2; sector = context.Fat[sector])
            {
                CompoundFileReader.CheckSectorIndex(sector, Math.Min(sectors.Count, context.Fat.Count));
                CompoundFileReader.CheckStepCount(++steps, sectors.Count);
                this.ReadDirectorySector(sectors, sector, list);
            }

            return list;
        }

        private void ReadDirectorySector(List<byte[]> sectors, int sector, List<DirectoryEntry> entries)
        {
            MemoryStream memoryStream = new MemoryStream(sectors[sector]);
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            while (memoryStream.Position < memoryStream.Length)
            {
                DirectoryEntry entry = new DirectoryEntry();
                entry.Read(binaryReader);
                // Unused slots (type Empty) are kept so that the positions of the remaining
                // entries match the indices RebuildLinks uses.
                entries.Add(entry);
            }
        }

        /// <summary>
        /// Walks the DIFAT chain from FirstDifatSector, appending further FAT sector numbers to
        /// Header.DifatSectors after the header's own. In each sector every Int32 except the last
        /// is a candidate; the last is taken as the next DIFAT sector, and the walk stops when that
        /// is zero or negative. With 512-byte sectors, that is 127 candidates and one link per
        /// sector.
        /// </summary>
        private void ReadDifatSectors(CompoundFileContext context)
        {
            int sector;
            int next;
            int steps = 0;
            for (sector = context.Header.FirstDifatSector; sector > 0; sector = next)
            {
                CompoundFileReader.CheckSectorIndex(sector, context.Sectors.Count);
                CompoundFileReader.CheckStepCount(++steps, context.Sectors.Count);
                next = -1;
                MemoryStream memoryStream = new MemoryStream(context.Sectors[sector]);
                BinaryReader binaryReader = new BinaryReader(memoryStream);
                while (memoryStream.Position < context.SectorSize)
                {
                    // A value is added one read late, so the final value of a sector is never
                    // added; only positive values are kept.
                    bool flag = next > 0;
                    if (flag)
                    {
                        context.Header.DifatSectors.Add(next);
                    }

                    next = binaryReader.ReadInt32();
                }
            }
        }

        private void ReadSectors(BinaryReader reader, CompoundFileContext context)
        {
            context.Sectors = new List<byte[]>();
            Stream baseStream = reader.BaseStream;
            List<byte[]> sectors = context.Sectors;
            // A trailing partial sector is read short. The 512-byte header was consumed first and
            // the rest of a larger header sector is skipped, so list index 0 is file sector 0.
            bool flag = context.SectorSize > 512;
            if (flag)
            {
                reader.ReadBytes(context.SectorSize - 512);
            }

            while (baseStream.Position < baseStream.Length)
            {
                sectors.Add(reader.ReadBytes(context.SectorSize));
            }
        }

        /// <summary>
        /// Reads the header fields in file order, 76 bytes in all (8 + 16 + 5 × 2 + 6 + 9 × 4),
        /// then the 109 header DIFAT slots of 4 bytes each, ending at byte 512. The signature is
        /// checked as soon as it is read, so any other stream fails before further fields are read.
        /// </summary>
        private void ReadHeader(BinaryReader reader, CompoundFileContext context)
        {
            CompoundFileHeader header = new CompoundFileHeader();
            context.Header = header;
            byte[] array = reader.ReadBytes(8);
            header.Signature = array;
            this.CheckSignature(array);
            header.Clsid = reader.ReadBytes(16);
            header.MinorVersion = reader.ReadInt16();
            header.MajorVersion = reader.ReadInt16();
            header.ByteOrder = reader.ReadInt16();
            header.SectorShift = reader.ReadInt16();
            header.MiniSectorShift = reader.ReadInt16();
            header.Reserved = reader.ReadBytes(6);
            header.DirectorySectorCount = reader.ReadInt32();
            header.FatSectorCount = reader.ReadInt32();
            header.FirstDirectorySector = reader.ReadInt32();
            header.TransactionSignature = reader.ReadInt32();
            header.MiniStreamCutoff = reader.ReadInt32();
            header.FirstMiniFatSector = reader.ReadInt32();
            header.MiniFatSectorCount = reader.ReadInt32();
            header.FirstDifatSector = reader.ReadInt32();
            header.DifatSectorCount = reader.ReadInt32();
            header.DifatSectors = new List<int>();
            // Negative slots are dropped; the kept numbers stay in slot order, which ReadFat
            // relies on.
            for (int i = 0; i < 109; i++)
            {
                int sector = reader.ReadInt32();
                bool flag = sector >= 0;
                if (flag)
                {
                    header.DifatSectors.Add(sector);
                }
            }

            CompoundFileReader.CheckShift(header.SectorShift);
            CompoundFileReader.CheckShift(header.MiniSectorShift);
            context.SectorSize = 1 << header.SectorShift;
            context.MiniSectorSize = 1 << header.MiniSectorShift;
        }

        /// <summary>
        /// Limits sector and mini sector sizes to between 1 &lt;&lt; 2 = 4 and 1 &lt;&lt; 30 bytes,
        /// so the shifts below neither overflow int nor give a size smaller than one Int32.
        /// </summary>
        private static void CheckShift(int shift)
        {
            bool flag = shift < 2 || shift > 30;
            if (flag)
            {
                throw new FileFormatException();
            }
        }

        private static void CheckSectorIndex(int sector, int count)
        {
            bool flag = sector < 0 || sector >= count;
            if (flag)
            {
                throw new FileFormatException();
            }
        }

        /// <summary>
        /// steps counts the sectors visited in one chain; passing the number of sectors in the file
        /// means the chain repeats.
        /// </summary>
        private static void CheckStepCount(int steps, int sectorCount)
        {
            bool flag = steps > sectorCount;
            if (flag)
            {
                throw new FileFormatException();
            }
        }

        /// <summary>
        /// Compares the 8 header bytes with CompoundFileContext.HeaderSignature byte by byte.
        /// </summary>
        private void CheckSignature(byte[] signature)
        {
            bool flag = !CompoundFileContext.HeaderSignature.SequenceEqual(signature);
            if (flag)
            {
                throw new FileFormatException();
            }
        }
    }
}
