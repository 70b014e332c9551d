/*
 * Three ways to hand out a readable stream through StreamSourceBase.bi: a file opened afresh each
 * time, a MemoryStream over a fixed byte array, and a caller's stream rewound to its start before
 * each use.
 */
using System.IO;

using GrapeCity.Documents.OpenType;
// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Core
{
	internal class FileStreamSource : StreamSourceBase
	{
		public readonly string FilePath;

		public FileStreamSource(string path)
		{
			FilePath = path;
		}

		public FileStream OpenFile()
		{
			// Each call opens a new read-only handle that lets other readers share the file; the
			// caller disposes it.
			return new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		Stream StreamSourceBase.bi()
		{
			return OpenFile();
		}
	}

	internal class ByteArraySource : StreamSourceBase
	{
		public readonly byte[] Bytes;

		public ByteArraySource(byte[] bytes)
		{
			Bytes = bytes;
		}

		public MemoryStream OpenMemory()
		{
			// The array is wrapped, not copied, so every stream shares its bytes.
			return new MemoryStream(Bytes);
		}

		Stream StreamSourceBase.bi()
		{
			return OpenMemory();
		}
	}

	internal class PreopenedStreamSource : StreamSourceBase
	{
		public readonly Stream Stream;

		public PreopenedStreamSource(Stream s)
		{
			Stream = s;
		}

		public PdfReadStream OpenReader()
		{
			// Every call rewinds the one shared stream, so it must be seekable, and earlier
			// readers lose their position.
			Stream.Seek(0, SeekOrigin.Begin);
			return new PdfReadStream(Stream, false);
		}

		Stream StreamSourceBase.bi()
		{
			return OpenReader();
		}
	}
}
