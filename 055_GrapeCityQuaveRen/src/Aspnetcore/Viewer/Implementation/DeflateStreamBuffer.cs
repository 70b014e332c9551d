/*
 * Decorates another IStreamBuffer so that data written through it is deflate-compressed and data
 * read back is decompressed, with names passed through unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation.Extensions;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class DeflateStreamBuffer : IStreamBuffer, IDisposable
    {
        private readonly IStreamBuffer _original;
        public DeflateStreamBuffer(IStreamBuffer original)
        {
            _original = original ?? throw new ArgumentNullException(nameof(original));
        }

        public Stream OpenWrite(string name)
        {
            var stream = _original.OpenWrite(name);
            // leaveOpen is false, so disposing the returned stream also closes the inner stream.
            return new DeflateStream(stream, CompressionLevel.Optimal, false);
        }

        public Stream OpenRead(string name)
        {
            var stream = _original.OpenRead(name);
            // A missing entry stays null instead of being wrapped.
            return stream != null ? new DeflateStream(stream, CompressionMode.Decompress) : null;
        }

        /// <summary>
        /// Returns the stored bytes without decompressing them.
        /// </summary>
        public Stream OpenReadDeflate(string name) => _original.OpenRead(name);

        public void Dispose() => (_original as IDisposable)?.Dispose();
    }
}
