/*
 * Wraps another stream and passes every byte that travels through it to PixelOps.fs. On reads,
 * BitFlags.bk fills the caller's buffer, and that buffer is then handed to fs. On writes, the
 * caller's bytes are first copied into a private 4096-byte scratch block and handed to fs there,
 * so the caller's array is not given to fs. Position, length, seeking and flushing go straight to
 * the inner stream, and nothing is held back between Write calls.
 */
using System;
using System.IO;

namespace GrapeCity.Documents.OpenType {
    internal class BufferedWriteStream : Stream
    {
        private const int BufferSize = 4096;
        private readonly Stream inner;
        /// <summary>
        /// Every Write on this instance uses this block, so writes must not run concurrently on one
        /// stream.
        /// </summary>
        private readonly byte[] scratch;

        internal BufferedWriteStream(Stream stream)
        {
            inner = stream;
            scratch = new byte[4096];
        }
        
        internal Stream BaseStream => inner;

        public override bool CanRead => inner.CanRead;

        public override bool CanSeek => inner.CanSeek;

        public override bool CanWrite => inner.CanWrite;

        public override long Length => inner.Length;

        public override long Position {
            get {
                return inner.Position;
            }
            set {
                inner.Position = value;
            }
        }

        public override void Flush()
        {
            inner.Flush();
        }

        /// <summary>
        /// fs receives exactly the bytes bk reports as read, starting at offset; a zero or negative
        /// result passes nothing to it.
        /// </summary>
        public override unsafe int Read(byte[] buffer, int offset, int count)
        {
            int read = BitFlags.bk(this.inner, buffer, offset, count);
            if (read > 0) {
                fixed (byte* ptr = buffer) {
                    PixelOps.fs(ptr + offset, read);
                }
            }
            return read;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return this.inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            inner.SetLength(value);
        }

        public override unsafe void Write(byte[] buffer, int offset, int count)
        {
            if (count > 0) {
                fixed (byte* ptr = buffer) {
                    fixed (byte* ptr2 = this.scratch) {
                        byte* source = ptr + offset;
                        byte* target = ptr2;
                        // Example: 10000 bytes go out as two 4096-byte blocks followed by one
                        // 1808-byte remainder.
                        while (count >= 4096) {
                            Buffer.MemoryCopy(source, target, 4096L, 4096L);
                            PixelOps.fs(target, 4096);
                            this.inner.Write(this.scratch, 0, 4096);
                            count -= 4096;
                            source += 4096;
                        }
                        if (count > 0) {
                            Buffer.MemoryCopy(source, target, (long)count, (long)count);
                            PixelOps.fs(target, count);
                            this.inner.Write(this.scratch, 0, count);
                        }
                    }
                }
            }
        }
    }
}
