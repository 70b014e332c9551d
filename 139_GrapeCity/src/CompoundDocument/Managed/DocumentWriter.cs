/*
 * Turns an in-memory document tree into the compound file layout. It sizes every region first,
 * then writes a 512-byte header followed by the stream data sectors, the DIFAT sectors, the FAT
 * sectors and the directory sectors, where sector n starts at byte 512 + n * sectorSize. Each
 * helper seeks to absolute positions and fills its own part of the FAT. Order matters: child trees
 * must be built and entries indexed before any directory record is written, and the directory area
 * is zero-filled before records are placed in it by index.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace GrapeCity.CompoundDocument.Managed
{
    /// <summary>
    /// Writes a document with its whole structure into a compound file.
    /// </summary>
    internal class DocumentWriter
    {
        /// <summary>
        /// Writes the document into the given stream.
        /// </summary>
        /// <param name="document">The document to write.</param>
        /// <param name="stream">The target stream.</param>
        public static void WriteToStream(Document document, System.IO.Stream stream)
        {
            uint numberOfDirectories, numberOfDirectorySectors, numberOfSectors, numberOfFatSectors, numberOfDifatSectors;
            long difatPosition, fatPosition, directoriesPosition;
            uint directorySector;
            BinaryWriter writer;

            // streams are padded so that none of them goes into the mini stream
            foreach (DirectoryEntry entry in document.Root)
            {
                if (entry.IsStream)
                {
                    var streamEntry = (Stream)entry;
                    // This padding changes the document's own stream data in place, so the stored
                    // lengths grow too.
                    streamEntry.Data.Position = streamEntry.Data.Length;
                    if (streamEntry.Data.Length < 4096L)
                    {
                        int padding = (int)(4096L - streamEntry.Data.Length);
                        streamEntry.Data.Write(new byte[padding], 0, padding);
                    }
                }
            }

            // The + 1 counts the root itself. Each entry takes 128 bytes, so with 5 entries and
            // 512-byte sectors 640 / 512 = 1 with remainder 128, Math.Sign adds one for the
            // partial sector, and the result is 2 directory sectors.
            numberOfDirectories = NumberOfSubdirs(document.Root) + 1;
            numberOfDirectorySectors = (uint)((long)(numberOfDirectories * 128) / document.sectorSize + Math.Sign((long)(numberOfDirectories * 128) % document.sectorSize));
            numberOfSectors = NumberOfSectors(document.Root);
            numberOfFatSectors = DefineNumberOfFatSectors(numberOfSectors + numberOfDirectorySectors, document.sectorSize);
            numberOfDifatSectors = 0;
            // The header holds only 109 FAT locations, and DIFAT sectors hold the rest at
            // sectorSize / 4 - 1 per sector, since the last slot links to the next DIFAT sector.
            // Adding DIFAT sectors enlarges the space the FAT must cover, so the loop repeats
            // until the FAT count stops changing.
            if (numberOfFatSectors > 109)
            {
                uint previousNumberOfFatSectors;
                do
                {
                    previousNumberOfFatSectors = numberOfFatSectors;
                    numberOfDifatSectors = (uint)((long)(numberOfFatSectors - 109) / (document.sectorSize / 4 - 1) + Math.Sign((long)(numberOfFatSectors - 109) % (document.sectorSize / 4 - 1)));
                    long total = numberOfSectors + numberOfDirectorySectors + numberOfDifatSectors + numberOfFatSectors;
                    numberOfFatSectors = (uint)(total / (document.sectorSize / 4) + Math.Sign(total % (document.sectorSize / 4)));
                } while (previousNumberOfFatSectors != numberOfFatSectors);
            }

            // Each region starts at 512 bytes plus the sectors before it times the sector size.
            // directorySector is the index of the first directory sector, and the header stores
            // the same value.
            difatPosition = document.sectorSize * numberOfSectors + 512L;
            fatPosition = document.sectorSize * (numberOfSectors + numberOfDifatSectors) + 512L;
            directoriesPosition = document.sectorSize * (numberOfSectors + numberOfFatSectors + numberOfDifatSectors) + 512L;
            directorySector = numberOfSectors + numberOfDifatSectors + numberOfFatSectors;

            writer = new BinaryWriter(stream);
            WriteHeader(numberOfFatSectors, numberOfSectors, numberOfDifatSectors, writer);
            // Trees must be built before IndexDirectories turns the ChildRoot, Left and Right
            // links into entry indices.
            BuildTree(document.Root);
            IndexDirectories(document);
            // Zero-filling first leaves unused 128-byte slots as zeros and extends the stream to
            // its full length, because the directory area is the last region.
            WriteEmptyDirectories(directoriesPosition, writer, numberOfDirectorySectors, document);
            WriteDirectories(writer, fatPosition, directoriesPosition, document);
            if (numberOfDifatSectors > 0)
                WriteDifat(writer, difatPosition, numberOfSectors, numberOfFatSectors, numberOfDifatSectors, document);
            // These passes fill the FAT entries that WriteDirectories did not: markers for DIFAT
            // and FAT sectors, the directory chain and its end marker, and free entries for the
            // rest of the FAT.
            WriteDifatPositionInFat(writer, fatPosition, numberOfSectors, numberOfDifatSectors);
            WriteDirectoryPositionInFat(directorySector, numberOfDirectorySectors, fatPosition, writer);
            WriteFatPositionInFat(fatPosition, directorySector, numberOfDirectorySectors, writer, numberOfFatSectors, numberOfSectors, numberOfDifatSectors);
            WriteEmptySectorsInFat(fatPosition, directorySector, numberOfDirectorySectors, writer, directoriesPosition);
        }

        /// <summary>
        /// Finds the number of FAT sectors needed for the data sectors and for the FAT sectors themselves.
        /// </summary>
        private static uint DefineNumberOfFatSectors(uint numberOfDataSectors, int sectorSize)
        {
            // Every FAT sector holds sectorSize / 4 entries and must also cover itself, so the
            // count is recomputed until it is stable. For 200 data sectors at 512 bytes: ceil(200
            // / 128) = 2, then ceil(202 / 128) = 2, and the loop stops.
            uint count = (uint)((long)numberOfDataSectors / (sectorSize / 4) + Math.Sign((long)numberOfDataSectors % (sectorSize / 4)));
            uint previousCount;
            do
            {
                previousCount = count;
                count = (uint)((long)(numberOfDataSectors + count) / (sectorSize / 4) + Math.Sign((long)(numberOfDataSectors + count) % (sectorSize / 4)));
            } while (previousCount != count);
            return count;
        }

        /// <summary>
        /// Writes the document into the file it was created for.
        /// </summary>
        public static void Write(Document document)
        {
            // Only a document created with a file name can be written this way; otherwise
            // WriteToStream must be given a stream.
            if (document.FileName.Length == 0)
                throw new ApplicationException("Document file name was not specified.");
            // FileMode.Create truncates any existing file.
            var fs = new FileStream(document.FileName, FileMode.Create);
            WriteToStream(document, fs);
            fs.Flush();
            fs.Close();
        }

        private static void WriteDifatPositionInFat(BinaryWriter bw, long fatPosition, uint numberOfSectors, uint numberOfDifatSectors)
        {
            // DIFAT sectors come right after the data sectors, so DIFAT sector i has FAT entry
            // numberOfSectors + i.
            for (int index = 0; index < numberOfDifatSectors; index++)
            {
                bw.BaseStream.Position = fatPosition + (numberOfSectors + index) * 4L;
                bw.Write(0xFFFFFFFCu);
            }
        }

        private static void WriteDifat(BinaryWriter bw, long difatPosition, uint numberOfSectors, uint numberOfFatSectors, uint numberOfDifatSectors, Document document)
        {
            bw.BaseStream.Position = difatPosition;
            // The first pass marks every slot unused, except that each sector's last slot gets the
            // next DIFAT sector's number and the final slot gets end-of-chain. With 128 slots per
            // sector, slot 127 holds numberOfSectors + 1.
            for (int index = 0; index < (long)numberOfDifatSectors * (document.sectorSize / 4) - 1L; index++)
            {
                if ((index + 1) % (document.sectorSize / 4) == 0)
                    bw.Write((uint)(numberOfSectors + (index + 1) / (document.sectorSize / 4)));
                else
                    bw.Write(0xFFFFFFFFu);
            }
            bw.Write(0xFFFFFFFEu);

            // The second pass rewinds and writes the locations of FAT sectors 109 and up, skipping
            // link slots. With 128 slots, fatIndex 109 to 235 fill slots 0 to 126; at 236, (236 -
            // 108) % 128 == 0, so slot 127 is skipped.
            bw.BaseStream.Position = difatPosition;
            for (int fatIndex = 109; fatIndex < numberOfFatSectors; fatIndex++)
            {
                if ((fatIndex - 108) % (document.sectorSize / 4) == 0)
                    bw.BaseStream.Position += 4L;
                bw.Write((uint)(numberOfSectors + numberOfDifatSectors + fatIndex));
            }
        }

        /// <summary>
        /// For a storage, the middle child (index len / 2) becomes ChildRoot, and the halves on
        /// either side go to the overload, which adds them to that root middle-first. With 5
        /// children, child 2 is the root, then 0 and 1, then 3 and 4 are added. Every child is then
        /// handled the same way.
        /// </summary>
        private static void BuildTree(DirectoryEntry directoryEntry)
        {
            if (!directoryEntry.IsStream)
            {
                if (directoryEntry.Childs.Length > 2)
                {
                    int len = directoryEntry.Childs.Length;
                    directoryEntry.ChildRoot = directoryEntry.Childs[len / 2];
                    DirectoryEntry[] de = new DirectoryEntry[len / 2];
                    Array.Copy(directoryEntry.Childs, 0, de, 0, len / 2);

                    BuildTree(de, directoryEntry.ChildRoot);
                    DirectoryEntry[] de1 = new DirectoryEntry[len - (len / 2) - 1];
                    Array.Copy(directoryEntry.Childs, ((len / 2) + 1), de1, 0, len - (len / 2) - 1);

                    BuildTree(de1, directoryEntry.ChildRoot);
                }
                else if (directoryEntry.Childs.Length == 2)
                {
                    directoryEntry.ChildRoot = directoryEntry.Childs[0];
                    directoryEntry.ChildRoot.Add(directoryEntry.Childs[1]);
                }
                else if (directoryEntry.Childs.Length == 1)
                {
                    directoryEntry.ChildRoot = directoryEntry.Childs[0];
                }
                foreach (DirectoryEntry de in directoryEntry.Childs)
                    BuildTree(de);
            }
        }

        /// <summary>
        /// Every entry is passed to Add on the same root, the middle one first and then each half
        /// recursively; an empty array adds nothing.
        /// </summary>
        public static void BuildTree(DirectoryEntry[] entries, DirectoryEntry root)
        {
            int iLen = entries.Length;
            if (iLen > 2)
            {
                root.Add(entries[iLen / 2]);
                DirectoryEntry[] de = new DirectoryEntry[iLen / 2];
                Array.Copy(entries, 0, de, 0, iLen / 2);

                BuildTree(de, root);
                DirectoryEntry[] de1 = new DirectoryEntry[iLen - (iLen / 2) - 1];
                Array.Copy(entries, ((iLen / 2) + 1), de1, 0, iLen - (iLen / 2) - 1);

                BuildTree(de1, root);
            }
            else if (iLen == 2)
            {
                root.Add(entries[0]);
                root.Add(entries[1]);
            }
            else if (iLen == 1)
            {
                root.Add(entries[0]);
            }
        }

        private static void WriteEmptySectorsInFat(long fatPosition, uint dirSector, uint dirSectors, BinaryWriter bw, long dirsPosition)
        {
            // FAT sectors sit directly before the directory sectors, so dirsPosition is also the
            // end of the FAT. Everything after the last directory sector's entry is marked free.
            bw.BaseStream.Position = fatPosition + (dirSector + dirSectors) * 4u;
            while (bw.BaseStream.Position < dirsPosition)
                bw.Write(0xFFFFFFFFu);
        }

        private static void WriteFatPositionInFat(long fatPosition, uint dirSector, uint dirSectors, BinaryWriter bw, uint numberOfFatSectors, uint numberOfSectors, uint numberOfDifatSectors)
        {
            // This puts end-of-chain on the last directory sector, which
            // WriteDirectoryPositionInFat leaves unset, and then marks each FAT sector's own entry
            // with 0xFFFFFFFD.
            bw.BaseStream.Position = fatPosition + (dirSector + dirSectors - 1u) * 4u;
            bw.Write(0xFFFFFFFEu);
            for (int index = 0; index < numberOfFatSectors; index++)
            {
                bw.BaseStream.Position = fatPosition + (numberOfSectors + numberOfDifatSectors + index) * 4L;
                bw.Write(0xFFFFFFFDu);
            }
        }

        private static void WriteDirectoryPositionInFat(uint dirSector, uint dirSectors, long fatPosition, BinaryWriter bw)
        {
            // Each directory sector's entry points to the next one. With only one directory sector
            // the loop does nothing.
            for (uint sector = dirSector; sector < dirSector + dirSectors - 1u; sector++)
            {
                bw.BaseStream.Position = fatPosition + sector * 4u;
                bw.Write(sector + 1u);
            }
        }

        private static void WriteDirectories(BinaryWriter bw, long fatPosition, long dirsPosition, Document document)
        {
            // Streams are placed one after another from sector 0, in enumeration order, so their
            // total equals NumberOfSectors.
            int sector = 0;
            foreach (DirectoryEntry entry in document.Root)
            {
                // Storages and the root have no data, so they keep end-of-chain as their starting
                // sector.
                entry.Header.StartingSector = 0xFFFFFFFE;
                if (entry is Directory)
                    entry.Header.ClsId = Guid.NewGuid();

                if (entry.IsStream)
                {
                    int firstSector = sector;
                    bw.BaseStream.Position = (long)(sector * document.sectorSize + 512);
                    var reader = new BinaryReader(((Stream)entry).Data);
                    reader.BaseStream.Position = 0L;
                    byte[] data = reader.ReadBytes((int)reader.BaseStream.Length);
                    bw.Write(data);
                    // A partial last sector still takes a whole sector, so the next stream starts
                    // on the next sector boundary.
                    sector += (int)(((Stream)entry).Data.Length / document.sectorSize + Math.Sign(((Stream)entry).Data.Length % document.sectorSize));
                    // The chain points each sector to the next one. A 4096-byte stream at sector 0
                    // with 512-byte sectors uses sectors 0 to 7: entries 0 to 6 hold 1 to 7, and
                    // entry 7 gets end-of-chain.
                    for (int index = firstSector; index < sector - 1; index++)
                    {
                        bw.BaseStream.Position = fatPosition + index * 4;
                        bw.Write(index + 1);
                    }
                    bw.BaseStream.Position = fatPosition + (sector - 1) * 4;
                    bw.Write(0xFFFFFFFEu);
                    entry.Header.StartingSector = (uint)firstSector;
                }

                if (entry.IsStream)
                {
                    entry.Header.Type = EntryType.Stream;
                    entry.Header.SizeLow = (uint)((Stream)entry).Data.Length;
                }
                else if (((Directory)entry).IsRoot)
                {
                    entry.Header.Type = EntryType.Root;
                }
                else
                {
                    entry.Header.Type = EntryType.Storage;
                }

                entry.Header.Name = new byte[64];
                // Names take two bytes per character in UTF-16, and the 64-byte buffer has room
                // for 32 characters. NameLength counts the terminating null, so "Root Entry" with
                // 10 characters gives 22.
                Array.Copy(Encoding.Unicode.GetBytes(entry.Name), entry.Header.Name, entry.Name.Length * 2);
                entry.Header.NameLength = (ushort)((entry.Name.Length + 1) * 2);

                // A record's slot comes from its Index, so IndexDirectories must run first.
                bw.BaseStream.Position = dirsPosition + 128u * entry.Index;
                byte[] buffer = new byte[Marshal.SizeOf(typeof(DirectoryHeader))];
                // The header is marshalled through unmanaged memory to get its exact byte layout,
                // and that memory is freed before the bytes are written.
                IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DirectoryHeader)));
                Marshal.StructureToPtr<DirectoryHeader>(entry.Header, pointer, false);
                Marshal.Copy(pointer, buffer, 0, buffer.Length);
                Marshal.FreeHGlobal(pointer);
                bw.Write(buffer);
            }
        }

        private static void WriteEmptyDirectories(long dirsPosition, BinaryWriter bw, uint dirSectors, Document document)
        {
            bw.BaseStream.Position = dirsPosition;
            // This writes four zero bytes at a time until it reaches the end of the directory
            // area.
            while (bw.BaseStream.Position != dirsPosition + (long)dirSectors * document.sectorSize)
                bw.Write(0);
        }

        private static void IndexDirectories(Document document)
        {
            // Indices follow the same enumeration order that WriteDirectories uses, with the root
            // first at index 0.
            uint index = 0;
            foreach (DirectoryEntry entry in document.Root)
            {
                entry.Index = index;
                index++;
            }

            foreach (DirectoryEntry entry in document.Root)
            {
                // Any link that is null stays at whatever value the header already holds.
                if (entry.ChildRoot != null)
                    entry.Header.Child = entry.ChildRoot.Index;
                if (entry.Left != null)
                    entry.Header.LeftEntry = entry.Left.Index;
                if (entry.Right != null)
                    entry.Header.RightEntry = entry.Right.Index;
            }
        }

        private static Header WriteHeader(uint numberOfFatSectors, uint numberOfSectors, uint numberOfDifatSectors, BinaryWriter bw)
        {
            var header = new Header();
            FatSectors fatSectors = header.FatSectors;
            // Header FAT slots beyond the real FAT sectors are marked unused.
            for (uint index = numberOfFatSectors; index < 109u; index++)
                fatSectors[index] = 0xFFFFFFFF;

            // The first min(n, 109) FAT sectors are listed here. FAT sectors follow the data and
            // DIFAT sectors, so FAT sector i is at numberOfSectors + numberOfDifatSectors + i.
            for (int index = 0; index < (numberOfFatSectors > 109u ? 109u : numberOfFatSectors); index++)
                fatSectors[index] = (uint)(numberOfSectors + numberOfDifatSectors + index);

            // DifatSector points to the first DIFAT sector; when there are none, it keeps its
            // end-of-chain default.
            if (numberOfDifatSectors > 0)
                header.DifatSector = numberOfSectors;
            header.NumberOfSectsInFat = numberOfFatSectors;
            header.NumberOfSectsInDifat = numberOfDifatSectors;
            header.DirSector = numberOfSectors + numberOfDifatSectors + numberOfFatSectors;

            // The marshalled header is exactly 512 bytes and fills the space before sector 0.
            byte[] buffer = new byte[Marshal.SizeOf<Header>(header)];
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf<Header>(header));
            Marshal.StructureToPtr<Header>(header, pointer, false);
            Marshal.Copy(pointer, buffer, 0, buffer.Length);
            Marshal.FreeHGlobal(pointer);
            bw.Write(buffer);
            return header;
        }

        private static uint NumberOfSectors(Directory directory)
        {
            uint count = 0;
            foreach (DirectoryEntry entry in directory.childs)
            {
                if (entry.IsStream)
                {
                    uint length = (uint)((Stream)entry).Data.Length;
                    // This counts whole sectors per stream, rounding up: 5000 bytes at 512 gives 9
                    // with remainder 392, so 10 sectors.
                    count += (uint)((long)length / directory.Document.sectorSize + Math.Sign((long)length % directory.Document.sectorSize));
                }
                else
                {
                    count += NumberOfSectors((Directory)entry);
                }
            }
            return count;
        }

        private static uint NumberOfSubdirs(Directory directory)
        {
            // This counts every stream and storage below the directory, at every depth, but not
            // the directory itself.
            uint count = 0;
            uint streams = 0;
            uint storages = 0;
            foreach (DirectoryEntry entry in directory.childs)
            {
                if (entry.IsStream)
                {
                    streams++;
                }
                else
                {
                    storages++;
                    count += NumberOfSubdirs((Directory)entry);
                }
            }
            count += streams;
            count += storages;
            return count;
        }
    }
}
