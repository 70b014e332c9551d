/*
 * Serializes a CompoundFileData tree into a compound file by writing a zeroed start, appending
 * sectors at the end and patching earlier bytes through seeks. Two cursors are shared by all the
 * methods: _currentFatSectorPos is the byte offset of the next FAT entry, starting at sector 0,
 * and _currentDiFatSectorPos is the byte offset of the next DIFAT slot, starting at 76 inside the
 * header. The mini stream and mini FAT are built in memory and FAT space is reserved. Then large
 * streams and directory entries are written, and the header fields go last, once the counts they
 * hold are known.
 */
namespace GrapeCity.CompoundDocument.DorviNix
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Writes data in Microsoft Office Compound File format.
    /// </summary>
    internal class CompoundFileDataWriter
    {
        /// <summary>
        /// Byte offset of the slot for the next FAT sector number; below SectorSize it points into
        /// the header's DIFAT slots, above it into a DIFAT sector.
        /// </summary>
        private int _currentDiFatSectorPos = 0;
        /// <summary>
        /// Byte offset where the next FAT entry is written; every method that writes FAT entries
        /// advances it.
        /// </summary>
        private int _currentFatSectorPos = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundFileDataWriter"/> class.
        /// </summary>
        /// <param name="baseStream">Output <see cref="Stream"/></param>
        public CompoundFileDataWriter(Stream baseStream)
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException();
            }

            this.BaseStream = baseStream;
        }

        /// <summary>
        /// Gets output <see cref="Stream"/>
        /// </summary>
        public Stream BaseStream { get; private set; }

        /// <summary>
        /// Writes Copmpound file data to the <see cref="BaseStream"/>
        /// </summary>
        /// <param name="data">Compound file data.</param>
        public void Write(CompoundFileData data)
        {
            var writer = new BinaryWriter(this.BaseStream);

            // 76 is the header's first DIFAT slot, and SectorSize is the start of sector 0, the
            // first FAT sector.
            _currentDiFatSectorPos = 76;
            _currentFatSectorPos = data.SectorSize;


            // Write empty space for the header and the first sectors
            writer.Write(new byte[2048]);
            // Header DIFAT slot 0 is set to 0, making sector 0 the first FAT sector.
            _currentDiFatSectorPos = WriteSector(writer, 0, _currentDiFatSectorPos); // Specify FAT Sector
            // With 512-byte sectors the 2048 zero bytes cover the header and sectors 0 to 2; these
            // three entries mark sector 0 as a FAT sector (-3) and end the one-sector directory
            // and mini FAT chains (-2).
            int[] tmp = new int[] { -3, -2, -2 };
            _currentFatSectorPos = WriteSectors(writer, tmp, _currentFatSectorPos); // Mark the FAT sector, the directory sector and the mini FAT sector


            // Create folder structure
            List<CompoundStorageRecord> raw = DescendantsAndSelf(data.RootItem);
            WriteFolders(writer, raw, data);
            FillDiFat(writer, data);

            // Finalize File
            WriteHeader(writer, data);
        }

        private List<CompoundStorageRecord> DescendantsAndSelf(CompoundStorageRecord root)
        {
           return RedBlackTreeHelper.DescendantsAndSelf(root);
        }

        /// <summary>
        /// Pads the rest of the header sector from the DIFAT cursor: slots below byte 512 get -1,
        /// and with 4096-byte sectors the bytes from 512 up to SectorSize get 0. Nothing is written
        /// once the cursor has left the header sector.
        /// </summary>
        private void FillDiFat(BinaryWriter bw, CompoundFileData data)
        {
            if (this._currentDiFatSectorPos >= data.SectorSize)
            {
                return;
            }

            bw.Seek(this._currentDiFatSectorPos, SeekOrigin.Begin);
            while (this._currentDiFatSectorPos < data.SectorSize)
            {
                if (this._currentDiFatSectorPos < 512)
                {
                    bw.Write(-1);
                }
                else
                {
                    bw.Write(0);
                }

                this._currentDiFatSectorPos += 4;
            }
        }

        /// <summary>
        /// Patches one int at writePos and seeks back to the previous position, so appending
        /// continues where it was; the returned offset is the next slot.
        /// </summary>
        private static int WriteSector(BinaryWriter bw, int sector, int writePos)
        {
            int pos = (int)bw.BaseStream.Position;
            bw.Seek(writePos, SeekOrigin.Begin);
            bw.Write(sector);
            writePos += 4;
            bw.Seek(pos, SeekOrigin.Begin);
            return writePos;
        }

        private int WriteSectors(BinaryWriter bw, int[] sectors, int writePos)
        {
            int pos = (int)bw.BaseStream.Position;
            bw.Seek(writePos, SeekOrigin.Begin);
            foreach (int sector in sectors)
            {
                bw.Write(sector);
                writePos += 4;
            }

            bw.Seek(pos, SeekOrigin.Begin);
            return writePos;
        }

        /// <summary>
        /// Order matters here. The mini stream is built first so the root's size is known when FAT
        /// space is counted, and FAT space is reserved before any stream data is appended. The
        /// directory is written last because its entries carry the starting sectors set by the
        /// writes before it.
        /// </summary>
        private void WriteFolders(BinaryWriter bw, List<CompoundStorageRecord> records, CompoundFileData data)
        {

            // Initialize mini FAT
            byte[] MiniFat = InitializeMiniFat(records, data);

            // Initialize FAT
            InitializeFat(bw, MiniFat.Length, records, data);

            // Write miniFAT
            WriteMiniFat(bw, MiniFat, data);

            foreach (CompoundStorageRecord item in records)
            {
                // Set the reference of the other streams;
                if (item.ObjectType == FatObjectType.RootStorageObject || item.StreamSize >= data.Header.MiniStreamCutoffSize)
                {
                    // The root, which now holds the mini stream, and streams at or above the
                    // cutoff go to full sectors; smaller streams were already placed in the mini
                    // stream.
                    item.StartingSectorLocation = this.WriteStream(bw, item.Stream, data);
                }
            }

            WriteFolderStream(bw, records, data);
        }

        /// <summary>
        /// The first directory sector always gets entries; extra sectors are appended only when the
        /// entries do not fit in one sector, for example more than 4 with 512-byte sectors.
        /// </summary>
        private void WriteFolderStream(BinaryWriter bw, List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            // Write directory items
            if (dirs.Count > 0)
            {
                WriteFolderSector(bw, dirs, data);
                if (dirs.Count > data.SectorSize / 128)
                {
                    WriteFolderBody(bw, dirs, data);
                }
            }
        }

        private int WriteFolderBody(BinaryWriter bw, List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            // Set the directory for the new stream(s) to be appended
            bw.Seek(0, SeekOrigin.End);
            // Sector index of the data about to be appended: the header occupies the first
            // SectorSize bytes, so an end offset of 2560 with 512-byte sectors is sector 4.
            int pos = (int)bw.BaseStream.Position / data.SectorSize - 1;
            int writepos = data.SectorSize + 4;
            // FAT entry 1, at SectorSize+4, is patched so the directory chain continues from
            // sector 1 to the new sector.
            WriteSector(bw, pos, writepos);

            // Write directory items
            int streamSize = 0;
            // Starts after the first 4 entries, the count WriteFolderSector places in one 512-byte
            // sector.
            for (int i = 4; i < dirs.Count; i++)
            {
                dirs[i].Write(bw);
                streamSize += 128;
            }
            WriteStreamFullSector(bw, data.SectorSize);

            // Set FAT for Directory
            RegisterStream(bw, pos, streamSize, data);
            return pos;
        }

        private static void WriteFolderSector(BinaryWriter bw, List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            int folderPos = (data.Header.FirstDirectorySectorLocation + 1) * data.SectorSize; // Skip the header sector
            bw.Seek(folderPos, SeekOrigin.Begin);
            // At most SectorSize/128 entries are written, since each entry is counted as 128
            // bytes.
            for (int i = 0; i < Math.Min(data.SectorSize / 128, dirs.Count); i++)
            {
                // Create 4 items per sector;
                dirs[i].Write(bw);
            }
        }

        /// <summary>
        /// MiniFat is padded to whole sectors, so a length below SectorSize means it is empty and
        /// no mini FAT is written.
        /// </summary>
        private void WriteMiniFat(BinaryWriter bw, byte[] MiniFat, CompoundFileData data)
        {
            if (MiniFat.Length < data.SectorSize)
            {
                return; // We don't need MiniFat
            }

            // Go to the first mini FAT sector
            int fatFileLength = (data.Header.FirstMiniFatSectorLocation + 1) * data.SectorSize;
            bw.Seek(fatFileLength, SeekOrigin.Begin);

            // Write the first MiniFat sector
            bw.Write(MiniFat, 0, data.SectorSize);

            // Go back to the end of file
            bw.Seek(0, SeekOrigin.End);

            // Check if there are remaining Fat sectors and if so, write it
            if (MiniFat.Length > data.SectorSize)
            {
                WriteNextMiniFatSector2(bw, data);
                WriteRestFatSectors(bw, MiniFat, data);
            }

            // MiniFat is a multiple of SectorSize, so the +1 never changes the result: 1024 bytes
            // give 1025/512 = 2 sectors.
            data.Header.NumberOfMiniFatSectors = (MiniFat.Length + 1) / data.SectorSize;
        }

        /// <summary>
        /// Derives the index of the sector about to be appended from the end offset, as WriteStream
        /// does, and stores it in FAT entry 2 at SectorSize+8.
        /// </summary>
        private void WriteNextMiniFatSector2(BinaryWriter bw, CompoundFileData data)
        {
            // Next sector
            int pos = (int)bw.BaseStream.Position / data.SectorSize - 1;
            int writepos = data.SectorSize + 8; // Chain the first mini FAT sector to the next one
            WriteSector(bw, pos, writepos);
        }

        private void WriteRestFatSectors(BinaryWriter bw, byte[] MiniFat, CompoundFileData data)
        {
            // Everything after the first mini FAT sector is appended as an ordinary chained
            // stream.
            byte[] restMiniFat = new byte[MiniFat.Length - data.SectorSize];
            Array.Copy(MiniFat, data.SectorSize, restMiniFat, 0, restMiniFat.Length);
            this.WriteStream(bw, restMiniFat, data);
        }

        /// <summary>
        /// Appends a stream at the end, pads it to a whole sector, writes its FAT chain and returns
        /// its first sector; an end offset of 2048 with 512-byte sectors gives sector 3.
        /// </summary>
        private int WriteStream(BinaryWriter bw, byte[] stream, CompoundFileData data)
        {
            // Set the directory for the new stream(s) to be appended
            bw.Seek(0, SeekOrigin.End);
            int sector = (int)bw.BaseStream.Position / data.SectorSize - 1;

            bw.Write(stream);
            WriteStreamFullSector(bw, data.SectorSize);

            // Record the state for all sectors including new ones
            RegisterStream(bw, sector, stream.Length, data);
            return sector;
        }

        /// <summary>
        /// Writes one FAT entry per occupied sector at the FAT cursor: each entry points to the
        /// following sector and the last holds -2. For sector 10 and size 1300 with 512-byte
        /// sectors it writes 11, 12, -2; a size of 0 still writes a single -2.
        /// </summary>
        private void RegisterStream(BinaryWriter bw, int sector, long size, CompoundFileData data)
        {
            // Set FAT to indicate occupation for a specific sector
            bw.Seek(this._currentFatSectorPos, SeekOrigin.Begin);
            int writePos = data.SectorSize;
            while (size > writePos)
            {
                bw.Write(++sector); // Register the next position we are currently writing, since we dont want to register current write
                writePos += data.SectorSize;
                UpdateDiFatIfDirty(bw, data);
            }

            bw.Write(-2);
            UpdateDiFatIfDirty(bw, data);

            this._currentFatSectorPos = (int)bw.BaseStream.Position;
            bw.Seek(0, SeekOrigin.End);
        }

        private void UpdateDiFatIfDirty(BinaryWriter bw, CompoundFileData data)
        {
            if (bw.BaseStream.Position % data.SectorSize != 0)
            {
                return;
            }

            UpdateDiFat(bw, data);
        }
 
        /// <summary>
        /// Registers the sector at the current position as a new FAT sector. The position may first
        /// move past a DIFAT sector or past sectors 1 and 2; the sector's index is then stored at
        /// the DIFAT cursor and NumberOfFatSectors grows. If the slot just filled was the last
        /// header slot, or only the next-pointer slot of a DIFAT sector is left, a new DIFAT sector
        /// is created.
        /// </summary>
        private void UpdateDiFat(BinaryWriter bw, CompoundFileData data)
        {
            // We cannot write inside DiFat sector, go to next sector
            if (this._currentDiFatSectorPos % data.SectorSize == 0)
            {
                bw.Seek(512, SeekOrigin.Current);
            }
            else if (bw.BaseStream.Position == data.SectorSize * 2) // Move next to Root Directory Sector.
            {
                bw.Seek(data.SectorSize * 4, SeekOrigin.Begin);
            }

            // Write pointer
            int ptr = (int)(bw.BaseStream.Position / data.SectorSize) - 1;
            this._currentDiFatSectorPos = WriteSector(bw, ptr, this._currentDiFatSectorPos);
            data.Header.NumberOfFatSectors++;

            // Fill rest
            bool diFatSector1 = (this._currentDiFatSectorPos == data.SectorSize);
            bool diFatSector2 = ((this._currentDiFatSectorPos + 4) % data.SectorSize == 0);
            bool diFatSector3 = this._currentDiFatSectorPos > data.SectorSize;
            bool diFatSector = diFatSector2 && diFatSector3;
            if (diFatSector1 || diFatSector)
            {
                WriteDiFatRest(bw, data, ptr);
            }
        }

        /// <summary>
        /// Expects the position at the start of the new FAT sector fatSector. That sector is
        /// zero-filled, and sector fatSector+1 becomes a DIFAT sector, linked from the previous
        /// DIFAT sector's last slot or from the header, and filled with 0xFF bytes so its slots
        /// read as -1. The final seek returns to the start of fatSector so that FAT entries
        /// continue into it.
        /// </summary>
        private void WriteDiFatRest(BinaryWriter bw, CompoundFileData data, int fatSector)
        {
            bw.Write(new byte[data.SectorSize]);
            if (this._currentDiFatSectorPos > data.SectorSize)
            {
                this._currentDiFatSectorPos = WriteSector(bw, fatSector + 1, this._currentDiFatSectorPos);
            }
            else
            {
                data.Header.FirstDiFatSectorLocation = fatSector + 1;
            }

            // Write End
            this._currentDiFatSectorPos = (int)bw.BaseStream.Position;
            for (int i = 0; i < data.SectorSize; i++)
            {
                bw.Write((sbyte)-1);
            }

            // Restore Stream Position
            bw.Seek(-(data.SectorSize * 2), SeekOrigin.Current);
        }

        /// <summary>
        /// Counts the sectors the whole file will need, reserves zeroed space for the FAT and DIFAT
        /// sectors at the end of the file, then marks those sectors in the FAT starting at the FAT
        /// cursor.
        /// </summary>
        private void InitializeFat(BinaryWriter bw, int miniFatLength, List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            int numberOfFatSectors = GetFatSectorsCount(miniFatLength, dirs, data);

            AllocDiFatAndFat(bw, data, numberOfFatSectors);

            FormatDiFatAndFat(bw, data, numberOfFatSectors);
        }

        private void FormatDiFatAndFat(BinaryWriter bw, CompoundFileData data, int numberOfFatSectors)
        {
            bw.Seek(this._currentFatSectorPos, SeekOrigin.Begin);

            // Format Fat
            int sectorPos = FormatFat(bw, data, numberOfFatSectors);

            // Format DiFat
            FormatDiFat(bw, data, numberOfFatSectors, sectorPos);

            // Restore Stream Position to the end of file
            bw.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Adds up data sectors, extra directory sectors, and FAT plus DIFAT sectors, then converts
        /// the total into a FAT sector count; AddDiFatSectorsCount also sets
        /// Header.NumberOfDiFatSectors along the way.
        /// </summary>
        private int GetFatSectorsCount(int miniFatLength, List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            long sectorsCount = GetEmptySectorsCount(miniFatLength, dirs, data);

            sectorsCount = AddDirSectorsCount(dirs, data, sectorsCount);

            sectorsCount = AddDiFatSectorsCount(data, sectorsCount);

            return GetFatSectorsCount(data, sectorsCount);
        }

        /// <summary>
        /// Marks DIFAT sectors in the FAT: each gets -4 followed by up to SectorSize/4 - 1 marks of
        /// -3, stopping once sectorPos reaches numberOfFatSectors. The first DIFAT sector is placed
        /// right after the sectors FormatFat counted.
        /// </summary>
        private int FormatDiFat(BinaryWriter bw, CompoundFileData data, int numberOfFatSectors, int sectorPos)
        {
            if (data.Header.NumberOfDiFatSectors > 0)
            {
                data.Header.FirstDiFatSectorLocation = sectorPos + 1;
            }

            for (int k = 0; k < data.Header.NumberOfDiFatSectors; k++)
            {
                this.WriteFatItem(bw, -4, data);
                for (int j = 0; j < (data.SectorSize / 4) - 1; j++)
                {
                    this.WriteFatItem(bw, -3, data);
                    sectorPos++;
                    if (sectorPos >= numberOfFatSectors)
                    {
                        break;
                    }
                }

                if (sectorPos > numberOfFatSectors)
                {
                    break;
                }
            }

            return sectorPos;
        }

        /// <summary>
        /// Writes -3 for each FAT and DIFAT sector after sector 0, up to the header's 109 entries,
        /// then one -2. With 3 FAT sectors and no DIFAT it writes -3, -3, -2 and returns 3.
        /// </summary>
        private int FormatFat(BinaryWriter bw, CompoundFileData data, int numberOfFatSectors)
        {
            int sectorPos = 1;
            for (int i = 1; i < 109; i++)
            {
                if (i < numberOfFatSectors + data.Header.NumberOfDiFatSectors)
                {
                    this.WriteFatItem(bw, -3, data);
                    sectorPos++;
                }
                else
                {
                    this.WriteFatItem(bw, -2, data);
                    break;
                }
            }

            return sectorPos;
        }

        private void AllocDiFatAndFat(BinaryWriter bw, CompoundFileData data, int numberOfFatSectors)
        {
            data.Header.NumberOfDiFatSectors = GetDiFatSectors(numberOfFatSectors, data);
            // Reserves zeroed space for every FAT sector plus all but one DIFAT sector; 3 FAT
            // sectors and no DIFAT reserve 3*512 = 1536 bytes.
            bw.Write(new byte[((numberOfFatSectors + (data.Header.NumberOfDiFatSectors > 0 ? data.Header.NumberOfDiFatSectors - 1 : 0)) * data.SectorSize)]);
        }

        private int GetFatSectorsCount(CompoundFileData data, long sectorsCount)
        {
            // Entries fill SectorSize/4 per FAT sector, so 300 sectors with 512-byte sectors need
            // 3 FAT sectors, to which the DIFAT count is added.
            int sectoryCount = this.GetSectorsCount((int)sectorsCount, data.SectorSize / 4) + data.Header.NumberOfDiFatSectors;
            return sectoryCount;
        }

        private long AddDiFatSectorsCount(CompoundFileData data, long sectorsCount)
        {
            // FAT and DIFAT sectors occupy sectors themselves, so their counts are added to the
            // total before the final FAT count is taken.
            int currentFatSectorsCount = this.GetSectorsCount((int)sectorsCount, data.SectorSize / 4);
            data.Header.NumberOfDiFatSectors = GetDiFatSectors(currentFatSectorsCount, data);
            sectorsCount += currentFatSectorsCount + data.Header.NumberOfDiFatSectors;
            return sectorsCount;
        }

        private long AddDirSectorsCount(List<CompoundStorageRecord> dirs, CompoundFileData data, long sectorsCount)
        {
            // Add directory states count
            int dirsPerSector = data.SectorSize / 128;
            if (dirs.Count > dirsPerSector)
            {
                int currentDirSectorsCount = this.GetSectorsCount(dirs.Count, dirsPerSector);
                sectorsCount += currentDirSectorsCount - 1; // The first directory sector is already allocated
            }

            return sectorsCount;
        }

        /// <summary>
        /// Sums the mini FAT bytes beyond its first sector and every stream stored in full sectors,
        /// each rounded up to a whole sector, then divides by SectorSize. A 1300-byte stream counts
        /// 1300 + 236 = 1536 bytes, three 512-byte sectors.
        /// </summary>
        private static long GetEmptySectorsCount(int MiniFatLength, List<CompoundStorageRecord> dirs, CompoundFileData data)
        {
            // Get empty sectors count
            long emptySectorLength = (long)MiniFatLength - data.SectorSize; // One sector is already allocated for the mini FAT
            foreach (CompoundStorageRecord dir in dirs)
            {
                if (dir.ObjectType == FatObjectType.RootStorageObject || dir.StreamSize >= data.Header.MiniStreamCutoffSize)
                {
                    long emptySectors = data.SectorSize - (dir.StreamSize % data.SectorSize);
                    emptySectorLength += dir.StreamSize;
                    if (emptySectors > 0 && emptySectors < data.SectorSize)
                    {
                        // Streams are written sector aligned, so the padding of the last sector counts too.
                        emptySectorLength += emptySectors;
                    }
                }
            }

            return emptySectorLength / data.SectorSize;
        }

        /// <summary>
        /// Beyond the 109 header slots, each DIFAT sector holds SectorSize/4 - 1 FAT sector numbers
        /// because its last int is the next-DIFAT pointer; 300 FAT sectors with 512-byte sectors
        /// need ceil(191/127) = 2.
        /// </summary>
        private int GetDiFatSectors(int FatSectors, CompoundFileData data)
        {
            if (FatSectors > 109) // The header holds only 109 FAT sector entries
            {
                return this.GetSectorsCount(FatSectors - 109, (data.SectorSize / 4) - 1);
            }

            return 0;
        }

        /// <summary>
        /// Writes one FAT entry, registers a new FAT sector if that entry completed one, and moves
        /// the FAT cursor past it.
        /// </summary>
        private void WriteFatItem(BinaryWriter bw, int value, CompoundFileData data)
        {
            bw.Write(value);
            UpdateDiFatIfDirty(bw, data);
            this._currentFatSectorPos = (int)bw.BaseStream.Position;
        }

        /// <summary>
        /// Rounds dirsCount / dirsPerSector up; 10 with 4 per sector gives 3.
        /// </summary>
        private int GetSectorsCount(int dirsCount, int dirsPerSector)
        {
            if (dirsCount % dirsPerSector == 0)
            {
                // Prefer: 4 directories is 1 sector, rather then 5 directories 2 sectors, where second sector has 1 meaningless empty directory
                return (dirsCount / dirsPerSector);
            }

            return (dirsCount / dirsPerSector) + 1;
        }

        /// <summary>
        /// Builds the mini stream and mini FAT in memory from every non-root stream that is
        /// non-empty and below the cutoff. The mini stream is stored as rawDirs[0]'s stream and
        /// size, and the mini FAT is returned padded to whole sectors, with length 0 if no stream
        /// qualified.
        /// </summary>
        private byte[] InitializeMiniFat(List<CompoundStorageRecord> rawDirs, CompoundFileData data)
        {
            var miniFatContentWriter = new MemoryStream();
            var bwMini1 = new BinaryWriter(miniFatContentWriter);
            var miniFatContentBytes = new MemoryStream();
            var bwMini2 = new BinaryWriter(miniFatContentBytes);

            int pos = 0;
            foreach (CompoundStorageRecord record in rawDirs)
            {
                if (record.ObjectType != FatObjectType.RootStorageObject && record.StreamSize > 0 && record.StreamSize < data.Header.MiniStreamCutoffSize)
                {
                    pos = InitializeMiniFatRecord(data, bwMini1, bwMini2, pos, record);
                }
            }

            rawDirs[0].StreamSize = miniFatContentWriter.Length;
            rawDirs[0].Stream = miniFatContentWriter.ToArray(); // The root entry holds the mini stream
            WriteStreamFullSector(bwMini2, data.SectorSize);

            return miniFatContentBytes.ToArray();
        }

        /// <summary>
        /// Appends the stream padded to 64 bytes, gives it starting mini sector pos and writes its
        /// chain. A 150-byte stream at pos 0 fills three mini sectors, writes 1, 2, -2 and returns
        /// 3, the next free mini sector.
        /// </summary>
        private int InitializeMiniFatRecord(CompoundFileData data, BinaryWriter miniFatContentWriter, BinaryWriter miniFatWriter, int pos, CompoundStorageRecord record)
        {
            // Copy to Minifat stream
            miniFatContentWriter.Write(record.Stream);
            WriteStreamFullSector(miniFatContentWriter, 64);

            // Create Mini FAT Records
            int size = data.MiniSectorSize;
            record.StartingSectorLocation = pos;

            // Create list of pointers (FAT)
            for (; record.StreamSize > size; size += data.MiniSectorSize)
            {
                pos++;
                miniFatWriter.Write(pos);
            }

            miniFatWriter.Write(-2);
            pos++;
            return pos;
        }

        /// <summary>
        /// Pads with zeros up to the next multiple of sectorSize based on the stream's total
        /// length, so it aligns only when writing at the end; a length of 1300 with 512 adds 236
        /// bytes, and an exact multiple adds none.
        /// </summary>
        private static void WriteStreamFullSector(BinaryWriter bw, int sectorSize)
        {
            long restOfTheSector = sectorSize - (bw.BaseStream.Length % sectorSize);
            if (restOfTheSector > 0 && restOfTheSector < sectorSize)
            {
                bw.Write(new byte[restOfTheSector]);
            }
        }

        /// <summary>
        /// Rewrites the 76 fixed header bytes in the order ReadHeader reads them; the DIFAT slots
        /// after them were already filled through WriteSector and FillDiFat.
        /// </summary>
        private void WriteHeader(BinaryWriter bw, CompoundFileData data)
        {
            bw.Seek(0, SeekOrigin.Begin);
            CompoundFileHeaderData header = data.Header;

            // Write header
            bw.Write(header.HeaderSignature);
            bw.Write(header.HeaderClsId);
            bw.Write(header.MinorVersion);
            bw.Write(header.MajorVersion);
            bw.Write(header.ByteOrder);
            bw.Write(header.SectorShift);
            bw.Write(header.MiniSectorShift);
            bw.Write(header.Reserved);
            bw.Write(header.NumberOfDirectorySectors);
            bw.Write(header.NumberOfFatSectors);
            bw.Write(header.FirstDirectorySectorLocation);
            bw.Write(header.TransactionSignatureNumber);
            bw.Write(header.MiniStreamCutoffSize);
            bw.Write(header.FirstMiniFatSectorLocation);
            bw.Write(header.NumberOfMiniFatSectors);
            bw.Write(header.FirstDiFatSectorLocation);
            bw.Write(header.NumberOfDiFatSectors);
            return;
        }

        /// <summary>
        /// Recursively walks item and its Children and places each non-root stream, through
        /// CreateFatStream, into the mini or the regular writer.
        /// </summary>
        private void CreateFatStreams(CompoundStorageRecord item, BinaryWriter bwFile, BinaryWriter bwMini, CompoundFileData data)
        {
            if (item.ObjectType != FatObjectType.RootStorageObject)
            {
                CreateFatStream(item, bwFile, bwMini, data);
            }

            // Write all children items
            foreach (var o in item.Children)
            {
                this.CreateFatStreams(o, bwFile, bwMini, data);
            }
        }

        private void CreateFatStream(CompoundStorageRecord item, BinaryWriter bwFile, BinaryWriter bwMini, CompoundFileData data)
        {
            if (item.StreamSize <= 0)
            {
                return;
            }

            // streams can be created lazily, so this might change in the course of writing
            item.StreamSize = item.Stream.Length;

            // First the mini stream is stored
            if (item.StreamSize < data.Header.MiniStreamCutoffSize)
            {
                var sector = WriteStream(bwMini, data.MiniFatSectors, item.Stream, 64);
                item.StartingSectorLocation = sector;
            }
            else
            {
                // Then the regular streams are stored
                var sector = WriteStream(bwFile, data.FatSectors, item.Stream, 512);
                item.StartingSectorLocation = sector;
            }
        }

        /// <summary>
        /// Writes the stream padded to fatSectorSize, adds its chain to fat and returns the first
        /// new entry index, which equals the fat count before the call.
        /// </summary>
        private int WriteStream(BinaryWriter bw, List<int> fat, byte[] stream, int fatSectorSize)
        {
            // Full sectors to enable Sector Seek
            long restOfTheSector = fatSectorSize - (stream.Length % fatSectorSize);
            bw.Write(stream);
            if (restOfTheSector > 0 && restOfTheSector < fatSectorSize)
            {
                bw.Write(new byte[restOfTheSector]);
            }

            // Create FAT entries
            int sect = fat.Count;
            AddFat(fat, stream.Length, fatSectorSize);

            return sect;
        }

        /// <summary>
        /// Adds one entry per sector-sized piece, each pointing to the next list index, with -2 for
        /// the last. A 1300-byte stream with 512-byte units and 10 entries already present adds 11,
        /// 12, -2.
        /// </summary>
        private void AddFat(List<int> fat, long streamSize, int sectorSize)
        {
            for (int j = 0; j < streamSize; j += sectorSize)
            {
                if (j + sectorSize < streamSize)
                {
                    fat.Add(fat.Count + 1);
                }
                else
                {
                    fat.Add(-2);
                }
            }
        }
    }
}
