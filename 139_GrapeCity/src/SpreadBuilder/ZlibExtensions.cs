/*
 * Adds zlib framing to .NET's raw deflate. Compress writes a two-byte header, the deflate data and
 * a four-byte big-endian Adler-32 checksum of the uncompressed input. DeCompress skips the header
 * and inflates the rest. Both methods return a new MemoryStream rewound to 0.
 */
using System;
using System.IO;
using System.IO.Compression;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.SpreadBuilder
{
    static class ZlibExtensions
    {
        private const Int32 BuffSize = 0x10000; //64 KB
        /// <summary>
        /// The two zlib header bytes: compression method and flags.
        /// </summary>
        private const byte CMF = 0x78;
        private const byte FLG = 0xDA;

        public static MemoryStream Compress(this MemoryStream inStream)
        {
            // Always compresses from the start, whatever the stream's current position was.
            inStream.Position = 0;
            //create output stream, write header
            MemoryStream outStream = new MemoryStream();
            outStream.WriteByte(CMF);
            outStream.WriteByte(FLG);

            //create a deflateStream and delegate compressing process to it
            UInt32 adler32;
            // leaveOpen keeps outStream usable. Disposing the deflate stream flushes its last
            // block, so the checksum written afterwards comes after all the compressed data.
            using (DeflateStream cs = new DeflateStream(outStream, CompressionMode.Compress, true))
            {
                //calculate adler32 checksum
                UInt32 s1 = 1, s2 = 0;
                byte[] Buff = new byte[BuffSize];
                int bytesRead = inStream.Read(Buff, 0, Buff.Length);
                while (bytesRead != 0)
                {
                    //update adler32 checksum
                    for (UInt32 n = 0; n < bytesRead; n++)
                    {
                        // Adler-32 sums modulo 65521. For the single byte 97, s1 = 98 and s2 = 98,
                        // which gives 0x00620062.
                        s1 = (s1 + Buff[n]) % 65521;
                        s2 = (s2 + s1) % 65521;
                    }
                    //write the read data into deflateStream
                    cs.Write(Buff, 0, bytesRead);
                    bytesRead = inStream.Read(Buff, 0, Buff.Length);

                }
                adler32 = (s2 << 16) + s1;
            }
            //write adler32 checksum into output stream
            outStream.WriteByte((byte)((adler32 >> 24) & 0xff));
            outStream.WriteByte((byte)((adler32 >> 16) & 0xff));
            outStream.WriteByte((byte)((adler32 >> 8) & 0xff));
            outStream.WriteByte((byte)((adler32 >> 0) & 0xff));
            outStream.Position = 0;
            return outStream;
        }


        public static MemoryStream DeCompress(this MemoryStream inStream)
        {
            //skip header
            inStream.Position = 2;

            //create output stream
            MemoryStream outStream = new MemoryStream();

            // leaveOpen is true, so the caller's input stream is not closed.
            using (DeflateStream cs = new DeflateStream(inStream, CompressionMode.Decompress, true))
            {
                //read data from deflateStream and write to outputStream
                byte[] Buff = new byte[BuffSize];
                int bytesRead = cs.Read(Buff, 0, Buff.Length);
                while (bytesRead != 0)
                {
                    outStream.Write(Buff, 0, bytesRead);
                    bytesRead = cs.Read(Buff, 0, Buff.Length);

                }
            }
            outStream.Position = 0;

            return outStream;
        }
    }


}
