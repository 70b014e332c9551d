/*
 * Keeps named in-memory streams for the rendering code. Writers receive a fresh MemoryStream
 * registered under a name, and readers get a separate copy of its bytes. Dispose closes every
 * stored stream and empties the store.
 */
using System;
using System.Collections.Concurrent;
using System.IO;


using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Scripting;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Export.Word.Page;
using GrapeCity.QuaveRen.Core;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class InMemoryStreamProvider : IStreamBuffer, IDisposable
	{
        private readonly ConcurrentDictionary<string, MemoryStream> buffer = new ConcurrentDictionary<string, MemoryStream>();
        
        public Stream OpenWrite(string name)
		{
            // Writing again under the same name replaces the stored stream, so only the last write
            // can be read back.
            return buffer[name] = new MemoryStream();
		}

        public Stream OpenRead(string name)
		{
            // The copy has its own position, so readers don't interfere with each other, and it
            // does not see writes made after this call. An unknown name returns null.
            return buffer.TryGetValue(name, out var ms) ? new MemoryStream(ms.ToArray()) : null;
		}

        public void Dispose()
        {
            if (buffer != null)
			{
                foreach (var kv in buffer)
				{
                    kv.Value.Flush();
                    kv.Value.Close();
                    buffer[kv.Key] = null;
                }
                this.buffer.Clear();
            }
        }
    }
}
