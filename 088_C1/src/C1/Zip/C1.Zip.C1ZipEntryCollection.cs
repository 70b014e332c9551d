/*
 * Keeps the entry list for one owning C1ZipFile and turns name-based and convenience calls into
 * calls on that owner. Name lookups scan the list and compare FileName ignoring case, giving the
 * first match or -1. The Add, Remove, Extract and OpenWriter overloads narrow down to a few owner
 * methods (AddFile, AddStream, RemoveEntryAt, RemoveEntries, ExtractEntry, OpenEntryWriteStream),
 * and none of them edits the underlying list directly. Folder adds recurse and build entry names
 * from parent directory names, while folder extraction rebuilds those paths under a target folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace C1.Zip
{
	#region ** C1ZipEntryCollection

	internal class C1ZipEntryCollection : List<C1ZipEntry>
	{
		#region ** fields

		/// <summary>
		/// Owner that every add, remove, extract and writer call goes to; set once in the
		/// constructor.
		/// </summary>
		C1ZipFile _owner;

		#endregion

		#region ** ctor

		internal C1ZipEntryCollection(C1ZipFile owner)
		{
			_owner = owner;
		}

		#endregion

		#region ** object model

		public C1ZipEntry this[string name]
		{
			get 
			{ 
				// Returns null instead of throwing when no entry has this name.
				var i = IndexOf(name);
				if (i >= 0)
				{
					return base[i];
				}
                return null;
			}
		}

		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}
		/// <summary>
		/// Linear scan for the first entry whose FileName matches ignoring case; -1 when none does.
		/// </summary>
		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++ )
			{
				string n = this[i].FileName;
				if (string.Equals(name, n, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

        public void Add(System.IO.Stream stream, string entryName, DateTime dateTime)
		{
			_owner.AddStream(stream, entryName, dateTime);
		}
		/// <summary>
		/// The timestamp defaults to now; a FileStream whose Name is an existing path supplies its
		/// last write time instead, and any exception while reading it keeps now.
		/// </summary>
		public void Add(System.IO.Stream stream, string entryName)
		{
			var dateTime = DateTime.Now;
			var fileStream = stream as FileStream;
			if (fileStream != null)
			{
				try
				{
					string path = fileStream.Name;
                    if (path != null && (File.Exists(path) || Directory.Exists(path)))
					{
						dateTime = File.GetLastWriteTime(path);
					}
				}
				catch
				{
				}

			}
			Add(stream, entryName, dateTime);
		}
        public void Add(string fileName)
        {
            Add(fileName, 0);
        }
		/// <summary>
		/// Each name is added with pathLevels 0, so only its leaf name; an exception stops the loop
		/// with earlier names already added.
		/// </summary>
		public void Add(string[] fileNames)
		{
			foreach (string fileName in fileNames)
			{
				Add(fileName, 0);
			}
		}
		public void Add(string fileName, int pathLevels)
		{
			// create entryname with parent directory
			string entryName = GetEntryName(fileName, pathLevels);

			Add(fileName, entryName);
		}
		public void Add(string fileName, string entryName)
		{
			// get last write time
			DateTime dateTime = fileName != null && (File.Exists(fileName) || Directory.Exists(fileName)) ? File.GetLastWriteTime(fileName) : DateTime.Now;

			// add one
			Add(fileName, entryName, dateTime);
		}
		/// <summary>
		/// Rejects the owner's own archive path (string compare, case ignored) and paths that are
		/// neither a file nor a directory; a directory passes through to AddFile.
		/// </summary>
		public void Add(string fileName, string entryName, DateTime dateTime)
		{
			// sanity
			if (string.Equals(fileName, _owner.FileName, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException(Localizer.GetString("Can't add a zip file to itself."));
			}
			bool isFile = File.Exists(fileName);
			bool isDirectory = !isFile && Directory.Exists(fileName);
			if (!isFile && !isDirectory)
			{
				throw new FileNotFoundException(string.Format(Localizer.GetString("File not found: '{0}'."), fileName));
			}

			_owner.AddFile(fileName, entryName, dateTime);
		}

		public void AddFolder(string path)
		{
			AddFolder(path, "*.*", true, 0);
		}
		public void AddFolder(string path, string searchPattern)
		{
			AddFolder(path, searchPattern, true, 0);
		}
		public void AddFolder(string path, string searchPattern, bool includeSubfolders)
		{
			AddFolder(path, searchPattern, includeSubfolders, 0);
		}
		/// <summary>
		/// pathLevels is the depth below the starting folder and sets how many parent names prefix
		/// each entry: from C:\a, file C:\a\b\x.txt is added at level 1 as "b\x.txt". An empty
		/// folder at depth 2, C:\a\b\e, becomes entry "b\e"; an empty starting folder adds nothing.
		/// searchPattern filters files only, not subfolders.
		/// </summary>
		void AddFolder(string path, string searchPattern, bool includeSubfolders, int pathLevels)
		{
			// enumerate files
			string[] files = Directory.GetFiles(path, searchPattern);
			string[] folders = Directory.GetDirectories(path);
			if (files.Length == 0 && folders.Length == 0 && pathLevels > 0)
			{
				// add an empty folder
				Add(path, pathLevels - 1); 
			}

			// add files
			foreach (string file in files)
			{
				Add(file, pathLevels);
			}

			// recurse into folders
			if (includeSubfolders)
			{
				foreach (string folder in folders)
				{
					AddFolder(folder, searchPattern, true, pathLevels + 1);
				}
			}
		}
		public void ExtractFolder(string path)
		{
			// resolve the target folder
			string root = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
			// The trailing separator keeps a sibling such as C:\out2 from passing a StartsWith
			// check against C:\out.
			string rootPrefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;

			// extract all entries
			foreach (C1ZipEntry entry in this)
			{
				// get directory from entry name
				string entryName = entry.FileName;
				string directory = Path.Combine(path, Path.GetDirectoryName(entryName));
				string fileName = Path.GetFileName(entryName);

				// make sure the entry stays inside the target folder
				string target = Path.GetFullPath(Path.Combine(directory, fileName));
				// Entry names that resolve outside the root, through ".." or a rooted path, throw
				// before their folder is created; entries already processed stay extracted.
				if (!target.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase) &&
					!string.Equals(target, root, StringComparison.OrdinalIgnoreCase))
				{
					throw new IOException(string.Format(Localizer.GetString("Entry is outside the target folder: '{0}'."), entryName));
				}

				// make sure the target folder exists
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}

				// extract entry
				Extract(entry.FileName, Path.Combine(directory, fileName));
			}
		}

		public void Remove(int index)
		{
			_owner.RemoveEntryAt(index);
		}
		public void Remove(string fileName)
		{
			Remove(IndexOf(fileName));
		}

		public void Remove(int[] indices)
		{
			_owner.RemoveEntries(indices);
		}
		/// <summary>
		/// Names that are not found go into the array as -1.
		/// </summary>
		public void Remove(string[] entryNames)
		{
			int[] indices = new int[entryNames.Length];
			for (int i = 0; i < entryNames.Length; i++)
			{
				indices[i] = IndexOf(entryNames[i]);
			}
			Remove(indices);
		}

		/// <summary>
		/// The archive-path check runs before the index range check.
		/// </summary>
		public void Extract(int index, string destFileName)
		{
			if (string.Equals(destFileName, _owner.FileName, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException(Localizer.GetString("Can't extract entry over parent zip file."), destFileName);
			}
			if (index < 0 || index >= Count)
			{
				throw new IndexOutOfRangeException(Localizer.GetString("Invalid index or entry name."));
			}

			// get entry and extract it
			_owner.ExtractEntry(index, destFileName);
		}
		public void Extract(string entryName, string destFileName)
		{
			Extract(IndexOf(entryName), destFileName);
		}
		/// <summary>
		/// Writes beside the archive using only the entry's leaf name: archive C:\z\a.zip and entry
		/// "d\f.txt" give C:\z\f.txt. With an empty owner FileName the bare leaf name is used.
		/// </summary>
		public void Extract(int index)
		{
			// get directory from parent zip name
			string directory = _owner.FileName.Length > 0 ? Path.GetDirectoryName(_owner.FileName) : string.Empty;
			if (directory.Length > 0)
			{
				directory += Path.DirectorySeparatorChar;
			}
			directory += Path.GetFileName(_owner.Entries[index].FileName);
			Extract(index, directory);
		}
		public void Extract(string entryName)
		{
			Extract(IndexOf(entryName));
		}

		public System.IO.Stream OpenWriter(string entryName, bool useMemory)
		{
			return _owner.OpenEntryWriteStream(entryName, DateTime.Now, useMemory);
		}
		public System.IO.Stream OpenWriter(string entryName, DateTime dateTime, bool useMemory)
		{
			return _owner.OpenEntryWriteStream(entryName, dateTime, useMemory);
		}

		#endregion

		/// <summary>
		/// Each loop prepends the current parent's name: ("C:\a\b\x.txt", 1) gives "b\x.txt", and 2
		/// gives "a\b\x.txt".
		/// </summary>
		internal static string GetEntryName(string name, int pathLevels)
		{
			// get file (leaf) name
			string entry = Path.GetFileName(name);

			// include parent folders if requested
			var di = new DirectoryInfo(name);
			for (int i = 0; i < pathLevels; i++)
			{
				entry = string.Format("{0}{1}{2}", di.Parent.Name, Path.DirectorySeparatorChar, entry);
				di = di.Parent;
			}

			// done
			return entry;
		}
	}
	#endregion
}
