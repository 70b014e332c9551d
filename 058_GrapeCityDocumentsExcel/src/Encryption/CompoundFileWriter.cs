/*
 * Writes a CompoundFileContext to a seekable stream as a compound file, working in place. It lays
 * down a zeroed header and the first sectors, then appends sector data at the end while seeking
 * back to fill in FAT and DIFAT entries. Two cursors carry state between the methods: fatPosition
 * is where the next FAT entry goes, and difatPosition is where the next FAT sector number goes,
 * first in the header and then in DIFAT sectors. Sector n lives at file offset (n + 1) ×
 * SectorSize, which is why sector numbers are computed as Position / SectorSize - 1.
 */
namespace GrapeCity.Documents.Excel.Encryption
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal class CompoundFileWriter
    {
        /// <summary>
        /// File offset for the next FAT sector number. It starts at 76 in the header and moves into
        /// a DIFAT sector once AllocateDifatSector runs.
        /// </summary>
        private int difatPosition;

        /// <summary>
        /// File offset where the next FAT entry will be written; WriteFatChain and WriteFatEntry
        /// advance it.
        /// </summary>
        private int fatPosition;

        private Stream outputStream;

        public CompoundFileWriter(Stream stream)
        {
            bool flag = stream == null;
            if (flag)
            {
                throw new ArgumentNullException();
            }

            OutputStream = stream;
        }

        public Stream OutputStream
        {
            get
            {
                return this.outputStream;
            }

            private set
            {
                this.outputStream = value;
            }
        }

        /// <summary>
        /// Lays out the header area and first sectors and writes all stream, mini FAT and directory
        /// data. Only then does it fill the unused header DIFAT slots and write the header fields,
        /// because FatSectorCount, DifatSectorCount, MiniFatSectorCount and FirstDifatSector are
        /// known only once the data is placed.
        /// </summary>
        public void WriteDocument(CompoundFileContext context)
        {
            BinaryWriter binaryWriter = new BinaryWriter(this.OutputStream);
            this.difatPosition = 76;
            this.fatPosition = context.SectorSize;
            // Zeroed space written up front: with 512-byte sectors, these 2048 bytes are the
            // header plus sectors 0, 1 and 2, which later writes fill in by seeking back.
            binaryWriter.Write(new byte[2048]);
            // Header DIFAT slot 0 gets sector 0, so the sector at offset SectorSize is the first
            // FAT sector.
            this.difatPosition = CompoundFileWriter.WriteInt32At(binaryWriter, 0, this.difatPosition);
            // FAT entries for sectors 0 to 2: -3 marks sector 0 as a FAT sector, and -2 ends a
            // one-sector chain for each of sectors 1 and 2. Later code may relink these through
            // offsets SectorSize + 4 and SectorSize + 8.
            int[] array = new int[]
            {
                -3,
                -2,
                -2
            };
            this.fatPosition = this.WriteInt32sAt(binaryWriter, array, this.fatPosition);
            List<DirectoryEntry> list = this.BuildEntryList(context.RootEntry);
            this.WriteStreams(binaryWriter, list, context);
            this.PadDifatEntries(binaryWriter, context);
            this.WriteHeader(binaryWriter, context);
        }

        private List<DirectoryEntry> BuildEntryList(DirectoryEntry root)
        {
            return RedBlackTree.Build<DirectoryEntry>(root);
        }

        /// <summary>
        /// Fills the header DIFAT slots not yet used with -1 up to byte 512; for sectors larger
        /// than 512 bytes, the rest of the header sector gets zeros. Does nothing once
        /// difatPosition has left the header.
        /// </summary>
        private void PadDifatEntries(BinaryWriter writer, CompoundFileContext context)
        {
            bool flag = this.difatPosition >= context.SectorSize;
            if (!flag)
            {
                writer.Seek(this.difatPosition, SeekOrigin.Begin);
                while (this.difatPosition < context.SectorSize)
                {
                    bool flag2 = this.difatPosition < 512;
                    if (flag2)
                    {
                        writer.Write(-1);
                    }
                    else
                    {
                        writer.Write(0);
                    }

                    this.difatPosition += 4;
                }
            }
        }

        /// <summary>
        /// Writes value at offset, returns to where the writer was and gives back offset + 4, the
        /// next slot; WriteInt32sAt does the same for several values.
        /// </summary>
        private static int WriteInt32At(BinaryWriter writer, int value, int offset)
        {
            int position = (int)writer.BaseStream.Position;
            writer.Seek(offset, SeekOrigin.Begin);
            writer.Write(value);
            offset += 4;
            writer.Seek(position, SeekOrigin.Begin);
            return offset;
        }

        private int WriteInt32sAt(BinaryWriter writer, int[] values, int offset)
        {
            int position = (int)writer.BaseStream.Position;
            writer.Seek(offset, SeekOrigin.Begin);
            foreach (int value in values)
            {
                writer.Write(value);
                offset += 4;
            }

            writer.Seek(position, SeekOrigin.Begin);
            return offset;
        }

        /// <summary>
        /// Order matters here. BuildMiniStream sets the root entry's Size and Data, which the FAT
        /// sizing counts. Large streams get their StartSector while being written. The directory
        /// goes last so that those start sectors are stored in the entries. The root always goes to
        /// regular sectors because its data is the mini stream.
        /// </summary>
        private void WriteStreams(BinaryWriter writer, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            byte[] array = this.BuildMiniStream(entries, context);
            this.ReserveFatSectors(writer, array.Length, entries, context);
            this.WriteMiniFat(writer, array, context);
            foreach (DirectoryEntry entry in entries)
            {
                bool flag = entry.EntryType == DirectoryEntryType.RootStorageObject || entry.Size >= context.Header.MiniStreamCutoff;
                if (flag)
                {
                    entry.StartSector = this.WriteSectors(writer, entry.Data, context);
                }
            }

            this.WriteDirectory(writer, entries, context);
        }

        private void WriteDirectory(BinaryWriter writer, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            bool flag = entries.Count == 0;
            if (!flag)
            {
                CompoundFileWriter.WriteFirstDirectorySector(writer, entries, context);
                // Entries that fit the first sector need no further chain: linking one would point
                // the directory at a sector that is never written.
                if (entries.Count > context.SectorSize / 128)
                {
                    this.WriteExtraDirectorySectors(writer, entries, context);
                }
            }
        }

        /// <summary>
        /// Writes the entries from index 4 on into new sectors at the end of the file, 128 bytes
        /// each. It points the FAT entry of sector 1 (offset SectorSize + 4) at the first of them
        /// and chains them in the FAT.
        /// </summary>
        private int WriteExtraDirectorySectors(BinaryWriter writer, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            writer.Seek(0, SeekOrigin.End);
            int startSector = (int)writer.BaseStream.Position / context.SectorSize - 1;
            int offset = context.SectorSize + 4;
            CompoundFileWriter.WriteInt32At(writer, startSector, offset);
            int length = 0;
            for (int i = 4; i < entries.Count; i++)
            {
                entries[i].Write(writer);
                length += 128;
            }

            CompoundFileWriter.PadToMultiple(writer, context.SectorSize);
            this.WriteFatChain(writer, startSector, length, context);
            return startSector;
        }

        /// <summary>
        /// Sector FirstDirectorySector starts at (FirstDirectorySector + 1) × SectorSize; at most
        /// SectorSize / 128 entries fit there, four for 512-byte sectors.
        /// </summary>
        private static void WriteFirstDirectorySector(BinaryWriter writer, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            int offset = (context.Header.FirstDirectorySector + 1) * context.SectorSize;
            writer.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < System.Math.Min(context.SectorSize / 128, entries.Count); i++)
            {
                entries[i].Write(writer);
            }
        }

        /// <summary>
        /// miniFat arrives padded to whole sectors, so a length below SectorSize means no mini FAT
        /// and nothing is written. The first sector goes into the sector FirstMiniFatSector names;
        /// any further sectors are appended at the end, with the FAT entry of sector 2 linked to
        /// them.
        /// </summary>
        private void WriteMiniFat(BinaryWriter writer, byte[] miniFat, CompoundFileContext context)
        {
            bool flag = miniFat.Length < context.SectorSize;
            if (!flag)
            {
                int offset = (context.Header.FirstMiniFatSector + 1) * context.SectorSize;
                writer.Seek(offset, SeekOrigin.Begin);
                writer.Write(miniFat, 0, context.SectorSize);
                writer.Seek(0, SeekOrigin.End);
                bool flag2 = miniFat.Length > context.SectorSize;
                if (flag2)
                {
                    this.LinkMiniFatChain(writer, context);
                    this.WriteMiniFatOverflow(writer, miniFat, context);
                }

                // Example: a 1024-byte mini FAT with 512-byte sectors gives (1024 + 1) / 512 = 2
                // sectors.
                context.Header.MiniFatSectorCount = (miniFat.Length + 1) / context.SectorSize;
            }
        }

        /// <summary>
        /// Runs with the writer at the end of the file, so the number computed is the sector
        /// WriteMiniFatOverflow is about to start. It is stored in the FAT entry for sector 2, at
        /// byte 8 of FAT sector 0.
        /// </summary>
        private void LinkMiniFatChain(BinaryWriter writer, CompoundFileContext context)
        {
            int nextSector = (int)writer.BaseStream.Position / context.SectorSize - 1;
            int offset = context.SectorSize + 8;
            CompoundFileWriter.WriteInt32At(writer, nextSector, offset);
        }

        private void WriteMiniFatOverflow(BinaryWriter writer, byte[] miniFat, CompoundFileContext context)
        {
            byte[] array = new byte[miniFat.Length - context.SectorSize];
            Array.Copy(miniFat, context.SectorSize, array, 0, array.Length);
            this.WriteSectors(writer, array, context);
        }

        /// <summary>
        /// Appends data at the end, pads it to whole sectors and chains it in the FAT. With
        /// 512-byte sectors and a 2048-byte file, the first sector is 2048 / 512 - 1 = 3.
        /// </summary>
        private int WriteSectors(BinaryWriter writer, byte[] data, CompoundFileContext context)
        {
            writer.Seek(0, SeekOrigin.End);
            int startSector = (int)writer.BaseStream.Position / context.SectorSize - 1;
            writer.Write(data);
            CompoundFileWriter.PadToMultiple(writer, context.SectorSize);
            this.WriteFatChain(writer, startSector, (long)data.Length, context);
            return startSector;
        }

        /// <summary>
        /// Writes consecutive sector numbers from fatPosition, one for each sector after the first,
        /// then -2. For 1300 bytes and 512-byte sectors starting at sector 5, the entries are 6, 7,
        /// -2. A length of 0 still writes a single -2.
        /// </summary>
        private void WriteFatChain(BinaryWriter writer, int sector, long length, CompoundFileContext context)
        {
            writer.Seek(this.fatPosition, SeekOrigin.Begin);
            for (long covered = (long)context.SectorSize; covered < length; covered += (long)context.SectorSize)
            {
                writer.Write(++sector);
                this.EnsureFatSector(writer, context);
            }

            writer.Write(-2);
            this.EnsureFatSector(writer, context);
            this.fatPosition = (int)writer.BaseStream.Position;
            writer.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// A write that leaves the position on a sector boundary has filled the current FAT sector,
        /// so another one is allocated before the next entry.
        /// </summary>
        private void EnsureFatSector(BinaryWriter writer, CompoundFileContext context)
        {
            bool flag = writer.BaseStream.Position % (long)context.SectorSize != 0L;
            if (!flag)
            {
                this.AllocateFatSector(writer, context);
            }
        }

        /// <summary>
        /// Moves the writer to the next FAT sector, records its number at difatPosition and counts
        /// it in FatSectorCount. Filling FAT sector 0 ends at offset 2 × SectorSize and jumps to 4
        /// × SectorSize, sector 3, past sectors 1 and 2. While difatPosition sits at the start of a
        /// DIFAT sector, the writer first moves 512 bytes on.
        /// </summary>
        private void AllocateFatSector(BinaryWriter writer, CompoundFileContext context)
        {
            bool flag = this.difatPosition % context.SectorSize == 0;
            if (flag)
            {
                writer.Seek(512, SeekOrigin.Current);
            }
            else
            {
                bool flag2 = writer.BaseStream.Position == context.SectorSize * 2;
                if (flag2)
                {
                    writer.Seek(4 * context.SectorSize, SeekOrigin.Begin);
                }
            }

            int sector = (int)(writer.BaseStream.Position / context.SectorSize - 1L);
            this.difatPosition = CompoundFileWriter.WriteInt32At(writer, sector, this.difatPosition);
            context.Header.FatSectorCount++;
            // A DIFAT sector is added when difatPosition reaches SectorSize, which with 512-byte
            // sectors is the end of the header's slots (76 + 109 × 4 = 512). One is also added
            // when it reaches the last slot of a DIFAT sector, the slot kept for the link to the
            // next.
            bool flag3 = this.difatPosition == context.SectorSize;
            bool flag4 = (this.difatPosition + 4) % context.SectorSize == 0;
            bool flag5 = this.difatPosition > context.SectorSize;
            bool flag6 = flag4 && flag5;
            bool flag7 = flag3 || flag6;
            if (flag7)
            {
                this.AllocateDifatSector(writer, context, sector);
            }
        }

        /// <summary>
        /// Writes the new FAT sector as zeros and, right after it, sector + 1 filled with 0xFF
        /// bytes so that each slot reads -1; that second sector becomes the DIFAT sector. Its
        /// number goes into the previous DIFAT sector's last slot or, for the first one, into
        /// FirstDifatSector. The final seek returns to the start of the FAT sector so entries
        /// continue there.
        /// </summary>
        private void AllocateDifatSector(BinaryWriter writer, CompoundFileContext context, int sector)
        {
            writer.Write(new byte[context.SectorSize]);
            bool flag = this.difatPosition > context.SectorSize;
            if (flag)
            {
                this.difatPosition = CompoundFileWriter.WriteInt32At(writer, sector + 1, this.difatPosition);
            }
            else
            {
                context.Header.FirstDifatSector = sector + 1;
            }

            this.difatPosition = (int)writer.BaseStream.Position;
            for (int i = 0; i < context.SectorSize; i++)
            {
                writer.Write((sbyte)(-1));
            }

            writer.Seek(-(context.SectorSize * 2), SeekOrigin.Current);
        }

        /// <summary>
        /// Counts the FAT sectors the whole file will need, writes zeroed space for them at the
        /// end, then marks them in the FAT right after the three starting entries.
        /// </summary>
        private void ReserveFatSectors(BinaryWriter writer, int miniFatLength, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            int fatSectorCount = this.CalculateFatSectorCount(miniFatLength, entries, context);
            this.ReserveFatSpace(writer, context, fatSectorCount);
            this.WriteFatSectorMarkers(writer, context, fatSectorCount);
        }

        private void WriteFatSectorMarkers(BinaryWriter writer, CompoundFileContext context, int fatSectorCount)
        {
            writer.Seek(this.fatPosition, SeekOrigin.Begin);
            int lastSecId = this.WriteHeaderFatMarkers(writer, context, fatSectorCount);
            this.WriteDifatMarkers(writer, context, fatSectorCount, lastSecId);
            writer.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Sums the sectors the data needs, adds directory, FAT and DIFAT sectors, and divides by
        /// the SectorSize / 4 entries a FAT sector holds. For 300 data sectors of 512 bytes: 3 FAT
        /// sectors, 303 sectors in all, ceil(303 / 128) = 3 FAT sectors.
        /// </summary>
        private int CalculateFatSectorCount(int miniFatLength, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            long sectorCount = CompoundFileWriter.CountDataSectors(miniFatLength, entries, context);
            sectorCount = this.AddDirectorySectors(entries, context, sectorCount);
            sectorCount = this.AddFatAndDifatSectors(context, sectorCount);
            return this.GetTotalFatSectorCount(context, sectorCount);
        }

        /// <summary>
        /// Each DIFAT sector gets a -4 entry followed by -3 entries for the FAT sectors it lists,
        /// up to SectorSize / 4 - 1 per sector, until numSecInBat reaches fatSectorCount.
        /// FirstDifatSector is set from the count of sectors marked so far.
        /// </summary>
        private int WriteDifatMarkers(BinaryWriter writer, CompoundFileContext context, int fatSectorCount, int numSecInBat)
        {
            bool flag = context.Header.DifatSectorCount > 0;
            if (flag)
            {
                context.Header.FirstDifatSector = numSecInBat + 1;
            }

            for (int i = 0; i < context.Header.DifatSectorCount; i++)
            {
                this.WriteFatEntry(writer, -4, context);
                for (int j = 0; j < context.SectorSize / 4 - 1; j++)
                {
                    this.WriteFatEntry(writer, -3, context);
                    numSecInBat++;
                    bool flag2 = numSecInBat >= fatSectorCount;
                    if (flag2)
                    {
                        break;
                    }
                }

                bool flag3 = numSecInBat > fatSectorCount;
                if (flag3)
                {
                    break;
                }
            }

            return numSecInBat;
        }

        /// <summary>
        /// Writes a -3 for each further FAT sector that header slots 1 to 108 list, then one -2,
        /// and stops. For fatSectorCount 2 and no DIFAT, i = 1 writes -3, i = 2 writes -2, and 2 is
        /// returned, a count that includes sector 0.
        /// </summary>
        private int WriteHeaderFatMarkers(BinaryWriter writer, CompoundFileContext context, int fatSectorCount)
        {
            int result = 1;
            for (int i = 1; i < 109; i++)
            {
                bool flag = i < fatSectorCount + context.Header.DifatSectorCount;
                if (flag)
                {
                    this.WriteFatEntry(writer, -3, context);
                    result++;
                }
                else
                {
                    this.WriteFatEntry(writer, -2, context);
                    break;
                }
            }

            return result;
        }

        private void ReserveFatSpace(BinaryWriter writer, CompoundFileContext context, int fatSectorCount)
        {
            context.Header.DifatSectorCount = this.GetDifatSectorCount(fatSectorCount, context);
            writer.Write(new byte[(fatSectorCount + ((context.Header.DifatSectorCount > 0) ? (context.Header.DifatSectorCount - 1) : 0)) * context.SectorSize]);
        }

        private int GetTotalFatSectorCount(CompoundFileContext context, long sectorCount)
        {
            int fatSectors = this.DivideRoundUp((int)sectorCount, context.SectorSize / 4);
            return fatSectors + context.Header.DifatSectorCount;
        }

        private long AddFatAndDifatSectors(CompoundFileContext context, long sectorCount)
        {
            int fatSectors = this.DivideRoundUp((int)sectorCount, context.SectorSize / 4);
            context.Header.DifatSectorCount = this.GetDifatSectorCount(fatSectors, context);
            sectorCount += (long)(fatSectors + context.Header.DifatSectorCount);
            return sectorCount;
        }

        private long AddDirectorySectors(List<DirectoryEntry> entries, CompoundFileContext context, long sectorCount)
        {
            int entriesPerSector = context.SectorSize / 128;
            bool flag = entries.Count > entriesPerSector;
            if (flag)
            {
                int directorySectors = this.DivideRoundUp(entries.Count, entriesPerSector);
                sectorCount += (long)(directorySectors - 1);
            }

            return sectorCount;
        }

        /// <summary>
        /// Starts from the mini FAT bytes past its first sector, whose place is already laid out.
        /// It then adds the root and every stream of at least MiniStreamCutoff bytes, each rounded
        /// up to whole sectors. A 1300-byte stream with 512-byte sectors adds 1300 + 236 = 1536
        /// bytes, three sectors.
        /// </summary>
        private static long CountDataSectors(int miniFatLength, List<DirectoryEntry> entries, CompoundFileContext context)
        {
            long total = miniFatLength - context.SectorSize;
            foreach (DirectoryEntry entry in entries)
            {
                bool flag = entry.EntryType != DirectoryEntryType.RootStorageObject && entry.Size < context.Header.MiniStreamCutoff;
                if (!flag)
                {
                    long padding = context.SectorSize - entry.Size % context.SectorSize;
                    total += entry.Size;
                    bool flag2 = padding > 0L && padding < context.SectorSize;
                    if (flag2)
                    {
                        total += padding;
                    }
                }
            }

            return total / context.SectorSize;
        }

        /// <summary>
        /// The header lists 109 FAT sectors, and each DIFAT sector lists SectorSize / 4 - 1 more,
        /// its last slot linking onward. For 300 FAT sectors of 512 bytes: ceil(191 / 127) = 2
        /// DIFAT sectors.
        /// </summary>
        private int GetDifatSectorCount(int fatSectorCount, CompoundFileContext context)
        {
            bool flag = fatSectorCount > 109;
            int result;
            if (flag)
            {
                result = this.DivideRoundUp(fatSectorCount - 109, context.SectorSize / 4 - 1);
            }
            else
            {
                result = 0;
            }

            return result;
        }

        private void WriteFatEntry(BinaryWriter writer, int value, CompoundFileContext context)
        {
            writer.Write(value);
            this.EnsureFatSector(writer, context);
            this.fatPosition = (int)writer.BaseStream.Position;
        }

        /// <summary>
        /// Ceiling division for non-negative values: 303 and 128 give 3.
        /// </summary>
        private int DivideRoundUp(int value, int divisor)
        {
            return value % divisor != 0 ? (value / divisor + 1) : (value / divisor);
        }

        /// <summary>
        /// Packs every non-root stream with 0 &lt; Size &lt; MiniStreamCutoff into one mini stream
        /// and builds its mini FAT. The mini stream becomes the root entry's Data and Size
        /// (entries[0] is the root, as Build places it first). The returned mini FAT is padded to
        /// whole sectors.
        /// </summary>
        private byte[] BuildMiniStream(List<DirectoryEntry> entries, CompoundFileContext context)
        {
            MemoryStream miniStream = new MemoryStream();
            BinaryWriter miniStreamWriter = new BinaryWriter(miniStream);
            MemoryStream miniFatStream = new MemoryStream();
            BinaryWriter miniFatWriter = new BinaryWriter(miniFatStream);
            int miniSector = 0;
            foreach (DirectoryEntry entry in entries)
            {
                bool flag = entry.EntryType == DirectoryEntryType.RootStorageObject;
                bool flag2 = entry.Size <= 0L || entry.Size >= context.Header.MiniStreamCutoff;
                bool flag3 = !flag && !flag2;
                if (flag3)
                {
                    miniSector = this.AppendMiniStreamEntry(context, miniStreamWriter, miniFatWriter, miniSector, entry);
                }
            }

            entries[0].Size = miniStream.Length;
            entries[0].Data = miniStream.ToArray();
            CompoundFileWriter.PadToMultiple(miniFatWriter, context.SectorSize);
            return miniFatStream.ToArray();
        }

        /// <summary>
        /// Appends one stream padded to 64 bytes and writes its mini FAT chain. A 100-byte stream
        /// starting at mini sector 0 with 64-byte mini sectors writes entries 1 and -2 and returns
        /// 2, the next free mini sector.
        /// </summary>
        private int AppendMiniStreamEntry(CompoundFileContext context, BinaryWriter miniStreamWriter, BinaryWriter miniFatWriter, int miniSector, DirectoryEntry entry)
        {
            miniStreamWriter.Write(entry.Data);
            CompoundFileWriter.PadToMultiple(miniStreamWriter, 64);
            int covered = context.MiniSectorSize;
            entry.StartSector = miniSector;
            while (entry.Size > (long)covered)
            {
                covered += context.MiniSectorSize;
                miniFatWriter.Write(++miniSector);
            }

            miniFatWriter.Write(-2);
            return ++miniSector;
        }

        /// <summary>
        /// Pads with zeros up to the next multiple of blockSize, based on the stream's length; a
        /// length already on a multiple gets nothing. 1300 bytes with blockSize 512 gain 236.
        /// </summary>
        private static void PadToMultiple(BinaryWriter writer, int blockSize)
        {
            long padding = blockSize - writer.BaseStream.Length % blockSize;
            bool flag = padding > 0L && padding < (long)blockSize;
            if (flag)
            {
                writer.Write(new byte[padding]);
            }
        }

        /// <summary>
        /// Rewrites the first 76 header bytes in the order ReadHeader reads them; the 109 DIFAT
        /// slots after them were filled earlier and are left alone.
        /// </summary>
        private void WriteHeader(BinaryWriter writer, CompoundFileContext context)
        {
            writer.Seek(0, SeekOrigin.Begin);
            CompoundFileHeader header = context.Header;
            writer.Write(header.Signature);
            writer.Write(header.Clsid);
            writer.Write(header.MinorVersion);
            writer.Write(header.MajorVersion);
            writer.Write(header.ByteOrder);
            writer.Write(header.SectorShift);
            writer.Write(header.MiniSectorShift);
            writer.Write(header.Reserved);
            writer.Write(header.DirectorySectorCount);
            writer.Write(header.FatSectorCount);
            writer.Write(header.FirstDirectorySector);
            writer.Write(header.TransactionSignature);
            writer.Write(header.MiniStreamCutoff);
            writer.Write(header.FirstMiniFatSector);
            writer.Write(header.MiniFatSectorCount);
            writer.Write(header.FirstDifatSector);
            writer.Write(header.DifatSectorCount);
        }
    }
}
