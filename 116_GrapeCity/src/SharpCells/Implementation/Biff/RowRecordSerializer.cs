
/*
 * Converts between a row's stored properties (height, format, outline level, collapsed and hidden
 * flags) and the fixed 16-byte row record, adding a RowInfo on read and building the record from
 * RowInfos and the row's cells on write.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class RowRecordSerializer : RecordSerializer
	{
		const short size = 16;
		public RowRecordSerializer():base(RecordId.Row)
		{}

		public override void Read(SerializationManager manager, Context context)
		{
			WorksheetContext rc=(WorksheetContext)context;
			BinaryReader reader=manager.BinaryReader;
			reader.ReadInt16();
			int rw=reader.ReadUInt16();
			reader.ReadUInt16();//colFirst
			reader.ReadUInt16();
			int height=reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadUInt16();
			int flags=reader.ReadUInt16();
			int xf=reader.ReadUInt16();
			WorksheetData.RowInfo ri=new WorksheetData.RowInfo(rc.Worksheet);

			// Only the low 12 bits carry the format index; zero leaves the RowInfo's default
			// format in place.
			if((xf & 0x0FFF) != 0)
			{
				ri.Xf.Reset(xf & 0x0FFF);
			}

			ri.Height=(ushort)height;
			// Flag bits 0-2 hold the outline level, 0x10 collapsed and 0x20 hidden; flags 0x0032
			// give level 2, collapsed and hidden.
			ri.Collapsed = ( flags & 0x0010) != 0 ;
			ri.OutLevel = (ushort)( flags & 0x0007);
			ri.Hidden = (flags & 0x0020 ) != 0;

			rc.Worksheet.RowInfos.Add(rw, ri);
		}

		public override void Write(SerializationManager manager, Context context)
		{
			RowContext rc=(RowContext)context;
			BinaryWriter bw=manager.BinaryWriter;
			SortedList<int, Cell> row=rc.Worksheet.GetRow(rc.Row);
			WorksheetData.RowInfo ri=rc.Worksheet.RowInfos[rc.Row];
			ushort flags= 0;
			ushort xf=0;
			// Defaults used when the row has no RowInfo: height 0xff, format 0 and no flags; with
			// no cells the columns default to 0 and 1.
			ushort height=0xff;
			ushort firstC=0;
			ushort lastC=1;

			if(ri!=null)
			{
				xf=(ushort)ri.Xf.Index;
				height=(ushort)ri.Height;
				flags |= (ushort)ri.OutLevel;
				if(ri.Collapsed)
					flags |= 0x0010;
				if(ri.Hidden)
					flags |= 0x0020;
				
				// 7<<6 is 0x01C0, set whenever a RowInfo exists.
				flags |= 7<<6;//bits 6,7,8

			}
			if(row!=null)
			{
				// The SortedList is ordered by key, so Values[0] and Values[Count-1] are the first
				// and last cells by key; a non-null row must hold at least one cell.
				firstC=(ushort)row.Values[0].Column;
				lastC=(ushort)row.Values[row.Count-1].Column;
			}
			bw.Write(Id);
			bw.Write((short)size);
			bw.Write((ushort)rc.Row);
			bw.Write(firstC);
			bw.Write(lastC);
			bw.Write(height);
			bw.Write((short)0);
			bw.Write((short)0);
			bw.Write(flags);
			bw.Write(xf);
		}
	}
}
