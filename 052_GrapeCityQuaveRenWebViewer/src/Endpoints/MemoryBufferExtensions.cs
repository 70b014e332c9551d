/*
 * Wraps a target stream in an in-memory buffer. All writes go to a MemoryStream, and only when
 * that stream is disposed are its bytes copied to the target in one write. The target is then
 * disposed, but only if it can be written; otherwise it is left open and untouched.
 */
namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    using System;
    using System.IO;

    internal static class MemoryBufferExtensions
    {
        class DisposeNotifyingMemoryStream : MemoryStream
        {
            readonly Action<MemoryStream> onDispose;

            public DisposeNotifyingMemoryStream(Action<MemoryStream> onDispose)
            {
                this.onDispose = onDispose;
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                onDispose(this);
            }
        }

        static void SaveMemoryStream(Stream stream, MemoryStream ms)
        {
            if (stream.CanWrite)
            {
                // ToArray still works after the MemoryStream has been disposed, which is why
                // base.Dispose can run before this callback.
                var buf = ms.ToArray();
                stream.Write(buf, 0, buf.Length);
                stream.Dispose();
            }
        }

        public static Stream UseMemoryBuffer(this Stream stream)
        {
            return new DisposeNotifyingMemoryStream(ms => SaveMemoryStream(stream, ms));
        }
    }
}
