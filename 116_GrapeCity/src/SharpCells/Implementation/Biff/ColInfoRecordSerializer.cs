/*
 * Converts column formatting records (width, style, hidden, collapsed and outline level) to and
 * from the worksheet's ColumnInfos. On read, one record covering a column range is fanned out to
 * every column in it. On write, each column gets its own single-column record of 12 bytes.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class ColInfoRecordSerializer : RecordSerializer
	{
		public ColInfoRecordSerializer() : base((RecordId)(short)125)
		{}

		#region RecordSerializer
		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext wc= (WorksheetContext)context;
			BinaryReader br = manager.BinaryReader;

			short recordSize = br.ReadInt16();
			short firstColumnNumber = br.ReadInt16();
			short lastColumnNumber = br.ReadInt16();
			ushort width = br.ReadUInt16();
			ushort styleIndex = br.ReadUInt16();
			// Flag bits: 0x0001 is hidden, bits 8 to 10 (mask 0x0700) are the outline level, and
			// 0x1000 is collapsed.
			ushort flags = br.ReadUInt16();

			// A single ColumnInfo instance is created for the whole range.
			WorksheetData.ColumnInfo columnInfo=new WorksheetData.ColumnInfo(wc.Worksheet);
			columnInfo.Width=width;
			columnInfo.Xf.Reset(styleIndex);
			columnInfo.Collapsed=(flags & 0x1000) != 0;
			columnInfo.Hidden=(flags & 0x0001) != 0;
			columnInfo.OutLevel=(flags & 0x0700) >> 8;

			// The range is inclusive. Example: first 2 and last 4 map columns 2, 3 and 4 to the
			// same ColumnInfo object, so a later change through one column affects all three.
			for (int i=firstColumnNumber; i< lastColumnNumber+1; i++)
			{
				wc.Worksheet.ColumnInfos.Add(i, columnInfo);
			}

			// skip unused
			br.ReadBytes(recordSize - 5 * sizeof(short));
		}

		public override void Write(SerializationManager manager, Context context)
		{
			WorksheetIndexedItemContext wc=(WorksheetIndexedItemContext)context;

			BinaryWriter bw = manager.BinaryWriter;
			bw.Write(this.Id);
			bw.Write((short)12);

			WorksheetData.ColumnInfo ci=wc.Worksheet.ColumnInfos[wc.Index];
			// The first and last column are both the context index, so the record covers one
			// column.
			bw.Write((short)wc.Index);
			bw.Write((short)wc.Index);
			bw.Write((short)ci.Width);
			bw.Write((short)ci.Xf.Index);

			ushort flags=0;
			// Example: OutLevel 2 with Hidden set gives 0x0200 | 0x0001 = 0x0201. OutLevel is
			// shifted without masking.
			flags=(ushort)(ci.OutLevel<<8);
			if (ci.Hidden)
			{
				flags |= 0x0001;
			}
			if (ci.Collapsed)
			{
				flags |= 0x1000;
			}
			bw.Write(flags);
			// A fixed trailing word completes the 12-byte payload.
			bw.Write((short)0x0004);

		}
		#endregion

	}
}
