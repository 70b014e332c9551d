namespace DataDynamics.JaldaFen.Ttf
{
	using System;
	using System.Diagnostics;
	using System.Text;

	/// <summary>
	/// A 16-byte directory record: tag, checksum, offset and length, each a big-endian uint32.
	/// </summary>
	[DebuggerDisplay("{Name}, len={Length}")]
	struct TableEntry
	{
		internal TableEntry(byte[] tableData, int offset)
		{
			// Throws when fewer than 16 bytes remain after offset.
			if (tableData == null || offset + 16 > tableData.Length)
			{
				throw new ArgumentException();
			}

			// Reads in machine byte order, not big-endian, so TableId holds the tag bytes in file
			// order, as Name rebuilds them.
			TableId = (TtfTableId)BitConverter.ToUInt32(tableData, offset);
			Tag = Mot.GetULONG(tableData, offset);
			Checksum = Mot.GetULONG(tableData, offset + 4);
			Offset = Mot.GetULONG(tableData, offset + 8);
			Length = Mot.GetULONG(tableData, offset + 12);
		}

		public readonly uint Tag;
		public readonly uint Checksum;
		public readonly uint Offset;
		public readonly uint Length;
		public readonly TtfTableId TableId;

		public string Name
		{
			get
			{
				// Tag was read big-endian, so its top byte is the first character. This code
				// writes the top byte first, which keeps the characters in file order.
				var b = new byte[4];
				b[0] = (byte)((Tag & 0xFF000000) >> 24);
				b[1] = (byte)((Tag & 0x00FF0000) >> 16);
				b[2] = (byte)((Tag & 0x0000FF00) >> 8);
				b[3] = (byte)(Tag & 0x000000FF);
				return new String(Encoding.ASCII.GetChars(b));
			}
		}

		/// <summary>
		/// An all-zero tag with zero length marks an unused entry.
		/// </summary>
		public bool IsEmpty()
		{
			return Tag == 0 && Length == 0;
		}
	}
}
