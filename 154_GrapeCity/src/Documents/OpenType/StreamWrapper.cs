using System;
using System.IO;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A stream that reads and writes through another one. Disposing it closes the inner stream
    /// only when it was made with closeInner true, so a shared stream can be handed out wrapped.
    /// </summary>
    internal class StreamWrapper : Stream
    {
        private readonly bool closeInner;

        public StreamWrapper(Stream inner, bool closeInner)
        {
            InnerStream = inner ?? throw new ArgumentNullException(nameof(inner));
            this.closeInner = closeInner;
        }

        public Stream InnerStream { get; }

        public override bool CanRead => InnerStream.CanRead;
        public override bool CanSeek => InnerStream.CanSeek;
        public override bool CanWrite => InnerStream.CanWrite;
        public override long Length => InnerStream.Length;
        public override long Position { get => InnerStream.Position; set => InnerStream.Position = value; }
        public override void Flush() => InnerStream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => InnerStream.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => InnerStream.Seek(offset, origin);
        public override void SetLength(long value) => InnerStream.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => InnerStream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing && closeInner)
                InnerStream.Dispose();
            base.Dispose(disposing);
        }
    }
}
