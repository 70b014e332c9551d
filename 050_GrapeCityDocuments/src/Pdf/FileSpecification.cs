/*
 * Wraps a PDF file specification behind one type, whether it is stored as a bare string or as a
 * dictionary, and exposes its name variants, embedded streams, related files and other keys.
 * Properties read through GetState, which relies on EnsureContentRefreshed so that RefreshContent
 * has parsed the wrapped object into a FileSpecificationState. Edits to a FileInfo or its
 * RelatedFileCollection call MarkDirty on the owning specification, and SyncPdfObject writes the
 * state back through Save. Save picks the smallest form the state allows: a bare string, a direct
 * dictionary, or an indirect dictionary typed Filespec. Stream and name lookups try the variants
 * in the fixed order F, UF, DOS, Mac, Unix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf
{
	[EditorBrowsable]
	public class FileSpecification : PdfDynamicWrapper<IPdfObject>
	{
		/// <summary>
		/// Set only through the internal constructor and Wrap; specifications built by the public
		/// constructor or the static factories keep it null, so FileSpecificationState.Document is
		/// null for them.
		/// </summary>
		private readonly EldeRaDocument m_owner;
		/// <summary>
		/// Created on the first refresh and reused afterwards; every accessor reads it through
		/// GetState rather than directly.
		/// </summary>
		private FileSpecificationState m_FS;

        internal FileSpecification(EldeRaDocument owner, IPdfObject obj):base(obj)
		{
			m_owner = owner;
		}

		/// <summary>
		/// Load ignores PdfNull, so a fresh instance has no data, and Save turns it into an empty
		/// PdfString unless data is added first.
		/// </summary>
		public FileSpecification():base(PdfNull.Instance)
		{
		}

		internal static FileSpecification Wrap(EldeRaDocument owner, IPdfObject obj)
        {
			return new FileSpecification(owner, obj);
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData _)
        {
			return new FileSpecification(null, null);
        }

		private protected override void RefreshContent()
		{
			if (m_FS == null)
			{
				m_FS = new FileSpecificationState(this);
			}
			// Load reads from whatever object is currently wrapped, which may be a string or a
			// dictionary.
			m_FS.Load(m_PdfObject);
		}

		private protected override void SyncPdfObject()
		{
			// Save may return a different object than the one passed in, for example a string
			// where a dictionary was before, so the wrapped object is replaced rather than edited.
			m_PdfObject = m_FS.Save(m_PdfObject);
		}

		private protected FileSpecificationState GetState()
		{
			EnsureContentRefreshed();
			return m_FS;
		}

		#region API

		/// <summary>
		/// Order is embedded stream first, then the path on disk, then a drive-letter form of the
		/// path; null means none of these could be opened.
		/// </summary>
		internal Stream OpenStream(string path, EmbeddedFileStream efs)
        {
			var s = efs?.GetStream();
			if (s != null)
				return s;
			if (string.IsNullOrEmpty(path))
				return null;
			if (System.IO.File.Exists(path))
				return new FileStream(path,
					FileMode.Open, FileAccess.Read, FileShare.Read);
			if (path.StartsWith("/"))
            {
				// Reverses the mapping done by FromDOSFileName, e.g. "/C/dir/a.txt" becomes
				// "C/dir/a.txt" and then "C:/dir/a.txt".
				var p2 = path.Substring(1).Insert(1, ":");
				if (System.IO.File.Exists(p2))
					return new FileStream(p2,
						FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			return null;
		}

		/// <summary>
		/// Returns the first non-empty name found by GetFileName, trying the variants in the order
		/// F, UF, DOS, Mac, Unix, and null when all are empty.
		/// </summary>
		internal string ResolveFileName()
        {
			var fn = GetFileName(this.File);
			if (!string.IsNullOrEmpty(fn))
				return fn;
			fn = GetFileName(this.UnicodeFile);
			if (!string.IsNullOrEmpty(fn))
				return fn;
			fn = GetFileName(this.DOSFile);
			if (!string.IsNullOrEmpty(fn))
				return fn;
			fn = GetFileName(this.MacFile);
			if (!string.IsNullOrEmpty(fn))
				return fn;
			fn = GetFileName(this.UnixFile);
			if (!string.IsNullOrEmpty(fn))
				return fn;
			return null;
		}

		public bool HasEmbeddedFileStream
		{
            get
            {
				// Only the entries' own embedded streams count; related files with streams do not
				// make this true.
				return File.EmbeddedFileStream != null ||
					  UnicodeFile.EmbeddedFileStream != null ||
					  DOSFile.EmbeddedFileStream != null ||
					  MacFile.EmbeddedFileStream != null ||
					  UnixFile.EmbeddedFileStream != null;
			}
		}

		/// <summary>
		/// Each FileInfo.GetStream tries its embedded stream, its file on disk and then its related
		/// files, so an on-disk F file wins over an embedded UF stream.
		/// </summary>
		public Stream GetStream()
        {
			var s = File.GetStream();
			if (s != null)
				return s;
			s = UnicodeFile.GetStream();
			if (s != null)
				return s;
			s = DOSFile.GetStream();
			if (s != null)
				return s;
			s = MacFile.GetStream();
			if (s != null)
				return s;
			s = UnixFile.GetStream();
			if (s != null)
				return s;
			return null;
		}

		public string FileSystem
		{
			get
			{
				return GetState().FileSystemName;
			}
			set
			{
				GetState().FileSystemName = value;
			}
		}

		public FileID ID
		{
			get
			{
				return GetState().FileIdentifier;
			}
			set
			{
				GetState().FileIdentifier = value;
			}
		}

		public bool Volatile
		{
			get
			{
				return GetState().IsVolatile;
			}
			set
			{
				GetState().IsVolatile = value;
			}
		}

		public string Desc
		{
			get
			{
				return GetState().Description;
			}
			set
			{
				GetState().Description = value;
			}
		}

		public string Relationship // AF
		{
			get
			{
				return GetState().RelationshipName;
			}
			set
			{
				GetState().RelationshipName = value;
			}
		}

		public FileInfo File
		{
			get
			{
				return GetState().FileEntry;
			}
		}

		public FileInfo UnicodeFile
		{
			get
			{
				return GetState().UnicodeEntry;
			}
		}

		public FileInfo DOSFile
		{
			get
			{
				return GetState().DosEntry;
			}
		}

		public FileInfo MacFile
		{
			get
			{
				return GetState().MacEntry;
			}
		}

		public FileInfo UnixFile
		{
			get
			{
				return GetState().UnixEntry;
			}
		}

		#endregion API

		#region ** factory

		/// <summary>
		/// Rooted paths are turned into the slash form OpenStream understands, e.g. "C:\dir\a.txt"
		/// becomes "/C/dir/a.txt"; relative paths only have backslashes replaced, e.g. "dir\a.txt"
		/// becomes "dir/a.txt".
		/// </summary>
		public static FileSpecification FromDOSFileName(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName))
			{
				if (Path.IsPathRooted(fileName))
					fileName = "/" + fileName.Replace(":", "").Replace("\\", "/");
				else
					fileName = fileName.Replace('\\', '/');
			}

			IPdfObject obj;
			// A name that fits PdfDocEncoding, or an empty one, is stored as a bare string;
			// otherwise a dictionary keeps the full name in UF and the value from GetFileName('.')
			// in F.
			if (string.IsNullOrEmpty(fileName) || fileName.IsPdfDocEncoding())
				obj = new PdfString(fileName);
			else
				obj = new PdfDict(
					PdfName.Std.F, new PdfString(fileName.GetFileName('.')),
					PdfName.Std.UF, new PdfString(fileName));
			var fsp = new FileSpecification(null, obj);
			return fsp;
		}

		public static FileSpecification FromEmbeddedStream(string fileName,
			EmbeddedFileStream embeddedFileStream,
			string description = null)
		{
			// Always a dictionary typed Filespec, because an embedded stream cannot be stored in
			// the bare string form.
			PdfDictObject obj = new PdfDictObject();
			obj.Set(PdfName.Std.Type, PdfName.Std.Filespec);
			obj.SetStringNotEmpty(PdfName.Std.Desc, description);
			obj.SetStringNotEmpty(PdfName.Std.F, fileName.GetFileName('.'));
			var efDict = new PdfDict(PdfName.Std.F, embeddedFileStream);
			obj.Set(PdfName.Std.EF, efDict);
			// For a name outside PdfDocEncoding the full name goes to UF, and the same stream is
			// registered under UF in EF so both keys reach it.
			if (!string.IsNullOrEmpty(fileName) && !fileName.IsPdfDocEncoding())
			{
				obj.SetString(PdfName.Std.UF, fileName, null);
				efDict.Set(PdfName.Std.UF, embeddedFileStream);
			}

			return new FileSpecification(null, obj);
		}

		public static FileSpecification FromEmbeddedFile(
			EmbeddedFileStream embeddedFileStream,
			string description = null)
		{
			string fn = null;
			// The name is taken from the source only when the stream is backed by a
			// FileStreamSource; otherwise fn stays null and the specification gets no UF entry.
			if (embeddedFileStream.PdfObject is DataSourceStreamObject sso
				&& sso.Source is FileStreamSource fss)
				fn = fss.FilePath;
			return FromEmbeddedStream(fn, embeddedFileStream, description);
		}

		public static FileSpecification FromURI(string uri)
        {
			var dict = new PdfDict();
			// FS is set to URI so readers treat F or UF as a URI; F is used when the text fits
			// PdfDocEncoding, otherwise UF.
			dict.Set(PdfName.Std.FS, PdfName.Std.URI);
			if (uri.IsPdfDocEncoding())
				dict.SetStringNotEmpty(PdfName.Std.F, uri);
			else
				dict.SetStringNotEmpty(PdfName.Std.UF, uri);
			return new FileSpecification(null, dict);
		}

		#endregion // **

		#region ** misc

		/// <summary>
		/// Prefers the entry's own name and otherwise returns the first related file with a
		/// non-empty name, in collection order; f must not be null.
		/// </summary>
		internal static string GetFileName(FileInfo f)
		{
			if (!string.IsNullOrEmpty(f.FileName))
			{
				return f.FileName;
			}
			if (f.RelatedFiles != null)
				foreach (RelatedFile rf in f.RelatedFiles)
				{
					if (!string.IsNullOrEmpty(rf.FileName))
						return rf.FileName;
				}
			return null;
		}

		#endregion // **

		#region FileSpecificationState
		internal class FileSpecificationState
		{
			/// <summary>
			/// Keys this state reads or writes itself; any other key on a loaded dictionary keeps
			/// Save from collapsing it to a bare string. RF is not listed, so a dictionary that
			/// carries RF also stays a dictionary.
			/// </summary>
			static readonly HashSet<PdfName> knownProps = new HashSet<PdfName>()
			{
				PdfName.Std.FS,
				PdfName.Std.ID,
				PdfName.Std.V,
				PdfName.Std.Desc,
				PdfName.Std.F,
				PdfName.Std.UF,
				PdfName.Std.DOS,
				PdfName.Std.Mac,
				PdfName.Std.Unix,
				PdfName.Std.AFRelationship,
				PdfName.Std.EF,
				PdfName.Std.Type,
			};

			public FileSpecificationState(FileSpecification fs)
			{
				Specification = fs;
				FileEntry = new FileInfo(this);
				UnicodeEntry = new FileInfo(this);
				DosEntry = new FileInfo(this);
				MacEntry = new FileInfo(this);
				UnixEntry = new FileInfo(this);
			}

			public readonly FileSpecification Specification;
			public readonly FileInfo FileEntry;
			public readonly FileInfo UnicodeEntry;
			public readonly FileInfo DosEntry;
			public readonly FileInfo MacEntry;
			public readonly FileInfo UnixEntry;
			public string FileSystemName;
			public FileID FileIdentifier;
			public bool IsVolatile;
			public string Description;
			public string RelationshipName;

            /// <summary>
            /// Null for specifications created without an owner, and passed as-is to the FileID and
            /// EmbeddedFileStream wrappers.
            /// </summary>
            public EldeRaDocument Document { get { return Specification.m_owner; } }

			public void Load(IPdfObject obj)
            {
				// A bare string spec carries only a file name, which goes to the F entry; other
				// fields keep their values.
				if (obj is IPdfString s)
                {
					FileEntry.FileName = s.AsString();
					return;
                }
				if (!(obj is IPdfDict dict))
					return;
				FileSystemName = dict.GetName(PdfName.Std.FS, null);
				FileIdentifier = dict.GetDictObjectInline<FileID, IPdfArray>(PdfName.Std.ID, Document, (d, v) => FileID.Wrap(d, v));
				IsVolatile = dict.GetBool(PdfName.Std.V, false);
				Description = dict.GetString(PdfName.Std.Desc, null);
				FileEntry.FileName = dict.GetString(PdfName.Std.F, null);
				UnicodeEntry.FileName = dict.GetString(PdfName.Std.UF, null);
				DosEntry.FileName = dict.GetString(PdfName.Std.DOS, null);
				MacEntry.FileName = dict.GetString(PdfName.Std.Mac, null);
				UnixEntry.FileName = dict.GetString(PdfName.Std.Unix, null);
				RelationshipName = dict.GetName(PdfName.Std.AFRelationship, null);
				// Related files are read only when an EF dictionary exists, because RF is looked
				// up inside EF.
				if (dict.TryGet<IPdfDict>(PdfName.Std.EF, out IPdfDict efDict))
				{
					FileEntry.EmbeddedFileStream = efDict.GetDictObjectInline<EmbeddedFileStream, PdfStreamObjectBase>(PdfName.Std.F, Document, (d, v) => EmbeddedFileStream.Wrap(d, v));
					UnicodeEntry.EmbeddedFileStream = efDict.GetDictObjectInline<EmbeddedFileStream, PdfStreamObjectBase>(PdfName.Std.UF, Document, (d, v) => EmbeddedFileStream.Wrap(d, v));
					DosEntry.EmbeddedFileStream = efDict.GetDictObjectInline<EmbeddedFileStream, PdfStreamObjectBase>(PdfName.Std.DOS, Document, (d, v) => EmbeddedFileStream.Wrap(d, v));
					MacEntry.EmbeddedFileStream = efDict.GetDictObjectInline<EmbeddedFileStream, PdfStreamObjectBase>(PdfName.Std.Mac, Document, (d, v) => EmbeddedFileStream.Wrap(d, v));
					UnixEntry.EmbeddedFileStream = efDict.GetDictObjectInline<EmbeddedFileStream, PdfStreamObjectBase>(PdfName.Std.Unix, Document, (d, v) => EmbeddedFileStream.Wrap(d, v));
					if (efDict.TryGet(PdfName.Std.RF, out IPdfDict rf))
					{
						IPdfArray arr;
						if (rf.TryGet(PdfName.Std.F, out arr))
							FromRF(FileEntry, arr);
						if (rf.TryGet(PdfName.Std.UF, out arr))
							FromRF(UnicodeEntry, arr);
						if (rf.TryGet(PdfName.Std.DOS, out arr))
							FromRF(DosEntry, arr);
						if (rf.TryGet(PdfName.Std.Mac, out arr))
							FromRF(MacEntry, arr);
						if (rf.TryGet(PdfName.Std.Unix, out arr))
							FromRF(UnixEntry, arr);
					}
				}
			}

			/// <summary>
			/// Returns false for anything that is not a dictionary, so a string or PdfNull never
			/// blocks the string form.
			/// </summary>
			private bool AreUnknownPropsSet(IPdfObject obj)
			{
				if (!(obj is IPdfDict dict))
					return false;
				foreach (var name in dict.Dict.Keys)
				{
					if (!knownProps.Contains(name))
						return true;
				}
				return false;
			}

			public IPdfObject Save(IPdfObject obj)
			{
				PdfObjID objID = obj.ObjID;
				bool hasObjID = !objID.IsEmpty();

				// Simplify what we can
				if (string.IsNullOrEmpty(RelationshipName) &&
					string.IsNullOrEmpty(FileSystemName) &&
					string.IsNullOrEmpty(Description) &&
					!IsVolatile &&
					FileIdentifier == null &&
					string.IsNullOrEmpty(UnicodeEntry.FileName) &&
					string.IsNullOrEmpty(DosEntry.FileName) &&
					string.IsNullOrEmpty(MacEntry.FileName) &&
					string.IsNullOrEmpty(UnixEntry.FileName) &&
					!FileEntry.HasData() &&
					!UnicodeEntry.HasData() &&
					!DosEntry.HasData() &&
					!MacEntry.HasData() &&
					!UnixEntry.HasData() &&
					!AreUnknownPropsSet(obj)
					)
				{
					var str = FileEntry.FileName == null ? PdfString.Empty : new PdfString(FileEntry.FileName);
					// An existing indirect string object is updated in place, and a new one keeps
					// the old ObjID, so references to this object stay valid.
					if (obj is PdfStringObject po)
					{
						po.Content = str;
						return po;
					}
					if (hasObjID)
						return new PdfStringObject(str) { ObjID = objID };
					return str;
				}


				bool hasActual =
					FileEntry.HasData() ||
					UnicodeEntry.HasData() ||
					DosEntry.HasData() ||
					MacEntry.HasData() ||
					UnixEntry.HasData();

				IPdfDict dict;
				// Embedded or related data, or an existing object ID, needs an indirect dictionary
				// typed Filespec; otherwise a direct dictionary is used and any Type key is
				// removed.
				if (hasActual || hasObjID)
                {
					if (obj is PdfDictObject pd)
					{
						dict = pd;
					}
					else
                    {
						if (obj is PdfDict d)
						{
							// The loaded direct dictionary is wrapped so its existing keys,
							// including unknown ones, carry over into the indirect object.
							dict = new PdfDictObject(d) { ObjID = objID };
						}
						else
						{
							dict = new PdfDictObject(new PdfDict()) { ObjID = objID };
						}
					}
					dict.Set(PdfName.Std.Type, PdfName.Std.Filespec);
				}
				else
                {
					if (obj is PdfDictObject pd2)
					{
						dict = pd2.Dict;
					}
					else
                    {
						if (obj is PdfDict d)
						{
							dict = d;
						}
						else
                        {
							dict = new PdfDict();
						}
					}
					dict.Remove(PdfName.Std.Type);
				}

				// Every known key is written on each save, so values cleared in the state are
				// written again from the current state.
				dict.SetNameNotEmpty(PdfName.Std.FS, FileSystemName);
				dict.SetStringNotEmpty(PdfName.Std.F, FileEntry.FileName);
				dict.SetStringNotEmpty(PdfName.Std.UF, UnicodeEntry.FileName);
				dict.SetStringNotEmpty(PdfName.Std.DOS, DosEntry.FileName);
				dict.SetStringNotEmpty(PdfName.Std.Mac, MacEntry.FileName);
				dict.SetStringNotEmpty(PdfName.Std.Unix, UnixEntry.FileName);
				dict.Set(PdfName.Std.ID, FileIdentifier);
				dict.SetBool(PdfName.Std.V, IsVolatile, false);
				dict.SetStringNotEmpty(PdfName.Std.Desc, Description);
				dict.SetNameNotEmpty(PdfName.Std.AFRelationship, RelationshipName);

				PdfDict efDict = null;
				if (
					FileEntry.EmbeddedFileStream != null ||
					UnicodeEntry.EmbeddedFileStream != null ||
					DosEntry.EmbeddedFileStream != null ||
					MacEntry.EmbeddedFileStream != null ||
					UnixEntry.EmbeddedFileStream != null)
				{
					// All five EF keys are set, including null ones, so an entry whose stream was
					// cleared does not keep a stale value; efDict stays null when no entry has a
					// stream.
					efDict = new PdfDict();
					efDict.Set(PdfName.Std.F, FileEntry.EmbeddedFileStream);
					efDict.Set(PdfName.Std.UF, UnicodeEntry.EmbeddedFileStream);
					efDict.Set(PdfName.Std.DOS, DosEntry.EmbeddedFileStream);
					efDict.Set(PdfName.Std.Mac, MacEntry.EmbeddedFileStream);
					efDict.Set(PdfName.Std.Unix, UnixEntry.EmbeddedFileStream);
				}
				dict.Set(PdfName.Std.EF, efDict);

				PdfDict rfDict = null;
				// RF is written only when some entry has related files; otherwise Set is called
				// with null.
				if (
					FileEntry.RelatedFiles.Count > 0 ||
					UnicodeEntry.RelatedFiles.Count > 0 ||
					DosEntry.RelatedFiles.Count > 0 ||
					MacEntry.RelatedFiles.Count > 0 ||
					UnixEntry.RelatedFiles.Count > 0)
				{
					rfDict = new PdfDict();
					ToRF(rfDict, PdfName.Std.F, FileEntry);
					ToRF(rfDict, PdfName.Std.UF, UnicodeEntry);
					ToRF(rfDict, PdfName.Std.DOS, DosEntry);
					ToRF(rfDict, PdfName.Std.Mac, MacEntry);
					ToRF(rfDict, PdfName.Std.Unix, UnixEntry);
				}
				dict.Set(PdfName.Std.RF, rfDict);

				return dict;
			}

			/// <summary>
			/// The array holds pairs of name and stream, e.g. [(a.txt) S0 (b.txt) S1]; an empty or
			/// odd-length array is ignored as a whole.
			/// </summary>
			private void FromRF(FileInfo f, IPdfArray arr)
            {
				var cnt = arr.Count();
				if (cnt <= 0 || (cnt % 2 != 0))
					return;

				var col = f.RelatedFiles;
				col.BeginUpdate();
				for (int i = 0; i < cnt; i += 2)
				{
					var efs = arr.GetArrayObjectInline<EmbeddedFileStream, PdfStreamObjectBase>(i + 1, Document,
					(d, s) => EmbeddedFileStream.Wrap(d, s));
					// Skips a null stream and the pair that repeats the entry's own embedded
					// stream, which ToRF writes first, so a save and reload does not duplicate it.
					if (efs != null && f.EmbeddedFileStream != efs)
					{
						col.Add(new RelatedFile(arr.GetString(i, null), efs));
					}
				}
				col.EndUpdate();
			}

			private void ToRF(PdfDict d, PdfName name, FileInfo f)
            {
				var rels = f.RelatedFiles;
				if (rels.Count <= 0)
					return;

				// The entry's own name and stream go first when it has a stream; e.g. F "a.txt"
				// with S0 and related ("b.txt", S1) gives [(a.txt) S0 (b.txt) S1].
				var arr = new PdfArray();
				if (f.EmbeddedFileStream != null)
				{
					arr.AddString(f.FileName);
					arr.Add(f.EmbeddedFileStream);
				}
				foreach (var rel in rels)
				{
					if (rel.EmbeddedFileStream != f.EmbeddedFileStream)
					{
						arr.AddString(rel.FileName);
						arr.Add(rel.EmbeddedFileStream);
					}
				}
				d.Set(name, arr);
			}
		}
		#endregion FileSpecificationState

		#region FileInfo
		/// <summary>
		/// Holds one name variant of a specification; the state creates all five up front, so the
		/// File, UnicodeFile, DOSFile, MacFile and UnixFile properties never return null.
		/// </summary>
		public class FileInfo
		{
			private readonly FileSpecificationState state;
			private string fileName;
			private EmbeddedFileStream embeddedFileStream;
			private readonly RelatedFileCollection relatedFiles;

			internal FileInfo(FileSpecificationState state)
			{
				this.state = state;
				relatedFiles = new RelatedFileCollection(this);
			}

			/// <summary>
			/// A name alone is not data: only an embedded stream or related files force the
			/// dictionary form in Save.
			/// </summary>
			internal bool HasData()
			{
				return embeddedFileStream != null || relatedFiles.Count > 0;
			}

			/// <summary>
			/// Falls back to related files in collection order when neither the embedded stream nor
			/// the named file on disk can be opened.
			/// </summary>
			public Stream GetStream()
            {
				var stm = Owner.OpenStream(FileName, EmbeddedFileStream);
				if (stm != null)
					return stm;
				if (relatedFiles != null)
				{
					foreach (RelatedFile rf in relatedFiles)
					{
						stm = rf.GetStream();
						if (stm != null)
							return stm;
					}
				}
				return null;
			}

			public FileSpecification Owner
			{
				get
				{
					return state.Specification;
				}
			}

			public string FileName
			{
				get { return fileName; }
				set
				{
					// Assigning the same value returns early, so the specification is not marked
					// dirty for a no-op assignment.
					if (fileName == value) return;
					fileName = value;
					Owner.MarkDirty();
				}
			}

			public EmbeddedFileStream EmbeddedFileStream
			{
				get { return embeddedFileStream; }
				set
				{
					if (embeddedFileStream == value) return;
					embeddedFileStream = value;
					Owner.MarkDirty();
				}
			}

			public RelatedFileCollection RelatedFiles
			{
				get
				{
					return relatedFiles;
				}
			}
		}
		#endregion FileInfo

		#region RelatedFile
		/// <summary>
		/// Its owner is set through IOwnedObject.Owner by the collection it is added to; until then
		/// FileInfo and FileSpecification are null.
		/// </summary>
		public class RelatedFile : IOwnedObject
		{
			private RelatedFileCollection owner;
			private string fileName;
			private EmbeddedFileStream embeddedFileStream;

			public RelatedFile(string fileName,
				EmbeddedFileStream embeddedFileStream)
			{
				this.fileName = fileName;
				this.embeddedFileStream = embeddedFileStream;
			}

			/// <summary>
			/// Returns null while the related file is not in a collection, because OpenStream is
			/// reached through the owning specification.
			/// </summary>
			public System.IO.Stream GetStream()
			{
				var f = FileSpecification;
				if (f != null)
					return f.OpenStream(FileName, EmbeddedFileStream);
				return null;
			}

			public FileInfo FileInfo
			{
				get
				{
					return owner?.Owner;
				}
			}

			public FileSpecification FileSpecification
			{
				get
				{
					return FileInfo?.Owner;
				}
			}

			public string FileName
			{
				get
				{
					return fileName;
				}
			}

			public EmbeddedFileStream EmbeddedFileStream
			{
				get
				{
					return embeddedFileStream;
				}
			}

			object IOwnedObject.Owner
			{
				get
				{
					return owner;
				}
				set
				{
					owner = (RelatedFileCollection)value;
				}
			}
		}
		#endregion RelatedFile

		#region RelatedFileCollection
		/// <summary>
		/// Belongs to exactly one FileInfo, passed in by the FileInfo constructor.
		/// </summary>
		public class RelatedFileCollection : OwnedCollection<RelatedFile>
		{
			internal RelatedFileCollection(FileInfo owner)
			{
				Owner = owner;
			}

			/// <summary>
			/// Any change to the collection marks the owning specification dirty, so Save rewrites
			/// RF from the current contents.
			/// </summary>
			public override void OnChanged()
			{
				base.OnChanged();
				Owner.Owner.MarkDirty();
			}

			new public FileInfo Owner
			{
				get
				{
					return (FileInfo)base.Owner;
				}
				private set
				{
					base.Owner = value;
				}
			}
		}
		#endregion RelatedFileCollection
	}
}
