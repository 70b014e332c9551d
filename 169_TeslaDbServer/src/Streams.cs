namespace TeslaDb
{
    using System;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// A read-only stream whose first bytes can be looked at before they are read.
    /// </summary>
    public sealed class PeekableStream : Stream
    {
        private readonly Stream _inner;
        private byte[] _peeked = new byte[0];
        private int _peekedPos;

        public PeekableStream(Stream inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Up to count bytes from the current position, which then are still to be read.
        /// </summary>
        public byte[] Peek(int count)
        {
            var buffer = new byte[count];
            var n = Read(buffer, 0, count);
            var rest = new byte[n + _peeked.Length - _peekedPos];
            Array.Copy(buffer, rest, n);
            Array.Copy(_peeked, _peekedPos, rest, n, _peeked.Length - _peekedPos);
            _peeked = rest;
            _peekedPos = 0;
            Array.Resize(ref buffer, n);
            return buffer;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_peekedPos < _peeked.Length)
            {
                var n = Math.Min(count, _peeked.Length - _peekedPos);
                Array.Copy(_peeked, _peekedPos, buffer, offset, n);
                _peekedPos += n;
                return n;
            }
            var total = 0;
            int read;
            while (total < count && (read = _inner.Read(buffer, offset + total, count - total)) > 0)
                total += read;
            return total;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }
        public override long Length { get { return _inner.Length; } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
        public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public static class GzipTools
    {
        /// <summary>
        /// True when the stream starts with the gzip magic bytes 1F 8B; nothing is consumed.
        /// </summary>
        public static bool HasGZipHeader(PeekableStream stream)
        {
            var head = stream.Peek(2);
            return head.Length == 2 && head[0] == 0x1F && head[1] == 0x8B;
        }

        public static void GZip(Stream source, Stream destination)
        {
            using (var gzip = new GZipStream(destination, CompressionMode.Compress, true))
                source.CopyTo(gzip);
        }

        public static Stream UnGZip(this Stream stream)
        {
            return new GZipStream(stream, CompressionMode.Decompress);
        }
    }

    public static class ZipTools
    {
        /// <summary>
        /// Writes a zip archive holding source as its one entry.
        /// </summary>
        public static void Zip(Stream source, string entryName, Stream destination)
        {
            using (var archive = new ZipArchive(destination, ZipArchiveMode.Create, true))
            using (var entry = archive.CreateEntry(entryName).Open())
                source.CopyTo(entry);
        }
    }
}
