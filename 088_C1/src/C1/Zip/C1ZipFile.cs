using System;
using System.IO;
using System.Text;

namespace C1.Zip
{
	// internal Zip file class.
	internal class C1ZipFile : IDisposable
	{
		// *** fields

		internal uint CentralDirectorySize;		// size of central directory record
		/// <summary>
		/// Relative to OffsetAdjustment. The sum of the two is the absolute stream position where
		/// the directory starts, which is also where the entry data ends.
		/// </summary>
		internal long CentralDirectoryOffset;	// offset of central directory from the start of the file
		internal uint OffsetAdjustment;	    // offset of content from the start of the file
		internal string ArchivePath;				// name of the Zip file
		internal string CommentText;			// comment in Zip file
		internal string PasswordText;			// password used to open the file
        internal bool OverwriteReadOnlyFlag;                 // can overwrite read-only files
        internal bool OverwriteHiddenFlag;                 // can overwrite hidden files
        internal bool OverwriteSystemFlag;                 // can overwrite system files
		internal CompressionLevelEnum CompressionLevelValue;// compression level when creating new entries
		internal C1ZipEntryCollection EntryList;// opened entries
        internal Stream BaseStream;         // stream kept open for batch edits
        /// <summary>
        /// The constructor sets the default to 0x80000 bytes, which is 512 KB.
        /// </summary>
        internal int MemoryThresholdBytes;  // entries smaller than this are compressed in memory
        internal string TempPath;           // temporary file used for larger entries

        /// <summary>
        /// Hex text in the format BitConverter.ToString produces. It is compared against the first
        /// four bytes of a file, the ZIP local file header signature.
        /// </summary>
        const string LocalHeaderSignatureText = "50-4B-03-04";
        const int SignatureLength = 4;

		// store buffer to save memory
		internal byte[]  CopyBuffer = new byte[BufferSize];
		/// <summary>
		/// CopyWithProgress and _MoveEntryByIndex share this buffer, so they must not run at the
		/// same time on one instance.
		/// </summary>
		internal const int BufferSize = 0x40000;	// 256 KB

		// progress event
	    public event ZipProgressEventHandler Progress;

        /// <summary>
        /// Fixed part of the end of central directory record, without its comment. It is also the
        /// smallest valid archive.
        /// </summary>
        internal const int EndOfCentralDirSize = 22;

	    /// <summary>
	    /// ZIP entry names use forward slashes on every platform.
	    /// </summary>
	    internal const char DirectorySeparator = '/';

        internal const string SizeUncompressedTooLargeMessage = "Size is too large to be represented as an Int32, use SizeUncompressedLong instead.";
        internal const string SizeCompressedTooLargeMessage   = "Size is too large to be represented as an Int32, use SizeCompressedLong instead.";
        internal const string LengthTooLargeMessage           = "Length is too large to be represented as an Int32, use LengthLong instead.";
        internal const string PositionTooLargeMessage         = "Position is too large to be represented as an Int32, use PositionLong instead.";

		// *** constructor/destructor

		public C1ZipFile()
		{
			CompressionLevelValue = CompressionLevelEnum.DefaultCompression;
			ArchivePath   = String.Empty;
			CommentText    = String.Empty;
            PasswordText   = String.Empty;
			EntryList   = new C1ZipEntryCollection(this);
            MemoryThresholdBytes = 0x80000;
            TempPath = null;
            BaseStream = null;
		}

		// constructor with optional instantiation
		public C1ZipFile(string fileName, bool create): this()
		{
			if (create)
			{
				Create(fileName);
			}
			else
			{
				Open(fileName);
			}
		}

	   // constructor (open existing file)
		public C1ZipFile(string fileName): this(fileName, false)
		{
		}

		// constructor with optional instantiation
		public C1ZipFile(Stream stream, bool create): this()
		{
			if (create)
			{
				Create(stream);
			}
			else
			{
				Open(stream);
			}
		}

		// constructor (open existing file)
		public C1ZipFile(Stream stream): this(stream, false)
		{
		}

		// dispose members
		void IDisposable.Dispose()
		{
			// Only releases a kept-open BaseStream. The loaded entries and other state remain.
			CloseBatch();
		}

	    // *** operations

		public void Open(string fileName)
		{
			// A missing file is not an error. A new empty archive is created at that path instead.
			if (!File.Exists(fileName))
			{
				Create(fileName);
				return;
			}

			Stream stream = null;
			try
			{
				// Opens read-only, loads the central directory into EntryList and sets
				// ArchivePath. The file is closed again unless a batch stream is open, so the
				// entries stay in memory without holding the file.
				stream = OpenFileStream(fileName, true, true);
			}
			finally
			{
				CloseStreamIfOwned(stream);
			}
		}

		public void Create(string fileName)
		{
			// Clears the entries and the comment first, so the trailer written below is a bare
			// 22-byte end record with no entries.
			Close();

			using (var stream = new FileStream(fileName, FileMode.Create))
			{
			    WriteArchiveTrailer(stream);
			}

			// Set after Close, because Close resets it to empty.
			ArchivePath = fileName;
		}

		public void Open(Stream stream)
		{
			// Close resets the directory state. CloseBatch releases any earlier kept stream before
			// this one replaces it.
			Close();
			CloseBatch();
			ReadCentralDirectory(stream, true);

			// From here on, every operation reuses this stream instead of opening a file, and
			// FileName stays empty. It is assigned only after the directory read succeeds, so a
			// failed open leaves BaseStream null.
			BaseStream = stream;
		}

		public void Create(Stream stream)
		{
			Close();
			CloseBatch();
			// Close emptied the entry list, so this writes an empty archive at the stream's
			// current position.
			WriteArchiveTrailer(stream);

			BaseStream = stream;
		}

		public void Close()
		{
			CentralDirectorySize   = 0;
			CentralDirectoryOffset   = 0;
			OffsetAdjustment  = 0;
			ArchivePath   = String.Empty;
			CommentText    = String.Empty;
			PasswordText   = String.Empty;

			EntryList.Clear();
		}

		public void Refresh()
		{
			Open(ArchivePath);
		}

	    // *** properties

        //Returns fileName used to open/create/save ZipFile instance. 
        //Empty if ZipFile instance was openned as a stream.
		public string FileName		{ get { return ArchivePath; } }

		public string Password
		{ 
			get 
            { 
                return PasswordText; 
            }
			set 
            { 
                // Null is stored as empty, which the rest of the class treats as "no password".
                PasswordText = value == null ? String.Empty : value; 
            }	
		}

		public string Comment
		{
			get 
			{ 
                return CommentText; 
            }
			set 
			{
				Stream stream = null;
				try
				{ 
					// The comment lives in the end record. The file is cut back to where the
					// directory starts, and WriteArchiveTrailer appends the directory and end
					// record again with the new comment. Entry data before that point is not
					// touched.
					stream = OpenForWrite(FileName);
					  
					// truncate the old directory
					stream.SetLength(OffsetAdjustment + CentralDirectoryOffset);

                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    CommentText = value;

					// save the file again...
					WriteArchiveTrailer(stream);
				}
				finally
				{
					CloseStreamIfOwned(stream);
				}
			}
		}

        //Gets or sets the compression level when creating new entries. Default is DefaultCompression.
		public CompressionLevelEnum CompressionLevel { get { return CompressionLevelValue; } set { CompressionLevelValue = value; } }
        //Gets the collection of entries in the ZIP file.
		public C1ZipEntryCollection Entries	{ get { return EntryList; } }

		// *** static

        //Determines whether the file specified is a valid ZIP file.
        //Returns true if the file is a valid ZIP file, false otherwise.
		public static bool IsZipFile(string fileName)
		{
			if (!File.Exists(fileName))
				return false;

			try
			{
				// Any exception while opening counts as "not a ZIP file", including a wrong
				// signature or an unsupported spanned archive.
				C1ZipFile zip = new C1ZipFile();
				zip.Open(fileName);
				return true;
			}
			catch
			{
				return false;
			}
		}

        //Determines whether the stream specified is a valid ZIP file.
        //Returns true if the file is a valid ZIP file, false otherwise.
		public static bool IsZipFile(Stream stream)
		{
			// Opening needs to seek from the end and needs at least the 22-byte end record.
			if (stream == null || !stream.CanSeek || stream.Length < EndOfCentralDirSize)
				return false;

			var position = stream.Position;
			try
			{
				C1ZipFile zip = new C1ZipFile();
				zip.Open(stream);
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				// Restores the caller's position whether or not the stream parsed.
				stream.Position = position;
			}
		}

		/// <summary>
		/// Whether to extract over read-only files.
		/// </summary>
		public bool OverwriteReadOnly
		{
            get
            {
                return OverwriteReadOnlyFlag;
            }
            set
            {
                OverwriteReadOnlyFlag = value;
            }
		}

        public bool OverwriteHidden
        {
            get
            {
                return OverwriteHiddenFlag;
            }
            set
            {
                OverwriteHiddenFlag = value;
            }
        }

        public bool OverwriteSystem
        {
            get
            {
                return OverwriteSystemFlag;
            }
            set
            {
                OverwriteSystemFlag = value;
            }
        }

        public bool UseUtf8Encoding { get; set; }

        /// <summary>
        /// Used to decode the archive comment when reading and to encode it when writing, so both
        /// sides must use the same setting.
        /// </summary>
        internal Encoding TextEncoding
        {
            get
            {
                if (!UseUtf8Encoding)
                {
                    // Shared static setting. It defaults to UTF-8 but can be changed for all
                    // instances.
                    return ZipEncoding.Encoding;
                }

                return Encoding.UTF8;
            }
        }

        public void OpenBatch()
        {
            CloseBatch();
            // Opened read/write once and kept until CloseBatch, so a series of edits reuses one
            // stream instead of reopening the file.
            BaseStream = OpenForWrite(FileName);
        }

        public void CloseBatch()
        {
            if (BaseStream != null)
            {
                BaseStream.Close();
                BaseStream = null;
            }
        }

        public int MemoryThreshold
        {
            get
            {
                return MemoryThresholdBytes;
            }
            set
            {
                MemoryThresholdBytes = value;
            }
        }

        public string TempFileName
        {
            get
            {
                return TempPath;
            }
            set
            {
                TempPath = value;
            }
        }

		// *** internal operations (used by C1ZipEntry and C1ZipEntryCollection)

        internal static bool HasZipSignature(string file)
        {
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("File not found.", file);
            }

            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Fewer than four bytes cannot hold a signature.
                if (stream.Length < SignatureLength)
                {
                    return false;
                }

                var bytes = new byte[SignatureLength];
                var length = SignatureLength;
                var offset = 0;
                // Read may return fewer bytes than asked, so reading continues until all four are
                // in.
                while (length > 0)
                {
                    var br = stream.Read(bytes, offset, length);
                    length -= br;
                    offset += br;
                }

                // Only a local header at offset 0 qualifies. An archive with no entries starts
                // with the end record, so it returns false.
                if (BitConverter.ToString(bytes) == LocalHeaderSignatureText)
                {
                    return true;
                }

                return false;
            }
        }

        internal void AddFile(string filename, string srFile, DateTime modDateTime)
        {
            if (File.Exists(filename))
            {
                using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    AddStream(stream, srFile, modDateTime);
                }
            }
            else if (Directory.Exists(filename))
            {
                // A directory becomes an entry with no data. The in-memory flag is passed because
                // nothing is copied.
                var stream = CreateEntryStream(filename, srFile, modDateTime, true/*not really a stream*/);
                stream.Close();
            }
            else
            {
                throw new FileNotFoundException(string.Format(Localizer.GetString("File not found: '{0}'."), filename));
            }
        }

        internal void AddStream(Stream stream, string entryFilename, DateTime entryDate)
        {
            // Either a file name or a kept stream is required as the target.
            if (FileName == null || FileName.Length == 0)
            {
                if (BaseStream == null)
                {
                    throw new ArgumentException(Localizer.GetString("Zip file is not open."));
                }
            }

            string sFileName = null;
            var fs = stream as FileStream;
            if (fs != null)
            {
                try
                {
                    // Any failure reading Name leaves the source name null.
                    sFileName = fs.Name;
                }
                catch
                {
                }
            }

            // Inputs shorter than MemoryThresholdBytes (512 KB by default) set the in-memory flag
            // for the entry stream.
            bool fStoreInMem = (stream.Length < MemoryThresholdBytes);
            using (var output = CreateEntryStream(sFileName, entryFilename, entryDate, fStoreInMem))
            {
                // long.MaxValue tells CopyWithProgress to copy to the end of the input and to
                // report the remaining length as the total.
                long cbCompressed = long.MaxValue;
                // When the progress handler cancels, the partly written entry is truncated rather
                // than kept.
                if (!CopyWithProgress(output, stream, cbCompressed, entryFilename))
                {
                    (output as EntryWriteStream).Truncate();
                }
            }
		}

		// delete an entry and move the data of the following entries over it
		internal void RemoveEntry(C1ZipEntry entry)
		{
			// IndexOf returns -1 for an entry not in the collection, which the range check below
			// rejects.
			RemoveEntryAt(EntryList.IndexOf(entry));
		}
		internal void RemoveEntryAt(int index)
		{
            if (FileName == null || FileName.Length == 0)
            {
                if (BaseStream == null)
                {
                    throw new ArgumentException(Localizer.GetString("Zip file is not open."));
                }
            }

			if (index < 0 || index >= Entries.Count)
			{
				throw new IndexOutOfRangeException(Localizer.GetString("Invalid index or entry name."));
			}

			// Order matters. The directory is cut off before data moves, so _MoveEntryByIndex sees
			// only entry data up to the end of the stream. Later entries' offsets then drop by the
			// removed length before the directory is written from them.
			Stream stream = null;
			try
			{
				// open the file
                stream = OpenForWrite(FileName);
                
                // truncate the old directory
                stream.SetLength(OffsetAdjustment + CentralDirectoryOffset);

                // delete the entry
                long diff = _MoveEntryByIndex(stream, index);

                // adjust subsequent entries
                EntryList.RemoveAt(index);
                var entries = Entries;
                for (int i = index; i < entries.Count; i++)
                {
                    // Example: removing a 150-byte entry at offset 100 moves the next entry from
                    // 250 to 100.
                    entries[i]._offsetLocalHeader -= diff;
                }

				// save the file again...
				WriteArchiveTrailer(stream);
			}
			finally
			{
                CloseStreamIfOwned(stream);
            }
        }

		// delete several entries at one time
		internal void RemoveEntries(int[] indexes)
		{
			// sort the indexes
			int[] sortedIndexes = (int[])indexes.Clone();
			// Sorting puts duplicates side by side so lastIndex can skip them. For example, {3, 1,
			// 3} removes entry 3 once, then entry 1.
			Array.Sort(sortedIndexes);

		    // make sure we don't reprocess indexes
		    // (some may appear repeated and that would
		    // cause us to move/truncate the wrong things
			Stream stream = null;
			try
			{
				// open the file
				stream = OpenForWrite(FileName);

				// truncate the old directory
				stream.SetLength(OffsetAdjustment + CentralDirectoryOffset);

                // loop through list of indexes...
                int lastIndex = -1;
                var entries = Entries;
                // Highest index first, so removing an entry never shifts an index still waiting to
                // be processed.
                for (int i = sortedIndexes.Length - 1; i >= 0; i--)
                {
                    int index = sortedIndexes[i];
                    // Out-of-range indexes are ignored here, whereas RemoveEntryAt throws.
                    if (index >= 0 && index < entries.Count && index != lastIndex)
                    {
                        // remember we don't need to process this index again
                        lastIndex = index;

                        // delete the entry
                        long diff = _MoveEntryByIndex(stream, index);
                        EntryList.RemoveAt(index);
				
                        // adjust the others
                        for (int j = index; j < entries.Count; j++)
                        {
                            entries[j]._offsetLocalHeader -= diff;
                        }
                    }
                }

				// save the file again...
				WriteArchiveTrailer(stream);
			}
			finally
			{
				CloseStreamIfOwned(stream);
			}
		}
	
		// extract an entry: gets the data and writes it to the given filename
		internal void ExtractEntry(int index, string filename)
		{
			ExtractEntryToFile(Entries[index], filename);
		}
        internal void ExtractEntryToFile(C1ZipEntry entry, string filename)
        {
            string destFolder = Path.GetDirectoryName(filename);
            if (destFolder.Length > 0 && !Directory.Exists(destFolder))
            {
                throw new DirectoryNotFoundException(Localizer.GetString("Invalid destination folder: ") + destFolder);
            }

            // use filename if destination is a folder
            if (Path.GetFileName(filename).Length == 0)
            {
                // A name ending in a separator is treated as a folder. The entry's own file name
                // is appended, without its path inside the archive.
                filename = Path.Combine(destFolder, Path.GetFileName(entry.FileName));
            }

            // if file exists, and it's read-only, see if we are allowed to overwrite it.
            if (File.Exists(filename))
            {
                // Overwriting needs the matching Overwrite flag for each of read-only, hidden and
                // system. Those attributes are then cleared so the file can be replaced.
                var fi = new FileInfo(filename);
                var attr = fi.Attributes;
                bool fRO = ((attr & FileAttributes.ReadOnly) != 0);
                bool fH = ((attr & FileAttributes.Hidden) != 0);
                bool fSys = ((attr & FileAttributes.System) != 0);
                if (fRO && !OverwriteReadOnly)
                {
                    throw new UnauthorizedAccessException(Localizer.GetString("Cannot overwrite read-only file."));
                }
                if (fH && !OverwriteHidden)
                {
                    throw new UnauthorizedAccessException(Localizer.GetString("Cannot overwrite hidden file."));
                }
                if (fSys && !OverwriteSystem)
                {
                    throw new UnauthorizedAccessException(Localizer.GetString("Cannot overwrite system file."));
                }

                if (fRO)
                {
                    attr &= ~FileAttributes.ReadOnly;
                }
                if (fH)
                {
                    attr &= ~FileAttributes.Hidden;
                }
                if (fSys)
                {
                    attr &= ~FileAttributes.System;
                }

                if (fi.Attributes != attr)
                {
                    try
                    {
                        fi.Attributes = attr;
                    }
                    catch
                    {
                        // some attributes may not get set on Windows platform
                    }
                }
            }

            // Directory entries are recognized by the directory attribute bit and create a folder
            // instead of a file.
            if ((entry._attr & (uint)FileAttributes.Directory) != 0)
            {
                if (!Directory.Exists(filename))
                {
                    Directory.CreateDirectory(filename);
                }
            }
            else
            {
                Stream source = null;
                Stream destination = null;
                try
                {
                    // The destination is created before the entry stream is opened, so a failure
                    // in opening still reaches the catch that deletes the file.
                    destination = new FileStream(filename, FileMode.Create, FileAccess.Write);
                    source = OpenEntryStream(entry);
                    // A cancel deletes the partial file and returns normally. Other failures
                    // delete it and rethrow.
                    if (!CopyWithProgress(destination, source, entry.SizeUncompressedLong, filename))
                    {
                        destination.Close();
                        File.Delete(filename);
                    }
                }
                catch (Exception)
                {
                    if (destination != null)
                    { 
                        destination.Close();
                        File.Delete(filename);
                    }
                    throw;
                }
                finally
                {
                    if (source != null)
                    {
                        source.Close();
                    }
                    if (destination != null)
                    {
                        destination.Close();
                    }
                }
            }

            // touch the file
            if (File.Exists(filename))
            {
                var fi = new FileInfo(filename);
                // DateTime.MinValue is skipped, so the file keeps the time it was written.
                if (entry.Date != DateTime.MinValue)
                {
                    try
                    {
                        fi.LastWriteTime = entry.Date;
                    }
                    catch
                    {
                        // some dates can't be set on Windows platform
                    }
                }
                // Applies the entry's stored attributes, which may bring back flags cleared above.
                if (fi.Attributes != entry.Attributes)
                {
                    try
                    {
                        fi.Attributes = entry.Attributes;
                    }
                    catch
                    {
                        // some attributes can't be set on Windows platform
                    }
                }
            }
        }

		// set the comment for an entry
		internal void SetEntryName(string entryName, string comment)
		{
			// A null comment is stored as empty.
			if (comment == null)
			{
				comment = String.Empty;
			}

			// open the file
			Stream stream = null;
			try
			{
				// Entry comments live in the central directory, so only the directory and end
				// record are rewritten after the entry data.
				stream = OpenForWrite(FileName);
	  
				// find entry and set comment
				var entry = Entries[entryName];
				if (entry == null)
				{
					throw new IndexOutOfRangeException(string.Format(Localizer.GetString("Cannot find entry '{0}'."), entryName));
				}

                // set comment
                entry._comment = comment;

				// truncate the old directory
				stream.SetLength(OffsetAdjustment + CentralDirectoryOffset);

				// save the file again...
				WriteArchiveTrailer(stream);
			}
			finally
			{
				CloseStreamIfOwned(stream);
			}
		}

		// creates an output stream for storing a zip entry
		internal Stream OpenEntryWriteStream(string filename, DateTime date, bool fStoreInMem)
		{
			 // No source file name, since the data is written by the caller.
			 return CreateEntryStream(null, filename, date, fStoreInMem);
		}
		internal Stream CreateEntryStream(string fileNameZipFrom, string filename, DateTime date, bool fStoreInMem)
		{
			return new EntryWriteStream(this, fileNameZipFrom, filename, date, fStoreInMem);
		}

		// compares two byte arrays from the given position
		internal static bool MatchesSignatureAt(byte[] bb1, byte[] bb2, int position)
		{
			// The caller must make sure bb1 holds at least position + bb2.Length bytes.
			for (int i = 0; i < bb2.Length; i++)
			{
				if (bb1[position + i] != bb2[i])
				{
					return false;
				}
			}
			return true;
		}

        // opens the Zip file for reading/writing.
		internal Stream OpenForWrite(string fileName)
		{
			return OpenFileStream(fileName, false, true);
		}
		// open the Zip file, optionally reading the central directory
		internal Stream OpenFileStream(string fileName, bool fReadOnly,
            bool fReadCentralDir)
		{
			// With a kept stream (batch or stream mode), that stream is returned as is. The
			// central directory is not read again and ArchivePath is left unchanged.
			if (BaseStream != null)
			{
				return BaseStream;	
			}
			Stream stream = null;
			if (!fReadOnly)
			{
				// Write access is tried only when asked for, and without sharing. On any failure
				// this falls back to read-only, first denying other writers, then allowing them.
				try
				{
					stream = new FileStream(fileName, FileMode.Open,
						FileAccess.ReadWrite, FileShare.None);
				}
				catch
				{
					// failed, we'll try something else...
				}
			}
			if (stream == null)
			{
				try
				{
					stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read); //it's important to add access mode or VS might crash
				}
				catch
				{
					stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				}
			}
			            
			try
			{
				// On a parse failure the stream opened here is closed before rethrowing, so the
				// caller never receives a stream to close.
				ReadCentralDirectory(stream, fReadCentralDir);
			}
			catch
			{
				// failed, so close the file
				stream.Close();

				// rethrow the exception
				throw;
			}

			// remember name
			ArchivePath = fileName;
			// The caller releases the returned stream with CloseStreamIfOwned.
			return stream;
		}

		// open the Zip file, optionally reading the central directory
		internal Stream ReadCentralDirectory(Stream stream, bool fReadCentralDir)
		{
			// find central dir by scanning for the end-signature...
			var p = _FindCentralDir(stream);
			// p is the absolute position of the end record signature.
			stream.Position = p;

			// read end of central dir record
			var br = new BinaryReader(stream);
			var sig = br.ReadBytes(EndOfCentralDirSignature.Length);
			if (sig.Length != EndOfCentralDirSignature.Length || !MatchesSignatureAt(sig, EndOfCentralDirSignature, 0))
			{
				throw new ZipFileException(Localizer.GetString("This is not a Zip file (wrong signature)."), FileName);
			}
			// After the signature the end record holds the disk numbers, entry counts, directory
			// size, directory offset, then the comment length.
			ushort diskNbr = br.ReadUInt16();
			ushort startDisk = br.ReadUInt16();
			ushort entriesDisk = br.ReadUInt16();
			ushort entriesTotal = br.ReadUInt16();
			CentralDirectorySize = br.ReadUInt32();
			CentralDirectoryOffset = br.ReadUInt32();

			// read comment
			CommentText = String.Empty;
			// The length is read as signed, and zero or below reads no comment.
			short lenComment = br.ReadInt16();
			if (lenComment > 0)
			{
				byte[] bComment = br.ReadBytes(lenComment);
				if (bComment.Length != lenComment)
				{
					throw new ZipFileException(Localizer.GetString("Zip file is corrupted (wrong comment size)."), FileName);
				}
				CommentText = TextEncoding.GetString(bComment, 0, bComment.Length);
			}

			// check we support this file
			if (diskNbr != 0 || startDisk != 0 || entriesDisk != entriesTotal)
			{
				throw new NotSupportedException(Localizer.GetString("Disk spanning not supported."));
			}
			// Each central directory header is at least 46 (0x2E) bytes, so 10 entries need at
			// least 460 bytes. A count of 0xFFFF is exempt because that value marks a Zip64
			// archive.
			if (entriesTotal != 0xFFFF && CentralDirectorySize < entriesTotal * 0x2E)
			{
				throw new ZipFileException(Localizer.GetString("Zip file is corrupted (wrong header size)."), FileName);
			}

			// check whether this is a Zip64 file
            OffsetAdjustment = 0;
			// 0xFFFFFFFF in the 32-bit offset means the real offset is in the Zip64 end record.
			if (CentralDirectoryOffset == 0xFFFFFFFF)
			{
                // move to real position
				stream.Position = p - 20;
                
                // read the signature
				var bb = br.ReadBytes(Zip64LocatorSignature.Length);
				if (bb.Length != Zip64LocatorSignature.Length || !MatchesSignatureAt(bb, Zip64LocatorSignature, 0))
				{
					throw new ZipFileException(Localizer.GetString("Central dir 64 not found."));
				}

                // read the actual offset
                br.ReadInt32();
				// After skipping the 4-byte disk number, this is the absolute position of the
				// Zip64 end record.
				var posCentralDir = br.ReadInt64();

                // move to central dir position
				stream.Position = posCentralDir;

				bb = br.ReadBytes(Zip64EndSignature.Length);
				if (bb.Length != Zip64EndSignature.Length || !MatchesSignatureAt(bb, Zip64EndSignature, 0))
				{
					throw new ZipFileException(Localizer.GetString("Central dir 64 not found."));
				}

                // read the real offset
                stream.Position += 44;
				// Skipping 44 bytes after the 4-byte signature lands on byte 48 of the Zip64 end
				// record, where the directory offset is stored.
				CentralDirectoryOffset = br.ReadInt64();
			}

            // load entries
            if (fReadCentralDir)
            {
                // Skipped when only one entry's local header is needed, as in OpenEntryStream.
                _LoadCentralDir(stream);
            }

            // return stream to read entries
            return stream;
        }

		// closes the Zip file (with optional disposal)
		internal void CloseStreamIfOwned(Stream stream)
		{
            // A kept stream is shared by every operation, so only streams opened for a single call
            // are closed.
            if (BaseStream == null && stream != null)
            {
                stream.Close();
            }
        }

		// saves the entire central directory
		internal void WriteArchiveTrailer(Stream stream)
		{
			// save content and calculate central dir size
			_SaveContent(stream);

			// if we have a centralDir64, save that first
			if (NeedsZip64())
			{
				// The Zip64 records are written before the end record, which is found by scanning
				// back from the end of the file.
				_SaveCentral64(stream);
			}

			// save central end
			_SaveCentralEnd(stream);
		}

		// returns whether a Zip64 Central Dir 64 is required
		internal bool NeedsZip64()
		{
            // check against size limitations
            if (CentralDirectoryOffset >= Int32.MaxValue)
            {
                return true;
            }
            foreach (C1ZipEntry entry in Entries)
            {
                if (entry._NeedsCentralDir64())
                {
                    return true;
                }
            }
            // 0xFFFF is the Zip64 marker in the 16-bit count, so 65,535 or more entries need the
            // Zip64 record.
            if (Entries.Count >= UInt16.MaxValue)
            {
                return true;
            }

			return false;
		}

		// copy stream (optionally report progress)
        // where fileName is the name of the stream (for reporting progress), null if bogus or multiple zip entries
		internal bool CopyWithProgress(Stream output, Stream input, long count, string fileName)
		{
            ZipProgressEventArgs e = null;
            // Progress is reported only when there is both a name and a handler. The first event
            // carries zero bytes, so the handler can cancel before anything is copied.
            if (fileName != null && Progress != null)
            {
                long fileLength = count;
                // With Int64.MaxValue the copy runs to the end of input, and the reported length
                // is the bytes left from the current position. The input must therefore support
                // Length and Position.
                if (count == Int64.MaxValue)
                {
                    fileLength = input.Length - input.Position;
                }
                e = new ZipProgressEventArgs(fileName, fileLength);
                Progress(this, e);
                if (e.Cancel)
                {
                    return false;
                }
            }
            while (count > 0)
			{
				// Each read is capped at the 256 KB buffer. A zero-byte read ends the copy early.
				int cb = (int)Math.Min(CopyBuffer.Length, count);

				cb = input.Read(CopyBuffer, 0, cb);
				if (cb == 0)
				{
					break;
				}
				output.Write(CopyBuffer, 0, cb);
				count -= cb;

                if (e != null)
                {
                    e.BytesTransferred += cb;
                    Progress(this, e);
                    if (e.Cancel)
                    {
                        return false;
                    }
                }
            }

			output.Flush();

			// fails if we were not able to control the stream
            if (count != 0 && !string.IsNullOrEmpty(PasswordText) && input is C1ZStreamReader)
			{
				// Input that ends before count bytes, while a password is set and the input is a
				// C1ZStreamReader, is reported as a wrong password.
				throw new ZipFileException(Localizer.GetString("Invalid password: can't decrypt data."));
			}
            return true;
		}

		// duplicated stream copy method (used by batch edits)
		internal static void CopyStream(Stream output, Stream input, long count)
		{
			// Uses its own buffer because the method is static and cannot reach CopyBuffer. It
			// reports no progress and cannot be cancelled.
			byte[] b = new byte[BufferSize];
			while (count > 0)
			{
				int cb = (int)Math.Min(b.Length, count);

				cb = input.Read(b, 0, cb);
				if (cb == 0)
				{
					break;
				}
				output.Write(b, 0, cb);
				count -= cb;
			}

			output.Flush();
		}

		// open Zip entry for reading
		internal Stream OpenEntryStream(C1ZipEntry entry)
        {
			C1ZStreamReader target = null;
            Stream stream = null;
            try
            {
                // Reads only this entry's local header. The central directory is not reloaded.
                stream = OpenFileStream(FileName, true, false);
                entry._ReadHeader(stream);
                if (entry.IsEncrypted)
                {
                    if (PasswordText == null || PasswordText.Length == 0)
                    {
                        throw new ZipFileException(Localizer.GetString("Password not set: can't decrypt data."));
                    }
                    var content = new ZipEntryCryptoStream(entry, stream);
                    if (!content.CheckPassword())
                    {
                        throw new ZipFileException(Localizer.GetString("Invalid password: can't decrypt data."));
                    }
                    // just read the compressed size without the decryption header
                    long compressedSize = entry.SizeCompressedLong - 12;
                    // For example, an entry stored as 1,012 encrypted bytes yields 1,000 bytes of
                    // compressed data.
                    target = new C1ZStreamReader(content, true, compressedSize, (int)entry._lenHeaderOfLocalFile);
                }
                else
                {
                    target = new C1ZStreamReader(stream, true,
                        entry.SizeCompressedLong, (int)entry._lenHeaderOfLocalFile);
                }
            }
            catch (Exception x)
            {
                CloseStreamIfOwned(stream);
                if (target != null)
                {
                    target.Close();
                }
                // Any failure, including a missing or wrong password, is wrapped with the entry
                // name, and the original is kept as the inner exception.
                throw new ZipFileException(Localizer.GetString("Error extracting entry from Zip file."), entry.FileName, x);
            }

            // Close input file when C1ZStreamReader target is closed
            if (target != null && BaseStream == null)
            {
                // The reader closes the file it was given only outside batch mode, because a kept
                // stream must stay open.
                target.OwnsBaseStream = true;
            }

			return target;
        }

        // validat the password, return true if the entry is not encrypted.
        internal bool VerifyPassword(C1ZipEntry entry)
        {
            // Unencrypted entries pass without opening the file.
            if (!entry.IsEncrypted)
            {
                return true;
            }
            bool fRetVal = true;
            C1ZStreamReader target = null;
            Stream stream = null;
            try
            {
                stream = OpenFileStream(FileName, true, false);
                entry._ReadHeader(stream);
                var content = new ZipEntryCryptoStream(entry, stream);
                fRetVal = content.CheckPassword();
            }
            finally
            {
                CloseStreamIfOwned(stream);
                if (target != null)
                {
                    target.Close();
                }
            }
            return fRetVal;
        }

        // *** private

        // loads entries from the central directory
        void _LoadCentralDir(Stream stream)
		{
            // clear entry list
            EntryList.Clear();

			// read central entries
			stream.Position = CentralDirectoryOffset;
			while (true)
			{
                var entry = new C1ZipEntry(this);
				if (!entry._ReadCentralDir(stream))
				{
                    break;
				}
                EntryList.Add(entry);
            }
        }

        // saves the central directory with all the entries' records
        void _SaveContent(Stream stream)
        {
            // save entries
            var entries = Entries;
            // Taken from the current position, so the stream must already sit at the end of the
            // entry data.
            CentralDirectoryOffset = stream.Position - OffsetAdjustment;
            CentralDirectorySize = 0;
            for (int i = 0; i < entries.Count; i++)
            {
                // Each entry writes its own header and returns its byte count. The counts add up
                // to the directory size.
                CentralDirectorySize += entries[i]._SaveCentralDir(stream);
            }
        }

		// saves the central dir64 record with all the entries' records
		void _SaveCentral64(Stream stream)
		{
			// save start position
			long posStart = stream.Position;
            
			// write new end of central dir
		    var bw = new BinaryWriter(stream);
		    {
				bw.Write(Zip64EndSignature);
			    // Record size excluding the leading 12 bytes of signature and this field: 56 - 12
			    // = 44.
			    bw.Write((long)0x2C);				// size of block - 12
			    // 45 means format version 4.5, the version that defines Zip64.
			    bw.Write((ushort)45);				// version info
			    bw.Write((ushort)45);				// version required
			    bw.Write((uint)0);				    // disk nbr
				bw.Write((uint)0);				    // start disk nbr
			    bw.Write((long)Entries.Count);		// total entries in this disk
			    bw.Write((long)Entries.Count);		// total entries in central dir
			    bw.Write((long)CentralDirectorySize);		// size of this central dir
			    bw.Write((long)CentralDirectoryOffset);	// offset of central dir to file start
		        // The locator is 20 bytes and ends right where the end record starts, matching the
		        // p - 20 read.
		        bw.Write(Zip64LocatorSignature);
		        bw.Write(0u);				// dir64 end locator
		        // Absolute position of the Zip64 end record, which ReadCentralDirectory seeks to
		        // directly.
		        bw.Write(posStart);			// pos of end of central dir 64bit flag
		        bw.Write(1u);				// total nbr of disks
			}	
        }

        // saves the central record, then the link records
        void _SaveCentralEnd(Stream stream)
		{
            // calculate size for standard record
            int nEntries = Math.Min(Entries.Count, 0xFFFF);
            // Values too large for the 16-bit and 32-bit fields are capped at their maximum. For
            // example, 70,000 entries are written as 65,535, and an offset of 0xFFFFFFFF sends
            // readers to the Zip64 record.
            long nSize = Math.Min(CentralDirectoryOffset, 0xFFFFFFFF);
            // Encoded with TextEncoding, the same setting that decodes it on reading.
            byte[] bComment = TextEncoding.GetBytes(CommentText);

            // write central record to store archive size information
		    var bw = new BinaryWriter(stream);
		    {
				bw.Write(EndOfCentralDirSignature);
				bw.Write((ushort)0);				// disk number
			    bw.Write((ushort)0);				// number of the disk that has the start of the central dir
			    bw.Write((ushort)nEntries);			// nbr of entries in disk
			    bw.Write((ushort)nEntries);			// nbr of entries in archive
			    bw.Write(CentralDirectorySize);			// archive size (directory)
			    bw.Write((uint)nSize);				// offset of central dir
			    bw.Write((ushort)bComment.Length);	// archive comment length
			    bw.Write(bComment);					// archive comment
			}
        }

		// removes the data of an entry by moving the data that follows it
		// over it and truncating the file
		// returns the number of bytes removed; offsets in the collection are not updated
        long _MoveEntryByIndex(Stream stream, int index)
		{
            var entries = Entries;
            // Removing the last entry only cuts the file at its header, so nothing moves and 0 is
            // returned.
            if (index == entries.Count - 1) // last entry?
            {
                // simply truncate the last one (no need to set flags)
                long newLength = entries[index]._offsetLocalHeader + OffsetAdjustment;
                stream.SetLength(newLength);
                return 0;
            }

            // move the following entries over the nth entry
            long dest = entries[index]._offsetLocalHeader + OffsetAdjustment;
            // Example: entry at 100, next at 250, stream length 1000. 750 bytes move to 100, the
            // length becomes 850, and 150 is returned.
            long src = entries[index + 1]._offsetLocalHeader + OffsetAdjustment;

            // calculate total number of bytes to move
            long toCopy = stream.Length - src; // the data after the entry
            long copied = toCopy;

            // offset of the chunk being moved
            long tempOffset = 0;

            int read = 0;
            var buffer = CopyBuffer;
            // Chunks are at most 256 KB. Copying front to back works because the destination
            // always lies before the source.
            if (toCopy > buffer.Length) toCopy = buffer.Length;
            do
            {
                // read some stuff
                stream.Position = src + tempOffset;
                // The loop stops at the first short read, which is the final chunk.
                read = stream.Read(buffer, 0, (int)toCopy);

                // and write it in the correct place
                if (read > 0)
                {
                    stream.Position = dest + tempOffset;
                    stream.Write(buffer, 0, read);
                }

                // update temporary offset
                tempOffset += read;

            } while (read == toCopy);

            // did we move the correct number of bytes?
            if (copied != tempOffset)
			{
                throw new IOException(Localizer.GetString("Error writing data to Zip file (file may be corrupted)."));
			}
            
            // calculate position difference
            long distance = src - dest;

			// truncate the file
            stream.SetLength(stream.Length - distance);

			// done
            return distance;
		}

		// locates the end of central dir record by scanning
		// the last 64k+22 bytes (max offset of sig EndCentralDir) of the file
		static long _FindCentralDir(Stream stream)
		{
			// file must be at least the size of EndCentralDir record
			long offset = 0xFFFF + EndOfCentralDirSize;
			long fileLength = stream.Length;
            // The end record starts at most 65,535 comment bytes plus 22 bytes from the end, so
            // only that tail is searched. Files shorter than 65,557 bytes are searched whole.
            if (offset > fileLength)
			{
                offset = fileLength;
            }

			// loop with monotonic progress
            long lastPos = 0, fwdPos = 0;
			byte[] buffer = new byte[BufferSize];
            // Chunks overlap by three bytes, so a signature split across a chunk boundary is still
            // found. A 100-byte file is scanned in one chunk, from index 96 down.
            while (lastPos < offset)
            {
                lastPos = fwdPos + BufferSize;
                if (lastPos > offset)
                {
                    lastPos = offset;
                }

                int cb = (int)(lastPos - fwdPos);
                stream.Seek(-lastPos, SeekOrigin.End);
                if (stream.Read(buffer, 0, cb) != cb)
                {
                    throw new IOException(Localizer.GetString("Error reading data from Zip file (file may be corrupted)."));
                }

                // search backwards
                for (int i = cb - EndOfCentralDirSignature.Length; i >= 0; i--)
                {
                    // Searching backwards means the match nearest the end of the file wins.
                    if (MatchesSignatureAt(buffer, EndOfCentralDirSignature, i))
                    {
                        // The chunk starts lastPos bytes before the end, so this converts the
                        // index within the chunk to an absolute position.
                        return fileLength - (lastPos - i);
                    }
                }
                fwdPos += (cb - EndOfCentralDirSignature.Length + 1);
            }

            // not found: throw exception
            throw new ZipFileException(Localizer.GetString("Central dir not found."));
        }

        // *** data

		// signatures for headers
        internal static byte[] EndOfCentralDirSignature = { (byte)'P', (byte)'K', 0x05, 0x06 };
        internal static byte[] Zip64EndSignature        = { (byte)'P', (byte)'K', 0x06, 0x06 };
        internal static byte[] Zip64LocatorSignature    = { (byte)'P', (byte)'K', 0x06, 0x07 };
    }
}
