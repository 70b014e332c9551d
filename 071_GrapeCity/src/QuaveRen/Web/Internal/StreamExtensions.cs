/*
 * Reads the rest of a stream as text; disposing the reader also closes the stream.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Web.Internal
{
    internal static class StreamExtensions
    {
        public static string ReadToEnd(this Stream stream)
        {
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
