/*
 * Represents a stream entry of a compound document and holds its whole content in a MemoryStream.
 * When loading from a file, the constructor first builds the entry's left and right siblings into
 * the parent's child list. It then copies the entry's data from regular sectors or mini sectors,
 * depending on its size. Enumerating a Stream yields only itself.
 */
using System.IO;
using System.Collections;
using System.Text;

namespace GrapeCity.CompoundDocument.Managed
{
	internal class Stream : DirectoryEntry
	{
		private System.IO.Stream stream;

		/// <summary>
		/// Depth of nested sibling construction on this thread. Reaching the number of headers
		/// throws, which bounds recursion along a long sibling chain.
		/// </summary>
		[System.ThreadStatic]
		private static int constructionDepth;

		public Stream(DirectoryHeader header, DirectoryHeader[] directoryHeaders, Directory parent, Document document, BinaryReader br)
		{
			if (constructionDepth >= directoryHeaders.Length)
				throw new InvalidDataException();
			constructionDepth++;
			try
			{
			this.header = header;
			this.Parent = parent;
			this.Document = document;
			// NameLength counts the two-byte terminator, so those bytes are dropped before
			// decoding: 22 gives 20 bytes, which is 10 characters.
			int ln = (int)header.NameLength;
			--ln;
			--ln;
			name = Encoding.Unicode.GetString(header.Name, 0, ln);
            // Siblings are flattened into the parent's childs list, and entries of other types are
            // skipped.
            if (header.LeftEntry != uint.MaxValue)
			{
				if (directoryHeaders[header.LeftEntry].Type == EntryType.Storage)
                {
                    this.Parent.childs.Add(new Directory(directoryHeaders[header.LeftEntry], directoryHeaders, parent, document, br));
				}
				else if (directoryHeaders[header.LeftEntry].Type == EntryType.Stream)
				{
					this.Parent.childs.Add(new Stream(directoryHeaders[header.LeftEntry], directoryHeaders, parent, document, br));
				}
			}
            if (header.RightEntry != uint.MaxValue)
			{
				if (directoryHeaders[header.RightEntry].Type == EntryType.Storage)
				{
					this.Parent.childs.Add(new Directory(directoryHeaders[header.RightEntry], directoryHeaders, parent, document, br));
				}
				else if (directoryHeaders[header.RightEntry].Type == EntryType.Stream)
				{
					this.Parent.childs.Add(new Stream(directoryHeaders[header.RightEntry], directoryHeaders, parent, document, br));
				}
			}
			}
			finally
			{
				constructionDepth--;
			}

            stream = new MemoryStream();
			// Data of 4096 bytes or more follows the FAT chain of full sectors. Smaller data
			// follows the mini FAT through the document's mini stream, miniSectorSize bytes at a
			// time.
			if (header.SizeLow + header.SizeHigh >= 4096)
			{
				int sectorCount = 0;
				for (uint i = header.StartingSector; i != 0xfffffffe; i = document.Fat[(int)i])
				{
					if (i >= document.Fat.Length || ++sectorCount > document.Fat.Length)
					{
						throw new InvalidDataException("Compound document structure is corrupted.");
					}
					br.BaseStream.Position = document.sectorSize * (1 + i);
					stream.Write(br.ReadBytes(document.sectorSize), 0, document.sectorSize);
				}
			}
			else
			{
				uint i = header.StartingSector;
                BinaryReader _br = new BinaryReader(document.MiniStream, Encoding.Default, true);
                int miniSectorCount = 0;
                for (; i != 0xfffffffe; i = document.MiniFat[(int)i])
				{
                    if (i >= document.MiniFat.Length || ++miniSectorCount > document.MiniFat.Length)
                    {
                        throw new InvalidDataException("Compound document structure is corrupted.");
                    }
                    _br.BaseStream.Position = (document.miniSectorSize * i);
                    stream.Write(_br.ReadBytes(document.miniSectorSize), 0, document.miniSectorSize);
				}
			}
			// Chains cover whole sectors, so the copied data is cut back to the recorded size.
			stream.SetLength(header.SizeLow + header.SizeHigh);
			stream.Position = 0;
		}

		public Stream(string name, Directory parent, Document document)
		{
			this.header = new DirectoryHeader();
			this.Document = document;
			this.Parent = parent;
			this.name = name;
			this.stream = new MemoryStream();
		}

		public System.IO.Stream Data
		{
			get
			{
				return this.stream;
			}
		}

		#region IEnumerable Members
        public override IEnumerator GetEnumerator()
		{
			return new StreamEnumerator(this);
		}
        
		/// <summary>
		/// Yields the stream once: the first MoveNext returns true, and later calls return false
		/// until Reset.
		/// </summary>
		internal class StreamEnumerator : IEnumerator
		{
			public Stream stream;
			public bool firstTime;

			public StreamEnumerator(Stream stream)
			{
				this.stream = stream;
				Reset();
			}

			public void Reset()
			{
				firstTime = true;
			}

			public object Current
			{
				get
				{
					return stream;
				}
			}

			public bool MoveNext()
			{
				if (firstTime)
				{
					firstTime = false;
					return true;
				}
				return false;
			}
		}
		#endregion

		#region IEntry Members

		public override bool IsStream
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
} 
