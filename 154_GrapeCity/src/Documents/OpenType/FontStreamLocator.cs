/*
 * Three IStreamProvider implementations supply readable font data: from a file path, from a byte
 * array, or from an existing stream. The file and byte-array sources open a new stream on each
 * call. The seekable source instead rewinds its one base stream and wraps it.
 */
using System.IO;

namespace GrapeCity.Documents.OpenType
{
  internal class FileStreamSource : IStreamProvider
  {
    public readonly string FilePath;
    public FileStreamSource(string path)
    {
      FilePath = path;
    }

    public FileStream OpenStream2()
    {
      // FileShare.Read lets other readers open the same file at the same time.
      return new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
    }

    System.IO.Stream IStreamProvider.OpenStream()
    {
      return OpenStream2();
    }
  }

  internal class ByteArrayStreamSource : IStreamProvider
  {
    public readonly byte[] Data;
    public ByteArrayStreamSource(byte[] data)
    {
      Data = data;
    }

    public MemoryStream CreateStream()
    {
      return new MemoryStream(Data);
    }

    System.IO.Stream IStreamProvider.OpenStream()
    {
      return CreateStream();
    }
  }

  internal class SeekableStreamSource : IStreamProvider
  {
    public readonly System.IO.Stream BaseStream;
    public SeekableStreamSource(System.IO.Stream stream)
    {
      BaseStream = stream;
    }

    public StreamWrapper OpenReader()
    {
      // Rewinds so each reader starts at offset 0; every reader shares the same base stream
      // position.
      BaseStream.Seek(0, SeekOrigin.Begin);
      return new StreamWrapper(BaseStream, false);
    }

    System.IO.Stream IStreamProvider.OpenStream()
    {
      return OpenReader();
    }
  }
}
