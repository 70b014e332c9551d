/*
 * Loads a compound file, or starts an empty one, and serves as the top-level storage by delegating
 * each IStorage call to its root Directory. Loading runs in a fixed order. ReadHeader sets the
 * sector sizes, ReadFat gathers the FAT and mini FAT that later chain walks index, and
 * ReadDirectories reads the directory sector chain, validates the tree and builds the Directory
 * objects, whose root fills MiniStream. A missing file yields a fresh empty document under that
 * name. Close writes through DocumentWriter unless readOnly is set, and Dispose releases the mini
 * stream and root.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;

namespace GrapeCity.CompoundDocument.Managed
{
    internal class Document : IStorage, IDisposable
    {
        /// <summary>
        /// Bytes per sector, 1 &lt;&lt; SectorShift; e.g. a shift of 9 gives 512.
        /// </summary>
        internal int sectorSize;
        /// <summary>
        /// Next-sector table: fat[n] is the sector that follows n in its chain.
        /// </summary>
        uint [] fat;
        internal int miniSectorSize;
        uint[] miniFat;
        System.IO.Stream miniStream;
        Header header;
        internal Directory Root;
        /// <summary>
        /// When true, Close skips writing the document back.
        /// </summary>
        public bool readOnly;
        
        bool disposed;
        string fileName = string.Empty;

        /// <summary>
        /// In-memory empty document with a default Header and a root named "Root Entry".
        /// </summary>
        public Document()
        {
            header = new Header();
            sectorSize = 1 << header.SectorShift;
            Root = new Directory("Root Entry", null, this);
            Root.IsRoot = true;
        }

        public Document(string fileName)
        {
            try
            {
                using (FileStream f = new FileStream(fileName, FileMode.Open))
                {
                    using (BinaryReader br = new BinaryReader(f))
                    {
                        this.fileName = fileName;
                        // Placeholder root so Root is set before loading; ReadDirectories replaces
                        // it.
                        Root = new Directory("Root Entry", null, this);
                        // ReadFat needs the sector size and header from ReadHeader, and
                        // ReadDirectories needs the FAT, so this order is required.
                        ReadHeader(br);
                        ReadFat(br);
                        ReadDirectories(br);
                        f.Close();
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // FileMode.Open throws FileNotFoundException for a missing file; that case becomes
                // a new empty document that keeps the name in FileName.
                this.fileName = fileName;
                this.header = new Header();
                this.sectorSize = 1 << this.header.SectorShift;
                this.miniSectorSize = 1 << this.header.MiniSectorShift;
                this.Root = new Directory("Root Entry", null, this);
                Root.IsRoot = true;
            }

        }
        public Document(System.IO.Stream inputStream)
        {
            // Stream input is always read-only, so Close never writes back; disposing the
            // BinaryReader also closes the input stream.
            readOnly = true;
            try
            {
                using (BinaryReader br = new BinaryReader(inputStream))
                {
                    Root = new Directory("Root Entry", null, this);
                    ReadHeader(br);
                    ReadFat(br);
                    ReadDirectories(br);
                    inputStream.Close();
                }
            }
            catch (FileNotFoundException)
            {
                this.header = new Header();
                this.sectorSize = 1 << this.header.SectorShift;
                this.miniSectorSize = 1 << this.header.MiniSectorShift;
                this.Root = new Directory("Root Entry", null, this);
                Root.IsRoot = true;
            }

        }
        public Document(string fileName, bool readOnly)
        {
            this.readOnly = readOnly;
            try
            {
                // The file is opened for read access whatever readOnly says; readOnly only decides
                // whether Close writes.
                using (FileStream f = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (BinaryReader br = new BinaryReader(f))
                    {
                        this.fileName = fileName;
                        Root = new Directory("Root Entry", null, this);
                        ReadHeader(br);
                        ReadFat(br);
                        ReadDirectories(br);
                        f.Close();
                    }
                }
            }
            catch (FileNotFoundException)
            {
                this.fileName = fileName;
                this.header = new Header();
                this.sectorSize = 1 << this.header.SectorShift;
                this.miniSectorSize = 1 << this.header.MiniSectorShift;
                this.Root = new Directory("Root Entry", null, this);
                Root.IsRoot = true;
            }

        }

        /// <summary>
        /// Created lazily as a MemoryStream; the root Directory fills it while loading.
        /// </summary>
        public System.IO.Stream MiniStream
        {
            get
            {
                if (miniStream == null)
                    miniStream = new MemoryStream();
                return miniStream;
            }
        }

        /// <summary>
        /// The FAT comes from up to 109 sector numbers in the header, then from the DIFAT chain;
        /// each FAT sector adds sectorSize / 4 entries, e.g. 128 for 512-byte sectors.
        /// </summary>
        private void ReadFat(BinaryReader br)
        {
            ArrayList fatList = new ArrayList();
            uint sect;
            FatSectors sectors = Header.FatSectors;

            for (uint c = 0; c < 109; c++)
            {
                // A uint.MaxValue slot ends the header's list of FAT sectors.
                if (sectors[c] == uint.MaxValue)
                    break;
                br.BaseStream.Position = sectorSize * (1 + sectors[c]);
                for (int d = 0; d < sectorSize / 4; d++)
                {
                    uint item = br.ReadUInt32();
                    fatList.Add(item);
                }
            }

            if (header.DifatSector != 0xFFFFFFFF)
            {
                uint difatSector = header.DifatSector;
                // Allows at most one step per sector of the file plus one, so a DIFAT chain that
                // loops throws instead of running forever.
                long remainingDifat = br.BaseStream.Length / sectorSize + 1;
                while (difatSector != 0xFFFFFFFF && difatSector != 0xFFFFFFFE)
                {
                    if (remainingDifat-- <= 0)
                        throw new InvalidDataException("Invalid sector chain in compound document.");
                    long pos = sectorSize * (1 + difatSector);
                    // Each DIFAT sector holds sectorSize / 4 - 1 FAT sector numbers, e.g. 127 for
                    // 512 bytes; its last four bytes link to the next DIFAT sector.
                    for (int d = 0; d < sectorSize/4 - 1; d++)
                    {

                        // pos is saved and restored because reading a FAT sector moves the stream
                        // away from the DIFAT entries.
                        br.BaseStream.Position = pos;
                        sect = br.ReadUInt32();
                        pos = br.BaseStream.Position;
                        // An unused DIFAT slot is skipped.
                        if (sect == 0xFFFFFFFF)
                            continue;

                        br.BaseStream.Position = sectorSize * (1 + sect);
                        for (int c = 0; c < sectorSize/4; c++)
                        {
                            uint item = br.ReadUInt32();
                            fatList.Add(item);
                        }
                    }
                    // pos now points at the last uint of the DIFAT sector, which gives the next
                    // DIFAT sector.
                    br.BaseStream.Position = pos;
                    difatSector = br.ReadUInt32();

                }
            }
            fat = (uint [])fatList.ToArray(typeof(uint));

            ArrayList miniFatList = new ArrayList();
            if (header.MiniFatSector != 0xFFFFFFFF)
            {
                uint miniFatSector = header.MiniFatSector;
                // The mini FAT chain is followed through the FAT just gathered, with each sector
                // number checked against its size and the walk capped at one step per entry.
                int remainingMiniFat = fatList.Count;
                while (miniFatSector != 0xFFFFFFFE && miniFatSector != 0xFFFFFFFF)
                {
                    if (miniFatSector >= fatList.Count || remainingMiniFat-- <= 0)
                        throw new InvalidDataException("Invalid sector chain in compound document.");
                    br.BaseStream.Position = sectorSize * (1 + miniFatSector);
                    for (int c = 0; c < sectorSize/4; c++)
                    {
                        miniFatList.Add(br.ReadUInt32());
                    }
                    miniFatSector = (uint)fatList[(int)miniFatSector];
                }
            }
            miniFat = (uint[])miniFatList.ToArray(typeof(uint));

        }
        public uint[] Fat
        {
            get {return fat;}
        }

        public uint[] MiniFat
        {
            get {return miniFat;}
        }

        /// <summary>
        /// Each directory sector holds sectorSize / 128 records, e.g. 4 for 512-byte sectors; the
        /// chain is followed through the FAT and capped at its length.
        /// </summary>
        private void ReadDirectories(BinaryReader br)
        {
            ArrayList directoyList = new ArrayList();

            uint dirSector = Header.DirSector;
            // One unmanaged buffer is reused for every record and freed in finally, even if
            // parsing throws.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(header));
            try
            {
                int remaining = fat.Length;
                while (dirSector != 0xFFFFFFFE)
                {
                    if (dirSector >= fat.Length || remaining-- <= 0)
                        throw new InvalidDataException("Invalid sector chain in compound document.");
                    br.BaseStream.Position = sectorSize*(1+dirSector);
                    for (int d = 0; d < sectorSize/128; d++)
                    {
                        Marshal.Copy(br.ReadBytes(128), 0, p, 128);
                        directoyList.Add(Marshal.PtrToStructure(p, typeof(DirectoryHeader)));
                    }
                    dirSector = fat[dirSector];
                }
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }

            DirectoryHeader [] h = (DirectoryHeader[])directoyList.ToArray(typeof(DirectoryHeader));

            // Entry 0 is the root, so at least one record is required.
            if (h.Length == 0)
                throw new InvalidDataException("Compound document has no directory entries.");
            // Validation comes before building, so the recursive Directory constructors never meet
            // a shared or cyclic entry.
            ValidateDirectoryTree(h);

            // Replaces the placeholder root with the tree built from entry 0, which has no parent.
            Root = new Directory(h[0], h, null, this, br);

        }

        /// <summary>
        /// Walks depth-first from entry 0 with an explicit stack. Streams follow only their sibling
        /// links, and links to entries that are neither storage nor stream are ignored. A storage
        /// or stream reached twice throws, ruling out cycles and shared subtrees; e.g. entry 0 with
        /// child 1 and entry 1 with right link 1 reaches entry 1 twice.
        /// </summary>
        private static void ValidateDirectoryTree(DirectoryHeader[] h)
        {
            bool[] visited = new bool[h.Length];
            Stack pending = new Stack();
            visited[0] = true;
            pending.Push(0u);
            while (pending.Count > 0)
            {
                DirectoryHeader entry = h[(uint)pending.Pop()];
                uint[] links = entry.Type == EntryType.Stream
                    ? new uint[] { entry.LeftEntry, entry.RightEntry }
                    : new uint[] { entry.Child, entry.LeftEntry, entry.RightEntry };
                foreach (uint link in links)
                {
                    if (link == uint.MaxValue)
                        continue;
                    if (link >= h.Length)
                        throw new InvalidDataException("Invalid directory entry index in compound document.");
                    EntryType type = h[link].Type;
                    if (type != EntryType.Storage && type != EntryType.Stream)
                        continue;
                    if (visited[link])
                        throw new InvalidDataException("Directory entry referenced more than once in compound document.");
                    visited[link] = true;
                    pending.Push(link);
                }
            }
        }


        /// <summary>
        /// Unmarshals the first 512 bytes into Header and derives both sizes from their shifts,
        /// e.g. a mini shift of 6 gives 64-byte mini sectors.
        /// </summary>
        private void ReadHeader(BinaryReader br)
        {
            byte[] headerBytes = br.ReadBytes(512);
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Header)));
            Marshal.Copy(headerBytes, 0, p, 512);
            header = (Header)Marshal.PtrToStructure(p, typeof(Header));
            Marshal.FreeHGlobal(p);

            sectorSize = 1 << header.SectorShift;
            miniSectorSize = 1 << header.MiniSectorShift;

        }

        private Header Header
        {
            get {return header;}
        }

        #region IStorage Members

        /// <summary>
        /// Top-level names live in the root's child list, so every IStorage call is forwarded to
        /// Root.
        /// </summary>
        public System.IO.Stream CreateStream(string name)
        {
            return Root.CreateStream(name);
        }

        public System.IO.Stream OpenStream(string name)
        {
            return Root.OpenStream(name);
        }

        public System.IO.Stream OpenStream(string name, bool readOnly)
        {
            return Root.OpenStream(name, readOnly);
        }


        public IStorage CreateStorage(string name)
        {
            return Root.CreateStorage(name);
        }

        public IStorage OpenStorage(string name)
        {
            return Root.OpenStorage(name);
        }

        public IStorage OpenStorage(string name, bool readOnly)
        {
            return Root.OpenStorage(name, readOnly);
        }

        public string[] GetStreams()
        {
            return Root.GetStreams();
        }

        public string[] GetStorages()
        {
            return Root.GetStorages();
        }
        #endregion

        internal string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        #region IStorage Members

        /// <summary>
        /// Writes the document back unless it was opened read-only.
        /// </summary>
        public void Close()
        {
            if (!this.readOnly)
                DocumentWriter.Write(this);
        }

        public void WriteToStream(System.IO.Stream stream)
        {
            DocumentWriter.WriteToStream(this, stream);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The disposed flag makes repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                if (miniStream != null)
                    miniStream.Dispose();

                if (Root != null)
                    Root.Dispose();

                disposed = true;
            }
        }

        #endregion

    }
}
