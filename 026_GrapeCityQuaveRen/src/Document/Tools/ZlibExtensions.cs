using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Document.Tools
{
	/// <summary>
	/// Provides Zlib compression and decompression of memory streams:
	/// writes and skips the Zlib header around .NET's deflate stream
	/// and appends the Adler-32 checksum when compressing.
	/// </summary>
	public static class ZlibExtensions
	{
		private const int BuffSize = 65536;
		// tweakable parameters for Zlib header
		private const byte CMF = 0b_0111_1000, // "78" 32K window size, most used
							FLG = 0b_1101_1010; // "DA" maximum compression level

		/// <summary>
		/// This method calculates the Adler Checksum and compresses a memory stream using the .NET's inbuilt algorithm.
		/// </summary>
		/// <param name="inStream">The memory stream to compress</param>
		/// <returns>Zlib compressed memory stream</returns>
		public static MemoryStream Compress(this MemoryStream inStream)
		{
			// Compression starts from the beginning of the stream, so any bytes written before the
			// call are included too.
			inStream.Position = 0;
			var outStream = new MemoryStream();
			outStream.WriteByte(CMF);
			outStream.WriteByte(FLG);

			uint AdlerSum;
			// leaveOpen is true so disposing the deflate stream flushes its final block but keeps
			// outStream usable for the trailing checksum.
			using (var zipStream = new DeflateStream(outStream, CompressionMode.Compress, true))
			{
				uint a = 1, b = 0;
				byte[] buffer = new byte[BuffSize];
				var bytesRead = inStream.Read(buffer, 0, buffer.Length);
				while (bytesRead != 0)
				{
					for (uint i = 0; i < bytesRead; i++)
					{
						// Adler-32 with modulus 65521; a starts at 1 so empty input gives a
						// checksum of 1.
						a = (a + buffer[i]) % 65521;
						b = (b + a) % 65521;
					}
					zipStream.Write(buffer, 0, bytesRead);
					bytesRead = inStream.Read(buffer, 0, buffer.Length);
				}
				// Must be read only after all input is consumed; b fills the high 16 bits and a
				// the low 16.
				AdlerSum = (b << 16) + a;
			}
			// Zlib stores the checksum big-endian, most significant byte first, after the deflate
			// data.
			outStream.WriteByte((byte)((AdlerSum >> 24) & 0xFF));
			outStream.WriteByte((byte)((AdlerSum >> 16) & 0xFF));
			outStream.WriteByte((byte)((AdlerSum >> 8) & 0xFF));
			outStream.WriteByte((byte)(AdlerSum & 0xFF));
			// Rewound so the caller can read the result straight away.
			outStream.Position = 0;
			return outStream;
		}

		/// <summary>
		/// DeCompresses a stream that was compressed with the .NET's built-in algorithm and a Zlib header.
		/// </summary>
		/// <param name="inStream">compressed memory stream to be decompressed.</param>
		/// <returns>Uncompressed memory stream</returns>
		public static MemoryStream DeCompress(this MemoryStream inStream)
		{
			// Skips the two-byte header; its contents are not checked, and the trailing checksum
			// is never read or verified.
			inStream.Position = 2;
			var outStream = new MemoryStream();
			using (var zipStream = new DeflateStream(inStream, CompressionMode.Decompress, true))
			{
				byte[] buffer = new byte[BuffSize];
				int bytesRead = zipStream.Read(buffer, 0, buffer.Length);
				while (bytesRead != 0)
				{
					outStream.Write(buffer, 0, bytesRead);
					bytesRead = zipStream.Read(buffer, 0, buffer.Length);
				}
			}
			outStream.Position = 0;
			return outStream;
		}
	}
}
