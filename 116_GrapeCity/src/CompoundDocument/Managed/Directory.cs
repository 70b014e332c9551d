/*
 * Represents a storage node of a compound document and serves the IStorage operations on it:
 * finding, creating and listing child streams and storages by name. Parsed nodes are built from
 * the directory header array read from a file, and nodes made by CreateStorage start empty. The
 * header constructor recurses. Each entry adds its child subtree to itself and adds its left and
 * right siblings to its parent's list, so the parent's childs flattens the whole sibling tree. The
 * root entry also copies its sector chain into the document's mini stream. Childs returns a
 * name-sorted copy, and DirectoryEnumerator walks it to yield each directory before its
 * descendants.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.SharpCells;

namespace GrapeCity.CompoundDocument.Managed
{
    /// <summary>
    /// Holds its direct children in childs, in the order they were constructed or created rather
    /// than in name order.
    /// </summary>
    internal class Directory : DirectoryEntry, IStorage, IDisposable
    {
        /// <summary>
        /// Root
        /// </summary>
        internal bool IsRoot;

        /// <summary>
        /// Child Root
        /// </summary>
        private DirectoryEntry childRoot;

        /// <summary>
        /// Childs
        /// </summary>
        internal ArrayList childs = new ArrayList();

        /// <summary>
        /// Number of directory constructors currently running on this thread
        /// </summary>
        [ThreadStatic]
        private static int constructionDepth;

        /// <summary>
        /// Builds this entry from its header, then recursively constructs its child subtree and its
        /// siblings. A ThreadStatic counter tracks how many Directory constructors are nested on
        /// this thread. If that depth reaches the number of headers, the header links must loop, so
        /// InvalidDataException is thrown instead of recursing without end.
        /// </summary>
        public Directory(DirectoryHeader header, DirectoryHeader[] directoryHeaders, Directory parent, Document document, BinaryReader br)
        {
            if (constructionDepth >= directoryHeaders.Length)
                throw new InvalidDataException();
            // The finally block undoes this increment even when a nested constructor throws, so
            // the counter stays correct for later loads on the same thread.
            constructionDepth++;
            try
            {
                this.Parent = parent;
                this.Document = document;
                // NameLength counts the terminating zero character, which takes two bytes in
                // UTF-16, so it is dropped. For example, "Root Entry" has 10 characters,
                // NameLength 22, and 20 bytes are decoded. A NameLength below 2 gives a negative
                // count, and GetString throws.
                int length = header.NameLength - 2;
                this.name = Encoding.Unicode.GetString(header.Name, 0, length);
                this.IsRoot = header.Type == EntryType.Root;
                this.header = header;
                if (this.IsRoot)
                {
                    // A valid chain can't visit more sectors than the file holds, so passing this
                    // count means the FAT chain loops.
                    long sectorCount = br.BaseStream.Length / document.sectorSize;
                    long sectorsRead = 0;
                    // Follows the FAT from StartingSector until the end-of-chain marker
                    // 0xFFFFFFFE; each entry gives the next sector number.
                    for (uint position = header.StartingSector; position != 0xFFFFFFFEu; position = document.Fat[(int)position])
                    {
                        if (++sectorsRead > sectorCount)
                            throw new InvalidDataException();
                        // The file header fills the first sector-sized block, so sector n starts
                        // at sectorSize * (n + 1); with 512-byte sectors, sector 3 is at offset
                        // 2048.
                        br.BaseStream.Position = document.sectorSize * (1 + position);
                        // Whole sectors are appended, so padding in the last sector is copied into
                        // the mini stream as well.
                        document.MiniStream.Write(br.ReadBytes(document.sectorSize), 0, document.sectorSize);
                    }
                    // Rewinds the mini stream so later readers of small streams start from offset
                    // zero.
                    document.MiniStream.Position = 0;
                }
                // uint.MaxValue means no entry, matching the defaults in DirectoryHeader. The
                // child's own constructor then adds its siblings to this directory. Entry types
                // other than Storage and Stream are not added.
                if (header.Child != uint.MaxValue && directoryHeaders[header.Child].Type == EntryType.Storage)
                {
                    this.childs.Add(new Directory(directoryHeaders[header.Child], directoryHeaders, this, document, br));
                }
                else if (header.Child != uint.MaxValue && directoryHeaders[header.Child].Type == EntryType.Stream)
                {
                    this.childs.Add(new Stream(directoryHeaders[header.Child], directoryHeaders, this, document, br));
                }
                // Left and right links point to siblings in the same storage, so they are added to
                // the parent's list rather than to this one.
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
                constructionDepth--;
            }
        }

        /// <summary>
        /// Directory ctor
        /// </summary>
        /// <param name="name">Name of directory</param>
        /// <param name="parent">Parent directory</param>
        /// <param name="document">Document</param>
        public Directory(string name, Directory parent, Document document)
        {
            // Creates an empty directory with a default header and no children, as CreateStorage
            // needs.
            this.header = new DirectoryHeader();
            this.Document = document;
            this.name = name;
            this.Parent = parent;
            // IsRoot is already false by default, so this only repeats it for a parentless
            // directory.
            if (this.Parent == null)
            {
                this.IsRoot = false;
            }
        }

        /// <summary>
        /// Copies childs into a new array and sorts it with DirComparer on every call; the
        /// underlying list keeps its own order.
        /// </summary>
        public override DirectoryEntry[] Childs
        {
            get
            {
                DirectoryEntry[] result = (DirectoryEntry[])this.childs.ToArray(typeof(DirectoryEntry));
                Array.Sort(result, new DirComparer());
                return result;
            }
        }

        public override IEnumerator GetEnumerator()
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

        public override DirectoryEntry ChildRoot
        {
            get
            {
                return this.childRoot;
            }
            set
            {
                this.childRoot = value;
            }
        }

        /// <summary>
        /// Directory enumerator
        /// </summary>
        internal class DirectoryEnumerator : IEnumerator
        {
            private Directory root;
            /// <summary>
            /// True until MoveNext has returned the directory itself, which always comes first.
            /// </summary>
            private bool firstTime;
            private DirectoryEntry currentChild;
            /// <summary>
            /// Enumerator over the subtree of currentChild; MoveNext drains it before moving to the
            /// next child.
            /// </summary>
            private IEnumerator currentChildEnumerator;
            private IEnumerator childsEnumerator;
            private object current;

            /// <summary>
            /// Directory enumerator ctor
            /// </summary>
            /// <param name="root">Root directory</param>
            public DirectoryEnumerator(Directory root)
            {
                this.root = root;
                this.Reset();
            }

            /// <summary>
            /// Takes a fresh sorted snapshot of the children and primes the first child's
            /// enumerator. When there are no children, currentChildEnumerator stays as it was, and
            /// MoveNext then falls through to the exhausted child list.
            /// </summary>
            public void Reset()
            {
                this.childsEnumerator = this.root.Childs.GetEnumerator();
                if (this.childsEnumerator.MoveNext())
                {
                    this.currentChild = (DirectoryEntry)this.childsEnumerator.Current;
                    this.currentChildEnumerator = this.currentChild.GetEnumerator();
                }
                this.firstTime = true;
            }

            public object Current
            {
                get
                {
                    return this.current;
                }
            }

            /// <summary>
            /// Yields the root, then everything the current child's enumerator produces, then moves
            /// on through the remaining children. Because each Directory child yields itself before
            /// its own children, directories come out in preorder.
            /// </summary>
            public bool MoveNext()
            {
                if (this.firstTime)
                {
                    this.firstTime = false;
                    this.current = this.root;
                    return true;
                }
                else if (this.currentChildEnumerator != null && this.currentChildEnumerator.MoveNext())
                {
                    this.current = this.currentChildEnumerator.Current;
                    return true;
                }
                else
                {
                    // Skips children whose enumerators produce nothing and keeps looking until one
                    // yields an item or the children run out.
                    while (this.childsEnumerator.MoveNext())
                    {
                        this.currentChild = (DirectoryEntry)this.childsEnumerator.Current;
                        this.currentChildEnumerator = this.currentChild.GetEnumerator();
                        if (this.currentChildEnumerator.MoveNext())
                        {
                            this.current = this.currentChildEnumerator.Current;
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Holds nothing to release; the mini stream and the reader belong to the document.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Provides access to named child stream, creates new one if necessary
        /// </summary>
        /// <param name="name">Stream name</param>
        /// <returns>Stream</returns>
        public System.IO.Stream CreateStream(string name)
        {
            // Any existing child with the same name blocks creation, storage or stream. The name
            // check is an ordinal, case-sensitive string comparison.
            Stream stream;
            foreach (object o in childs)
            {
                if (((DirectoryEntry)o).Name == name)
                    throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("AlreadyAdded"), "Stream"));
            }
            stream = new Stream(name, this, Document);
            childs.Add(stream);
            return stream.Data;
        }

        /// <summary>
        /// Gets named stream, stream must already exists
        /// </summary>
        /// <param name="name">Stream name</param>
        /// <returns>Stream</returns>
        public System.IO.Stream OpenStream(string name)
        {
            // Returns the data of the first stream with this exact name; a storage of the same
            // name is passed over. Throws ArgumentOutOfRangeException when no stream matches.
            foreach (DirectoryEntry d in childs)
                if (d.Name == name && d.IsStream)
                    return ((Stream)d).Data;
            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Stream", name));
        }

        /// <summary>
        /// Gets named stream, stream must already exists
        /// </summary>
        /// <param name="name">Stream name</param>
        /// <param name="readOnly"></param>
        /// <returns>Stream</returns>
        public System.IO.Stream OpenStream(string name, bool readOnly)
        {
            // Delegates to the one-argument overload; readOnly plays no part in the lookup.
            return OpenStream(name);
        }

        /// <summary>
        /// Provides access to named child storage, creates new one if necessary
        /// </summary>
        /// <param name="name">Storage name</param>
        /// <returns>Child storage</returns>
        public IStorage CreateStorage(string name)
        {
            // Uses the same duplicate-name rule as CreateStream, so a storage can't share a name
            // with any sibling.
            Directory storage;
            foreach (object o in childs)
            {
                if (((DirectoryEntry)o).Name == name)
                    throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("AlreadyAdded"), "Storage"));
            }
            storage = new Directory(name, this, Document);
            childs.Add(storage);
            return storage;
        }

        /// <summary>
        /// Gets named storage, storage must already exists
        /// </summary>
        /// <param name="name">Storage name</param>
        /// <returns>Storage</returns>
        public IStorage OpenStorage(string name)
        {
            // Returns the first non-stream child with this exact name; otherwise throws
            // ArgumentOutOfRangeException.
            foreach (DirectoryEntry d in childs)
                if (d.Name == name && !d.IsStream)
                    return (IStorage)d;
            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("NotFound"), "Storage", name));
        }

        /// <summary>
        /// Gets named storage, storage must already exists
        /// </summary>
        /// <param name="name">Storage name</param>
        /// <param name="readOnly"></param>
        /// <returns>Storage</returns>
        public IStorage OpenStorage(string name, bool readOnly)
        {
            return OpenStorage(name);
        }

        /// <summary>
        /// Gets list of child streams
        /// </summary>
        /// <returns>Child streams list</returns>
        public string[] GetStreams()
        {
            // Names come in childs order, unsorted, unlike the Childs property.
            ArrayList streams = new ArrayList();

            foreach (DirectoryEntry d in childs)
                if (d.IsStream)
                    streams.Add(d.Name);

            return (string[])streams.ToArray(typeof(string));
        }

        /// <summary>
        /// Gets list of child storages
        /// </summary>
        /// <returns>Child storages</returns>
        public string[] GetStorages()
        {
            ArrayList storages = new ArrayList();

            foreach (DirectoryEntry d in childs)
                if (!d.IsStream)
                    storages.Add(d.Name);

            return (string[])storages.ToArray(typeof(string));
        }

        /// <summary>
        /// Does nothing, close doesn't need to be called
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Writing a directory to a stream is not supported
        /// </summary>
        /// <param name="stream"></param>
        public void WriteToStream(System.IO.Stream stream)
        {
            // Always throws, so callers can't serialize a single directory through this path.
            throw new System.NotImplementedException(Resources.GetString("DirectoryWriteToStream"));
        }
    }
}
