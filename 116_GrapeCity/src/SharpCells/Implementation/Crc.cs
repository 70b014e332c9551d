namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// The CRC-32 of a block of bytes; two blocks with the same checksum are taken as the same.
	/// </summary>
	internal sealed class Crc
	{
		private static readonly uint[] table = CreateTable();

		private readonly int value;

		public Crc(byte[] data, int offset, int length)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + length; i++)
			{
				crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			value = unchecked((int)~crc);
		}

		public int Value
		{
			get { return value; }
		}

		public override bool Equals(object obj)
		{
			Crc other = obj as Crc;
			return other != null && other.value == value;
		}

		public override int GetHashCode()
		{
			return value;
		}

		private static uint[] CreateTable()
		{
			uint[] result = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				result[n] = c;
			}
			return result;
		}
	}
}
