/*
 * Models the 12-byte offset table at the start of a TrueType file. It can be parsed from bytes or
 * built from a table count, and Write emits the same big-endian field order that the parsing
 * constructor reads. The counting constructor derives the binary-search fields from the count and
 * keeps the Version initializer.
 */
namespace DataDynamics.JaldaFen.Ttf
{
	using System.IO;

	sealed class OffsetTable
	{
		public OffsetTable(int tableCount)
		{
			TableCount = (ushort)tableCount;
			EntrySelector = 0;

			// The loop doubles x until it exceeds tableCount and counts the doublings, so after
			// the decrement EntrySelector is floor(log2(tableCount)) and x/2 is the largest power
			// of two not above the count. For 9 tables, x ends at 16, EntrySelector is 3,
			// SearchRange is 8*16 = 128 and RangeShift is 144-128 = 16.
			int x = 1;
			for (int i = 0; i < 32; i++)
			{
				if (x > tableCount)
				{
					break;
				}
				x *= 2;
				EntrySelector++;
			}

			EntrySelector--;
			SearchRange = (ushort)((x / 2) * 16);
			RangeShift = (ushort)(tableCount * 16 - SearchRange);
		}

		public OffsetTable(byte[] data, int offset)
		{
			// Version is read as a signed value and cast to uint, which keeps the bit pattern;
			// this replaces the 0x00010000 field initializer.
			Version = (uint)Mot.GetLONG(data, offset);
			TableCount = Mot.GetUSHORT(data, offset + 4);
			SearchRange = Mot.GetUSHORT(data, offset + 6);
			EntrySelector = Mot.GetUSHORT(data, offset + 8);
			RangeShift = Mot.GetUSHORT(data, offset + 10);
		}

		public void Write(Stream stm)
		{
			stm.WriteByte((byte)((Version >> 24) & 0xff));
			stm.WriteByte((byte)((Version >> 16) & 0xff));
			stm.WriteByte((byte)((Version >> 8) & 0xff));
			stm.WriteByte((byte)(Version & 0xff));
			stm.WriteByte((byte)((TableCount >> 8) & 0xff));
			stm.WriteByte((byte)(TableCount & 0xff));
			stm.WriteByte((byte)((SearchRange >> 8) & 0xff));
			stm.WriteByte((byte)(SearchRange & 0xff));
			stm.WriteByte((byte)((EntrySelector >> 8) & 0xff));
			stm.WriteByte((byte)(EntrySelector & 0xff));
			stm.WriteByte((byte)((RangeShift >> 8) & 0xff));
			stm.WriteByte((byte)(RangeShift & 0xff));
		}

		public const int FixedSize = 12;
		public readonly uint Version = 0x00010000;
		public readonly ushort TableCount;

		public readonly ushort SearchRange;
		public readonly ushort EntrySelector;
		public readonly ushort RangeShift;

		/// <summary>
		/// Byte position of TableCount within the table, matching the offset + 4 read in the
		/// parsing constructor.
		/// </summary>
		public const int NumberOfTablesOffset = 4;
	}
}
