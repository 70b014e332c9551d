/*
 * Stream provider that routes a renderer's primary output into one stream supplied by the caller.
 * Each primary StreamInfo opens a wrapper whose Close only flushes, so a renderer that disposes
 * its stream leaves the caller's stream open for the caller to close. Secondary streams are not
 * supported.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
  internal sealed class SingleStreamStreamProvider : StreamProvider
  {
    /// <summary>
    /// Owned by the caller; this class never closes it.
    /// </summary>
    private readonly Stream _stream;
    /// <summary>
    /// Last info from CreatePrimaryStream. A later call replaces it, yet every info writes to the
    /// same _stream.
    /// </summary>
    private StreamInfo _primaryStream;

    public SingleStreamStreamProvider(Stream stream) => this._stream = stream;

    public override StreamInfo CreatePrimaryStream(
      string mimeType,
      string suggestedFileExtension)
    {
      return this._primaryStream = (StreamInfo) new SingleStreamStreamProvider.SingleStreamInfo(this.GetStreamUri(suggestedFileExtension), mimeType, this);
    }

    public override StreamInfo CreateSecondaryStream(
      string relativeName,
      string mimeType,
      string suggestedFileExtension)
    {
      // Returns null, so a renderer that asks for extra output streams gets none here.
      return (StreamInfo) null;
    }

    public override StreamInfo GetPrimaryStream() => this._primaryStream;

    public override StreamInfo[] GetSecondaryStreams() => new StreamInfo[0];

    /// <summary>
    /// Builds a relative URI from this provider's hash code and the extension, adding a missing
    /// dot: with hash code 42 and extension "json" it gives "42_.json".
    /// </summary>
    private Uri GetStreamUri(string extension)
    {
      string str = this.GetHashCode().ToString() + "_";
      if (!extension.StartsWith("."))
        extension = "." + extension;
      return new Uri(str + extension, UriKind.Relative);
    }

    private sealed class SingleStreamInfo : StreamInfo
    {
      public SingleStreamInfo(Uri uri, string mimeType, SingleStreamStreamProvider owner)
        : base(uri, mimeType)
      {
        this.Owner = owner;
      }

      private SingleStreamStreamProvider Owner { get; set; }

      public override Stream OpenStream() => (Stream) new SingleStreamStreamProvider.SingleStreamInfo.NotClosingStream(this.Owner._stream);

      /// <summary>
      /// Forwards every operation to the wrapped stream. Close flushes instead of closing, and
      /// Stream.Dispose reaches this Close, so a using block around OpenStream also only flushes.
      /// </summary>
      private class NotClosingStream : Stream
      {
        private readonly Stream _stream;

        public NotClosingStream(Stream stream) => this._stream = stream;

        public override void Close() => this._stream.Flush();

        public override void Flush() => this._stream.Flush();

        public override long Seek(long offset, SeekOrigin origin) => this._stream.Seek(offset, origin);

        public override void SetLength(long value) => this._stream.SetLength(value);

        public override int Read(byte[] buffer, int offset, int count) => this._stream.Read(buffer, offset, count);

        public override void Write(byte[] buffer, int offset, int count) => this._stream.Write(buffer, offset, count);

        public override bool CanRead => this._stream.CanRead;

        public override bool CanSeek => this._stream.CanSeek;

        public override bool CanWrite => this._stream.CanWrite;

        public override long Length => this._stream.Length;

        public override long Position
        {
          get => this._stream.Position;
          set => this._stream.Position = value;
        }
      }
    }
  }
}
