/*
 * Reads up to count bytes from a stream into a new buffer of that size, looping because a single
 * Read may return fewer bytes than were asked for.
 */
namespace GrapeCity.Documents.Core
{
	internal static class ByteReader
	{
		public static byte[] ReadBytes(System.IO.Stream stream, ref int count)
		{
			int requested = count;
			if (requested == 0)
			{
				return new byte[0];
			}
			byte[] buffer = new byte[requested];
			int total = 0;
			if (requested > 0)
			{
				int read;
				do
				{
					read = stream.Read(buffer, total, count - total);
					total += read;
				}
				while (total < count && read != 0);
			}
			// On return, count holds the number of bytes actually read, while the buffer keeps its
			// requested length.
			count = total;
			return buffer;
		}
	}
}
