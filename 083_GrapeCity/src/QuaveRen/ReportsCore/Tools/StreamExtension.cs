/*
 * Stream helpers for copying in 16 KB chunks, reading a whole stream into a byte array, and
 * reading it as text.
 */
using System.IO;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    static class StreamExtension
    {
        /// <summary>
        /// Reproduction of .net 4.0 method.
        /// </summary>
        public static void CopyTo(this Stream input, Stream output)
        {
            var buffer = new byte[16*1024];
            int read;

            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }
        /// <summary>
        /// Returns a new byte array from stream. If stream is memorystream returns stream.ToArray()
        /// </summary>
        public static byte[] ToArray(this Stream stream)
        {
            var memoryStream = stream as MemoryStream;
            // A MemoryStream returns all its contents regardless of Position, while other streams
            // are copied only from their current position to the end.
            if (memoryStream != null)
                return memoryStream.ToArray();
            using (memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
        public static string ReadToEnd(this Stream stream)
        {
            // Disposing the reader also closes the stream it reads from.
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
