/*
 * Wraps one font table's bytes with its tag and appends them to a FontWriter, adding a TableRecord
 * with the table's offset and length to the caller's list.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Dithering
{
	internal class TableWriter : FontTableBase
	{
		internal TableWriter(byte[] A_0, TableTag A_1)
		{
			this.data = A_0;
			this.tag = A_1;
		}

		internal unsafe TableWriter(byte* A_0, int A_1, TableTag A_2)
		{
			this.data = jp.k(A_0, A_1);
			this.tag = A_2;
		}

		internal byte[] Bytes
		{
			get
			{
				return this.data;
			}
		}

		internal void WriteTable(FontWriter A_0, List<TableRecord> A_1)
		{
			TableRecord record = new TableRecord();
			record.Tag = this.tag;
			record.Offset = A_0.l_;
			A_0.t(this.Bytes);
			// Length is the change in A_0.l_ across the write, taken before the closing g() call.
			record.Length = A_0.l_ - record.Offset;
			A_1.Add(record);
			A_0.g();
		}

		private readonly byte[] data;

		private readonly TableTag tag;
	}
}
