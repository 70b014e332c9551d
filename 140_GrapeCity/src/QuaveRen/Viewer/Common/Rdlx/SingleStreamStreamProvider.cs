/*
 * Stream provider for renderers that write a single output: the primary stream always opens onto
 * the one stream handed to the constructor, and secondary streams are not supported. Each
 * OpenStream returns a fresh wrapper whose Close only flushes, so a renderer that disposes its
 * stream leaves the caller's stream open and readable. All wrappers share that stream's position.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
  /// <summary>
  /// StreamProvider that creates a single stream.
  /// </summary>
  internal sealed class SingleStreamStreamProvider : StreamProvider
  {
    private readonly Stream _stream;
    private StreamInfo _primaryStream;
    public SingleStreamStreamProvider(Stream stream)
    {
      _stream = stream;
    }

    public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
    {
      // The created info is kept so GetPrimaryStream can return it; before the first call
      // GetPrimaryStream returns null.
      return _primaryStream = new SingleStreamInfo(GetStreamUri(suggestedFileExtension), mimeType, this);
    }

    public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
    {
      // Secondary output is refused by returning null rather than throwing, so callers must check
      // the result.
      return null;
    }

    public override StreamInfo GetPrimaryStream()
    {
      return _primaryStream;
    }

    public override StreamInfo[] GetSecondaryStreams()
    {
      return new StreamInfo[0];
    }

    private Uri GetStreamUri(string extension)
    {
      // Example: with a hash code of 12345 and the extension "pdf", the dot is added and the
      // relative URI becomes "12345_.pdf". The extension must not be null.
      var name = this.GetHashCode().ToString() + "_";
      if (!extension.StartsWith("."))
      {
        extension= "." + extension;
      }
      //filename contains a number and extension. So whe "Package.ReportContent" is queried during embedding the file, 
      //that leads to creating a new stream
      return new Uri(name + extension, UriKind.Relative);
    }

    private sealed class SingleStreamInfo : StreamInfo
    {
      public SingleStreamInfo(Uri uri, string mimeType, SingleStreamStreamProvider owner):base(uri, mimeType)
      {
        Owner = owner;
      }

      private SingleStreamStreamProvider Owner { get; set; }

      public override Stream OpenStream()
      {
        return new NotClosingStream(Owner._stream);
      }

      private class NotClosingStream:Stream
      {
        private readonly Stream _stream;

        public NotClosingStream(Stream stream)
        {
          _stream = stream;
        }

        /// <summary>
        /// Stream.Dispose calls Close, so disposing the wrapper only flushes and the wrapped stream
        /// stays open.
        /// </summary>
        public override void Close()
        {
          _stream.Flush();
        }

        public override void Flush()
        {
          _stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
          return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
          _stream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
          return _stream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
          _stream.Write(buffer, offset, count);
        }

        public override bool CanRead => _stream.CanRead;

        public override bool CanSeek => _stream.CanSeek;

        public override bool CanWrite => _stream.CanWrite;

        public override long Length => _stream.Length;

        public override long Position
        {
          get => _stream.Position;
          set => _stream.Position = value;
        }
      }
    }
  }
}
