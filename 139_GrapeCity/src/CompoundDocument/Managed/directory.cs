/*
 * Represents a storage node of a compound file and builds its subtree from the flat array of
 * directory headers read from disk. The reading constructor recurses. A header's child link
 * becomes an entry of this node, while its left and right sibling links become entries of the
 * parent, so a whole sibling tree flattens into one child list. A thread-static depth counter
 * bounds that recursion by the header count. For the root, the constructor also copies the sector
 * chain named by its starting sector into the document's mini stream. The IStorage members then
 * create, find and list children by exact name in that list, and the enumerator walks the tree
 * root first, then children in sorted order.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace GrapeCity.CompoundDocument.Managed
{
	internal class Directory : DirectoryEntry, IStorage, IDisposable
	{
		/// <summary>
		/// Direct children in insertion order; Childs hands out a sorted copy instead.
		/// </summary>
		internal ArrayList childs = new ArrayList();
		internal bool IsRoot;
		DirectoryEntry childRoot;
		/// <summary>
		/// Thread-static so loads on different threads keep separate counts; the constructor
		/// increments it on entry and decrements it in finally, so a throw deep in the recursion
		/// leaves it balanced.
		/// </summary>
		[ThreadStatic] static int depth;

		/// <summary>
		/// uint.MaxValue means no link; any other index must fall inside the array, e.g. with 4
		/// headers an index of 4 throws.
		/// </summary>
		private static void CheckEntry(uint index, DirectoryHeader[] directoryHeaders)
		{
			if (index != uint.MaxValue && index >= directoryHeaders.Length)
				throw new InvalidDataException("Invalid directory entry in compound document.");
		}

		public Directory(DirectoryHeader header, DirectoryHeader[] directoryHeaders, Directory parent, Document document, BinaryReader br)
		{
			depth++;
			try
			{
			// A valid tree cannot nest deeper than it has entries, so exceeding the header count
			// means the links loop, e.g. an entry whose child is itself.
			if (depth > directoryHeaders.Length)
				throw new InvalidDataException("Invalid directory tree in compound document.");
			this.Parent = parent;
			Document = document;

			// The last two bytes counted by NameLength are left out of the decoded UTF-16 name,
			// e.g. a NameLength of 22 gives 20 bytes, or 10 characters; a NameLength below 2 makes
			// GetString throw.
			int len = header.NameLength - 2;
			this.name = Encoding.Unicode.GetString(header.Name, 0, len);

			IsRoot = (header.Type == EntryType.Root);
			this.header = header;

			if (IsRoot)
			{
				// The root's starting sector heads the mini stream chain in the FAT; each sector
				// is appended to MiniStream until the end-of-chain marker 0xFFFFFFFE stops the
				// loop.
				uint sector = header.StartingSector;
				// Caps the walk at one step per FAT entry, so a chain that loops throws instead of
				// running forever.
				int remaining = document.Fat.Length;
				while (sector != 0xFFFFFFFE)
				{
					if (sector >= document.Fat.Length || remaining-- <= 0)
						throw new InvalidDataException("Invalid sector chain in compound document.");
					// Sector n starts at sectorSize * (n + 1) because the first sector-sized block
					// holds the file header, e.g. with 512-byte sectors sector 3 starts at byte
					// 2048.
					br.BaseStream.Position = document.sectorSize * (1 + sector);
					document.MiniStream.Write(br.ReadBytes(document.sectorSize), 0, document.sectorSize);
					sector = document.Fat[sector];

				}
				// Rewinds so later readers of the mini stream start at offset 0 rather than at its
				// end.
				document.MiniStream.Position = 0;
			}

			// All three links are checked before any of them is used to index directoryHeaders.
			CheckEntry(header.Child, directoryHeaders);
			CheckEntry(header.LeftEntry, directoryHeaders);
			CheckEntry(header.RightEntry, directoryHeaders);
			if (header.Child != uint.MaxValue)
			{
				// A linked entry that is neither a storage nor a stream is skipped without an
				// error.
				if (directoryHeaders[header.Child].Type == EntryType.Storage)
				{
					this.childs.Add(new Directory(directoryHeaders[header.Child], directoryHeaders, this, document, br));
				}
				else if (directoryHeaders[header.Child].Type == EntryType.Stream)
				{
					this.childs.Add(new Stream(directoryHeaders[header.Child], directoryHeaders, this, document, br));
				}
			}

			// Siblings share this node's parent, so they join Parent.childs; each sibling's
			// constructor in turn adds its own siblings there, flattening the sibling tree.
			if (header.LeftEntry != uint.MaxValue)
			{
				if (directoryHeaders[header.LeftEntry].Type == EntryType.Storage)
				{
					this.Parent.childs.Add(new Directory(directoryHeaders[header.LeftEntry], directoryHeaders, this.Parent, document, br));
				}
				else if (directoryHeaders[header.LeftEntry].Type == EntryType.Stream)
				{
					this.Parent.childs.Add(new Stream(directoryHeaders[header.LeftEntry], directoryHeaders, this.Parent, document, br));
				}
			}

			if (header.RightEntry != uint.MaxValue)
			{
				if (directoryHeaders[header.RightEntry].Type == EntryType.Storage)
				{
					this.Parent.childs.Add(new Directory(directoryHeaders[header.RightEntry], directoryHeaders, this.Parent, document, br));
				}
				else if (directoryHeaders[header.RightEntry].Type == EntryType.Stream)
				{
					this.Parent.childs.Add(new Stream(directoryHeaders[header.RightEntry], directoryHeaders, this.Parent, document, br));
				}
			}
			}
			finally
			{
				depth--;
			}
		}

		/// <summary>
		/// Builds an unlinked node for a newly created storage; its fresh DirectoryHeader has no
		/// child or sibling links.
		/// </summary>
		public Directory(string name, Directory parent, Document document)
		{
			header = new DirectoryHeader();

			Document = document;
			this.name = name;
			Parent = parent;
			if (this.Parent == null)
				IsRoot = false;
		}

		public override DirectoryEntry[] Childs 
		{
			get 
			{
				// Copies and sorts on every call, so callers get DirComparer order and changing
				// the returned array leaves childs untouched.
				DirectoryEntry[] childsArray = (DirectoryEntry[])childs.ToArray(typeof(DirectoryEntry));
				Array.Sort(childsArray, new DirComparer());
				return childsArray;
			}
		}

		public override IEnumerator GetEnumerator ()
		{
			return new DirectoryEnumerator(this);
		}

		public override bool IsStream 
		{
			get 
			{
				return false;
			}
		}

		/// <summary>
		/// Enumerates depth-first: the storage itself first, then each child's own enumeration in
		/// sorted order. Current is null until the first MoveNext.
		/// </summary>
		internal class DirectoryEnumerator : IEnumerator 
		{
			Directory root;
			bool firstTime;
			DirectoryEntry currentChild;
			IEnumerator currentChildEnumerator;
			IEnumerator childsEnumerator;
			object current;

			public DirectoryEnumerator(Directory root)
			{
				this.root = root;
				Reset();
			}

			public void Reset() {
				// Takes a fresh sorted snapshot of the children, so entries added later appear
				// only after the next Reset; the first child's enumerator is primed here.
				childsEnumerator = root.Childs.GetEnumerator();

				if (childsEnumerator.MoveNext())
				{
					currentChild = (DirectoryEntry) childsEnumerator.Current;
					currentChildEnumerator = currentChild.GetEnumerator();
				}

				firstTime = true;
			}

			public object Current 
			{
				get { return current; }
			}

			public bool MoveNext() 
			{
				// The first call yields the storage itself before any child.
				if (firstTime)
				{
					firstTime = false;
					current = root;
					return true;
				}
				else if (currentChildEnumerator != null && currentChildEnumerator.MoveNext())
				{
					current = currentChildEnumerator.Current;
					return true;
				}
				else 
				{
					// Advances to the next child whose enumeration yields something, skipping
					// children that yield nothing; false once all are exhausted.
					while (childsEnumerator.MoveNext())
					{
						this.currentChild = (DirectoryEntry) childsEnumerator.Current;
						this.currentChildEnumerator = currentChild.GetEnumerator();
						if (currentChildEnumerator.MoveNext())
						{
							current = currentChildEnumerator.Current;
							return true;
						}
					}
				}
				return false;
			}
		}

		public override DirectoryEntry ChildRoot
		{
			get { return childRoot; }
			set { childRoot = value; }
		}

		#region IStorage Members

        /// <summary>
        /// Names must be unique among all children, storages and streams alike; a duplicate throws
        /// ArgumentOutOfRangeException. The caller writes into the returned Data stream.
        /// </summary>
        public System.IO.Stream CreateStream(string name)
        {
            foreach (DirectoryEntry dirEntry in childs)
            {
                if (dirEntry.Name == name)
                    throw new ArgumentOutOfRangeException("Stream " + name + " was already added.");
            }
            Stream st = new Stream(name, this, Document);
            childs.Add(st);
            return st.Data;
        }

        /// <summary>
        /// Matches the first child with exactly this name (case-sensitive string equality) that is
        /// a stream; a storage of the same name does not match.
        /// </summary>
        public System.IO.Stream OpenStream(string name)
        {
            foreach (DirectoryEntry dirEntry in childs)
            {
                if (dirEntry.Name == name && dirEntry.IsStream)
                    return ((Stream)dirEntry).Data;
            }
            throw new ArgumentOutOfRangeException("Stream " + name + " was not found.");
        }

        public System.IO.Stream OpenStream(string name, bool readOnly)
        {
            return OpenStream(name);
        }

        /// <summary>
        /// Same uniqueness rule as CreateStream; the new node shares this node's Document and is
        /// returned for further nesting.
        /// </summary>
        public IStorage CreateStorage(string name)
        {
            foreach (DirectoryEntry de in childs)
            {
                if (de.Name == name)
                    throw new ArgumentOutOfRangeException("Stream " + name + " was already added.");
            }
            Directory d = new Directory(name, this, Document);
            childs.Add(d);
            return d;
        }

        /// <summary>
        /// Returns the first non-stream child with exactly this name, or throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IStorage OpenStorage(string name)
        {
            foreach (DirectoryEntry de in childs)
            {
                if (de.Name == name && !de.IsStream)
                    return (IStorage)de;
            }
            throw new ArgumentOutOfRangeException("Stream " + name + " was not found.");
        }

        public IStorage OpenStorage(string name, bool readOnly)
        {
            return OpenStorage(name);
        }

        /// <summary>
        /// Names come in insertion order of childs, not sorted; an empty storage yields an empty
        /// array.
        /// </summary>
        public string[] GetStreams()
        {
            ArrayList list = new ArrayList();
            foreach (DirectoryEntry de in childs)
            {
                if (de.IsStream)
                    list.Add(de.Name);
            }
            return (string[])list.ToArray(typeof(string));
        }

        public string[] GetStorages()
        {
            ArrayList list = new ArrayList();
            foreach (DirectoryEntry de in childs)
            {
                if (!de.IsStream)
                    list.Add(de.Name);
            }
            return (string[])list.ToArray(typeof(string));
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IStorage Members

        public void Close()
        {
        }

        /// <summary>
        /// A single storage node cannot be serialised alone; the owning Document's WriteToStream
        /// writes the file.
        /// </summary>
        public void WriteToStream(System.IO.Stream stream)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
