namespace C1.Zip
{
	// CRC-32 (polynomial 0xEDB88320) as zip files store it.
	internal class Crc32Checksum : IChecksumCalculator
	{
		internal static readonly uint[] Table = MakeTable();

		static uint[] MakeTable()
		{
			var table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				table[n] = c;
			}
			return table;
		}

		// seed is the CRC of the data before buffer (0 to start).
		public long ComputeCrc(long seed, byte[] buffer, int offset, int count)
		{
			uint c = (uint)seed ^ 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				c = Table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
			}
			return c ^ 0xFFFFFFFF;
		}
	}
}
