/*
 * Stores each named stream as a file in one folder. Dispose deletes that folder recursively,
 * together with everything in it.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal class DirectoryStreamBuffer : IStreamBuffer, IDisposable
	{
		private readonly DirectoryInfo _rootFolder;
		public DirectoryStreamBuffer(DirectoryInfo root)
		{
			_rootFolder = root;
		}
		public Stream OpenWrite(string name)
		{
			var fileInfo = new FileInfo(Path.Combine(_rootFolder.FullName, name));
			// CreateNew throws if the file already exists. FileShare.Read lets readers open the
			// file while it is still being written.
			return fileInfo.Open(FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read);
		}

		public Stream OpenRead(string name)
		{
			var fileInfo = new FileInfo(Path.Combine(_rootFolder.FullName, name));
			if (!fileInfo.Exists)
				return null;
			return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public void Dispose()
		{
			_rootFolder.Delete(true);
		}
	}
}
