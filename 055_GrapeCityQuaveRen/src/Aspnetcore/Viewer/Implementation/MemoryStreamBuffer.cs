/*
 * Keeps named streams in memory: OpenWrite replaces any earlier stream under that name, and
 * OpenRead returns a new stream over a copy of its bytes, or null for an unknown name.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class MemoryStreamBuffer : IStreamBuffer
    {
        private readonly Dictionary<string, MemoryStream> _writeStreams = new Dictionary<string, MemoryStream>();

        public Stream OpenWrite(string name)
        {
            return _writeStreams[name] = new MemoryStream();
        }

        public Stream OpenRead(string name)
        {
            if (!_writeStreams.TryGetValue(name, out var ptr))
            {
                return null;
            }
            // ToArray copies the bytes even while the written stream is still open.
            return new MemoryStream(ptr.ToArray());
        }
    }
}
