using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
namespace GrapeCity.CompoundDocument.Managed
{
    /// <summary>
    /// Stream class represents the stream node in the compound file. It contains
    ///  a memory stream for editing and non editing.
    /// </summary>
    internal class Stream : DirectoryEntry
    {
        MemoryStream stream;
        [ThreadStatic] static int depth;

        /// <summary>
        /// Constructor called when parsing document from its root.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="directoryHeaders"></param>
        /// <param name="parent"></param>
        /// <param name="document"></param>
        /// <param name="br"></param>
        public Stream(DirectoryHeader header, DirectoryHeader[] directoryHeaders, Directory parent, Document document, BinaryReader br)
        {
            this.header = header;
            Parent = parent;
            this.Document = document;

            var nameLen = header.NameLength - 2;
            name = System.Text.Encoding.Unicode.GetString(header.Name, 0, nameLen);

            if (depth >= directoryHeaders.Length)
                throw new InvalidDataException("Invalid directory tree in compound document.");
            depth++;
            try
            {
            if (header.LeftEntry != 0xFFFFFFFF)
            {
                CheckEntryIndex(header.LeftEntry, directoryHeaders);
                if (directoryHeaders[header.LeftEntry].Type == EntryType.Storage)
                {
                    Parent.childs.Add(new Directory(directoryHeaders[header.LeftEntry], directoryHeaders, Parent, document, br));
                }
                else if (directoryHeaders[header.LeftEntry].Type == EntryType.Stream)
                {
                    Parent.childs.Add(new Stream(directoryHeaders[header.LeftEntry], directoryHeaders, Parent, document, br));
                }
            }

            if (header.RightEntry != 0xFFFFFFFF)
            {
                CheckEntryIndex(header.RightEntry, directoryHeaders);
                if (directoryHeaders[header.RightEntry].Type == EntryType.Storage)
                {
                    Parent.childs.Add(new Directory(directoryHeaders[header.RightEntry], directoryHeaders, Parent, document, br));
                }
                else if (directoryHeaders[header.RightEntry].Type == EntryType.Stream)
                {
                    Parent.childs.Add(new Stream(directoryHeaders[header.RightEntry], directoryHeaders, Parent, document, br));
                }
            }
            }
            finally
            {
                depth--;
            }
            this.stream = new MemoryStream();
            if (header.SizeLow + header.SizeHigh >= 4096)
            {
                var sectno = header.StartingSector;
                var visitedSectors = new HashSet<uint>();
                while (sectno != 0xFFFFFFFE)
                {
                    if (!visitedSectors.Add(sectno))
                        throw new InvalidDataException("Sector chain contains a cycle.");
                    br.BaseStream.Position = document.sectorSize * (1 + sectno);
                    this.stream.Write(br.ReadBytes((int)document.sectorSize), 0, (int)document.sectorSize);
                    sectno = document.Fat[(int)sectno];
                }
            }
            else
            {
                uint cur_sector = header.StartingSector;
                BinaryReader ole_ministream = new BinaryReader(document.MiniStream);
                var visitedMiniSectors = new HashSet<uint>();
                while (cur_sector != 0xFFFFFFFE)
                {
                    if (!visitedMiniSectors.Add(cur_sector))
                        throw new InvalidDataException("Mini sector chain contains a cycle.");
                    ole_ministream.BaseStream.Position = document.miniSectorSize * cur_sector;
                    this.stream.Write(ole_ministream.ReadBytes((int)document.miniSectorSize), 0, (int)document.miniSectorSize);
                    cur_sector = document.MiniFat[(int)cur_sector];
                }

            }
            this.stream.SetLength(header.SizeLow + header.SizeHigh);
            this.stream.Position = 0;
        }

        private static void CheckEntryIndex(uint index, DirectoryHeader[] directoryHeaders)
        {
            if (index >= (uint)directoryHeaders.Length)
                throw new InvalidDataException("Directory entry index is out of range.");
        }

        /// <summary>
        /// Constructor for Root items.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <param name="document"></param>
        public Stream(string name, Directory parent, Document document)
        {
            header = new DirectoryHeader();
            this.Document = document;
            Parent = parent;
            this.name = name;
            this.stream = new MemoryStream();
        }

        /// <summary>
        /// The data of the stream.
        /// </summary>
        public System.IO.Stream Data
        {

            get
            {
                return stream;
            }
        }

        /// <summary>
        /// Overriding the enumerator implementation.
        /// </summary>
        /// <returns></returns>
        public override System.Collections.IEnumerator GetEnumerator()
        {
            return new StreamEnumerator(this);
        }

        /// <summary>
        /// Let us know that this is a stream.
        /// </summary>
        public override bool IsStream
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Implementation of the iterator for a stream. It only yields the stream itself.
        /// </summary>
        internal class StreamEnumerator : System.Collections.IEnumerator
        {
            /// <summary>
            /// Current Stream.
            /// </summary>
            public Stream stream;


            /// <summary>
            /// constructor, stores the stream and resets the enumerator.
            /// </summary>
            /// <param name="stream"></param>
            public StreamEnumerator(Stream stream)
            {
                this.stream = stream;
                Reset();
            }

            /// <summary>
            /// Reset operation.
            /// </summary>
            public void Reset()
            {
                firstTime = true;
            }

            /// <summary>
            /// Current item
            /// </summary>
            public object Current
            {
                get
                {
                    return stream;
                }
            }
            public bool firstTime;
            /// <summary>
            /// Move to the stream on the first call; there is no further item.
            /// </summary>
            /// <returns></returns>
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
    }
}
