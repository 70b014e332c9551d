/*
 * Wraps raw Deflate data in zlib framing for in-memory streams. Compress rewinds the input, writes
 * a two-byte zlib header, deflates the whole input while building an Adler-32 checksum, then
 * appends that checksum big-endian. DeCompress skips the two header bytes and inflates what
 * follows. Both return a new stream rewound to position 0.
 */
using System.IO;
using System.IO.Compression;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib
{

	public static class ZlibExtensions
	{
		private const int BufferSize = 65536;
		private const byte ZlibHeaderCmf = 120;
		private const byte ZlibHeaderFlg = 218;
		public static MemoryStream Compress(this MemoryStream inStream)
		{
			inStream.Position = 0L;
			MemoryStream memoryStream = new MemoryStream();
			memoryStream.WriteByte(120);
			memoryStream.WriteByte(218);
			uint num;
			// leaveOpen keeps memoryStream usable after disposal, which flushes the final deflate
			// block before the checksum is appended.
			using (DeflateStream deflateStream = new DeflateStream(memoryStream, CompressionMode.Compress, leaveOpen: true))
			{
				num = 1u;
				byte[] array = new byte[65536];
				uint num2 = 0u;
				int count = inStream.Read(array, 0, array.Length);
				while (count != 0)
				{
					for (int i = 0; (long)i < count; i++)
					{
						num = (num + array[i]) % 65521;
						num2 = (num2 + num) % 65521;
					}
					deflateStream.Write(array, 0, count);
					count = inStream.Read(array, 0, array.Length);
				}
				// The Adler-32 value puts the second sum in the high half, so sums 5 and 3 give
				// 0x00030005.
				num = (num2 << 16) + num;
			}
			memoryStream.WriteByte((byte)((num >> 24) & 0xFF));
			memoryStream.WriteByte((byte)((num >> 16) & 0xFF));
			memoryStream.WriteByte((byte)((num >> 8) & 0xFF));
			memoryStream.WriteByte((byte)(num & 0xFF));
			memoryStream.Position = 0L;
			return memoryStream;
		}

		public static MemoryStream DeCompress(this MemoryStream inStream)
		{
			// Position 2 skips the header bytes that Compress writes.
			inStream.Position = 2L;
			MemoryStream memoryStream = new MemoryStream();
			using (DeflateStream deflateStream = new DeflateStream(inStream, CompressionMode.Decompress, leaveOpen: true))
			{
				byte[] array = new byte[65536];
				int count = deflateStream.Read(array, 0, array.Length);
				while (count != 0)
				{
					memoryStream.Write(array, 0, count);
					count = deflateStream.Read(array, 0, array.Length);
				}
			}
			memoryStream.Position = 0L;
			return memoryStream;
		}
	}
}
