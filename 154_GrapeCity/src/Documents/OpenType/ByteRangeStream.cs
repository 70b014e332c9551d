using System;
using System.IO;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A read-only view of one or more byte ranges of a shared stream, read as one stream (a
    /// stream object's data, the ranges a signature covers). Each read seeks the shared stream,
    /// so other readers may move it in between; disposing the view leaves it open.
    /// </summary>
    internal class ByteRangeStream : Stream
    {
        private readonly Stream m_Source;
        private readonly LongSpan[] m_Ranges;
        private readonly long m_Length;
        private long m_Position;

        public ByteRangeStream(Stream source, long offset, long length)
            : this(source, new[] { new LongSpan { Start = offset, Length = length } })
        {
        }

        public ByteRangeStream(Stream source, LongSpan[] ranges)
        {
            m_Source = source ?? throw new ArgumentNullException(nameof(source));
            m_Ranges = ranges ?? new LongSpan[0];
            foreach (var r in m_Ranges)
                m_Length += Math.Max(0, r.Length);
        }

        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => false;
        public override long Length => m_Length;

        public override long Position
        {
            get => m_Position;
            set => m_Position = Math.Max(0, value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (count > 0 && m_Position < m_Length)
            {
                // The range holding the position, and the place in it.
                long skip = m_Position;
                int i = 0;
                while (skip >= Math.Max(0, m_Ranges[i].Length))
                    skip -= Math.Max(0, m_Ranges[i++].Length);
                long available = m_Ranges[i].Length - skip;
                int n = (int)Math.Min(count, available);
                m_Source.Position = m_Ranges[i].Start + skip;
                n = m_Source.Read(buffer, offset, n);
                if (n <= 0)
                    break;
                m_Position += n;
                offset += n;
                count -= n;
                total += n;
            }
            return total;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Current: Position = m_Position + offset; break;
                case SeekOrigin.End: Position = m_Length + offset; break;
                default: Position = offset; break;
            }
            return m_Position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
