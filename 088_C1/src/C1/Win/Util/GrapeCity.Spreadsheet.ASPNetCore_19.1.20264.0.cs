using System;
using System.Collections.Generic;
using System.IO;

namespace C1.Win.Util
{
    internal partial class CodeRanges : List<CodeRange>, ICloneable
    {

        #region public

        public void Add(char[] chars)
        {
            for (int i = 0; i < chars.Length; i++)
                Add(chars[i]);
        }

        public void Add(string s)
        {
            for (int i = 0; i < s.Length; i++)
                Add(s[i]);
        }

        /// <summary>
        /// When not found, i is the insertion point that keeps the list sorted.
        /// </summary>
        public void Add(char c)
        {
            int i;
            if (!contains(c, out i))
                Insert(i, new CodeRange(c));
        }

        public void Add(CodeRange cr)
        {
            add(cr._first, cr._last);
        }

        public void Add(char first, char last)
        {
            add(first, last);
        }

        /// <summary>
        /// Appends without searching or merging. The caller must supply ranges in ascending,
        /// non-touching order, or later binary searches go wrong.
        /// </summary>
        public void AddNoCheck(CodeRange cr)
        {
            base.Add(cr);
        }

        public void Add(IEnumerable<CodeRange> crs)
        {
            foreach (var cr in crs)
                Add(cr);
        }

        #endregion

        #region ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region implementation

        /// <summary>
        /// Binary search over sorted, non-overlapping ranges that also mutates the list. A code one
        /// below or one above a range widens that range and still returns true. On false, index is
        /// the position where a new range keeps the list sorted.
        /// </summary>
        bool contains(ushort c, out int index)
        {
            if (Count == 0)
            {
                index = 0;
                return false;
            }

            var min = 0;
            var max = Count - 1;
            do
            {
                index = (max - min) / 2 + min;
                var cr = this[index];
                // Check the hit before the adjacency tests so a code already covered never changes
                // a bound.
                if (c >= cr._first && c <= cr._last)
                {
                    return true;
                }
                else if (cr._first - 1 == c)
                {
                    cr._first = c;
                    if (index > 0 && this[index]._first - this[index - 1]._last <= 1)
                    {
                        this[index - 1]._last = this[index]._last;
                        RemoveAt(index);
                        index--;
                    }
                    return true;
                }
                else if (cr._last + 1 == c)
                {
                    cr._last = c;
                    if (index < Count - 1 && this[index + 1]._first - this[index]._last <= 1)
                    {
                        this[index + 1]._first = this[index]._first;
                        RemoveAt(index);
                    }
                    return true;
                }
                else if (cr._last < c)
                {
                    min = index + 1;
                }
                else
                {
                    max = index - 1;
                }
            } while (min <= max);

            index = min;
            return false;
        }

        /// <summary>
        /// Merges [first, last] into the set. The second contains call runs after the first may
        /// already have widened or merged ranges, so l is always measured against the updated list.
        /// Every range lying between f and l is absorbed into a single range.
        /// </summary>
        void add(ushort first, ushort last)
        {
            int f;
            var ifFirst = contains(first, out f);

            int l;
            var ifLast = contains(last, out l);

            // first lies in range f. If last also hits a range, the merged range ends at that
            // range's end. Otherwise l is an insertion point, so the range before it is the last
            // one swallowed.
            if (ifFirst)
            {
                if (ifLast)
                {
                    last = this[l]._last;
                }
                else
                {
                    l--;
                }
                for (int i = 0; i < (l - f); i++)
                {
                    RemoveAt(f + 1);
                }
                this[f]._last = last;
            }
            else if (ifLast)
            {
                this[l]._first = first;
                for (int i = 0; i < (l - f); i++)
                {
                    RemoveAt(f);
                }
            }
            else
            {
                // Neither end is covered and no range lies between them, so a plain insert keeps
                // the order.
                if (f == l)
                {
                    Insert(f, new CodeRange(first, last));
                }
                else
                {
                    // l is the insertion point for last, one past the last range the span
                    // covers, so step back onto that range before removing.
                    l--;
                    for (int i = 0; i < (l - f); i++)
                    {
                        RemoveAt(f + 1);
                    }

                    this[f]._first = first;
                    this[f]._last = last;
                }
            }
        }

        #endregion
    }
}
namespace C1.Zip
{
    // implements a list of C1ZipEntry objects.
    internal partial class C1ZipEntryCollection : List<C1ZipEntry>
    {
        // gets a C1ZipEntry with the specified path and file name.
        public C1ZipEntry this[string name]
        {
            // Returns null rather than throwing when no entry has the name.
            get
            {
                var i = IndexOf(name);
                if (i >= 0)
                    return this[i];
                return null;
            }
        }

        // returns whether the collection contains an item with the specified path and file name.
        public bool Contains(string name)
        {
            var i = IndexOf(name);
            return i >= 0;
        }

        // returns the index of a C1ZipEntry with the specified file name.
        // The search is case-insensitive.
        public int IndexOf(string name)
        {
            // Linear scan that returns the first match. A missing name gives -1, and callers pass
            // that on unchanged.
            for (int i = 0; i < Count; i++)
            {
                var fileName = this[i].FileName;
                if (string.Equals(name, fileName, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        // adds a stream in the zip file.
        public void Add(Stream stream, string entryName, DateTime dateTime)
        {
            _c1zst.Add(stream, entryName, dateTime);
        }

        // adds a stream in the zip file.
        public void Add(Stream stream, string entryName)
        {
            var dt = DateTime.Now;
            var fileStream = stream as FileStream;
            // The file's own write time is preferred over now. Any failure while reading it is
            // ignored and now is kept.
            if (fileStream != null)
            {
                try
                {
                    // get original date & time
                    var filename = fileStream.Name;
                    if (filename != null && (File.Exists(filename) || Directory.Exists(filename)))
                    {
                        dt = File.GetLastWriteTime(filename);
                    }
                }
                catch
                {
                }
            }
            Add(stream, entryName, dt);
        }

        // adds a file to the zip file.
        // The file is added to the root of the zip file, with the default compression level.
        public void Add(string fileName)
        {
            Add(fileName, 0);
        }

        // adds files to the root of the zip file, with the default compression level.
        public void Add(string[] fileNames)
        {
            for (int i = 0; i < fileNames.Length; i++)
            {
                Add(fileNames[i], 0);
            }
        }
        // adds a file to the zip file, using the specified number of path levels to create a
        // filename scheme in the zip file.
        // The default compression level is used.
        public void Add(string fileName, int pathLevels)
        {
            var entryName = GetEntryName(fileName, pathLevels);
            Add(fileName, entryName);
        }

        // adds a file to the zip file, using the specified entry name to specify a new name in the zip file.
        // The default compression level is used.
        public void Add(string fileName, string entryName)
        {
            var dt = fileName != null && (File.Exists(fileName) || Directory.Exists(fileName)) ? File.GetLastWriteTime(fileName) : DateTime.Now;
            Add(fileName, entryName, dt);
        }

        // adds a file to the zip file, using the specified entry name to specify a new name in the zip file,
        // and the specified date/time stamp.
        // The default compression level is used.
        public void Add(string fileName, string entryName, DateTime dateTime)
        {
            // Rejects the archive's own file. The comparison is case-insensitive, matching how the
            // collection compares names.
            if (string.Equals(fileName, _c1zst.FileName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Can't add a zip file to itself.");
            var isFile = File.Exists(fileName);
            var isDir = !isFile && Directory.Exists(fileName);
            if (!isFile && !isDir)
                throw new FileNotFoundException(string.Format("File not found: '{0}'.", fileName));
            _c1zst.Add(fileName, entryName, dateTime);
        }

        // adds a folder tree to the zip file recursively, with all subfolders.
        // All files in the root are added to the root of the zip file.
        // All the folders are recreated in the zip file.
        public void AddFolder(string path)
        {
            addFolder(path, "*.*", true, 0);
        }

        // adds a folder tree to the zip file recursively, with all subfolders,
        // using the specified search pattern.
        // All files in the root are added to the root of the zip file.
        // All the folders are recreated in the zip file.
        public void AddFolder(string path, string searchPattern)
        {
            addFolder(path, searchPattern, true, 0);
        }

        // adds a folder tree to the zip file recursively, optionally including subfolders,
        // using the specified search pattern.
        // All files in the root are added to the root of the zip file.
        // All the folders are recreated in the zip file.
        public void AddFolder(string path, string searchPattern, bool includeSubfolders)
        {
            addFolder(path, searchPattern, includeSubfolders, 0);
        }

        /// <summary>
        /// pathLevels counts how many parent folder names prefix each entry name. An empty
        /// subfolder is added under its own name, so it survives in the archive. An empty root at
        /// level 0 adds nothing.
        /// </summary>
        void addFolder(string path, string searchPattern, bool includeSubfolders, int pathLevels)
        {
            var files = Directory.GetFiles(path, searchPattern);
            var dirs = Directory.GetDirectories(path);
            if (files.Length == 0 && dirs.Length == 0 && pathLevels > 0)
                Add(path, pathLevels - 1);
            foreach (var file in files)
            {
                Add(file, pathLevels);
            }
            if (includeSubfolders)
            {
                foreach (var dir in dirs)
                {
                    addFolder(dir, searchPattern, true, pathLevels + 1);
                }
            }
        }

        // extracts all the entries to the specified folder.
        public void ExtractFolder(string path)
        {
            // The trailing separator on baseDir stops a sibling folder such as "out2" from passing
            // the prefix test for "out".
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            var baseDir = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
            foreach (var entry in this)
            {
                var entryName = entry.FileName;
                var entryPath = Path.GetFullPath(Path.Combine(basePath, Path.GetDirectoryName(entryName)));
                var fileName = Path.GetFileName(entryName);
                var destFileName = Path.GetFullPath(Path.Combine(entryPath, fileName));
                // Entries whose names contain ".." or rooted paths resolve outside the
                // destination. Such entries are rejected before any directory is created.
                if (!destFileName.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    throw new IOException(string.Format("Entry '{0}' is outside the destination folder.", entryName));
                if (!Directory.Exists(entryPath))
                {
                    Directory.CreateDirectory(entryPath);
                }
                Extract(entry.FileName, destFileName);
            }
        }

        // removes a zip entry using the index.
        public void Remove(int index)
        {
            _c1zst.Remove(index);
        }

        // removes a zip entry using the file name.
        public void Remove(string fileName)
        {
            Remove(IndexOf(fileName));
        }

        // removes several C1ZipEntry objects.
        public void Remove(int[] indices)
        {
            _c1zst.Remove(indices);
        }

        // removes several C1ZipEntry objects.
        public void Remove(string[] entryNames)
        {
            // All indices are resolved before anything is removed, so each one refers to the
            // current positions.
            var indices = new int[entryNames.Length];
            for (int i = 0; i < entryNames.Length; i++)
            {
                indices[i] = IndexOf(entryNames[i]);
            }
            Remove(indices);
        }

        // extracts a zip entry with the specified index and saves it in a file with the specified destination file name.
        public void Extract(int index, string destFileName)
        {
            if (string.Equals(destFileName, _c1zst.FileName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Can't extract entry over parent zip file.", destFileName);
            // A name not found arrives here as -1 and is reported as an invalid index.
            if (index < 0 || index >= Count)
                throw new IndexOutOfRangeException("Invalid index or entry name.");
            _c1zst.Extract(index, destFileName);
        }

        // extracts the entry with the specified name and saves it in a file with the specified name.
        public void Extract(string entryName, string destFileName)
        {
            Extract(IndexOf(entryName), destFileName);
        }

        // extracts a zip entry with the specified index and saves it in a file of the same name as the entry.
        public void Extract(int index)
        {
            // The entry's file name, without its folders, is written next to the archive. With an
            // unnamed archive it goes to a relative path.
            var fileName = _c1zst.FileName.Length > 0 ? Path.GetDirectoryName(_c1zst.FileName) : string.Empty;
            if (fileName.Length > 0)
                fileName += Path.DirectorySeparatorChar;
            fileName += Path.GetFileName(_c1zst.Entries[index].FileName);
            Extract(index, fileName);
        }

        // extracts the entry with the specified name and saves it in a file of the same name.
        public void Extract(string entryName)
        {
            Extract(IndexOf(entryName));
        }
        // provides an output stream for a new zip entry.
        public Stream OpenWriter(string entryName, bool useMemory)
        {
            // Stamps the new entry with the current local time.
            return _c1zst.OpenWriter(entryName, DateTime.Now, useMemory);
        }

        public Stream OpenWriter(string entryName, DateTime dateTime, bool useMemory)
        {
            return _c1zst.OpenWriter(entryName, dateTime, useMemory);
        }

        /// <summary>
        /// For example, "C:\a\b\c.txt" with 2 levels gives "a\b\c.txt". Each level prepends one
        /// more parent folder name.
        /// </summary>
        internal static string GetEntryName(string fileName, int pathLevels)
        {
            var entryName = Path.GetFileName(fileName);
            var di = new DirectoryInfo(fileName);
            for (int i = 0; i < pathLevels; i++)
            {
                entryName = string.Format("{0}{1}{2}", di.Parent.Name, Path.DirectorySeparatorChar, entryName);
                di = di.Parent;
            }

            return entryName;
        }
    }
}
