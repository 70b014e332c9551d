/*
 * Reads a table of per-pixel-size glyph widths from big-endian font bytes into HdmxRecord objects.
 * WriteTable writes those records back out and appends a TableRecord with the tag, offset and
 * length written.
 */
using GrapeCity.Documents.Text;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
	internal class HdmxTable : TableBase
	{
		private readonly HdmxRecord[] records;

		internal unsafe HdmxTable(byte* data, int glyphCount)
		{
			int count = BigEndian.ReadInt16AsInt32(data + 2);
			int recordSize = BigEndian.ReadInt32(data + 4);
			if (recordSize < 0)
			{
				// A negative 32-bit size keeps only its low 16 bits. For example, 0xFFFF0104
				// becomes 260.
				recordSize &= 0xFFFF;
			}
			data += 8;
			records = new HdmxRecord[count];
			for (int index = 0; index < count; index++)
			{
				records[index] = new HdmxRecord(data, glyphCount);
				// Steps by the declared record size rather than 2 + glyphCount, so any padding
				// between records is skipped.
				data += recordSize;
			}
		}

		internal void WriteTable(FontWriter writer, List<TableRecord> tableRecords, int glyphCount)
		{
			TableRecord tableRecord = new TableRecord
			{
				Tag = TableTag.hdmx,
				Offset = writer.Position
			};
			int count = records.Length;
			// Addition binds tighter than &, so this rounds glyphCount + 2 up to a multiple of
			// four. For example, 5 glyphs give 5+2+3=10, masked to 8.
			int recordSize = glyphCount + 2 + 3 & 0x7FFFFFFC;
			writer.EnsureCapacityAhead(recordSize * count + 8);
			writer.WriteUInt16(0);
			writer.WriteWord(count);
			writer.WriteInt32(recordSize);
			for (int index = 0; index < count; index++)
			{
				HdmxRecord record = records[index];
				writer.WriteByte(record.PixelSize);
				writer.WriteByte(record.MaxWidth);
				writer.WriteBytes(record.Data);
				writer.PadToFourBytes();
			}
			tableRecord.Length = writer.Position - tableRecord.Offset;
			tableRecords.Add(tableRecord);
		}

		public HdmxRecord[] Records => records;

		public class HdmxRecord
		{
			private readonly byte[] widths;

			private readonly byte pixelSize;

			private readonly byte maxWidth;

			internal unsafe HdmxRecord(byte* data, int glyphCount)
			{
				this.pixelSize = *data;
				this.maxWidth = data[1];
				this.widths = CoreUtilities.CopyToNewArray(data + 2, glyphCount);
			}

			public byte PixelSize => this.pixelSize;

			public byte MaxWidth => this.maxWidth;

			public byte[] Data => this.widths;
		}
	}
}
