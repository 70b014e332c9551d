/*
 * Loads a compound file into memory and exposes it as an IStorage. The file and stream
 * constructors read the 512-byte header, then the FAT and mini FAT, then the directory sector
 * chain. The directory entries are checked for a well-formed tree before a Directory rooted at
 * entry 0 is built from them. Storage calls are forwarded to that root. Close hands the whole
 * document to DocumentWriter, which rewrites the file unless readOnly is set. Dispose does not
 * save, so changes reach disk only through Close or WriteToStream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GrapeCity.SharpCells;

namespace GrapeCity.CompoundDocument.Managed
{
	internal class Document : IStorage
	{
		private bool disposed = false;
		private string fileName = string.Empty;

		/// <summary>
		/// Bytes per sector, 1 &lt;&lt; SectorShift, which is 512 for the default shift of 9.
		/// Sector n starts at (1 + n) * sectorSize, just past the header.
		/// </summary>
		internal int sectorSize;
		/// <summary>
		/// Next-sector table: fat[n] is the sector that follows n in its chain, and 0xfffffffe ends
		/// a chain.
		/// </summary>
		private uint[] fat;

        internal int miniSectorSize;
		/// <summary>
		/// Next-mini-sector table with the same layout as fat, but indexing mini sectors.
		/// </summary>
		private uint[] miniFat;
		private System.IO.Stream miniStream = null;

		private Header header;
		internal Directory Root;
		/// <summary>
		/// Set by the stream constructor and by the readOnly overload; when it is true, Close skips
		/// writing.
		/// </summary>
		public bool readOnly = false;

		public Document()
		{
			header = new Header();
			sectorSize = 1 << header.SectorShift;
			Root = new Directory("Root Entry", null, this);
			Root.IsRoot = true;
		}

		/// <summary>
		/// Opens an existing file for reading and writing. If the file does not exist, it makes an
		/// empty document with only a root entry and keeps fileName, so a later Close creates the
		/// file.
		/// </summary>
		public Document(string fileName)
		{
			try
			{
				using (FileStream reader = new FileStream(fileName, FileMode.Open))
				{
					using (BinaryReader br = new BinaryReader(reader))
					{
						this.fileName = fileName;
						Root = new Directory("Root Entry", null, this);

						this.ReadHeader(br);
						this.ReadFat(br);
						this.ReadDirectories(br);
						reader.Close();
					}
				}
			}
			catch (FileNotFoundException)
			{
				this.fileName = fileName;
				header = new Header();
				sectorSize = 1 << header.SectorShift;
				miniSectorSize = 1 << header.MiniSectorShift;
				Root = new Directory("Root Entry", null, this);
				Root.IsRoot = true;
			}
        }

		/// <summary>
		/// Reads a document from a caller-supplied stream and closes that stream when done.
		/// readOnly is forced on because fileName stays empty, and Close would have no file to
		/// write to.
		/// </summary>
		public Document(System.IO.Stream inputStream)
		{
			readOnly = true;
			try
			{
				using (BinaryReader br = new BinaryReader(inputStream))
				{
					Root = new Directory("Root Entry", null, this);
					this.ReadHeader(br);
					this.ReadFat(br);
					this.ReadDirectories(br);
					inputStream.Close();
				}
			}
			catch (FileNotFoundException)
			{
				header = new Header();
				sectorSize = 1 << header.SectorShift;
				miniSectorSize = 1 << header.MiniSectorShift;
				Root = new Directory("Root Entry", null, this);
				Root.IsRoot = true;
			}
		}

		/// <summary>
		/// Works like the path constructor, but opens the file with read-only access. It stores the
		/// caller's readOnly flag, which decides whether Close rewrites the file.
		/// </summary>
		public Document(string fileName, bool readOnly)
		{
			this.readOnly = readOnly;
			try
			{
				using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader br = new BinaryReader(reader))
					{
						this.fileName = fileName;
						Root = new Directory("Root Entry", null, this);

						this.ReadHeader(br);
						this.ReadFat(br);
						this.ReadDirectories(br);
						reader.Close();
					}
				}
			}
			catch (FileNotFoundException)
			{
				this.fileName = fileName;
				header = new Header();
				sectorSize = 1 << header.SectorShift;
				miniSectorSize = 1 << header.MiniSectorShift;
				Root = new Directory("Root Entry", null, this);
				Root.IsRoot = true;
			}
        }

		/// <summary>
		/// Created empty on first access and reused afterwards; Dispose releases it.
		/// </summary>
		public System.IO.Stream MiniStream
		{
			get
			{
				if (miniStream == null)
				{
					miniStream = new MemoryStream();
				}
				return miniStream;
			}
		}

		/// <summary>
		/// Builds fat by concatenating the entries of each FAT sector, first those listed in the
		/// header's 109 slots and then those listed in the DIFAT chain. It then reads the mini FAT
		/// by following its own sector chain through the newly built table.
		/// </summary>
		private void ReadFat(BinaryReader br)
		{
			ArrayList TemporaryFat = new ArrayList();
			uint SectorNumber;
			FatSectors FatSectors = this.Header.FatSectors;

			// The header holds at most 109 FAT sector numbers, and the first free slot
			// (0xFFFFFFFF) ends the list.
			for (uint I = 0; I < 109; I++)
			{
                if(FatSectors[I] == uint.MaxValue)
					break;
				br.BaseStream.Position = (1 + FatSectors[I]) * sectorSize;
				// Each sector yields sectorSize / 4 entries, for example 128 for 512-byte sectors.
				for (int i = 0; i < sectorSize / 4; i++)
				{
					SectorNumber = br.ReadUInt32();
					TemporaryFat.Add(SectorNumber);
				}
			}

			if (header.DifatSector != uint.MaxValue)
			{
				// A DIFAT chain longer than the file's sector count must loop, so counting against
				// this limit stops endless reading.
				long sectorLimit = br.BaseStream.Length / sectorSize;
				long difatCount = 0;
                for (uint DifatNumber = header.DifatSector; DifatNumber != uint.MaxValue && DifatNumber != 0xfffffffe; DifatNumber = br.ReadUInt32())
				{
					if (++difatCount > sectorLimit)
					{
						throw new InvalidDataException("Compound document structure is corrupted.");
					}
					long X_pos = (1 + DifatNumber) * sectorSize;
					// Every slot of a DIFAT sector except the last names a FAT sector, and free
					// slots are skipped. X_pos keeps the read position in the DIFAT sector while
					// the reader jumps away to copy each FAT sector.
					for (int i = 0; i < (sectorSize / 4) - 1; i++)
					{
						br.BaseStream.Position = X_pos;
						uint FatSectorNumber = br.ReadUInt32();
						X_pos = br.BaseStream.Position;
						if (FatSectorNumber == uint.MaxValue)
							continue;
						br.BaseStream.Position = (1 + FatSectorNumber) * sectorSize;
						for (int j = 0; j < sectorSize / 4; j++)
						{
							SectorNumber = br.ReadUInt32();
							TemporaryFat.Add(SectorNumber);
						}
					}
					// Leaves the reader on the sector's last slot, which the loop header then
					// reads as the next DIFAT sector number.
					br.BaseStream.Position = X_pos;
				}
			}
            
            this.fat = (uint[])TemporaryFat.ToArray(typeof(uint));

			ArrayList MFat = new ArrayList();
			if (header.MiniFatSector != uint.MaxValue)
			{
				int miniFatSectorCount = 0;
                for (uint I = header.MiniFatSector; I != 0xfffffffe && I != uint.MaxValue; I = (uint)TemporaryFat[(int)I])
				{
					// Rejects a chain that points outside the FAT, or that visits more sectors
					// than exist, which would mean a cycle.
					if (I >= TemporaryFat.Count || ++miniFatSectorCount > TemporaryFat.Count)
					{
						throw new InvalidDataException("Compound document structure is corrupted.");
					}
					br.BaseStream.Position = (1 + I) * sectorSize;
					for (int i = 0; i < sectorSize / 4; i++)
					{
						MFat.Add(br.ReadUInt32());
					}
				}
			}
			this.miniFat = (uint[])MFat.ToArray(typeof(uint));
		}

		public uint[] Fat
		{
			get
			{
				return fat;
			}
		}

		public uint[] MiniFat
		{
			get
			{
				return miniFat;
			}
		}


        private void ReadDirectories(BinaryReader br)
        {
			ArrayList list = new ArrayList();
			uint Xpos = this.Header.DirSector;
			// The unmanaged buffer is sized for the 512-byte Header and is reused for each
			// 128-byte directory entry.
			int size = Marshal.SizeOf(header);
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				int sectorCount = 0;
				while (Xpos != 0xfffffffe)
				{
					// The same range and cycle guard as for the mini FAT chain.
					if (Xpos >= this.fat.Length || ++sectorCount > this.fat.Length)
					{
						throw new InvalidDataException("Compound document structure is corrupted.");
					}
					br.BaseStream.Position = (1 + Xpos) * sectorSize;
					// Each directory sector packs sectorSize / 128 entries, for example 4 for 512
					// bytes. An entry's position in the list is the index that its siblings and
					// parent refer to.
					for (int i = 0; i < sectorSize / 128; i++)
					{
						Marshal.Copy(br.ReadBytes(128), 0, ptr, 128);
						list.Add(Marshal.PtrToStructure(ptr, typeof(DirectoryHeader)));
					}
					Xpos = this.fat[Xpos];
				}
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
			DirectoryHeader[] headers = (DirectoryHeader[])list.ToArray(typeof(DirectoryHeader));
			CheckDirectoryTree(headers);
			// Entry 0 is taken as the root, and the Directory constructor builds the rest from the
			// links in headers.
			Root = new Directory(headers[0], headers, null, this, br);
        }

		/// <summary>
		/// Walks the left, right and child links depth first from entry 0, and throws if a link is
		/// out of range or reaches an entry a second time. This ensures the links form a tree, so
		/// the recursive entry constructors cannot loop. 0xFFFFFFFF means no link, and a stream's
		/// child field is ignored.
		/// </summary>
		private static void CheckDirectoryTree(DirectoryHeader[] headers)
		{
			if (headers.Length == 0)
			{
				throw new InvalidDataException("Compound document structure is corrupted.");
			}
			bool[] visited = new bool[headers.Length];
			Stack<uint> pending = new Stack<uint>();
			visited[0] = true;
			pending.Push(0);
			while (pending.Count > 0)
			{
				DirectoryHeader entry = headers[pending.Pop()];
				uint[] links = { entry.LeftEntry, entry.RightEntry, entry.Type == EntryType.Stream ? uint.MaxValue : entry.Child };
				foreach (uint link in links)
				{
					if (link == uint.MaxValue)
					{
						continue;
					}
					if (link >= headers.Length || visited[link])
					{
						throw new InvalidDataException("Compound document structure is corrupted.");
					}
					visited[link] = true;
					pending.Push(link);
				}
			}
		}

        private void ReadHeader(BinaryReader br)
        {
			// The header is always the first 512 bytes. The sector sizes come from its shift
			// fields: shift 9 gives 512 and mini shift 6 gives 64.
			byte[] data = br.ReadBytes(512);
			IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Header)));
			Marshal.Copy(data, 0, ptr, 512);
			header = (Header)Marshal.PtrToStructure(ptr, typeof(Header));
			Marshal.FreeHGlobal(ptr);
			sectorSize = 1 << header.SectorShift;
			miniSectorSize = 1 << header.MiniSectorShift;
		}

		private Header Header
		{
			get
			{
				return header;
			}
		}

		#region IStorage Members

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
			get
			{
				return fileName;
			}

			set
			{
				fileName = value;
			}
		}

        /// <summary>
        /// Rewrites the whole file from the in-memory tree, replacing its previous content; a
        /// read-only document is left untouched.
        /// </summary>
        public void Close()
		{
			if (!this.readOnly)
			{
				DocumentWriter.Write(this);
			}
		}

		public void WriteToStream(System.IO.Stream stream)
		{
			DocumentWriter.WriteToStream(this, stream);
		}
        
		#region IDisposable Members

		/// <summary>
		/// The disposed flag makes repeated calls harmless; nothing is saved here.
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
