using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// JPEG 2000 images: the size is read from the JP2 header box (ihdr) or the codestream's SIZ
    /// marker. Stand-in for the decoder: no JPEG 2000 decoder that runs on .NET Framework is served,
    /// and writing one would outgrow its callers, so decoding reports that it is not available.
    /// </summary>
    internal static class Jpeg2000SizeReader
    {
        /// <summary>The image size; the stream is read from its current position.</summary>
        internal static Size ReadImageSize(Stream stream)
        {
            var header = new byte[4096];
            int n = 0, r;
            while (n < header.Length && (r = stream.Read(header, n, header.Length - n)) > 0)
                n += r;
            for (int i = 0; i + 12 <= n; i++)
            {
                // JP2: the ihdr box holds height then width (big-endian).
                if (header[i] == 'i' && header[i + 1] == 'h' && header[i + 2] == 'd' && header[i + 3] == 'r')
                    return new Size((int)ReadUInt32(header, i + 8), (int)ReadUInt32(header, i + 4));
                // Codestream: SIZ marker (FF51), Lsiz, Rsiz, Xsiz, Ysiz, XOsiz, YOsiz.
                if (header[i] == 0xFF && header[i + 1] == 0x51 && i + 22 <= n)
                {
                    long w = ReadUInt32(header, i + 6) - ReadUInt32(header, i + 14);
                    long h = ReadUInt32(header, i + 10) - ReadUInt32(header, i + 18);
                    return new Size((int)w, (int)h);
                }
            }
            throw new InvalidDataException("Not a JPEG 2000 image.");
        }

        private static uint ReadUInt32(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);

        /// <summary>Decodes the image (not available, see the class remarks).</summary>
        internal static GcBitmap i(Stream stream)
            => throw new NotSupportedException("JPEG 2000 images can't be decoded here.");

        /// <summary>Loads the image into the bitmap (not available, see the class remarks).</summary>
        internal static void j(Stream stream, GcBitmap bitmap)
            => throw new NotSupportedException("JPEG 2000 images can't be decoded here.");
    }
}
