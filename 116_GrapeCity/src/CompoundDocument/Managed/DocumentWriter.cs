/*
 * Serialises an in-memory compound document in this order: header, stream data sectors, DIFAT
 * sectors, FAT sectors, then directory sectors. Each region's size is computed first, so every
 * position is known before writing starts. Every short stream is padded to 4096 bytes, so all data
 * sits in regular sectors. Each storage's children are balanced into a binary tree and the entries
 * are numbered. Data chains and directory entries are written next, and then the FAT entries for
 * the DIFAT, directory and FAT sectors are filled in, with the rest marked free. The call order
 * matters: indices must exist before entries are written, and the FAT is filled in pieces.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using GrapeCity.SharpCells;

namespace GrapeCity.CompoundDocument.Managed
{
	internal class DocumentWriter
	{
		#region internal static void WriteToStream(Document document, Stream stream)

		/// <summary>
		/// Mutates the document: stream data is padded, and tree links, indices, starting sectors
		/// and storage ClsIds are rewritten on every call.
		/// </summary>
		public static void WriteToStream(Document document, System.IO.Stream stream)
		{
			foreach (DirectoryEntry directoryEntry in document.Root)
			{
				if (directoryEntry.IsStream == true)
				{
					Stream st = (Stream)directoryEntry;
					// Streams under 4096 bytes (the header's mini stream cutoff) get zero bytes
					// appended, so 100 bytes become 4096 and no mini FAT is needed. The padded
					// length is what later goes into SizeLow.
					st.Data.Position = st.Data.Length;
					if (st.Data.Length < 4096)
					{
						int i = (int)(4096 - st.Data.Length);
						st.Data.Write(new byte[i], 0, i);
					}
				}
			}

			// Every entry below the root plus the root itself, at 128 bytes each.
			uint NumberOfDirs = NumberOfSubdirs(document.Root) + 1;
			// Ceiling division: Math.Sign of the remainder adds one sector for a partial one. For
			// example, 5 entries give 640 bytes, and 640 / 512 is 1 remainder 128, so 2 sectors.
			uint NumberOfDirSectors = (uint)((NumberOfDirs * 128) / document.sectorSize + Math.Sign((NumberOfDirs * 128) % document.sectorSize));
			uint NumberOfDataSectors = NumberOfSectors(document.Root);
			// The FAT must also cover its own sectors, hence the fixed-point helper.
			uint NumberOfFatSectors = DefineNumberOfFatSectors(NumberOfDataSectors + NumberOfDirSectors, document.sectorSize);
			uint NumberOfDifatSectors = 0;
			// Past 109 FAT sectors the header has no slots left, so DIFAT sectors list the rest,
			// at sectorSize / 4 - 1 per sector because the last slot links onward. The FAT must
			// also cover the DIFAT sectors, so both counts are recomputed until the FAT count
			// stops changing. For example, 150 FAT sectors at 512 bytes leave 41 over, which needs
			// one DIFAT sector.
			if (NumberOfFatSectors > 109)
			{
                uint Xnum;
				do
				{
					Xnum = NumberOfFatSectors;
					NumberOfDifatSectors = (uint)((NumberOfFatSectors - 109) / ((document.sectorSize / 4) - 1) + Math.Sign((NumberOfFatSectors - 109) % ((document.sectorSize / 4) - 1)));
					NumberOfFatSectors = (uint)((NumberOfDataSectors + NumberOfDirSectors + NumberOfDifatSectors + NumberOfFatSectors) / (document.sectorSize / 4) + Math.Sign((NumberOfDataSectors + NumberOfDirSectors + NumberOfDifatSectors + NumberOfFatSectors) % (document.sectorSize / 4)));
				} while (Xnum != NumberOfFatSectors);
			}
			// Region offsets in file order after the 512-byte header: data, then DIFAT, then FAT,
			// then directory. dirSector is the number of the directory's first sector.
			long fatPosition = document.sectorSize * (NumberOfDataSectors + NumberOfDifatSectors) + 512;
			long difatPosition = document.sectorSize * NumberOfDataSectors + 512;
			long dirsPosition = document.sectorSize * (NumberOfDataSectors + NumberOfFatSectors + NumberOfDifatSectors) + 512;
            uint dirSector = (NumberOfDataSectors + NumberOfDifatSectors + NumberOfFatSectors);
            BinaryWriter bw = new BinaryWriter(stream);
			//Writing Header
			Header header = WriteHeader(NumberOfFatSectors, NumberOfDataSectors, NumberOfDifatSectors, bw);
			//End of Header
			//Start of tree sorting
			BuildTree((DirectoryEntry)document.Root);
			//End of tree sorting
			//Indexing directories
			IndexDirectories(document);
			//end of indexing

			//start of writing empty directories
			WriteEmptyDirectories(dirsPosition, bw, NumberOfDirSectors, document);
			//end of writing empty directories
			//start of writing data(directories, streams)

			WriteDirectories(bw, fatPosition, dirsPosition, document);

			//end of writing data
			if (NumberOfDifatSectors > 0)
			{
				WriteDifat(bw, difatPosition, NumberOfDataSectors, NumberOfFatSectors, NumberOfDifatSectors, document);
			}
			//filling FAT with Difat sectors
			WriteDifatPositionInFat(bw, fatPosition, NumberOfDataSectors, NumberOfDifatSectors);
			//finishing filling

			//Directories
			//directories sectors
			WriteDirectoryPositionInFat(dirSector, NumberOfDirSectors, fatPosition, bw);
			//Fat
			//filling data after directory with 0xfffffffe
			WriteFatPositionInFat(fatPosition, dirSector, NumberOfDirSectors, bw, NumberOfFatSectors, NumberOfDataSectors, NumberOfDifatSectors);
			//data sectors
			//data sectors written before
			//Filling empty sectors in Fat
			WriteEmptySectorsInFat(fatPosition, dirSector, NumberOfDirSectors, bw, dirsPosition);
		}

		/// <summary>
		/// Finds the smallest FAT sector count that holds entries for the given sectors plus the
		/// FAT sectors themselves, repeating ceiling division until it settles. Example with
		/// 512-byte sectors (128 entries each) and 200 sectors: the first guess is ceil(200/128) =
		/// 2, then ceil(202/128) = 2, so the result is 2.
		/// </summary>
		private static uint DefineNumberOfFatSectors(UInt32 numberOfDataSectors, int sectorSize)
		{
			uint num = (uint)(numberOfDataSectors / (sectorSize / 4) + Math.Sign(numberOfDataSectors % (sectorSize / 4)));
			uint num2 = num;
			do
			{
				num2 = num;
				num = (uint)((numberOfDataSectors + num) / (sectorSize / 4) + Math.Sign((numberOfDataSectors + num) % (sectorSize / 4)));
			} while (num2 != num);
			return num;

		}

		/// <summary>
		/// Throws ApplicationException when the document has no file name. FileMode.Create
		/// truncates an existing file before the document is written into it.
		/// </summary>
		public static void Write(Document document)
		{
            if (document.FileName.Length == 0)
			{
				throw new ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("NotSpecifyed"), "file name"));
			}
			FileStream st = new FileStream(document.FileName, FileMode.Create);
			WriteToStream(document, st);
			st.Flush();
			st.Close();
		}

		/// <summary>
		/// Writes 0xFFFFFFFC into the FAT entry of each DIFAT sector; these sectors sit right after
		/// the data sectors.
		/// </summary>
		private static void WriteDifatPositionInFat(BinaryWriter bw, Int64 fatPosition, UInt32 numberOfSectors, UInt32 numberOfDifatSectors)
		{
			uint value = 0xfffffffc;
			for (int i = 0; i < numberOfDifatSectors; i++)
			{
				bw.BaseStream.Position = fatPosition + (numberOfSectors + i) * 4;
				bw.Write(value);
			}
		}

		/// <summary>
		/// Makes two passes over the DIFAT region. The first pass marks every slot free, except
		/// that each sector's last slot links to the next DIFAT sector and the very last slot ends
		/// the chain with 0xfffffffe. With 128 slots and 2 sectors, slot 127 holds numberOfSectors
		/// + 1 and slot 255 holds the end marker. The second pass rewinds and writes the numbers of
		/// FAT sectors 109 onward, stepping over the link slots.
		/// </summary>
		private static void WriteDifat(BinaryWriter bw, long difatPosition, UInt32 numberOfSectors, UInt32 numberOfFatSectors, UInt32 numberOfDifatSectors, Document document)
		{
			bw.BaseStream.Position = difatPosition;
			for (int i = 0; i < (numberOfDifatSectors * (document.sectorSize / 4)) - 1; i++)
			{
				if (((i + 1) % (document.sectorSize / 4)) == 0)
				{
					bw.Write((uint)(numberOfSectors + ((i + 1) / (document.sectorSize / 4))));
				}
				else
				{
					bw.Write(uint.MaxValue);
				}
			}
			bw.Write(0xfffffffe);
			bw.BaseStream.Position = difatPosition;
			for (int j = 109; j < numberOfFatSectors; j++)
			{
				// After every sectorSize / 4 - 1 entries the writer reaches a link slot, for
				// example at j = 236 with 512-byte sectors. It skips those 4 bytes so the link
				// written in the first pass survives.
				if (((j - 108) % (document.sectorSize / 4)) == 0)
				{
					bw.BaseStream.Position += 4;						
				}
				bw.Write((uint)(numberOfSectors + numberOfDifatSectors + j));
			}
		}

		#endregion
		#region TreeSorting

		/// <summary>
		/// Makes the middle child the ChildRoot and adds the halves on either side under it, so
		/// each storage's children form a balanced binary tree. With five children, child 2 is the
		/// root and children 0, 1, 3 and 4 are added below it. It then recurses into every child to
		/// do the same for nested storages.
		/// </summary>
		private static void BuildTree(DirectoryEntry directoryEntry)
		{
			if (!directoryEntry.IsStream)
			{
                if(directoryEntry.Childs.Length > 2)
				{
					int length = directoryEntry.Childs.Length;
					directoryEntry.ChildRoot = directoryEntry.Childs[length / 2];
					var array1 = new DirectoryEntry[length / 2];
					Array.Copy(directoryEntry.Childs, 0, array1, 0, length / 2);
					BuildTree(array1, directoryEntry.ChildRoot);
					var array2 = new DirectoryEntry[length - (length / 2) - 1];
					Array.Copy(directoryEntry.Childs, length / 2 + 1, array2, 0, length - (length / 2) - 1);
					BuildTree(array2, directoryEntry.ChildRoot);
				}
				else
				{
					if (directoryEntry.Childs.Length == 2)
					{
						directoryEntry.ChildRoot = directoryEntry.Childs[0];
						directoryEntry.ChildRoot.Add(directoryEntry.Childs[1]);
					}
					else
					{
						if (directoryEntry.Childs.Length == 1)
						{
							directoryEntry.ChildRoot = directoryEntry.Childs[0];
						}
					}
				}
                foreach (var _directoryEntry in directoryEntry.Childs)
                {
                    BuildTree(_directoryEntry);
                }
			}
		}
        
        /// <summary>
        /// Builds a tree of directories from array with balancing
        /// </summary>
        /// <param name="entries">array which contents directories</param>
        /// <param name="root">root of the tree</param>
        /// adds each directory and stream respectively in recursive function
        /// separates array to smaller ones and calls function self
        public static void BuildTree(DirectoryEntry[] entries, DirectoryEntry root)
		{
			// Adds the middle entry before recursing into each half, so entries near the middle
			// sit higher in the tree. Two entries are added in order, and an empty array adds
			// nothing.
			int length = entries.Length;
			if (length > 2)
			{
				root.Add(entries[length / 2]);
				var array1 = new DirectoryEntry[length / 2];
				Array.Copy(entries, 0, array1, 0, length / 2);
				BuildTree(array1, root);
				var array2 = new DirectoryEntry[length - (length / 2) - 1];
				Array.Copy(entries, length / 2 + 1, array2, 0, (length - (length / 2) - 1));
				BuildTree(array2, root);
				return;
			}
			if (length == 2)
			{
				root.Add(entries[0]);
				root.Add(entries[1]);
				return;
			}
			if (length == 1)
			{
				root.Add(entries[0]);
				return;
			}
		}

		#endregion

        /// <summary>
        /// Marks as free the FAT entries from just after the last directory sector up to the end of
        /// the FAT region, which ends where the directory begins. This covers the unused tail of
        /// the last FAT sector.
        /// </summary>
        private static void WriteEmptySectorsInFat(long fatPosition, uint dirSector, uint dirSectors, BinaryWriter bw, long dirsPosition)
        {
            bw.BaseStream.Position = fatPosition + (dirSector + dirSectors) * 4;
            while (bw.BaseStream.Position < dirsPosition)
            {
                bw.Write(uint.MaxValue);
            }
        }

        /// <summary>
        /// Ends the directory chain at its last sector, then writes 0xFFFFFFFD into the FAT entry
        /// of each FAT sector.
        /// </summary>
        private static void WriteFatPositionInFat(long fatPosition, uint dirSector, uint dirSectors, BinaryWriter bw, uint numberOfFatSectors, uint numberOfSectors, uint numberOfDifatSectors)
        {
            bw.BaseStream.Position = fatPosition + (dirSector + dirSectors - 1) * 4;
            bw.Write(0xfffffffe);
            for (int i = 0; i < numberOfFatSectors; i++)
            {
                bw.BaseStream.Position = fatPosition + (numberOfSectors + numberOfDifatSectors + i) * 4;
                bw.Write(0xfffffffd);
            }
        }

        /// <summary>
        /// Links each directory sector to the next one; WriteFatPositionInFat ends the chain at the
        /// last.
        /// </summary>
        private static void WriteDirectoryPositionInFat(uint dirSector, uint dirSectors, long fatPosition, BinaryWriter bw)
        {
            for (uint i = dirSector; i < dirSector + dirSectors - 1; i++)
            {
                bw.BaseStream.Position = fatPosition + i * 4;
                bw.Write(i + 1);
            }
        }

        /// <summary>
        /// Walks every entry the root yields. Streams are written back to back from data sector 0,
        /// with directorySector holding the next free data sector, and their FAT chains are written
        /// as they go. Every entry then gets its type, size, name and starting sector and is
        /// marshalled into its 128-byte directory slot at its Index.
        /// </summary>
        private static void WriteDirectories(BinaryWriter bw, long fatPosition, long dirsPosition, Document document)
        {
            uint directorySector = 0;
            foreach (DirectoryEntry entry in document.Root)
            {
                entry.Header.StartingSector = 0xfffffffe;
                if (entry is Directory)
                {
                    // Storages get a new random ClsId on each write.
                    entry.Header.ClsId = Guid.NewGuid();
                }
                if (entry.IsStream)
                {
                    uint st = directorySector;
                    bw.BaseStream.Position = directorySector * document.sectorSize + 512;
                    BinaryReader br = new BinaryReader(((Stream)entry).Data, Encoding.Default, true);
                    br.BaseStream.Position = 0;
                    byte[] data = br.ReadBytes((int)br.BaseStream.Length);
                    bw.Write(data);
                    // Counts the sectors used, rounded up. A 1300-byte stream starting at sector 3
                    // takes 3 sectors, so FAT[3] = 4, FAT[4] = 5 and FAT[5] = 0xfffffffe.
                    directorySector += (uint)(((Stream)entry).Data.Length / document.sectorSize + Math.Sign(((Stream)entry).Data.Length % document.sectorSize));
                    for (int i = (int)st; i < directorySector - 1; i++)
                    {
                        bw.BaseStream.Position = fatPosition + (i) * 4;
                        bw.Write(i + 1);
                    }
                    bw.BaseStream.Position = fatPosition + ((directorySector - 1) * 4);
                    bw.Write(0xfffffffe);
                    entry.Header.StartingSector = st;
                }

                if (entry.IsStream)
                {
                    entry.Header.Type = EntryType.Stream;
                    entry.Header.SizeLow = (uint)((Stream)entry).Data.Length;
                }
                else
                {
                    if (((Directory)entry).IsRoot)
                    {
                        entry.Header.Type = EntryType.Root;
                    }
                    else
                    {
                        entry.Header.Type = EntryType.Storage;
                    }
                }
                // Name is a fixed 64-byte UTF-16 field, and NameLength counts the terminating
                // null, so Root Entry (10 characters) gives 22. Array.Copy throws for names longer
                // than 32 characters.
                entry.Header.Name = new byte[64];
                Array.Copy(System.Text.Encoding.Unicode.GetBytes(entry.Name), entry.Header.Name, entry.Name.Length * 2);
                entry.Header.NameLength = (ushort)((entry.Name.Length + 1) * 2);
                //writing of each directory information
                bw.BaseStream.Position = dirsPosition + 128 * entry.Index;
                byte[] buffer = new byte[Marshal.SizeOf(typeof(DirectoryHeader))];
                IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DirectoryHeader)));
                Marshal.StructureToPtr(entry.Header, ptr, false);
                Marshal.Copy(ptr, buffer, 0, buffer.Length);
                Marshal.FreeHGlobal(ptr);
                bw.Write(buffer);
            }
        }

        /// <summary>
        /// Zero-fills the whole directory region first, so slots that WriteDirectories leaves
        /// unwritten read as empty and the output reaches the end of the file.
        /// </summary>
        private static void WriteEmptyDirectories(long dirsPosition, BinaryWriter bw, uint dirSectors, Document document)
        {
            bw.BaseStream.Position = dirsPosition;

            while (bw.BaseStream.Position != (dirsPosition + dirSectors * document.sectorSize))
            {
                bw.Write((int)0);
            }
        }

        /// <summary>
        /// Numbers the entries in enumeration order. A second pass, run once every index is known,
        /// turns the ChildRoot, Left and Right references into header indices; a null reference
        /// leaves the header's existing value.
        /// </summary>
        private static void IndexDirectories(Document document)
        {
            UInt32 directoryIndex = 0;
            foreach (DirectoryEntry entry in document.Root)
            {
                entry.Index = directoryIndex;
                directoryIndex++;
            }

            foreach (DirectoryEntry entry in document.Root)
            {
                if (entry.ChildRoot != null)
                {
                    entry.Header.Child = entry.ChildRoot.Index;
                }
                if (entry.Left != null)
                {
                    entry.Header.LeftEntry = entry.Left.Index;
                }
                if (entry.Right != null)
                {
                    entry.Header.RightEntry = entry.Right.Index;
                }
            }
        }

        #region private static Header WriteHeader(UInt32 numberOfFatSectors, UInt32 numberOfSectors, UInt32 numberOfDifatSectors, BinaryWriter bw)

        /// <summary>
        /// Fills the header's FAT slots with the numbers of the first FAT sectors, which follow the
        /// data and DIFAT sectors, and marks the remaining slots free. If DIFAT sectors exist, the
        /// first one is the sector just after the data. Example: 10 data sectors, no DIFAT and 1
        /// FAT sector give slot 0 = 10 and DirSector = 11.
        /// </summary>
        private static Header WriteHeader(UInt32 numberOfFatSectors, UInt32 numberOfSectors, UInt32 numberOfDifatSectors, BinaryWriter bw)
        {
            Header header = new Header();
            FatSectors fatSectors = header.FatSectors;
            for (uint j = numberOfFatSectors; j < 109; j++)
            {
                fatSectors[j] = uint.MaxValue;
            }
            for (int i = 0; i < (numberOfFatSectors > 109 ? 109 : numberOfFatSectors); i++)
            {
                fatSectors[i] = (uint)(numberOfSectors + numberOfDifatSectors + i);
            }
            if (numberOfDifatSectors > 0)
            {
                header.DifatSector = numberOfSectors;
            }
            header.NumberOfSectsInFat = numberOfFatSectors;
            header.NumberOfSectsInDifat = numberOfDifatSectors;
            header.DirSector = numberOfSectors + numberOfDifatSectors + numberOfFatSectors;
            byte[] cabhead = new byte[Marshal.SizeOf(header)];
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(header));
            Marshal.StructureToPtr(header, ptr, false);
            Marshal.Copy(ptr, cabhead, 0, cabhead.Length);
            Marshal.FreeHGlobal(ptr);
            bw.Write(cabhead);
            return header;
        }
        #endregion

        #region private static UInt32 NumberOfSectors(Directory directory)

        /// <summary>
        /// Counts the data sectors needed by every stream under the directory, recursively,
        /// rounding each stream up on its own. Streams of 4096 and 5000 bytes at 512 per sector
        /// take 8 + 10 = 18.
        /// </summary>
        private static uint NumberOfSectors(Directory directory)
        {
            uint numOfSect = 0;
            foreach (DirectoryEntry entry in directory.childs)
            {
                if (entry.IsStream)
                {
                    uint length = (uint)((Stream)entry).Data.Length;
                    numOfSect += (uint)(length / directory.Document.sectorSize + Math.Sign(length % directory.Document.sectorSize));
                }
                else
                {
                    numOfSect += NumberOfSectors((Directory)entry);
                }
            }
            return numOfSect;

        }
        #endregion

        #region private static UInt32 NumberOfSubdirs(Directory directory)

        /// <summary>
        /// Counts every stream and storage below the directory at all depths, but not the directory
        /// itself. A root with two streams and a storage holding one stream gives 4.
        /// </summary>
        private static UInt32 NumberOfSubdirs(Directory directory)
        {
            uint numOfSubdirs = 0;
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
                    numOfSubdirs += NumberOfSubdirs((Directory)entry);
                }
            }
            numOfSubdirs = numOfSubdirs + streams + storages;
            return numOfSubdirs;
        }

        #endregion
    }
}
