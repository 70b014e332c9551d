/*
 * Defines the bookmark value behind table-of-contents nodes and a file-backed IStreamBuffer that
 * stores each named stream as a file in one directory.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal struct BookMark
    {
        public readonly int PageNumber;
        public readonly string Label;

        /// <summary>
        /// Mutable and starts empty; struct equality compares it too, so it matters when a BookMark
        /// is a dictionary key.
        /// </summary>
        public string Id;

        public BookMark(string label, int page)
        {
            this.Label = label;
            this.PageNumber = page;
            this.Id = string.Empty;
        }
    }

    internal class FilesStreamBuffer : IStreamBuffer, IDisposable
    {
        private readonly DirectoryInfo _root;

        public FilesStreamBuffer(DirectoryInfo root)
        {
            _root = root;
        }

        public Stream OpenWrite(string name)
        {
            var filePath = Path.Combine(_root.FullName, name);
            // CreateNew makes writing an existing name throw; FileShare.Read lets readers open the
            // file while it is still being written.
            return new FileInfo(filePath).Open(FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read);
        }

        public Stream OpenRead(string name)
        {
            var filePath = Path.Combine(_root.FullName, name);
            var info = new FileInfo(filePath);
            // A missing file yields null, not an exception.
            if (info.Exists == false)
                return null;
            return info.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void Dispose()
        {
            // Recursive delete: every file written through this buffer goes with it.
            _root.Delete(true);
        }
    }
}
