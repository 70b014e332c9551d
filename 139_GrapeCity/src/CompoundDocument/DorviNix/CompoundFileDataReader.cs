/*
 * Parses a compound file from a stream into a CompoundFileData object in a fixed order, where each
 * step fills fields the next one needs. The header is read and checked, and the rest of the stream
 * is cut into raw sectors. Extra DIFAT sectors, if any, extend the list of FAT sector numbers, and
 * the FAT is built from that list. The directory, mini FAT and mini stream are then read by
 * following FAT chains, and each record's stream is rebuilt from the regular or the mini chain.
 * Finally the records are linked into a tree under the first one.
 */
namespace GrapeCity.CompoundDocument.DorviNix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Reads data in Microsoft Office Compound File format.
    /// </summary>
    internal class CompoundFileDataReader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundFileDataReader"/> class.
        /// </summary>
        /// <param name="stream">
        /// Compund file stream.
        /// </param>
        public CompoundFileDataReader(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException();
            }

            this.BaseStream = stream;
        }

        /// <summary>
        /// Gets base stream.
        /// </summary>
        public Stream BaseStream { get; private set; }

        /// <summary>
        /// Loads compound file data.
        /// </summary>
        /// <param name="data">
        /// Compund file data.
        /// </param>
        public void Read(CompoundFileData data)
        {
            List<CompoundStorageRecord> records;
            // leaveOpen is true, so disposing this reader after the header and sector split does
            // not close BaseStream.
            using (var br = new BinaryReader(this.BaseStream, Encoding.Unicode, true))
            {
                // ReadHeader must come first because it sets SectorSize, which LoadSectors uses to
                // cut the stream.
                this.ReadHeader(br, data);
                data.MiniFatSectors = new List<int>();
                this.LoadSectors(br, data);
            }

            // FAT sector numbers beyond the header's 109 slots exist only when the DIFAT start is
            // positive; they are appended to Header.DiFatSectors before ReadFat uses that list.
            if (data.Header.FirstDiFatSectorLocation > 0)
            {
                this.LoadDiFatSectors(data);
            }

            // The FAT is built before any chain is walked, because the directory, mini FAT and
            // stream readers all follow FatSectors.
            data.FatSectors = this.ReadFat(data.FatSectorsRaw, data);
            records = this.ReadDirectories(data.FatSectorsRaw, data);

            this.LoadMinSectors(records, data);

            this.LoadFiles(data, records);

            BuildStorageItemsTree(data, records);
        }

        private static void BuildStorageItemsTree(CompoundFileData data, List<CompoundStorageRecord> allRecords)
        {
            CompoundStorageRecord root = allRecords[0]; // this is root item
            data.RootItem = root;

            // this convert linear table to red-black tree
            RedBlackTreeHelper.AddRange(root, allRecords);
        }

        /// <summary>
        /// Fills Stream for each record that has data and no stream yet; the root's stream was
        /// already set by LoadMinSectors, so it is skipped.
        /// </summary>
        private void LoadFiles(CompoundFileData data, List<CompoundStorageRecord> dirs)
        {
            foreach (CompoundStorageRecord record in dirs)
            {
                if (record.Stream == null && record.StreamSize > 0)
                {
                    // Sizes below the header cutoff live in the mini stream, so
                    // StartingSectorLocation is then a mini sector index; with a cutoff of 4096, a
                    // 100-byte stream comes from 64-byte mini sectors and a 5000-byte one from
                    // full sectors.
                    if (record.StreamSize < data.Header.MiniStreamCutoffSize)
                    {
                        record.Stream = this.GetStream(record.StartingSectorLocation, record.StreamSize, data.MiniFatSectors, data.MiniSectorsRaw);
                    }
                    else
                    {
                        record.Stream = this.GetStream(record.StartingSectorLocation, record.StreamSize, data.FatSectors, data.FatSectorsRaw);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the mini FAT, then rebuilds the root record's stream through the regular FAT; that
        /// stream is the mini stream, which is cut into mini sectors for LoadFiles.
        /// </summary>
        private void LoadMinSectors(List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            data.MiniFatSectors = this.ReadMiniFat(data.FatSectorsRaw, data);
            dirs[0].Stream = this.GetStream(dirs[0].StartingSectorLocation, dirs[0].StreamSize, data.FatSectors, data.FatSectorsRaw);
            this.GetMiniSectors(dirs[0].Stream, data);
        }

        /// <summary>
        /// Cuts the mini stream into MiniSectorSize pieces, so list index n is mini sector n.
        /// </summary>
        private void GetMiniSectors(byte[] miniFatBin, CompoundFileData data)
        {
            var ms = new MemoryStream(miniFatBin);
            var br = new BinaryReader(ms);

            data.MiniSectorsRaw = new List<byte[]>();
            while (ms.Position < ms.Length)
            {
                // The last piece is shorter than MiniSectorSize when the mini stream length is not
                // a multiple of it.
                byte[] sector = br.ReadBytes(data.MiniSectorSize);
                data.MiniSectorsRaw.Add(sector);
            }
        }

        /// <summary>
        /// Rebuilds a stream by following a chain from startingSector through fat, copying whole
        /// sectors and then only the bytes still needed from the last one. For streamSize 1000 and
        /// 512-byte sectors it copies 512 bytes, then 488 from the next sector, and stops; a
        /// streamSize of 0 gives an empty array.
        /// </summary>
        private byte[] GetStream(int startingSector, long streamSize, List<int> fat, List<byte[]> sectors)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);

            long size = 0;
            int sector = startingSector;
            int steps = 0;
            while (size < streamSize)
            {
                // Each hop is bounds-checked and counted, so a chain that points outside the
                // sectors or loops longer than the sector count throws FileFormatException.
                AssertChainSector(sector, ++steps, sectors, fat);
                var tmpSize = size + sectors[sector].Length;
                if (streamSize <= tmpSize)
                {
                    int restSize = (int)(streamSize - size);
                    bw.Write(sectors[sector], 0, restSize);
                    size += restSize;
                }
                else
                {
                    byte[] sec = sectors[sector];
                    bw.Write(sec);
                    size += sec.Length;
                }

                sector = fat[sector];
            }

            bw.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// Collects mini FAT entries by walking the chain of regular sectors that hold them; a
        /// first location of -2 yields an empty list.
        /// </summary>
        private List<int> ReadMiniFat(List<byte[]> miniFatRaw, CompoundFileData data)
        {
            var miniFat = new List<int>();
            int steps = 0;
            for (int sectorIndex = data.Header.FirstMiniFatSectorLocation; sectorIndex != -2; sectorIndex = data.FatSectors[sectorIndex])
            {
                AssertChainSector(sectorIndex, ++steps, miniFatRaw, data.FatSectors);
                var ms = new MemoryStream(miniFatRaw[sectorIndex]);
                var br = new BinaryReader(ms);

                // Each sector yields SectorSize/4 entries, for example 128 for 512-byte sectors.
                while (ms.Position < data.SectorSize)
                {
                    int value = br.ReadInt32();

                    miniFat.Add(value);
                }
            }

            return miniFat;
        }

        /// <summary>
        /// Concatenates the entries of every FAT sector listed in Header.DiFatSectors, in list
        /// order, so entry i is the next-sector value for sector i.
        /// </summary>
        private List<int> ReadFat(List<byte[]> rawSectors, CompoundFileData data)
        {
            var result = new List<int>();
            foreach (var diFatSectionIndex in data.Header.DiFatSectors)
            {
                if (diFatSectionIndex < 0 || diFatSectionIndex >= rawSectors.Count)
                {
                    throw new FileFormatException();
                }

                var ms = new MemoryStream(rawSectors[diFatSectionIndex]);
                var br = new BinaryReader(ms);

                while (ms.Position < data.SectorSize)
                {
                    int value = br.ReadInt32();
                    result.Add(value);
                }
            }

            return result;
        }

        private List<CompoundStorageRecord> ReadDirectories(List<byte[]> sectors, CompoundFileData data)
        {
            var result = new List<CompoundStorageRecord>();
            int steps = 0;
            // Directory sectors form a chain ending at -2; records from each sector are appended
            // in chain order.
            for (int index = data.Header.FirstDirectorySectorLocation; index != -2; index = data.FatSectors[index])
            {
                AssertChainSector(index, ++steps, sectors, data.FatSectors);
                this.ReadDirectory(sectors, index, result);
            }

            return result;
        }

        /// <summary>
        /// Throws when a chain index lies outside either list, or when steps exceeds the sector
        /// count, which can only happen if the chain revisits a sector.
        /// </summary>
        private static void AssertChainSector(int sector, int steps, List<byte[]> sectors, List<int> fat)
        {
            if (sector < 0 || sector >= sectors.Count || sector >= fat.Count || steps > sectors.Count)
            {
                throw new FileFormatException();
            }
        }

        private void ReadDirectory(List<byte[]> sectors, int index, List<CompoundStorageRecord> records)
        {
            var ms = new MemoryStream(sectors[index]);
            var br = new BinaryReader(ms);

            // Reads record after record until the sector ends.
            while (ms.Position < ms.Length)
            {
                var record = new CompoundStorageRecord();
                record.Read(br);

                // Unallocated entries are dropped, so once any are dropped, list positions no
                // longer match slot positions in the directory.
                if (record.ObjectType != FatObjectType.UnknownOrUnallocated)
                {
                    records.Add(record);
                }
            }
        }

        /// <summary>
        /// Walks the DIFAT chain: every int in a DIFAT sector except the last is taken as a FAT
        /// sector number, and the last int is the next DIFAT sector.
        /// </summary>
        private void LoadDiFatSectors(CompoundFileData data)
        {
            int index = data.Header.FirstDiFatSectorLocation;
            int tmp1;
            int steps = 0;

            // The walk stops on zero or a negative value such as -2, and steps bounds it to the
            // sector count so a loop throws.
            while (index > 0)
            {
                if (index >= data.FatSectorsRaw.Count || ++steps > data.FatSectorsRaw.Count)
                {
                    throw new FileFormatException();
                }

                tmp1 = -1;
                var ms = new MemoryStream(data.FatSectorsRaw[index]);
                var br = new BinaryReader(ms);
                while (ms.Position < data.SectorSize)
                {
                    // Adding the previous value rather than the one just read keeps the final int
                    // out of the list; values of zero or below are skipped too.
                    if (tmp1 > 0)
                    {
                        data.Header.DiFatSectors.Add(tmp1);
                    }

                    tmp1 = br.ReadInt32();
                }

                index = tmp1;
            }
        }

        /// <summary>
        /// Cuts everything after the header into SectorSize byte arrays, so list index n is file
        /// sector n at byte offset (n+1)*SectorSize; a trailing partial sector becomes a shorter
        /// array.
        /// </summary>
        private void LoadSectors(BinaryReader br, CompoundFileData data)
        {
            data.FatSectorsRaw = new List<byte[]>();
            Stream baseStream = br.BaseStream;
            List<byte[]> fatSectorsRaw = data.FatSectorsRaw;

            // the header occupies the first 512 bytes; sector 0 starts at offset SectorSize
            br.ReadBytes(data.SectorSize - 512);
            while (baseStream.Position < baseStream.Length)
            {
                // read raw data split into sectors
                fatSectorsRaw.Add(br.ReadBytes(data.SectorSize));
            }
        }

        /// <summary>
        /// Reads the 76 fixed header bytes and the 109 header DIFAT slots (76 + 109*4 = 512 bytes),
        /// then checks the sector shifts.
        /// </summary>
        private void ReadHeader(BinaryReader br, CompoundFileData data)
        {
            var header = new CompoundFileHeaderData();
            data.Header = header;
            var signature = br.ReadBytes(8);
            header.HeaderSignature = signature;
            this.AssertSignature(signature);
            header.HeaderClsId = br.ReadBytes(16);
            header.MinorVersion = br.ReadInt16();
            header.MajorVersion = br.ReadInt16();
            header.ByteOrder = br.ReadInt16();
            header.SectorShift = br.ReadInt16();
            header.MiniSectorShift = br.ReadInt16();
            header.Reserved = br.ReadBytes(6);
            header.NumberOfDirectorySectors = br.ReadInt32();
            header.NumberOfFatSectors = br.ReadInt32();
            header.FirstDirectorySectorLocation = br.ReadInt32();
            header.TransactionSignatureNumber = br.ReadInt32();
            header.MiniStreamCutoffSize = br.ReadInt32();
            header.FirstMiniFatSectorLocation = br.ReadInt32();
            header.NumberOfMiniFatSectors = br.ReadInt32();
            header.FirstDiFatSectorLocation = br.ReadInt32();
            header.NumberOfDiFatSectors = br.ReadInt32();
            header.DiFatSectors = new List<int>();
            for (int i = 0; i < 109; i++)
            {
                var tmp = br.ReadInt32();
                // Negative slots are skipped, so DiFatSectors holds only non-negative sector
                // numbers.
                if (tmp >= 0)
                {
                    header.DiFatSectors.Add(tmp);
                }
            }

            // Only shift 9 or 12 (512- or 4096-byte sectors) with mini shift 6 (64-byte mini
            // sectors) is accepted; the check runs after the whole header has been read.
            if ((header.SectorShift != 9 && header.SectorShift != 12) || header.MiniSectorShift != 6)
            {
                throw new FileFormatException();
            }

            data.SectorSize = 1 << header.SectorShift;
            data.MiniSectorSize = 1 << header.MiniSectorShift;
        }

        /// <summary>
        /// Compares the 8 bytes just read with CompoundFileData.DefaultHeaderSignature and throws
        /// FileFormatException on any difference.
        /// </summary>
        private void AssertSignature(byte[] magic)
        {
            if (!CompoundFileData.DefaultHeaderSignature.SequenceEqual(magic))
            {
                throw new FileFormatException();
            }
        }
    }
}
