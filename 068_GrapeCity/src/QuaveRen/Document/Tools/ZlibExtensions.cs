/*
 * Wraps raw Deflate data in the zlib container: a two-byte header, the deflate data, then a
 * big-endian Adler-32 of the uncompressed bytes. Compress feeds each buffer both to the checksum
 * and to DeflateStream in a single pass. DeCompress skips the header and decodes from there. Both
 * leave the input stream open and return a new stream rewound to position 0.
 */
using System.IO;
using System.IO.Compression;

namespace GrapeCity.QuaveRen.Document.Tools
{
    /// <summary>
    /// Extension methods to perform Zlib compression/decompression as per the https://tools.ietf.org/html/rfc1950
    /// </summary>
    public static class ZlibExtensions
    {
        private const int BuffSize = 65536;
        /// <summary>
        /// 0x78 is deflate with a 32K window; with FLG 0xDA (maximum level, no preset dictionary)
        /// 0x78DA is 30938 = 31 × 998, which satisfies the header check rule.
        /// </summary>
        private const byte CMF = 0x78;
        private const byte FLG = 0xda;

        /// <summary>
        /// Compress using Zlib
        /// </summary>
        /// <param name="inStream">Uncompressed stream</param>
        /// <returns>Compressed stream</returns>
        public static MemoryStream Compress(this MemoryStream inStream)
        {
            // The whole input is compressed, whatever position the caller left it at.
            inStream.Position = 0;
            var outStream = new MemoryStream();
            outStream.WriteByte(CMF);
            outStream.WriteByte(FLG);
            uint adler32;
            // leaveOpen keeps outStream usable after disposal, which flushes the final block, so
            // the trailer can only be written after this block ends.
            using (var deflateStream = new DeflateStream(outStream, CompressionMode.Compress, true))
            {
                uint s1 = 1;
                // Adler-32 modulus, the largest prime below 65536.
                const uint Bytemax = 65521;
                uint s2 = 0;
                var buffer = new byte[BuffSize];
                var numread = inStream.Read(buffer, 0, buffer.Length);
                while (numread != 0)
                {
                    for (uint i = 0; i < numread; ++i)
                    {
                        // For the single byte 'a' (97): s1 = 98 and s2 = 98, giving 0x00620062;
                        // empty input gives 1.
                        s1 = (s1 + buffer[i]) % Bytemax;
                        s2 = (s2 + s1) % Bytemax;
                    }
                    deflateStream.Write(buffer, 0, numread);

                    numread = inStream.Read(buffer, 0, buffer.Length);
                }
                adler32 = (s2 << 16) + s1;
            }
            // zlib stores the checksum most significant byte first.
            outStream.WriteByte((byte)((adler32 >> 24) & 0xff));
            outStream.WriteByte((byte)((adler32 >> 16) & 0xff));
            outStream.WriteByte((byte)((adler32 >> 8) & 0xff));
            outStream.WriteByte((byte)(adler32 & 0xff));
            outStream.Position = 0;
            return outStream;
        }

        /// <summary>
        /// Decompress using Zlib
        /// </summary>
        /// <param name="inStream">Compressed stream</param>
        /// <returns>Uncompressed stream</returns>
        public static MemoryStream DeCompress(this MemoryStream inStream)
        {
            // Assumes a plain two-byte header with no preset dictionary id.
            inStream.Position = 2;  // Skip Zlib header
            var outStream = new MemoryStream();
            using (var deflateStream = new DeflateStream(inStream, CompressionMode.Decompress, true))
            {
                var buffer = new byte[BuffSize];
                var numread = deflateStream.Read(buffer, 0, buffer.Length);
                while (numread != 0)
                {
                    outStream.Write(buffer, 0, numread);
                    numread = deflateStream.Read(buffer, 0, buffer.Length);
                }
            }
            outStream.Position = 0;
            return outStream;
        }
    }
}
