using System;
using System.IO;
using System.IO.Compression;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A write-only stream that compresses what is written to it into the zlib format (a 2-byte
    /// header, deflate data and the Adler-32 of the input), as the FlateDecode filter and WOFF
    /// tables read it. Disposing it finishes the data; the target stream stays open.
    /// </summary>
    internal class AdlerDeflateStream : Stream
    {
        private readonly Stream m_Target;
        private DeflateStream m_Deflate;
        private uint m_S1 = 1, m_S2;

        public AdlerDeflateStream(Stream target, CompressionLevel level)
        {
            m_Target = target;
            m_Target.WriteByte(0x78);
            m_Target.WriteByte(level == CompressionLevel.NoCompression ? (byte)0x01 : level == CompressionLevel.Fastest ? (byte)0x5E : (byte)0x9C);
            m_Deflate = new DeflateStream(target, level, true);
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => m_Deflate != null;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (m_Deflate == null)
                throw new ObjectDisposedException(nameof(AdlerDeflateStream));
            m_Deflate.Write(buffer, offset, count);
            while (count > 0)
            {
                int n = Math.Min(count, 5552);
                count -= n;
                for (int i = 0; i < n; i++)
                {
                    m_S1 += buffer[offset++];
                    m_S2 += m_S1;
                }
                m_S1 %= 65521;
                m_S2 %= 65521;
            }
        }

        public override void Flush() => m_Deflate?.Flush();

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Deflate != null)
            {
                m_Deflate.Dispose();
                m_Deflate = null;
                uint adler = (m_S2 << 16) | m_S1;
                m_Target.WriteByte((byte)(adler >> 24));
                m_Target.WriteByte((byte)(adler >> 16));
                m_Target.WriteByte((byte)(adler >> 8));
                m_Target.WriteByte((byte)adler);
            }
            base.Dispose(disposing);
        }
    }
}
