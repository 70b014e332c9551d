/*
 * Copies the input stream into the output in 4096-byte chunks, starting at the input's current
 * position, until Read returns zero; neither stream is rewound, flushed or closed here.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Export.Pdf
{
    internal static class StreamHelper
    {
        public static void Copy(Stream input, Stream output)
        {
            var buffer = new byte[4096];

            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }
    }
}
